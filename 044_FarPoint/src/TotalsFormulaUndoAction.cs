/// <summary>
/// Sets a table's totals-row function for one column as an undoable cell edit. SaveUndoState
/// records the column's current totals function, then takes the base cell-edit snapshot.
/// PerformUndoAction then makes the target cell active and applies the new function. On success it
/// raises the formula-entered event, switches each view to this sheet and refreshes volatile cells.
/// Undo puts the old function back before the base undo restores the cell.
/// </summary>
internal class TotalsFormulaUndoAction : FarPoint.Win.Spread.UndoRedo.CellEditUndoAction {
    private string tableName;
    private GrapeCity.Spreadsheet.TotalsCalculation totalsFunction;
    private GrapeCity.Spreadsheet.TotalsCalculation previousTotalsFunction;
    /// <summary>
    /// Column index within the table, separate from the sheet row and column used for the cell
    /// edit.
    /// </summary>
    private int columnIndex = -1;
    public TotalsFormulaUndoAction(FarPoint.Win.Spread.SheetView sheet, int row, int column, object value, bool isFormula, string tableName, int columnIndex, GrapeCity.Spreadsheet.TotalsCalculation totalsFunction) : base(sheet, row, column, value, isFormula, (string)null, (System.IFormatProvider)null, (string)null, (System.IFormatProvider)null, false, false, default(GrapeCity.Spreadsheet.Direction)) {
        this.tableName = tableName;
        this.totalsFunction = totalsFunction;
        this.columnIndex = columnIndex;
        // Enabled is set to true after the base constructor runs.
        Enabled = true;
    }
    public override bool PerformUndoAction(object sender) {
        bool success = false;
        if (SaveUndoState()) {
            sheetView.SetActiveCell(row, column);
            GrapeCity.Spreadsheet.Table table = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Tables[this.tableName];
            // When the table rejects the function, no events fire and the action reports failure.
            if (table.SetTotalsRowFormula(this.columnIndex, this.totalsFunction)) {
                if (sheetView.SpreadViews.Count > 0) {
                    foreach (FarPoint.Win.Spread.SpreadView view in sheetView.SpreadViews) {
                        view.Owner.RaiseUserFormulaEntered(view, row, column);
                    }
                }
                foreach (FarPoint.Win.Spread.SpreadView view in sheetView.SpreadViews) {
                    int activeIndex = view.ActiveSheetIndex;
                    int sheetIndex = view.Sheets.IndexOf(sheetView);
                    // A view showing another sheet is switched to this sheet.
                    if (sheetIndex != activeIndex) {
                        view.ActiveSheetIndex = sheetIndex;
                    }
                    // For a sheet with a parent, this view becomes the active workbook, and the
                    // workbook that was active before loses its selection.
                    if (sheetView.Parent != null) {
                        FarPoint.Win.Spread.SpreadView rootWorkbook = view.GetRootWorkbook();
                        FarPoint.Win.Spread.SpreadView activeWorkbook = rootWorkbook.GetActiveWorkbook();
                        if (activeWorkbook != view) {
                            rootWorkbook.SetActiveWorkbook(view);
                            activeWorkbook.GetSheetView().SelectionModel.ClearSelection();
                        }
                    }
                    view.Owner.RefreshVolatileCells();
                }
                success = true;
            }
        }
        return success;
    }
    public override bool Undo(object sender) {
        GrapeCity.Spreadsheet.Table table = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Tables[this.tableName];
        table.SetTotalsRowFormula(this.columnIndex, this.previousTotalsFunction);
        return base.Undo(sender);
    }
    protected override bool SaveUndoState() {
        GrapeCity.Spreadsheet.Table table = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Tables[this.tableName];
        // Read before the base snapshot, so Undo can restore the function that was in place before
        // this edit.
        this.previousTotalsFunction = table[this.columnIndex].TotalsRowFunction;
        return base.SaveUndoState();
    }
}
