namespace GrapeCity.Spreadsheet
{
    /// <summary>Horizontal placement of a cell's content.</summary>
    public enum HorizontalAlignment
    {
        General = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Fill = 4,
        Justify = 5,
        CenterContinuous = 6,
        Distributed = 7,
    }
}
