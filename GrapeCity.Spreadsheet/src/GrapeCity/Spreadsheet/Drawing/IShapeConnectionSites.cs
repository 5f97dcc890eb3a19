namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The points of a shape connectors can join.</summary>
    public interface IShapeConnectionSites
    {
        int Count { get; }
    }
}
