/*
 * Measures and draws shape drawings for a GDI+ spreadsheet surface. Bounds are found by uniting a
 * shape's own bounds with its children's bounds, recursively, then growing the result for glow,
 * outer shadow and reflection effects, with clipped text blocks clamped to their container. Darken
 * and lighten fill modes fill the path into an offscreen bitmap and redraw it through a color
 * matrix. Camera drawings render a worksheet range into a PNG-backed brush that is cached on the
 * camera, and focus frames, option buttons and check boxes are painted through WinForms
 * ControlPaint. Static scanline helpers walk occupancy grids along offset lines to fill distance
 * and weight maps, and a generic hit-handler base attaches interaction state to form controls when
 * it is first needed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using Effect = GrapeCity.Drawing.Effects.Effect;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Point = GrapeCity.Drawing.Point;
using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Bitmap = System.Drawing.Bitmap;
using Graphics = System.Drawing.Graphics;
using Control = GrapeCity.Spreadsheet.FormControls.Control;
using CheckState = GrapeCity.Spreadsheet.FormControls.CheckState;

namespace FarPoint.Win.Spread.Drawing
{
    /// <summary>
    /// This class is an implementation of IDrawingContext using GDI+ that draws Drawing objects.
    /// </summary>
    public sealed partial class GdiPlusDrawingContext : IDrawingContext
    {
        /// <summary>
        /// Gets the bounding rectangle of the specified geometry drawing in the current drawing context,
        /// including the child drawings that are included in it.
        /// </summary>
        /// <param name="geometryDrawing">The geometry drawing object to be processed.</param>
        /// <param name="includedChildrenEffects">if set to <c>true</c> effect of child drawings are included.</param>
        /// <returns>
        /// The bounding rectangle in the coordinate system of the shape that has the specified geometry drawing.
        /// </returns>
        /// <remarks>
        /// The rotation set to the shape and the shape's parents is not applied.
        /// </remarks>
        public Rectangle MeasureGeometryDrawing(GeometryDrawing geometryDrawing, bool includedChildrenEffects)
        {
            // Rotation is always kept in this overload. Only the children-effects flag is
            // forwarded, so the other overload's default of true does not apply here.
            return MeasureGeometryDrawing(geometryDrawing, false, includedChildrenEffects);
        }

        /// <summary>
        /// Gets the bounding rectangle of the specified geometry drawing in the current drawing context,
        /// including the child drawings that are included in it.
        /// </summary>
        /// <param name="geometryDrawing">The geometry drawing object to be processed.</param>
        /// <param name="ignoreRotation">if set to <c>true</c> the rotation set to the shape and the shape's parents is ignored.</param>
        /// <param name="includedChildrenEffects">if set to <c>true</c> effect of child drawings are included.</param>
        /// <returns>
        /// The bounding rectangle in the coordinate system of the shape that has the specified geometry drawing.
        /// </returns>
        public Rectangle MeasureGeometryDrawing(GeometryDrawing geometryDrawing, bool ignoreRotation, bool includedChildrenEffects = true)
        {
            // The shape is measured as a root: isChild and isParentRotation are false, so its own
            // reflection and outer shadow count and effects are applied.
            var rectF = CalculateBounds((ShapeDrawing)geometryDrawing, false, false, ignoreRotation, includedChildrenEffects);
            var gd = (ShapeDrawing)geometryDrawing;
            // Clipped text blocks are clamped to the parent's size, taken as running from 0 to
            // Width and from 0 to Height. For example, with a parent 100 wide, a text rectangle
            // spanning -10..120 becomes 0..100, and edges already inside that range are left
            // alone.
            if (gd.IsTextBlock)
            {
                var pRect = gd.Parent.Bounds;
                if ((gd.HorizontalClipped))
                {
                    if (rectF.X < 0)
                    {
                        rectF.X = 0;
                    }
                    if (rectF.Right > pRect.Width)
                    {
                        rectF.Right = pRect.Width;
                    }
                }
                if ((gd.VerticalClipped))
                {
                    if (rectF.Y < 0)
                    {
                        rectF.Y = 0;
                    }
                    if (rectF.Bottom > pRect.Height)
                    {
                        rectF.Bottom = pRect.Height;
                    }
                }
            }

            // Antialiased drawings get a margin of 3 on every side for their smoothed edges, so a
            // box of 10,10..50,40 becomes 7,7..53,43.
            if (geometryDrawing.AntiAlias)
            {
                rectF.Inflate(3, 3);
            }

            return rectF;
        }

        /// <summary>
        /// Returns bounds in the shape's own coordinates. isChild suppresses the shape's reflection
        /// and outer shadow. isParentRotation makes the method return right after the children are
        /// united, before any effect is applied. Only the recursive child calls set either flag.
        /// </summary>
        private Rectangle CalculateBounds(ShapeDrawing gd, bool isChild = false, bool isParentRotation = false, bool ignoreRotation = false, bool includedChildrenEffect = true)
        {
            RectangleF rectF;
            // With ignoreRotation, the shape's rotation is passed negated to GetShapeBounds;
            // otherwise 0 is passed.
            if (ignoreRotation)
            {
                rectF = GetShapeBounds(gd, false, -gd.Rotation, true, false);
            }
            else
            {
                rectF = GetShapeBounds(gd, false, 0, true, false);
            }

            // An image wrapper whose measured bounds are empty falls back to its full size at the
            // origin. Other shapes with empty bounds keep the empty rectangle.
            if (rectF.IsEmpty)
            {
                if (gd is ImageDrawingWrapper)
                {
                    rectF = new RectangleF(0, 0, (float)gd.Bounds.Width, (float)gd.Bounds.Height);
                }
            }

            // The rectangle is built from edges: left, top, then right = X + Width and bottom = Y
            // + Height.
            var unitedRect = new Rectangle(rectF.X, rectF.Y, rectF.X + rectF.Width, rectF.Y + rectF.Height);
            int numOfChildren = gd.ChildCount;
            if (numOfChildren > 0)
            {
                for (int i = 0; i < numOfChildren; i++)
                {
                    var childGd = (ShapeDrawing)gd[i];

                    // Once isParentRotation is true it stays true for all descendants, and it is
                    // forced true when includedChildrenEffect is false. In that case each child
                    // contributes only its shape and its own descendants, never its effects.
                    var childRect = CalculateBounds(childGd, true, isParentRotation || !includedChildrenEffect);
                    // Clipped text-block children are clamped to the rectangle united so far and
                    // are not offset. Other children are measured in their own coordinates and
                    // moved by their location into this shape's coordinates.
                    if (childGd.IsTextBlock)
                    {
                        if (childGd.HorizontalClipped)
                        {
                            if (childRect.X < unitedRect.X)
                            {
                                childRect.X = unitedRect.X;
                            }
                            if (childRect.Right > unitedRect.Right)
                            {
                                childRect.Right = unitedRect.Right;
                            }
                        }
                        if (childGd.VerticalClipped)
                        {
                            if (childRect.Y < unitedRect.Y)
                            {
                                childRect.Y = unitedRect.Y;
                            }
                            if (childRect.Bottom > unitedRect.Bottom)
                            {
                                childRect.Bottom = unitedRect.Bottom;
                            }
                        }
                    }
                    else
                    {
                        childRect.Offset(childGd.Bounds.Location);
                    }

                    // An empty rectangle is replaced rather than unioned, so its position does not
                    // stretch the result.
                    if (unitedRect.IsEmpty)
                    {
                        unitedRect = childRect;
                    }
                    else
                    {
                        unitedRect.Union(childRect);
                    }
                }
            }

            if (isParentRotation)
            {
                return unitedRect;
            }

            // innerRect holds the bounds of the shape plus its children before any effect. The
            // reflection, and shadows that do not rotate with the shape, are measured from it.
            var innerRect = unitedRect;
            var effects = gd.Effects;
            OuterShadowEffect isEffect = null;
            ReflectionEffect reflectionEffect = null;
            GlowEffect glow = null;
            var effectsCount = effects.Length;
            // When several effects of the same kind appear, the last one wins. Children skip
            // reflection and outer shadow but keep glow.
            for (int i = 0; i < effectsCount; i++)
            {
                var effect = effects[i];
                if (effect is ReflectionEffect)
                {
                    if (isChild)
                    {
                        continue;
                    }
                    reflectionEffect = (ReflectionEffect)effect;
                    continue;
                }
                if (effect is OuterShadowEffect)
                {
                    if (isChild)
                    {
                        continue;
                    }
                    // A preset shadow is passed to ApplyPresetShadow before its values are read
                    // below.
                    if (effect is PresetShadowEffect ipsEffect)
                    {
                        ApplyPresetShadow(ipsEffect);
                    }

                    isEffect = (OuterShadowEffect)effect;
                    continue;
                }
                if (effect is GlowEffect)
                {
                    glow = (GlowEffect)effect;
                    continue;
                }
            }

            // Glow grows every side by the radius rounded up, so a radius of 2.3 adds 3 on each
            // side.
            if (glow != null)
            {
                var glowRadius = (int)Math.Ceiling(glow.Radius);
                unitedRect.Inflate(glowRadius, glowRadius);
            }
            // The shadow is measured from the four corners of the bounds already grown for glow,
            // and the shadow's own bounding box is then united in.
            if (isEffect != null)
            {
                var point1 = new PointF((float)unitedRect.Left, (float)unitedRect.Top);
                var point2 = new PointF((float)unitedRect.Right, (float)unitedRect.Top);
                var point3 = new PointF((float)unitedRect.Right, (float)unitedRect.Bottom);
                var point4 = new PointF((float)unitedRect.Left, (float)unitedRect.Bottom);
                var inputPoints = new PointF[] { point1, point2, point3, point4 };

                var rotation = gd.ThreeDRotation;
                var center = new Point(gd.Bounds.Width / 2, gd.Bounds.Height / 2);
                var rotationCenterPoint = new PointF((float)center.X, (float)center.Y);
                var flipH = gd.FlipHorizontal;
                var flipV = gd.FlipVertical;
                var gdRotation = gd.Rotation;
                var gdRotation2 = (float)gdRotation;

                // Shadow bounds are first taken with the shape's rotation passed negated. With a
                // 3D rotation they are taken again with 0, and the shadow comes from the
                // transformed shape path instead of the corners.
                var innerShadowBounds = GetVisualBounds(gd, -gdRotation, false);
                float xx1, max, yy, max2;
                if (!rotation.IsEmpty())
                {
                    innerShadowBounds = GetVisualBounds(gd, 0, false);

                    var innerShadowPath = GetShapePath(gd, flipV, flipH, gdRotation, rotation, gd.Bounds, gd.Bounds, false);

                    var inputPoints2 = innerShadowPath.PathPoints;
                    PointF[] inputPoints3;
                    // With RotateWithShape, the shadow follows the shape's geometry points and its
                    // full 3D rotation. Otherwise the shape path is used, and only the revolution
                    // of the 3D rotation is kept.
                    if (isEffect.RotateWithShape)
                    {
                        inputPoints3 = TransformShadowPoints(gd.GeometryPath.PathPoints, rotation, gd.Bounds, innerShadowBounds, isEffect, ZoomScale, gdRotation, flipV, flipH);
                    }
                    else
                    {
                        inputPoints3 = TransformShadowPoints(inputPoints2, new Rotation(0, 0, rotation.Revolution), gd.Bounds, innerShadowBounds, isEffect, ZoomScale, rotation.Revolution, flipV, flipH);
                    }

                    // After this call, xx1 and max hold the minimum and maximum X, and yy and max2
                    // hold the minimum and maximum Y.
                    GetPointsBounds(inputPoints3, out xx1, out max, out yy, out max2);
                }
                else
                {
                    // Shadows that rotate with a non-text shape are worked out in the shape's
                    // unrotated, unflipped frame. The corners are turned back by the rotation and
                    // mirrored about the center, passed to ApplyShadowTransform, then mirrored and
                    // turned forward again.
                    if (isEffect.RotateWithShape && !gd.IsTextBlock)
                    {
                        if (flipH)
                        {
                            // Flipping mirrors the shadow source about the center, so a center X
                            // of 50 and a right edge of 30 give X = 100 - 30 = 70.
                            innerShadowBounds.X = 2 * center.X - innerShadowBounds.Right;
                        }
                        if (flipV)
                        {
                            innerShadowBounds.Y = 2 * center.Y - innerShadowBounds.Bottom;
                        }
                        // Both matrices work about the center: translate it to the origin,
                        // transform, then translate back. The second matrix scales before
                        // rotating, the reverse of the first, so the pair cancels apart from the
                        // shadow transform. For a 90-degree shape, a corner is turned by -90,
                        // shifted, then turned by +90.
                        var m1 = new Matrix(1, 0, 0, 1, -rotationCenterPoint.X, -rotationCenterPoint.Y);
                        m1.Rotate(-gdRotation2, MatrixOrder.Append);
                        m1.Scale(flipH ? -1 : 1, flipV ? -1 : 1, MatrixOrder.Append);
                        m1.Translate(rotationCenterPoint.X, rotationCenterPoint.Y, MatrixOrder.Append);
                        m1.TransformPoints(inputPoints);
                        // Each Matrix wraps a GDI+ object and is disposed as soon as its points
                        // are transformed.
                        m1.Dispose();
                        ApplyShadowTransform(isEffect, innerShadowBounds, inputPoints, ZoomScale, gd.ThreeDRotation);
                        m1 = new Matrix(1, 0, 0, 1, -rotationCenterPoint.X, -rotationCenterPoint.Y);
                        m1.Scale(flipH ? -1 : 1, flipV ? -1 : 1, MatrixOrder.Append);
                        m1.Rotate(gdRotation2, MatrixOrder.Append);
                        m1.Translate(rotationCenterPoint.X, rotationCenterPoint.Y, MatrixOrder.Append);
                        m1.TransformPoints(inputPoints);
                        m1.Dispose();
                    }
                    else
                    {
                        // Shadows that do not rotate with the shape, and text blocks, pass the
                        // pre-effect bounds to ApplyShadowTransform along with the glow-grown
                        // corners.
                        ApplyShadowTransform(isEffect, innerRect, inputPoints, ZoomScale, gd.ThreeDRotation);
                    }

                    point1 = inputPoints[0];
                    point2 = inputPoints[1];
                    point3 = inputPoints[2];
                    point4 = inputPoints[3];

                    GetPointsBounds(new[] { point1, point2, point3, point4 }, out xx1, out max, out yy, out max2);
                }

                // The edges are min X, min Y, max X and max Y, and the shadow radius then grows
                // each side.
                var shadowOuterRect = new Rectangle(xx1, yy, max, max2);
                shadowOuterRect.Inflate(isEffect.Radius, isEffect.Radius);
                unitedRect.Union(shadowOuterRect);

                // Presets 5, 9 and 10 add a second copy of the shadow box, moved by Distance along
                // Direction, which is in degrees. Preset5 moves it by +offset, while Preset9 and
                // Preset10 move it by -2 times the offset. For example, Distance 4 and Direction 0
                // give an offset of (4, 0), so Preset5 shifts the copy right by 4 and the others
                // shift it left by 8.
                if (isEffect is PresetShadowEffect isp)
                {
                    if (isp.PresetShadow == PresetShadow.Preset5 || isp.PresetShadow == PresetShadow.Preset10 || isp.PresetShadow == PresetShadow.Preset9)
                    {
                        var isDistance = isEffect.Distance;
                        double isRad = isEffect.Direction * Math.PI / 180;
                        double outerOffsetXMove = isDistance * Math.Cos(isRad);
                        double outerOffsetYMove = isDistance * Math.Sin(isRad);
                        if (isp.PresetShadow == PresetShadow.Preset5)
                        {
                            shadowOuterRect.Offset(outerOffsetXMove, outerOffsetYMove);
                        }
                        else
                        {
                            shadowOuterRect.Offset(-2 * outerOffsetXMove, -2 * outerOffsetYMove);
                        }
                        unitedRect.Union(shadowOuterRect);
                    }
                }
            }

            // The reflection mirrors the current bounds about the pre-effect bottom edge and moves
            // them down by Distance. For example, with an innerRect bottom of 100, a current top
            // of 0 and bottom of 110, and a Distance of 5: top = 200 - 110 + 5 = 95 and bottom =
            // 200 - 0 + 5 = 205. The box is then grown by the reflection radius.
            if (reflectionEffect != null)
            {
                var reflectionBounds = unitedRect;

                reflectionBounds.Y = innerRect.Bottom * 2 - unitedRect.Bottom + reflectionEffect.Distance;
                reflectionBounds.Bottom = innerRect.Bottom * 2 - unitedRect.Top + reflectionEffect.Distance;
                reflectionBounds.Inflate(reflectionEffect.Radius, reflectionEffect.Radius);
                unitedRect.Union(reflectionBounds);
            }

            // A second child pass runs only when this shape has children, has effects other than a
            // lone glow, and child effects are wanted. Children are then measured with isChild
            // false so their own shadows and reflections are added, using the same clamping and
            // offsetting as the first pass.
            if (numOfChildren > 0 && effectsCount > 0 && (glow == null || effectsCount > 1) && includedChildrenEffect)
            {
                for (int i = 0; i < numOfChildren; i++)
                {
                    var childGd = (ShapeDrawing)gd[i];

                    var childRect = CalculateBounds(childGd, false);
                    if (childGd.IsTextBlock)
                    {
                        if ((childGd.HorizontalClipped))
                        {
                            if (childRect.X < unitedRect.X)
                            {
                                childRect.X = unitedRect.X;
                            }
                            if (childRect.Right > unitedRect.Right)
                            {
                                childRect.Right = unitedRect.Right;
                            }
                        }
                        if ((childGd.VerticalClipped))
                        {
                            if (childRect.Y < unitedRect.Y)
                            {
                                childRect.Y = unitedRect.Y;
                            }
                            if (childRect.Bottom > unitedRect.Bottom)
                            {
                                childRect.Bottom = unitedRect.Bottom;
                            }
                        }
                    }
                    else
                    {
                        childRect.Offset(childGd.Bounds.Location);
                    }

                    unitedRect.Union(childRect);
                }
            }

            return unitedRect;
        }

        /// <summary>
        /// The outputs, in parameter order, are minimum X, maximum X, minimum Y and maximum Y.
        /// Minimums start at float.MaxValue and maximums at float.MinValue, so an empty array
        /// leaves them at those extremes.
        /// </summary>
        private static void GetPointsBounds(PointF[] points, out float xx, out float yy, out float max, out float yy2)
        {
            xx = max = float.MaxValue;
            yy = yy2 = float.MinValue;
            for (int i = 0; i < points.Length; i++)
            {
                var v = points[i].X;
                if (xx > v)
                {
                    xx = v;
                }
                if (yy < v)
                {
                    yy = v;
                }

                v = points[i].Y;
                if (max > v)
                {
                    max = v;
                }
                if (yy2 < v)
                {
                    yy2 = v;
                }
            }
        }

        /// <summary>
        /// Darken and DarkenLess scale the color down, Lighten and LightenLess blend it toward
        /// white, and every other mode uses a factor of 1.
        /// </summary>
        private void FillPathWithMode(Graphics g, Brush fillBrush, GraphicsPath path, GeometryFillMode fillMode)
        {
            float amount;
            switch (fillMode)
            {
                case GeometryFillMode.Darken:
                    amount = 0.6f;
                    break;
                case GeometryFillMode.DarkenLess:
                    amount = 0.8f;
                    break;
                case GeometryFillMode.Lighten:
                    amount = 1.4f;
                    break;
                case GeometryFillMode.LightenLess:
                    amount = 1.2f;
                    break;
                default:
                    amount = 1f;
                    break;
            }

            // Only the factor-1 case with a brush draws directly. A null brush falls through even
            // at factor 1, where the lighten branch produces white with alpha 0.
            if (amount == 1
                && fillBrush != null)
            {
                g.FillPath(fillBrush, path);
                return;
            }

            var rect = path.GetBounds();
            // A Bitmap cannot be created with a zero size, so a path with zero width or height
            // draws nothing.
            if (rect.Width == 0 || rect.Height == 0)
            {
                return;
            }

            ColorMatrix cMatrix;
            // Darkening multiplies R, G and B by amount, so 0.6 turns a channel of 0.5 into 0.3.
            // Alpha is kept when there is a brush and zeroed when there is none.
            if (amount < 1)
            {
                float a = fillBrush != null ? 1 : 0;
                cMatrix = new ColorMatrix(new float[][]
                    {
                        new float[] { amount, 0, 0, 0, 0 },
                        new float[] { 0, amount, 0, 0, 0 },
                        new float[] { 0, 0, amount, 0, 0 },
                        new float[] { 0, 0, 0,      a, 0 },
                        new float[] { 0, 0, 0,      0, 1 }
                    });
            }
            else
            {
                // Lightening maps each channel c to c * (2 - amount) + (amount - 1), with the last
                // matrix row as the translation. Lighten (1.4) turns 0.5 into 0.5 * 0.6 + 0.4 =
                // 0.7 and keeps 1.0 at 1.0. Without a brush, opaque white is filled and its alpha
                // becomes amount - 1, which is 0.4 for Lighten.
                float a = fillBrush == null ? amount - 1 : 1;
                cMatrix = new ColorMatrix(new float[][]
                    {
                        new float[] { 2 - amount, 0,            0,              0, 0 },
                        new float[] { 0,            2 - amount, 0,              0, 0 },
                        new float[] { 0,            0,            2 - amount, 0, 0 },
                        new float[] { 0,            0,            0,              a, 0 },
                        new float[] { amount - 1,   amount - 1, amount - 1,   0, 1 },
                    });
            }

            var imgAttr = new ImageAttributes();
            // The matrix takes effect only when the bitmap is drawn back, so the path is first
            // filled unmodified offscreen.
            imgAttr.SetColorMatrix(cMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            // The bitmap covers the path bounds rounded up, and the translation puts the top-left
            // corner of the bounds at pixel 0,0.
            var img = new Bitmap((int)Math.Ceiling(rect.Width), (int)Math.Ceiling(rect.Height));
            using (var gg = Graphics.FromImage(img))
            {
                gg.TranslateTransform(-rect.X, -rect.Y);
                if (fillBrush == null)
                {
                    fillBrush = new SolidBrush(Color.FromArgb(-1));
                }
                gg.FillPath(fillBrush, path);
            }

            // The bitmap is drawn back at its pixel size, at the bounds' origin rounded away from
            // zero, so an X of 10.5 lands at 11.
            g.DrawImage(img,
                new System.Drawing.Rectangle((int)Math.Round(rect.X, MidpointRounding.AwayFromZero), (int)Math.Round(rect.Y, MidpointRounding.AwayFromZero), img.Width, img.Height),
                0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgAttr);
            img.Dispose();
        }

        /// <summary>
        /// Draws the camera.
        /// </summary>
        /// <param name="camera">The source camera to be drawn.</param>
        /// <param name="width">The width of the area to be drawn.</param>
        /// <param name="height">The height of the area to be drawn.</param>
        /// <returns>
        /// The brush painted by the specified camera.
        /// </returns>
        public ImageBrush DrawCamera(ICamera camera, int width = 0, int height = 0)
        {
            // A brush already cached on the camera is returned as is, and the range is rendered
            // only when no brush is cached.
            var source = (GrapeCity.Spreadsheet.Drawing.Camera)camera;
            var drawing = source.Image;
            if (drawing != null)
            {
                return drawing;
            }
            var range = source.Reference;
            if (!range.IsEmpty)
            {
                var worksheet = range.Worksheet as SheetModel;
                if (worksheet != null)
                {
                    var rg = range.Range;
                    // The range reference is adjusted in place before its validity is checked.
                    worksheet.RefineAccessibleRangeReference(ref rg);
                    if (worksheet.IsValid(rg))
                    {
                        // The rendered range becomes a PNG stream, the bitmap is disposed, and the
                        // new brush is cached on the camera. If no bitmap is produced, null is
                        // returned without caching, so the next call renders again.
                        var bmp = SpreadView.CreateRangeBitmap(worksheet.SheetView, rg.Row, rg.Column, rg.Row2, rg.Column2, width, height, false, WorksheetSubType.None, true);
                        if (bmp != null)
                        {
                            var ms = BitmapToPngStream(bmp);
                            bmp.Dispose();
                            drawing = new ImageBrush(ms, "image/png");
                            source.Image = drawing;
                        }
                        return drawing;
                    }
                }
            }

            // With no usable reference, the offline image is both cached and returned, even when
            // it is null.
            return source.Image = source.OfflineImage;
        }

        /// <summary>
        /// The stream is rewound to the start so a reader gets the whole PNG, and the caller owns
        /// the stream.
        /// </summary>
        internal static MemoryStream BitmapToPngStream(System.Drawing.Bitmap bmp)
        {
            var ms = new MemoryStream();
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// Implements the draw focus rectangle.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        public void DrawFocusRectangle(Rectangle rect)
        {
            // Coordinates are truncated to integers, not rounded.
            DrawFocusFrame(graphics, new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height));
        }

        internal static void DrawFocusFrame(Graphics g, System.Drawing.Rectangle rect)
        {
            // Two dotted rectangles, the second one pixel inside the first on each edge, make a
            // two-pixel focus frame. rect is a copy, so the caller's rectangle does not change.
            for (int i = 0; i < 2; i++)
            {
                ControlPaint.DrawFocusRectangle(g, rect);
                rect.Inflate(-1, -1);
            }
        }

        /// <summary>
        /// Implements the draw option button checkmark.
        /// </summary>
        /// <param name="gcRect">The rectangle.</param>
        /// <param name="state">The state.</param>
        /// <param name="isChecked">The is checked.</param>
        public void DrawOptionButton(Rectangle gcRect, ControlState state, bool isChecked)
        {
            // Rounding before the integer casts keeps fractional edges from being cut off by
            // truncation.
            gcRect.Round();
            var matRect = new System.Drawing.Rectangle((int)gcRect.Left, (int)gcRect.Top, (int)gcRect.Width, (int)gcRect.Height);

            var flag = ButtonState.Normal;
            if (isChecked)
            {
                flag |= ButtonState.Checked;
            }

            ControlPaint.DrawRadioButton(graphics, matRect.X, matRect.Y, matRect.Width, matRect.Height, flag);
        }

        /// <summary>
        /// Implements the draw check box checkmark.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="controlState">State of the control.</param>
        /// <param name="state">The check state.</param>
        public void DrawCheckBox(Rectangle rect, ControlState controlState, CheckState state)
        {
            ButtonState flag;
            // Default maps to the flat look, Disabled to the inactive look, and every other state
            // to the normal look.
            switch (controlState)
            {
                case ControlState.Default:
                    flag = ButtonState.Flat;
                    break;
                case ControlState.Disabled:
                    flag = ButtonState.Inactive;
                    break;
                default:
                    flag = ButtonState.Normal;
                    break;
            }

            // Indeterminate sets no flag here, so the box is drawn unchecked and overlaid
            // afterwards.
            if (state == CheckState.Checked)
            {
                flag |= ButtonState.Checked;
            }

            rect.Round();
            var rect2 = new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            ControlPaint.DrawCheckBox(Graphics, rect2, flag);
            // Indeterminate shows a checkerboard inside the box. The box is inset by the border
            // plus about one zoomed pixel, then by 2 * ZoomScale more on each side. At zoom 1, a
            // 13 by 13 box at 0,0 gives 1,1,10,10, then 3,3,6,6. Zooms above 2 use the larger
            // checker pattern.
            if (state == CheckState.Indeterminate)
            {
                float num = (float)(1d * ZoomScale);
                var num2 = (int)(num / 2f);
                var rect3 = new System.Drawing.Rectangle(rect2.X + 1 + num2, rect2.Y + 1 + num2, rect2.Width - 2 - (int)num, rect2.Height - 2 - (int)num);
                Brush brush = new HatchBrush(ZoomScale <= 2 ? HatchStyle.SmallCheckerBoard : HatchStyle.LargeCheckerBoard, Color.Black, Color.White);
                var num3 = (int)(2 * ZoomScale);
                rect3.Inflate(-num3, -num3);
                Graphics.FillRectangle(brush, rect3);
            }
        }

        /// <summary>
        /// Holds the inputs and output of the distance scans. Occupancy marks filled cells with
        /// nonzero values, and Distance keeps, for each cell, the smallest scaled count seen; both
        /// are indexed [row][column]. MaxRun caps the step counter. LayoutKind.Auto lets the
        /// runtime arrange the fields.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct DistanceMap
        {
            public int MaxRun; public int RowCount; public uint[][] Occupancy; public double[][] Distance; public int ColumnCount;
        }

        /// <summary>
        /// Holds the inputs and output of the accumulation scans. Weight is added to only for
        /// occupied cells, and a scaled depth above Threshold adds MaxRun instead of the depth.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct AccumulatedDistanceMap
        {
            public int RowCount; public uint[][] Occupancy; public double Threshold; public int MaxRun; public double[][] Weight; public int ColumnCount;
        }

        /// <summary>
        /// Walks one slanted line where the row for column l is i + hlineOffsets[l], so
        /// hlineOffsets needs at least ColumnCount entries. Cells off the grid are skipped without
        /// changing the counter. Each pass counts steps since the last occupied cell, starting from
        /// MaxRun, and keeps the lower of Distance and count / z, which gives the distance to the
        /// nearest occupied cell along the line.
        /// </summary>
        private static void UpdateDistanceMapVertical(int[] hlineOffsets, int i, double z, ref DistanceMap param)
        {
            int k = param.MaxRun;
            int l;
            for (l = 0; l < param.ColumnCount; l++)
            {
                int j = i + hlineOffsets[l];
                if (j >= 0 && j < param.RowCount)
                {
                    if ((int)param.Occupancy[j][l] == 0)
                    {
                        if (k < param.MaxRun)
                        {
                            ++k;
                        }
                    }
                    else
                    {
                        k = 0;
                    }
                    var num = k / z;
                    if (param.Distance[j][l] > num)
                    {
                        param.Distance[j][l] = num;
                    }
                }
            }
            // The backward pass catches occupied cells that lie ahead. With MaxRun 5 and z 1 on
            // the cells [filled, empty, empty], the forward pass gives 0, 1, 2. The backward pass
            // holds at 5 until it reaches the filled cell, so the minima stay 0, 1, 2.
            k = param.MaxRun;
            for (l = param.ColumnCount - 1; l >= 0; l--)
            {
                int j = i + hlineOffsets[l];
                if (j >= 0 && j < param.RowCount)
                {
                    if ((int)param.Occupancy[j][l] == 0)
                    {
                        if (k < param.MaxRun)
                        {
                            ++k;
                        }
                    }
                    else
                    {
                        k = 0;
                    }
                    var num = k / z;
                    if (param.Distance[j][l] > num)
                    {
                        param.Distance[j][l] = num;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan with rows and columns swapped: the column for row l is i + hlineOffsets[l], so
        /// hlineOffsets needs at least RowCount entries.
        /// </summary>
        private static void UpdateDistanceMapHorizontal(int[] hlineOffsets, int i, double z, ref DistanceMap param)
        {
            int k = param.MaxRun;
            int l;
            for (l = 0; l < param.RowCount; l++)
            {
                int j = i + hlineOffsets[l];
                if (j >= 0 && j < param.ColumnCount)
                {
                    if ((int)param.Occupancy[l][j] == 0)
                    {
                        if (k < param.MaxRun)
                        {
                            ++k;
                        }
                    }
                    else
                    {
                        k = 0;
                    }
                    var num = k / z;
                    if (param.Distance[l][j] > num)
                    {
                        param.Distance[l][j] = num;
                    }
                }
            }
            k = param.MaxRun;
            for (l = param.RowCount - 1; l >= 0; l--)
            {
                int j = i + hlineOffsets[l];
                if (j >= 0 && j < param.ColumnCount)
                {
                    if ((int)param.Occupancy[l][j] == 0)
                    {
                        if (k < param.MaxRun)
                        {
                            ++k;
                        }
                    }
                    else
                    {
                        k = 0;
                    }
                    var num = k / z;
                    if (param.Distance[l][j] > num)
                    {
                        param.Distance[l][j] = num;
                    }
                }
            }
        }

        /// <summary>
        /// Adds to each occupied cell its scaled depth into its run along the line, counted from
        /// each end. The counter resets on empty cells and grows after each occupied cell, up to
        /// MaxRun. For example, three occupied cells in a row, with z 1 and a high Threshold, get
        /// 0+2, 1+1 and 2+0. A depth above Threshold adds MaxRun itself, not MaxRun / z.
        /// </summary>
        private static void AccumulateVertical(int[] hlineOffsets, int i, double z, ref AccumulatedDistanceMap param)
        {
            int k = 0;
            int l;
            for (l = 0; l < param.ColumnCount; l++)
            {
                int j = i + hlineOffsets[l];
                if (j >= 0 && j < param.RowCount)
                {
                    if ((int)param.Occupancy[j][l] == 0)
                    {
                        k = 0;
                    }
                    else
                    {
                        var num = k / z;
                        if (num > param.Threshold)
                        {
                            num = param.MaxRun;
                        }
                        param.Weight[j][l] += num;
                        if (k < param.MaxRun)
                        {
                            ++k;
                        }
                    }
                }
            }
            k = 0;
            for (l = param.ColumnCount - 1; l >= 0; l--)
            {
                int j = i + hlineOffsets[l];
                if (j >= 0 && j < param.RowCount)
                {
                    if ((int)param.Occupancy[j][l] == 0)
                    {
                        k = 0;
                    }
                    else
                    {
                        var num = k / z;
                        if (num > param.Threshold)
                        {
                            num = param.MaxRun;
                        }
                        param.Weight[j][l] += num;
                        if (k < param.MaxRun)
                        {
                            ++k;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Row-wise counterpart: it walks rows and reads column i + hlineOffsets[l], so
        /// hlineOffsets needs at least RowCount entries.
        /// </summary>
        private static void AccumulateHorizontal(int[] hlineOffsets, int i, double z, ref AccumulatedDistanceMap param)
        {
            int k = 0;
            int l;
            for (l = 0; l < param.RowCount; l++)
            {
                int j = i + hlineOffsets[l];
                if (j >= 0 && j < param.ColumnCount)
                {
                    if ((int)param.Occupancy[l][j] == 0)
                    {
                        k = 0;
                    }
                    else
                    {
                        var num = k / z;
                        if (num > param.Threshold)
                        {
                            num = param.MaxRun;
                        }
                        param.Weight[l][j] += num;
                        if (k < param.MaxRun)
                        {
                            ++k;
                        }
                    }
                }
            }
            k = 0;
            for (l = param.RowCount - 1; l >= 0; l--)
            {
                int j = i + hlineOffsets[l];
                if (j >= 0 && j < param.ColumnCount)
                {
                    if ((int)param.Occupancy[l][j] == 0)
                    {
                        k = 0;
                    }
                    else
                    {
                        var num = k / z;
                        if (num > param.Threshold)
                        {
                            num = param.MaxRun;
                        }
                        param.Weight[l][j] += num;
                        if (k < param.MaxRun)
                        {
                            ++k;
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// Base for the hit handlers of one drawing type. Subclasses decide selection, containment,
/// hit-test updates and mouse handling, and all share the per-control state helper.
/// </summary>
internal abstract class DrawingObjectHitHandler<TDrawing> : DrawingObjectBase where TDrawing : DrawingObject
{
    private protected abstract bool CanSelect(SpreadView view, TDrawing drawing);

    private protected abstract bool OnMouseDown(SpreadView view, TDrawing drawing, Rectangle bounds, ref HitTestInfo info, MouseEventArgs args);

    private protected abstract bool OnMouseMove(SpreadView view, TDrawing drawing, Rectangle bounds, ref HitTestInfo info, MouseEventArgs args);

    private protected abstract bool OnMouseUp(SpreadView view, TDrawing drawing, Rectangle bounds, ref HitTestInfo info, MouseEventArgs args);

    private protected abstract bool UpdateHitTest(SpreadView view, TDrawing drawing, Rectangle bounds, ref HitTestInfo info);

    private protected abstract bool ContainsPoint(SpreadView view, TDrawing drawing, Rectangle bounds);

    /// <summary>
    /// The control's Data property doubles as the state slot: the state is created on first request
    /// and returned on every later call. If Data holds any other type, the cast throws.
    /// </summary>
    private protected ControlInteractionState GetOrCreateState(Control drawing)
    {
        var target = (ControlInteractionState)drawing.Data;
        if (target == null)
        {
            drawing.Data = target = CreateState();
        }

        return target;
    }

    /// <summary>
    /// Subclasses can override this to attach a derived state type.
    /// </summary>
    private protected virtual ControlInteractionState CreateState()
    {
        return new ControlInteractionState();
    }
}
