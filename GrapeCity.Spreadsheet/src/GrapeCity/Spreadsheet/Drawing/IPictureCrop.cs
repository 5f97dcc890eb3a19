namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How a picture is cropped: its size and offset inside the shape.</summary>
    public interface IPictureCrop
    {
        double PictureWidth { get; set; }

        double PictureHeight { get; set; }

        double PictureOffsetX { get; set; }

        double PictureOffsetY { get; set; }
    }
}
