namespace GrapeCity.Spreadsheet
{
    /// <summary>The colour a number format section names in brackets ([Red], [Blue]...).</summary>
    public enum FormatColorEnum
    {
        None = 0,
        Black = 1,
        Blue = 2,
        Cyan = 3,
        Green = 4,
        Magenta = 5,
        Red = 6,
        White = 7,
        Yellow = 8,
    }
}
