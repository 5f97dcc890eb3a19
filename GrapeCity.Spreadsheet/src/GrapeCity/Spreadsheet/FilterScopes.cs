namespace GrapeCity.Spreadsheet
{
    /// <summary>FilterScopes values as the callers name them.</summary>
    public enum FilterScopes
    {
        All = 0,
        Workbook = 1,
        WorkbookAndAllWorksheets = 2,
        Worksheet = 3,
    }
}
