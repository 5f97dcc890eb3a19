/// <summary>
/// Wraps the spreadsheet's format-cells command with two steps on the control side. Before a
/// non-undo run that the base accepted, it hides any open editor over each multi-cell reference, if
/// the workbook has a control attached. After any successful run, including undo, it sets the
/// active cell again at its current row and column.
/// </summary>
internal class FormatCellsSpreadCommand : GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand {
    public FormatCellsSpreadCommand(GrapeCity.Spreadsheet.IWorksheet worksheet, GrapeCity.Spreadsheet.StyleFormat format, GrapeCity.Spreadsheet.Reference[] references, System.Nullable<bool> option, bool flag1, bool flag2) : base(worksheet, format, references, option, flag1, flag2) {
    }
    protected override GrapeCity.Spreadsheet.Commands.CommandResult BeforeExecute(bool isUndo) {
        GrapeCity.Spreadsheet.Commands.CommandResult result = base.BeforeExecute(isUndo);
        if (!isUndo && result.Success) {
            FarPoint.Win.Spread.RalraNo spread;
            if ((spread = ((RalraNoWorkbook)base.Workbook).SpreadControl) != null) {
                foreach (GrapeCity.Spreadsheet.Reference reference in base.References) {
                    // Single-cell references leave the editor open.
                    if (!reference.IsOneCell()) {
                        spread.ActiveView.HideEditorForRange(reference);
                    }
                }
            }
        }
        return result;
    }
    protected override void ExecuteCore(ref GrapeCity.Spreadsheet.Commands.CommandResult result, bool isUndo) {
        base.ExecuteCore(ref result, isUndo);
        if (result.Success) {
            FarPoint.Win.Spread.SheetView sheet = ((SpreadWorksheetAdapter)base.Worksheet).ActiveView;
            sheet.SetActiveCell(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
        }
    }
}
