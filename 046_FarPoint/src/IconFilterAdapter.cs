using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// The worksheet's filter by conditional-format icon, standing for an icon item of the grid.
/// </summary>
internal sealed class IconFilterAdapter : IconFilter, IFilterItemProvider
{
    private IconFilterItem filterItem;

    /// <summary>A filter by an icon; its item is made on first use.</summary>
    public IconFilterAdapter(CfIcon icon)
        : base(icon)
    {
    }

    /// <summary>A filter by the icon of a worksheet filter.</summary>
    public IconFilterAdapter(IconFilter filter)
        : base(filter.Icon)
    {
    }

    /// <summary>The filter standing for a grid item.</summary>
    public IconFilterAdapter(IconFilterItem item, CfIcon icon)
        : base(icon)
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
                filterItem = new IconFilterItem();
                filterItem.spreadFilter = this;
            }
            return filterItem;
        }
    }
}
