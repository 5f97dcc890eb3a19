/*
 * Holds a grid's computed geometry: per-column and per-row starts and sizes, header, footer,
 * scroll, body, frozen and split regions, span, group, minimum and maximum tables, and a few
 * selection integers. Columns and rows use an index where -1 means the header and columnCount or
 * rowCount means the footer; the getters and setters send those two indices to scalar fields
 * instead of the arrays. Callers fill the values through the setters, and the hit-test methods
 * then scan indices from -1 upward and return the first match, or -2 when nothing contains the
 * point. No method here recomputes layout, so the values stay only as consistent as the callers
 * keep them.
 */
using System;
using System.Drawing;

internal class GridLayout2
{
    // Fields
    private int flags;
    internal int Revision;
    private int columnCount;
    private int rowCount;
    private int viewportX;
    private int viewportY;
    private int viewportWidth;
    private int viewportHeight;
    private int leftEdge;
    private int topEdge;
    private int contentWidth;
    private int contentHeight;
    private int scrollX;
    private int scrollY;
    private int scrollWidth;
    private int scrollHeight;
    private int headerX;
    private int headerY;
    private int headerWidth;
    private int headerHeight;
    private int footerX;
    private int footerY;
    private int footerWidth;
    private int footerHeight;
    private int rowHeaderX;
    private int rowHeaderY;
    private int rowHeaderWidth;
    private int rowHeaderHeight;
    /// <summary>
    /// Start and size arrays cover only indices 0..count-1; header and footer geometry sits in the
    /// scalar fields above.
    /// </summary>
    private int[] columnStarts;
    private int[] rowStarts;
    private int[] columnSizes;
    private int[] rowSizes;
    /// <summary>
    /// Span tables hold one entry fewer than the column or row count, and FindColumnSpan and
    /// FindRowSpan scan exactly that many.
    /// </summary>
    private int[] columnSpanStarts;
    private int[] columnSpanLengths;
    private int[] rowSpanStarts;
    private int[] rowSpanLengths;
    /// <summary>
    /// Group tables hold one entry per column or row, unlike the span tables.
    /// </summary>
    private int[] columnGroupStarts;
    private int[] columnGroupLengths;
    private int[] rowGroupStarts;
    private int[] rowGroupLengths;
    private int[] columnMinimums;
    private int[] columnMaximums;
    private int[] rowMinimums;
    private int[] rowMaximums;
    private int bodyX;
    private int bodyY;
    private int bodyWidth;
    private int bodyHeight;
    private int frozenX;
    private int frozenWidth;
    private int rowBandTop;
    private int rowBandHeight;
    private int columnBandLeft;
    private int columnBandWidth;
    private int splitHeight;
    private int splitTop;
    private int splitBottom;
    internal int[] ColumnBands;
    internal int[] RowBands;
    /// <summary>
    /// Same value the Find methods return as a literal when no index matches.
    /// </summary>
    public const int NotFound = -2;
    private int pendingRow;
    private int pendingColumn;
    private int anchorRow;
    private int anchorColumn;
    /// <summary>
    /// IsInRow treats a value above zero as a switch that makes the header row's bottom edge
    /// inclusive.
    /// </summary>
    private int activeRow;
    /// <summary>
    /// IsInColumn treats a value above zero as a switch that makes the header column's right edge
    /// inclusive.
    /// </summary>
    private int isSelectionActive;
    private int focusRow;
    private int focusColumn;

    public int Flags
    {
        get
        {
            return this.flags;
        }
        set
        {
            this.flags = value;
        }
    }

    // Methods
    public GridLayout2(int rowCount, int columnCount)
    {
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        this.columnStarts = new int[columnCount];
        this.rowStarts = new int[rowCount];
        this.columnSizes = new int[columnCount];
        rowSizes = new int[rowCount];
        this.columnMinimums = new int[columnCount];
        this.columnMaximums = new int[columnCount];
        this.rowMinimums = new int[rowCount];
        this.rowMaximums = new int[rowCount];
        // Both counts must be at least 1. A count of zero gives these span arrays a length of -1,
        // and array creation then throws OverflowException.
        this.columnSpanStarts = new int[columnCount - 1];
        this.columnSpanLengths = new int[columnCount - 1];
        this.rowSpanStarts = new int[rowCount - 1];
        this.rowSpanLengths = new int[rowCount - 1];
        this.columnGroupStarts = new int[columnCount];
        this.columnGroupLengths = new int[columnCount];
        this.rowGroupStarts = new int[rowCount];
        this.rowGroupLengths = new int[rowCount];
    }

