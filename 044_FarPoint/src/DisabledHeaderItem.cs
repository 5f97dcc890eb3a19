/*
 * A menu heading that stays disabled and unselectable: Enabled always reads false and ignores
 * assignments, and the constructor can swap in a bold copy of the font. Painting replaces the base
 * entirely. It draws a top rule, a filled background and the label in the menu text colour, taking
 * colours from CustomMenuRenderer when the parent strip uses it.
 */
using System.ComponentModel;
using FarPoint.Commands;
using FarPoint.Win.Spread;
using FarPoint.Win;

[System.ComponentModel.ToolboxItem(false)]
internal class DisabledHeaderItem : NavigableMenuItem
{
	public override bool Enabled
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	protected readonly System.Drawing.Color DisabledColor = System.Drawing.Color.FromArgb(197, 197, 197);

	public DisabledHeaderItem(string text, bool bold = true) : base(text)
	{
		base.Enabled = false;
		if (bold)
		{
			// bolded font
			base.Font = new System.Drawing.Font(base.Font.FontFamily, base.Font.Size, System.Drawing.FontStyle.Bold);
		}
	}

	protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
	{
		var cliprect = e.ClipRectangle;

		// Parent must be set before painting, because its Renderer is read here.
		System.Drawing.Pen pen = new System.Drawing.Pen(this.Parent.Renderer is CustomMenuRenderer ? this.DisabledColor : BackColor);

		e.Graphics.DrawLine(pen, cliprect.X, cliprect.Y, cliprect.X + cliprect.Width, cliprect.Y);

		// dispose pen
		pen.Dispose();

		System.Drawing.Brush brush =
			new System.Drawing.SolidBrush(
				(this.Parent.Renderer is CustomMenuRenderer) ? ((CustomMenuRenderer)this.Parent.Renderer).ColorTable.ImageMarginGradientBegin : BackColor);

		cliprect.Y += 1;
		cliprect.Height -= 1;
		e.Graphics.FillRectangle(brush, cliprect);

		// try "x" offset = 5
		if (base.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
		{
			cliprect.X -= 5; 
		}
		else
		{
			cliprect.X += 5;
		}
		cliprect.Width -= 5;

		System.Drawing.SizeF textSize = e.Graphics.MeasureString(Text, Font);
		// Centres the text below the rule. Clip 0,0,150,22 becomes Y 1 with height 21, so a
		// 15-pixel text lands at 1 + 10 - 7 = 4.
		cliprect.Y = (cliprect.Y + cliprect.Height / 2) - (int)textSize.Height / 2;
		cliprect.Height = (int)textSize.Height;

		var labelBrush = System.Drawing.SystemBrushes.MenuText;

		e.Graphics.DrawString(base.Text, base.Font, labelBrush, cliprect.Location);

		// dispose brush
		brush.Dispose();
	}

	public override bool CanSelect
	{
		get
		{
			return false;
		}
	}
}
