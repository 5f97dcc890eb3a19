/*
 * Filter item that returns an index array for a column, a start and count, and a sort direction.
 */
using FarPoint.Win.Spread;

internal interface ISortedIndexFilter : IFilterItem
{
    int[] Filter(int column, int start, int count, bool ascending);
}
