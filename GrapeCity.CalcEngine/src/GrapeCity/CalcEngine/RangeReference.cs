using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A cell or a block of cells named by a formula. The relative parts (see <see cref="CellRelation"/>) hold
    /// offsets from the cell owning the formula, the absolute parts hold indexes; -1 in Row/Row2 means whole
    /// columns, -1 in Column/Column2 whole rows. A value: copies never share state, and the default is empty.
    /// </summary>
    [Serializable]
    public struct RangeReference : IEquatable<RangeReference>
    {
        public static readonly RangeReference Empty = default(RangeReference);

        private bool set;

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
            IsError = false;
            set = true;
        }

        public RangeReference(int row, int column, int row2, int column2)
            : this(null, row, column, CellRelation.Absolute, row2, column2, CellRelation.Absolute)
        {
        }

        /// <summary>A single cell.</summary>
        public RangeReference(int row, int column, CellRelation relation)
            : this(null, row, column, relation, row, column, relation)
        {
        }

        /// <summary>The block from one cell to another.</summary>
        public RangeReference(CellReference first, CellReference last)
            : this(null, first.Row, first.Column, first.Relation, last.Row, last.Column, last.Relation)
        {
        }

        /// <summary>The sheet named by the reference; null for the sheet owning the formula.</summary>
        public IReferenceSource Source { get; private set; }

        public int Row { get; private set; }

        public int Column { get; private set; }

        public CellRelation Relation { get; private set; }

        public int Row2 { get; private set; }

        public int Column2 { get; private set; }

        public CellRelation Relation2 { get; private set; }

        /// <summary>A caller's own ordering key (the index of the selection this reference came from); -1 when unset.</summary>
        public int SortKey2 { get; set; }

        /// <summary>True when the reference was cut off by a deleted row or column (#REF!).</summary>
        public bool IsError { get; private set; }

        public bool IsSingleCell => Row == Row2 && Column == Column2 && Relation == Relation2;

        /// <summary>True for the default (no reference).</summary>
        public bool IsEmpty() => !set || (!IsError && Row == -1 && Column == -1 && Row2 == -1 && Column2 == -1);

        public bool IsOneCell() => !IsEmpty() && Row == Row2 && Column == Column2 && Row >= 0 && Column >= 0;

        /// <summary>True for whole rows (no column part).</summary>
        public bool IsWholeRow => set && Column == -1 && Column2 == -1 && Row != -1;

        /// <summary>True for whole columns (no row part).</summary>
        public bool IsWholeColumn => set && Row == -1 && Row2 == -1 && Column != -1;

        /// <summary>The first cell of the reference.</summary>
        public CellReference TopLeft => new CellReference(Row, Column, Relation);

        /// <summary>The last cell of the reference.</summary>
        public CellReference BottomRight => new CellReference(Row2, Column2, Relation2);

        /// <summary>Resolves the relative parts against the cell (baseRow, baseColumn).</summary>
        public RangeReference GetAbsoluteReference(int baseRow, int baseColumn)
        {
            if (IsError || !set)
                return this;
            int r1 = Abs(Row, Relation, CellRelation.RowRelative, baseRow);
            int c1 = Abs(Column, Relation, CellRelation.ColumnRelative, baseColumn);
            int r2 = Abs(Row2, Relation2, CellRelation.RowRelative, baseRow);
            int c2 = Abs(Column2, Relation2, CellRelation.ColumnRelative, baseColumn);
            return new RangeReference(Source, Math.Min(r1, r2), Math.Min(c1, c2), CellRelation.Absolute, Math.Max(r1, r2), Math.Max(c1, c2), CellRelation.Absolute) { SortKey2 = SortKey2 };
        }

        /// <summary>The same as <see cref="GetAbsoluteReference"/>.</summary>
        public RangeReference ToAbsolute(int baseRow, int baseColumn) => GetAbsoluteReference(baseRow, baseColumn);

        /// <summary>An absolute reference with the parts its relations name made offsets from (baseRow, baseColumn).</summary>
        public RangeReference ToRelative(int baseRow, int baseColumn)
        {
            if (IsError || !set)
                return this;
            return new RangeReference(Source,
                Rel(Row, Relation, CellRelation.RowRelative, baseRow), Rel(Column, Relation, CellRelation.ColumnRelative, baseColumn), Relation,
                Rel(Row2, Relation2, CellRelation.RowRelative, baseRow), Rel(Column2, Relation2, CellRelation.ColumnRelative, baseColumn), Relation2) { SortKey2 = SortKey2 };
        }

        /// <summary>The relative parts moved by (rowOffset, columnOffset), the corners kept in their order.</summary>
        public RangeReference ToContextWithoutReorder(int rowOffset, int columnOffset)
        {
            if (IsError || !set)
                return this;
            return new RangeReference(Source,
                Move(Row, Relation, CellRelation.RowRelative, rowOffset), Move(Column, Relation, CellRelation.ColumnRelative, columnOffset), Relation,
                Move(Row2, Relation2, CellRelation.RowRelative, rowOffset), Move(Column2, Relation2, CellRelation.ColumnRelative, columnOffset), Relation2) { SortKey2 = SortKey2 };
        }

        /// <summary>True when a relative part resolved against the cell (baseRow, baseColumn) falls before the first row or column (#REF!).</summary>
        internal bool IsPastEdge(int baseRow, int baseColumn) => Before(Row, Relation, CellRelation.RowRelative, baseRow)
            || Before(Column, Relation, CellRelation.ColumnRelative, baseColumn) || Before(Row2, Relation2, CellRelation.RowRelative, baseRow)
            || Before(Column2, Relation2, CellRelation.ColumnRelative, baseColumn);

        private static bool Before(int value, CellRelation relation, CellRelation flag, int origin) => (relation & flag) != 0 && value + origin < 0;

        private static int Abs(int value, CellRelation relation, CellRelation flag, int origin)
        {
            if (value == -1 && (relation & flag) == 0)
                return -1;
            return (relation & flag) != 0 ? value + origin : value;
        }

        private static int Rel(int value, CellRelation relation, CellRelation flag, int origin)
        {
            if (value == -1) return -1;
            return (relation & flag) != 0 ? value - origin : value;
        }

        private static int Move(int value, CellRelation relation, CellRelation flag, int offset)
        {
            if (value == -1 && (relation & flag) == 0) return -1;
            return (relation & flag) != 0 ? value + offset : value;
        }

        /// <summary>Moves the block (absolute indexes; whole rows or columns stay whole).</summary>
        public void Offset(int rowOffset, int columnOffset)
        {
            if (!set || IsError) return;
            if (Row != -1) { Row += rowOffset; Row2 += rowOffset; }
            if (Column != -1) { Column += columnOffset; Column2 += columnOffset; }
        }

        /// <summary>Gives both corners the relation (which parts carry "$").</summary>
        public void SwitchReferenceType(CellRelation relation)
        {
            Relation = relation;
            Relation2 = relation;
        }

        /// <summary>
        /// Steps the "$" marks on as F4 does ($A$1, A$1, $A1, A1, then $A$1 again) and returns the relation set.
        /// </summary>
        public CellRelation SwitchReferenceType()
        {
            var next = CellReference.NextRelation(Relation);
            SwitchReferenceType(next);
            return next;
        }

        /// <summary>True when the two absolute blocks share a cell.</summary>
        public bool IsIntersected(ref RangeReference other)
        {
            if (IsEmpty() || other.IsEmpty()) return false;
            Span(Row, Row2, out long r1, out long r2);
            Span(Column, Column2, out long c1, out long c2);
            Span(other.Row, other.Row2, out long or1, out long or2);
            Span(other.Column, other.Column2, out long oc1, out long oc2);
            return or1 <= r2 && or2 >= r1 && oc1 <= c2 && oc2 >= c1;
        }

        /// <summary>The cells two absolute blocks share, or <see cref="Empty"/>.</summary>
        public RangeReference IntersectWith(ref RangeReference other)
        {
            if (!IsIntersected(ref other)) return Empty;
            int row = Row < 0 ? other.Row : other.Row < 0 ? Row : Math.Max(Row, other.Row);
            int row2 = Row < 0 ? other.Row2 : other.Row < 0 ? Row2 : Math.Min(Row2, other.Row2);
            int column = Column < 0 ? other.Column : other.Column < 0 ? Column : Math.Max(Column, other.Column);
            int column2 = Column < 0 ? other.Column2 : other.Column < 0 ? Column2 : Math.Min(Column2, other.Column2);
            return new RangeReference(Source, row, column, CellRelation.Absolute, row2, column2, CellRelation.Absolute);
        }

        private static void Span(int first, int last, out long from, out long to)
        {
            from = first < 0 ? 0 : first;
            to = first < 0 ? long.MaxValue : last;
        }

        /// <summary>The same reference on another sheet.</summary>
        public RangeReference WithSource(IReferenceSource source)
        {
            var r = this;
            r.Source = source;
            return r;
        }

        internal static RangeReference CreateError(IReferenceSource source)
        {
            return new RangeReference(source, -1, -1, CellRelation.Absolute, -1, -1, CellRelation.Absolute) { IsError = true };
        }

        public bool Equals(RangeReference other)
        {
            if (IsEmpty() && other.IsEmpty()) return true;
            return other.set == set && other.Source == Source && other.Row == Row && other.Column == Column && other.Row2 == Row2
                && other.Column2 == Column2 && other.Relation == Relation && other.Relation2 == Relation2 && other.IsError == IsError;
        }

        public override bool Equals(object obj) => obj is RangeReference r && Equals(r);

        public override int GetHashCode() => ((Row * 31 + Column) * 31 + Row2) * 31 + Column2;

        public static bool operator ==(RangeReference a, RangeReference b) => a.Equals(b);

        public static bool operator !=(RangeReference a, RangeReference b) => !a.Equals(b);

        public override string ToString() => FormulaEngine.UnparseA1Reference(this);
    }
}
