namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Where a search found its text.
	/// </summary>
	[System.Flags]
	public enum SearchFoundFlags
	{
		CellText = 1,
		CellNote = 2,
		CellTag = 4
	}
}
