using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A picture on a sheet: its image and the image's settings (size, crop from each side in pixels of the image,
    /// brightness, contrast, colour type), kept in the same holder header and footer pictures use.
    /// </summary>
    public class Picture : Shape, IPicture
    {
        public Picture(WorksheetDrawing drawing)
            : base(drawing, ShapeType.Picture)
        {
            LockAspectRatio = true;
        }

        /// <summary>
        /// A picture not on a sheet yet (a cell exported as an image): its image read from <paramref name="image"/>
        /// (<paramref name="contentType"/>, "image/png", names the kind the bytes carry themselves).
        /// </summary>
        public Picture(System.IO.Stream image, string contentType)
            : this((WorksheetDrawing)null)
        {
            using (var copy = new System.IO.MemoryStream())
            {
                image.CopyTo(copy);
                Picture = copy.ToArray();
            }
        }

        public IGraphic Graphic { get; } = new Printing.HeaderFooterPicture();

        /// <summary>The image as a brush filling the picture's rectangle, its crop as (negative) offsets of the whole image; null without an image.</summary>
        public ImageBrush PictureBrush => Picture == null ? null : new ImageBrush(new System.IO.MemoryStream(Picture))
        {
            LeftOffset = -CropLeft,
            TopOffset = -CropTop,
            RightOffset = -CropRight,
            BottomOffset = -CropBottom,
        };

        /// <summary>The colour of the image shown transparent (set by clicking it with the set-transparent-colour tool), or null.</summary>
        public GrapeCity.Core.SchemeColor TransparentColor { get; set; }

        /// <summary>The share of the image (0..1) cut away on each side.</summary>
        internal double CropLeft => Graphic.Width > 0 ? Graphic.CropLeft / (double)Graphic.Width : 0;

        internal double CropRight => Graphic.Width > 0 ? Graphic.CropRight / (double)Graphic.Width : 0;

        internal double CropTop => Graphic.Height > 0 ? Graphic.CropTop / (double)Graphic.Height : 0;

        internal double CropBottom => Graphic.Height > 0 ? Graphic.CropBottom / (double)Graphic.Height : 0;
    }
}
