/// <summary>
/// Moves a block of rows or columns inside a named table and reverses the move. PerformUndoAction
/// saves the data rows' auto heights, moves count items from fromIndex to toIndex, auto-fits the
/// rows at the old and new places, and selects the moved block. Undo reverses the move by swapping
/// the indexes, shifted by count-1 on the side where the block landed, then restores the heights
/// and selects the block in its first place. The table is found by name on each call, so both
/// methods return false once no table has that name.
/// </summary>
internal class TableMoveUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction {
    private int[] autoHeights;
    private string tableName;
    private FarPoint.Win.Spread.SheetView sheet;
    /// <summary>
    /// Index of the first moved item before the move, relative to the start of the table's data
    /// range.
    /// </summary>
    private int fromIndex;
    /// <summary>
    /// Target index as passed to the move; in a forward move the block ends at this index, which
    /// the count-1 shifts below rely on.
    /// </summary>
    private int toIndex;
    private int count;
    private bool moveRows;
    /// <summary>
    /// Only the table's name is kept, and each method looks the table up by it; a null table leaves
    /// the name empty, so both methods return false.
    /// </summary>
    public TableMoveUndoAction(FarPoint.Win.Spread.SheetView sheet, FarPoint.Win.Spread.TableView table, int fromIndex, int toIndex, int count, bool moveRows) : base(true) {
        this.sheet = sheet;
        if (table != null) {
            this.tableName = table.Name;
        }
        this.fromIndex = fromIndex;
        this.toIndex = toIndex;
        this.count = count;
        this.moveRows = moveRows;
    }
    /// <summary>
    /// Nothing is captured here; PerformUndoAction saves the heights.
    /// </summary>
    protected override bool SaveUndoState() {
        return true;
    }
    public override bool Undo(object sender) {
        FarPoint.Win.Spread.TableView table = null;
        if (this.sheet != null && !string.IsNullOrEmpty(this.tableName)) {
            if ((table = this.sheet.GetTable(this.tableName)) != null) {
                FarPoint.Win.Spread.Model.CellRange dataRange = table.DataRange;
                if (this.moveRows) {
                    // Moving 2 rows from 1 to 5 lands them at 4 to 5, so undo moves from 4 back to
                    // 1. Moving 2 rows from 5 to 1 lands them at 1 to 2, so undo moves from 1 to
                    // 6, which is fromIndex+count-1.
                    if (this.fromIndex < this.toIndex) {
                        table.MoveTableRows(this.toIndex - this.count + 1, this.fromIndex, this.count);
                    } else {
                        table.MoveTableRows(this.toIndex, this.fromIndex + this.count - 1, this.count);
                    }
                } else if (this.fromIndex < this.toIndex) {
                    table.MoveTableColumns(this.toIndex - this.count + 1, this.fromIndex, this.count);
                } else {
                    table.MoveTableColumns(this.toIndex, this.fromIndex + this.count - 1, this.count);
                }
                // Heights are restored before the selection is set, and views are refreshed only
                // when heights were restored.
                if (this.autoHeights != null) {
                    GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet, this.autoHeights, dataRange.Row);
                }
                if (this.fromIndex < this.toIndex) {
                    SelectMovedRange(table.Owner, dataRange, this.toIndex - this.count + 1, this.fromIndex, this.count, this.moveRows);
                } else {
                    SelectMovedRange(table.Owner, dataRange, this.toIndex, this.fromIndex + this.count - 1, this.count, this.moveRows);
                }
                if (this.autoHeights != null) {
                    this.sheet.RefreshOwningViews();
                }
                return true;
            }
        }
        return false;
    }
    public override bool PerformUndoAction(object sender) {
        FarPoint.Win.Spread.TableView table = null;
        if (this.sheet != null && !string.IsNullOrEmpty(this.tableName)) {
            if ((table = this.sheet.GetTable(this.tableName)) != null) {
                FarPoint.Win.Spread.Model.CellRange dataRange = table.DataRange;
                FarPoint.Win.Spread.RalraNo owner = this.sheet.GetFirstOwner();
                // Heights are saved and rows auto-fitted only when an owner exists and lacks the
                // legacy AutoRowHeight flag.
                bool autoRowHeight = owner != null && (owner.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0;
                if (autoRowHeight) {
                    this.autoHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet, dataRange.Row, dataRange.Row2, true);
                } else {
                    this.autoHeights = null;
                }
                if (this.moveRows) {
                    table.MoveTableRows(this.fromIndex, this.toIndex, this.count);
                } else {
                    table.MoveTableColumns(this.fromIndex, this.toIndex, this.count);
                }
                if (autoRowHeight) {
                    // Auto-fits both the vacated block and the landed block. With data starting at
                    // row 10 and 2 rows moved from 1 to 5, it fits rows 11 to 12 and 14 to 15.
                    this.sheet.Worksheet.AutoFitMergedRows(new FarPoint.Win.Spread.Model.CellRange(dataRange.Row + this.fromIndex, dataRange.Column, this.count, dataRange.ColumnCount), new FarPoint.Win.Spread.Model.CellRange(dataRange.Row + (this.fromIndex > this.toIndex ? this.toIndex : this.toIndex - this.count + 1), dataRange.Column, this.count, dataRange.ColumnCount), false);
                }
                SelectMovedRange(table.Owner, dataRange, this.fromIndex, this.toIndex, this.count, this.moveRows);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Clears the selection and makes the block's first cell active; when from is less than to, the
    /// block ends at to, so it starts at to-(moveCount-1). Moving 3 columns from 2 to 7 gives an
    /// offset of 2 and column dataRange.Column+5. The selection then depends on the operation mode.
    /// </summary>
    private void SelectMovedRange(FarPoint.Win.Spread.SheetView owner, FarPoint.Win.Spread.Model.CellRange dataRange, int from, int to, int moveCount, bool rows) {
        if (owner != null) {
            int rowCount = rows ? moveCount : dataRange.RowCount;
            int columnCount = rows ? dataRange.ColumnCount : moveCount;
            owner.SelectionModel.ClearSelection();
            bool handled = false;
            int offset = 0;
            if (from < to) {
                offset = moveCount - 1;
            }
            int row = dataRange.Row + (rows ? to - offset : 0);
            int column = dataRange.Column + (rows ? 0 : to - offset);
            owner.SetActiveCellWithFlag(row, column, true, ref handled);
            // Normal mode selects the whole block, single or multi select one row, and extended
            // select every row of the block.
            if (owner.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.Normal) {
                owner.SelectionModel.AddSelection(row, column, rowCount, columnCount);
                return;
            }
            if (owner.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.SingleSelect || owner.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.MultiSelect) {
                owner.SelectionModel.AddSelection(row, -1, 1, -1);
                return;
            }
            if (owner.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.ExtendedSelect) {
                owner.SelectionModel.AddSelection(row, -1, rowCount, -1);
                return;
            }
            // In row mode only an anchor is set, and only when setting the active cell left
            // handled false.
            if (owner.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.RowMode && !handled) {
                // Indexes are clamped into the sheet, so row 12 on a 10-row sheet becomes 9; the
                // anchor is set only when the sheet has rows and columns.
                row = System.Math.Max(0, System.Math.Min(row, owner.RowCount - 1));
                column = System.Math.Max(0, System.Math.Min(column, owner.ColumnCount - 1));
                if (owner.ColumnCount > 0 && owner.RowCount > 0) {
                    if (owner.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport) {
                        row = System.Math.Min(row, owner.RowCount - 1);
                    }
                    owner.SelectionModel.SetAnchor(row, column);
                }
            }
        }
    }
}
