/*
 * A button that paints itself: mouse enter and leave set a hover flag, and the paint step picks a
 * fill from that flag, focus and enabled state, then draws either a centered label or a cross.
 * Colors are kept as packed ARGB integers and turned into Color values only while painting.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class HoverButton : Button
{
	protected override void OnMouseEnter(EventArgs e)
	{
		base.OnMouseEnter(e);
		this.IsHovered = true;
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		this.IsHovered = false;
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		Rectangle clientRectangle = base.ClientRectangle;
		Rectangle rectangle = clientRectangle;
		Pen pen = new Pen(Color.FromArgb(this.BorderColor));
		// The outline is shrunk by the pen width so its right and bottom edges stay inside the
		// client area; with the default width of 1, a 100x30 button is outlined from 0,0 to 99,29.
		int num = (int)pen.Width;
		rectangle.Width -= num;
		rectangle.Height -= num;
		if (base.Enabled)
		{
			// Either focus or hover switches the fill to HighlightColor.
			if (!base.Focused && !this.IsHovered)
			{
				SolidBrush solidBrush = new SolidBrush(base.BackColor);
				e.Graphics.FillRectangle(solidBrush, clientRectangle);
				e.Graphics.DrawRectangle(pen, rectangle);
				solidBrush.Dispose();
			}
			else
			{
				SolidBrush solidBrush2 = new SolidBrush(Color.FromArgb(this.HighlightColor));
				e.Graphics.FillRectangle(solidBrush2, clientRectangle);
				e.Graphics.DrawRectangle(pen, rectangle);
				solidBrush2.Dispose();
			}
		}
		else
		{
			// A disabled button is filled with the border color and gets no separate outline.
			SolidBrush solidBrush3 = new SolidBrush(Color.FromArgb(this.BorderColor));
			e.Graphics.FillRectangle(solidBrush3, clientRectangle);
			solidBrush3.Dispose();
		}
		if (!string.IsNullOrEmpty(this.LabelText))
		{
			GraphicsDrawingContext.DrawCenteredString(e.Graphics, clientRectangle, base.Enabled ? Color.White : this.ForeColor, this.LabelText, 14f);
		}
		else
		{
			// The cross arms reach a third of half the height from the center; for a height of 30,
			// num3 is 15 and num4 is 5, so the cross spans 10x10. The previous smoothing mode is
			// restored afterwards.
			int num2 = clientRectangle.Width / 2;
			int num3 = clientRectangle.Height / 2;
			int num4 = num3 / 3;
			SmoothingMode smoothingMode = e.Graphics.SmoothingMode;
			pen.Color = Color.FromArgb(-10855846);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			e.Graphics.DrawLine(pen, num2 - num4, num3 - num4, num2 + num4, num3 + num4);
			e.Graphics.DrawLine(pen, num2 - num4, num3 + num4, num2 + num4, num3 - num4);
			e.Graphics.SmoothingMode = smoothingMode;
		}
		pen.Dispose();
	}

	public bool IsHovered;

	public int HighlightColor;

	public int BorderColor;

	public string LabelText;
}
