using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// A worksheet filter standing for a filter item of the grid that has no worksheet filter kind of
/// its own (the default item of a column's list, user items): a row passes when the item keeps it.
/// </summary>
internal sealed class DefaultFilterCreator : Filter, IFilterItemProvider
{
    private readonly IFilterItem filterItem;
    // The rows the item keeps, worked out once per filtering pass of a column (a pass starts at
    // the first data row).
    private HashSet<int> keptRows;
    private int keptColumn = -1;

    public DefaultFilterCreator(IFilterItem filterItem)
    {
        this.filterItem = filterItem;
    }

    /// <summary>Gets the filter item the filter stands for.</summary>
    public IFilterItem FilterItem
    {
        get { return filterItem; }
    }

    internal override bool IsMatch(Worksheet sheet, int row, int column, AutoFilterColumn columnFilters)
    {
        if (filterItem == null)
            return true;
        int firstRow = columnFilters == null || columnFilters.Owner == null || columnFilters.Owner.Range.Row < 0 ? 0 : columnFilters.Owner.Range.Row + 1;
        if (keptRows == null || keptColumn != column || row <= firstRow)
        {
            int[] rows = filterItem.Filter(column);
            keptRows = rows == null ? null : new HashSet<int>(rows);
            keptColumn = column;
            if (keptRows == null)
                return true;
        }
        // The item gives view rows; the worksheet filters its own (model) rows.
        SheetView view = (sheet as SpreadWorksheet2)?.SheetView;
        return keptRows.Contains(view == null ? row : view.GetViewRowFromModelRow(row));
    }
}
