namespace GrapeCity.Spreadsheet
{
    /// <summary>PageBreak values as the callers name them.</summary>
    public enum PageBreak
    {
        None = 0,
        Normal = 1,
        Vertical = 2,
    }
}
