namespace GrapeCity.Spreadsheet
{
    /// <summary>How a custom filter criterion compares.</summary>
    public enum CustomFilterOperator
    {
        None = 0,
        Equal = 1,
        GreaterThan = 2,
        GreaterThanOrEqual = 3,
        LessThan = 4,
        LessThanOrEqual = 5,
        NotEqual = 6,
    }
}
