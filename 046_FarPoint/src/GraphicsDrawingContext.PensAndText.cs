/*
 * Converts drawing-model line descriptions into GDI+ pens and renders text, icons and clip changes
 * through a Graphics-backed drawing context. CreatePen maps width, zoom, brush, dash, join, cap,
 * arrowhead and compound-line settings onto a System.Drawing.Pen, handing arrowheads to
 * ApplyLineEnd and stripe layouts to BuildCompoundArray. The text entry points go through
 * DrawRichText, which falls back to DrawPlainText when one font covers the text; both pass a
 * format result, a rectangle and painting data to the native WindowsGraphics renderer, forcing
 * PreserveTransform on for the call and adding StartGdiPrinting/StopGdiPrinting while printing.
 * Icon drawing loads an embedded resource, runs filters that replace the bitmap, and disposes the
 * final bitmap after drawing.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;
using IDrawingContext = GrapeCity.Drawing.IDrawingContext;
using WindowsGraphics = GrapeCity.Native.WindowsGraphics;
using TextFormatFlags = GrapeCity.Native.TextFormatFlags;

internal sealed partial class GraphicsDrawingContext : IDrawingContext
{
  /// <summary>
  /// Returns null when the line is missing, hidden, a group pen with no groupPen to inherit from,
  /// or when no brush can be built; otherwise the caller owns and must dispose the returned Pen.
  /// The width is zoomed and then raised to at least 1, so width 0.5 at zoom 1.5 gives 0.75, which
  /// becomes 1.
  /// </summary>
  internal static Pen CreatePen(GrapeCity.Spreadsheet.IWorkbook workbook, GrapeCity.Drawing.Pen linePen, RectangleF bounds, ShapeVisual visual, double zoom, bool brushFlag, Color defaultColor, Pen groupPen = null, bool relativeCompound = true)
  {
    if (linePen == null || linePen == GrapeCity.Drawing.Pen.NoPen || !linePen.Visible)
      return null;
    bool isGroupPen = linePen == GrapeCity.Drawing.Pen.GroupPen;
    if (isGroupPen && groupPen == null)
      return null;
    // Group pens take their width from the supplied groupPen instead of linePen.
    double scaledWidth = isGroupPen ? (double) groupPen.Width : linePen.Width;
    if (zoom != 1.0)
      scaledWidth *= zoom;
    // The round trip through float makes this double equal to the float value later passed to the
    // Pen constructor and used as the miter limit.
    double width = (double) (float) System.Math.Max(scaledWidth, 1.0);
    Brush brush;
    Pen pen;
    if (linePen.Brush != GrapeCity.Drawing.Brush.Empty)
    {
      if (visual == null)
      {
        // Without a visual, an inset pen has its brush bounds grown by the unzoomed line width on
        // every side; bounds is a struct parameter, so the caller's rectangle is unchanged.
        if (linePen.Alignment == GrapeCity.Drawing.PenAlignment.Inset)
        {
          float offset = (float) linePen.Width;
          bounds.Inflate(offset, offset);
        }
        brush = GraphicsDrawingContext.CreateBrush(workbook, linePen.Brush, bounds, null, brushFlag, defaultColor, null);
      }
      else
      {
        // With a visual, brushes come from CreateBrushes and only the first element is used; group
        // pens pass Brush.Group together with the group pen's brush so the inherited fill is
        // resolved.
        Brush[] brushArray = isGroupPen ? GraphicsDrawingContext.CreateBrushes(workbook, GrapeCity.Drawing.Brush.Group, true, visual, groupPen.Brush, brushFlag, Color.Black) : GraphicsDrawingContext.CreateBrushes(workbook, linePen.Brush, true, visual, null, brushFlag, Color.Black);
        brush = brushArray == null ? null : brushArray[0];
      }
      // Without a brush there is nothing to stroke, so no pen is produced even though the line is
      // visible.
      if (brush == null)
        return null;
      pen = new Pen(brush, (float) width);
      // Named patterns are assigned through DashPattern, whose values GDI+ treats as multiples of
      // the pen width; styles not listed here leave the pen solid.
      switch (linePen.DashStyle)
      {
        case GrapeCity.Drawing.DashStyle.Round:
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
          pen.DashPattern = GraphicsDrawingContext.BlurWeights;
          break;
        case GrapeCity.Drawing.DashStyle.Dot4:
          pen.DashPattern = GraphicsDrawingContext.EdgeWeights;
          break;
        case GrapeCity.Drawing.DashStyle.Dash6:
          pen.DashPattern = GraphicsDrawingContext.dashPatternDashDot;
          break;
        case GrapeCity.Drawing.DashStyle.Dash3:
          pen.DashPattern = GraphicsDrawingContext.dashDotPattern;
          break;
        case GrapeCity.Drawing.DashStyle.LongDash:
          pen.DashPattern = GraphicsDrawingContext.dashPatternLongDash;
          break;
        case GrapeCity.Drawing.DashStyle.DashDot:
          pen.DashPattern = GraphicsDrawingContext.dashPatternLongDashDot;
          break;
        case GrapeCity.Drawing.DashStyle.Dash:
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
          break;
        case GrapeCity.Drawing.DashStyle.Dot:
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
          break;
        case GrapeCity.Drawing.DashStyle.DashDot2:
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
          break;
        case GrapeCity.Drawing.DashStyle.DashDot3:
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
          break;
        // Each DashStop contributes a dash length followed by a space length, so stops (3,1) and
        // (1,2) become [3,1,1,2]; a null pattern leaves the pen solid.
        case GrapeCity.Drawing.DashStyle.Custom:
          if (linePen.DashPattern != null)
          {
            GrapeCity.Drawing.DashStop[] dashPattern = linePen.DashPattern;
            int length = dashPattern.Length;
            float[] pattern = new float[length * 2];
            for (int index = 0; index < length; ++index)
            {
              pattern[index * 2] = dashPattern[index].DashLength;
              pattern[index * 2 + 1] = dashPattern[index].SpaceLength;
            }
            pen.DashPattern = pattern;
            break;
          }
          break;
      }
      switch (linePen.LineJoin)
      {
        case GrapeCity.Drawing.LineJoin.Round:
          pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
          break;
        case GrapeCity.Drawing.LineJoin.Bevel:
          pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
          break;
        case GrapeCity.Drawing.LineJoin.Miter:
          pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
          // An unset miter limit becomes the pen width, and a set limit is capped at that width:
          // width 4 with limit 8 gives 4, with limit 2 gives 2. Joins other than the three listed
          // keep the GDI+ default.
          pen.MiterLimit = !linePen.IsSet<GrapeCity.Drawing.Pen.Attributes>(GrapeCity.Drawing.Pen.Attributes.miterLimit) ? (float) width : (float) System.Math.Min(linePen.MiterLimit, width);
          break;
      }
    }
    else
      pen = new Pen(Color.Empty, (float) width);
    // The chosen cap is applied to each end that has no arrowhead; DashCap is set alongside so the
    // ends of dashes match, and an unlisted cap keeps Flat ends with the default DashCap.
    System.Drawing.Drawing2D.LineCap lineCap = System.Drawing.Drawing2D.LineCap.Flat;
    switch (linePen.LineCap)
    {
      case GrapeCity.Drawing.LineCap.Square:
        lineCap = System.Drawing.Drawing2D.LineCap.Square;
        pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
        break;
      case GrapeCity.Drawing.LineCap.Flat:
        pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
        break;
      case GrapeCity.Drawing.LineCap.Round:
        lineCap = System.Drawing.Drawing2D.LineCap.Round;
        pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
        break;
    }
    // Arrowheads are sized from the unzoomed linePen.Width because ApplyLineEnd applies zoom
    // itself; the head becomes the start cap and the tail the end cap.
    GrapeCity.Drawing.CustomLineEnd lineEndHead = linePen.LineEndHead;
    if (lineEndHead.Type != GrapeCity.Drawing.ArrowheadStyle.None)
    {
      GraphicsDrawingContext.ApplyLineEnd(pen, linePen.Width, ref lineEndHead, true, zoom);
    }
    else
    {
      pen.StartCap = lineCap;
    }
    GrapeCity.Drawing.CustomLineEnd lineEndTail = linePen.LineEndTail;
    if (lineEndTail.Type != GrapeCity.Drawing.ArrowheadStyle.None)
    {
      GraphicsDrawingContext.ApplyLineEnd(pen, linePen.Width, ref lineEndTail, false, zoom);
    }
    else
    {
      pen.EndCap = lineCap;
    }
    // Alignment and compound stripes apply only to brush-backed pens; the Color.Empty pen keeps
    // the GDI+ defaults.
    if (linePen.Brush != GrapeCity.Drawing.Brush.Empty)
    {
      switch (linePen.Alignment)
      {
        case GrapeCity.Drawing.PenAlignment.Center:
          pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
          break;
        case GrapeCity.Drawing.PenAlignment.Inset:
          pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
          break;
        case GrapeCity.Drawing.PenAlignment.Outset:
          pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Outset;
          break;
      }
      // pen.Alignment is read after the mapping above, so an Inset line, like a pattern-brush
      // line, gets no compound array and draws as a single stroke.
      if (!(linePen.Brush is GrapeCity.Drawing.PatternBrush) && pen.Alignment != System.Drawing.Drawing2D.PenAlignment.Inset)
      {
        switch (linePen.Style)
        {
          case GrapeCity.Drawing.LineStyle.Double:
            // relativeCompound decides whether the stripe ratios are summed directly or first
            // snapped to whole pixels of pen.Width.
            pen.CompoundArray = GraphicsDrawingContext.BuildCompoundArray(pen.Width, GraphicsDrawingContext.compoundDouble, relativeCompound);
            break;
          case GrapeCity.Drawing.LineStyle.ThickThin:
            pen.CompoundArray = GraphicsDrawingContext.BuildCompoundArray(pen.Width, GraphicsDrawingContext.compoundThickThin, relativeCompound);
            break;
          case GrapeCity.Drawing.LineStyle.ThinThick:
            pen.CompoundArray = GraphicsDrawingContext.BuildCompoundArray(pen.Width, GraphicsDrawingContext.compoundThinThick, relativeCompound);
            break;
          case GrapeCity.Drawing.LineStyle.ThickBetweenThin:
            pen.CompoundArray = GraphicsDrawingContext.BuildCompoundArray(pen.Width, GraphicsDrawingContext.GlowWeights, relativeCompound);
            break;
        }
      }
    }
    return pen;
  }

  /// <summary>
  /// Builds a GDI+ CompoundArray, a list of cumulative positions from 0 to at most 1 across the pen
  /// width. The ratios are copied first so the shared static ratio arrays are never modified. In
  /// relative mode ratios [0.3, 0.4, 0.3] become [0, 0.3, 0.7, 1.0].
  /// </summary>
  private static float[] BuildCompoundArray(float width, float[] ratios, bool relative)
  {
    float[] values = new float[ratios.Length];
    Array.Copy(ratios, values, ratios.Length);
    int length = values.Length;
    if (relative)
    {
      float[] positions = new float[length + 1];
      positions[0] = 0.0f;
      for (int index = 0; index < length; ++index)
      {
        positions[index + 1] = values[index] + positions[index];
        if (index + 1 == length)
          break;
      }
      return positions;
    }
    // Pixel mode walks the ratios in pairs, stepping index twice per pass: the first of a pair is
    // rounded to whole pixels, the second becomes the rounded pixel extent of the pair minus the
    // first. With width 5 and ratios [0.3, 0.4, 0.3]: 1.5 rounds away from zero to 2, 3.5 rounds
    // to 4 and 4 - 2 = 2, and the last 1.5 gives 2, so values are [2, 2, 2].
    for (int index = 0; index < length; ++index)
    {
      float ratio = values[index];
      values[index] = (float) System.Math.Round((double) (ratio * width), MidpointRounding.AwayFromZero);
      if (++index == length)
        break;
      values[index] = (float) System.Math.Round((double) ((ratio + values[index]) * width), MidpointRounding.AwayFromZero) - values[index - 1];
    }
    // Positions are running pixel totals divided by width and capped at 1 because rounding can
    // overshoot; the trace above gives 2/5, 4/5 and 6/5 clamped, that is [0, 0.4, 0.8, 1].
    // compound[0] keeps its default 0.
    float total = 0.0f;
    float[] compound = new float[length + 1];
    for (int index = 0; index < length; ++index)
    {
      total += values[index];
      compound[index + 1] = System.Math.Min(1f, total / width);
    }
    return compound;
  }

  /// <summary>
  /// Sets one end of the pen from an arrowhead description. Default-sized Arrow, Diamond and Oval
  /// heads use the built-in GDI+ anchor caps and need no custom cap; other sizes and the Open and
  /// Stealth styles build an AdjustableArrowCap or a path-based CustomLineCap. A LineCapScale of 0
  /// is treated as 1.
  /// </summary>
  private static void ApplyLineEnd(Pen pen, double lineWidth, ref GrapeCity.Drawing.CustomLineEnd lineEnd, bool isStart, double zoom)
  {
    double capScale = lineEnd.LineCapScale == 0.0 ? 1.0 : lineEnd.LineCapScale;
    // Both cap dimensions are computed from the arrowhead size enums and then multiplied by zoom.
    double capWidth = GrapeCity.Spreadsheet.UI.UIHelper.GetLineCapSize(lineEnd.Width, lineEnd.Type, capScale) * zoom;
    double capLength = GrapeCity.Spreadsheet.UI.UIHelper.GetLineCapSize(lineEnd.Length, lineEnd.Type, capScale) * zoom;
    GraphicsPath graphicsPath = null;
    System.Drawing.Drawing2D.CustomLineCap customLineCap;
    switch (lineEnd.Type)
    {
      case GrapeCity.Drawing.ArrowheadStyle.Arrow:
        if (lineEnd.Width == GrapeCity.Drawing.ArrowheadWidth.Default && lineEnd.Length == GrapeCity.Drawing.ArrowheadLength.Default)
        {
          if (isStart)
            pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
          else
            pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
          customLineCap = null;
          break;
        }
        else
        {
          customLineCap = new System.Drawing.Drawing2D.AdjustableArrowCap((float) capWidth, (float) capLength, true);
          break;
        }
      case GrapeCity.Drawing.ArrowheadStyle.Open:
        customLineCap = new System.Drawing.Drawing2D.AdjustableArrowCap((float) capWidth, (float) capLength, false);
        break;
      case GrapeCity.Drawing.ArrowheadStyle.Stealth:
        System.Drawing.Drawing2D.AdjustableArrowCap adjustableArrowCap = new System.Drawing.Drawing2D.AdjustableArrowCap((float) capWidth, (float) capLength, true);
        // Stealth is a filled arrow whose back is notched by a third of its width; a cap width of
        // 6 gives a middle inset of 2.
        adjustableArrowCap.MiddleInset = (float) (capWidth * 0.333333343267441);
        customLineCap = adjustableArrowCap;
        break;
      case GrapeCity.Drawing.ArrowheadStyle.Diamond:
        if (lineEnd.Width == GrapeCity.Drawing.ArrowheadWidth.Default && lineEnd.Length == GrapeCity.Drawing.ArrowheadLength.Default)
        {
          if (isStart)
            pen.StartCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
          else
            pen.EndCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
          customLineCap = null;
          break;
        }
        else
        {
          // The halved sizes are half-extents of a diamond centred on the line end, so the polygon
          // spans the full capWidth by capLength.
          capWidth *= 0.5;
          capLength *= 0.5;
          graphicsPath = new GraphicsPath();
          System.Drawing.PointF[] points = new System.Drawing.PointF[4]
          {
            new System.Drawing.PointF(-(float) capWidth, 0.0f),
            new System.Drawing.PointF(0.0f, -(float) capLength),
            new System.Drawing.PointF((float) capWidth, 0.0f),
            new System.Drawing.PointF(0.0f, (float) capLength)
          };
          graphicsPath.AddPolygon(points);
          customLineCap = new System.Drawing.Drawing2D.CustomLineCap(graphicsPath, null);
          break;
        }
      case GrapeCity.Drawing.ArrowheadStyle.Oval:
        if (lineEnd.Width == GrapeCity.Drawing.ArrowheadWidth.Default && lineEnd.Length == GrapeCity.Drawing.ArrowheadLength.Default)
        {
          if (isStart)
            pen.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
          else
            pen.EndCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
          customLineCap = null;
          break;
        }
        else
        {
          graphicsPath = new GraphicsPath();
          // The ellipse is centred on the line end by offsetting its origin by half the width and
          // length.
          graphicsPath.AddEllipse((float) (-capWidth * 0.5), (float) (-capLength * 0.5), (float) capWidth, (float) capLength);
          customLineCap = new System.Drawing.Drawing2D.CustomLineCap(graphicsPath, null);
          break;
        }
      default:
        customLineCap = null;
        break;
    }
    // Built-in anchor caps were already set on the pen and unlisted styles draw no arrowhead, so
    // there is nothing more to do here.
    if (customLineCap == null)
      return;
    // GDI+ scales custom cap geometry by the pen width, and both the pen width and these cap sizes
    // already include zoom; scaling by 1 / zoom keeps zoom from being applied twice.
    customLineCap.WidthScale = 1f / (float) zoom;
    if (isStart)
      pen.CustomStartCap = customLineCap;
    else
      pen.CustomEndCap = customLineCap;
    // The path and the cap are disposed only after the cap has been assigned to the pen.
    if (graphicsPath != null)
      graphicsPath.Dispose();
    customLineCap.Dispose();
  }

  /// <summary>
  /// Lays out a shape's text body: insets are subtracted (as fractions of the bounds when
  /// percentages are used, as absolute amounts otherwise), the box is snapped to whole pixels,
  /// rotated about the centre of the original bounds, and the body properties become format flags.
  /// The text is then drawn with the negated rotation.
  /// </summary>
  public void DrawText(GrapeCity.Drawing.TextDocument document, GrapeCity.Drawing.Rectangle bounds)
  {
    double zoomScale = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(this);
    GrapeCity.Drawing.TextBodyProperties bodyProperties = document.BodyProperties;
    bool usingPercentage = bodyProperties.IsUsingPercentage;
    double left = bounds.Left;
    // Right and bottom insets are applied first; if they push an edge past left or top, the box
    // collapses to zero size at that edge, otherwise the left and top insets are capped so they
    // never cross it. With bounds 0..100 and percentage insets 0.05 and 0.1, left becomes 5 and
    // right 90.
    double right = bounds.Right - (usingPercentage ? bodyProperties.InsetRight * bounds.Width : bodyProperties.InsetRight);
    double top = bounds.Top;
    double bottom = bounds.Bottom - (usingPercentage ? bodyProperties.InsetBottom * bounds.Height : bodyProperties.InsetBottom);
    if (left > right)
    {
      right = left;
    }
    else
    {
      double insetLeft = left + (usingPercentage ? bodyProperties.InsetLeft * bounds.Width : bodyProperties.InsetLeft);
      left = System.Math.Min(insetLeft, right);
    }
    if (top > bottom)
    {
      bottom = top;
    }
    else
    {
      double insetTop = top + (usingPercentage ? bodyProperties.InsetTop * bounds.Height : bodyProperties.InsetTop);
      top = System.Math.Min(insetTop, bottom);
    }
    // The size is rounded separately from the origin, so rounding cannot grow or shrink the box by
    // a pixel: left 5.4 and right 95.6 give left 5 and width round(90.2) = 90, so right is 95.
    double roundedLeft = System.Math.Round(left);
    double textRight = roundedLeft + (int) System.Math.Round(right - left);
    double textLeft = roundedLeft;
    double roundedTop = System.Math.Round(top);
    double textBottom = roundedTop + (int) System.Math.Round(bottom - top);
    double textTop = roundedTop;
    GrapeCity.Drawing.Rectangle textBounds = new GrapeCity.Drawing.Rectangle(textLeft, textTop, textRight, textBottom);
    double rotation = document.BodyProperties.Rotation;
    if (rotation != 0.0)
      textBounds = GrapeCity.Drawing.GeometryHelper.Rotate(new GrapeCity.Drawing.Point(bounds.X + bounds.Width / 2.0, bounds.Y + bounds.Height / 2.0), textBounds, GrapeCity.Drawing.GeometryHelper.ToRadians(rotation));
    // At plus or minus 90 degrees the text runs along the other axis, so the horizontal and
    // vertical centering flags are swapped; at -90 degrees an uncentred axis is aligned to Bottom
    // instead.
    bool isSideways = rotation == 90.0 || rotation == -90.0;
    GrapeCity.Spreadsheet.RichText richText = document.ToRichText(this.workbook);
    GrapeCity.Drawing.DrawingTextFormat textFormat = GrapeCity.Drawing.DrawingTextFormat.Default;
    bool horizontalOverflow = bodyProperties.HorizontalOverflow == GrapeCity.Drawing.TextOverflowType.Overflow;
    bool verticalOverflow = bodyProperties.VerticalOverflow == GrapeCity.Drawing.TextOverflowType.Overflow;
    // Word breaking is switched on when the text wraps or when either overflow is allowed.
    if (bodyProperties.WrapText | horizontalOverflow | verticalOverflow)
      textFormat |= GrapeCity.Drawing.DrawingTextFormat.WordBreak;
    if (bodyProperties.HorizontalCenter)
    {
      if (isSideways)
        textFormat |= GrapeCity.Drawing.DrawingTextFormat.VerticalCenter;
      else
        textFormat |= GrapeCity.Drawing.DrawingTextFormat.HorizontalCenter;
    }
    else if (rotation == -90.0)
      textFormat |= GrapeCity.Drawing.DrawingTextFormat.Bottom;
    if (bodyProperties.VerticalAnchor == GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Center)
    {
      if (isSideways)
        textFormat |= GrapeCity.Drawing.DrawingTextFormat.HorizontalCenter;
      else
        textFormat |= GrapeCity.Drawing.DrawingTextFormat.VerticalCenter;
    }
    else if (rotation == -90.0)
      textFormat |= GrapeCity.Drawing.DrawingTextFormat.Bottom;
    // rightToLeft stays null unless the orientation is Horizontal or Vertical, both of which also
    // set VerticalText; TextVertical sets PathEllipsis instead.
    bool? rightToLeft = new bool?();
    switch (bodyProperties.VerticalText)
    {
      case GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal:
        textFormat |= GrapeCity.Drawing.DrawingTextFormat.VerticalText;
        rightToLeft = new bool?(true);
        break;
      case GrapeCity.Spreadsheet.Drawing.TextOrientation.Vertical:
        textFormat |= GrapeCity.Drawing.DrawingTextFormat.VerticalText;
        rightToLeft = new bool?(false);
        break;
      case GrapeCity.Spreadsheet.Drawing.TextOrientation.TextVertical:
        textFormat |= GrapeCity.Drawing.DrawingTextFormat.PathEllipsis;
        break;
    }
    this.DrawRichText(richText, textBounds, textFormat, -rotation, true, horizontalOverflow, verticalOverflow, rightToLeft);
  }

  /// <summary>
  /// While printing, PreserveTransform is forced on and the call is wrapped in
  /// StartGdiPrinting/StopGdiPrinting; the earlier PreserveTransform value is restored afterwards.
  /// </summary>
  public void DrawText(GrapeCity.Spreadsheet.RichText text, GrapeCity.Drawing.Rectangle bounds, GrapeCity.Drawing.DrawingTextFormat format = GrapeCity.Drawing.DrawingTextFormat.Default)
  {
    if (this.IsPrinting)
    {
      WindowsGraphics nativeGraphics = this.windowsGraphics;
      bool preserveTransform = nativeGraphics.PreserveTransform;
      nativeGraphics.PreserveTransform = true;
      nativeGraphics.StartGdiPrinting();
      this.DrawRichText(text, bounds, format);
      nativeGraphics.StopGdiPrinting();
      nativeGraphics.PreserveTransform = preserveTransform;
    }
    else
      this.DrawRichText(text, bounds, format);
  }

  /// <summary>
  /// Chooses between the plain-text path and mixed-font rendering. No runs means the default font
  /// is used; one run counts as a single font only when it covers the whole text; several runs
  /// count only when ignoreIndent is set and every run directly follows the previous one with a
  /// font equal to the first run's font.
  /// </summary>
  internal void DrawRichText(GrapeCity.Spreadsheet.RichText richText, GrapeCity.Drawing.Rectangle bounds, GrapeCity.Drawing.DrawingTextFormat format = GrapeCity.Drawing.DrawingTextFormat.Default, double rotation = 0.0, bool ignoreIndent = false, bool horizontalOverflow = false, bool verticalOverflow = false, bool? rightToLeft = null)
  {
    int runCount = richText.RunCount;
    GrapeCity.Spreadsheet.Font font = default(GrapeCity.Spreadsheet.Font);
    bool singleFont;
    switch (runCount)
    {
      case 0:
        font = this.DefaultFont.GetValueOrDefault();
        singleFont = true;
        break;
      case 1:
        richText.GetRun(0, out int start, out int length, out font);
        // The run's font is merged with the context default font before it is used.
        font.Merge(this.DefaultFont.GetValueOrDefault(), true);
        singleFont = start == 0 && length == richText.Text.Length;
        break;
      default:
        singleFont = false;
        if (ignoreIndent)
        {
          singleFont = true;
          richText.GetRun(0, out int firstStart, out int mergedLength, out font);
          for (int index = 1; index < runCount; ++index)
          {
            richText.GetRun(index, out int runStart, out int runLength, out GrapeCity.Spreadsheet.Font runFont);
            if (runStart != firstStart + mergedLength || !runFont.Equals(font))
            {
              singleFont = false;
              break;
            }
            mergedLength += runLength;
          }
        }
        break;
    }
    if (singleFont)
    {
      this.DrawPlainText(richText.Text, font, bounds, format, rotation, ignoreIndent, horizontalOverflow, verticalOverflow, rightToLeft);
      return;
    }
    // Mixed-font text is rendered from a FormatResult built on the rich text, with the default
    // font as the base; only the alignment bits of format are translated.
    GrapeCity.Spreadsheet.FormatResult formatResult = GrapeCity.Spreadsheet.FormatResult.Create(richText);
    GrapeCity.Drawing.Rect rect = bounds.ToRect();
    GrapeCity.Spreadsheet.Font baseFont = this.DefaultFont.GetValueOrDefault();
    WindowsGraphics.TextPaintingData paintingData = WindowsGraphics.TextPaintingData.Create(this.workbook, this, ref baseFont);
    paintingData.IgnoreMultipleLinesIndent = ignoreIndent;
    TextFormatFlags flags = TextFormatFlags.Default;
    // Each axis is masked to its two bits; if both bits are set, neither case matches and the
    // default alignment remains.
    switch (format & (GrapeCity.Drawing.DrawingTextFormat.VerticalCenter | GrapeCity.Drawing.DrawingTextFormat.Bottom))
    {
      case GrapeCity.Drawing.DrawingTextFormat.VerticalCenter:
        flags |= TextFormatFlags.VerticalCenter;
        break;
      case GrapeCity.Drawing.DrawingTextFormat.Bottom:
        flags |= TextFormatFlags.Bottom;
        break;
    }
    switch (format & (GrapeCity.Drawing.DrawingTextFormat.HorizontalCenter | GrapeCity.Drawing.DrawingTextFormat.Right))
    {
      case GrapeCity.Drawing.DrawingTextFormat.HorizontalCenter:
        flags |= TextFormatFlags.HorizontalCenter;
        break;
      case GrapeCity.Drawing.DrawingTextFormat.Right:
        flags |= TextFormatFlags.Right;
        break;
    }
    // PreserveTransform is forced on for the native draw and its earlier value is restored after
    // the call, printing or not.
    WindowsGraphics nativeGraphics = this.windowsGraphics;
    bool preserveTransform = nativeGraphics.PreserveTransform;
    nativeGraphics.PreserveTransform = true;
    if (this.IsPrinting)
    {
      nativeGraphics.StartGdiPrinting();
      nativeGraphics.DrawText(this.workbook, ref formatResult, ref rect, ref paintingData, flags);
      nativeGraphics.StopGdiPrinting();
    }
    else
      nativeGraphics.DrawText(this.workbook, ref formatResult, ref rect, ref paintingData, flags);
    nativeGraphics.PreserveTransform = preserveTransform;
  }

  /// <summary>
  /// Public plain-string overload; indent, overflow and right-to-left settings keep their defaults.
  /// </summary>
  public void DrawText(string text, GrapeCity.Spreadsheet.Font font, GrapeCity.Drawing.Rectangle bounds, GrapeCity.Drawing.DrawingTextFormat format = GrapeCity.Drawing.DrawingTextFormat.Default, double rotation = 0.0)
  {
    this.DrawPlainText(text, font, bounds, format, rotation);
  }

  /// <summary>
  /// Draws one string in one font through the native renderer. It does nothing when the width is
  /// zero or negative. Text rotation is 255 when the VerticalText flag is set and otherwise the
  /// rotation in whole degrees, truncated toward zero.
  /// </summary>
  private void DrawPlainText(string text, GrapeCity.Spreadsheet.Font font, GrapeCity.Drawing.Rectangle bounds, GrapeCity.Drawing.DrawingTextFormat format = GrapeCity.Drawing.DrawingTextFormat.Default, double rotation = 0.0, bool ignoreIndent = false, bool horizontalOverflow = false, bool verticalOverflow = false, bool? rightToLeft = null)
  {
    if (bounds.Width <= 0.0)
      return;
    TextFormatFlags nativeFlags = this.ToNativeTextFlags(format);
    TextFormatFlags flags = nativeFlags | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
    // bounds is a struct parameter, so rounding changes only this local copy.
    bounds.Round();
    GrapeCity.Drawing.Rect rect = bounds.ToRect();
    GrapeCity.Spreadsheet.FormatResult formatResult = GrapeCity.Spreadsheet.FormatResult.Create(text, GrapeCity.Spreadsheet.DisplayValueStyle.Preview, GrapeCity.Spreadsheet.FormatColorEnum.None);
    WindowsGraphics.TextPaintingData paintingData = WindowsGraphics.TextPaintingData.Create(this.workbook, this, ref font);
    paintingData.TextRotation = (format & GrapeCity.Drawing.DrawingTextFormat.VerticalText) != GrapeCity.Drawing.DrawingTextFormat.Default ? 255 : (int) rotation;
    paintingData.IgnoreMultipleLinesIndent = ignoreIndent;
    // When wrapping, horizontal overflow applies only to rotated text and vertical overflow only
    // to text that is not vertical; unrotated wrapped text therefore never overflows horizontally.
    // Without wrapping both flags pass through unchanged.
    bool wraps = (flags & TextFormatFlags.NoWrap) == TextFormatFlags.Default;
    if (wraps)
    {
      paintingData.HorizontalOverflow = paintingData.TextRotation != 0 && horizontalOverflow;
      paintingData.VerticalOverflow = paintingData.TextRotation != 255 && verticalOverflow;
    }
    else
    {
      paintingData.HorizontalOverflow = horizontalOverflow;
      paintingData.VerticalOverflow = verticalOverflow;
    }
    paintingData.RightToLeft = rightToLeft;
    WindowsGraphics nativeGraphics = this.windowsGraphics;
    bool preserveTransform = nativeGraphics.PreserveTransform;
    nativeGraphics.PreserveTransform = true;
    if (this.IsPrinting)
    {
      nativeGraphics.StartGdiPrinting();
      nativeGraphics.DrawText(this.workbook, ref formatResult, ref rect, ref paintingData, flags);
      nativeGraphics.StopGdiPrinting();
    }
    else
      nativeGraphics.DrawText(this.workbook, ref formatResult, ref rect, ref paintingData, flags);
    nativeGraphics.PreserveTransform = preserveTransform;
  }

  /// <summary>
  /// Format bits other than WordBreak are cast directly to native flags, and WordBreak is expressed
  /// through NoWrap instead: without WordBreak, NoWrap is added, and with it, NoWrap is cleared.
  /// The Default format maps to NoWrap alone.
  /// </summary>
  private TextFormatFlags ToNativeTextFlags(GrapeCity.Drawing.DrawingTextFormat format)
  {
    TextFormatFlags textFormatFlags;
    if (format != GrapeCity.Drawing.DrawingTextFormat.Default)
    {
      bool wordBreak = (format & GrapeCity.Drawing.DrawingTextFormat.WordBreak) != GrapeCity.Drawing.DrawingTextFormat.Default;
      GrapeCity.Drawing.DrawingTextFormat drawingTextFormat = format & ~GrapeCity.Drawing.DrawingTextFormat.WordBreak;
      textFormatFlags = (TextFormatFlags) drawingTextFormat;
      textFormatFlags = !wordBreak ? textFormatFlags | TextFormatFlags.NoWrap : textFormatFlags & ~TextFormatFlags.NoWrap;
    }
    else
      textFormatFlags = TextFormatFlags.NoWrap;
    return textFormatFlags;
  }

  /// <summary>
  /// Graphics.Clip returns a new Region holding the current clip, so the saved value is unaffected
  /// by the intersection and should be passed back to RestoreClip.
  /// </summary>
  object IDrawingContext.IntersectClip(GrapeCity.Drawing.Rectangle bounds)
  {
    object clip = this.graphics.Clip;
    this.graphics.IntersectClip(new RectangleF((float) bounds.X, (float) bounds.Y, (float) bounds.Width, (float) bounds.Height));
    return clip;
  }

  void IDrawingContext.RestoreClip(object clip)
  {
    this.graphics.Clip = (Region) clip;
  }

  bool IDrawingContext.Effectless
  {
    get
    {
      return this.effectless;
    }
    set
    {
      this.effectless = value;
    }
  }

  /// <summary>
  /// Draws a built-in icon after running any filters; the bitmap is disposed after drawing.
  /// </summary>
  public void DrawIcon(GrapeCity.Spreadsheet.Drawing.BuiltInIcons builtInIcon, GrapeCity.Drawing.Rectangle bounds, GrapeCity.Drawing.RectAlignment alignment, GrapeCity.Spreadsheet.Imaging.Filters.Filter[] filters)
  {
    Bitmap icon = this.LoadBuiltInIcon(builtInIcon);
    if (filters != null && filters.Length != 0)
      icon = this.ApplyFilters(icon, filters);
    // Any alignment other than Center ignores bounds and draws a 16 by 16 icon at the origin.
    bounds = alignment == GrapeCity.Drawing.RectAlignment.Center ? bounds : new GrapeCity.Drawing.Rectangle(0.0, 0.0, 16.0, 16.0);
    this.graphics.DrawImage(icon, ToRectangleF(bounds));
    icon.Dispose();
  }

  /// <summary>
  /// Filters run in array order, each one working on the previous result; types other than the two
  /// handled here are skipped. The grayscale step disposes the bitmap it replaces.
  /// </summary>
  private Bitmap ApplyFilters(Bitmap image, GrapeCity.Spreadsheet.Imaging.Filters.Filter[] filters)
  {
    for (int index = 0; index < filters.Length; ++index)
    {
      GrapeCity.Spreadsheet.Imaging.Filters.Filter filter = filters[index];
      if (filter is GrapeCity.Spreadsheet.Imaging.Filters.ColorSubstitutionFilter substitutionFilter)
      {
        image = this.ApplyColorSubstitution(image, substitutionFilter);
      }
      else
      {
        if (!(filter is GrapeCity.Spreadsheet.Imaging.Filters.GrayscaleFilter))
          continue;
        int width = image.Width;
        int height = image.Height;
        Bitmap grayBitmap = this.CreateBitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
        using (Graphics target = Graphics.FromImage(grayBitmap))
        {
          System.Drawing.Imaging.ImageAttributes imageAttributes = CreateGrayscaleAttributes();
          target.DrawImage(image, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imageAttributes);
          imageAttributes.Dispose();
        }
        image.Dispose();
        image = grayBitmap;
      }
    }
    return image;
  }

  /// <summary>
  /// Produces a new 32-bit ARGB bitmap in which opaque or partly transparent pixels close to
  /// filter.Color are recoloured toward NewColor; fully transparent pixels and alpha are left
  /// unchanged. Pixel bytes are in blue, green, red, alpha order. The source is unlocked as soon as
  /// its pixels are copied into the buffer.
  /// </summary>
  private Bitmap ApplyColorSubstitution(Bitmap source, GrapeCity.Spreadsheet.Imaging.Filters.ColorSubstitutionFilter filter)
  {
    Bitmap result = this.CreateBitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
    System.Drawing.Imaging.BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
    System.Drawing.Imaging.BitmapData resultData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
    // The buffer is sized from the result's stride and height; both bitmaps have the same size and
    // the same locked format, so their layouts match.
    byte[] pixels = new byte[resultData.Stride * resultData.Height];
    Marshal.Copy(sourceData.Scan0, pixels, 0, pixels.Length);
    source.UnlockBits(sourceData);
    int newRed = filter.NewColor.R;
    int newGreen = filter.NewColor.G;
    int newBlue = filter.NewColor.B;
    int oldRed = filter.Color.R;
    int oldGreen = filter.Color.G;
    int oldBlue = filter.Color.B;
    int minValue = 0;
    int maxValue = byte.MaxValue;
    for (int index = 0; index < pixels.Length; index += 4)
    {
      int alpha = pixels[index + 3];
      if (alpha != 0)
      {
        int blue = pixels[index];
        int green = pixels[index + 1];
        int red = pixels[index + 2];
        // The bounds are strict on every channel, so a threshold of 1 matches only the exact
        // colour and 0 matches nothing. Each channel becomes old - pixel + new, clamped to 0..255:
        // with old (100,100,100), new (200,0,0) and a pixel of (105,105,105), red is 195 and green
        // and blue clamp to 0.
        if (blue < oldBlue + filter.ThresholdValue && blue > oldBlue - filter.ThresholdValue && (green < oldGreen + filter.ThresholdValue && green > oldGreen - filter.ThresholdValue) && (red < oldRed + filter.ThresholdValue && red > oldRed - filter.ThresholdValue))
        {
          int resultBlue = oldBlue - blue + newBlue;
          if (resultBlue > maxValue)
            resultBlue = maxValue;
          else if (resultBlue < minValue)
            resultBlue = minValue;
          int resultGreen = oldGreen - green + newGreen;
          if (resultGreen > maxValue)
            resultGreen = maxValue;
          else if (resultGreen < minValue)
            resultGreen = minValue;
          int resultRed = oldRed - red + newRed;
          if (resultRed > maxValue)
            resultRed = maxValue;
          else if (resultRed < minValue)
            resultRed = minValue;
          pixels[index] = (byte) resultBlue;
          pixels[index + 1] = (byte) resultGreen;
          pixels[index + 2] = (byte) resultRed;
          pixels[index + 3] = (byte) alpha;
        }
      }
    }
    Marshal.Copy(pixels, 0, resultData.Scan0, pixels.Length);
    result.UnlockBits(resultData);
    return result;
  }

  /// <summary>
  /// Draws text centred on both axes with ClearType grid fitting and the embedded font family, then
  /// restores the caller's rendering hint. The shared system ControlText brush is used without
  /// being disposed; only a brush created here is disposed.
  /// </summary>
  internal static void DrawCenteredString(Graphics graphics, Rectangle bounds, Color color, string text, float fontSize = 14f)
  {
    TextRenderingHint renderingHint = graphics.TextRenderingHint;
    bool isSystemColor = color == SystemColors.ControlText;
    Brush brush = isSystemColor ? SystemBrushes.ControlText : new SolidBrush(color);
    StringFormat format = new StringFormat();
    format.Alignment = StringAlignment.Center;
    format.LineAlignment = StringAlignment.Center;
    graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
    Font font = new Font(DrawingHelpers.EmbeddedFontFamily, fontSize);
    graphics.DrawString(text, font, brush, (RectangleF) bounds, format);
    font.Dispose();
    format.Dispose();
    if (!isSystemColor)
      brush.Dispose();
    graphics.TextRenderingHint = renderingHint;
  }

  /// <summary>
  /// The resource name is the namespace prefix plus the icon file name; an icon not listed leaves
  /// only the prefix. The stream is read from the assembly that contains the referenced type.
  /// </summary>
  private Bitmap LoadBuiltInIcon(GrapeCity.Spreadsheet.Drawing.BuiltInIcons builtInIcon)
  {
    string resourceName = "FarPoint.Win.Spread.SpreadResources.";
    switch (builtInIcon)
    {
      case GrapeCity.Spreadsheet.Drawing.BuiltInIcons.MultiSelectButton:
        resourceName += "MultiSelect.ico";
        break;
      case GrapeCity.Spreadsheet.Drawing.BuiltInIcons.ClearFilterButton:
        resourceName += "ClearFilter.ico";
        break;
    }
    return (Bitmap) Image.FromStream(typeof (FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(resourceName));
  }

  /// <summary>
  /// The early return makes repeated calls harmless; the native graphics wrapper is released before
  /// the managed Graphics, and both fields are cleared.
  /// </summary>
  public void Dispose()
  {
    if (this.windowsGraphics == null)
      return;
    this.windowsGraphics.Dispose();
    if (this.graphics != null)
    {
      this.graphics.Dispose();
      this.graphics = null;
    }
    this.windowsGraphics = null;
  }

  /// <summary>
  /// Measures the shape's bounds without its outline and with effects included.
  /// </summary>
  public GrapeCity.Drawing.Rectangle MeasureVisualShape(GrapeCity.Drawing.IVisualShape shape)
  {
    return this.GetShapeBounds(shape, false);
  }

  /// <summary>
  /// Gets the visual's bounds, optionally with outline and effects. For a text child that wraps,
  /// the bounds are clamped to the parent's size in the parent's local space, X before Right and Y
  /// before Bottom: with parent width 100, X -5 and Right 110 become 0 and 100. The result is then
  /// snapped to pixels.
  /// </summary>
  public GrapeCity.Drawing.Rectangle GetShapeBounds(GrapeCity.Drawing.IVisualShape shape, bool includeLine, bool includeEffects = true)
  {
    GrapeCity.Drawing.Rectangle bounds = this.GetVisualBounds((ShapeVisual) shape, false, false, includeLine, includeEffects);
    ShapeVisual visual = (ShapeVisual) shape;
    if (visual.IsTextChild())
    {
      GrapeCity.Drawing.Rectangle parentBounds = visual.Parent.Bounds;
      if (visual.WrapHorizontal)
      {
        if (bounds.X < 0.0)
          bounds.X = 0.0;
        if (bounds.Right > parentBounds.Width)
          bounds.Right = parentBounds.Width;
      }
      if (visual.WrapVertical)
      {
        if (bounds.Y < 0.0)
          bounds.Y = 0.0;
        if (bounds.Bottom > parentBounds.Height)
          bounds.Bottom = parentBounds.Height;
      }
    }
    this.SnapRectToPixels(ref bounds);
    return bounds;
  }
}
