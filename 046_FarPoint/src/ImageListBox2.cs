/*
 * Draws a borderless owner-drawn list whose items are Tuple<string, Image> pairs. Each row gets a
 * filled box with a 1 px border, a strip of background colour below it, an optional image centred
 * above centred text, and a focus rectangle when hovered. OnMouseMove and OnMouseLeave track the
 * hovered row in _indexMouseOver and invalidate only the rows whose look changes, and OnDrawItem
 * passes the selection and hover state into DrawItem. Items of any other type get none of this
 * drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using pGraph = System.Drawing.Graphics;

#nullable disable

internal class ImageListBox2 : ListBox
{
    /// <summary>
    /// _padding is the inset around text and image, _radius is the border pen width, and
    /// _cellHeightPadding is the height of the strip under each row; _indexMouseOver is -1 when no
    /// row is hovered.
    /// </summary>
    int _padding;
    int _radius;
    int _indexMouseOver;
    int _cellHeightPadding;
    Color _cellContentColor;
    Color _cellHoverBGColor;
    Color _cellHoverTextColor;
    Color _cellSelectBGColor;
    Color _cellSelectTextColor;


    public ImageListBox2()
    {
        this._padding = 1;
        this._radius = 1;
        this._indexMouseOver = -1;
        this._cellHeightPadding = 1;
        this._cellContentColor = Color.FromArgb(SystemColors.Control.ToArgb());
        this._cellHoverBGColor = Color.FromArgb(192, 220, 243);
        this._cellHoverTextColor = Color.FromArgb(216, 230, 242);
        this._cellSelectBGColor = Color.FromArgb(144, 200, 246);
        this._cellSelectTextColor = Color.FromArgb(192, 220, 243);

        this.DrawMode = DrawMode.OwnerDrawFixed;
        this.BorderStyle = BorderStyle.None;
        this.BackColor = this._cellContentColor;
    }


    /// <summary>
    /// The system focus rectangle is drawn after the item, so it sits on top.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        var isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
        DrawItem(e.Graphics, e.Bounds, e.Index, isSelected, this._indexMouseOver == e.Index);
        e.DrawFocusRectangle();
    }

    /// <summary>
    /// isFocus carries the selected state. Selected rows and hovered rows each get their own fill
    /// and border colour pair; other rows use the content colour for both, so the box blends into
    /// the background.
    /// </summary>
    void DrawItem(pGraph graph, Rectangle itemRect, int itemIndex, bool isFocus, bool isMouseOver = false)
    {
        // Returns on an empty list before Items is indexed.
        if (Items.Count==0)
        {
            return;
        }
        var focusPadding = 2;
        var headerColor = isFocus ? this._cellHoverBGColor : isMouseOver ? this._cellHoverTextColor : this._cellContentColor;
        var normalColor = isFocus ? this._cellSelectBGColor : isMouseOver ? this._cellSelectTextColor : this._cellContentColor;
        var data = Items[itemIndex] as Tuple<string, Image>;
        if (data != null)
        {
            //header
            var headerRect = new Rectangle(itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height - this._cellHeightPadding);
            DrawRoundedRecBorder(graph, headerRect, headerColor, normalColor);
            //padding
            headerRect = new Rectangle(itemRect.X, itemRect.Y + headerRect.Height, itemRect.Width, this._cellHeightPadding);
            DrawPadding(graph, headerRect, this._cellContentColor);
            //content
            var hasImage = (data.Item2 != null);
            var contentWidth = (itemRect.Width - this._padding * 2);
            var strFmt = new StringFormat();
            strFmt.LineAlignment = StringAlignment.Center;
            strFmt.Alignment = StringAlignment.Center;
            strFmt.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
            if (hasImage) 
            {
                // With an image, the image and text are centred as one block. For example, a row
                // 60 high with an image 32 high, text 15 high and padding 1 gives heightPad = (60
                // - 48) / 2 = 6. The image top is then at Y + 6, and the text box starts at Y + 39
                // with height 17.
                var textHeight = (int)Math.Ceiling(graph.MeasureString(data.Item1,this.Font,contentWidth,strFmt).Height);
                var heightPad = (itemRect.Height - (data.Item2.Height + textHeight + this._padding)) / 2;
                DrawIcon(graph, itemRect.X + itemRect.Width/2- data.Item2.Width/2, itemRect.Y + heightPad, data.Item2);
                headerRect = new Rectangle(itemRect.X + this._padding, itemRect.Y + heightPad + data.Item2.Height + this._padding, contentWidth, textHeight + this._padding * 2);
            }
            else
            {
                // Without an image, the text is centred in the whole row less the padding.
                headerRect = new Rectangle(itemRect.X + this._padding, itemRect.Y + this._padding, contentWidth, itemRect.Height - this._padding);
            }
            DrawText(graph, headerRect, data.Item1, strFmt);
            // Hover adds a focus rectangle inset 2 px inside the box, above the bottom strip.
            if (isMouseOver) 
            {
                headerRect = new Rectangle(itemRect.X + focusPadding, itemRect.Y + focusPadding, itemRect.Width - focusPadding * 2, itemRect.Height - this._cellHeightPadding - focusPadding * 2);
                ControlPaint.DrawFocusRectangle(graph, headerRect);
            }
        }
    }

    /// <summary>
    /// Draws square corners: it fills the box, then draws the border with pen width _radius,
    /// shrinking width and height by that amount so the right and bottom lines stay inside
    /// drawRect.
    /// </summary>
    private void DrawRoundedRecBorder(pGraph graph, Rectangle drawRect, Color backColor, Color borderColor)
    {
        var backBrush = new SolidBrush(backColor);
        graph.FillRectangle(backBrush, drawRect);
        backBrush.Dispose();

        var pen = new Pen(borderColor, this._radius);
        graph.DrawRectangle(pen, new Rectangle(drawRect.X,drawRect.Y,drawRect.Width-this._radius,drawRect.Height-this._radius));
        pen.Dispose();
    }

    private void DrawIcon(pGraph graph,int x,int y, Image img)
    {
        if(img==null)
        {
            return;
        }
        graph.DrawImageUnscaled(img, x, y);
    }

    private void DrawText(pGraph graph,RectangleF textRect, string textString, StringFormat textStrLayout)
    {
        if (string.IsNullOrEmpty(textString))
        {
            return;
        }
        var brush = SystemBrushes.FromSystemColor(SystemColors.ControlText);
        graph.DrawString(textString, this.Font, brush, textRect, textStrLayout);
    }

    private void DrawPadding(pGraph graph, Rectangle drawRect, Color backColor)
    {
        var backBrush = new SolidBrush(backColor);
        graph.FillRectangle(backBrush, drawRect);
        backBrush.Dispose();
    }

    /// <summary>
    /// Hit-tests the current cursor position converted to client coordinates. Moving off all rows
    /// repaints the old row and resets the index to -1; moving to another row repaints both the old
    /// and the new row.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs ev)
    {
        base.OnMouseMove(ev);
        var cursorLocation = Cursor.Position;
        cursorLocation = PointToClient(cursorLocation);
        var mouseOverIndex = this.IndexFromPoint(cursorLocation);
        if (mouseOverIndex < 0 && this._indexMouseOver != -1) 
        {
            Invalidate(GetItemRectangle(this._indexMouseOver));
            this._indexMouseOver = -1;
            return;
        }
        if (mouseOverIndex != this._indexMouseOver) 
        {
            if (this._indexMouseOver != -1) 
            {
                Invalidate(GetItemRectangle(this._indexMouseOver));
            }
            this._indexMouseOver = mouseOverIndex;
            Invalidate(GetItemRectangle(this._indexMouseOver));
        }
    }

    /// <summary>
    /// Clears the hover and repaints the last hovered row so its focus rectangle disappears.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        if (this._indexMouseOver != -1) 
        {
            Invalidate(GetItemRectangle(this._indexMouseOver));
        }
        this._indexMouseOver = -1;
    }
}
