using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A reference to cells of another sheet, as Sheet2!A1. The sheet is kept as the source object
    /// the caller gave (the other sheet's data model); rows and columns follow the rules of
    /// <see cref="ReferenceExpression"/>.
    /// </summary>
    [Serializable]
    public abstract class ExternalReferenceExpression : Expression
    {
        public abstract object Source { get; }

        public abstract int Row { get; }

        public abstract int Column { get; }

        public abstract int RowCount { get; }

        public abstract int ColumnCount { get; }

        public abstract bool RowRelative { get; }

        public abstract bool ColumnRelative { get; }
    }
}
