using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A reference to cells of the formula's own sheet. A relative row or column is stored as an
    /// offset from the cell that holds the formula; an absolute one as the index itself. A row of
    /// -1 that is not relative means the reference has no row part (a whole column such as A:A);
    /// likewise for the column.
    /// </summary>
    [Serializable]
    public abstract class ReferenceExpression : Expression
    {
        public abstract int Row { get; }

        public abstract int Column { get; }

        public abstract int RowCount { get; }

        public abstract int ColumnCount { get; }

        public abstract bool RowRelative { get; }

        public abstract bool ColumnRelative { get; }
    }
}
