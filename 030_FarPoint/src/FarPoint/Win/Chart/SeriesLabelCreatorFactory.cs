/*
 * Builds the text of a chart data-point label from a plot area, a series and a point index.
 * GetSeriesLabelCreator tests the runtime types of the area and then the series, constructs the
 * matching creator, and throws NotImplementedException for any pair it does not match. The caller
 * then calls CreateFromParameter. It collects the parts the series asks for, such as series name,
 * category, one or more values or a percentage, into a list, then joins them with the series'
 * LabelSeparator. Each value part also updates the out flag that marks a negative value, and that
 * check applies only while the series' LabelNegativeRed is on. Numbers are formatted through
 * DefaultLabelFormatter, which prefers an ILabelFormatter over a number format string, and
 * category text goes through CategoryLabelCreator.
 */
namespace FarPoint.Win.Chart
{
    using System;
    using System.Collections.Generic;

    using FarPoint.Win;

    /// <summary>
    /// Provides labels for multiple series types.
    /// </summary>
    static class SeriesLabelCreatorFactory
    {
        /// <summary>
        /// Gets the label provider for the type and chart.
        /// </summary>
        /// <param name="area">The plot area.</param>
        /// <param name="series">The series.</param>
        /// <param name="dataPointIndex">Index of the data point.</param>
        /// <param name="seriesIndex">Index of the series.</param>
        /// <returns>The series label provider.</returns>
        public static SeriesLabelCreator GetSeriesLabelCreator(PlotArea area, Series series, int dataPointIndex, int seriesIndex)
        {
            // The four-argument overload serves only box-and-whisker series on a YPlotArea,
            // because only that creator needs a series index. The three-argument overload has no
            // branch for BoxWhiskerSeries and throws for it, so callers must choose the overload
            // by series type.
            if (area is YPlotArea && series is BoxWhiskerSeries)
            {
                // The series index is not a data index here; the creator keeps it and later hands
                // it to the series' GetCalculatedValue together with the point index.
                return new BoxWhiskerSeriesLabelCreator(area as YPlotArea, series as BoxWhiskerSeries, dataPointIndex, seriesIndex);
            }

            // Every other area and series pair ends here, so a caller that cannot rule out other
            // types must be ready for NotImplementedException.
            throw new NotImplementedException("No label creator found");
        }

        /// <summary>
        /// Dispatches on the runtime type of the area first and then of the series. The first
        /// matching test wins. A series that fits no branch under its area is not tried against
        /// another area branch; it falls through to the exception at the end.
        /// </summary>
        public static SeriesLabelCreator GetSeriesLabelCreator(PlotArea area, Series series, int dataPointIndex)
        {
            if (area is XYPlotArea)
            {
                if (series is XYLineSeries || series is XYPointSeries)
                {
                    // Line and point XY series share one creator. It is handed the series as
                    // XYSeries, so its constructor tests the concrete type again to read X values,
                    // Y values and their label flags.
                    return new XYSeriesLabelCreator(area as XYPlotArea, series as XYSeries, dataPointIndex);
                }
                else if (series is XYBubbleSeries)
                {
                    // Bubble series get a creator derived from the XY one that adds the size value
                    // to the label.
                    return new XYBubbleSeriesLabelCreator(area as XYPlotArea, series as XYBubbleSeries, dataPointIndex);
                }
            }
            else if (area is XYZPlotArea)
            {
                // Under an XYZ area only point and line XYZ series are handled; any other
                // XYZSeries type falls through to the exception.
                var xyzPlotArea = area as XYZPlotArea;
                if (series is XYZPointSeries || series is XYZLineSeries)
                {
                    // The creator's constructor again tests for point or line and copies X, Y and
                    // Z values with their three label flags.
                    return new XYZSeriesLabelCreator(xyzPlotArea, series as XYZSeries, dataPointIndex);
                }
            }
            else if (area is PolarPlotArea)
            {
                // Any PolarSeries is passed on here, but the PolarSeriesLabelCreator constructor
                // accepts only line, area and point polar series and throws ArgumentException for
                // others.
                PolarPlotArea polarPlotArea = area as PolarPlotArea;
                if (series is PolarSeries)
                {
                    // The polar creator labels a point with its X and Y values in the same way as
                    // the XY creator.
                    return new PolarSeriesLabelCreator(polarPlotArea, series as PolarSeries, dataPointIndex);
                }
            }
            else if (area is RadarPlotArea)
            {
                // As with polar series, the radar creator's constructor accepts only line, area
                // and point radar series and throws ArgumentException for any other RadarSeries.
                var radarPlotArea = area as RadarPlotArea;
                if (series is RadarSeries)
                {
                    // Radar labels combine a category name with one value, as labels on a
                    // YPlotArea do.
                    return new RadarSeriesLabelCreator(radarPlotArea, series as RadarSeries, dataPointIndex);
                }
            }
            else if (area is YPlotArea)
            {
                YPlotArea yPlotArea = area as YPlotArea;
                // Bar, line, area, point and waterfall series each read a single Values
                // collection, so they share YSeriesLabelCreator.
                if (series is BarSeries || series is LineSeries || series is AreaSeries || series is PointSeries || series is WaterfallSeries)
                {
                    return new YSeriesLabelCreator(yPlotArea, series as YSeries, dataPointIndex);
                }
                else if (series is HighLowAreaSeries)
                {
                    // High-low area and bar series use the same creator class; its two constructor
                    // overloads differ only in the series type they read high and low values from.
                    return new HighLowChartLabelCreator(yPlotArea, series as HighLowAreaSeries, dataPointIndex);
                }
                else if (series is HighLowBarSeries)
                {
                    return new HighLowChartLabelCreator(yPlotArea, series as HighLowBarSeries, dataPointIndex);
                }
                else if (series is HighLowCloseSeries)
                {
                    // High-low-close series add a close value on top of the high-low creator.
                    return new HighLowCloseChartLabelCreator(yPlotArea, series as HighLowCloseSeries, dataPointIndex);
                }
                else if (series is OpenHighLowCloseSeries)
                {
                    // Open-high-low-close and candlestick series share one creator whose two
                    // constructors read the same four value collections and flags from each series
                    // type.
                    return new OpenHighLowCloseChartLabelCreator(yPlotArea, series as OpenHighLowCloseSeries, dataPointIndex);
                }
                else if (series is CandlestickSeries)
                {
                    return new OpenHighLowCloseChartLabelCreator(yPlotArea, series as CandlestickSeries, dataPointIndex);
                }
            }
            else if (area is PiePlotArea)
            {
                if (series is PieSeries)
                {
                    // The pie creator also adds a percentage part when the series'
                    // LabelContainsPercentage is set.
                    return new PieSeriesLabelCreator(area as PiePlotArea, series as PieSeries, dataPointIndex);
                }
            }
            else if (area is SunburstPlotArea)
            {
                if (series is SunburstSeries)
                {
                    // Sunburst and treemap series take category text from the nodes of their
                    // TreeData rather than from a StringCollection.
                    return new SunburstSeriesLabelCreator(area as SunburstPlotArea, series as SunburstSeries, dataPointIndex);
                }
            }
            else if (area is TreemapPlotArea)
            {
                if (series is TreemapSeries)
                {
                    return new TreemapSeriesLabelCreator(area as TreemapPlotArea, series as TreemapSeries, dataPointIndex);
                }
            }

            // Reached for any area type outside these branches and for any series that matched
            // none of the tests under its area.
            throw new NotImplementedException("No label creator found");
        }

        /// <summary>
        /// Names which part of a data point is being formatted. In the shown code Value1 is passed
        /// for X values and category text, Value2 for Y, plain, high, low, open, close and whisker
        /// values, and Value3 for Z. The base GetLabelFormat ignores it. The pie, sunburst and
        /// treemap overrides use it to leave category text unformatted and to reject other
        /// dimensions.
        /// </summary>
        internal enum MultiValueDimensionType
        {
            Value1,
            Value2,
            Value3,
            Value4
        }

        /// <summary>
        /// Provides labels for a type of chart and series.
        /// </summary>
        internal interface ISeriesLabelCreator
        {
            /// <summary>
            /// Creates the label for a data point based on the options from the owner series and returns the value indicating whether the label text represents a negative value.
            /// </summary>
            /// <param name="isNegativeValue">true if the text represents a negative value; otherwise, false.</param>
            /// <returns>The formatted text.</returns>
            string CreateFromParameter(out bool isNegativeValue);
        }

