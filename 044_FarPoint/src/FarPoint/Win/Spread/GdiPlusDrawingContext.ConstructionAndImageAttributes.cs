/*
 * Sets up a GDI+ drawing context for spreadsheet rendering, builds the ImageAttributes, bitmaps
 * and colors used to recolor pictures, and renders shape geometry through bitmaps. The constructor
 * takes zoom and scale from the workbook host or the device DPI, and the flag properties are plain
 * state that other drawing code reads. Recoloring uses 5x5 GDI+ color matrices, and
 * CreateAttributes picks a grayscale, threshold or contrast/brightness/saturation matrix by
 * picture color type. Geometry flows from DrawGeometry to RenderGeometryCached to
 * CreateGeometryBitmap, which renders a shape with its effects and children into one bitmap plus
 * an offset, then caches it on the shape or paints it directly. RenderGeometryCached puts back the
 * Graphics transform and shape bounds it changes before it returns.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
namespace FarPoint.Win.Spread {
namespace Drawing {
    /// <summary>
    /// A drawing context for Windows GDI+.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed partial class GdiPlusDrawingContext : GrapeCity.Drawing.IDrawingContext {
        
        private const int UnitScale = 1;
        private const double PercentScale = 100.0;
        internal const float DefaultIconSize = 16f;
        
        /// <summary>
        /// Dash-and-gap arrays in the GDI+ Pen.DashPattern form, alternating dash length and gap
        /// length in multiples of the pen width; for example {4, 3} on a 2-pixel pen gives 8-pixel
        /// dashes separated by 6-pixel gaps.
        /// </summary>
        private static float[] CustomDashPattern = new float[] {
                1f,
                3f};
        
        private static float[] DashPattern = new float[] {
                4f,
                3f};
        
        private static float[] DashPatternLong = new float[] {
                8f,
                3f};
        
        private static float[] CompoundDashPattern = new float[] {
                4f,
                3f,
                1f,
                3f};
        
        private static float[] DashDotDotPattern = new float[] {
                8f,
                3f,
                1f,
                3f};
        
        private static float[] ComplexDashPattern = new float[] {
                8f,
                3f,
                1f,
                4f,
                1f,
                3f};

        /// <summary>
        /// Pen.CompoundArray stops, where each pair of fractions of the pen width marks a solid
        /// band, so 0 to 0.3333 and 0.6667 to 1 draw two parallel lines with an empty middle third.
        /// </summary>
        private static float[] DoubleCompoundArray = new float[] {
                0.0f,
                0.3333f,
            0.6667f,
                1.0f};

        /// <summary>
        /// Ascending position lists in the form GDI+ blends take, each starting at 0 and ending at
        /// 1 as blend positions must.
        /// </summary>
        private static float[] GradientPositionsQuarter = new float[] {
                0.0f,
                0.25f,
                0.5f,
                1.0f};

        private static float[] GradientPositionsHalf = new float[] {
                0.0f,
                0.5f,
                0.75f,
                1.0f};

        private static float[] GradientPositionsSixth = new float[] {
                0.0f,
                0.1666f,
                0.3333f,
                0.6667f,
            0.8333f,
                1.0f};

        /// <summary>
        /// GDI+ surface taken from the window graphics' device context; it stays null when the
        /// context was not built over a SpreadWindowGraphics that has one, so members that write to
        /// it need a real surface.
        /// </summary>
        private System.Drawing.Graphics graphics;
        private bool showColor;
        private bool antiAlias;
        /// <summary>
        /// Native wrapper passed to the constructor, handed out unchanged by both the
        /// IDrawingContext.Graphics member and NativeGraphics.
        /// </summary>
        private GrapeCity.Native.WindowsGraphics windowsGraphics;
        private GrapeCity.Spreadsheet.Workbook workbook;
        
        internal RenderState renderState;
        
        internal PictureHost pictureHost;
        
        /// <summary>
        /// Built with no graphics and no workbook, so the constructor takes its fallback branch:
        /// ZoomScale and ScaleFactor are 1, graphics is null and ShowColor is true.
        /// </summary>
        internal static readonly GdiPlusDrawingContext EmptyContext = new GdiPlusDrawingContext(null, null);

        private bool isPrinting;
        private bool isMeasuring;
        private bool excludeExtendArea;
        
        private bool stateless;
        
        private double zoomScale;
        
        private double scaleFactor;
        
        private bool rightToLeft;
        
        private bool transparentPass;

        private bool ignoreApplyEffect;

#region プロパティ

        public bool IsPrinting
        {
            get {
                return this.isPrinting;
            }
            set {
                this.isPrinting = value;
            }
        }

        public bool IsMeasuring
        {
            get {
                return this.isMeasuring;
            }
            set {
                this.isMeasuring = value;
            }
        }

        public bool ExcludeExtendArea
        {
            get {
                return this.excludeExtendArea;
            }
            set {
                this.excludeExtendArea = value;
            }
        }

        public bool ShowColor
        {
            get
            {
                return showColor;
            }
            set
            {
                if (value != showColor)
                {
                    showColor = value;
                }
            }
        }

        /// <summary>
        /// Changing the flag also switches the Graphics' SmoothingMode and TextRenderingHint
        /// together; setting the current value again leaves the Graphics untouched, and because the
        /// setter writes to graphics it needs a context built over a device context.
        /// </summary>
        public bool AntiAlias
        {
            get
            {
                return antiAlias;
            }
            set
            {
                if (value != antiAlias)
                {
                    // Assigns and tests in one step: true turns on anti-aliased shapes with
                    // ClearType grid-fit text, false returns both to None and SystemDefault.
                    if (this.antiAlias = value)
                    {
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    }
                    else
                    {
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                    }
                }
            }
        }

#endregion

        private static double ArrowSmallScale = 2.6666666666666665;
        
        private static double ArrowMediumScale = 4.0;
        
        private static double ArrowLargeScale = 6.666666666666667;
        
        /// <summary>
        /// The default dash and gap lengths reuse the medium and large arrow scale values rather
        /// than values of their own.
        /// </summary>
        private static double DefaultDashLength = ArrowMediumScale;
        
        private static double DefaultGapLength = ArrowLargeScale;
        
        private static double ExtraLargeDashLength = 9.333333333333334;

        public GdiPlusDrawingContext(GrapeCity.Native.WindowsGraphics windowsGraphics, GrapeCity.Spreadsheet.Workbook workbook)
        {
            this.windowsGraphics = windowsGraphics;
            // Only a SpreadWindowGraphics supplies a device context and DPI; any other or null
            // WindowsGraphics leaves graphics null and both scales at 1.
            var winGraphics = windowsGraphics as GrapeCity.Spreadsheet.Win.SpreadWindowGraphics;
            if (winGraphics != null)
            {
                Stateless = winGraphics.IsViewPainting;
                // The device context is cast through object to Graphics, and antiAlias is seeded
                // from its current SmoothingMode so the AntiAlias setter only touches the Graphics
                // when the value really changes.
                if ((graphics = ((System.Drawing.Graphics)((object)winGraphics.DeviceContext))) != null)
                {
                    antiAlias = (graphics.SmoothingMode == System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
                }
                // When the workbook is a WorkbookHost, zoom and owner scale come from the root
                // workbook of its attached spread view instead of from DPI.
                var impl = workbook as WorkbookHost;
                if (impl != null)
                {
                    var sv = impl.AttachedSpreadView.GetRootWorkbook();
                    ZoomScale = sv.ScaleDimensionX;
                    ScaleFactor = sv.OwnerScaleDimension;
                }
                else
                {
                    // Without a host both scales follow the device DPI divided by 96, so 144 DPI
                    // gives 1.5 and 96 DPI gives 1.
                    ZoomScale = ScaleFactor = winGraphics.DeviceDpi / ((float)96.0);
                }
            }
            else
            {
                ZoomScale = ScaleFactor = 1.0;
            }
            // The workbook is stored even when null; ShowFormulas and the Workbook property read
            // it later.
            this.workbook = workbook;
            showColor = true;
        }

        public bool Stateless
        {
            get {
                return this.stateless;
            }
            set {
                this.stateless = value;
            }
        }

        /// <summary>
        /// Set by the constructor from the root workbook's ScaleDimensionX or from device DPI, and
        /// writable afterwards without any effect on the Graphics.
        /// </summary>
        public double ZoomScale
        {
            get {
                return this.zoomScale;
            }
            set {
                this.zoomScale = value;
            }
        }

        public double ScaleFactor
        {
            get {
                return this.scaleFactor;
            }
            set {
                this.scaleFactor = value;
            }
        }

        public bool RightToLeft
        {
            get {
                return this.rightToLeft;
            }
            set {
                this.rightToLeft = value;
            }
        }

        /// <summary>
        /// Explicit interface member that returns the same native graphics object as
        /// NativeGraphics.
        /// </summary>
        GrapeCity.Native.WindowsGraphics GrapeCity.Drawing.IDrawingContext.Graphics
        {
            get {
                return this.windowsGraphics;
            }
        }

        internal GrapeCity.Native.WindowsGraphics NativeGraphics
        {
            get {
                return this.windowsGraphics;
            }
        }
        
        /// <summary>
        /// False when there is no workbook; otherwise follows the active sheet view's
        /// DisplayFormulas setting.
        /// </summary>
        internal bool ShowFormulas
        {
            get {
                var wb = this.workbook;
                return wb != null && wb.ActiveSheet.View.DisplayFormulas;
            }
        }

        /// <summary>
        /// The first three rows put the same luma weights into every output channel, so each pixel
        /// becomes R'=G'=B'=0.299R+0.587G+0.114B while alpha passes through; pure red (1, 0, 0)
        /// becomes gray 0.299. The caller owns and must dispose the returned attributes.
        /// </summary>
        public static System.Drawing.Imaging.ImageAttributes CreateGrayscaleImageAttributes()
        {
            System.Drawing.Imaging.ImageAttributes att = new System.Drawing.Imaging.ImageAttributes();
            att.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(new float[][] {
                        new float[] {
                                0.299F,
                                0.299F,
                                0.299F,
                                0F,
                                0F},
                        new float[] {
                                0.587F,
                                0.587F,
                                0.587F,
                                0F,
                                0F},
                        new float[] {
                                0.114F,
                                0.114F,
                                0.114F,
                                0F,
                                0F},
                        new float[] {
                                0F,
                                0F,
                                0F,
                                1F,
                                0F},
                        new float[] {
                                0F,
                                0F,
                                0F,
                                0F,
                                1F}}));
            return att;
        }

        /// <summary>
        /// Builds a saturation matrix from the luma weights, scales it by contrast and puts
        /// brightness in the translation row, with gamma set on the same attributes; both apply to
        /// bitmaps only. With contrast 1, brightness 0 and saturation 1 the matrix is the identity;
        /// with saturation 0 every output channel is contrast times the weighted luma sum.
        /// </summary>
        private static System.Drawing.Imaging.ImageAttributes CreateColorMatrixAttributes(
              float contrast = 0f
            , float brightness = 0f
            , float saturation = 1f
            , float gamma = 1f
            , bool isGrayscale = false)
        {
            // Each weight is the share of gray mixed into every channel; saturation 0.5 gives a
            // red weight of 0.1495, while saturation 1 makes all three weights zero.
            var redWeight = (1f - saturation) * 0.299f;
            var greenWeight = (1f - saturation) * 0.587f;
            var blueWeight = (1f - saturation) * 0.114f;
            System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
            float[][] matrix = new float[][] {
                new float[] {contrast * (redWeight + saturation), contrast * redWeight, contrast * redWeight, 0f, 0f},
                new float[] {contrast * greenWeight, contrast * (greenWeight + saturation), contrast * greenWeight, 0f, 0f},
                new float[] {contrast * blueWeight, contrast * blueWeight, contrast * (blueWeight + saturation), 0f, 0f},
                new float[] {0.0f, 0.0f, 0.0f, 1f, 0f},
                new float[] {brightness, brightness, brightness, 0f, 1f}
            };
            // MultiplyColorMatrices returns right times left, and GDI+ multiplies a row color
            // vector by the matrix, so the gray conversion is applied first and contrast,
            // brightness and saturation then act on the gray result.
            if (isGrayscale)
            {
                float[][] grayscale = new float[][] {
                    new float[] {0.299f, 0.299f, 0.299f, 0f, 0f},
                    new float[] {0.587f, 0.587f, 0.587f, 0f, 0f},
                    new float[] {0.114f, 0.114f, 0.114f, 0f, 0f},
                    new float[] {0f, 0f, 0f, 1f, 0f},
                    new float[] {0f, 0f, 0f, 0f, 1f}
                };
                matrix = MultiplyColorMatrices(matrix, grayscale);
            }
            attributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(matrix), System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
            // Gamma 1 leaves tones unchanged; other values bend the tone curve after the matrix is
            // applied.
            attributes.SetGamma(gamma, System.Drawing.Imaging.ColorAdjustType.Bitmap);
            return attributes;
        }

        /// <summary>
        /// Computes the 5x5 product right times left: each column of left is copied into a scratch
        /// array and every row of right is dotted with it into result[row][col]. Both inputs must
        /// have five rows of at least five entries or the indexing throws, and neither input is
        /// modified.
        /// </summary>
        private static float[][] MultiplyColorMatrices(float[][] left, float[][] right)
        {
            float[][] result = new float[5][];
            for (int i = 0; i < 5; i++)
            {
                result[i] = new float[5];
            }

            int size = 5;
            // One scratch column serves every pass, and all five entries are overwritten before
            // each use.
            float[] column = new float[5];
            for (int col = 0; col < 5; col++)
            {
                for (int k = 0; k < 5; k++)
                {
                    column[k] = left[k][col];
                }

                for (int row = 0; row < 5; row++)
                {
                    float[] rowValues = right[row];
                    float sum = 0;
                    for (int k = 0; k < size; k++)
                    {
                        sum = sum + rowValues[k] * column[k];
                    }

                    result[row][col] = sum;
                }

            }

            return result;
        }

        /// <summary>
        /// Grayscale first makes all three channels equal, then GDI+ thresholding sends each
        /// channel above blackWhiteThreshold to full and the rest to zero, so every pixel ends pure
        /// black or white; 0.5 splits at mid gray.
        /// </summary>
        private static System.Drawing.Imaging.ImageAttributes CreateThresholdAttributes(float blackWhiteThreshold)
        {
            System.Drawing.Imaging.ImageAttributes att = CreateGrayscaleImageAttributes();
            att.SetThreshold(blackWhiteThreshold);
            return att;
        }
        
        /// <summary>
        /// Automatic remaps contrast and brightness before building a full color matrix; Grayscale
        /// and BlackWhite ignore contrast, brightness, saturation and gamma; any other type yields
        /// grayscale attributes when isGrayscale is set and null otherwise, so callers must handle
        /// null. The caller owns any returned attributes.
        /// </summary>
        public static System.Drawing.Imaging.ImageAttributes CreateAttributes(GrapeCity.Spreadsheet.Drawing.PictureColorType colorType, float contrast, float brightness, float saturation = 1, float gamma = 1, float blackWhiteThreshold = 0.5f, bool isGrayscale = false)
        {
            System.Drawing.Imaging.ImageAttributes att = null;
            switch (colorType)
            {
                case GrapeCity.Spreadsheet.Drawing.PictureColorType.Automatic:
                    // Contrast and brightness arrive in 0..1 with 0.5 neutral. Contrast 0.5
                    // becomes 0, squared term 1, shift 0, and brightness 0.5 becomes 0, giving the
                    // identity. Contrast 1 becomes 4 with shift -1.5, so brightness 0.5 ends at
                    // -1.5; contrast 0 becomes 0 with shift 0.5.
                    contrast = contrast * 2 - 1;
                    contrast = (1 + contrast) * (1 + contrast);   // a bit steeper than linear transform
                    double shift = (1 - contrast) / 2;            // preserve image brightness
                    brightness = brightness * 2 - 1;              // center zero
                    brightness += (float)shift;                   // shift at steeper contrast
                    // Only an overshoot above 1 is remapped: CalcHelper.Smoothstep is evaluated
                    // between shift-1 and shift+1 and its result mapped by times 2 minus 1; values
                    // of 1 or less pass through unchanged.
                    if (brightness > 1)
                    {
                        brightness = (float)GrapeCity.CalcEngine.CalcHelper.Smoothstep(shift - 1, shift + 1, brightness) * 2 - 1; // smoothly push back
                    }
                    att = CreateColorMatrixAttributes(contrast, brightness, saturation, gamma, isGrayscale);
                    break;

                case GrapeCity.Spreadsheet.Drawing.PictureColorType.Grayscale:
                    att = CreateGrayscaleImageAttributes();
                    break;

                case GrapeCity.Spreadsheet.Drawing.PictureColorType.BlackWhite:
                    att = CreateThresholdAttributes(blackWhiteThreshold);
                    break;

                default:
                    if (isGrayscale)
                    {
                        att = CreateGrayscaleImageAttributes();
                    }
                    break;
            }
            return att;
        }

        /// <summary>
        /// Returns null for a null image; otherwise a new 32bpp ARGB bitmap with the same pixel
        /// size and resolution, drawn through the grayscale matrix. The source is not changed and
        /// the caller owns the new bitmap.
        /// </summary>
        internal static System.Drawing.Image CreateGrayscaleBitmap(System.Drawing.Image im)
        {
            if (im == null) return null;
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(im.Width, im.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            bmp.SetResolution(im.HorizontalResolution, im.VerticalResolution);
            var matrix = GdiPlusDrawingContext.CreateGrayscaleImageAttributes();
            using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bmp))
            {
                System.Drawing.GraphicsUnit units = System.Drawing.GraphicsUnit.Pixel;
                // The source rectangle comes from GetBounds in pixels and the destination is the
                // whole new bitmap, so pixels are copied one to one.
                var srcRect = im.GetBounds(ref units);
                var destRect = new System.Drawing.Rectangle(System.Drawing.Point.Empty, im.Size);
                gr.DrawImage(im, destRect, srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, units, matrix);

            }
            // The attributes are only needed during DrawImage and are released after the Graphics
            // is disposed.
            matrix.Dispose();
            return bmp;
        }

        internal static System.Drawing.Color ToGrayscaleColor(System.Drawing.Color color)
        {
            // Same luma weights as the matrix, but on 0..255 channels with halves rounded away
            // from zero; alpha is kept. Red (255, 0, 0) gives 76.245, so gray 76, and white stays
            // 255 because the weights sum to 1.
            var v = (int)Math.Round(0.299 * color.R + 0.587 * color.G + 0.114 * color.B, MidpointRounding.AwayFromZero);
            var value = System.Drawing.Color.FromArgb(color.A, v, v, v);
            return value;
        }
        
        /// <summary>
        /// Copies the image into a new bitmap of the same pixel size with alpha multiplied by
        /// opacity and color channels passed through; opacity 0.5 turns alpha 200 into 100. The
        /// image must be non-null, and the caller owns the result.
        /// </summary>
        private static System.Drawing.Bitmap CreateOpacityBitmap(System.Drawing.Image image, double opacity)
        {
            int width = image.Width;
            int height = image.Height;
            System.Drawing.Bitmap result = new System.Drawing.Bitmap(width, height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(result))
            {
                System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix(new float[][] {
                            new float[] {
                                    1F,
                                    0F,
                                    0F,
                                    0F,
                                    0F},
                            new float[] {
                                    0F,
                                    1F,
                                    0F,
                                    0F,
                                    0F},
                            new float[] {
                                    0F,
                                    0F,
                                    1F,
                                    0F,
                                    0F},
                            new float[] {
                                    0F,
                                    0F,
                                    0F,
                                    ((float)(opacity)),
                                    0F},
                            new float[] {
                                    0F,
                                    0F,
                                    0F,
                                    0F,
                                    1F}});
                System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
                attributes.SetColorMatrix(matrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, width, height), 0, 0, width, height, 
                    System.Drawing.GraphicsUnit.Pixel, attributes);
                attributes.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Null when the context was built without a SpreadWindowGraphics device context, as
        /// EmptyContext is.
        /// </summary>
        public System.Drawing.Graphics Graphics
        {
            get
            {
                return graphics;
            }
        }

        public GrapeCity.Spreadsheet.IWorkbook Workbook
        {
            get {
                return workbook;
            }
        }
        
        /// <summary>
        /// When set, RenderGeometryCached neither reads nor fills the shape's bitmap cache and
        /// draws at 60% alpha, and CreateGeometryBitmap ignores every effect.
        /// </summary>
        internal bool UseTransparentPass
        {
            get {
                return this.transparentPass;
            }
            set {
                this.transparentPass = value;
            }
        }

        /// <summary>
        /// Draws an ellipse with the specified brush and pen.
        /// </summary>
        /// <param name="brush"></param>
        /// <param name="pen"></param>
        /// <param name="center"></param>
        /// <param name="radiusX"></param>
        /// <param name="radiusY"></param>
        public void DrawEllipse(GrapeCity.Drawing.Brush brush, GrapeCity.Drawing.Pen pen, GrapeCity.Drawing.Point center, double radiusX, double radiusY)
        {
            // Center and radii become the bounding box: center (10, 20) with radii 5 and 3 gives x
            // 5, y 17, width 10, height 6.
            double x = center.X - radiusX;
            double y = center.Y - radiusY;
            double width = radiusX * 2;
            double height = radiusY * 2;
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(((float)(x)), ((float)(y)), ((float)(width)), ((float)(height)));
            // The fill is drawn before the outline so the pen stroke sits on top; either argument
            // may be null, a null result from CreateBrush or CreatePen skips that part, and each
            // GDI+ object made here is disposed right after use.
            if (brush != null)
            {
                System.Drawing.Brush b = this.CreateBrush(brush, rect, null);
                if (b != null)
                {
                    graphics.FillEllipse(b, rect);
                    b.Dispose();
                }
            }
            if (pen != null)
            {
                System.Drawing.Pen p = this.CreatePen(pen, rect, null, false, this.ShowColor);
                if (p != null)
                {
                    graphics.DrawEllipse(p, ((float)(x)), ((float)(y)), ((float)(width)), ((float)(height)));
                    p.Dispose();
                }
            }
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method take effect only in callers built
        /// with DEBUG defined; a padding of zero draws nothing.
        /// </summary>
        [Conditional("DEBUG")]
        private void DrawSoftShadow(System.Drawing.Drawing2D.GraphicsPath path, double blurRadiusRadialPadding, double blurAngle)
        {
            if (blurRadiusRadialPadding != 0.0)
            {
                var brush = new System.Drawing.Drawing2D.PathGradientBrush(path);
                brush.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
                // In a PathGradientBrush blend, position 0 is the path boundary and 1 the center
                // point, so the shadow is transparent at the edge and reaches semi-opaque gray a
                // tenth of the way inward.
                var blend = new System.Drawing.Drawing2D.ColorBlend(3);
                blend.Colors = new[] { System.Drawing.Color.Transparent, System.Drawing.Color.FromArgb(180, System.Drawing.Color.DimGray), System.Drawing.Color.FromArgb(180, System.Drawing.Color.DimGray) };
                blend.Positions = new[] { 0f, 0.1f, 1f };
                brush.InterpolationColors = blend;
                // The angle is in degrees; padding 4 at 90 degrees gives an offset of (0, 4),
                // moving the shadow straight down.
                blurAngle *= (Math.PI / 180.0);
                float bloff_x = (float)(blurRadiusRadialPadding * Math.Cos(blurAngle));
                float bloff_y = (float)(blurRadiusRadialPadding * Math.Sin(blurAngle));
                // The translation is undone right after the fill so later drawing keeps the
                // original transform.
                graphics.TranslateTransform(bloff_x, bloff_y);
                graphics.FillPath(brush, path);
                graphics.TranslateTransform(-bloff_x, -bloff_y);
                brush.Dispose();
            }
        }

        /// <summary>
        /// Draws the geometry drawing into the specified rectangle.
        /// </summary>
        /// <param name="geometryDrawing"></param>
        /// <param name="rect"></param>
        public void DrawGeometry(GrapeCity.Drawing.GeometryDrawing geometryDrawing, GrapeCity.Drawing.Rectangle rect)
        {
            this.RenderGeometry(geometryDrawing, rect, null);
        }

        private void RenderGeometry(GrapeCity.Drawing.GeometryDrawing geometry, GrapeCity.Drawing.Rectangle rect, System.Drawing.Brush brush)
        {
            RenderGeometryCached(geometry, rect, brush);
        }
        
        private void RenderGeometryCached(GrapeCity.Drawing.GeometryDrawing drawing, GrapeCity.Drawing.Rectangle rect, System.Drawing.Brush brush)
        {
            // flag is true for drawings that must not be bitmap-cached; those are rebuilt in local
            // coordinates on every call and never stored on the shape.
            bool flag = !drawing.BitmapCacheable;
            // The explicit cast means any drawing passed here must be a ShapeDrawing, or an
            // InvalidCastException is thrown.
            ShapeDrawing geo = ((ShapeDrawing)(drawing));
            System.Drawing.Bitmap bmp;
            GrapeCity.Drawing.Point offset;
            // Graphics.Transform returns a copy, so mat is a snapshot used to restore the
            // transform and is disposed on every path out.
            System.Drawing.Drawing2D.Matrix mat = graphics.Transform;
            GrapeCity.Drawing.Rectangle geometryBounds = geo.Bounds;
            // A cached bitmap is reused only for cacheable drawings outside the transparent pass.
            if (!flag && geo.CachedBitmap != null && !UseTransparentPass)
            {
                bmp = geo.CachedBitmap;
                offset = new GrapeCity.Drawing.Point(geo.CachedOffset.X, geo.CachedOffset.Y);
            }
            else
            {
                if (flag)
                {
                    // The origin moves to rect's corner while the shape bounds and rect shift by
                    // minus rect, so the bitmap is built around (0, 0); rect at (50, 30) with
                    // bounds at (60, 40) leaves bounds at (10, 10) and rect at (0, 0).
                    graphics.TranslateTransform(((float)(rect.X)), ((float)(rect.Y)));
                    GrapeCity.Drawing.Rectangle newGeoBounds = geometryBounds;
                    newGeoBounds.Offset(-rect.X, -rect.Y);
                    geo.Bounds = newGeoBounds;
                    rect.Location = new GrapeCity.Drawing.Point();
                }
                // isTransparentOnly is true only for non-cacheable drawings outside the
                // transparent pass; then CreateGeometryBitmap paints the result itself and returns
                // null, which ends this method through the early return below.
                bmp = this.CreateGeometryBitmap(drawing, out offset, brush, false, flag && !UseTransparentPass, 0.0);
                if (bmp == null)
                {
                    // Before leaving on a null bitmap, the moved transform and shifted bounds are
                    // put back.
                    if (flag)
                    {
                        graphics.Transform = mat;
                        geo.Bounds = geometryBounds;
                    }
                    mat.Dispose();
                    return;
                }
                // Only cacheable drawings outside the transparent pass store the bitmap, after
                // which the shape holds it and this method must not dispose it.
                if (!flag && !UseTransparentPass)
                {
                    geo.CachedBitmap = bmp;
                    geo.CachedOffset = offset;
                }
            }
            System.Drawing.Graphics gr = graphics;
            // The bitmap is placed at rect's position plus the offset reported by
            // CreateGeometryBitmap, which locates the bitmap's top-left corner relative to the
            // shape.
            gr.TranslateTransform(((float)((rect.X + offset.X))), ((float)((rect.Y + offset.Y))));
            System.Drawing.Drawing2D.InterpolationMode mode = gr.InterpolationMode;
            gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            if (UseTransparentPass)
            {
                // A default ColorMatrix is the identity; setting Matrix33 to 0.6 scales every
                // pixel's alpha to 60%, so 255 becomes 153.
                System.Drawing.Imaging.ColorMatrix mtx = new System.Drawing.Imaging.ColorMatrix();
                mtx.Matrix33 = 0.6f;
                System.Drawing.Imaging.ImageAttributes att = new System.Drawing.Imaging.ImageAttributes();
                att.SetColorMatrix(mtx, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                gr.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height, 
                    System.Drawing.GraphicsUnit.Pixel, att);
                gr.InterpolationMode = mode;
                // The transparent pass never reads or fills the cache, so its bitmap is owned here.
                bmp.Dispose();
            }
            else
            {
                gr.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height,
                             System.Drawing.GraphicsUnit.Pixel);
            }
            // Interpolation mode, transform and, for non-cacheable drawings, shape bounds are
            // restored so the next drawing on this Graphics starts from the same state.
            gr.InterpolationMode = mode;
            gr.Transform = mat;
            mat.Dispose();
            if (flag)
            {
                geo.Bounds = geometryBounds;
            }
        }

        private System.Drawing.Bitmap CreateGeometryBitmap(
              GrapeCity.Drawing.GeometryDrawing drawing
            , out GrapeCity.Drawing.Point offset
            , System.Drawing.Brush brush
            , bool contentOnly
            , bool isTransparentOnly
            , double radialPadding = 0.0
        )
        {
            ShapeDrawing shape = (ShapeDrawing)(drawing);
            System.Drawing.Bitmap childBitmap;
            System.Drawing.Bitmap result;

            // During the transparent pass the effect list is an empty array, so none of the effect
            // branches below run and hasEffects stays false.
            var effects = UseTransparentPass
                          ? GrapeCity.CalcEngine.EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance
                          : drawing.Effects;
            var hasEffects = false;
            GrapeCity.Drawing.Effects.FillOverlayEffect fillOverlay = null;
            GrapeCity.Drawing.Effects.InnerShadowEffect innerShadow = null;
            GrapeCity.Drawing.Effects.SoftEdgeEffect softEdge = null;
            GrapeCity.Drawing.Effects.OuterShadowEffect outerShadow = null;
            GrapeCity.Drawing.Effects.ReflectionEffect reflection = null;
            GrapeCity.Drawing.Effects.GlowEffect glow = null;
            // Each effect type keeps only its last match in the list, and invisible shadows are
            // skipped. With contentOnly set, reflection, outer shadow, fill overlay and blur are
            // skipped, while inner shadow, soft edge and glow are still collected.
            for (int index = 0; index < effects.Length; index++)
            {
                var effect = effects[index];
                if (effect is GrapeCity.Drawing.Effects.ReflectionEffect)
                {
                    if (contentOnly)
                    {
                        continue;
                    }

                    reflection = (GrapeCity.Drawing.Effects.ReflectionEffect)effect;
                    hasEffects = true;
                }
                else if (effect is GrapeCity.Drawing.Effects.OuterShadowEffect)
                {
                    var shadow = (GrapeCity.Drawing.Effects.OuterShadowEffect)effect;
                    if (contentOnly || !shadow.Visible)
                    {
                        continue;
                    }

                    if (effect is GrapeCity.Drawing.Effects.PresetShadowEffect)
                    {
                        // A preset shadow is passed to ApplyPresetShadow before it is kept as the
                        // outer shadow.
                        this.ApplyPresetShadow((GrapeCity.Drawing.Effects.PresetShadowEffect)effect);
                    }

                    outerShadow = shadow;
                    hasEffects = true;
                }
                else if (effect is GrapeCity.Drawing.Effects.InnerShadowEffect)
                {
                    var shadow = (GrapeCity.Drawing.Effects.InnerShadowEffect)effect;
                    if (shadow.Visible)
                    {
                        innerShadow = shadow;
                        hasEffects = true;
                    }
                }
                else if (effect is GrapeCity.Drawing.Effects.FillOverlayEffect)
                {
                    if (contentOnly)
                    {
                        continue;
                    }

                    fillOverlay = (GrapeCity.Drawing.Effects.FillOverlayEffect)effect;
                    hasEffects = true;
                }
                else if (effect is GrapeCity.Drawing.Effects.SoftEdgeEffect)
                {
                    softEdge = (GrapeCity.Drawing.Effects.SoftEdgeEffect)effect;
                    hasEffects = true;
                }
                else if (effect is GrapeCity.Drawing.Effects.BlurEffect)
                {
                    if (contentOnly)
                    {
                        continue;
                    }

                    // Blur only marks that effects exist; no blur object is kept for later steps.
                    hasEffects = true;
                }
                else if (effect is GrapeCity.Drawing.Effects.GlowEffect)
                {
                    glow = (GrapeCity.Drawing.Effects.GlowEffect)effect;
                    hasEffects = true;
                }
            }

            // Shape bounds include radialPadding; a text block's bounds are then made relative to
            // its own Bounds position.
            var shapeBounds = GetShapeBounds(shape, false, radialPadding, true, false);
            if (drawing.IsTextBlock)
            {
                GrapeCity.Drawing.Rectangle textBounds = drawing.Bounds;
                shapeBounds.Offset(-(float)textBounds.X, -(float)textBounds.Y);
            }

            var effectBounds = new GrapeCity.Drawing.Rectangle(((double)(shapeBounds.Left)), ((double)(shapeBounds.Top)), ((double)(shapeBounds.Right)), ((double)(shapeBounds.Bottom)));
            // A PaintEffectsOnly drawing yields only effects built from its children: child
            // content is merged with its glow, the outer shadow is made from that merge, a
            // reflection from the merge with the shadow, and the glow is laid over the result.
            // With no effects it returns null with a zero offset, so the caller draws nothing.
            if (drawing.PaintEffectsOnly)
            {
                if (hasEffects)
                {
                    childBitmap = this.RenderGeometryChildren(shape, ref effectBounds, out offset, brush, true, false);
                    System.Drawing.Bitmap glowBitmap = null;
                    GrapeCity.Drawing.Point glowOffset = offset;
                    if (glow != null)
                    {
                        glowBitmap = this.ApplyGlowEffect(shape, this.workbook, childBitmap, glow, ref glowOffset, true);
                    }

                    System.Drawing.Bitmap merged = (childBitmap == null)
                        ? glowBitmap
                        : this.MergeBitmaps(glowBitmap, glowOffset, childBitmap, offset, childBitmap.Width, childBitmap.Height, out offset, true);

                    System.Drawing.Bitmap shadowBitmap = null;
                    GrapeCity.Drawing.Point shadowOffset = offset;
                    if (outerShadow != null)
                    {
                        shadowBitmap = RenderOuterShadow(this.workbook, merged, outerShadow, effectBounds, ref shadowOffset, shape, true);
                    }

                    if (merged == null)
                    {
                        merged = shadowBitmap;
                        offset = shadowOffset;
                    }
                    else
                    {
                        merged = this.MergeBitmaps(shadowBitmap, shadowOffset, merged, offset, merged.Width, merged.Height, out offset, true);
                    }

                    System.Drawing.Bitmap reflectionBitmap = null;
                    GrapeCity.Drawing.Point reflectionOffset = offset;
                    if (reflection != null)
                    {
                        reflectionBitmap = RenderReflection(merged, reflection, effectBounds, ref reflectionOffset, true, shape);
                    }

                    result = (shadowBitmap == null)
                        ? reflectionBitmap
                        : this.MergeBitmaps(reflectionBitmap, reflectionOffset, shadowBitmap, shadowOffset, shadowBitmap.Width, shadowBitmap.Height, out offset, true);

                    if (shadowBitmap == null)
                    {
                        offset = reflectionOffset;
                    }

                    if (glowBitmap != null)
                    {
                        result = this.MergeBitmaps(result, offset, glowBitmap, glowOffset, glowBitmap.Width, glowBitmap.Height, out offset, true);
                    }

                    // Intermediates are disposed only when they differ from result, because result
                    // may be one of them.
                    if (merged != result && merged != null) merged.Dispose();
                    if (childBitmap != result && childBitmap != null) childBitmap.Dispose();
                    if (glowBitmap != result && glowBitmap != null) glowBitmap.Dispose();
                    if (shadowBitmap != result && shadowBitmap != null) shadowBitmap.Dispose();
                    if (reflectionBitmap != result && reflectionBitmap != null) reflectionBitmap.Dispose();
                    return result;
                }
                else
                {
                    offset = new GrapeCity.Drawing.Point();
                    return null;
                }

            }
            else if (fillOverlay != null || innerShadow != null)
            {
                // Fill overlay or inner shadow needs the shape in separate bitmaps: the first
                // call, passing drawing.IsTextBlock through, receives the inner shadow, and for
                // non-text-block drawings a second call held as textBitmap is merged over it
                // afterwards, so the shadow never lands on that second layer.
                result = RenderGeometryToBitmap(true, drawing.IsTextBlock, hasEffects, isTransparentOnly, shape, out offset, brush, radialPadding);
                System.Drawing.Bitmap previous;
                if (innerShadow != null && result != null)
                {
                    System.Drawing.Bitmap shadowed = this.ApplyInnerShadow(this.workbook, shape, innerShadow, result, ref offset);
                    if (shadowed != result)
                    {
                        previous = result;
                        result = shadowed;
                        previous.Dispose();
                    }

                }

                if (!drawing.IsTextBlock)
                {
                    GrapeCity.Drawing.Point textOffset = new GrapeCity.Drawing.Point();
                    System.Drawing.Bitmap textBitmap = RenderGeometryToBitmap(false, true, hasEffects, isTransparentOnly, shape, out textOffset, brush, radialPadding);
                    previous = result;
                    if (textBitmap != null)
                    {
                        result = this.MergeBitmaps(result, offset, textBitmap, textOffset, textBitmap.Width, textBitmap.Height, out offset, false);
                    }

                    if (previous != result && previous != null) previous.Dispose();
                    if (textBitmap != result && textBitmap != null) textBitmap.Dispose();
                }

            }
            else
            {
                // Without fill overlay or inner shadow, one RenderGeometryToBitmap call renders
                // the whole shape.
                result = RenderGeometryToBitmap(true, true, hasEffects, isTransparentOnly, shape, out offset, brush, radialPadding);
            }

            // Soft edge blurs the bitmap in place with its radius rounded to whole pixels, so 2.4
            // gives 2; radii below 0.5 are ignored.
            if (softEdge != null && softEdge.Radius >= 0.5)
            {
                this.ApplyBlurEffect(result, ((int)(Math.Round(softEdge.Radius))));
            }

            if (glow != null)
            {
                // Glow may return a new bitmap and move offset; the previous bitmap is disposed
                // only when it was replaced.
                System.Drawing.Bitmap glowed = this.ApplyGlowEffect(shape, this.workbook, result, glow, ref offset, false);
                if (glowed != result)
                {
                    System.Drawing.Bitmap previous = result;
                    result = glowed;
                    previous.Dispose();
                }

            }

            // An empty effect box falls back to the drawing's own bounds before children are
            // rendered.
            if (effectBounds.Width == 0.0 && effectBounds.Height == 0.0)
            {
                effectBounds = drawing.Bounds;
            }

            GrapeCity.Drawing.Rectangle childBounds = effectBounds;
            // Children render into their own bitmap and are merged over the shape, with
            // childBounds updated by RenderGeometryChildren; the outer shadow and reflection below
            // use childBounds so they cover the children too.
            childBitmap = this.RenderGeometryChildren(shape, ref childBounds, out GrapeCity.Drawing.Point childOffset, null, false, isTransparentOnly && !hasEffects);
            if (childBitmap != null)
            {
                System.Drawing.Bitmap previous = result;
                result = this.MergeBitmaps(result, offset, childBitmap, childOffset, childBitmap.Width, childBitmap.Height, out offset, true);
                previous?.Dispose();
                if (childBitmap != result)
                {
                    childBitmap.Dispose();
                }

            }

            // Outer shadow and reflection come last so they are built from shape and children
            // together; each replaces result and releases the previous bitmap only when it returns
            // a new one.
            if (outerShadow != null)
            {
                System.Drawing.Bitmap shadowed = RenderOuterShadow(this.workbook, result, outerShadow, childBounds, ref offset, shape, false);
                if (shadowed != result)
                {
                    System.Drawing.Bitmap previous = result;
                    result = shadowed;
                    previous.Dispose();
                }

            }

            if (reflection != null)
            {
                System.Drawing.Bitmap reflected = RenderReflection(result, reflection, childBounds, ref offset, false, shape);
                if (reflected != result)
                {
                    System.Drawing.Bitmap previous = result;
                    result = reflected;
                    previous.Dispose();
                }

            }

            // In direct-paint mode the finished bitmap is drawn at the drawing's bounds plus
            // offset on the already translated Graphics, then released and null is returned;
            // RenderGeometryCached restores the transform afterwards.
            if (isTransparentOnly && result != null)
            {
                this.graphics.TranslateTransform(((float)((drawing.Bounds.X + offset.X))), ((float)((drawing.Bounds.Y + offset.Y))));
                this.graphics.DrawImage(result, new System.Drawing.Rectangle(0, 0, result.Width, result.Height), 0, 0, 
                    result.Width, result.Height, System.Drawing.GraphicsUnit.Pixel);
                result.Dispose();
                result = null;
            }

            return result;
        }
    }

}
}
