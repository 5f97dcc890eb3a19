namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How an adjust handle moves: along x and y (its two values), or round the shape's centre (a radius and an angle).</summary>
    public enum ShapeAdjustHandleType
    {
        Vertex = 0,
        Polar = 1,
    }
}
