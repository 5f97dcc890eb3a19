/*
 * Comparison operators from IsTrue (0) to IsEmpty (10). Between and NotBetween take values 2 and
 * 3.
 */
namespace FarPoint.Win.Spread
{
	public enum ComparisonOperator
	{
		IsTrue = 0,
		IsFalse = 1,
		Between = 2,
		NotBetween = 3,
		EqualTo = 4,
		NotEqualTo = 5,
		GreaterThan = 6,
		LessThan = 7,
		GreaterThanOrEqualTo = 8,
		LessThanOrEqualTo = 9,
		IsEmpty = 10
	}
}
