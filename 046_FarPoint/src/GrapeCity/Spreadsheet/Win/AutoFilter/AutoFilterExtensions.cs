using System;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    /// <summary>Reading the filters and the grid's data of an auto filter column.</summary>
    internal static class AutoFilterExtensions
    {
        /// <summary>The filters of a column's list, in order.</summary>
        internal static Filter[] GetFilters(AutoFilterColumn column)
        {
            if (column == null)
                return new Filter[0];
            Filter[] filters = new Filter[column.FilterCount];
            for (int i = 0; i < filters.Length; i++)
                filters[i] = column[i];
            return filters;
        }

        /// <summary>The filter at an index of a column's list, or null when there is none.</summary>
        internal static Filter GetFilterByIndex(AutoFilterColumn column, int index)
        {
            if (column == null || index < 0 || index >= column.FilterCount)
                return null;
            return column[index];
        }

        /// <summary>The data the grid keeps with a column, or null.</summary>
        internal static object GetObjectExtendData(AutoFilterColumn column)
        {
            return column == null ? null : column.ExtendData;
        }

        /// <summary>True when a column holds no filter (none listed, none active).</summary>
        internal static bool IsEmpty(AutoFilterColumn column)
        {
            return column == null || (column.FilterCount == 0 && column.ActiveFilter == null);
        }
    }
}
