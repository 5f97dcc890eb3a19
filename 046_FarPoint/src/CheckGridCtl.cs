/*
 * Lays out a fixed number of equally sized cells in rows of Columns, draws each cell through the
 * abstract DrawItem, and tracks a selected index and a focused index; BrushPalette fills those
 * cells with spreadsheet brushes. All geometry comes from CellWidth, CellHeight and Spacing
 * multiplied by ScaleFactor, which ScaleControl accumulates, and GetItemBounds, HitTest,
 * GetPreferredSize and OnPaint each compute it the same way. Arrow keys go through MoveIndex, and
 * clicks or hover go through HitTest, to set FocusedIndex; only assigning SelectedIndex changes
 * the selection. Painting goes background, cells, optional borders, selection frame, then focus
 * rectangle.
 */
using FarPoint.Win;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

/// <summary>
/// Derived classes supply ItemCount and DrawItem; Columns has to be set to at least 1 before any
/// layout, hit test or paint, since each of them divides by it.
/// </summary>
internal abstract class GridBase : Control
{
    public abstract int ItemCount { get; }

    protected abstract void DrawItem(Graphics g, Rectangle bounds, int index);

    public event EventHandler SelectedIndexChanged;

    public event EventHandler FocusedIndexChanged;

    private bool showGridLines;
    public bool ShowGridLines
    {
        get { return showGridLines; }
        set { showGridLines = value; }
    }

    private int columns;
    public int Columns
    {
        get { return columns; }
        // Each layout setter repaints only when the value actually changes.
        set { if (columns != value) { columns = value; Invalidate(); } }
    }

    private int spacing;
    public int Spacing
    {
        get { return spacing; }
        set { if (spacing != value) { spacing = value; Invalidate(); } }
    }

    private int cellWidth;
    public int CellWidth
    {
        get { return cellWidth; }
        set { if (cellWidth != value) { cellWidth = value; Invalidate(); } }
    }

    private int cellHeight;
    public int CellHeight
    {
        get { return cellHeight; }
        set { if (cellHeight != value) { cellHeight = value; Invalidate(); } }
    }

    private bool hoverSelect;
    public bool HoverSelect
    {
        get { return hoverSelect; }
        set { hoverSelect = value; }
    }

    public GridBase()
        : base()
    {
        // UserPaint with optimized double buffering lets OnPaint draw everything, ResizeRedraw
        // repaints on resize, and SupportsTransparentBackColor allows the Transparent BackColor
        // that FillBackground skips.
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

        selectionOuterColor = Color.FromArgb(134, 191, 160);
        selectionInnerColor = Color.FromArgb(67, 148, 103);

        // -1 means no item for both indexes.
        focusedIndex = selectedIndex = -1;
        IsClickFocusing = false;

        ShowGridLines = true;
        // Starts at 1 so design sizes are used as they are until ScaleControl multiplies it.
        ScaleFactor = 1f;

        HoverSelect = false;
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);

