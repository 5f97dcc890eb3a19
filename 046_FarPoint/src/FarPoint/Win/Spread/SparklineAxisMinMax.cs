/*
 * Scope of the axis bounds; Individual is 0, Group is 1 and Custom is 2.
 */
namespace FarPoint.Win.Spread
{
    public enum SparklineAxisMinMax
    {
        Individual,
        Group,
        Custom,
    }
}
