using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread;

/// <summary>
/// A focus indicator drawn as a dashed line of the given width, colour and dash pattern along the
/// requested sides of the rectangle; the view's range focus outline when the skin gives none.
/// </summary>
internal class DashedBorderPen : IFocusIndicatorRenderer
{
    private readonly float width;
    private readonly Color color;
    private readonly float[] dashPattern;

    public DashedBorderPen(float width, Color color, float[] dashPattern)
    {
        this.width = width;
        this.color = color;
        this.dashPattern = dashPattern;
    }

    public void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
    {
        if (g == null || width <= 0 || height <= 0)
            return;
        using (Pen pen = new Pen(this.color, this.width))
        {
            if (this.dashPattern != null && this.dashPattern.Length > 0)
            {
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = this.dashPattern;
            }
            int r = x + width - 1;
            int b = y + height - 1;
            if (top)
                g.DrawLine(pen, x, y, r, y);
            if (bottom)
                g.DrawLine(pen, x, b, r, b);
            if (left)
                g.DrawLine(pen, x, y, x, b);
            if (right)
                g.DrawLine(pen, r, y, r, b);
        }
    }
}
