using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet.Drawing;

#pragma warning disable 1591
/// <summary>
/// The selection frame of shapes, groups, connectors and charts: the border, the round resize
/// handles, the rotation handle above the shape (and the move handle below a small one), the two
/// end points of a connector (filled when the end is connected), the adjust handles of the
/// geometry, the selected children of a group or chart and the selected elements of a chart.
/// It also tells which of these handles a point lies on. Painting scales by the device DPI
/// (DpiX / 96); hit testing takes the scale its caller passes.
/// </summary>
internal class ShapeFramePainter : HandlePainterBase
{
    internal const int DefaultHandleSize = 5;
    private const int HandleDiameter = 10;
    private const int AdjustHandleFillColor = -810465;
    private const int ChildSelectionColor = -3487030;
    private const int BorderColor = -6908266;
    private const int ConnectedFillColor = -14123264;
    /// <summary>Distance between the shape and the rotation handle.</summary>
    private const int RotationStemLength = 25;
    private const float RotationKnobRadius = 5.5f;
    private const int RotationKnobInnerRadius = 9;
    /// <summary>Distance from the end of the stem to the arrows of the move handle.</summary>
    private const int MoveHandleOffset = 14;
    internal const int GroupPadding = 8;
    /// <summary>Largest size (at scale 1) of a shape that gets a move handle.</summary>
    private const int SmallShapeLimit = 40;
    private const float HandlePenWidth = 1.75f;

    /// <summary>Shared by every painter and made on first use; they live as long as the process.</summary>
    private static Brush connectedFill;
    private static Brush adjustHandleFill;

    private static Brush HandleFill
    {
        // The stock white brush belongs to System.Drawing and is never disposed here.
        get { return Brushes.White; }
    }

    private static Brush ConnectedFill
    {
        get { return connectedFill ?? (connectedFill = new SolidBrush(Color.FromArgb(ConnectedFillColor))); }
    }

    private static Brush AdjustHandleFill
    {
        get { return adjustHandleFill ?? (adjustHandleFill = new SolidBrush(Color.FromArgb(AdjustHandleFillColor))); }
    }

    private static Pen CreateBorderPen(double multiplier)
    {
        // Never thinner than 2 pixels: 3 at scale 1.5, still 2 at scale 0.5.
        return new Pen(Color.FromArgb(BorderColor), Math.Max(2f, (float)(2 * multiplier)));
    }

    private static Pen CreateConnectedPen(float width)
    {
        return new Pen(Brushes.White, Math.Max(2f, 2f * width));
    }

    private static bool ContainsSelectedChild(DrawingObject shape)
    {
        ICompositeShape composite = shape as ICompositeShape;
        return composite != null && composite.ContainsSelectedChild();
    }

    private static bool IsEditable(DrawingObject shape, Shape asShape)
    {
        // Handles are offered when the sheet lets objects be edited, or when the shape is not
        // locked.
        return FarPoint.Win.Spread.SpreadView.IsSheetUnlockedFor(shape.WorksheetDrawing.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Objects) || asShape == null || !asShape.Locked;
    }

    /// <summary>The point at <paramref name="distance"/> from the centre at <paramref name="angle"/> degrees (0 points right; the y axis points down, so positive angles turn clockwise).</summary>
    private static PointF GetPointOnCircle(PointF center, double distance, double angle)
    {
        double radians = angle * Math.PI / 180d;
        return new PointF((float)(center.X + distance * Math.Cos(radians)), (float)(center.Y + distance * Math.Sin(radians)));
    }

    /// <summary>
    /// The outline of the circular arrow of the rotation handle: an outer arc, an arrow head near
    /// angle 0 and the inner arc back. Each line starts where the previous one ended, so the path
    /// stays one outline that can be filled.
    /// </summary>
    private static GraphicsPath CreateRotationPath(PointF center, float outerRadius, float innerRadius)
    {
        // Distance between the border of the ball and the inner ring.
        float ringGap = 4.5f;
        GraphicsPath path = new GraphicsPath();
        // A sweep of -295 degrees leaves a 65-degree gap for the arrow head.
        path.AddArc(new RectangleF(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2, outerRadius * 2), 0, -295f);
        path.Reverse();
        path.AddLine(GetPointOnCircle(center, outerRadius, 0.0), GetPointOnCircle(center, outerRadius - ringGap, 0.0));
        path.AddLine(GetPointOnCircle(center, outerRadius - ringGap, 0.0), GetPointOnCircle(center, innerRadius, 40.0));
        path.AddLine(GetPointOnCircle(center, innerRadius, 40.0), GetPointOnCircle(center, innerRadius + ringGap, 0.0));
        path.AddLine(GetPointOnCircle(center, innerRadius + ringGap, 0.0), GetPointOnCircle(center, innerRadius, 0.0));
        path.AddArc(new RectangleF(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2, innerRadius * 2), 0, -295f);
        path.AddLine(GetPointOnCircle(center, innerRadius, -295.0), GetPointOnCircle(center, outerRadius, -295.0));
        return path;
    }