    /// <summary>
    /// Moves the boundary between the header and column 0 by amount. Shifting left moves LeftEdge,
    /// HeaderX and ScrollX left and shrinks column 0. Otherwise column 0's start and HeaderX move
    /// right and column 0 shrinks. Example: amount 5, shiftLeft false, with column 0 at 40 and 100
    /// wide, leaves column 0 at 45 and 95 wide.
    /// </summary>
    internal void ApplyShift(int amount, bool shiftLeft)
    {
        if (shiftLeft)
        {
            this.leftEdge -= amount;
            this.headerX -= amount;
            scrollX -= amount;
            this.columnSizes[0] -= amount;
        }
        else
        {
            this.columnStarts[0] += amount;
            this.columnSizes[0] -= amount;
            this.headerX += amount;
        }
        // Runs in both branches, so content and scroll widths grow by amount; a negative amount
        // narrows them and reverses the moves above.
        contentWidth += amount;
        this.scrollWidth += amount;
    }

    // Properties
    public int ColumnCount
    {
        get
        {
            return this.columnCount;
        }
    }

    public int RowCount
    {
        get
        {
            return this.rowCount;
        }
    }

    public int ViewportX
    {
        get
        {
            return this.viewportX;
        }
        set
        {
            this.viewportX = value;
        }
    }

    public int ViewportY
    {
        get
        {
            return viewportY;
        }
        set
        {
            viewportY = value;
        }
    }

    public int ViewportWidth
    {
        get
        {
            return this.viewportWidth;
        }
        set
        {
            this.viewportWidth = value;
        }
    }

    public int ViewportHeight
    {
        get
        {
            return this.viewportHeight;
        }
        set
        {
            this.viewportHeight = value;
        }
    }

    public int ScrollX
    {
        get
        {
            return scrollX;
        }
        set
        {
            scrollX = value;
        }
    }

    public int ScrollY
    {
        get
        {
            return this.scrollY;
        }
        set
        {
            this.scrollY = value;
        }
    }

    public int ScrollWidth
    {
        get
        {
            return this.scrollWidth;
        }
        set
        {
            this.scrollWidth = value;
        }
    }

    public int ScrollHeight
    {
        get
        {
            return this.scrollHeight;
        }
        set
        {
            this.scrollHeight = value;
        }
    }

    public int LeftEdge
    {
        get
        {
            return this.leftEdge;
        }
        set
        {
            this.leftEdge = value;
        }
    }

    public int TopEdge
    {
        get
        {
            return this.topEdge;
        }
        set
        {
            this.topEdge = value;
        }
    }

    public int ContentWidth
    {
        get
        {
            return contentWidth;
        }
        set
        {
            contentWidth = value;
        }
    }

    public int ContentHeight
    {
        get
        {
            return contentHeight;
        }
        set
        {
            contentHeight = value;
        }
    }

    public int HeaderX
    {
        get
        {
            return this.headerX;
        }
        set
        {
            this.headerX = value;
        }
    }

    public int HeaderY
    {
        get
        {
            return this.headerY;
        }
        set
        {
            this.headerY = value;
        }
    }

    public int HeaderWidth
    {
        get
        {
            return headerWidth;
        }
        set
        {
            headerWidth = value;
        }
    }

    public int HeaderHeight
    {
        get
        {
            return this.headerHeight;
        }
        set
        {
            this.headerHeight = value;
        }
    }

    public int FooterX
    {
        get
        {
            return this.footerX;
        }
        set
        {
            this.footerX = value;
        }
    }

    public int FooterY
    {
        get
        {
            return footerY;
        }
        set
        {
            footerY = value;
        }
    }

    public int FooterWidth
    {
        get
        {
            return footerWidth;
        }
        set
        {
            footerWidth = value;
        }
    }

    public int FooterHeight
    {
        get
        {
            return this.footerHeight;
        }
        set
        {
            this.footerHeight = value;
        }
    }

