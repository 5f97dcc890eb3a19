namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The group a worksheet function is listed under.
    /// </summary>
    public enum FunctionCategory
    {
        All = 0,
        Financial = 1,
        DateTime = 2,
        MathTrig = 3,
        Statistical = 4,
        LookupReference = 5,
        Database = 6,
        Text = 7,
        Logical = 8,
        Information = 9,
        Engineering = 10,
        Cube = 11,
        Compatibility = 12,
        Web = 13,
        Custom = 14,
    }
}
