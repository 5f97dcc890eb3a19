/*
 * Builds, hit-tests and paints polar area series and radar charts inside the 2D renderer. For each
 * series kind, a Create...Shapes method turns data values into device-space shapes and label
 * elements. The hit-test, paint and label-paint methods each call it again and then read those
 * shapes, so geometry is rebuilt on every call rather than kept between calls. Radar drawing first
 * builds one coordinate mapper per value axis, all sharing one category scale. PaintRadar then
 * layers the back wall, rulers, series shapes, series labels and axis text in that order.
 * HitTestRadar walks the series in reverse paint order and falls back to the axes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Chart
{
    public partial class Chart2DRenderer : ChartRenderer
    {
        #region Polar

        // Contour

        private AreaGroup CreatePolarAreaShapes(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarAreaSeries series, int seriesIndex)
        {
            // One slot per data point. A slot stays null when that point produces no wedge or no
            // label, and every caller skips null slots.
            AreaGroup group = new AreaGroup(series.Count);
            // Device position of the polar origin, data point (0, 0). Every wedge uses it as its
            // third vertex, so all wedges fan out from one centre.
            float originX = coordinates.XToLocation(coordinates.PointToX(0, 0, false, false));
            float originY = coordinates.YToLocation(coordinates.PointToY(0, 0, false, false));
            // Values of the previous point. They are read only when index > 0, so the initial
            // zeros never act as a real point.
            double previousX = 0;
            double previousY = 0;
            for (int index = 0; index < series.Count; index++)
            {
                double xValue = series.XValues[index];
                double yValue = series.YValues[index];
                // A point with a non-finite X or Y produces neither a wedge nor a label.
                if (ChartHelpers.IsFiniteValue(xValue) && ChartHelpers.IsFiniteValue(yValue))
                {
                    // The wedge ending at point index spans from point index-1 to point index and
                    // goes into slot index, so slot 0 stays empty for an open contour.
                    // previousX/previousY are updated even for non-finite points, so a gap at
                    // point k drops the wedges in both slot k and slot k+1.
                    if (index > 0 && ChartHelpers.IsFiniteValue(previousX) && ChartHelpers.IsFiniteValue(previousY))
                    {
                        float x1 = coordinates.XToLocation(coordinates.GetPointX(previousX, previousY));
                        float y1 = coordinates.YToLocation(coordinates.GetPointY(previousX, previousY));
                        float x2 = coordinates.XToLocation(coordinates.GetPointX(xValue, yValue));
                        float y2 = coordinates.YToLocation(coordinates.GetPointY(xValue, yValue));
                        // Projection can still produce non-finite device coordinates. Such wedges
                        // are left out rather than stored with invalid vertices.
                        if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
                        {
                            group.Areas[index] = new AreaSegment(x1, y1, x2, y2, originX, originY);
                        }
                    }
                    // Labels do not depend on wedges. A point inside the coordinate range gets a
                    // label even when it has no wedge, for example point 0 of an open contour.
                    if (series.LabelVisible && coordinates.IsInRange(xValue, yValue))
                    {
                        float labelX = coordinates.XToLocation(coordinates.GetPointX(xValue, yValue));
                        float labelY = coordinates.YToLocation(coordinates.GetPointY(xValue, yValue));
                        string text;
                        bool textFlag;
                        // The out flag is unused here. PaintPolarAreaLabels fetches the text again
                        // and passes that flag to the label renderer.
                        text = ChartHelpers.GetPlotPointText(plotArea, series, index, out textFlag);
                        if (text.Length > 0)
                        {
                            Font font = styleProvider.ResolveSeriesLabelFont(series, seriesIndex, index);
                            bool scaled = false;
                            // When TitleBounds differs from 1, the resolved font is swapped for
                            // the font ScaleFont returns. Only that scaled font is disposed below,
                            // after the label element has been built with it; the style provider's
                            // font is not disposed here.
                            if (TitleBounds != 1)
                            {
                                font = ChartDrawingHelpers.ScaleFont(font, TitleBounds);
                                scaled = true;
                            }
                            // For polar areas the label's anchor box has zero size, because both
                            // corners are the point itself.
                            group.Labels[index] = new BarLabelElement(graphics, base.TitleBounds.Size, labelX, labelY, labelX, labelY, text, font, series.LabelTextDirection, series.LabelRotationAngle, index).GetOwner();
                            if (scaled)
                            {
                                font.Dispose();
                            }
                        }
                    }
                }
                previousX = xValue;
                previousY = yValue;
            }
            // Closing the contour adds the wedge from the last point back to the first and puts it
            // in slot 0, which the main loop never fills. With four points, slots 1 to 3 hold
            // p0-p1, p1-p2 and p2-p3, and slot 0 gets p3-p0. After the loop, previousX/previousY
            // hold the last point's values.
            if (series.CloseContour && series.Count > 1)
            {
                double firstX = series.XValues[0];
                double firstY = series.YValues[0];
                if (ChartHelpers.IsFiniteValue(firstX) && ChartHelpers.IsFiniteValue(firstY) && ChartHelpers.IsFiniteValue(previousX) && ChartHelpers.IsFiniteValue(previousY))
                {
                    float x1 = coordinates.XToLocation(coordinates.GetPointX(previousX, previousY));
                    float y1 = coordinates.YToLocation(coordinates.GetPointY(previousX, previousY));
                    float x2 = coordinates.XToLocation(coordinates.GetPointX(firstX, firstY));
                    float y2 = coordinates.YToLocation(coordinates.GetPointY(firstX, firstY));
                    if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
                    {
                        group.Areas[0] = new AreaSegment(x1, y1, x2, y2, originX, originY);
                    }
                }
            }
            return group;
        }

        /// <summary>
        /// Rebuilds the wedges and reports the first wedge, in slot order, whose triangle (origin
        /// plus its two data points) contains the point. The reported index is the slot: the
        /// wedge's ending point, or 0 for the closing wedge.
        /// </summary>
        private HitTest HitTestPolarArea(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarAreaSeries series, int seriesIndex, float x, float y)
        {
            AreaGroup group = CreatePolarAreaShapes(graphics, coordinates, plotArea, series, seriesIndex);
            for (int index = 0; index < series.Count; index++)
            {
                // Null slots had no valid wedge and are passed over.
                AreaSegment segment = group.Areas[index];
                if (segment != null)
                {
                    float x1 = segment.FirstValue;
                    float y1 = segment.SecondValue;
                    float x2 = segment.ThirdValue;
                    float y2 = segment.FourthValue;
                    float originX = segment.FifthValue;
                    float originY = segment.SixthValue;
                    if (ChartDrawingHelpers.TriangleSignTest(x, y, originX, originY, x1, y1, x2, y2))
                    {
                        return new SeriesHitTest(plotArea, null, series, index);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Paints the wedges in two passes, all fills first and then all edges, so no later wedge's
        /// fill can cover an earlier wedge's border.
        /// </summary>
        private void PaintPolarArea(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarAreaSeries series, int seriesIndex)
        {
            AreaGroup group = CreatePolarAreaShapes(graphics, coordinates, plotArea, series, seriesIndex);
            // One rectangle around the whole wedge group is passed to every fill, so all wedges
            // lay out their fill against the same bounds.
            RectangleF bounds = group.CalculateBounds();
            bool closed = series.CloseContour;
            // The graphics state is saved before clipping. The Restore at the end removes both the
            // clip and the smoothing-mode changes made in the loops.
            GraphicsState state = graphics.Save();
            graphics.IntersectClip(coordinates.PlotBounds);
            for (int index = 0; index < series.Count; index++)
            {
                AreaSegment segment = group.Areas[index];
                if (segment != null)
                {
                    float x1 = segment.FirstValue;
                    float y1 = segment.SecondValue;
                    float x2 = segment.ThirdValue;
                    float y2 = segment.FourthValue;
                    float originX = segment.FifthValue;
                    float originY = segment.SixthValue;
                    Fill fill = styleProvider.ResolvePolarAreaFill(series, seriesIndex, index);
                    // For an open contour, slot 1 holds the first wedge and slot Count-1 the last,
                    // and these flags tell the fill helper so. For a closed contour neither flag
                    // is ever set.
                    bool isFirst = !closed && index == 1;
                    bool isLast = !closed && index == series.Count - 1;
                    // Fills are drawn with smoothing off, and anti-aliasing is switched back on
                    // after each fill.
                    graphics.SmoothingMode = SmoothingMode.None;
                    ChartDrawingHelpers.FillTriangle(graphics, originX, x1, x2, originY, y1, y2, isFirst, isLast, fill, bounds);
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    // Each wedge resolves its own fill, so each fill's resources are released
                    // right after that wedge.
                    fill.ReleaseResources(AntiAlias);
                }
            }
            for (int index = 0; index < series.Count; index++)
            {
                AreaSegment segment = group.Areas[index];
                if (segment != null)
                {
                    float x1 = segment.FirstValue;
                    float y1 = segment.SecondValue;
                    float x2 = segment.ThirdValue;
                    float y2 = segment.FourthValue;
                    float originX = segment.FifthValue;
                    float originY = segment.SixthValue;
                    // The border is resolved per point index, so each wedge's edges can be styled
                    // on their own. The first/last flags below follow the same rule as in the fill
                    // pass.
                    Line border = styleProvider.ResolvePolarAreaBorder(series, seriesIndex, index);
                    bool isFirst = !closed && index == 1;
                    bool isLast = !closed && index == series.Count - 1;
                    ChartDrawingHelpers.DrawTriangleEdges(graphics, originX, x1, x2, originY, y1, y2, isFirst, isLast, border);
                }
            }
            graphics.Restore(state);
        }

        // CONTOUR Labels

        private void PaintPolarAreaLabels(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarAreaSeries series, int seriesIndex)
        {
            // Shapes are rebuilt here only for their label elements; the wedge slots are ignored.
            AreaGroup group = CreatePolarAreaShapes(graphics, coordinates, plotArea, series, seriesIndex);
            SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
            renderer.IsActive = AntiAlias;
            renderer.FontScale = this.lineScale;
            for (int index = 0; index < series.Count; index++)
            {
                PaddedTextElement label = group.Labels[index];
                if (label != null)
                {
                    string text;
                    bool textFlag;
                    text = ChartHelpers.GetPlotPointText(plotArea, series, index, out textFlag);
                    renderer.DrawSeriesLabel(graphics, label, text, styleProvider, series, seriesIndex, index, textFlag);
                }
            }
        }

        #endregion

        #region Radar

        // HitTest

        private HitTest HitTestRadar(Graphics graphics, RectangleF rect, ChartModel model, RadarPlotArea plotArea, float x, float y)
        {
            HitTest hitTest = null;
            if (plotArea.YAxes.Count > 0)
            {
                // Mappers are built the same way PaintRadar builds them, so hit positions match
                // what was painted.
                RadarCoordinateMapper[] mappers = CreateRadarLayouts(graphics, rect, model, plotArea);
                // Series are tested from last to first, the reverse of paint order, so the series
                // drawn on top is hit first. The loop stops as soon as any test returns a hit.
                for (int seriesIndex = plotArea.Series.Count - 1; hitTest == null && seriesIndex >= 0; seriesIndex--)
                {
                    RadarSeries series = (RadarSeries)plotArea.Series[seriesIndex];
                    if (GetSeriesVisible(series))
                    {
                        // A series uses the mapper of the first value axis whose AxisId matches
                        // its YAxisId; mappers are indexed in step with YAxes. A series that
                        // matches no axis is neither tested nor painted.
                        for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                        {
                            if (series.YAxisId == plotArea.YAxes[axisIndex].AxisId)
                            {
                                if (series is RadarPointSeries)
                                {
                                    hitTest = HitTestPointSeries(graphics, mappers[axisIndex], plotArea, (RadarPointSeries)series, seriesIndex, x, y);
                                }
                                else if (series is RadarLineSeries)
                                {
                                    hitTest = HitTestLineSeries(graphics, mappers[axisIndex], plotArea, (RadarLineSeries)series, seriesIndex, x, y);
                                }
                                else if (series is RadarAreaSeries)
                                {
                                    hitTest = HitTestRadarArea(graphics, mappers[axisIndex], plotArea, (RadarAreaSeries)series, seriesIndex, x, y);
                                }
                                break;
                            }
                        }
                    }
                }
                // When no series is hit, the index axis is tested first and then each value axis
                // in order. All of these axis tests use the first mapper.
                if (hitTest == null)
                {
                    RadarCoordinateMapper mapper = mappers[0];
                    hitTest = HitTestRadarIndexAxis(graphics, mapper, plotArea, plotArea.XAxis, x, y);
                    if (hitTest == null)
                    {
                        foreach (RadarValueAxis axis in plotArea.YAxes)
                        {
                            hitTest = HitTestRadarValueAxis(graphics, mapper, plotArea, axis, x, y);
                            if (hitTest != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return hitTest;
        }

        private void PaintRadar(Graphics graphics, RectangleF rect, ChartModel model, RadarPlotArea plotArea)
        {
            // With no value axes there are no mappers, so neither painting nor hit testing does
            // anything.
            if (plotArea.YAxes.Count > 0)
            {
                RadarCoordinateMapper[] mappers = CreateRadarLayouts(graphics, rect, model, plotArea);
                // Layer order: back wall with stripes and grids, rulers, series shapes, series
                // labels, then axis labels and titles. This order keeps all text above all shapes.
                PaintBackWall(graphics, mappers, plotArea, plotArea.BackWall);
                PaintIndexRuler(graphics, mappers[0], plotArea, plotArea.XAxis);
                // Each value ruler uses its own axis' mapper, because each value axis has its own
                // value scale.
                for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                {
                    PaintValueRuler(graphics, mappers[axisIndex], plotArea, plotArea.YAxes[axisIndex]);
                }
                for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
                {
                    RadarSeries series = (RadarSeries)plotArea.Series[seriesIndex];
                    if (GetSeriesVisible(series))
                    {
                        for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                        {
                            if (series.YAxisId == plotArea.YAxes[axisIndex].AxisId)
                            {
                                if (series is RadarPointSeries)
                                {
                                    PaintPointSeries(graphics, mappers[axisIndex], plotArea, (RadarPointSeries)series, seriesIndex);
                                }
                                else if (series is RadarLineSeries)
                                {
                                    PaintRadarLineSeries(graphics, mappers[axisIndex], plotArea, (RadarLineSeries)series, seriesIndex);
                                }
                                else if (series is RadarAreaSeries)
                                {
                                    PaintRadarAreaSeries(graphics, mappers[axisIndex], plotArea, (RadarAreaSeries)series, seriesIndex);
                                }
                                break;
                            }
                        }
                    }
                }
                // Labels get a separate pass after every series body has been painted, so no later
                // series can cover an earlier series' labels.
                for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
                {
                    RadarSeries series = (RadarSeries)plotArea.Series[seriesIndex];
                    if (GetSeriesVisible(series))
                    {
                        for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                        {
                            if (series.YAxisId == plotArea.YAxes[axisIndex].AxisId)
                            {
                                if (series is RadarPointSeries)
                                {
                                    PaintPointLabels(graphics, mappers[axisIndex], plotArea, (RadarPointSeries)series, seriesIndex);
                                }
                                else if (series is RadarLineSeries)
                                {
                                    PaintRadarLineLabels(graphics, mappers[axisIndex], plotArea, (RadarLineSeries)series, seriesIndex);
                                }
                                else if (series is RadarAreaSeries)
                                {
                                    PaintRadarAreaLabels(graphics, mappers[axisIndex], plotArea, (RadarAreaSeries)series, seriesIndex);
                                }
                                break;
                            }
                        }
                    }
                }
                // Axis labels and titles come last: the index axis with the first mapper, then
                // each value axis with its own mapper.
                PaintIndexAxis(graphics, mappers[0], plotArea, plotArea.XAxis);
                for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                {
                    PaintValueAxis(graphics, mappers[axisIndex], plotArea, plotArea.YAxes[axisIndex]);
                }
            }
        }

        // Grid / Axis

        private EmptyChartData CreateCategoryScale(RadarPlotArea plotArea, RadarIndexAxis axis)
        {
            // Category scale for the spokes. Minimum is 0 and maximum is the point count of the
            // longest series, but never less than 3.
            EmptyChartData scale = new EmptyChartData();

            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;

            double minimum = 0;
            double maximum = 3;

            // User-set units are rounded up to whole categories, so a MajorUnit of 2.3 becomes 3.
            // Automatic units start at 1.
            double majorUnit = autoMajorUnit ? 1 : Math.Ceiling(axis.MajorUnit);
            double minorUnit = autoMinorUnit ? 1 : Math.Ceiling(axis.MinorUnit);
            double labelUnit = autoLabelUnit ? 1 : Math.Ceiling(axis.LabelUnit);

            // Example: series with 5 and 7 points give a maximum of 7. If every series has 2
            // points, the maximum stays at 3.
            foreach (RadarSeries series in plotArea.Series)
            {
                maximum = Math.Max(maximum, series.Count);
            }

            // An automatic label unit is derived from the category range and the major unit.
            if (autoLabelUnit)
            {
                labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
            }

            scale.Minimum = minimum;
            scale.Maximum = maximum;
            scale.Inverted = axis.Reverse;
            // Tick lists cover category indices 0 to maximum-1, one per point position, so seven
            // categories give ticks over 0 to 6 while Maximum itself stays 7.
            scale.MajorValues = ChartHelpers.GetTickValues(minimum, maximum - 1, majorUnit, false);
            scale.MinorValues = ChartHelpers.GetTickValuesWithHalfShift(minimum, maximum - 1, minorUnit, false);
            scale.LabelTickValues = ChartHelpers.GetLinearTickValues(minimum, maximum - 1, labelUnit);

            return scale;
        }

        /// <summary>
        /// Builds the value scale for one radar axis from the series whose YAxisId equals that
        /// axis' AxisId.
        /// </summary>
        private ScaleSettings CreateValueScale(RadarPlotArea plotArea, RadarValueAxis axis)
        {
            ScaleSettings scale = new ScaleSettings();

            bool autoMinimum = axis.AutoMinimum;
            bool autoMaximum = axis.AutoMaximum;
            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;

            // Automatic bounds start at the opposite extremes so that the first finite value
            // replaces each of them. Fixed bounds come straight from the axis and are never
            // widened by data.
            double minimum = autoMinimum ? double.MaxValue : axis.Minimum;
            double maximum = autoMaximum ? double.MinValue : axis.Maximum;
            double majorUnit = autoMajorUnit ? 1 : axis.MajorUnit;
            double minorUnit = autoMinorUnit ? 1 : axis.MinorUnit;
            double labelUnit = autoLabelUnit ? 1 : axis.LabelUnit;

            bool logarithmic = axis.Logarithmic;
            double logBase = axis.LogarithmicBase;

            // Point, line and area series are scanned the same way, and their non-finite values
            // are skipped. A series of any other type adds nothing to the range.
            foreach (RadarSeries series in plotArea.Series)
            {
                if (series.YAxisId == axis.AxisId)
                {
                    if (series is RadarPointSeries)
                    {
                        RadarPointSeries pointSeries = (RadarPointSeries)series;
                        for (int index = 0; index < pointSeries.Count; index++)
                        {
                            double value = pointSeries.Values[index];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                    else if (series is RadarLineSeries)
                    {
                        RadarLineSeries lineSeries = (RadarLineSeries)series;
                        for (int index = 0; index < lineSeries.Count; index++)
                        {
                            double value = lineSeries.Values[index];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                    else if (series is RadarAreaSeries)
                    {
                        RadarAreaSeries areaSeries = (RadarAreaSeries)series;
                        for (int index = 0; index < areaSeries.Count; index++)
                        {
                            double value = areaSeries.Values[index];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                }
            }

            // The steps run in a fixed order. Bounds are adjusted, units clamped and automatic
            // bounds widened; then automatic units are derived from those bounds, and only then
            // are automatic bounds floored and ceiled to the major unit. Each minimum step runs
            // before the matching maximum step, so the maximum calculation sees the new minimum.
            minimum = ChartHelpers.AdjustAxisMinimum(minimum, maximum, logarithmic, logBase, autoMinimum, autoMaximum);
            maximum = ChartHelpers.AdjustAxisMaximum(minimum, maximum, logarithmic, logBase);

            majorUnit = ChartHelpers.ClampToMinimum(majorUnit, logarithmic, logBase);
            minorUnit = ChartHelpers.ClampToMinimumForBar(minorUnit, logarithmic, logBase);
            labelUnit = ChartHelpers.ClampToMinimumForLine(labelUnit, logarithmic, logBase);

            if (autoMinimum)
            {
                minimum = ChartHelpers.AdjustLowerBound(minimum, maximum, logarithmic, logBase);
            }
            if (autoMaximum)
            {
                maximum = ChartHelpers.AdjustUpperBound(minimum, maximum, logarithmic, logBase);
            }

            if (autoMajorUnit)
            {
                // The automatic major unit comes from the already widened bounds. The minor unit
                // is then derived from that major unit, and so is the label unit.
                majorUnit = ChartHelpers.ComputeMajorUnit(minimum, maximum, autoMinorUnit, minorUnit, logarithmic, logBase);
            }
            if (autoMinorUnit)
            {
                minorUnit = ChartHelpers.ComputeMinorUnit(minimum, maximum, majorUnit, logarithmic);
            }
            if (autoLabelUnit)
            {
                labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
            }

            // Aligning the ends comes last, so it uses the final major unit rather than the
            // starting value of 1.
            if (autoMinimum)
            {
                minimum = ChartHelpers.FloorToInterval(minimum, maximum, majorUnit, logarithmic, logBase);
            }
            if (autoMaximum)
            {
                maximum = ChartHelpers.CeilToInterval(minimum, maximum, majorUnit, logarithmic, logBase);
            }

            ((AxisScale2)scale).Minimum = minimum;
            scale.Maximum = maximum;
            scale.Inverted = axis.Reverse;
            scale.Logarithmic = logarithmic;
            scale.LogBase = logBase;
            // All tick lists are generated from the final bounds and units.
            scale.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, majorUnit, logarithmic, logBase);
            scale.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minorUnit, logarithmic, logBase);
            scale.CustomValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, labelUnit, logarithmic, logBase);
            scale.IsVisible = axis.LabelNegativeRed;

            return scale;
        }

        internal RadarCoordinateMapper[] CreateRadarLayouts(Graphics graphics, RectangleF rect, ChartModel model, RadarPlotArea plotArea)
        {
            // One mapper per value axis, in the same order as plotArea.YAxes. Callers index
            // mappers by axis position and also rely on mappers[0] existing.
            RadarCoordinateMapper[] mappers = new RadarCoordinateMapper[plotArea.YAxes.Count];
            // Built once and shared by every mapper, so all value axes use the same spokes.
            EmptyChartData categories = CreateCategoryScale(plotArea, plotArea.XAxis);
            for (int index = 0; index < mappers.Length; index++)
            {
                mappers[index] = new RadarCoordinateMapper();
                mappers[index].Categories = categories;
                mappers[index].ValueScale = CreateValueScale(plotArea, plotArea.YAxes[index]);
                mappers[index].Bounds = GetPlotRectangle(graphics, rect, model, plotArea);
                // Width and height are the plot area's Size factors multiplied by the chart
                // rectangle's size, converted from points through FromPointsX/FromPointsY.
                mappers[index].Width = plotArea.Size.Width * ChartDrawingHelpers.FromPointsX(graphics, rect.Width);
                mappers[index].Height = plotArea.Size.Height * ChartDrawingHelpers.FromPointsY(graphics, rect.Height);
            }
            return mappers;
        }

        // Wall

        private void PaintBackWall(Graphics graphics, RadarCoordinateMapper[] mappers, RadarPlotArea plotArea, Wall wall)
        {
            PointF[] points = null;
            if (wall.Visible)
            {
                // Polygon vertices at full radius, one for each category index from 0 through the
                // category maximum inclusive, so a maximum of 5 gives 6 vertices.
                int count = (int)mappers[0].Categories.Maximum;
                Fill fill = styleProvider.ResolveWallFill(wall);
                Line border = styleProvider.ResolveWallBorder(wall);
                points = new PointF[count + 1];
                for (int index = 0; index < points.Length; index++)
                {
                    float x = mappers[0].ToDeviceX(mappers[0].PolarToX(index, 1, true, false));
                    float y = mappers[0].ToDeviceY(mappers[0].PolarToY(index, 1, true, false));
                    points[index] = new PointF(x, y);
                }
                // Wall fill first, then value stripes, minor grids, major grids and finally the
                // outline, so the border sits above every gridline.
                ChartDrawingHelpers.FillPolygonShape(graphics, points, fill, mappers[0].Bounds);
                for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                {
                    PaintValueStripes(graphics, mappers[axisIndex], plotArea, plotArea.YAxes[axisIndex]);
                }
                PaintMinorIndexGrid(graphics, mappers[0], plotArea, plotArea.XAxis);
                for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                {
                    PaintMinorValueGrid(graphics, mappers[axisIndex], plotArea, plotArea.YAxes[axisIndex]);
                }
                PaintMajorIndexGrid(graphics, mappers[0], plotArea, plotArea.XAxis);
                for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                {
                    PaintMajorValueGrid(graphics, mappers[axisIndex], plotArea, plotArea.YAxes[axisIndex]);
                }
                ChartDrawingHelpers.DrawPolygonOutline(graphics, points, border);
                fill.ReleaseResources(AntiAlias);
            }
        }

        // Stripe

        private RectangleF GetStripeBounds(RadarCoordinateMapper mapper, double from, double to)
        {
            // The edges start inverted so that the first projected point sets all four of them.
            float top = float.MaxValue;
            float left = float.MaxValue;
            float bottom = float.MinValue;
            float right = float.MinValue;
            // Scans every spoke from 0 through the category maximum at both levels and keeps the
            // extremes, giving a box around the stripe's band.
            for (int count = (int)mapper.Categories.Maximum, index = 0; index <= count; index++)
            {
                float x1 = mapper.ToDeviceX(mapper.GetPointX(index, from));
                float y1 = mapper.ToDeviceY(mapper.GetPointY(index, from));
                float x2 = mapper.ToDeviceX(mapper.GetPointX(index, to));
                float y2 = mapper.ToDeviceY(mapper.GetPointY(index, to));
                left = Math.Min(Math.Min(x1, x2), left);
                right = Math.Max(Math.Max(x1, x2), right);
                top = Math.Min(Math.Min(y1, y2), top);
                bottom = Math.Max(Math.Max(y1, y2), bottom);
            }
            return new RectangleF(left, top, right - left, bottom - top);
        }

        private void PaintValueStripes(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarValueAxis axis)
        {
            for (int stripeIndex = 0; stripeIndex < axis.Stripes.Count; stripeIndex++)
            {
                Stripe stripe = axis.Stripes[stripeIndex];
                Fill fill = styleProvider.ResolveStripeFill(stripe);
                // Stripe ends are clamped into the axis range before they are projected.
                double from = mapper.ValueScale.ClampToRange(stripe.From);
                double to = mapper.ValueScale.ClampToRange(stripe.To);
                // Starts at spoke 0 and walks around the spokes. Each step fills the quadrilateral
                // between the previous and next spoke at the from and to levels, then the next
                // corners become the previous ones. A category maximum of 5 gives five quads,
                // spokes 0-1 through 4-5.
                float fromX = mapper.ToDeviceX(mapper.GetPointX(0, mapper.ValueToUnit(from)));
                float fromY = mapper.ToDeviceY(mapper.GetPointY(0, mapper.ValueToUnit(from)));
                float toX = mapper.ToDeviceX(mapper.GetPointX(0, mapper.ValueToUnit(to)));
                float toY = mapper.ToDeviceY(mapper.GetPointY(0, mapper.ValueToUnit(to)));
                // The same bounds are passed to every quad of this stripe, so the whole band
                // shares one fill layout.
                RectangleF bounds = GetStripeBounds(mapper, from, to);
                for (int index = 1; index <= (int)mapper.Categories.Maximum; index++)
                {
                    float nextFromX = mapper.ToDeviceX(mapper.GetPointX(index, mapper.ValueToUnit(from)));
                    float nextFromY = mapper.ToDeviceY(mapper.GetPointY(index, mapper.ValueToUnit(from)));
                    float nextToX = mapper.ToDeviceX(mapper.GetPointX(index, mapper.ValueToUnit(to)));
                    float nextToY = mapper.ToDeviceY(mapper.GetPointY(index, mapper.ValueToUnit(to)));
                    ChartDrawingHelpers.FillQuad(graphics, fromX, nextFromX, nextToX, toX, fromY, nextFromY, nextToY, toY, fill, bounds);
                    fromX = nextFromX;
                    fromY = nextFromY;
                    toX = nextToX;
                    toY = nextToY;
                }
                fill.ReleaseResources(AntiAlias);
            }
        }

        // Grid / Axis Major-Minor Gridline

        private void PaintMinorIndexGrid(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarIndexAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = styleProvider.ResolveRadarIndexAxisMinorGridLine(axis);
                // Each category break gets one straight spoke from radius 0 to radius 1.
                foreach (double value in mapper.CategoryBreaks)
                {
                    float x1 = mapper.ToDeviceX(mapper.PolarToX(value, 0, true, false));
                    float y1 = mapper.ToDeviceY(mapper.PolarToY(value, 0, true, false));
                    float x2 = mapper.ToDeviceX(mapper.PolarToX(value, 1, true, false));
                    float y2 = mapper.ToDeviceY(mapper.PolarToY(value, 1, true, false));
                    ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                }
            }
        }

        private void PaintMinorValueGrid(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarValueAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                double count = mapper.Categories.Maximum;
                Line line = styleProvider.ResolveRadarValueAxisMinorGridLine(axis);
                // Each value break is drawn as a polyline that starts on spoke 0 and joins spokes
                // 1 through the category maximum in turn, carrying the end point forward each
                // step.
                foreach (double value in mapper.ValueBreaks)
                {
                    float x1 = mapper.ToDeviceX(mapper.PolarToX(0, value, true, true));
                    float y1 = mapper.ToDeviceY(mapper.PolarToY(0, value, true, true));
                    for (double index = 1; index <= count; index++)
                    {
                        float x2 = mapper.ToDeviceX(mapper.PolarToX(index, value, true, true));
                        float y2 = mapper.ToDeviceY(mapper.PolarToY(index, value, true, true));
                        ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                        x1 = x2;
                        y1 = y2;
                    }
                }
            }
        }

        private void PaintMajorIndexGrid(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarIndexAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = styleProvider.ResolveRadarIndexAxisMajorGridLine(axis);
                // Major category gridlines are full spokes from radius 0 to radius 1, one per
                // category stop.
                foreach (double value in mapper.CategoryStops)
                {
                    float x1 = mapper.ToDeviceX(mapper.PolarToX(value, 0, true, false));
                    float y1 = mapper.ToDeviceY(mapper.PolarToY(value, 0, true, false));
                    float x2 = mapper.ToDeviceX(mapper.PolarToX(value, 1, true, false));
                    float y2 = mapper.ToDeviceY(mapper.PolarToY(value, 1, true, false));
                    ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                }
            }
        }

        private void PaintMajorValueGrid(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarValueAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                double count = mapper.Categories.Maximum;
                Line line = styleProvider.ResolveRadarValueAxisMajorGridLine(axis);
                // Each major value stop is drawn as a ring of straight segments through every
                // spoke, in the same way as the minor value grid.
                foreach (double value in mapper.ValueStops)
                {
                    float x1 = mapper.ToDeviceX(mapper.PolarToX(0, value, true, true));
                    float y1 = mapper.ToDeviceY(mapper.PolarToY(0, value, true, true));
                    for (double index = 1; index <= count; index++)
                    {
                        float x2 = mapper.ToDeviceX(mapper.PolarToX(index, value, true, true));
                        float y2 = mapper.ToDeviceY(mapper.PolarToY(index, value, true, true));
                        ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                        x1 = x2;
                        y1 = y2;
                    }
                }
            }
        }

        // Grid / Axis

        private void PaintIndexRuler(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarIndexAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = styleProvider.ResolveRadarIndexAxisRulerLine(axis);

                // RulerOffset is scaled by TitleBounds and divided by the mapper radius, which
                // places the ruler offset device units beyond the outer edge. With a radius of 100
                // and an offset of 5, the radial position is 1.05.
                float offset = this.TitleBounds * axis.RulerOffset;
                float radius = mapper.Radius;

                float x1 = mapper.ToDeviceX(mapper.PolarToX(0, 1d + offset / radius, true, false));
                float y1 = mapper.ToDeviceY(mapper.PolarToY(0, 1d + offset / radius, true, false));
                // Polyline through all spokes at that outer position, carrying each end point
                // forward as the next start.
                for (double count = mapper.Categories.Maximum, index = 1; index <= count; index++)
                {
                    float x2 = mapper.ToDeviceX(mapper.PolarToX(index, 1d + offset / radius, true, false));
                    float y2 = mapper.ToDeviceY(mapper.PolarToY(index, 1d + offset / radius, true, false));
                    ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                    x1 = x2;
                    y1 = y2;
                }

                // Tick marks run further outward from the ruler by their scaled length. With
                // offset 5, tick length 4 and radius 100, a tick runs from 1.05 to 1.09.
                if (axis.MinorTickVisible)
                {
                    float tickLength = this.TitleBounds * axis.MinorTickLength;
                    foreach (double value in mapper.CategoryBreaks)
                    {
                        float startX = mapper.ToDeviceX(mapper.PolarToX(value, 1d + offset / radius, true, false));
                        float startY = mapper.ToDeviceY(mapper.PolarToY(value, 1d + offset / radius, true, false));
                        float endX = mapper.ToDeviceX(mapper.PolarToX(value, 1d + (offset + tickLength) / radius, true, false));
                        float endY = mapper.ToDeviceY(mapper.PolarToY(value, 1d + (offset + tickLength) / radius, true, false));
                        ChartDrawingHelpers.DrawClippedLine(graphics, startX, startY, endX, endY, line);
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float tickLength = this.TitleBounds * axis.MajorTickLength;
                    foreach (double value in mapper.CategoryStops)
                    {
                        float startX = mapper.ToDeviceX(mapper.PolarToX(value, 1d + offset / radius, true, false));
                        float startY = mapper.ToDeviceY(mapper.PolarToY(value, 1d + offset / radius, true, false));
                        float endX = mapper.ToDeviceX(mapper.PolarToX(value, 1d + (offset + tickLength) / radius, true, false));
                        float endY = mapper.ToDeviceY(mapper.PolarToY(value, 1d + (offset + tickLength) / radius, true, false));
                        ChartDrawingHelpers.DrawClippedLine(graphics, startX, startY, endX, endY, line);
                    }
                }
            }
        }

        private void PaintValueRuler(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarValueAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = styleProvider.ResolveRadarValueAxisRulerLine(axis);

                float offset;
                float startX;
                float startY;
                float endX;
                float endY;

                // The ruler's position comes from GetValueRulerCoordinates, and the offset it
                // returns also places the ticks, so ruler and ticks stay aligned.
                GetValueRulerCoordinates(mapper, axis, out offset, out startX, out startY, out endX, out endY);

                ChartDrawingHelpers.DrawClippedLine(graphics, startX, startY, endX, endY, line);

                if (axis.MinorTickVisible)
                {
                    float tickLength = this.TitleBounds * axis.MinorTickLength;
                    foreach (double value in mapper.ValueBreaks)
                    {
                        // Ticks are horizontal. Each one reaches leftward from the ruler by
                        // tickLength, at the height of its value break.
                        float tickStartX = mapper.ToDeviceX(mapper.PolarToX(0, 0, false, false) - offset - tickLength);
                        float tickEndX = mapper.ToDeviceX(mapper.PolarToX(0, 0, false, false) - offset);
                        float tickY = mapper.ToDeviceY(mapper.PolarToY(0, value, false, true));
                        ChartDrawingHelpers.DrawClippedLine(graphics, tickStartX, tickY, tickEndX, tickY, line);
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float tickLength = this.TitleBounds * axis.MajorTickLength;
                    foreach (double value in mapper.ValueStops)
                    {
                        float tickStartX = mapper.ToDeviceX(mapper.PolarToX(0, 0, false, false) - offset - tickLength);
                        float tickEndX = mapper.ToDeviceX(mapper.PolarToX(0, 0, false, false) - offset);
                        float tickY = mapper.ToDeviceY(mapper.PolarToY(0, value, false, true));
                        ChartDrawingHelpers.DrawClippedLine(graphics, tickStartX, tickY, tickEndX, tickY, line);
                    }
                }
            }
        }

        /// <summary>
        /// Places the value ruler as a vertical line offset units left of the origin. It runs from
        /// the origin's height to the height of spoke 0 at radius 1; start and end share one x.
        /// </summary>
        private void GetValueRulerCoordinates(RadarCoordinateMapper mapper, RadarValueAxis axis, out float offset, out float startX, out float startY, out float endX, out float endY)
        {
            offset = this.TitleBounds * axis.RulerOffset;
            float x = mapper.ToDeviceX(mapper.PolarToX(0, 0, false, false) - offset);
            float originY = mapper.ToDeviceY(mapper.PolarToY(0, 0, false, false));
            float outerY = mapper.ToDeviceY(mapper.PolarToY(0, 1, false, false));
            startX = endX = x;
            startY = originY;
            endY = outerY;
        }

        // Grid / Axis Tickmark-Label

        private void PaintIndexAxis(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarIndexAxis axis)
        {
            // The first series, or null when there are none, is passed to the index-axis renderer.
            RadarSeries firstSeries = plotArea.Series.Count > 0 ? (RadarSeries)plotArea.Series[0] : null;
            AxisPainterBase painter = new RadarIndexAxisRenderer(axis, mapper, styleProvider, plotArea, firstSeries, false);
            painter.IsActive = AntiAlias;
            ((LabelTextRenderer)painter).FontScale = this.lineScale;
            // Labels and title are painted independently, each only when its own visibility flag
            // is set.
            if (axis.LabelVisible)
            {
                painter.Paint(graphics, 1);
            }
            if (axis.TitleVisible)
            {
                painter.PaintTitle(graphics, 1);
            }
        }

        private void PaintValueAxis(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarValueAxis axis)
        {
            AxisPainterBase painter = new RadarValueAxisRenderer(axis, mapper, styleProvider, plotArea, false);
            painter.IsActive = AntiAlias;
            ((LabelTextRenderer)painter).FontScale = this.lineScale;
            // Same rule as the index axis: labels and title each depend only on their own flag.
            if (axis.LabelVisible)
            {
                painter.Paint(graphics, 1);
            }
            if (axis.TitleVisible)
            {
                painter.PaintTitle(graphics, 1);
            }
        }

        // Radar Point Series

        private LabelGroup CreatePointShapes(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarPointSeries series, int seriesIndex)
        {
            // singleColor is true when there is more than one series and VaryColorMultiSeries is
            // false. It is passed to every marker style lookup for this series.
            bool singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            LabelGroup group = new LabelGroup(series.Count);
            for (int index = 0; index < series.Count; index++)
            {
                double value = series.Values[index];
                // Only finite values inside the mapper's range get a marker box; every other slot
                // stays null.
                if (ChartHelpers.IsFiniteValue(value) && mapper.IsInRange(index, value))
                {
                    float size = ChartHelpers.GetMarkerSize(styleProvider.ResolveRadarPointMarker(series, seriesIndex, index, singleColor));
                    // The marker box is centred on the point: half the marker size is subtracted
                    // and added before conversion to device units. A size of 8 gives a box
                    // reaching 4 units on each side of the point.
                    float left = mapper.ToDeviceX(mapper.GetPointX(index, value) - size / 2);
                    float top = mapper.ToDeviceY(mapper.GetPointY(index, value) - size / 2);
                    float right = mapper.ToDeviceX(mapper.GetPointX(index, value) + size / 2);
                    float bottom = mapper.ToDeviceY(mapper.GetPointY(index, value) + size / 2);
                    group.Points[index] = new IndexedElement(left, top, right, bottom, index);
                    if (series.LabelVisible)
                    {
                        string text;
                        bool textFlag;
                        text = ChartHelpers.GetPlotPointText(plotArea, series, index, out textFlag);
                        if (text.Length > 0)
                        {
                            Font font = styleProvider.ResolveSeriesLabelFont(series, seriesIndex, index);
                            bool scaled = false;
                            if (TitleBounds != 1)
                            {
                                font = ChartDrawingHelpers.ScaleFont(font, TitleBounds);
                                scaled = true;
                            }
                            // Unlike polar-area labels, these labels are anchored to the marker
                            // box rather than to a single point.
                            group.Labels[index] = new BarLabelElement(graphics, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, index).GetOwner();
                            if (scaled)
                            {
                                font.Dispose();
                            }
                        }
                    }
                }
            }
            return group;
        }

        /// <summary>
        /// Returns a hit for the first marker, in point order, whose box contains the point, or
        /// null when none does.
        /// </summary>
        private HitTest HitTestPointSeries(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarPointSeries series, int seriesIndex, float x, float y)
        {
            LabelGroup group = CreatePointShapes(graphics, mapper, plotArea, series, seriesIndex);
            for (int index = 0; index < series.Count; index++)
            {
                IndexedElement point = group.Points[index];
                if (point != null)
                {
                    float left = point.LeftMargin;
                    float top = point.TopMargin;
                    float right = point.RightMargin;
                    float bottom = point.BottomMargin;
                    if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                    {
                        return new SeriesHitTest(plotArea, null, series, index);
                    }
                }
            }
            return null;
        }

        private void PaintPointSeries(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarPointSeries series, int seriesIndex)
        {
            LabelGroup group = CreatePointShapes(graphics, mapper, plotArea, series, seriesIndex);
            // Computed the same way as in CreatePointShapes, so painting resolves the same marker
            // the box was sized from.
            bool singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int index = 0; index < series.Count; index++)
            {
                IndexedElement point = group.Points[index];
                if (point != null)
                {
                    float left = point.LeftMargin;
                    float top = point.TopMargin;
                    float right = point.RightMargin;
                    float bottom = point.BottomMargin;
                    Line border = styleProvider.ResolveRadarPointBorder(series, seriesIndex, index, singleColor);
                    Fill fill = styleProvider.ResolveRadarPointFill(series, seriesIndex, index, singleColor);
                    Marker marker = styleProvider.ResolveRadarPointMarker(series, seriesIndex, index, singleColor);

                    // The fill is drawn before the outline, so the border draws over the fill.
                    ChartDrawingHelpers.FillMarker(graphics, left, top, right, bottom, marker, fill);
                    ChartDrawingHelpers.DrawMarker(graphics, left, top, right, bottom, marker, border);

                    fill.ReleaseResources(AntiAlias);
                }
            }
        }

        private void PaintPointLabels(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarPointSeries series, int seriesIndex)
        {
            // Shapes are rebuilt only for their label elements; marker boxes are ignored.
            LabelGroup group = CreatePointShapes(graphics, mapper, plotArea, series, seriesIndex);
            SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
            renderer.IsActive = AntiAlias;
            renderer.FontScale = this.lineScale;
            for (int index = 0; index < series.Count; index++)
            {
                PaddedTextElement label = group.Labels[index];
                if (label != null)
                {
                    string text;
                    bool textFlag;
                    text = ChartHelpers.GetPlotPointText(plotArea, series, index, out textFlag);
                    renderer.DrawSeriesLabel(graphics, label, text, styleProvider, series, seriesIndex, index, textFlag);
                }
            }
        }

        // Radar Line Series

        private LabelSeriesGroup CreateLineShapes(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarLineSeries series, int seriesIndex)
        {
            // Same single-colour rule as for point series, applied to the line markers.
            bool singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            LabelSeriesGroup group = new LabelSeriesGroup(series.Count);
            double previousValue = 0;
            for (int index = 0; index < series.Count; index++)
            {
                double value = series.Values[index];
                if (ChartHelpers.IsFiniteValue(value))
                {
                    // A segment into point index needs both it and the previous value to be
                    // finite, and the span to lie inside the mapper's range. It goes into slot
                    // index, leaving slot 0 for the closing segment. previousValue is updated even
                    // for non-finite values, so a gap at point k removes segments k and k+1.
                    if (index > 0 && ChartHelpers.IsFiniteValue(previousValue) && mapper.IsRangeInside(index - 1, previousValue, index, value))
                    {
                        float x1 = mapper.ToDeviceX(mapper.GetPointX(index - 1, previousValue));
                        float y1 = mapper.ToDeviceY(mapper.GetPointY(index - 1, previousValue));
                        float x2 = mapper.ToDeviceX(mapper.GetPointX(index, value));
                        float y2 = mapper.ToDeviceY(mapper.GetPointY(index, value));
                        group.Segments[index] = new LabelSegment(x1, y1, x2, y2);
                    }
                    // Markers and labels depend only on the point being in range, not on whether a
                    // segment was made.
                    if (mapper.IsInRange(index, value))
                    {
                        float size = ChartHelpers.GetMarkerSize(styleProvider.ResolveRadarLinePointMarker(series, seriesIndex, index, singleColor));
                        float left = mapper.ToDeviceX(mapper.GetPointX(index, value) - size / 2);
                        float top = mapper.ToDeviceY(mapper.GetPointY(index, value) - size / 2);
                        float right = mapper.ToDeviceX(mapper.GetPointX(index, value) + size / 2);
                        float bottom = mapper.ToDeviceY(mapper.GetPointY(index, value) + size / 2);
                        group.Points[index] = new IndexedElement(left, top, right, bottom, index);
                        if (series.LabelVisible)
                        {
                            string text;
                            bool textFlag;
                            text = ChartHelpers.GetPlotPointText(plotArea, series, index, out textFlag);
                            if (text.Length > 0)
                            {
                                Font font = styleProvider.ResolveSeriesLabelFont(series, seriesIndex, index);
                                bool scaled = false;
                                if (TitleBounds != 1)
                                {
                                    font = ChartDrawingHelpers.ScaleFont(font, TitleBounds);
                                    scaled = true;
                                }
                                group.Labels[index] = new BarLabelElement(graphics, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, index).GetOwner();
                                if (scaled)
                                {
                                    font.Dispose();
                                }
                            }
                        }
                    }
                }
                previousValue = value;
            }
            // The closing segment joins the last point (index Count-1, whose value previousValue
            // now holds) back to point 0 and is stored in slot 0.
            if (series.CloseContour && series.Count > 1)
            {
                double firstValue = series.Values[0];
                if (ChartHelpers.IsFiniteValue(firstValue) && ChartHelpers.IsFiniteValue(previousValue) && mapper.IsRangeInside(series.Count - 1, previousValue, 0, firstValue))
                {
                    float x1 = mapper.ToDeviceX(mapper.GetPointX(series.Count - 1, previousValue));
                    float y1 = mapper.ToDeviceY(mapper.GetPointY(series.Count - 1, previousValue));
                    float x2 = mapper.ToDeviceX(mapper.GetPointX(0, firstValue));
                    float y2 = mapper.ToDeviceY(mapper.GetPointY(0, firstValue));
                    group.Segments[0] = new LabelSegment(x1, y1, x2, y2);
                }
            }
            return group;
        }

        /// <summary>
        /// Segments are tested before markers, so a click near a line resolves to the segment's
        /// ending point even when it also falls inside a marker. Slot 0 stands for the closing
        /// segment.
        /// </summary>
        private HitTest HitTestLineSeries(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarLineSeries series, int seriesIndex, float x, float y)
        {
            LabelSeriesGroup group = CreateLineShapes(graphics, mapper, plotArea, series, seriesIndex);
            for (int index = 0; index < series.Count; index++)
            {
                LabelSegment segment = group.Segments[index];
                if (segment != null)
                {
                    float x1 = segment.Left;
                    float y1 = segment.Top;
                    float x2 = segment.Right;
                    float y2 = segment.Bottom;
                    if (ChartDrawingHelpers.IsPointNearSegment(x, y, x1, y1, x2, y2))
                    {
                        return new SeriesHitTest(plotArea, null, series, index);
                    }
                }
            }
            // Only when no segment is near the point are the marker boxes checked, in point order.
            for (int index = 0; index < series.Count; index++)
            {
                IndexedElement point = group.Points[index];
                if (point != null)
                {
                    float left = point.LeftMargin;
                    float top = point.TopMargin;
                    float right = point.RightMargin;
                    float bottom = point.BottomMargin;
                    if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                    {
                        return new SeriesHitTest(plotArea, null, series, index);
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
