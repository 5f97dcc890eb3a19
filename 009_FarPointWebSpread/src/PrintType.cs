namespace FarPoint.Web.Spread
{
	/// <summary>
	/// What part of a sheet is printed.
	/// </summary>
	public enum PrintType
	{
		All,
		CellRange,
		CurrentPage,
		PageRange
	}
}
