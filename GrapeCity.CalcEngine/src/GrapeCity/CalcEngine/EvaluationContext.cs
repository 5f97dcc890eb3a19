/*
 * Carries the sheet, row and column a formula is evaluated for, plus an error slot, and passes
 * expressions to the engine's EvaluateInto with itself as the context. EnterContext moves it to
 * another cell, so one instance can be reused.
 */
namespace GrapeCity.CalcEngine
{
    /// <summary>The cell a formula is evaluated for.</summary>
    internal sealed class EvaluationContext : IEvaluationContext
    {
        internal EvaluationContext(FormulaEngine engine, IReferenceSource source, int row, int column)
        {
            FormulaEngine = engine;
            ReferenceSource = source;
            ContextRow = row;
            ContextColumn = column;
        }

        /// <summary>True for an array formula: operators work element by element.</summary>
        internal bool IsArray { get; set; }

        public IReferenceSource ReferenceSource { get; private set; }

        public int ContextRow { get; private set; }

        public int ContextColumn { get; private set; }

        public FormulaEngine FormulaEngine { get; }

        public CalcError Error { get; set; }

        public void EnterContext(IReferenceSource source, int row, int column)
        {
            ReferenceSource = source;
            ContextRow = row;
            ContextColumn = column;
            // The error slot is cleared so that one cell's error does not carry over to the next.
            Error = CalcError.None;
        }

        public void Evaluate(Expression expression, IValue value) => FormulaEngine.EvaluateInto(expression, this, value);
    }
}
