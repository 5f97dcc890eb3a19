using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The sparklines of a sheet by cell, and their groups.</summary>
    public class SparklineStorage
    {
        private readonly CellMatrix<Sparkline> cells = new CellMatrix<Sparkline>();
        private readonly List<SparklineGroup> groups = new List<SparklineGroup>();

        public SparklineStorage(Worksheet worksheet)
        {
            Worksheet = worksheet;
        }

        public Worksheet Worksheet { get; }

        public Sparkline this[int row, int column] => cells[row, column];

        public int SparklineGroupCount => groups.Count;

        public SparklineGroup GetSparklineGroup(int index) => groups[index];

        public bool IsAvailable() => !cells.IsEmpty();

        /// <summary>The sparklines in the block (row, column)-(row2, column2), with their cells.</summary>
        public IEnumerable<KeyValuePair<Reference, Sparkline>> EnumerateNonEmptyItems(int row, int column, int row2, int column2)
        {
            foreach (var item in cells.Items())
                if (item.Key.Row >= row && item.Key.Row <= row2 && item.Key.Column >= column && item.Key.Column <= column2)
                    yield return item;
        }

        public bool IsAvailable(int row, int column) => cells[row, column] != null;

        /// <summary>True when some cell of the block (row, column)-(row2, column2) holds a sparkline.</summary>
        public bool IsAvailable(int row, int column, int row2, int column2)
        {
            foreach (var item in EnumerateNonEmptyItems(row, column, row2, column2))
                return true;
            return false;
        }

        public void AddSparklineGroup(SparklineGroup group)
        {
            if (!groups.Contains(group)) groups.Add(group);
            foreach (var s in group) cells[s.Row, s.Column] = s;
        }

        /// <summary>Puts a group's changed sparklines in place (a group of another sheet is copied here).</summary>
        public void UpdateSparklineGroup(Worksheet sheet, SparklineGroup group)
        {
            AddSparklineGroup(group);
            sheet?.WorkbookSet?.NotifyState(new UI.CellStateEventArgs { Sparkline = true });
        }

        internal void Put(Sparkline s)
        {
            var old = cells[s.Row, s.Column];
            if (old != null && old != s) old.Group?.Remove(old);
            cells[s.Row, s.Column] = s;
            if (s.Group != null && !groups.Contains(s.Group)) groups.Add(s.Group);
        }

        internal void Remove(int row, int column) => cells[row, column] = null;

        internal void RemoveGroup(SparklineGroup group)
        {
            foreach (var s in group) if (cells[s.Row, s.Column] == s) cells[s.Row, s.Column] = null;
            groups.Remove(group);
        }

        public void Clear()
        {
            cells.Clear();
            groups.Clear();
        }

        public void Clear(int row, int column) => Clear(row, column, row, column, true, true);

        /// <summary>Removes the sparklines of a block (groups left empty go too).</summary>
        public void Clear(int row, int column, int row2, int column2, bool removeEmptyGroups, bool notify)
        {
            foreach (var kv in new List<KeyValuePair<Reference, Sparkline>>(cells.Items()))
            {
                if (!new Reference(row, column, row2, column2).Contains(kv.Key.Row, kv.Key.Column)) continue;
                cells[kv.Key.Row, kv.Key.Column] = null;
                kv.Value.Group?.Remove(kv.Value);
            }
            if (removeEmptyGroups) groups.RemoveAll(g => g.Count == 0);
        }

        public int NextNonEmptyRow(int row) => cells.NextNonEmptyRow(row);

        /// <summary>The last row before <paramref name="row"/> holding a sparkline (with -1, the last of all), or -1.</summary>
        public int PreviousNonEmptyRow(int row)
        {
            int found = -1;
            foreach (var item in cells.Items())
                if ((row < 0 || item.Key.Row < row) && item.Key.Row > found) found = item.Key.Row;
            return found;
        }

        /// <summary>The last column holding a sparkline, or -1.</summary>
        public int LastNonEmptyColumn()
        {
            int found = -1;
            foreach (var item in cells.Items())
                if (item.Key.Column > found) found = item.Key.Column;
            return found;
        }

        public int NextNonEmptyColumnInRow(int row, int column) => cells.NextNonEmptyColumnInRow(row, column);

        /// <summary>Copies the sparklines of a block to (toRow, toColumn) of <paramref name="target"/>.</summary>
        public void Copy(int row, int column, SparklineStorage target, int toRow, int toColumn, int rowCount, int columnCount)
        {
            foreach (var kv in new List<KeyValuePair<Reference, Sparkline>>(cells.Items()))
            {
                int r = kv.Key.Row - row, c = kv.Key.Column - column;
                if (r < 0 || c < 0 || r >= rowCount || c >= columnCount) continue;
                var group = kv.Value.Group;
                if (target.Worksheet != Worksheet)
                {
                    group = new SparklineGroup(target.Worksheet) { Type = group.Type, Setting = group.Setting.Clone() };
                    target.AddSparklineGroup(group);
                }
                group.Add(toRow + r, toColumn + c, kv.Value.DataRange.Formula);
            }
        }

        public void Move(int row, int column, SparklineStorage target, int toRow, int toColumn, int rowCount, int columnCount)
        {
            Copy(row, column, target, toRow, toColumn, rowCount, columnCount);
            Clear(row, column, row + rowCount - 1, column + columnCount - 1, true, false);
        }
    }
}
