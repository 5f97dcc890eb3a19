using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A block of cells of a <see cref="Worksheet"/>.</summary>
    internal sealed class WorksheetRange : StyleTarget, IRange
    {
        private readonly Worksheet sheet;

        internal WorksheetRange(Worksheet sheet, int row, int column, int rowCount, int columnCount)
        {
            if (row < 0 || column < 0 || rowCount < 1 || columnCount < 1 || row + rowCount > sheet.RowCount || column + columnCount > sheet.ColumnCount)
                throw new ArgumentOutOfRangeException(nameof(row), "The range lies outside the sheet.");
            this.sheet = sheet;
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        /// <summary>A range of several blocks (its first block is the range itself).</summary>
        internal WorksheetRange(Worksheet sheet, Reference[] areas)
            : this(sheet, areas[0].Row, areas[0].Column, areas[0].RowCount, areas[0].ColumnCount)
        {
            this.areas = areas;
        }

        private readonly Reference[] areas;

        public IWorksheet Worksheet => sheet;

        public int Row { get; }

        public int Column { get; }

        public int RowCount { get; }

        public int ColumnCount { get; }

        public string Address => new Reference(Row, Column, Row + RowCount - 1, Column + ColumnCount - 1).ToString();

        public object Value
        {
            get
            {
                if (RowCount == 1 && ColumnCount == 1) return sheet.GetValue(Row, Column);
                var a = new object[RowCount, ColumnCount];
                for (int i = 0; i < RowCount; i++)
                    for (int j = 0; j < ColumnCount; j++)
                        a[i, j] = sheet.GetValue(Row + i, Column + j);
                return a;
            }
            set
            {
                if (value is object[,])
                {
                    sheet.SetValue(Row, Column, value);
                    return;
                }
                for (int i = 0; i < RowCount; i++)
                    for (int j = 0; j < ColumnCount; j++)
                        sheet.SetValue(Row + i, Column + j, value);
            }
        }

        public string Formula
        {
            get => sheet.GetFormula(Row, Column) ?? Conversion(sheet.GetValue(Row, Column));
            set
            {
                if (value == null || !value.StartsWith("=", StringComparison.Ordinal))
                {
                    Value = value;
                    return;
                }
                // Parsed once for the first cell; relative references then move with each cell.
                var expr = sheet.Workbook.FormulaEngine.Parse(value, sheet, Row, Column);
                for (int i = 0; i < RowCount; i++)
                    for (int j = 0; j < ColumnCount; j++)
                        sheet.SetExpression(Row + i, Column + j, expr);
            }
        }

        private static string Conversion(object v) => v == null ? string.Empty : new CellValue(v).ToString();

        public string Text => sheet.GetText(Row, Column);

        public string NumberFormat
        {
            get => sheet.GetEffectiveStyle(Row, Column).NumberFormat.FormatCode;
            set => Modify((ref StyleFormat f) => f.NumberFormat = new NumberFormat(value));
        }

        public bool Locked
        {
            get => sheet.GetEffectiveStyle(Row, Column).Protection.Locked;
            set => Modify((ref StyleFormat f) => f.Protection.Locked = value);
        }

        /// <summary>The style the first cell renders with.</summary>
        public StyleFormat Style => sheet.GetStyleFormat(Row, Column, true);

        internal override StyleFormat Read() => sheet.GetStyleFormat(Row, Column, true);

        internal override void Modify(StyleModifier modifier) => sheet.ModifyStyle(Row, Column, RowCount, ColumnCount, modifier);

        public IFont Font => new FontAccessor(this);

        public IInterior Interior => new InteriorAccessor(this, sheet.Workbook);

        public IBorders Borders => new BorderAccessor(this);

        public IRange Cells => this;

        public IRange this[int row, int column] => new WorksheetRange(sheet, Row + row, Column + column, 1, 1);

        public IRange this[string address]
        {
            get
            {
                RangeReference r = null;
                string text = address?.Trim() ?? string.Empty;
                if (!FormulaEngine.TryParseA1Reference(text, 0, 0, ref r))
                    throw new ArgumentException("Not a cell address: " + address, nameof(address));
                var abs = r.GetAbsoluteReference(0, 0);
                int r1 = abs.Row == -1 ? 0 : abs.Row, r2 = abs.Row == -1 ? sheet.RowCount - 1 : abs.Row2;
                int c1 = abs.Column == -1 ? 0 : abs.Column, c2 = abs.Column == -1 ? sheet.ColumnCount - 1 : abs.Column2;
                return new WorksheetRange(sheet, Row + r1, Column + c1, r2 - r1 + 1, c2 - c1 + 1);
            }
        }

        public IRange EntireRow => new WorksheetRange(sheet, Row, 0, RowCount, sheet.ColumnCount);

        public IRange EntireColumn => new WorksheetRange(sheet, 0, Column, sheet.RowCount, ColumnCount);

        public ITable CreateTable(bool hasHeaders) => sheet.Tables.Add(Row, Column, RowCount, ColumnCount, hasHeaders);

        public void Clear()
        {
            Each((r, c) => sheet.SetValue(r, c, null), true);
            sheet.ClearStyle(Row, Column, RowCount, ColumnCount);
        }

        public void ClearContents() => Each((r, c) => sheet.SetValue(r, c, null), true);

        public void Insert()
        {
            if (ColumnCount == sheet.ColumnCount) sheet.InsertRows(Row, RowCount);
            else if (RowCount == sheet.RowCount) sheet.InsertColumns(Column, ColumnCount);
            else throw new NotSupportedException("Only entire rows or columns can be inserted.");
        }

        public void Delete()
        {
            if (ColumnCount == sheet.ColumnCount) sheet.DeleteRows(Row, RowCount);
            else if (RowCount == sheet.RowCount) sheet.DeleteColumns(Column, ColumnCount);
            else throw new NotSupportedException("Only entire rows or columns can be deleted.");
        }

        private void Each(Action<int, int> action, bool usedOnly = false)
        {
            int lastRow = Row + RowCount - 1, lastCol = Column + ColumnCount - 1;
            if (usedOnly)
            {
                sheet.GetUsedBounds(out int ur, out int uc);
                lastRow = Math.Min(lastRow, ur);
                lastCol = Math.Min(lastCol, uc);
            }
            for (int r = Row; r <= lastRow; r++)
                for (int c = Column; c <= lastCol; c++)
                    action(r, c);
        }

        public override string ToString() => Address;
    }
}
