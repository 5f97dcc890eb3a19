using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A formula kept live over a block of a sheet without being in its cells (the condition of an older conditional
    /// format): written for the block's first cell, its references follow rows and columns inserted or deleted, and
    /// it is evaluated for any cell of the block until <see cref="Delete"/>.
    /// </summary>
    public class ExpressionView
    {
        internal ExpressionView(Worksheet worksheet, Reference range, Expression expression)
        {
            Worksheet = worksheet;
            Range = range;
            Expression = expression;
        }

        public Worksheet Worksheet { get; private set; }

        /// <summary>The block the formula is kept over.</summary>
        public Reference Range { get; internal set; }

        /// <summary>The formula, written for the first cell of <see cref="Range"/>.</summary>
        public Expression Expression { get; internal set; }

        /// <summary>False once deleted.</summary>
        public bool IsAlive => Worksheet != null;

        /// <summary>The formula's value for a cell of the block (relative references moved to it).</summary>
        public object Evaluate(int row, int column)
        {
            if (Worksheet == null || Expression == null) return CalcError.Reference;
            // Relative parts are offsets from the cell evaluated, so one expression serves every cell of the block.
            return Worksheet.Workbook.FormulaEngine.Evaluate(Expression, Worksheet, row, column);
        }

        /// <summary>The formula's value at the cell (rowOffset, columnOffset) of the block.</summary>
        public object GetValue(int rowOffset, int columnOffset) => Evaluate(Range.Row + rowOffset, Range.Column + columnOffset);

        /// <summary>The formula as text for a cell of the block.</summary>
        public string GetFormula(int row, int column, bool a1)
        {
            if (Expression == null) return null;
            return "=" + Worksheet.UnparseFormula(Expression, row, column, a1);
        }

        /// <summary>Drops the formula: the sheet stops keeping it.</summary>
        public void Delete()
        {
            Worksheet?.RemoveExpressionView(this);
            Worksheet = null;
        }
    }
}
