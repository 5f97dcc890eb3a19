namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A value slot a function writes its result into.
    /// </summary>
    public interface IPrimitiveValue : IReadonlyPrimitiveValue
    {
        void SetValue(IEvaluationContext context, double value);

        void SetValue(IEvaluationContext context, string value);

        void SetValue(IEvaluationContext context, bool value);

        void SetValue(IEvaluationContext context, object value);

        void SetValue(CalcError error);
    }
}
