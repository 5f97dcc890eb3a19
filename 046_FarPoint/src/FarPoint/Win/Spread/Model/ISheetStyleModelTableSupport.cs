/*
 * Splits composite lookup into a lower part (parent, sheet, alternating) and an upper part
 * (column, row, cell).
 */
namespace FarPoint.Win.Spread.Model
{
	internal interface ISheetStyleModelTableSupport
	{
		StyleInfo GetLowerCompositeStyleInfo(int row, int column, int altRowIndex, StyleInfo destInfo);
		StyleInfo GetHigherCompositeStyleInfo(int row, int column, int altRowIndex, StyleInfo destInfo);
	}
}
