namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A group of shapes.</summary>
    public interface IGroupShape : IShape
    {
        IShapes GroupItems { get; }
    }
}
