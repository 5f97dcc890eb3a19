/*
 * Pastes clipboard content as shapes. When the clipboard holds the chart clipboard format, the
 * work goes to a new ClipboardPasteUndoAction with the Shape option, and Undo is forwarded to that
 * same action. Otherwise this action runs its own ClipboardPasteShapeCommand, which is created on
 * first execution for the view's worksheet.
 */
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;

/// <summary>
/// 클립보드 액션
/// </summary>
internal class ClipboardPasteShapeUndoAction : CommandAction
{
    private UndoAction _pasteAction;

    internal override bool IsUndoable => true;

    public override UndoAction Clone()
    {
        return new ClipboardPasteShapeUndoAction();
    }

    internal override bool TryExecuteUndo(object state)
    {
        return ExecuteUndo(state, true, true).Success;
    }

    public override bool PerformUndoAction(object state)
    {
        return ExecuteUndo(state, true, false).Success;
    }
    internal override CommandResult ExecuteUndo(object state, bool allowEdit, bool edit)
    {
        // The command is created once and reused by later executions; IsUIAction copies Enabled at
        // that moment.
        if (Command == null)
        {
            SpreadView view = (SpreadView)state;
            Command = new ClipboardPasteShapeCommand(view.GetSheetView().Worksheet);
            Command.IsUIAction = Enabled;
        }
        // The clipboard is checked again on every execution, so a later run can take the other
        // path if the clipboard contents have changed.
        _pasteAction = GetShapePasteAction();
        if (_pasteAction != null)
        {
            CommandAction al = _pasteAction as CommandAction;
            if (al != null)
            {
                return al.ExecuteUndo(state, allowEdit, edit);
            }
            else
            {
                if (!_pasteAction.PerformUndoAction(state))
                {
                    return CommandResult.Failed;
                }
                return CommandResult.Succeed;
            }
        }
        else
        {
            return base.ExecuteUndo(state, allowEdit, edit);
        }
    }
    private UndoAction GetShapePasteAction()
    {
        System.Windows.Forms.IDataObject a = System.Windows.Forms.Clipboard.GetDataObject();
        // Only the chart format's name is tested; any other clipboard content returns null and
        // falls back to the shape command.
        if (a.GetDataPresent(SpreadChartClipboardInfo.ClipboardFormat.Name))
        {
            return new ClipboardPasteUndoAction(ClipboardPasteOptions.Shape);
        }

        return null;
    }

    public override bool Undo(object state)
    {
        if (_pasteAction != null)
        {
            return _pasteAction.Undo(state);
        }
        return base.Undo(state);
    }
}
