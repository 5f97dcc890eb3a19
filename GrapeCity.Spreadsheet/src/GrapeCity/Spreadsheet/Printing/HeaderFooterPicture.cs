/*
 * Holds the picture of one header or footer section with its display settings. Import replaces
 * everything with a copy of a media item's bytes and takes its size from the decoded image. Reset
 * returns every property to the value a new instance starts with.
 */
using System.IO;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>The picture of a header or footer section (shown where the section text has &amp;G).</summary>
    public sealed class HeaderFooterPicture : IGraphic
    {
        public string Filename { get; set; }

        public string AlternateText { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool LockAspectRatio { get; set; } = true;

        public bool RelativeOriginalSize { get; set; }

        public double Brightness { get; set; } = 0.5;

        public double Contrast { get; set; } = 0.5;

        public PictureColorType ColorType { get; set; }

        public int CropLeft { get; set; }

        public int CropTop { get; set; }

        public int CropRight { get; set; }

        public int CropBottom { get; set; }

        /// <summary>The image bytes, or null.</summary>
        public byte[] Data { get; private set; }

        public string ContentType { get; private set; }

        /// <summary>Takes the image of <paramref name="media"/>, sized to the image.</summary>
        public void Import(IMedia media)
        {
            // Clearing first means an empty or failed import leaves a blank picture instead of the
            // earlier picture's settings.
            Reset();
            if (media?.Data == null) return;
            using (var ms = new MemoryStream())
            {
                // Copies from the stream's current position into a byte array the picture holds
                // itself.
                media.Data.CopyTo(ms);
                Data = ms.ToArray();
            }
            ContentType = media.ContentType;
            try
            {
                // Width and Height come from decoding that copy; if System.Drawing rejects the
                // data with an ArgumentException, the bytes and content type stay and the size
                // stays 0 by 0.
                using (var img = System.Drawing.Image.FromStream(new MemoryStream(Data)))
                {
                    Width = img.Width;
                    Height = img.Height;
                }
            }
            catch (System.ArgumentException)
            {
            }
        }

        public void Reset()
        {
            Filename = AlternateText = ContentType = null;
            Data = null;
            Width = Height = CropLeft = CropTop = CropRight = CropBottom = 0;
            // These match the property initializers, so a reset picture equals a new one.
            Brightness = Contrast = 0.5;
            ColorType = PictureColorType.Automatic;
            LockAspectRatio = true;
            RelativeOriginalSize = false;
        }
    }
}
