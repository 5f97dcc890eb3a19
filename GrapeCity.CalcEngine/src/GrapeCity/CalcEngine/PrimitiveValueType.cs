namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The kind of a single (non-reference) value.
    /// </summary>
    public enum PrimitiveValueType
    {
        Empty = 0,
        Number = 1,
        Text = 2,
        Logical = 3,
        Error = 4,
        Date = 5,
        Time = 6,
    }
}
