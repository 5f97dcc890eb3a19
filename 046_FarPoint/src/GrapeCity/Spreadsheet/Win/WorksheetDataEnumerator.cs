using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Walks the cells of a block of a worksheet, row by row, that hold the contents asked for:
    /// values (<see cref="IncludeContents.Value"/>), formulas (<see cref="IncludeContents.Formula"/>),
    /// the values formulas computed (<see cref="IncludeContents.CalculatedValues"/>), or any cell with
    /// contents (<see cref="IncludeContents.None"/>). After the last cell, the row and column are -1.
    /// </summary>
    public class WorksheetDataEnumerator : IWorksheetDataEnumerator
    {
        private readonly Worksheet sheet;
        private readonly IncludeContents contents;
        private readonly int row1, column1, row2, column2;
        private List<Tuple<int, int>> cells;
        private int position = -1;

        public WorksheetDataEnumerator(Worksheet sheet, IncludeContents contents)
            : this(sheet, contents, 0, 0, int.MaxValue, int.MaxValue)
        {
        }

        public WorksheetDataEnumerator(Worksheet sheet, IncludeContents contents, int row, int column, int row2, int column2)
        {
            this.sheet = sheet;
            this.contents = contents;
            row1 = Math.Max(0, row);
            column1 = Math.Max(0, column);
            this.row2 = row2 < 0 ? int.MaxValue : row2;
            this.column2 = column2 < 0 ? int.MaxValue : column2;
        }

        /// <summary>An enumerator of the cells of a block that hold bound data (values).</summary>
        public static WorksheetDataEnumerator CreateDataBindingEnumerator(Worksheet sheet, int row, int column, int row2, int column2)
        {
            return new WorksheetDataEnumerator(sheet, IncludeContents.Value, row, column, row2, column2);
        }

        private List<Tuple<int, int>> Cells()
        {
            var list = new List<Tuple<int, int>>();
            if (sheet == null)
                return list;
            int lastRow = Math.Min(row2, sheet.RowCount - 1);
            int lastColumn = Math.Min(column2, sheet.ColumnCount - 1);
            for (int r = sheet.NextNonEmptyDataRow(row1 - 1); r >= 0 && r <= lastRow; r = sheet.NextNonEmptyDataRow(r))
                for (int c = sheet.NextNonEmptyDataColumnInRow(r, column1 - 1); c >= 0 && c <= lastColumn; c = sheet.NextNonEmptyDataColumnInRow(r, c))
                    if (Takes(r, c))
                        list.Add(Tuple.Create(r, c));
            return list;
        }

        private bool Takes(int row, int column)
        {
            bool hasFormula = sheet.HasFormula(row, column);
            if (contents == IncludeContents.None)
                return true;
            if ((contents & IncludeContents.Formula) != 0 && hasFormula)
                return true;
            if ((contents & IncludeContents.CalculatedValues) != 0 && hasFormula)
                return true;
            return (contents & IncludeContents.Value) != 0 && !hasFormula;
        }

        /// <summary>The number of cells the walk passes.</summary>
        public int Count => (cells ?? (cells = Cells())).Count;

        public bool MoveNext()
        {
            if (cells == null)
                cells = Cells();
            if (position < cells.Count)
                position++;
            return position < cells.Count;
        }

        public int RowIndex => position >= 0 && cells != null && position < cells.Count ? cells[position].Item1 : -1;

        public int ColumnIndex => position >= 0 && cells != null && position < cells.Count ? cells[position].Item2 : -1;

        public object Current => RowIndex < 0 ? null : sheet.GetValue(RowIndex, ColumnIndex);

        public Expression CurrentExpression => RowIndex < 0 ? null : sheet.GetExpression2(RowIndex, ColumnIndex, out _);

        /// <summary>True when the current cell is part of an array formula.</summary>
        public bool IsArrayFormula
        {
            get
            {
                if (RowIndex < 0)
                    return false;
                bool isArray;
                sheet.GetExpression2(RowIndex, ColumnIndex, out isArray);
                return isArray;
            }
        }

        /// <summary>The block the array formula of the current cell covers (empty when it has none).</summary>
        public RangeReference CurrentRangeApply
        {
            get
            {
                if (RowIndex < 0)
                    return RangeReference.Empty;
                bool isArray, spilled;
                RangeReference range;
                sheet.GetFormula(RowIndex, ColumnIndex, out isArray, out range, false, out spilled);
                return isArray ? range : RangeReference.Empty;
            }
        }
    }
}
