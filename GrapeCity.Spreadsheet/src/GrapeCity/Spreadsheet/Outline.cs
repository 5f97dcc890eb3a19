using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The outline (grouping) of a sheet's rows or columns: each index has a level (0 ungrouped); groups at a level
    /// show or hide together, their summary row or column after (or before) them.
    /// </summary>
    public class Outline
    {
        private readonly SortedDictionary<int, int> levels = new SortedDictionary<int, int>();
        private readonly LayoutManager layout;
        private readonly bool rows;

        internal Outline(LayoutManager layout, bool rows)
        {
            this.layout = layout;
            this.rows = rows;
        }

        /// <summary>True when the summary row (column) is below (right of) its group.</summary>
        public bool SummaryAfter { get; set; } = true;

        public int MaxLevel
        {
            get
            {
                int m = 0;
                foreach (var v in levels.Values) if (v > m) m = v;
                return m;
            }
        }

        public int GetLevel(int index) => levels.TryGetValue(index, out var l) ? l : 0;

        public void SetLevel(int index, int level)
        {
            if (level <= 0) levels.Remove(index); else levels[index] = System.Math.Min(level, 7);
        }

        /// <summary>Groups [start, end] one level deeper.</summary>
        public void Group(int start, int end)
        {
            for (int i = start; i <= end; i++) SetLevel(i, GetLevel(i) + 1);
        }

        public void Ungroup(int start, int end)
        {
            for (int i = start; i <= end; i++) SetLevel(i, GetLevel(i) - 1);
        }

        public void Clear() => levels.Clear();

        /// <summary>Takes the rows (columns) [start, end] out of every group.</summary>
        public void Clear(int start, int end)
        {
            foreach (var i in System.Linq.Enumerable.ToList(levels.Keys))
                if (i >= start && i <= end) levels.Remove(i);
        }

        internal Dictionary<int, int> SaveLevels() => new Dictionary<int, int>(levels);

        internal void RestoreLevels(Dictionary<int, int> saved)
        {
            levels.Clear();
            foreach (var kv in saved) levels[kv.Key] = kv.Value;
        }

        /// <summary>
        /// Moves the levels and the collapsed groups after rows (columns) were inserted (count &gt; 0) or deleted (count &lt; 0)
        /// at <paramref name="index"/>; inserted ones take the level of the one before them, so the groups holding it hold them.
        /// </summary>
        internal void Shift(int index, int count)
        {
            int before = index > 0 ? GetLevel(index - 1) : 0;
            var moved = SaveLevels();
            LayoutManager.ShiftKeys(moved, index, count);
            RestoreLevels(moved);
            for (int i = index; i < index + count; i++) SetLevel(i, before);
            var collapsed = System.Linq.Enumerable.ToList(CollapsedGroups);
            CollapsedGroups.Clear();
            foreach (var key in collapsed)
            {
                int level = (int)(key >> 32), end = (int)(uint)key;
                if (count > 0 ? end >= index - 1 : end >= index - count) end += count;
                else if (count < 0 && end >= index)
                {
                    // A group whose end was deleted ends before the deleted ones, if any of it is left.
                    if (GetLevel(index - 1) < level) continue;
                    end = index - 1;
                }
                CollapsedGroups.Add(GroupKey(level, end));
            }
        }

        /// <summary>The first and last index of the group at <paramref name="level"/> holding <paramref name="index"/>, false when none.</summary>
        public bool GetGroup(int index, int level, out int start, out int end)
        {
            start = end = index;
            if (level <= 0 || GetLevel(index) < level) return false;
            while (start > 0 && GetLevel(start - 1) >= level) start--;
            while (GetLevel(end + 1) >= level && end + 1 < int.MaxValue) end++;
            return true;
        }

        /// <summary>
        /// Hides (collapse) or shows (expand) the innermost group holding [start, end] (or the group whose summary row
        /// or column it is); showing keeps deeper collapsed groups hidden. False when there is no group there.
        /// </summary>
        public bool SetDetailVisible(int start, int end, bool visible)
        {
            int level = 0;
            for (int i = start; i <= end; i++) level = System.Math.Max(level, GetLevel(i));
            int probe = start;
            if (level == 0)
            {
                // The summary row/column: the group just before (after) it.
                probe = SummaryAfter ? start - 1 : end + 1;
                level = GetLevel(probe);
                if (level == 0) return false;
            }
            if (!GetGroup(probe, level, out int first, out int last)) return false;
            for (int i = first; i <= last; i++)
            {
                bool show = visible && GetLevel(i) <= level;
                if (!visible || show)
                {
                    if (rows) layout.SetRowVisible(i, visible);
                    else layout.SetColumnVisible(i, visible);
                }
            }
            return true;
        }

        /// <summary>The collapsed groups, each by the <see cref="GroupKey"/> of its level and last index (the layout manager reads them).</summary>
        public HashSet<long> CollapsedGroups { get; } = new HashSet<long>();

        public static long GroupKey(int level, int end) => ((long)level << 32) | (uint)end;

        /// <summary>
        /// The outline's level button <paramref name="level"/>: the rows (columns) of the levels above it show, those of
        /// <paramref name="level"/> and deeper hide, and their groups are recorded collapsed (the others expanded). The UI
        /// is told (of rows, raising its row events when <paramref name="raiseEvents"/>).
        /// </summary>
        public void ShowLevels(int level, bool raiseEvents)
        {
            if (levels.Count == 0) return;
            int first = int.MaxValue, last = -1;
            foreach (var kv in new List<KeyValuePair<int, int>>(levels))
            {
                if (rows) layout.SetRowVisible(kv.Key, kv.Value < level);
                else layout.SetColumnVisible(kv.Key, kv.Value < level);
                first = System.Math.Min(first, kv.Key);
                last = System.Math.Max(last, kv.Key);
                // The groups ending here: each level of the index the next index is not in.
                for (int l = 1; l <= kv.Value; l++)
                {
                    if (GetLevel(kv.Key + 1) >= l) continue;
                    if (l >= level) CollapsedGroups.Add(GroupKey(l, kv.Key));
                    else CollapsedGroups.Remove(GroupKey(l, kv.Key));
                }
            }
            var ui = layout.Worksheet?.WorkbookSet?.UIManager;
            if (rows) ui?.NotifyRowVisibilityChanged(layout.Worksheet, first, last, raiseEvents);
            else ui?.NotifyColumnVisibilityChanged(layout.Worksheet, first, last);
        }
    }
}
