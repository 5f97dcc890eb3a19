/*
 * Wraps a clipboard cut or copy in a single undo action that picks the concrete inner action only
 * when it is first performed. PerformUndoAction builds that inner action from the cut flag and
 * from whether the owner has an active windowless object, stores it, and then runs it. It uses the
 * inner action's undo-aware entry point when it has one, and otherwise runs it as a plain action.
 * TryUndo and Undo forward to that same stored action, so PerformUndoAction must run before either
 * of them.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// This type supports the .NET Framework infrastructure and is not intended to be used directly from your code.
/// </summary>
internal sealed class ClipboardCutOrCopyUndoAction : UndoAction
{
    /// <summary>
    /// Set at construction and copied by Clone; it selects the cut branch over the copy branch in
    /// CreateAction.
    /// </summary>
    private bool cut;
    /// <summary>
    /// Null until PerformUndoAction runs. Clone does not carry it over, so a clone must be
    /// performed again before TryUndo or Undo.
    /// </summary>
    private FarPoint.Win.Spread.Action action;

    private FarPoint.Win.Spread.Action CreateAction(SpreadView view)
    {
        bool hasWindowlessObject = view.Owner.ActiveWindowlessObject != null;
        if (this.cut)
        {
            if (hasWindowlessObject)
            {
                this.action = new ClipboardCutUndoAction();
            }
            else
            {
                this.action = new CommandUndoAction(new ClipboardCutShapeCommand((GrapeCity.Spreadsheet.Worksheet)view.GetSheetView().Worksheet));
            }
        }
        else if (hasWindowlessObject)
        {
            this.action = new SpreadView.ClipboardCopyShapeAction();
        }
        else
        {
            this.action = new CommandUndoAction2(new ClipboardCopyShapeCommand());
        }
        return this.action;
    }

    public ClipboardCutOrCopyUndoAction(bool cut)
    {
        this.cut = cut;
    }

    public override bool PerformUndoAction(object target)
    {
        SpreadView view = (SpreadView)target;
        this.action = CreateAction(view);
        UndoAction undoAction = this.action as UndoAction;
        if (undoAction != null)
        {
            undoAction.PerformUndoAction(target);
        }
        else
        {
            this.action.PerformAction(target);
        }
        return true;
    }

    internal override bool TryUndo(object target)
    {
        UndoAction undoAction = this.action as UndoAction;
        if (undoAction != null)
        {
            undoAction.TryUndo(target);
        }
        else
        {
            this.action.PerformAction(target);
        }
        return true;
    }

    public override bool Undo(object target)
    {
        UndoAction undoAction = this.action as UndoAction;
        // A plain Action that is not an UndoAction cannot be reverted, so this reports false for
        // it.
        return undoAction != null && undoAction.Undo(target);
    }

    protected override bool SaveUndoState()
    {
        return true;
    }

    public override UndoAction Clone()
    {
        return new ClipboardCutOrCopyUndoAction(this.cut);
    }
}
