/*
 * Wraps an IDeviceContext so the spreadsheet drawing code can get a raw GDI handle from it, and
 * falls back to the base class when no context is set. When the context is a
 * System.Drawing.Graphics and painting is requested, GetHdc carries the Graphics clip region onto
 * the handle, and also its world transform if PreserveTransform is set; ReleaseHdc puts back the
 * saved clip and transform before returning the handle. A reference count lets nested GetHdc calls
 * share one handle, so each GetHdc must be paired with one ReleaseHdc. Images and rich text are
 * drawn with GDI+ calls on a Graphics rather than through the handle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Drawing;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.Win
{
	/// <summary>
	/// Provides helper methods that can be used to create and release a Windows GDI device context (HDC).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class SpreadWindowGraphics : WindowsGraphics 
	{
        /// <summary>
        /// GDI constants: MM_TEXT maps one logical unit to one device pixel, and GM_ADVANCED is the
        /// graphics mode that world transforms need.
        /// </summary>
        private const int MM_TEXT = 1;
        private const int GM_ADVANCED = 2;

        /// <summary>
        /// True from a painting GetHdc until ReleaseHdc, telling ReleaseHdc that a saved clip must
        /// be put back.
        /// </summary>
        private bool m_hasOldClipRegion;
        private int oldMode;
        /// <summary>
        /// Clip region copied from the handle before the Graphics clip is selected; Zero means the
        /// handle had no clip of its own.
        /// </summary>
        private IntPtr oldClipRegion;
        private GraphicsTransform oldWorldTransform;
        private IDeviceContext m_deviceContext;
        /// <summary>
        /// Number of outstanding GetHdc calls on the current handle; 0 means no handle is held
        /// through this object.
        /// </summary>
        private int refs;
        /// <summary>
        /// Count saved by AcquireDevice so that ReleaseDevice can restore the same nesting depth.
        /// </summary>
        private int m_origonalref;
        private bool m_isViewPainting;

        /// <summary>
        /// Gets or sets the device context handle that is used for the graphics operation.
        /// </summary>
        public IDeviceContext DeviceContext
        {
            get { return m_deviceContext; }
            set { m_deviceContext = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadWindowGraphics"/> class using a specified device context handle. 
        /// </summary>
        /// <param name="deviceContext">An <see cref="IDeviceContext"/>.</param>
        /// <param name="overrideDpi">Overrides the DPI.</param>
        public SpreadWindowGraphics(IDeviceContext deviceContext,int overrideDpi = 0) : base(overrideDpi)
        {
            this.m_deviceContext = deviceContext;
        }

		/// <summary>
		/// The workbook is cast to Workbook, so any other IWorkbook implementation throws
		/// InvalidCastException here.
		/// </summary>
		public IDrawingContext CreateDrawingSurface(IWorkbook workbook,double zoom)
		{
            return new GraphicsDrawingContext(this, (Workbook)workbook, zoom, true);
		}               
        /// <summary>
        /// Gets or sets the value of IsViewPainting
        /// </summary>
        public bool IsViewPainting { get { return this.m_isViewPainting; } set { this.m_isViewPainting = value; } }

        /// <summary>
        /// Retrieves the device context for a graphics object. If the value of Hdc is IntPtr.Zero, you will get a new device context by calling this method.
        /// </summary>
        /// <returns>An <see cref="IntPtr"/> that represents the device context.</returns>
        protected override IntPtr GetHdc(bool painting=true)
        {
            // A zero Hdc means the first acquisition, which creates and sets up the handle;
            // otherwise the existing handle is shared and only the count rises.
            var hdc = this.Hdc;
            if (hdc==IntPtr.Zero)
            {
                var context = m_deviceContext;
                if (context == null)
                    return base.GetHdc(true);
                var g = context as Graphics;
                if (painting &&  g != null)
                {
                    var needTransform = PreserveTransform;

                    var matrix = needTransform ? ConvertMatrix(g.Transform) : new GraphicsTransform();
                    // The clip must be read before g.GetHdc, because GDI+ refuses other calls on a
                    // Graphics while its handle is out.
                    var clip = g.Clip.GetHrgn(g);

                    hdc = g.GetHdc();
                    if (needTransform)
                    {
                        // SetGraphicsMode returns the previous mode, which ReleaseHdc uses to
                        // switch back.
                        this.oldMode = NativeMethods2.SetGraphicsMode(hdc, GM_ADVANCED);
                        NativeMethods2.GetWorldTransform(hdc, out this.oldWorldTransform);
                        NativeMethods2.SetWorldTransform(hdc, ref matrix);
                    }

                    NativeMethods2.SetMapMode(hdc, MM_TEXT);

                    // A result of zero or less means no clip (or an error) and is recorded as
                    // Zero, so ReleaseHdc clears the clip instead of restoring one.
                    if (NativeMethods2.GetClipRgn(hdc, ref this.oldClipRegion) <= 0)
                        oldClipRegion = IntPtr.Zero;
                    m_hasOldClipRegion = true;

                    // SelectClipRgn copies the region into the device context, so the region
                    // object can be deleted at once.
                    NativeMethods2.SelectClipRgn(hdc, clip);
                    NativeMethods2.DeleteObject(clip);
                }
                else hdc = context.GetHdc();

                // The new handle starts with one reference, which the matching ReleaseHdc brings
                // back to zero.
                this.Hdc = hdc;
                this.refs = 1;
            }
            else
            {
                // With no context, a non-zero Hdc belongs to the base class, which handles the
                // call itself.
                if (m_deviceContext == null)
                    return base.GetHdc(true);
                this.refs++;
            }
            return hdc;
        }

        /// <summary>
        /// Releases the specified device context handle (HDC) so that it can be used by other applications.
        /// </summary>
        protected override void ReleaseHdc()
        {
            var context = m_deviceContext;

            if (context == null)
            {
                base.ReleaseHdc();
                return;
            }

            // With refs at 0 nothing is held and the call does nothing. At 1 the handle is really
            // released, and above 1 only the count drops; for example, three GetHdc calls need
            // three ReleaseHdc calls before the handle goes back.
            switch (refs)
            {
                case 0:
                    break;
                case 1:
                    refs = 0;
                    var hdc = this.Hdc;
                    if (hdc != IntPtr.Zero)
                    {
                        if (context != null)
                        {
                            var g = context as Graphics;
                            if (g != null)
                            {
                                if (m_hasOldClipRegion)
                                {
                                    m_hasOldClipRegion = false;
                                    if (oldClipRegion == IntPtr.Zero)
                                    {
                                        NativeMethods2.SelectClipRgn(hdc, IntPtr.Zero);
                                    }
                                    else
                                    {
                                        // The saved copy is selected back and then deleted, since
                                        // selecting copies it and the copy is no longer needed.
                                        NativeMethods2.SelectClipRgn(hdc, oldClipRegion);
                                        NativeMethods2.DeleteObject(oldClipRegion);
                                        oldClipRegion = IntPtr.Zero;
                                    }
                                }
                                if (PreserveTransform)
                                {
                                    NativeMethods2.SetWorldTransform(hdc, ref this.oldWorldTransform);
                                    // The mode is only switched back when it differed, since
                                    // GM_ADVANCED was the one set by GetHdc.
                                    if (oldMode != GM_ADVANCED)
                                        NativeMethods2.SetGraphicsMode(hdc, oldMode);
                                }
                                // DC state is restored before this call, while the handle is still
                                // valid to use.
                                g.ReleaseHdc();
                            }
                            else
                                context.ReleaseHdc();
                        }
                    }
                    // Clearing Hdc makes the next GetHdc take the first-acquisition path again.
                    this.Hdc = IntPtr.Zero;
                    break;
                default:
                    --refs;
                    break;  
            }

        }

        protected override void AcquireDevice()
        {
            // Forcing the count to 1 makes ReleaseHdc really give up the handle whatever the
            // nesting; for example, with refs 3 the value 3 is saved, the handle is released and
            // refs becomes 0.
            m_origonalref = this.refs;
            this.refs = 1;
            this.ReleaseHdc();
        }

        protected override void ReleaseDevice()
        {
            // GetHdc takes the first-acquisition path and sets refs to 1, and the saved count (3
            // in the example above) is then put back.
            this.Hdc = GetHdc();
            this.refs = m_origonalref;
        }

        /// <summary>
        /// Releases all resources used by the <see cref="SpreadWindowGraphics"/>.
        /// </summary>
        /// <param name="disposing"><c>True</c> to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
	        base.Dispose(disposing);
            // The context is only dropped, not disposed, so its owner still controls its lifetime.
            this.m_deviceContext = null;
        }

        /// <summary>
        /// One cached answer is shared by all instances and by every name containing "Aptos", so
        /// the first such name checked decides the result for all later ones.
        /// </summary>
        private static bool? _isAptosDisplayExisted = null;
        /// <summary>
        /// Checks whether a specific font is existed.
        /// </summary>
        /// <param name="name">Font Name</param>
        /// <returns>Returns whether the font is existed or not.</returns>
        public override bool IsFontExisted(string name)
        {
            // Names without "Aptos" are reported as present without any check.
            if(name != null && name.Contains("Aptos"))
            {
                if (_isAptosDisplayExisted == null)
                {
                    System.Drawing.Font font = new System.Drawing.Font(name, 11);
                    // GDI+ substitutes another family when the requested one is not installed, so
                    // a name that differs shows the font is missing.
                    var result = font.Name == name;
                    font.Dispose();
                    _isAptosDisplayExisted = result;
                    return result;
                }
                else
                    return _isAptosDisplayExisted.Value;
            }
            else
                return true;

        }

        private GraphicsTransform ConvertMatrix(System.Drawing.Drawing2D.Matrix matrix)
        {
            var elements = matrix.Elements;
            // Matrix.Elements holds m11, m12, m21, m22, dx and dy in that order, which is the
            // order passed on.
            return new GraphicsTransform(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        }

        protected override void DrawImage(IGraphic image, Rect r, bool isGrayscale)
        {
            // Images are drawn only through a Graphics; a context of any other type draws nothing.
            var g = this.DeviceContext as Graphics;
            if (g == null)
                return;
            ImageBrush img;
            if (image is IMedia media && media.Data is Stream stream)
            {
                if (stream.CanSeek)
                {
                    // The stream position is put back after the brush reads it, so the same media
                    // stream can be read again later.
                    var pos = stream.Position;
                    img = new ImageBrush(stream);
                    stream.Position = pos;
                }
                else img = new ImageBrush(stream);
            }
            else
            {
                // An image with neither stream data nor a file name is skipped.
                if (string.IsNullOrEmpty(image.Filename))
                    return;
                img = new ImageBrush(null) { Link = image.Filename };
                img.Load();
            }
            var bmp = new Bitmap(img.OpenStream());
            PictureColorType imagetype = image.ColorType;
            // Watermark images are drawn in grayscale, with the other attributes built from the
            // image's contrast and brightness.
            if (image.ColorType == PictureColorType.Watermark)
            {
                imagetype = PictureColorType.Grayscale;
            }
            ImageAttributes imageAttributes = this.CreateImageAttributes(imagetype, (float)image.Contrast, (float)image.Brightness, 1.0f, 1.0f, 0.5f, isGrayscale);
            Rectangle destRect = new Rectangle(r.X, r.Y, r.Width, r.Height);
            int sourceX = 0;
            int sourceY = 0;
            int sourceWidth = bmp.Width;
            int sourceHeight = bmp.Height;

            // Crop values trim the bitmap in source pixels; for example, a 200-pixel-wide bitmap
            // with CropLeft 20 and CropRight 30 gives a source x of 20 and a width of 150.
            if (image.CropLeft != 0)
            {
                sourceX = image.CropLeft;
                sourceWidth -= image.CropLeft;
            }

            if (image.CropRight != 0)
            {
                sourceWidth -= image.CropRight;
            }

            if (image.CropTop != 0)
            {
                sourceY = image.CropTop;
                sourceHeight -= image.CropTop;
            }

            if (image.CropBottom != 0)
            {
                sourceHeight -= image.CropBottom;
            }
            // An empty destination skips drawing, but the bitmap and attributes are still disposed
            // below.
            if (destRect.Width>0 && destRect.Height>0)
                g.DrawImage(bmp, destRect, sourceX, sourceY, sourceWidth, sourceHeight, GraphicsUnit.Pixel, imageAttributes,null);
            bmp.Dispose();
            if (imageAttributes != null)
            {
                imageAttributes.Dispose();
            }
        }

        internal ImageAttributes CreateImageAttributes(PictureColorType colorType, float contrast, float brightness, float gammaCorrection = 1.0F, float alphaValue = 1.0f, float alpha = 0.5f, bool grayscale = false)
        {
            // Builds the attributes in GraphicsDrawingContext, so images drawn here and through a
            // drawing context get the same color handling.
            return GraphicsDrawingContext.CreatePictureAttributes(colorType, contrast, brightness, gammaCorrection, alphaValue, alpha, grayscale);
        }

        /// <summary>Lays out rich text from the top left of the bounds (see <see cref="RichTextLayout"/>).</summary>
        public RichTextLayout LayoutRichText(Workbook workbook, RichText text, Rect bounds, ref TextPaintingData data, GrapeCity.Native.TextFormatFlags flags, bool wrap)
        {
            // The device's own Graphics is used for measuring when there is one; otherwise a
            // temporary 1x1 bitmap supplies a Graphics that is disposed when layout returns.
            if (m_deviceContext is Graphics g)
                return RichTextLayout.Create(this, g, text, bounds, ref data, wrap);
            using (var bitmap = new Bitmap(1, 1))
            using (var measuring = Graphics.FromImage(bitmap))
                return RichTextLayout.Create(this, measuring, text, bounds, ref data, wrap);
        }

        /// <summary>Draws rich text laid out by <see cref="LayoutRichText"/> on the device.</summary>
        public void DrawText(Workbook workbook, RichTextLayout layout)
        {
            if (layout == null)
                return;
            if (m_deviceContext is Graphics g)
            {
                layout.Draw(this, g, workbook);
                return;
            }
            // This takes the handle straight from the context, not through the counted GetHdc
            // above, and finally returns it even if drawing throws; the wrapping Graphics is
            // disposed first because the using block closes inside the try.
            IntPtr hdc = m_deviceContext.GetHdc();
            try
            {
                using (var surface = Graphics.FromHdc(hdc))
                    layout.Draw(this, surface, workbook);
            }
            finally
            {
                m_deviceContext.ReleaseHdc();
            }
        }

    }
}
