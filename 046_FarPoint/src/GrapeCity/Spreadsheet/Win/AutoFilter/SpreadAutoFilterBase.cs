using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    /// <summary>
    /// The auto filter of a sheet or a table as the grid keeps it. Besides the worksheet's, it has:
    /// <list type="bullet">
    /// <item>the columns that hold a filter list (the "direct" columns), kept in the order of their
    /// index within the range; the column objects themselves are the worksheet filter's;</item>
    /// <item>a range with no header row: Range.Row and Range.Row2 of -1 mean whole columns (the
    /// grid's row filter), which the worksheet filter would clamp to the sheet;</item>
    /// <item>the items of a column's list: adding one does not make it the active filter, clearing a
    /// column drops its active filter but keeps the list;</item>
    /// <item>per column the rows its filter keeps (worked out when asked, or as restored from a saved
    /// grid), and the rows the filter hides.</item>
    /// </list>
    /// Column indexes are relative to Range.Column unless a member says otherwise.
    /// </summary>
    public abstract class SpreadAutoFilterBase : global::GrapeCity.Spreadsheet.AutoFilter
    {
        private readonly List<int> directColumns = new List<int>();
        private readonly Dictionary<int, int[]> restoredInRows = new Dictionary<int, int[]>();
        private IndexBitmap resultStorage;

        protected SpreadAutoFilterBase(Worksheet owner, RangeReference range, IndexBitmap resultStorage)
            : base(owner, null, range)
        {
            KeepRange(range);
            this.resultStorage = resultStorage ?? new IndexBitmap();
        }

        protected SpreadAutoFilterBase(Table owner, RangeReference range, IndexBitmap resultStorage)
            : base((Worksheet)owner.Worksheet, owner, range)
        {
            KeepRange(range);
            this.resultStorage = resultStorage ?? new IndexBitmap();
        }

        /// <summary>
        /// A range with no rows given stays without rows (whole columns); the worksheet filter
        /// would have made it the sheet's rows.
        /// </summary>
        private void KeepRange(RangeReference range)
        {
            if (range.Row < 0 || range.Row2 < 0)
                Range = new Reference(-1, Math.Max(0, range.Column), -1, range.Column2 < 0 ? Worksheet.ColumnCount - 1 : range.Column2);
        }

        /// <summary>The sheet or the table the filter belongs to.</summary>
        internal object ScContainer
        {
            get { return Container; }
        }

        /// <summary>The worksheet the filter is on.</summary>
        internal object Parent
        {
            get { return Worksheet; }
        }

        #region Direct columns

        /// <summary>The number of columns holding a filter list.</summary>
        internal int GetDirectFilterColumnsLength()
        {
            return directColumns.Count;
        }

        /// <summary>The column at a position among the columns holding a filter list.</summary>
        internal AutoFilterColumn GetDirectAutoFilterByIndex(int position)
        {
            return this[directColumns[position]];
        }

        /// <summary>
        /// The position of a column among the columns holding a filter list; when it holds none,
        /// the bitwise complement of the position it would take.
        /// </summary>
        internal int BinarySeachAutoFilterColumnInternal(int columnIndex)
        {
            return directColumns.BinarySearch(columnIndex);
        }

        /// <summary>The position of a column among the columns holding a filter list, or -1.</summary>
        internal int GetIndexByColumnIndex(int columnIndex)
        {
            int position = directColumns.BinarySearch(columnIndex);
            return position < 0 ? -1 : position;
        }

        /// <summary>The smallest column index holding a filter list, or -1 when none does.</summary>
        internal int GetMinColumnIndex()
        {
            return directColumns.Count == 0 ? -1 : directColumns[0];
        }

        /// <summary>The largest column index holding a filter list, or -1 when none does.</summary>
        internal int GetMaxColumnIndex()
        {
            return directColumns.Count == 0 ? -1 : directColumns[directColumns.Count - 1];
        }

        /// <summary>Makes a column one that holds a filter list (nothing when it is one).</summary>
        private AutoFilterColumn EnsureDirect(int columnIndex)
        {
            int position = directColumns.BinarySearch(columnIndex);
            if (position < 0)
                directColumns.Insert(~position, columnIndex);
            return this[columnIndex];
        }

        /// <summary>
        /// Takes a column made apart from the filter (SpreadFilterUtils.GetAutoFilterColumnEmpty)
        /// into the filter at its column index, with its data and filters; the reference then
        /// points at the filter's own column.
        /// </summary>
        internal void AddEmptyAutoFilterColumns(ref AutoFilterColumn column)
        {
            if (column == null || column.ColumnIndex < 0)
                return;
            AutoFilterColumn target = EnsureDirect(column.ColumnIndex);
            if (!ReferenceEquals(target, column))
            {
                CopyColumn(column, target);
                column = target;
            }
        }

        /// <summary>Drops the column at a position among the columns holding a filter list.</summary>
        internal void RemoveEntireFilterColumnAtIndex(int position)
        {
            if (position < 0 || position >= directColumns.Count)
                return;
            int columnIndex = directColumns[position];
            directColumns.RemoveAt(position);
            ResetColumn(this[columnIndex]);
            restoredInRows.Remove(columnIndex);
        }

        /// <summary>
        /// Moves the columns from columnIndex on by count to the right (inserted columns).
        /// </summary>
        internal void InsertAutoFilterColumns(int columnIndex, int count)
        {
            if (count <= 0)
                return;
            for (int i = directColumns.Count - 1; i >= 0; i--)
            {
                int old = directColumns[i];
                if (old < columnIndex)
                    break;
                MoveColumn(old, old + count);
                directColumns[i] = old + count;
            }
        }

        /// <summary>
        /// Removes count columns from columnIndex on (their filters go), moving the later columns
        /// to the left. A negative count is taken as its size.
        /// </summary>
        internal void RemoveColumnsInternal(int columnIndex, int count)
        {
            count = Math.Abs(count);
            if (count == 0)
                return;
            int last = columnIndex + count - 1;
            for (int i = 0; i < directColumns.Count; )
            {
                int old = directColumns[i];
                if (old >= columnIndex && old <= last)
                {
                    directColumns.RemoveAt(i);
                    ResetColumn(this[old]);
                    restoredInRows.Remove(old);
                    continue;
                }
                if (old > last)
                {
                    MoveColumn(old, old - count);
                    directColumns[i] = old - count;
                }
                i++;
            }
        }

        /// <summary>Moves the list, data and active filter of a column to another index.</summary>
        private void MoveColumn(int from, int to)
        {
            AutoFilterColumn source = this[from];
            AutoFilterColumn target = this[to];
            CopyColumn(source, target);
            ResetColumn(source);
            int[] rows;
            if (restoredInRows.TryGetValue(from, out rows))
            {
                restoredInRows.Remove(from);
                restoredInRows[to] = rows;
            }
        }

        private static void CopyColumn(AutoFilterColumn source, AutoFilterColumn target)
        {
            var filters = new List<Filter>();
            for (int i = 0; i < source.FilterCount; i++)
                filters.Add(source[i]);
            SetFilters(target, filters, source.ActiveFilter);
            target.ExtendData = source.ExtendData;
        }

        private static void ResetColumn(AutoFilterColumn column)
        {
            column.Clear();
            column.ExtendData = null;
        }

        /// <summary>Gives a column its list of filters and its active one.</summary>
        private static void SetFilters(AutoFilterColumn column, IList<Filter> filters, Filter active)
        {
            column.Clear();
            foreach (Filter filter in filters)
                column.Add(filter, false);
            column.ActiveFilter = active;
        }

        private static List<Filter> GetFilterList(AutoFilterColumn column)
        {
            var filters = new List<Filter>(column.FilterCount);
            for (int i = 0; i < column.FilterCount; i++)
                filters.Add(column[i]);
            return filters;
        }

        #endregion

        #region Filters of a column

        /// <summary>
        /// Adds a filter to the list of a column (in place of the list when replace is set). The
        /// filter becomes the active one, and the rows are filtered, only when apply is set.
        /// </summary>
        internal new void AddFilter(int column, Filter filter, bool replace, bool apply, bool notify, bool keepHidden)
        {
            AutoFilterColumn target = EnsureDirect(column);
            Filter active = target.ActiveFilter;
            target.Add(filter, replace);
            AttachFilterToWorksheet(filter);
            if (apply)
            {
                restoredInRows.Remove(column);
                ApplyFilter(notify);
            }
            else
            {
                target.ActiveFilter = replace ? null : active;
            }
        }

        /// <summary>Makes a filter of a column the one that decides (added to its list when new).</summary>
        internal new void SetActiveFilter(int column, Filter filter, bool apply)
        {
            AutoFilterColumn target = EnsureDirect(column);
            if (filter != null && IndexOf(target, filter) < 0)
            {
                target.Add(filter, false);
                AttachFilterToWorksheet(filter);
            }
            target.ActiveFilter = filter;
            restoredInRows.Remove(column);
            if (apply)
                ApplyFilter();
        }

        /// <summary>
        /// Drops the active filter of a column; its list stays. The rows are filtered again when
        /// apply is set.
        /// </summary>
        internal new void Clear(int column, bool apply, bool notify, bool keepHidden)
        {
            if (GetIndexByColumnIndex(column) >= 0)
                this[column].ActiveFilter = null;
            restoredInRows.Remove(column);
            if (apply)
                ApplyFilter(notify);
        }

        /// <summary>Removes a filter from the list of a column (the active one too when it is).</summary>
        internal void RemoveFilter(int column, Filter filter, bool apply)
        {
            if (GetIndexByColumnIndex(column) < 0)
                return;
            AutoFilterColumn target = this[column];
            List<Filter> filters = GetFilterList(target);
            if (!filters.Remove(filter))
                return;
            SetFilters(target, filters, ReferenceEquals(target.ActiveFilter, filter) ? null : target.ActiveFilter);
            restoredInRows.Remove(column);
            if (apply)
                ApplyFilter();
        }

        /// <summary>
        /// Removes the filter at filterIndex from the list of the column at a position among the
        /// columns holding a list (columnIndex names the same column).
        /// </summary>
        internal void RemoveFilterInternal(int position, int columnIndex, int filterIndex)
        {
            if (position >= 0 && position < directColumns.Count)
                columnIndex = directColumns[position];
            AutoFilterColumn target = this[columnIndex];
            if (filterIndex < 0 || filterIndex >= target.FilterCount)
                return;
            List<Filter> filters = GetFilterList(target);
            Filter removed = filters[filterIndex];
            filters.RemoveAt(filterIndex);
            SetFilters(target, filters, ReferenceEquals(target.ActiveFilter, removed) ? null : target.ActiveFilter);
        }

        /// <summary>Removes the whole auto filter from its sheet or table.</summary>
        internal void RemoveFilterInternal()
        {
            foreach (int columnIndex in directColumns)
                ResetColumn(this[columnIndex]);
            directColumns.Clear();
            restoredInRows.Clear();
            resultStorage.Clear();
            Delete();
        }

        /// <summary>The number of filters in the list of a column.</summary>
        internal int GetFilterLength(int columnIndex)
        {
            return GetIndexByColumnIndex(columnIndex) < 0 ? 0 : this[columnIndex].FilterCount;
        }

        /// <summary>
        /// Swaps the filter at itemIndex of a column's list with the last one (a filter just added
        /// takes the place of an older one of the same name, which goes to the end).
        /// </summary>
        internal void SwapWithLastItem(int itemIndex, int columnIndex)
        {
            AutoFilterColumn target = this[columnIndex];
            int last = target.FilterCount - 1;
            if (itemIndex < 0 || itemIndex >= last)
                return;
            List<Filter> filters = GetFilterList(target);
            Filter item = filters[itemIndex];
            filters[itemIndex] = filters[last];
            filters[last] = item;
            SetFilters(target, filters, target.ActiveFilter);
        }

        /// <summary>Moves the last filter of a column's list to a position in it.</summary>
        internal void ChangeLastFilterItemPosition(int position, int columnIndex)
        {
            AutoFilterColumn target = this[columnIndex];
            int last = target.FilterCount - 1;
            if (position < 0 || position >= last)
                return;
            List<Filter> filters = GetFilterList(target);
            Filter item = filters[last];
            filters.RemoveAt(last);
            filters.Insert(position, item);
            SetFilters(target, filters, target.ActiveFilter);
        }

        /// <summary>The active filter of a column, or null.</summary>
        internal Filter GetActiveFilterFromColumnIndex(int columnIndex)
        {
            return GetIndexByColumnIndex(columnIndex) < 0 ? null : this[columnIndex].ActiveFilter;
        }

        /// <summary>Keeps data of the grid with a column (made a column holding a list).</summary>
        internal void SetObjectExtendData(int columnIndex, object data)
        {
            EnsureDirect(columnIndex).ExtendData = data;
        }

        /// <summary>
        /// Called for each filter added; a filter standing for an item of the grid learns its
        /// filter here.
        /// </summary>
        internal virtual void AttachFilterToWorksheet(Filter filter)
        {
        }

        private static int IndexOf(AutoFilterColumn column, Filter filter)
        {
            for (int i = 0; i < column.FilterCount; i++)
                if (ReferenceEquals(column[i], filter))
                    return i;
            return -1;
        }

        #endregion

        #region State

        /// <summary>
        /// True when a column has an active filter (columnIndex -1: when any column has one).
        /// </summary>
        internal bool IsAnyFilterApplied(int columnIndex)
        {
            if (columnIndex != -1)
                return GetActiveFilterFromColumnIndex(columnIndex) != null;
            foreach (int c in directColumns)
                if (this[c].ActiveFilter != null)
                    return true;
            return false;
        }

        /// <summary>True when a column has an active filter.</summary>
        internal bool IsColumnFiltered(int columnIndex)
        {
            return GetActiveFilterFromColumnIndex(columnIndex) != null;
        }

        /// <summary>True when no column holds a filter.</summary>
        internal bool IsEmpty()
        {
            foreach (int c in directColumns)
                if (!AutoFilterExtensions.IsEmpty(this[c]))
                    return false;
            return true;
        }

        /// <summary>
        /// Sets the columns of the range (sheet columns); false, with the range left as it is,
        /// when the new range of a sheet's filter would overlap a table of the sheet.
        /// </summary>
        internal bool ResizeColumn(int column, int column2)
        {
            if (column < 0 || column2 < column)
                return false;
            Reference range = Range;
            if (Table == null && Worksheet != null && range.Row >= 0)
            {
                var block = new Reference(range.Row, column, range.Row2, column2);
                for (int i = 0; i < Worksheet.Tables.Count; i++)
                    if (Worksheet.Tables[i].Location.Intersects(block))
                        return false;
            }
            Range = new Reference(range.Row, column, range.Row2, column2);
            return true;
        }

        #endregion

        #region Rows

        /// <summary>The first and last data rows (below the header row; every row for whole columns).</summary>
        internal void GetDataRows(out int firstRow, out int lastRow)
        {
            Reference range = Range;
            if (range.Row < 0 || range.Row2 < 0)
            {
                firstRow = 0;
                lastRow = Worksheet.RowCount - 1;
            }
            else
            {
                firstRow = range.Row + 1;
                lastRow = range.Row2;
            }
            int usedRow, usedColumn;
            Worksheet.GetUsedBounds(out usedRow, out usedColumn);
            lastRow = Math.Min(lastRow, Math.Max(usedRow, firstRow));
        }

        /// <summary>
        /// The rows the active filter of a column keeps (sorted), or null when the column has no
        /// active filter.
        /// </summary>
        internal int[] GetFilterInRows(int columnIndex)
        {
            int[] rows;
            if (restoredInRows.TryGetValue(columnIndex, out rows))
                return rows;
            Filter filter = GetActiveFilterFromColumnIndex(columnIndex);
            if (filter == null)
                return null;
            return EvaluateColumn(columnIndex, filter);
        }

        /// <summary>
        /// Restores the rows each filtered column keeps (a list of int[] in the order of the
        /// filtered columns, as a saved grid holds them); they stand until the column's filter
        /// changes.
        /// </summary>
        internal void SetFilterInRows(ArrayList filterInRows)
        {
            restoredInRows.Clear();
            if (filterInRows == null)
                return;
            int k = 0;
            foreach (int c in directColumns)
            {
                if (this[c].ActiveFilter == null)
                    continue;
                if (k >= filterInRows.Count)
                    break;
                int[] rows = filterInRows[k++] as int[];
                if (rows != null)
                    restoredInRows[c] = rows;
            }
        }

        /// <summary>
        /// The rows every filtered column keeps except the one given (columnIndex -1: every
        /// filtered column), sorted; null when no such column is filtered.
        /// </summary>
        internal int[] GetIntersectedFilteredInRows(int columnIndex, bool processForInPlaceEditor)
        {
            HashSet<int> kept = null;
            foreach (int c in directColumns)
            {
                if (c == columnIndex)
                    continue;
                int[] rows = GetFilterInRows(c);
                if (rows == null)
                    continue;
                if (kept == null)
                    kept = new HashSet<int>(rows);
                else
                    kept.IntersectWith(rows);
            }
            if (kept == null)
                return null;
            int[] result = new int[kept.Count];
            kept.CopyTo(result);
            Array.Sort(result);
            return result;
        }

        /// <summary>
        /// The data rows some filtered column does not keep (the rows the filter hides), as a
        /// list of row indexes; also kept in the result storage.
        /// </summary>
        internal ArrayList GetCombineFilterOutBitmap()
        {
            var list = new ArrayList();
            IndexBitmap storage = GetResultStorage();
            storage.Clear();
            int[] kept = GetIntersectedFilteredInRows(-1, false);
            if (kept == null)
                return list;
            int firstRow, lastRow;
            GetDataRows(out firstRow, out lastRow);
            int k = 0;
            for (int row = firstRow; row <= lastRow; row++)
            {
                while (k < kept.Length && kept[k] < row)
                    k++;
                if (k < kept.Length && kept[k] == row)
                    continue;
                list.Add(row);
                storage.Set(row);
            }
            return list;
        }

        /// <summary>The rows the filter hides (as last worked out).</summary>
        internal virtual IndexBitmap GetResultStorage()
        {
            return resultStorage;
        }

        /// <summary>
        /// The rows of a column a filter keeps, sorted. The worksheet's test is used here; the
        /// grid asks the items its filters stand for.
        /// </summary>
        internal virtual int[] EvaluateColumn(int columnIndex, Filter filter)
        {
            int firstRow, lastRow;
            GetDataRows(out firstRow, out lastRow);
            int sheetColumn = Range.Column + columnIndex;
            AutoFilterColumn column = this[columnIndex];
            var rows = new List<int>();
            for (int row = firstRow; row <= lastRow; row++)
                if (filter.IsMatch(Worksheet, row, sheetColumn, column))
                    rows.Add(row);
            return rows.ToArray();
        }

        #endregion

        #region Copy

        /// <summary>
        /// Copies the columns holding a filter list (their lists, active filters and data) and the
        /// rows kept into another auto filter, whose columns are replaced.
        /// </summary>
        internal virtual void CopyToInternal(global::GrapeCity.Spreadsheet.AutoFilter autoFilter)
        {
            if (autoFilter == null || ReferenceEquals(autoFilter, this))
                return;
            SpreadAutoFilterBase dest = autoFilter as SpreadAutoFilterBase;
            if (dest != null)
            {
                foreach (int c in dest.directColumns)
                    ResetColumn(dest[c]);
                dest.directColumns.Clear();
                dest.restoredInRows.Clear();
            }
            foreach (int c in directColumns)
            {
                AutoFilterColumn target = dest != null ? dest.EnsureDirect(c) : autoFilter[c];
                CopyColumn(this[c], target);
            }
            if (dest != null)
            {
                foreach (KeyValuePair<int, int[]> pair in restoredInRows)
                    dest.restoredInRows[pair.Key] = pair.Value;
                dest.resultStorage = GetResultStorage().Clone();
            }
        }

        #endregion
    }
}
