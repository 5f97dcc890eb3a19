namespace GrapeCity.Spreadsheet
{
    /// <summary>How a <see cref="Color"/> is given.</summary>
    public enum ColorType
    {
        None = 0,
        RGB = 1,
        Indexed = 2,
        Theme = 3,
        Auto = 4,
        Known = 5,
    }
}
