/*
 * Renders the three-dimensional XY and XYZ plot areas through a shared drawing layer: value and
 * index axis grids, rulers with minor and major ticks, axis labels and titles, and point, line and
 * bubble series with their data labels. Each of the point, line and bubble kinds has a Create…Data
 * method that turns data values into display-space boxes for markers, line pieces and label
 * bounds. The matching Draw…Series and Draw…Labels methods each rebuild that layout before
 * drawing, so the two passes agree on positions. In pick mode each series element is painted in a
 * color taken from a running counter, and the counter is mapped to bits naming the series and
 * point. The XYZ part builds a grid of per-axis transforms, sends each visible series to the cell
 * of its axes, and computes value-axis scales from series data.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Chart area 3D renderer.
    /// </summary>
    public partial class Chart3DRenderer : ChartRenderer
	{
        // XY PLOT AREA METHODS ******************************

        private void DrawValueGridX(CoordinateMapper3D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            // Draws one major grid line for each value in mapper.Minimums, each spanning the
            // mapped vertical positions of normalized 0 and 1; nothing is drawn while the major
            // grid is hidden.
            if (axis.MajorGridVisible)
            {
                Line line  = this.styles.ResolveValueAxisMajorGridLine(axis);
                // Whether the plot area faces the viewer picks the depth plane of every line:
                // normalized depth 0 when facing, 1 otherwise.
                bool facing  = ChartRenderer2.IsXYPlotAreaFacing(plotArea);
                float yStart  = mapper.ToPixels(0.0, false);
                float yEnd = mapper.ToPixels(1.0, false);
                float z = mapper.ToDisplayY(facing ? 0.0 : 1.0, false);
                foreach (double current in mapper.Minimums)
                {
                    float x  = mapper.ToDisplayX(current);
                    ChartRenderer2.DrawLine3D(x, yStart, z, x, yEnd, z, line);
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of DrawValueGridX: one horizontal line for each value in
        /// mapper.Maximums, spanning normalized X from 0 to 1, on the same facing-dependent depth
        /// plane.
        /// </summary>
        private void DrawValueGridY(CoordinateMapper3D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line  = this.styles.ResolveValueAxisMajorGridLine(axis);
                bool facing  = ChartRenderer2.IsXYPlotAreaFacing(plotArea);
                float xStart  = mapper.ToDisplayX(0.0, false);
                float xEnd = mapper.ToDisplayX(1.0, false);
                float z = mapper.ToDisplayY(facing ? 0.0 : 1.0, false);
                foreach (double current in mapper.Maximums)
                {
                    float y = mapper.ToPixels(current);
                    ChartRenderer2.DrawLine3D(xStart, y, z, xEnd, y, z, line);
                }
            }
        }

        /// <summary>
        /// Draws the X value ruler as a line across the full width, then minor ticks at
        /// mapper.PrimaryTicks and major ticks at mapper.Minimums; every tick starts on the ruler
        /// and extends by its scaled length in the ruler's direction.
        /// </summary>
        private void DrawValueRulerX(CoordinateMapper3D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            if (axis.RulerVisible)
            {
                // The ruler and both tick sets share one resolved line style.
                Line lineDark = this.styles.ResolveValueAxisRulerLine(axis);
                float direction;
                float xStart;
                float xEnd;
                float y;
                float z;
                // Position and tick direction come from the shared geometry helper so the ruler
                // and its ticks use the same values.
                Chart3DRenderer.ComputeValueRulerGeometry(mapper, plotArea, axis, this.scaleFactor, out direction, out xStart, out xEnd, out y, out z);
                ChartRenderer2.DrawLine3D(xStart, y, z, xEnd, y, z, lineDark);
                // Minor ticks are drawn before major ticks, so where positions coincide the major
                // tick is drawn last.
                if (axis.MinorTickVisible)
                {
                    // Tick lengths are multiplied by scaleFactor, the same factor used for the
                    // ruler offset and for fonts; with scaleFactor 2 and MinorTickLength 3 a minor
                    // tick is 6 units long.
                    float minorLength = this.scaleFactor * axis.MinorTickLength;
                    foreach (double current in mapper.PrimaryTicks)
                    {
                        float x  = mapper.ToDisplayX(current);
                        float y2 = y;
                        // Adding direction times the length points the tick the same way as the
                        // ruler offset is applied.
                        float y1 = y + direction * minorLength;
                        ChartRenderer2.DrawLine3D(x, y2, z, x, y1, z, lineDark);
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float majorLength = this.scaleFactor * axis.MajorTickLength;
                    foreach (double current2 in mapper.Minimums)
                    {
                        float x  = mapper.ToDisplayX(current2);
                        float y2 = y;
                        float y1 = y + direction * majorLength;
                        ChartRenderer2.DrawLine3D(x, y2, z, x, y1, z, lineDark);
                    }
                }
            }
        }

        /// <summary>
        /// Computes where the X value ruler lies: x spans normalized 0 to 1, while y and z start
        /// from the bottom-wall layout values and offsets. The ruler offset is scaled and signed by
        /// direction; for example, yValue mapped to 100, yOffset -4, scale 1.5, direction -1 and
        /// RulerOffset 2 gives y = 100 - 4 - 3 = 93. Being static, it takes the scale as a
        /// parameter instead of reading scaleFactor.
        /// </summary>
        private static void ComputeValueRulerGeometry(CoordinateMapper3D mapper, XYPlotArea plotArea, ValueAxis axis, float scale, out float direction, out float xStart, out float xEnd, out float y, out float z)
        {
            double yValue;
            double zValue;
            float yOffset;
            float zOffset;
            // The bottom-wall layout supplies the normalized Y and depth values, the tick
            // direction and the offsets; only the offsets and RulerOffset move the ruler away from
            // the mapped values.
            AxisLayoutHelper.GetBottomWallLayout(plotArea, mapper, axis, out yValue, out direction, out yOffset, out zValue, out zOffset);
            xStart = mapper.ToDisplayX(0.0, false);
            xEnd = mapper.ToDisplayX(1.0, false);
            y = mapper.ToPixels(yValue, false) + yOffset + scale * direction * axis.RulerOffset;
            z = mapper.ToDisplayY(zValue, false) + zOffset;
        }

        /// <summary>
        /// Vertical counterpart of DrawValueRulerX: the ruler runs from normalized Y 0 to 1 at an X
        /// taken from the side-wall layout, with minor ticks at mapper.SecondaryTicks and major
        /// ticks at mapper.Maximums.
        /// </summary>
        private void DrawValueRulerY(CoordinateMapper3D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line lineDark = this.styles.ResolveValueAxisRulerLine(axis);
                double xValue, zValue;
                float direction, xOffset, zOffset;
                // The side-wall layout plays the same role here that the bottom-wall layout plays
                // for the X ruler, giving the normalized X and depth values, direction and
                // offsets.
                AxisLayoutHelper.GetSideWallLayout(plotArea, mapper, axis, out xValue, out direction, out xOffset, out zValue, out zOffset);
                float x2 = mapper.ToDisplayX(xValue, false);
                // Three terms add up: the mapped wall position, the wall offset, then RulerOffset
                // scaled by scaleFactor and signed by direction.
                float rulerX = x2 + xOffset + this.scaleFactor * direction * axis.RulerOffset;
                float yStart = mapper.ToPixels(0.0, false);
                float yEnd = mapper.ToPixels(1.0, false);
                float zBase = mapper.ToDisplayY(zValue, false);
                float z = zBase + zOffset;
                ChartRenderer2.DrawLine3D(rulerX, yStart, z, rulerX, yEnd, z, lineDark);
                if (axis.MinorTickVisible)
                {
                    // Ticks run along X on this ruler: from rulerX to rulerX plus direction times
                    // the scaled length, at the tick's mapped Y.
                    float minorLength = this.scaleFactor * axis.MinorTickLength;
                    foreach (double current in mapper.SecondaryTicks)
                    {
                        float y = mapper.ToPixels(current);
                        float x3  = rulerX;
                        float x1  = rulerX + direction * minorLength;
                        ChartRenderer2.DrawLine3D(x3, y, z, x1, y, z, lineDark);
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float majorLength = this.scaleFactor * axis.MajorTickLength;
                    foreach (double current2 in mapper.Maximums)
                    {
                        float y  = mapper.ToPixels(current2);
                        float x3 = rulerX;
                        float x1 = rulerX + direction * majorLength;
                        ChartRenderer2.DrawLine3D(x3, y, z, x1, y, z, lineDark);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the index axis ruler along depth, from normalized depth 0 to 1, with minor ticks
        /// at mapper.DepthTicks and major ticks at mapper.DepthValues; the ticks extend along Y
        /// from the ruler, downward for a near axis and upward for a far one.
        /// </summary>
        private void DrawIndexRuler(CoordinateMapper3D mapper, XYPlotArea plotArea, IndexAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line lineDark = this.styles.ResolveIndexAxisRulerLine(axis);
                float direction;
                float x;
                float y;
                float zStart;
                float zEnd;
                this.ComputeIndexRulerGeometry(mapper, plotArea, axis, out direction, out x, out y, out zStart, out zEnd);
                ChartRenderer2.DrawLine3D(x, y, zStart, x, y, zEnd, lineDark);
                if (axis.MinorTickVisible)
                {
                    float minorLength = this.scaleFactor * axis.MinorTickLength;
                    // Tick depth comes from ToDisplayY of the depth value, the same mapping used
                    // for the depth slabs of the series.
                    foreach (double current in mapper.DepthTicks)
                    {
                        float z = mapper.ToDisplayY(current);
                        float y2 = y;
                        float y1 = y + direction * minorLength;
                        ChartRenderer2.DrawLine3D(x, y2, z, x, y1, z, lineDark);
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float majorLength = this.scaleFactor * axis.MajorTickLength;
                    foreach (double current2 in mapper.DepthValues)
                    {
                        float z = mapper.ToDisplayY(current2);
                        float y2 = y;
                        float y1 = y + direction * majorLength;
                        ChartRenderer2.DrawLine3D(x, y2, z, x, y1, z, lineDark);
                    }
                }
            }
        }

        /// <summary>
        /// Places the index ruler on an edge of the plot box. A near axis sits at y = 0 with
        /// direction -1 and is moved down by the bottom wall's width when that wall is visible. A
        /// far axis sits at y = 1 with direction +1 and is moved along X by the side wall's width
        /// when that wall is visible.
        /// </summary>
        private void ComputeIndexRulerGeometry(CoordinateMapper3D mapper, XYPlotArea plotArea, IndexAxis axis, out float direction, out float x, out float y, out float zStart, out float zEnd)
        {
            Wall sideWall   = plotArea.SideWall;
            Wall bottomWall = plotArea.BottomWall;
            // A back-facing rotation swaps the X edges: a near ruler uses x = 0 normally and x = 1
            // when back-facing, and a far ruler uses the reverse.
            bool orthoPDExact = ChartRenderer2.IsXYRotationBackFacing(plotArea);
            bool isNear = axis.Location == AxisLocation.Near;
            double xValue  = isNear ? (orthoPDExact ? 1.0 : 0.0) : (orthoPDExact ? 0.0 : 1.0);
            double yValue = isNear ? 0.0 : 1.0;
            direction = isNear ? -1f : 1f;
            // The side-wall shift follows the same swap: plus the width normally and minus it when
            // back-facing, so a visible wall of width 5 gives xOffset -5 when back-facing.
            float xOffset = isNear ? 0f : (sideWall.Visible ? ((orthoPDExact ? -1f : 1f) * sideWall.Width) : 0f);
            float yOffset = isNear ? (bottomWall.Visible ? (-bottomWall.Width) : 0f) : 0f;
            x = mapper.ToDisplayX(xValue, false) + xOffset;
            // For a near axis with a visible bottom wall of width 4, scaleFactor 1 and RulerOffset
            // 2, y is the mapped position of 0 minus 4, minus 2 more for the signed offset.
            y = mapper.ToPixels(yValue, false) + yOffset + this.scaleFactor * direction * axis.RulerOffset;
            zStart = mapper.ToDisplayY(0.0, false);
            zEnd = mapper.ToDisplayY(1.0, false);
        }

        /// <summary>
        /// Paints the X value axis labels and title through an XYAxisPainter built with true as its
        /// fifth argument; the Y version passes false. The painter receives the render scale for
        /// its fonts. Labels and title are checked separately, so either can appear without the
        /// other.
        /// </summary>
        private void RenderXAxisValueLabels(CoordinateMapper3D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            AxisPainterBase xlblsAlongRuler = new XYAxisPainter(axis, mapper, this.styles, plotArea, true, this.pickMode);
            ((LabelTextRenderer)xlblsAlongRuler).FontScale = this.scaleFactor;
            // Only in pick mode is the painter given a reference back to this renderer.
            if (this.pickMode)
            {
                ((LabelTextRenderer)xlblsAlongRuler).Renderer3D = this;
            }
            if (axis.LabelVisible)
            {
                xlblsAlongRuler.PaintLabels(1f);
            }
            if (axis.TitleVisible)
            {
                xlblsAlongRuler.PaintRotatedTitle(1f);
            }
        }

        /// <summary>
        /// Same sequence as RenderXAxisValueLabels; the only difference is the false passed to the
        /// XYAxisPainter constructor.
        /// </summary>
        private void RenderYAxisValueLabels(CoordinateMapper3D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            AxisPainterBase ylblsAlongRuler = new XYAxisPainter(axis, mapper, this.styles, plotArea, false, this.pickMode);
            ((LabelTextRenderer)ylblsAlongRuler).FontScale = this.scaleFactor;
            if (this.pickMode)
            {
                ((LabelTextRenderer)ylblsAlongRuler).Renderer3D = this;
            }
            if (axis.LabelVisible)
            {
                ylblsAlongRuler.PaintLabels(1f);
            }
            if (axis.TitleVisible)
            {
                ylblsAlongRuler.PaintRotatedTitle(1f);
            }
        }

        /// <summary>
        /// Index-axis variant using IndexAxisPainter, with the same font scale, pick-mode link and
        /// separate label and title painting.
        /// </summary>
        private void RenderIndexAxisLabels(CoordinateMapper3D mapper, XYPlotArea plotArea, IndexAxis axis)
        {
            AxisPainterBase catlblsAlongRuler = new IndexAxisPainter(axis, mapper, this.styles, plotArea, this.pickMode);
            ((LabelTextRenderer)catlblsAlongRuler).FontScale = this.scaleFactor;
            if (this.pickMode)
            {
                ((LabelTextRenderer)catlblsAlongRuler).Renderer3D = this;
            }
            if (axis.LabelVisible)
            {
                catlblsAlongRuler.PaintLabels(1f);
            }
            if (axis.TitleVisible)
            {
                catlblsAlongRuler.PaintRotatedTitle(1f);
            }
        }

        /// <summary>
        /// Builds the display-space layout of a point series. Each point with finite X and Y that
        /// lies inside the mapper's bounds gets a marker box centred on the point. When labels are
        /// visible and the text is non-empty, it also gets label bounds measured against that box.
        /// Skipped points have no entries assigned, and the draw methods test for null to skip
        /// them.
        /// </summary>
        private XyBarSeriesModel CreatePointSeriesData(CoordinateMapper3D mapper, XYPlotArea plotArea, XYPointSeries series, int seriesIndex)
        {
            XyBarSeriesModel layout = new XyBarSeriesModel(series.Count);
            float gapDepth = series.GapDepth;
            // Each series occupies a depth slab centred on its index with half-width
            // 1/(2(gapDepth+1)). GapDepth 0 gives ±0.5, filling the whole slot. GapDepth 1 gives
            // ±0.25, so series 2 spans 1.75 to 2.25.
            float z1 = mapper.ToDisplayY(seriesIndex - 1.0 / (2.0 * (gapDepth + 1.0)));
            float z2 = mapper.ToDisplayY(seriesIndex + 1.0 / (2.0 * (gapDepth + 1.0)));
            // Without X values, points are placed at the 1-based positions k + 1.
            bool hasXValues = series.XValues.Count > 0;
            // True when the plot area holds more than one series and VaryColorMultiSeries is off;
            // it is passed to every per-point style lookup.
            bool varyColorSingleSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int k = 0; k < series.Count; k++)
            {
                double x = hasXValues ? series.XValues[k] : (k + 1);
                double y = series.YValues[k];
                // A point with non-finite X or Y, or outside the bounds for this series' depth,
                // gets neither a marker nor a label.
                if (ChartHelpers.IsFiniteValue(x) && ChartHelpers.IsFiniteValue(y) && mapper.IsWithinBounds(x, y, seriesIndex))
                {
                    float markerSize  = ChartHelpers.GetMarkerSize(this.styles.ResolveXYPointMarker(series, seriesIndex, k, varyColorSingleSeries));
                    // The box is markerSize wide and tall around the mapped point: a point mapped
                    // to (100, 50) with size 8 gives (96, 46) to (104, 54).
                    float x1 = mapper.ToDisplayX(x) - markerSize / 2f;
                    float y1 = mapper.ToPixels(y) - markerSize / 2f;
                    float x2 = mapper.ToDisplayX(x) + markerSize / 2f;
                    float y2 = mapper.ToPixels(y) + markerSize / 2f;
                    layout.Markers[k] = new Arrow2(x1, y1, z1, x2, y2, z2, k);
                    if (series.LabelVisible)
                    {
                        bool isCustomText;
                        string str = ChartHelpers.GetPlotPointText(plotArea, series, k, out isCustomText);
                        if (str.Length > 0)
                        {
                            Font fontIn = this.styles.ResolveSeriesLabelFont(series, seriesIndex, k);
                            // A scaled copy of the font is made only when scaleFactor is not 1,
                            // and only that copy is disposed once the bounds are measured; the
                            // resolved font itself is not disposed.
                            if (this.scaleFactor != 1f)
                            {
                                fontIn = ChartDrawingHelpers.ScaleFont(fontIn, this.scaleFactor);
                            }
                            // The PieLabelRight object only measures the text against the marker
                            // box and the title size; just its bounds are kept for the label pass.
                            layout.Labels[k] = new PieLabelRight(base.TitleBounds.Size, x1, y1, z1, x2, y2, z2, str, fontIn, series.LabelTextDirection, series.LabelRotationAngle, k).GetBounds();
                            if (this.scaleFactor != 1f)
                            {
                                fontIn.Dispose();
                            }
                        }
                    }
                }
            }
            return layout;
        }

        /// <summary>
        /// Draws the markers of a point series from a freshly built layout, resolving border, fill
        /// and marker style for each point so per-point color variation applies.
        /// </summary>
        private void DrawPointSeries(CoordinateMapper3D mapper, XYPlotArea plotArea, XYPointSeries series, int seriesIndex)
        {
            XyBarSeriesModel layout = this.CreatePointSeriesData(mapper, plotArea, series, seriesIndex);
            // Same rule as in CreatePointSeriesData, so the style lookups here match the marker
            // sizes measured there.
            bool varyColorSingleSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int k = 0; k < series.Count; k++)
            {
                Arrow2 marker = layout.Markers[k];
                // Null entries are the points the layout skipped.
                if (marker != null)
                {
                    float x1 = marker.X1;
                    float y1 = marker.Y1;
                    float z1 = marker.Z1;
                    float x2 = marker.X2;
                    float y2 = marker.Y2;
                    float z2 = marker.Z2;
                    Line seriesLine   = this.styles.ResolveXYPointBorder(series, seriesIndex, k, varyColorSingleSeries);
                    Fill seriesFill   = this.styles.ResolveXYPointFill(series, seriesIndex, k, varyColorSingleSeries);
                    Marker seriesMark = this.styles.ResolveXYPointMarker(series, seriesIndex, k, varyColorSingleSeries);
                    // In pick mode each marker takes the next counter value and is painted in that
                    // counter's color. The map records the counter against pickIdBits with the
                    // flag, the series index shifted to bit 40 and the point index shifted to bit
                    // 20. For series 2, point 3, the added bits are PickIdFlag | 2<<40 | 3<<20.
                    // pickIdBits is restored straight after, so these bits do not carry into the
                    // next element.
                    if (this.pickMode)
                    {
                        this.pickCounter += 1u;
                        Color pickColor = GetPickColor(this.pickCounter);
                        ulong savedBits = this.pickIdBits;
                        this.pickIdBits |= PickIdFlag | (((ulong)seriesIndex) << 40) | (ulong)k << 20;
                        this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                        this.pickIdBits = savedBits;
                        // Fill and outline both use the pick color, so the whole marker area maps
                        // back to the point.
                        ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, seriesMark, new SolidFill(pickColor));
                        ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, seriesMark, new SolidLine(pickColor));
                    }
                    else
                    {
                        ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, seriesMark, seriesFill);
                        ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, seriesMark, seriesLine);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the text labels of a point series in a flat projection covering mapper.Bounds,
        /// using the label boxes from a rebuilt layout.
        /// </summary>
        private void DrawPointLabels(CoordinateMapper3D mapper, XYPlotArea plotArea, XYPointSeries series, int seriesIndex)
        {
            XyBarSeriesModel layout = this.CreatePointSeriesData(mapper, plotArea, series, seriesIndex);
            {
                // Two matrix modes are set up: the first gets an orthographic projection over the
                // width and height of mapper.Bounds, the second is reset to identity. Both are
                // pushed here and popped at the end, so the caller's matrices return; the blend,
                // enable and disable calls below are not undone on return.
                OpenGlNative.glMatrixMode(5889u);
                OpenGlNative.glPushMatrix();
                OpenGlNative.glLoadIdentity();
                OpenGlNative.glOrtho(0.0, (double)mapper.Bounds.Width, 0.0, (double)mapper.Bounds.Height, -100.0, 100.0);
                OpenGlNative.glMatrixMode(5888u);
                OpenGlNative.glPushMatrix();
                OpenGlNative.glLoadIdentity();
                OpenGlNative.glBlendFunc(770u, 771u);
                OpenGlNative.glEnable(3042u);
                OpenGlNative.glDisable(2929u);
                OpenGlNative.glDisable(2896u);
                // One label renderer serves every point and is given the pick mode and font scale
                // once.
                SeriesLabelRenderer label3DRender = new SeriesLabelRenderer(this.pickMode);
                label3DRender.FontScale = this.scaleFactor;
                for (int k = 0; k < series.Count; k++)
                {
                    PaddedTextElement labelBoundingBox = layout.Labels[k];
                    if (labelBoundingBox != null)
                    {
                        bool isCustomText;
                        // The text is fetched again instead of being kept in the layout; the
                        // isCustomText flag returned with it is passed on to the renderer.
                        string text = ChartHelpers.GetPlotPointText(plotArea, series, k, out isCustomText);
                        label3DRender.DrawBoxLabel(labelBoundingBox, text, this.styles, series, seriesIndex, k, this.pickMode, isCustomText);
                    }
                }
                // Pops mirror the pushes: the first mode's matrix, then the second's.
                OpenGlNative.glMatrixMode(5889u);
                OpenGlNative.glPopMatrix();
                OpenGlNative.glMatrixMode(5888u);
                OpenGlNative.glPopMatrix();
            }
        }

        /// <summary>
        /// Builds the layout of a line series. For each point k above 0 it makes a group of pieces
        /// joining point k-1 to point k. Each in-bounds point also gets a marker box and optional
        /// label bounds. A straight line gives one piece per segment; a smoothed line gives eight,
        /// with the seven inner joins sampled from spline segments built over the X and Y values.
        /// </summary>
        private XyStackSeriesModel CreateLineSeriesData(CoordinateMapper3D mapper, XYPlotArea plotArea, XYLineSeries series, int seriesIndex)
        {
            XyStackSeriesModel layout = new XyStackSeriesModel(series.Count);
            bool smoothedLine = series.SmoothedLine;
            bool hasXValues   = series.XValues.Count > 0;
            float gapDepth = series.GapDepth;
            float z1   = mapper.ToDisplayY(seriesIndex - 1.0 / (2.0 * (gapDepth + 1.0)));
            float z2   = mapper.ToDisplayY(seriesIndex + 1.0 / (2.0 * (gapDepth + 1.0)));
            // previousX and previousY are updated at the end of every iteration, non-finite points
            // included, so a NaN point breaks the line on both of its sides.
            double previousX  = 0.0;
            double previousY = 0.0;
            // Splines are built only for smoothed lines; without X values the X splines are never
            // read, because X then comes from the point position.
            ChartHelpers.SplineSegment[] xSplines  = smoothedLine ? ChartHelpers.BuildSplineSegments(series.XValues) : null;
            ChartHelpers.SplineSegment[] ySplines = smoothedLine ? ChartHelpers.BuildSplineSegments(series.YValues) : null;
            bool varyColorSingleSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int k = 0; k < series.Count; k++)
            {
                double xValue = hasXValues ? series.XValues[k] : (k + 1);
                double yValue = series.YValues[k];
                if (ChartHelpers.IsFiniteValue(xValue) && ChartHelpers.IsFiniteValue(yValue))
                {
                    // A segment is made only when both endpoints are finite and IsWithinBox
                    // accepts the pair; index 0 is never given a segment here.
                    if (k > 0 && ChartHelpers.IsFiniteValue(previousX) && ChartHelpers.IsFiniteValue(previousY) && mapper.IsWithinBox(previousX, previousY, seriesIndex, xValue, yValue, seriesIndex))
                    {
                        float x1 = mapper.ToDisplayX(previousX);
                        float y1 = mapper.ToPixels(previousY);
                        float x2 = mapper.ToDisplayX(xValue);
                        float y2 = mapper.ToPixels(yValue);
                        if (smoothedLine)
                        {
                            layout.Segments[k] = new SegmentGroup(8);
                            // The spline for segment k-1 is sampled at k-1 + 1/8 through k-1 +
                            // 7/8; for k = 3 that is 2.125 up to 2.875. Each piece runs from the
                            // previous sample to the next one.
                            for (int l = 0; l < 7; l++)
                            {
                                // Without X values, the X of a smoothed point is the spline
                                // parameter plus one, matching the 1-based point positions.
                                float xNext = mapper.ToDisplayX(hasXValues ? xSplines[k - 1].Evaluate(k - 1 + ((l + 1) / 8.0)) : (k + ((l + 1) / 8.0)));
                                float yNext = mapper.ToPixels(ySplines[k - 1].Evaluate(k - 1 + ((l + 1) / 8.0)));
                                // A piece with a non-finite end is left null, but x1 and y1 still
                                // advance, so one bad sample drops at most the two pieces that
                                // touch it.
                                if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(xNext) && ChartHelpers.IsFiniteValue(yNext))
                                {
                                    // Each piece carries z1 and z2, giving it the full depth slab
                                    // of the series.
                                    layout.Segments[k].Curves[l] = new Extent(x1, y1, z1, xNext, yNext, z2);
                                }
                                x1 = xNext;
                                y1 = yNext;
                            }
                            // The eighth piece joins the last sample to the actual point, so the
                            // curve ends exactly on the data.
                            if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
                            {
                                layout.Segments[k].Curves[7] = new Extent(x1, y1, z1, x2, y2, z2);
                            }
                        }
                        else
                        {
                            // Straight line: one piece runs directly from the previous point to
                            // this one.
                            layout.Segments[k] = new SegmentGroup(1);
                            layout.Segments[k].Curves[0] = new Extent(x1, y1, z1, x2, y2, z2);
                        }
                    }
                    // Markers depend only on IsWithinBounds for this single point, whether or not
                    // a segment was made.
                    if (mapper.IsWithinBounds(xValue, yValue, seriesIndex))
                    {
                        float markerSize  = ChartHelpers.GetMarkerSize(this.styles.ResolveXYLinePointMarker(series, seriesIndex, k, varyColorSingleSeries));
                        float x1 = mapper.ToDisplayX(xValue) - markerSize / 2f;
                        float y1 = mapper.ToPixels(yValue) - markerSize / 2f;
                        float x2 = mapper.ToDisplayX(xValue) + markerSize / 2f;
                        float y2 = mapper.ToPixels(yValue) + markerSize / 2f;
                        layout.Markers[k] = new Arrow2(x1, y1, z1, x2, y2, z2, k);
                        if (series.LabelVisible)
                        {
                            bool isCustomText;
                            string str = ChartHelpers.GetPlotPointText(plotArea, series, k, out isCustomText);
                            if (str.Length > 0)
                            {
                                Font fontIn = this.styles.ResolveSeriesLabelFont(series, seriesIndex, k);
                                if (this.scaleFactor != 1f)
                                {
                                    fontIn = ChartDrawingHelpers.ScaleFont(fontIn, this.scaleFactor);
                                }
                                layout.Labels[k] = new PieLabelRight(base.TitleBounds.Size, x1, y1, z1, x2, y2, z2, str, fontIn, series.LabelTextDirection, series.LabelRotationAngle, k).GetBounds();
                                if (this.scaleFactor != 1f)
                                {
                                    fontIn.Dispose();
                                }
                            }
                        }
                    }
                }
                previousX  = xValue;
                previousY = yValue;
            }
            return layout;
        }

        /// <summary>
        /// Draws a line series: first the pieces as filled quads with outlined borders, between
        /// ApplyProjectionBounds and ResetViewport, then the point markers. The piece loop starts
        /// at 1 because CreateLineSeriesData never builds a group for point 0.
        /// </summary>
        private void DrawLineSeries(CoordinateMapper3D mapper, XYPlotArea plotArea, XYLineSeries series, int seriesIndex)
        {
            XyStackSeriesModel layout = this.CreateLineSeriesData(mapper, plotArea, series, seriesIndex);
            // The overall bounds of the layout are passed to every DrawFilledQuad call for this
            // series.
            RectangleF shadowColor = layout.GetBounds();
            this.ApplyProjectionBounds(mapper);
            bool varyColorSingleSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int k = 1; k < series.Count; k++)
            {
                SegmentGroup group = layout.Segments[k];
                if (group != null)
                {
                    // Border and fill are resolved once per segment and shared by all its smoothed
                    // pieces; the border lookup passes true where other lookups pass the
                    // vary-color flag.
                    Line lineAreaBorders = this.styles.ResolveXYLineBorderDefault(series, seriesIndex, k, true);
                    Fill fillAreas       = this.styles.ResolveXYLineFill(series, seriesIndex, k, varyColorSingleSeries);
                    for (int l = 0; l < group.Curves.Length; l++)
                    {
                        Extent part = group.Curves[l];
                        if (part != null)
                        {
                            float x1 = part.Left;
                            float y1 = part.Top;
                            float z1 = part.Right;
                            float x2 = part.Bottom;
                            float y2 = part.Width;
                            float z2 = part.Height;
                            // In pick mode, a part whose fill is NoFill is not drawn and gets no
                            // pick ID, so it cannot be selected.
                            if (this.pickMode && !(fillAreas is NoFill))
                            {
                                // Each drawn piece takes its own counter value, but all pieces of
                                // a segment share the same series and segment bits, so any of them
                                // resolves to segment k.
                                this.pickCounter += 1u;
                                Color pickColor = GetPickColor(this.pickCounter);
                                ulong savedBits = this.pickIdBits;
                                this.pickIdBits |= PickIdFlag | (((ulong)seriesIndex) << 40) | (ulong)k << 20;
                                this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                                this.pickIdBits = savedBits;
                                // In pick mode only the fill is drawn; the border outline is left
                                // out.
                                ChartRenderer2.DrawFilledQuad(x1, y1, z1, x2, y2, z2, new SolidFill(pickColor), shadowColor);
                            }
                            else if (!this.pickMode)
                            {
                                ChartRenderer2.DrawFilledQuad(x1, y1, z1, x2, y2, z2, fillAreas, shadowColor);
                                ChartRenderer2.DrawLineRectangle(x1, y1, z1, x2, y2, z2, lineAreaBorders);
                            }
                        }
                    }
                }
            }
            // Markers are drawn after ResetViewport, outside the ApplyProjectionBounds set-up used
            // for the pieces.
            this.ResetViewport();
            for (int m = 0; m < series.Count; m++)
            {
                Arrow2 marker = layout.Markers[m];
                if (marker != null)
                {
                    float x1 = marker.X1;
                    float y1 = marker.Y1;
                    float z1 = marker.Z1;
                    float x2 = marker.X2;
                    float y2 = marker.Y2;
                    float z2 = marker.Z2;
                    Line seriesLine   = this.styles.ResolveXYLinePointBorder(series, seriesIndex, m, varyColorSingleSeries);
                    Fill seriesFill   = this.styles.ResolveXYLinePointFill(series, seriesIndex, m, varyColorSingleSeries);
                    Marker seriesMark = this.styles.ResolveXYLinePointMarker(series, seriesIndex, m, varyColorSingleSeries);
                    // Same pick scheme as the pieces, with point index m at bit 20; segment k ends
                    // at point k, so a marker and the segment ending at it carry the same series
                    // and index bits.
                    if (this.pickMode)
                    {
                        this.pickCounter += 1u;
                        Color pickColor = GetPickColor(this.pickCounter);
                        ulong savedBits = this.pickIdBits;
                        this.pickIdBits |= PickIdFlag | (((ulong)seriesIndex) << 40) | (ulong)m << 20;
                        this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                        this.pickIdBits = savedBits;
                        ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, seriesMark, new SolidFill(pickColor));
                        ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, seriesMark, new SolidLine(pickColor));
                    }
                    else
                    {
                        ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, seriesMark, seriesFill);
                        ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, seriesMark, seriesLine);
                    }
                }
            }
        }

        /// <summary>
        /// Line-series counterpart of DrawPointLabels; only the label boxes of the rebuilt layout
        /// are used, so the segment work is recomputed without being drawn.
        /// </summary>
        private void DrawLineLabels(CoordinateMapper3D mapper, XYPlotArea plotArea, XYLineSeries series, int seriesIndex)
        {
            XyStackSeriesModel layout = this.CreateLineSeriesData(mapper, plotArea, series, seriesIndex);
            {
                OpenGlNative.glMatrixMode(5889u);
                OpenGlNative.glPushMatrix();
                OpenGlNative.glLoadIdentity();
                OpenGlNative.glOrtho(0.0, (double)mapper.Bounds.Width, 0.0, (double)mapper.Bounds.Height, -100.0, 100.0);
                OpenGlNative.glMatrixMode(5888u);
                OpenGlNative.glPushMatrix();
                OpenGlNative.glLoadIdentity();
                OpenGlNative.glBlendFunc(770u, 771u);
                OpenGlNative.glEnable(3042u);
                OpenGlNative.glDisable(2929u);
                OpenGlNative.glDisable(2896u);
                SeriesLabelRenderer label3DRender = new SeriesLabelRenderer(this.pickMode);
                label3DRender.FontScale = this.scaleFactor;
                for (int k = 0; k < series.Count; k++)
                {
                    PaddedTextElement labelBoundingBox = layout.Labels[k];
                    if (labelBoundingBox != null)
                    {
                        bool isCustomText;
                        string text = ChartHelpers.GetPlotPointText(plotArea, series, k, out isCustomText);
                        label3DRender.DrawBoxLabel(labelBoundingBox, text, this.styles, series, seriesIndex, k, this.pickMode, isCustomText);
                    }
                }
                OpenGlNative.glMatrixMode(5889u);
                OpenGlNative.glPopMatrix();
                OpenGlNative.glMatrixMode(5888u);
                OpenGlNative.glPopMatrix();
            }
        }

        /// <summary>
        /// Builds bubble boxes and label bounds for one bubble series. Diameters are scaled against
        /// the largest effective size across every bubble series in the plot area, so bubbles of
        /// different series share one scale.
        /// </summary>
        private SegmentCollection CreateBubbleSeriesData(CoordinateMapper3D mapper, XYPlotArea plotArea, XYBubbleSeries series, int seriesIndex)
        {
            SegmentCollection layout = new SegmentCollection(series.Count);
            bool negativeVisible   = series.NegativeVisible;
            bool sizeRepresentsArea = series.SizeRepresentsArea;
            // The largest bubble is BubbleSize times the smaller of the two mapper scales; for
            // example, BubbleSize 0.25 with scales 400 and 300 gives 75.
            float maxBubbleSize  = series.BubbleSize * Math.Min(mapper.ScaleX, mapper.ScaleY);
            float gapDepth = series.GapDepth;
            double maxSizeValue = 0.0;
            float z1 = mapper.ToDisplayY(seriesIndex - 1.0 / (2.0 * (gapDepth + 1.0)));
            float z2 = mapper.ToDisplayY(seriesIndex + 1.0 / (2.0 * (gapDepth + 1.0)));
            bool hasXValues;
            // This scan reads every bubble series in the plot area, not just the one being laid
            // out, to find the shared maximum.
            for (int k = 0; k < plotArea.Series.Count; k++)
            {
                XYBubbleSeries xYBubbleGraphicsSeries2 = plotArea.Series[k] as XYBubbleSeries;
                if (xYBubbleGraphicsSeries2 != null)
                {
                    for (int l = 0; l < xYBubbleGraphicsSeries2.Count; l++)
                    {
                        // A series without size values counts each point as size 1.
                        double sizeValue = (xYBubbleGraphicsSeries2.SizeValues.Count > 0) ? xYBubbleGraphicsSeries2.SizeValues[l] : 1.0;
                        // Zero and non-finite sizes are ignored, so they never set the maximum and
                        // never get a bubble.
                        if (ChartHelpers.IsFiniteValue(sizeValue) && sizeValue != 0.0)
                        {
                            // With NegativeVisible on, negative sizes count by magnitude; with it
                            // off they count as 0. The setting of the series being laid out is
                            // applied to every series scanned.
                            double effectiveSize = negativeVisible ? Math.Abs(sizeValue) : Math.Max(0.0, sizeValue);
                            maxSizeValue = Math.Max(maxSizeValue, effectiveSize);
                        }
                    }
                }
            }
            hasXValues = series.XValues.Count > 0;
            for (int i = 0; i < series.Count; i++)
            {
                double xValue = hasXValues ? series.XValues[i] : (i + 1);
                double yValue = series.YValues[i];
                double sizeValue = (series.SizeValues.Count > 0) ? series.SizeValues[i] : 1.0;
                // A bubble is made only when X, Y and size are finite, the size is non-zero and
                // the point lies inside the mapper's bounds.
                if (ChartHelpers.IsFiniteValue(xValue) && ChartHelpers.IsFiniteValue(yValue) && ChartHelpers.IsFiniteValue(sizeValue) && sizeValue != 0.0 && mapper.IsWithinBounds(xValue, yValue, seriesIndex))
                {
                    double effectiveSize = negativeVisible ? Math.Abs(sizeValue) : Math.Max(0.0, sizeValue);
                    // Size maps to diameter by square root when SizeRepresentsArea is set,
                    // otherwise linearly. With a maximum of 16, maxBubbleSize 40 and size 4, area
                    // mode gives 40 × √0.25 = 20 and linear mode gives 40 × 0.25 = 10.
                    float bubbleSize  = maxBubbleSize * (float)(sizeRepresentsArea ? Math.Sqrt(effectiveSize / maxSizeValue) : (effectiveSize / maxSizeValue));
                    // A hidden negative size has an effective size of 0, and a zero diameter is
                    // skipped here.
                    if (bubbleSize != 0f)
                    {
                        // The box is centred on the mapped point: diameter 20 at (200, 120) spans
                        // (190, 110) to (210, 130).
                        float x1 = mapper.ToDisplayX(xValue) - bubbleSize / 2f;
                        float y1 = mapper.ToPixels(yValue) - bubbleSize / 2f;
                        float x2 = mapper.ToDisplayX(xValue) + bubbleSize / 2f;
                        float y2 = mapper.ToPixels(yValue) + bubbleSize / 2f;
                        layout.Segments[i] = new Segment(x1, y1, z1, x2, y2, z2);
                        if (series.LabelVisible)
                        {
                            bool isCustomText;
                            string str = ChartHelpers.GetPlotPointText(plotArea, series, i, out isCustomText);
                            if (str.Length > 0)
                            {
                                Font fontIn = this.styles.ResolveSeriesLabelFont(series, seriesIndex, i);
                                if (this.scaleFactor != 1f)
                                {
                                    fontIn = ChartDrawingHelpers.ScaleFont(fontIn, this.scaleFactor);
                                }
                                layout.Items[i] = new PieLabelRight(base.TitleBounds.Size, x1, y1, z1, x2, y2, z2, str, fontIn, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
                                if (this.scaleFactor != 1f)
                                {
                                    fontIn.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            return layout;
        }

        /// <summary>
        /// Draws each bubble as a filled and outlined circle. The style is chosen from the sign of
        /// the raw size, and only the positive fill takes the vary-color flag.
        /// </summary>
        private void DrawBubbleSeries(CoordinateMapper3D mapper, XYPlotArea plotArea, XYBubbleSeries series, int seriesIndex)
        {
            bool varyColorSingleSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            SegmentCollection layout = this.CreateBubbleSeriesData(mapper, plotArea, series, seriesIndex);
            for (int k = 0; k < series.Count; k++)
            {
                Segment bubble = layout.Segments[k];
                if (bubble != null)
                {
                    float x1 = bubble.X1;
                    float y1 = bubble.Y1;
                    float z1 = bubble.X2;
                    float x2 = bubble.Y2;
                    float y2 = bubble.X3;
                    float z2 = bubble.Y3;
                    // The sign test uses the raw size value, so with NegativeVisible on a size of
                    // -9 is drawn at magnitude 9 with the negative styles.
                    bool isNegative = ((series.SizeValues.Count > 0) ? series.SizeValues[k] : 1.0) < 0.0;
                    Line seriesLine   = isNegative ? this.styles.ResolveBubbleNegativeBorder(series, seriesIndex, k) : this.styles.ResolveBubblePositiveBorder(series, seriesIndex, k);
                    Fill seriesFill   = isNegative ? this.styles.ResolveBubbleNegativeFill(series, seriesIndex, k) : this.styles.ResolveBubblePositiveFill(series, seriesIndex, k, varyColorSingleSeries);
                    if (this.pickMode)
                    {
                        this.pickCounter += 1u;
                        Color pickColor = GetPickColor(this.pickCounter);
                        ulong savedBits = this.pickIdBits;
                        this.pickIdBits |= PickIdFlag | (((ulong)seriesIndex) << 40) | (ulong)k << 20;
                        this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                        this.pickIdBits = savedBits;
                        // Bubbles use the circle shape in both modes, and pick mode follows the
                        // same counter and bit scheme as the other series.
                        ChartRenderer2.DrawMarker(x1, y1, z1, x2, y2, z2, MarkerShape.Circle, new SolidFill(pickColor));
                        ChartRenderer2.DrawMarkerShape(x1, y1, z1, x2, y2, z2, MarkerShape.Circle, new SolidLine(pickColor));
                    }
                    else
                    {
                        ChartRenderer2.DrawMarker(x1, y1, z1, x2, y2, z2, MarkerShape.Circle, seriesFill);
                        ChartRenderer2.DrawMarkerShape(x1, y1, z1, x2, y2, z2, MarkerShape.Circle, seriesLine);
                    }
                }
            }
        }

        /// <summary>
        /// Bubble counterpart of DrawPointLabels, reading the label boxes from Items instead of
        /// Labels.
        /// </summary>
        private void DrawBubbleLabels(CoordinateMapper3D mapper, XYPlotArea plotArea, XYBubbleSeries series, int seriesIndex)
        {
            SegmentCollection layout = this.CreateBubbleSeriesData(mapper, plotArea, series, seriesIndex);
            {
                OpenGlNative.glMatrixMode(5889u);
                OpenGlNative.glPushMatrix();
                OpenGlNative.glLoadIdentity();
                OpenGlNative.glOrtho(0.0, (double)mapper.Bounds.Width, 0.0, (double)mapper.Bounds.Height, -100.0, 100.0);
                OpenGlNative.glMatrixMode(5888u);
                OpenGlNative.glPushMatrix();
                OpenGlNative.glLoadIdentity();
                OpenGlNative.glBlendFunc(770u, 771u);
                OpenGlNative.glEnable(3042u);
                OpenGlNative.glDisable(2929u);
                OpenGlNative.glDisable(2896u);
                SeriesLabelRenderer label3DRender = new SeriesLabelRenderer(this.pickMode);
                label3DRender.FontScale = this.scaleFactor;
                for (int k = 0; k < series.Count; k++)
                {
                    PaddedTextElement labelBoundingBox = layout.Items[k];
                    if (labelBoundingBox != null)
                    {
                        bool isCustomText;
                        string text = ChartHelpers.GetPlotPointText(plotArea, series, k, out isCustomText);
                        label3DRender.DrawBoxLabel(labelBoundingBox, text, this.styles, series, seriesIndex, k, this.pickMode, isCustomText);
                    }
                }
                OpenGlNative.glMatrixMode(5889u);
                OpenGlNative.glPopMatrix();
                OpenGlNative.glMatrixMode(5888u);
                OpenGlNative.glPopMatrix();
            }
        }

        // XY PLOT AREA METHODS ******************************





        // XYZ PLOT AREA METHODS ******************************

        private void ApplyAxisRangePadding(Plot3DTransform transform)
        {
            // Sets clip planes on all three axes at the transform's normalized 0 and 1 positions,
            // each moved outward by RangePadding, so drawing is cut just outside the axis box.
            ChartRenderer2.ApplyXClipPlanes(transform.ToDisplayX(0.0, false) - RangePadding, transform.ToDisplayX(1.0, false) + RangePadding);
            ChartRenderer2.ApplyYClipPlanes(transform.ToPixels(0.0, false) - RangePadding, transform.ToPixels(1.0, false) + RangePadding);
            ChartRenderer2.ApplyZClipPlanes(transform.ToDisplayY(0.0, false) - RangePadding, transform.ToDisplayY(1.0, false) + RangePadding);
        }

        /// <summary>
        /// Draws an XYZ plot area: builds one transform for each combination of X, Y and Z axes,
        /// draws the back, side and bottom walls, then the rulers, then each visible series in the
        /// cell of its axes. Nothing is drawn unless each of the three axis lists holds at least
        /// one axis.
        /// </summary>
        private void RenderXYZPlotArea(Graphics g, RectangleF rect, XYZPlotArea plotArea)
        {
            if (plotArea.XAxes.Count > 0 && plotArea.YAxes.Count > 0 && plotArea.ZAxes.Count > 0)
            {
                // cells[x, y, z] is the transform for the x-th X axis, y-th Y axis and z-th Z
                // axis; the ruler of axis k uses the cell whose other two indices are 0.
                Plot3DTransform[,,] cells = this.BuildCells(g, rect, plotArea);
                this.DrawBackWall(cells, plotArea);
                this.DrawSideWall(cells, plotArea);
                this.DrawBottomWall(cells, plotArea);
                // Rulers are skipped in pick mode, so the pick rendering holds no rulers.
                if (!this.pickMode)
                {
                    for (int k = 0; k < plotArea.XAxes.Count; k++)
                    {
                        this.DrawXRuler(cells[k, 0, 0], plotArea, plotArea.XAxes[k]);
                    }
                    for (int l = 0; l < plotArea.YAxes.Count; l++)
                    {
                        this.DrawYRuler(cells[0, l, 0], plotArea, plotArea.YAxes[l]);
                    }
                    for (int m = 0; m < plotArea.ZAxes.Count; m++)
                    {
                        this.DrawZRuler(cells[0, 0, m], plotArea, plotArea.ZAxes[m]);
                    }
                }
                // i is the series' position in plotArea.Series and is passed on as the series
                // index.
                for (int i = 0; i < plotArea.Series.Count; i++)
                {
                    // The cast to XYZSeries throws for a series of any other type.
                    XYZSeries xYZSeries = (XYZSeries)plotArea.Series[i];
                    if (this.GetSeriesVisible(xYZSeries))
                    {
                        for (int xIndex = 0; xIndex < plotArea.XAxes.Count; xIndex++)
                        {
                            // The series is drawn in the cell of the first X, Y and Z axes whose
                            // ids match its own; if no axis matches in some dimension, nothing is
                            // drawn. The break after the Z loop also ends the Y search even when
                            // no Z axis matched, and the break after the Y loop ends the X search
                            // the same way.
                            if (xYZSeries.XAxisId == plotArea.XAxes[xIndex].AxisId)
                            {
                                for (int yIndex = 0; yIndex < plotArea.YAxes.Count; yIndex++)
                                {
                                    if (xYZSeries.YAxisId == plotArea.YAxes[yIndex].AxisId)
                                    {
                                        for (int zIndex = 0; zIndex < plotArea.ZAxes.Count; zIndex++)
                                        {
                                            if (xYZSeries.ZAxisId == plotArea.ZAxes[zIndex].AxisId)
                                            {
                                                XYZPointSeries xYZPointSeries = xYZSeries as XYZPointSeries;
                                                XYZLineSeries xYZLineSeries = xYZSeries as XYZLineSeries;
                                                XYZSurfaceSeries xYZSurfaceSeries = xYZSeries as XYZSurfaceSeries;
                                                // Point, line and surface series each have their own
                                                // draw method; any other XYZSeries type is skipped.
                                                if (xYZPointSeries != null)
                                                {
                                                    this.DrawPointMarkers(cells[xIndex, yIndex, zIndex], plotArea, xYZPointSeries, i);
                                                }
                                                else if (xYZLineSeries != null)
                                                {
                                                    this.DrawLineSeries(cells[xIndex, yIndex, zIndex], plotArea, xYZLineSeries, i);
                                                }
                                                else if (xYZSurfaceSeries != null)
                                                {
                                                    this.DrawSurfaceSeries(cells[xIndex, yIndex, zIndex], plotArea, xYZSurfaceSeries, i);
                                                }
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Second pass over an XYZ plot area. It draws axis labels for every axis, then data labels
        /// for point and line series, using a fresh set of cells built the same way as in
        /// RenderXYZPlotArea. Surface series get no labels here, and the axis labels are drawn in
        /// pick mode too, unlike the rulers.
        /// </summary>
        private void RenderXYZPlotGrids(Graphics g, RectangleF rect, XYZPlotArea plotArea)
        {
            if (plotArea.XAxes.Count > 0 && plotArea.YAxes.Count > 0 && plotArea.ZAxes.Count > 0)
            {
                Plot3DTransform[,,] cells = this.BuildCells(g, rect, plotArea);
                for (int k = 0; k < plotArea.XAxes.Count; k++)
                {
                    this.DrawXLabels(cells[k, 0, 0], plotArea, plotArea.XAxes[k]);
                }
                for (int l = 0; l < plotArea.YAxes.Count; l++)
                {
                    this.DrawYLabels(cells[0, l, 0], plotArea, plotArea.YAxes[l]);
                }
                for (int m = 0; m < plotArea.ZAxes.Count; m++)
                {
                    this.DrawZLabels(cells[0, 0, m], plotArea, plotArea.ZAxes[m]);
                }
                for (int i = 0; i < plotArea.Series.Count; i++)
                {
                    XYZSeries xYZSeries = (XYZSeries)plotArea.Series[i];
                    if (this.GetSeriesVisible(xYZSeries))
                    {
                        for (int xIndex = 0; xIndex < plotArea.XAxes.Count; xIndex++)
                        {
                            if (xYZSeries.XAxisId == plotArea.XAxes[xIndex].AxisId)
                            {
                                for (int yIndex = 0; yIndex < plotArea.YAxes.Count; yIndex++)
                                {
                                    if (xYZSeries.YAxisId == plotArea.YAxes[yIndex].AxisId)
                                    {
                                        for (int zIndex = 0; zIndex < plotArea.ZAxes.Count; zIndex++)
                                        {
                                            if (xYZSeries.ZAxisId == plotArea.ZAxes[zIndex].AxisId)
                                            {
                                                XYZPointSeries xYZPointSeries = xYZSeries as XYZPointSeries;
                                                XYZLineSeries xYZLineSeries = xYZSeries as XYZLineSeries;
                                                if (xYZPointSeries != null)
                                                {
                                                    this.DrawPointLabels(cells[xIndex, yIndex, zIndex], plotArea, xYZPointSeries, i);
                                                }
                                                else if (xYZLineSeries != null)
                                                {
                                                    this.DrawLineLabels(cells[xIndex, yIndex, zIndex], plotArea, xYZLineSeries, i);
                                                }
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works out the scale of a value axis in an XYZ plot. Fixed settings come from the axis.
        /// For each automatic bound, the range is gathered from the X values of series whose
        /// XAxisId equals the axis id. The range then passes through the ChartHelpers adjustments
        /// in a fixed order, since each step reads the bounds or units made by the step before.
        /// </summary>
        private AxisScale2 ComputeXYZAxisScale(XYZPlotArea plotArea, ValueAxis axis)
        {
            AxisScale2 scale = new AxisScale2();
            bool autoMinimum   = axis.AutoMinimum;
            bool autoMaximum   = axis.AutoMaximum;
            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;
            // The rescale decision is made once, stored on the scale, and used at the end to
            // choose whether to add half-unit padding.
            bool requiresRescale  = this.RequiresAxisRescale(plotArea, axis);
            scale.RequiresRescale = requiresRescale;
            // Automatic bounds start at the opposite extremes, so the first finite value replaces
            // them; automatic units start at 1 until they are computed.
            double minimum  = autoMinimum ? double.MaxValue : axis.Minimum;
            double maximum = autoMaximum ? double.MinValue : axis.Maximum;
            double majorUnit = autoMajorUnit ? 1.0 : axis.MajorUnit;
            double minorUnit = autoMinorUnit ? 1.0 : axis.MinorUnit;
            double labelUnit = autoLabelUnit ? 1.0 : axis.LabelUnit;
            bool logarithmic   = axis.Logarithmic;
            double logarithmicBase = axis.LogarithmicBase;
            foreach (XYZSeries current in plotArea.Series)
            {
                // Series tied to another axis are skipped, and when both bounds are fixed no
                // series data is read at all.
                if (current.XAxisId == axis.AxisId && (autoMinimum || autoMaximum))
                {
                    XYZPointSeries xYZPointSeries = current as XYZPointSeries;
                    if (xYZPointSeries != null)
                    {
                        for (int i = 0; i < xYZPointSeries.Count; i++)
                        {
                            double value = xYZPointSeries.XValues[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                { minimum = Math.Min(minimum, value); }
                                if (autoMaximum)
                                { maximum = Math.Max(maximum, value); }
                            }
                        }
                    }
                    else
                    {
                        XYZLineSeries xYZLineSeries = current as XYZLineSeries;
                        if (xYZLineSeries != null)
                        {
                            bool smoothedLine = xYZLineSeries.SmoothedLine;
                            ChartHelpers.SplineSegment[] splines = smoothedLine ? ChartHelpers.BuildSplineSegments(xYZLineSeries.XValues) : null;
                            for (int j = 0; j < xYZLineSeries.Count; j++)
                            {
                                double value = xYZLineSeries.XValues[j];
                                if (ChartHelpers.IsFiniteValue(value))
                                {
                                    if (autoMinimum)
                                    { minimum = Math.Min(minimum, value); }
                                    if (autoMaximum)
                                    { maximum = Math.Max(maximum, value); }
                                    // Smoothed lines also count the seven inner spline samples of
                                    // each segment, so the drawn curve stays within the range; a
                                    // segment whose spline is null adds nothing.
                                    if (smoothedLine && j > 0 && splines[j - 1] != null)
                                    {
                                        for (int k = 0; k < 7; k++)
                                        {
                                            double splineValue = splines[j - 1].Evaluate(j - 1 + ((k + 1) / 8.0));
                                            if (ChartHelpers.IsFiniteValue(splineValue))
                                            {
                                                if (autoMinimum)
                                                { minimum = Math.Min(minimum, splineValue); }
                                                if (autoMaximum)
                                                { maximum = Math.Max(maximum, splineValue); }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            XYZSurfaceSeries xYZSurfaceSeries = current as XYZSurfaceSeries;
                            if (xYZSurfaceSeries != null)
                            {
                                // A surface series adds 0 to the minimum and, for each row of
                                // Values, its count minus one to the maximum; rows of 5 and 7
                                // values give a maximum of 6.
                                if (autoMinimum)
                                { minimum = Math.Min(minimum, 0.0); }
                                if (autoMaximum)
                                {
                                    for (int l = 0; l < xYZSurfaceSeries.Values.Count; l++)
                                    { maximum = Math.Max(maximum, (xYZSurfaceSeries.Values[l].Count - 1)); }
                                }
                            }
                        }
                    }
                }
            }
            // Bounds are adjusted first, then the three units are clamped, then automatic bounds
            // are refined. Units are next computed from those bounds, and last the automatic
            // bounds are floored and ceiled to the major-unit interval.
            minimum  = ChartHelpers.AdjustAxisMinimum(minimum, maximum, logarithmic, logarithmicBase, autoMinimum, autoMaximum);
            maximum = ChartHelpers.AdjustAxisMaximum(minimum, maximum, logarithmic, logarithmicBase);
            majorUnit = ChartHelpers.ClampToMinimum(majorUnit, logarithmic, logarithmicBase);
            minorUnit = ChartHelpers.ClampToMinimumForBar(minorUnit, logarithmic, logarithmicBase);
            labelUnit = ChartHelpers.ClampToMinimumForLine(labelUnit, logarithmic, logarithmicBase);
            if (autoMinimum)
            { minimum  = ChartHelpers.AdjustLowerBound(minimum, maximum, logarithmic, logarithmicBase); }
            if (autoMaximum)
            { maximum = ChartHelpers.AdjustUpperBound(minimum, maximum, logarithmic, logarithmicBase); }
            if (autoMajorUnit)
            { majorUnit = ChartHelpers.ComputeMajorUnit(minimum, maximum, autoMinorUnit, minorUnit, logarithmic, logarithmicBase); }
            if (autoMinorUnit)
            { minorUnit = ChartHelpers.ComputeMinorUnit(minimum, maximum, majorUnit, logarithmic); }
            if (autoLabelUnit)
            { labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit); }
            if (autoMinimum)
            { minimum  = ChartHelpers.FloorToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase); }
            if (autoMaximum)
            { maximum = ChartHelpers.CeilToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase); }
            // Without rescaling, the range is widened by half a unit on each side; bounds of 1 and
            // 5 become 0.5 and 5.5.
            if (!requiresRescale)
            {
                minimum  -= 0.5;
                maximum += 0.5;
            }
            // The scale records the final bounds, the reverse flag and the log settings, plus tick
            // lists for the major, minor and label units computed from those bounds.
            scale.Minimum = minimum;
            scale.Maximum = maximum;
            scale.Inverted = axis.Reverse;
            scale.Logarithmic = logarithmic;
            scale.LogBase = logarithmicBase;
            scale.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            scale.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minorUnit, logarithmic, logarithmicBase);
            scale.CustomValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, labelUnit, logarithmic, logarithmicBase);
            return scale;
        }

        // XYZ PLOT AREA METHODS ******************************
    }
}
