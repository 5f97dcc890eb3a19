/*
 * Deletes selected cells through an undo action that, unless given a worksheet, builds its command
 * from the active sheet's first selection when the command is first needed. If that selection
 * touches exactly one table and overlaps it, the command deletes table columns. Otherwise it
 * deletes cells and asks the user for the shift direction through a shared QueryData handler that
 * opens the insert options dialog. ShowInsertOptions also serves paste insertion: with delete
 * false, it checks the chosen shift against the copied range and the sheet bounds before accepting
 * it.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread.Dialogs;
using System.Windows.Forms;
using System;

internal sealed class DeleteCellsUndoAction : CommandUndoAction
{
    /// <summary>
    /// Leaves the command null so CreateCommand builds it from the view later; Clone uses this and
    /// then assigns a cloned command.
    /// </summary>
    internal DeleteCellsUndoAction()
    {
    }

    /// <summary>
    /// Builds the delete command up front with no explicit range and with the shared handler that
    /// prompts for the shift direction.
    /// </summary>
    public DeleteCellsUndoAction(GrapeCity.Spreadsheet.Worksheet worksheet) : base(GrapeCity.Spreadsheet.Commands.DeleteCellsRangeCommand.Create((GrapeCity.Spreadsheet.IWorksheet)worksheet, HandlerCache.Handler ?? (HandlerCache.Handler = new EventHandler<GrapeCity.Core.ReturnEventArgs<DeleteShiftDirection?>>(OnQueryData)), (GrapeCity.Spreadsheet.Reference[])null))
    {
    }

    internal override bool ShouldSuspendView(SpreadView spread)
    {
        // Builds the command from the current selection before the base check runs.
        this.GetOrCreateCommand(spread);
        return base.ShouldSuspendView(spread);
    }

    public override UndoAction Clone()
    {
        DeleteCellsUndoAction copy = new DeleteCellsUndoAction();
        if (this.command != null)
            copy.command = this.command.Clone();
        return copy;
    }

    private protected override Command CreateCommand(SpreadView sheet)
    {
        GrapeCity.Spreadsheet.Worksheet worksheet = ((GrapeCity.Spreadsheet.Workbook)sheet.Owner.Workbook).ActiveSheet;
        if (worksheet != null)
        {
            GrapeCity.Spreadsheet.Reference rangeReference = worksheet.View.GetSelection(0);
            ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RefineAccessibleRangeReference(ref rangeReference);
            // The table column index is relative to the table. Example: a selection starting at
            // column 5 in a table starting at column 3 deletes from table column 2, for as many
            // columns as the selection spans.
            GrapeCity.Spreadsheet.Table[] tableArray = worksheet.Tables.Query(rangeReference, true);
            if (tableArray.Length == 1)
            {
                GrapeCity.Spreadsheet.Reference range = tableArray[0].Range;
                if (range.Overlaps(rangeReference))
                    return TableActionsCommand.DeleteColumns((ITable)tableArray[0], rangeReference.Column - range.Column, rangeReference.ColumnCount);
            }
            return DeleteCellsRangeCommand.Create((GrapeCity.Spreadsheet.IWorksheet)worksheet, HandlerCache.Handler ?? (HandlerCache.Handler = new EventHandler<GrapeCity.Core.ReturnEventArgs<DeleteShiftDirection?>>(OnQueryData)), (GrapeCity.Spreadsheet.Reference[])null);
        }
        // With no active sheet no command is built, so ExecuteUndo reports failure.
        return null;
    }

    private static void OnQueryData(
      object sender,
      GrapeCity.Core.ReturnEventArgs<DeleteShiftDirection?> e)
    {
        var deleteCellsRangeCommand = (DeleteCellsRangeCommand)sender;
        // The handler detaches itself on its first call, so each command prompts at most once.
        deleteCellsRangeCommand.QueryData -= HandlerCache.Handler ?? (HandlerCache.Handler = new EventHandler<GrapeCity.Core.ReturnEventArgs<DeleteShiftDirection?>>(OnQueryData));
        object deleteShiftDirection;
        // e.Result stays unset when the dialog is cancelled or the choice is rejected.
        if (ShowInsertOptions((SpreadWorksheetAdapter)deleteCellsRangeCommand.Worksheet, true, out deleteShiftDirection))
            e.Result = new DeleteShiftDirection?((DeleteShiftDirection)deleteShiftDirection);
    }

    internal static bool ShowInsertOptions(SpreadWorksheetAdapter worksheet, bool delete, out object shiftDirection)
    {
        RalraNo owner = worksheet.View.RalraNo;
        bool rightToLeft = owner.GetRootWorkbook().IsRightToLeft();
        bool showAllOptions = true;
        // Paste-insert mode means not deleting while the view is copy-selecting; with rich
        // clipboard and a single copied range, the dialog shows a reduced option set.
        bool pasting = !delete && owner.ActiveView2.IsUICopySelecting != 0;
        if (pasting && owner.Features.RichClipboard && ((Workbook)owner.Workbook).CopyingRanges.Length == 1)
            showAllOptions = false;
        Reference[] selections = ((Worksheet)worksheet).View.GetSelections(false);
        if (selections != null && selections.Length != 0)
        {
            Reference reference = selections[0];
            // The first selection is unioned with the others unless this is a paste of a copy
            // (flag 1) from the same sheet; the result is then trimmed to the accessible area.
            if (delete || owner.ActiveView.IsUICopySelecting != 1 || ((Workbook)owner.Workbook).CopyingRanges[0].Worksheet != owner.ActiveSheet.Worksheet)
            {
                for (int index = 1; index < selections.Length; ++index)
                    reference.Union(selections[index]);
            }
            ((WorksheetBase)worksheet).RefineAccessibleRangeReference(ref reference);
        }
        InsertOptionsForm insertOptionsForm = new InsertOptionsForm(delete, showAllOptions, rightToLeft, pasting);
        if (insertOptionsForm.ShowDialog((IWin32Window)owner.TopLevelControl) == DialogResult.OK)
        {
            if (!delete && !delete && owner.ActiveView.IsUICopySelecting != 0)
            {
                GrapeCity.Spreadsheet.InsertShiftDirection insertDirection = (GrapeCity.Spreadsheet.InsertShiftDirection)insertOptionsForm.Result;
                bool invalid = false;
                Reference reference1 = selections[0];
                Reference range = ((Workbook)worksheet.SpreadBook).CopyingRanges[0].Range;
                // A right shift is rejected when the copied width pushes past the last column, or
                // when the areas interleave on the same sheet; Down applies the same test to rows.
                // Example: a selection ending at column 250 with 10 copied columns on a 256-column
                // sheet fails, since 250 + 10 >= 256.
                if (insertDirection == GrapeCity.Spreadsheet.InsertShiftDirection.Right)
                    invalid = selections[0].Column2 + range.ColumnCount >= ((WorksheetBase)worksheet).ColumnCount || ((Workbook)owner.Workbook).CopyingRanges[0].Worksheet == owner.ActiveSheet.Worksheet && reference1.Row == range.Row && reference1.Column < range.Column && range.Column2 + range.ColumnCount >= ((WorksheetBase)worksheet).ColumnCount || reference1.Column < range.Column && (reference1.Row < range.Row && range.Row < reference1.Row2 || reference1.Row < range.Row2 && range.Row2 < reference1.Row2);
                else if (insertDirection == GrapeCity.Spreadsheet.InsertShiftDirection.Down)
                    invalid = selections[0].Row2 + range.RowCount >= ((WorksheetBase)worksheet).RowCount || ((Workbook)owner.Workbook).CopyingRanges[0].Worksheet == owner.ActiveSheet.Worksheet && reference1.Column == range.Column && reference1.Row < range.Row && range.Row2 + range.RowCount >= ((WorksheetBase)worksheet).RowCount || reference1.Row < range.Row && (reference1.Column < range.Column && range.Column < reference1.Column2 || reference1.Column < range.Column2 && range.Column2 < reference1.Column2);
                if (invalid)
                {
                    MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.InvalidSelection"), owner.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    shiftDirection = null;
                    return false;
                }
            }
            shiftDirection = insertOptionsForm.Result;
            return true;
        }
        shiftDirection = null;
        return false;
    }

    /// <summary>
    /// Holds one delegate instance, so the -= in OnQueryData removes the same handler that was
    /// added.
    /// </summary>
    private static class HandlerCache
    {
        public static EventHandler<GrapeCity.Core.ReturnEventArgs<DeleteShiftDirection?>> Handler;
    }
}
