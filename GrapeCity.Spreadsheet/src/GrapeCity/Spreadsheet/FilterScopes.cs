namespace GrapeCity.Spreadsheet
{
    /// <summary>The scopes of the defined names a list takes (the grid passes 1 for the workbook's, 2 for a sheet's).</summary>
    public enum FilterScopes
    {
        All = 0,
        Workbook = 1,
        Worksheet = 2,
        WorkbookAndAllWorksheets = 3,
    }
}