        /// <summary>
        /// Implemented by creators whose label pairs a category with one value: the Y, pie,
        /// sunburst and treemap creators.
        /// </summary>
        internal interface ILabelValueSeriesLabelCreator
        {
            /// <summary>
            /// Creates the category label.
            /// </summary>
            /// <returns>The formatted label text.</returns>
            string CreateCategoryValue();

            /// <summary>
            /// Creates the value label and returns the value indicating whether it is negative value.
            /// </summary>
            /// <param name="isNegativeValue">true if the text represents a negative value; otherwise, false.</param>
            /// <returns>The formatted text.</returns>
            string CreateValue(out bool isNegativeValue);
        }

        /// <summary>
        /// Provides labels for data points in RadarPlotArea chart and RadarSeries.
        /// </summary>
        internal interface IRadarSeriesLabelCreator : ISeriesLabelCreator
        {
            /// <summary>
            /// Declares the same two members as ILabelValueSeriesLabelCreator next to
            /// CreateFromParameter; RadarSeriesLabelCreator implements them from its YValues and
            /// CategoryNames.
            /// </summary>
            string CreateValue(out bool isNegativeValue);

            string CreateCategoryValue();
        }

        /// <summary>
        /// Provides labels for data points in XYPlotArea chart and XYSeries.
        /// </summary>
        internal interface IXYSeriesLabelCreator : ISeriesLabelCreator
        {
            /// <summary>
            /// Returns the X text and tells through the flag whether that X value counted as
            /// negative.
            /// </summary>
            string CreateX(out bool isNegativeValue);

            /// <summary>
            /// Returns the Y text and tells through the flag whether that Y value counted as
            /// negative.
            /// </summary>
            string CreateY(out bool isNegativeValue);
        }

        /// <summary>
        /// Provides labels for data points in XYZPlotArea chart and XYZSeries.
        /// </summary>
        internal interface IXYZSeriesLabelCreator : IXYSeriesLabelCreator
        {
            /// <summary>
            /// Creates the z value.
            /// </summary>
            /// <returns>The formatted label text.</returns>
            string CreateZ();
        }

        /// <summary>
        /// Base class for every creator here. It holds the series and the point index that all
        /// value lookups use, and it supplies the joining, series-name and number formatting
        /// helpers. Its own CreateFromParameter returns an empty string with the flag cleared, so a
        /// plain instance yields an empty label.
        /// </summary>
        internal class SeriesLabelCreator : ISeriesLabelCreator
        {
            public SeriesLabelCreator(Series series, int dataPointIndex)
            {
                this.Series = series;
                this.DataPointIndex = dataPointIndex;
            }

            public Series Series { get; set; }
            /// <summary>
            /// Subclasses index their value collections with this directly. The category helper
            /// returns an empty string for an index outside its list. The XY and polar X labels use
            /// the index itself as the value when XValues is empty.
            /// </summary>
            public int DataPointIndex { get; set; }

            public virtual string CreateFromParameter(out bool isNegativeValue)
            {
                // The base label has no parts, so it reports no negative value.
                isNegativeValue = false;
                return string.Empty;
            }

            /// <summary>
            /// Joins the list of parameter value strings to form the label.
            /// </summary>
            /// <param name="values">Parameter value strings.</param>
            /// <returns>A string composed of the non-empty values with any labelSeparator in-between them.</returns>
            protected string SeriesFormattedText(List<string> values)
            {
                string text = string.Empty;
                // An empty list gives an empty string. string.Join keeps every entry, so an empty
                // part still gets a separator on each side: parts "A", "" and "3" with separator
                // ", " give "A, , 3".
                if (values.Count > 0)
                {
                    text = string.Join(this.Series.LabelSeparator, values.ToArray());
                }

                return text;
            }

            protected string CreateSeriesName()
            {
                // The name is taken from the series as it stands at the time of the call, not
                // copied at construction.
                return this.Series.SeriesName;
            }

            /// <summary>
            /// Builds a new formatter from the series' LabelFormatter and LabelNumberFormat on each
            /// call, the same for every dimension; only overrides look at the type.
            /// </summary>
            protected virtual DefaultLabelFormatter GetLabelFormat(MultiValueDimensionType type)
            {
                return new DefaultLabelFormatter(this.Series.LabelFormatter, this.Series.LabelNumberFormat);
            }

            /// <summary>
            /// Format the value for a label using the LabelFormat and LabelNumberFormat on the Series.
            /// </summary>
            /// <param name="value">The raw value.</param>
            /// <returns>The formatted value.</returns>
            protected virtual string CreateValue(double value, MultiValueDimensionType type)
            {
                // All typed values pass through GetLabelFormat here, so an override of that method
                // changes value and category formatting together for its creator.
                DefaultLabelFormatter formatter = this.GetLabelFormat(type);
                return formatter.Format(value);
            }
        }

        /// <summary>
        /// Creates label for an XYPlotArea with an XYSeries.
        /// </summary>
        internal class XYSeriesLabelCreator : SeriesLabelCreator, IXYSeriesLabelCreator
        {
            /// <summary>
            /// Copies value collections and label flags from the concrete series type, because the
            /// three XY series types expose them separately. Any other XYSeries type throws
            /// ArgumentException. The flags are bools read once, so a flag changed on the series
            /// after this constructor runs is not seen by this creator.
            /// </summary>
            public XYSeriesLabelCreator(XYPlotArea area, XYSeries series, int dataPointIndex) : base(series, dataPointIndex)
            {
                this.Area = area;
                this.YSeries = series;
                // Bubble series also pass through this constructor, from the bubble creator's base
                // call, and are handled by the third branch.
                if (series is XYPointSeries)
                {
                    XYPointSeries serie = series as XYPointSeries;
                    this.XValues = serie.XValues;
                    this.YValues = serie.YValues;
                    this.XValueVisible = serie.LabelContainsXValue;
                    this.YValueVisible = serie.LabelContainsYValue;
                }
                else if (series is XYLineSeries)
                {
                    XYLineSeries serie = series as XYLineSeries;
                    this.XValues = serie.XValues;
                    this.YValues = serie.YValues;
                    this.XValueVisible = serie.LabelContainsXValue;
                    this.YValueVisible = serie.LabelContainsYValue;
                }
                else if (series is XYBubbleSeries)
                {
                    XYBubbleSeries serie = series as XYBubbleSeries;
                    this.XValues = serie.XValues;
                    this.YValues = serie.YValues;
                    this.XValueVisible = serie.LabelContainsXValue;
                    this.YValueVisible = serie.LabelContainsYValue;
                }
                else
                {
                    throw new ArgumentException("Unrecognized XYZSeries type");
                }
            }

            public DoubleCollection XValues
            {
                get;
                set;
            }

            public DoubleCollection YValues
            {
                get;
                set;
            }

            public bool XValueVisible
            {
                get;
                set;
            }

            public bool YValueVisible
            {
                get;
                set;
            }

            public XYPlotArea Area
            {
                get;
                set;
            }

            public XYSeries YSeries
            {
                get;
                set;
            }

            /// <summary>
            /// When XValues is empty, the point index stands in as X, so index 3 gives x = 3 and
            /// the flag stays false for it. Otherwise the stored X is used and checked for
            /// negativity. Either way it is formatted as Value1 with the series settings.
            /// </summary>
            public string CreateX(out bool isNegativeValue)
            {
                isNegativeValue = false;
                double x = 0;
                if (this.XValues.Count > 0)
                {
                    x = this.XValues[this.DataPointIndex];
                    if (this.Series.LabelNegativeRed && x < 0)
                    {
                        isNegativeValue = true;
                    }
                }
                else
                {
                    x = this.DataPointIndex;
                }

                return this.CreateValue(x, MultiValueDimensionType.Value1);
            }

            /// <summary>
            /// Y has no fallback: YValues must hold an entry at DataPointIndex.
            /// </summary>
            public string CreateY(out bool isNegativeValue)
            {
                isNegativeValue = false;
                double y = this.YValues[this.DataPointIndex];
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }

