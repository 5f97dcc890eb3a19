/*
 * Draws XYZ point, line and surface series, pie series and the polar plot area in 3D through
 * OpenGL, plus the label overlays for each. Each series type has a builder that turns data values
 * into pixel-space geometry and label boxes, and separate draw and label passes that each call
 * that builder again rather than sharing a result. Pick mode reuses the same paths but paints
 * every element in a unique colour derived from an incrementing pickCounter and records that
 * counter in pickIdMap against a bit-packed series and point id. Label passes push the projection
 * and modelview matrices, draw in a flat orthographic space sized to the plot bounds, and pop both
 * matrices in the same order at the end.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Represents a renderer for plot areas in 3D.
    /// </summary>
    public partial class Chart3DRenderer : ChartRenderer
    {
        #region Methods

        /// <summary>
        /// Renders the markers of the specified point series in 3D.
        /// </summary>
        /// <param name="scaler">The 3D transform of the plot area.</param>
        /// <param name="plotArea">The <see cref="XYZPlotArea"/> containing the point series.</param>
        /// <param name="pointSeries">The point series to render.</param>
        /// <param name="seriesIndex">The series index of the point series to render.</param>
        private void DrawPointMarkers(Plot3DTransform scaler, XYZPlotArea plotArea, XYZPointSeries pointSeries, int seriesIndex)
        {
            // The layout holds one marker box in Arrows and one label box in Items per point
            // index, with null where the point is not drawn.
            ArrowCollection layouts = BuildPointBars(scaler, plotArea, pointSeries, seriesIndex);
            // Per-point colour variation is passed to the style resolvers only when several series
            // share the plot area and VaryColorMultiSeries is off.
            bool varyColors = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;

            for (int i = 0; i < pointSeries.Count; i++)
            {
                Arrow2 layout = layouts.Arrows[i];
                if (layout != null)
                {
                    // The six floats are the opposite corners of the marker's bounding box in
                    // display space.
                    float xLeft = layout.X1;
                    float yBack = layout.Y1;
                    float zBottom = layout.Z1;
                    float xRight = layout.X2;
                    float yFront = layout.Y2;
                    float zTop = layout.Z2;

                    Line line = styles.ResolveXYZPointBorder(pointSeries, seriesIndex, i, varyColors);
                    Fill fill = styles.ResolveXYZPointFill(pointSeries, seriesIndex, i, varyColors);
                    Marker marker = styles.ResolveXYZPointMarker(pointSeries, seriesIndex, i, varyColors);

                    // In pick mode the real fill and border are replaced by one solid colour
                    // unique to this marker, so reading that colour back under the cursor
                    // identifies the series and point.
                    if (this.pickMode)
                    {
                        // The counter is incremented before use, so the first picked element gets
                        // 1, and the colour and the map key both come from the same value.
                        this.pickCounter++;
                        Color css = GetPickColor(pickCounter);

                        // The shared pickIdBits is saved and restored around the OR so that the
                        // series and point bits added here do not leak into the id of the next
                        // element.
                        ulong oldID = pickIdBits;
                        // The id packs the series index from bit 40 upward and the point index
                        // from bit 20 upward, on top of PickIdFlag and any bits already in
                        // pickIdBits; for series 2, point 5 that adds 2<<40 and 5<<20.
                        pickIdBits |= PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
                        pickIdMap.Add(pickCounter, pickIdBits);
                        pickIdBits = oldID;

                        ChartRenderer2.FillMarker(xLeft, yBack, zBottom, xRight, yFront, zTop, marker, new SolidFill(css));
                        ChartRenderer2.DrawBuiltinMarker(xLeft, yBack, zBottom, xRight, yFront, zTop, marker, new SolidLine(css));
                    }
                    else
                    {
                        ChartRenderer2.FillMarker(xLeft, yBack, zBottom, xRight, yFront, zTop, marker, fill);
                        ChartRenderer2.DrawBuiltinMarker(xLeft, yBack, zBottom, xRight, yFront, zTop, marker, line);
                    }
                }
            }
        }

        /// <summary>
        /// Renders the labels of the specified point series in 3D.
        /// </summary>
        /// <param name="scaler">The 3D transform of the plot area.</param>
        /// <param name="plotArea">The <see cref="XYZPlotArea"/> containing the point series.</param>
        /// <param name="pointSeries">The point series to render.</param>
        /// <param name="seriesIndex">The series index of the point series to render.</param>
        private void DrawPointLabels(Plot3DTransform scaler, XYZPlotArea plotArea, XYZPointSeries pointSeries, int seriesIndex)
        {
            // The marker geometry is built again here only to get the label boxes in Items; the
            // Arrows half is not used by this method.
            ArrowCollection layouts = BuildPointBars(scaler, plotArea, pointSeries, seriesIndex);

            OpenGlNative.glMatrixMode(5889u); // GL_PROJECTION
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            // An orthographic projection as wide and tall as the plot bounds lets the pixel-space
            // label boxes from the layout be drawn flat and unrotated, with depth limited to
            // -100..100.
            OpenGlNative.glOrtho(0d, scaler.PlotBounds.Width, 0d, scaler.PlotBounds.Height, -100d, 100d);
            OpenGlNative.glMatrixMode(5888u); // GL_MODELVIEW
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();

            // Blending and the two disabled capabilities set the state for label drawing; these
            // state changes are not popped with the matrices at the end.
            OpenGlNative.glBlendFunc(770u, 771u);
            OpenGlNative.glEnable(3042u);
            OpenGlNative.glDisable(2929u);
            OpenGlNative.glDisable(2896u);

            // The label renderer is told whether it is in pick mode and scales its fonts by the
            // same factor used when the label boxes were measured, so text fits the boxes.
            SeriesLabelRenderer cl3 = new SeriesLabelRenderer(pickMode);
            cl3.FontScale = scaleFactor;

            for (int i = 0; i < pointSeries.Count; i++)
            {
                PaddedTextElement label = layouts.Items[i];
                if (label != null)
                {
                    string text;
                    bool counted;
                    // The text is fetched again rather than stored in the layout; the counted flag
                    // it returns is passed through to the label renderer unchanged.
                    text = ChartHelpers.GetPlotPointText(plotArea, pointSeries, i, out counted);
                    cl3.DrawBoxLabel(label, text, styles, pointSeries, seriesIndex, i, pickMode, counted);
                }
            }

            // The projection matrix is popped before the modelview one, matching the push order
            // above so both stacks return to their earlier state.
            OpenGlNative.glMatrixMode(5889u);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888u);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Builds, for a line series, one Group of line pieces per point index (the piece ending at
        /// that point), one marker box per point in Arrows and, when labels are visible, one label
        /// box per point in Items.
        /// </summary>
        private GroupCollection BuildLineGeometry(Plot3DTransform scaler, XYZPlotArea plotArea, XYZLineSeries lineSeries, int seriesIndex)
        {
            // Same rule as the other draw methods: per-point colours apply only with several
            // series and VaryColorMultiSeries off.
            bool varyColors = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            GroupCollection layout = new GroupCollection(lineSeries.Count);
            bool smoothed = lineSeries.SmoothedLine;
            double prevX = 0;
            double prevY = 0;
            double prevZ = 0;
            // Spline segments are built once per axis for the whole series, so segment k can be
            // evaluated at any parameter between k and k+1; they are null when smoothing is off
            // and never read in that case.
            ChartHelpers.SplineSegment[] tsX = smoothed ? ChartHelpers.BuildSplineSegments(lineSeries.XValues) : null;
            ChartHelpers.SplineSegment[] tsY = smoothed ? ChartHelpers.BuildSplineSegments(lineSeries.YValues) : null;
            ChartHelpers.SplineSegment[] tsZ = smoothed ? ChartHelpers.BuildSplineSegments(lineSeries.ZValues) : null;

            for (int i = 0; i < lineSeries.Count; i++)
            {
                double x = lineSeries.XValues[i];
                double y = lineSeries.YValues[i];
                double z = lineSeries.ZValues[i];

                // A point with any non-finite coordinate gets no piece, marker or label, and also
                // breaks the pieces on both sides of it.
                if (ChartHelpers.IsFiniteValue(x) && ChartHelpers.IsFiniteValue(y) && ChartHelpers.IsFiniteValue(z))
                {
                    // Index 0 never gets a piece because there is no earlier point, and a piece is
                    // made only when the box spanned by the previous and current points lies
                    // within the scaler's range.
                    if (i > 0 && scaler.ContainsRect(prevX, prevY, prevZ, x, y, z))
                    {
                        float xPrev = scaler.ToDisplayX(prevX);
                        // The data Y goes through ToPixels and the data Z through ToDisplayY, so
                        // the vertical screen axis in this layout carries the Z values.
                        float yPrev = scaler.ToPixels(prevY);
                        float zPrev = scaler.ToDisplayY(prevZ);
                        float xCur = scaler.ToDisplayX(x);
                        float yCur = scaler.ToPixels(y);
                        float zCur = scaler.ToDisplayY(z);

                        if (smoothed)
                        {
                            // Smoothed: eight segments from the previous to the current point
                            layout.Groups[i] = new Group(8);

                            for (int j = 0; j < 7; j++)
                            {
                                // For j = 0..6 the spline parameter is i-1 plus 1/8 up to 7/8; for
                                // i = 3 that samples 2.125, 2.25, and so on up to 2.875.
                                float xNew = scaler.ToDisplayX(tsX[i - 1].Evaluate(i - 1 + (j + 1) / 8d));
                                float yNew = scaler.ToPixels(tsY[i - 1].Evaluate(i - 1 + (j + 1) / 8d));
                                float zNew = scaler.ToDisplayY(tsZ[i - 1].Evaluate(i - 1 + (j + 1) / 8d));

                                // A sub-segment is kept only when both ends map to finite pixels;
                                // a skipped one leaves a null slot in Quads, which the draw pass
                                // checks for.
                                if (ChartHelpers.IsFiniteValue(xPrev) && ChartHelpers.IsFiniteValue(yPrev) && ChartHelpers.IsFiniteValue(zPrev) &&
                                  ChartHelpers.IsFiniteValue(xNew) && ChartHelpers.IsFiniteValue(yNew) && ChartHelpers.IsFiniteValue(zNew))
                                {
                                    layout.Groups[i].Quads[j] = new Quad(xPrev, yPrev, zPrev, xNew, yNew, zNew);
                                }

                                // The start moves to the new sample even when the sub-segment was
                                // skipped, so later sub-segments still begin at the right place.
                                xPrev = xNew;
                                yPrev = yNew;
                                zPrev = zNew;
                            }

                            // The eighth sub-segment joins the last spline sample to the current
                            // point's exact position, so a smoothed line always ends on the data
                            // point.
                            if (ChartHelpers.IsFiniteValue(xPrev) && ChartHelpers.IsFiniteValue(yPrev) && ChartHelpers.IsFiniteValue(zPrev) &&
                              ChartHelpers.IsFiniteValue(xCur) && ChartHelpers.IsFiniteValue(yCur) && ChartHelpers.IsFiniteValue(zCur))
                            {
                                layout.Groups[i].Quads[7] = new Quad(xPrev, yPrev, zPrev, xCur, yCur, zCur);
                            }
                        }
                        else
                        {
                            // Straight segment

                            layout.Groups[i] = new Group(1);
                            // Unsmoothed lines use a single straight piece from the previous point
                            // to the current one.
                            layout.Groups[i].Quads[0] = new Quad(xPrev, yPrev, zPrev, xCur, yCur, zCur);
                        }
                    }

                    // Markers and labels use a separate in-range test on the point alone, so a
                    // point can have a marker even when its connecting piece was dropped.
                    if (scaler.ContainsPoint(x, y, z))
                    {
                        // The marker box is centred on the point, half the marker size on each
                        // side; a size of 8 gives a box from -4 to +4 around the point on all
                        // three axes.
                        float size = ChartHelpers.GetMarkerSize(styles.ResolveXYZLinePointMarker(lineSeries, seriesIndex, i, varyColors));
                        float left = scaler.ToDisplayX(x) - (size / 2f);
                        float back = scaler.ToPixels(y) - (size / 2f);
                        float top = scaler.ToDisplayY(z) - (size / 2f);
                        float right = scaler.ToDisplayX(x) + (size / 2f);
                        float front = scaler.ToPixels(y) + (size / 2f);
                        float bottom = scaler.ToDisplayY(z) + (size / 2f);
                        // The box is stored with its point index so later passes can map it back
                        // to the data point.
                        layout.Arrows[i] = new Arrow2(left, back, top, right, front, bottom, i);

                        if (lineSeries.LabelVisible)
                        {
                            string text;
                            bool counted;
                            text = ChartHelpers.GetPlotPointText(plotArea, lineSeries, i, out counted);
                            // An empty label text makes no label box, so DrawLineLabels skips that
                            // point.
                            if (text.Length > 0)
                            {
                                Font font = styles.ResolveSeriesLabelFont(lineSeries, seriesIndex, i);
                                // A scaled copy of the font is made only when the scale factor is
                                // not 1, and only that copy is disposed after the bounds are
                                // measured.
                                if (this.scaleFactor != 1f)
                                {
                                    font = ChartDrawingHelpers.ScaleFont(font, scaleFactor);
                                }
                                // The label box is placed beside the marker box and measured with
                                // the label's text direction and rotation, then only its bounds
                                // are kept.
                                layout.Items[i] = new PieLabelRight(base.TitleBounds.Size, left, back, top, right, front, bottom, text, font,
                                  lineSeries.LabelTextDirection, lineSeries.LabelRotationAngle, i).GetBounds();
                                if (this.scaleFactor != 1f)
                                {
                                    font.Dispose();
                                }
                            }
                        }
                    }
                }

                // The previous point is updated on every pass, including for non-finite points, so
                // the next point compares against its true neighbour.
                prevX = x;
                prevY = y;
                prevZ = z;
            }

            return layout;
        }

        /// <summary>
        /// Renders the lines and points of the specified line series in 3D.
        /// </summary>
        /// <param name="scaler">The 3D transform of the plot area.</param>
        /// <param name="plotArea">The <see cref="XYZPlotArea"/> containing the line series.</param>
        /// <param name="lineSeries">The line series to render.</param>
        /// <param name="seriesIndex">The series index of the line series to render.</param>
        private void DrawLineSeries(Plot3DTransform scaler, XYZPlotArea plotArea, XYZLineSeries lineSeries, int seriesIndex)
        {
            // The geometry is built here for the lines and markers; DrawLineLabels builds its own
            // copy for the label boxes.
            GroupCollection layout = BuildLineGeometry(scaler, plotArea, lineSeries, seriesIndex);
            // XYZLineSeries layout contain lines(XYZ value) and markers.
            ApplyAxisRangePadding(scaler);
            bool varyColors = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;

            // The loop starts at 1 because BuildLineGeometry never creates a piece for index 0.
            for (int i = 1; i < lineSeries.Count; i++)
            {
                Group line = layout.Groups[i];
                if (line != null)
                {
                    for (int j = 0; j < line.Quads.Length; j++)
                    {
                        Quad segment = line.Quads[j];
                        if (segment != null)
                        {
                            float xPrev = segment.X1;
                            float yPrev = segment.Y1;
                            float zPrev = segment.X2;
                            float xCur = segment.Y2;
                            float yCur = segment.X3;
                            float zCur = segment.Y3;
                            // The border style is resolved per point, so every sub-segment of the
                            // piece ending at point i uses point i's line style.
                            Line lineFormat = styles.ResolveXYZLineBorder(lineSeries, seriesIndex, i, varyColors);

                            // Only lines with a visible style take part in picking; a NoLine in
                            // pick mode goes to the normal branch.
                            if (this.pickMode && !(lineFormat is NoLine))
                            {
                                this.pickCounter++;
                                Color css = GetPickColor(pickCounter);

                                ulong oldID = pickIdBits;
                                pickIdBits |= PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
                                pickIdMap.Add(pickCounter, pickIdBits);
                                pickIdBits = oldID;
                                // The pick line is drawn 2 units wider than a solid line, capped
                                // at 3, so thin lines are easier to hit: width 0.5 gives 2.5,
                                // width 2 gives 3, and a non-solid style gives 2.
                                float lineWidth = 0f;
                                if (lineFormat is SolidLine)
                                {
                                    lineWidth = (lineFormat as SolidLine).Width;
                                }
                                ChartRenderer2.DrawLine3D(xPrev, yPrev, zPrev, xCur, yCur, zCur, new SolidLine(css, lineWidth + 2f > 3f ? 3f : lineWidth + 2f));
                            }
                            else
                            {
                                ChartRenderer2.DrawLine3D(xPrev, yPrev, zPrev, xCur, yCur, zCur, lineFormat);
                            }
                        }
                    }
                }
            }

            // The markers are drawn after the viewport reset, so they are not subject to the
            // padding applied for the lines.
            ResetViewport();

            for (int i = 0; i < lineSeries.Count; i++)
            {
                // Markers follow the same pick and normal paths as in DrawPointMarkers, using the
                // line series' own point styles.
                Arrow2 layout2 = layout.Arrows[i];
                if (layout2 != null)
                {
                    float xLeft = layout2.X1;
                    float yBack = layout2.Y1;
                    float zBottom = layout2.Z1;
                    float xRight = layout2.X2;
                    float yFront = layout2.Y2;
                    float zTop = layout2.Z2;
                    Line line = styles.ResolveXYZLinePointBorder(lineSeries, seriesIndex, i, varyColors);
                    Fill fill = styles.ResolveXYZLinePointFill(lineSeries, seriesIndex, i, varyColors);
                    Marker marker = styles.ResolveXYZLinePointMarker(lineSeries, seriesIndex, i, varyColors);
                    if (this.pickMode)
                    {
                        this.pickCounter++;
                        Color css = GetPickColor(pickCounter);
                        ulong oldID = pickIdBits;
                        pickIdBits |= PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
                        pickIdMap.Add(pickCounter, pickIdBits);
                        pickIdBits = oldID;

                        ChartRenderer2.FillMarker(xLeft, yBack, zBottom, xRight, yFront, zTop, marker, new SolidFill(css));
                        ChartRenderer2.DrawBuiltinMarker(xLeft, yBack, zBottom, xRight, yFront, zTop, marker, new SolidLine(css));
                    }
                    else
                    {
                        ChartRenderer2.FillMarker(xLeft, yBack, zBottom, xRight, yFront, zTop, marker, fill);
                        ChartRenderer2.DrawBuiltinMarker(xLeft, yBack, zBottom, xRight, yFront, zTop, marker, line);
                    }
                }
            }
        }

        /// <summary>
        /// Renders the labels of the specified line series in 3D.
        /// </summary>
        /// <param name="scaler">The 3D transform of the plot area.</param>
        /// <param name="plotArea">The <see cref="XYZPlotArea"/> containing the line series.</param>
        /// <param name="lineSeries">The line series to render.</param>
        /// <param name="seriesIndex">The series index of the line series to render.</param>
        private void DrawLineLabels(Plot3DTransform scaler, XYZPlotArea plotArea, XYZLineSeries lineSeries, int seriesIndex)
        {
            // Only the label boxes in Items are used; the line pieces and marker boxes built with
            // them are not.
            GroupCollection layout = BuildLineGeometry(scaler, plotArea, lineSeries, seriesIndex);
            // XYZLineSeries layout contain lines(XYZ value) and markers.
            OpenGlNative.glMatrixMode(5889u); // GL_PROJECTION
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0d, scaler.PlotBounds.Width, 0d, scaler.PlotBounds.Height, -100d, 100d);
            OpenGlNative.glMatrixMode(5888u); // GL_MODELVIEW
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();

            OpenGlNative.glBlendFunc(770u, 771u);
            OpenGlNative.glEnable(3042u);
            OpenGlNative.glDisable(2929u);
            OpenGlNative.glDisable(2896u);

            SeriesLabelRenderer cl3 = new SeriesLabelRenderer(pickMode);
            cl3.FontScale = scaleFactor;

            for (int i = 0; i < lineSeries.Count; i++)
            {
                PaddedTextElement label = layout.Items[i];
                if (label != null)
                {
                    string text;
                    bool counted;
                    text = ChartHelpers.GetPlotPointText(plotArea, lineSeries, i, out counted);
                    cl3.DrawBoxLabel(label, text, styles, lineSeries, seriesIndex, i, pickMode, counted);
                }
            }

            OpenGlNative.glMatrixMode(5889u);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888u);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Builds one cell per pair of adjacent rows and columns of the surface values: cell [i, j]
        /// spans columns j-1..j and rows i-1..i, with the column index as the X position, the row
        /// index as the Z position and the four corner values as heights.
        /// </summary>
        private Grid BuildSurfaceGeometry(Plot3DTransform scaler, XYZPlotArea plotArea,
          XYZSurfaceSeries surfaceSeries, int seriesIndex)
        {
            // The grid is sized by CountZ and CountX; row 0 and column 0 stay empty because a cell
            // is stored at the index of its far corner.
            Grid layout = new Grid(surfaceSeries.CountZ, surfaceSeries.CountX);

            for (int i = 1; i < surfaceSeries.Values.Count; i++)
            {
                // The columns are limited to the shorter of the two rows, so rows of uneven length
                // only form cells where both rows have values.
                for (int j = 1; j < Math.Min(surfaceSeries.Values[i - 1].Count, surfaceSeries.Values[i].Count); j++)
                {
                    double valA = surfaceSeries.Values[i - 1][j - 1];
                    double valB = surfaceSeries.Values[i - 1][j];
                    double valC = surfaceSeries.Values[i][j - 1];
                    double valD = surfaceSeries.Values[i][j];

                    // A cell with any non-finite corner is left null and leaves a hole in the
                    // surface.
                    if (ChartHelpers.IsFiniteValue(valA) && ChartHelpers.IsFiniteValue(valB) && ChartHelpers.IsFiniteValue(valC) && ChartHelpers.IsFiniteValue(valD))
                    {
                        var min = Math.Min(Math.Min(Math.Min(valA, valB), valC), valD);
                        var max = Math.Max(Math.Max(Math.Max(valA, valB), valC), valD);
                        // The range test uses the lowest and highest of the four corner heights;
                        // corners 1, 4, 2, 3 test the box from height 1 to 4.
                        if (scaler.ContainsRect(j - 1, min, i - 1, j, max, i))
                        {
                            float x1 = scaler.ToDisplayX(j - 1);
                            float y1 = scaler.ToPixels(valA);
                            float z1 = scaler.ToDisplayY(i - 1);
                            float x2 = scaler.ToDisplayX(j);
                            float y2 = scaler.ToPixels(valB);
                            float z2 = scaler.ToDisplayY(i - 1);
                            float x3 = scaler.ToDisplayX(j - 1);
                            float y3 = scaler.ToPixels(valC);
                            float z3 = scaler.ToDisplayY(i);
                            float x4 = scaler.ToDisplayX(j);
                            float y4 = scaler.ToPixels(valD);
                            float z4 = scaler.ToDisplayY(i);

                            // Corners are ordered (j-1, i-1), (j, i-1), (j-1, i), (j, i), which
                            // the draw pass splits into two triangles.
                            layout.Cells[i, j] = new Quad3D(x1, y1, z1, x2, y2, z2, x3, y3, z3, x4, y4, z4);
                        }
                    }
                }
            }

            return layout;
        }

        /// <summary>
        /// Renders the surface of the specified surface series in 3D.
        /// </summary>
        /// <param name="scaler">The 3D transform of the plot area.</param>
        /// <param name="plotArea">The <see cref="XYZPlotArea"/> containing the surface series.</param>
        /// <param name="surfaceSeries">The surface series to render.</param>
        /// <param name="seriesIndex">The series index of the surface series to render.</param>
        private void DrawSurfaceSeries(Plot3DTransform scaler, XYZPlotArea plotArea, XYZSurfaceSeries surfaceSeries, int seriesIndex)
        {
            // The bounds of the whole grid are passed to every triangle fill, so a fill that spans
            // the surface uses the full extent rather than each triangle's own size.
            Grid layout = BuildSurfaceGeometry(scaler, plotArea, surfaceSeries, seriesIndex);
            RectangleF rect = layout.GetBounds();

            Line line = styles.ResolveSurfaceLine(surfaceSeries, seriesIndex);
            Fill fill = styles.ResolveSurfaceFill(surfaceSeries, seriesIndex);
            ApplyAxisRangePadding(scaler);
            // Face culling is switched off and a light model setting raised before the fill, and
            // both are set back after glEnd, so the surface can be seen from either side.
            OpenGlNative.glDisable(2884u);
            OpenGlNative.glLightModeli(2898u, 1);
            ChartRenderer2.ApplyFillStyle(fill);
            // All triangles of the surface go into one glBegin/glEnd block; the per-triangle fill
            // calls must only emit vertex data inside it.
            OpenGlNative.glBegin(4u);
            for (int i = 1; i < surfaceSeries.Values.Count; i++)
            {
                for (int j = 1; j < surfaceSeries.Values[i].Count; j++)
                {
                    Quad3D layout2 = layout.Cells[i, j];
                    if (layout2 != null)
                    {
                        float x1 = layout2.X1;
                        float y1 = layout2.Y1;
                        float z1 = layout2.Z1;
                        float x2 = layout2.X2;
                        float y2 = layout2.Y2;
                        float z2 = layout2.Z2;
                        float x3 = layout2.X3;
                        float y3 = layout2.Y3;
                        float z3 = layout2.Z3;
                        float x4 = layout2.X4;
                        float y4 = layout2.Y4;
                        float z4 = layout2.Z4;

                        if (this.pickMode)
                        {
                            this.pickCounter++;
                            Color css = GetPickColor(pickCounter);
                            ulong oldID = pickIdBits;
                            // Every cell gets its own pick colour, but the id records only the
                            // series and row index i, so cells in the same row share the same id
                            // bits.
                            pickIdBits |= PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
                            pickIdMap.Add(pickCounter, pickIdBits);
                            pickIdBits = oldID;

                            // Each cell is split along the diagonal from corner 2 to corner 3 into
                            // triangles (1, 2, 3) and (3, 2, 4).
                            ChartRenderer2.DrawTriangleFill(x1, y1, z1, x2, y2, z2, x3, y3, z3, new SolidFill(css), rect);
                            ChartRenderer2.DrawTriangleFill(x3, y3, z3, x2, y2, z2, x4, y4, z4, new SolidFill(css), rect);
                        }
                        else
                        {
                            ChartRenderer2.DrawTriangleFill(x1, y1, z1, x2, y2, z2, x3, y3, z3, fill, rect);
                            ChartRenderer2.DrawTriangleFill(x3, y3, z3, x2, y2, z2, x4, y4, z4, fill, rect);
                        }
                    }
                }
            }
            OpenGlNative.glEnd();
            OpenGlNative.glLightModeli(2898u, 0);
            OpenGlNative.glEnable(2884u);
            // Cell outlines are drawn only outside pick mode, as a second block of lines over the
            // filled surface.
            if (!this.pickMode)
            {
                ChartRenderer2.ApplyLineStyle(line);
                OpenGlNative.glBegin(1u);
                for (int i = 1; i < surfaceSeries.Values.Count; i++)
                {
                    for (int j = 1; j < surfaceSeries.Values[i].Count; j++)
                    {
                        Quad3D layout2 = layout.Cells[i, j];
                        if (layout2 != null)
                        {
                            float x1 = layout2.X1;
                            float y1 = layout2.Y1;
                            float z1 = layout2.Z1;
                            float x2 = layout2.X2;
                            float y2 = layout2.Y2;
                            float z2 = layout2.Z2;
                            float x3 = layout2.X3;
                            float y3 = layout2.Y3;
                            float z3 = layout2.Z3;
                            float x4 = layout2.X4;
                            float y4 = layout2.Y4;
                            float z4 = layout2.Z4;
                            ChartRenderer2.DrawQuadOutline(x1, y1, z1, x2, y2, z2, x3, y3, z3, x4, y4, z4, line);
                        }
                    }
                }
                OpenGlNative.glEnd();
            }
            // The viewport is reset after both passes to undo the padding applied before the fill.
            ResetViewport();
        }

        /// <summary>
        /// Renders the pie slices of the specified pie series in 3D.
        /// </summary>
        /// <param name="g">The graphics context for rendering.</param>
        /// <param name="renderArea">The rendering area.</param>
        /// <param name="plotArea">The <see cref="PiePlotArea"/> containing the pie series.</param>
        private void DrawPieSeries(Graphics g, RectangleF renderArea, PiePlotArea plotArea)
        {
            // One pie context is built for the whole plot area and shared by every series, which
            // are drawn as concentric rings.
            PieScaleMapper pieLayout = CreatePieContext(g, renderArea, plotArea);

            // Series are drawn in index order; hidden series are skipped but keep their index, so
            // their ring space stays empty.
            for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
            {
                PieSeries pieSeries = (PieSeries)plotArea.Series[seriesIndex];
                if (GetSeriesVisible(pieSeries))
                {
                    DrawPieSlices(pieLayout, plotArea, pieSeries, seriesIndex);
                }
            }
        }

        /// <summary>
        /// Renders the labels of the specified pie series in 3D.
        /// </summary>
        /// <param name="g">The graphics context for rendering.</param>
        /// <param name="renderArea">The rendering area.</param>
        /// <param name="plotArea">The <see cref="PiePlotArea"/> containing the pie series.</param>
        private void DrawPieLabels(Graphics g, RectangleF renderArea, PiePlotArea plotArea)
        {
            PieScaleMapper pieLayout = CreatePieContext(g, renderArea, plotArea);

            for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
            {
                PieSeries pieSeries = (PieSeries)plotArea.Series[seriesIndex];
                if (GetSeriesVisible(pieSeries))
                {
                    DrawPieSliceLabels(pieLayout, plotArea, pieSeries, seriesIndex);
                }
            }
        }

        /// <summary>
        /// Sizes the pie in points: the plot area's fraction of the render area times its pixel
        /// size times 72 over the DPI; a 0.8 fraction of 500 pixels at 96 DPI gives 300.
        /// </summary>
        private PieScaleMapper CreatePieContext(Graphics g, RectangleF renderArea, PiePlotArea plotArea)
        {
            PieScaleMapper layout = new PieScaleMapper();
            layout.Width = (plotArea.Size.Width * renderArea.Width) * 72f / g.DpiX;
            layout.Height = (plotArea.Size.Height * renderArea.Height) * 72f / g.DpiY;
            // The extent is the depth fraction of the width, but never more than half the height;
            // a width of 300, depth 0.2 and height 200 gives min(100, 60) = 60.
            layout.Extent = Math.Min(layout.Height / 2f, (plotArea.Depth * layout.Width));
            layout.Bounds = renderArea;
            return layout;
        }

        /// <summary>
        /// Builds one slice per finite value, storing the centre, the two mapped extents, the inner
        /// and outer ring radii and the start and sweep angles, plus a label box when labels are
        /// visible.
        /// </summary>
        private QuadrilateralCollection BuildPieGeometry(PieScaleMapper layout, PiePlotArea plotArea, PieSeries pieSeries, int seriesIndex)
        {
            QuadrilateralCollection pieSeriesLayout = new QuadrilateralCollection(pieSeries.Count);
            // Only the last series, the outermost ring, may detach its slices; inner rings always
            // stay at the centre.
            bool topSeries = seriesIndex == plotArea.Series.Count - 1;
            bool clockwise = plotArea.Clockwise;
            float holeSize = plotArea.HoleSize;
            float pieCenterX = layout.HalfWidth;
            float pieCenterY = layout.HalfHeight;
            float pieRadius = layout.Radius;
            float innerPointTransformX = layout.MapToExtent(0d, false);
            float outerPointTransformX = layout.MapToExtent(1d, false);
            // The total sums absolute values, so negative values take up slice space by their
            // size.
            double total = 0;
            double cumulative = 0;

            for (int i = 0; i < pieSeries.Count; i++)
            {
                double value = pieSeries.Values[i];
                if (ChartHelpers.IsFiniteValue(value))
                {
                    total += Math.Abs(value);
                }
            }

            // Each series gets an equal share of the ring from the hole to the edge: with a hole
            // of 0.5 and two series, series 0 spans 0.5R to 0.75R and series 1 spans 0.75R to R.
            float pieInnerRadius = pieRadius * (holeSize + (seriesIndex) * (1f - holeSize) / plotArea.Series.Count);
            float pieOuterRadius = pieRadius * (holeSize + (seriesIndex + 1) * (1f - holeSize) / plotArea.Series.Count);

            for (int i = 0; i < pieSeries.Count; i++)
            {
                double value = pieSeries.Values[i];
                if (ChartHelpers.IsFiniteValue(value))
                {
                    float depthMultiple = topSeries ? styles.GetPieDetachment(pieSeries, seriesIndex, i) : 0f;

                    // Angles run from StartAngle by the running share of SweepAngle, negated when
                    // clockwise; with start 90, sweep 360, counter-clockwise and values 1 and 3,
                    // slice 0 starts at 90 for 90 degrees and slice 1 starts at 180 for 270.
                    float sweepStart = plotArea.StartAngle + (clockwise ? -1f : 1f) * plotArea.SweepAngle *
                      (float)(total > 0 ? cumulative / total : 0);
                    float sweepAngle = plotArea.StartAngle + (clockwise ? -1f : 1f) * plotArea.SweepAngle *
                      (float)(total > 0 ? (cumulative + Math.Abs(value)) / total : 0) - sweepStart;

                    // A detached slice moves its centre outward along the middle of its arc by the
                    // detachment fraction times the radius; 0.1 at a mid angle of 0 degrees shifts
                    // X by 0.1R and leaves Y unchanged.
                    float xOffset = depthMultiple * pieRadius * (float)Math.Cos((sweepStart + sweepAngle / 2.0) * Math.PI / 180.0);
                    float zOffset = depthMultiple * pieRadius * (float)Math.Sin((sweepStart + sweepAngle / 2.0) * Math.PI / 180.0);
                    float pieCenterXCur = pieCenterX + xOffset;
                    float pieCenterYCur = pieCenterY + zOffset;

                    pieSeriesLayout.Quadrilaterals[i] = new Quadrilateral(pieCenterXCur, pieCenterYCur, innerPointTransformX, outerPointTransformX,
                      pieInnerRadius, pieOuterRadius, sweepStart, sweepAngle);

                    if (pieSeries.LabelVisible)
                    {
                        string text;
                        bool counted;
                        text = ChartHelpers.GetPlotPointText(plotArea, pieSeries, i, out counted);
                        if (text.Length > 0)
                        {
                            Font font = styles.ResolveSeriesLabelFont(pieSeries, seriesIndex, i);
                            if (this.scaleFactor != 1f)
                            {
                                font = ChartDrawingHelpers.ScaleFont(font, scaleFactor);
                            }
                            // The label box is anchored at the slice's middle angle and outer
                            // radius from the shifted centre.
                            pieSeriesLayout.Items[i] = new PieLabelAngled(base.TitleBounds.Size, pieCenterXCur, pieCenterYCur, innerPointTransformX, outerPointTransformX,
                              sweepStart + sweepAngle / 2f, pieOuterRadius, text, font,
                              pieSeries.LabelTextDirection, pieSeries.LabelRotationAngle, i).GetBounds();
                            if (this.scaleFactor != 1f)
                            {
                                font.Dispose();
                            }
                        }
                    }

                    // Only finite values advance the running sum, so a non-finite value leaves no
                    // gap and the next slice starts where the previous one ended.
                    cumulative += Math.Abs(value);
                }
            }

            return pieSeriesLayout;
        }

        private void DrawPieSlices(PieScaleMapper layout, PiePlotArea plotArea, PieSeries pieSeries, int seriesIndex)
        {
            // The slice geometry is rebuilt here; DrawPieSliceLabels builds its own copy for the
            // label boxes.
            QuadrilateralCollection pieSeriesLayout = BuildPieGeometry(layout, plotArea, pieSeries, seriesIndex);
            float holeSize = plotArea.HoleSize;
            bool varyColors = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;

            for (int i = 0; i < pieSeries.Count; i++)
            {
                Quadrilateral sector = pieSeriesLayout.Quadrilaterals[i];
                if (sector != null)
                {
                    float pieCenterX = sector.X1;
                    float pieCenterY = sector.Y1;
                    float width = sector.X2;
                    float height = sector.Y2;
                    float pieInnerRadius = sector.X3;
                    float pieOuterRadius = sector.Y3;
                    float sweepStart = sector.X4;
                    float sweepAngle = sector.Y4;

                    Line line = styles.ResolvePieBorder(pieSeries, seriesIndex, i);
                    Fill fill = styles.ResolvePieFill(pieSeries, seriesIndex, i);
                    Bevel baseBevel = styles.ResolvePieBottomBevel(pieSeries, seriesIndex, i);
                    Bevel topBevel = styles.ResolvePieTopBevel(pieSeries, seriesIndex, i);

                    if (this.pickMode)
                    {
                        this.pickCounter++;
                        Color css = GetPickColor(pickCounter);
                        ulong oldID = pickIdBits;
                        pickIdBits |= PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
                        pickIdMap.Add(pickCounter, pickIdBits);
                        pickIdBits = oldID;

                        // The innermost ring with no hole is drawn as full wedges from the centre;
                        // every other case is drawn as a ring segment between the inner and outer
                        // radii.
                        if (seriesIndex == 0 && holeSize == 0)
                        {
                            ChartRenderer2.DrawFilledArcBevel(pieCenterX, pieCenterY, width, height, sweepStart, sweepAngle,
                              pieOuterRadius, baseBevel, topBevel, new SolidFill(css));
                        }
                        else
                        {
                            ChartRenderer2.DrawPie3D(pieCenterX, pieCenterY, width, height, sweepStart, sweepAngle,
                              pieInnerRadius, pieOuterRadius, baseBevel, topBevel, new SolidFill(css));
                        }
                    }
                    else
                    {
                        // Outside pick mode each slice is filled and then outlined with the
                        // matching call for its shape.
                        if (seriesIndex == 0 && holeSize == 0)
                        {
                            ChartRenderer2.DrawFilledArcBevel(pieCenterX, pieCenterY, width, height, sweepStart, sweepAngle, pieOuterRadius, baseBevel,
                              topBevel, fill);
                            ChartRenderer2.DrawArcBevelOutline(pieCenterX, pieCenterY, width, height, sweepStart, sweepAngle, pieOuterRadius, baseBevel,
                              topBevel, line);
                        }
                        else
                        {
                            ChartRenderer2.DrawPie3D(pieCenterX, pieCenterY, width, height, sweepStart, sweepAngle, pieInnerRadius,
                              pieOuterRadius, baseBevel, topBevel, fill);
                            ChartRenderer2.DrawBevelledArc(pieCenterX, pieCenterY, width, height, sweepStart, sweepAngle, pieInnerRadius,
                              pieOuterRadius, baseBevel, topBevel, line);
                        }
                    }
                }
            }
        }

        private void DrawPieSliceLabels(PieScaleMapper layout, PiePlotArea plotArea, PieSeries pieSeries, int seriesIndex)
        {
            // Only the label boxes in Items are used; the slice data built with them is not.
            QuadrilateralCollection pieSeriesLayout = BuildPieGeometry(layout, plotArea, pieSeries, seriesIndex);

            OpenGlNative.glMatrixMode(5889u); // GL_PROJECTION
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            // The orthographic space here uses the render bounds stored in the pie context, not
            // plot bounds from a scaler.
            OpenGlNative.glOrtho(0d, layout.Bounds.Width, 0d, layout.Bounds.Height, -100d, 100d);
            OpenGlNative.glMatrixMode(5888u); // GL_MODELVIEW
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();

            OpenGlNative.glBlendFunc(770u, 771u);
            OpenGlNative.glEnable(3042u);
            OpenGlNative.glDisable(2929u);
            OpenGlNative.glDisable(2896u);

            SeriesLabelRenderer cl3 = new SeriesLabelRenderer(pickMode);
            cl3.FontScale = scaleFactor;

            for (int i = 0; i < pieSeries.Count; i++)
            {
                PaddedTextElement label = pieSeriesLayout.Items[i];
                if (label != null)
                {
                    string text;
                    bool counted;
                    text = ChartHelpers.GetPlotPointText(plotArea, pieSeries, i, out counted);
                    cl3.DrawBoxLabel(label, text, styles, pieSeries, seriesIndex, i, pickMode, counted);
                }
            }

            OpenGlNative.glMatrixMode(5889u);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888u);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Sets clip planes on all three axes from the polar scaler: X between the positions
        /// PointToX gives at angle values 0.5 and 0 on the outer radius, Y between those at 0.25
        /// and 0.75, and height between values 0 and 1, each widened by RangePadding on both sides.
        /// </summary>
        private void ApplyAxisRanges(PolarCoordinates3D scaler)
        {
            ChartRenderer2.ApplyXClipPlanes(scaler.PointToX(0.5, 1d, false, false) - RangePadding,
              scaler.PointToX(0d, 1d, false, false) + RangePadding);
            ChartRenderer2.ApplyYClipPlanes(scaler.PointToY(0.75, 1d, false, false) - RangePadding,
              scaler.PointToY(0.25, 1d, false, false) + RangePadding);
            ChartRenderer2.ApplyZClipPlanes(scaler.ValueToHeightPixels(0d, false) - RangePadding,
              scaler.ValueToHeightPixels(1d, false) + RangePadding);
        }

        /// <summary>
        /// Renders the specified <see cref="PolarPlotArea"/>.
        /// </summary>
        /// <param name="g">The graphics context for rendering.</param>
        /// <param name="renderArea">The rendering area.</param>
        /// <param name="plotArea">The <see cref="PolarPlotArea"/> to render.</param>
        private void DrawPolarPlot(Graphics g, RectangleF renderArea, PolarPlotArea plotArea)
        {
            // Nothing is drawn without a radius axis, because every scaler below belongs to one Y
            // axis.
            if (plotArea.YAxes.Count > 0)
            {
                PolarCoordinates3D[] scalers = CreatePolarAxisGroups(g, renderArea, plotArea);
                // The back wall is drawn in both modes; rulers are skipped in pick mode so they
                // cannot be picked.
                DrawPolarBackWall(scalers, plotArea, plotArea.BackWall);

                if (!this.pickMode)
                {
                    // The angle ruler uses the first scaler only, since all scalers share the same
                    // angle axis.
                    DrawAngleRuler(scalers[0], plotArea, plotArea.XAxis);
                    for (int i = 0; i < plotArea.YAxes.Count; i++)
                    {
                        DrawRadiusRuler(scalers[i], plotArea, plotArea.YAxes[i]);
                    }
                }

                for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
                {
                    // Series are drawn from last to first, while the real series index is passed
                    // on so styles and pick ids still match the series.
                    int series3DIndex = plotArea.Series.Count - 1 - seriesIndex;
                    PolarSeries polarSeries = (PolarSeries)plotArea.Series[series3DIndex];
                    if (GetSeriesVisible(polarSeries))
                    {
                        for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                        {
                            // A series is drawn with the first Y axis whose id matches its own; a
                            // series with no matching axis, or of another type, is not drawn.
                            if (polarSeries.YAxisId == plotArea.YAxes[axisIndex].AxisId)
                            {
                                if (polarSeries is PolarPointSeries)
                                {
                                    DrawPointSeries(scalers[axisIndex], plotArea, (PolarPointSeries)polarSeries, series3DIndex);
                                    break;
                                }

                                if (polarSeries is PolarLineSeries)
                                {
                                    DrawLineSeries(scalers[axisIndex], plotArea, (PolarLineSeries)polarSeries, series3DIndex);
                                    break;
                                }

                                if (polarSeries is PolarAreaSeries)
                                {
                                    DrawAreaSeries(scalers[axisIndex], plotArea, (PolarAreaSeries)polarSeries, series3DIndex);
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
        /// Renders the labels of the specified <see cref="PolarPlotArea"/>.
        /// </summary>
        /// <param name="g">The graphics context for rendering.</param>
        /// <param name="renderArea">The rendering area.</param>
        /// <param name="plotArea">The <see cref="PolarPlotArea"/> containing the labels to render.</param>
        private void DrawPolarOverlay(Graphics g, RectangleF renderArea, PolarPlotArea plotArea)
        {
            if (plotArea.YAxes.Count > 0)
            {
                PolarCoordinates3D[] scalers = CreatePolarAxisGroups(g, renderArea, plotArea);

                // Labels are drawn in forward series order, unlike the reverse order of
                // DrawPolarPlot.
                DrawAngleAxisLabels(scalers[0], plotArea, plotArea.XAxis);
                for (int i = 0; i < plotArea.YAxes.Count; i++)
                {
                    DrawRadiusAxisLabels(scalers[i], plotArea, plotArea.YAxes[i]);
                }

                for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
                {
                    PolarSeries polarSeries = (PolarSeries)plotArea.Series[seriesIndex];
                    if (GetSeriesVisible(polarSeries))
                    {
                        for (int axisIndex = 0; axisIndex < plotArea.YAxes.Count; axisIndex++)
                        {
                            if (polarSeries.YAxisId == plotArea.YAxes[axisIndex].AxisId)
                            {
                                if (polarSeries is PolarPointSeries)
                                {
                                    DrawPointLabels(scalers[axisIndex], plotArea, (PolarPointSeries)polarSeries, seriesIndex);
                                    break;
                                }

                                if (polarSeries is PolarLineSeries)
                                {
                                    DrawLineLabels(scalers[axisIndex], plotArea, (PolarLineSeries)polarSeries, seriesIndex);
                                    break;
                                }

                                if (polarSeries is PolarAreaSeries)
                                {
                                    DrawAreaLabels(scalers[axisIndex], plotArea, (PolarAreaSeries)polarSeries, seriesIndex);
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
        /// The angle axis always covers 0 to 360 degrees; when automatic, the major unit is 15, the
        /// minor unit 5, and the label unit is taken from the helper based on the major unit.
        /// </summary>
        private DegreeScaleDefaults CreatePolarAngleScale(PolarPlotArea plotArea, PolarAngleAxis axis)
        {
            DegreeScaleDefaults scaler = new DegreeScaleDefaults();

            bool autoMajor = axis.AutoMajorUnit;
            bool autoMinor = axis.AutoMinorUnit;
            bool autoLabel = axis.AutoLabelUnit;
            double minimum = 0;
            double maximum = 360;
            double major = (autoMajor ? 15 : axis.MajorUnit);
            double minor = (autoMinor ? 5 : axis.MinorUnit);
            double label = (autoLabel ? 15 : axis.LabelUnit);

            if (autoLabel) label = ChartHelpers.GetFixedUnit(minimum, maximum, major);

            scaler.Minimum = minimum;
            scaler.Maximum = maximum;
            scaler.Inverted = axis.Reverse;

            // The tick helpers are called with logarithmic off, so the base of 10 passed to them
            // is not used for the angle scale.
            scaler.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, major, false, 10);
            scaler.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minor, false, 10);
            scaler.LabelTickValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, label, false, 10);

            // The 360 tick is removed from each list because it lands on the same spot as 0, which
            // would otherwise draw a duplicate gridline and label.
            scaler.MajorValues.Remove(360);
            scaler.MinorValues.Remove(360);
            scaler.LabelTickValues.Remove(360);

            return scaler;
        }

        /// <summary>
        /// Builds the radius scale for one Y axis from the finite Y values of every point, line and
        /// area series bound to that axis, then refines bounds and units with the chart helpers.
        /// </summary>
        private DefaultPolarStyle CreatePolarRadiusScale(PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            DefaultPolarStyle scaler = new DefaultPolarStyle();

            bool autoMinimum = axis.AutoMinimum;
            bool autoMaximum = axis.AutoMaximum;
            bool autoMajor = axis.AutoMajorUnit;
            bool autoMinor = axis.AutoMinorUnit;
            bool autoLabel = axis.AutoLabelUnit;
            // Automatic bounds start at the opposite extreme, so the first finite value replaces
            // them; with no finite values they stay at those extremes when passed to the helpers.
            double minimum = (autoMinimum ? double.MaxValue : axis.Minimum);
            double maximum = (autoMaximum ? double.MinValue : axis.Maximum);
            double major = (autoMajor ? 1 : axis.MajorUnit);
            double minor = (autoMinor ? 1 : axis.MinorUnit);
            double label = (autoLabel ? 1 : axis.LabelUnit);
            bool isLogarithmic = axis.Logarithmic;
            double logBase = axis.LogarithmicBase;

            foreach (PolarSeries polarSeries in plotArea.Series)
            {
                if (polarSeries.YAxisId == axis.AxisId)
                {
                    if (polarSeries is PolarPointSeries)
                    {
                        PolarPointSeries pointSeries = (PolarPointSeries)polarSeries;
                        for (int i = 0; i < pointSeries.Count; i++)
                        {
                            double value = pointSeries.YValues[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum) minimum = Math.Min(minimum, value);
                                if (autoMaximum) maximum = Math.Max(maximum, value);
                            }
                        }
                    }
                    else if (polarSeries is PolarLineSeries)
                    {
                        PolarLineSeries lineSeries = (PolarLineSeries)polarSeries;
                        for (int i = 0; i < lineSeries.Count; i++)
                        {
                            double value = lineSeries.YValues[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum) minimum = Math.Min(minimum, value);
                                if (autoMaximum) maximum = Math.Max(maximum, value);
                            }
                        }
                    }
                    else if (polarSeries is PolarAreaSeries)
                    {
                        PolarAreaSeries areaSeries = (PolarAreaSeries)polarSeries;
                        for (int i = 0; i < areaSeries.Count; i++)
                        {
                            double value = areaSeries.YValues[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum) minimum = Math.Min(minimum, value);
                                if (autoMaximum) maximum = Math.Max(maximum, value);
                            }
                        }
                    }
                }
            }

            // The order matters: bounds are adjusted first, units are clamped for the log setting,
            // automatic bounds and units are then derived, and last the automatic bounds are
            // snapped outward to whole major units, which needs the final major unit.
            minimum = ChartHelpers.AdjustAxisMinimum(minimum, maximum, isLogarithmic, logBase, autoMinimum, autoMaximum);
            maximum = ChartHelpers.AdjustAxisMaximum(minimum, maximum, isLogarithmic, logBase);

            major = ChartHelpers.ClampToMinimum(major, isLogarithmic, logBase);
            minor = ChartHelpers.ClampToMinimumForBar(minor, isLogarithmic, logBase);
            label = ChartHelpers.ClampToMinimumForLine(label, isLogarithmic, logBase);

            if (autoMinimum) minimum = ChartHelpers.AdjustLowerBound(minimum, maximum, isLogarithmic, logBase);
            if (autoMaximum) maximum = ChartHelpers.AdjustUpperBound(minimum, maximum, isLogarithmic, logBase);
            if (autoMajor) major = ChartHelpers.ComputeMajorUnit(minimum, maximum, autoMinor, minor, isLogarithmic, logBase);
            if (autoMinor) minor = ChartHelpers.ComputeMinorUnit(minimum, maximum, major, isLogarithmic);
            if (autoLabel) label = ChartHelpers.GetFixedUnit(minimum, maximum, major);

            if (autoMinimum) minimum = ChartHelpers.FloorToInterval(minimum, maximum, major, isLogarithmic, logBase);
            if (autoMaximum) maximum = ChartHelpers.CeilToInterval(minimum, maximum, major, isLogarithmic, logBase);

            scaler.Minimum = minimum;
            scaler.Maximum = maximum;
            scaler.Inverted = axis.Reverse;
            scaler.Logarithmic = isLogarithmic;
            scaler.LogBase = logBase;

            scaler.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, major, isLogarithmic, logBase);
            scaler.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minor, isLogarithmic, logBase);
            scaler.CustomValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, label, isLogarithmic, logBase);

            return scaler;
        }

        /// <summary>
        /// The height axis runs from 0 to one less than the series count, then each end is moved by
        /// half a unit through the helpers, and it is inverted.
        /// </summary>
        private AxisScale CreatePolarBaseScale(PolarPlotArea plotArea)
        {
            AxisScale scaler = new AxisScale();

            double minimum = 0;
            double maximum = plotArea.Series.Count - 1d;

            minimum = ChartHelpers.ResolveUnsetMaximum(minimum, maximum, true);
            maximum = ChartHelpers.EnsureMaximumAboveMinimum(minimum, maximum, true);

            minimum = ChartHelpers.SubtractHalfOffset(minimum, true);
            maximum = ChartHelpers.AddHalfOffset(maximum, true);

            scaler.Minimum = minimum;
            scaler.Maximum = maximum;
            scaler.Inverted = true;

            return scaler;
        }

        /// <summary>
        /// Builds one scaler per Y axis; all of them share the same angle scale and height scale
        /// instances, and only the radius scale is built per axis.
        /// </summary>
        internal PolarCoordinates3D[] CreatePolarAxisGroups(Graphics g, RectangleF renderArea, PolarPlotArea plotArea)
        {
            PolarCoordinates3D[] scalers = new PolarCoordinates3D[plotArea.YAxes.Count];
            DegreeScaleDefaults angleAxisScaler = CreatePolarAngleScale(plotArea, plotArea.XAxis);
            AxisScale legendScaler = CreatePolarBaseScale(plotArea);

            for (int i = 0; i < scalers.Length; i++)
            {
                scalers[i] = new PolarCoordinates3D();
                scalers[i].AngleAxis = angleAxisScaler;
                scalers[i].RadialAxis = CreatePolarRadiusScale(plotArea, plotArea.YAxes[i]);
                scalers[i].HeightAxis = legendScaler;
                // Width and height are in points, computed as in CreatePieContext, and the
                // elevation is the depth fraction of the width capped at half the height.
                scalers[i].Width = (plotArea.Size.Width * renderArea.Width) * 72f / g.DpiX;
                scalers[i].Height = (plotArea.Size.Height * renderArea.Height) * 72f / g.DpiY;
                scalers[i].Elevation = Math.Min(scalers[i].Height / 2f, plotArea.Depth * scalers[i].Width);
                scalers[i].StartAngle = plotArea.StartAngle;
                scalers[i].Bounds = renderArea;
            }

            return scalers;
        }

        private void DrawPolarBackWall(PolarCoordinates3D[] scalers, PolarPlotArea plotArea, Wall wall)
        {
            if (wall.Visible)
            {
                Line line = styles.ResolveWallBorder(wall);
                Fill fill = styles.ResolveWallFill(wall);
                // The wall is placed at height 0 or 1 depending on which side of the plot area
                // faces the viewer.
                bool inside = ChartRenderer2.IsPlotAreaFacing(plotArea);

                float x = scalers[0].PointToX(0d, 0d, false, false);
                float y = scalers[0].PointToY(0d, 0d, false, false);
                // Facing the viewer, the wall runs from height 0 down by the wall width; otherwise
                // it runs from height 1 up by the wall width.
                float topZ = scalers[0].ValueToHeightPixels(inside ? 0d : 1d, false) - (inside ? plotArea.BackWall.Width : 0f);
                float bottomZ = scalers[0].ValueToHeightPixels(inside ? 0d : 1d, false) + (inside ? 0f : plotArea.BackWall.Width);
                // The wall radius is the outer edge, at radius value 1.
                float radius = scalers[0].ValueToRadiusPixels(1d, false);
                // In pick mode only the cylinder fill is drawn, in the current pick colour with no
                // new pick id, and the method returns before the outline, stripes and grids.
                if (this.pickMode)
                {
                    Color css = GetPickColor(pickCounter);
                    ChartRenderer2.DrawCylinderFill(x, y, topZ, bottomZ, radius, new SolidFill(css));
                    return;
                }
                ChartRenderer2.DrawCylinderFill(x, y, topZ, bottomZ, radius, fill);
                ChartRenderer2.DrawCylinderLine(x, y, topZ, bottomZ, radius, line);

                // Stripes come first, then minor gridlines, then major gridlines, so each later
                // layer is drawn over the earlier ones.
                DrawPolarAngleAxis(scalers[0], plotArea, plotArea.XAxis);
                for (int i = 0; i < plotArea.YAxes.Count; i++)
                {
                    DrawPolarRadiusStripes(scalers[i], plotArea, plotArea.YAxes[i], i);
                }

                DrawPolarAngleMinorGrid(scalers[0], plotArea, plotArea.XAxis);
                for (int i = 0; i < plotArea.YAxes.Count; i++)
                {
                    DrawPolarRadiusMinorGrid(scalers[i], plotArea, plotArea.YAxes[i]);
                }

                DrawPolarAngleMajorGrid(scalers[0], plotArea, plotArea.XAxis);
                for (int i = 0; i < plotArea.YAxes.Count; i++)
                {
                    DrawPolarRadiusMajorGrid(scalers[i], plotArea, plotArea.YAxes[i]);
                }
            }
        }

        private void DrawPolarAngleAxis(PolarCoordinates3D scaler, PolarPlotArea plotArea, PolarAngleAxis axis)
        {
        }

        private void DrawPolarRadiusStripes(PolarCoordinates3D scaler, PolarPlotArea plotArea, PolarRadiusAxis axis, int axisIndex)
        {
            // Stripes lie at the same height the back wall starts from, chosen by the same facing
            // test.
            bool inside = ChartRenderer2.IsPlotAreaFacing(plotArea);
            float x = scaler.PointToX(0d, 0d, false, false);
            float y = scaler.PointToY(0d, 0d, false, false);
            float topZ = scaler.ValueToHeightPixels(inside ? 0d : 1d, false);

            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;

                // Each stripe's From and To values are scaled on the radius axis and turned into
                // pixel radii, giving a ring between them.
                float radiusFrom = scaler.GetRadius(scaler.ScaleRadius(from));
                float radiusTo = scaler.GetRadius(scaler.ScaleRadius(to));
                Fill fill = styles.ResolveStripeFill(stripe);

                // Each ring is drawn between ApplyDoubleStep, given the axis and stripe indices
                // and counts, and SetFourStepOffset, so every stripe gets its own setting and the
                // following drawing starts from the same state.
                ApplyDoubleStep(axisIndex, plotArea.YAxes.Count, i, axis.Stripes.Count);
                ChartRenderer2.DrawRingFill(x, y, topZ, radiusFrom, radiusTo, fill);
                SetFourStepOffset();
            }
        }

        #endregion
    }
}
