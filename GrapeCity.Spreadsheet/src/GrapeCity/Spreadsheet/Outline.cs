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

        /// <summary>Shows the groups down to <paramref name="level"/> and hides those deeper (when <paramref name="hide"/>).</summary>
        public void ShowLevels(int level, bool hide)
        {
            foreach (var kv in new List<KeyValuePair<int, int>>(levels))
            {
                bool hidden = hide && kv.Value > level;
                if (rows) layout.SetRowVisible(kv.Key, !hidden);
                else layout.SetColumnVisible(kv.Key, !hidden);
            }
        }
    }
}
