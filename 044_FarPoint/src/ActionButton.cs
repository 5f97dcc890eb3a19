/*
 * Draws a flat button whose look depends on hover, focus and the enabled state. The mouse handlers
 * track hover, and OnPaint reads it. OnPaint fills the client area and outlines it, then draws
 * either the centred label or, when no label is set, two crossing diagonal lines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#region Editor

internal class ActionButton : System.Windows.Forms.Button
{
    /// <summary>
    /// Set on mouse enter and cleared on leave, so a hovered button is painted like a focused one.
    /// </summary>
    public bool isHovered;
    /// <summary>
    /// These are ARGB values for Color.FromArgb. The first fills a focused or hovered enabled
    /// button; the second outlines enabled buttons and fills disabled ones.
    /// </summary>
    public int focusBackColor;
    public int borderColor;
    public string labelText;
    protected override void OnMouseEnter(System.EventArgs e)
    {
        base.OnMouseEnter(e);
        this.isHovered = true;
    }
    protected override void OnMouseLeave(System.EventArgs e)
    {
        base.OnMouseLeave(e);
        this.isHovered = false;
    }
    protected override void OnPaint(PaintEventArgs pevent)
    {
        System.Drawing.Rectangle rect = this.ClientRectangle;
        System.Drawing.Rectangle borderRect = rect;
        Pen pen = new Pen(System.Drawing.Color.FromArgb(this.borderColor));
        int penWidth = (int)pen.Width;
        // Shrinking by the pen width keeps the outline's right and bottom edges inside the client
        // area.
        borderRect.Width -= penWidth;
        borderRect.Height -= penWidth;

        if (this.Enabled) {
            if (this.Focused || this.isHovered)
            {
                SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(this.focusBackColor));
                pevent.Graphics.FillRectangle(brush, rect);
                pevent.Graphics.DrawRectangle(pen, borderRect);
                brush.Dispose();
            }
            else
            {
                SolidBrush brush = new SolidBrush(this.BackColor);
                pevent.Graphics.FillRectangle(brush, rect);
                pevent.Graphics.DrawRectangle(pen, borderRect);
                brush.Dispose();
            }
        }
        else
        {
            SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(this.borderColor));
            pevent.Graphics.FillRectangle(brush, rect);
            brush.Dispose();
        }

        if (!string.IsNullOrEmpty(this.labelText))
        {
            SpreadDrawingContext.DrawCenteredText(pevent.Graphics, rect, this.Enabled ? System.Drawing.Color.White : this.ForeColor, this.labelText, 14);
        }
        else
        {
            // The cross is centred on the midpoint. For a 40 by 27 button the halves are 20 and 13
            // and the arm is 13 / 3 = 4, so one line runs from (16, 9) to (24, 17).
            int width = rect.Width >> 1;
            int height = rect.Height >> 1;
            int length = height / 3;
            // The prior smoothing mode is restored so anti-aliasing does not leak into later
            // drawing.
            SmoothingMode mode = pevent.Graphics.SmoothingMode;
            pen.Color = System.Drawing.Color.FromArgb(-10855846);
            pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            pevent.Graphics.DrawLine(pen, width - length, height - length, width + length, height + length);
            pevent.Graphics.DrawLine(pen, width - length, height + length, width + length, height - length);
            pevent.Graphics.SmoothingMode = mode;
        }
        pen.Dispose();
    }
}
#endregion
