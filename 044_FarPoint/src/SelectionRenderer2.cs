using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet.Drawing;

internal class SelectionRenderer2 : IDisposable
{
    /// <summary>
    /// Half of HandleDiameter, so subtracting DefaultHandleSize times the scale from a point gives
    /// the top-left corner of a node centered on that point; it is also the half-width of the
    /// adjust-handle hit box.
    /// </summary>
    internal const int DefaultHandleSize = 5;
    /// <summary>
    /// Unscaled diameter of resize nodes and adjust handles; at 144 DPI (scale 1.5) a node is 15
    /// pixels across.
    /// </summary>
    private const int HandleDiameter = 10;
    /// <summary>
    /// Packed ARGB values for Color.FromArgb. By usage: AdjustHandleFillColor fills adjust handles,
    /// ChildSelectionColor draws the dashed outline of a group holding a selected child,
    /// BorderColor draws borders, stems and node outlines, and ConnectedFillColor fills connector
    /// ends attached to other shapes.
    /// </summary>
    private const int AdjustHandleFillColor = -810465;
    private const int ChildSelectionColor = -3487030;
    private const int BorderColor = -6908266;
    private const int ConnectedFillColor = -14123264;
    /// <summary>
    /// RotationStemLength plus RotationKnobInnerRadius is 34, the knob-center offset above the
    /// shape that the hit tests write as 34 * scaleFactor. RotationStemLength plus MoveHandleOffset
    /// is 39, the offset of the move arrows below the shape.
    /// </summary>
    private const int RotationStemLength = 25; // distance between shape and rotation handle
    private const float RotationKnobRadius = 5.5f; // radius of the rotation handle
    /// <summary>
    /// The larger ring radius passed to CreateRotationPath (9 against 5.5), and the same 9 that
    /// GetRotationHandleBounds uses as the half side of the knob's hit square.
    /// </summary>
    private const int RotationKnobInnerRadius = 9;
    private const int MoveHandleOffset = 14; // distance from stem end to the move arrows
    /// <summary>
    /// Used unscaled around groups while drawing in DrawSelection and DrawChildSelections, but
    /// multiplied by scaleFactor in the layout and hit-test methods.
    /// </summary>
    internal const int GroupPadding = 8;
    /// <summary>
    /// Width and height must both be at most this times the scale for the move handle to be drawn
    /// and hit-tested; shapes that qualify also get no adjust handles drawn.
    /// </summary>
    private const int SmallShapeLimit = 40; // maximum size that gets a move handle
    private const float HandlePenWidth = 1.75f;

    /// <summary>
    /// Created lazily by the ConnectedFill and AdjustHandleFill properties and shared by every
    /// instance; nothing in this class releases them.
    /// </summary>
    static Brush connectedFill;
    static Brush adjustHandleFill;

    bool disposed;

    /// <summary>
    /// Brushes.White is a system brush owned by the framework, so it is never disposed here.
    /// </summary>
    Brush HandleFill
    {
        get
        {
            return Brushes.White;
        }
    }
    Brush ConnectedFill
    {
        get
        {
            // Built on the first read and returned on every later read; callers must not dispose
            // the returned brush, and AdjustHandleFill follows the same pattern.
            return connectedFill ?? (connectedFill = new SolidBrush(Color.FromArgb(ConnectedFillColor)));
        }
    }
    Brush AdjustHandleFill
    {
        get
        {
            return adjustHandleFill ?? (adjustHandleFill = new SolidBrush(Color.FromArgb(AdjustHandleFillColor)));
        }
    }

    /// <summary>
    /// Width grows with the DPI scale but never falls below 2: a multiplier of 1.5 gives 3 and 0.75
    /// gives 2. The caller owns and disposes the pen.
    /// </summary>
    Pen CreateBorderPen(double multiplier)
    {
        return new Pen(Color.FromArgb(BorderColor), System.Math.Max(2f, (float)(2 * multiplier)));
    }

    /// <summary>
    /// Called with 1 throughout this file, which gives a width of max(2, 2) = 2; the caller
    /// disposes it.
    /// </summary>
    Pen CreateConnectedPen(float width) { return new Pen(Brushes.White, System.Math.Max(2f, 2f * width)); }

    /// <summary>
    /// Objects that are not ICompositeShape return false, which makes DrawSelection skip child
    /// selections for them.
    /// </summary>
    bool ContainsSelectedChild(DrawingObject shape)
    {
        ICompositeShape composite = shape as ICompositeShape;
        return composite != null && composite.ContainsSelectedChild();
    }

    /// <summary>
    /// Converts degrees to radians. With screen y pointing down, positive angles turn clockwise, so
    /// angle 0 lies to the right of center and 90 lies below it.
    /// </summary>
    private PointF GetPointOnCircle(PointF center, double distance, double angle)
    {
        double radians = angle * 3.141592653589793 / 180d;
        return new PointF((float)(center.X + distance * System.Math.Cos(radians)), (float)(center.Y + distance * System.Math.Sin(radians)));
    }

    /// <summary>
    /// Builds the knob as one closed figure: a 295-degree arc at outerRadius, an arrowhead at angle
    /// 0, a 295-degree arc at innerRadius, and a closing line at -295 degrees. As called,
    /// innerRadius (9) is larger than outerRadius (5.5), so at scale 1 the band spans radii 5.5 to
    /// 9. The head's base runs from radius 1 to 13.5 along angle 0, and its tip is at radius 9 and
    /// 40 degrees.
    /// </summary>
    private GraphicsPath CreateRotationPath(PointF center, float outerRadius, float innerRadius)
    {
        float distanceFromBallBorder = 4.5f; // distance between ball border and inner ring
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddArc(new RectangleF(center.X - outerRadius, center.Y - outerRadius, outerRadius * 2, outerRadius * 2), 0, -295f);
        // Reversing puts the arc's start point (angle 0) last, so the following AddLine calls
        // continue from the outer circle at angle 0 rather than from the -295 end.
        graphicsPath.Reverse();
        graphicsPath.AddLine(GetPointOnCircle(center, (double)outerRadius, 0.0), GetPointOnCircle(center, outerRadius - distanceFromBallBorder, 0.0));
        graphicsPath.AddLine(GetPointOnCircle(center, outerRadius - distanceFromBallBorder, 0.0), GetPointOnCircle(center, innerRadius, 40.0));
        graphicsPath.AddLine(GetPointOnCircle(center, innerRadius, 40.0), GetPointOnCircle(center, innerRadius + distanceFromBallBorder, 0.0));
        graphicsPath.AddLine(GetPointOnCircle(center, innerRadius + distanceFromBallBorder, 0.0), GetPointOnCircle(center, innerRadius, 0.0));
        graphicsPath.AddArc(new RectangleF(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2, innerRadius * 2), 0, -295f);
        graphicsPath.AddLine(GetPointOnCircle(center, innerRadius, -295.0), GetPointOnCircle(center, (double)outerRadius, -295.0));
        return graphicsPath;
    }

    /// <summary>
    /// Draws the rotation handle.
    /// </summary>
    void DrawRotationHandle(Graphics graphics, PointF location, double multiple)
    {
        // Every dimension is multiplied by the DPI scale passed as multiple.
        float ballRadiusScaled = (float)(RotationKnobRadius * multiple);
        float innerRadiusScaled = (float)(RotationKnobInnerRadius * multiple);
        float stemLengthScaled = (float)(RotationStemLength * multiple);

        // The knob center is stem plus inner radius above location (34 at scale 1), the same
        // offset GetRotationHandleBounds tests, and it is shifted right by half the inner radius.
        using (GraphicsPath graphicsPath = CreateRotationPath(new PointF(location.X + innerRadiusScaled / 2, location.Y - (stemLengthScaled + innerRadiusScaled)), ballRadiusScaled, innerRadiusScaled))
        {
            using (Pen pen2 = new Pen(Color.FromArgb(BorderColor), (float)multiple))
            {
                // line from the bottom of the handle to the top of the shape
                graphics.DrawLine(pen2, new PointF(location.X + innerRadiusScaled / 2, location.Y - stemLengthScaled), new PointF(location.X + innerRadiusScaled / 2, location.Y));
                // The stem is drawn first at width multiple; the same pen is then widened for the
                // knob outline. The knob is filled before it is outlined so the fill does not
                // cover the inner half of the stroke.
                pen2.Width = (float)(HandlePenWidth * multiple);
                graphics.FillPath(Brushes.White, graphicsPath);
                graphics.DrawPath(pen2, graphicsPath);
            }
        }
    }

