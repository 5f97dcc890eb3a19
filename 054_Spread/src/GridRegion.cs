/// <summary>
/// Holds one region as a rectangle, an anchor rectangle, a logical cell position, a kind and
/// optional min and max row and column bounds, all fixed at construction. The shorter constructors
/// chain to the full one. They default the logical position to the row and column arguments, the
/// kind to 0 (KindCell) and each bound to -1, which ResolveCells reads as unset. The properties
/// read the fields as stored: Left, Top, Width and Height return the row, column, rowSpan and
/// columnSpan arguments. Column returns the logical row argument and Row the logical column
/// argument.
/// </summary>
internal class GridRegion
{
    // Methods
    public GridRegion(int row, int column, int rowSpan, int columnSpan, int layoutModelRow, int layoutModelColumn, int layoutModelRowSpan, int layoutModelColumnSpan)
        : this(row, column, rowSpan, columnSpan, layoutModelRow, layoutModelColumn, layoutModelRowSpan, layoutModelColumnSpan, row, column)
    {
    }

    /// <summary>
    /// This overload passes the given logical position on, with a kind of 0.
    /// </summary>
    public GridRegion(int row, int column, int rowSpan, int columnSpan, int layoutModelRow, int layoutModelColumn, int layoutModelRowSpan, int layoutModelColumnSpan, int logicalLayoutModelRow, int logicalLayoutModelColumn)
        : this(row, column, rowSpan, columnSpan, layoutModelRow, layoutModelColumn, layoutModelRowSpan, layoutModelColumnSpan, logicalLayoutModelRow, logicalLayoutModelColumn, 0)
    {
    }

    /// <summary>
    /// Bounds passed as -1 mean no row or column limit.
    /// </summary>
    public GridRegion(int row, int column, int rowSpan, int columnSpan, int layoutModelRow, int layoutModelColumn, int layoutModelRowSpan, int layoutModelColumnSpan, int logicalLayoutModelRow, int logicalLayoutModelColumn, int cellType)
        : this(row, column, rowSpan, columnSpan, layoutModelRow, layoutModelColumn, layoutModelRowSpan, layoutModelColumnSpan, logicalLayoutModelRow, logicalLayoutModelColumn, cellType, -1, -1, -1, -1)
    {
    }

    /// <summary>
    /// Bound parameters come in the order minRow, maxRow, minColumn, maxColumn, unlike the order of
    /// the fields below.
    /// </summary>
    internal GridRegion(int row, int column, int rowSpan, int columnSpan, int layoutModelRow, int layoutModelColumn, int layoutModelRowSpan, int layoutModelColumnSpan, int logicalLayoutModelRow, int logicalLayoutModelColumn, int cellType, int minRow, int maxRow, int minColumn, int maxColumn)
    {
        this.row = row;
        this.column = column;
        this.rowSpan = rowSpan;
        this.columnSpan = columnSpan;
        this.layoutRow = layoutModelRow;
        this.layoutColumn = layoutModelColumn;
        this.layoutRowSpan = layoutModelRowSpan;
        this.layoutColumnSpan = layoutModelColumnSpan;
        this.logicalRow = logicalLayoutModelRow;
        this.logicalColumn = logicalLayoutModelColumn;
        this.kind = cellType;
        this.minRow = minRow;
        this.minColumn = minColumn;
        this.maxRow = maxRow;
        this.maxColumn = maxColumn;
    }

    /// <summary>
    /// Column and Row return the logical row and logical column arguments respectively, not the
    /// rectangle's.
    /// </summary>
    public int Column
    {
        get { return this.logicalRow; }
    }

    public int Row
    {
        get { return this.logicalColumn; }
    }

    public int Kind
    {
        get { return this.kind; }
    }

    public int Left
    {
        get { return this.row; }
    }

    public int Top
    {
        get { return this.column; }
    }

    public int Width
    {
        get { return this.rowSpan; }
    }

    public int Height
    {
        get { return this.columnSpan; }
    }

    /// <summary>
    /// The anchor rectangle comes from the layoutModel arguments, in the same order as Left, Top,
    /// Width and Height.
    /// </summary>
    public int AnchorLeft
    {
        get { return this.layoutRow; }
    }

    public int AnchorTop
    {
        get { return this.layoutColumn; }
    }

    public int AnchorWidth
    {
        get { return this.layoutRowSpan; }
    }

    public int AnchorHeight
    {
        get { return this.layoutColumnSpan; }
    }

    /// <summary>
    /// The test is half-open on both axes: Left 2 and Width 3 contain x from 2 to 4 but not 5. A
    /// width or height of zero or less contains nothing.
    /// </summary>
    public bool ContainsCell(int x, int y)
    {
        return this.Left <= x && x < this.Left + this.Width && this.Top <= y && y < this.Top + this.Height;
    }

    /// <summary>
    /// The same half-open test is applied to the anchor rectangle.
    /// </summary>
    public bool ContainsAnchorCell(int x, int y)
    {
        return this.AnchorLeft <= x && x < this.AnchorLeft + this.AnchorWidth && this.AnchorTop <= y && y < this.AnchorTop + this.AnchorHeight;
    }

    // Properties
    internal int MinRow
    {
        get { return this.minRow; }
    }

    internal int MaxRow
    {
        get { return this.maxRow; }
    }

    internal int MinColumn
    {
        get { return this.minColumn; }
    }

    internal int MaxColumn
    {
        get { return this.maxColumn; }
    }

    // Fields
    private int row;
    private int column;
    private int rowSpan;
    private int columnSpan;
    private int layoutRow;
    private int layoutColumn;
    private int layoutRowSpan;
    private int layoutColumnSpan;
    private int logicalRow;
    private int logicalColumn;
    /// <summary>
    /// The kind defaults to KindCell when no cellType is given.
    /// </summary>
    public const int KindCell = 0;
    public const int KindRow = 1;
    public const int KindColumn = 2;
    private int kind;
    private int minRow;
    private int maxRow;
    private int minColumn;
    private int maxColumn;
}