    /// <summary>The stem above the shape and the circular arrow on it; all sizes grow with <paramref name="multiple"/>.</summary>
    private static void DrawRotationHandle(Graphics graphics, PointF location, double multiple)
    {
        float ballRadius = (float)(RotationKnobRadius * multiple);
        float innerRadius = (float)(RotationKnobInnerRadius * multiple);
        float stemLength = (float)(RotationStemLength * multiple);
        // The knob sits one inner radius above the top of the stem, shifted right by half the
        // inner radius to line up with it.
        using (GraphicsPath path = CreateRotationPath(new PointF(location.X + innerRadius / 2, location.Y - (stemLength + innerRadius)), ballRadius, innerRadius))
        using (Pen pen = new Pen(Color.FromArgb(BorderColor), (float)multiple))
        {
            graphics.DrawLine(pen, new PointF(location.X + innerRadius / 2, location.Y - stemLength), new PointF(location.X + innerRadius / 2, location.Y));
            pen.Width = (float)(HandlePenWidth * multiple);
            // Filled before it is outlined, so the fill does not cover the border.
            graphics.FillPath(Brushes.White, path);
            graphics.DrawPath(pen, path);
        }
    }

    /// <summary>One arrow of the move handle, pointing right, its shaft starting at <paramref name="location"/>.</summary>
    private static GraphicsPath CreateArrowPath(PointF location, double multiple)
    {
        float width = (float)(5 * multiple);
        float height = (float)(9 * multiple);
        float dy = (float)(2 * multiple);
        float l = (float)(4 * multiple);
        float x = location.X;
        float y = location.Y;
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(new PointF[]
        {
            new PointF(x, y - dy),
            new PointF(x + width, y - dy),
            new PointF(x + width, y - l),
            new PointF(x + height, y),
            new PointF(x + width, y + l),
            new PointF(x + width, y + dy),
            new PointF(x, y + dy)
        });
        return path;
    }

    /// <summary>Draws <paramref name="path"/> turned by <paramref name="rotation"/> about <paramref name="pt"/>, pushed out from the centre; the path is transformed and disposed.</summary>
    private static void DrawRotatedArrow(Graphics graphics, Pen pen, GraphicsPath path, float rotation, PointF pt, double multiple)
    {
        using (Matrix transform = new Matrix())
        {
            if (rotation != 0)
                transform.RotateAt(rotation, pt);
            // Pushed out along its own direction before it is turned, which leaves a gap at the
            // centre of the cross.
            transform.Translate((float)(4 * multiple), 0);
            path.Transform(transform);
            graphics.DrawPath(pen, path);
        }
        path.Dispose();
    }

    /// <summary>The move handle of a small shape: a stem down from the shape and four arrows around a point below it.</summary>
    private static void DrawMoveHandle(Graphics graphics, PointF location, double multiple)
    {
        float stemLength = (float)(RotationStemLength * multiple);
        float offset = (float)(DefaultHandleSize * multiple);
        using (Pen pen = new Pen(Color.FromArgb(BorderColor), (float)multiple))
        {
            graphics.DrawLine(pen, new PointF(location.X + offset, location.Y), new PointF(location.X + offset, location.Y + stemLength));
            // The centre of the cross lies stem + 14 below the shape (39 at scale 1), the point
            // IsNearMoveHandle tests.
            location = new PointF(location.X + offset, location.Y + (float)(stemLength + MoveHandleOffset * multiple));
            using (GraphicsPath arrow = CreateArrowPath(location, multiple))
            {
                pen.Width = (float)(HandlePenWidth * multiple);
                DrawRotatedArrow(graphics, pen, (GraphicsPath)arrow.Clone(), 0, location, multiple);
                DrawRotatedArrow(graphics, pen, (GraphicsPath)arrow.Clone(), 90, location, multiple);
                DrawRotatedArrow(graphics, pen, (GraphicsPath)arrow.Clone(), 180, location, multiple);
                DrawRotatedArrow(graphics, pen, (GraphicsPath)arrow.Clone(), 270, location, multiple);
            }
        }
    }

    private static void DrawNode(Graphics graphics, Pen pen, Brush fill, float x, float y, double multiplier)
    {
        // x and y are the top-left corner of the node, not its centre.
        float diameter = (float)(HandleDiameter * multiplier);
        graphics.FillEllipse(fill, x, y, diameter, diameter);
        graphics.DrawEllipse(pen, x, y, diameter, diameter);
    }

    private static void DrawAdjustHandle(Graphics graphics, Pen pen, float left, float top, double scales)
    {
        float size = (float)(HandleDiameter * scales);
        graphics.FillEllipse(AdjustHandleFill, left, top, size, size);
        graphics.DrawEllipse(pen, left, top, size, size);
    }

    /// <summary>
    /// Turns <paramref name="graphics"/> about the centre of the shape by its rotation. Returns the
    /// previous transform (to put back), or null when the shape is not rotated;
    /// <paramref name="skewed"/> tells a rotation that is not a multiple of 90 degrees.
    /// </summary>
    private static Matrix ApplyRotationTransform(Graphics graphics, DrawingObject shape, ref GrapeCity.Drawing.Rectangle bounds, out bool skewed)
    {
        IShapeBase shapeBase = shape as IShapeBase;
        if (shapeBase != null)
        {
            double rotation = shapeBase.Rotation;
            if (rotation != 0d)
            {
                Matrix saved = graphics.Transform;
                using (Matrix rotated = saved.Clone())
                {
                    rotated.RotateAt((float)rotation, new PointF((float)(bounds.Left + bounds.Width * 0.5), (float)(bounds.Top + bounds.Height * 0.5)));
                    graphics.Transform = rotated;
                }
                skewed = rotation % 90 != 0;
                return saved;
            }
        }
        skewed = false;
        return null;
    }

