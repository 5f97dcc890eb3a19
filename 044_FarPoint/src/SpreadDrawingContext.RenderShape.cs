/*
 * Renders a shape visual into a GDI+ bitmap with its effects applied, and supplies the bounds and
 * path-transform helpers that rendering uses. RenderShape sorts the shape's effects by type and
 * measures stroke bounds with GetStrokeBounds. It renders the body through RenderShapeBitmap and
 * RenderElementTree, then layers inner shadow, soft edge, glow, text, outer shadow and reflection
 * in that order, joining partial bitmaps with MergeBitmaps. Each step that returns a new bitmap
 * disposes the one it replaces. With drawDirectly the result is painted to the context's graphics
 * and null is returned; otherwise the caller receives the bitmap together with an offset from
 * visual.Bounds' origin.
 */
using System;


using System.Drawing.Drawing2D;

using System.Linq;

using GrapeCity.Drawing;

using GrapeCity.Drawing.Effects;

using GrapeCity.Native;

using GrapeCity.Spreadsheet;

using GrapeCity.Spreadsheet.Extensions.Gdi;

using SD = System.Drawing;



internal sealed partial class SpreadDrawingContext : IDrawingContext

{

/// <summary>
/// skipOuterEffects drops reflection, outer shadow, fill overlay and blur, but keeps inner shadow,
/// soft edge and glow. effectsOnly returns just the effect layers, or null with a zero offset when
/// no effect was kept.
/// </summary>
private SD.Bitmap RenderShape(IVisualShape shape, SD.Brush brush, SD.Pen pen, out Point offset, bool skipOuterEffects, bool drawDirectly, bool effectsOnly, double extraRotation = 0)

{

ShapeVisual visual = (ShapeVisual)shape;

SD.Bitmap elementBitmap;
Effect[] effects;
// Placeholder outlines are rendered with an empty effect list, so no effect applies to them.
if (this.DrawPlaceholderOutlines)
{
	effects = GrapeCity.CalcEngine.EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance;
}
else
{
	effects = shape.Effects;
}
// Set when any effect is kept; it is passed to RenderShapeBitmap and stops children from being
// drawn directly (drawDirectly && !Flag), so that effects can cover them.
bool Flag = false;
FillOverlayEffect fillOverlayEffect = null;
InnerShadowEffect innerShadowEffect = null;
SoftEdgeEffect softEdgeEffect = null;
BlurEffect blurEffect = null;
OuterShadowEffect outerShadowEffect = null;
ReflectionEffect reflectionEffect = null;
GlowEffect glowEffect = null;
// Each effect type keeps only the last matching entry in the array, because later matches
// overwrite earlier ones. Invisible outer and inner shadows are skipped.
int num = (effects == null) ? 0 : effects.Length;
for (int i = 0; i < num; i++)
{
	object obj = effects[i];
	ReflectionEffect reflectionEffect2 = obj as ReflectionEffect;
	if (reflectionEffect2 != null)
	{
		if (skipOuterEffects)
		{
			continue;
		}
		reflectionEffect = reflectionEffect2;
		Flag = true;
	}
	else
	{
		OuterShadowEffect outerShadowEffect2 = obj as OuterShadowEffect;
		if (outerShadowEffect2 != null)
		{
			if (skipOuterEffects || !outerShadowEffect2.Visible)
			{
				continue;
			}
			PresetShadowEffect presetShadowEffect = outerShadowEffect2 as PresetShadowEffect;
			if (presetShadowEffect != null)
			{
				// ApplyPresetShadow changes the shadow object itself, so the preset values stay on
				// the effect after this call.
				this.ApplyPresetShadow(presetShadowEffect);
			}
			outerShadowEffect = outerShadowEffect2;
			Flag = true;
		}
		else
		{
			InnerShadowEffect innerShadowEffect2 = obj as InnerShadowEffect;
			if (innerShadowEffect2 != null)
			{
				if (!innerShadowEffect2.Visible)
				{
					continue;
				}
				innerShadowEffect = innerShadowEffect2;
				Flag = true;
			}
			else
			{
				FillOverlayEffect fillOverlayEffect2 = obj as FillOverlayEffect;
				if (fillOverlayEffect2 != null)
				{
					if (skipOuterEffects)
					{
						continue;
					}
					fillOverlayEffect = fillOverlayEffect2;
					Flag = true;
				}
				else
				{
					SoftEdgeEffect softEdgeEffect2 = obj as SoftEdgeEffect;
					if (softEdgeEffect2 != null)
					{
						softEdgeEffect = softEdgeEffect2;
						Flag = true;
					}
					else
					{
						BlurEffect blurEffect2 = obj as BlurEffect;
						if (blurEffect2 != null)
						{
							if (skipOuterEffects)
							{
								continue;
							}
							blurEffect = blurEffect2;
							Flag = true;
						}
						else
						{
							GlowEffect glowEffect2 = obj as GlowEffect;
							if (glowEffect2 != null)
							{
								glowEffect = glowEffect2;
								Flag = true;
							}
						}
					}
				}
			}
		}
	}
}
// Flip and the extra rotation are applied here. For text elements the box is then shifted by minus
// the element's own origin, so it becomes relative to the element.
SD.RectangleF rectangleF = this.GetStrokeBounds(visual, false, extraRotation, true, false, pen);
if (visual.IsTextElement())
{
	Rectangle bounds = visual.Bounds;
	rectangleF.Offset(-(float)bounds.X, -(float)bounds.Y);
}
Rectangle rectangle = new Rectangle(rectangleF.Left, rectangleF.Top, rectangleF.Right, rectangleF.Bottom);
SD.Bitmap result;
Point elementOffset;
// The returned bitmap holds reflection, shadow and glow but not the element body: the body is only
// used as the source that shadow and glow are built from.
if (effectsOnly)
{
	if (Flag)
	{
		SD.Brush groupBrush = this.CreateGroupBrush(visual.Shape, drawDirectly);
		elementBitmap = this.RenderElementTree(visual, groupBrush, pen, ref rectangle, out offset, true, false);
		SD.Bitmap glowBitmap = null;
		Point glowOffset = offset;
		if (glowEffect != null)
		{
			glowBitmap = this.RenderGlow(visual, this.workbook, elementBitmap, glowEffect, ref glowOffset, true);
		}
		// MergeBitmaps paints its second bitmap over the first, so here the glow lies beneath the
		// element.
		SD.Bitmap combined = (elementBitmap != null) ? MergeBitmaps(glowBitmap, glowOffset, elementBitmap, offset, out offset) : glowBitmap;
		SD.Bitmap shadowBitmap = null;
		Point shadowOffset = offset;
		if (outerShadowEffect != null)
		{
			shadowBitmap = this.RenderShadow(this.workbook, combined, outerShadowEffect, rectangle, ref shadowOffset, visual, true);
		}
		if (combined == null)
		{
			combined = shadowBitmap;
			offset = shadowOffset;
		}
		else
		{
			// The shadow is merged under the glow-plus-element image, and the reflection below is
			// made from that whole stack.
			combined = MergeBitmaps(shadowBitmap, shadowOffset, combined, offset, out offset);
		}
		SD.Bitmap reflectionBitmap = null;
		Point reflectionOffset = offset;
		if (reflectionEffect != null)
		{
			reflectionBitmap = this.RenderReflection(combined, reflectionEffect, rectangle, ref reflectionOffset, true, visual);
		}
		// Without a shadow, the result is the reflection alone, placed at the reflection's offset.
		result = (shadowBitmap != null) ? MergeBitmaps(reflectionBitmap, reflectionOffset, shadowBitmap, shadowOffset, out offset) : reflectionBitmap;
		if (shadowBitmap == null)
		{
			offset = reflectionOffset;
		}
		if (glowBitmap != null)
		{
			result = MergeBitmaps(result, offset, glowBitmap, glowOffset, out offset);
		}
		// MergeBitmaps can return one of its inputs unchanged when the other is null, so each
		// intermediate bitmap is disposed only when it is not the returned bitmap.
		if (combined != result && combined != null)
		{
			combined.Dispose();
		}
		if (elementBitmap != result && elementBitmap != null)
		{
			elementBitmap.Dispose();
		}
		if (glowBitmap != result && glowBitmap != null)
		{
			glowBitmap.Dispose();
		}
		if (shadowBitmap != result && shadowBitmap != null)
		{
			shadowBitmap.Dispose();
		}
		if (reflectionBitmap != result && reflectionBitmap != null)
		{
			reflectionBitmap.Dispose();
		}
		return result;
	}
	offset = default(Point);
	return null;
}
// The first pass gets the inner shadow. For non-text shapes, a second RenderShapeBitmap pass with
// different flags is merged on top of it, so that layer is not covered by the inner shadow.
if (fillOverlayEffect != null || innerShadowEffect != null)
{
	result = this.RenderShapeBitmap(true, visual.IsTextElement(), Flag, drawDirectly, visual, brush, pen, out offset, extraRotation);
	SD.Bitmap previous;
	if (innerShadowEffect != null && result != null)
	{
		SD.Bitmap bitmap = this.ApplyInnerShadow(this.workbook, visual, innerShadowEffect, result, ref offset);
		// ApplyInnerShadow builds a new bitmap, so the source bitmap is disposed only once it has
		// been replaced.
		if (bitmap != result)
		{
			previous = result;
			result = bitmap;
			previous.Dispose();
		}
	}
	if (!visual.IsTextElement())
	{
		Point overlayOffset;
		SD.Bitmap bitmap3 = this.RenderShapeBitmap(false, true, Flag, drawDirectly, visual, brush, pen, out overlayOffset, extraRotation);
		previous = result;
		if (bitmap3 != null)
		{
			result = MergeBitmaps(result, offset, bitmap3, overlayOffset, out offset);
		}
		if (previous != result && previous != null)
		{
			previous.Dispose();
		}
		if (bitmap3 != result && bitmap3 != null)
		{
			bitmap3.Dispose();
		}
	}
}
else
{
	// Without fill overlay or inner shadow a single pass renders the shape. A group's children are
	// then drawn with the group brush and merged over it.
	result = this.RenderShapeBitmap(true, true, Flag, drawDirectly, visual, brush, pen, out offset, extraRotation);
	GrapeCity.Spreadsheet.Drawing.GroupShape groupShape = visual.Shape as GrapeCity.Spreadsheet.Drawing.GroupShape;
	if (groupShape != null)
	{
		Rectangle rectangle2 = rectangle;
		SD.Brush groupBrush = this.CreateGroupBrush(groupShape, drawDirectly);
		bool flag = drawDirectly && !Flag;
		elementBitmap = this.RenderElementTree(visual, groupBrush, pen, ref rectangle2, out elementOffset, skipOuterEffects, flag);
		if (elementBitmap != null)
		{
			SD.Bitmap bitmap = result;
			result = MergeBitmaps(result, offset, elementBitmap, elementOffset, out offset);
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			if (elementBitmap != result)
			{
				elementBitmap.Dispose();
			}
		}
	}
}
// Radii below 0.5 are skipped. The radius is rounded to whole pixels, e.g. 2.6 becomes 3.
// ApplyGlowBlur's return value is not used.
if (softEdgeEffect != null && softEdgeEffect.Radius >= 0.5)
{
	this.ApplyGlowBlur(result, (int)System.Math.Round(softEdgeEffect.Radius));
}
if (glowEffect != null)
{
	SD.Bitmap bitmap4 = this.RenderGlow(visual, this.workbook, result, glowEffect, ref offset, false);
	if (bitmap4 != result)
	{
		SD.Bitmap bitmap = result;
		result = bitmap4;
		bitmap.Dispose();
	}
}
// A zero-size stroke box falls back to visual.Bounds, so shadow and reflection still get a
// placement box.
if (rectangle.Width == 0.0 && rectangle.Height == 0.0)
{
	rectangle = visual.Bounds;
}
Rectangle rectangle3 = rectangle;
// Text is merged after soft edge and glow but before outer shadow and reflection, so only the last
// two include the text. RenderElementTree may update rectangle3 through ref.
if (visual.TextVisualElement != null)
{
	bool flag = drawDirectly && !Flag;
	elementBitmap = this.RenderElementTree(visual, brush, pen, ref rectangle3, out elementOffset, skipOuterEffects, flag);
	if (elementBitmap != null)
	{
		SD.Bitmap bitmap = result;
		result = MergeBitmaps(result, offset, elementBitmap, elementOffset, out offset);
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
		if (elementBitmap != result)
		{
			elementBitmap.Dispose();
		}
	}
}
if (outerShadowEffect != null)
{
	SD.Bitmap bitmap4 = this.RenderShadow(this.workbook, result, outerShadowEffect, rectangle3, ref offset, visual, false);
	if (bitmap4 != result)
	{
		SD.Bitmap bitmap = result;
		result = bitmap4;
		bitmap.Dispose();
	}
}
if (reflectionEffect != null)
{
	// With children, the reflection uses the box as updated by the text pass; otherwise it uses
	// the stroke box.
	Rectangle elementBounds = (visual.ChildCount > 0) ? rectangle3 : rectangle;
	SD.Bitmap bitmap4 = this.RenderReflection(result, reflectionEffect, elementBounds, ref offset, false, visual);
	if (bitmap4 != result)
	{
		SD.Bitmap bitmap = result;
		result = bitmap4;
		bitmap.Dispose();
	}
}
// The translation is applied to this.graphics and is not undone in this method. The bitmap is
// disposed after drawing, and null is returned.
if (drawDirectly && result != null)
{
	this.graphics.TranslateTransform((float)(visual.Bounds.X + offset.X), (float)(visual.Bounds.Y + offset.Y));
	this.graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
	this.graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
	this.graphics.DrawImage(result, 0, 0, result.Width, result.Height);
	result.Dispose();
	result = null;
}
return result;


}

/// <summary>
/// Style20 is left unchanged. Every other preset first gets neutral values (no blur, no rotation
/// with the shape, scale 1, no skew), then the listed styles override some of them. Unlisted styles
/// keep the neutral values.
/// </summary>
private void ApplyPresetShadow(PresetShadowEffect shadow)
{
  if (shadow.PresetShadow == PresetShadow.Style20)
  {
	return;
  }
  shadow.Radius = 0.0;
  shadow.RotateWithShape = false;
  shadow.Alignment = RectAlignment.None;
  shadow.HorizontalScalingFactor = 1.0;
  shadow.VerticalScalingFactor = 1.0;
  shadow.HorizontalSkew = 0.0;
  shadow.VerticalSkew = 0.0;
  switch (shadow.PresetShadow)
  {
	case PresetShadow.Style01:
	  shadow.HorizontalScalingFactor = 1.25;
	  shadow.VerticalScalingFactor = 1.25;
	  shadow.Alignment = RectAlignment.Top;
	break;
	case PresetShadow.Style02:
	  // A skew of 319 degrees is 360 minus 41, so the paired styles lean by the same angle in
	  // opposite directions.
	  shadow.VerticalScalingFactor = 0.5;
	  shadow.HorizontalSkew = 41.0;
	break;
	case PresetShadow.Style03:
	  shadow.VerticalScalingFactor = 0.5;
	  shadow.HorizontalSkew = 319.0;
	break;
	case PresetShadow.Style06:
	  // A negative vertical scale mirrors the shadow vertically, and -0.5 also halves its height.
	  shadow.VerticalScalingFactor = -0.5;
	  shadow.HorizontalSkew = 41.0;
	break;
	case PresetShadow.Style07:
	  shadow.VerticalScalingFactor = -0.5;
	  shadow.HorizontalSkew = 319.0;
	break;
	case PresetShadow.Style10:
	  shadow.VerticalScalingFactor = 0.5;
	break;
	case PresetShadow.Style12:
	  shadow.VerticalScalingFactor = -1.0;
	break;
	case PresetShadow.Style13:
	  shadow.VerticalScalingFactor = 0.5;
	  shadow.HorizontalSkew = 41.0;
	break;
	case PresetShadow.Style14:
	  shadow.VerticalScalingFactor = 0.5;
	  shadow.HorizontalSkew = 319.0;
	break;
	case PresetShadow.Style17:
	  shadow.VerticalScalingFactor = -0.5;
	  shadow.HorizontalSkew = 41.0;
	break;
	case PresetShadow.Style18:
	  shadow.VerticalScalingFactor = -0.5;
	  shadow.HorizontalSkew = 319.0;
	break;
	case PresetShadow.Style19:
	  shadow.HorizontalScalingFactor = 0.75;
	  shadow.VerticalScalingFactor = 0.75;
	  shadow.Alignment = RectAlignment.BottomLeft;
	break;
  }

}

/// <summary>
/// Rounds both offsets away from zero (2.5 becomes 3, -2.5 becomes -3) and returns a new bitmap
/// covering both inputs, with the first painted below the second. For example, first at (3,4) sized
/// 10x10 and second at (-2,6) sized 5x5 give a 15x10 canvas at (-2,4), with first drawn at (5,0)
/// and second at (0,2).
/// </summary>
private SD.Bitmap MergeBitmaps(SD.Bitmap first, Point firstOffset, SD.Bitmap second, Point secondOffset, out Point mergedOffset)

{

firstOffset = new Point(System.Math.Round(firstOffset.X, MidpointRounding.AwayFromZero), System.Math.Round(firstOffset.Y, MidpointRounding.AwayFromZero));
secondOffset = new Point(System.Math.Round(secondOffset.X, MidpointRounding.AwayFromZero), System.Math.Round(secondOffset.Y, MidpointRounding.AwayFromZero));
mergedOffset = new Point(System.Math.Min(firstOffset.X, secondOffset.X), System.Math.Min(firstOffset.Y, secondOffset.Y));
// When one input is null the other is returned as is, not copied, with its own rounded offset. Two
// null inputs give null.
if (first == null)
{
	mergedOffset = secondOffset;
	return second;
}
if (second == null)
{
	mergedOffset = firstOffset;
	return first;
}
int width = first.Width;
int height = first.Height;
int width2 = second.Width;
int height2 = second.Height;
Rectangle union = Rectangle.Union(new Rectangle(firstOffset, new Size(width, height)), new Rectangle(secondOffset, new Size(width2, height2)));
SD.Bitmap bitmap = this.CreateBitmap((int)union.Width, (int)union.Height, global::System.Drawing.Imaging.PixelFormat.Format32bppArgb);
using (SD.Graphics canvas = SD.Graphics.FromImage(bitmap))
{
	canvas.DrawImageUnscaled(first, (int)System.Math.Round(firstOffset.X - mergedOffset.X, MidpointRounding.AwayFromZero), (int)System.Math.Round(firstOffset.Y - mergedOffset.Y, MidpointRounding.AwayFromZero));
	canvas.DrawImageUnscaled(second, (int)System.Math.Round(secondOffset.X - mergedOffset.X, MidpointRounding.AwayFromZero), (int)System.Math.Round(secondOffset.Y - mergedOffset.Y, MidpointRounding.AwayFromZero));
}
return bitmap;
}

/// <summary>
/// Returns the union of the transformed geometry bounds, each widened by the pen when its geometry
/// is stroked. A visual without geometries yields its bounds size at the origin.
/// </summary>
private SD.RectangleF GetStrokeBounds(ShapeVisual visual, bool ignoreStroke = false, double extraRotation = 0, bool applyFlip = true, bool rotateText = false, SD.Pen groupPen = null)

{

if (visual.geometries != null)
{
	GrapeCity.Drawing.Pen stroke = visual.Stroke;
	bool flag = stroke == GrapeCity.Drawing.Pen.GroupPen;
	// The stroke is ignored when it is missing or invisible, or when it is the group pen and the
	// caller gave no group pen to stand in for it.
	if (stroke == null || !stroke.Visible || (flag && groupPen == null))
	{
		ignoreStroke = true;
	}
	Rectangle rectangle;
	// A text element is measured within its parent's box, so flip and rotation turn it about the
	// parent's centre.
	if (visual.IsTextElement())
	{
		rectangle = visual.Parent.Bounds;
	}
	else
	{
		rectangle = visual.Bounds;
	}
	Point rotateCenter = new Point(rectangle.Width / 2.0, rectangle.Height / 2.0);
	double dpi = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
	bool flag2 = visual.FlipHorizontal && applyFlip;
	bool flag3 = visual.FlipVertical && applyFlip;
	extraRotation += visual.Rotation;
	SD.Pen pen;
	if (ignoreStroke)
	{
		pen = null;
	}
	else if (flag)
	{
		pen = groupPen;
	}
	else
	{
		pen = this.CreateStrokePen(this.workbook, stroke, default(SD.RectangleF), visual, dpi, this.ShowColor, SD.Color.Black, null, true);
	}
	GrapeCity.Spreadsheet.Drawing.Rotation sceneRotation = visual.ThreeDRotation;
	SD.RectangleF empty = SD.RectangleF.Empty;
	int i = 0;
	int count = visual.geometries.Count;
	while (i < count)
	{
		ShapeGeometry geometry = visual.geometries[i];
		// When the stroke is ignored, geometries with FillMode None add nothing to the bounds.
		if (!ignoreStroke || geometry.FillMode != GrapeCity.Spreadsheet.Drawing.GeometryFillMode.None)
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath;
			bool flag4 = TryTransformGeometry(geometry, flag3, flag2, extraRotation, sceneRotation, visual.Bounds, rectangle, rotateText, out graphicsPath);
			// Without a transform, TryTransformGeometry hands back the geometry's own path. It is
			// cloned here so that Flatten and Widen leave the original path unchanged.
			if (!flag4)
			{
				graphicsPath = (System.Drawing.Drawing2D.GraphicsPath)graphicsPath.Clone();
			}
			graphicsPath.Flatten();
			SD.RectangleF rectangleF = graphicsPath.GetBounds();
			// Paths with both width and height zero add nothing to the bounds.
			if (rectangleF.Width != 0f || rectangleF.Height != 0f)
			{
				if (!ignoreStroke && geometry.Stroke && pen != null)
				{
					// Widen spreads a centred pen half its width to each side. Doubling an outset
					// pen's width keeps its full width outside the path. This changes the pen
					// object, including a group pen passed in by the caller.
					if (pen.Alignment == PenAlignment.Outset)
					{
						pen.Width *= 2f;
						pen.Alignment = PenAlignment.Center;
					}
					double num = System.Math.Max(1.0, System.Math.Ceiling(pen.Width));
					graphicsPath.Widen(pen);
					SD.RectangleF rectangleF2 = graphicsPath.GetBounds();
					// If widening gives an empty box, it is grown by the pen width, at least 1,
					// times the zoom scale. For example, a 0.4 pen at scale 1.5 grows it by 1.5 on
					// each side.
					if (rectangleF2.Width == 0f && rectangleF2.Height == 0f)
					{
						float num2 = (float)(num * dpi);
						rectangleF2.Inflate(num2, num2);
					}
					if (rectangleF.IsEmpty)
					{
						rectangleF = rectangleF2;
					}
					else
					{
						rectangleF = SD.RectangleF.Union(rectangleF, rectangleF2);
					}
				}
				if (empty.IsEmpty)
				{
					empty = rectangleF;
				}
				else
				{
					empty = SD.RectangleF.Union(empty, rectangleF);
				}
				graphicsPath.Dispose();
			}
		}
		i++;
	}
	return empty;
}
return ToRectangleF(new Rectangle(default(Point), visual.Bounds.Size));


}

