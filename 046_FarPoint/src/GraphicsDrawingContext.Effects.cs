/*
 * Turns an already rendered shape bitmap into larger 32-bit ARGB bitmaps that carry a glow, an
 * outer shadow or a reflection, and merges a shape's text and child bitmaps into one bitmap. Each
 * effect method takes the shape image and a by-ref position. It builds a new canvas big enough for
 * both the shape and the effect, then rewrites the position so that it names where that canvas
 * sits. Shadow geometry runs from ApplyShadow through RotateShadowPoints and TransformShadowPoints
 * into BuildSkewMatrix, whose matrix skews, scales and offsets the shadow's corner points.
 * ApplyReflection fades its mirrored copy with ApplyAlphaGradient, and RenderShape and RenderChild
 * share one accumulating bitmap and position while merging children.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing.Effects;
using System;
using System.Linq;
using System.Drawing;
using System.Security;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Native;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;

internal sealed partial class GraphicsDrawingContext : IDrawingContext
{
    /// <summary>
    /// Pads the image by the glow length on every side and feeds the padded alpha values to four
    /// directional sweeps. It then recolours each pixel from its resulting distance, box-blurs the
    /// result and, unless noDraw is set, redraws the shape on top. A null image gives null. A
    /// radius that rounds to 0, directly or after text scaling, returns the same img instance with
    /// pos untouched.
    /// </summary>
    [SecuritySafeCritical()]
    private Bitmap ApplyGlow(ShapeVisual source, Workbook wb, Bitmap img, GlowEffect dse, ref Point pos, bool noDraw = false)
    {
        if (img == null)
            return null;
        GraphicsDrawingContext.DistanceMap ctx = new GraphicsDrawingContext.DistanceMap();
        // Math.Round without a mode rounds halves to even, so a radius of 2.5 gives 2 and 3.5
        // gives 4.
        ctx.MaxRunLength = (int)Math.Round(dse.Radius);
        if (ctx.MaxRunLength == 0)
            return img;

        // For text the length is scaled by FontSizeValue / 50 and truncated, so radius 10 at size
        // 11 gives 2. A small font can drop it to 0, which the next check returns on.
        if (source.IsTextChild())
            ctx.MaxRunLength = (int)(ctx.MaxRunLength * source.FontSizeValue / 50d);
        if (ctx.MaxRunLength == 0)
            return img;
        double max = ctx.MaxRunLength;

        // The canvas grows by the glow length on each side: a 100x50 image with length 6 gives
        // 112x62, and the image is drawn at (6,6).
        ctx.Columns = img.Width + ctx.MaxRunLength * 2;
        ctx.Rows = img.Height + ctx.MaxRunLength * 2;
        System.Drawing.Color gdiColor = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(dse.Color, wb);
        // With ShowColor off the glow colour is turned grey, in the same way the shadow colour is.
        if (!ShowColor)
            gdiColor = ToGrayscaleColor(gdiColor);

        const System.Drawing.Imaging.PixelFormat PixelFormat32bppARGB = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
        const System.Drawing.Imaging.ImageLockMode ReadWrite = System.Drawing.Imaging.ImageLockMode.ReadWrite;

        Bitmap bm = CreateBitmap(ctx.Columns, ctx.Rows, PixelFormat32bppARGB);
        using (Graphics g = Graphics.FromImage(bm))
            g.DrawImage(img, ctx.MaxRunLength, ctx.MaxRunLength, img.Width, img.Height);

        // The whole canvas is locked as 32bppArgb, so each uint is one pixel, and the stride in
        // pixels is the byte stride shifted right by 2.
        System.Drawing.Imaging.BitmapData bd = bm.LockBits(new System.Drawing.Rectangle(0, 0, ctx.Columns, ctx.Rows), ReadWrite, PixelFormat32bppARGB);
        unsafe
        {
            uint* pb = (uint*)bd.Scan0;
            int stride = bd.Stride >> 2;
            ctx.Occupied = new uint[ctx.Rows][];
            ctx.Distances = new double[ctx.Rows][];
            for (int row = 0; row < ctx.Rows; row++)
            {
                ctx.Occupied[row] = new uint[ctx.Columns];
                ctx.Distances[row] = new double[ctx.Columns];
                for (int col = 0; col < ctx.Columns; col++)
                {
                    // Occupied keeps only the top byte of each pixel, which is its alpha (0..255).
                    // Every distance starts at MaxRunLength, the value that later maps to no glow.
                    ctx.Occupied[row][col] = pb[row * stride + col] >> 24;
                    ctx.Distances[row][col] = ctx.MaxRunLength;
                }
            }
            // With pass fixed at 1, the four groups use the angles 0, π/4, π/2 and 3π/4. They
            // sweep horizontal lines, one diagonal, vertical lines and the other diagonal. s is 1
            // for the axis sweeps and about 0.707 for the diagonal ones.
            const int pass = 1;
            double step = Math.PI / 4 / pass;
            for (int i = 0; i < pass; i++)
            {
                double angle = step * i;
                double s = Math.Abs(Math.Cos(angle));
                // At angle 0 every offsetX is 0, so left runs from 0 to Rows-1 and each row gets
                // one sweep.
                int[] offsetX = new int[ctx.Columns];
                for (int x = 0; x < ctx.Columns; x++)
                    offsetX[x] = (int)Math.Round(x * Math.Tan(angle));
                for (int left = -offsetX[ctx.Columns - 1]; left < ctx.Rows; left++)
                    SweepDistanceX(offsetX, left, s, ref ctx);
            }
            // At π/4, offsetY[y] equals y, so top runs from -(Rows-1) to Columns-1 and every
            // diagonal that touches the canvas is swept.
            for (int i = 0; i < pass; i++)
            {
                double angle = step * (i + pass);
                double s = Math.Abs(Math.Sin(angle));
                int[] offsetY = new int[ctx.Rows];
                for (int y = 0; y < ctx.Rows; y++)
                    offsetY[y] = (int)Math.Round(y / Math.Tan(angle));
                for (int top = -offsetY[ctx.Rows - 1]; top < ctx.Columns; top++)
                    SweepDistanceY(offsetY, top, s, ref ctx);
            }
            // At π/2 the tangent is huge, so every offsetY rounds to 0 and the sweeps go column by
            // column, counting down from Columns.
            for (int i = 0; i < pass; i++)
            {
                double angle = step * (i + pass * 2);
                double s = Math.Abs(Math.Sin(angle));
                int[] offsetY = new int[ctx.Rows];
                for (int y = 0; y < ctx.Rows; y++)
                    offsetY[y] = (int)Math.Round(y / Math.Tan(angle));
                for (int top = ctx.Columns - offsetY[ctx.Rows - 1]; top >= 0; top--)
                    SweepDistanceY(offsetY, top, s, ref ctx);
            }
            // At 3π/4 the tangent is -1 and offsetX[x] is -x, so left starts at Rows+Columns-1 and
            // counts down to 0.
            for (int i = 0; i < pass; i++)
            {
                double angle = step * (i + pass * 3);
                double s = Math.Abs(Math.Cos(angle));
                int[] offsetX = new int[ctx.Columns];
                for (int x = 0; x < ctx.Columns; x++)
                    offsetX[x] = (int)Math.Round(x * Math.Tan(angle));
                for (int left = ctx.Rows - offsetX[ctx.Columns - 1]; left >= 0; left--)
                    SweepDistanceX(offsetX, left, s, ref ctx);
            }

            // Every pixel is overwritten with the glow RGB and the glow alpha scaled by s. The
            // shape pixels are lost here and are put back only by the redraw further down.
            uint ocolor = (uint)gdiColor.ToArgb();
            uint alpha = ocolor >> 24;
            for (int row = 0; row < ctx.Rows; row++)
            {
                for (int col = 0; col < ctx.Columns; col++)
                {
                    int pixel = row * stride + col;
                    double s;
                    // A distance under 1 gives full alpha, and one at or beyond max gives 0.
                    // Between them a logistic curve centred on (max+1)/2 applies. With max 10,
                    // d=5.5 gives s=0.5, so alpha 255 becomes 127; d=8 gives s≈0.023.
                    if (ctx.Distances[row][col] < 1)
                        s = 1;
                    else if (ctx.Distances[row][col] >= max)
                        s = 0;
                    else
                        s = 1 / (1 + Math.Pow(Math.E, (ctx.Distances[row][col] - (max + 1) / 2) / max * 15));
                    pb[pixel] = ((uint)(s * alpha) << 24) | (ocolor & 0x00FFFFFF);
                }
            }
        }
        // The bits must be unlocked before BoxBlur and Graphics.FromImage touch the bitmap.
        bm.UnlockBits(bd);

        const int BlurLibPasses = 3;

        // The blur size is a quarter of the glow length, capped by half the smaller side less one.
        // Length 12 on 112x62 gives min(3, 30) = 3. A length under 4 gives 0, and then no blur is
        // done.
        int t = Math.Min(ctx.MaxRunLength / 4, (Math.Min(ctx.Columns, ctx.Rows) - 1) / 2);
        if (t > 0)
            FarPoint.Win.Spread.BitmapEffects.BoxBlur(bm, t, BlurLibPasses, BlurLibPasses);

        // Drawing the image again at the same pad offset puts the unblurred shape over its own
        // glow. With noDraw only the glow is returned.
        if (!noDraw)
        {
            using (Graphics g = Graphics.FromImage(bm))
                g.DrawImage(img, ctx.MaxRunLength, ctx.MaxRunLength, img.Width, img.Height);
        }

        // Moving pos up and left by the pad keeps the original pixels at their old place on
        // screen.
        pos.Offset(-ctx.MaxRunLength, -ctx.MaxRunLength);
        return bm;
    }

    /// <summary>
    /// Returns img unchanged for a one-axis 3D flip or when AddGlow hands back the same bitmap.
    /// Otherwise it draws the AddGlow result as a parallelogram on a canvas covering both the
    /// shadow and the shape, with the shape on top unless noDraw is set. Perspective presets add a
    /// second, lighter copy.
    /// </summary>
    private Bitmap ApplyShadow(Workbook wb, Bitmap img, OuterShadowEffect oss, Rectangle bounds, ref Point pos, ShapeVisual source, bool noDraw = false)
    {
        if (img == null)
            return null;
        Rotation rt = source.ThreeDRotation;
        // A shape with exactly one of Longitude and Latitude in 90..270 gets no shadow. Longitude
        // 180 with latitude 0 returns img, while both at 180 still draw.
        bool isHFlip = rt.Longitude >= 90 && rt.Longitude <= 270;
        bool isVFlip = rt.Latitude >= 90 && rt.Latitude <= 270;
        if (isHFlip != isVFlip)
            return img;

        // AwayFromZero rounding turns 2.5 into 3. With radius 5, x is 3 and y is 5 in the AddGlow
        // call.
        int radius = (int)Math.Round(oss.Radius, MidpointRounding.AwayFromZero);
        System.Drawing.Color clr = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(oss.Color, wb);
        if (!ShowColor)
            clr = ToGrayscaleColor(clr);
        int x = (int)Math.Round(radius * 0.5, MidpointRounding.AwayFromZero);
        int y = radius;

        Bitmap shadow = FarPoint.Win.Spread.BitmapEffects.AddGlow(img, clr, x, y, 1f);
        if (shadow == img)
            return img;

        // This zoom, which includes DPI, multiplies the shadow distance inside
        // TransformShadowPoints.
        double zoom = Utils.ZoomScaleIncludeDpi(this);
        int width = img.Width;
        int height = img.Height;
        float minX;
        float maxX;
        float minY;
        float maxY;
        float shadowOldX = 0;
        float shadowOldY = 0;
        PointF o1, o2, o3;
        PointF pl1, pr, pl2, pl3;
        int shiftImgBmLeft, shiftImgBmTop;
        if (!rt.IsEmpty())
        {
            // hflip takes FlipVertical and vflip takes FlipHorizontal, and both are passed on in
            // that order to GetShapePath and RotateShadowPoints.
            bool hflip = source.FlipVertical;
            bool vflip = source.FlipHorizontal;
            double rotation = source.RotationAngle;

            System.Drawing.Drawing2D.GraphicsPath gp;
            GetShapePath(source, hflip, vflip, rotation, rt, source.Bounds, source.Bounds, false, out gp, true);
            PointF[] pp = gp.PathPoints;
            GetPointsBounds(pp, out minX, out maxX, out minY, out maxY);

            PointF[] sp;
            // When the shadow rotates with the shape, its points come from the unrotated path,
            // with the 3D rotation given again and its revolution as 360-Revolution. Otherwise
            // they come from the already rotated path, and Revolution is passed as the 2D angle.
            if (oss.RotateWithShape)
            {
                GetShapePath(source, false, false, 0, new Rotation(0, 0, 0), source.Bounds, source.Bounds, false, out gp, true);
                pp = gp.PathPoints;
                sp = RotateShadowPoints(pp, new Rotation(rt.Latitude, rt.Longitude, 360 - rt.Revolution), source.Bounds, bounds, oss, zoom, rotation, hflip, vflip);
            }
            else
                sp = RotateShadowPoints(pp, new Rotation(0, 0, 0), source.Bounds, bounds, oss, zoom, rt.Revolution, hflip, vflip);
            float minx1, maxx1, miny1, maxy1;
            GetPointsBounds(sp, out minx1, out maxx1, out miny1, out maxy1);
            // The canvas size is the image size plus how far the shadow box sticks out past the
            // shape box on each side, truncated. Width 100 with the shadow 8 further left and 3
            // further right gives 111.
            shiftImgBmLeft = width;
            if (minX > minx1)
                shiftImgBmLeft += (int)(minX - minx1);
            if (maxX < maxx1)
                shiftImgBmLeft += (int)(maxx1 - maxX);
            shiftImgBmTop = height;
            if (minY > miny1)
                shiftImgBmTop += (int)(minY - miny1);
            if (maxY < maxy1)
                shiftImgBmTop += (int)(maxy1 - maxY);

            // A shadow that rotates with the shape, or one with no skew and unit scale, keeps the
            // image size at the shadow box's offset. Otherwise the parallelogram is stretched to
            // fill the whole shadow box.
            if (oss.RotateWithShape || (oss.HorizontalSkew == 0 && oss.VerticalSkew == 0 && oss.HorizontalScalingFactor == 1 && oss.VerticalScalingFactor == 1))
            {
                pl1 = new PointF(minx1 - minX, miny1 - minY);

                pr = new PointF(pl1.X + width, pl1.Y);

                pl3 = new PointF(pl1.X, pl1.Y + height);

                pl2 = new PointF(pl1.X + width, pl1.Y + height);
            }
            else
            {
                pl1 = new PointF(minx1 - minX, miny1 - minY);

                pr = new PointF(maxx1 - minX, pl1.Y);

                pl3 = new PointF(pl1.X, maxy1 - minY);

                pl2 = new PointF(maxx1 - minX, maxy1 - minY);
            }

            // shadowOld is where the shape image sits on the canvas. It is nonzero only where the
            // shadow extends left of or above the shape.
            shadowOldX = Math.Max(0, minX - minx1);
            shadowOldY = Math.Max(0, minY - miny1);

            minX = Math.Min(minX, pl1.X);
            maxX = Math.Max(maxX, pr.X);
            minY = Math.Min(minY, pl1.Y);
            maxY = Math.Max(maxY, pl2.Y);

            // o1, o2 and o3 are the upper-left, upper-right and lower-left corners that the
            // three-point Graphics.DrawImage overload maps the shadow bitmap onto.
            o1 = new PointF(pl1.X + shadowOldX, pl1.Y + shadowOldY);
            o2 = new PointF(pr.X + shadowOldX, pr.Y + shadowOldY);
            o3 = new PointF(pl3.X + shadowOldX, pl3.Y + shadowOldY);
        }
        else
        {
            // In this branch the image corners at pos are widened by radius on each side to form
            // the shadow quad. The order is pl1 top-left, pr top-right, pl2 bottom-right and pl3
            // bottom-left, and pp keeps that order.
            PointF ptl = new PointF((float)pos.X, (float)pos.Y);

            PointF ptr = new PointF(ptl.X + width, ptl.Y);

            PointF pbr = new PointF(ptl.X + width, ptl.Y + height);

            PointF pbl = new PointF(ptl.X, ptl.Y + height);

            pl1 = new PointF(ptl.X - radius, ptl.Y - radius);

            pr = new PointF(ptr.X + radius, ptr.Y - radius);

            pl2 = new PointF(pbr.X + radius, pbr.Y + radius);

            pl3 = new PointF(pbl.X - radius, pbl.Y + radius);

            PointF[] pp = new PointF[] { pl1, pr, pl2, pl3 };

            // The points are taken into the shape's unrotated, unflipped frame around its centre,
            // skewed and shifted there, then mapped back. This way the offset and skew follow the
            // shape's rotation.
            if (oss.RotateWithShape && !source.IsTextChild())
            {
                Point cor = new Point(source.Bounds.Width / 2, source.Bounds.Height / 2);
                PointF cenRot = new PointF((float)cor.X, (float)cor.Y);
                bool flipH = source.FlipHorizontal;
                bool flipV = source.FlipVertical;
                double rot = source.RotationAngle;
                float fRot = (float)rot;
                // The anchor bounds are the shape bounds for -rot, mirrored about the centre when
                // flipped. The box of their corners rotated by rot is rotated back by -rot, and
                // bounds is moved so that this box's minimum meets the quad's minimum.
                bounds = GetShapeBounds(source, -rot, false, false);
                if (flipH)
                    bounds.X = 2 * cor.X - bounds.Right;
                if (flipV)
                    bounds.Y = 2 * cor.Y - bounds.Bottom;
                Point[] p = GeometryHelper.Rotate(bounds, rot * Math.PI / 180);
                double minx, maxx, miny, maxy;
                GeometryHelper.MinMax(p, out minx, out maxx, out miny, out maxy);
                Rectangle rect = new Rectangle(minx, miny, maxx, maxy);
                p = GeometryHelper.Rotate(rect, -rot * Math.PI / 180);
                GeometryHelper.MinMax(p, out minx, out maxx, out miny, out maxy);
                // With Append the steps run in written order: centre to origin, rotate by -rot,
                // flip, then back. The inverse below flips before rotating by +rot, which undoes
                // this sequence.
                System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -cenRot.X, -cenRot.Y);
                m.Rotate(-fRot, System.Drawing.Drawing2D.MatrixOrder.Append);
                m.Scale(flipH ? -1 : 1, flipV ? -1 : 1, System.Drawing.Drawing2D.MatrixOrder.Append);
                m.Translate(cenRot.X, cenRot.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
                m.TransformPoints(pp);
                m.Dispose();
                float pminx, pmaxx, pminy, pmaxy;
                GetPointsBounds(pp, out pminx, out pmaxx, out pminy, out pmaxy);
                bounds.Offset(pminx - minx, pminy - miny);
                TransformShadowPoints(oss, bounds, pp, zoom, source.ThreeDRotation);
                // reflect back previous translation
                m = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -cenRot.X, -cenRot.Y);
                m.Scale(flipH ? -1 : 1, flipV ? -1 : 1, System.Drawing.Drawing2D.MatrixOrder.Append);
                m.Rotate(fRot, System.Drawing.Drawing2D.MatrixOrder.Append);
                m.Translate(cenRot.X, cenRot.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
                m.TransformPoints(pp);
                m.Dispose();
            }
            else
            {
                // Text children use the bounds for -RotationAngle; every other shape uses rotation
                // 0.
                double rotation = source.IsTextChild() ? -source.RotationAngle : 0;
                bounds = GetShapeBounds(source, rotation, false, false);
                TransformShadowPoints(oss, bounds, pp, zoom, source.ThreeDRotation);
            }
            pl1 = pp[0];
            pr = pp[1];
            pl2 = pp[2];
            pl3 = pp[3];

            // The box over the shadow and shape corners becomes the canvas. Its minimum is the
            // canvas origin and its size is rounded up, so minX -4.5 and maxX 110.2 give a width
            // of 115.
            GetPointsBounds(new PointF[] { pl1, pr, pl2, pl3, ptl, ptr, pbr, pbl }, out minX, out maxX, out minY, out maxY);

            shadowOldX = ptl.X - minX;
            shadowOldY = ptl.Y - minY;

            o1 = new PointF(pl1.X - minX, pl1.Y - minY);
            o2 = new PointF(pr.X - minX, pr.Y - minY);
            o3 = new PointF(pl3.X - minX, pl3.Y - minY);

            shiftImgBmLeft = (int)Math.Ceiling(maxX - minX);
            shiftImgBmTop = (int)Math.Ceiling(maxY - minY);
        }

        // The shadow is drawn first and the shape on top. The quality settings affect how the
        // stretched shadow is sampled.
        Bitmap bm = CreateBitmap(shiftImgBmLeft, shiftImgBmTop, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        using (Graphics g = Graphics.FromImage(bm))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            g.DrawImage(shadow, new PointF[] { o1, o2, o3 });
            if (!noDraw)
                g.DrawImage(img, shadowOldX, shadowOldY, width, height);
        }
        // Only the intermediate shadow bitmap is disposed; img stays with the caller.
        shadow.Dispose();

        PresetShadowEffect pse = oss as PresetShadowEffect;
        if (pse != null)
        {
            if (pse.PresetShadow == PresetShadow.PerspectiveUpperLeft || pse.PresetShadow == PresetShadow.PerspectiveLowerLeft || pse.PresetShadow == PresetShadow.PerspectiveLowerRight)
            {
                // Each colour channel is raised by 102 and clamped at 255, so R 200 becomes 255
                // and R 50 becomes 152; alpha is kept.
                System.Drawing.Color clr1 = System.Drawing.Color.FromArgb(clr.A, Math.Min(clr.R + 102, 255), Math.Min(clr.G + 102, 255), Math.Min(clr.B + 102, 255));
                Bitmap sh = FarPoint.Win.Spread.BitmapEffects.AddGlow(img, clr1, 0, 0, 1f);
                PointF pl11 = pl1;
                PointF pr1 = pr;
                PointF pl21 = pl2;
                PointF pl31 = pl3;
                float dx1, dy1;
                // Distance and Direction (in degrees) give the shift: distance 10 at direction 0
                // is (10,0). UpperLeft moves the lighter copy by that amount, while LowerLeft and
                // LowerRight move it by (-20,0).
                double dis = oss.Distance;
                double ang = oss.Direction * Math.PI / 180;
                float dx = (float)(dis * Math.Cos(ang));
                float dy = (float)(dis * Math.Sin(ang));
                if (pse.PresetShadow == PresetShadow.PerspectiveUpperLeft)
                {
                    dx1 = dx;
                    dy1 = dy;
                }
                else
                {
                    dx1 = -2 * dx;
                    dy1 = -2 * dy;
                }
                pl11.X += dx1;
                pl11.Y += dy1;
                pr1.X += dx1;
                pr1.Y += dy1;
                pl21.X += dx1;
                pl21.Y += dy1;
                pl31.X += dx1;
                pl31.Y += dy1;
                float minX1, maxX1, minY1, maxY1;

                GetPointsBounds(new PointF[] { pl11, pr1, pl21, pl31 }, out minX1, out maxX1, out minY1, out maxY1);
                // ff and dx2 hold the union's minimum X and Y, and dy2 and v hold its maximum X
                // and Y.
                float ff = Math.Min(minX, minX1);
                float dy2 = Math.Max(maxX, maxX1);
                float dx2 = Math.Min(minY, minY1);
                float v = Math.Max(maxY, maxY1);

                // The union canvas gets the lighter copy first, then the whole shadow-and-shape
                // canvas over it. pos also moves by how far the union reaches left of or above the
                // first canvas.
                Bitmap bm1 = CreateBitmap((int)Math.Ceiling(dy2 - ff), (int)Math.Ceiling(v - dx2), System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                using (Graphics g = Graphics.FromImage(bm1))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.DrawImage(sh, new PointF[] { new PointF(pl11.X - ff, pl11.Y - dx2), new PointF(pr1.X - ff, pr1.Y - dx2), new PointF(pl31.X - ff, pl31.Y - dx2) });
                    g.DrawImage(bm, (int)Math.Round(minX - ff), (int)Math.Round(minY - dx2), bm.Width, bm.Height);
                }
                sh.Dispose();
                bm.Dispose();
                pos.Offset(-shadowOldX - (minX - ff), -shadowOldY - (minY - dx2));
                return bm1;
            }
        }

        // pos moves up and left by the shape's offset inside the canvas.
        pos.Offset(-shadowOldX, -shadowOldY);
        return bm;
    }

    /// <summary>
    /// Applies only the latitude and longitude of rt to the path points about rectBounds' half
    /// size. It then skews, scales and offsets them against newCoord, turns them by the revolution
    /// about newCoord's centre, and finally either re-adds the 2D rotation or mirrors them. It
    /// returns the array RotatePoints produced, after transforming it in place.
    /// </summary>
    internal static PointF[] RotateShadowPoints(PointF[] p, Rotation rt, Rectangle rectBounds, Rectangle newCoord, OuterShadowEffect eff, double zoom, double rotation, bool flipH, bool flipV)
    {
        // With RotateWithShape the 2D rotation is subtracted, so Revolution 30 and rotation 10
        // give 20.
        double angle = eff.RotateWithShape ? rt.Revolution - rotation : rt.Revolution;
        rt = new Rotation(rt.Latitude, rt.Longitude, 0);

        // The centre is half the width and height, ignoring X and Y, so it lies in rectBounds' own
        // origin-based space.
        float cenX = (float)(rectBounds.Width / 2);
        float cenY = (float)(rectBounds.Height / 2);
        PointF[] pp = RotatePoints(p, rt, cenX, cenY);
        TransformShadowPoints(eff, newCoord, pp, zoom, rt);

        if (angle != 0)
        {
            cenX = (float)(newCoord.X + newCoord.Width / 2);
            cenY = (float)(newCoord.Y + newCoord.Height / 2);
            System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -cenX, -cenY);
            m.Rotate(-(float)angle, System.Drawing.Drawing2D.MatrixOrder.Append);
            m.Translate(cenX, cenY, System.Drawing.Drawing2D.MatrixOrder.Append);
            m.TransformPoints(pp);
            m.Dispose();
        }

        // A rotation of 370 gives 10 after the modulo, so the points are turned about their box
        // centre; a rotation of 360 skips this step.
        if (!eff.RotateWithShape && rotation % 360 != 0)
        {
            float minx, maxx, miny, maxy;
            GetPointsBounds(pp, out minx, out maxx, out miny, out maxy);
            cenX = (minx + maxx) / 2;
            cenY = (miny + maxy) / 2;
            System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -cenX, -cenY);
            m.Rotate((float)rotation, System.Drawing.Drawing2D.MatrixOrder.Append);
            m.Translate(cenX, cenY, System.Drawing.Drawing2D.MatrixOrder.Append);
            m.TransformPoints(pp);
            m.Dispose();
        }
        else if (eff.RotateWithShape)
        {
            System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
            m.Translate(-cenX, -cenY, System.Drawing.Drawing2D.MatrixOrder.Append);
            m.Scale(flipV ? -1 : 1, flipH ? -1 : 1, System.Drawing.Drawing2D.MatrixOrder.Append);
            m.Translate(cenX, cenY, System.Drawing.Drawing2D.MatrixOrder.Append);
            m.TransformPoints(pp);
            m.Dispose();
        }

        return pp;
    }

    /// <summary>
    /// Picks an anchor from Alignment, builds a shadow offset vector and applies the matrix from
    /// BuildSkewMatrix to pp in place.
    /// </summary>
    internal static void TransformShadowPoints(OuterShadowEffect ef, Rectangle bounds, PointF[] pp, double zoom, Rotation rt)
    {
        // Any left alignment uses Left and any right alignment uses Right. Every other alignment,
        // including Top, Bottom and centre, uses the horizontal middle.
        float alignX;
        // skewing & scaling reference
        if (ef.Alignment == RectAlignment.TopLeft || ef.Alignment == RectAlignment.BottomLeft || ef.Alignment == RectAlignment.Left)
            alignX = (float)bounds.Left;
        else if (ef.Alignment == RectAlignment.TopRight || ef.Alignment == RectAlignment.BottomRight || ef.Alignment == RectAlignment.Right)
            alignX = (float)bounds.Right;
        else
            alignX = (float)(bounds.X + bounds.Width / 2);

        // Any top alignment uses Top and any bottom alignment uses Bottom. Left, Right and any
        // other value use the vertical middle.
        float alignY;
        if (ef.Alignment == RectAlignment.TopLeft || ef.Alignment == RectAlignment.Top || ef.Alignment == RectAlignment.TopRight)
            alignY = (float)bounds.Top;
        else if (ef.Alignment == RectAlignment.BottomLeft || ef.Alignment == RectAlignment.Bottom || ef.Alignment == RectAlignment.BottomRight)
            alignY = (float)bounds.Bottom;
        else
            alignY = (float)(bounds.Y + bounds.Height / 2);

        float skewX = (float)ef.HorizontalSkew;
        float skewY = (float)ef.VerticalSkew;
        float scaleX = (float)ef.HorizontalScalingFactor;
        float scaleY = (float)ef.VerticalScalingFactor;
        // The offset is distance times zoom along Direction in degrees, with y pointing down.
        // Distance 4, zoom 1.5 and direction 90 give about (0,6). RotatePoints about the origin
        // then tilts it with the 3D rotation.
        double posDistance = ef.Distance * zoom;
        double posDirction = ef.Direction * Math.PI / 180;
        float dx = (float)(posDistance * Math.Cos(posDirction));
        float dy = (float)(posDistance * Math.Sin(posDirction));
        PointF[] pd = { new PointF(dx, dy) };
        RotatePoints(pd, rt, 0, 0);
        dx = pd[0].X;
        dy = pd[0].Y;

        System.Drawing.Drawing2D.Matrix m = BuildSkewMatrix(alignX, alignY, skewX, skewY, scaleX, scaleY, dx, dy);
        m.TransformPoints(pp);
        m.Dispose();
    }

    /// <summary>
    /// Append runs the steps in order: anchor to origin, then the shear x' = x + tan(skewX)·y and
    /// y' = tan(skewY)·x + y, then scale, then back, then the shift by (dx,dy). With skewX 45, a
    /// point 10 below the anchor moves 10 right. The anchor itself lands at anchor + (dx,dy). The
    /// caller disposes the returned matrix.
    /// </summary>
    private static System.Drawing.Drawing2D.Matrix BuildSkewMatrix(float alignX, float alignY, float skewX, float skewY, float scaleX, float scaleY, float dx, float dy)
    {
        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -alignX, -alignY);
        System.Drawing.Drawing2D.Matrix tm = new System.Drawing.Drawing2D.Matrix(1, (float)Math.Tan(skewY * Math.PI / 180), (float)Math.Tan(skewX * Math.PI / 180), 1, 0, 0);
        m.Multiply(tm, System.Drawing.Drawing2D.MatrixOrder.Append);
        tm.Dispose();
        m.Scale(scaleX, scaleY, System.Drawing.Drawing2D.MatrixOrder.Append);
        m.Translate(alignX, alignY, System.Drawing.Drawing2D.MatrixOrder.Append);
        m.Translate(dx, dy, System.Drawing.Drawing2D.MatrixOrder.Append);
        return m;
    }

    /// <summary>
    /// Builds a vertically mirrored copy that fades by ApplyAlphaGradient and passes through
    /// AddGlow with Color.Empty when radius is nonzero. Multi-line text is handled slice by slice.
    /// Unless externalDrawing is set the copy is merged with img, and pos ends up as the returned
    /// bitmap's position.
    /// </summary>
    private Bitmap ApplyReflection(Bitmap img, ReflectionEffect eff, Rectangle bounds, ref Point pos, bool externalDrawing, ShapeVisual source)
    {
        if (img == null) return null;
        double distance = eff.Distance;
        int radius = (int)Math.Round(eff.Radius, MidpointRounding.AwayFromZero);
        double startAlpha = eff.StartAlpha;
        double startAlphaPos = eff.StartAlphaPosition;
        double endAlpha = eff.EndAlpha;
        double endAlphaPos = eff.EndAlphaPosition;

        Bitmap reflection;
        int height = img.Height;
        int width = img.Width;
        // posY mirrors the image about bounds.Bottom. With Bottom 100, pos.Y 20 and height 90 the
        // overhang is 10, so posY is 90 + distance, and p sits radius up and left of that.
        double posY = bounds.Bottom - (img.Height + pos.Y - bounds.Bottom) + distance;
        Point p = new Point(pos.X - radius, posY - radius);
        bool linesReflected = false;

        if (source.IsTextChild())
        {
            reflection = CreateBitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            int lineNumber = source.LineHeight;
            double textHeight = source.Bounds.Height;
            // The line count is the text height over LineHeight, rounded away from zero: 50/18
            // gives 3 and 27/18 gives 2.
            int linecount = (int)Math.Round(textHeight / lineNumber, MidpointRounding.AwayFromZero);
            if (linecount > 1)
            {
                System.Drawing.RectangleF bd = source.Geometries[0].Path.GetBounds();
                // Each slice is upmargin tall, taken from line top y, with y advancing by
                // LineHeight. upmargin comes from TextHeightRatio plus TextY, less half of the
                // first geometry's path bounds Y.
                float upmargin = (float)(source.TextHeightRatio + source.TextY) - bd.Y / 2;
                using (Graphics g = Graphics.FromImage(reflection))
                {
                    float y = 0;
                    for (int i = 0; i < linecount; i++)
                    {
                        RectangleF r = new RectangleF(0, y, width, upmargin);
                        Bitmap bm = CreateBitmap(width, (int)r.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        using (Graphics g1 = Graphics.FromImage(bm))
                            g1.DrawImage(img, 0, 0, r, GraphicsUnit.Pixel);

                        // Rotate180FlipX gives a vertical mirror. Mirroring each slice on its own
                        // keeps the lines in order while flipping each line.
                        bm.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                        ApplyAlphaGradient(bm, startAlpha, startAlphaPos, endAlpha, endAlphaPos);
                        if (radius != 0)
                        {
                            Bitmap blur = FarPoint.Win.Spread.BitmapEffects.AddGlow(bm, System.Drawing.Color.Empty, radius, radius, 1f);
                            bm.Dispose();
                            bm = blur;
                        }
                        g.DrawImage(bm, 0, y);
                        bm.Dispose();
                        y = y + source.LineHeight;
                    }
                }
                // p.Y is reset to upmargin + distance below pos.Y, while p.X keeps its shift by
                // -radius.
                p.Y = upmargin + pos.Y + distance;
                linesReflected = true;
            }
            else
            {
                reflection = new Bitmap(img);
                reflection.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
            }
        }
        else
        {
            // The non-text path blurs before flipping when the radius is nonzero, and only then.
            if (radius != 0)
                reflection = FarPoint.Win.Spread.BitmapEffects.AddGlow(img, System.Drawing.Color.Empty, radius, radius, 1f);
            else
                reflection = new Bitmap(img);

            reflection.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
        }

        // When no per-line work was done the gradient is applied once to the whole copy. Text then
        // runs AddGlow after fading, which the non-text path did before flipping.
        if (!linesReflected)
        {
            ApplyAlphaGradient(reflection, startAlpha, startAlphaPos, endAlpha, endAlphaPos);
            if (radius != 0 && source.IsTextChild())
            {
                Bitmap r = FarPoint.Win.Spread.BitmapEffects.AddGlow(reflection, System.Drawing.Color.Empty, radius, radius, 1f);
                reflection.Dispose();
                reflection = r;
            }
        }

        // MergeImages combines the copy at p with img at pos and writes the merged position back
        // into p. Only the unmerged copy is disposed.
        if (!externalDrawing)
        {
            Bitmap temp = reflection;
            reflection = MergeImages(reflection, p, img, pos, out p);

            temp.Dispose();
        }

        pos = p;
        return reflection;
    }

    /// <summary>
    /// Multiplies the alpha of each pixel by a row factor and leaves RGB unchanged. Rows above i1
    /// are untouched, rows i1..i2 blend linearly from startAlpha to endAlpha, and rows below i2 get
    /// endAlpha. Height 11 with positions 0 and 0.5 gives i1=0 and i2=5. Row 2 then blends
    /// start×0.6 + end×0.4, so start 0.5 and end 0 give 0.3. Nothing changes when i1 is at or past
    /// i2.
    /// </summary>
    [SecuritySafeCritical()]
    private unsafe void ApplyAlphaGradient(Bitmap bitmap, double startAlpha, double startAlphaPos, double endAlpha, double endAlphaPos)
    {
        int width = bitmap.Width;
        int height = bitmap.Height;
        int i1 = (int)Math.Round(startAlphaPos * (height - 1d), MidpointRounding.AwayFromZero);
        int i2 = (int)Math.Round(endAlphaPos * (height - 1d), MidpointRounding.AwayFromZero);
        if (i1 >= i2)
            return;
        const System.Drawing.Imaging.ImageLockMode ReadWrite = System.Drawing.Imaging.ImageLockMode.ReadWrite;
        const System.Drawing.Imaging.PixelFormat PixelFormat32bppARGB = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
        System.Drawing.Imaging.BitmapData bd = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ReadWrite, PixelFormat32bppARGB);

        uint* prBit = (uint*)bd.Scan0;
        int stride = bd.Stride >> 2;
        // The pointer starts at row i1 and advances by stride through both loops, so the second
        // loop picks up at row i2+1.
        prBit += i1 * stride;
        for (int row = i1; row <= i2; row++)
        {
            double alpha = (i2 - row) / (double)(i2 - i1);
            alpha = startAlpha * alpha + endAlpha * (1 - alpha);
            for (int col = 0; col < width; col++)
            {
                uint s = prBit[col];
                // The alpha product is truncated, so byte 200 at factor 0.3 becomes 60.
                prBit[col] = ((uint)((s >> 24) * alpha) << 24) | (s & 0x00FFFFFF);
            }
            prBit += stride;
        }
        for (int row = i2 + 1; row < height; row++)
        {
            for (int col = 0; col < width; col++)
            {
                uint s = prBit[col];
                prBit[col] = ((uint)((s >> 24) * endAlpha) << 24) | (s & 0x00FFFFFF);
            }
            prBit += stride;
        }

        bitmap.UnlockBits(bd);
    }

    /// <summary>
    /// Renders the text element first, then each child in index order, and merges each into bm
    /// through RenderChild. pos starts at (0,0) and follows the merged bitmap. bm stays null when
    /// nothing renders, and then bounds is left alone.
    /// </summary>
    private Bitmap RenderShape(ShapeVisual shape, System.Drawing.Brush fillBrush, System.Drawing.Pen lineBrush, ref Rectangle bounds, out Point pos, bool externalDrawing, bool hasEffect, Point offset)
    {
        Bitmap bm = null;
        pos = new Point();
        ShapeVisual text = shape.TextVisualElement as ShapeVisual;
        if (text != null)
            RenderChild(shape, text, fillBrush, lineBrush, ref pos, externalDrawing, hasEffect, ref bm, offset);
        int count = shape.ChildCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                ShapeVisual child = (ShapeVisual)shape[i];
                // Each child's offset and group brush are shifted by the child's location.
                // fillBrush is replaced per child, while the text element uses the caller's brush.
                Point offset1 = offset;
                offset1.Offset(-child.Bounds.X, -child.Bounds.Y);
                fillBrush = CreateGroupBrush(child.SourceShape, offset1);
                RenderChild(shape, child, fillBrush, lineBrush, ref pos, externalDrawing, hasEffect, ref bm, offset1);
            }
        }
        if (bm != null)
        {
            Rectangle r = new Rectangle(0, 0, bm.Width, bm.Height);
            r.Offset(pos);
            // Empty bounds are replaced by the result rectangle at pos; otherwise the two are
            // joined with Union.
            if (bounds.IsEmpty)
                bounds = r;
            else
                bounds.Union(r);
        }
        return bm;
    }

    /// <summary>
    /// Renders one child, turns it back for text that was drawn unrotated, moves it into the
    /// parent's coordinates and merges it into the shared bm and pos.
    /// </summary>
    private void RenderChild(ShapeVisual wbase, ShapeVisual chdr, System.Drawing.Brush fillBrush, System.Drawing.Pen lineBrush, ref Point pos, bool externalDrawing, bool hasEffect, ref Bitmap bm, Point offset)
    {
        double rt = 0;
        // A text child carrying its own effects renders with hasEffect false. The flag is passed
        // by value, so the caller's value is unchanged.
        bool d = chdr.IsTextChild() && chdr.Effects != null && chdr.Effects.Length != 0;
        hasEffect = hasEffect && !d;
        // Text drawn without effects has its Transform cleared and is rendered with rt =
        // -RotationAngle through the RenderShape overload that takes a rotation.
        if (!hasEffect && chdr.IsTextChild())
        {
            rt = -chdr.RotationAngle;
            chdr.Transform = null;
        }

        Point childPos;
        Bitmap bm1 = RenderShape(chdr, fillBrush, lineBrush, out childPos, externalDrawing, hasEffect, false, rt, offset);
        if (bm1 != null)
        {
            Rectangle bounds = chdr.Bounds;
            // When rt is not a multiple of 360, RotateBitmap turns the result by -rt about wbase's
            // half-size centre and updates childPos; the unrotated bitmap is then disposed.
            if (rt % 360 != 0)
            {
                Rectangle b = wbase.Bounds;
                Point center = new Point(b.Width / 2, b.Height / 2);
                Bitmap unrotated = bm1;
                bm1 = RotateBitmap(bm1, -rt, bounds, center, ref childPos);
                unrotated.Dispose();
            }
            // childPos moves by the child's bounds location into the parent's space before it is
            // merged with the accumulated bitmap at pos.
            childPos.Offset(bounds.Location);
            bm = MergeImages(bm, pos, bm1, childPos, out pos);
            // The child bitmap is disposed unless the merge returned that same bitmap.
            if (bm1 != bm)
                bm1.Dispose();
        }
    }
}
