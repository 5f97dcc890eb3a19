/*
 * Represents one BIFF8 chart group: an axis-parent record, its position, an AxisGroup with the
 * axes, and chart-format blocks, framed by BEGIN and END. ReadRecords collects these into Children
 * while counting the records it uses. ReadChart then merges the children into fields: it moves
 * crossing settings from the AxisGroup onto the axis objects and adjusts them for percent series,
 * radar charts and readers that cannot cross axes. WriteRecords builds a fresh AxisGroup and one
 * ChartGroup2 per series cache from the fields, so ReadChart must have run, or the properties been
 * set, before writing.
 */
using System;
using System.Collections.Generic;
using FarPoint.Excel;

internal class ChartGroup : ChartRecordBase
{
    private short _axisIndex;
    /// <summary>
    /// ReadChart sets this to 1 only for axis index 1 when the primary axis has p_g set; it is
    /// never reset to 0.
    /// </summary>
    private short _percentScaleFlag;
    private bool _varyByCategory;
    /// <summary>
    /// Can only be set, through UseDefaultStyle; AddChartFormats reads it for the last series only.
    /// </summary>
    private bool _useDefaultStyle;
    /// <summary>
    /// ReadChart replaces this with a new list on each call; AddAxes and AddChartFormats iterate
    /// it, so it must be non-null before WriteRecords.
    /// </summary>
    private List<SeriesCache> _seriesCaches;
    private AxisBase _primaryAxis;
    private CellTextFormat _primaryAxisTitle;
    private AxisBase _secondaryAxis;
    private CellTextFormat _secondaryAxisTitle;
    private AxisBase _depthAxis;
    private CellTextFormat _depthAxisTitle;
    private LegendSettings _seriesFormat;
    private FrameFormat _plotAreaFormat;
    private View3DInfo _view3D;
    /// <summary>
    /// Stays null until some ChartGroup2 reports plot area types.
    /// </summary>
    private List<PlotAreaType> _plotAreaTypes;

    public short AxisIndex
    {
        get { return _axisIndex; }
        set { _axisIndex = value; }
    }

    internal int PercentScaleFlag
    {
        get { return _percentScaleFlag; }
    }

    public bool VaryByCategory
    {
        get { return _varyByCategory; }
        set { _varyByCategory = value; }
    }

    public List<SeriesCache> SeriesCaches
    {
        get { return _seriesCaches; }
        set { _seriesCaches = value; }
    }

    public AxisBase PrimaryAxis
    {
        get { return _primaryAxis; }
        set { _primaryAxis = value; }
    }

    public CellTextFormat PrimaryAxisTitle
    {
        get { return _primaryAxisTitle; }
        set { _primaryAxisTitle = value; }
    }

    public AxisBase SecondaryAxis
    {
        get { return _secondaryAxis; }
        set { _secondaryAxis = value; }
    }

    public CellTextFormat SecondaryAxisTitle
    {
        get { return _secondaryAxisTitle; }
        set { _secondaryAxisTitle = value; }
    }

    public AxisBase DepthAxis
    {
        get { return _depthAxis; }
        set { _depthAxis = value; }
    }

    public CellTextFormat DepthAxisTitle
    {
        get { return _depthAxisTitle; }
        set { _depthAxisTitle = value; }
    }

    public LegendSettings SeriesFormat
    {
        get { return _seriesFormat; }
        set { _seriesFormat = value; }
    }

    public FrameFormat PlotAreaFormat
    {
        get { return _plotAreaFormat; }
        set { _plotAreaFormat = value; }
    }

    public View3DInfo View3D
    {
        get { return _view3D; }
        set { _view3D = value; }
    }

    public bool UseDefaultStyle
    {
        // The assigned value is stored as the flag.
        set { _useDefaultStyle = value; }
    }

    /// <summary>
    /// Gets the additional info for plot area.
    /// </summary>
    internal List<PlotAreaType> PlotAreaTypes
    {
        // Null when no chart format supplied any plot area type.
        get { return _plotAreaTypes; }
    }

