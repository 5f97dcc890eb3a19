/*
 * Label that draws its text at the left edge, vertically centred, followed by a light horizontal
 * rule at mid-height from the end of the text.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;

internal class SeparatedLabel : Label
{
    protected override void OnPaint(PaintEventArgs e)
    {
        int textWidth;
        // Measurement and drawing use the engine that UseCompatibleTextRendering selects, so the
        // rule starts where the text ends. A height of 21 with text 13 high gives y = 4.
        if (base.UseCompatibleTextRendering)
        {
            var b = e.Graphics.MeasureString(Text, Font);
            using (Brush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(Text, Font, brush, 0, (Height - (int)b.Height) >> 1);
            }
            textWidth = (int)b.Width;
        }
        else
        {
            var size = TextRenderer.MeasureText(Text, Font);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, (Height - size.Height) >> 1), ForeColor);
            textWidth = size.Width;
        }
        using (Pen pen = new Pen(Color.FromArgb(213, 223, 229)))
        {
            int y = Height >> 1;
            e.Graphics.DrawLine(pen, textWidth, y, Right, y);
        }
    }
}
