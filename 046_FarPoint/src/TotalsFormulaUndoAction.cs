/*
 * Sets a table's totals-row calculation for one column as an undoable cell edit. SaveUndoState
 * remembers the column's current totals-row function and then defers to the base cell-edit state.
 * PerformUndoAction applies the new calculation and, when the table accepts it, raises the
 * formula-entered event, makes this sheet active in each view and refreshes volatile cells. Undo
 * writes the remembered function back and then lets the base class restore the cell.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;

class TotalsFormulaUndoAction : CellEditUndoAction
{
	private string tableName;
	
	private TotalsCalculation totalsCalculation;
	
	private TotalsCalculation previousTotalsCalculation;
	
	/// <summary>
	/// Index of the column within the table, used with Tables[tableName]; separate from the sheet
	/// column inherited from the base.
	/// </summary>
	private int columnIndex = -1;
	
	public TotalsFormulaUndoAction(FarPoint.Win.Spread.SheetView sheetView, int row, int column, object value, bool isFormula, string tableName, int columnIndex, TotalsCalculation totalsCalculation) : base(sheetView, row, column, value, isFormula, null, null, null, null, false, false, GrapeCity.Spreadsheet.Direction.Right)
	{
		this.tableName = tableName;
		this.totalsCalculation = totalsCalculation;
		this.columnIndex = columnIndex;
		// Enabled is forced on regardless of what the base constructor set.
		this.Enabled = true;
	}
	
	public override bool PerformUndoAction(object sender)
	{
		bool result = false;
		if (this.SaveUndoState()) {
			this.sheetView.SetActiveCell(this.row, this.column);
			GrapeCity.Spreadsheet.Table table = this.sheetView.Worksheet.Tables[this.tableName];
			// Views are notified only when the table reports that the totals formula was set;
			// otherwise the action returns false.
			if (table.SetTotalsRowFormula(this.columnIndex, this.totalsCalculation)) {
				if (this.sheetView.SpreadViews.Count > 0) {
					foreach (FarPoint.Win.Spread.SpreadView spreadView in this.sheetView.SpreadViews) {
						spreadView.Owner.RaiseUserFormulaEntered(spreadView, this.row, this.column);
					}
				}
				foreach (FarPoint.Win.Spread.SpreadView spreadView2 in this.sheetView.SpreadViews) {
					int activeSheetIndex = spreadView2.ActiveSheetIndex;
					int sheetIndex = spreadView2.Sheets.IndexOf(this.sheetView);
					// Each view is switched to this sheet so the edited totals cell is visible.
					if (sheetIndex != activeSheetIndex) {
						spreadView2.ActiveSheetIndex = sheetIndex;
					}
					// For a sheet with a parent, the view becomes its root's active workbook, and
					// the selection of the previously active one is cleared.
					if (this.sheetView.Parent != null) {
						FarPoint.Win.Spread.SpreadView rootWorkbook = spreadView2.GetRootWorkbook();
						FarPoint.Win.Spread.SpreadView activeWorkbook = rootWorkbook.GetActiveWorkbook();
						if (activeWorkbook != spreadView2) {
							rootWorkbook.SetActiveWorkbook(spreadView2);
							activeWorkbook.GetSheetView().SelectionModel.ClearSelection();
						}
					}
					spreadView2.Owner.RefreshVolatileCells();
				}
				result = true;
			}
		}
		return result;
	}
	
	public override bool Undo(object sender)
	{
		GrapeCity.Spreadsheet.Table table = this.sheetView.Worksheet.Tables[this.tableName];
		// The totals function is restored before base.Undo, so the base cell restore runs after
		// the table change.
		table.SetTotalsRowFormula(this.columnIndex, this.previousTotalsCalculation);
		return base.Undo(sender);
	}
	
	protected override bool SaveUndoState()
	{
		GrapeCity.Spreadsheet.Table table = this.sheetView.Worksheet.Tables[this.tableName];
		this.previousTotalsCalculation = table[this.columnIndex].TotalsRowFunction;
		return base.SaveUndoState();
	}
}
