/*
 * Turns chart style objects (Line, Fill, Marker) into GDI+ pens and brushes and draws chart
 * primitives with them: clipped lines, rectangles, tapered bars, box faces, arc bands, ellipses,
 * rings, markers, error bars and text. It also holds hit tests, label box layout and the tree-node
 * sort and prune routines. Most drawing methods get a pen from CreatePen (sometimes styled by
 * ApplyLineStyle) or a brush from CreateBrush or CreateBoundsBrush, draw, and dispose the pen or
 * brush before returning. Widths and gaps given in points reach device units through ToPointsX and
 * ToPointsY, which read the Graphics page transform and DPI. The only mutable shared state is the
 * pair of segment counts that sets how finely arcs and ellipses are split into straight pieces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using FarPoint.Win.Chart;

internal static class ChartDrawingHelpers
{
  /// <summary>
  /// Each of these getters builds its value on every read; none of them is read by the code in this
  /// class.
  /// </summary>
  public static float DefaultLineWidth { get { return 1.5f; } }
  public static float DefaultGapSize { get { return 25f; } }
  /// <summary>
  /// An opaque mid gray with all three channels set to 0xa6.
  /// </summary>
  public static Color DisabledColor { get { return Color.FromArgb(0xa6, 0xa6, 0xa6); } }
  public static Color DefaultFillColor { get { return Color.White; } }
  public static Color BackgroundColor { get { return Color.White; } }
  public static float HairlineWidth { get { return 0.75f; } }

  /// <summary>
  /// Orders a node's children by TotalValue from largest to smallest, then does the same for every
  /// descendant, depth first, so each level of the subtree ends up sorted.
  /// </summary>
  internal static void SortNodesByTotalDesc(ChartTreeNode node)
  {
    // NodeDescendingComparer puts null entries first, then higher TotalValue before lower, and
    // breaks ties by ascending PointIndex.
    node.ChildNodes.Sort(new ChartDrawingHelpers.NodeDescendingComparer());

    //ソートした要素の子要素を再帰的にソートする
    for (int i = 0; i < node.ChildNodes.Count; i++)
    {
      SortNodesByTotalDesc(node.ChildNodes[i]);
    }
  }

  /// <summary>
  /// Prunes children whose Value and TotalValue are both exactly 0.0, going through the whole
  /// subtree below the node passed in; that node itself is never removed.
  /// </summary>
  internal static void RemoveEmptyNodes(ChartTreeNode node)
  {
    // Walking backwards means that removing child j only shifts entries that have already been
    // visited, so no sibling is skipped.
    int i = node.ChildNodes.Count;
    for (int j = i - 1; j >= 0; j--)
    {
      FarPoint.Win.Chart.ChartTreeNode child = node.ChildNodes[j];
      if (child.ChildNodes.Count > 0)
      {
        // Grandchildren are pruned before the child is tested. TotalValue is not recomputed here,
        // so a child with Value 0 and TotalValue 5 stays even after all of its own children are
        // removed.
        RemoveEmptyNodes(child);
      }
      // Both values must be zero. A child with Value 0 but a nonzero TotalValue keeps its place,
      // and so does one with Value 3 and TotalValue 0.
      if (child.Value == 0.0 && child.TotalValue == 0.0)
      {
        node.ChildNodes.Remove(child);
      }
    }
  }


  /// <summary>
  /// Mirror of SortNodesByTotalDesc: smallest TotalValue first at each level, ties broken by
  /// ascending PointIndex, with null entries moved to the end.
  /// </summary>
  internal static void SortNodesByTotalAsc(ChartTreeNode node)
  {
    node.ChildNodes.Sort(new ChartDrawingHelpers.NodeAscendingComparer());

    //ソートした要素の子要素を再帰的にソートする
    for (int i = 0; i < node.ChildNodes.Count; i++)
    {
      SortNodesByTotalAsc(node.ChildNodes[i]);
    }
  }

  /// <summary>
  /// Only NaN is rejected. Infinite coordinates and negative widths or heights still count as
  /// valid.
  /// </summary>
  internal static bool IsValidRect(RectangleF rect)
  {
    return !float.IsNaN(rect.Top) &&
      !float.IsNaN(rect.Left) &&
      !float.IsNaN(rect.Width) &&
      !float.IsNaN(rect.Height);
  }

  /// <summary>
  /// When grayscale is false, the original fill is returned unchanged. Fill kinds that are not listed are
  /// also returned as they are.
  /// </summary>
  public static Fill ToGrayscaleFill(Fill fill, bool grayscale)
  {
    if (grayscale)
    {
      if (fill is SolidFill)
      {
        SolidFill solidFill = (fill as SolidFill);
        // Each branch builds a new fill object, so the fill passed in keeps its colors and the
        // caller can go on using it.
        return new SolidFill(FarPoint.Win.ElementWindowless.ToGrayscale(solidFill.Color));
      }
      if (fill is GradientFill)
      {
        GradientFill gradientFill = (fill as GradientFill);
        // The gradient direction (Style) is copied across unchanged; only the two end colors are
        // converted.
        return new GradientFill(
          FarPoint.Win.ElementWindowless.ToGrayscale(gradientFill.Color0),
          FarPoint.Win.ElementWindowless.ToGrayscale(gradientFill.Color1),
          gradientFill.Style);
      }
      if (fill is ImageFill)
      {
        ImageFill imageFill = (fill as ImageFill);
        Image image = FarPoint.Win.ElementWindowless.ToGrayscale(imageFill.Image);
        return new ImageFill(image);
      }
    }
    return fill;
  }

  /// <summary>
  /// Same contract as ToGrayscaleFill: with grayscale false, or for a line kind not tested here,
  /// the same Line instance is returned.
  /// </summary>
  public static Line ToGrayscaleLine(Line line, bool grayscale)
  {
    if (grayscale)
    {
      // EnhancedSolidLine is tested before SolidLine. If an EnhancedSolidLine would also pass the
      // SolidLine test, this order keeps its compound, dash, cap, join and arrow settings instead
      // of reducing it to color and width.
      if (line is EnhancedSolidLine)
      {
        EnhancedSolidLine enhancedSolidLine = (line as EnhancedSolidLine);
        return new EnhancedSolidLine(
          FarPoint.Win.ElementWindowless.ToGrayscale(enhancedSolidLine.Color),
          enhancedSolidLine.Width,
          enhancedSolidLine.CompoundType,
          enhancedSolidLine.DashType,
          enhancedSolidLine.CapType,
          enhancedSolidLine.JoinType,
          enhancedSolidLine.BeginArrowType,
          enhancedSolidLine.EndArrowType,
          enhancedSolidLine.BeginArrowSize,
          enhancedSolidLine.EndArrowSize);
      }
      if (line is SolidLine)
      {
        SolidLine solidLine = (line as SolidLine);
        return new SolidLine(
          FarPoint.Win.ElementWindowless.ToGrayscale(solidLine.Color),
          solidLine.Width);
      }
    }
    return line;
  }

  /// <summary>
  /// Converts a length in points to page units along X. It first converts points to device pixels
  /// (value * DpiX / 72) and then pixels to page units, using the page X of the device point (1,1)
  /// as the page-per-device scale.
  /// </summary>
  public static float ToPointsX(Graphics graphics, float value)
  {
    PointF[] array = new PointF[]
      {
        new PointF(1f, 1f)
      };
    // TransformPoints takes the destination space first, so this maps the point from device space
    // into page space.
    graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.Device, array);
    // Example: PageUnit Pixel, no world transform, DpiX 96. The point stays (1,1), so 0.75 pt
    // becomes 0.75 * 1 * 96 / 72 = 1 unit and 2.25 pt becomes 3 units.
    return value * array[0].X * graphics.DpiX / 72f;
  }
  /// <summary>
  /// Y counterpart of ToPointsX. It uses DpiY and the Y of the transformed point, so non-square DPI
  /// or a non-uniform page scale is handled per axis.
  /// </summary>
  public static float ToPointsY(Graphics graphics, float value)
  {
    PointF[] array = new PointF[]
      {
        new PointF(1f, 1f)
      };
    graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.Device, array);
    return value * array[0].Y * graphics.DpiY / 72f;
  }
  /// <summary>
  /// Inverse of ToPointsX: (1,1) goes from page space to device space to give device units per page
  /// unit, and pixels are then converted to points with 72 / DpiX. With PageUnit Pixel at 96 DPI, 3
  /// units become 2.25 pt.
  /// </summary>
  public static float FromPointsX(Graphics graphics, float value)
  {
    PointF[] array = new PointF[]
      {
        new PointF(1f, 1f)
      };
    graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, array);
    return value * array[0].X * 72f / graphics.DpiX;
  }
  /// <summary>
  /// Inverse of ToPointsY. It uses DpiY and the page-to-device scale along Y.
  /// </summary>
  public static float FromPointsY(Graphics graphics, float value)
  {
    PointF[] array = new PointF[]
      {
        new PointF(1f, 1f)
      };
    graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, array);
    return value * array[0].Y * 72f / graphics.DpiY;
  }

  /// <summary>
  /// Builds a plain pen for a Line. Only the color and width are set here; dash, compound, cap,
  /// join and arrow settings come later from ApplyLineStyle, when a caller asks for them. The
  /// caller owns the pen and must dispose it.
  /// </summary>
  internal static Pen CreatePen(Graphics graphics, Line line)
  {
    // NoLine still yields a pen, one with Color.Empty (alpha 0), so callers can draw without a
    // branch and nothing shows.
    if (line is NoLine)
    {
      return new Pen(Color.Empty, 1f);
    }
    if (line is SolidLine)
    {
      SolidLine solidLine = (SolidLine)line;
      // SolidLine.Width is in points and becomes page units through ToPointsX. Only the X scale is
      // used, even for vertical strokes.
      return new Pen(solidLine.Color, ChartDrawingHelpers.ToPointsX(graphics, solidLine.Width));
    }
    // Any other line kind, including a null line, which fails every type test, falls back to a
    // black 0.75 pt pen.
    return new Pen(Color.Black, ChartDrawingHelpers.ToPointsX(graphics, 0.75f));
  }

  /// <summary>
  /// Builds a brush whose gradient or image spans the box between two corners given in any order.
  /// The swaps give CreateBrush a rectangle with non-negative width and height, because CreateBrush
  /// treats a zero or negative size as "no room" and falls back to a solid color.
  /// </summary>
  private static Brush CreateBoundsBrush(Fill fill, float x1, float y1, float x2, float y2)
  {
    if (x1 > x2)
    {
      float num = x1;
      x1 = x2;
      x2 = num;
    }
    if (y1 > y2)
    {
      float num2 = y1;
      y1 = y2;
      y2 = num2;
    }
    return ChartDrawingHelpers.CreateBrush(fill, new RectangleF(x1, y1, x2 - x1, y2 - y1));
  }

  /// <summary>
  /// Turns a Fill into a brush laid out over rect. The rectangle matters only for gradients and
  /// images; solid and empty fills ignore it. A null fill matches none of the type tests and gets a
  /// white brush. The caller disposes the result.
  /// </summary>
  public static Brush CreateBrush(Fill fill, RectangleF rect)
  {
    if (fill is NoFill)
    {
      // Color.Empty has alpha 0, so a NoFill brush paints nothing visible.
      return new SolidBrush(Color.Empty);
    }
    if (fill is SolidFill)
    {
      SolidFill solidFill = (SolidFill)fill;
      return new SolidBrush(solidFill.Color);
    }
    if (fill is GradientFill)
    {
      GradientFill gradientFill = (GradientFill)fill;
      // LinearGradientBrush needs a rectangle with positive width and height; degenerate
      // rectangles skip straight to the solid Color0 fallback below.
      if (rect.Width > 0f && rect.Height > 0f)
      {
        try
        {
          switch (gradientFill.Style)
          {
            case GradientStyle.Horizontal:
              return new LinearGradientBrush(rect, gradientFill.Color0, gradientFill.Color1, LinearGradientMode.Horizontal);
            case GradientStyle.Vertical:
              return new LinearGradientBrush(rect, gradientFill.Color0, gradientFill.Color1, LinearGradientMode.Vertical);
            case GradientStyle.ForwardDiagonal:
              return new LinearGradientBrush(rect, gradientFill.Color0, gradientFill.Color1, LinearGradientMode.ForwardDiagonal);
            case GradientStyle.BackwardDiagonal:
              return new LinearGradientBrush(rect, gradientFill.Color0, gradientFill.Color1, LinearGradientMode.BackwardDiagonal);
            // A style outside the four listed gets plain white rather than either gradient color.
            default:
              return new SolidBrush(Color.White);
          }
        }
        catch (OutOfMemoryException)
        {
          // GDI+ reports some invalid brush arguments as OutOfMemoryException; in that case the
          // gradient is replaced by its start color.
          return new SolidBrush(gradientFill.Color0);
        }
      }
      return new SolidBrush(gradientFill.Color0);
    }
    else
    {
      if (fill is ImageFill)
      {
        ImageFill imageFill = (ImageFill)fill;
        Image image = null;
        try
        {
          // Any exception while preparing the image is swallowed and leaves image null, which
          // makes the method return the white brush at the end. A zero or negative rect size also
          // leaves image null.
          if (rect.Width > 0f && rect.Height > 0f)
          {
            float num = ChartDrawingHelpers.ClampCoordinate(rect.Width);
            float num2 = ChartDrawingHelpers.ClampCoordinate(rect.Height);
            // A side larger than 20000 is clamped, and the image is first resized to the clamped
            // size, rounded up. Example: a 30000 x 100 rect gives a 20000 x 100 copy, which the
            // scale below stretches by a further 1.5 in X.
            if (num != rect.Width || num2 != rect.Height)
            {
              image = ChartHelpers.ResizeImage(imageFill.Image, (int)Math.Ceiling((double)num), (int)Math.Ceiling((double)num2));
            }
            else
            {
              image = imageFill.Image;
            }
          }
        }
        catch
        {
        }
        if (image != null)
        {
          // The brush tiles the image. The two transforms below map one tile exactly onto rect.
          TextureBrush textureBrush = new TextureBrush(image);
          textureBrush.TranslateTransform(rect.X, rect.Y);
          // With the default prepend order the scale is applied before the translation: the image
          // is stretched to rect's size and then moved to rect's corner. Example: a 50 x 50 image
          // and a 200 x 100 rect give scale factors 4 and 2.
          textureBrush.ScaleTransform(rect.Width / image.Width, rect.Height / image.Height);
          // Only a resized copy made above is disposed here. The image owned by the ImageFill is
          // left alone.
          if (image != imageFill.Image)
          {
            image.Dispose();
          }
          return textureBrush;
        }
      }
      return new SolidBrush(Color.White);
    }
  }

  /// <summary>
  /// Builds a brush shaped to a GraphicsPath. Gradients become a PathGradientBrush over the path's
  /// own points; images become a texture placed at the path's first point and rotated by angle.
  /// Other fills fall through to CreateBrush with an empty rectangle.
  /// </summary>
  public static Brush CreatePathBrush(Fill fill, SizeF size, float angle, GraphicsPath path)
  {
    bool flag = fill is GradientFill;
    // Only evaluated as an image test when the fill is not a gradient, so at most one of the two
    // flags is true.
    bool flag2 = !flag && fill is ImageFill;
    if (flag)
    {
      PointF[] pathPoints = path.PathPoints;
      int i = pathPoints.Length;
      GradientFill gradientFill = (GradientFill)fill;
      // One surround color per path point, but only indices 0 to 3 are written, so the path must
      // have at least four points. Points past the fourth keep the default color, which is
      // Color.Empty.
      Color[] array = new Color[i];
      // Channel-wise average of the two colors, fully opaque because FromArgb with three arguments
      // sets alpha to 255. Example: red (255,0,0) and blue (0,0,255) give (127,0,127).
      Color value = Color.FromArgb((gradientFill.Color0.R + gradientFill.Color1.R) / 2, (gradientFill.Color0.G + gradientFill.Color1.G) / 2, (gradientFill.Color0.B + gradientFill.Color1.B) / 2);
      switch (gradientFill.Style)
      {
        // For a path that runs top-left, top-right, bottom-right, bottom-left, points 0 and 3 form
        // the left edge and points 1 and 2 the right edge. That gives Color0 on the left and
        // Color1 on the right.
        case GradientStyle.Horizontal:
          array[3] = (array[0] = gradientFill.Color0);
          array[2] = (array[1] = gradientFill.Color1);
          break;
        // With the same point order, points 0 and 1 are the top edge and points 2 and 3 the bottom
        // edge, which gives a top-to-bottom blend.
        case GradientStyle.Vertical:
          array[1] = (array[0] = gradientFill.Color0);
          array[3] = (array[2] = gradientFill.Color1);
          break;
        // The diagonal styles put the two colors on opposite corners and the average on the other
        // two, so the blend runs corner to corner.
        case GradientStyle.ForwardDiagonal:
          array[0] = gradientFill.Color0;
          array[2] = gradientFill.Color1;
          array[3] = (array[1] = value);
          break;
        case GradientStyle.BackwardDiagonal:
          array[1] = gradientFill.Color0;
          array[3] = gradientFill.Color1;
          array[2] = (array[0] = value);
          break;
        // An unlisted style leaves every surround color empty, and only the center shows the
        // average color.
        default:
          break;
      }
      PathGradientBrush pathGradientBrush = new PathGradientBrush(pathPoints);
      // The center takes the average color in every style, so the blend meets in the middle of the
      // shape.
      pathGradientBrush.CenterColor = value;
      pathGradientBrush.SurroundColors = array;
      pathGradientBrush.WrapMode = WrapMode.TileFlipX;
      return pathGradientBrush;
    }
    else
    {
      if (flag2)
      {
        PointF[] pathPoints2 = path.PathPoints;
        // The texture is laid out over a rect of the given size at the origin. Rotation and
        // placement at the path start are then appended after CreateBrush's own scale and
        // translation.
        Brush brush = ChartDrawingHelpers.CreateBrush(fill, new RectangleF(PointF.Empty, size));
        TextureBrush textureBrush = brush as TextureBrush;
        if (textureBrush == null)
        {
          // CreateBrush hands back a solid brush when the image could not be prepared, for example
          // with a zero size. That brush is returned without rotation or placement.
          return brush;
        }
        if (angle != 0f)
        {
          // Append order applies the rotation after the texture has been scaled to size, turning
          // it about the origin before it is moved to the path start.
          textureBrush.RotateTransform(angle, MatrixOrder.Append);
        }
        textureBrush.TranslateTransform(pathPoints2[0].X, pathPoints2[0].Y, MatrixOrder.Append);
        // Clamp stops the image from tiling past its one copy, so the area outside it is left
        // unpainted by the texture.
        textureBrush.WrapMode = WrapMode.Clamp;
        return textureBrush;
      }
      // Reached for solid, empty and unknown fills. None of these read the rectangle, so
      // Rectangle.Empty is harmless here.
      return ChartDrawingHelpers.CreateBrush(fill, Rectangle.Empty);
    }
  }

  public static Brush CreateImageBrush(ImageFill a, RectangleF b, float c)
  {
    return null;
  }

  public static bool IsPointNearSegment(float x, float y, float x1, float y1, float x2, float y2)
  {
    // num3 is the projection of the point onto the segment from (x1,y1) to (x2,y2), given as a
    // fraction of the segment's length. Below 0 it clamps to the start point and above 1 to the
    // end point. A zero-length segment divides by zero here.
    float num = (x - x1) * (x2 - x1) + (y - y1) * (y2 - y1);
    float num2 = (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1);
    float num3 = num / num2;
    float num4;
    float num5;
    // Hit tolerance: the point counts as near when it is closer than 3 units, measured in the same
    // coordinates as the inputs.
    float num6 = 3f;
    if (num3 < 0f)
    {
      num4 = x1;
      num5 = y1;
    }
    else
    {
      if (num3 > 1f)
      {
        num4 = x2;
        num5 = y2;
      }
      else
      {
        num4 = x1 + num3 * (x2 - x1);
        num5 = y1 + num3 * (y2 - y1);
      }
    }
    // Example: segment (0,0)-(10,0) and point (5,2) give num3 = 50 / 100 = 0.5, a nearest point of
    // (5,0) and a distance of 2, which is under 3, so true. The point (12,0) gives num3 = 1.2,
    // clamps to (10,0) at distance 2, and is also true.
    return (float)Math.Sqrt((double)((num4 - x) * (num4 - x) + (num5 - y) * (num5 - y))) < num6;
  }

  /// <summary>
  /// A pen holds a separate cap for each end. atStart picks which end gets the custom shape, and
  /// LineCap.Custom has to be set for that shape to be used.
  /// </summary>
  private static void SetCustomCap(Pen pen, CustomLineCap cap, bool atStart)
  {
    if (atStart)
    {
      pen.StartCap = LineCap.Custom;
      pen.CustomStartCap = cap;
      return;
    }
    pen.EndCap = LineCap.Custom;
    pen.CustomEndCap = cap;
  }
  /// <summary>
  /// Filled arrowhead. AdjustableArrowCap takes width then height, both in multiples of the pen
  /// width, so the cap grows with thicker lines.
  /// </summary>
  private static void SetArrowCap(Pen pen, float baseSize, float lengthStep, float widthStep, bool atStart)
  {
    AdjustableArrowCap adjustableArrowCap = new AdjustableArrowCap(baseSize + lengthStep, baseSize + widthStep);
    adjustableArrowCap.SetStrokeCaps (LineCap.Round, LineCap.Round);
    ChartDrawingHelpers.SetCustomCap(pen, adjustableArrowCap, atStart);
  }
  /// <summary>
  /// Filled diamond centred on the line end, with half-extents of baseSize + lengthStep along X and
  /// baseSize + widthStep along Y, in cap units that scale with the pen width. The point list goes
  /// around the same diamond twice.
  /// </summary>
  private static void SetDiamondCap(Pen pen, float baseSize, float lengthStep, float widthStep, bool atStart)
  {
    PointF[] pts = new PointF[]
      {
        new PointF(- baseSize - lengthStep, 0f),
        new PointF(0f, baseSize + widthStep),
        new PointF(baseSize + lengthStep, 0f),
        new PointF(0f, - baseSize - widthStep),
        new PointF(- baseSize - lengthStep, 0f),
        new PointF(0f, baseSize + widthStep),
        new PointF(baseSize + lengthStep, 0f),
        new PointF(0f, - baseSize - widthStep)
      };
    GraphicsPath graphicsPath = new GraphicsPath();
    graphicsPath.AddPolygon(pts);
    // Passing the path as the first argument makes it a fill path, so the diamond is painted solid
    // rather than outlined.
    CustomLineCap customLineCap = new CustomLineCap(graphicsPath, null);
    customLineCap.SetStrokeCaps (LineCap.Round, LineCap.Round);
    ChartDrawingHelpers.SetCustomCap(pen, customLineCap, atStart);
  }
  /// <summary>
  /// Filled ellipse centred on the line end, baseSize + lengthStep wide and baseSize + widthStep
  /// high, in pen-width units.
  /// </summary>
  private static void SetOvalCap(Pen pen, float baseSize, float lengthStep, float widthStep, bool atStart)
  {
    RectangleF rect = new RectangleF(-(baseSize + lengthStep) / 2f, -(baseSize + widthStep) / 2f, baseSize + lengthStep, baseSize + widthStep);
    GraphicsPath graphicsPath = new GraphicsPath();
    graphicsPath.AddArc(rect, 0f, 360f);
    CustomLineCap customLineCap = new CustomLineCap(graphicsPath, null);
    customLineCap.SetStrokeCaps (LineCap.Round, LineCap.Round);
    ChartDrawingHelpers.SetCustomCap(pen, customLineCap, atStart);
  }
  /// <summary>
  /// Like SetArrowCap, but the third argument false draws the arrowhead as an outline instead of
  /// filling it.
  /// </summary>
  private static void SetOpenArrowCap(Pen pen, float baseSize, float lengthStep, float widthStep, bool atStart)
  {
    AdjustableArrowCap adjustableArrowCap = new AdjustableArrowCap(baseSize + lengthStep, baseSize + widthStep, false);
    adjustableArrowCap.SetStrokeCaps (LineCap.Round, LineCap.Round);
    ChartDrawingHelpers.SetCustomCap(pen, adjustableArrowCap, atStart);
  }
  /// <summary>
  /// Swept-back arrowhead. The tip sits at (0,1), the two barbs at (±(1 + b), -1.8 - c) and the
  /// notch between them at y = -1 - c/3, so b widens the head and c lengthens it and deepens the
  /// notch. As in the diamond, the outline is listed twice.
  /// </summary>
  private static void SetStealthCap(Pen pen, float b, float c, bool atStart)
  {
    float num = 1f;
    float num2 = 1.8f * num;
    PointF[] pts = new PointF[]
      {
        new PointF(- num - b, - num2 - c),
        new PointF(0f, num),
        new PointF(num + b, - num2 - c),
        new PointF(0f, - num - c / 3f),
        new PointF(- 0.1f, - num - c / 3f),
        new PointF(- num - b, - num2 - c),
        new PointF(0f, num),
        new PointF(num + b, - num2 - c),
        new PointF(0f, - num - c / 3f),
        new PointF(- 0.1f, - num - c / 3f),
        new PointF(- num - b, - num2 - c)
      };
    GraphicsPath graphicsPath = new GraphicsPath();
    graphicsPath.AddPolygon(pts);
    CustomLineCap customLineCap = new CustomLineCap(graphicsPath, null);
    customLineCap.SetStrokeCaps (LineCap.Round, LineCap.Round);
    ChartDrawingHelpers.SetCustomCap(pen, customLineCap, atStart);
  }

  /// <summary>
  /// Splits the integer arrow size into two step values that widen or lengthen the chosen cap.
  /// Arrow types without a case here, such as no arrow, leave the pen's cap for that end unchanged.
  /// </summary>
  private static void ApplyArrowCap(Pen pen, ArrowType arrowType, int size, bool atStart)
  {
    // num is size % 3 and num2 is size / 3 in floating point. Example: size 4 gives num = 1 and
    // num2 = 1.333; size 0 gives 0 for both, so only the base size is used.
    float num = size % 3;
    float num2 = size / 3f;
    // Size 8 is special-cased: num2 is set equal to num, so 8 gives 2 and 2 instead of 2 and
    // 2.667.
    if (size == 8)
    {
      num2 = num;
    }
    switch (arrowType)
    {
      case ArrowType.Arrow:
        ChartDrawingHelpers.SetArrowCap(pen, 3.7f, num2, num, atStart);
        return;
      case ArrowType.DiamondArrow:
        ChartDrawingHelpers.SetDiamondCap(pen, 1.7f, num2, num, atStart);
        return;
      case ArrowType.OvalArrow:
        ChartDrawingHelpers.SetOvalCap(pen, 4.7f, num2, num, atStart);
        return;
      case ArrowType.OpenArrow:
        ChartDrawingHelpers.SetOpenArrowCap(pen, 3.7f, num2, num, atStart);
        return;
      case ArrowType.StealthArrow:
        ChartDrawingHelpers.SetStealthCap(pen, num2, num, atStart);
        return;
      default:
        return;
    }
  }

  /// <summary>
  /// Adds the dash, compound, cap, join and arrow settings of an EnhancedSolidLine to a pen from
  /// CreatePen and returns the same pen. A null line, which is what callers pass for a plain
  /// SolidLine through "as", leaves the pen as it was.
  /// </summary>
  private static Pen ApplyLineStyle(Pen pen, EnhancedSolidLine line)
  {
    if (line != null)
    {
      EnhancedSolidLine enhancedSolidLine = line;
      // CompoundArray values are fractions of the pen width, read as start and end pairs of solid
      // bands. Double gives 0–0.3 and 0.6–1. ThickThin gives a 0.4 band and a 0.3 band. ThinThick
      // gives a 0.2 band and a 0.6 band. Triple gives three bands with two 0.1 gaps. Any other
      // compound type keeps a single stroke.
      switch (enhancedSolidLine.CompoundType)
      {
        case CompoundType.Double:
          pen.CompoundArray = new float[]
          {
            0f,
            0.3f,
            0.6f,
            1f
          };
          break;
        case CompoundType.ThickThin:
          pen.CompoundArray = new float[]
          {
            0f,
            0.4f,
            0.7f,
            1f
          };
          break;
        case CompoundType.ThinThick:
          pen.CompoundArray = new float[]
          {
            0f,
            0.2f,
            0.4f,
            1f
          };
          break;
        case CompoundType.Triple:
          pen.CompoundArray = new float[]
          {
            0f,
            0.2f,
            0.3f,
            0.7f,
            0.8f,
            1f
          };
          break;
      }
      // Dash patterns are dash and gap lengths in multiples of the pen width, so Dash is 4 on and
      // 1 off. Setting DashPattern switches the pen to a custom dash style. A dash type that is
      // not listed leaves the pen's current style.
      switch (enhancedSolidLine.DashType)
      {
        case DashType.Dash:
          pen.DashPattern = new float[]
          {
            4f,
            1f,
            4f,
            1f
          };
          break;
        case DashType.DashDot:
          pen.DashPattern = new float[]
          {
            4f,
            1f,
            1f,
            1f
          };
          break;
        case DashType.Dot:
          pen.DashPattern = new float[]
          {
            2f,
            2f,
            2f,
            2f
          };
          break;
        case DashType.LgDash:
          pen.DashPattern = new float[]
          {
            6f,
            2f,
            6f,
            2f
          };
          break;
        case DashType.LgDashDot:
          pen.DashPattern = new float[]
          {
            6f,
            1f,
            1f,
            1f
          };
          break;
        case DashType.LgDashDotDot:
          pen.DashPattern = new float[]
          {
            6f,
            1f,
            1f,
            1f,
            1f,
            1f
          };
          break;
        case DashType.Solid:
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
          break;
        // RoundDot uses GDI+'s built-in dot style rather than a custom pattern.
        case DashType.RoundDot:
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
          break;
      }
      switch (enhancedSolidLine.CapType)
      {
        case CapType.Flat:
          pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
          break;
        case CapType.Round:
          pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
          break;
        // DashCap offers no square option, so Square is drawn with flat dash ends, the same as
        // Flat.
        case CapType.Square:
          pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
          break;
      }
      switch (enhancedSolidLine.JoinType)
      {
        case JoinType.Bevel:
          pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
          break;
        case JoinType.Miter:
          pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
          break;
        case JoinType.Round:
          pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
          break;
      }
      // Arrow caps go on last and are set separately for the two ends, each with its own type and
      // size.
      ChartDrawingHelpers.ApplyArrowCap(pen, enhancedSolidLine.BeginArrowType, enhancedSolidLine.BeginArrowSize, true);
      ChartDrawingHelpers.ApplyArrowCap(pen, enhancedSolidLine.EndArrowType, enhancedSolidLine.EndArrowSize, false);
    }
    return pen;
  }

  /// <summary>
  /// Draws a styled segment, but first cuts it down to a rectangle 100 units larger on every side
  /// than the current clip bounds. Endpoints far outside the visible area are replaced by points on
  /// that rectangle; since those points lie 100 units outside the clip, the cut ends do not show.
  /// </summary>
  public static void DrawClippedLine(Graphics graphics, float x1, float y1, float x2, float y2, Line line)
  {
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    pen = ChartDrawingHelpers.ApplyLineStyle(pen, line as EnhancedSolidLine);
    RectangleF rectangleF = new RectangleF(graphics.ClipBounds.X - 100f, graphics.ClipBounds.Y - 100f, graphics.ClipBounds.Width + 200f, graphics.ClipBounds.Height + 200f);
    // Both ends near the visible area: the segment is drawn exactly as given.
    if (rectangleF.Contains(x1, y1) && rectangleF.Contains(x2, y2))
    {
      graphics.DrawLine(pen, x1, y1, x2, y2);
    }
    else
    {
      List<PointF> listPoint = LineRectangleIntersector.IntersectRectangle(new LineSegment3(x1, y1, x2, y2), rectangleF);
      // With no crossing point and neither end inside the rectangle, the segment misses the area
      // entirely and nothing is drawn.
      if (listPoint.Count != 0 || rectangleF.Contains(x1, y1) || rectangleF.Contains(x2, y2))
      {
        // Two crossings: the segment passes through, so only the piece between the entry and exit
        // points is drawn.
        if (listPoint.Count == 2)
        {
          graphics.DrawLine(pen, listPoint[0].X, listPoint[0].Y, listPoint[1].X, listPoint[1].Y);
        }
        else if (listPoint.Count == 1)
        {
          // One crossing: draw from whichever end lies inside the rectangle to the crossing point.
          if (rectangleF.Contains(x1, y1))
          {
            graphics.DrawLine(pen, x1, y1, listPoint[0].X, listPoint[0].Y);
          }
          else if (rectangleF.Contains(x2, y2))
          {
            graphics.DrawLine(pen, listPoint[0].X, listPoint[0].Y, x2, y2);
          }
          else
          {
            // One crossing but neither end inside, for example a segment that only touches the
            // rectangle: the full segment is drawn.
            graphics.DrawLine(pen, x1, y1, x2, y2);
          }
        }
        else
        {
          // Other counts, such as no crossing with one end inside or more than two points, also
          // draw the full segment.
          graphics.DrawLine(pen, x1, y1, x2, y2);
        }
      }
    }
    pen.Dispose();
  }

  /// <summary>
  /// Unlike DrawClippedLine, this uses only CreatePen, so dash, compound and arrow settings of an
  /// EnhancedSolidLine are not applied.
  /// </summary>
  public static void DrawPolygonOutline(Graphics graphics, PointF[] points, Line line)
  {
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    graphics.DrawPolygon(pen, points);
    pen.Dispose();
  }

  /// <summary>
  /// The brush's gradient or image is laid out over bounds rather than the polygon's own extent, so
  /// several shapes drawn with the same bounds share one continuous gradient.
  /// </summary>
  public static void FillPolygonShape(Graphics graphics, PointF[] points, Fill fill, RectangleF bounds)
  {
    Brush brush = ChartDrawingHelpers.CreateBrush(fill, bounds);
    graphics.FillPolygon(brush, points);
    brush.Dispose();
  }

  /// <summary>
  /// Bounding box of the band between two arcs that share the centre (a,b), from start angle c
  /// through sweep d degrees. The first arc has radii e and f, the second g and h, and y is flipped
  /// so that angles turn counterclockwise on screen. The four arc endpoints are boxed first, and
  /// then the box is pushed out to the second arc's extreme wherever the sweep crosses 90, 180, 270
  /// or 360 degrees, or the same angles plus 360.
  /// </summary>
  private static RectangleF GetArcBounds(float a, float b, float c, float d, float e, float f, float g, float h)
  {
    float num = a + (float)((double)e * Math.Cos((double)c * 3.1415926535897931 / 180.0));
    float num2 = b - (float)((double)f * Math.Sin((double)c * 3.1415926535897931 / 180.0));
    float num3 = a + (float)((double)e * Math.Cos((double)((c + d) * 3.1415926535897931 / 180.0)));
    float num4 = b - (float)((double)f * Math.Sin((double)((c + d) * 3.1415926535897931 / 180.0)));
    float num5 = a + (float)((double)g * Math.Cos((double)c * 3.1415926535897931 / 180.0));
    float num6 = b - (float)((double)h * Math.Sin((double)c * 3.1415926535897931 / 180.0));
    float num7 = a + (float)((double)g * Math.Cos((double)((c + d) * 3.1415926535897931 / 180.0)));
    float num8 = b - (float)((double)h * Math.Sin((double)((c + d) * 3.1415926535897931 / 180.0)));
    float num9 = Math.Min(Math.Min(Math.Min(num, num3), num5), num7);
    float num10 = Math.Min(Math.Min(Math.Min(num2, num4), num6), num8);
    float num11 = Math.Max(Math.Max(Math.Max(num, num3), num5), num7);
    float num12 = Math.Max(Math.Max(Math.Max(num2, num4), num6), num8);
    // The crossing tests are strict. Example: start 45 and sweep 90 with both radii 10 crosses 90,
    // so the top becomes b - 10. A sweep ending exactly at 90 does not cross it and keeps the
    // endpoint box.
    if (c < 90f && 90f < c + d)
    {
      num10 = b - h;
    }
    if (c < 180f && 180f < c + d)
    {
      num9 = a - g;
    }
    if (c < 270f && 270f < c + d)
    {
      num12 = b + h;
    }
    // Callers normalize the start into [0, 360) with a non-negative sweep, so checks up to 720
    // cover every arc with a sweep of up to 360 degrees.
    if (c < 360f && 360f < c + d)
    {
      num11 = a + g;
    }
    if (c < 450f && 450f < c + d)
    {
      num10 = b - h;
    }
    if (c < 540f && 540f < c + d)
    {
      num9 = a - g;
    }
    if (c < 630f && 630f < c + d)
    {
      num12 = b + h;
    }
    if (c < 720f && 720f < c + d)
    {
      num11 = a + g;
    }
    return new RectangleF(num9, num10, num11 - num9, num12 - num10);
  }

  /// <summary>
  /// Hit test for the band around the centre (a,b) between radii (c,d) and (e,f), from start g
  /// through sweep h, for the point (i,j). The point passes when its angle lies within the sweep
  /// and its distance from the centre lies between the two radii at that angle.
  /// </summary>
  public static bool IsPointInArc(float a, float b, float c, float d, float e, float f, float g, float h, float i, float j)
  {
    // The radii pairs are ordered per axis, so c and d become the inner radii and e and f the
    // outer ones, whichever way round they were passed.
    if (e < c)
    {
      float num = c;
      c = e;
      e = num;
    }
    if (f < d)
    {
      float num2 = d;
      d = f;
      f = num2;
    }
    // A negative sweep is turned into a positive sweep that starts at the other end. Example:
    // start 30 with sweep -20 becomes start 10 with sweep 20.
    if (h < 0f)
    {
      g += h;
      h = -h;
    }
    if (g < 0f)
    {
      g += 360f;
    }
    // The y difference is taken as b - j so that the angle turns counterclockwise on screen,
    // matching the y flip used when drawing arcs. The result is in degrees.
    float num3 = (float)Math.Atan2((double)(b - j), (double)(i - a)) * 180f / 3.1415927f;
    if (num3 < 0f)
    {
      num3 += 360f;
    }
    // Adding 360 lets arcs that wrap past 0 degrees be tested with one range. Example: start 300
    // with sweep 90 and a point at 20 degrees gives 380, which lies in [300, 390].
    if (num3 < g)
    {
      num3 += 360f;
    }
    if (g <= num3 && num3 <= g + h)
    {
      float num4 = (float)Math.Sin((double)num3 * 3.1415926535897931 / 180.0);
      float num5 = (float)Math.Cos((double)num3 * 3.1415926535897931 / 180.0);
      float num6 = (float)Math.Sqrt((double)((i - a) * (i - a) + (j - b) * (j - b)));
      // Each radius is the distance to the ellipse point at parametric angle num3, sqrt((c·cos)² +
      // (d·sin)²). For circles this is just the radius.
      float num7 = (float)Math.Sqrt((double)(c * num5 * (c * num5) + d * num4 * (d * num4)));
      float num8 = (float)Math.Sqrt((double)(e * num5 * (e * num5) + f * num4 * (f * num4)));
      // Example: centre (0,0), circles of radius 5 and 10, start 0, sweep 90, point (3,-4). The
      // angle is 53.13 degrees and the distance is 5, so 5 ≤ 5 ≤ 10 and the result is true. Both
      // bounds are inclusive.
      if (num7 <= num6 && num6 <= num8)
      {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Fills the band between two arcs that share the centre (b,c), with radii (d,e) and (f,g), from
  /// start h through sweep i degrees, as one polygon. The brush spans the band's bounding box from
  /// GetArcBounds.
  /// </summary>
  public static void FillArcPolygon(Graphics a, float b, float c, float d, float e, float f, float g, float h, float i, Fill j)
  {
    // A negative sweep is flipped as in IsPointInArc. The start is then wrapped once into [0,
    // 360), which is the range GetArcBounds expects.
    if (i < 0f)
    {
      h += i;
      i = -i;
    }
    if (h < 0f)
    {
      h += 360f;
    }
    else if (360f <= h)
    {
      h -= 360f;
    }
    RectangleF b2 = ChartDrawingHelpers.GetArcBounds(b, c, h, i, d, e, f, g);
    Brush brush = ChartDrawingHelpers.CreateBrush(j, b2);
    List<PointF> list = new List<PointF>();
    List<PointF> list2 = new List<PointF>();
    // Angles are sampled on a fixed grid of 360 / ArcSegmentCount degrees (7.5 with 48), starting
    // from the grid line at or below the start angle. This keeps points of adjacent arcs lined up.
    double num = 360.0 / ChartDrawingHelpers.ArcSegmentCount;
    double num2 = Math.Floor((double)h / num) * num;
    // The first and last samples are clamped to the exact start and end. Example: start 10 and
    // sweep 20 with 7.5-degree steps give the angles 10, 15, 22.5 and 30; the loop stops at k = 4
    // because 30 < 30 is false.
    for (int k = 0; num2 + (k - 1) * num < (double)(h + i); k++)
    {
      double val = Math.Min(Math.Max((double)h, num2 + k * num), (double)(h + i));
      float num3 = (float)Math.Cos(val * 3.1415926535897931 / 180.0);
      float num4 = (float)Math.Sin(val * 3.1415926535897931 / 180.0);
      float num5 = b + d * num3;
      float num6 = c - e * num4;
      float num7 = b + f * num3;
      float num8 = c - g * num4;
      list.Add(new PointF(num5, num6));
      list2.Add(new PointF(num7, num8));
    }
    // The first arc is reversed and the second appended, so the outline runs end to start on one
    // arc and start to end on the other. That gives a closed band whose radial edges are the joins
    // between the two lists.
    list.Reverse();
    list.AddRange(list2);
    a.FillPolygon(brush, list.ToArray());
    brush.Dispose();
  }

  /// <summary>
  /// Outlines an arc band with a plain pen. Dash, compound and arrow styling are off; DrawArcStyled
  /// with true turns them on.
  /// </summary>
  public static void DrawArc(Graphics a, float b, float c, float d, float e, float f, float g, float h, float i, Line j)
  {
    ChartDrawingHelpers.DrawArcStyled(a, b, c, d, e, f, g, h, i, j, false);
  }

  /// <summary>
  /// Same angle normalization and point sampling as FillArcPolygon, but the band is stroked. The
  /// outline therefore includes both radial edges as well as both arcs. k decides whether
  /// ApplyLineStyle is run on the pen.
  /// </summary>
  public static void DrawArcStyled(Graphics a, float b, float c, float d, float e, float f, float g, float h, float i, Line j, bool k)
  {
    if (i < 0f)
    {
      h += i;
      i = -i;
    }
    if (h < 0f)
    {
      h += 360f;
    }
    else if (360f <= h)
    {
      h -= 360f;
    }
    Pen pen = ChartDrawingHelpers.CreatePen(a, j);
    if (k)
    {
      pen = ChartDrawingHelpers.ApplyLineStyle(pen, j as EnhancedSolidLine);
    }
    List<PointF> list = new List<PointF>();
    List<PointF> list2 = new List<PointF>();
    double num = 360.0 / ChartDrawingHelpers.ArcSegmentCount;
    double num2 = Math.Floor((double)h / num) * num;
    for (int l = 0; num2 + (l - 1) * num < (double)(h + i); l++)
    {
      double val = Math.Min(Math.Max((double)h, num2 + l * num), (double)(h + i));
      double num3 = val * 3.1415926535897931 / 180.0;
      float num4 = (float)Math.Cos(num3);
      float num5 = (float)Math.Sin(num3);
      float num6 = b + d * num4;
      float num7 = c - e * num5;
      float num8 = b + f * num4;
      float num9 = c - g * num5;
      list.Add(new PointF(num6, num7));
      list2.Add(new PointF(num8, num9));
    }
    list.Reverse();
    list.AddRange(list2);
    PointF[] points = list.ToArray();
    a.DrawPolygon(pen, points);
    pen.Dispose();
  }

  /// <summary>
  /// Approximates an ellipse centred at (centerX, centerY) with EllipseSegmentCount straight
  /// chords. The loop runs one step past the last segment, so the final point equals the first and
  /// the shape closes.
  /// </summary>
  public static void DrawEllipseOutline(Graphics graphics, float centerX, float centerY, float radiusX, float radiusY, Line line)
  {
    PointF[] array = new PointF[2];
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    for (int i = 0; i <= ChartDrawingHelpers.EllipseSegmentCount; i++)
    {
      double num = 6.2831853071795862 * i / ChartDrawingHelpers.EllipseSegmentCount;
      float x = centerX + radiusX * (float)Math.Cos(num);
      float y = centerY + radiusY * (float)Math.Sin(num);
      array[1] = new PointF(x, y);
      // The first pass only records the start point. array[0] carries the previous point into the
      // next pass.
      if (i > 0)
      {
        graphics.DrawLine(pen, array[0], array[1]);
      }
      array[0] = array[1];
    }
    pen.Dispose();
  }

  /// <summary>
  /// Fills an ellipse as a fan of EllipseSegmentCount triangles, each made of the centre, the
  /// previous rim point and the current one. A single brush laid over the ellipse's bounding box is
  /// shared by all triangles.
  /// </summary>
  public static void FillEllipseShape(Graphics graphics, float centerX, float centerY, float radiusX, float radiusY, Fill fill)
  {
    PointF[] array = new PointF[3];
    Brush brush = ChartDrawingHelpers.CreateBrush(fill, new RectangleF(centerX - radiusX, centerY - radiusY, 2f * radiusX, 2f * radiusY));
    array[0] = new PointF(centerX, centerY);
    for (int i = 0; i <= ChartDrawingHelpers.EllipseSegmentCount; i++)
    {
      double num = 6.2831853071795862 * i / ChartDrawingHelpers.EllipseSegmentCount;
      float num2 = (float)Math.Cos(num);
      float num3 = (float)Math.Sin(num);
      float x = centerX + radiusX * num2;
      float y = centerY + radiusY * num3;
      array[2] = new PointF(x, y);
      if (i > 0)
      {
        graphics.FillPolygon(brush, array);
      }
      array[1] = array[2];
    }
    brush.Dispose();
  }

  /// <summary>
  /// Strokes two ellipses with the same centre, inner first and then outer, without radial lines
  /// between them. Each radius pair is ordered per axis first.
  /// </summary>
  public static void DrawRingOutline(Graphics graphics, float centerX, float centerY, float innerRadiusX, float innerRadiusY, float outerRadiusX, float outerRadiusY, Line line)
  {
    if (outerRadiusX < innerRadiusX)
    {
      float num = innerRadiusX;
      innerRadiusX = outerRadiusX;
      outerRadiusX = num;
    }
    if (outerRadiusY < innerRadiusY)
    {
      float num2 = innerRadiusY;
      innerRadiusY = outerRadiusY;
      outerRadiusY = num2;
    }
    PointF[] array = new PointF[2];
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    for (int i = 0; i <= ChartDrawingHelpers.EllipseSegmentCount; i++)
    {
      double num3 = 6.2831853071795862 * i / ChartDrawingHelpers.EllipseSegmentCount;
      float x = centerX + innerRadiusX * (float)Math.Cos(num3);
      float y = centerY + innerRadiusY * (float)Math.Sin(num3);
      array[1] = new PointF(x, y);
      if (i > 0)
      {
        graphics.DrawLine(pen, array[0], array[1]);
      }
      array[0] = array[1];
    }
    // array[0] still holds the last inner point, but the j == 0 pass draws nothing, so no line
    // joins the two rings.
    for (int j = 0; j <= ChartDrawingHelpers.EllipseSegmentCount; j++)
    {
      double num4 = 6.2831853071795862 * j / ChartDrawingHelpers.EllipseSegmentCount;
      float x2 = centerX + outerRadiusX * (float)Math.Cos(num4);
      float y2 = centerY + outerRadiusY * (float)Math.Sin(num4);
      array[1] = new PointF(x2, y2);
      if (j > 0)
      {
        graphics.DrawLine(pen, array[0], array[1]);
      }
      array[0] = array[1];
    }
    pen.Dispose();
  }

  public static void FillRingShape(Graphics graphics, float centerX, float centerY, float innerRadiusX, float innerRadiusY, float outerRadiusX, float outerRadiusY, Fill fill)
  {
    // The radii are put in order, so innerRadiusX/Y become the inner radii and outerRadiusX/Y the outer ones. The brush
    // spans the outer ellipse.
    if (outerRadiusX < innerRadiusX)
    {
      float num = innerRadiusX;
      innerRadiusX = outerRadiusX;
      outerRadiusX = num;
    }
    if (outerRadiusY < innerRadiusY)
    {
      float num2 = innerRadiusY;
      innerRadiusY = outerRadiusY;
      outerRadiusY = num2;
    }
    // Each segment is a quad: array[0] and array[1] are the previous inner and outer points,
    // array[2] and array[3] the current outer and inner ones. That order walks around the quad, so
    // it never crosses itself.
    PointF[] array = new PointF[4];
    Brush brush = ChartDrawingHelpers.CreateBrush(fill, new RectangleF(centerX - outerRadiusX, centerY - outerRadiusY, 2f * outerRadiusX, 2f * outerRadiusY));
    for (int i = 0; i <= ChartDrawingHelpers.EllipseSegmentCount; i++)
    {
      double num3 = 6.2831853071795862 * i / ChartDrawingHelpers.EllipseSegmentCount;
      float num4 = (float)Math.Cos(num3);
      float num5 = (float)Math.Sin(num3);
      float x = centerX + innerRadiusX * num4;
      float y = centerY + innerRadiusY * num5;
      float x2 = centerX + outerRadiusX * num4;
      float y2 = centerY + outerRadiusY * num5;
      array[3] = new PointF(x, y);
      array[2] = new PointF(x2, y2);
      if (i > 0)
      {
        graphics.FillPolygon(brush, array);
      }
      array[0] = array[3];
      array[1] = array[2];
    }
    brush.Dispose();
  }

  /// <summary>
  /// Strokes the triangle (b,e), (c,f), (d,g): x values first, then y values. The middle edge is
  /// always drawn; h adds the first edge and i the closing edge.
  /// </summary>
  public static void DrawTriangleEdges(Graphics a, float b, float c, float d, float e, float f, float g, bool h, bool i, Line j)
  {
    Pen pen = ChartDrawingHelpers.CreatePen(a, j);
    if (h)
    {
      a.DrawLine(pen, b, e, c, f);
    }
    a.DrawLine(pen, c, f, d, g);
    if (i)
    {
      a.DrawLine(pen, d, g, b, e);
    }
    pen.Dispose();
  }

  /// <summary>
  /// The edge flags h and i are not used when filling; the whole triangle is filled, with the brush
  /// laid out over k.
  /// </summary>
  public static void FillTriangle(Graphics a, float b, float c, float d, float e, float f, float g, bool h, bool i, Fill j, RectangleF k)
  {
    Brush brush = ChartDrawingHelpers.CreateBrush(j, k);
    PointF[] points = new PointF[]
      {
        new PointF(b, e),
        new PointF(c, f),
        new PointF(d, g)
      };
    a.FillPolygon(brush, points);
    brush.Dispose();
  }

  /// <summary>
  /// The shape argument does not change the result: every bar shape is hit-tested against the box
  /// between (x1,y1) and (x2,y2).
  /// </summary>
  public static bool HitTestBar(float x, float y, float x1, float y1, float x2, float y2, BarShape shape)
  {
    return ChartDrawingHelpers.IsPointInBounds(x, y, x1, y1, x2, y2);
  }

  /// <summary>
  /// Box and Cylinder are outlined as rectangles. The four pyramid and cone kinds are outlined as a
  /// trapezoid that narrows along y, using the factors f and g. Unlisted shapes draw nothing.
  /// </summary>
  public static void DrawBarOutline(Graphics a, float b, float c, float d, float e, float f, float g, BarShape h, Line i)
  {
    switch (h)
    {
      case BarShape.Box:
      case BarShape.Cylinder:
        ChartDrawingHelpers.DrawRectOutline(a, b, c, d, e, i);
        return;
      case BarShape.FullPyramid:
      case BarShape.FullCone:
        ChartDrawingHelpers.DrawPyramidOutline(a, b, c, d, e, f, g, i);
        return;
      case BarShape.PartialPyramid:
      case BarShape.PartialCone:
        ChartDrawingHelpers.DrawPyramidOutline(a, b, c, d, e, f, g, i);
        return;
      default:
        return;
    }
  }

  /// <summary>
  /// Fill counterpart of DrawBarOutline. The same shapes map to a rectangle or a trapezoid
  /// narrowing along y, and unlisted shapes fill nothing.
  /// </summary>
  public static void FillBarShape(Graphics a, float b, float c, float d, float e, float f, float g, BarShape h, Fill i)
  {
    switch (h)
    {
      case BarShape.Box:
      case BarShape.Cylinder:
        ChartDrawingHelpers.FillRectShape(a, b, c, d, e, i);
        return;
      case BarShape.FullPyramid:
      case BarShape.FullCone:
        ChartDrawingHelpers.FillPyramidShape(a, b, c, d, e, f, g, i);
        return;
      case BarShape.PartialPyramid:
        ChartDrawingHelpers.FillPyramidShape(a, b, c, d, e, f, g, i);
        return;
      case BarShape.PartialCone:
        ChartDrawingHelpers.FillPyramidShape(a, b, c, d, e, f, g, i);
        return;
      default:
        return;
    }
  }

  public static bool HitTestBarShape(float x, float y, float x1, float y1, float x2, float y2, BarShape shape)
  {
    return ChartDrawingHelpers.IsPointInBounds(x, y, x1, y1, x2, y2);
  }

  /// <summary>
  /// Like DrawBarOutline, but tapered shapes use DrawPyramidSideOutline, so the trapezoid narrows
  /// along x instead of y.
  /// </summary>
  public static void DrawBarShapeOutline(Graphics a, float b, float c, float d, float e, float f, float g, BarShape h, Line i)
  {
    switch (h)
    {
      case BarShape.Box:
      case BarShape.Cylinder:
        ChartDrawingHelpers.DrawRectOutline(a, b, c, d, e, i);
        return;
      case BarShape.FullPyramid:
      case BarShape.FullCone:
        ChartDrawingHelpers.DrawPyramidSideOutline(a, b, c, d, e, f, g, i);
        return;
      case BarShape.PartialPyramid:
      case BarShape.PartialCone:
        ChartDrawingHelpers.DrawPyramidSideOutline(a, b, c, d, e, f, g, i);
        return;
      default:
        return;
    }
  }

  /// <summary>
  /// Fill counterpart of DrawBarShapeOutline: rectangles for Box and Cylinder, x-tapered trapezoids
  /// for the pyramid and cone kinds.
  /// </summary>
  public static void FillBarShapeBody(Graphics a, float b, float c, float d, float e, float f, float g, BarShape h, Fill i)
  {
    switch (h)
    {
      case BarShape.Box:
      case BarShape.Cylinder:
        ChartDrawingHelpers.FillRectShape(a, b, c, d, e, i);
        return;
      case BarShape.FullPyramid:
      case BarShape.FullCone:
        ChartDrawingHelpers.FillPyramidSideShape(a, b, c, d, e, f, g, i);
        return;
      case BarShape.PartialPyramid:
      case BarShape.PartialCone:
        ChartDrawingHelpers.FillPyramidSideShape(a, b, c, d, e, f, g, i);
        return;
      default:
        return;
    }
  }

  /// <summary>
  /// Inclusive on all four sides and independent of corner order. Example: (10,5) is inside the box
  /// given by (10,0) and (0,10).
  /// </summary>
  public static bool IsPointInBounds(float x, float y, float x1, float y1, float x2, float y2)
  {
    return Math.Min(x1, x2) <= x && x <= Math.Max(x1, x2) && Math.Min(y1, y2) <= y && y <= Math.Max(y1, y2);
  }

  /// <summary>
  /// Draws the rectangle as four separate clipped lines, so each edge gets DrawClippedLine's
  /// trimming and styling, and each edge creates and disposes its own pen.
  /// </summary>
  public static void DrawRectEdges(Graphics graphics, float x1, float y1, float x2, float y2, Line line)
  {
    if (line is NoLine)
    {
      return;
    }
    if (x1 > x2)
    {
      float num = x1;
      x1 = x2;
      x2 = num;
    }
    if (y1 > y2)
    {
      float num2 = y1;
      y1 = y2;
      y2 = num2;
    }
    ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y1, line);
    ChartDrawingHelpers.DrawClippedLine(graphics, x2, y1, x2, y2, line);
    ChartDrawingHelpers.DrawClippedLine(graphics, x2, y2, x1, y2, line);
    ChartDrawingHelpers.DrawClippedLine(graphics, x1, y2, x1, y1, line);
  }
  /// <summary>
  /// Draws the rectangle as one polygon with a plain pen, with no clipping or dash styling.
  /// </summary>
  public static void DrawRectOutline(Graphics graphics, float x1, float y1, float x2, float y2, Line line)
  {
    if (line is NoLine)
    {
      return;
    }
    if (x1 > x2)
    {
      float num = x1;
      x1 = x2;
      x2 = num;
    }
    if (y1 > y2)
    {
      float num2 = y1;
      y1 = y2;
      y2 = num2;
    }
    PointF[] array = new PointF[]
      {
        new PointF(x1, y1),
        new PointF(x2, y1),
        new PointF(x2, y2),
        new PointF(x1, y2)
      };
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    try
    {
      // Very large coordinates can make GDI+ throw OverflowException. The exception is swallowed,
      // so the outline is skipped and the pen is still disposed.
      graphics.DrawPolygon(pen, array);
    }
    catch (OverflowException)
    {
    }
    pen.Dispose();
  }

  public static void FillRectShape(Graphics graphics, float x1, float y1, float x2, float y2, Fill fill)
  {
    if (fill is NoFill)
    {
      return;
    }
    if (x1 > x2)
    {
      float num = x1;
      x1 = x2;
      x2 = num;
    }
    if (y1 > y2)
    {
      float num2 = y1;
      y1 = y2;
      y2 = num2;
    }
    // A zero-width or zero-height rectangle is skipped. This also keeps CreateBoundsBrush away
    // from a degenerate gradient rectangle.
    if (x1 < x2 && y1 < y2)
    {
      Brush brush = ChartDrawingHelpers.CreateBoundsBrush(fill, x1, y1, x2, y2);
      try
      {
        graphics.FillRectangle(brush, x1, y1, x2 - x1, y2 - y1);
      }
      catch (OverflowException)
      {
      }
      brush.Dispose();
    }
  }

  /// <summary>
  /// Builds a rectangle from two corners in any order. Example: (10,20) and (0,5) give X 0, Y 5,
  /// Width 10, Height 15.
  /// </summary>
  public static RectangleF NormalizeRect(float x1, float y1, float x2, float y2)
  {
    if (x1 > x2)
    {
      float num = x1;
      x1 = x2;
      x2 = num;
    }
    if (y1 > y2)
    {
      float num2 = y1;
      y1 = y2;
      y2 = num2;
    }
    return new RectangleF(x1, y1, x2 - x1, y2 - y1);
  }

  public static RectangleF IntersectRect(RectangleF rect, float x1, float y1, float x2, float y2)
  {
    // RectangleF.Intersect returns an empty rectangle when the two do not overlap.
    return RectangleF.Intersect(rect, ChartDrawingHelpers.NormalizeRect(x1, y1, x2, y2));
  }

  /// <summary>
  /// Area that a stroked segment can paint inside rect. The segment's box is grown by half the line
  /// width, intersected with rect, and the result is grown by half the width again. Width is used
  /// as stored, without the ToPointsX conversion that CreatePen applies; non-solid lines count as
  /// width 1.
  /// </summary>
  public static RectangleF GetLineClipRect(RectangleF rect, float x1, float y1, float x2, float y2, Line line)
  {
    float num = ((line is SolidLine) ? ((line as SolidLine).Width) : 1f) / 2f;
    RectangleF result = RectangleF.Intersect(rect, ChartDrawingHelpers.NormalizeRect(x1 - num, y1 - num, x2 + num, y2 + num));
    // Example: width 2 gives num = 1. For rect (0,0,10,10) and segment (5,5)-(20,5), the grown box
    // (4,4)-(21,6) meets rect in (4,4,6,2), which is inflated to (3,3,8,4). With no overlap, the
    // empty result is inflated around the origin to (-1,-1,2,2).
    result.Inflate(num, num);
    return result;
  }

  /// <summary>
  /// Tests whether the point (a,b) lies strictly inside the triangle (c,d), (e,f), (g,h). Each
  /// cross product tells which side of one edge the point is on; all three must share a sign.
  /// Either winding works, and a point exactly on an edge gives a zero and fails.
  /// </summary>
  public static bool TriangleSignTest(float a, float b, float c, float d, float e, float f, float g, float h)
  {
    float num = (b - d) * (e - c) - (a - c) * (f - d);
    float num2 = (b - f) * (g - e) - (a - e) * (h - f);
    float num3 = (b - h) * (c - g) - (a - g) * (d - h);
    // Example: triangle (0,0), (10,0), (0,10) and point (1,1) give 10, 80 and 10, all positive, so
    // true.
    return (num > 0f && num2 > 0f && num3 > 0f) || (num < 0f && num2 < 0f && num3 < 0f);
  }
  /// <summary>
  /// Outlines a trapezoid inside the box with x from b to d and y from c to e. Both edges are
  /// centred on the box's middle x; the edge at y = c is scaled by f and the edge at y = e by g.
  /// Example: b = 0, d = 10, f = 0, g = 1 gives a point at (5,c) and a full base from 0 to 10,
  /// which is a triangle.
  /// </summary>
  public static void DrawPyramidOutline(Graphics a, float b, float c, float d, float e, float f, float g, Line h)
  {
    float num = (b + d) / 2f;
    float x = num + f * (b - num);
    float x2 = num + f * (d - num);
    float x3 = num + g * (b - num);
    float x4 = num + g * (d - num);
    Pen pen = ChartDrawingHelpers.CreatePen(a, h);
    PointF[] pts = new PointF[]
      {
        new PointF(x, c),
        new PointF(x2, c),
        new PointF(x4, e),
        new PointF(x3, e)
      };
    a.DrawPolygon(pen, pts);
    pen.Dispose();
  }

  public static void FillPyramidShape(Graphics a, float b, float c, float d, float e, float f, float g, Fill h)
  {
    float num = (b + d) / 2f;
    float x = num + f * (b - num);
    float x2 = num + f * (d - num);
    float x3 = num + g * (b - num);
    float x4 = num + g * (d - num);
    // The brush covers the full bar box rather than the trapezoid, so a gradient keeps the same
    // extent whatever the taper.
    Brush brush = ChartDrawingHelpers.CreateBoundsBrush(h, b, c, d, e);
    PointF[] points = new PointF[]
      {
        new PointF(x, c),
        new PointF(x2, c),
        new PointF(x4, e),
        new PointF(x3, e)
      };
    a.FillPolygon(brush, points);
    brush.Dispose();
  }

  /// <summary>
  /// Like DrawPyramidOutline with the axes swapped: both edges are centred on the middle y, the
  /// edge at x = b is scaled by f and the edge at x = d by g.
  /// </summary>
  public static void DrawPyramidSideOutline(Graphics a, float b, float c, float d, float e, float f, float g, Line h)
  {
    float num = (c + e) / 2f;
    float y = num + f * (c - num);
    float y2 = num + f * (e - num);
    float y3 = num + g * (c - num);
    float y4 = num + g * (e - num);
    Pen pen = ChartDrawingHelpers.CreatePen(a, h);
    PointF[] pts = new PointF[]
      {
        new PointF(b, y),
        new PointF(b, y2),
        new PointF(d, y4),
        new PointF(d, y3)
      };
    a.DrawPolygon(pen, pts);
    pen.Dispose();
  }

  /// <summary>
  /// Fill counterpart of DrawPyramidSideOutline, with the brush spread over the full box from (b,c)
  /// to (d,e).
  /// </summary>
  public static void FillPyramidSideShape(Graphics a, float b, float c, float d, float e, float f, float g, Fill h)
  {
    float num = (c + e) / 2f;
    float y = num + f * (c - num);
    float y2 = num + f * (e - num);
    float y3 = num + g * (c - num);
    float y4 = num + g * (e - num);
    Brush brush = ChartDrawingHelpers.CreateBoundsBrush(h, b, c, d, e);
    PointF[] points = new PointF[]
      {
        new PointF(b, y),
        new PointF(b, y2),
        new PointF(d, y4),
        new PointF(d, y3)
      };
    a.FillPolygon(brush, points);
    brush.Dispose();
  }

  /// <summary>
  /// The same inclusive test as IsPointInBounds, with the point (a,b) and the corners (c,d) and
  /// (e,f) in any order.
  /// </summary>
  public static bool IsPointInRegion(float a, float b, float c, float d, float e, float f)
  {
    return Math.Min(c, e) <= a && a <= Math.Max(c, e) && Math.Min(d, f) <= b && b <= Math.Max(d, f);
  }

  /// <summary>
  /// Only BuiltinMarker instances are drawn. Any other Marker kind, or null, draws nothing.
  /// </summary>
  public static void DrawMarker(Graphics graphics, float left, float top, float right, float bottom, Marker marker, Line line)
  {
    if (marker is BuiltinMarker)
    {
      ChartDrawingHelpers.DrawMarkerShape(graphics, left, top, right, bottom, (marker as BuiltinMarker).Shape, line);
    }
  }
  public static void DrawMarkerShape(Graphics graphics, float left, float top, float right, float bottom, MarkerShape shape, Line line, bool isRoundCapOnMarkerBounds = false)
  {
    // The corners are ordered first, so every marker shape can treat (left,top) as top-left.
    if (left > right)
    {
      float num = left;
      left = right;
      right = num;
    }
    if (top > bottom)
    {
      float num2 = top;
      top = bottom;
      bottom = num2;
    }
    // Unlisted shapes draw nothing. Each shape helper creates and disposes its own pen.
    switch (shape)
    {
      case MarkerShape.Square:
        ChartDrawingHelpers.DrawSquareMarker(graphics, left, top, right, bottom, line);
        return;
      case MarkerShape.Diamond:
        ChartDrawingHelpers.DrawDiamondMarker(graphics, left, top, right, bottom, line);
        return;
      case MarkerShape.Triangle:
        ChartDrawingHelpers.DrawTriangleMarker(graphics, left, top, right, bottom, line);
        return;
      case MarkerShape.Circle:
        ChartDrawingHelpers.DrawCircleMarker(graphics, left, top, right, bottom, line);
        return;
      case MarkerShape.Plus:
        ChartDrawingHelpers.DrawPlusMarker(graphics, left, top, right, bottom, line);
        return;
      case MarkerShape.X:
        ChartDrawingHelpers.DrawXMarker(graphics, left, top, right, bottom, line);
        return;
      case MarkerShape.Star:
        ChartDrawingHelpers.DrawStarMarker(graphics, left, top, right, bottom, line);
        return;
      case MarkerShape.Dot:
        ChartDrawingHelpers.DrawDotMarker(graphics, left, top, right, bottom, line);
        return;
      case MarkerShape.Dash:
        ChartDrawingHelpers.DrawDashMarker(graphics, left, top, right, bottom, line);
        return;
      default:
        return;
    }
  }

  /// <summary>
  /// As with DrawMarker, only a BuiltinMarker is filled; other marker kinds are ignored.
  /// </summary>
  public static void FillMarker(Graphics graphics, float left, float top, float right, float bottom, Marker marker, Fill fill)
  {
    if (marker is BuiltinMarker)
    {
      ChartDrawingHelpers.FillMarkerShape(graphics, left, top, right, bottom, (marker as BuiltinMarker).Shape, fill);
    }
  }
  public static void FillMarkerShape(Graphics graphics, float left, float top, float right, float bottom, MarkerShape shape, Fill fill)
  {
    // The same corner ordering as DrawMarkerShape, so every fill helper can assume left ≤ right
    // and top ≤ bottom.
    if (left > right)
    {
      float num = left;
      left = right;
      right = num;
    }
    if (top > bottom)
    {
      float num2 = top;
      top = bottom;
      bottom = num2;
    }
    switch (shape)
    {
      case MarkerShape.Square:
        ChartDrawingHelpers.FillSquareMarker(graphics, left, top, right, bottom, fill);
        return;
      case MarkerShape.Diamond:
        ChartDrawingHelpers.FillDiamondMarker(graphics, left, top, right, bottom, fill);
        return;
      case MarkerShape.Triangle:
        ChartDrawingHelpers.FillTriangleMarker(graphics, left, top, right, bottom, fill);
        return;
      case MarkerShape.Circle:
        ChartDrawingHelpers.FillCircleMarker(graphics, left, top, right, bottom, fill);
        return;
      case MarkerShape.Plus:
        ChartDrawingHelpers.FillPlusMarker(graphics, left, top, right, bottom, fill);
        return;
      case MarkerShape.X:
        ChartDrawingHelpers.FillXMarker(graphics, left, top, right, bottom, fill);
        return;
      case MarkerShape.Star:
        ChartDrawingHelpers.FillStarMarker(graphics, left, top, right, bottom, fill);
        return;
      case MarkerShape.Dot:
        ChartDrawingHelpers.FillDotMarker(graphics, left, top, right, bottom, fill);
        return;
      case MarkerShape.Dash:
        ChartDrawingHelpers.FillDashMarker(graphics, left, top, right, bottom, fill);
        return;
      default:
        return;
    }
  }

  private static void DrawSquareMarker(Graphics graphics, float left, float top, float right, float bottom, Line line)
  {
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    graphics.DrawRectangle(pen, left, top, right - left, bottom - top);
    pen.Dispose();
  }

  private static void FillSquareMarker(Graphics graphics, float left, float top, float right, float bottom, Fill fill)
  {
    Brush brush = ChartDrawingHelpers.CreateBoundsBrush(fill, left, top, right, bottom);
    graphics.FillRectangle(brush, left, top, right - left, bottom - top);
    brush.Dispose();
  }

  private static void DrawDiamondMarker(Graphics graphics, float left, float top, float right, float bottom, Line line)
  {
    // The diamond's corners are the midpoints of the four sides of the marker box, drawn as four
    // lines.
    float x = (left + right) / 2f;
    float y = (top + bottom) / 2f;
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    graphics.DrawLine(pen, x, bottom, right, y);
    graphics.DrawLine(pen, right, y, x, top);
    graphics.DrawLine(pen, x, top, left, y);
    graphics.DrawLine(pen, left, y, x, bottom);
    pen.Dispose();
  }

  private static void FillDiamondMarker(Graphics graphics, float left, float top, float right, float bottom, Fill fill)
  {
    float x = (left + right) / 2f;
    float y = (top + bottom) / 2f;
    Brush brush = ChartDrawingHelpers.CreateBoundsBrush(fill, left, top, right, bottom);
    PointF[] points = new PointF[]
      {
        new PointF(x, bottom),
        new PointF(right, y),
        new PointF(x, top),
        new PointF(left, y)
      };
    graphics.FillPolygon(brush, points);
    brush.Dispose();
  }

  private static void DrawTriangleMarker(Graphics graphics, float left, float top, float right, float bottom, Line line)
  {
    // The triangle points up: its base lies along the bottom of the box and its apex at the top
    // centre.
    float x = (left + right) / 2f;
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    PointF[] pts = new PointF[]
      {
        new PointF(left, bottom),
        new PointF(right, bottom),
        new PointF(x, top)
      };
    graphics.DrawPolygon(pen, pts);
    pen.Dispose();
  }

  private static void FillTriangleMarker(Graphics graphics, float left, float top, float right, float bottom, Fill fill)
  {
    float x = (left + right) / 2f;
    Brush brush = ChartDrawingHelpers.CreateBoundsBrush(fill, left, top, right, bottom);
    PointF[] points = new PointF[]
      {
        new PointF(left, bottom),
        new PointF(right, bottom),
        new PointF(x, top)
      };
    graphics.FillPolygon(brush, points);
    brush.Dispose();
  }

  private static void DrawCircleMarker(Graphics graphics, float left, float top, float right, float bottom, Line line)
  {
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    // The ellipse is inscribed in the marker box, so it is a circle only when the box is square.
    graphics.DrawEllipse(pen, left, top, right - left, bottom - top);
    pen.Dispose();
  }

  private static void FillCircleMarker(Graphics graphics, float left, float top, float right, float bottom, Fill fill)
  {
    Brush brush = ChartDrawingHelpers.CreateBoundsBrush(fill, left, top, right, bottom);
    graphics.FillEllipse(brush, left, top, right - left, bottom - top);
    brush.Dispose();
  }

  private static void DrawPlusMarker(Graphics graphics, float left, float top, float right, float bottom, Line line)
  {
    // Two lines through the centre: one vertical, one horizontal.
    float x = (left + right) / 2f;
    float y = (top + bottom) / 2f;
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    graphics.DrawLine(pen, x, top, x, bottom);
    graphics.DrawLine(pen, left, y, right, y);
    pen.Dispose();
  }

  private static void FillPlusMarker(Graphics graphics, float left, float top, float right, float bottom, Fill fill)
  {
  }

  private static void DrawXMarker(Graphics graphics, float left, float top, float right, float bottom, Line line)
  {
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    // The two diagonals of the marker box.
    graphics.DrawLine(pen, left, top, right, bottom);
    graphics.DrawLine(pen, left, bottom, right, top);
    pen.Dispose();
  }

  private static void FillXMarker(Graphics graphics, float left, float top, float right, float bottom, Fill fill)
  {
  }

  /// <summary>
  /// The X marker's two diagonals plus a vertical line through the centre, giving six arms.
  /// </summary>
  private static void DrawStarMarker(Graphics graphics, float left, float top, float right, float bottom, Line line)
  {
    float x = (left + right) / 2f;
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    graphics.DrawLine(pen, left, top, right, bottom);
    graphics.DrawLine(pen, left, bottom, right, top);
    graphics.DrawLine(pen, x, top, x, bottom);
    pen.Dispose();
  }

  /// <summary>
  /// Draws one error bar for each non-null element. Each element's SeriesIndex picks its ErrorBars
  /// settings from the series' ActiveErrorBars, and the ChartStyleResolver supplies the line.
  /// </summary>
  public static void DrawErrorBars(Graphics a, Series b, ErrorBarElement[] c, bool d, ChartStyleResolver e)
  {
    ErrorBarElement[] array = c;
    for (int i = 0; i < array.Length; i++)
    {
      ErrorBarElement element = array[i];
      if (element != null)
      {
        ErrorBars bar = b.ActiveErrorBars[element.SeriesIndex];
        ChartDrawingHelpers.DrawErrorBar(a, element, bar, d, e);
      }
    }
  }

  /// <summary>
  /// Draws the minus and plus arms of one error bar from the element's LeftMargin (position),
  /// TopMargin (baseline) and TextDirectionValue (arm length). d chooses the orientation: when it
  /// is false, the two coordinates swap roles, and the bar turns by 90 degrees.
  /// </summary>
  private static void DrawErrorBar(Graphics a, ErrorBarElement b, ErrorBars c, bool d, ChartStyleResolver e)
  {
    // Half-length of the end cap tick drawn across each arm, in drawing units.
    int num = 4;
    Line value = e.ResolveErrorBarBorder(c);
    Pen pen = ChartDrawingHelpers.CreatePen(a, value);
    pen = ChartDrawingHelpers.ApplyLineStyle(pen, value as EnhancedSolidLine);
    float position = b.LeftMargin;
    float baseline = b.TopMargin;
    bool flag = c.NoEndCap;
    float length = b.TextDirectionValue;
    ErrorBarType type = c.Type;
    // Both turns on the plus and the minus arms; Plus or Minus alone draws one arm.
    bool drawPlus = type == ErrorBarType.Both || type == ErrorBarType.Plus;
    bool drawMinus = type == ErrorBarType.Both || type == ErrorBarType.Minus;
    if (b.Direction == ErrorBarDirection.X)
    {
      // Example with X direction, d true, position 50, baseline 100, length 20: the minus arm runs
      // from (50,100) to (30,100) and its tick goes from (29,96) to (29,104). The plus arm runs to
      // (70,100) with its tick at x = 69. Both ticks sit one unit below their arm's end value.
      if (drawMinus)
      {
        float end = position - length;
        if (d)
        {
          a.DrawLine(pen, position, baseline, end, baseline);
          // NoEndCap suppresses the tick and keeps the arm.
          if (!flag)
          {
            a.DrawLine(pen, end - 1f, baseline - num, end - 1f, baseline + num);
          }
        }
        else
        {
          a.DrawLine(pen, baseline, position, baseline, end);
          if (!flag)
          {
            a.DrawLine(pen, baseline - num, end - 1f, baseline + num, end - 1f);
          }
        }
      }
      if (drawPlus)
      {
        float end = position + length;
        if (d)
        {
          a.DrawLine(pen, position, baseline, end, baseline);
          if (!flag)
          {
            a.DrawLine(pen, end - 1f, baseline - num, end - 1f, baseline + num);
          }
        }
        else
        {
          a.DrawLine(pen, baseline, position, baseline, end);
          if (!flag)
          {
            a.DrawLine(pen, baseline - num, end - 1f, baseline + num, end - 1f);
          }
        }
      }
    }
    else
    {
      // Y direction with d true: the plus arm goes toward smaller y (baseline - length) and the
      // minus arm toward larger y. The plus tick is offset by one unit; the minus tick sits
      // exactly at the end.
      if (drawPlus)
      {
        if (d)
        {
          a.DrawLine(pen, position, baseline, position, baseline - length);
          if (!flag)
          {
            a.DrawLine(pen, position - num, baseline - length - 1f, position + num, baseline - length - 1f);
          }
        }
        else
        {
          // Y direction with d false: the arms run along x instead, plus toward baseline + length
          // and minus toward baseline - length, with ticks spanning position ± 4.
          a.DrawLine(pen, baseline, position, baseline + length, position);
          if (!flag)
          {
            a.DrawLine(pen, baseline + length, position - num, baseline + length, position + num);
          }
        }
      }
      if (drawMinus)
      {
        if (d)
        {
          a.DrawLine(pen, position, baseline, position, baseline + length);
          if (!flag)
          {
            a.DrawLine(pen, position - num, baseline + length, position + num, baseline + length);
          }
        }
        else
        {
          a.DrawLine(pen, baseline, position, baseline - length, position);
          if (!flag)
          {
            a.DrawLine(pen, baseline - length - 1f, position - num, baseline - length - 1f, position + num);
          }
        }
      }
    }
    pen.Dispose();
  }

  private static void FillStarMarker(Graphics graphics, float left, float top, float right, float bottom, Fill fill)
  {
  }

  /// <summary>
  /// Draws a thin rectangle from the horizontal middle of the box to its right edge, covering 40%
  /// to 60% of its height. Example: a 10 x 10 box at the origin gives x 5 to 10 and y 4 to 6.
  /// </summary>
  private static void DrawDotMarker(Graphics graphics, float left, float top, float right, float bottom, Line line)
  {
    float num = right - left;
    float num2 = bottom - top;
    float x = left + 0.5f * num;
    float x2 = left + 1f * num;
    float y = top + 0.4f * num2;
    float y2 = top + 0.6f * num2;
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    graphics.DrawRectangle(pen, x, y, x2 - x, y2 - y);
    pen.Dispose();
  }

  /// <summary>
  /// Fills the same rectangle as DrawDotMarker, with the brush laid over that rectangle rather than
  /// the marker box.
  /// </summary>
  private static void FillDotMarker(Graphics graphics, float left, float top, float right, float bottom, Fill fill)
  {
    float num = right - left;
    float num2 = bottom - top;
    float num3 = left + 0.5f * num;
    float num4 = left + 1f * num;
    float num5 = top + 0.4f * num2;
    float num6 = top + 0.6f * num2;
    Brush brush = ChartDrawingHelpers.CreateBoundsBrush(fill, num3, num5, num4, num6);
    graphics.FillRectangle(brush, num3, num5, num4 - num3, num6 - num5);
    brush.Dispose();
  }

  /// <summary>
  /// A band across the full width of the box, covering 40% to 60% of its height.
  /// </summary>
  private static void DrawDashMarker(Graphics graphics, float left, float top, float right, float bottom, Line line)
  {
    float num = bottom - top;
    float y = top + 0.4f * num;
    float y2 = top + 0.6f * num;
    Pen pen = ChartDrawingHelpers.CreatePen(graphics, line);
    graphics.DrawRectangle(pen, left, y, right - left, y2 - y);
    pen.Dispose();
  }

  /// <summary>
  /// Fills the same band as DrawDashMarker, with the brush spanning only the band.
  /// </summary>
  private static void FillDashMarker(Graphics graphics, float left, float top, float right, float bottom, Fill fill)
  {
    float num = bottom - top;
    float num2 = top + 0.4f * num;
    float num3 = top + 0.6f * num;
    Brush brush = ChartDrawingHelpers.CreateBoundsBrush(fill, left, num2, right, num3);
    graphics.FillRectangle(brush, left, num2, right - left, num3 - num2);
    brush.Dispose();
  }

  /// <summary>
  /// Tests whether the point (a,b) lies in the quad with corners (c,d), (f,g), (f,h) and (c,e), by
  /// splitting it along the diagonal from (c,d) to (f,h) into two triangles. Since TriangleSignTest
  /// is strict, points on the quad's edges or on that diagonal test false.
  /// </summary>
  public static bool IsPointInQuad(float a, float b, float c, float d, float e, float f, float g, float h)
  {
    return ChartDrawingHelpers.TriangleSignTest(a, b, c, d, f, g, f, h) || ChartDrawingHelpers.TriangleSignTest(a, b, f, h, c, e, c, d);
  }

  /// <summary>
  /// Strokes a side face with x values b and c and y values d to g. The edges (b,f)-(c,g) and
  /// (b,d)-(c,e) are always drawn. h adds the vertical edge at x = b and i the vertical edge at x =
  /// c.
  /// </summary>
  public static void DrawBoxLeftEdges(Graphics a, float b, float c, float d, float e, float f, float g, bool h, bool i, Line j)
  {
    Pen pen = ChartDrawingHelpers.CreatePen(a, j);
    try
    {
      if (h)
      {
        a.DrawLine(pen, b, f, b, d);
      }
      a.DrawLine(pen, b, f, c, g);
      a.DrawLine(pen, b, d, c, e);
      if (i)
      {
        a.DrawLine(pen, c, g, c, e);
      }
    }
    catch (OverflowException)
    {
    }
    pen.Dispose();
  }

  /// <summary>
  /// Fills the four corners that DrawBoxLeftEdges outlines, whatever the edge flags h and i say,
  /// with the brush laid out over k. A coordinate overflow skips the fill.
  /// </summary>
  public static void FillBoxLeftShape(Graphics a, float b, float c, float d, float e, float f, float g, bool h, bool i, Fill j, RectangleF k)
  {
    Brush brush = ChartDrawingHelpers.CreateBrush(j, k);
    PointF pointF = new PointF(b, f);
    PointF pointF2 = new PointF(c, g);
    PointF pointF3 = new PointF(c, e);
    PointF pointF4 = new PointF(b, d);
    PointF[] points = new PointF[]
      {
        pointF,
        pointF2,
        pointF3,
        pointF4
      };
    try
    {
      a.FillPolygon(brush, points);
    }
    catch (OverflowException)
    {
    }
    brush.Dispose();
  }

  /// <summary>
  /// Companion of IsPointInQuad for a quad whose top edge runs from (c,e) to (d,e) and whose bottom
  /// edge runs from (g,h) to (f,h). It is split along the diagonal from (c,e) to (g,h), and points
  /// on edges or that diagonal test false.
  /// </summary>
  public static bool IsPointInQuadMirror(float a, float b, float c, float d, float e, float f, float g, float h)
  {
    return ChartDrawingHelpers.TriangleSignTest(a, b, c, e, d, e, g, h) || ChartDrawingHelpers.TriangleSignTest(a, b, g, h, f, h, c, e);
  }

  /// <summary>
  /// Strokes a face with a top edge at y = f (x from b to d) and a bottom edge at y = g (x from c
  /// to e). The two connecting edges are always drawn; h adds the top edge and i the bottom edge.
  /// </summary>
  public static void DrawBoxRightEdges(Graphics a, float b, float c, float d, float e, float f, float g, bool h, bool i, Line j)
  {
    Pen pen = ChartDrawingHelpers.CreatePen(a, j);
    try
    {
      if (h)
      {
        a.DrawLine(pen, d, f, b, f);
      }
      a.DrawLine(pen, d, f, e, g);
      a.DrawLine(pen, b, f, c, g);
      if (i)
      {
        a.DrawLine(pen, e, g, c, g);
      }
    }
    catch (OverflowException)
    {
    }
    pen.Dispose();
  }

  /// <summary>
  /// Fills the corners that DrawBoxRightEdges outlines, ignoring the edge flags, with the brush
  /// over k.
  /// </summary>
  public static void FillBoxRightShape(Graphics a, float b, float c, float d, float e, float f, float g, bool h, bool i, Fill j, RectangleF k)
  {
    Brush brush = ChartDrawingHelpers.CreateBrush(j, k);
    PointF pointF = new PointF(d, f);
    PointF pointF2 = new PointF(e, g);
    PointF pointF3 = new PointF(c, g);
    PointF pointF4 = new PointF(b, f);
    PointF[] points = new PointF[]
      {
        pointF,
        pointF2,
        pointF3,
        pointF4
      };
    try
    {
      a.FillPolygon(brush, points);
    }
    catch (OverflowException)
    {
    }
    brush.Dispose();
  }

  /// <summary>
  /// The four x values come first (b to e) and then the four y values (f to i). Corner n pairs the
  /// nth x with the nth y, and the corners are filled in that order. Unlike the box fills, an
  /// overflow here is not caught.
  /// </summary>
  public static void FillQuad(Graphics a, float b, float c, float d, float e, float f, float g, float h, float i, Fill j, RectangleF k)
  {
    Brush brush = ChartDrawingHelpers.CreateBrush(j, k);
    PointF[] points = new PointF[4];
    points[0] = new PointF(b, f);
    points[1] = new PointF(c, g);
    points[2] = new PointF(d, h);
    points[3] = new PointF(e, i);
    a.FillPolygon(brush, points);
    brush.Dispose();
  }

  /// <summary>
  /// Returns a new Font with the same family and style and a size multiplied by scale. The caller
  /// owns it and must dispose it.
  /// </summary>
  internal static Font ScaleFont(Font font, float scale)
  {
    return new Font(font.FontFamily, font.Size * scale, font.Style);
  }

  public static SizeF MeasureText(Graphics graphics, string text, Font font)
  {
    return ChartDrawingHelpers.MeasureTextScaled(graphics, text, font, 1f);
  }
  /// <summary>
  /// Measures text with the font scaled by scale. Only the temporary scaled font is disposed; the
  /// caller's font is never touched.
  /// </summary>
  public static SizeF MeasureTextScaled(Graphics graphics, string text, Font font, float scale)
  {
    bool flag = false;
    if (scale != 1f)
    {
      font = ChartDrawingHelpers.ScaleFont(font, scale);
      flag = true;
    }
    SizeF result = graphics.MeasureString(text, font);
    if (flag)
    {
      font.Dispose();
    }
    return result;
  }

  public static void DrawText(Graphics graphics, float x, float y, string text, Font font, Fill fill, float anchorX, float anchorY)
  {
    ChartDrawingHelpers.DrawTextScaled(graphics, x, y, text, font, fill, anchorX, anchorY, 1f);
  }
  /// <summary>
  /// Draws text so that the anchor point (x,y) falls at the chosen fraction of the text box. The
  /// brush is laid out over the text box, so a gradient or image spans exactly the string.
  /// </summary>
  public static void DrawTextScaled(Graphics graphics, float x, float y, string text, Font font, Fill fill, float anchorX, float anchorY, float scale)
  {
    bool flag = false;
    if (scale != 1f)
    {
      font = ChartDrawingHelpers.ScaleFont(font, scale);
      flag = true;
    }
    SizeF sizeF = graphics.MeasureString(text, font);
    // anchorX and anchorY are anchor fractions of the text size. Example: 0.5 and 0.5 centre text that is 40
    // by 10 at (100,100), starting it at (80,95).
    PointF pointF = new PointF(x - anchorX * sizeF.Width, y - anchorY * sizeF.Height);
    // Empty text measures zero in at least one dimension and is skipped, which also keeps
    // CreateBrush from getting a degenerate rectangle.
    if (0f < sizeF.Width && 0f < sizeF.Height)
    {
      // GDI+ failures surface as ExternalException; these are swallowed, so the text is skipped
      // and the scaled font is still disposed below.
      try
      {
        Brush brush = ChartDrawingHelpers.CreateBrush(fill, new RectangleF(pointF, sizeF));
        graphics.DrawString(text, font, brush, pointF.X, pointF.Y);
        brush.Dispose();
      }
      catch (ExternalException)
      {
      }
    }
    if (flag)
    {
      font.Dispose();
    }
  }

  public static void DrawVerticalText(Graphics graphics, float x, float y, string text, Font font, Fill fill, float anchorX, float anchorY)
  {
    ChartDrawingHelpers.DrawVerticalTextScaled(graphics, x, y, text, font, fill, anchorX, anchorY, 1f);
  }
  /// <summary>
  /// Draws text turned 270 degrees so that it reads upward. The text then spans its height to the
  /// right of the origin and its width upward from it, which is why the offsets use Height for x
  /// and Width for y. Example: anchors 0.5 and 0.5, text 40 x 10 and point (100,100) give origin
  /// (95,120) and cover x 95 to 105, y 80 to 120.
  /// </summary>
  public static void DrawVerticalTextScaled(Graphics graphics, float x, float y, string text, Font font, Fill fill, float anchorX, float anchorY, float scale)
  {
    bool flag = false;
    if (scale != 1f)
    {
      font = ChartDrawingHelpers.ScaleFont(font, scale);
      flag = true;
    }
    SizeF sizeF = graphics.MeasureString(text, font);
    PointF pointF = new PointF(x - anchorX * sizeF.Height, y + anchorY * sizeF.Width);
    if (0f < sizeF.Width && 0f < sizeF.Height)
    {
      try
      {
        // The brush rectangle is in the same unrotated coordinates as the string, so the world
        // transform turns the brush with the text.
        Brush brush = ChartDrawingHelpers.CreateBrush(fill, new RectangleF(pointF, sizeF));
        // Save and Restore bracket the rotation so the caller's transform is back in place once
        // the text is drawn.
        GraphicsState transform = graphics.Save();
        graphics.TranslateTransform(pointF.X, pointF.Y);
        // Rotating between a translation to the origin point and one back turns the text about the
        // origin point rather than about (0,0).
        graphics.RotateTransform(270f);
        graphics.TranslateTransform(-pointF.X, -pointF.Y);
        graphics.DrawString(text, font, brush, pointF.X, pointF.Y);
        graphics.Restore(transform);
        brush.Dispose();
      }
      catch (ExternalException)
      {
      }
    }
    if (flag)
    {
      font.Dispose();
    }
  }

  public static PaddedTextElement LayoutTextAbove(Graphics a, float b, float c, float d, float e, string f, Font g, TextDirection h, int i, int j)
  {
    return ChartDrawingHelpers.LayoutTextAboveScaled(a, b, c, d, e, f, g, h, i, 1f, j);
  }
  /// <summary>
  /// Places a padded label box centred in x on the middle of b and d and set next to the y value e,
  /// with a 2.25 pt gap and 0.75 pt padding on each side, both multiplied by j. The text is
  /// measured by SeriesLabelRenderer inside the box given by the two corners, and its extra out
  /// values are passed straight into the result.
  /// </summary>
  public static PaddedTextElement LayoutTextAboveScaled(Graphics a, float b, float c, float d, float e, string f, Font g, TextDirection h, int i, float j, int k)
  {
    bool flag = false;
    if (j != 1f)
    {
      g = ChartDrawingHelpers.ScaleFont(g, j);
      flag = true;
    }
    SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
    SizeF sizeF = renderer.MeasureTextLayout(a, f, g, ChartDrawingHelpers.NormalizeRect(b, c, d, e), h, i, out PointF[] bbCenters, out SizeF lpSizeFs);
    float num = ChartDrawingHelpers.ToPointsX(a, 2.25f * j);
    float num2 = ChartDrawingHelpers.ToPointsX(a, 0.75f * j);
    float num3 = ChartDrawingHelpers.ToPointsY(a, 0.75f * j);
    float num4 = sizeF.Width + 2f * num2;
    float num5 = sizeF.Height + 2f * num3;
    PaddingF paddingF = new PaddingF(num2, num3, num2, num3);
    float num6 = 0f;
    float num7 = 0f;
    // When c is less than e, the box starts one gap past e in the direction of growing y;
    // otherwise it ends one gap before e. Example at 96 DPI in pixels: gap 3 and padding 1, so a
    // 40 x 12 text gives a 42 x 14 box. With b = 0, d = 20, c = 50, e = 100, the box spans
    // (-11,103) to (31,117).
    if (c < e)
    {
      num6 = (b + d) / 2f - num4 / 2f;
      num7 = e + num;
    }
    else
    {
      num6 = (b + d) / 2f - num4 / 2f;
      num7 = e - num - num5;
    }
    // Only the scaled copy made above is disposed; at scale 1 the caller's font is used directly
    // and left alone.
    if (flag)
    {
      g.Dispose();
    }
    return new PaddedTextElement(num6, num7, num6 + num4, num7 + num5, paddingF, h, i, lpSizeFs, bbCenters, k);
  }

  public static PaddedTextElement LayoutTextBelow(Graphics a, float b, float c, float d, float e, string f, Font g, TextDirection h, int i, int j)
  {
    return ChartDrawingHelpers.LayoutTextBelowScaled(a, b, c, d, e, f, g, h, i, 1f, j);
  }
  /// <summary>
  /// The mirror of LayoutTextAboveScaled: for c less than e the box ends one gap before e,
  /// otherwise it starts one gap past e. Centring, gap and padding are the same.
  /// </summary>
  public static PaddedTextElement LayoutTextBelowScaled(Graphics a, float b, float c, float d, float e, string f, Font g, TextDirection h, int i, float j, int k)
  {
    bool flag = false;
    if (j != 1f)
    {
      g = ChartDrawingHelpers.ScaleFont(g, j);
      flag = true;
    }
    SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
    SizeF sizeF = renderer.MeasureTextLayout(a, f, g, ChartDrawingHelpers.NormalizeRect(b, c, d, e), h, i, out PointF[] bbCenters, out SizeF lpSizeFs);
    float num = ChartDrawingHelpers.ToPointsX(a, 2.25f * j);
    float num2 = ChartDrawingHelpers.ToPointsX(a, 0.75f * j);
    float num3 = ChartDrawingHelpers.ToPointsY(a, 0.75f * j);
    float num4 = sizeF.Width + 2f * num2;
    float num5 = sizeF.Height + 2f * num3;
    PaddingF paddingF = new PaddingF(num2, num3, num2, num3);
    float num6 = 0f;
    float num7 = 0f;
    if (c < e)
    {
      num6 = (b + d) / 2f - num4 / 2f;
      num7 = e - num - num5;
    }
    else
    {
      num6 = (b + d) / 2f - num4 / 2f;
      num7 = e + num;
    }
    if (flag)
    {
      g.Dispose();
    }
    return new PaddedTextElement(num6, num7, num6 + num4, num7 + num5, paddingF, h, i, lpSizeFs, bbCenters, k);
  }

  /// <summary>
  /// Places the label beside the x value d, centred in y on the middle of c and e. When b ≤ d the
  /// box starts one gap past d; otherwise it ends one gap before d. There is no scale argument, so
  /// gap and padding are fixed at 2.25 pt and 0.75 pt.
  /// </summary>
  public static PaddedTextElement LayoutTextRight(Graphics a, float b, float c, float d, float e, string f, Font g, TextDirection h, int i, int j)
  {
    SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
    SizeF sizeF = renderer.MeasureTextLayout(a, f, g, ChartDrawingHelpers.NormalizeRect(b, c, d, e), h, i, out PointF[] bbCenters, out SizeF lpSizeFs);
    float num = ChartDrawingHelpers.ToPointsX(a, 2.25f);
    float num2 = ChartDrawingHelpers.ToPointsX(a, 0.75f);
    float num3 = ChartDrawingHelpers.ToPointsY(a, 0.75f);
    float num4 = sizeF.Width + 2f * num2;
    float num5 = sizeF.Height + 2f * num3;
    PaddingF paddingF = new PaddingF(num2, num3, num2, num3);
    float num6 = 0f;
    float num7 = 0f;
    if (b <= d)
    {
      num6 = d + num;
      num7 = (c + e) / 2f - num5 / 2f;
    }
    else
    {
      num6 = d - num - num4;
      num7 = (c + e) / 2f - num5 / 2f;
    }
    return new PaddedTextElement(num6, num7, num6 + num4, num7 + num5, paddingF, h, i, lpSizeFs, bbCenters, j);
  }

  /// <summary>
  /// Unlike LayoutTextRight, this ignores which way the box runs and always starts the label one
  /// gap past the larger of b and d, centred vertically on the box.
  /// </summary>
  public static PaddedTextElement LayoutTextRightOfBox(Graphics a, float b, float c, float d, float e, string f, Font g, TextDirection h, int i, int j)
  {
    SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
    SizeF sizeF = renderer.MeasureTextLayout(a, f, g, ChartDrawingHelpers.NormalizeRect(b, c, d, e), h, i, out PointF[] bbCenters, out SizeF lpSizeFs);
    float num = ChartDrawingHelpers.ToPointsX(a, 2.25f);
    float num2 = ChartDrawingHelpers.ToPointsX(a, 0.75f);
    float num3 = ChartDrawingHelpers.ToPointsY(a, 0.75f);
    float num4 = sizeF.Width + 2f * num2;
    float num5 = sizeF.Height + 2f * num3;
    PaddingF paddingF = new PaddingF(num2, num3, num2, num3);
    float num6 = Math.Max(b, d) + num;
    float num7 = (c + e) / 2f - num5 / 2f;
    return new PaddedTextElement(num6, num7, num6 + num4, num7 + num5, paddingF, h, i, lpSizeFs, bbCenters, j);
  }

  /// <summary>
  /// Centres a padded label on the point (b,c). The text is measured in a very large rectangle at
  /// that point, and no gap is added, only the 0.75 pt padding on each side.
  /// </summary>
  public static PaddedTextElement LayoutTextCentered(Graphics a, float b, float c, string d, Font e, TextDirection f, int g, int h)
  {
    SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
    SizeF sizeF = renderer.MeasureTextLayout(a, d, e, new RectangleF(b, c, 2.1474836E+09f, 2.1474836E+09f), f, g, out PointF[] bbCenters, out SizeF lpSizeFs);
    float num = ChartDrawingHelpers.ToPointsX(a, 0.75f);
    float num2 = ChartDrawingHelpers.ToPointsY(a, 0.75f);
    float num3 = sizeF.Width + 2f * num;
    float num4 = sizeF.Height + 2f * num2;
    PaddingF paddingF = new PaddingF(num, num2, num, num2);
    b -= num3 / 2f;
    c -= num4 / 2f;
    return new PaddedTextElement(b, c, b + num3, c + num4, paddingF, f, g, lpSizeFs, bbCenters, h);
  }

  /// <summary>
  /// Places a label at angle d degrees and distance e from the centre (b,c), with y flipped so
  /// angles turn counterclockwise on screen. The box's side facing that direction touches the point
  /// at distance e, and the box extends back toward the centre.
  /// </summary>
  public static PaddedTextElement LayoutTextRotated(Graphics a, float b, float c, float d, float e, string f, Font g, TextDirection h, int i, int j)
  {
    SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
    SizeF sizeF = renderer.MeasureTextLayout(a, f, g, new RectangleF(b, c, 2.1474836E+09f, 2.1474836E+09f), h, i, out PointF[] bbCenters, out SizeF lpSizeFs);
    float num = ChartDrawingHelpers.ToPointsX(a, 0.75f);
    float num2 = ChartDrawingHelpers.ToPointsY(a, 0.75f);
    float num3 = sizeF.Width + 2f * num;
    float num4 = sizeF.Height + 2f * num2;
    PaddingF paddingF = new PaddingF(num, num2, num, num2);
    // Example: centre (100,100), e = 50, d = 0 and a 30 x 10 box give left = 100 + 50 - 30 = 120
    // and top = 95. The box spans x 120 to 150 and touches (150,100). At d = 180 the box starts at
    // x = b - e instead.
    b += e * (float)Math.Cos((double)(d * 3.1415926535897931 / 180.0)) - num3 * (1f + (float)Math.Cos((double)(d * 3.1415926535897931 / 180.0))) / 2f;
    // At 90 degrees the box's top sits at c - e and it hangs below that point; at 270 its bottom
    // sits at c + e; at 0 and 180 it is centred on c.
    c -= e * (float)Math.Sin((double)(d * 3.1415926535897931 / 180.0)) + num4 * (1f - (float)Math.Sin((double)(d * 3.1415926535897931 / 180.0))) / 2f;
    return new PaddedTextElement(b, c, b + num3, c + num4, paddingF, h, i, lpSizeFs, bbCenters, j);
  }

  /// <summary>
  /// Limits a value to [-20000, 20000]. Example: 25000 becomes 20000 and -3 stays -3. NaN passes
  /// through Math.Max and Math.Min unchanged.
  /// </summary>
  internal static float ClampCoordinate(float value)
  {
    float min = -20000f;
    float max = 20000f;
    return Math.Min(Math.Max(value, min), max);
  }

  /// <summary>
  /// Comparison for the descending sort: null before any node, then higher TotalValue first, then
  /// lower PointIndex first. double.CompareTo puts NaN below every number, so a NaN total sorts
  /// after all numeric totals here.
  /// </summary>
  private class NodeDescendingComparer : IComparer<ChartTreeNode>
  {
    public int Compare(ChartTreeNode a, ChartTreeNode b)
    {
      if (a == null)
      {
        if (b == null)
        {
          return 0;
        }
        return -1;
      }
      else
      {
        if (b == null)
        {
          return 1;
        }
      }
      // b and a are swapped on purpose, which reverses the order: a total of 7 comes before a
      // total of 3.
      int num = b.TotalValue.CompareTo(a.TotalValue);
      if (num != 0)
      {
        return num;
      }
      return a.PointIndex.CompareTo(b.PointIndex);
    }
  }
  /// <summary>
  /// Exact reverse of the descending comparer for nulls and totals: null after any node and lower
  /// TotalValue first. Ties still go to the lower PointIndex, so equal totals keep the same
  /// relative order in both sorts.
  /// </summary>
  private class NodeAscendingComparer : IComparer<ChartTreeNode>
  {
    public int Compare(ChartTreeNode a, ChartTreeNode b)
    {
      if (a == null)
      {
        if (b == null)
        {
          return 0;
        }
        return 1;
      }
      else
      {
        if (b == null)
        {
          return -1;
        }
      }
      int num = a.TotalValue.CompareTo(b.TotalValue);
      if (num != 0)
      {
        return num;
      }
      return a.PointIndex.CompareTo(b.PointIndex);
    }
  }
  /// <summary>
  /// Number of steps in a full circle for the arc band methods, giving 360 / 48 = 7.5 degrees per
  /// step. The field is not readonly, so changing it affects every later arc drawn through this
  /// class.
  /// </summary>
  private static int ArcSegmentCount = 48;
  /// <summary>
  /// Number of chords, triangles or quads used for a full ellipse or ring in the ellipse and ring
  /// methods. With 48, each piece covers 7.5 degrees.
  /// </summary>
  private static int EllipseSegmentCount = 48;
}
