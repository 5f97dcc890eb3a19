/*
 * Draws each entry of a checked list box itself: a checkbox glyph beside the item text. It uses
 * themed glyphs when visual styles are on and classic ControlPaint boxes otherwise, and draws text
 * through TextRenderer. Item height is an unscaled base multiplied by the factor captured when the
 * form scales the control, so rows grow with DPI. OnDrawItem hands valid items to DrawCheckedItem,
 * which places the glyph, paints the background and focus rectangle in the remaining area, then
 * draws the text, mirroring the layout for right-to-left.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal class CheckedColumnList : CheckedListBox
{
    /// <summary>
    /// Horizontal scaling factor from the last ScaleControl call; it stays 1 until the control is
    /// scaled.
    /// </summary>
    private float scaleFactor;
    /// <summary>
    /// Row height in unscaled pixels; ItemHeight multiplies it by scaleFactor.
    /// </summary>
    private int baseItemHeight;
    public CheckedColumnList()
    {
        this.scaleFactor = 1f;
        this.baseItemHeight = 17;
    }
    public override int ItemHeight
    {
        // Rounds half away from zero, so a base of 17 at factor 1.5 gives 25.5, reported as 26,
        // and at 1.25 gives 21.25, reported as 21.
        get { return (int)Math.Round(this.baseItemHeight * this.scaleFactor, MidpointRounding.AwayFromZero); }
        // The value is stored as the base, so it is scaled again when read back.
        set { this.baseItemHeight = value; }
    }
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        // Compatible text rendering, an empty list or a negative index go to the base drawing
        // instead.
        if (this.UseCompatibleTextRendering || this.Items.Count == 0 || e.Index < 0)
        {
            base.OnDrawItem(e);
            return;
        }
        DrawCheckedItem(e);
    }
    protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        // Only the width factor is kept; it drives ItemHeight.
        this.scaleFactor = factor.Width;
    }

    internal void DrawCheckedItem(DrawItemEventArgs e)
    {
        string text = this.Items[e.Index].ToString();
        // Classic checkbox size, replaced by the themed glyph size when visual styles are on.
        int iconWidth = 13;
        int iconOffset = 1;
        Font font = this.Font;

        bool isItemChecked = this.GetItemChecked(e.Index);
        Rectangle itemBounds = e.Bounds;
        int itemHeight = this.ItemHeight;

        if (Application.RenderWithVisualStyles)
        {
            Size size = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.UncheckedNormal);
            iconWidth = size.Width;
        }
        // Centers the glyph vertically: with height 17 and width 13 the top offset is (17 - 13) /
        // 2 = 2.
        int iconTopPos = Math.Max((itemHeight - iconWidth) / 2, 0);

        // call Math.Max to make sure that the result is > 0
        // if itemHeight < iconWidth the iconTopPos will be < 0 and the icon will be cut off;
        if (iconTopPos + iconWidth > itemBounds.Height)
        {
            // Pulls the glyph up so its bottom lines up with the item's bottom edge.
            iconTopPos = itemBounds.Height - iconWidth;
        }

        // calculate the icon bounds
        Rectangle iconBounds = new Rectangle(itemBounds.X + iconOffset, itemBounds.Y + iconTopPos, iconWidth, iconWidth);

        if (this.RightToLeft == RightToLeft.Yes)
        {
            // In right-to-left layout the glyph sits at the right edge, 1 pixel in.
            iconBounds.X = itemBounds.X + itemBounds.Width - iconWidth - iconOffset;
        }

        // Draw checkbox
        if (Application.RenderWithVisualStyles)
        {
            CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(iconBounds.X, iconBounds.Y),
                isItemChecked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
        }
        else
        {
            ControlPaint.DrawCheckBox(e.Graphics, iconBounds, isItemChecked ? ButtonState.Checked : ButtonState.Normal);
        }

        // Recalculate the item bound to accomodate the icon
        Rectangle boundsLocal = new Rectangle(itemBounds.X + iconWidth + iconOffset * 2, itemBounds.Y,
            itemBounds.Width - (iconWidth + (iconOffset * 2)), itemBounds.Height);

        if (this.RightToLeft == RightToLeft.Yes)
        {
            // Right-to-left keeps the same width but starts at the item's left edge, leaving the
            // right side for the glyph.
            boundsLocal.X = itemBounds.X;
        }

        // With SelectionMode.None the colors come from the control itself, and no highlight is
        // applied below.
        Color backgroundColor = this.SelectionMode != SelectionMode.None ? e.BackColor : this.BackColor;
        Color foregroundColor = this.SelectionMode != SelectionMode.None ? e.ForeColor : this.ForeColor;

        // Color the background
        if (this.SelectionMode != SelectionMode.None && (e.State & DrawItemState.Selected) == DrawItemState.Selected)
        {
            backgroundColor = SystemColors.Highlight;
            foregroundColor = SystemColors.HighlightText;
        }
        using (Brush b = new SolidBrush(backgroundColor))
        {
            e.Graphics.FillRectangle(b, boundsLocal);
        }

        // Draw a focus rectangle if the item has focus
        if ((e.State & DrawItemState.Focus) == DrawItemState.Focus && (e.State & DrawItemState.NoFocusRect) != DrawItemState.NoFocusRect)
        {
            ControlPaint.DrawFocusRectangle(e.Graphics, boundsLocal, foregroundColor, backgroundColor);
        }

        // draw the text
        Rectangle textBounds = new Rectangle(boundsLocal.X + 1, boundsLocal.Y, boundsLocal.Width - 1, boundsLocal.Height - 2);

        // NoPrefix keeps an ampersand in a column name from being drawn as a mnemonic underline.
        TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
        if (this.UseTabStops || this.UseCustomTabOffsets)
        {
            flags |= TextFormatFlags.ExpandTabs;
        }
        if (this.RightToLeft == RightToLeft.Yes)
        {
            flags |= TextFormatFlags.RightToLeft;
            flags |= TextFormatFlags.Right;
        }
        TextRenderer.DrawText(e.Graphics, text, font, textBounds, e.ForeColor /* the text is drawn using e.ForeColor not foreColor */, flags);
    }
}
