/*
 * Reset scope; None is 0, Current is 1 and All is 2.
 */
namespace FarPoint.Win.Spread
{
	public enum ResetOption
	{
		None,
		Current,
		All
	}
}
