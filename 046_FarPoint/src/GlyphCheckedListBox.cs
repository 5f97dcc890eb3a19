/// <summary>
/// Draws each CheckItem row itself through an off-screen buffer: a checkbox glyph on the left, bold
/// text when checked, and arrow or outline icons on the right of hovered or filtered rows. The
/// mouse handlers and ProcessDialogKey share the allowCheck flag with OnItemCheck. A click changes
/// an item's check state only when the press lands on the left glyph; any other click keeps the
/// current state. OnItemCheck then copies the final state into the CheckItem and into the
/// syncedItems entry with the same Index. glyphSize is measured only while painting, so hit tests
/// before the first OnDrawItem use 0.
/// </summary>
class GlyphCheckedListBox : System.Windows.Forms.CheckedListBox
{
    /// <summary>
    /// Height of the checkbox glyph in pixels. It is set on every OnDrawItem and reused by the
    /// mouse hit tests.
    /// </summary>
    int glyphSize;
    /// <summary>
    /// OnItemCheck reads this flag: when it is false, a pending check change is reverted to the
    /// current value. Press, release and double-click close it; a glyph hit, Space, mouse leave and
    /// the end of OnItemCheck open it again.
    /// </summary>
    bool allowCheck;
    /// <summary>
    /// Row under the pointer, or -1. OnDrawItem uses it to choose the hover background and icons.
    /// </summary>
    int hoverIndex;
    /// <summary>
    /// Row of the last press or release. A release outside every row sets -1, while a press outside
    /// leaves it unchanged.
    /// </summary>
    int pressedIndex;
    FarPoint.Win.Spread.RalraNo spread;
    /// <summary>
    /// Entries here get the same Checked value as the list item whose Index matches. When this is
    /// null, nothing is mirrored.
    /// </summary>
    System.Collections.Generic.List<CheckItem> syncedItems;
    /// <summary>
    /// Backing value for the ItemHeight override, which only stores and returns it.
    /// </summary>
    int itemHeight;

    internal int PressedIndex
    {
        get
        {
            return pressedIndex;
        }
    }

    public GlyphCheckedListBox()
    {
        // InitializeComponent creates the container that Dispose releases later.
        InitializeComponent();
        // -1 stands for no hovered or pressed row, and the mouse handlers compare against it.
        hoverIndex = -1;
        pressedIndex = -1;
        allowCheck = true;
    }

    internal System.Collections.Generic.List<CheckItem> SyncedItems
    {
        set
        {
            syncedItems = value;
        }
        get
        {
            return syncedItems;
        }
    }

    public override int ItemHeight
    {
        get
        {
            return itemHeight;
        }
        set
        {
            itemHeight = value;
        }
    }

    protected override void Select(bool directed, bool forward)
    {
        // With no items there is nothing to focus here. Focus moves to the next tab stop in the
        // requested direction, wrapping at the end; a control with no form does nothing.
        if (Items.Count == 0)
        {
            FindForm()?.SelectNextControl(this, forward, true, true, true);
        }
        else
        {
            base.Select(directed, forward);
        }
    }

    /// <summary>
    /// Only stored here, to be passed to the cursor loader in OnMouseMove.
    /// </summary>
    internal void SetSpreadControl(FarPoint.Win.Spread.RalraNo value)
    {
        spread = value;
    }

    protected override void OnMouseLeave(System.EventArgs e)
    {
        // Resets the cursor and reopens the check gate. It then repaints the old hover row so its
        // highlight and icons go away. The Items.Count test covers rows removed while hovered.
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        allowCheck = true;
        if (hoverIndex != -1 && hoverIndex < Items.Count)
        {
            Invalidate(GetItemRectangle(hoverIndex));
        }
        hoverIndex = -1;
        base.OnMouseLeave(e);
    }

    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        System.Drawing.Point loc = e.Location;
        int idxItem = IndexFromPoint(loc);

