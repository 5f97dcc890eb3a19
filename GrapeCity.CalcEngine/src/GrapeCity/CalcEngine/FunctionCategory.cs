namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The group a worksheet function is listed under.
    /// </summary>
    public enum FunctionCategory
    {
        All = 0,
        Financial = 1,
        DateAndTime = 2,
        MathAndTrig = 3,
        Statistical = 4,
        LookupAndReference = 5,
        Database = 6,
        Text = 7,
        Logical = 8,
        Information = 9,
        Engineering = 10,
        Cube = 11,
        Compatibility = 12,
        Web = 13,
        UserDefined = 14,
    }
}
