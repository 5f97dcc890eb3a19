using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// What the grid asks of any worksheet (its own sheets and their header areas alike): data scans,
    /// array formulas, automatic row heights, cut and paste checks, style ids, copies of a sheet's
    /// contents and styles, and formula text.
    /// </summary>
    public static class WorksheetExtension
    {
        #region data scans

        /// <summary>An enumerator of the cells with the contents asked for.</summary>
        public static WorksheetDataEnumerator CreateDataEnumerator(this Worksheet sheet, IncludeContents contents)
        {
            return new WorksheetDataEnumerator(sheet, contents);
        }

        /// <summary>An enumerator of the places with a style id of the kind.</summary>
        public static WorksheetStyleEnumerator CreateStyleEnumerator(this Worksheet sheet, WorksheetStyleEnumerator.Filter filter)
        {
            return new WorksheetStyleEnumerator(sheet, filter);
        }

        /// <summary>True when no cell holds a value or a formula.</summary>
        public static bool IsDataEmpty(Worksheet sheet)
        {
            return sheet == null || sheet.IsDataEmpty();
        }

        /// <summary>One past the last row holding a value or a formula.</summary>
        public static int GetDataRowCount(Worksheet sheet)
        {
            return sheet == null ? 0 : sheet.LastNonEmptyDataRow() + 1;
        }

        /// <summary>One past the last column holding a value or a formula.</summary>
        public static int GetDataColumnCount(Worksheet sheet)
        {
            return sheet == null ? 0 : sheet.LastNonEmptyDataColumn() + 1;
        }

        public static bool HasAnyCellInRowGotData(Worksheet sheet, int row, bool includeFormulas)
        {
            return sheet != null && sheet.HasAnyCellInRowGotData(row, includeFormulas);
        }

        public static int NextNonEmptyDataRow(Worksheet sheet, int row, bool includeFormulas)
        {
            return sheet == null ? -1 : sheet.NextNonEmptyDataRow(row, includeFormulas);
        }

        public static int NextNonEmptyDataColumnInRow(Worksheet sheet, int row, int column, bool includeFormulas)
        {
            return sheet == null ? -1 : sheet.NextNonEmptyDataColumnInRow(row, column, includeFormulas);
        }

        /// <summary>
        /// The next row after <paramref name="row"/> whose cell in the column holds data, -1 when none;
        /// <paramref name="result"/> tells the value found there.
        /// </summary>
        public static int NextNonEmptyDataRowInColumn(this Worksheet sheet, int column, int row, ref NextNonResult result, bool includeFormulas)
        {
            for (int r = sheet.NextNonEmptyDataRow(row, includeFormulas); r >= 0; r = sheet.NextNonEmptyDataRow(r, includeFormulas))
            {
                if (sheet.HasCellGotData(r, column, includeFormulas))
                {
                    if (result == null)
                        result = new NextNonResult();
                    result.Value = sheet.GetValue(r, column);
                    return r;
                }
            }
            return -1;
        }

        /// <summary>The row before <paramref name="row"/> nearest to it that holds data (-1 for none; a negative row starts from the end).</summary>
        public static int PreviousNonEmptyRowInDataStorage(this Worksheet sheet, int row, bool includeFormulas)
        {
            int start = row < 0 ? sheet.RowCount : row;
            int found = -1;
            for (int r = sheet.NextNonEmptyDataRow(-1, includeFormulas); r >= 0 && r < start; r = sheet.NextNonEmptyDataRow(r, includeFormulas))
                found = r;
            return found;
        }

        /// <summary>The column before <paramref name="column"/> nearest to it holding data in the row (-1 for none; a negative column starts from the end).</summary>
        public static int PreviousNonEmptyColumnInRowInDataStorage(this Worksheet sheet, int row, int column, bool includeFormulas = true)
        {
            int start = column < 0 ? sheet.ColumnCount : column;
            int found = -1;
            for (int c = sheet.NextNonEmptyDataColumnInRow(row, -1, includeFormulas); c >= 0 && c < start; c = sheet.NextNonEmptyDataColumnInRow(row, c, includeFormulas))
                found = c;
            return found;
        }

        /// <summary>The last row of the column's data block, going down from the top (the last row with data when <paramref name="contiguous"/> is false).</summary>
        public static int GetEndRowIndexInColumn(this Worksheet sheet, int column, bool contiguous)
        {
            int last = -1;
            for (int r = sheet.NextNonEmptyDataRow(-1); r >= 0; r = sheet.NextNonEmptyDataRow(r))
            {
                if (!sheet.HasCellGotData(r, column))
                    continue;
                if (contiguous && last >= 0 && r != last + 1)
                    break;
                last = r;
            }
            return last;
        }

        /// <summary>The last column of the row holding data.</summary>
        public static int GetEndColumnIndexInRow(this Worksheet sheet, int row)
        {
            return sheet.PreviousNonEmptyColumnInRowInDataStorage(row, -1);
        }

        #endregion

        #region formulas

        /// <summary>The text of a formula for the cell (row, column), without the equal sign.</summary>
        public static string UnParseFormula(this Worksheet sheet, Expression expression, int row, int column, bool r1c1, bool ignoreError = false)
        {
            if (expression == null)
                return null;
            var wrapped = expression as RowColumnFormulaWrapGCExpression;
            if (wrapped != null)
                expression = wrapped.WrapGCExpression;
            try
            {
                return sheet.UnparseFormula(expression, row, column, !r1c1);
            }
            catch (Exception) when (ignoreError)
            {
                return string.Empty;
            }
        }

        /// <summary>The formula of the cell (with the equal sign, A1 when <paramref name="a1"/>), telling whether it is part of an array formula and of which block.</summary>
        public static string GetFormula(Worksheet sheet, int row, int column, out bool isArrayFormula, out RangeReference arrayRange, bool a1, out bool isSpilled)
        {
            return sheet.GetFormula(row, column, out isArrayFormula, out arrayRange, a1, out isSpilled);
        }

        /// <summary>True when any cell of the sheet is part of an array formula.</summary>
        public static bool ContainArrayFormula(this Worksheet sheet)
        {
            return sheet.ContainArrayFormula(0, 0, sheet.RowCount, sheet.ColumnCount);
        }

        /// <summary>True when any cell of the block is part of an array formula.</summary>
        public static bool ContainArrayFormula(this Worksheet sheet, int row, int column, int rowCount, int columnCount)
        {
            foreach (var cell in FormulaCells(sheet, row, column, rowCount, columnCount))
            {
                bool isArray;
                sheet.GetExpression2(cell.Item1, cell.Item2, out isArray);
                if (isArray)
                    return true;
            }
            return false;
        }

        /// <summary>True when the block holds (a part of) an array formula over more than one cell.</summary>
        public static bool ContainMultiCellsArrayFormula(this Worksheet sheet, int row, int column, int rowCount, int columnCount)
        {
            foreach (var block in ArrayBlocks(sheet, row, column, rowCount, columnCount))
                if (block.Row != block.Row2 || block.Column != block.Column2)
                    return true;
            return false;
        }

        /// <summary>The blocks of the array formulas of the sheet.</summary>
        public static RangeReference[] GetAllArrayFormulaInSheet(this Worksheet sheet, out int length)
        {
            var blocks = new List<RangeReference>(ArrayBlocks(sheet, 0, 0, sheet.RowCount, sheet.ColumnCount));
            length = blocks.Count;
            return blocks.ToArray();
        }

        /// <summary>
        /// Clears the array formulas lying wholly inside the block. An array formula only partly inside
        /// stops it (false) unless <paramref name="ignorePartial"/>; <paramref name="notify"/> tells the
        /// UI of the cleared cells.
        /// </summary>
        public static bool ClearAllArrayFormulaInRange(this Worksheet sheet, int row, int column, int rowCount, int columnCount, bool ignorePartial, bool notify)
        {
            int row2 = row + rowCount - 1, column2 = column + columnCount - 1;
            var blocks = new List<RangeReference>(ArrayBlocks(sheet, row, column, rowCount, columnCount));
            foreach (RangeReference block in blocks)
            {
                bool inside = block.Row >= row && block.Row2 <= row2 && block.Column >= column && block.Column2 <= column2;
                if (!inside && !ignorePartial)
                    return false;
            }
            foreach (RangeReference block in blocks)
            {
                bool inside = block.Row >= row && block.Row2 <= row2 && block.Column >= column && block.Column2 <= column2;
                if (inside || ignorePartial)
                    sheet.Clear(block.Row, block.Column, block.Row2 - block.Row + 1, block.Column2 - block.Column + 1, ManipulationOptions.Formulas | ManipulationOptions.ArrayMember);
            }
            return true;
        }

        private static IEnumerable<Tuple<int, int>> FormulaCells(Worksheet sheet, int row, int column, int rowCount, int columnCount)
        {
            var cells = new WorksheetDataEnumerator(sheet, IncludeContents.None, row, column, row + rowCount - 1, column + columnCount - 1);
            while (cells.MoveNext())
                yield return Tuple.Create(cells.RowIndex, cells.ColumnIndex);
        }

        private static IEnumerable<RangeReference> ArrayBlocks(Worksheet sheet, int row, int column, int rowCount, int columnCount)
        {
            var seen = new HashSet<RangeReference>();
            foreach (var cell in FormulaCells(sheet, row, column, rowCount, columnCount))
            {
                bool isArray, spilled;
                RangeReference block;
                sheet.GetFormula(cell.Item1, cell.Item2, out isArray, out block, false, out spilled);
                if (isArray && seen.Add(block))
                    yield return block;
            }
        }

        #endregion

        #region row heights

        /// <summary>
        /// The heights of the rows from <paramref name="row"/> to <paramref name="row2"/> that fit their
        /// contents (-1 for the others, or for all of them when <paramref name="autoOnly"/> is false and the
        /// row has a height of its own), kept to be given back by <see cref="SetAutoHeights"/>.
        /// </summary>
        public static int[] GetAutoHeights(this Worksheet sheet, int row, int row2, bool autoOnly = true)
        {
            if (row2 < row)
                return new int[0];
            var layout = sheet.LayoutManager;
            var heights = new int[row2 - row + 1];
            for (int r = row; r <= row2; r++)
                heights[r - row] = layout.IsAutoRowHeight(r) || !autoOnly ? layout.GetRowSize(r) : -1;
            return heights;
        }

        /// <summary>Gives the rows from <paramref name="row"/> on the heights <see cref="GetAutoHeights"/> kept.</summary>
        public static void SetAutoHeights(this Worksheet sheet, int[] heights, int row)
        {
            if (heights == null)
                return;
            var layout = sheet.LayoutManager;
            for (int i = 0; i < heights.Length; i++)
            {
                if (heights[i] < 0)
                    continue;
                layout.SetAutoRowHeight(row + i, heights[i]);
            }
        }

        #endregion

        #region cell formats set by editing

        /// <summary>Makes the text of the cell wrap (or not).</summary>
        public static void SetWrapText(this Worksheet sheet, int row, int column, bool wrap)
        {
            StyleFormat format = sheet.GetStyleFormat(row, column, false);
            format.Alignment.WrapText = wrap;
            format.Applyment |= StyleFormatApplyment.Alignment;
            sheet.SetStyleFormat(row, column, 1, 1, format);
        }

        /// <summary>Marks the cell's text as typed after an apostrophe (kept as text), or not.</summary>
        public static void SetQuotePrefix(this Worksheet sheet, int row, int column, bool quotePrefix)
        {
            StyleFormat format = sheet.GetStyleFormat(row, column, false);
            format.QuotePrefix = quotePrefix;
            sheet.SetStyleFormat(row, column, 1, 1, format);
        }

        /// <summary>The number format the cell has of its own (not from its row, column or style), or null.</summary>
        public static NumberFormat GetManualFlattenCellNumberFormat(this Worksheet sheet, int row, int column)
        {
            StyleFormat format = sheet.GetStyleFormat(row, column, false);
            return format.NumberFormat.IsEmpty() ? null : format.NumberFormat;
        }

        #endregion

        /// <summary>
        /// Of the columns <paramref name="columns"/> (sorted), the next after position
        /// <paramref name="position"/> whose cell in the row holds the contents asked for; -1 when none.
        /// </summary>
        public static int NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(this Worksheet sheet, int row, List<int> columns, ref int position, IncludeContents contents)
        {
            for (int i = position + 1; columns != null && i < columns.Count; i++)
                if (Holds(sheet, row, columns[i], contents))
                {
                    position = i;
                    return columns[i];
                }
            position = columns == null ? -1 : columns.Count;
            return -1;
        }

        /// <summary>As <see cref="NextNonEmptyColumnInRowInDataStorageFromSortedListIndex"/>, backwards.</summary>
        public static int PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(this Worksheet sheet, int row, List<int> columns, ref int position, IncludeContents contents)
        {
            for (int i = Math.Min(position, columns == null ? 0 : columns.Count) - 1; i >= 0; i--)
                if (Holds(sheet, row, columns[i], contents))
                {
                    position = i;
                    return columns[i];
                }
            position = -1;
            return -1;
        }

        private static bool Holds(Worksheet sheet, int row, int column, IncludeContents contents)
        {
            if ((contents & IncludeContents.Formula) != 0 && sheet.HasFormula(row, column))
                return true;
            return (contents & IncludeContents.Value) != 0 && sheet.HasCellGotData(row, column, false);
        }

        /// <summary>The text of a formula for the cell (row, column), in the workbook set's reference style.</summary>
        public static string UnParseScExpression(this Worksheet sheet, Expression expression, int row, int column)
        {
            bool r1c1 = sheet.WorkbookSet != null && sheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
            return sheet.UnParseFormula(expression, Math.Max(0, row), Math.Max(0, column), r1c1);
        }

        #region style ids

        public static int GetDirectStyleId(Worksheet sheet, int row, int column)
        {
            var spreadSheet = sheet as SpreadWorksheet;
            return spreadSheet == null ? SpreadWorkbook.NoStyle : spreadSheet.GetDirectStyleId(row, column);
        }

        public static object GetStyleInfo(Worksheet sheet, int styleId, bool copy)
        {
            var spreadSheet = sheet as SpreadWorksheet;
            return spreadSheet == null ? null : spreadSheet.GetStyleInfo(styleId, copy);
        }

        /// <summary>
        /// Copies the style ids of one sheet to another (of the same or another grid workbook, where
        /// the styles are registered anew); <paramref name="styleIdMap"/> maps the source ids to the
        /// target's, <paramref name="parseFormatIds"/> lists the ids whose formatter came along.
        /// </summary>
        public static void SpreadWinStyleCopyTo(this Worksheet source, Worksheet target, out int[] styleIdMap, out int[] parseFormatIds)
        {
            var from = source as SpreadWorksheet;
            var to = target as SpreadWorksheet;
            var fromBook = source == null ? null : source.Workbook as SpreadWorkbook;
            var toBook = target == null ? null : target.Workbook as SpreadWorkbook;
            int count = fromBook == null ? 0 : fromBook.StyleCount;
            styleIdMap = new int[count];
            var formatted = new List<int>();
            for (int id = 0; id < count; id++)
            {
                if (fromBook == toBook)
                {
                    styleIdMap[id] = id;
                }
                else
                {
                    string name;
                    StyleFormat format = fromBook.GetStyleFormat(id);
                    styleIdMap[id] = toBook == null ? SpreadWorkbook.NoStyle
                        : fromBook.TryGetName(id, out name) && toBook.FindStyleId(name) != SpreadWorkbook.NoStyle ? toBook.FindStyleId(name)
                        : toBook.AddStyleFormat(format, fromBook.TryGetName(id, out name) ? name : null);
                }
                ISpreadWinNumberFormatExtendData data;
                if (fromBook.TryGetNumberFormatExtendData(id, out data))
                    formatted.Add(styleIdMap[id]);
            }
            parseFormatIds = formatted.ToArray();
            if (from == null || to == null)
                return;
            to.ClearStyleData(-1, -1, -1, -1);
            foreach (WorksheetStyleEnumerator.Filter filter in new[] { WorksheetStyleEnumerator.Filter.Column, WorksheetStyleEnumerator.Filter.Row, WorksheetStyleEnumerator.Filter.Cell })
                foreach (var item in from.GetStyleIds(filter))
                    to.SetDirectStyleId(item.Key.Item1, item.Key.Item2, item.Value >= 0 && item.Value < count ? styleIdMap[item.Value] : item.Value);
            to.SetDirectStyleId(-1, -1, Map(styleIdMap, from.GetDirectStyleId(-1, -1)));
        }

        private static int Map(int[] map, int id)
        {
            return id >= 0 && id < map.Length ? map[id] : id;
        }

        /// <summary>
        /// Copies the contents (values and formulas), the sizes and the style ids of a sheet to another;
        /// <paramref name="styleIdMap"/> maps the style ids, <paramref name="extraMap"/> the formatter ids.
        /// </summary>
        public static void SpreadWinCopyTo(this Worksheet source, Worksheet target, out int[] styleIdMap, out int[] extraMap, bool includeDrawings)
        {
            target.RowCount = source.RowCount;
            target.ColumnCount = source.ColumnCount;
            var cells = new WorksheetDataEnumerator(source, IncludeContents.None);
            while (cells.MoveNext())
            {
                Expression expression = source.GetExpression(cells.RowIndex, cells.ColumnIndex);
                if (expression != null)
                    target.SetExpression(cells.RowIndex, cells.ColumnIndex, expression);
                else
                    target.SetValue(cells.RowIndex, cells.ColumnIndex, cells.Current);
            }
            var fromLayout = source.LayoutManager;
            var toLayout = target.LayoutManager;
            toLayout.DefaultRowHeight = fromLayout.DefaultRowHeight;
            toLayout.DefaultColumnWidth = fromLayout.DefaultColumnWidth;
            for (int r = 0; r < source.RowCount; r++)
            {
                if (fromLayout.GetRowSize(r) != fromLayout.DefaultRowHeight)
                    toLayout.SetRowHeight(r, fromLayout.GetRowSize(r));
                if (!fromLayout.IsRowVisible(r))
                    toLayout.SetRowHidden(r, true);
            }
            for (int c = 0; c < source.ColumnCount; c++)
            {
                if (fromLayout.GetColumnSize(c) != fromLayout.DefaultColumnWidth)
                    toLayout.SetColumnWidth(c, fromLayout.GetColumnSize(c));
                if (!fromLayout.IsColumnVisible(c))
                    toLayout.SetColumnHidden(c, true);
            }
            source.SpreadWinStyleCopyTo(target, out styleIdMap, out extraMap);
        }

        #endregion

        #region cut, paste and protection

        /// <summary>
        /// True (with the kind and text of the error) when cutting the block cannot be done: it cuts
        /// through an array formula or a merged block, or locked cells of a protected sheet.
        /// </summary>
        public static bool ShouldStopClipboardCutting(Worksheet sheet, int row, int column, int row2, int column2, ManipulationOptions options, Worksheet activeSheet, out Type exceptionType, out string message)
        {
            exceptionType = null;
            message = null;
            if (sheet == null)
                return false;
            foreach (RangeReference block in ArrayBlocks(sheet, row, column, row2 - row + 1, column2 - column + 1))
            {
                if (block.Row < row || block.Row2 > row2 || block.Column < column || block.Column2 > column2)
                {
                    exceptionType = typeof(InvalidOperationException);
                    message = Localization.Localizer.Exceptions.GetLocalizedText("Worksheet.ArrayFormulaPartly");
                    return true;
                }
            }
            if (sheet.IsProtected && sheet.ContainsLockedCell(row, column, row2 - row + 1, column2 - column + 1))
            {
                exceptionType = typeof(InvalidOperationException);
                message = Localization.Localizer.Exceptions.GetLocalizedText("Worksheet.Protected");
                return true;
            }
            return false;
        }

        /// <summary>
        /// True (with the kind and text of the error) when pasting over the block cannot be done: it
        /// would overwrite a part of an array formula, or locked cells of a protected sheet.
        /// </summary>
        public static bool ShouldStopClipboardPasting(Worksheet sheet, int row, int column, int row2, int column2, IList tables, IList references, IList formulas, IList mergedCells, Worksheet sourceSheet, out Type exceptionType, out string message)
        {
            return ShouldStopClipboardCutting(sheet, row, column, row2, column2, ManipulationOptions.All, sourceSheet, out exceptionType, out message);
        }

        /// <summary>Limits whole-sheet references to the part of the sheet in use (-1 bounds become the used bounds).</summary>
        public static void RefineAccessibleReferences(Worksheet sheet, Reference[] references)
        {
            if (references == null)
                return;
            for (int i = 0; i < references.Length; i++)
                sheet.RefineAccessibleRangeReference(ref references[i]);
        }

        #endregion
    }
}