internal static SD.RectangleF ToRectangleF(Rectangle rectangle)

{

return new SD.RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);

}

/// <summary>
/// Returns false, with path set to the first geometry's own path, when there is no flip, rotation
/// or 3D rotation. Otherwise it returns true and a new path that adds the remaining geometries when
/// combineAll is set. Text elements take their rotation box and 3D rotation from the parent, and
/// drop the 2D rotation unless rotateText is set.
/// </summary>
internal static bool TryTransformPath(ShapeVisual visual, bool flipVertical, bool flipHorizontal, double rotation, GrapeCity.Spreadsheet.Drawing.Rotation threeDRotation, Rectangle bounds, Rectangle rotationBounds, bool rotateText, out System.Drawing.Drawing2D.GraphicsPath path, bool combineAll = true)

{

if (visual.IsTextElement())
{
	rotationBounds = visual.Parent.Bounds;
	threeDRotation = ((ShapeVisual)(object)visual.Parent).ThreeDRotation;
	if (!rotateText)
	{
		rotation = 0.0;
	}
}
path = visual.geometries[0].Path;
if (flipVertical || flipHorizontal || rotation != 0.0 || !threeDRotation.IsEmpty())
{
	path = (System.Drawing.Drawing2D.GraphicsPath)path.Clone();
	if (combineAll)
	{
		int j2 = 1;
		int count = visual.geometries.Count;
		while (j2 < count)
		{
			path.AddPath(visual.geometries[j2].Path, false);
			j2++;
		}
	}
	ApplyTransform(ref path, flipVertical, flipHorizontal, rotation, threeDRotation, bounds, rotationBounds, rotateText);
	return true;
}
return false;
}

