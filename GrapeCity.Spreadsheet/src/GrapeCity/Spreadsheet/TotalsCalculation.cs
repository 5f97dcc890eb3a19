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
        /// <summary>The number of non-empty cells (COUNTA).</summary>
        Count = 8,
        /// <summary>No function: the totals cell keeps what it holds.</summary>
        Automatic = 9,
    }
}