        // Only the horizontal factor is accumulated, and it is used for both axes.
        ScaleFactor *= factor.Width;
    }

    public override Size GetPreferredSize(Size proposedSize)
    {
        int cellW = (int)(ScaleFactor * CellWidth);

        int cellH = (int)(ScaleFactor * CellHeight);

        int gap = (int)(ScaleFactor * Spacing);

        // Ceiling division: 12 items in 5 columns gives (12 + 4) / 5 = 3 rows.
        int rows = (ItemCount + Columns - 1) / Columns;

        // Every cell is preceded by one gap and a trailing gap closes each axis; cells of 20x20
        // with gap 4, 5 columns and 3 rows give 124 x 76.
        return new Size((cellW + gap) * Columns + gap, (cellH + gap) * rows + gap);
    }

    protected override bool IsInputKey(Keys keyData)
    {
        // At most one comparison can be true, so the chain is true for any single arrow key;
        // returning true sends arrows to OnKeyDown instead of focus navigation.
        if (keyData == Keys.Left ^ keyData == Keys.Right ^ keyData == Keys.Up ^ keyData == Keys.Down)
        {
            return true;
        }

        return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Other keys go to the base handler and leave the focus alone; arrows move by one item or
        // by one row of Columns.
        int index = FocusedIndex;

        switch (e.KeyCode)
        {
            case Keys.Up:
                index = MoveIndex(FocusedIndex, -Columns);
                break;
            case Keys.Down:
                index = MoveIndex(FocusedIndex, Columns);
                break;
            case Keys.Left:
                index = MoveIndex(FocusedIndex, -1);
                break;
            case Keys.Right:
                index = MoveIndex(FocusedIndex, +1);
                break;
            default:
                base.OnKeyDown(e);
                return;
        }

        FocusedIndex = index;
    }

    /// <summary>
    /// With no focus (-1) a backward step starts at the last item and a forward step at the first.
    /// Otherwise the step wraps around ItemCount, and a wrapped Up or Down also moves one item
    /// sideways unless it lands in the first column (Up) or the last column (Down). With 15 items
    /// in 5 columns, Up from 2 gives -3 + 15 = 12, 12 % 5 is 2, so 11; Down from 12 gives 17 - 15 =
    /// 2, (2 + 1) % 5 is 3, so 3.
    /// </summary>
    private int MoveIndex(int index, int step)
    {
        if (index == -1)
        {
            if (step < 0)
            {
                return ItemCount - 1;
            }

            return 0;
        }

        int target = index + step;

        if (target < 0)
        {
            target += ItemCount;

            if (step == -Columns && target % Columns != 0)
            {
                target--;
            }
        }
        else if (target >= ItemCount)
        {
            target -= ItemCount;

            if (step == +Columns && (target + 1) % Columns != 0)
            {
                target++;
            }
        }

        return target;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        if (HoverSelect)
        {
            // HitTest leaves index at -1 over gaps and empty space, so hovering there clears the
            // focus.
            int index; HitTest(e.Location, out index);

            FocusedIndex = index;
        }
    }

    private int focusedIndex;

    public int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            // Selecting also moves the focus to the same item without raising FocusedIndexChanged;
            // the full Invalidate in OnSelectedIndexChanged repaints both.
            if (selectedIndex != value)
            {
                selectedIndex = value;
                focusedIndex = value;
                OnSelectedIndexChanged();
            }
        }
    }

    protected virtual void OnSelectedIndexChanged()
    {
        Invalidate();

        SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
    }

    public int FocusedIndex
    {
        get { return focusedIndex; }
        set
        {
            // Setting the current value again raises no event and only repaints that item while
            // the control has focus.
            if (focusedIndex == value)
            {
                if (Focused)
                {
                    Invalidate(GetItemBounds(FocusedIndex));
                }
            }
            else
            {
                focusedIndex = value;
                OnFocusedIndexChanged();
            }
        }
    }

    protected virtual void OnFocusedIndexChanged()
    {
        Invalidate();

        FocusedIndexChanged?.Invoke(this, EventArgs.Empty);
    }

    protected bool IsClickFocusing;

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);

        MouseEventArgs mouse = (MouseEventArgs)e;

        // Only left clicks move the focus; a click outside every item leaves FocusedIndex as it
        // was, and clicks never change SelectedIndex.
        if (mouse.Button != MouseButtons.Left)
        {
            return;
        }

        // IsClickFocusing is true only while Focus() runs for a left click, so code reacting to
        // focus during that call can tell it came from the mouse.
        IsClickFocusing = true;
        Focus();
        IsClickFocusing = false;

        int index = -1;
        HitTest(mouse.Location, out index);

        if (index != -1)
        {
            FocusedIndex = index;
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);

        if (HoverSelect)
        {
            // In hover mode the focus follows the pointer, so leaving the control clears it.
            FocusedIndex = -1;
        }
    }

    Color selectionOuterColor;
    Color selectionInnerColor;
    int selectedIndex;
    /// <summary>
    /// Product of every ScaleControl width factor; each pixel size is a design value times this,
    /// truncated to int.
    /// </summary>
    protected float ScaleFactor;

    protected Rectangle HitTest(Point point, out int index)
    {
        int cellW = (int)(ScaleFactor * CellWidth);

        int cellH = (int)(ScaleFactor * CellHeight);

        int gap = (int)(ScaleFactor * Spacing);

        index = -1;

        // Row and column come from integer division after shifting by half a gap, because each
        // item's hit area reaches gap/2 beyond its cell. With cell width 20 and gap 4, X = 26
        // gives (26 - 2) / 24 = column 1. A column past the last one yields another item's index,
        // so the Contains check below is what rejects such points.
        int candidate = (point.Y - gap / 2) / (cellH + gap) * Columns + (point.X - gap / 2) / (cellW + gap);

        Rectangle bounds = GetItemBounds(candidate);

        if (bounds.Contains(point))
        {
            index = candidate;
            return bounds;
        }

        return Rectangle.Empty;
    }

    protected Rectangle GetItemBounds(int index)
    {
        // Out-of-range indexes, including -1, give Rectangle.Empty, which contains no point, so
        // HitTest finds nothing there.
        if (index < 0 || index >= ItemCount)
        {
            return Rectangle.Empty;
        }

        int cellW = (int)(ScaleFactor * CellWidth);

        int cellH = (int)(ScaleFactor * CellHeight);

        int gap = (int)(ScaleFactor * Spacing);

        // The cell starts one gap in, plus column or row times cell size plus gap, and is then
        // grown by gap/2 on every side; with cell width 20 and gap 4, item 1 spans x 28 to 48 and
        // is returned as 26 to 50.
        int x = gap + index % Columns * (cellW + gap);

        int y = gap + index / Columns * (cellH + gap);

        return Rectangle.Inflate(new Rectangle(x, y, cellW, cellH), gap / 2, gap / 2);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        FillBackground(e.Graphics, ClientRectangle);

        int cellW = (int)(ScaleFactor * CellWidth);
        int cellH = (int)(ScaleFactor * CellHeight);
        int gap = (int)(ScaleFactor * Spacing);
        int rows = (ItemCount + Columns - 1) / Columns;

        int x = gap;
        int y = gap;

        int index = 0;

        // Rows fill left to right and the inner loop stops at ItemCount, so a short last row
        // leaves its other columns unpainted and zero items paint no cells.
        for (int row = 0; row < rows; row++)
        {
            x = gap;

            for (int col = 0; col < Columns; col++)
            {
                Rectangle cell = new Rectangle(x, y, cellW, cellH);

                DrawItem(e.Graphics, cell, index);

                if (ShowGridLines)
                {
                    DrawCellBorder(e.Graphics, cell, index);
                }

                x += gap + cellW;

                index++;

                if (index == ItemCount)
                {
                    break;
                }
            }

            y += gap + cellH;
        }

        // Selection and focus are drawn after the cells, over the enlarged bounds from
        // GetItemBounds, so they sit in the gap around the item.
        if (SelectedIndex != -1)
        {
            DrawSelection(e.Graphics, GetItemBounds(SelectedIndex));
        }

        if (FocusedIndex != -1)
        {
            DrawFocus(e.Graphics, GetItemBounds(FocusedIndex));
        }
    }

    protected virtual void FillBackground(Graphics g, Rectangle bounds)
    {
        if (BackColor != Color.Transparent)
            using (SolidBrush sb = new SolidBrush(BackColor))
                g.FillRectangle(sb, bounds);
    }

    protected virtual void DrawCellBorder(Graphics g, Rectangle bounds, int index)
    {
        // Width and height shrink by 1 because DrawRectangle's outline reaches one pixel past the
        // right and bottom edges.
        g.DrawRectangle(Pens.Gray, new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1));
    }

    protected virtual void DrawSelection(Graphics g, Rectangle bounds)
    {
        int gap = (int)(ScaleFactor * Spacing);

        Pen innerPen = new Pen(selectionInnerColor);

        // The outer frame is gap/2 wide, filling the margin GetItemBounds added; with Inset both
        // strokes stay inside bounds, and the 1-pixel inner line is drawn on top along the same
        // outer edge.
        Pen outerPen = new Pen(selectionOuterColor, gap / 2) { Alignment = PenAlignment.Inset };

        innerPen.Alignment = PenAlignment.Inset;

        g.DrawRectangle(outerPen, bounds);

        g.DrawRectangle(innerPen, bounds);

        innerPen.Dispose();

        outerPen.Dispose();
    }

    protected virtual void DrawFocus(Graphics g, Rectangle bounds)
    {
        // FocusedIndex is kept either way, but its rectangle shows only while the control has
        // input focus.
        if (Focused)
        {
            ControlPaint.DrawFocusRectangle(g, bounds);
        }
    }
}

