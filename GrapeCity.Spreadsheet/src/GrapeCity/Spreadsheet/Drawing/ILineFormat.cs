namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The outline of a shape.</summary>
    public interface ILineFormat
    {
        bool Visible { get; set; }

        Color ForeColor { get; set; }

        double Weight { get; set; }
    }
}
