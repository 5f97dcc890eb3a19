using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A formula set on a whole row or a whole column of a grid sheet: the worksheet formula it wraps,
    /// applied to each cell of the row (or column) relative to that cell, and which of the two it is.
    /// </summary>
    [Serializable]
    public sealed class RowColumnFormulaWrapGCExpression : Expression
    {
        public RowColumnFormulaWrapGCExpression(Expression expression, bool isRowFormula)
        {
            WrapGCExpression = expression;
            IsRowFormula = isRowFormula;
        }

        /// <summary>The worksheet formula the row or column carries.</summary>
        public Expression WrapGCExpression { get; }

        /// <summary>True for a row formula, false for a column formula.</summary>
        public bool IsRowFormula { get; }

        /// <summary>The number of rows or columns of the sheet that carry this (shared) formula.</summary>
        internal int RefCount { get; private set; }

        /// <summary>Counts one more row or column carrying the formula.</summary>
        internal void IncreaseRefCount()
        {
            RefCount++;
        }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map)
        {
            Expression inner = WrapGCExpression == null ? null : WrapGCExpression.Rewrite(map);
            return ReferenceEquals(inner, WrapGCExpression) ? this : new RowColumnFormulaWrapGCExpression(inner, IsRowFormula);
        }

        public override bool Equals(object obj)
        {
            var other = obj as RowColumnFormulaWrapGCExpression;
            return other != null && other.IsRowFormula == IsRowFormula && Equals(other.WrapGCExpression, WrapGCExpression);
        }

        public override int GetHashCode()
        {
            return (WrapGCExpression == null ? 0 : WrapGCExpression.GetHashCode()) ^ (IsRowFormula ? 1 : 0);
        }
    }
}
