/*
 * Filter item that returns an int array for a column over a start-to-end row range.
 */
using FarPoint.Win.Spread;

internal interface IIntFilter3 : IFilterItem
{
    int[] Filter(int column, int startRow, int endRow);
}
