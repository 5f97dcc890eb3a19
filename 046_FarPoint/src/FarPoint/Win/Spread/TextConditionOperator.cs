/*
 * Text match operators; Contains is 0 and the default, and EndsWith is 3.
 */
namespace FarPoint.Win.Spread
{
    public enum TextConditionOperator
    {
        Contains,
        NotContains,
        BeginsWith,
        EndsWith,
    }
}
