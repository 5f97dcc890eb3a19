/*
 * Range kinds numbered 0 to 3: Sheet, Column, Row and Cell.
 */
namespace FarPoint.Win.Spread
{
	public enum CellRangeType
	{
		Sheet = 0,
		Column = 1,
		Row = 2,
		Cell = 3
	}
}
