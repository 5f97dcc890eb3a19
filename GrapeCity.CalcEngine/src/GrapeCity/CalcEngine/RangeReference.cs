using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A cell or a block of cells named by a formula. The relative parts (see <see cref="CellRelation"/>) hold
    /// offsets from the cell owning the formula, the absolute parts hold indexes; -1 in Row/Row2 means whole
    /// columns, -1 in Column/Column2 whole rows.
    /// </summary>
    [Serializable]
    public sealed class RangeReference : IEquatable<RangeReference>
    {
        public static readonly RangeReference Empty = new RangeReference(-1, -1, CellRelation.Absolute, -1, -1, CellRelation.Absolute);

        public RangeReference(int row, int column, CellRelation relation, int row2, int column2, CellRelation relation2)
            : this(null, row, column, relation, row2, column2, relation2)
        {
        }

        public RangeReference(IReferenceSource source, int row, int column, CellRelation relation, int row2, int column2, CellRelation relation2)
        {
            Source = source;
            Row = row;
            Column = column;
            Relation = relation;
            Row2 = row2;
            Column2 = column2;
            Relation2 = relation2;
            SortKey2 = -1;
        }

        public RangeReference(int row, int column, int row2, int column2)
            : this(null, row, column, CellRelation.Absolute, row2, column2, CellRelation.Absolute)
        {
        }

        /// <summary>The sheet named by the reference; null for the sheet owning the formula.</summary>
        public IReferenceSource Source { get; }
        public int Row { get; }
        public int Column { get; }
        public CellRelation Relation { get; }
        public int Row2 { get; }
        public int Column2 { get; }
        public CellRelation Relation2 { get; }

        /// <summary>A caller's own ordering key (the index of the selection this reference came from); -1 when unset.</summary>
        public int SortKey2 { get; set; }

        /// <summary>True when the reference was cut off by a deleted row or column (#REF!).</summary>
        public bool IsError { get; private set; }

        public bool IsSingleCell => Row == Row2 && Column == Column2 && Relation == Relation2;

        public bool IsEmpty => ReferenceEquals(this, Empty) || (Row == -1 && Column == -1 && Row2 == -1 && Column2 == -1);

        /// <summary>The first cell of the reference.</summary>
        public RangeReference TopLeft => new RangeReference(Source, Row, Column, Relation, Row, Column, Relation);

        /// <summary>Resolves the relative parts against the cell (baseRow, baseColumn).</summary>
        public RangeReference GetAbsoluteReference(int baseRow, int baseColumn)
        {
            if (IsError)
                return this;
            int r1 = Abs(Row, Relation, CellRelation.RowRelative, baseRow);
            int c1 = Abs(Column, Relation, CellRelation.ColumnRelative, baseColumn);
            int r2 = Abs(Row2, Relation2, CellRelation.RowRelative, baseRow);
            int c2 = Abs(Column2, Relation2, CellRelation.ColumnRelative, baseColumn);
            return new RangeReference(Source, Math.Min(r1, r2), Math.Min(c1, c2), CellRelation.Absolute, Math.Max(r1, r2), Math.Max(c1, c2), CellRelation.Absolute);
        }

        private static int Abs(int value, CellRelation relation, CellRelation flag, int origin)
        {
            if (value == -1 && (relation & flag) == 0)
                return -1;
            return (relation & flag) != 0 ? value + origin : value;
        }

        /// <summary>The same reference on another sheet.</summary>
        public RangeReference WithSource(IReferenceSource source)
        {
            return new RangeReference(source, Row, Column, Relation, Row2, Column2, Relation2) { SortKey2 = SortKey2, IsError = IsError };
        }

        internal static RangeReference CreateError(IReferenceSource source)
        {
            return new RangeReference(source, -1, -1, CellRelation.Absolute, -1, -1, CellRelation.Absolute) { IsError = true };
        }

        public bool Equals(RangeReference other)
        {
            return other != null && other.Source == Source && other.Row == Row && other.Column == Column && other.Row2 == Row2
                && other.Column2 == Column2 && other.Relation == Relation && other.Relation2 == Relation2 && other.IsError == IsError;
        }

        public override bool Equals(object obj) => Equals(obj as RangeReference);

        public override int GetHashCode() => ((Row * 31 + Column) * 31 + Row2) * 31 + Column2;

        public override string ToString() => FormulaEngine.UnparseA1Reference(this);
    }
}
