namespace GrapeCity.Spreadsheet
{
    /// <summary>What a pivot field sorts by.</summary>
    public enum SortType
    {
        Value = 0,
        Label = 1,
    }
}
