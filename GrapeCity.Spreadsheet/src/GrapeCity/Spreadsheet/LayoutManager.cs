using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.Storages;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The layout of a sheet: row heights and column widths (pixels), hidden rows and columns, merged blocks,
    /// page breaks, frozen and pinned rows and columns, and the outlines.
    /// </summary>
    public class LayoutManager
    {
        private readonly Dictionary<int, int> rowHeights = new Dictionary<int, int>();
        private readonly Dictionary<int, int> columnWidths = new Dictionary<int, int>();
        private readonly IndexBitmap hiddenRows = new IndexBitmap();
        private readonly IndexBitmap hiddenColumns = new IndexBitmap();
        private readonly IndexBitmap autoHeightRows = new IndexBitmap();
        private readonly HashSet<int> pinnedRows = new HashSet<int>();
        private readonly HashSet<int> pinnedColumns = new HashSet<int>();
        private readonly Dictionary<int, MergePolicy> rowMergePolicies = new Dictionary<int, MergePolicy>();
        private readonly Dictionary<int, MergePolicy> columnMergePolicies = new Dictionary<int, MergePolicy>();

        public LayoutManager(Worksheet worksheet)
        {
            Worksheet = worksheet;
            DefaultRowHeight = 20;
            DefaultColumnWidth = 64;
            MergedCells = new MergedCellStorage(4);
            RowBreaks = new PageBreaks();
            ColumnBreaks = new PageBreaks();
            RowOutline = new Outline(this, true);
            ColumnOutline = new Outline(this, false);
        }

        public Worksheet Worksheet { get; }

        public int DefaultRowHeight { get; set; }

        public int DefaultColumnWidth { get; set; }

        public MergedCellStorage MergedCells { get; }

        public PageBreaks RowBreaks { get; }

        public PageBreaks ColumnBreaks { get; }

        public Outline RowOutline { get; }

        public Outline ColumnOutline { get; }

        /// <summary>The rows and columns kept in view at the top-left (frozen panes).</summary>
        public int FrozenRowCount { get; set; }

        public int FrozenColumnCount { get; set; }

        #region sizes

        /// <summary>The height of a row in pixels (0 when hidden).</summary>
        public int GetRowHeight(int row) => hiddenRows.Get(row) ? 0 : GetRowSize(row);

        public int GetColumnWidth(int column) => hiddenColumns.Get(column) ? 0 : GetColumnSize(column);

        /// <summary>The height a row has when shown.</summary>
        public int GetRowSize(int row) => rowHeights.TryGetValue(row, out var h) ? h : DefaultRowHeight;

        public int GetColumnSize(int column) => columnWidths.TryGetValue(column, out var w) ? w : DefaultColumnWidth;

        public void SetRowHeight(int row, int height)
        {
            if (height < 0) height = DefaultRowHeight;
            rowHeights[row] = height;
            autoHeightRows.Clear(row);
            Changed();
        }

        public void SetColumnWidth(int column, int width)
        {
            if (width < 0) width = DefaultColumnWidth;
            columnWidths[column] = width;
            Changed();
        }

        /// <summary>Marks a row as fitting its content at the height the host measured (below 0: the default height).</summary>
        public void SetAutoRowHeight(int row, int height)
        {
            if (height < 0)
                rowHeights.Remove(row);
            else
                rowHeights[row] = height;
            autoHeightRows.Set(row);
            Changed();
        }

        public bool IsAutoRowHeight(int row) => autoHeightRows.Get(row);

        /// <summary>The size every row (column) of [start, end] has alike, or -1.</summary>
        public int GetCommonSize(bool rows, int start, int end)
        {
            int size = rows ? GetRowSize(start) : GetColumnSize(start);
            for (int i = start + 1; i <= end; i++)
                if ((rows ? GetRowSize(i) : GetColumnSize(i)) != size) return -1;
            return size;
        }

        /// <summary>The pixels from the start of <paramref name="start"/> to the start of <paramref name="end"/> at <paramref name="zoom"/>.</summary>
        public double GetDistance(int start, int end, double zoom, bool rows)
        {
            if (end <= start) return 0;
            double sum = 0;
            int defaultSize = rows ? DefaultRowHeight : DefaultColumnWidth;
            var sizes = rows ? rowHeights : columnWidths;
            var hidden = rows ? hiddenRows : hiddenColumns;
            long plain = end - start;
            foreach (var kv in sizes)
                if (kv.Key >= start && kv.Key < end && !hidden.Get(kv.Key)) { sum += kv.Value; plain--; }
            for (int i = hidden.Next(start); i >= 0 && i < end; i = hidden.Next(i + 1))
                if (!sizes.ContainsKey(i)) plain--;
            sum += plain * (double)defaultSize;
            return sum * zoom;
        }

        #endregion

        #region saving

        /// <summary>
        /// What the layout holds (sizes, hidden and pinned rows and columns, merge policies, merged blocks, page breaks, outlines,
        /// defaults), to put back with <see cref="RestoreState"/>.
        /// </summary>
        internal object SaveState() => new State
        {
            RowHeights = new Dictionary<int, int>(rowHeights),
            ColumnWidths = new Dictionary<int, int>(columnWidths),
            HiddenRows = hiddenRows.Clone(),
            HiddenColumns = hiddenColumns.Clone(),
            AutoHeightRows = autoHeightRows.Clone(),
            PinnedRows = new HashSet<int>(pinnedRows),
            PinnedColumns = new HashSet<int>(pinnedColumns),
            RowLevels = RowOutline.SaveLevels(),
            ColumnLevels = ColumnOutline.SaveLevels(),
            RowCollapsed = new HashSet<long>(RowOutline.CollapsedGroups),
            ColumnCollapsed = new HashSet<long>(ColumnOutline.CollapsedGroups),
            DefaultRowHeight = DefaultRowHeight,
            DefaultColumnWidth = DefaultColumnWidth,
            RowPolicies = new Dictionary<int, MergePolicy>(rowMergePolicies),
            ColumnPolicies = new Dictionary<int, MergePolicy>(columnMergePolicies),
            Merges = MergedCells.Find(0, 0, int.MaxValue, int.MaxValue).ToList(),
            Breaks = new[] { RowBreaks, ColumnBreaks }.Select(b => Enumerable.Range(0, b.Count).Select(i => b[i]).ToList()).ToArray(),
        };

        internal void RestoreState(object saved)
        {
            if (!(saved is State s)) return;
            Replace(rowHeights, s.RowHeights);
            Replace(columnWidths, s.ColumnWidths);
            Copy(hiddenRows, s.HiddenRows);
            Copy(hiddenColumns, s.HiddenColumns);
            Copy(autoHeightRows, s.AutoHeightRows);
            pinnedRows.Clear(); pinnedRows.UnionWith(s.PinnedRows);
            pinnedColumns.Clear(); pinnedColumns.UnionWith(s.PinnedColumns);
            RowOutline.RestoreLevels(s.RowLevels);
            ColumnOutline.RestoreLevels(s.ColumnLevels);
            RowOutline.CollapsedGroups.Clear(); RowOutline.CollapsedGroups.UnionWith(s.RowCollapsed);
            ColumnOutline.CollapsedGroups.Clear(); ColumnOutline.CollapsedGroups.UnionWith(s.ColumnCollapsed);
            DefaultRowHeight = s.DefaultRowHeight;
            DefaultColumnWidth = s.DefaultColumnWidth;
            Replace(rowMergePolicies, s.RowPolicies);
            Replace(columnMergePolicies, s.ColumnPolicies);
            MergedCells.Clear();
            foreach (var m in s.Merges) MergedCells.Merge(m.Row, m.Column, m.Row2, m.Column2);
            for (int i = 0; i < 2; i++)
            {
                var breaks = i == 0 ? RowBreaks : ColumnBreaks;
                breaks.Clear();
                foreach (var b in s.Breaks[i]) breaks.SetBreak(b.Id, b.Attributes);
            }
            Changed();
        }

        private static void Replace<T>(Dictionary<int, T> target, Dictionary<int, T> source)
        {
            target.Clear();
            foreach (var kv in source) target[kv.Key] = kv.Value;
        }

        private static void Copy(IndexBitmap target, IndexBitmap source)
        {
            target.Clear();
            for (int i = source.Next(0); i >= 0; i = source.Next(i + 1)) target.Set(i);
        }

        private sealed class State
        {
            public Dictionary<int, int> RowHeights, ColumnWidths, RowLevels, ColumnLevels;
            public IndexBitmap HiddenRows, HiddenColumns, AutoHeightRows;
            public HashSet<int> PinnedRows, PinnedColumns;
            public HashSet<long> RowCollapsed, ColumnCollapsed;
            public int DefaultRowHeight, DefaultColumnWidth;
            public Dictionary<int, MergePolicy> RowPolicies, ColumnPolicies;
            public List<Reference> Merges;
            public List<Break>[] Breaks;
        }

        #endregion

        #region visibility

        /// <summary>The rows an auto filter hides (apart from the rows hidden by hand); applied by <see cref="NotifyRowVisibilityChangedInternal"/>.</summary>
        public IndexBitmap AutoFilterHiddenStorage { get; } = new IndexBitmap();

        /// <summary>True when an auto filter hides the row.</summary>
        public bool IsFilteredOutInternal(int row) => AutoFilterHiddenStorage.Get(row);

        /// <summary>Shows or hides the rows [row, row2] as the auto filter's storage says, and tells the UI.</summary>
        public void NotifyRowVisibilityChangedInternal(int row, int row2, bool fireEvent)
        {
            for (int i = row; i <= row2; i++) SetRowFilteredOut(i, AutoFilterHiddenStorage.Get(i));
            Worksheet.WorkbookSet?.UIManager?.NotifyRowVisibilityChanged(Worksheet, row, row2, fireEvent);
        }

        public bool IsRowVisible(int row) => !hiddenRows.Get(row);

        public bool IsColumnVisible(int column) => !hiddenColumns.Get(column);

        public void SetRowVisible(int row, bool visible)
        {
            hiddenRows.Set(row, !visible);
            Changed();
        }

        public void SetColumnVisible(int column, bool visible)
        {
            hiddenColumns.Set(column, !visible);
            Changed();
        }

        /// <summary>
        /// Hides (true) or shows a row an auto filter filters out or lets through; a layout that keeps the filtered rows
        /// apart from the rows hidden by hand overrides it.
        /// </summary>
        public virtual void SetRowFilteredOut(int row, bool filteredOut) => SetRowVisible(row, !filteredOut);

        /// <summary>Hides (true) or shows a row.</summary>
        public void SetRowHidden(int row, bool hidden) => SetRowVisible(row, !hidden);

        public void SetColumnHidden(int column, bool hidden) => SetColumnVisible(column, !hidden);

        /// <summary>The hidden rows.</summary>
        public IndexBitmap GetRowAxisVisibility() => hiddenRows;

        public IndexBitmap GetColumnAxisVisibility() => hiddenColumns;

        /// <summary>The next row after <paramref name="row"/> whose visibility differs from its, or the row count.</summary>
        public int NextDifferenceVisibleRow(int row) => NextDifference(hiddenRows, row, Worksheet.RowCount, 1);

        public int NextDifferenceVisibleColumn(int column) => NextDifference(hiddenColumns, column, Worksheet.ColumnCount, 1);

        public int PreviousDifferenceVisibleRow(int row) => NextDifference(hiddenRows, row, -1, -1);

        public int PreviousDifferenceVisibleColumn(int column) => NextDifference(hiddenColumns, column, -1, -1);

        private static int NextDifference(IndexBitmap hidden, int index, int limit, int step)
        {
            bool h = hidden.Get(index);
            for (int i = index + step; i != limit; i += step)
                if (hidden.Get(i) != h) return i;
            return limit;
        }

        #endregion

        #region merged cells

        public bool IsMergedCellAvailable() => !MergedCells.IsEmpty();

        public bool IsMergedCellAvailable(int row, int column, int row2, int column2) => MergedCells.ContainsMergedCell(row, column, row2, column2);

        public bool FindMergedCell(int row, int column, out Reference block) => MergedCells.Find(row, column, out block);

        public bool FindMergedCell(int row, int column, int row2, int column2, out Reference block) => MergedCells.Find(row, column, row2, column2, out block);

        public bool FindMergedCell(int row, int column, int row2, int column2, ref Reference[] blocks)
        {
            MergedCells.Find(row, column, row2, column2, ref blocks, out int count);
            if (blocks.Length != count) Array.Resize(ref blocks, count);
            return count > 0;
        }

        /// <summary>The merged blocks meeting the range.</summary>
        public IEnumerable<Reference> FindMergedCell(int row, int column, int row2, int column2) => MergedCells.Find(row, column, row2, column2);

        /// <summary>
        /// Merges a block (each of its rows apart when <paramref name="across"/>). Merged blocks it meets are taken in
        /// when <paramref name="joinOverlapped"/>, else the merge is refused; <paramref name="checkContents"/> refuses
        /// a merge over a table or an array formula; <paramref name="keepTopLeftOnly"/> empties every cell but the
        /// first. <paramref name="notify"/> repaints; <paramref name="ignoreProtection"/> lets it run on a protected sheet.
        /// </summary>
        public ActionResult<Worksheet> Merge(int row, int column, int row2, int column2, bool across, bool joinOverlapped, bool checkContents, bool keepTopLeftOnly, bool notify, bool ignoreProtection)
        {
            var block = new Reference(row, column, row2, column2);
            if (!ignoreProtection && Worksheet.IsProtected && Worksheet.Locks.HasFlag(WorksheetLocks.FormatCells))
                return ActionResult<Worksheet>.Failed(Worksheet, UI.ActionCategory.Layout, block, "The sheet is protected.");
            if (!joinOverlapped && MergedCells.ContainsMergedCell(block.Row, block.Column, block.Row2, block.Column2))
                return ActionResult<Worksheet>.Failed(Worksheet, UI.ActionCategory.Layout, block, "The block overlaps merged cells.");
            if (checkContents)
            {
                if (Worksheet.Tables.Query(block, false).Length > 0)
                        return ActionResult<Worksheet>.Failed(Worksheet, UI.ActionCategory.Layout, block, "Cells of a table can't be merged.");
                for (int r = block.Row; r <= block.Row2; r++)
                    for (int c = block.Column; c <= block.Column2; c++)
                        if (Worksheet.GetExpression2(r, c, out bool isArray) != null && isArray)
                            return ActionResult<Worksheet>.Failed(Worksheet, UI.ActionCategory.Layout, block, "Cells of an array formula can't be merged.");
            }
            if (keepTopLeftOnly)
            {
                for (int r = block.Row; r <= block.Row2; r++)
                    for (int c = block.Column; c <= block.Column2; c++)
                        if ((r != block.Row || c != block.Column) && !(across && c == block.Column))
                            Worksheet.SetValue(r, c, null);
            }
            if (across)
                for (int r = block.Row; r <= block.Row2; r++)
                    MergedCells.Merge(r, block.Column, r, block.Column2);
            else
                MergedCells.Merge(block.Row, block.Column, block.Row2, block.Column2);
            if (notify) Changed();
            return ActionResult<Worksheet>.Succeeded(Worksheet);
        }

        /// <summary>Unmerges every merged block.</summary>
        public void UnMerge()
        {
            MergedCells.Clear();
            Changed();
        }

        /// <summary>Unmerges the block holding a cell.</summary>
        public void UnMerge(int row, int column)
        {
            if (MergedCells.Find(row, column, out var block))
            {
                MergedCells.UnMerge(block.Row, block.Column, block.Row2, block.Column2, true);
                Changed();
            }
        }

        /// <summary>Unmerges the blocks meeting the range (only those inside it when <paramref name="containedOnly"/>).</summary>
        public void UnMerge(int row, int column, int row2, int column2, bool containedOnly)
        {
            MergedCells.UnMerge(row, column, row2, column2, containedOnly);
            Changed();
        }

        public MergePolicy GetRowMergePolicy(int row) => rowMergePolicies.TryGetValue(row, out var p) ? p : MergePolicy.None;

        public MergePolicy GetColumnMergePolicy(int column) => columnMergePolicies.TryGetValue(column, out var p) ? p : MergePolicy.None;

        /// <summary>How equal neighbour cells of a row are shown merged (the grid's automatic merging).</summary>
        public void SetRowMergePolicy(int row, MergePolicy policy)
        {
            if (policy == MergePolicy.None) rowMergePolicies.Remove(row); else rowMergePolicies[row] = policy;
            Changed();
        }

        public void SetColumnMergePolicy(int column, MergePolicy policy)
        {
            if (policy == MergePolicy.None) columnMergePolicies.Remove(column); else columnMergePolicies[column] = policy;
            Changed();
        }

        /// <summary>The range grown to cover every merged block it meets.</summary>
        public Reference FindOverlapMergedCell(int row, int column, int row2, int column2)
        {
            var r = new Reference(row, column, row2, column2);
            bool grown = true;
            while (grown)
            {
                grown = false;
                foreach (var b in MergedCells.Find(r.Row, r.Column, r.Row2, r.Column2))
                {
                    if (r.Contains(b.Row, b.Column) && r.Contains(b.Row2, b.Column2)) continue;
                    r = new Reference(Math.Min(r.Row, b.Row), Math.Min(r.Column, b.Column), Math.Max(r.Row2, b.Row2), Math.Max(r.Column2, b.Column2));
                    grown = true;
                }
            }
            return r;
        }

        #endregion

        #region panes and pinned

        public int GetPaneRow(int pane) => pane == 0 ? 0 : FrozenRowCount;

        public int GetPaneColumn(int pane) => pane == 0 ? 0 : FrozenColumnCount;

        /// <summary>Freezes the rows above <paramref name="row"/> (pane 1 starts there).</summary>
        public void SetPaneRow(int pane, int row)
        {
            if (pane > 0) FrozenRowCount = Math.Max(0, row);
            Changed();
        }

        public void SetPaneColumn(int pane, int column)
        {
            if (pane > 0) FrozenColumnCount = Math.Max(0, column);
            Changed();
        }

        public bool IsPinnedRow(int row) => pinnedRows.Contains(row);

        public bool IsPinnedColumn(int column) => pinnedColumns.Contains(column);

        public void SetPinnedRow(int row, bool pinned)
        {
            if (pinned) pinnedRows.Add(row); else pinnedRows.Remove(row);
        }

        public void SetPinnedColumn(int column, bool pinned)
        {
            if (pinned) pinnedColumns.Add(column); else pinnedColumns.Remove(column);
        }

        public int[] GetPinnedRows()
        {
            var a = new List<int>(pinnedRows);
            a.Sort();
            return a.ToArray();
        }

        public int[] GetPinnedColumns()
        {
            var a = new List<int>(pinnedColumns);
            a.Sort();
            return a.ToArray();
        }

        #endregion

        /// <summary>
        /// The row (column) a page ending at <paramref name="start"/> plus <paramref name="pageSize"/> pixels breaks before:
        /// a manual break comes first (<paramref name="manual"/> true), else the first row that no longer fits.
        /// </summary>
        public int GetNextPageBreak(int start, float pageSize, double zoom, bool rows, out bool manual)
        {
            var breaks = rows ? RowBreaks : ColumnBreaks;
            int count = rows ? Worksheet.RowCount : Worksheet.ColumnCount;
            double used = 0;
            for (int i = start; i < count; i++)
            {
                if (i > start && breaks.GetBreak(i) != PageBreak.None) { manual = true; return i; }
                double size = (rows ? GetRowHeight(i) : GetColumnWidth(i)) * zoom;
                if (used + size > pageSize && i > start) { manual = false; return i; }
                used += size;
            }
            manual = false;
            return count;
        }

        /// <summary>Moves the layout after rows or columns were inserted (count &gt; 0) or deleted (count &lt; 0).</summary>
        internal void Shift(bool rows, int index, int count)
        {
            ShiftKeys(rows ? rowHeights : columnWidths, index, count);
            ShiftKeys(rows ? rowMergePolicies : columnMergePolicies, index, count);
            ShiftBits(rows ? hiddenRows : hiddenColumns, index, count);
            if (rows) ShiftBits(autoHeightRows, index, count);
            (rows ? RowBreaks : ColumnBreaks).Shift(index, count);
            (rows ? RowOutline : ColumnOutline).Shift(index, count);
            if (rows)
            {
                if (count > 0) MergedCells.InsertRows(index, count); else MergedCells.RemoveRows(index, -count, true);
            }
            else
            {
                if (count > 0) MergedCells.InsertColumns(index, count); else MergedCells.RemoveColumns(index, -count, true);
            }
        }

        /// <summary>Moves the entries kept by row or column index after an insert (count &gt; 0) or delete (count &lt; 0) at index.</summary>
        internal static void ShiftKeys<T>(Dictionary<int, T> items, int index, int count)
        {
            var moved = new Dictionary<int, T>();
            foreach (var kv in items)
            {
                int k = kv.Key;
                if (k >= index)
                {
                    if (count < 0 && k < index - count) continue;
                    k += count;
                }
                moved[k] = kv.Value;
            }
            Replace(items, moved);
        }

        private static void ShiftBits(IndexBitmap bits, int index, int count)
        {
            var set = new List<int>();
            for (int i = bits.Next(0); i >= 0; i = bits.Next(i + 1)) set.Add(i);
            bits.Clear();
            foreach (int i in set)
            {
                int k = i;
                if (k >= index)
                {
                    if (count < 0 && k < index - count) continue;
                    k += count;
                }
                bits.Set(k);
            }
        }

        /// <summary>
        /// Moves (with <paramref name="copy"/>, copies) the layout (sizes, visibility, merge policies, outline levels) of
        /// <paramref name="count"/> rows (columns) at <paramref name="from"/> to <paramref name="to"/> of <paramref name="target"/>;
        /// the rows (columns) a move leaves take the defaults.
        /// </summary>
        internal void MoveAxis(bool rows, int from, LayoutManager target, int to, int count, bool copy)
        {
            var sizes = rows ? rowHeights : columnWidths;
            var policies = rows ? rowMergePolicies : columnMergePolicies;
            var outline = rows ? RowOutline : ColumnOutline;
            var moved = new List<Tuple<int?, bool, bool, MergePolicy?, int>>();
            for (int i = from; i < from + count; i++)
            {
                moved.Add(Tuple.Create(sizes.TryGetValue(i, out var size) ? size : (int?)null, (rows ? hiddenRows : hiddenColumns).Get(i),
                    rows && autoHeightRows.Get(i), policies.TryGetValue(i, out var policy) ? policy : (MergePolicy?)null, outline.GetLevel(i)));
                if (!copy) outline.SetLevel(i, 0);
            }
            if (!copy) ClearAxis(rows, from, count, true);
            target.ClearAxis(rows, to, count, false);
            for (int i = 0; i < count; i++)
            {
                var m = moved[i];
                if (m.Item1.HasValue) (rows ? target.rowHeights : target.columnWidths)[to + i] = m.Item1.Value;
                if (m.Item2) (rows ? target.hiddenRows : target.hiddenColumns).Set(to + i);
                if (m.Item3) target.autoHeightRows.Set(to + i);
                if (m.Item4.HasValue) (rows ? target.rowMergePolicies : target.columnMergePolicies)[to + i] = m.Item4.Value;
                (rows ? target.RowOutline : target.ColumnOutline).SetLevel(to + i, m.Item5);
            }
            target.Changed();
        }

        /// <summary>Takes the layout settings of rows (sizes, visibility, merge policies) back to the defaults.</summary>
        public void ClearRows(int row, int count, bool notify) => ClearAxis(true, row, count, notify);

        public void ClearColumns(int column, int count, bool notify) => ClearAxis(false, column, count, notify);

        private void ClearAxis(bool rows, int index, int count, bool notify)
        {
            for (int i = index; i < index + count; i++)
            {
                if (rows) { rowHeights.Remove(i); hiddenRows.Clear(i); autoHeightRows.Clear(i); rowMergePolicies.Remove(i); }
                else { columnWidths.Remove(i); hiddenColumns.Clear(i); columnMergePolicies.Remove(i); }
            }
            if (notify) Changed();
        }

        /// <summary>Takes one layout setting of a row or column back to its default.</summary>
        public void ResetAxisProperty(int index, AxisProperty property)
        {
            switch (property)
            {
                case AxisProperty.RowVisible: hiddenRows.Clear(index); break;
                case AxisProperty.ColumnVisible: hiddenColumns.Clear(index); break;
                case AxisProperty.RowSize: rowHeights.Remove(index); autoHeightRows.Clear(index); break;
                case AxisProperty.ColumnSize: columnWidths.Remove(index); break;
                case AxisProperty.RowMergePolicy: rowMergePolicies.Remove(index); break;
                case AxisProperty.ColumnMergePolicy: columnMergePolicies.Remove(index); break;
            }
            Changed();
        }

        private void Changed() => Worksheet.Workbook?.Invalidate();
    }
}
