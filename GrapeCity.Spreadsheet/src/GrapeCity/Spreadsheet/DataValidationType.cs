namespace GrapeCity.Spreadsheet
{
    /// <summary>What a data validation rule accepts.</summary>
    public enum DataValidationType
    {
        AnyValue = 0,
        WholeNumber = 1,
        Decimal = 2,
        List = 3,
        Date = 4,
        Time = 5,
        TextLength = 6,
        Custom = 7,
    }
}
