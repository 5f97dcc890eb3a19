/*
 * Measures and paints the 3D category plot area and works out where its axes and axis labels sit.
 * The back wall is drawn as a thick box, and the stripes, minor grid, major grid and border are
 * layered on it in that order, so later layers paint over earlier ones. Index and value positions
 * come from PlotContext2 conversions, and a plot area that is not vertical swaps the first two
 * coordinates of every 3D call. Axis measurement first builds one mapper and one painter for the
 * plot area's type. It then projects the ruler line to the screen and unions it with the measured
 * rectangle of each label, giving an AxisTick (or a group of them for radar and polar X axes) for
 * layout.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel.Design;

namespace FarPoint.Win.Chart
{
    public partial class Chart3DRenderer : ChartRenderer
    {
        #region -       Methods        -

        /// <summary>
        /// Nothing is drawn unless the back wall is visible. contexts[0] supplies the index
        /// direction and the wall depth, while contexts[i] pairs with YAxes[i]. contexts must
        /// therefore hold at least as many entries as there are Y axes, or the value loops index
        /// past its end.
        /// </summary>
        private void RenderPlotArea(PlotContext2[] contexts, YPlotArea plotArea)
        {
            if (plotArea.BackWall.Visible)
            {
                bool vertical = plotArea.Vertical;
                // facing selects which depth end the wall sits at, and on which side of that plane
                // its thickness grows.
                bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);

                // The two-argument conversions at 0 and 1 give the two ends of the plot along each
                // direction, so the wall box covers the whole plot face.
                float x0 = contexts[0].ToDisplayX(0d, false);
                float x1 = contexts[0].ToDisplayX(1d, false);
                float y0 = contexts[0].ToPixels(0d, false);
                float y1 = contexts[0].ToPixels(1d, false);
                // The thickness always grows away from the plot. When facing, the wall runs from
                // ToDisplayY(0) minus Width up to ToDisplayY(0). Otherwise it runs from
                // ToDisplayY(1) to ToDisplayY(1) plus Width. For example, ToDisplayY(1) = 200 with
                // Width 5 gives z0 = 200 and z1 = 205.
                float z0 = contexts[0].ToDisplayY(facing ? 0d : 1d, false) - (facing ? plotArea.BackWall.Width : 0f);
                float z1 = contexts[0].ToDisplayY(facing ? 0d : 1d, false) + (facing ? 0f : plotArea.BackWall.Width);

                Color color;
                // In pick mode only a solid box in the colour for the current pick counter is
                // drawn, so hit testing sees the wall as one flat colour. Stripes, grids and the
                // border are skipped in that mode.
                if (this.pickMode)
                {
                    color = GetPickColor(this.pickCounter);
                    // For a horizontal plot area, the y extent is passed as the first coordinate
                    // and the x extent as the second, which turns the same box on its side.
                    if (vertical) ChartRenderer2.DrawFilledBox(x0, y0, z0, x1, y1, z1, new SolidFill(color));
                    else ChartRenderer2.DrawFilledBox(y0, x0, z0, y1, x1, z1, new SolidFill(color));
                }
                else
                {
                    // The styles object resolves the wall fill, so the fill comes from the wall's
                    // own settings combined with the chart styles rather than from a fixed colour.
                    Fill fill = styles.ResolveWallFill(plotArea.BackWall);
                    if (vertical) ChartRenderer2.DrawFilledBox(x0, y0, z0, x1, y1, z1, fill);
                    else ChartRenderer2.DrawFilledBox(y0, x0, z0, y1, x1, z1, fill);

                    // Stripes are painted first so that the grid lines drawn after them stay
                    // visible on top.
                    PaintIndexStripes(contexts[0], plotArea, plotArea.XAxis);

                    for (int i = 0; i < plotArea.YAxes.Count; i++)
                        PaintValueStripes(contexts[i], plotArea, plotArea.YAxes[i], i);

                    // Minor grid lines come before major ones so that a major line at the same
                    // position covers the minor one.
                    PaintIndexMinorGrid(contexts[0], plotArea, plotArea.XAxis);
                    for (int i = 0; i < plotArea.YAxes.Count; i++)
                        PaintValueMinorGrid(contexts[i], plotArea, plotArea.YAxes[i]);

                    PaintIndexMajorGrid(contexts[0], plotArea, plotArea.XAxis);
                    for (int i = 0; i < plotArea.YAxes.Count; i++)
                        PaintValueMajorGrid(contexts[i], plotArea, plotArea.YAxes[i]);

                    // The border is drawn last so that it frames the fill, stripes and grid lines.
                    Line line = styles.ResolveWallBorder(plotArea.BackWall);

                    if (vertical) ChartRenderer2.DrawBoxOutline(x0, y0, z0, x1, y1, z1, line);
                    else ChartRenderer2.DrawBoxOutline(y0, x0, z0, y1, x1, z1, line);
                }
            }
        }

        /// <summary>
        /// Paints each stripe of the index axis as a band across the full value extent, lying flat
        /// on the wall plane at depth z.
        /// </summary>
        private void PaintIndexStripes(PlotContext2 context, YPlotArea plotArea, IndexAxis axis)
        {
            bool vertical = plotArea.Vertical;
            bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);
            float y0 = context.ToPixels(0d, false);
            float y1 = context.ToPixels(1d, false);
            float z = context.ToDisplayY(facing ? 0d : 1d, false);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;

                // Stripe ends are clamped to the axis range before conversion. A stripe that
                // reaches past the axis is cut at the plot edge, and one that lies wholly outside
                // collapses to a band of zero width at that edge.
                float x0 = context.ToDisplayX(context.ClampX(from));
                float x1 = context.ToDisplayX(context.ClampX(to));

                Fill fill = styles.ResolveStripeFill(stripe);

                // ApplyTripleStep is called before each fill with the stripe index and count, and
                // SetFourStepOffset after it. The bracketing pairs up once per stripe and is kept
                // together with the fill call.
                ApplyTripleStep(0, 1, i, axis.Stripes.Count);
                if (vertical) ChartRenderer2.FillBoxFacesAlongZRear(x0, y0, z, x1, y1, z, fill);
                else ChartRenderer2.FillBoxFacesAlongZRear(y0, x0, z, y1, x1, z, fill);
                SetFourStepOffset();
            }

        }
        /// <summary>
        /// Paints the stripes of one value axis as bands across the full index extent. axisIndex
        /// and the Y axis count are passed on so that stripes from several value axes are told
        /// apart.
        /// </summary>
        private void PaintValueStripes(PlotContext2 context, YPlotArea plotArea, ValueAxis axis, int axisIndex)
        {
            bool vertical = plotArea.Vertical;
            bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);

            float x0 = context.ToDisplayX(0d, false);
            float x1 = context.ToDisplayX(1d, false);
            float z = context.ToDisplayY(facing ? 0d : 1d, false);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;

                // The clamping works as for the index stripes but on the value direction, so a
                // stripe from 50 to 500 on a 0 to 100 axis is drawn from 50 to 100.
                float y0 = context.ToPixels(context.ClampY(from));
                float y1 = context.ToPixels(context.ClampY(to));

                Fill fill = styles.ResolveStripeFill(stripe);

                // Unlike the index stripes, this passes the value axis's index among all Y axes
                // together with the stripe position.
                ApplyDoubleStep(axisIndex, plotArea.YAxes.Count, i, axis.Stripes.Count);
                if (vertical) ChartRenderer2.FillBoxFacesAlongZRear(x0, y0, z, x1, y1, z, fill);
                else ChartRenderer2.FillBoxFacesAlongZRear(y0, x0, z, y1, x1, z, fill);
                SetFourStepOffset();
            }
        }

        /// <summary>
        /// Draws one line across the full value extent at each minor index value held in the
        /// context, placed on the wall plane.
        /// </summary>
        private void PaintIndexMinorGrid(PlotContext2 context, YPlotArea plotArea, IndexAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = styles.ResolveIndexAxisMinorGridLine(axis);
                bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);
                float y0 = context.ToPixels(0d, false);
                float y1 = context.ToPixels(1d, false);
                float z = context.ToDisplayY(facing ? 0d : 1d, false);
                // The positions come from the context's XMinorValues and not from the axis, so the
                // context must already have computed them for this axis.
                foreach (double tick in context.XMinorValues)
                {
                    float x = context.ToDisplayX(tick);
                    if (plotArea.Vertical) ChartRenderer2.DrawLine3D(x, y0, z, x, y1, z, line);
                    else ChartRenderer2.DrawLine3D(y0, x, z, y1, x, z, line);
                };
            }
        }

        /// <summary>
        /// Draws one line across the full index extent at each minor value of the given context.
        /// Each Y axis uses its own context, so its lines follow its own scale.
        /// </summary>
        private void PaintValueMinorGrid(PlotContext2 context, YPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = styles.ResolveValueAxisMinorGridLine(axis);
                bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);
                float x0 = context.ToDisplayX(0d, false);
                float x1 = context.ToDisplayX(1d, false);
                float z = context.ToDisplayY(facing ? 0d : 1d, false);
                foreach (double tick in context.YMinorValues)
                {
                    float y = context.ToPixels(tick);
                    if (plotArea.Vertical) ChartRenderer2.DrawLine3D(x0, y, z, x1, y, z, line);
                    else ChartRenderer2.DrawLine3D(y, x0, z, y, x1, z, line);
                };
            }
        }

        /// <summary>
        /// Major index grid lines are placed at the context's Minimums values and span the whole
        /// value extent on the wall plane.
        /// </summary>
        private void PaintIndexMajorGrid(PlotContext2 context, YPlotArea plotArea, IndexAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = styles.ResolveIndexAxisMajorGridLine(axis);
                bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);
                float y0 = context.ToPixels(0d, false);
                float y1 = context.ToPixels(1d, false);
                float z = context.ToDisplayY(facing ? 0d : 1d, false);
                foreach (double tick in context.Minimums)
                {
                    float x = context.ToDisplayX(tick);
                    if (plotArea.Vertical) ChartRenderer2.DrawLine3D(x, y0, z, x, y1, z, line);
                    else ChartRenderer2.DrawLine3D(y0, x, z, y1, x, z, line);
                };
            }
        }

        /// <summary>
        /// Major value grid lines are placed at the context's Maximums values and span the whole
        /// index extent on the wall plane.
        /// </summary>
        private void PaintValueMajorGrid(PlotContext2 context, YPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = styles.ResolveValueAxisMajorGridLine(axis);
                bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);
                float x0 = context.ToDisplayX(0d, false);
                float x1 = context.ToDisplayX(1d, false);
                float z = context.ToDisplayY(facing ? 0d : 1d, false);
                foreach (double tick in context.Maximums)
                {
                    float y = context.ToPixels(tick);
                    if (plotArea.Vertical) ChartRenderer2.DrawLine3D(x0, y, z, x1, y, z, line);
                    else ChartRenderer2.DrawLine3D(y, x0, z, y, x1, z, line);
                };
            }
        }

        /// <summary>
        /// Draws the index axis ruler line, then its minor and major tick marks. Everything is
        /// drawn with the same resolved line style and at the depth that ComputeYAxisBounds
        /// reports.
        /// </summary>
        private void PaintIndexRuler(PlotContext2 context, YPlotArea plotArea, IndexAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = styles.ResolveIndexAxisRulerLine(axis);

                float direction, start, end, position, depth;
                // direction is the sign the ticks grow in away from the ruler. position is where
                // the ruler sits along the value direction, and start and end are its extent along
                // the index direction.
                ComputeYAxisBounds(context, plotArea, axis, scaleFactor, out direction, out start, out end, out position, out depth);

                if (plotArea.Vertical) ChartRenderer2.DrawLine3D(start, position, depth, end, position, depth, line);
                else ChartRenderer2.DrawLine3D(position, start, depth, position, end, depth, line);

                if (axis.MinorTickVisible)
                {
                    // Tick length is scaled with the chart. With MinorTickLength 4, scaleFactor 2
                    // and direction -1, a tick runs from position down to position - 8.
                    float minorLength = scaleFactor * axis.MinorTickLength;
                    float minorStart = position;
                    float minorEnd = position + (direction * minorLength);

                    foreach (double tick in context.XMinorValues)
                    {
                        float x = context.ToDisplayX(tick);
                        if (plotArea.Vertical) ChartRenderer2.DrawLine3D(x, minorStart, depth, x, minorEnd, depth, line);
                        else ChartRenderer2.DrawLine3D(minorStart, x, depth, minorEnd, x, depth, line);
                    };
                }

                if (axis.MajorTickVisible)
                {
                    float majorLength = scaleFactor * axis.MajorTickLength;
                    float majorStart = position;
                    float majorEnd = position + (direction * majorLength);

                    // Major ticks use the same Minimums values as the major grid, so the ticks
                    // line up with the grid lines.
                    foreach (double tick in context.Minimums)
                    {
                        float x = context.ToDisplayX(tick);
                        if (plotArea.Vertical) ChartRenderer2.DrawLine3D(x, majorStart, depth, x, majorEnd, depth, line);
                        else ChartRenderer2.DrawLine3D(majorStart, x, depth, majorEnd, x, depth, line);
                    };
                }
            }
        }

        /// <summary>
        /// Dispatches on the plot area's type to the matching ruler geometry routine. The model and
        /// axis are cast to the types that routine needs, so a mismatched pair throws
        /// InvalidCastException. Any other plot area type gets zero in every output.
        /// </summary>
        internal static void ComputeAxisBounds(IChartDataModel model, PlotArea plotArea, Axis axis, float scale, out float direction, out float start, out float end, out float position, out float depth) 
        {
            if (plotArea is YPlotArea)
            {
                ComputeYAxisBounds((PlotContext2)model, (YPlotArea)plotArea, (IndexAxis) axis, scale, out direction, out start, out end, out position, out depth);
                return;
            }

            if (plotArea is XYPlotArea)
            {
                ComputeValueRulerGeometry((CoordinateMapper3D)model, (XYPlotArea)plotArea, (ValueAxis)axis, scale, out direction, out start, out end, out position, out depth);
                return;
            }

            if (plotArea is XYZPlotArea)
            {
                ComputeXRuler((Plot3DTransform)model, (XYZPlotArea)plotArea, (ValueAxis)axis, scale, out direction, out start, out end, out position, out depth);
                return;
            }

            direction = start = end = position = depth = 0;
        }

        /// <summary>
        /// The wall layout helper gives the wall and depth positions as axis values, plus pixel
        /// offsets and the tick direction. These are converted here into display coordinates.
        /// </summary>
        private static void ComputeYAxisBounds(PlotContext2 context, YPlotArea plotArea, IndexAxis axis, float scale, out float direction, out float start, out float end, out float position, out float depth)
        {
            double wallPosition, depthPosition;
            float wallOffset, depthOffset;
            AxisLayoutHelper.GetIndexWallLayout(plotArea, context, axis, out wallPosition, out direction, out wallOffset, out depthPosition, out depthOffset);

            start = context.ToDisplayX(0d, false);
            end = context.ToDisplayX(1d, false);
            // RulerOffset moves the ruler further in the tick direction. For example, ToPixels =
            // 300, wallOffset 4, scale 1.5, direction -1 and RulerOffset 2 give 300 + 4 - 3 = 301.
            position = context.ToPixels(wallPosition, false) + wallOffset + scale * direction * axis.RulerOffset;
            depth = context.ToDisplayY(depthPosition, false) + depthOffset;
        }

        /// <summary>
        /// Returns null for plot areas other than the three Cartesian kinds, so callers must check
        /// for null before using the wall.
        /// </summary>
        private Wall GetSideWall(PlotArea plotArea)
        {
            if (plotArea is YPlotArea)return ((YPlotArea)plotArea).SideWall;
            if (plotArea is XYPlotArea) return ((XYPlotArea)plotArea).SideWall;
            if (plotArea is XYZPlotArea) return ((XYZPlotArea)plotArea).SideWall;

            return null;
        }

        /// <summary>
        /// Radar and polar plot areas also have a back wall, so this accessor covers two more types
        /// than the side and bottom wall accessors.
        /// </summary>
        private Wall GetBackWall(PlotArea plotArea)
        {
            if (plotArea is YPlotArea) return ((YPlotArea)plotArea).BackWall;
            if (plotArea is XYPlotArea) return ((XYPlotArea)plotArea).BackWall;
            if (plotArea is XYZPlotArea) return ((XYZPlotArea)plotArea).BackWall;
            if (plotArea is RadarPlotArea) return ((RadarPlotArea)plotArea).BackWall;
            if (plotArea is PolarPlotArea) return ((PolarPlotArea)plotArea).BackWall;

            return null;
        }

        private Wall GetBottomWall(PlotArea plotArea)
        {
            if (plotArea is YPlotArea) return ((YPlotArea)plotArea).BottomWall;
            if (plotArea is XYPlotArea) return ((XYPlotArea)plotArea).BottomWall;
            if (plotArea is XYZPlotArea) return ((XYZPlotArea)plotArea).BottomWall;

            return null;
        }

        /// <summary>
        /// Every output is set to null first, so any early return leaves all four null. Only one of
        /// model, radar or polar is set, chosen by the plot area's type. painter stays null when
        /// the axis type has no painter for that plot area, for example a Z axis on a radar or
        /// polar area.
        /// </summary>
        private void CreateAxisRenderer(System.Drawing.Graphics graphics, AxisInfo info, Rectangle bounds, out IChartDataModel model, out RadarCoordinateMapper3D radar, out PolarCoordinates3D polar, out AxisPainterBase painter)
        {
            PlotArea plotArea = info.PlotArea;
            model = null;
            radar = null;
            polar = null;
            painter = null;
            if (plotArea is YPlotArea)
            {
                YPlotArea pa = plotArea as YPlotArea;
                // With no value axes there is no projection to measure against, so nothing is
                // created.
                if (pa.YAxes.Count == 0) return;

                PlotContext2[] contexts = CreateWallProjections(graphics, bounds, pa);
                if (contexts == null || contexts.Length == 0) return;

                // Only the first context is used, so painters for a plot area with several Y axes
                // are laid out against the first axis's scale.
                model = contexts[0];
                if (info.Type == AxisInfo.AxisType.Y)
                    painter = new ValueAxisPainter((ValueAxis)info.Axis, (PlotContext2)model, styles, pa, pickMode);
                else if (info.Type == AxisInfo.AxisType.X)
                    painter = new CategoryAxisRenderer((IndexAxis)info.Axis, (PlotContext2)model, styles, pa, SelectionMode2.Multiple, this.pickMode);
                else if (info.Type == AxisInfo.AxisType.Z)
                    painter = new CategoryAxisRenderer((IndexAxis)info.Axis, (PlotContext2)model, styles, pa, SelectionMode2.Single, this.pickMode);
            }
            else if (plotArea is XYPlotArea)
            {
                XYPlotArea xy = plotArea as XYPlotArea;
                // An XY area needs both an X and a Y axis before projected cells exist. The [0, 0]
                // cell is then the one the painter is built on.
                if (xy.XAxes.Count == 0 || xy.YAxes.Count == 0) return;

                CoordinateMapper3D[,] cells = CreateProjectedCells(graphics, bounds, xy);
                if (cells == null || cells.Length == 0) return;

                model = cells[0, 0];

                if (info.Type == AxisInfo.AxisType.Y)
                    painter = new XYAxisPainter((ValueAxis)info.Axis, (CoordinateMapper3D)model, styles, xy, false, this.pickMode);
                else if (info.Type == AxisInfo.AxisType.X)
                    painter = new XYAxisPainter((ValueAxis)info.Axis, (CoordinateMapper3D)model, styles, xy, true, this.pickMode);
                else if (info.Type == AxisInfo.AxisType.Z)
                    painter = new IndexAxisPainter((IndexAxis)info.Axis, (CoordinateMapper3D)model, styles, xy, this.pickMode);
            }
            else if (plotArea is XYZPlotArea)
            {
                XYZPlotArea xyz = plotArea as XYZPlotArea;
                if (xyz.XAxes.Count == 0 || xyz.YAxes.Count == 0 || xyz.ZAxes.Count == 0) return;

                Plot3DTransform[, ,] cells = BuildCells(graphics, bounds, xyz);
                if (cells == null || cells.Length == 0) return;

                model = cells[0, 0, 0];

                // One painter type serves all three axes of an XYZ area, and the selection mode
                // tells them apart: Extended for Y, Multiple for X, Single for Z.
                painter = new ValueAxisRenderer((ValueAxis)info.Axis, (Plot3DTransform)model, styles, xyz, info.Type == AxisInfo.AxisType.Y ? SelectionMode2.Extended : info.Type == AxisInfo.AxisType.X ? SelectionMode2.Multiple : SelectionMode2.Single, this.pickMode);
            }
            else if (plotArea is RadarPlotArea)
            {
                RadarPlotArea ra = plotArea as RadarPlotArea;
                if (ra.YAxes.Count == 0) return;

                RadarCoordinateMapper3D[] mappers = CreateAxisScales(graphics, bounds, ra);
                if (mappers == null || mappers.Length == 0) return;

                radar = mappers[0];

                if (info.Type == AxisInfo.AxisType.Y)
                    painter = new RadarValueAxisRenderer((RadarValueAxis)info.Axis, radar, styles, ra, this.pickMode);
                else if (info.Type == AxisInfo.AxisType.X)
                    painter = new RadarIndexAxisRenderer((RadarIndexAxis)info.Axis, radar, styles, ra, null, this.pickMode);
            }
            else if (plotArea is PolarPlotArea)
            {
                PolarPlotArea ra = plotArea as PolarPlotArea;
                if (ra.YAxes.Count == 0) return;

                PolarCoordinates3D[] mappers = CreatePolarAxisGroups(graphics, bounds, ra);
                if (mappers == null || mappers.Length == 0) return;

                polar = mappers[0];

                if (info.Type == AxisInfo.AxisType.Y)
                    painter = new PolarRadiusAxisPainter((PolarRadiusAxis)info.Axis, polar, styles, ra, this.pickMode);
                else if (info.Type == AxisInfo.AxisType.X)
                    painter = new PolarAngleAxisRenderer((PolarAngleAxis)info.Axis, polar, styles, ra, this.pickMode);
            }

            // The painter measures and draws text at the renderer's current scale factor, so
            // labels grow with the chart.
            if (painter != null) ((LabelTextRenderer)painter).FontScale = this.scaleFactor;

            return;
        }

        /// <summary>
        /// Returns the screen space an axis and its labels need, or null when no painter can be
        /// created. X and Y axes return one AxisTick at a single depth, depth axes return one
        /// spanning their depth range, and radar and polar X axes return an AxisTickGroup with one
        /// entry per ruler.
        /// </summary>
        internal AxisElement MeasureAxisLabels(System.Drawing.Graphics graphics, AxisInfo info, Rectangle bounds)
        {
            PlotArea plotArea = info.PlotArea;

            RectangleF plotBounds = GetPlotBounds(graphics, bounds, plotArea);

            IChartDataModel model;
            RadarCoordinateMapper3D radar;
            PolarCoordinates3D polar;
            AxisPainterBase ruler;

            CreateAxisRenderer(graphics, info, bounds, out model, out radar, out polar, out ruler);
            if (ruler == null) return null;

            ((LabelTextRenderer)ruler).FontScale = this.scaleFactor;

            // The axis style is captured before GetMetrics and MeasureText are called, so the
            // painter measures with this axis's current settings.
            ruler.CaptureAxisStyle();

            Axis axis = info.Axis;

            if (info.Type == AxisInfo.AxisType.X)
            {
                RectangleF labelBounds = RectangleF.Empty;

                float depth = 0f;
                // The rectangle starts as the projected ruler line. Labels are added to it by
                // union, so the result covers both the ruler and all the labels.
                if (model != null)
                {
                    float direction, start, end, position;
                    ComputeAxisBounds(model, plotArea, axis, scaleFactor, out direction, out start, out end, out position, out depth);

                    // On a horizontal category area the ruler runs along the second coordinate, so
                    // position and start/end swap places in the projection.
                    if (plotArea is YPlotArea && !((YPlotArea)plotArea).Vertical)
                    {
                        labelBounds.Location = ChartRenderer2.ProjectToScreen(position, start, depth);
                        PointF corner = ChartRenderer2.ProjectToScreen(position, end, depth);
                        labelBounds.Width = corner.X - labelBounds.X;
                        labelBounds.Height = corner.Y - labelBounds.Y;
                    }
                    else
                    {
                        labelBounds.Location = ChartRenderer2.ProjectToScreen(start, position, depth);
                        PointF corner = ChartRenderer2.ProjectToScreen(end, position, depth);
                        labelBounds.Width = corner.X - labelBounds.X;
                        labelBounds.Height = corner.Y - labelBounds.Y;
                    }

                    float labelX, labelGap;
                    // GetMetrics replaces the position and depth from ComputeAxisBounds with the
                    // painter's own label placement, and that depth is the one the returned
                    // AxisTick uses.
                    ruler.GetMetrics(out labelX, out position, out depth, out labelGap, out direction);

                    int nLabels = 1;
                    bool bLabelHasMultipleLevels = false;
                    IndexAxis ia = axis as IndexAxis;
                    // Multi-level labels are only considered for an index axis without date values
                    // and when the area has at least one series. nLabels then becomes the number
                    // of levels, but only if the first series yields them.
                    if (ia != null && plotArea.Series.Count > 0)
                    {
                        if (ia.MultiLevel && !model.Scale.UseDateValues)
                        {
                            List<int> levels = new List<int>();
                            StringCollection categories;
                            bLabelHasMultipleLevels = ChartHelpers.TryGetMultiLevelCategories(ia, model.Steps.Count, plotArea.Series[0] as YSeries, levels, out categories);
                            nLabels = bLabelHasMultipleLevels ? levels.Count : 1;
                        }
                    }

                    for (int i = 0; i < model.Steps.Count; i++)
                    {

                        // Each step value is converted to its own display position, and the label
                        // is measured at that spot.
                        double v = model.Steps[i];
                        labelX = model.ToDisplayX(v);
                        string sItem = "";
                        if (model.IsLogarithmic && model.Scale.UseDateValues)
                        {
                            // On a logarithmic date scale, negative step values get an empty label
                            // instead of a category label.
                            if (v < 0d)
                                sItem = string.Empty;
                            else
                                sItem = ChartHelpers.GetCategoryLabel((IndexAxis)axis, v, null, -1);
                        }
                        else if (axis is IndexAxis)
                        {
                            if (plotArea.Series.Count > 0)
                            {
                                Series series = plotArea.Series[0];
                                // When the first series is an XY series, every step gets that
                                // series' name for the axis. Otherwise the label is the category
                                // at v, taken from the first series.
                                if (series is XYSeries)
                                    sItem = ChartHelpers.GetXYSeriesNameForAxis((IndexAxis)axis, (XYSeries)series);
                                else
                                    sItem = ChartHelpers.GetCategoryLabel((IndexAxis)axis, v, (YSeries)series, -1);
                            }
                            else
                                sItem = ChartHelpers.GetCategoryLabel((IndexAxis)axis, v, null, -1);
                        }
                        else
                            sItem = ChartHelpers.GetValueAxisLabel((ValueAxis)axis, v);

                        RectangleF labelRect;

                        // The first MeasureText call only places the label from the anchor point,
                        // gap and direction. Its size is replaced below by the measured text size.
                        if (plotArea is YPlotArea && !((YPlotArea)plotArea).Vertical)
                            labelRect = ruler.MeasureText(position, labelX, depth, sItem, labelGap, direction, -1);
                        else
                            labelRect = ruler.MeasureText(labelX, position, depth, sItem, labelGap, direction, -1);

                        // A scaled copy of the painter's font is created for each label and
                        // disposed once it has been measured.
                        Font font = ChartDrawingHelpers.ScaleFont(ruler.Renderer3D, this.scaleFactor);
                        SizeF textSize;
                        PointF[] textPoints;

                        // Levels are stacked with a fixed 10 pixel gap. The total is measured
                        // across the stacking direction and the largest extent along the other.
                        if (bLabelHasMultipleLevels)
                        {
                            float maxWidth = 0f;
                            float maxHeight = 0f;
                            float sumSize = 0f;
                            int itemSpace = 10;
                            for (int j = 0; j < nLabels; j++)
                            {
                                sItem = ChartHelpers.GetCategoryLabel(ia, v, null, j);
                                SizeF levelSize = ruler.MeasureText(sItem, font, new RectangleF(labelRect.X, labelRect.Y, float.MaxValue, float.MaxValue), ruler.LabelTextDirection, ruler.LabelRotationAngle, out textSize, out textPoints);
                                maxHeight = Math.Max(levelSize.Height, maxHeight);
                                maxWidth = Math.Max(levelSize.Width, maxWidth);
                                if (plotArea is YPlotArea && !((YPlotArea)plotArea).Vertical)
                                    sumSize += levelSize.Width;
                                else
                                    sumSize += levelSize.Height;
                            }

                            AxisLocation loc = ia.Location;
                            // For example, on a vertical area three levels each 12 high give
                            // sumSize 36, and the size becomes maxWidth by 36 + 2 * 10 = 56.
                            if (plotArea is YPlotArea && !((YPlotArea)plotArea).Vertical)
                                labelRect.Size = new SizeF(sumSize + (nLabels - 1) * itemSpace, maxHeight);
                            else
                                labelRect.Size = new SizeF(maxWidth, sumSize + (nLabels - 1) * itemSpace);

                            // At the Near, Origin and Value locations the stack is moved by its
                            // total extent. In the vertical example above, Y moves up by 36 + 1 *
                            // 10 = 46. On a horizontal area X moves right by sumSize plus nLabels
                            // gaps.
                            if (loc == AxisLocation.Near || loc == AxisLocation.Origin || loc == AxisLocation.Value)
                            {
                                if (plotArea is YPlotArea && !((YPlotArea)plotArea).Vertical)
                                    labelRect.X += (sumSize + (nLabels ) * itemSpace) ;
                                else
                                    labelRect.Y -= (sumSize + (nLabels-2) * itemSpace );
                            }
                        }
                        else
                        {
                            labelRect.Size = ruler.MeasureText(sItem, font, new RectangleF(labelRect.X, labelRect.Y, float.MaxValue, float.MaxValue), ruler.LabelTextDirection, ruler.LabelRotationAngle, out textSize, out textPoints);
                        }

                        font.Dispose();

                        labelBounds = RectangleF.Union(labelBounds, labelRect);
                    }
                    // The union of the ruler and all label rectangles is returned flat at the
                    // painter's depth.
                    return new AxisTick(labelBounds.X, labelBounds.Y, depth, labelBounds.Right, labelBounds.Bottom, depth);
                }
 
                // A radar X axis measures a rectangle for each of its rulers. The angle the
                // builder returns is stored in both depth slots of every tick.
                if (radar != null)
                {
                    List<RectangleF> final = new List<RectangleF>();
                    float angle;

                    BuildRadarIndexRulers(radar, ((RadarPlotArea)plotArea), (RadarIndexAxis)axis, out final, out angle);

                    // The group gets the DPI ratio against 96, so at 144 DPI it receives 1.5.
                    AxisTickGroup group = new AxisTickGroup(graphics.DpiX / 96f);
                    foreach (RectangleF r in final)
                    {
                        group.Items.Add(new AxisTick(r.X, r.Y, angle, r.Right, r.Bottom, angle));
                    }
                    return group;
                }

                if (polar != null)
                {
                    List<RectangleF> final = new List<RectangleF>();
                    float angle;

                    BuildPolarAngleRulers(polar, ((PolarPlotArea)plotArea), (PolarAngleAxis)axis, out final, out angle);

                    AxisTickGroup group = new AxisTickGroup(graphics.DpiX / 96f);
                    foreach (RectangleF r in final)
                    {
                        group.Items.Add(new AxisTick(r.X, r.Y, angle, r.Right, r.Bottom, angle));
                    }
                    return group;
                }

                // No model, radar or polar mapper was available, so there is nothing to measure.
                return null;
            }
            else if (info.Type == AxisInfo.AxisType.Y)
            {
                float labelX, labelY, depth, labelGap, direction;
                // The painter's metrics supply the label column position, gap and direction. The
                // ruler builders below then overwrite depth with the ruler's own depth.
                ruler.GetMetrics(out labelX, out labelY, out depth, out labelGap, out direction);

                float rulerX, rulerY, rulerEnd;

                // Each mapper kind has its own ruler builder. The final branch assumes polar when
                // neither of the other mappers is set.
                if (model != null && plotArea is IWallSet)
                    BuildValueAxisRulers(model, (IWallSet)plotArea, (ValueAxis)axis, out rulerX, out rulerY, out rulerEnd, out depth);
                else if (radar != null)
                    BuildRadarValueRulers(radar, plotArea, (RadarValueAxis)axis, out rulerX, out rulerY, out rulerEnd, out depth);
                else
                    BuildPolarRadiusRulers(polar, plotArea, (PolarRadiusAxis)axis, out rulerX, out rulerY, out rulerEnd, out depth);

                RectangleF labelBounds = RectangleF.Empty;

                if (plotArea is YPlotArea && !((YPlotArea)plotArea).Vertical)
                {
                    labelBounds.Location = ChartRenderer2.ProjectToScreen(rulerY, rulerX, depth);
                    // On a horizontal plot area the far corner's first coordinate is rulerEnd.
                    PointF corner = ChartRenderer2.ProjectToScreen(rulerEnd, rulerX, depth);
                    labelBounds.Width = corner.X - labelBounds.X;
                    labelBounds.Height = corner.Y - labelBounds.Y;
                }
                else
                {
                    labelBounds.Location = ChartRenderer2.ProjectToScreen(rulerX, rulerY, depth);
                    PointF corner = ChartRenderer2.ProjectToScreen(rulerX, rulerEnd, depth);
                    labelBounds.Width = corner.X - labelBounds.X;
                    labelBounds.Height = corner.Y - labelBounds.Y;
                }

                // Cartesian value labels sit at each tick of the first model. Each label is first
                // placed along the label column and then sized from its measured text.
                if (model != null)
                {
                    for (int i = 0; i < model.Ticks.Count; i++)
                    {
                        double v = model.Ticks[i];
                        labelY = model.ToPixels(v);
 
                        string sItem = ChartHelpers.GetValueAxisLabel((ValueAxis)axis, v);
                        RectangleF labelRect;

                        if (plotArea is YPlotArea && !((YPlotArea)plotArea).Vertical)
                            labelRect = ruler.MeasureText(labelY, labelX, depth, sItem, labelGap, direction, -1);
                        else
                            labelRect = ruler.MeasureText(labelX, labelY, depth, sItem, labelGap, direction, -1);

                        SizeF textSize;
                        PointF[] textPoints;
                        Font font = ChartDrawingHelpers.ScaleFont(ruler.Renderer3D, this.scaleFactor);
                        SizeF size = ruler.MeasureText(sItem, font, new RectangleF(labelRect.X, labelRect.Y, float.MaxValue, float.MaxValue), ruler.LabelTextDirection, ruler.LabelRotationAngle, out textSize, out textPoints);
                        font.Dispose();

                        labelRect.Size = size;
                        labelBounds = RectangleF.Union(labelBounds, labelRect);
                    }
                }
                else if (radar != null)
                {
                    RadarValueAxis rv = (RadarValueAxis)axis;
                    bool facing = ChartRenderer2.IsPlotAreaFacing(plotArea);
                    // Radar labels are pushed sideways by the scaled ruler and label offsets, to
                    // the left when the plot faces the viewer. For example, 3 + 2 at scale 2 gives
                    // -10 when facing and +10 otherwise.
                    float labelOffset = (scaleFactor * (rv.RulerOffset + rv.LabelOffset));
                    for (int j = 0; j < radar.ValueMarks.Count; j++)
                    {
                        double value = radar.ValueMarks[j];
                        labelX = radar.PolarToX(0, value, true, true) + (facing ? -1 : 1) * labelOffset;
                        labelY = radar.PolarToY(0, value, true, true);

                        string sItem = ChartHelpers.GetRadarValueLabel(rv, value);
                        RectangleF labelRect = ruler.MeasureText(labelX, labelY, depth, sItem, labelGap, direction, -1);

                        SizeF textSize;
                        PointF[] textPoints;
                        Font font = ChartDrawingHelpers.ScaleFont(ruler.Renderer3D, this.scaleFactor);
                        SizeF size = ruler.MeasureText(sItem, font, new RectangleF(labelRect.X, labelRect.Y, float.MaxValue, float.MaxValue), ruler.LabelTextDirection, ruler.LabelRotationAngle, out textSize, out textPoints);
                        font.Dispose();

                        labelRect.Size = size;
                        labelBounds = RectangleF.Union(labelBounds, labelRect);
                    }
                }
                else if (polar != null)
                {
                    PolarRadiusAxis rv = (PolarRadiusAxis)axis;
                    bool facing = ChartRenderer2.IsPlotAreaFacing(plotArea);
                    float labelOffset = (scaleFactor * (rv.RulerOffset + rv.LabelOffset));
                    for (int j = 0; j < polar.RadialLabelValues.Count; j++)
                    {
                        double value = polar.RadialLabelValues[j];
                        // Polar radius labels are offset in the same way as radar labels, but are
                        // anchored using the polar mapper's own conversions of each radial label
                        // value.
                        labelX = polar.PointToX(0.25, value, false, true) + (facing ? -1 : 1) * labelOffset;
                        labelY = polar.PointToY(0.25, value, false, true);

                        string sItem = ChartHelpers.GetPolarRadiusLabel(rv, value);
                        RectangleF labelRect = ruler.MeasureText(labelX, labelY, depth, sItem, labelGap, direction, -1);

                        SizeF textSize;
                        PointF[] textPoints;
                        Font font = ChartDrawingHelpers.ScaleFont(ruler.Renderer3D, this.scaleFactor);
                        SizeF size = ruler.MeasureText(sItem, font, new RectangleF(labelRect.X, labelRect.Y, float.MaxValue, float.MaxValue), ruler.LabelTextDirection, ruler.LabelRotationAngle, out textSize, out textPoints);
                        font.Dispose();

                        labelRect.Size = size;
                        labelBounds = RectangleF.Union(labelBounds, labelRect);
                    }
                }

                // The Y result is flat at the depth from the ruler builder, covering both the
                // ruler line and every label.
                return new AxisTick(labelBounds.X, labelBounds.Y , depth, labelBounds.Right, labelBounds.Bottom, depth);
            }

            // Handles the remaining axis type, the depth axis, which only has a Cartesian model.
            // Radar and polar areas end with null.
            if (model != null)
            {
                float direction, labelGap, labelX, labelY, labelDepth, depthStart, depthEnd;

                if (plotArea is YPlotArea)
                {
                    ComputeIndexAxisRulerBounds((PlotContext2)model, (YPlotArea)plotArea, (IndexAxis)axis, out labelGap, out direction, out depthStart, out depthEnd, out labelX, out labelY);
                    // On a horizontal category area the ruler's x and y swap, so the projection
                    // below stays correct.
                    if (!((YPlotArea)plotArea).Vertical)
                    {
                        float swap = labelX;
                        labelX = labelY;
                        labelY = swap;
                    }
                }
                else if (plotArea is XYPlotArea)
                {
                    ComputeIndexRulerGeometry((CoordinateMapper3D)model, (XYPlotArea)plotArea, (IndexAxis)axis, out labelGap, out labelX, out labelY, out depthStart, out depthEnd);
                }
                else
                {
                    ComputeZRuler((Plot3DTransform)model, (XYZPlotArea)plotArea, (ValueAxis)axis, out direction, out labelX, out labelY, out depthStart, out depthEnd);
                }

                PointF front = ChartRenderer2.ProjectToScreen(labelX, labelY, depthStart);
                PointF back = ChartRenderer2.ProjectToScreen(labelX, labelY, depthEnd);
                // Min and Abs normalise the rectangle between the front and back projections, so
                // its size is never negative, whichever end projects higher or further left.
                RectangleF labelBounds = new RectangleF(Math.Min(front.X, back.X), Math.Min(front.Y, back.Y), Math.Abs(front.X - back.X), Math.Abs(front.Y - back.Y));

                ruler.GetMetrics(out labelX, out labelY, out labelDepth, out labelGap, out direction);

                for (int i = 0; i < model.Points.Count; i++)
                {
                    double value = model.Points[i];
                    labelDepth = model.ToDisplayY(value);

                    string sItem;
                    if (plotArea is YPlotArea)
                    {
                        // On category and XY areas each depth point is truncated to a series
                        // index. A point outside 0 to Series.Count - 1 gets an empty label instead
                        // of throwing.
                        int index = (int)value;
                        if (0 > index || index >= plotArea.Series.Count)
                            sItem = string.Empty;
                        else
                            sItem = ChartHelpers.GetSeriesNameForAxis((IndexAxis)axis, (YSeries)plotArea.Series[index]);
                    }
                    else if (plotArea is XYPlotArea)
                    {
                        int index = (int)value;
                        if (0 > index || index >= plotArea.Series.Count)
                            sItem = string.Empty;
                        else
                            sItem = ChartHelpers.GetXYSeriesNameForAxis((IndexAxis)axis, (XYSeries)plotArea.Series[index]);
                    }
                    else
                        sItem = ChartHelpers.GetValueAxisLabel((ValueAxis)axis, value);

                    // Depth labels are measured at the point's own depth, so each label sits where
                    // its series is drawn.
                    RectangleF labelRect = ruler.MeasureText(labelX, labelY, labelDepth, sItem, labelGap, direction, -1);

                    SizeF textSize;
                    PointF[] textPoints;
                    Font font = ChartDrawingHelpers.ScaleFont(ruler.Renderer3D, this.scaleFactor);
                    SizeF size = ruler.MeasureText(sItem, font, new RectangleF(labelRect.X, labelRect.Y, float.MaxValue, float.MaxValue), ruler.LabelTextDirection, ruler.LabelRotationAngle, out textSize, out textPoints);
                    font.Dispose();

                    labelRect.Size = size;
                    labelBounds = RectangleF.Union(labelBounds, labelRect);
                }

                // Unlike the other axes, this result spans from the ruler's start depth to its end
                // depth.
                return new AxisTick(labelBounds.X, labelBounds.Y, depthStart, labelBounds.Right, labelBounds.Bottom, depthEnd);
            }

            return null;
        }

        /// <summary>
        /// Gives the same placement as ComputeYAxisBounds but uses the renderer's own scaleFactor
        /// and does not return the tick direction. A hidden ruler gives zero in every output.
        /// </summary>
        private void ComputeRulerBounds(PlotContext2 context, YPlotArea plotArea, IndexAxis axis, out float start, out float end, out float position, out float depth)
        {
            if (axis.RulerVisible)
            {
                double wallPosition, depthPosition;
                float direction, wallOffset, depthOffset;
                AxisLayoutHelper.GetIndexWallLayout(plotArea, context, axis, out wallPosition, out direction, out wallOffset, out depthPosition, out depthOffset);

                depth = context.ToDisplayY(depthPosition, false) + depthOffset;
                start = context.ToDisplayX(0d, false);
                end = context.ToDisplayX(1d, false);
                position = context.ToPixels(wallPosition, false) + wallOffset + (scaleFactor * direction * axis.RulerOffset);
            }
            else
                start = end = position = depth = 0;
        }
        #endregion
    }
}
