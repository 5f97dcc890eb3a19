/*
 * Comparison operators; EqualTo is 0 and the default, and LessThanOrEqualTo is 5.
 */
namespace FarPoint.Win.Spread
{
    public enum UnaryComparisonOperator
    {
        EqualTo,
        NotEqualTo,
        GreaterThan,
        LessThan,
        GreaterThanOrEqualTo,
        LessThanOrEqualTo
    }
}
