/*
 * Groups one CRTMLFRT record and the CRTMLFRTCONTINUE records that directly follow it into wrapped
 * child records, then reads a single flag from them. The reading constructor runs ReadRecords and
 * stores how many structures it took. ReadChart then scans the children for the CRTMLFRT record
 * and takes the flag from the first entry of its xmltk chain when that entry is an XmlTkOverlay.
 * The result is exposed through XmlTkEnabled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using FarPoint.Excel;

internal class CrtMlFrtBlock : ChartRecordBase
{
    /// <summary>
    /// Backing field for XmlTkEnabled; it stays false unless ReadChart finds an overlay whose
    /// boolean value is positive.
    /// </summary>
    private bool _IsShowNoBorder;

    #region Public
    /// <summary>
    /// Constructor for reader
    /// </summary>
    public CrtMlFrtBlock(ChartContainer workbook, List<IBiff8Structure> structs, int start)
        : base(workbook, structs, start)
    {
        // consumedCount tells the parent how many structures this block took so it can move past
        // them; it is 0 when the first structure is not CRTMLFRT.
        consumedCount = ReadRecords(structs, start);
    }
    /// <summary>
    /// Constructor for writer context
    /// </summary>
    public CrtMlFrtBlock(ChartContainer workbook) : base (workbook)
    {
    }

    #endregion

    protected override int ReadRecords(List<IBiff8Structure> structs, int start)
    {
        // index counts consumed structures and is also the offset from start of the next structure
        // to look at.
        int index = 0;
        if (start >= structs.Count)
            return index;
        BinaryReader reader = null;
        UndefinedBiff8Structure icon = structs[start] as UndefinedBiff8Structure;
        // Continue records are only collected after a CRTMLFRT; a block that starts with anything
        // else consumes nothing and returns 0.
        if (icon.Type == BiffRec.CRTMLFRT)
        {
            CrtMlFrt crtFrt = new CrtMlFrt(icon.Size);
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            crtFrt.Read(reader);
            Children.Add(WrapRecord(crtFrt));
            index++;

            // Takes consecutive CRTMLFRTCONTINUE records; the first structure of any other type
            // ends the loop and is left for the caller. For example, CRTMLFRT, CONTINUE, CONTINUE,
            // END returns 3.
            while (start + index < structs.Count)
            {
                icon = structs[start + index] as UndefinedBiff8Structure;
                if (icon.Type != BiffRec.CRTMLFRTCONTINUE)
                    break;
                CrtMlFrtContinue crtContinue = new CrtMlFrtContinue(icon.Size);
                reader = new BinaryReader(new MemoryStream(icon.Bytes));
                crtContinue.Read(reader);
                Children.Add(WrapRecord(crtContinue));
                index++;
            }
        }

        if (reader != null)
            reader.Close();
        return index;
    }

    public bool XmlTkEnabled
    {
        get { return _IsShowNoBorder; }
        set { _IsShowNoBorder = value; }
    }

    /// <summary>
    /// Copy attribites from reader interpreter contexts
    /// </summary>
    public override void ReadChart(JalneFenChartReader reader)
    {
        // Only readers that implement JalneFenChartReader7 are supported. Any other reader causes a
        // not-implemented exception.
        if ((reader as JalneFenChartReader7) != null)
        {
            foreach (ChartItem c in Children)
            {
                if (c is ChartRecordItem)
                {
                    ChartRecordItem rc = c as ChartRecordItem;
                    IBiff8Structure str = rc.Structure;
                    switch (str.Type)
                    {
                        case BiffRec.CRTMLFRT:
                            CrtMlFrt crtFrt = str as CrtMlFrt;
                            // Only the first chain record is examined; an empty chain or a first
                            // entry that is not an overlay leaves the flag unchanged.
                            if (crtFrt != null && crtFrt.xmltkChain.ChainStructureRecords.Count > 0)
                            {
                                XmlTkOverlay ovlay = crtFrt.xmltkChain.ChainStructureRecords[0] as XmlTkOverlay;
                                if (ovlay != null)
                                    _IsShowNoBorder = (ovlay.XMLTkBool.DValue > 0);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        else
            throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
    }
    /// <summary>
    /// Copy to internal writer interpretation contexts
    /// </summary>
    public override void WriteRecords(JalneFenChartWriter writer)
    {
        throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
        
    }
}
