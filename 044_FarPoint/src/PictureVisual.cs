/*
 * Wraps a System.Drawing image, either a bitmap or a metafile, as a drawable picture visual for
 * spreadsheet shapes. The image can come from a stream, from a file, or from an empty canvas of a
 * given pixel size. RenderOpen lets a caller draw into the picture: it targets the GDI+ image, or
 * a Graphics over a memory device context when the canvas is a DIB section. ToBrush,
 * GetEnhanceMetafileHandle and GetCompatibleBitmapHandle export the result as a PNG-backed brush,
 * an enhanced metafile handle or a GDI compatible bitmap. GetCompatibleBitmapHandle first turns an
 * open DIB canvas into an ordinary bitmap and frees its native DC and DIB. ReleaseResources
 * disposes the image and any native objects still held.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using Bitmap = System.Drawing.Bitmap;
using Image = System.Drawing.Image;
using Imaging = System.Drawing.Imaging;
using PresentationBitmapCreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions;
using PresentationPngBitmapEncoder = System.Windows.Media.Imaging.PngBitmapEncoder;
using PresentationWmpBitmapDecoder = System.Windows.Media.Imaging.WmpBitmapDecoder;

internal sealed class PictureVisual : ShapeVisual, IDrawingVisual, IDisposable
{
    /// <summary>
    /// Pixel size that the two size properties return only when no image exists, as with the
    /// sizeOnly constructor.
    /// </summary>
    private int width;
    private int height;

    internal Image image;

    /// <summary>
    /// Non-null only while a DIB-section canvas is open for drawing; RenderOpen uses it in
    /// preference to image.
    /// </summary>
    private System.Drawing.Graphics dibGraphics;
    /// <summary>
    /// The bitmap that was selected in the memory DC before the DIB section; it is reselected
    /// before the DIB or the DC is deleted.
    /// </summary>
    private nint previousBitmap;
    private nint dibSection;

    /// <summary>
    /// Set only by the public constructor; ToBrush then wraps this stream directly instead of
    /// encoding image.
    /// </summary>
    private Stream sourceStream;
    private string contentType;

    /// <summary>
    /// Keeps the stream undecoded, so image stays null and the size properties return width and
    /// height, which are zero here.
    /// </summary>
    public PictureVisual(Stream stream, string mimeType)
        : base((Shape)null, 96.0)
    {
        sourceStream = stream;
        contentType = mimeType;
    }

    /// <summary>
    /// Decodes the stream according to its MIME type; a null stream leaves image null.
    /// </summary>
    internal PictureVisual(Stream stream, string mimeType, Shape shape)
        : base(shape, 96.0)
    {
        if (stream != null)
        {
            switch (mimeType)
            {
                // EMF data is loaded as a metafile rather than as a raster image.
                case "image/x-emf":
                    image = new Imaging.Metafile(stream);
                    break;
                // JPEG XR data is decoded through WPF, taking only its first frame, then
                // re-encoded as PNG in memory and loaded by GDI+ from that PNG.
                case "image/vnd.ms-photo":
                    {
                        PresentationWmpBitmapDecoder presentationWmpBitmapDecoder = new PresentationWmpBitmapDecoder(
                            stream, PresentationBitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                        PresentationPngBitmapEncoder presentationPngBitmapEncoder = new PresentationPngBitmapEncoder();
                        presentationPngBitmapEncoder.Frames.Add(BitmapFrame.Create(presentationWmpBitmapDecoder.Frames[0]));
                        MemoryStream memoryStream = new MemoryStream();
                        presentationPngBitmapEncoder.Save(memoryStream);
                        memoryStream.Seek(0L, SeekOrigin.Begin);
                        using (Image decoded = Image.FromStream(memoryStream))
                        {
                            // The decoded image is copied into a new Bitmap with its resolution
                            // carried over, so the result no longer depends on memoryStream, which
                            // is disposed below.
                            Bitmap copy = new Bitmap(decoded);
                            copy.SetResolution(decoded.HorizontalResolution, decoded.VerticalResolution);
                            image = copy;
                        }
                        memoryStream.Dispose();
                        break;
                    }
                default:
                    // Any other type is first tried as a raster image; if that throws, the same
                    // stream is retried as a metafile.
                    try
                    {
                        image = Image.FromStream(stream);
                    }
                    catch
                    {
                        image = new Imaging.Metafile(stream);
                    }
                    break;
            }
            // Rewinds the caller's stream so it can be read again after decoding.
            stream.Seek(0L, SeekOrigin.Begin);
        }
    }

    internal PictureVisual(string fileName, Shape shape)
        : base(shape, 96.0)
    {
        // A null or empty file name leaves image null.
        image = (string.IsNullOrEmpty(fileName) ? null : Image.FromFile(fileName));
    }

    /// <summary>
    /// Builds an empty canvas of the given pixel size. sizeOnly records just the size; BitMap gives
    /// either a GDI DIB section or a 32-bit ARGB GDI+ bitmap; any other format gives a metafile of
    /// that pixel size recorded into a memory stream.
    /// </summary>
    internal PictureVisual(int pixelWidth, int pixelHeight, CopyPictureFormat format, Shape shape, bool sizeOnly = false, bool useDibSection = false, bool transparent = false)
        : base(shape, 96.0)
    {
        if (sizeOnly)
        {
            width = pixelWidth;
            height = pixelHeight;
        }
        else if (format == CopyPictureFormat.BitMap)
        {
            if (useDibSection)
            {
                // A memory DC compatible with the screen DC is created to hold the DIB section.
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwndInternal(IntPtr.Zero);
                nint hdc = graphics.GetHdc();
                nativeHandle = NativeMethods.CreateCompatibleDC(hdc);
                graphics.ReleaseHdc(hdc);
                graphics.Dispose();
                if (nativeHandle != IntPtr.Zero)
                {
                    // The DIB is 32 bits per pixel and uncompressed; it is selected into the
                    // memory DC and cleared to white, and these steps are skipped if a native call
                    // returns zero.
                    NativeMethods.BitmapInfoHeader header = new NativeMethods.BitmapInfoHeader(pixelWidth, pixelHeight, 32, NativeMethods.BitmapCompression.Rgb);
                    dibSection = NativeMethods.CreateDIBSection(nativeHandle, header, 0u, out _, IntPtr.Zero, 0u);
                    if (dibSection != IntPtr.Zero)
                    {
                        previousBitmap = NativeMethods.SelectObject(nativeHandle, dibSection);
                        dibGraphics = System.Drawing.Graphics.FromHdc(nativeHandle);
                        dibGraphics.Clear(System.Drawing.Color.White);
                    }
                }
                // This path returns without creating image, so the pixels live only in the DIB
                // section until ToBrush or GetCompatibleBitmapHandle copies them.
                return;
            }
            Bitmap bitmap = new Bitmap(pixelWidth, pixelHeight, Imaging.PixelFormat.Format32bppArgb);
            if (transparent)
            {
                bitmap.MakeTransparent();
            }
            image = bitmap;
        }
        else
        {
            MemoryStream memoryStream = new MemoryStream();
            System.Drawing.Graphics graphics2 = System.Drawing.Graphics.FromHwndInternal(IntPtr.Zero);
            nint hdc2 = graphics2.GetHdc();
            // The screen DC is the reference device for the metafile, whose frame is pixelWidth by
            // pixelHeight pixels.
            image = new Imaging.Metafile(memoryStream, hdc2, new System.Drawing.RectangleF(0f, 0f, pixelWidth, pixelHeight), Imaging.MetafileFrameUnit.Pixel);
            graphics2.ReleaseHdc(hdc2);
            graphics2.Dispose();
        }
    }

    /// <summary>
    /// Image width in screen pixels: image pixels divided by image DPI, times screen DPI, rounded
    /// half away from zero. For example, 300 px at 150 DPI on a 96 DPI screen gives 192. Without an
    /// image it returns the stored width.
    /// </summary>
    public new int Shape
    {
        get
        {
            if (image == null)
            {
                return width;
            }
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwndInternal(IntPtr.Zero);
            float dpiX = graphics.DpiX;
            graphics.Dispose();
            return (int)Math.Round(image.Width / (double)image.HorizontalResolution * dpiX, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// The same conversion as Shape, applied to the height and the vertical DPI.
    /// </summary>
    public new int IsNotChartShape
    {
        get
        {
            if (image == null)
            {
                return height;
            }
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwndInternal(IntPtr.Zero);
            float dpiY = graphics.DpiY;
            graphics.Dispose();
            return (int)Math.Round(image.Height / (double)image.VerticalResolution * dpiY, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// Uses the original stream and MIME type when they were kept; otherwise it encodes the current
    /// pixels as PNG.
    /// </summary>
    public ImageBrush ToBrush()
    {
        if (sourceStream != null)
        {
            return new ImageBrush(sourceStream, contentType);
        }
        // A DIB-backed picture is copied into a temporary image first; that temporary image is
        // disposed once the PNG stream has been written.
        Image brushImage = ((dibSection != IntPtr.Zero) ? Image.FromHbitmap(dibSection) : image);
        MemoryStream memoryStream = SpreadDrawingContext.ToPngStream(brushImage);
        if (brushImage != image)
        {
            brushImage.Dispose();
        }
        return new ImageBrush(memoryStream, "image/png");
    }

    /// <summary>
    /// Returns zero unless image is a metafile.
    /// </summary>
    public nint GetEnhanceMetafileHandle()
    {
        if (image is Imaging.Metafile metafile)
        {
            return metafile.GetHenhmetafile();
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Returns a new screen-compatible GDI bitmap holding the picture; metafiles give zero.
    /// </summary>
    public nint GetCompatibleBitmapHandle()
    {
        // An open DIB canvas is closed first: its pixels are copied into a GDI+ bitmap, then the
        // previous bitmap is reselected before the DIB and the DC are deleted, because GDI objects
        // must not be deleted while selected.
        if (dibGraphics != null)
        {
            dibGraphics.Dispose();
            dibGraphics = null;
            image = Image.FromHbitmap(dibSection);
            NativeMethods.SelectObject(nativeHandle, previousBitmap);
            NativeMethods.DeleteObject(dibSection);
            dibSection = IntPtr.Zero;
            NativeMethods.DeleteDC(nativeHandle);
            nativeHandle = IntPtr.Zero;
        }
        if (image is Bitmap bitmap)
        {
            nint screenDC = NativeMethods.GetDC(IntPtr.Zero);
            nint hdc = NativeMethods.CreateCompatibleDC(screenDC);
            nint compatibleBitmap = NativeMethods.CreateCompatibleBitmap(screenDC, bitmap.Width, bitmap.Height);
            NativeMethods.SelectObject(hdc, compatibleBitmap);
            // The bitmap's own HBITMAP is selected into the DC of a Graphics and BitBlt-copied
            // into the compatible bitmap; afterwards the temporary HBITMAP is deselected and
            // deleted.
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                nint hdc2 = graphics.GetHdc();
                nint hbitmap = bitmap.GetHbitmap();
                nint oldBitmap = NativeMethods.SelectObject(hdc2, hbitmap);
                NativeMethods.BitBlt(hdc, 0, 0, bitmap.Width, bitmap.Height, hdc2, 0, 0, 13369376);
                NativeMethods.SelectObject(hdc2, oldBitmap);
                graphics.ReleaseHdc(hdc2);
                NativeMethods.DeleteObject(hbitmap);
            }
            // The memory DC is deleted but compatibleBitmap is not, so the caller becomes
            // responsible for it.
            NativeMethods.DeleteDC(hdc);
            NativeMethods.ReleaseDC(IntPtr.Zero, screenDC);
            return compatibleBitmap;
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// image and nativeHandle are reset after release, so a repeated call skips them.
    /// </summary>
    public override void ReleaseResources(bool disposing)
    {
        base.ReleaseResources(disposing);
        if (image != null)
        {
            image.Dispose();
            image = null;
        }
        if (nativeHandle != IntPtr.Zero)
        {
            NativeMethods.SelectObject(nativeHandle, previousBitmap);
            if (dibSection != IntPtr.Zero)
            {
                NativeMethods.DeleteObject(dibSection);
            }
            NativeMethods.DeleteDC(nativeHandle);
            nativeHandle = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Draws with anti-aliasing and high-quality bicubic interpolation, passing workbook and zoom
    /// on to a new SpreadDrawingContext.
    /// </summary>
    public IDrawingContext RenderOpen(IWorkbook workbook, double zoom = 0.0)
    {
        System.Drawing.Graphics target = dibGraphics ?? System.Drawing.Graphics.FromImage(image);
        target.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        target.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        return new SpreadDrawingContext(new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(target, 0), workbook, zoom, true);
    }

    /// <summary>
    /// Explicit interface member that forwards to ShapeVisual.Reset.
    /// </summary>
    void IDrawingVisual.Reset()
    {
        ((ShapeVisual)this).Reset();
    }
}
