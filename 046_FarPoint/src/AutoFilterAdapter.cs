using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using Filter = GrapeCity.Spreadsheet.Filter;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using Table = GrapeCity.Spreadsheet.Table;

/// <summary>
/// The auto filter of a sheet or a table of the grid: the worksheet filter joined to the grid's
/// row filter (its texts, column definitions, unfiltered and frozen rows) and to the filter items
/// its filters stand for.
/// </summary>
/// <remarks>
/// A column "has a filter" (counts among GetFilterColumnCount) when it holds a filter list and its
/// data (FilterBehaviorData) does not say otherwise; column indexes are relative to Range.Column.
/// </remarks>
internal sealed class AutoFilterAdapter : SpreadAutoFilterBase
{
    // Shared empty result for sheet filters under a style row filter (which hides no rows).
    private static readonly IndexBitmap EmptyResult = new IndexBitmap();

    public AutoFilterAdapter(Worksheet owner, RangeReference range, IndexBitmap resultStorage)
        : base(owner, range, resultStorage)
    {
    }

    public AutoFilterAdapter(Table owner, RangeReference range, IndexBitmap resultStorage)
        : base(owner, range, resultStorage)
    {
    }

    #region Owner

    /// <summary>The grid's worksheet the filter is on.</summary>
    internal SpreadWorksheet2 OwnerWorksheet
    {
        get { return Worksheet as SpreadWorksheet2; }
    }

    /// <summary>The grid's worksheet the filter is on (its sheet view is the filter's view).</summary>
    internal SpreadWorksheet2 Domain
    {
        get { return OwnerWorksheet; }
    }

    /// <summary>
    /// The row filter working with this filter: a table's own, or the row filter of the sheet's
    /// view (null when that is no default row filter).
    /// </summary>
    internal DefaultRowFilter GetRowFilter()
    {
        TableHandle table = ScContainer as TableHandle;
        if (table != null && table.TableView != null)
            return table.TableView.TableRowFilterInternal as DefaultRowFilter;
        SpreadWorksheet2 sheet = OwnerWorksheet;
        if (sheet == null || sheet.SheetView == null)
            return null;
        return sheet.SheetView.RowFilter as DefaultRowFilter;
    }

    /// <summary>The row filter working with this filter (see GetRowFilter).</summary>
    internal IRowFilter GetExtendData()
    {
        return GetRowFilter();
    }

    #endregion

    #region Texts

    /// <summary>The text of the list entry that shows every row.</summary>
    internal string AllText
    {
        get
        {
            DefaultRowFilter rowFilter = GetRowFilter();
            return rowFilter == null ? "All" : rowFilter.AllString;
        }
    }

    /// <summary>The text of the list entry that shows the blank rows.</summary>
    internal string BlanksText
    {
        get
        {
            DefaultRowFilter rowFilter = GetRowFilter();
            return rowFilter == null ? "Blanks" : rowFilter.BlanksString;
        }
    }

    /// <summary>The text of the list entry that shows the rows that are not blank.</summary>
    internal string NonBlanksText
    {
        get
        {
            DefaultRowFilter rowFilter = GetRowFilter();
            return rowFilter == null ? "NonBlanks" : rowFilter.NonBlanksString;
        }
    }

    /// <summary>
    /// The entry put first in the list of a filtered column: choosing it shows the rows the
    /// column hides (the "all" text).
    /// </summary>
    internal string UnfilteredRangeMissingValue
    {
        get { return AllText; }
    }

    #endregion

    #region Columns having a filter

    /// <summary>True when a column's data does not say it has no filter.</summary>
    private static bool HasFilter(AutoFilterColumn column)
    {
        FilterBehaviorData data = AutoFilterExtensions.GetObjectExtendData(column) as FilterBehaviorData;
        return data == null || data.HasFilter;
    }

    /// <summary>The number of columns having a filter.</summary>
    internal int GetFilterColumnCount()
    {
        int count = 0;
        for (int j = 0, length = GetDirectFilterColumnsLength(); j < length; j++)
            if (HasFilter(GetDirectAutoFilterByIndex(j)))
                count++;
        return count;
    }

