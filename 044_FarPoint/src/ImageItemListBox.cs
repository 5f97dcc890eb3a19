/*
 * Draws a borderless owner-drawn list whose items are Tuple<string, Image> pairs, painting each as
 * a filled, bordered cell with the image centered above a centered label and a separator strip
 * below. Fill and border colors depend on whether the item is selected or under the mouse, and
 * selection takes precedence over hover. Mouse moves track the hovered index and invalidate only
 * the old and new item rectangles, and leaving the control clears it. Items of any other type get
 * no content.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal class ImageItemListBox : ListBox
{
    /// <summary>
    /// Padding around the label and between image and label
    /// </summary>
    private int textPadding = 1;
    /// <summary>
    /// Border thickness
    /// </summary>
    private int borderWidth = 1;

    /// <summary>
    /// Index of hovered item
    /// </summary>
    private int hoverIndex = -1;

    /// <summary>
    /// Height of the separator below an item
    /// </summary>
    private int separatorHeight = 1;

    private Color backgroundColor;       // Background color of list
    private Color selectedBackColor;     // Background color of selected item
    private Color hoverBackColor;        // Background color of hovered item
    private Color selectedBorderColor;   // Border color of selected item
    private Color hoverBorderColor;      // Border color of hovered item

    public ImageItemListBox()
    {
        //Support DrawItem event
        this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.BorderStyle = BorderStyle.None;

        //Set colors
        this.backgroundColor = Color.FromArgb(System.Drawing.SystemColors.Control.ToArgb());
        this.selectedBackColor = Color.FromArgb(192, 220, 243);
        this.hoverBackColor = Color.FromArgb(216, 230, 242);
        this.selectedBorderColor = Color.FromArgb(144, 200, 246);
        this.hoverBorderColor = Color.FromArgb(192, 220, 243);
        this.BackColor = this.backgroundColor;
    }

    #region overrides

    /// <summary>
    /// The hover state comes from hoverIndex, which OnMouseMove and OnMouseLeave maintain.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

        // Draw background
        this.DrawItemBackground(e.Graphics, e.Bounds, e.Index, selected, this.hoverIndex == e.Index);

        // Draw focus rectangle
        e.DrawFocusRectangle();
    }

    private void DrawItemBackground(Graphics graphics, Rectangle bounds, int index, bool selected, bool hoverred = false)
    {
        // An empty list paints nothing, so Items[index] is never read with an invalid index.
        if (this.Items.Count == 0)
        {
            return;
        }

        const int margin = 2;

        // With neither state, fill and border both use the background color, so the cell looks
        // flat.
        Color bkgndColor = selected ? this.selectedBackColor : (hoverred ? this.hoverBackColor : this.backgroundColor);
        Color bkgndBorder = selected ? this.selectedBorderColor : (hoverred ? this.hoverBorderColor : this.backgroundColor);

        Tuple<string, Image> o = this.Items[index] as Tuple<string, Image>;     // Text and icon image
        if (o != null)
        {
            // Inside size
            Rectangle core = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height - this.separatorHeight);

            // Background
            this.DrawRectangular(graphics, core, bkgndColor, bkgndBorder);
            core = new Rectangle(bounds.X, bounds.Y + core.Height, bounds.Width, this.separatorHeight);
            this.FillRectangular(graphics, core, this.backgroundColor);

            bool hasIcon = o.Item2 != null;

            // Text size
            int textWidth = bounds.Width - this.textPadding * 2;

            // Format of label
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Center;
            // HotkeyPrefix.Show draws the character after an ampersand underlined instead of
            // showing the ampersand.
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

            if (hasIcon)
            {
                // The label height is measured wrapped to the text width, then image, padding and
                // label are centered vertically together. Example: with a bounds height of 60, an
                // image of 32, a label of 14 and padding 1, margin2 = (60 - 47) / 2 = 6, so the
                // image top is at 6 and the label top at 39.
                int h = (int)Math.Ceiling(graphics.MeasureString(o.Item1, this.Font, textWidth, format).Height);
                int margin2 = (bounds.Height - (o.Item2.Height + h + this.textPadding)) / 2;

                // Image is drawn
                this.DrawImage(graphics, bounds.X + bounds.Width / 2 - o.Item2.Width / 2, bounds.Y + margin2, o.Item2);

                // Label position
                core = new Rectangle(bounds.X + this.textPadding, bounds.Y + margin2 + o.Item2.Height + this.textPadding, textWidth, h + 2 * this.textPadding);
            }
            else
            {
                // Label position
                core = new Rectangle(bounds.X + this.textPadding, bounds.Y + this.textPadding, textWidth, bounds.Height - this.textPadding);
            }

            // Draw label
            this.DrawLabel(graphics, core, o.Item1, format);

            // Focus rectangle
            if (hoverred)
            {
                // Hovered cells get a dotted focus rectangle inset 2 pixels on each side, kept
                // above the separator.
                core = new Rectangle(bounds.X + margin, bounds.Y + margin, bounds.Width - margin * 2, bounds.Height - this.separatorHeight - margin * 2);
                ControlPaint.DrawFocusRectangle(graphics, core);
            }
        }
    }

    private void DrawRectangular(Graphics graphics, Rectangle bounds, Color backColor, Color borderColor)
    {
        SolidBrush background = new SolidBrush(backColor);
        graphics.FillRectangle(background, bounds);
        background.Dispose();

        Point margin = new Point(bounds.X, bounds.Y);    // inside
        // A pen outline covers one pixel more than the rectangle size, so the size is reduced by
        // the border width to keep the border inside bounds.
        Size offset = new Size(bounds.Width - this.borderWidth, bounds.Height - this.borderWidth);
        Rectangle coords = new Rectangle(margin, offset);
        Pen border = new Pen(borderColor, this.borderWidth);
        graphics.DrawRectangle(border, coords);
        border.Dispose();
    }

    private void DrawImage(Graphics graphics, int x, int y, Image image)
    {
        if (image == null)
        {
            return;
        }
        // Images are drawn at their own pixel size, matching the layout in DrawItemBackground,
        // which uses their Width and Height directly.
        graphics.DrawImageUnscaled(image, x, y);    // Do not resize
    }

    private void DrawLabel(Graphics graphics, RectangleF bounds, string text, StringFormat format)
    {
        if (String.IsNullOrEmpty(text))
        {
            return;
        }
        // System brushes are shared, so this one is not disposed.
        Brush b = SystemBrushes.FromSystemColor(SystemColors.ControlText);
        graphics.DrawString(text, this.Font, b, bounds, format);
    }

    private void FillRectangular(Graphics graphics, Rectangle bounds, Color fillColor)
    {
        SolidBrush fill = new SolidBrush(fillColor);
        graphics.FillRectangle(fill, bounds);
        fill.Dispose();
    }

    #endregion

    #region events

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        // The cursor's screen position is converted to client coordinates to find the item under
        // it.
        Point point = System.Windows.Forms.Cursor.Position;
        point = this.PointToClient(point);
        int index = this.IndexFromPoint(point);
        // When the cursor is off every item, the old hovered row is repainted without hover and
        // the index is reset to -1.
        if (index < 0)
        {
            if (this.hoverIndex != -1)
            {
                this.Invalidate(GetItemRectangle(this.hoverIndex));
                // Set hovered index
                this.hoverIndex = -1;
            }
            return;
        }

        // Moving to another item repaints both the old and the new row.
        if (index != this.hoverIndex)
        {
            if (this.hoverIndex != -1)
            {
                this.Invalidate(GetItemRectangle(this.hoverIndex));
            }
            // Set hovered index
            this.hoverIndex = index;
            this.Invalidate(GetItemRectangle(this.hoverIndex));
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        // Leaving the control repaints the hovered row and clears the hover state.
        if (this.hoverIndex != -1)
        {
            this.Invalidate(GetItemRectangle(this.hoverIndex));
        }
        this.hoverIndex = -1;
    }

    #endregion events
}
