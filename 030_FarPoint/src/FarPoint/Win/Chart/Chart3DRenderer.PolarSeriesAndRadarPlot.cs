/*
 * Draws polar and radar plot areas in 3D, covering polar grid lines, axis rulers and ticks, axis
 * labels, and the point, line and area series with their data labels, along with the scale setup
 * the radar plot needs. Each series kind is handled in two passes. A Create*Layout method turns
 * data values into pixel boxes, segments or wedges indexed by point number, and the Draw* method
 * and the matching label method each rebuild that same layout and walk it by index. In pick mode
 * every drawn element is filled with a unique pick color, and its series and point indices are
 * recorded in pickIdMap so a later color lookup can find the element. Radar drawing starts from
 * CreateAxisScales, which builds one coordinate mapper per value axis.
 */
#pragma warning disable 1591

namespace FarPoint.Win.Chart
{
	using System;
	using System.Drawing;

    /// <summary>
    /// Renderer for the Chart3D object
    /// </summary>
    public partial class Chart3DRenderer : ChartRenderer
	{
        /// <summary>
        /// Draws each minor angle tick as a straight spoke from normalized radius 0 to radius 1.
        /// All spokes lie on one height plane: height 0 when the plot area reports facing,
        /// otherwise height 1. Nothing is drawn unless the axis minor grid is visible.
        /// </summary>
        private void DrawPolarAngleMinorGrid(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarAngleAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = styles.ResolvePolarAngleAxisMinorGridLine(axis);
                bool evenSide = ChartRenderer2.IsPlotAreaFacing(plotArea);
                float yy = coords.ValueToHeightPixels((evenSide? 0.0 : 1.0), false);
                // PointToX/PointToY take an angle and a normalized radius, so radius 0.0 is the
                // center and 1.0 is the outer rim.
                foreach (double angle in coords.AngleMinorTicks)
                {
                    float x1 = coords.PointToX(angle, 0.0, true, false);
                    float y1 = coords.PointToY(angle, 0.0, true, false);
                    float x2 = coords.PointToX(angle, 1.0, true, false);
                    float y2 = coords.PointToY(angle, 1.0, true, false);
                    ChartRenderer2.DrawLine3D(x1, y1, yy, x2, y2, yy, line);
                }
            }
        }