    /// <summary>
    /// Creates one arrow of the move handle.
    /// </summary>
    GraphicsPath CreateArrowPath(PointF location, double multiple)
    {
        // At multiple 1 the polygon is a right-pointing arrow. Its shaft runs from x to x+5
        // between y-2 and y+2, and its head widens to y±4 and ends at x+9 on the y line.
        float width = (float)(5 * multiple);
        float height = (float)(9 * multiple);
        float dy = (float)(2 * multiple);
        float l = (float)(4 * multiple);
        float x = location.X;
        float y = location.Y;
        PointF[] points = new PointF[] {
            new PointF(x, y - dy),
            new PointF(x + width, y - dy),
            new PointF(x + width, y - l),
            new PointF(x + height, y),
            new PointF(x + width, y + l),
            new PointF(x + width, y + dy),
            new PointF(x, y + dy)
        };
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }

    /// <summary>
    /// Translate uses the default prepend order, so the 4*multiple shift moves the arrow along its
    /// own direction before the rotation about pt. Each arrow therefore starts 4 units out from the
    /// center. The passed path is transformed in place and then disposed, so callers must hand over
    /// a clone.
    /// </summary>
    void DrawRotatedArrow(Graphics graphics, Pen pen, GraphicsPath graphicsPath, float rotation, PointF pt, double multiple)
    {
        // matrix for rotation around current point
        Matrix transform = new Matrix();
        if (rotation != 0)
        {
            transform.RotateAt(rotation, pt);
        }
        transform.Translate((float)(4 * multiple), 0);
        GraphicsPath path = graphicsPath;
        path.Transform(transform);
        graphics.DrawPath(pen, path);
        transform.Dispose();
        graphicsPath.Dispose();
    }

    /// <summary>
    /// Draws the move handle shown below small shapes.
    /// </summary>
    void DrawMoveHandle(Graphics graphics, PointF location, double multiple)
    {
        // The caller passes centerX, which sits handleSize left of the shape's middle; adding
        // offset puts the stem on the center line, hanging stemLength down from the shape's bottom
        // edge.
        float stemLength = (float)(RotationStemLength * multiple);
        float offset = (float)(DefaultHandleSize * multiple);
        Pen pen = new Pen(Color.FromArgb(BorderColor), (float)multiple);
        graphics.DrawLine(pen, new PointF(location.X + offset, location.Y), new PointF(location.X + offset, location.Y + stemLength));

        // draw the four arrows.
        location = new PointF(location.X + offset, location.Y + (float)(stemLength + MoveHandleOffset * multiple));
        // The arrows are centered stem plus MoveHandleOffset below the shape (39 at scale 1), the
        // point IsNearRotationHandle tests.
        GraphicsPath graphicsPath = CreateArrowPath(location, multiple);
        pen.Width = (float)(HandlePenWidth * multiple);
        // Rotations of 0, 90, 180 and 270 degrees point the arrows right, down, left and up on
        // screen. Each call gets its own clone because DrawRotatedArrow transforms and disposes
        // what it receives.
        DrawRotatedArrow(graphics, pen, (GraphicsPath)graphicsPath.Clone(), 0, location, multiple);
        DrawRotatedArrow(graphics, pen, (GraphicsPath)graphicsPath.Clone(), 90, location, multiple);
        DrawRotatedArrow(graphics, pen, (GraphicsPath)graphicsPath.Clone(), 180, location, multiple);
        DrawRotatedArrow(graphics, pen, (GraphicsPath)graphicsPath.Clone(), 270, location, multiple);
        pen.Dispose();
        graphicsPath.Dispose();
    }

