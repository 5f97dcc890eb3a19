namespace GrapeCity.Spreadsheet
{
    /// <summary>VerticalTextAlignment values as the callers name them.</summary>
    public enum VerticalTextAlignment
    {
        None = 0,
        Baseline = 1,
        Inherit = 2,
        Normal = 3,
        Subscript = 4,
        Superscript = 5,
    }
}
