namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>The orientation of printed pages.</summary>
    public enum PageOrientation
    {
        Portrait = 0,
        Landscape = 1,
    }
}
