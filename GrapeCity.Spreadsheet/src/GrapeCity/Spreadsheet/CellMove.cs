using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Where cells go when rows (columns) are inserted or deleted: <see cref="Count"/> of them at <see cref="Index"/>, across the
    /// whole sheet, or (cells inserted or deleted with the cells below or right moving) only within the band of columns (rows)
    /// from <see cref="BandStart"/> to <see cref="BandEnd"/>.
    /// </summary>
    internal readonly struct CellMove
    {
        internal CellMove(Worksheet sheet, bool rows, int index, int count, bool delete, int bandStart = -1, int bandEnd = -1)
        {
            Rows = rows;
            Index = index;
            Count = count;
            Delete = delete;
            Limit = rows ? sheet.RowCount : sheet.ColumnCount;
            BandLimit = rows ? sheet.ColumnCount : sheet.RowCount;
            BandStart = bandStart;
            BandEnd = bandEnd;
        }

        public bool Rows { get; }

        public int Index { get; }

        public int Count { get; }

        public bool Delete { get; }

        /// <summary>The number of rows (columns) of the sheet, and of the columns (rows) across.</summary>
        public int Limit { get; }

        public int BandLimit { get; }

        public int BandStart { get; }

        public int BandEnd { get; }

        /// <summary>True when whole rows or columns move.</summary>
        public bool Whole => BandStart < 0;

        /// <summary>True when the columns (rows) <paramref name="b1"/> to <paramref name="b2"/> lie within the band (always for whole rows or columns).</summary>
        public bool InBand(int b1, int b2) => Whole || (b1 >= BandStart && b2 <= BandEnd);

        /// <summary>The place of row (column) <paramref name="p"/> afterwards; -1 when it was deleted or pushed past the sheet's end.</summary>
        public int Map(int p)
        {
            if (Delete)
            {
                if (p >= Index && p < Index + Count) return -1;
                if (p >= Index + Count) p -= Count;
            }
            else if (p >= Index)
                p += Count;
            return p < Limit ? p : -1;
        }

        /// <summary>Moves a cell; false when it was deleted or pushed off the sheet.</summary>
        public bool Map(ref int row, ref int column)
        {
            int b = Rows ? column : row;
            if (!Whole && (b < BandStart || b > BandEnd)) return true;
            int p = Map(Rows ? row : column);
            if (p < 0) return false;
            if (Rows) row = p; else column = p;
            return true;
        }

        /// <summary>
        /// The rows (columns) <paramref name="a1"/> to <paramref name="a2"/> afterwards, as if they lay in the moving cells: grown
        /// by cells inserted inside them, shrunk by cells deleted from them; false when all of them went.
        /// </summary>
        public bool MapSpan(ref int a1, ref int a2)
        {
            if (Delete)
            {
                int end = Index + Count - 1;
                if (a1 >= Index && a2 <= end) return false;
                a1 = a1 > end ? a1 - Count : (a1 >= Index ? Index : a1);
                a2 = a2 > end ? a2 - Count : (a2 >= Index ? Index - 1 : a2);
            }
            else
            {
                if (a1 >= Index) a1 += Count;
                if (a2 >= Index) a2 += Count;
            }
            return true;
        }

        /// <summary>
        /// A block afterwards, as <see cref="MapSpan"/> moves its rows (columns), cut at the sheet's end when cells were
        /// inserted; empty when all its cells went. A block of whole columns (rows) stays as it is.
        /// </summary>
        public Reference MapBlock(Reference r)
        {
            int a1 = Rows ? r.Row : r.Column, a2 = Rows ? r.Row2 : r.Column2;
            if (a1 < 0) return r;
            if (!MapSpan(ref a1, ref a2)) return Reference.Empty;
            if (!Delete)
            {
                if (a1 >= Limit) return Reference.Empty;
                a2 = Math.Min(a2, Limit - 1);
            }
            return Rows ? new Reference(a1, r.Column, a2, r.Column2) : new Reference(r.Row, a1, r.Row2, a2);
        }

        /// <summary>True when a block lies partly inside the band and reaches the moving cells, so it can't move with them.</summary>
        public bool Straddles(Reference r)
        {
            if (Whole) return false;
            int b1 = Rows ? r.Column : r.Row, b2 = Rows ? r.Column2 : r.Row2, a2 = Rows ? r.Row2 : r.Column2;
            if (b1 < 0) { b1 = 0; b2 = BandLimit - 1; }
            return b1 <= BandEnd && b2 >= BandStart && (b1 < BandStart || b2 > BandEnd) && a2 >= Index;
        }

        /// <summary>The blocks a block of cells (a range of a condition) becomes: its part in the band moved, the parts beside the band kept.</summary>
        public IEnumerable<Reference> MapRange(Reference r)
        {
            int b1 = Rows ? r.Column : r.Row, b2 = Rows ? r.Column2 : r.Row2;
            if (!Whole && b1 < 0) { b1 = 0; b2 = BandLimit - 1; }
            if (!Whole && (b2 < BandStart || b1 > BandEnd))
            {
                yield return r;
                yield break;
            }
            if (!Whole)
            {
                if (b1 < BandStart) yield return Across(r, b1, BandStart - 1);
                if (b2 > BandEnd) yield return Across(r, BandEnd + 1, b2);
                r = Across(r, Math.Max(b1, BandStart), Math.Min(b2, BandEnd));
            }
            var moved = MapBlock(r);
            if (!moved.IsEmpty()) yield return moved;
        }

        private Reference Across(Reference r, int b1, int b2) => Rows ? new Reference(r.Row, b1, r.Row2, b2) : new Reference(b1, r.Column, b2, r.Column2);
    }
}