        /// <summary>
        /// Draws one circle per minor radial tick around the pixel center of the plot. The center
        /// is taken at angle 0 and radius 0. The circles lie on the same height plane that the
        /// angle grid uses.
        /// </summary>
        private void DrawPolarRadiusMinorGrid(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line lne = styles.ResolvePolarRadiusAxisMinorGridLine(axis);
                bool evenSide = ChartRenderer2.IsPlotAreaFacing(plotArea);
                float x = coords.PointToX(0.0, 0.0, false, false);
                float y = coords.PointToY(0.0, 0.0, false, false);
                float zz = coords.ValueToHeightPixels((evenSide? 0.0 : 1.0), false);
                foreach (double radius in coords.RadialMinorTicks)
                {
                    // GetRadius converts the tick's data value into a pixel radius for the circle.
                    float rr = coords.GetRadius(radius);
                    ChartRenderer2.DrawCircleLine(x, y, zz, rr, lne);
                }
            }
        }

        /// <summary>
        /// Draws the major-tick spokes. It matches DrawPolarAngleMinorGrid except that it uses the
        /// major tick list and the major grid line style.
        /// </summary>
        private void DrawPolarAngleMajorGrid(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarAngleAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line lineIn = styles.ResolvePolarAngleAxisMajorGridLine(axis);
                bool evenSide = ChartRenderer2.IsPlotAreaFacing(plotArea);
                float z = coords.ValueToHeightPixels((evenSide? 0.0 : 1.0), false);
                foreach (double angle in coords.AngleMajorTicks)
                {
                    float x1 = coords.PointToX(angle, 0.0, true, false);
                    float y1 = coords.PointToY(angle, 0.0, true, false);
                    float x2 = coords.PointToX(angle, 1.0, true, false);
                    float y2 = coords.PointToY(angle, 1.0, true, false);
                    ChartRenderer2.DrawLine3D(x1, y1, z, x2, y2, z, lineIn);
                }
            }
        }

        /// <summary>
        /// Draws a circle for each major radial tick. It matches DrawPolarRadiusMinorGrid except
        /// that it uses the major tick list and the major grid line style.
        /// </summary>
        private void DrawPolarRadiusMajorGrid(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line lineIn= styles.ResolvePolarRadiusAxisMajorGridLine(axis);
                bool evenSide = ChartRenderer2.IsPlotAreaFacing(plotArea);
                float x = coords.PointToX(0.0, 0.0, false, false);
                float y = coords.PointToY(0.0, 0.0, false, false);
                float zz = coords.ValueToHeightPixels((evenSide? 0.0 : 1.0), false);
                foreach (double radius in coords.RadialMajorTicks)
                {
                    float rr = coords.GetRadius(radius);
                    ChartRenderer2.DrawCircleLine(x, y, zz, rr, lineIn);
                }
            }
        }

        /// <summary>
        /// Draws the angle axis ruler as a circle lying RulerOffset (scaled) outside the plot rim,
        /// with major and minor ticks pointing outward from that circle. Tick ends are given to
        /// PointToX/PointToY as normalized radii, so pixel lengths are divided by the rim radius
        /// first.
        /// </summary>
        private void DrawAngleRuler(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarAngleAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line lineIn = styles.ResolvePolarAngleAxisRulerLine(axis);
                bool evenSide = ChartRenderer2.IsPlotAreaFacing(plotArea);
                // RulerOffset and the tick lengths are given in unscaled units, and scaleFactor
                // turns them into drawing pixels.
                float offset = (float)(scaleFactor*axis.RulerOffset);
                float tickStart = coords.Radius;
                float x = coords.PointToX(0.0, 0.0, false, false);
                float y = coords.PointToY(0.0, 0.0, false, false);
                float z = coords.ValueToHeightPixels((evenSide? 0.0 : 1.0), false);
                ChartRenderer2.DrawCircleLine(x, y, z, tickStart + offset, lineIn);
                if (axis.MajorTickVisible)
                {
                    float length = (float)(scaleFactor*axis.MajorTickLength);
                    foreach (double angle in coords.AngleMajorTicks)
                    {
                        // Normalized radius is 1 + pixels/Radius. With Radius 100, offset 5 and
                        // MajorTickLength 8, a tick runs from 1.05 to 1.13, which is 105 to 113
                        // pixels from the center. The ratios assume coords.Radius is nonzero.
                        float x1 = coords.PointToX(angle, 1.0 + offset / tickStart, true, false);
                        float y1 = coords.PointToY(angle, 1.0 + offset / tickStart, true, false);
                        float x2 = coords.PointToX(angle, 1.0 + (offset + length) / tickStart, true, false);
                        float y2 = coords.PointToY(angle, 1.0 + (offset + length) / tickStart, true, false);
                        ChartRenderer2.DrawLine3D(x1, y1, z, x2, y2, z, lineIn);
                    }
                }
                if (axis.MinorTickVisible)
                {
                    float length = (float)(scaleFactor*axis.MinorTickLength);
                    foreach (double angle in coords.AngleMinorTicks)
                    {
                        float x1 = coords.PointToX(angle, 1.0 + offset / tickStart, true, false);
                        float y1 = coords.PointToY(angle, 1.0 + offset / tickStart, true, false);
                        float x2 = coords.PointToX(angle, 1.0 + (offset + length) / tickStart, true, false);
                        float y2 = coords.PointToY(angle, 1.0 + (offset + length) / tickStart, true, false);
                        ChartRenderer2.DrawLine3D(x1, y1, z, x2, y2, z, lineIn);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the radius axis ruler as a straight segment at the x of angle 0.25, running in y
        /// from radius 0 to radius 1. The segment is shifted sideways by the scaled RulerOffset,
        /// and the horizontal ticks run the same way. On a facing plot area the shift goes toward
        /// smaller x, otherwise toward larger x.
        /// </summary>
        private void DrawRadiusRuler(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            if (axis.RulerVisible)
            {
				Line lineIn = styles.ResolvePolarRadiusAxisRulerLine(axis);
                bool evenSide = ChartRenderer2.IsPlotAreaFacing(plotArea);
                float offset = (float)(scaleFactor*axis.RulerOffset);
                // The sign (evenSide ? -1 : 1) sets which side of the radius line the ruler and
                // its ticks go. It is reused for each x below.
                float x = coords.PointToX(0.25, 0.0, false, false) + (evenSide ? -1.0f: 1.0f)*offset;
                float y1 = coords.PointToY(0.25, 0.0, false, false);
                float y2 = coords.PointToY(0.25, 1.0, false, false);
                float z = coords.ValueToHeightPixels((evenSide? 0.0 : 1.0), false);
                ChartRenderer2.DrawLine3D(x, y1, z, x, y2, z, lineIn);
                if (axis.MajorTickVisible)
                {
                    float length = (float)(scaleFactor*axis.MajorTickLength);
                    // Major ticks all start at the ruler's x. Only their y follows the tick value,
                    // through the last PointToY argument set to true.
                    foreach (double radius in coords.RadialMajorTicks)
                    {
                        float x1 = x;
                        float x2 = x + (evenSide ? -1.0f: 1.0f)*length;
                        float y = coords.PointToY(0.25, radius, false, true);
                        ChartRenderer2.DrawLine3D(x1, y, z, x2, y, z, lineIn);
                    }
                }
                if (axis.MinorTickVisible)
                {
                    float length = (float)(scaleFactor*axis.MinorTickLength);
                    foreach (double radius in coords.RadialMinorTicks)
                    {
                        // Minor ticks work out their own x from PointToX at each tick radius and
                        // then add the offset. Major ticks, by contrast, reuse the fixed ruler x.
                        float x1 = coords.PointToX(0.25, radius, false, true) + (evenSide ? -1.0f: 1.0f)*offset;
                        float y = coords.PointToY(0.25, radius, false, true);
                        float x2 = coords.PointToX(0.25, radius, false, true) + (evenSide ? -1.0f: 1.0f)*(offset + length);
                        ChartRenderer2.DrawLine3D(x1, y, z, x2, y, z, lineIn);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a label painter for the angle axis and paints its labels and its rotated title,
        /// each only when enabled. The painter's font scale is set to scaleFactor so text matches
        /// the scaled output.
        /// </summary>
        private void DrawAngleAxisLabels(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarAngleAxis axis)
        {
            AxisPainterBase render = new PolarAngleAxisRenderer(axis, coords, styles, plotArea, pickMode);
            ((LabelTextRenderer) render).FontScale = scaleFactor;
            // In pick mode the painter gets this renderer, presumably so that label text can take
            // part in picking the same way drawn shapes do.
            if (pickMode)
                ((LabelTextRenderer) render).Renderer3D = this;
            if (axis.LabelVisible)
                render.PaintLabels(1.0f);
            if (axis.TitleVisible)
                render.PaintRotatedTitle(1.0f);
        }

        /// <summary>
        /// Paints the radius axis labels and title. It works the same way as DrawAngleAxisLabels
        /// but uses a radius axis painter.
        /// </summary>
        private void DrawRadiusAxisLabels(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            AxisPainterBase render = new PolarRadiusAxisPainter(axis, coords, styles, plotArea, pickMode);
            ((LabelTextRenderer) render).FontScale = scaleFactor;
            if (pickMode)
                ((LabelTextRenderer) render).Renderer3D = this;
            if (axis.LabelVisible)
                render.PaintLabels(1.0f);
            if (axis.TitleVisible)
                render.PaintRotatedTitle(1.0f);
        }

        /// <summary>
        /// Builds the layout for a point series. Arrows[i] holds the marker box of point i and
        /// Items[i] holds the bounds of its label. Both stay null for points that are non-finite or
        /// out of range, and Items[i] also stays null when labels are hidden or the text is empty.
        /// DrawPointSeries and DrawPointLabels both depend on these index slots lining up with
        /// point numbers.
        /// </summary>
        private ArrowListCollection CreatePointLayout(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarPointSeries series, int seriesIndex)
        {
            ArrowListCollection layout = new ArrowListCollection(series.Count);
            float gapPercent = series.GapDepth;
            // Each series takes a depth slot centered on its index. With GapDepth 0 the slot spans
            // index ±0.5, and with GapDepth 1 it narrows to ±0.25, leaving the rest as a gap
            // between series.
            float zz = coords.GetHeight(seriesIndex - 1.0 / (2.0 * (gapPercent + 1.0)));
            float z2 = coords.GetHeight(seriesIndex + 1.0 / (2.0 * (gapPercent + 1.0)));
            // Per-point style variation across multiple series turns off when the plot area varies
            // colors across series. The same flag is worked out again in each draw method.
            bool hasMultipleSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int i = 0; i < series.Count; i++)
            {
                double xin = series.XValues[i];
                double yin = series.YValues[i];
                if (ChartHelpers.IsFiniteValue(xin) && ChartHelpers.IsFiniteValue(yin) && coords.IsInRange(xin, yin, seriesIndex))
                {
                    float size = ChartHelpers.GetMarkerSize(styles.ResolvePolarPointMarker(series, seriesIndex, i, hasMultipleSeries));
                    // The marker box is centered on the point and has the marker size as its side.
                    // A 10-pixel marker at (50, 40) gives x 45..55 and y 35..45.
                    float xx = coords.GetPointX(xin, yin) - size / 2.0f;
                    float yy = coords.GetPointY(xin, yin) - size / 2.0f;
                    float x2 = coords.GetPointX(xin, yin) + size / 2.0f;
                    float y2 = coords.GetPointY(xin, yin) + size / 2.0f;
                    string label;
                    layout.Arrows[i] = new Arrow2(xx, yy, zz, x2, y2, z2, i);
                    if (series.LabelVisible)
                    {
                        bool labelOverflow;
                        label = ChartHelpers.GetPlotPointText(plotArea, series, i, out labelOverflow);
                        if (label.Length > 0)
                        {
                            Font font = styles.ResolveSeriesLabelFont(series, seriesIndex, i);
                            // A scaled copy of the font is made only when scaleFactor differs from
                            // 1. Only that copy is disposed after measuring, so the resolved style
                            // font is never disposed here.
                            if (this.scaleFactor != 1.0f)
                                font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
                            // PieLabelRight is used only to measure. The box it returns places the
                            // label relative to the marker box and is kept for the label pass.
                            layout.Items[i] = new PieLabelRight(base.TitleBounds.Size, xx, yy, zz, x2, y2, z2, label, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
                            if (this.scaleFactor != 1.0f)
                                font.Dispose();
                        }
                    }
                }
            }
            return layout;
        }

        /// <summary>
        /// Draws a marker fill and a marker outline for each laid-out point, at the box and depth
        /// slot worked out in CreatePointLayout. In pick mode both are drawn in the point's unique
        /// pick color rather than the styled fill and line.
        /// </summary>
        private void DrawPointSeries(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarPointSeries series, int seriesIndex)
        {
            ArrowListCollection layout = CreatePointLayout(coords, plotArea, series, seriesIndex);
            bool hasMultipleSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int i = 0; i < series.Count; i++)
            {
                Arrow2 arrow = layout.Arrows[i];
                if (arrow != null)
                {
                    float xx = arrow.X1;
                    float yy = arrow.Y1;
                    float zz = arrow.Z1;
                    float x2 = arrow.X2;
                    float y2 = arrow.Y2;
                    float z2 = arrow.Z2;
                    Line line = styles.ResolvePolarPointBorder(series, seriesIndex, i, hasMultipleSeries);
                    Fill fill = styles.ResolvePolarPointFill(series, seriesIndex, i, hasMultipleSeries);
                    Marker marker = styles.ResolvePolarPointMarker(series, seriesIndex, i, hasMultipleSeries);
                    if (pickMode)
                    {
                        // Each pick element gets the next counter value as its color. The pick id
                        // joins PickIdFlag with the series index shifted left 40 bits and the
                        // point index shifted left 20 bits. For series 2, point 5, that adds
                        // 2199023255552 and 5242880 to the flag bits.
                        pickCounter += 1;
                        Color color = GetPickColor(pickCounter);
                        ulong oldSeed = pickIdBits;
                        pickIdBits |= PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
                        pickIdMap.Add(pickCounter, pickIdBits);
                        // pickIdBits is put back after use, so bits added for one point never
                        // carry over into the next element's id.
                        pickIdBits = oldSeed;
                        ChartRenderer2.FillMarker(xx, yy, zz, x2, y2, z2, marker, new SolidFill(color));
                        ChartRenderer2.DrawBuiltinMarker(xx, yy, zz, x2, y2, z2, marker, new SolidLine(color));
                    }
                    else
                    {
                        ChartRenderer2.FillMarker(xx, yy, zz, x2, y2, z2, marker, fill);
                        ChartRenderer2.DrawBuiltinMarker(xx, yy, zz, x2, y2, z2, marker, line);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the data labels of a point series in a 2D overlay. The same layout is rebuilt, a
        /// pixel-sized orthographic projection is set up over coords.Bounds, and a boxed label is
        /// drawn wherever Items[i] was filled.
        /// </summary>
        private void DrawPointLabels(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarPointSeries series, int seriesIndex)
        {
            ArrowListCollection layout = CreatePointLayout(coords, plotArea, series, seriesIndex);
            // Both matrix stacks are pushed and loaded with identity here, then popped in the same
            // order at the end. The 3D transforms in use before this call are therefore back in
            // place afterwards.
            OpenGlNative.glMatrixMode(5889);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0.0, (double)coords.Bounds.Width, 0.0, (double)coords.Bounds.Height, -100.0, 100.0);
            OpenGlNative.glMatrixMode(5888);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            // Blending is set up and two capabilities are turned off before the labels are drawn.
            // The labels are drawn as flat overlays on top of the 3D scene.
            OpenGlNative.glBlendFunc(770, 771);
            OpenGlNative.glEnable(3042);
            OpenGlNative.glDisable(2929);
            OpenGlNative.glDisable(2896);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(pickMode);
            labelRenderer.FontScale = this.scaleFactor;
            for (int i = 0; i < series.Count; i++)
            {
                PaddedTextElement labelbgf = layout.Items[i];
                if (labelbgf != null)
                {
                    bool lblovrflow;
                    // The label text is fetched again rather than kept from the layout pass. The
                    // overflow flag that comes back is passed on to the box drawer.
                    string lbltxt = ChartHelpers.GetPlotPointText(plotArea, series, i, out lblovrflow);
                    labelRenderer.DrawBoxLabel(labelbgf, lbltxt, styles, series, seriesIndex, i, pickMode, lblovrflow);
                }
            }
            OpenGlNative.glMatrixMode(5889);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888);
            OpenGlNative.glPopMatrix();
        }
        /// <summary>
        /// Builds the layout for a line series. Ticks[i] holds the segment from point i-1 to point
        /// i, and Arrows[i] and Items[i] hold the marker box and label of point i. Ticks[0] is kept
        /// for the segment that closes the contour, from the last point back to the first.
        /// </summary>
        private TickCollection CreateLineSeriesLayout(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarLineSeries series, int seriesIndex)
        {
            bool hasMultipleSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            TickCollection layout = new TickCollection(series.Count);
            float gapPercent = series.GapDepth;
            float zz = coords.GetHeight(seriesIndex - 1.0 / (2.0 * (gapPercent + 1.0)));
            float z2 = coords.GetHeight(seriesIndex + 1.0 / (2.0 * (gapPercent + 1.0)));
            double prevAngle = 0.0;
            double prevRadilus = 0.0;
            for (int i = 0; i < series.Count; i++)
            {
                double xin = series.XValues[i];
                double yin = series.YValues[i];
                if (ChartHelpers.IsFiniteValue(xin) && ChartHelpers.IsFiniteValue(yin))
                {
                    // A segment is made only when both ends are finite and IsBoxInRange accepts
                    // the pair. Because prevAngle and prevRadilus are updated even for non-finite
                    // points, one missing value drops both segments around it: for finite, NaN,
                    // finite, Ticks[1] and Ticks[2] both stay null.
                    if (i > 0 && ChartHelpers.IsFiniteValue(prevAngle) && ChartHelpers.IsFiniteValue(prevRadilus) && coords.IsBoxInRange(prevAngle, prevRadilus, seriesIndex, xin, yin, seriesIndex))
                    {
                        float x1 = coords.GetPointX(prevAngle, prevRadilus);
                        float y1 = coords.GetPointY(prevAngle, prevRadilus);
                        float x2 = coords.GetPointX(xin, yin);
                        float y2 = coords.GetPointY(xin, yin);
                        layout.Ticks[i] = new Tick(x1, y1, zz, x2, y2, z2);
                    }
                    // Markers and labels are tested on their own, so a point can get a marker even
                    // when its joining segment was dropped.
                    if (coords.IsInRange(xin, yin, seriesIndex))
                    {
                        float size = ChartHelpers.GetMarkerSize(styles.ResolvePolarLinePointMarker(series, seriesIndex, i, hasMultipleSeries));
                        float xx = coords.GetPointX(xin, yin) - size / 2.0f;
                        float yy = coords.GetPointY(xin, yin) - size / 2.0f;
                        float x2 = coords.GetPointX(xin, yin) + size / 2.0f;
                        float y2 = coords.GetPointY(xin, yin) + size / 2.0f;
                        string label;
                        layout.Arrows[i] = new Arrow2(xx, yy, zz, x2, y2, z2, i);
                        if (series.LabelVisible)
                        {
                            bool labelOverflow;
                            label = ChartHelpers.GetPlotPointText(plotArea, series, i, out labelOverflow);
                            if (label.Length > 0)
                            {
                                Font font = styles.ResolveSeriesLabelFont(series, seriesIndex, i);
                                if (this.scaleFactor != 1.0f)
                                    font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
                                layout.Items[i] = new PieLabelRight(base.TitleBounds.Size, xx, yy, zz, x2, y2, z2, label, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
                                if (this.scaleFactor != 1.0f)
                                    font.Dispose();
                            }
                        }
                    }
                }
                prevAngle = xin;
                prevRadilus = yin;
            }
            // Closing needs at least two points, and it uses the values left from the last loop
            // pass. If the last point is non-finite, no closing segment is made.
            if (series.CloseContour && series.Count > 1)
            {
                double xin = series.XValues[0];
                double yin = series.YValues[0];
                if (ChartHelpers.IsFiniteValue(xin) && ChartHelpers.IsFiniteValue(yin) && ChartHelpers.IsFiniteValue(prevAngle) && ChartHelpers.IsFiniteValue(prevRadilus) && coords.IsBoxInRange(prevAngle, prevRadilus, seriesIndex, xin, yin, seriesIndex))
                {
                    float x1 = coords.GetPointX(prevAngle, prevRadilus);
                    float y1 = coords.GetPointY(prevAngle, prevRadilus);
                    float x2 = coords.GetPointX(xin, yin);
                    float y2 = coords.GetPointY(xin, yin);
                    layout.Ticks[0] = new Tick(x1, y1, zz, x2, y2, z2);
                }
            }
            return layout;
        }

        /// <summary>
        /// Draws a line series in two phases. First each segment is drawn as a filled quad plus an
        /// outline, clipped to the axis ranges. Then the clipping is reset and each point marker is
        /// drawn. Markers are drawn after ResetViewport, so a marker near the edge is not clipped
        /// the way segments are.
        /// </summary>
        private void DrawLineSeries(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarLineSeries series, int seriesIndex)
        {
            TickCollection layout = CreateLineSeriesLayout(coords, plotArea, series, seriesIndex);
            // The overall bounds of the layout are passed to each quad fill, presumably so that
            // gradient or texture fills cover the whole series rather than restarting for each
            // segment.
            RectangleF containerRect = layout.GetBounds();
            ApplyAxisRanges(coords);
            bool hasMultipleSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int i = 0; i < series.Count; i++)
            {
                Tick tick = layout.Ticks[i];
                if (tick != null)
                {
                    float x1 = tick.X1;
                    float y1 = tick.Y1;
                    float z1 = tick.Z1;
                    float x2 = tick.X2;
                    float y2 = tick.Y2;
                    float z2 = tick.Z2;
                    Fill fill = styles.ResolvePolarLineFill(series, seriesIndex, i, hasMultipleSeries);
                    Line line = styles.ResolvePolarLineBorder(series, seriesIndex, i, true, hasMultipleSeries);
                    // In pick mode, segments whose fill is NoFill are left out entirely, so they
                    // cannot be picked. Outlines are drawn only in normal mode.
                    if (pickMode && !(fill is NoFill))
                    {
                        pickCounter += 1;
                        Color color = GetPickColor(pickCounter);
                        ulong oldSeed = pickIdBits;
                        pickIdBits |= PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
                        pickIdMap.Add(pickCounter, pickIdBits);
                        pickIdBits = oldSeed;
                        ChartRenderer2.DrawFilledQuad(x1, y1, z1, x2, y2, z2, new SolidFill(color), containerRect);
                    }
                    else if (!pickMode)
                    {
                        ChartRenderer2.DrawFilledQuad(x1, y1, z1, x2, y2, z2, fill, containerRect);
                        ChartRenderer2.DrawLineRectangle(x1, y1, z1, x2, y2, z2, line);
                    }
                }
            }
            ResetViewport();
            for (int i = 0; i < series.Count; i++)
            {
                Arrow2 arrow = layout.Arrows[i];
                if (arrow != null)
                {
                    float xx = arrow.X1;
                    float yy = arrow.Y1;
                    float zz = arrow.Z1;
                    float x2 = arrow.X2;
                    float y2 = arrow.Y2;
                    float z2 = arrow.Z2;
                    Line line = styles.ResolvePolarLinePointBorder(series, seriesIndex, i, hasMultipleSeries);
                    Fill fill = styles.ResolvePolarLinePointFill(series, seriesIndex, i, hasMultipleSeries);
                    Marker marker = styles.ResolvePolarLinePointMarker(series, seriesIndex, i, hasMultipleSeries);
                    if (pickMode)
                    {
                        pickCounter += 1;
                        Color color = GetPickColor(pickCounter);
                        ulong oldSeed = pickIdBits;
                        pickIdBits |= PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
                        pickIdMap.Add(pickCounter, pickIdBits);
                        pickIdBits = oldSeed;
                        ChartRenderer2.FillMarker(xx, yy, zz, x2, y2, z2, marker, new SolidFill(color));
                        ChartRenderer2.DrawBuiltinMarker(xx, yy, zz, x2, y2, z2, marker, new SolidLine(color));
                    }
                    else
                    {
                        ChartRenderer2.FillMarker(xx, yy, zz, x2, y2, z2, marker, fill);
                        ChartRenderer2.DrawBuiltinMarker(xx, yy, zz, x2, y2, z2, marker, line);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the data labels of a line series in the 2D overlay. It uses the same projection
        /// setup and teardown as DrawPointLabels, applied to the rebuilt line layout.
        /// </summary>
        private void DrawLineLabels(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarLineSeries series, int seriesIndex)
        {
            TickCollection layout = CreateLineSeriesLayout(coords, plotArea, series, seriesIndex);
            OpenGlNative.glMatrixMode(5889);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0.0, (double)coords.Bounds.Width, 0.0, (double)coords.Bounds.Height, -100.0, 100.0);
            OpenGlNative.glMatrixMode(5888);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glBlendFunc(770, 771);
            OpenGlNative.glEnable(3042);
            OpenGlNative.glDisable(2929);
            OpenGlNative.glDisable(2896);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(pickMode);
            labelRenderer.FontScale = this.scaleFactor;
            for (int i = 0; i < series.Count; i++)
            {
                PaddedTextElement labelbgf = layout.Items[i];
                if (labelbgf != null)
                {
                    bool lblovrflow;
                    string lbltxt = ChartHelpers.GetPlotPointText(plotArea, series, i, out lblovrflow);
                    labelRenderer.DrawBoxLabel(labelbgf, lbltxt, styles, series, seriesIndex, i, pickMode, lblovrflow);
                }
            }
            OpenGlNative.glMatrixMode(5889);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Builds the layout for an area series. ErrorBars[i] holds a wedge from the plot center
        /// through point i-1 to point i, with the center kept as its third point. Items[i] holds
        /// the bounds of point i's label. Index 0 is kept for the closing wedge, as in the line
        /// layout.
        /// </summary>
        private ErrorBarCollection2 CreateAreaSeriesLayout(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarAreaSeries series, int seriesIndex)
        {
            ErrorBarCollection2 layout = new ErrorBarCollection2(series.Count);
            float gapPercent = series.GapDepth;
            float cx = coords.PointToX(0.0, 0.0, false, false);
            float cy = coords.PointToY(0.0, 0.0, false, false);
            float z1 = coords.GetHeight(seriesIndex - 1.0 / (2.0 * (gapPercent + 1.0)));
            float z2 = coords.GetHeight(seriesIndex + 1.0 / (2.0 * (gapPercent + 1.0)));
            double prevAngle = 0.0;
            double prevRadius = 0.0;
            for (int i = 0; i < series.Count; i++)
            {
                double xin = series.XValues[i];
                double yin = series.YValues[i];
                string label;
                if (ChartHelpers.IsFiniteValue(xin) && ChartHelpers.IsFiniteValue(yin))
                {
                    // Unlike the line layout, no range test is done here. A wedge is dropped only
                    // when a data value or a computed pixel coordinate is non-finite.
                    if (i > 0 && ChartHelpers.IsFiniteValue(prevAngle) && ChartHelpers.IsFiniteValue(prevRadius))
                    {
                        float x1 = coords.GetPointX(prevAngle, prevRadius);
                        float y1 = coords.GetPointY(prevAngle, prevRadius);
                        float x2 = coords.GetPointX(xin, yin);
                        float y2 = coords.GetPointY(xin, yin);
                        if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
                            layout.ErrorBars[i] = new ErrorBar(x1, y1, z1, x2, y2, z2, cx, cy);
                    }
                    // The area label is anchored to a zero-size box at the point itself, because
                    // area points have no marker.
                    if (series.LabelVisible && coords.IsInRange(xin, yin, seriesIndex))
                    {
                        float x = coords.GetPointX(xin, yin);
                        float y = coords.GetPointY(xin, yin);
                        label = ChartHelpers.GetPlotPointText(plotArea, series, i, out bool labelHidden);
                        if (label.Length > 0)
                        {
                            Font font = styles.ResolveSeriesLabelFont(series, seriesIndex, i);
                            if (this.scaleFactor != 1.0f)
                                font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
                            layout.Items[i] = new PieLabelRight(base.TitleBounds.Size, x, y, z1, x, y, z2, label, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
                            if (this.scaleFactor != 1.0f)
                                font.Dispose();
                        }
                    }
                }
                prevAngle = xin;
                prevRadius = yin;
            }
            if (series.CloseContour && series.Count > 1)
            {
                double xin = series.XValues[0];
                double yin = series.YValues[0];
                if (ChartHelpers.IsFiniteValue(xin) && ChartHelpers.IsFiniteValue(yin) && ChartHelpers.IsFiniteValue(prevAngle) && ChartHelpers.IsFiniteValue(prevRadius))
                {
                    float x1 = coords.GetPointX(prevAngle, prevRadius);
                    float y1 = coords.GetPointY(prevAngle, prevRadius);
                    float x2 = coords.GetPointX(xin, yin);
                    float y2 = coords.GetPointY(xin, yin);
                    if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
                        layout.ErrorBars[0] = new ErrorBar(x1, y1, z1, x2, y2, z2, cx, cy);
                }
            }
            return layout;
        }

        /// <summary>
        /// Draws an area series as 3D prisms in two passes. First all the filled faces are drawn
        /// inside the axis clip ranges, then all the outlines are drawn. Outlines are skipped in
        /// pick mode, so only the faces carry pick colors. Clipping is reset at the end.
        /// </summary>
        private void DrawAreaSeries(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarAreaSeries series, int seriesIndex)
        {
            ErrorBarCollection2 layout = CreateAreaSeriesLayout(coords, plotArea, series, seriesIndex);
            RectangleF containerRect = layout.GetBounds();
            bool closeContour = series.CloseContour;
            bool clockwise = coords.IsAngleClosed;
            ApplyAxisRanges(coords);
            for (int i = 0; i < series.Count; i++)
            {
                ErrorBar bar = layout.ErrorBars[i];
                if (bar != null)
                {
                    float x1 = bar.X1;
                    float y1 = bar.Y1;
                    float z1 = bar.Z1;
                    float x2 = bar.X2;
                    float y2 = bar.Y2;
                    float z2 = bar.Z2;
                    float cx = bar.X3;
                    float cy = bar.Y3;
                    Fill fill = styles.ResolvePolarAreaFill(series, seriesIndex, i);
                    // With an open contour, index 1 holds the first wedge because index 0 is
                    // filled only when closing. So the wedges at 1 and Count-1 are flagged as the
                    // ends, presumably to get their end faces. With a closed contour no wedge is
                    // flagged as an end.
                    bool firstPoint = !closeContour && i == 1;
                    bool lastPoint = !closeContour && i == series.Count - 1;
                    if (pickMode)
                    {
                        pickCounter += 1;
                        Color color = GetPickColor(pickCounter);
                        ulong oldSeed = pickIdBits;
                        pickIdBits |= PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
                        pickIdMap.Add(pickCounter, pickIdBits);
                        pickIdBits = oldSeed;
                        ChartRenderer2.DrawFilledPrismFaces(cx, x1, x2, cy, y1, y2, z1, z2, firstPoint, lastPoint, clockwise, new SolidFill(color), containerRect);
                    }
                    else
                        ChartRenderer2.DrawFilledPrismFaces(cx, x1, x2, cy, y1, y2, z1, z2, firstPoint, lastPoint, clockwise, fill, containerRect);
                }
            }
            if (!pickMode)
            {
                for (int i = 0; i < series.Count; i++)
                {
                    ErrorBar bar = layout.ErrorBars[i];
                    if (bar != null)
                    {
                        float x1 = bar.X1;
                        float y1 = bar.Y1;
                        float z1 = bar.Z1;
                        float x2 = bar.X2;
                        float y2 = bar.Y2;
                        float z2 = bar.Z2;
                        float cx = bar.X3;
                        float cy = bar.Y3;
                        Line line = styles.ResolvePolarAreaBorder(series, seriesIndex, i);
                        bool firstPoint = !closeContour && i == 1;
                        bool lastPoint = !closeContour && i == series.Count - 1;
                        ChartRenderer2.DrawPrismOutline(cx, x1, x2, cy, y1, y2, z1, z2, firstPoint, lastPoint, line);
                    }
                }
            }
            ResetViewport();
        }

        /// <summary>
        /// Draws the data labels of an area series in the 2D overlay, using the same projection
        /// handling as the other label methods.
        /// </summary>
        private void DrawAreaLabels(PolarCoordinates3D coords, PolarPlotArea plotArea, PolarAreaSeries series, int seriesIndex)
        {
            ErrorBarCollection2 layout = CreateAreaSeriesLayout(coords, plotArea, series, seriesIndex);
            OpenGlNative.glMatrixMode(5889);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0.0, (double)coords.Bounds.Width, 0.0, (double)coords.Bounds.Height, -100.0, 100.0);
            OpenGlNative.glMatrixMode(5888);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glBlendFunc(770, 771);
            OpenGlNative.glEnable(3042);
            OpenGlNative.glDisable(2929);
            OpenGlNative.glDisable(2896);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(pickMode);
            labelRenderer.FontScale = this.scaleFactor;
            for (int i = 0; i < series.Count; i++)
            {
                PaddedTextElement labelbgf = layout.Items[i];
                if (labelbgf != null)
                {
                    bool lblovrflow;
                    string lbltxt = ChartHelpers.GetPlotPointText(plotArea, series, i, out lblovrflow);
                    labelRenderer.DrawBoxLabel(labelbgf, lbltxt, styles, series, seriesIndex, i, pickMode, lblovrflow);
                }
            }
            OpenGlNative.glMatrixMode(5889);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Sets the clip planes to the plot's full radius plus RangePadding on each side. The X
        /// planes are taken at angles 0.75 and 0.25, the Y planes at 0.5 and 0.0, and the Z planes
        /// at depth 0 and 1.
        /// </summary>
        private void SetViewport(RadarCoordinateMapper3D coords)
        {
            ChartRenderer2.ApplyXClipPlanes(coords.PolarToX(0.75, 1.0, false, false) - RangePadding, coords.PolarToX(0.25, 1.0, false, false) + RangePadding);
            ChartRenderer2.ApplyYClipPlanes(coords.PolarToY(0.5, 1.0, false, false) - RangePadding, coords.PolarToY(0.0, 1.0, false, false) + RangePadding);
            ChartRenderer2.ApplyZClipPlanes(coords.DepthToDevice(0.0, false) - RangePadding, coords.DepthToDevice(1.0, false) + RangePadding);
        }

        /// <summary>
        /// Draws a radar plot when it has at least one value axis. It builds the mappers and draws
        /// the back wall. Outside pick mode it also draws the index ruler (from the first mapper)
        /// and one value ruler per axis. Finally it draws each visible series with the mapper of
        /// the axis whose AxisId matches the series' YAxisId.
        /// </summary>
        private void PaintRadarPlot(Graphics g, RectangleF rect, RadarPlotArea plotArea)
        {
            if (plotArea.YAxes.Count > 0)
            {
                RadarCoordinateMapper3D[] plotCoors = CreateAxisScales(g, rect, plotArea);
                DrawWall(plotCoors, plotArea, plotArea.BackWall);
                if (!pickMode)
                {
                    DrawIndexRuler(plotCoors[0], plotArea, plotArea.XAxis);
                    for (int i = 0; i < plotArea.YAxes.Count; i++)
                        DrawValueRuler(plotCoors[i], plotArea, plotArea.YAxes[i]);
                }
                for (int i = 0; i < plotArea.Series.Count; i++)
                {
                    // Series are drawn from last to first, but the original index j is what gets
                    // passed on, so styles and pick ids still follow the series' own position.
                    int j = plotArea.Series.Count - 1 - i;
                    RadarSeries series = (RadarSeries) plotArea.Series[j];
                    if (GetSeriesVisible(series))
                    {
                        for (int k = 0; k < plotArea.YAxes.Count; k++)
                        {
                            // Only the first axis with a matching id is used, and each branch
                            // breaks out after drawing. A series whose YAxisId matches no axis is
                            // not drawn, and neither is a series of a type not handled here.
                            if (series.YAxisId == plotArea.YAxes[k].AxisId)
                            {
                                if (series is RadarPointSeries)
                                {
                                    DrawPoints(plotCoors[k], plotArea, (RadarPointSeries) series, j);
                                    break;
                                }
                                if (series is RadarLineSeries)
                                {
                                    DrawLines(plotCoors[k], plotArea, (RadarLineSeries) series, j);
                                    break;
                                }
                                if (series is RadarAreaSeries)
                                {
                                    DrawAreas(plotCoors[k], plotArea, (RadarAreaSeries) series, j);
                                    break;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws radar index labels, value labels and series data labels. It uses the same mapper
        /// choice as PaintRadarPlot, but it goes through the series in forward order and draws
        /// labels even in pick mode.
        /// </summary>
        private void PaintRadarLabels(Graphics g, RectangleF rect, RadarPlotArea plotArea)
        {
            if (plotArea.YAxes.Count > 0)
            {
                RadarCoordinateMapper3D[] plotCoors = CreateAxisScales(g, rect, plotArea);
                DrawIndexLabels(plotCoors[0], plotArea, plotArea.XAxis);
                for (int i = 0; i < plotArea.YAxes.Count; i++)
                {
                    DrawValueLabels(plotCoors[i], plotArea, plotArea.YAxes[i]);
                }
                for (int i = 0; i < plotArea.Series.Count; i++)
                {
                    RadarSeries series = (RadarSeries) plotArea.Series[i];
                    if (GetSeriesVisible(series))
                    {
                        for (int j = 0; j < plotArea.YAxes.Count; j++)
                        {
                            if (series.YAxisId == plotArea.YAxes[j].AxisId)
                            {
                                if (series is RadarPointSeries)
                                {
                                    DrawPointLabels(plotCoors[j], plotArea, (RadarPointSeries) series, i);
                                    break;
                                }
                                if (series is RadarLineSeries)
                                {
                                    DrawLineLabels(plotCoors[j], plotArea, (RadarLineSeries) series, i);
                                    break;
                                }
                                if (series is RadarAreaSeries)
                                {
                                    DrawAreaLabels(plotCoors[j], plotArea, (RadarAreaSeries) series, i);
                                    break;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the category (spoke) scale. The minimum is fixed at 0, and the maximum is the
        /// largest series count, with a floor of 3. Ticks run from 0 to max-1, so there is one per
        /// category. For series with 5 and 8 points, max is 8 and major ticks are 0..7 at unit 1.
        /// </summary>
        private EmptyChartData CreateIndexScale(RadarPlotArea plotArea, RadarIndexAxis axis)
        {
            EmptyChartData res = new EmptyChartData();
            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;
            double min = 0.0;
            double max = 3.0;
            // Units set by hand are rounded up to whole numbers, because categories are whole
            // indices. A major unit of 1.5 becomes 2.
            double majorUnit = autoMajorUnit? 1.0 : System.Math.Ceiling(axis.MajorUnit);
            double minorUnit = autoMinorUnit? 1.0 : System.Math.Ceiling(axis.MinorUnit);
            double labelUnit = autoLabelUnit? 1.0 : System.Math.Ceiling(axis.LabelUnit);
            foreach (RadarSeries plotAreaSeries in plotArea.Series)
                max = System.Math.Max(max, plotAreaSeries.Count);
            if (autoLabelUnit)
                labelUnit = ChartHelpers.GetFixedUnit(min, max, majorUnit);
            res.Minimum = min;
            res.Maximum = max;
            res.Inverted = axis.Reverse;
            res.MajorTickValues = ChartHelpers.GetTickValues(min, max - 1.0, majorUnit, false);
            // Minor ticks use the half-shifted tick helper, presumably so they fall between
            // categories.
            res.MinorTickValues = ChartHelpers.GetTickValuesWithHalfShift(min, max - 1.0, minorUnit, false);
            res.LabelTickValues = ChartHelpers.GetLinearTickValues(min, max - 1.0, labelUnit);
            return res;
        }

        /// <summary>
        /// Builds the value scale for one radar value axis from the finite values of the series
        /// bound to that axis. The steps run in a fixed order: adjust the range, clamp the units,
        /// widen the automatic bounds, work out the major unit, then the minor unit (which depends
        /// on the major unit), then the label unit, and finally snap the automatic bounds to the
        /// major unit.
        /// </summary>
        private ScaleSettings CreateValueScale(RadarPlotArea plotArea, RadarValueAxis axis)
        {
            ScaleSettings res = new ScaleSettings();
            bool automin = axis.AutoMinimum;
            bool automax = axis.AutoMaximum;
            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;
            // Automatic bounds start at the opposite extremes, so the first finite value replaces
            // both. If there are no finite values, the extremes are passed on unchanged to the
            // adjustment helpers.
            double min = automin? double.MaxValue : axis.Minimum;
            double max = automax? double.MinValue : axis.Maximum;
            double majorUnit = autoMajorUnit? 1.0 : axis.MajorUnit;
            double minorUnit = autoMinorUnit? 1.0 : axis.MinorUnit;
            double labelUnit = autoLabelUnit? 1.0 : axis.LabelUnit;
            bool logarithmic = axis.Logarithmic;
            double logarithmicBase = axis.LogarithmicBase;
            foreach (RadarSeries plotAreaSeries in plotArea.Series)
            {
                // The point, line and area branches do the same thing, and only these three series
                // types add to the range.
                if (plotAreaSeries.YAxisId == axis.AxisId)
                {
                    if (plotAreaSeries is RadarPointSeries)
                    {
                        RadarPointSeries series = (RadarPointSeries) plotAreaSeries;
                        for (int i = 0; i < series.Count; i++)
                        {
                            double val = series.Values[i];
                            if (ChartHelpers.IsFiniteValue(val))
                            {
                                if (automin)
                                    min = System.Math.Min(min, val);
                                if (automax)
                                    max = System.Math.Max(max, val);
                            }
                        }
                    }
                    else if (plotAreaSeries is RadarLineSeries)
                    {
                        RadarLineSeries series = (RadarLineSeries) plotAreaSeries;
                        for (int i = 0; i < series.Count; i++)
                        {
                            double val = series.Values[i];
                            if (ChartHelpers.IsFiniteValue(val))
                            {
                                if (automin)
                                    min = System.Math.Min(min, val);
                                if (automax)
                                    max = System.Math.Max(max, val);
                            }
                        }
                    }
                    else if (plotAreaSeries is RadarAreaSeries)
                    {
                        RadarAreaSeries series = (RadarAreaSeries) plotAreaSeries;
                        for (int i = 0; i < series.Count; i++)
                        {
                            double val = series.Values[i];
                            if (ChartHelpers.IsFiniteValue(val))
                            {
                                if (automin)
                                    min = System.Math.Min(min, val);
                                if (automax)
                                    max = System.Math.Max(max, val);
                            }
                        }
                    }
                }
            }
            min = ChartHelpers.AdjustAxisMinimum(min, max, logarithmic, logarithmicBase, automin, automax);
            max = ChartHelpers.AdjustAxisMaximum(min, max, logarithmic, logarithmicBase);
            majorUnit = ChartHelpers.ClampToMinimum(majorUnit, logarithmic, logarithmicBase);
            minorUnit = ChartHelpers.ClampToMinimumForBar(minorUnit, logarithmic, logarithmicBase);
            labelUnit = ChartHelpers.ClampToMinimumForLine(labelUnit, logarithmic, logarithmicBase);
            if (automin)
                min = ChartHelpers.AdjustLowerBound(min, max, logarithmic, logarithmicBase);
            if (automax)
                max = ChartHelpers.AdjustUpperBound(min, max, logarithmic, logarithmicBase);
            // The major unit is worked out from the minor unit as it stands at this step, which is
            // the clamped user value or 1.0. The automatic minor unit is worked out only
            // afterwards, from the new major unit.
            if (autoMajorUnit)
                majorUnit = ChartHelpers.ComputeMajorUnit(min, max, autoMinorUnit, minorUnit, logarithmic, logarithmicBase);
            if (autoMinorUnit)
                minorUnit = ChartHelpers.ComputeMinorUnit(min, max, majorUnit, logarithmic);
            if (autoLabelUnit)
                labelUnit = ChartHelpers.GetFixedUnit(min, max, majorUnit);
            // Snapping to the major unit comes last, so it works with the final major unit rather
            // than the default of 1.0.
            if (automin)
                min = ChartHelpers.FloorToInterval(min, max, majorUnit, logarithmic, logarithmicBase);
            if (automax)
                max = ChartHelpers.CeilToInterval(min, max, majorUnit, logarithmic, logarithmicBase);
            ((AxisScale2) res).Minimum = min;
            res.Maximum = max;
            res.Inverted = axis.Reverse;
            res.Logarithmic = logarithmic;
            res.LogBase = logarithmicBase;
            res.MajorValues = ChartHelpers.GetLogTickValues(min, max, majorUnit, logarithmic, logarithmicBase);
            res.MinorValues = ChartHelpers.GetLogSubTickValues(min, max, minorUnit, logarithmic, logarithmicBase);
            res.CustomValues = ChartHelpers.GetLogTickValuesRounded(min, max, labelUnit, logarithmic, logarithmicBase);
            return res;
        }

        /// <summary>
        /// Builds the depth scale across series. It starts from 0 to Series.Count-1, so each series
        /// index gets a position. The helper calls settle an unset or collapsed maximum and widen
        /// both ends, and the scale is always inverted.
        /// </summary>
        private AxisScale CreateRadiusScale(RadarPlotArea plotArea)
        {
            AxisScale res = new AxisScale();
            double angle1 = 0;
            double angle2 = plotArea.Series.Count - 1;
            angle1 = ChartHelpers.ResolveUnsetMaximum(angle1, angle2, true);
            angle2 = ChartHelpers.EnsureMaximumAboveMinimum(angle1, angle2, true);
            angle1 = ChartHelpers.SubtractHalfOffset(angle1, true);
            angle2 = ChartHelpers.AddHalfOffset(angle2, true);
            res.Minimum = angle1;
            res.Maximum = angle2;
            res.Inverted = true;
            return res;
        }

        /// <summary>
        /// Builds one RadarCoordinateMapper3D per value axis. Every mapper gets a category scale
        /// and a depth scale built once here, plus its own value scale. Sizes are converted from
        /// pixels to points at 72 per inch, using the Graphics DPI.
        /// </summary>
        internal RadarCoordinateMapper3D[] CreateAxisScales(Graphics g, RectangleF rect, RadarPlotArea plotArea)
        {
            RadarCoordinateMapper3D[] res = new RadarCoordinateMapper3D[plotArea.YAxes.Count];
            EmptyChartData ptaxis = CreateIndexScale(plotArea, plotArea.XAxis);
            AxisScale angleaxis = CreateRadiusScale(plotArea);
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = new RadarCoordinateMapper3D();
                res[i].Categories = ptaxis;
                res[i].ValueScale = CreateValueScale(plotArea, plotArea.YAxes[i]);
                res[i].DepthScale = angleaxis;
                // plotArea.Size is a fraction of rect. With Size.Width 0.8, rect.Width 500 and
                // DpiX 96, Width is 0.8 × 500 × 72 / 96 = 300.
                res[i].Width = (((plotArea.Size.Width * rect.Width) * 72.0f) / g.DpiX);
                res[i].Height = (((plotArea.Size.Height * rect.Height) * 72.0f) / g.DpiY);
                // Depth is plotArea.Depth times the width, capped at half the height. With Height
                // 240, Depth 0.5 and Width 300, it is min(120, 150) = 120.
                res[i].Depth = System.Math.Min(res[i].Height / 2.0f, plotArea.Depth * res[i].Width);
                res[i].Bounds = rect;
            }
            return res;
        }
    }

}
#pragma warning restore 1591
