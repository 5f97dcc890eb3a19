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

        public int Row { get; }

        public int Column { get; }

        public int Row2 { get; }

        public int Column2 { get; }

        public int RowCount => Row2 - Row + 1;

        public int ColumnCount => Column2 - Column + 1;

        public bool IsSingleCell => Row == Row2 && Column == Column2;

        public bool Contains(int row, int column) => row >= Row && row <= Row2 && column >= Column && column <= Column2;

        public bool Intersects(Reference other) => other.Row <= Row2 && other.Row2 >= Row && other.Column <= Column2 && other.Column2 >= Column;

        public bool Equals(Reference other) => Row == other.Row && Column == other.Column && Row2 == other.Row2 && Column2 == other.Column2;

        public override bool Equals(object obj) => obj is Reference r && Equals(r);

        public override int GetHashCode() => ((Row * 397 + Column) * 397 + Row2) * 397 + Column2;

        public static bool operator ==(Reference a, Reference b) => a.Equals(b);

        public static bool operator !=(Reference a, Reference b) => !a.Equals(b);

        public override string ToString() => GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(new GrapeCity.CalcEngine.RangeReference(Row, Column, Row2, Column2)).Replace("$", "");
    }
}
