/*
 * Paints spreadsheet cell borders with GDI+ and works out border widths for layout.
 * DrawBorderLines draws the top, right, bottom and left sides in that order. It builds pens
 * through CreatePen, and a later side reuses the pen of an earlier side whose BorderLine is equal,
 * so each pen is created and disposed once. Double and SlantedDashDot sides add a second one-pixel
 * line beside the first. GetBorderWidth supplies the pixel widths used for Double insets and by
 * ShrinkRectByBorders, while CreateRoundedRectPath is a separate outline helper.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using GrapeCity.Spreadsheet;

internal sealed class BorderPainter2
{
  /// <summary>
  /// Dash and gap lengths for the main slanted line, in multiples of its one-pixel pen width; one
  /// run is 11+1+5+1 = 18 pixels.
  /// </summary>
  private static float[] SlantedDashPattern = new float[] { 11f, 1f, 5f, 1f };
  /// <summary>
  /// Pattern for the adjacent second line; it also totals 10+2+4+2 = 18 pixels, so both lines
  /// repeat with the same period and stay in step along a side.
  /// </summary>
  private static float[] SlantedSecondLinePattern = new float[] { 10f, 2f, 4f, 2f };
  /// <summary>
  /// Shared instance; the class keeps no per-call state in fields, so one instance serves every
  /// caller.
  /// </summary>
  internal static BorderPainter2 Instance = new BorderPainter2();
  /// <summary>
  /// Starting offsets into the two patterns; the one-pixel difference from
  /// SlantedSecondLineDashOffset shifts the second line's dashes against the first.
  /// </summary>
  private const float SlantedDashOffset = -8f;
  private const float SlantedSecondLineDashOffset = -7f;

  /// <summary>
  /// Draws all four sides of rect.
  /// </summary>
  public void DrawBorder(Graphics graphics, IWorkbook workbook, Rectangle rect, Border border) =>
    this.DrawBorderLines(graphics, workbook, rect, border, 0);

  public void DrawBorderLines(Graphics graphics, IWorkbook workbook, Rectangle rect, Border border, int offset)
  {
    int x = rect.X;
    int y = rect.Y;
    // Right and Bottom are exclusive, so subtracting 1 gives the last pixel column and row inside
    // rect: X=10 and Width=20 put the right side at 29.
    int right = rect.Right - 1;
    int bottom = rect.Bottom - 1;
    BorderLine topLine = border.Top;
    BorderLine rightLine = border.Right;
    BorderLine bottomLine = border.Bottom;
    BorderLine leftLine = border.Left;
    // CreatePen returns null for styles it does not draw, and a null pen skips that side entirely.
    Pen topPen = this.CreatePen(topLine, workbook);
    Pen topSlantPen = (Pen) null;
    if (topPen != null)
    {
      graphics.DrawLine(topPen, x, y, right, y);
      if (topLine.Style == BorderLineStyle.Double)
      {
        // Inset is the width minus its half rounded down, which is half rounded up: 3 gives 2, 2
        // gives 1, 1 gives 1 and 0 gives 0. This starts the inner line inside the neighbouring
        // side's line.
        int startInset = this.GetBorderWidth(leftLine.Style);
        startInset -= startInset / 2;
        int endInset = this.GetBorderWidth(rightLine.Style);
        endInset -= endInset / 2;
        // The inner line sits two pixels in from the outer one, leaving a one-pixel gap; that
        // matches the width of 3 that GetBorderWidth reports for Double.
        graphics.DrawLine(topPen, x + startInset, y + 2, right - endInset, y + 2);
      }
      else if (topLine.Style == BorderLineStyle.SlantedDashDot)
      {
        // The second slanted line goes on the row just inside the main line and uses its own
        // pattern.
        topSlantPen = new Pen(topPen.Color, 1f);
        topSlantPen.DashPattern = BorderPainter2.SlantedSecondLinePattern;
        topSlantPen.DashOffset = SlantedSecondLineDashOffset;
        graphics.DrawLine(topSlantPen, x, y + 1, right, y + 1);
      }
    }
    Pen rightSlantPen = (Pen) null;
    Pen rightPen;
    bool rightShared;
    // Equal lines share a pen. The rightShared flag records this, so only the side that created
    // the pen disposes it at the end.
    if (rightShared = rightLine.Equals(topLine))
      rightPen = topPen;
    else
      rightPen = this.CreatePen(rightLine, workbook);
    if (rightPen != null)
    {
      if (rightLine.Style == BorderLineStyle.Double)
      {
        int startInset = this.GetBorderWidth(topLine.Style);
        startInset -= startInset / 2;
        int endInset = this.GetBorderWidth(bottomLine.Style);
        endInset -= endInset / 2;
        graphics.DrawLine(rightPen, right, y, right, bottom);
        graphics.DrawLine(rightPen, right - 2, y + startInset, right - 2, bottom - endInset);
      }
      else if (rightLine.Style == BorderLineStyle.SlantedDashDot)
      {
        if (rightShared)
        {
          // Equality with the top line means top has the same slanted style, so topSlantPen
          // already exists.
          rightSlantPen = topSlantPen;
        }
        else
        {
          rightSlantPen = new Pen(rightPen.Color, 1f);
          rightSlantPen.DashPattern = BorderPainter2.SlantedSecondLinePattern;
          rightSlantPen.DashOffset = SlantedSecondLineDashOffset;
        }
        // On the right side the main line moves one column inward and the second line takes the
        // outer edge column.
        graphics.DrawLine(rightPen, right - 1, y, right - 1, bottom);
        graphics.DrawLine(rightSlantPen, right, y, right, bottom);
      }
      else
        graphics.DrawLine(rightPen, right, y, right, bottom);
    }
    Pen bottomSlantPen = (Pen) null;
    Pen bottomPen;
    bool bottomShared;
    // Bottom checks for a match with top first and then with right; the first match decides which
    // pen it borrows.
    if (bottomShared = bottomLine.Equals(topLine))
      bottomPen = topPen;
    else if (bottomShared = bottomLine.Equals(rightLine))
      bottomPen = rightPen;
    else
      bottomPen = this.CreatePen(bottomLine, workbook);
    if (bottomPen != null)
    {
      if (bottomLine.Style == BorderLineStyle.Double)
      {
        int startInset = this.GetBorderWidth(leftLine.Style);
        startInset -= startInset / 2;
        int endInset = this.GetBorderWidth(rightLine.Style);
        endInset -= endInset / 2;
        graphics.DrawLine(bottomPen, x, bottom, right, bottom);
        graphics.DrawLine(bottomPen, x + startInset, bottom - 2, right - endInset, bottom - 2);
      }
      else if (bottomLine.Style == BorderLineStyle.SlantedDashDot)
      {
        if (bottomShared)
        {
          // Takes the slant pen that belongs to whichever earlier side supplied the shared pen.
          bottomSlantPen = bottomPen == topPen ? topSlantPen : rightSlantPen;
        }
        else
        {
          bottomSlantPen = new Pen(bottomPen.Color, 1f);
          bottomSlantPen.DashPattern = BorderPainter2.SlantedSecondLinePattern;
          bottomSlantPen.DashOffset = SlantedSecondLineDashOffset;
        }
        // As on the right, the main line moves inward and the second line takes the outer edge
        // row.
        graphics.DrawLine(bottomPen, x, bottom - 1, right, bottom - 1);
        graphics.DrawLine(bottomSlantPen, x, bottom, right, bottom);
      }
      else
        graphics.DrawLine(bottomPen, x, bottom, right, bottom);
    }
    Pen leftSlantPen = (Pen) null;
    Pen leftPen;
    bool leftShared;
    // Left checks for a match with top, right and bottom in that order.
    if (leftShared = leftLine.Equals(topLine))
      leftPen = topPen;
    else if (leftShared = leftLine.Equals(rightLine))
      leftPen = rightPen;
    else if (leftShared = leftLine.Equals(bottomLine))
      leftPen = bottomPen;
    else
      leftPen = this.CreatePen(leftLine, workbook);
    if (leftPen != null)
    {
      graphics.DrawLine(leftPen, x, y, x, bottom);
      if (leftLine.Style == BorderLineStyle.Double)
      {
        int startInset = this.GetBorderWidth(topLine.Style);
        startInset -= startInset / 2;
        int endInset = this.GetBorderWidth(bottomLine.Style);
        endInset -= endInset / 2;
        graphics.DrawLine(leftPen, x + 2, y + startInset, x + 2, bottom - endInset);
      }
      else if (leftLine.Style == BorderLineStyle.SlantedDashDot)
      {
        if (leftShared)
        {
          leftSlantPen = leftPen == topPen ? topSlantPen : (leftPen == rightPen ? rightSlantPen : bottomSlantPen);
        }
        else
        {
          leftSlantPen = new Pen(leftPen.Color, 1f);
          leftSlantPen.DashPattern = BorderPainter2.SlantedSecondLinePattern;
          leftSlantPen.DashOffset = SlantedSecondLineDashOffset;
        }
        // The main left line was already drawn at x before this branch, so only the second line at
        // x + 1 remains.
        graphics.DrawLine(leftSlantPen, x + 1, y, x + 1, bottom);
      }
    }
    // Top always owns its pens. The other sides dispose only the pens they created, so a shared
    // pen is never disposed twice.
    if (topPen != null)
    {
      topPen.Dispose();
      if (topSlantPen != null)
        topSlantPen.Dispose();
    }
    if (rightPen != null && !rightShared)
    {
      rightPen.Dispose();
      if (rightSlantPen != null)
        rightSlantPen.Dispose();
    }
    if (bottomPen != null && !bottomShared)
    {
      bottomPen.Dispose();
      if (bottomSlantPen != null)
        bottomSlantPen.Dispose();
    }
    if (leftPen == null || leftShared)
      return;
    leftPen.Dispose();
    if (leftSlantPen == null)
      return;
    leftSlantPen.Dispose();
  }

  /// <summary>
  /// Builds a closed path that runs clockwise from the top edge, with quarter-circle corners drawn
  /// in 2*radius boxes. A radius of 0 or less gives a plain rectangle. For rect (0,0,100,50) and
  /// radius 10, the top edge runs from x 10 to 90 and the top-right arc sits in box (80,0,20,20),
  /// sweeping 270° to 360°. Unlike DrawBorderLines, it uses the exclusive Right and Bottom.
  /// </summary>
  internal System.Drawing.Drawing2D.GraphicsPath CreateRoundedRectPath(Rectangle rect, int radius)
  {
    System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
    if (radius <= 0)
    {
      graphicsPath.AddRectangle(rect);
      return graphicsPath;
    }
    int x = rect.X;
    int y = rect.Y;
    int right = rect.Right;
    int bottom = rect.Bottom;
    graphicsPath.StartFigure();
    graphicsPath.AddLine(x + radius, y, right - radius, y);
    graphicsPath.AddArc(right - 2 * radius, y, 2 * radius, 2 * radius, 270f, 90f);
    graphicsPath.AddLine(right, y + radius, right, bottom - radius);
    graphicsPath.AddArc(right - 2 * radius, bottom - 2 * radius, 2 * radius, 2 * radius, 0.0f, 90f);
    graphicsPath.AddLine(right - radius, bottom, x + radius, bottom);
    graphicsPath.AddArc(x, bottom - 2 * radius, 2 * radius, 2 * radius, 90f, 90f);
    graphicsPath.AddLine(x, bottom - radius, x, y + radius);
    graphicsPath.AddArc(x, y, 2 * radius, 2 * radius, 180f, 90f);
    return graphicsPath;
  }

  /// <summary>
  /// Moves each edge of rect inward by that side's GetBorderWidth; border is only read. Example: a
  /// Thick left (3) and a Thin right (1) on X=0, Width=50 give X=3, Width=46.
  /// </summary>
  internal void ShrinkRectByBorders(ref Rectangle rect, ref Border border)
  {
    int leftWidth = this.GetBorderWidth(border.Left.Style);
    rect.X += leftWidth;
    int rightWidth = this.GetBorderWidth(border.Right.Style);
    rect.Width -= leftWidth + rightWidth;
    int topWidth = this.GetBorderWidth(border.Top.Style);
    rect.Y += topWidth;
    int bottomWidth = this.GetBorderWidth(border.Bottom.Style);
    rect.Height -= topWidth + bottomWidth;
  }

  /// <summary>
  /// Widths in pixels. Any style not listed gives 0, which makes DrawBorderLines use a zero inset
  /// and makes ShrinkRectByBorders leave that edge in place.
  /// </summary>
  private int GetBorderWidth(BorderLineStyle style)
  {
    switch (style)
    {
      case BorderLineStyle.Thin:
      case BorderLineStyle.Dashed:
      case BorderLineStyle.Dotted:
      case BorderLineStyle.Hair:
      case BorderLineStyle.DashDot:
      case BorderLineStyle.DashDotDot:
        return 1;
      case BorderLineStyle.Thick:
      case BorderLineStyle.Double:
        return 3;
      case BorderLineStyle.Medium:
      case BorderLineStyle.MediumDashed:
      case BorderLineStyle.MediumDashDot:
      case BorderLineStyle.MediumDashDotDot:
      case BorderLineStyle.SlantedDashDot:
        return 2;
      default:
        return 0;
    }
  }

  /// <summary>
  /// Maps a border style to a pen in the workbook's resolved color, or returns null for styles it
  /// does not draw. Width is 1, 2 or 3 and the dash style follows the style name. Double and Hair
  /// get the same plain one-pixel pen as Thin, because DrawBorderLines draws the second Double line
  /// itself.
  /// </summary>
  private Pen CreatePen(BorderLine border, IWorkbook workbook)
  {
    float width = 1f;
    DashStyle dashStyle = DashStyle.Solid;
    switch (border.Style)
    {
      case BorderLineStyle.Thin:
      case BorderLineStyle.Double:
      case BorderLineStyle.Hair:
        break;
      case BorderLineStyle.Medium:
        width = 2f;
        break;
      case BorderLineStyle.Dashed:
        dashStyle = DashStyle.Dash;
        break;
      case BorderLineStyle.Dotted:
        dashStyle = DashStyle.Dot;
        break;
      case BorderLineStyle.Thick:
        width = 3f;
        break;
      case BorderLineStyle.MediumDashed:
        width = 2f;
        dashStyle = DashStyle.Dash;
        break;
      case BorderLineStyle.DashDot:
        dashStyle = DashStyle.DashDot;
        break;
      case BorderLineStyle.MediumDashDot:
        width = 2f;
        dashStyle = DashStyle.DashDot;
        break;
      case BorderLineStyle.DashDotDot:
        dashStyle = DashStyle.DashDotDot;
        break;
      case BorderLineStyle.MediumDashDotDot:
        width = 2f;
        dashStyle = DashStyle.DashDotDot;
        break;
      case BorderLineStyle.SlantedDashDot:
        // The slanted style returns early with a custom dash pattern and offset instead of a
        // DashStyle value.
        System.Drawing.Color color = System.Drawing.Color.FromArgb(workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, border.Color).ToArgb());
        Pen pen2 = new Pen(color, 1f);
        pen2.DashOffset = SlantedDashOffset;
        pen2.DashPattern = BorderPainter2.SlantedDashPattern;
        return pen2;
      default:
        return (Pen) null;
    }
    // The workbook's ColorManager resolves the border color to ARGB, which is then converted to a
    // System.Drawing color.
    GrapeCity.Spreadsheet.Color argbColor = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, border.Color);
    Pen pen1 = new Pen(System.Drawing.Color.FromArgb(argbColor.ToArgb()), width);
    // Solid is already the pen's default, so only other styles are assigned.
    if (dashStyle != DashStyle.Solid)
      pen1.DashStyle = dashStyle;
    return pen1;
  }
}
