/*
 * Same Filter shape as IIntFilter3, plus an added boolean parameter.
 */
using FarPoint.Win.Spread;

internal interface IIntFilter4 : IFilterItem
{
    int[] Filter(int column, int startRow, int endRow, bool option);
}
