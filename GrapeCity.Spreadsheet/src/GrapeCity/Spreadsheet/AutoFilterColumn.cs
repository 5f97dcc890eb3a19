using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The filters of one column of an auto filter; the active one decides which rows show.</summary>
    public class AutoFilterColumn
    {
        private readonly List<Filter> filters = new List<Filter>();
        private List<double> numbers;

        internal AutoFilterColumn(AutoFilter owner, int columnIndex)
        {
            Owner = owner;
            ColumnIndex = columnIndex;
        }

        public AutoFilter Owner { get; }

        /// <summary>The column within the filtered range.</summary>
        public int ColumnIndex { get; }

        public int FilterCount => filters.Count;

        public Filter this[int index] => filters[index];

        /// <summary>The filter that decides which rows show, or null.</summary>
        public Filter ActiveFilter { get; internal set; }

        /// <summary>Data a host keeps with the column's filter UI.</summary>
        public object ExtendData { get; set; }

        public object GetObjectExtendData() => ExtendData;

        internal void Add(Filter filter, bool replace)
        {
            if (replace) filters.Clear();
            filters.Add(filter);
            ActiveFilter = filter;
        }

        internal void Clear()
        {
            filters.Clear();
            ActiveFilter = null;
        }

        /// <summary>The numbers of the column's data rows, sorted (kept for one filtering pass).</summary>
        internal List<double> Numbers()
        {
            if (numbers != null) return numbers;
            numbers = new List<double>();
            var sheet = Owner.Worksheet;
            var r = Owner.Range;
            sheet.GetUsedBounds(out int lastRow, out _);
            for (int i = r.Row + 1; i <= System.Math.Min(r.Row2, lastRow); i++)
                if (CellValue.Normalize(sheet.GetValue(i, r.Column + ColumnIndex)) is double d) numbers.Add(d);
            numbers.Sort();
            return numbers;
        }

        internal void ResetPass() => numbers = null;

        internal bool IsMatch(int row)
        {
            if (ActiveFilter == null) return true;
            return ActiveFilter.IsMatch(Owner.Worksheet, row, Owner.Range.Column + ColumnIndex, this);
        }

        /// <summary>What a column offers to filter by (rows <paramref name="row"/>..<paramref name="row2"/> of <paramref name="column"/>).</summary>
        public static FilterData GetFilterData(Worksheet worksheet, int column, int row, int row2, int max, bool visibleOnly)
            => FilterData.Read(worksheet, column, row, row2, max, visibleOnly);
    }
}
