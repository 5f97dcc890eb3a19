namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>FieldSortType values as the callers name them.</summary>
    public enum FieldSortType
    {
        None = 0,
        Ascending = 1,
        Descending = 2,
        Manual = 3,
    }
}
