/*
 * Sorting mode; ViewIndex is 0 and the default, and RangeSorting is 1.
 */
namespace FarPoint.Win.Spread
{
    public enum SortingMode
    {
        ViewIndex,
        RangeSorting,
    }
}
