/// <summary>
/// Describes a rectangular block on a grid: a starting row and column, how many rows and columns it
/// spans, and horizontal and vertical scale factors. All six values are set only in the
/// constructors and are exposed through read-only properties.
/// </summary>
internal class CellLayout
{
    public CellLayout(int rowIndex, int columnIndex, int rowCount, int columnCount, float scaleX, float scaleY)
    {
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        this.scaleX = scaleX;
        this.scaleY = scaleY;
    }

    /// <summary>
    /// This overload leaves scaleX and scaleY at the float default, so ScaleX and ScaleY read 0 for
    /// layouts built with it.
    /// </summary>
    public CellLayout(int rowIndex, int columnIndex, int rowCount, int columnCount)
    {
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;
        this.rowCount = rowCount;
        this.columnCount = columnCount;
    }

    public int RowIndex
    {
        get
        {
            return this.rowIndex;
        }
    }

    public int ColumnIndex
    {
        get
        {
            return this.columnIndex;
        }
    }

    public int RowCount
    {
        get
        {
            return this.rowCount;
        }
    }

    public int ColumnCount
    {
        get
        {
            return this.columnCount;
        }
    }

    public float ScaleX
    {
        get
        {
            return this.scaleX;
        }
    }

    public float ScaleY
    {
        get
        {
            return this.scaleY;
        }
    }

    private int rowIndex;

    private int columnIndex;

    private int rowCount;

    private int columnCount;

    private float scaleX;

    private float scaleY;
}
