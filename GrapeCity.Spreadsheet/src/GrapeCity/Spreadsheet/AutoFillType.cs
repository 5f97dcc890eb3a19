namespace GrapeCity.Spreadsheet
{
    /// <summary>AutoFillType values as the callers name them.</summary>
    public enum AutoFillType
    {
        AutoFill = 0,
        FillDays = 1,
        FillMonths = 2,
        FillWeekdays = 3,
        FillYears = 4,
        GrowthTrend = 5,
        LinearTrend = 6,
        Series = 7,
    }
}
