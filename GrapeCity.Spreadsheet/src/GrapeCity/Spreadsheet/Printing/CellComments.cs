namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>Where cell comments print.</summary>
    public enum CellComments
    {
        None = 0,
        AtEnd = 1,
        AsDisplayed = 2,
    }
}
