namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>ChartLocation values as the callers name them.</summary>
    public enum ChartLocation
    {
        AsObject = 0,
    }
}