    /// <summary>
    /// Parses during construction; the caller advances past the group by RecordCount.
    /// </summary>
    public ChartGroup(ChartContainer parent, List<IBiff8Structure> records, int index)
        : base(parent, records, index)
    {
        consumedCount = ReadRecords(records, index);
    }

    /// <summary>
    /// For writing; the fields must be set before WriteRecords.
    /// </summary>
    public ChartGroup(ChartContainer parent)
        : base(parent)
    { }

    /// <summary>
    /// Expects optional AXISPARENT, BEGIN and POS records, then an axis block, any run of
    /// CHARTFORMAT blocks, an optional CRTMLFRT block and the closing END. Each optional record is
    /// taken only if it is the next one, so a record out of this order ends the scan there.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> records, int index)
    {
        int count = 0;
        if (index > records.Count)
        {
            return count;
        }

        UndefinedBiff8Structure record = (UndefinedBiff8Structure)records[index];
        AxisGroup axes;
        AxisParent AxisParent;
        //前にある可能性あり AXISPARENT
        if (record.Type == BiffRec.AXISPARENT)
        {
            // AXISPARENT, BEGIN, POS and END are wrapped as plain record items, which ReadChart
            // picks out as ChartRecordItem children.
            AxisParent = new AxisParent();
            AxisParent.Read(record.Bytes, 0);
            Children.Add(WrapRecord(AxisParent));
            count += 1;
            record = (UndefinedBiff8Structure)records[index + count];
        }
        // BEGIN
        if (record.Type == BiffRec.BEGIN)
        {
            // A new Begin is wrapped instead of reading the record bytes.
            Begin begin = new Begin();
            Children.Add(WrapRecord(begin));
            count += 1;
            record = (UndefinedBiff8Structure)records[index + count];
        }
        // POS
        if (record.Type == BiffRec.POS)
        {
            Pos Pos = new Pos();
            Pos.Read(record.Bytes, 0);
            Children.Add(WrapRecord(Pos));
            count += 1;
            record = (UndefinedBiff8Structure)records[index + count];
        }
            ChartGroup2 chartFormat;
            // An AxisGroup is always attempted here. If it consumes nothing it is dropped, and the
            // current record stays the same for the CHARTFORMAT check.
            axes = new AxisGroup(this, records, index + count);
            if (axes.RecordCount > 0)
            {
                count += axes.RecordCount;
                Children.Add(axes);
                record = (UndefinedBiff8Structure)records[index + count];
            }

        while (record.Type == BiffRec.CHARTFORMAT)
        {
            // Each CHARTFORMAT record starts a ChartGroup2, which reads its own nested records
            // from this offset.
            chartFormat = new ChartGroup2(this, records, index + count);
            if (chartFormat.RecordCount > 0)
            {
                count += chartFormat.RecordCount;
                Children.Add(chartFormat);
            }
            record = (UndefinedBiff8Structure)records[index + count];
        }

        if (record.Type == BiffRec.CRTMLFRT)
        {
            // CRTMLFRT is taken at most once, after all CHARTFORMAT blocks.
            CrtMlFrtBlock frtBlock = new CrtMlFrtBlock(this, records, index + count);
            if (frtBlock.RecordCount > 0)
            {
                count += frtBlock.RecordCount;
                Children.Add(frtBlock);
            }

            record = (UndefinedBiff8Structure)records[index + count];
        }

        // Only the END that closes this group is consumed; END records of enclosing blocks are
        // left for their owners.
        if (record.Type == BiffRec.END)
        {
            End End = new End();
            Children.Add(WrapRecord(End));
            count += 1;
            record = (UndefinedBiff8Structure)records[index + count];
        }

        return count;
    }

