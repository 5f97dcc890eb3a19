/*
 * Renders spreadsheet shapes, pictures and text blocks with GDI+, either straight onto the
 * context's Graphics or into an off-screen bitmap, and works out the bounds those bitmaps must
 * cover. RenderGeometryToBitmap is the central path: it resolves the brush and pen, gets a
 * 3D-rotated path, and hands each figure to DrawGeometry2 or fills and strokes sibling figures
 * itself. The bounds helpers recurse through child drawings and union their rectangles.
 * ApplyBlurEffect edits a bitmap's alpha in place. RotatePoints projects 2D points through a
 * longitude/latitude/revolution rotation, and the rectangle methods fill and stroke plain or
 * rounded boxes on the shared graphics field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Numerics;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using Color = System.Drawing.Color;
using Graphics = System.Drawing.Graphics;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Point = GrapeCity.Drawing.Point;
using PointF = System.Drawing.PointF;
using Rectangle = GrapeCity.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace FarPoint.Win.Spread.Drawing
{
    public sealed partial class GdiPlusDrawingContext : IDrawingContext
    {
        #region Private Member Methods
        /// <summary>
        /// Returns a copy of the source bitmap that keeps only the pixels inside a clip rectangle.
        /// On a clipped axis the clip is the parent's size, placed at the negated rounded offset.
        /// On an unclipped axis it starts at zero and widens to reach the parent's left or top
        /// edge. childOffset reports the rounded offset on clipped axes and zero on unclipped ones.
        /// </summary>
        Bitmap CropBitmap(GeometryDrawing drawing, Bitmap source, Point offset, out Point childOffset)
        {
            var shp = (ShapeDrawing)drawing;
            var rect = new Rectangle(offset.X, offset.Y, offset.X + source.Width, offset.Y + source.Height);
            // Offsets are rounded half away from zero, so an offset of 10.5 becomes 11 and -10.5
            // becomes -11.
            var x = (int)Math.Round(offset.X, MidpointRounding.AwayFromZero);
            var y = (int)Math.Round(offset.Y, MidpointRounding.AwayFromZero);

            // クリッピングサイズ　※ 親のサイズを使う
            var parentSize = drawing.Parent.Bounds;
            var hClipped = drawing.HorizontalClipped;
            var vClipped = drawing.VerticalClipped;

            // On an unclipped axis the width grows by how far the rectangle sits past the parent's
            // edge. For example, rect.Width 100, rect.X 30 and parent X 10 give 100 + 20 = 120. A
            // clipped axis takes the parent's width as is.
            var width = (int)Math.Ceiling(hClipped ? parentSize.Width : Math.Max(rect.Width, rect.Width + rect.X - Math.Min(rect.X, parentSize.X)));
            var height = (int)Math.Ceiling(vClipped ? parentSize.Height : Math.Max(rect.Height, rect.Height + rect.Y - Math.Min(rect.Y, parentSize.Y)));
            // アンチエイリアス
            if (shp.AntiAlias)
            {
                // Anti-aliased edges spill past the shape, so two extra pixels are kept on each
                // unclipped axis.
                if (!hClipped) width += 2;
                if (!vClipped) height += 2;
            }

            // On unclipped axes the clip starts at the bitmap's origin, and the reported child
            // offset on that axis becomes zero.
            if (!hClipped) x = 0;
            if (!vClipped) y = 0;

            // The clip is shifted by the negated offset, so with x = 11 and a parent width of 80
            // only bitmap columns -11 through 69 survive.
            var clipRect = new RectangleF(-x, -y, width, height);
            // クリッピング
            var clip = new GraphicsPath();
            clip.AddRectangle(clipRect);
            // The target has the source's full size. Only the clip decides which pixels are
            // copied, and the rest stay transparent.
            var target = new Bitmap(source.Width, source.Height);
            childOffset = new Point(x, y);

            using (var g = Graphics.FromImage(target))
            {
                g.SetClip(clip);
                g.DrawImageUnscaled(source, 0, 0);
            }

            clip.Dispose();

            return target;
        }

        /// <summary>
        /// Computes the rectangle a drawing visibly covers, recursing through its children. With
        /// children, the result is the union of each child's bounds, moved by that child's Bounds
        /// location unless the child is a text block. For children after the first, the rectangle
        /// is also inflated by the radius of the first glow effect found. A leaf uses its own shape
        /// bounds at the given angle.
        /// </summary>
        Rectangle GetVisualBounds(GeometryDrawing d, double angle = 0, bool parentTextBlock = false)
        {
            if (d.ChildCount > 0)
            {
                // childがいたら、そのBoundsを使う
                var b = GetVisualBounds((GeometryDrawing)d[0], angle, true);
                // Text block bounds are not shifted by the child's location, because a nested text
                // block leaf measures its parent shape's bounds instead of its own (see the leaf
                // branch).
                if (!d[0].IsTextBlock) b.Offset(d[0].Bounds.X, d[0].Bounds.Y);
                for (int i = d.ChildCount, j = 1; j < i; j++)
                {
                    var c = d[j];
                    var bb = GetVisualBounds(c, angle, true);
                    // Only the first GlowEffect in the effects array is applied. The loop breaks
                    // after inflating by its radius on both axes.
                    var effectsCount = c.Effects.Length;
                    for (int k = 0; k < effectsCount; k++)
                    {
                        if (c.Effects[k] is GlowEffect effect)
                        {
                            bb.Inflate(effect.Radius, effect.Radius);
                            break;
                        }
                    }
                    if (!c.IsTextBlock) bb.Offset(c.Bounds.X, c.Bounds.Y);
                    b.Union(bb);
                }
                return b;
            }
            else
            {
                var shp = (ShapeDrawing)d;
                RectangleF rf;
                // parentTextBlock is true only when this call came from a parent's recursion. A
                // nested text block then takes the enclosing shape's bounds, while a top-level
                // text block uses its own.
                if (shp.IsTextBlock && parentTextBlock)
                {
                    rf = GetShapeBounds((ShapeDrawing)d.Parent, true, angle, true, false);
                }
                else
                {
                    rf = GetShapeBounds(shp, true, angle, true, false);
                }
                var r = new Rectangle(rf.Left, rf.Top, rf.Right, rf.Bottom);
                return r;
            }
        }

        /// <summary>
        /// Computes the drawing's own rotated shape bounds, then adds each child's bounds. Each
        /// child's rectangle is rotated by the same angle about the centre of this drawing's Bounds
        /// size, for example (50, 25) for a 100 by 50 drawing. The child's own rotated bounds,
        /// computed recursively, are shifted to that rotated location and unioned in.
        /// </summary>
        Rectangle GetRotatedBounds(GeometryDrawing d, double angle = 0)
        {
            var rf = GetShapeBounds((ShapeDrawing)d, true, angle, true, false);
            var r = new Rectangle(rf.Left, rf.Top, rf.Right, rf.Bottom);
            if (d.ChildCount > 0)
            {
                // childがいたら、そのBoundsを使う
                var center = new Point(d.Bounds.Width / 2, d.Bounds.Height / 2);
                for (int i = d.ChildCount, j = 0; j < i; j++)
                {
                    var c = d[j];
                    var rot = c.Bounds;
                    // The angle arrives in degrees and is converted to radians here, so 90 becomes
                    // PI/2.
                    rot = GeometryHelper.Rotate(center, rot, (angle * Math.PI) / 180.0);
                    var b = GetRotatedBounds(c, angle);
                    b.Offset(rot.Location);
                    r.Union(b);
                }
            }
            return r;
        }


        /// <summary>
        /// Thins a bitmap's alpha channel by sampling, for each pixel, opaque runs along 16
        /// directions spaced PI/16 apart. The accumulated weight turns into a keep rate per pixel:
        /// fully transparent below 0.875 times the radius, unchanged at or above the radius, and a
        /// sigmoid in between. It then runs BitmapBlur.Blur with a smaller radius derived from the
        /// original. Colour channels are never changed by the alpha pass.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe void ApplyBlurEffect(Bitmap image, int radius)
        {
            // The data struct carries the run limit, threshold, image size, per-pixel occupancy
            // and per-pixel accumulated weight into the AccumulateVertical and
            // AccumulateHorizontal calls below, which fill Weight by reference.
            AccumulatedDistanceMap data = default(AccumulatedDistanceMap);
            data.MaxRun = radius;

            // A null image returns before any locking, so the bitmap is never touched.
            if (image == null) return;

            data.Threshold = data.MaxRun;
            data.ColumnCount = image.Width;
            data.RowCount = image.Height;

            // Locking as 32bpp ARGB lets each pixel be read as one uint with alpha in the top
            // byte.
            System.Drawing.Imaging.BitmapData bitmapData = image.LockBits(new System.Drawing.Rectangle(0, 0, data.ColumnCount, data.RowCount),
                System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.IntPtr Scan0 = bitmapData.Scan0;
            // Stride is in bytes, and dividing by four turns it into a count of uint pixels per
            // row, used to index y * stride + x.
            int stride = bitmapData.Stride >> 2;//div by4

            //get alpha value
            data.Occupancy = new uint[data.RowCount][];
            data.Weight = new double[data.RowCount][];
            for (int y = 0; y < data.RowCount; y++)
            {
                data.Occupancy[y] = new uint[data.ColumnCount];
                data.Weight[y] = new double[data.ColumnCount];
                for (int x = 0; x < data.ColumnCount; x++)
                {
                    // Occupancy holds only the alpha byte (0 to 255) of each pixel, taken from
                    // bits 24 to 31.
                    data.Occupancy[y][x] = ((uint*)Scan0)[y * stride + x] >> 24;
                }
            }

            // The four groups of four passes below cover 16 angles from 0 up to 15PI/16, each pass
            // stepping by PI/16.
            double dAngle = System.Math.PI / 16.0;
            for (int i = 0; i < 4; i++)
            {
                //drill from upper left to lower right
                double currentAngle = dAngle * i;
                double cos = Math.Abs(Math.Cos(currentAngle));
                double tan = Math.Tan(currentAngle);

                int[] offset = new int[data.ColumnCount];
                // Each column gets the row shift of the slanted line at that column. At angle
                // 3PI/16 (tan of about 0.668), column 10 gets round(6.68) = 7.
                for (int x = 0; x < data.ColumnCount; x++) offset[x] = (int)Math.Round(x * tan, MidpointRounding.AwayFromZero);
                // Starting at minus the last column's shift makes lines that begin above the image
                // still sweep across its lower-right part.
                for (int y = -offset[data.ColumnCount - 1]; y < data.RowCount; y++)
                {
                    AccumulateVertical(offset, y, cos, ref data);
                }
            }

            for (int i = 0; i < 4; i++)
            {
                //drill from bottom to top
                double currentAngle = dAngle * (i + 4);
                double sin = Math.Abs(Math.Sin(currentAngle));
                double slope = Math.Tan(currentAngle);

                int[] offset = new int[data.RowCount];
                // For these steep angles the shift is per row, using the inverse slope. At PI/2
                // the tangent is huge, so every shift rounds to zero and the pass runs straight up
                // and down.
                for (int y = 0; y < data.RowCount; y++) offset[y] = (int)Math.Round(y / slope, MidpointRounding.AwayFromZero);
                for (int x = -offset[data.RowCount - 1]; x < data.ColumnCount; x++)
                {
                    AccumulateHorizontal(offset, x, sin, ref data);
                }
            }

            for (int i = 0; i < 4; i++)
            {
                //drill from top to bottom
                double currentAngle = dAngle * (i + 8);
                double sin = Math.Abs(Math.Sin(currentAngle));
                double slope = Math.Tan(currentAngle);

                int[] offset = new int[data.RowCount];
                for (int y = 0; y < data.RowCount; y++) offset[y] = (int)Math.Round(y / slope, MidpointRounding.AwayFromZero);
                // In this group the slope is negative, so the shifts are negative. Starting at
                // ColumnCount minus the last shift puts the first line past the right edge, and x
                // walks back down to zero.
                for (int x = data.ColumnCount - offset[data.RowCount - 1]; x >= 0; x--)
                {
                    AccumulateHorizontal(offset, x, sin, ref data);
                }
            }

            for (int i = 0; i < 4; i++)
            {
                //drill from bottom right to left top
                double currentAngle = dAngle * (i + 12);
                double cos = Math.Abs(Math.Cos(currentAngle));
                double tan = Math.Tan(currentAngle);

                int[] offset = new int[data.ColumnCount];
                for (int x = 0; x < data.ColumnCount; x++) offset[x] = (int)Math.Round(x * tan, MidpointRounding.AwayFromZero);
                // Mirrors the second group for the last four angles, starting rows below the image
                // and walking back up to row zero.
                for (int y = data.RowCount - offset[data.ColumnCount - 1]; y >= 0; y--)
                {
                    AccumulateVertical(offset, y, cos, ref data);
                }
            }

            //sigmoid = 1 / (1 + exp(-(alpha - highThreshold) / k))
            var lowThreshold = data.Threshold * 0.875;
            // Bands are relative to the radius. For a radius of 16, low is 14, the sigmoid
            // midpoint is 15, and k is about 1.07.
            var highThreshold = data.Threshold * 0.9375;
            var k = data.Threshold / 15.0;

            for (int y = 0; y < data.RowCount; y++)
            {
                for (int x = 0; x < data.ColumnCount; x++)
                {
                    var ix = y * stride + x;
                    var orignalPixel = ((uint*)Scan0)[ix];
                    var originalAlpha = orignalPixel >> 24;
                    // The accumulated weight is scaled by 1/32 before being compared with the
                    // thresholds.
                    var alpha = data.Weight[y][x] / 32.0;
                    double rate;
                    // The rate multiplies the original alpha while RGB is kept. With radius 16, a
                    // scaled weight of 15 gives rate 0.5, 14 gives about 0.28, and 16 or more
                    // keeps the pixel as is.
                    if (alpha < lowThreshold)
                    {
                        rate = 0.0;
                    }
                    else if (alpha >= data.Threshold)
                    {
                        //まるごと塗る
                        rate = 1.0;
                    }
                    else
                    {
                        //sigmoidを使用
                        rate = 1.0 / (1.0 + Math.Pow(Math.E, -(alpha - highThreshold) / k));
                    }
                    ((uint*)Scan0)[ix] = (uint)(rate * originalAlpha) << 24 | (orignalPixel & 0x00ffffff);
                }
            }

            image.UnlockBits(bitmapData);

            // The follow-up blur radius shrinks with the input: 1 or 2 gives 1, 3 gives 2, 4 to 7
            // give 3, and larger values are halved, so 10 gives 5. It is then capped at (smaller
            // side - 1) / 2, so a 9-pixel-high image allows at most 4. The blur is skipped when
            // the result is zero.
            if (data.MaxRun <= 2) data.MaxRun = 1;
            else if (data.MaxRun == 3) data.MaxRun = 2;
            else if (data.MaxRun <= 7) data.MaxRun = 3;
            else data.MaxRun /= 2;
            //Ensure that the radius does not exceed half of the height or width of the image
            var r = Math.Min(data.MaxRun, ((Math.Min(data.ColumnCount, data.RowCount) - 1) / 2));
            if (r > 0) BitmapBlur.Blur(image, r, 3, 3);

        }

        /// <summary>
        /// Switches the Graphics between AntiAlias and None smoothing. No other smoothing mode is
        /// ever set here.
        /// </summary>
        void SetAntiAliasing(Graphics g, bool value)
        {
            if (value)
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            else
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
        }

        /// <summary>
        /// Draws a shape and its sibling figures either straight onto this.graphics (margin without
        /// shadow) or into a new bitmap. In direct mode the return value is always null. In bitmap
        /// mode the bitmap is returned only if something was actually filled or stroked, and offset
        /// tells where its top-left pixel belongs. The caller keeps ownership of alternateFill,
        /// which is never disposed here.
        /// </summary>
        Bitmap RenderGeometryToBitmap(bool fill, bool line, bool shadow, bool margin, ShapeDrawing drawing, out Point offset, System.Drawing.Brush alternateFill = null, double viewAngle = 0)
        {
            offset = new Point();
            // marginを考慮したbounds
            var rf = GetShapeBounds(drawing, !line, viewAngle, true, margin);
            // marginを考慮しないbounds
            var rf2 = GetShapeBounds(drawing, !line, viewAngle, false, false);

            // A zero-width or zero-height bounds yields null and draws nothing.
            if (rf.Width == 0 || rf.Height == 0)
            {
                return null;
            }

            var smoothingMode = SmoothingMode.AntiAlias;
            // The current clip is captured before any change, so direct mode can restore it
            // exactly with CombineMode.Replace at the end.
            var clip = this.graphics.Clip;
            var isdraw = false;

            Graphics g;
            Bitmap ret = null;

            // In direct mode the caller's smoothing mode is saved here and restored after drawing.
            // A text block clipped by its parent narrows the clip to the parent's span on each
            // clipped axis.
            if (margin && !shadow)
            {
                g = graphics;
                smoothingMode = g.SmoothingMode;
                // テキストが親でクリップされる場合、クリップ範囲を親に合わせる
                if (drawing.IsTextBlock && (drawing.HorizontalClipped || drawing.VerticalClipped))
                {
                    var pb = drawing.Parent.Bounds;
                    if (drawing.HorizontalClipped)
                    {
                        rf2.X = (float)pb.X;
                        rf2.Width = (float)pb.Width;
                    }
                    if (drawing.VerticalClipped)
                    {
                        rf2.Y = (float)pb.Y;
                        rf2.Height = (float)pb.Height;
                    }

                    // 親が回転をしている場合
                    if (drawing.Parent is ShapeDrawing parentShape && parentShape.ViewAngle != 0)
                    {
                        // 回転後の範囲を調べる
                        var cp = GeometryHelper.Rotate(new Rectangle(rf2.X, rf2.Y, rf2.Right, rf2.Bottom), parentShape.ViewAngle * Math.PI / 180, pb.X + pb.Width / 2, pb.Y + pb.Height / 2);
                        // When the parent is rotated, the clip becomes the axis-aligned box around
                        // the four rotated corners. The rotation is about the parent's centre, and
                        // the parent's ViewAngle is converted from degrees.
                        GeometryHelper.MinMax(cp, out var cpx1, out var cpx2, out var cpy1, out var cpy2);
                        rf2 = new RectangleF((float)cpx1, (float)cpy1, (float)(cpx2 - cpx1), (float)(cpy2 - cpy1));
                    }

                    // Intersect keeps any clip already in force, so text never draws outside it.
                    g.SetClip(rf2, CombineMode.Intersect);
                }
            }
            else
            {
                // レンダリング位置のオフセットを計算
                var l = Math.Min(7680, (int)(Math.Ceiling(rf.Right) - Math.Floor(rf.X)) + 2);
                var t = Math.Min(7680, (int)(Math.Ceiling(rf.Bottom) - Math.Floor(rf.Y)) + 2);
                // The bitmap is the bounds rounded outward plus two pixels, capped at 7680 per
                // side, and the transform maps rf.X to pixel 1 so a one-pixel border stays free.
                // For rf.X 10.3 and rf.Right 50.6 the width is 51 - 10 + 2 = 43, and dx is -9.3.
                var dx = -rf.X + 1.0f;
                var dy = -rf.Y + 1.0f;
                if (drawing.IsTextBlock)
                {
                    var shapeRect = drawing.Bounds;
                    if (drawing.HorizontalClipped || drawing.VerticalClipped)
                    {
                        var pb = drawing.Parent.Bounds;
                        if (drawing.HorizontalClipped)
                        {
                            // For a clipped text block the bitmap covers only the part inside the
                            // parent, one pixel wider on each side but never below zero or beyond
                            // the parent's width. dx is then the negated left edge.
                            var x1 = Math.Max(rf.X - 1, 0);
                            var x2 = Math.Min(rf.Right + 1, pb.Width);
                            dx = -x1;
                            l = (int)(Math.Ceiling(x2) - Math.Floor(x1));
                        }
                        if (drawing.VerticalClipped)
                        {
                            var y1 = Math.Max(rf.Y - 1, 0);
                            var y2 = Math.Min(rf.Bottom + 1, pb.Height);
                            dy = -y1;
                            t = (int)(Math.Ceiling(y2) - Math.Floor(y1));
                        }
                    }
                    // The offset of a text block is relative to its own Bounds location, so its
                    // shape X and Y are taken off.
                    offset = new Point(-dx - shapeRect.X, -dy - shapeRect.Y);
                }
                else
                {
                    // The offset is the bitmap's origin in drawing space, for example 9.3 when
                    // rf.X is 10.3.
                    offset = new Point(-dx, -dy);
                }

                ret = new Bitmap(l, t);
                g = Graphics.FromImage(ret);
                g.TranslateTransform(dx, dy);
            }
            // Picture wrappers are handled apart: they get forced anti-aliasing unless they are an
            // unrotated rounded rectangle, and they are drawn once before the extrusion loop.
            bool textOnly = drawing is ImageDrawingWrapper;
            var s = drawing._shape;
            bool antiAliasForcibly = false;

            if (textOnly && s != null)
            {
                if ((s.AutoShapeType != AutoShapeType.RoundedRectangle || drawing.ViewAngle != 0.0)
                    && (s.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Picture
                    || s.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.LinkedPicture))
                {
                    antiAliasForcibly = true;
                }
            }

            var antiAlias = drawing.AntiAlias | antiAliasForcibly;

            SetAntiAliasing(g, antiAlias);

            var sibilingCount = drawing.SiblingCount;
            var fillBrush = drawing.Fill;
            var strokeStroke = drawing.Stroke;

            System.Drawing.Brush gfil = null;
            System.Drawing.Pen gpen = null;

            if (fill)
            {
                // A missing fill or a GroupBrush falls back to alternateFill, which may be null.
                // The fill is then skipped, but sibling figures can still use their own brushes.
                if (fillBrush == null || fillBrush is GroupBrush)
                {
                    gfil = alternateFill == null ? null : (System.Drawing.Brush)alternateFill;
                }
                else
                {
                    gfil = CreateShapeBrush(workbook, fillBrush, drawing, false, ShowColor, Color.White);
                }
            }
            if (line && strokeStroke != null)
            {
                gpen = CreateGdiPen(workbook, strokeStroke, default(RectangleF), drawing, false, ZoomScale, ShowColor, Color.Black);
            }

            // In the transparent pass, a shape with nothing visible gets a placeholder. Ordinary
            // shapes get a semi-transparent white fill (alpha 153) and a 1-pixel dark gray
            // outline, and pictures get only an outline pen.
            if (UseTransparentPass)
            {
                if ((gpen == null && gfil == null) || ((strokeStroke != null && strokeStroke.Visible == false) && (fillBrush != null && fillBrush.Visible == false)))
                {
                    if (!textOnly)
                    {
                        gfil = new SolidBrush(Color.FromArgb(153, Color.White));
                        gpen = new System.Drawing.Pen(Color.DarkGray, 1.0f);
                    }
                    else
                    {
                        gpen = new System.Drawing.Pen(Color.FromArgb(-2894893));
                    }
                }
            }

            // 3D回転パスを取得
            var lo = drawing.LongitudeOffset;
            var la = drawing.LatitudeOffset;
            var angle = drawing.ViewAngle;
            var rot = drawing.ThreeDRotation;
            // The path includes the 3D longitude, latitude, view angle and rotation. It may be the
            // drawing's cached _gp, which is why disposal later compares references.
            var path = GetShapePath(drawing, lo, la, angle, rot, drawing.Bounds, drawing.Bounds, margin);
            // extrusionの有無を切り替えて２回描画する
            var extrusion3D = true;
            var doAgain = false;
            if (textOnly)
            {
                this.DrawGeometry2(g, drawing, gfil, strokeStroke, gpen, path, fill, ref isdraw);
            }
            // The loop runs at most twice. The first pass draws only figures with Extrusion3D set
            // and flags any that differ, and a second pass with extrusion3D false draws those, so
            // extruded figures are painted beneath flat ones.
            do
            {
                if (drawing.Extrusion3D != extrusion3D)
                {
                    // 立体表示と非表示が混在している場合、もう一度非立体表示でループを回す
                    doAgain = true;
                }
                else
                {
                    if (!textOnly)
                    {
                        this.DrawGeometry2(g, drawing, gfil, strokeStroke, gpen, path, fill, ref isdraw);
                    }
                }
                for (int j = 0; j < sibilingCount; j++)
                {
                    // Siblings are drawn with the main drawing's Bounds as the reference frame, so
                    // they share its coordinates and 3D rotation.
                    var drawing2 = (ShapeDrawing)drawing.GetSibling(j);
                    if (drawing2.Extrusion3D != extrusion3D)
                    {
                        doAgain = true;
                        continue;
                    }
                    var path2 = GetShapePath(drawing2, lo, la, angle, rot, drawing.Bounds, drawing.Bounds, margin);

                    if (fill && drawing2.FillMode != GeometryFillMode.None)
                    {
                        System.Drawing.Brush gfil2 = null;
                        var fillBrush2 = drawing2.Fill;
                        if (fillBrush2 == null)
                        {
                            // A sibling without its own fill reuses a clone of the main brush. The
                            // clone is disposed after each fill, while the main brush survives for
                            // later siblings.
                            gfil2 = (System.Drawing.Brush)gfil?.Clone();
                        }
                        else
                        {
                            gfil2 = CreateShapeBrush(workbook, fillBrush2, drawing2, false, ShowColor, default(Color));
                        }
                        if (gfil2 != null)
                        {
                            this.FillPathWithMode(g, gfil2, path2, drawing2.FillMode);

                            isdraw = true;
                            gfil2.Dispose();
                        }
                        else
                        {
                            // For pictures, FillPathWithMode is still called with a null brush
                            // when no sibling brush exists.
                            if (textOnly) this.FillPathWithMode(g, null, path2, drawing2.FillMode);
                        }
                    }
                    if (line && drawing2.IsStrokeAvailable)
                    {
                        System.Drawing.Pen gpen2 = null;
                        var strokeStroke2 = drawing2.Stroke;
                        if (strokeStroke2 == null)
                        {
                            // A sibling without its own stroke clones the main pen. Its smoothing
                            // follows the sibling's AntiAlias flag and is restored after DrawPath.
                            gpen2 = (System.Drawing.Pen)gpen?.Clone();
                        }
                        else
                        {
                            gpen2 = CreateGdiPen(workbook, strokeStroke2, default(RectangleF), drawing2, false, ZoomScale, ShowColor, Color.Black);
                        }
                        if (gpen2 != null)
                        {
                            var sm = g.SmoothingMode;
                            if (drawing2.AntiAlias)
                            {
                                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            }
                            else
                            {
                                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                            }

                            g.DrawPath(gpen2, path2);

                            g.SmoothingMode = sm;
                            isdraw = true;

                            gpen2.Dispose();
                        }
                    }
                    // Paths cached on the drawing (_gp) are kept, and only freshly built paths are
                    // disposed.
                    if (!ReferenceEquals(path2, drawing2._gp)) path2.Dispose();
                }
                if (extrusion3D && doAgain)
                {
                    extrusion3D = false;

                    continue;
                }
                break;
            } while (true);

            if (!ReferenceEquals(path, drawing._gp)) path.Dispose();
            // gfil is disposed only if it is not the caller-owned alternateFill instance.
            if (!ReferenceEquals(gfil, alternateFill)) gfil?.Dispose();
            gpen?.Dispose();
            // Direct mode restores smoothing and clip on the shared graphics. Bitmap mode disposes
            // the Graphics it created.
            if (margin && !shadow)
            {
                g.SmoothingMode = smoothingMode;
                g.SetClip(clip, CombineMode.Replace);
            }
            else
            {
                g.Dispose();
            }
            // isdraw stays false when no fill, stroke or picture was drawn, and then the empty
            // bitmap is released and null returned.
            if (isdraw)
                return ret;

            ret?.Dispose();
            return null;
        }

        /// <summary>
        /// Builds a new path from the rotated points, keeping the original point types and fill
        /// mode.
        /// </summary>
        static GraphicsPath RotateGraphicsPath(GraphicsPath path, GrapeCity.Spreadsheet.Drawing.Rotation rotation, float cameraX, float cameraY)
        {
            var pd = path.PathData;
            var points = RotatePoints(pd.Points, rotation, cameraX, cameraY);
            return new GraphicsPath(points, pd.Types, path.FillMode);
        }

        /// <summary>
        /// Rotates each point about (cameraX, cameraY) and drops the depth, which is a flat
        /// projection of a 3D rotation. The array passed in is overwritten and returned.
        /// </summary>
        internal static PointF[] RotatePoints(PointF[] points, GrapeCity.Spreadsheet.Drawing.Rotation rotation, float cameraX, float cameraY)
        {
            double lonRad = rotation.Longitude * (Math.PI / 180.0);
            double latRad = rotation.Latitude * (Math.PI / 180.0);
            // Revolution is negated, so a positive revolution turns the opposite way to the raw
            // roll angle.
            double revRad = -rotation.Revolution * (Math.PI / 180.0);

            // Longitude maps to yaw (about Y), latitude to pitch (about X) and revolution to roll
            // (about Z), each in radians.
            var quaternionLon = System.Numerics.Quaternion.CreateFromYawPitchRoll((float)lonRad, 0.0f, 0.0f);
            var quaternionLat = System.Numerics.Quaternion.CreateFromYawPitchRoll(0.0f, (float)latRad, 0.0f);
            var quaternionRev = System.Numerics.Quaternion.CreateFromYawPitchRoll(0.0f, 0.0f, (float)revRad);

            // Quaternion.Concatenate applies its first argument first, so the order is longitude,
            // then latitude, then revolution.
            var quaternion = Quaternion.Concatenate(Quaternion.Concatenate(quaternionLon, quaternionLat), quaternionRev);

            int pointCount = points.Length;
            for (int i = 0; i < pointCount; i++)
            {
                // Points are moved so the camera point is the origin before rotating and moved
                // back after. A point at the camera stays put.
                var vec3 = new System.Numerics.Vector3(points[i].X - cameraX, points[i].Y - cameraY, 0.0f);
                var vec3Trans = System.Numerics.Vector3.Transform(vec3, quaternion);
                points[i] = new PointF(vec3Trans.X + cameraX, vec3Trans.Y + cameraY);
            }
            return points;
        }

        /// <summary>
        /// Fills the path, draws the picture content for picture wrappers, and strokes the outline.
        /// isdraw is set whenever one of these branches runs.
        /// </summary>
        void DrawGeometry2(Graphics g, ShapeDrawing drawing, System.Drawing.Brush gfil, GrapeCity.Drawing.Pen strokeStroke, System.Drawing.Pen gpen, GraphicsPath path, bool fill, ref bool isdraw)
        {
            var matrix1 = drawing._matrix;
            var picture = drawing as ImageDrawingWrapper;
            // In the transparent pass a picture's path fill is skipped, yet isdraw is still set.
            if (gfil != null && drawing.FillMode != GeometryFillMode.None)
            {
                if (picture == null || !UseTransparentPass) this.FillPathWithMode(g, gfil, path, drawing.FillMode);
                isdraw = true;
            }
            bool isPicture = false;
            if (picture != null && fill)
            {

                // The transform is saved and restored around DrawPictureShape so any transform it
                // leaves behind does not affect the outline.
                var matrix = g.Transform;
                isPicture = DrawPictureShape(g, picture, drawing.Bounds, null, true);
                g.Transform = matrix;
                isdraw = true;
            }
            // When DrawPictureShape returns true, or for non-pictures, the outline follows the
            // path. Otherwise a rectangle outline is drawn around the picture.
            if (gpen != null && drawing.IsStrokeAvailable)
            {
                // アウトライン描画
                if (isPicture || picture == null)
                {
                    g.DrawPath(gpen, path);
                }
                else
                {
                    // The rectangle outline is clipped to the unrotated shape bounds and drawn
                    // from the origin at the picture's size.
                    var shapeRect = this.GetShapeBounds(drawing, false, 0, true, false);
                    var oldClip = g.Clip;
                    g.SetClip(shapeRect, CombineMode.Intersect);
                    var rect = picture.Bounds;
                    rect.Location = new Point();
                    // Pens 2 or more pixels wide widen the rectangle by half their width on every
                    // side, so 4-pixel pens add 2.
                    if (gpen.Width >= 2)
                    {
                        // 線幅の半分だけ矩形を広げる
                        var d = gpen.Width / 2.0;
                        rect.Inflate(d, d);
                    }
                    rect.Round();

                    // The drawing's own matrix is applied for the rectangle, and the prior
                    // transform is restored and disposed afterwards.
                    Matrix tmat = null;
                    if (matrix1 != null)
                    {
                        tmat = g.Transform;
                        g.MultiplyTransform(matrix1);
                    }

                    // Bevel or round joins are drawn anti-aliased, and other joins with no
                    // smoothing.
                    var isTransformed = gpen.LineJoin == LineJoin.Bevel || gpen.LineJoin == LineJoin.Round;
                    var smde = g.SmoothingMode;
                    if (isTransformed) g.SmoothingMode = SmoothingMode.AntiAlias;
                    else g.SmoothingMode = SmoothingMode.None;
                    g.DrawRectangle(gpen, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                    if (tmat != null)
                    {
                        g.Transform = tmat;
                        tmat.Dispose();
                    }

                    g.Clip = oldClip;
                    g.SmoothingMode = smde;
                }
                isdraw = true;
            }
        }

        /// <summary>
        /// A null pen draws nothing. Smoothing is changed and restored only when the context's
        /// AntiAlias is on.
        /// </summary>
        public void DrawLine(GrapeCity.Drawing.Pen pen, GrapeCity.Drawing.Point point1, GrapeCity.Drawing.Point point2)
        {
            if (pen == null) return;
            var x1 = (float)point1.X;
            var y1 = (float)point1.Y;
            var x2 = (float)point2.X;
            var y2 = (float)point2.Y;
            // The pen gets the line's bounding box, normalised so that width and height are never
            // negative. A horizontal line gives a zero-height box.
            var rect = new System.Drawing.RectangleF(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
            var gpen = CreateGdiPen(workbook, pen, rect, null, false, 1, ShowColor, Color.Black);
            if (gpen != null)
            {
                var smoothingMode = graphics.SmoothingMode;
                if (AntiAlias) graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.DrawLine(gpen, x1, y1, x2, y2);
                if (AntiAlias) graphics.SmoothingMode = smoothingMode;

                gpen.Dispose();
            }
        }

        /// <include file='doc/GdiPlusDrawingContext.xml' path='doc/Method[@name="DrawRectangle1"]/*'/>
        public void DrawRectangle(GrapeCity.Drawing.Brush brush, GrapeCity.Drawing.Pen pen, GrapeCity.Drawing.Rectangle rect)
        {
            this.FillAndStrokeRectangle(graphics, brush, pen, rect);
        }
        /// <summary>
        /// Fills and then strokes the rectangle on the given Graphics. A null brush or pen skips
        /// that step, and each GDI+ object is disposed after use.
        /// </summary>
        void FillAndStrokeRectangle(Graphics g, GrapeCity.Drawing.Brush brush, GrapeCity.Drawing.Pen pen, GrapeCity.Drawing.Rectangle rect)
        {
            if (brush != null)
            {
                var rf = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                var brush2 = CreateBrushWithOptions(workbook, brush, rf, null, ShowColor, System.Drawing.Color.White);
                if (brush2 != null)
                {
                    g.FillRectangle(brush2, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                    brush2.Dispose();
                }
            }
            if (pen != null)
            {
                var rf = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                var gpen = CreateGdiPen(workbook, pen, rf, null, false, 1, ShowColor, Color.Black);
                if (gpen != null)
                {
                    // With an Outset pen the rectangle is enlarged by half the pen width on each
                    // side before stroking, so a 4-pixel pen grows it by 2.
                    if (gpen.Alignment == PenAlignment.Outset)
                    {
                        var d = (float)gpen.Width / 2;
                        // 線が外側の場合には矩形を広げる
                        rect.Inflate(d, d);
                    }
                    g.DrawRectangle(gpen, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                    gpen.Dispose();
                }
            }
        }

        /// <include file='doc/GdiPlusDrawingContext.xml' path='doc/Method[@name="DrawRoundedRectangle01"]/*'/>
        public void DrawRoundedRectangle(GrapeCity.Drawing.Brush brush, GrapeCity.Drawing.Pen pen, GrapeCity.Drawing.Rectangle rect, double radiusX, double radiusY)
        {
            // Radii under 0.5 on either axis fall back to a square-cornered DrawRectangle.
            if (radiusX >= 0.5 && radiusY >= 0.5)
            {
                // 座標を整数に丸める
                rect.Round();

                // All four corners are rounded, using the integer-rounded edges.
                var path = this.CreateRoundedRectanglePath((float)rect.Left, (float)rect.Top, (float)rect.Right, (float)rect.Bottom, (float)radiusX, (float)radiusY, true, true, true, true);
                var g = graphics;
                var sm = g.SmoothingMode;
                // Smoothing is forced to AntiAlias for the curves and put back before returning.
                g.SmoothingMode = SmoothingMode.AntiAlias;
                var rf = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                if (brush != null)
                {
                    var brush2 = this.CreateBrush(brush, rf, null);
                    if (brush2 != null)
                    {
                        g.FillPath(brush2, path);
                        brush2.Dispose();
                    }
                }
                if (pen != null)
                {
                    var pen2 = this.CreatePen(pen, rf, null, false, ShowColor);
                    if (pen2 != null)
                    {
                        g.DrawPath(pen2, path);
                        pen2.Dispose();
                    }
                }
                path.Dispose();
                g.SmoothingMode = sm;
                return;
            }
            this.DrawRectangle(brush, pen, rect);
        }

        /// <summary>
        /// Builds a closed path clockwise from the top-left, with each corner either a quarter arc
        /// or square. A straight edge is added explicitly only when a neighbouring corner is
        /// square. Between two rounded corners, the next AddArc joins the figure with a line from
        /// the previous arc's end. CloseFigure supplies the left edge.
        /// </summary>
        private GraphicsPath CreateRoundedRectanglePath(float minX, float minY, float maxX, float maxY, float sRadX, float sRadY, bool leftTop, bool rightTop, bool rightBottom, bool leftBottom)
        {
            var p = new GraphicsPath();

            // 左上コーナーの四分円
            System.Drawing.PointF now;
            // GDI+ angles run clockwise from the positive X axis because Y grows downward, so 180
            // to 270 degrees is the top-left quarter.
            if (leftTop)
            {
                var r = new RectangleF(minX, minY, 2 * sRadX, 2 * sRadY);
                p.AddArc(r, 180f, 90f);
                now = new PointF(minX + sRadX, minY);
            }
            else
            {
                now = new PointF(minX, minY);
            }

            // 左上のコーナーから右上のコーナーまで直線を結ぶ
            if (!leftTop || !rightTop)
            {
                // With rightTop rounded, the top edge stops where that arc begins. For maxX 100
                // and radius 10 that is x = 90.
                System.Drawing.PointF next;
                if (rightTop)
                {
                    var nx = maxX - sRadX;
                    next = new PointF(nx, minY);
                }
                else
                {
                        next = new PointF(maxX, minY);
                }
                p.AddLine(now, next);
            }
            // 右上のコーナー
            if (rightTop)
            {
                // The arc's box is twice the radius, anchored in the corner. For maxX 100 and
                // radius 10 it spans x 80 to 100.
                var r = new RectangleF(maxX - 2 * sRadX, minY, 2 * sRadX, 2 * sRadY);
                p.AddArc(r, 270f, 90f);
                now = new PointF(maxX, minY + sRadY);
            }
            else
            {
                now = new PointF(maxX, minY);
            }

            // 右上のコーナーから右下のコーナーまで直線を結ぶ
            if (!rightTop || !rightBottom)
            {
                System.Drawing.PointF next;
                if (rightBottom)
                {
                    var ny = maxY - sRadY;
                    next = new PointF(maxX, ny);
                }
                else
                {
                    next = new PointF(maxX, maxY);
                }
                p.AddLine(now, next);
            }

            // 右下のコーナー
            if (rightBottom)
            {
                var r = new RectangleF(maxX - 2 * sRadX, maxY - 2 * sRadY, 2 * sRadX, 2 * sRadY);
                // Sweeping 90 degrees from 0 traces the bottom-right quarter, ending at (maxX -
                // radius, maxY).
                p.AddArc(r, 0f, 90f);
                now = new PointF(maxX - sRadX, maxY);
            }
            else
            {
                now = new PointF(maxX, maxY);
            }

            // 右下のコーナーから左下のコーナーまで直線を結ぶ
            if (!rightBottom || !leftBottom)
            {
                System.Drawing.PointF next;
                if (leftBottom)
                {
                    var nx = minX + sRadX;
                    next = new PointF(nx, maxY);
                }
                else
                {
                    next = new PointF(minX, maxY);
                }
                p.AddLine(now, next);
            }

            // 左下のコーナー
            if (leftBottom)
            {
                var r = new RectangleF(minX, maxY - 2 * sRadY, 2 * sRadX, 2 * sRadY);
                p.AddArc(r, 90f, 90f);
                now = new PointF(minX, maxY - sRadY);
            }
            else
            {
                now = new PointF(minX, maxY);
            }

            // Closing the figure draws the left edge back to the first point, whether that is the
            // start of the top-left arc or (minX, minY).
            p.CloseFigure();
            return p;
        }
        #endregion
    }
}
