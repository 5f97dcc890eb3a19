namespace GrapeCity.CalcEngine
{
    /// <summary>The cell a formula is evaluated for.</summary>
    internal sealed class EvaluationContext : IEvaluationContext
    {
        internal EvaluationContext(FormulaEngine engine, IReferenceSource source, int row, int column)
        {
            FormulaEngine = engine;
            Source = source;
            Row = row;
            Column = column;
        }

        public IReferenceSource Source { get; }

        public int Row { get; }

        public int Column { get; }

        public FormulaEngine FormulaEngine { get; }
    }
}
