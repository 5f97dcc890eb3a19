namespace GrapeCity.Drawing
{
    /// <summary>RectAlignment values as the callers name them.</summary>
    public enum RectAlignment
    {
        None = 0,
        Bottom = 1,
        BottomLeft = 2,
        BottomRight = 3,
        Center = 4,
        Left = 5,
        NW = 6,
        Right = 7,
        Top = 8,
        TopLeft = 9,
        TopRight = 10,
    }
}
