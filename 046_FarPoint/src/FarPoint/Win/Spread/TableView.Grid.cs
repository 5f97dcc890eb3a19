namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The members of a table view that the sheet's paste, clear and style restore use: the name kept
	/// while a pasted table takes the place of another, the style kept to put back, suspending the
	/// property notifications while a table is added, and a repaint of the table.
	/// </summary>
	public partial class TableView
	{
		/// <summary>The name the table had before a paste gave it a temporary one (put back afterwards).</summary>
		internal string originalName;

		/// <summary>A table style name kept to be applied again when the workbook still has it.</summary>
		internal string TableStyleBackup { get; set; }

		/// <summary>
		/// Stops the property notifications; returns what <see cref="ResumePropertyNotification"/>
		/// needs to restart them.
		/// </summary>
		internal object SuspendPropertyNotification()
		{
			TablePropertyChangedEventHandler handler = this.propertyChangedHandler;
			this.propertyChangedHandler = null;
			return handler;
		}

		/// <summary>
		/// Restarts the property notifications stopped by <see cref="SuspendPropertyNotification"/>;
		/// handlers added in between are kept after the earlier ones.
		/// </summary>
		internal void ResumePropertyNotification(object token)
		{
			TablePropertyChangedEventHandler added = this.propertyChangedHandler;
			this.propertyChangedHandler = (TablePropertyChangedEventHandler)System.Delegate.Combine(token as TablePropertyChangedEventHandler, added);
		}

		/// <summary>Repaints the table's cells in the views of its sheet.</summary>
		internal void Refresh()
		{
			if (this.owner == null)
				return;
			FarPoint.Win.Spread.Model.CellRange range = this.DataRange;
			this.owner.InvalidateRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
		}
		/// <summary>
		/// Undoes a sort of the data rows: <paramref name="indices"/> holds, for each row of
		/// <paramref name="range"/> from its first, the sheet row it came from; every row goes back there.
		/// </summary>
		internal void RestoreSortOrder(GrapeCity.Spreadsheet.Reference range, int[] indices)
		{
			GrapeCity.Spreadsheet.Worksheet sheet = GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(this.BoundTable);
			int count = indices == null ? 0 : indices.Length;
			if (sheet == null || count == 0)
				return;
			int width = range.ColumnCount;
			var saved = new GrapeCity.Spreadsheet.Worksheet(sheet.Workbook, "~unsort") { RowCount = count, ColumnCount = width };
			// The conditional formats, validations and merges stay over their ranges.
			var parts = GrapeCity.Spreadsheet.ManipulationOptions.All & ~(GrapeCity.Spreadsheet.ManipulationOptions.ConditionalFormats | GrapeCity.Spreadsheet.ManipulationOptions.DataValidations | GrapeCity.Spreadsheet.ManipulationOptions.MergedCells);
			for (int i = 0; i < count; i++)
				sheet.Copy(range.Row + i, range.Column, indices[i] - range.Row, 0, 1, width, parts, saved);
			saved.Copy(0, 0, range.Row, range.Column, count, width, parts, sheet);
		}
	}
}
