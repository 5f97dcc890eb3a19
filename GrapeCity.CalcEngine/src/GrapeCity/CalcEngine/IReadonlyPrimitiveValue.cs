using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Reads a value as one of the primitive kinds, converting when asked (coerce = true) as a worksheet would.
    /// </summary>
    public interface IReadonlyPrimitiveValue
    {
        PrimitiveValueType ValueType { get; }

        object GetObject(IEvaluationContext context, bool coerce);

        string GetText(IEvaluationContext context, bool coerce);

        double GetNumber(IEvaluationContext context, bool coerce);

        bool GetLogical(IEvaluationContext context, bool coerce);

        CalcError GetError(IEvaluationContext context);

        DateTime GetDate(IEvaluationContext context, bool coerce);

        TimeSpan GetTime(IEvaluationContext context, bool coerce);
    }
}
