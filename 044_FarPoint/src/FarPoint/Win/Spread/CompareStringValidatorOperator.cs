/*
 * String validator operators: equality, inequality, and contains, starts-with or ends-with tests.
 */
namespace FarPoint.Win.Spread
{
	public enum CompareStringValidatorOperator
	{
		Equals = 0,
		NotEquals = 1,
		Contains = 2,
		StartsWith = 3,
		EndsWith = 4
	}
}
