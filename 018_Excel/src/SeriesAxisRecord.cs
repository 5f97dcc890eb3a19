/*
 * Parses and rebuilds the chart records for the series axis. The parsing constructor runs
 * ReadRecords, which walks AXIS, BEGIN, CATSERRANGE, an AxisFormat block, one CRTMLFRT block and
 * END, each optional and in that order, adding decoded records and sub-blocks to Children and
 * storing the total in consumedCount. ReadChart converts those children into a SeriesAxisSettings
 * object. WriteRecords appends new AXIS, BEGIN, CATSERRANGE, format and END records built from it,
 * so the settings must exist before writing.
 */
using FarPoint.Excel;

internal class SeriesAxisRecord : ChartRecordBase
{
    public SeriesAxisRecord(ChartContainer parent, System.Collections.Generic.List<FarPoint.Excel.IBiff8Structure> arlStrBuf, int index)
        : base(parent, arlStrBuf, index)
    {
        consumedCount = ReadRecords(arlStrBuf, index);
    }

    public SeriesAxisRecord(ChartContainer parent) : base(parent)
    {
    }

    protected override int ReadRecords(System.Collections.Generic.List<FarPoint.Excel.IBiff8Structure> arlStrBuf, int index)
    {
        int nCurIndex = 0;
        // This guard uses >=, so an index equal to the count also returns 0.
        if (index >= arlStrBuf.Count)  return nCurIndex;
        System.IO.BinaryReader reader = null;



        FarPoint.Excel.UndefinedBiff8Structure undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index];
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.AXIS)
        {
            FarPoint.Excel.Axis axis = new FarPoint.Excel.Axis();
            reader = new System.IO.BinaryReader(new System.IO.MemoryStream(undefinedBiff8Structure.Bytes));
            axis.Read(reader);
            this.Children.Add(WrapRecord(axis));
            nCurIndex++;
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.BEGIN)
        {
            FarPoint.Excel.Begin begin = new FarPoint.Excel.Begin();
            reader = new System.IO.BinaryReader(new System.IO.MemoryStream(undefinedBiff8Structure.Bytes));
            begin.Read(reader);
            this.Children.Add(WrapRecord(begin));
            nCurIndex++;
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.CATSERRANGE)
        {
            FarPoint.Excel.CatSerRange catSerRange = new FarPoint.Excel.CatSerRange();
            reader = new System.IO.BinaryReader(new System.IO.MemoryStream(undefinedBiff8Structure.Bytes));
            catSerRange.Read(reader);
            this.Children.Add(WrapRecord(catSerRange));
            nCurIndex++;
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        AxisFormat lt = new AxisFormat(this, arlStrBuf, index + nCurIndex);
        if (lt.RecordCount > 0)
        {
            nCurIndex = nCurIndex + lt.RecordCount;
            this.Children.Add(lt);
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        // Only one CRTMLFRT block is taken here, where the category reader loops over several.
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.CRTMLFRT)
        {
            CrtMlFrtBlock ct = new CrtMlFrtBlock(this, arlStrBuf, index + nCurIndex);
            if (ct.RecordCount > 0)
            {
                nCurIndex = nCurIndex + ct.RecordCount;
                this.Children.Add(ct);
            }
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        // END is decoded and kept as a child, and no record after it is fetched.
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.END)
        {
            FarPoint.Excel.End end = new FarPoint.Excel.End();
            reader = new System.IO.BinaryReader(new System.IO.MemoryStream(undefinedBiff8Structure.Bytes));
            end.Read(reader);
            this.Children.Add(WrapRecord(end));
            nCurIndex++;
        }
        if (reader != null)   reader.Close();
        return nCurIndex;
    }

    /// <summary>
    /// Starts from fresh SeriesAxisSettings on each call. AXIS sets Index, CATSERRANGE sets
    /// reversal, origin and major unit, and the format block supplies format, the stacking flag and
    /// the number format; other record types such as BEGIN and END are ignored.
    /// </summary>
    public override void ReadChart(FarPoint.Excel.JalneFenChartReader _reader)
    {
        this._seriesAxisData = new SeriesAxisSettings();
        foreach (ChartItem lv in this.Children)
        {
            if (lv is ChartRecordItem)
            {
                ChartRecordItem kind = lv as ChartRecordItem;
                FarPoint.Excel.IBiff8Structure data = kind.Structure;
                switch (data.Type)
                {
                    case FarPoint.Excel.BiffRec.AXIS:
                        FarPoint.Excel.Axis axis = data as FarPoint.Excel.Axis;
                        this._seriesAxisData.Index = axis.wType;
                        continue;
                    case FarPoint.Excel.BiffRec.CATSERRANGE:
                        FarPoint.Excel.CatSerRange catSerRange = data as FarPoint.Excel.CatSerRange;
                        if (catSerRange.fReverse == 1) this._seriesAxisData.IsReversed = true;
                        if (catSerRange.catLabel == 1)
                        {
                            this._seriesAxisData.IsInverted = true;
                        }
                        // Origin always takes catLabel and MajorUnit always takes catMark. A
                        // catMark above 1 also clears IsAutoMajor and IsInverted, so catLabel 1
                        // with catMark 2 ends with IsInverted false.
                        this._seriesAxisData.Origin = catSerRange.catLabel;
                        this._seriesAxisData.MajorUnit = catSerRange.catMark;
                        if (catSerRange.catMark > 1)
                        {
                            this._seriesAxisData.IsAutoMajor = false;
                            this._seriesAxisData.IsInverted = false;
                        }
                        continue;
                    default:
                        continue;
                }
            }
            // No default format is created when none is read, so WriteAxisLine then writes no
            // format block.
            if (lv is ChartContainer && lv is AxisFormat)
            {
                AxisFormat tx = lv as AxisFormat;
                tx.ReadChart(_reader);
                this._seriesAxisData.Format = tx.AxisOptions;
                this._seriesAxisData.IsStacked = tx.AxisLineVisible;
                this._seriesAxisData.LabelSkip = tx.NumberFormat;
                if (tx.NumberFormat >= 0)
                {
                    this._seriesAxisData.Title = ChartFormat2.ToFormatCode(tx.NumberFormat);
                }
            }
        }
    }



    public override void WriteRecords(FarPoint.Excel.JalneFenChartWriter _writer)
    {
        if (this._seriesAxisData != null)
        {
            WriteHeader();
            this.Children.Add(WrapRecord(new FarPoint.Excel.Begin()));
            WriteAxis();
            WriteAxisLine(_writer);
            this.Children.Add(WrapRecord(new FarPoint.Excel.End()));
        }
    } 

    private void WriteHeader()
    {
        FarPoint.Excel.Axis axis = new FarPoint.Excel.Axis();
        // The AXIS type is always written as 2, whatever Index was read.
        axis.wType = 2;
        this.Children.Add(WrapRecord(axis));
    }

    private void WriteAxis()
    {
        FarPoint.Excel.CatSerRange catSerRange = new FarPoint.Excel.CatSerRange();
        catSerRange.catCross = 1;
        catSerRange.catLabel = 1;
        
        // catLabel is taken from Origin unless IsInverted is set, otherwise from MajorUnit when it
        // is not automatic. Both are capped at 31999 and truncated, e.g. Origin 4.9 gives 4.
        if (!this._seriesAxisData.IsInverted && this._seriesAxisData.Origin >= 1d)
        {
            catSerRange.catLabel = (short)System.Math.Min(31999d, this._seriesAxisData.Origin);
        }
        else if (!this._seriesAxisData.IsAutoMajor && this._seriesAxisData.MajorUnit >= 1d)
        {
            catSerRange.catLabel = (short)System.Math.Min(31999d, this._seriesAxisData.MajorUnit);
        }
        catSerRange.catMark = 1;
        
        if(!this._seriesAxisData.IsAutoMajor && this._seriesAxisData.MajorUnit >= 1d)
        {
            catSerRange.catMark =  (short)System.Math.Min(31999d, this._seriesAxisData.MajorUnit);
        }
        // fBetween takes IsLabelsVisible; catCross stays 1 and fMaxCross keeps the record's
        // default.
        catSerRange.fBetween = (byte)((this._seriesAxisData.IsLabelsVisible) ? 1 : 0);
        catSerRange.fReverse = (byte)((this._seriesAxisData.IsReversed) ? 1 : 0);
        this.Children.Add(WrapRecord(catSerRange));

    }

    private void WriteAxisLine(FarPoint.Excel.JalneFenChartWriter _writer)
    {
        if (this._seriesAxisData.Format != null)
        {
            // IsStacked is not passed on as AxisLineVisible, so that flag keeps AxisFormat's own
            // value.
            AxisFormat lt = new AxisFormat(this);
            lt.AxisOptions = this._seriesAxisData.Format;
            lt.NumberFormat = this._seriesAxisData.LabelSkip;
            lt.AxisKind = FarPoint.Excel.AxisType.SeriesAxis;
            lt.WriteRecords(_writer);
            this.Children.Add(lt);
        }
    }

    private SeriesAxisSettings _seriesAxisData;

    public AxisBase Settings
    {
        get
        {
            return this._seriesAxisData;
        }
        set
        {
            // The cast throws InvalidCastException for any AxisBase that is not
            // SeriesAxisSettings; null passes through.
            this._seriesAxisData = (SeriesAxisSettings)value;
        }
    }
}
