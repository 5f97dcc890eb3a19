namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>How a data field summarises its values (<see cref="Automatic"/> and <see cref="None"/> are a row or column
    /// field's subtotal settings: the data field's own function, or no subtotal).</summary>
    public enum ConsolidationFunction
    {
        Sum = 0,
        Count = 1,
        Average = 2,
        Max = 3,
        Min = 4,
        Product = 5,
        CountNumbers = 6,
        StdDev = 7,
        StdDevP = 8,
        Var = 9,
        VarP = 10,
        Automatic = 11,
        None = 12,
    }
}
