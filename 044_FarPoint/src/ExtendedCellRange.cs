/*
 * Stores a cell range together with an anchor position and an end position. The base CellRange
 * keeps the row, column and counts, and this type only adds four read-only coordinates.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal class ExtendedCellRange: CellRange
{
    private int anchorRow;

    private int anchorColumn;

    private readonly int endRow = -1;
    
    private readonly int endColumn = -1;

    /// <summary>
    /// sq and eq become the anchor row and column, and sr and er become the end row and column. The
    /// -1 field initializers are therefore always overwritten.
    /// </summary>
    public ExtendedCellRange(int row,
        int column,
        int rowCount,
        int columnCount,
        int sq,
        int eq,
        int sr,
        int er) : base(row, column, rowCount, columnCount) {
        anchorRow = sq;
        anchorColumn = eq;
        endRow = sr;
        endColumn = er;
    }

    public int EndRow
    {
        get
        {
            return endRow;
        }
    }

    public int EndColumn
    {
        get
        {
            return endColumn;
        }
    }

    public int AnchorRow
    {
        get
        {
            return anchorRow;
        }
    }

    public int AnchorColumn
    {
        get
        {
            return anchorColumn;
        }
    }
}
