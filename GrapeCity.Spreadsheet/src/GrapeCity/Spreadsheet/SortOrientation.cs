namespace GrapeCity.Spreadsheet
{
    /// <summary>Whether a sort reorders rows or columns.</summary>
    public enum SortOrientation
    {
        Rows = 0,
        Columns = 1,
    }
}
