/*
 * Extends the format-cells command with sheet-level side effects. Before a real run (not a
 * pre-check) that passes the base checks, it asks the active view to hide comments for every
 * reference that is more than one cell. After a successful execution it sets the active cell again
 * at its current row and column.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using CT = GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.UI;
using System.ComponentModel.Design.Serialization;

class FormatCellsRangeCommand : CT.FormatCellsActionCommand
{
	public FormatCellsRangeCommand(GrapeCity.Spreadsheet.IWorksheet iws, GrapeCity.Spreadsheet.StyleFormat style, GrapeCity.Spreadsheet.Reference[] references, bool? userFormat, bool forceNonActiveRow, bool isUndoRedoAction) : base(iws, style, references, userFormat, forceNonActiveRow, isUndoRedoAction)
	{
	}
	
	protected override CommandResult BeforeExecute(bool preCheck)
	{
		CommandResult result = base.BeforeExecute(preCheck);
		if (!preCheck && result.Success) {
			RalraNo spread;
			// Only works when the workbook is a SpreadWorkbookImpl attached to a spread control;
			// otherwise the comment step is skipped and the base result is returned.
			if ((spread = ((SpreadWorkbookImpl)Workbook).spreadControl) != null) {
				foreach (Reference reference in References) {
					if (!reference.IsOneCell()) {
						spread.ActiveView.HideCommentIfMoved(reference);
					}
				}
			}
		}
		return result;
	}
	
	protected override void ExecuteCore(ref CommandResult result, bool preCheck)
	{
		base.ExecuteCore(ref result, preCheck);
		if (result.Success) {
			SheetView sheet = ((SpreadWorksheet2)Worksheet).SheetView;
			// Re-setting the active cell to the same position lets the sheet refresh active-cell
			// state after the format change.
			sheet.SetActiveCell(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
		}
	}
}
