/*
 * Draws stacked bar series, single and stacked point series, and line series in the 3D chart, each
 * in three passes: compute a layout, draw the shapes, then draw the labels. Each Compute…Layout
 * method turns series values into display-space boxes, segments, drop lines and label bounds, and
 * stores them in slot arrays indexed by position on the scale. The Draw… and Draw…Labels methods
 * each rebuild that layout and read it back. In pick mode the shapes are filled with a colour
 * taken from a running counter, and pickIdMap records which series, member and point bits belong
 * to that counter. Shared renderer state (pickIdBits, pickCounter, viewport bounds) is changed and
 * then put back around each drawing pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using ActualPoint = System.Int32;

namespace FarPoint.Win.Chart
{
    public partial class Chart3DRenderer : ChartRenderer
    {
        /// <summary>
        /// Draws every visible member of a stacked bar series as 3D bars, or as flat pick-colour
        /// bars in pick mode. Bar geometry comes from CreateStackedBarLayout, and its Items list is
        /// indexed by the same member index used here.
        /// </summary>
        private void DrawStackedBars(PlotContext2 plot, YPlotArea yPlotArea, StackedBarSeries stackedBarSeries, int seriesIndex)
        {
            // The layout is built fresh on every call. DrawStackedBarLabels builds its own copy,
            // so the bars and the labels stay in step only while the series data is unchanged
            // between the two calls.
            BarLayout2 layout = this.CreateStackedBarLayout(plot, yPlotArea, stackedBarSeries, seriesIndex);
            // SetDefaultBounds and the ResetViewport call after the loop enclose all bar drawing.
            // Drawing code added outside that pair runs with whatever viewport was set before.
            this.SetDefaultBounds(plot);
            ulong savedBits = 0UL;
            // The whole stack shares one cluster flag and the outer series index shifted into bits
            // 40 and up. The per-bar code below adds only the member and point bits on top of
            // these.
            if (this.pickMode)
            {
                savedBits = this.pickIdBits;
                this.pickIdBits |= ClusterPickBit | (ulong)((long)seriesIndex << 40);
            }
            for (int memberIndex = 0; memberIndex < stackedBarSeries.Series.Count; ++memberIndex)
            {
                BarSeries barSeries = stackedBarSeries.Series[memberIndex];
                BarLayout barLayout = layout.Items[memberIndex];
                // A hidden member is skipped but keeps its memberIndex. Pick bits and style
                // lookups for later members therefore still match their position in the stack.
                if (this.GetSeriesVisible(barSeries))
                {
                    int count = barLayout.Count;
                    // The flag is true when the stack has more than one member and the plot area
                    // does not vary colours across series. It is passed to the fill resolver only.
                    bool multipleSeries = stackedBarSeries == null ? yPlotArea.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries : stackedBarSeries.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries;
                    for (int i = 0; i < count; ++i)
                    {
                        BarPoint bar = barLayout.Points[i];
                        // A null slot means the layout produced no bar for that position, for
                        // example a missing or non-finite value, and nothing is drawn there.
                        if (bar != null)
                        {
                            float x1 = bar.X1;
                            float y1 = bar.Y1;
                            float z1 = bar.Z1;
                            float x2 = bar.X2;
                            float y2 = bar.Y2;
                            float z2 = bar.Z2;
                            float shapeStart = bar.StartRatio;
                            float shapeEnd = bar.EndRatio;
                            int pointIndex = bar.PointIndex;
                            // Border, fill and bevels are resolved per member and per point, so a
                            // single bar can carry its own style. The bar shape is taken from the
                            // member series.
                            Line border = this.styles.ResolveBarBorder(barSeries, memberIndex, pointIndex);
                            Fill fill = this.styles.ResolveBarFill(barSeries, memberIndex, pointIndex, multipleSeries);
                            Bevel bottomBevel = this.styles.ResolveBarBottomBevel(barSeries, memberIndex, pointIndex);
                            Bevel topBevel = this.styles.ResolveBarTopBevel(barSeries, memberIndex, pointIndex);
                            BarShape barShape = barSeries.BarShape;
                            if (this.pickMode)
                            {
                                // Each pickable bar takes the next counter value. GetPickColor
                                // turns that counter into a colour, and pickIdMap links the
                                // counter back to the bar's identity bits.
                                ++this.pickCounter;
                                // The OR operations below only ever add bits. Saving and restoring
                                // the value keeps one bar's member and point bits from leaking
                                // into the next bar.
                                ulong savedPointBits = this.pickIdBits;
                                // The member index goes into bits 20 and up, and the point index
                                // fills the low bits. For example, series 2, member 1, point 5
                                // gives 2<<40 | 1<<20 | 5 on top of the two flags.
                                this.pickIdBits |= PickIdFlag | (ulong)((long)memberIndex << 20);
                                this.pickIdBits |= (uint)pointIndex;
                                this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                                System.Drawing.Color color = GetPickColor(this.pickCounter);
                                this.pickIdBits = savedPointBits;
                                // In pick mode only the solid pick colour is filled and no outline
                                // is drawn. For horizontal plots x and y are passed in swapped
                                // order, so the same display coordinates produce sideways bars.
                                if (yPlotArea.Vertical)
                                    ChartRenderer2.FillBar(x1, y1, z1, x2, y2, z2, shapeStart, shapeEnd, barShape, bottomBevel, topBevel, new SolidFill(color));
                                else
                                    ChartRenderer2.FillBarShaded(y1, x1, z1, y2, x2, z2, shapeStart, shapeEnd, barShape, bottomBevel, topBevel, new SolidFill(color));
                            }
                            else if (yPlotArea.Vertical)
                            {
                                // For vertical plots the fill is drawn first and the border
                                // outline second, both from the unswapped coordinates.
                                ChartRenderer2.FillBar(x1, y1, z1, x2, y2, z2, shapeStart, shapeEnd, barShape, bottomBevel, topBevel, fill);
                                ChartRenderer2.DrawBarOutline(x1, y1, z1, x2, y2, z2, shapeStart, shapeEnd, barShape, bottomBevel, topBevel, border);
                            }
                            else
                            {
                                // Horizontal plots swap x and y for both the shaded fill and the
                                // wireframe border, matching the swap used in pick mode.
                                ChartRenderer2.FillBarShaded(y1, x1, z1, y2, x2, z2, shapeStart, shapeEnd, barShape, bottomBevel, topBevel, fill);
                                ChartRenderer2.DrawBarWireframe(y1, x1, z1, y2, x2, z2, shapeStart, shapeEnd, barShape, bottomBevel, topBevel, border);
                            }
                        }
                    }
                }
            }
            this.ResetViewport();
            if (!this.pickMode)
                return;
            // The stack-level bits set before the loop are removed only in pick mode, because they
            // were only added in pick mode.
            this.pickIdBits = savedBits;
        }

        /// <summary>
        /// Draws the text labels for the bars of a stacked bar series in flat pixel space over the
        /// plot, using the label bounds from the bar layout.
        /// </summary>
        private void DrawStackedBarLabels(PlotContext2 plot, YPlotArea yPlotArea, StackedBarSeries stackedBarSeries, int seriesIndex)
        {
            // The layout is recomputed here only to get the label rectangles. The bar geometry is
            // not used.
            BarLayout2 layout = this.CreateStackedBarLayout(plot, yPlotArea, stackedBarSeries, seriesIndex);
            // Both matrix stacks are pushed and reset, and an orthographic projection the size of
            // plot.Bounds is set. Label coordinates therefore map one to one onto plot pixels,
            // with the origin at the bottom left.
            OpenGlNative.glMatrixMode(5889U);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0.0, (double)plot.Bounds.Width, 0.0, (double)plot.Bounds.Height, -100.0, 100.0);
            OpenGlNative.glMatrixMode(5888U);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            // The blend function and the enabled or disabled capabilities set here are not part of
            // the matrix stacks. The pops at the end restore only the matrices, so these settings
            // stay in effect after return.
            OpenGlNative.glBlendFunc(770U, 771U);
            OpenGlNative.glEnable(3042U);
            OpenGlNative.glDisable(2929U);
            OpenGlNative.glDisable(2896U);
            for (int memberIndex = 0; memberIndex < stackedBarSeries.Series.Count; ++memberIndex)
            {
                BarSeries barSeries = stackedBarSeries.Series[memberIndex];
                BarLayout barLayout = layout.Items[memberIndex];
                if (this.GetSeriesVisible(barSeries))
                {
                    // A new label renderer is created for each visible member, built with the
                    // current pick flag and scaled by the renderer's scaleFactor.
                    SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
                    labelRenderer.FontScale = this.scaleFactor;
                    for (int i = 0; i < barLayout.Count; ++i)
                    {
                        PaddedTextElement label = barLayout.Labels[i];
                        if (label != null)
                        {
                            // Label slot i is a position on the scale. When date values are used,
                            // Scale.Indexes maps it back to the series' own point index before the
                            // text is looked up.
                            ActualPoint pointIndex = plot.Scale.UseDateValues ? plot.Scale.Indexes[i] : i;
                            bool isCustomText;
                            string text = ChartHelpers.GetPlotPointText(yPlotArea, barSeries, pointIndex, out isCustomText);
                            labelRenderer.DrawBoxLabel(label, text, this.styles, barSeries, memberIndex, pointIndex, this.pickMode, isCustomText);
                        }
                    }
                }
            }
            // The pops run in the same two matrix modes that were pushed, so both stacks return to
            // their state before the call.
            OpenGlNative.glMatrixMode(5889U);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888U);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Builds the marker boxes, label bounds and drop lines for one point series. Each result
        /// is stored in the slot of its position on the scale.
        /// </summary>
        private ColumnSeriesModel ComputePointLayout(PlotContext2 plot, YPlotArea yPlotArea, PointSeries pointSeries, int seriesIndex)
        {
            bool usesPointMap = plot.Scale.UseDateValues;
            // With date values the slot count follows the scale's index map, which can differ from
            // the series length. Otherwise there is one slot per series value.
            int count = usesPointMap ? plot.Scale.Indexes.Count : pointSeries.Count;
            // This mirrors the multi-series test in DrawPoints, so the marker size used here
            // matches the marker drawn there.
            bool multipleSeries = yPlotArea.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries;

            // Category values are fetched only when the index map is in use. They override the
            // slot position on the X axis further down.
            List<double> categoryValues = usesPointMap ? new List<double>() : null;
            if (usesPointMap)
            {
                ChartHelpers.GetCategoryValues(out categoryValues, pointSeries);
            }

            ColumnSeriesModel layout = new ColumnSeriesModel(count);
            float gapDepth = pointSeries.GapDepth;
            // The series occupies a depth band centred on its index. For example, with gapDepth 3
            // the band is seriesIndex ± 1/8, so series 2 spans 1.875 to 2.125 before ToDisplayY
            // maps it.
            float z1 = plot.ToDisplayY(seriesIndex - 1.0 / (2.0 * ((double)gapDepth + 1.0)));
            float z2 = plot.ToDisplayY(seriesIndex + 1.0 / (2.0 * ((double)gapDepth + 1.0)));
            // The axis crossing position is used as the base of every drop line in this series.
            double origin = plot.AxisRange.Position;

            // The start index shifts slot positions onto the X axis when the index map is used and
            // no category value applies.
            int startIndex = ChartHelpers.GetSeriesStartIndex(plot.Scale, pointSeries);
            for (int i = 0; i < count; ++i)
            {
                ActualPoint actualPoint = plot.Scale.UseDateValues ? plot.Scale.Indexes[i] : i;
                // A mapped index of -1 marks a scale position this series has no point for.
                // Indexes beyond the series length are also skipped, which leaves those slots
                // null.
                if (actualPoint != -1 && actualPoint < pointSeries.Count)
                {
                    double value = pointSeries.Values[actualPoint];
                    // Non-finite values produce no marker, label or drop line, and the slot stays
                    // null.
                    if (ChartHelpers.IsFiniteValue(value))
                    {
                        // The X position defaults to the slot number. With the index map, a usable
                        // category value is floored instead, so 4.7 gives 4. If there is no usable
                        // category value, the slot number is shifted by startIndex.
                        int xIndex = i;
                        if (usesPointMap)
                        {
                            if (categoryValues is not null
                                && categoryValues.Count > actualPoint
                                && !double.IsNaN(categoryValues[actualPoint]))
                            {
                                xIndex = (int)Math.Floor(categoryValues[actualPoint]);
                            }
                            else
                            {
                                xIndex += startIndex;
                            }
                        }

                        // Only points inside the visible plot range get a marker and a label. A
                        // drop line is tested on its own further down.
                        if (plot.IsPointVisible(xIndex, value, seriesIndex))
                        {
                            // The marker box is centred on the point and sized from the resolved
                            // marker. For example, size 8 at display (100, 50) gives the box
                            // 96..104 by 46..54.
                            float markerSize = ChartHelpers.GetMarkerSize(this.styles.ResolvePointMarker(pointSeries, seriesIndex, actualPoint, multipleSeries));
                            float x1 = plot.ToDisplayX(xIndex) - markerSize / 2f;
                            float y1 = plot.ToPixels(value) - markerSize / 2f;
                            float x2 = plot.ToDisplayX(xIndex) + markerSize / 2f;
                            float y2 = plot.ToPixels(value) + markerSize / 2f;
                            // The stored PointIndex is the series index of the point, not the
                            // slot. The drawing pass resolves styles and pick bits with it.
                            layout.Markers[i] = new Arrow2(x1, y1, z1, x2, y2, z2, actualPoint);
                            if (pointSeries.LabelVisible)
                            {
                                bool isCustomText;
                                string text = ChartHelpers.GetPlotPointText(yPlotArea, pointSeries, actualPoint, out isCustomText);
                                // An empty label text leaves the label slot null, so no box is
                                // drawn for it.
                                if (text.Length > 0)
                                {
                                    Font font = this.styles.ResolveSeriesLabelFont(pointSeries, seriesIndex, actualPoint);
                                    // The font is scaled only when scaleFactor differs from 1.
                                    // Only that scaled font is disposed after measuring, and the
                                    // font returned by the style resolver is left alone.
                                    if (this.scaleFactor != 1f)
                                    {
                                        font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
                                    }
                                    // Horizontal plots pass the marker box with x and y swapped,
                                    // so the label is measured around the marker where it is
                                    // actually drawn.
                                    if (yPlotArea.Vertical)
                                        layout.Labels[i] = new PieLabelRight(base.TitleBounds.Size, x1, y1, z1, x2, y2, z2, text, font, pointSeries.LabelTextDirection, pointSeries.LabelRotationAngle, i).GetBounds();
                                    else
                                        layout.Labels[i] = new PieLabelRight(base.TitleBounds.Size, y1, x1, z1, y2, x2, z2, text, font, pointSeries.LabelTextDirection, pointSeries.LabelRotationAngle, i).GetBounds();
                                    if (this.scaleFactor != 1f)
                                        font.Dispose();
                                }
                            }
                        }
                        // A drop line is kept when the span from the axis origin to the value is
                        // visible, even if the marker itself was clipped.
                        if (pointSeries.DropLinesVisible && plot.IsRangeVisible(xIndex, origin, seriesIndex, xIndex, value, seriesIndex))
                        {
                            float x = plot.ToDisplayX(xIndex);
                            float y = plot.ToPixels(value);
                            // The line is drawn at the deeper edge of the series' depth band,
                            // whichever of z1 and z2 is larger.
                            float z = Math.Max(z1, z2);
                            float baseY = plot.ToPixels(origin);
                            layout.DropLines[i] = new DropLine(x, y, z, baseY);
                        }
                    }
                }
            }
            return layout;
        }

        /// <summary>
        /// Draws the markers of a single point series, then its drop lines, from a freshly computed
        /// point layout.
        /// </summary>
        private void DrawPoints(PlotContext2 plot, YPlotArea yPlotArea, PointSeries pointSeries, int seriesIndex)
        {
            ColumnSeriesModel layout = this.ComputePointLayout(plot, yPlotArea, pointSeries, seriesIndex);
            int count = layout.Count;
            // This must match the flag used in ComputePointLayout so that the resolved marker
            // agrees with the marker size stored in the layout.
            bool multipleSeries = yPlotArea.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries;
            for (int i = 0; i < count; ++i)
            {
                Arrow2 markerBox = layout.Markers[i];
                if (markerBox != null)
                {
                    float x1 = markerBox.X1;
                    float y1 = markerBox.Y1;
                    float z2 = markerBox.Z2;
                    float x2 = markerBox.X2;
                    float y2 = markerBox.Y2;
                    float z1 = markerBox.Z1;
                    int pointIndex = markerBox.PointIndex;
                    Line border = this.styles.ResolvePointBorder(pointSeries, seriesIndex, pointIndex, multipleSeries);
                    Fill fill = this.styles.ResolvePointFill(pointSeries, seriesIndex, pointIndex, multipleSeries);
                    Marker marker = this.styles.ResolvePointMarker(pointSeries, seriesIndex, pointIndex, multipleSeries);
                    if (this.pickMode)
                    {
                        // Every drawn marker takes its own counter value and colour. Marker fill
                        // and outline both use that colour so the whole marker maps to one pick
                        // entry.
                        ++this.pickCounter;
                        System.Drawing.Color color = GetPickColor(this.pickCounter);
                        ulong savedBits = this.pickIdBits;
                        // A single point series puts its series index in bits 40 and up and the
                        // point index in bits 20 and up. For example, series 1, point 3 gives
                        // 1<<40 | 3<<20 plus the flag.
                        this.pickIdBits |= PickIdFlag | (ulong)((long)seriesIndex << 40) | (ulong)((long)pointIndex << 20);
                        this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                        this.pickIdBits = savedBits;
                        // Horizontal plots swap x and y when drawing, as they do when labels are
                        // measured.
                        if (yPlotArea.Vertical)
                        {
                            ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, new SolidFill(color));
                            ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, new SolidLine(color));
                        }
                        else
                        {
                            ChartRenderer2.FillMarker(y1, x1, z1, y2, x2, z2, marker, new SolidFill(color));
                            ChartRenderer2.DrawBuiltinMarker(y1, x1, z1, y2, x2, z2, marker, new SolidLine(color));
                        }
                    }
                    else if (yPlotArea.Vertical)
                    {
                        ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, fill);
                        ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, border);
                    }
                    else
                    {
                        ChartRenderer2.FillMarker(y1, x1, z1, y2, x2, z2, marker, fill);
                        ChartRenderer2.DrawBuiltinMarker(y1, x1, z1, y2, x2, z2, marker, border);
                    }
                }
            }
            // Drop lines are drawn only outside pick mode, so they never receive a pick colour or
            // a pickIdMap entry.
            if (pointSeries.DropLinesVisible && !this.pickMode)
            {
                Line dropLineStyle = this.styles.ResolvePointDropLine(pointSeries);
                // Only the drop line pass is enclosed by SetDefaultBounds and ResetViewport. The
                // markers above use the viewport already in place.
                this.SetDefaultBounds(plot);
                for (int index = 0; index < count; ++index)
                {
                    DropLine dropLine = layout.DropLines[index];
                    if (dropLine != null)
                    {
                        float x = dropLine.X;
                        float y = dropLine.Y;
                        float z = dropLine.Z;
                        float baseY = dropLine.BaseY;
                        // Vertical plots draw from baseY up to the value at the same X. Horizontal
                        // plots swap the axes so the line runs across.
                        if (yPlotArea.Vertical)
                            ChartRenderer2.DrawLine3D(x, baseY, z, x, y, z, dropLineStyle);
                        else
                            ChartRenderer2.DrawLine3D(baseY, x, z, y, x, z, dropLineStyle);
                    }
                }
                this.ResetViewport();
            }
        }

        /// <summary>
        /// Draws the labels of a single point series in pixel space, with the same matrix and blend
        /// setup as the other label passes.
        /// </summary>
        private void DrawPointLabels(PlotContext2 plot, YPlotArea yPlotArea, PointSeries pointSeries, int seriesIndex)
        {
            // The layout is recomputed only for its label rectangles. Markers and drop lines
            // computed alongside them are ignored here.
            ColumnSeriesModel layout = this.ComputePointLayout(plot, yPlotArea, pointSeries, seriesIndex);
            OpenGlNative.glMatrixMode(5889U);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0.0, (double)plot.Bounds.Width, 0.0, (double)plot.Bounds.Height, -100.0, 100.0);
            OpenGlNative.glMatrixMode(5888U);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glBlendFunc(770U, 771U);
            OpenGlNative.glEnable(3042U);
            OpenGlNative.glDisable(2929U);
            OpenGlNative.glDisable(2896U);
            // One label renderer serves the whole series, unlike the stacked passes, which create
            // one per member.
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
            labelRenderer.FontScale = this.scaleFactor;
            for (int i = 0; i < layout.Count; ++i)
            {
                PaddedTextElement label = layout.Labels[i];
                if (label != null)
                {
                    // Slot i is mapped back to a series point index through Scale.Indexes when
                    // date values are used, matching the index the label text was built from.
                    ActualPoint pointIndex = plot.Scale.UseDateValues ? plot.Scale.Indexes[i] : i;
                    bool isCustomText;
                    string text = ChartHelpers.GetPlotPointText(yPlotArea, pointSeries, pointIndex, out isCustomText);
                    labelRenderer.DrawBoxLabel(label, text, this.styles, pointSeries, seriesIndex, pointIndex, this.pickMode, isCustomText);
                }
            }
            OpenGlNative.glMatrixMode(5889U);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888U);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Builds the marker, label and drop line layout for every member of a stacked point
        /// series. Each member's points sit on top of the running sum of the members before it,
        /// optionally scaled to a share of the slot total.
        /// </summary>
        private StackedPointLayout ComputeStackedPointLayout(PlotContext2 plot, YPlotArea yPlotArea, StackedPointSeries stackedPointSeries, int seriesIndex)
        {
            // Items gets one entry per member, and hidden members also get an entry, so Items can
            // be indexed by member index in the drawing passes.
            StackedPointLayout layout = new StackedPointLayout(stackedPointSeries.Series.Count);
            bool percent = stackedPointSeries.Percent;
            float gapDepth = stackedPointSeries.GapDepth;
            // All members share the same depth band, so a stack is drawn in one plane.
            float z1 = plot.ToDisplayY(seriesIndex - 1.0 / (2.0 * ((double)gapDepth + 1.0)));
            float z2 = plot.ToDisplayY(seriesIndex + 1.0 / (2.0 * ((double)gapDepth + 1.0)));
            bool usesPointMap = plot.Scale.UseDateValues;
            int count = usesPointMap ? plot.Scale.Indexes.Count : stackedPointSeries.Count;
            // totals holds the sum of absolute values for each slot, and offsets holds the signed
            // running sum added as each member is stacked.
            double[] totals = new double[count];
            double[] offsets = new double[count];
            // The first pass fills totals from visible members only, so hidden members do not
            // affect percent scaling.
            foreach (PointSeries pointSeries in stackedPointSeries.Series)
            {
                // Without the index map each member is walked over its own length, which may
                // differ from the stack's count.
                if (!usesPointMap)
                    count = pointSeries.Count;
                if (this.GetSeriesVisible(pointSeries))
                {
                    for (int index = 0; index < count; ++index)
                    {
                        ActualPoint actualPoint = plot.Scale.UseDateValues ? plot.Scale.Indexes[index] : index;
                        if (actualPoint != -1 && actualPoint < pointSeries.Count)
                        {
                            double value = pointSeries.Values[actualPoint];
                            if (ChartHelpers.IsFiniteValue(value))
                                totals[index] += Math.Abs(value);
                        }
                    }
                }
            }
            // count is reset after the first pass overwrote it, before the second pass uses it
            // again.
            count = usesPointMap ? plot.Scale.Indexes.Count : stackedPointSeries.Count;
            // The flag is true when the stack has more than one member and colours are not varied
            // per series. It affects marker and style resolution.
            bool multipleSeries = stackedPointSeries == null ? yPlotArea.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries : stackedPointSeries.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries;
            for (int memberIndex = 0; memberIndex < stackedPointSeries.Series.Count; ++memberIndex)
            {
                PointSeries s = stackedPointSeries.Series[memberIndex];
                if (!usesPointMap)
                    count = s.Count;

                int startIndex = ChartHelpers.GetSeriesStartIndex(plot.Scale, s);

                List<double> categoryValues = usesPointMap ? new List<double>() : null;
                if (usesPointMap)
                {
                    ChartHelpers.GetCategoryValues(out categoryValues, s);
                }

                // A fresh model is stored for the member before the visibility check, so a hidden
                // member leaves an all-null model in its place.
                ColumnSeriesModel seriesLayout = new ColumnSeriesModel(count);
                layout.Items[memberIndex] = seriesLayout;
                if (this.GetSeriesVisible(s))
                {
                    for (ActualPoint i = 0; i < count; ++i)
                    {
                        ActualPoint actualPoint = plot.Scale.UseDateValues ? plot.Scale.Indexes[i] : i;
                        if (actualPoint != -1 && actualPoint < s.Count)
                        {
                            double value = s.Values[actualPoint];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                // top is the running sum including this value, and bottom is the
                                // sum before it, both divided by the slot total in percent mode.
                                // For example, values 3 then -1 with total 4 give 0.75 over 0 for
                                // the first member and 0.5 over 0.75 for the second.
                                double top = percent && totals[i] != 0.0 ? (value + offsets[i]) / totals[i] : value + offsets[i];
                                double bottom = percent && totals[i] != 0.0 ? offsets[i] / totals[i] : offsets[i];
                                // X placement follows the same rules as in ComputePointLayout: the
                                // slot number, a floored category value, or the slot number
                                // shifted by startIndex.
                                int xIndex = i;
                                if (usesPointMap)
                                {
                                    if (categoryValues is not null
                                        && categoryValues.Count > actualPoint
                                        && !double.IsNaN(categoryValues[actualPoint]))
                                    {
                                        xIndex = (int)Math.Floor(categoryValues[actualPoint]);
                                    }
                                    else
                                    {
                                        xIndex += startIndex;
                                    }
                                }

                                // The marker sits at the stacked top, not at the raw value, and
                                // visibility is tested at that position.
                                if (plot.IsPointVisible(xIndex, top, seriesIndex))
                                {
                                    float markerSize = ChartHelpers.GetMarkerSize(this.styles.ResolvePointMarker(s, memberIndex, actualPoint, multipleSeries));
                                    float x1 = plot.ToDisplayX(xIndex) - markerSize / 2f;
                                    float y1 = plot.ToPixels(top) - markerSize / 2f;
                                    float x2 = plot.ToDisplayX(xIndex) + markerSize / 2f;
                                    float y2 = plot.ToPixels(top) + markerSize / 2f;
                                    seriesLayout.Markers[i] = new Arrow2(x1, y1, z1, x2, y2, z2, actualPoint);
                                    if (s.LabelVisible)
                                    {
                                        bool isCustomText;
                                        string text = ChartHelpers.GetPlotPointText(yPlotArea, s, actualPoint, out isCustomText);
                                        if (text.Length > 0)
                                        {
                                            Font font = this.styles.ResolveSeriesLabelFont(s, memberIndex, actualPoint);
                                            if (this.scaleFactor != 1f)
                                            {
                                                font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
                                            }
                                            if (yPlotArea.Vertical)
                                                seriesLayout.Labels[i] = new PieLabelRight(base.TitleBounds.Size, x1, y1, z1, x2, y2, z2, text, font, s.LabelTextDirection, s.LabelRotationAngle, i).GetBounds();
                                            else
                                                seriesLayout.Labels[i] = new PieLabelRight(base.TitleBounds.Size, y1, x1, z1, y2, x2, z2, text, font, s.LabelTextDirection, s.LabelRotationAngle, i).GetBounds();
                                            if (this.scaleFactor != 1f)
                                                font.Dispose();
                                        }
                                    }
                                }
                                // A stacked drop line runs from this member's base (the clamped
                                // bottom) up to its top, instead of from the axis origin.
                                if (s.DropLinesVisible && plot.IsRangeVisible(xIndex, plot.ClampY(bottom), seriesIndex, xIndex, top, seriesIndex))
                                {
                                    float x = plot.ToDisplayX(xIndex);
                                    float y = plot.ToPixels(top);
                                    float z = Math.Max(z1, z2);
                                    float baseY = plot.ToPixels(plot.ClampY(bottom));
                                    seriesLayout.DropLines[i] = new DropLine(x, y, z, baseY);
                                }
                                // The offset grows for every finite value of a visible member,
                                // including points whose marker was clipped, so members above stay
                                // in their stacked positions.
                                offsets[i] += value;
                            }
                        }
                    }
                }
            }
            return layout;
        }

        /// <summary>
        /// Draws the markers and drop lines of every visible member of a stacked point series. In
        /// pick mode it encodes the stack, member and point into the pick bits.
        /// </summary>
        private void DrawStackedPoints(PlotContext2 plot, YPlotArea yPlotArea, StackedPointSeries stackedPointSeries, int seriesIndex)
        {
            StackedPointLayout layout = this.ComputeStackedPointLayout(plot, yPlotArea, stackedPointSeries, seriesIndex);
            ulong savedBits = 0UL;
            if (this.pickMode)
            {
                savedBits = this.pickIdBits;
                // As with stacked bars, the cluster flag and the series index are set once for the
                // whole stack and removed at the end.
                this.pickIdBits |= ClusterPickBit | (ulong)((long)seriesIndex << 40);
            }
            for (int memberIndex = 0; memberIndex < stackedPointSeries.Series.Count; ++memberIndex)
            {
                PointSeries pointSeries = stackedPointSeries.Series[memberIndex];
                ColumnSeriesModel seriesLayout = layout.Items[memberIndex];
                if (this.GetSeriesVisible(pointSeries))
                {
                    int count = seriesLayout.Count;
                    bool multipleSeries = stackedPointSeries == null ? yPlotArea.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries : stackedPointSeries.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries;
                    for (int i = 0; i < count; ++i)
                    {
                        Arrow2 markerBox = seriesLayout.Markers[i];
                        if (markerBox != null)
                        {
                            float x1 = markerBox.X1;
                            float y1 = markerBox.Y1;
                            float z1 = markerBox.Z1;
                            float x2 = markerBox.X2;
                            float y2 = markerBox.Y2;
                            float z2 = markerBox.Z2;
                            int pointIndex = markerBox.PointIndex;
                            Line border = this.styles.ResolvePointBorder(pointSeries, memberIndex, pointIndex, multipleSeries);
                            Fill fill = this.styles.ResolvePointFill(pointSeries, memberIndex, pointIndex, multipleSeries);
                            Marker marker = this.styles.ResolvePointMarker(pointSeries, memberIndex, pointIndex, multipleSeries);
                            if (this.pickMode)
                            {
                                ++this.pickCounter;
                                ulong savedPointBits = this.pickIdBits;
                                // The member index goes into bits 20 and up and the point index
                                // into the low bits, the same layout used for stacked bars.
                                this.pickIdBits |= PickIdFlag | (ulong)((long)memberIndex << 20);
                                this.pickIdBits |= (uint)pointIndex;
                                this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                                // Here the bits are restored before the colour is fetched. The
                                // order does not matter because the colour depends only on the
                                // counter.
                                this.pickIdBits = savedPointBits;
                                System.Drawing.Color color = GetPickColor(this.pickCounter);
                                if (yPlotArea.Vertical)
                                {
                                    ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, new SolidFill(color));
                                    ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, new SolidLine(color));
                                }
                                else
                                {
                                    ChartRenderer2.FillMarker(y1, x1, z1, y2, x2, z2, marker, new SolidFill(color));
                                    ChartRenderer2.DrawBuiltinMarker(y1, x1, z1, y2, x2, z2, marker, new SolidLine(color));
                                }
                            }
                            else if (yPlotArea.Vertical)
                            {
                                ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, fill);
                                ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, border);
                            }
                            else
                            {
                                ChartRenderer2.FillMarker(y1, x1, z1, y2, x2, z2, marker, fill);
                                ChartRenderer2.DrawBuiltinMarker(y1, x1, z1, y2, x2, z2, marker, border);
                            }
                        }
                    }
                    // Each member draws its drop lines right after its own markers, inside its own
                    // SetDefaultBounds and ResetViewport pair, and only outside pick mode.
                    if (pointSeries.DropLinesVisible && !this.pickMode)
                    {
                        Line dropLineStyle = this.styles.ResolvePointDropLine(pointSeries);
                        this.SetDefaultBounds(plot);
                        for (int index = 0; index < count; ++index)
                        {
                            DropLine dropLine = seriesLayout.DropLines[index];
                            if (dropLine != null)
                            {
                                float x = dropLine.X;
                                float y = dropLine.Y;
                                float z = dropLine.Z;
                                float baseY = dropLine.BaseY;
                                if (yPlotArea.Vertical)
                                    ChartRenderer2.DrawLine3D(x, baseY, z, x, y, z, dropLineStyle);
                                else
                                    ChartRenderer2.DrawLine3D(baseY, x, z, y, x, z, dropLineStyle);
                            }
                        }
                        this.ResetViewport();
                    }
                }
            }
            if (!this.pickMode)
                return;
            this.pickIdBits = savedBits;
        }

        /// <summary>
        /// Draws the labels of each visible member of a stacked point series in pixel space,
        /// reading the label bounds from the stacked layout.
        /// </summary>
        private void DrawStackedPointLabels(PlotContext2 plot, YPlotArea yPlotArea, StackedPointSeries stackedPointSeries, int seriesIndex)
        {
            // The full stacked layout, including the totals pass, is recomputed only to get the
            // label rectangles.
            StackedPointLayout layout = this.ComputeStackedPointLayout(plot, yPlotArea, stackedPointSeries, seriesIndex);
            OpenGlNative.glMatrixMode(5889U);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0.0, (double)plot.Bounds.Width, 0.0, (double)plot.Bounds.Height, -100.0, 100.0);
            OpenGlNative.glMatrixMode(5888U);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glBlendFunc(770U, 771U);
            OpenGlNative.glEnable(3042U);
            OpenGlNative.glDisable(2929U);
            OpenGlNative.glDisable(2896U);
            for (int memberIndex = 0; memberIndex < stackedPointSeries.Series.Count; ++memberIndex)
            {
                PointSeries pointSeries = stackedPointSeries.Series[memberIndex];
                ColumnSeriesModel seriesLayout = layout.Items[memberIndex];
                if (this.GetSeriesVisible(pointSeries))
                {
                    SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
                    labelRenderer.FontScale = this.scaleFactor;
                    for (int i = 0; i < seriesLayout.Count; ++i)
                    {
                        PaddedTextElement label = seriesLayout.Labels[i];
                        if (label != null)
                        {
                            ActualPoint pointIndex = plot.Scale.UseDateValues ? plot.Scale.Indexes[i] : i;
                            bool isCustomText;
                            string text = ChartHelpers.GetPlotPointText(yPlotArea, pointSeries, pointIndex, out isCustomText);
                            labelRenderer.DrawBoxLabel(label, text, this.styles, pointSeries, memberIndex, pointIndex, this.pickMode, isCustomText);
                        }
                    }
                }
            }
            OpenGlNative.glMatrixMode(5889U);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888U);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Builds the line segments, marker boxes, labels and drop lines for one line series.
        /// Segment i joins the previous drawn point to point i, either as one straight piece or as
        /// eight pieces that follow a spline.
        /// </summary>
        private LineLayout ComputeLineLayout(PlotContext2 plot, YPlotArea yPlotArea, LineSeries lineSeries, int seriesIndex)
        {
            bool usesPointMap = plot.Scale.UseDateValues;
            int count = usesPointMap ? plot.Scale.Indexes.Count : lineSeries.Count;
            bool multipleSeries = yPlotArea.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries;
            // previousX holds the X position of the last finite point. It is used as the segment
            // start when the index map can leave gaps between X positions.
            int previousX = 0;
            LineLayout layout = new LineLayout(count);
            bool smoothedLine = lineSeries.SmoothedLine;
            float gapDepth = lineSeries.GapDepth;
            float z1 = plot.ToDisplayY(seriesIndex - 1.0 / (2.0 * ((double)gapDepth + 1.0)));
            float z2 = plot.ToDisplayY(seriesIndex + 1.0 / (2.0 * ((double)gapDepth + 1.0)));
            double origin = plot.AxisRange.Position;
            // previousValue is updated for every in-range point, finite or not. A non-finite point
            // therefore stops the next segment from being drawn, which breaks the line at that
            // gap.
            double previousValue = 0.0;
            int[] pointsArray = null;
            // Spline segments are built only for smoothed lines. pointsArray, when the helper sets
            // it, maps series indexes to spline indexes.
            ChartHelpers.SplineSegment[] splines = smoothedLine ? ChartHelpers.BuildSplineSegmentsFiltered(lineSeries.Values, plot.Scale, lineSeries.Count, out pointsArray) : null;
            int startIndex = ChartHelpers.GetSeriesStartIndex(plot.Scale, lineSeries);
            List<double> categoryValues = usesPointMap ? new List<double>() : null;
            if (usesPointMap)
            {
                ChartHelpers.GetCategoryValues(out categoryValues, lineSeries);
            }

            for (int i = 0; i < count; ++i)
            {
                ActualPoint actualPoint = plot.Scale.UseDateValues ? plot.Scale.Indexes[i] : i;
                if (actualPoint != -1 && actualPoint < lineSeries.Count)
                {
                    double value = lineSeries.Values[actualPoint];
                    if (ChartHelpers.IsFiniteValue(value))
                    {
                        int xIndex = i;
                        if (usesPointMap)
                        {
                            if (categoryValues is not null
                                && categoryValues.Count > actualPoint
                                && !double.IsNaN(categoryValues[actualPoint]))
                            {
                                xIndex = (int)Math.Floor(categoryValues[actualPoint]);
                            }
                            else
                            {
                                xIndex += startIndex;
                            }
                        }

                        // A segment needs a previous slot with a finite value and a visible range.
                        // The visibility test uses xIndex - 1 as the previous X even when the
                        // index map places the previous point elsewhere.
                        if (i > 0 && ChartHelpers.IsFiniteValue(previousValue) && plot.IsRangeVisible(xIndex - 1, previousValue, seriesIndex, xIndex, value, seriesIndex))
                        {
                            // With the index map the segment starts at the previous point's real X
                            // position. Otherwise it starts one unit to the left of the current
                            // point.
                            float x1 = usesPointMap ? plot.ToDisplayX(previousX) : plot.ToDisplayX(xIndex - 1);
                            float y1 = plot.ToPixels(previousValue);
                            float x2 = plot.ToDisplayX(xIndex);
                            float y2 = plot.ToPixels(value);
                            if (smoothedLine)
                            {
                                // A smoothed segment holds eight straight sub-curves. Seven
                                // intermediate points come from the spline, and the eighth piece
                                // ends exactly on the current point.
                                layout.Segments[i] = new LineSegment2(8, actualPoint);
                                for (int step = 0; step < 7; ++step)
                                {
                                    // The spline index is looked up through pointsArray when it is
                                    // present, so skipped values do not shift which spline piece
                                    // is evaluated.
                                    int splineIndex = pointsArray != null ? pointsArray[actualPoint] : actualPoint;
                                    // Intermediate X values are spaced evenly at steps of 1/8. For
                                    // example, step 0 lies 1/8 of the way from the previous X to
                                    // the current one.
                                    float x3 = usesPointMap ? plot.ToDisplayX(previousX + (step + 1) * (xIndex - (double)previousX) / 8.0) : plot.ToDisplayX(xIndex - 1 + (step + 1) / 8.0);
                                    // The spline piece ending at this point is evaluated at the
                                    // matching fraction, from splineIndex - 1 + 1/8 up to
                                    // splineIndex - 1 + 7/8.
                                    float y3 = plot.ToPixels(splines[splineIndex - 1].Evaluate(splineIndex - 1 + (step + 1) / 8.0));
                                    // A sub-curve with any non-finite end is left null, and the
                                    // drawing pass skips it. The start still moves on, so the next
                                    // piece begins from the skipped point.
                                    if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x3) && ChartHelpers.IsFiniteValue(y3))
                                        layout.Segments[i].Curves[step] = new BezierCurve(x1, y1, z1, x3, y3, z2);
                                    x1 = x3;
                                    y1 = y3;
                                }
                                if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
                                    layout.Segments[i].Curves[7] = new BezierCurve(x1, y1, z1, x2, y2, z2);
                            }
                            else
                            {
                                // An unsmoothed segment is one straight piece from the previous
                                // point to the current one.
                                layout.Segments[i] = new LineSegment2(1, actualPoint);
                                layout.Segments[i].Curves[0] = new BezierCurve(x1, y1, z1, x2, y2, z2);
                            }
                        }
                        if (plot.IsPointVisible(xIndex, value, seriesIndex))
                        {
                            // Line markers are sized from ResolveLinePointMarker, which is the
                            // same resolver DrawLines uses when it draws them.
                            float markerSize = ChartHelpers.GetMarkerSize(this.styles.ResolveLinePointMarker(lineSeries, seriesIndex, actualPoint, true, multipleSeries));
                            float x1 = plot.ToDisplayX(xIndex) - markerSize / 2f;
                            float y1 = plot.ToPixels(value) - markerSize / 2f;
                            float x2 = plot.ToDisplayX(xIndex) + markerSize / 2f;
                            float y2 = plot.ToPixels(value) + markerSize / 2f;
                            layout.Markers[i] = new Arrow2(x1, y1, z1, x2, y2, z2, actualPoint);
                            if (lineSeries.LabelVisible)
                            {
                                bool isCustomText;
                                string text = ChartHelpers.GetPlotPointText(yPlotArea, lineSeries, actualPoint, out isCustomText);
                                if (text.Length > 0)
                                {
                                    Font font = this.styles.ResolveSeriesLabelFont(lineSeries, seriesIndex, actualPoint);
                                    if (this.scaleFactor != 1f)
                                    {
                                        font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
                                    }
                                    if (yPlotArea.Vertical)
                                        layout.Labels[i] = new PieLabelRight(base.TitleBounds.Size, x1, y1, z1, x2, y2, z2, text, font, lineSeries.LabelTextDirection, lineSeries.LabelRotationAngle, i).GetBounds();
                                    else
                                        layout.Labels[i] = new PieLabelRight(base.TitleBounds.Size, y1, x1, z1, y2, x2, z2, text, font, lineSeries.LabelTextDirection, lineSeries.LabelRotationAngle, i).GetBounds();
                                    if (this.scaleFactor != 1f)
                                        font.Dispose();
                                }
                            }
                        }
                        // Drop lines run from the axis origin to the value at the deeper edge of
                        // the depth band, the same rule used for point series.
                        if (lineSeries.DropLinesVisible && plot.IsRangeVisible(xIndex, origin, seriesIndex, xIndex, value, seriesIndex))
                        {
                            float x = plot.ToDisplayX(xIndex);
                            float y = plot.ToPixels(value);
                            float z = Math.Max(z1, z2);
                            float baseY = plot.ToPixels(origin);
                            layout.DropLines[i] = new DropLine(x, y, z, baseY);
                        }
                        // previousX moves only after a finite point, so the next segment starts
                        // from the last point that was actually placed.
                        previousX = xIndex;
                    }
                    previousValue = value;
                }
            }
            return layout;
        }

        /// <summary>
        /// Draws a line series as a 3D ribbon of filled edges, then its markers, then its drop
        /// lines, each pass reading the same freshly computed line layout.
        /// </summary>
        private void DrawLines(PlotContext2 plot, YPlotArea yPlotArea, LineSeries lineSeries, int seriesIndex)
        {
            LineLayout layout = this.ComputeLineLayout(plot, yPlotArea, lineSeries, seriesIndex);
            // The layout's bounding rectangle is passed to every fill call as a shared reference
            // area for the ribbon.
            RectangleF baseRect = layout.GetBounds(yPlotArea.Vertical);
            float depth = 3f / 4f;
            // The ribbon pass uses axis bounds with a depth offset of 0.375, half of the 0.75
            // depth, instead of the default bounds used for drop lines.
            this.SetAxisBounds(plot, 0.0f, depth / 2f, 0.0f);
            int count = layout.Count;
            bool multipleSeries = yPlotArea.Series.Count > 1 && !yPlotArea.VaryColorMultiSeries;
            // Slot 0 never gets a segment because a segment needs a previous point, so the loop
            // starts at 1.
            for (int i = 1; i < count; ++i)
            {
                LineSegment2 segment = layout.Segments[i];
                if (segment != null)
                {
                    int pointIndex = segment.PointIndex;
                    Line border = this.styles.ResolveLineBorderDefault(lineSeries, seriesIndex, pointIndex, true);
                    Fill fill = this.styles.ResolveLineFill(lineSeries, seriesIndex, pointIndex, multipleSeries);
                    for (int curveIndex = 0; curveIndex < segment.Curves.Length; ++curveIndex)
                    {
                        BezierCurve curve = segment.Curves[curveIndex];
                        if (curve != null)
                        {
                            float x1 = curve.X1;
                            float y1 = curve.Y1;
                            float z1 = curve.Z1;
                            float x2 = curve.X2;
                            float y2 = curve.Y2;
                            float z2 = curve.Z2;
                            // These flags mark the segment ending at point 1 and the segment
                            // ending at the last series point. Every sub-curve of those segments
                            // receives them.
                            bool firstPortion = pointIndex == 1;
                            bool lastPortion = pointIndex == lineSeries.Count - 1;
                            // In pick mode only segments whose resolved fill is not NoFill are
                            // drawn in a pick colour. Unfilled segments are not drawn at all in
                            // that mode and cannot be hit.
                            if (this.pickMode && !(fill is NoFill))
                            {
                                ++this.pickCounter;
                                System.Drawing.Color color = GetPickColor(this.pickCounter);
                                ulong savedBits = this.pickIdBits;
                                // Line segments use the single-series layout: series index in bits
                                // 40 and up, point index in bits 20 and up.
                                this.pickIdBits |= PickIdFlag | (ulong)((long)seriesIndex << 40) | (ulong)((long)pointIndex << 20);
                                this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                                this.pickIdBits = savedBits;
                                if (yPlotArea.Vertical)
                                    ChartRenderer2.DrawFilledBarEdges(x1, y1, z1, x2, y2, z2, firstPortion, lastPortion, new SolidFill(color), baseRect);
                                else
                                    ChartRenderer2.DrawFilledDepthEdges(y1, x1, z1, y2, x2, z2, firstPortion, lastPortion, new SolidFill(color), baseRect);
                            }
                            else if (!this.pickMode && yPlotArea.Vertical)
                            {
                                // Outside pick mode the filled faces are drawn first and the
                                // border edges second. Horizontal plots swap x and y, as
                                // elsewhere.
                                ChartRenderer2.DrawFilledBarEdges(x1, y1, z1, x2, y2, z2, firstPortion, lastPortion, fill, baseRect);
                                ChartRenderer2.DrawBarEdges(x1, y1, z1, x2, y2, z2, firstPortion, lastPortion, border);
                            }
                            else if (!this.pickMode)
                            {
                                ChartRenderer2.DrawFilledDepthEdges(y1, x1, z1, y2, x2, z2, firstPortion, lastPortion, fill, baseRect);
                                ChartRenderer2.DrawDepthEdges(y1, x1, z1, y2, x2, z2, firstPortion, lastPortion, border);
                            }
                        }
                    }
                }
            }
            // The ribbon viewport is reset before the markers, which are drawn without any bounds
            // call of their own.
            this.ResetViewport();
            for (int index = 0; index < count; ++index)
            {
                Arrow2 markerBox = layout.Markers[index];
                if (markerBox != null)
                {
                    float x1 = markerBox.X1;
                    float y1 = markerBox.Y1;
                    float z1 = markerBox.Z1;
                    float x2 = markerBox.X2;
                    float y2 = markerBox.Y2;
                    float z2 = markerBox.Z2;
                    int pointIndex = markerBox.PointIndex;
                    Line border = this.styles.ResolveLinePointBorder(lineSeries, seriesIndex, pointIndex, multipleSeries);
                    Fill fill = this.styles.ResolveLinePointFill(lineSeries, seriesIndex, pointIndex, multipleSeries);
                    Marker marker = this.styles.ResolveLinePointMarker(lineSeries, seriesIndex, pointIndex, true, multipleSeries);
                    // Markers are pickable on their own, each with its own counter and map entry,
                    // separate from the segments they sit on.
                    if (this.pickMode)
                    {
                        ++this.pickCounter;
                        System.Drawing.Color color = GetPickColor(this.pickCounter);
                        ulong savedBits = this.pickIdBits;
                        this.pickIdBits |= PickIdFlag | (ulong)((long)seriesIndex << 40) | (ulong)((long)pointIndex << 20);
                        this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                        this.pickIdBits = savedBits;
                        if (yPlotArea.Vertical)
                        {
                            ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, new SolidFill(color));
                            ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, new SolidLine(color));
                        }
                        else
                        {
                            ChartRenderer2.FillMarker(y1, x1, z1, y2, x2, z2, marker, new SolidFill(color));
                            ChartRenderer2.DrawBuiltinMarker(y1, x1, z1, y2, x2, z2, marker, new SolidLine(color));
                        }
                    }
                    else if (yPlotArea.Vertical)
                    {
                        ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, fill);
                        ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, border);
                    }
                    else
                    {
                        ChartRenderer2.FillMarker(y1, x1, z1, y2, x2, z2, marker, fill);
                        ChartRenderer2.DrawBuiltinMarker(y1, x1, z1, y2, x2, z2, marker, border);
                    }
                }
            }
            // Drop lines are drawn last and only outside pick mode, inside their own
            // SetDefaultBounds and ResetViewport pair.
            if (lineSeries.DropLinesVisible && !this.pickMode)
            {
                Line dropLineStyle = this.styles.ResolveLineDropLine(lineSeries);
                this.SetDefaultBounds(plot);
                for (int index = 0; index < count; ++index)
                {
                    DropLine dropLine = layout.DropLines[index];
                    if (dropLine != null)
                    {
                        float x = dropLine.X;
                        float y = dropLine.Y;
                        float z = dropLine.Z;
                        float baseY = dropLine.BaseY;
                        if (yPlotArea.Vertical)
                            ChartRenderer2.DrawLine3D(x, baseY, z, x, y, z, dropLineStyle);
                        else
                            ChartRenderer2.DrawLine3D(baseY, x, z, y, x, z, dropLineStyle);
                    }
                }
                this.ResetViewport();
            }
        }

        /// <summary>
        /// Draws the labels of a line series in pixel space from a recomputed line layout, with the
        /// same projection, blend and matrix restore steps as the other label passes.
        /// </summary>
        private void DrawLineLabels(PlotContext2 plot, YPlotArea yPlotArea, LineSeries lineSeries, int seriesIndex)
        {
            // The whole line layout, including spline evaluation for smoothed lines, is rebuilt
            // only so the label rectangles can be read.
            LineLayout layout = this.ComputeLineLayout(plot, yPlotArea, lineSeries, seriesIndex);
            OpenGlNative.glMatrixMode(5889U);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0.0, (double)plot.Bounds.Width, 0.0, (double)plot.Bounds.Height, -100.0, 100.0);
            OpenGlNative.glMatrixMode(5888U);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glBlendFunc(770U, 771U);
            OpenGlNative.glEnable(3042U);
            OpenGlNative.glDisable(2929U);
            OpenGlNative.glDisable(2896U);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
            labelRenderer.FontScale = this.scaleFactor;
            for (int i = 0; i < layout.Count; ++i)
            {
                PaddedTextElement label = layout.Labels[i];
                if (label != null)
                {
                    // Slot i is converted back to the series point index when date values are
                    // used, so the text matches the point the label was measured for.
                    ActualPoint pointIndex = plot.Scale.UseDateValues ? plot.Scale.Indexes[i] : i;
                    bool isCustomText;
                    string text = ChartHelpers.GetPlotPointText(yPlotArea, lineSeries, pointIndex, out isCustomText);
                    labelRenderer.DrawBoxLabel(label, text, this.styles, lineSeries, seriesIndex, pointIndex, this.pickMode, isCustomText);
                }
            }
            OpenGlNative.glMatrixMode(5889U);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(5888U);
            OpenGlNative.glPopMatrix();
        }
    }
}
