using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// This type supports the .NET Framework infrastructure and is not intended to be used directly from your code.
/// </summary>
internal sealed class CellEditUndoAction2 : CommandUndoAction
{

    public CellEditUndoAction2(CellEditCommand command)
        : base(command)
    {
    }

    internal override CommandResult ExecuteUndo(object sheet, bool doOperation, bool isRedo)
    {
        // After a successful run of a formula edit, the owner raises a user-formula-entered event
        // for the edited range.
        CommandResult result = base.ExecuteUndo(sheet, doOperation, isRedo);
        if (result.Success)
        {
            var commandReal = command as CellEditCommand;
            if (commandReal.IsFormula)
            {
                var viewForm = (SpreadView)sheet;
                viewForm.Owner.RaiseUserFormulaEnteredRange(viewForm, commandReal.Row, commandReal.Column,
                    commandReal.Row2, commandReal.Column2);
            }
        }
        return result;
    }
}
