/*
 * Wraps a clipboard copy or cut as an undo action. CreateCommand turns the sheet's selected
 * ranges, or else the active cell, into a ClipboardCopyCommand. ExecuteUndo runs that command
 * through the base class and passes the ranges the result reports as copied to the view's
 * UpdateSelectedRanges. The cut flag is fixed at construction, carried into clones, and used both
 * in the command and in the view update. PerformAction, PerformUndoAction and TryUndo all go
 * through ExecuteUndo and differ only in the undoable and redo flags they pass.
 */
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

internal sealed class ClipboardCopyAction : CommandUndoAction2, FarPoint.Win.Spread.IStateChangedSupport
{
    private bool cut;

    public ClipboardCopyAction(bool cut) : base(null)
    {
        this.cut = cut;
    }

    /// <summary>
    /// Tells IStateChangedSupport that no data changed, for a copy as well as a cut.
    /// </summary>
    bool FarPoint.Win.Spread.IStateChangedSupport.DataChanged
    {
        get
        {
            return false;
        }
    }

    public override FarPoint.Win.Spread.UndoRedo.UndoAction Clone()
    {
        return new ClipboardCopyAction(this.cut);
    }

    private protected override GrapeCity.Spreadsheet.Commands.Command CreateCommand(FarPoint.Win.Spread.SpreadView view)
    {
        FarPoint.Win.Spread.SheetView sheetView = view.GetSheetView();
        // Returns null, so there is no command, while calculation on the sheet is not suspended.
        if (!sheetView.IsCalculationSuspended)
        {
            return null;
        }
        // The model read from Models.m is indexed as a list of cell ranges; a count of zero sends
        // control to the active-cell fallback below.
        FarPoint.Win.Spread.Model.ISheetSelectionModel selection = sheetView.Models.m;
        int count = selection.Count;
        if (count > 0)
        {
            // Each selected range becomes one Reference with the same corners. For example, a
            // range from row 2, column 1 to row 4, column 3 gives Reference(2, 1, 4, 3).
            GrapeCity.Spreadsheet.Reference[] references = new GrapeCity.Spreadsheet.Reference[count];
            for (int index = 0; index < count; index++)
            {
                FarPoint.Win.Spread.Model.CellRange range = (FarPoint.Win.Spread.Model.CellRange) selection[index];
                int row2;
                int column2;
                int row = range.Row;
                int column = range.Column;
                row2 = range.Row2;
                column2 = range.Column2;
                references[index] = new GrapeCity.Spreadsheet.Reference(row, column, row2, column2);
            }
            return new GrapeCity.Spreadsheet.Commands.ClipboardCopyCommand((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet, references, ManipulationOptions.All, this.cut);
        }
        // With no selection, copies a 1 by 1 block at the active cell, but only when both active
        // indexes are non-negative; otherwise there is nothing to copy and null is returned.
        if (sheetView.ActiveRowIndex >= 0 && sheetView.ActiveColumnIndex >= 0)
        {
            return new GrapeCity.Spreadsheet.Commands.ClipboardCopyCommand((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1, ManipulationOptions.All, this.cut);
        }
        return null;
    }

    /// <summary>
    /// A copy always suspends the view; a cut does so only when exactly one range is selected.
    /// </summary>
    internal override bool ShouldSuspendView(FarPoint.Win.Spread.SpreadView view)
    {
        return !this.cut || view.GetSheetView().SelectionCount == 1;
    }

    public override void PerformAction(object sender)
    {
        ExecuteUndo(sender, false, false);
    }

    /// <summary>
    /// Runs the base command first, and only on success rebuilds the view's selected ranges from
    /// result.CopyingRanges.
    /// </summary>
    internal override CommandResult ExecuteUndo(object sender, bool undoable, bool redo)
    {
        CommandResult result = base.ExecuteUndo(sender, undoable, redo);
        FarPoint.Win.Spread.SpreadView view = (FarPoint.Win.Spread.SpreadView) sender;
        if (result.Success)
        {
            FarPoint.Win.Spread.Model.CellRange[] ranges = null;
            WorksheetReference[] copyingRanges = result.CopyingRanges;
            // When the result reports no copying ranges, ranges stays null, and that null is still
            // passed to UpdateSelectedRanges together with the cut flag.
            if (copyingRanges != null && copyingRanges.Length != 0)
            {
                ranges = new FarPoint.Win.Spread.Model.CellRange[result.CopyingRanges.Length];
                for (int index = 0; index < copyingRanges.Length; index++)
                {
                    ranges[index] = new FarPoint.Win.Spread.Model.CellRange(copyingRanges[index].Range);
                }
            }
            view.UpdateSelectedRanges(this.cut, ranges);
        }
        return result;
    }

    /// <summary>
    /// Both undo entry points pass undoable true; TryUndo also marks the run as a redo.
    /// </summary>
    public override bool PerformUndoAction(object sender)
    {
        return this.ExecuteUndo(sender, true, false).Success;
    }

    internal override bool TryUndo(object sender)
    {
        return this.ExecuteUndo(sender, true, true).Success;
    }

    /// <summary>
    /// Reports the action as disabled for every view.
    /// </summary>
    internal override bool IsEnabledForView(FarPoint.Win.Spread.SpreadView view)
    {
        return false;
    }
}
