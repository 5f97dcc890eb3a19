/*
 * Keeps an editable copy of one chart series' data-label settings: which parts a label shows,
 * whether labels are visible, the separator, the number format or formatter, and red display of
 * negatives. Initialize copies these values from the series by testing its runtime type against a
 * chain of series kinds. Callers can then change the plain properties, and Draw writes the fields
 * back to the same series. Changes made through the properties reach the series only when Draw
 * runs. If Draw runs without an earlier Initialize, the series gets the default field values
 * (false and null).
 */
using System;
using System.ComponentModel;
using FarPoint.Win;
using FarPoint.Win.Chart;

/// <summary>
/// The wrapped series comes from the base class, and Initialize and Draw override its hooks. The
/// two methods act as a read and write pair over the same fields, so a field read in Initialize for
/// one series kind must be written back in that kind's Draw branch, or an edit to it is lost.
/// </summary>
internal class SeriesLabelOptions : SeriesRendererBase
{
    /// <summary>
    /// All flags start false and only change through the setters or Initialize. A flag that
    /// Initialize does not read for the current series kind keeps false, or whatever a caller set.
    /// </summary>
    bool labelNegativeRed;
    bool labelVisible;
    bool labelContainsSeriesName;
    bool labelContainsCategoryName;
    bool labelContainsValue;
    bool labelContainsPercentage;
    bool labelContainsHighValue;
    bool labelContainsLowValue;
    bool labelContainsOpenValue;
    bool labelContainsCloseValue;
    bool labelContainsXValue;
    bool labelContainsYValue;
    bool labelContainsZValue;
    bool labelContainsSizeValue;
    /// <summary>
    /// Read from every series kind Initialize recognises. Draw writes it back only in the Sunburst
    /// and Treemap branches and in the shared trailing block, and there only when no formatter is
    /// set.
    /// </summary>
    string labelNumberFormat;
    /// <summary>
    /// Copied unchanged in both directions, so a null separator read from the series is written
    /// back as null.
    /// </summary>
    string labelSeparator;
    /// <summary>
    /// Taken from the base Series in Initialize. When it is not null, Draw uses it in place of the
    /// number format.
    /// </summary>
    ILabelFormatter labelFormatter;

