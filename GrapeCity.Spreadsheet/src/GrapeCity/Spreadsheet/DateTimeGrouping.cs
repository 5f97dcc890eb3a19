namespace GrapeCity.Spreadsheet
{
    /// <summary>The part of a date a date filter item matches down to.</summary>
    public enum DateTimeGrouping
    {
        Year = 0,
        Month = 1,
        Day = 2,
        Hour = 3,
        Minute = 4,
        Second = 5,
    }
}
