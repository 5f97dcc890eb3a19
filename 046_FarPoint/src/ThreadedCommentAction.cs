/*
 * Builds a threaded comment command for the active cell, carrying the action chosen at
 * construction. It does so only when the enhanced shape engine is on and the cell holds a comment
 * that is not a legacy one; every other case returns null. The active cell's view row and column
 * are mapped to model indexes before the cell is read.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using System.Resources;
using System.Windows.Forms;
using DM = FarPoint.Win.Spread.Model;


internal class ThreadedCommentAction : CommandAction
{
    private ThreadedCommandAction _action;

    public ThreadedCommentAction(ThreadedCommandAction action)
    {
        _action = action;
    }

    private protected override Command CreateCommand(SpreadView v)
    {
        if (!v.Owner.Features.EnhancedShapeEngine)
        {
            return null;
        }

        var sheetView = v.GetSheetView();
        if (sheetView != null)
        {
            var worksheet = sheetView.Worksheet;
            var row = sheetView.GetModelRowFromViewRow(sheetView.ActiveRowIndex);
            var col = sheetView.GetModelColumnFromViewColumn(sheetView.ActiveColumnIndex);
            var cell = worksheet.Cells[row, col];

            var thread = cell.CommentThreaded;
            var comment = thread as CommentBase;
            if (comment != null && !comment.IsLegacyComment())
            {
                return new ThreadedCommentCommand(thread, null, _action);
            }
        }
        return null;
    }

    public override UndoAction Clone() => new ThreadedCommentAction(_action);

    internal override bool IsUndoable => true;
}