    /// <summary>
    /// Contructor.
    /// </summary>
    /// <param name="serie"></param>
    public SeriesLabelOptions(Series serie)
        : base(serie)
    {
    }
    /// <summary>
    /// Gets or sets the red-negative label flag (labelNegativeRed).
    /// </summary>
    public bool LabelNegativeRed
    {
        // Draw does not apply this flag to box-whisker or waterfall series, so setting it there
        // has no effect.
        get
        {
            return labelNegativeRed;
        }
        set
        {
            labelNegativeRed = value;
        }
    }
    /// <summary>
    /// Read and written for every series kind the two type chains recognise.
    /// </summary>
    public bool LabelVisible
    {
        get
        {
            return labelVisible;
        }
        set
        {
            labelVisible = value;
        }
    }
    /// <summary>
    /// Every recognised branch copies this flag, through SetLabelValues when reading and directly
    /// when writing.
    /// </summary>
    public bool LabelContainsSeriesName
    {
        get
        {
            return labelContainsSeriesName;
        }
        set
        {
            labelContainsSeriesName = value;
        }
    }
    /// <summary>
    /// Applies to the category-based kinds: point, bar, high-low bar, waterfall, box-whisker, line,
    /// area, high-low area, the high-low-close and open-high-low-close kinds, candlestick, radar,
    /// pie, sunburst, treemap, and on write also stacked line. XY, XYZ and polar series ignore it.
    /// </summary>
    public bool LabelContainsCategoryName
    {
        get
        {
            return labelContainsCategoryName;
        }
        set
        {
            labelContainsCategoryName = value;
        }
    }
    /// <summary>
    /// Copied for point, bar, waterfall, box-whisker, line, area, the three radar kinds, pie,
    /// sunburst and treemap. The kinds that use high/low/open/close flags do not copy it.
    /// </summary>
    public bool LabelContainsValue
    {
        get
        {
            return labelContainsValue;
        }
        set
        {
            labelContainsValue = value;
        }
    }
    /// <summary>
    /// Only pie series read and write this flag.
    /// </summary>
    public bool LabelContainsPercentage
    {
        get
        {
            return labelContainsPercentage;
        }
        set
        {
            labelContainsPercentage = value;
        }
    }
    /// <summary>
    /// Copied for high-low bar, high-low area, high-low-close, open-high-low-close and candlestick
    /// series.
    /// </summary>
    public bool LabelContainsHighValue
    {
        get
        {
            return labelContainsHighValue;
        }
        set
        {
            labelContainsHighValue = value;
        }
    }
    /// <summary>
    /// Copied for the same five kinds as LabelContainsHighValue.
    /// </summary>
    public bool LabelContainsLowValue
    {
        get
        {
            return labelContainsLowValue;
        }
        set
        {
            labelContainsLowValue = value;
        }
    }
    /// <summary>
    /// Only open-high-low-close and candlestick series read and write this flag.
    /// </summary>
    public bool LabelContainsOpenValue
    {
        get
        {
            return labelContainsOpenValue;
        }
        set
        {
            labelContainsOpenValue = value;
        }
    }
    /// <summary>
    /// Copied for high-low-close, open-high-low-close and candlestick series.
    /// </summary>
    public bool LabelContainsCloseValue
    {
        get
        {
            return labelContainsCloseValue;
        }
        set
        {
            labelContainsCloseValue = value;
        }
    }
    /// <summary>
    /// Copied for XY line, point and bubble, XYZ line and point, and polar line, point and area
    /// series. The polar kinds map their two coordinates onto the X and Y flags.
    /// </summary>
    public bool LabelContainsXValue
    {
        get
        {
            return labelContainsXValue;
        }
        set
        {
            labelContainsXValue = value;
        }
    }
    /// <summary>
    /// Applies to the same eight kinds as LabelContainsXValue.
    /// </summary>
    public bool LabelContainsYValue
    {
        get
        {
            return labelContainsYValue;
        }
        set
        {
            labelContainsYValue = value;
        }
    }
    /// <summary>
    /// Only XYZ line and XYZ point series read and write this flag. XYZ surface series do not.
    /// </summary>
    public bool LabelContainsZValue
    {
        get
        {
            return labelContainsZValue;
        }
        set
        {
            labelContainsZValue = value;
        }
    }
    /// <summary>
    /// Only XY bubble series read and write this flag.
    /// </summary>
    public bool LabelContainsSizeValue
    {
        get
        {
            return labelContainsSizeValue;
        }
        set
        {
            labelContainsSizeValue = value;
        }
    }
    /// <summary>
    /// Browsable(false) hides the property from property grids and EditorBrowsable(Never) hides it
    /// from code completion. The getter and setter still work, and Draw still applies the value
    /// whenever LabelFormatter is null.
    /// </summary>
    [System.Obsolete("Use of LabelNumberFormat is not recommended because it is being deprecated. Please use new LabelFormatter instead.")]
    [Browsable(false)]
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public string LabelNumberFormat
    {
        get
        {
            return labelNumberFormat;
        }
        set
        {
            labelNumberFormat = value;
        }
    }
    /// <summary>
    /// Stored as given, with no check for null or empty.
    /// </summary>
    public string LabelSeparator
    {
        get
        {
            return labelSeparator;
        }
        set
        {
            labelSeparator = value;
        }
    }
    /// <summary>
    /// Setting a non-null formatter makes Draw clear the series' number format. Setting null makes
    /// Draw clear the series' formatter and fall back to the number format.
    /// </summary>
    public ILabelFormatter LabelFormatter
    {
        get
        {
            return labelFormatter;
        }
        set
        {
            labelFormatter = value;
        }
    }
    /// <summary>
    /// Initialize this instance with series.
    /// </summary>
    internal override void Initialize()
    {
        // Series are grouped by family first: Y, XY, XYZ, polar, radar, then pie, sunburst and
        // treemap. A series that matches a family but none of its inner tests copies nothing in
        // this chain.
        if (base.Series is YSeries)
        {
            // Inside each family the first matching test wins. For example, a series that passed
            // both the HighLowBarSeries and BarSeries tests would be read only as high-low bar, so
            // the order of these branches decides which flags are loaded.
            if (base.Series is PointSeries)
            {
                PointSeries point = base.Series as PointSeries;
                // Every branch first loads the four settings common to all kinds through
                // SetLabelValues, then copies the flags specific to its kind.
                SetLabelValues(point.LabelVisible, point.LabelContainsSeriesName, point.LabelNumberFormat, point.LabelSeparator);
                labelContainsCategoryName = point.LabelContainsCategoryName;
                labelContainsValue = point.LabelContainsValue;
            }
            else if (base.Series is HighLowBarSeries)
            {
                // This branch copies high and low flags instead of the plain value flag, and
                // leaves labelContainsValue at its current value.
                HighLowBarSeries highLowBar = base.Series as HighLowBarSeries;
                SetLabelValues(highLowBar.LabelVisible, highLowBar.LabelContainsSeriesName, highLowBar.LabelNumberFormat, highLowBar.LabelSeparator);
                labelContainsCategoryName = highLowBar.LabelContainsCategoryName;
                labelContainsHighValue = highLowBar.LabelContainsHighValue;
                labelContainsLowValue = highLowBar.LabelContainsLowValue;

            }
            else if (base.Series is BarSeries)
            {
                BarSeries bar = base.Series as BarSeries;
                SetLabelValues(bar.LabelVisible, bar.LabelContainsSeriesName, bar.LabelNumberFormat, bar.LabelSeparator);
                labelContainsCategoryName = bar.LabelContainsCategoryName;
                labelContainsValue = bar.LabelContainsValue;
            }
            else if (base.Series is WaterfallSeries)
            {
                WaterfallSeries waterfall = base.Series as WaterfallSeries;
                SetLabelValues(waterfall.LabelVisible, waterfall.LabelContainsSeriesName, waterfall.LabelNumberFormat, waterfall.LabelSeparator);
                labelContainsCategoryName = waterfall.LabelContainsCategoryName;
                labelContainsValue = waterfall.LabelContainsValue;
            }
            else if (base.Series is BoxWhiskerSeries)
            {
                BoxWhiskerSeries candle = base.Series as BoxWhiskerSeries;
                SetLabelValues(candle.LabelVisible, candle.LabelContainsSeriesName, candle.LabelNumberFormat, candle.LabelSeparator);
                labelContainsCategoryName = candle.LabelContainsCategoryName;
                labelContainsValue = candle.LabelContainsValue;
            }
            else if (base.Series is LineSeries)
            {
                LineSeries line = base.Series as LineSeries;
                SetLabelValues(line.LabelVisible, line.LabelContainsSeriesName, line.LabelNumberFormat, line.LabelSeparator);
                labelContainsCategoryName = line.LabelContainsCategoryName;
                labelContainsValue = line.LabelContainsValue;
            }
            else if (base.Series is AreaSeries)
            {
                AreaSeries area = base.Series as AreaSeries;
                SetLabelValues(area.LabelVisible, area.LabelContainsSeriesName, area.LabelNumberFormat, area.LabelSeparator);
                labelContainsCategoryName = area.LabelContainsCategoryName;
                labelContainsValue = area.LabelContainsValue;
            }
            else if (base.Series is HighLowAreaSeries)
            {
                HighLowAreaSeries highLowArea = base.Series as HighLowAreaSeries;
                SetLabelValues(highLowArea.LabelVisible, highLowArea.LabelContainsSeriesName, highLowArea.LabelNumberFormat, highLowArea.LabelSeparator);
                labelContainsCategoryName = highLowArea.LabelContainsCategoryName;
                labelContainsHighValue = highLowArea.LabelContainsHighValue;
                labelContainsLowValue = highLowArea.LabelContainsLowValue;
            }
            else if (base.Series is HighLowCloseSeries)
            {
                // High-low-close adds the close flag to the high and low flags. The open flag
                // stays at its current value, unlike the open-high-low-close branch below.
                HighLowCloseSeries highLow = base.Series as HighLowCloseSeries;
                SetLabelValues(highLow.LabelVisible, highLow.LabelContainsSeriesName, highLow.LabelNumberFormat, highLow.LabelSeparator);
                labelContainsCategoryName = highLow.LabelContainsCategoryName;
                labelContainsHighValue = highLow.LabelContainsHighValue;
                labelContainsLowValue = highLow.LabelContainsLowValue;
                labelContainsCloseValue = highLow.LabelContainsCloseValue;
            }
            else if (base.Series is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries open = base.Series as OpenHighLowCloseSeries;
                SetLabelValues(open.LabelVisible, open.LabelContainsSeriesName, open.LabelNumberFormat, open.LabelSeparator);
                labelContainsCategoryName = open.LabelContainsCategoryName;
                labelContainsOpenValue = open.LabelContainsOpenValue;
                labelContainsHighValue = open.LabelContainsHighValue;
                labelContainsLowValue = open.LabelContainsLowValue;
                labelContainsCloseValue = open.LabelContainsCloseValue;
            }
            else if (base.Series is CandlestickSeries)
            {
                CandlestickSeries candle = base.Series as CandlestickSeries;
                SetLabelValues(candle.LabelVisible, candle.LabelContainsSeriesName, candle.LabelNumberFormat, candle.LabelSeparator);
                labelContainsCategoryName = candle.LabelContainsCategoryName;
                labelContainsOpenValue = candle.LabelContainsOpenValue;
                labelContainsHighValue = candle.LabelContainsHighValue;
                labelContainsLowValue = candle.LabelContainsLowValue;
                labelContainsCloseValue = candle.LabelContainsCloseValue;
            }
        }
        else if (base.Series is XYSeries)
        {
            if (base.Series is XYLineSeries)
            {
                XYLineSeries xyLine = base.Series as XYLineSeries;
                SetLabelValues(xyLine.LabelVisible, xyLine.LabelContainsSeriesName, xyLine.LabelNumberFormat, xyLine.LabelSeparator);
                labelContainsXValue = xyLine.LabelContainsXValue;
                labelContainsYValue = xyLine.LabelContainsYValue;
            }
            else if (base.Series is XYPointSeries)
            {
                XYPointSeries xyPoint = base.Series as XYPointSeries;
                SetLabelValues(xyPoint.LabelVisible, xyPoint.LabelContainsSeriesName, xyPoint.LabelNumberFormat, xyPoint.LabelSeparator);
                labelContainsXValue = xyPoint.LabelContainsXValue;
                labelContainsYValue = xyPoint.LabelContainsYValue;
            }
            else if (base.Series is XYBubbleSeries)
            {
                XYBubbleSeries xyBubble = base.Series as XYBubbleSeries;
                SetLabelValues(xyBubble.LabelVisible, xyBubble.LabelContainsSeriesName, xyBubble.LabelNumberFormat, xyBubble.LabelSeparator);
                labelContainsXValue = xyBubble.LabelContainsXValue;
                labelContainsYValue = xyBubble.LabelContainsYValue;
                // Assigning through the property has the same effect as assigning the field,
                // because the setter only stores the value.
                LabelContainsSizeValue = xyBubble.LabelContainsSizeValue;
            }
        }
        else if (base.Series is XYZSeries)
        {
            if (base.Series is XYZLineSeries)
            {
                XYZLineSeries xyLine = base.Series as XYZLineSeries;
                SetLabelValues(xyLine.LabelVisible, xyLine.LabelContainsSeriesName, xyLine.LabelNumberFormat, xyLine.LabelSeparator);
                labelContainsXValue = xyLine.LabelContainsXValue;
                labelContainsYValue = xyLine.LabelContainsYValue;
                // As with size above, the property setter stores straight into
                // labelContainsZValue.
                LabelContainsZValue = xyLine.LabelContainsZValue;
            }
            else if (base.Series is XYZPointSeries)
            {
                XYZPointSeries xyPoint = base.Series as XYZPointSeries;
                SetLabelValues(xyPoint.LabelVisible, xyPoint.LabelContainsSeriesName, xyPoint.LabelNumberFormat, xyPoint.LabelSeparator);
                labelContainsXValue = xyPoint.LabelContainsXValue;
                labelContainsYValue = xyPoint.LabelContainsYValue;
                LabelContainsZValue = xyPoint.LabelContainsZValue;
            }
            else if (base.Series is XYZSurfaceSeries)
            {
                // Surface series load only the four common settings, so every other flag keeps its
                // current value and Draw writes back only visibility, series name and separator
                // for them.
                XYZSurfaceSeries xyzSurface = base.Series as XYZSurfaceSeries;
                SetLabelValues(xyzSurface.LabelVisible, xyzSurface.LabelContainsSeriesName, xyzSurface.LabelNumberFormat, xyzSurface.LabelSeparator);
            }
        }
        else if (base.Series is PolarSeries)
        {
            // Polar series map their two coordinates onto the X and Y flags and never touch the
            // category or value flags.
            if (base.Series is PolarLineSeries)
            {
                PolarLineSeries polarLine = base.Series as PolarLineSeries;
                SetLabelValues(polarLine.LabelVisible, polarLine.LabelContainsSeriesName, polarLine.LabelNumberFormat, polarLine.LabelSeparator);
                labelContainsXValue = polarLine.LabelContainsXValue;
                labelContainsYValue = polarLine.LabelContainsYValue;
            }
            else if (base.Series is PolarPointSeries)
            {
                PolarPointSeries polarPoint = base.Series as PolarPointSeries;
                SetLabelValues(polarPoint.LabelVisible, polarPoint.LabelContainsSeriesName, polarPoint.LabelNumberFormat, polarPoint.LabelSeparator);
                labelContainsXValue = polarPoint.LabelContainsXValue;
                labelContainsYValue = polarPoint.LabelContainsYValue;
            }
            else if (base.Series is PolarAreaSeries)
            {
                PolarAreaSeries polarArea = base.Series as PolarAreaSeries;
                SetLabelValues(polarArea.LabelVisible, polarArea.LabelContainsSeriesName, polarArea.LabelNumberFormat, polarArea.LabelSeparator);
                labelContainsXValue = polarArea.LabelContainsXValue;
                labelContainsYValue = polarArea.LabelContainsYValue;
            }
        }
        else if (base.Series is RadarSeries)
        {
            // Radar series are handled like category series: category name and value, with no X or
            // Y flags.
            if (base.Series is RadarLineSeries)
            {
                RadarLineSeries radarLine = base.Series as RadarLineSeries;
                SetLabelValues(radarLine.LabelVisible, radarLine.LabelContainsSeriesName, radarLine.LabelNumberFormat, radarLine.LabelSeparator);
                labelContainsCategoryName = radarLine.LabelContainsCategoryName;
                labelContainsValue = radarLine.LabelContainsValue;
            }
            else if (base.Series is RadarPointSeries)
            {
                RadarPointSeries radarPoint = base.Series as RadarPointSeries;
                SetLabelValues(radarPoint.LabelVisible, radarPoint.LabelContainsSeriesName, radarPoint.LabelNumberFormat, radarPoint.LabelSeparator);
                labelContainsCategoryName = radarPoint.LabelContainsCategoryName;
                labelContainsValue = radarPoint.LabelContainsValue;
            }
            else if (base.Series is RadarAreaSeries)
            {
                RadarAreaSeries radarArea = base.Series as RadarAreaSeries;
                SetLabelValues(radarArea.LabelVisible, radarArea.LabelContainsSeriesName, radarArea.LabelNumberFormat, radarArea.LabelSeparator);
                labelContainsCategoryName = radarArea.LabelContainsCategoryName;
                labelContainsValue = radarArea.LabelContainsValue;
            }
        }
        else if (base.Series is PieSeries)
        {
            // Pie is the only kind that loads the percentage flag.
            PieSeries pie = base.Series as PieSeries;
            SetLabelValues(pie.LabelVisible, pie.LabelContainsSeriesName, pie.LabelNumberFormat, pie.LabelSeparator);
            labelContainsCategoryName = pie.LabelContainsCategoryName;
            labelContainsValue = pie.LabelContainsValue;
            labelContainsPercentage = pie.LabelContainsPercentage;
        }
        else if (base.Series is SunburstSeries)
        {
            SunburstSeries sunburst = base.Series as SunburstSeries;
            SetLabelValues(sunburst.LabelVisible, sunburst.LabelContainsSeriesName, sunburst.LabelNumberFormat, sunburst.LabelSeparator);
            labelContainsCategoryName = sunburst.LabelContainsCategoryName;
            labelContainsValue = sunburst.LabelContainsValue;
        }
        else if (base.Series is TreemapSeries)
        {
            TreemapSeries Treemap = base.Series as TreemapSeries;
            SetLabelValues(Treemap.LabelVisible, Treemap.LabelContainsSeriesName, Treemap.LabelNumberFormat, Treemap.LabelSeparator);
            labelContainsCategoryName = Treemap.LabelContainsCategoryName;
            labelContainsValue = Treemap.LabelContainsValue;
            // Treemap sets the series-name flag a second time, from the same source SetLabelValues
            // used, so the result is unchanged.
            labelContainsSeriesName = Treemap.LabelContainsSeriesName;
        }
        // Runs for every series, recognised or not, so the formatter is copied even for kinds that
        // none of the branches above match.
        labelFormatter = base.Series == null ? null : base.Series.LabelFormatter;
        // Box-whisker and waterfall series skip the negative-red flag, so for them
        // labelNegativeRed keeps its current value. Draw skips it under the same condition.
        if (!(base.Series is BoxWhiskerSeries) && !(base.Series is WaterfallSeries))
        {
            labelNegativeRed = base.Series.LabelNegativeRed;
        }
    }

