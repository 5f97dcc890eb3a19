using System;
using FarPoint.Win.Spread;

/// <summary>
/// The extend data a worksheet auto-filter column keeps for the grid: the behavior of its filter
/// list, and whether the column has a filter (a column whose data says it has none is left out of
/// the row filter's column definitions).
/// </summary>
[Serializable]
internal class FilterBehaviorData
{
    private FilterListBehavior listBehavior;
    private bool hasFilter;

    public FilterBehaviorData(FilterListBehavior listBehavior)
    {
        this.listBehavior = listBehavior;
        this.hasFilter = true;
    }

    /// <summary>
    /// Gets or sets the behavior of the filter list of the column; setting it marks the column as
    /// having a filter again.
    /// </summary>
    public FilterListBehavior ListBehavior
    {
        get { return listBehavior; }
        set
        {
            listBehavior = value;
            hasFilter = true;
        }
    }

    /// <summary>
    /// Gets or sets whether the column has a filter.
    /// </summary>
    internal bool HasFilter
    {
        get { return hasFilter; }
        set { hasFilter = value; }
    }
}
