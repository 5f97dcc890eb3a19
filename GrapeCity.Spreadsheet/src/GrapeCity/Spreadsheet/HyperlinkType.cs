namespace GrapeCity.Spreadsheet
{
    /// <summary>What a hyperlink goes to.</summary>
    public enum HyperlinkType
    {
        Range = 0,
        Shape = 1,
        InsertedShape = 2,
    }
}
