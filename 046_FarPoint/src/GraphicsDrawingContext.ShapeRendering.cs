/*
 * Renders a shape visual into an off-screen GDI+ bitmap with its visual effects, then either draws
 * that bitmap onto this context's graphics or hands it back to the caller. RenderShape sorts the
 * shape's effects by kind and measures its outline with GetOutlineBounds. It renders the body and
 * any extra layers through helper renderers, then applies soft edge, glow, shadow and reflection
 * in a fixed order. MergeImages joins layers, and each layer's offset is tracked relative to the
 * shape's own origin. A bitmap is disposed as soon as a newer one replaces it, with reference
 * checks because helpers may return their input unchanged. The path helpers flip and rotate cloned
 * geometry paths, and ApplyInnerShadow builds an inner shadow from a colored, shifted copy of the
 * rendered bitmap.
 */
using System;
using System.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.UI;
using DrawingContext = GrapeCity.Drawing.IDrawingContext;
using DrawingPen = GrapeCity.Drawing.Pen;
using DrawingPoint = GrapeCity.Drawing.Point;
using DrawingRect = GrapeCity.Drawing.Rectangle;
using DrawingSize = GrapeCity.Drawing.Size;
using GdiColor = System.Drawing.Color;
using GdiPath = System.Drawing.Drawing2D.GraphicsPath;
using GdiPen = System.Drawing.Pen;
using IVisualShape = GrapeCity.Drawing.IVisualShape;
using RectAlignment = GrapeCity.Drawing.RectAlignment;

