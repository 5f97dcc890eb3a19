using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// Chooses between editing and adding a note for the active cell, so one command covers both cases.
/// </summary>
internal class NoteEditOrAddAction : CommandAction
{
    private protected override Command CreateCommand(SpreadView v)
    {
        var sheetView = v.Sheets[v.activeSheet];
        var r = sheetView.ActiveRowIndex;
        var c = sheetView.ActiveColumnIndex;

        // The storage check comes first so the storage is only read when comment storage exists;
        // without storage the action falls back to Add.
        if (sheetView.Worksheet.IsCommentStorageAvailable() &&
            sheetView.Worksheet.GetCommentStorage()[r, c] != null)
        {
            return NoteActionsCommand.Edit(sheetView.Worksheet);
        }
        else
        {
            return NoteActionsCommand.Add(sheetView.Worksheet);
        }
    }

    public override UndoAction Clone() => new NoteEditOrAddAction();

    internal override bool IsUndoable => true;
}
