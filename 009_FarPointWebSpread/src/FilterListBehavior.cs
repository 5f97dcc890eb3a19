namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Which items a column's filter list offers and how they are sorted; the values combine.
	/// </summary>
	[System.Flags]
	public enum FilterListBehavior
	{
		SortAlphabetically = 0,
		DefaultFilter = 1,
		Blank = 2,
		NonBlank = 4,
		SortByMostOccurrences = 8,
		SortByLeastOccurrences = 16,
		SortNoSort = 32
	}
}
