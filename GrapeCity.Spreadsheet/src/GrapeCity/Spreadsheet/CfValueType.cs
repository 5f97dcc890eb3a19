namespace GrapeCity.Spreadsheet
{
    /// <summary>What a conditional format threshold is given by.</summary>
    public enum CfValueType
    {
        None = 0,
        Number = 1,
        LowestValue = 2,
        HighestValue = 3,
        Percent = 4,
        Formula = 5,
        Percentile = 6,
        AutoMin = 7,
        AutoMax = 8,
    }
}
