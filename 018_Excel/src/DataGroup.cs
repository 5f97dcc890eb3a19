/*
 * Parses one block of chart records into child items: a DAT flags record, BEGIN, an optional
 * nested legend block and END, each found by a forward search with FindRecord. The parsing
 * constructor stores in consumedCount how many records the block used. Each single record is
 * decoded from its raw bytes and wrapped with WrapRecord, while the legend is handed to
 * LegendGroup, whose own ReadRecords decides how many records it spans. Reading into chart
 * settings and writing both throw in this class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Excel;

internal class DataGroup : ChartRecordBase
{
    public DataGroup(ChartContainer parent, List<IBiff8Structure> pRecordsArray, int pwCurRecordIdx) : base(parent, pRecordsArray, pwCurRecordIdx)
    {
        // The returned count is kept so that code using this block can step past the records it
        // consumed.
        this.consumedCount = ReadRecords(pRecordsArray, pwCurRecordIdx);
    }

    public DataGroup(ChartContainer parent) : base(parent)
    {
    }

    protected override int ReadRecords(List<IBiff8Structure> records, int startIndex)
    {
        int num = 0;
        // Only a start index past the end of the list returns zero at once. A start equal to Count
        // still goes on to the FindRecord calls.
        if (startIndex > records.Count)
        {
            return num;
        }
        BinaryReader input = null;
        UndefinedBiff8Structure structure = null;
        // Each record is found by searching from the current offset with FindRecord, where -1 means not
        // found. The count grows by one for each record found, no matter how far ahead it was.
        int index = base.FindRecord(records, startIndex + num, BiffRec.DAT);
        if (index != -1)
        {
            structure = (UndefinedBiff8Structure) records[index];
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            ChartDataFlags pobj = new ChartDataFlags();
            pobj.Read(input);
            Children.Add(WrapRecord(pobj));
            num++;
        }
        index = base.FindRecord(records, startIndex + num, BiffRec.BEGIN);
        if (index != -1)
        {
            structure = (UndefinedBiff8Structure) records[index];
            Begin begin = new Begin();
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            begin.Read(input);
            Children.Add(WrapRecord(begin));
            num++;
        }
        index = base.FindRecord(records, startIndex + num, BiffRec.LEGEND);
        if (index != -1)
        {
            // LegendGroup parses from startIndex + num, not from the index FindRecord found, so
            // its own checks decide from that record on what it consumes. A legend that consumed
            // nothing is not added.
            LegendGroup item = new LegendGroup(this, records, startIndex + num);
            if (item.RecordCount > 0)
            {
                num += item.RecordCount;
                Children.Add(item);
            }
        }
        // The END search starts after whatever the legend block consumed, so an END inside the
        // legend is not taken here.
        index = base.FindRecord(records, startIndex + num, BiffRec.END);
        if (index != -1)
        {
            structure = (UndefinedBiff8Structure) records[index];
            End pobj = new End();
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            pobj.Read(input);
            Children.Add(WrapRecord(pobj));
            num++;
        }
        if (input != null)
        {
            input.Close();
        }
        return num;
    }

    public override void ReadChart(JalneFenChartReader reader)
    {
        throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
    }

    public override void WriteRecords(JalneFenChartWriter writer)
    {
        throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
    }
}