    public int RowHeaderX
    {
        get
        {
            return this.rowHeaderX;
        }
        set
        {
            this.rowHeaderX = value;
        }
    }

    public int RowHeaderY
    {
        get
        {
            return this.rowHeaderY;
        }
        set
        {
            this.rowHeaderY = value;
        }
    }

    public int RowHeaderWidth
    {
        get
        {
            return this.rowHeaderWidth;
        }
        set
        {
            this.rowHeaderWidth = value;
        }
    }

    public int RowHeaderHeight
    {
        get
        {
            return this.rowHeaderHeight;
        }
        set
        {
            this.rowHeaderHeight = value;
        }
    }

    public int SplitHeight
    {
        get
        {
            return this.splitHeight;
        }
        set
        {
            this.splitHeight = value;
        }
    }

    public int SplitTop
    {
        get
        {
            return this.splitTop;
        }
        set
        {
            this.splitTop = value;
        }
    }

    public int SplitBottom
    {
        get
        {
            return this.splitBottom;
        }
        set
        {
            this.splitBottom = value;
        }
    }

    public int RowBandHeight
    {
        get
        {
            return this.rowBandHeight;
        }
        set
        {
            this.rowBandHeight = value;
        }
    }

    public int RowBandTop
    {
        get
        {
            return this.rowBandTop;
        }
        set
        {
            this.rowBandTop = value;
        }
    }

    public int ColumnBandWidth
    {
        get
        {
            return this.columnBandWidth;
        }
        set
        {
            this.columnBandWidth = value;
        }
    }

    public int ColumnBandLeft
    {
        get
        {
            return this.columnBandLeft;
        }
        set
        {
            this.columnBandLeft = value;
        }
    }

    /// <summary>
    /// Maps -1 to HeaderX and columnCount to FooterX. Any other index reads columnStarts and throws
    /// IndexOutOfRangeException outside 0..columnCount-1.
    /// </summary>
    public int GetColumnStart(int column)
    {
        if (column == -1)
        {
            return this.headerX;
        }
        if (column == this.columnCount)
        {
            return this.footerX;
        }
        return this.columnStarts[column];
    }

    public void SetColumnStart(int column, int value)
    {
        if (column == -1)
        {
            this.headerX = value;
        }
        else if (column == this.columnCount)
        {
            this.footerX = value;
        }
        else
        {
            this.columnStarts[column] = value;
        }
    }

    /// <summary>
    /// Besides -1 and rowCount, -3 returns ScrollY, matching GetRowSize(-3) returning ScrollHeight,
    /// so the scroll strip can be read as a pseudo-row. Only the getters map -3.
    /// </summary>
    public int GetRowStart(int row)
    {
        if (row == -1)
        {
            return this.headerY;
        }
        if (row == this.rowCount)
        {
            return footerY;
        }
        if (row == -3)
        {
            return this.scrollY;
        }
        return this.rowStarts[row];
    }

    /// <summary>
    /// Spans from the header's top-left corner to the far edge of the footer on both axes. Example:
    /// HeaderX 0, FooterX 300, FooterWidth 20 gives width 320.
    /// </summary>
    internal Rectangle GetHeaderBounds()
    {
        int left = this.headerX;
        int top = this.headerY;
        int width = this.GetColumnStart(this.columnCount) + this.GetColumnSize(this.columnCount) - left;
        int height = this.GetRowStart(this.rowCount) + this.GetRowSize(this.rowCount) - top;
        return new Rectangle(left, top, width, height);
    }

    public void SetRowStart(int row, int value)
    {
        if (row == -1)
        {
            this.headerY = value;
        }
        else if (row == this.rowCount)
        {
            footerY = value;
        }
        else
        {
            this.rowStarts[row] = value;
        }
    }

    public int GetColumnSize(int column)
    {
        if (column == -1)
        {
            return headerWidth;
        }
        if (column == this.columnCount)
        {
            return footerWidth;
        }
        return this.columnSizes[column];
    }

    public void SetColumnSize(int column, int value)
    {
        if (column == -1)
        {
            headerWidth = value;
        }
        else if (column == this.columnCount)
        {
            footerWidth = value;
        }
        else
        {
            this.columnSizes[column] = value;
        }
    }

