/*
 * A comment command that refuses to start when the active cell already has a note or a threaded
 * comment. On undo, it first calls the shape renderer's m_bh when the renderer's p_j flag is set,
 * and then runs the base undo.
 */
using GrapeCity.Spreadsheet.Commands;

class NewCommentCommand : GrapeCity.Spreadsheet.Commands.CommentCommand
{
    public NewCommentCommand(GrapeCity.Spreadsheet.Worksheet worksheet) : base(worksheet)
    {
    }

    protected override CommandResult BeforeExecute(bool isRedo)
    {
        int row;
        int column;
        ((GrapeCity.Spreadsheet.Worksheet) this.Worksheet).View.GetActiveCell(out row, out column);
        // The active cell is in view coordinates. It is mapped to a model row and column for the
        // threaded-comment check, while the note check reads the view's cell directly.
        int modelRow = ((SpreadWorksheetAdapter) this.Worksheet).ActiveView.GetModelRowFromViewRow(row);
        int modelColumn = ((SpreadWorksheetAdapter)this.Worksheet).ActiveView.GetModelColumnFromViewColumn(column);
        // Only a CommentThreaded whose exact type is ThreadedComment blocks the command; an object
        // of a derived type does not.
        if (!string.IsNullOrEmpty(((SpreadWorksheetAdapter)this.Worksheet).ActiveView.Cells[row, column].Note) || ((this.Worksheet.Cells[modelRow, modelColumn].CommentThreaded != null && this.Worksheet.Cells[modelRow, modelColumn].CommentThreaded.GetType() == typeof(GrapeCity.Spreadsheet.ThreadedComment))))
        {
            return CommandResult.Failed;
        }
        return base.BeforeExecute(isRedo);
    }

    public override CommandResult Undo(bool refresh = true)
    {
        FarPoint.Win.Spread.RalraNo owner = ((SpreadWorksheetAdapter) this.Worksheet).ActiveView.GetFirstOwner();
        if (owner._shapeRenderer.p_j)
        {
            owner._shapeRenderer.m_bh();
        }
        return base.Undo(refresh);
    }
}