/*-------------------------------------------------------------------------------------------*/

internal class BrushPalette : GridBase
{
    /// <summary>
    /// Filled by SetBrushes; ItemCount reads its Count, so SetBrushes has to run before layout or
    /// painting.
    /// </summary>
    internal List<GrapeCity.Drawing.Brush> brushes;

    /// <summary>
    /// A single rectangle shape per palette, reused by every DrawItem call to turn a pattern preset
    /// into a brush.
    /// </summary>
    private GrapeCity.Spreadsheet.Drawing.IShape patternShape;

    private GrapeCity.Spreadsheet.Color patternForeColor;
    /// <summary>
    /// Pattern foreground colour, repainting on set; inside BrushPalette this name and Columns mean
    /// these colour properties, while GridBase's own code still uses its bool ShowGridLines and int
    /// Columns.
    /// </summary>
    public GrapeCity.Spreadsheet.Color ShowGridLines
    {
        get
        {
            return patternForeColor;
        }
        set
        {
            patternForeColor = value;

            Invalidate();
        }
    }

    private GrapeCity.Spreadsheet.Color patternBackColor;
    /// <summary>
    /// Pattern background colour for PatternBrush items, repainting on set.
    /// </summary>
    public GrapeCity.Spreadsheet.Color Columns
    {
        get
        {
            return patternBackColor;
        }
        set
        {
            patternBackColor = value;

            Invalidate();
        }
    }

