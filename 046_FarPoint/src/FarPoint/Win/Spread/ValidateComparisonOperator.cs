/*
 * Validation comparisons; Equals is 0 and the default, and LessThanOrEquals is 5.
 */
namespace FarPoint.Win.Spread
{
    public enum ValidateComparisonOperator
    {
        Equals,
        NotEquals,
        GreaterThan,
        GreaterThanOrEquals,
        LessThan,
        LessThanOrEquals
    }
}
