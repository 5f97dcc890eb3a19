/*
 * Parses and rebuilds the chart records for an axis whose range comes from a CATSERRANGE record,
 * and keeps them as an ordered list in Children. The parsing constructor runs ReadRecords, which
 * walks a fixed sequence of optional records (AXIS, BEGIN, CATSERRANGE, AXCEXT, a skipped
 * CHARTFRTINFO, CATLAB, an AxisFormat block, CRTMLFRT blocks, END) and stores how many it consumed
 * in consumedCount. ReadChart turns those children into a ValueAxisSettings object plus the
 * _location and _crossIndex fields. WriteRecords goes the other way: it reads the same settings
 * and fields and appends new records to Children, so Settings must be assigned, or ReadChart run,
 * before it writes anything.
 */
using FarPoint.Excel;

internal class CategoryAxisRecord : ChartRecordBase
{

    /// <summary>
    /// Parsing constructor: the base receives the same buffer and index, then ReadRecords consumes
    /// records starting at index, and the number consumed is kept in consumedCount.
    /// </summary>
    public CategoryAxisRecord(ChartContainer parent, System.Collections.Generic.List<FarPoint.Excel.IBiff8Structure> arlStrBuf, int index)
        : base(parent, arlStrBuf, index)
    {
        consumedCount = ReadRecords(arlStrBuf, index);
    }

    /// <summary>
    /// Empty constructor for building an axis to write; Settings must be assigned before
    /// WriteRecords produces any records.
    /// </summary>
    public CategoryAxisRecord(ChartContainer parent) : base(parent)
    {

    }

