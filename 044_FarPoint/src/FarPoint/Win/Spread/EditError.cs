/*
 * Edit failure reasons numbered 1 to 9. No member has zero, which is the default value.
 */
namespace FarPoint.Win.Spread
{
	public enum EditError
	{
		CellIsLocked = 1,
		ColumnRestricted = 2,
		RowRestricted = 3,
		ColumnAndRowRestricted = 4,
		InvalidCellData = 5,
		TypedInCheckbox = 6,
		InvalidCellFormula = 7,
		InvalidHyperlink = 8,
		InvalidCellValue = 9
	}
}
