namespace GrapeCity.Spreadsheet
{
    /// <summary>TotalsCalculation values as the callers name them.</summary>
    public enum TotalsCalculation
    {
        None = 0,
        Average = 1,
        CountNums = 2,
        Maximum = 3,
        Minimum = 4,
        StandardDeviation = 5,
        Sum = 6,
        Variance = 7,
    }
}
