/*
 * Builds the 3D axis scales for a Y plot area and draws its side and bottom walls with stripes and
 * grid lines. CreateWallProjections makes one PlotContext2 per Y axis. Each context shares one X
 * scale from BuildAxisScale and one depth scale from ComputeIndexScale, and gets its own value
 * scale from ComputeValueScale, which scans the series bound to that axis. DrawSideWall and
 * DrawBottomWall take that context array, draw a filled box, then stripes, minor grids, major
 * grids and finally the border. In pick mode the walls are drawn only as boxes in the pick color.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Subclass of Renderer that renders the chart in 3D.
	/// </summary>
    public partial class Chart3DRenderer : ChartRenderer
    {

        #region Grafx-like functions

        #region Callbacks

        /// <summary>
        /// Finds the data range of one value axis over every series in the area, then runs it
        /// through the ChartHelpers adjustments to get the final minimum, maximum and unit spacing.
        /// From those it fills a new AxisScale2 with the range, direction, log settings, the major,
        /// minor and label tick lists, and the axis-position override. Auto settings take their
        /// values from the data; fixed settings keep the axis properties.
        /// </summary>
        internal AxisScale2 ComputeValueScale(YPlotArea area, ValueAxis axis)
        {
            AxisScale2 grafx = new AxisScale2();
            // Auto bounds start from the opposite extreme, so the first finite value pulls them in
            // through Math.Min and Math.Max. If no series adds a value, min stays double.MaxValue
            // and max stays double.MinValue when they reach AdjustAxisMinimum.
            double min = axis.AutoMinimum ? double.MaxValue : axis.Minimum;
            double max = axis.AutoMaximum ? double.MinValue : axis.Maximum;
            // Auto units start at 1 only as a placeholder. When the matching Auto flag is set,
            // ComputeMajorUnit, ComputeMinorUnit and GetFixedUnit replace it further down.
            double units = axis.AutoMajorUnit ? 1 : axis.MajorUnit;
            double munits = axis.AutoMinorUnit ? 1 : axis.MinorUnit;
            double lunits = axis.AutoLabelUnit ? 1 : axis.LabelUnit;
            bool log = axis.Logarithmic;
            double logb = axis.LogarithmicBase;

            // Only series whose YAxisId matches this axis count. The scan is skipped when both
            // bounds are fixed, because then the data cannot change min or max.
            foreach (YSeries series in area.Series)
            {
                if (series.YAxisId == axis.AxisId && (axis.AutoMinimum || axis.AutoMaximum))
                {
                    // Plain bars add every finite value. NaN or infinite entries are dropped by
                    // IsFiniteValue, so they never widen the range.
                    if (series is BarSeries)
                    {
                        BarSeries serie = (BarSeries)series;
                        for (int i = 0; i < serie.Count; i++)
                        {
                            double value = serie.Values[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (axis.AutoMinimum)
                                {
                                    min = Math.Min(min, value);
                                }
                                if (axis.AutoMaximum)
                                {
                                    max = Math.Max(max, value);
                                }
                            }
                        }
                        // A fixed origin is added to the range, so the baseline the bars grow from
                        // stays inside the axis even when every value lies on one side of it. An
                        // automatic origin adds nothing here.
                        if (!serie.AutoOrigin)
                        {
                            double value = serie.Origin;
                            if (axis.AutoMinimum)
                            {
                                min = Math.Min(min, value);
                            }
                            if (axis.AutoMaximum)
                            {
                                max = Math.Max(max, value);
                            }
                        }
                    }
                    else if (series is ClusteredBarSeries)
                    {
                        // A clustered group adds the finite values of all its member bar series,
                        // whether or not they are visible, then its own fixed origin as for a
                        // single bar series.
                        ClusteredBarSeries serie = (ClusteredBarSeries)series;
                        for (int index = 0; index < serie.Series.Count; index++)
                        {
                            BarSeries s = serie.Series[index];
                            for (int i = 0; i < s.Count; i++)
                            {
                                double value = s.Values[i];
                                if (ChartHelpers.IsFiniteValue(value))
                                {
                                    if (axis.AutoMinimum)
                                    {
                                        min = Math.Min(min, value);
                                    }
                                    if (axis.AutoMaximum)
                                    {
                                        max = Math.Max(max, value);
                                    }
                                }
                            }
                        }
                        // The origin is taken from the cluster itself, not from its members.
                        if (!serie.AutoOrigin)
                        {
                            double value = serie.Origin;
                            if (axis.AutoMinimum)
                            {
                                min = Math.Min(min, value);
                            }
                            if (axis.AutoMaximum)
                            {
                                max = Math.Max(max, value);
                            }
                        }
                    }
                    else if (series is StackedBarSeries)
                    {
                        // Stacked bars use the stacked end of each segment, not the raw values.
                        // Positive and negative values stack separately, and in percent mode each
                        // end is divided by that index's total span. Only visible members take
                        // part in either pass.
                        StackedBarSeries serie = (StackedBarSeries)series;
                        bool percent = serie.Percent;
                        // These arrays are per index: extra1 and extra2 hold the negative and
                        // positive totals, and extra3 and extra4 hold the running negative and
                        // positive stacks of the second pass.
                        double[] extra1 = new double[serie.Count];
                        double[] extra2 = new double[serie.Count];
                        double[] extra3 = new double[serie.Count];
                        double[] extra4 = new double[serie.Count];
                        // The first pass only collects the totals, which the percent division in
                        // the second pass needs before any segment end can be computed.
                        for (int index = 0; index < serie.Series.Count; index++)
                        {
                            BarSeries s = serie.Series[index];
                            if (GetSeriesVisible(s))
                            {
                                for (int i = 0; i < s.Count; i++)
                                {
                                    double value = s.Values[i];
                                    if (ChartHelpers.IsFiniteValue(value))
                                    {
                                        if (value < 0)
                                        {
                                            extra1[i] += value;
                                        }
                                        else
                                        {
                                            extra2[i] += value;
                                        }
                                    }
                                }
                            }
                        }
                        // The second pass walks the members in the same order and adds each
                        // segment's end to the range before adding the value to its running stack.
                        for (int index = 0; index < serie.Series.Count; index++)
                        {
                            BarSeries s = serie.Series[index];
                            if (GetSeriesVisible(s))
                            {
                                for (int i = 0; i < s.Count; i++)
                                {
                                    double value = s.Values[i];
                                    if (ChartHelpers.IsFiniteValue(value))
                                    {
                                        if (value < 0)
                                        {
                                            // value2 is positive total minus negative total, which
                                            // is the sum of absolute values at this index. A zero
                                            // span leaves percent values undivided, so a column of
                                            // zeros causes no division by zero.
                                            double value2 = (extra2[i] - extra1[i]);
                                            // Example at one index with members 3, -2, 5 in
                                            // percent mode: the span is 8 - (-2) = 10. The ends
                                            // are 3/10 = 0.3, then -2/10 = -0.2 on the negative
                                            // stack, then (5+3)/10 = 0.8, so the range takes in
                                            // -0.2 to 0.8.
                                            double value3 = (percent && value2 != 0) ? ((value + extra3[i]) / value2) : (value + extra3[i]);
                                            if (axis.AutoMinimum)
                                            {
                                                min = Math.Min(min, value3);
                                            }
                                            if (axis.AutoMaximum)
                                            {
                                                max = Math.Max(max, value3);
                                            }
                                            // The running stack grows only after the end is
                                            // measured, so each segment's end includes itself and
                                            // the segments below it.
                                            extra3[i] += value;
                                        }
                                        else
                                        {
                                            double value2 = (extra2[i] - extra1[i]);
                                            double value3 = (percent && value2 != 0) ? ((value + extra4[i]) / value2) : (value + extra4[i]);
                                            if (axis.AutoMinimum)
                                            {
                                                min = Math.Min(min, value3);
                                            }
                                            if (axis.AutoMaximum)
                                            {
                                                max = Math.Max(max, value3);
                                            }
                                            extra4[i] += value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (series is PointSeries)
                    {
                        // Points add each finite value as is.
                        PointSeries serie = (PointSeries)series;
                        for (int i = 0; i < serie.Count; i++)
                        {
                            double value = serie.Values[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (axis.AutoMinimum)
                                {
                                    min = Math.Min(min, value);
                                }
                                if (axis.AutoMaximum)
                                {
                                    max = Math.Max(max, value);
                                }
                            }
                        }
                    }
                    else if (series is StackedPointSeries)
                    {
                        // Stacked points use one signed running sum per index, unlike stacked
                        // bars. In percent mode each end is divided by the sum of absolute values
                        // at that index.
                        StackedPointSeries serie = (StackedPointSeries)series;
                        bool percent = serie.Percent;
                        double[] extra1 = new double[serie.Count];
                        double[] extra2 = new double[serie.Count];
                        for (int index = 0; index < serie.Series.Count; index++)
                        {
                            PointSeries s = serie.Series[index];
                            if (GetSeriesVisible(s))
                            {
                                for (int i = 0; i < s.Count; i++)
                                {
                                    double value = s.Values[i];
                                    if (ChartHelpers.IsFiniteValue(value))
                                    {
                                        // Absolute values make the divisor the full height of the
                                        // column, whatever the signs.
                                        extra1[i] += Math.Abs(value);
                                    }
                                }
                            }
                        }
                        for (int index = 0; index < serie.Series.Count; index++)
                        {
                            PointSeries s = serie.Series[index];
                            if (GetSeriesVisible(s))
                            {
                                for (int i = 0; i < s.Count; i++)
                                {
                                    double value = s.Values[i];
                                    if (ChartHelpers.IsFiniteValue(value))
                                    {
                                        // Example with members 2, -1, 4 in percent mode: the
                                        // divisor is 2+1+4 = 7. The ends are 2/7, then (-1+2)/7 =
                                        // 1/7, then (4+1)/7 = 5/7. A zero divisor leaves the plain
                                        // running sum.
                                        double value3 = (percent && extra1[i] != 0) ? ((value + extra2[i]) / extra1[i]) : (value + extra2[i]);
                                        if (axis.AutoMinimum)
                                        {
                                            min = Math.Min(min, value3);
                                        }
                                        if (axis.AutoMaximum)
                                        {
                                            max = Math.Max(max, value3);
                                        }
                                        extra2[i] += value;
                                    }
                                }
                            }
                        }
                    }
                    else if (series is LineSeries)
                    {
                        LineSeries serie = (LineSeries)series;
                        bool bSmoothedLine = serie.SmoothedLine;
                        // Spline segments are built only for smoothed lines. The curve between two
                        // points can overshoot both of them, so samples of it must also widen the
                        // range.
                        ChartHelpers.SplineSegment[] vects = bSmoothedLine ? ChartHelpers.BuildSplineSegments(serie.Values) : null;
                        for (int i = 0; i < serie.Count; i++)
                        {
                            double value = serie.Values[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (axis.AutoMinimum)
                                {
                                    min = Math.Min(min, value);
                                }
                                if (axis.AutoMaximum)
                                {
                                    max = Math.Max(max, value);
                                }
                                // Segment i-1 joins point i-1 to point i. It is sampled only once
                                // point i is reached, and only if the builder made a segment
                                // there.
                                if (bSmoothedLine && i > 0)
                                {
                                    if (vects[i - 1] != null)
                                    {
                                        for (int index = 0; index < 7; index++)
                                        {
                                            // Seven samples lie inside each segment at steps of
                                            // 1/8. For i = 3 they are at 2.125, 2.25 and so on up
                                            // to 2.875. The end points themselves are already
                                            // counted as raw values.
                                            double value3 = vects[i - 1].Evaluate(i - 1 + (index + 1) / 8.0);
                                            if (ChartHelpers.IsFiniteValue(value3))
                                            {
                                                if (axis.AutoMinimum)
                                                {
                                                    min = Math.Min(min, value3);
                                                }
                                                if (axis.AutoMaximum)
                                                {
                                                    max = Math.Max(max, value3);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (series is StackedLineSeries)
                    {
                        StackedLineSeries serie = (StackedLineSeries)series;
                        bool percent = serie.Percent;
                        double[] extra1 = new double[serie.Count];
                        double[] extra2 = new double[serie.Count];
                        for (int index = 0; index < serie.Series.Count; index++)
                        {
                            LineSeries s = serie.Series[index];
                            if (GetSeriesVisible(s))
                            {
                                for (int i = 0; i < s.Count; i++)
                                {
                                    double value = s.Values[i];
                                    if (ChartHelpers.IsFiniteValue(value))
                                    {
                                        extra1[i] += Math.Abs(value);
                                    }
                                }
                            }
                        }
                        for (int index = 0; index < serie.Series.Count; index++)
                        {
                            LineSeries s = serie.Series[index];
                            if (GetSeriesVisible(s))
                            {
                                for (int i = 0; i < s.Count; i++)
                                {
                                    double value = s.Values[i];
                                    if (ChartHelpers.IsFiniteValue(value))
                                    {
                                        double value3 = (percent && extra1[i] != 0) ? ((value + extra2[i]) / extra1[i]) : (value + extra2[i]);
                                        if (axis.AutoMinimum)
                                        {
                                            min = Math.Min(min, value3);
                                        }
                                        if (axis.AutoMaximum)
                                        {
                                            max = Math.Max(max, value3);
                                        }
                                        extra2[i] += value;
                                    }
                                }
                            }
                        }
                    }
                    else if (series is AreaSeries)
                    {
                        // Area series take raw values and smoothed-curve samples as lines do, then
                        // a fixed origin as bars do.
                        AreaSeries serie = (AreaSeries)series;
                        bool bSmoothedLine = serie.SmoothedLine;
                        ChartHelpers.SplineSegment[] vects = bSmoothedLine ? ChartHelpers.BuildSplineSegments(serie.Values) : null;
                        for (int i = 0; i < serie.Count; i++)
                        {
                            double value = serie.Values[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (axis.AutoMinimum)
                                {
                                    min = Math.Min(min, value);
                                }
                                if (axis.AutoMaximum)
                                {
                                    max = Math.Max(max, value);
                                }
                                if (bSmoothedLine && i > 0)
                                {
                                    if (vects[i - 1] != null)
                                    {
                                        for (int index = 0; index < 7; index++)
                                        {
                                            double value3 = vects[i - 1].Evaluate(i - 1 + (index + 1) / 8.0);
                                            if (ChartHelpers.IsFiniteValue(value3))
                                            {
                                                if (axis.AutoMinimum)
                                                {
                                                    min = Math.Min(min, value3);
                                                }
                                                if (axis.AutoMaximum)
                                                {
                                                    max = Math.Max(max, value3);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // A fixed origin keeps the area's baseline inside the axis range.
                        if (!serie.AutoOrigin)
                        {
                            double value = serie.Origin;
                            if (axis.AutoMinimum)
                            {
                                min = Math.Min(min, value);
                            }
                            if (axis.AutoMaximum)
                            {
                                max = Math.Max(max, value);
                            }
                        }
                    }
                    else if (series is StackedAreaSeries)
                    {
                        // Stacked areas stack in the same way as stacked points, with one signed
                        // running sum and an absolute-value total for percent mode.
                        StackedAreaSeries serie = (StackedAreaSeries)series;
                        bool percent = serie.Percent;
                        double[] extra1 = new double[serie.Count];
                        double[] extra2 = new double[serie.Count];
                        for (int index = 0; index < serie.Series.Count; index++)
                        {
                            AreaSeries s = serie.Series[index];
                            if (GetSeriesVisible(s))
                            {
                                for (int i = 0; i < s.Count; i++)
                                {
                                    double value = s.Values[i];
                                    if (ChartHelpers.IsFiniteValue(value))
                                    {
                                        extra1[i] += Math.Abs(value);
                                    }
                                }
                            }
                        }
                        for (int index = 0; index < serie.Series.Count; index++)
                        {
                            AreaSeries s = serie.Series[index];
                            if (GetSeriesVisible(s))
                            {
                                for (int i = 0; i < s.Count; i++)
                                {
                                    double value = s.Values[i];
                                    if (ChartHelpers.IsFiniteValue(value))
                                    {
                                        double value3 = (percent && extra1[i] != 0) ? ((value + extra2[i]) / extra1[i]) : (value + extra2[i]);
                                        if (axis.AutoMinimum)
                                        {
                                            min = Math.Min(min, value3);
                                        }
                                        if (axis.AutoMaximum)
                                        {
                                            max = Math.Max(max, value3);
                                        }
                                        extra2[i] += value;
                                    }
                                }
                            }
                        }
                    }
                    else if (series is HighLowCloseSeries)
                    {
                        // A high-low-close entry counts only if all three values are finite. If
                        // one is missing, the other two are skipped as well.
                        HighLowCloseSeries serie = (HighLowCloseSeries)series;
                        for (int i = 0; i < serie.Count; i++)
                        {
                            double valueHigh = serie.HighValues[i];
                            double valueLow = serie.LowValues[i];
                            double valueClose = serie.CloseValues[i];
                            if (ChartHelpers.IsFiniteValue(valueHigh) && ChartHelpers.IsFiniteValue(valueLow) && ChartHelpers.IsFiniteValue(valueClose))
                            {
                                if (axis.AutoMinimum)
                                {
                                    min = Math.Min(min, valueHigh);
                                    min = Math.Min(min, valueLow);
                                    min = Math.Min(min, valueClose);
                                }
                                if (axis.AutoMaximum)
                                {
                                    max = Math.Max(max, valueHigh);
                                    max = Math.Max(max, valueLow);
                                    max = Math.Max(max, valueClose);
                                }
                            }
                        }
                    }
                    else if (series is OpenHighLowCloseSeries)
                    {
                        // Open-high-low-close entries need all four values finite before any of
                        // them widen the range.
                        OpenHighLowCloseSeries serie = (OpenHighLowCloseSeries)series;
                        for (int i = 0; i < serie.Count; i++)
                        {
                            double valueOpen = serie.OpenValues[i];
                            double valueHigh = serie.HighValues[i];
                            double valueLow = serie.LowValues[i];
                            double valueClose = serie.CloseValues[i];
                            if (ChartHelpers.IsFiniteValue(valueOpen) && ChartHelpers.IsFiniteValue(valueHigh) && ChartHelpers.IsFiniteValue(valueLow) && ChartHelpers.IsFiniteValue(valueClose))
                            {
                                if (axis.AutoMinimum)
                                {
                                    min = Math.Min(min, valueOpen);
                                    min = Math.Min(min, valueHigh);
                                    min = Math.Min(min, valueLow);
                                    min = Math.Min(min, valueClose);
                                }
                                if (axis.AutoMaximum)
                                {
                                    max = Math.Max(max, valueOpen);
                                    max = Math.Max(max, valueHigh);
                                    max = Math.Max(max, valueLow);
                                    max = Math.Max(max, valueClose);
                                }
                            }
                        }
                    }
                    else if (series is CandlestickSeries)
                    {
                        // Candlesticks are scanned the same way as open-high-low-close entries:
                        // four finite values or none.
                        CandlestickSeries serie = (CandlestickSeries)series;
                        for (int i = 0; i < serie.Count; i++)
                        {
                            double valueOpen = serie.OpenValues[i];
                            double valueHigh = serie.HighValues[i];
                            double valueLow = serie.LowValues[i];
                            double valueClose = serie.CloseValues[i];
                            if (ChartHelpers.IsFiniteValue(valueOpen) && ChartHelpers.IsFiniteValue(valueHigh) && ChartHelpers.IsFiniteValue(valueLow) && ChartHelpers.IsFiniteValue(valueClose))
                            {
                                if (axis.AutoMinimum)
                                {
                                    min = Math.Min(min, valueOpen);
                                    min = Math.Min(min, valueHigh);
                                    min = Math.Min(min, valueLow);
                                    min = Math.Min(min, valueClose);
                                }
                                if (axis.AutoMaximum)
                                {
                                    max = Math.Max(max, valueOpen);
                                    max = Math.Max(max, valueHigh);
                                    max = Math.Max(max, valueLow);
                                    max = Math.Max(max, valueClose);
                                }
                            }
                        }
                    }
                    else if (series is HighLowBarSeries)
                    {
                        // High-low bars need both values finite. Both go into min and max, because
                        // the code does not rely on the high being above the low.
                        HighLowBarSeries serie = (HighLowBarSeries)series;
                        for (int i = 0; i < serie.Count; i++)
                        {
                            double valueHigh = serie.HighValues[i];
                            double valueLow = serie.LowValues[i];
                            if (ChartHelpers.IsFiniteValue(valueHigh) && ChartHelpers.IsFiniteValue(valueLow))
                            {
                                if (axis.AutoMinimum)
                                {
                                    min = Math.Min(min, valueHigh);
                                    min = Math.Min(min, valueLow);
                                }
                                if (axis.AutoMaximum)
                                {
                                    max = Math.Max(max, valueHigh);
                                    max = Math.Max(max, valueLow);
                                }
                            }
                        }
                    }
                    else if (series is HighLowAreaSeries)
                    {
                        // High-low areas use the same both-or-none rule as high-low bars.
                        HighLowAreaSeries serie = (HighLowAreaSeries)series;
                        for (int i = 0; i < serie.Count; i++)
                        {
                            double valueHigh = serie.HighValues[i];
                            double valueLow = serie.LowValues[i];
                            if (ChartHelpers.IsFiniteValue(valueHigh) && ChartHelpers.IsFiniteValue(valueLow))
                            {
                                if (axis.AutoMinimum)
                                {
                                    min = Math.Min(min, valueHigh);
                                    min = Math.Min(min, valueLow);
                                }
                                if (axis.AutoMaximum)
                                {
                                    max = Math.Max(max, valueHigh);
                                    max = Math.Max(max, valueLow);
                                }
                            }
                        }
                    }
                }
            }

            // The order matters because each step feeds the next. The raw data range is adjusted
            // first, then the unit values are clamped against the log settings. Only after that
            // are the auto bounds and units worked out from the adjusted range.
            min = ChartHelpers.AdjustAxisMinimum(min, max, log, logb, axis.AutoMinimum, axis.AutoMaximum);
            max = ChartHelpers.AdjustAxisMaximum(min, max, log, logb);
            units = ChartHelpers.ClampToMinimum(units, log, logb);
            munits = ChartHelpers.ClampToMinimumForBar(munits, log, logb);
            lunits = ChartHelpers.ClampToMinimumForLine(lunits, log, logb);
            // Fixed bounds are never passed to AdjustLowerBound or AdjustUpperBound, so an axis
            // Minimum or Maximum set by the user reaches the scale as given, apart from the two
            // adjustments above.
            if (axis.AutoMinimum)
            {
                min = ChartHelpers.AdjustLowerBound(min, max, log, logb);
            }
            if (axis.AutoMaximum)
            {
                max = ChartHelpers.AdjustUpperBound(min, max, log, logb);
            }
            // The major unit is computed from the adjusted bounds. The minor and label units are
            // then derived from that major unit, so this call must come first.
            if (axis.AutoMajorUnit)
            {
                units = ChartHelpers.ComputeMajorUnit(min, max, axis.AutoMinorUnit, munits, log, logb);
            }
            if (axis.AutoMinorUnit)
            {
                munits = ChartHelpers.ComputeMinorUnit(min, max, units, log);
            }
            if (axis.AutoLabelUnit)
            {
                lunits = ChartHelpers.GetFixedUnit(min, max, units);
            }
            // Auto bounds are rounded to the major unit last, after it is known. This keeps the
            // first and last major ticks on the axis ends.
            if (axis.AutoMinimum)
            {
                min = ChartHelpers.FloorToInterval(min, max, units, log, logb);
            }
            if (axis.AutoMaximum)
            {
                max = ChartHelpers.CeilToInterval(min, max, units, log, logb);
            }

            // Inverted follows axis.Reverse directly here, while the index scale below uses the
            // opposite value.
            grafx.Minimum = min;
            grafx.Maximum = max;
            grafx.Inverted = axis.Reverse;
            grafx.Logarithmic = log;
            grafx.LogBase = logb;
            // The three tick lists are all made from the final min and max, with the major, minor
            // and label units respectively, and the log base when the axis is logarithmic.
            grafx.MajorValues = ChartHelpers.GetLogTickValues(min, max, units, log, logb);
            grafx.MinorValues = ChartHelpers.GetLogSubTickValues(min, max, munits, log, logb);
            grafx.CustomValues = ChartHelpers.GetLogTickValuesRounded(min, max, lunits, log, logb);
            // The override is always cleared first. It is set again only when IsXAxisInside is
            // true, from a position that ResolveAxisPosition works out from the final range and
            // the scale's current Position.
            if (IsXAxisInside(area))
            {
                grafx.ClearOverride();
                grafx.SetOverride(ResolveAxisPosition(area, min, max, grafx.Position));
            }
            else
            {
                grafx.ClearOverride();
            }

            return grafx;
        }

        /// <summary>
        /// Builds the scale for the depth (index) axis. Each series of the area is one step along
        /// it, and the major unit is whole-numbered. Auto settings are computed; fixed ones are
        /// rounded up before use.
        /// </summary>
        private AxisScale ComputeIndexScale(YPlotArea area, IndexAxis axis)
        {
            AxisScale layer = new AxisScale();
            bool autoWidth = axis.AutoMinimum;
            bool autoMax = axis.AutoMaximum;
            bool autoUnit = axis.AutoMajorUnit;
            bool autoMUnit = axis.AutoMinorUnit;
            bool autoLUnit = axis.AutoLabelUnit;
            bool tickBetween = axis.TickBetween;
            // Despite its name, width holds the axis minimum. It starts at 0 when auto.
            double width = autoWidth ? 0 : axis.Minimum;
            // With four series the auto maximum is 3, so indexes 0 to 3 each get one slot.
            double max = autoMax ? area.Series.Count - 1 : axis.Maximum;
            // A fixed major unit is rounded up to a whole number, so 2.3 becomes 3.
            double units = autoUnit ? 1 : Math.Ceiling(axis.MajorUnit);
            // A fixed minor unit is rounded up to a multiple of 0.5. For example 0.7 gives
            // ceil(1.4)/2 = 1.0, and 0.3 gives ceil(0.6)/2 = 0.5.
            double mUnits = autoMUnit ? 1 : Math.Ceiling(axis.MinorUnit * 2) / 2;
            double lUnits = autoLUnit ? 1 : Math.Ceiling(axis.LabelUnit);
            // Both helpers get the tickBetween flag only if at least one bound is automatic. With
            // both bounds fixed and tickBetween on, they get false.
            width = ChartHelpers.ResolveUnsetMaximum(width, max, tickBetween && (autoWidth || autoMax));
            max = ChartHelpers.EnsureMaximumAboveMinimum(width, max, tickBetween && (autoWidth || autoMax));
            // An auto minor unit is always half the major unit, so a major unit of 1 gives minor
            // ticks every 0.5.
            if (autoMUnit)
            {
                mUnits = units / 2;
            }
            if (autoLUnit)
            {
                lUnits = ChartHelpers.GetFixedUnit(width, max, units);
            }
            // When the auto bounds are shifted by half a step, the end slots get room around them
            // if tickBetween asks for it. Fixed bounds are left exactly as given.
            if (autoWidth)
            {
                width = ChartHelpers.SubtractHalfOffset(width, tickBetween);
            }
            if (autoMax)
            {
                max = ChartHelpers.AddHalfOffset(max, tickBetween);
            }

            layer.Minimum = width;
            layer.Maximum = max;
            // The index scale is inverted when the axis is not reversed, which is the opposite of
            // the value scale's rule.
            layer.Inverted = !axis.Reverse;
            // Major and minor ticks depend on tickBetween. Label ticks are a plain linear series
            // from minimum to maximum at the label unit.
            layer.MajorValues = ChartHelpers.GetTickValues(width, max, units, tickBetween);
            layer.MinorValues = ChartHelpers.GetTickValuesWithHalfShift(width, max, mUnits, tickBetween);
            layer.LabelTickValues = ChartHelpers.GetLinearTickValues(width, max, lUnits);
            return layer;
        }

        /// <summary>
        /// Makes one drawing context per Y axis for the wall and grid code below. All contexts have
        /// the same X and depth scales and the same size, and differ only in their value scale.
        /// </summary>
        internal PlotContext2[] CreateWallProjections(Graphics g, RectangleF bounds, YPlotArea area)
        {
            // The array length equals the number of Y axes. DrawSideWall and DrawBottomWall read
            // cp[0], so an area with no Y axes would give them an empty array.
            PlotContext2[] grafxs = new PlotContext2[area.YAxes.Count];
            // Both scales are built once, and every context holds the same two objects, so any
            // change to one context's X or Z scale shows in all of them.
            AxisScale layer = BuildAxisScale(area, area.XAxis);
            AxisScale layer2 = ComputeIndexScale(area, area.ZAxis);
            for (int i = 0; i < grafxs.Length; i++)
            {
                grafxs[i] = new PlotContext2();
                grafxs[i].X = layer;
                grafxs[i].Y = ComputeValueScale(area, area.YAxes[i]);
                grafxs[i].Z = layer2;
                // Pixel size becomes points by multiplying by 72 per inch of DPI. For example a
                // 0.8 share of a 500-pixel bounds at 96 DPI gives 400 * 72 / 96 = 300.
                grafxs[i].Width = (area.Size.Width * bounds.Width) * 72 / g.DpiX;
                grafxs[i].Height = (area.Size.Height * bounds.Height) * 72 / g.DpiY;
                // Depth is the area's depth ratio times the width, but never more than half the
                // height. A width of 300, a height of 200 and a ratio of 0.5 give min(100, 150) =
                // 100.
                grafxs[i].Depth = Math.Min(grafxs[i].Height / 2, area.Depth * grafxs[i].Width);
                grafxs[i].Vertical = area.Vertical;
                grafxs[i].Bounds = bounds;
            }
            return grafxs;
        }


        #region Draw GridPlaneArea
        /// <summary>
        /// Draws the wall behind the value and depth axes as a box, then the value stripes and
        /// grids of every Y axis and the depth stripes and grids on its face. Draw order sets
        /// stacking: later items are painted over earlier ones, ending with the border.
        /// </summary>
        private void DrawSideWall(PlotContext2[] cp, YPlotArea area)
        {
            if (area.SideWall.Visible)
            {
                bool vertical = area.Vertical;
                // The result decides which end of the X range the wall stands at, and on which
                // side of that end its thickness is added.
                bool left = ChartRenderer2.IsYAxisRotationValid(area);
                // The wall's thickness lies outside the plot. At end 0 it reaches from
                // SideWall.Width before the edge up to the edge; at end 1 it reaches from the edge
                // to SideWall.Width past it.
                float x = cp[0].ToDisplayX(left ? 0 : 1, false) - (left ? area.SideWall.Width : 0);
                float x2 = cp[0].ToDisplayX(left ? 0 : 1, false) + (left ? 0 : area.SideWall.Width);
                // The box spans the whole value range, from the position for 0 to the one for 1
                // through ToPixels, and the whole depth through ToDisplayY.
                float y = cp[0].ToPixels(0, false);
                float y2 = cp[0].ToPixels(1, false);
                float z = cp[0].ToDisplayY(0, false);
                float z2 = cp[0].ToDisplayY(1, false);
                // In pick mode only a box in the color for the current pick counter is drawn, and
                // the method returns, so no stripes, grids or border are drawn over the pick
                // color.
                if (pickMode)
                {
                    Color color = GetPickColor(pickCounter);
                    if (vertical)
                    {
                        ChartRenderer2.DrawFilledBox(x, y, z, x2, y2, z2, new SolidFill(color));
                    }
                    else
                    {
                        // In a horizontal area the first two coordinates are swapped, so the same
                        // wall is laid out along the other screen direction.
                        ChartRenderer2.DrawFilledBox(y, x, z, y2, x2, z2, new SolidFill(color));
                    }
                    return;
                }
                else
                {
                    // The same fill draws either orientation. Only the order of the coordinates
                    // changes.
                    Fill f = styles.ResolveWallFill(area.SideWall);
                    if (vertical)
                    {
                        ChartRenderer2.DrawFilledBox(x, y, z, x2, y2, z2, f);
                    }
                    else
                    {
                        ChartRenderer2.DrawFilledBox(y, x, z, y2, x2, z2, f);
                    }
                }
                Line l;
                // Every Y axis draws its stripes with its own context, because each has its own
                // value scale. Depth stripes are drawn once, from cp[0].
                for (int i = 0; i < area.YAxes.Count; i++)
                {
                    DrawValueStripes(cp[i], area, area.YAxes[i], i);
                }
                DrawIndexStripes(cp[0], area, area.ZAxis);
                // Minor grids come after all stripes, so stripes never cover grid lines.
                for (int i = 0; i < area.YAxes.Count; i++)
                {
                    DrawValueMinorGrid(cp[i], area, area.YAxes[i]);
                }
                DrawIndexMinorGrid(cp[0], area, area.ZAxis);
                // Major grids come after minor grids, so they are painted over them where the two
                // meet.
                for (int i = 0; i < area.YAxes.Count; i++)
                {
                    DrawValueMajorGrid(cp[i], area, area.YAxes[i]);
                }
                DrawIndexMajorGrid(cp[0], area, area.ZAxis);
                // The border is drawn last, over the wall, its stripes and its grids.
                l = styles.ResolveWallBorder(area.SideWall);
                if (vertical)
                {
                    ChartRenderer2.DrawBoxOutline(x, y, z, x2, y2, z2, l);
                }
                else
                {
                    ChartRenderer2.DrawBoxOutline(y, x, z, y2, x2, z2, l);
                }
            }
        }
        /// <summary>
        /// Paints each stripe of a value axis as a flat band on the side-wall plane, reaching from
        /// the value From to the value To and over the full depth.
        /// </summary>
        private void DrawValueStripes(PlotContext2 cp, YPlotArea area, ValueAxis axis, int target)
        {
            bool vertical = area.Vertical;
            bool left = ChartRenderer2.IsYAxisRotationValid(area);
            // The same x is passed as both ends of the box, so the box has no thickness and gives
            // one face lying in the wall plane.
            float x = cp.ToDisplayX(left ? 0 : 1, false);
            float y = cp.ToDisplayY(0, false);
            float y2 = cp.ToDisplayY(1, false);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;
                // Each stripe bound goes through cp.ClampY before ToPixels, so a bound outside the
                // axis range is converted from whatever ClampY returns.
                float fy = cp.ToPixels(cp.ClampY(from));
                float ty = cp.ToPixels(cp.ClampY(to));
                Fill f = styles.ResolveStripeFill(stripe);
                // ApplyDoubleStep is called before each band with this axis's place among the Y
                // axes and the stripe's place among the stripes. SetFourStepOffset follows each
                // band, so each pair of calls brackets one stripe.
                ApplyDoubleStep(target, area.YAxes.Count, i, axis.Stripes.Count);
                if (vertical)
                {
                    // Box corners are given as (x, value, depth) in a vertical area and as (value,
                    // x, depth) in a horizontal one, the same swap the wall uses.
                    ChartRenderer2.FillBoxFacesAlongXRear(x, fy, y, x, ty, y2, f);
                }
                else
                {
                    ChartRenderer2.FillBoxFacesAlongYRear(fy, x, y, ty, x, y2, f);
                }
                // Called after every stripe, including the last one.
                SetFourStepOffset();
            }
        }
        /// <summary>
        /// Paints depth-axis stripes on the side wall. Each band covers the full value range,
        /// between the clamped depth positions From and To.
        /// </summary>
        private void DrawIndexStripes(PlotContext2 cp, YPlotArea area, IndexAxis axis)
        {
            bool vertical = area.Vertical;
            bool left = ChartRenderer2.IsYAxisRotationValid(area);
            float x = cp.ToDisplayX(left ? 0 : 1, false);
            float y = cp.ToPixels(0, false);
            float y2 = cp.ToPixels(1, false);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;
                // Depth bounds go through cp.ClampZ and are turned into positions with ToDisplayY.
                float fz = cp.ToDisplayY(cp.ClampZ(from));
                float tz = cp.ToDisplayY(cp.ClampZ(to));
                Fill f = styles.ResolveStripeFill(stripe);
                // Only one pass of depth stripes is drawn, so the position arguments are fixed at
                // 0 of 1. The stripe index and count still vary.
                ApplySingleStep(0, 1, i, axis.Stripes.Count);
                if (vertical)
                {
                    ChartRenderer2.FillBoxFacesAlongXRear(x, y, fz, x, y2, tz, f);
                }
                else
                {
                    ChartRenderer2.FillBoxFacesAlongYRear(y, x, fz, y2, x, tz, f);
                }
                SetFourStepOffset();
            }
        }
        /// <summary>
        /// Draws one line per minor value tick across the full depth of the side wall, when the
        /// axis shows minor grid lines.
        /// </summary>
        private void DrawValueMinorGrid(PlotContext2 cp, YPlotArea area, ValueAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line l = styles.ResolveValueAxisMinorGridLine(axis);

                bool vertical = area.Vertical;
                bool left = ChartRenderer2.IsYAxisRotationValid(area);
                float x = cp.ToDisplayX(left ? 0 : 1, false);
                float y = cp.ToDisplayY(0, false);
                float y2 = cp.ToDisplayY(1, false);
                // The tick values come from the context's YMinorValues, which are taken from this
                // axis's own scale.
                foreach (double d in cp.YMinorValues)
                {
                    float z = cp.ToPixels(d);
                    if (vertical)
                    {
                        ChartRenderer2.DrawLine3D(x, z, y, x, z, y2, l);
                    }
                    else
                    {
                        ChartRenderer2.DrawLine3D(z, x, y, z, x, y2, l);
                    }
                }
            }
        }
        /// <summary>
        /// Draws one line per minor depth tick on the side wall, across the full value range and at
        /// a fixed depth.
        /// </summary>
        private void DrawIndexMinorGrid(PlotContext2 cp, YPlotArea area, IndexAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line l = styles.ResolveIndexAxisMinorGridLine(axis);

                bool vertical = area.Vertical;
                bool left = ChartRenderer2.IsYAxisRotationValid(area);
                float x = cp.ToDisplayX(left ? 0 : 1, false);
                float y = cp.ToPixels(0, false);
                float y2 = cp.ToPixels(1, false);
                // The depth ticks come from ZMinorValues, which every context has in common, so
                // cp[0] is enough.
                foreach (double d in cp.ZMinorValues)
                {
                    float z = cp.ToDisplayY(d);
                    if (vertical)
                    {
                        ChartRenderer2.DrawLine3D(x, y, z, x, y2, z, l);
                    }
                    else
                    {
                        ChartRenderer2.DrawLine3D(y, x, z, y2, x, z, l);
                    }
                }
            }
        }
        /// <summary>
        /// Draws the major value grid on the side wall. Each line runs across the full depth at one
        /// value position.
        /// </summary>
        private void DrawValueMajorGrid(PlotContext2 cp, YPlotArea area, ValueAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line l = styles.ResolveValueAxisMajorGridLine(axis);

                bool vertical = area.Vertical;
                bool left = ChartRenderer2.IsYAxisRotationValid(area);
                float x = cp.ToDisplayX(left ? 0 : 1, false);
                float y = cp.ToDisplayY(0, false);
                float y2 = cp.ToDisplayY(1, false);
                // The major positions come from cp.Maximums, which is the collection this method
                // reads for major value ticks.
                foreach (double d in cp.Maximums)
                {
                    float z = cp.ToPixels(d);
                    if (vertical)
                    {
                        ChartRenderer2.DrawLine3D(x, z, y, x, z, y2, l);
                    }
                    else
                    {
                        ChartRenderer2.DrawLine3D(z, x, y, z, x, y2, l);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the major depth grid on the side wall. Each line runs across the value range at
        /// one depth.
        /// </summary>
        private void DrawIndexMajorGrid(PlotContext2 cp, YPlotArea area, IndexAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line l = styles.ResolveIndexAxisMajorGridLine(axis);

                bool vertical = area.Vertical;
                bool left = ChartRenderer2.IsYAxisRotationValid(area);
                float x = cp.ToDisplayX(left ? 0 : 1, false);
                float y = cp.ToPixels(0, false);
                float y2 = cp.ToPixels(1, false);
                // The positions come from ZMajorValues of the context passed in, which is cp[0].
                foreach (double d in cp.ZMajorValues)
                {
                    float z = cp.ToDisplayY(d);
                    if (vertical)
                    {
                        ChartRenderer2.DrawLine3D(x, y, z, x, y2, z, l);
                    }
                    else
                    {
                        ChartRenderer2.DrawLine3D(y, x, z, y2, x, z, l);
                    }
                }
            }
        }
        #endregion

        #region Draw Base

        /// <summary>
        /// Draws the floor under the plot as a box over the full X range and full depth, then the X
        /// and depth stripes and grids, then its border. Everything here uses cp[0], because the
        /// floor does not depend on any value axis.
        /// </summary>
        private void DrawBottomWall(PlotContext2[] cp, YPlotArea area)
        {
            if (area.BottomWall.Visible)
            {
                bool vertical = area.Vertical;
                // The rotation check decides which end of the value range the floor lies at, and
                // on which side of that end its thickness goes.
                bool top = ChartRenderer2.IsYRotationValid(area);
                float x = cp[0].ToDisplayX(0, false);
                float x2 = cp[0].ToDisplayX(1, false);
                // The floor's thickness lies outside the plot. At value end 0 it reaches from
                // BottomWall.Width below the edge up to the edge; at end 1 it reaches from the
                // edge outward by the same width.
                float y = cp[0].ToPixels(top ? 0 : 1, false) - (top ? area.BottomWall.Width : 0);
                float y2 = cp[0].ToPixels(top ? 0 : 1, false) + (top ? 0 : area.BottomWall.Width);
                float z = cp[0].ToDisplayY(0, false);
                float z2 = cp[0].ToDisplayY(1, false);
                // Pick mode again draws only the solid pick-color box and returns before any
                // stripes, grids or border.
                if (pickMode)
                {
                    Color color = GetPickColor(pickCounter);
                    if (vertical)
                    {
                        ChartRenderer2.DrawFilledBox(x, y, z, x2, y2, z2, new SolidFill(color));
                    }
                    else
                    {
                        ChartRenderer2.DrawFilledBox(y, x, z, y2, x2, z2, new SolidFill(color));
                    }
                    return;
                }
                else
                {
                    Fill f = styles.ResolveWallFill(area.BottomWall);
                    if (vertical)
                    {
                        ChartRenderer2.DrawFilledBox(x, y, z, x2, y2, z2, f);
                    }
                    else
                    {
                        ChartRenderer2.DrawFilledBox(y, x, z, y2, x2, z2, f);
                    }
                }
                // The order of stripes, then minor grids, then major grids keeps each layer
                // visible over the one before. X and depth layers take turns within each step.
                DrawBottomStripes(cp[0], area, area.XAxis);
                DrawDepthStripes(cp[0], area, area.ZAxis);
                DrawXMinorGrid(cp[0], area, area.XAxis);
                DrawZMinorGrid(cp[0], area, area.ZAxis);
                DrawXMajorGrid(cp[0], area, area.XAxis);
                DrawZMajorGrid(cp[0], area, area.ZAxis);
                // The floor's border is drawn last so its edges stay visible over the stripes.
                Line l = styles.ResolveWallBorder(area.BottomWall);
                if (vertical)
                {
                    ChartRenderer2.DrawBoxOutline(x, y, z, x2, y2, z2, l);
                }
                else
                {
                    ChartRenderer2.DrawBoxOutline(y, x, z, y2, x2, z2, l);
                }
            }
        }
        /// <summary>
        /// Paints X-axis stripes on the floor. Each band is a flat face at the floor's value
        /// position, spanning From to To along X and the full depth.
        /// </summary>
        private void DrawBottomStripes(PlotContext2 cp, YPlotArea area, IndexAxis axis)
        {
            bool vertical = area.Vertical;
            bool top = ChartRenderer2.IsYRotationValid(area);
            float y = cp.ToPixels(top ? 0 : 1, false);
            float z = cp.ToDisplayY(0, false);
            float z2 = cp.ToDisplayY(1, false);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;
                // Stripe bounds go through cp.ClampX before conversion with ToDisplayX.
                float fx = cp.ToDisplayX(cp.ClampX(from));
                float tx = cp.ToDisplayX(cp.ClampX(to));
                Fill f = styles.ResolveStripeFill(stripe);
                // ApplyTripleStep is called before each floor band with fixed position arguments,
                // and SetFourStepOffset after it, in the same pattern as the side-wall stripes.
                ApplyTripleStep(0, 1, i, axis.Stripes.Count);
                if (vertical)
                {
                    ChartRenderer2.FillBoxFacesAlongYRear(fx, y, z, tx, y, z2, f);
                }
                else
                {
                    ChartRenderer2.FillBoxFacesAlongXRear(y, fx, z, y, tx, z2, f);
                }
                SetFourStepOffset();
            }
        }
        /// <summary>
        /// Paints depth-axis stripes on the floor. Each band spans the full X range between the
        /// clamped depth positions From and To.
        /// </summary>
        private void DrawDepthStripes(PlotContext2 cp, YPlotArea area, IndexAxis axis)
        {
            bool vertical = area.Vertical;
            bool top = ChartRenderer2.IsYRotationValid(area);
            float x = cp.ToDisplayX(0, false);
            float x2 = cp.ToDisplayX(1, false);
            float y = cp.ToPixels(top ? 0 : 1, false);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;
                float fz = cp.ToDisplayY(cp.ClampZ(from));
                float tz = cp.ToDisplayY(cp.ClampZ(to));
                Fill f = styles.ResolveStripeFill(stripe);
                // This is the same single-step call as for the side-wall depth stripes, so depth
                // bands on both walls are bracketed in the same way.
                ApplySingleStep(0, 1, i, axis.Stripes.Count);
                if (vertical)
                {
                    ChartRenderer2.FillBoxFacesAlongYRear(x, y, fz, x2, y, tz, f);
                }
                else
                {
                    ChartRenderer2.FillBoxFacesAlongXRear(y, x, fz, y, x2, tz, f);
                }
                SetFourStepOffset();
            }
        }
        /// <summary>
        /// Draws one line per minor X tick on the floor, running from front to back across the full
        /// depth.
        /// </summary>
        private void DrawXMinorGrid(PlotContext2 cp, YPlotArea area, IndexAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line l = styles.ResolveIndexAxisMinorGridLine(axis);

                bool vertical = area.Vertical;
                bool top = ChartRenderer2.IsYRotationValid(area);
                float y = cp.ToPixels(top ? 0 : 1, false);
                float z = cp.ToDisplayY(0, false);
                float z2 = cp.ToDisplayY(1, false);
                // The ticks come from XMinorValues, which every context has in common.
                foreach (double d in cp.XMinorValues)
                {
                    float x = cp.ToDisplayX(d);
                    if (vertical)
                    {
                        ChartRenderer2.DrawLine3D(x, y, z, x, y, z2, l);
                    }
                    else
                    {
                        ChartRenderer2.DrawLine3D(y, x, z, y, x, z2, l);
                    }
                }
            }
        }
        /// <summary>
        /// Draws one line per minor depth tick on the floor, running across the full X range at a
        /// fixed depth.
        /// </summary>
        private void DrawZMinorGrid(PlotContext2 cp, YPlotArea area, IndexAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line l = styles.ResolveIndexAxisMinorGridLine(axis);

                bool vertical = area.Vertical;
                bool top = ChartRenderer2.IsYRotationValid(area);
                float x = cp.ToDisplayX(0, false);
                float x2 = cp.ToDisplayX(1, false);
                float y = cp.ToPixels(top ? 0 : 1, false);
                // The same ZMinorValues serve both the side wall and the floor, so depth grid
                // lines meet at the edge of the two walls.
                foreach (double d in cp.ZMinorValues)
                {
                    float z = cp.ToDisplayY(d);
                    if (vertical)
                    {
                        ChartRenderer2.DrawLine3D(x, y, z, x2, y, z, l);
                    }
                    else
                    {
                        ChartRenderer2.DrawLine3D(y, x, z, y, x2, z, l);
                    }
                }
            }
        }
        /// <summary>
        /// Draws the major X grid on the floor. Each line runs across the full depth at one X
        /// position.
        /// </summary>
        private void DrawXMajorGrid(PlotContext2 cp, YPlotArea area, IndexAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line l = styles.ResolveIndexAxisMajorGridLine(axis);

                bool vertical = area.Vertical;
                bool top = ChartRenderer2.IsYRotationValid(area);
                float y = cp.ToPixels(top ? 0 : 1, false);
                float z = cp.ToDisplayY(0, false);
                float z2 = cp.ToDisplayY(1, false);
                // The major X positions come from cp.Minimums, which is the collection this method
                // reads for major X ticks.
                foreach (double d in cp.Minimums)
                {
                    float x = cp.ToDisplayX(d);
                    if (vertical)
                    {
                        ChartRenderer2.DrawLine3D(x, y, z, x, y, z2, l);
                    }
                    else
                    {
                        ChartRenderer2.DrawLine3D(y, x, z, y, x, z2, l);
                    }
                }
            }
        }
        /// <summary>
        /// Draws the major depth grid on the floor. Each line runs across the full X range at one
        /// depth.
        /// </summary>
        private void DrawZMajorGrid(PlotContext2 cp, YPlotArea area, IndexAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line l = styles.ResolveIndexAxisMajorGridLine(axis);

                bool vertical = area.Vertical;
                bool top = ChartRenderer2.IsYRotationValid(area);
                float x = cp.ToDisplayX(0, false);
                float x2 = cp.ToDisplayX(1, false);
                float y = cp.ToPixels(top ? 0 : 1, false);
                // These are the same ZMajorValues used for the side wall's major depth grid.
                foreach (double d in cp.ZMajorValues)
                {
                    float z = cp.ToDisplayY(d);
                    if (vertical)
                    {
                        ChartRenderer2.DrawLine3D(x, y, z, x2, y, z, l);
                    }
                    else
                    {
                        ChartRenderer2.DrawLine3D(y, x, z, y, x2, z, l);
                    }
                }
            }
        }
        #endregion
        #endregion
        #endregion

    }

}
