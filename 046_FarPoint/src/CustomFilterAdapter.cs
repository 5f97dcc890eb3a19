using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// The worksheet's filter by one or two comparisons, standing for a custom item of the grid.
/// </summary>
internal sealed class CustomFilterAdapter : CustomFilter, IFilterItemProvider
{
    private CustomFilterItem filterItem;

    /// <summary>A filter by one comparison; its item is made on first use.</summary>
    public CustomFilterAdapter(CustomFilterCriteria criteria1)
        : base(criteria1)
    {
    }

    /// <summary>A filter with the comparisons of a worksheet filter.</summary>
    public CustomFilterAdapter(CustomFilter filter)
        : base(filter.Criteria1, filter.Criteria2, filter.And)
    {
    }

    /// <summary>The filter standing for a grid item.</summary>
    public CustomFilterAdapter(CustomFilterItem item, CustomFilterCriteria criteria1, CustomFilterCriteria criteria2, bool and)
        : base(criteria1, criteria2, and)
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
                filterItem = new CustomFilterItem();
                filterItem.spreadFilter = this;
            }
            return filterItem;
        }
    }
}