internal sealed partial class GraphicsDrawingContext : DrawingContext
{
    private Bitmap RenderShape(IVisualShape visual, System.Drawing.Brush brush, GdiPen pen, out DrawingPoint offset, bool excludeOuterEffects, bool drawImage, bool effectsOnly, double angle, DrawingPoint origin)
    {
        ShapeVisual shape;
        shape = (ShapeVisual)visual;
        Bitmap layer;
        Effect[] effects;
        // A ghosted shape gets an empty effect list, so the loop below runs zero times and the
        // shape renders plain.
        if (IsGhosted)
        {
            effects = GrapeCity.CalcEngine.EmptyArray<Effect>.Instance;
        }
        else
        {
            effects = visual.Effects;
        }

        bool hasEffects = false;
        FillOverlayEffect fillOverlay = null;
        InnerShadowEffect innerShadow = null;
        SoftEdgeEffect softEdge = null;
        BlurEffect blur = null;
        OuterShadowEffect outerShadow = null;
        ReflectionEffect reflection = null;
        GlowEffect glow = null;
        int count;
        // A null effect array counts as zero effects.
        count = effects == null ? 0 : effects.Length;
        // Each kind keeps the last matching effect, because later entries overwrite the variable.
        // Inner and outer shadows are taken only when Visible. Soft edge and glow are taken
        // whatever excludeOuterEffects says. Every accepted effect sets hasEffects.
        for (int index = 0; index < count; index++)
        {
            Effect effect = effects[index];
            if (!(effect is ReflectionEffect reflectionEffect))
            {
                if (effect is OuterShadowEffect outerShadowEffect)
                {
                    if (!excludeOuterEffects && outerShadowEffect.Visible)
                    {
                        if (outerShadowEffect is PresetShadowEffect presetShadow)
                        {
                            // The preset rewrites the shadow's own scaling, skew and alignment
                            // fields before the shadow is used later in this method.
                            ApplyPresetShadow(presetShadow);
                        }
                        outerShadow = outerShadowEffect;
                        hasEffects = true;
                    }
                }
                else if (effect is InnerShadowEffect innerShadowEffect)
                {
                    if (innerShadowEffect.Visible)
                    {
                        innerShadow = innerShadowEffect;
                        hasEffects = true;
                    }
                }
                else if (effect is FillOverlayEffect fillOverlayEffect)
                {
                    if (!excludeOuterEffects)
                    {
                        fillOverlay = fillOverlayEffect;
                        hasEffects = true;
                    }
                }
                else if (effect is SoftEdgeEffect softEdgeEffect)
                {
                    softEdge = softEdgeEffect;
                    hasEffects = true;
                }
                else if (effect is BlurEffect blurEffect)
                {
                    if (!excludeOuterEffects)
                    {
                        blur = blurEffect;
                        hasEffects = true;
                    }
                }
                else if (effect is GlowEffect glowEffect)
                {
                    glow = glowEffect;
                    hasEffects = true;
                }
            }
            else
            {
                if (excludeOuterEffects)
                {
                    continue;
                }
                reflection = reflectionEffect;
                hasEffects = true;
            }
        }

        RectangleF outline;
        // The outline is measured with flips applied and with the stroke widened by the passed
        // pen, so effect bitmaps cover the whole visible outline.
        outline = GetOutlineBounds(shape, false, angle, true, false, pen);
        if (shape.IsTextChild())
        {
            DrawingRect shapeBounds;
            shapeBounds = shape.Bounds;
            // Subtracting the shape's own position makes a text child's outline relative to the
            // shape rather than to its parent.
            outline.Offset(-(float)shapeBounds.X, -(float)shapeBounds.Y);
        }

        DrawingRect bounds;
        bounds = new DrawingRect(outline.Left, outline.Top, outline.Right, outline.Bottom);
        Bitmap image;
        DrawingPoint partOffset;
        if (effectsOnly)
        {
            if (hasEffects)
            {
                // The nested overload gets a null brush and may update bounds through ref, and
                // those bounds then feed the shadow and reflection calls.
                layer = RenderShape(shape, null, pen, ref bounds, out offset, true, false, origin);
                Bitmap glowImage;
                DrawingPoint glowOffset;
                glowImage = null;
                // Each effect gets its own copy of the current offset, because the helper moves it
                // by ref to say where its bitmap sits.
                glowOffset = offset;
                if (glow != null)
                {
                    glowImage = ApplyGlow(shape, this.workbook, layer, glow, ref glowOffset, true);
                }

                Bitmap combined;
                // Glow is drawn first and the layer second, so the layer lies on top. Without a
                // layer, the glow bitmap is used alone.
                combined = layer == null ? glowImage : MergeImages(glowImage, glowOffset, layer, offset, out offset);
                Bitmap shadowImage;
                DrawingPoint shadowOffset;
                shadowImage = null;
                shadowOffset = offset;
                if (outerShadow != null)
                {
                    // The shadow is computed from the merged layer-plus-glow bitmap, so it follows
                    // the glowing silhouette.
                    shadowImage = ApplyShadow(this.workbook, combined, outerShadow, bounds, ref shadowOffset, shape, true);
                }

                if (combined == null)
                {
                    combined = shadowImage;
                    offset = shadowOffset;
                }
                else
                {
                    combined = MergeImages(shadowImage, shadowOffset, combined, offset, out offset);
                }

                Bitmap reflectionImage;
                DrawingPoint reflectionOffset;
                reflectionImage = null;
                reflectionOffset = offset;
                if (reflection != null)
                {
                    reflectionImage = ApplyReflection(combined, reflection, bounds, ref reflectionOffset, true, shape);
                }

                // The result holds the reflection under the shadow, then the glow on top. The
                // rendered layer only feeds the shadow and reflection and is not merged into what
                // is returned.
                image = shadowImage == null ? reflectionImage : MergeImages(reflectionImage, reflectionOffset, shadowImage, shadowOffset, out offset);
                if (shadowImage == null)
                {
                    // With no shadow, the conditional above took reflectionImage without calling
                    // MergeImages, so the offset must come from reflectionOffset.
                    offset = reflectionOffset;
                }

                if (glowImage != null)
                {
                    image = MergeImages(image, offset, glowImage, glowOffset, out offset);
                }

                // Any intermediate that is not the returned bitmap is disposed. ReferenceEquals
                // matters because MergeImages returns one input unchanged when the other is null,
                // and disposing that input would destroy the result.
                if (!ReferenceEquals(combined, image) && combined != null)
                {
                    combined.Dispose();
                }

                if (!ReferenceEquals(layer, image) && layer != null)
                {
                    layer.Dispose();
                }

                if (!ReferenceEquals(glowImage, image) && glowImage != null)
                {
                    glowImage.Dispose();
                }

                if (!ReferenceEquals(shadowImage, image) && shadowImage != null)
                {
                    shadowImage.Dispose();
                }

                if (!ReferenceEquals(reflectionImage, image) && reflectionImage != null)
                {
                    reflectionImage.Dispose();
                }

                return image;
            }

            // With no active effects there is nothing to draw in effects-only mode, so null and a
            // default offset are returned.
            offset = default;
            return null;
        }

        if (fillOverlay != null || innerShadow != null)
        {
            // The first pass alone receives the inner shadow. The second pass, with the first two
            // flags swapped, is merged on top afterwards, so the inner shadow never covers it.
            image = RenderShapeToBitmap(true, shape.IsTextChild(), hasEffects, drawImage, shape, brush, pen, out offset, angle);
            if (innerShadow != null && image != null)
            {
                Bitmap shadowed = ApplyInnerShadow(this.workbook, shape, innerShadow, image, ref offset);
                // The helper may return a new bitmap. In that case the old one is disposed; if the
                // same bitmap comes back, it stays alive.
                if (!ReferenceEquals(shadowed, image))
                {
                    Bitmap previousImage = image;
                    image = shadowed;
                    previousImage.Dispose();
                }
            }

            // For text children the second pass is skipped, and the first pass already ran with
            // the text-child flag set.
            if (!shape.IsTextChild())
            {
                DrawingPoint textOffset;
                textOffset = default;
                Bitmap textImage = RenderShapeToBitmap(false, true, hasEffects, drawImage, shape, brush, pen, out textOffset, angle);
                Bitmap previousImage = image;
                if (textImage != null)
                {
                    // The second-pass bitmap is drawn over the first. Both inputs are disposed
                    // below unless MergeImages returned one of them as the result.
                    image = MergeImages(image, offset, textImage, textOffset, out offset);
                }

                if (!ReferenceEquals(previousImage, image) && previousImage != null)
                {
                    previousImage.Dispose();
                }

                if (!ReferenceEquals(textImage, image) && textImage != null)
                {
                    textImage.Dispose();
                }
            }
        }
        else
        {
            // Without fill overlay or inner shadow, a single pass with both flags true renders
            // everything.
            image = RenderShapeToBitmap(true, true, hasEffects, drawImage, shape, brush, pen, out offset, angle);
            if (shape.SourceShape is GroupShape group)
            {
                DrawingRect groupBounds = bounds;
                // Group shapes get one more layer, painted with a brush built for the group at
                // origin and merged on top of the first pass.
                System.Drawing.Brush groupBrush = CreateGroupBrush(group, origin);
                // The flag passed down is false whenever effects exist. That way the layer comes
                // back as a bitmap that glow, shadow and reflection can still process, instead of
                // being drawn straight away.
                layer = RenderShape(shape, groupBrush, pen, ref groupBounds, out partOffset, excludeOuterEffects, drawImage && !hasEffects, origin);
                if (layer != null)
                {
                    Bitmap previousImage = image;
                    image = MergeImages(image, offset, layer, partOffset, out offset);
                    // The first pass may have produced no bitmap, hence the null-conditional
                    // dispose.
                    previousImage?.Dispose();
                    if (!ReferenceEquals(layer, image))
                    {
                        layer.Dispose();
                    }
                }
            }
        }

        // Radii under 0.5 are skipped because they would round to 0. Math.Round uses banker's
        // rounding, so 2.5 becomes 2 pixels and 3.5 becomes 4. The softening works on image in
        // place.
        if (softEdge != null && softEdge.Radius >= 0.5)
        {
            ApplyEdgeSoftening(image, (int)Math.Round(softEdge.Radius));
        }

        if (glow != null)
        {
            Bitmap glowed;
            // Glow is applied after soft edge, so it surrounds the softened edge. It may move
            // offset to cover the grown bitmap.
            glowed = ApplyGlow(shape, this.workbook, image, glow, ref offset, false);
            if (!ReferenceEquals(glowed, image))
            {
                Bitmap previousImage = image;
                image = glowed;
                previousImage.Dispose();
            }
        }

        // An outline that measured empty on both sides falls back to the shape's full bounds, so
        // shadow and reflection still have an area to work with.
        if (bounds.Width == 0 && bounds.Height == 0)
        {
            bounds = shape.Bounds;
        }

        // The text render below may adjust these bounds through ref, and the adjusted bounds then
        // size the shadow.
        DrawingRect textBounds = bounds;
        if (shape.TextVisualElement != null)
        {
            // The text layer is merged after the glow but before the shadow and reflection, so
            // those two effects include the text while the glow does not.
            layer = RenderShape(shape, brush, pen, ref textBounds, out partOffset, excludeOuterEffects, drawImage && !hasEffects, origin);
            if (layer != null)
            {
                Bitmap previousImage = image;
                image = MergeImages(image, offset, layer, partOffset, out offset);
                previousImage?.Dispose();
                if (!ReferenceEquals(layer, image))
                {
                    layer.Dispose();
                }
            }
        }

        if (outerShadow != null)
        {
            Bitmap shadowed;
            // The shadow comes after glow and text, so it is cast by the finished image.
            shadowed = ApplyShadow(this.workbook, image, outerShadow, textBounds, ref offset, shape, false);
            if (!ReferenceEquals(shadowed, image))
            {
                Bitmap previousImage = image;
                image = shadowed;
                previousImage.Dispose();
            }
        }

        if (reflection != null)
        {
            // Shapes with children reflect within the bounds returned by the text render; other
            // shapes use the outline bounds.
            DrawingRect reflectionBounds = shape.ChildCount > 0 ? textBounds : bounds;
            // The reflection comes last so that it mirrors the shadow as well.
            Bitmap reflected = ApplyReflection(image, reflection, reflectionBounds, ref offset, false, shape);
            if (!ReferenceEquals(reflected, image))
            {
                Bitmap previousImage = image;
                image = reflected;
                previousImage.Dispose();
            }
        }

        if (drawImage && image != null)
        {
            // offset is relative to shape.Bounds, so the translation is the shape's position plus
            // the effect offset, and the bitmap is then drawn at 0,0 at its own size.
            this.graphics.TranslateTransform((float)(shape.Bounds.X + offset.X), (float)(shape.Bounds.Y + offset.Y));
            this.graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            this.graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            this.graphics.DrawImage(image, 0, 0, image.Width, image.Height);
            // Once drawn, the bitmap is no longer needed, so it is disposed and null is returned
            // to show nothing is left for the caller.
            image.Dispose();
            image = null;
        }

        return image;
    }

