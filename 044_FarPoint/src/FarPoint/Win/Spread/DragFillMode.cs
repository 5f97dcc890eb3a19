/*
 * Drag-fill modes Copy and Series plus their Control variants, numbered 0 to 3.
 */
namespace FarPoint.Win.Spread
{
	public enum DragFillMode
	{
		Copy = 0,
		Series = 1,
		ControlCopy = 2,
		ControlSeries = 3
	}
}
