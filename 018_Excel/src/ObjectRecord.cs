/*
 * Wraps an already parsed OBJ record and any CONTINUE records after it as children, and stores how
 * many list entries it consumed. ReadChart and WriteRecords do nothing.
 */
using FarPoint.Excel;
using System;
using System.Collections.Generic;
using System.IO;

internal class ObjectRecord : ChartRecordBase
{
    public ObjectRecord(ChartContainer rec, List<IBiff8Structure> rst, int index)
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
        if (structure.Type == BiffRec.OBJ)
        {
            // The OBJ entry is used as it is, not reparsed. If the entry has the OBJ type but is
            // not an OBJ instance, num stays 0. That entry is not CONTINUE either, so the method
            // returns 0.
            if (structure is OBJ)
            {
                OBJ qq = (OBJ) structure;
                this.Children.Add(this.WrapRecord(qq));
                num++;
                structure = rst[index + num];
            }
            while (structure.Type == BiffRec.CONTINUE)
            {
                // Trailing CONTINUE entries are raw structures, and each is parsed here into a
                // Continue item.
                UndefinedBiff8Structure structure2 = (UndefinedBiff8Structure) structure;
                Continue continue2 = new Continue(structure2.Size);
                getReader = new BinaryReader(new MemoryStream(structure2.Bytes));
                continue2.Read(getReader);
                num++;
                this.Children.Add(this.WrapRecord(continue2));
                structure = rst[index + num];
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
    }

    public override void WriteRecords(JalneFenChartWriter rec)
    {
    }
}
