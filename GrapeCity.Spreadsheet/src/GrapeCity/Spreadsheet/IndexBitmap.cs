using System.Collections;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A set of row or column indexes (hidden rows, filtered rows...).</summary>
    public class IndexBitmap
    {
        private BitArray bits = new BitArray(64);
        private int count;

        public int Count => count;

        public bool Get(int index) => index >= 0 && index < bits.Length && bits[index];

        public void Set(int index) => Set(index, true);

        public void Set(int index, bool value)
        {
            if (index < 0) return;
            if (index >= bits.Length)
            {
                if (!value) return;
                int n = bits.Length;
                while (n <= index) n *= 2;
                bits.Length = n;
            }
            if (bits[index] != value) count += value ? 1 : -1;
            bits[index] = value;
        }

        public void Clear(int index) => Set(index, false);

        public void Clear()
        {
            bits = new BitArray(64);
            count = 0;
        }

        public bool IsEmpty() => count == 0;

        /// <summary>The next index at or after <paramref name="index"/> in the set, or -1.</summary>
        public int Next(int index)
        {
            for (int i = System.Math.Max(0, index); i < bits.Length; i++)
                if (bits[i]) return i;
            return -1;
        }

        /// <summary>True when no index from <paramref name="start"/> to <paramref name="end"/> is in the set.</summary>
        public bool IsEmpty(int start, int end)
        {
            int n = Next(start);
            return n < 0 || n > end;
        }

        /// <summary>True when every index from <paramref name="start"/> to <paramref name="end"/> is in the set.</summary>
        public bool IsFilled(int start, int end)
        {
            for (int i = System.Math.Max(0, start); i <= end; i++)
                if (!Get(i)) return false;
            return true;
        }

        /// <summary>True when some index from <paramref name="start"/> to <paramref name="end"/> is not in the set.</summary>
        public bool ContainsUnset(int start, int end) => start <= end && !IsFilled(start, end);

        /// <summary>Adds the indexes of <paramref name="other"/> from <paramref name="start"/> to <paramref name="end"/>.</summary>
        public void Or(IndexBitmap other, int start, int end)
        {
            for (int i = other.Next(start); i >= 0 && i <= end; i = other.Next(i + 1))
                Set(i);
        }

        public IndexBitmap Clone()
        {
            return new IndexBitmap { bits = (BitArray)bits.Clone(), count = count };
        }
    }
}
