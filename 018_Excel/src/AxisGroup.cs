/*
 * Holds the axis settings, axis titles, crossing positions and plot-area pattern of one chart
 * group, and converts them between the BIFF8 record list and the chart object model. Reading
 * happens in two phases: ReadRecords walks the record list from an index, wraps AXIS blocks, TEXT
 * titles, PLOTAREA and FRAME into Children, and returns how many records it used. ReadChart then
 * walks Children and copies each child's decoded values into the fields. Writing runs the other
 * way: the owning group fills the properties, and WriteRecords builds child records, appending
 * each to Children as it is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Excel;

internal class AxisGroup : ChartRecordBase
{
    private Pattern _areaPattern;
    private AxisBase _primaryAxis;
    private CellTextFormat _primaryAxisTitle;
    private AxisBase _secondaryAxis;
    private CellTextFormat _secondaryAxisTitle;
    private AxisBase _depthAxis;
    private CellTextFormat _depthAxisTitle;
    private AxisLocation _crossLocation;
    /// <summary>
    /// Starts at 1, the lower bound that WritePrimaryAxis clamps the category cross index to.
    /// </summary>
    private double _crossValue = 1;
    private AxisLocation _secondaryCrossLocation;
    private double _secondaryCrossValue;
    private bool _isReversed;
    private bool _isDeleted;
    /// <summary>
    /// Can only be set, through PlotAreaCount; any value above zero makes WritePlotArea emit
    /// nothing.
    /// </summary>
    private int _plotAreaCount;


    /// <summary>
    /// ReadChart puts this text into any axis title whose FormulaText is null or empty.
    /// </summary>
    private const string DefaultAxisTitle = "Axis Title";

    public AxisLocation CrossLocation
    {
        get { return _crossLocation; }
        set { _crossLocation = value; }
    }

    public double CrossValue
    {
        get { return _crossValue; }
        set { _crossValue = value; }
    }

    public AxisLocation SecondaryCrossLocation
    {
        get { return _secondaryCrossLocation; }
        set { _secondaryCrossLocation = value; }
    }

    public double SecondaryCrossValue
    {
        get { return _secondaryCrossValue; }
        set { _secondaryCrossValue = value; }
    }

    public Pattern AreaPattern
    {
        get { return _areaPattern; }
        set { _areaPattern = value; }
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

    public bool IsReversed
    {
        get { return _isReversed; }
        set { _isReversed = value; }
    }

    public bool IsDeleted
    {
        get { return _isDeleted; }
        set { _isDeleted = value; }
    }

    public int PlotAreaCount
    {
        set { _plotAreaCount = value; }
    }

    /// <summary>
    /// Parses during construction, so a group built from records already has its Children when
    /// ReadChart runs; the caller advances past the group by its RecordCount.
    /// </summary>
    public AxisGroup(ChartContainer parent, List<IBiff8Structure> records, int index)
        : base(parent, records, index)
    {
        consumedCount = ReadRecords(records, index);
    }

    /// <summary>
    /// Empty group for writing; the properties must be filled before WriteRecords.
    /// </summary>
    public AxisGroup(ChartContainer parent)
        : base(parent)
    { }


    /// <summary>
    /// Takes records in a fixed order: any run of AXIS blocks, then any run of TEXT records, then
    /// an optional PLOTAREA, then an optional FRAME. The scan stops at the first record that does
    /// not fit the next expected type. Each child reader gets index + count, so count is both the
    /// running total and the offset of the next unread record.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> records, int index)
    {
        int count = 0;
        // An index past the end of the list returns zero and adds no children.
        if (index > records.Count)
        {
            return count;
        }

        BinaryReader reader = null;
        UndefinedBiff8Structure record = (UndefinedBiff8Structure)records[index];

        // The AXIS record is decoded here only to read wType; count is not advanced for it, so the
        // child built at the same offset starts from this AXIS record.
        while (record.Type == BiffRec.AXIS)
        {
            reader = new BinaryReader(new MemoryStream(record.Bytes));
            Axis axis = new Axis();
            axis.Read(reader);

            switch (axis.wType)
            {
                case 0:                             // カテゴリ軸
                    {
                        CategoryAxisRecord categoryAxis;
                        // wType 0 becomes a CategoryAxisRecord only when ContainsRecord, called
                        // with 5, reports an AXCEXT record from this offset; otherwise the same
                        // block is read as a ValueAxisRecord.
                        if (ContainsRecord(records, index + count, 5, BiffRec.AXCEXT))
                        {
                            categoryAxis = new CategoryAxisRecord(this, records, index + count);
                            if (categoryAxis.RecordCount > 0)
                            {
                                count += categoryAxis.RecordCount;
                                Children.Add(categoryAxis);
                            }

                            // Leaves the switch, so the ValueAxisRecord fallback below is not run
                            // for this block.
                            break;
                        }

                        ValueAxisRecord valueRange1 = new ValueAxisRecord(this, records, index + count);
                        if (valueRange1.RecordCount > 0)
                        {
                            count += valueRange1.RecordCount;
                            Children.Add(valueRange1);
                        }
                    }
                    break;
                case 1:             // 数値軸
                    ValueAxisRecord valueRange;
                    valueRange = new ValueAxisRecord(this, records, index + count);
                    if (valueRange.RecordCount > 0)
                    {
                        count += valueRange.RecordCount;
                        Children.Add(valueRange);
                    }
                    break;
                case 2:             // 系列軸
                    SeriesAxisRecord seriesAxis;
                    seriesAxis = new SeriesAxisRecord(this, records, index + count);
                    if (seriesAxis.RecordCount > 0)
                    {
                        count += seriesAxis.RecordCount;
                        Children.Add(seriesAxis);
                    }
                    break;
                    //残りはスキップ
            }

            // Reads the record at the new offset so the loop condition sees the record after the
            // block just taken.
            record = (UndefinedBiff8Structure)records[index + count];
        }

        // Store the axis title "cached" text.
        while (record.Type == BiffRec.TEXT)
        {
            // Each TEXT block becomes a title child; ReadChart later sends it to a title slot by
            // its Link, not by its position.
            TextRecord text = new TextRecord(this, records, index + count);
            if (text.RecordCount > 0)
            {
                count += text.RecordCount;
                Children.Add(text);
            }

            record = (UndefinedBiff8Structure)records[index + count];
        }

        // Stores the dimensions of the plot area.
        if (record.Type == BiffRec.PLOTAREA)
        {
            // PLOTAREA is the only record in this group decoded directly rather than by a child
            // container; it is wrapped and counted as one record.
            reader = new BinaryReader(new MemoryStream(record.Bytes));
            PlotArea plotArea = new PlotArea();
            plotArea.Read(reader);
            Children.Add(WrapRecord(plotArea));
            count += 1;
            record = (UndefinedBiff8Structure)records[index + count];
        }

        // specify an appearance of Plot area
        if (record.Type == BiffRec.FRAME)
        {
            FrameFormatGroup plotPatternFrame;
            // The FRAME block is the last part of this group; no record after it is inspected.
            plotPatternFrame = new FrameFormatGroup(this, records, index + count);
            if (plotPatternFrame.RecordCount > 0)
            {
                count += plotPatternFrame.RecordCount;
                Children.Add(plotPatternFrame);
            }
        }

        if (reader != null)
        {
            reader.Close();
        }
        return count;
    }

    /// <summary>
    /// バイナリレコードから変換したストラクチャをExcelChartのオブジェクトモデルに変換します。
    /// </summary>
    /// <param name="reader">JalneFenChartReader</param>
    public override void ReadChart(JalneFenChartReader reader)
    {
        // Children are visited in the order ReadRecords added them, so when several children fill
        // the same field the later one wins; for example, two ValueAxisRecords with oiz 0 leave
        // the second one's settings as the primary axis.
        foreach (ChartItem item in Children)
        {
            if (item is ChartContainer)
            {
                if (item is CategoryAxisRecord)
                {
                    CategoryAxisRecord categoryAxis = item as CategoryAxisRecord;
                    categoryAxis.ReadChart(reader);
                    // A category axis carries its crossing as an integer index, which is stored in
                    // the double _crossValue.
                    _primaryAxis = categoryAxis.Settings;
                    _crossLocation = categoryAxis.Location;
                    _crossValue = categoryAxis.CrossIndex;
                }

                if (item is ValueAxisRecord)
                {
                    ValueAxisRecord valueRange = item as ValueAxisRecord;
                    valueRange.ReadChart(reader);
                    // oiz 0 routes the value axis to the primary slots; any other oiz fills the
                    // secondary slots.
                    if (valueRange.Settings.oiz == 0)
                    {
                        _primaryAxis = valueRange.Settings;
                        _crossLocation = valueRange.Location;
                        _crossValue = valueRange.CrossValue;
                    }
                    else
                    {
                        _secondaryAxis = valueRange.Settings;
                        _secondaryCrossLocation = valueRange.Location;
                        _secondaryCrossValue = valueRange.CrossValue;
                    }
                }

                if (item is SeriesAxisRecord)
                {
                    SeriesAxisRecord seriesAxis = item as SeriesAxisRecord;
                    seriesAxis.ReadChart(reader);
                    _depthAxis = seriesAxis.Settings;
                }

                if (item is FrameFormatGroup)
                {
                    FrameFormatGroup frameGroup = item as FrameFormatGroup;
                    frameGroup.ReadChart(reader);
                    _areaPattern = frameGroup.Pattern;
                }

                if (item is TextRecord)
                {
                    TextRecord axisName = item as TextRecord;
                    axisName.ReadChart(reader);
                    CellTextFormat title = axisName.Format;

                    // Link decides which title slot is filled; a title with any other link is read
                    // but not kept.
                    if (title.Link == LinkObject.CategoryAxis)
                    {
                        _primaryAxisTitle = title;
                        if (_primaryAxisTitle != null && string.IsNullOrEmpty(_primaryAxisTitle.FormulaText))
                        {
                            _primaryAxisTitle.FormulaText = DefaultAxisTitle;
                        }
                    }
                    else if (title.Link == LinkObject.ValueAxis)
                    {
                        _secondaryAxisTitle = title;
                        if (_secondaryAxisTitle != null && string.IsNullOrEmpty(_secondaryAxisTitle.FormulaText))
                        {
                            _secondaryAxisTitle.FormulaText = DefaultAxisTitle;
                        }
                    }
                    else if (title.Link == LinkObject.SeriesAxis)
                    {
                        _depthAxisTitle = title;
                        if (_depthAxisTitle != null && string.IsNullOrEmpty(_depthAxisTitle.FormulaText))
                        {
                            _depthAxisTitle.FormulaText = DefaultAxisTitle;
                        }
                    }
                }
            }
        }

        // Runs after all children so it sees the final pair of axes; only a ValueAxisSettings
        // primary copies its p_i onto the secondary.
        if (_primaryAxis != null && _secondaryAxis !=null && _primaryAxis is ValueAxisSettings)
        {
            _secondaryAxis.p_i = _primaryAxis.p_i;	//同じ方向の軸あったら回転するしな。
        }
    }

    /// <summary>
    /// ExcelChartのオブジェクトモデルに対して、変換するためのストラクチャを追加します。
    /// </summary>
    public override void WriteRecords(JalneFenChartWriter writer)
    {
        // The call order sets the record order in the output: all axes first, then titles, then
        // the plot area. This is the same order ReadRecords expects.
        WritePrimaryAxis(writer);
        WriteSecondaryAxis(writer);
        WriteDepthAxis(writer);
        WriteAxisTitles(writer);
        WritePlotArea(writer);
    }

    private void WritePrimaryAxis(JalneFenChartWriter writer)
    {
        if (_primaryAxis != null)
        {
            // oiz is set before writing, so the axis carries the primary marker whatever value it
            // held before.
            _primaryAxis.oiz = (byte)AxisType.Primary;

            // A ValueAxisSettings primary is written through a CategoryAxisRecord, and a
            // CategoryAxisSettings primary through a ValueAxisRecord. Any other AxisBase subtype
            // writes nothing here.
            if (_primaryAxis is ValueAxisSettings)
            {
                CategoryAxisRecord categoryAxis = new CategoryAxisRecord(this);
                categoryAxis.Settings = _primaryAxis;
                categoryAxis.Location = _crossLocation;

                // The cross index is clamped to 1..31999 before the cast to short, and the clamped
                // value stays in _crossValue. For example, 0.5 becomes 1 and 40000 becomes 31999;
                // 12.7 passes both checks and the cast truncates it to 12.
                if (_crossValue < 1)
                {
                    _crossValue = 1;
                }

                if (_crossValue > 31999)
                {
                    _crossValue = 31999;
                }

                categoryAxis.CrossIndex = (short)_crossValue;
                categoryAxis.WriteRecords(writer);
                Children.Add(categoryAxis);
                // Returns early, so the CategoryAxisSettings branch is not evaluated for this
                // axis.
                return;
            }

            if (_primaryAxis is CategoryAxisSettings)
            {
                ValueAxisRecord valueRange = new ValueAxisRecord(this);
                valueRange.Settings = _primaryAxis;
                valueRange.Location = _crossLocation;
                valueRange.CrossValue = _crossValue;
                valueRange.WriteRecords(writer);
                Children.Add(valueRange);
            }
        }
    }

    private void WriteSecondaryAxis(JalneFenChartWriter writer)
    {
        if (_secondaryAxis != null)
        {
            // Axisはイメージでは値・カテゴリの順番
            ValueAxisRecord valueRange2 = new ValueAxisRecord(this);
            // The secondary axis is always written as a ValueAxisRecord, whatever settings subtype
            // it holds. Its oiz is set to the secondary marker, which ReadChart uses to route it
            // back to the secondary slots.
            _secondaryAxis.oiz = (byte)AxisType.Secondary;
            valueRange2.Settings = _secondaryAxis;
            valueRange2.Location = _secondaryCrossLocation;
            valueRange2.CrossValue = _secondaryCrossValue;
            valueRange2.WriteRecords(writer);
            Children.Add(valueRange2);
        }
    }

    private void WriteDepthAxis(JalneFenChartWriter writer)
    {
        if (_depthAxis != null)
        {
            // The depth axis gets no oiz and no crossing data; only its settings are written.
            SeriesAxisRecord seriesAxis = new SeriesAxisRecord(this);
            seriesAxis.Settings = _depthAxis;
            seriesAxis.WriteRecords(writer);
            Children.Add(seriesAxis);
        }
    }

    private void WriteAxisTitles(JalneFenChartWriter writer)
    {
        // Titles are written in primary, secondary, depth order, each as its own TEXT block; a
        // null title is skipped.
        if (_primaryAxisTitle != null)
        {
            TextRecord axisLabel = new TextRecord(this);
            axisLabel.Format = _primaryAxisTitle;
            axisLabel.WriteRecords(writer);
            Children.Add(axisLabel);
        }

        if (_secondaryAxisTitle != null)
        {
            TextRecord axisLabel = new TextRecord(this);
            axisLabel.Format = _secondaryAxisTitle;
            axisLabel.WriteRecords(writer);
            Children.Add(axisLabel);
        }

        if (_depthAxisTitle != null)
        {
            TextRecord axisLabel = new TextRecord(this);
            axisLabel.Format = _depthAxisTitle;
            axisLabel.WriteRecords(writer);
            Children.Add(axisLabel);
        }
    }

    private void WritePlotArea(JalneFenChartWriter writer)
    {
        // ChartGroup sets this count to its axis index, so a group with a positive axis index
        // writes neither PLOTAREA nor FRAME.
        if (_plotAreaCount > 0)
        {
            return;
        }

        // A fresh PlotArea is wrapped without setting any of its fields.
        PlotArea _PlotArea = new PlotArea();
        Children.Add(WrapRecord(_PlotArea));

        // Specify Plot area as a color
        FrameFormatGroup plotPattern = new FrameFormatGroup(this);
        if (_areaPattern != null)
        {
            plotPattern.Pattern = _areaPattern;
        }
        else
        {
            // A missing area pattern is replaced by a default Pattern, so a FRAME block is always
            // written alongside PLOTAREA.
            plotPattern.Pattern = new Pattern();
        }

        // Both auto flags are cleared on whichever pattern is used, including one supplied through
        // AreaPattern, before the frame is written.
        plotPattern.Pattern.AutoPosition = false;
        plotPattern.Pattern.AutoSize = false;
        plotPattern.WriteRecords(writer);
        Children.Add(plotPattern);
    }
}
