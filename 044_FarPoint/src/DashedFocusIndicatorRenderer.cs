/*
 * Draws a dashed marquee focus border around a cell area. Each requested edge is first drawn over
 * with clearPen and then drawn with the dashed pen p1. Dash offsets are derived from the inherited
 * step value and the edge lengths. The constructor that receives a pattern also stores its total
 * length, and ComputeDashOffset uses that length.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DashedFocusIndicatorRenderer : FarPoint.Win.Spread.MarqueeFocusIndicatorRenderer
{
    /// <summary>
    /// Holds the sum of the dash pattern; it stays 0 for the parameterless constructor and for a
    /// null pattern.
    /// </summary>
    private float patternLength = 0;

    public DashedFocusIndicatorRenderer()
        : base(Color.Black, 2, new float[] { 2, 2 }, new Matrix(1, 1, 1, 0, 0, 0))
    {
    }

    internal DashedFocusIndicatorRenderer(Color color, int thickness, float[] pattern, Matrix matrix)
        : base(color, thickness, pattern, matrix)
    {
        if (pattern != null)
        {
            float sum = 0;
            for (int i = 0; i < pattern.Length; i++)
                sum += pattern[i];
            patternLength = sum;
        }
    }
    internal override float ComputeDashOffset()
    {
        // Without a stored length, a period of 3 is used, so Position 7 gives 3 - 1 = 2. With
        // pattern {2, 2} the period is 4, and Position 7 gives 4 - 3 = 1.
        if (patternLength == 0)
            return 3 - this.Position % 3;
        else return patternLength - this.Position % patternLength;
    }

    public override void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
    {
        // A zero width or height would throw in DivRem, so such cells are skipped before it.
        if (width > 0 && height > 0)
        {
            int remainder;
            // Each offset is the edge length minus step modulo that length: step 25 on a width of
            // 10 gives 10 - 5 = 5. Vertical edges use the height-based offset, and horizontal
            // edges use the width-based one.
            System.Math.DivRem(this.step, width, out remainder);
            float dashOffset = width - remainder;

            System.Math.DivRem(this.step, height, out remainder);
            float dashOffsetTop = height - remainder;

            // Thickness is capped at the cell's smaller side. With thickness 2, thickness2 is 1,
            // so the left line falls at x, while the bottom line is offset by the full thickness.
            int thickness1 = System.Math.Min(this.thickness, System.Math.Min(width, height));
            int thickness2 = thickness1 / 2;
            p1.DashOffset = dashOffsetTop;
            if (left)
            {
                g.DrawLine(this.clearPen, x + thickness2 - 1, y, x + thickness2 - 1, y + height - 1);
                g.DrawLine(p1, x + thickness2 - 1, y, x + thickness2 - 1, y + height - 1);
            }
            if (right)
            {
                g.DrawLine(this.clearPen, x + width - thickness2, y, x + width - thickness2, y + height - 1);
                g.DrawLine(p1, x + width - thickness2, y, x + width - thickness2, y + height - 1);
            }
            p1.DashOffset = dashOffset;
            if (top)
            {
                g.DrawLine(this.clearPen, x, y + thickness2 - 1, x + width, y + thickness2 - 1);
                g.DrawLine(p1, x, y + thickness2 - 1, x + width, y + thickness2 - 1);
            }
            if (bottom)
            {
                g.DrawLine(this.clearPen, x, y + height - thickness1, x + width, y + height - thickness1);
                g.DrawLine(p1, x, y + height - thickness1, x + width, y + height - thickness1);
            }
        }
    }
}