    public override int ItemCount { get { return brushes.Count; } }

    GrapeCity.Spreadsheet.Worksheet worksheet;

    public BrushPalette(GrapeCity.Spreadsheet.Worksheet worksheet)
    {
        this.worksheet = worksheet;

        patternShape = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.CreateNewShape(GrapeCity.Spreadsheet.Drawing.AutoShapeType.Rectangle, worksheet, false);
    }

    internal void SetBrushes(List<GrapeCity.Drawing.Brush> brushList)
    {
        brushes = brushList;

        Invalidate();
    }

    protected override void DrawItem(Graphics g, Rectangle bounds, int index)
    {
        GrapeCity.Spreadsheet.Drawing.Shape shape = (GrapeCity.Spreadsheet.Drawing.Shape)patternShape;

        GrapeCity.Drawing.Brush source;

        // A pattern item takes only its preset from the list; its colours come from the palette's
        // two colour properties through the shared shape. Any other brush is converted as it is.
        GrapeCity.Drawing.PatternBrush pattern = brushes[index] as GrapeCity.Drawing.PatternBrush;

        if (pattern != null)
        {
            GrapeCity.Spreadsheet.Workbook workbook = worksheet.Workbook;

            patternShape.Fill.Patterned(pattern.Preset);

            // The shape's fill keeps workbook colours as they are (no scheme colour form in between).
            patternShape.Fill.BackColor = Columns;

            patternShape.Fill.ForeColor = ShowGridLines;

            source = shape.Brush;
        }
        else
        {
            source = brushes[index];
        }

        // The spreadsheet brush is converted to a System.Drawing brush fitted to the cell and
        // disposed in finally even if the fill throws.
        System.Drawing.Brush fill = GraphicsDrawingContext.CreateBrush(worksheet.Workbook, source, bounds, null, true, default(Color), null);

        try
        {
            g.FillRectangle(fill, bounds);
        }
        finally
        {
            if (fill != null)
                fill.Dispose();
        }
    }
}