    public int GetRowSize(int row)
    {
        if (row == -1)
        {
            return this.headerHeight;
        }
        if (row == this.rowCount)
        {
            return this.footerHeight;
        }
        if (row == -3)
        {
            return this.scrollHeight;
        }
        return rowSizes[row];
    }

    public void SetRowSize(int row, int value)
    {
        if (row == -1)
        {
            this.headerHeight = value;
        }
        else if (row == this.rowCount)
        {
            this.footerHeight = value;
        }
        else
        {
            rowSizes[row] = value;
        }
    }

    /// <summary>
    /// Span, group, minimum and maximum accessors index their arrays directly, with no header or
    /// footer mapping; span indices run 0..columnCount-2.
    /// </summary>
    public int GetColumnSpanStart(int index)
    {
        return this.columnSpanStarts[index];
    }

    public void SetColumnSpanStart(int index, int value)
    {
        this.columnSpanStarts[index] = value;
    }

    public int GetColumnSpanLength(int index)
    {
        return this.columnSpanLengths[index];
    }

    public void SetColumnSpanLength(int index, int value)
    {
        this.columnSpanLengths[index] = value;
    }

    public int GetRowSpanStart(int index)
    {
        return this.rowSpanStarts[index];
    }

    public void SetRowSpanStart(int index, int value)
    {
        this.rowSpanStarts[index] = value;
    }

    public int GetRowSpanLength(int index)
    {
        return this.rowSpanLengths[index];
    }

    public void SetRowSpanLength(int index, int value)
    {
        this.rowSpanLengths[index] = value;
    }

    public int GetColumnGroupStart(int index)
    {
        return this.columnGroupStarts[index];
    }

    public void SetColumnGroupStart(int index, int value)
    {
        this.columnGroupStarts[index] = value;
    }

    public int GetColumnGroupLength(int index)
    {
        return this.columnGroupLengths[index];
    }

    public void SetColumnGroupLength(int index, int value)
    {
        this.columnGroupLengths[index] = value;
    }

    public int GetRowGroupStart(int index)
    {
        return this.rowGroupStarts[index];
    }

    public void SetRowGroupStart(int index, int value)
    {
        this.rowGroupStarts[index] = value;
    }

    public int GetRowGroupLength(int index)
    {
        return this.rowGroupLengths[index];
    }

    public void SetRowGroupLength(int index, int value)
    {
        this.rowGroupLengths[index] = value;
    }

    public int GetColumnMinimum(int index)
    {
        return this.columnMinimums[index];
    }

    public void SetColumnMinimum(int index, int value)
    {
        this.columnMinimums[index] = value;
    }

    public int GetColumnMaximum(int index)
    {
        return this.columnMaximums[index];
    }

    public void SetColumnMaximum(int index, int value)
    {
        this.columnMaximums[index] = value;
    }

    public int GetRowMinimum(int index)
    {
        return this.rowMinimums[index];
    }

    public void SetRowMinimum(int index, int value)
    {
        this.rowMinimums[index] = value;
    }

    public int GetRowMaximum(int index)
    {
        return this.rowMaximums[index];
    }

    public void SetRowMaximum(int index, int value)
    {
        this.rowMaximums[index] = value;
    }

    public int PendingRow
    {
        get
        {
            return this.pendingRow;
        }
        set
        {
            this.pendingRow = value;
        }
    }

    public int PendingColumn
    {
        get
        {
            return this.pendingColumn;
        }
        set
        {
            this.pendingColumn = value;
        }
    }

    public int BodyX
    {
        get
        {
            return this.bodyX;
        }
        set
        {
            this.bodyX = value;
        }
    }

    public int BodyY
    {
        get
        {
            return this.bodyY;
        }
        set
        {
            this.bodyY = value;
        }
    }

    public int BodyWidth
    {
        get
        {
            return this.bodyWidth;
        }
        set
        {
            this.bodyWidth = value;
        }
    }

    public int BodyHeight
    {
        get
        {
            return this.bodyHeight;
        }
        set
        {
            this.bodyHeight = value;
        }
    }

    public int FrozenX
    {
        get
        {
            return this.frozenX;
        }
        set
        {
            this.frozenX = value;
        }
    }

    public int FrozenWidth
    {
        get
        {
            return frozenWidth;
        }
        set
        {
            frozenWidth = value;
        }
    }