    /// <summary>
    /// The index-th column having a filter; past the last one, a column of no filter (index -1).
    /// </summary>
    internal AutoFilterColumn GetAutoFilterColumn(int index)
    {
        int k = -1;
        for (int j = 0, length = GetDirectFilterColumnsLength(); j < length; j++)
        {
            AutoFilterColumn column = GetDirectAutoFilterByIndex(j);
            if (HasFilter(column) && ++k == index)
                return column;
        }
        return SpreadFilterUtils.GetAutoFilterColumnEmpty();
    }

    /// <summary>The index-th column having a filter (see GetAutoFilterColumn).</summary>
    internal AutoFilterColumn GetColumnByIndex(int index)
    {
        return GetAutoFilterColumn(index);
    }

    /// <summary>The column index (relative to the range) of the index-th column having a filter.</summary>
    internal int GetColumnIndexByIndex(int index)
    {
        return GetAutoFilterColumn(index).ColumnIndex;
    }

    /// <summary>Keeps the grid's data with the index-th column having a filter.</summary>
    internal void SetExtendDataByIndex(int index, object data)
    {
        AutoFilterColumn column = GetAutoFilterColumn(index);
        if (column.ColumnIndex >= 0)
            SetObjectExtendData(column.ColumnIndex, data);
    }

    /// <summary>The number of the row filter's column definitions (the columns having a filter).</summary>
    internal int GetColumnDefinitionsCount()
    {
        return GetFilterColumnCount();
    }

    /// <summary>
    /// The row filter's column definition of the index-th column having a filter (sheet column:
    /// range-relative index plus Range.Column for whole-column filters); null past the last.
    /// </summary>
    internal FilterColumnDefinition GetColumnDefinitionAtIndex(int index)
    {
        AutoFilterColumn column = GetAutoFilterColumn(index);
        if (column.ColumnIndex == -1)
            return null;
        FilterBehaviorData data = AutoFilterExtensions.GetObjectExtendData(column) as FilterBehaviorData;
        int sheetColumn = Range.Row == -1 ? column.ColumnIndex + Range.Column : column.ColumnIndex;
        return new FilterColumnDefinition(sheetColumn, data == null ? FilterListBehavior.Default : data.ListBehavior, GetRowFilter());
    }

    #endregion

    #region Filters

