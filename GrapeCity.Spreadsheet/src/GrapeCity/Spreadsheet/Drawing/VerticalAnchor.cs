namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>VerticalAnchor values as the callers name them.</summary>
    public enum VerticalAnchor
    {
        Bottom = 0,
        Center = 1,
        Middle = 2,
        Top = 3,
    }
}
