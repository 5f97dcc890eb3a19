/*
 * Computes the per-axis layouts of a 2D plot area and paints the plot's background layers.
 * CreateAxisLayouts builds one PlotContext for each value axis. All of them share one index scale,
 * and each gets its own value scale from ComputeValueScale, which scans the series bound to that
 * axis and turns their extents into a range, units and tick lists. DrawBackWall needs those
 * contexts in the same order as plotArea.YAxes. It paints the wall fill, then stripes, then minor
 * and major grids, then the outline. Sunburst and treemap areas get only a filled and outlined
 * rectangle. DrawIndexRuler draws the index axis line and its ticks through GetRulerPositions. All
 * drawing reads the shared styleProvider, AntiAlias and TitleBounds members.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// 2D 차트를 화면에 그리기 위한 계산, 맵핑, 렌더링 작업을 오버라이드 구현합니다.
    /// </summary>
    public partial class Chart2DRenderer : ChartRenderer
    {
        /// <summary>
        /// 2D 차트에 필요한 <see cref="PlotContext"/>의 목록을 구합니다.
        /// </summary>
        internal PlotContext[] CreateAxisLayouts(System.Drawing.Graphics g, RectangleF rect, ChartModel model, YPlotArea plotArea)
        {
            // One context is built per value axis. All of them share a single index scale
            // instance, because every value axis is plotted against the same category axis.
            PlotContext[] ret = new PlotContext[plotArea.YAxes.Count];
            // The index scale is built before the loop, even when YAxes is empty. In that case the
            // array has length zero and the loop body never runs.
            AxisScale indexScale = BuildIndexScale(plotArea, plotArea.XAxis);
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = new PlotContext();
                ret[i].IndexScale = indexScale;
                // Slot i of the returned array belongs to YAxes[i]. DrawBackWall depends on that
                // pairing when it passes contexts[j] together with plotArea.YAxes[j].
                ret[i].ValueScale = ComputeValueScale(plotArea, plotArea.YAxes[i]);
                // The plot area size is a fraction, scaled by the rectangle converted from points.
                // For example, 0.8 times 500 units gives 400.
                ret[i].ValueAxisSize = plotArea.Size.Width * ChartDrawingHelpers.FromPointsX(g, rect.Width);
                // The index size follows the same fraction-times-converted-size pattern as the
                // value size, but along the height. Neither size depends on the Vertical flag set
                // on the next line.
                ret[i].IndexAxisSize = plotArea.Size.Height * ChartDrawingHelpers.FromPointsY(g, rect.Height);
                ret[i].Vertical = plotArea.Vertical;
                // Every context gets the same rectangle, because the call takes the same arguments
                // on each pass. The stripe painters later intersect the clip with these bounds.
                ret[i].PlotBounds = GetPlotRectangle(g, rect, model, plotArea);
            }
            return ret;
        }


        /// <summary>
        /// Works out the range, tick units and tick lists of one value axis from the series bound
        /// to it. The auto flags of the axis decide which of these are measured and which are taken
        /// as set.
        /// </summary>
        internal AxisScale2 ComputeValueScale(YPlotArea plotArea, ValueAxis axis)
        {
            // The result is filled in piece by piece. Range, flags, tick lists and position
            // override are all set near the end, once the scan and the adjust steps are done.
            AxisScale2 ret = new AxisScale2();

            // The flags are copied to locals so the scan can change them, as the funnel branch
            // does with autoMax, without touching the axis settings.
            bool autoMin = axis.AutoMinimum;
            bool autoMax = axis.AutoMaximum;
            bool autoMajor = axis.AutoMajorUnit;
            bool autoMinor = axis.AutoMinorUnit;
            bool autoLabel = axis.AutoLabelUnit;

            // Auto ends start at the opposite extreme so the first finite value scanned replaces
            // them. Fixed ends keep the axis setting, and the scan leaves them alone.
            double min = autoMin == true ? double.MaxValue : axis.Minimum;
            double max = autoMax == true ? double.MinValue : axis.Maximum;
            // Auto units start at a placeholder of 1. They still pass through the clamp steps
            // below before ComputeMajorUnit, ComputeMinorUnit and GetFixedUnit replace them.
            double major = autoMajor == true ? 1 : axis.MajorUnit;
            double minor = autoMinor == true ? 1 : axis.MinorUnit;
            double label = autoLabel == true ? 1 : axis.LabelUnit;

            // The log settings are read once. Every adjust, clamp, unit and tick helper below
            // receives the same pair.
            bool logarithmic = axis.Logarithmic;
            double logarithmicBase = axis.LogarithmicBase;

            // Series are scanned in list order, and the order matters. Funnel and waterfall series
            // reset the ends found so far, and a visible data-host series ends the scan.
            foreach (YSeries series in plotArea.Series)
            {
                // Series bound to another value axis are skipped. Mixed series are never skipped,
                // so their values count toward every value axis.
                if (series.YAxisId != axis.AxisId && !(series is IMixSeries))
                    continue;
                // With both ends fixed there is nothing to measure. The scan is skipped, but
                // major, minor and label units are still derived further down.
                if (!autoMin && !autoMax)
                    continue;
                // Visibility is checked at this level only for histogram, funnel, waterfall, box
                // and clustered box series, and for the break below. Stacked kinds check each
                // member instead. All other kinds are measured whether shown or hidden.
                bool visible = GetSeriesVisible(series);
                // The else-if chain takes the first type test that matches. A series matching more
                // than one test is measured only by the earliest branch, so moving a branch can
                // change which rules apply.
                if (series is HistogramSeries && visible)
                {
                    HistogramSeries hs = (HistogramSeries)series;
                    // EnsureCalculated runs before the children are read, so the scan sees the
                    // histogram's child series only after it has had the chance to calculate them.
                    hs.EnsureCalculated();
                    foreach (YSeries child in hs.Series)
                    {
                        // Children are matched on their own YAxisId. The mixed-series exemption
                        // used for top-level series does not apply here.
                        if (child.YAxisId != axis.AxisId)
                            continue;
                        if (child is LineSeries)
                        {
                            LineSeries line = (LineSeries)child;
                            bool smoothedLine = line.SmoothedLine;
                            // The spline array is indexed by segment start: entry j-1 covers
                            // points j-1 to j. It is built only for smoothed lines, and null
                            // entries are skipped by the check below.
                            ChartHelpers.SplineSegment[] interpolations = smoothedLine == true ? ChartHelpers.BuildSplineSegments(line.Values) : null;
                            // Histogram line children always start the axis at 0. Their values
                            // only raise the maximum, never lower the minimum.
                            if (autoMin)
                            {
                                min = 0;
                            }
                            // Non-finite values are skipped one by one and do not end the loop.
                            // They neither widen the range nor stop later points from counting.
                            for (int j = 0; j < line.Count; j++)
                            {
                                double value = line.Values[j];
                                if (ChartHelpers.IsFiniteValue(value) == true)
                                {
                                    if (autoMax)
                                    {
                                        max = Math.Max(max, value);
                                    }
                                    if (smoothedLine && j > 0 && interpolations[j - 1] != null)
                                    {
                                        // Each smoothed segment from point j-1 to j is sampled at
                                        // seven interior positions, in eighths. The curve can
                                        // overshoot the data points, and the axis has to include
                                        // the overshoot. For j = 3 the samples are at 2.125, 2.25
                                        // … 2.875.
                                        for (int t = 0; t < 7; t++)
                                        {
                                            double temp = interpolations[j - 1].Evaluate(j - 1 + (t + 1) / 8.0);
                                            if (ChartHelpers.IsFiniteValue(temp) == true)
                                            {
                                                if (autoMax)
                                                {
                                                    max = Math.Max(max, temp);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (child is BarSeries)
                        {
                            BarSeries bar = (hs.Series[0] as BarSeries);
                            for (int j = 0; j < bar.Count; j++)
                            {
                                double value = bar.Values[j];
                                if (ChartHelpers.IsFiniteValue(value) == true)
                                {
                                    if (autoMin)
                                    {
                                        min = Math.Min(min, value);
                                    }
                                    if (autoMax)
                                    {
                                        max = Math.Max(max, value);
                                    }
                                }
                            }

                            // Once the histogram has categories, its minimum is forced back to 0.
                            // This overrides any smaller bar value just taken in.
                            if (autoMin)
                            {
                                // The category check reads the outer histogram series, not the
                                // child bar series being measured.
                                if (series.CategoryNames.Count > 0)
                                {
                                    min = 0;
                                }
                            }
                        }
                    }
                }
                else if (series is FunnelSeries && visible)
                {
                    // Unlike the bar branch, this branch ignores any negative funnel value for the
                    // minimum. With autoMin the minimum is pinned to 0, and only a fixed origin
                    // can lower it.
                    FunnelSeries funnel = (FunnelSeries)series;
                    // The funnel discards any maximum found in earlier series. With autoMax, max
                    // is also floored at 0 below, so an all-negative funnel still reaches 0.
                    max = autoMax == true ? double.MinValue : axis.Maximum;
                    if (autoMin)
                    {
                        min = 0;
                    }
                    for (int j = 0; j < funnel.Count; j++)
                    {
                        double value = funnel.Values[j];
                        if (ChartHelpers.IsFiniteValue(value) == true)
                        {
                            if (autoMax)
                            {
                                // If the funnel has no finite value, the loop never assigns max.
                                // It stays at double.MinValue and is then frozen by the autoMax
                                // switch below.
                                max = Math.Max(0, Math.Max(max, value));
                            }
                        }
                    }
                    // The origin is folded in while autoMax is still on, so a fixed origin above
                    // every value still raises the frozen maximum.
                    if (funnel.AutoOrigin == false)
                    {
                        double origin = funnel.Origin;
                        if (autoMin)
                        {
                            min = Math.Min(min, origin);
                        }
                        if (autoMax)
                        {
                            max = Math.Max(max, origin);
                        }
                    }

                    // Turning autoMax off freezes the maximum. Later series cannot raise it, and
                    // the later adjust and ceil steps leave it as the funnel computed it.
                    autoMax = false;
                }
                else if (series is BarSeries)
                {
                    // A plain bar series contributes its finite values directly. For 4, -2 and
                    // NaN, min becomes -2 and max becomes 4.
                    BarSeries bar = (BarSeries)series;
                    for (int j = 0; j < bar.Count; j++)
                    {
                        double value = bar.Values[j];
                        if (ChartHelpers.IsFiniteValue(value) == true)
                        {
                            if (autoMin)
                            {
                                min = Math.Min(min, value);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, value);
                            }
                        }
                    }

                    // A fixed origin is pulled into the range so bars drawn from the origin stay
                    // inside the axis.
                    if (bar.AutoOrigin == false)
                    {
                        double origin = bar.Origin;
                        if (autoMin)
                        {
                            min = Math.Min(min, origin);
                        }
                        if (autoMax)
                        {
                            max = Math.Max(max, origin);
                        }
                    }
                }
                else if (series is ClusteredBarSeries)
                {
                    // Every member of the cluster is measured. No member visibility is checked,
                    // unlike the stacked kinds.
                    ClusteredBarSeries cluster = (ClusteredBarSeries)series;
                    for (int j = 0; j < cluster.Series.Count; j++)
                    {
                        BarSeries bar = cluster.Series[j];
                        for (int k = 0; k < bar.Count; k++)
                        {
                            double value = bar.Values[k];
                            if (ChartHelpers.IsFiniteValue(value) == true)
                            {
                                if (autoMin)
                                {
                                    min = Math.Min(min, value);
                                }
                                if (autoMax)
                                {
                                    max = Math.Max(max, value);
                                }
                            }
                        }
                    }
                    // The origin belongs to the cluster as a whole, so it is applied once after
                    // all members rather than per member.
                    if (cluster.AutoOrigin == false)
                    {
                        double origin = cluster.Origin;
                        if (autoMin)
                        {
                            min = Math.Min(min, origin);
                        }
                        if (autoMax)
                        {
                            max = Math.Max(max, origin);
                        }
                    }
                }
                else if (series is StackedBarSeries)
                {
                    // Stacked bars are measured by the ends of each segment, not by the raw
                    // values. A stack of 3 and 2 has ends 3 and 5.
                    StackedBarSeries stacked = (StackedBarSeries)series;
                    bool percent = stacked.Percent;

                    // Two passes are needed. The first collects per-category totals of the
                    // negative and positive parts. The second walks each stack from the base
                    // outward, recording the running top of every segment.
                    double[] negatives = new double[stacked.Count];
                    double[] positives = new double[stacked.Count];
                    double[] negativeOffsets = new double[stacked.Count];
                    double[] positiveOffsets = new double[stacked.Count];

                    // First pass: only totals are collected here, and nothing touches min or max
                    // yet.
                    for (int j = 0; j < stacked.Series.Count; j++)
                    {
                        BarSeries bar = stacked.Series[j];
                        // Hidden members add nothing to the totals or the offsets, so the
                        // remaining segments stack as if the hidden ones were absent.
                        if (GetSeriesVisible(bar) == false)
                            continue;
                        for (int k = 0; k < bar.Count; k++)
                        {
                            double value = bar.Values[k];
                            if (ChartHelpers.IsFiniteValue(value) == true)
                            {
                                if (value < 0)
                                {
                                    negatives[k] += value;
                                }
                                else
                                {
                                    positives[k] += value;
                                }
                            }
                        }
                    }
                    // Second pass: members are walked in the same list order as the first, so each
                    // running offset holds the sum of the earlier visible members in that
                    // category.
                    for (int j = 0; j < stacked.Series.Count; j++)
                    {
                        BarSeries bar = stacked.Series[j];
                        if (GetSeriesVisible(bar) == false)
                            continue;
                        for (int k = 0; k < bar.Count; k++)
                        {
                            double value = bar.Values[k];
                            if (ChartHelpers.IsFiniteValue(value) == true)
                            {
                                if (value < 0)
                                {
                                    // In percent mode each end is divided by the full span of the
                                    // stack, positives minus negatives. For values 3, -1, 2 in one
                                    // category the span is 6, so the ends are 0.5, -1/6 and
                                    // (2+3)/6 ≈ 0.83. A span of 0 leaves the raw running value.
                                    double delta = positives[k] - negatives[k];
                                    double converted = percent == true && delta != 0 ? (value + negativeOffsets[k]) / delta : value + negativeOffsets[k];

                                    if (autoMin)
                                    {
                                        min = Math.Min(min, converted);
                                    }
                                    if (autoMax)
                                    {
                                        max = Math.Max(max, converted);
                                    }
                                    // Negatives stack downward from their own running offset,
                                    // separate from the positives. The two directions never cancel
                                    // each other.
                                    negativeOffsets[k] += value;
                                }
                                else
                                {
                                    // The same span as in the negative case is used, so positive
                                    // and negative ends in one category share a divisor.
                                    double delta = positives[k] - negatives[k];
                                    double converted = percent == true && delta != 0 ? (value + positiveOffsets[k]) / delta : value + positiveOffsets[k];
                                    // Only segment ends update the range. 0 itself is not added
                                    // here, so an all-positive stack with ends 3 and 5 gives min 3
                                    // at this point.
                                    if (autoMin)
                                    {
                                        min = Math.Min(min, converted);
                                    }
                                    if (autoMax)
                                    {
                                        max = Math.Max(max, converted);
                                    }
                                    // The offset is advanced after the end is measured, so the
                                    // next member's end is measured on top of this one.
                                    positiveOffsets[k] += value;
                                }
                            }
                        }
                    }
                }
                else if (series is PointSeries)
                {
                    // Point series contribute their finite values directly. They have no origin
                    // and no spline sampling.
                    PointSeries point = (PointSeries)series;
                    for (int j = 0; j < point.Count; j++)
                    {
                        double value = point.Values[j];
                        if (ChartHelpers.IsFiniteValue(value) == true)
                        {
                            if (autoMin)
                            {
                                min = Math.Min(min, value);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, value);
                            }
                        }
                    }
                }
                else if (series is StackedPointSeries)
                {
                    StackedPointSeries stacked = (StackedPointSeries)series;
                    bool percent = stacked.Percent;
                    // These stacks keep one signed running offset. The percent divisor is the sum
                    // of absolute values. For 2, -1, 3 the divisor is 6, so the ends are 2/6,
                    // (−1+2)/6 = 1/6 and (3+1)/6 = 4/6.
                    double[] positives = new double[stacked.Count];
                    // Positives holds the divisor for each category. Offsets holds the signed
                    // running sum, so a negative member lowers the base for every member after it.
                    double[] offsets = new double[stacked.Count];

                    for (int j = 0; j < stacked.Series.Count; j++)
                    {
                        PointSeries point = stacked.Series[j];
                        if (GetSeriesVisible(point) == false)
                            continue;
                        for (int k = 0; k < point.Count; k++)
                        {
                            double value = point.Values[k];
                            if (ChartHelpers.IsFiniteValue(value) == true)
                            {
                                // Absolute values are summed so that mixed signs cannot cancel the
                                // divisor. For -1 and 1 the divisor is 2, not 0.
                                positives[k] += Math.Abs(value);
                            }
                        }
                    }
                    for (int j = 0; j < stacked.Series.Count; j++)
                    {
                        PointSeries point = stacked.Series[j];
                        if (GetSeriesVisible(point) == false)
                            continue;
                        for (int k = 0; k < point.Count; k++)
                        {
                            double value = point.Values[k];
                            if (ChartHelpers.IsFiniteValue(value) == true)
                            {
                                // A divisor of 0 happens when every visible value in the category
                                // is 0 or non-finite. Then the running value is used undivided, to
                                // avoid dividing by zero.
                                double converted = percent == true && positives[k] != 0 ? (value + offsets[k]) / positives[k] : value + offsets[k];
                                if (autoMin)
                                {
                                    min = Math.Min(min, converted);
                                }
                                if (autoMax)
                                {
                                    max = Math.Max(max, converted);
                                }
                                // As with bars, the running offset advances only after the end has
                                // been measured.
                                offsets[k] += value;
                            }
                        }
                    }
                }
                else if (series is LineSeries)
                {
                    // A standalone line is measured like a histogram line child. Here, though,
                    // both ends are taken from the data, and no zero floor is applied.
                    LineSeries line = (LineSeries)series;
                    bool smoothedLine = line.SmoothedLine;
                    ChartHelpers.SplineSegment[] interpolations = smoothedLine == true ? ChartHelpers.BuildSplineSegments(line.Values) : null;
                    for (int j = 0; j < line.Count; j++)
                    {
                        double value = line.Values[j];
                        if (ChartHelpers.IsFiniteValue(value) == true)
                        {
                            if (autoMin)
                            {
                                min = Math.Min(min, value);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, value);
                            }
                            if (smoothedLine && j > 0 && interpolations[j - 1] != null)
                            {
                                // The same seven interior samples per segment are taken as for
                                // histogram lines, but here the samples can also lower the minimum
                                // when the curve dips below the data.
                                for (int k = 0; k < 7; k++)
                                {
                                    double temp = interpolations[j - 1].Evaluate(j - 1 + (k + 1) / 8.0);
                                    if (ChartHelpers.IsFiniteValue(temp) == true)
                                    {
                                        if (autoMin)
                                        {
                                            min = Math.Min(min, temp);
                                        }
                                        if (autoMax)
                                        {
                                            max = Math.Max(max, temp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (series is StackedLineSeries)
                {
                    // Stacked lines use the stacked point algorithm: one signed running offset and
                    // a divisor of absolute values. Members' SmoothedLine settings are not read,
                    // so no spline overshoot is measured for stacks.
                    StackedLineSeries stacked = (StackedLineSeries)series;
                    bool percent = stacked.Percent;
                    double[] positives = new double[stacked.Count];
                    double[] offsets = new double[stacked.Count];

                    for (int j = 0; j < stacked.Series.Count; j++)
                    {
                        LineSeries line = stacked.Series[j];
                        if (GetSeriesVisible(line) == false)
                            continue;
                        for (int k = 0; k < line.Count; k++)
                        {
                            double value = line.Values[k];
                            if (ChartHelpers.IsFiniteValue(value) == true)
                            {
                                positives[k] += Math.Abs(value);
                            }
                        }
                    }
                    for (int j = 0; j < stacked.Series.Count; j++)
                    {
                        LineSeries line = stacked.Series[j];
                        if (GetSeriesVisible(line) == false)
                            continue;
                        for (int k = 0; k < line.Count; k++)
                        {
                            double value = line.Values[k];
                            if (ChartHelpers.IsFiniteValue(value) == true)
                            {
                                double converted = percent == true && positives[k] != 0 ? (value + offsets[k]) / positives[k] : value + offsets[k];
                                if (autoMin)
                                {
                                    min = Math.Min(min, converted);
                                }
                                if (autoMax)
                                {
                                    max = Math.Max(max, converted);
                                }
                                offsets[k] += value;
                            }
                        }
                    }
                }
                else if (series is AreaSeries)
                {
                    // Area series combine the line rules, values plus spline samples, with the
                    // fixed-origin rule used for bars.
                    AreaSeries area = (AreaSeries)series;
                    bool smoothedLine = area.SmoothedLine;
                    ChartHelpers.SplineSegment[] interpolations = smoothedLine == true ? ChartHelpers.BuildSplineSegments(area.Values) : null;
                    for (int j = 0; j < area.Count; j++)
                    {
                        double value = area.Values[j];
                        if (ChartHelpers.IsFiniteValue(value) == true)
                        {
                            if (autoMin)
                            {
                                min = Math.Min(min, value);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, value);
                            }
                            if (smoothedLine && j > 0 && interpolations[j - 1] != null)
                            {
                                for (int k = 0; k < 7; k++)
                                {
                                    double temp = interpolations[j - 1].Evaluate(j - 1 + (k + 1) / 8.0);
                                    if (ChartHelpers.IsFiniteValue(temp) == true)
                                    {
                                        if (autoMin)
                                        {
                                            min = Math.Min(min, temp);
                                        }
                                        if (autoMax)
                                        {
                                            max = Math.Max(max, temp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The origin is applied after the spline samples, so it can widen a range that
                    // already includes curve overshoot.
                    if (area.AutoOrigin == false)
                    {
                        double origin = area.Origin;
                        if (autoMin)
                        {
                            min = Math.Min(min, origin);
                        }
                        if (autoMax)
                        {
                            max = Math.Max(max, origin);
                        }
                    }
                }
                else if (series is StackedAreaSeries)
                {
                    // Stacked areas reuse the stacked line algorithm unchanged. They have no
                    // origin handling and no spline sampling.
                    StackedAreaSeries stacked = (StackedAreaSeries)series;
                    bool percent = stacked.Percent;
                    double[] positives = new double[stacked.Count];
                    double[] offsets = new double[stacked.Count];

                    for (int j = 0; j < stacked.Series.Count; j++)
                    {
                        AreaSeries area = stacked.Series[j];
                        if (GetSeriesVisible(area) == false)
                            continue;
                        for (int k = 0; k < area.Count; k++)
                        {
                            double value = area.Values[k];
                            if (ChartHelpers.IsFiniteValue(value) == true)
                            {
                                positives[k] += Math.Abs(value);
                            }
                        }
                    }
                    for (int j = 0; j < stacked.Series.Count; j++)
                    {
                        AreaSeries area = stacked.Series[j];
                        if (GetSeriesVisible(area) == false)
                            continue;
                        for (int k = 0; k < area.Count; k++)
                        {
                            double value = area.Values[k];
                            if (ChartHelpers.IsFiniteValue(value) == true)
                            {
                                double converted = percent == true && positives[k] != 0 ? (value + offsets[k]) / positives[k] : value + offsets[k];
                                if (autoMin)
                                {
                                    min = Math.Min(min, converted);
                                }
                                if (autoMax)
                                {
                                    max = Math.Max(max, converted);
                                }
                                offsets[k] += value;
                            }
                        }
                    }
                }
                else if (series is HighLowCloseSeries)
                {
                    // All three parts widen both ends, so the range covers the extremes of each
                    // point, including a close that falls outside high and low.
                    HighLowCloseSeries stock = (HighLowCloseSeries)series;
                    for (int j = 0; j < stock.Count; j++)
                    {
                        double high = stock.HighValues[j];
                        double low = stock.LowValues[j];
                        double close = stock.CloseValues[j];
                        // A point counts only when high, low and close are all finite. One bad
                        // part drops the whole point from the range.
                        if (ChartHelpers.IsFiniteValue(high) == true && ChartHelpers.IsFiniteValue(low) == true && ChartHelpers.IsFiniteValue(close) == true)
                        {
                            if (autoMin)
                            {
                                min = Math.Min(min, high);
                                min = Math.Min(min, low);
                                min = Math.Min(min, close);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, high);
                                max = Math.Max(max, low);
                                max = Math.Max(max, close);
                            }
                        }
                    }
                }
                else if (series is OpenHighLowCloseSeries)
                {
                    // Open-high-low-close points follow the same all-parts-finite rule with four
                    // parts. For open 5, high 9, low 2, close 7, the point gives min 2 and max 9.
                    OpenHighLowCloseSeries stock = (OpenHighLowCloseSeries)series;
                    for (int j = 0; j < stock.Count; j++)
                    {
                        double open = stock.OpenValues[j];
                        double high = stock.HighValues[j];
                        double low = stock.LowValues[j];
                        double close = stock.CloseValues[j];
                        if (ChartHelpers.IsFiniteValue(open) == true && ChartHelpers.IsFiniteValue(high) == true && ChartHelpers.IsFiniteValue(low) == true && ChartHelpers.IsFiniteValue(close) == true)
                        {
                            if (autoMin)
                            {
                                min = Math.Min(min, open);
                                min = Math.Min(min, high);
                                min = Math.Min(min, low);
                                min = Math.Min(min, close);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, open);
                                max = Math.Max(max, high);
                                max = Math.Max(max, low);
                                max = Math.Max(max, close);
                            }
                        }
                    }
                }
                else if (series is CandlestickSeries)
                {
                    // Candlestick series are measured exactly as the open-high-low-close branch
                    // above: four parts, all of which must be finite.
                    CandlestickSeries candle = (CandlestickSeries)series;
                    for (int j = 0; j < candle.Count; j++)
                    {
                        double open = candle.OpenValues[j];
                        double high = candle.HighValues[j];
                        double low = candle.LowValues[j];
                        double close = candle.CloseValues[j];
                        if (ChartHelpers.IsFiniteValue(open) == true && ChartHelpers.IsFiniteValue(high) == true && ChartHelpers.IsFiniteValue(low) == true && ChartHelpers.IsFiniteValue(close) == true)
                        {
                            if (autoMin)
                            {
                                min = Math.Min(min, open);
                                min = Math.Min(min, high);
                                min = Math.Min(min, low);
                                min = Math.Min(min, close);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, open);
                                max = Math.Max(max, high);
                                max = Math.Max(max, low);
                                max = Math.Max(max, close);
                            }
                        }
                    }
                }
                else if (series is HighLowBarSeries)
                {
                    // High-low bars use two parts. Both must be finite, and both widen both ends.
                    HighLowBarSeries hl = (HighLowBarSeries)series;
                    for (int j = 0; j < hl.Count; j++)
                    {
                        double high = hl.HighValues[j];
                        double low = hl.LowValues[j];
                        if (ChartHelpers.IsFiniteValue(high) == true && ChartHelpers.IsFiniteValue(low) == true)
                        {
                            if (autoMin)
                            {
                                min = Math.Min(min, high);
                                min = Math.Min(min, low);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, high);
                                max = Math.Max(max, low);
                            }
                        }
                    }
                }
                else if (series is HighLowAreaSeries)
                {
                    // High-low areas are measured the same way as high-low bars.
                    HighLowAreaSeries hl = (HighLowAreaSeries)series;
                    for (int j = 0; j < hl.Count; j++)
                    {
                        double high = hl.HighValues[j];
                        double low = hl.LowValues[j];
                        if (ChartHelpers.IsFiniteValue(high) == true && ChartHelpers.IsFiniteValue(low) == true)
                        {
                            if (autoMin)
                            {
                                min = Math.Min(min, high);
                                min = Math.Min(min, low);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, high);
                                max = Math.Max(max, low);
                            }
                        }
                    }
                }
                else if (series is WaterfallSeries && visible)
                {
                    // Unlike the other visibility-checked kinds, this one checks visibility before
                    // resetting the ends, so a hidden waterfall leaves earlier results untouched.
                    WaterfallSeries waterfall = (WaterfallSeries)series;
                    // Both ends restart at 0, discarding earlier series, so the axis always
                    // includes the zero baseline. The running total is what gets measured, not the
                    // single steps.
                    double currentValue = 0;
                    if (autoMin)
                    {
                        min = 0;
                    }
                    if (autoMax)
                    {
                        max = 0;
                    }
                    // Non-finite steps are skipped and leave the running total unchanged. For 5,
                    // NaN and 3 the running values are 5 and 8.
                    for (int j = 0; j < waterfall.Count; j++)
                    {
                        double value = waterfall.Values[j];
                        if (ChartHelpers.IsFiniteValue(value) == true)
                        {
                            // A total point replaces the running value instead of adding to it.
                            // For 5, -8 and then a total of 10, the running values are 5, -3 and
                            // 10, giving min -3 and max 10.
                            if (waterfall.IsTotal(j))
                            {
                                currentValue = value;
                            }
                            else
                            {
                                currentValue += value;
                            }

                            if (autoMin)
                            {
                                min = Math.Min(min, currentValue);
                            }
                            if (autoMax)
                            {
                                max = Math.Max(max, currentValue);
                            }
                        }
                    }
                }
                else if (series is BoxWhiskerSeries && visible)
                {
                    // Only the whisker ends are measured. Box edges and any outliers do not widen
                    // the range in this branch.
                    BoxWhiskerSeries box = (BoxWhiskerSeries)series;
                    // Box statistics are used only when they have been calculated and the values
                    // differ. Otherwise the box adds nothing to the range.
                    if (box.CalucualtedValues != null && box.AllValuesIdentical() == false)
                    {
                        // Null entries in the statistics list are skipped, so categories without
                        // statistics add nothing.
                        foreach (BoxWhiskerSeries.BoxStatistics stats in box.CalucualtedValues)
                        {
                            if (stats != null)
                            {
                                if (autoMin)
                                {
                                    if (ChartHelpers.IsFiniteValue(stats.LowerWhisker))
                                        min = Math.Min(min, stats.LowerWhisker);
                                }
                                if (autoMax)
                                {
                                    if (ChartHelpers.IsFiniteValue(stats.LowerWhisker))
                                        max = Math.Max(max, stats.UpperWhisker);
                                }
                            }
                        }
                    }
                }
                else if (series is ClusteredBoxWhiskerSeries && visible)
                {
                    // The clustered box branch checks the whole series' visibility once. Members
                    // are measured without a visibility check of their own.
                    ClusteredBoxWhiskerSeries box = (ClusteredBoxWhiskerSeries)series;
                    for (int j = 0; j < box.Series.Count; j++)
                    {
                        BoxWhiskerSeries bw = box.Series[j];
                        if (bw.CalucualtedValues != null && bw.AllValuesIdentical() == false)
                        {
                            foreach (BoxWhiskerSeries.BoxStatistics stats in bw.CalucualtedValues)
                            {
                                if (stats != null)
                                {
                                    if (autoMin)
                                    {
                                        if (ChartHelpers.IsFiniteValue(stats.LowerWhisker))
                                            min = Math.Min(min, stats.LowerWhisker);
                                    }
                                    if (autoMax)
                                    {
                                        if (ChartHelpers.IsFiniteValue(stats.UpperWhisker))
                                            max = Math.Max(max, stats.UpperWhisker);
                                    }
                                }
                            }
                        }
                    }
                    // As with clustered bars, the origin belongs to the whole cluster and is
                    // applied after all members.
                    if (box.AutoOrigin == false)
                    {
                        double origin = box.Origin;
                        if (autoMin)
                        {
                            min = Math.Min(min, origin);
                        }
                        if (autoMax)
                        {
                            max = Math.Max(max, origin);
                        }
                    }
                }

                // After a visible data-host series has been measured, the scan stops. Series
                // listed after it do not affect this axis.
                if (series is IChartDataHost && visible)
                {
                    break;
                }
            }

            // The order of these steps matters. Raw extents are adjusted first, then the units are
            // clamped, then the auto ends are widened. The major unit is taken from the widened
            // range, the minor and label units follow from the major unit, and only then are the
            // auto ends snapped to major multiples.
            min = ChartHelpers.AdjustAxisMinimum(min, max, logarithmic, logarithmicBase, autoMin, autoMax);
            max = ChartHelpers.AdjustAxisMaximum(min, max, logarithmic, logarithmicBase);

            // Clamping applies to every unit, both auto placeholders and fixed values taken from
            // the axis, and each unit has its own clamp helper.
            major = ChartHelpers.ClampToMinimum(major, logarithmic, logarithmicBase);
            minor = ChartHelpers.ClampToMinimumForBar(minor, logarithmic, logarithmicBase);
            label = ChartHelpers.ClampToMinimumForLine(label, logarithmic, logarithmicBase);
            if (autoMin)
            {
                // Widening runs only on auto ends. A fixed end keeps its setting, although the
                // adjust calls above ran on it as well.
                min = ChartHelpers.AdjustLowerBound(min, max, logarithmic, logarithmicBase);
            }
            if (autoMax)
            {
                // The upper bound is widened after the lower one, so it sees the new minimum.
                max = ChartHelpers.AdjustUpperBound(min, max, logarithmic, logarithmicBase);
            }
            // The major unit is computed only after the bounds are widened, and it may depend on a
            // fixed minor unit. The minor and label units below depend on this major unit.
            if (autoMajor)
            {
                major = ChartHelpers.ComputeMajorUnit(min, max, autoMinor, minor, logarithmic, logarithmicBase);
            }
            if (autoMinor)
            {
                // The auto minor unit is derived from the final major unit, whether that major
                // unit was computed or fixed.
                minor = ChartHelpers.ComputeMinorUnit(min, max, major, logarithmic);
            }
            if (autoLabel)
            {
                // The auto label unit likewise comes from the final range and major unit.
                label = ChartHelpers.GetFixedUnit(min, max, major);
            }
            // Snapping uses the final major unit, so the auto ends land on tick multiples.
            if (autoMin)
            {
                min = ChartHelpers.FloorToInterval(min, max, major, logarithmic, logarithmicBase);
            }
            if (autoMax)
            {
                // Ceiling uses the already floored minimum, so both ends are snapped to the same
                // major unit.
                max = ChartHelpers.CeilToInterval(min, max, major, logarithmic, logarithmicBase);
            }

            // A non-finite result cannot be mapped to pixels, so each value falls back to a fixed
            // default.
            min = double.IsInfinity(min) || double.IsNaN(min) ? 0 : min;
            max = double.IsInfinity(max) || double.IsNaN(max) ? double.MinValue : max;
            major = double.IsInfinity(major) || double.IsNaN(major) ? 0 : major;
            minor = double.IsInfinity(minor) || double.IsNaN(minor) ? 0 : minor;

            ret.Minimum = min;
            ret.Maximum = max;
            // Reverse is copied through as-is. The range itself is not swapped for a reversed
            // axis.
            ret.Inverted = axis.Reverse;
            ret.Logarithmic = logarithmic;
            ret.LogBase = logarithmicBase;
            // Tick and label positions are built from the final, sanitized range and units.
            ret.MajorValues = ChartHelpers.GetLogTickValues(min, max, major, logarithmic, logarithmicBase);
            ret.MinorValues = ChartHelpers.GetLogSubTickValues(min, max, minor, logarithmic, logarithmicBase);
            // Label positions are built from the label unit, using the rounded variant of the tick
            // builder.
            ret.CustomValues = ChartHelpers.GetLogTickValuesRounded(min, max, label, logarithmic, logarithmicBase);
            ret.IsVisible = axis.LabelNegativeRed;

            // Any earlier override is cleared first, so a position from a previous layout never
            // carries over. A new one is set only when the index axis lies inside the plot.
            if (IsXAxisInside(plotArea))
            {
                ret.ClearOverride();
                // ResolveAxisPosition receives the sanitized min and max, so the override uses the
                // same range as the tick lists above.
                ret.SetOverride(ResolveAxisPosition(plotArea, min, max, ret.Position));
            }
            else
            {
                ret.ClearOverride();
            }
            return ret;
        }



        /// <summary>
        /// Needs at least one context, and as many contexts as value axes, in YAxes order. Both
        /// hold for the array CreateAxisLayouts returns when the area has a value axis.
        /// </summary>
        private void DrawBackWall(System.Drawing.Graphics g, PlotContext[] contexts, YPlotArea plotArea)
        {
            // Stripes, grids and the outline are all drawn inside this block, so hiding the back
            // wall also hides every stripe and grid line.
            if (plotArea.BackWall.Visible)
            {
                // Ratios 0 and 1 are the two ends of each scale, so these four values are the
                // corners of the plot. Index values come from the first context, whose index scale
                // is shared by all axes.
                float x1 = contexts[0].ToValueY(contexts[0].ToDisplayX(0, false));
                float x2 = contexts[0].ToValueY(contexts[0].ToDisplayX(1, false));
                float y1 = contexts[0].ToValueX(contexts[0].ToPixels(0, false));
                float y2 = contexts[0].ToValueX(contexts[0].ToPixels(1, false));
                Fill f = styleProvider.ResolveWallFill(plotArea.BackWall);
                // In a horizontal layout the index and value directions swap, so the coordinate
                // pairs are passed transposed.
                if (plotArea.Vertical)
                {
                    // In vertical mode the ToDisplayX-derived coordinates come first, as the
                    // horizontal ones. The stripe and grid painters follow the same convention.
                    ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, f);
                }
                else
                {
                    ChartDrawingHelpers.FillRectShape(g, y1, x1, y2, x2, f);
                }
                // Layers paint in order: fill, then stripes, then minor grid, then major grid,
                // then outline. Each layer covers the ones before it, and the border ends on top.
                DrawIndexStripes(g, contexts[0], plotArea, plotArea.XAxis);

                // Value stripes and grids are drawn per value axis with that axis's own context.
                // Index layers are drawn once.
                for (int j = 0; j < plotArea.YAxes.Count; j++)
                {
                    DrawValueStripes(g, contexts[j], plotArea, plotArea.YAxes[j]);
                }

                // Index layers always use contexts[0]. Only the value layers change context from
                // axis to axis.
                DrawIndexMinorGrid(g, contexts[0], plotArea, plotArea.XAxis);

                for (int j = 0; j < plotArea.YAxes.Count; j++)
                {
                    DrawValueMinorGrid(g, contexts[j], plotArea, plotArea.YAxes[j]);
                }

                DrawIndexMajorGrid(g, contexts[0], plotArea, plotArea.XAxis);

                for (int j = 0; j < plotArea.YAxes.Count; j++)
                {
                    DrawValueMajorGrid(g, contexts[j], plotArea, plotArea.YAxes[j]);
                }
                if (plotArea.Vertical)
                {
                    // The outline uses the same four corners and the same transposition as the
                    // fill, so the border lines up with the filled area.
                    ChartDrawingHelpers.DrawRectOutline(g, x1, y1, x2, y2, styleProvider.ResolveWallBorder(plotArea.BackWall));
                }
                else
                {
                    ChartDrawingHelpers.DrawRectOutline(g, y1, x1, y2, x2, styleProvider.ResolveWallBorder(plotArea.BackWall));
                }
            }
        }

        private void DrawSunburstBackWall(System.Drawing.Graphics g, RectangleF rect, ChartModel model, SunburstPlotArea plotArea)
        {
            // The bounds are computed even when the wall is hidden, and that result is then
            // unused.
            RectangleElement bounds = ComputePlotBounds(g, rect, model, plotArea);

            if (plotArea.BackWall.Visible)
            {
                // The margins of the computed bounds are passed straight to the helpers as the
                // rectangle's edge coordinates.
                float left = bounds.LeftMargin;
                float right = bounds.RightMargin;
                float top = bounds.TopMargin;
                float bottom = bounds.BottomMargin;
                Fill f = styleProvider.ResolveWallFill(plotArea.BackWall);

                // Only a fill and an outline are drawn, in that order, so the border is on top.
                // Sunburst areas have no stripes or grids here.
                ChartDrawingHelpers.FillRectShape(g, left, top, right, bottom, f);
                ChartDrawingHelpers.DrawRectOutline(g, left, top, right, bottom, styleProvider.ResolveWallBorder(plotArea.BackWall));
            }
        }

        private void DrawTreemapBackWall(System.Drawing.Graphics g, RectangleF rect, ChartModel model, TreemapPlotArea plotArea)
        {
            // The treemap wall is handled the same way as the sunburst wall: bounds first, then
            // fill and outline only when the wall is visible.
            RectangleElement bounds = ComputePlotBounds(g, rect, model, plotArea);

            if (plotArea.BackWall.Visible)
            {
                float left = bounds.LeftMargin;
                float right = bounds.RightMargin;
                float top = bounds.TopMargin;
                float bottom = bounds.BottomMargin;
                Fill f = styleProvider.ResolveWallFill(plotArea.BackWall);

                ChartDrawingHelpers.FillRectShape(g, left, top, right, bottom, f);
                ChartDrawingHelpers.DrawRectOutline(g, left, top, right, bottom, styleProvider.ResolveWallBorder(plotArea.BackWall));
            }
        }

        private void DrawIndexStripes(System.Drawing.Graphics g, PlotContext context, YPlotArea plotArea, IndexAxis axis)
        {
            // Ratios 0 and 1 span the whole value direction, so each index stripe runs across the
            // full plot.
            float x1 = context.ToValueX(context.ToPixels(0, false));
            float x2 = context.ToValueX(context.ToPixels(1, false));

            // The clip is narrowed to the plot rectangle so stripes reaching past the axis range
            // are cut off. The saved state restores the caller's clip afterwards.
            System.Drawing.Drawing2D.GraphicsState save = g.Save();

            // IntersectClip narrows the current clip rather than replacing it, so any clip the
            // caller set still applies.
            g.IntersectClip(context.PlotBounds);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double value1 = stripe.From;
                double value2 = stripe.To;
                // Stripe ends are mapped through the index mapping first, so From and To are in
                // axis units, not ratios.
                float y1 = context.ToValueY(context.ToDisplayX(context.MapIndex(value1)));
                float y2 = context.ToValueY(context.ToDisplayX(context.MapIndex(value2)));
                Fill f = styleProvider.ResolveStripeFill(stripe);

                if (plotArea.Vertical)
                {
                    // The index coordinates of the stripe go first when vertical. A stripe becomes
                    // a band between two index positions spanning all values.
                    ChartDrawingHelpers.FillRectShape(g, y1, x1, y2, x2, f);
                }
                else
                {
                    ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, f);
                }
                // Each stripe's fill releases its drawing resources right after use, so nothing is
                // held across iterations.
                f.ReleaseResources(AntiAlias);
            }
            // The clip is restored once, after all stripes, so the narrowed clip applies to every
            // stripe in the loop.
            g.Restore(save);
        }

        private void DrawValueStripes(System.Drawing.Graphics g, PlotContext context, YPlotArea plotArea, ValueAxis axis)
        {
            // Here the fixed span is the full index range, and each value stripe is a band across
            // every category.
            float x1 = context.ToValueY(context.ToDisplayX(0, false));
            float x2 = context.ToValueY(context.ToDisplayX(1, false));
            System.Drawing.Drawing2D.GraphicsState save = g.Save();
            g.IntersectClip(context.PlotBounds);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double value1 = stripe.From;
                double value2 = stripe.To;
                // Value stripe ends go through MapValue before the ratio conversion, so scale
                // settings such as a log axis are applied.
                float y1 = context.ToValueX(context.ToPixels(context.MapValue(value1)));
                float y2 = context.ToValueX(context.ToPixels(context.MapValue(value2)));
                Fill f = styleProvider.ResolveStripeFill(stripe);

                if (plotArea.Vertical)
                {
                    // Vertical mode passes the index span first and the value ends second, which
                    // makes a horizontal band.
                    ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, f);
                }
                else
                {
                    ChartDrawingHelpers.FillRectShape(g, y1, x1, y2, x2, f);
                }
                // Each stripe fill is released as soon as it is painted, as in the index stripe
                // loop.
                f.ReleaseResources(AntiAlias);
            }
            g.Restore(save);
        }


        private void DrawIndexMinorGrid(System.Drawing.Graphics g, PlotContext context, YPlotArea plotArea, IndexAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = styleProvider.ResolveIndexAxisMinorGridLine(axis);
                // The grid lines run across the full value span. Only their index position changes
                // per line.
                float y1 = context.ToValueX(context.ToPixels(0, false));
                float y2 = context.ToValueX(context.ToPixels(1, false));
                foreach (double value in context.IndexMinorValues)
                {
                    // Minor tick values go to ToDisplayX directly, without the MapIndex step that
                    // stripe ends pass through.
                    float x = context.ToValueY(context.ToDisplayX(value));
                    if (plotArea.Vertical)
                    {
                        // No clip is set in this method. Each line goes through DrawClippedLine
                        // instead of the save, clip and restore used for stripes.
                        ChartDrawingHelpers.DrawClippedLine(g, x, y1, x, y2, line);
                    }
                    else
                    {
                        ChartDrawingHelpers.DrawClippedLine(g, y1, x, y2, x, line);
                    }
                }
            }
        }

        private void DrawValueMinorGrid(System.Drawing.Graphics g, PlotContext context, YPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = styleProvider.ResolveValueAxisMinorGridLine(axis);
                // Value grid lines run across the full index span, and each one's position comes
                // from its value through ToPixels.
                float x1 = context.ToValueY(context.ToDisplayX(0, false));
                float x2 = context.ToValueY(context.ToDisplayX(1, false));

                foreach (double value in context.ValueMinorValues)
                {
                    float y = context.ToValueX(context.ToPixels(value));
                    if (plotArea.Vertical)
                    {
                        ChartDrawingHelpers.DrawClippedLine(g, x1, y, x2, y, line);
                    }
                    else
                    {
                        ChartDrawingHelpers.DrawClippedLine(g, y, x1, y, x2, line);
                    }
                }
            }
        }

        private void DrawIndexMajorGrid(System.Drawing.Graphics g, PlotContext context, YPlotArea plotArea, IndexAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = styleProvider.ResolveIndexAxisMajorGridLine(axis);
                float y1 = context.ToValueX(context.ToPixels(0, false));
                float y2 = context.ToValueX(context.ToPixels(1, false));
                // Major index grid lines are placed at context.Minimums. The ruler's major ticks
                // below use the same list, so grid lines and ticks line up.
                foreach (double value in context.Minimums)
                {
                    float x = context.ToValueY(context.ToDisplayX(value));
                    if (plotArea.Vertical)
                    {
                        ChartDrawingHelpers.DrawClippedLine(g, x, y1, x, y2, line);
                    }
                    else
                    {
                        ChartDrawingHelpers.DrawClippedLine(g, y1, x, y2, x, line);
                    }
                }
            }
        }

        private void DrawValueMajorGrid(System.Drawing.Graphics g, PlotContext context, YPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = styleProvider.ResolveValueAxisMajorGridLine(axis);
                float x1 = context.ToValueY(context.ToDisplayX(0, false));
                float x2 = context.ToValueY(context.ToDisplayX(1, false));

                // Major value grid lines are placed at context.Maximums, drawn with the axis's own
                // major grid style.
                foreach (double value in context.Maximums)
                {
                    float y = context.ToValueX(context.ToPixels(value));
                    if (plotArea.Vertical)
                    {
                        ChartDrawingHelpers.DrawClippedLine(g, x1, y, x2, y, line);
                    }
                    else
                    {
                        ChartDrawingHelpers.DrawClippedLine(g, y, x1, y, x2, line);
                    }
                }
            }
        }

        private void DrawIndexRuler(System.Drawing.Graphics g, PlotContext context, YPlotArea plotArea, IndexAxis axis)
        {
            // Ticks are drawn only inside this block, so hiding the ruler also hides both tick
            // sets.
            if (axis.RulerVisible)
            {
                Line line = styleProvider.ResolveIndexAxisRulerLine(axis);
                double from;
                float direction;
                float startX;
                float startY;
                float endX;
                float endY;

                // The ruler endpoints and the position and direction used for the ticks come from
                // one helper. This keeps the line and its ticks aligned.
                GetRulerPositions(context, axis, plotArea.Vertical, out from, out direction, out startX, out startY, out endX, out endY, TitleBounds);

                // The current mode is kept so the try and finally below can put it back after the
                // ruler line.
                SmoothingMode orig = g.SmoothingMode;
                try
                {
                    // Smoothing is switched off for the ruler line so the axis line renders with
                    // crisp edges. The finally block restores the caller's mode even if drawing
                    // throws.
                    g.SmoothingMode = SmoothingMode.None;
                    ChartDrawingHelpers.DrawClippedLine(g, startX, startY, endX, endY, line);
                }
                finally
                {
                    g.SmoothingMode = orig;
                }

                // Minor ticks use IndexMinorValues, the same positions as the minor grid lines.
                if (axis.MinorTickVisible)
                {
                    float length = axis.MinorTickLength;
                    foreach (double value in context.IndexMinorValues)
                    {
                        float x = context.ToValueY(context.ToDisplayX(value));
                        // The tick starts at the ruler's offset from the axis position and extends
                        // by the tick length. Both are scaled by TitleBounds in ratio units, and
                        // direction sets the side they grow toward.
                        float y1 = context.ToValueX(context.ToPixels(from, false) + TitleBounds * direction * axis.RulerOffset);
                        // Neither end depends on the loop value, so every tick in the set has the
                        // same offset and length.
                        float y2 = context.ToValueX(context.ToPixels(from, false) + TitleBounds * direction * (axis.RulerOffset + length));
                        if (plotArea.Vertical)
                        {
                            ChartDrawingHelpers.DrawClippedLine(g, x, y1, x, y2, line);
                        }
                        else
                        {
                            ChartDrawingHelpers.DrawClippedLine(g, y1, x, y2, x, line);
                        }
                    }
                }

                // Major ticks are drawn after the minor ones, so where positions coincide the
                // major tick ends on top.
                if (axis.MajorTickVisible)
                {
                    float length = axis.MajorTickLength;
                    foreach (double value in context.Minimums)
                    {
                        float x = context.ToValueY(context.ToDisplayX(value));
                        float y1 = context.ToValueX(context.ToPixels(from, false) + TitleBounds * direction * axis.RulerOffset);
                        float y2 = context.ToValueX(context.ToPixels(from, false) + TitleBounds * direction * (axis.RulerOffset + length));
                        if (plotArea.Vertical)
                        {
                            ChartDrawingHelpers.DrawClippedLine(g, x, y1, x, y2, line);
                        }
                        else
                        {
                            ChartDrawingHelpers.DrawClippedLine(g, y1, x, y2, x, line);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The static helper takes the offset scale as a parameter. DrawIndexRuler passes
        /// TitleBounds, the same factor it uses for its ticks.
        /// </summary>
        internal static void GetRulerPositions(PlotContext context, IndexAxis axis, bool vertical, out double position, out float direction, out float startX, out float startY, out float endX, out float endY, float scale)
        {
            // Position is in value units and direction is a sign-like factor. Both are returned to
            // callers so their ticks can use the same offset.
            AxisLayoutHelper.GetIndexAxisPosition(axis, context, out position, out direction);
            float x1 = context.ToValueY(context.ToDisplayX(0, false));
            float x2 = context.ToValueY(context.ToDisplayX(1, false));
            // The ruler line uses the same position-plus-offset formula as the tick start, so the
            // ruler sits at the base of every tick.
            float y1 = context.ToValueX(context.ToPixels(position, false) + scale * direction * axis.RulerOffset);
            if (vertical)
            {
                startX = x1;
                endX = x2;
                // In vertical mode the ruler is a horizontal line across the full index span, at
                // the offset value position.
                startY = endY = y1;
                return;
            }
            // When horizontal, the ruler runs along the other screen axis. Its start and end are
            // taken from x2 to x1, which reverses the vertical order.
            startX = endX = y1;
            startY = x2;
            endY = x1;
        }
    }
}
