/*
 * Sort indicator states, numbered from 0 (None) to 6 (DescendingDisabled) in declared order.
 */
namespace FarPoint.Win.Spread
{
    public enum SortState
    {
        None,
        Unsorted,
        Ascending,
        Descending,
        UnsortedDisabled,
        AscendingDisabled,
        DescendingDisabled
    }
}
