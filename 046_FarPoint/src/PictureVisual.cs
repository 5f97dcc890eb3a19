/*
 * Holds a shape's picture, either as a GDI+ image or as a GDI drawing surface, and turns it into
 * brushes and native handles. Constructors decode an image from a stream or file, or create an
 * empty bitmap, a metafile, or a 32-bit DIB section selected into a memory DC. The public
 * constructor only keeps the stream and its MIME type. RenderOpen draws on whichever surface
 * exists. GetCompatibleBitmapHandle converts a DIB surface into a managed bitmap before producing
 * a screen-compatible one. ResetAndRefreshChart releases the image and the GDI objects.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.Spreadsheet.Drawing;

internal sealed class PictureVisual : ShapeVisual, GrapeCity.Drawing.IDrawingVisual
{
    /// <summary>
    /// Reported as the size only when there is no image; these fields are set only in the sizeOnly
    /// case.
    /// </summary>
    private int width;
    private int height;
    internal System.Drawing.Image image;
    private System.Drawing.Graphics graphics;
    /// <summary>
    /// The object selected into Handle before the DIB section. It is selected back before the DIB
    /// or the DC is deleted.
    /// </summary>
    private System.IntPtr previousObject;
    private System.IntPtr dibSection;
    /// <summary>
    /// Set only by the public constructor. ToBrush hands these original bytes on instead of
    /// re-encoding them.
    /// </summary>
    private System.IO.Stream sourceStream;
    private string contentType;

    /// <summary>
    /// The stream is not decoded here, so image stays null and both size properties return 0.
    /// </summary>
    public PictureVisual(System.IO.Stream stream, string mimeType) : base(null, 96)
    {
        sourceStream = stream;
        contentType = mimeType;
    }

    internal PictureVisual(System.IO.Stream stream, string mimeType, GrapeCity.Spreadsheet.Drawing.Shape shape) : base(shape, 96)
    {
        if (stream != null)
        {
            // EMF loads as a metafile. For "image/vnd.ms-photo", WPF decodes the first frame and
            // re-encodes it as PNG in memory, which Image.FromStream then reads.
            switch (mimeType)
            {
                case "image/x-emf":
                    image = new System.Drawing.Imaging.Metafile(stream);
                    break;
                case "image/vnd.ms-photo":
                    System.Windows.Media.Imaging.WmpBitmapDecoder wmp = new System.Windows.Media.Imaging.WmpBitmapDecoder(stream, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                    System.Windows.Media.Imaging.PngBitmapEncoder enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
                    enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(wmp.Frames[0]));
                    MemoryStream ms = new MemoryStream();
                    enc.Save(ms);
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    using (System.Drawing.Image decoded = System.Drawing.Image.FromStream(ms))
                    {
                        // Copying into a new Bitmap frees the image from the memory stream
                        // disposed just below. The resolution is copied explicitly so the physical
                        // size is kept.
                        System.Drawing.Bitmap copy = new System.Drawing.Bitmap(decoded);
                        copy.SetResolution(decoded.HorizontalResolution, decoded.VerticalResolution);
                        image = copy;
                    }
                    ms.Dispose();
                    break;
                default:
                    try
                    {
                        image = System.Drawing.Image.FromStream(stream);
                    }
                    catch
                    {
                        // Data that fails to load as a raster image is retried as a metafile. If
                        // that also fails, the exception propagates.
                        image = new System.Drawing.Imaging.Metafile(stream);
                    }
                    break;
            }
            // Rewinds the caller's stream after reading.
            stream.Seek(0, SeekOrigin.Begin);
        }
    }

    internal PictureVisual(string fileName, GrapeCity.Spreadsheet.Drawing.Shape shape) : base(shape, 96)
    {
        // A null or empty name leaves the visual without an image.
        image = string.IsNullOrEmpty(fileName) ? null : System.Drawing.Image.FromFile(fileName);
    }

    /// <summary>
    /// sizeOnly records only the size. Otherwise, the Bitmap format gives either a
    /// screen-compatible memory DC with a white-cleared DIB section or a 32bpp ARGB bitmap. Other
    /// formats record a pixel-framed metafile into memory with the screen DC as reference. If the
    /// DC or the DIB cannot be created, neither graphics nor image is set.
    /// </summary>
    internal PictureVisual(int width, int height, GrapeCity.Spreadsheet.Drawing.CopyPictureFormat format, GrapeCity.Spreadsheet.Drawing.Shape shape, bool sizeOnly = false, bool useDeviceBitmap = false, bool transparent = false) : base(shape, 96)
    {
        if (sizeOnly)
        {
            this.width = width;
            this.height = height;
        }
        else if (format == GrapeCity.Spreadsheet.Drawing.CopyPictureFormat.Bitmap)
        {
            if (useDeviceBitmap)
            {
                System.Drawing.Graphics screenDC = System.Drawing.Graphics.FromHwndInternal(IntPtr.Zero);
                IntPtr hScreenDC = screenDC.GetHdc();
                Handle = NativeMethods2.CreateCompatibleDC(hScreenDC);
                screenDC.ReleaseHdc(hScreenDC);
                screenDC.Dispose();
                if (Handle != IntPtr.Zero)
                {
                    NativeMethods2.BitmapInfo info = new NativeMethods2.BitmapInfo(width, height, 32, NativeMethods2.BitmapDefaults.BI_RGB);
                    IntPtr pb;
                    dibSection = NativeMethods2.CreateDIBSection(Handle, info, 0, out pb, IntPtr.Zero, 0);

                    if (dibSection != IntPtr.Zero)
                    {
                        // Selecting the DIB into the DC makes GDI+ drawing through Handle write
                        // into the DIB's pixels.
                        previousObject = NativeMethods2.SelectObject(Handle, dibSection);
                        graphics = System.Drawing.Graphics.FromHdc(Handle);
                        graphics.Clear(System.Drawing.Color.White);
                        return;
                    }
                }
            }
            else
            {
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                if (transparent)
                    bmp.MakeTransparent();
                image = bmp;
                return;
            }
        }
        else
        {
            MemoryStream ms = new MemoryStream();
            System.Drawing.Graphics screenDC = System.Drawing.Graphics.FromHwndInternal(IntPtr.Zero);
            IntPtr hScreenDC = screenDC.GetHdc();
            this.image = new System.Drawing.Imaging.Metafile(ms, hScreenDC, new System.Drawing.RectangleF(0, 0, width, height), System.Drawing.Imaging.MetafileFrameUnit.Pixel);
            screenDC.ReleaseHdc(hScreenDC);
            screenDC.Dispose();
        }
    }

    /// <summary>
    /// Width in screen pixels: the pixel width divided by the image's horizontal resolution, times
    /// the screen DPI, rounded half away from zero. For example, a 300-pixel image at 150 dpi on a
    /// 96 dpi screen gives 192.
    /// </summary>
    public int SourceShape
    {
        get
        {
            if (image == null)
                return width;

            System.Drawing.Graphics g = System.Drawing.Graphics.FromHwndInternal(IntPtr.Zero);
            float dpix = g.DpiX;
            g.Dispose();

            return (int)Math.Round((double)image.Width / image.HorizontalResolution * (double)dpix, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// Same conversion for height, using the vertical resolution and the screen's DpiY.
    /// </summary>
    public int IsNotChartShape
    {
        get
        {
            if (image == null)
                return height;

            System.Drawing.Graphics g = System.Drawing.Graphics.FromHwndInternal(IntPtr.Zero);
            float dpiy = g.DpiY;
            g.Dispose();

            return (int)Math.Round((double)image.Height / image.VerticalResolution * (double)dpiy, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// The stored original stream is used when present. Otherwise the current pixels are encoded to
    /// PNG.
    /// </summary>
    public GrapeCity.Drawing.ImageBrush ToBrush()
    {
        if (sourceStream != null)
        {
            return new GrapeCity.Drawing.ImageBrush(sourceStream, contentType);
        }
        else
        {
            // A DIB-backed visual is copied into a managed image first; that copy is disposed
            // after encoding.
            System.Drawing.Image image = (dibSection != IntPtr.Zero) ? System.Drawing.Image.FromHbitmap(dibSection) : this.image;
            MemoryStream imgStream = GraphicsDrawingContext.ToPngStream(image);
            if (image != this.image)
                image.Dispose();
            return new GrapeCity.Drawing.ImageBrush(imgStream, "image/png");
        }
    }

    public IntPtr GetEnhanceMetafileHandle()
    {
        // Only metafile images yield a handle; bitmaps and a missing image give IntPtr.Zero.
        System.Drawing.Imaging.Metafile meta = image as System.Drawing.Imaging.Metafile;
        if (meta != null)
            return meta.GetHenhmetafile();
        return IntPtr.Zero;
    }

    /// <summary>
    /// Returns a new screen-compatible GDI bitmap with the image's pixels, or IntPtr.Zero when the
    /// image is not a Bitmap. The handle is not deleted here, so it passes to the caller.
    /// </summary>
    public IntPtr GetCompatibleBitmapHandle()
    {
        // A live DIB surface is finished here: its pixels are copied into a managed image and the
        // DIB and DC are freed. After this, RenderOpen draws on that image instead.
        if (graphics != null)
        {
            graphics.Dispose();
            graphics = null;
            image = System.Drawing.Image.FromHbitmap(dibSection);
            NativeMethods2.SelectObject(Handle, previousObject);
            NativeMethods2.DeleteObject(dibSection);
            dibSection = IntPtr.Zero;
            NativeMethods2.DeleteDC(Handle);
            Handle = IntPtr.Zero;
        }
        System.Drawing.Bitmap bitmap = image as System.Drawing.Bitmap;
        if (bitmap != null)
        {
            IntPtr windowDC = NativeMethods2.GetDC(IntPtr.Zero);
            IntPtr memDC = NativeMethods2.CreateCompatibleDC(windowDC);
            // Created against the screen DC so that the result matches the display's format.
            IntPtr hBitmap = NativeMethods2.CreateCompatibleBitmap(windowDC, bitmap.Width, bitmap.Height);
            NativeMethods2.SelectObject(memDC, hBitmap);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                IntPtr draw = graphics.GetHdc();
                // GetHbitmap makes a GDI copy of the bitmap. The copy is selected into the
                // Graphics' DC as the blit source, then deselected and deleted.
                IntPtr bmp = bitmap.GetHbitmap();
                IntPtr oldBmp = NativeMethods2.SelectObject(draw, bmp);
                NativeMethods2.BitBlt(memDC, 0, 0, bitmap.Width, bitmap.Height, draw, 0, 0, 13369376);
                NativeMethods2.SelectObject(draw, oldBmp);
                graphics.ReleaseHdc(draw);
                NativeMethods2.DeleteObject(bmp);
            }
            NativeMethods2.DeleteDC(memDC);
            NativeMethods2.ReleaseDC(IntPtr.Zero, windowDC);
            return hBitmap;
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// The old selection is restored before the DIB and DC are deleted, since GDI objects still
    /// selected into a DC should not be deleted.
    /// </summary>
    public override void ResetAndRefreshChart(bool disposing)
    {
        base.ResetAndRefreshChart(disposing);
        if (image != null)
        {
            image.Dispose();
            image = null;
        }
        if (Handle != IntPtr.Zero)
        {
            NativeMethods2.SelectObject(Handle, previousObject);
            if (dibSection != IntPtr.Zero)
                NativeMethods2.DeleteObject(dibSection);
            NativeMethods2.DeleteDC(Handle);
            Handle = IntPtr.Zero;
        }
    }

    public GrapeCity.Drawing.IDrawingContext RenderOpen(GrapeCity.Spreadsheet.IWorkbook workbook, double scale = 0)
    {
        // A live DIB surface takes priority; otherwise a Graphics is opened over the image.
        System.Drawing.Graphics g = graphics ?? System.Drawing.Graphics.FromImage(image);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        return new GraphicsDrawingContext(new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(g, 0), workbook, scale, true);
    }

    void GrapeCity.Drawing.IDrawingVisual.Reset()
    {
        base.Reset();
    }
}
