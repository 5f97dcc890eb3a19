namespace GrapeCity.Spreadsheet
{
    /// <summary>The direction of a sort.</summary>
    public enum SortOrder
    {
        None = 0,
        Ascending = 1,
        Descending = 2,
    }
}
