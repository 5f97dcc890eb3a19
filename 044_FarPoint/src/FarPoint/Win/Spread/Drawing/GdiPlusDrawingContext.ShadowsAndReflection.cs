/*
 * Builds outer-shadow and reflection images for a shape's rendered bitmap with GDI+, and
 * composites a group's child shapes into one bitmap. Each render method takes the shape bitmap and
 * its top-left position by reference. It returns a larger bitmap that holds the effect, plus the
 * shape itself unless the textDrawn flag is set, and moves the position by the amount the effect
 * reaches up or left. Shadow geometry goes from RenderOuterShadow through TransformShadowPoints
 * and ApplyShadowTransform into the matrix from CreateShadowMatrix. Reflections fade through
 * ApplyAlphaGradient, and children are rotated by RotateBitmap and joined by MergeBitmaps.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using FarPoint.Win.Spread.Drawing;
using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace FarPoint.Win.Spread.Drawing
{
    /// <summary>
    /// Defines a canvas where you can draw using GDI+
    /// </summary>
    public sealed partial class GdiPlusDrawingContext : IDrawingContext
    {
        #region Shadow Methods

        /// <summary>
        /// Returns a new bitmap with the blurred shadow drawn under the shape and offsets
        /// leftTopPoint back by the shadow's overhang. The input bitmap is not disposed here; only
        /// the intermediate shadow image (and, for the three focus presets, the first composite)
        /// is.
        /// </summary>
        private Bitmap RenderOuterShadow(Workbook workbook, Bitmap bitmap, OuterShadowEffect effect, Rectangle shapeRect, ref Point leftTopPoint, ShapeDrawing obj, bool textDrawn = false)
        {
            // A null bitmap comes back as null and leftTopPoint is left untouched.
            if (bitmap == null)
            {
                return bitmap;
            }
            // The direct cast means obj must be a GeometryDrawing, or an InvalidCastException is
            // thrown.
            Rotation r = ((GeometryDrawing)obj).ThreeDRotation;

            // the shape is seen from behind, no shadow is drawn
            bool flipH = r.Longitude >= 90 && r.Longitude <= 270;
            bool flipV = r.Latitude >= 90 && r.Latitude <= 270;
            // Exactly one axis turned into the back half shows the back face. Longitude 180 with
            // latitude 0 skips the shadow, while longitude 180 with latitude 180 faces front again
            // and still draws it.
            if (flipH ^ flipV)
            {
                return bitmap;
            }

            // The rounded radius drives the blur and, in the flat branch, how far the shadow quad
            // is grown on every side; a radius of 2.5 gives 3.
            int distToPx = (int)Math.Round((effect.Radius), MidpointRounding.AwayFromZero);
            Color color = effect.Color.ToGdiColor(workbook);
            if (!ShowColor)
            {
                color = ToGrayscaleColor(color);
            }
            // Blur intensity is half the radius, rounded away from zero, so a radius of 3 gives
            // 1.5, which becomes 2, with 3 iterations.
            int intensity = (int)Math.Round(distToPx * 0.5, MidpointRounding.AwayFromZero);
            int iterations = distToPx;
            Bitmap shadow = BitmapBlur.MakeShadow(bitmap, color, intensity, iterations, 1f);
            // If MakeShadow hands back the input instance, there is no separate shadow image and
            // the shape is returned unchanged.
            if (shadow == bitmap)
            {
                return bitmap;
            }

            int width = bitmap.Width;
            int height = bitmap.Height;

            float xLeft, xRight, yTop, yBottom;
            float xShadowLimit = 0, yShadowLimit = 0;
            PointF destLeftTop, destRightTop, destLeftBottom;
            PointF p, p1, p2, p3;
            int widthShadowBmp, heightShadowBmp;
            Bitmap newBitmap;
            // With a 3D rotation the shadow is placed from the rotated path's bounds; otherwise it
            // is built from the bitmap's own rectangle at leftTopPoint.
            if (!r.IsEmpty())
            {
                // rotation
                var flipYAxis = obj.FlipVertical;
                var flipXAxis = obj.FlipHorizontal;
                var rotationAngle = obj.RotationAngle; // in degree, clockwise.
                // Bounds of the shape path after flips, 2D rotation and the 3D rotation give the
                // area the shape bitmap covers.
                var transformedPath = GetShapePath(obj, flipYAxis, flipXAxis, rotationAngle, r, obj.Bounds, obj.Bounds, false);
                var rotatedPoints = transformedPath.PathPoints;
                GetPointsBounds(rotatedPoints, out xLeft, out xRight, out yTop, out yBottom);

                // skew
                PointF[] skewedPoints;
                // A shadow that rotates with the shape starts from the unrotated outline and gets
                // the full rotation; otherwise the already rotated points get only the revolution
                // part.
                if (effect.RotateWithShape)
                {
                    skewedPoints = TransformShadowPoints(obj.OutlinePath.PathPoints, r, obj.Bounds, shapeRect, effect, ZoomScale, rotationAngle, flipYAxis, flipXAxis);
                }
                else
                {
                    skewedPoints = TransformShadowPoints(rotatedPoints, new Rotation(0, 0, r.Revolution), obj.Bounds, shapeRect, effect, ZoomScale, r.Revolution, flipYAxis, flipXAxis);
                }
                float xSkewLeft, xSkewRight, ySkewTop, ySkewBottom;
                GetPointsBounds(skewedPoints, out xSkewLeft, out xSkewRight, out ySkewTop, out ySkewBottom);

                // bounds of shadow, new bitmap
                widthShadowBmp = width;
                // The bitmap grows by however far the skewed shadow sticks out past the shape on
                // each side. With shape x 10..110, width 100 and shadow x 0..130, the width
                // becomes 100 + 10 + 20 = 130.
                if (xLeft > xSkewLeft)
                {
                    widthShadowBmp += (int)(xLeft - xSkewLeft);
                }
                if (xRight < xSkewRight)
                {
                    widthShadowBmp += (int)(xSkewRight - xRight);
                }
                heightShadowBmp = height;
                if (yTop > ySkewTop)
                {
                    heightShadowBmp += (int)(yTop - ySkewTop);
                }
                if (yBottom < ySkewBottom)
                {
                    heightShadowBmp += (int)(ySkewBottom - yBottom);
                }

                // points with the new bitmap map as coordination system
                if (effect.RotateWithShape
                    || (effect.HorizontalSkew == 0 && effect.VerticalSkew == 0 && effect.HorizontalScalingFactor == 0 && effect.VerticalScalingFactor == 0))
                {
                    p = new PointF(xSkewLeft - xLeft, ySkewTop - yTop);
                    p1 = new PointF(p.X + width, p.Y);
                    p2 = new PointF(p.X, p.Y + height);
                    p3 = new PointF(p.X + width, p.Y + height);
                }
                else
                {
                    p = new PointF(xSkewLeft - xLeft, ySkewTop - yTop);
                    p1 = new PointF(xSkewRight - xLeft, p.Y);
                    p2 = new PointF(p.X, ySkewBottom - yTop);
                    p3 = new PointF(xSkewRight - xLeft, ySkewBottom - yTop);
                }
                // Overhang of the shadow to the left and top of the shape, never negative. It is
                // where the shape bitmap is drawn in the new bitmap and how far leftTopPoint moves
                // back.
                xShadowLimit = Math.Max(0, xLeft - xSkewLeft);
                yShadowLimit = Math.Max(0, yTop - ySkewTop);

                xLeft = Math.Min(xLeft, p.X);
                xRight = Math.Max(xRight, p1.X);
                yTop = Math.Min(yTop, p.Y);
                yBottom = Math.Max(yBottom, p3.Y);

                // Adding the overhang brings the shadow's leftmost and topmost edge to 0. With
                // xSkewLeft 0 and xLeft 10, p.X is -10, the overhang is 10 and the corner lands at
                // x 0.
                destLeftTop = new PointF(p.X + xShadowLimit, p.Y + yShadowLimit);
                destRightTop = new PointF(p1.X + xShadowLimit, p1.Y + yShadowLimit);
                destLeftBottom = new PointF(p2.X + xShadowLimit, p2.Y + yShadowLimit);
            }
            else
            {
                // no 3D rotation
                var leftTop = new PointF((float)leftTopPoint.X, (float)leftTopPoint.Y);
                var rightTop = new PointF(leftTop.X + width, leftTop.Y);
                var rightBottom = new PointF(leftTop.X + width, leftTop.Y + height);
                var leftBottom = new PointF(leftTop.X, leftTop.Y + height);
                // The bitmap rectangle is grown outward by the rounded radius on each side,
                // leaving room for the blur. With leftTop (5,5), size 100 and radius 3, the quad
                // runs from (2,2) to (108,108).
                var leftTopShadow = new PointF(leftTop.X - distToPx, leftTop.Y - distToPx);
                var rightTopShadow = new PointF(rightTop.X + distToPx, rightTop.Y - distToPx);
                var rightBottomShadow = new PointF(rightBottom.X + distToPx, rightBottom.Y + distToPx);
                var leftBottomShadow = new PointF(leftBottom.X - distToPx, leftBottom.Y + distToPx);
                var points = new[] { leftTopShadow, rightTopShadow, rightBottomShadow, leftBottomShadow };
                // Here the shadow is computed in the shape's unrotated, unflipped frame and then
                // turned back, so skew and offset follow the shape.
                if (effect.RotateWithShape && !obj.IsTextBlock)
                {
                    // The center is in shape-local coordinates, half of the bounds' size.
                    var center1 = new Point(obj.Bounds.Width / 2, obj.Bounds.Height / 2);
                    var center1PointF = new PointF((float)center1.X, (float)center1.Y);
                    var flipXAxis = obj.FlipHorizontal;
                    var flipYAxis = obj.FlipVertical;
                    var rotationAngle = obj.RotationAngle;
                    // The value stays in degrees, the unit the Matrix.Rotate calls below take.
                    var angleInRadian = (float)rotationAngle;

                    // Visual bounds with the rotation undone, mirrored about the center when the
                    // shape is flipped, so they line up with the unrotated frame.
                    shapeRect = GetVisualBounds(obj, -rotationAngle, false);
                    if (flipXAxis)
                        shapeRect.X = 2 * center1.X - shapeRect.Right;
                    if (flipYAxis)
                        shapeRect.Y = 2 * center1.Y - shapeRect.Bottom;
                    // Rotating forward, taking the axis-aligned box and rotating that back gives
                    // min/max values used below to align the shadow rectangle.
                    var rotated = GeometryHelper.Rotate(shapeRect, rotationAngle * Math.PI / 180);
                    double ominx, omaxx, ominy, omaxy;
                    GeometryHelper.MinMax(rotated, out ominx, out omaxx, out ominy, out omaxy);
                    var backRotatedRect = new Rectangle(ominx, ominy, omaxx, omaxy);
                    rotated = GeometryHelper.Rotate(backRotatedRect, -rotationAngle * Math.PI / 180);
                    GeometryHelper.MinMax(rotated, out ominx, out omaxx, out ominy, out omaxy);

                    // Moves the center to the origin, turns by minus the angle, mirrors, then
                    // moves back, which takes the quad into the unrotated frame.
                    var matrix0 = new Matrix(1f, 0, 0, 1f, -center1PointF.X, -center1PointF.Y);
                    matrix0.Rotate(-angleInRadian, MatrixOrder.Append);
                    matrix0.Scale(flipXAxis ? -1 : 1, flipYAxis ? -1 : 1, MatrixOrder.Append);
                    matrix0.Translate(center1PointF.X, center1PointF.Y, MatrixOrder.Append);
                    matrix0.TransformPoints(points);
                    matrix0.Dispose();

                    float minxShadow, maxxShadow, minyShadow, maxyShadow;
                    GetPointsBounds(points, out minxShadow, out maxxShadow, out minyShadow, out maxyShadow);
                    // Moves the rectangle so its corner matches the shadow quad's corner, so the
                    // alignment pivot in ApplyShadowTransform is taken from the quad's own
                    // position.
                    shapeRect.Offset(minxShadow - ominx, minyShadow - ominy);
                    ApplyShadowTransform(effect, shapeRect, points, ZoomScale, obj.ThreeDRotation);

                    // Mirrors first and then rotates by plus the angle, the reverse of matrix0,
                    // returning the transformed quad to the shape's frame.
                    var matrix1 = new Matrix(1f, 0, 0, 1f, -center1PointF.X, -center1PointF.Y);
                    matrix1.Scale(flipXAxis ? -1 : 1, flipYAxis ? -1 : 1, MatrixOrder.Append);
                    matrix1.Rotate(angleInRadian, MatrixOrder.Append);
                    matrix1.Translate(center1PointF.X, center1PointF.Y, MatrixOrder.Append);
                    matrix1.TransformPoints(points);
                    matrix1.Dispose();
                }
                else
                {
                    // Text blocks measure their bounds with their rotation undone; other shapes
                    // use angle 0.
                    double angle = (obj.IsTextBlock) ? -obj.RotationAngle : 0;
                    shapeRect = GetVisualBounds(obj, angle, false);
                    ApplyShadowTransform(effect, shapeRect, points, ZoomScale, obj.ThreeDRotation);
                }
                // The array order is top-left, top-right, bottom-right, bottom-left, so p2 is the
                // bottom-left corner and p3 the bottom-right, as in the 3D branch.
                p = points[0];
                p1 = points[1];
                p3 = points[2];
                p2 = points[3];
                // The new bitmap must hold both the shadow quad and the shape rectangle, so the
                // bounds cover all eight corners.
                GetPointsBounds(new[] { p, p1, p3, p2, leftTop, rightTop, rightBottom, leftBottom }, out xLeft, out xRight, out yTop, out yBottom);

                // Distance from the union's corner to the shape's corner, which is where the shape
                // is drawn and how far leftTopPoint moves back.
                xShadowLimit = leftTop.X - xLeft;
                yShadowLimit = leftTop.Y - yTop;

                destLeftTop = new PointF(p.X - xLeft, p.Y - yTop);
                destRightTop = new PointF(p1.X - xLeft, p1.Y - yTop);
                destLeftBottom = new PointF(p2.X - xLeft, p2.Y - yTop);
                // Sizes are rounded up so fractional bounds are not clipped.
                widthShadowBmp = (int)Math.Ceiling(xRight - xLeft);
                heightShadowBmp = (int)Math.Ceiling(yBottom - yTop);
            }

            newBitmap = new Bitmap(widthShadowBmp, heightShadowBmp);
            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                // GDI+ maps the image to the parallelogram given by top-left, top-right and
                // bottom-left; the fourth corner is implied.
                g.DrawImage(shadow, new PointF[] { destLeftTop, destRightTop, destLeftBottom });
                // When text is already drawn the result holds only the shadow.
                if (!textDrawn)
                {
                    g.DrawImage(bitmap, xShadowLimit, yShadowLimit, width, height);
                }
            }
            shadow.Dispose();

            PresetShadowEffect shadowPreset = effect as PresetShadowEffect;
            if (shadowPreset != null)
            {
                // These three presets add a lighter silhouette layer offset from the drop shadow.
                if (shadowPreset.PresetShadow == PresetShadow.ImageFrontFocus || shadowPreset.PresetShadow == PresetShadow.ImageSiluetteBackfocus || shadowPreset.PresetShadow == PresetShadow.ImageSiluetteFocus)
                {
                    // get a somewhat brighter color from the main color
                    Color colorMid = Color.FromArgb(color.A, Math.Min(color.R + 102, 255), Math.Min(color.G + 102, 255), Math.Min(color.B + 102, 255));

                    // create an image with that color according to the bitmap
                    Bitmap bitmapUpper = BitmapBlur.MakeShadow(bitmap, colorMid, 0, 0, 1f);

                    // set the displacement between the mid-layer and the drop shadow
                    PointF pup = p;
                    PointF pup1 = p1;
                    PointF pup2 = p3;
                    PointF pup3 = p2;

                    float upperLeft;
                    float upperTop;
                    // The offset is Distance along Direction in degrees: distance 10 at 90° gives
                    // about (0, 10), pointing down in GDI+ coordinates.
                    double overalllDistance = effect.Distance;
                    //According to the distance value, configure the shift.
                    double angleInRadsInner = effect.Direction * Math.PI / 180.0;
                    float xFactorInner = (float)(overalllDistance * Math.Cos(angleInRadsInner));
                    float yFactorInner = (float)(overalllDistance * Math.Sin(angleInRadsInner));

                    //According to the preset style, configure the left-top point of the mid-layer.
                    if (shadowPreset.PresetShadow == PresetShadow.ImageSiluetteBackfocus)
                    {
                        upperLeft = xFactorInner;
                        upperTop = yFactorInner;
                    }
                    else
                    {
                        upperLeft = -2 * xFactorInner;
                        upperTop = -2 * yFactorInner;
                    }
                    pup.X += upperLeft;
                    pup.Y += upperTop;
                    pup1.X += upperLeft;
                    pup1.Y += upperTop;
                    pup2.X += upperLeft;
                    pup2.Y += upperTop;
                    pup3.X += upperLeft;
                    pup3.Y += upperTop;

                    // update our bounds of bitmap and its coordinates
                    float xLeftDropShadow, xRightDropShadow, yTopDropShadow, yBottomDropShadow;
                    // The final bitmap must hold both the moved layer and the existing shadow
                    // composite.
                    GetPointsBounds(new[] { pup, pup1, pup2, pup3 }, out xLeftDropShadow, out xRightDropShadow, out yTopDropShadow, out yBottomDropShadow);
                    float left = Math.Min(xLeft, xLeftDropShadow);
                    float right = Math.Max(xRight, xRightDropShadow);
                    float top = Math.Min(yTop, yTopDropShadow);
                    float bottom = Math.Max(yBottom, yBottomDropShadow);

                    // create a new bitmap with the new coordinates
                    Bitmap newBitmap2 = new Bitmap((int)Math.Ceiling(right - left), (int)Math.Ceiling(bottom - top));

                    // redraw previous bitmaps on the new bitmap with a new coordinates
                    using (Graphics g = Graphics.FromImage(newBitmap2))
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.DrawImage(bitmapUpper, new PointF[] { new PointF(pup.X - left, pup.Y - top), new PointF(pup1.X - left, pup1.Y - top), new PointF(pup3.X - left, pup3.Y - top) });
                        // The earlier composite is drawn over the lighter layer at its offset
                        // inside the union.
                        g.DrawImage(newBitmap, (int)Math.Round(xLeft - left), (int)Math.Round(yTop - top), newBitmap.Width, newBitmap.Height);
                    }

                    // dispose used bitmaps
                    newBitmap.Dispose();
                    bitmapUpper.Dispose();

                    // For these presets leftTopPoint is shifted by the union's corner rather than
                    // by the shadow overhang.
                    leftTopPoint.Offset(left, top);
                    return newBitmap2;
                }
            }

            // The shape stays where it was on the page while the returned bitmap extends up and
            // left by the shadow's overhang.
            leftTopPoint.Offset(-xShadowLimit, -yShadowLimit);
            return newBitmap;
        }

        /// <summary>
        /// Returns a new array of shadow corners; the revolution is kept out of the 3D step and
        /// applied afterward in 2D.
        /// </summary>
        internal static PointF[] TransformShadowPoints(PointF[] pts, Rotation r, Rectangle shapeRect, Rectangle shadowRect, OuterShadowEffect effect, double zoom, double shapeRotation, bool flipYAxis, bool flipXAxis)
        {
            // When rotating with the shape, the shape's own 2D angle is removed from the
            // revolution. Revolution 30 with shape rotation 30 gives 0, so no extra turn is made.
            double rotationAngle = effect.RotateWithShape ? r.Revolution - shapeRotation : r.Revolution;

            //workaround
            r = new Rotation(r.Latitude, r.Longitude, 0.0);

            float cx = (float)(shapeRect.Width / 2);
            float cy = (float)(shapeRect.Height / 2);
            var output = RotatePoints(pts, r, cx, cy);
            // The same lat/long rotation is passed so the shadow offset is also turned into 3D
            // space.
            ApplyShadowTransform(effect, shadowRect, output, zoom, r);

            // process the remaining revolution around the shadow's center
            if (rotationAngle != 0)
            {
                cx = (float)(shadowRect.X + shadowRect.Width / 2);
                cy = (float)(shadowRect.Y + shadowRect.Height / 2);
                var matrix1 = new Matrix(1f, 0, 0, 1f, -cx, -cy);
                matrix1.Rotate(-(float)rotationAngle, MatrixOrder.Append);
                matrix1.Translate(cx, cy, MatrixOrder.Append);
                matrix1.TransformPoints(output);
                matrix1.Dispose();
            }

            // process shadow's rotation attribute, if shape does not rotate with skewed shadow.
            if (!effect.RotateWithShape && (shapeRotation % 360 != 0))
            {
                float minx, maxx, miny, maxy;
                GetPointsBounds(output, out minx, out maxx, out miny, out maxy);
                cx = (minx + maxx) / 2;
                cy = (miny + maxy) / 2;
                var matrix1 = new Matrix(1f, 0, 0, 1f, -cx, -cy);
                matrix1.Rotate((float)shapeRotation, MatrixOrder.Append);
                matrix1.Translate(cx, cy, MatrixOrder.Append);
                matrix1.TransformPoints(output);
                matrix1.Dispose();
            }
            else if (effect.RotateWithShape)
            {
                // cx and cy here are the shadow rectangle's center if the revolution step ran,
                // else half the shape's size; the mirror is taken about that point.
                var matrix = new Matrix();
                matrix.Translate(-cx, -cy, MatrixOrder.Append);
                matrix.Scale(flipXAxis ? -1 : 1, flipYAxis ? -1 : 1, MatrixOrder.Append);
                matrix.Translate(cx, cy, MatrixOrder.Append);
                matrix.TransformPoints(output);
                matrix.Dispose();
            }

            return output;
        }

        /// <summary>
        /// Skews, scales and offsets pts in place. The alignment picks the pivot: BottomLeft uses
        /// (Left, Bottom), and the center is used on any axis it does not name.
        /// </summary>
        internal static void ApplyShadowTransform(OuterShadowEffect effect, Rectangle shapeRect, PointF[] pts, double zoom, Rotation r)
        {
            // axis for skew
            float xAxis, yAxis;
            if (effect.Alignment == RectAlignment.Left || effect.Alignment == RectAlignment.TopLeft || effect.Alignment == RectAlignment.BottomLeft)
            {
                xAxis = (float)shapeRect.Left;
            }
            else if (effect.Alignment == RectAlignment.Right || effect.Alignment == RectAlignment.TopRight || effect.Alignment == RectAlignment.BottomRight)
            {
                xAxis = (float)shapeRect.Right;
            }
            else
            {
                xAxis = (float)(shapeRect.X + shapeRect.Width / 2);
            }
            if (effect.Alignment == RectAlignment.Top || effect.Alignment == RectAlignment.TopLeft || effect.Alignment == RectAlignment.TopRight)
            {
                yAxis = (float)shapeRect.Top;
            }
            else if (effect.Alignment == RectAlignment.Bottom || effect.Alignment == RectAlignment.BottomLeft || effect.Alignment == RectAlignment.BottomRight)
            {
                yAxis = (float)shapeRect.Bottom;
            }
            else
            {
                yAxis = (float)(shapeRect.Y + shapeRect.Height / 2);
            }

            //factors
            float hSkew = (float)effect.HorizontalSkew;
            float vSkew = (float)effect.VerticalSkew;
            float hScaling = (float)effect.HorizontalScalingFactor;
            float vScaling = (float)effect.VerticalScalingFactor;
            //Distance in the units according to the shape scaling factor.
            double overalllDistance = effect.Distance * zoom;
            double angleInRads = effect.Direction * Math.PI / 180.0;
            float xFactor = (float)(overalllDistance * Math.Cos(angleInRads));
            float yFactor = (float)(overalllDistance * Math.Sin(angleInRads));

            //Distance In 3D shape.
            PointF[] xFactory = new PointF[] { new PointF(xFactor, yFactor) };
            // Turning the offset vector about the origin with the 3D rotation makes the shadow
            // direction follow the rotated shape.
            RotatePoints(xFactory, r, 0, 0);

            xFactor = xFactory[0].X;
            yFactor = xFactory[0].Y;

            var matrix = CreateShadowMatrix(xAxis, yAxis, hSkew, vSkew, hScaling, vScaling, xFactor, yFactor);
            matrix.TransformPoints(pts);
            matrix.Dispose();
        }

        /// <summary>
        /// Builds pivot-to-origin, shear, scale, back to the pivot, then the offset; the caller
        /// disposes the returned matrix.
        /// </summary>
        private static Matrix CreateShadowMatrix(float xAxis, float yAxis, float hSkew, float vSkew, float hScaling, float vScaling, float xFactor, float yFactor)
        {
            var matrix = new Matrix(1f, 0, 0, 1f, -xAxis, -yAxis);
            // In GDI+ form x' = x + y·tan(hSkew) and y' = x·tan(vSkew) + y, so a 45° horizontal
            // skew moves a point 10 below the pivot 10 to the right.
            var shearMatrix = new Matrix(1f, (float)Math.Tan(vSkew * Math.PI / 180), (float)Math.Tan(hSkew * Math.PI / 180), 1f, 0f, 0f);
            matrix.Multiply(shearMatrix, MatrixOrder.Append);
            shearMatrix.Dispose();
            // The scaling factors are used directly as multipliers, so 1 keeps size and 0
            // collapses that axis onto the pivot.
            matrix.Scale(hScaling, vScaling, MatrixOrder.Append);
            matrix.Translate(xAxis, yAxis, MatrixOrder.Append);
            matrix.Translate(xFactor, yFactor, MatrixOrder.Append);
            return matrix;
        }

        /// <summary>
        /// Returns the faded, flipped reflection, merged with the shape unless textDrawn, and sets
        /// leftTopPoint to the returned bitmap's corner.
        /// </summary>
        private Bitmap RenderReflection(Bitmap bitmap, ReflectionEffect reflection, Rectangle innerBounds, ref Point leftTopPoint, bool textDrawn, ShapeDrawing tb)
        {
            if (bitmap == null)
            {
                return bitmap;
            }
            double distance = reflection.Distance;
            int blurRad = (int)Math.Round((reflection.Radius), MidpointRounding.AwayFromZero);
            double startAlpha = reflection.StartAlpha;
            double startAlphaPosition = reflection.StartAlphaPosition;
            double endAlpha = reflection.EndAlpha;
            double endAlphaPosition = reflection.EndAlphaPosition;
            Bitmap reflectionBitmap;
            int height = bitmap.Height;
            int width = bitmap.Width;

            // upper left point of the reflection
            double y = innerBounds.Bottom - (bitmap.Height + leftTopPoint.Y - innerBounds.Bottom) + distance;
            // Moving up and left by the blur radius leaves room for the blur's spread.
            Point reflectionLeftTopPoint = new Point(leftTopPoint.X - blurRad, y - blurRad);

            // flip the effect with respect to the center or middle of the object.
            // text blocks are a special case
            bool linesReflected = false;
            if (tb.IsTextBlock)
            {
                reflectionBitmap = new Bitmap(width, height);

                // only consider the element's text displaying as multiple lines
                int lineHeight = tb.LineHeight;
                double elementHeight = tb.Bounds.Height;
                // The number of lines is the element height over the line pitch, rounded: height
                // 45 with line height 15 gives 3.
                int lineCount = (int)Math.Round(elementHeight / lineHeight, MidpointRounding.AwayFromZero);
                if (lineCount > 1)
                {
                    // create reflection bitmap line-by-line
                    RectangleF measurePath = tb.OutlinePath.GetBounds();
                    // Each strip is the ascent plus descent, less half the outline path's top
                    // offset.
                    float singleLineHeight = (float)(tb.LineAscent + tb.LineDescent) - measurePath.Y / 2;
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(reflectionBitmap))
                    {
                        float lineTop = 0;
                        for (int i = 0; i < lineCount; i++)
                        {
                            RectangleF rect = new RectangleF(0, lineTop, width, singleLineHeight);
                            Bitmap temp = new Bitmap(width, (int)rect.Height);
                            using (Graphics g2 = Graphics.FromImage(temp))
                            {
                                g2.DrawImage(bitmap, 0, 0, rect, GraphicsUnit.Pixel);
                            }
                            temp.RotateFlip(RotateFlipType.RotateNoneFlipY);
                            // Fading and blurring each strip separately makes every line's
                            // reflection fade from its own top.
                            ApplyAlphaGradient(temp, startAlpha, startAlphaPosition, endAlpha, endAlphaPosition);
                            if (blurRad != 0)
                            {
                                Bitmap blured = BitmapBlur.MakeShadow(temp, Color.Empty, blurRad, blurRad, 1f);
                                temp.Dispose();
                                temp = blured;
                            }
                            g.DrawImage(temp, 0, lineTop);
                            temp.Dispose();
                            // Strips advance by the full line height, not the strip height.
                            lineTop += tb.LineHeight;
                        }
                    }
                    // Multi-line text places the reflection one strip height below the text's top
                    // plus the gap, replacing the mirrored position above.
                    reflectionLeftTopPoint.Y = singleLineHeight + leftTopPoint.Y + distance;
                    linesReflected = true;
                }
                else
                {
                    // Single-line text is copied and flipped here; the fade and blur run below.
                    Bitmap temp = new Bitmap(bitmap);
                    temp.RotateFlip(RotateFlipType.RotateNoneFlipY);
                    reflectionBitmap = temp;
                }
            }
            else
            {
                if (blurRad != 0)
                {
                    // For non-text shapes a nonzero radius blurs before the flip and again after
                    // the fade below.
                    reflectionBitmap = BitmapBlur.MakeShadow(bitmap, Color.Empty, blurRad, blurRad, 1f);
                }
                else
                {
                    reflectionBitmap = new Bitmap(bitmap);
                }
                reflectionBitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
            }

            // The per-line path already faded and blurred its strips, so this pass is only for
            // whole-bitmap reflections.
            if (!linesReflected)
            {
                ApplyAlphaGradient(reflectionBitmap, startAlpha, startAlphaPosition, endAlpha, endAlphaPosition);

                if (blurRad != 0)
                {
                    var transparent = BitmapBlur.MakeShadow(reflectionBitmap, Color.Empty, blurRad, blurRad, 1f);
                    reflectionBitmap.Dispose();
                    reflectionBitmap = transparent;
                }
            }

            if (!textDrawn)
            {
                var old = reflectionBitmap;
                // MergeBitmaps returns a new combined bitmap and its corner; the unmerged
                // reflection is then disposed.
                reflectionBitmap = MergeBitmaps(reflectionBitmap, reflectionLeftTopPoint, bitmap, leftTopPoint, width, height, out reflectionLeftTopPoint, true);
                old.Dispose();
            }
            leftTopPoint = reflectionLeftTopPoint;
            return reflectionBitmap;
        }

        [System.Security.SecuritySafeCritical]
        unsafe private void ApplyAlphaGradient(Bitmap bmp, double start, double startPosition, double end, double endPosition)
        {
            int width = bmp.Width;
            int height = bmp.Height;

            // Positions are fractions of the height mapped to row indices. Height 101 with 0 and
            // 0.5 gives rows 0 and 50.
            int height1 = (int)Math.Round(startPosition * (height - 1), MidpointRounding.AwayFromZero);
            int height2 = (int)Math.Round(endPosition * (height - 1), MidpointRounding.AwayFromZero);
            // If the start row is not above the end row the bitmap is left entirely unchanged,
            // including the rows below.
            if (height1 >= height2)
            {
                return;
            }

            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
            // Locking as 32bpp ARGB lets each pixel be read as one uint with alpha in the top
            // byte; the stride over 4 is the row step in uints.
            System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            uint* scan = (uint*)bmpData.Scan0;
            int nOffset = bmpData.Stride >> 2;
            scan += height1 * nOffset;
            for (int dy = height1; dy <= height2; dy++)
            {
                // The ratio runs from 1 at the start row to 0 at the end row, blending the two
                // factors. Halfway with start 0.5 and end 0 gives 0.25, so alpha 200 becomes 50.
                double ratio = (double)(height2 - dy) / (double)(height2 - height1);
                ratio = start * ratio + end * (1 - ratio);
                for (int dx = 0; dx < width; dx++)
                {
                    uint color = scan[dx];
                    scan[dx] = (uint)((color >> 24) * ratio) << 24 | (color & 0x00ffffff);
                }
                scan += nOffset;
            }

            // The pointer already sits on the row after the end, so the remaining rows continue
            // from there.
            for (int dy = height2 + 1; dy < height; dy++)
            {
                for (int dx = 0; dx < width; dx++)
                {
                    uint color = scan[dx];
                    scan[dx] = (uint)((color >> 24) * end) << 24 | (color & 0x00ffffff);
                }
                scan += nOffset;
            }

            bmp.UnlockBits(bmpData);
        }

        /// <summary>
        /// Renders each child, rotates or crops it as needed, and merges it into one bitmap. center
        /// receives the merged bitmap's corner; with no children, or none that render, the result
        /// is null.
        /// </summary>
        private Bitmap RenderGeometryChildren(ShapeDrawing graphic, ref Rectangle elementRect, out Point center, Brush fallbackBackgroundBrushForGroup, bool drawDropshadow, bool drawGlow)
        {
            int childCount = graphic.ChildCount;
            Bitmap childBitmap = null;
            center = new Point();
            if (childCount > 0)
            {
                // elementRect is replaced only when there are children.
                elementRect = CalculateBounds(graphic, true, true, false, true);
                GrapeCity.Drawing.Brush fill = graphic.Fill;
                Brush fallbackBrush = null;
                // A missing or group fill falls back to the caller's brush; another fill builds
                // its own brush only when the fill mode is not None, else no fallback.
                if (fill == null || (fill is GroupBrush))
                {
                    fallbackBrush = fallbackBackgroundBrushForGroup;
                }
                else if (fill != null && graphic.FillMode != GeometryFillMode.None)
                {
                    fallbackBrush = (Brush)CreateShapeBrush(workbook, fill, graphic, false, ShowColor, Color.Empty);
                }
                for (int i = 0; i < childCount; i++)
                {
                    var gr = (ShapeDrawing)graphic[i];
                    Rectangle chdBounds = gr.Bounds;
                    Brush brush = null;
                    // Gradient and texture brushes are cloned per child and moved by minus the
                    // child's origin, so the pattern stays continuous across the group; other
                    // brush types leave the child's brush null.
                    if (fallbackBrush is LinearGradientBrush || fallbackBrush is PathGradientBrush || fallbackBrush is TextureBrush)
                    {
                        brush = (Brush)fallbackBrush.Clone();
                        var translate = new Matrix(1, 0, 0, 1, (float)-chdBounds.X, (float)-chdBounds.Y);
                        var linear = brush as LinearGradientBrush;
                        if (linear != null)
                            (linear).MultiplyTransform(translate, MatrixOrder.Append);
                        else
                        {
                            var pathgrad = brush as PathGradientBrush;
                            if (pathgrad != null)
                                pathgrad.MultiplyTransform(translate, MatrixOrder.Append);
                            else
                                (brush as TextureBrush).MultiplyTransform(translate, MatrixOrder.Append);
                        }
                        translate.Dispose();
                    }
                    double angle = 0;
                    // Text blocks, outside the glow pass, are rendered with their rotation undone
                    // and turned back below.
                    if (gr.IsTextBlock && !drawGlow)
                    {
                        angle = -gr.RotationAngle;
                        gr.RenderCache = null;
                    }
                    Bitmap bmp = CreateGeometryBitmap(gr, out var location, brush, drawDropshadow, drawGlow, angle);
                    brush?.Dispose();

                    // A child that yields no bitmap adds nothing to the merge.
                    if (bmp == null)
                    {
                        continue;
                    }

                    //If bitmap drawn only partly draw the displayed part.
                    if (gr.HorizontalClipped || gr.VerticalClipped)
                    {
                        // The crop uses the group-space location, while location itself is still
                        // child-relative.
                        var transformLocation = location;
                        transformLocation.Offset(chdBounds.Location);
                        bmp = CropBitmap(gr, bmp, transformLocation, out _);
                    }

                    //shape rotation
                    if (angle % 360 != 0)
                    {
                        var groupRect = graphic.Bounds;
                        Point cShpCenter = new Point(groupRect.Width / 2, groupRect.Height / 2);
                        var unrotated = bmp;
                        bmp = RotateBitmap(bmp, -angle, chdBounds, cShpCenter, ref location);
                        unrotated.Dispose();
                    }

                    location.Offset(chdBounds.Location);
                    // On the first child the accumulator is null; center follows the merged
                    // bitmap's corner each time.
                    childBitmap = MergeBitmaps(childBitmap, center, bmp, location, bmp.Width, bmp.Height, out center, true);
                    // MergeBitmaps may return the child bitmap itself, which must then stay alive.
                    if (bmp != childBitmap)
                    {
                        bmp.Dispose();
                    }
                }
            }
            return childBitmap;
        }

        /// <summary>
        /// Returns a bitmap rotated by angle degrees and sets leftTop to the rotated box's corner,
        /// relative to bounds' origin.
        /// </summary>
        private Bitmap RotateBitmap(Bitmap bmp, double angle, Rectangle bounds, Point center, ref Point leftTop)
        {
            var width = bmp.Width;
            var height = bmp.Height;
            var angleInRadian = (float)(angle / 180 * Math.PI);
            // Size of the rotated box: 100×50 at 90° gives 50×100, and at 45° about 106.07 each,
            // rounded up to 107.
            var newWidth = Math.Abs(Math.Cos(angleInRadian) * width) + Math.Abs(Math.Sin(angleInRadian) * height);
            var newHeight = Math.Abs(Math.Sin(angleInRadian) * width) + Math.Abs(Math.Cos(angleInRadian) * height);
            var rotatedBitmap = new Bitmap((int)Math.Ceiling(newWidth), (int)Math.Ceiling(newHeight));
            using (var g = Graphics.FromImage(rotatedBitmap))
            {
                var matrix = new System.Drawing.Drawing2D.Matrix();
                // Rotating about the new bitmap's center while drawing the image centered keeps
                // the turned image inside the enlarged bitmap.
                matrix.RotateAt((float)angle, new PointF(rotatedBitmap.Width / 2, rotatedBitmap.Height / 2));
                g.Transform = matrix;
                g.DrawImageUnscaled(bmp, (rotatedBitmap.Width - width) / 2, (rotatedBitmap.Height - height) / 2);
            }

            var graphicArea = new Rectangle(bounds.X, bounds.Y, bounds.X + width, bounds.Y + height);
            graphicArea.Offset(leftTop.X, leftTop.Y);

            // The placement is found by turning the child's area about the given center, in
            // radians, and taking its min/max box.
            var points = GeometryHelper.Rotate(graphicArea, angleInRadian, center.X, center.Y);
            double mx, Mx, my, My;
            GeometryHelper.MinMax(points, out mx, out Mx, out my, out My);
            var result = new Rectangle(mx, my, Mx, My);
            // leftTop is made relative to bounds again; the caller adds the child's location
            // afterward.
            leftTop = new Point(result.X - bounds.X, result.Y - bounds.Y);

            return rotatedBitmap;
        }

        #endregion
    }
}
