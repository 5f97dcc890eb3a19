/*
 * Computes the extent of shape visuals, including children, the text body and glow, outer shadow
 * and reflection effects. It also measures plain and rich text through the native Windows text
 * measurer, adjusting the constraint for insets, wrapping and rotation. It paints a few small
 * items through the shared Graphics: camera snapshots of worksheet ranges, sparklines, focus
 * frames, option buttons and check boxes. Paths are filled with darkened or lightened brushes by
 * drawing them into a temporary bitmap and painting it back through a color matrix. Text
 * measurement goes through MeasureRichText, which takes a quick path through MeasureTextString
 * when the text has one effective font and otherwise formats the whole rich text. Both measuring
 * paths return an empty size when windowsGraphics is null, and wrap the native call in
 * StartGdiPrinting and StopGdiPrinting while printing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal sealed partial class GraphicsDrawingContext : GrapeCity.Drawing.IDrawingContext
{
    /// <summary>
    /// Bit mask tested against DrawingTextFormat values cast to long in MeasureTextString; when all
    /// its bits are set, the text is measured with rotation 255 instead of the rotation argument.
    /// </summary>
    private const long VerticalTextFormat = 0x80000000000000L;

    #region private methods

    /// <summary>
    /// Returns a shape's box in its own coordinates. The box grows with anti-alias padding, the
    /// children and the text body, and also with glow, outer shadow and reflection unless
    /// ignoreEffects is set. Children are visited twice: first with their effects suppressed when
    /// the parent ignores effects or excludes child effects, then again with effects once the
    /// parent's own effects are added. unrotated measures the outline counter-rotated by the
    /// shape's angle, and isTextShape drops reflection and shadow.
    /// </summary>
    private GrapeCity.Drawing.Rectangle GetVisualBounds(ShapeVisual shape, bool isTextShape = false, bool ignoreEffects = false, bool unrotated = false, bool includeChildEffects = true)
    {
      System.Drawing.RectangleF outline;
      if (unrotated)
      {
        outline = GetOutlineBounds(shape, false, -shape.RotationAngle, true, false, null);
      }
      else
      {
        outline = GetOutlineBounds(shape, false, 0d, true, false, null);
      }
      // A picture with an empty outline falls back to its own width and height at the origin.
      if (outline.IsEmpty && (shape is PictureVisual))
      {
        outline = new System.Drawing.RectangleF(0, 0, (float)shape.Bounds.Width, (float)shape.Bounds.Height);
      }
      // This Rectangle is built from left, top, right and bottom, so width and height are added to
      // the origin here.
      var result = new GrapeCity.Drawing.Rectangle(outline.X, outline.Y, outline.X + outline.Width, outline.Y + outline.Height);
      // Anti-aliased edges can spill past the outline, so 3 units are added on every side.
      if (shape.AntiAlias)
      {
        result.Inflate(3d, 3d);
      }
      var count = shape.ChildCount;
      if (count > 0)
      {
        for (var i = 0; i < count; i++)
        {
          var node = (ShapeVisual)shape[i];
          // Children are placed in the parent's space. Text children are clipped to the parent box
          // on each axis they wrap on, and other children are shifted by their own location.
          var childRect = GetVisualBounds(node, false, ignoreEffects || !includeChildEffects, false, true);
          if (node.IsTextChild())
          {
            if (node.WrapHorizontal)
            {
              if (childRect.X < result.X) childRect.X = result.X;
              if (childRect.Right > result.Right) childRect.Right = result.Right;
            }
            if (node.WrapVertical)
            {
              if (childRect.Y < result.Y) childRect.Y = result.Y;
              if (childRect.Bottom > result.Bottom) childRect.Bottom = result.Bottom;
            }
          }
          else
          {
            childRect.Offset(node.Bounds.Location);
          }
          // When the shape's own box is empty, the first child box becomes the result instead of
          // being unioned with it.
          if (result.IsEmpty)
          {
            result = childRect;
          }
          else
          {
            result.Union(childRect);
          }
        }
      }
      // Box of the outline and children alone, taken before the text body and effects are added.
      // It is later used as the mirror line for reflection and as the base for a shadow that does
      // not rotate with the shape.
      var ruleRect = result;
      var textShape = shape.TextVisualElement;
      if (textShape != null)
      {
        var tts = (ShapeVisual)textShape;
        // The text body is measured unrotated and clipped like a text child, then turned about the
        // shape center by the shape's angle. A vertical flip adds 180 degrees, so 30 degrees
        // flipped becomes 210. The axis-aligned hull of the four turned corners replaces the text
        // box.
        var textRect = GetVisualBounds(tts, false, ignoreEffects || !includeChildEffects, true, true);
        if (tts.WrapHorizontal)
        {
          if (textRect.X < result.X) textRect.X = result.X;
          if (textRect.Right > result.Right) textRect.Right = result.Right;
        }
        if (tts.WrapVertical)
        {
          if (textRect.Y < result.Y) textRect.Y = result.Y;
          if (textRect.Bottom > result.Bottom) textRect.Bottom = result.Bottom;
        }
        var rotate = shape.FlipVertical ? shape.RotationAngle + 180 : shape.RotationAngle;
        if (rotate != 0)
        {
          var centerPoint = new GrapeCity.Drawing.Point((double)shape.Bounds.Width / 2, (double)shape.Bounds.Height / 2);
          var transPoints = GrapeCity.Drawing.GeometryHelper.Rotate(textRect, GrapeCity.Drawing.GeometryHelper.ToRadians(rotate), centerPoint.X, centerPoint.Y);
          double minx, maxx, miny, maxy;
          GrapeCity.Drawing.GeometryHelper.MinMax(transPoints, out minx, out maxx, out miny, out maxy);
          textRect = new GrapeCity.Drawing.Rectangle(minx, miny, maxx, maxy);
        }
        if (result.IsEmpty)
        {
          result = textRect;
        }
        else
        {
          result.Union(textRect);
        }
      }
      if (ignoreEffects)
      {
        return result;
      }
      GrapeCity.Drawing.Effects.OuterShadowEffect outerShadowEffect = null;
      GrapeCity.Drawing.Effects.ReflectionEffect reflectionEffect = null;
      GrapeCity.Drawing.Effects.GlowEffect glowEffect = null;
      var effects = shape.Effects;
      // Only the last reflection, the last shadow and the last glow in the list are kept; other
      // effect kinds are skipped.
      var length = effects == null ? 0 : effects.Length;
      if (length > 0)
      {
        for (var i = 0; i < length; i++)
        {
          var effect = effects[i];
          var effectReflection = effect as GrapeCity.Drawing.Effects.ReflectionEffect;
          if (effectReflection != null)
          {
            if (isTextShape) continue; // ignore reflection if shape is text shape.
            reflectionEffect = effectReflection;
            continue;
          }
          var outerShadow = effect as GrapeCity.Drawing.Effects.OuterShadowEffect;
          if (outerShadow != null)
          {
            // ignore shadow if shape is text shape.
            if (isTextShape) continue;
            var presetShadowEffect = outerShadow as GrapeCity.Drawing.Effects.PresetShadowEffect;
            if (presetShadowEffect != null)
            {
              // Preset shadows go through ApplyPresetShadow before the effect is kept and its
              // distance, direction and radius are read below.
              ApplyPresetShadow(presetShadowEffect);
            }
            outerShadowEffect = outerShadow;
            continue;
          }
          var glow = effect as GrapeCity.Drawing.Effects.GlowEffect;
          if (glow != null)
          {
            glowEffect = glow;
            continue;
          }
        }
        if (glowEffect != null)
        {
          // Glow grows the box by its radius rounded up on every side, so a radius of 2.3 adds 3
          // units per edge.
          var inflate = (int)Math.Ceiling(glowEffect.Radius);
          result.Inflate(inflate, inflate);
        }
        if (outerShadowEffect != null)
        {
          // The four corners of the box so far are carried through the shadow transform, and their
          // hull gives the shadow's box.
          var lt = new PointF((float)result.Left, (float)result.Top);
          var rt = new PointF((float)result.Right, (float)result.Top);
          var rb = new PointF((float)result.Right, (float)result.Bottom);
          var lb = new PointF((float)result.Left, (float)result.Bottom);
          var ptrs = new PointF[] { lt, rt, rb, lb };
          var rotation = shape.ThreeDRotation;
          var centerPoint = new GrapeCity.Drawing.Point((double)shape.Bounds.Width / 2, (double)shape.Bounds.Height / 2); // shape center point.
          var fcenterPoint = new PointF((float)centerPoint.X, (float)centerPoint.Y);
          var flipH = shape.FlipHorizontal;
          var flipV = shape.FlipVertical;
          var r = shape.RotationAngle;
          var fR = (float)r;
          var rectangle = GetShapeBounds(shape, -r, false, true);
          var zoom = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
          float minX, maxX, minY, maxY;
          // With a 3-D rotation, the shadow is built from the shape path's points. A shadow that
          // rotates with the shape uses the unrotated, unflipped path and a rotation whose
          // revolution is 360 minus the shape's; otherwise it uses the rotated path and only the
          // revolution.
          if (!rotation.IsEmpty())
          {
            rectangle = GetShapeBounds(shape, 0.0, false, true); // without rotation bounds 
            GraphicsPath path;
            GetShapePath(shape, flipV, flipH, r, rotation, shape.Bounds, shape.Bounds, false, out path, true);
            var ptrs3 = path.PathPoints;
            PointF[] matrixRect;
            if (outerShadowEffect.RotateWithShape)
            {
              GetShapePath(shape, false, false, 0, new GrapeCity.Spreadsheet.Drawing.Rotation(0.0, 0.0, 0.0), shape.Bounds, shape.Bounds, false, out path, true);
              ptrs3 = path.PathPoints;
              matrixRect = RotateShadowPoints(ptrs3, new GrapeCity.Spreadsheet.Drawing.Rotation(rotation.Latitude, rotation.Longitude, 360.0 - rotation.Revolution), shape.Bounds, rectangle, outerShadowEffect, zoom, r, flipV, flipH);
            }
            else
            {
              matrixRect = RotateShadowPoints(ptrs3, new GrapeCity.Spreadsheet.Drawing.Rotation(0.0, 0.0, rotation.Revolution), shape.Bounds, rectangle, outerShadowEffect, zoom, rotation.Revolution, flipV, flipH);
            } // end if
            GetPointsBounds(matrixRect, out minX, out maxX, out minY, out maxY);
          }
          else
          {
            // A 2-D shadow that rotates with the shape is handled in three steps. The corners are
            // taken into the unrotated, unflipped frame, with the reference rectangle mirrored
            // about the center for each flip. TransformShadowPoints offsets them there, and they
            // are then flipped and rotated back. On the way back the scale comes before the
            // rotation so that the two matrices cancel. Text children and shadows that do not
            // rotate are offset directly against ruleRect.
            if (outerShadowEffect.RotateWithShape && !shape.IsTextChild())
            {
              if (flipH) rectangle.X = (2 * centerPoint.X) - rectangle.Right;
              if (flipV) rectangle.Y = (2 * centerPoint.Y) - rectangle.Bottom;
              var matrix = new System.Drawing.Drawing2D.Matrix(1.0f, 0.0f, 0.0f, 1.0f, -fcenterPoint.X, -fcenterPoint.Y);
              matrix.Rotate(-fR, MatrixOrder.Append);
              matrix.Scale(flipH ? -1 : 1, (flipV ? -1 : 1), MatrixOrder.Append);
              matrix.Translate(fcenterPoint.X, fcenterPoint.Y, MatrixOrder.Append);
              matrix.TransformPoints(ptrs);
              matrix.Dispose();
              TransformShadowPoints(outerShadowEffect, rectangle, ptrs, zoom, shape.ThreeDRotation);
              matrix = new System.Drawing.Drawing2D.Matrix(1.0f, 0.0f, 0.0f, 1.0f, -fcenterPoint.X, -fcenterPoint.Y);
              matrix.Scale(flipH ? -1 : 1, (flipV ? -1 : 1), MatrixOrder.Append);
              matrix.Rotate(fR, MatrixOrder.Append);
              matrix.Translate(fcenterPoint.X, fcenterPoint.Y, MatrixOrder.Append);
              matrix.TransformPoints(ptrs);
              matrix.Dispose();
            }
            else
            {
              TransformShadowPoints(outerShadowEffect, ruleRect, ptrs, zoom, shape.ThreeDRotation);
            }
            lt = ptrs[0];
            rt = ptrs[1];
            rb = ptrs[2];
            lb = ptrs[3];
            GetPointsBounds(new PointF[] { lt, rt, rb, lb }, out minX, out maxX, out minY, out maxY);
          } // end if
          var newRect = new GrapeCity.Drawing.Rectangle(minX, minY, maxX, maxY);
          // The shadow hull grows by the blur radius before joining the result.
          newRect.Inflate(outerShadowEffect.Radius, outerShadowEffect.Radius);
          result.Union(newRect);
          // Presets Shadow1, Shadow5 and Shadow6 add one more copy of the shadow box, moved along
          // the shadow direction. The direction in degrees becomes a vector of length Distance:
          // distance 10 at 90 degrees gives (0, 10). Shadow1 moves the box by that vector, and the
          // other two move it by minus twice it, (0, -20) here.
          if (outerShadowEffect is GrapeCity.Drawing.Effects.PresetShadowEffect)
          {
            var pse = outerShadowEffect as GrapeCity.Drawing.Effects.PresetShadowEffect;
            if (pse.PresetShadow == GrapeCity.Drawing.Effects.PresetShadow.Shadow1 ||
                pse.PresetShadow == GrapeCity.Drawing.Effects.PresetShadow.Shadow6 ||
                pse.PresetShadow == GrapeCity.Drawing.Effects.PresetShadow.Shadow5)
            {
              var distance = outerShadowEffect.Distance;
              var direction = (outerShadowEffect.Direction * Math.PI) / 180.0;
              var x = distance * Math.Cos(direction);
              var y = distance * Math.Sin(direction);

              if (pse.PresetShadow == GrapeCity.Drawing.Effects.PresetShadow.Shadow1)
              {
                newRect.Offset(x, y);
              }
              else
              {
                newRect.Offset(-2 * x, -2 * y);
              }

              result.Union(newRect);
            }
          }
        }
        // Reflection mirrors the current box about ruleRect's bottom edge and pushes it down by
        // Distance. With a ruleRect bottom of 100, a result from 0 to 110 and distance 5, the copy
        // spans 95 to 205 before growing by Radius.
        if (reflectionEffect != null)
        {
          var newRect = result;
          newRect.Y = ((ruleRect.Bottom * 2) - result.Bottom) + reflectionEffect.Distance;
          newRect.Bottom = ((ruleRect.Bottom * 2) - result.Top) + reflectionEffect.Distance;
          newRect.Inflate(reflectionEffect.Radius, reflectionEffect.Radius);
          result.Union(newRect);
        }
        // Children are measured again with their own effects unless child effects are excluded or
        // the parent's only effect is a glow. Each child is clipped or offset as in the first
        // pass.
        if ((count > 0 && (glowEffect == null || length > 1)) && includeChildEffects)
        {
          for (var i = 0; i < count; i++)
          {
            var node = (ShapeVisual)shape[i];
            var childRect = GetVisualBounds(node, false, false, false, true);
            if (node.IsTextChild())
            {
              if (node.WrapHorizontal)
              {
                if (childRect.X < result.X) childRect.X = result.X;
                if (childRect.Right > result.Right) childRect.Right = result.Right;
              }
              if (node.WrapVertical)
              {
                if (childRect.Y < result.Y) childRect.Y = result.Y;
                if (childRect.Bottom > result.Bottom) childRect.Bottom = result.Bottom;
              }
            }
            else
            {
              childRect.Offset(node.Bounds.Location);
            }
            result.Union(childRect);
          } // end for
        } // end if
      } // end if
      return result;
    }

    /// <summary>
    /// Computes the hull of a point array. With no points, the minimums stay at float.MaxValue and
    /// the maximums at float.MinValue.
    /// </summary>
    private static void GetPointsBounds(System.Drawing.PointF[] points, out float minx, out float maxx, out float miny, out float maxy)
    {
      minx = miny = float.MaxValue;
      maxx = maxy = float.MinValue;

      for (var i = 0; i < points.Length; i++)
      {
        var x = points[i].X;

        if (minx > x)
          minx = x;
        if (maxx < x)
          maxx = x;

        x = points[i].Y;

        if (miny > x)
          miny = x;
        if (maxy < x)
          maxy = x;
      } // end for
    }

    /// <summary>
    /// Fills the same path once per brush, in array order and with the same mode, so later brushes
    /// paint over earlier ones.
    /// </summary>
    private void FillPathWithBrushes(System.Drawing.Graphics g, Brush[] brushes, System.Drawing.Drawing2D.GraphicsPath path, GrapeCity.Spreadsheet.Drawing.GeometryFillMode mode)
    {
      for (var i = 0; i < brushes.Length; ++i)
      {
        FillPathWithOpacity(g, brushes[i], path, mode);
      }
    }

    /// <summary>
    /// Fills a path with colors darkened or lightened by the fill mode. The two minus modes give
    /// factors 0.6 and 0.8, the two plus modes 1.4 and 1.2, and any other mode 1.
    /// </summary>
    private void FillPathWithOpacity(System.Drawing.Graphics g, Brush brush, GraphicsPath path, GrapeCity.Spreadsheet.Drawing.GeometryFillMode mode)
    {
      float v;
      switch (mode)
      {
        case GrapeCity.Spreadsheet.Drawing.GeometryFillMode.NormalMinus25:
          v = 0.6f;
          break;
        case GrapeCity.Spreadsheet.Drawing.GeometryFillMode.NormalMinus15:
          v = 0.8f;
          break;
        case GrapeCity.Spreadsheet.Drawing.GeometryFillMode.NormalPlus40:
          v = 1.4f;
          break;
        case GrapeCity.Spreadsheet.Drawing.GeometryFillMode.NormalPlus20:
          v = 1.2f;
          break;
        default:
          v = 1.0f;
          break;
      }
      // Factor 1 with a brush is a plain fill. Any other case draws the path into a bitmap sized
      // to its bounds and paints that back through a color matrix.
      if (v == 1.0 && brush != null)
      {
        g.FillPath(brush, path);
      }
      else
      {
        var bounds = path.GetBounds();
        // A path with zero width or height draws nothing.
        if (bounds.Width == 0 || bounds.Height == 0) return;
        System.Drawing.Imaging.ColorMatrix m;
        // Darkening multiplies each color channel by v, so 200 becomes 120 at 0.6. Alpha is kept
        // with a brush and set to 0 without one.
        if (v < 1)
        {
          var vv = brush != null ? 1f : 0f;
          m = new ColorMatrix(new float[][]
          {
            new float[] {v, 0, 0, 0, 0},
            new float[] {0, v, 0, 0, 0},
            new float[] {0, 0, v, 0, 0},
            new float[] {0, 0, 0, vv, 0},
            new float[] {0, 0, 0, 0, 1}
          });
        }
        else
        {
          // Lightening blends toward white: each channel becomes c*(2-v) plus (v-1) of full
          // intensity, so at 1.4 a channel of 200 becomes 120 + 102 = 222 and 255 stays 255.
          // Without a brush, a white fill is drawn with alpha v-1, which is 0.4 here.
          var vv = brush == null ? v - 1f : 1f;
          m = new ColorMatrix(new float[][]
          {
            new float[] {2f-v, 0, 0, 0, 0},
            new float[] {0, 2f-v, 0, 0, 0},
            new float[] {0, 0, 2f-v, 0, 0},
            new float[] {0, 0, 0, vv, 0},
            new float[] {v-1, v-1, v-1, 0, 1}
          });
        }
        var attr = new System.Drawing.Imaging.ImageAttributes();
        attr.SetColorMatrix(m, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
        var bitmap = CreateBitmap((int)Math.Ceiling(bounds.Width), (int)System.Math.Ceiling(bounds.Height), PixelFormat.Format32bppArgb);
        using (var tg = Graphics.FromImage(bitmap))
        {
          tg.SmoothingMode = SmoothingMode.AntiAlias;
          // The temporary surface is shifted to the path's top-left corner so the path lands
          // inside the bitmap.
          tg.TranslateTransform(-bounds.X, -bounds.Y);
          if (brush == null)
          {
            brush = new SolidBrush(Color.White);
          }
          tg.FillPath(brush, path);
        }
        // The bitmap is drawn at the bounds origin, rounded away from zero, at its own pixel size
        // and with the color matrix applied.
        g.DrawImage(bitmap, new Rectangle((int)Math.Round(bounds.X, MidpointRounding.AwayFromZero), (int)Math.Round(bounds.Y, MidpointRounding.AwayFromZero), bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attr);
        bitmap.Dispose();
      }
    } //FillPathWithOpacity

    #endregion

    #region public methods

    /// <summary>
    /// Returns the camera's cached image if it has one. Otherwise it renders the referenced cell
    /// range of a SpreadWorksheet2 to a bitmap, stores it as PNG in an ImageBrush and caches that
    /// on the camera. An empty reference, another worksheet type or an invalid range falls back to
    /// the offline image, which is also stored as the camera's image.
    /// </summary>
    public GrapeCity.Drawing.ImageBrush DrawCamera(GrapeCity.Spreadsheet.Drawing.ICamera camera, int scrollX = 0, int scrollY = 0)
    {
      var cam = (GrapeCity.Spreadsheet.Drawing.Camera)camera;
      var img = cam.Image;
      if (img != null)
      {
        return img;
      }
      var reference = cam.Reference;
      if (!reference.IsEmpty)
      {
        var sheet = reference.Worksheet as SpreadWorksheet2;
        if (sheet != null)
        {
          var range = reference.Range;
          // The range is adjusted by RefineAccessibleRangeReference before the validity check and
          // rendering use it.
          sheet.RefineAccessibleRangeReference(ref range);
          if (sheet.IsValid(range))
          {
            // Found new image
            var bmp = FarPoint.Win.Spread.SpreadView.RenderToBitmap(
              sheet.SheetView,
              range.Row,
              range.Column,
              range.Row2,
              range.Column2,
              scrollX,
              scrollY,
              false,
              GrapeCity.Spreadsheet.WorksheetSubType.None,
              true);
            // When rendering yields no bitmap, img is still null here, so null is returned and
            // nothing is cached.
            if (bmp != null)
            {
              // The bitmap is released once its PNG bytes are in the stream, and the stream is
              // handed to the brush.
              var stream = ToPngStream(bmp);
              bmp.Dispose();
              img = new GrapeCity.Drawing.ImageBrush(stream, "image/png");
              cam.Image = img;
            }
            return img;
          }
        }
      }
      return (cam.Image = cam.OfflineImage);
    }

    /// <summary>
    /// Builds a FarPoint Sparkline for the same worksheet cell and paints it with its renderer into
    /// a rectangle of the given size at the origin of the current Graphics.
    /// </summary>
    public void DrawSparkline(GrapeCity.Spreadsheet.ISparkline sparkline, int x, int y, int width, int height)
    {
      var sparkline2 = (GrapeCity.Spreadsheet.Sparkline)sparkline;
      var sl = new FarPoint.Win.Spread.Sparkline(
        sparkline2.Worksheet.Sparklines, sparkline2.Row, sparkline2.Column);
      var renderer = sl.Renderer;
      if (renderer != null)
      {
        var prev = false;
        var gray = !ShowColor;
        // Without color, the renderer is switched to grayscale for this paint. The value returned
        // by GetSparklineGrayscale is kept and passed back afterward.
        if (gray)
        {
          prev = FarPoint.Win.Spread.SpreadView.GetSparklineGrayscale(renderer, true);
        }
        Graphics g = this.graphics;
        var er = renderer as ExcelBaseSparkLineRenderer;
        // Renderers that support a date axis paint their values through a SpreadCellPainter for
        // the sheet. The painter is told whether the sheet's RalraNo scale mode is ZoomDpiSupport.
        if (er != null && er.SupportsDateAxis)
        {
          var sheet = ((SpreadWorksheet2)sparkline2.Worksheet).SheetView;
          var context = new SpreadCellPainter(
            null,
            g,
            sheet, sheet.RalraNo.SpreadScaleMode == FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport,
            null,
            false);
          er.PaintSparklineValues(context, g, new Rectangle(0, 0, width, height), sl);
        }
        else
        {
          renderer.PaintSparkline(g, new Rectangle(0, 0, width, height), sl);
        }
        if (gray)
        {
          FarPoint.Win.Spread.SpreadView.GetSparklineGrayscale(renderer, prev);
        }
      }
    }

    /// <summary>
    /// The stream is rewound after saving so a reader starts at the first PNG byte; the caller owns
    /// the stream and must dispose it.
    /// </summary>
    internal static System.IO.MemoryStream ToPngStream(System.Drawing.Image image)
    {
      var ms = new MemoryStream();
      image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
      ms.Seek(0, System.IO.SeekOrigin.Begin);
      return ms;
    }

    public void DrawFocusRectangle(GrapeCity.Drawing.Rectangle drawRect)
    {
      // Coordinates and size are truncated to whole pixels.
      DrawFocusFrame(graphics, new Rectangle((int)drawRect.X, (int)drawRect.Y, (int)drawRect.Width, (int)drawRect.Height));
    }

    /// <summary>
    /// Draws the focus rectangle twice, the second one inset by one pixel on each side, giving a
    /// frame two pixels thick.
    /// </summary>
    internal static void DrawFocusFrame(Graphics g, Rectangle rc)
    {
      for (var i = 0; i < 2; i++)
      {
        ControlPaint.DrawFocusRectangle(g, rc);
        rc.Inflate(-1, -1);
      } // end for
    }

    public void DrawOptionButton(GrapeCity.Drawing.Rectangle bounds, GrapeCity.Spreadsheet.FormControls.ControlState state, bool check)
    {
      // Bounds are rounded before being truncated to integers, and a checked button adds the
      // Checked flag.
      bounds.Round();
      var x = (int)bounds.Left;
      var y = (int)bounds.Top;
      var width = (int)bounds.Width;
      var height = (int)bounds.Height;

      System.Windows.Forms.ButtonState gdiState = System.Windows.Forms.ButtonState.Normal;
      if (check)
      {
        gdiState |= System.Windows.Forms.ButtonState.Checked;
      }
      ControlPaint.DrawRadioButton(graphics, x, y, width, height, gdiState);
    }

    public void DrawCheckBox(GrapeCity.Drawing.Rectangle bounds, GrapeCity.Spreadsheet.FormControls.ControlState state, GrapeCity.Spreadsheet.FormControls.CheckState checkState)
    {
      System.Windows.Forms.ButtonState gdiState;
      // Pressed maps to Inactive and Hover to Pushed; any other state draws Normal. Checked adds
      // the Checked flag, while Indeterminate does not.
      switch (state)
      {
        case GrapeCity.Spreadsheet.FormControls.ControlState.Pressed:
          gdiState = System.Windows.Forms.ButtonState.Inactive;
          break;
        case GrapeCity.Spreadsheet.FormControls.ControlState.Hover:
          gdiState = System.Windows.Forms.ButtonState.Pushed;
          break;
        default:
          gdiState = System.Windows.Forms.ButtonState.Normal;
          break;
      }
      if (checkState == GrapeCity.Spreadsheet.FormControls.CheckState.Checked)
      {
        gdiState |= System.Windows.Forms.ButtonState.Checked;
      }

      bounds.Round();
      var r = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
      ControlPaint.DrawCheckBox(Canvas, r, gdiState);
      // for indeterminate state, DrawCheckBox() does not fill the rectangle - do it manually
      if (checkState == GrapeCity.Spreadsheet.FormControls.CheckState.Indeterminate)
      {
        // The checker fill sits inside a border scaled by zoom. At zoom 1.5 the border is 1.5 and
        // dif is 0, so the box moves in by 1 at the top-left and loses 3 in size, then shrinks by
        // 3 more on each side. A zoom above 2 uses the large checker pattern.
        var zoom = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
        var borderSize = (float)(1.0 * zoom);
        var dif = (int)(borderSize / 2.0f);
        var outer = new Rectangle(r.X + 1 + dif, r.Y + 1 + dif, r.Width - 2 - (int)borderSize, r.Height - 2 - (int)borderSize);
        var br = new HatchBrush(
          zoom <= 2 ? HatchStyle.SmallCheckerBoard : HatchStyle.LargeCheckerBoard,
          Color.Black,
          Color.White);
        var size = (int)(2.0 * zoom);
        outer.Inflate(-size, -size);
        Canvas.FillRectangle(br, outer);
      }
    }

    /// <summary>
    /// Measures a text body. The font is resolved, with theme fonts going through the workbook
    /// theme, and the body insets are removed from the constraint before the rich text is measured
    /// and added back after. Insets are rounded up as a pair, so 7.2 left plus 7.2 right counts as
    /// 15.
    /// </summary>
    public GrapeCity.Drawing.Size MeasureText(GrapeCity.Drawing.TextDocument doc, GrapeCity.Drawing.TextFormat format, GrapeCity.Drawing.Size constraint, bool hasAlignmentStyle = true)
    {
      var font = format.ToFont(workbook);
      if (font.ThemeFont != GrapeCity.Spreadsheet.ThemeFont.None)
      {
        workbook.Theme.GetRenderFont(workbook, ref font);
      }
      // Missing or empty text still has the height of one line, measured from a single space, but
      // zero width.
      if (doc == null || string.IsNullOrEmpty(doc.Text))
      {
        var size = MeasureText(" ", font, constraint);
        size.Width = 0d;
        return size;
      }

      var text = doc.ToRichText(workbook);
      var bodyPr = doc.BodyProperties;
      var isWrap = false;
      if (bodyPr != null)
      {
        bool nowrap = bodyPr.WrapText == false && bodyPr.HorizontalOverflow == GrapeCity.Drawing.TextOverflowType.Overflow,
             nooverflow = bodyPr.VerticalOverflow == GrapeCity.Drawing.TextOverflowType.Overflow;
        // When the body does not wrap and overflows horizontally, or when it overflows vertically,
        // the matching constraint is made negative and isWrap is set. MeasureTextString gives the
        // same negative sign to non-wrapping widths. Otherwise wrapping follows WrapText.
        if (nowrap || nooverflow)
        {
          if (nowrap && constraint.Width > 0) constraint.Width = -constraint.Width;
          if (nooverflow && constraint.Height > 0) constraint.Height = -constraint.Height;
          isWrap = true;
        }
        else if (bodyPr != null && !nowrap)
        {
          if (bodyPr.WrapText) isWrap = true;
        }
      }

      var insets = bodyPr != null ? System.Math.Ceiling(bodyPr.InsetLeft + bodyPr.InsetRight) : 0;
      var insett = bodyPr != null ? System.Math.Ceiling(bodyPr.InsetTop + bodyPr.InsetBottom) : 0;
      constraint.Width -= insets;
      constraint.Height -= insett;
      // Either of the two VerticalText values compared here measures with rotation 255, which the
      // measuring methods pass through unchanged. Otherwise the body rotation is used, or 0
      // without body properties.
      var verticalText = bodyPr != null && ((int)bodyPr.VerticalText == int.MinValue || (int)bodyPr.VerticalText == int.MinValue + 1);
      var rotation = bodyPr != null ? verticalText ? 255 : bodyPr.Rotation : 0;
      var size2 = MeasureRichText(text, font, constraint, isWrap, rotation, true, hasAlignmentStyle);
      return new GrapeCity.Drawing.Size(size2.Width + insets, size2.Height + insett);
    }

    public GrapeCity.Drawing.Size MeasureText(GrapeCity.Spreadsheet.RichText text, GrapeCity.Spreadsheet.Font font, GrapeCity.Drawing.Size constraint, bool wrap)
    {
      // Measures at rotation 0 without ignoring multi-line indents.
      return MeasureRichText(text, font, constraint, wrap, 0d, false, true);
    }

    /// <summary>
    /// Callback for ToGdiFont: it scales the font size by zoom unless zoom is 1, then asks
    /// windowsGraphics for a Windows font at the given rotation.
    /// </summary>
    private IDisposable GetZoomedWindowsFont(GrapeCity.Spreadsheet.Font font, GrapeCity.Spreadsheet.Workbook wb, float zoom, IDisposable fontCache, int rotation)
    {
      if (zoom != 1)
      {
        font.Size = GrapeCity.Native.WindowsGraphics.ZoomFontSize(font.Size, zoom);
      }
      return windowsGraphics.GetWindowsFont(font, rotation, true);
    }

    /// <summary>
    /// Measures rich text, taking a quick path when the text has one effective font and the
    /// formatted rich-text path otherwise. A null text always takes the rich path.
    /// </summary>
    private GrapeCity.Drawing.Size MeasureRichText(GrapeCity.Spreadsheet.RichText text, GrapeCity.Spreadsheet.Font defaultFont, GrapeCity.Drawing.Size constraint, bool wrap, double rotation, bool ignoreMultipleLinesIndent, bool hasAlignmentStyle = true)
    {
      if (windowsGraphics == null) return GrapeCity.Drawing.Size.Empty;
      if (text != null)
      {
        var cnt = text.RunCount;
        var isPlain = false;
        var font1 = default(GrapeCity.Spreadsheet.Font);
        int start1, length1;
        // The text counts as plain when there are no runs, or when one run covers the whole text.
        // With ignoreMultipleLinesIndent it is also plain when every run starts where the previous
        // one ended and has the first run's font; a gap or a font change stops the scan.
        switch (cnt)
        {
          case 0:
            font1 = defaultFont;
            isPlain = true;
            break;

          case 1:
            text.GetRun(0, out start1, out length1, out font1);
            // The single run's font is merged with the default font before use.
            font1.Merge(defaultFont, true);
            isPlain = start1 == 0 && length1 == text.Text.Length;
            break;

          default:
            if (ignoreMultipleLinesIndent)
            {
              isPlain = true;
              text.GetRun(0, out start1, out length1, out font1);
              for (var i = 1; i < cnt; i++)
              {
                int s, l;
                GrapeCity.Spreadsheet.Font curfont;
                text.GetRun(i, out s, out l, out curfont);
                if (s != start1 + length1 || !curfont.Equals(font1))
                {
                  isPlain = false;
                  break;
                }
                length1 += l;
              }
            }
            break;
        }

        if (isPlain)
        {
          // Draw RTF text as the normal text.
          if (font1.ThemeFont != GrapeCity.Spreadsheet.ThemeFont.None)
          {
            workbook.Theme.GetRenderFont(workbook, ref font1);
          }
          // Wrapping is requested as Center, which MeasureTextString turns into word breaking or
          // default flags.
          var textFormat = wrap ? GrapeCity.Drawing.DrawingTextFormat.Center : GrapeCity.Drawing.DrawingTextFormat.Default;
          var zoom = ZoomScale;
          // A rotation other than 0 or the 255 marker is handed to ToGdiFont along with
          // GetZoomedWindowsFont, the zoom and the negated angle. The string is then measured at
          // rotation 0 and zoom 1.
          if (rotation != 0 && rotation != 255)
          {
            font1.ToGdiFont(
              workbook,
              GetZoomedWindowsFont,
              (float)zoom,
              -(int)rotation);
            rotation = 0;
            zoom = 1.0;
          }
          return MeasureTextString(text.Text, font1, zoom, constraint, textFormat, rotation, ignoreMultipleLinesIndent, hasAlignmentStyle);
        }
      }

      // Complicated method. It's very slow.
      var result = GrapeCity.Spreadsheet.FormatResult.Create(text);
      var paintingData = GrapeCity.Native.WindowsGraphics.TextPaintingData.Empty;
      paintingData.Font = defaultFont;
      paintingData.ZoomFactor = (float)ZoomScale;
      // WindowsGraphics.GetWindowsFont() uses an angle, which is reversed to Spread4
      paintingData.TextRotation = (rotation == 255) ? (int)rotation : (-(int)rotation);
      paintingData.IgnoreMultipleLinesIndent = ignoreMultipleLinesIndent;

      // Wrapping maps to word breaking, and no wrapping to NoWrap.
      var flags = wrap ? GrapeCity.Native.TextFormatFlags.WordBreak : GrapeCity.Native.TextFormatFlags.NoWrap;
      // At a quarter turn, width and height trade places. A constraint of (100, 50) with wrapping
      // becomes width -50 and height 100, keeping the sign of the old width; without wrapping only
      // the width changes, to -50.
      if (rotation == 90 || rotation == -90)
      {
        var oldWidth = constraint.Width;
        var oldHeight = constraint.Height;
        if (wrap)
        {
          constraint.Height = (oldWidth < 0) ? (-System.Math.Abs(oldWidth)) : System.Math.Abs(oldWidth);
        }
        constraint.Width = -System.Math.Abs(oldHeight);
      }
      
      GrapeCity.Drawing.SizeInt sz;
      // While printing, the native measurement is bracketed by StartGdiPrinting and
      // StopGdiPrinting. The constraint is truncated to integers in both cases.
      if (IsPrinting)
      {
        windowsGraphics.StartGdiPrinting();
        sz = windowsGraphics.MeasureText(workbook, ref result, new GrapeCity.Drawing.SizeInt((int)constraint.Width, (int)constraint.Height), ref paintingData, flags);
        windowsGraphics.StopGdiPrinting();
      }
      else
      {
        sz = windowsGraphics.MeasureText(workbook, ref result, new GrapeCity.Drawing.SizeInt((int)constraint.Width, (int)constraint.Height), ref paintingData, flags);
      }
      return new GrapeCity.Drawing.Size(sz.Width, sz.Height);
    }

    public GrapeCity.Drawing.Size MeasureText(string text, GrapeCity.Spreadsheet.Font font, GrapeCity.Drawing.Size constraint, GrapeCity.Drawing.DrawingTextFormat textFormat = GrapeCity.Drawing.DrawingTextFormat.Default, double rotation = 0)
    {
      // Measures a single-font string at the current ZoomScale.
      return MeasureTextString(text, font, ZoomScale, constraint, textFormat, rotation, false, true);
    }

    private GrapeCity.Drawing.Size MeasureTextString(string text, GrapeCity.Spreadsheet.Font defaultFont, double zoom, GrapeCity.Drawing.Size constraint, GrapeCity.Drawing.DrawingTextFormat textFormat = GrapeCity.Drawing.DrawingTextFormat.Default, double rotation = 0, bool ignoreMultipleLinesIndent = false, bool hasAlignmentStyle = true)
    {
      // Measures a string in one font through windowsGraphics, choosing the flags and constraint
      // signs from textFormat and rotation.
      if (windowsGraphics == null) return GrapeCity.Drawing.Size.Empty;
      // Draw RTF text as the normal text.
      var result = GrapeCity.Spreadsheet.FormatResult.Create(text, GrapeCity.Spreadsheet.DisplayValueStyle.Default, GrapeCity.Spreadsheet.FormatColorEnum.Black);
      var paintingData = GrapeCity.Native.WindowsGraphics.TextPaintingData.Empty;
      paintingData.Font = defaultFont;
      paintingData.ZoomFactor = (float)zoom;
      paintingData.IgnoreMultipleLinesIndent = ignoreMultipleLinesIndent;
      // WindowsGraphics.GetWindowsFont() uses an angle, which is reversed to Spread4
      if (((long)textFormat & VerticalTextFormat) == VerticalTextFormat)
      {
        paintingData.TextRotation = 255;
      }
      else
      {
        paintingData.TextRotation = (rotation == 255) ? (int)rotation : (-(int)rotation);
      }
      

      // Center means wrapping: with an alignment style no flags are set, and without one word
      // breaking is used. Without Center the text is not wrapped.
      var isCenter = (textFormat & GrapeCity.Drawing.DrawingTextFormat.Center) != 0;
      var flags = isCenter ? hasAlignmentStyle ? default(GrapeCity.Native.TextFormatFlags) : GrapeCity.Native.TextFormatFlags.WordBreak : GrapeCity.Native.TextFormatFlags.NoWrap;
      var dW = (int)constraint.Width;
      var dH = (int)constraint.Height;
      // Same quarter-turn swap as in MeasureRichText: (100, 50) with Center becomes dW -50 and dH
      // 100.
      if (rotation == 90 || rotation == -90)
      {
        if (isCenter)
        {
          dH = (dW < 0) ? (-(int)System.Math.Abs(constraint.Width)) : ((int)System.Math.Abs(constraint.Width));
        }
        dW = -(int)System.Math.Abs(constraint.Height);
      }
      // A positive width without Center is negated, so 120 becomes -120.
      if (!isCenter && dW > 0)
      {
        dW = -dW;
      }
      GrapeCity.Drawing.SizeInt sz;
      if (IsPrinting)
      {
        windowsGraphics.StartGdiPrinting();
        sz = windowsGraphics.MeasureText(workbook, ref result, new GrapeCity.Drawing.SizeInt(dW, dH), ref paintingData, flags);
        windowsGraphics.StopGdiPrinting();
      }
      else
      {
        sz = windowsGraphics.MeasureText(workbook, ref result, new GrapeCity.Drawing.SizeInt(dW, dH), ref paintingData, flags);
      }
      return new GrapeCity.Drawing.Size(sz.Width, sz.Height);
    }

    public bool ShouldPaintChildren(GrapeCity.Drawing.IVisualShape shape)
    {
      // Always true, so children are always painted.
      return true;
    }

    public GrapeCity.Drawing.IVisualShape CreateVisualShape(GrapeCity.Spreadsheet.Drawing.IShape shape, GrapeCity.Drawing.Size size)
    {
      // Wraps the shape in a ShapeVisual at the context's DpiX, with bounds at the origin and the
      // given size.
      var newShape = new ShapeVisual((GrapeCity.Spreadsheet.Drawing.Shape)shape, DpiX);
      newShape.Bounds = new GrapeCity.Drawing.Rectangle(new GrapeCity.Drawing.Point(default(double), default(double)), size);
      return newShape;
    }
    #endregion
}
