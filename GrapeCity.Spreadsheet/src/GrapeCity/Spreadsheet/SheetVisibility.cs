namespace GrapeCity.Spreadsheet
{
    /// <summary>Whether a sheet tab shows.</summary>
    public enum SheetVisibility
    {
        Visible = 0,
        Hidden = 1,
        VeryHidden = 2,
    }
}
