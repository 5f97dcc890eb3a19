using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A parsed formula (a tree of constants, references, names, operators and function calls).
    /// </summary>
    [Serializable]
    public abstract class Expression
    {
        /// <summary>The formula text, A1 or R1C1 style, for the cell (row, column) of the sheet <paramref name="source"/>.</summary>
        public string ToFormula(IReferenceSource source, int row, int column, bool r1c1)
        {
            return FormulaWriter.Write(this, source, row, column, r1c1);
        }

        /// <summary>A copy of the tree where each reference is replaced by what <paramref name="map"/> gives for it.</summary>
        public abstract Expression Rewrite(Func<ReferenceExpression, Expression> map);
    }
}
