namespace GrapeCity.Spreadsheet
{
    /// <summary>How a data validation rule compares the value with its formulas.</summary>
    public enum DataValidationOperator
    {
        Between = 0,
        NotBetween = 1,
        EqualTo = 2,
        NotEqualTo = 3,
        GreaterThan = 4,
        LessThan = 5,
        GreaterThanOrEqualTo = 6,
        LessThanOrEqualTo = 7,
    }
}
