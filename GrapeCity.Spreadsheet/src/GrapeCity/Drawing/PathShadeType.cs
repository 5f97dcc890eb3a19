namespace GrapeCity.Drawing
{
    /// <summary>The kind of a gradient fill: linear (no path), or a path gradient from a circle, the shape's outline or a rectangle.</summary>
    public enum PathShadeType
    {
        None = 0,
        Shape = 1,
        Circle = 2,
        Rect = 3,
    }
}
