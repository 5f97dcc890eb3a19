/*
 * Caches the type-specific appearance options of one chart series so they can be edited apart from
 * the series and later written back. Initialize tests the runtime type of base.Series and copies
 * only the options that type exposes into private fields. The public properties then read and
 * write those fields without touching the series. Draw repeats the type tests and assigns the
 * cached values back onto the series. Call Initialize before reading the properties, because any
 * field a branch does not copy keeps its default (false or zero), and call Draw to make edits
 * reach the series.
 */
using FarPoint.Win.Chart;

/// <summary>
/// The properties accept any value, including negative gaps or NaN origins, and store it unchanged.
/// Draw then passes it straight to the series.
/// </summary>
internal class SeriesSettings : SeriesRendererBase
{
    /// <summary>
    /// Copied for bar, point, line, high-low bar, every XY and XYZ type, pie, and the polar and
    /// radar line and point types. Area, waterfall and the high-low-close family leave it
    /// untouched.
    /// </summary>
    private bool _varyColors;
    private bool _smoothedLine;
    private bool _showConnectorLine;
    /// <summary>
    /// Copied for most Y, XY, polar and radar types. It is never copied for waterfall,
    /// high-low-close, open-high-low-close, XYZ or pie series.
    /// </summary>
    private float _gapDepth;
    /// <summary>
    /// Only bar-shaped Y types use it: bar, waterfall, high-low bar, high-low-close,
    /// open-high-low-close and candlestick.
    /// </summary>
    private float _gapWidth;
    /// <summary>
    /// This field and _autoOrigin always travel together, and only for BarSeries and AreaSeries.
    /// </summary>
    private double _origin;
    private bool _autoOrigin;
    private bool _reservedFlag;
    /// <summary>
    /// This field, _negativeVisible and _sizeRepresentsArea are read and written only for
    /// XYBubbleSeries.
    /// </summary>
    private float _bubbleSize;
    private bool _negativeVisible;
    private bool _sizeRepresentsArea;
    /// <summary>
    /// Used only by the polar and radar line and area types.
    /// </summary>
    private bool _closeContour;
    /// <summary>
    /// Reads and writes the vary-colors field.
    /// </summary>
    public bool VaryColors
    {
        get
        {
            return _varyColors;
        }
        set
        {
            _varyColors = value;
        }
    }
    /// <summary>
    /// Like every property here, setting it only changes the cached field. The series is unchanged
    /// until Draw runs, and Draw ignores a value set on a series type that does not use it.
    /// </summary>
    public bool SmoothedLine
    {
        get
        {
            return _smoothedLine;
        }
        set
        {
            _smoothedLine = value;
        }
    }
    public bool ShowConnectorLine
    {
        get
        {
            return _showConnectorLine;
        }
        set
        {
            _showConnectorLine = value;
        }
    }
    public float GapDepth
    {
        get
        {
            return _gapDepth;
        }
        set
        {
            _gapDepth = value;
        }
    }
    public float GapWidth
    {
        get
        {
            return _gapWidth;
        }
        set
        {
            _gapWidth = value;
        }
    }
    public double Origin
    {
        get
        {
            return _origin;
        }
        set
        {
            _origin = value;
        }
    }
    public bool AutoOrigin
    {
        get
        {
            return _autoOrigin;
        }
        set
        {
            _autoOrigin = value;
        }
    }
    public bool ReservedFlag
    {
        get
        {
            return _reservedFlag;
        }
        set
        {
            _reservedFlag = value;
        }
    }
    public float BubbleSize
    {
        get
        {
            return _bubbleSize;
        }
        set
        {
            _bubbleSize = value;
        }
    }
    public bool NegativeVisible
    {
        get
        {
            return _negativeVisible;
        }
        set
        {
            _negativeVisible = value;
        }
    }
    public bool SizeRepresentsArea
    {
        get
        {
            return _sizeRepresentsArea;
        }
        set
        {
            _sizeRepresentsArea = value;
        }
    }
    public bool CloseContour
    {
        get
        {
            return _closeContour;
        }
        set
        {
            _closeContour = value;
        }
    }
    /// <summary>
    /// Only hands the series to the base class; the fields hold their defaults until Initialize
    /// runs.
    /// </summary>
    internal SeriesSettings(Series series) : base(series)
    {
    }

