using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Class acting like a line separator
/// </summary>
internal class UnderlinedLabel : Label
{
    /// <summary>
    /// Overriding OnPaint
    /// </summary>
    /// <param name="e">PaintEventArgs</param>
    protected override void OnPaint(PaintEventArgs e)
    {
        // The base label draws the text first; the line is then drawn after the text.
        base.OnPaint(e);
        // Measures the text with the same renderer the label uses, so the line starts where the
        // text really ends.
        SizeF textSize = UseCompatibleTextRendering ? e.Graphics.MeasureString(Text, Font) : TextRenderer.MeasureText(e.Graphics, Text, Font);
        Graphics g = e.Graphics;
        float xStart = Padding.Left;
        float xEnd = xStart + textSize.Width;
        // The line is drawn at the text's vertical middle and runs from the end of the text to the
        // right edge of the control.
        float y = textSize.Height / 2 + Padding.Top;
        g.DrawLine(Pens.LightGray, new PointF(xEnd, y), new PointF(Width - 1, y));
    }
}
