namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The date periods pivot items are grouped by, in the order the grouping dialog lists them.</summary>
    public enum PivotGroupPeriods
    {
        Seconds = 0,
        Minutes = 1,
        Hours = 2,
        Days = 3,
        Months = 4,
        Quarters = 5,
        Years = 6,
    }
}
