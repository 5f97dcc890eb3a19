namespace GrapeCity.Spreadsheet
{
    /// <summary>How a threshold of a colour scale, data bar or icon set is given.</summary>
    public enum CfValueType
    {
        None = 0,
        Number = 1,
        LowestValue = 2,
        HighestValue = 3,
        Percent = 4,
        Formula = 5,
        Percentile = 6,
        Expression = 7,
    }
}
