namespace FarPoint.Excel
{
    /// <summary>
    /// The gradient style of a chart fill.
    /// </summary>
    public enum ShadingStyle
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        DiagonalUp = 3,
        DiagonalDown = 4,
        FromCorner = 5,
        FromCenter = 6,
    }
}
