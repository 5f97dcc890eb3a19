/*
 * Page ordering; Auto is 0, DownThenOver is 1 and OverThenDown is 2.
 */
namespace FarPoint.Win.Spread
{
	public enum PrintPageOrder
	{
		Auto,
        DownThenOver,
		OverThenDown
	}
}
