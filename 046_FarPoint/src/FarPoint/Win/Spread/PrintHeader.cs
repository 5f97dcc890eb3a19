/*
 * Header printing choice; Inherit is 0, so it is the default.
 */
namespace FarPoint.Win.Spread
{
	public enum PrintHeader
	{
        Inherit,
        Show,
        Hide
	}
}
