/*
 * Presents a rectangular block of a worksheet, and optionally further blocks, as an IRange. Each
 * member turns into calls on the sheet: values and formulas, styles through ModifyStyle, sizes,
 * visibility and merges through the LayoutManager, selection through the View, and tables, pivot
 * tables and filters. Getters mostly read the first cell, while setters apply to every cell of the
 * block. A range holds only the sheet, its bounds and the optional areas, and never changes after
 * it is built. Indexers, EntireRow, EntireColumn and Resize all create new ranges, which pass the
 * same bounds check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A block of cells of a <see cref="Worksheet"/>.</summary>
    internal sealed partial class WorksheetRange : StyleTarget, IRange
    {
        private readonly Worksheet sheet;

        internal WorksheetRange(Worksheet sheet, int row, int column, int rowCount, int columnCount)
        {
            // Every range lies inside the sheet and has at least one row and one column. For
            // example, row 1048575 with rowCount 2 reaches 1048577, which is beyond the 1048576
            // rows of a default sheet, so it throws.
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

        /// <summary>
        /// This is null for a single block. Areas, Select, Copy, Clear(options) and SparklineGroups
        /// use all the blocks; every other member uses only the first block.
        /// </summary>
        private readonly Reference[] areas;

        public IWorksheet Worksheet => sheet;

        public int Row { get; }

        public int Column { get; }

        public int RowCount { get; }

        public int ColumnCount { get; }

        public object Value
        {
            get
            {
                // A single cell gives its value as it is. Any larger block gives a 2D array of the
                // same shape, read cell by cell.
                if (RowCount == 1 && ColumnCount == 1) return sheet.GetValue(Row, Column);
                var a = new object[RowCount, ColumnCount];
                for (int i = 0; i < RowCount; i++)
                    for (int j = 0; j < ColumnCount; j++)
                        a[i, j] = sheet.GetValue(Row + i, Column + j);
                return a;
            }
            set
            {
                // The array sets its own extent from the top-left cell, so a 3 by 3 array given to
                // a 1 by 1 range fills nine cells. A single value is written to every cell, and
                // each write changes the workbook.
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
            // A cell without a formula reports its value as text, and an empty cell reports an
            // empty string.
            get => sheet.GetFormula(Row, Column) ?? Conversion(sheet.GetValue(Row, Column));
            set
            {
                // Text that does not start with '=' is stored as a plain value, and null clears
                // the cells.
                if (value == null || !value.StartsWith("=", StringComparison.Ordinal))
                {
                    Value = value;
                    return;
                }
                // Parsed once for the first cell; relative references then move with each cell.
                var expr = sheet.Workbook.FormulaEngine.Parse(value, sheet, Row, Column);
                // SetExpression also clears each cell's value and forces its result to be computed
                // again.
                for (int i = 0; i < RowCount; i++)
                    for (int j = 0; j < ColumnCount; j++)
                        sheet.SetExpression(Row + i, Column + j, expr);
            }
        }

        /// <summary>
        /// A null value gives an empty string; any other value uses CellValue's text form.
        /// </summary>
        private static string Conversion(object v) => v == null ? string.Empty : new CellValue(v).ToString();

        /// <summary>The first cell's value as shown; set: each cell takes the value the text stands for, as if typed.</summary>
        public string Text
        {
            get => sheet.GetText(Row, Column);
            set
            {
                // Each cell parses the text at its own position, so one input can give different
                // values in different cells.
                for (int i = 0; i < RowCount; i++)
                    for (int j = 0; j < ColumnCount; j++)
                        sheet.SetValue(Row + i, Column + j, sheet.ParseInput(Row + i, Column + j, value));
            }
        }

        public string NumberFormat
        {
            // The getter uses the first cell's composed style, so it reports a format inherited
            // from a row, a column or Normal.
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

        /// <summary>
        /// Read gives the first cell's composed style, which the alignment getters use.
        /// </summary>
        internal override StyleFormat Read() => sheet.GetStyleFormat(Row, Column, true);

        /// <summary>
        /// Modify hands the style change to the sheet. Over whole rows or columns, the sheet
        /// changes the row or column styles instead of creating a style for every cell.
        /// </summary>
        internal override void Modify(StyleModifier modifier) => sheet.ModifyStyle(Row, Column, RowCount, ColumnCount, modifier);

        public IFont Font => new FontAccessor(this);

        public IInterior Interior => new InteriorAccessor(this, sheet.Workbook);

        public IBorders Borders => new BorderAccessor(this);

        public IRange Cells => this;

        /// <summary>
        /// The offsets count from this range's top-left cell and are not limited to the range. For
        /// a range at B3, [2, 0] is B5.
        /// </summary>
        public IRange this[int row, int column] => new WorksheetRange(sheet, Row + row, Column + column, 1, 1);

        public IRange this[string address]
        {
            get
            {
                RangeReference r = default(RangeReference);
                string text = address?.Trim() ?? string.Empty;
                // The address is parsed relative to A1 and then shifted by this range's origin, so
                // "A1" on a range at C2 gives C2.
                if (!FormulaEngine.TryParseA1Reference(text, 0, 0, ref r))
                    throw new ArgumentException("Not a cell address: " + address, nameof(address));
                var abs = r.GetAbsoluteReference(0, 0);
                // A row of -1 marks a whole-column reference, and it spans every row of the sheet.
                // A column of -1 does the same for a whole-row reference.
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
            // Values are cleared only up to the sheet's used bounds. The cell styles are then
            // removed over the whole block, including the row or column styles of whole rows or
            // columns.
            Each((r, c) => sheet.SetValue(r, c, null), true);
            sheet.ClearStyle(Row, Column, RowCount, ColumnCount);
        }

        /// <summary>
        /// Clearing a value also removes its formula, but styles are kept.
        /// </summary>
        public void ClearContents() => Each((r, c) => sheet.SetValue(r, c, null), true);

        public void Insert()
        {
            // A block as wide as the sheet inserts rows, even when it is also as tall as the
            // sheet. A full-height block inserts columns, and any other block throws.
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

        /// <summary>
        /// With usedOnly set, the loop stops at the last row and column that hold a value or
        /// formula. On an empty sheet both bounds are -1, so nothing runs. For A1:Z100 with the
        /// last use at row 9, column 3, it visits rows 0 to 9 and columns 0 to 3.
        /// </summary>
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

        public int Row2 => Row + RowCount - 1;

        public int Column2 => Column + ColumnCount - 1;

        private Reference Block => new Reference(Row, Column, Row2, Column2);

        public IRange this[int row, int column, int row2, int column2]
        {
            get
            {
                // A negative row or column selects all rows or columns of the sheet. The corners
                // may come in any order: rows 3 and 1 on a range at row 10 give rows 11 to 13.
                int r1 = row < 0 ? 0 : Row + row, r2 = row < 0 ? sheet.RowCount - 1 : Row + row2;
                int c1 = column < 0 ? 0 : Column + column, c2 = column < 0 ? sheet.ColumnCount - 1 : Column + column2;
                return new WorksheetRange(sheet, Math.Min(r1, r2), Math.Min(c1, c2), Math.Abs(r2 - r1) + 1, Math.Abs(c2 - c1) + 1);
            }
        }

        /// <summary>
        /// Each call builds new range objects for the blocks.
        /// </summary>
        public IReadOnlyList<IRange> Areas => areas == null
            ? new IRange[] { this }
            : areas.Select(a => (IRange)new WorksheetRange(sheet, a.Row, a.Column, a.RowCount, a.ColumnCount)).ToArray();

        public HorizontalAlignment HorizontalAlignment
        {
            // Alignment getters read the first cell's composed style, and the setters change every
            // cell of the block.
            get => Read().Alignment.HAlignment;
            set => Modify((ref StyleFormat f) => f.Alignment.HAlignment = value);
        }

        public VerticalAlignment VerticalAlignment
        {
            get => Read().Alignment.VAlignment;
            set => Modify((ref StyleFormat f) => f.Alignment.VAlignment = value);
        }

        public int IndentLevel
        {
            get => Read().Alignment.Indent;
            set => Modify((ref StyleFormat f) => f.Alignment.Indent = value);
        }

        public bool WrapText
        {
            get => Read().Alignment.WrapText;
            set => Modify((ref StyleFormat f) => f.Alignment.WrapText = value);
        }

        /// <summary>
        /// Full height but not full width. A range covering the whole sheet counts as rows here.
        /// </summary>
        private bool IsEntireColumns => RowCount == sheet.RowCount && ColumnCount < sheet.ColumnCount;

        public bool Hidden
        {
            // The range counts as hidden only when every one of its columns, or every one of its
            // rows, is hidden. A single visible one makes it false.
            get
            {
                var layout = sheet.LayoutManager;
                if (IsEntireColumns)
                {
                    for (int c = Column; c <= Column2; c++) if (layout.IsColumnVisible(c)) return false;
                    return true;
                }
                for (int r = Row; r <= Row2; r++) if (layout.IsRowVisible(r)) return false;
                return true;
            }
            set
            {
                var layout = sheet.LayoutManager;
                if (IsEntireColumns)
                    for (int c = Column; c <= Column2; c++) layout.SetColumnVisible(c, !value);
                else
                    for (int r = Row; r <= Row2; r++) layout.SetRowVisible(r, !value);
            }
        }

        public double ColumnWidth
        {
            get => sheet.LayoutManager.GetColumnSize(Column);
            // The width is rounded to an integer before it is stored, and Math.Round rounds 12.5
            // to 12. The getter reports only the first column.
            set { for (int c = Column; c <= Column2; c++) sheet.LayoutManager.SetColumnWidth(c, (int)Math.Round(value)); }
        }

        public double RowHeight
        {
            get => sheet.LayoutManager.GetRowSize(Row);
            set { for (int r = Row; r <= Row2; r++) sheet.LayoutManager.SetRowHeight(r, (int)Math.Round(value)); }
        }

        public double Height
        {
            get
            {
                // Adds up GetRowHeight for each row of the range, which differs from RowHeight's
                // GetRowSize of the first row.
                double h = 0;
                for (int r = Row; r <= Row2; r++) h += sheet.LayoutManager.GetRowHeight(r);
                return h;
            }
        }

        /// <summary>
        /// The cast yields null when the first cell's comment is not of that kind.
        /// </summary>
        public IComment Comment => sheet.GetComment(Row, Column) as IComment;

        public ICommentThreaded CommentThreaded => sheet.GetComment(Row, Column) as ICommentThreaded;

        public IValidation Validation => sheet.DataValidations[Row, Column] as IValidation;

        /// <summary>
        /// Gives the merged block that contains the first cell, or the first cell alone.
        /// </summary>
        public IRange MergeArea => sheet.LayoutManager.FindMergedCell(Row, Column, out var block)
            ? new WorksheetRange(sheet, block.Row, block.Column, block.RowCount, block.ColumnCount)
            : new WorksheetRange(sheet, Row, Column, 1, 1);

        public bool MergeCells => sheet.LayoutManager.FindMergedCell(Row, Column, out _);

        public bool HasArray
        {
            get
            {
                sheet.GetExpression2(Row, Column, out bool isArray);
                return isArray;
            }
        }

        public IRange CurrentArray
        {
            get
            {
                // Returns the array block of the first cell's formula, or null when it is not part
                // of an array.
                sheet.GetFormula(Row, Column, out bool isArray, out RangeReference array, false, out _);
                return isArray ? sheet.Range(array) : null;
            }
        }

        public string FormulaArray => HasArray ? Formula : null;

        /// <summary>
        /// The bounds are inclusive and cover the first block only.
        /// </summary>
        public bool Contains(int row, int column) => row >= Row && row <= Row2 && column >= Column && column <= Column + ColumnCount - 1;

        public ITable Table => sheet.Tables.Find(Row, Column);

        /// <summary>
        /// Only the range's rows and its first column are passed on as the source.
        /// </summary>
        public void TextToColumns(int destinationRow, int destinationColumn, TextParsingType parsingType, TextQualifier textQualifier,
                                  bool consecutiveDelimiter, bool tab, bool semicolon, bool comma, bool space, bool other, char otherChar,
                                  Tuple<int, ColumnDataType>[] fieldInfo, char decimalSeparator, char thousandsSeparator, bool trailingMinusNumbers)
            => sheet.TextToColumns(Row, Column, RowCount, destinationRow, destinationColumn, parsingType, textQualifier, consecutiveDelimiter,
                                   tab, semicolon, comma, space, other, otherChar, fieldInfo, decimalSeparator, thousandsSeparator, trailingMinusNumbers);

        public API.PivotTables.IPivotCell PivotCell => (PivotTable as PivotTable)?.GetPivotCell(Row, Column);

        public IPivotField PivotField => PivotCell?.PivotField;

        public IPivotItem PivotItem => (PivotCell as PivotTable.PivotCell)?.PivotItem;

        public IPivotTable PivotTable
        {
            get
            {
                // Returns the first pivot table, in the sheet's order, whose TableRange contains
                // the first cell.
                var tables = sheet.PivotTables;
                for (int i = 0; i < tables.Count; i++)
                {
                    var area = tables[i].TableRange;
                    if (area != null && new Reference(area.Row, area.Column, area.Row + area.RowCount - 1, area.Column + area.ColumnCount - 1).Contains(Row, Column))
                        return tables[i];
                }
                return null;
            }
        }

        /// <summary>
        /// Covers all blocks, or just this one when there are no areas.
        /// </summary>
        public SparklineGroups SparklineGroups => new SparklineGroups(sheet, areas ?? new[] { Block });

        public string FormulaR1C1 => sheet.GetFormula(Row, Column, out _, out _, false, out _) ?? Conversion(sheet.GetValue(Row, Column));

        public string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle referenceStyle, bool external, IRange relativeTo)
        {
            // A1 text uses base 0, so its relative parts equal the absolute coordinates. R1C1 text
            // with relativeTo stores offsets instead. For C5 (4, 2) relative to B2 (1, 1), the
            // offsets are 3 and 1.
            var relation = (rowAbsolute ? CellRelation.Absolute : CellRelation.RowRelative) | (columnAbsolute ? CellRelation.Absolute : CellRelation.ColumnRelative);
            // Relative parts are offsets from the base cell: A1 text is written for A1 itself, R1C1 text for relativeTo.
            int baseRow = referenceStyle == ReferenceStyle.R1C1 && relativeTo != null ? relativeTo.Row : 0;
            int baseColumn = referenceStyle == ReferenceStyle.R1C1 && relativeTo != null ? relativeTo.Column : 0;
            var reference = new RangeReference(
                rowAbsolute ? Row : Row - baseRow, columnAbsolute ? Column : Column - baseColumn, relation,
                rowAbsolute ? Row2 : Row2 - baseRow, columnAbsolute ? Column2 : Column2 - baseColumn, relation);
            // The sheet is passed as the reference source only when external is set.
            IReferenceSource source = external ? sheet : null;
            return referenceStyle == ReferenceStyle.R1C1 ? FormulaEngine.UnparseR1C1Reference(reference, source, null) : FormulaEngine.UnparseA1Reference(reference, source, null);
        }

        public void Select()
        {
            // Adds each block to the selection, flagging the first and the last block. The active
            // cell is then set to the top-left cell of the first block.
            var blocks = areas ?? new[] { Block };
            for (int i = 0; i < blocks.Length; i++)
                sheet.View.AddSelection(blocks[i].Row, blocks[i].Column, blocks[i].Row2, blocks[i].Column2, i == blocks.Length - 1, i == 0);
            sheet.View.SetActiveCell(blocks[0].Row, blocks[0].Column, false, false);
        }

        public void Activate() => sheet.View.SetActiveCell(Row, Column);

        public void Merge(bool across, bool dropValues, bool notify)
        {
            // ThrowIfFailed turns a failed merge into an exception.
            sheet.LayoutManager.Merge(Row, Column, Row2, Column2, across, true, false, dropValues, notify, false).ThrowIfFailed();
        }

        public void AutoFit(bool columns, bool rows)
        {
            // A 1 by 1 bitmap supplies the Graphics object that measures the text.
            using (var bitmap = new System.Drawing.Bitmap(1, 1))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                sheet.GetUsedBounds(out int lastRow, out int lastColumn);
                var widths = new Dictionary<int, int>();
                var heights = new Dictionary<int, int>();
                // Only cells inside the used bounds with non-empty shown text are measured. The
                // measuring font takes only the name, size and bold.
                for (int r = Row; r <= Math.Min(Row2, lastRow); r++)
                    for (int c = Column; c <= Math.Min(Column2, lastColumn); c++)
                    {
                        string text = sheet.GetText(r, c);
                        if (string.IsNullOrEmpty(text)) continue;
                        var font = sheet.GetEffectiveStyle(r, c).Font.Fallback();
                        using (var gdi = new System.Drawing.Font(font.Name, (float)font.Size, font.Bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point))
                        {
                            var size = graphics.MeasureString(text, gdi);
                            // Padding is added to the measurement. For example, a width of 40.2
                            // becomes 47 and a height of 15.1 becomes 18. Each column keeps its
                            // widest cell and each row its tallest.
                            int w = (int)Math.Ceiling(size.Width) + 6, h = (int)Math.Ceiling(size.Height) + 2;
                            if (!widths.TryGetValue(c, out int ow) || w > ow) widths[c] = w;
                            if (!heights.TryGetValue(r, out int oh) || h > oh) heights[r] = h;
                        }
                    }
                // Columns with no measured text go back to the default width, and measured columns
                // may end up narrower than the default.
                if (columns)
                    for (int c = Column; c <= Column2; c++)
                        sheet.LayoutManager.SetColumnWidth(c, widths.TryGetValue(c, out int w) ? w : sheet.LayoutManager.DefaultColumnWidth);
                if (rows)
                    for (int r = Row; r <= Row2; r++)
                        sheet.LayoutManager.SetRowHeight(r, heights.TryGetValue(r, out int h) ? Math.Max(h, sheet.LayoutManager.DefaultRowHeight) : sheet.LayoutManager.DefaultRowHeight);
            }
        }

        public void AutoFilter(bool remove, bool notify)
        {
            // A table that holds the first cell takes precedence over the sheet's own filter, both
            // for removing and for adding.
            var table = sheet.Tables.Find(Row, Column);
            if (remove)
            {
                if (table != null) table.AutoFilter?.Delete();
                else sheet.AutoFilter?.Delete();
            }
            else if (table != null)
            {
                table.AutoFilter = table.AutoFilter ?? table.CreateAutoFilterInternal();
                table.ShowAutoFilter = true;
            }
            else
                sheet.CreateAutoFilter(Row, Column, Row2, Column2);
            if (notify) sheet.WorkbookSet?.NotifyState(new UI.WorksheetStateEventArgs { Filter = true });
        }

        public void Copy(bool cut, bool notify)
        {
            var blocks = areas ?? new[] { Block };
            sheet.WorkbookSet?.StartClipboardUI(blocks.Select(b => new WorksheetReference(sheet, b)).ToArray(), cut);
        }

        public void Clear(ManipulationOptions options)
        {
            // Clears every block with the same options.
            foreach (var b in areas ?? new[] { Block })
                sheet.Clear(b.Row, b.Column, b.RowCount, b.ColumnCount, options);
        }

        public void ApplyNumberFormat(NumberFormat format) => Modify((ref StyleFormat f) => f.NumberFormat = format);

        public void ApplyStyleFormat(ref StyleFormat format)
        {
            // A ref parameter cannot be captured by a lambda, so the format is copied first.
            // Merging with true lets the given format's set parts override those of each cell.
            var given = format;
            Modify((ref StyleFormat f) => f.Merge(given, true));
        }

        /// <summary>
        /// Keeps the top-left cell. The new size must still fit in the sheet.
        /// </summary>
        public IRange Resize(int rowCount, int columnCount) => new WorksheetRange(sheet, Row, Column, rowCount, columnCount);

        /// <summary>
        /// Relative A1 text without the sheet name.
        /// </summary>
        public override string ToString() => Address(false, false, ReferenceStyle.A1, false, null);
    }
}
