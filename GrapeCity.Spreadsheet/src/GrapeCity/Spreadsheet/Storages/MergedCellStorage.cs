/*
 * Keeps a sheet's merged blocks as a flat list of rectangles and stops them from overlapping by
 * folding every block a new merge meets into it. Lookups scan the list in order and return the
 * first block, or every block, that meets a cell or range. Row and column inserts and removals go
 * through Shift and Remove, which move, grow, shrink or drop blocks along one axis chosen by a
 * bool.
 */
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Storages
{
    /// <summary>The merged blocks of a sheet; blocks never overlap.</summary>
    public class MergedCellStorage
    {
        private readonly List<Reference> blocks;

        public MergedCellStorage(int capacity)
        {
            blocks = new List<Reference>(capacity);
        }

        public int Count => blocks.Count;

        public Reference this[int index] => blocks[index];

        public bool IsEmpty() => blocks.Count == 0;

        public void Clear() => blocks.Clear();

        /// <summary>Merges a block; blocks it overlaps are merged into it.</summary>
        public void Merge(int row, int column, int row2, int column2)
        {
            var r = new Reference(row, column, row2, column2);
            // A single cell is never stored, so merging one cell changes nothing.
            if (r.IsSingleCell) return;
            // A pass runs from the end of the list, so a block checked before r grew can meet it
            // afterwards. With A1:B3 then C3:D4 in the list, merging B1:C1 gives A1:C3 in the
            // first pass and A1:D4 in the second. Passes repeat until one of them grows nothing.
            bool grown = true;
            while (grown)
            {
                grown = false;
                for (int i = blocks.Count - 1; i >= 0; i--)
                {
                    if (!blocks[i].Intersects(r)) continue;
                    var b = blocks[i];
                    // The bounding rectangle of both blocks, which may also cover cells that
                    // neither block covered.
                    r = new Reference(System.Math.Min(r.Row, b.Row), System.Math.Min(r.Column, b.Column), System.Math.Max(r.Row2, b.Row2), System.Math.Max(r.Column2, b.Column2));
                    blocks.RemoveAt(i);
                    grown = true;
                }
            }
            blocks.Add(r);
        }

        /// <summary>Unmerges the blocks that meet the range (only those inside it when <paramref name="containedOnly"/>).</summary>
        public void UnMerge(int row, int column, int row2, int column2, bool containedOnly)
        {
            var r = new Reference(row, column, row2, column2);
            // With containedOnly, both corners must lie inside the range. Otherwise any block that
            // touches the range is removed whole.
            blocks.RemoveAll(b => containedOnly ? r.Contains(b.Row, b.Column) && r.Contains(b.Row2, b.Column2) : b.Intersects(r));
        }

        /// <summary>The block holding (row, column).</summary>
        public bool Find(int row, int column, out Reference block)
        {
            foreach (var b in blocks)
                if (b.Contains(row, column)) { block = b; return true; }
            block = default(Reference);
            return false;
        }

        /// <summary>The first block meeting the range.</summary>
        public bool Find(int row, int column, int row2, int column2, out Reference block)
        {
            var r = new Reference(row, column, row2, column2);
            foreach (var b in blocks)
                if (b.Intersects(r)) { block = b; return true; }
            block = default(Reference);
            return false;
        }

        /// <summary>The blocks meeting the range.</summary>
        public IEnumerable<Reference> Find(int row, int column, int row2, int column2)
        {
            var r = new Reference(row, column, row2, column2);
            // Iterates over a snapshot, so changes to the list between yields cannot break the
            // enumeration.
            foreach (var b in blocks.ToArray())
                if (b.Intersects(r)) yield return b;
        }

        /// <summary>Puts the blocks meeting the range into <paramref name="result"/> (grown as needed); <paramref name="count"/> tells how many.</summary>
        public void Find(int row, int column, int row2, int column2, ref Reference[] result, out int count)
        {
            var found = new List<Reference>(Find(row, column, row2, column2));
            count = found.Count;
            // The caller's array is reused when it is long enough, and the slots past count keep
            // their old contents.
            if (result == null || result.Length < count) result = new Reference[count];
            found.CopyTo(result);
        }

        public bool ContainsMergedCell(int row, int column, int row2, int column2) => Find(row, column, row2, column2, out _);

        public void InsertRows(int row, int count) => Shift(true, row, count);

        public void InsertColumns(int column, int count) => Shift(false, column, count);

        public void RemoveRows(int row, int count, bool shift) => Remove(true, row, count, shift);

        public void RemoveColumns(int column, int count, bool shift) => Remove(false, column, count, shift);

        private void Shift(bool rows, int index, int count)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                var b = blocks[i];
                int s = rows ? b.Row : b.Column, e = rows ? b.Row2 : b.Column2;
                // Blocks ending before index stay put. A block starting at or after index moves
                // whole. A block that straddles index grows, so rows 2..5 with 3 inserted at 4
                // become 2..8.
                if (e < index) continue;
                if (s >= index) s += count;
                e += count;
                blocks[i] = rows ? new Reference(s, b.Column, e, b.Column2) : new Reference(b.Row, s, b.Row2, e);
            }
        }

        private void Remove(bool rows, int index, int count, bool shift)
        {
            int last = index + count - 1;
            for (int i = blocks.Count - 1; i >= 0; i--)
            {
                var b = blocks[i];
                int s = rows ? b.Row : b.Column, e = rows ? b.Row2 : b.Column2;
                if (e < index) continue;
                // A block lying wholly inside the removed span is dropped, whether or not shift is
                // set.
                if (s >= index && e <= last) { blocks.RemoveAt(i); continue; }
                // Without shift, a block that is only partly cut is left unchanged.
                if (!shift) continue;
                int removedInside = System.Math.Max(0, System.Math.Min(e, last) - System.Math.Max(s, index) + 1);
                // Block 2..9 with 4..6 removed: removedInside is 3, giving 2..6. Block 5..9 with
                // the same removal becomes 4..6, because its rows 7..9 move up by 3.
                int ns = s > last ? s - count : System.Math.Min(s, index);
                int ne = e - (e > last ? count : removedInside);
                // Drops a block that has shrunk to nothing or to a single cell.
                if (ns > ne || (rows ? ns == ne && b.Column == b.Column2 : ns == ne && b.Row == b.Row2)) { blocks.RemoveAt(i); continue; }
                blocks[i] = rows ? new Reference(ns, b.Column, ne, b.Column2) : new Reference(b.Row, ns, b.Row2, ne);
            }
        }
    }
}
