namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Where a formula is being evaluated: its sheet and cell (which <see cref="EnterContext"/> moves), the engine
    /// evaluating it, and the error a function reported.
    /// </summary>
    public interface IEvaluationContext
    {
        IReferenceSource ReferenceSource { get; }

        int ContextRow { get; }

        int ContextColumn { get; }

        FormulaEngine FormulaEngine { get; }

        /// <summary>The error a function reported while evaluating (None when none).</summary>
        CalcError Error { get; set; }

        /// <summary>Moves the context to a cell (and sheet).</summary>
        void EnterContext(IReferenceSource source, int row, int column);

        /// <summary>Evaluates an expression for the context's cell into <paramref name="value"/>.</summary>
        void Evaluate(Expression expression, IValue value);
    }
}
