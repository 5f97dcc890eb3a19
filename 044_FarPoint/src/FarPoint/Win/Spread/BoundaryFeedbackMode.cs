/*
 * Boundary feedback choice between Standard, the zero default, and Split.
 */
namespace FarPoint.Win.Spread
{
	public enum BoundaryFeedbackMode
	{
		Standard = 0,
		Split = 1
	}
}
