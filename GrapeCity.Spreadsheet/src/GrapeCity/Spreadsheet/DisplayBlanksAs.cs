namespace GrapeCity.Spreadsheet
{
    /// <summary>How a sparkline shows empty cells.</summary>
    public enum DisplayBlanksAs
    {
        Gaps = 0,
        Zero = 1,
        Span = 2,
    }
}
