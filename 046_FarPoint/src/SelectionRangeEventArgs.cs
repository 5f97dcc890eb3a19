/// <summary>
/// Selection event data that also carries a range. The constructor builds a new CellRange from the
/// given range's row, column and counts, so later changes to the passed range object do not reach
/// SelectedRange.
/// </summary>
internal class SelectionRangeEventArgs : FarPoint.Win.Spread.Model.SheetSelectionModelEventArgs {
    private FarPoint.Win.Spread.Model.CellRange selectedRange;
    public FarPoint.Win.Spread.Model.CellRange SelectedRange {
        get {
            return this.selectedRange;
        }
    }
    public SelectionRangeEventArgs(int row, int column, int rowCount, int columnCount, FarPoint.Win.Spread.Model.CellRange range) : base(row, column, rowCount, columnCount) {
        this.selectedRange = new FarPoint.Win.Spread.Model.CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
    }
}
