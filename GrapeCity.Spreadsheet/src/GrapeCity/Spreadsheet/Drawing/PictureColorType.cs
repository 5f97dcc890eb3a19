namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How a picture's colours show.</summary>
    public enum PictureColorType
    {
        Automatic = 0,
        Grayscale = 1,
        BlackWhite = 2,
        Watermark = 3,
    }
}