    /// <summary>
    /// The filter a text chosen in a column's list stands for (columnIndex is a sheet column):
    /// the blanks and non-blanks texts set the column's default item to them, a text naming an
    /// item of the list gives that item's filter, and any other text filters the default item by
    /// it when the column's list behaviour has the default filter. Null when the column has no
    /// filter list or nothing matches.
    /// </summary>
    internal Filter CreateFilter(int columnIndex, string text)
    {
        int position = BinarySeachAutoFilterColumnInternal(columnIndex - Range.Column);
        if (position < 0 || text == null)
            return null;
        AutoFilterColumn column = GetDirectAutoFilterByIndex(position);
        if (column.FilterCount == 0)
            return null;
        FilterBehaviorData data = AutoFilterExtensions.GetObjectExtendData(column) as FilterBehaviorData;
        if (data != null && !data.HasFilter)
            return null;
        FilterListBehavior behavior = data == null ? FilterListBehavior.Default : data.ListBehavior;

        // With default, blank or non-blank behaviour the first filter stands for the column's
        // default item, used for those choices; the named items follow it.
        DefaultFilterItem defaultItem = null;
        int first = 0;
        if ((behavior & (FilterListBehavior.DefaultFilter | FilterListBehavior.Blank | FilterListBehavior.NonBlank)) != 0)
        {
            IFilterItemProvider provider = AutoFilterExtensions.GetFilterByIndex(column, 0) as IFilterItemProvider;
            defaultItem = provider == null ? null : provider.FilterItem as DefaultFilterItem;
            first = 1;
        }

        IFilterItem found = null;
        for (int i = first; i < column.FilterCount; i++)
        {
            IFilterItemProvider provider = column[i] as IFilterItemProvider;
            // A later item of the same name wins over an earlier one.
            if (provider != null && provider.FilterItem != null && text.Equals(provider.FilterItem.DisplayName))
                found = provider.FilterItem;
        }

        if (defaultItem != null && text.Equals(BlanksText))
        {
            defaultItem.ShowBlanks = true;
            defaultItem.ShowNonBlanks = false;
            defaultItem.FilterByString = null;
            return FindFilterForItem(column, defaultItem);
        }
        if (defaultItem != null && text.Equals(NonBlanksText))
        {
            defaultItem.ShowNonBlanks = true;
            defaultItem.ShowBlanks = false;
            defaultItem.FilterByString = null;
            return FindFilterForItem(column, defaultItem);
        }
        if (found != null)
            return FindFilterForItem(column, found);
        if (defaultItem != null && (behavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter)
        {
            defaultItem.FilterByString = text;
            defaultItem.ShowBlanks = false;
            defaultItem.ShowNonBlanks = false;
            return FindFilterForItem(column, defaultItem);
        }
        return null;
    }

    /// <summary>The filter of a column's list standing for an item, or null.</summary>
    private static Filter FindFilterForItem(AutoFilterColumn column, IFilterItem item)
    {
        for (int i = 0; i < column.FilterCount; i++)
        {
            IFilterItemProvider provider = column[i] as IFilterItemProvider;
            if (provider != null && ReferenceEquals(provider.FilterItem, item))
                return column[i];
        }
        return null;
    }

    /// <summary>The active colour filter of a column, or null when its active filter is of another kind.</summary>
    internal ColorFilter GetColumnFilterColorValue(int columnIndex)
    {
        return GetActiveFilterFromColumnIndex(columnIndex) as ColorFilter;
    }

    /// <summary>
    /// True when a cell is a header cell of a sheet range's filter (the range has a header row
    /// and the cell is on it, within the range's columns).
    /// </summary>
    internal bool IsSheetRangeHeaderRowFilter(int row, int column)
    {
        if (Table != null)
            return false;
        Reference range = Range;
        return range.Row != -1 && row == range.Row && column >= range.Column && column <= range.Column2;
    }

    #endregion

    #region Rows

    /// <summary>
    /// The rows of a column a filter keeps: what the filter item it stands for keeps (every data
    /// row when the item does not filter), else the worksheet's test.
    /// </summary>
    internal override int[] EvaluateColumn(int columnIndex, Filter filter)
    {
        IFilterItemProvider provider = filter as IFilterItemProvider;
        if (provider == null || provider.FilterItem == null)
            return base.EvaluateColumn(columnIndex, filter);
        int[] rows = provider.FilterItem.Filter(Range.Column + columnIndex);
        if (rows == null)
        {
            int firstRow, lastRow;
            GetDataRows(out firstRow, out lastRow);
            rows = new int[Math.Max(0, lastRow - firstRow + 1)];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = firstRow + i;
            return rows;
        }
        rows = (int[])rows.Clone();
        // The item gives view rows; the filter keeps model rows.
        SheetView view = OwnerWorksheet?.SheetView;
        for (int i = 0; view != null && i < rows.Length; i++)
            rows[i] = view.GetModelRowFromViewRow(rows[i]);
        Array.Sort(rows);
        return rows;
    }

    /// <summary>A sheet's filter under a style row filter hides no rows.</summary>
    internal override IndexBitmap GetResultStorage()
    {
        DefaultRowFilter rowFilter = GetRowFilter();
        if (Table == null && rowFilter is StyleRowFilter)
            return EmptyResult;
        return base.GetResultStorage();
    }

    /// <summary>
    /// The rows that stay listed for a column (columnIndex a sheet column, -1 for all): the rows
    /// the other columns keep, with the rows the row filter leaves unfiltered and (unless frozen
    /// rows are filtered) the frozen leading and trailing rows, sorted. Null when no filter is to
    /// report; an empty array when keepEmpty is set and the column is filtered, or for all
    /// columns while some column is.
    /// </summary>
    internal int[] GetRows(int columnIndex, bool keepEmpty)
    {
        bool hasAnyFilter = false;
        int index = -1;
        if (columnIndex != -1)
        {
            for (int i = 0, length = GetDirectFilterColumnsLength(); i < length; i++)
            {
                AutoFilterColumn column = GetDirectAutoFilterByIndex(i);
                if (HasFilter(column))
                {
                    index++;
                    if (column.ColumnIndex == columnIndex - Range.Column)
                        break;
                }
            }
        }
        else
        {
            hasAnyFilter = IsAnyFilterApplied(-1);
        }

        List<int> rows = new List<int>();
        int[] filteredInRows = GetIntersectedFilteredInRows(columnIndex == -1 ? -1 : columnIndex - Range.Column, false);
        if (filteredInRows != null)
            rows.AddRange(filteredInRows);
        bool isAnyFilterApplied = IsAnyFilterApplied(columnIndex == -1 ? -1 : columnIndex - Range.Column);

        if (!hasAnyFilter && (index != -1 || !isAnyFilterApplied) && rows.Count == 0)
            return EmptyOrNull(columnIndex, keepEmpty, isAnyFilterApplied, hasAnyFilter);

        SpreadWorksheet2 sheet = OwnerWorksheet;
        SheetView view = sheet == null ? null : sheet.SheetView;
        DefaultRowFilter rowFilter = GetRowFilter();
        if (view != null)
        {
            int rowTop = Range.Row;
            int rowBottom = Range.Row2;
            // Whole columns cover the sheet's rows; otherwise the bottom is made exclusive.
            if (rowTop < 0 || rowBottom < 0)
            {
                rowTop = 0;
                rowBottom = view.RowCount;
            }
            else
            {
                rowBottom++;
            }
            bool filterFrozenRows = rowFilter != null && rowFilter.FilterFrozenRows;
            bool styleFilter = rowFilter is StyleRowFilter;
            int[] unfilteredRows = rowFilter == null ? null : rowFilter.UnfilteredRows;
            if (unfilteredRows != null)
                foreach (int row in unfilteredRows)
                    InsertSorted(rows, row);
            if (!filterFrozenRows && !styleFilter && rowBottom > 0)
            {
                for (int row = rowTop; row < view.FrozenRowCount; row++)
                    InsertSorted(rows, row);
                for (int row = view.RowCount - view.FrozenTrailingRowCount; row < rowBottom; row++)
                    InsertSorted(rows, row);
            }
        }

        if (rows.Count == 0)
            return EmptyOrNull(columnIndex, keepEmpty, isAnyFilterApplied, hasAnyFilter);
        return rows.ToArray();
    }

    private static int[] EmptyOrNull(int columnIndex, bool keepEmpty, bool isAnyFilterApplied, bool hasAnyFilter)
    {
        if (keepEmpty && isAnyFilterApplied)
            return new int[0];
        if (columnIndex == -1 && hasAnyFilter)
            return new int[0];
        return null;
    }

    private static void InsertSorted(List<int> rows, int row)
    {
        int n = rows.BinarySearch(row);
        if (n < 0)
            rows.Insert(~n, row);
    }

    #endregion

    #region Copy

    /// <summary>
    /// After the copy, a table's columns with no data get a custom list behaviour, and every
    /// filter item is pointed at the sheet view of the copy's worksheet.
    /// </summary>
    internal override void CopyToInternal(GrapeCity.Spreadsheet.AutoFilter autoFilter)
    {
        base.CopyToInternal(autoFilter);
        AutoFilterAdapter dest = autoFilter as AutoFilterAdapter;
        if (dest == null)
            return;
        SpreadWorksheet2 sheet = dest.OwnerWorksheet;
        for (int i = 0, count = dest.GetFilterColumnCount(); i < count; i++)
        {
            AutoFilterColumn column = dest.GetAutoFilterColumn(i);
            if (AutoFilterExtensions.GetObjectExtendData(column) == null && dest.Table != null)
                dest.SetExtendDataByIndex(i, new FilterBehaviorData(FilterListBehavior.Custom));
            for (int j = 0; j < column.FilterCount; j++)
            {
                IFilterItemProvider provider = column[j] as IFilterItemProvider;
                if (provider != null && provider.FilterItem != null && sheet != null)
                    provider.FilterItem.SheetView = sheet.SheetView;
            }
        }
    }

    #endregion
}
