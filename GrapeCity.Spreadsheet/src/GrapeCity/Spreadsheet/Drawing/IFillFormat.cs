namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The fill of a shape.</summary>
    public interface IFillFormat
    {
        bool Visible { get; set; }

        Color BackColor { get; set; }

        Color ForeColor { get; set; }

        GradientColorType GradientColorType { get; }

        GradientStyle GradientStyle { get; }

        int GradientVariant { get; }

        System.Collections.Generic.IList<GrapeCity.Drawing.SchemeGradientStop> GradientStops { get; }
    }
}
