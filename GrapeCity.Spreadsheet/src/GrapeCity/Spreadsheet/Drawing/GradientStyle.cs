namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>GradientStyle values as the callers name them.</summary>
    public enum GradientStyle
    {
        Circle = 0,
        DiagonalDown = 1,
        DiagonalUp = 2,
        DiagonalUpright = 3,
        FromCenter = 4,
        FromCorner = 5,
        Horizontal = 6,
        Mixed = 7,
        Vertical = 8,
    }
}
