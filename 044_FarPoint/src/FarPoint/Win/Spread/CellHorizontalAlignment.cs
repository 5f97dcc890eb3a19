/*
 * Horizontal cell alignment values, from General (0) through Distributed (5).
 */
namespace FarPoint.Win.Spread
{
	public enum CellHorizontalAlignment
	{
		General = 0,
		Left = 1,
		Center = 2,
		Right = 3,
		Justify = 4,
		Distributed = 5
	}
}
