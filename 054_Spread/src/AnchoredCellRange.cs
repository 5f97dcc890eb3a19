/*
 * Extends a CellRange with a separate origin row and column. The origin can differ from the row
 * and column passed to the base range, and it is set only by the constructor.
 */
using FarPoint.Win.Spread.Model;

internal class AnchoredCellRange : CellRange
{
    // Methods
    public AnchoredCellRange(int row, int column, int rowSpan, int columnSpan, int originRow, int originColumn)
        : base(row, column, rowSpan, columnSpan)
    {
        this.originRow = originRow;
        this.originColumn = originColumn;
    }

    // Properties
    public int OriginRow
    {
        get { return this.originRow; }
    }

    public int OriginColumn
    {
        get { return this.originColumn; }
    }

    // Fields
    private int originRow;
    private int originColumn;
}
