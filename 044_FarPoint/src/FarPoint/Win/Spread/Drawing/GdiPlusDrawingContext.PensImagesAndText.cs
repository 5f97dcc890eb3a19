/*
 * Turns the spreadsheet drawing model into GDI+ calls for this drawing context. Model pens become
 * System.Drawing pens with dashes, joins, caps, arrowheads, alignment and compound lines. Images
 * and picture shapes are drawn with cropping, fill, stroke, grayscale, transparency, colour
 * adjustments, shape clipping and 3D rotation. Text goes through the windowsGraphics helper, icons
 * come from embedded resources, and Dispose releases windowsGraphics and then graphics. Methods
 * that change shared graphics state save it and put it back after drawing: the clip region, the
 * transform in DrawImage, the text rendering hint, and the helper's PreserveTransform flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Imaging;

using Bitmap = System.Drawing.Bitmap;
using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;
using DashStyle = GrapeCity.Drawing.DashStyle;
using Font = GrapeCity.Spreadsheet.Font;
using Image = System.Drawing.Image;
using LineCap = GrapeCity.Drawing.LineCap;
using LineJoin = GrapeCity.Drawing.LineJoin;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Pen = System.Drawing.Pen;
using PenAlignment = GrapeCity.Drawing.PenAlignment;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Size = GrapeCity.Drawing.Size;

namespace FarPoint.Win.Spread.Drawing
{
    public sealed partial class GdiPlusDrawingContext : IDrawingContext
    {
        /// <summary>
        /// Returns a new GDI+ pen that the caller must dispose, or null when there is nothing to
        /// stroke. The width is the model width times scale, with a floor of 1: a 0.3 width at
        /// scale 2 gives 1, and a 2 width at scale 1.5 gives 3. When isThreadSafe is true, the pen
        /// is built from Color.Empty with no brush. In that case only the width, caps and line ends
        /// are applied, and dash, join, alignment and compound settings are skipped.
        /// </summary>
        internal static Pen CreateGdiPen(IWorkbook book, GrapeCity.Drawing.Pen pen, RectangleF bounds, ShapeDrawing shape, bool isThreadSafe, double scale,
            bool getCopy, Color defaultBrush)
        {
            // A null pen, the NoPen instance and an invisible pen all mean no stroke, so null is
            // returned.
            if (pen == null || pen == GrapeCity.Drawing.Pen.NoPen || !pen.Visible)
                return null;
            double width = pen.Width;
            if (scale != 1)
                width = width * scale;
            width = (float) Math.Max(width, 1);

            Brush brush;
            Pen result;
            if (!isThreadSafe)
            {
                if (shape == null)
                {
                    // An outset stroke lies outside the shape, so the brush area grows by the
                    // unscaled pen width on every side. This lets a gradient or pattern brush
                    // cover the stroke too.
                    if (pen.Alignment == PenAlignment.Outset)
                    {
                        float f = (float) pen.Width;
                        bounds.Inflate(f, f);
                    }
                    brush = GdiPlusDrawingContext.CreateBrushWithOptions(book, pen.Brush, bounds, null, getCopy, defaultBrush);
                }
                else
                {
                    brush = GdiPlusDrawingContext.CreateShapeBrush(book, pen.Brush, shape, true, getCopy, defaultBrush);
                }
                // If no brush can be built the stroke cannot be painted, so this returns null, the
                // same as for an invisible pen.
                if (brush == null)
                    return null;
                result = new Pen(brush, (float) width);
                // Dot uses the Custom style with its own pattern. Dash, LongDash and the dash-dot
                // styles set only a DashPattern array. The Short styles use the GDI+ built-in dash
                // styles. Solid and unknown values leave the pen solid.
                switch (pen.DashStyle)
                {
                    case DashStyle.Solid:
                        break;
                    case DashStyle.Dot:
                        result.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                        result.DashPattern = CustomDashPattern;
                        break;
                    case DashStyle.Dash:
                        result.DashPattern = DashPattern;
                        break;
                    case DashStyle.LongDash:
                        result.DashPattern = DashPatternLong;
                        break;
                    case DashStyle.DashDot:
                        result.DashPattern = CompoundDashPattern;
                        break;
                    case DashStyle.LongDashDot:
                        result.DashPattern = DashDotDotPattern;
                        break;
                    case DashStyle.LongDashDotDot:
                        result.DashPattern = ComplexDashPattern;
                        break;
                    case DashStyle.ShortDash:
                        result.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        break;
                    case DashStyle.ShortDot:
                        result.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        break;
                    case DashStyle.ShortDashDot:
                        result.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                        break;
                    case DashStyle.ShortDashDotDot:
                        result.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                        break;
                    // Each DashStop becomes a dash/space pair, so stops (3,1) and (1,2) become
                    // [3,1,1,2]. GDI+ reads these values as multiples of the pen width. A null
                    // pattern leaves the pen solid.
                    case DashStyle.Custom:
                        if (pen.DashPattern != null)
                        {
                            DashStop[] dashPattern = pen.DashPattern;
                            int count = dashPattern.Length;
                            float[] fs = new float[count * 2];
                            for (int index = 0; index < count; index++)
                            {
                                fs[index * 2] = dashPattern[index].DashLength;
                                fs[index * 2 + 1] = dashPattern[index].SpaceLength;
                            }
                            result.DashPattern = fs;
                        }
                        break;
                    default:
                        break;
                }
                switch (pen.LineJoin)
                {
                    case LineJoin.Round:
                        result.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                        break;
                    case LineJoin.Bevel:
                        result.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                        break;
                    case LineJoin.Miter:
                        result.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                        // The miter limit is capped at the scaled pen width. For width 4 and
                        // MiterLimit 10 the limit is 4, for MiterLimit 2 it is 2, and with no
                        // MiterLimit set it is 4.
                        result.MiterLimit = pen.IsSet(GrapeCity.Drawing.Pen.Attributes.MiterLimit) ? (float) Math.Min(pen.MiterLimit, width) : (float) width;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                result = new Pen(Color.Empty, (float) width);
            }
            // capType is used only at the ends that carry no arrowhead; it stays Flat unless the
            // model cap is Square or Round. Square and Flat caps give flat dash ends, and Round
            // caps give rounded dash ends.
            System.Drawing.Drawing2D.LineCap capType = System.Drawing.Drawing2D.LineCap.Flat;
            switch (pen.LineCap)
            {
                case LineCap.Square:
                    capType = System.Drawing.Drawing2D.LineCap.Square;
                    result.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                    break;
                case LineCap.Flat:
                    result.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                    break;
                case LineCap.Round:
                    capType = System.Drawing.Drawing2D.LineCap.Round;
                    result.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                    break;
            }
            // The head maps to the GDI+ start cap and the tail to the end cap. ApplyLineEnd gets
            // the unscaled model width together with the scale factor.
            CustomLineEnd lineEnd = pen.LineEndHead;
            if (lineEnd.Type != ArrowheadStyle.None)
                ApplyLineEnd(result, pen.Width, ref lineEnd, true, scale);
            else
                result.StartCap = capType;

            lineEnd = pen.LineEndTail;
            if (lineEnd.Type != ArrowheadStyle.None)
                ApplyLineEnd(result, pen.Width, ref lineEnd, false, scale);
            else
                result.EndCap = capType;
            if (!isThreadSafe)
            {
                // The alignment mapping is crossed: the model's Outset becomes the GDI+ Inset and
                // the model's Inset becomes the GDI+ Outset. Center maps directly.
                switch (pen.Alignment)
                {
                    case PenAlignment.Center:
                        result.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                        break;
                    case PenAlignment.Outset:
                        result.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                        break;
                    case PenAlignment.Inset:
                        result.Alignment = System.Drawing.Drawing2D.PenAlignment.Outset;
                        break;
                    default:
                        break;
                }
                // Compound lines such as Double or ThickThin are set only for non-pattern brushes
                // whose GDI+ alignment is not Inset. Pens with the model's Outset alignment
                // therefore never get a compound array.
                if (!(pen.Brush is PatternBrush) && result.Alignment != System.Drawing.Drawing2D.PenAlignment.Inset)
                {
                    switch (pen.Style)
                    {
                        case LineStyle.Double:
                            result.CompoundArray = DoubleCompoundArray;
                            break;
                        case LineStyle.ThickThin:
                            result.CompoundArray = GradientPositionsHalf;
                            break;
                        case LineStyle.ThinThick:
                            result.CompoundArray = GradientPositionsQuarter;
                            break;
                        case LineStyle.Multiple:
                            result.CompoundArray = GradientPositionsSixth;
                            break;
                        default:
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets one end of the pen. With Medium width and Medium length, Triangle, Diamond and Oval
        /// use the GDI+ built-in anchor caps. All other cases build a custom cap whose size comes
        /// from the width and length enums, the cap scale and lineScale. Arrowhead types other than
        /// these four leave the pen end unchanged.
        /// </summary>
        private static void ApplyLineEnd(Pen pen, double width, ref CustomLineEnd lineEnd, bool isHead, double lineScale)
        {
            width = Math.Round(width, MidpointRounding.AwayFromZero);
            // A LineCapScale of 0 is treated as 1, so an unset scale does not shrink the arrowhead
            // to nothing.
            double lineCapScale = lineEnd.LineCapScale == 0 ? 1 : lineEnd.LineCapScale;
            double dw = GetArrowheadWidthScale(lineEnd.Width, lineEnd.Type, lineCapScale) * lineScale;
            double headLength = GetArrowheadLengthScale(lineEnd.Length, lineEnd.Type, lineCapScale) * lineScale;
            GraphicsPath path = null;

            CustomLineCap cap;
            switch (lineEnd.Type)
            {
                case ArrowheadStyle.Triangle:
                    if (lineEnd.Width == ArrowheadWidth.Medium && lineEnd.Length == ArrowheadLength.Medium)
                    {
                        if (isHead)
                            pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                        else
                            pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                        cap = null;
                    }
                    else
                        cap = new AdjustableArrowCap((float) dw, (float) headLength, true);
                    break;
                case ArrowheadStyle.Arrow:
                    cap = new AdjustableArrowCap((float) dw, (float) headLength, false);
                    break;
                case ArrowheadStyle.StealthArrow:
                    AdjustableArrowCap cap2;
                    cap = cap2 = new AdjustableArrowCap((float) dw, (float) headLength, true);
                    // The middle inset is a third of the cap width, which gives the stealth arrow
                    // its notched back.
                    cap2.MiddleInset = (float)(dw * 0.3333333333);
                    break;
                case ArrowheadStyle.Diamond:
                    if (lineEnd.Width == ArrowheadWidth.Medium && lineEnd.Length == ArrowheadLength.Medium)
                    {
                        if (isHead)
                            pen.StartCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
                        else
                            pen.EndCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
                        cap = null;
                    }
                    else
                    {
                        // The diamond is centred on the line end, reaching half the width and half
                        // the length each way. For dw 6 and headLength 4 the points are (-3,0),
                        // (0,-2), (3,0) and (0,2).
                        dw *= 0.5f;
                        headLength *= 0.5f;
                        path = new GraphicsPath();
                        path.AddPolygon(new PointF[]
                        {
                            new PointF((float) -dw, 0),
                            new PointF(0, (float) -headLength),
                            new PointF((float) dw, 0),
                            new PointF(0, (float) headLength)
                        });
                        cap = new CustomLineCap(path, null);
                    }
                    break;
                case ArrowheadStyle.Oval:
                    if (lineEnd.Width == ArrowheadWidth.Medium && lineEnd.Length == ArrowheadLength.Medium)
                    {
                        if (isHead)
                            pen.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                        else
                            pen.EndCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                        cap = null;
                    }
                    else
                    {
                        path = new GraphicsPath();
                        // The ellipse is centred on the line end, dw wide and headLength tall.
                        path.AddEllipse((float) (-dw * 0.5), (float)(-headLength * 0.5), (float) dw, (float) headLength);
                        cap = new CustomLineCap(path, null);
                    }
                    break;
                default:
                    cap = null;
                    break;
            }

            if (cap != null)
            {
                // Custom cap geometry is multiplied by the pen width, which already includes
                // lineScale, and dw and headLength include lineScale too. WidthScale of
                // 1/lineScale removes one of these factors. At lineScale 2 the cap grows by 2
                // rather than 4.
                cap.WidthScale = 1f / (float) lineScale;
                if (isHead)
                    pen.CustomStartCap = cap;
                else
                    pen.CustomEndCap = cap;
                path?.Dispose();
                cap.Dispose();
            }
        }

        /// <summary>
        /// rc keeps the target rectangle, which is used for the fill, the clip and the stroke. rect
        /// grows by the SourceRect fractions so the cropped parts fall outside the clip. For a
        /// target from 100 to 200 with left 0.1 and right 0.2, rect runs from 90 to 220, and the
        /// Rectangle constructor here takes left, top, right and bottom.
        /// </summary>
        public void DrawImage(ImageDrawing imageDrawing, Rectangle rect)
        {
            var graphics = this.graphics;
            Matrix oldMatrix = null;

            ImageDrawingWrapper img = (ImageDrawingWrapper) imageDrawing;
            Rectangle rc = rect;
            if (!imageDrawing.SourceRect.IsEmpty)
            {
                double left = (int) Math.Round(rect.Left - imageDrawing.SourceRect.Left * rect.Width, MidpointRounding.AwayFromZero);
                double right = (int) Math.Round(rect.Right + imageDrawing.SourceRect.Right * rect.Width, MidpointRounding.AwayFromZero);
                double top = (int) Math.Round(rect.Top - imageDrawing.SourceRect.Top * rect.Height, MidpointRounding.AwayFromZero);
                double bottom = (int) Math.Round(rect.Bottom + imageDrawing.SourceRect.Bottom * rect.Height, MidpointRounding.AwayFromZero);
                rect = new Rectangle(left, top, right, bottom);
            }
            Point center = new Point(rect.Width / 2, rect.Height / 2);

            // A rotating image multiplies its stored matrix onto the current transform. The old
            // transform is saved here and restored at the end.
            if (imageDrawing.RotateWithShape && img.graphicsState != null)
            {
                oldMatrix = graphics.Transform;
                graphics.MultiplyTransform(img.graphicsState);
            }

            Image image = img.image;
            if (!ShowColor)
                image = CreateGrayscaleBitmap(image);

            GrapeCity.Drawing.Brush fill = imageDrawing.Fill;
            // A fill is painted behind the image over the uncropped target. It is skipped when the
            // fill is null, invisible or Brush.Empty.
            if (fill != null && fill.Visible && fill != GrapeCity.Drawing.Brush.Empty)
            {
                var bounds = new RectangleF((float)rc.X, (float)rc.Y, (float)rc.Width, (float)rc.Height);
                var brush = CreateBrush(fill, bounds, null);
                if (brush != null)
                    graphics.FillRectangle(brush, bounds);
            }

            float x = (float) rect.X;
            float y = (float) rect.Y;
            float width = (float) rect.Width;
            float height = (float) rect.Height;
            // Clipping to the overlap of the target and the enlarged rect hides the cropped
            // margins. The previous clip is restored straight after the image is drawn.
            var bnds = GrapeCity.Drawing.Rectangle.Intersect(rc, new Rectangle(x, y, x + width, y + height));
            var oldClip = graphics.Clip;
            graphics.SetClip(new RectangleF((float) bnds.X, (float) bnds.Y, (float) bnds.Width, (float) bnds.Height), CombineMode.Intersect);
            graphics.DrawImage(image, x, y, width, height);
            graphics.Clip = oldClip;
            oldClip.Dispose();
            var pen = imageDrawing.Stroke;
            // The stroke is drawn around the original target with the clip already restored. Any
            // rotation from above is still in effect at this point.
            if (pen != null)
                this.DrawRectangle(null, pen, rc);

            if (oldMatrix != null)
                graphics.Transform = oldMatrix;
        }

        /// <summary>
        /// Draws a picture with its origin at (0,0), applying cropping, transparency, colour
        /// adjustments, and clipping to its shape or sibling shapes. It returns false when there is
        /// no image or the crop leaves nothing visible. Otherwise it returns whether clipping to
        /// the shape path was applied. Recursive calls pass a sibling path and drawClip set to
        /// false.
        /// </summary>
        private bool DrawPictureShape(Graphics graphics, ImageDrawingWrapper image, Rectangle rect, GraphicsPath path = null, bool drawClip = true)
        {
            var sourceImage = image.image;
            if (sourceImage == null)
                return false;
            rect.Location = new Point();
            var bounds = rect;
            int sourceWidth = sourceImage.Width;
            int sourceHeight = sourceImage.Height;
            bool hasSourceRect = !image.SourceRect.IsEmpty;

            if (hasSourceRect)
            {
                double sourceLeft = image.SourceRect.Left;
                double sourceRight = image.SourceRect.Right;
                double sourceTop = image.SourceRect.Top;
                double sourceBottom = image.SourceRect.Bottom;
                double sumH = (sourceLeft + sourceRight);
                double sumV = (sourceTop + sourceBottom);
                // If left plus right, or top plus bottom, reaches 1, the visible part has no size
                // and nothing is drawn.
                if (sumH >= 1 || sumV >= 1)
                    return false;

                // The stride is the full image size at which the visible part fills rect. For
                // width 100 with left 0.2 and right 0.3, the stride is 200 and the left edge is
                // -40. The image then spans -40 to 160, with 0 to 100 visible.
                double scaledWidthStride = rect.Width / (1 - sumH);
                double scaledHeightStride = rect.Height / (1 - sumV);
                // If one source pixel would cover more than 100 units, cropping is dropped on that
                // axis and the image fills rect. For example, a 2-pixel-wide source with a stride
                // of 300 gives 150 units per pixel.
                bool safeWidth = (scaledWidthStride / sourceWidth) <= 100;
                bool safeHeight = (scaledHeightStride / sourceHeight) <= 100;
                if (!safeWidth)
                {
                    scaledWidthStride = rect.Width;
                    sourceLeft = rect.Left;
                }
                else
                    sourceLeft = Math.Round(rect.Left - sourceLeft * scaledWidthStride, MidpointRounding.AwayFromZero);
                if (!safeHeight)
                {
                    scaledHeightStride = rect.Height;
                    sourceTop = rect.Top;
                }
                else
                    sourceTop = Math.Round(rect.Top - sourceTop * scaledHeightStride, MidpointRounding.AwayFromZero);
                rect = new Rectangle(sourceLeft, sourceTop, sourceLeft + scaledWidthStride, sourceTop + scaledHeightStride);
            }

            // The stored matrix is multiplied in only at the top level and only without 3D
            // rotation. With 3D rotation it is applied to the corner points further down instead.
            if (drawClip && image.RotateWithShape && image.graphicsState != null)
            {
                if (image.ThreeDRotation.IsEmpty())
                    graphics.MultiplyTransform(image.graphicsState);
            }

            Image realImage = sourceImage;
            if (!this.ShowColor)
                sourceImage = CreateGrayscaleBitmap(sourceImage);

            // transparency

            float alpha = 1f - (float) image.Transparency;
            // alpha is 1 minus Transparency, so a Transparency of 0.25 scales every pixel's alpha
            // by 0.75. Fully opaque and fully transparent images skip this step. Otherwise the
            // image is drawn again into a new bitmap of the same pixel size, and a grayscale copy
            // made above is disposed.
            if (alpha > 0 && alpha < 1)
            {
                ColorMatrix cm = new ColorMatrix();
                cm.Matrix33 = alpha;
                ImageAttributes attr = new ImageAttributes();
                attr.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                Bitmap newImage = new Bitmap(sourceWidth, sourceHeight);

                using (Graphics graphics2 = System.Drawing.Graphics.FromImage(newImage))
                {
                    graphics2.InterpolationMode = InterpolationMode.NearestNeighbor;
                    graphics2.PixelOffsetMode = PixelOffsetMode.Half;
                    DrawScaledImage(sourceImage, graphics2, new System.Drawing.Rectangle(0, 0, sourceWidth, sourceHeight), attr);
                }
                if (!Object.ReferenceEquals(sourceImage, realImage))
                    sourceImage.Dispose();
                sourceImage = newImage;
            }
            GrapeCity.Spreadsheet.Drawing.Shape im = image.shape;
            // Only Picture and LinkedPicture shapes are clipped to their path. A rounded rectangle
            // with a zero corner radius and no 3D rotation is not clipped.
            bool shouldClip;
            if (im != null)
                shouldClip = (im.AutoShapeType != AutoShapeType.RoundedRectangle || image.cornerRadius != 0 || !image.ThreeDRotation.IsEmpty())
                    && (im.Type == ShapeType.Picture || im.Type == ShapeType.LinkedPicture);
            else
                shouldClip = false;

            float x = (float) rect.X;
            float y = (float) rect.Y;
            float width = (float) rect.Width;
            float height = (float) rect.Height;
            // draw
            System.Drawing.Region oldClip = null;
            Rectangle drawBounds;
            // When clipping or cropping, the image is drawn once inside each sibling's path by the
            // recursive calls. It is then clipped to its own path, or to the passed path, for the
            // draw below. The recursive calls supply a path, so they never loop over the siblings
            // again.
            if (shouldClip || hasSourceRect)
            {
                drawBounds = hasSourceRect ? rect : bounds;
                oldClip = graphics.Clip;
                int siblingCount = image.SiblingCount;
                if (siblingCount > 0 && path == null) // set clip to sibling shapes
                {
                    for (int i = 0; i < siblingCount; i++)  // based on Geometry.sibling order
                    {
                        var group = (ShapeDrawing) image.GetSibling(i);
                        var siblingPath = image.ThreeDRotation.IsEmpty() ? (GraphicsPath) group.path.Clone() : GetShapePath(group, false, false, image.cornerRadius, image.ThreeDRotation, rect, rect, false);
                        DrawPictureShape(graphics, image, bounds, siblingPath, false);
                        siblingPath.Dispose();
                    }
                }
                if (path == null)
                {
                    var shapePath = image.ThreeDRotation.IsEmpty() ? (GraphicsPath) image.path.Clone() : GetShapePath(image, false, false, image.cornerRadius, image.ThreeDRotation, rect, rect, false);
                    path = shapePath;
                }
                graphics.SetClip(path, CombineMode.Intersect);
            }
            else if (!hasSourceRect)
            {
                // Without a clip shape or cropping, rect still equals bounds, so the clip and the
                // draw area are both the full bounds.
                oldClip = graphics.Clip;
                graphics.SetClip(new RectangleF((float) bounds.X, (float) bounds.Y, (float) bounds.Width, (float) bounds.Height), CombineMode.Intersect);
                drawBounds = GrapeCity.Drawing.Rectangle.Intersect(bounds, new Rectangle((float)x, (float)y, (float)x + width, (float)y + height));
            }
            else
                drawBounds = rect;

            // Adjust brightness and contrast.
            ImageAttributes imageAttr = null;
            if (im != null)
            {
                // Brightness, contrast, black/white
                var pictureFormat = ((IShapeBase) im).PictureFormat;
                // The shape's picture format sets the colour type, contrast, brightness and
                // black/white threshold for the draw. Without a shape, imageAttr stays null.
                imageAttr = CreateAttributes(pictureFormat.ColorType, (float)pictureFormat.Contrast, (float)pictureFormat.Brightness, 1, 1, (float)pictureFormat.BlackWhiteThreshold, false);
            }

            // The top-left, top-right and bottom-left corners define the target parallelogram.
            // They are moved by the stored matrix, then rotated about the centre of drawBounds.
            if (!image.ThreeDRotation.IsEmpty())
            {
                float centerX = (float) (drawBounds.X + drawBounds.Width / 2);
                float centerY = (float) (drawBounds.Y + drawBounds.Height / 2);

                PointF p1 = new PointF((float) drawBounds.X, (float) drawBounds.Y);
                PointF p2 = new PointF((float) drawBounds.Right, (float) drawBounds.Y);
                PointF p3 = new PointF((float) drawBounds.X, (float) drawBounds.Bottom);
                var pArr = new PointF[3] { p1, p2, p3 };
                if (image.graphicsState != null)
                    image.graphicsState.TransformPoints(pArr);
                var rotatedPoints = RotatePoints(pArr, image.ThreeDRotation, centerX, centerY);
                graphics.DrawImage(sourceImage, rotatedPoints, new RectangleF(0, 0, sourceImage.Width, sourceImage.Height), GraphicsUnit.Pixel, imageAttr);
            }
            else
            {
                // draw image
                DrawScaledImage(sourceImage, graphics, new System.Drawing.Rectangle((int) drawBounds.X, (int)drawBounds.Y, (int)drawBounds.Width, (int)drawBounds.Height), imageAttr);
            }


            // Any copy made for grayscale or transparency is disposed; the wrapper's own image is
            // kept.
            if (!Object.ReferenceEquals(sourceImage, realImage))
                sourceImage.Dispose();

            if (oldClip != null)
            {
                graphics.Clip = oldClip;
                oldClip.Dispose();
            }

            return shouldClip;
        }

        /// <summary>
        /// Draws the whole source image into rect. An image whose pixel size matches rect and whose
        /// DPI matches the graphics is drawn at its pixel size; for 50 px at 96 DPI on 96 DPI that
        /// is 50. Any other image is stretched to fill rect.
        /// </summary>
        private void DrawScaledImage(Image sourceImage, Graphics graphics, System.Drawing.Rectangle rect, ImageAttributes imageAttributes)
        {
            int sourceWidth = sourceImage.Width;
            int sourceHeight = sourceImage.Height;

            float graphicsDpiX = graphics.DpiX;
            float graphicsDpiY = graphics.DpiY;
            float imageDpiX = sourceImage.HorizontalResolution;
            float imageDpiY = sourceImage.VerticalResolution;

            bool resizeNeeded = imageDpiX != graphicsDpiX || imageDpiY != graphicsDpiY;

            if (rect.Width != sourceWidth || rect.Height != sourceHeight || resizeNeeded)
            {
                // When the DPI differs, an image that is not a Bitmap is first copied into a
                // Bitmap set to the graphics DPI.
                if (resizeNeeded && !(sourceImage is Bitmap))
                {
                    var bmp = new Bitmap(sourceImage);
                    bmp.SetResolution(graphicsDpiX, graphicsDpiY);
                    sourceImage = bmp;
                }

                graphics.DrawImage(sourceImage,
                                   rect,
                                   0, 0, sourceWidth, sourceHeight,
                                   GraphicsUnit.Pixel,
                                   imageAttributes);
            }
            else
            {
                int newW = (int) Math.Round(sourceWidth / imageDpiX * graphicsDpiX, MidpointRounding.AwayFromZero);
                int newH = (int) Math.Round(sourceHeight / imageDpiY * graphicsDpiY, MidpointRounding.AwayFromZero);
                graphics.DrawImage(sourceImage, new System.Drawing.Rectangle(rect.X, rect.Y, newW, newH), 0, 0, sourceImage.Width, sourceImage.Height, GraphicsUnit.Pixel, imageAttributes);
            }
        }

        /// <summary>
        /// Only BitmapWrapper bitmaps are drawn. A bitmap whose pixel size equals rect is drawn
        /// unscaled at the rounded position, and any other is stretched to rect.
        /// </summary>
        public void DrawImage(WriteableBitmap bitmap, Rectangle rect)
        {
            var bmp = bitmap as BitmapWrapper;
            if (bmp != null)
            {
                if (bitmap.PixelWidth == rect.Width && bitmap.PixelHeight == rect.Height)
                    graphics.DrawImageUnscaled(bmp.image, (int) Math.Round(rect.X, MidpointRounding.AwayFromZero), (int)Math.Round(rect.Y));
                else
                {
                    graphics.DrawImage(bmp.image, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                }
            }
        }

        /// <summary>
        /// Text with no runs is drawn as plain text with Font.Empty. A single run covering the
        /// whole text is drawn as plain text with that run's font. Any other text is formatted run
        /// by run through windowsGraphics.
        /// </summary>
        public void DrawText(RichText text, Rectangle rect, DrawingTextFormat drawingTextFormat = DrawingTextFormat.Default)
        {
            var count = text.RunCount;
            if (count == 0)
                DrawText(text.Text, Font.Empty, rect, drawingTextFormat);
            else
            {
                if (count == 1)
                {
                    text.GetRun(0, out var startIndex, out var length, out var font);
                    if (startIndex == 0 && length == text.Text.Length)
                    {
                        DrawText(text.Text, font, rect, drawingTextFormat);
                        return;
                    }
                }

                var formatResult = FormatResult.Create(text);
                Rect bounds = rect.ToRect();
                var paintingData = WindowsGraphics.TextPaintingData.Create(workbook, this);

                TextFormatFlags flags = 0;
                // Center and Right are tested as one masked value, so setting both matches neither
                // case and the text stays left-aligned. Middle and Bottom are handled the same
                // way.
                switch (drawingTextFormat & (DrawingTextFormat.Center | DrawingTextFormat.Right))
                {
                    case DrawingTextFormat.Center:
                        flags |= TextFormatFlags.HorizontalCenter;
                        break;
                    case DrawingTextFormat.Right:
                        flags |= TextFormatFlags.Right;
                        break;
                }

                switch (drawingTextFormat & (DrawingTextFormat.Middle | DrawingTextFormat.Bottom))
                {
                    case DrawingTextFormat.Middle:
                        flags |= TextFormatFlags.VerticalCenter;
                        break;
                    case DrawingTextFormat.Bottom:
                        flags |= TextFormatFlags.Bottom;
                        break;
                }

                var drawingContext = this.windowsGraphics;
                var oldPreserveTransform = drawingContext.PreserveTransform;
                // PreserveTransform is held true only for this call, and the caller's setting is
                // put back afterwards.
                drawingContext.PreserveTransform = true;
                drawingContext.DrawText(workbook, ref formatResult, ref bounds, ref paintingData, flags);
                drawingContext.PreserveTransform = oldPreserveTransform;
            }
        }

        /// <summary>
        /// A zero or negative width draws nothing. Center wins over Right and Middle wins over
        /// Bottom. For example, Center | Bottom | WordWrap gives HorizontalCenter, Bottom and
        /// WordBreak, on top of the two Preserve flags.
        /// </summary>
        public void DrawText(string value, Font font, Rectangle rect, DrawingTextFormat drawingTextFormat = DrawingTextFormat.Default)
        {
            if (rect.Width <= 0)
                return;
            TextFormatFlags flags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
            if (drawingTextFormat != DrawingTextFormat.Default)
            {
                if (((int) drawingTextFormat & (int) DrawingTextFormat.Center) != 0)
                    flags |= TextFormatFlags.HorizontalCenter;
                else if (((int) drawingTextFormat & (int) DrawingTextFormat.Right) != 0)
                    flags |= TextFormatFlags.Right;
                if (((int) drawingTextFormat & (int) DrawingTextFormat.Middle) != 0)
                    flags |= TextFormatFlags.VerticalCenter;
                else if (((int) drawingTextFormat & (int) DrawingTextFormat.Bottom) != 0)
                    flags |= TextFormatFlags.Bottom;
                if (((int) drawingTextFormat & (int) DrawingTextFormat.SingleLine) != 0)
                    flags |= TextFormatFlags.SingleLine;
                if (((int) drawingTextFormat & (int) DrawingTextFormat.EndEllipsis) != 0)
                    flags |= TextFormatFlags.EndEllipsis;
                if (((int) drawingTextFormat & (int) DrawingTextFormat.WordWrap) != 0)
                    flags |= TextFormatFlags.WordBreak;
            }
            // The text bounds are given as left, top, right and bottom, truncated to whole
            // numbers.
            var bounds = new Rect((int) rect.X, (int) rect.Y, (int)rect.Right, (int) rect.Bottom);
            var formatResult = FormatResult.Create(value, DisplayValueStyle.Normal, FormatColorEnum.NoColor);
            var paintingData = WindowsGraphics.TextPaintingData.Create(workbook, this, ref font);
            var oldPreserveTransform = windowsGraphics.PreserveTransform;
            windowsGraphics.PreserveTransform = true;
            // While printing, the text call is bracketed by StartGdiPrinting and StopGdiPrinting
            // on the helper.
            if (IsPrinting)
            {
                windowsGraphics.StartGdiPrinting();
                windowsGraphics.DrawText(workbook, ref formatResult, ref bounds, ref paintingData, flags);
                windowsGraphics.StopGdiPrinting();
            }
            else
            {
                windowsGraphics.DrawText(workbook, ref formatResult, ref bounds, ref paintingData, flags);
            }
            windowsGraphics.PreserveTransform = oldPreserveTransform;
        }


        /// <summary>
        /// The getter returns the clip bounds in the current transform's coordinates as left, top,
        /// right and bottom. The setter replaces the clip with the rectangle instead of combining
        /// it with the existing clip.
        /// </summary>
        public Rectangle Clip
        {
            get
            {
                var r = this.graphics.ClipBounds;
                return new Rectangle(r.X, r.Y, r.X + r.Width, r.Y + r.Height);
            }

            set
            {
                graphics.SetClip(new RectangleF((float)value.X, (float)value.Y, (float)value.Width, (float)value.Height));
            }
        }

        bool IDrawingContext.IgnoreApplyEffect
        {
            get { return ignoreApplyEffect; }
            set { ignoreApplyEffect = value; }
        }

        /// <summary>
        /// The icon is a square of rect's width when scale is true, or 16 otherwise, aligned inside
        /// rect. A disabled icon is drawn in grayscale at a rounded position. The bitmap is loaded
        /// fresh on each call and disposed afterwards.
        /// </summary>
        public void DrawIcon(BuiltInIcons builtInIcon, Rectangle rect, RectAlignment alignment, bool disabled, bool scale)
        {
            var sourceImage = LoadBuiltInIcon(builtInIcon);
            double size = scale ? rect.Width : 16;
            var iconRect = rect.GetAlignRectangle(size, size, alignment);
            if (disabled)
            {
                int length = (int) size;
                var attributes = CreateGrayscaleImageAttributes();
                int left = (int) Math.Round(iconRect.X, MidpointRounding.AwayFromZero);
                int top = (int) Math.Round(iconRect.Y, MidpointRounding.AwayFromZero);
                // The disabled path takes the whole icon as the source region and draws it at the
                // rounded position with grayscale attributes.
                this.graphics.DrawImage(sourceImage, new System.Drawing.Rectangle(left, top, length, length), 0, 0, sourceImage.Width, sourceImage.Height, GraphicsUnit.Pixel, attributes);
                attributes.Dispose();
            }
            else
                this.graphics.DrawImage(sourceImage, (float) iconRect.X, (float) iconRect.Y, (float)size, (float)size);
            sourceImage.Dispose();
        }

        /// <summary>
        /// ControlText uses the shared system brush, which is not disposed. Any other colour gets a
        /// new SolidBrush that is disposed afterwards. height is the font size, and the caller's
        /// text rendering hint is restored at the end.
        /// </summary>
        internal static void DrawCenteredText(Graphics graphics, System.Drawing.Rectangle bounds, Color color, string value, float height = 14)
        {
            TextRenderingHint oldScaleMode = graphics.TextRenderingHint;
            bool isControlText = color == SystemColors.ControlText;
            Brush brush = isControlText ? SystemBrushes.ControlText : new SolidBrush(color);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            var font = new System.Drawing.Font(UiFontResources.DefaultFontName, height);
            graphics.DrawString(value, font, brush, bounds, format);
            font.Dispose();
            format.Dispose();
            if (!isControlText)
                brush.Dispose();
            graphics.TextRenderingHint = oldScaleMode;
        }

        /// <summary>
        /// The resource name is the namespace prefix plus the icon's file name. The decoded image
        /// is returned as a Bitmap, and the caller owns and must dispose it.
        /// </summary>
        private Bitmap LoadBuiltInIcon(BuiltInIcons builtInIcon)
        {
            string prefix = "FarPoint.Win.Spread.SpreadResources.";
            switch (builtInIcon)
            {
                case BuiltInIcons.MultiSelect:
                    prefix += "MultiSelect.ico";
                    break;
                case BuiltInIcons.ClearFilter:
                    prefix += "ClearFilter.ico";
                    break;
            }
            var stream = typeof(RalraNo).Assembly.GetManifestResourceStream(prefix);
            var image = Image.FromStream(stream);

            return (Bitmap) image;
        }

        /// <summary>
        /// With modifiable set to true, the icon is copied into a new Bitmap and the loaded one is
        /// disposed; the wrapper then holds the copy.
        /// </summary>
        public WriteableBitmap GetIcon(BuiltInIcons builtInIcon, bool modifiable)
        {
            var bmp = LoadBuiltInIcon(builtInIcon);
            if (modifiable)
            {
                var newBmp = new Bitmap(bmp, bmp.Width, bmp.Height);
                bmp.Dispose();
                bmp = newBmp;
            }
            var image = new BitmapWrapper(bmp);

            return image;
        }

        /// <summary>
        /// Always 16 by 16, the same size DrawIcon uses when scale is false.
        /// </summary>
        public Size MeasureIcon(BuiltInIcons builtInIcon)
        {
            return new Size(16, 16);
        }

        /// <summary>
        /// graphics is released only when windowsGraphics is present. Both fields are set to null,
        /// so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (windowsGraphics != null)
            {
                windowsGraphics.Dispose();
                if (this.graphics != null)
                {
                    graphics.Dispose();
                    graphics = null;
                }
                windowsGraphics = null;
            }
        }

        /// <summary>
        /// Passes false and true to the three-argument overload.
        /// </summary>
        public Rectangle MeasureGeometryDrawing(GrapeCity.Drawing.GeometryDrawing geometryDrawing)
        {
            return MeasureGeometryDrawing(geometryDrawing, false, true);
        }
    }
}
