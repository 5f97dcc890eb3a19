/*
 * Model change notifications from ItemAdded (0) to EffectChanged (11), covering items, rows,
 * columns and bulk operations.
 */
namespace FarPoint.Win.Spread
{
	public enum ConditionalFormattingModelEventType
	{
		ItemAdded = 0,
		ItemRemoved = 1,
		ItemChanged = 2,
		ColumnsAdded = 3,
		ColumnsRemoved = 4,
		RowsAdded = 5,
		RowsRemoved = 6,
		Cleared = 7,
		Swaped = 8,
		Moved = 9,
		Copied = 10,
		EffectChanged = 11
	}
}