    /// <summary>
    /// The frame of one shape: border, resize nodes, rotation and move handles, connector ends and
    /// adjust handles, under the rotation of the shape (put back at the end).
    /// </summary>
    private void DrawShapeSelection(Graphics graphics, Pen pen, DrawingObject shape, ref GrapeCity.Drawing.Rectangle bounds, bool renderNodes, double scaleFactor, bool renderRotation, double scales)
    {
        bool skewed;
        Matrix saveState = ApplyRotationTransform(graphics, shape, ref bounds, out skewed);
        Shape asShape = shape as Shape;
        ConnectionShape connectionShape = shape as ConnectionShape;
        bool isConnector = connectionShape != null;
        // Rounded away from zero so the border lies on whole pixels.
        float left = (float)Math.Round(bounds.X, MidpointRounding.AwayFromZero);
        float top = (float)Math.Round(bounds.Y, MidpointRounding.AwayFromZero);
        float width = (float)Math.Round(bounds.Width, MidpointRounding.AwayFromZero);
        float height = (float)Math.Round(bounds.Height, MidpointRounding.AwayFromZero);
        float handleSize = (float)(DefaultHandleSize * scales);
        // Top-left corners of the far nodes: a node drawn there is centred on the edge.
        float right = left + width - handleSize;
        float bottom = top + height - handleSize;

        if (!skewed && !isConnector)
            graphics.DrawRectangle(pen, left, top, Math.Max(width, 1f), Math.Max(height, 1f));
        SmoothingMode oldMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        if (skewed && !isConnector)
            graphics.DrawRectangle(pen, left, top, Math.Max(width, 1f), Math.Max(height, 1f));

        // Shifted by one handle size, so the near nodes are centred on the border too.
        left -= handleSize;
        top -= handleSize;
        float centerX = (left + right) / 2;
        float centerY = (top + bottom) / 2;
        bool flipV = false;
        bool flipH = false;
        IShapeBase shapeBase = shape as IShapeBase;
        if (shapeBase != null)
        {
            flipV = shapeBase.VerticalFlip;
            flipH = shapeBase.HorizontalFlip;
        }

        Pen borderPen = null;
        if (isConnector)
        {
            // A connector shows its two ends only; the flips swap which corner is which end.
            float beginX = flipH ? right : left;
            float endX = flipH ? left : right;
            float beginY = flipV ? bottom : top;
            float endY = flipV ? top : bottom;
            Pen connectedPen = null;
            if (connectionShape.IsBeginConnected())
            {
                connectedPen = connectedPen ?? CreateConnectedPen(1f);
                DrawNode(graphics, connectedPen, ConnectedFill, beginX, beginY, scales);
            }
            else
            {
                borderPen = borderPen ?? CreateBorderPen(scales);
                DrawNode(graphics, borderPen, HandleFill, beginX, beginY, scales);
            }
            if (connectionShape.IsEndConnected())
            {
                connectedPen = connectedPen ?? CreateConnectedPen(1f);
                DrawNode(graphics, connectedPen, ConnectedFill, endX, endY, scales);
            }
            else
            {
                borderPen = borderPen ?? CreateBorderPen(scales);
                DrawNode(graphics, borderPen, HandleFill, endX, endY, scales);
            }
            if (connectedPen != null)
                connectedPen.Dispose();
        }
        else
        {
            if (renderRotation && IsEditable(shape, asShape))
            {
                Matrix transform = graphics.Transform;
                if (flipV)
                {
                    // A vertically flipped shape has the handles turned half round about its
                    // centre: the rotation handle below, the move arrows above.
                    using (Matrix flipped = transform.Clone())
                    {
                        flipped.RotateAt(180, new PointF(centerX + handleSize, centerY + handleSize));
                        graphics.Transform = flipped;
                    }
                }
                DrawRotationHandle(graphics, new PointF(centerX, top + handleSize), scales);
                // A shape no larger than 40 by 40 gets the move handle instead of its nodes, which
                // would crowd it.
                if (width <= SmallShapeLimit * scales && height <= SmallShapeLimit * scales)
                {
                    DrawMoveHandle(graphics, new PointF(centerX, bottom + handleSize), scales);
                    renderNodes = false;
                }
                graphics.Transform = transform;
                transform.Dispose();
            }
            borderPen = borderPen ?? CreateBorderPen(scales);
            if (asShape != null && IsEditable(shape, asShape))
            {
                bool canResizeHorizontally = (asShape.CanSize & SizeAdjustmentDirection.Horizontal) != 0;
                bool canResizeVertically = (asShape.CanSize & SizeAdjustmentDirection.Vertical) != 0;
                if (canResizeHorizontally && canResizeVertically)
                {
                    DrawNode(graphics, borderPen, HandleFill, left, top, scales);
                    DrawNode(graphics, borderPen, HandleFill, right, top, scales);
                    DrawNode(graphics, borderPen, HandleFill, right, bottom, scales);
                    DrawNode(graphics, borderPen, HandleFill, left, bottom, scales);
                }
                // Middle nodes only where they do not meet the corner nodes (more than 30 apart).
                if (canResizeVertically && right - left > 30 * scales)
                {
                    DrawNode(graphics, borderPen, HandleFill, centerX, top, scales);
                    DrawNode(graphics, borderPen, HandleFill, centerX, bottom, scales);
                }
                if (canResizeHorizontally && bottom - top > 30 * scales)
                {
                    DrawNode(graphics, borderPen, HandleFill, left, centerY, scales);
                    DrawNode(graphics, borderPen, HandleFill, right, centerY, scales);
                }
            }
        }
        if (renderNodes && asShape != null && IsEditable(shape, asShape))
        {
            IShapeAdjustHandles handles = asShape.AdjustHandles;
            int count = handles.Count;
            if (count != 0)
            {
                borderPen = borderPen ?? CreateBorderPen(scales);
                for (int i = 0; i < count; i++)
                {
                    // The unrotated bounds: the transform of the graphics already turns them.
                    Rectangle r = GetAdjustHandleBounds(asShape, bounds, i, scaleFactor, flipH, flipV, scales);
                    if (!r.IsEmpty)
                        DrawAdjustHandle(graphics, borderPen, r.X, r.Y, scales);
                }
            }
        }
        if (borderPen != null)
            borderPen.Dispose();
        graphics.SmoothingMode = oldMode;
        if (saveState != null)
        {
            graphics.Transform = saveState;
            saveState.Dispose();
        }
    }

