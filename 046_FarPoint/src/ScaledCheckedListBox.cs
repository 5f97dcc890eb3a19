/*
 * Draws a CheckedListBox whose item height and check glyphs follow the form's DPI scale.
 * ScaleControl records the horizontal scale factor. ItemHeight multiplies the stored base height
 * by it, rounding halves away from zero: 17 at 1.5 gives 25.5, so 26. OnDrawItem sends normal
 * items to DrawCustomItem and leaves compatible-rendering, empty-list and negative-index cases to
 * the base class. DrawCustomItem places a vertically centred check box and draws the text beside
 * it, mirrored for right-to-left.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal class ScaledCheckedListBox : CheckedListBox
{
	private float scaleFactor;

	private int baseItemHeight;

	public override int ItemHeight
	{
		get
		{
			return (int)Math.Round((double)(baseItemHeight * scaleFactor), MidpointRounding.AwayFromZero);
		}
		set
		{
			// Stores the unscaled height; the getter applies the factor again on every read.
			baseItemHeight = value;
		}
	}

	public ScaledCheckedListBox()
	{
		scaleFactor = 1f;
		baseItemHeight = 17;
	}

	protected override void OnDrawItem(DrawItemEventArgs e)
	{
		if (base.UseCompatibleTextRendering || base.Items.Count == 0 || e.Index < 0)
		{
			base.OnDrawItem(e);
		}
		else
		{
			DrawCustomItem(e);
		}
	}

	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		base.ScaleControl(factor, specified);
		scaleFactor = factor.Width;
	}

	internal void DrawCustomItem(DrawItemEventArgs e)
	{
		string text = base.Items[e.Index].ToString();
		// The glyph is 13 pixels wide by default, replaced by the themed glyph width when visual
		// styles are on. A 1-pixel gap sits on each side of it.
		int num = 13;
		int num2 = 1;
		Font font = base.Font;
		bool itemChecked = GetItemChecked(e.Index);
		Rectangle bounds = e.Bounds;
		int itemHeight = ItemHeight;
		if (Application.RenderWithVisualStyles)
		{
			Size glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.UncheckedNormal);
			num = glyphSize.Width;
		}
		// Centres the glyph: item height 26 with a 13-pixel glyph gives an offset of 6, never
		// below 0. The offset is pulled up if the glyph would pass the bottom of the bounds.
		int val = (itemHeight - num) / 2;
		val = Math.Max(val, 0);
		if (val + num > bounds.Height)
		{
			val = bounds.Height - num;
		}
		Rectangle bounds2 = new Rectangle(bounds.X + num2, bounds.Y + val, num, num);
		if (RightToLeft == RightToLeft.Yes)
		{
			bounds2.X = bounds.X + bounds.Width - num - num2;
		}
		if (Application.RenderWithVisualStyles)
		{
			CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(bounds2.X, bounds2.Y), itemChecked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
		}
		else
		{
			ControlPaint.DrawCheckBox(e.Graphics, bounds2, itemChecked ? ButtonState.Checked : ButtonState.Normal);
		}
		// The text area starts after the glyph and both gaps; for right-to-left it starts at the
		// left edge, since the glyph moves to the right.
		Rectangle bounds3 = new Rectangle(bounds.X + num + num2 * 2, bounds.Y, bounds.Width - (num + num2 * 2), bounds.Height);
		if (RightToLeft == RightToLeft.Yes)
		{
			bounds3.X = bounds.X;
		}
		// Selection colours are used only when selection is enabled and the item is selected.
		Color color = ((base.SelectionMode != SelectionMode.None) ? e.BackColor : BackColor);
		Color color2 = ((base.SelectionMode != SelectionMode.None) ? e.ForeColor : ForeColor);
		if (base.SelectionMode != SelectionMode.None && (e.State & DrawItemState.Selected) == DrawItemState.Selected)
		{
			color = SystemColors.Highlight;
			color2 = SystemColors.HighlightText;
		}
		using (Brush brush = new SolidBrush(color))
		{
			e.Graphics.FillRectangle(brush, bounds3);
		}
		if ((e.State & DrawItemState.Focus) == DrawItemState.Focus && (e.State & DrawItemState.NoFocusRect) != DrawItemState.NoFocusRect)
		{
			ControlPaint.DrawFocusRectangle(e.Graphics, bounds3, color2, color);
		}
		Rectangle bounds4 = new Rectangle(bounds3.X + 1, bounds3.Y, bounds3.Width - 1, bounds3.Height - 2);
		// NoPrefix shows '&' as-is instead of as a mnemonic underline, so labels taken from cell
		// text keep every character.
		TextFormatFlags textFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
		if (base.UseTabStops || base.UseCustomTabOffsets)
		{
			textFormatFlags |= TextFormatFlags.ExpandTabs;
		}
		if (RightToLeft == RightToLeft.Yes)
		{
			textFormatFlags |= TextFormatFlags.RightToLeft;
			textFormatFlags |= TextFormatFlags.Right;
		}
		TextRenderer.DrawText(e.Graphics, text, font, bounds4, e.ForeColor, textFormatFlags);
	}
}
