/*
 * Works out how big the drawn image of a shape is, including its stroke and arrowheads, and draws
 * the raster effects that go around it. The bounds methods clone each shape's and each sibling's
 * GDI+ path, transform the copy (flip, then 3D rotation, then plane rotation) and flatten it. They
 * then grow the result by the widest stroke or arrowhead found through ExpandForArrowheads. Preset
 * shadows are turned into explicit shadow parameters, and the inner shadow and glow build new
 * bitmaps from a source bitmap. MergeBitmaps combines such bitmaps on one canvas whose origin is
 * the smaller of the two positions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using Bitmap = System.Drawing.Bitmap;
using Brush = GrapeCity.Drawing.Brush;
using Graphics = System.Drawing.Graphics;
using Image = System.Drawing.Image;
using LineJoin = GrapeCity.Drawing.LineJoin;
using Math = System.Math;
using Matrix = System.Drawing.Drawing2D.Matrix;
using MatrixOrder = System.Drawing.Drawing2D.MatrixOrder;
using Pen = GrapeCity.Drawing.Pen;
using PenAlignment = GrapeCity.Drawing.PenAlignment;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Size = GrapeCity.Drawing.Size;

namespace FarPoint.Win.Spread.Drawing
{
    /// <summary>
    /// 提供使用GDI+进行绘制的IDrawingContext的实现类。
    /// </summary>
    public sealed partial class GdiPlusDrawingContext : IDrawingContext
    {
        /// <summary>
        /// Turns a preset shadow into explicit scale, skew and alignment values on the effect
        /// itself. Custom presets are left untouched so their user values survive. For every other
        /// preset, all parameters are first reset to neutral values and then only the ones that
        /// differ are overridden, so a preset that hits the default branch ends up as an unscaled,
        /// unskewed, bottom-left shadow with zero radius.
        /// </summary>
        private void ApplyPresetShadow(PresetShadowEffect effect)
        {
            if (effect.PresetShadow == PresetShadow.Custom)
            {
                return;
            }

            effect.Radius = 0;
            effect.RotateWithShape = false;
            effect.Alignment = RectAlignment.BottomLeft;
            effect.HorizontalScalingFactor = 1;
            effect.VerticalScalingFactor = 1;
            effect.HorizontalSkew = 0;
            effect.VerticalSkew = 0;
            switch (effect.PresetShadow)
            {
                // A negative vertical scaling factor in the cases below mirrors the shadow
                // vertically. The Right and Left variants differ only in which of the two skew
                // values they use.
                case PresetShadow.OuterBottomRight:
                    effect.HorizontalScalingFactor = 1.25;
                    effect.VerticalScalingFactor = 1.25;
                    effect.Alignment = RectAlignment.Bottom;
                    break;
                case PresetShadow.OuterBottom:
                    effect.VerticalScalingFactor = 0.5;
                    effect.HorizontalSkew = 41;
                    break;
                case PresetShadow.OuterBottomLeft:
                    effect.VerticalScalingFactor = 0.5;
                    effect.HorizontalSkew = 319;
                    break;
                case PresetShadow.OuterTopRight:
                    effect.VerticalScalingFactor = -0.5;
                    effect.HorizontalSkew = 41;
                    break;
                case PresetShadow.OuterTopLeft:
                    effect.VerticalScalingFactor = -0.5;
                    effect.HorizontalSkew = 319;
                    break;
                case PresetShadow.PerspectiveBelow:
                    effect.VerticalScalingFactor = 0.5;
                    break;
                case PresetShadow.OuterTop:
                    effect.VerticalScalingFactor = -1;
                    break;
                case PresetShadow.InnerTopRight:
                    effect.VerticalScalingFactor = 0.5;
                    effect.HorizontalSkew = 41;
                    break;
                case PresetShadow.InnerTopLeft:
                    effect.VerticalScalingFactor = 0.5;
                    effect.HorizontalSkew = 319;
                    break;
                case PresetShadow.InnerBottomRight:
                    effect.VerticalScalingFactor = -0.5;
                    effect.HorizontalSkew = 41;
                    break;
                case PresetShadow.InnerBottomLeft:
                    effect.VerticalScalingFactor = -0.5;
                    effect.HorizontalSkew = 319;
                    break;
                case PresetShadow.Perspective:
                    effect.HorizontalScalingFactor = 0.75;
                    effect.VerticalScalingFactor = 0.75;
                    effect.Alignment = RectAlignment.TopRight;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws two bitmaps onto one new canvas whose origin is the smaller X and smaller Y of the
        /// two rounded positions. That origin is returned through posNew. composeFrom is drawn
        /// second, so it covers applyTo where they overlap. When one input is null, the other input
        /// itself is returned, not a copy, so the caller must not dispose it twice.
        /// </summary>
        private Bitmap MergeBitmaps(Bitmap applyTo, Point pos, Bitmap composeFrom, Point pos2, int width,
            int height, out Point posNew, bool useActualSize = false)
        {
            // Positions are rounded away from zero first, so that posNew and the offsets computed
            // from it are whole pixels. Example: pos (10, 5) and pos2 (7, 8) give posNew (7, 5),
            // with applyTo drawn at (3, 0) and composeFrom at (0, 3).
            pos = new Point(Math.Round(pos.X, MidpointRounding.AwayFromZero), Math.Round(pos.Y, MidpointRounding.AwayFromZero));
            pos2 = new Point(Math.Round(pos2.X, MidpointRounding.AwayFromZero), Math.Round(pos2.Y, MidpointRounding.AwayFromZero));
            posNew = new Point(Math.Min(pos.X, pos2.X), Math.Min(pos.Y, pos2.Y));

            // If both inputs are null, the result is null and posNew is pos2.
            if (applyTo == null)
            {
                posNew = pos2;
                return composeFrom;
            }

            if (composeFrom == null)
            {
                posNew = pos;
                return applyTo;
            }

            int oldWidth = applyTo.Width;
            int oldHeight = applyTo.Height;

            Bitmap bmp;
            // With useActualSize the canvas is the union of both placed rectangles. Otherwise it
            // is the larger of applyTo's size and the requested width and height. In that case
            // composeFrom's own size is not considered, so parts of it past that size are cut off.
            if (useActualSize)
            {
                var rect1 = new Rectangle(pos, new Size(applyTo.Width, applyTo.Height));
                var rect2 = new Rectangle(pos2, new Size(composeFrom.Width, composeFrom.Height));
                var u = Rectangle.Union(rect1, rect2);
                bmp = new Bitmap((int)u.Width, (int)u.Height);
            }
            else
            {
                bmp = new Bitmap(Math.Max(oldWidth, width), Math.Max(oldHeight, height));
            }

            using (var gg = Graphics.FromImage(bmp))
            {
                gg.DrawImageUnscaled(applyTo, (int)Math.Round(pos.X - posNew.X, MidpointRounding.AwayFromZero), (int)Math.Round(pos.Y - posNew.Y, MidpointRounding.AwayFromZero));
                gg.DrawImageUnscaled(composeFrom, (int)Math.Round(pos2.X - posNew.X, MidpointRounding.AwayFromZero), (int)Math.Round(pos2.Y - posNew.Y, MidpointRounding.AwayFromZero));
            }

            return bmp;
        }

        /// <summary>
        /// 获取图形对象及其同级图形的边界，包括线条宽度和箭头所占的范围。
        /// </summary>
        /// <param name="shape">图形对象。</param>
        /// <param name="useMaxWidth">是否使用最大宽度。</param>
        /// <param name="angle">附加的旋转角度。</param>
        /// <param name="applyFlip">是否应用图形的翻转。</param>
        /// <param name="useActualLineWidth">文本块是否保留旋转角度。</param>
        /// <returns>坐标大小。</returns>
        private RectangleF GetShapeBounds(ShapeDrawing shape, bool useMaxWidth = false, double angle = 0d,
            bool applyFlip = true, bool useActualLineWidth = false)
        {
            // Everything below works on a transformed copy of this path, which is disposed
            // afterwards. A missing or empty path gives RectangleF.Empty.
            var path = shape.GdiPath;

            if (path != null && path.PointCount > 0)
            {
                var line = shape.IsStrokeAvailable ? shape.Stroke : null;

                Rectangle bounds;

                // A text block is positioned inside its parent, so its transforms pivot on the
                // parent's bounds.
                if (shape.IsTextBlock)
                {
                    bounds = shape.Parent.Bounds;
                }
                else
                {
                    bounds = shape.Bounds;
                }

                var flipH = shape.FlipH && applyFlip;
                var flipV = shape.FlipV && applyFlip;
                // The extra angle is added to the shape's own rotation, not used in place of it.
                angle = shape.RotationAngle + angle;

                var lineWidth = line?.Width ?? 0;
                // A stroked shape without a visible fill is measured with a line at least 1 unit
                // wide, so a hairline outline still gets some room.
                if (shape.IsStrokeAvailable)
                {
                    if (shape.Fill == null || !shape.Fill.Visible)
                    {
                        lineWidth = Math.Max(lineWidth, 1);
                    }
                }

                Rotation threeDRotation = shape.ThreeDRotation;

                path = GetShapePath(shape, flipV, flipH, angle, threeDRotation, shape.Bounds, bounds,
                    useActualLineWidth);

                // hasLine needs a real, visible pen with positive width and a non-empty brush.
                // Strokes that fail this test are only widened for arrowheads when the shape has
                // no visible fill.
                var hasLine = line != null && !ReferenceEquals(line, Pen.NoPen) && line.Visible && line.Width > 0 &&
                              line.Brush != null && !ReferenceEquals(line.Brush, Brush.Empty);

                bool hasArrow = false;
                double maxLineWidth = lineWidth;

                // Flattening replaces curves with line segments, so GetBounds reflects the drawn
                // outline rather than the Bézier control points.
                path.Flatten();
                var retv = path.GetBounds();

                if (!useMaxWidth && lineWidth > 0)
                {
                    if (hasLine)
                    {
                        hasArrow = line.LineEndHead.Type != ArrowheadStyle.None ||
                                   (line.LineEndTail.Type != ArrowheadStyle.None);
                        // A path that is a single point has zero-size bounds, so it is inflated by
                        // the zoomed line width on each side to stay visible.
                        if (retv.Width == 0 && retv.Height == 0)
                        {
                            retv.Inflate((float)(lineWidth * ZoomScale), (float)(lineWidth * ZoomScale));
                        }
                        else
                        {
                            ExpandForArrowheads(line, ref maxLineWidth);
                        }
                    }
                    else if (shape.IsStrokeAvailable)
                    {
                        if (shape.Fill == null || !shape.Fill.Visible)
                        {
                            ExpandForArrowheads(line, ref maxLineWidth);
                        }
                    }
                }

                if (!ReferenceEquals(path, shape.GdiPath))
                {
                    path.Dispose();
                }

                // Siblings are transformed with the primary shape's flips, angle, 3D rotation and
                // bounds, so every part rotates about the same center. A sibling without its own
                // stroke falls back to the primary shape's pen.
                for (int i = 0, len = shape.SiblingCount; i < len; i++)
                {
                    var item = (ShapeDrawing)shape.GetSibling(i);

                    Pen lin = item.IsStrokeAvailable ? item.Stroke ?? shape.Stroke : null;

                    // A sibling stroke counts as at least 1 unit and is rounded up. Without a pen,
                    // the sibling uses the primary line width.
                    var itemLineWidth = lin == null ? lineWidth : Math.Max(1, Math.Ceiling(lin.Width));
                    if (maxLineWidth < itemLineWidth)
                    {
                        maxLineWidth = itemLineWidth;
                    }

                    path = GetShapePath(item, flipV, flipH, angle, threeDRotation, shape.Bounds, bounds,
                        useActualLineWidth);
                    if (itemLineWidth > 0 && !useMaxWidth)
                    {
                        hasArrow = lin != null && (lin.LineEndHead.Type != ArrowheadStyle.None ||
                                                   lin.LineEndTail.Type != ArrowheadStyle.None);
                        var itemBounds = path.GetBounds();
                        if (itemBounds.Width == 0 && itemBounds.Height == 0)
                        {
                            itemBounds.Inflate((float)(itemLineWidth * ZoomScale), (float)(itemLineWidth * ZoomScale));
                            retv = RectangleF.Union(retv, itemBounds);
                        }
                        else
                        {
                            if (item.IsStrokeAvailable)
                            {
                                ExpandForArrowheads(lin, ref maxLineWidth);
                            }

                            retv = RectangleF.Union(retv, path.GetBounds());
                        }
                    }
                    else if (useMaxWidth && item.FillMode == GeometryFillMode.None)
                    {
                        continue;
                    }

                    retv = RectangleF.Union(retv, path.GetBounds());

                    if (!ReferenceEquals(path, item.GdiPath))
                    {
                        path.Dispose();
                    }
                }

                // The final margin is added only when the primary shape has a pen. Example:
                // maxLineWidth 2.5 at ZoomScale 1.5 gives ceil(3 × 1.5) = 5. A miter join with
                // width 2.5 and no miter limit set adds 2.5, giving 7.5. A centered pen halves
                // that to 3.75, and an arrowhead adds 1, for 4.75 on every side.
                if (maxLineWidth != 0 && line != null)
                {
                    float extendBitmapSizeWidth = (float)Math.Ceiling(Math.Ceiling(maxLineWidth) * ZoomScale);
                    if (line.LineJoin == LineJoin.Miter)
                    {
                        var miterLimit = line.IsSet(Pen.Attributes.MiterLimit) ? (float)Math.Min(line.MiterLimit, line.Width) : (float)line.Width;
                        extendBitmapSizeWidth += miterLimit;
                    }

                    if (line.Alignment == PenAlignment.Center)
                    {
                        extendBitmapSizeWidth /= 2;
                    }

                    if (hasArrow)
                    {
                        extendBitmapSizeWidth += 1;
                    }

                    retv.Inflate(extendBitmapSizeWidth, extendBitmapSizeWidth);
                }

                return retv;
            }

            return RectangleF.Empty;
        }

        /// <summary>
        /// Returns a transformed clone of the shape's path, which the caller owns and must dispose,
        /// while the shape's own path is left as it was. For a text block, the parent's bounds and
        /// 3D rotation replace the ones passed in. The plane rotation is also dropped unless
        /// useActualLineWidth is set.
        /// </summary>
        internal static GraphicsPath GetShapePath(ShapeDrawing shape, bool flipV, bool flipH, double angle, Rotation threeDRotation, Rectangle shapeBounds, Rectangle bounds, bool useActualLineWidth)
        {
            if (shape.IsTextBlock)
            {
                bounds = shape.Parent.Bounds;
                threeDRotation = shape.Parent.ThreeDRotation;

                if (!useActualLineWidth)
                {
                    angle = 0;
                }
            }

            var origPath = shape.GdiPath;
            origPath = (GraphicsPath)origPath.Clone();
            TransformPath(ref origPath, flipV, flipH, angle, threeDRotation, shapeBounds, bounds, useActualLineWidth);

            return origPath;
        }

        /// <summary>
        /// Transforms the path in place, pivoting on the center of shapeBindBounds in the path's
        /// local coordinates. The order is flip, then 3D rotation about the center of shapeBounds,
        /// then plane rotation. The path is passed by ref because the 3D rotation step may replace
        /// it with a different instance.
        /// </summary>
        internal static void TransformPath(ref GraphicsPath path, bool flipV, bool flipH, double angle,
            Rotation threeDRotation, Rectangle shapeBounds, Rectangle shapeBindBounds, bool useActualLineWidth)
        {
            var center = new Point(shapeBindBounds.Width / 2, shapeBindBounds.Height / 2);
            Matrix mat = null;

            // The flip translates the center to the origin, mirrors along the selected axes and
            // translates back, so the shape flips in place rather than about the corner.
            if (flipH || flipV)
            {
                mat = new Matrix(1, 0, 0, 1, -(float)center.X, -(float)center.Y);
                if (flipH || flipV)
                {
                    mat.Scale(flipH ? -1 : 1, flipV ? -1 : 1, MatrixOrder.Append);
                }

                mat.Translate((float)center.X, (float)center.Y, MatrixOrder.Append);
                path.Transform(mat);
            }

            if (!threeDRotation.IsEmpty())
            {
                path = RotateGraphicsPath(path, threeDRotation,
                    (float)(shapeBounds.Width / 2),
                    (float)(shapeBounds.Height / 2));
            }

            // Rotation is skipped for whole turns. For example, 720 is skipped, while -90 is
            // applied because -90 % 360 is -90.
            if (angle % 360 != 0)
            {
                // Any flip matrix is disposed before a new matrix is created for the rotation.
                mat?.Dispose();
                mat = new Matrix(1f, 0f, 0f, 1f, -(float)center.X, -(float)center.Y);
                mat.Rotate((float)angle, MatrixOrder.Append);
                mat.Translate((float)center.X, (float)center.Y, MatrixOrder.Append);
                path.Transform(mat);
            }

            mat?.Dispose();
        }

        /// <summary>
        /// 获取图形对象的坐标大小。
        /// </summary>
        /// <param name="shape">图形对象。</param>
        /// <param name="useMaxWidth">是否使用最大宽度。</param>
        /// <returns>坐标大小。</returns>
        private static RectangleF GetSelectionBounds(ShapeDrawing shape, bool useMaxWidth = false)
        {
            var hasPath = false;
            double lineWidth = 0;

            RectangleF bounds = RectangleF.Empty;
            var path = shape.GdiPath;
            if ((!(shape.FillMode == GeometryFillMode.None) || useMaxWidth) && path != null && path.PointCount > 0)
            {
                var line = shape.Stroke;
                // The primary stroke is measured whether or not IsStrokeAvailable is set, while
                // siblings are measured only when their stroke is available.
                ExpandForArrowheads(line, ref lineWidth);

                // The path is cloned before Flatten because flattening changes the path, and the
                // shape's own path must stay unchanged.
                path = (GraphicsPath)path.Clone();
                path.Flatten();
                bounds = path.GetBounds();
                hasPath = true;
                path.Dispose();
            }

            for (int i = 0, len = shape.SiblingCount; i < len; i++)
            {
                var item = (ShapeDrawing)shape.GetSibling(i);
                if (item.FillMode != GeometryFillMode.None || useMaxWidth)
                {
                    path = item.GdiPath;
                    if (path != null && path.PointCount > 0)
                    {
                        Pen lin = item.IsStrokeAvailable ? (item.Stroke ?? shape.Stroke) : null;

                        ExpandForArrowheads(lin, ref lineWidth);

                        path = (GraphicsPath)path.Clone();
                        path.Flatten();
                        // The first path found sets the bounds outright. Later paths are unioned
                        // into them, so an empty starting rectangle never widens the result.
                        if (hasPath)
                        {
                            bounds = RectangleF.Union(bounds, path.GetBounds());
                        }
                        else
                        {
                            bounds = path.GetBounds();
                            hasPath = true;
                        }

                        path.Dispose();
                    }
                }
            }

            if (hasPath && useMaxWidth)
            {
                if (lineWidth != 0)
                {
                    // The margin is the widest stroke or arrowhead found, rounded up, plus one
                    // unit on each side.
                    float extendBitmapSizeWidth = (float)Math.Ceiling(lineWidth) + 1;
                    bounds.Inflate(extendBitmapSizeWidth, extendBitmapSizeWidth);
                }
            }

            // One unit is always added to the height, even when nothing was measured, so an empty
            // result comes back with height 1.
            bounds.Height += 1;

            return bounds;
        }

        /// <summary>
        /// Raises maxLineWidth to the larger of the pen width (at least 1) and each end's arrowhead
        /// size. The arrowhead size is the larger of its width and length scales times that width.
        /// It never lowers the value passed in. A null pen is a no-op. Example: a 0.5-wide pen is
        /// measured as 1, so an arrowhead contributes exactly its scale factor.
        /// </summary>
        private static void ExpandForArrowheads(Pen line, ref double maxLineWidth)
        {
            if (line == null)
            {
                return;
            }

            double measureLineWidth = Math.Max(line.Width, 1);
            maxLineWidth = Math.Max(measureLineWidth, maxLineWidth);
            if (line.LineEndHead.Type != ArrowheadStyle.None)
            {
                var arrowWidth = GetArrowheadWidthScale(line.LineEndHead.Width, line.LineEndHead.Type) * measureLineWidth;
                var arrowHeight = GetArrowheadLengthScale(line.LineEndHead.Length, line.LineEndHead.Type) * measureLineWidth;
                var arrowLinePath = Math.Max(arrowHeight, arrowWidth);
                if (maxLineWidth < arrowLinePath)
                {
                    maxLineWidth = arrowLinePath;
                }
            }

            if (line.LineEndTail.Type != ArrowheadStyle.None)
            {
                var arrowWidth = GetArrowheadWidthScale(line.LineEndTail.Width, line.LineEndTail.Type) * measureLineWidth;
                var arrowHeight = GetArrowheadLengthScale(line.LineEndTail.Length, line.LineEndTail.Type) * measureLineWidth;
                var arrowLinePath = Math.Max(arrowWidth, arrowHeight);
                if (maxLineWidth < arrowLinePath)
                {
                    maxLineWidth = arrowLinePath;
                }
            }
        }

        /// <summary>
        /// Maps an arrowhead length setting to a multiple of the line width. The Arrow style uses
        /// the dash and gap length constants, and the other styles use the arrow scale constants.
        /// Medium and any unlisted value fall to the default branch. scaleWidth multiplies the
        /// result and is 1 unless given.
        /// </summary>
        private static double GetArrowheadLengthScale(ArrowheadLength length, ArrowheadStyle type, double scaleWidth = 1)
        {
            if (type == ArrowheadStyle.Arrow)
            {
                switch (length)
                {
                    case ArrowheadLength.Short:
                        return DefaultDashLength * scaleWidth;
                    case ArrowheadLength.Long:
                        return ExtraLargeDashLength * scaleWidth;
                    default:
                        return DefaultGapLength * scaleWidth;
                }
            }
            else
            {
                switch (length)
                {
                    case ArrowheadLength.Short:
                        return ArrowSmallScale * scaleWidth;
                    case ArrowheadLength.Long:
                        return ArrowLargeScale * scaleWidth;
                    default:
                        return ArrowMediumScale * scaleWidth;
                }
            }
        }

        /// <summary>
        /// Same mapping as GetArrowheadLengthScale, with Narrow and Wide in place of Short and
        /// Long, so that width and length settings scale alike.
        /// </summary>
        internal static double GetArrowheadWidthScale(ArrowheadWidth width, ArrowheadStyle type, double scaleWidth = 1)
        {
            if (type == ArrowheadStyle.Arrow)
            {
                switch (width)
                {
                    case ArrowheadWidth.Narrow:
                        return DefaultDashLength * scaleWidth;
                    case ArrowheadWidth.Wide:
                        return ExtraLargeDashLength * scaleWidth;
                    default:
                        return DefaultGapLength * scaleWidth;
                }
            }
            else
            {
                switch (width)
                {
                    case ArrowheadWidth.Narrow:
                        return ArrowSmallScale * scaleWidth;
                    case ArrowheadWidth.Wide:
                        return ArrowLargeScale * scaleWidth;
                    default:
                        return ArrowMediumScale * scaleWidth;
                }
            }
        }

        /// <summary>
        /// Builds an inner shadow for the source bitmap. The source is drawn, shifted against the
        /// shadow direction, onto a canvas padded for the blur and the shift. That canvas is then
        /// turned into a colored mask, blurred, and clipped back to the shape of the source bitmap.
        /// A null source gives null.
        /// </summary>
        private Bitmap ApplyInnerShadow(GrapeCity.Spreadsheet.Workbook wb, ShapeDrawing shape, GrapeCity.Drawing.Effects.InnerShadowEffect effect, Bitmap source, ref Point loc)
        {
            if (source == null)
            {
                return null;
            }

            // The effect's radius is halved to get the blur radius. For example, radius 5 gives 3
            // with away-from-zero rounding.
            var blurRadius = (int)Math.Round(effect.Radius / 2, MidpointRounding.AwayFromZero);
            var w = source.Width;
            var h = source.Height;

            var dis = effect.Distance * ZoomScale;

            // The direction is measured relative to the shape, so the shape's rotation is added
            // before converting to radians. Example: distance 4 at zoom 1 and direction 0 gives an
            // offset of (-4, 0), the opposite of the direction angle.
            var t = (effect.Direction + shape.RotationAngle) * Math.PI / 180.0;
            var x = -dis * Math.Cos(t);
            var y = -dis * Math.Sin(t);

            if (shape.IsTextBlock)
            {
                x *= shape.ScalePercent / 100d;
                y *= shape.ScalePercent / 100d;
            }

            var shadowColor = effect.Color.ToGdiColor(wb);

            // With ShowColor off, the shadow is drawn in gray like the rest of the output.
            if (!ShowColor)
            {
                shadowColor = ToGrayscaleColor(shadowColor);
            }

            // Padding of blurRadius on each side, plus the whole-pixel size of the offset, keeps
            // the shifted image and its blur inside the canvas.
            w += 2 * blurRadius;
            h += 2 * blurRadius;
            var bmpBk = new Bitmap(w + (int)Math.Ceiling(Math.Abs(x)), h + (int)Math.Ceiling(Math.Abs(y)));
            using (var g = Graphics.FromImage(bmpBk))
            {
                g.DrawImage(source, (float)x + blurRadius, (float)y + blurRadius);
            }

            var blur = BitmapBlur.CreateShadowMask(bmpBk, shadowColor);
            var execlcut = (Bitmap)source.Clone();
            // The padding is recorded before a text block rescales the blur radius, so the clip
            // offset still matches where the source was placed on the canvas.
            var maskPadding = blurRadius;
            if (shape.IsTextBlock)
            {
                // For text blocks, the blur radius is multiplied by ScalePercent / 50, so at 100
                // percent it doubles.
                blurRadius = (int)(blurRadius * shape.ScalePercent / 50d);
            }

            blur = BitmapBlur.BlurShadow(blur, shadowColor, blurRadius, 0, 1f);
            blur = BitmapBlur.ClipToSource(execlcut, -maskPadding, -maskPadding, blur);

            return blur;
        }

        /// <summary>
        /// Builds a glow around the opaque pixels of the source. It computes, for each pixel of a
        /// canvas padded by the glow radius, an estimated distance to the nearest covered pixel.
        /// That distance is turned into a fading alpha of the glow color, and the result is
        /// box-blurred. Unless discardBorder is set, the source is drawn back on top. loc is moved
        /// up and left by the padding so the larger bitmap stays aligned with the source.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private unsafe Bitmap ApplyGlowEffect(ShapeDrawing shape, GrapeCity.Spreadsheet.Workbook wb, Bitmap source, GlowEffect effect,
            ref Point loc, bool discardBorder = false)
        {
            if (source == null)
            {
                return null;
            }

            var map = default(DistanceMap);
            map.MaxRun = (int)Math.Round(effect.Radius);
            // A radius that rounds to zero means no glow, and the source bitmap itself is
            // returned.
            if (map.MaxRun == 0)
            {
                return source;
            }

            if (shape.IsTextBlock)
            {
                map.MaxRun = (int)(map.MaxRun * shape.ScalePercent / 50d);
            }

            double preMultipleRadius = map.MaxRun;
            // The canvas is the source size plus MaxRun on every side, so a glow of full radius
            // fits. Example: a 20×10 source with radius 4 gives a 28×18 canvas.
            map.ColumnCount = source.Width + map.MaxRun * 2;
            map.RowCount = source.Height + map.MaxRun * 2;

            var color = effect.Color.ToGdiColor(wb);
            if (!ShowColor)
            {
                color = ToGrayscaleColor(color);
            }

            Bitmap bmp = new Bitmap(map.ColumnCount, map.RowCount);

            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.DrawImage(source, map.MaxRun, map.MaxRun, source.Width, source.Height);
            }

            BitmapData data =
                bmp.LockBits(new System.Drawing.Rectangle(0, 0, map.ColumnCount, map.RowCount), ImageLockMode.ReadWrite,
                    PixelFormat.Format32bppArgb);

            // The locked bits are read as one 32-bit ARGB value per pixel, so the byte stride is
            // divided by 4 to index whole pixels.
            var bytes = (uint*)data.Scan0;

            var stride = data.Stride / 4;

            map.Occupancy = new uint[map.RowCount][];
            map.Distance = new double[map.RowCount][];

            for (int i = 0; i < map.RowCount; i++)
            {
                map.Occupancy[i] = new uint[map.ColumnCount];
                map.Distance[i] = new double[map.ColumnCount];

                for (int j = 0; j < map.ColumnCount; j++)
                {
                    // Occupancy keeps each pixel's alpha byte, the top 8 bits of the ARGB value.
                    // Every distance starts at MaxRun, the value that means no glow.
                    map.Occupancy[i][j] = bytes[i * stride + j] >> 24;
                    map.Distance[i][j] = map.MaxRun;
                }
            }

            int copy = 1;

            // With copy set to 1, the four loops below make one pass each, at angles 0, π/4, π/2
            // and 3π/4. Each pass walks a family of parallel lines and hands the per-index offsets
            // and the angle's cosine or sine to the update helper.
            double angleUnit = Math.PI / 4 / copy;
            for (int k = 0; k < copy; k++)
            {
                var tan = angleUnit * k;
                var cos = Math.Abs(Math.Cos(tan));
                var xOffsetToX0 = new int[map.ColumnCount];
                for (int i = 0; i < map.ColumnCount; i++)
                {
                    // At angle 0, Tan is 0, so every offset is 0 and the lines are plain rows or
                    // columns, with a cosine of 1.
                    xOffsetToX0[i] = (int)Math.Round(i * Math.Tan(tan));
                }

                for (int i = -xOffsetToX0[map.ColumnCount - 1]; i < map.RowCount; i++)
                {
                    UpdateDistanceMapVertical(xOffsetToX0, i, cos, ref map);
                }
            }

            for (int k = 0; k < copy; k++)
            {
                var tan = angleUnit * (k + copy);
                var cos = Math.Abs(Math.Sin(tan));
                var xOffsetToXwith45Degree = new int[map.RowCount];
                for (int i = 0; i < map.RowCount; i++)
                {
                    // At π/4, Tan is 1, so each offset equals its index and the lines run
                    // diagonally, with a factor of √2/2.
                    xOffsetToXwith45Degree[i] = (int)Math.Round(i / Math.Tan(tan));
                }

                for (int i = -xOffsetToXwith45Degree[map.RowCount - 1]; i < map.ColumnCount; i++)
                {
                    UpdateDistanceMapHorizontal(xOffsetToXwith45Degree, i, cos, ref map);
                }
            }

            for (int k = 0; k < copy; k++)
            {
                var tan = angleUnit * (k + copy * 2);

                var cos = Math.Abs(Math.Sin(tan));

                var xOffsetToWidthMinusXwith45Degree = new int[map.RowCount];
                for (int i = 0; i < map.RowCount; i++)
                {
                    // At π/2, Tan in double precision is very large, so the offsets round to 0.
                    // This pass is walked from the far side down to index 0.
                    xOffsetToWidthMinusXwith45Degree[i] = (int)Math.Round(i / Math.Tan(tan));
                }

                var end = map.ColumnCount - xOffsetToWidthMinusXwith45Degree[map.RowCount - 1];
                for (int i = end; i >= 0; i--)
                {
                    UpdateDistanceMapHorizontal(xOffsetToWidthMinusXwith45Degree, i, cos, ref map);
                }
            }

            for (int k = 0; k < copy; k++)
            {
                var tan = angleUnit * (k + copy * 3);
                var cos = Math.Abs(Math.Cos(tan));
                var xOffsetToHeightMinusX0 = new int[map.ColumnCount];
                for (int i = 0; i < map.ColumnCount; i++)
                {
                    // At 3π/4, Tan is -1, so the offsets are the negated indexes. end then becomes
                    // RowCount + ColumnCount - 1, and the loop covers every diagonal from that end
                    // down to 0.
                    xOffsetToHeightMinusX0[i] = (int)Math.Round(i * Math.Tan(tan));
                }

                var end = map.RowCount - xOffsetToHeightMinusX0[map.ColumnCount - 1];
                for (int i = end; i >= 0; i--)
                {
                    UpdateDistanceMapVertical(xOffsetToHeightMinusX0, i, cos, ref map);
                }
            }

            uint glowColor = (uint)color.ToArgb();
            uint alpha = glowColor >> 24;

            for (int i = 0; i < map.RowCount; i++)
            {
                for (int j = 0; j < map.ColumnCount; j++)
                {
                    int k = i * stride + j;

                    double alphaPercent;
                    // Pixels within one unit of the shape get the full glow alpha, and pixels at
                    // the radius or beyond get none. Between them a logistic curve centered at (R
                    // + 1) / 2 fades the alpha. Example: with R = 10 the alpha factor is 0.5 at
                    // distance 5.5, about 0.999 at distance 1 and about 0.001 near 10.
                    if (map.Distance[i][j] < 1)
                    {
                        alphaPercent = 1;
                    }
                    else if (map.Distance[i][j] >= preMultipleRadius)
                    {
                        alphaPercent = 0;
                    }
                    else
                    {
                        alphaPercent = 1 / (1 + Math.Pow(Math.E, (((map.Distance[i][j] - ((preMultipleRadius + 1) / 2.0)) / preMultipleRadius) * 15)));
                    }

                    // Every pixel is overwritten with the glow color's RGB and the scaled alpha,
                    // which also wipes out the source image copied in earlier. Unless
                    // discardBorder is set, the source is redrawn later.
                    bytes[k] = ((uint)(alphaPercent * alpha) << 24) | (glowColor & 0xFFFFFF);
                }
            }

            bmp.UnlockBits(data);

            // The blur radius is a quarter of the glow radius, but never more than half the
            // smaller canvas side minus one. Example: radius 10 on a 30×30 canvas gives min(2, 14)
            // = 2.
            int blurRadius = Math.Min(map.MaxRun / 4, ((Math.Min(map.ColumnCount, map.RowCount) - 1) / 2));
            if (blurRadius > 0)
            {
                BitmapBlur.BoxBlur(bmp, blurRadius, 3, 3);
            }

            if (!discardBorder)
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.DrawImage(source, map.MaxRun, map.MaxRun, source.Width, source.Height);
                }
            }

            // The returned bitmap starts MaxRun pixels up and left of the source, so the caller's
            // location is shifted by the same amount.
            loc.Offset(-map.MaxRun, -map.MaxRun);

            return bmp;
        }
    }
}
