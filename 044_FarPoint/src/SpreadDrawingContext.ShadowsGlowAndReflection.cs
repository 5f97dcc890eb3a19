/*
 * Renders glow, outer-shadow and reflection effects for shape visuals into GDI+ bitmaps, and
 * composes a shape's text element and children into one bitmap. Each Render method takes an
 * already drawn source bitmap plus a ref location, returns a new bitmap that is usually larger,
 * and moves the location so the source pixels keep their page position. The returned bitmap holds
 * the effect and, unless skipDrawBitmap is set, the source drawn on top. RenderShadow gets the
 * shadow's corner parallelogram from TransformShadowPoints, ApplyShadowTransform and
 * BuildSkewMatrix, and RenderReflection fades its mirrored copy with ApplyAlphaGradient.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using GcDrawing = GrapeCity.Drawing;

internal sealed partial class SpreadDrawingContext : GcDrawing.IDrawingContext
{
    /// <summary>
    /// Preset number that RenderShadow treats as a double shadow: a lighter copy is added, shifted
    /// by one shadow offset in the shadow's direction.
    /// </summary>
    private const int ForwardDoubleShadowPreset = 4;

    /// <summary>
    /// Preset number that RenderShadow treats as a double shadow, with the lighter copy shifted by
    /// minus twice the shadow offset.
    /// </summary>
    private const int BackwardDoubleShadowPreset = 8;

    /// <summary>
    /// A second preset number given the same backward double-shadow handling as
    /// BackwardDoubleShadowPreset.
    /// </summary>
    private const int BackwardDoubleShadowPresetAlt = 9;

    /// <summary>
    /// Builds a glow by padding the source with MaxGap pixels per side and filling every pixel with
    /// the effect colour. Its alpha falls off with the distance that the RelaxDistance sweeps leave
    /// in state.Distances. The result is box-blurred, and the source is drawn back on top unless
    /// skipDrawBitmap is set. Returns null for a null bitmap and the input itself when the rounded
    /// radius is 0. Otherwise returns a new bitmap, and location moves up-left by the padding.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    private unsafe System.Drawing.Bitmap RenderGlow(ShapeVisual shape
        , GrapeCity.Spreadsheet.Workbook wb, System.Drawing.Bitmap bitmap
        , GcDrawing.Effects.GlowEffect effect, ref GcDrawing.Point location, bool skipDrawBitmap = false)
    {
        if (bitmap == null)
            return null;
        // BlurState carries the gap, grid size, per-pixel source alpha (Blocked) and distance grid
        // shared with the RelaxDistanceShifted methods through the ref parameter.
        BlurState state = default(BlurState);
        state.MaxGap = (int)Math.Round(effect.Radius);
        if (state.MaxGap == 0)
        {
            return bitmap;
        }
        if (shape.IsTextElement())
        {
            // Text glow scales with font size: radius 10 at FontSize 25 gives 10*25/50 = 5. At
            // FontSize 4 it gives 0.8, which truncates to 0, so the source is returned with no
            // glow.
            state.MaxGap = (int)(state.MaxGap * shape.FontSize / 50d);
            if (state.MaxGap == 0)
            {
                return bitmap;
            }
        }
        double dRadius = state.MaxGap;
        // The canvas grows by the gap on each side: a 100x40 source with gap 5 gives 110x50, and
        // the source is drawn at (5,5).
        state.Columns = bitmap.Width + state.MaxGap * 2;
        state.Rows = bitmap.Height + state.MaxGap * 2;
        var color = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(effect.Color, wb);
        if (!ShowColor)
        {
            color = ToGrayscaleColor(color);
        }
        var glowBitmap = CreateBitmap(state.Columns, state.Rows, PixelFormat.Format32bppArgb);

        using (var tempG = Graphics.FromImage(glowBitmap))
        {
            tempG.DrawImage(bitmap, state.MaxGap, state.MaxGap, bitmap.Width, bitmap.Height);
        }
        // The bitmap is locked as 32bpp ARGB, so each pixel is one uint with alpha in the top
        // byte. Stride is in bytes, so shifting by 2 gives the row length in uints.
        BitmapData bitmapData = glowBitmap.LockBits(new System.Drawing.Rectangle(0, 0, state.Columns, state.Rows), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        uint* px1 = (uint*)bitmapData.Scan0;
        int stride = bitmapData.Stride >> 2;

        state.Blocked = new uint[state.Rows][];
        state.Distances = new double[state.Rows][];
        for (var y = 0; y < state.Rows; y++)
        {
            state.Blocked[y] = new uint[state.Columns];
            state.Distances[y] = new double[state.Columns];
            for (var x = 0; x < state.Columns; x++)
            {
                // Blocked stores the alpha (0 to 255) of each padded pixel; the padding border is
                // transparent and stores 0.
                state.Blocked[y][x] = px1[y * stride + x] >> 24;
                // Every distance starts at MaxGap, which equals dRadius. A pixel that the sweeps
                // never lower therefore gets alpha 0 below.
                state.Distances[y][x] = state.MaxGap;
            }
        }
        // With toggle at 1 each of the four loops runs once, so pi is 45 degrees and the sweeps
        // run at 0, 45, 90 and 135 degrees.
        int toggle = 1;
        double pi = Math.PI / 4 / toggle;
        for (int dir = 0; dir < toggle; dir++)
        {
            double alfa = pi * dir;
            double cosAlfa = Math.Abs(Math.Cos(alfa));
            int[] offset = new int[state.Columns];
            for (int i = 0; i < state.Columns; i++)
            {
                offset[i] = (int)Math.Round(i * Math.Tan(alfa));
            }

            // At 0 degrees Tan is 0, so every offset is 0 and start runs from 0 to Rows-1.
            for (int start = -offset[state.Columns - 1]; start < state.Rows; start++)
            {
                RelaxDistanceShiftedColumns(offset, start, cosAlfa, ref state);
            }
        }
        for (int dir = 0; dir < toggle; dir++)
        {
            // At 45 degrees i / Tan rounds to i, so offsets climb one column per row. Start runs
            // from -(Rows-1) to Columns-1 so that every diagonal crossing the grid is visited.
            double alfa = pi * (dir + toggle);
            double sinAlfa = Math.Abs(Math.Sin(alfa));
            int[] offset = new int[state.Rows];
            for (int i = 0; i < state.Rows; i++)
            {
                offset[i] = (int)Math.Round(i / Math.Tan(alfa));
            }

            for (int start = -offset[state.Rows - 1]; start < state.Columns; start++)
            {
                RelaxDistanceShiftedRows(offset, start, sinAlfa, ref state);
            }
        }
        for (int dir = 0; dir < toggle; dir++)
        {
            // At 90 degrees Math.Tan returns a huge finite value, so i / Tan rounds to 0 for every
            // row. Start then steps down from Columns to 0.
            double alfa = pi * (dir + toggle * 2);
            double sinAlfa = Math.Abs(Math.Sin(alfa));
            int[] offset = new int[state.Rows];
            for (int i = 0; i < state.Rows; i++)
            {
                offset[i] = (int)Math.Round(i / Math.Tan(alfa));
            }

            for (int start = state.Columns - offset[state.Rows - 1]; start >= 0; start--)
            {
                RelaxDistanceShiftedRows(offset, start, sinAlfa, ref state);
            }
        }
        for (int dir = 0; dir < toggle; dir++)
        {
            // At 135 degrees Tan is about -1, so offsets are -i. Start runs from Rows+Columns-1
            // down to 0.
            double alfa = pi * (dir + toggle * 3);
            double cosAlfa = Math.Abs(Math.Cos(alfa));
            int[] offset = new int[state.Columns];
            for (int i = 0; i < state.Columns; i++)
            {
                offset[i] = (int)Math.Round(i * Math.Tan(alfa));
            }

            for (int start = state.Rows - offset[state.Columns - 1]; start >= 0; start--)
            {
                RelaxDistanceShiftedColumns(offset, start, cosAlfa, ref state);
            }
        }
        // Only the alpha of the effect colour is kept as baseAlpha; its RGB is copied into every
        // output pixel.
        uint gray = (uint)color.ToArgb();
        uint baseAlpha = gray >> 24;
        for (int y = 0; y < state.Rows; y++)
        {
            for (int x = 0; x < state.Columns; x++)
            {
                double value;
                // Distances below 1 get full alpha and distances at or beyond the radius get none.
                // Between them a logistic curve centred at (dRadius+1)/2 applies: with dRadius 10,
                // distance 5.5 gives 0.5, distance 1 gives about 0.999, and distance 9 gives about
                // 0.005.
                if (state.Distances[y][x] < 1)
                {
                    value = 1.0;
                }
                else if (state.Distances[y][x] >= dRadius)
                {
                    value = 0.0;
                }
                else
                {
                    value = 1 / (1 + Math.Pow(Math.E, (state.Distances[y][x] - (dRadius + 1) / 2) / dRadius * 15));
                }
                // This overwrites every pixel, including the copy of the source drawn earlier, so
                // only the glow remains in the buffer.
                px1[y * stride + x] = ((uint)(value * baseAlpha) << 24) | (gray & 0xFFFFFF);
            }
        }
        // The bits must be unlocked before the box blur and the Graphics drawing below can use the
        // bitmap.
        glowBitmap.UnlockBits(bitmapData);

        // The blur is a quarter of the gap, capped by half the shorter side less one. Gap 10 on a
        // 120x60 canvas gives min(2, 29) = 2; gap 3 gives 0, and blurring is skipped.
        int blurRadius = Math.Min(state.MaxGap / 4, (Math.Min(state.Columns, state.Rows) - 1) / 2);
        if (blurRadius > 0)
        {
            ImageEffects.ApplyBoxBlur(glowBitmap, blurRadius, 3, 3);
        }

        // The source is drawn again because the fill loop replaced it with glow colour.
        if (!skipDrawBitmap)
        {
            using (var tempG = Graphics.FromImage(glowBitmap))
            {
                tempG.DrawImage(bitmap, state.MaxGap, state.MaxGap, bitmap.Width, bitmap.Height);
            }
        }
        // Shifting by the gap keeps the source pixels at their page position inside the larger
        // bitmap.
        location.Offset(-state.MaxGap, -state.MaxGap);
        return glowBitmap;
    }

    /// <summary>
    /// Builds an outer shadow from a CreateGlow copy of the source and maps it onto a
    /// parallelogram. The parallelogram is found one of two ways: by projecting the 3D-rotated
    /// shape path when ThreeDRotation is set, or by moving the padded image corners otherwise. The
    /// source is then drawn over the shadow unless skipDrawBitmap is set. The double-shadow presets
    /// add a lighter copy beneath. Returns null for a null bitmap and the input bitmap when no
    /// shadow is drawn; location is shifted so the source stays in place.
    /// </summary>
    private System.Drawing.Bitmap RenderShadow(GrapeCity.Spreadsheet.Workbook wb, System.Drawing.Bitmap bitmap
        , GcDrawing.Effects.OuterShadowEffect effect, GcDrawing.Rectangle bounds, ref GcDrawing.Point location
        , ShapeVisual shape, bool skipDrawBitmap = false)
    {
        if (bitmap == null)
            return null;
        var rotation = shape.ThreeDRotation;
        // When exactly one of longitude and latitude lies in 90 to 270 degrees, the source is
        // returned with no shadow. Longitude 180 with latitude 0 skips the shadow; both at 180
        // draws it.
        bool isLongitudeBack = rotation.Longitude >= 90 && rotation.Longitude <= 270;
        bool isLatitudeBack = rotation.Latitude >= 90 && rotation.Latitude <= 270;
        if (isLongitudeBack ^ isLatitudeBack)
        {
            return bitmap;
        }
        // Rounding is away from zero, so radius 2.5 becomes 3 and the blur radius 1.5 becomes 2.
        var radius = (int)Math.Round(effect.Radius, MidpointRounding.AwayFromZero);
        var color = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(effect.Color, wb);
        if (!ShowColor)
        {
            color = ToGrayscaleColor(color);
        }
        var blurRadius = (int)Math.Round(radius * 0.5, MidpointRounding.AwayFromZero);
        var shadowBitmap = ImageEffects.CreateGlow(bitmap, color, blurRadius, radius, 1f);
        // CreateGlow handing back the input object means there is no shadow image, so the source
        // is returned as is.
        if (shadowBitmap == bitmap)
        {
            return bitmap;
        }
        // The zoom factor reaches ApplyShadowTransform as virtualW, where it multiplies the shadow
        // distance.
        double zoom = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
        int bitmapWidth = bitmap.Width;
        int bitmapHeight = bitmap.Height;
        float minX, maxX, minY, maxY;
        float offsetX = 0f;
        float offsetY = 0f;
        PointF destUpperLeft, destUpperRight, destLowerLeft;
        PointF topLeft, topRight, bottomRight, bottomLeft;
        int resultWidth, resultHeight;

        // 3D branch: compares the bounds of the rotated shape path with the bounds of the
        // projected shadow points to size the result and place both images.
        if (!rotation.IsEmpty())
        {
            bool flipV = shape.FlipVertical;
            bool flipH = shape.FlipHorizontal;
            double shapeRotation = shape.Rotation;
            GraphicsPath path;
            // Only the out path is used; minX to maxY become the rotated shape's extent in shape
            // coordinates.
            TryTransformPath(shape, flipV, flipH, shapeRotation, rotation, shape.Bounds, shape.Bounds, false, out path, true);
            PointF[] pathPoints = path.PathPoints;
            GetPointsBounds(pathPoints, out minX, out maxX, out minY, out maxY);
            PointF[] shadowPoints;
            // With RotateWithShape the shadow starts from the unrotated, unflipped path.
            // TransformShadowPoints then receives the revolution as 360 minus the shape's, plus
            // the shape rotation and flips, so it can spin and mirror the shadow itself.
            if (effect.RotateWithShape)
            {
                TryTransformPath(shape, false, false, 0, new GrapeCity.Spreadsheet.Drawing.Rotation(0, 0, 0), shape.Bounds, shape.Bounds, false, out path, true);
                pathPoints = path.PathPoints;
                shadowPoints = TransformShadowPoints(pathPoints, new GrapeCity.Spreadsheet.Drawing.Rotation(rotation.Latitude, rotation.Longitude, 360 - rotation.Revolution)
                    , shape.Bounds, bounds, effect, zoom, shapeRotation, flipV, flipH);
            }
            else
            {
                // Without RotateWithShape the already rotated path is used and only the 3D
                // revolution is passed as the shape revolution.
                shadowPoints = TransformShadowPoints(pathPoints, new GrapeCity.Spreadsheet.Drawing.Rotation(0, 0, 0)
                    , shape.Bounds, bounds, effect, zoom, rotation.Revolution, flipV, flipH);
            }
            float shadowMinX, shadowMaxX, shadowMinY, shadowMaxY;
            GetPointsBounds(shadowPoints, out shadowMinX, out shadowMaxX, out shadowMinY, out shadowMaxY);
            // The result grows by however far the shadow passes each edge of the shape. Shape x 0
            // to 100 with shadow x -10 to 95 adds 10 to the width on the left only.
            resultWidth = bitmapWidth;
            if (minX > shadowMinX)
            {
                resultWidth += (int)(minX - shadowMinX);
            }
            if (maxX < shadowMaxX)
            {
                resultWidth += (int)(shadowMaxX - maxX);
            }
            resultHeight = bitmapHeight;
            if (minY > shadowMinY)
            {
                resultHeight += (int)(minY - shadowMinY);
            }
            if (maxY < shadowMaxY)
            {
                resultHeight += (int)(shadowMaxY - maxY);
            }
            // With RotateWithShape, or with no skew or scaling set, the shadow keeps the source
            // bitmap's size at the shadow's top-left. Otherwise it is stretched to the full shadow
            // bounding box.
            if (effect.RotateWithShape
                || effect.HorizontalSkew == 0 && effect.VerticalSkew == 0 && effect.HorizontalScalingFactor == 0 && effect.VerticalScalingFactor == 0)
            {
                topLeft = new PointF(shadowMinX - minX, shadowMinY - minY);
                topRight = new PointF(topLeft.X + bitmapWidth, topLeft.Y);
                bottomLeft = new PointF(topLeft.X, topLeft.Y + bitmapHeight);
                bottomRight = new PointF(topLeft.X + bitmapWidth, topLeft.Y + bitmapHeight);
            }
            else
            {
                topLeft = new PointF(shadowMinX - minX, shadowMinY - minY);
                topRight = new PointF(shadowMaxX - minX, topLeft.Y);
                bottomLeft = new PointF(topLeft.X, shadowMaxY - minY);
                bottomRight = new PointF(shadowMaxX - minX, shadowMaxY - minY);
            }
            // The offsets are how far the shadow reaches left of and above the shape. Adding them
            // keeps all destinations non-negative: shadowMinX -10 against minX 0 puts the shadow
            // at x 0 and the source at x 10.
            offsetX = Math.Max(0f, minX - shadowMinX);
            offsetY = Math.Max(0f, minY - shadowMinY);
            // minX to maxY are widened to cover the shadow corners, because the double-shadow code
            // below unions against them.
            minX = Math.Min(minX, topLeft.X);
            maxX = Math.Max(maxX, topRight.X);
            minY = Math.Min(minY, topLeft.Y);
            maxY = Math.Max(maxY, bottomRight.Y);
            destUpperLeft = new PointF(topLeft.X + offsetX, topLeft.Y + offsetY);
            destUpperRight = new PointF(topRight.X + offsetX, topRight.Y + offsetY);
            destLowerLeft = new PointF(bottomLeft.X + offsetX, bottomLeft.Y + offsetY);
        }
        else
        {
            var imageTopLeft = new PointF((float)location.X, (float)location.Y);
            var imageTopRight = new PointF(imageTopLeft.X + bitmapWidth, imageTopLeft.Y);
            var imageBottomRight = new PointF(imageTopLeft.X + bitmapWidth, imageTopLeft.Y + bitmapHeight);
            var imageBottomLeft = new PointF(imageTopLeft.X, imageTopLeft.Y + bitmapHeight);
            // 2D branch: the shadow rectangle is the image rectangle, in page coordinates, grown
            // by the radius on every side, which leaves room for the glow padding.
            topLeft = new PointF(imageTopLeft.X - radius, imageTopLeft.Y - radius);
            topRight = new PointF(imageTopRight.X + radius, imageTopRight.Y - radius);
            bottomRight = new PointF(imageBottomRight.X + radius, imageBottomRight.Y + radius);
            bottomLeft = new PointF(imageBottomLeft.X - radius, imageBottomLeft.Y + radius);
            var corners = new PointF[] { topLeft, topRight, bottomRight, bottomLeft };
            // For rotated non-text shapes the corners are taken back into the unrotated, unflipped
            // frame. The shadow offset, skew and scale are applied there, and the corners are then
            // rotated and flipped again, so the shadow turns with the shape.
            if (effect.RotateWithShape && !shape.IsTextElement())
            {
                var center = new GcDrawing.Point(shape.Bounds.Width / 2d, shape.Bounds.Height / 2d);
                var centerF = new PointF((float)center.X, (float)center.Y);
                bool flipH = shape.FlipHorizontal;
                bool flipV = shape.FlipVertical;
                double shapeRotation = shape.Rotation;
                float angle = (float)shapeRotation;
                // The visual bounds are computed with the rotation undone, then mirrored about the
                // shape centre for each flip. For width 100 (centre 50), X 10 and Right 40 become
                // X 60.
                bounds = ComputeVisualBounds(shape, -shapeRotation, false, false);
                if (flipH)
                {
                    bounds.X = 2d * center.X - bounds.Right;
                }
                if (flipV)
                {
                    bounds.Y = 2d * center.Y - bounds.Bottom;
                }
                // Rotating the bounds forward and back and taking each bounding box gives
                // rotatedMin values in the same unrotated frame that the corners will be in.
                var rotatedPoints = GcDrawing.GeometryHelper.Rotate(bounds, shapeRotation * Math.PI / 180);
                double rotatedMinX, rotatedMaxX, rotatedMinY, rotatedMaxY;
                GcDrawing.GeometryHelper.MinMax(rotatedPoints, out rotatedMinX, out rotatedMaxX, out rotatedMinY, out rotatedMaxY);
                var rotatedBounds = new GcDrawing.Rectangle(rotatedMinX, rotatedMinY, rotatedMaxX, rotatedMaxY);
                rotatedPoints = GcDrawing.GeometryHelper.Rotate(rotatedBounds, -shapeRotation * Math.PI / 180);
                GcDrawing.GeometryHelper.MinMax(rotatedPoints, out rotatedMinX, out rotatedMaxX, out rotatedMinY, out rotatedMaxY);
                // Appending the operations in order gives translate to the centre, undo rotation,
                // flip, and translate back.
                using (var matrix = new Matrix(1, 0, 0, 1, -centerF.X, -centerF.Y))
                {
                    matrix.Rotate(-angle, MatrixOrder.Append);
                    matrix.Scale(flipH ? -1 : 1, flipV ? -1 : 1, MatrixOrder.Append);
                    matrix.Translate(centerF.X, centerF.Y, MatrixOrder.Append);
                    matrix.TransformPoints(corners);
                }
                float cornersMinX, cornersMaxX, cornersMinY, cornersMaxY;
                GetPointsBounds(corners, out cornersMinX, out cornersMaxX, out cornersMinY, out cornersMaxY);
                // Moving the bounds by the gap between the corners' minimum and the rotated
                // bounds' minimum puts the alignment anchor in the corners' frame.
                bounds.Offset(cornersMinX - rotatedMinX, cornersMinY - rotatedMinY);
                ApplyShadowTransform(effect, bounds, corners, zoom, shape.ThreeDRotation);
                // This is the inverse of the first matrix: flip, rotate by the shape angle, then
                // translate back.
                using (var matrix = new Matrix(1, 0, 0, 1, -centerF.X, -centerF.Y))
                {
                    matrix.Scale(flipH ? -1 : 1, flipV ? -1 : 1, MatrixOrder.Append);
                    matrix.Rotate(angle, MatrixOrder.Append);
                    matrix.Translate(centerF.X, centerF.Y, MatrixOrder.Append);
                    matrix.TransformPoints(corners);
                }
            }
            else
            {
                // Text elements get the bounds with their own rotation undone; other shapes use
                // rotation 0.
                double elementRotation = shape.IsTextElement() ? -shape.Rotation : 0d;
                bounds = ComputeVisualBounds(shape, elementRotation, false, false);
                ApplyShadowTransform(effect, bounds, corners, zoom, shape.ThreeDRotation);
            }
            topLeft = corners[0];
            topRight = corners[1];
            bottomRight = corners[2];
            bottomLeft = corners[3];
            // The result must hold both the moved shadow corners and the source image, so
            // everything is shifted by this box's minimum. For an image at (20,30) of 100x50,
            // radius 5 and a pure 8,8 shift, the box is (20,30) to (133,93): 113x63 with the
            // source at (0,0).
            GetPointsBounds(new PointF[] { topLeft, topRight, bottomRight, bottomLeft, imageTopLeft, imageTopRight, imageBottomRight, imageBottomLeft }
                , out minX, out maxX, out minY, out maxY);
            offsetX = imageTopLeft.X - minX;
            offsetY = imageTopLeft.Y - minY;
            destUpperLeft = new PointF(topLeft.X - minX, topLeft.Y - minY);
            destUpperRight = new PointF(topRight.X - minX, topRight.Y - minY);
            destLowerLeft = new PointF(bottomLeft.X - minX, bottomLeft.Y - minY);
            // Ceiling keeps a fractional edge from being clipped off the canvas.
            resultWidth = (int)Math.Ceiling((double)(maxX - minX));
            resultHeight = (int)Math.Ceiling((double)(maxY - minY));
        }

        var resultBitmap = CreateBitmap(resultWidth, resultHeight, PixelFormat.Format32bppArgb);
        using (var g = Graphics.FromImage(resultBitmap))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            // GDI+ maps the image onto the parallelogram given by its upper-left, upper-right and
            // lower-left points, which carries the skew and rotation into the pixels.
            g.DrawImage(shadowBitmap, new PointF[] { destUpperLeft, destUpperRight, destLowerLeft });
            if (!skipDrawBitmap)
            {
                g.DrawImage(bitmap, offsetX, offsetY, (float)bitmapWidth, (float)bitmapHeight);
            }
        }
        // The CreateGlow result is owned here and is not returned, so it is freed once drawn.
        shadowBitmap.Dispose();

        // The double-shadow presets draw a lighter, unblurred copy behind the finished shadow and
        // source.
        var presetEffect = effect as GcDrawing.Effects.PresetShadowEffect;
        if (presetEffect != null)
        {
            var preset = (int)presetEffect.PresetShadow;
            if (preset == ForwardDoubleShadowPreset || preset == BackwardDoubleShadowPresetAlt || preset == BackwardDoubleShadowPreset)
            {
                // Each channel is raised by 102 and capped at 255, with alpha kept: (40,40,40)
                // becomes (142,142,142) and 200 becomes 255.
                var lightColor = Color.FromArgb(color.A, Math.Min(color.R + 102, 255), Math.Min(color.G + 102, 255), Math.Min(color.B + 102, 255));
                var lightBitmap = ImageEffects.CreateGlow(bitmap, lightColor, 0, 0, 1f);
                var lightTopLeft = topLeft;
                var lightTopRight = topRight;
                var lightBottomRight = bottomRight;
                var lightBottomLeft = bottomLeft;
                float lightOffsetX, lightOffsetY;
                // The shift uses the raw effect distance and direction. Distance 10 at direction 0
                // gives dx 10, dy 0.
                double distance = effect.Distance;
                double direction = effect.Direction * Math.PI / 180;
                float dx = (float)(distance * Math.Cos(direction));
                float dy = (float)(distance * Math.Sin(direction));
                if (preset == ForwardDoubleShadowPreset)
                {
                    lightOffsetX = dx;
                    lightOffsetY = dy;
                }
                else
                {
                    // The backward presets move the copy by minus twice the offset: dx 10 becomes
                    // -20.
                    lightOffsetX = -2f * dx;
                    lightOffsetY = -2f * dy;
                }
                lightTopLeft.X += lightOffsetX;
                lightTopLeft.Y += lightOffsetY;
                lightTopRight.X += lightOffsetX;
                lightTopRight.Y += lightOffsetY;
                lightBottomRight.X += lightOffsetX;
                lightBottomRight.Y += lightOffsetY;
                lightBottomLeft.X += lightOffsetX;
                lightBottomLeft.Y += lightOffsetY;
                float lightMinX, lightMaxX, lightMinY, lightMaxY;
                GetPointsBounds(new PointF[] { lightTopLeft, lightTopRight, lightBottomRight, lightBottomLeft }
                    , out lightMinX, out lightMaxX, out lightMinY, out lightMaxY);
                // The combined canvas covers the union of the result area and the shifted light
                // copy.
                float unionMinX = Math.Min(minX, lightMinX);
                float unionMaxX = Math.Max(maxX, lightMaxX);
                float unionMinY = Math.Min(minY, lightMinY);
                float unionMaxY = Math.Max(maxY, lightMaxY);
                var combinedBitmap = CreateBitmap((int)Math.Ceiling((double)(unionMaxX - unionMinX)), (int)Math.Ceiling((double)(unionMaxY - unionMinY)), PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(combinedBitmap))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // The light copy is drawn first so the shadow and source end up above it.
                    g.DrawImage(lightBitmap, new PointF[]
                    {
                        new PointF(lightTopLeft.X - unionMinX, lightTopLeft.Y - unionMinY),
                        new PointF(lightTopRight.X - unionMinX, lightTopRight.Y - unionMinY),
                        new PointF(lightBottomLeft.X - unionMinX, lightBottomLeft.Y - unionMinY)
                    });
                    // The result bitmap is placed at its own minimum relative to the union,
                    // rounded to whole pixels.
                    g.DrawImage(resultBitmap, (int)Math.Round((double)(minX - unionMinX)), (int)Math.Round((double)(minY - unionMinY)), resultBitmap.Width, resultBitmap.Height);
                }
                resultBitmap.Dispose();
                // The light-copy path returns before the final location shift below.
                location.Offset(unionMinX, unionMinY);
                return combinedBitmap;
            }
        }
        // Moving location up-left by where the source sits in the result keeps the source's page
        // position: an offset of 10,0 moves location.X by -10.
        location.Offset(-offsetX, -offsetY);
        return resultBitmap;
    }

    /// <summary>
    /// Returns a new array holding pts tilted by latitude and longitude about the half-size point
    /// of originalBounds. The shadow offset, skew and scale are then applied via
    /// ApplyShadowTransform, the shadow revolution is applied, and finally either the shape
    /// revolution or the flips. pts is left unchanged; the result goes to the returned clone.
    /// </summary>
    internal static System.Drawing.PointF[] TransformShadowPoints(System.Drawing.PointF[] pts, GrapeCity.Spreadsheet.Drawing.Rotation rotation
    , GrapeCity.Drawing.Rectangle originalBounds, GrapeCity.Drawing.Rectangle bounds
    , GrapeCity.Drawing.Effects.OuterShadowEffect effect, double virtualW, double shapeRevolution
    , bool verticalFlip, bool horizontalFilp)
    {
        // With RotateWithShape the shape's own revolution is taken out of the shadow revolution.
        // RenderShadow passes 360 - rev and the shape rotation, giving 360 - rev - shapeRotation.
        var shadowRevolution = effect.RotateWithShape
            ? rotation.Revolution - shapeRevolution
            : rotation.Revolution;

        //rotate xz yz，with rotated properties.
        rotation = new GrapeCity.Spreadsheet.Drawing.Rotation(rotation.Latitude, rotation.Longitude, 0);
        // cx and cy start as the half size of the original bounds and are reused as the flip
        // centre at the end, unless the revolution step below replaces them with the centre of
        // bounds.
        var cx = (float)(originalBounds.Width / 2);
        var cy = (float)(originalBounds.Height / 2);
        var clone = RotatePoints(pts, rotation, cx, cy);

        // The revolution is zeroed first, so the offset vector inside ApplyShadowTransform is
        // tilted only by latitude and longitude.
        ApplyShadowTransform(effect, bounds, clone, virtualW, rotation);

        // The revolution turns the points by its negative angle about the centre of bounds.
        if (shadowRevolution != 0)
        {
            cx = (float)(bounds.X + bounds.Width / 2);
            cy = (float)(bounds.Y + bounds.Height / 2);
            using (var rotateMatrix = new Matrix(1, 0, 0, 1, -cx, -cy))
            {
                rotateMatrix.Rotate(-(float)shadowRevolution, MatrixOrder.Append);
                rotateMatrix.Translate(cx, cy, MatrixOrder.Append);
                rotateMatrix.TransformPoints(clone);
            }
        }

        //keep shadow shape center coincide with shape center.
        if (!effect.RotateWithShape && (shapeRevolution % 360) != 0)
        {
            // Rotating about the shadow's own bounding-box centre turns it by the shape revolution
            // without moving that centre. A revolution of 360 skips this step, while 450 passes
            // the modulo test and rotates by 450, which is the same as 90.
            float minX, maxX, minY, maxY;
            GetPointsBounds(clone, out minX, out maxX, out minY, out maxY);
            cx = (minX + maxX) / 2;
            cy = (minY + maxY) / 2;
            using (var rotateMatrix = new Matrix(1, 0, 0, 1, -cx, -cy))
            {
                rotateMatrix.Rotate((float)shapeRevolution, MatrixOrder.Append);
                rotateMatrix.Translate(cx, cy, MatrixOrder.Append);
                rotateMatrix.TransformPoints(clone);
            }
        }
        else if (effect.RotateWithShape)
        {
            // Mirrors the points about (cx, cy) for each set flip.
            using (var flipMatrix = new Matrix())
            {
                flipMatrix.Translate(-cx, -cy, MatrixOrder.Append);
                flipMatrix.Scale(horizontalFilp ? -1 : 1, verticalFlip ? -1 : 1, MatrixOrder.Append);
                flipMatrix.Translate(cx, cy, MatrixOrder.Append);
                flipMatrix.TransformPoints(clone);
            }
        }
        return clone;
    }

    /// <summary>
    /// Moves pts in place by the shadow offset after shearing and scaling them about an anchor on
    /// bounds chosen by effect.Alignment. The offset is the effect distance times virtualW at the
    /// effect direction, tilted by rotation.
    /// </summary>
    internal static void ApplyShadowTransform(GrapeCity.Drawing.Effects.OuterShadowEffect effect, GrapeCity.Drawing.Rectangle bounds
            , System.Drawing.PointF[] pts, double virtualW, GrapeCity.Spreadsheet.Drawing.Rotation rotation)
    {
        // Left alignments anchor at bounds.Left, right alignments at bounds.Right, and the rest at
        // the horizontal centre.
        float horizontalCoord;
        if (effect.Alignment == GcDrawing.RectAlignment.BottomLeft
            || effect.Alignment == GcDrawing.RectAlignment.Left
            || effect.Alignment == GcDrawing.RectAlignment.TopLeft)
        {
            horizontalCoord = (float)bounds.Left;
        }
        else if (effect.Alignment == GcDrawing.RectAlignment.BottomRight
                 || effect.Alignment == GcDrawing.RectAlignment.Right
                 || effect.Alignment == GcDrawing.RectAlignment.TopRight)
        {
            horizontalCoord = (float)bounds.Right;
        }
        else
        {
            horizontalCoord = (float)(bounds.X + bounds.Width / 2);
        }

        // The bottom alignments pick bounds.Top, the top alignments pick bounds.Bottom, and the
        // rest take the vertical centre.
        float verticalCoord;
        if (effect.Alignment == GcDrawing.RectAlignment.BottomLeft
            || effect.Alignment == GcDrawing.RectAlignment.Bottom
            || effect.Alignment == GcDrawing.RectAlignment.BottomRight)
        {
            verticalCoord = (float)bounds.Top;
        }
        else if (effect.Alignment == GcDrawing.RectAlignment.TopLeft
                 || effect.Alignment == GcDrawing.RectAlignment.Top
                 || effect.Alignment == GcDrawing.RectAlignment.TopRight)
        {
            verticalCoord = (float)bounds.Bottom;
        }
        else
        {
            verticalCoord = (float)(bounds.Y + bounds.Height / 2);
        }

        float hSkew = (float)effect.HorizontalSkew;
        float vSkew = (float)effect.VerticalSkew;
        float x = (float)effect.HorizontalScalingFactor;
        float y = (float)effect.VerticalScalingFactor;
        // Direction is in degrees. Distance 4 with virtualW 1.5 at 90 degrees gives dx about 0 and
        // dy 6.
        double distance = effect.Distance * virtualW;
        double angleValue = effect.Direction * Math.PI / 180;
        float dx = (float)(distance * Math.Cos(angleValue));
        float dy = (float)(distance * Math.Sin(angleValue));
        var translate = new PointF[] { new PointF(dx, dy) };
        // The offset vector is rotated about the origin, so a 3D tilt changes the shadow's
        // direction and length without any added translation.
        RotatePoints(translate, rotation, 0, 0);
        dx = translate[0].X;
        dy = translate[0].Y;
        // BuildSkewMatrix hands over a new Matrix, which this using block disposes.
        using (var matrix = BuildSkewMatrix(horizontalCoord, verticalCoord, hSkew, vSkew, x, y, dx, dy))
        {
            matrix.TransformPoints(pts);
        }
    }

    /// <summary>
    /// Returns a new Matrix that the caller must dispose. It moves the anchor to the origin,
    /// shears, scales, moves the anchor back, and then adds the shadow offset.
    /// </summary>
    private static Matrix BuildSkewMatrix(float horizontalCoord, float verticalCoord
        , float hSkew, float vSkew, float x, float y, float dx, float dy)
    {
        var matrix = new Matrix(1, 0, 0, 1, -horizontalCoord, -verticalCoord);
        // Shear is given in degrees. In GDI+ the m21 term adds tan(hSkew) times y to x, so hSkew
        // 45 gives x' = x + y, and m12 does the same for y with vSkew.
        using (var skewMatrix = new Matrix(1, (float)Math.Tan(vSkew * Math.PI / 180), (float)Math.Tan(hSkew * Math.PI / 180), 1, 0, 0))
        {
            matrix.Multiply(skewMatrix, MatrixOrder.Append);
        }
        // Scaling happens about the anchor: factor 1 keeps size and 0.5 halves the distance of
        // each point from the anchor.
        matrix.Scale(x, y, MatrixOrder.Append);
        matrix.Translate(horizontalCoord, verticalCoord, MatrixOrder.Append);
        // The offset comes last, so skew and scale never change it.
        matrix.Translate(dx, dy, MatrixOrder.Append);
        return matrix;
    }

    /// <summary>
    /// Builds a vertically mirrored copy of the source placed below bounds, fades it with the alpha
    /// gradient and blurs it by the radius. Multi-line text is mirrored line by line. Unless
    /// skipDrawBitmap is set, the source is merged in as well. Returns null for a null bitmap;
    /// location is replaced by the returned bitmap's origin.
    /// </summary>
    private Bitmap RenderReflection(System.Drawing.Bitmap bitmap
        , GrapeCity.Drawing.Effects.ReflectionEffect effect, GrapeCity.Drawing.Rectangle bounds
        , ref GcDrawing.Point location, bool skipDrawBitmap, ShapeVisual shape)
    {
        if (bitmap == null)
            return null;
        var distance = effect.Distance;
        var radius = (int)Math.Round(effect.Radius, MidpointRounding.AwayFromZero);
        var startAlpha = effect.StartAlpha;
        var startAlphaPosition = effect.StartAlphaPosition;
        var endAlpha = effect.EndAlpha;
        var endAlphaPosition = effect.EndAlphaPosition;

        System.Drawing.Bitmap resultBmp;
        var bw = bitmap.Height;
        var bh = bitmap.Width;
        // The reflection's top mirrors the image's overhang below bounds: Bottom 100, location.Y
        // 20 and height 90 put the image's bottom at 110, so y is 90 plus distance.
        var y = bounds.Bottom - ((bitmap.Height + location.Y) - bounds.Bottom) + distance;
        // Both axes are moved back by the radius, in step with the radius passed to CreateGlow for
        // the blur.
        GcDrawing.Point fixLocation = new GcDrawing.Point(location.X - radius, y - radius);
        var linesReflected = false;

        if (shape.IsTextElement())
        {
            resultBmp = CreateBitmap(bh, bw, PixelFormat.Format32bppArgb);
            var count = shape.FontHeight;
            var height = shape.Bounds.Height;
            // The line count is the bounds height over FontHeight, rounded: 60 / 20 gives 3
            // strips. A count of 1 or less flips the whole bitmap instead.
            var h = (int)Math.Round(height / count, MidpointRounding.AwayFromZero);
            if (h > 1)
            {
                var rectF = shape.geometries[0].p_b.GetBounds();
                var fontHeight = (float)(shape.LineHeight + shape.TextY) - rectF.Y / 2;
                using (var g = Graphics.FromImage(resultBmp))
                {
                    var top = 0f;
                    for (var i = 0; i < h; i++)
                    {
                        // Each strip has the full width and fontHeight rows, taken from the source
                        // at the same top as where it is drawn in the result.
                        var itemRect = new RectangleF(0, top, bh, fontHeight);

                        var tempBitmap = CreateBitmap(bh, (int)itemRect.Height, PixelFormat.Format32bppArgb);
                        using (var tempG = Graphics.FromImage(tempBitmap))
                        {
                            // This overload copies only the itemRect region of the source into the
                            // strip at (0,0).
                            tempG.DrawImage(bitmap, 0, 0, itemRect, GraphicsUnit.Pixel);
                        }
                        // Rotate180FlipX amounts to a vertical flip, so each line is mirrored
                        // within its own strip.
                        tempBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);

                        ApplyAlphaGradient(tempBitmap, startAlpha, startAlphaPosition, endAlpha, endAlphaPosition);

                        if (radius != 0)
                        {
                            var smoothedBitmap = ImageEffects.CreateGlow(tempBitmap, Color.Empty, radius, radius, 1f);
                            tempBitmap.Dispose();
                            tempBitmap = smoothedBitmap;
                        }

                        // The strip position advances by FontHeight, while each strip's height is
                        // fontHeight.
                        g.DrawImage(tempBitmap, 0, top);
                        top = top + shape.FontHeight;
                    }

                }
                // Strips are faded and blurred one by one here, so the flag makes the whole-image
                // fade below skip them.
                fixLocation.Y = fontHeight + location.Y + distance;
                linesReflected = true;
            }
            else
            {
                // The copy is flipped alone here; its fade and blur happen after this block.
                var tempBitmap = new Bitmap(bitmap);
                tempBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                resultBmp = tempBitmap;
            }
        }
        else
        {
            // For other shapes a nonzero radius runs CreateGlow here, before the flip, and again
            // after the fade below.
            if (radius != 0)
            {
                resultBmp = ImageEffects.CreateGlow(bitmap, Color.Empty, radius, radius, 1f);
            }
            else
            {
                resultBmp = new Bitmap(bitmap);
            }
            // The vertical flip turns the image upside down in place.
            resultBmp.RotateFlip(RotateFlipType.Rotate180FlipX);
        }

        if (!linesReflected)
        {
            ApplyAlphaGradient(resultBmp, startAlpha, startAlphaPosition, endAlpha, endAlphaPosition);

            if (radius != 0)
            {
                var smoothedBitmap = ImageEffects.CreateGlow(resultBmp, Color.Empty, radius, radius, 1f);
                resultBmp.Dispose();
                resultBmp = smoothedBitmap;
            }
        }

        // MergeBitmaps returns a new bitmap and its origin, so the unmerged reflection is disposed
        // once merged.
        if (!skipDrawBitmap)
        {
            var reflectionBmp = resultBmp;
            resultBmp = MergeBitmaps(resultBmp, fixLocation, bitmap, location, out fixLocation);
            reflectionBmp.Dispose();
        }
        location = fixLocation;

        return resultBmp;
    }

    /// <summary>
    /// Multiplies alpha row by row in place. Rows above the start line are untouched, rows from
    /// start to end line blend linearly from startAlpha to endAlpha, and rows below the end line
    /// take endAlpha. The factors act as multipliers on the existing alpha, so 1 keeps it and 0
    /// clears it.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    private unsafe void ApplyAlphaGradient(Bitmap bitmap, double startAlpha, double startAlphaPosition, double endAlpha, double endAlphaPosition)
    {
        var width = bitmap.Width;
        var height = bitmap.Height;
        var startLine = (int)Math.Round(startAlphaPosition * (height - 1), MidpointRounding.AwayFromZero);
        var endLine = (int)Math.Round(endAlphaPosition * (height - 1), MidpointRounding.AwayFromZero);
        // When the lines meet or cross, the bitmap is left unchanged, including the rows below the
        // end line.
        if (startLine >= endLine)
        {
            return;
        }
        var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        uint* px = (uint*)bitmapData.Scan0;
        var stride = bitmapData.Stride >> 2;
        // The pointer starts at the start line and is advanced one stride per row. The second loop
        // picks up where the first stopped.
        px += startLine * stride;
        for (var i = startLine; i <= endLine; i++)
        {
            double ratio = (endLine - i) * 1d / (endLine - startLine);
            ratio = startAlpha * ratio + endAlpha * (1 - ratio);
            for (var j = 0; j < width; j++)
            {
                uint gray = px[j];
                px[j] = (uint)((gray >> 24) * ratio) << 24 | (gray & 0xFFFFFF);
            }
            px += stride;
        }
        // The rows after the end line keep the end factor.
        for (var i = endLine + 1; i < height; i++)
        {
            for (var j = 0; j < width; j++)
            {
                uint gray = px[j];
                px[j] = (uint)((gray >> 24) * endAlpha) << 24 | (gray & 0xFFFFFF);
            }
            px += stride;
        }
        bitmap.UnlockBits(bitmapData);
    }

    /// <summary>
    /// Renders the shape's text element first and then each child in index order, merging them into
    /// one bitmap whose origin is returned in bitmapLocaion. addedBounds is set to, or unioned
    /// with, that bitmap's rectangle. With nothing rendered it returns null and leaves addedBounds
    /// as it was.
    /// </summary>
    private System.Drawing.Bitmap RenderElementTree(ShapeVisual shape, System.Drawing.Brush brush, Pen pen, ref GcDrawing.Rectangle addedBounds
        , out GcDrawing.Point bitmapLocaion
        , bool isSetBounds, bool isShapeRevolution)
    {
        System.Drawing.Bitmap bitmap = null;
        bitmapLocaion = default(GcDrawing.Point);
        // Text is merged first, so children merged later end up drawn above it.
        var vElement = (ShapeVisual)shape.TextVisualElement;
        if (vElement != null)
            RenderElement(shape, vElement, brush, pen, ref bitmapLocaion, isSetBounds, isShapeRevolution, ref bitmap);

        var count = shape.ChildCount;
        if (count > 0)
        {
            for (var i = 0; i < count; i++)
            {
                var vElementTemp = (ShapeVisual)shape[i];
                RenderElement(shape, vElementTemp, brush, pen, ref bitmapLocaion, isSetBounds, isShapeRevolution, ref bitmap);
            }
        }

        // The rectangle takes the bitmap's size at its origin; an empty addedBounds is replaced
        // rather than unioned with the empty rectangle.
        if (bitmap != null)
        {
            var t = new GcDrawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
            t.Offset(bitmapLocaion);
            if (addedBounds.IsEmpty)
                addedBounds = t;
            else
                addedBounds.Union(t);
        }

        return bitmap;
    }

    /// <summary>
    /// Renders one element with RenderShape and merges it into the running bitmap, updating
    /// localion to the merged origin. Text elements drawn without the shape revolution are rendered
    /// unrotated, then turned back by their rotation about the shape centre.
    /// </summary>
    private void RenderElement(ShapeVisual shape, ShapeVisual element, System.Drawing.Brush brush, Pen pen, ref GcDrawing.Point localion
        , bool isSetBounds, bool isShapeRevolution, ref System.Drawing.Bitmap bitmap)
    {
        double virtualW = 0;
        // Text elements with effects never use the shape revolution, so they take the unrotated
        // path below.
        var hasEffect = element.IsTextElement() && element.Effects != null && element.Effects.Length > 0;
        isShapeRevolution = isShapeRevolution && !hasEffect;
        // virtualW becomes the negated text rotation and the element's Transform is cleared, which
        // changes the element itself.
        if (!isShapeRevolution && element.IsTextElement())
        {
            virtualW = -element.Rotation;
            element.Transform = null;
        }
        GcDrawing.Point bitmapLocation;
        var elementBitmap = RenderShape(element, brush, pen, out bitmapLocation, isSetBounds, isShapeRevolution, false, virtualW);
        if (elementBitmap != null)
        {
            var elementBounds = element.Bounds;
            // Rotation 30 gives virtualW -30, so the bitmap is turned by 30 about the shape
            // centre. A multiple of 360 skips this.
            if (virtualW % 360 != 0)
            {
                var shapeBounds = shape.Bounds;
                GcDrawing.Point center = new GcDrawing.Point(shapeBounds.Width / 2, shapeBounds.Height / 2);
                elementBitmap = RotateBitmap(elementBitmap, -virtualW, elementBounds, center, ref bitmapLocation);
            }
            // The element bitmap's origin is relative to the element, so the element's bounds
            // location is added before merging.
            bitmapLocation.Offset(elementBounds.Location);
            bitmap = MergeBitmaps(bitmap, localion, elementBitmap, bitmapLocation, out localion);

            // The element bitmap is freed unless MergeBitmaps handed back that same object as the
            // merged result.
            if (elementBitmap != bitmap)
            {
                elementBitmap.Dispose();
            }
        }
    }
}
