using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The auto filter of a sheet or a table: a range whose first row has the dropdowns; each column can hold a
    /// filter, and rows that don't pass every column's filter are hidden.
    /// </summary>
    public class AutoFilter : IAutoFilter, ISortOwner
    {
        private readonly Dictionary<int, AutoFilterColumn> columns = new Dictionary<int, AutoFilterColumn>();
        private readonly HashSet<int> hiddenByFilter = new HashSet<int>();

        public AutoFilter(Worksheet worksheet, Table table, RangeReference range)
        {
            Worksheet = worksheet;
            Table = table;
            Range = new Reference(Math.Max(0, range.Row), Math.Max(0, range.Column), range.Row2 < 0 ? worksheet.RowCount - 1 : range.Row2, range.Column2 < 0 ? worksheet.ColumnCount - 1 : range.Column2);
            Sort = new Sort(worksheet, this) { Range = Range, Header = YesNoGuess.Yes };
        }

        public Worksheet Worksheet { get; }

        public Table Table { get; }

        /// <summary>The sheet or the table the filter belongs to.</summary>
        public object Container => (object)Table ?? Worksheet;

        public Reference Range { get; internal set; }

        IRange IAutoFilter.Range => Worksheet.Range(Range);

        public Sort Sort { get; }

        /// <summary>True when some column filters.</summary>
        public bool FilterMode
        {
            get
            {
                foreach (var c in columns.Values) if (c.ActiveFilter != null) return true;
                return false;
            }
        }

        /// <summary>The filters of the index-th column (made on first use).</summary>
        public AutoFilterColumn this[int index]
        {
            get
            {
                if (!columns.TryGetValue(index, out var c)) columns[index] = c = new AutoFilterColumn(this, index);
                return c;
            }
        }

        public IFilters Filters => new FilterList(this);

        /// <summary>Adds a filter to a column (replacing its filters when <paramref name="replace"/>); filters the rows when <paramref name="apply"/>.</summary>
        public void AddFilter(int column, Filter filter, bool replace, bool apply, bool notify, bool keepHidden)
        {
            this[column].Add(filter, replace);
            if (apply) ApplyFilter(notify);
        }

        /// <summary>Makes a filter of a column the one that decides.</summary>
        public void SetActiveFilter(int column, Filter filter, bool apply)
        {
            this[column].ActiveFilter = filter;
            if (apply) ApplyFilter();
        }

        /// <summary>Drops the filters of a column.</summary>
        public void Clear(int column, bool apply, bool notify, bool keepHidden)
        {
            if (columns.TryGetValue(column, out var c)) c.Clear();
            if (apply) ApplyFilter(notify);
        }

        public void ApplyFilter() => ApplyFilter(true);

        /// <summary>Hides the data rows that fail a column's filter and shows the others the filter hid.</summary>
        public virtual void ApplyFilter(bool notify)
        {
            foreach (var c in columns.Values) c.ResetPass();
            Worksheet.GetUsedBounds(out int lastRow, out _);
            // A range of whole columns (rows -1, as the grid keeps it) filters as far as the data goes.
            int last = Range.Row2 < 0 ? lastRow : Math.Min(Range.Row2, Math.Max(lastRow, Range.Row));
            var layout = Worksheet.LayoutManager;
            for (int r = Range.Row + 1; r <= last; r++)
            {
                bool show = true;
                foreach (var c in columns.Values)
                    if (!c.IsMatch(r)) { show = false; break; }
                if (show)
                {
                    if (hiddenByFilter.Remove(r)) layout.SetRowFilteredOut(r, false);
                }
                else if (layout.IsRowVisible(r))
                {
                    layout.SetRowFilteredOut(r, true);
                    hiddenByFilter.Add(r);
                }
            }
            if (notify)
            {
                Worksheet.WorkbookSet?.UIManager?.NotifyRangeAutoFiltered(Worksheet, Range.Row, Range.Column, Range.Row2, Range.Column2);
                Worksheet.WorkbookSet?.NotifyState(new WorksheetStateEventArgs { Filter = true });
            }
        }

        /// <summary>Shows the rows the filter hid (dropping the filters too when <paramref name="clearFilters"/>).</summary>
        public void ShowAllData(bool clearFilters)
        {
            foreach (int r in hiddenByFilter) Worksheet.LayoutManager.SetRowFilteredOut(r, false);
            hiddenByFilter.Clear();
            if (clearFilters) foreach (var c in columns.Values) c.Clear();
            Worksheet.WorkbookSet?.NotifyState(new WorksheetStateEventArgs { Filter = true });
        }

        /// <summary>Removes the auto filter, showing every row.</summary>
        public void Delete()
        {
            ShowAllData(true);
            if (Table == null) Worksheet.RemoveAutoFilter();
            else
            {
                Table.AutoFilter = null;
                Table.ShowAutoFilter = false;
            }
        }

        private sealed class FilterList : IFilters
        {
            private readonly AutoFilter owner;
            internal FilterList(AutoFilter owner) { this.owner = owner; }

            public int Count => owner.Range.ColumnCount;

            public IFilter this[int index] => new ColumnFilter(owner[index]);
        }

        private sealed class ColumnFilter : IFilter
        {
            private readonly AutoFilterColumn column;
            internal ColumnFilter(AutoFilterColumn column) { this.column = column; }

            public object Criteria1 => (column.ActiveFilter as CustomFilter)?.Criteria1.Value.GetObject(null, false) ?? column.ActiveFilter;

            public object Criteria2 => (column.ActiveFilter as CustomFilter)?.Criteria2.Value.GetObject(null, false);

            public bool On => column.ActiveFilter != null;
        }
    }
}
