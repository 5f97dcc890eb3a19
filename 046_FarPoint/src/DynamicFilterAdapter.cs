using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using DynamicFilterType = GrapeCity.Spreadsheet.DynamicFilterType;

/// <summary>
/// The worksheet's filter by a period or by the average, standing for a dynamic item of the grid.
/// </summary>
internal sealed class DynamicFilterAdapter : DynamicFilter, IFilterItemProvider
{
    private DynamicFilterItem filterItem;

    /// <summary>A filter of a kind; its item is made on first use.</summary>
    public DynamicFilterAdapter(DynamicFilterType type)
        : base(type)
    {
    }

    /// <summary>A filter of the kind of a worksheet filter.</summary>
    public DynamicFilterAdapter(DynamicFilter filter)
        : base(filter.Type)
    {
    }

    /// <summary>The filter standing for a grid item.</summary>
    public DynamicFilterAdapter(DynamicFilterItem item, DynamicFilterType type)
        : base(type)
    {
        filterItem = item;
    }

    /// <summary>Gets the grid item the filter stands for (made for a filter built without one).</summary>
    public IFilterItem FilterItem
    {
        get
        {
            if (filterItem == null)
            {
                filterItem = new DynamicFilterItem();
                filterItem.spreadFilter = this;
            }
            return filterItem;
        }
    }

    /// <summary>
    /// The value the last filtering compared with: the average, or the first day (as a number)
    /// of the period.
    /// </summary>
    internal double Value
    {
        get { return GetValue(); }
    }
}
