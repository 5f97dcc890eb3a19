namespace FarPoint.Win.Chart
{
    using FarPoint.Win;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public partial class Chart3DRenderer : ChartRenderer
    {
        /// <summary>
        /// Measures one label per category mark around a radar plot and returns the label
        /// rectangles and their shared depth; it draws nothing. A hidden ruler yields null and 0. A
        /// visible ruler on a plot area with no series yields an empty list and 0. The loop bound
        /// is fixed at one, so only the first series supplies label text and renderer context.
        /// </summary>
        private void BuildRadarIndexRulers(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarIndexAxis axis, out List<RectangleF> labelBounds, out float labelZ)
        {
            if (axis.RulerVisible)
            {
                labelBounds = new List<RectangleF>();
                labelZ = 0f;
                if (plotArea.Series.Count > 0)
                {
                    for (int i = 0, count = 1; i < count; i++)
                    {
                        RadarSeries series = (RadarSeries)plotArea.Series[i];
                        RadarIndexAxisRenderer renderer = new RadarIndexAxisRenderer(axis, mapper, this.styles, plotArea, series, this.pickMode);
                        // FontScale is changed only when the scale differs from 1; otherwise the
                        // renderer keeps the value it was constructed with.
                        if (this.scaleFactor != 1f)
                        {
                            ((LabelTextRenderer)renderer).FontScale = this.scaleFactor;
                        }
                        renderer.CaptureAxisStyle();
                        // When facing is true, the sign of the sine term in alignX is reversed,
                        // which mirrors the side of each label that touches its anchor point.
                        bool facing = ChartRenderer2.IsRadarPlotAreaFacing(plotArea);
                        // Only labelZ is kept from GetMetrics; x, y, alignX and alignY are all
                        // overwritten for every category mark below.
                        renderer.GetMetrics(out float x, out float y, out labelZ, out float alignX, out float alignY);
                        float radius = mapper.Radius;
                        // The ruler and label offsets are pixel amounts, so dividing by the radius
                        // turns them into a fraction of it. Example: radius 100, RulerOffset 4,
                        // LabelOffset 6 and scale 1 give 0.1, so labels sit at 1.1 times the
                        // radius, 10 pixels beyond the rim.
                        float offset = this.scaleFactor * (axis.RulerOffset + axis.LabelOffset) / radius;
                        int index = 0;
                        int markCount = mapper.CategoryMarks.Count;
                        while (index < markCount)
                        {
                            double value = mapper.CategoryMarks[index];
                            // The angle is passed straight to Math.Sin and Math.Cos, so it is
                            // treated as radians.
                            double angle = mapper.CategoryToAngle(value);
                            float sin = (float)Math.Sin(angle);
                            float cos = (float)Math.Cos(angle);
                            x = mapper.PolarToX(value, 1.0 + offset, true, false);
                            y = mapper.PolarToY(value, 1.0 + offset, true, false);
                            string text = ChartHelpers.GetRadarIndexLabel(axis, value, series);
                            // Alignment runs from 0 to 1 and follows the angle. At angle 0, sin 0
                            // and cos 1 give alignX 0.5 and alignY 1. At π/2, sin 1 gives alignX
                            // 1, or 0 when facing, and cos 0 gives alignY 0.5.
                            alignX = 0.5f + (facing ? -1f : 1f) * sin / 2f;
                            alignY = 0.5f + (cos / 2f);
                            // This first measurement fixes the rectangle's position from the
                            // anchor and alignment; its size is replaced below.
                            RectangleF bounds = renderer.MeasureText(x, y, labelZ, text, alignX, alignY, -1);
                            // A scaled copy of the 3D renderer's font is created for the second
                            // measurement and disposed straight after it.
                            Font font = ChartDrawingHelpers.ScaleFont(renderer.Renderer3D, this.scaleFactor);
                            // The text is measured against an unbounded box so it is never
                            // wrapped; the returned size becomes the size of the stored rectangle.
                            SizeF size = renderer.MeasureText(text, font, new RectangleF(bounds.X, bounds.Y, float.MaxValue, float.MaxValue), renderer.LabelTextDirection, renderer.LabelRotationAngle, out SizeF measuredSize, out PointF[] points);
                            font.Dispose();
                            bounds.Size = size;
                            labelBounds.Add(bounds);
                            index++;
                        }
                    }
                    return;
                }
            }
            else
            {
                labelBounds = null;
                labelZ = 0f;
            }
        }

        /// <summary>
        /// Polar counterpart of BuildRadarIndexRulers: it measures one label per angle label value,
        /// with no series lookup, and returns rectangles and depth. A hidden ruler yields null and
        /// 0. The single-pass loop runs the body exactly once.
        /// </summary>
        private void BuildPolarAngleRulers(PolarCoordinates3D coordinates, PolarPlotArea plotArea, PolarAngleAxis axis, out List<RectangleF> labelBounds, out float labelZ)
        {
            if (axis.RulerVisible)
            {
                labelBounds = new List<RectangleF>();
                labelZ = 0f;
                for (int i = 0, count = 1; i < count; i++)
                {
                    PolarAngleAxisRenderer renderer = new PolarAngleAxisRenderer(axis, coordinates, this.styles, plotArea, this.pickMode);
                    if (this.scaleFactor != 1f)
                    {
                        ((LabelTextRenderer)renderer).FontScale = this.scaleFactor;
                    }
                    renderer.CaptureAxisStyle();
                    bool facing = ChartRenderer2.IsPlotAreaFacing(plotArea);
                    // As in the radar version, only labelZ from GetMetrics survives; the other
                    // outputs are recomputed per label.
                    renderer.GetMetrics(out float x, out float y, out labelZ, out float alignX, out float alignY);
                    float radius = coordinates.Radius;
                    int index = 0;
                    int valueCount = coordinates.AngleLabelValues.Count;
                    while (index < valueCount)
                    {
                        double value = coordinates.AngleLabelValues[index];
                        // Converts the degree value to radians: 90 degrees gives 90 × 2π / 360 =
                        // π/2.
                        double angle = (coordinates.AngleToDegrees(value) * 2.0) * Math.PI / 360.0;
                        float sin = (float)Math.Sin(angle);
                        float cos = (float)Math.Cos(angle);
                        // Uses the same radial factor as the radar labels, 1 + scale ×
                        // (RulerOffset + LabelOffset) / radius, computed inline for both x and y.
                        x = coordinates.PointToX(value, 1.0 + (this.scaleFactor * (axis.RulerOffset + axis.LabelOffset) / radius), true, false);
                        y = coordinates.PointToY(value, 1.0 + (this.scaleFactor * (axis.RulerOffset + axis.LabelOffset) / radius), true, false);
                        string text = ChartHelpers.GetPolarAngleLabel(axis, value);
                        // Unlike the radar version, cos drives the horizontal alignment and sin
                        // the vertical one. At 0 degrees, cos 1 gives alignX 1 (0 when facing) and
                        // sin 0 gives alignY 0.5.
                        alignX = 0.5f + (facing ? -1f : 1f) * cos / 2f;
                        alignY = 0.5f + (sin / 2f);
                        RectangleF bounds = renderer.MeasureText(x, y, labelZ, text, alignX, alignY, -1);
                        Font font = ChartDrawingHelpers.ScaleFont(renderer.Renderer3D, this.scaleFactor);
                        // As above, the size measured with the scaled font and an unbounded box
                        // replaces the size from the positioned measurement.
                        SizeF size = renderer.MeasureText(text, font, new RectangleF(bounds.X, bounds.Y, float.MaxValue, float.MaxValue), renderer.LabelTextDirection, renderer.LabelRotationAngle, out SizeF measuredSize, out PointF[] points);
                        font.Dispose();
                        bounds.Size = size;
                        labelBounds.Add(bounds);
                        index++;
                    }
                }
                return;
            }
            labelBounds = null;
            labelZ = 0f;
        }

        /// <summary>
        /// Returns the value ruler line without drawing it. start and end are the pixel positions
        /// of axis fractions 0 and 1, rulerPosition is where the line sits across that span, and z
        /// is its depth. All four outputs are 0 when the ruler is hidden.
        /// </summary>
        private void BuildValueAxisRulers(IChartDataModel model, IWallSet walls, ValueAxis axis, out float rulerPosition, out float start, out float end, out float z)
        {
            if (axis.RulerVisible)
            {
                start = model.ToPixels(0.0, false);
                end = model.ToPixels(1.0, false);
                // The side-wall layout supplies a normalized position and depth, pixel offsets for
                // each, and a direction multiplier that sets which way RulerOffset moves the
                // ruler.
                AxisLayoutHelper.GetSideWallLayout(walls, model, axis, out double position, out float direction, out float offset, out double depth, out float depthOffset);
                // Example: display x 200, wall offset 6, direction -1, scale 2 and RulerOffset 3
                // give 200 + 6 − 6 = 200.
                rulerPosition = (model.ToDisplayX(position, false) + offset) + ((this.scaleFactor * direction) * axis.RulerOffset);
                z = model.ToDisplayY(depth, false) + depthOffset;
            }
            else
            {
                rulerPosition = start = end = z = 0f;
            }
        }

        /// <summary>
        /// The radar value ruler runs along the spoke for category value 0, from radius 0 (start)
        /// to radius 1 (end). x moves by the scaled RulerOffset, toward smaller x when facing and
        /// larger x otherwise. z is depth 0 when facing and depth 1 otherwise. All outputs are 0
        /// when the ruler is hidden.
        /// </summary>
        private void BuildRadarValueRulers(RadarCoordinateMapper3D mapper, PlotArea plotArea, RadarValueAxis axis, out float rulerX, out float start, out float end, out float z)
        {
            if (axis.RulerVisible)
            {
                bool facing = ChartRenderer2.IsPlotAreaFacing(plotArea);
                float offset = this.scaleFactor * axis.RulerOffset;
                rulerX = mapper.PolarToX(0.0, 0.0, false, false) + ((facing ? -1f : 1f) * offset);
                start = mapper.PolarToY(0.0, 0.0, false, false);
                end = mapper.PolarToY(0.0, 1.0, false, false);
                z = mapper.DepthToDevice(facing ? 0.0 : 1.0, false);
            }
            else
            {
                rulerX = start = end = z = 0f;
            }
        }

        /// <summary>
        /// Polar counterpart of BuildRadarValueRulers. It passes 0.25 as the first argument of
        /// PointToX/PointToY, runs from radial fraction 0 to 1, and takes z from
        /// ValueToHeightPixels at 0 or 1 depending on facing.
        /// </summary>
        private void BuildPolarRadiusRulers(PolarCoordinates3D coordinates, PlotArea plotArea, PolarRadiusAxis axis, out float rulerX, out float start, out float end, out float z)
        {
            if (axis.RulerVisible)
            {
                bool facing = ChartRenderer2.IsPlotAreaFacing(plotArea);
                float offset = this.scaleFactor * axis.RulerOffset;
                rulerX = coordinates.PointToX(0.25, 0.0, false, false) + ((facing ? -1f : 1f) * offset);
                start = coordinates.PointToY(0.25, 0.0, false, false);
                end = coordinates.PointToY(0.25, 1.0, false, false);
                z = coordinates.ValueToHeightPixels(facing ? 0.0 : 1.0, false);
            }
            else
            {
                rulerX = start = end = z = 0f;
            }
        }

        /// <summary>
        /// Draws the value axis ruler, then its minor and major ticks, all at one depth z. The
        /// position arithmetic matches BuildValueAxisRulers but reads from the PlotContext2 and the
        /// plot area, and the line style comes from ResolveValueAxisRulerLine.
        /// </summary>
        private void DrawValueAxisTicks(PlotContext2 context, YPlotArea plotArea, ValueAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = this.styles.ResolveValueAxisRulerLine(axis);
                AxisLayoutHelper.GetSideWallLayout(plotArea, context, axis, out double position, out float direction, out float offset, out double depth, out float depthOffset);
                float start = context.ToPixels(0.0, false);
                float end = context.ToPixels(1.0, false);
                float rulerPosition = (context.ToDisplayX(position, false) + offset) + ((this.scaleFactor * direction) * axis.RulerOffset);
                float z = context.ToDisplayY(depth, false) + depthOffset;
                // In a vertical plot area the ruler runs along y at a fixed x. Otherwise the
                // arguments are swapped so it runs along x at a fixed y.
                if (plotArea.Vertical)
                {
                    ChartRenderer2.DrawLine3D(rulerPosition, start, z, rulerPosition, end, z, line);
                }
                else
                {
                    ChartRenderer2.DrawLine3D(start, rulerPosition, z, end, rulerPosition, z, line);
                }
                if (axis.MinorTickVisible)
                {
                    // Ticks start on the ruler and extend by direction × scaled length. Example:
                    // direction -1, MinorTickLength 4 and scale 2 end the tick 8 pixels on the
                    // negative side of rulerPosition.
                    float tickLength = this.scaleFactor * axis.MinorTickLength;
                    float tickStart = rulerPosition;
                    float tickEnd = rulerPosition + (direction * tickLength);
                    // Each minor value is converted with ToPixels to a position along the ruler,
                    // and the tick is drawn across the ruler at that position.
                    foreach (double value in context.YMinorValues)
                    {
                        float tickPosition = context.ToPixels(value);
                        if (plotArea.Vertical)
                        {
                            ChartRenderer2.DrawLine3D(tickStart, tickPosition, z, tickEnd, tickPosition, z, line);
                        }
                        else
                        {
                            ChartRenderer2.DrawLine3D(tickPosition, tickStart, z, tickPosition, tickEnd, z, line);
                        }
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float tickLength = this.scaleFactor * axis.MajorTickLength;
                    // Major ticks use context.Maximums as their values. The tick ends are
                    // recomputed for each value but do not change between values.
                    foreach (double value in context.Maximums)
                    {
                        float tickPosition = context.ToPixels(value);
                        float tickStart = rulerPosition;
                        float tickEnd = rulerPosition + (direction * tickLength);
                        if (plotArea.Vertical)
                        {
                            ChartRenderer2.DrawLine3D(tickStart, tickPosition, z, tickEnd, tickPosition, z, line);
                        }
                        else
                        {
                            ChartRenderer2.DrawLine3D(tickPosition, tickStart, z, tickPosition, tickEnd, z, line);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the index axis ruler as a line through depth, from zStart to zEnd at a fixed
        /// (rulerX, rulerY), then short ticks at each minor and major value's depth. Position, span
        /// and outward direction all come from ComputeIndexAxisRulerBounds.
        /// </summary>
        private void DrawIndexAxisTicks(PlotContext2 context, YPlotArea plotArea, IndexAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = this.styles.ResolveIndexAxisRulerLine(axis);
                // Exactly one of directionX and directionY is nonzero, so each tick extends along
                // x or along y only.
                this.ComputeIndexAxisRulerBounds(context, plotArea, axis, out float directionX, out float directionY, out float zStart, out float zEnd, out float rulerX, out float rulerY);
                bool vertical = plotArea.Vertical;
                if (vertical)
                {
                    ChartRenderer2.DrawLine3D(rulerX, rulerY, zStart, rulerX, rulerY, zEnd, line);
                }
                else
                {
                    // In a horizontal plot area the x and y arguments are swapped, as they are for
                    // every draw call in this method.
                    ChartRenderer2.DrawLine3D(rulerY, rulerX, zStart, rulerY, rulerX, zEnd, line);
                }
                if (axis.MinorTickVisible)
                {
                    float tickLength = this.scaleFactor * axis.MinorTickLength;
                    float x1 = rulerX;
                    // Tick end points do not depend on the tick value, so they are computed once
                    // before the loop.
                    float x2 = rulerX + (directionX * tickLength);
                    float y1 = rulerY;
                    float y2 = rulerY + (directionY * tickLength);
                    foreach (double value in context.XMinorValues)
                    {
                        // The tick depth comes from ToDisplayY, the same mapping that produced
                        // zStart and zEnd.
                        float z = context.ToDisplayY(value);
                        if (vertical)
                        {
                            ChartRenderer2.DrawLine3D(x1, y1, z, x2, y2, z, line);
                        }
                        else
                        {
                            ChartRenderer2.DrawLine3D(y1, x1, z, y2, x2, z, line);
                        }
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float tickLength = this.scaleFactor * axis.MajorTickLength;
                    float x1 = rulerX;
                    float x2 = rulerX + (directionX * tickLength);
                    float y1 = rulerY;
                    float y2 = rulerY + (directionY * tickLength);
                    // Major ticks use context.Minimums as their values.
                    foreach (double value in context.Minimums)
                    {
                        float z = context.ToDisplayY(value);
                        if (vertical)
                        {
                            ChartRenderer2.DrawLine3D(x1, y1, z, x2, y2, z, line);
                        }
                        else
                        {
                            ChartRenderer2.DrawLine3D(y1, x1, z, y2, x2, z, line);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes where the index ruler sits in the x/y plane, its outward direction, and the
        /// depth range it spans. Orientation and near/far location select a normalized corner, 0 or
        /// 1 on each axis, and each coordinate flips when the side or bottom wall rotation test is
        /// true. The width of a visible wall then pushes the ruler outward, and the scaled
        /// RulerOffset moves it further along the direction.
        /// </summary>
        private void ComputeIndexAxisRulerBounds(PlotContext2 context, YPlotArea plotArea, IndexAxis axis, out float directionX, out float directionY, out float zStart, out float zEnd, out float rulerX, out float rulerY)
        {
            Wall sideWall = plotArea.SideWall;
            Wall bottomWall = plotArea.BottomWall;
            bool vertical = plotArea.Vertical;
            bool sideFlipped = ChartRenderer2.IsYAxisRotationValid(plotArea);
            bool bottomFlipped = ChartRenderer2.IsYRotationValid(plotArea);
            bool near = axis.Location == AxisLocation.Near;
            // Example: vertical, near, no flips. Here !vertical ^ near is true, so xPosition is 0,
            // yPosition is 1, directionX is 0 and directionY is -1.
            double xPosition = (!vertical ^ near) ? (sideFlipped ? 1f : 0f) : (sideFlipped ? 0f : 1f);
            double yPosition = (!vertical ^ near) ? (bottomFlipped ? 0f : 1f) : (bottomFlipped ? 1f : 0f);
            directionX = vertical ? 0f : (near ? -1f : 1f);
            directionY = vertical ? (near ? -1f : 1f) : 0f;
            // Wall widths count only for visible walls. In the example, xOffset is 0 and yOffset
            // is −BottomWall.Width.
            float xOffset = vertical ? (near ? 0f : (sideWall.Visible ? ((sideFlipped ? -1f : 1f) * sideWall.Width) : 0f)) : (near ? (sideWall.Visible ? -sideWall.Width : 0f) : 0f);
            float yOffset = vertical ? (near ? (bottomWall.Visible ? -bottomWall.Width : 0f) : 0f) : (near ? 0f : (bottomWall.Visible ? ((bottomFlipped ? -1f : 1f) * bottomWall.Width) : 0f));
            // The ruler spans the whole depth axis, from fraction 0 to fraction 1.
            zStart = context.ToDisplayY(0.0, false);
            zEnd = context.ToDisplayY(1.0, false);
            // RulerOffset affects only the coordinate whose direction is nonzero. In the example,
            // rulerY = ToPixels(1) − BottomWall.Width − scale × RulerOffset, and rulerX is the
            // display x of 0.
            rulerX = (context.ToDisplayX(xPosition, false) + xOffset) + ((this.scaleFactor * directionX) * axis.RulerOffset);
            rulerY = (context.ToPixels(yPosition, false) + yOffset) + ((this.scaleFactor * directionY) * axis.RulerOffset);
        }

        /// <summary>
        /// Paints the labels and title of the primary index axis with a CategoryAxisRenderer built
        /// from the first series (null when there is none) and SelectionMode2.Multiple. FontScale
        /// is set even when the scale is 1, unlike in the ruler builders. In pick mode the painter
        /// is given this renderer as Renderer3D.
        /// </summary>
        private void RenderPrimaryIndexAxisText(PlotContext2 context, YPlotArea plotArea, IndexAxis axis)
        {
            YSeries series = (plotArea.Series.Count > 0) ? ((YSeries)plotArea.Series[0]) : null;
            AxisPainterBase painter = new CategoryAxisRenderer(axis, context, this.styles, plotArea, series, SelectionMode2.Multiple, this.pickMode);
            ((LabelTextRenderer)painter).FontScale = this.scaleFactor;
            if (this.pickMode)
            {
                ((LabelTextRenderer)painter).Renderer3D = this;
            }
            if (axis.LabelVisible)
            {
                painter.PaintLabels(1f);
            }
            if (axis.TitleVisible)
            {
                painter.PaintRotatedTitle(1f);
            }
        }

        /// <summary>
        /// Value axis counterpart of RenderPrimaryIndexAxisText. It uses ValueAxisPainter with no
        /// series and follows the same scale, pick-mode and visibility steps.
        /// </summary>
        private void RenderValueAxisText(PlotContext2 context, YPlotArea plotArea, ValueAxis axis)
        {
            AxisPainterBase painter = new ValueAxisPainter(axis, context, this.styles, plotArea, this.pickMode);
            ((LabelTextRenderer)painter).FontScale = this.scaleFactor;
            if (this.pickMode)
            {
                ((LabelTextRenderer)painter).Renderer3D = this;
            }
            if (axis.LabelVisible)
            {
                painter.PaintLabels(1f);
            }
            if (axis.TitleVisible)
            {
                painter.PaintRotatedTitle(1f);
            }
        }

        /// <summary>
        /// Secondary index axis variant: a CategoryAxisRenderer with no series and
        /// SelectionMode2.Single, painting labels and then the title, each only when visible.
        /// </summary>
        private void RenderSecondaryIndexAxisText(PlotContext2 context, YPlotArea plotArea, IndexAxis axis)
        {
            AxisPainterBase painter = new CategoryAxisRenderer(axis, context, this.styles, plotArea, SelectionMode2.Single, this.pickMode);
            ((LabelTextRenderer)painter).FontScale = this.scaleFactor;
            if (this.pickMode)
            {
                ((LabelTextRenderer)painter).Renderer3D = this;
            }
            if (axis.LabelVisible)
            {
                painter.PaintLabels(1f);
            }
            if (axis.TitleVisible)
            {
                painter.PaintRotatedTitle(1f);
            }
        }

        /// <summary>
        /// Builds one BarPoint and an optional label rectangle per slot for a single bar series.
        /// The bar render pass and the label pass both call it and read the same slots. A slot
        /// stays null when its index is -1, beyond the series, not finite, or outside the visible
        /// range.
        /// </summary>
        private BarLayout CreateBarLayout(PlotContext2 context, YPlotArea plotArea, BarSeries series, int seriesIndex)
        {
            // When date values are used, slots follow Scale.Indexes, which maps each slot to a
            // data index or -1. Otherwise slot j is data index j.
            bool mapped = context.Scale.UseDateValues;
            int count = mapped ? context.Scale.Indexes.Count : series.Count;
            BarLayout layout = new BarLayout(count);
            BarShape barShape = series.BarShape;
            bool partial = (barShape == BarShape.PartialPyramid) || (barShape == BarShape.PartialCone);
            // With AutoOrigin the bars grow from the axis range position instead of the series'
            // own Origin.
            double origin = series.AutoOrigin ? context.AxisRange.Position : series.Origin;
            // The first pass finds the finite minimum and maximum over all slots; only the
            // partial-shape factor uses them. If no value is finite they keep their sentinels, but
            // then no bar is built either.
            double maxValue = double.MinValue;
            double minValue = double.MaxValue;
            float gapWidth = series.GapWidth;
            float gapDepth = series.GapDepth;
            float originPosition = context.ToPixels(origin);
            // Each series gets its own depth row centred on seriesIndex. GapDepth 1 gives a
            // half-depth of 0.5/2 = 0.25, so seriesIndex 2 spans 1.75 to 2.25.
            float front = context.ToDisplayY(seriesIndex - (0.5 / (gapDepth + 1.0)));
            float back = context.ToDisplayY(seriesIndex + (0.5 / (gapDepth + 1.0)));
            // The start index is added to a mapped slot whose category value is missing or NaN.
            int startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, series);
            for (int i = 0; i < count; i++)
            {
                int dataIndex = context.Scale.UseDateValues ? context.Scale.Indexes[i] : i;
                if ((dataIndex != -1) && (dataIndex < series.Count))
                {
                    double value = series.Values[dataIndex];
                    if (ChartHelpers.IsFiniteValue(value))
                    {
                        maxValue = Math.Max(maxValue, value);
                        minValue = Math.Min(minValue, value);
                    }
                }
            }
            List<double> categoryValues = mapped ? new List<double>() : null;
            if (mapped)
            {
                ChartHelpers.GetCategoryValues(out categoryValues, series);
            }
            for (int j = 0; j < count; j++)
            {
                int dataIndex = context.Scale.UseDateValues ? context.Scale.Indexes[j] : j;
                if ((dataIndex != -1) && (dataIndex < series.Count))
                {
                    double value = series.Values[dataIndex];
                    if (ChartHelpers.IsFiniteValue(value))
                    {
                        int position = j;
                        if (mapped)
                        {
                            if (((categoryValues != null) && (categoryValues.Count > dataIndex)) && !double.IsNaN(categoryValues[dataIndex]))
                            {
                                // A category value is floored to a whole category: 3.7 places the
                                // bar at 3.
                                position = (int)Math.Floor(categoryValues[dataIndex]);
                            }
                            else
                            {
                                position += startIndex;
                            }
                        }
                        if (context.IsRangeVisible(position, origin, seriesIndex, position, value, seriesIndex))
                        {
                            // Bar width follows GapWidth. GapWidth 1 gives position ± 0.25, half a
                            // category. GapWidth 0 gives ± 0.5, the full category.
                            float left = context.ToDisplayX(position - (0.5 / (gapWidth + 1.0)));
                            float right = context.ToDisplayX(position + (0.5 / (gapWidth + 1.0)));
                            float valuePosition = context.ToPixels(value);
                            float startRatio = 1f;
                            // partialFactor is 0 for shapes other than the partial ones, and 1
                            // when the value equals the origin. Positive example: max 10, origin
                            // 0, value 4 gives (10 − 4)/(10 − 0) = 0.6. Negative example: min −8,
                            // value −2 gives (−8 + 2)/(−8) = 0.75. The extreme bar gets 0.
                            float partialFactor = !partial ? 0f : ((origin == value) ? 1f : ((origin < value) ? ((float)((maxValue - value) / (maxValue - origin))) : ((float)((minValue - value) / (minValue - origin)))));
                            // The point is stored at slot j but keeps dataIndex, which the render
                            // pass passes to the style lookups.
                            layout.Points[j] = new BarPoint(left, originPosition, front, right, valuePosition, back, startRatio, partialFactor, dataIndex);
                            // A label needs both the series LabelVisible flag and a visible value
                            // end point; empty text produces no label.
                            if (series.LabelVisible && context.IsPointVisible(position, value, seriesIndex))
                            {
                                string text;
                                bool flag;
                                text = ChartHelpers.GetPlotPointText(plotArea, series, dataIndex, out flag);
                                if (text.Length > 0)
                                {
                                    Font font = this.styles.ResolveSeriesLabelFont(series, seriesIndex, dataIndex);
                                    // The scaled font replaces the resolved one only when the
                                    // scale differs from 1. Only that scaled copy is disposed
                                    // afterwards; the resolved font itself is not disposed here.
                                    if (this.scaleFactor != 1f)
                                    {
                                        font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
                                    }
                                    // Only the rectangle from GetBounds is kept. Horizontal plot
                                    // areas pass the coordinates with x and y swapped and use
                                    // PieLabelSide instead of PieLabelVertical.
                                    if (plotArea.Vertical)
                                    {
                                        layout.Labels[j] = new PieLabelVertical(base.TitleBounds.Size, left, originPosition, front, right, valuePosition, back, text, font, series.LabelTextDirection, series.LabelRotationAngle, j).GetBounds();
                                    }
                                    else
                                    {
                                        layout.Labels[j] = new PieLabelSide(base.TitleBounds.Size, originPosition, left, front, valuePosition, right, back, text, font, series.LabelTextDirection, series.LabelRotationAngle, j).GetBounds();
                                    }
                                    if (this.scaleFactor != 1f)
                                    {
                                        font.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return layout;
        }

        /// <summary>
        /// Draws every non-null bar of one series between SetDefaultBounds and ResetViewport.
        /// Normal mode fills each bar and then outlines it. Horizontal plot areas swap x and y and
        /// use the shaded fill and wireframe variants. Pick mode draws the fill only, in a flat
        /// pick color.
        /// </summary>
        private void RenderBarSeries(PlotContext2 context, YPlotArea plotArea, BarSeries series, int seriesIndex)
        {
            BarLayout layout = this.CreateBarLayout(context, plotArea, series, seriesIndex);
            BarShape barShape = series.BarShape;
            this.SetDefaultBounds(context);
            int count = layout.Count;
            // varyColors is true only when the plot area holds more than one series and
            // VaryColorMultiSeries is false; it is passed to ResolveBarFill.
            bool varyColors = (plotArea.Series.Count > 1) && !plotArea.VaryColorMultiSeries;
            for (int i = 0; i < count; i++)
            {
                BarPoint point = layout.Points[i];
                if (point != null)
                {
                    float x1 = point.X1;
                    float y1 = point.Y1;
                    float z1 = point.Z1;
                    float x2 = point.X2;
                    float y2 = point.Y2;
                    float z2 = point.Z2;
                    float startRatio = point.StartRatio;
                    // EndRatio carries the partial-shape factor computed in CreateBarLayout.
                    float partialFactor = point.EndRatio;
                    int pointIndex = point.PointIndex;
                    Line line = this.styles.ResolveBarBorder(series, seriesIndex, pointIndex);
                    Fill fill = this.styles.ResolveBarFill(series, seriesIndex, pointIndex, varyColors);
                    Bevel bottomBevel = this.styles.ResolveBarBottomBevel(series, seriesIndex, pointIndex);
                    Bevel topBevel = this.styles.ResolveBarTopBevel(series, seriesIndex, pointIndex);
                    if (this.pickMode)
                    {
                        // The counter is advanced before both the color and the map entry, so each
                        // bar gets its own key.
                        this.pickCounter++;
                        Color color = this.GetPickColor(this.pickCounter);
                        ulong savedBits = this.pickIdBits;
                        // The id holds PickIdFlag, the series index at bit 40 and the point index
                        // at bit 20, ORed onto the current pickIdBits. The base is restored right
                        // after the map entry so the next bar starts from the same bits.
                        this.pickIdBits |= ((PickIdFlag | (((ulong)seriesIndex) << 40)) | (((ulong)pointIndex) << 20));
                        this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                        this.pickIdBits = savedBits;
                        if (plotArea.Vertical)
                        {
                            ChartRenderer2.FillBar(x1, y1, z1, x2, y2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, new SolidFill(color));
                        }
                        else
                        {
                            ChartRenderer2.FillBarShaded(y1, x1, z1, y2, x2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, new SolidFill(color));
                        }
                    }
                    else if (plotArea.Vertical)
                    {
                        ChartRenderer2.FillBar(x1, y1, z1, x2, y2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, fill);
                        ChartRenderer2.DrawBarOutline(x1, y1, z1, x2, y2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, line);
                    }
                    else
                    {
                        ChartRenderer2.FillBarShaded(y1, x1, z1, y2, x2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, fill);
                        ChartRenderer2.DrawBarWireframe(y1, x1, z1, y2, x2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, line);
                    }
                }
            }
            // Pairs with the SetDefaultBounds call above.
            this.ResetViewport();
        }

        /// <summary>
        /// Draws bar labels as a 2D overlay. It rebuilds the layout, pushes an orthographic
        /// projection spanning the plot bounds with origin bottom-left and depth −100 to 100, and
        /// pushes an identity matrix for the other matrix mode. It then sets the blend function,
        /// enables one capability, disables two, and draws each stored label rectangle. Both pushes
        /// are matched by the pops at the end.
        /// </summary>
        private void RenderBarLabelsWithGl(PlotContext2 context, YPlotArea plotArea, BarSeries series, int seriesIndex)
        {
            BarLayout layout = this.CreateBarLayout(context, plotArea, series, seriesIndex);
            OpenGlNative.glMatrixMode(0x1701u);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0.0, (double)context.Bounds.Width, 0.0, (double)context.Bounds.Height, -100.0, 100.0);
            OpenGlNative.glMatrixMode(0x1700u);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glBlendFunc(0x302u, 0x303u);
            OpenGlNative.glEnable(0xbe2u);
            OpenGlNative.glDisable(0xb71u);
            OpenGlNative.glDisable(0xb50u);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
            labelRenderer.FontScale = this.scaleFactor;
            for (int i = 0; i < layout.Count; i++)
            {
                PaddedTextElement label = layout.Labels[i];
                if (label != null)
                {
                    // The data index is derived from the slot exactly as in CreateBarLayout, so
                    // the text matches the bar the rectangle was measured for.
                    int dataIndex = context.Scale.UseDateValues ? context.Scale.Indexes[i] : i;
                    bool flag;
                    string text = ChartHelpers.GetPlotPointText(plotArea, series, dataIndex, out flag);
                    // The flag returned by GetPlotPointText is forwarded unchanged to
                    // DrawBoxLabel.
                    labelRenderer.DrawBoxLabel(label, text, this.styles, series, seriesIndex, dataIndex, this.pickMode, flag);
                }
            }
            OpenGlNative.glMatrixMode(0x1701u);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(0x1700u);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Builds a clustered layout with one BarLayout per member series, placing each member's
        /// bar side by side within a category. The minimum and maximum are shared across all
        /// members, so partial factors are measured against the cluster's extremes. All members are
        /// laid out regardless of visibility; only the render and label passes skip hidden ones.
        /// </summary>
        private ClusteredBarLayout CreateClusteredBarLayout(PlotContext2 context, YPlotArea plotArea, ClusteredBarSeries series, int seriesIndex)
        {
            ClusteredBarLayout layout = new ClusteredBarLayout(series.Series.Count);
            bool mapped = context.Scale.UseDateValues;
            int count = mapped ? context.Scale.Indexes.Count : series.Count;
            double origin = series.AutoOrigin ? context.AxisRange.Position : series.Origin;
            double maxValue = double.MinValue;
            double minValue = double.MaxValue;
            float overlap = series.Overlap;
            float gapWidth = series.GapWidth;
            float gapDepth = series.GapDepth;
            float front = context.ToDisplayY(seriesIndex - (0.5 / (gapDepth + 1.0)));
            float back = context.ToDisplayY(seriesIndex + (0.5 / (gapDepth + 1.0)));
            int memberCount = series.Series.Count;
            int i = 0;
            int seriesCount = series.Series.Count;
            while (i < seriesCount)
            {
                BarSeries member = series.Series[i];
                if (!mapped)
                {
                    // Without date mapping, each member is scanned over its own point count; with
                    // mapping, every member uses the slot count.
                    count = member.Count;
                }
                int j = 0;
                int pointCount = count;
                while (j < pointCount)
                {
                    int dataIndex = context.Scale.UseDateValues ? context.Scale.Indexes[j] : j;
                    if ((dataIndex != -1) && (dataIndex < member.Count))
                    {
                        double value = member.Values[dataIndex];
                        if (ChartHelpers.IsFiniteValue(value))
                        {
                            maxValue = Math.Max(maxValue, value);
                            minValue = Math.Min(minValue, value);
                        }
                    }
                    j++;
                }
                i++;
            }
            for (int k = 0; k < series.Series.Count; k++)
            {
                BarSeries member = series.Series[k];
                List<double> categoryValues = mapped ? new List<double>() : null;
                if (mapped)
                {
                    ChartHelpers.GetCategoryValues(out categoryValues, member);
                }
                // Each member layout is sized independently, so members of different lengths get
                // arrays of different sizes.
                BarLayout memberLayout = new BarLayout(mapped ? context.Scale.Indexes.Count : member.Count);
                int startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, member);
                BarShape barShape = member.BarShape;
                bool partial = (barShape == BarShape.PartialPyramid) || (barShape == BarShape.PartialCone);
                layout.Layouts[k] = memberLayout;
                for (int n = 0; n < memberLayout.Count; n++)
                {
                    int dataIndex = context.Scale.UseDateValues ? context.Scale.Indexes[n] : n;
                    if ((dataIndex != -1) && (dataIndex < member.Count))
                    {
                        double value = member.Values[dataIndex];
                        if (ChartHelpers.IsFiniteValue(value))
                        {
                            int position = n;
                            if (mapped)
                            {
                                if (((categoryValues != null) && (categoryValues.Count > dataIndex)) && !double.IsNaN(categoryValues[dataIndex]))
                                {
                                    position = (int)Math.Floor(categoryValues[dataIndex]);
                                }
                                else
                                {
                                    position += startIndex;
                                }
                            }
                            if (context.IsRangeVisible(position, origin, seriesIndex, position, value, seriesIndex))
                            {
                                // With D = gapWidth + memberCount × (1 − overlap) + overlap, each
                                // bar is 1/D of a category wide. Example: gapWidth 1, overlap 0
                                // and two members give D 3. Member 0 spans position − 1/3 to
                                // position, and member 1 spans position to position + 1/3.
                                float left = context.ToDisplayX(position - 0.5 + (0.5 * gapWidth + k * (1.0 - overlap)) / (gapWidth + memberCount * (1.0 - overlap) + overlap));
                                float originPosition = context.ToPixels(origin);
                                float right = context.ToDisplayX(position - 0.5 + (0.5 * gapWidth + k * (1.0 - overlap) + 1.0) / (gapWidth + memberCount * (1.0 - overlap) + overlap));
                                float valuePosition = context.ToPixels(value);
                                float startRatio = 1f;
                                // Here origin <= value selects the positive branch, so a value
                                // equal to the origin also uses (max − value)/(max − origin).
                                float partialFactor = !partial ? 0f : ((origin <= value) ? ((float)((maxValue - value) / (maxValue - origin))) : ((float)((minValue - value) / (minValue - origin))));
                                BarPoint point = new BarPoint(left, originPosition, front, right, valuePosition, back, startRatio, partialFactor, dataIndex);
                                // IsVisible records whether the horizontal span is on screen. The
                                // label pass draws a label only when this is true.
                                point.IsVisible = context.IsSpanVisible(left, right);
                                memberLayout.Points[n] = point;
                                // Unlike the single-series layout, a label here needs only
                                // LabelVisible, and the label font is resolved by member index k.
                                if (member.LabelVisible)
                                {
                                    string text;
                                    bool flag;
                                    text = ChartHelpers.GetPlotPointText(plotArea, member, dataIndex, out flag);
                                    if (text.Length > 0)
                                    {
                                        Font font = this.styles.ResolveSeriesLabelFont(member, k, dataIndex);
                                        if (this.scaleFactor != 1f)
                                        {
                                            font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
                                        }
                                        if (plotArea.Vertical)
                                        {
                                            memberLayout.Labels[n] = new PieLabelVertical(base.TitleBounds.Size, left, originPosition, front, right, valuePosition, back, text, font, member.LabelTextDirection, member.LabelRotationAngle, n).GetBounds();
                                        }
                                        else
                                        {
                                            memberLayout.Labels[n] = new PieLabelSide(base.TitleBounds.Size, originPosition, left, front, valuePosition, right, back, text, font, member.LabelTextDirection, member.LabelRotationAngle, n).GetBounds();
                                        }
                                        if (this.scaleFactor != 1f)
                                        {
                                            font.Dispose();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return layout;
        }

        /// <summary>
        /// Renders every visible member of a cluster from a fresh clustered layout. In pick mode
        /// the cluster's id bits are held for the whole loop and restored at the end.
        /// </summary>
        private void RenderClusteredBarSeries(PlotContext2 context, YPlotArea plotArea, ClusteredBarSeries series, int seriesIndex)
        {
            ClusteredBarLayout layout = this.CreateClusteredBarLayout(context, plotArea, series, seriesIndex);
            ulong savedClusterBits = 0UL;
            if (this.pickMode)
            {
                savedClusterBits = this.pickIdBits;
                // ClusterPickBit and the cluster's seriesIndex at bit 40 stay set while every
                // member is drawn, and are restored after ResetViewport.
                this.pickIdBits |= (ClusterPickBit | (((ulong)seriesIndex) << 40));
            }
            this.SetDefaultBounds(context);
            int i = 0;
            int memberCount = series.Series.Count;
            while (i < memberCount)
            {
                BarSeries member = series.Series[i];
                BarLayout memberLayout = layout.Layouts[i];
                // A hidden member is not drawn, but it still occupies its slot in the cluster
                // width computed by the layout.
                if (GetSeriesVisible(member))
                {
                    int count = memberLayout.Count;
                    // varyColors counts the cluster's member series rather than the plot area's
                    // series.
                    bool varyColors = (series != null) ? (((ICompositeSeries)series).Series.Count > 1) && !plotArea.VaryColorMultiSeries : (plotArea.Series.Count > 1) && !plotArea.VaryColorMultiSeries;
                    int j = 0;
                    while (j < count)
                    {
                        BarPoint point = memberLayout.Points[j];
                        if (point != null)
                        {
                            float x1 = point.X1;
                            float y1 = point.Y1;
                            float z1 = point.Z1;
                            float x2 = point.X2;
                            float y2 = point.Y2;
                            float z2 = point.Z2;
                            float startRatio = point.StartRatio;
                            float partialFactor = point.EndRatio;
                            int pointIndex = point.PointIndex;
                            // Style lookups use the member index i, not the cluster's seriesIndex.
                            Line line = this.styles.ResolveBarBorder(member, i, pointIndex);
                            Fill fill = this.styles.ResolveBarFill(member, i, pointIndex, varyColors);
                            Bevel bottomBevel = this.styles.ResolveBarBottomBevel(member, i, pointIndex);
                            Bevel topBevel = this.styles.ResolveBarTopBevel(member, i, pointIndex);
                            BarShape barShape = member.BarShape;
                            if (this.pickMode)
                            {
                                this.pickCounter++;
                                ulong savedBits = this.pickIdBits;
                                // Each bar adds PickIdFlag, the member index at bit 20 and
                                // pointIndex in the low bits on top of the cluster bits. The bits
                                // are restored after the map entry.
                                this.pickIdBits |= (PickIdFlag | (((ulong)i) << 20));
                                this.pickIdBits |= (uint)pointIndex;
                                this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
                                Color color = this.GetPickColor(this.pickCounter);
                                this.pickIdBits = savedBits;
                                if (plotArea.Vertical)
                                {
                                    ChartRenderer2.FillBar(x1, y1, z1, x2, y2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, new SolidFill(color));
                                }
                                else
                                {
                                    ChartRenderer2.FillBarShaded(y1, x1, z1, y2, x2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, new SolidFill(color));
                                }
                            }
                            else if (plotArea.Vertical)
                            {
                                ChartRenderer2.FillBar(x1, y1, z1, x2, y2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, fill);
                                ChartRenderer2.DrawBarOutline(x1, y1, z1, x2, y2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, line);
                            }
                            else
                            {
                                ChartRenderer2.FillBarShaded(y1, x1, z1, y2, x2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, fill);
                                ChartRenderer2.DrawBarWireframe(y1, x1, z1, y2, x2, z2, startRatio, partialFactor, barShape, bottomBevel, topBevel, line);
                            }
                        }
                        j++;
                    }
                }
                i++;
            }
            this.ResetViewport();
            if (this.pickMode)
            {
                this.pickIdBits = savedClusterBits;
            }
        }

        /// <summary>
        /// Draws clustered bar labels in the same orthographic overlay as RenderBarLabelsWithGl. It
        /// skips hidden members and any slot whose point is null or has IsVisible false. A new
        /// SeriesLabelRenderer is created for each visible member.
        /// </summary>
        private void RenderClusteredBarLabels(PlotContext2 context, YPlotArea plotArea, ClusteredBarSeries series, int seriesIndex)
        {
            ClusteredBarLayout layout = this.CreateClusteredBarLayout(context, plotArea, series, seriesIndex);
            OpenGlNative.glMatrixMode(0x1701u);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0.0, (double)context.Bounds.Width, 0.0, (double)context.Bounds.Height, -100.0, 100.0);
            OpenGlNative.glMatrixMode(0x1700u);
            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glBlendFunc(0x302u, 0x303u);
            OpenGlNative.glEnable(0xbe2u);
            OpenGlNative.glDisable(0xb71u);
            OpenGlNative.glDisable(0xb50u);
            int i = 0;
            int memberCount = series.Series.Count;
            while (i < memberCount)
            {
                BarSeries member = series.Series[i];
                BarLayout memberLayout = layout.Layouts[i];
                if (GetSeriesVisible(member))
                {
                    SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
                    labelRenderer.FontScale = this.scaleFactor;
                    int j = 0;
                    int count = memberLayout.Count;
                    while (j < count)
                    {
                        PaddedTextElement label = memberLayout.Labels[j];
                        BarPoint point = memberLayout.Points[j];
                        if ((label != null) && ((point != null) && point.IsVisible))
                        {
                            int dataIndex = context.Scale.UseDateValues ? context.Scale.Indexes[j] : j;
                            bool flag;
                            string text = ChartHelpers.GetPlotPointText(plotArea, member, dataIndex, out flag);
                            labelRenderer.DrawBoxLabel(label, text, this.styles, member, i, dataIndex, this.pickMode, flag);
                        }
                        j++;
                    }
                }
                i++;
            }
            OpenGlNative.glMatrixMode(0x1701u);
            OpenGlNative.glPopMatrix();
            OpenGlNative.glMatrixMode(0x1700u);
            OpenGlNative.glPopMatrix();
        }

        /// <summary>
        /// Builds stacked bars. The first pass sums positive and negative values per slot across
        /// visible members. The second pass places each member's segment on running sums:
        /// non-negative values stack upward from 0 and negative values stack downward, each on its
        /// own running total.
        /// </summary>
        private BarLayout2 CreateStackedBarLayout(PlotContext2 context, YPlotArea plotArea, StackedBarSeries series, int seriesIndex)
        {
            BarLayout2 layout = new BarLayout2(series.Series.Count);
            bool mapped = context.Scale.UseDateValues;
            int count = mapped ? context.Scale.Indexes.Count : series.Count;
            // The totals and running arrays are sized from the count computed above.
            double[] positiveTotals = new double[count];
            double[] negativeTotals = new double[count];
            double[] positiveRunning = new double[count];
            double[] negativeRunning = new double[count];
            int index = 0;
            int memberCount = series.Series.Count;
            while (index < memberCount)
            {
                BarSeries member = series.Series[index];
                if (GetSeriesVisible(member))
                {
                    if (!mapped)
                    {
                        count = member.Count;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        int dataIndex = context.Scale.UseDateValues ? context.Scale.Indexes[i] : i;
                        if ((dataIndex != -1) && (dataIndex < member.Count))
                        {
                            double value = member.Values[dataIndex];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                // Zero counts as positive, so a zero value adds an empty segment
                                // on the positive stack.
                                if (value < 0.0)
                                {
                                    negativeTotals[i] += value;
                                }
                                else
                                {
                                    positiveTotals[i] += value;
                                }
                            }
                        }
                    }
                }
                index++;
            }
            // Both extremes start at 0. The overall tallest positive stack and deepest negative
            // stack feed the partial-shape ratios.
            double minNegative = 0.0;
            double maxPositive = 0.0;
            foreach (double total in positiveTotals)
            {
                maxPositive = Math.Max(maxPositive, total);
            }
            foreach (double total in negativeTotals)
            {
                minNegative = Math.Min(minNegative, total);
            }
            float front = context.ToDisplayY(seriesIndex - (0.5 / (series.GapDepth + 1.0)));
            float back = context.ToDisplayY(seriesIndex + (0.5 / (series.GapDepth + 1.0)));
            // Only the first visible member has its base passed through ClampY; later members
            // start from the running tops.
            bool firstVisible = true;
            int k = 0;
            int layoutCount = series.Series.Count;
            while (k < layoutCount)
            {
                BarSeries member = series.Series[k];
                List<double> categoryValues = mapped ? new List<double>() : null;
                if (mapped)
                {
                    ChartHelpers.GetCategoryValues(out categoryValues, member);
                }
                if (!mapped)
                {
                    count = member.Count;
                }
                // A layout is created for every member so that Items[k] matches member k. Hidden
                // members keep an empty layout.
                BarLayout memberLayout = new BarLayout(count);
                int startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, member);
                BarShape barShape = member.BarShape;
                // Partial shapes are turned off in Percent mode, so the per-category range and
                // limits apply there.
                bool partial = !series.Percent && ((barShape == BarShape.PartialPyramid) || (barShape == BarShape.PartialCone));
                layout.Items[k] = memberLayout;
                if (GetSeriesVisible(member))
                {
                    for (int j = 0; j < count; j++)
                    {
                        int dataIndex = context.Scale.UseDateValues ? context.Scale.Indexes[j] : j;
                        if ((dataIndex != -1) && (dataIndex < member.Count))
                        {
                            double value = member.Values[dataIndex];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                int position = j;
                                if (mapped)
                                {
                                    if (((categoryValues != null) && (categoryValues.Count > dataIndex)) && !double.IsNaN(categoryValues[dataIndex]))
                                    {
                                        position = (int)Math.Floor(categoryValues[dataIndex]);
                                    }
                                    else
                                    {
                                        position += startIndex;
                                    }
                                }
                                float left = context.ToDisplayX(position - (0.5 / (series.GapWidth + 1.0)));
                                float right = context.ToDisplayX(position + (0.5 / (series.GapWidth + 1.0)));
                                float basePosition;
                                float topPosition;
                                float startRatio;
                                float endRatio;
                                double top;
                                double bottom;
                                double limit;
                                // In partial mode the range is the overall span maxPositive −
                                // minNegative; otherwise it is the slot's own positive total minus
                                // its negative total.
                                double range = partial ? (maxPositive - minNegative) : (positiveTotals[j] - negativeTotals[j]);
                                if (value < 0.0)
                                {
                                    bottom = negativeRunning[j];
                                    top = value + negativeRunning[j];
                                    limit = partial ? minNegative : negativeTotals[j];
                                    // The running sum is updated before the visibility check, so a
                                    // segment outside the visible range still raises the base of
                                    // the segments above it.
                                    negativeRunning[j] += value;
                                }
                                else
                                {
                                    bottom = positiveRunning[j];
                                    top = value + positiveRunning[j];
                                    limit = partial ? maxPositive : positiveTotals[j];
                                    positiveRunning[j] += value;
                                }
                                // Percent example: positives 3 and 5 and no negatives give range
                                // 8. The second member's bottom becomes 3/8 = 0.375, its top
                                // becomes 1 and the limit becomes 1.
                                if (series.Percent && (range != 0.0))
                                {
                                    bottom /= range;
                                    top /= range;
                                    limit /= range;
                                }
                                // Ratios measure the remaining distance to the limit. With values
                                // 3 and 5 and total 8, the first member gets start 1 and end
                                // 0.625, and the second gets 0.625 and 0. Percent scaling leaves
                                // these ratios unchanged.
                                startRatio = (float)((limit - bottom) / limit);
                                endRatio = (float)((limit - top) / limit);
                                double baseValue = firstVisible ? context.ClampY(bottom) : bottom;
                                // The bar is built only if the clamped base through to the top is
                                // in the visible range.
                                if (context.IsRangeVisible(position, baseValue, seriesIndex, position, top, seriesIndex))
                                {
                                    basePosition = context.ToPixels(baseValue);
                                    topPosition = context.ToPixels(top);
                                    memberLayout.Points[j] = new BarPoint(left, basePosition, front, right, topPosition, back, startRatio, endRatio, dataIndex);
                                    if (member.LabelVisible)
                                    {
                                        string text;
                                        bool flag;
                                        text = ChartHelpers.GetPlotPointText(plotArea, member, dataIndex, out flag);
                                        if (text.Length > 0)
                                        {
                                            Font font = this.styles.ResolveSeriesLabelFont(member, k, dataIndex);
                                            if (this.scaleFactor != 1f)
                                            {
                                                font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
                                            }
                                            if (plotArea.Vertical)
                                            {
                                                // Stacked labels use PieLabelCenter. Horizontal plot
                                                // areas pass the base and top positions as x and the
                                                // category span as y.
                                                memberLayout.Labels[j] = new PieLabelCenter(base.TitleBounds.Size, left, basePosition, front, right, topPosition, back, text, font, member.LabelTextDirection, member.LabelRotationAngle, j).GetBounds();
                                            }
                                            else
                                            {
                                                memberLayout.Labels[j] = new PieLabelCenter(base.TitleBounds.Size, basePosition, left, front, topPosition, right, back, text, font, member.LabelTextDirection, member.LabelRotationAngle, j).GetBounds();
                                            }
                                            if (this.scaleFactor != 1f)
                                            {
                                                font.Dispose();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // firstVisible is cleared after the first visible member even if that member
                    // produced no bars.
                    firstVisible = false;
                }
                k++;
            }
            return layout;
        }
    }
}