/// <summary>
/// Same as TryTransformPath for a single geometry. On false the caller receives the geometry's own
/// path and must clone it before changing it.
/// </summary>
private static bool TryTransformGeometry(ShapeGeometry geometry, bool flipVertical, bool flipHorizontal, double rotation, GrapeCity.Spreadsheet.Drawing.Rotation threeDRotation, Rectangle bounds, Rectangle rotationBounds, bool rotateText, out System.Drawing.Drawing2D.GraphicsPath path)

{

path = geometry.Path;
if (flipVertical || flipHorizontal || rotation != 0.0 || !threeDRotation.IsEmpty())
{
	path = (System.Drawing.Drawing2D.GraphicsPath)path.Clone();
		
	ApplyTransform(ref path, flipVertical, flipHorizontal, rotation, threeDRotation, bounds, rotationBounds, rotateText);
	return true;
}
return false;

}

/// <summary>
/// Applies flip, then 3D rotation, then 2D rotation. Flip and 2D rotation turn about the centre of
/// rotationBounds' size, while 3D rotation turns about the centre of bounds. For example, with a
/// 100x40 box the centre is (50,20), and a horizontal flip sends x=10 to x=90.
/// </summary>
internal static void ApplyTransform(ref System.Drawing.Drawing2D.GraphicsPath path, bool flipVertical, bool flipHorizontal, double rotation, GrapeCity.Spreadsheet.Drawing.Rotation threeDRotation, Rectangle bounds, Rectangle rotationBounds, bool rotateText)

