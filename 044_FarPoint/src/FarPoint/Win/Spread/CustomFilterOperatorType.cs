/*
 * Filter comparison operators numbered 0 to 5, from Equal to NotEqual.
 */
namespace FarPoint.Win.Spread
{
	public enum CustomFilterOperatorType
	{
		Equal = 0,
		GreaterThan = 1,
		GreaterThanOrEqual = 2,
		LessThan = 3,
		LessThanOrEqual = 4,
		NotEqual = 5
	}
}
