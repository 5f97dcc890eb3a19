using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The page breaks of a sheet's rows or columns, ordered.</summary>
    public class PageBreaks
    {
        private readonly SortedList<int, PageBreak> breaks = new SortedList<int, PageBreak>();

        public int Count => breaks.Count;

        public Break this[int index] => new Break(breaks.Keys[index], breaks.Values[index]);

        /// <summary>Sets the break before <paramref name="index"/>; <see cref="PageBreak.None"/> removes it.</summary>
        public void SetBreak(int index, PageBreak kind)
        {
            if (kind == PageBreak.None) breaks.Remove(index);
            else breaks[index] = kind;
        }

        public PageBreak GetBreak(int index) => breaks.TryGetValue(index, out var k) ? k : PageBreak.None;

        /// <summary>The first break at or after <paramref name="index"/> (its kind in <paramref name="kind"/>), or -1.</summary>
        public int NextBreak(int index, out int kind)
        {
            foreach (var kv in breaks)
                if (kv.Key >= index) { kind = (int)kv.Value; return kv.Key; }
            kind = 0;
            return -1;
        }

        public int NextNonEmptyPageBreak(int index) => NextBreak(index, out _);

        public void Clear() => breaks.Clear();

        /// <summary>Moves the breaks after rows or columns were inserted (count &gt; 0) or deleted (count &lt; 0) at index.</summary>
        internal void Shift(int index, int count)
        {
            var moved = new List<KeyValuePair<int, PageBreak>>();
            foreach (var kv in breaks)
            {
                int k = kv.Key;
                if (k >= index)
                {
                    if (count < 0 && k < index - count) continue;
                    k += count;
                }
                moved.Add(new KeyValuePair<int, PageBreak>(k, kv.Value));
            }
            breaks.Clear();
            foreach (var kv in moved) breaks[kv.Key] = kv.Value;
        }
    }
}
