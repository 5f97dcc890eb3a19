// Stand-in for Excel's Range: a block of cells or whole columns of one worksheet. Its default member picks a cell
// (or, on a columns range, a column); Value2 reads and writes the cells, the format members act on the columns.
using System;
using System.Reflection;

namespace Microsoft.Office.Interop.Excel
{
    public class Range
    {
        internal enum Kind
        {
            Cells,
            Columns
        }

        private readonly Worksheet _sheet;
        private readonly Kind _kind;

        internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn, Kind kind)
        {
            _sheet = sheet;
            Row = row;
            Column = column;
            RowCount = lastRow - row + 1;
            ColumnCount = lastColumn - column + 1;
            _kind = kind;
        }

        public int Row { get; }

        public int Column { get; }

        internal int RowCount { get; }

        internal int ColumnCount { get; }

        /// <summary>Item[row, column] relative to the range; on a columns range Item[n] is its n-th column.</summary>
        public object this[object RowIndex, object ColumnIndex = null]
        {
            get
            {
                if (_kind == Kind.Columns && (ColumnIndex == null || ColumnIndex is Missing))
                {
                    int c = Column + Convert.ToInt32(RowIndex) - 1;
                    return new Range(_sheet, 1, c, Worksheet.MaxRow, c, Kind.Columns);
                }
                int r = Row + Convert.ToInt32(RowIndex) - 1;
                int col = Column + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(_sheet, r, col, r, col, Kind.Cells);
            }
            set
            {
                ((Range)this[RowIndex, ColumnIndex]).Value2 = value;
            }
        }

        /// <summary>The value of the first cell; setting a 2-D array fills the range from its top-left cell.</summary>
        public object Value2
        {
            get { return _sheet.GetValue(Row, Column); }
            set
            {
                var block = value as object[,];
                if (block == null)
                {
                    _sheet.SetValue(Row, Column, value);
                    return;
                }
                for (int r = 0; r < Math.Min(RowCount, block.GetLength(0)); r++)
                {
                    for (int c = 0; c < Math.Min(ColumnCount, block.GetLength(1)); c++)
                    {
                        _sheet.SetValue(Row + r, Column + c, block[r, c]);
                    }
                }
            }
        }

        public object NumberFormatLocal
        {
            get { return _sheet.Column(Column).NumberFormatLocal; }
            set { ForEachColumn(f => f.NumberFormatLocal = value); }
        }

        public object HorizontalAlignment
        {
            get { return _sheet.Column(Column).HorizontalAlignment; }
            set { ForEachColumn(f => f.HorizontalAlignment = value); }
        }

        public object ColumnWidth
        {
            get { return _sheet.Column(Column).ColumnWidth; }
            set { ForEachColumn(f => f.ColumnWidth = value); }
        }

        /// <summary>Sets each column's width to its widest text; only the columns that hold values change.</summary>
        public object AutoFit()
        {
            int last = Math.Min(Column + ColumnCount - 1, 256);
            for (int c = Column; c <= last; c++)
            {
                _sheet.Column(c).ColumnWidth = _sheet.FitWidth(c);
            }
            return true;
        }

        public object Select()
        {
            _sheet.Selection = this;
            return true;
        }

        private void ForEachColumn(Action<Worksheet.ColumnFormat> action)
        {
            int last = Math.Min(Column + ColumnCount - 1, 256);
            for (int c = Column; c <= last; c++)
            {
                action(_sheet.Column(c));
            }
        }
    }
}
