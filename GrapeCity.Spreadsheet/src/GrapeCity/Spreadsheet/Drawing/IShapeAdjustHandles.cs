namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The adjust handles of a shape.</summary>
    public interface IShapeAdjustHandles
    {
        int Count { get; }

        ShapeAdjustHandle this[int index] { get; }
    }
}