        // Glyph-sized squares at the left and right ends of the row keep the default cursor; the
        // rest of the row gets the cursor from CursorLoader. Example: with glyphSize 13 on a row
        // from x 0 to 200, x 0..12 and 187..199 keep the default cursor.
        if (idxItem != -1)
        {
            System.Drawing.Rectangle r = GetItemRectangle(idxItem);
            System.Drawing.Rectangle buttonRect = new System.Drawing.Rectangle(r.Left, r.Top, glyphSize, glyphSize);
            System.Drawing.Rectangle linkRect = new System.Drawing.Rectangle(r.Right - glyphSize, r.Top, glyphSize, glyphSize);
            System.Windows.Forms.Cursor.Current = buttonRect.Contains(loc) || linkRect.Contains(loc) ? System.Windows.Forms.Cursors.Default : SpreadResources.CursorLoader.GetDragCursor(spread);
        }

        // Both the new and the old hover rows are repainted only when the hovered index changes,
        // so moving within one row triggers no redraw.
        if (idxItem != hoverIndex)
        {
            if (idxItem != -1)
            {
                Invalidate(GetItemRectangle(idxItem));
            }

            if (hoverIndex != -1 && hoverIndex < Items.Count)
            {
                Invalidate(GetItemRectangle(hoverIndex));
            }
        }

