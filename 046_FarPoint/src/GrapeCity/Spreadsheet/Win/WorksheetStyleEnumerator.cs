using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Walks the places of a grid worksheet that have a style id of their own: whole columns, whole
    /// rows, cells, or all of them (columns, then rows, then cells), optionally only those inside a
    /// block (<see cref="SetRange"/>). A place outside the grid's sheets has no style ids.
    /// </summary>
    public sealed class WorksheetStyleEnumerator
    {
        /// <summary>Which places are walked.</summary>
        public enum Filter
        {
            Everything = 0,
            Column = 1,
            Row = 2,
            Cell = 3
        }

        private readonly SpreadWorksheet sheet;
        private readonly Filter filter;
        private IEnumerator<KeyValuePair<Tuple<int, int>, int>> items;
        private int row = -1, column = -1, row2 = int.MaxValue, column2 = int.MaxValue;
        private int searchColumn = -1;

        public WorksheetStyleEnumerator(Worksheet sheet, Filter filter)
        {
            this.sheet = sheet as SpreadWorksheet;
            this.filter = filter;
        }

        /// <summary>Limits the walk to the places that lie in the block (whole rows and columns that cross it).</summary>
        public void SetRange(int row, int column, int row2, int column2)
        {
            this.row = row;
            this.column = column;
            this.row2 = row2;
            this.column2 = column2;
            items = null;
        }

        public int RowIndex { get; private set; } = -1;

        public int ColumnIndex { get; private set; } = -1;

        /// <summary>The style id of the current place.</summary>
        public int Current { get; private set; } = SpreadWorkbook.NoStyle;

        /// <summary>The grid style of the current place, or the name of its named style.</summary>
        public object CurrentStyleInfo => sheet == null ? null : sheet.GetStyleInfo(Current, false);

        /// <summary>The worksheet style format of the current place's style id.</summary>
        public StyleFormat CurrentStyleFormat
        {
            get
            {
                SpreadWorkbook book = sheet == null ? null : sheet.SpreadBook;
                return book == null ? StyleFormat.Empty : book.GetStyleFormat(Current);
            }
        }

        /// <summary>The grid formatter of the current place's style, or null.</summary>
        public ISpreadWinNumberFormatExtendData CurrentNumberFormatExtendData
        {
            get
            {
                ISpreadWinNumberFormatExtendData data = null;
                SpreadWorkbook book = sheet == null ? null : sheet.SpreadBook;
                if (book != null)
                    book.TryGetNumberFormatExtendData(Current, out data);
                return data;
            }
        }

        /// <summary>The grid-only style parts and the grid formatter of the current place's style.</summary>
        public void GetCurrentExtendData(out SpreadWinExtendData styleExtendData, out ISpreadWinNumberFormatExtendData numberFormatExtendData)
        {
            styleExtendData = null;
            numberFormatExtendData = null;
            SpreadWorkbook book = sheet == null ? null : sheet.SpreadBook;
            if (book != null)
            {
                book.TryGetExtendData(Current, out styleExtendData);
                book.TryGetNumberFormatExtendData(Current, out numberFormatExtendData);
            }
        }

        public bool MoveNext()
        {
            if (sheet == null)
                return false;
            if (items == null)
                items = Places().GetEnumerator();
            while (items.MoveNext())
            {
                var item = items.Current;
                int r = item.Key.Item1, c = item.Key.Item2;
                if ((r >= 0 && (r < row || r > row2)) || (c >= 0 && (c < column || c > column2)))
                    continue;
                RowIndex = r;
                ColumnIndex = c;
                Current = item.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first row after row in column whose cell has a style of its own; the enumerator is
        /// left on that place (Current, RowIndex, ColumnIndex). -1 when there is none.
        /// </summary>
        public int NextNonEmptyRowInColumn(int column, int row)
        {
            searchColumn = column;
            return NextNonEmptyRowInColumn(row);
        }

        /// <summary>
        /// The same in the column of the last <see cref="NextNonEmptyRowInColumn(int, int)"/>.
        /// </summary>
        public int NextNonEmptyRowInColumn(int row)
        {
            if (sheet == null)
                return -1;
            int found = -1, id = SpreadWorkbook.NoStyle;
            foreach (var item in Places())
            {
                int r = item.Key.Item1;
                if (item.Key.Item2 == searchColumn && r > row && (found == -1 || r < found))
                {
                    found = r;
                    id = item.Value;
                }
            }
            if (found != -1)
            {
                RowIndex = found;
                ColumnIndex = searchColumn;
                Current = id;
            }
            return found;
        }

        private IEnumerable<KeyValuePair<Tuple<int, int>, int>> Places()
        {
            if (filter == Filter.Everything || filter == Filter.Column)
                foreach (var item in sheet.GetStyleIds(Filter.Column))
                    yield return item;
            if (filter == Filter.Everything || filter == Filter.Row)
                foreach (var item in sheet.GetStyleIds(Filter.Row))
                    yield return item;
            if (filter == Filter.Everything || filter == Filter.Cell)
                foreach (var item in sheet.GetStyleIds(Filter.Cell))
                    yield return item;
        }
    }
}
