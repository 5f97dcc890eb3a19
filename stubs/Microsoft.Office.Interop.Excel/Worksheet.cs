// Stand-in for Excel's Worksheet: cell values, column formats and widths kept in memory, reached through
// Cells, Columns and Range as the automation model has them.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public class Worksheet
    {
        private readonly Dictionary<long, object> _values = new Dictionary<long, object>();
        private readonly Dictionary<int, ColumnFormat> _columns = new Dictionary<int, ColumnFormat>();

        /// <summary>Every cell of the sheet; Cells[row, column] is one cell.</summary>
        public Range Cells => new Range(this, 1, 1, MaxRow, MaxColumn, Microsoft.Office.Interop.Excel.Range.Kind.Cells);

        /// <summary>Every column of the sheet; Columns[n] is column n.</summary>
        public Range Columns => new Range(this, 1, 1, MaxRow, MaxColumn, Microsoft.Office.Interop.Excel.Range.Kind.Columns);

        /// <summary>Range["A2"] or Range[cell1, cell2].</summary>
        public RangeAccessor Range => new RangeAccessor(this);

        /// <summary>The range last selected.</summary>
        public Range Selection { get; internal set; }

        internal const int MaxRow = 1048576;
        internal const int MaxColumn = 16384;

        /// <summary>Makes the sheet the selected one; a new book has only this sheet, so nothing changes.</summary>
        public void Select(object Replace)
        {
        }

        /// <summary>The value of one cell (1-based), or null when the cell is empty.</summary>
        internal object GetValue(int row, int column)
        {
            object value;
            return _values.TryGetValue(Key(row, column), out value) ? value : null;
        }

        internal void SetValue(int row, int column, object value)
        {
            if (value == null)
            {
                _values.Remove(Key(row, column));
            }
            else
            {
                _values[Key(row, column)] = value;
            }
        }

        internal ColumnFormat Column(int column)
        {
            ColumnFormat format;
            if (!_columns.TryGetValue(column, out format))
            {
                format = new ColumnFormat();
                _columns[column] = format;
            }
            return format;
        }

        /// <summary>The widest text of a column in characters (at least the standard width 8.43).</summary>
        internal double FitWidth(int column)
        {
            double width = 8.43;
            foreach (var entry in _values)
            {
                if ((int)(entry.Key % MaxColumn) == column - 1)
                {
                    width = Math.Max(width, Convert.ToString(entry.Value).Length + 0.71);
                }
            }
            return width;
        }

        private static long Key(int row, int column)
        {
            return (long)(row - 1) * MaxColumn + (column - 1);
        }

        internal class ColumnFormat
        {
            public object NumberFormatLocal = "G/標準";
            public object HorizontalAlignment = XlHAlign.xlHAlignGeneral;
            public object ColumnWidth = 8.43;
        }
    }
}
