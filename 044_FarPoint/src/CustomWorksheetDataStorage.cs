/// <summary>
/// Data storage bound to a grid worksheet adapter, which is kept for later use.
/// </summary>
internal sealed class CustomWorksheetDataStorage : GrapeCity.Spreadsheet.Win.SpreadWorksheetDataStorage
{
	private SpreadWorksheetAdapter _worksheet;

	/// <summary>
	/// Creates a data storage.
	/// </summary>
	/// <param name="worksheet">The worksheet providing data.</param>
	public CustomWorksheetDataStorage(SpreadWorksheetAdapter worksheet) : base((GrapeCity.Spreadsheet.Win.SpreadWorksheet)worksheet)
	{
		this._worksheet = worksheet;
	}
}
