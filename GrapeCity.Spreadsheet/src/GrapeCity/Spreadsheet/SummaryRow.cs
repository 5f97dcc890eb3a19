namespace GrapeCity.Spreadsheet
{
    /// <summary>Where the summary row of a row group sits.</summary>
    public enum SummaryRow
    {
        Above = 0,
        Below = 1,
    }
}
