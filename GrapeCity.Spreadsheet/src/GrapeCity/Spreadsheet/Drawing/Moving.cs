namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Moving values as the callers name them.</summary>
    public enum Moving
    {
        None = 0,
        Free = 1,
        Horizontal = 2,
        HorizontalAndVertical = 3,
        Not = 4,
        Vertical = 5,
    }
}
