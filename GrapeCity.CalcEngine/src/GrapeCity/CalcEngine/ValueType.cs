namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// What a value slot holds.
    /// </summary>
    public enum ValueType
    {
        Empty = 0,
        Number = 1,
        Text = 2,
        Logical = 3,
        Error = 4,
        Reference = 5,
        Array = 6,
        Object = 7,
    }
}
