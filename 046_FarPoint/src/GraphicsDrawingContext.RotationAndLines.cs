/*
 * Supplies the rotation, bounds, bitmap-rendering, edge-softening and line and rectangle helpers
 * of a drawing context that paints spreadsheet shapes through System.Drawing. RenderShapeToBitmap
 * is the hub. It measures a shape with GetOutlineBounds, then either paints straight onto the
 * context's graphics under a temporary clip and smoothing mode, or paints into a new 32-bit ARGB
 * bitmap and reports through offset where that bitmap's origin lies. RotateBitmap turns a bitmap
 * onto a larger canvas and moves a caller's offset to the rotated box, while ApplyEdgeSoftening
 * rewrites a bitmap's alpha channel in place. GetShapeBounds and GetRotatedBounds walk child
 * shapes recursively. The public DrawLine, DrawRectangle and DrawRoundedRectangle entries convert
 * GrapeCity pens and brushes to GDI+ objects, draw once on the context's graphics and dispose
 * them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Numerics;

internal sealed partial class GraphicsDrawingContext : GrapeCity.Drawing.IDrawingContext
{
    /// <summary>
    /// Rotates dstImage by angle degrees onto a new canvas just large enough to hold it and returns
    /// that canvas. The ref offset comes in as the bitmap's shift from bounds and leaves as the
    /// rotated box's top-left corner relative to bounds.X and bounds.Y.
    /// </summary>
    private System.Drawing.Bitmap RotateBitmap(System.Drawing.Bitmap dstImage, double angle, GrapeCity.Drawing.Rectangle bounds, GrapeCity.Drawing.Point center, ref GrapeCity.Drawing.Point offset)
    {
        int width = dstImage.Width;
        int height = dstImage.Height;
        double angleRadian = (float)(angle / 180 * Math.PI);
        // The rotated extent is |cos|·w + |sin|·h by |sin|·w + |cos|·h. For a 100×50 image at 90°
        // that gives 50×100, and at 45° about 106×106.
        double new_width = Math.Abs(Math.Cos(angleRadian) * width) + Math.Abs(Math.Sin(angleRadian) * height);
        double new_height = Math.Abs(Math.Sin(angleRadian) * width) + Math.Abs(Math.Cos(angleRadian) * height);

        // Despite their names, these hold the rounded-up canvas width and height; halving them
        // gives the pivot used below.
        int imageCenterX = (int)Math.Ceiling(new_width);
        int imageCenterY = (int)Math.Ceiling(new_height);

        System.Drawing.Bitmap rotatedImage = CreateBitmap(imageCenterX, imageCenterY, PixelFormat.Format32bppArgb);
        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(rotatedImage))
        {
            // Rotating about the canvas middle, and drawing the source so that its centre lands
            // there, keeps the whole rotated image on the canvas.
            Matrix m = new Matrix();
            m.RotateAt((float)angle, new System.Drawing.PointF(imageCenterX / 2, imageCenterY / 2));
            g.Transform = m;
            g.DrawImageUnscaled(dstImage, (imageCenterX - width) / 2, (imageCenterY - height) / 2);
        }

        // The rectangle is built from left, top, right and bottom: the image's extent placed at
        // bounds' corner and then moved by the incoming offset.
        GrapeCity.Drawing.Rectangle r = new GrapeCity.Drawing.Rectangle(bounds.X, bounds.Y, bounds.X + width, bounds.Y + height);
        r.Offset(offset.X, offset.Y);
        // The four corners are turned about the caller's center in radians, and MinMax gives the
        // axis-aligned box around them. The returned offset therefore locates the rotated canvas
        // in the same space as bounds.
        var points = GrapeCity.Drawing.GeometryHelper.Rotate(r, angleRadian, center.X, center.Y);
        double left, right, top, bottom;
        GrapeCity.Drawing.GeometryHelper.MinMax(points, out left, out right, out top, out bottom);
        GrapeCity.Drawing.Rectangle r1 = new GrapeCity.Drawing.Rectangle(left, top, right, bottom);
        offset = new GrapeCity.Drawing.Point(r1.X - bounds.X, r1.Y - bounds.Y);

        return rotatedImage;
    }

    /// <summary>
    /// The cast means any shape passed here must be a ShapeVisual, or an InvalidCastException is
    /// thrown.
    /// </summary>
    private bool IsInGroup(GrapeCity.Drawing.IVisualShape shape)
    {
        return ((ShapeVisual)shape).IsTextChild();
    }

    /// <summary>
    /// Returns a shape's box in its own coordinates. A leaf uses its outline; a shape with children
    /// unions its text element's box with every child's box, each placed at that child's position.
    /// </summary>
    private GrapeCity.Drawing.Rectangle GetShapeBounds(GrapeCity.Drawing.IVisualShape shape, double angle = 0, bool isChild = false, bool ignoreStroke = true)
    {
        if (shape.ChildCount > 0)
        {
            // The text element's box, when present, seeds the union; otherwise Invalid marks that
            // nothing has been added yet, so the first child's box replaces it.
            GrapeCity.Drawing.Rectangle result = GrapeCity.Drawing.Rectangle.Invalid;
            {
                var textElement = shape.TextVisualElement;
                if (textElement == null)
                    result = GrapeCity.Drawing.Rectangle.Invalid;
                else
                    result = GetShapeBounds(textElement, angle, true);
            }

            for (int n = shape.ChildCount, o = 0; o < n; o++)
            {
                var child = shape[o];
                {
                    GrapeCity.Drawing.Rectangle t = GetShapeBounds(child, angle, true);

                    // Only the first glow effect on a child is used, and it grows the child's box
                    // by its radius on every side. A 10-unit radius widens a 40-wide box to 60.
                    for (int n2 = (child.Effects?.Length ?? 0), o2 = 0; o2 < n2; o2++)
                    {
                        if (child.Effects[o2] is GrapeCity.Drawing.Effects.GlowEffect glow)
                        {
                            t.Inflate(glow.Radius, glow.Radius);
                            break;
                        }
                    }

                    // Child boxes are local to the child, so they are moved by the child's
                    // position before joining the parent's union.
                    t.Offset(child.Bounds.X, child.Bounds.Y);
                    if (result.IsInvalid)
                        result = t;
                    else
                        result.Union(t);
                }
            }
            return result;
        }
        else
        {
            ShapeVisual visual = (ShapeVisual)shape;
            System.Drawing.RectangleF outline;
            // A text child is measured with its parent's outline, so the text box follows the
            // shape that holds it.
            if (isChild && visual.IsTextChild())
                outline = GetOutlineBounds((ShapeVisual)shape.Parent, ignoreStroke, angle, true, false, null);
            else
                outline = GetOutlineBounds(visual, ignoreStroke, angle, true, false, null);
            return new GrapeCity.Drawing.Rectangle(outline.Left, outline.Top, outline.Right, outline.Bottom);
        }
    }

    /// <summary>
    /// Starts from the shape's own outline and adds each child's box after turning the child's
    /// position about the shape's middle by angle degrees.
    /// </summary>
    private GrapeCity.Drawing.Rectangle GetRotatedBounds(GrapeCity.Drawing.IVisualShape shape, double angle = 0)
    {
        System.Drawing.RectangleF outline = GetOutlineBounds((ShapeVisual)shape, true, angle, true, false, null);
        GrapeCity.Drawing.Rectangle result = new GrapeCity.Drawing.Rectangle(outline.Left, outline.Top, outline.Right, outline.Bottom);

        if (shape.ChildCount > 0)
        {
            // The pivot is the middle of the shape in its local space, not in page space.
            GrapeCity.Drawing.Point center = new GrapeCity.Drawing.Point(shape.Bounds.Width / 2, shape.Bounds.Height / 2);
            for (int i = shape.ChildCount, n = 0; n < i; n++)
            {
                GrapeCity.Drawing.IVisualShape child = shape[n];
                GrapeCity.Drawing.Rectangle childBounds = child.Bounds;
                childBounds = GrapeCity.Drawing.GeometryHelper.Rotate(center, childBounds, angle * Math.PI / 180d);
                // Recursing with the same angle covers grandchildren. The child's rotated box is
                // then moved to the rotated position of its corner.
                GrapeCity.Drawing.Rectangle childResult = GetRotatedBounds(child, angle);
                childResult.Offset(childBounds.Location);
                result.Union(childResult);
            }
        }

        return result;
    }

    /// <summary>
    /// Rewrites the alpha of a 32-bit ARGB bitmap in place. It sums weighted samples along sixteen
    /// line directions, turns each pixel's total into a 0-to-1 factor on a steep logistic curve,
    /// scales the alpha by that factor, and finally box-blurs the bitmap. radius sets both the
    /// coverage limit and the blur size.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    private unsafe void ApplyEdgeSoftening(System.Drawing.Bitmap bitmap, int radius)
    {
        var state = new BlurState();
        state.MaxRun = radius;
        // A null bitmap returns before anything is locked.
        if (bitmap == null)
            return;

        state.Limit = state.MaxRun;

        state.Columns = bitmap.Width;
        state.Rows = bitmap.Height;
        var data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, state.Columns, state.Rows), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        // Stride is in bytes; shifting it right by two gives a count of 32-bit pixels per row.
        // This lets i * stride + n address pixel (n, i) even when rows are padded.
        uint* pixels = (uint*)data.Scan0;
        int stride = data.Stride >> 2;
        // Occupied keeps each pixel's alpha (the top byte). Values collects the weighted sums that
        // AccumulateGlowX and AccumulateGlowY add to through the shared state.
        state.Occupied = new uint[state.Rows][];
        state.Values = new double[state.Rows][];
        for (int i = 0; i < state.Rows; i++)
        {
            state.Occupied[i] = new uint[state.Columns];
            state.Values[i] = new double[state.Columns];
            for (int n = 0; n < state.Columns; n++)
                state.Occupied[i][n] = pixels[i * stride + n] >> 24;
        }

        // Sixteen directions spaced π/16 apart cover half a turn in four groups of four. The
        // groups switch between column-indexed and row-indexed offset tables, so the slope used
        // never exceeds 1 in magnitude.
        double step = Math.PI / 16d;
        for (int i = 0; i < 4; i++)
        {
            double theta = step * i;
            // Each line is weighted by the cosine of its angle, and the first group steps rows per
            // column. At θ = π/16, the row offset at column 10 is round(10 × 0.199) = 2.
            double weight = Math.Abs(Math.Cos(theta));
            double slope = Math.Tan(theta);
            var offsets = new int[state.Columns];
            for (int n = 0; n < state.Columns; n++)
                offsets[n] = (int)Math.Round(n * slope, MidpointRounding.AwayFromZero);
            // Starting at minus the last offset lets lines that enter from above the top row still
            // cross the bitmap; every start up to the last row is passed on.
            for (int o = -offsets[state.Columns - 1], s = state.Rows; o < s; o++)
                AccumulateGlowX(offsets, o, weight, ref state);
        }

        for (int i = 0; i < 4; i++)
        {
            // The second group steps columns per row, using the inverse slope and the sine as the
            // weight. At θ = π/4, each row shifts by one column.
            double theta = step * (i + 4);
            double weight = Math.Abs(Math.Sin(theta));
            double slope = Math.Tan(theta);
            var offsets = new int[state.Rows];
            for (int n = 0; n < state.Rows; n++)
                offsets[n] = (int)Math.Round(n / slope, MidpointRounding.AwayFromZero);
            for (int o = -offsets[state.Rows - 1], s = state.Columns; o < s; o++)
                AccumulateGlowY(offsets, o, weight, ref state);
        }

        for (int i = 0; i < 4; i++)
        {
            // From π/2 on, the inverse slope is zero or negative. At π/2 the tangent is huge and
            // every offset rounds to 0, giving straight columns; later angles run leftwards, so
            // starts are walked from past the right edge down to column 0.
            double theta = step * (i + 8);
            double weight = Math.Abs(Math.Sin(theta));
            double slope = Math.Tan(theta);
            var offsets = new int[state.Rows];
            for (int n = 0; n < state.Rows; n++)
                offsets[n] = (int)Math.Round(n / slope, MidpointRounding.AwayFromZero);
            for (int o = state.Columns - offsets[state.Rows - 1]; o >= 0; o--)
                AccumulateGlowY(offsets, o, weight, ref state);
        }

        for (int i = 0; i < 4; i++)
        {
            // The last group has negative row offsets, so its starts run from below the bottom row
            // back up to row 0.
            double theta = step * (i + 12);
            double weight = Math.Abs(Math.Cos(theta));
            double slope = Math.Tan(theta);
            var offsets = new int[state.Columns];
            for (int n = 0; n < state.Columns; n++)
                offsets[n] = (int)Math.Round(n * slope, MidpointRounding.AwayFromZero);
            for (int o = state.Rows - offsets[state.Columns - 1]; o >= 0; o--)
                AccumulateGlowX(offsets, o, weight, ref state);
        }
        // The curve is centred at 15/16 of the limit with a width of limit/15. Values below 7/8 of
        // the limit clear the alpha, and values at the limit or above keep it. For radius 8: below
        // 7 gives 0, 7.5 gives 0.5, and 8 or more gives 1.
        double lower = state.Limit * 0.875;
        double center = state.Limit * 0.9375;
        double spread = state.Limit / 15d;
        for (int i = 0; i < state.Rows; i++)
        {
            for (int n = 0; n < state.Columns; n++)
            {
                int index = i * stride + n;
                uint pixel = pixels[index];
                uint shadowAlpha = (pixel >> 24);
                double factor;
                // The accumulated sum is divided by 32 before it is compared with the limit.
                double coverage = state.Values[i][n] / 32d;
                if (coverage < lower)
                    factor = 0d;
                else if (coverage >= state.Limit)
                    factor = 1d;
                else
                    factor = 1d / (1d + Math.Pow(Math.E, -(coverage - center) / spread));
                // Only the top byte is replaced by the scaled alpha; the low 24 colour bits are
                // kept.
                pixels[index] = ((uint)(factor * shadowAlpha) << 24) | (pixel & 0x00FFFFFFu);
            }
        }

        // The bits are unlocked before BoxBlur works on the same bitmap.
        bitmap.UnlockBits(data);

        // The blur radius grows more slowly than the input: 1 or 2 gives 1, 3 gives 2, 4 to 7 give
        // 3, and larger values are halved, so 10 gives 5.
        if (state.MaxRun <= 2)
            state.MaxRun = 1;
        else if (state.MaxRun == 3)
            state.MaxRun = 2;
        else if (state.MaxRun <= 7)
            state.MaxRun = 3;
        else
            state.MaxRun = state.MaxRun / 2;
        // The radius is also capped at (smaller side − 1) / 2, so a 6-pixel-tall bitmap blurs by
        // at most 2. A result of zero skips the blur.
        int blurRadius = Math.Min(state.MaxRun, (Math.Min(state.Columns, state.Rows) - 1) / 2);
        if (blurRadius > 0)
            FarPoint.Win.Spread.BitmapEffects.BoxBlur(bitmap, blurRadius, 3, 3);
    }

    private void SetSmoothingMode(System.Drawing.Graphics graphics, bool antiAlias)
    {
        if (antiAlias)
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        else
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
    }

    /// <summary>
    /// Floors the left and top and ceils the right and bottom, so the result always contains the
    /// input. X 1.3 with right 4.2 becomes X 1 with width 4.
    /// </summary>
    private void SnapFloatRectToPixels(ref System.Drawing.RectangleF rect)
    {
        float i = (float)Math.Floor(rect.X);
        float n = (float)Math.Floor(rect.Y);

        float j = (float)Math.Ceiling(rect.Right);
        float o = (float)Math.Ceiling(rect.Bottom);

        rect = new System.Drawing.RectangleF(i, n, j - i, o - n);
    }

    /// <summary>
    /// Applies the same outward snapping to the GrapeCity rectangle, whose constructor takes right
    /// and bottom rather than a size.
    /// </summary>
    private void SnapRectToPixels(ref GrapeCity.Drawing.Rectangle rect)
    {
        float i = (float)Math.Floor(rect.X);
        float n = (float)Math.Floor(rect.Y);

        float j = (float)Math.Ceiling(rect.Right);
        float o = (float)Math.Ceiling(rect.Bottom);

        rect = new GrapeCity.Drawing.Rectangle(i, n, j, o);
    }

    /// <summary>
    /// Paints a shape's geometries with its fill and stroke and returns a bitmap or null. With
    /// direct true and effectClip false, it paints on the context's own graphics and returns null.
    /// Otherwise it paints into a new bitmap and sets offset to where that bitmap's origin lies.
    /// angle is added to the shape's own rotation.
    /// </summary>
    private System.Drawing.Bitmap RenderShapeToBitmap(bool drawFill, bool drawStroke, bool effectClip, bool direct, ShapeVisual shape, System.Drawing.Brush brush, System.Drawing.Pen pen, out GrapeCity.Drawing.Point offset, double angle = 0)
    {
        offset = new GrapeCity.Drawing.Point();
        if (shape.Geometries == null)
            return null;

        // Nothing is painted when there is neither a fill nor a stroke to draw.
        if (!drawFill
            || shape.FillMode == GrapeCity.Spreadsheet.Drawing.GeometryFillMode.NoFill)
        {
            if (!drawStroke || shape.Stroke == null)
                return null;
        }

        GrapeCity.Drawing.Rectangle bounds = shape.Bounds;
        // With no stroke to draw, the outline is measured without the stroke width.
        System.Drawing.RectangleF area = GetOutlineBounds(shape, !drawStroke, angle, true, direct, pen);

        if (area.Width == 0 || area.Height == 0)
            return null;

        SnapFloatRectToPixels(ref area);
        // The saved smoothing mode and clip are put back at the end only on the direct path, where
        // the context's graphics is changed.
        System.Drawing.Drawing2D.SmoothingMode oldSmoothing = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        System.Drawing.Region oldClip = this.graphics.Clip;
        System.Drawing.Graphics target;
        System.Drawing.Bitmap bitmap = null;

        if (direct && !effectClip)
        {
            target = this.graphics;
            oldSmoothing = target.SmoothingMode;
            // A wrapped text child is clipped to its parent, so text overflowing along a wrapped
            // axis is cut at the parent's edges.
            if ((shape.WrapHorizontal || shape.WrapVertical) && shape.IsTextChild())
            {
                System.Drawing.RectangleF clip = GetOutlineBounds(shape, !drawStroke, angle, false, false, pen);
                SnapFloatRectToPixels(ref clip);
                ShapeVisual parent = shape.Parent as ShapeVisual;
                double parentAngle = parent.RotationAngle;
                // The clip is measured with the parent's rotation undone, then stretched to the
                // parent's full width or height on each wrapped axis.
                clip = GetOutlineBounds(shape, !drawStroke, -parentAngle, false, false, pen);
                GrapeCity.Drawing.Rectangle parentBounds = shape.Parent.Bounds;
                if (shape.WrapHorizontal)
                {
                    clip.X = (float)parentBounds.X;
                    clip.Width = (float)parentBounds.Width;
                }
                if (shape.WrapVertical)
                {
                    clip.Y = (float)parentBounds.Y;
                    clip.Height = (float)parentBounds.Height;
                }
                // When the parent is rotated, the clip's corners are turned about the parent's
                // centre and replaced by their bounding box, because SetClip with a RectangleF
                // takes only an axis-aligned box.
                if (parentAngle != 0)
                {
                    var corners = GrapeCity.Drawing.GeometryHelper.Rotate(new GrapeCity.Drawing.Rectangle(clip.X, clip.Y, clip.Right, clip.Bottom)
                        , parent.RotationAngle * Math.PI / 180, parentBounds.X + parentBounds.Width / 2, parentBounds.Y + parentBounds.Height / 2);
                    double left, right, top, bottom;
                    GrapeCity.Drawing.GeometryHelper.MinMax(corners, out left, out right, out top, out bottom);
                    clip = new System.Drawing.RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top));
                }
                // Intersecting keeps any clip the caller has already set.
                target.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Intersect);
            }
        }
        else
        {
            if (direct)
            {
                System.Drawing.RectangleF viewClip = this.graphics.ClipBounds;
                System.Drawing.RectangleF visible = area;

                if (effectClip)
                {
                    // With effectClip, the bitmap covers the area the shape's effects need inside
                    // the current view, found by GetEffectBounds at the zoom scale.
                    GrapeCity.Drawing.Rectangle effectRect = GetEffectBounds(shape, new GrapeCity.Drawing.Rectangle(area.X, area.Y, area.Right, area.Bottom)
                        , new GrapeCity.Drawing.Rectangle(viewClip.X, viewClip.Y, viewClip.Right, viewClip.Bottom), this.ZoomScale);
                    area = new System.Drawing.RectangleF((float)effectRect.X, (float)effectRect.Y, (float)effectRect.Width, (float)effectRect.Height);
                }
                else
                {
                    GrapeCity.Drawing.Rectangle absolute = GetAbsoluteBounds(shape, bounds);
                    visible.Offset((float)absolute.X, (float)absolute.Y);
                    visible = System.Drawing.RectangleF.Intersect(visible, viewClip);
                    area = visible;
                    area.Offset(-(float)absolute.X, -(float)absolute.Y);
                }
            }
            else
            {
                // Not direct: the area is moved to page coordinates, cut down by every ancestor
                // that clips to its bounds, then moved back, so hidden parts get no pixels.
                System.Drawing.RectangleF visible = area;
                GrapeCity.Drawing.Rectangle absolute = GetAbsoluteBounds(shape, bounds);
                visible.Offset((float)absolute.X, (float)absolute.Y);
                for (ShapeVisual ancestor = shape.Parent as ShapeVisual; ancestor != null; ancestor = ancestor.Parent as ShapeVisual)
                {
                    GrapeCity.Drawing.Rectangle ancestorBounds = GetAbsoluteBounds(ancestor, ancestor.Bounds);
                    if (ancestor.ClipToBounds)
                        visible = System.Drawing.RectangleF.Intersect(ToRectangleF(ancestorBounds), visible);
                }

                area = visible;
                area.Offset(-(float)absolute.X, -(float)absolute.Y);
            }
            // Translating by 1 minus the area's left and top puts its corner at pixel (1, 1), and
            // the size adds 2 for a one-pixel margin on both sides. For X 10.4 and right 30.2,
            // translateX is -9.4 and the width is ceil(30.2 − 10 + 2) = 23.
            double translateX = 1 - area.X;
            double translateY = 1 - area.Y;
            int fullWidth = (int)Math.Ceiling(area.Right - Math.Floor(area.X) + 2);
            int fullHeight = (int)Math.Ceiling(area.Bottom - Math.Floor(area.Y) + 2);
            // Each side of the bitmap is capped at 7680 pixels.
            int bitmapWidth = Math.Min(7680, fullWidth);
            int bitmapHeight = Math.Min(7680, fullHeight);
            // A translation larger than the capped bitmap would push everything out of it, so it
            // falls back to 0.
            if (translateX > bitmapWidth)
                translateX = 0;
            if (translateY > bitmapHeight)
                translateY = 0;

            if (shape.IsTextChild())
            {
                GrapeCity.Drawing.Rectangle shapeBounds = shape.Bounds;
                // For a wrapped text child, the bitmap spans the area plus one pixel each way
                // along each wrapped axis, clamped to 0 and to the parent's width or height.
                if (shape.WrapHorizontal || shape.WrapVertical)
                {
                    GrapeCity.Drawing.Rectangle parentBounds = shape.Parent.Bounds;
                    if (shape.WrapHorizontal)
                    {
                        double newX = Math.Max(area.X - 1f, 0f);
                        double newRight = Math.Min(area.Right + 1f, parentBounds.Width);
                        translateX = -newX;
                        bitmapWidth = (int)(Math.Ceiling(newRight) - Math.Floor(newX));
                    }
                    if (shape.WrapVertical)
                    {
                        double newY = Math.Max(area.Y - 1f, 0f);
                        double newBottom = Math.Min(area.Bottom + 1f, parentBounds.Height);
                        translateY = -newY;
                        bitmapHeight = (int)(Math.Ceiling(newBottom) - Math.Floor(newY));
                    }
                }
                // offset is the negated translation; for a text child it is further moved back by
                // the child's own position.
                offset = new GrapeCity.Drawing.Point(-translateX - shapeBounds.X, -translateY - shapeBounds.Y);
            }
            else
                offset = new GrapeCity.Drawing.Point(-translateX, -translateY);

            bitmap = CreateBitmap(bitmapWidth, bitmapHeight, PixelFormat.Format32bppArgb);
            target = System.Drawing.Graphics.FromImage(bitmap);
            // The translation is set before any drawing so that every geometry lands at the
            // shifted position.
            target.TranslateTransform((float)translateX, (float)translateY);
        }

        var fill = shape.Fill;
        var stroke = shape.Stroke;

        System.Drawing.Brush[] brushes = null;
        System.Drawing.Pen strokePen = null;
        bool antiAlias = shape.AntiAlias;
        if (drawFill && fill != null)
            brushes = CreateBrushes(this.workbook, fill, false, shape, brush, this.ShowColor, System.Drawing.SystemColors.Window);
        if (drawStroke && stroke != null)
        {
            // The pen width is scaled by zoom and DPI, except when IsNotChartShape is false, where
            // a zoom of 1 is used.
            double zoom = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
            if (!shape.IsNotChartShape)
                zoom = 1;
            strokePen = CreatePen(this.workbook, stroke, new System.Drawing.RectangleF(), shape, zoom, this.ShowColor, System.Drawing.Color.Black, pen, antiAlias);
        }

        // In ghosted mode, a shape with nothing visible to paint still gets a placeholder.
        // Pictures get an outline only; other shapes get a translucent white fill and a one-pixel
        // dark gray outline.
        if (this.IsGhosted)
        {
            if (strokePen == null && brushes == null || stroke != null && !stroke.Visible && fill != null && !fill.Visible)
            {
                if (!(shape is PictureVisual))
                {
                    brushes = new System.Drawing.Brush[1]
                    {
                        new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(153, 255, 255, 255))
                    };
                    strokePen = new System.Drawing.Pen(System.Drawing.Color.DarkGray, 1f);
                }
                else
                    strokePen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-2894893));
            }
        }

        // From here on, drawFill and drawStroke also mean that a brush or pen exists.
        if (strokePen == null)
            drawStroke = false;
        if (brushes == null)
            drawFill = false;

        SetSmoothingMode(target, antiAlias);
        bool flipVertical = shape.FlipVertical;
        bool flipHorizontal = shape.FlipHorizontal;
        // The caller's angle adds to the shape's rotation, and a text child is transformed against
        // its parent's bounds.
        double rotation = shape.RotationAngle + angle;
        GrapeCity.Spreadsheet.Drawing.Rotation rotation3D = shape.ThreeDRotation;
        GrapeCity.Drawing.Rectangle referenceBounds = shape.Bounds;
        if (shape.IsTextChild())
            referenceBounds = shape.Parent.Bounds;

        for (int index = 0, count = shape.Geometries.Count; index < count; index++)
        {
            PathGeometry geometry = shape.Geometries[index];
            GraphicsPath path = geometry.Path;
            bool transformed = false;
            bool stroked = false;
            // An outset pen is drawn on a copy of the transformed path, scaled about its centre by
            // pen width over extent plus 1, so the stroke's inner edge falls on the original
            // outline. For a 100-wide path and a 4-wide pen, the scale is 1.04, the outline grows
            // 2 on each side, and the stroke covers 0 to 4 outside.
            if (drawStroke && strokePen.Alignment == System.Drawing.Drawing2D.PenAlignment.Outset)
            {
                path = (GraphicsPath)path.Clone();
                Matrix matrix;
                if (shape.SourceShape.AutoShapeType == GrapeCity.Spreadsheet.Drawing.AutoShapeType.Line)
                {
                    matrix = new Matrix();
                    matrix.Translate(-0.5f, -0.5f);
                    path.Transform(matrix);
                    matrix.Dispose();
                }
                ApplyPathTransform(ref path, flipVertical, flipHorizontal, rotation, rotation3D, shape.Bounds, referenceBounds, direct);
                transformed = true;
                GraphicsPath outline = path.Clone() as GraphicsPath;
                matrix = new Matrix();
                System.Drawing.RectangleF outlineBounds = outline.GetBounds();
                float centerX = outlineBounds.X + outlineBounds.Width / 2f;
                float centerY = outlineBounds.Y + outlineBounds.Height / 2f;
                matrix.Translate(-centerX, -centerY, MatrixOrder.Append);
                // An axis with zero extent keeps a scale of 1.
                float scaleX = outlineBounds.Width == 0f ? 1f : strokePen.Width / outlineBounds.Width + 1f;
                float scaleY = outlineBounds.Height == 0f ? 1f : strokePen.Width / outlineBounds.Height + 1f;
                matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
                matrix.Translate(centerX, centerY, MatrixOrder.Append);
                outline.Transform(matrix);
                target.DrawPath(strokePen, outline);
                outline.Dispose();
                matrix.Dispose();
                stroked = true;
            }
            // A path not transformed above is cloned before the transform, so the geometry's own
            // path is left as it was.
            if (!transformed)
            {
                path = (GraphicsPath)path.Clone();
                ApplyPathTransform(ref path, flipVertical, flipHorizontal, rotation, rotation3D, shape.Bounds, referenceBounds, direct);
            }

            if (drawFill && geometry.FillMode != GrapeCity.Spreadsheet.Drawing.GeometryFillMode.NoFill)
            {
                // With anti-aliasing off and a stroke that IsStrokeMisaligned reports as off whole
                // pixels, the fill is anti-aliased for this one call, then the mode is put back.
                bool smooth = !antiAlias & drawStroke && stroke != null && IsStrokeMisaligned(path, stroke);
                System.Drawing.Drawing2D.SmoothingMode previous = target.SmoothingMode;
                if (smooth)
                    target.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                FillPathWithBrushes(target, brushes, path, geometry.FillMode);
                if (smooth)
                    target.SmoothingMode = previous;
            }
            // An outset stroke was already drawn above, so stroked prevents a second pass;
            // geometries with Stroke false get fill only.
            if (drawStroke && !stroked && geometry.Stroke)
            {
                System.Drawing.Drawing2D.SmoothingMode previous = target.SmoothingMode;
                if (shape.AntiAlias)
                    target.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                else
                    target.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                target.DrawPath(strokePen, path);
                target.SmoothingMode = previous;
            }
            // By now path is always a clone made in this loop, never the geometry's own path, which
            // must stay alive.
            path.Dispose();
        }

        // The caller's brush may be in the array and is left to the caller; every other brush is
        // disposed here.
        if (brushes != null)
        {
            for (int index = 0; index < brushes.Length; index++)
            {
                if (brushes[index] != brush)
                    brushes[index].Dispose();
            }
        }
        strokePen?.Dispose();
        // On the direct path, the context's graphics gets its smoothing mode and clip back; a
        // bitmap's graphics is disposed instead.
        if (direct && !effectClip)
        {
            target.SmoothingMode = oldSmoothing;
            target.SetClip(oldClip, System.Drawing.Drawing2D.CombineMode.Replace);
        }
        else
            target.Dispose();

        return bitmap;
    }

    /// <summary>
    /// Returns the part of the shape's area needed to render its effects within clip, or Empty when
    /// there are none. For each effect, Transform gives the rectangle it covers. When that spills
    /// outside clip, it is cut to clip and InverseTransform finds the source area producing the
    /// kept part, which is unioned with the visible part of area.
    /// </summary>
    private GrapeCity.Drawing.Rectangle GetEffectBounds(ShapeVisual shape, GrapeCity.Drawing.Rectangle area, GrapeCity.Drawing.Rectangle clip, double zoom)
    {
        GrapeCity.Drawing.Effects.Effect[] effects = shape.Effects;
        int count = effects == null ? 0 : effects.Length;
        GrapeCity.Drawing.Rectangle result = GrapeCity.Drawing.Rectangle.Empty;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                GrapeCity.Drawing.Effects.Effect effect = effects[i];
                GrapeCity.Drawing.Rectangle visible = area;
                GrapeCity.Drawing.Rectangle local = new GrapeCity.Drawing.Rectangle(new GrapeCity.Drawing.Point(), shape.Bounds.Size);
                GrapeCity.Drawing.Rectangle effectRect = effect.Transform(local, area, shape.ThreeDRotation, shape.RotationAngle, shape.FlipVertical, shape.FlipHorizontal, zoom);
                if (!clip.Contains(effectRect))
                {
                    effectRect = GrapeCity.Drawing.Rectangle.Intersect(effectRect, clip);
                    GrapeCity.Drawing.Rectangle source = effect.InverseTransform(local, area, effectRect, shape.ThreeDRotation, shape.RotationAngle, shape.FlipVertical, shape.FlipHorizontal, zoom);
                    visible = GrapeCity.Drawing.Rectangle.Union(source, GrapeCity.Drawing.Rectangle.Intersect(visible, clip));
                }

                // The first effect's rectangle starts the result, and later ones are unioned in.
                result = result.IsEmpty ? visible : GrapeCity.Drawing.Rectangle.Union(result, visible);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true when stroke edges would fall between pixels. This covers widths under 2, odd
    /// rounded widths, and any point whose coordinates plus or minus half the width are more than
    /// 0.001 from an integer. A 2-wide pen on (3, 5) gives edges at 2, 4, 4 and 6 and is aligned;
    /// on (3.5, 5) it is not.
    /// </summary>
    private bool IsStrokeMisaligned(System.Drawing.Drawing2D.GraphicsPath path, GrapeCity.Drawing.Pen pen)
    {
        float i = (float)pen.Width;
        float j = i / 2f;
        if (i < 2)
            return true;
        if ((int)Math.Round(i) % 2 != 0)
            return true;
        for (int n = 0; n < path.PathPoints.Length; n++)
        {
            float o = path.PathPoints[n].X;
            float q = path.PathPoints[n].Y;
            if (IsNotWholeNumber(o + j) || IsNotWholeNumber(q + j) || IsNotWholeNumber(o - j) || IsNotWholeNumber(q - j))
                return true;
        }
        return false;
    }

    /// <summary>
    /// With the default tolerance, 4.0005 counts as whole and 4.002 does not.
    /// </summary>
    private bool IsNotWholeNumber(float value, float tolerance = 0.001f)
    {
        return Math.Abs(value - (float)Math.Round(value)) > tolerance;
    }

    /// <summary>
    /// Builds a new path from the rotated points, keeping the original point types and fill mode.
    /// </summary>
    private static GraphicsPath RotatePath(GraphicsPath path, GrapeCity.Spreadsheet.Drawing.Rotation rotation, float centerX, float centerY)
    {
        var data = path.PathData;
        var points = RotatePoints(data.Points, rotation, centerX, centerY);
        return new GraphicsPath(points, data.Types, path.FillMode);
    }

    /// <summary>
    /// Points are shifted so the centre becomes the origin, placed on the z = 0 plane, turned by
    /// the quaternion, and projected back by dropping z. The array is changed in place and the same
    /// array is returned.
    /// </summary>
    internal static PointF[] RotatePoints(PointF[] points, GrapeCity.Spreadsheet.Drawing.Rotation rotation, float centerX, float centerY)
    {
        var quaternion = CreateRotationQuaternion(rotation);
        for (int i = points.Length, n = 0; n < i; n++)
        {
            var vector = new Vector3(points[n].X - centerX, points[n].Y - centerY, 0);
            var rotated = Vector3.Transform(vector, quaternion);
            points[n] = new PointF(rotated.X + centerX, rotated.Y + centerY);
        }
        return points;
    }

    /// <summary>
    /// Builds the 3-D rotation as yaw from 360 minus Longitude, pitch from Latitude, and roll from
    /// Revolution minus 360, all in radians. Concatenate applies its first argument before its
    /// second, so yaw comes first, then pitch, then roll. A Longitude of 350 gives a 10° yaw; a
    /// Revolution of 30 gives -330°, the same turn as 30°.
    /// </summary>
    internal static Quaternion CreateRotationQuaternion(GrapeCity.Spreadsheet.Drawing.Rotation rotation)
    {
        const double toRadians = Math.PI / 180d;
        var angleY = (360d - rotation.Longitude) * toRadians;
        var angleX = rotation.Latitude * toRadians;
        var angleZ = -(360d - rotation.Revolution) * toRadians;
        Quaternion quaternionY = Quaternion.CreateFromYawPitchRoll((float)angleY, 0, 0);
        Quaternion quaternionX = Quaternion.CreateFromYawPitchRoll(0, (float)angleX, 0);
        Quaternion quaternionZ = Quaternion.CreateFromYawPitchRoll(0, 0, (float)angleZ);
        return Quaternion.Concatenate(Quaternion.Concatenate(quaternionY, quaternionX), quaternionZ);
    }

    /// <summary>
    /// Both DrawLine overloads narrow their coordinates to float and go through StrokeLine.
    /// </summary>
    public void DrawLine(GrapeCity.Drawing.Pen pen, GrapeCity.Drawing.Point start, GrapeCity.Drawing.Point end)
    {
        StrokeLine(pen, (float)start.X, (float)start.Y, (float)end.X, (float)end.Y);
    }

    public void DrawBorder(GrapeCity.Spreadsheet.BorderLine border, double x, double y, double width, double height)
    {
    }

    public void DrawLine(GrapeCity.Drawing.Pen pen, double x1, double y1, double x2, double y2)
    {
        StrokeLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
    }

    /// <summary>
    /// A null pen, or one that CreatePen returns as null, draws nothing. The line's bounding
    /// rectangle is handed to CreatePen together with the zoom-and-DPI scale.
    /// </summary>
    private void StrokeLine(GrapeCity.Drawing.Pen pen, float x1, float y1, float x2, float y2)
    {
        if (pen is null)
            return;
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        System.Drawing.Pen _pen = CreatePen(this.workbook, pen, rectangle, null, GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this), this.ShowColor, System.Drawing.Color.Black, null, true);
        if (_pen is null)
            return;
        // Anti-aliasing is switched on only for this line, and the previous mode is restored.
        if (this.AntiAlias)
        {
            SmoothingMode smoothingMode = this.graphics.SmoothingMode;
            this.graphics.SmoothingMode = SmoothingMode.AntiAlias;
            this.graphics.DrawLine(_pen, x1, y1, x2, y2);
            this.graphics.SmoothingMode = smoothingMode;
        }
        else
        {
            this.graphics.DrawLine(_pen, x1, y1, x2, y2);
        }
        _pen.Dispose();
    }

    public void DrawRectangle(GrapeCity.Drawing.Brush brush, GrapeCity.Drawing.Pen pen, GrapeCity.Drawing.Rectangle rect)
    {
        FillAndStrokeRectangle(this.graphics, brush, pen, rect);
    }

    /// <summary>
    /// Fills first and then strokes, so the border is drawn over the fill. White and black are
    /// passed as the builders' default colours, and the pen uses a zoom of 1.
    /// </summary>
    private void FillAndStrokeRectangle(System.Drawing.Graphics target, GrapeCity.Drawing.Brush fill, GrapeCity.Drawing.Pen stroke, GrapeCity.Drawing.Rectangle rect)
    {
        if (fill != null)
        {
            System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
            System.Drawing.Brush brush = CreateBrush(this.workbook, fill, rectangle, null, this.ShowColor, System.Drawing.Color.White, null);
            if (brush != null)
            {
                target.FillRectangle(brush, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                brush.Dispose();
            }
        }
        if (stroke != null)
        {
            System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
            System.Drawing.Pen pen = CreatePen(this.workbook, stroke, rectangle, null, 1.0, this.ShowColor, System.Drawing.Color.Black, null, true);
            if (pen != null)
            {
                // For an outset pen, the rectangle grows by half the pen width on each side so the
                // stroke sits outside the fill; a 4-wide pen inflates it by 2.
                if (pen.Alignment == System.Drawing.Drawing2D.PenAlignment.Outset)
                {
                    float num = pen.Width / 2f;
                    rect.Inflate((double)num, (double)num);
                }
                target.DrawRectangle(pen, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Radii under 0.5 in either direction fall back to DrawRectangle. Otherwise the rectangle is
    /// rounded, made into a path with all four corners rounded, then filled and stroked with
    /// anti-aliasing before the smoothing mode is restored.
    /// </summary>
    public void DrawRoundedRectangle(GrapeCity.Drawing.Brush brush, GrapeCity.Drawing.Pen pen, GrapeCity.Drawing.Rectangle rect, double radiusX, double radiusY)
    {
        if (radiusX >= 0.5 && radiusY >= 0.5)
        {
            rect.Round();
            GraphicsPath path = CreateRoundedRectPath((float)rect.Left, (float)rect.Top, (float)rect.Right, (float)rect.Bottom, (float)radiusX, (float)radiusY, true, true, true, true);
            System.Drawing.Graphics target = this.graphics;
            System.Drawing.Drawing2D.SmoothingMode oldSmoothing = target.SmoothingMode;
            target.SmoothingMode = SmoothingMode.AntiAlias;
            System.Drawing.RectangleF area = new System.Drawing.RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
            if (brush != null)
            {
                System.Drawing.Brush fillBrush = CreateBrushWithDefaults(brush, area, null);
                if (fillBrush != null)
                {
                    target.FillPath(fillBrush, path);
                    fillBrush.Dispose();
                }
            }
            if (pen != null)
            {
                System.Drawing.Pen strokePen = CreatePen(pen, area, null, false, ShowColor);
                if (strokePen != null)
                {
                    target.DrawPath(strokePen, path);
                    strokePen.Dispose();
                }
            }
            path.Dispose();
            target.SmoothingMode = oldSmoothing;
        }
        else
            DrawRectangle(brush, pen, rect);
    }
}
