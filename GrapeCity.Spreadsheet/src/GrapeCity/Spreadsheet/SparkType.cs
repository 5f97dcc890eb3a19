namespace GrapeCity.Spreadsheet
{
    /// <summary>The chart kind of a sparkline group.</summary>
    public enum SparkType
    {
        Line = 0,
        Column = 1,
        WinLoss = 2,
    }
}
