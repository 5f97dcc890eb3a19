using System;
using FarPoint.Win.Spread;

/// <summary>
/// The extend data a worksheet auto-filter column keeps for the grid: the behavior of its filter list.
/// </summary>
[Serializable]
internal class FilterBehaviorData
{
    private FilterListBehavior listBehavior;

    public FilterBehaviorData(FilterListBehavior listBehavior)
    {
        this.listBehavior = listBehavior;
    }

    /// <summary>
    /// Gets or sets the behavior of the filter list of the column.
    /// </summary>
    public FilterListBehavior ListBehavior
    {
        get { return listBehavior; }
        set { listBehavior = value; }
    }
}