    /// <summary>
    /// Draws one object's selection in its rotated frame. It draws the border first, then either a
    /// connector's two end nodes or the rotation and move handles with resize nodes, and finally
    /// the adjust handles. Border and connected pens are created and disposed here; the caller's
    /// pen is not disposed. bounds is passed by ref but not reassigned.
    /// </summary>
    void DrawShapeSelection(Graphics graphics, Pen pen,
        DrawingObject shape, ref GrapeCity.Drawing.Rectangle bounds, bool renderNodes,
        double scaleFactor, bool renderRotation, double scales)
    {
        bool skewed;
        // Must come first so everything below is drawn about the rotated center; saveState is null
        // when the object is not rotated.
        Matrix saveState = ApplyRotationTransform(graphics, shape, ref bounds, out skewed);
        Shape asShape = shape as Shape;
        ConnectionShape connectionShape = shape as ConnectionShape;
        bool isConnectedLine = connectionShape != null;
        // Rounding away from zero turns 10.5 into 11 and 11.5 into 12 (the default banker's
        // rounding would give 10 and 12), so the border and nodes sit on whole pixels.
        float left = (float)System.Math.Round(bounds.X, MidpointRounding.AwayFromZero);
        float top = (float)System.Math.Round(bounds.Y, MidpointRounding.AwayFromZero);
        float width = (float)System.Math.Round(bounds.Width, MidpointRounding.AwayFromZero);
        float height = (float)System.Math.Round(bounds.Height, MidpointRounding.AwayFromZero);

        // Node coordinates are top-left corners, so right and bottom sit handleSize inside the far
        // edges. Example at scale 1 with X=100 and Width=60: right = 155, and once left is shifted
        // below it becomes 95. The 10-pixel nodes then span 95–105 and 155–165, centered on 100
        // and 160.
        float handleSize = (float)(DefaultHandleSize * scales);
        float right = left + width - handleSize;
        float bottom = top + height - handleSize;

        // border
        if (!skewed && !isConnectedLine)
            graphics.DrawRectangle(pen, left, top, System.Math.Max(width, 1f), System.Math.Max(height, 1f));

        // Axis-aligned borders are drawn above before antialiasing is switched on, which keeps
        // them crisp; skewed borders are drawn below with antialiasing to smooth slanted edges.
        // Connectors get no rectangle, and width and height are at least 1, so a zero-size object
        // still shows a border.
        SmoothingMode oldMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        if (skewed && !isConnectedLine)
            graphics.DrawRectangle(pen, left, top, System.Math.Max(width, 1f), System.Math.Max(height, 1f));

        // With the example above, centerX becomes (95+155)/2 = 125, the top-left of a node
        // centered on 130, the shape's middle.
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
        Pen connectedPen = null;
        // A connector gets nodes only at its two ends, and the flips decide which corners those
        // are. No flip gives top-left to bottom-right, horizontal gives top-right to bottom-left,
        // vertical gives bottom-left to top-right, and both give bottom-right to top-left.
        if (isConnectedLine)
        {
            float beginX, beginY, endX, endY;
            if (flipV)
            {
                beginY = bottom;
                endY = top;
                if (flipH)
                {
                    beginX = right;
                    endX = left;
                }
                else
                {
                    beginX = left;
                    endX = right;
                }
            }
            else if (flipH)
            {
                beginX = right;
                beginY = top;
                endX = left;
                endY = bottom;
            }
            else
            {
                beginX = left;
                beginY = top;
                endX = right;
                endY = bottom;
            }

            // start point
            if (connectionShape.IsBeginConnected())
            {
                // An end attached to another shape uses the connected fill with a pen of width 2;
                // a free end uses the white handle fill and the border pen. Each pen is created
                // only when the first end needs it.
                if (connectedPen == null)
                    connectedPen = CreateConnectedPen(1f);
                DrawNode(graphics, connectedPen, ConnectedFill, beginX, beginY, scales);
            }
            else
            {
                if (borderPen == null)
                    borderPen = CreateBorderPen(scales);
                DrawNode(graphics, borderPen, HandleFill, beginX, beginY, scales);
            }

            // end point
            if (connectionShape.IsEndConnected())
            {
                if (connectedPen == null)
                    connectedPen = CreateConnectedPen(1f);
                DrawNode(graphics, connectedPen, ConnectedFill, endX, endY, scales);
            }
            else
            {
                if (borderPen == null)
                    borderPen = CreateBorderPen(scales);
                DrawNode(graphics, borderPen, HandleFill, endX, endY, scales);
            }
            // connectedPen is released here, while borderPen is kept for the adjust handles and
            // released at the end.
            if (connectedPen != null)
            {
                connectedPen.Dispose();
            }
        }
        else
        {
            if (renderRotation)
            {
                // The rotation and move handles appear only when the worksheet allows editing
                // objects or the shape is unlocked.
                if (FarPoint.Win.Spread.SpreadView.IsEditAllowed(shape.WorksheetDrawing.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.EditObjects) || !asShape.Locked)
                {
                    // Graphics.Transform returns a copy, so this matrix can be put back and then
                    // disposed once the handles are drawn.
                    Matrix transform = graphics.Transform;
                    if (flipV)
                    {
                        Matrix flipped = transform.Clone();
                        // Adding handleSize back to the node-corner center gives the shape's true
                        // center. Rotating 180 degrees there puts the rotation knob below the
                        // shape and the move handle above it, matching the +180 the hit tests add
                        // for vertical flips.
                        flipped.RotateAt(180, new PointF(centerX + handleSize, centerY + handleSize));
                        graphics.Transform = flipped;
                        flipped.Dispose();
                    }
                    // top + handleSize is the shape's top edge again, because top was moved up by
                    // handleSize above.
                    DrawRotationHandle(graphics, new PointF(centerX, top + handleSize), scales);
                    // At scale 1 a 40x40 shape gets the move handle and a 41x40 shape does not;
                    // clearing renderNodes then suppresses the adjust handles drawn later.
                    if (width <= SmallShapeLimit * scales && height <= SmallShapeLimit * scales)
                    {
                        DrawMoveHandle(graphics, new PointF(centerX, bottom + handleSize), scales);
                        renderNodes = false; // do not draw nodes needlessly
                    }
                    graphics.Transform = transform;
                    transform.Dispose();
                }
            }
            if (borderPen == null)
                borderPen = CreateBorderPen(scales);
            // Resize nodes are drawn only for Shape instances that pass the same lock check.
            if (asShape != null)
            {
                // boundary control points
                if (FarPoint.Win.Spread.SpreadView.IsEditAllowed(shape.WorksheetDrawing.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.EditObjects) || !asShape.Locked)
                {
                    Brush fill = HandleFill;
                    // CanSize is a flag set: a shape that allows both directions gets all four
                    // corner nodes, and one that allows only one direction gets edge nodes only.
                    bool canResizeHorizontally = (asShape.CanSize & ShapeResizeMode.Horizontal) != 0;
                    bool canResizeVertically = (asShape.CanSize & ShapeResizeMode.Vertical) != 0;
                    if (canResizeHorizontally & canResizeVertically)
                    {
                        DrawNode(graphics, borderPen, fill, left, top, scales);
                        DrawNode(graphics, borderPen, fill, right, top, scales);
                        DrawNode(graphics, borderPen, fill, right, bottom, scales);
                        DrawNode(graphics, borderPen, fill, left, bottom, scales);
                    }
                    // right - left equals the rounded width (155 - 95 = 60 in the example), so
                    // edge-midpoint nodes appear only on sides longer than 30 pixels at scale 1.
                    // GetResizeAnchorRect applies the same rule with 30 * scaleFactor.
                    if (canResizeVertically && right - left > 30 * scales)
                    {
                        DrawNode(graphics, borderPen, fill, centerX, top, scales);
                        DrawNode(graphics, borderPen, fill, centerX, bottom, scales);
                    }
                    if (canResizeHorizontally && bottom - top > 30 * scales)
                    {
                        DrawNode(graphics, borderPen, fill, left, centerY, scales);
                        DrawNode(graphics, borderPen, fill, right, centerY, scales);
                    }
                }
            }
        }
        // adjust handles of the geometry
        if (renderNodes && asShape != null)
        {
            // Adjust handles pass the same lock check again, and renderNodes may already be false
            // for small shapes.
            if (FarPoint.Win.Spread.SpreadView.IsEditAllowed(shape.WorksheetDrawing.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.EditObjects) || !asShape.Locked)
            {
                IShapeAdjustHandles handles = asShape.AdjustHandles;
                int num = handles.Count;
                if (num != 0)
                {
                    if (borderPen == null)
                        borderPen = CreateBorderPen((float)(scales));
                    for (int i = 0; i < num; i++)
                    {
                        // GetAdjustHandleBounds gets the unrounded bounds and returns a rectangle
                        // already centered on the handle, so its corner is drawn directly; an
                        // empty rectangle marks a handle with no usable location.
                        Rectangle r = GetAdjustHandleBounds(asShape, bounds, i,
                            scaleFactor, flipH, flipV, scales);
                        if (!r.IsEmpty)
                            DrawAdjustHandle(graphics, borderPen, r.X, r.Y, scales);
                    }
                }
            }
        }
        // Releases the border pen from whichever branch created it; the caller's pen is left for
        // the caller to dispose.
        if (borderPen != null)
        {
            borderPen.Dispose();
        }

        graphics.SmoothingMode = oldMode;

        // Restores the transform saved by ApplyRotationTransform and disposes that saved copy.
        if (saveState != null)
        {
            graphics.Transform = saveState;
            saveState.Dispose();
        }
    }

    ///<summary>
    ///Calculates bounds of adjustment handle
    ///</summary>
    ///<param name="shape">a shape with adjust handles</param>
    ///<param name="bounds">the bounds of the shape, unrotated</param>
    ///<param name="index">adjust handle index</param>
    ///<param name="offset">scale passed to the handle location</param>
    ///<param name="flipH">is the shape horizontally flipped</param>
    ///<param name="flipV">is the shape vertically flipped</param>
    ///<param name="scales">device scaling</param>
    ///<returns>bounds of the node, 10x10</returns>
    public Rectangle GetAdjustHandleBounds(Shape shape, GrapeCity.Drawing.Rectangle bounds, int index, double offset, bool flipH, bool flipV, double scales)
    {
        // Locations from GetLocation are offsets from the shape's top-left, and flipping mirrors
        // them from the far edges. With X=100 and Width=60, an offset of 10 maps to 110 unflipped
        // and to 160 - 10 = 150 when flipped horizontally.
        GrapeCity.Drawing.Point pt = bounds.Location;
        double flipRight = bounds.X + bounds.Width;
        double flipBottom = bounds.Y + bounds.Height;

        IShapeAdjustHandles handles = shape.AdjustHandles;
        int len = handles.Count;
        // An index past the end returns Rectangle.Empty rather than throwing, and so does a
        // location with a NaN coordinate.
        if (len <= index)
            return Rectangle.Empty;

        ShapeAdjustHandle node = handles[index];

        GrapeCity.Drawing.Point pos = node.GetLocation(offset);

        if (double.IsNaN(pos.X) || double.IsNaN(pos.Y))
            return Rectangle.Empty;

        // adjust for flipping
        if (flipH)
            pos.X = flipRight - pos.X;
        else
            pos.X += pt.X;
        if (flipV)
            pos.Y = flipBottom - pos.Y;
        else
            pos.Y += pt.Y;

        // The rectangle is HandleDiameter * scales wide and starts DefaultHandleSize * scales up
        // and left of the point, so it is centered there; the int casts truncate toward zero.
        double halfSize = DefaultHandleSize * scales;
        return new Rectangle((int)(pos.X - halfSize), (int)(pos.Y - halfSize),
            (int)(HandleDiameter * scales), (int)(HandleDiameter * scales));
    }

