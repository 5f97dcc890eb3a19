/*
 * Computes and renders the drawing-context pieces a spreadsheet surface needs beyond plain
 * primitives. It finds the pixel bounds of shapes with their children, text bodies, glow, shadow
 * and reflection, and fills paths lightened or darkened through a color matrix. It also draws
 * camera snapshots of sheet ranges, sparklines, focus rectangles, check boxes and option buttons,
 * and measures plain strings, rich runs and text documents. Bounds flow from GetShapeBounds into
 * the recursive ComputeShapeBounds, which first gathers geometry and then widens it for effects,
 * while text measurement funnels from the MeasureText overloads into MeasureRichText. Drawing and
 * measuring rely on the shared graphics, windowsGraphics and workbook fields, which Dispose
 * releases.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using Bitmap = System.Drawing.Bitmap;
using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;
using Font = GrapeCity.Spreadsheet.Font;
using Graphics = System.Drawing.Graphics;
using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;
using Image = System.Drawing.Image;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using Matrix = System.Drawing.Drawing2D.Matrix;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Point = GrapeCity.Drawing.Point;
using PointF = System.Drawing.PointF;
using Rectangle = GrapeCity.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Rotation = GrapeCity.Spreadsheet.Drawing.Rotation;
using Size = GrapeCity.Drawing.Size;
using TextFormatFlags = GrapeCity.Native.TextFormatFlags;

internal sealed partial class SpreadDrawingContext : IDrawingContext
{
    /// <summary>
    /// Picks one of the embedded .ico resources by appending its file name to the resource prefix
    /// and decodes it with Image.FromStream; the result is cast to Bitmap, so the decoded image has
    /// to be a bitmap.
    /// </summary>
    private Bitmap LoadBuiltInIcon(BuiltInIcons icon)
    {
        string str = "FarPoint.Win.Spread.SpreadResources.";
        if (icon == BuiltInIcons.MultiCheckbox)
        {
            str = str + "MultiSelect.ico";
        }
        else if (icon == BuiltInIcons.ClearFilter)
        {
            str = str + "ClearFilter.ico";
        }
        // Icons are embedded resources of the RalraNo assembly under the namespace prefix above.
        Stream manifestResourceStream = typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(str);
        Image image = Image.FromStream(manifestResourceStream);
        return (Bitmap) image;
    }

    /// <summary>
    /// Releases the native windowsGraphics wrapper and, only while that wrapper is still set, the
    /// managed graphics; both fields are then null, so a second call does nothing and
    /// MeasureRichText afterwards returns Size.Empty.
    /// </summary>
    public void Dispose()
    {
        if (this.windowsGraphics != null)
        {
            this.windowsGraphics.Dispose();
            if (this.graphics != null)
            {
                this.graphics.Dispose();
                this.graphics = null;
            }
            this.windowsGraphics = null;
        }
    }

    /// <summary>
    /// Measures a shape as it is drawn: bounds stay in rotated form and include the effects of its
    /// children.
    /// </summary>
    public Rectangle MeasureVisualShape(IVisualShape shape) => 
        this.GetShapeBounds(shape, false, true);

    /// <summary>
    /// Returns bounds with effects; a text element is also clipped to its parent's width and height
    /// on each axis whose Clip flag is set, so a text element spanning -5..120 in a 100-wide parent
    /// with ClipX becomes 0..100 before the box is rounded out.
    /// </summary>
    public Rectangle GetShapeBounds(IVisualShape shape, bool unrotate, bool includeChildEffects = true)
    {
        ShapeVisual visual = (ShapeVisual) shape;
        Rectangle rect = this.ComputeShapeBounds(visual, false, false, unrotate, includeChildEffects);
        if (visual.IsTextElement())
        {
            Rectangle bounds = visual.Parent.Bounds;
            if (visual.ClipX)
            {
                if (rect.X < 0.0)
                {
                    rect.X = 0.0;
                }
                if (rect.Right > bounds.Width)
                {
                    rect.Right = bounds.Width;
                }
            }
            if (visual.ClipY)
            {
                if (rect.Y < 0.0)
                {
                    rect.Y = 0.0;
                }
                if (rect.Bottom > bounds.Height)
                {
                    rect.Bottom = bounds.Height;
                }
            }
        }
        this.RoundOutRectangle(ref rect);
        return rect;
    }

    /// <summary>
    /// Builds the bounding box of a shape, in its own coordinates, in two stages: geometry (stroke,
    /// antialias margin, children, text body), then effects (glow, outer shadow, reflection and a
    /// second child pass with effects). boundsOnly stops after the first stage;
    /// ignoreShadowAndReflection drops those two effects but keeps glow; includeChildEffects false
    /// makes the first child pass geometry-only and skips the second.
    /// </summary>
    private Rectangle ComputeShapeBounds(ShapeVisual shape, bool ignoreShadowAndReflection = false, bool boundsOnly = false, bool unrotate = false, bool includeChildEffects = true)
    {
        RectangleF strokeBounds;
        if (unrotate)
        {
            // Passing the negated rotation measures the stroke as if the shape were unrotated.
            strokeBounds = this.GetStrokeBounds(shape, false, -shape.Rotation, true, false, null);
        }
        else
        {
            strokeBounds = this.GetStrokeBounds(shape, false, 0.0, true, false, null);
        }
        // A picture with no stroke still occupies its own box, so its size is used at the origin.
        if (strokeBounds.IsEmpty && (shape is PictureVisual))
        {
            Rectangle bounds = shape.Bounds;
            strokeBounds = new RectangleF(0f, 0f, (float) bounds.Width, (float) bounds.Height);
        }
        // The rectangle is built from edge coordinates, so X plus Width and Y plus Height supply
        // the right and bottom edges.
        Rectangle rect = new Rectangle((double) strokeBounds.X, (double) strokeBounds.Y, strokeBounds.X + strokeBounds.Width, strokeBounds.Y + strokeBounds.Height);
        if (shape.AntiAlias)
        {
            // Antialiasing can bleed past the geometry; a 3-unit margin on each side turns a 0..10
            // box into -3..13.
            rect.Inflate(3.0, 3.0);
        }
        int count = shape.ChildCount;
        if (count > 0)
        {
            // First child pass: child boxes are moved into this shape's coordinates and merged;
            // their effects count only when boundsOnly is false and includeChildEffects is true.
            for (int i = 0; i < count; i++)
            {
                ShapeVisual child = (ShapeVisual) shape[i];
                Rectangle childBounds = this.ComputeShapeBounds(child, false, boundsOnly || !includeChildEffects, false, true);
                // Text children are not offset; instead each axis whose Clip flag is set is
                // clamped to the box gathered so far.
                if (child.IsTextElement())
                {
                    if (child.ClipX)
                    {
                        if (childBounds.X < rect.X)
                        {
                            childBounds.X = rect.X;
                        }
                        if (childBounds.Right > rect.Right)
                        {
                            childBounds.Right = rect.Right;
                        }
                    }
                    if (child.ClipY)
                    {
                        if (childBounds.Y < rect.Y)
                        {
                            childBounds.Y = rect.Y;
                        }
                        if (childBounds.Bottom > rect.Bottom)
                        {
                            childBounds.Bottom = rect.Bottom;
                        }
                    }
                }
                else
                {
                    childBounds.Offset(child.Bounds.Location);
                }
                // Replacing an empty box keeps the result equal to the child box when this shape
                // has no stroke of its own.
                if (rect.IsEmpty)
                {
                    rect = childBounds;
                }
                else
                {
                    rect.Union(childBounds);
                }
            }
        }
        // Geometry of the shape and its children before the text body and effects; it is the base
        // of the reflection's mirror axis and the source box for shadows that do not rotate with
        // the shape.
        Rectangle beforeShadowRect = rect;
        if (shape.TextVisualElement != null)
        {
            ShapeVisual textElement = (ShapeVisual) shape.TextVisualElement;
            // The text body is measured unrotated and clipped to the shape box, then rotated as a
            // whole below.
            Rectangle textBounds = this.ComputeShapeBounds(textElement, false, boundsOnly || !includeChildEffects, true, true);
            if (textElement.ClipX)
            {
                if (textBounds.X < rect.X)
                {
                    textBounds.X = rect.X;
                }
                if (textBounds.Right > rect.Right)
                {
                    textBounds.Right = rect.Right;
                }
            }
            if (textElement.ClipY)
            {
                if (textBounds.Y < rect.Y)
                {
                    textBounds.Y = rect.Y;
                }
                if (textBounds.Bottom > rect.Bottom)
                {
                    textBounds.Bottom = rect.Bottom;
                }
            }
            // A vertical flip turns the text upside down, so it adds 180 degrees; the clipped text
            // box is rotated about the shape's centre and replaced by the axis-aligned box of its
            // rotated corners, e.g. a 40x10 box centred on the pivot becomes 10x40 at 90 degrees.
            double angle = shape.FlipVertical ? (shape.Rotation + 180.0) : shape.Rotation;
            if (angle != 0.0)
            {
                Point center = new Point(((double) shape.Bounds.Width) / 2.0, ((double) shape.Bounds.Height) / 2.0);
                Point[] rotatedCorners = GeometryHelper.Rotate(textBounds, GeometryHelper.ToRadians(angle), center.X, center.Y);
                GeometryHelper.MinMax(rotatedCorners, out double minX, out double maxX, out double minY, out double maxY);
                textBounds = new Rectangle(minX, minY, maxX, maxY);
            }
            if (rect.IsEmpty)
            {
                rect = textBounds;
            }
            else
            {
                rect.Union(textBounds);
            }
        }
        // Geometry-only callers, including child passes that exclude effects, stop here.
        if (boundsOnly)
        {
            return rect;
        }
        OuterShadowEffect shadow = null;
        ReflectionEffect reflection = null;
        GlowEffect glow = null;
        Effect[] effects = shape.Effects;
        int length = (effects == null) ? 0 : effects.Length;
        // The effect list is scanned once and a later effect of the same kind replaces an earlier
        // one; preset shadows pass through ApplyPresetShadow before they are kept, and glow is
        // kept even when shadow and reflection are ignored.
        if (length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                Effect current = effects[i];
                ReflectionEffect reflectionEffect = current as ReflectionEffect;
                if (reflectionEffect != null)
                {
                    if (!ignoreShadowAndReflection)
                    {
                        reflection = reflectionEffect;
                    }
                    continue;
                }
                OuterShadowEffect outerShadow = current as OuterShadowEffect;
                if (outerShadow != null)
                {
                    if (!ignoreShadowAndReflection)
                    {
                        PresetShadowEffect presetEffect = outerShadow as PresetShadowEffect;
                        if (presetEffect != null)
                        {
                            this.ApplyPresetShadow(presetEffect);
                        }
                        shadow = outerShadow;
                    }
                }
                else
                {
                    GlowEffect glowEffect = current as GlowEffect;
                    if (glowEffect != null)
                    {
                        glow = glowEffect;
                    }
                }
            }
            if (glow != null)
            {
                // The glow radius is rounded up, so a radius of 2.3 widens each side by 3.
                int glowSize = (int) Math.Ceiling(glow.Radius);
                rect.Inflate((double) glowSize, (double) glowSize);
            }
            if (shadow != null)
            {
                // The corners of the current box (geometry plus glow) are what the shadow
                // transform moves; their order, top-left, top-right, bottom-right, bottom-left,
                // matches the indices 0 to 3 read back below.
                PointF topLeft = new PointF((float) rect.Left, (float) rect.Top);
                PointF topRight = new PointF((float) rect.Right, (float) rect.Top);
                PointF bottomRight = new PointF((float) rect.Right, (float) rect.Bottom);
                PointF bottomLeft = new PointF((float) rect.Left, (float) rect.Bottom);
                PointF[] shadowCorners = new PointF[] { topLeft, topRight, bottomRight, bottomLeft };
                Rotation rotation3D = shape.ThreeDRotation;
                Point shapeCenter = new Point(((double) shape.Bounds.Width) / 2.0, ((double) shape.Bounds.Height) / 2.0);
                PointF pivot = new PointF((float) shapeCenter.X, (float) shapeCenter.Y);
                bool flipHorizontal = shape.FlipHorizontal;
                bool flipVertical = shape.FlipVertical;
                double rotation = shape.Rotation;
                float rotationAngle = (float) rotation;
                Rectangle visualBounds = this.ComputeVisualBounds(shape, -rotation, false, true);
                double zoom = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
                float shadowLeft;
                float shadowRight;
                float shadowTop;
                float shadowBottom;
                // With a 3D rotation the shadow comes from the transformed outline path instead of
                // the box corners; a shadow that rotates with the shape takes the untransformed
                // path and applies the 3D rotation with its revolution reversed (360 minus
                // revolution), otherwise the transformed path gets only the revolution.
                if (!rotation3D.IsEmpty())
                {
                    visualBounds = this.ComputeVisualBounds(shape, 0.0, false, true);
                    GraphicsPath path;
                    this.TryTransformPath(shape, flipVertical, flipHorizontal, rotation, rotation3D, shape.Bounds, shape.Bounds, false, out path, true);
                    PointF[] pathPoints = path.PathPoints;
                    PointF[] shadowPoints;
                    if (shadow.RotateWithShape)
                    {
                        this.TryTransformPath(shape, false, false, 0.0, new Rotation(0.0, 0.0, 0.0), shape.Bounds, shape.Bounds, false, out path, true);
                        pathPoints = path.PathPoints;
                        shadowPoints = this.TransformShadowPoints(pathPoints, new Rotation(rotation3D.Latitude, rotation3D.Longitude, 360.0 - rotation3D.Revolution), shape.Bounds, visualBounds, shadow, zoom, rotation, flipVertical, flipHorizontal);
                    }
                    else
                    {
                        shadowPoints = this.TransformShadowPoints(pathPoints, new Rotation(0.0, 0.0, rotation3D.Revolution), shape.Bounds, visualBounds, shadow, zoom, rotation3D.Revolution, flipVertical, flipHorizontal);
                    }
                    GetPointsBounds(shadowPoints, out shadowLeft, out shadowRight, out shadowTop, out shadowBottom);
                }
                else
                {
                    // For 2D rotation a shape-following shadow is worked out in the shape's
                    // unrotated, unflipped frame: visual bounds are mirrored about the centre for
                    // each flip, the corners are rotated back and flipped, the shadow transform is
                    // applied, and the inverse steps return the corners to the drawn frame. Text
                    // elements and non-rotating shadows apply the transform against
                    // beforeShadowRect instead.
                    if (shadow.RotateWithShape && !shape.IsTextElement())
                    {
                        if (flipHorizontal)
                        {
                            // Mirroring about the centre: with centre x 50 and bounds 10..30, the
                            // new left edge is 100 - 30 = 70.
                            visualBounds.X = (2.0 * shapeCenter.X) - visualBounds.Right;
                        }
                        if (flipVertical)
                        {
                            visualBounds.Y = (2.0 * shapeCenter.Y) - visualBounds.Bottom;
                        }
                        // Append order matters: move the pivot to the origin, rotate back, flip,
                        // move back; matrix2 flips before rotating forward, which makes it the
                        // exact inverse of this matrix.
                        using (Matrix matrix = new Matrix(1f, 0f, 0f, 1f, -pivot.X, -pivot.Y))
                        {
                            matrix.Rotate(-rotationAngle, MatrixOrder.Append);
                            matrix.Scale(flipHorizontal ? -1f : 1f, flipVertical ? -1f : 1f, MatrixOrder.Append);
                            matrix.Translate(pivot.X, pivot.Y, MatrixOrder.Append);
                            matrix.TransformPoints(shadowCorners);
                        }
                        this.ApplyShadowTransform(shadow, visualBounds, shadowCorners, zoom, shape.ThreeDRotation);
                        using (Matrix matrix2 = new Matrix(1f, 0f, 0f, 1f, -pivot.X, -pivot.Y))
                        {
                            matrix2.Scale(flipHorizontal ? -1f : 1f, flipVertical ? -1f : 1f, MatrixOrder.Append);
                            matrix2.Rotate(rotationAngle, MatrixOrder.Append);
                            matrix2.Translate(pivot.X, pivot.Y, MatrixOrder.Append);
                            matrix2.TransformPoints(shadowCorners);
                        }
                    }
                    else
                    {
                        this.ApplyShadowTransform(shadow, beforeShadowRect, shadowCorners, zoom, shape.ThreeDRotation);
                    }
                    topLeft = shadowCorners[0];
                    topRight = shadowCorners[1];
                    bottomRight = shadowCorners[2];
                    bottomLeft = shadowCorners[3];
                    GetPointsBounds(new PointF[] { topLeft, topRight, bottomRight, bottomLeft }, out shadowLeft, out shadowRight, out shadowTop, out shadowBottom);
                }
                // Bounding box of the moved corners or path points, widened on every side by the
                // shadow's blur radius.
                Rectangle shadowBounds = new Rectangle((double) shadowLeft, (double) shadowTop, (double) shadowRight, (double) shadowBottom);
                shadowBounds.Inflate(((InnerShadowEffect) shadow).Radius, ((InnerShadowEffect) shadow).Radius);
                rect.Union(shadowBounds);
                PresetShadowEffect presetShadow = shadow as PresetShadowEffect;
                if (presetShadow != null)
                {
                    // Bottom-facing presets add a second shadow box: bottom-right is shifted once
                    // more by its offset vector, the other two by minus twice that vector. With
                    // distance 4 at 45 degrees the vector is about (2.83, 2.83), so bottom-left
                    // and bottom move by about (-5.66, -5.66).
                    if (((presetShadow.PresetShadow == PresetShadow.OuterShadowBottomRight) || (presetShadow.PresetShadow == PresetShadow.OuterShadowBottomLeft)) || (presetShadow.PresetShadow == PresetShadow.OuterShadowBottom))
                    {
                        double distance = ((InnerShadowEffect) shadow).Distance;
                        double direction = (((InnerShadowEffect) shadow).Direction * 3.1415926535897931) / 180.0;
                        double x = distance * Math.Cos(direction);
                        double y = distance * Math.Sin(direction);
                        if (presetShadow.PresetShadow == PresetShadow.OuterShadowBottomRight)
                        {
                            shadowBounds.Offset(x, y);
                        }
                        else
                        {
                            shadowBounds.Offset((-2.0 * x), (-2.0 * y));
                        }
                        rect.Union(shadowBounds);
                    }
                }
            }
            if (reflection != null)
            {
                // The reflection mirrors the current box below the geometry's bottom edge: with
                // beforeShadowRect bottom 100, box 0..110 and distance 5, the reflection spans
                // 95..205 before it is widened by its blur radius.
                Rectangle reflectionBounds = rect;
                reflectionBounds.Y = ((beforeShadowRect.Bottom * 2.0) - rect.Bottom) + reflection.Distance;
                reflectionBounds.Bottom = ((beforeShadowRect.Bottom * 2.0) - rect.Top) + reflection.Distance;
                reflectionBounds.Inflate(reflection.Radius, reflection.Radius);
                rect.Union(reflectionBounds);
            }
            // The second child pass, now with effects, runs only when there are children, the
            // shape has no glow or more than one effect, and includeChildEffects is set; it sits
            // inside the effects branch, so a shape with no effects never runs it. Children are
            // clamped against the box already grown by this shape's effects.
            bool includeChildren = ((count > 0) && (glow == null || length > 1)) & includeChildEffects;
            if (includeChildren)
            {
                for (int i = 0; i < count; i++)
                {
                    ShapeVisual child = (ShapeVisual) shape[i];
                    Rectangle childBounds = this.ComputeShapeBounds(child, false, false, false, true);
                    if (child.IsTextElement())
                    {
                        if (child.ClipX)
                        {
                            if (childBounds.X < rect.X)
                            {
                                childBounds.X = rect.X;
                            }
                            if (childBounds.Right > rect.Right)
                            {
                                childBounds.Right = rect.Right;
                            }
                        }
                        if (child.ClipY)
                        {
                            if (childBounds.Y < rect.Y)
                            {
                                childBounds.Y = rect.Y;
                            }
                            if (childBounds.Bottom > rect.Bottom)
                            {
                                childBounds.Bottom = rect.Bottom;
                            }
                        }
                    }
                    else
                    {
                        childBounds.Offset(child.Bounds.Location);
                    }
                    rect.Union(childBounds);
                }
            }
        }
        return rect;
    }

    /// <summary>
    /// Scans the points for their extremes; an empty array leaves the minimums at float.MaxValue
    /// and the maximums at float.MinValue.
    /// </summary>
    private static void GetPointsBounds(
        PointF[] points,
        out float minX,
        out float maxX,
        out float minY,
        out float maxY)
    {
        minX = minY = float.MaxValue;
        maxX = maxY = float.MinValue;
        for (int i = 0; i < points.Length; i++)
        {
            float x = points[i].X;
            if (minX > x)
            {
                minX = x;
            }
            if (maxX < x)
            {
                maxX = x;
            }
            // x is reused for the Y coordinate.
            x = points[i].Y;
            if (minY > x)
            {
                minY = x;
            }
            if (maxY < x)
            {
                maxY = x;
            }
        }
    }

    /// <summary>
    /// Fills the same path once per brush in array order, so later brushes paint over earlier ones,
    /// each with the same fill mode.
    /// </summary>
    private void FillPathBrushes(
        Graphics target,
        Brush[] brushes,
        GraphicsPath path,
        GrapeCity.Spreadsheet.Drawing.GeometryFillMode fillMode)
    {
        for (int i = 0; i < brushes.Length; i++)
        {
            this.FillPathWithMode(target, brushes[i], path, fillMode);
        }
    }

    /// <summary>
    /// Fills a path with its colours scaled toward black or white by the fill mode. Normal mode
    /// with a brush is a direct FillPath; any other case fills an offscreen bitmap covering the
    /// path bounds and draws it back through a color matrix.
    /// </summary>
    private void FillPathWithMode(
        Graphics target,
        Brush brush,
        GraphicsPath path,
        GrapeCity.Spreadsheet.Drawing.GeometryFillMode fillMode)
    {
        float factor;
        switch (fillMode)
        {
            case GrapeCity.Spreadsheet.Drawing.GeometryFillMode.Darken:
                factor = 0.6f;
                break;

            case GrapeCity.Spreadsheet.Drawing.GeometryFillMode.DarkenLess:
                factor = 0.8f;
                break;

            case GrapeCity.Spreadsheet.Drawing.GeometryFillMode.Lighten:
                factor = 1.4f;
                break;

            case GrapeCity.Spreadsheet.Drawing.GeometryFillMode.LightenLess:
                factor = 1.2f;
                break;

            default:
                factor = 1f;
                break;
        }
        if ((factor == 1f) && (brush != null))
        {
            target.FillPath(brush, path);
            return;
        }
        RectangleF bounds = path.GetBounds();
        // A path with no width or height cannot produce a bitmap, so nothing is drawn.
        if ((bounds.Width == 0f) || (bounds.Height == 0f))
        {
            return;
        }
        ColorMatrix colorMatrix = null;
        // Darkening multiplies each RGB channel by the factor, e.g. a channel of 200 becomes 120
        // at Darken; without a brush the alpha row is 0, so the layer is fully transparent.
        if (factor < 1f)
        {
            float alpha = (brush != null) ? 1 : 0;
            colorMatrix = new ColorMatrix(new float[][] { new float[] { factor, 0f, 0f, 0f, 0f }, new float[] { 0f, factor, 0f, 0f, 0f }, new float[] { 0f, 0f, factor, 0f, 0f }, new float[] { 0f, 0f, 0f, alpha, 0f }, new float[] { 0f, 0f, 0f, 0f, 1f } });
        }
        else
        {
            // Lightening scales RGB by 2 minus the factor and adds factor minus 1 of full
            // intensity: at Lighten (1.4) a channel of 100 becomes 100 × 0.6 + 0.4 × 255 ≈ 162.
            // Without a brush a white fill is drawn at alpha factor minus 1, a 40 percent white
            // veil for Lighten, while a normal mode with no brush gets alpha 0.
            float alpha = (brush != null) ? 1f : (factor - 1f);
            colorMatrix = new ColorMatrix(new float[][] { new float[] { 2f - factor, 0f, 0f, 0f, 0f }, new float[] { 0f, 2f - factor, 0f, 0f, 0f }, new float[] { 0f, 0f, 2f - factor, 0f, 0f }, new float[] { 0f, 0f, 0f, alpha, 0f }, new float[] { factor - 1f, factor - 1f, factor - 1f, 0f, 1f } });
        }
        ImageAttributes imageAttr = new ImageAttributes();
        imageAttr.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
        // The bitmap is sized to the rounded-up bounds and the graphics is shifted by the bounds
        // origin, so the path lands at the bitmap's top-left corner.
        Bitmap image = this.CreateBitmap((int) Math.Ceiling((double) bounds.Width), (int) Math.Ceiling((double) bounds.Height), PixelFormat.Format32bppArgb);
        using (Graphics bitmapGraphics = Graphics.FromImage(image))
        {
            bitmapGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            bitmapGraphics.TranslateTransform(-bounds.X, -bounds.Y);
            if (brush == null)
            {
                brush = new SolidBrush(Color.White);
            }
            bitmapGraphics.FillPath(brush, path);
        }
        // The bitmap goes back at the bounds origin rounded away from zero, drawn pixel for pixel
        // with the color matrix applied.
        target.DrawImage(image, new System.Drawing.Rectangle((int) Math.Round((double) bounds.X, MidpointRounding.AwayFromZero), (int) Math.Round((double) bounds.Y, MidpointRounding.AwayFromZero), image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);
        image.Dispose();
    }

    /// <summary>
    /// Returns the camera's cached image if it has one; otherwise renders the referenced range of a
    /// Spread worksheet to a bitmap, stores it on the camera as a PNG ImageBrush and returns it. An
    /// empty reference, a worksheet that is not a SpreadWorksheetAdapter or an invalid range caches
    /// and returns the offline image; if rendering yields no bitmap, null is returned and nothing
    /// is cached.
    /// </summary>
    public ImageBrush DrawCamera(ICamera camera, int width = 0, int height = 0)
    {
        Camera source = (Camera) camera;
        ImageBrush image = source.Image;
        if (image != null)
        {
            return image;
        }
        WorksheetReference reference = source.Reference;
        if (!reference.IsEmpty)
        {
            SpreadWorksheetAdapter adapter = reference.Worksheet as SpreadWorksheetAdapter;
            if (adapter != null)
            {
                Reference range = reference.Range;
                // The range is narrowed in place to the part the adapter can access before it is
                // validated.
                adapter.RefineAccessibleRangeReference(ref range);
                if (adapter.IsValid(range))
                {
                    Bitmap bitmap = FarPoint.Win.Spread.SpreadView.RenderToBitmap(adapter.View, range.Row, range.Column, range.Row2, range.Column2, width, height, false, WorksheetSubType.Sheet, true);
                    if (bitmap != null)
                    {
                        // The bitmap is encoded to PNG and disposed, and the stream is handed to
                        // the new ImageBrush.
                        MemoryStream stream = ToPngStream(bitmap);
                        bitmap.Dispose();
                        image = new ImageBrush(stream, "image/png");
                        source.Image = image;
                    }
                    return image;
                }
            }
        }
        return source.Image = source.OfflineImage;
    }

    /// <summary>
    /// Paints a cell's sparkline on the shared graphics, in the rectangle at (0,0) with the given
    /// width and height, through a Spread Sparkline object built for the source row and column.
    /// </summary>
    public void DrawSparkline(ISparkline sparkline, int x, int y, int width, int height)
    {
        GrapeCity.Spreadsheet.Sparkline source = (GrapeCity.Spreadsheet.Sparkline) sparkline;
        FarPoint.Win.Spread.Sparkline sparkLine = new FarPoint.Win.Spread.Sparkline(source.Worksheet.Sparklines, source.Row, source.Column);
        FarPoint.Win.Spread.ISparklineRenderer renderer = sparkLine.Renderer;
        if (renderer != null)
        {
            bool previousGrayscale = false;
            // When colour is off, grayscale is switched on for the renderer; the value the call
            // returns is kept and passed back afterwards to restore the renderer's earlier
            // setting.
            bool grayscale = !this.ShowColor;
            if (grayscale)
            {
                previousGrayscale = FarPoint.Win.Spread.SpreadView.GetSparklineGrayscale(renderer, true);
            }
            Graphics target = this.graphics;
            FarPoint.Win.Spread.ExcelBaseSparkLineRenderer excelRenderer = renderer as FarPoint.Win.Spread.ExcelBaseSparkLineRenderer;
            // Renderers that support a date axis need a CellPaintingContext from the sheet view,
            // whose zoom-DPI flag follows the view's scale mode.
            if (excelRenderer != null && excelRenderer.SupportsDateAxis)
            {
                FarPoint.Win.Spread.SheetView sheetview = ((SpreadWorksheetAdapter) source.Worksheet).View;
                CellPaintingContext context = new CellPaintingContext(null, target, sheetview, sheetview.RalraNo.SpreadScaleMode == FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport, null, false);
                excelRenderer.PaintSparklineValues(context, target, new System.Drawing.Rectangle(0, 0, width, height), sparkLine);
            }
            else
            {
                renderer.PaintSparkline(target, new System.Drawing.Rectangle(0, 0, width, height), sparkLine);
            }
            if (grayscale)
            {
                FarPoint.Win.Spread.SpreadView.GetSparklineGrayscale(renderer, previousGrayscale);
            }
        }
    }

    /// <summary>
    /// Saves the image as PNG into a new stream and rewinds it so readers start at the first byte;
    /// the caller owns and disposes the stream.
    /// </summary>
    internal static MemoryStream ToPngStream(Image image)
    {
        MemoryStream stream = new MemoryStream();
        image.Save(stream, ImageFormat.Png);
        stream.Seek(0L, SeekOrigin.Begin);
        return stream;
    }

    public void DrawFocusRectangle(Rectangle bounds)
    {
        // Bounds are truncated to whole pixels before the two-line focus rectangle is drawn on the
        // shared graphics.
        DrawDoubleFocusRect(this.graphics, new System.Drawing.Rectangle((int) bounds.X, (int) bounds.Y, (int) bounds.Width, (int) bounds.Height));
    }

    /// <summary>
    /// Draws two nested focus rectangles, the second inset one pixel on every side: 10,10,20,20 is
    /// followed by 11,11,18,18. bounds is a value copy, so the caller's rectangle is unchanged.
    /// </summary>
    internal static void DrawDoubleFocusRect(Graphics target, System.Drawing.Rectangle bounds)
    {
        for (int i = 0; i < 2; i++)
        {
            System.Windows.Forms.ControlPaint.DrawFocusRectangle(target, bounds);
            bounds.Inflate(-1, -1);
        }
    }

    public void DrawOptionButton(
        Rectangle bounds,
        GrapeCity.Spreadsheet.FormControls.ControlState state,
        bool isChecked)
    {
        // Rounding first and then truncating to int keeps the radio button on whole pixels.
        bounds.Round();
        int x = (int) bounds.Left;
        int y = (int) bounds.Top;
        int width = (int) bounds.Width;
        int height = (int) bounds.Height;
        ButtonState normal = ButtonState.Normal;
        if (isChecked)
        {
            normal |= ButtonState.Checked;
        }
        ControlPaint.DrawRadioButton(this.graphics, x, y, width, height, normal);
    }

    /// <summary>
    /// Maps control states to button states: Disabled becomes Inactive, Pressed becomes Pushed and
    /// anything else Normal; a Checked state adds the checked flag, and drawing goes to
    /// DrawingSurface.
    /// </summary>
    public void DrawCheckBox(Rectangle bounds, GrapeCity.Spreadsheet.FormControls.ControlState state, GrapeCity.Spreadsheet.FormControls.CheckState checkState)
    {
        ButtonState normal;
        switch (state)
        {
            case GrapeCity.Spreadsheet.FormControls.ControlState.Disabled:
                normal = ButtonState.Inactive;
                break;

            case GrapeCity.Spreadsheet.FormControls.ControlState.Pressed:
                normal = ButtonState.Pushed;
                break;

            default:
                normal = ButtonState.Normal;
                break;
        }
        if (checkState == GrapeCity.Spreadsheet.FormControls.CheckState.Checked)
        {
            normal |= ButtonState.Checked;
        }
        bounds.Round();
        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle((int) bounds.X, (int) bounds.Y, (int) bounds.Width, (int) bounds.Height);
        ControlPaint.DrawCheckBox(this.DrawingSurface, rectangle, normal);
        // The indeterminate state is shown as a checkerboard hatch in the inner box. At zoom 1 a
        // 13x13 box gives lineWidth 1 and halfLine 0, so the inner box is 10x10 at x+1, y+1, then
        // inset by 2 on each side to 6x6 at x+3, y+3; zoom above 2 switches to the large
        // checkerboard.
        if (checkState == GrapeCity.Spreadsheet.FormControls.CheckState.Indeterminate)
        {
            double zoom = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
            float lineWidth = (float) (1.0 * zoom);
            int halfLine = (int) (lineWidth / 2f);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(rectangle.X + 1 + halfLine, rectangle.Y + 1 + halfLine, (rectangle.Width - 2) - ((int) lineWidth), (rectangle.Height - 2) - ((int) lineWidth));
            Brush brush = new HatchBrush((zoom <= 2.0) ? HatchStyle.SmallCheckerBoard : HatchStyle.LargeCheckerBoard, Color.Black, Color.White);
            int inset = (int) ((2.0 * zoom));
            rect.Inflate(-inset, -inset);
            this.DrawingSurface.FillRectangle(brush, rect);
        }
    }

    /// <summary>
    /// Measures a text document in its text format, body insets included. The font comes from the
    /// format, with theme fonts resolved through the workbook theme, and the body properties set
    /// wrapping, overflow and text rotation before MeasureRichText is called with indentation
    /// ignored.
    /// </summary>
    public Size MeasureText(TextDocument document, TextFormat format, Size constraint, bool fit = true)
    {
        FontProvider fontProvider = new FontProvider();
        fontProvider.owner = this;
        fontProvider.font = format.ToFont(this.workbook);
        if (fontProvider.font.ThemeFont != ThemeFont.None)
        {
            this.workbook.Theme.GetRenderFont(this.workbook, ref fontProvider.font);
        }
        double insetWidth;
        double insetHeight;
        if (document == null || string.IsNullOrEmpty(document.Text))
        {
            // Empty or missing text is measured as a single space so a line height remains, but
            // its width is forced to 0.
            Size emptySize = this.MeasureText(" ", fontProvider.font, constraint, DrawingTextFormat.Default, 0.0);
            emptySize.Width = 0.0;
            return emptySize;
        }
        RichText richText = document.ToRichText(this.workbook);
        bool hasBodyProperties = false;
        TextBodyProperties bodyProperties = document.BodyProperties;
        if (bodyProperties != null)
        {
            // Overflowing dimensions are passed down as negative constraint values, so a 200 by 50
            // constraint with horizontal overflow and no wrap becomes -200 by 50; both overflow
            // and wrapped text switch word wrapping on for MeasureRichText.
            bool overflowHorizontally = !bodyProperties.WrapText && (bodyProperties.HorizontalOverflow == TextOverflowType.Overflow);
            bool overflowVertically = bodyProperties.VerticalOverflow == TextOverflowType.Overflow;
            if (overflowHorizontally || overflowVertically)
            {
                if (overflowHorizontally && (constraint.Width > 0.0))
                {
                    constraint.Width = -constraint.Width;
                }
                if (overflowVertically && (constraint.Height > 0.0))
                {
                    constraint.Height = -constraint.Height;
                }
                hasBodyProperties = true;
            }
            else if ((bodyProperties != null) && (!overflowHorizontally && bodyProperties.WrapText))
            {
                hasBodyProperties = true;
            }
            // Insets are added and rounded up, e.g. 3.6 + 3.6 gives 8; they are taken off the
            // constraint here and added back to the measured size at the end.
            insetWidth = Math.Ceiling((double) (bodyProperties.InsetLeft + bodyProperties.InsetRight));
            insetHeight = Math.Ceiling((double) (bodyProperties.InsetTop + bodyProperties.InsetBottom));
            constraint.Width -= insetWidth;
            constraint.Height -= insetHeight;
            // Both vertical orientations are marked by a render mode of 255; any other orientation
            // carries the body rotation in degrees.
            switch (bodyProperties.VerticalText)
            {
                case GrapeCity.Spreadsheet.Drawing.TextOrientation.VerticalFarEast:
                case GrapeCity.Spreadsheet.Drawing.TextOrientation.Vertical:
                    fontProvider.renderMode = 255.0;
                    break;

                default:
                    fontProvider.renderMode = bodyProperties.Rotation;
                    break;
            }
        }
        else
        {
            fontProvider.renderMode = 0.0;
            insetWidth = insetHeight = 0.0;
        }
        // For a rotation other than 0 or the vertical marker, ToGdiFont runs with the provider's
        // CreateFontHandle callback and the mode is reset to 0, so MeasureRichText measures with
        // no rotation.
        if ((fontProvider.renderMode != 0.0) && (fontProvider.renderMode != 255.0))
        {
            fontProvider.font.ToGdiFont(this.workbook, new Func<Font, Workbook, float, IDisposable, IDisposable>(fontProvider.CreateFontHandle), 1f);
            fontProvider.renderMode = 0.0;
        }
        Size measured = this.MeasureRichText(richText, fontProvider.font, constraint, hasBodyProperties, fontProvider.renderMode, true, fit);
        return new Size(measured.Width + insetWidth, measured.Height + insetHeight);
    }

    /// <summary>
    /// Measures rich runs without insets or rotation; fit is passed on as the word-wrap flag and
    /// indentation is kept.
    /// </summary>
    public Size MeasureText(RichText runs, Font defaultFont, Size constraint, bool fit)
    {
        return this.MeasureRichText(runs, defaultFont, constraint, fit, 0.0, false, true);
    }

    /// <summary>
    /// Chooses between a single-font measurement through MeasureTextSize and a full rich-text
    /// measurement through windowsGraphics; it returns Size.Empty once the native graphics has been
    /// released.
    /// </summary>
    private Size MeasureRichText(RichText runs, Font defaultFont, Size constraint, bool wordWrap, double rotation, bool ignoreIndent, bool fit = true)
    {
        if (this.windowsGraphics == null)
        {
            return Size.Empty;
        }
        if (runs != null)
        {
            int runCount = runs.RunCount;
            Font font = defaultFont;
            bool singleFont = false;
            int startIndex;
            int length;
            // Text counts as single-font when there are no runs, when the only run (merged with
            // the default font) covers the whole text, or, with ignoreIndent, when each following
            // run starts right after the previous one with an equal font: runs (0,5,A) and (5,3,A)
            // qualify, (0,5,A) and (6,2,A) do not.
            switch (runs.RunCount)
            {
                case 0:
                    singleFont = true;
                    break;

                case 1:
                    runs.GetRun(0, out startIndex, out length, out font);
                    font.Merge(defaultFont, true);
                    singleFont = (startIndex == 0) && (length == runs.Text.Length);
                    break;

                default:
                    if (ignoreIndent)
                    {
                        singleFont = true;
                        runs.GetRun(0, out startIndex, out length, out font);
                        for (int j = 1; j < runCount; j++)
                        {
                            int nextStart;
                            int nextLength;
                            Font nextFont;
                            runs.GetRun(j, out nextStart, out nextLength, out nextFont);
                            if (!((nextStart == (startIndex + length)) && nextFont.Equals(font)))
                            {
                                singleFont = false;
                                break;
                            }
                            length += nextLength;
                        }
                    }
                    break;
            }
            if (singleFont)
            {
                if (font.ThemeFont != ThemeFont.None)
                {
                    this.workbook.Theme.GetRenderFont(this.workbook, ref font);
                }
                DrawingTextFormat format = wordWrap ? DrawingTextFormat.WordBreak : DrawingTextFormat.Default;
                return this.MeasureTextSize(runs.Text, font, constraint, format, rotation, ignoreIndent, fit);
            }
        }
        // The rich-text path measures each run in its own font through the native graphics at the
        // current zoom.
        FormatResult formatResult = FormatResult.Create(runs);
        WindowsGraphics.TextPaintingData paintingData = WindowsGraphics.TextPaintingData.Empty;
        paintingData.Font = defaultFont;
        paintingData.ZoomFactor = this.ZoomScale;
        // The vertical marker 255 is passed unchanged, while other angles are negated, so 30
        // becomes -30.
        paintingData.TextRotation = (rotation == 255.0) ? ((int) rotation) : -((int) rotation);
        paintingData.IgnoreMultipleLinesIndent = ignoreIndent;
        TextFormatFlags flags = wordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
        // At plus or minus 90 degrees the layout box is turned: the width limit becomes the height
        // made negative, and with wrapping the height limit takes the width with its sign kept, so
        // a wrapped 100 by 40 constraint becomes -40 by 100.
        if ((rotation == 90.0) || (rotation == -90.0))
        {
            double width = constraint.Width;
            double height = constraint.Height;
            if (wordWrap)
            {
                constraint.Height = (width < 0.0) ? -Math.Abs(width) : Math.Abs(width);
            }
            constraint.Width = -Math.Abs(height);
        }
        SizeInt measured;
        // While printing, the native measurement is wrapped in StartGdiPrinting and
        // StopGdiPrinting; in both cases the constraint is truncated to whole units.
        if (this.IsPrinting)
        {
            this.windowsGraphics.StartGdiPrinting();
            measured = this.windowsGraphics.MeasureText(this.workbook, ref formatResult, new SizeInt((int) constraint.Width, (int) constraint.Height), ref paintingData, flags);
            this.windowsGraphics.StopGdiPrinting();
        }
        else
        {
            measured = this.windowsGraphics.MeasureText(this.workbook, ref formatResult, new SizeInt((int) constraint.Width, (int) constraint.Height), ref paintingData, flags);
        }
        return new Size((double) measured.Width, (double) measured.Height);
    }

    /// <summary>
    /// Measures a plain string with indentation kept and fitting on.
    /// </summary>
    public Size MeasureText(string text, Font font, Size constraint, DrawingTextFormat format = DrawingTextFormat.Default, double rotation = 0)
    {
        return this.MeasureTextSize(text, font, constraint, format, rotation, false, true);
    }
}