    /// <summary>
    /// Bounds (10 by 10 at scale 1, centred on the handle) of the adjust handle
    /// <paramref name="index"/> of the shape whose unrotated bounds are <paramref name="bounds"/>;
    /// empty when the shape has no such handle or it has no position.
    /// </summary>
    public Rectangle GetAdjustHandleBounds(Shape shape, GrapeCity.Drawing.Rectangle bounds, int index, double offset, bool flipH, bool flipV, double scales)
    {
        IShapeAdjustHandles handles = shape.AdjustHandles;
        if (handles.Count <= index)
            return Rectangle.Empty;
        GrapeCity.Drawing.Point pos = handles[index].GetLocation(offset);
        if (double.IsNaN(pos.X) || double.IsNaN(pos.Y))
            return Rectangle.Empty;
        pos.X = flipH ? bounds.X + bounds.Width - pos.X : pos.X + bounds.X;
        pos.Y = flipV ? bounds.Y + bounds.Height - pos.Y : pos.Y + bounds.Y;
        double halfSize = DefaultHandleSize * scales;
        return new Rectangle((int)(pos.X - halfSize), (int)(pos.Y - halfSize), (int)(HandleDiameter * scales), (int)(HandleDiameter * scales));
    }

    public override void PaintFrame(GraphicsDrawingContext paintInfo, DrawingObject obj, GrapeCity.Drawing.Rectangle rect, bool renderNodes, double zoomFactor, bool renderRotation, bool inverted)
    {
        Graphics graphics = paintInfo.Canvas;
        Color borderColor = Color.FromArgb(BorderColor);
        // The lines scale with the DPI: 1.5 at 144 DPI.
        float scales = graphics.DpiX / 96f;
        Pen pen = null;
        bool selected = false;
        bool isGroup = obj is GroupShape;
        // A legacy shape that is not a group gets the plain frame, its children none.
        if (obj.IsLegacy && !isGroup)
        {
            pen = new Pen(borderColor, scales);
            DrawShapeSelection(graphics, pen, obj, ref rect, renderNodes, zoomFactor, renderRotation, scales);
        }
        else
        {
            selected = ContainsSelectedChild(obj);
            if (isGroup)
            {
                // The frame of a group stands GroupPadding outside it, dashed grey while a child
                // is selected; the children keep the unpadded bounds.
                GrapeCity.Drawing.Rectangle padded = rect;
                padded.Inflate(GroupPadding, GroupPadding);
                if (selected)
                {
                    pen = new Pen(Color.FromArgb(ChildSelectionColor), scales);
                    pen.DashPattern = new float[] { 2, 1 };
                }
                else
                {
                    pen = new Pen(borderColor, scales);
                }
                DrawShapeSelection(graphics, pen, obj, ref padded, renderNodes, zoomFactor, renderRotation, scales);
                if (selected)
                {
                    pen.Dispose();
                    pen = null;
                }
            }
            else
            {
                pen = new Pen(borderColor, scales);
                DrawShapeSelection(graphics, pen, obj, ref rect, renderNodes, zoomFactor, renderRotation, scales);
            }
        }
        if (selected)
        {
            pen = pen ?? new Pen(borderColor, scales);
            DrawChildSelections(paintInfo, (ICompositeShape)obj, pen, ref rect, renderNodes, zoomFactor, scales);
        }
        Shape shape = obj as Shape;
        if (shape != null && shape.Type == ShapeType.Chart)
            DrawChartSelections(paintInfo, shape, rect);
        if (pen != null)
            pen.Dispose();
    }