    /// <summary>
    /// Rotates the graphics around the center of the shape.
    /// </summary>
    /// <param name="graphics"></param>
    /// <param name="shape"></param>
    /// <param name="bounds"></param>
    /// <param name="skewed">true if the rotation is not a multiple of 90 degrees</param>
    /// <returns>the previous transform, or null if nothing was changed</returns>
    protected Matrix ApplyRotationTransform(Graphics graphics, DrawingObject shape, ref GrapeCity.Drawing.Rectangle bounds, out bool skewed)
    {
        // Only IShapeBase objects with a non-zero Rotation change the transform; all others return
        // null with skewed false.
        IShapeBase shapeBase = shape as IShapeBase;
        if (shapeBase != null)
        {
            double rotation = shapeBase.Rotation;
            if (rotation != 0d)
            {
                // saveState is the copy returned by the getter and is handed back for the caller
                // to restore and dispose. The rotated clone is disposed right after assignment
                // because the setter keeps its own copy.
                Matrix saveState = graphics.Transform;
                Matrix rotated = saveState.Clone();
                rotated.RotateAt((float)rotation, new PointF(
                    (float)(bounds.Left + bounds.Width * 0.5),
                    (float)(bounds.Top + bounds.Height * 0.5)));
                graphics.Transform = rotated;
                rotated.Dispose();

                // Any angle that is not a whole multiple of 90 counts as skewed: 45 and 100 are
                // skewed, while 90, 180 and -270 are not, since -270 % 90 is 0 in C#.
                skewed = (rotation % 90 != 0);
                return saveState;
            }
        }
        skewed = false;
        return null;
    }

    /// <summary>
    /// Draws the full selection of one object: its own border and handles, the selections of its
    /// selected children if it is composite, and the selections of chart elements.
    /// </summary>
    public virtual void DrawSelection(SpreadDrawingContext context, DrawingObject shape, GrapeCity.Drawing.Rectangle bounds, bool renderNodes, double scaleFactor, bool renderRotation, bool inverted)
    {
        Graphics graphics = context.DrawingSurface;
        Color borderColor = Color.FromArgb(BorderColor);
        Pen pen = null;
        // scales is the surface's horizontal DPI over 96, so 96 DPI gives 1 and 144 DPI gives 1.5;
        // it sets both the pen width and every handle size below.
        float scales = graphics.DpiX / 96f;
        float width = scales;
        bool selected = false;
        bool isGroup = shape is GroupShape;
        // Legacy objects other than groups skip the child check, so selected stays false and no
        // child selections are drawn for them.
        if (shape.IsLegacy && !isGroup)
        {
            pen = new Pen(borderColor, width);
            DrawShapeSelection(graphics, pen, shape, ref bounds, renderNodes, scaleFactor, renderRotation, scales);
        }
        else
        {
            selected = ContainsSelectedChild(shape);
            if (isGroup)
            {
                GrapeCity.Drawing.Rectangle r = bounds;
                // Only this copy of the bounds is padded by GroupPadding (8, unscaled), so the
                // group outline sits outside the group while its children are still placed with
                // the original bounds.
                r.Inflate(GroupPadding, GroupPadding);
                if (selected)
                {
                    pen = new Pen(Color.FromArgb(ChildSelectionColor), width);
                    // Dash pattern values are multiples of the pen width: a dash two widths long,
                    // then a gap one width long.
                    pen.DashPattern = new float[] { 2, 1 };
                }
                else
                {
                    pen = new Pen(borderColor, width);
                }
                DrawShapeSelection(graphics, pen, shape, ref r, renderNodes, scaleFactor, renderRotation, scales);
                // The dashed pen is not reused for children; setting it to null lets the block
                // below create a plain border pen for them.
                if (selected)
                {
                    pen.Dispose();
                    pen = null;
                }
            }
            else
            {
                pen = new Pen(borderColor, width);
                DrawShapeSelection(graphics, pen, shape, ref bounds, renderNodes, scaleFactor, renderRotation, scales);
            }
        }
        // Composite objects that are not groups reach here still holding the border pen they were
        // outlined with, and that pen is reused for their children.
        if (selected)
        {
            // draw the selection of the selected children
            if (pen == null) pen = new Pen(borderColor, width);
            // The cast is valid because selected can only be true after ContainsSelectedChild
            // found an ICompositeShape.
            DrawChildSelections(context, (ICompositeShape)shape, pen, ref bounds, renderNodes, scaleFactor, scales);
        }
        Shape localShape = shape as Shape;
        // Chart element selections are drawn after everything else, so they appear over the
        // chart's own border and handles.
        if (localShape != null && localShape.Type == ShapeType.Chart)
        {
            DrawChartSelections(context, localShape, bounds);
        }
        if (pen != null)
        {
            pen.Dispose();
        }
    }

    /// <summary>
    /// Recursive. A shape that reports selection sub-shapes only forwards to them, each with bounds
    /// from CalculateRect at scale 1, and draws nothing itself. A leaf draws its selection
    /// geometries as paths and point markers with antialiasing, then restores the previous
    /// smoothing mode.
    /// </summary>
    void DrawSelectionGeometries(SpreadDrawingContext context, Shape shape, GrapeCity.Drawing.Rectangle bounds)
    {
        Shape[] selectionShapes = shape.GetSelectionShapes();
        if (selectionShapes != null)
        {
            for (int i = 0; i < selectionShapes.Length; i++)
            {
                GrapeCity.Drawing.Rectangle childBounds = ((DrawingObject)shape).CalculateRect((GrapeCity.Drawing.IDrawingContext)context, selectionShapes[i], bounds, 1);
                DrawSelectionGeometries(context, selectionShapes[i], childBounds);
            }
            return;
        }
        Graphics graphics = context.DrawingSurface;
        Color lineColor = Color.FromArgb(BorderColor);
        Color pointBorderColor = Color.FromArgb(255, 37, 140, 215);
        Color pointFillColor = Color.FromArgb(255, 208, 231, 248);
        SmoothingMode oldMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        double pointRadius;
        // The point radius comes back from the shape and is multiplied by the device scale factor,
        // so the markers grow with the device scale.
        IGeometry[] geometries = shape.GetSelectionGeometries((GrapeCity.Drawing.IDrawingContext)context, bounds, out pointRadius);
        double deviceScale = GrapeCity.Spreadsheet.Utils.DeviceScaleFactor((GrapeCity.Drawing.IDrawingContext)context);
        pointRadius *= deviceScale;
        if (geometries != null)
        {
            for (int i = 0; i < geometries.Length; i++)
            {
                // Each geometry is flipped or rotated in place by TransformGeometry before
                // drawing, so drawing changes the geometry objects the shape returned.
                ShapeGeometry geometry = geometries[i] as ShapeGeometry;
                TransformGeometry(shape, geometry, bounds);
                GraphicsPath path = geometry.p_b;
                if (path != null && path.PointCount > 0)
                {
                    // A Pen built from a color alone has width 1, so these outlines do not scale
                    // with DPI.
                    Pen linePen = new Pen(lineColor);
                    graphics.DrawPath(linePen, path);
                    linePen.Dispose();
                }
                PointF[] points = geometry.p_a;
                // Point markers are drawn only when there are at least two points. Each marker is
                // a circle of radius pointRadius centered on its point, filled and then outlined.
                if (points != null && points.Length > 1)
                {
                    for (int j = 0; j < points.Length; j++)
                    {
                        PointF point = points[j];
                        point.X -= (float)pointRadius;
                        point.Y -= (float)pointRadius;
                        RectangleF rect = new RectangleF(point.X, point.Y, (float)pointRadius * 2f, (float)pointRadius * 2f);
                        using (Brush pointFill = new SolidBrush(pointFillColor))
                        {
                            graphics.FillEllipse(pointFill, rect);
                        }
                        using (Pen pointPen = new Pen(pointBorderColor))
                        {
                            graphics.DrawEllipse(pointPen, rect);
                        }
                    }
                }
            }
        }
        graphics.SmoothingMode = oldMode;
    }

