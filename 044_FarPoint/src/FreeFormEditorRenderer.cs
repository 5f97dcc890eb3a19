/*
 * Draws the on-canvas editing overlay for freeform shapes and answers hit tests against it.
 * DrawEditingShape outlines the shape in red from the path cached in FreeFormEditingData and marks
 * every node with a small square. DrawSelectedSegment previews a drag by drawing the segments on
 * either side of one node as dashed Béziers from BuildSegmentPath. Both apply the shape's rotation
 * and flips through ApplyShapeTransform and put the previous transform back before returning.
 * HitTestNode checks node and control handles, and HitTestPath checks the cached path, so it finds
 * nothing until DrawEditingShape has filled that cache.
 */
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using Color = System.Drawing.Color;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Size = GrapeCity.Drawing.Size;

internal class FreeFormEditorRenderer
{
    /// <summary>
    /// Node handles are 7 units square and control handles 10; the bounds methods and hit tests
    /// below use the same sizes as literals rather than these constants, so the two must be kept in
    /// step.
    /// </summary>
    internal const float HandleSize = 7f;
    internal const float HandleHalfSize = 3.5f;
    public const int ControlHandleSize = 10;
    public const int ControlHandleHalfSize = 5;

    /// <summary>
    /// Draws the red outline, then the selected node's control handles, then a black-filled,
    /// white-edged square at each node, with positions multiplied by scale and handle sizes by
    /// handleScale.
    /// </summary>
    internal void DrawEditingShape(Graphics graphics, Shape shape, Rectangle bounds, FreeFormEditingData editingData, double scale, double handleScale)
    {
        FreeFormBuilder builder = editingData.Builder;
        Rectangle shapeBounds = builder.ShapeBounds;
        shapeBounds.Round();
        // True when the builder's rounded bounds differ from the bounds being drawn, for example a
        // builder still at 100x50 while the shape is drawn at 120x50; the outline and handles then
        // come from a builder rebuilt at the drawn size.
        bool flag = shapeBounds.Width != bounds.Width || shapeBounds.Height != bounds.Height;
        // Holds the transform in effect before rotation and flips were applied, or null when the
        // shape has neither; it is restored after the handles are drawn.
        Matrix matrix = this.ApplyShapeTransform(graphics, (DrawingObject) shape, ref bounds);
        Pen white = Pens.White;
        Brush black = Brushes.Black;
        // The path is built lazily and reused across calls; ClearCache in FreeFormEditingData
        // disposes it while shape nodes are being edited, so the next draw rebuilds it.
        if (editingData.CachedPath == null)
        {
            editingData.CachedPath = DrawingLayoutEngine.CreateGeometryPath(builder);
        }
        // The cached path is set aside so that a path built for mismatched bounds is used for this
        // draw only and the original is put back at the end.
        GraphicsPath cachedPath = editingData.CachedPath;
        if (flag)
        {
            // The rebuilt builder also replaces builder for the handles below, so the squares sit
            // on the outline drawn at the new size.
            builder = FreeFormBuilder.FromShape(shape, bounds, false, false);
            editingData.CachedPath = DrawingLayoutEngine.CreateGeometryPath(builder);
        }
        graphics.DrawPath(Pens.Red, editingData.CachedPath);
        // A negative path index means no node is selected; the selected node's control handles are
        // drawn with an empty offset and no adjust type, so they appear where the node stores
        // them.
        if (editingData.SelectedPathIndex >= 0)
        {
            FreeFormNode node = builder.GetNode(editingData.SelectedPathIndex, editingData.SelectedNodeIndex);
            this.DrawNodeControlHandles(graphics, bounds, node, null, null, Size.Empty, AdjustEditingShapeTypes.None, (float) scale, 1f);
        }
        int pathCount = builder.PathCount;
        // Every node of every path gets a handle whose box is centred on the node location times
        // scale, 3.5 times handleScale to each side.
        for (int i = 0; i < pathCount; i++)
        {
            int nodeCount;
            FreeFormNode[] nodes = builder.GetNodes(i, out nodeCount, true);
            for (int j = 0; j < nodeCount; j++)
            {
                Point location = nodes[j].Location;
                System.Drawing.Rectangle rectangle = this.GetNodeHandleBounds(location, (float) scale, (float) handleScale);
                graphics.FillRectangle(black, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                graphics.DrawRectangle(white, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            }
        }
        if (matrix != null)
        {
            graphics.Transform = matrix;
            matrix.Dispose();
        }
        // Puts the saved path back; when flag was set this drops the temporary path from the
        // cache.
        editingData.CachedPath = cachedPath;
    }

    /// <summary>
    /// Previews a drag of one node or of one of its control points: a dashed outline of the
    /// segments to the previous and next nodes with offset applied, plus the node's control handles
    /// as they would be after the move.
    /// </summary>
    internal void DrawSelectedSegment(Graphics graphics, Shape shape, Rectangle bounds, FreeFormNode? movingNode, int pathIndex, int nodeIndex, int previousIndex, int nextIndex, Size offset, AdjustEditingShapeTypes adjustType)
    {
        Matrix matrix = this.ApplyShapeTransform(graphics, (DrawingObject) shape, ref bounds);
        Pen black = new Pen(Color.Black, 1f)
        {
            DashStyle = System.Drawing.Drawing2D.DashStyle.Dash,
            DashPattern = new float[] { 3f, 3f }
        };
        // The builder comes from the editing data of the shape's worksheet drawing rather than a
        // parameter, and is swapped for one rebuilt at bounds when its rounded size differs, as in
        // DrawEditingShape.
        FreeFormBuilder builder = ((GrapeCity.Spreadsheet.Drawing.DrawingObject) shape).WorksheetDrawing.ShapeEditingData.Builder;
        Rectangle shapeBounds = builder.ShapeBounds;
        shapeBounds.Round();
        if ((shapeBounds.Width != bounds.Width) || (shapeBounds.Height != bounds.Height))
        {
            builder = FreeFormBuilder.FromShape(shape, bounds, false, false);
        }
        GraphicsPath path = this.BuildSegmentPath(movingNode, pathIndex, nodeIndex, previousIndex, nextIndex, offset, adjustType, builder);
        SmoothingMode smoothingMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        graphics.DrawPath(black, path);
        // A negative nodeIndex means the node is not in the builder and movingNode supplies it;
        // movingNode must then have a value, because reading Value of an empty nullable throws
        // InvalidOperationException.
        FreeFormNode node = (nodeIndex >= 0) ? builder.GetNode(pathIndex, nodeIndex) : movingNode.Value;
        Point location = node.Location;
        // When the node is not moved as a whole and has both control points, AdjustNode applies
        // offset to the location and controls according to the node's editing type and both
        // handles are drawn from the result; otherwise each existing control is placed by
        // DrawNodeControlHandles using the neighbours.
        if (((adjustType & AdjustEditingShapeTypes.TwoNodesOrResizeFreeformShape) == AdjustEditingShapeTypes.None) && (node.Control1.HasValue && node.Control2.HasValue))
        {
            Point control1 = node.Control1.Value;
            Point control2 = node.Control2.Value;
            FreeFormBuilder.AdjustNode(node.EditingType, ref location, ref control1, ref control2, offset, adjustType);
            this.DrawControlHandles(graphics, bounds, location, control1, control2, 1f, 1f);
        }
        else
        {
            FreeFormNode? previous = (previousIndex < 0) ? null : new FreeFormNode?(builder.GetNode(pathIndex, previousIndex));
            FreeFormNode? next = (nextIndex < 0) ? null : new FreeFormNode?(builder.GetNode(pathIndex, nextIndex));
            this.DrawNodeControlHandles(graphics, bounds, node, previous, next, offset, adjustType, 1f, 1f);
        }
        // Restores the caller's smoothing mode and transform and releases the pen and path created
        // for this preview.
        graphics.SmoothingMode = smoothingMode;
        path.Dispose();
        black.Dispose();
        if (matrix != null)
        {
            graphics.Transform = matrix;
            matrix.Dispose();
        }
    }

    /// <summary>
    /// Clones the current transform, rotates it about the centre of bounds, mirrors it within
    /// bounds for flips and installs it; the transform returned is the one in effect before, for
    /// the caller to restore and dispose, and null means the Graphics was left untouched.
    /// </summary>
    private Matrix ApplyShapeTransform(Graphics graphics, DrawingObject drawingObject, ref Rectangle bounds)
    {
        if (drawingObject is IShapeBase)
        {
            IShapeBase shapeBase = (IShapeBase) drawingObject;
            double rotation = shapeBase.Rotation;
            bool verticalFlip = shapeBase.VerticalFlip;
            bool horizontalFlip = shapeBase.HorizontalFlip;
            if (((rotation != 0.0) || verticalFlip) || horizontalFlip)
            {
                Matrix transform = graphics.Transform;
                Matrix matrix2 = transform.Clone();
                if (rotation != 0.0)
                {
                    // Rotation is in degrees about the centre of the shape's local box, whose
                    // origin is its top-left corner; e.g. bounds 100x40 rotate about (50, 20).
                    matrix2.RotateAt((float) rotation, new System.Drawing.PointF(((float) bounds.Width) / 2f, ((float) bounds.Height) / 2f));
                }
                if (horizontalFlip || verticalFlip)
                {
                    // Matrix operations prepend by default, so points are translated first and
                    // then negated: with width 100, x = 20 becomes -80 and then 80, mirroring the
                    // shape within its own box.
                    matrix2.Scale((float) (horizontalFlip ? -1 : 1), (float) (verticalFlip ? -1 : 1));
                    matrix2.Translate(horizontalFlip ? ((float) -bounds.Width) : 0f, verticalFlip ? ((float) -bounds.Height) : 0f);
                }
                graphics.Transform = matrix2;
                matrix2.Dispose();
                // The Transform getter hands back a copy, so matrix2 can be disposed after
                // assignment while transform still holds the earlier state.
                return transform;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a new path with up to two cubic Béziers, previous node to node and node to next
    /// node, showing those segments once offset is applied according to adjustType; the caller
    /// disposes it.
    /// </summary>
    internal GraphicsPath BuildSegmentPath(FreeFormNode? movingNode, int pathIndex, int nodeIndex, int previousIndex, int nextIndex, Size offset, AdjustEditingShapeTypes adjustType, FreeFormBuilder builder)
    {
        // Set when the whole node moves or the shape is resized, so the node's location and both
        // control points shift by offset.
        bool flag = (adjustType & AdjustEditingShapeTypes.TwoNodesOrResizeFreeformShape) != AdjustEditingShapeTypes.None;
        FreeFormNode node = (nodeIndex >= 0) ? builder.GetNode(pathIndex, nodeIndex) : movingNode.Value;
        Point location = node.Location;
        // A missing control point falls back to the default Point.
        Point control1 = node.Control1.HasValue ? node.Control1.Value : default(Point);
        Point control2 = node.Control2.HasValue ? node.Control2.Value : default(Point);
        GraphicsPath path = new GraphicsPath();
        path.StartFigure();
        // A negative neighbour index means there is no segment on that side, so that Bézier is
        // skipped.
        FreeFormNode? previous = (previousIndex >= 0) ? new FreeFormNode?(builder.GetNode(pathIndex, previousIndex)) : null;
        FreeFormNode? next = (nextIndex >= 0) ? new FreeFormNode?(builder.GetNode(pathIndex, nextIndex)) : null;
        if (previous.HasValue)
        {
            Point previousLocation = previous.Value.Location;
            float x1 = (float) previousLocation.X;
            float y1 = (float) previousLocation.Y;
            Point previousControl = previous.Value.Control2.HasValue ? previous.Value.Control2.Value : default(Point);
            float cx1 = (float) previousControl.X;
            float cy1 = (float) previousControl.Y;
            float cx2 = (float) control1.X;
            float cy2 = (float) control1.Y;
            // The node's incoming control moves with offset when the whole node moves or under
            // URTLModeMove.
            if (flag || ((adjustType & AdjustEditingShapeTypes.URTLModeMove) != AdjustEditingShapeTypes.None))
            {
                cx2 += (float) offset.Width;
                cy2 += (float) offset.Height;
            }
            float x2 = (float) node.Location.X;
            float y2 = (float) node.Location.Y;
            if (flag)
            {
                x2 += (float) offset.Width;
                y2 += (float) offset.Height;
            }
            // A straight segment is drawn as a Bézier with controls at its thirds so it stays
            // straight; e.g. from (0, 0) to a moved node at (30, 60) the controls are (10, 20) and
            // (20, 40).
            if (flag && (node.SegmentType == SegmentType.Line))
            {
                cx1 = (float) (x1 + ((x2 - x1) / 3f));
                cy1 = (float) (y1 + ((y2 - y1) / 3f));
                cx2 = (float) (x2 - ((x2 - x1) / 3f));
                cy2 = (float) (y2 - ((y2 - y1) / 3f));
            }
            else if (((adjustType & AdjustEditingShapeTypes.Freeform) != AdjustEditingShapeTypes.None) && next.HasValue)
            {
                if (next.Value.SegmentType == SegmentType.Curve)
                {
                    FreeFormNode? neighborNode = builder.GetNeighborNode(previous.Value, true);
                    if (neighborNode.HasValue)
                    {
                        Point?[] controlPoints = FreeFormBuilder.FindSmoothCurveControlPoint(neighborNode.Value.Location, previous.Value.Location, node.Location);
                        if (controlPoints[2].HasValue)
                        {
                            cx1 = (float) controlPoints[2].Value.X;
                            cy1 = (float) controlPoints[2].Value.Y;
                        }
                    }
                    else
                    {
                        cx1 = (float) (previousLocation.X + ((node.Location.X - previousLocation.X) / 3.0));
                        cy1 = (float) (previousLocation.Y + ((node.Location.Y - previousLocation.Y) / 3.0));
                    }
                }
            }
            // When the outgoing control is dragged, AdjustNode runs on a copy of control2 so
            // control2 keeps its stored value for the next segment, and the control1 it produces
            // becomes this segment's incoming control, so the opposite handle follows as the
            // node's editing type dictates.
            if (((adjustType & AdjustEditingShapeTypes.HLTRModeMove) != AdjustEditingShapeTypes.None) && node.Control1.HasValue && node.Control2.HasValue)
            {
                Point adjustedControl2 = control2;
                FreeFormBuilder.AdjustNode(node.EditingType, ref location, ref control1, ref adjustedControl2, offset, adjustType);
                cx2 = (float) control1.X;
                cy2 = (float) control1.Y;
            }
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }
        // The outgoing segment mirrors the incoming one: the node end and control2 shift when the
        // whole node moves, and control2 also shifts under HLTRModeMove.
        if (next.HasValue)
        {
            float x1 = (float) node.Location.X;
            float y1 = (float) node.Location.Y;
            if (flag)
            {
                x1 += (float) offset.Width;
                y1 += (float) offset.Height;
            }
            float cx1 = (float) control2.X;
            float cy1 = (float) control2.Y;
            if (flag || ((adjustType & AdjustEditingShapeTypes.HLTRModeMove) != AdjustEditingShapeTypes.None))
            {
                cx1 += (float) offset.Width;
                cy1 += (float) offset.Height;
            }
            FreeFormNode nextNode = next.Value;
            Point nextControl = nextNode.Control1.HasValue ? nextNode.Control1.Value : default(Point);
            float cx2 = (float) nextControl.X;
            float cy2 = (float) nextControl.Y;
            Point nextLocation = nextNode.Location;
            float x2 = (float) nextLocation.X;
            float y2 = (float) nextLocation.Y;
            // Same thirds rule as above for a straight segment to the next node.
            if (flag && (nextNode.SegmentType == SegmentType.Line))
            {
                cx1 = (float) (x1 + ((x2 - x1) / 3f));
                cy1 = (float) (y1 + ((y2 - y1) / 3f));
                cx2 = (float) (x2 - ((x2 - x1) / 3f));
                cy2 = (float) (y2 - ((y2 - y1) / 3f));
            }
            else if (((adjustType & AdjustEditingShapeTypes.Freeform) != AdjustEditingShapeTypes.None) && (nextNode.SegmentType == SegmentType.Curve) && (node.SegmentType == SegmentType.Curve))
            {
                FreeFormNode? neighborNode = builder.GetNeighborNode(nextNode, false);
                if (neighborNode.HasValue)
                {
                    Point?[] controlPoints = FreeFormBuilder.FindSmoothCurveControlPoint(node.Location, nextNode.Location, neighborNode.Value.Location);
                    if (controlPoints[0].HasValue)
                    {
                        cx2 = (float) controlPoints[0].Value.X;
                        cy2 = (float) controlPoints[0].Value.Y;
                    }
                }
                else
                {
                    cx2 = (float) (nextLocation.X - ((nextLocation.X - node.Location.X) / 3.0));
                    cy2 = (float) (nextLocation.Y - ((nextLocation.Y - node.Location.Y) / 3.0));
                }
            }
            // When the incoming control is dragged, the control2 that AdjustNode produces becomes
            // this segment's outgoing control.
            if (((adjustType & AdjustEditingShapeTypes.URTLModeMove) != AdjustEditingShapeTypes.None) && node.Control1.HasValue && node.Control2.HasValue)
            {
                FreeFormBuilder.AdjustNode(node.EditingType, ref location, ref control1, ref control2, offset, adjustType);
                cx1 = (float) control2.X;
                cy1 = (float) control2.Y;
            }
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }
        return path;
    }

    /// <summary>
    /// Draws a blue line from the node to each control point it has and a white, black-edged handle
    /// at the control's end, applying offset the same way BuildSegmentPath does so the handles
    /// match the dashed preview.
    /// </summary>
    private void DrawNodeControlHandles(Graphics graphics, Rectangle bounds, FreeFormNode node, FreeFormNode? previous, FreeFormNode? next, Size offset, AdjustEditingShapeTypes adjustType, float scale = 1f, float handleScale = 1f)
    {
        // Offset arrives in unscaled units and is scaled to match the positions below, which are
        // all multiplied by scale.
        offset.Width *= scale;
        offset.Height *= scale;
        SmoothingMode smoothingMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        bool flag = (adjustType & AdjustEditingShapeTypes.TwoNodesOrResizeFreeformShape) != AdjustEditingShapeTypes.None;
        Point p = new Point(node.Location.X * scale, node.Location.Y * scale);
        if (flag)
        {
            p.Offset(offset.Width, offset.Height);
        }
        Pen pen = new Pen(Color.FromArgb(0x13, 0x71, 190));
        System.Drawing.Rectangle rectangle;
        if (node.Control1.HasValue)
        {
            Point point3 = node.Control1.Value;
            Point point2 = new Point(point3.X * scale, point3.Y * scale);
            // When the node moves as a whole by a nonzero offset and the segment from the previous
            // node is a line, the handle goes one third of the way from the moved node towards the
            // previous node; e.g. node at (30, 0) and previous at (0, 0) give (20, 0).
            if (flag && ((previous.HasValue && node.SegmentType == SegmentType.Line) && ((offset.Width != 0) || (offset.Height != 0))))
            {
                Point previousLocation = previous.Value.Location;
                Point point5 = new Point(previousLocation.X * scale, previousLocation.Y * scale);
                point2.X = p.X + ((point5.X - p.X) / 3.0);
                point2.Y = p.Y + ((point5.Y - p.Y) / 3.0);
            }
            else if ((flag || ((adjustType & AdjustEditingShapeTypes.URTLModeMove) != AdjustEditingShapeTypes.None)))
            {
                point2.Offset(offset.Width, offset.Height);
            }
            graphics.DrawLine(pen, (float) point2.X, (float) point2.Y, (float) p.X, (float) p.Y);
            rectangle = this.GetControlHandleBounds(point2, scale, handleScale);
            graphics.FillRectangle(Brushes.White, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            graphics.DrawRectangle(Pens.Black, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
        if (node.Control2.HasValue)
        {
            Point point7 = node.Control2.Value;
            Point point6 = new Point(point7.X * scale, point7.Y * scale);
            // The same rules for control2, using the next node and HLTRModeMove.
            if (flag && (next.HasValue && ((next.Value.SegmentType == SegmentType.Line) && ((offset.Width != 0) || (offset.Height != 0)))))
            {
                Point location = next.Value.Location;
                Point point8 = new Point(location.X * scale, location.Y * scale);
                point6.X = p.X + ((point8.X - p.X) / 3.0);
                point6.Y = p.Y + ((point8.Y - p.Y) / 3.0);
            }
            else if ((flag || ((adjustType & AdjustEditingShapeTypes.HLTRModeMove) != AdjustEditingShapeTypes.None)))
            {
                point6.Offset(offset.Width, offset.Height);
            }
            graphics.DrawLine(pen, (float) point6.X, (float) point6.Y, (float) p.X, (float) p.Y);
            rectangle = this.GetControlHandleBounds(point6, scale, handleScale);
            graphics.FillRectangle(Brushes.White, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            graphics.DrawRectangle(Pens.Black, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
        graphics.SmoothingMode = smoothingMode;
    }

    /// <summary>
    /// Draws both control handles of an anchor; the anchor is scaled here while the lines start at
    /// the control points as given and only their handle boxes are scaled, which agree when scale
    /// is 1 as DrawSelectedSegment passes.
    /// </summary>
    private void DrawControlHandles(Graphics graphics, Rectangle bounds, Point anchor, Point control1, Point control2, float scale = 1, float handleScale = 1)
    {
        SmoothingMode smoothingMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        anchor.X *= scale;
        anchor.Y *= scale;
        Pen pen = new Pen(Color.FromArgb(0x13, 0x71, 190));
        System.Drawing.Rectangle rectangle = this.GetControlHandleBounds(control1, scale, handleScale);
        graphics.DrawLine(pen, (float) control1.X, (float) control1.Y, (float) anchor.X, (float) anchor.Y);
        graphics.FillRectangle(Brushes.White, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        graphics.DrawRectangle(Pens.Black, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        rectangle = this.GetControlHandleBounds(control2, scale, handleScale);
        graphics.DrawLine(pen, (float) control2.X, (float) control2.Y, (float) anchor.X, (float) anchor.Y);
        graphics.FillRectangle(Brushes.White, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        graphics.DrawRectangle(Pens.Black, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        graphics.SmoothingMode = smoothingMode;
    }

    /// <summary>
    /// Returns a square 10 times handleScale wide centred on the scaled point; e.g. (100, 40) at
    /// scale 1 gives X 95, Y 35, size 10, and the int casts truncate fractions toward zero.
    /// </summary>
    internal System.Drawing.Rectangle GetControlHandleBounds(Point point, float scale = 1, float handleScale = 1)
    {
        point.X *= scale;
        point.Y *= scale;
        return new System.Drawing.Rectangle() { X = (int) (point.X - (5f * handleScale)), Y = (int) (point.Y - (5f * handleScale)), Width = (int) (10f * handleScale), Height = (int) (10f * handleScale) };
    }

    /// <summary>
    /// Same as GetControlHandleBounds with a 7-unit square: (100, 40) gives X (int)96.5 = 96, Y 36,
    /// size 7, so the box sits half a unit left of and above the centre.
    /// </summary>
    internal System.Drawing.Rectangle GetNodeHandleBounds(Point point, float scale = 1, float handleScale = 1)
    {
        point.X *= scale;
        point.Y *= scale;
        return new System.Drawing.Rectangle() { X = (int) (point.X - (3.5f * handleScale)), Y = (int) (point.Y - (3.5f * handleScale)), Width = (int) (7f * handleScale), Height = (int) (7f * handleScale) };
    }

    /// <summary>
    /// Finds the node handle or selected control handle under (x, y), given in the builder's
    /// unscaled coordinates; on a node hit both control outputs stay null, on a control hit the
    /// matching one is set, and null is returned when nothing is hit.
    /// </summary>
    internal FreeFormNode? HitTestNode(double x, double y, FreeFormEditingData editingData, FreeFormBuilder builder, float handleScale, out Point? control1, out Point? control2, out int nodeIndex)
    {
        control1 = control2 = null;
        int pathCount = builder.PathCount;
        // nodeIndex starts at NodeCount - 1 and drops once per node checked while the loops walk
        // backwards, so on a hit it holds the node's position counted across all paths, and the
        // last node drawn, which lies on top, wins.
        nodeIndex = builder.NodeCount - 1;
        float num3 = 3.5f * handleScale;
        float num4 = 5f * handleScale;
        for (int j = pathCount - 1; j >= 0; j--)
        {
            int num6;
            FreeFormNode[] nodes = builder.GetNodes(j, out num6, false);
            for (int k = num6 - 1; k >= 0; k--)
            {
                Point location = nodes[k].Location;
                double num9 = location.X;
                // Strict comparisons against a half size of 3.5 times handleScale, so a point
                // exactly on the box edge is a miss.
                if ((((((num9 - num3) < x) && ((num9 + num3) > x)) && ((location.Y - num3) < y)) && ((location.Y + num3) > y)))
                {
                    return new FreeFormNode?(nodes[k]);
                }
                nodeIndex--;
            }
        }
        // Only the selected node's control handles are tested, with half size 5 times handleScale
        // and control1 before control2; a hit reports SelectedNodeIndex, an index within the
        // selected path.
        if (editingData.SelectedPathIndex >= 0)
        {
            FreeFormNode node = builder.GetNode(editingData.SelectedPathIndex, editingData.SelectedNodeIndex);
            Point? control = node.Control1;
            if (control.HasValue)
            {
                Point point2 = control.Value;
                if ((((((point2.X - num4) < x) && ((point2.X + num4) > x)) && ((point2.Y - num4) < y)) && ((point2.Y + num4) > y)))
                {
                    control1 = node.Control1;
                    nodeIndex = editingData.SelectedNodeIndex;
                    return new FreeFormNode?(node);
                }
            }
            control = node.Control2;
            if (control.HasValue)
            {
                Point point3 = control.Value;
                if ((((((point3.X - num4) < x) && ((point3.X + num4) > x)) && ((point3.Y - num4) < y)) && ((point3.Y + num4) > y)))
                {
                    control2 = node.Control2;
                    nodeIndex = editingData.SelectedNodeIndex;
                    return new FreeFormNode?(node);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Reports whether (hitX, hitY) lies on the shape's outline; with findSegment it instead finds
    /// the first segment, in path and node order, under the point and returns its path index and
    /// end node indices, which stay -1 on a miss.
    /// </summary>
    internal bool HitTestPath(double hitX, double hitY, FreeFormEditingData editingData, FreeFormBuilder builder, bool findSegment, out int pathIndex, out int startNodeIndex, out int endNodeIndex)
    {
        bool flag = false;
        pathIndex = -1;
        startNodeIndex = endNodeIndex = -1;
        float x = (float) hitX;
        float y = (float) hitY;
        // The 4-unit pen width is the hit tolerance: IsOutlineVisible accepts points within about
        // 2 units of the outline.
        Pen pen = new Pen(Brushes.Black, 4f);
        // Without a path cached by DrawEditingShape there is nothing to test and the result is
        // false.
        if (editingData.CachedPath == null)
        {
            return false;
        }
        GraphicsPath cachedPath = editingData.CachedPath;
        // Quick rejection: a point off the whole outline cannot be on any segment, so the
        // per-segment tests are skipped.
        if ((findSegment && (cachedPath != null)) && !cachedPath.IsOutlineVisible(x, y, pen))
        {
            pen.Dispose();
            return flag;
        }
        if (findSegment || (cachedPath == null))
        {
            int pathCount = builder.PathCount;
            if (!findSegment && (cachedPath == null))
            {
                cachedPath = new GraphicsPath();
            }
            GraphicsPath path = findSegment ? new GraphicsPath() : cachedPath;
            for (int i = 0; i < pathCount; i++)
            {
                int num3;
                FreeFormNode[] nodes = builder.GetNodes(i, out num3, true);
                // Each pair of consecutive nodes forms one segment, so a path with n nodes yields
                // n - 1 segments; a segment with any NaN coordinate is skipped.
                for (int j = 0; j < (num3 - 1); j++)
                {
                    FreeFormNode node = nodes[j];
                    FreeFormNode node2 = nodes[j + 1];
                    float num5 = (float) node.Location.X;
                    if (!float.IsNaN(num5))
                    {
                        float num6 = (float) node.Location.Y;
                        if (!float.IsNaN(num6))
                        {
                            float num7 = (float) node2.Location.X;
                            if (!float.IsNaN(num7))
                            {
                                float num8 = (float) node2.Location.Y;
                                if (!float.IsNaN(num8))
                                {
                                    // The end node's segment type decides the shape: a line, or a
                                    // Bézier using the start node's Control2 and the end node's
                                    // Control1, which must both be present for curves.
                                    if (node2.SegmentType == SegmentType.Line)
                                    {
                                        path.AddLine(num5, num6, num7, num8);
                                    }
                                    else
                                    {
                                        float num9 = (float) node.Control2.Value.X;
                                        if (float.IsNaN(num9))
                                        {
                                            continue;
                                        }
                                        float num10 = (float) node.Control2.Value.Y;
                                        if (float.IsNaN(num10))
                                        {
                                            continue;
                                        }
                                        float num11 = (float) node2.Control1.Value.X;
                                        if (float.IsNaN(num11))
                                        {
                                            continue;
                                        }
                                        float num12 = (float) node2.Control1.Value.Y;
                                        if (float.IsNaN(num12))
                                        {
                                            continue;
                                        }
                                        path.AddBezier(num5, num6, num9, num10, num11, num12, num7, num8);
                                    }
                                    if (findSegment)
                                    {
                                        // Each segment is flattened into lines and tested on its
                                        // own; the path is reset after a miss so the next test
                                        // sees only the next segment.
                                        path.Flatten();
                                        if ((!flag && path.IsOutlineVisible(x, y, pen)))
                                        {
                                            pathIndex = i;
                                            startNodeIndex = j;
                                            endNodeIndex = j + 1;
                                            flag = true;
                                            path.Dispose();
                                            pen.Dispose();
                                            return flag;
                                        }
                                        path.Reset();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (!findSegment)
            {
                flag = path.IsOutlineVisible(x, y, pen);
            }
        }
        else
        {
            // Without findSegment the answer is the outline test on the whole cached path.
            flag = cachedPath.IsOutlineVisible(x, y, pen);
        }
        pen.Dispose();
        return flag;
    }
}
