/*
 * Draws an image held in a cell, or returned as a formula value, into the cell's rectangle. Two
 * shared instances differ only in whether alignment and export follow the image's own settings or
 * the cell style. IsShowCell loads a web image, decodes it once and caches the bitmap in the brush
 * Tag, then tells the grid whether to fall back to normal cell content. PaintCell takes that
 * cached bitmap, clearing the Tag, or decodes a fresh one. It then clips, sizes, aligns and draws
 * the bitmap, and disposes it.
 */
namespace FarPoint.Win.Spread.Visualization
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using FarPoint.Win.Spread.CellType;

    /// <summary>
    /// Instances are only created by the static constructor, so ExcelCompatible and Default are the
    /// only two that exist.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class ImageVisualizer : FunctionVisualizer, INotSupportedParams, ICellExporter
    {
        /// <summary>
        /// Built with _useImageSettings false, so alignment comes from the cell style and
        /// ICellExporter.Export returns false.
        /// </summary>
        public static ImageVisualizer ExcelCompatible;
        /// <summary>
        /// Built with _useImageSettings true, so alignment comes from the web image and export goes
        /// through ExportAsImage.
        /// </summary>
        public static ImageVisualizer Default;
        private bool _useImageSettings;
        static ImageVisualizer()
        {
            ExcelCompatible = new ImageVisualizer(false);
            Default = new ImageVisualizer(true);
        }

        private ImageVisualizer(bool useImageSettings)
        {
            this._useImageSettings = useImageSettings;
        }

        public override bool IsBackgroundSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the ordinary cell content should be shown and false when an image will
        /// be painted. A CellImage that is not a WebImage returns false. A value that yields no
        /// WebImage returns true.
        /// </summary>
        public override bool IsShowCell(object cellValue)
        {
            WebImage webImage = null;
            CellImage cellImage = cellValue as CellImage;
            if (cellImage != null)
            {
                webImage = cellImage as WebImage;
                if (webImage == null) return false;
            }
            else
            {
                VisualizationData data = cellValue as VisualizationData;
                if (data != null && data.Value.ValueType == GrapeCity.CalcEngine.ValueType.WebImage)
                    webImage = ((IReadonlyPrimitiveValue)data.Value).GetObject(null, true) as WebImage;
                if (webImage == null)
                    return true;
            }

            // Passes false as the first Load argument, where PaintCell passes isCellImage. The
            // second argument is whether the engine has the CellImageSupport feature.
            if (!webImage.Load(false, (webImage.Worksheet.Workbook.WorkbookSet.CalculationEngine.CalcFeatures & CalcFeatures.CellImageSupport) != 0))
                return true;
            // A null Connected counts as not connected.
            if (!(webImage.Connected ?? false))
                return true;
            // IsPaintable is cached on the image, and null means not yet decided, so the decode
            // below runs only while it is null.
            var value = webImage.IsPaintable;
            if (value == null)
            {
                Bitmap bitmap;
                if (this.TryGetBitmap(webImage, false, out bitmap))
                {
                    // TryGetBitmap returns true only when Data is an ImageBrush, so this cast
                    // holds. Parking the bitmap in Tag lets the next PaintCell reuse it instead of
                    // decoding again.
                    var brush = (ImageBrush)webImage.Data;
                    brush.Tag = bitmap;
                    value = true;
                }
                else value = false;
                webImage.IsPaintable = value;
            }
            return !value.Value;
        }

        /// <summary>
        /// Returns the bitmap cached in the brush Tag, or decodes one from the brush's Data, or
        /// from Link when Data is null. Any exception, or Data not being an ImageBrush, yields
        /// false and a null bitmap.
        /// </summary>
        private bool TryGetBitmap(WebImage webImage, bool takeCached, out Bitmap bitmap)
        {
            try
            {
                var image = webImage.Data as ImageBrush;
                if (image != null)
                {
                    var cached = image.Tag as Bitmap;
                    if (cached != null)
                    {
                        bitmap = cached;
                        // Clearing the Tag hands the bitmap to the caller. PaintCell disposes it
                        // after drawing, so a Tag left set would point at a disposed bitmap.
                        if (takeCached)
                            image.Tag = null;
                    }
                    else
                    {
                        bitmap = image.Data != null ? new Bitmap(image.Data) : new Bitmap(image.Link);
                    }
                    return true;
                }
            }
            catch
            {
            }

            bitmap = null;
            return false;
        }

        /// <summary>
        /// Accepts a WebImage, a LocalImage, or VisualizationData whose value is a web image.
        /// Anything else, an empty URL, or a failed load or decode draws nothing.
        /// </summary>
        protected internal override void PaintCell(IPaintingContext context, Rectangle cellRect, object cellValue, ref StyleFormat styleFormat)
        {
            // An empty or inverted cell rectangle has nothing to draw into.
            if (cellRect.Width <= 0 || cellRect.Height <= 0)
                return;
            bool isCellImage = true;
            SizingMode sizing = SizingMode.NoSizing;
            VerticalAlignment vAlign = VerticalAlignment.Center;
            HorizontalAlignment hAlign = HorizontalAlignment.Center;
            // A clip width and height of int.MaxValue mean the whole bitmap, because they are
            // clamped to the bitmap size below.
            Bitmap bitmap = null; int clipX = 0; int clipY = 0; int clipWidth = 0x7FFFFFFF; int clipHeight = 0x7FFFFFFF;
            int width = 0; int height = 0;
            CellImage image = null;
            WebImage webImage = cellValue as WebImage;
            if (webImage == null)
            {
                LocalImage localImage = cellValue as LocalImage;
                if (localImage != null)
                {
                    var stream = localImage.Data as Stream;
                    if (stream == null)
                        return;
                    // The stream position is restored so the same stream can be decoded again on
                    // the next paint.
                    var pos = stream.Position; bitmap = new Bitmap(stream); stream.Position = pos;
                    image = localImage;
                }
                else
                {
                    VisualizationData data = cellValue as VisualizationData;
                    if (data == null)
                        return;
                    // Formula results are not cell images, and this flag changes the first
                    // argument given to Load.
                    isCellImage = false;
                    var value = data.Value;
                    if (value.ValueType != GrapeCity.CalcEngine.ValueType.WebImage)
                        return;
                    webImage = ((IReadonlyPrimitiveValue)value).GetObject(null, true) as WebImage;
                    if (webImage == null)
                        return;
                }
            }

            if (webImage != null)
            {
                image = webImage;
                string url = webImage.Value;
                if (string.IsNullOrEmpty(url))
                    return;
                if (!webImage.Load(isCellImage, (context.Worksheet.Workbook.WorkbookSet.CalculationEngine.CalcFeatures & CalcFeatures.CellImageSupport) != 0))
                    return;
                if (!TryGetBitmap(webImage, true, out bitmap))
                    return;
                clipX = webImage.ClipX;
                clipY = webImage.ClipY;
                clipWidth = webImage.ClipWidth;
                clipHeight = webImage.ClipHeight;
                if (this._useImageSettings)
                {
                    vAlign = webImage.VAlign;
                    hAlign = webImage.HAlign;
                }
            }

            // Both image kinds supply the sizing mode. ImageSize needs a width and height of at
            // least 1, and rounding away from zero turns 10.5 into 11.
            sizing = image.Sizing;
            if (sizing == SizingMode.ImageSize)
            {
                if (image.Width < 1) return;
                if (image.Height < 1) return;
                width = (int)Math.Round(image.Width, MidpointRounding.AwayFromZero);
                height = (int)Math.Round(image.Height, MidpointRounding.AwayFromZero);
            }

            var bitmapWidth = bitmap.Width;
            var bitmapHeight = bitmap.Height;
            // Example: for a bitmap 100 wide with clipX 30 and the default clipWidth, num is 70
            // and the width becomes 70. With clipX 120, num is -20 and the method returns.
            if (clipX < 0) clipX = 0;
            var num = bitmapWidth - clipX;
            if (clipWidth > num) clipWidth = num;
            if (clipWidth <= 0) return;
            if (clipY < 0) clipY = 0;
            var num2 = bitmapHeight - clipY;
            if (clipHeight > num2) clipHeight = num2;
            if (clipHeight <= 0) return;
            if (!this._useImageSettings)
            {
                var alignment = styleFormat.Alignment;
                vAlign = alignment.VAlignment;
                hAlign = alignment.HAlignment;
            }
            var graphics = context.Graphics;
            // The graphics state is saved so that the intersected clip is undone by Restore.
            var state = graphics.Save();
            graphics.SetClip(cellRect, CombineMode.Intersect);
            // Stretch keeps the full cell rectangle as the destination. The other modes compute a
            // size and then position it inside the cell.
            if (sizing != SizingMode.Stretch)
            {
                int drawWidth;
                int drawHeight;
                switch (sizing)
                {
                    case SizingMode.AutoFit:
                        drawWidth = clipWidth;
                        drawHeight = clipHeight;
                        break;
                    case SizingMode.ImageSize:
                        drawWidth = width;
                        drawHeight = height;
                        break;
                    default:
                        // Fits the clipped area inside the cell while keeping its aspect ratio.
                        // Example: a 200x100 cell and a 400x100 clip give a scale of min(0.5, 1) =
                        // 0.5, so the image is drawn at 200x50.
                        double scale = Math.Min((double)cellRect.Width / clipWidth, (double)cellRect.Height / clipHeight);
                        drawWidth = (int)Math.Round(clipWidth * scale, MidpointRounding.AwayFromZero);
                        drawHeight = (int)Math.Round(clipHeight * scale, MidpointRounding.AwayFromZero);
                        break;
                }
                int x;
                switch (hAlign)
                {
                    case HorizontalAlignment.Center:
                        // When the image is larger than the cell, the offset goes negative. The
                        // clip set above keeps the overflow inside the cell.
                        x = cellRect.X + (cellRect.Width - drawWidth) / 2;
                        break;
                    case HorizontalAlignment.Right:
                        x = cellRect.Right - drawWidth;
                        break;
                    default: x = cellRect.X; break;
                }
                int y;
                switch (vAlign)
                {
                    case VerticalAlignment.Center:
                        y = cellRect.Y + (cellRect.Height - drawHeight) / 2;
                        break;
                    case VerticalAlignment.Bottom:
                    // Justify and Distributed are drawn at the bottom, like Bottom.
                    case VerticalAlignment.Justify:
                    case VerticalAlignment.Distributed:
                        y = cellRect.Bottom - drawHeight;
                        break;
                    default: y = cellRect.Y; break;
                }
                cellRect = new Rectangle(x, y, drawWidth, drawHeight);
            }

            // Grayscale rendering uses a color-transform attribute set; otherwise the attributes
            // are null.
            var attr = context.IsGrayscale ? SpreadDrawingContext.CreateGrayscaleAttributes() : null;
            var pixelOffsetMode = graphics.PixelOffsetMode;
            // Half pixel offset is used for this draw only and is restored straight after.
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            graphics.DrawImage(bitmap, cellRect, clipX, clipY, clipWidth, clipHeight, GraphicsUnit.Pixel, attr);
            graphics.PixelOffsetMode = pixelOffsetMode;

            graphics.Restore(state);
            // The bitmap is disposed here because TryGetBitmap was called with takeCached true,
            // which detached it from the brush.
            bitmap.Dispose();
        }
        /// <summary>
        /// Only Default exports. For ExcelCompatible the short-circuit returns false without
        /// calling ExportAsImage. The arguments e and f are not passed on.
        /// </summary>
        bool ICellExporter.Export(ExportContext a, int b, int c, object d, Expression e, int f, IPrimitiveValue g) => this._useImageSettings && this.ExportAsImage(a, b, c, d, g);
    }
}
