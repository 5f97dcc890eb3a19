namespace GrapeCity.Spreadsheet
{
    /// <summary>How a colour is given: RGB, palette index or theme colour.</summary>
    public enum ColorType
    {
        RGB = 0,
        Indexed = 1,
        Theme = 2,
    }
}
