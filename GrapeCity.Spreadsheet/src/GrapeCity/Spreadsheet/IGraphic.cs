/*
 * Describes the picture of a header or footer: its source file and alternate text, its size and
 * whether its aspect ratio is locked, its colour adjustments and the crop on each side, with
 * Import taking the image from media.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>A picture of a header or footer.</summary>
    public interface IGraphic
    {
        string Filename { get; set; }

        string AlternateText { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        bool LockAspectRatio { get; set; }

        bool RelativeOriginalSize { get; set; }

        double Brightness { get; set; }

        double Contrast { get; set; }

        Drawing.PictureColorType ColorType { get; set; }

        int CropLeft { get; set; }

        int CropTop { get; set; }

        int CropRight { get; set; }

        int CropBottom { get; set; }

        void Reset();

        /// <summary>Takes the image of <paramref name="media"/>.</summary>
        void Import(IMedia media);
    }
}
