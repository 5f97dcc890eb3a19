namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Where a formula is being evaluated: its sheet and cell, and the engine evaluating it.
    /// </summary>
    public interface IEvaluationContext
    {
        IReferenceSource Source { get; }

        int Row { get; }

        int Column { get; }

        FormulaEngine FormulaEngine { get; }
    }
}
