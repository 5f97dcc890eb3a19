using FarPoint.Win.Spread;

/// <summary>
/// Undo and redo for sorting a plain range (one no table or auto filter owns) by a sort of its
/// own range; undo puts the range's cells back as they were.
/// </summary>
internal class RangeSortUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction
{
	private readonly SheetView sheetView;

	private readonly GrapeCity.Spreadsheet.Sort sort;

	private GrapeCity.Spreadsheet.Commands.Command rangeCommand;

	public RangeSortUndoAction(SheetView sheetView, GrapeCity.Spreadsheet.Sort sort) : base(true)
	{
		this.sheetView = sheetView;
		this.sort = sort;
	}

	public override string ToString()
	{
		return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Sort", null);
	}

	protected override bool SaveUndoState()
	{
		rangeCommand = new GrapeCity.Spreadsheet.Commands.RangeActionsCommand(this.sheetView.Worksheet, new[] { this.sort.Range }, GrapeCity.Spreadsheet.ManipulationOptions.All);
		rangeCommand.SaveUndoState();
		return true;
	}

	public override bool PerformUndoAction(object sender)
	{
		SaveUndoState();
		return this.sort.Apply(true, this.sheetView.AutoSortFrozenRows, false) is int[];
	}

	public override bool Undo(object sender)
	{
		rangeCommand.Undo(false);
		return true;
	}
}
