namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>How cell errors print.</summary>
    public enum PrintErrors
    {
        Displayed = 0,
        Blank = 1,
        Dash = 2,
        NA = 3,
    }
}
