/*
 * Moves a block of rows or columns inside a named table and can reverse the move. fromIndex and
 * toIndex are offsets within the table's data range. PerformUndoAction records auto row heights,
 * moves count items, copies auto heights to the moved rows and selects the block at its new place.
 * Undo performs the inverse move computed from the same three numbers, restores the heights and
 * selects the block at its origin. The table is looked up by name on each call, so both do nothing
 * and return false if no table by that name exists.
 */
using System;

class TableMoveUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction
{
	private int[] autoHeights;
	
	private string tableName;
	
	private FarPoint.Win.Spread.SheetView sheetView;
	
	private int fromIndex;
	
	/// <summary>
	/// When moving forward (from &lt; to), toIndex is the block's last position after the move;
	/// when moving back, it is the first.
	/// </summary>
	private int toIndex;
	
	private int count;
	
	private bool moveRows;
	
	public TableMoveUndoAction(FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.TableView table, int from, int to, int count, bool moveRows) : base(true)
	{
		this.sheetView = sheetView;
		if (table != null) {
			this.tableName = table.Name;
		}
		this.fromIndex = from;
		this.toIndex = to;
		this.count = count;
		this.moveRows = moveRows;
	}
	
	/// <summary>
	/// Nothing is captured here; the auto heights are taken inside PerformUndoAction just before
	/// the move.
	/// </summary>
	protected override bool SaveUndoState()
	{
		return true;
	}
	
	public override bool Undo(object sender)
	{
		FarPoint.Win.Spread.TableView tableView = null;
		if (this.sheetView != null && string.IsNullOrEmpty(this.tableName) == false) {
			tableView = this.sheetView.GetTable(this.tableName);
			if (tableView != null) {
				FarPoint.Win.Spread.Model.CellRange dataRange = tableView.DataRange;
				if (this.moveRows) {
					if (this.fromIndex < this.toIndex) {
						// Forward move inverted: with from 1, to 5 and count 2, the block sits at
						// 4–5, so this moves it from 4 back to end at 1+2-1, starting at 1.
						tableView.MoveTableRows(this.toIndex - this.count + 1, this.fromIndex, this.count);
					} else {
						// Backward move inverted: the block now starts at toIndex, and its target
						// fromIndex+count-1 is the last index in the forward sense.
						tableView.MoveTableRows(this.toIndex, this.fromIndex + this.count - 1, this.count);
					}
				} else if (this.fromIndex < this.toIndex) {
					tableView.MoveTableColumns(this.toIndex - this.count + 1, this.fromIndex, this.count);
				} else {
					tableView.MoveTableColumns(this.toIndex, this.fromIndex + this.count - 1, this.count);
				}
				if (this.autoHeights != null) {
					// Heights captured before the move are written back from the data range's
					// first row, undoing the copy made by PerformUndoAction.
					GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights(this.sheetView.Worksheet, this.autoHeights, dataRange.Row);
				}
				if (this.fromIndex < this.toIndex) {
					this.SelectMovedRange(tableView.Owner, dataRange, this.toIndex - this.count + 1, this.fromIndex, this.count, this.moveRows);
				} else {
					this.SelectMovedRange(tableView.Owner, dataRange, this.toIndex, this.fromIndex + this.count - 1, this.count, this.moveRows);
				}
				if (this.autoHeights != null) {
					this.sheetView.RefreshSpreadViews();
				}
				return true;
			}
		}
		return false;
	}
	
