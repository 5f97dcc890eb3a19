using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// The worksheet's filter by the top or bottom N (or N percent) values, standing for a top-10
/// item of the grid.
/// </summary>
internal sealed class SheetTop10Filter : Top10Filter, IFilterItemProvider
{
    private Top10FilterItem filterItem;
    private readonly double baseValue;

    /// <summary>A filter of the top (or bottom) values; its item is made on first use.</summary>
    public SheetTop10Filter(bool top, int rank, bool percent)
        : base(top, rank, percent)
    {
    }

    /// <summary>A filter with the settings of a worksheet filter.</summary>
    public SheetTop10Filter(Top10Filter filter)
        : base(filter.TopOrder, filter.Value, filter.FilterByPercent)
    {
    }

    /// <summary>
    /// The filter standing for a grid item: descending keeps the top values; baseValue is the
    /// item's threshold as last worked out.
    /// </summary>
    public SheetTop10Filter(Top10FilterItem item, bool isDescending, int rank, bool isPercent, double baseValue)
        : base(isDescending, rank, isPercent)
    {
        filterItem = item;
        this.baseValue = baseValue;
    }

    /// <summary>Gets the grid item the filter stands for (made for a filter built without one).</summary>
    public IFilterItem FilterItem
    {
        get
        {
            if (filterItem == null)
            {
                filterItem = new Top10FilterItem();
                filterItem.spreadFilter = this;
            }
            return filterItem;
        }
    }

    /// <summary>The threshold of the item as it was when the filter was made.</summary>
    internal double BaseValue
    {
        get { return baseValue; }
    }
}