    /// <summary>
    /// バイナリレコードから変換したストラクチャをExcelChartのオブジェクトモデルに変換します。
    /// </summary>
    /// <param name="reader">JalneFenChartReader </param>
    public override void ReadChart(JalneFenChartReader reader)
    {
        // PlotAreaFormat and the cache list are recreated on every call, so calling again does not
        // add to earlier results.
        PlotAreaFormat = new FrameFormat();
        _seriesCaches = new List<SeriesCache>();
        bool hasPercent = false;

        foreach (ChartItem item in Children)
        {
            // Children keep record order, so AXISPARENT is handled before the AxisGroup, and
            // _axisIndex is already set when the titles copy it into Padding.
            if (item is ChartRecordItem)
            {
                ChartRecordItem recordItem = item as ChartRecordItem;
                IBiff8Structure structure = recordItem.Structure;
                switch (structure.Type)
                {
                    case BiffRec.AXISPARENT:
                        AxisParent axisParent = structure as AxisParent;
                        _axisIndex = axisParent.iax;
                        break;
                    case BiffRec.POS:
                        Pos position = structure as Pos;
                        PositionInfo positionInfo = new PositionInfo();
                        positionInfo.HorizontalMode = position.mdTopLt;
                        positionInfo.VerticalMode = position.mdBotRt;
                        positionInfo.Left = position.x1;
                        positionInfo.Top = position.y1;
                        positionInfo.Column = position.x2;
                        positionInfo.Row = position.y2;
                        // The POS fields are copied one to one into the plot area's PositionInfo;
                        // AddPosition and AddAxisParent write them back from the same fields.
                        PlotAreaFormat.Position = positionInfo;
                        break;
                    default:
                        break;
                }
            }
            else if (item is ChartContainer)
            {
                if (item is AxisGroup)
                {
                    AxisGroup axes = item as AxisGroup;
                    axes.ReadChart(reader);
                    // The AxisGroup's FRAME pattern becomes the plot area pattern; it is null if
                    // no FRAME was read.
                    PlotAreaFormat.Pattern = axes.AreaPattern;

                    if (axes.PrimaryAxis != null)
                    {
                        // Crossing data is stored crosswise: the primary axis keeps the
                        // AxisGroup's secondary crossing and the secondary axis keeps the primary
                        // one. AddAxes uses the reverse mapping, so reading and then writing gives
                        // the AxisGroup the same values back.
                        _primaryAxis = axes.PrimaryAxis;
                        _primaryAxis.kcc = axes.SecondaryCrossValue;
                        _primaryAxis.p_w = axes.SecondaryCrossLocation;
                    }

                    if (axes.PrimaryAxisTitle != null)
                    {
                        _primaryAxisTitle = axes.PrimaryAxisTitle;
                        // The axis index is stored in the title's Padding.
                        _primaryAxisTitle.Padding = _axisIndex;
                    }

                    if (axes.SecondaryAxis != null)
                    {
                        _secondaryAxis = axes.SecondaryAxis;
                        _secondaryAxis.kcc = axes.CrossValue;
                        _secondaryAxis.p_w = axes.CrossLocation;
                    }

                    if (axes.SecondaryAxisTitle != null)
                    {
                        _secondaryAxisTitle = axes.SecondaryAxisTitle;
                        _secondaryAxisTitle.Padding = _axisIndex;
                    }

                    JalneFenChart chart = reader as JalneFenChart;
                    // This only runs when the reader is a chart that cannot cross axes and both
                    // axes exist. A fixed maximum on one axis flips the other axis between Auto
                    // and AtMaximum, and a Custom location is left unchanged.
                    if (chart != null && chart.SupportCrossAxis() == false && _primaryAxis != null && _secondaryAxis != null)
                    {
                        //Value軸の最大値固定が選択されていて、カテゴリ軸の値でクロスが選択されている時
                        if (_primaryAxis.p_h && _secondaryAxis.p_w != AxisLocation.Custom)
                        {
                            //値軸の最大カテゴリでクロス をちょうど反対の設定にする
                            _secondaryAxis.p_w = (_secondaryAxis.p_w == AxisLocation.Auto) ? AxisLocation.AtMaximum : AxisLocation.Auto;
                        }

                        //カテゴリ軸の最大値固定が選択されていて、値軸の値でクロスが選択されている時
                        if (_secondaryAxis.p_h && _primaryAxis.p_w != AxisLocation.Custom)
                        {
                            // 軸の最大カテゴリでクロス が選択されている場合，軸値に最大の値を設定する
                            _primaryAxis.p_w = (_primaryAxis.p_w == AxisLocation.Auto) ? AxisLocation.AtMaximum : AxisLocation.Auto;
                        }
                    }

                    if (axes.DepthAxis != null)
                    {
                        _depthAxis = axes.DepthAxis;
                        // When the depth axis has p_g set, both crossing locations become Auto,
                        // which overrides any flips made just above.
                        if (axes.DepthAxis.p_g == true)
                        {
                            _primaryAxis.p_w = AxisLocation.Auto;
                            // ExcelではこういうときCrossAxisをMinにできない
                            _secondaryAxis.p_w = AxisLocation.Auto;
                        }
                    }

                    if (axes.DepthAxisTitle != null)
                    {
                        _depthAxisTitle = axes.DepthAxisTitle;
                        _depthAxisTitle.Padding = _axisIndex;
                    }
                }

                if (item is ChartGroup2)
                {
                    ChartGroup2 cht = item as ChartGroup2;
                    cht.ReadChart(reader);
                    // IsVertical is stored as the plot area's IsVisible, and Has3DChart as
                    // _varyByCategory; AddChartFormats maps IsVisible back to IsVertical.
                    PlotAreaFormat.IsVisible = cht.IsVertical;
                    _varyByCategory = cht.Has3DChart;

                    // With several chart formats, the last non-null View3D and LegendInfo win.
                    if (cht.View3D != null)
                    {
                        _view3D = cht.View3D;
                    }

                    if (cht.LegendInfo != null)
                    {
                        _seriesFormat = cht.LegendInfo;
                    }

                    if (cht.CachedSeries != null)
                    {
                        // A single percent series is enough; the flag is only ever set to true.
                        if (cht.CachedSeries.Percent)
                        {
                            hasPercent = cht.CachedSeries.Percent;
                        }

                        // This check comes before the radar step below, so it sees p_g as it was
                        // before this chart format's radar labels overwrite it.
                        if (_axisIndex == 1 && _primaryAxis != null && _primaryAxis.p_g == true)
                        {
                            _percentScaleFlag = 1;
                        }
                        _seriesCaches.Add(cht.CachedSeries);
                    }

                    if (_primaryAxis != null)
                    {
                        if (cht.HasRadarAxis)
                        {
                            _primaryAxis.p_g = cht.ShowRadarLabels;
                        }
                    }

                    // Types from every chart format are merged into one list without duplicates.
                    if (cht.PlotAreaTypes != null && cht.PlotAreaTypes.Count > 0)
                    {
                        MergePlotAreaTypes(cht.PlotAreaTypes);
                    }
                }
            }
        }

        // Runs once after all children, so the secondary axis is scaled down once per call,
        // however many percent series there are.
        if (hasPercent == true && _secondaryAxis != null)
        {
            ScaleDownPercentAxis(_secondaryAxis);
        }
    }

