/*
 * Routes spreadsheet commands through the undo managers of the spread controls behind each
 * workbook. Execute sends a command to the requesting workbook's control undo manager when that
 * workbook is wrapped and has a control, and to the base manager otherwise. Clear empties the base
 * history and then each control's history. The drawing-object lookup searches a control's undo
 * list for a cut-shape command before falling back to the base lookup.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.UndoRedo;

internal sealed class UndoCommandManager : CommandManager
{
    public UndoCommandManager(WorkbookSet wrapper) : base(wrapper)
    {
    }

    public override void Clear()
    {
        base.Clear();

        // After the base history, each wrapped workbook's control history is cleared too;
        // workbooks without a control are skipped.
        foreach (Workbook workbook in WorkbookSet.Workbooks)
        {
            var wrapper = workbook as SpreadWorkbookImpl;
            if (wrapper != null)
            {
                var spd = wrapper.spreadControl;
                if (spd != null)
                {
                    spd.UndoManager.ClearHistory();
                }
            }
        }
    }

    protected override GrapeCity.Spreadsheet.Drawing.DrawingObject[] GetLookupDrawingObjects(Workbook workbook)
    {
        var wrapper = workbook as SpreadWorkbookImpl;
        if (wrapper != null)
        {
            var spread = wrapper.spreadControl;
            var undoArrayList = spread.UndoManager.UndoList;
            if (undoArrayList != null)
            {
                var count = undoArrayList.Count;
                if (count > 0)
                {
                    // The undo list is scanned from its last entry backwards, so the highest-index
                    // CommandAction holding a ClipboardCutShapeCommand wins; entries of other
                    // types are passed over.
                    for (int i = count - 1; i >= 0; i--)
                    {
                        var undoAction = (FarPoint.Win.Spread.UndoRedo.UndoAction)undoArrayList[i];
                        var firstUndoAction = undoAction as CommandAction;
                        if (firstUndoAction != null)
                        {
                            var undoCommand = firstUndoAction.Command as ClipboardCutShapeCommand;
                            if (undoCommand != null)
                            {
                                return undoCommand.GetLookupObjects();
                            }
                        }
                    }
                }
            }
        }

        // Reached for workbooks that are not wrapped, an empty or null undo list, or no cut-shape
        // command in it.
        return base.GetLookupDrawingObjects(workbook);

    }

    #region public

    /// <summary>
    /// Commands for a SpreadWorkbookImpl with a control go through the control's undo manager; the
    /// default of null, or any other workbook, is handled by the base manager.
    /// </summary>
    public override CommandResult Execute(Command command, IWorkbook requestWorkbook = null, bool is_no_suspend_unlock = true)
    {
        var wrapper = requestWorkbook as SpreadWorkbookImpl;
        if (wrapper == null || wrapper.spreadControl == null)
        {
            return base.Execute(command, requestWorkbook, is_no_suspend_unlock);
        }
        return wrapper.spreadControl.UndoManager.Execute(command);
    }

    #endregion
}