            /// <summary>
            /// Parts go in the order series name, X, Y. The X flag goes to a local that is then
            /// dropped, so the out flag reflects Y alone. With X = -2, Y = 5 and LabelNegativeRed
            /// on, the flag is false, and with Y hidden it stays false whatever X is.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;

                if (this.YSeries.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.XValueVisible)
                {
                    bool negativeOnX;
                    values.Add(this.CreateX(out negativeOnX));
                }

                if (this.YValueVisible)
                {
                    values.Add(this.CreateY(out isNegativeValue));
                }

                return this.SeriesFormattedText(values);
            }

            /// <summary>
            /// Scans the area's X axes for the first whose AxisId equals the series' XAxisId. It
            /// returns that axis' formatter, or null when none matches. The foreach casts each
            /// element to ValueAxis, so an element of another type throws InvalidCastException.
            /// </summary>
            protected ILabelFormatter GetXLabelFormat()
            {
                foreach (ValueAxis axis in this.Area.XAxes)
                {
                    if (axis.AxisId == this.YSeries.XAxisId)
                    {
                        return axis.LabelFormatter;
                    }
                }
                
                return null;
            }

            /// <summary>
            /// Gets the defined label number format of axis.
            /// </summary>
            /// <returns>
            /// Returns the label number format of axis with id, series XAxisId.
            /// </returns>
            protected string GetXLabelNumberFormat()
            {
                foreach (ValueAxis axis in this.Area.XAxes)
                {
                    if (axis.AxisId == this.YSeries.XAxisId)
                    {
                        return axis.LabelNumberFormat;
                    }
                }
                
                // Reached when no X axis carries the series' XAxisId.
                return string.Empty;
            }

            /// <summary>
            /// Same first-match lookup as for X, over the Y axes and the series' YAxisId; null when
            /// none matches.
            /// </summary>
            protected ILabelFormatter GetYLabelFormat()
            {
                foreach (ValueAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelFormatter;
                    }
                }

                return null;
            }

            /// <summary>
            /// Gets the defined label number format of axis.
            /// </summary>
            /// <returns>
            /// Returns the label number format of axis with id, series YAxisId.
            /// </returns>
            protected string GetYLabelNumberFormat()
            {
                foreach (ValueAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelNumberFormat;
                    }
                }
                
