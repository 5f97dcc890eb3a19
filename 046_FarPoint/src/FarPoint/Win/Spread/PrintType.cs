/*
 * What to print; All is 0, followed by CellRange, CurrentPage and PageRange.
 */
namespace FarPoint.Win.Spread
{
	public enum PrintType
	{
		All,
		CellRange,
		CurrentPage,
		PageRange
	}
}
