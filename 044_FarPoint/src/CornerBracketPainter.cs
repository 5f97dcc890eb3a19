/*
 * Draws and hit-tests a selection frame for drawing objects, made of L-shaped corner brackets and
 * straight bars at the edge midpoints. CreateHandlePaths builds eight handle shapes in a fixed
 * clockwise order from the top-left corner. DrawSelection fills each path, and HitTestResizeAnchor
 * maps each array index to a ResizeAnchor, so both rely on that order. Edge bars are left off
 * sides shorter than 48 units, and GetSelectionBounds widens small objects to 48 so the brackets
 * fit. Paths are built afresh on each call and disposed by the method that asked for them.
 */
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerBracketPainter : SelectionRenderer2
{
  /// <summary>
  /// Arm length of each corner bracket and length of each edge bar. CreateHandlePaths writes it as
  /// 24 and uses 48, twice this, as the shortest side that gets an edge bar.
  /// </summary>
  private const int BracketLength = 24;
  /// <summary>
  /// Width of the bracket arms and bars; CreateHandlePaths writes it as 6.
  /// </summary>
  private const float BracketThickness = 6f;

  public override void DrawSelection(
    SpreadDrawingContext graphics,
    DrawingObject drawingObject,
    GrapeCity.Drawing.Rectangle drawRect,
    bool isFocused,
    double angle,
    bool unscaled,
    bool drawMask)
  {
    System.Drawing.Graphics surface = graphics.DrawingSurface;
    bool isRotated;
    // The base class applies any rotation and may return a matrix, which is put back on the
    // surface after drawing.
    Matrix matrix = this.ApplyRotationTransform(surface, drawingObject, ref drawRect, out isRotated);
    float x1 = (float) drawRect.X;
    float y1 = (float) drawRect.Y;
    float right = (float) drawRect.Right;
    float bottom = (float) drawRect.Bottom;
    System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-7237231));
    SmoothingMode smoothingMode;
    // Antialiasing is switched on only for rotated objects, and the previous mode is saved so it
    // can be restored at the end.
    if (isRotated)
    {
      smoothingMode = surface.SmoothingMode;
      surface.SmoothingMode = SmoothingMode.AntiAlias;
    }
    else
      smoothingMode = SmoothingMode.Default;
    // Adding 1 makes the one-pixel frame cover the last column and row of drawRect.
    surface.DrawRectangle(pen, x1, y1, right - x1 + 1f, bottom - y1 + 1f);
    // Null entries are edge bars left off short sides.
    foreach (GraphicsPath path in this.CreateHandlePaths(drawRect))
    {
      if (path != null)
      {
        surface.FillPath(Brushes.Black, path);
        surface.DrawPath(Pens.White, path);
        path.Dispose();
      }
    }
    pen.Dispose();
    // The returned matrix is assigned back to the surface transform and then disposed.
    if (matrix != null)
    {
      surface.Transform = matrix;
      matrix.Dispose();
    }
    if (isRotated)
      surface.SmoothingMode = smoothingMode;
  }

  /// <summary>
  /// Returns eight paths indexed 0 NW, 1 N, 2 NE, 3 E, 4 SE, 5 S, 6 SW and 7 W. Corners are
  /// six-point L shapes 24 long and 6 thick lying inside the rect, and edges are 24 by 6 bars
  /// centred on each side.
  /// </summary>
  private GraphicsPath[] CreateHandlePaths(GrapeCity.Drawing.Rectangle handlesRect)
  {
    GraphicsPath[] graphicsPathArray = new GraphicsPath[8];
    float x = (float) handlesRect.X;
    float y = (float) handlesRect.Y;
    float right = (float) handlesRect.Right;
    float bottom = (float) handlesRect.Bottom;
    float centerX = (float) ((double) handlesRect.X + (double) handlesRect.Width / 2.0);
    float centerY = (float) ((double) handlesRect.Y + (double) handlesRect.Height / 2.0);
    GraphicsPath topLeft = new GraphicsPath();
    topLeft.AddLines(new PointF[6]
    {
      new PointF(x, y),
      new PointF(x + 24f, y),
      new PointF(x + 24f, y + 6f),
      new PointF(x + 6f, y + 6f),
      new PointF(x + 6f, y + 24f),
      new PointF(x, y + 24f)
    });
    topLeft.CloseFigure();
    graphicsPathArray[0] = topLeft;
    // Below 48 the two corner arms on this side would meet or overlap, so the bar is left null.
    // Example: X=0 and Width=100 give centerX 50 and a top bar from 38 to 62.
    if ((double) handlesRect.Width < 48.0)
      graphicsPathArray[1] = (GraphicsPath) null;
    else
    {
      GraphicsPath edge = new GraphicsPath();
      float start = centerX - 12f;
      edge.AddLines(new PointF[4]
      {
        new PointF(start, y),
        new PointF(start + 24f, y),
        new PointF(start + 24f, y + 6f),
        new PointF(start, y + 6f)
      });
      edge.CloseFigure();
      graphicsPathArray[1] = edge;
    }
    GraphicsPath topRight = new GraphicsPath();
    topRight.AddLines(new PointF[6]
    {
      new PointF(right, y),
      new PointF(right, y + 24f),
      new PointF(right - 6f, y + 24f),
      new PointF(right - 6f, y + 6f),
      new PointF(right - 24f, y + 6f),
      new PointF(right - 24f, y)
    });
    topRight.CloseFigure();
    graphicsPathArray[2] = topRight;
    // The same 48 rule applies to the right side, using the height.
    if ((double) handlesRect.Height < 48.0)
      graphicsPathArray[3] = (GraphicsPath) null;
    else
    {
      GraphicsPath edge = new GraphicsPath();
      float start = centerY - 12f;
      edge.AddLines(new PointF[4]
      {
        new PointF(right, start),
        new PointF(right, start + 24f),
        new PointF(right - 6f, start + 24f),
        new PointF(right - 6f, start)
      });
      edge.CloseFigure();
      graphicsPathArray[3] = edge;
    }
    GraphicsPath bottomRight = new GraphicsPath();
    bottomRight.AddLines(new PointF[6]
    {
      new PointF(right, bottom - 24f),
      new PointF(right, bottom),
      new PointF(right - 24f, bottom),
      new PointF(right - 24f, bottom - 6f),
      new PointF(right - 6f, bottom - 6f),
      new PointF(right - 6f, bottom - 24f)
    });
    bottomRight.CloseFigure();
    graphicsPathArray[4] = bottomRight;
    // The bottom bar follows the same width rule as the top bar.
    if ((double) handlesRect.Width < 48.0)
      graphicsPathArray[5] = (GraphicsPath) null;
    else
    {
      GraphicsPath edge = new GraphicsPath();
      float start = centerX - 12f;
      edge.AddLines(new PointF[4]
      {
        new PointF(start, bottom),
        new PointF(start + 24f, bottom),
        new PointF(start + 24f, bottom - 6f),
        new PointF(start, bottom - 6f)
      });
      edge.CloseFigure();
      graphicsPathArray[5] = edge;
    }
    GraphicsPath bottomLeft = new GraphicsPath();
    bottomLeft.AddLines(new PointF[6]
    {
      new PointF(x, bottom - 24f),
      new PointF(x + 6f, bottom - 24f),
      new PointF(x + 6f, bottom - 6f),
      new PointF(x + 24f, bottom -6f),
      new PointF(x + 24f, bottom),
      new PointF(x, bottom)
    });
    bottomLeft.CloseFigure();
    graphicsPathArray[6] = bottomLeft;
    if ((double) handlesRect.Height < 48.0)
      graphicsPathArray[7] = (GraphicsPath) null;
    else
    {
      GraphicsPath edge = new GraphicsPath();
      float start = centerY - 12f;
      edge.AddLines(new PointF[4]
      {
        new PointF(x, start),
        new PointF(x + 6f, start),
        new PointF(x + 6f, start + 24f),
        new PointF(x, start + 24f)
      });
      edge.CloseFigure();
      graphicsPathArray[7] = edge;
    }
    return graphicsPathArray;
  }

  /// <summary>
  /// Finds which handle contains (x, y) and returns its anchor, or None if no handle does. For a
  /// rotated Shape, the point is first turned back by -Rotation degrees (in radians) about the rect
  /// centre. That lets it be tested against the unrotated paths, and the result is truncated to
  /// int.
  /// </summary>
  public override GrapeCity.Spreadsheet.Drawing.ResizeAnchor HitTestResizeAnchor(
    DrawingObject obj,
    GrapeCity.Drawing.Rectangle rcObj,
    int x,
    int y,
    float dpiScale)
  {
    GraphicsPath[] graphicsPathArray = this.CreateHandlePaths(rcObj);
    if (obj is GrapeCity.Spreadsheet.Drawing.Shape shape && shape.Rotation != 0.0)
    {
      GrapeCity.Drawing.Point origin = new GrapeCity.Drawing.Point(rcObj.Left + rcObj.Width * 0.5, rcObj.Top + rcObj.Height * 0.5);
      GrapeCity.Drawing.Point pt = GrapeCity.Drawing.GeometryHelper.Rotate(origin, new GrapeCity.Drawing.Point((double) x, (double) y), -shape.Rotation * Math.PI / 180.0);
      x = (int) pt.X;
      y = (int) pt.Y;
    }
    GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
    int length = graphicsPathArray.Length;
    // Scans from index 7 down to 0 and stops at the first hit. Where handles overlap on a small
    // object, the higher index wins, so West beats Northwest.
    for (int index = length - 1; index >= 0; --index)
    {
      GraphicsPath graphicsPath = graphicsPathArray[index];
      if (graphicsPath != null && graphicsPath.IsVisible(x, y))
      {
        switch (index)
        {
          case 0:
            resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Northwest;
            break;
          case 1:
            resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.North;
            break;
          case 2:
            resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Northeast;
            break;
          case 3:
            resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.East;
            break;
          case 4:
            resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Southeast;
            break;
          case 5:
            resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.South;
            break;
          case 6:
            resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Southwest;
            break;
          case 7:
            resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.West;
            break;
        }
        break;
      }
    }
    // Every path, including any that was hit, is disposed before returning.
    for (int index = 0; index < graphicsPathArray.Length; ++index)
      graphicsPathArray[index]?.Dispose();
    return resizeAnchor;
  }

  public override void GetSelectionBounds(
    DrawingObject drawingObject,
    ref GrapeCity.Drawing.Rectangle bounds,
    GrapeCity.Drawing.Rectangle rcSheet,
    bool isFocused,
    float dpiScale)
  {
    // Inflating by 24 - w/2 on each side makes the width exactly 48, so a width of 20 grows by 14
    // per side. Sides already 48 or longer keep their size, and the base class then runs on the
    // result.
    if ((double) bounds.Width < 48.0)
      bounds.Inflate(24.0 - bounds.Width / 2.0, 0.0);
    if ((double) bounds.Height < 48.0)
      bounds.Inflate(0.0, 24.0 - bounds.Height / 2.0);
    base.GetSelectionBounds(drawingObject, ref bounds, rcSheet, isFocused, dpiScale);
  }
}
