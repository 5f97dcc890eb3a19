/*
 * Parses a BKHIM record and the CONTINUE records directly after it into child items. When a chart
 * is read, it joins their payloads into one byte array. The constructor that takes the list runs
 * ReadRecords at once and keeps the number of entries consumed. The other constructor leaves
 * Children empty. ReadChart does nothing for embedded chart sheets.
 */
using FarPoint.Excel;
using System;
using System.Collections.Generic;
using System.IO;

internal class ChartImageRecords : ChartRecordBase
{
    public ChartImageRecords(ChartContainer rec, List<IBiff8Structure> rst, int index)
        : base(rec, rst, index)
    {
        this.consumedCount = ReadRecords(rst, index);
    }

    public ChartImageRecords(ChartContainer rec)
        : base(rec)
    {
    }

    /// <summary>
    /// Returns how many list entries were consumed from index. The result is 0 when index is past
    /// the end or the entry is not BKHIM. Otherwise it is 1 plus the number of CONTINUE entries
    /// that follow directly. Entries are cast to UndefinedBiff8Structure, so raw structures are
    /// expected at these positions.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> rst, int index)
    {
        int num = 0;
        if (index >= rst.Count)
        {
            return num;
        }
        BinaryReader getReader = null;
        UndefinedBiff8Structure structure = (UndefinedBiff8Structure) rst[index + num];
        if (structure.Type == BiffRec.BKHIM)
        {
            BackgroundImage r = new BackgroundImage();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            r.Read(getReader);
            this.Children.Add( this.WrapRecord(r));
            num++;
            // Each CONTINUE becomes its own child, in list order, so ReadChart can append its data
            // behind the image blob.
            for (structure = (UndefinedBiff8Structure) rst[index + num]; structure.Type == BiffRec.CONTINUE; structure = (UndefinedBiff8Structure) rst[index + num])
            {
                Continue continue2 = new Continue(structure.Size);
                getReader = new BinaryReader(new MemoryStream(structure.Bytes));
                continue2.Read(getReader);
                this.Children.Add( this.WrapRecord(continue2));
                num++;
            }
        }
        if (getReader != null)
        {
            getReader.Close();
        }
        return num;
    }

    public override void ReadChart(JalneFenChartReader rec)
    {
        if (this.ChartSheetKind == ChartSheetType.EmbeddedChartSheet)
        {
            return;
        }
        byte[] byBytes = null;
        // byBytes starts as null, so a CONTINUE child met before any BKHIM child starts the array
        // from its own data alone.
        foreach (ChartRecordItem child in this.Children)
        {
            if (child != null)
            {
                IBiff8Structure record = child.Structure;
                switch (record.Type)
                {
                    case BiffRec.BKHIM:
                    {
                        BackgroundImage him = record as BackgroundImage;
                        byBytes = him.imageBlob;
                        break;
                    }
                    case BiffRec.CONTINUE:
                    {
                        Continue continue2 = record as Continue;
                        // Appends this payload to the bytes gathered so far. For example, an
                        // 8224-byte blob followed by 100 continue bytes gives an 8324-byte array,
                        // with the new data starting at offset 8224.
                        int length = byBytes != null ? byBytes.Length : 0;
                        byte[] combined = new byte[length + continue2.data.Length];
                        if (byBytes != null)
                        {
                            byBytes.CopyTo(combined, 0);
                        }
                        continue2.data.CopyTo(combined, length);
                        byBytes = combined;
                        break;
                    }
                    default:
                        break;
                }
            }
        }
    }

    public override void WriteRecords(JalneFenChartWriter rec)
    {
        // Every call throws an Exception whose message comes from the resource manager, so no
        // records are ever produced here for writing.
        throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
    }
}