    /// <summary>
    /// Stores the four settings common to every series kind. The parameter labelNumberFormat has
    /// the same name as its field, so the "this." prefix is required there; without it the
    /// assignment would only copy the parameter onto itself and the field would stay unchanged.
    /// </summary>
    void SetLabelValues(bool LabelVisible, bool LableContainsSeriesName, string labelNumberFormat, string LabelSeparator)
    {
        this.labelVisible = LabelVisible;
        this.labelContainsSeriesName = LableContainsSeriesName;
        this.labelNumberFormat = labelNumberFormat;
        this.labelSeparator = LabelSeparator;
    }
    /// <summary>
    /// Set the values to the series.
    /// </summary>
    internal override void Draw()
    {
        // A single flat chain rather than the family grouping used in Initialize, and the order
        // differs. Box-whisker is tested before waterfall, and pie, sunburst and treemap come
        // before area. As in Initialize, only the first matching branch writes.
        if (base.Series is PointSeries)
        {
            PointSeries point = base.Series as PointSeries;
            // Each branch writes back exactly the flags its Initialize counterpart read, plus the
            // common visibility, series name and separator. Number format, formatter and
            // negative-red are applied after the chain.
            point.LabelVisible = labelVisible;
            point.LabelContainsCategoryName = labelContainsCategoryName;
            point.LabelContainsSeriesName = labelContainsSeriesName;
            point.LabelContainsValue = labelContainsValue;
            point.LabelSeparator = labelSeparator;
        }
        else if (base.Series is HighLowBarSeries)
        {
            HighLowBarSeries highLowBar = base.Series as HighLowBarSeries;
            highLowBar.LabelVisible = labelVisible;
            highLowBar.LabelContainsCategoryName = labelContainsCategoryName;
            highLowBar.LabelContainsSeriesName = labelContainsSeriesName;
            highLowBar.LabelSeparator = labelSeparator;
            highLowBar.LabelContainsHighValue = labelContainsHighValue;
            highLowBar.LabelContainsLowValue = labelContainsLowValue;
        }
        else if (base.Series is BarSeries)
        {
            BarSeries bar = base.Series as BarSeries;
            bar.LabelVisible = labelVisible;
            bar.LabelContainsCategoryName = labelContainsCategoryName;
            bar.LabelContainsSeriesName = labelContainsSeriesName;
            bar.LabelContainsValue = labelContainsValue;
            bar.LabelSeparator = labelSeparator;
        }
        else if (base.Series is BoxWhiskerSeries)
        {
            BoxWhiskerSeries candle = base.Series as BoxWhiskerSeries;
            candle.LabelVisible = labelVisible;
            candle.LabelContainsCategoryName = labelContainsCategoryName;
            candle.LabelContainsSeriesName = labelContainsSeriesName;
            candle.LabelContainsValue = labelContainsValue;
            candle.LabelSeparator = labelSeparator;
        }
        else if (base.Series is WaterfallSeries)
        {
            WaterfallSeries waterfall = base.Series as WaterfallSeries;
            waterfall.LabelVisible = labelVisible;
            waterfall.LabelContainsCategoryName = labelContainsCategoryName;
            waterfall.LabelContainsSeriesName = labelContainsSeriesName;
            waterfall.LabelContainsValue = labelContainsValue;
            waterfall.LabelSeparator = labelSeparator;
        }
        else if (base.Series is LineSeries)
        {
            LineSeries line = base.Series as LineSeries;
            line.LabelVisible = labelVisible;
            line.LabelContainsCategoryName = labelContainsCategoryName;
            line.LabelContainsSeriesName = labelContainsSeriesName;
            line.LabelContainsValue = labelContainsValue;
            line.LabelSeparator = labelSeparator;
        }
        else if (base.Series is PieSeries)
        {
            PieSeries pie = base.Series as PieSeries;
            pie.LabelVisible = labelVisible;
            pie.LabelContainsCategoryName = labelContainsCategoryName;
            pie.LabelContainsSeriesName = labelContainsSeriesName;
            pie.LabelContainsValue = labelContainsValue;
            pie.LabelContainsPercentage = labelContainsPercentage;
            pie.LabelSeparator = labelSeparator;
        }
        else if (base.Series is SunburstSeries)
        {
            SunburstSeries sunburst = base.Series as SunburstSeries;
            sunburst.LabelVisible = labelVisible;
            sunburst.LabelContainsCategoryName = labelContainsCategoryName;
            sunburst.LabelContainsSeriesName = labelContainsSeriesName;
            sunburst.LabelContainsValue = labelContainsValue;
            // Sunburst and treemap are the only kinds that get the number format inside their
            // branch. If a formatter is set, the trailing block then clears it to empty.
            sunburst.LabelNumberFormat = labelNumberFormat;
            sunburst.LabelSeparator = labelSeparator;
        }
        else if (base.Series is TreemapSeries)
        {
            TreemapSeries treemap = base.Series as TreemapSeries;
            treemap.LabelVisible = labelVisible;
            treemap.LabelContainsCategoryName = labelContainsCategoryName;
            treemap.LabelContainsSeriesName = labelContainsSeriesName;
            treemap.LabelContainsValue = labelContainsValue;
            treemap.LabelNumberFormat = labelNumberFormat;
            treemap.LabelSeparator = labelSeparator;
        }
        else if (base.Series is AreaSeries)
        {
            AreaSeries area = base.Series as AreaSeries;
            area.LabelVisible = labelVisible;
            area.LabelContainsCategoryName = labelContainsCategoryName;
            area.LabelContainsSeriesName = labelContainsSeriesName;
            area.LabelContainsValue = labelContainsValue;
            area.LabelSeparator = labelSeparator;
        }
        else if (base.Series is HighLowAreaSeries)
        {
            HighLowAreaSeries highLowArea = base.Series as HighLowAreaSeries;
            highLowArea.LabelVisible = labelVisible;
            highLowArea.LabelContainsCategoryName = labelContainsCategoryName;
            highLowArea.LabelContainsSeriesName = labelContainsSeriesName;
            highLowArea.LabelContainsHighValue = labelContainsHighValue;
            highLowArea.LabelContainsLowValue = labelContainsLowValue;
            highLowArea.LabelSeparator = labelSeparator;
        }
        else if (base.Series is XYLineSeries)
        {
            XYLineSeries xyLine = base.Series as XYLineSeries;
            xyLine.LabelVisible = labelVisible;
            xyLine.LabelContainsSeriesName = labelContainsSeriesName;
            xyLine.LabelSeparator = labelSeparator;
            xyLine.LabelContainsXValue = labelContainsXValue;
            xyLine.LabelContainsYValue = labelContainsYValue;
        }
        else if (base.Series is XYPointSeries)
        {
            XYPointSeries xyPoint = base.Series as XYPointSeries;
            xyPoint.LabelVisible = labelVisible;
            xyPoint.LabelContainsSeriesName = labelContainsSeriesName;
            xyPoint.LabelSeparator = labelSeparator;
            xyPoint.LabelContainsXValue = labelContainsXValue;
            xyPoint.LabelContainsYValue = labelContainsYValue;
        }
        else if (base.Series is XYBubbleSeries)
        {
            XYBubbleSeries xyBubble = base.Series as XYBubbleSeries;
            xyBubble.LabelVisible = labelVisible;
            xyBubble.LabelContainsSeriesName = labelContainsSeriesName;
            xyBubble.LabelSeparator = labelSeparator;
            xyBubble.LabelContainsXValue = labelContainsXValue;
            xyBubble.LabelContainsYValue = labelContainsYValue;
            xyBubble.LabelContainsSizeValue = labelContainsSizeValue;
        }
        else if (base.Series is XYZLineSeries)
        {
            XYZLineSeries xyLine = base.Series as XYZLineSeries;
            xyLine.LabelVisible = labelVisible;
            xyLine.LabelContainsSeriesName = labelContainsSeriesName;
            xyLine.LabelSeparator = labelSeparator;
            xyLine.LabelContainsXValue = labelContainsXValue;
            xyLine.LabelContainsYValue = labelContainsYValue;
            xyLine.LabelContainsZValue = labelContainsZValue;
        }
        else if (base.Series is XYZPointSeries)
        {
            XYZPointSeries xyPoint = base.Series as XYZPointSeries;
            xyPoint.LabelVisible = labelVisible;
            xyPoint.LabelSeparator = labelSeparator;
            xyPoint.LabelContainsSeriesName = labelContainsSeriesName;
            xyPoint.LabelContainsXValue = labelContainsXValue;
            xyPoint.LabelContainsYValue = labelContainsYValue;
            xyPoint.LabelContainsZValue = labelContainsZValue;
        }
        else if (base.Series is XYZSurfaceSeries)
        {
            // Only the three common settings are written for surface series, matching the four
            // common settings Initialize read (the number format is handled after the chain).
            XYZSurfaceSeries xyzSurface = base.Series as XYZSurfaceSeries;
            xyzSurface.LabelVisible = labelVisible;
            xyzSurface.LabelContainsSeriesName = labelContainsSeriesName;
            xyzSurface.LabelSeparator =labelSeparator;
        }
        else if (base.Series is HighLowCloseSeries)
        {
            HighLowCloseSeries highLowClose = base.Series as HighLowCloseSeries;
            highLowClose.LabelVisible = labelVisible;
            highLowClose.LabelContainsCategoryName = labelContainsCategoryName;
            highLowClose.LabelSeparator = labelSeparator;
            highLowClose.LabelContainsSeriesName = labelContainsSeriesName;
            highLowClose.LabelContainsHighValue = labelContainsHighValue;
            highLowClose.LabelContainsLowValue = labelContainsLowValue;
            highLowClose.LabelContainsCloseValue = labelContainsCloseValue;
        }
        else if (base.Series is OpenHighLowCloseSeries)
        {
            OpenHighLowCloseSeries candle = base.Series as OpenHighLowCloseSeries;
            candle.LabelVisible = labelVisible;
            candle.LabelContainsCategoryName = labelContainsCategoryName;
            candle.LabelSeparator = labelSeparator;
            candle.LabelContainsSeriesName = labelContainsSeriesName;
            candle.LabelContainsOpenValue = labelContainsOpenValue;
            candle.LabelContainsHighValue = labelContainsHighValue;
            candle.LabelContainsLowValue = labelContainsLowValue;
            candle.LabelContainsCloseValue = labelContainsCloseValue;
        }
        else if (base.Series is CandlestickSeries)
        {
            CandlestickSeries candle = base.Series as CandlestickSeries;
            candle.LabelVisible = labelVisible;
            candle.LabelContainsCategoryName = labelContainsCategoryName;
            candle.LabelSeparator = labelSeparator;
            candle.LabelContainsSeriesName = labelContainsSeriesName;
            candle.LabelContainsOpenValue = labelContainsOpenValue;
            candle.LabelContainsHighValue = labelContainsHighValue;
            candle.LabelContainsLowValue = labelContainsLowValue;
            candle.LabelContainsCloseValue = labelContainsCloseValue;
        }
        else if (base.Series is PolarLineSeries)
        {
            PolarLineSeries polarLine = base.Series as PolarLineSeries;
            polarLine.LabelVisible = labelVisible;
            polarLine.LabelContainsSeriesName = labelContainsSeriesName;
            polarLine.LabelSeparator = labelSeparator;
            polarLine.LabelContainsXValue = labelContainsXValue;
            polarLine.LabelContainsYValue = labelContainsYValue;
        }
        else if (base.Series is PolarPointSeries)
        {
            PolarPointSeries polarPoint = base.Series as PolarPointSeries;
            polarPoint.LabelVisible = labelVisible;
            polarPoint.LabelSeparator = labelSeparator;
            polarPoint.LabelContainsSeriesName = labelContainsSeriesName;
            polarPoint.LabelContainsXValue = labelContainsXValue;
            polarPoint.LabelContainsYValue = labelContainsYValue;
        }
        else if (base.Series is PolarAreaSeries)
        {
            PolarAreaSeries polarArea = base.Series as PolarAreaSeries;
            polarArea.LabelVisible = labelVisible;
            polarArea.LabelSeparator = labelSeparator;
            polarArea.LabelContainsSeriesName = labelContainsSeriesName;
            polarArea.LabelContainsXValue = labelContainsXValue;
            polarArea.LabelContainsYValue = labelContainsYValue;
        }
        else if (base.Series is RadarLineSeries)
        {
            RadarLineSeries radarLine = base.Series as RadarLineSeries;
            radarLine.LabelVisible = labelVisible;
            radarLine.LabelContainsCategoryName = labelContainsCategoryName;
            radarLine.LabelContainsSeriesName = labelContainsSeriesName;
            radarLine.LabelContainsValue = labelContainsValue;
            radarLine.LabelSeparator = labelSeparator;
        }
        else if (base.Series is RadarPointSeries)
        {
            RadarPointSeries radarPoint = base.Series as RadarPointSeries;
            radarPoint.LabelVisible = labelVisible;
            radarPoint.LabelContainsCategoryName = labelContainsCategoryName;
            radarPoint.LabelContainsSeriesName = labelContainsSeriesName;
            radarPoint.LabelContainsValue = labelContainsValue;
            radarPoint.LabelSeparator = labelSeparator;
        }
        else if (base.Series is RadarAreaSeries)
        {
            RadarAreaSeries radarArea = base.Series as RadarAreaSeries;
            radarArea.LabelVisible = labelVisible;
            radarArea.LabelContainsCategoryName = labelContainsCategoryName;
            radarArea.LabelContainsSeriesName = labelContainsSeriesName;
            radarArea.LabelContainsValue = labelContainsValue;
            radarArea.LabelSeparator = labelSeparator;
        }
        else if (base.Series is StackedLineSeries)
        {
            StackedLineSeries line = base.Series as StackedLineSeries;
            line.LabelVisible = labelVisible;
            line.LabelContainsCategoryName = labelContainsCategoryName;
            line.LabelSeparator = labelSeparator;
            line.LabelContainsSeriesName = labelContainsSeriesName;
        }
        // The formatter takes precedence over the number format. With a formatter set, the series
        // ends with an empty number format and that formatter, so the two never apply together.
        if (labelFormatter != null)
        {
            base.Series.LabelNumberFormat = string.Empty;
            base.Series.LabelFormatter = labelFormatter;
        }
        else
        {
            // Category-data series keep their existing number format here. For example, with no
            // formatter and labelNumberFormat "0.00", a series that is not an ICategorySeriesData
            // gets "0.00", while one that is keeps its current format. Both lose any formatter on
            // the next line.
            if (!(base.Series is ICategorySeriesData))
            {
                base.Series.LabelNumberFormat = labelNumberFormat;
            }
            // Always cleared in this path, so a formatter the series had before Initialize is
            // removed if the LabelFormatter property was set to null in the meantime.
            base.Series.LabelFormatter = null;
        }
        // Mirrors the exclusion in Initialize, so box-whisker and waterfall series keep their own
        // negative-red setting.
        if (!(base.Series is BoxWhiskerSeries) && !(base.Series is WaterfallSeries))
        {
            base.Series.LabelNegativeRed = labelNegativeRed;
        }
    }
}
