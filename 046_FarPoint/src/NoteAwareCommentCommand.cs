#nullable enable
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// Performs the comment command unless the active cell holds a note or a threaded comment
/// </summary>
internal class NoteAwareCommentCommand : CommentCommand
{
	public NoteAwareCommentCommand(Worksheet worksheet) : base(worksheet)
	{

	}

	/// <summary>
	/// Refuses to run when the active cell has a note, or has a comment whose type is exactly
	/// ThreadedComment, so that an existing annotation is not replaced. The note is read with view
	/// coordinates, the comment with model coordinates.
	/// </summary>
	protected override CommandResult BeforeExecute(bool notifyOnly)
	{
		SheetView sheet = ((SpreadWorksheet2)(object)Worksheet).SheetView;
		((Worksheet)(object)Worksheet).View.GetActiveCell(out int row, out int column);
		int modelRow = sheet.GetModelRowFromViewRow(row);
		int modelColumn = sheet.GetModelColumnFromViewColumn(column);

		if (!string.IsNullOrEmpty(sheet.Cells[row, column].Note) || Worksheet.Cells[modelRow, modelColumn].CommentThreaded != null &&
			Worksheet.Cells[modelRow, modelColumn].CommentThreaded!.GetType() == typeof(ThreadedComment))
		{
			return CommandResult.Failed;
		}

		return base.BeforeExecute(notifyOnly);
	}

	/// <summary>
	/// Executes the undo procedure for the <see cref="NoteAwareCommentCommand"/>.
	/// </summary>
	/// <param name="notify">Whether to notify.</param>
	/// <returns>The result of the undo.</returns>
	public override CommandResult Undo(bool notify = true)
	{
		RalraNo ralraNo = ((SpreadWorksheet2)(object)Worksheet).SheetView.GetFirstOwnerSpread();
		// Runs FinishShapeEdit first when the annotation handler is tracking, before the base undo runs.
		if (ralraNo.AnnotationHandler.IsTracking)
		{
			ralraNo.AnnotationHandler.FinishShapeEdit();
		}

		return base.Undo(notify);
	}
}
