using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The layout of a grid worksheet: the worksheet model's layout (sizes, hidden rows and columns,
    /// merged blocks, panes, outline levels) with what the grid asks of it besides: its row and column
    /// axes, the rows the filter hides, the groups of the outline with their collapsed state, and the
    /// first and last shown rows and columns.
    /// </summary>
    public class SpreadWinLayoutManager : LayoutManager, GrapeCity.Spreadsheet.Printing.IWorksheetNavigator
    {
        private readonly IndexBitmap filterApplied = new IndexBitmap();
        private bool defaultRowHeightSet;
        private bool defaultColumnWidthSet;

        public SpreadWinLayoutManager(Worksheet worksheet)
            : base(worksheet)
        {
            RowAxis = new SpreadWorksheetAxisStorage(this, true);
            ColumnAxis = new SpreadWorksheetAxisStorage(this, false);
        }

        // The views walk the shown rows and columns through the layout (hidden ones, and rows the
        // filter hides, are skipped); -1 when there is none in that direction.
        int GrapeCity.Spreadsheet.Printing.IWorksheetNavigator.NextRow(IWorksheet worksheet, int row)
        {
            for (int r = row + 1; r < Worksheet.RowCount; r++)
                if (IsRowShown(r)) return r;
            return -1;
        }

        int GrapeCity.Spreadsheet.Printing.IWorksheetNavigator.NextColumn(IWorksheet worksheet, int column)
        {
            for (int c = column + 1; c < Worksheet.ColumnCount; c++)
                if (IsColumnVisible(c)) return c;
            return -1;
        }

        int GrapeCity.Spreadsheet.Printing.IWorksheetNavigator.PreviousRow(IWorksheet worksheet, int row)
        {
            for (int r = Math.Min(row, Worksheet.RowCount) - 1; r >= 0; r--)
                if (IsRowShown(r)) return r;
            return -1;
        }

        int GrapeCity.Spreadsheet.Printing.IWorksheetNavigator.PreviousColumn(IWorksheet worksheet, int column)
        {
            for (int c = Math.Min(column, Worksheet.ColumnCount) - 1; c >= 0; c--)
                if (IsColumnVisible(c)) return c;
            return -1;
        }

        private bool IsRowShown(int row) => IsRowVisible(row) && !AutoFilterHiddenStorage.Get(row);

        /// <summary>The rows of the sheet as the grid's axis models see them.</summary>
        public SpreadWorksheetAxisStorage RowAxis { get; }

        /// <summary>The columns of the sheet as the grid's axis models see them.</summary>
        public SpreadWorksheetAxisStorage ColumnAxis { get; }

        /// <summary>A row the filter hides or lets through is kept in <see cref="LayoutManager.AutoFilterHiddenStorage"/>, apart from the rows hidden by hand, and applied.</summary>
        public override void SetRowFilteredOut(int row, bool filteredOut)
        {
            AutoFilterHiddenStorage.Set(row, filteredOut);
            NotifyRowVisibilityChangedInternal(row, row, false);
        }

        /// <summary>Where the summary rows of the row groups are.</summary>
        public SummaryRow SummaryRow
        {
            get { return RowOutline.SummaryAfter ? SummaryRow.Below : SummaryRow.Above; }
            set { RowOutline.SummaryAfter = value == SummaryRow.Below; }
        }

        /// <summary>Where the summary columns of the column groups are.</summary>
        public SummaryColumn SummaryColumn
        {
            get { return ColumnOutline.SummaryAfter ? SummaryColumn.Right : SummaryColumn.Left; }
            set { ColumnOutline.SummaryAfter = value == SummaryColumn.Right; }
        }

        #region default sizes

        /// <summary>Sets the default row height and column width (an empty sheet's or header area's).</summary>
        public void Reset(int defaultRowHeight, int defaultColumnWidth, bool clearSizes, bool clearHidden, bool keepFlags)
        {
            DefaultRowHeight = defaultRowHeight;
            DefaultColumnWidth = defaultColumnWidth;
            if (!keepFlags)
                defaultRowHeightSet = defaultColumnWidthSet = false;
            if (clearSizes)
            {
                RowAxis.Clear(0, -1);
                ColumnAxis.Clear(0, -1);
            }
        }

        public bool IsDefaultRowHeightSet() => defaultRowHeightSet || RowAxis.IsSizeSet(-1);

        public bool IsDefaultColumnWidthSet() => defaultColumnWidthSet || ColumnAxis.IsSizeSet(-1);

        public void ResetDefaultRowHeightFlag()
        {
            defaultRowHeightSet = false;
        }

        public void ResetDefaultColumnWidthFlag()
        {
            defaultColumnWidthSet = false;
        }

        /// <summary>Forgets which rows have a height of their own (an export then writes the heights as automatic).</summary>
        public void Export_ClearAllCustomSizeFlags()
        {
            for (int r = 0; r < Worksheet.RowCount; r++)
                if (!IsAutoRowHeight(r))
                    SetAutoRowHeight(r, GetRowSize(r));
        }

        /// <summary>Deletes rows of the sheet (its cells and row settings move up).</summary>
        public void DeleteRows(int row, int count) => Worksheet.DeleteRows(row, count);

        /// <summary>Deletes columns of the sheet (its cells and column settings move left).</summary>
        public void DeleteColumns(int column, int count) => Worksheet.DeleteColumns(column, count);

        #endregion

        #region visibility

        /// <summary>Marks rows to be laid out again (all with -1).</summary>
        public void MarkRowRangeDirty(int row, int row2)
        {
            MarkRangeDirty(true);
        }

        /// <summary>Marks columns to be laid out again (all with -1).</summary>
        public void MarkColumnRangeDirty(int column, int column2)
        {
            MarkRangeDirty(false);
        }

        internal void MarkRangeDirty(bool rows)
        {
            Worksheet.Workbook?.Invalidate();
        }

        /// <summary>
        /// Hides the rows of the range the filter hides (<see cref="AutoFilterHiddenStorage"/>) and shows
        /// again those it no longer hides; <paramref name="notify"/> tells the UI.
        /// </summary>
        public void NotifyRowVisibilityChangedInternal(int row, int row2, bool notify)
        {
            row = Math.Max(0, row);
            row2 = Math.Min(row2 < 0 ? Worksheet.RowCount - 1 : row2, Worksheet.RowCount - 1);
            for (int r = row; r <= row2; r++)
            {
                bool filtered = AutoFilterHiddenStorage.Get(r);
                if (filtered && !filterApplied.Get(r))
                {
                    SetRowHidden(r, true);
                    filterApplied.Set(r);
                }
                else if (!filtered && filterApplied.Get(r))
                {
                    SetRowHidden(r, false);
                    filterApplied.Clear(r);
                }
            }
            if (notify && row <= row2)
                Worksheet.WorkbookSet?.UIManager?.NotifyRowVisibilityChanged(Worksheet, row, row2, true);
        }

        /// <summary>The hidden rows (0) or the rows the filter hides (1).</summary>
        public IndexBitmap GetRowVisibilityInternal(int kind) => kind == 1 ? AutoFilterHiddenStorage : GetRowAxisVisibility();

        public bool HasHiddenRows()
        {
            for (int r = 0; r < Worksheet.RowCount; r++)
                if (!IsRowVisible(r))
                    return true;
            return false;
        }

        /// <summary>The next run of hidden rows at or after <paramref name="from"/>; false when none.</summary>
        public bool NextRowHiddenRange(int from, out int start, out int end)
        {
            int count = Worksheet.RowCount;
            for (int r = Math.Max(0, from); r < count; r++)
            {
                if (IsRowVisible(r))
                    continue;
                start = r;
                while (r + 1 < count && !IsRowVisible(r + 1))
                    r++;
                end = r;
                return true;
            }
            start = end = -1;
            return false;
        }

        /// <summary>The last shown row of the first <paramref name="count"/> rows (-1 when none is shown).</summary>
        public int GetMaximumVisibleRow(int count)
        {
            for (int r = count - 1; r >= 0; r--)
                if (IsRowVisible(r))
                    return r;
            return -1;
        }

        /// <summary>The first shown row (<paramref name="count"/> when none is shown).</summary>
        public int GetMinimumVisibleRow(int count)
        {
            for (int r = 0; r < count; r++)
                if (IsRowVisible(r))
                    return r;
            return count;
        }

        public int GetMaximumVisibleColumn(int count)
        {
            for (int c = count - 1; c >= 0; c--)
                if (IsColumnVisible(c))
                    return c;
            return -1;
        }

        public int GetMinimumVisibleColumn(int count)
        {
            for (int c = 0; c < count; c++)
                if (IsColumnVisible(c))
                    return c;
            return count;
        }

        #endregion

        #region outline

        private Outline OutlineOf(bool rows) => rows ? RowOutline : ColumnOutline;

        private int CountOf(bool rows) => rows ? Worksheet.RowCount : Worksheet.ColumnCount;

        private HashSet<long> CollapsedOf(bool rows) => OutlineOf(rows).CollapsedGroups;

        private static long GroupKey(int level, int end) => Outline.GroupKey(level, end);

        public bool IsOutlineAvailable(bool rows) => OutlineOf(rows).MaxLevel > 0;

        public int GetMaxOutlineLevel(bool rows) => OutlineOf(rows).MaxLevel;

        public int GetOutlineLevel(int index, bool rows) => OutlineOf(rows).GetLevel(index);

        /// <summary>The groups (start, end, level, collapsed) of a level, in order.</summary>
        private List<Tuple<int, int, int, bool>> Groups(bool rows, int level)
        {
            var groups = new List<Tuple<int, int, int, bool>>();
            Outline outline = OutlineOf(rows);
            int count = CountOf(rows);
            for (int i = 0; i < count; i++)
            {
                if (outline.GetLevel(i) < level)
                    continue;
                int start = i;
                while (i + 1 < count && outline.GetLevel(i + 1) >= level)
                    i++;
                groups.Add(Tuple.Create(start, i, level, CollapsedOf(rows).Contains(GroupKey(level, i))));
            }
            return groups;
        }

        /// <summary>
        /// The groups of a level that lie in [start, end] (with end -1: the group holding start);
        /// <paramref name="excludeOuterGroup"/> leaves out groups reaching beyond the range.
        /// </summary>
        public List<Tuple<int, int, int, bool>> DumpOutlines(int start, int end, int level, bool excludeOuterGroup, bool row, bool raiseEvent)
        {
            var found = new List<Tuple<int, int, int, bool>>();
            foreach (var group in Groups(row, level))
            {
                if (end < 0)
                {
                    if (group.Item1 <= start && start <= group.Item2 + 1)
                        found.Add(group);
                }
                else if (group.Item2 >= start && group.Item1 <= end)
                {
                    if (!excludeOuterGroup || (group.Item1 >= start && group.Item2 <= end) || group.Item1 <= start)
                        found.Add(group);
                }
            }
            return found;
        }

        /// <summary>Calls <paramref name="action"/> (start, end, level, collapsed) for each group of a level.</summary>
        public void GetOutlinesByLevel(bool rows, int level, Action<int, int, int, bool> action)
        {
            foreach (var group in Groups(rows, level))
                action(group.Item1, group.Item2, group.Item3, group.Item4);
        }

        /// <summary>True when the group ending at (or holding) the item is collapsed.</summary>
        public bool IsOutLineCollapsed(int index, bool rows)
        {
            int level = OutlineOf(rows).GetLevel(index);
            for (int l = Math.Max(1, level); l >= 1; l--)
                foreach (var group in Groups(rows, l))
                    if ((group.Item1 <= index && index <= group.Item2) || group.Item2 + 1 == index)
                        if (group.Item4)
                            return true;
            return false;
        }

        /// <summary>
        /// Collapses or expands the group of a level ending at <paramref name="end"/>: collapsing hides
        /// its items; expanding shows them again except those of inner groups still collapsed.
        /// </summary>
        public bool ChangeCollapseStateWithSpecificGroup(int level, int end, bool expand, bool rows, List<int> expandedGroupAtLevel, bool singleExpand, bool changeSameLevel)
        {
            foreach (var group in Groups(rows, level))
            {
                if (group.Item2 != end)
                    continue;
                if (group.Item4 == !expand)
                    return false;
                HashSet<long> collapsed = CollapsedOf(rows);
                if (expand)
                    collapsed.Remove(GroupKey(level, end));
                else
                    collapsed.Add(GroupKey(level, end));
                for (int i = group.Item1; i <= group.Item2; i++)
                {
                    bool hide = !expand || HiddenByInnerGroup(i, level, rows);
                    if (rows)
                        SetRowHidden(i, hide);
                    else
                        SetColumnHidden(i, hide);
                }
                if (expand && expandedGroupAtLevel != null)
                    expandedGroupAtLevel.Add(level);
                return true;
            }
            return false;
        }

        private bool HiddenByInnerGroup(int index, int level, bool rows)
        {
            int max = OutlineOf(rows).MaxLevel;
            for (int l = level + 1; l <= max; l++)
                foreach (var group in Groups(rows, l))
                    if (group.Item4 && group.Item1 <= index && index <= group.Item2)
                        return true;
            return false;
        }

        /// <summary>Takes <paramref name="count"/> items at <paramref name="start"/> out of their groups (one level); true when any was grouped.</summary>
        public bool RemoveRangeOutline(int start, int count, bool rows)
        {
            Outline outline = OutlineOf(rows);
            bool any = false;
            for (int i = start; i < start + count; i++)
                if (outline.GetLevel(i) > 0)
                {
                    outline.SetLevel(i, outline.GetLevel(i) - 1);
                    any = true;
                }
            return any;
        }

        /// <summary>Groups <paramref name="count"/> items at <paramref name="start"/> one level deeper; false when the outline is full.</summary>
        public bool InsertRangeOutline(int start, int count, bool rows)
        {
            Outline outline = OutlineOf(rows);
            for (int i = start; i < start + count; i++)
                if (outline.GetLevel(i) >= 7)
                    return false;
            outline.Group(start, start + count - 1);
            return true;
        }

        /// <summary>Moves the outline levels of items with the items.</summary>
        public void MoveOutline(bool rows, int fromIndex, int toIndex, int count)
        {
            Outline outline = OutlineOf(rows);
            var levels = new int[count];
            for (int i = 0; i < count; i++)
                levels[i] = outline.GetLevel(fromIndex + i);
            for (int i = 0; i < count; i++)
                outline.SetLevel(fromIndex + i, 0);
            for (int i = 0; i < count; i++)
                outline.SetLevel(toIndex + i, levels[i]);
        }

        /// <summary>True when any item of [start, end] is grouped.</summary>
        public bool IntersectsWithOutlines(int start, int end, bool rows)
        {
            Outline outline = OutlineOf(rows);
            for (int i = start; i <= end; i++)
                if (outline.GetLevel(i) > 0)
                    return true;
            return false;
        }

        /// <summary>True when moving [start, end] would cut a group (a group lies partly inside it).</summary>
        public bool IsMovingRangeContainsOrIntersectsOutline(int start, int end, bool rows)
        {
            int max = OutlineOf(rows).MaxLevel;
            for (int level = 1; level <= max; level++)
                foreach (var group in Groups(rows, level))
                    if (group.Item2 >= start && group.Item1 <= end && (group.Item1 < start || group.Item2 > end))
                        return true;
            return false;
        }

        /// <summary>The outline levels as runs: starts, ends and levels of the runs, and their number.</summary>
        public void GetIntevalMapData(out int[] starts, out int[] ends, out int[] levels, out int count, bool rows = false)
        {
            var s = new List<int>();
            var e = new List<int>();
            var v = new List<int>();
            Outline outline = OutlineOf(rows);
            int total = CountOf(rows);
            for (int i = 0; i < total; i++)
            {
                int level = outline.GetLevel(i);
                if (level == 0)
                    continue;
                int start = i;
                while (i + 1 < total && outline.GetLevel(i + 1) == level)
                    i++;
                s.Add(start);
                e.Add(i);
                v.Add(level);
            }
            starts = s.ToArray();
            ends = e.ToArray();
            levels = v.ToArray();
            count = v.Count;
        }

        /// <summary>Sets the row outline levels from runs (as <see cref="GetIntevalMapData"/> gives them).</summary>
        public void CreateRowOutline(int[] starts, int[] ends, int[] levels, int count)
        {
            Fill(RowOutline, starts, ends, levels, count);
        }

        /// <summary>Sets the column outline levels from runs.</summary>
        public void CreateColumnOutline(int[] starts, int[] ends, int[] levels, int count)
        {
            Fill(ColumnOutline, starts, ends, levels, count);
        }

        private static void Fill(Outline outline, int[] starts, int[] ends, int[] levels, int count)
        {
            outline.Clear();
            if (starts == null || ends == null || levels == null)
                return;
            for (int run = 0; run < count && run < starts.Length; run++)
                for (int i = starts[run]; i <= ends[run]; i++)
                    outline.SetLevel(i, levels[run]);
        }

        #endregion
    }
}
