namespace GrapeCity.Spreadsheet
{
    /// <summary>Superscript and subscript text; Inherit leaves it to the style below.</summary>
    public enum VerticalTextAlignment
    {
        None = 0,
        Normal = 1,
        Superscript = 2,
        Subscript = 3,
        Baseline = 4,
        Inherit = 5,
    }
}
