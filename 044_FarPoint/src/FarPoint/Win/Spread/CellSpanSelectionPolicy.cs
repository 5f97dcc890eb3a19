/*
 * Span handling policies for selection, from Default (0) to IgnoreSpan (3).
 */
namespace FarPoint.Win.Spread
{
	public enum CellSpanSelectionPolicy
	{
		Default = 0,
		Contained = 1,
		Intersected = 2,
		IgnoreSpan = 3
	}
}