{

Point point = new Point(rotationBounds.Width / 2.0, rotationBounds.Height / 2.0);
System.Drawing.Drawing2D.Matrix matrix = null;
if (flipHorizontal | flipVertical)
{
	matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, -(float)point.X, -(float)point.Y);
	if (flipHorizontal || flipVertical)
	{
		matrix.Scale(flipHorizontal ? -1 : 1, (float)(flipVertical ? -1 : 1), MatrixOrder.Append);
	}
	matrix.Translate((float)point.X, (float)point.Y, MatrixOrder.Append);
	path.Transform(matrix);
}
if (!threeDRotation.IsEmpty())
{
	// RotateGraphicsPath's result replaces the path through the ref parameter.
	path = RotateGraphicsPath(path, threeDRotation, (float)(bounds.Width / 2.0), (float)(bounds.Height / 2.0));
}
// Full turns such as 360 or -720 leave a remainder of zero and are skipped.
if (rotation % 360.0 != 0.0)
{
	if (matrix != null)
	{
		matrix.Dispose();
	}
	matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, -(float)point.X, -(float)point.Y);
	matrix.Rotate((float)rotation, MatrixOrder.Append);
	matrix.Translate((float)point.X, (float)point.Y, MatrixOrder.Append);
	path.Transform(matrix);
}
if (matrix != null)
{
	matrix.Dispose();
}


}

