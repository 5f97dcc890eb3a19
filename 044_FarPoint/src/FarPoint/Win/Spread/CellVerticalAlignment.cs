/*
 * General, Center, Justify and Distributed carry the same numbers here as in
 * CellHorizontalAlignment.
 */
namespace FarPoint.Win.Spread
{
	public enum CellVerticalAlignment
	{
		General = 0,
		Top = 1,
		Center = 2,
		Bottom = 3,
		Justify = 4,
		Distributed = 5
	}
}
