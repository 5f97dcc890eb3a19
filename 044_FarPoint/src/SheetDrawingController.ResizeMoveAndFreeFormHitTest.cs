/*
 * Computes control-space rectangles to repaint for drawing objects while they are painted, resized
 * or moved, and hit-tests a mouse point against them. Paint, resize and move each walk every row
 * and column viewport, including frozen leading and trailing panes. Each gets a layout per
 * viewport from GetShapeLayout and skips viewports whose layout values are not positive.
 * GetShapeBounds turns an object's anchor rectangle into padded, scroll-adjusted control
 * coordinates and is the common measure behind the invalidation. HitTest3 tries, in order,
 * free-form nodes and segments during clip editing, adjust handles, resize anchors, any object
 * under the point and finally the worksheet; the free-form tests map the point into shape-local
 * space and rely on the editing data's builder.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Drawing;

internal sealed partial class SheetDrawingController
{
  /// <summary>
  /// Builds the repaint rectangle for object d in viewport row b and column c at scale e, in
  /// control coordinates. Chart sheets lay the object out from the viewport's visible width and
  /// height; other sheets use its anchor points. The result is shifted by the viewport scroll
  /// offsets, mirrored when f is set on a non-chart sheet, recalculated against the logical root
  /// for child shapes, converted with GetDisplayRectangle, then padded and moved by the viewport's
  /// left and top.
  /// </summary>
  internal Rectangle GetShapeBounds(
    SpreadView a,
    int b,
    int c,
    DrawingObject d,
    float e,
    bool f)
  {
    Worksheet worksheet = a.GetSheetView().Worksheet;
    DrawingLayoutEngine drawing = worksheet.Drawing as DrawingLayoutEngine;
    double fsx;
    double fsy;
    a.GetViewportOffsets(b, c, out fsx, out fsy);
    int axis = this.GetColumnLeft(a, c);
    int dy = this.GetRowTop(a, b);
    int num1 = this.GetVisibleColumnWidth(a, c);
    int num2 = this.GetVisibleRowHeight(a, b);
    bool isChart = ((ISheet) worksheet).Type == WorksheetType.Chart;
    Rectangle rectangle1;
    if (isChart)
    {
      double needHeight;
      rectangle1 = drawing.GetPaintRect(d.LogicalRoot, num1, num2, out needHeight);
    }
    else
      rectangle1 = drawing.GetRectangleFromAnchorPoints((IDrawingContext) null, d.Root, worksheet.View.DisplayFormulas, displayOnGDI: true, (double) e);
    Rectangle behaviorRect = rectangle1;
    // Anchor coordinates are sheet-wide, so subtracting the scroll offsets makes them relative to
    // this viewport's visible origin: offset (100, 40) turns X 300 into 200.
    rectangle1.Offset(-fsx, -fsy);
    if (f && !isChart)
      rectangle1.X = num1 - rectangle1.Right;
    if (d.LogicalParent != null)
      rectangle1 = ((Shape) d.LogicalRoot).CalculateRect((IDrawingContext) null, d, rectangle1, (double) e);
    Rectangle rectangle2 = drawing.GetDisplayRectangle(d, rectangle1, false, false);
    // A selected group gets 8 extra units on each side, on top of the general padding below.
    if (d is GroupShape groupShape && ((Shape) groupShape).Selected)
      rectangle2.Inflate(8.0, 8.0);
    // When CanHitTest is false, a renderer receives the rectangle by reference together with
    // behaviorRect, and the result is unioned into the display rectangle. The Pictures renderer is
    // chosen only while d itself is the shape of the current resize edit.
    if (!this.CanHitTest)
    {
      if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Resize && drawing.ShapeEditingData.Shape == d)
        this._hitTester.Pictures.obq(d, ref rectangle1, behaviorRect, false, a.OwnerScaleDimension);
      else
        this._hitTester.DefaultRenderer.obq(d, ref rectangle1, behaviorRect, false, a.OwnerScaleDimension);
      rectangle2.Union(rectangle1);
    }
    // Fixed 10-unit padding on every side, then translation from viewport space into control space
    // using the viewport's column left and row top.
    rectangle2.Inflate(10.0, 10.0);
    rectangle2.Offset((double) axis, (double) dy);
    return rectangle2;
  }

  /// <summary>
  /// Paints drawing objects viewport by viewport. Each viewport with positive layout values is
  /// queried for objects that intersect its visible area, with scroll offsets clamped at zero. When
  /// c is true only selected shapes are painted, otherwise every returned object is; d reaches the
  /// paint call only for selected shapes.
  /// </summary>
  private void PaintShapesInViewports(SpreadView a, Worksheet b, bool c, bool d)
  {
    int rowViewportCount = a.GetRowViewportCount();
    int viewportCount = a.GetColumnViewportCount();
    SheetView sheetView = ((SpreadWorksheetAdapter) b).ActiveView;
    // Frozen leading rows add viewport -1 and frozen trailing rows add the index equal to the
    // count. So with 3 row viewports and both kinds frozen the loop runs -1 to 3; with neither it
    // runs 0 to 2. Columns follow the same rule.
    int num1 = sheetView.FrozenRowCount == 0 ? 0 : -1;
    int num2 = sheetView.FrozenTrailingRowCount == 0 ? rowViewportCount - 1 : rowViewportCount;
    int num3 = sheetView.FrozenColumnCount == 0 ? 0 : -1;
    int num4 = sheetView.FrozenTrailingColumnCount == 0 ? viewportCount - 1 : viewportCount;
    for (int a1 = num1; a1 <= num2; ++a1)
    {
      for (int c1 = num3; c1 <= num4; ++c1)
      {
        CellBounds bounds = this.GetShapeLayout(a, a1, c1, sheetView, false, false);
        if (bounds._j > 0 && bounds._i > 0)
        {
          double num5;
          double num6;
          a.GetViewportOffsets(a1, c1, out num5, out num6);
          // With CanQueryChildren true, canvas objects are queried and then narrowed to selected
          // shapes through GetSelectedShapes.
          bool isInDesignMode = this.CanQueryChildren;
          WorksheetDrawing drawing = b.Drawing;
          DrawingObject[] objectArray = drawing.QueryPaintObjects(Math.Max(0.0, num5), Math.Max(0.0, num6), num5 + (double) this.GetVisibleColumnWidth(a, c1), num6 + (double) this.GetVisibleRowHeight(a, a1), ignoreRowColVisible: false, isInDesignMode ? QueryShapeType.Canvas : QueryShapeType.WithShape);
          if (isInDesignMode && objectArray != null)
          {
            // Setting c restricts painting to selected shapes; because c is the parameter, it
            // stays set for the viewports visited afterwards.
            c = true;
            List<Shape> shapeList = new List<Shape>(objectArray.Length);
            for (int index = 0; index < objectArray.Length; ++index)
              shapeList.Add((Shape) objectArray[index]);
            DrawingObject[] selected = this.GetSelectedShapes(shapeList.ToArray(), true);
            objectArray = selected;
          }
          if (objectArray != null)
          {
            for (int index = 0; index < objectArray.Length; ++index)
            {
              Shape shape = objectArray[index] as Shape;
              bool flag = shape != null && shape.Selected;
              if (flag || !c)
              {
                if (flag)
                {
                  // When FindTargetSelectedShape returns a different shape, that shape is painted
                  // first, then the queried object itself.
                  Shape targetSelectedShape = drawing.FindTargetSelectedShape(shape);
                  if (targetSelectedShape != shape)
                    this.PaintObjectInCells(a, a1, c1, b, targetSelectedShape, flag & d, true);
                }
                this.PaintObjectInCells(a, a1, c1, b, objectArray[index], flag & d, true);
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Invalidates the area each shape covers under a pending resize by scale c. For every viewport
  /// with positive layout values it picks the objects and derives each shape's new rectangle with
  /// the drawing's resize helpers. It then passes the padded, offset result to the spread control.
  /// </summary>
  private void ResizeSelectedShapes(SpreadView a, Worksheet b, Size c, bool d = true)
  {
    bool displayFormulas = b.View.DisplayFormulas;
    // With formulas displayed, positive horizontal scroll offsets are doubled for the object
    // query: an offset of 100 queries from 200. A negative offset is clamped to 0 for the left
    // edge and used unscaled for the right edge.
    double num1 = displayFormulas ? 2.0 : 1.0;
    int rowViewportCount = a.GetRowViewportCount();
    int viewportCount = a.GetColumnViewportCount();
    SheetView sheetView = ((SpreadWorksheetAdapter) b).ActiveView;
    int num2 = sheetView.FrozenRowCount == 0 ? 0 : -1;
    int num3 = sheetView.FrozenTrailingRowCount == 0 ? rowViewportCount - 1 : rowViewportCount;
    int num4 = sheetView.FrozenColumnCount == 0 ? 0 : -1;
    int num5 = sheetView.FrozenTrailingColumnCount == 0 ? viewportCount - 1 : viewportCount;
    for (int a1 = num2; a1 <= num3; ++a1)
    {
      for (int c1 = num4; c1 <= num5; ++c1)
      {
        CellBounds bounds = this.GetShapeLayout(a, a1, c1, sheetView, false, false);
        if (bounds._i > 0 && bounds._j > 0)
        {
          WorksheetDrawing drawing = b.Drawing;
          double fsx;
          double fsy;
          a.GetViewportOffsets(a1, c1, out fsx, out fsy);
          DrawingObject[] objectArray;
          ShapeEditingData editingData = drawing.ShapeEditingData;
          // Only editingObject is measured when it is the source image of the current resize edit,
          // or when hit testing is on and it is the shape drawn by rectangle selection. Otherwise
          // d chooses between the selected shapes and a query of the visible area.
          if (editingData != null && editingData.EditingType == ShapeEditingData.ShapeEditingType.Resize && (object) editingData.SourceImage == (object) this.editingObject || this.CanHitTest && (object) this.rectangleSelectAction.drawnShape == (object) this.editingObject)
          {
            objectArray = new DrawingObject[1]
            {
              this.editingObject
            };
          }
          else if (d)
          {
            objectArray = this.GetSelectedShapes(drawing.SelectedDrawingObjects, true);
          }
          else
          {
            objectArray = drawing.QueryPaintObjects(Math.Max(0.0, fsx) * num1, Math.Max(0.0, fsy), (fsx > 0.0 ? fsx * num1 : fsx) + (double) this.GetVisibleColumnWidth(a, c1), fsy + (double) this.GetVisibleRowHeight(a, a1), ignoreRowColVisible: false, QueryShapeType.WithShape);
          }
          if (objectArray != null)
          {
            RalraNo spread = this.spreadControl;
            ShapePrinter printer = this._hitTester;
            DrawingObject drawingObject = this.editingObject;
            for (int index = 0; index < objectArray.Length; ++index)
            {
              ResizeAnchor anchor = bounds._k;
              Size amount = bounds._l;
              Size zoom = c;
              DrawingObject shape = objectArray[index];
              Shape shape1 = shape as Shape;
              // Objects that are not Shape, or are neither selected nor editingObject, are
              // skipped.
              if (shape1 != null && (shape1.Selected || shape1 == this.editingObject))
              {
                float ratio = bounds._o;
                Rectangle behaviorRect = this.GetShapeBounds(shape, drawing, a, a1, c1, ratio);
                IShapeBase resizedBase = shape as IShapeBase;
                // zoom starts as c and is adjusted by reference for this shape's anchor, honouring
                // LockAspectRatio when the object is an IShapeBase.
                drawing.GetReSizeRatio(shape, anchor, ref zoom, resizedBase != null && resizedBase.LockAspectRatio);
                IShapeBase shapeBase = drawingObject as IShapeBase;
                bool flipHorizontal;
                bool flipVertical;
                if (shapeBase != null)
                {
                  // The rotation difference between this shape and editingObject is used to
                  // normalize anchor and zoom; this step is skipped when editingObject is not an
                  // IShapeBase.
                  double num6 = shape1.Rotation - shapeBase.Rotation;
                  drawing.NormalizeResizeAnchor(anchor, zoom, num6, out anchor, out zoom);
                }
                this.GetFlipFlags(anchor, zoom.Width * behaviorRect.Width, zoom.Height * behaviorRect.Height, behaviorRect.Width, behaviorRect.Height, out flipHorizontal, out flipVertical);
                // A zero width or height cannot be scaled, so the layout's size is used instead;
                // otherwise width 80 with zoom.Width 1.5 gives 120.
                double width = behaviorRect.Width == 0.0 ? (double) amount.Width : behaviorRect.Width * zoom.Width;
                double height = behaviorRect.Height == 0.0 ? (double) amount.Height : behaviorRect.Height * zoom.Height;
                Rectangle rectangle = drawing.GetResizeRectangle(shape, behaviorRect, ref anchor, ref width, ref height, this.ctrlActive, true, true, false, false, (double) ratio, false);
                // Flip flags come from the scaled size. The shape is flipped while its display
                // rectangle and renderer bounds are measured, and the same flip calls are repeated
                // afterwards.
                if (flipHorizontal)
                  drawing.FlipShape(shape1, false);
                if (flipVertical)
                  drawing.FlipShape(shape1, true);
                rectangle = drawing.GetDisplayRectangle(shape, rectangle, false, false);
                // When CanHitTest is false, the renderer adjusts behaviorRect against the root's
                // bounds, and that is unioned in.
                if (!this.CanHitTest)
                {
                  Rectangle calculateRect = this.GetShapeBounds(shape.Root, drawing, a, a1, c1, ratio);
                  printer.DefaultRenderer.obq(shape, ref behaviorRect, calculateRect, false, a.OwnerScaleDimension);
                  rectangle.Union(behaviorRect);
                }
                if (flipHorizontal)
                  drawing.FlipShape(shape1, false);
                if (flipVertical)
                  drawing.FlipShape(shape1, true);
                // Padded by 10 and offset by two of the layout's values before it is passed to the
                // spread control.
                rectangle.Inflate(10.0, 10.0);
                rectangle.Offset((double) bounds._h, (double) bounds._g);
                spread.m_bd(rectangle, false);
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Invalidates the rectangles that selected objects occupy after a move. The layout supplies the
  /// move delta unless c is true, in which case objects are measured where they are. When d is
  /// true, the rectangles of attached connectors, including those of a group's shape items, are
  /// unioned in.
  /// </summary>
  private void MoveSelectedShapes(SpreadView a, Worksheet b, bool c, bool d)
  {
    int rowViewportCount = a.GetRowViewportCount();
    int viewportCount = a.GetColumnViewportCount();
    SheetView sheetView = ((SpreadWorksheetAdapter) b).ActiveView;
    int num1 = sheetView.FrozenRowCount == 0 ? 0 : -1;
    int num2 = sheetView.FrozenTrailingRowCount == 0 ? rowViewportCount - 1 : rowViewportCount;
    int num3 = sheetView.FrozenColumnCount == 0 ? 0 : -1;
    int num4 = sheetView.FrozenTrailingColumnCount == 0 ? viewportCount - 1 : viewportCount;
    WorksheetDrawing drawing = b.Drawing;
    for (int rowViewport = num1; rowViewport <= num2; ++rowViewport)
    {
      for (int columnViewport = num3; columnViewport <= num4; ++columnViewport)
      {
        CellBounds bounds = this.GetShapeLayout(a, rowViewport, columnViewport, sheetView, false, false);
        double fsx;
        double fsy;
        a.GetViewportOffsets(rowViewport, columnViewport, out fsx, out fsy);
        int num5 = this.GetColumnLeft(a, columnViewport);
        int num6 = this.GetRowTop(a, rowViewport);
        float rD = bounds._o;
        if (bounds._j > 0 && bounds._i > 0)
        {
          DrawingObject[] selectedDrawingObjects = this.GetSelectedShapes(drawing.SelectedDrawingObjects, false);
          if (selectedDrawingObjects != null)
          {
            foreach (DrawingObject d1 in selectedDrawingObjects)
            {
              // Movement limits: a shape that cannot move is skipped, Horz zeroes the vertical
              // part and Vert zeroes the horizontal part. A delta of (12, -4) on a Horz shape
              // becomes (12, 0). Non-Shape objects keep the full delta.
              Size empty = c ? Size.Empty : bounds._t;
              Shape shape = d1 as Shape;
              if (shape != null)
              {
                switch (shape.CanMove)
                {
                  case Moving.None:
                    continue;
                  case Moving.Horz:
                    empty.Height = 0.0;
                    break;
                  case Moving.Vert:
                    empty.Width = 0.0;
                    break;
                }
              }
              Rectangle calculateRect = this.GetShapeBounds(a, rowViewport, columnViewport, d1, rD, bounds._ad);
              // bounds._ad also makes GetShapeBounds mirror, so on non-chart sheets the horizontal
              // delta is negated to match.
              if (bounds._ad && ((ISheet) b).Type != WorksheetType.Chart)
                empty.Width = -empty.Width;
              calculateRect.Offset(empty.Width, empty.Height);
              if (d)
              {
                // Connectors are gathered only from direct group items that are Shape; each
                // connector rectangle gets the same delta before the union.
                if (d1 is GroupShape groupShape)
                {
                  int count = ((Shape) groupShape).GroupItems.Count;
                  for (int index1 = 0; index1 != count; ++index1)
                  {
                    if (((Shape) groupShape).GroupItems[index1] is Shape groupItem)
                    {
                      IReadonlyArray<ConnectionShape> connectors = groupItem.Connectors;
                      int length = connectors.Length;
                      for (int index2 = 0; index2 != length; ++index2)
                      {
                        Rectangle rectangle = this.GetShapeBounds(a, rowViewport, columnViewport, connectors[index2], rD, bounds._ad);
                        rectangle.Offset(empty.Width, empty.Height);
                        calculateRect.Union(rectangle);
                      }
                    }
                  }
                }
                else if (shape != null)
                {
                  IReadonlyArray<ConnectionShape> connectors = shape.Connectors;
                  int length = connectors.Length;
                  for (int index = 0; index != length; ++index)
                  {
                    Rectangle rectangle = this.GetShapeBounds(a, rowViewport, columnViewport, connectors[index], rD, bounds._ad);
                    rectangle.Offset(empty.Width, empty.Height);
                    calculateRect.Union(rectangle);
                  }
                }
              }
              // Each object's rectangle is invalidated both for drawing and for overlay
              // intersection.
              a.InvalidateDrawingRectangle(calculateRect);
              a.InvalidateOverlayIntersection(calculateRect);
            }
          }
          // During a resize edit, the edited shape, cast to Picture, is also invalidated at its
          // delta-offset position.
          if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Resize)
          {
            Picture picture = (Picture) drawing.ShapeEditingData.Shape;
            Rectangle calculateRect = this.GetShapeBounds(a, rowViewport, columnViewport, picture, rD, bounds._ad);
            Size empty = c ? Size.Empty : bounds._t;
            calculateRect.Offset(empty.Width, empty.Height);
            a.InvalidateDrawingRectangle(calculateRect);
          }
        }
      }
    }
  }

  /// <summary>
  /// Returns true as soon as any direct item of the group is selected; an empty group gives false.
  /// Items inside nested groups are not examined.
  /// </summary>
  internal bool HasSelectedGroupItem(GroupShape a)
  {
    IGroupShapes items = ((Shape) a).GroupItems;
    for (int index = 0; index < items.Count; ++index)
    {
      if (items[index].Selected)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Moves the edges named by anchor b by c horizontally and d vertically. Left and top anchors
  /// move that edge inward for positive deltas, so the size shrinks; right and bottom anchors grow
  /// it. With e set, the opposite edge moves the same amount the other way, so the change is
  /// doubled around the centre. The final width and height are at least 5.
  /// </summary>
  private void AdjustRectangleForAnchor(
    ref Rectangle a,
    ResizeAnchor b,
    double c,
    double d,
    bool e = false)
  {
    double x1 = a.X;
    double y1 = a.Y;
    double width = a.Width;
    double height = a.Height;
    bool left = b == ResizeAnchor.TopLeft || b == ResizeAnchor.BottomLeft || b == ResizeAnchor.MiddleLeft;
    bool right = b == ResizeAnchor.TopRight || b == ResizeAnchor.MiddleRight || b == ResizeAnchor.BottomRight;
    bool top = b == ResizeAnchor.TopLeft || b == ResizeAnchor.TopCenter || b == ResizeAnchor.TopRight;
    bool bottom = b == ResizeAnchor.BottomLeft || b == ResizeAnchor.BottomCenter || b == ResizeAnchor.BottomRight;
    if (left)
    {
      width -= c;
      // With e, X 10, width 100 and c 30 give X 40 and width 40, keeping the centre at 60.
      if (e)
        width -= c;
      // Dragging past the opposite edge flips the rectangle: X 10, width 100 and c 130 give width
      // -30, so X becomes the old right edge 110 and the width 30. Without a flip, c 30 gives X 40
      // and width 70.
      if (width <= 0.0)
      {
        x1 = e ? a.X + (a.Width - c) : a.Right;
        width = Math.Max(-width, 5.0);
      }
      else
      {
        x1 += c;
        width = Math.Max(width, 5.0);
      }
    }
    else if (right)
    {
      width += c;
      if (e)
      {
        width += c;
        x1 -= c;
      }
      // A right edge dragged left past the left edge flips: X 10, width 100 and c -130 give X -20
      // and width 30.
      if (width <= 0.0)
      {
        x1 = e ? a.X + (a.Width - c) : a.X + width;
        width = Math.Max(-width, 5.0);
      }
      else if (width < 5.0)
        width = 5.0;
    }
    // The vertical pass follows the horizontal one using d. Middle anchors leave the height alone
    // and center anchors leave the width alone.
    if (top)
    {
      height -= d;
      if (e)
        height -= d;
      if (height <= 0.0)
      {
        y1 = e ? a.Y + (a.Height - d) : a.Bottom;
        height = Math.Max(-height, 5.0);
      }
      else
      {
        y1 += d;
        height = Math.Max(height, 5.0);
      }
    }
    else if (bottom)
    {
      height += d;
      if (e)
      {
        height += d;
        y1 -= d;
      }
      if (height <= 0.0)
      {
        y1 = e ? a.Y + (a.Height - d) : a.Y + height;
        height = Math.Max(-height, 5.0);
      }
      else if (height < 5.0)
        height = 5.0;
    }
    a = new Rectangle(x1, y1, x1 + width, y1 + height);
  }

  /// <summary>
  /// Converts control-space point (e, f) into sheet coordinates for viewport row b and column c,
  /// returned in h and i.
  /// </summary>
  private void ConvertToSheetOffset(
    SpreadView a,
    int b,
    int c,
    Worksheet d,
    double e,
    double f,
    bool g,
    out double h,
    out double i)
  {
    int axis = this.GetColumnLeft(a, c);
    int dy = this.GetRowTop(a, b);
    h = e - (double) axis;
    i = f - (double) dy;
    // With g set, a point left of or above the viewport, or with no anchor row under it, is
    // rejected by setting h to NaN; i then keeps its viewport-relative value.
    if (g && (h < 0.0 || i < 0.0 || a.GetAnchorPoint((int) e, (int) f, 1.0, 1.0, false).Row == -1))
    {
      h = double.NaN;
    }
    else
    {
      double fsx;
      double fsy;
      a.GetViewportOffsets(b, c, out fsx, out fsy);
      // Right-to-left non-chart sheets measure X from the right: e 250 with viewport left 50 gives
      // 200, and with visible width 400 and scroll offset 30 the result is 400 - 200 + 30 = 230.
      // fsx is cleared because it is already included.
      if (a.IsRightToLeft() && ((ISheet) d).Type != WorksheetType.Chart)
      {
        double dr = (double) this.GetVisibleColumnWidth(a, c);
        h = dr - h + fsx;
        fsx = 0.0;
      }
      h += fsx;
      i += fsy;
    }
  }

  /// <summary>
  /// Classifies point (e, f) in viewport row b and column c, returning the first match in a fixed
  /// priority order.
  /// </summary>
  internal HitTestInfo HitTest3(
    SpreadView a,
    int b,
    int c,
    Worksheet d,
    int e,
    int f)
  {
    WorksheetDrawing drawing = d.Drawing;
    // Only during clip editing are free-form nodes tested first. A hit on the first or second
    // control point returns kind 7 with 1 or 2; a hit on the node itself returns kind 5 with the
    // node index.
    if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Clip)
    {
      int x = this.GetColumnLeft(a, c);
      int p_X = e - x;
      int y = this.GetRowTop(a, b);
      int p_Y = f - y;
      float zoom = this.GetDisplayWidth(d, a, a.GetViewportWidth(c, true), a.GetViewportHeight(b, true));
      Shape shape = drawing.ShapeEditingData.Shape;
      Point? firstControlPoint;
      Point? secondControlPoint;
      int nodeIndex;
      FreeFormNode? nodeByShapePoint = this.HitTestFreeFormNode(this.spreadControl.GetRootWorkbook(), drawing, b, c, shape, drawing.Worksheet.View.DisplayFormulas, zoom, (double) p_X, (double) p_Y, out firstControlPoint, out secondControlPoint, out nodeIndex);
      if (nodeByShapePoint.HasValue)
      {
        if (firstControlPoint.HasValue)
          return new HitTestInfo(7, (DrawingObject) shape, 1, new FreeFormNode?(nodeByShapePoint.Value));
        if (secondControlPoint.HasValue)
          return new HitTestInfo(7, (DrawingObject) shape, 2, new FreeFormNode?(nodeByShapePoint.Value));
        return new HitTestInfo(5, (DrawingObject) shape, nodeIndex, new FreeFormNode?(nodeByShapePoint.Value));
      }
      int indexByShapePoint1;
      int indexByShapePoint2;
      int pointIndex1;
      // A successful point test returns kind 6 with the first returned index and the node the
      // builder gives for it.
      if (this.HitTestFreeFormPoint(this.spreadControl.GetRootWorkbook(), drawing, b, c, drawing.ShapeEditingData.Shape, drawing.Worksheet.View.DisplayFormulas, zoom, (double) p_X, (double) p_Y, out indexByShapePoint1, out indexByShapePoint2, out pointIndex1).HasValue)
      {
        FreeFormBuilder formFreeFormBuilder = this.CreateFreeFormBuilder(d, shape, a, b, c, zoom);
        FreeFormNode node = formFreeFormBuilder.GetNode(indexByShapePoint1, pointIndex1);
        return new HitTestInfo(6, (DrawingObject) drawing.ShapeEditingData.Shape, indexByShapePoint1, new FreeFormNode?(node));
      }
    }
    Shape[] selectedDrawingObjects = drawing.SelectedDrawingObjects;
    if (selectedDrawingObjects != null)
    {
      int x = this.GetColumnLeft(a, c);
      int p_X1 = e - x;
      int y = this.GetRowTop(a, b);
      int p_Y1 = f - y;
      float zoom = this.GetDisplayWidth(d, a, a.GetViewportWidth(c, true), a.GetViewportHeight(b, true));
      // The point is made relative to each shape's bounds and the bounds are moved to the origin,
      // so the renderer tests adjust handles in shape-local space; a hit returns kind 3 with the
      // handle index.
      foreach (DrawingObject drawingObject in this.GetSelectedShapes(selectedDrawingObjects, true))
      {
        Rectangle calculateRect = this.GetShapeBounds(drawingObject, drawing, a, b, c, zoom);
        double p_X2 = (double) p_X1 - calculateRect.Left;
        double p_Y2 = (double) p_Y1 - calculateRect.Top;
        calculateRect.Location = new Point();
        int adjustHandle = -1;
        if (this._hitTester.DefaultRenderer.m_r((Shape) drawingObject, ref calculateRect, (int) p_X2, (int) p_Y2, ref adjustHandle, zoom, a.OwnerScaleDimension) != null)
          return new HitTestInfo(3, drawingObject, adjustHandle, new FreeFormNode?());
      }
      // Resize anchors are checked over the raw selection, not the filtered list above. A hit
      // returns kind 4 with the object from FindResizeAnchor and the anchor as an integer.
      for (int index = 0; index < selectedDrawingObjects.Length; ++index)
      {
        DrawingObject drawingObject1 = selectedDrawingObjects[index];
        Rectangle calculateRect = this.GetShapeBounds(drawingObject1, drawing, a, b, c, zoom);
        DrawingObject obj;
        ResizeAnchor anchor = this.FindResizeAnchor(drawingObject1, calculateRect, drawing, p_X1, p_Y1, a.OwnerScaleDimension, zoom, out obj);
        if (anchor != ResizeAnchor.None)
          return new HitTestInfo(4, obj, (int) anchor, new FreeFormNode?());
      }
    }
    // With no handle hit, an object under the point gives kind 2; otherwise the worksheet itself
    // is hit-tested.
    DrawingObject drawingObject2 = this.FindObjectAt(d, a, b, c, e, f, false);
    return drawingObject2 != null ? new HitTestInfo(2, drawingObject2) : this.HitTestWorksheet(a, b, c, d, e, f);
  }

  /// <summary>
  /// Maps viewport-relative point (h, i) into the free-form shape's local space and asks the
  /// editing layer for a node there. Control-point results come back through j and k, and the node
  /// index through l.
  /// </summary>
  private FreeFormNode? HitTestFreeFormNode(
    SpreadView a,
    WorksheetDrawing b,
    int c,
    int d,
    Shape e,
    bool f,
    float g,
    double h,
    double i,
    out Point? j,
    out Point? k,
    out int l)
  {
    double fsx;
    double fsy;
    a.GetViewportOffsets(c, d, out fsx, out fsy);
    Rectangle clipBounds1 = this.GetDrawingRectangle(a, a.GetViewportWidth(d, true), a.GetViewportHeight(c, true), null, e, b.Worksheet, f, true, g);
    // The drawing rectangle is sheet-based, so subtracting the scroll offsets gives its origin in
    // viewport space before the point is made relative to it.
    double num1 = clipBounds1.X - fsx;
    double num2 = clipBounds1.Y - fsy;
    Point point1 = new Point(h - num1, i - num2);
    if (a.IsRightToLeft() && ((ISheet) b.Worksheet).Type != WorksheetType.Chart)
    {
      // On right-to-left non-chart sheets X is mirrored. A group child is mirrored within the
      // root's width: with child offset delta from the root, the net X is root width minus X minus
      // twice delta. A top-level shape is mirrored within its own width.
      if (e.Parent != null)
      {
        Rectangle clipBounds2 = this.GetDrawingRectangle(a, a.GetViewportWidth(d, true), a.GetViewportHeight(c, true), null, e.Root, b.Worksheet, f, true, g);
        point1.X += clipBounds1.X - clipBounds2.X;
        point1.X = (double) clipBounds2.Width - point1.X;
        double num3 = clipBounds1.X - clipBounds2.X;
        point1.X -= num3;
      }
      else
        point1.X = (double) clipBounds1.Width - point1.X;
    }
    // Flip and rotation are applied to the point only after mirroring, using the shape's own
    // rectangle.
    this.ApplyFlipAndRotation(ref point1, e, clipBounds1);
    FreeFormBuilder builder = this.CreateFreeFormBuilder(b.Worksheet, e, a, c, d, g);
    FreeFormNode? nodeByShapePoint = this._hitTester.siteLayer.m_i((double) point1.X, (double) point1.Y, (FreeFormEditingData) b.ShapeEditingData, builder, a.OwnerScaleDimension, out j, out k, out l);
    return nodeByShapePoint;
  }

  /// <summary>
  /// Returns the free-form builder for shape b, sized to its current drawing rectangle at scale f.
  /// It requires ShapeEditingData to be set, and its callers here reach it only during clip
  /// editing.
  /// </summary>
  internal FreeFormBuilder CreateFreeFormBuilder(
    Worksheet a,
    Shape b,
    SpreadView c,
    int d,
    int e,
    double f)
  {
    FreeFormBuilder builder = a.Drawing.ShapeEditingData.Builder;
    Rectangle clipBounds = this.GetDrawingRectangle(c, this.GetVisibleColumnWidth(c, e), this.GetVisibleRowHeight(c, d), null, b, a, a.View.DisplayFormulas, true, f);
    // The editing data's builder is reused while its ShapeBounds match the shape's width and
    // height; any size difference makes a new builder from the shape.
    if ((double) clipBounds.Width != (double) builder.ShapeBounds.Width || (double) clipBounds.Height != (double) builder.ShapeBounds.Height)
      builder = FreeFormBuilder.FromShape(b, clipBounds, false, true);
    // An adapter builder is given the row viewport d and column viewport e it was created for.
    if (builder is FreeFormBuilderAdapter formBuilderEx)
    {
      formBuilderEx._a = d;
      formBuilderEx._b = e;
    }
    return builder;
  }

  /// <summary>
  /// Uses the same transform as the node test, except that right-to-left mirroring applies on chart
  /// sheets too. Returns the local point when the editing layer's point test succeeds, with its
  /// indices in j, k and l; otherwise returns null.
  /// </summary>
  private Point? HitTestFreeFormPoint(
    SpreadView a,
    WorksheetDrawing b,
    int c,
    int d,
    Shape e,
    bool f,
    float g,
    double h,
    double i,
    out int j,
    out int k,
    out int l)
  {
    double fsx;
    double fsy;
    a.GetViewportOffsets(c, d, out fsx, out fsy);
    Rectangle clipBounds1 = this.GetDrawingRectangle(a, a.GetViewportWidth(d, true), a.GetViewportHeight(c, true), null, e, b.Worksheet, f, true, g);
    double num1 = clipBounds1.X - fsx;
    double num2 = clipBounds1.Y - fsy;
    Point point1 = new Point(h - num1, i - num2);
    if (a.IsRightToLeft())
    {
      if (e.Parent != null)
      {
        Rectangle clipBounds2 = this.GetDrawingRectangle(a, a.GetViewportWidth(d, true), a.GetViewportHeight(c, true), null, e.Root, b.Worksheet, f, true, g);
        point1.X += clipBounds1.X - clipBounds2.X;
        point1.X = (double) clipBounds2.Width - point1.X;
        double num3 = clipBounds1.X - clipBounds2.X;
        point1.X -= num3;
      }
      else
        point1.X = (double) clipBounds1.Width - point1.X;
    }
    this.ApplyFlipAndRotation(ref point1, e, clipBounds1);
    FreeFormBuilder builder = this.CreateFreeFormBuilder(b.Worksheet, e, a, c, d, g);
    return this._hitTester.siteLayer.m_j((double) point1.X, (double) point1.Y, (FreeFormEditingData) b.ShapeEditingData, builder, true, out j, out k, out l) ? new Point?(new Point(point1.X, point1.Y)) : new Point?();
  }
}
