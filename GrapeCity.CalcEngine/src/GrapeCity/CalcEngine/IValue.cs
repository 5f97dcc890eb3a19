namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A value slot of the formula engine (a function argument or a result).
    /// </summary>
    public interface IValue
    {
        ValueType ValueType { get; }
    }
}
