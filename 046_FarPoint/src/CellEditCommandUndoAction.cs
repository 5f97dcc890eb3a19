using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// The undoable action of a cell edit command; a formula typed into the cells raises the user
/// formula entered event of the spread for the edited range.
/// </summary>
internal sealed class CellEditCommandUndoAction : CommandAction
{
    public CellEditCommandUndoAction(CellEditCommand command)
        : base(command)
    {
    }

    internal override CommandResult ExecuteUndo(object target, bool doOperation, bool isRedo)
    {
        CommandResult result = base.ExecuteUndo(target, doOperation, isRedo);
        CellEditCommand edit = this.command as CellEditCommand;
        if (result.Success && edit != null && edit.IsFormula)
        {
            SpreadView view = (SpreadView)target;
            view.Owner.FireUserFormulaEntered(view, edit.Row, edit.Column, edit.Row2, edit.Column2);
        }
        return result;
    }

    public override FarPoint.Win.Spread.UndoRedo.UndoAction Clone()
    {
        CellEditCommand edit = this.command as CellEditCommand;
        return new CellEditCommandUndoAction(edit != null ? (CellEditCommand)edit.Clone() : null);
    }
}
