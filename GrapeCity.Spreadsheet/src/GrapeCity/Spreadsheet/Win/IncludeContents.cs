namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>IncludeContents values as the callers name them.</summary>
    public enum IncludeContents
    {
        None = 0,
        AllCellContents = 1,
        AllValues = 2,
        CalculatedValues = 3,
        Expression = 4,
        Formula = 5,
        Value = 6,
    }
}
