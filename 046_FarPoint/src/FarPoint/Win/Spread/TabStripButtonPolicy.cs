/*
 * Button display policy; Always is 0 and the default, followed by Never and AsNeeded.
 */
namespace FarPoint.Win.Spread
{
	public enum TabStripButtonPolicy
	{
        Always,
        Never,
        AsNeeded

    }
}
