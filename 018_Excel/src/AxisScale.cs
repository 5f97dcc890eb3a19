/*
 * Reads and writes the label multiplier block of a chart axis. ReadRecords takes an optional YMult
 * and an optional StartObject, skips records up to a text block or EndObject, then takes those.
 * ReadChart turns the YMult into a multiplier, and WriteRecords appends a YMult followed by a
 * StartObject and EndObject pair.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Excel;

internal class AxisScale : ChartRecordBase
{
    /// <summary>
    /// Either a table value from MultiplierFromId or, for ids outside the table, the multiplier
    /// stored in the record.
    /// </summary>
    private double multiplier;

    public double Multiplier
    {
        get
        {
            return this.multiplier;
        }
        set
        {
            this.multiplier = value;
        }
    }

    public AxisScale(ChartContainer _cchart, List<IBiff8Structure> bytes, int startIndex)
      : base(_cchart, bytes, startIndex)
    {
        this.consumedCount = ReadRecords(bytes, startIndex);
    }

    public AxisScale(ChartContainer _cchart)
      : base(_cchart)
    {
    }

    /// <summary>
    /// Records between the StartObject and the first EndObject or text record count toward the
    /// return value but are not kept in Children, so WriteRecords does not reproduce them.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> bytes, int startIndex)
    {
        int num1 = 0;
        if (startIndex > bytes.Count)
            return num1;
        BinaryReader binaryReader = null;
        UndefinedBiff8Structure biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex];
        if (biff8Structure1.Type == BiffRec.YMULT)
        {
            YMult yMult = new YMult();
            binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
            yMult.Read(binaryReader);
            this.Children.Add(this.WrapRecord(yMult));
            ++num1;
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        if (biff8Structure1.Type == BiffRec.STARTOBJECT)
        {
            StartObject startObject = new StartObject();
            binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
            startObject.Read(binaryReader);
            this.Children.Add(this.WrapRecord(startObject));
            ++num1;
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        while (biff8Structure1.Type != BiffRec.ENDOBJECT && biff8Structure1.Type != BiffRec.TEXT)
        {
            ++num1;
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        if (biff8Structure1.Type == BiffRec.TEXT)
        {
            // The text block is a container that advances the cursor by its RecordCount and is
            // kept only when that count is above zero.
            TextRecord textRecord = new TextRecord(this, bytes, startIndex + num1);
            if (textRecord.RecordCount > 0)
            {
                num1 += textRecord.RecordCount;
                this.Children.Add(textRecord);
            }
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        if (biff8Structure1.Type == BiffRec.ENDOBJECT)
        {
            EndObject endObject = new EndObject(biff8Structure1.Size);
            binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
            endObject.Read(binaryReader);
            this.Children.Add(this.WrapRecord(endObject));
            ++num1;
        }
        if (binaryReader != null)
            binaryReader.Close();
        return num1;
    }

    /// <summary>
    /// A known id takes precedence; the stored numLabelMultiplier is used only when
    /// MultiplierFromId returns -1. Example: id 3 gives 10^(3+1) = 10000.
    /// </summary>
    public override void ReadChart(JalneFenChartReader _jalnefen)
    {
        foreach (ChartItem item in this.Children)
        {
            if (item is ChartRecordItem && (item as ChartRecordItem).Structure.Type == BiffRec.YMULT)
            {
                YMult ymult = (item as ChartRecordItem).Structure as YMult;
                this.multiplier = this.MultiplierFromId(ymult.axmid);
                if (this.multiplier == -1.0)
                    this.multiplier = ymult.numLabelMultiplier;
            }
        }
    }

    /// <summary>
    /// Ids 1 to 8 map to 10^(id+1), so 1 gives 100 and 8 gives 1e9. Id 0 gives 1, 9 gives 1e12, and
    /// any other id gives -1 as a not-found marker.
    /// </summary>
    private double MultiplierFromId(short _num)
    {
        double num = -1.0;
        if (_num == 0)
            num = 1.0;
        else if (_num >= 1 && _num <= 8)
            num = Math.Pow(10.0, _num + 1);
        else if (_num == 9)
            num = 1E+12;
        return num;
    }

    /// <summary>
    /// Always appends all three records, whatever the multiplier; the start and end records carry
    /// the same object kind.
    /// </summary>
    public override void WriteRecords(JalneFenChartWriter _jalnefen)
    {
        this.WriteMultiplier();
        StartObject startObject = new StartObject();
        startObject.frtHeaderOld = new FrtHeaderOld();
        startObject.frtHeaderOld.rt = 2132;
        startObject.frtHeaderOld.grbitFrt = new FrtFlags();
        startObject.iObjectKind = ObjectKind.AttachedLabelRule;
        this.Children.Add(this.WrapRecord(startObject));
        EndObject endObject = new EndObject();
        endObject.frtHeaderOld = new FrtHeaderOld();
        endObject.frtHeaderOld.rt = 2133;
        endObject.frtHeaderOld.grbitFrt = new FrtFlags();
        endObject.iObjectKind = ObjectKind.AttachedLabelRule;
        this.Children.Add(this.WrapRecord(endObject));
    }

    private void WriteMultiplier()
    {
        YMult ymult = new YMult();
        ymult.frtHeaderOld = new FrtHeaderOld();
        ymult.frtHeaderOld.rt = 2135;
        ymult.frtHeaderOld.grbitFrt = new FrtFlags();
        ymult.axmid = this.MultiplierToId(this.multiplier);
        ymult.numLabelMultiplier = this.multiplier;
        this.Children.Add(this.WrapRecord(ymult));
    }

    /// <summary>
    /// Inverse of MultiplierFromId for its table values. Any other value, such as 50, gives -1,
    /// while WriteMultiplier still stores 50 in numLabelMultiplier, which ReadChart then falls back
    /// to.
    /// </summary>
    private short MultiplierToId(double _real)
    {
        short num;
        if (_real == 1.0)
            num = 0;
        else if (_real == 100.0)
            num = 1;
        else if (_real == 1000.0)
            num = 2;
        else if (_real == 10000.0)
            num = 3;
        else if (_real == 100000.0)
            num = 4;
        else if (_real == 1000000.0)
            num = 5;
        else if (_real == 10000000.0)
            num = 6;
        else if (_real == 100000000.0)
            num = 7;
        else if (_real == 1000000000.0)
            num = 8;
        else if (_real == 1E+12)
            num = 9;
        else
            num = -1;
        return num;
    }
}
