/*
 * Bridges a spreadsheet Command into the undo system of the Spread view. ExecuteUndo is the
 * central path: it gets the command, creating it through the CreateCommand hook when none was
 * supplied, and runs Execute or Redo against the owner's workbook. It then turns the result's
 * action category and command action into view updates such as selection, active cell, cell
 * editing, copy marquee and layout refresh. PerformUndoAction, PerformAction and TryUndo all go
 * through ExecuteUndo with different doOperation and isRedo flags. Undo instead calls the
 * command's own Undo and rebuilds selection from its result, and the Enabled flag is mirrored into
 * the command's IsUIAction.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// This type supports the .NET Framework infrastructure and is not intended to be used directly from your code.
/// </summary>
internal class CommandUndoAction : UndoAction
{
    /// <summary>
    /// Null after the parameterless constructor until GetOrCreateCommand fills it; subclasses may
    /// also assign it directly, as DeleteCellsUndoAction.Clone does.
    /// </summary>
    private protected Command command;

    /// <summary>
    /// When true, Execute in ExecuteUndo is bracketed by SuspendLayout and ResumeLayout on the
    /// owner; Redo is not bracketed.
    /// </summary>
    private bool suspendLayout;
    internal Command Command
    {
        get { return this.command; }
    }

    internal override bool Enabled
    {
        get
        {
            return base.Enabled;
        }
        // Keeps the command's IsUIAction in step with this flag before storing it in the base.
        set
        {
            if (this.command != null)
                this.command.IsUIAction = value;
            base.Enabled = value;
        }
    }

    internal bool SuspendLayout
    {
        get { return this.suspendLayout; }
        set { this.suspendLayout = value; }
    }

    /// <summary>
    /// Action for the Spread commands.
    /// </summary>
    public CommandUndoAction(Command command)
    {
        // A null command counts as enabled; otherwise Enabled follows the command's IsUIAction.
        // The base property is set directly, so the overridden setter does not write the value
        // back into the command.
        this.command = command;
        base.Enabled = (command == null) || command.IsUIAction;
    }

    /// <summary>This constructor supports the .NET Framework infrastructure and is not intended to be used directly from your code.</summary>
    public CommandUndoAction() : 
            base(true)
    {
    }

    /// <summary>This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.</summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Row and column pinning toggles get a localized description from resources; every other
        // command describes itself through its own ToString.
        RowColumnActionsCommand rowColumnCommand = this.command as RowColumnActionsCommand;
        if (rowColumnCommand != null)
        {
            if ((rowColumnCommand.Action == RowColumnActionsCommand.Actions.ToggleRowPinning) || (rowColumnCommand.Action == RowColumnActionsCommand.Actions.ToggleColumnPinning))
            {
                return SpreadResources.ActionStrings.GetString((rowColumnCommand.Action == RowColumnActionsCommand.Actions.ToggleRowPinning) ? "Action.Description.TogglePinningRows" : "Action.Description.TogglePinningColumns");
            }
        }
        if (command != null)
            return command.ToString();
        return base.ToString();
    }

    internal override bool IsRevertible
    {
        get
        {
            // Only a command run with undo support recorded can be reverted. ExecuteUndo sets
            // NotSupported when doOperation is false, so after PerformAction this reports false.
            return (this.command != null) && this.command.UndoSupport == UndoSupport.Supported;
        }
    }
    public override UndoAction Clone()
    {
        // The copy gets a cloned command and takes its Enabled state from that clone's IsUIAction;
        // SuspendLayout is not copied and starts as false.
        Command cmd = (command != null) ? command.Clone() : null;
        return new CommandUndoAction(cmd);
    }
    /// <summary>This method supports the Spread infrastructure and is not intended to be used directly from your code.</summary>
    /// <param name="spreadSheet" >spreadSheet</param>
    /// <returns></returns>
    protected internal Command GetOrCreateCommand(SpreadView spreadSheet)
    {
        // Lazy creation: the created command is cached. If CreateCommand returns null, the field
        // stays null and the next call asks again.
        if (command == null)
        {
            Command created = CreateCommand(spreadSheet);
            // A new command inherits the current Enabled value as its IsUIAction, the same value
            // the Enabled setter would have written.
            if (created != null)
                created.IsUIAction = Enabled;
            return this.command = created;
        }
        return command;
    }

    /// <summary>
    /// Hook for subclasses that build their command from the view's current state; returning null
    /// makes ExecuteUndo report failure.
    /// </summary>
    private protected virtual Command CreateCommand(SpreadView spreadSheet)
    {
        return null;
    }

    internal override bool TryUndo(object target)
    {
        // Replays the command through Redo with undo support recorded, rather than calling Undo.
        return ExecuteUndo(target, true, true).Success;
    }

    private void ShowResultMessage(ref CommandResult result, SpreadView view)
    {
        // A command passes a user-facing message by putting a string in CustomData; any other
        // CustomData is ignored. Success shows an information icon and failure shows a warning
        // icon.
        var text = result.CustomData as String;
        if (text != null)
        {
            string caption = view.Owner.MessageBoxCaption;
            var icon = result.Success ? System.Windows.Forms.MessageBoxIcon.Information : System.Windows.Forms.MessageBoxIcon.Warning;
            System.Windows.Forms.MessageBox.Show(text, caption, System.Windows.Forms.MessageBoxButtons.OK, icon);
        }
    }
    internal override CommandResult ExecuteUndo(object target, bool doOperation, bool isRedo)
    {
        var view = (SpreadView)target;
        Command command = GetOrCreateCommand(view);
        if (command == null)
        {
            return CommandResult.Failed;
        }
        // doOperation decides whether this run records undo information: it is true for
        // PerformUndoAction and TryUndo and false for PerformAction.
        command.UndoSupport = doOperation ? UndoSupport.Supported : UndoSupport.NotSupported;

        // Prefers the sheet the command is bound to. Commands without a Spread worksheet fall back
        // to the view's current sheet view, and the worksheet is then taken from that view.
        SpreadWorksheetAdapter sheet = command.Worksheet as SpreadWorksheetAdapter;
        SheetView sheetView = (sheet != null) ? sheet.View : view.GetSheetView();
        if (sheet == null)
        {
            sheet = sheetView.Worksheet;
        }
        // Captured before running the command, so the default branch below can tell whether
        // drawing-object selection changed and refresh layout only then.
        bool hadSelectedDrawing = sheet.Drawing.ContainsSelectedDrawingObjects;

        RalraNoWorkbook workbook = view.Owner.Workbook;
        if (!doOperation)
        {
            command.UndoSupport = UndoSupport.NotSupported;
        }
        CommandResult res;
        // Redo skips both the layout suspension and the message box; only a fresh Execute shows
        // CustomData text.
        if (isRedo)
        {
            res = command.Redo(workbook);
        }
        else
        {
            if (this.SuspendLayout)
            {
                RalraNo owner1 = view.Owner;
                // Layout is suspended only around Execute and is resumed before the result is
                // processed below.
                owner1.SuspendLayout();
                res = command.Execute(workbook);
                owner1.ResumeLayout();
            }
            else
            {
                res = command.Execute(workbook);
            }
            ShowResultMessage(ref res, view);
        }

        //Actions
        if ((res.ActionCategory & ActionCategories.Export) != 0)
        {
            // An export result resets all layouts and skips the row-height handling in the else
            // branch.
            view.ResetAllLayouts(false);
        }
        else
        {
            if ((res.ActionCategory & ActionCategories.RecalcHeight) != 0)
            {
                // Row-height recalculation clears the active edit state only when the calculation
                // engine has Excel compatibility turned on. It refreshes the selection preview
                // only when the command's sheet is the one shown in the view.
                if ((((WorkbookBase)workbook).WorkbookSet.CalculationEngine.CalcFeatures & GrapeCity.CalcEngine.CalcFeatures.ExcelCompat) != 0)
                {
                    view.ClearActiveEditState();

                    if (sheetView == view.GetSheetView())
                    {
                        view.RefreshSelectionPreview(sheetView, true, false);
                    }
                }
            }
        }
        if ((res.ActionCategory & ActionCategories.ShowOverflow) != 0)
        {
            // ShowOverflow refreshes the formula text box regardless of which command action
            // follows.
            view.RefreshFormulaTextBox(true);
        }
        switch (res.CommandAction)
        {
            case CommandActions.ResetCurrentCell:

                // When a fresh execute returns a shape, the shape is scrolled into view, selected
                // and made the current object. The break then skips the cell handling below. The
                // active panes are read before the note check and the scroll.
                GrapeCity.Spreadsheet.Drawing.Shape shape = res.ActiveObject as GrapeCity.Spreadsheet.Drawing.Shape;
                if (shape != null && !isRedo)
                {
                    int rowPane = view.GetActiveRowPane();
                    int columnPane = view.GetActiveColumnPane();

                    // For a cell note whose anchor cell lies in the active range, editing is reset
                    // before the note is selected.
                    if (shape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.CellNote)
                    {
                        var cellNote = (GrapeCity.Spreadsheet.Drawing.CellNote)shape;
                        GrapeCity.Spreadsheet.Comment comment = cellNote.Comment;
                        if (view.IsPointInActiveRange(sheet, comment.Row, comment.Column))
                        {
                            view.ResetEditingState(false, false, true);
                        }
                    }
                    view.ScrollShapeIntoView(shape);
                    shape.WorksheetDrawing.Select(shape, true, false, false, true, true);
                    view.Owner._shapeRenderer.SetCurrentCellWhenObjectSelect(view, rowPane, columnPane, sheet, shape, '\0');
                    break;
                }
                // The result's selection is applied only when the view allows cell selection.
                if ((view.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                {
                    SelectCellRange(sheet, ref res);
                }
                var activeSheet = view.Owner.ActiveSheet.Worksheet;
                var selection = res.GetSelection(0);

                int row;
                int column;
                // Target cell: the result's explicit active cell if it has one, otherwise the
                // top-left corner of the first selection.
                if (!res.ActiveCell.IsEmpty())
                {
                    row = res.ActiveCell.Row;
                    column = res.ActiveCell.Column;
                }
                else
                {
                    row = selection.Row;
                    column = selection.Column;
                }
                var text = res.Value.Text;
                // Moves the active cell only when there is text to place or the command failed,
                // and only if the target differs from the current active cell.
                if (!String.IsNullOrEmpty(text) || !res.Success)
                {
                    if (sheetView.ActiveRowIndex != row || sheetView.ActiveColumnIndex != column)
                    {
                        sheetView.SetActiveCellInternal(row, column, false, true);
                    }
                }
                // Interactive views open an editor seeded with the text and cap its length at that
                // text's length; non-interactive views write the text straight into the cell as a
                // formula.
                if (view.IsInteractive)
                {
                    System.Windows.Forms.Message message = default(System.Windows.Forms.Message);
                    if (!string.IsNullOrEmpty(text))
                    {
                        view.BeginCellEdit(null, true, ref message, text, false, false);
                        view.ScrollActiveCellIntoView();
                        if (view.EditMode)
                        {
                            var editor = view.EditingControl as ICellEditor;
                            if (editor != null)
                            {
                                editor.SetMaxLength(text.Length);
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        ((Worksheet)activeSheet).SetFormula(row, column, row, column, text, false, true);
                    }
                }
                break;
            case CommandActions.SelectCell:
            case CommandActions.CopySelection:
                // Records whether selection or the active cell was moved, so auto-scroll is forced
                // only in that case.
                bool selectionChanged = false;
                if ((view.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                {
                    selectionChanged = true;
                    IWorksheet resultSheet = res.Worksheet;
                    // The result's sheet is activated first when it is not the workbook's active
                    // sheet, so the selection lands on that sheet.
                    if (resultSheet != ((ISheet)resultSheet).Workbook.ActiveSheet)
                    {
                        ((ISheet)resultSheet).Activate();
                    }
                    SelectCellRange(resultSheet, ref res);
                }
                else
                {
                    // When cell selection is blocked, the active cell moves only if the result has
                    // no selections and does have an explicit active cell.
                    if (res.SelectionLength == 0)
                    {
                        if (!res.ActiveCell.IsEmpty())
                        {
                            selectionChanged = true;
                            ((Worksheet)res.Worksheet).View.SetActiveCell(res.ActiveCell.Row, res.ActiveCell.Column, true, true);
                        }
                    }
                }
                // CopySelection also brings the active cell into view when it lies on another
                // sheet view or outside the active panes.
                if (res.CommandAction == CommandActions.CopySelection)
                {
                    if (!res.ActiveCell.IsEmpty())
                    {
                        SheetView resultView = ((SpreadWorksheetAdapter)res.Worksheet).View;
                        if (resultView != view.GetSheetView() || !view.Owner.IsCellInView(view.GetActiveRowPane(), view.GetActiveColumnPane(), res.ActiveCell.Row, res.ActiveCell.Column))
                        {
                            ShowActiveCell(view, resultView);
                        }
                    }
                }
                if (selectionChanged)
                {
                    view.Owner.ForceAutoScrollChange();
                }
                break;
            // Copy and Cut mirror the copied ranges into the sheet's selected ranges and start the
            // copy marquee; SetCopySelecting gets 1 for Copy and 2 for Cut, the same mapping Undo
            // uses.
            case CommandActions.Copy:
                int rangeCount = res.CopyingRanges.Length;
                sheetView.SelectedRanges = new FarPoint.Win.Spread.Model.CellRange[rangeCount];
                for (int index = 0; index < rangeCount; index++)
                    sheetView.SelectedRanges[index] = new FarPoint.Win.Spread.Model.CellRange(res.CopyingRanges[index].Range);
                sheetView.RalraNo.GetRootWorkbook().SetCopySelecting(1, sheetView);
                break;
            case CommandActions.Cut:
                rangeCount = res.CopyingRanges.Length;
                sheetView.SelectedRanges = new FarPoint.Win.Spread.Model.CellRange[rangeCount];
                for (int index = 0; index < rangeCount; index++)
                    sheetView.SelectedRanges[index] = new FarPoint.Win.Spread.Model.CellRange(res.CopyingRanges[index].Range);
                sheetView.RalraNo.GetRootWorkbook().SetCopySelecting(2, sheetView);
                break;
            default:
                // For other actions, layout is refreshed only when drawing-object selection
                // changed and the result was not an export, since an export already reset all
                // layouts.
                if ((res.ActionCategory & ActionCategories.Export) == 0 && sheet.Drawing.ContainsSelectedDrawingObjects != hadSelectedDrawing)
                {
                    view.RefreshLayoutHierarchy(false, false);
                }
                if ((res.ActionCategory & ActionCategories.RecalcHeight) != 0)
                {
                    view.RefreshFormulaTextBox(false);
                }
                break;
        }
        // After a successful command that ends clipboard copying, the copying flag is cleared on
        // the active view of the workbook set's copying workbook, which may differ from this view.
        if (res.Success && this.command.StopClipboardCopying)
        {
            var copyingWorkbook = ((WorkbookBase)((SpreadView)target).Owner.Workbook).WorkbookSet.CopyingWorkbook as RalraNoWorkbook;
            if (copyingWorkbook != null)
            {
                copyingWorkbook.SpreadControl.ActiveView.IsUICopySelecting = 0;
            }
        }
        //Behaviors          
        if ((res.ActionCategory & ActionCategories.UpdateRowCol) != 0)
        {
            view.RefreshFocusIndicator();
        }
        if ((res.ActionCategory & ActionCategories.UpdateTableInfo) != 0)
        {
            // Table updates reach the sheet's table view manager only when the result's active
            // object is a view-bound table; its full range is passed.
            ViewBoundTable table = res.ActiveObject as ViewBoundTable;
            if (table != null)
            {
                var tableRange = (GrapeCity.CalcEngine.RangeReference)((GrapeCity.Spreadsheet.Table)table).Range;
                sheetView.TableViewManager.UpdateTableList(tableRange.Row, tableRange.Column, tableRange.Row2, tableRange.Column2, table);
            }
        }
        // The epilog runs for failed results too, but it acts only on success.
        PerformActionEpilog(command, ref res);
        return res;
    }
    private void PerformActionEpilog(GrapeCity.Spreadsheet.Commands.Command command, ref CommandResult result)
    {
        if (result.Success)
        {
            // Clearing the print area switches printing back to the whole sheet, and setting one
            // switches to cell-range printing.
            if (command is PrintAreaCommand)
            {
                PrintAreaCommand pacmd = (PrintAreaCommand)command;
                IWorksheet worksheet = result.Worksheet;
                SpreadWorksheetAdapter sheetEx = worksheet as SpreadWorksheetAdapter;
                if (pacmd.IsClear)
                {
                    sheetEx.ActiveView.PrintInfo.PrintType = PrintType.All;
                }
                else
                {
                    sheetEx.ActiveView.PrintInfo.PrintType = PrintType.CellRange;
                }
            }
        }
    }
    private void SelectCellRange(IWorksheet WorkSheet, ref CommandResult res)
    {
        // With no selections the current selection is left alone, but the active cell below is
        // still applied.
        int length = res.SelectionLength;
        if (length != 0)
        {

            if (length == 1)
            {
                Reference selection = res.GetSelection(0);
                Worksheet wks = (Worksheet)WorkSheet;
                Reference mergedRange;
                // A single selection whose top-left cell has non-negative indices is widened to
                // the merged area when the layout manager finds one.
                if (selection.Row >= 0 && selection.Column >= 0 && wks.LayoutManager.FindMergedCell(selection.Row, selection.Column, selection.Row2, selection.Column2, out mergedRange))
                {
                    selection = mergedRange;
                }
                IRange range = WorkSheet.Cells[selection.Row, selection.Column, selection.Row2, selection.Column2];
                range?.Select();
            }
            else
            {
                // Several selections are collected and selected together as one multi-area range.
                Reference[] rangeReference = new Reference[length];
                for (int i = 0; i < length; i++)
                {
                    rangeReference[i] = res.GetSelection(i);
                }
                IRange range1 = WorkSheet.Range(rangeReference);
                range1?.Select();
            }
        }
        if (!res.ActiveCell.IsEmpty())
        {

            ((Worksheet)res.Worksheet).View.SetActiveCell(res.ActiveCell.Row, res.ActiveCell.Column, true, true);
        }
    }
    private void ShowActiveCell(SpreadView view, SheetView sheetView)
    {
        // Activates the target sheet when it is not the one shown in the view.
        if (sheetView != view.GetSheetView())
        {
            ((ISheet)sheetView.Worksheet).Activate();
        }
        int columnPane = view.GetActiveColumnPane(), rowPane = view.GetActiveRowPane();
        SegmentList rows = view.GetRowPane(rowPane, true);
        AxisBandList columns = view.GetColumnPane(columnPane, true);
        // Compares the active cell with the first and last visible row and column of the active
        // panes, and centers it only when it falls outside them. Nothing happens when either pane
        // list is empty. Example: visible rows 10 to 40 and active row 55 trigger centering.
        if (rows != null && rows.Count > 0 && columns != null && columns.Count > 0)
        {
            int firstColumn = columns[0].Index,
                lastColumn = columns[columns.Count - 1].Index;
            int top1 = rows[0].Index,
                top2 = rows[rows.Count - 1].Index;
            int activeRow = sheetView.ActiveRowIndex, activeColumn = sheetView.ActiveColumnIndex;
            if (activeColumn < firstColumn || activeColumn > lastColumn || activeRow < top1 || activeRow > top2)
            {
                view.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Center, FarPoint.Win.Spread.HorizontalPosition.Center);
            }
        }
    }
    /// <summary>This method supports the Spread infrastructure and is not intended to be used directly from your code.</summary>
    /// <param name="target">target</param>
    /// <returns></returns>
    public override bool PerformUndoAction(object target)
    {
        // Runs a fresh Execute with undo support recorded.
        return ExecuteUndo(target, true, false).Success;
    }
    /// <summary>This method supports the Spread infrastructure and is not intended to be used directly from your code.</summary>
    /// <param name="target">target</param>
    public override void PerformAction(object target)
    {
        // Runs without recording undo support, so afterwards IsRevertible reports false and Undo
        // returns false.
        ExecuteUndo(target, false, false);
    }
    /// <summary>This method supports the Spread infrastructure and is not intended to be used directly from your code.</summary>
    /// <param name="target">target</param>
    /// <returns></returns>
    public override bool Undo(object target)
    {
        // Undo works only after a recorded execution. It reverts through the command and then
        // restores UI state from the returned result.
        if (this.command != null && this.command.UndoSupport == UndoSupport.Supported)
        {
            CommandResult result = this.command.Undo(true);
            if (result.Success)
            {
                SpreadWorksheetAdapter sheet = this.Command.Worksheet as SpreadWorksheetAdapter;
                // The copy marquee is restored on the command's own sheet view, while selection
                // below uses the result's view when one exists.
                SheetView sheetView = sheet.ActiveView;
                SheetView resultView = ((SpreadWorksheetAdapter)(result.Worksheet))?.View;
                RalraNo spread = sheetView.RalraNo;
                // When the command's sheet view has no RalraNo, the one from the result's view is
                // used.
                if (spread == null)
                {
                    spread = resultView?.RalraNo;
                }
                SpreadView rootView = spread.GetRootWorkbook();
                if ((result.CommandAction & (CommandActions.Cut | CommandActions.Copy)) != 0)
                {
                    int rangeCount = result.CopyingRanges.Length;
                    sheetView.SelectedRanges = new FarPoint.Win.Spread.Model.CellRange[rangeCount];
                    for (int i = 0; i < rangeCount; i++)
                        sheetView.SelectedRanges[i] = new FarPoint.Win.Spread.Model.CellRange(result.CopyingRanges[i].Range);
                    rootView.SetCopySelecting((result.CommandAction & CommandActions.Cut) != 0 ? (byte)2 : (byte)1, sheetView);
                }
                if (resultView != null)
                {
                    sheetView = resultView;
                }
                if ((result.CommandAction & CommandActions.SelectCell) != 0)
                {
                    if (result.SelectionLength == 1)
                    {
                        Reference selection = result.GetSelection(0);
                        // With a group data model, the area is added directly after clearing the
                        // selection and the active cell goes to its top-left; other models select
                        // through the worksheet range.
                        if (sheetView.Models.Row is FarPoint.Win.Spread.Model.GroupDataModel)
                        {
                            sheetView.ClearSelection();
                            ((Worksheet)sheetView.Worksheet).View.AddSelection(selection.Row, selection.Column, selection.Row2, selection.Column2, true, false);
                            sheetView.SetActiveCell(selection.Row, selection.Column, false);
                        }
                        else
                        {
                            ((Worksheet)sheetView.Worksheet).Range(new Reference[] { selection }).Select();
                        }
                    }
                    else
                    {
                        // Several areas are rebuilt from a cleared selection, then the explicit
                        // active cell, if any, is reapplied.
                        sheetView.ClearSelection();
                        for (int i = 0; i < result.SelectionLength; i++)
                        {
                            Reference rf = result.GetSelection(i);
                            ((Worksheet)sheetView.Worksheet).View.AddSelection(rf.Row, rf.Column, rf.Row2, rf.Column2, true, false);
                        }
                        if (!result.ActiveCell.IsEmpty())
                        {
                            sheetView.SetActiveCell(result.ActiveCell.Row, result.ActiveCell.Column, false);
                        }
                    }
                    // The grab area is activated in select state only for the workbook's active
                    // sheet, and only when the control allows it.
                    if (sheet == ((Workbook)sheet.SpreadBook).ActiveSheet)
                    {
                        if (spread.CanActivateAxGrabArea())
                        {
                            spread.ActivateAxGrabArea(GrapeCity.Spreadsheet.UI.StateType.Select);
                        }
                    }
                }
                // The mask keeps only the CopySelection bits not shared with SelectCell, so a
                // plain SelectCell result does not scroll here.
                if ((result.CommandAction & (CommandActions.CopySelection & ~CommandActions.SelectCell)) != 0)
                {
                    if (resultView != (rootView.GetSheetView())
                        || !rootView.Owner.IsCellInView(rootView.GetActiveRowPane(), rootView.GetActiveColumnPane(), result.ActiveCell.Row, result.ActiveCell.Column))
                    {
                        ShowActiveCell(rootView, resultView);
                    }
                }
                if ((result.ActionCategory & ActionCategories.ShowOverflow) != 0)
                {
                    rootView.RefreshFormulaTextBox(true);
                }
                return true;
            }
        }
        // Reached when there is no command, no recorded undo support, or the command's Undo
        // failed.
        return false;
    }
    /// <summary>This method supports the Spread infrastructure and is not intended to be used directly from your code.</summary>
    /// <returns></returns>
    protected override bool SaveUndoState()
    {
        return true;
    }

    internal override bool IsEnabledForView(SpreadView spread)
    {
        // Enabled for a view only when there is no command yet, or when the command ends clipboard
        // copying.
        return (this.command == null || command.StopClipboardCopying);
    }
}
