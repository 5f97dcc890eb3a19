using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The evaluation context of a grid workbook set: a cell of a worksheet (moved from cell to cell
    /// as formulas are evaluated), and whether formulas compute as Excel does (the grid's calculation
    /// engine legacy behavior switches that off).
    /// </summary>
    public class SpreadWinEvaluationContext : IEvaluationContext
    {
        private Worksheet sheet;

        public SpreadWinEvaluationContext(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>True when formulas compute as Excel does.</summary>
        public bool IsExcelCompatible { get; set; } = true;

        public IReferenceSource ReferenceSource => sheet;

        public int ContextRow { get; private set; }

        public int ContextColumn { get; private set; }

        public FormulaEngine FormulaEngine => sheet?.Workbook?.FormulaEngine;

        public CalcError Error { get; set; }

        public void EnterContext(IReferenceSource source, int row, int column)
        {
            var worksheet = source as Worksheet;
            if (worksheet != null)
                sheet = worksheet;
            ContextRow = row;
            ContextColumn = column;
            Error = CalcError.None;
        }

        /// <summary>
        /// Reads the value of one cell of <paramref name="source"/> (a worksheet; this context's
        /// sheet when it is none) into <paramref name="value"/>.
        /// </summary>
        public void GetValueInternal(IReferenceSource source, int row, int column, IValue value)
        {
            var worksheet = source as WorksheetBase ?? sheet;
            value.SetValue(worksheet?.GetValue(row, column));
        }

        public void Evaluate(Expression expression, IValue value)
        {
            if (sheet == null || FormulaEngine == null)
            {
                Error = CalcError.Reference;
                value.SetValue(CalcError.Reference);
                return;
            }
            object result = FormulaEngine.Evaluate(expression, sheet, ContextRow, ContextColumn, true);
            if (result is CalcError)
                Error = (CalcError)result;
            if (result is RangeReference)
            {
                var reference = (RangeReference)result;
                value.SetReference(this, reference, reference.Source ?? sheet);
            }
            else
                value.SetValue(result);
        }
    }
}
