/*
 * An abstract WinForms control that lays out ItemCount cells in ColumnCount columns, paints them
 * and tracks two positions: a current (keyboard or hover) index and a selected index, with -1
 * meaning none. Cell size and spacing are multiplied by ScaleFactor, and GetPreferredSize, hit
 * testing, cell rectangles and painting all share one geometry. Arrow keys move the current index
 * through TranslateOffset, while clicks and optional hovering set it from a point-to-cell hit
 * test. Changing either index invalidates the control and raises its event. OnPaint draws the
 * background, each cell via the subclass's DrawCell, grid lines, then the selection and focus
 * overlays on top.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System;

internal abstract class CellGridBase : System.Windows.Forms.Control
{
    /// <summary>
    /// Backing delegates for the two events; their accessors update them with a compare-exchange
    /// loop so concurrent add and remove calls do not drop handlers.
    /// </summary>
    private EventHandler _selectedIndexChanged;
    private EventHandler _currentIndexChanged;
    private int _cellWidth;
    private int _cellHeight;
    private int _columnCount;
    private int _cellSpacing;
    private int _currentIndex;
    private int _selectedIndex;
    private Color _selectionBorderColor;
    private Color _selectionFillColor;
    /// <summary>
    /// Multiplier applied to CellWidth, CellHeight and CellSpacing wherever geometry is computed;
    /// starts at 1 and is replaced in ScaleControl.
    /// </summary>
    protected float ScaleFactor;
    /// <summary>
    /// True only for the duration of the Focus call in OnClick, so code that runs during that call
    /// can tell focus came from a left click.
    /// </summary>
    protected bool ClickInProgress;
    private bool _showGridLines;
    private bool _hoverSelect;

    public event EventHandler SelectedIndexChanged
    {
        add
        {
            // Retry until the field still holds the delegate the combined one was built from; if
            // another thread changed it meanwhile, CompareExchange returns the newer value and the
            // loop rebuilds from it.
            var originalHandler = this._selectedIndexChanged;
            EventHandler wantedHandler;
            do
            {
                wantedHandler = originalHandler;
                var newHandler = (EventHandler)System.Delegate.Combine(wantedHandler, value);
                originalHandler = System.Threading.Interlocked.CompareExchange(ref this._selectedIndexChanged, newHandler, wantedHandler);
            } while (originalHandler != wantedHandler);
        }
        remove
        {
            // Same retry loop as add, removing instead of combining.
            var originalHandler = this._selectedIndexChanged;
            EventHandler wantedHandler;
            do
            {
                wantedHandler = originalHandler;
                var newHandler = (EventHandler)System.Delegate.Remove(wantedHandler, value);
                originalHandler = System.Threading.Interlocked.CompareExchange(ref this._selectedIndexChanged, newHandler, wantedHandler);
            } while (originalHandler != wantedHandler);
        }
    }

    public event EventHandler CurrentIndexChanged
    {
        add
        {
            var originalHandler = this._currentIndexChanged;
            EventHandler wantedHandler;
            do
            {
                wantedHandler = originalHandler;
                var newHandler = (EventHandler)System.Delegate.Combine(wantedHandler, value);
                originalHandler = System.Threading.Interlocked.CompareExchange(ref this._currentIndexChanged, newHandler, wantedHandler);
            } while (originalHandler != wantedHandler);
        }
        remove
        {
            var originalHandler = this._currentIndexChanged;
            EventHandler wantedHandler;
            do
            {
                wantedHandler = originalHandler;
                var newHandler = (EventHandler)System.Delegate.Remove(wantedHandler, value);
                originalHandler = System.Threading.Interlocked.CompareExchange(ref this._currentIndexChanged, newHandler, wantedHandler);
            } while (originalHandler != wantedHandler);
        }
    }

    /// <summary>
    /// Unlike the layout properties below, this setter does not invalidate, so a change shows at
    /// the next repaint.
    /// </summary>
    public bool ShowGridLines
    {
        get { return this._showGridLines; }
        set { this._showGridLines = value; }
    }
    /// <summary>
    /// Layout setters invalidate only on a real change. ColumnCount must be positive, since it is a
    /// divisor in GetPreferredSize, GetCellRectangle, TranslateOffset and OnPaint.
    /// </summary>
    public int ColumnCount { get { return this._columnCount; } set { if (this._columnCount != value) { this._columnCount = value; Invalidate(); } } }
    public int CellSpacing { get { return this._cellSpacing; } set { if (this._cellSpacing != value) { this._cellSpacing = value; Invalidate(); } } }
    public int CellWidth { get { return this._cellWidth; } set { if (this._cellWidth != value) { this._cellWidth = value; Invalidate(); } } }
    public int CellHeight { get { return this._cellHeight; } set { if (this._cellHeight != value) { this._cellHeight = value; Invalidate(); } } }
    public bool HoverSelect { get { return _hoverSelect; } set { _hoverSelect = value; } }

    public CellGridBase()
    {
        // User painting with double buffering, a full repaint on resize, and a transparent
        // BackColor allowed.
        this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                      ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint |
                      ControlStyles.AllPaintingInWmPaint, true);

        this._selectionFillColor = Color.FromArgb(134, 191, 160);
        this._selectionBorderColor = Color.FromArgb(67, 148, 103);

        this._currentIndex = this._selectedIndex = -1;
        this.ClickInProgress = false;
        this.ShowGridLines = true;

        this.ScaleFactor = 1.0f;
        this.HoverSelect = false;
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        // Only the horizontal factor is kept, so heights are scaled by the width factor as well.
        this.ScaleFactor = factor.Width;
    }

    public override Size GetPreferredSize(Size propedSize)
    {
        // Example: cells 32x32, spacing 4, ScaleFactor 1.5 give 48, 48 and 6; 10 items in 4
        // columns give (10+3)/4 = 3 rows, so the size is 54*4+6 = 222 by 54*3+6 = 168. The
        // proposed size is ignored.
        int cellSize = (int)(ScaleFactor * this.CellWidth);
        int cellHeight = (int)(ScaleFactor * this.CellHeight);
        int margin = (int)(ScaleFactor * this.CellSpacing);

        int rows = (this.ItemCount + this.ColumnCount - 1) / this.ColumnCount;
        return new Size((cellSize + margin) * this.ColumnCount + margin,
                        (cellHeight + margin) * rows + margin);
    }

    protected override bool IsInputKey(Keys keyData)
    {
        // Arrow keys count as input keys so OnKeyDown receives them instead of the form using them
        // to move focus between controls.
        switch (keyData)
        {
            case Keys.Left:
            case Keys.Up:
            case Keys.Right:
            case Keys.Down:
                return true;
        }

        return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        var curIndex = this.CurrentIndex;

        // Up and Down move by one row (ColumnCount cells), Left and Right by one cell; any other
        // key goes to the base handler and leaves the index alone.
        switch (e.KeyCode)
        {
            case Keys.Up: curIndex = TranslateOffset(curIndex, -this.ColumnCount); break;
            case Keys.Down: curIndex = TranslateOffset(curIndex, this.ColumnCount); break;
            case Keys.Left: curIndex = TranslateOffset(curIndex, -1); break;
            case Keys.Right: curIndex = TranslateOffset(curIndex, 1); break;
            default:
                base.OnKeyDown(e);
                return;
        }

        this.CurrentIndex = curIndex;
    }

    private int TranslateOffset(int index, int delta)
    {
        // With no current cell, a backward move lands on the last item and a forward move on the
        // first.
        if (index == -1)
        {
            return delta < 0 ? this.ItemCount - 1 : 0;
        }
        else
        {
            // Moving off either end wraps by ItemCount. A vertical wrap also shifts one column so
            // Up and Down step through every column in turn. With 10 items and 4 columns, Up from
            // 1 gives 8, the last cell of the column to its left.
            int moved = index + delta;
            if (moved < 0)
            {
                // Up past the top goes to the column to the left (clamped at column 0) on the last
                // row, or one row higher if that last row is too short. With 10 items and 4
                // columns, Up from 3 gives column 2, 8+2 = 10, which is out of range, so 6.
                if (delta == -this.ColumnCount)
                {
                    int column = Math.Max(index % this.ColumnCount - 1, 0);
                    moved = (this.ItemCount - 1) / this.ColumnCount * this.ColumnCount + column;
                    if (moved >= this.ItemCount)
                    {
                        moved -= this.ColumnCount;
                    }
                }
                else
                {
                    // Left from 0 wraps to ItemCount-1.
                    moved += this.ItemCount;
                }
            }
            else if (moved >= this.ItemCount)
            {
                if (delta == this.ColumnCount)
                {
                    // Down past the bottom goes to the top row, one column to the right, clamped
                    // to the last column and the last item. With 10 items and 4 columns, Down from
                    // 7 gives min(4,3) = 3, and Down from 9 gives 2.
                    moved = Math.Min(Math.Min(index % this.ColumnCount + 1, this.ColumnCount - 1), this.ItemCount - 1);
                }
                else
                {
                    // Right from the last item wraps to 0.
                    moved -= this.ItemCount;
                }
            }
            return moved;
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        // Every move sets the current index to the cell under the cursor, or to -1 over gaps and
        // empty space.
        if (this.HoverSelect)
        {
            int index;
            this.GetCellRectangle(e.Location, out index);
            this.CurrentIndex = index;
        }
    }

    public int SelectedIndex
    {
        get { return this._selectedIndex; }
        set
        {
            // The current index is written directly, so it follows the selection without raising
            // CurrentIndexChanged. No range check is made; an out-of-range value paints at an
            // empty rectangle.
            if (this._selectedIndex != value)
            {
                this._selectedIndex = value;
                this._currentIndex = value;

                OnSelectedIndexChanged();
            }
        }
    }

    protected virtual void OnSelectedIndexChanged()
    {
        // The whole control is invalidated because the previously selected cell must be repainted
        // too.
        Invalidate();

        if (this._selectedIndexChanged != null)
        {
            this._selectedIndexChanged(this, EventArgs.Empty);
        }
    }

    public int CurrentIndex
    {
        get { return this._currentIndex; }
        set
        {
            // Setting the same value while focused repaints just that cell. When not focused,
            // nothing happens.
            if (this._currentIndex != value)
            {
                this._currentIndex = value;
                OnCurrentIndexChanged();
            }
            else if (this.Focused)
            {
                Invalidate(this.GetCellRectangle(this.CurrentIndex));
            }
        }
    }

    protected virtual void OnCurrentIndexChanged()
    {
        Invalidate();

        if (this._currentIndexChanged != null)
        {
            this._currentIndexChanged(this, EventArgs.Empty);
        }
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);

        // Relies on the click arriving with MouseEventArgs; only the left button is handled.
        var me = (MouseEventArgs)e;
        if (me.Button != System.Windows.Forms.MouseButtons.Left)
        {
            return;
        }

        // Remember the click was performed by the user
        this.ClickInProgress = true;

        this.Focus();
        this.ClickInProgress = false;

        int index = -1;
        this.GetCellRectangle(me.Location, out index);

        // Clicks in gaps or past the last item leave the current index unchanged. A click never
        // sets SelectedIndex.
        if (index != -1)
        {
            this.CurrentIndex = index;
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);

        // With hover tracking, leaving the control clears the current cell.
        if (this.HoverSelect)
        {
            this.CurrentIndex = -1;
        }
    }

    protected Rectangle GetCellRectangle(Point mousePosition, out int index)
    {
        int itemWidth = (int)(ScaleFactor * this.CellWidth);
        int itemHeight = (int)(ScaleFactor * this.CellHeight);
        int itemMargin = (int)(ScaleFactor * this.CellSpacing);
        index = -1;

        // Row and column come from integer division by the cell pitch after shifting by half the
        // spacing. With 48-pixel cells and spacing 6, X = 110 gives (110-3)/54 = column 2.
        int offsetY = (mousePosition.Y - itemMargin / 2) / (itemHeight + itemMargin) * this.ColumnCount;
        int offsetX = (mousePosition.X - itemMargin / 2) / (itemWidth + itemMargin);
        int curIndex = offsetY + offsetX;
        var itemRect = GetCellRectangle(curIndex);

        // The Contains test rejects candidates that the arithmetic maps wrongly: a point right of
        // the grid can yield a column past ColumnCount, and hence the index of a cell on the next
        // row.
        if (itemRect.Contains(mousePosition))
        {
            index = curIndex;
            return itemRect;
        }
        else
        {
            return Rectangle.Empty;
        }
    }

    protected Rectangle GetCellRectangle(int index)
    {
        // Indexes outside 0..ItemCount-1, including -1, give Rectangle.Empty.
        if (index < 0 || index >= this.ItemCount)
        {
            return Rectangle.Empty;
        }

        int itemWidth = (int)(ScaleFactor * this.CellWidth);
        int itemHeight = (int)(ScaleFactor * this.CellHeight);
        int itemMargin = (int)(ScaleFactor * this.CellSpacing);
        // Cells start one spacing in from the edge and step by size plus spacing. Index 5 with 4
        // columns, 48-pixel cells and spacing 6 sits at column 1, row 1, so (60,60).
        int x = itemMargin + (index % this.ColumnCount) * (itemWidth + itemMargin);
        int y = itemMargin + (index / this.ColumnCount) * (itemHeight + itemMargin);

        // Growing by half the spacing on each side makes neighbouring rectangles meet in the gap;
        // the example becomes (57,57,54,54).
        return Rectangle.Inflate(new Rectangle(x, y, itemWidth, itemHeight),
                                 itemMargin / 2, itemMargin / 2);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        this.DrawBackground(e.Graphics, this.ClientRectangle);

        int itemWidth = (int)(ScaleFactor * this.CellWidth);
        int itemHeight = (int)(ScaleFactor * this.CellHeight);
        int itemMargin = (int)(ScaleFactor * this.CellSpacing);
        int rows = (this.ItemCount + this.ColumnCount - 1) / this.ColumnCount;

        int x = itemMargin;
        int y = itemMargin;
        int index = 0;
        for (int i = 0; i < rows; ++i)
        {
            x = itemMargin;
            for (int j = 0; j < this.ColumnCount; ++j)
            {
                // DrawCell gets the bare cell rectangle. The selection and focus overlays below
                // use the inflated rectangle from GetCellRectangle, so they surround the gap
                // around the cell.
                var itemRect = new Rectangle(x, y, itemWidth, itemHeight);
                this.DrawCell(e.Graphics, itemRect, index);
                if (this.ShowGridLines)
                {
                    DrawGridLine(e.Graphics, itemRect, index);
                }

                x += itemMargin + itemWidth;
                index++;

                // Stops the last, partial row at the final item. The ceiling row count means the
                // outer loop ends right after it, and zero items draw no cells.
                if (index == this.ItemCount)
                {
                    break;
                }
            }

            y += itemMargin + itemHeight;
        }

        // Selection is drawn before focus so the focus rectangle stays on top.
        if (this.SelectedIndex != -1)
        {
            this.DrawSelectedCell(e.Graphics, this.GetCellRectangle(this.SelectedIndex));
        }

        if (this.CurrentIndex != -1)
        {
            this.DrawFocusedCell(e.Graphics, this.GetCellRectangle(this.CurrentIndex));
        }
    }

    /// <summary>
    /// Fills the background of the control.
    /// </summary>
    /// <param name="g">The Graphics object.</param>
    /// <param name="rect">The rectangle of the area to draw background.</param>
    protected virtual void DrawBackground(Graphics g, Rectangle rect)
    {
        // A transparent BackColor skips the fill entirely.
        if (this.BackColor != Color.Transparent)
        {
            using (var b = new SolidBrush(this.BackColor))
            {
                g.FillRectangle(b, rect);
            }
        }
    }

    /// <summary>
    /// Draws the grid line around a cell.
    /// </summary>
    /// <param name="g">The Graphics object.</param>
    /// <param name="itemRect">The rectangle of the cell.</param>
    /// <param name="itemIndex">The index of the item.</param>
    protected virtual void DrawGridLine(Graphics g, Rectangle itemRect, int itemIndex)
    {
        // Width and height shrink by one because DrawRectangle draws to x+width, which would spill
        // one pixel past the cell.
        g.DrawRectangle(Pens.Gray, new Rectangle(itemRect.X, itemRect.Y, itemRect.Width - 1, itemRect.Height - 1));
    }

    protected virtual void DrawSelectedCell(Graphics g, Rectangle itemRect)
    {
        // Draws a fill-colour band half the spacing wide, then a thin border on its outer edge.
        // Both pens are inset, so the band lies inside the inflated rectangle; spacing 6 gives a
        // 3-pixel band.
        int itemMargin = (int)(ScaleFactor * this.CellSpacing);
        Pen pen = new Pen(this._selectionBorderColor);
        Pen pen2 = new Pen(this._selectionFillColor, (float)(itemMargin / 2));
        pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
        pen2.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
        g.DrawRectangle(pen2, itemRect);
        g.DrawRectangle(pen, itemRect);
        pen.Dispose();
        pen2.Dispose();
    }

    protected virtual void DrawFocusedCell(Graphics g, Rectangle itemRect)
    {
        // The focus rectangle is drawn only while the control has focus, though CurrentIndex is
        // kept either way.
        if (this.Focused)
        {
            ControlPaint.DrawFocusRectangle(g, itemRect);
        }
    }

    /// <summary>
    /// Gets the count of items.
    /// </summary>
    public abstract int ItemCount { get; }

    /// <summary>
    /// Draws a Cell of the control.
    /// </summary>
    /// <param name="g">The Graphics object.</param>
    /// <param name="itemRect">The rectangle of the area used to draw the cell.</param>
    /// <param name="itemData">The cell index.</param>
    protected abstract void DrawCell(Graphics g, Rectangle itemRect, int itemData);
}