    /// <summary>
    /// Edits the effect object in place, and the changes stay on the shape's effect. Shadow20 is
    /// left exactly as it is. Every other preset is first reset to neutral values, so calling this
    /// again gives the same result. The switch then overrides single fields, and presets absent
    /// from the switch keep the neutral values.
    /// </summary>
    private void ApplyPresetShadow(PresetShadowEffect effect)
    {
        if (effect.PresetShadow == PresetShadow.Shadow20)
        {
            return;
        }

        effect.Radius = 0;
        effect.RotateWithShape = false;
        effect.Alignment = RectAlignment.None;
        effect.HorizontalScalingFactor = 1;
        effect.VerticalScalingFactor = 1;
        effect.HorizontalSkew = 0;
        effect.VerticalSkew = 0;
        switch (effect.PresetShadow)
        {
            case PresetShadow.Shadow1:
                {
                    // The shadow is scaled to 125% and anchored at the top-left corner of the
                    // shape.
                    effect.HorizontalScalingFactor = 1.25;
                    effect.VerticalScalingFactor = 1.25;
                    effect.Alignment = RectAlignment.TopLeft;
                    break;
                }

            case PresetShadow.Shadow2:
                {
                    effect.VerticalScalingFactor = 0.5;
                    effect.HorizontalSkew = 41;
                    break;
                }

            case PresetShadow.Shadow3:
                {
                    effect.VerticalScalingFactor = 0.5;
                    effect.HorizontalSkew = 319;
                    break;
                }

            case PresetShadow.Shadow6:
                {
                    effect.VerticalScalingFactor = -0.5;
                    effect.HorizontalSkew = 41;
                    break;
                }

            case PresetShadow.Shadow7:
                {
                    effect.VerticalScalingFactor = -0.5;
                    effect.HorizontalSkew = 319;
                    break;
                }

            case PresetShadow.Shadow10:
                {
                    effect.VerticalScalingFactor = 0.5;
                    break;
                }

            case PresetShadow.Shadow12:
                {
                    effect.VerticalScalingFactor = -1;
                    break;
                }

            case PresetShadow.Shadow13:
                {
                    effect.VerticalScalingFactor = 0.5;
                    effect.HorizontalSkew = 41;
                    break;
                }

            case PresetShadow.Shadow14:
                {
                    effect.VerticalScalingFactor = 0.5;
                    effect.HorizontalSkew = 319;
                    break;
                }

            case PresetShadow.Shadow17:
                {
                    effect.VerticalScalingFactor = -0.5;
                    effect.HorizontalSkew = 41;
                    break;
                }

            case PresetShadow.Shadow18:
                {
                    effect.VerticalScalingFactor = -0.5;
                    effect.HorizontalSkew = 319;
                    break;
                }

            case PresetShadow.Shadow19:
                {
                    // The shadow is scaled to 75% and anchored at the bottom-right corner.
                    effect.HorizontalScalingFactor = 0.75;
                    effect.VerticalScalingFactor = 0.75;
                    effect.Alignment = RectAlignment.BottomRight;
                    break;
                }
        }
    }