    /// <summary>
    /// Contains uses the list's equality check, so equal entries from several chart formats appear
    /// once, in the order first seen.
    /// </summary>
    private void MergePlotAreaTypes(List<PlotAreaType> plotAreaTypes)
    {
        if (_plotAreaTypes == null)
        {
            _plotAreaTypes = new List<PlotAreaType>();
        }

        foreach (PlotAreaType item in plotAreaTypes)
        {
            if (!(_plotAreaTypes.Contains(item)))
            {
                _plotAreaTypes.Add(item);
            }
        }
    }

    /// <summary>
    /// Each of p_n, p_l, p_p and p_r is divided by 100 only when its paired flag (p_m, p_k, p_o,
    /// p_q) is false; for example, p_n 50 becomes 0.5. ScaleUpPercentAxis applies the inverse when
    /// writing.
    /// </summary>
    private void ScaleDownPercentAxis(AxisBase axis)
    {
        if (axis.p_m == false)
        {
            axis.p_n = axis.p_n / 100.0;
        }

        if (axis.p_k == false)
        {
            axis.p_l = axis.p_l / 100.0;
        }

        if (axis.p_o == false)
        {
            axis.p_p = axis.p_p / 100.0;
        }

        if (axis.p_q == false)
        {
            axis.p_r = axis.p_r / 100.0;
        }
    }

