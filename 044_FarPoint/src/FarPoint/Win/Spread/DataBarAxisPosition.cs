/*
 * Data bar axis placement: Automatic (the default), Middle, or None.
 */
namespace FarPoint.Win.Spread
{
	public enum DataBarAxisPosition
	{
		Automatic = 0,
		Middle = 1,
		None = 2
	}
}
