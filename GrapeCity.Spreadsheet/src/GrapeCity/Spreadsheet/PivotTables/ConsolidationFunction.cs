namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>How a data field summarises its values.</summary>
    public enum ConsolidationFunction
    {
        Sum = 0,
        Count = 1,
        Average = 2,
        Max = 3,
        Min = 4,
        Product = 5,
        CountNumbers = 6,
    }
}
