using System;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// How a picture, or the picture filling a shape, shows: brightness, contrast and colour kept in its graphic, and the crop
    /// (of a picture, its graphic's crop in image pixels; of a picture fill, its brush's offsets) as the size and centre offset
    /// of the whole picture against the shape (pixels at zoom 1).
    /// </summary>
    internal sealed class PictureFormat : IPictureFormat, IPictureCrop
    {
        private readonly Shape shape;
        private readonly IGraphic graphic;

        internal PictureFormat(Shape shape, IGraphic graphic)
        {
            this.shape = shape;
            this.graphic = graphic;
        }

        public double Brightness
        {
            get => graphic.Brightness;
            set => graphic.Brightness = value;
        }

        public double Contrast
        {
            get => graphic.Contrast;
            set => graphic.Contrast = value;
        }

        /// <summary>The brightness above which a black-and-white picture shows white.</summary>
        public double BlackWhiteThreshold { get; set; } = 0.5;

        public PictureColorType ColorType
        {
            get => graphic.ColorType;
            set => graphic.ColorType = value;
        }

        public IPictureCrop Crop => this;

        /// <summary>The shares (0..1) of the whole picture cut away on each side (negative: room left around it).</summary>
        private void GetCrop(out double left, out double top, out double right, out double bottom)
        {
            if (shape is Picture p)
            {
                left = p.CropLeft;
                top = p.CropTop;
                right = p.CropRight;
                bottom = p.CropBottom;
                return;
            }
            var brush = shape.Brush as ImageBrush;
            left = -(brush?.LeftOffset ?? 0);
            top = -(brush?.TopOffset ?? 0);
            right = -(brush?.RightOffset ?? 0);
            bottom = -(brush?.BottomOffset ?? 0);
        }

        private void SetCrop(double left, double top, double right, double bottom)
        {
            if (shape is Picture)
            {
                graphic.CropLeft = (int)Math.Round(left * graphic.Width);
                graphic.CropTop = (int)Math.Round(top * graphic.Height);
                graphic.CropRight = (int)Math.Round(right * graphic.Width);
                graphic.CropBottom = (int)Math.Round(bottom * graphic.Height);
            }
            else if (shape.Brush is ImageBrush brush)
            {
                brush.LeftOffset = -left;
                brush.TopOffset = -top;
                brush.RightOffset = -right;
                brush.BottomOffset = -bottom;
            }
        }

        public double PictureWidth
        {
            get
            {
                GetCrop(out double left, out _, out double right, out _);
                return shape.Bounds.Width / Math.Max(1e-9, 1 - left - right);
            }
            set => Place(value, PictureHeight, PictureOffsetX, PictureOffsetY);
        }

        public double PictureHeight
        {
            get
            {
                GetCrop(out _, out double top, out _, out double bottom);
                return shape.Bounds.Height / Math.Max(1e-9, 1 - top - bottom);
            }
            set => Place(PictureWidth, value, PictureOffsetX, PictureOffsetY);
        }

        /// <summary>How far the centre of the whole picture lies right of the shape's centre.</summary>
        public double PictureOffsetX
        {
            get
            {
                GetCrop(out double left, out _, out _, out _);
                return PictureWidth * (0.5 - left) - shape.Bounds.Width / 2;
            }
            set => Place(PictureWidth, PictureHeight, value, PictureOffsetY);
        }

        public double PictureOffsetY
        {
            get
            {
                GetCrop(out _, out double top, out _, out _);
                return PictureHeight * (0.5 - top) - shape.Bounds.Height / 2;
            }
            set => Place(PictureWidth, PictureHeight, PictureOffsetX, value);
        }

        /// <summary>Crops the picture so that it is <paramref name="width"/> by <paramref name="height"/>, its centre offset from the shape's.</summary>
        private void Place(double width, double height, double offsetX, double offsetY)
        {
            var b = shape.Bounds;
            if (width <= 0 || height <= 0) return;
            double left = b.Width / 2 + offsetX - width / 2, top = b.Height / 2 + offsetY - height / 2;
            SetCrop(-left / width, -top / height, (left + width - b.Width) / width, (top + height - b.Height) / height);
        }
    }
}
