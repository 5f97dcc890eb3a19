namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The 3-D rotation of a shape.</summary>
    public interface IThreeDFormat
    {
        double RotationX { get; set; }

        double RotationY { get; set; }

        double RotationZ { get; set; }
    }
}