    /// <summary>
    /// ExcelChartのオブジェクトモデルに対して、変換するためのストラクチャを追加します。
    /// </summary>
    public override void WriteRecords(JalneFenChartWriter writer)
    {
        // Emits AXISPARENT, BEGIN, POS, the axis block, the chart formats and END, in the same
        // order ReadRecords takes them.
        AddAxisParent();
        Children.Add(WrapRecord(new Begin()));
        AddPosition();
        AddAxes(writer);
        AddChartFormats(writer);
        Children.Add(WrapRecord(new End()));
    }

    private void AddAxisParent()
    {
        AxisParent _AxisParent = new AxisParent();
        _AxisParent.iax = _axisIndex;
        // Only the primary axis index gets a rectangle; for other indexes only iax is set, and X,
        // Y, Width and Height keep the values the new AxisParent was constructed with.
        if (_axisIndex == (short)AxisType.Primary)
        {
            // 既定値
            if (PlotAreaFormat != null)
            {
                // Reuses the plot area's PositionInfo, so the AXISPARENT rectangle matches the POS
                // record written next.
                _AxisParent.X = PlotAreaFormat.Position.Left;
                _AxisParent.Y = PlotAreaFormat.Position.Top;
                _AxisParent.Width = PlotAreaFormat.Position.Column;
                _AxisParent.Height = PlotAreaFormat.Position.Row;
            }
            else
            {
                // Without a plot area format, the same fixed rectangle is used here and in
                // AddPosition.
                _AxisParent.X = 66;
                _AxisParent.Y = 103;
                _AxisParent.Width = 3836;
                _AxisParent.Height = 3794;
            }
        }
        Children.Add(WrapRecord(_AxisParent));
    }

    private void AddPosition()
    {
        Pos _Pos = new Pos();
        // Both corners are always written in MDPARENT mode, whatever modes were read into
        // PositionInfo.
        _Pos.mdTopLt = PositionMode.MDPARENT;
        _Pos.mdBotRt = PositionMode.MDPARENT;
        if (_axisIndex == (short)AxisType.Primary)
        {
            // 既定値
            if (PlotAreaFormat != null)
            {
                _Pos.x1 = PlotAreaFormat.Position.Left;
                _Pos.y1 = PlotAreaFormat.Position.Top;
                _Pos.x2 = PlotAreaFormat.Position.Column;
                _Pos.y2 = PlotAreaFormat.Position.Row;
            }
            else
            {
                _Pos.x1 = 66;
                _Pos.y1 = 103;
                _Pos.x2 = 3836;
                _Pos.y2 = 3794;
            }
        }
        Children.Add(WrapRecord(_Pos));
    }

