namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    /// <summary>
    /// The dates a time-period rule matches, relative to today.
    /// </summary>
    public enum DateOperator
    {
        Yesterday,
        Today,
        Tomorrow,
        Last7Days,
        LastWeek,
        ThisWeek,
        NextWeek,
        LastMonth,
        ThisMonth,
        NextMonth
    }
}
