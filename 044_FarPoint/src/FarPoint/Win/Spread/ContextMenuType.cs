/*
 * Context menu regions from General (0) to Chart (12), with None placed last at 13.
 */
namespace FarPoint.Win.Spread
{
	public enum ContextMenuType
	{
		General = 0,
		TabStrip = 1,
		Shape = 2,
		ShapeNode = 3,
		ShapeDrag = 4,
		CellEditing = 5,
		Corner = 6,
		Viewport = 7,
		ColumnHeader = 8,
		RowHeader = 9,
		ColumnFooter = 10,
		FilterBar = 11,
		Chart = 12,
		None = 13
	}
}
