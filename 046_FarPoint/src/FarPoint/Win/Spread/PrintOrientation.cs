/*
 * Page orientation; Auto is 0, Portrait is 1 and Landscape is 2.
 */
namespace FarPoint.Win.Spread
{
	public enum PrintOrientation
	{
		Auto,
		Portrait,
		Landscape
	}
}
