namespace GrapeCity.Spreadsheet
{
    /// <summary>SheetViewType values as the callers name them.</summary>
    public enum SheetViewType
    {
        Normal = 0,
        PageBreakPreview = 1,
        PageLayout = 2,
    }
}
