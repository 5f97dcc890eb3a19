namespace GrapeCity.Spreadsheet
{
    /// <summary>How imported text is split into columns.</summary>
    public enum TextParsingType
    {
        Delimited = 0,
        FixedWidth = 1,
    }
}