    /// <summary>
    /// Transforms geometry.p_b and geometry.p_a in place about the center of bounds. A flip moves
    /// to the origin, scales by -1, then moves back: with center 130, x=110 becomes -20, then 20,
    /// then 150. A rotation that is not a whole multiple of 360 replaces the flip matrix, so a
    /// shape both flipped and rotated gets only the rotation here.
    /// </summary>
    void TransformGeometry(Shape shape, ShapeGeometry geometry, GrapeCity.Drawing.Rectangle bounds)
    {
        GraphicsPath path = geometry.p_b;
        bool flipV = shape.VerticalFlip;
        bool flipH = shape.HorizontalFlip;
        double rotation = shape.Rotation;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        Matrix matrix = null;
        if (flipH || flipV)
        {
            // Matrix(1,0,0,1,dx,dy) is a pure translation to the origin; the Append calls apply
            // the scale and the move back after it.
            matrix = new Matrix(1, 0, 0, 1, -(float)centerX, -(float)centerY);
            matrix.Scale(flipH ? -1 : 1, flipV ? -1 : 1, MatrixOrder.Append);
            matrix.Translate((float)centerX, (float)centerY, MatrixOrder.Append);
        }
        // 360 and -720 leave any flip matrix in place, while 90 or 370 take the rotation path.
        if (rotation % 360d != 0d)
        {
            if (matrix != null)
            {
                matrix.Dispose();
            }
            matrix = new Matrix(1, 0, 0, 1, -(float)centerX, -(float)centerY);
            matrix.Rotate((float)rotation, MatrixOrder.Append);
            matrix.Translate((float)centerX, (float)centerY, MatrixOrder.Append);
        }
        if (matrix != null)
        {
            if (path != null && path.PointCount > 0)
            {
                path.Transform(matrix);
            }
            if (geometry.p_a != null)
            {
                matrix.TransformPoints(geometry.p_a);
            }
            matrix.Dispose();
        }
    }