    /// <summary>
    /// Pulls the current option values from the series. Exactly one branch runs, chosen by the
    /// first type test the series passes, and it returns once its fields are copied. For a null or
    /// unrecognized series no test passes, so every field keeps its existing value.
    /// </summary>
    internal override void Initialize()
    {
        // Series fall into four families: Y, XY, XYZ, and the rest (pie, polar, radar). Within a
        // family the tests run in order and stop at the first match. If a type passed two tests,
        // only the earlier branch would run, so reordering the tests changes which options are
        // copied.
        if (base.Series is YSeries)
        {
            // Example: a waterfall series with GapWidth 1.5 and connector lines on sets _gapWidth
            // to 1.5 and _showConnectorLine to true. _varyColors and the other fields stay as they
            // were.
            if (base.Series is WaterfallSeries)
            {
                WaterfallSeries series = base.Series as WaterfallSeries;
                _gapWidth = series.GapWidth;
                _showConnectorLine = series.ShowConnectorLine;
                return;
            }
            // Bar series carry the widest set in this family: colour variation, the origin pair
            // and both gap values.
            if (base.Series is BarSeries)
            {
                BarSeries bar = base.Series as BarSeries;
                _varyColors = bar.VaryColors;
                _autoOrigin = bar.AutoOrigin;
                _origin = bar.Origin;
                _gapDepth = bar.GapDepth;
                _gapWidth = bar.GapWidth;
                return;
            }
            if (base.Series is PointSeries)
            {
                PointSeries series3 = base.Series as PointSeries;
                _varyColors = series3.VaryColors;
                _gapDepth = series3.GapDepth;
                return;
            }
            if (base.Series is LineSeries)
            {
                LineSeries series4 = base.Series as LineSeries;
                _varyColors = series4.VaryColors;
                _smoothedLine = series4.SmoothedLine;
                _gapDepth = series4.GapDepth;
                return;
            }
            // Area series copy SmoothedLine and the origin pair but not VaryColors.
            if (base.Series is AreaSeries)
            {
                AreaSeries series5 = base.Series as AreaSeries;
                _smoothedLine = series5.SmoothedLine;
                _autoOrigin = series5.AutoOrigin;
                _origin = series5.Origin;
                _gapDepth = series5.GapDepth;
                return;
            }
            if (base.Series is HighLowAreaSeries)
            {
                HighLowAreaSeries series6 = base.Series as HighLowAreaSeries;
                _gapDepth = series6.GapDepth;
                return;
            }
            if (base.Series is HighLowBarSeries)
            {
                HighLowBarSeries series7 = base.Series as HighLowBarSeries;
                _varyColors = series7.VaryColors;
                _gapDepth = series7.GapDepth;
                _gapWidth = series7.GapWidth;
                return;
            }
            if (base.Series is HighLowCloseSeries)
            {
                HighLowCloseSeries series8 = base.Series as HighLowCloseSeries;
                _gapWidth = series8.GapWidth;
                return;
            }
            if (base.Series is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries series9 = base.Series as OpenHighLowCloseSeries;
                _gapWidth = series9.GapWidth;
                return;
            }
            // Last test in the Y chain, so no return is needed after it. A Y series matching none
            // of these tests leaves all fields untouched.
            if (base.Series is CandlestickSeries)
            {
                CandlestickSeries series10 = base.Series as CandlestickSeries;
                _gapDepth = series10.GapDepth;
                _gapWidth = series10.GapWidth;
            }
        }
        else if (base.Series is XYSeries)
        {
            if (base.Series is XYLineSeries)
            {
                XYLineSeries series11 = base.Series as XYLineSeries;
                _varyColors = series11.VaryColors;
                _smoothedLine = series11.SmoothedLine;
                _gapDepth = series11.GapDepth;
                return;
            }
            if (base.Series is XYPointSeries)
            {
                XYPointSeries series12 = base.Series as XYPointSeries;
                _varyColors = series12.VaryColors;
                _gapDepth = series12.GapDepth;
                return;
            }
            if (base.Series is XYBubbleSeries)
            {
                XYBubbleSeries series13 = base.Series as XYBubbleSeries;
                _varyColors = series13.VaryColors;
                _negativeVisible = series13.NegativeVisible;
                _sizeRepresentsArea = series13.SizeRepresentsArea;
                _gapDepth = series13.GapDepth;
                _bubbleSize = series13.BubbleSize;
            }
        }
        else if (base.Series is XYZSeries)
        {
            if (base.Series is XYZLineSeries)
            {
                XYZLineSeries series14 = base.Series as XYZLineSeries;
                _varyColors = series14.VaryColors;
                _smoothedLine = series14.SmoothedLine;
                return;
            }
            if (base.Series is XYZPointSeries)
            {
                XYZPointSeries series15 = base.Series as XYZPointSeries;
                _varyColors = series15.VaryColors;
            }
        }
        else
        {
            if (base.Series is PieSeries)
            {
                PieSeries series16 = base.Series as PieSeries;
                _varyColors = series16.VaryColors;
                return;
            }
            if (base.Series is PolarSeries)
            {
                if (base.Series is PolarLineSeries)
                {
                    PolarLineSeries series17 = base.Series as PolarLineSeries;
                    _varyColors = series17.VaryColors;
                    _closeContour = series17.CloseContour;
                    _gapDepth = series17.GapDepth;
                    return;
                }
                if (base.Series is PolarPointSeries)
                {
                    PolarPointSeries series18 = base.Series as PolarPointSeries;
                    _varyColors = series18.VaryColors;
                    _gapDepth = series18.GapDepth;
                    return;
                }
                if (base.Series is PolarAreaSeries)
                {
                    PolarAreaSeries series19 = base.Series as PolarAreaSeries;
                    _closeContour = series19.CloseContour;
                    _gapDepth = series19.GapDepth;
                }
            }
            else if (base.Series is RadarSeries)
            {
                if (base.Series is RadarLineSeries)
                {
                    RadarLineSeries series20 = base.Series as RadarLineSeries;
                    _varyColors = series20.VaryColors;
                    _closeContour = series20.CloseContour;
                    _gapDepth = series20.GapDepth;
                    return;
                }
                if (base.Series is RadarPointSeries)
                {
                    RadarPointSeries series21 = base.Series as RadarPointSeries;
                    _varyColors = series21.VaryColors;
                    _gapDepth = series21.GapDepth;
                    return;
                }
                if (base.Series is RadarAreaSeries)
                {
                    RadarAreaSeries series22 = base.Series as RadarAreaSeries;
                    _closeContour = series22.CloseContour;
                    _gapDepth = series22.GapDepth;
                }
            }
        }
    }

