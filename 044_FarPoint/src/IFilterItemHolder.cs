/*
 * Exposes one read-only IFilterItem through FilterItem.
 */
using FarPoint.Win.Spread;

internal interface IFilterItemHolder
{
    IFilterItem FilterItem { get; }
}
