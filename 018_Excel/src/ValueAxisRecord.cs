/*
 * Parses and rebuilds the chart records for the value axis. ReadRecords walks AXIS, BEGIN,
 * VALUERANGE, a skipped CHARTFRTINFO, an AxisScale block starting at YMULT, an AxisFormat block,
 * one CRTMLFRT block and END, each optional and in that order, adding what it decodes to Children.
 * ReadChart turns VALUERANGE into a CategoryAxisSettings object plus _location and _crossValue,
 * undoing the base-10 log on logarithmic axes. WriteRecords rebuilds the records from those values
 * and applies the log again.
 */
using FarPoint.Excel;

internal class ValueAxisRecord : ChartRecordBase
{
    public ValueAxisRecord(ChartContainer parent, System.Collections.Generic.List<FarPoint.Excel.IBiff8Structure> arlStrBuf, int index)
        : base(parent, arlStrBuf, index)
    {
        consumedCount = ReadRecords(arlStrBuf, index);
    }

    public ValueAxisRecord(ChartContainer parent)
        : base(parent)
    {
    }

    protected override int ReadRecords(System.Collections.Generic.List<FarPoint.Excel.IBiff8Structure> arlStrBuf, int index)
    {
        int nCurIndex = 0;
        // An index beyond the buffer's count returns 0 and adds nothing.
        if (index > arlStrBuf.Count)  return nCurIndex;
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
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.VALUERANGE)
        {
            FarPoint.Excel.ValueRange valueRange = new FarPoint.Excel.ValueRange();
            reader = new System.IO.BinaryReader(new System.IO.MemoryStream(undefinedBiff8Structure.Bytes));
            valueRange.Read(reader);
            this.Children.Add(WrapRecord(valueRange));
            nCurIndex++;
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.CHARTFRTINFO)
        {
            nCurIndex++;
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        // YMULT opens a scale block that AxisScale parses itself; the offset moves on and the
        // block is added only when RecordCount is positive.
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.YMULT)
        {
            AxisScale scale = new AxisScale(this, arlStrBuf, index + nCurIndex);
            if (scale.RecordCount > 0)
            {
                nCurIndex = nCurIndex + scale.RecordCount;
                this.Children.Add(scale);
            }
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        AxisFormat lt = new AxisFormat(this, arlStrBuf, index + nCurIndex);
        if (lt.RecordCount > 0)
        {
            nCurIndex = nCurIndex + lt.RecordCount;
            this.Children.Add(lt);
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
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
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.END)
        {
            FarPoint.Excel.End end = new FarPoint.Excel.End();
            reader = new System.IO.BinaryReader(new System.IO.MemoryStream(undefinedBiff8Structure.Bytes));
            end.Read(reader);
            this.Children.Add(WrapRecord(end));
            nCurIndex++;
        }

        if (reader != null) reader.Close();
        return nCurIndex;
    }

