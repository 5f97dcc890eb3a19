using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A worksheet of the grid: a worksheet-model sheet of a grid workbook, made by the grid's factory.
    /// Besides the model's cell formats it keeps the grid's style ids: one for the sheet, one per row
    /// and column and one per cell (ids of the workbook's style store, int.MinValue for none); setting
    /// an id also gives the model the style format of that id, so the model formats and draws the
    /// cell as the grid styles it.
    /// </summary>
    public abstract partial class SpreadWorksheet : Worksheet
    {
        private int sheetStyleId = SpreadWorkbook.NoStyle;
        private readonly SortedDictionary<int, int> rowStyleIds = new SortedDictionary<int, int>();
        private readonly SortedDictionary<int, int> columnStyleIds = new SortedDictionary<int, int>();
        private readonly SortedDictionary<long, int> cellStyleIds = new SortedDictionary<long, int>();

        protected SpreadWorksheet(Workbook workbook, string name, WorksheetType type)
            : base(workbook, name)
        {
            Type = type;
        }

        /// <summary>A header or footer area of <paramref name="owner"/> (made by the grid's factory).</summary>
        protected SpreadWorksheet(Worksheet owner, WorksheetSubType subType)
            : base(owner, subType)
        {
            Type = WorksheetType.Worksheet;
        }

        /// <summary>The grid workbook the sheet belongs to (null for a sheet of another workbook).</summary>
        internal SpreadWorkbook SpreadBook => Workbook as SpreadWorkbook;

        private static long CellKey(int row, int column) => ((long)row << 32) | (uint)column;

        private static int KeyRow(long key) => (int)(key >> 32);

        private static int KeyColumn(long key) => (int)(key & 0xFFFFFFFF);

        #region style ids

        /// <summary>
        /// The style id set directly at a place: the sheet's for (-1, -1), a column's for (-1, c), a
        /// row's for (r, -1), else the cell's; int.MinValue when none is set there.
        /// </summary>
        internal int GetDirectStyleId(int row, int column)
        {
            int id;
            if (row < 0 && column < 0)
                return sheetStyleId;
            if (row < 0)
                return columnStyleIds.TryGetValue(column, out id) ? id : SpreadWorkbook.NoStyle;
            if (column < 0)
                return rowStyleIds.TryGetValue(row, out id) ? id : SpreadWorkbook.NoStyle;
            return cellStyleIds.TryGetValue(CellKey(row, column), out id) ? id : SpreadWorkbook.NoStyle;
        }

        /// <summary>The style id at a place (the same places as <see cref="GetDirectStyleId"/>).</summary>
        internal int GetStyleId(int row, int column)
        {
            return GetDirectStyleId(row, column);
        }

        /// <summary>
        /// Sets the style id at a place (int.MinValue clears it) and gives the model the style format of
        /// the id there. <paramref name="numberFormatChanged"/> tells that the number format changed, so
        /// the values there are formatted again.
        /// </summary>
        internal void SetDirectStyleId(int row, int column, int styleId, bool numberFormatChanged = false)
        {
            if (row < 0 && column < 0)
                sheetStyleId = styleId;
            else if (row < 0)
                Put(columnStyleIds, column, styleId);
            else if (column < 0)
                Put(rowStyleIds, row, styleId);
            else
                Put(cellStyleIds, CellKey(row, column), styleId);
            SpreadWorkbook book = SpreadBook;
            StyleFormat format = book != null ? book.GetStyleFormat(styleId) : StyleFormat.Empty;
            if (row >= 0 && column >= 0 && row < RowCount && column < ColumnCount)
                SetStyleFormat(row, column, 1, 1, format);
            if (numberFormatChanged && book != null)
                book.Invalidate();
        }

        private static void Put<TKey>(SortedDictionary<TKey, int> ids, TKey key, int styleId)
        {
            if (styleId == SpreadWorkbook.NoStyle)
                ids.Remove(key);
            else
                ids[key] = styleId;
        }

        /// <summary>The style id of a grid style set at a place (a named style's id for a style name).</summary>
        internal void SetStyleInfo(int row, int column, int styleId)
        {
            SetDirectStyleId(row, column, styleId, true);
        }

        /// <summary>The grid style (or the name of the named style, as a string) of an id; null for no style.</summary>
        internal object GetStyleInfo(int styleId, bool copy)
        {
            SpreadWorkbook book = SpreadBook;
            if (book == null)
                return null;
            string name;
            if (book.TryGetName(styleId, out name))
                return name;
            return book.GetStyleInfo(styleId);
        }

        /// <summary>The grid style (or named style name) set directly at a place, or null.</summary>
        internal object GetDirectStyleInfo(int row, int column)
        {
            int id = GetDirectStyleId(row, column);
            return id == SpreadWorkbook.NoStyle ? null : GetStyleInfo(id, false);
        }

        /// <summary>True when a style is set directly at the place.</summary>
        internal bool HasDirectStyleInfo(int row, int column)
        {
            return GetDirectStyleId(row, column) != SpreadWorkbook.NoStyle;
        }

        /// <summary>
        /// Of the columns <paramref name="columns"/> (sorted), the next after position
        /// <paramref name="position"/> whose cell in the row has a style id; -1 when none. The position
        /// moves to it.
        /// </summary>
        internal int NextNonEmptyColumnInRowInCellStylesFromSortedListIndex(int row, List<int> columns, ref int position)
        {
            for (int i = position + 1; columns != null && i < columns.Count; i++)
                if (GetDirectStyleId(row, columns[i]) != SpreadWorkbook.NoStyle)
                {
                    position = i;
                    return columns[i];
                }
            position = columns == null ? -1 : columns.Count;
            return -1;
        }

        /// <summary>As <see cref="NextNonEmptyColumnInRowInCellStylesFromSortedListIndex"/>, backwards.</summary>
        internal int PreviousNonEmptyColumnInRowInCellStylesFromSortedListIndex(int row, List<int> columns, ref int position)
        {
            for (int i = Math.Min(position, columns == null ? 0 : columns.Count) - 1; i >= 0; i--)
                if (GetDirectStyleId(row, columns[i]) != SpreadWorkbook.NoStyle)
                {
                    position = i;
                    return columns[i];
                }
            position = -1;
            return -1;
        }

        /// <summary>The worksheet style format of the style set directly at a place.</summary>
        internal StyleFormat GetDirectStyleFormat(int row, int column)
        {
            SpreadWorkbook book = SpreadBook;
            return book == null ? StyleFormat.Empty : book.GetStyleFormat(GetDirectStyleId(row, column));
        }

        /// <summary>Sets the named style of that name at a place (clears the place for an unknown name).</summary>
        internal void SetStyleName(int row, int column, string styleName)
        {
            SpreadWorkbook book = SpreadBook;
            SetDirectStyleId(row, column, book == null ? SpreadWorkbook.NoStyle : book.FindStyleId(styleName), true);
        }

        /// <summary>The id of the named style of that name, or int.MinValue.</summary>
        internal int FindStyleIdByName(string name)
        {
            SpreadWorkbook book = SpreadBook;
            return book == null ? SpreadWorkbook.NoStyle : book.FindStyleId(name);
        }

        /// <summary>
        /// Clears the style ids of a block; -1 as row (or column) with a count of -1 takes the whole
        /// columns (or rows); all four -1 clear the sheet's own style too.
        /// </summary>
        internal void ClearStyleData(int row, int column, int rowCount, int columnCount)
        {
            if (row < 0 && column < 0)
            {
                if (rowCount < 0 && columnCount < 0)
                {
                    sheetStyleId = SpreadWorkbook.NoStyle;
                    rowStyleIds.Clear();
                    columnStyleIds.Clear();
                    foreach (long key in new List<long>(cellStyleIds.Keys))
                        SetDirectStyleId(KeyRow(key), KeyColumn(key), SpreadWorkbook.NoStyle);
                }
                return;
            }
            if (row < 0)
            {
                RemoveRange(columnStyleIds, column, columnCount);
                foreach (long key in new List<long>(cellStyleIds.Keys))
                    if (KeyColumn(key) >= column && KeyColumn(key) < column + columnCount)
                        SetDirectStyleId(KeyRow(key), KeyColumn(key), SpreadWorkbook.NoStyle);
                return;
            }
            if (column < 0)
            {
                RemoveRange(rowStyleIds, row, rowCount);
                foreach (long key in new List<long>(cellStyleIds.Keys))
                    if (KeyRow(key) >= row && KeyRow(key) < row + rowCount)
                        SetDirectStyleId(KeyRow(key), KeyColumn(key), SpreadWorkbook.NoStyle);
                return;
            }
            foreach (long key in new List<long>(cellStyleIds.Keys))
            {
                int r = KeyRow(key), c = KeyColumn(key);
                if (r >= row && r < row + rowCount && c >= column && c < column + columnCount)
                    SetDirectStyleId(r, c, SpreadWorkbook.NoStyle);
            }
        }

        private static void RemoveRange(SortedDictionary<int, int> ids, int start, int count)
        {
            foreach (int key in new List<int>(ids.Keys))
                if (key >= start && key < start + count)
                    ids.Remove(key);
        }

        /// <summary>Copies the style ids of a block to another place (whole rows or columns with -1 as in <see cref="ClearStyleData"/>).</summary>
        internal void CopyStyleData(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            foreach (var item in TakeStyleIds(fromRow, fromColumn, rowCount, columnCount, false))
                SetDirectStyleId(item.Key.Item1 < 0 ? -1 : item.Key.Item1 - fromRow + toRow, item.Key.Item2 < 0 ? -1 : item.Key.Item2 - fromColumn + toColumn, item.Value);
        }

        /// <summary>
        /// Before a save: the cells a merged block covers take the style of its anchor cell (the
        /// anchor's own style, else its row's), so the saved block shows the anchor's format over its
        /// whole area as the grid paints a span (the covered rows may have other row styles, e.g.
        /// alternating ones). <paramref name="exchangeable"/> and <paramref name="alternatingRowCount"/>
        /// are the save's exchange flag and the sheet's number of alternating row styles; style ids are
        /// copied the same way for all of them.
        /// </summary>
        internal void Export_AdjustStyleForSpanCells(int row, int column, int row2, int column2, bool exchangeable, int alternatingRowCount)
        {
            int styleId = GetDirectStyleId(row, column);
            if (styleId == SpreadWorkbook.NoStyle)
                styleId = GetDirectStyleId(row, -1);
            if (styleId == SpreadWorkbook.NoStyle)
                return;
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++)
                    if (r != row || c != column)
                        SetDirectStyleId(r, c, styleId);
        }

        /// <summary>The style ids of the sheet (its own, its columns', rows' and cells'), for Export_RestoreStyleStorage.</summary>
        internal object Export_BackupStyleStorage()
        {
            var ids = new List<KeyValuePair<Tuple<int, int>, int>>();
            ids.Add(new KeyValuePair<Tuple<int, int>, int>(Tuple.Create(-1, -1), GetDirectStyleId(-1, -1)));
            foreach (WorksheetStyleEnumerator.Filter filter in new[] { WorksheetStyleEnumerator.Filter.Column, WorksheetStyleEnumerator.Filter.Row, WorksheetStyleEnumerator.Filter.Cell })
                ids.AddRange(GetStyleIds(filter));
            return ids;
        }

        internal void Export_RestoreStyleStorage(object backup)
        {
            var ids = backup as List<KeyValuePair<Tuple<int, int>, int>>;
            if (ids == null)
                return;
            ClearStyleData(-1, -1, -1, -1);
            foreach (var item in ids)
                SetDirectStyleId(item.Key.Item1, item.Key.Item2, item.Value);
        }

        /// <summary>Moves the style ids of a block to another place; the block left behind has none.</summary>
        internal void MoveStyleData(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            var moved = TakeStyleIds(fromRow, fromColumn, rowCount, columnCount, true);
            foreach (var item in moved)
                SetDirectStyleId(item.Key.Item1 < 0 ? -1 : item.Key.Item1 - fromRow + toRow, item.Key.Item2 < 0 ? -1 : item.Key.Item2 - fromColumn + toColumn, item.Value);
        }

        /// <summary>Swaps the style ids of two blocks of the same size.</summary>
        internal void SwapStyleData(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            var first = TakeStyleIds(fromRow, fromColumn, rowCount, columnCount, true);
            var second = TakeStyleIds(toRow, toColumn, rowCount, columnCount, true);
            foreach (var item in first)
                SetDirectStyleId(item.Key.Item1 < 0 ? -1 : item.Key.Item1 - fromRow + toRow, item.Key.Item2 < 0 ? -1 : item.Key.Item2 - fromColumn + toColumn, item.Value);
            foreach (var item in second)
                SetDirectStyleId(item.Key.Item1 < 0 ? -1 : item.Key.Item1 - toRow + fromRow, item.Key.Item2 < 0 ? -1 : item.Key.Item2 - toColumn + fromColumn, item.Value);
        }

        private List<KeyValuePair<Tuple<int, int>, int>> TakeStyleIds(int row, int column, int rowCount, int columnCount, bool remove)
        {
            var taken = new List<KeyValuePair<Tuple<int, int>, int>>();
            if (row < 0 || column < 0)
            {
                bool rows = column < 0;
                SortedDictionary<int, int> ids = rows ? rowStyleIds : columnStyleIds;
                int start = rows ? row : column, count = rows ? rowCount : columnCount;
                foreach (var pair in new List<KeyValuePair<int, int>>(ids))
                    if (pair.Key >= start && pair.Key < start + count)
                    {
                        taken.Add(new KeyValuePair<Tuple<int, int>, int>(rows ? Tuple.Create(pair.Key, -1) : Tuple.Create(-1, pair.Key), pair.Value));
                        if (remove)
                            ids.Remove(pair.Key);
                    }
                if (row < 0 && column < 0)
                    return taken;
            }
            foreach (var pair in new List<KeyValuePair<long, int>>(cellStyleIds))
            {
                int r = KeyRow(pair.Key), c = KeyColumn(pair.Key);
                bool inRows = row < 0 || (r >= row && r < row + rowCount);
                bool inColumns = column < 0 || (c >= column && c < column + columnCount);
                if (inRows && inColumns)
                {
                    taken.Add(new KeyValuePair<Tuple<int, int>, int>(Tuple.Create(r, c), pair.Value));
                    if (remove)
                        SetDirectStyleId(r, c, SpreadWorkbook.NoStyle);
                }
            }
            return taken;
        }

        /// <summary>True when no style id is set anywhere on the sheet.</summary>
        internal bool IsStyleStorageEmpty()
        {
            return sheetStyleId == SpreadWorkbook.NoStyle && rowStyleIds.Count == 0 && columnStyleIds.Count == 0 && cellStyleIds.Count == 0;
        }

        /// <summary>One past the last row with a cell style id.</summary>
        internal int GetCellStylesRowCount()
        {
            int count = 0;
            foreach (long key in cellStyleIds.Keys)
                count = Math.Max(count, KeyRow(key) + 1);
            return count;
        }

        /// <summary>One past the last column with a cell style id.</summary>
        internal int GetCellStylesColumnCount()
        {
            int count = 0;
            foreach (long key in cellStyleIds.Keys)
                count = Math.Max(count, KeyColumn(key) + 1);
            return count;
        }

        /// <summary>One past the last row with a row style id.</summary>
        internal int GetRowStylesRowCount()
        {
            int count = 0;
            foreach (int row in rowStyleIds.Keys)
                count = row + 1;
            return count;
        }

        /// <summary>One past the last column with a column style id.</summary>
        internal int GetColumnStylesColumnCount()
        {
            int count = 0;
            foreach (int column in columnStyleIds.Keys)
                count = column + 1;
            return count;
        }

        /// <summary>The places with a style id of the kind (whole columns, whole rows or cells), in order.</summary>
        internal IEnumerable<KeyValuePair<Tuple<int, int>, int>> GetStyleIds(WorksheetStyleEnumerator.Filter filter)
        {
            switch (filter)
            {
                case WorksheetStyleEnumerator.Filter.Column:
                    foreach (var pair in columnStyleIds)
                        yield return new KeyValuePair<Tuple<int, int>, int>(Tuple.Create(-1, pair.Key), pair.Value);
                    break;
                case WorksheetStyleEnumerator.Filter.Row:
                    foreach (var pair in rowStyleIds)
                        yield return new KeyValuePair<Tuple<int, int>, int>(Tuple.Create(pair.Key, -1), pair.Value);
                    break;
                default:
                    foreach (var pair in cellStyleIds)
                        yield return new KeyValuePair<Tuple<int, int>, int>(Tuple.Create(KeyRow(pair.Key), KeyColumn(pair.Key)), pair.Value);
                    break;
            }
        }

        /// <summary>An enumerator of the places with a style id of the kind.</summary>
        internal WorksheetStyleEnumerator CreateStyleEnumerator(WorksheetStyleEnumerator.Filter filter)
        {
            return new WorksheetStyleEnumerator(this, filter);
        }

        #endregion

        #region header areas

        /// <summary>The column header area of the sheet as the model's header interface.</summary>
        internal IColumnHeader ColumnHeaderInternal => ((IWorksheet)this).ColumnHeader;

        /// <summary>The row header area of the sheet as the model's header interface.</summary>
        internal IRowHeader RowHeaderInternal => ((IWorksheet)this).RowHeader;

        /// <summary>The column footer area of the sheet as the model's footer interface.</summary>
        internal IColumnFooter ColumnFooterInternal => ((IWorksheet)this).ColumnFooter;

        #endregion

        #region the worksheet model's operations in the forms the grid calls

        /// <summary>Gives each cell of a block the formula; <paramref name="notify"/> tells the UI.</summary>
        internal void SetExpression(int row, int column, int row2, int column2, Expression expression, bool autoFormatting, bool notify)
        {
            if (notify)
            {
                SetExpression(row, column, row2, column2, expression);
                return;
            }
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++)
                    SetExpression(r, c, expression);
        }

        /// <summary>Gives each cell of a block the formula text (a failed parse is the result's error).</summary>
        internal ActionResult<object> SetFormula(int row, int column, int row2, int column2, string formula, bool autoFormatting, bool notify)
        {
            return SetFormula(row, column, row2, column2, formula);
        }

        /// <summary>Sets the value of a cell; <paramref name="notify"/> tells the UI of the change.</summary>
        internal void SetValue(int row, int column, object value, bool notify, bool commitChanged)
        {
            if (notify)
                SetValue(row, column, row, column, value);
            else
                SetValue(row, column, value);
        }

        /// <summary>Sets the value of a cell; the last flag makes it replace a formula there (it always does here).</summary>
        internal void SetValue(int row, int column, object value, bool notify, bool commitChanged, bool replaceFormula)
        {
            SetValue(row, column, value, notify, commitChanged);
        }

        /// <summary>Sets the value of a cell and gives back the value the cell keeps.</summary>
        internal void SetValue(int row, int column, ref object value)
        {
            SetValue(row, column, value);
            value = GetValue(row, column);
        }

        /// <summary>Computes the formulas again (all of them or those changed); <paramref name="notify"/> repaints.</summary>
        internal void Calculate(bool all, bool notify)
        {
            if (all && Workbook != null)
                Workbook.Calculate();
            else
                CalculateAll();
            if (notify)
                WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, GrapeCity.Spreadsheet.UI.ActionCategory.Value);
        }

        /// <summary>The formula text of a cell (with the equal sign when <paramref name="fullSyntax"/>), or null.</summary>
        internal string GetFormula(int row, int column, bool fullSyntax)
        {
            string formula = GetFormula(row, column);
            if (formula == null || fullSyntax)
                return formula;
            return formula.StartsWith("=", StringComparison.Ordinal) ? formula.Substring(1) : formula;
        }

        /// <summary>Clears a block as the options say; the result tells whether it could be done.</summary>
        internal new ActionResult<object> Clear(int row, int column, int rowCount, int columnCount, ManipulationOptions options)
        {
            Type exceptionType;
            string message;
            if (WorksheetExtension.ShouldStopClipboardCutting(this, row, column, row + rowCount - 1, column + columnCount - 1, options, this, out exceptionType, out message) && (options & ManipulationOptions.ArrayMember) == 0)
                return ActionResult<object>.Failed(null, GrapeCity.Spreadsheet.UI.ActionCategory.Value, new Reference(row, column, row + rowCount - 1, column + columnCount - 1), message, exceptionType);
            base.Clear(row, column, rowCount, columnCount, options);
            return ActionResult<object>.Succeeded(null);
        }

        /// <summary>Inserts columns before <paramref name="column"/>; the result tells whether it could be done.</summary>
        internal new ActionResult<object> InsertColumns(int column, int count)
        {
            base.InsertColumns(column, count);
            return ActionResult<object>.Succeeded(null);
        }

        /// <summary>Inserts rows before <paramref name="row"/>; the result tells whether it could be done.</summary>
        internal new ActionResult<object> InsertRows(int row, int count)
        {
            base.InsertRows(row, count);
            return ActionResult<object>.Succeeded(null);
        }

        /// <summary>Removes rows (or, without <paramref name="shift"/>, clears them); the result tells whether it could be done.</summary>
        internal new ActionResult<object> RemoveRows(int row, int count, bool shift)
        {
            base.RemoveRows(row, count, shift);
            return ActionResult<object>.Succeeded(null);
        }

        /// <summary>Removes columns (or, without <paramref name="shift"/>, clears them); the result tells whether it could be done.</summary>
        internal new ActionResult<object> RemoveColumns(int column, int count, bool shift)
        {
            base.RemoveColumns(column, count, shift);
            return ActionResult<object>.Succeeded(null);
        }

        #endregion

        #region data and formulas (see WorksheetExtension)

        internal WorksheetDataEnumerator CreateDataEnumerator(IncludeContents contents) => WorksheetExtension.CreateDataEnumerator(this, contents);

        internal bool ContainArrayFormula() => WorksheetExtension.ContainArrayFormula(this);

        internal bool ContainArrayFormula(int row, int column, int rowCount, int columnCount) => WorksheetExtension.ContainArrayFormula(this, row, column, rowCount, columnCount);

        internal bool ContainMultiCellsArrayFormula(int row, int column, int rowCount, int columnCount) => WorksheetExtension.ContainMultiCellsArrayFormula(this, row, column, rowCount, columnCount);

        internal RangeReference[] GetAllArrayFormulaInSheet(out int length) => WorksheetExtension.GetAllArrayFormulaInSheet(this, out length);

        internal bool ClearAllArrayFormulaInRange(int row, int column, int rowCount, int columnCount, bool ignorePartial, bool notify) => WorksheetExtension.ClearAllArrayFormulaInRange(this, row, column, rowCount, columnCount, ignorePartial, notify);

        internal string UnParseFormula(Expression expression, int row, int column, bool r1c1, bool ignoreError = false) => WorksheetExtension.UnParseFormula(this, expression, row, column, r1c1, ignoreError);

        internal int NextNonEmptyDataRowInColumn(int column, int row, ref NextNonResult result, bool includeFormulas) => WorksheetExtension.NextNonEmptyDataRowInColumn(this, column, row, ref result, includeFormulas);

        internal int PreviousNonEmptyRowInDataStorage(int row, bool includeFormulas) => WorksheetExtension.PreviousNonEmptyRowInDataStorage(this, row, includeFormulas);

        internal int PreviousNonEmptyColumnInRowInDataStorage(int row, int column, bool includeFormulas = true) => WorksheetExtension.PreviousNonEmptyColumnInRowInDataStorage(this, row, column, includeFormulas);

        internal int GetEndRowIndexInColumn(int column, bool contiguous) => WorksheetExtension.GetEndRowIndexInColumn(this, column, contiguous);

        internal int GetEndColumnIndexInRow(int row) => WorksheetExtension.GetEndColumnIndexInRow(this, row);

        internal int[] GetAutoHeights(int row, int row2, bool autoOnly = true) => WorksheetExtension.GetAutoHeights(this, row, row2, autoOnly);

        internal void SetAutoHeights(int[] heights, int row) => WorksheetExtension.SetAutoHeights(this, heights, row);

        internal void SetWrapText(int row, int column, bool wrap) => WorksheetExtension.SetWrapText(this, row, column, wrap);

        internal void SetQuotePrefix(int row, int column, bool quotePrefix) => WorksheetExtension.SetQuotePrefix(this, row, column, quotePrefix);

        /// <summary>Sets the quote prefix of every cell of the inclusive range (-1 = whole rows/columns) that differs
        /// (only the used area can hold cells of their own).</summary>
        internal void SetQuotePrefix(int row, int column, int row2, int column2, bool quotePrefix)
        {
            IRange used = UsedRange;
            int r1 = Math.Max(row, 0), c1 = Math.Max(column, 0);
            int r2 = Math.Min(row == -1 ? RowCount - 1 : row2, used.RowCount - 1);
            int c2 = Math.Min(column == -1 ? ColumnCount - 1 : column2, used.ColumnCount - 1);
            for (int r = r1; r <= r2; r++)
            {
                for (int c = c1; c <= c2; c++)
                {
                    if (GetStyleFormat(r, c, false).QuotePrefix != quotePrefix)
                        SetQuotePrefix(r, c, quotePrefix);
                }
            }
        }

        internal NumberFormat GetManualFlattenCellNumberFormat(int row, int column) => WorksheetExtension.GetManualFlattenCellNumberFormat(this, row, column);

        internal void SpreadWinCopyTo(Worksheet target, out int[] styleIdMap, out int[] extraMap, bool includeDrawings) => WorksheetExtension.SpreadWinCopyTo(this, target, out styleIdMap, out extraMap, includeDrawings);

        internal void SpreadWinStyleCopyTo(Worksheet target, out int[] styleIdMap, out int[] parseFormatIds) => WorksheetExtension.SpreadWinStyleCopyTo(this, target, out styleIdMap, out parseFormatIds);

        #endregion
    }
}
