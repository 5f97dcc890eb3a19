/*
 * Owner-draws a checked list of PivotFieldItem entries with check box glyphs, a hover highlight
 * and small icons. A mouse press lets a toggle through when it lands on the check box glyph and
 * reverts it otherwise. The mouse handlers track the hovered row in m_currentHighlightedItemIndex
 * and set m_checkMouseUpClicked. OnItemCheck reads that flag to accept or revert a change, then
 * copies the result into the item's IsPlaced and into the matching MirrorItems entry. OnDrawItem
 * measures the glyph into m_itemButtonSize, which the mouse handlers use for hit testing, so hit
 * areas have zero size until the first item is painted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.Spread;

/// <summary>
/// Extended checked list box that shows field items with check boxes.
/// </summary>
internal class SpreadCheckedListBox : CheckedListBox
{
    private ContextMenuStrip m_menu;
    private int m_itemButtonSize;
    /// <summary>
    /// Gate read by OnItemCheck: true lets a check change through, false reverts it; mouse down and
    /// up clear it and set it again only for a left press inside the glyph.
    /// </summary>
    private bool m_checkMouseUpClicked;
    /// <summary>
    /// Row under the mouse, or -1; it picks the light background and the icons in OnDrawItem.
    /// </summary>
    private int m_currentHighlightedItemIndex;
    /// <summary>
    /// Row of the last mouse down or up, -1 after a mouse up outside any row; exposed as
    /// PressedIndex.
    /// </summary>
    private int m_currentItemIndex;
    /// <summary>
    /// Passed to the cursor factory in OnMouseMove; null until SetSpread is called.
    /// </summary>
    private RalraNo m_spread;
    /// <summary>
    /// Second list kept in step with Items by sourceIndex in OnItemCheck; may be null.
    /// </summary>
    private List<PivotFieldItem> m_items;
    private int m_itemHeight;
    private IContainer components;

    internal int PressedIndex
    {
        get { return this.m_currentItemIndex; }
    }

    public SpreadCheckedListBox()
    {
        InitializeComponent();
        this.m_currentHighlightedItemIndex = -1;
        this.m_currentItemIndex = -1;
        // Starts true so a space key or programmatic check before any mouse press is not reverted.
        this.m_checkMouseUpClicked = true;
    }

    internal List<PivotFieldItem> MirrorItems
    {
        get { return this.m_items; }
        set { this.m_items = value; }
    }

    /// <summary>
    /// Reads and writes only the field; the value is not passed to the base list box.
    /// </summary>
    public override int ItemHeight
    {
        get { return this.m_itemHeight;}
        set { this.m_itemHeight = value; }
    }

    protected override void Select(bool directed, bool forward)
    {
        // An empty list would take focus with nothing to show, so focus moves to the next control
        // in tab order, with wrap-around, in the same direction.
        if (this.Items.Count == 0)
        {
            this.FindForm()?.SelectNextControl(this, forward, true, true, true);
            return;
        }
        base.Select(directed, forward);
    }

    internal void SetSpread(RalraNo spread)
    {
        this.m_spread = spread;
    }

    /// <summary>
    /// Handles MouseLeave event
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
        Cursor.Current = Cursors.Default;
        // Once the mouse leaves, toggles from other sources are allowed again.
        this.m_checkMouseUpClicked = true;
        // The bound check keeps GetItemRectangle from throwing when items were removed while the
        // row was hovered.
        if (this.m_currentHighlightedItemIndex != -1 && this.m_currentHighlightedItemIndex < this.Items.Count)
        {
            Invalidate(GetItemRectangle(this.m_currentHighlightedItemIndex));
        }
        this.m_currentHighlightedItemIndex = -1;
        base.OnMouseLeave(e);
    }

    /// <summary>
    /// Handles MouseMove event
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        Point point = e.Location;
        int itemIndex = IndexFromPoint(point);
        if (itemIndex != -1)
        {
            Rectangle itemRect = GetItemRectangle(itemIndex);
            // Two squares of glyph size at the row's top-left and top-right corners; over either
            // one the default cursor shows, elsewhere on a row the cursor from the factory shows.
            Rectangle rect1 = new Rectangle(itemRect.Left, itemRect.Top,
                this.m_itemButtonSize, this.m_itemButtonSize);

            Rectangle rect2 = new Rectangle(
               itemRect.Right - this.m_itemButtonSize, itemRect.Top,
               this.m_itemButtonSize, this.m_itemButtonSize);

            Cursor.Current = (rect1.Contains(point) || rect2.Contains(point)) ? Cursors.Default : SpreadResources.CursorFactory.DefaultCursor(this.m_spread);
        }

        // Only the rows whose highlight state changed are repainted, the new one and the old one.
        if (itemIndex != this.m_currentHighlightedItemIndex)
        {
            if (itemIndex != -1)
            {
                Invalidate(GetItemRectangle(itemIndex));
            }
            if (this.m_currentHighlightedItemIndex != -1 && this.m_currentHighlightedItemIndex < this.Items.Count)
            {
                Invalidate(GetItemRectangle(this.m_currentHighlightedItemIndex));
            }
        }
        this.m_currentHighlightedItemIndex = itemIndex;

        base.OnMouseMove(e);
    }

    /// <summary>
    /// Checks if the specified point is on the button area at the right of the specified rectangle.
    /// </summary>
    internal bool IsPointInCheckBox(int itemIndex, Rectangle rect, Point cursor)
    {
        // Centres a glyph-sized square vertically against the right edge, inset by the same
        // margin; e.g. height 20 and glyph 13 give margin 3 and a square from Right-16 to Right-3.
        // itemIndex is not used.
        int margin = (rect.Height - this.m_itemButtonSize) / 2;
        Rectangle buttonRect = new Rectangle(
                rect.Right - this.m_itemButtonSize - margin,
                rect.Top + margin,
                m_itemButtonSize, m_itemButtonSize);
        return buttonRect.Contains(cursor);
    }
    /// <summary>
    /// Handles the MouseUp event
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        // Cleared before the base call so any toggle raised while it runs is reverted unless the
        // release is on the glyph.
        this.m_checkMouseUpClicked = false;

        base.OnMouseUp(e);
        int itemIndex = IndexFromPoint(e.Location);
        if (itemIndex != -1)
        {
            this.m_currentItemIndex = itemIndex;
            if (e.Button == MouseButtons.Left)
            {
                Rectangle itemRect = GetItemRectangle(itemIndex);
                // The glyph sits at the row's left, inset by half the spare height; this matches
                // where OnDrawItem draws it.
                int margin = (itemRect.Height - this.m_itemButtonSize) / 2;
                // if the left mouse button clicks the inside checkbox, then the flag is true.
                Rectangle rect = new Rectangle(itemRect.Left + margin, itemRect.Top + margin, m_itemButtonSize, m_itemButtonSize);
                if (rect.Contains(e.Location))
                {
                    this.m_checkMouseUpClicked = true;
                }
            }
        }
        else
        {
            this.m_currentItemIndex = -1;
        }
    }

    /// <summary>
    /// Handles the OnMouseDoubleClick event.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        // The base is not called, so MouseDoubleClick handlers are not raised, and the cleared
        // flag blocks a toggle from the second click.
        this.m_checkMouseUpClicked = false;
    }

    /// <summary>
    /// Handles the MouseDown event.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        this.m_checkMouseUpClicked = false;
        int itemIndex = IndexFromPoint(e.Location);
        if (itemIndex != -1)
        {
            this.m_currentItemIndex = itemIndex;
            if (e.Button == MouseButtons.Left)
            {
                Rectangle itemRect = GetItemRectangle(itemIndex);
                int margin = (itemRect.Height - this.m_itemButtonSize) / 2;
                // if the left mouse button clicks the inside checkbox, then the flag is true.
                Rectangle rect = new Rectangle(itemRect.Left + margin, itemRect.Top + margin, m_itemButtonSize, m_itemButtonSize);
                // A left press inside the glyph returns before base.OnMouseDown, so the base list
                // box does not handle this press and MouseDown handlers are not raised for it.
                this.m_checkMouseUpClicked = rect.Contains(e.Location);
                if (m_checkMouseUpClicked)
                {
                    return;
                }

            }
        }
        base.OnMouseDown(e);
    }

    /// <summary>
    /// Process space key
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (keyData == Keys.Space && this.Items.Count > 0)
        {
            // in case just Tab is preessed and no selected items.
            int selectedItemIndex = (this.SelectedIndex == -1) ? 0 : this.SelectedIndex;
            PivotFieldItem item = (PivotFieldItem)this.Items[selectedItemIndex];
            // The current state is taken from IsPlaced, not from the list box's check state.
            CheckState currentCheck = item.IsPlaced ? CheckState.Checked : CheckState.Unchecked;
            // Set first so OnItemCheck lets this change through.
            this.m_checkMouseUpClicked = true;
            this.OnItemCheck(new ItemCheckEventArgs(selectedItemIndex,
                item.IsPlaced ? CheckState.Unchecked : CheckState.Checked, currentCheck));
            // Returning true consumes Space so the base list box does not toggle the row again.
            return true;
        }
        else
        {
            return base.ProcessDialogKey(keyData);
        }
    }

    /// <summary>
    /// Handle the item check event
    /// </summary>
    protected override void OnItemCheck(ItemCheckEventArgs e)
    {
        CheckState newValue = e.NewValue;
        // The list applies e.NewValue after this method returns, so copying CurrentValue into it
        // keeps the check unchanged; ItemCheck handlers are not raised in that case.
        if (!this.m_checkMouseUpClicked)
        {
            newValue = e.NewValue = e.CurrentValue;
        }
        else
        {
            base.OnItemCheck(e);
        }

        // Every entry in Items must be a PivotFieldItem or this cast throws.
        PivotFieldItem item = (PivotFieldItem)this.Items[e.Index];
        item.IsPlaced = newValue == CheckState.Checked;

        if(this.m_items != null)
        {
            // Only the first MirrorItems entry with the same sourceIndex is updated.
            for (int i = 0, max = this.m_items.Count; i < max; i++ )
            {
                if(this.m_items[i].sourceIndex == item.sourceIndex)
                {
                    this.m_items[i].IsPlaced = item.IsPlaced;
                    break;
                }
            }
        }
        this.SelectedIndex = e.Index;
        // Restores the default so the next non-mouse toggle is accepted.
        this.m_checkMouseUpClicked = true;
    }
    internal static void DrawDropArrow(Graphics g, Rectangle bounds)
    {
        // Sizes in 96-DPI units; at 144 DPI width 6 becomes 9, triHeight 3 becomes 5 (4.5 rounded
        // away from zero) and the pen becomes 2 wide.
        int width = 6, triHeight = 3;

        width = ScaleToDpiAndRound(g, width);
        triHeight = ScaleToDpiAndRound(g, triHeight);
        float penWidth = (float)Math.Round(1f * g.DpiX / 96f, MidpointRounding.AwayFromZero);

        // Box ends triHeight pixels left of the right edge and is centred vertically; the two
        // lines form a V from its top corners to its bottom middle.
        Rectangle rect = new Rectangle(bounds.Right - width - triHeight,
            bounds.Top + (bounds.Height - triHeight) / 2, width, triHeight);        

        // The caller's smoothing mode is restored at the end because the Graphics is shared with
        // the rest of the item drawing.
        SmoothingMode oldmode = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        Pen pen = new Pen(Color.Black, penWidth);            
        pen.EndCap = LineCap.Triangle;
        
        g.DrawLine(pen, rect.Left, rect.Top, rect.Left + rect.Width / 2, rect.Bottom);
        g.DrawLine(pen, rect.Right, rect.Top, rect.Left + rect.Width / 2, rect.Bottom);
        pen.Dispose();

        g.SmoothingMode = oldmode;
    }

    private static int ScaleToDpiAndRound(Graphics g, int dotValue96Dpi)
    {
        // Only the horizontal DPI is used for both axes; e.g. 9 at 120 DPI is 11.25, giving 11.
        return (int)Math.Round(dotValue96Dpi * g.DpiX / 96f, MidpointRounding.AwayFromZero);
    }

    internal static void DrawCollapseIcon(Graphics g, Rectangle bounds)
    {
        // A 12x12 glyph in 96-DPI units, placed with its right side width+height pixels in from
        // the bounds' right edge.
        int width = 12, height = 12;

        width = ScaleToDpiAndRound(g, width);
        height = ScaleToDpiAndRound(g, height);

        // The eight lines outline one closed shape: a full-width top edge, sides that drop 2 units
        // and slant in to a stem from x 4 to 7 starting at y 6, and the stem running to the bottom
        // row; the -1 offsets are pixel-based and not scaled.
        Rectangle rect = new Rectangle(bounds.Right - width - height,
            bounds.Top + (bounds.Height - height) / 2, width, height);
        // left line
        g.DrawLine(Pens.Black,
                rect.Left, rect.Top,
                rect.Left, rect.Top + ScaleToDpiAndRound(g, 2));
        g.DrawLine(Pens.Black,
                rect.Left, rect.Top + ScaleToDpiAndRound(g, 2),
                rect.Left + ScaleToDpiAndRound(g, 4), rect.Top + ScaleToDpiAndRound(g, 6));
        g.DrawLine(Pens.Black,
                rect.Left + ScaleToDpiAndRound(g, 4), rect.Top + ScaleToDpiAndRound(g, 6),
                rect.Left + ScaleToDpiAndRound(g, 4), rect.Top + height - 1);
        g.DrawLine(Pens.Black,
                rect.Left + ScaleToDpiAndRound(g, 4), rect.Top + height - 1,
                rect.Left + ScaleToDpiAndRound(g, 7), rect.Top + height - 1);
        g.DrawLine(Pens.Black,
                rect.Left + ScaleToDpiAndRound(g, 7), rect.Top + height - 1,
                rect.Left + ScaleToDpiAndRound(g, 7), rect.Top + ScaleToDpiAndRound(g, 6));
        g.DrawLine(Pens.Black,
                rect.Left + ScaleToDpiAndRound(g, 7), rect.Top + ScaleToDpiAndRound(g, 6),
                rect.Left + width - 1, rect.Top + ScaleToDpiAndRound(g, 2));
        g.DrawLine(Pens.Black,
                rect.Left + width - 1, rect.Top + ScaleToDpiAndRound(g, 2),
                rect.Left + width - 1, rect.Top);
        g.DrawLine(Pens.Black,
                rect.Left, rect.Top,
                rect.Left + width - 1, rect.Top);
    }
    /// <summary>
    /// Handles DrawItem event.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        // Paint requests with no items or a negative index draw nothing.
        if (this.Items.Count == 0 || e.Index < 0) return;
        
        BufferedGraphicsContext context = BufferedGraphicsManager.Current;
        // Each row is drawn into its own off-screen buffer and copied to the screen at once by
        // Render.
        using (BufferedGraphics bg = context.Allocate(e.Graphics, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height)))
        {
            // The glyph size is refreshed on every paint and feeds the hit testing in the mouse
            // handlers.
            this.m_itemButtonSize = CheckBoxRenderer.GetGlyphSize(bg.Graphics, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal).Height;
            Color backColor = e.Index == this.m_currentHighlightedItemIndex ?
                Color.FromArgb(245, 245, 245) : SystemColors.Window;
            bg.Graphics.FillRectangle(new SolidBrush(backColor), e.Bounds);    

            PivotFieldItem item = (PivotFieldItem)this.Items[e.Index];
            string content = item.displayName;
            SizeF size = SizeF.Empty;
            if(UseCompatibleTextRendering)
            {
                // The GDI+ path wraps text to the row width less one row height; the GDI path
                // measures without a width limit.
                size = bg.Graphics.MeasureString(content, e.Font, e.Bounds.Width - e.Bounds.Height);
            }
            else
            {
                size = TextRenderer.MeasureText(bg.Graphics, content, e.Font);
            }
            // Spare height split evenly; e.g. row height 20 and glyph 13 give margin 3, so text
            // starts 2*3+13 = 19 pixels from the left.
            int margin = (e.Bounds.Height - this.m_itemButtonSize) / 2;
            int verticalMargin = (int)((e.Bounds.Height - size.Height) / 2);
            // The glyph shows the list box's own check state, while the text weight follows the
            // same value.
            bool check = GetItemChecked(e.Index);
            bool selected = item.IsSelected;

            // Rows with sourceIndex -1 get no glyph, icons or focus border, only horizontally
            // centred text.
            if(item.sourceIndex != -1)
            {
                //Draw a rectangle for a checkbox.
                if(Application.RenderWithVisualStyles)
                {
                    CheckBoxRenderer.DrawCheckBox(bg.Graphics, new Point(e.Bounds.Left + margin, e.Bounds.Top + margin), check ?
                        System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal :
                        System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                }
                else
                {
                    ControlPaint.DrawCheckBox(bg.Graphics, new Rectangle(e.Bounds.Left + margin, e.Bounds.Top + margin,
                        this.m_itemButtonSize, this.m_itemButtonSize), check? ButtonState.Checked:ButtonState.Normal);
                }

                // Checked rows use a bold copy of the font, which is disposed after drawing; the
                // shared e.Font is never disposed.
                Font font = check ?
                    new Font(e.Font.FontFamily, e.Font.Size, FontStyle.Bold) : e.Font;

                if (UseCompatibleTextRendering)
                {
                    bg.Graphics.DrawString(content, font, SystemBrushes.WindowText, new Point(e.Bounds.Left + 2 * margin + m_itemButtonSize, e.Bounds.Top + verticalMargin));
                }
                else
                {
                    TextRenderer.DrawText(bg.Graphics, content, font,
                        new Point(e.Bounds.Left + 2 * margin + m_itemButtonSize, verticalMargin), SystemColors.WindowText);
                }
                
                if (check) font.Dispose();

                //Draw the drop arrow and the icon for the highlighted item.
                if (e.Index == this.m_currentHighlightedItemIndex)
                {
                    // Rows with isCalculated set get no drop arrow even when hovered.
                    if(!item.isCalculated)
                    {
                        DrawDropArrow(bg.Graphics, e.Bounds);
                    }

                    if (selected)
                    {
                        e.Bounds.Inflate(-m_itemButtonSize , 0);
                        DrawCollapseIcon(bg.Graphics, e.Bounds);
                    }
                }
                else
                {
                    // When not hovered, a selected row still shows the icon, drawn against bounds
                    // widened by 9 scaled pixels on each side.
                    if (selected)
                    {
                        Rectangle filterRect = e.Bounds;
                        filterRect.Inflate(ScaleToDpiAndRound(bg.Graphics, 9), 0);
                        DrawCollapseIcon(bg.Graphics, filterRect);
                    }
                }
                // The focus state draws a solid black border instead of the default dotted
                // rectangle.
                if ((e.State & DrawItemState.Focus) != 0)
                {
                    ControlPaint.DrawBorder(bg.Graphics, e.Bounds, Color.Black, ButtonBorderStyle.Solid);
                }
            }
            else
            {
                if (UseCompatibleTextRendering)
                {
                    bg.Graphics.DrawString(content, e.Font, SystemBrushes.WindowText, new Point(((int)(e.Bounds.Width - size.Width) / 2), e.Bounds.Top + verticalMargin));
                }
                else
                {
                    TextRenderer.DrawText(bg.Graphics, content, e.Font,
                        new Point(((int)(e.Bounds.Width - size.Width) / 2), verticalMargin), SystemColors.WindowText);
                }
            }
            // Copies the finished buffer onto the real surface; nothing drawn above is visible
            // before this.
            bg.Render(e.Graphics);
        }
    }

    /// <summary>
    /// Releases resource.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // components is created in the constructor and is disposed only on an explicit Dispose
        // call.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new Container();
    }
}