    /// <summary>
    /// An empty viewport never intersects. Otherwise both axes use half-open overlap, so a
    /// rectangle that only touches an edge does not count.
    /// </summary>
    public bool IntersectsViewport(Rectangle rect)
    {
        return (((this.viewportWidth > 0) && (this.viewportHeight > 0)) && ((this.viewportX < (rect.X + rect.Width)) && (rect.X < (this.viewportX + this.viewportWidth))) && ((viewportY < (rect.Y + rect.Height)) && (rect.Y < (viewportY + this.viewportHeight))));
    }

    /// <summary>
    /// The content rectangle is anchored at LeftEdge and TopEdge; its right and bottom edges are
    /// exclusive.
    /// </summary>
    public bool ContainsBodyPoint(int x, int y)
    {
        return (((this.leftEdge <= x) && (x < (this.leftEdge + contentWidth))) && ((this.topEdge <= y) && (y < (this.topEdge + contentHeight))));
    }

    /// <summary>
    /// Uses the content's horizontal span but the scroll strip's vertical span, from ScrollY to
    /// ScrollY + ScrollHeight.
    /// </summary>
    public bool ContainsRowHeaderPoint(int x, int y)
    {
        return (((this.leftEdge <= x) && (x < (this.leftEdge + contentWidth))) && ((this.scrollY <= y) && (y < (this.scrollY + this.scrollHeight))));
    }

    /// <summary>
    /// Scans row indices -1 through rowCount and returns the first whose band holds y, provided x
    /// lies in the content's horizontal span. The x test does not depend on the index, so a miss on
    /// x gives -2 for every y.
    /// </summary>
    public int FindColumnInBody(int x, int y)
    {
        for (int i = -1; i <= this.rowCount; i++)
        {
            if ((((this.leftEdge <= x) && (x < (this.leftEdge + contentWidth))) && this.IsInRow(i, y)))
            {
                return i;
            }
        }
        return -2;
    }

    /// <summary>
    /// Scans column indices -1 through columnCount and returns the first whose band holds x,
    /// provided y lies in the strip of height Flags starting at TopEdge + ContentHeight. With Flags
    /// 0 that strip is empty and the result is -2.
    /// </summary>
    public int FindRowInBody(int x, int y)
    {
        int top = this.topEdge + contentHeight;
        for (int j = -1; j <= this.columnCount; j++)
        {
            if (((this.IsInColumn(j, x) && (top <= y)) && (y < (top + this.flags))))
            {
                return j;
            }
        }
        return -2;
    }

    /// <summary>
    /// Uses the same strip test as FindRowInBody, paired with the content's horizontal span instead
    /// of a column lookup.
    /// </summary>
    public bool ContainsCellPoint(int x, int y)
    {
        int top = this.topEdge + contentHeight;
        return (((this.leftEdge <= x) && (x < (this.leftEdge + contentWidth))) && ((top <= y) && (y < (top + this.flags))));
    }

    /// <summary>
    /// Returns the first column index from -1 whose band holds x while y lies within the content's
    /// vertical span.
    /// </summary>
    public int FindColumnInHeader(int x, int y)
    {
        for (int i = -1; i <= this.columnCount; i++)
        {
            if ((this.IsInColumn(i, x) && ((this.topEdge <= y) && (y < (this.topEdge + contentHeight)))))
            {
                return i;
            }
        }
        return -2;
    }

    /// <summary>
    /// Works like FindColumnInHeader, except that y must fall in the scroll strip.
    /// </summary>
    public int FindColumnInFooter(int x, int y)
    {
        for (int i = -1; i <= this.columnCount; i++)
        {
            if ((this.IsInColumn(i, x) && ((this.scrollY <= y) && (y < (this.scrollY + this.scrollHeight)))))
            {
                return i;
            }
        }
        return -2;
    }