    /// <summary>
    /// Draws second over first on a canvas covering both, and returns that canvas with its offset.
    /// Offsets are first rounded away from zero, so 2.5 becomes 3 and -2.5 becomes -3. If either
    /// bitmap is null, the other is returned as is, with its rounded offset. The inputs are never
    /// disposed here, so the caller must check references before disposing them.
    /// </summary>
    private Bitmap MergeImages(Bitmap first, DrawingPoint firstOffset, Bitmap second, DrawingPoint secondOffset, out DrawingPoint offset)
    {
        firstOffset = new DrawingPoint(Math.Round(firstOffset.X, MidpointRounding.AwayFromZero), Math.Round(firstOffset.Y, MidpointRounding.AwayFromZero));
        secondOffset = new DrawingPoint(Math.Round(secondOffset.X, MidpointRounding.AwayFromZero), Math.Round(secondOffset.Y, MidpointRounding.AwayFromZero));
        // Worked example: a 10x10 first bitmap at (0,0) and a 4x4 second at (-2,8) give offset
        // (-2,0). The union is 12x12; the first bitmap is drawn at (2,0) and the second at (0,8).
        offset = new DrawingPoint(Math.Min(firstOffset.X, secondOffset.X), Math.Min(firstOffset.Y, secondOffset.Y));
        if (first == null)
        {
            offset = secondOffset;
            return second;
        }

        if (second == null)
        {
            offset = firstOffset;
            return first;
        }

        int firstWidth;
        firstWidth = first.Width;
        int firstHeight;
        firstHeight = first.Height;
        int secondWidth;
        secondWidth = second.Width;
        int secondHeight;
        secondHeight = second.Height;
        var firstRect = new DrawingRect(firstOffset, new DrawingSize(firstWidth, firstHeight));
        var secondRect = new DrawingRect(secondOffset, new DrawingSize(secondWidth, secondHeight));
        DrawingRect union;
        union = DrawingRect.Union(firstRect, secondRect);
        Bitmap merged;
        // Offsets were rounded above, so the union edges are whole numbers and the int cast of its
        // size loses nothing.
        merged = CreateBitmap((int)union.Width, (int)union.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        using (var canvas = Graphics.FromImage(merged))
        {
            canvas.DrawImageUnscaled(first, (int)Math.Round(firstOffset.X - offset.X, MidpointRounding.AwayFromZero), (int)Math.Round(firstOffset.Y - offset.Y, MidpointRounding.AwayFromZero));
            canvas.DrawImageUnscaled(second, (int)Math.Round(secondOffset.X - offset.X, MidpointRounding.AwayFromZero), (int)Math.Round(secondOffset.Y - offset.Y, MidpointRounding.AwayFromZero));
        }

        return merged;
    }

    #region private method

    /// <summary>
    /// Unions the flattened bounds of every geometry after flips and rotations, widening each
    /// stroked geometry by the outline pen. The stroke is ignored when it is null, invisible, or
    /// the shared group pen with no groupPen given. When the stroke is ignored, geometries with no
    /// fill are skipped as well. If nothing contributes, the result is an empty rectangle. A shape
    /// without geometries yields its size at the origin.
    /// </summary>
    private RectangleF GetOutlineBounds(ShapeVisual shape, bool ignoreStroke = false, double angle = 0, bool applyFlip = true, bool keepTextRotation = false, GdiPen groupPen = null)
    {
        if (shape.Geometries != null)
        {
            DrawingPen stroke = shape.Stroke;
            bool isGroupPen;
            isGroupPen = ReferenceEquals(stroke, DrawingPen.GroupPen);
            if (stroke == null || !stroke.Visible || isGroupPen && groupPen == null)
            {
                ignoreStroke = true;
            }

            DrawingRect referenceBounds;
            if (shape.IsTextChild())
            {
                referenceBounds = shape.Parent.Bounds;
            }
            else
            {
                referenceBounds = shape.Bounds;
            }

            double zoom;
            zoom = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
            bool flipHorizontal;
            flipHorizontal = shape.FlipHorizontal && applyFlip;
            bool flipVertical;
            flipVertical = shape.FlipVertical && applyFlip;
            // The caller's angle is added to the shape's own rotation, not used in its place.
            angle = shape.RotationAngle + angle;
            GdiPen outlinePen;
            if (ignoreStroke)
            {
                outlinePen = null;
            }
            else if (isGroupPen)
            {
                outlinePen = groupPen;
            }
            else
            {
                // A fresh pen is built from the stroke at the current zoom, including DPI, so
                // widths match the rendered size.
                outlinePen = CreatePen(this.workbook, stroke, default(RectangleF), shape, zoom, ShowColor, GdiColor.Black, null, true);
            }

            GrapeCity.Spreadsheet.Drawing.Rotation rotation;
            rotation = shape.ThreeDRotation;
            var result = RectangleF.Empty;
            for (int index = 0, count = shape.Geometries.Count; index < count; index++)
            {
                var geometry = shape.Geometries[index];
                if (!ignoreStroke || geometry.FillMode != GrapeCity.Spreadsheet.Drawing.GeometryFillMode.NoFill)
                {
                    bool transformed;
                    GdiPath path;
                    transformed = GetItemPath(geometry, flipVertical, flipHorizontal, angle, rotation, shape.Bounds, referenceBounds, keepTextRotation, out path);
                    if (!transformed)
                    {
                        // An untransformed path is still the geometry's own path, so it is cloned
                        // before Flatten and Widen change it.
                        path = (GdiPath)path.Clone();
                    }

                    path.Flatten();
                    var pathBounds = path.GetBounds();
                    if (pathBounds.Width != 0 || pathBounds.Height != 0)
                    {
                        if (!ignoreStroke && geometry.Stroke && outlinePen != null)
                        {
                            if (outlinePen.Alignment == global::System.Drawing.Drawing2D.PenAlignment.Outset)
                            {
                                // Widening uses a centered pen of twice the width, which reaches
                                // as far outside the path as the outset pen: a 3-wide outset pen
                                // becomes 6 wide, reaching 3 outward. The pen itself is changed. A
                                // caller-supplied groupPen therefore stays altered, and later
                                // geometries do not double it again because it is now centered.
                                outlinePen.Width *= 2;
                                outlinePen.Alignment = global::System.Drawing.Drawing2D.PenAlignment.Center;
                            }

                            double penWidth;
                            penWidth = Math.Max(1, Math.Ceiling(outlinePen.Width));
                            path.Widen(outlinePen);
                            var widenedBounds = path.GetBounds();
                            // If widening produced no area, the bounds grow by the pen width,
                            // taken as at least 1, times the zoom. For example, width 0.3 at zoom
                            // 1.5 grows each side by 1.5.
                            if (widenedBounds.Width == 0 && widenedBounds.Height == 0)
                            {
                                float inflate;
                                inflate = (float)(penWidth * zoom);
                                widenedBounds.Inflate(inflate, inflate);
                            }

                            if (pathBounds.IsEmpty)
                            {
                                pathBounds = widenedBounds;
                            }
                            else
                            {
                                pathBounds = RectangleF.Union(pathBounds, widenedBounds);
                            }
                        }

                        if (result.IsEmpty)
                        {
                            result = pathBounds;
                        }
                        else
                        {
                            result = RectangleF.Union(result, pathBounds);
                        }

                        path.Dispose();
                    }
                }
            }

            return result;
        }

        // Without geometries, the shape's box at the origin is used, with no stroke or rotation
        // applied.
        return ToRectangleF(new DrawingRect(default(DrawingPoint), shape.Bounds.Size));
    }

    internal static RectangleF ToRectangleF(DrawingRect rect)
    {
        return new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
    }

    /// <summary>
    /// Returns false and the first geometry's own path when no flip or rotation applies. That path
    /// belongs to the geometry and must not be changed or disposed, and the other geometries are
    /// then not included. When a transform applies, it returns true with a new path the caller
    /// owns. A text child takes its parent's bounds and 3D rotation, and drops the angle unless
    /// keepTextRotation is set.
    /// </summary>
    internal static bool GetShapePath(ShapeVisual shape, bool flipVertical, bool flipHorizontal, double angle, GrapeCity.Spreadsheet.Drawing.Rotation rotation, DrawingRect bounds, DrawingRect referenceBounds, bool keepTextRotation, out GdiPath path, bool includeAll = true)
    {
        if (shape.IsTextChild())
        {
            referenceBounds = shape.Parent.Bounds;
            rotation = ((ShapeVisual)shape.Parent).ThreeDRotation;
            if (!keepTextRotation)
            {
                angle = 0;
            }
        }

        path = shape.Geometries[0].Path;
        if (flipVertical | flipHorizontal || angle != 0 || !rotation.IsEmpty())
        {
            path = (GdiPath)path.Clone();
            if (includeAll)
            {
                for (int index = 1, count = shape.Geometries.Count; index < count; index++)
                {
                    path.AddPath(shape.Geometries[index].Path, false);
                }
            }

            ApplyPathTransform(ref path, flipVertical, flipHorizontal, angle, rotation, bounds, referenceBounds, keepTextRotation);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same contract as GetShapePath, for one geometry: false means the shared path was returned,
    /// true means a transformed clone the caller owns.
    /// </summary>
    private static bool GetItemPath(PathGeometry geometry, bool flipVertical, bool flipHorizontal, double angle, GrapeCity.Spreadsheet.Drawing.Rotation rotation, DrawingRect bounds, DrawingRect referenceBounds, bool keepTextRotation, out GdiPath path)
    {
        path = geometry.Path;
        if (flipVertical | flipHorizontal || angle != 0 || !rotation.IsEmpty())
        {
            path = (GdiPath)path.Clone();
            ApplyPathTransform(ref path, flipVertical, flipHorizontal, angle, rotation, bounds, referenceBounds, keepTextRotation);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Flips about the center of referenceBounds, then applies the 3D rotation about the center of
    /// bounds, then rotates by angle about the reference center. path is passed by ref because
    /// RotatePath may hand back a different path.
    /// </summary>
    internal static void ApplyPathTransform(ref GdiPath path, bool flipVertical, bool flipHorizontal, double angle, GrapeCity.Spreadsheet.Drawing.Rotation rotation, DrawingRect bounds, DrawingRect referenceBounds, bool keepTextRotation)
    {
        var center = new DrawingPoint((double)referenceBounds.Width / 2, (double)referenceBounds.Height / 2);
        global::System.Drawing.Drawing2D.Matrix matrix = null;
        if (flipHorizontal | flipVertical)
        {
            // The path is moved so the center is at the origin, scaled, then moved back. With a
            // 100x50 reference box and a horizontal flip, point (0,0) goes to (-50,-25), then
            // (50,-25), then (100,0).
            matrix = new global::System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1, -(float)center.X, -(float)center.Y);
            if (flipHorizontal | flipVertical)
            {
                matrix.Scale(flipHorizontal ? -1 : 1, (flipVertical ? -1 : 1), global::System.Drawing.Drawing2D.MatrixOrder.Append);
            }

            matrix.Translate((float)center.X, (float)center.Y, global::System.Drawing.Drawing2D.MatrixOrder.Append);
            path.Transform(matrix);
        }

        if (!rotation.IsEmpty())
        {
            path = RotatePath(path, rotation, (float)(bounds.Width / 2), (float)(bounds.Height / 2));
        }

        // Whole turns are skipped: 720 % 360 is 0. A negative angle such as -90 leaves remainder
        // -90 and is still applied.
        if ((angle % 360) != 0)
        {
            if (matrix != null)
            {
                matrix.Dispose();
            }

            matrix = new global::System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, -(float)center.X, -(float)center.Y);
            matrix.Rotate((float)angle, global::System.Drawing.Drawing2D.MatrixOrder.Append);
            matrix.Translate((float)center.X, (float)center.Y, global::System.Drawing.Drawing2D.MatrixOrder.Append);
            path.Transform(matrix);
        }

        if (matrix != null)
        {
            matrix.Dispose();
        }
    }

    /// <summary>
    /// Unions the flattened bounds of the untransformed geometry paths, using copies so the
    /// originals stay intact. Geometries with no fill count only when includeStroke is set. With a
    /// stroke, the bounds grow on each side by the ceiling of the widest pen width plus 1, so a
    /// width of 2.2 adds 4.
    /// </summary>
    private static RectangleF GetShapeBounds(ShapeVisual shape, bool includeStroke)
    {
        double penWidth;
        penWidth = 0;
        RectangleF bounds;
        if (shape.Geometries != null)
        {
            bounds = RectangleF.Empty;
            for (int index = 0, count = shape.Geometries.Count; index < count; index++)
            {
                var geometry = shape.Geometries[index];
                if (geometry.FillMode != GrapeCity.Spreadsheet.Drawing.GeometryFillMode.NoFill || includeStroke)
                {
                    var path = geometry.Path;
                    path = (GdiPath)path.Clone();
                    path.Flatten();
                    if (bounds.IsEmpty)
                    {
                        bounds = path.GetBounds();
                    }
                    else
                    {
                        bounds = RectangleF.Union(bounds, path.GetBounds());
                    }

                    path.Dispose();
                }
            }

            if (includeStroke)
            {
                var stroke = shape.Stroke;
                UIHelper.GetMaxPenWidth(stroke, ref penWidth);
                if (penWidth != 0)
                {
                    float inflate;
                    inflate = (float)Math.Ceiling(penWidth) + 1;
                    bounds.Inflate(inflate, inflate);
                }
            }
        }
        else
        {
            bounds = ToRectangleF(new DrawingRect(default(DrawingPoint), shape.Bounds.Size));
        }

        return bounds;
    }

    /// <summary>
    /// Returns null for a null source, otherwise a new bitmap; the caller disposes the source when
    /// the result differs. offset is taken by ref but left unchanged, so the result is laid out
    /// against the source's own origin.
    /// </summary>
    private Bitmap ApplyInnerShadow(GrapeCity.Spreadsheet.Workbook book, ShapeVisual shape, InnerShadowEffect effect, Bitmap source, ref DrawingPoint offset)
    {
        int radius;
        if (source == null)
        {
            return null;
        }

        // The blur radius is half the effect radius, rounded away from zero, so a radius of 5
        // gives 3.
        radius = (int)Math.Round(effect.Radius / 2, MidpointRounding.AwayFromZero);
        int width;
        width = source.Width;
        int height;
        height = source.Height;
        double distance = effect.Distance * GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
        double direction;
        direction = (effect.Direction + shape.RotationAngle) * Math.PI / 180;
        // The shift points opposite the shadow direction, which is given in degrees and includes
        // the shape's rotation. Direction 0 with distance 4 at zoom 1 gives offsetX -4 and offsetY
        // 0.
        double offsetX = -distance * Math.Cos(direction);
        double offsetY = -distance * Math.Sin(direction);
        if (shape.IsTextChild())
        {
            // For text children the shift is scaled by font size relative to BaseScale.
            offsetX *= shape.FontSizeValue / BaseScale;
            offsetY *= shape.FontSizeValue / BaseScale;
        }

        var color = effect.Color.ToGdiColor(book);
        if (!ShowColor)
        {
            // In no-color mode, the shadow color is turned to gray like other colors drawn by this
            // context.
            color = ToGrayscaleColor(color);
        }

        width += 2 * radius;
        height += 2 * radius;
        Bitmap canvas;
        // The canvas is the source size plus the radius on each side, plus the rounded-up shift,
        // so the blur and the moved copy have room.
        canvas = CreateBitmap(width + (int)Math.Ceiling(Math.Abs(offsetX)), height + (int)Math.Ceiling(Math.Abs(offsetY)), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        using (var graphicsCanvas = Graphics.FromImage(canvas))
        {
            // The source is drawn moved by the shift plus the radius. With offsetX -4 and radius
            // 3, it lands at x = -1, and its leftmost pixel column falls outside the canvas.
            graphicsCanvas.DrawImage(source, (float)offsetX + radius, (float)offsetY + radius);
        }

        var shadow = FarPoint.Win.Spread.BitmapEffects.MaskWithColor(canvas, color);
        var copy = (Bitmap)source.Clone();
        int margin = radius;
        if (shape.IsTextChild())
        {
            // For text children the glow radius is scaled by the font size, while margin keeps the
            // unscaled radius that was used to pad the canvas.
            radius = (int)(radius * shape.FontSizeValue / 50);
        }

        shadow = FarPoint.Win.Spread.BitmapEffects.AddGlow(shadow, color, radius, 0, 1);
        // The glowing mask is laid over a copy of the source at -margin, which undoes the margin
        // added to the canvas.
        shadow = FarPoint.Win.Spread.BitmapEffects.OverlayImage(copy, -margin, -margin, shadow);
        return shadow;
    }

    #endregion
}
