namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A picture on a sheet.</summary>
    public interface IPicture : IShape
    {
        IGraphic Graphic { get; }
    }
}
