namespace GrapeCity.Spreadsheet
{
    /// <summary>How formatted text shows: the kind of value it came from, which gives its default alignment.</summary>
    public enum DisplayValueStyle
    {
        Default = 0,
        Number = 1,
        Logical = 2,
        QuotedText = 3,
        RightAligned = 4,
        Preview = 5,
        UseCurrentUICulture = 6,
    }
}