    /// <summary>
    /// Walks a composite's children and draws the selected ones, with child bounds from the
    /// composite's CalculateRect at scaleFactor; it recurses into charts and groups, so selected
    /// shapes at any depth are drawn. Every child is cast to Shape, so a composite passed here must
    /// hold only Shape children.
    /// </summary>
    void DrawChildSelections(SpreadDrawingContext context, ICompositeShape composite, Pen pen, ref GrapeCity.Drawing.Rectangle bounds, bool renderNodes, double scaleFactor, double scales)
    {
        Graphics graphics = context.DrawingSurface;
        for (int i = 0, num = composite.Count; i < num; i++)
        {
            Shape shape = (Shape)composite[i];
            // Selection border of selected shape
            if (shape.Selected)
            {
                GrapeCity.Drawing.Rectangle r1 = composite.CalculateRect(null, shape, bounds, scaleFactor);

                // A selected chart draws its own selection, then its selected children, then its
                // chart element geometries; the second call casts the chart to ICompositeShape.
                if (shape.Type == ShapeType.Chart)
                {
                    DrawShapeSelection(graphics, pen, shape, ref r1, renderNodes, scaleFactor, shape.ShowRotation, scales);
                    DrawChildSelections(context, (ICompositeShape)shape, pen, ref r1, renderNodes, scaleFactor, scales);
                    DrawChartSelections(context, shape, r1);
                }
                else
                {
                    GroupShape subGroup = shape as GroupShape;
                    if (subGroup != null)
                    {
                        // Only groups whose parent is a ChartObject get their own outline here,
                        // padded GroupPadding outside r1. Every group is then recursed into with
                        // the unpadded r1.
                        if (shape.Parent is GrapeCity.Spreadsheet.Charts.ChartObject)
                        {
                            GrapeCity.Drawing.Rectangle r2 = r1;
                            r2.Inflate(GroupPadding, GroupPadding);
                            if (subGroup.ContainsSelectedChild())
                            {
                                // outer gray dashed line
                                using (Pen dashedPen = new Pen(Color.FromArgb(ChildSelectionColor), (float)scales))
                                {
                                    dashedPen.DashPattern = new float[] { 2, 1 };
                                    DrawShapeSelection(graphics, dashedPen, shape, ref r2, renderNodes, scaleFactor, shape.ShowRotation, scales);
                                }
                            }
                            else
                            {
                                // outer gray line
                                DrawShapeSelection(graphics, pen, shape, ref r2, renderNodes, scaleFactor, shape.ShowRotation, scales);
                            }
                        }
                        // Recursing with r1 places the group's children relative to the group
                        // itself rather than to the outer composite.
                        DrawChildSelections(context, (ICompositeShape)shape, pen, ref r1, renderNodes, scaleFactor, scales);
                    }
                    else if (shape != shape.WorksheetDrawing.ShapeEditingData?.Shape)
                    {
                        // Prevents drawing children when the parent is being edited.
                        DrawShapeSelection(graphics, pen, shape, ref r1, renderNodes, scaleFactor, shape.ShowRotation, scales);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the selection geometries of a chart's selected elements, clipped to the chart's
    /// bounds; objects without selection shapes draw nothing.
    /// </summary>
    void DrawChartSelections(SpreadDrawingContext context, Shape shape, GrapeCity.Drawing.Rectangle bounds)
    {
        Graphics graphics = context.DrawingSurface;
        Shape[] selectionShapes = shape.GetSelectionShapes();
        if (selectionShapes != null)
        {
            // Graphics.Clip returns a copy, which is assigned back after the loop so the narrowed
            // clip does not carry into later drawing.
            Region clip = graphics.Clip;
            graphics.IntersectClip(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
            for (int i = 0; i < selectionShapes.Length; i++)
            {
                GrapeCity.Drawing.Rectangle childBounds = ((DrawingObject)shape).CalculateRect((GrapeCity.Drawing.IDrawingContext)context, selectionShapes[i], bounds, 1);
                DrawSelectionGeometries(context, selectionShapes[i], childBounds);
            }
            graphics.Clip = clip;
        }
    }

    ///<summary>
    ///Calculates the bounds covered by the selection of the shape
    ///</summary>
    ///<param name="shape"></param>
    ///<param name="bounds">bounds of shape</param>
    ///<param name="visibleBounds">bounds where the shape will be seen.</param>
    ///<param name="inverted">true if this is inverted selection</param>
    ///<param name="scaleFactor"></param>
    public virtual void GetSelectionBounds(DrawingObject shape, ref GrapeCity.Drawing.Rectangle bounds, GrapeCity.Drawing.Rectangle visibleBounds, bool inverted, float scaleFactor)
    {
        // Widens bounds to cover what this renderer draws for a selected shape: the rotated shape,
        // the rotation knob and selected chart elements. It then adds a final margin of
        // 20*scaleFactor for groups or GroupPadding*scaleFactor otherwise.
        double centerX = bounds.X + bounds.Width / 2.0;
        double centerY = bounds.Y + bounds.Height / 2.0;
        // The top of the rotation handle, before the shape is rotated
        GrapeCity.Drawing.Point knob = new GrapeCity.Drawing.Point(centerX, bounds.Y - 34 * scaleFactor);
        // The knob starts 34 above the top edge, the same offset GetRotationHandleBounds uses; for
        // a vertically flipped shape it is placed 39 below the bottom edge instead. The cast to
        // Shape runs before the shape2 null check below.
        if (((Shape)shape).VerticalFlip)
            knob.Y = bounds.Bottom + 39 * scaleFactor;
        Shape shape2 = shape as Shape;
        if (shape2 != null)
        {
            double minX, maxX, minY, maxY;
            // The original bounds are rotated by the shape's angle and their extremes taken,
            // before bounds is replaced by the display rectangle.
            GrapeCity.Drawing.GeometryHelper.MinMax(GrapeCity.Drawing.GeometryHelper.Rotate(bounds, shape2.Rotation * Math.PI / 180), out minX, out maxX, out minY, out maxY);
            bounds = shape.WorksheetDrawing.GetDisplayRectangle(shape, bounds, false, false);
            GrapeCity.Drawing.Rectangle newBounds = new GrapeCity.Drawing.Rectangle(minX, minY, maxX, maxY);
            double rad = 0;
            double rotation = shape2.Rotation;
            if (rotation != 0)
            {
                // Inverted selections mirror the angle, so 30 degrees becomes 330.
                if (inverted)
                    rotation = 360 - rotation;
                rad = rotation * Math.PI / 180;
            }

            if (shape2.Selected && shape2.ShowRotation)
            {
                // The knob reserves a box extending 28*scaleFactor in every direction from its
                // rotated center; newBounds grows on an axis only where this box sticks out,
                // checking the left or right side and the top or bottom side.
                double knobSize = 28 * scaleFactor;
                // The position of the rotation handle
                GrapeCity.Drawing.Point knobCenter = GrapeCity.Drawing.GeometryHelper.Rotate(new GrapeCity.Drawing.Point(centerX, centerY), knob, rad);
                // Rectangle around the rotation handle
                double newX = knobCenter.X - knobSize;
                double newY = knobCenter.Y - knobSize;
                double newRight = knobCenter.X + knobSize;
                double newBottom = knobCenter.Y + knobSize;
                // The handle lies outside the shape's bounds
                if (newX < newBounds.X)
                    newBounds.Inflate(newBounds.X - newX, 0);
                else if (newRight > newBounds.Right)
                    newBounds.Inflate(newRight - newBounds.Right, 0);
                if (newY < newBounds.Y)
                    newBounds.Inflate(0, newBounds.Y - newY);
                else if (newBottom > newBounds.Bottom)
                    newBounds.Inflate(0, newBottom - newBounds.Bottom);
                // Mirrors bounds.X about the center of visibleBounds: with a visible center of 500
                // and bounds.Right of 560, rangeSize is 60 and X becomes 440.
                if (inverted)
                {
                    centerX = visibleBounds.X + visibleBounds.Width / 2.0;
                    double rangeSize = bounds.Right - centerX;
                    bounds.X = centerX - rangeSize;
                }
            }
            bounds.Union(newBounds);

            // selected chart elements
            if (shape2.Selected && shape2.Type == ShapeType.Chart)
            {
                // Each selected chart element's rectangle comes from CalculateRect at scale 1
                // against visibleBounds; it is padded by 5*scaleFactor and merged into bounds.
                Shape[] children = shape2.GetSelectionShapes();
                if (children != null)
                {
                    for (int i = 0; i < children.Length; i++)
                    {
                        GrapeCity.Drawing.Rectangle r = ((DrawingObject)shape2).CalculateRect(null, children[i], visibleBounds, 1);
                        r.Inflate(5 * scaleFactor, 5 * scaleFactor);
                        bounds.Union(r);
                    }
                }
            }
        }
        // The final margin is applied to every object, whether or not it is a Shape.
        if (shape is GroupShape)
            bounds.Inflate(20d * scaleFactor, 20d * scaleFactor);
        else
            bounds.Inflate(GroupPadding * (double)scaleFactor, GroupPadding * (double)scaleFactor);
    }

    /// <summary>
    /// Return the half size of the control point.
    /// </summary>
    private protected virtual int HandleHalfSize { get { return 5; } }

    ///<summary>
    ///Get resize anchor location
    ///</summary>
    ///<param name="anchor">resize anchor</param>
    ///<param name="canResizeHorizontally">resize horizontally</param>
    ///<param name="canResizeVertically">resize vertically</param>
    ///<param name="scaleFactor"></param>
    ///<param name="topLeft"></param>
    ///<param name="topRight"></param>
    ///<param name="bottomRight"></param>
    ///<param name="bottomLeft"></param>
    ///<returns>selection node location</returns>
    public virtual Rectangle GetResizeAnchorRect(ResizeAnchor anchor, bool canResizeHorizontally, bool canResizeVertically, float scaleFactor, Point topLeft, Point topRight, Point bottomRight, Point bottomLeft)
    {
        // Rounded away from zero: scale 1.25 gives 6.25 → 6 and scale 1.5 gives 7.5 → 8, so the
        // node box is 12 or 16 pixels across. Derived classes can change the size by overriding
        // HandleHalfSize.
        int ballRadius = (int)Math.Round(HandleHalfSize * scaleFactor, MidpointRounding.AwayFromZero);
        int ballDiameter = ballRadius * 2;
        int left = topLeft.X;
        int top = topLeft.Y;
        int right = bottomRight.X;
        int bottom = bottomRight.Y;
        // Edge-midpoint anchors exist only on sides longer than 30*scaleFactor, measured between
        // topLeft and bottomRight, matching the nodes DrawShapeSelection draws.
        bool wide = (right - left > 30 * scaleFactor);
        bool tall = (bottom - top > 30 * scaleFactor);
        // Corner anchors need both resize directions. Top and bottom centers need vertical
        // resizing and a wide shape, and left and right middles need horizontal resizing and a
        // tall shape. A failed condition, or any other anchor, gives Rectangle.Empty.
        switch (anchor)
        {
            case ResizeAnchor.TopLeft:
                if (canResizeVertically & canResizeHorizontally)
                    return new Rectangle(topLeft.X - ballRadius, topLeft.Y - ballRadius, ballDiameter, ballDiameter);
                break;
            case ResizeAnchor.TopCenter:
                if (canResizeVertically & wide)
                    return new Rectangle((topLeft.X + topRight.X) / 2 - ballRadius, topRight.Y - ballRadius, ballDiameter, ballDiameter);
                break;
            case ResizeAnchor.TopRight:
                if (canResizeVertically & canResizeHorizontally)
                    return new Rectangle(topRight.X - ballRadius, topRight.Y - ballRadius, ballDiameter, ballDiameter);
                break;
            case ResizeAnchor.MiddleRight:
                if (canResizeHorizontally & tall)
                    return new Rectangle(topRight.X - ballRadius, (topRight.Y + bottomRight.Y) / 2 - ballRadius, ballDiameter, ballDiameter);
                break;
            case ResizeAnchor.BottomRight:
                if (canResizeVertically & canResizeHorizontally)
                    return new Rectangle(bottomRight.X - ballRadius, bottomRight.Y - ballRadius, ballDiameter, ballDiameter);
                break;
            case ResizeAnchor.BottomCenter:
                if (canResizeVertically & wide)
                    return new Rectangle((bottomLeft.X + bottomRight.X) / 2 - ballRadius, bottomLeft.Y - ballRadius, ballDiameter, ballDiameter);
                break;
            case ResizeAnchor.BottomLeft:
                if (canResizeVertically & canResizeHorizontally)
                    return new Rectangle(bottomLeft.X - ballRadius, bottomLeft.Y - ballRadius, ballDiameter, ballDiameter);
                break;
            case ResizeAnchor.MiddleLeft:
                if (canResizeHorizontally & tall)
                    return new Rectangle(topLeft.X - ballRadius, (topLeft.Y + bottomLeft.Y) / 2 - ballRadius, ballDiameter, ballDiameter);
                break;
        }
        return Rectangle.Empty;
    }

    ///<summary>
    ///Calculates the rotated corners of the shape
    ///</summary>
    ///<param name="shape"></param>
    ///<param name="realBounds"></param>
    ///<param name="scaleFactor"></param>
    ///<param name="canResizeHorizontally"></param>
    ///<param name="canResizeVertically"></param>
    ///<param name="topLeft"></param>
    ///<param name="topRight"></param>
    ///<param name="bottomRight"></param>
    ///<param name="bottomLeft"></param>
    public virtual void GetRotatedCorners(DrawingObject shape, GrapeCity.Drawing.Rectangle realBounds, float scaleFactor, out bool canResizeHorizontally, out bool canResizeVertically, out Point topLeft, out Point topRight, out Point bottomRight, out Point bottomLeft)
    {
        // Returns the four corners of realBounds rotated by the shape's angle about its center, in
        // integer device coordinates, together with the resize directions the shape allows.
        // Objects that are not Shape may resize both ways and are not rotated.
        double rotation = 0;
        Shape shape3 = shape as Shape;
        if (shape3 != null)
        {
            canResizeHorizontally = (shape3.CanSize & ShapeResizeMode.Horizontal) != 0;
            canResizeVertically = (shape3.CanSize & ShapeResizeMode.Vertical) != 0;
            // special case
            if (shape3.Connector)
            {
                // A connector that can resize along one axis is treated as resizable along both,
                // so HitTestResizeAnchor tests its ends as corner anchors.
                if (canResizeHorizontally)
                    canResizeVertically = true;
                else if (canResizeVertically)
                    canResizeHorizontally = true;
            }
            rotation = shape3.Rotation;
            if (shape3.Type == ShapeType.Group)
            {
                // Groups are padded by GroupPadding*scaleFactor so their corners match the outline
                // drawn outside the group.
                realBounds.Inflate(GroupPadding * scaleFactor, GroupPadding * scaleFactor);
            }
        }
        else
        {
            canResizeHorizontally = canResizeVertically = true;
        }

        int left = (int)realBounds.Left;
        int top = (int)realBounds.Top;
        int width = (int)realBounds.Width;
        int height = (int)realBounds.Height;
        // right and bottom are the last pixels inside the bounds: left 100 with width 60 gives
        // right 159 and centerX (100+159)/2 = 129 by integer division.
        int right = left + width - 1;
        int bottom = top + height - 1;
        int centerX = (left + right) / 2;
        int centerY = (top + bottom) / 2;
        // The corners below are rotated as x' = cos·dx − sin·dy + cx and y' = sin·dx + cos·dy +
        // cy, with dx and dy measured from the center; with y pointing down this turns clockwise,
        // and the int casts truncate toward zero. Rotation 0 leaves the corners unchanged.
        double radians = rotation * (Math.PI / 180);
        double sin = Math.Sin(radians);
        double cos = Math.Cos(radians);

        topLeft = new Point(left, top);
        topRight = new Point(right, top);
        bottomRight = new Point(right, bottom);
        bottomLeft = new Point(left, bottom);

        // a connector line only has its two end points
        ConnectionShape cs = shape as ConnectionShape;
        // For a connector the flips swap which corners are its start and end, and the two unused
        // corners are set to Point.Empty before the rotation.
        if (cs != null)
        {
            if (cs.HorizontalFlip)
            {
                topLeft.X = right;
                bottomRight.X = left;
            }
            if (cs.VerticalFlip)
            {
                topLeft.Y = bottom;
                bottomRight.Y = top;
            }
            topRight = Point.Empty;
            bottomLeft = Point.Empty;
        }

        // rotate the points around the center
        int xr1 = (int)(cos * (topLeft.X - centerX) - sin * (topLeft.Y - centerY) + centerX);
        int yr1 = (int)(sin * (topLeft.X - centerX) + cos * (topLeft.Y - centerY) + centerY);
        topLeft.X = xr1;
        topLeft.Y = yr1;
        xr1 = (int)(cos * (topRight.X - centerX) - sin * (topRight.Y - centerY) + centerX);
        yr1 = (int)(sin * (topRight.X - centerX) + cos * (topRight.Y - centerY) + centerY);
        topRight.X = xr1;
        topRight.Y = yr1;
        xr1 = (int)(cos * (bottomRight.X - centerX) - sin * (bottomRight.Y - centerY) + centerX);
        yr1 = (int)(sin * (bottomRight.X - centerX) + cos * (bottomRight.Y - centerY) + centerY);
        bottomRight.X = xr1;
        bottomRight.Y = yr1;
        xr1 = (int)(cos * (bottomLeft.X - centerX) - sin * (bottomLeft.Y - centerY) + centerX);
        yr1 = (int)(sin * (bottomLeft.X - centerX) + cos * (bottomLeft.Y - centerY) + centerY);
        bottomLeft.X = xr1;
        bottomLeft.Y = yr1;
    }

    ///<summary>
    ///Returns <see cref="ResizeAnchor" /> at the specified location based on hittest.
    ///</summary>
    ///<param name="shape"></param>
    ///<param name="realBounds"></param>
    ///<param name="x"></param>
    ///<param name="y"></param>
    ///<param name="scaleFactor"></param>
    ///<returns>anchor</returns>
    public virtual ResizeAnchor HitTestResizeAnchor(DrawingObject shape, GrapeCity.Drawing.Rectangle realBounds, int x, int y, float scaleFactor)
    {
        // No resize anchors are reported while this shape's nodes are being edited. Otherwise the
        // point is compared with squares of ±5*scaleFactor around the rotated corners and side
        // midpoints.
        ShapeEditingData sed = shape.WorksheetDrawing.ShapeEditingData;
        // If the shape nodes are being edited, there are no resize handles.
        if (sed == null || shape != sed.Shape || !sed.IsEditingShapeNodes)
        {
            bool canResizeHorizontally, canResizeVertically;
            Point topLeft, topRight, bottomRight, bottomLeft;
            GetRotatedCorners(shape, realBounds, scaleFactor, out canResizeHorizontally, out canResizeVertically, out topLeft, out topRight, out bottomRight, out bottomLeft);

            float inflation = 5 * scaleFactor;
            // The order is corners, then top and bottom centers, then right and left middles; the
            // first square containing the point wins, so where squares overlap on tiny shapes a
            // corner takes precedence.
            if (canResizeHorizontally & canResizeVertically)
            {
                if (topLeft.X - inflation <= x && topLeft.X + inflation >= x &&
                    topLeft.Y - inflation <= y && topLeft.Y + inflation >= y)
                    return ResizeAnchor.TopLeft;
                if (topRight.X - inflation <= x && topRight.X + inflation >= x &&
                    topRight.Y - inflation <= y && topRight.Y + inflation >= y)
                    return ResizeAnchor.TopRight;
                if (bottomRight.X - inflation <= x && bottomRight.X + inflation >= x &&
                    bottomRight.Y - inflation <= y && bottomRight.Y + inflation >= y)
                    return ResizeAnchor.BottomRight;
                if (bottomLeft.X - inflation <= x && bottomLeft.X + inflation >= x &&
                    bottomLeft.Y - inflation <= y && bottomLeft.Y + inflation >= y)
                    return ResizeAnchor.BottomLeft;
            }
            if (canResizeVertically)
            {
                // Midpoints are averaged from the rotated corners, so they follow the shape's
                // rotation; the integer division truncates.
                int midX = (topLeft.X + topRight.X) / 2;
                int midY = (topLeft.Y + topRight.Y) / 2;
                if (midX - inflation <= x && midX + inflation >= x &&
                    midY - inflation <= y && midY + inflation >= y)
                    return ResizeAnchor.TopCenter;
                midX = (bottomRight.X + bottomLeft.X) / 2;
                midY = (bottomRight.Y + bottomLeft.Y) / 2;
                if (midX - inflation <= x && midX + inflation >= x &&
                    midY - inflation <= y && midY + inflation >= y)
                    return ResizeAnchor.BottomCenter;
            }
            if (canResizeHorizontally)
            {
                int midX = (bottomRight.X + topRight.X) / 2;
                int midY = (bottomRight.Y + topRight.Y) / 2;
                if (midX - inflation <= x && midX + inflation >= x &&
                    midY - inflation <= y && midY + inflation >= y)
                    return ResizeAnchor.MiddleRight;
                midX = (topLeft.X + bottomLeft.X) / 2;
                midY = (topLeft.Y + bottomLeft.Y) / 2;
                if (midX - inflation <= x && midX + inflation >= x &&
                    midY - inflation <= y && midY + inflation >= y)
                    return ResizeAnchor.MiddleLeft;
            }
        }
        return ResizeAnchor.None;
    }

    /// <summary>
    /// Returns the adjust handle at the specified point.
    /// </summary>
    /// <param name="shape"></param>
    /// <param name="realBounds"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="index">index of the handle found</param>
    /// <param name="scaleFactor"></param>
    /// <param name="scales"></param>
    /// <returns></returns>
    public ShapeAdjustHandle HitTestAdjustHandle(Shape shape, ref GrapeCity.Drawing.Rectangle realBounds, int x, int y, ref int index, float scaleFactor, float scales)
    {
        // Returns null when this shape is the one in ShapeEditingData, or when it is locked and
        // the worksheet forbids editing objects; && binds tighter than ||, so the lock test is one
        // operand.
        if (shape == shape.WorksheetDrawing.ShapeEditingData?.Shape || !FarPoint.Win.Spread.SpreadView.IsEditAllowed(shape.WorksheetDrawing.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.EditObjects) && shape.Locked)
            return null;
        IShapeAdjustHandles handles = shape.AdjustHandles;
        int len = handles.Count;
        bool flipH = shape.HorizontalFlip;
        bool flipV = shape.VerticalFlip;
        double right = realBounds.Right;
        double bottom = realBounds.Bottom;
        // The handle offsets are relative to this top-left, mapped through the same flip rules as
        // GetAdjustHandleBounds.
        GrapeCity.Drawing.Point pt = realBounds.Location;
        // Searches from the last handle down because DrawShapeSelection draws handles in index
        // order, so a later handle lies on top where two overlap.
        for (int i = len - 1; i >= 0; i--)
        {
            ShapeAdjustHandle node = handles[i];
            // The location uses scaleFactor while the hit box below uses scales, the same split
            // DrawShapeSelection makes when calling GetAdjustHandleBounds.
            GrapeCity.Drawing.Point pos = node.GetLocation(scaleFactor);

            // adjust for flipping
            if (flipH)
                pos.X = right - pos.X;
            else
                pos.X += pt.X;
            if (flipV)
                pos.Y = bottom - pos.Y;
            else
                pos.Y += pt.Y;

            double centerX = realBounds.X + realBounds.Width / 2;
            double centerY = realBounds.Y + realBounds.Height / 2;
            double rotation = shape.Rotation;

            // check rotation of the adjust point
            double rad = rotation * (Math.PI / 180);
            double sin = Math.Sin(rad);
            double cos = Math.Cos(rad);
            // Rotates the handle about the center of realBounds with the same formula as
            // GetRotatedCorners.
            int xr1 = (int)(cos * (pos.X - centerX) - sin * (pos.Y - centerY) + centerX);
            int yr1 = (int)(sin * (pos.X - centerX) + cos * (pos.Y - centerY) + centerY);

            float halfSize = DefaultHandleSize * scales;
            if (xr1 - halfSize <= x && xr1 + halfSize >= x &&
                yr1 - halfSize <= y && yr1 + halfSize >= y)
            {
                // index is written only on a hit and keeps its incoming value when nothing is
                // found.
                index = i;
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns whether the rotation handle is located at the specified location.
    /// </summary>
    /// <param name="shape"></param>
    /// <param name="realBounds"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="scaleFactor"></param>
    /// <returns></returns>
    public bool HitTestRotationHandle(DrawingObject shape, GrapeCity.Drawing.Rectangle realBounds, int x, int y, float scaleFactor)
    {
        // Contains on Rectangle.Empty is false, so an object without a rotation handle never hits.
        return GetRotationHandleBounds(shape, realBounds, scaleFactor).Contains(x, y);
    }

    /// <summary>
    /// Calculates the area of the shape's rotation handle
    /// </summary>
    /// <param name="shape"></param>
    /// <param name="realBounds"></param>
    /// <param name="scaleFactor"></param>
    /// <returns></returns>
    public Rectangle GetRotationHandleBounds(DrawingObject shape, GrapeCity.Drawing.Rectangle realBounds, float scaleFactor)
    {
        // No handle exists while this object is the one in ShapeEditingData.
        if (shape == shape.WorksheetDrawing.ShapeEditingData?.Shape)
            return Rectangle.Empty;
        double centerX = realBounds.X + realBounds.Width / 2d;
        double centerY = realBounds.Y + realBounds.Height / 2d;
        double rotation = 0;
        // Rotation is read through IShape. When ShowRotation is false, or the object is not
        // IShapeBase, the result is Rectangle.Empty.
        IShape asShape = shape as IShape;
        if (asShape != null)
            rotation = asShape.Rotation;
        if (shape.ShowRotation)
        {
            IShapeBase shape3 = shape as IShapeBase;
            if (shape3 != null)
            {
                // a vertically flipped shape has its handle on the opposite side
                if (shape3.VerticalFlip)
                    rotation += 180;

                double rad = rotation * (Math.PI / 180);
                double sin = Math.Sin(rad);
                double cos = Math.Cos(rad);
                double knobX = centerX;
                // Example at scaleFactor 1 with bounds (100,100,60,60) and no rotation: the center
                // is (130,130), the knob is at (130,66), and the result is (121,57,18,18).
                double knobY = realBounds.Y - 34 * scaleFactor; // rotation handle

                // the handle of a group is shifted up by the group padding
                if (shape is GroupShape)
                {
                    // Groups draw their outline GroupPadding outside the group, so the knob sits
                    // that much higher.
                    knobY -= GroupPadding * scaleFactor;
                }
                int xr1 = (int)(cos * (knobX - centerX) - sin * (knobY - centerY) + centerX);
                int yr1 = (int)(sin * (knobX - centerX) + cos * (knobY - centerY) + centerY);

                // A half side of 9*scaleFactor gives an 18-pixel square at scale 1.
                int halfSize = (int)(9 * scaleFactor); // radius of the rotation handle
                int x = xr1 - halfSize;
                int y = yr1 - halfSize;
                int width = 2 * halfSize;
                return new Rectangle(x, y, width, width);
            }
        }

        return Rectangle.Empty;
    }

    /// <summary>
    /// Returns whether the move handle of a small shape is at the specified location.
    /// </summary>
    /// <param name="shape"></param>
    /// <param name="realBounds"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="scaleFactor"></param>
    /// <returns></returns>
    public bool IsNearRotationHandle(DrawingObject shape, GrapeCity.Drawing.Rectangle realBounds, int x, int y, float scaleFactor)
    {
        // Tests the four-arrow handle drawn below small shapes; it returns false while this object
        // is being edited.
        if (shape == shape.WorksheetDrawing.ShapeEditingData?.Shape)
            return false;
        // The size limit is checked before a group is padded, so the group's own bounds must fit
        // within 40*scaleFactor on both sides.
        if (realBounds.Width > SmallShapeLimit * scaleFactor || realBounds.Height > SmallShapeLimit * scaleFactor)
            return false;
        if (shape is GroupShape)
            realBounds.Inflate(GroupPadding * scaleFactor, GroupPadding * scaleFactor);
        double centerX = realBounds.X + realBounds.Width / 2d;
        double centerY = realBounds.Y + realBounds.Height / 2d;
        if (shape.ShowRotation)
        {
            IShapeBase shape3 = shape as IShapeBase;
            if (shape3 != null)
            {
                double rotation = shape3.Rotation;

                // a vertically flipped shape has its handle on the opposite side
                if (shape3.VerticalFlip)
                    rotation += 180;

                double rad = rotation * (Math.PI / 180);
                double sin = Math.Sin(rad);
                double cos = Math.Cos(rad);

                double handleX = centerX;
                // 39 is RotationStemLength 25 plus MoveHandleOffset 14, the arrow center
                // DrawMoveHandle uses, and the hit square is ±MoveHandleOffset around it. At scale
                // 1 with bounds (100,100,30,30) the center is (115,115) and the handle is
                // (115,169), so hits fall in x 101–129 and y 155–183.
                double handleY = realBounds.Bottom + 39 * scaleFactor;

                int xr1 = (int)(cos * (handleX - centerX) - sin * (handleY - centerY) + centerX);
                int yr1 = (int)(sin * (handleX - centerX) + cos * (handleY - centerY) + centerY);
                float halfSize = MoveHandleOffset * scaleFactor;
                if (xr1 - halfSize <= x && xr1 + halfSize >= x &&
                    yr1 - halfSize <= y && yr1 + halfSize >= y)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// (x, y) is the top-left of the node's bounding square, not its center, so callers subtract
    /// DefaultHandleSize times the scale beforehand. The node is filled before it is outlined so
    /// the fill does not cover the inner half of the stroke.
    /// </summary>
    private void DrawNode(Graphics graphics, Pen pen, Brush fill,
        float x, float y, double multiplier)
    {
        float ballDiameter = (float)(HandleDiameter * multiplier);
        graphics.FillEllipse(fill, x, y, ballDiameter, ballDiameter);
        graphics.DrawEllipse(pen, x, y, ballDiameter, ballDiameter);
    }

    private void DrawAdjustHandle(Graphics graphics, Pen pen,
        float left, float top, double scales)
    {
        // Works like DrawNode but always fills with the cached adjust-handle brush.
        float ballSize = (float)(HandleDiameter * scales);
        graphics.FillEllipse(AdjustHandleFill, left, top,
            ballSize, ballSize);
        graphics.DrawEllipse(pen, left, top, ballSize, ballSize);
    }

    /// <summary>
    /// Only sets the disposed flag, once; the static brushes belong to the type, and the pens and
    /// paths are disposed in the methods that create them.
    /// </summary>
    void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
    }

    ~SelectionRenderer2()
    {
        // Runs only when Dispose was not called, and passes false to mark the finalizer path.
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        // Suppresses the finalizer because the disposal work has already run.
        GC.SuppressFinalize(this);
    }
}