    /// <summary>
    /// Writes the cached values back using the same kinds of type tests as Initialize, and assigns
    /// only the properties the matched branch handles. Example: Initialize reads GapWidth 1.5 from
    /// a bar series and the caller sets GapWidth to 2. Draw then assigns 2 to the bar series'
    /// GapWidth, along with the unchanged VaryColors, AutoOrigin, Origin and GapDepth.
    /// </summary>
    internal override void Draw()
    {
        if (base.Series is YSeries)
        {
            // Here the bar test comes before the waterfall test, the reverse of Initialize.
            // Whichever test passes first decides which properties are written.
            if (base.Series is BarSeries)
            {
                BarSeries bar1 = base.Series as BarSeries;
                bar1.VaryColors = _varyColors;
                bar1.AutoOrigin = _autoOrigin;
                bar1.Origin = _origin;
                bar1.GapDepth = _gapDepth;
                bar1.GapWidth = _gapWidth;
                return;
            }
            if (base.Series is WaterfallSeries)
            {
                WaterfallSeries series1 = base.Series as WaterfallSeries;
                series1.GapWidth = _gapWidth;
                series1.ShowConnectorLine = _showConnectorLine;
                return;
            }
            if (base.Series is PointSeries)
            {
                PointSeries series2 = base.Series as PointSeries;
                series2.VaryColors = _varyColors;
                series2.GapDepth = _gapDepth;
                return;
            }
            if (base.Series is LineSeries)
            {
                LineSeries series3 = base.Series as LineSeries;
                series3.VaryColors = _varyColors;
                series3.SmoothedLine = _smoothedLine;
                series3.GapDepth = _gapDepth;
                return;
            }
            if (base.Series is AreaSeries)
            {
                AreaSeries series4 = base.Series as AreaSeries;
                series4.SmoothedLine = _smoothedLine;
                series4.AutoOrigin = _autoOrigin;
                series4.Origin = _origin;
                series4.GapDepth = _gapDepth;
                return;
            }
            if (base.Series is HighLowAreaSeries)
            {
                HighLowAreaSeries series5 = base.Series as HighLowAreaSeries;
                series5.GapDepth = _gapDepth;
                return;
            }
            if (base.Series is HighLowBarSeries)
            {
                HighLowBarSeries series6 = base.Series as HighLowBarSeries;
                series6.VaryColors = _varyColors;
                series6.GapDepth = _gapDepth;
                series6.GapWidth = _gapWidth;
                return;
            }
            if (base.Series is HighLowCloseSeries)
            {
                HighLowCloseSeries series7 = base.Series as HighLowCloseSeries;
                series7.GapWidth = _gapWidth;
                return;
            }
            if (base.Series is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries series8 = base.Series as OpenHighLowCloseSeries;
                series8.GapWidth = _gapWidth;
                return;
            }
            if (base.Series is CandlestickSeries)
            {
                CandlestickSeries series9 = base.Series as CandlestickSeries;
                series9.GapDepth = _gapDepth;
                // End of the Y chain; a Y series matching none of these tests is left unmodified.
                series9.GapWidth = _gapWidth;
            }
        }
        else if (base.Series is XYSeries)
        {
            if (base.Series is XYLineSeries)
            {
                XYLineSeries series10 = base.Series as XYLineSeries;
                series10.VaryColors = _varyColors;
                series10.SmoothedLine = _smoothedLine;
                series10.GapDepth = _gapDepth;
                return;
            }
            if (base.Series is XYPointSeries)
            {
                XYPointSeries series11 = base.Series as XYPointSeries;
                series11.VaryColors = _varyColors;
                series11.GapDepth = _gapDepth;
                return;
            }
            // This is the only branch that writes BubbleSize, NegativeVisible and
            // SizeRepresentsArea. Values set for these properties with any other series type never
            // reach a series.
            if (base.Series is XYBubbleSeries)
            {
                XYBubbleSeries series12 = base.Series as XYBubbleSeries;
                series12.VaryColors = _varyColors;
                series12.NegativeVisible = _negativeVisible;
                series12.SizeRepresentsArea = _sizeRepresentsArea;
                series12.GapDepth = _gapDepth;
                series12.BubbleSize = _bubbleSize;
            }
        }
        else if (base.Series is XYZSeries)
        {
            if (base.Series is XYZLineSeries)
            {
                XYZLineSeries series13 = base.Series as XYZLineSeries;
                series13.VaryColors = _varyColors;
                series13.SmoothedLine = _smoothedLine;
                return;
            }
            // XYZ point series receive only VaryColors, and only XYZ line series receive
            // SmoothedLine.
            if (base.Series is XYZPointSeries)
            {
                XYZPointSeries series14 = base.Series as XYZPointSeries;
                series14.VaryColors = _varyColors;
            }
        }
        else
        {
            // Pie series take only VaryColors, so gap and contour edits have no effect on them.
            if (base.Series is PieSeries)
            {
                PieSeries series15 = base.Series as PieSeries;
                series15.VaryColors = _varyColors;
                return;
            }
            if (base.Series is PolarSeries)
            {
                if (base.Series is PolarLineSeries)
                {
                    PolarLineSeries series16 = base.Series as PolarLineSeries;
                    series16.VaryColors = _varyColors;
                    series16.CloseContour = _closeContour;
                    series16.GapDepth = _gapDepth;
                    return;
                }
                if (base.Series is PolarPointSeries)
                {
                    PolarPointSeries series17 = base.Series as PolarPointSeries;
                    series17.VaryColors = _varyColors;
                    series17.GapDepth = _gapDepth;
                    return;
                }
                if (base.Series is PolarAreaSeries)
                {
                    PolarAreaSeries series18 = base.Series as PolarAreaSeries;
                    series18.CloseContour = _closeContour;
                    series18.GapDepth = _gapDepth;
                }
            }
            else if (base.Series is RadarSeries)
            {
                if (base.Series is RadarLineSeries)
                {
                    RadarLineSeries series19 = base.Series as RadarLineSeries;
                    series19.VaryColors = _varyColors;
                    series19.CloseContour = _closeContour;
                    series19.GapDepth = _gapDepth;
                    return;
                }
                if (base.Series is RadarPointSeries)
                {
                    RadarPointSeries series = base.Series as RadarPointSeries;
                    series.VaryColors = _varyColors;
                    series.GapDepth = _gapDepth;
                    return;
                }
                // Radar area, like polar area, receives CloseContour and GapDepth but not
                // VaryColors. For a null or unmatched series the method ends without assigning
                // anything.
                if (base.Series is RadarAreaSeries)
                {
                    RadarAreaSeries series20 = base.Series as RadarAreaSeries;
                    series20.CloseContour = _closeContour;
                    series20.GapDepth = _gapDepth;
                }
            }
        }
    }
}
