/*
 * Groups a run of drawing records. It reads an MSODRAWING group and then at most one OBJ or TXO
 * group, and repeats while the next entry is MSODRAWING again. It then takes one optional
 * MSODRAWINGSELECTION. MsoDrawingRecord, ObjectRecord and TextObjectRecord parse the groups. Their
 * children are copied flat into this container's Children, and each one's RecordCount advances the
 * position. ReadChart and WriteRecords do nothing, so these records are only held.
 */
using FarPoint.Excel;
using System;
using System.Collections.Generic;
using System.IO;

internal class DrawingObjectRecords : ChartRecordBase
{
    public DrawingObjectRecords(ChartContainer rec, List<IBiff8Structure> rst, int index)
        : base(rec, rst, index)
    {
        this.consumedCount = ReadRecords(rst, index);
    }

    protected override int ReadRecords(List<IBiff8Structure> rst, int index)
    {
        int num = 0;
        if (index >= rst.Count)
        {
            return num;
        }
        BinaryReader getReader = null;
        IBiff8Structure structure = rst[index];
        // Each pass begins at an MSODRAWING entry and ends after at most one OBJ or TXO group. The
        // loop runs again only if the entry after that group is MSODRAWING.
        while (structure.Type == BiffRec.MSODRAWING)
        {
            if (structure.Type == BiffRec.MSODRAWING)
            {
                MsoDrawingRecord record = new MsoDrawingRecord(this, rst, index + num);
                if (record.RecordCount > 0)
                {
                    foreach (ChartItem child in record.Children)
                    {
                        this.Children.Add(child);
                    }
                    // The nested reader counts from its own starting index, so adding its
                    // RecordCount moves num to the first entry after that group.
                    num += record.RecordCount;
                }
                structure = rst[index + num];
            }
            if (structure.Type == BiffRec.OBJ)
            {
                ObjectRecord record2 = new ObjectRecord(this, rst, index + num);
                if (record2.RecordCount > 0)
                {
                    foreach (ChartItem child2 in record2.Children)
                    {
                        this.Children.Add(child2);
                    }
                    num += record2.RecordCount;
                    structure = rst[index + num];
                }
            }
            else if (structure.Type == BiffRec.TXO)
            {
                TextObjectRecord record3 = new TextObjectRecord(this, rst, index + num);
                if (record3.RecordCount > 0)
                {
                    foreach (ChartItem child3 in record3.Children)
                    {
                        this.Children.Add(child3);
                    }
                    num += record3.RecordCount;
                    structure = rst[index + num];
                }
            }
        }
        // The selection record is parsed from its raw bytes and counted once. No CONTINUE entries
        // are taken after it.
        if (structure.Type == BiffRec.MSODRAWINGSELECTION)
        {
            UndefinedBiff8Structure structure3 = (UndefinedBiff8Structure) structure;
            MsoDrawingSelection selection = new MsoDrawingSelection(structure3.Size);
            getReader = new BinaryReader(new MemoryStream(structure3.Bytes));
            selection.Read(getReader);
            this.Children.Add(this.WrapRecord(selection));
            num++;
        }
        if (getReader != null)
        {
            getReader.Close();
        }
        return num;
    }

    public override void ReadChart(JalneFenChartReader rec)
    {
    }

    public override void WriteRecords(JalneFenChartWriter rec)
    {
    }
}
