using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>One cell of a formula reference: its row and column and which of them are relative.</summary>
    [Serializable]
    public struct CellReference : IEquatable<CellReference>
    {
        public CellReference(int row, int column)
            : this(row, column, CellRelation.Absolute)
        {
        }

        public CellReference(int row, int column, CellRelation relation)
        {
            Row = row;
            Column = column;
            Relation = relation;
            valid = true;
        }

        private readonly bool valid;

        public static readonly CellReference Empty = default(CellReference);

        public int Row { get; }

        public int Column { get; }

        public CellRelation Relation { get; private set; }

        public bool IsEmpty() => !valid;

        /// <summary>Steps the "$" marks on as F4 does ($A$1, A$1, $A1, A1, then $A$1) and returns the relation set.</summary>
        public CellRelation SwitchReferenceType()
        {
            Relation = NextRelation(Relation);
            return Relation;
        }

        internal static CellRelation NextRelation(CellRelation relation)
        {
            switch (relation)
            {
                case CellRelation.Absolute: return CellRelation.ColumnRelative;
                case CellRelation.ColumnRelative: return CellRelation.RowRelative;
                case CellRelation.RowRelative: return CellRelation.Relative;
                default: return CellRelation.Absolute;
            }
        }

        /// <summary>This cell with the parts <paramref name="relation"/> names made relative to (baseRow, baseColumn).</summary>
        public CellReference ToRelative(int baseRow, int baseColumn)
        {
            int r = (Relation & CellRelation.RowRelative) != 0 ? Row - baseRow : Row;
            int c = (Relation & CellRelation.ColumnRelative) != 0 ? Column - baseColumn : Column;
            return new CellReference(r, c, Relation);
        }

        /// <summary>This cell at absolute indexes, its relative parts taken from (baseRow, baseColumn).</summary>
        public CellReference ToAbsolute(int baseRow, int baseColumn)
        {
            int r = (Relation & CellRelation.RowRelative) != 0 ? Row + baseRow : Row;
            int c = (Relation & CellRelation.ColumnRelative) != 0 ? Column + baseColumn : Column;
            return new CellReference(r, c, Relation);
        }

        public bool Equals(CellReference other) => valid == other.valid && Row == other.Row && Column == other.Column && Relation == other.Relation;

        public override bool Equals(object obj) => obj is CellReference c && Equals(c);

        public override int GetHashCode() => (Row * 397) ^ Column ^ ((int)Relation << 28);

        public static bool operator ==(CellReference a, CellReference b) => a.Equals(b);

        public static bool operator !=(CellReference a, CellReference b) => !a.Equals(b);

        public override string ToString() => valid ? FormulaEngine.ColumnName(Column) + (Row + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
    }
}