	public override bool PerformUndoAction(object sender)
	{
		FarPoint.Win.Spread.TableView tableView = null;
		if (this.sheetView != null && string.IsNullOrEmpty(this.tableName) == false) {
			tableView = this.sheetView.GetTable(this.tableName);
			if (tableView != null) {
				FarPoint.Win.Spread.Model.CellRange dataRange = tableView.DataRange;
				FarPoint.Win.Spread.RalraNo ralraNo = this.sheetView.GetFirstOwnerSpread();
				// Heights are captured and copied only with an owner spread whose AutoRowHeight
				// legacy flag is clear.
				bool updateRowHeight = ralraNo != null && (ralraNo.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0;
				if (updateRowHeight) {
					this.autoHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(this.sheetView.Worksheet, dataRange.Row, dataRange.Row2, true);
				} else {
					this.autoHeights = null;
				}
				if (this.moveRows) {
					tableView.MoveTableRows(this.fromIndex, this.toIndex, this.count);
				} else {
					tableView.MoveTableColumns(this.fromIndex, this.toIndex, this.count);
				}
				if (updateRowHeight && this.moveRows) {
					// Copies auto heights from the block's old rows to its new rows: with the data
					// range starting at row 10, from 1, to 5 and count 2, rows 11–12 go to 14–15.
					this.sheetView.Worksheet.CopyAutoRowHeights(new FarPoint.Win.Spread.Model.CellRange(dataRange.Row + this.fromIndex, dataRange.Column, this.count, dataRange.ColumnCount), new FarPoint.Win.Spread.Model.CellRange(dataRange.Row + ((this.fromIndex > this.toIndex) ? this.toIndex : (this.toIndex - this.count + 1)), dataRange.Column, this.count, dataRange.ColumnCount), false);
				}
				this.SelectMovedRange(tableView.Owner, dataRange, this.fromIndex, this.toIndex, this.count, this.moveRows);
				return true;
			}
		}
		return false;
	}
	
	private void SelectMovedRange(FarPoint.Win.Spread.SheetView sheet, FarPoint.Win.Spread.Model.CellRange dataRange, int from, int to, int count, bool rows)
	{
		if (sheet != null) {
			// A row move selects count rows across all table columns, and a column move selects
			// count columns down all table rows.
			int rowCount = rows ? count : dataRange.RowCount;
			int columnCount = rows ? dataRange.ColumnCount : count;
			sheet.SelectionModel.ClearSelection();
			bool result = false;
			int offset = 0;
			if (from < to) {
				// For a forward move, to marks the block's last index, so the first index is
				// to-(count-1); for example to 5 and count 2 give 4.
				offset = count - 1;
			}
			int row = dataRange.Row + (rows ? (to - offset) : 0);
			int column = dataRange.Column + (rows ? 0 : (to - offset));
			sheet.SetActiveCellWithResult(row, column, true, ref result);
			// Normal mode selects the moved block. SingleSelect and MultiSelect select one whole
			// row, and ExtendedSelect selects all moved rows as whole rows.
			if (sheet.OperationModeInternal == FarPoint.Win.Spread.OperationMode.Normal) {
				sheet.SelectionModel.AddSelection(row, column, rowCount, columnCount);
				return;
			}
			if (sheet.OperationModeInternal == FarPoint.Win.Spread.OperationMode.SingleSelect || sheet.OperationModeInternal == FarPoint.Win.Spread.OperationMode.MultiSelect) {
				sheet.SelectionModel.AddSelection(row, -1, 1, -1);
				return;
			}
			if (sheet.OperationModeInternal == FarPoint.Win.Spread.OperationMode.ExtendedSelect) {
				sheet.SelectionModel.AddSelection(row, -1, rowCount, -1);
				return;
			}
			// In RowMode, when setting the active cell failed, the target is clamped into the
			// sheet (row 120 on a 100-row sheet becomes 99) and used as the selection anchor.
			if (sheet.OperationModeInternal == FarPoint.Win.Spread.OperationMode.RowMode && !result) {
				row = Math.Max(0, Math.Min(row, sheet.RowCount - 1));
				column = Math.Max(0, Math.Min(column, sheet.ColumnCount - 1));
				if (sheet.ColumnCount > 0 && sheet.RowCount > 0) {
					if (sheet.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport) {
						row = Math.Min(row, sheet.RowCount - 1);
					}
					sheet.SelectionModel.SetAnchor(row, column);
				}
			}
		}
	}
}
