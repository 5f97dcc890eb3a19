namespace GrapeCity.Spreadsheet
{
    /// <summary>The named styles every workbook has.</summary>
    public enum BuiltInStyle
    {
        Normal = 0,
        Comma = 3,
        Currency = 4,
        Percent = 5,
        Hyperlink = 8,
    }
}