    /// <summary>
    /// Resolves the column's start and size with the same header and footer mapping as the getters,
    /// then tests x against them.
    /// </summary>
    private bool IsInColumn(int column, int x)
    {
        int start = (column == -1) ? this.headerX : ((column == this.columnCount) ? this.footerX : this.columnStarts[column]);
        int size = (column == -1) ? headerWidth : ((column == this.columnCount) ? footerWidth : this.columnSizes[column]);
        // While IsSelectionActive is above zero, the header's right edge is inclusive. With
        // HeaderX 0 and HeaderWidth 20, x = 20 then counts as the header, and since scans start at
        // -1 the header wins over a column that starts at 20.
        if ((column == -1 && IsSelectionActive > 0))
        {
            if ((start <= x) && (x <= (start + size)))
            {
                return true;
            }
        }
        else if ((start <= x) && (x < (start + size)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Where bands touch or overlap, the lowest matching index is returned, because the scan runs
    /// upward from -1.
    /// </summary>
    internal int FindColumnAtX(int x)
    {
        for (int i = -1; i <= this.columnCount; i++)
        {
            if (IsInColumn(i, x))
            {
                return i;
            }
        }
        return -2;
    }

    private bool IsInRow(int row, int y)
    {
        int start = (row == -1) ? this.headerY : ((row == this.rowCount) ? footerY : this.rowStarts[row]);
        int size = (row == -1) ? this.headerHeight : ((row == this.rowCount) ? this.footerHeight : rowSizes[row]);

        // Mirrors IsInColumn, but here the inclusive bottom edge of the header row depends on
        // ActiveRow being above zero.
        if (row == -1 && ActiveRow > 0 && start <= y && y <= (start + size))
        {
            return true;
        }
        else if ((start <= y) && (y < (start + size)))
        {
            return true;
        }
        return false;
    }

    internal int FindRowAtY(int y)
    {
        for (int i = -1; i <= this.rowCount; i++)
        {
            if (IsInRow(i, y))
            {
                return i;
            }
        }
        return -2;
    }

    /// <summary>
    /// Returns the first row holding y for which any column holds x. The column found is discarded,
    /// so the result equals FindRowAtY when FindColumnAtX would succeed, and -2 otherwise.
    /// </summary>
    public int FindRowOfCell(int x, int y)
    {
        for (int i = -1; i <= this.rowCount; i++)
        {
            if (IsInRow(i, y))
            {
                for (int j = -1; j <= this.columnCount; j++)
                {
                    if (IsInColumn(j, x))
                    {
                        return i;
                    }
                }
            }
        }
        return -2;
    }

    /// <summary>
    /// Returns the first column holding x, provided some row holds y; the row only gates the
    /// result.
    /// </summary>
    public int FindColumnOfCell(int x, int y)
    {
        for (int i = -1; i <= this.rowCount; i++)
        {
            if (IsInRow(i, y))
            {
                for (int j = -1; j <= this.columnCount; j++)
                {
                    if (IsInColumn(j, x))
                    {
                        return j;
                    }
                }
            }
        }
        return -2;
    }

    /// <summary>
    /// Scans the columnCount - 1 span entries and also requires y to be at or below SplitTop +
    /// SplitHeight.
    /// </summary>
    public int FindColumnSpan(int x, int y)
    {
        for (int j = 0; j < (this.columnCount - 1); j++)
        {
            if ((((this.columnSpanStarts[j] <= x) && (x < (this.columnSpanStarts[j] + this.columnSpanLengths[j]))) && (y >= (SplitHeight + SplitTop))))
            {
                return j;
            }
        }
        return -2;
    }

    /// <summary>
    /// Only y is tested against each row span; x is not consulted.
    /// </summary>
    public int FindRowSpan(int x, int y)
    {
        for (int i = 0; i < (this.rowCount - 1); i++)
        {
            if (((this.rowSpanStarts[i] <= y) && (y < (this.rowSpanStarts[i] + this.rowSpanLengths[i]))))
            {
                return i;
            }
        }
        return -2;
    }

    /// <summary>
    /// The horizontal extent comes from each group entry and the vertical extent from the
    /// row-header strip (RowHeaderY, RowHeaderHeight).
    /// </summary>
    public int FindColumnGroup(int x, int y)
    {
        for (int j = 0; j < this.columnCount; j++)
        {
            if ((((this.columnGroupStarts[j] <= x) && (x < (this.columnGroupStarts[j] + this.columnGroupLengths[j]))) && ((this.rowHeaderY <= y) && (y < (this.rowHeaderY + this.rowHeaderHeight)))))
            {
                return j;
            }
        }
        return -2;
    }

    /// <summary>
    /// Works the other way round from FindColumnGroup: the row-header strip gives the horizontal
    /// extent and each group entry the vertical one.
    /// </summary>
    public int FindRowGroup(int x, int y)
    {
        for (int i = 0; i < this.rowCount; i++)
        {
            if ((((this.rowHeaderX <= x) && (x < (this.rowHeaderX + this.rowHeaderWidth))) && ((this.rowGroupStarts[i] <= y) && (y < (this.rowGroupStarts[i] + this.rowGroupLengths[i])))))
            {
                return i;
            }
        }
        return -2;
    }

    public bool ContainsBodyCell(int x, int y)
    {
        return ((((this.bodyX <= x) && (x < (this.bodyX + this.bodyWidth))) && ((this.bodyY <= y) && (y < (this.bodyY + this.bodyHeight)))));
    }

    /// <summary>
    /// The frozen region is tested horizontally with FrozenX and FrozenWidth and vertically with
    /// the row-header strip.
    /// </summary>
    public bool ContainsFrozenCell(int x, int y)
    {
        return ((((this.frozenX <= x) && (x < (this.frozenX + frozenWidth))) && ((this.rowHeaderY <= y) && (y < (this.rowHeaderY + this.rowHeaderHeight)))));
    }

    /// <summary>
    /// Uses the same empty check and half-open overlap as IntersectsViewport, applied to the body
    /// rectangle.
    /// </summary>
    public bool IntersectsBody(Rectangle rect)
    {
        return (((this.bodyWidth > 0) && (this.bodyHeight > 0)) && ((this.bodyX < (rect.X + rect.Width)) && (rect.X < (this.bodyX + this.bodyWidth))) && ((this.bodyY < (rect.Y + rect.Height)) && (rect.Y < (this.bodyY + this.bodyHeight))));
    }

    /// <summary>
    /// Unlike the other hit tests, both band edges are inclusive here. With ColumnBandLeft 100 and
    /// ColumnBandWidth 4, x from 100 through 104 matches.
    /// </summary>
    internal bool IsInSplitColumn(int x, int y)
    {
        return ((((x >= this.columnBandLeft) && (x <= (this.columnBandLeft + this.columnBandWidth))) && ((y >= this.rowBandTop) && !(y > (this.rowBandTop + this.rowBandHeight)))));
    }

    /// <summary>
    /// Matches anywhere in the column band's x range or the row band's y range, so it covers the
    /// full cross formed by both bands.
    /// </summary>
    internal bool IsInSplitColumnOrRow(int x, int y)
    {
        return ((((x >= this.columnBandLeft) && (x <= (this.columnBandLeft + this.columnBandWidth))) || ((y >= this.rowBandTop) && !(y > (this.rowBandTop + this.rowBandHeight)))));
    }

    /// <summary>
    /// x is not consulted, and the range from SplitTop to SplitTop + SplitHeight is inclusive at
    /// both ends.
    /// </summary>
    internal bool IsWithinSplitTop(int x, int y)
    {
        return ((SplitTop <= y) && !(y > (SplitTop + SplitHeight)));
    }

    /// <summary>
    /// The lower bound is SplitBottom while the upper bound is SplitTop + SplitHeight, so when
    /// SplitBottom is greater than that sum no y matches.
    /// </summary>
    internal bool IsWithinSplitBottom(int x, int y)
    {
        return ((SplitBottom <= y) && !(y > (SplitTop + SplitHeight)));
    }

    internal int AnchorRow
    {
        get
        {
            return this.anchorRow;
        }
        set
        {
            this.anchorRow = value;
        }
    }

    internal int AnchorColumn
    {
        get
        {
            return this.anchorColumn;
        }
        set
        {
            this.anchorColumn = value;
        }
    }

    internal int ActiveRow
    {
        get
        {
            return this.activeRow;
        }
        set
        {
            this.activeRow = value;
        }
    }

    internal int IsSelectionActive
    {
        get
        {
            return this.isSelectionActive;
        }
        set
        {
            this.isSelectionActive = value;
        }
    }

    internal int FocusRow
    {
        get
        {
            return this.focusRow;
        }
        set
        {
            this.focusRow = value;
        }
    }

    internal int FocusColumn
    {
        get
        {
            return this.focusColumn;
        }
        set
        {
            this.focusColumn = value;
        }
    }
}
