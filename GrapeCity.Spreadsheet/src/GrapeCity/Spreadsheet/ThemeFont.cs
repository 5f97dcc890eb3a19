namespace GrapeCity.Spreadsheet
{
    /// <summary>The theme font a font follows; Inherit leaves it to the style below.</summary>
    public enum ThemeFont
    {
        None = 0,
        Major = 1,
        Minor = 2,
        Inherit = 3,
    }
}
