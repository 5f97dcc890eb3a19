using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// A formula auditing arrow of the view: a line from Start (a dot at the precedent side) to End
/// (an arrow head at the dependent side), in the auditing blue.
/// </summary>
internal class HitTestState
{
    private static readonly Color ArrowColor = Color.FromArgb(0, 0, 255);

    /// <summary>The cell the arrow points to.</summary>
    public Point End { get; set; }

    /// <summary>The cell the arrow comes from.</summary>
    public Point Start { get; set; }

    /// <summary>Draws the arrow; the rectangle and side arguments of the indicator call are not used.</summary>
    public void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
    {
        if (g == null || this.Start == this.End)
            return;
        SmoothingMode mode = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using (Pen pen = new Pen(ArrowColor, 1f))
        using (Brush brush = new SolidBrush(ArrowColor))
        {
            pen.CustomEndCap = new AdjustableArrowCap(4f, 5f, true);
            g.FillEllipse(brush, this.Start.X - 2, this.Start.Y - 2, 5, 5);
            g.DrawLine(pen, this.Start, this.End);
        }
        g.SmoothingMode = mode;
    }
}
