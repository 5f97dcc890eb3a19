namespace GrapeCity.Spreadsheet
{
    /// <summary>SortOn values as the callers name them.</summary>
    public enum SortOn
    {
        Background = 0,
        CellColor = 1,
        CellValue = 2,
        CellValues = 3,
        FontColor = 4,
        Foreground = 5,
        Icon = 6,
        Value = 7,
    }
}
