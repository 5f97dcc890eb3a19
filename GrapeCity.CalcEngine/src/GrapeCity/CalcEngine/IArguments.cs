namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The evaluated arguments of a function call.
    /// </summary>
    public interface IArguments
    {
        int Count { get; }

        IValue this[int index] { get; }

        IEvaluationContext EvaluationContext { get; }
    }
}
