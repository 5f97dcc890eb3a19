namespace GrapeCity.Spreadsheet
{
    /// <summary>Vertical placement of a cell's content.</summary>
    public enum VerticalAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4,
    }
}