/// <summary>
/// Unions untransformed geometry bounds. Unfilled geometries count only when includeStroke is set.
/// The stroke then adds the ceiling of the widest pen plus 1 on every side, e.g. a 2.3 pen adds 4.
/// </summary>
private static SD.RectangleF GetGeometryBounds(ShapeVisual visual, bool includeStroke)

{

double num = 0.0;
SD.RectangleF result;
if (visual.geometries != null)
{
	result = SD.RectangleF.Empty;
	int i = 0;
	int count = visual.geometries.Count;
	while (i < count)
	{
		ShapeGeometry geometry = visual.geometries[i];
		if (geometry.FillMode != GrapeCity.Spreadsheet.Drawing.GeometryFillMode.None || includeStroke)
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = geometry.Path;
			graphicsPath = (System.Drawing.Drawing2D.GraphicsPath)graphicsPath.Clone();
			graphicsPath.Flatten();
			if (result.IsEmpty)
			{
				result = graphicsPath.GetBounds();
			}
			else
			{
				result = SD.RectangleF.Union(result, graphicsPath.GetBounds());
			}
			graphicsPath.Dispose();
		}
		i++;
	}
	if (includeStroke)
	{
		GrapeCity.Drawing.Pen stroke = visual.Stroke;
		GrapeCity.Spreadsheet.UI.UIHelper.GetMaxPenWidth(stroke, ref num);
		if (num != 0.0)
		{
			float num2 = (float)(System.Math.Ceiling(num) + 1.0);
			result.Inflate(num2, num2);
		}
		return result;
	}
}
else
{
	// Without geometries, the visual's size is placed at the origin.
	result = ToRectangleF(new Rectangle(default(Point), visual.Bounds.Size));
}
return result;
}

