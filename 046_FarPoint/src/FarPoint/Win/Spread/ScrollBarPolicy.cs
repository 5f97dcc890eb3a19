/*
 * Scroll bar visibility; AsNeeded is 0 and the default, followed by Always and Never.
 */
namespace FarPoint.Win.Spread
{
	public enum ScrollBarPolicy
	{
        AsNeeded,
        Always,
        Never
	}
}
