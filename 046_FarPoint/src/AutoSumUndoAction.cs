/*
 * Runs a SUM autosum on the active worksheet of a spread view, and refuses to run while the view
 * is editing or when a selection reaches past the counted extent of a restricted sheet. The
 * command is built in CreateCommand and fetched through GetCommand. On the undoable path, the
 * command's selections are copied into _savedSelections before the base class executes it. Undo
 * reverts the command and then reselects those ranges. PerformAction runs the command without undo
 * support and may open the single result cell for editing. Undo reads _view and _savedSelections,
 * which an earlier ExecuteUndo sets.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// Autosum action
/// </summary>
internal sealed class AutoSumUndoAction : CommandAction
{
    /// <summary>
    /// Holds the view given to the most recent entry point; CreateCommand, SaveSelections and Undo
    /// all read it.
    /// </summary>
    private SpreadView _view;
    /// <summary>
    /// Copies of the command's selection ranges, taken before execution so that Undo can reselect
    /// the same cells afterwards.
    /// </summary>
    CellRange[] _savedSelections ;

    /// <summary>
    /// Records the view so later calls use the same one, then creates a SUM AutoSumCommand for the
    /// owner's active worksheet.
    /// </summary>
    private protected override GrapeCity.Spreadsheet.Commands.Command CreateCommand(SpreadView view)
    {
        _view = view;
        RalraNo spread = _view.Owner;
        return AutoSumCommand.Create(spread.ActiveSheet.Worksheet, GrapeCity.CalcEngine.BuiltinFunction.SUM, true);
    }

    /// <summary>
    /// Returns false for a null sheet, or when a restriction is on and any selection's last row or
    /// column lies beyond the counted extent. For example, with RestrictRowsInternal on,
    /// NonEmptyRowCount 10 and Row2 12, the check 10 &lt; 12 gives false. With no restriction,
    /// every selection passes.
    /// </summary>
    bool IsSelectionAllowed(SheetView sheetView)
    {
        if (sheetView == null)
            return false;

        if (sheetView.RestrictColumnsInternal || sheetView.RestrictRowsInternal)
        {
            int columnCount = sheetView.DataModel.ColumnCount;
            int rowCount = sheetView.DataModel.RowCount;

            // When the model reports non-empty extents, those replace the full row and column
            // counts, so the limit follows the used area.
            if (sheetView.DataModel is INonEmptyCells)
            {
                columnCount = (sheetView.DataModel as INonEmptyCells).NonEmptyColumnCount;
                rowCount = (sheetView.DataModel as INonEmptyCells).NonEmptyRowCount;
            }
            CellRange[] selectionRanges = sheetView.GetSelections();
            for (int index = 0; index < selectionRanges.Length; index++)
            {
                CellRange range = selectionRanges[index];
                int rows = range.Row2;
                int cols = range.Column2;

                if (sheetView.RestrictRowsInternal && sheetView.RestrictColumnsInternal && rowCount < rows && columnCount < cols)
                {
                    return false;
                }
                if (sheetView.RestrictRowsInternal && rowCount < rows)
                {
                    return false;
                }
                if (sheetView.RestrictColumnsInternal && columnCount < cols)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// PerformUndoAction and TryExecuteUndo differ only in the edit flag they pass to ExecuteUndo.
    /// </summary>
    public override bool PerformUndoAction(object state)
    {
        return ExecuteUndo(state, true, false).Success;
    }

    internal override bool TryExecuteUndo(object state)
    {
        return ExecuteUndo(state, true, true).Success;
    }

    internal override CommandResult ExecuteUndo(object state, bool allowEdit, bool edit)
    {
        _view = (SpreadView)state;
        if (_view.EditMode)
            return CommandResult.Failed;

        SheetView sheetView = _view.GetSheetView();
        if (!IsSelectionAllowed(sheetView))
            return CommandResult.Failed;

        // The allowEdit and edit arguments are not forwarded. When o7 is set, selections are not
        // saved and the base runs with edit true; otherwise the selections are saved first and the
        // base runs with edit false.
        bool isEnterIssued = _view.o7;
        if (isEnterIssued || SaveSelections(sheetView))
        {
            AutoSumCommand cmd = GetCommand(_view) as AutoSumCommand;
            if (isEnterIssued)
                return base.ExecuteUndo(state, true, true);

            return base.ExecuteUndo(state, true, false);
        }
        return CommandResult.Failed;
    }
    public override void PerformAction(object state)
    {
        _view = (SpreadView)state;
        if (_view.EditMode)
            return;

        SheetView sheetView = _view.GetSheetView();
        if (!IsSelectionAllowed(sheetView))
            return;

        AutoSumCommand cmd = GetCommand(_view) as AutoSumCommand;
        // Sets UndoSupport.None before executing against the owner's workbook.
        cmd.UndoSupport = UndoSupport.None;
        GrapeCity.Spreadsheet.Workbook wb = _view.Owner.Workbook;
        CommandResult result = cmd.Execute(wb);
        // Editing starts only when user formulas are allowed and the result is one 1×1 selection
        // outside any table. A multi-cell or multi-range result, or a cell inside a table, leaves
        // the view out of edit mode.
        if (_view.AllowUserFormulasInternal &&result.SelectionLength==1)
        {
            GrapeCity.Spreadsheet.Reference range;
            GrapeCity.Spreadsheet.Reference refRange = range = result.GetSelection(0);
            if (range.RowCount == 1 && refRange.ColumnCount == 1)
            {
                SpreadWorksheet2 ws = _view.Owner.ActiveSheet.Worksheet;
                if (!ws.ContainsTables() || ws.Tables.Find(refRange.Row, refRange.Column) == null)
                {
                    _view.StartCellEditing(null, result.Success);
                }
            }
        }
    }

    /// <summary>
    /// Copies each of the command's selections as a CellRange. It returns false only for a null
    /// sheet view, which makes ExecuteUndo fail.
    /// </summary>
    internal bool SaveSelections(SheetView a)
    {
        if(a != null )
        {
            GrapeCity.Spreadsheet.Commands.AutoSumCommand c = GetCommand(_view) as GrapeCity.Spreadsheet.Commands.AutoSumCommand;
            
            int selCount = c.SelectionCount;
            _savedSelections = new CellRange[selCount];
            for (int i = 0; i < selCount; i++)
            {
                _savedSelections[i] = new CellRange(c[i]);
            }
            return true;
        }
        return false;
    }
   
    /// <summary>
    /// Reverts the command, clears the selection, then re-adds each saved range and makes its
    /// top-left cell active, so the last restored range holds the active cell. The loop count comes
    /// from the command's current SelectionCount.
    /// </summary>
    public override bool Undo(object a)
    {
        SheetView sheetView = _view.GetSheetView();
        if (sheetView != null)
        {
            AutoSumCommand cmd = GetCommand(_view) as AutoSumCommand;

            int selCount = cmd.SelectionCount;
            bool success = false;
			// Because success starts false, the |= simply takes the command's undo result.
			success |= cmd.Undo(true).Success;

			sheetView.ClearSelection();
            for (int i = 0; i < selCount; i++)
            {
                CellRange range = _savedSelections[i];
                sheetView.SetActiveCell(range.Row, range.Column, false) ;
                sheetView.AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
            }
            return success;
        }
        return false;
    }

    /// <summary>
    /// The clone starts with no view, command or saved selections.
    /// </summary>
    public override UndoAction Clone()
    {
        return new AutoSumUndoAction();
    }

    #region Properties
    internal override bool IsUndoable
    {
        get { return true; }
    }
    #endregion
}
