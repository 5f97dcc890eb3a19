namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A picture that shows a range of cells live.</summary>
    public interface ICamera : IShape
    {
        string Reference { get; set; }
    }
}
