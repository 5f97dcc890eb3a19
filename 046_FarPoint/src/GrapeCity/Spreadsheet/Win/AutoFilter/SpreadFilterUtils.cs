using System;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    /// <summary>
    /// Helpers of the grid's auto filter: columns made apart from a filter before they are taken
    /// into one, and criteria the worksheet has no constructor for.
    /// </summary>
    internal static class SpreadFilterUtils
    {
        /// <summary>A column of no auto filter, with no index (-1), filters or data.</summary>
        internal static AutoFilterColumn GetAutoFilterColumnEmpty()
        {
            return new AutoFilterColumn(null, -1);
        }

        /// <summary>
        /// Gives a column another index: the reference then points at a column like it (same
        /// owner, filters, active filter and data) at that index.
        /// </summary>
        internal static void SetColumnIndex(ref AutoFilterColumn column, int columnIndex)
        {
            if (column == null || column.ColumnIndex == columnIndex)
                return;
            AutoFilterColumn moved = new AutoFilterColumn(column.Owner, columnIndex);
            for (int i = 0; i < column.FilterCount; i++)
                moved.Add(column[i], false);
            moved.ActiveFilter = column.ActiveFilter;
            moved.ExtendData = column.ExtendData;
            column = moved;
        }

        /// <summary>Keeps data of the grid with a column.</summary>
        internal static void SetObjectExtendata(ref AutoFilterColumn column, object data)
        {
            if (column != null)
                column.ExtendData = data;
        }

        /// <summary>
        /// A criterion comparing with a logical value; it is kept as the text TRUE or FALSE, which
        /// the comparison of texts matches whatever the case.
        /// </summary>
        internal static CustomFilterCriteria CreateBoolTypeFilterCriteria(CustomFilterOperator op, bool value)
        {
            return new CustomFilterCriteria(op, value ? "TRUE" : "FALSE");
        }
    }
}
