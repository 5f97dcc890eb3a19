using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// The worksheet's filter by a list of values, standing for a multi-values item of the grid: the
/// item's values (texts and date groups) live here while the item is on a sheet.
/// </summary>
internal sealed class ListValuesFilter : MultiValuesFilter, IFilterItemProvider
{
    private MultiValuesFilterItem filterItem;

    /// <summary>An empty list; its item is made on first use.</summary>
    public ListValuesFilter()
    {
    }

    /// <summary>A list standing for a grid item (the item adds its values).</summary>
    public ListValuesFilter(MultiValuesFilterItem filterItem)
    {
        this.filterItem = filterItem;
    }

    /// <summary>A list with the values, dates and blank option of a worksheet filter.</summary>
    public ListValuesFilter(MultiValuesFilter filter)
    {
        if (filter == null)
            return;
        FilterByBlank = filter.FilterByBlank;
        for (int i = 0; i < filter.TextItemCount; i++)
            Add(filter.GetTextItem(i));
        for (int i = 0; i < filter.DateGroupItemCount; i++)
            Add(filter.GetDateGroupItem(i));
    }

    /// <summary>Gets the grid item the filter stands for (made for a list built without one).</summary>
    public IFilterItem FilterItem
    {
        get
        {
            if (filterItem == null)
            {
                filterItem = new MultiValuesFilterItem();
                filterItem.spreadFilter = this;
            }
            return filterItem;
        }
    }

    /// <summary>The texts of the list.</summary>
    internal string[] textFilterItems
    {
        get
        {
            string[] texts = new string[TextItemCount];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = GetTextItem(i);
            return texts;
        }
    }

    /// <summary>The date groups of the list.</summary>
    internal DateGroupItem[] dateFilterItems
    {
        get
        {
            DateGroupItem[] dates = new DateGroupItem[DateGroupItemCount];
            for (int i = 0; i < dates.Length; i++)
                dates[i] = GetDateGroupItem(i);
            return dates;
        }
    }

    internal int textItemsLength
    {
        get { return TextItemCount; }
    }

    internal int dateItemsLength
    {
        get { return DateGroupItemCount; }
    }

    /// <summary>True when the list has the value (a text, or a date group of the same grouping and date).</summary>
    internal bool ContainsValue(FilterItemValue item)
    {
        foreach (FilterItemValue value in GetValues())
            if (value.Equals(item))
                return true;
        return false;
    }

    /// <summary>Adds a value to the list.</summary>
    internal void AddValue(FilterItemValue item)
    {
        if (item == null)
            return;
        if (item.valueType == FilterItemValue.ValueType.String)
            Add(item.stringValue);
        else
            Add(item.ToDateGroupItem());
    }

    /// <summary>The values of the list as grid values: the texts, then the date groups.</summary>
    internal List<FilterItemValue> GetValues()
    {
        var values = new List<FilterItemValue>(TextItemCount + DateGroupItemCount);
        for (int i = 0; i < TextItemCount; i++)
            values.Add(new FilterItemValue(GetTextItem(i)));
        for (int i = 0; i < DateGroupItemCount; i++)
        {
            DateGroupItem date = GetDateGroupItem(i);
            values.Add(new FilterItemValue(new DateTime(date.Year, Math.Max(1, date.Month), Math.Max(1, date.Day), date.Hour, date.Minute, date.Second), FilterHelpers.ToDateTimeGroupingType(date.Grouping)));
        }
        return values;
    }
}
