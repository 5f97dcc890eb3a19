namespace GrapeCity.Spreadsheet
{
    /// <summary>Where the summary column of a column group sits.</summary>
    public enum SummaryColumn
    {
        Left = 0,
        Right = 1,
    }
}
