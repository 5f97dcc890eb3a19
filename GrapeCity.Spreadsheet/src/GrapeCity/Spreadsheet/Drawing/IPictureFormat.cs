namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How a picture shows: brightness, contrast, colour and cropping.</summary>
    public interface IPictureFormat
    {
        double Brightness { get; set; }

        double Contrast { get; set; }

        double BlackWhiteThreshold { get; set; }

        PictureColorType ColorType { get; set; }

        IPictureCrop Crop { get; }
    }
}