    private void AddAxes(JalneFenChartWriter writer)
    {
        AxisGroup _axes = new AxisGroup(this);
        // Passing the axis index as PlotAreaCount makes the AxisGroup write the plot area only
        // when the index is zero or below.
        _axes.PlotAreaCount = _axisIndex;
        if (PlotAreaFormat != null)
        {
            _axes.AreaPattern = PlotAreaFormat.Pattern;
        }

        if (_primaryAxis != null)
        {
            JalneFenChart chart = writer as JalneFenChart;
            // The date-range scan and the p_k step below run only when the writer is not a
            // JalneFenChart, or when it supports crossing axes.
            if (chart == null || chart.SupportCrossAxis())//カテゴリ軸とVALUE軸クロスが可能な場合
            {
                // 「軸の最大カテゴリでクロス」だったら軸の最大値がなくっちゃあ
                int dCount = _seriesCaches.Count;
                // The scan needs at least one series cache, and runs only when p_j is set and
                // neither p_m nor p_k is; only the first cache's categories are examined.
                if (dCount > 0 && _primaryAxis.p_j && !_primaryAxis.p_m && !_primaryAxis.p_k)
                {
                    SeriesCache SeriesCache = _seriesCaches[0];
                    List<string> dList = SeriesCache.CategoryValueList;
                    int count = dList.Count;
                    double[] dValues = new double[count];
                    double minimum = double.MaxValue;
                    double maximum = double.MinValue;
                    double oa;
                    System.ComponentModel.DateTimeConverter converter = new System.ComponentModel.DateTimeConverter();
                    // Each category string is converted with the invariant culture; strings that
                    // do not become a DateTime, or that throw, are skipped. Dates are compared as
                    // OLE Automation values.
                    for (int i = 0; i < count; i++)
                    {
                        try
                        {
                            object convertFromInvariantString = converter.ConvertFromInvariantString(dList[i]);
                            if (convertFromInvariantString is DateTime)
                            {
                                oa = ((DateTime)(convertFromInvariantString)).ToOADate();
                                if (oa < minimum) minimum = oa;
                                if (oa > maximum) maximum = oa;
                            }
                        }
                        catch { }
                    }

                    // True only if at least one category converted, because minimum starts at
                    // double.MaxValue and maximum at double.MinValue. For categories such as "a"
                    // and "b", nothing converts and the axis limits stay as they were.
                    if (maximum >= minimum)
                    {
                        _primaryAxis.p_l = minimum;
                        _primaryAxis.p_n = maximum;
                    }
                }

                // With both p_j and p_k set, p_l becomes 1; the scan above never runs in this case
                // because it needs p_k to be false.
                if (_primaryAxis.p_j && _primaryAxis.p_k)
                {
                    _primaryAxis.p_l = 1;
                }
            }
            _axes.PrimaryAxis = _primaryAxis;
        }
        // Titles are passed even when null; WriteAxisTitles then skips them.
        _axes.PrimaryAxisTitle = _primaryAxisTitle;
        if (_secondaryAxis != null)
        {
            _axes.SecondaryAxis = _secondaryAxis;
            // Scaling happens after the assignment but still reaches the AxisGroup, because both
            // refer to the same axis object; this group's own axis keeps the multiplied values
            // afterwards.
            ScaleUpPercentAxis(_secondaryAxis);
        }

        if (_primaryAxis != null && _secondaryAxis != null)
        {
            JalneFenChart chart = writer as JalneFenChart;
            if (chart == null || chart.SupportCrossAxis())//カテゴリ軸とVALUE軸クロスが可能な場合
            {
                // The reverse of the crosswise mapping in ReadChart.
                _axes.SecondaryCrossValue = _primaryAxis.kcc;
                _axes.SecondaryCrossLocation = _primaryAxis.p_w;
                _axes.CrossValue = _secondaryAxis.kcc;
                _axes.CrossLocation = _secondaryAxis.p_w;

                if (_primaryAxis is ValueAxisSettings)
                {
                    // Here the secondary axis's p_i is copied onto the primary, the opposite
                    // direction from AxisGroup.ReadChart.
                    _primaryAxis.p_i = _secondaryAxis.p_i;	//同じ方向の軸あったら回転するしな。
                }
            }
            else//カテゴリ軸とVALUE軸クロスが不可能な場合
            {
                //Valueの位置によってCategoryをクロスする場所が変わる。
                if (_primaryAxis.p_h)//Valueの最大値固定
                {
                    // ExcelはValueを最大値または0でクロス指定が出来る。
                    // 最大値固定の方が的確。
                    _axes.CrossLocation = _secondaryAxis.p_w == AxisLocation.Auto ? AxisLocation.AtMaximum : AxisLocation.Auto;
                }
                else
                {
                    // Without a fixed maximum, only AtMaximum is kept; every other location is
                    // written as Auto.
                    _axes.CrossLocation = _secondaryAxis.p_w == AxisLocation.AtMaximum ? AxisLocation.AtMaximum : AxisLocation.Auto;
                }

                //Categoryの位置によってValueをクロスする場所が変わる。
                if (_secondaryAxis.p_h)//Categoryの最大項目数固定
                {
                    // Mirrors the rule for the value side: a fixed maximum on the secondary axis
                    // swaps Auto and AtMaximum for the secondary crossing location.
                    _axes.SecondaryCrossLocation = _primaryAxis.p_w == AxisLocation.Auto ? AxisLocation.AtMaximum : AxisLocation.Auto;
                }
                else
                {
                    // Without a fixed maximum, only AtMaximum is kept; every other location,
                    // Custom included, becomes Auto.
                    _axes.SecondaryCrossLocation = _primaryAxis.p_w == AxisLocation.AtMaximum ? AxisLocation.AtMaximum : AxisLocation.Auto;
                }
            }
        }

        _axes.SecondaryAxisTitle = _secondaryAxisTitle;
        _axes.DepthAxis = _depthAxis;
        _axes.DepthAxisTitle = _depthAxisTitle;
        // The AxisGroup writes its own children before it joins this group's Children.
        _axes.WriteRecords(writer);
        Children.Add(_axes);
    }

