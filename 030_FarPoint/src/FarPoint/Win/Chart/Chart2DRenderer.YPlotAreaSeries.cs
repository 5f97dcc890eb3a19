/*
 * Draws every series of a Y plot area and builds the scale for its index (category) axis.
 * DrawSeries works in layers: back wall, series bodies, error bars, labels, then rulers and axis
 * labels, so each layer paints over the ones before it. The body and label passes use the same
 * draw order and match each series to a Y axis by AxisId. The error-bar dictionary is created in
 * DrawSeries, handed to the body renderers, and then drawn in one clipped pass. BuildIndexScale
 * derives the axis range either from series point counts or from series date values, then sets the
 * tick arrays and, in date mode, the category positions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Represents a 2D Chart.
    /// </summary>
    public partial class Chart2DRenderer : ChartRenderer
    {
        /// <summary>
        /// Assumes contexts holds one PlotContext per Y axis, in the same order as plotArea.YAxes,
        /// because contexts[j] is always paired with YAxes[j]; index axis drawing uses contexts[0].
        /// </summary>
        private void DrawSeries(Graphics g, RectangleF bounds, ChartModel model, YPlotArea plotArea, ValueHolder holder)
        {
            // With no Y axes nothing is drawn, not even the back wall or axes. This return also
            // guards the later contexts[0] accesses.
            if (plotArea.YAxes.Count <= 0)
            {
                return;
            }

            PlotContext[] contexts = CreateAxisLayouts(g, bounds, model, plotArea);
            // A reversed Z axis flips the draw order so later-painted series change. With three
            // series, i = 0 picks index 2 and i = 2 picks index 0.
            bool reverse = plotArea.ZAxis.Reverse;
            DrawBackWall(g, contexts, plotArea);
            // Ends as the index of the last drawn histogram, or -1 if an invisible histogram is
            // met afterwards, or 0 if neither happens. It is passed to DrawIndexAxisLabels.
            int histogramIndex = 0;

            // Keyed by series and passed to the body renderers. Nothing in this method adds
            // entries, so any error bars drawn below come from those calls.
            Dictionary<Series, ErrorBarElement[]> strokeGroupLookup = new Dictionary<Series, ErrorBarElement[]>();
            for (int i = 0; i < plotArea.Series.Count; i++)
            {
                int seriesIndex = (reverse ? (plotArea.Series.Count - 1 - i) : i);
                if (GetSeriesVisible(plotArea.Series[seriesIndex]))
                {
                    if (plotArea.Series[seriesIndex] is HistogramSeries)
                    {
                        histogramIndex = seriesIndex;
                    }

                    // Searches for the Y axis whose AxisId equals the series' YAxisId. The first
                    // match draws the series and breaks, so a series whose axis id matches no axis
                    // is not drawn at all.
                    for (int j = 0; j < plotArea.YAxes.Count; j++)
                    {
                        // A mix series is handled on the first axis iteration regardless of ids,
                        // because DrawMixSeries resolves each component's own axis.
                        if (plotArea.Series[seriesIndex] is IMixSeries)
                        {
                            this.DrawMixSeries(g, plotArea, contexts, plotArea.Series[seriesIndex] as IMixSeries, holder, seriesIndex, strokeGroupLookup);
                            break;
                        }

                        // Precondition: every series that is not an IMixSeries must be a YSeries,
                        // or this cast throws InvalidCastException.
                        if (((YSeries)plotArea.Series[seriesIndex]).YAxisId == plotArea.YAxes[j].AxisId)
                        {
                            // The type checks run in this order and the first one that matches
                            // wins.
                            if (plotArea.Series[seriesIndex] is BarSeries)
                            {
                                DrawBarSeries(g, contexts[j], plotArea, (BarSeries)plotArea.Series[seriesIndex], seriesIndex, holder, strokeGroupLookup);
                            }
                            else if (plotArea.Series[seriesIndex] is ClusteredBarSeries)
                            {
                                PaintClusteredBars(g, contexts[j], plotArea, (ClusteredBarSeries)plotArea.Series[seriesIndex], seriesIndex, strokeGroupLookup);
                            }
                            else if (plotArea.Series[seriesIndex] is StackedBarSeries)
                            {
                                PaintStackedBars(g, contexts[j], plotArea, (StackedBarSeries)plotArea.Series[seriesIndex], seriesIndex, strokeGroupLookup);
                            }
                            else if (plotArea.Series[seriesIndex] is PointSeries)
                            {
                                PaintPoints(g, contexts[j], plotArea, (PointSeries)plotArea.Series[seriesIndex], seriesIndex);
                            }
                            else if (plotArea.Series[seriesIndex] is StackedPointSeries)
                            {
                                PaintStackedPoints(g, contexts[j], plotArea, (StackedPointSeries)plotArea.Series[seriesIndex], seriesIndex);
                            }
                            else if (plotArea.Series[seriesIndex] is LineSeries)
                            {
                                DrawLineSeries(g, contexts[j], plotArea, (LineSeries)plotArea.Series[seriesIndex], seriesIndex, holder, strokeGroupLookup);
                            }
                            else if (plotArea.Series[seriesIndex] is StackedLineSeries)
                            {
                                DrawStackedLineSeries(g, contexts[j], plotArea, (StackedLineSeries)plotArea.Series[seriesIndex], seriesIndex, strokeGroupLookup);
                            }
                            else if (plotArea.Series[seriesIndex] is AreaSeries)
                            {
                                PaintArea(g, contexts[j], plotArea, (AreaSeries)plotArea.Series[seriesIndex], seriesIndex, strokeGroupLookup);
                            }
                            else if (plotArea.Series[seriesIndex] is StackedAreaSeries)
                            {
                                PaintStackedArea(g, contexts[j], plotArea, (StackedAreaSeries)plotArea.Series[seriesIndex], seriesIndex, strokeGroupLookup);
                            }
                            else if (plotArea.Series[seriesIndex] is HighLowCloseSeries)
                            {
                                PaintHighLowClose(g, contexts[j], plotArea, (HighLowCloseSeries)plotArea.Series[seriesIndex], seriesIndex, strokeGroupLookup);
                            }
                            else if (plotArea.Series[seriesIndex] is OpenHighLowCloseSeries)
                            {
                                DrawOhlcLines(g, contexts[j], plotArea, (OpenHighLowCloseSeries)plotArea.Series[seriesIndex], seriesIndex);
                            }
                            else if (plotArea.Series[seriesIndex] is CandlestickSeries)
                            {
                                DrawCandlesticks(g, contexts[j], plotArea, (CandlestickSeries)plotArea.Series[seriesIndex], seriesIndex, strokeGroupLookup);
                            }
                            else if (plotArea.Series[seriesIndex] is HighLowBarSeries)
                            {
                                DrawHighLowBars(g, contexts[j], plotArea, (HighLowBarSeries)plotArea.Series[seriesIndex], seriesIndex);
                            }
                            else if (plotArea.Series[seriesIndex] is HighLowAreaSeries)
                            {
                                DrawHighLow(g, contexts[j], plotArea, (HighLowAreaSeries)plotArea.Series[seriesIndex], seriesIndex);
                            }
                            else if (plotArea.Series[seriesIndex] is WaterfallSeries)
                            {
                                DrawWaterfall(g, contexts[j], plotArea, (WaterfallSeries)plotArea.Series[seriesIndex], seriesIndex, holder);
                            }
                            else if (plotArea.Series[seriesIndex] is BoxWhiskerSeries)
                            {
                                DrawBoxWhiskers(g, contexts[j], plotArea, (BoxWhiskerSeries)plotArea.Series[seriesIndex], seriesIndex, holder);
                            }
                            else
                            {
                                // A series of none of the listed types moves on to the next axis.
                                // It ends up tried against every axis and is never drawn.
                                if (!(plotArea.Series[seriesIndex] is ClusteredBoxWhiskerSeries))
                                {
                                    continue;
                                }

                                DrawClusteredBoxWhiskers(g, contexts[j], plotArea, (ClusteredBoxWhiskerSeries)plotArea.Series[seriesIndex], seriesIndex, holder);
                            }

                            break;
                        }
                    }

                    // A visible IChartDataHost series ends the body pass, so series that come
                    // after it in draw order are not drawn. A non-host series continues to the
                    // next series, skipping the histogram reset below.
                    if (!(plotArea.Series[seriesIndex] is IChartDataHost))
                    {
                        continue;
                    }

                    break;
                }

                // Reached only for invisible series, because visible ones either continue or break
                // above. An invisible histogram clears histogramIndex to -1.
                if (plotArea.Series[seriesIndex] is HistogramSeries)
                {
                    histogramIndex = -1;
                }
            }

            // Error bars of every axis are clipped to the first context's plot bounds. The saved
            // state is restored afterwards so labels and axes can draw outside that rectangle.
            GraphicsState gstate = g.Save();
            g.IntersectClip(contexts[0].PlotBounds);
            foreach (KeyValuePair<Series, ErrorBarElement[]> item in strokeGroupLookup)
            {
                ErrorBarElement[] value = item.Value;
                Series key = item.Key;
                // Series whose entry is null or empty are skipped.
                if (value != null && value.Length != 0)
                {
                    ChartDrawingHelpers.DrawErrorBars(g, key, value, plotArea.Vertical, styleProvider);
                }
            }

            g.Restore(gstate);
            // The label pass repeats the body pass's order, axis matching and data-host stop, so
            // labels paint above all bodies and error bars.
            for (int k = 0; k < plotArea.Series.Count; k++)
            {
                int labelSeriesIndex = (reverse ? (plotArea.Series.Count - 1 - k) : k);
                if (GetSeriesVisible(plotArea.Series[labelSeriesIndex]))
                {
                    for (int l = 0; l < plotArea.YAxes.Count; l++)
                    {
                        if (plotArea.Series[labelSeriesIndex] is IMixSeries)
                        {
                            // Draws labels for each component of the mix series, using the
                            // component's own axis.
                            this.DrawMixSeriesOverlay(g, plotArea, contexts, plotArea.Series[labelSeriesIndex] as IMixSeries, labelSeriesIndex);
                            break;
                        }

                        if (((YSeries)plotArea.Series[labelSeriesIndex]).YAxisId == plotArea.YAxes[l].AxisId)
                        {
                            if (plotArea.Series[labelSeriesIndex] is BarSeries)
                            {
                                DrawBarLabels(g, contexts[l], plotArea, (BarSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is ClusteredBarSeries)
                            {
                                PaintClusteredLabels(g, contexts[l], plotArea, (ClusteredBarSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is StackedBarSeries)
                            {
                                PaintStackedLabels(g, contexts[l], plotArea, (StackedBarSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is PointSeries)
                            {
                                PaintPointLabels(g, contexts[l], plotArea, (PointSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is StackedPointSeries)
                            {
                                PaintStackedPointLabels(g, contexts[l], plotArea, (StackedPointSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is LineSeries)
                            {
                                DrawLabels(g, contexts[l], plotArea, (LineSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is StackedLineSeries)
                            {
                                DrawStackedLabels(g, contexts[l], plotArea, (StackedLineSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is AreaSeries)
                            {
                                PaintAreaLabels(g, contexts[l], plotArea, (AreaSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is StackedAreaSeries)
                            {
                                PaintStackedAreaLabels(g, contexts[l], plotArea, (StackedAreaSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is HighLowCloseSeries)
                            {
                                PaintHighLowCloseLabels(g, contexts[l], plotArea, (HighLowCloseSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is OpenHighLowCloseSeries)
                            {
                                DrawOhlcLabels(g, contexts[l], plotArea, (OpenHighLowCloseSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is CandlestickSeries)
                            {
                                DrawCandlestickLabels(g, contexts[l], plotArea, (CandlestickSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is HighLowBarSeries)
                            {
                                DrawHighLowBarLabels(g, contexts[l], plotArea, (HighLowBarSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is HighLowAreaSeries)
                            {
                                DrawHighLowLabels(g, contexts[l], plotArea, (HighLowAreaSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is WaterfallSeries)
                            {
                                DrawWaterfallLabels(g, contexts[l], plotArea, (WaterfallSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else if (plotArea.Series[labelSeriesIndex] is BoxWhiskerSeries)
                            {
                                // Box-whisker outliers are drawn here, in the label pass, and not
                                // with the bodies.
                                DrawBoxWhiskerOutliers(g, contexts[l], plotArea, (BoxWhiskerSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }
                            else
                            {
                                if (!(plotArea.Series[labelSeriesIndex] is ClusteredBoxWhiskerSeries))
                                {
                                    // As in the body pass, an unlisted series type skips to the
                                    // next axis and never gets labels.
                                    continue;
                                }

                                DrawClusteredBoxWhiskerLabels(g, contexts[l], plotArea, (ClusteredBoxWhiskerSeries)plotArea.Series[labelSeriesIndex], labelSeriesIndex);
                            }

                            break;
                        }
                    }

                    // A visible data host stops the label loop at the same series where the body
                    // loop stopped.
                    if (plotArea.Series[labelSeriesIndex] is IChartDataHost)
                    {
                        break;
                    }
                }
            }

            // There is one index ruler, on the first context, and one value ruler per Y axis. All
            // rulers are drawn before any axis labels.
            DrawIndexRuler(g, contexts[0], plotArea, plotArea.XAxis);
            for (int m = 0; m < plotArea.YAxes.Count; m++)
            {
                DrawAxisRuler(g, contexts[m], plotArea, plotArea.YAxes[m]);
            }

            // Receives the histogramIndex left by the body pass: 0 when no histogram was seen.
            DrawIndexAxisLabels(g, contexts[0], plotArea, plotArea.XAxis, histogramIndex);
            for (int n = 0; n < plotArea.YAxes.Count; n++)
            {
                DrawValueAxisLabels(g, contexts[n], plotArea, plotArea.YAxes[n]);
            }
        }

        /// <summary>
        /// Draws each component of a mix series on the context of that component's own Y axis. Bar
        /// components receive seriesIndex and line components receive seriesIndex + 1. A component
        /// of another type, or one whose axis id is not found, is skipped. Each component must be a
        /// YSeries; otherwise the `as` cast yields null and reading YAxisId throws.
        /// </summary>
        private void DrawMixSeries(Graphics g, YPlotArea plotArea, PlotContext[] contexts, IMixSeries mixSeries, ValueHolder holder, int seriesIndex, Dictionary<Series, ErrorBarElement[]> errorBars)
        {
            foreach (Series item in mixSeries.Series)
            {
                int axisIndex = FindAxisIndex(plotArea.YAxes, (item as YSeries).YAxisId);
                if (axisIndex >= 0)
                {
                    if (item is BarSeries)
                    {
                        this.DrawBarSeries(g, contexts[axisIndex], plotArea, (BarSeries)item, seriesIndex, holder, errorBars);
                    }
                    else if (item is LineSeries)
                    {
                        this.DrawLineSeries(g, contexts[axisIndex], plotArea, (LineSeries)item, seriesIndex + 1, holder, errorBars);
                    }
                }
            }
        }

        /// <summary>
        /// Label counterpart of DrawMixSeries with the same axis lookup and type filtering, except
        /// both bar and line components receive seriesIndex unchanged.
        /// </summary>
        private void DrawMixSeriesOverlay(Graphics g, YPlotArea plotArea, PlotContext[] contexts, IMixSeries mixSeries, int seriesIndex)
        {
            foreach (Series item in mixSeries.Series)
            {
                int axisIndex = this.FindAxisIndex(plotArea.YAxes, (item as YSeries).YAxisId);
                if (axisIndex > -1)
                {
                    if (item is BarSeries)
                    {
                        this.DrawBarLabels(g, contexts[axisIndex], plotArea, (BarSeries)item, seriesIndex);
                    }
                    else if (item is LineSeries)
                    {
                        this.DrawLabels(g, contexts[axisIndex], plotArea, (LineSeries)item, seriesIndex);
                    }
                }
            }
        }


        /// <summary>
        /// Linear search returning the position of the first axis whose AxisId equals axisId.
        /// Duplicate ids resolve to the earliest one, and -1 means no match.
        /// </summary>
        private int FindAxisIndex(ValueAxisCollection axes, int axisId)
        {
            for (int i = 0; i < axes.Count; i++)
            {
                if (axisId == axes[i].AxisId)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Builds the scale of the index axis. In category mode the range runs from 0 to the
        /// largest point count minus one. In date mode it runs from the smallest to the largest
        /// finite series value.
        /// </summary>
        private AxisScale BuildIndexScale(YPlotArea plotArea, IndexAxis axis)
        {
            AxisScale scale = new AxisScale();
            // Date mode applies only to Date and Automatic axes. They differ only in the flag
            // passed to IsDateTimeCategoryData; every other axis type uses category positions.
            bool useDateValues = (axis.AxisType == IndexAxisType.Date && ChartHelpers.IsDateTimeCategoryData(plotArea, false)) || ((axis.AxisType == IndexAxisType.Automatic) && ChartHelpers.IsDateTimeCategoryData(plotArea, true));
            scale.UseDateValues = useDateValues;
            bool autoMinimum = axis.AutoMinimum;
            bool autoMaximum = axis.AutoMaximum;
            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;
            bool requiresRescale = RequiresAxisRescale(plotArea, null);
            scale.RequiresRescale = requiresRescale;
            bool tickBetween = axis.TickBetween;
            double minimum = (autoMinimum ? double.MaxValue : axis.Minimum);
            double maximum = (autoMaximum ? double.MinValue : axis.Maximum);
            // Manual units are rounded up: a major unit of 2.3 becomes 3. The minor unit goes to
            // the next half, so 0.7 becomes ceil(1.4)/2 = 1.0 and 0.3 becomes 0.5. Auto units
            // start at one category.
            double majorUnit = (autoMajorUnit ? 1.0 : Math.Ceiling(axis.MajorUnit));
            double minorUnit = (autoMinorUnit ? 1.0 : (Math.Ceiling(axis.MinorUnit * 2.0) / 2.0));
            double labelUnit = (autoLabelUnit ? 1.0 : Math.Ceiling(axis.LabelUnit));
            // Each series is read as a YSeries. The loop stops after the first visible data host.
            foreach (YSeries series in plotArea.Series)
            {
                bool seriesVisible = GetSeriesVisible(series);
                bool isDataHost = seriesVisible && series is IChartDataHost;
                // A visible histogram is calculated before its Count or minimum/maximum are read.
                if (series is HistogramSeries & seriesVisible)
                {
                    (series as HistogramSeries).EnsureCalculated();
                }

                if (autoMinimum)
                {
                    if (useDateValues)
                    {
                        double seriesMinimum = series.GetMinimum();
                        if (ChartHelpers.IsFiniteValue(seriesMinimum))
                        {
                            minimum = Math.Min(minimum, seriesMinimum);
                        }
                    }
                    else
                    {
                        // In category mode the minimum only needs to reach 0; any series at all
                        // pulls MaxValue down to 0.
                        minimum = Math.Min(minimum, 0.0);
                    }
                }

                if (autoMaximum)
                {
                    if (useDateValues)
                    {
                        double seriesMaximum = series.GetMaximum();
                        if (ChartHelpers.IsFiniteValue(seriesMaximum))
                        {
                            maximum = Math.Max(maximum, seriesMaximum);
                        }
                    }
                    else
                    {
                        // Visible data hosts and every non-host series (visible or not) contribute
                        // Count - 1, so 5 points give 4. An invisible data host contributes only
                        // 0.
                        maximum = ((isDataHost || !(series is IChartDataHost)) ? Math.Max(maximum, series.Count - 1.0) : Math.Max(maximum, 0.0));
                    }
                }

                if (isDataHost)
                {
                    break;
                }
            }

            if (useDateValues)
            {
                // Date bounds are floored to whole units: 10.7 becomes 10.
                minimum = Math.Floor(minimum);
                maximum = Math.Floor(maximum);
            }

            // True only when both auto ends kept their sentinels, for example when there are no
            // series or, in date mode, no finite values. It is computed before the calls below
            // overwrite the bounds.
            bool noData = minimum == double.MaxValue && maximum == double.MinValue;
            // Both adjustments receive the same flag, which is true only when ticks sit between
            // categories, a rescale is required, and at least one end is automatic.
            minimum = ChartHelpers.ResolveUnsetMaximum(minimum, maximum, tickBetween && requiresRescale && (autoMinimum || autoMaximum));
            maximum = ChartHelpers.EnsureMaximumAboveMinimum(minimum, maximum, tickBetween && requiresRescale && (autoMinimum || autoMaximum));
            if (autoMinorUnit)
            {
                // With an auto major unit of 1, the minor unit becomes 0.5.
                minorUnit = majorUnit / 2.0;
            }

            if (autoLabelUnit)
            {
                labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
            }

            // Half offsets widen only the automatic ends; a fixed end stays exactly as the user
            // set it.
            if (autoMinimum)
            {
                minimum = ChartHelpers.SubtractHalfOffset(minimum, tickBetween && requiresRescale);
            }

            if (autoMaximum)
            {
                maximum = ChartHelpers.AddHalfOffset(maximum, tickBetween && requiresRescale);
            }
            scale.TickBetween = tickBetween;
            // In date mode with both ends fixed, the scale is widened by half a unit each side, so
            // 10..20 becomes 9.5..20.5. The tick arrays below still use the unwidened 10..20.
            scale.Minimum = (useDateValues && !autoMinimum && !autoMaximum) ? (minimum - 0.5) : minimum;
            scale.Maximum = (useDateValues && !autoMinimum && !autoMaximum) ? (maximum + 0.5) : maximum;

            scale.Inverted = axis.Reverse;
            scale.MajorTickValues = ChartHelpers.GetTickValues(minimum, maximum, majorUnit, tickBetween);
            scale.MinorTickValues = ChartHelpers.GetTickValuesWithHalfShift(minimum, maximum, minorUnit, tickBetween);
            // Label ticks always pass false for tickBetween, unlike the major ticks.
            scale.LabelTickValues = ChartHelpers.GetTickValues(minimum, maximum, labelUnit, false);
            if (useDateValues)
            {
                double range = maximum - minimum;
                // A date range of more than 32767 units falls back to non-date values. In that
                // case DateTickValues and category positions are not assigned here.
                if (range > 32767.0)
                {
                    scale.UseDateValues = false;
                }
                else
                {
                    // Date ticks step one unit at a time from minimum to maximum.
                    var dateTicks = ChartHelpers.GetTickValuesTruncated(minimum, maximum, 1.0, false, useDateValues);
                    scale.DateTickValues = dateTicks;
                    // noData is passed so category positions can be assigned for an axis that no
                    // series contributed to.
                    AssignCategoryPositions(plotArea, scale, minimum, noData);
                }
            }

            return scale;
        }
    }
}
