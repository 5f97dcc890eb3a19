/*
 * Fills thin solid strips along a cell's edges in one fixed opaque color, converted to grayscale
 * when the context asks for it. Each PaintPhase call draws at most one strip: the top edge for
 * Content, the bottom edge for Background and the trailing edge for Overlay. Any other phase draws
 * nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;

internal class EdgeBarPainter : ICellPainter
{
    private Color barColor;

    internal EdgeBarPainter()
    {
        this.barColor = Color.FromArgb(255, 33, 115, 70);
    }

    void ICellPainter.PaintPhase(IPaintingContext context, Rectangle rect, PaintPhase phase)
    {
        int pixel = 1;
        var g = context.Graphics;
        bool isGrayscale = context.IsGrayscale;
        bool rightToLeft = context.RightToLeft;
        SolidBrush solidBrush = new SolidBrush(isGrayscale ? ElementWindowless.ToGrayscale(this.barColor) : this.barColor);
        int dpi = (int) g.DpiX;
        // dpi / 96 is integer division, so 96 and 144 dpi both give 1.6, rounded to 2, while 192
        // dpi gives 3.2, rounded to 3.
        int lineWidth = (int) System.Math.Round((double) (1.6f * (dpi / 96)),
            System.MidpointRounding.AwayFromZero);
        // With lineWidth 2, pixel becomes 1 + 1 = 2, the inset used for the bottom and trailing
        // strips.
        pixel += (int) System.Math.Round((double) (lineWidth / 2f), System.MidpointRounding.AwayFromZero);
        Rectangle rectangle;
        switch (phase)
        {
            case PaintPhase.Content:
                rectangle = new Rectangle(rect.X, rect.Y, rect.Width, lineWidth);
                g.FillRectangle(solidBrush, rectangle);
                break;
            case PaintPhase.Background:
                rectangle = new Rectangle(rect.X, rect.Bottom - pixel, rect.Width, lineWidth);
                g.FillRectangle(solidBrush, rectangle);
                break;
            case PaintPhase.Overlay:
                rectangle = ((!rightToLeft)
                    ? new Rectangle(rect.Right - pixel, rect.Y, lineWidth, rect.Height)
                    : new Rectangle(rect.X, rect.Y, pixel, rect.Height));
                g.FillRectangle(solidBrush, rectangle);
                break;
        }

        solidBrush.Dispose();
    }
}