        hoverIndex = idxItem;
        base.OnMouseMove(e);
    }

    /// <summary>
    /// Tests the point against a glyph-sized square at the right end of bounds, inset on the right
    /// and top by the vertical centring gap. Example: bounds 0,0,200,20 with glyphSize 14 gives
    /// spacing 3 and the square 183,3,14,14.
    /// </summary>
    internal bool HitTestGlyph(int index, System.Drawing.Rectangle bounds, System.Drawing.Point p)
    {
        int spacing = (bounds.Height - glyphSize) / 2;
        System.Drawing.Rectangle r = new System.Drawing.Rectangle(bounds.Right - glyphSize - spacing, bounds.Top + spacing, glyphSize, glyphSize);
        return r.Contains(p);
    }

    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
        // The base handler runs with the gate closed, so a check change raised during it is
        // reverted. Afterwards only a left release on the left glyph square reopens the gate; that
        // square is centred vertically and inset from the left by the same gap.
        allowCheck = false;
        base.OnMouseUp(e);
        int idxItem = IndexFromPoint(e.Location);
        if (idxItem != -1)
        {
            pressedIndex = idxItem;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                System.Drawing.Rectangle bounds = GetItemRectangle(idxItem);
                int spacing = (bounds.Height - glyphSize) / 2;
                System.Drawing.Rectangle r = new System.Drawing.Rectangle(bounds.Left + spacing, bounds.Top + spacing, glyphSize, glyphSize);

                if (r.Contains(e.Location))
                {
                    allowCheck = true;
                }
            }
        }
        else
        {
            pressedIndex = -1;
        }
    }

    protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
    {
        // Closes the check gate without calling the base handler. A check change arriving while
        // the gate is closed keeps its current value.
        allowCheck = false;
    }

    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        // A left press on the left glyph square opens the gate and returns before the base handler
        // runs. Any other press leaves the gate closed and falls through to the base handler.
        allowCheck = false;
        int idxItem = IndexFromPoint(e.Location);

        if (idxItem != -1)
        {
            pressedIndex = idxItem;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                System.Drawing.Rectangle bounds = GetItemRectangle(idxItem);
                int spacing = (bounds.Height - glyphSize) / 2;
                System.Drawing.Rectangle r = new System.Drawing.Rectangle(bounds.Left + spacing, bounds.Top + spacing, glyphSize, glyphSize);
                allowCheck = r.Contains(e.Location);
                if (allowCheck)
                {
                    return;
                }
            }
        }

        base.OnMouseDown(e);
    }

    protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
    {
        // Space toggles the selected item, or item 0 when nothing is selected, by calling
        // OnItemCheck directly and consuming the key. Other keys go to the base handling.
        if (keyData == System.Windows.Forms.Keys.Space && Items.Count > 0)
        {
            int idxItem = SelectedIndex == -1 ? 0 : SelectedIndex;
            CheckItem o = (CheckItem)Items[idxItem];
            System.Windows.Forms.CheckState oldValue = o.Checked ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
            // Raised with the opposite of the item's stored state; allowCheck is set so the change
            // goes through even after a click on the text.
            allowCheck = true;
            OnItemCheck(new System.Windows.Forms.ItemCheckEventArgs(idxItem, o.Checked ? System.Windows.Forms.CheckState.Unchecked : System.Windows.Forms.CheckState.Checked, oldValue));
            return true;
        }

        return base.ProcessDialogKey(keyData);
    }

    protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs ice)
    {
        // newValue is read before the base call, so a NewValue changed by an ItemCheck subscriber
        // never reaches the CheckItem. With the gate closed, NewValue is forced back to
        // CurrentValue and the base handler is skipped.
        System.Windows.Forms.CheckState newValue = ice.NewValue;

        if (!allowCheck)
        {
            newValue = ice.NewValue = ice.CurrentValue;
        }
        else
        {
            base.OnItemCheck(ice);
        }

        // The CheckItem's Checked flag is the state that ProcessDialogKey reads. The loop copies
        // it to the first syncedItems entry with the same Index and stops there.
        CheckItem od = (CheckItem)Items[ice.Index];
        od.Checked = newValue == System.Windows.Forms.CheckState.Checked;

        if (syncedItems != null)
        {
            for (int i = 0, j = syncedItems.Count; i < j; i++)
            {
                if (syncedItems[i].Index == od.Index)
                {
                    syncedItems[i].Checked = od.Checked;
                    break;
                }
            }
        }

        // Selects the changed row and reopens the gate, so later changes made from code go
        // through.
        SelectedIndex = ice.Index;
        allowCheck = true;
    }

    /// <summary>
    /// Draws a V-shaped chevron, 6 by 3 pixels at 96 dpi, scaled to the horizontal dpi. It sits
    /// near the right edge of r, centred vertically, with a pen one scaled pixel wide. The
    /// smoothing mode is restored because the Graphics is shared with the rest of the row.
    /// </summary>
    internal static void DrawArrowDown(System.Drawing.Graphics g, System.Drawing.Rectangle r)
    {
        int width = ScaleToDpi(g, 6);
        int iH = ScaleToDpi(g, 3);
        float w = (float)System.Math.Round((1 * g.DpiX) / 96, System.MidpointRounding.AwayFromZero);
        System.Drawing.Rectangle arrowRect = new System.Drawing.Rectangle(r.Right - width - iH, r.Top + (r.Height - iH) / 2, width, iH);
        System.Drawing.Drawing2D.SmoothingMode os = g.SmoothingMode;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Black, w);
        p.EndCap = System.Drawing.Drawing2D.LineCap.Triangle;
        g.DrawLine(p, arrowRect.Left, arrowRect.Top, arrowRect.Left + arrowRect.Width / 2, arrowRect.Bottom);
        g.DrawLine(p, arrowRect.Right, arrowRect.Top, arrowRect.Left + arrowRect.Width / 2, arrowRect.Bottom);
        p.Dispose();
        g.SmoothingMode = os;
    }

    /// <summary>
    /// Converts a length at 96 dpi into device pixels, rounding halves away from zero. Example: 6
    /// at 144 dpi gives 9, and 3 at 120 dpi gives 3.75, which rounds to 4.
    /// </summary>
    static int ScaleToDpi(System.Drawing.Graphics g, int iPixels)
    {
        return (int)System.Math.Round((iPixels * g.DpiX) / 96, System.MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Draws a 12-scaled-pixel square outline whose right edge lies one square width left of
    /// r.Right, centred vertically. It has a top bar, two sides slanting in to a stem between
    /// offsets 4 and 7, and a bottom bar.
    /// </summary>
    internal static void DrawOutlineIcon(System.Drawing.Graphics g, System.Drawing.Rectangle r)
    {
        int width = ScaleToDpi(g, 12);
        int height = width;
        var d = new System.Drawing.Rectangle(r.Right - width - height, r.Top + (r.Height - height) / 2, width, height);
        // left
        g.DrawLine(System.Drawing.Pens.Black, d.Left, d.Top, d.Left, d.Top + ScaleToDpi(g, 2));
        g.DrawLine(System.Drawing.Pens.Black, d.Left, d.Top + ScaleToDpi(g, 2), d.Left + ScaleToDpi(g, 4), d.Top + ScaleToDpi(g, 6));
        g.DrawLine(System.Drawing.Pens.Black, d.Left + ScaleToDpi(g, 4), d.Top + ScaleToDpi(g, 6), d.Left + ScaleToDpi(g, 4), d.Top + height - 1);
        g.DrawLine(System.Drawing.Pens.Black, d.Left + ScaleToDpi(g, 4), d.Top + height - 1, d.Left + ScaleToDpi(g, 7), d.Top + height - 1);
        // right
        g.DrawLine(System.Drawing.Pens.Black, d.Left + ScaleToDpi(g, 7), d.Top + height - 1, d.Left + ScaleToDpi(g, 7), d.Top + ScaleToDpi(g, 6));
        g.DrawLine(System.Drawing.Pens.Black, d.Left + ScaleToDpi(g, 7), d.Top + ScaleToDpi(g, 6), d.Left + width - 1, d.Top + ScaleToDpi(g, 2));
        g.DrawLine(System.Drawing.Pens.Black, d.Left + width - 1, d.Top + ScaleToDpi(g, 2), d.Left + width - 1, d.Top);
        g.DrawLine(System.Drawing.Pens.Black, d.Left, d.Top, d.Left + width - 1, d.Top);
    }

    protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
    {
        // Returns without painting when the list is empty or the index is negative.
        if (Items.Count == 0 || e.Index < 0)
        {
            return;
        }

        // Paints the row into a buffer sized to the item bounds; Render then copies it to the
        // screen in one step.
        System.Drawing.BufferedGraphicsContext buffered = System.Drawing.BufferedGraphicsManager.Current;
        System.Drawing.Rectangle buffRec = new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
        using (System.Drawing.BufferedGraphics g = buffered.Allocate(e.Graphics, buffRec))
        {
            // get the checkbox size
            glyphSize = System.Windows.Forms.CheckBoxRenderer.GetGlyphSize(g.Graphics, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal).Height;
            // The hovered row gets a light grey background; other rows use the window colour.
            System.Drawing.Color bgColor = e.Index == hoverIndex ? System.Drawing.Color.FromArgb(245, 245, 245) : System.Drawing.SystemColors.Window;

            g.Graphics.FillRectangle(new System.Drawing.SolidBrush(bgColor), e.Bounds);
            CheckItem li = (CheckItem)Items[e.Index];
            string strText = li.Name;
            var size = System.Drawing.SizeF.Empty;

            if (UseCompatibleTextRendering)
            {
                // GDI+ measurement wraps text at the row width minus one row height; TextRenderer
                // measures a single line without wrapping.
                size = g.Graphics.MeasureString(strText, e.Font, e.Bounds.Width - e.Bounds.Height);
            }
            else
            {
                size = System.Windows.Forms.TextRenderer.MeasureText(g.Graphics, strText, e.Font);
            }

            // spacing centres the glyph vertically and is also its left inset and the gap before
            // the text. Example: a 20-pixel row with a 13-pixel glyph gives spacing 3, so text
            // starts at x 19 from the row's left edge.
            int spacing = (e.Bounds.Height - glyphSize) / 2;
            int y = (int)((e.Bounds.Height - size.Height) / 2.0);
            bool bChecked = GetItemChecked(e.Index);
            bool collexp = li.HasFieldValueFilter;

            // Rows whose Index is -1 get only centred text, with no glyph, icons or focus border.
            if (li.Index != -1)
            {
                // Uses the themed checkbox when visual styles are active; otherwise the classic
                // ControlPaint glyph is drawn at the same spot.
                if (System.Windows.Forms.Application.RenderWithVisualStyles)
                {
                    System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(
                        g.Graphics,
                        new System.Drawing.Point(e.Bounds.Left + spacing, e.Bounds.Top + spacing),
                        bChecked ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                }
                else
                {
                    System.Windows.Forms.ControlPaint.DrawCheckBox(
                        g.Graphics,
                        new System.Drawing.Rectangle(e.Bounds.Left + spacing, e.Bounds.Top + spacing, glyphSize, glyphSize),
                        bChecked ? System.Windows.Forms.ButtonState.Checked : System.Windows.Forms.ButtonState.Normal);
                }

                // Checked rows use a new bold font, which is disposed after drawing. Unchecked
                // rows borrow e.Font, which must not be disposed.
                System.Drawing.Font f = bChecked ? new System.Drawing.Font(e.Font.FontFamily, e.Font.Size, System.Drawing.FontStyle.Bold) : e.Font;

                if (UseCompatibleTextRendering)
                {
                    g.Graphics.DrawString(strText, f, System.Drawing.SystemBrushes.WindowText, new System.Drawing.Point(e.Bounds.Left + 2 * spacing + glyphSize, e.Bounds.Top + y));
                }
                else
                {
                    System.Windows.Forms.TextRenderer.DrawText(g.Graphics, strText, f, new System.Drawing.Point(e.Bounds.Left + (2 * spacing) + glyphSize, y), System.Drawing.SystemColors.WindowText);
                }

                if (bChecked)
                {
                    f.Dispose();
                }
                // On the hovered row the arrow is drawn unless the item is IsCalc, and the outline
                // icon is drawn when HasFieldValueFilter is set. A filtered row that is not
                // hovered still shows the icon, with its rectangle widened by 9 scaled pixels on
                // each side, so the icon shifts right.
                if (e.Index == hoverIndex)
                {
                    if (!li.IsCalc)
                    {
                        DrawArrowDown(g.Graphics, e.Bounds);
                    }
                    if (collexp)
                    {
                        e.Bounds.Inflate(-glyphSize, 0);
                        DrawOutlineIcon(g.Graphics, e.Bounds);
                    }
                }
                else if (collexp)
                {
                    System.Drawing.Rectangle r = e.Bounds;
                    r.Inflate(ScaleToDpi(g.Graphics, 9), 0);
                    DrawOutlineIcon(g.Graphics, r);
                }
                // The focused row gets a dotted black border around its bounds.
                if ((e.State & System.Windows.Forms.DrawItemState.Focus) != 0)
                {
                    System.Windows.Forms.ControlPaint.DrawBorder(g.Graphics, e.Bounds, System.Drawing.Color.Black, System.Windows.Forms.ButtonBorderStyle.Dotted);
                }
            }
            else
            {
                if (UseCompatibleTextRendering)
                {
                    g.Graphics.DrawString(strText, e.Font, System.Drawing.SystemBrushes.WindowText, new System.Drawing.Point((int)(e.Bounds.Width - size.Width) / 2, e.Bounds.Top + y));
                }
                else
                {
                    System.Windows.Forms.TextRenderer.DrawText(g.Graphics, strText, e.Font, new System.Drawing.Point((int)(e.Bounds.Width - size.Width) / 2, y), System.Drawing.SystemColors.WindowText);
                }
            }

            // Copies the finished buffer onto the control; the using block then releases the
            // buffer.
            g.Render(e.Graphics);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Releases the container created in InitializeComponent before the base disposal runs.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    System.ComponentModel.IContainer components;

    void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }
}
