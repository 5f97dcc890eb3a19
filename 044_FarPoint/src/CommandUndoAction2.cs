/*
 * A CommandUndoAction that reports itself as not revertible and clones by cloning its command,
 * keeping a null command null.
 */
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

internal class CommandUndoAction2 : CommandUndoAction
{
    public CommandUndoAction2(GrapeCity.Spreadsheet.Commands.Command command) : base(command)
    {
    }

    internal override bool IsRevertible
    {
        get
        {
            return false;
        }
    }

    public override FarPoint.Win.Spread.UndoRedo.UndoAction Clone()
    {
        return new CommandUndoAction2((this.command != null) ? this.command.Clone() : null);
    }
}
