namespace GrapeCity.Spreadsheet
{
    /// <summary>What a sort key compares: the cell value, its fill colour, its font colour, or its conditional-format icon.</summary>
    public enum SortOn
    {
        Value = 0,
        Background = 1,
        Foreground = 2,
        Icon = 3,
    }
}
