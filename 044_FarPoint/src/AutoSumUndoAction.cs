/*
 * Provides two undoable spreadsheet actions built on command-based undo. The AutoSum action checks
 * that every selected range lies inside the sheet's permitted data area, runs a Sum AutoSum
 * command on the active worksheet, copies the command's selections, and on undo reverts the
 * command and rebuilds those selections. The shape-paste action reads the clipboard when it
 * executes and either hands off to a shape-only clipboard paste action or runs its own paste-shape
 * command. Its Undo follows whichever path that execution took. Both actions keep state from
 * execution that Undo reads, so Undo must come after an execution.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.Model;

using GrapeCity.Spreadsheet.Commands;

using GrapeCity.Spreadsheet;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

internal sealed class AutoSumUndoAction : CommandUndoAction
{
    /// <summary>
    /// View stored by CreateCommand, ExecuteUndo or PerformAction; Undo reads it without a null
    /// check, so one of those must run first.
    /// </summary>
    private SpreadView spreadView;
    /// <summary>
    /// Copies of the command's selection ranges, filled by SaveSelections and replayed by Undo.
    /// </summary>
    private CellRange[] savedSelections;

    /// <summary>
    /// Also stores the view for later calls; the command targets the active sheet's worksheet with
    /// the Sum function.
    /// </summary>
    private protected override Command CreateCommand(SpreadView view)
    {
        RalraNo spread = (spreadView = view).Owner;
        return AutoSumCommand.Create(spread.ActiveSheet.Worksheet, GrapeCity.CalcEngine.BuiltinFunction.Sum, true);
    }

    private bool CanApplyToSelection(SheetView sheet)
    {
        // A null sheet always fails; when neither flag below is set, every selection passes.
        if (sheet == null)
        {
            return false;
        }
        if (sheet.IsColumnDataRestricted || sheet.RuntimeAllowFlag)
        {
            int num = sheet.DataModel.ColumnCount;
            int num2 = sheet.DataModel.RowCount;
            // Models that report non-empty extents narrow the bounds to the used area instead of
            // the full model size.
            if (sheet.DataModel is INonEmptyCells)
            {
                num = ((INonEmptyCells)sheet.DataModel).NonEmptyColumnCount;
                num2 = ((INonEmptyCells)sheet.DataModel).NonEmptyRowCount;
            }
            CellRange[] selections = sheet.GetSelections();
            int num3 = selections.Length;
            int num4 = 0;
            while (num4 < num3)
            {
                CellRange cellRange = selections[num4];
                int row = cellRange.Row2;
                int column = cellRange.Column2;
                if (sheet.RuntimeAllowFlag && sheet.IsColumnDataRestricted && num2 < row && num < column)
                {
                    return false;
                }
                // A range fails when its last row index Row2 exceeds the count: with a count of
                // 10, Row2 11 is rejected while Row2 10 passes; columns follow the same rule.
                if (sheet.RuntimeAllowFlag && num2 < row)
                {
                    return false;
                }
                if (sheet.IsColumnDataRestricted && num < column)
                {
                    return false;
                }
                // A single failing range rejects the whole selection.
                num4++;
            }
        }
        return true;
    }

    public override bool PerformUndoAction(object sender)
    {
        return ExecuteUndo(sender, true, false).Success;
    }

    internal override bool TryUndo(object sender)
    {
        return ExecuteUndo(sender, true, true).Success;
    }

    /// <summary>
    /// The caller's updateModelOnly and isRedo are not passed on. The base call always gets
    /// updateModelOnly true, and its redo flag comes from the view's gl field. When gl is false,
    /// selections are saved first, and a false result from SaveSelections fails the action.
    /// </summary>
    internal override CommandResult ExecuteUndo(object sender, bool updateModelOnly, bool isRedo)
    {
        spreadView = (SpreadView)sender;
        if (spreadView.EditMode)
        {
            return CommandResult.Failed;
        }
        SheetView sheetView = spreadView.GetSheetView();
        if (!CanApplyToSelection(sheetView))
        {
            return CommandResult.Failed;
        }
        bool num = spreadView.gl;
        if (num || SaveSelections(sheetView))
        {
            AutoSumCommand command = GetOrCreateCommand(spreadView) as AutoSumCommand;
            CommandResult commandResult = (num ? (base.ExecuteUndo(sender, true, true)) : (base.ExecuteUndo(sender, true, false)));
            return commandResult;
        }
        return CommandResult.Failed;
    }

    public override void PerformAction(object sender)
    {
        spreadView = (SpreadView)sender;
        if (!spreadView.EditMode)
        {
            SheetView sheetView = spreadView.GetSheetView();
            if (CanApplyToSelection(sheetView))
            {
                AutoSumCommand autoSumCommand = GetOrCreateCommand(spreadView) as AutoSumCommand;
                // Resets UndoSupport to its default before executing the command directly on the
                // owner's workbook.
                autoSumCommand.UndoSupport = default(UndoSupport);
                RalraNoWorkbook workbook = spreadView.Owner.Workbook;
                CommandResult commandResult = autoSumCommand.Execute(workbook);
                // In-cell editing starts only for a single one-cell result that is not inside a
                // table; the command's success flag is passed to StartCellEditing.
                if (spreadView.IsInteractive && commandResult.SelectionLength == 1)
                {
                    GrapeCity.Spreadsheet.Reference reference = commandResult.GetSelection(0);
                    GrapeCity.Spreadsheet.Reference reference2 = reference;
                    if (reference2.RowCount == 1 && reference2.ColumnCount == 1)
                    {
                        SpreadWorksheetAdapter worksheet = spreadView.Owner.ActiveSheet.Worksheet;
                        if (!worksheet.ContainsTables() || ((Worksheet)worksheet).Tables.Find(reference.Row, reference.Column) == null)
                        {
                            spreadView.StartCellEditing(null, commandResult.Success);
                        }
                    }
                }
            }
        }
    }

    internal bool SaveSelections(SheetView sheet)
    {
        // Returns false only for a null sheet; the array is sized from the command's current
        // SelectionCount.
        if (sheet != null)
        {
            AutoSumCommand autoSumCommand = GetOrCreateCommand(spreadView) as AutoSumCommand;
            int selectionCount = autoSumCommand.SelectionCount;
            savedSelections = new CellRange[selectionCount];
            for (int i = 0; i < selectionCount; i++)
            {
                savedSelections[i] = new CellRange(autoSumCommand[i]);
            }
            return true;
        }
        return false;
    }

    public override bool Undo(object sender)
    {
        // The loop bound is the command's SelectionCount, so savedSelections must hold at least
        // that many ranges from an earlier SaveSelections call.
        SheetView sheetView = spreadView.GetSheetView();
        if (sheetView != null)
        {
            AutoSumCommand autoSumCommand = GetOrCreateCommand(spreadView) as AutoSumCommand;
            int selectionCount = autoSumCommand.SelectionCount;
            bool flag = false;
            flag |= autoSumCommand.Undo(true).Success;
            // Ranges are re-added one at a time, and each one's top-left cell becomes active, so
            // the last saved range ends up holding the active cell.
            sheetView.ClearSelection();
            for (int i = 0; i < selectionCount; i++)
            {
                CellRange cellRange = savedSelections[i];
                sheetView.SetActiveCell(cellRange.Row, cellRange.Column, false);
                sheetView.AddSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
            }
            return flag;
        }
        return false;
    }

    public override UndoAction Clone()
    {
        // The clone starts empty, with no view, command state or saved selections.
        return new AutoSumUndoAction();
    }

    internal override bool IsRevertible => true;
}

internal class ClipboardPasteShapeUndoAction : CommandUndoAction
{
    /// <summary>
    /// Delegate chosen in ExecuteUndo; replaced on each call and null when the clipboard lacks
    /// chart data.
    /// </summary>
    private UndoAction pasteAction;

    public ClipboardPasteShapeUndoAction()
    {
    }

    internal override bool TryUndo(object sender)
    {
        return ExecuteUndo(sender, true, true).Success;
    }

    public override bool PerformUndoAction(object sender)
    {
        return ExecuteUndo(sender, true, false).Success;
    }

    internal override bool IsRevertible => true;

    internal override CommandResult ExecuteUndo(object sender, bool updateModelOnly, bool isRedo)
    {
        // The paste-shape command is created once for the sender's sheet and then reused;
        // IsUIAction copies Enabled.
        if (this.command == null)
        {
            SpreadView spreadView = (SpreadView)sender;
            this.command = new ClipboardPasteShapeCommand(spreadView.GetSheetView().Worksheet);
            this.command.IsUIAction = Enabled;
        }
        // The clipboard is read on every execution, so a redo follows whatever the clipboard holds
        // at that moment.
        this.pasteAction = CreatePasteAction();
        if (this.pasteAction != null)
        {
            // A command-based delegate receives the caller's flags; any other delegate runs
            // through PerformUndoAction, and only its success or failure is kept.
            if (this.pasteAction is CommandUndoAction commandUndoAction)
            {
                return commandUndoAction.ExecuteUndo(sender, updateModelOnly, isRedo);
            }
            if (!this.pasteAction.PerformUndoAction(sender))
            {
                return CommandResult.Failed;
            }
            return CommandResult.Succeed;
        }
        return base.ExecuteUndo(sender, updateModelOnly, isRedo);
    }

    public override bool Undo(object sender)
    {
        // Reverts through the delegate when the last execution used one, otherwise through the
        // base command.
        if (this.pasteAction != null)
        {
            return this.pasteAction.Undo(sender);
        }
        return base.Undo(sender);
    }

    public override UndoAction Clone()
    {
        return new ClipboardPasteShapeUndoAction();
    }

    private UndoAction CreatePasteAction()
    {
        // Returns a shape-only paste action when the chart clipboard format is present, otherwise
        // null.
        System.Windows.Forms.IDataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject();
        if (dataObject.GetDataPresent(FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo.ClipboardFormat.Name))
        {
            return new ClipboardPasteUndoAction(ClipboardPasteOptions.Shape);
        }
        return null;
    }
}
