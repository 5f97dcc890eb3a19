/*
 * Draws data-label boxes for chart series. It resolves border, fill, text fill and font per series
 * point through ChartStyleResolver, and builds the box from the element's four float margins. The
 * text goes into that box inset by the element's padding. DrawSeriesLabel draws onto a Graphics,
 * and for sunburst series it skips labels whose wrapped text does not fit. DrawBoxLabel fills and
 * outlines a rotated quad, then tiles the text. When FontScale differs from 1, a scaled font is
 * made and disposed after drawing, and text inside a rectangle is drawn with ellipsis trimming.
 */
using FarPoint.Win.Chart;
using System.Drawing;
using System.Windows.Forms;

internal class SeriesLabelRenderer : LabelTextRenderer
{
    public SeriesLabelRenderer(bool flag) : base(flag)
    {
    }

    internal void DrawSeriesLabel(Graphics G, PaddedTextElement share, string str, ChartStyleResolver ruler, Series series, int index, int index2,
        bool stringFlag)
    {
        // The cast reads the PositionedItem float LeftMargin. The element's own LeftMargin, used
        // below, is a padding value with Left, Top, Right and Bottom parts.
        float dpi = ((PositionedItem)share).LeftMargin;
        float unitDegreeAngle = share.TopMargin;
        float startDegreeAngle = share.RightMargin;
        float overflowRange = share.BottomMargin;
        Line line = ruler.ResolveSeriesLabelBorder(series, index, index2);
        Fill fill = ruler.ResolveSeriesLabelFill(series, index, index2);
        Fill fill2 = ruler.ResolveSeriesLabelTextFill(series, index, index2, stringFlag);
        Font font = ruler.ResolveSeriesLabelFont(series, index, index2);
        bool flag = false;

        // A scaled font is created only when FontScale is not 1. The flag makes sure only that
        // created font is disposed, never the one returned by the resolver.
        if (FontScale != 1f)
        {
            font = ChartDrawingHelpers.ScaleFont(font, FontScale);
            flag = true;
        }


        RectangleF bounds = ChartDrawingHelpers.NormalizeRect(dpi, unitDegreeAngle, startDegreeAngle, overflowRange);
        // The text area is the box shrunk by the padding: a box 100 wide with left 4 and right 6
        // leaves 90.
        RectangleF bounds2 = new RectangleF(bounds.X + share.LeftMargin.Left, bounds.Y + share.LeftMargin.Top,
            bounds.Width - (share.LeftMargin.Left + share.LeftMargin.Right), bounds.Height - (share.LeftMargin.Top + share.LeftMargin.Bottom));
        if (series is SunburstSeries)
        {
            // The text is measured wrapped to the box width. When it is taller than the box,
            // neither the box nor the text is drawn.
            if (G.MeasureString(str, font, (int)bounds.Width).Height <= bounds.Height)
            {
                this.DrawShapeCore(G, bounds, fill, line, ((TextShape)share).TextDirectionValue, share.LineCount, share.TextExtent, share.OffsetPoints(bounds), true);
                this.DrawTextCore(G, bounds2, str, font, fill2, ((TextShape)share).TextDirectionValue, share.LineCount, 1f, true);
            }
        }
        else
        {
            this.DrawShape(G, bounds, fill, line, ((TextShape)share).TextDirectionValue, share.LineCount, share.TextExtent, share.OffsetPoints(bounds));
            this.DrawText(G, bounds2, str, font, fill2, series.LabelTextDirection, series.LabelRotationAngle);
        }

        if (flag)
        {
            font.Dispose();
        }

        // Both fills release their resources after drawing, whichever branch ran.
        fill2.ReleaseResources(IsActive);
        fill.ReleaseResources(IsActive);
    }

    internal void DrawBoxLabel(PaddedTextElement shape, string str, ChartStyleResolver ruler, Series series, int col, int row, bool flag, bool flag2)
    {
        float dpi = ((PositionedItem)shape).LeftMargin;
        float unitDegreeAngle = shape.TopMargin;
        float startDegreeAngle = shape.RightMargin;
        float overflowRange = shape.BottomMargin;
        float left = shape.LeftMargin.Left;
        float right = shape.LeftMargin.Right;
        float bottom = shape.LeftMargin.Bottom;
        float top = shape.LeftMargin.Top;
        Line line = ruler.ResolveSeriesLabelBorder(series, col, row);
        Fill fill = ruler.ResolveSeriesLabelFill(series, col, row);
        Fill fill2 = ruler.ResolveSeriesLabelTextFill(series, col, row, flag2);
        Font font = ruler.ResolveSeriesLabelFont(series, col, row);

        if (FontScale != 1f)
        {
            font = ChartDrawingHelpers.ScaleFont(font, FontScale);
        }

        ChartRenderer2.FillRotatedQuad(shape, fill);
        ChartRenderer2.DrawRotatedOutline(shape, line);

        RectangleF rectangleF = ChartDrawingHelpers.NormalizeRect(dpi, unitDegreeAngle, startDegreeAngle, overflowRange);
        // The Y origin moves by the bottom padding, and the height shrinks by bottom plus top
        // padding.
        RectangleF bounds = new RectangleF(rectangleF.X + left, rectangleF.Y + bottom, rectangleF.Width - (left + right),
            rectangleF.Height - (bottom + top));
        this.DrawTextTiled(bounds, str, font, fill2, series.LabelTextDirection, series.LabelRotationAngle);

        // Disposal uses the same FontScale test as the scaling above, so only the font made by
        // ScaleFont is disposed.
        if (FontScale != 1f)
        {
            font.Dispose();
        }
    }

    protected override void DrawTextInRect(Graphics G, string str, Font font, Fill fill, RectangleF bounds)
    {
        StringFormat stringFormat = new StringFormat();
        // Text that overflows ends in an ellipsis, and NoClip lets glyphs extend past the
        // rectangle rather than being cut at its edge.
        stringFormat.Trimming = StringTrimming.EllipsisCharacter;
        stringFormat.FormatFlags |= StringFormatFlags.NoClip;

        LabelTextRenderer.DrawStringSafe(G, str, font, fill, bounds, stringFormat);
    }
}