/// <summary>
/// Returns null for a null source. Otherwise it returns a new bitmap, and the source is not
/// disposed here.
/// </summary>
private SD.Bitmap ApplyInnerShadow(Workbook book, ShapeVisual visual, InnerShadowEffect effect, SD.Bitmap source, ref Point offset)

{

if (source == null)
{
	return null;
}
// The blur spread is half the radius, rounded away from zero: radius 5 gives 3.
int num = (int)System.Math.Round(effect.Radius / 2.0, MidpointRounding.AwayFromZero);
int width = source.Width;
int height = source.Height;
double num2 = effect.Distance * GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
// The direction is in degrees and adds the shape's rotation. The offset is the negated polar
// vector, so distance 4 at scale 1 and direction 0 gives (-4, 0).
double num3 = (effect.Direction + visual.Rotation) * global::System.Math.PI / 180.0;
double num4 = -num2 * global::System.Math.Cos(num3);
double num5 = -num2 * global::System.Math.Sin(num3);
if (visual.IsTextElement())
{
	// Text scales the offset by FontSize/100, so a 20-point font shrinks a 4-pixel offset to 0.8.
	num4 *= visual.FontSize / 100.0;
	num5 *= visual.FontSize / 100.0;
}
SD.Color val = effect.Color.ToGdiColor((IWorkbook)book);
if (!this.ShowColor)
{
	val = this.ToGrayscaleColor(val);
}
width += 2 * num;
height += 2 * num;
// The canvas is padded by the spread on each side, plus the rounded-up offset size, so the shifted
// copy fits.
SD.Bitmap bitmap = this.CreateBitmap(width + (int)System.Math.Ceiling(System.Math.Abs(num4)), height + (int)System.Math.Ceiling(System.Math.Abs(num5)), global::System.Drawing.Imaging.PixelFormat.Format32bppArgb);
SD.Bitmap shadow;
SD.Bitmap bitmap2;
using (SD.Graphics canvas = SD.Graphics.FromImage(bitmap))
{
	canvas.DrawImage(source, (float)num4 + num, (float)num5 + num);
}
shadow = ImageEffects.ReplaceTransparentWithColor(bitmap, val);
bitmap2 = (SD.Bitmap)source.Clone();
if (visual.IsTextElement())
{
	// For text the spread is rescaled by FontSize/50 and truncated: spread 3 at font 20 becomes 1.
	num = (int)(num * visual.FontSize / 50.0);
}
shadow = ImageEffects.CreateGlow(shadow, val, num, 0, 1f);
// The shadow is drawn at minus the spread, matching the padding added above, with a clone of the
// source as the other image passed to DrawImageAt.
return ImageEffects.DrawImageAt(bitmap2, -num, -num, shadow);
}

}
