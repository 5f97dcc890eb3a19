/*
 * Positions formula evaluation on one cell of a worksheet. Sheet, ContextRow, ContextColumn and
 * Error are mutable state shared by EnterContext and Evaluate. EnterContext moves the position and
 * clears Error. Evaluate then runs the workbook's formula engine at that position and hands the
 * result to an IValue, recording an error result in Error.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A cell of a worksheet as an evaluation context (it moves to other cells and sheets by <see cref="EnterContext"/>).</summary>
    internal sealed class SheetEvaluationContext : IEvaluationContext
    {
        internal SheetEvaluationContext(Worksheet sheet, int row, int column)
        {
            Sheet = sheet;
            ContextRow = row;
            ContextColumn = column;
        }

        internal Worksheet Sheet { get; private set; }

        public IReferenceSource ReferenceSource => Sheet;

        public int ContextRow { get; private set; }

        public int ContextColumn { get; private set; }

        public FormulaEngine FormulaEngine => Sheet.Workbook.FormulaEngine;

        public CalcError Error { get; set; }

        public void EnterContext(IReferenceSource source, int row, int column)
        {
            // A source that is not a Worksheet keeps the current sheet but still moves the row and
            // column.
            if (source is Worksheet sheet) Sheet = sheet;
            ContextRow = row;
            ContextColumn = column;
            // Clearing Error keeps an error from the previous cell from carrying over to the new
            // one.
            Error = CalcError.None;
        }

        public void Evaluate(Expression expression, IValue value)
        {
            object v = FormulaEngine.Evaluate(expression, Sheet, ContextRow, ContextColumn, true);
            // An error result is recorded and still passed on through SetValue below.
            if (v is CalcError e) Error = e;
            // A reference without its own source is taken to be on the current sheet.
            if (v is RangeReference r) value.SetReference(this, r, r.Source ?? Sheet);
            else value.SetValue(v);
        }
    }
}
