namespace GrapeCity.Spreadsheet
{
    /// <summary>CutCopyMode values as the callers name them.</summary>
    public enum CutCopyMode
    {
        None = 0,
        Copy = 1,
        Cut = 2,
    }
}
