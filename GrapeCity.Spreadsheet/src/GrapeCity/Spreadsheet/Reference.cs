using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A block of cells of one sheet, from (Row, Column) to (Row2, Column2) inclusive.
    /// </summary>
    [Serializable]
    public struct Reference : IEquatable<Reference>
    {
        public Reference(int row, int column)
            : this(row, column, row, column)
        {
        }

        public Reference(int row, int column, int row2, int column2)
        {
            Row = Math.Min(row, row2);
            Column = Math.Min(column, column2);
            Row2 = Math.Max(row, row2);
            Column2 = Math.Max(column, column2);
        }

        /// <summary>No block at all (every index -1).</summary>
        public static readonly Reference Empty = new Reference(-1, -1, -1, -1);

        public int Row { get; set; }

        public int Column { get; set; }

        public int Row2 { get; set; }

        public int Column2 { get; set; }

        public int RowCount => Row2 - Row + 1;

        public int ColumnCount => Column2 - Column + 1;

        public bool IsSingleCell => Row == Row2 && Column == Column2;

        /// <summary>True when the cell lies in the block (row -1: whole columns, column -1: whole rows).</summary>
        public bool Contains(int row, int column) => !IsEmpty() && (Row < 0 || row >= Row && row <= Row2) && (Column < 0 || column >= Column && column <= Column2);

        public bool Intersects(Reference other) => other.Row <= Row2 && other.Row2 >= Row && other.Column <= Column2 && other.Column2 >= Column;

        public bool IsEmpty() => Row == -1 && Column == -1 && Row2 == -1 && Column2 == -1;

        public bool IsOneCell() => IsSingleCell && !IsEmpty();

        /// <summary>True when the block shares a cell with the block given (row -1: whole columns, column -1: whole rows).</summary>
        public bool IsIntersected(int row, int column, int row2, int column2)
        {
            if (IsEmpty()) return false;
            Span(Row, Row2, out long r1, out long r2);
            Span(Column, Column2, out long c1, out long c2);
            Span(Math.Min(row, row2), Math.Max(row, row2), out long or1, out long or2);
            Span(Math.Min(column, column2), Math.Max(column, column2), out long oc1, out long oc2);
            return or1 <= r2 && or2 >= r1 && oc1 <= c2 && oc2 >= c1;
        }

        public bool IsIntersected(ref Reference other) => !other.IsEmpty() && IsIntersected(other.Row, other.Column, other.Row2, other.Column2);

        /// <summary>The same as <see cref="IsIntersected(int, int, int, int)"/>.</summary>
        public bool Overlaps(int row, int column, int row2, int column2) => IsIntersected(row, column, row2, column2);

        /// <summary>True when the whole block lies inside the block given (-1 as in <see cref="IsIntersected(int, int, int, int)"/>).</summary>
        public bool IsOverlapped(int row, int column, int row2, int column2)
        {
            if (IsEmpty()) return false;
            Span(Row, Row2, out long r1, out long r2);
            Span(Column, Column2, out long c1, out long c2);
            Span(Math.Min(row, row2), Math.Max(row, row2), out long or1, out long or2);
            Span(Math.Min(column, column2), Math.Max(column, column2), out long oc1, out long oc2);
            return r1 >= or1 && r2 <= or2 && c1 >= oc1 && c2 <= oc2;
        }

        /// <summary>The cells the two blocks share, or <see cref="Empty"/>.</summary>
        public Reference IntersectWith(ref Reference other)
        {
            if (!IsIntersected(ref other)) return Empty;
            int row = Row < 0 ? other.Row : other.Row < 0 ? Row : Math.Max(Row, other.Row);
            int row2 = Row < 0 ? other.Row2 : other.Row < 0 ? Row2 : Math.Min(Row2, other.Row2);
            int column = Column < 0 ? other.Column : other.Column < 0 ? Column : Math.Max(Column, other.Column);
            int column2 = Column < 0 ? other.Column2 : other.Column < 0 ? Column2 : Math.Min(Column2, other.Column2);
            return new Reference(row, column, row2, column2);
        }

        /// <summary>Grows the block to take in <paramref name="other"/> (an empty block becomes it).</summary>
        public void Union(Reference other)
        {
            if (other.IsEmpty()) return;
            if (IsEmpty()) { this = other; return; }
            Row = Row < 0 || other.Row < 0 ? -1 : Math.Min(Row, other.Row);
            Row2 = Row < 0 ? -1 : Math.Max(Row2, other.Row2);
            Column = Column < 0 || other.Column < 0 ? -1 : Math.Min(Column, other.Column);
            Column2 = Column < 0 ? -1 : Math.Max(Column2, other.Column2);
        }

        /// <summary>Moves the block (whole rows or columns stay whole).</summary>
        public void Offset(int rowOffset, int columnOffset)
        {
            if (IsEmpty()) return;
            if (Row >= 0) { Row += rowOffset; Row2 += rowOffset; }
            if (Column >= 0) { Column += columnOffset; Column2 += columnOffset; }
        }

        /// <summary>The cells in one block and not the other, as blocks.</summary>
        public static Reference[] Xor(Reference a, Reference b)
        {
            var pieces = new System.Collections.Generic.List<Reference>();
            Subtract(a, b, pieces);
            Subtract(b, a, pieces);
            return pieces.ToArray();
        }

        private static void Subtract(Reference a, Reference b, System.Collections.Generic.List<Reference> pieces)
        {
            if (a.IsEmpty()) return;
            var common = a.IntersectWith(ref b);
            if (common.IsEmpty()) { pieces.Add(a); return; }
            // Bands above and below the shared rows, then the parts left and right of the shared block.
            if (common.Row > a.Row) pieces.Add(new Reference(a.Row, a.Column, common.Row - 1, a.Column2));
            if (common.Row2 < a.Row2) pieces.Add(new Reference(common.Row2 + 1, a.Column, a.Row2, a.Column2));
            if (common.Column > a.Column) pieces.Add(new Reference(common.Row, a.Column, common.Row2, common.Column - 1));
            if (common.Column2 < a.Column2) pieces.Add(new Reference(common.Row, common.Column2 + 1, common.Row2, a.Column2));
        }

        private static void Span(int first, int last, out long from, out long to)
        {
            from = first < 0 ? 0 : first;
            to = first < 0 ? long.MaxValue : last;
        }

        public bool Equals(Reference other) => Row == other.Row && Column == other.Column && Row2 == other.Row2 && Column2 == other.Column2;

        public override bool Equals(object obj) => obj is Reference r && Equals(r);

        public override int GetHashCode() => ((Row * 397 + Column) * 397 + Row2) * 397 + Column2;

        /// <summary>The block of an absolute formula reference (empty for an empty one).</summary>
        public static implicit operator Reference(GrapeCity.CalcEngine.RangeReference reference)
            => reference.IsEmpty() ? Empty : new Reference(reference.Row, reference.Column, reference.Row2, reference.Column2);

        /// <summary>The block as an absolute formula reference (empty for an empty one).</summary>
        public static implicit operator GrapeCity.CalcEngine.RangeReference(Reference reference)
            => reference.IsEmpty() ? GrapeCity.CalcEngine.RangeReference.Empty : new GrapeCity.CalcEngine.RangeReference(reference.Row, reference.Column, reference.Row2, reference.Column2);

        public static bool operator ==(Reference a, Reference b) => a.Equals(b);

        public static bool operator !=(Reference a, Reference b) => !a.Equals(b);

        public override string ToString() => GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(new GrapeCity.CalcEngine.RangeReference(Row, Column, Row2, Column2)).Replace("$", "");
    }
}
