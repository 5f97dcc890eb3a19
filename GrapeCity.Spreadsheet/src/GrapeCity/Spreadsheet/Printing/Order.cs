namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>The order pages of a sheet print in.</summary>
    public enum Order
    {
        DownThenOver = 0,
        OverThenDown = 1,
    }
}
