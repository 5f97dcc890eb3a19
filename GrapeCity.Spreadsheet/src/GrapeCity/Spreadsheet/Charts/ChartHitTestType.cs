namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>ChartHitTestType values as the callers name them.</summary>
    public enum ChartHitTestType
    {
        DataLabel = 0,
        Legend = 1,
        Ribbon = 2,
        Series = 3,
        SeriesLines = 4,
    }
}