    /// <summary>
    /// Each step checks the type of the record at the current offset. On a match, the record is
    /// decoded from its raw Bytes into a typed structure, wrapped and added to Children, the offset
    /// moves on by one and the next record is fetched. A type that does not match falls through to
    /// the next check, so each record is optional but the order is fixed. For example AXIS, BEGIN,
    /// CATSERRANGE, END with no format block returns 4.
    /// </summary>
    protected override int ReadRecords(System.Collections.Generic.List<FarPoint.Excel.IBiff8Structure> arlStrBuf, int index)
    {
        int nCurIndex = 0;
        // An index beyond the buffer's count returns 0 and adds nothing.
        if (index > arlStrBuf.Count)  return nCurIndex;
        // Reassigned for each decoded record; the final reader is closed before returning.
        System.IO.BinaryReader reader = null;




        // The cast expects each entry to still be an undecoded UndefinedBiff8Structure; any other
        // entry type throws InvalidCastException.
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
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.AXCEXT)
        {
            FarPoint.Excel.AxcExt axcExt = new FarPoint.Excel.AxcExt();
            reader = new System.IO.BinaryReader(new System.IO.MemoryStream(undefinedBiff8Structure.Bytes));
            axcExt.Read(reader);
            this.Children.Add(WrapRecord(axcExt));
            nCurIndex++;
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        // CHARTFRTINFO is counted as consumed but is neither decoded nor added to Children, so
        // WriteRecords never emits it.
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.CHARTFRTINFO)
        {
            nCurIndex++;
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.CATLAB)
        {
            FarPoint.Excel.CatLab catLab = new FarPoint.Excel.CatLab();
            reader = new System.IO.BinaryReader(new System.IO.MemoryStream(undefinedBiff8Structure.Bytes));
            catLab.Read(reader);
            this.Children.Add(WrapRecord(catLab));
            nCurIndex++;
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        // AxisFormat parses its own run of records from the current position; RecordCount is the number it
        // consumed, and 0 means nothing matched and nothing is added.
        AxisFormat lt = new AxisFormat(this, arlStrBuf, index + nCurIndex);
        if (lt.RecordCount > 0)
        {
            nCurIndex = nCurIndex + lt.RecordCount;
            this.Children.Add(lt);
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        // Unlike the other steps this one loops, so any number of consecutive CRTMLFRT blocks are
        // taken in; each CrtMlFrtBlock parses from the current offset and reports how many records
        // it used.
        while (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.CRTMLFRT)
        {
            CrtMlFrtBlock ct = new CrtMlFrtBlock(this, arlStrBuf, index + nCurIndex);
            if (ct.RecordCount > 0)
            {
                nCurIndex = nCurIndex + ct.RecordCount; 
                this.Children.Add(ct);
            }
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        // END is consumed here but not stored as a child.
        if (undefinedBiff8Structure.Type == FarPoint.Excel.BiffRec.END)
        {
            nCurIndex++;
            undefinedBiff8Structure = (FarPoint.Excel.UndefinedBiff8Structure)arlStrBuf[index + nCurIndex];
        }
        
        if (reader != null) reader.Close();

        return nCurIndex;
    }

    /// <summary>
    /// Rebuilds _catSeriesData from scratch by visiting Children in order. Wrapped records set
    /// fields according to their type, and an AxisFormat container reads itself before its options
    /// are copied across. AXCEXT depends on _location and _crossIndex set by CATSERRANGE, so the
    /// parse order AXIS, CATSERRANGE, AXCEXT matters. A missing format is replaced at the end by
    /// CreateDefaultFormat.
    /// </summary>
    public override void ReadChart(FarPoint.Excel.JalneFenChartReader _reader)
    {
        // _order_values is null when the reader is not a JalneFenChart; the AXCEXT branch then
        // depends only on the date-axis test.
        FarPoint.Excel.JalneFenChart _order_values = _reader as FarPoint.Excel.JalneFenChart;
        _catSeriesData = new ValueAxisSettings();
        System.Collections.IEnumerator myEnumerator = this.Children.GetEnumerator();
        while (myEnumerator.MoveNext())
        {
            // Each case ends with continue, so a record item never reaches the container test
            // further down.
            if (myEnumerator.Current is ChartRecordItem)
            {
                ChartRecordItem kind = myEnumerator.Current as ChartRecordItem;
                FarPoint.Excel.IBiff8Structure data = kind.Structure;
                switch (data.Type)
                {
                    case FarPoint.Excel.BiffRec.CHARTFRTINFO:
                        continue;
                    case FarPoint.Excel.BiffRec.AXIS:
                        FarPoint.Excel.Axis axis = data as FarPoint.Excel.Axis;
                        this._catSeriesData.Precision = axis.wType;
                        continue;
                    case FarPoint.Excel.BiffRec.CATSERRANGE:
                        FarPoint.Excel.CatSerRange catServRange = data as FarPoint.Excel.CatSerRange;
                        // Flags only move properties away from the fresh object's values; a zero
                        // fReverse or a nonzero fBetween leaves them as constructed.
                        if (catServRange.fReverse == 1) this._catSeriesData.IsReversed = true;
                        if (catServRange.fBetween == 0) this._catSeriesData.IsAutoMax = false;
                        if (catServRange.catLabel == 1)
                        {
                            this._catSeriesData.IsInverted = true;
                        }
                        if (catServRange.fMaxCross == 1)
                        {
                            this._location = FarPoint.Excel.AxisLocation.AtMaximum;
                        }
                        // _crossIndex keeps catCross for the AXCEXT step and for writing.
                        // CrossesAt takes catLabel, and a catLabel of 1 also sets IsInverted,
                        // which WriteAxis reads when it picks catLabel.
                        _crossIndex = catServRange.catCross;
                        this._catSeriesData.CrossesAt = catServRange.catLabel;
                        // A catMark above 1 counts as explicit: it clears IsAutoMinor and
                        // IsInverted and keeps the value in Origin. For example catMark 3 gives
                        // Origin 3 with IsAutoMinor false, and WriteAxis turns that back into
                        // catMark 3.
                        if (catServRange.catMark > 1)
                        {
                            this._catSeriesData.IsAutoMinor = false;
                            this._catSeriesData.IsInverted = false;
                            this._catSeriesData.Origin = catServRange.catMark;
                        }
                        continue;
                    case FarPoint.Excel.BiffRec.AXCEXT:
                        FarPoint.Excel.AxcExt catExt = data as FarPoint.Excel.AxcExt;
                        if (catExt.fDateAxis == 1)
                        {
                            this._catSeriesData.IsAutoMin = true;
                        }

                        // The min, max, minor and major fields are taken only for a date axis with
                        // duBase 0, or when the chart reader reports no cross-axis support;
                        // otherwise they keep the settings' defaults.
                        if ((catExt.fDateAxis == 1 && catExt.duBase == 0) || 
                            (_order_values != null && !_order_values.SupportCrossAxis()))
                        {

                            if (catExt.fAutoMin == 0)
                            {
                                this._catSeriesData.IsAutoMajor = false;
                            }
                            if (catExt.fAutoMax == 0)
                            {
                                this._catSeriesData.IsGridLinesVisible = false;
                            }
                            if (catExt.fAutoMinor == 0)
                            {
                                this._catSeriesData.IsCrossingAtMax = false;
                            }
                            // catMajor goes into Origin only if CATSERRANGE has not already set it
                            // (IsAutoMinor still true), so a catMark above 1 wins over catMajor.
                            if (catExt.fAutoMajor == 0 && this._catSeriesData.IsAutoMinor)
                            {
                                this._catSeriesData.IsAutoMinor = false;
                                this._catSeriesData.Origin = catExt.catMajor;
                            }
                            // catMin is stored in Maximum and catMax in Minimum, and WriteDateBits
                            // reverses exactly this mapping, so the two must be changed together.
                            this._catSeriesData.Maximum = catExt.catMin;
                            this._catSeriesData.Minimum = catExt.catMax;
                            this._catSeriesData.LogBase = catExt.catMinor;
                        }
                        
                        // Unless the cross is already at maximum, a non-automatic cross or a
                        // catCross above 1 makes it Custom; for example catCross 3 with fAutoCross
                        // 1 still gives Custom.
                        if (this._location != FarPoint.Excel.AxisLocation.AtMaximum)
                        {
                            if (catExt.fAutoCross != 1 || _crossIndex > 1)
                            {
                                this._location = FarPoint.Excel.AxisLocation.Custom;

                            }
                        }
                        // IsVisible mirrors fAutoDate and is written back as fAutoDate by
                        // WriteDateBits.
                        this._catSeriesData.IsVisible = (catExt.fAutoDate == 1);
                        continue;
                    case FarPoint.Excel.BiffRec.CATLAB:
                        FarPoint.Excel.CatLab catLab = data as FarPoint.Excel.CatLab;
                        // wOffset is narrowed to short, and WriteCatLab writes a CATLAB only for
                        // values of 0 or more, so an offset above 32767 reads as negative and
                        // produces no CATLAB on output.
                        if (this._catSeriesData is ValueAxisSettings) this._catSeriesData.TickLabelRotation = (short)catLab.wOffset;
                        continue;
                    default:
                        continue;
                }
            }
            // The format block supplies the border style, the line flag kept in IsLogarithmic and
            // the number format index kept in LabelSkip; a non-negative index is also turned into
            // a format code in Title.
            if (myEnumerator.Current is ChartContainer && myEnumerator.Current is AxisFormat)
            {
                AxisFormat tx = myEnumerator.Current as AxisFormat;
                tx.ReadChart(_reader);
                this._catSeriesData.Format = tx.AxisOptions;
                this._catSeriesData.IsLogarithmic = tx.AxisLineVisible;
                this._catSeriesData.LabelSkip = tx.NumberFormat;
                if (tx.NumberFormat >= 0)
                {
                    this._catSeriesData.Title = ChartFormat2.ToFormatCode(tx.NumberFormat);
                }
            }
        }
        // ReadChart always leaves a Format set, so WriteAxisLine writes an axis format block even
        // when the file had none.
        if (this._catSeriesData.Format == null)
        {
            this._catSeriesData.Format = CreateDefaultFormat();
        }
    }

    /// <summary>
    /// Default used when no format block was read: a hidden style with a visible top border.
    /// </summary>
    private CellStyle CreateDefaultFormat()
    {
        CellStyle style = new CellStyle();
        style.IsHidden = true;
        style.TopBorder = new CellBorder();
        style.TopBorder.IsVisible = true;
        return style;
    }

    /// <summary>
    /// Writes records in the same order ParseRecords expects: AXIS, BEGIN, CATSERRANGE, AXCEXT,
    /// CATLAB, the format block, END. Records are appended to Children, so calling this twice duplicates
    /// them.
    /// </summary>
    public override void WriteRecords(FarPoint.Excel.JalneFenChartWriter _writer)
    {
        // Null settings write nothing at all, not even AXIS or END.
        if (this._catSeriesData != null)
        {
            WriteHeader();
            this.Children.Add(WrapRecord(new FarPoint.Excel.Begin()));
            WriteAxis();
            WriteDateBits();
            WriteCatLab();
            WriteAxisLine(_writer);
            this.Children.Add(WrapRecord(new FarPoint.Excel.End()));
        }
    }

    /// <summary>
    /// The header AXIS is always written with type 0, whatever Precision held.
    /// </summary>
    private void WriteHeader()
    {
        FarPoint.Excel.Axis axis = new FarPoint.Excel.Axis();
        axis.wType = 0;
        this.Children.Add(WrapRecord(axis));
    }

    /// <summary>
    /// catLabel comes from CrossesAt when IsInverted is false, otherwise from Origin when
    /// IsAutoMinor is false, otherwise it stays 1. Values are capped at 31999 and truncated to
    /// short, e.g. CrossesAt 2.7 gives 2 and 50000 gives 31999.
    /// </summary>
    private void WriteAxis()
    {
        FarPoint.Excel.CatSerRange catSerRange = new FarPoint.Excel.CatSerRange();
        catSerRange.catCross = 1;
        catSerRange.catLabel = 1;
        if (!this._catSeriesData.IsInverted && this._catSeriesData.CrossesAt >= 1d)
        {
            catSerRange.catLabel = (short)System.Math.Min(31999d, this._catSeriesData.CrossesAt);
        }
        else if (!this._catSeriesData.IsAutoMinor && this._catSeriesData.Origin >= 1d)
        {
            catSerRange.catLabel = (short)System.Math.Min(31999d, this._catSeriesData.Origin);
        }
        catSerRange.catMark = 1;
        if(!this._catSeriesData.IsAutoMinor && this._catSeriesData.Origin >= 1d)
        {
            catSerRange.catMark =  (short)System.Math.Min(31999d, this._catSeriesData.Origin);
        }
        catSerRange.fBetween = (byte)((this._catSeriesData.IsAutoMax) ? 1 : 0);
        catSerRange.fReverse = (byte)((this._catSeriesData.IsReversed) ? 1 : 0);
        // catCross is at least 1: a zero or negative _crossIndex is raised to 1, and the field
        // keeps that value.
        if (_crossIndex < 1)
        {
            _crossIndex = 1;
        }
        catSerRange.catCross = _crossIndex;
        catSerRange.fMaxCross = (byte)((this._location == FarPoint.Excel.AxisLocation.AtMaximum) ? 1 : 0);
        this.Children.Add(WrapRecord(catSerRange));
    }

    /// <summary>
    /// The type test passes whenever _catSeriesData is non-null, which WriteRecords already checks.
    /// With IsAutoMin the explicit date values are written and catCrossDate is _crossIndex - 1 +
    /// Maximum, e.g. _crossIndex 2 and Maximum 10 give 11; otherwise all four auto flags are set to
    /// 1.
    /// </summary>
    private void WriteDateBits()
    {
        if (this._catSeriesData is ValueAxisSettings)
        {
            FarPoint.Excel.AxcExt axcExt = new FarPoint.Excel.AxcExt();
            ValueAxisSettings settings = this._catSeriesData;
            axcExt.fAutoBase = 1;
            axcExt.fAutoCross = (byte)((this._location == FarPoint.Excel.AxisLocation.Auto) ? 1 : 0);
            axcExt.fAutoDate = (byte)((this._catSeriesData.IsVisible) ? 1 : 0);
            if (settings.IsAutoMin)
            {
                axcExt.catCrossDate = (ushort)(this._crossIndex - 1 + this._catSeriesData.Maximum);
                axcExt.fDateAxis = 1;
                axcExt.fAutoMin = (byte)((settings.IsAutoMajor) ? 1 : 0);
                // Values are written in the crossed pairing ReadChart used, so each settings value
                // goes back to the record field it came from.
                axcExt.catMin = (ushort)settings.Maximum;
                axcExt.fAutoMax = (byte)((settings.IsGridLinesVisible) ? 1 : 0);
                axcExt.catMax = (ushort)settings.Minimum;
                axcExt.fAutoMinor = (byte)((settings.IsCrossingAtMax) ? 1 : 0);
                axcExt.catMinor = (ushort)settings.LogBase;
                axcExt.fAutoMajor = (byte)((settings.IsAutoMinor) ? 1 : 0);
                axcExt.catMajor = (ushort)settings.Origin;
            }
            else
            {
                axcExt.fDateAxis = 0;
                axcExt.fAutoMin = 1;
                axcExt.fAutoMax = 1;
                axcExt.fAutoMinor = 1;
                axcExt.fAutoMajor = 1;
            }
            this.Children.Add(WrapRecord(axcExt));
        }
    }

    private void WriteCatLab()
    {        
        if (!(this._catSeriesData is ValueAxisSettings))   return;
        ValueAxisSettings settings = this._catSeriesData;
        // A negative rotation writes no CATLAB.
        if (settings.TickLabelRotation >= 0)
        {
            FarPoint.Excel.CatLab catLab = new FarPoint.Excel.CatLab();
            catLab.frtHeaderOld = new FarPoint.Excel.FrtHeaderOld();
            catLab.frtHeaderOld.rt = 2134;
            catLab.frtHeaderOld.grbitFrt = new FarPoint.Excel.FrtFlags();
            catLab.wOffset = (ushort)settings.TickLabelRotation;
            catLab.LabelType = 2;
            catLab.cAutoCatLabelReal = 0;
            this.Children.Add(WrapRecord(catLab));
        }
    }

    /// <summary>
    /// Skipped when Format is null. ReadChart always sets Format, but a settings object assigned
    /// through Settings may have none.
    /// </summary>
    private void WriteAxisLine(FarPoint.Excel.JalneFenChartWriter _writer)
    {
        if (this._catSeriesData.Format != null)
        {
            AxisFormat lt = new AxisFormat(this);
            lt.AxisOptions = this._catSeriesData.Format;
            lt.AxisLineVisible = this._catSeriesData.IsLogarithmic;
            lt.NumberFormat = this._catSeriesData.LabelSkip;
            lt.AxisKind = FarPoint.Excel.AxisType.CategoryAxis;
            lt.WriteRecords(_writer);
            this.Children.Add(lt);
        }
    }

    /// <summary>
    /// Null until ReadChart or the Settings setter runs; WriteRecords writes nothing while it is
    /// null.
    /// </summary>
    private ValueAxisSettings _catSeriesData;

    /// <summary>
    /// Starts at the enum default. ReadChart can move it to AtMaximum or Custom, and WriteAxis and
    /// WriteDateBits encode it back as fMaxCross and fAutoCross.
    /// </summary>
    private FarPoint.Excel.AxisLocation _location;

    public FarPoint.Excel.AxisLocation Location
    {
        get
        {
            return _location;
        }
        set
        {
            _location = value;
        }
    }
    public short CrossIndex
    {
        get
        {
            return _crossIndex;
        }
        set
        {
            _crossIndex = value;
        }
    }
    /// <summary>
    /// The setter casts to ValueAxisSettings, so any other AxisBase throws InvalidCastException;
    /// null passes through.
    /// </summary>
    public AxisBase Settings
    {
        get
        {
            return this._catSeriesData;
        }
        set
        {
            this._catSeriesData = (ValueAxisSettings)value;
        }
    }
    /// <summary>
    /// Starts at 1, the same catCross value WriteAxis uses as its floor.
    /// </summary>
    private short _crossIndex = 1;
}
