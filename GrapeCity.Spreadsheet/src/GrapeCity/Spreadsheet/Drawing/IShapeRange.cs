namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Some shapes of a sheet taken together (the selected ones, a set given).</summary>
    public interface IShapeRange : IShapes
    {
    }
}
