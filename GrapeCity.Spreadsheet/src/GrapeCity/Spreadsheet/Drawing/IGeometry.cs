namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The outline of a shape.</summary>
    public interface IGeometry
    {
        ShapeType Type { get; }
    }
}
