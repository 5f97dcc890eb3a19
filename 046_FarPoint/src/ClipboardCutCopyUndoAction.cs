/*
 * Wraps a clipboard cut or copy. On each PerformUndoAction it chooses an inner action from the cut
 * flag and from whether the owner has an active windowless object, then forwards execution to that
 * action. Inner actions that are an UndoAction run through their undo-aware methods; any other
 * action runs through PerformAction and cannot be undone here. TryExecuteUndo and Undo use the
 * _action chosen by the last PerformUndoAction.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// ClipboardCut, Copy, Delete Action
/// </summary>
internal sealed class ClipboardCutCopyUndoAction : UndoAction
{
    bool _isCut;
    FarPoint.Win.Spread.Action _action;
    public ClipboardCutCopyUndoAction(bool isCut)
    {
        _isCut = isCut;
    }

    /// <summary>
    /// Chooses among four cases. Cut with a windowless object gives ClipboardCutUndoAction, and cut
    /// without one gives a CommandAction over ClipboardCutShapeCommand. Copy with a windowless
    /// object gives ClipboardCopyShapeAction, and copy without one gives DetachedPasteUndoAction.
    /// The method also stores the result in _action.
    /// </summary>
    private FarPoint.Win.Spread.Action CreateAction(SpreadView view)
    {
        bool windowless = view.Owner.ActiveWindowlessObject != null;
        if (_isCut)
        {
            if (windowless)
            {
                _action = new ClipboardCutUndoAction();
            }
            else
            {
                _action = new CommandAction(new ClipboardCutShapeCommand(view.GetSheetView().Worksheet));
            }

        }
        else
        {
            if (windowless)
            {
                _action = new SpreadView.ClipboardCopyShapeAction();
            }
            else
            {
                _action = new DetachedPasteUndoAction(new ClipboardCopyShapeCommand());
            }

        }
        return _action;
    }

    public override bool PerformUndoAction(object state)
    {
        SpreadView view = (SpreadView)state;
        _action=CreateAction(view);
        UndoAction undo = _action as UndoAction;
        if (undo != null)
        {
            undo.PerformUndoAction(state);
        }
        else
        {
            _action.PerformAction(state);
        }

        // Returns true whatever the inner action reports.
        return true;
    }

    internal override bool TryExecuteUndo(object state)
    {
        UndoAction undo = _action as UndoAction;
        if (undo != null)
        {
            undo.TryExecuteUndo(state);
        }
        else
        {
            _action.PerformAction(state);
        }
        return true;
    }

    public override bool Undo(object state)
    {
        UndoAction undo = _action as UndoAction;
        if (undo != null)
        {
            return undo.Undo(state);
        }
        // Returns false when the inner action is not an UndoAction, since there is nothing to
        // revert.
        return false;
    }
    protected override bool SaveUndoState()
    {
        return true;
    }

    public override UndoAction Clone()
    {
        return new ClipboardCutCopyUndoAction(_isCut);
    }
}
