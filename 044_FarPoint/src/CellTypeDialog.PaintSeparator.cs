/*
 * Draws an etched horizontal rule beside a control's text: a dark line with a white line one pixel
 * below it. The rule runs from just past the text to the control's right edge, at half the text
 * height.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
internal partial class CellTypeDialog : System.Windows.Forms.Form
{
	public static void PaintSeparator(object sender, System.Windows.Forms.PaintEventArgs e)
	{
		System.Drawing.Pen darkPen = new System.Drawing.Pen(System.Drawing.SystemColors.ControlDark);
		System.Drawing.Pen lightPen = new System.Drawing.Pen(System.Drawing.Color.White);
		int lineX = 0;
		int lineY = 0;
		System.Drawing.StringFormat format = new System.Drawing.StringFormat();
		format.FormatFlags = System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
		System.Windows.Forms.Control control = sender as System.Windows.Forms.Control;
		System.Drawing.SizeF textSize = control != null ? e.Graphics.MeasureString(System.Convert.ToString(control.Text), control.Font, e.ClipRectangle.Width, format) : System.Drawing.SizeF.Empty;
		// For text measuring 80 by 16, the rule starts at x 93 and sits at y 8; if sender is not a
		// Control, nothing is drawn.
		lineX = System.Convert.ToInt32(textSize.Width + 13f);
		lineY = System.Convert.ToInt32(textSize.Height / 2f);
		if (control != null)
		{
			e.Graphics.DrawLine(darkPen, lineX, lineY, control.Width, lineY);
			e.Graphics.DrawLine(lightPen, lineX, lineY + 1, control.Width, lineY + 1);
		}
		darkPen.Dispose();
		lightPen.Dispose();
	}
}