    public override void ReadChart(FarPoint.Excel.JalneFenChartReader _reader)
    {
        this._valueSeriesData = new CategoryAxisSettings();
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
                        this._valueSeriesData.Index = axis.wType;
                        continue;
                    case FarPoint.Excel.BiffRec.VALUERANGE:
                        FarPoint.Excel.ValueRange valRange = data as FarPoint.Excel.ValueRange;
                        
                        // An fAuto flag of 0 marks a value as explicit. When fLog is 1 the stored
                        // number is an exponent, so numMin 2 reads back as 100.
                        if (valRange.fAutoMin == 0)
                        {
                            this._valueSeriesData.IsAutoMax = false;
                            // numMin is stored in Maximum and numMax in Minimum, and WriteAxis
                            // writes them back in the same crossed pairing, so the two must be
                            // changed together.
                            this._valueSeriesData.Maximum = (valRange.fLog == 1) ? System.Math.Pow(10, valRange.numMin) : valRange.numMin;
                        }
                        if (valRange.fAutoMax == 0)
                        {
                            this._valueSeriesData.IsAutoMinor = false;
                            this._valueSeriesData.Minimum = (valRange.fLog == 1) ? System.Math.Pow(10, valRange.numMax) : valRange.numMax;
                        }
                        if (valRange.fAutoMinor == 0)
                        {
                            this._valueSeriesData.IsLogarithmic = false;
                            this._valueSeriesData.MinorUnit = (valRange.fLog == 1) ? System.Math.Pow(10, valRange.numMinor) : valRange.numMinor;
                        }
                        if (valRange.fAutoMajor == 0)
                        {
                            this._valueSeriesData.IsAutoMajor = false;
                            this._valueSeriesData.MajorUnit = (valRange.fLog == 1) ? System.Math.Pow(10, valRange.numMajor) : valRange.numMajor;
                        }
                        // fReversed and fLog can only set their flags to true; otherwise the fresh
                        // object's values stay.
                        if (valRange.fReversed == 1)
                            this._valueSeriesData.IsLabelsVisible = true;
                        if (valRange.fLog == 1)
                            this._valueSeriesData.IsAutoSpacing = true;
                        // fMaxCross takes precedence; only a non-automatic cross without it
                        // becomes Custom and keeps numCross in _crossValue.
                        if (valRange.fMaxCross == 1)
                        {
                            this._location = FarPoint.Excel.AxisLocation.AtMaximum;
                        }
                        else if (valRange.fAutoCross != 1)
                        {
                            this._location = FarPoint.Excel.AxisLocation.Custom;
                            this._crossValue = valRange.numCross;
                        }
                        continue;
                    default:
                        continue;
                }
            }
            // AxisScale supplies the multiplier kept in Width; AxisFormat supplies the format, the
            // line flag kept in IsReversed and the number format index.
            if (lv is ChartContainer)
            {
                if (lv is AxisScale)
                {
                    AxisScale scale = lv as AxisScale;
                    scale.ReadChart(_reader);
                    this._valueSeriesData.Width = scale.Multiplier;
                }
                else if (lv is AxisFormat)
                {
                    AxisFormat tx = lv as AxisFormat;
                    tx.ReadChart(_reader);
                    this._valueSeriesData.Format = tx.AxisOptions;
                    this._valueSeriesData.IsReversed = tx.AxisLineVisible;
                    this._valueSeriesData.LabelSkip = tx.NumberFormat;
                    if (tx.NumberFormat >= 0)
                    {
                        this._valueSeriesData.Title = ChartFormat2.ToFormatCode(tx.NumberFormat);
                    }
                }
                
            }
        }
    }

    public override void WriteRecords(FarPoint.Excel.JalneFenChartWriter _writer)
    {
        if (this._valueSeriesData != null)
        {
            WriteHeader();
            this.Children.Add(WrapRecord(new FarPoint.Excel.Begin()));
            WriteAxis();
            WriteScaling(_writer);
            WriteAxisLine(_writer);
            this.Children.Add(WrapRecord(new FarPoint.Excel.End()));
        }
    }
    
    private void WriteHeader()
    {
        FarPoint.Excel.Axis axis = new FarPoint.Excel.Axis();
        // The AXIS type is written from Index, so a parsed axis keeps the type it was read with.
        axis.wType = (short)this._valueSeriesData.Index;
        this.Children.Add(WrapRecord(axis));
    }

    private void WriteAxis()
    {
        FarPoint.Excel.ValueRange valueRange = new FarPoint.Excel.ValueRange();
        if ((this._valueSeriesData) is CategoryAxisSettings)
        {
            CategoryAxisSettings settings = this._valueSeriesData;
            valueRange.fAutoMin = (byte)((settings.IsAutoMax) ? 1 : 0);
            valueRange.fAutoMax = (byte)((settings.IsAutoMinor) ? 1 : 0);
            valueRange.fAutoMinor = (byte)((settings.IsLogarithmic) ? 1 : 0);
            valueRange.fAutoMajor = (byte)((settings.IsAutoMajor) ? 1 : 0);
            valueRange.fAutoCross = (byte)((this._location == FarPoint.Excel.AxisLocation.Auto) ? 1 : 0);
            // With IsAutoSpacing, which mirrors fLog, values are written as base-10 logs, e.g.
            // Maximum 1000 becomes numMin 3. Math.Log10 returns negative infinity for 0 and NaN
            // for negative values.
            valueRange.numMin = (settings.IsAutoSpacing) ? System.Math.Log10(settings.Maximum) : settings.Maximum;
            valueRange.numMax = (settings.IsAutoSpacing) ? System.Math.Log10(settings.Minimum) : settings.Minimum;

            // An automatic minor or major unit is written as 0.0 instead of the stored value.
            valueRange.numMinor = (settings.IsLogarithmic) ? 0.0 : (settings.IsAutoSpacing) ? System.Math.Log10(settings.MinorUnit) : settings.MinorUnit;
            valueRange.numMajor = (settings.IsAutoMajor) ? 0.0 : (settings.IsAutoSpacing) ? System.Math.Log10(settings.MajorUnit) : settings.MajorUnit;
            valueRange.fReversed = (byte)((settings.IsLabelsVisible) ? 1 : 0);
            valueRange.fLog = (byte)((settings.IsAutoSpacing) ? 1 : 0);
            valueRange.fMaxCross = (byte)((this._location == FarPoint.Excel.AxisLocation.AtMaximum) ? 1 : 0);
            // numCross is always written from _crossValue, even when the cross is automatic or at
            // maximum.
            valueRange.numCross = this._crossValue;

        }
        this.Children.Add(WrapRecord(valueRange));
    }

    private void WriteScaling(FarPoint.Excel.JalneFenChartWriter _writer)
    {
        if ((this._valueSeriesData) is CategoryAxisSettings)
        {
            CategoryAxisSettings settings = this._valueSeriesData;
            // A scale block is written only for a positive Width other than 1.0: 1000 writes one,
            // while 1.0, 0 or a negative value write none.
            if (settings.Width != 1.0 && settings.Width > 0.0)
            {
                AxisScale scale = new AxisScale(this);
                scale.Multiplier = settings.Width;
                scale.WriteRecords(_writer);
                this.Children.Add(scale);
            }   
        }
    }

    private void WriteAxisLine(FarPoint.Excel.JalneFenChartWriter _writer)
    {
        if (this._valueSeriesData.Format != null)
        {
            AxisFormat lt = new AxisFormat(this);
            lt.AxisOptions = this._valueSeriesData.Format;
            lt.NumberFormat = this._valueSeriesData.LabelSkip;
            lt.AxisKind = FarPoint.Excel.AxisType.ValueAxis;
            lt.AxisLineVisible = this._valueSeriesData.IsReversed;
            lt.WriteRecords(_writer);
            this.Children.Add(lt);
        }
    }

    /// <summary>
    /// Null until ReadChart or the Settings setter runs; WriteRecords writes nothing while it is
    /// null.
    /// </summary>
    private CategoryAxisSettings _valueSeriesData;

    /// <summary>
    /// Set on read only when _location becomes Custom.
    /// </summary>
    private double _crossValue;

    private FarPoint.Excel.AxisLocation _location;

    public double CrossValue
    {
        get
        {
            return this._crossValue;
        }
        set
        {
            this._crossValue = value;
        }
    }
    public FarPoint.Excel.AxisLocation Location
    {
        get
        {
            return this._location;
        }
        set
        {
            this._location = value;
        }
    }
    public AxisBase Settings
    {
        get
        {
            return this._valueSeriesData;
        }
        set
        {
            // The cast throws InvalidCastException for any AxisBase that is not
            // CategoryAxisSettings; null passes through.
            this._valueSeriesData = (CategoryAxisSettings)value;
        }
    }
}