                // Reached when no Y axis carries the series' YAxisId.
                return string.Empty;
            }
        }

        /// <summary>
        /// Creates label for an XYPlotArea with an XYBubbleSeries.
        /// </summary>
        internal class XYBubbleSeriesLabelCreator : XYSeriesLabelCreator
        {
            /// <summary>
            /// The base constructor has already copied X and Y values and flags through its bubble
            /// branch; this adds the bubble series, its size values and the series-name flag.
            /// </summary>
            public XYBubbleSeriesLabelCreator(XYPlotArea area, XYBubbleSeries series, int dataPointIndex) : base(area, series, dataPointIndex)
            {
                this.BubbleSeries = series;
                this.SizeValues = series.SizeValues;
                this.LabelContainsSeriesName = series.LabelContainsSeriesName;
            }

            public XYBubbleSeries BubbleSeries { get; set; }
            public DoubleCollection SizeValues { get; set; }
            public bool LabelContainsSeriesName { get; set; }

            /// <summary>
            /// Reads the series' own SizeValues rather than the property copied at construction.
            /// When that collection is empty every bubble is labelled with size 1; otherwise it
            /// must hold an entry at DataPointIndex.
            /// </summary>
            private string GetSize()
            {
                double valueSize = this.BubbleSeries.SizeValues.Count > 0 ? this.BubbleSeries.SizeValues[this.DataPointIndex] : 1;
                return this.CreateValue(valueSize);
            }

            /// <summary>
            /// Private one-argument overload used for the size only. It calls the ChartHelpers
            /// routines directly with the series' formatter or number format, so it bypasses
            /// GetLabelFormat and the IsFiniteValue check in DefaultLabelFormatter.
            /// </summary>
            private string CreateValue(double value)
            {
                if (this.Series.LabelFormatter != null)
                {
                    return ChartHelpers.FormatWithLabelFormatter(value, this.Series.LabelFormatter);
                }
                else
                {
                    return ChartHelpers.FormatNumberSafe(value, this.Series.LabelNumberFormat);
                }
            }

            /// <summary>
            /// Reads visibility from the bubble series on each call rather than from the
            /// XValueVisible and YValueVisible copies. Order is series name, X, Y, size. X and Y
            /// both write the flag, so Y decides when both are shown; the size never sets it.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;

                if (this.YSeries.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.BubbleSeries.LabelContainsXValue)
                {
                    values.Add(this.CreateX(out isNegativeValue));
                }

                if (this.BubbleSeries.LabelContainsYValue)
                {
                    values.Add(this.CreateY(out isNegativeValue));
                }

                if (this.BubbleSeries.LabelContainsSizeValue)
                {
                    values.Add(this.GetSize());
                }

                return this.SeriesFormattedText(values);
            }
        }

        /// <summary>
        /// Creates label for an XYZPlotArea chart with an XYZSeries.
        /// </summary>
        internal class XYZSeriesLabelCreator : SeriesLabelCreator, IXYZSeriesLabelCreator
        {
            /// <summary>
            /// Copies X, Y and Z values and their label flags from point or line XYZ series; any
            /// other XYZSeries type throws ArgumentException. Flags are read once here.
            /// </summary>
            public XYZSeriesLabelCreator(XYZPlotArea area, XYZSeries series, int dataPointIndex) : base(series, dataPointIndex)
            {
                this.Area = area;
                this.YSeries = series;
                if (series is XYZPointSeries)
                {
                    XYZPointSeries serie = series as XYZPointSeries;
                    this.XValues = serie.XValues;
                    this.YValues = serie.YValues;
                    this.ZValues = serie.ZValues;
                    this.XValueVisible = serie.LabelContainsXValue;
                    this.YValueVisible = serie.LabelContainsYValue;
                    this.ZValueVisible = serie.LabelContainsZValue;
                }
                else if (series is XYZLineSeries)
                {
                    XYZLineSeries serie = series as XYZLineSeries;
                    this.XValues = serie.XValues;
                    this.YValues = serie.YValues;
                    this.ZValues = serie.ZValues;
                    this.XValueVisible = serie.LabelContainsXValue;
                    this.YValueVisible = serie.LabelContainsYValue;
                    this.ZValueVisible = serie.LabelContainsZValue;
                }
                else
                {
                    throw new ArgumentException("Unrecognized XYZSeries type");
                }
            }

            public XYZPlotArea Area
            {
                get;
                set;
            }

            public XYZSeries YSeries
            {
                get;
                set;
            }

            public DoubleCollection XValues
            {
                get;
                set;
            }

            public DoubleCollection YValues
            {
                get;
                set;
            }

            public DoubleCollection ZValues
            {
                get;
                set;
            }

            public bool XValueVisible
            {
                get;
                set;
            }

            public bool YValueVisible
            {
                get;
                set;
            }

            public bool ZValueVisible
            {
                get;
                set;
            }

            /// <summary>
            /// First X axis whose AxisId equals the series' XAxisId supplies the formatter; null
            /// when none matches.
            /// </summary>
            protected ILabelFormatter GetXLabelFormat()
            {
                foreach (ValueAxis axis in this.Area.XAxes)
                {
                    if (axis.AxisId == this.YSeries.XAxisId)
                    {
                        return axis.LabelFormatter;
                    }
                }

                return null;
            }

            /// <summary>
            /// Gets the defined label number format of axis.
            /// </summary>
            /// <returns>
            /// Returns the label number format of axis with id, series XAxisId.
            /// </returns>
            protected string GetXLabelNumberFormat()
            {
                foreach (ValueAxis axis in this.Area.XAxes)
                {
                    if (axis.AxisId == this.YSeries.XAxisId)
                    {
                        return axis.LabelNumberFormat;
                    }
                }

                return string.Empty;
            }

            /// <summary>
            /// Same lookup over the Y axes using the series' YAxisId.
            /// </summary>
            protected ILabelFormatter GetYLabelFormat()
            {
                foreach (ValueAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelFormatter;
                    }
                }

                return null;
            }

            /// <summary>
            /// Gets the defined label number format of axis.
            /// </summary>
            /// <returns>
            /// Returns the label number format of axis with id, series YAxisId.
            /// </returns>
            protected string GetYLabelNumberFormat()
            {
                foreach (ValueAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelNumberFormat;
                    }
                }

                return string.Empty;
            }

            /// <summary>
            /// Same lookup over the Z axes using the series' ZAxisId; null when none matches.
            /// </summary>
            protected ILabelFormatter GetZLabelFormat()
            {
                foreach (ValueAxis axis in this.Area.ZAxes)
                {
                    if (axis.AxisId == this.YSeries.ZAxisId)
                    {
                        return axis.LabelFormatter;
                    }
                }

                return null;
            }

            /// <summary>
            /// Gets the defined label number format of axis.
            /// </summary>
            /// <returns>
            /// Returns the label number format of axis with id, series ZAxisId.
            /// </returns>
            protected string GetZLabelNumberFormat()
            {
                foreach (ValueAxis axis in this.Area.ZAxes)
                {
                    if (axis.AxisId == this.YSeries.ZAxisId)
                    {
                        return axis.LabelNumberFormat;
                    }
                }

                return string.Empty;
            }

            /// <summary>
            /// Unlike the XY creator, this X has no index fallback: XValues must contain an entry
            /// at DataPointIndex.
            /// </summary>
            public string CreateX(out bool isNegativeValue)
            {
                double x = this.XValues[this.DataPointIndex];
                isNegativeValue = false;
                if (this.Series.LabelNegativeRed && x < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(x, MultiValueDimensionType.Value1);
            }

            public string CreateY(out bool isNegativeValue)
            {
                isNegativeValue = false;
                double y = this.YValues[this.DataPointIndex];
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }

            /// <summary>
            /// Z is formatted as Value3 and never checked for negativity, so it cannot set the
            /// flag.
            /// </summary>
            public string CreateZ()
            {
                double z = this.ZValues[this.DataPointIndex];
                return this.CreateValue(z, MultiValueDimensionType.Value3);
            }

            /// <summary>
            /// Order is series name, X, Y, Z. X and Y both write the out flag, so Y decides when
            /// both are shown, X decides when only X is, and with only Z shown the flag stays
            /// false.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;

                if (this.Series.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.XValueVisible)
                {
                    values.Add(this.CreateX(out isNegativeValue));
                }

                if (this.YValueVisible)
                {
                    values.Add(this.CreateY(out isNegativeValue));
                }

                if (this.ZValueVisible)
                {
                    values.Add(this.CreateZ());
                }


                return this.SeriesFormattedText(values);
            }
        }

        /// <summary>
        /// Creates label for an PolarPlotArea chart with a PolarSeries.
        /// </summary>
        internal class PolarSeriesLabelCreator : SeriesLabelCreator, IXYSeriesLabelCreator
        {
            /// <summary>
            /// Copies X and Y values and flags from line, area or point polar series; any other
            /// PolarSeries throws ArgumentException. Flags are read once at construction.
            /// </summary>
            public PolarSeriesLabelCreator(PolarPlotArea area, PolarSeries series, int dataPointIndex) : base(series, dataPointIndex)
            {
                this.Area = area;
                this.YSeries = series;
                if (series is PolarLineSeries)
                {
                    PolarLineSeries serie = series as PolarLineSeries;
                    this.XValues = serie.XValues;
                    this.YValues = serie.YValues;
                    this.XValueVisible = serie.LabelContainsXValue;
                    this.YValueVisible = serie.LabelContainsYValue;
                }
                else if (series is PolarAreaSeries)
                {
                    PolarAreaSeries serie = series as PolarAreaSeries;
                    this.XValues = serie.XValues;
                    this.YValues = serie.YValues;
                    this.XValueVisible = serie.LabelContainsXValue;
                    this.YValueVisible = serie.LabelContainsYValue;
                }
                else if (series is PolarPointSeries)
                {
                    PolarPointSeries serie = series as PolarPointSeries;
                    this.XValues = serie.XValues;
                    this.YValues = serie.YValues;
                    this.XValueVisible = serie.LabelContainsXValue;
                    this.YValueVisible = serie.LabelContainsYValue;
                }
                else
                {
                    throw new ArgumentException("Unrecognized PolarSeries type");
                }
            }

            public PolarPlotArea Area 
            {
                get;
                set; 
            }

            public PolarSeries YSeries
            {
                get;
                set;
            }

            public DoubleCollection XValues
            {
                get;
                set;
            }

            public DoubleCollection YValues
            {
                get;
                set;
            }

            public bool XValueVisible
            {
                get;
                set;
            }

            public bool YValueVisible
            {
                get;
                set;
            }
            
            /// <summary>
            /// Order is series name, X, Y. Both write the flag, so the later of the two shown
            /// decides, as in the XYZ creator.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;
                if (this.Series.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.XValueVisible)
                {
                    values.Add(this.CreateX(out isNegativeValue));
                }

                if (this.YValueVisible)
                {
                    values.Add(this.CreateY(out isNegativeValue));
                }

                return this.SeriesFormattedText(values);
            }

            public string CreateY(out bool isNegativeValue)
            {
                isNegativeValue = false;
                double y = this.YValues[this.DataPointIndex];
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }

            /// <summary>
            /// Same rule as the XY creator: an empty XValues makes the point index the X value, and
            /// the flag stays false for it.
            /// </summary>
            public string CreateX(out bool isNegativeValue)
            {
                isNegativeValue = false;
                double x = 0;
                if (this.XValues.Count > 0)
                {
                    x = this.XValues[this.DataPointIndex];
                    if (this.Series.LabelNegativeRed && x < 0)
                    {
                        isNegativeValue = true;
                    }
                }
                else
                {
                    x = this.DataPointIndex;
                }

                return this.CreateValue(x, MultiValueDimensionType.Value1);
            }
            
            /// <summary>
            /// Returns the formatter of the first radius axis in the area's Y axes whose AxisId
            /// matches the series' YAxisId, or null. Each element is cast to PolarRadiusAxis by the
            /// foreach.
            /// </summary>
            protected ILabelFormatter GetLabelFormat()
            {
                foreach (PolarRadiusAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelFormatter;
                    }
                }

                return null;
            }

            protected string GetLabelNumberFormat()
            {
                foreach (PolarRadiusAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelNumberFormat;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Creates category labels.
        /// </summary>
        internal class CategoryLabelCreator
        {
            /// <summary>
            /// Turns a point index into category text. The calling creator chooses the formatter;
            /// it decides whether date-convertible categories become formatted numbers and how the
            /// 1-based fallback number looks.
            /// </summary>
            public CategoryLabelCreator(DefaultLabelFormatter formatter)
            {
                this.LabelFormat = formatter;
            }

            public DefaultLabelFormatter LabelFormat { get; set; }

            /// <summary>
            /// With no category names, the label is the 1-based point number run through the
            /// formatter, so index 0 gives Format(1). With names present, an index outside the list
            /// gives an empty string.
            /// </summary>
            public string CreateCategoryValue(StringCollection categoryNames, int dataPointIndex)
            {
                if (categoryNames.Count == 0)
                {
                    return this.LabelFormat.Format(dataPointIndex + 1);
                }

                if (0 <= dataPointIndex && dataPointIndex < categoryNames.Count)
                {
                    // Added support for datetime label.
                    if (this.LabelFormat.NeedsFormatting() && categoryNames.DataSource is IChartSupportDataSource)
                    {
                        // Taken only when the formatter has something to apply and the data source
                        // reports date-convertible data. The raw category string is then ignored
                        // and the source's double for this index is formatted instead.
                        IChartSupportDataSource dataSource = (IChartSupportDataSource)categoryNames.DataSource;
                        if (dataSource.CanConvertToDateTime())
                        {
                            double val = dataSource.GetDoubleValue(dataPointIndex);
                            return this.LabelFormat.Format(val);
                        }
                    }

                    // A null entry becomes an empty string, so the joined label never receives
                    // null.
                    return categoryNames[dataPointIndex] ?? string.Empty;
                }

                return string.Empty;
            }

            /// <summary>
            /// Same rules for tree data, indexed by node: no nodes gives the 1-based number, an
            /// index outside the nodes gives an empty string.
            /// </summary>
            public string CreateCategoryValue(ChartTreeData categoryNames, int dataPointIndex)
            {
                if (categoryNames.Nodes.Count == 0)
                {
                    return this.LabelFormat.Format(dataPointIndex + 1);
                }

                if (0 <= dataPointIndex && dataPointIndex < categoryNames.Nodes.Count)
                {
                    // Added support for datetime label.
                    if (this.LabelFormat.NeedsFormatting() && categoryNames.Categories.DataSource is IChartSupportDataSource)
                    {
                        // The date check looks at the data source behind the tree's Categories,
                        // while the text parsed below comes from the node.
                        IChartSupportDataSource dataSource = (IChartSupportDataSource)categoryNames.Categories.DataSource;
                        if (dataSource.CanConvertToDateTime())
                        {
                            // The category text is parsed as a double using the current culture, or
                            // else as a date. Text that is neither is shown as it is.
                            double val;
                            if (double.TryParse(categoryNames.Nodes[dataPointIndex].Category, out val))
                            {
                                return this.LabelFormat.Format(val);
                            }
                            DateTime dateValue;
                            if (DateTime.TryParse(categoryNames.Nodes[dataPointIndex].Category, out dateValue))
                            {
                                // A category that parsed as a date is passed on as its OLE
                                // Automation date number.
                                return this.LabelFormat.Format(dateValue.ToOADate());
                            }
                        }
                    }

                    // A node with empty or null category text falls back to the 1-based number,
                    // e.g. index 4 gives Format(5).
                    if (string.IsNullOrEmpty(categoryNames.Nodes[dataPointIndex].Category))
                    {
                        return this.LabelFormat.Format(dataPointIndex + 1);
                    }

                    return categoryNames.Nodes[dataPointIndex].Category;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Provides labels for data points in RadarPlotArea chart and RadarSeries.
        /// </summary>
        internal class RadarSeriesLabelCreator : SeriesLabelCreator, IRadarSeriesLabelCreator
        {
            /// <summary>
            /// Copies category names and the category flag from any radar series. It then copies
            /// the single Values collection and value flag from line, area or point radar series,
            /// and throws ArgumentException for any other type.
            /// </summary>
            public RadarSeriesLabelCreator(RadarPlotArea area, RadarSeries series, int dataPointIndex) : base(series, dataPointIndex)
            {
                this.Area = area;
                this.YSeries = series;
                this.CategoryNames = series.CategoryNames;
                this.CategoryNameVisible = series.LabelContainsCategoryName;
                if (series is RadarLineSeries)
                {
                    RadarLineSeries serie = series as RadarLineSeries;
                    this.YValues = serie.Values;
                    this.YValueVisible = serie.LabelContainsValue;
                }
                else if (series is RadarAreaSeries)
                {
                    RadarAreaSeries serie = series as RadarAreaSeries;
                    this.YValues = serie.Values;
                    this.YValueVisible = serie.LabelContainsValue;
                }
                else if (series is RadarPointSeries)
                {
                    RadarPointSeries serie = series as RadarPointSeries;
                    this.YValues = serie.Values;
                    this.YValueVisible = serie.LabelContainsValue;
                }
                else
                {
                    throw new ArgumentException("Unrecognized RadarSeries type");
                }
            }


            public RadarPlotArea Area 
            {
                get;
                set; 
            }

            public RadarSeries YSeries
            {
                get;
                set;
            }

            public StringCollection CategoryNames
            {
                get;
                set;
            }

            public DoubleCollection YValues
            {
                get;
                set;
            }

            public bool CategoryNameVisible
            {
                get;
                set;
            }

            public bool YValueVisible
            {
                get;
                set;
            }

            /// <summary>
            /// Values must hold an entry at DataPointIndex. The value is formatted as Value2, and
            /// the flag is set only for a negative value while LabelNegativeRed is on.
            /// </summary>
            public virtual string CreateValue(out bool isNegativeValue)
            {
                double y = this.YValues[this.DataPointIndex];
                isNegativeValue = false;
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }

            /// <summary>
            /// Uses the base formatter for Value1, which is the series' own formatter and number
            /// format. A series with either set therefore sends date-convertible category data
            /// through the numeric path.
            /// </summary>
            public virtual string CreateCategoryValue()
            {
                var formatter = this.GetLabelFormat(MultiValueDimensionType.Value1);
                var helper = new CategoryLabelCreator(formatter);
                return helper.CreateCategoryValue(this.CategoryNames, this.DataPointIndex);
            }

            /// <summary>
            /// Order is series name, category, value; only the value part writes the out flag.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;
                if (this.Series.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.CategoryNameVisible)
                {
                    values.Add(this.CreateCategoryValue());
                }

                if (this.YValueVisible)
                {
                    values.Add(this.CreateValue(out isNegativeValue));
                }

                return this.SeriesFormattedText(values);
            }

            private string GetLabelNumberFormat()
            {
                // Returns the number format of the first RadarValueAxis in the Y axes whose AxisId
                // matches the series' YAxisId, or an empty string.
                foreach (RadarValueAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelNumberFormat;
                    }
                }

                return string.Empty;
            }

            /// <summary>
            /// Same lookup returning the axis formatter, or null when no axis matches.
            /// </summary>
            private ILabelFormatter GetLabelFormat()
            {
                foreach (RadarValueAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelFormatter;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Provides labels for data points in YPlotArea chart and YSeries.
        /// </summary>
        internal class YSeriesLabelCreator : SeriesLabelCreator, ILabelValueSeriesLabelCreator
        {
            /// <summary>
            /// Category names and the category flag are copied for every accepted type. For the
            /// high-low family, Values and ValueVisible keep their defaults, because those
            /// subclasses read their own collections and their labels do not consult ValueVisible.
            /// </summary>
            public YSeriesLabelCreator(YPlotArea area, YSeries series, int dataPointIndex) : base(series, dataPointIndex)
            {
                this.Area = area;
                this.YSeries = series;
                this.CategoryNames = series.CategoryNames;
                this.CategoryNameVisible = series.LabelContainsCategoryName;
                if (series is BarSeries)
                {
                    BarSeries serie = series as BarSeries;
                    this.Values = serie.Values;
                    this.ValueVisible = serie.LabelContainsValue;
                }
                else if (series is AreaSeries)
                {
                    AreaSeries serie = series as AreaSeries;
                    this.Values = serie.Values;
                    this.ValueVisible = serie.LabelContainsValue;
                }
                else if (series is PointSeries)
                {
                    PointSeries serie = series as PointSeries;
                    this.Values = serie.Values;
                    this.ValueVisible = serie.LabelContainsValue;
                }
                else if (series is LineSeries)
                {
                    LineSeries serie = series as LineSeries;
                    this.Values = serie.Values;
                    this.ValueVisible = serie.LabelContainsValue;
                }
                else if (series is HighLowAreaSeries || series is HighLowBarSeries ||
                        series is HighLowCloseSeries || series is OpenHighLowCloseSeries ||
                        series is CandlestickSeries)
                {
                    // Do nothing, initialization is done in the subclass.
                }
                else if (series is WaterfallSeries)
                {
                    WaterfallSeries serie = series as WaterfallSeries;
                    this.Values = serie.Values;
                    this.ValueVisible = serie.LabelContainsValue;
                }
                else if (series is BoxWhiskerSeries)
                {
                    // Only the value flag is copied for box-and-whisker series; Values stays unset
                    // because their label value comes from GetCalculatedValue.
                    BoxWhiskerSeries serie = series as BoxWhiskerSeries;
                    this.ValueVisible = serie.LabelContainsValue;
                }
                else
                {
                    throw new ArgumentException("Unrecognized YSeries type");
                }
            }

            /// <summary>
            /// Takes every piece directly and leaves Area and YSeries unset; the pie creator uses
            /// this constructor and fills its own typed Area and YSeries.
            /// </summary>
            public YSeriesLabelCreator(Series series, int dataPointIndex, StringCollection categoryNames, DoubleCollection values, bool categoryNameVisible, bool valueVisible) : base(series, dataPointIndex)
            {
                this.CategoryNames = categoryNames;
                this.Values = values;
                this.CategoryNameVisible = categoryNameVisible;
                this.ValueVisible = valueVisible;
            }

            public YPlotArea Area
            {
                get;
                set;
            }

            public YSeries YSeries
            {
                get;
                set;
            }

            public StringCollection CategoryNames
            {
                get;
                set;
            }

            public DoubleCollection Values
            {
                get;
                set;
            }

            public bool CategoryNameVisible
            {
                get;
                set;
            }

            public bool ValueVisible
            {
                get;
                set;
            }

            /// <summary>
            /// Stays false unless set after construction; the pie creator sets it from the series'
            /// LabelContainsPercentage.
            /// </summary>
            public bool PercentSeriesParameter { get; set; }

            /// <summary>
            /// Returns this point's share of the absolute total as a whole percentage. The rounding
            /// is arranged so that the rounded shares of all finite points add up to 100. The
            /// single point whose percentage lies farthest from a whole number absorbs the rounding
            /// error.
            /// </summary>
            public virtual string CreatePercentageValue()
            {
                // no percentage data
                if (!ChartHelpers.IsFiniteValue(this.Values[this.DataPointIndex]))
                {
                    return string.Empty;
                }

                // calculate percentage
                double result = 0;
                int seriesValues = this.Values.Count;
                double baseValue = 0; // determines the sum of the values (e.g. for percentage format)
                // Sums absolute values of finite points only, so negative points count by size:
                // values 2, -1 and 1 give a total of 4.
                for (int k = 0; k < seriesValues; k++)
                {
                    if (ChartHelpers.IsFiniteValue(this.Values[k]))
                    {
                        baseValue += Math.Abs(this.Values[k]);
                    }
                }

                // No data
                if (baseValue != 0)
                {
                    // First pass finds tempIndex, the finite point whose percentage is farthest
                    // from its rounded value. Ties keep the earlier point, and if every percentage
                    // is already whole tempIndex stays 0 with diff 0.
                    var onePercentage = 0d;
                    double sumUp = 0;
                    var tempIndex = 0;
                    var diff = 0d;
                    for (int k = 0;k < seriesValues; k++)
                    {
                        if (ChartHelpers.IsFiniteValue(this.Values[k]))
                        {
                            onePercentage = Math.Abs(this.Values[k] * 100 / baseValue);
                            onePercentage = Math.Abs(onePercentage - Math.Round(onePercentage, MidpointRounding.AwayFromZero));
                            if (onePercentage > diff)
                            {
                                tempIndex = k;
                                diff = onePercentage;
                            }
                        }
                    }

                    // Second pass adds up the rounded absolute percentages of every other finite
                    // point. Example: values 1, 1 and 1 are 33.33 percent each; tempIndex is 0 and
                    // sumUp is 33 + 33 = 66.
                    for (int k = 0; k < seriesValues;k++)
                    {
                        if (ChartHelpers.IsFiniteValue(this.Values[k]) && k != tempIndex)
                        {
                            sumUp += Math.Round(
                                Math.Abs(this.Values[k]) * 100 / baseValue,
                                MidpointRounding.AwayFromZero);
                        }
                    }

                    // This point's own rounded percentage keeps its sign; midpoints round away
                    // from zero, so 2.5 becomes 3 and -2.5 becomes -3.
                    onePercentage = Math.Round(this.Values[this.DataPointIndex] * 100 / baseValue, MidpointRounding.AwayFromZero);

                    // Only the chosen point is corrected, and only when the total misses 100. In
                    // the example, point 0 has 33 + 66 = 99, so it gets (100 - 66) / 100 = 0.34,
                    // while points 1 and 2 show 0.33, giving 34, 33 and 33. A negative chosen
                    // point gets the corrected share negated.
                    if (tempIndex == this.DataPointIndex &&
                        sumUp + onePercentage != 100)
                    {
                        result = (100 - sumUp) / 100;
                        if (onePercentage < 0)
                        {
                            result *= -1;
                        }
                    }
                    else
                    {
                        // Any point other than the chosen one, or the chosen one when the total
                        // already reaches 100, shows its own rounded share; values 1, 1 and 2 give
                        // 25, 25 and 50 unchanged.
                        result = onePercentage / 100;
                    }
                }

                // A zero total leaves result at 0, so the label shows zero percent rather than an
                // empty string. The p0 format prints the fraction as a whole percentage using the
                // current culture's percent pattern.
                return result.ToString("p0");
            }

            /// <summary>
            /// Values must hold an entry at DataPointIndex; the value is formatted as Value2 with
            /// the series settings.
            /// </summary>
            public virtual string CreateValue(out bool isNegativeValue)
            {
                double y = this.Values[this.DataPointIndex];
                isNegativeValue = false;
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }

            /// <summary>
            /// Category text uses the base Value1 formatter, which is the series' own settings, so
            /// a series with a formatter can route date-convertible categories through the numeric
            /// path.
            /// </summary>
            public virtual string CreateCategoryValue()
            {
                var formatter = this.GetLabelFormat(MultiValueDimensionType.Value1);
                var helper = new CategoryLabelCreator(formatter);
                return helper.CreateCategoryValue(this.CategoryNames, this.DataPointIndex);
            }

            /// <summary>
            /// Order is series name, category, value, percentage. Only the value part writes the
            /// out flag; the percentage never sets it, even for a negative share.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;
                if (this.Series.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.CategoryNameVisible)
                {
                    values.Add(this.CreateCategoryValue());
                }

                if (this.ValueVisible)
                {
                    values.Add(this.CreateValue(out isNegativeValue));
                }

                if (this.PercentSeriesParameter)
                {
                    values.Add(this.CreatePercentageValue());
                }

                return this.SeriesFormattedText(values);
            }

            private string GetLabelNumberFormat()
            {
                // Returns the number format of the first Y axis whose AxisId matches the series'
                // YAxisId, or an empty string.
                foreach (ValueAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelNumberFormat;
                    }
                }

                return string.Empty;
            }

            private ILabelFormatter GetLabelFormat()
            {
                // Same lookup returning the axis formatter, or null when no axis matches.
                foreach (ValueAxis axis in this.Area.YAxes)
                {
                    if (axis.AxisId == this.YSeries.YAxisId)
                    {
                        return axis.LabelFormatter;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Box-and-whisker label whose value part is a statistic computed by the series for this
        /// point, chosen by the series index the factory received.
        /// </summary>
        internal class BoxWhiskerSeriesLabelCreator : YSeriesLabelCreator
        {
            private int seriesIndex;

            public BoxWhiskerSeriesLabelCreator(YPlotArea area, BoxWhiskerSeries series, int dataPointIndex, int seriesIndex) : base(area, series, dataPointIndex)
            {
                this.seriesIndex = seriesIndex;
            }

            public bool BoxWhiskerSeriesParameter
            {
                get;
                set;
            }

            private string CreateWhisker()
            {
                // The constructor's seriesIndex is passed along as the value-type selector for
                // GetCalculatedValue.
                double value = (this.Series as BoxWhiskerSeries).GetCalculatedValue(this.DataPointIndex, this.seriesIndex);
                return this.CreateValue(value, MultiValueDimensionType.Value2);
            }

            /// <summary>
            /// Order is series name, category, computed value. The out flag is never set here, so
            /// these labels do not report a negative value.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                isNegativeValue = false;
                var values = new List<string>();
                if (this.Series.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.CategoryNameVisible)
                {
                    values.Add(this.CreateCategoryValue());
                }

                if (this.ValueVisible)
                {
                    values.Add(this.CreateWhisker());
                }

                return this.SeriesFormattedText(values);
            }
        }

        /// <summary>
        /// Labels a point with its high and low values, read from collections passed to the
        /// constructors rather than from the base Values.
        /// </summary>
        internal class HighLowChartLabelCreator : YSeriesLabelCreator
        {
            /// <summary>
            /// Both series-specific constructors forward to the general one with that series' high
            /// and low collections and their label flags.
            /// </summary>
            public HighLowChartLabelCreator(YPlotArea area, HighLowAreaSeries series, int dataPointIndex) : this(area, series, dataPointIndex, series.HighValues, series.LowValues, series.LabelContainsHighValue, series.LabelContainsLowValue)
            {
            }

            public HighLowChartLabelCreator(YPlotArea area, HighLowBarSeries series, int dataPointIndex) : this(area, series, dataPointIndex, series.HighValues, series.LowValues, series.LabelContainsHighValue, series.LabelContainsLowValue)
            {
            }

            /// <summary>
            /// The base constructor sets only area, series, category names and the category flag
            /// for these series types; the high and low data are stored afterwards.
            /// </summary>
            public HighLowChartLabelCreator(YPlotArea area, YSeries series, int dataPointIndex, DoubleCollection highValues, DoubleCollection lowValues, bool highValueVisible, bool lowValueVisible) : base(area, series, dataPointIndex)
            {
                this.HighValues = highValues;
                this.LowValues = lowValues;
                this.HighValueVisible = highValueVisible;
                this.LowValueVisible = lowValueVisible;
            }

            public DoubleCollection HighValues
            {
                get;
                set;
            }

            public DoubleCollection LowValues
            {
                get;
                set;
            }

            public bool HighValueVisible
            {
                get;
                set;
            }

            public bool LowValueVisible
            {
                get;
                set;
            }

            /// <summary>
            /// Order is series name, category, high, low. Low writes the flag after high, so when
            /// both are shown the low value decides.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;

                if (this.Series.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.CategoryNameVisible)
                {
                    values.Add(this.CreateCategoryValue());
                }

                if (this.HighValueVisible)
                {
                    values.Add(this.CreateHighValue(out isNegativeValue));
                }

                if (this.LowValueVisible)
                {
                    values.Add(this.CreateLowValue(out isNegativeValue));
                }

                return this.SeriesFormattedText(values);
            }

            /// <summary>
            /// Protected so the subclasses can place high and low parts in their own order;
            /// HighValues must hold an entry at DataPointIndex.
            /// </summary>
            protected string CreateHighValue(out bool isNegativeValue)
            {
                double y = this.HighValues[this.DataPointIndex];
                isNegativeValue = false;
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }

            /// <summary>
            /// LowValues must hold an entry at DataPointIndex; formatted as Value2 like the other
            /// values.
            /// </summary>
            protected string CreateLowValue(out bool isNegativeValue)
            {
                double y = this.LowValues[this.DataPointIndex];
                isNegativeValue = false;
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }
        }

        internal class HighLowCloseChartLabelCreator : HighLowChartLabelCreator
        {
            /// <summary>
            /// Forwards the series' high, low and close collections and flags to the general
            /// constructor.
            /// </summary>
            public HighLowCloseChartLabelCreator(YPlotArea area, HighLowCloseSeries series, int dataPointIndex) : this(area, series, dataPointIndex, series.HighValues, series.LowValues, series.CloseValues, series.LabelContainsHighValue, series.LabelContainsLowValue, series.LabelContainsCloseValue)
            {
            }

            public HighLowCloseChartLabelCreator(YPlotArea area, YSeries series, int dataPointIndex, DoubleCollection highValues, DoubleCollection lowValues, DoubleCollection closeValues, bool highValueVisible, bool lowValueVisible, 
                bool closeValueVisible) : base(area, series, dataPointIndex, highValues, lowValues, highValueVisible, lowValueVisible)
            {
                this.CloseValues = closeValues;
                this.CloseValueVisible = closeValueVisible;
            }

            public DoubleCollection CloseValues
            {
                get;
                set;
            }

            public bool CloseValueVisible
            {
                get;
                set;
            }

            /// <summary>
            /// Same as the high-low label with close appended. The last shown of high, low and
            /// close sets the flag.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;

                if (this.Series.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.CategoryNameVisible)
                {
                    values.Add(this.CreateCategoryValue());
                }

                if (this.HighValueVisible)
                {
                    values.Add(this.CreateHighValue(out isNegativeValue));
                }

                if (this.LowValueVisible)
                {
                    values.Add(this.CreateLowValue(out isNegativeValue));
                }

                if (this.CloseValueVisible)
                {
                    values.Add(this.CreateCloseValue(out isNegativeValue));
                }

                return this.SeriesFormattedText(values);
            }

            /// <summary>
            /// CloseValues must hold an entry at DataPointIndex; a negative close sets the flag
            /// only while LabelNegativeRed is on.
            /// </summary>
            protected string CreateCloseValue(out bool isNegativeValue)
            {
                double y = this.CloseValues[this.DataPointIndex];
                isNegativeValue = false;
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }
        }

        internal class OpenHighLowCloseChartLabelCreator : HighLowCloseChartLabelCreator
        {
            /// <summary>
            /// Open values and their flag are stored after the constructor chain has set high, low
            /// and close and the category data.
            /// </summary>
            public OpenHighLowCloseChartLabelCreator(YPlotArea area, OpenHighLowCloseSeries series, int dataPointIndex) : base(area, series, dataPointIndex, series.HighValues, series.LowValues, series.CloseValues, series.LabelContainsHighValue, series.LabelContainsLowValue, series.LabelContainsCloseValue)
            {
                this.OpenValues = series.OpenValues;
                this.OpenValueVisible = series.LabelContainsOpenValue;
            }

            public OpenHighLowCloseChartLabelCreator(YPlotArea area, CandlestickSeries series, int dataPointIndex) : base(area, series, dataPointIndex, series.HighValues, series.LowValues, series.CloseValues, series.LabelContainsHighValue, series.LabelContainsLowValue, series.LabelContainsCloseValue)
            {
                this.OpenValues = series.OpenValues;
                this.OpenValueVisible = series.LabelContainsOpenValue;
            }

            public DoubleCollection OpenValues
            {
                get;
                set;
            }

            public bool OpenValueVisible
            {
                get;
                set;
            }

            /// <summary>
            /// Order is series name, category, open, high, low, close. Each value part overwrites
            /// the flag, so the last one shown decides.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;

                if (this.Series.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.CategoryNameVisible)
                {
                    values.Add(this.CreateCategoryValue());
                }

                if (this.OpenValueVisible)
                {
                    values.Add(this.CreateOpenValue(out isNegativeValue));
                }

                if (this.HighValueVisible)
                {
                    values.Add(this.CreateHighValue(out isNegativeValue));
                }

                if (this.LowValueVisible)
                {
                    values.Add(this.CreateLowValue(out isNegativeValue));
                }

                if (this.CloseValueVisible)
                {
                    values.Add(this.CreateCloseValue(out isNegativeValue));
                }

                return this.SeriesFormattedText(values);
            }

            private string CreateOpenValue(out bool isNegativeValue)
            {
                double y = this.OpenValues[this.DataPointIndex];
                isNegativeValue = false;
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }
        }

        /// <summary>
        /// Creates label for an PiePlotArea chart and a PieSeries.
        /// </summary>
        internal class PieSeriesLabelCreator : YSeriesLabelCreator, ILabelValueSeriesLabelCreator
        {
            /// <summary>
            /// Uses the general YSeriesLabelCreator constructor with the pie series' category
            /// names, values and flags. It then stores area and series in the properties declared
            /// with new and enables the percentage part from the series.
            /// </summary>
            public PieSeriesLabelCreator(PiePlotArea area, PieSeries series, int dataPointIndex) : base(series, dataPointIndex, series.CategoryNames, series.Values, series.LabelContainsCategoryName, series.LabelContainsValue)
            {
                this.Area = area;
                this.YSeries = series;
                this.PercentSeriesParameter = series.LabelContainsPercentage;
            }

            /// <summary>
            /// Declared with new, so it hides the base Area; code holding a YSeriesLabelCreator
            /// reference reads the base property, which the constructor used here leaves unset.
            /// </summary>
            public new PiePlotArea Area
            {
                get;
                set;
            }

            public new PieSeries YSeries
            {
                get;
                set;
            }

            /// <summary>
            /// Value1 gets an empty formatter, so category text is shown as stored with no date
            /// conversion. An empty name list passes the 1-based number to FormatIntegerSafe with
            /// no number format. Value2 uses the series settings, and any other dimension throws
            /// ArgumentException.
            /// </summary>
            protected override DefaultLabelFormatter GetLabelFormat(MultiValueDimensionType type)
            {
                DefaultLabelFormatter formatter = new DefaultLabelFormatter();
                switch (type)
                {
                    case MultiValueDimensionType.Value1:
                        break;
                    case MultiValueDimensionType.Value2:
                        formatter = new DefaultLabelFormatter(this.Series.LabelFormatter, this.Series.LabelNumberFormat);
                        break;
                    default:
                        throw new ArgumentException("Z axis type is not supported by YSeries.");
                };
                return formatter;
            }
        }

        /// <summary>
        /// Creates label for an SunburstPlotArea chart and a SunburstSeries.
        /// </summary>
        internal class SunburstSeriesLabelCreator : SeriesLabelCreator, ILabelValueSeriesLabelCreator
        {
            /// <summary>
            /// Copies the category and value flags once; the series' TreeData supplies category
            /// text and GetValue the value.
            /// </summary>
            public SunburstSeriesLabelCreator(SunburstPlotArea area, SunburstSeries series, int dataPointIndex) : base(series, dataPointIndex)
            {
                this.Area = area;
                this.YSeries = series;
                this.CategoryNameVisible = series.LabelContainsCategoryName;
                this.YValueVisible = series.LabelContainsValue;
            }

            public SunburstPlotArea Area
            {
                get;
                set;
            }

            public SunburstSeries YSeries
            {
                get;
                set;
            }

            public bool CategoryNameVisible
            {
                get;
                set;
            }

            public bool YValueVisible
            {
                get;
                set;
            }

            /// <summary>
            /// Same split as the pie creator: category text unformatted, values with the series
            /// settings, other dimensions rejected.
            /// </summary>
            protected override DefaultLabelFormatter GetLabelFormat(MultiValueDimensionType type)
            {
                DefaultLabelFormatter formatter = new DefaultLabelFormatter();
                switch (type)
                {
                    case MultiValueDimensionType.Value1:
                        break;
                    case MultiValueDimensionType.Value2:
                        formatter = new DefaultLabelFormatter(this.Series.LabelFormatter, this.Series.LabelNumberFormat);
                        break;
                    default:
                        throw new ArgumentException("Z axis type is not supported by SunburstSeries.");
                };
                return formatter;
            }

            /// <summary>
            /// A value of exactly zero returns null so CreateFromParameter leaves the value part
            /// out. NaN passes this test, but DefaultLabelFormatter turns it into an empty string,
            /// which is dropped as well.
            /// </summary>
            public virtual string CreateValue(out bool isNegativeValue)
            {
                double y = this.YSeries.GetValue(DataPointIndex);
                isNegativeValue = false;
                if (y == 0)
                {
                    return null;
                }
                if (this.Series.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }

            public virtual string CreateCategoryValue()
            {
                var formatter = this.GetLabelFormat(MultiValueDimensionType.Value1);
                var helper = new CategoryLabelCreator(formatter);
                // Uses the tree overload of CategoryLabelCreator with the empty Value1 formatter,
                // so the date path is skipped and nodes with empty text show their 1-based number.
                return helper.CreateCategoryValue(this.YSeries.TreeData, this.DataPointIndex);
            }

            /// <summary>
            /// Uses the flags copied in the constructor; order is series name, category, value, and
            /// an empty value text adds no part or separator.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;

                if (this.Series.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.CategoryNameVisible)
                {
                    values.Add(this.CreateCategoryValue());
                }

                if (this.YValueVisible)
                {
                    var value = this.CreateValue(out isNegativeValue);
                    if (!string.IsNullOrEmpty(value))
                    {
                        values.Add(value);
                    }
                }

                return this.SeriesFormattedText(values);
            }
        }

        /// <summary>
        /// Creates label for an TreemapPlotArea chart and a TreemapSeries.
        /// </summary>
        internal class TreemapSeriesLabelCreator : SeriesLabelCreator, ILabelValueSeriesLabelCreator
        {
            /// <summary>
            /// Copies the category and value flags, though the label built below reads them from
            /// the series each time.
            /// </summary>
            public TreemapSeriesLabelCreator(TreemapPlotArea area, TreemapSeries series, int dataPointIndex) : base(series, dataPointIndex)
            {
                this.Area = area;
                this.YSeries = series;
                this.CategoryNameVisible = series.LabelContainsCategoryName;
                this.YValueVisible = series.LabelContainsValue;
            }

            public TreemapPlotArea Area
            {
                get;
                set;
            }

            public TreemapSeries YSeries
            {
                get;
                set;
            }

            public bool CategoryNameVisible
            {
                get;
                set;
            }

            public bool YValueVisible
            {
                get;
                set;
            }

            protected override DefaultLabelFormatter GetLabelFormat(MultiValueDimensionType type)
            {
                DefaultLabelFormatter formatter = new DefaultLabelFormatter();
                switch (type)
                {
                    case MultiValueDimensionType.Value1:
                        break;
                    case MultiValueDimensionType.Value2:
                        // Value formatting comes from the series' LabelFormatter and
                        // LabelNumberFormat; category text gets the empty formatter.
                        formatter = new DefaultLabelFormatter(this.YSeries.LabelFormatter, this.YSeries.LabelNumberFormat);
                        break;
                    default:
                        throw new ArgumentException("Z axis type is not supported by TreemapSeries.");
                };
                return formatter;
            }

            /// <summary>
            /// Zero returns null and NaN formats as an empty string, and CreateFromParameter drops
            /// both.
            /// </summary>
            public virtual string CreateValue(out bool isNegativeValue)
            {
                double y = this.YSeries.GetValue(DataPointIndex);
                isNegativeValue = false;
                if (y == 0)
                {
                    return null;
                }
                if (this.YSeries.LabelNegativeRed && y < 0)
                {
                    isNegativeValue = true;
                }

                return this.CreateValue(y, MultiValueDimensionType.Value2);
            }

            public virtual string CreateCategoryValue()
            {
                var formatter = this.GetLabelFormat(MultiValueDimensionType.Value1);
                var helper = new CategoryLabelCreator(formatter);
                return helper.CreateCategoryValue(this.YSeries.TreeData, this.DataPointIndex);
            }

            /// <summary>
            /// Reads visibility straight from the series on every call rather than from the
            /// properties copied in the constructor. Order is series name, category, value.
            /// </summary>
            public override string CreateFromParameter(out bool isNegativeValue)
            {
                string text = string.Empty;
                var values = new List<string>();
                isNegativeValue = false;

                if (this.YSeries.LabelContainsSeriesName)
                {
                    values.Add(this.CreateSeriesName());
                }

                if (this.YSeries.LabelContainsCategoryName)
                {
                    values.Add(this.CreateCategoryValue());
                }

                if (this.YSeries.LabelContainsValue)
                {
                    var value = this.CreateValue(out isNegativeValue);
                    if (!string.IsNullOrEmpty(value))
                    {
                        values.Add(value);
                    }
                }

                return this.SeriesFormattedText(values);
            }
        }

        /// <summary>
        /// Formats label values with a label formatter or a number format.
        /// </summary>
        internal class DefaultLabelFormatter
        {
            /// <summary>
            /// The parameterless form has no formatter and no number format, so NeedsFormatting
            /// returns false and values go to ChartHelpers with a null format.
            /// </summary>
            public DefaultLabelFormatter()
            {
            }

            public DefaultLabelFormatter(ILabelFormatter formatter, string numberFormat)
            {
                this.Formatter = formatter;
                this.NumberFormat = numberFormat;
            }

            public ILabelFormatter Formatter
            {
                get;
                set;
            }

            public string NumberFormat
            {
                get;
                set;
            }

            /// <summary>
            /// Integer overload used for the 1-based category numbers; it has no finite-value
            /// check, and an assigned formatter still takes priority over the number format.
            /// </summary>
            public string Format(int value)
            {
                if (this.Formatter != null)
                {
                    return this.Formatter.Format(value);
                }

                return ChartHelpers.FormatIntegerSafe(value, this.NumberFormat);
            }

            /// <summary>
            /// NaN and other values that fail IsFiniteValue format as an empty string. An assigned
            /// formatter takes priority over NumberFormat.
            /// </summary>
            public string Format(double value)
            {
                if (!ChartHelpers.IsFiniteValue(value))
                {
                    return string.Empty;
                }

                if (this.Formatter != null)
                {
                    return this.Formatter.Format(value);
                }

                return ChartHelpers.FormatNumberSafe(value, this.NumberFormat);
            }

            /// <summary>
            /// True when a formatter or a non-empty number format is present; CategoryLabelCreator
            /// uses it to decide whether date-convertible categories become formatted numbers.
            /// </summary>
            internal bool NeedsFormatting()
            {
                return this.Formatter != null || !string.IsNullOrEmpty(this.NumberFormat);
            }
        }
    }
}