    /// <summary>The selected children of a composite, in the rectangles the composite gives them; nested groups and charts recurse.</summary>
    private void DrawChildSelections(GraphicsDrawingContext context, ICompositeShape composite, Pen pen, ref GrapeCity.Drawing.Rectangle bounds, bool renderNodes, double scaleFactor, double scales)
    {
        Graphics graphics = context.Canvas;
        for (int i = 0, count = composite.Count; i < count; i++)
        {
            Shape shape = composite[i] as Shape;
            if (shape == null || !shape.Selected)
                continue;
            GrapeCity.Drawing.Rectangle childBounds = composite.CalculateRect(null, shape, bounds, scaleFactor);
            if (shape.Type == ShapeType.Chart)
            {
                DrawShapeSelection(graphics, pen, shape, ref childBounds, renderNodes, scaleFactor, shape.ShowRotation, scales);
                DrawChildSelections(context, (ICompositeShape)shape, pen, ref childBounds, renderNodes, scaleFactor, scales);
                DrawChartSelections(context, shape, childBounds);
            }
            else if (shape is GroupShape subGroup)
            {
                // Only a group inside a chart has a padded frame of its own; other nested groups
                // pass the selection on to their children.
                if (shape.Parent is GrapeCity.Spreadsheet.Charts.ChartObject)
                {
                    GrapeCity.Drawing.Rectangle padded = childBounds;
                    padded.Inflate(GroupPadding, GroupPadding);
                    if (subGroup.ContainsSelectedChild())
                    {
                        using (Pen dashedPen = new Pen(Color.FromArgb(ChildSelectionColor), (float)scales))
                        {
                            dashedPen.DashPattern = new float[] { 2, 1 };
                            DrawShapeSelection(graphics, dashedPen, shape, ref padded, renderNodes, scaleFactor, shape.ShowRotation, scales);
                        }
                    }
                    else
                    {
                        DrawShapeSelection(graphics, pen, shape, ref padded, renderNodes, scaleFactor, shape.ShowRotation, scales);
                    }
                }
                DrawChildSelections(context, subGroup, pen, ref childBounds, renderNodes, scaleFactor, scales);
            }
            else if (shape != shape.WorksheetDrawing.ShapeEditingData?.Shape)
            {
                // A child whose shape is being edited shows the editing frame instead.
                DrawShapeSelection(graphics, pen, shape, ref childBounds, renderNodes, scaleFactor, shape.ShowRotation, scales);
            }
        }
    }

