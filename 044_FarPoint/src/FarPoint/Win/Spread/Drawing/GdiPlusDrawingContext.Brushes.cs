/*
 * Turns the spreadsheet's brushes and pens into GDI+ brushes and pens for drawing shapes and
 * fills. CreateShapeBrush works out bounds for a shape, adjusts them for rotation, and passes them
 * to CreateBrushWithOptions. That method dispatches on the brush kind: solid colours resolve
 * through the workbook theme and colour manager, patterns map to hatch styles, pictures become
 * texture brushes placed by offsets and scale, and gradients go to CreateGradientBrush. Gradients
 * get a ColorBlend whose stops are padded to 0 and 1, and become either a linear or a path brush.
 * When showColor is false, solid, hatch, gradient and picture fills are turned to grayscale before
 * the brush is built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace FarPoint.Win.Spread.Drawing
{
    public sealed partial class GdiPlusDrawingContext : IDrawingContext
    {
        #region Methods of Type PelvoNor excluding interfaces fi

        #region (public) CreateGeometryDrawing(drawingObject: DrawingObject) -> GeometryDrawing

        /// <summary>
        /// Wraps the object in a ShapeDrawing built with 96. Null and ControlShape both give a
        /// drawing with no shape, and any other object that is not a Shape also ends up with null
        /// through the as cast.
        /// </summary>
        public GeometryDrawing CreateGeometryDrawing(DrawingObject drawingObject)
        {
            if (drawingObject == null || drawingObject is ControlShape)
            {
                return new ShapeDrawing(null, 96);
            }
            return new ShapeDrawing(drawingObject as Shape, 96);
        }

        #endregion

        #region (private) ConvertTileFlipModeToWrapMode(tileFlip: TileFlipMode) -> WrapMode

        /// <summary>
        /// Maps a picture tile flip mode to a GDI+ wrap mode. None and any unlisted value both give
        /// plain Tile, so the picture repeats without mirroring. Gradients use
        /// ConvertTileFlipModeToWrapModeClamped instead, where None gives Clamp.
        /// </summary>
        private static WrapMode ConvertTileFlipModeToWrapMode(TileFlipMode tileFlip)
        {
            switch (tileFlip)
            {
                case TileFlipMode.None:
                    return WrapMode.Tile;
                case TileFlipMode.X:
                    return WrapMode.TileFlipX;
                case TileFlipMode.Y:
                    return WrapMode.TileFlipY;
                case TileFlipMode.ALL:
                    return WrapMode.TileFlipXY;
                default:
                    return WrapMode.Tile;
            }
        }

        #endregion

        #region (private) CreateGradientBrush(workbook: IWorkbook, gradientBrush: GradientBrush, rect: RectangleF, path: GraphicsPath, showColor: bool) -> Brush

        /// <summary>
        /// Builds either a LinearGradientBrush or a PathGradientBrush over rect. When the caller
        /// passes a path, it is used as the shape outline and is never disposed here; any path
        /// created inside is disposed before returning.
        /// </summary>
        private static System.Drawing.Brush CreateGradientBrush(IWorkbook workbook, GradientBrush gradientBrush, RectangleF rect, GraphicsPath path, bool showColor)
        {
            // An empty or inverted rect yields no brush, because a gradient cannot be laid out
            // over zero width or height.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return null;
            }

            // Without a caller path the fill outline is just rect. That path is then local, and it
            // is disposed at the end.
            var fillpath = path;
            if (fillpath == null)
            {
                fillpath = new GraphicsPath();
                fillpath.AddRectangle(rect);
            }

            // Example: a Rect shade with Angle 45 is linear, a Rect shade with a NaN angle becomes
            // a path gradient, and a Circle shade is never linear.
            bool islinear = !Double.IsNaN(gradientBrush.Angle) && gradientBrush.PathShadeType != PathShadeType.Circle; // analog with sjs.

            // The blend is built reversed for path brushes, because GDI+ path gradients put
            // position 0 at the outline and position 1 at the centre.
            var gdiColorBlend = CreateColorBlend(workbook, gradientBrush.GradientStops, islinear, showColor);

            PointF focusScales;
            float w;
            float h;
            ComputeFillCenter(gradientBrush.FillToRect, out focusScales, out w, out h);

            // The focus fractions are applied to rect. Example: rect (10, 20, 100, 50) with focus
            // (0.5, 0.5) gives a centre of (60, 45).
            var centPoint = new PointF(rect.X + rect.Width * focusScales.X, rect.Y + rect.Height * focusScales.Y);

            GraphicsPath brushPath = null;
            // A linear Rect shade leaves brushPath null so that it falls through to the
            // LinearGradientBrush below.
            if (gradientBrush.PathShadeType == PathShadeType.Rect)
            {
                if (!islinear)
                {
                    // With no caller path, fillpath is already rect's outline and is reused. With
                    // a caller path, a separate rectangle is built so that the gradient follows
                    // the bounding box and not the shape's own outline.
                    if (path == null)
                    {
                        brushPath = fillpath;
                    }
                    else
                    {
                        brushPath = new GraphicsPath();
                        brushPath.AddRectangle(rect);
                    }
                }
            }
            else if (gradientBrush.PathShadeType == PathShadeType.Circle)
            {
                RectangleF r;
                // The circle is based on rect shrunk by the TiteRect insets. Its radius is half
                // the diagonal, so the circle reaches the inset rectangle's corners. Example: a 60
                // by 80 inset rect has a diagonal of 100, giving a radius of 50 around its centre.
                ComputeShadeRectangle(gradientBrush.TiteRect, rect, out r);
                var c = new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
                var radius = ((float)Math.Sqrt(r.Width * r.Width + r.Height * r.Height)) / 2;

                brushPath = new GraphicsPath();
                brushPath.AddEllipse(c.X - radius, c.Y - radius, radius * 2, radius * 2);
            }
            else if (gradientBrush.PathShadeType == PathShadeType.Shape)
            {
                // The Shape shade makes the gradient follow the fill outline itself, which is the
                // caller's path when one was given.
                brushPath = fillpath;
            }

            // brushPath is still null for linear gradients and for any unlisted shade type.
            // InterpolationColors then supplies the colours across rect at Angle, and Scaled is
            // passed as the angle-scaling flag.
            if (brushPath == null)
            {
                return new LinearGradientBrush(rect, Color.Black, Color.Black, (float)(gradientBrush.Angle), gradientBrush.Scaled)
                {
                    InterpolationColors = gdiColorBlend,
                };
            }

            // FocusScales (w, h) sets how large the solid centre region is relative to the path.
            // With the default FillToRect, w and h are both 1. The clamped wrap mode keeps an
            // untiled gradient from repeating outside the path.
            var brush = new PathGradientBrush(brushPath)
            {
                CenterPoint = centPoint,
                InterpolationColors = gdiColorBlend,
                FocusScales = new PointF(w, h),
                WrapMode = ConvertTileFlipModeToWrapModeClamped(gradientBrush.TileFlipMode)
            };

            // The brush has already been built from brushPath, so a rectangle or circle path made
            // only for it is disposed here. brushPath is not disposed again when it is fillpath.
            if (brushPath != fillpath)
            {
                brushPath.Dispose();
            }

            // fillpath is disposed only when it was created locally, so the caller's path is left
            // alone.
            if (fillpath != path)
            {
                fillpath.Dispose();
            }

            return brush;
        }

        #endregion

        #region (private) CreateBrush(brush: Brush, rect: RectangleF, path: GraphicsPath) -> Brush
        /// <summary>
        /// Instance wrapper that supplies the context's workbook and ShowColor, and an empty back
        /// colour for theme resolution.
        /// </summary>
        private System.Drawing.Brush CreateBrush(GrapeCity.Drawing.Brush brush, RectangleF rect, GraphicsPath path = null)
        {
            return CreateBrushWithOptions(workbook, brush, rect, path, ShowColor, default(Color));
        }
        #endregion      

        #region (internal) CreateBrushWithOptions(workbook: IWorkbook, brush: Brush, rect: RectangleF, path: GraphicsPath, showColor: bool, backColor: Color) -> Brush
        /// <summary>
        /// Returns a new GDI+ brush for the given brush kind. It returns null for a null brush, a
        /// GroupBrush, any unlisted brush type, a gradient or picture with an empty rect, a fully
        /// transparent picture, and a picture with neither data nor link.
        /// </summary>
        internal static System.Drawing.Brush CreateBrushWithOptions(IWorkbook workbook, GrapeCity.Drawing.Brush brush, RectangleF rect, GraphicsPath path = null, bool showColor = true, Color backColor = new Color())
        {
            if (brush == null)
            {
                return null;
            }

            if (brush is SolidColorBrush)
            {
                var schemeColor = (brush as SolidColorBrush).Color;
                // The scheme colour is resolved against backColor by the theme, and then turned
                // into an ARGB and GDI colour by the workbook set's colour manager.
                var c = workbook.Theme.GetRenderColor(workbook, schemeColor, backColor.ToColorData());
                var color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, c).ToGdiColor(workbook);
                if (!showColor)
                {
                    color = ToGrayscaleColor(color);
                }
                return new SolidBrush(color);
            }

            if (brush is GradientBrush)
            {
                return CreateGradientBrush(workbook, brush as GradientBrush, rect, path, showColor);
            }

            if (brush is PatternBrush)
            {
                HatchStyle systemHatchStyle;

                var pattern = brush as PatternBrush;
                // Most presets map to the GDI+ hatch of the same name. DownwardDiagonal and
                // UpwardDiagonal use the dark diagonal hatches, the same as their Dark
                // counterparts. Any unlisted preset falls back to Horizontal.
                switch (pattern.Preset)
                {
                    case PatternType.Percent5:
                        systemHatchStyle = HatchStyle.Percent05;
                        break;
                    case PatternType.Percent10:
                        systemHatchStyle = HatchStyle.Percent10;
                        break;
                    case PatternType.Percent20:
                        systemHatchStyle = HatchStyle.Percent20;
                        break;
                    case PatternType.Percent25:
                        systemHatchStyle = HatchStyle.Percent25;
                        break;
                    case PatternType.Percent30:
                        systemHatchStyle = HatchStyle.Percent30;
                        break;
                    case PatternType.Percent40:
                        systemHatchStyle = HatchStyle.Percent40;
                        break;
                    case PatternType.Percent50:
                        systemHatchStyle = HatchStyle.Percent50;
                        break;
                    case PatternType.Percent60:
                        systemHatchStyle = HatchStyle.Percent60;
                        break;
                    case PatternType.Percent70:
                        systemHatchStyle = HatchStyle.Percent70;
                        break;
                    case PatternType.Percent75:
                        systemHatchStyle = HatchStyle.Percent75;
                        break;
                    case PatternType.Percent80:
                        systemHatchStyle = HatchStyle.Percent80;
                        break;
                    case PatternType.Percent90:
                        systemHatchStyle = HatchStyle.Percent90;
                        break;
                    case PatternType.Horizontal:
                        systemHatchStyle = HatchStyle.Horizontal;
                        break;
                    case PatternType.Vertical:
                        systemHatchStyle = HatchStyle.Vertical;
                        break;
                    case PatternType.LightHorizontal:
                        systemHatchStyle = HatchStyle.LightHorizontal;
                        break;
                    case PatternType.LightVertical:
                        systemHatchStyle = HatchStyle.LightVertical;
                        break;
                    case PatternType.DarkHorizontal:
                        systemHatchStyle = HatchStyle.DarkHorizontal;
                        break;
                    case PatternType.DarkVertical:
                        systemHatchStyle = HatchStyle.DarkVertical;
                        break;
                    case PatternType.NarrowHorizontal:
                        systemHatchStyle = HatchStyle.NarrowHorizontal;
                        break;
                    case PatternType.NarrowVertical:
                        systemHatchStyle = HatchStyle.NarrowVertical;
                        break;
                    case PatternType.Cross:
                        systemHatchStyle = HatchStyle.Cross;
                        break;
                    case PatternType.DownwardDiagonal:
                        systemHatchStyle = HatchStyle.DarkDownwardDiagonal;
                        break;
                    case PatternType.UpwardDiagonal:
                        systemHatchStyle = HatchStyle.DarkUpwardDiagonal;
                        break;
                    case PatternType.LightDownwardDiagonal:
                        systemHatchStyle = HatchStyle.LightDownwardDiagonal;
                        break;
                    case PatternType.LightUpwardDiagonal:
                        systemHatchStyle = HatchStyle.LightUpwardDiagonal;
                        break;
                    case PatternType.DarkDownwardDiagonal:
                        systemHatchStyle = HatchStyle.DarkDownwardDiagonal;
                        break;
                    case PatternType.DarkUpwardDiagonal:
                        systemHatchStyle = HatchStyle.DarkUpwardDiagonal;
                        break;
                    case PatternType.WideDownwardDiagonal:
                        systemHatchStyle = HatchStyle.WideDownwardDiagonal;
                        break;
                    case PatternType.WideUpwardDiagonal:
                        systemHatchStyle = HatchStyle.WideUpwardDiagonal;
                        break;
                    case PatternType.DashedHorizontal:
                        systemHatchStyle = HatchStyle.DashedHorizontal;
                        break;
                    case PatternType.DashedVertical:
                        systemHatchStyle = HatchStyle.DashedVertical;
                        break;
                    case PatternType.DashedDownwardDiagonal:
                        systemHatchStyle = HatchStyle.DashedDownwardDiagonal;
                        break;
                    case PatternType.DashedUpwardDiagonal:
                        systemHatchStyle = HatchStyle.DashedUpwardDiagonal;
                        break;
                    case PatternType.DiagonalCross:
                        systemHatchStyle = HatchStyle.DiagonalCross;
                        break;
                    case PatternType.SmallCheckerBoard:
                        systemHatchStyle = HatchStyle.SmallCheckerBoard;
                        break;
                    case PatternType.LargeCheckerBoard:
                        systemHatchStyle = HatchStyle.LargeCheckerBoard;
                        break;
                    case PatternType.SmallGrid:
                        systemHatchStyle = HatchStyle.SmallGrid;
                        break;
                    case PatternType.LargeGrid:
                        systemHatchStyle = HatchStyle.LargeGrid;
                        break;
                    case PatternType.DottedGrid:
                        systemHatchStyle = HatchStyle.DottedGrid;
                        break;
                    case PatternType.SmallConfetti:
                        systemHatchStyle = HatchStyle.SmallConfetti;
                        break;
                    case PatternType.LargeConfetti:
                        systemHatchStyle = HatchStyle.LargeConfetti;
                        break;
                    case PatternType.HorizontalBrick:
                        systemHatchStyle = HatchStyle.HorizontalBrick;
                        break;
                    case PatternType.DiagonalBrick:
                        systemHatchStyle = HatchStyle.DiagonalBrick;
                        break;
                    case PatternType.SolidDiamond:
                        systemHatchStyle = HatchStyle.SolidDiamond;
                        break;
                    case PatternType.OutlinedDiamond:
                        systemHatchStyle = HatchStyle.OutlinedDiamond;
                        break;
                    case PatternType.DottedDiamond:
                        systemHatchStyle = HatchStyle.DottedDiamond;
                        break;
                    case PatternType.Plaid:
                        systemHatchStyle = HatchStyle.Plaid;
                        break;
                    case PatternType.Sphere:
                        systemHatchStyle = HatchStyle.Sphere;
                        break;
                    case PatternType.Weave:
                        systemHatchStyle = HatchStyle.Weave;
                        break;
                    case PatternType.Divot:
                        systemHatchStyle = HatchStyle.Divot;
                        break;
                    case PatternType.Shingle:
                        systemHatchStyle = HatchStyle.Shingle;
                        break;
                    case PatternType.Wave:
                        systemHatchStyle = HatchStyle.Wave;
                        break;
                    case PatternType.Trellis:
                        systemHatchStyle = HatchStyle.Trellis;
                        break;
                    case PatternType.ZigZag:
                        systemHatchStyle = HatchStyle.ZigZag;
                        break;
                    default:
                        systemHatchStyle = HatchStyle.Horizontal;
                        break;
                }
                // Theme colours left at their default fall back to the system window text and
                // window colours, so an unset pattern still shows contrast.
                var forecolor = pattern.ForegroundThemeColor.IsDefault() ? SystemColors.WindowText : pattern.ForegroundThemeColor.ToGdiColor(workbook);
                var bgcolor = pattern.BackgroundThemeColor.IsDefault() ? SystemColors.Window : pattern.BackgroundThemeColor.ToGdiColor(workbook);
                if (!showColor)
                {
                    forecolor = ToGrayscaleColor(forecolor);
                    bgcolor = ToGrayscaleColor(bgcolor);
                }
                return new HatchBrush(systemHatchStyle, forecolor, bgcolor);
            }

            if (brush is ImageBrush)
            {
                var ib = brush as ImageBrush;

                // Example: a Transparency of 0.25 gives an alpha of 0.75 and an opacity bitmap,
                // while a Transparency of 1 gives an alpha of 0, which returns null before any
                // image is loaded.
                var alpha = 1.0 - brush.Transparency;

                if (rect.Width <= 0 || rect.Height <= 0 || alpha == 0)
                {
                    return null;
                }

                Image image;
                // Embedded data takes precedence over a file link. With neither, there is nothing
                // to draw.
                if (ib.Data != null)
                    image = Image.FromStream(ib.Data);
                else if (ib.Link != null)
                    image = Image.FromFile(ib.Link);
                else
                    return null;

                // The faded copy replaces the loaded image, which is disposed first.
                if (alpha != 1.0)
                {
                    var tmp = CreateOpacityBitmap(image, alpha);
                    image.Dispose();
                    image = tmp;
                }

                if (!showColor)
                {
                    image = CreateGrayscaleBitmap(image);
                }

                int picW, picH;

                picW = image.Width;
                picH = image.Height;


                // A metafile is drawn unscaled onto a 32bpp ARGB bitmap of the same pixel size and
                // resolution, so the texture and later scaling work from raster pixels. The
                // metafile is then disposed.
                if (image is Metafile)
                {
                    Bitmap image2 = new Bitmap((int)picW, (int)picH,
                        PixelFormat.Format32bppArgb);
                    image2.SetResolution(image.HorizontalResolution,
                        image.VerticalResolution);
                    using (Graphics gr = Graphics.FromImage(image2))
                    {
                        gr.DrawImageUnscaled(image, 0, 0);
                    }
                    image.Dispose();
                    image = image2;
                }


                // The image is disposed at the end, after the brush's transforms are set.
                var textureBrush = new TextureBrush(image);

                PointF rectOffset = PointF.Empty;
                SizeF size;
                // tile
                if (ib.TitlePictureAsTexture)
                {
                    // Tiled mode repeats the picture at its own scale from an anchor point set by
                    // Alignment.
                    textureBrush.WrapMode = ConvertTileFlipModeToWrapMode(ib.TileFlipMode);

                    // The scale is adjusted for the image's resolution. Example: a ScaleX of 1
                    // with a HorizontalResolution of 192 gives 1 * 96 / 192 = 0.5.
                    float scaleX = (float)(ib.ScaleX) * 96 / image.HorizontalResolution;
                    float scaleY = (float)ib.ScaleY * 96 / image.VerticalResolution;



                    // Left-anchored alignments add HorizontalOffset, right-anchored ones subtract
                    // RightOffset and the scaled width, and bottom-anchored ones subtract
                    // BottomOffset and the scaled height. Centred axes add half the leftover
                    // space. Example: in Center, a rect 200 wide with a 100-pixel picture at scale
                    // 1 gives an x of Left + 50 + HorizontalOffset. An unlisted alignment leaves
                    // the anchor at the origin.
                    switch (ib.Alignment)
                    {
                        case RectAlignment.TopLeft:
                            rectOffset = new PointF(rect.Left + (float)ib.HorizontalOffset, rect.Top + (float)ib.VerticalOffset);
                            break;
                        case RectAlignment.Top:
                            rectOffset = new PointF(rect.Left + (float)ib.HorizontalOffset + (rect.Width - picW * scaleX) / 2
                                , rect.Top + (float)ib.VerticalOffset);
                            break;
                        case RectAlignment.TopRight:
                            rectOffset = new PointF(rect.Right - (float)(ib.RightOffset) - picW * scaleX, rect.Top + (float)ib.VerticalOffset);
                            break;
                        case RectAlignment.Left:
                            rectOffset = new PointF(rect.Left + (float)ib.HorizontalOffset, rect.Top + (float)ib.VerticalOffset + (rect.Height - picH * scaleY) / 2);
                            break;
                        case RectAlignment.Center:
                            rectOffset = new PointF(rect.Left + (float)ib.HorizontalOffset + (rect.Width - picW * scaleX) / 2,
                                rect.Top + (float)ib.VerticalOffset + (rect.Height - picH * scaleY) / 2);
                            break;
                        case RectAlignment.Right:
                            rectOffset = new PointF(rect.Right - (float)(ib.RightOffset) - picW * scaleX, rect.Top + (float)ib.VerticalOffset + (rect.Height - picH * scaleY) / 2);
                            break;
                        case RectAlignment.BottomLeft:
                            rectOffset = new PointF(rect.Left + (float)(ib.HorizontalOffset), rect.Bottom - (float)(ib.BottomOffset) - picH * scaleY);
                            break;
                        case RectAlignment.Bottom:
                            rectOffset = new PointF(rect.Left + (float)ib.HorizontalOffset + (rect.Width - picW * scaleX) / 2,
                                rect.Bottom - (float)(ib.BottomOffset) + -picH * scaleY);
                            break;
                        case RectAlignment.BottomRight:
                            rectOffset = new PointF(rect.Right - (float)ib.RightOffset - picW * scaleX, rect.Bottom - (float)ib.BottomOffset - picH * scaleY);
                            break;
                    }
                    //  scale matrix offset.
                    size = new SizeF((scaleX),
                        (scaleY));
                }
                else
                {
                    // Stretch mode fits one copy of the picture into rect, after Aspect has
                    // resized rect. Example with a 200 by 100 rect and a 100 by 100 picture:
                    // FileInBounds makes the height 200, so the width fits and the height
                    // overflows. BoundsInFile makes the width 100, so the whole picture fits. List
                    // uses the picture's own size. Any other aspect stretches to rect unchanged.
                    switch (ib.Aspect)
                    {
                        case AspectRatio.FileInBounds:
                            float widthScale = rect.Width / picW;
                            float heightScale = rect.Height / picH;

                            if (widthScale > heightScale)
                            {
                                rect.Height = widthScale * picH;
                            }
                            else
                            {
                                rect.Width = heightScale * picW;
                            }

                            break;
                        case AspectRatio.BoundsInFile:
                            float widthScale2 = rect.Width / picW;
                            float heightScale2 = rect.Height / picH;

                            if (widthScale2 > heightScale2)
                            {
                                rect.Width = heightScale2 * picW;
                            }
                            else
                            {
                                rect.Height = widthScale2 * picH;
                            }
                            break;

                        case AspectRatio.List:
                            rect.Width = image.Width;
                            rect.Height = image.Height;
                            break;
                    }

                    // Clamp draws the picture once and leaves no repeats beyond its edges.
                    textureBrush.WrapMode = WrapMode.Clamp;

                    float iconWidth = rect.Width;
                    float iconHeight = rect.Height;
                    // Offsets here are fractions of the resized rect. Example: a LeftOffset of 0.1
                    // on a width of 200 moves the left edge in by 20.
                    float rectScaledLeft = rect.Left + (float)(iconWidth * ib.LeftOffset);
                    float rectScaledRight = rect.Right - (float)(iconWidth * ib.RightOffset);
                    float rectScaledTop = rect.Top + (float)(iconHeight * ib.TopOffset);
                    float rectScaledBottom = rect.Bottom - (float)(iconHeight * ib.BottomOffset);

                    // The picture is moved to the inset rectangle's top-left corner, and the size
                    // computed below scales its pixels to fill that rectangle. Example: a
                    // 100-pixel-wide picture in an inset 180 wide scales by 1.8.
                    rectOffset = new PointF(rectScaledLeft, rectScaledTop);

                    //  scale matrix offset.
                    size = new SizeF((rectScaledRight - rectScaledLeft) /
                        (picW), (rectScaledBottom - rectScaledTop) / (picH));
                }

                // The scale is added with the default prepend order, so pixels are scaled first
                // and then moved to rectOffset. Steps that would not change anything are skipped.
                if (!rectOffset.IsEmpty)
                {
                    textureBrush.TranslateTransform(rectOffset.X, rectOffset.Y);
                }

                if (size.Width != 1 || size.Height != 1)
                {
                    textureBrush.ScaleTransform(size.Width, size.Height);
                }

                // The brush and its transforms are complete, so the local image is released.
                image.Dispose();
                return textureBrush;
            }

            // GroupBrush has no GDI+ form here and draws nothing.
            if (brush is GroupBrush)
            {
                return null;
            }

            return null;
        }

        #endregion

        #region (private) (static) CreateShapeBrush(workbook: IWorkbook, brush: Brush, shape: ShapeDrawing, isShowBorder: bool = False, showColor: bool = True, backColor: Color) -> Brush

        /// <summary>
        /// Builds the fill brush for a shape. It returns null when the brush is null, hidden or
        /// Brush.Empty.
        /// </summary>
        private static System.Drawing.Brush CreateShapeBrush(IWorkbook workbook, GrapeCity.Drawing.Brush brush, ShapeDrawing shape, bool isShowBorder = false, bool showColor = true, Color backColor = new Color())
        {
            if (brush != null && brush.Visible && brush != GrapeCity.Drawing.Brush.Empty)
            {

                System.Drawing.RectangleF rect2;
                // Only gradients and pictures use bounds. Solid and hatch brushes ignore rect, so
                // an empty one is passed for them.
                if (brush is GradientBrush || brush is ImageBrush)
                {
                    rect2 = GetSelectionBounds(shape, isShowBorder);
                }
                else
                {
                    rect2 = new System.Drawing.RectangleF();
                }


                // Bound adjustments apply only to gradient fills when isShowBorder is false.
                if (!isShowBorder && brush is GradientBrush)
                {
                    if (brush.RotateWithShape)
                    {
                        var centerX = rect2.Width / 2 + rect2.X;
                        var centerY = rect2.Height / 2 + rect2.Y;
                        var center = new Point(centerX, centerY);
                        if (shape._flipX)
                        {
                            rect2.X = (float)(2 * center.X - rect2.Right);
                        }
                        if (shape._flipY)
                        {
                            rect2.Y = (float)(2 * center.Y - rect2.Bottom);
                        }
                    }
                    else
                    {
                        double l, r, t, b;
                        // Without RotateWithShape, rect2 is replaced by the min/max box of the
                        // bounds turned by the shape's rotation, which is converted from degrees
                        // to radians. The unturned gradient then spans the rotated shape.
                        GeometryHelper.MinMax(GeometryHelper.Rotate(new Rectangle(rect2.X, rect2.Y, rect2.Right, rect2.Bottom), shape._rotate * Math.PI / 180), out l, out r, out t, out b);
                        rect2 = new System.Drawing.RectangleF((float)l, (float)t, (float)(r - l), (float)(b - t));
                    }
                }


                // The shape's path goes along so that Rect and Shape gradient shades can use its
                // outline.
                var refBrush = CreateBrushWithOptions(workbook, brush, rect2, shape._path, showColor, backColor);
                // With RotateWithShape, the shape's matrix is appended after the brush's own
                // placement, so gradients and textures turn and flip with the shape. Solid and
                // hatch brushes are left as built.
                if (shape._matrix != null && brush.RotateWithShape)
                {
                    if (refBrush is LinearGradientBrush)
                    {
                        (refBrush as LinearGradientBrush).MultiplyTransform(shape._matrix, MatrixOrder.Append);
                    }
                    else if (refBrush is PathGradientBrush)
                    {
                        (refBrush as PathGradientBrush).MultiplyTransform(shape._matrix, MatrixOrder.Append);
                    }
                    else if (refBrush is TextureBrush)
                    {
                        (refBrush as TextureBrush).MultiplyTransform(shape._matrix, MatrixOrder.Append);
                    }
                }
                return refBrush;
            }

            return null;
        }

        #endregion

        #region (private) ComputeFillCenter(path: Rectangle, focusScales: PointF, w: Single&, h: Single&) -> void

        /// <summary>
        /// Turns FillToRect insets, scaled by 0.00001, into a focus size (w, h) and a centre
        /// fraction. Example: all zero gives w = h = 1 and a centre of 0.5. Left 20000 and Right
        /// 50000 give left 0.2 and right 0.5, so w = 0.3 and X = 0.2 / 0.7 ≈ 0.286. The Max call
        /// keeps w and h from going negative.
        /// </summary>
        private static void ComputeFillCenter(Rectangle path, out PointF focusScales, out float w, out float h)
        {
            focusScales = new PointF();
            var left = (float)(path.Left * 0.00001);
            var right = Math.Max((float)(1 - path.Right * 0.00001), left);
            var top = (float)(path.Top * 0.00001);
            var bottom = Math.Max((float)(1 - path.Bottom * 0.00001), top);
            w = right - left;
            h = bottom - top;
            // When both insets are zero, w is 1 and left / (1 - w) would be 0 / 0, so the centre
            // is set to the middle instead.
            if (path.Left == 0 && path.Right == 0)
            {
                focusScales.X = 0.5f;
            }
            else
            {
                focusScales.X = left / (1 - w);
            }
            if (path.Top == 0 && path.Bottom == 0)
            {
                focusScales.Y = 0.5f;
            }
            else
            {
                focusScales.Y = top / (1 - h);
            }
        }

        #endregion

        #region (private) ConvertTileFlipModeToWrapModeClamped(tileFlipMode: TileFlipMode) -> WrapMode

        /// <summary>
        /// Same mapping as ConvertTileFlipModeToWrapMode, except that None and unlisted values give
        /// Clamp, so a gradient does not repeat outside its path.
        /// </summary>
        private static WrapMode ConvertTileFlipModeToWrapModeClamped(TileFlipMode tileFlipMode)
        {
            switch (tileFlipMode)
            {
                case TileFlipMode.X:
                    return WrapMode.TileFlipX;
                case TileFlipMode.Y:
                    return WrapMode.TileFlipY;
                case TileFlipMode.ALL:
                    return WrapMode.TileFlipXY;
                default:
                    return WrapMode.Clamp;
            }
        }

        #endregion

        #region (private) ComputeShadeRectangle(rect: Rect, rect2: RectangleF, rect3: RectangleF&) -> void

        /// <summary>
        /// Insets rect2 by the rect's edges, each scaled by 0.00001 as a fraction of the width or
        /// height. Example: a 100-wide rect2 with a Left of 10000 moves the left edge in by 10. Min
        /// and Abs keep the result's size positive when the insets cross over.
        /// </summary>
        private static void ComputeShadeRectangle(Rect rect, RectangleF rect2, out RectangleF rect3)
        {
            rect3 = rect2;
            var left = rect2.Left + rect.Left * 0.00001f * rect2.Width;
            var right = rect2.Right - rect.Right * 0.00001f * rect2.Width;
            var top = rect2.Top + rect.Top * 0.00001f * rect2.Height;
            var bottom = rect2.Bottom - rect.Bottom * 0.00001f * rect2.Height;
            rect3 = new RectangleF(Math.Min(left, right), Math.Min(top, bottom), Math.Abs(right - left), Math.Abs(bottom - top));
        }

        #endregion


        #region (private) CreateColorBlend(workbook: IWorkbook, gradients: SchemeGradientStop[], islinear: bool, showColor: bool) -> ColorBlend

        /// <summary>
        /// Needs at least one stop, because the first sorted stop is read directly. After padding,
        /// the first position is 0 and the last is 1, as a GDI+ ColorBlend requires.
        /// </summary>
        private static ColorBlend CreateColorBlend(IWorkbook workbook, SchemeGradientStop[] gradients, bool islinear, bool showColor)
        {
            var cb = new ColorBlend();
            var tmpStops = new List<SchemeGradientStop>(gradients);
            tmpStops.Sort();

            // Example: stops at 0.2 and 0.8 gain a copy of the 0.2 colour at 0 and a copy of the
            // 0.8 colour at 1, giving four stops.
            if (tmpStops[0].Position > 0)
            {
                var s = tmpStops[0];
                s.Position = 0;
                tmpStops.Insert(0, s);
            }

            if (tmpStops[tmpStops.Count - 1].Position < 1)
            {
                var s = tmpStops[tmpStops.Count - 1];
                s.Position = 1;
                tmpStops.Add(s);
            }

            var positions = new float[tmpStops.Count];
            var colors = new Color[tmpStops.Count];

            // Positions are rounded to two decimals, so 0.333 becomes 0.33.
            if (islinear)
            {
                for (var i = 0; i < tmpStops.Count; i++)
                {
                    positions[i] = (float)Math.Round(tmpStops[i].Position, 2);
                    colors[i] = tmpStops[i].Color.ToGdiColor(workbook);
                    if (!showColor)
                    {
                        colors[i] = GdiPlusDrawingContext.ToGrayscaleColor(colors[i]);
                    }
                }
            }
            else
            {
                // The order is reversed for path brushes. Example: stops (0, A), (0.3, B), (1, C)
                // give positions [0, 0.7, 1] and colours [C, B, A], so C sits at the outline and A
                // at the centre.
                for (var i = 0; i < tmpStops.Count; i++)
                {
                    positions[positions.Length - 1 - i] = islinear ? (float)Math.Round(tmpStops[i].Position, 2) : 1 - (float)Math.Round(tmpStops[i].Position, 2);
                    colors[i] = tmpStops[colors.Length - 1 - i].Color.ToGdiColor(workbook);
                    if (!showColor)
                    {
                        colors[i] = GdiPlusDrawingContext.ToGrayscaleColor(colors[i]);
                    }
                }
            }

            cb.Positions = positions;

            cb.Colors = colors;

            return cb;
        }

        #endregion

        #region (private) CreatePen(pen: Pen, rect: RectangleF, shape: ShapeDrawing, isPen: bool, showColor: bool) -> +System.Drawing.Pen

        /// <summary>
        /// Instance wrapper that passes the context's workbook, a value of 1 and black to
        /// CreateGdiPen.
        /// </summary>
        private System.Drawing.Pen CreatePen(GrapeCity.Drawing.Pen pen, RectangleF rect, ShapeDrawing shape = null, bool isPen = false, bool showColor = true)
        {
            return CreateGdiPen(workbook, pen, rect, shape, isPen, 1, showColor, System.Drawing.Color.Black);
        }

        #endregion

        #endregion


    }
}
