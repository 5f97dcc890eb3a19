/*
 * Scroll tip direction; Off is 0, Vertical is 1, Horizontal is 2 and Both is 3.
 */
namespace FarPoint.Win.Spread
{
	public enum ScrollTipPolicy
	{
		Off,
        Vertical,
        Horizontal,
        Both
	}
}