    /// <summary>The selected elements of a chart (series, points, labels...), clipped to the chart.</summary>
    private void DrawChartSelections(GraphicsDrawingContext context, Shape shape, GrapeCity.Drawing.Rectangle bounds)
    {
        Graphics graphics = context.Canvas;
        Shape[] selectionShapes = shape.GetSelectionShapes();
        if (selectionShapes == null)
            return;
        Region clip = graphics.Clip;
        graphics.IntersectClip(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
        for (int i = 0; i < selectionShapes.Length; i++)
        {
            GrapeCity.Drawing.Rectangle childBounds = shape.CalculateRect(context, selectionShapes[i], bounds, 1);
            DrawSelectionGeometries(context, selectionShapes[i], childBounds);
        }
        graphics.Clip = clip;
    }

    /// <summary>The outline and the marker points of the selection geometries of a chart element; an element with selection parts of its own recurses into them.</summary>
    private void DrawSelectionGeometries(GraphicsDrawingContext context, Shape shape, GrapeCity.Drawing.Rectangle bounds)
    {
        Shape[] selectionShapes = shape.GetSelectionShapes();
        if (selectionShapes != null)
        {
            for (int i = 0; i < selectionShapes.Length; i++)
            {
                GrapeCity.Drawing.Rectangle childBounds = shape.CalculateRect(context, selectionShapes[i], bounds, 1);
                DrawSelectionGeometries(context, selectionShapes[i], childBounds);
            }
            return;
        }
        Graphics graphics = context.Canvas;
        Color lineColor = Color.FromArgb(BorderColor);
        Color pointBorderColor = Color.FromArgb(255, 37, 140, 215);
        Color pointFillColor = Color.FromArgb(255, 208, 231, 248);
        SmoothingMode oldMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        double pointRadius;
        IGeometry[] geometries = shape.GetSelectionGeometries(context, bounds, out pointRadius);
        // The radius comes in logical units.
        pointRadius *= GrapeCity.Spreadsheet.Utils.DeviceScaleFactor(context);
        if (geometries != null)
        {
            for (int i = 0; i < geometries.Length; i++)
            {
                ShapeGeometry geometry = geometries[i] as ShapeGeometry;
                if (geometry == null)
                    continue;
                TransformGeometry(shape, geometry, bounds);
                GraphicsPath path = geometry.Path;
                if (path != null && path.PointCount > 0)
                {
                    using (Pen linePen = new Pen(lineColor))
                        graphics.DrawPath(linePen, path);
                }
                PointF[] points = geometry.Points;
                // Markers only when there are two points at least.
                if (points != null && points.Length > 1)
                {
                    using (Brush pointFill = new SolidBrush(pointFillColor))
                    using (Pen pointPen = new Pen(pointBorderColor))
                    {
                        for (int j = 0; j < points.Length; j++)
                        {
                            RectangleF marker = new RectangleF(points[j].X - (float)pointRadius, points[j].Y - (float)pointRadius, (float)pointRadius * 2f, (float)pointRadius * 2f);
                            graphics.FillEllipse(pointFill, marker);
                            graphics.DrawEllipse(pointPen, marker);
                        }
                    }
                }
            }
        }
        graphics.SmoothingMode = oldMode;
    }

    /// <summary>Mirrors (flips) or turns (rotation) the path and points of a geometry about the centre of the bounds, in place.</summary>
    private static void TransformGeometry(Shape shape, ShapeGeometry geometry, GrapeCity.Drawing.Rectangle bounds)
    {
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        Matrix matrix = null;
        if (shape.HorizontalFlip || shape.VerticalFlip)
        {
            matrix = new Matrix(1, 0, 0, 1, -(float)centerX, -(float)centerY);
            matrix.Scale(shape.HorizontalFlip ? -1 : 1, shape.VerticalFlip ? -1 : 1, MatrixOrder.Append);
            matrix.Translate((float)centerX, (float)centerY, MatrixOrder.Append);
        }
        // A rotation takes the place of the flip matrix.
        if (shape.Rotation % 360d != 0d)
        {
            if (matrix != null)
                matrix.Dispose();
            matrix = new Matrix(1, 0, 0, 1, -(float)centerX, -(float)centerY);
            matrix.Rotate((float)shape.Rotation, MatrixOrder.Append);
            matrix.Translate((float)centerX, (float)centerY, MatrixOrder.Append);
        }
        if (matrix != null)
        {
            if (geometry.Path != null && geometry.Path.PointCount > 0)
                geometry.Path.Transform(matrix);
            if (geometry.Points != null)
                matrix.TransformPoints(geometry.Points);
            matrix.Dispose();
        }
    }

    /// <summary>
    /// Grows the bounds of a shape to what its frame covers: the turned shape, the rotation handle
    /// (28 each way around the knob), the selected chart elements (5 more each), and a margin of
    /// 20 for a group, 8 for other shapes. <paramref name="inverted"/> is the right-to-left layout,
    /// whose bounds are mirrored within <paramref name="maxRect"/> (the visible bounds).
    /// </summary>
    public override void InflateBounds(DrawingObject obj, ref GrapeCity.Drawing.Rectangle rect, GrapeCity.Drawing.Rectangle maxRect, bool inverted, float zoomFactor)
    {
        double centerX = rect.X + rect.Width / 2.0;
        double centerY = rect.Y + rect.Height / 2.0;
        Shape shape = obj as Shape;
        if (shape != null)
        {
            // The top of the rotation handle before the shape is turned; below it when flipped.
            GrapeCity.Drawing.Point knob = new GrapeCity.Drawing.Point(centerX, shape.VerticalFlip ? rect.Bottom + 39 * zoomFactor : rect.Y - 34 * zoomFactor);
            double minX, maxX, minY, maxY;
            GrapeCity.Drawing.GeometryHelper.MinMax(GrapeCity.Drawing.GeometryHelper.Rotate(rect, shape.Rotation * Math.PI / 180), out minX, out maxX, out minY, out maxY);
            rect = obj.WorksheetDrawing.GetDisplayRectangle(obj, rect, false, false);
            // Left, top, right, bottom.
            GrapeCity.Drawing.Rectangle turned = new GrapeCity.Drawing.Rectangle(minX, minY, maxX, maxY);
            double rotation = shape.Rotation;
            double rad = 0;
            if (rotation != 0)
            {
                // Mirrored in an inverted layout: 30 degrees becomes 330.
                if (inverted)
                    rotation = 360 - rotation;
                rad = rotation * Math.PI / 180;
            }
            if (shape.Selected && shape.ShowRotation)
            {
                double knobSize = 28 * zoomFactor;
                GrapeCity.Drawing.Point knobCenter = GrapeCity.Drawing.GeometryHelper.Rotate(new GrapeCity.Drawing.Point(centerX, centerY), knob, rad);
                double knobLeft = knobCenter.X - knobSize;
                double knobTop = knobCenter.Y - knobSize;
                double knobRight = knobCenter.X + knobSize;
                double knobBottom = knobCenter.Y + knobSize;
                if (knobLeft < turned.X)
                    turned.Inflate(turned.X - knobLeft, 0);
                else if (knobRight > turned.Right)
                    turned.Inflate(knobRight - turned.Right, 0);
                if (knobTop < turned.Y)
                    turned.Inflate(0, turned.Y - knobTop);
                else if (knobBottom > turned.Bottom)
                    turned.Inflate(0, knobBottom - turned.Bottom);
                if (inverted)
                {
                    double visibleCenterX = maxRect.X + maxRect.Width / 2.0;
                    double rangeSize = rect.Right - visibleCenterX;
                    rect.X = visibleCenterX - rangeSize;
                }
            }
            rect.Union(turned);
            if (shape.Selected && shape.Type == ShapeType.Chart)
            {
                Shape[] children = shape.GetSelectionShapes();
                if (children != null)
                {
                    for (int i = 0; i < children.Length; i++)
                    {
                        GrapeCity.Drawing.Rectangle r = shape.CalculateRect(null, children[i], maxRect, 1);
                        r.Inflate(5 * zoomFactor, 5 * zoomFactor);
                        rect.Union(r);
                    }
                }
            }
        }
        if (obj is GroupShape)
            rect.Inflate(20d * zoomFactor, 20d * zoomFactor);
        else
            rect.Inflate(GroupPadding * (double)zoomFactor, GroupPadding * (double)zoomFactor);
    }

    /// <summary>
    /// The four corners of the shape turned by its rotation (a group with its padding; a connector
    /// with its two ends in <paramref name="topLeft"/> and <paramref name="bottomRight"/>), and the
    /// directions it can be sized in.
    /// </summary>
    public void GetRotatedCorners(DrawingObject shape, GrapeCity.Drawing.Rectangle realBounds, float scaleFactor, out bool canResizeHorizontally, out bool canResizeVertically, out Point topLeft, out Point topRight, out Point bottomRight, out Point bottomLeft)
    {
        double rotation = 0;
        Shape asShape = shape as Shape;
        if (asShape != null)
        {
            canResizeHorizontally = (asShape.CanSize & SizeAdjustmentDirection.Horizontal) != 0;
            canResizeVertically = (asShape.CanSize & SizeAdjustmentDirection.Vertical) != 0;
            // A connector sized in one direction is sized in both.
            if (asShape.Connector)
            {
                if (canResizeHorizontally)
                    canResizeVertically = true;
                else if (canResizeVertically)
                    canResizeHorizontally = true;
            }
            rotation = asShape.Rotation;
            if (asShape.Type == ShapeType.GroupShape)
                realBounds.Inflate(GroupPadding * scaleFactor, GroupPadding * scaleFactor);
        }
        else
        {
            canResizeHorizontally = canResizeVertically = true;
        }
        int left = (int)realBounds.Left;
        int top = (int)realBounds.Top;
        // The last pixel inside the shape.
        int right = left + (int)realBounds.Width - 1;
        int bottom = top + (int)realBounds.Height - 1;
        int centerX = (left + right) / 2;
        int centerY = (top + bottom) / 2;
        double radians = rotation * (Math.PI / 180);
        double sin = Math.Sin(radians);
        double cos = Math.Cos(radians);
        topLeft = new Point(left, top);
        topRight = new Point(right, top);
        bottomRight = new Point(right, bottom);
        bottomLeft = new Point(left, bottom);
        ConnectionShape connector = shape as ConnectionShape;
        if (connector != null)
        {
            if (connector.HorizontalFlip)
            {
                topLeft.X = right;
                bottomRight.X = left;
            }
            if (connector.VerticalFlip)
            {
                topLeft.Y = bottom;
                bottomRight.Y = top;
            }
            topRight = Point.Empty;
            bottomLeft = Point.Empty;
        }
        topLeft = Turn(topLeft, centerX, centerY, sin, cos);
        topRight = Turn(topRight, centerX, centerY, sin, cos);
        bottomRight = Turn(bottomRight, centerX, centerY, sin, cos);
        bottomLeft = Turn(bottomLeft, centerX, centerY, sin, cos);
    }

    private static Point Turn(Point p, int centerX, int centerY, double sin, double cos)
    {
        return new Point((int)(cos * (p.X - centerX) - sin * (p.Y - centerY) + centerX), (int)(sin * (p.X - centerX) + cos * (p.Y - centerY) + centerY));
    }

    private static bool Near(Point p, int x, int y, float inflation)
    {
        return p.X - inflation <= x && p.X + inflation >= x && p.Y - inflation <= y && p.Y + inflation >= y;
    }

    /// <summary>
    /// The resize handle under (<paramref name="hitX"/>, <paramref name="hitY"/>), corners before
    /// middles; none while the nodes of the shape are being edited.
    /// </summary>
    public override ResizeAnchor HitTestAnchor(DrawingObject obj, GrapeCity.Drawing.Rectangle rect, int hitX, int hitY, float zoomFactor)
    {
        ShapeEditingData editingData = obj.WorksheetDrawing.ShapeEditingData;
        if (editingData != null && obj == editingData.Shape && editingData.IsEditingShapeNodes)
            return ResizeAnchor.None;
        bool canResizeHorizontally, canResizeVertically;
        Point topLeft, topRight, bottomRight, bottomLeft;
        GetRotatedCorners(obj, rect, zoomFactor, out canResizeHorizontally, out canResizeVertically, out topLeft, out topRight, out bottomRight, out bottomLeft);
        // 5 each side of a point at scale 1, as the nodes are drawn.
        float inflation = 5 * zoomFactor;
        if (canResizeHorizontally && canResizeVertically)
        {
            if (Near(topLeft, hitX, hitY, inflation))
                return ResizeAnchor.TopLeft;
            if (Near(topRight, hitX, hitY, inflation))
                return ResizeAnchor.TopRight;
            if (Near(bottomRight, hitX, hitY, inflation))
                return ResizeAnchor.BottomRight;
            if (Near(bottomLeft, hitX, hitY, inflation))
                return ResizeAnchor.BottomLeft;
        }
        if (canResizeVertically)
        {
            if (Near(new Point((topLeft.X + topRight.X) / 2, (topLeft.Y + topRight.Y) / 2), hitX, hitY, inflation))
                return ResizeAnchor.Top;
            if (Near(new Point((bottomRight.X + bottomLeft.X) / 2, (bottomRight.Y + bottomLeft.Y) / 2), hitX, hitY, inflation))
                return ResizeAnchor.Bottom;
        }
        if (canResizeHorizontally)
        {
            if (Near(new Point((bottomRight.X + topRight.X) / 2, (bottomRight.Y + topRight.Y) / 2), hitX, hitY, inflation))
                return ResizeAnchor.Right;
            if (Near(new Point((topLeft.X + bottomLeft.X) / 2, (topLeft.Y + bottomLeft.Y) / 2), hitX, hitY, inflation))
                return ResizeAnchor.Left;
        }
        return ResizeAnchor.None;
    }

    /// <summary>
    /// The adjust handle of <paramref name="shape"/> under (<paramref name="x"/>, <paramref name="y"/>)
    /// and its index, or null. None while the shape is being edited, or when it is locked on a
    /// sheet whose objects cannot be edited. The last handle drawn (on top) wins.
    /// </summary>
    public ShapeAdjustHandle HitTestAdjustHandle(Shape shape, ref GrapeCity.Drawing.Rectangle realBounds, int x, int y, ref int index, float scaleFactor, float scales)
    {
        if (shape == shape.WorksheetDrawing.ShapeEditingData?.Shape || !IsEditable(shape, shape))
            return null;
        IShapeAdjustHandles handles = shape.AdjustHandles;
        double centerX = realBounds.X + realBounds.Width / 2;
        double centerY = realBounds.Y + realBounds.Height / 2;
        double rad = shape.Rotation * (Math.PI / 180);
        double sin = Math.Sin(rad);
        double cos = Math.Cos(rad);
        // The hit box takes the device scale, as the handle is drawn, not scaleFactor.
        float halfSize = DefaultHandleSize * scales;
        for (int i = handles.Count - 1; i >= 0; i--)
        {
            ShapeAdjustHandle handle = handles[i];
            GrapeCity.Drawing.Point pos = handle.GetLocation(scaleFactor);
            pos.X = shape.HorizontalFlip ? realBounds.Right - pos.X : pos.X + realBounds.X;
            pos.Y = shape.VerticalFlip ? realBounds.Bottom - pos.Y : pos.Y + realBounds.Y;
            int turnedX = (int)(cos * (pos.X - centerX) - sin * (pos.Y - centerY) + centerX);
            int turnedY = (int)(sin * (pos.X - centerX) + cos * (pos.Y - centerY) + centerY);
            if (turnedX - halfSize <= x && turnedX + halfSize >= x && turnedY - halfSize <= y && turnedY + halfSize >= y)
            {
                index = i;
                return handle;
            }
        }
        return null;
    }

    /// <summary>Whether (<paramref name="x"/>, <paramref name="y"/>) lies on the rotation handle.</summary>
    public bool HitTestRotationHandle(DrawingObject shape, GrapeCity.Drawing.Rectangle realBounds, int x, int y, float scaleFactor)
    {
        return GetRotationHandleBounds(shape, realBounds, scaleFactor).Contains(x, y);
    }

    /// <summary>
    /// The square (18 at scale 1) around the knob of the rotation handle, 34 above the shape (below
    /// it when flipped; a group adds its padding), turned with the shape; empty when the shape has
    /// none or is being edited.
    /// </summary>
    public Rectangle GetRotationHandleBounds(DrawingObject shape, GrapeCity.Drawing.Rectangle realBounds, float scaleFactor)
    {
        if (shape == shape.WorksheetDrawing.ShapeEditingData?.Shape || !shape.ShowRotation)
            return Rectangle.Empty;
        IShapeBase shapeBase = shape as IShapeBase;
        if (shapeBase == null)
            return Rectangle.Empty;
        double centerX = realBounds.X + realBounds.Width / 2d;
        double centerY = realBounds.Y + realBounds.Height / 2d;
        double rotation = shapeBase.Rotation;
        if (shapeBase.VerticalFlip)
            rotation += 180;
        double rad = rotation * (Math.PI / 180);
        double sin = Math.Sin(rad);
        double cos = Math.Cos(rad);
        double knobX = centerX;
        double knobY = realBounds.Y - 34 * scaleFactor;
        if (shape is GroupShape)
            knobY -= GroupPadding * scaleFactor;
        int turnedX = (int)(cos * (knobX - centerX) - sin * (knobY - centerY) + centerX);
        int turnedY = (int)(sin * (knobX - centerX) + cos * (knobY - centerY) + centerY);
        int halfSize = (int)(9 * scaleFactor);
        return new Rectangle(turnedX - halfSize, turnedY - halfSize, 2 * halfSize, 2 * halfSize);
    }

    /// <summary>
    /// Whether (<paramref name="x"/>, <paramref name="y"/>) lies on the move handle of a small
    /// shape (no larger than 40 by 40), centred 39 below it.
    /// </summary>
    public bool IsNearMoveHandle(DrawingObject shape, GrapeCity.Drawing.Rectangle realBounds, int x, int y, float scaleFactor)
    {
        if (shape == shape.WorksheetDrawing.ShapeEditingData?.Shape)
            return false;
        if (realBounds.Width > SmallShapeLimit * scaleFactor || realBounds.Height > SmallShapeLimit * scaleFactor)
            return false;
        if (!shape.ShowRotation)
            return false;
        IShapeBase shapeBase = shape as IShapeBase;
        if (shapeBase == null)
            return false;
        if (shape is GroupShape)
            realBounds.Inflate(GroupPadding * scaleFactor, GroupPadding * scaleFactor);
        double centerX = realBounds.X + realBounds.Width / 2d;
        double centerY = realBounds.Y + realBounds.Height / 2d;
        double rotation = shapeBase.Rotation;
        if (shapeBase.VerticalFlip)
            rotation += 180;
        double rad = rotation * (Math.PI / 180);
        double sin = Math.Sin(rad);
        double cos = Math.Cos(rad);
        double handleX = centerX;
        double handleY = realBounds.Bottom + 39 * scaleFactor;
        int turnedX = (int)(cos * (handleX - centerX) - sin * (handleY - centerY) + centerX);
        int turnedY = (int)(sin * (handleX - centerX) + cos * (handleY - centerY) + centerY);
        float halfSize = MoveHandleOffset * scaleFactor;
        return turnedX - halfSize <= x && turnedX + halfSize >= x && turnedY - halfSize <= y && turnedY + halfSize >= y;
    }
}
