using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A sparse grid of items by cell (comments, sparklines...).</summary>
    public class CellMatrix<T> where T : class
    {
        private readonly SortedDictionary<int, SortedDictionary<int, T>> rows = new SortedDictionary<int, SortedDictionary<int, T>>();

        public int Count { get; private set; }

        public T this[int row, int column]
        {
            get => rows.TryGetValue(row, out var r) && r.TryGetValue(column, out var v) ? v : null;
            set
            {
                if (!rows.TryGetValue(row, out var r))
                {
                    if (value == null) return;
                    rows[row] = r = new SortedDictionary<int, T>();
                }
                bool had = r.ContainsKey(column);
                if (value == null)
                {
                    if (had) { r.Remove(column); Count--; }
                    if (r.Count == 0) rows.Remove(row);
                }
                else
                {
                    r[column] = value;
                    if (!had) Count++;
                }
            }
        }

        /// <summary>The item of a cell, and whether there is one.</summary>
        public bool TryGet(int row, int column, out T value)
        {
            value = this[row, column];
            return value != null;
        }

        public bool IsEmpty() => Count == 0;

        public void Clear()
        {
            rows.Clear();
            Count = 0;
        }

        /// <summary>The first row at or after <paramref name="row"/> holding an item, or -1.</summary>
        public int NextNonEmptyRow(int row)
        {
            foreach (var k in rows.Keys) if (k >= row) return k;
            return -1;
        }

        /// <summary>The first column at or after <paramref name="column"/> of <paramref name="row"/> holding an item, or -1.</summary>
        public int NextNonEmptyColumnInRow(int row, int column)
        {
            if (!rows.TryGetValue(row, out var r)) return -1;
            foreach (var k in r.Keys) if (k >= column) return k;
            return -1;
        }

        /// <summary>The items with their cells, row by row.</summary>
        public IEnumerable<KeyValuePair<Reference, T>> Items()
        {
            foreach (var r in rows)
                foreach (var c in r.Value)
                    yield return new KeyValuePair<Reference, T>(new Reference(r.Key, c.Key), c.Value);
        }

        /// <summary>Moves items after rows or columns were inserted (count &gt; 0) or deleted (count &lt; 0) at index.</summary>
        public void Shift(bool shiftRows, int index, int count)
        {
            var all = new List<KeyValuePair<Reference, T>>(Items());
            Clear();
            foreach (var kv in all)
            {
                int r = kv.Key.Row, c = kv.Key.Column;
                int p = shiftRows ? r : c;
                if (p >= index)
                {
                    if (count < 0 && p < index - count) continue;
                    p += count;
                }
                if (shiftRows) r = p; else c = p;
                this[r, c] = kv.Value;
            }
        }
    }
}
