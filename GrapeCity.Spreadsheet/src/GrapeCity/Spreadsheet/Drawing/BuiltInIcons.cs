namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>BuiltInIcons values as the callers name them.</summary>
    public enum BuiltInIcons
    {
        ClearFilterButton = 0,
        MultiSelectButton = 1,
    }
}
