/*
 * Measures, hit-tests and draws a value axis's labels and title, in 2D through a Plot2DTransform
 * or in 3D through a Plot3DTransform. The 2D paths get the axis fraction and sign from
 * AxisLayoutHelper.GetValueAxisPosition. They move the anchor outward by FontScale times the sign
 * times RulerOffset plus LabelOffset or TitleOffset, and flipped swaps which screen direction the
 * labels run along. The 3D paths branch on axisLine: Multiple uses the bottom-wall layout along
 * Steps, Extended the side-wall layout along Ticks, and Single a depth-edge anchor along Points.
 * GetMetrics computes the shared 3D anchor and alignment, which MeasureLabelExtent and PaintLabels
 * reuse while changing one coordinate per label.
 */
using FarPoint.Win.Chart;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class ValueAxisRenderer : AxisPainterBase
{
    /// <summary>
    /// Set only by the 2D constructors; every 2D path reads it.
    /// </summary>
    private Plot2DTransform transform2D;

    /// <summary>
    /// Set only by the 3D constructors; every 3D path (axisLine branches, GetMetrics,
    /// PaintRotatedTitle) reads it.
    /// </summary>
    private Plot3DTransform transform3D;

    private XYZPlotArea plotArea;

    /// <summary>
    /// Chooses the 3D layout: Multiple, Extended or Single. Any other value makes the 3D measure
    /// and paint methods produce nothing, while GetMetrics falls back to the depth anchor.
    /// </summary>
    private SelectionMode2 axisLine;

    /// <summary>
    /// Set only by the first 2D constructor and false otherwise. When true, labels run along Ticks
    /// in the other screen direction instead of along Steps.
    /// </summary>
    private bool flipped;

    /// <summary>
    /// 直交座標用
    /// </summary>
    /// <param name="axis"></param>
    /// <param name="rangeInfo"></param>
    /// <param name="valueRuler"></param>
    /// <param name="plotarea"></param>
    /// <param name="flippedx"></param>
    /// <param name="isXRuler"></param>
    internal ValueAxisRenderer(ValueAxis axis, Plot2DTransform rangeInfo, ChartStyleResolver valueRuler, XYZPlotArea plotarea, bool flippedx,
        bool isXRuler)
        : this(axis, valueRuler, plotarea, isXRuler)
    {
        // The chained private constructor has already stored the plot area; this one adds the 2D
        // transform and the flipped flag and leaves transform3D null.
        transform2D = rangeInfo;
        flipped = flippedx;
    }

    /// <summary>
    /// 3D座標用
    /// </summary>
    /// <param name="axis"></param>
    /// <param name="rangeInfo"></param>
    /// <param name="valueRuler"></param>
    /// <param name="plotarea"></param>
    /// <param name="axisLine"></param>
    /// <param name="isXRuler"></param>
    internal ValueAxisRenderer(ValueAxis axis, Plot3DTransform rangeInfo, ChartStyleResolver valueRuler, XYZPlotArea plotarea, SelectionMode2 axisLine,
        bool isXRuler)
        : this(axis, valueRuler, plotarea, isXRuler)
    {
        // The 3D version stores the transform and the layout mode; flipped stays false.
        transform3D = rangeInfo;
        this.axisLine = axisLine;
    }

    private ValueAxisRenderer(ValueAxis axis, ChartStyleResolver valueRuler, XYZPlotArea plotarea, bool isXRuler)
        : base(axis, valueRuler, isXRuler)
    {
        // Shared by the two constructors above, so plotArea is set before their bodies run.
        plotArea = plotarea;
    }

    internal ValueAxisRenderer(ValueAxis axis, XYZPlotArea plotarea, Plot2DTransform pRange)
        : base(axis, new ChartStyleResolver(), false)
    {
        transform2D = pRange;
        plotArea = plotarea;
        CaptureAxisStyle();
    }

    internal ValueAxisRenderer(ValueAxis axis, XYZPlotArea plotarea, Plot3DTransform pPolarRange)
        : base(axis, new ChartStyleResolver(), false)
    {
        transform3D = pPolarRange;
        plotArea = plotarea;
        CaptureAxisStyle();
    }

    private IChartDataModel DataModel
    {
        // Returns whichever transform was set, preferring the 2D one; it is null only if neither
        // constructor branch supplied one.
        get {
            if (transform2D != null)
            {
                return this.transform2D;
            }
            return this.transform3D;
        }
    }

    /// <summary>
    /// 軸の描画.
    /// </summary>
    /// <param name="graph"></param>
    public override void Paint(Graphics graph, float dpi)
    {
        RectangleF actualBounds;
        // Painting is hit-testing in Paint mode; the point is ignored and the bounds are thrown
        // away.
        this.PaintOrHitTest(graph, dpi, 0, 0, PaintMode.Paint, out actualBounds);
    }

    public bool PaintOrHitTest(Graphics graph, float dpi, float x, float y, PaintMode mode,
        out RectangleF actualBounds)
    {
        // The base painter runs first. In Paint mode each label is drawn. In any other mode the
        // label rectangles are merged into actualBounds, and in Erase mode the method returns true
        // at the first label containing (x, y).
        base.Paint(graph, dpi);
        ValueAxis axis = base.UseSolidFill as ValueAxis;
        bool flag = mode == PaintMode.Paint;
        bool flag2 = mode == PaintMode.Erase;
        actualBounds = RectangleF.Empty;
        if (!this.flipped)
        {
            double num;
            float num2;
            AxisLayoutHelper.GetValueAxisPosition(axis, this.transform2D, out num, out num2);
            // Alignment is 0 for a negative sign and 1 otherwise, so labels sit on the side the
            // sign points to.
            float angle = (num2 < 0f) ? 0f : 1f;
            // The axis fraction is turned into pixels, moved, and turned back. Example: FontScale
            // 1, sign -1, RulerOffset 4 and LabelOffset 2 move it 6 pixels back.
            float num3 = this.transform2D.ToValueX(this.transform2D.ToPixels(num, false) + ((LabelTextRenderer)this).FontScale * num2 * (axis.RulerOffset + axis.LabelOffset));
            foreach (double num4 in this.transform2D.Steps)
            {
                float x2 = this.transform2D.ToValueY(this.transform2D.ToDisplayX(num4));
                string text = ChartHelpers.GetValueAxisLabel(axis, num4);
                RectangleF bounds = this.MeasureLabel(graph, x2, num3, text, 0.5f, angle, -1);
                if (flag)
                {
                    this.DrawLabelText(graph, bounds, text, dpi, -1);
                }
                else
                {
                    if (actualBounds.IsEmpty)
                    {
                        actualBounds = bounds;
                    }
                    else
                    {
                        actualBounds = RectangleF.Union(actualBounds, bounds);
                    }
                    if (flag2 && bounds.Contains(x, y))
                    {
                        return true;
                    }
                }
            }
        }
        else
        {
            double num5;
            float num6;
            AxisLayoutHelper.GetValueAxisPosition(axis, this.transform2D, out num5, out num6);
            // With flipped set the alignment rule is reversed and labels run along Ticks; the
            // fixed coordinate goes first in MeasureLabel.
            float angle2 = (num6 < 0f) ? 1f : 0f;
            float y2 = this.transform2D.ToValueY(this.transform2D.ToDisplayX(num5, false) + ((LabelTextRenderer)this).FontScale * num6 * (axis.RulerOffset + axis.LabelOffset));
            foreach (double num7 in this.transform2D.Ticks)
            {
                float num8 = this.transform2D.ToValueX(this.transform2D.ToPixels(num7));
                string text2 = ChartHelpers.GetValueAxisLabel(axis, num7);
                RectangleF bounds2 = this.MeasureLabel(graph, y2, num8, text2, angle2, 0.5f, -1);
                if (flag)
                {
                    this.DrawLabelText(graph, bounds2, text2, dpi, -1);
                }
                else
                {
                    if (actualBounds.IsEmpty)
                    {
                        actualBounds = bounds2;
                    }
                    else
                    {
                        actualBounds = RectangleF.Union(actualBounds, bounds2);
                    }
                    if (flag2 && bounds2.Contains(x, y))
                    {
                        return true;
                    }
                }
            }
        }
        // Reached after all labels without a hit, and always in Paint mode.
        return false;
    }

    internal RectangleF MeasureTitle(Graphics g)
    {
        ValueAxis valueAxis = base.UseSolidFill as ValueAxis;
        // No axis, a hidden title or an empty title all measure as empty.
        if (valueAxis == null || !valueAxis.TitleVisible || string.IsNullOrEmpty(valueAxis.Title))
        {
            return RectangleF.Empty;
        }
        RectangleF result = RectangleF.Empty;
        if (this.TitleFont == null)
        {
            // A default font is stored on the renderer when none is set, so later title calls
            // reuse it.
            this.TitleFont = new Font("Arial", 9f);
        }
        if (!this.flipped)
        {
            float num = 0f;
            // The sign here is fixed at 0, so alignment is always 1 unflipped and 0 flipped; the
            // title is measured at the origin, and only its size is used.
            float angle = (num < 0f) ? 0f : 1f;
            string title = valueAxis.Title;
            result = this.MeasureTitle(g, 0f, 0f, title, 0.5f, angle);
        }
        else
        {
            float num2 = 0f;
            float angle2 = (num2 < 0f) ? 1f : 0f;
            string title2 = valueAxis.Title;
            result = this.MeasureTitle(g, 0f, 0f, title2, angle2, 0.5f);
        }
        return result;
    }

    internal RectangleF MeasureAxisTitle(Graphics g)
    {
        ValueAxis valueAxis = base.UseSolidFill as ValueAxis;
        if (valueAxis == null || !valueAxis.TitleVisible || string.IsNullOrEmpty(valueAxis.Title))
        {
            return RectangleF.Empty;
        }
        // Bottom-wall layout: the title is centred along X and pushed out from the wall position
        // by TitleOffset. Its depth is the wall fraction plus the wall space.
        if (this.axisLine == SelectionMode2.Multiple)
        {
            double num;
            float num2, num3;
            double num5;
            float num6;
            AxisLayoutHelper.GetBottomWallLayout(this.plotArea, this.transform3D, valueAxis, out num, out num2, out num3, out num5, out num6);

            float angle = (num2 < 0f) ? 0f : 1f;
            float x = this.transform3D.ToDisplayX(0.5, false);
            float y = this.transform3D.ToPixels(num, false) + num3 + ((LabelTextRenderer)this).FontScale * num2 * (valueAxis.RulerOffset + valueAxis.TitleOffset);
            float z = this.transform3D.ToDisplayY(num5, false) + num6;
            string title = valueAxis.Title;
            return this.MeasureTextIfHandle(x, y, z, title, 0.5f, angle);
        }
        if (this.axisLine == SelectionMode2.Extended)
        {
            // Side-wall layout: the alignment reverses when the plot area is not facing. The title
            // is centred vertically and placed beside the wall.
            bool flag2 = ChartRenderer2.IsXYZPlotAreaFacing(this.plotArea);
            double num7, num8;
            float num9, num10, num11;
            AxisLayoutHelper.GetSideWallLayout(this.plotArea, this.transform3D, valueAxis, out num7, out num9, out num10, out num8, out num11);

            float angle2 = (num9 < 0f) ? 1f : 0f;
            if (!flag2)
            {
                angle2 = 1f - angle2;
            }
            float x2 = this.transform3D.ToDisplayX(num7, false) + num10 + ((LabelTextRenderer)this).FontScale * num9 * (valueAxis.RulerOffset + valueAxis.TitleOffset);
            float y2 = this.transform3D.ToPixels(0.5, false);
            float z2 = this.transform3D.ToDisplayY(num8, false) + num11;
            string title2 = valueAxis.Title;
            return this.MeasureTextIfHandle(x2, y2, z2, title2, angle2, 0.5f);
        }
        if (this.axisLine == SelectionMode2.Single)
        {
            // Single layout: Near puts the title on the near depth edge and anything else on the
            // far edge, centred in depth.
            bool left = valueAxis.Location == AxisLocation.Near;
            double num12, num13;
            float num14, num15, num16;
            ComputeDepthAxisAnchor(left, out num12, out num13, out num14, out num15, out num16);
            float angle3 = left ? 0f : 1f;
            float x3 = this.transform3D.ToDisplayX(num12, false) + num15;
            float y3 = this.transform3D.ToPixels(num13, false) + num16 + ((LabelTextRenderer)this).FontScale * num14 * (valueAxis.RulerOffset + valueAxis.TitleOffset);
            float z3 = this.transform3D.ToDisplayY(0.5, false);
            string title3 = valueAxis.Title;
            return this.MeasureTextIfHandle(x3, y3, z3, title3, 0.5f, angle3);
        }
        // Any other axisLine has no title area.
        return RectangleF.Empty;
    }

    internal RectangleF MeasureLabels(Graphics g, PaintMode mode)
    {
        ValueAxis valueAxis = base.UseSolidFill as ValueAxis;
        // Hidden labels, or a missing axis, measure as empty.
        if (valueAxis == null || !valueAxis.LabelVisible)
        {
            return RectangleF.Empty;
        }
        float num = 0f;
        float num2 = 0f;
        if (!this.flipped)
        {
            double num3;
            float num4;
            AxisLayoutHelper.GetValueAxisPosition(valueAxis, this.transform2D, out num3, out num4);
            float angle = (num4 < 0f) ? 0f : 1f;
            float y = this.transform2D.ToValueX(this.transform2D.ToPixels(num3, false) + ((LabelTextRenderer)this).FontScale * num4 * (valueAxis.RulerOffset + valueAxis.LabelOffset));
            foreach (double num5 in this.transform2D.Steps)
            {
                float x2 = this.transform2D.ToValueY(this.transform2D.ToDisplayX(num5));
                string text = ChartHelpers.GetValueAxisLabel(valueAxis, num5);
                RectangleF rectangleF = this.MeasureLabel(g, x2, y, text, 0.5f, angle, -1);
                // Keeps the largest label width and height separately, so the result is a size at
                // the origin rather than a union of positions.
                num = System.Math.Max(rectangleF.Width, num);
                num2 = System.Math.Max(rectangleF.Height, num2);
            }
        }
        else
        {
            double num6;
            float num7;
            AxisLayoutHelper.GetValueAxisPosition(valueAxis, this.transform2D, out num6, out num7);
            float angle2 = (num7 < 0f) ? 1f : 0f;
            float x3 = this.transform2D.ToValueY(this.transform2D.ToDisplayX(num6, false) + ((LabelTextRenderer)this).FontScale * num7 * (valueAxis.RulerOffset + valueAxis.LabelOffset));
            foreach (double num8 in this.transform2D.Ticks)
            {
                float y2 = this.transform2D.ToValueX(this.transform2D.ToPixels(num8));
                string text2 = ChartHelpers.GetValueAxisLabel(valueAxis, num8);
                RectangleF rectangleF2 = this.MeasureLabel(g, x3, y2, text2, angle2, 0.5f, -1);
                num = System.Math.Max(rectangleF2.Width, num);
                num2 = System.Math.Max(rectangleF2.Height, num2);
            }
        }
        return new RectangleF(0f, 0f, num, num2);
    }

    internal RectangleF MeasureLabelExtent(Graphics g)
    {
        ValueAxis valueAxis = base.UseSolidFill as ValueAxis;
        if (valueAxis == null || !valueAxis.LabelVisible)
        {
            return RectangleF.Empty;
        }
        if (this.axisLine == SelectionMode2.Multiple)
        {
            // GetMetrics gives the shared anchor and alignment; each Step then replaces only the X
            // coordinate, and the label rectangles are merged.
            float dpi, space, space2, angle, outlineWidth;
            this.GetMetrics(out dpi, out space, out space2, out angle, out outlineWidth);
            RectangleF result = RectangleF.Empty;
            for (int i = 0, count = this.transform3D.Steps.Count; i < count; i++)
            {
                double num3 = this.transform3D.Steps[i];
                dpi = this.transform3D.ToDisplayX(num3);
                string text = ChartHelpers.GetValueAxisLabel(valueAxis, num3);
                RectangleF rect = this.MeasureText(dpi, space, space2, text, angle, outlineWidth, -1);
                if (result.IsEmpty)
                {
                    result = rect;
                }
                else
                {
                    result = RectangleF.Union(result, rect);
                }
            }
            return result;
        }
        if (this.axisLine == SelectionMode2.Extended)
        {
            float dpi2, space3, space4, angle2, outlineWidth2;
            this.GetMetrics(out dpi2, out space3, out space4, out angle2, out outlineWidth2);

            RectangleF result2 = RectangleF.Empty;
            for (int j = 0, count2 = this.transform3D.Ticks.Count; j < count2; j++)
            {
                double num4 = this.transform3D.Ticks[j];
                // In the Extended layout, each Tick replaces only the vertical pixel coordinate.
                space3 = this.transform3D.ToPixels(num4);
                string text2 = ChartHelpers.GetValueAxisLabel(valueAxis, num4);
                RectangleF rect2 = this.MeasureText(dpi2, space3, space4, text2, angle2, outlineWidth2, -1);
                if (result2.IsEmpty)
                {
                    result2 = rect2;
                }
                else
                {
                    result2 = RectangleF.Union(result2, rect2);
                }
            }
            return result2;
        }
        if (this.axisLine == SelectionMode2.Single)
        {
            float dpi3, space5, space6, angle3, outlineWidth3;
            this.GetMetrics(out dpi3, out space5, out space6, out angle3, out outlineWidth3);
            RectangleF result3 = RectangleF.Empty;
            for (int k = 0, count3 = this.transform3D.Points.Count; k < count3; k++)
            {
                double num5 = this.transform3D.Points[k];
                // In the Single layout, each Point replaces only the depth coordinate.
                space6 = this.transform3D.ToDisplayY(num5);
                string text3 = ChartHelpers.GetValueAxisLabel(valueAxis, num5);
                RectangleF rect3 = this.MeasureText(dpi3, space5, space6, text3, angle3, outlineWidth3, -1);
                if (result3.IsEmpty)
                {
                    result3 = rect3;
                }
                else
                {
                    result3 = RectangleF.Union(result3, rect3);
                }
            }
            return result3;
        }
        return RectangleF.Empty;
    }

    /// <summary>
    /// 軸のタイトルを描画.
    /// </summary>
    /// <param name="g"></param>
    public override void PaintTitle(Graphics g, float dpi)
    {
        // This 2D title path centres the title at fraction 0.5 along the axis and moves it out by
        // TitleOffset.
        base.PaintTitle(g, dpi);
        ValueAxis valueAxis = base.UseSolidFill as ValueAxis;
        if (!this.flipped)
        {
            double num;
            float num2, num3, num4;
            AxisLayoutHelper.GetValueAxisPosition(valueAxis, this.transform2D, out num, out num2);
            float angle = (num2 < 0f) ? 0f : 1f;
            num3 = this.transform2D.ToValueY(this.transform2D.ToDisplayX(0.5, false));
            num4 = this.transform2D.ToValueX(this.transform2D.ToPixels(num, false) + ((LabelTextRenderer)this).FontScale * num2 * (valueAxis.RulerOffset + valueAxis.TitleOffset));
            string title = valueAxis.Title;
            RectangleF bounds = this.MeasureTitle(g, num3, num4, title, 0.5f, angle);
            this.DrawTitle(g, bounds, title, dpi);
        }
        else
        {
            double num5;
            float num6;
            AxisLayoutHelper.GetValueAxisPosition(valueAxis, this.transform2D, out num5, out num6);
            // Flipped uses the reversed alignment rule and swaps the coordinate roles, as the
            // label paths do.
            float angle2 = (num6 < 0f) ? 1f : 0f;
            float y = this.transform2D.ToValueY(this.transform2D.ToDisplayX(num5, false) + ((LabelTextRenderer)this).FontScale * num6 * (valueAxis.RulerOffset + valueAxis.TitleOffset));
            float num7 = this.transform2D.ToValueX(this.transform2D.ToPixels(0.5, false));
            string title2 = valueAxis.Title;
            RectangleF bounds2 = this.MeasureTitle(g, y, num7, title2, angle2, 0.5f);
            this.DrawTitle(g, bounds2, title2, dpi);
        }
    }

    public override void GetMetrics(out float dpi, out float space, out float space1, out float angle, out float outlineWidth)
    {
        double num;
        // This overload drops the axis fraction.
        this.GetMetrics(out dpi, out space, out space1, out angle, out outlineWidth, out num);
    }

    public override void GetMetrics(out float dpi, out float space, out float space1, out float angle,
        out float outlineWidth, out double num)
    {
        // The outputs are the 3D anchor (X, vertical, depth), then horizontal and vertical
        // alignment in the angle and outlineWidth slots, plus the axis fraction in num.
        num = 0.0;
        ValueAxis valueAxis = base.UseSolidFill as ValueAxis;
        if (this.axisLine == SelectionMode2.Multiple)
        {
            double num2, num5;
            float num3, num4;
            // outlineWidth first receives the direction sign, which sets the offset and then
            // becomes vertical alignment: sign -1 gives 0.
            AxisLayoutHelper.GetBottomWallLayout(this.plotArea, this.transform3D, valueAxis, out num2, out outlineWidth, out num3, out num5, out num4);
            num = num2;
            float num6 = (outlineWidth < 0f) ? 0f : 1f;
            space = this.transform3D.ToPixels(num2, false) + num3 + ((LabelTextRenderer)this).FontScale * outlineWidth * (valueAxis.RulerOffset + valueAxis.LabelOffset);
            space1 = this.transform3D.ToDisplayY(num5, false) + num4;
            dpi = 0f;
            angle = 0.5f;
            outlineWidth = num6;
            return;
        }
        if (this.axisLine == SelectionMode2.Extended)
        {
            bool flag = ChartRenderer2.IsXYZRotationBackFacing(this.plotArea);
            bool flag3 = ChartRenderer2.IsXYZPlotAreaFacing(this.plotArea);
            double num7, num8;
            float num9, num10, num11;
            // angle first receives the sign. Alignment is 1 for a negative sign, and it reverses
            // only when the plot area is neither facing nor back-facing.
            AxisLayoutHelper.GetSideWallLayout(this.plotArea, this.transform3D, valueAxis, out num7, out angle, out num9, out num8, out num10);
            num = num7;
            dpi = this.transform3D.ToDisplayX(num7, false) + num9 + ((LabelTextRenderer)this).FontScale * angle * (valueAxis.RulerOffset + valueAxis.LabelOffset);
            space1 = this.transform3D.ToDisplayY(num8, false) + num10;
            space = 0f;
            num11 = ((angle < 0f) ? 1f : 0f);
            if (!flag3 && !flag)
            {
                num11 = 1f - num11;
            }
            angle = num11;
            outlineWidth = 0.5f;
            return;
        }
        // Single and any other axisLine use the depth-edge anchor; num reports its vertical
        // fraction.
        bool left = valueAxis.Location == AxisLocation.Near;
        double num12, num13;
        float num15, num16;
        ComputeDepthAxisAnchor(left, out num12, out num13, out outlineWidth, out num15, out num16);
        num = num13;
        float num17 = left ? 0f : 1f;
        dpi = this.transform3D.ToDisplayX(num12, false) + num15;
        space = this.transform3D.ToPixels(num13, false) + num16 + ((LabelTextRenderer)this).FontScale * outlineWidth * (valueAxis.RulerOffset + valueAxis.LabelOffset);
        space1 = 0f;
        angle = 0.5f;
        outlineWidth = num17;
    }

    public override void PaintLabels(float dpi)
    {
        // Each layout fetches the shared metrics once and changes one coordinate per label. When
        // UseSolidFill is set, each label first gets its own color from GetAxisLabelPickColor,
        // keyed by a constant for the layout mode and the label's index.
        base.PaintLabels(dpi);
        ValueAxis valueAxis = base.UseSolidFill as ValueAxis;
        if (this.axisLine == SelectionMode2.Multiple)
        {
            float num5, num6, num8, num9, num10;
            this.GetMetrics(out num5, out num6, out num8, out num9, out num10);
            for (int i = 0, count = this.transform3D.Steps.Count; i < count; i++)
            {
                double num13 = this.transform3D.Steps[i];
                num5 = this.transform3D.ToDisplayX(num13);
                string text = ChartHelpers.GetValueAxisLabel(valueAxis, num13);
                if (((LabelTextRenderer)this).UseSolidFill)
                {
                    ((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(this.plotArea, valueAxis, 216172782113783808uL, i);
                }
                RectangleF bounds = this.MeasureText(num5, num6, num8, text, num9, num10, -1);
                // Labels are drawn against the transform's PlotBounds.
                this.DrawLabel(bounds, text, this.transform3D.PlotBounds, -1);
            }
            return;
        }
        if (this.axisLine == SelectionMode2.Extended)
        {
            float num7, num8, num11, num12, num13;
            this.GetMetrics(out num7, out num8, out num11, out num12, out num13);
            for (int j = 0, count2 = this.transform3D.Ticks.Count; j < count2; j++)
            {
                double num14 = this.transform3D.Ticks[j];
                num8 = this.transform3D.ToPixels(num14);
                string text2 = ChartHelpers.GetValueAxisLabel(valueAxis, num14);
                if (((LabelTextRenderer)this).UseSolidFill)
                {
                    ((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(this.plotArea, valueAxis, 288230376151711744uL, j);
                }
                RectangleF bounds2 = this.MeasureText(num7, num8, num11, text2, num12, num13, -1);
                this.DrawLabel(bounds2, text2, this.transform3D.PlotBounds, -1);
            }
            return;
        }
        if (this.axisLine == SelectionMode2.Single)
        {
            float num9, num10, num14, num15, num16;
            this.GetMetrics(out num9, out num10, out num14, out num15, out num16);
            for (int k = 0, count3 = this.transform3D.Points.Count; k < count3; k++)
            {
                double num17 = this.transform3D.Points[k];
                num14 = this.transform3D.ToDisplayY(num17);
                string text3 = ChartHelpers.GetValueAxisLabel(valueAxis, num17);
                if (((LabelTextRenderer)this).UseSolidFill)
                {
                    ((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(this.plotArea, valueAxis, 360287970189639680uL, k);
                }
                RectangleF bounds3 = this.MeasureText(num9, num10, num14, text3, num15, num16, -1);
                this.DrawLabel(bounds3, text3, this.transform3D.PlotBounds, -1);
            }
        }
    }

    private void ComputeDepthAxisAnchor(bool left, out double dpi3, out double p, out float angle, out float space, out float space1)
    {
        Wall sw = this.plotArea.SideWall;
        Wall bw = this.plotArea.BottomWall;
        bool flip = ChartRenderer2.IsXYZRotationBackFacing(this.plotArea);
        // Near: the X fraction is 0, or 1 when back-facing; the vertical fraction is 0 and the
        // sign -1. The other edge mirrors these.
        dpi3 = left ? (flip ? 1.0 : 0.0) : (flip ? 0.0 : 1.0);
        p = left ? 0 : 1.0;
        angle = left ? -1f : 1f;
        // Only the far edge gets a side-wall X offset, negative when back-facing. Example:
        // back-facing with a visible width of 5 gives -5. Only the near edge drops by the bottom
        // wall width.
        space = left ? 0f : (sw.Visible ? (flip ? -1f : 1f) * sw.Width : 0f);
        space1 = left ? bw.Visible ? -bw.Width : 0f : 0f;
    }

    public override void PaintRotatedTitle(float dpi)
    {
        // Uses the same three layouts as MeasureAxisTitle but draws the result against PlotBounds;
        // any other axisLine draws nothing.
        base.PaintRotatedTitle(dpi);
        ValueAxis valueAxis = base.UseSolidFill as ValueAxis;
        if (this.axisLine == SelectionMode2.Multiple)
        {
            double num, num5;
            float num2, num3, num4;
            AxisLayoutHelper.GetBottomWallLayout(this.plotArea, this.transform3D, valueAxis, out num, out num2, out num3, out num5, out num4);

            float angle = (num2 < 0f) ? 0f : 1f;
            float x = this.transform3D.ToDisplayX(0.5, false);
            float y = this.transform3D.ToPixels(num, false) + num3 + ((LabelTextRenderer)this).FontScale * num2 * (valueAxis.RulerOffset + valueAxis.TitleOffset);
            float z = this.transform3D.ToDisplayY(num5, false) + num4;
            string title = valueAxis.Title;
            RectangleF z2 = this.MeasureTextIfHandle(x, y, z, title, 0.5f, angle);
            this.DrawTitleText(z2, title, this.transform3D.PlotBounds);
        }
        else {
            if (this.axisLine == SelectionMode2.Extended) {
                bool flag2 = ChartRenderer2.IsXYZPlotAreaFacing(this.plotArea);
                double num6, num7;
                float num8, num9, num10;
                AxisLayoutHelper.GetSideWallLayout(this.plotArea, this.transform3D, valueAxis, out num6, out num8, out num9, out num7, out num10);

                float angle2 = (num8 < 0f) ? 1f : 0f;
                if (!flag2)
                {
                    angle2 = 1f - angle2;
                }
                float x2 = this.transform3D.ToDisplayX(num6, false) + num9 + ((LabelTextRenderer)this).FontScale * num8 * (valueAxis.RulerOffset + valueAxis.TitleOffset);
                float y2 = this.transform3D.ToPixels(0.5, false);
                float z3 = this.transform3D.ToDisplayY(num7, false) + num10;
                string title2 = valueAxis.Title;
                RectangleF z4 = this.MeasureTextIfHandle(x2, y2, z3, title2, angle2, 0.5f);
                this.DrawTitleText(z4, title2, this.transform3D.PlotBounds);
            }
            else {
                if (this.axisLine == SelectionMode2.Single) {
                    bool left = valueAxis.Location == AxisLocation.Near;
                    double num11, num12;
                    float num13, num14, num15;
                    ComputeDepthAxisAnchor(left, out num11, out num12, out num13, out num14, out num15);

                    float angle3 = left ? 0f : 1f;
                    float x3 = this.transform3D.ToDisplayX(num11, false) + num14;
                    float y3 = this.transform3D.ToPixels(num12, false) + num15 + ((LabelTextRenderer)this).FontScale * num13 * (valueAxis.RulerOffset + valueAxis.TitleOffset);
                    float z5 = this.transform3D.ToDisplayY(0.5, false);
                    string title3 = valueAxis.Title;
                    RectangleF z6 = this.MeasureTextIfHandle(x3, y3, z5, title3, 0.5f, angle3);
                    this.DrawTitleText(z6, title3, this.transform3D.PlotBounds);
                }
            }
        }
    }
}