    /// <summary>
    /// The same flags as in ScaleDownPercentAxis decide which values are multiplied, so a p_n of
    /// 0.5 read from a percent chart becomes 50 again when p_m is false.
    /// </summary>
    private void ScaleUpPercentAxis(AxisBase axis)
    {
        bool hasPercent = HasPercentSeries();

        if (hasPercent == true)
        {
            //Excelは0から1までの値に変換できるが軸目盛り仕様としてExcelではできないので割合は100倍する
            if (axis.p_m == false)
            {
                axis.p_n = axis.p_n * 100.0;
            }

            if (axis.p_k == false)
            {
                axis.p_l = axis.p_l * 100.0;
            }

            if (axis.p_o == false)
            {
                axis.p_p = axis.p_p * 100.0;
            }

            if (axis.p_q == false)
            {
                axis.p_r = axis.p_r * 100.0;
            }
        }
    }

    /// <summary>
    /// Returns true at the first cached series marked Percent, and false for an empty list.
    /// </summary>
    private bool HasPercentSeries()
    {
        bool hasPercent = false;
        foreach (SeriesCache item in this._seriesCaches)
        {
            if (item.Percent)
            {
                hasPercent = item.Percent;
                break;
            }
        }

        return hasPercent;
    }

    /// <summary>
    /// ExcelChartのオブジェクトモデルに対して、変換するためのストラクチャを追加します。
    /// </summary>
    private void AddChartFormats(JalneFenChartWriter writer)
    {
        // One ChartGroup2 is written per series cache, in list order; count is the 1-based
        // position, used to find the last one.
        int count = 0;
        foreach (SeriesCache decCache in this._seriesCaches)
        {
            count++;
            ChartGroup2 _chart = new ChartGroup2(this);
            _chart.CachedSeries = decCache;
            // Plot area orientation and the 3D view are passed only to chart formats of the
            // primary axis index.
            if (_axisIndex == (int)AxisType.Primary)
            {
                if (PlotAreaFormat != null)
                {
                    _chart.IsVertical = PlotAreaFormat.IsVisible;
                }

                _chart.View3D = _view3D;
                // Only the last cache gets the legend and IsScatterChart; with three caches, only
                // the third does. When the default style is set, that legend is replaced by a new
                // LegendSettings.
                if (count == _seriesCaches.Count)
                {
                    _chart.LegendInfo = _seriesFormat;
                    _chart.IsScatterChart = _useDefaultStyle;

                    if (_useDefaultStyle)
                    {
                        _chart.LegendInfo = new LegendSettings();
                    }
                }
            }

            if (_primaryAxis != null)
            {
                if (_primaryAxis.p_x != null)
                {
                    // Every chart format takes ShowRadarLabels from the primary axis's
                    // p_x.IsMerged, as long as p_x is set.
                    _chart.ShowRadarLabels = _primaryAxis.p_x.IsMerged;
                }
            }

            _chart.WriteRecords(writer);
            Children.Add(_chart);
        }
    }
}
