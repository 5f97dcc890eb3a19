/*
 * Fills one accent-colored strip along a cell's top, bottom or right edge (left edge in
 * right-to-left layouts), with its thickness scaled by DPI; other shape values paint nothing.
 */
using System;
using System.Drawing;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;

internal class EdgeLinePainter : IContentPainter
{
    private Color accentColor;

    internal EdgeLinePainter()
    {
        this.accentColor = Color.FromArgb(255, 33, 115, 70);
    }

    void IContentPainter.PaintCellContent(IPaintingContext context, Rectangle r, Shape2 shape)
    {
        int offset = 1;
        Graphics g = context.Graphics;
        bool isGrayscale = context.IsGrayscale;
        bool rightToLeft = context.RightToLeft;
        // Grayscale painting converts the accent color first; the brush is disposed after the
        // switch.
        SolidBrush brush = new SolidBrush(isGrayscale ? ElementWindowless.ToGrayscale(this.accentColor) : this.accentColor);
        int dpi = (int)g.DpiX;
        // dpi / 96 is integer division, so 96 and 144 DPI both give round(1.6) = 2, and 192 DPI
        // gives round(3.2) = 3.
        int thickness = (int)Math.Round((double)(1.6f * (dpi / 96)), MidpointRounding.AwayFromZero);
        // A thickness of 2 gives an offset of 1 + 1 = 2, so the bottom strip starts two pixels
        // above r.Bottom.
        offset += (int)Math.Round((double)(thickness / 2f), MidpointRounding.AwayFromZero);
        Rectangle rect;
        switch (shape)
        {
            case Shape2.Shape1:
                rect = new Rectangle(r.X, r.Y, r.Width, thickness);
                g.FillRectangle(brush, rect);
                break;
            case Shape2.Shape0:
                rect = new Rectangle(r.X, r.Bottom - offset, r.Width, thickness);
                g.FillRectangle(brush, rect);
                break;
            case Shape2.Shape22:
                rect = rightToLeft ? new Rectangle(r.X, r.Y, offset, r.Height) : new Rectangle(r.Right - offset, r.Y, thickness, r.Height);
                g.FillRectangle(brush, rect);
                break;
        }
        brush.Dispose();
    }
}
