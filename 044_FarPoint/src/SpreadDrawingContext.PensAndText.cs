/*
 * Turns the library's pens, rich text, icons and clip regions into System.Drawing and GDI text
 * calls on this context's graphics. Strokes flow from CreateStrokePen, which picks a brush, maps
 * dash, join, cap, alignment and compound settings, and hands arrowheads to ApplyLineEnd;
 * BuildCompoundArray converts line-style weights into cumulative fractions. Text flows from
 * DrawText(TextDocument) through DrawRichText, which routes single-font text to DrawTextInternal
 * and mixed runs to a direct windowsGraphics.DrawText call. Every text path sets PreserveTransform
 * on windowsGraphics, brackets drawing with StartGdiPrinting/StopGdiPrinting while printing, and
 * then restores the previous PreserveTransform value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.UI;
using Filters = GrapeCity.Spreadsheet.Imaging.Filters;

internal sealed partial class SpreadDrawingContext : IDrawingContext
{
    /// <summary>
    /// Explicit interface property that reads and writes IsEffectless, so callers holding only
    /// IDrawingContext can switch effects off.
    /// </summary>
    bool IDrawingContext.Effectless
    {
        get { return IsEffectless; }
        set { IsEffectless = value; }
    }

    /// <summary>
    /// Builds a GDI+ ColorBlend from gradient stops. It expects at least one stop, since list[0] is
    /// read before any count check. The stops are sorted, and the first and last colours are
    /// repeated at 0 and 1 so the blend always spans the whole range. Positions are rounded to two
    /// decimals. When color is false every colour is converted to grayscale.
    /// </summary>
    static System.Drawing.Drawing2D.ColorBlend CreateGradientBlend(IWorkbook workbook, SchemeGradientStop[] gradientStops, bool normalOrder, bool color)
    {
        var colorBlend = new System.Drawing.Drawing2D.ColorBlend();
        List<SchemeGradientStop> list = new List<SchemeGradientStop>(gradientStops);
        list.Sort();
        // Pads the start of the gradient: for example, a lone first stop at 0.2 gets a copy at 0,
        // so the area before it shows the same colour.
        if (list[0].Position > 0.0)
        {
            var v = list[0];
            v.Position = 0;
            list.Insert(0, v);
        }
        if (list[list.Count - 1].Position < 1)
        {
            var v = list[list.Count - 1];
            v.Position = 1;
            list.Add(v);
        }

        var positions = new float[list.Count];
        var colors = new System.Drawing.Color[list.Count];
        if (normalOrder)
        {
            for (int i = 0; i < list.Count; i++)
            {
                positions[i] = (float)Math.Round(list[i].Position, 2);
                colors[i] = list[i].Color.ToGdiColor(workbook);
                if (!color)
                {
                    colors[i] = ToGrayscaleColor(colors[i]);
                }
            }
        }
        else
        {
            // The reversed branch mirrors the gradient. Stops 0 red, 0.2 red, 0.7 blue, 1 blue
            // give positions 0, 0.3, 0.8, 1 with colours blue, blue, red, red. Positions stay
            // ascending because 1 - p is written from the back of the array.
            for (int i = 0; i < list.Count; i++)
            {
                positions[positions.Length - 1 - i] = normalOrder ? (float)Math.Round(list[i].Position, 2) : 1f - (float)Math.Round(list[i].Position, 2);
                colors[i] = list[list.Count - 1 - i].Color.ToGdiColor(workbook);
                if (!color)
                {
                    colors[i] = ToGrayscaleColor(colors[i]);
                }
            }
        }
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;

        return colorBlend;
    }

    /// <summary>
    /// Instance shortcut for CreateStrokePen using this context's workbook, a scale of 1 and black
    /// as the pattern colour. The selected argument does not affect the result.
    /// </summary>
    System.Drawing.Pen CreatePen(GrapeCity.Drawing.Pen pen, RectangleF bounds, ShapeVisual visual = null, bool selected = false, bool antialiasing = true)
    {
        return CreateStrokePen(workbook, pen, bounds, visual, 1, antialiasing, System.Drawing.Color.Black);
    }

    /// <summary>
    /// Builds a GDI+ pen from a library pen, or returns null when nothing should be drawn. That
    /// happens for a missing, NoPen or invisible pen, for GroupPen without a groupPen, and when no
    /// brush can be made. The caller owns the returned pen.
    /// </summary>
    internal static System.Drawing.Pen CreateStrokePen(IWorkbook workbook, GrapeCity.Drawing.Pen pen, RectangleF bounds, ShapeVisual visual, double scale, bool antialiasing, System.Drawing.Color patternColor, System.Drawing.Pen groupPen = null, bool smoothCompound = true)
    {
        if (pen == null || pen == GrapeCity.Drawing.Pen.NoPen || !pen.Visible)
        {
            return null;
        }

        bool isGroupPen = pen == GrapeCity.Drawing.Pen.GroupPen;

        if (isGroupPen && groupPen == null)
        {
            return null;
        }

        // GroupPen takes its width from the supplied groupPen. The scaled width is clamped to at
        // least 1 device unit: 0.5 at scale 1 becomes 1, and 2 at scale 1.5 becomes 3.
        double penWidth = isGroupPen ? groupPen.Width : pen.Width;
        if (scale != 1)
        {
            penWidth *= scale;
        }
        penWidth = (float)Math.Max(penWidth, 1.0);
        System.Drawing.Brush brush;
        System.Drawing.Pen stockPen;

        // Only pens with a real brush get dash, join, alignment and compound settings. Otherwise
        // the pen is created with Color.Empty and receives only caps and arrowheads.
        bool isPatternFill = pen.Brush != GrapeCity.Drawing.Brush.Empty;

        if (isPatternFill)
        {
            if (visual == null)
            {
                // An inset stroke lies inside the shape, so the brush bounds are grown by the
                // unscaled pen width on every side to keep the brush covering the whole line.
                if (pen.Alignment == PenAlignment.Inset)
                {
                    //when drawing line, need adjust by width
                    var inflate = (float)pen.Width;
                    bounds.Inflate(inflate, inflate);
                }
                brush = CreateDrawingBrush(workbook, pen.Brush, bounds, null, antialiasing, patternColor, null);
            }
            else
            {
                // With a visual, the brush comes from CreateBrushArray and its first element is
                // used. A group pen draws with the group's brush taken from groupPen.
                System.Drawing.Brush[] brushes = isGroupPen ? CreateBrushArray(workbook, GrapeCity.Drawing.Brush.Group, true, visual, groupPen.Brush, antialiasing, System.Drawing.Color.Black) : CreateBrushArray(workbook, pen.Brush, true, visual, null, antialiasing, System.Drawing.Color.Black);
                brush = brushes == null ? null : brushes[0];
            }
            if (brush == null)
            {
                return null;
            }

            stockPen = new System.Drawing.Pen(brush, (float)penWidth);
            switch (pen.DashStyle)
            {
                case DashStyle.Flat:
                    stockPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    stockPen.DashPattern = ScratchBufferA;
                    break;
                case DashStyle.Star:
                    stockPen.DashPattern = ScratchBufferB;
                    break;
                case DashStyle.Round:
                    stockPen.DashPattern = DashDotPattern;
                    break;
                case DashStyle.DashDot:
                    stockPen.DashPattern = DashDotDotPattern;
                    break;
                case DashStyle.LongDash:
                    stockPen.DashPattern = LongDashDotPattern;
                    break;
                case DashStyle.LongDashDot:
                    stockPen.DashPattern = DashDotDotPattern2;
                    break;
                case DashStyle.DashStyleWPF:
                    stockPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    break;
                case DashStyle.DotStyleWPF:
                    stockPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    break;
                case DashStyle.DashDotStyleWPF:
                    stockPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                    break;
                case DashStyle.DashDotDotStyleWPF:
                    stockPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                    break;
                // Custom dashes are interleaved as dash, space pairs: segments (3,1) and (1,1)
                // give the pattern 3,1,1,1. A null pattern leaves the pen solid.
                case DashStyle.Custom:
                    if (pen.DashPattern != null)
                    {
                        var dashPattern = pen.DashPattern;
                        int length = dashPattern.Length;
                        var customDashPattern = new float[length * 2];
                        for (int i = 0; i < length; i++)
                        {
                            customDashPattern[i * 2] = dashPattern[i].DashLength;
                            customDashPattern[i * 2 + 1] = dashPattern[i].SpaceLength;
                        }
                        stockPen.DashPattern = customDashPattern;
                    }
                    break;
            }

            switch (pen.LineJoin)
            {
                case LineJoin.Round:
                    stockPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                    break;
                case LineJoin.Bevel:
                    stockPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                    break;
                case LineJoin.Miter:
                    stockPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                    // The miter limit never exceeds the pen width. With width 4 and a set limit of
                    // 10 the limit is 4; when no limit is set, the width itself is used.
                    stockPen.MiterLimit = pen.IsSet(GrapeCity.Drawing.Pen.Attributes.MiterLimitAttribute) ? (float)Math.Min(pen.MiterLimit, penWidth) : (float)penWidth;
                    break;
            }
        }
        else
        {
            stockPen = new System.Drawing.Pen(System.Drawing.Color.Empty, (float)penWidth);
        }

        // dashCap is applied to a line end only when that end has no arrowhead. Square and Round
        // change it, while Flat and any other value leave the flat default. DashCap is set
        // separately because GDI+ has no Square dash cap.
        var dashCap = System.Drawing.Drawing2D.LineCap.Flat;
        switch (pen.LineCap)
        {
            case LineCap.Square:
                dashCap = System.Drawing.Drawing2D.LineCap.Square;
                stockPen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                break;
            case LineCap.Flat:
                stockPen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                break;
            case LineCap.Round:
                dashCap = System.Drawing.Drawing2D.LineCap.Round;
                stockPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                break;
        }

        // An arrowhead at the head replaces StartCap with a built-in anchor or a custom cap. The
        // pen's own unscaled width is passed, and the scale is applied to the arrow size inside
        // ApplyLineEnd.
        CustomLineEnd headStyle = pen.LineEndHead;
        if (headStyle.Type != ArrowheadStyle.None)
        {
            ApplyLineEnd(stockPen, pen.Width, ref headStyle, true, scale);
        }
        else
        {
            stockPen.StartCap = dashCap;
        }

        CustomLineEnd tailStyle = pen.LineEndTail;
        if (tailStyle.Type != ArrowheadStyle.None)
        {
            ApplyLineEnd(stockPen, pen.Width, ref tailStyle, false, scale);
        }
        else
        {
            stockPen.EndCap = dashCap;
        }

        if (isPatternFill)
        {
            switch (pen.Alignment)
            {
                case PenAlignment.Center:
                    stockPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                    break;
                case PenAlignment.Inset:
                    stockPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    break;
                case PenAlignment.Outset:
                    stockPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Outset;
                    break;
            }

            // Compound lines are built only for non-pattern brushes and for alignments other than
            // Inset. smoothCompound picks the fractional or the pixel-snapped form in
            // BuildCompoundArray.
            if (!(pen.Brush is PatternBrush) && stockPen.Alignment != System.Drawing.Drawing2D.PenAlignment.Inset)
            {
                switch (pen.Style)
                {
                    case LineStyle.SingleLine:
                        stockPen.CompoundArray = BuildCompoundArray(stockPen.Width, EqualWeights, smoothCompound);
                        break;
                    case LineStyle.DoubleLine:
                        stockPen.CompoundArray = BuildCompoundArray(stockPen.Width, DoubleCompoundPattern, smoothCompound);
                        break;
                    case LineStyle.DoubleLine1:
                        stockPen.CompoundArray = BuildCompoundArray(stockPen.Width, LateWeights, smoothCompound);
                        break;
                    case LineStyle.ThreeLine:
                        stockPen.CompoundArray = BuildCompoundArray(stockPen.Width, ScratchBufferC, smoothCompound);
                        break;
                }
            }
        }

        return stockPen;
    }

    /// <summary>
    /// Converts per-band weights into the cumulative 0..1 boundaries that Pen.CompoundArray
    /// expects. The pattern is copied first so the shared static arrays passed in are never
    /// changed. The result has one more entry than the pattern, and it starts at 0.
    /// </summary>
    private static float[] BuildCompoundArray(float width, float[] pattern, bool antialiasing)
    {
        var compoundArrayUnits = new float[pattern.Length];
        Array.Copy(pattern, compoundArrayUnits, pattern.Length);

        var compoundArraySize = compoundArrayUnits.Length;

        // Smooth form is a plain running sum: weights 0.25, 0.5, 0.25 give 0, 0.25, 0.75, 1.
        if (antialiasing)
        {
            var compoundArray = new float[compoundArraySize + 1];

            compoundArray[0] = 0;
            for (int i = 0; i < compoundArraySize; i++)
            {
                compoundArray[i + 1] = compoundArrayUnits[i] + compoundArray[i];
                if (i + 1 == compoundArraySize)
                {
                    break;
                }
            }

            return compoundArray;
        }
        else
        {
            // Pixel-snapped form works on line/gap pairs, with i advancing twice per pass. Each
            // line is rounded to whole pixels at this width, and each gap is whatever makes line
            // plus gap round correctly. At width 5 with weights 0.3, 0.4, 0.3 this gives pixels 2,
            // 2, 2.
            for (int i = 0; i < compoundArraySize; i++)
            {
                float width1 = compoundArrayUnits[i];
                compoundArrayUnits[i] = (float)Math.Round(width1 * width, MidpointRounding.AwayFromZero);
                if ((++i) == compoundArraySize) break;
                compoundArrayUnits[i] = (float)Math.Round((width1 + compoundArrayUnits[i]) * width, MidpointRounding.AwayFromZero) - compoundArrayUnits[i - 1];
            }

            // Pixels are summed, divided by the width and capped at 1. In the example 2, 4, 6 over
            // 5 give 0.4, 0.8 and min(1.2, 1) = 1, so the array is 0, 0.4, 0.8, 1.
            var unit = 0f;
            var compoundArray = new float[compoundArraySize + 1];
            for (int i = 0; i < compoundArraySize; i++)
            {
                unit += compoundArrayUnits[i];
                compoundArray[i + 1] = Math.Min(1, unit / width);
            }
            return compoundArray;
        }
    }

    /// <summary>
    /// Sets the arrowhead at one end of the pen; startStyle chooses StartCap or EndCap. A Normal
    /// width with a Normal length uses the built-in GDI+ anchor caps. Any other size builds a
    /// custom cap from UIHelper sizes multiplied by scale. A LineCapScale of 0 is treated as 1.
    /// </summary>
    private static void ApplyLineEnd(System.Drawing.Pen pen, double penWidth, ref CustomLineEnd lineEnd, bool startStyle, double scale)
    {
        penWidth = Math.Round(penWidth, MidpointRounding.AwayFromZero);
        double lineCapScale = lineEnd.LineCapScale == 0 ? 1 : lineEnd.LineCapScale;
        double size = UIHelper.GetLineCapSize(lineEnd.Width, lineEnd.Type, lineCapScale) * scale;
        double length = UIHelper.GetLineCapSize(lineEnd.Length, lineEnd.Type, lineCapScale) * scale;
        System.Drawing.Drawing2D.GraphicsPath path = null;
        System.Drawing.Drawing2D.CustomLineCap cap;
        switch (lineEnd.Type)
        {
            case ArrowheadStyle.Triangle:
                if (lineEnd.Width == ArrowheadWidth.Normal && lineEnd.Length == ArrowheadLength.Normal)
                {
                    if (startStyle)
                    {
                        pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    }
                    else
                    {
                        pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    }
                    cap = null;
                }
                else
                {
                    cap = new System.Drawing.Drawing2D.AdjustableArrowCap((float)size, (float)length, true);
                }
                break;
            case ArrowheadStyle.Open:
                cap = new System.Drawing.Drawing2D.AdjustableArrowCap((float)size, (float)length, false);
                break;
            // A stealth arrow is a filled arrow whose base is pulled in by a third of its width,
            // giving a notched head.
            case ArrowheadStyle.Stealth:
                cap = new System.Drawing.Drawing2D.AdjustableArrowCap((float)size, (float)length, true);
                (cap as System.Drawing.Drawing2D.AdjustableArrowCap).MiddleInset = (float)(size * 1.0 / 3);
                break;
            case ArrowheadStyle.Diamond:
                if (lineEnd.Width == ArrowheadWidth.Normal && lineEnd.Length == ArrowheadLength.Normal)
                {
                    if (startStyle)
                    {
                        pen.StartCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
                    }
                    else
                    {
                        pen.EndCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
                    }
                    cap = null;
                }
                else
                {
                    // The diamond is built around the origin with half-extents. With size 6 and
                    // length 8 its corners are at (±3,0) and (0,±4), so its total extent equals
                    // the computed size and length.
                    size *= 0.5;
                    length *= 0.5;
                    path = new System.Drawing.Drawing2D.GraphicsPath();
                    path.AddPolygon(new PointF[] { new PointF(-(float)size, 0), new PointF(0, -(float)length), new PointF((float)size, 0), new PointF(0, (float)length) });
                    cap = new System.Drawing.Drawing2D.CustomLineCap(path, null);
                }
                break;
            case ArrowheadStyle.Oval:
                if (lineEnd.Width == ArrowheadWidth.Normal && lineEnd.Length == ArrowheadLength.Normal)
                {
                    if (startStyle)
                    {
                        pen.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                    }
                    else
                    {
                        pen.EndCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                    }
                    cap = null;
                }
                else
                {
                    path = new System.Drawing.Drawing2D.GraphicsPath();
                    path.AddEllipse((float)(-size * 0.5), (float)(-length * 0.5), (float)size, (float)length);
                    cap = new System.Drawing.Drawing2D.CustomLineCap(path, null);
                }
                break;
            default:
                cap = null;
                break;
        }
        // WidthScale is the reciprocal of the scale, for example 0.5 at scale 2. The path and cap
        // are disposed right after being assigned to the pen. Built-in anchors leave cap null and
        // skip this step.
        if (cap != null)
        {
            cap.WidthScale = 1.0f / (float)scale;
            if (startStyle)
            {
                pen.CustomStartCap = cap;
            }
            else
            {
                pen.CustomEndCap = cap;
            }

            if (path != null)
            {
                path.Dispose();
            }
            cap.Dispose();
        }
    }

    /// <summary>
    /// Lays out a text body inside a shape rectangle and draws it. Insets are either absolute or
    /// fractions of the rectangle size: with a width of 200 and InsetLeft 0.05, the left edge moves
    /// in by 10.
    /// </summary>
    public void DrawText(GrapeCity.Drawing.TextDocument document, GrapeCity.Drawing.Rectangle rect)
    {
        double scale = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
        TextBodyProperties bodyProperties = document.BodyProperties;
        bool percentage = bodyProperties.IsUsingPercentage;
        double left = rect.Left;
        double right = rect.Right - (percentage ? bodyProperties.InsetRight * rect.Width : bodyProperties.InsetRight);
        double top = rect.Top;
        double bottom = rect.Bottom - (percentage ? bodyProperties.InsetBottom * rect.Height : bodyProperties.InsetBottom);
        // If the right inset pushes past the left edge, the box collapses to zero width instead of
        // inverting. Otherwise the left inset is applied but stops at the right edge. Top and
        // bottom follow the same rule.
        if (left > right)
        {
            right = left;
        }
        else
        {
            double rl = left + (percentage ? bodyProperties.InsetLeft * rect.Width : bodyProperties.InsetLeft);
            left = Math.Min(rl, right);
        }
        if (top > bottom)
        {
            bottom = top;
        }
        else
        {
            double rt = top + (percentage ? bodyProperties.InsetTop * rect.Height : bodyProperties.InsetTop);
            top = Math.Min(rt, bottom);
        }
        // Snaps to whole units while keeping a rounded size. Left 10.4 and right 110.7 become x 10
        // and width round(100.3) = 100, so right is 110.
        double x = Math.Round(left);
        right = x + (int)Math.Round(right - left);
        left = x;
        double y = Math.Round(top);
        bottom = y + (int)Math.Round(bottom - top);
        top = y;
        var r = new GrapeCity.Drawing.Rectangle(left, top, right, bottom);

        double rotate = document.BodyProperties.Rotation;
        if (rotate != 0)
        {
            // The inset box is rotated about the centre of the original, uninset rectangle.
            r = GrapeCity.Drawing.GeometryHelper.Rotate(new GrapeCity.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2), r, GrapeCity.Drawing.GeometryHelper.ToRadians(rotate));
        }
        // At ±90 degrees the horizontal and vertical alignment flags swap roles, because the text
        // runs along the other axis.
        bool vertical = rotate == 90 || rotate == -90;
        var t = document.ToRichText(workbook);
        DrawingTextFormat f = 0;
        var horizontalWrap = bodyProperties.HorizontalOverflow == TextOverflowType.Overflow;
        var verticalWrap = bodyProperties.VerticalOverflow == TextOverflowType.Overflow;
        // Each overflow flag is true when its overflow type is Overflow. Either one, or WrapText,
        // turns on multiline layout.
        if (bodyProperties.WrapText || horizontalWrap || verticalWrap)
        {
            f |= DrawingTextFormat.Multiline;
        }
        if (bodyProperties.HorizontalCenter)
        {
            if (vertical)
            {
                f |= DrawingTextFormat.VerticalCenter;
            }
            else
            {
                f |= DrawingTextFormat.Center;
            }
        }
        else if (rotate == -90)
        {
            f |= DrawingTextFormat.Bottom;
        }
        switch (bodyProperties.VerticalAnchor)
        {
            case VerticalAnchor.Middle:
                if (vertical)
                {
                    f |= DrawingTextFormat.Center;
                }
                else
                {
                    f |= DrawingTextFormat.VerticalCenter;
                }
                break;
            default:
                if (rotate == -90)
                {
                    f |= DrawingTextFormat.Bottom;
                }
                break;
        }
        bool? rtl = null;
        // LeftToRight270 and RightToLeft90 both set the RightToLeft format bit. DrawTextInternal
        // turns that bit into rotation code 255, and rtl records which direction was meant.
        switch (bodyProperties.VerticalText)
        {
            case TextOrientation.LeftToRight270:
                f |= DrawingTextFormat.RightToLeft;
                rtl = false;
                break;
            case TextOrientation.RightToLeft90:
                f |= DrawingTextFormat.RightToLeft;
                rtl = true;
                break;
            case TextOrientation.VerticalLeftToRight:
                f |= DrawingTextFormat.NoClipping;
                break;
        }
        // Rotation is negated before drawing. ignoreMultipleLinesIndent is true, so runs that
        // share one font collapse into the single-font path.
        DrawRichText(t, r, f, -rotate, true, horizontalWrap, verticalWrap, rtl);
    }

    /// <summary>
    /// Public rich-text entry point. While printing it sets PreserveTransform and wraps the call in
    /// GDI printing mode, then restores the previous PreserveTransform value.
    /// </summary>
    public void DrawText(RichText text, GrapeCity.Drawing.Rectangle rect, DrawingTextFormat format = 0)
    {
        if (IsPrinting)
        {
            var graphics = windowsGraphics;
            var transform = graphics.PreserveTransform;
            graphics.PreserveTransform = true;
            graphics.StartGdiPrinting();

            DrawRichText(text, rect, format);

            graphics.StopGdiPrinting();
            graphics.PreserveTransform = transform;
        }
        else
        {
            DrawRichText(text, rect, format);
        }
    }

    /// <summary>
    /// Draws rich text. When the text effectively has one font it is passed to DrawTextInternal,
    /// which handles rotation, overflow and direction. Mixed fonts go straight to windowsGraphics
    /// with per-run formatting, and only the vertical and horizontal alignment bits are translated
    /// there.
    /// </summary>
    internal void DrawRichText(RichText text, GrapeCity.Drawing.Rectangle rect, DrawingTextFormat format = 0, double rotate = 0, bool ignoreMultipleLinesIndent = false, bool horizontalWrap = false, bool verticalWrap = false, bool? rtl = null)
    {
        var runCount = text.RunCount;
        GrapeCity.Spreadsheet.Font font = default(GrapeCity.Spreadsheet.Font);
        bool singleFont = false;
        int index, length;
        switch (runCount)
        {
            // With no runs the context's DefaultFont is used. A single run gets DefaultFont merged
            // into it and counts as a single font only if it spans the whole string.
            case 0:
                font = DefaultFont;
                singleFont = true;
                break;
            case 1:
                text.GetRun(0, out index, out length, out font);
                font.Merge(DefaultFont, true);
                singleFont = index == 0 && length == text.Text.Length;
                break;
            default:
                // Several runs count as one font only when ignoreMultipleLinesIndent is set, each
                // run starts where the previous one ended, and each run equals the first run's
                // font. Any gap or font change falls back to the per-run path.
                if (ignoreMultipleLinesIndent)
                {
                    bool same = true;
                    text.GetRun(0, out index, out length, out font);
                    for (int i = 1; i < runCount; i++)
                    {
                        int nextIndex, nextLength;
                        GrapeCity.Spreadsheet.Font nextFont;
                        text.GetRun(i, out nextIndex, out nextLength, out nextFont);
                        if ((nextIndex != (index + length)) || !nextFont.Equals(font))
                        {
                            same = false;
                            break;
                        }
                        length += nextLength;
                    }
                    singleFont = same;
                }
                break;
        }

        if (singleFont)
        {
            DrawTextInternal(text.Text, font, rect, format, rotate, ignoreMultipleLinesIndent, horizontalWrap, verticalWrap, rtl);
            return;
        }

        var formatResult = FormatResult.Create(text);
        var r = rect.ToRect();
        var data = WindowsGraphics.TextPaintingData.Create(workbook, this);
        data.IgnoreMultipleLinesIndent = ignoreMultipleLinesIndent;
        var rawFormat = TextFormatFlags.Default;
        // Alignment bits are picked out with masks, so values other than center, bottom or right
        // leave the default top-left layout.
        switch (format & DrawingTextFormat.VerticalMask)
        {
            case DrawingTextFormat.VerticalCenter:
                rawFormat |= TextFormatFlags.VerticalCenter;
                break;
            case DrawingTextFormat.Bottom:
                rawFormat |= TextFormatFlags.Bottom;
                break;
        }
        switch (format & DrawingTextFormat.HorizontalMask)
        {
            case DrawingTextFormat.Center:
                rawFormat |= TextFormatFlags.HorizontalCenter;
                break;
            case DrawingTextFormat.Right:
                rawFormat |= TextFormatFlags.Right;
                break;
        }
        // PreserveTransform is forced on for the call and then set back to its previous value, so
        // other drawing on the shared windowsGraphics is unaffected.
        var graphics = windowsGraphics;
        var transform = graphics.PreserveTransform;
        graphics.PreserveTransform = true;
        if (IsPrinting)
        {
            graphics.StartGdiPrinting();
            graphics.DrawText(workbook, ref formatResult, ref r, ref data, rawFormat);
            graphics.StopGdiPrinting();
        }
        else
        {
            graphics.DrawText(workbook, ref formatResult, ref r, ref data, rawFormat);
        }
        graphics.PreserveTransform = transform;
    }

    public void DrawText(string text, GrapeCity.Spreadsheet.Font font, GrapeCity.Drawing.Rectangle rect, DrawingTextFormat format = 0, double rotate = 0)
    {
        DrawTextInternal(text, font, rect, format, rotate, false, false, false, null);
    }

    /// <summary>
    /// Draws a single-font string with GDI text. A zero or negative width draws nothing. The
    /// rectangle is rounded to integers before conversion, and the existing clip and translation
    /// are preserved through the TextFormatFlags.
    /// </summary>
    private void DrawTextInternal(string text, GrapeCity.Spreadsheet.Font font, GrapeCity.Drawing.Rectangle rect, DrawingTextFormat format = 0, double rotate = 0, bool ignoreMultipleLinesIndent = false, bool horizontalWrap = false, bool verticalWrap = false, bool? rtl = null)
    {
        if (rect.Width <= 0)
        {
            return;
        }
        var rawFormat = ToTextFormatFlags(format);
        rawFormat |= TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
        rect.Round();
        var r = rect.ToRect();
        var formatResult = FormatResult.Create(text);
        var data = WindowsGraphics.TextPaintingData.Create(workbook, this, ref font);
        // Rotation code 255 stands for right-to-left vertical text and otherwise holds the angle
        // truncated to an int. The overflow settings depend on this value.
        data.TextRotation = ((format & DrawingTextFormat.RightToLeft) != 0) ? 255 : (int)rotate;
        data.IgnoreMultipleLinesIndent = ignoreMultipleLinesIndent;
        bool multiline = (rawFormat & TextFormatFlags.SingleLine) == 0;
        // For wrapped text, horizontal overflow is off when there is no rotation, and vertical
        // overflow is off for the 255 vertical mode. Single-line text keeps both flags as given.
        if (multiline)
        {
            data.HorizontalOverflow = data.TextRotation == 0 ? false : horizontalWrap;
            data.VerticalOverflow = data.TextRotation == 255 ? false : verticalWrap;
        }
        else
        {
            data.HorizontalOverflow = horizontalWrap;
            data.VerticalOverflow = verticalWrap;
        }
        data.RightToLeft = rtl;
        var transform = windowsGraphics.PreserveTransform;
        windowsGraphics.PreserveTransform = true;
        if (IsPrinting)
        {
            windowsGraphics.StartGdiPrinting();
            windowsGraphics.DrawText(workbook, ref formatResult, ref r, ref data, rawFormat);
            windowsGraphics.StopGdiPrinting();
        }
        else
        {
            windowsGraphics.DrawText(workbook, ref formatResult, ref r, ref data, rawFormat);
        }
        windowsGraphics.PreserveTransform = transform;
    }

    /// <summary>
    /// Maps DrawingTextFormat onto TextFormatFlags by casting the bits directly, so every flag
    /// other than Multiline must share the TextFormatFlags bit value. Without Multiline, SingleLine
    /// is added; with it, SingleLine is cleared. A format of 0 means single-line, top-left.
    /// </summary>
    private TextFormatFlags ToTextFormatFlags(DrawingTextFormat format)
    {
        TextFormatFlags rawFormat;
        if (format != 0)
        {
            var wrapped = (format & DrawingTextFormat.Multiline) != 0;
            format &= ~DrawingTextFormat.Multiline;
            rawFormat = (TextFormatFlags)format;
            if (!wrapped)
            {
                rawFormat |= TextFormatFlags.SingleLine;
            }
            else
            {
                rawFormat &= ~TextFormatFlags.SingleLine;
            }
        }
        else
        {
            rawFormat = TextFormatFlags.SingleLine;
        }
        return rawFormat;
    }

    /// <summary>
    /// Narrows the clip to the rectangle and returns the previous clip Region. The caller hands
    /// that value back to RestoreClip to undo the change.
    /// </summary>
    object IDrawingContext.IntersectClip(GrapeCity.Drawing.Rectangle rect)
    {
        var clip = graphics.Clip;
        graphics.IntersectClip(new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height));
        return clip;
    }

    void IDrawingContext.RestoreClip(object clip)
    {
        // Expects the object returned by IntersectClip; any other type fails the Region cast.
        graphics.Clip = (Region)clip;
    }

    /// <summary>
    /// Loads a built-in icon bitmap, applies the filters in order and draws it. With any alignment
    /// other than None, the target is replaced by a 16×16 box at the origin. The final bitmap is
    /// disposed after drawing.
    /// </summary>
    public void DrawIcon(BuiltInIcons icon, GrapeCity.Drawing.Rectangle rect, RectAlignment alignment, Filters.Filter[] filters)
    {
        var image = LoadBuiltInIcon(icon);
        if (filters != null && filters.Length != 0)
        {
            image = ApplyFilters(image, filters);
        }
        rect = alignment == RectAlignment.None ? rect : new GrapeCity.Drawing.Rectangle(0, 0, 16, 16);
        graphics.DrawImage(image, ToRectangleF(rect));
        image.Dispose();
    }

    /// <summary>
    /// Runs the filters in sequence, each step taking the previous result. The grayscale step draws
    /// into a new 32-bit ARGB bitmap through grayscale attributes and disposes the input. Filter
    /// types other than the two handled here are skipped.
    /// </summary>
    private Bitmap ApplyFilters(Bitmap bmp, Filters.Filter[] filters)
    {
        for (int i = 0; i < filters.Length; i++)
        {
            var filter = filters[i];
            if (filter is Filters.ColorSubstitutionFilter)
            {
                bmp = ApplyColorSubstitution(bmp, (Filters.ColorSubstitutionFilter)filter);
            }
            else if (filter is Filters.GrayscaleFilter)
            {
                int width = bmp.Width;
                int height = bmp.Height;
                Bitmap image = CreateBitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(image))
                {
                    ImageAttributes gray = CreateGrayscaleAttributes();
                    g.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, gray);
                    gray.Dispose();
                }
                bmp.Dispose();
                bmp = image;
            }
        }
        return bmp;
    }

    /// <summary>
    /// Returns a new 32-bit ARGB bitmap with the matching colour replaced. The source is read
    /// through a byte buffer sized from the destination stride, which matches because both are
    /// locked with the same size and format.
    /// </summary>
    Bitmap ApplyColorSubstitution(Bitmap bmp, Filters.ColorSubstitutionFilter filter)
    {
        Bitmap renderBmp = CreateBitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppArgb);
        BitmapData bmpData = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        BitmapData newData = renderBmp.LockBits(new System.Drawing.Rectangle(0, 0, renderBmp.Width, renderBmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        byte[] buffer = new byte[newData.Stride * newData.Height];
        Marshal.Copy(bmpData.Scan0, buffer, 0, buffer.Length);
        bmp.UnlockBits(bmpData);

        byte red = 0, green = 0, blue = 0, Alpha;
        int newRedValue = 0, newGreenValue = 0, newBlueValue = 0;
        byte NewRed = filter.NewColor.R;
        byte NewGreen = filter.NewColor.G;
        byte NewBlue = filter.NewColor.B;
        byte OriginalRed = filter.Color.R;
        byte OriginalGreen = filter.Color.G;
        byte OriginalBlue = filter.Color.B;
        byte minValue = 0;
        byte maxValue = 255;
        // Format32bppArgb stores each pixel as blue, green, red, alpha bytes. Fully transparent
        // pixels are copied unchanged.
        for (int i = 0; i < buffer.Length; i += 4)
        {
            Alpha = buffer[i + 3];
            if (Alpha != 0)
            {
                blue = buffer[i];
                green = buffer[i + 1];
                red = buffer[i + 2];
                // A pixel matches only when every channel lies strictly within ThresholdValue of
                // the filter colour, so a threshold of 0 matches nothing.
                if (blue < (OriginalBlue + filter.ThresholdValue) && blue > (OriginalBlue - filter.ThresholdValue) && green < (OriginalGreen + filter.ThresholdValue) && green > (OriginalGreen - filter.ThresholdValue) && red < (OriginalRed + filter.ThresholdValue) && red > (OriginalRed - filter.ThresholdValue))
                {
                    // The new value keeps the pixel's offset from the original colour, mirrored,
                    // and is clamped to 0..255. Example: original red 200, pixel red 195 and new
                    // red 0 give 5. Original blue 0, pixel blue 0 and new blue 255 give 255.
                    newBlueValue = OriginalBlue - blue + NewBlue;
                    if (newBlueValue > maxValue)
                    {
                        newBlueValue = maxValue;
                    }
                    else if (newBlueValue < minValue)
                    {
                        newBlueValue = minValue;
                    }

                    newGreenValue = OriginalGreen - green + NewGreen;
                    if (newGreenValue > maxValue)
                    {
                        newGreenValue = maxValue;
                    }
                    else if (newGreenValue < minValue)
                    {
                        newGreenValue = minValue;
                    }

                    newRedValue = OriginalRed - red + NewRed;
                    if (newRedValue > maxValue)
                    {
                        newRedValue = maxValue;
                    }
                    else if (newRedValue < minValue)
                    {
                        newRedValue = minValue;
                    }

                    buffer[i] = (byte)newBlueValue;
                    buffer[i + 1] = (byte)newGreenValue;
                    buffer[i + 2] = (byte)newRedValue;
                    buffer[i + 3] = Alpha;
                }
            }
        }

        Marshal.Copy(buffer, 0, newData.Scan0, buffer.Length);
        renderBmp.UnlockBits(newData);
        return renderBmp;
    }

    /// <summary>
    /// Draws text centred both ways in the rectangle using the embedded font family and ClearType
    /// grid fitting, then restores the previous rendering hint. For ControlText the shared system
    /// brush is used and never disposed; any other colour gets a SolidBrush that is disposed after
    /// drawing.
    /// </summary>
    internal static void DrawCenteredText(Graphics graphics, System.Drawing.Rectangle rect, System.Drawing.Color color, string text, float emSize = 14)
    {
        var smooth = graphics.TextRenderingHint;
        bool useSystem = color == System.Drawing.SystemColors.ControlText;
        System.Drawing.Brush brush = useSystem ? System.Drawing.SystemBrushes.ControlText : new SolidBrush(color);
        var format = new StringFormat();
        format.Alignment = StringAlignment.Center;
        format.LineAlignment = StringAlignment.Center;
        graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        var font = new System.Drawing.Font(DrawingHelpers.EmbeddedFontFamily, emSize);
        graphics.DrawString(text, font, brush, rect, format);
        font.Dispose();
        format.Dispose();
        if (!useSystem)
        {
            brush.Dispose();
        }
        graphics.TextRenderingHint = smooth;
    }
}
