/*
 * Holds the drawable form of one spreadsheet drawing shape: GDI+ path geometries, child visuals,
 * an optional text visual, and the shape's flip, rotation, 3D rotation, bounds and snapshot
 * bitmap. Geometry comes from CreateGeometry and AddGeometry, or from TextOut, which turns a
 * string into glyph outlines aligned inside a box. ApplyTransform copies the shape's flips and
 * rotation into fields and builds the matrix that is stored here. HitTest maps a point back into
 * the shape's unrotated frame, then tests fill, outline, shadow and reflection copies of each
 * path, and uses snapshot alpha for very large paths. Reset releases children, paths, matrix and
 * bitmap and unlinks the source shape; Dispose does the same through ResetAndRefreshChart.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Brush = GrapeCity.Drawing.Brush;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Rectangle = GrapeCity.Drawing.Rectangle;

internal class ShapeVisual : IVisualShape, IDisposable
{
    /// <summary>
    /// Visuals added through AddChild, read back through the indexer and ChildCount; Reset resets
    /// each one and then clears the list.
    /// </summary>
    private List<IVisualShape> children;
    /// <summary>
    /// Pixel tolerance value; the text-child branch of HitTest inflates the text box by the same
    /// amount, 8 on each side.
    /// </summary>
    internal const int HitTolerance = 8;
    /// <summary>
    /// Set through TextVisualElement, which also makes this visual its parent; IsTextChild on the
    /// child compares against this field.
    /// </summary>
    private IVisualShape textVisual;
    private static readonly System.Drawing.Pen outlinePen;
    internal IntPtr Handle;
    /// <summary>
    /// Null until the first CreateGeometry or AddGeometry call, and set back to null by Reset after
    /// each entry is disposed, so readers check for null first. HitTest's text branch and ApplyClip
    /// read entry 0 as the main outline.
    /// </summary>
    internal List<PathGeometry> Geometries;
    private GrapeCity.Spreadsheet.Drawing.Shape sourceShape;
    /// <summary>
    /// Fixed in the constructor from whether the source shape has a chart shape; nothing changes it
    /// afterwards.
    /// </summary>
    private readonly bool isNotChartShape;
    private bool dpiAwareness = true;
    private double textY;
    private double textHeightRatio;
    /// <summary>
    /// Owned matrix: ApplyTransform disposes the old one before replacing it, and Reset disposes it
    /// and clears the field.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix transform;
    private double rotationAngle;
    private bool flipHorizontal;
    private bool flipVertical;
    /// <summary>
    /// Bitmap that HitTestImage samples, placed at Origin; Reset disposes it.
    /// </summary>
    private System.Drawing.Bitmap snapshot;
    private GrapeCity.Drawing.Point origin;
    private double dpiScale;
    private double dpi;
    private int lineHeight;
    private double fontSizeValue;
    private double cellDescent;
    private bool wrapHorizontal;
    private bool wrapVertical;
    private GrapeCity.Drawing.Effects.Effect[] effects;
    private bool forceRedraw;
    private bool antiAlias;
    private GeometryFillMode fillMode;
    private GrapeCity.Drawing.Rectangle bounds;
    private GrapeCity.Drawing.Brush fill;
    private GrapeCity.Drawing.Pen stroke;
    private GrapeCity.Spreadsheet.Drawing.Rotation threeDRotation;
    private IVisualShape parent;
    private bool clipToBounds;

    /// <summary>
    /// A single 7-pixel pen shared by every instance, created once when the type is first used.
    /// </summary>
    static ShapeVisual()
    {
        outlinePen = new System.Drawing.Pen(System.Drawing.SystemBrushes.Control, 7f);
    }

    /// <summary>
    /// DpiScale starts at 1 and Dpi at the given value; AddChild later copies both to each child,
    /// so set them on a parent before adding children.
    /// </summary>
    public ShapeVisual(GrapeCity.Spreadsheet.Drawing.Shape shape, double dpi = 96)
    {
        this.DpiScale = 1d;
        this.Dpi = dpi;
        this.SourceShape = shape;
        this.children = new List<IVisualShape>(0);
        // A shape counts as a chart shape when FindChartShape(false) returns something; a null
        // shape is treated as not a chart.
        if (shape != null && shape.FindChartShape(false) != null)
        {
            this.isNotChartShape = false;
        }
        else
        {
            this.isNotChartShape = true;
        }
    }

    internal GrapeCity.Spreadsheet.Drawing.Shape SourceShape
    {
        get { return this.sourceShape; }
        private set { this.sourceShape = value; }
    }

    internal bool IsNotChartShape
    {
        get { return isNotChartShape; }
    }

    #region Field
    internal double TextY
    {
        get { return this.textY; }
        set { this.textY = value; }
    }

    internal double TextHeightRatio
    {
        get { return this.textHeightRatio; }
        set { this.textHeightRatio = value; }
    }

    internal System.Drawing.Drawing2D.Matrix Transform
    {
        get { return this.transform; }
        set { this.transform = value; }
    }

    internal double RotationAngle
    {
        get { return this.rotationAngle; }
        set { this.rotationAngle = value; }
    }

    internal bool FlipHorizontal
    {
        get { return this.flipHorizontal; }
        set { this.flipHorizontal = value; }
    }

    internal bool FlipVertical
    {
        get { return this.flipVertical; }
        set { this.flipVertical = value; }
    }

    internal System.Drawing.Bitmap Snapshot
    {
        get { return this.snapshot; }
        set { this.snapshot = value; }
    }

    internal GrapeCity.Drawing.Point Origin
    {
        get { return this.origin; }
        set { this.origin = value; }
    }

    internal double DpiScale
    {
        get { return this.dpiScale; }
        set { this.dpiScale = value; }
    }

    internal double Dpi
    {
        get { return this.dpi; }
        set { this.dpi = value; }
    }

    public int LineHeight
    {
        get { return this.lineHeight; }
        set { this.lineHeight = value; }
    }

    public double FontSizeValue
    {
        get { return this.fontSizeValue; }
        set { this.fontSizeValue = value; }
    }

    public double CellDescent
    {
        get { return this.cellDescent; }
        set { this.cellDescent = value; }
    }

    public bool DpiAwareness
    {
        get { return this.dpiAwareness; }
        set { this.dpiAwareness = value; }
    }

    /// <summary>
    /// True only when there is a source shape and that shape reports that its text is supported.
    /// </summary>
    public bool IsSupportedText()
    {
        if (SourceShape != null && SourceShape.IsSupportedText())
            return true;
        return false;
    }

    /// <summary>
    /// Returns true when there is no shape, no text document, or no rich text. Otherwise it returns
    /// true only when the runs form one unbroken span in one font. Example: runs (0,5,A) then
    /// (5,3,A) pass, because the second starts at 0+5 and the fonts are equal; a second run
    /// starting at 6, or using font B, fails.
    /// </summary>
    public bool IsSupportRotatedText(IWorkbook workbook)
    {
        var shape = this.SourceShape;
        if (shape != null)
        {
            var textDocument = shape.TextDocument;
            if (textDocument == null)
                return true;// no text

            var richText = textDocument.ToRichText((GrapeCity.Spreadsheet.Workbook)workbook);
            if (richText != null)
            {
                int runCount = richText.RunCount;
                // A single run must start at 0 and cover the whole text length.
                if (runCount == 1)
                {
                    richText.GetRun(0, out int start0, out int length0, out var font0);
                    if (start0 != 0 || length0 != richText.Text.Length)
                        return false;
                }
                else
                {
                    bool same = true;
                    richText.GetRun(0, out int start0, out int length0, out var font0);
                    // Each later run must begin exactly where the span so far ends and use the
                    // first run's font; length0 grows so the span keeps covering every run already
                    // checked.
                    for (int i = 1; i < runCount; i++)
                    {
                        richText.GetRun(i, out int start1, out int length1, out var font1);
                        if (start1 != start0 + length0 || !font1.Equals(font0))
                        {
                            same = false;
                            break;
                        }
                        length0 += length1;
                    }

                    if (!same)
                        return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The new geometry always records this visual as its owner. It is added to Geometries only
    /// when ownerContained is true; otherwise the caller must add it later with AddGeometry.
    /// </summary>
    public GrapeCity.Spreadsheet.Drawing.IGeometry CreateGeometry(bool ownerContained)
    {
        var shapeGeometry = new PathGeometry();
        shapeGeometry.owner = this;
        if (this.Geometries == null)
            this.Geometries = new List<PathGeometry>();
        if (ownerContained)
            this.Geometries.Add(shapeGeometry);
        return shapeGeometry;
    }

    /// <summary>
    /// Creates the list on first use; the item must be a PathGeometry, since it is cast to one.
    /// </summary>
    public void AddGeometry(GrapeCity.Spreadsheet.Drawing.IGeometry item)
    {
        if (this.Geometries == null)
            this.Geometries = new List<PathGeometry>();
        this.Geometries.Add((PathGeometry)item);
    }

    /// <summary>
    /// Items are cast to ShapeVisual, so only that type can be added. Parent, DpiScale and Dpi are
    /// copied when the child is added; a later change on the parent does not reach children that
    /// are already attached.
    /// </summary>
    public void AddChild(IVisualShape item)
    {
        this.children.Add(item);

        ((ShapeVisual)item).Parent = this;
        ((ShapeVisual)item).DpiScale = this.DpiScale;
        ((ShapeVisual)item).Dpi = this.Dpi;
    }

    /// <summary>
    /// Three cases. A text child tests only an inflated box around its first path. A group (no
    /// geometries of its own) tests each child's geometries, recursing into nested groups. A leaf
    /// tests fill and outline of each transformed path, then shadow and reflection copies. x and y
    /// are remapped into the shape's unrotated frame before the group and leaf tests.
    /// </summary>
    public bool HitTest(double x, double y, GrapeCity.Spreadsheet.Drawing.Shape shape, Rectangle bounds)
    {
        // Text uses a plain bounding box grown by 8 pixels on every side, with no rotation
        // mapping; a text child that has no geometries never hits.
        if (this.IsTextChild())
        {
            if (this.Geometries == null)
                return false;
            var path = this.Geometries[0].Path;
            var rect = path.GetBounds();
            rect.Inflate(8, 8);
            return rect.Contains((float)x, (float)y);
        }
        // The group and leaf tests below all use the remapped x and y.
        this.GetHitPosition(ref x, ref y, shape, bounds, false);
        if (this.Geometries == null)
        {
            if (this.ChildCount > 0)
            {
                for (int i = 0; i < this.ChildCount; i++)
                {
                    ShapeVisual child = this[i] as ShapeVisual;
                    {
                        GrapeCity.Spreadsheet.Drawing.Shape sh = child.SourceShape;
                        if (sh != null)
                        {

                            // Pictures and clipping pictures are filled by their picture brush;
                            // other shapes use the brush they inherit.
                            Brush brush = sh.Type == ShapeType.Picture || sh.Type == ShapeType.ClippingPicture ? ((GrapeCity.Spreadsheet.Drawing.Picture)sh).PictureBrush : sh.GetInheritedBrush();
                            // A child counts as filled only when its fill mode is not NoFill and
                            // the brush is non-null, not Empty and visible.
                            bool hasFill = child.FillMode != GeometryFillMode.NoFill && brush != null && brush != GrapeCity.Drawing.Brush.Empty && brush.Visible;
                            // The bounds parameter is overwritten with the child's bounds, so each
                            // child is tested against its own box.
                            bounds = child.Bounds;
                            if (child.Geometries == null)
                            {
                                if (child.ChildCount > 0)
                                {
                                    // The nested call maps the point again, using the child's own
                                    // shape and bounds.
                                    if (child.HitTest(x, y, child.SourceShape, bounds))
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                foreach (PathGeometry it in child.Geometries)
                                {
                                    var path = it.Path;
                                    var rect = path.GetBounds();
                                    // When any path is wider or taller than 7680, the result comes
                                    // from the snapshot's pixels. This returns at once and skips
                                    // the remaining geometries and children.
                                    if (rect.Width > 7680 || rect.Height > 7680)
                                    {
                                        return HitTestImage(x, y);
                                    }

                                    // Passes the child's flips, rotation and 3D rotation, the
                                    // child bounds for both bounds arguments, and this group's
                                    // effects and bounds. The group's bounds serve as
                                    // parentBounds, which sets the reflection axis.
                                    if (this.HitTestGeometry(it.Path, hasFill && !(it.FillMode == GeometryFillMode.NoFill), x, y, child.FlipVertical, child.FlipHorizontal, child.RotationAngle, child.ThreeDRotation, sh, bounds, bounds, this.Effects, this.Bounds))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Despite their names, scaleY and scaleX hold the vertical and horizontal flip flags,
            // and index holds the rotation angle in degrees.
            var scaleY = this.FlipVertical;
            var scaleX = this.FlipHorizontal;
            var index = this.RotationAngle;
            Brush brush = shape.Type == ShapeType.Picture || shape.Type == ShapeType.ClippingPicture ? ((GrapeCity.Spreadsheet.Drawing.Picture)shape).PictureBrush : shape.GetInheritedBrush();
            foreach (PathGeometry it in this.Geometries)
            {
                var path = it.Path;
                var rect = path.GetBounds();
                if (rect.Width > 7680 || rect.Height > 7680)
                {
                    return HitTestImage(x, y);
                }
                bool hasFill = it.FillMode != GeometryFillMode.NoFill && brush != null && brush != GrapeCity.Drawing.Brush.Empty && brush.Visible;
                // Work on a clone so the transform does not change the stored path; the clone is
                // disposed on both the hit and the miss path.
                var cp = (System.Drawing.Drawing2D.GraphicsPath)path.Clone();
                var rotation = this.ThreeDRotation;
                GraphicsDrawingContext.ApplyPathTransform(ref cp, scaleY, scaleX, index, rotation, bounds, Bounds, false);


                // A fill hit needs at least three points, so a path of two points or fewer can
                // only be hit through its outline.
                bool contain = hasFill && (cp.PointCount > 2) && cp.IsVisible((float)x, (float)y);
                // The outline is tested only when the geometry's Stroke flag is set.
                if (contain || (it.Stroke && HitTestStroke(cp, x, y, shape, bounds)))
                {
                    cp.Dispose();
                    return true;
                }
                cp.Dispose();


                // After the main outline misses, the untransformed path goes to HitTestGeometry
                // for its shadow and reflection copies, with an empty parent box.
                if (HitTestGeometry(path, hasFill, x, y, scaleY, scaleX, index, rotation, shape, bounds, Bounds,
                    Effects, GrapeCity.Drawing.Rectangle.Empty))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Converts the point to snapshot pixels relative to Origin, truncating toward zero; it hits
    /// when the pixel lies inside the image and its alpha is non-zero. Example: Origin (100,50) and
    /// point (110.7,60.2) sample pixel (10,10). With no snapshot it never hits.
    /// </summary>
    bool HitTestImage(double x, double y)
    {
        var image = this.Snapshot;
        if (image != null)
        {
            int xx = (int)(x - Origin.X);
            int yy = (int)(y - Origin.Y);
            int w = image.Width;
            int h = image.Height;
            if (xx >= 0 && yy >= 0 && xx < w && yy < h)
            {
                if (image.GetPixel(xx, yy).A != 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Tests only the shadow and reflection copies of a path; the caller handles the path itself.
    /// With no effects it returns false. The shadow is tried first, and the reflection is tried
    /// only after a miss: first the reflected path, then the reflected shadow.
    /// </summary>
    private bool HitTestGeometry(System.Drawing.Drawing2D.GraphicsPath path, bool hasFill, double x, double y, bool scaleY, bool scaleX, double index, GrapeCity.Spreadsheet.Drawing.Rotation rotation, GrapeCity.Spreadsheet.Drawing.Shape shape, GrapeCity.Drawing.Rectangle originBounds, GrapeCity.Drawing.Rectangle bounds, GrapeCity.Drawing.Effects.Effect[] effects, GrapeCity.Drawing.Rectangle parentBounds)
    {
        bool contained = false;
        // Transformed and moved by originBounds' X and Y; this copy is the one the reflection
        // mirrors.
        var cp = (System.Drawing.Drawing2D.GraphicsPath)path.Clone();
        GraphicsDrawingContext.ApplyPathTransform(ref cp, scaleY, scaleX, index, rotation, originBounds, originBounds, false);
        var mtx = new System.Drawing.Drawing2D.Matrix();
        mtx.Translate((float)originBounds.X, (float)originBounds.Y);
        cp.Transform(mtx);
        mtx.Dispose();
        if (effects != null)
        {
            ReflectionEffect reflection = null;
            OuterShadowEffect shadow = null;
            var cnt = effects.Length;
            System.Drawing.Drawing2D.GraphicsPath scp = null;
            // Each match overwrites the previous one, so the last reflection and the last outer
            // shadow in the array are the ones used.
            for (int i = 0; i < cnt; i++)
            {
                var effect = effects[i];
                if (effect is ReflectionEffect)
                {
                    reflection = effects[i] as ReflectionEffect;
                    continue;
                }
                if (effect is OuterShadowEffect)
                {
                    shadow = effects[i] as OuterShadowEffect;
                }
            }
            if (shadow != null)
            {
                var sbounds = originBounds;
                PointF[] ppts = path.PathPoints;
                // With a rotation, the shadow box becomes the axis-aligned box around the rotated
                // rectangle. The raw path points are flipped and rotated about that box's centre
                // before the shadow offset is applied.
                if (index != 0)
                {
                    var points = GrapeCity.Drawing.GeometryHelper.Rotate(originBounds, index * Math.PI / 180d);
                    GrapeCity.Drawing.GeometryHelper.MinMax(points, out var xmin, out var xmax, out var ymin, out var ymax);
                    sbounds = new GrapeCity.Drawing.Rectangle(xmin, ymin, xmax, ymax);
                    var midX = (float)(xmin + xmax) / 2.0f;
                    var midY = (float)(ymin + ymax) / 2.0f;
                    var mtx2 = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -midX, -midY);
                    mtx2.Scale(scaleX ? -1 : 1, scaleY ? -1 : 1, MatrixOrder.Append);
                    mtx2.Rotate((float)index, MatrixOrder.Append);
                    mtx2.Translate(midX, midY, MatrixOrder.Append);
                    mtx2.TransformPoints(ppts);
                    mtx2.Dispose();
                }
                // When the shadow rotates with the shape, it starts from an untransformed outline
                // from GetShapePath and uses the reversed revolution (360 minus it) together with
                // latitude and longitude. Otherwise the already rotated points are moved using
                // only the revolution.
                if (shadow.RotateWithShape)
                {
                    GraphicsDrawingContext.GetShapePath(this, false, false, 0, new GrapeCity.Spreadsheet.Drawing.Rotation(0, 0, 0),
                        Bounds, Bounds, false, out var org, true);
                    ppts = GraphicsDrawingContext.RotateShadowPoints(org.PathPoints, new GrapeCity.Spreadsheet.Drawing.Rotation(rotation.Latitude, rotation.Longitude, 360.0 - rotation.Revolution), Bounds, sbounds, shadow, DpiScale, index, scaleY, scaleX);
                }
                else
                {
                    ppts = GraphicsDrawingContext.RotateShadowPoints(ppts, new GrapeCity.Spreadsheet.Drawing.Rotation(0, 0, rotation.Revolution), Bounds, sbounds, shadow, DpiScale, rotation.Revolution, scaleY, scaleX);
                }
                var ptypes = path.PathTypes;
                // The point count is unchanged by these transforms, so the original path types
                // still match the new points.
                scp = new System.Drawing.Drawing2D.GraphicsPath(ppts, ptypes);
                // && binds tighter than ||, so the outline test runs even when the shape has no
                // fill.
                if (hasFill && scp.IsVisible((float)x, (float)y)
                    || HitTestStroke(scp, x, y, shape, originBounds))
                {
                    contained = true;
                }
            }
            if (!contained && reflection != null)
            {
                var max_y = (double)originBounds.Bottom;
                if (index != 0)
                {
                    var points = GrapeCity.Drawing.GeometryHelper.Rotate(originBounds, index * Math.PI / 180d);
                    GrapeCity.Drawing.GeometryHelper.MinMax(points, out var rmin_x, out var rmax_x, out var rmin_y, out var rmax_y);
                    max_y = (double)rmax_y;
                }
                // Mirror line: the parent box height when positive, otherwise the bottom of the
                // (rotated) shape box, plus the reflection distance. Example: bottom 200, distance
                // 10 and no parent box give y=210; the matrix maps y to 2·210−y, so a point drawn
                // at y=190 appears at 230.
                var height = (parentBounds.Height > 0 ? parentBounds.Height : max_y) + reflection.Distance;
                // Apply Y
                var mtx2 = new System.Drawing.Drawing2D.Matrix();
                mtx2.Translate(0, (float)(-height));
                mtx2.Scale(1, -1, MatrixOrder.Append);
                mtx2.Translate(0, (float)height, MatrixOrder.Append);

                var rcp = (System.Drawing.Drawing2D.GraphicsPath)cp.Clone();
                rcp.Transform(mtx2);
                if (hasFill && rcp.IsVisible((float)x, (float)y)
                    || HitTestStroke(rcp, x, y, shape, originBounds))
                {
                    rcp.Dispose();
                    mtx2.Dispose();
                    contained = true;
                }
                else
                {
                    rcp.Dispose();
                    // The shadow path is reflected in place and tested again, so a reflected
                    // shadow also counts as a hit.
                    if (scp != null)
                    {
                        scp.Transform(mtx2);
                        if (hasFill && scp.IsVisible((float)x, (float)y)
                            || HitTestStroke(scp, x, y, shape, originBounds))
                        {
                            contained = true;
                        }
                    }
                    mtx2.Dispose();
                }
            }
        }
        cp.Dispose();
        return contained;
    }

    /// <summary>
    /// Outline proximity test. It applies when the pen is visible, when this visual has NoFill
    /// mode, or when the shape's brush is null or Empty. Tolerance is the pen width (1 with no pen)
    /// plus 2 for chart elements or 16 otherwise. Example: a pen 2 wide on a plain shape gives an
    /// 18-pixel test pen, about 9 pixels each side.
    /// </summary>
    private bool HitTestStroke(System.Drawing.Drawing2D.GraphicsPath path, double x, double y, GrapeCity.Spreadsheet.Drawing.Shape shape, GrapeCity.Drawing.Rectangle bounds)
    {
        GrapeCity.Drawing.Pen Pen = shape.Pen;
        bool shapeExists = Pen != null && Pen.Visible || this.FillMode == GeometryFillMode.NoFill;
        if (!shapeExists)
        {
            var brush = shape.Brush;
            if (brush == null || brush == GrapeCity.Drawing.Brush.Empty)
                shapeExists = true;
        }
        if (shapeExists)
        {

            var chartHitTestResult = ChartHitTestResult.FromElement(shape);
            float stroke = ((chartHitTestResult != null) ? 2 : 16);

            float extraRange = (float)((Pen == null) ? 1 : Pen.Width) + stroke;
            var gp = path;

            // A cheap check on the inflated bounding box first, so the costlier outline test runs
            // only for nearby points.
            var rc = gp.GetBounds();
            rc.Inflate(extraRange, extraRange);
            float px = (float)x;
            float py = (float)y;
            if (rc.Contains(px, py))
            {
                var pen = new System.Drawing.Pen(SystemBrushes.Control, extraRange);
                bool visible = gp.IsOutlineVisible(px, py, pen);
                pen.Dispose();
                return visible;
            }
        }
        return false;
    }

    /// <summary>
    /// True when this visual is its parent's text visual; a visual with no parent is never a text
    /// child.
    /// </summary>
    internal bool IsTextChild()
    {
        var parent = this.Parent;
        return parent != null && parent.TextVisualElement == this;
    }

    internal bool IsTextOfParent()
    {
        return IsTextChild();
    }

    /// <summary>
    /// True only when geometries exist and the source shape's pen is visible and has a brush.
    /// </summary>
    public bool HasVisibleOutline
    {
        get
        {
            if (this.Geometries != null)
            {
                var sh = this.SourceShape;
                var pen = sh?.Pen;
                return pen != null && pen.Visible && pen.Brush != null;
            }
            return false;
        }
    }

    public bool WrapHorizontal
    {
        get { return this.wrapHorizontal; }
        set { this.wrapHorizontal = value; }
    }

    public bool WrapVertical
    {
        get { return this.wrapVertical; }
        set { this.wrapVertical = value; }
    }

    public Effect[] Effects
    {
        get { return this.effects; }
        set { this.effects = value; }
    }

    public bool ForceRedraw
    {
        get { return this.forceRedraw; }
        set { this.forceRedraw = value; }
    }

    public bool AntiAlias
    {
        get { return this.antiAlias; }
        set { this.antiAlias = value; }
    }

    public GeometryFillMode FillMode
    {
        get { return this.fillMode; }
        set { this.fillMode = value; }
    }

    #endregion

    #region Property
    public int ChildCount
    {
        get { return this.children.Count; }
    }

    public GrapeCity.Drawing.Rectangle Bounds
    {
        get { return this.bounds; }
        set { this.bounds = value; }
    }

    public GrapeCity.Drawing.Brush Fill
    {
        get { return this.fill; }
        set { this.fill = value; }
    }

    public GrapeCity.Drawing.Pen Stroke
    {
        get { return this.stroke; }
        set { this.stroke = value; }
    }

    public GrapeCity.Spreadsheet.Drawing.Rotation ThreeDRotation
    {
        get { return this.threeDRotation; }
        set { this.threeDRotation = value; }
    }

    /// <summary>
    /// Set only by AddChild and by the TextVisualElement setter.
    /// </summary>
    public IVisualShape Parent
    {
        get { return this.parent; }
        private set { this.parent = value; }
    }

    /// <summary>
    /// The value must be a non-null ShapeVisual, because the setter casts it and sets its Parent to
    /// this visual.
    /// </summary>
    public IVisualShape TextVisualElement
    {
        get { return this.textVisual; }
        set
        {
            this.textVisual = value;
            ((ShapeVisual)this.textVisual).Parent = this;
        }
    }

    public bool ClipToBounds
    {
        get { return this.clipToBounds; }
        set { this.clipToBounds = value; }
    }
    #endregion

    public IVisualShape this[int index]
    {
        get
        {
            return this.children[index];
        }
    }

    /// <summary>
    /// Rotates the point about the centre of the bounds' size, (Width/2, Height/2), which is a
    /// local centre that ignores bounds.X and Y. Shapes: when exactly one flip is set the angle is
    /// negated, and afterwards each flip mirrors the point across the centre. Text: a vertical flip
    /// adds 180 degrees and nothing is mirrored. A null shape leaves x and y unchanged.
    /// </summary>
    private void GetHitPosition(ref double x, ref double y, GrapeCity.Spreadsheet.Drawing.Shape shape, GrapeCity.Drawing.Rectangle bounds, bool forText = false)
    {
        var center = new GrapeCity.Drawing.Point(bounds.Width / 2d, bounds.Height / 2d);
        GrapeCity.Spreadsheet.Drawing.IShape target = shape;
        if (target != null)
        {
            bool horizontalFlip = target.HorizontalFlip;
            bool verticalFlip = target.VerticalFlip;
            double angle;
            if (forText)
            {
                angle = target.Rotation + (verticalFlip ? 180 : 0);
            }
            else if (horizontalFlip ^ verticalFlip)
            {
                angle = -target.Rotation;
            }
            else
            {
                angle = target.Rotation;
            }
            var rotated = GrapeCity.Drawing.GeometryHelper.Rotate(center, new GrapeCity.Drawing.Point(x, y), angle * Math.PI / 180d);
            x = rotated.X;
            y = rotated.Y;
            if (!forText)
            {
                if (horizontalFlip)
                {
                    // Mirror across the centre: x' = 2·cx − x. Example: width 100 gives cx 50, so
                    // x 80 becomes 20.
                    x = x - 2d * (x - center.X);
                }
                if (verticalFlip)
                {
                    y = y - 2d * (y - center.Y);
                }
            }
        }
    }

    /// <summary>
    /// Turns the string into glyph outlines in a new geometry owned by this visual. It measures the
    /// first non-whitespace glyph to find the font's side offsets and sizes the layout box from the
    /// wrap and overflow settings. It adds the text, normally or stacked, rotates vertical text,
    /// and then moves the result to match the alignment within bounds. It records FontSizeValue,
    /// LineHeight, CellDescent, TextHeightRatio, TextY, WrapHorizontal, WrapVertical and Bounds
    /// along the way.
    /// </summary>
    public void TextOut(IDrawingContext dc, string str, bool isChartFrame, GrapeCity.Drawing.Rectangle bounds, GrapeCity.Drawing.TextFormat format, bool wrap, GrapeCity.Drawing.TextAlign align, GrapeCity.Spreadsheet.Drawing.VerticalAnchor valign, GrapeCity.Spreadsheet.Drawing.TextOrientation orientation, GrapeCity.Drawing.TextOverflowType hof, GrapeCity.Drawing.TextOverflowType vof, GrapeCity.Spreadsheet.Workbook workbook)
    {
        double fontSizeInPoint = format.FontSize;
        bool vertical;
        float angle;
        // Two orientation codes count as stacked for the wrap logic, but only int.MinValue is laid
        // out by AddStackedString below.
        bool stacked = (int)orientation == int.MinValue || (int)orientation == -2147483647;
        // Codes -4166 and 90 give a 90-degree turn and -90 gives 270; every other code is laid out
        // horizontally.
        switch ((int)orientation)
        {
            case -4166:
            case 90:
                vertical = true;
                angle = 90;
                break;
            case -90:
                vertical = true;
                angle = 270;
                break;
            default:
                angle = 0;
                vertical = false;
                break;
        }
        // Returns before any geometry is created when an overflow type is set on an axis whose
        // size is zero or negative, or when the string is null or empty.
        if ((hof != 0 && bounds.Width <= 0) || (vof != 0 && bounds.Height <= 0) || string.IsNullOrEmpty(str))
            return;

        FontStyle fontStyle = format.Bold ? FontStyle.Bold : FontStyle.Regular;
        if (format.Italic)
            fontStyle |= FontStyle.Italic;
        if (format.Underline != GrapeCity.Spreadsheet.UnderlineStyle.None)
            fontStyle |= FontStyle.Underline;

        this.FontSizeValue = fontSizeInPoint;
        // Points to pixels: pt / 72 × Dpi. Example: 11 pt at 96 DPI gives about 14.67 px.
        float emSize = (float)(fontSizeInPoint / 72d * this.Dpi);
        format.GetRenderFontName(workbook, out string renderFontName);
        var wgs = ((GraphicsDrawingContext)dc).NativeGraphics;
        // Falls back to the workbook's normal-style fallback font when the native graphics does
        // not have the requested font; the check is skipped when there is no native graphics.
        if (wgs != null && !wgs.IsFontExisted(renderFontName))
        {
            renderFontName = workbook.Styles.NormalStyle.Font.Fallback().Name;
        }
        Font font = new System.Drawing.Font(renderFontName, emSize, fontStyle, GraphicsUnit.Pixel);
        var fontFamily = font.FontFamily;
        var fontHeight = font.Height;
        this.LineHeight = fontHeight;

        // Descent in pixels: font size × cell descent / em height, both read in font design units.
        this.CellDescent = font.Size * font.FontFamily.GetCellDescent(fontStyle) / font.FontFamily.GetEmHeight(fontStyle);
        var stringFormatFlags = (wrap ? default(StringFormatFlags) : StringFormatFlags.NoWrap);

        StringFormat stringFormat = new StringFormat(stringFormatFlags);
        // Wrapping keeps the real width only for non-stacked text; for stacked text wrapping keeps
        // the real height instead.
        bool floatingWidth = wrap && !stacked;
        bool fitWidth = wrap && stacked;
        bool showEllipsisX = false;
        bool showEllipsisY = false;
        // Clip and Overflow set showEllipsisX unless the width floats. Ellipsis trimming is
        // applied only when the text runs along this axis.
        switch (hof)
        {
            case TextOverflowType.Clip:
            case TextOverflowType.Overflow:
                showEllipsisX = !floatingWidth;
                break;
            case TextOverflowType.Ellipsis:
                if (!vertical)
                {
                    stringFormat.Trimming = StringTrimming.EllipsisWord;
                }
                break;
        }

        switch (vof)
        {
            case TextOverflowType.Clip:
            case TextOverflowType.Overflow:
                showEllipsisY = !fitWidth;
                break;
            case TextOverflowType.Ellipsis:
                if (vertical)
                {
                    stringFormat.Trimming = StringTrimming.EllipsisWord;
                }
                break;
        }
        float x = (float)bounds.X;
        float y = (float)bounds.Y;
        // For vertical text the two axes swap, so each wrap flag comes from the other axis's
        // setting.
        this.WrapHorizontal = vertical ? !showEllipsisY : !showEllipsisX;
        this.WrapVertical = vertical ? !showEllipsisX : !showEllipsisY;

        float Bx, By;
        bool floating = false;
        // Bx runs along the text direction and By across it, so vertical text swaps the bounds'
        // width and height.
        if (!vertical)
        {
            Bx = (float)bounds.Width;
            By = (float)bounds.Height;
        }
        else
        {
            Bx = (float)bounds.Height;
            By = (float)bounds.Width;
        }
        // Without a floating width the box is effectively unbounded along the text, capped at
        // 7680; By is uncapped the same way unless fitWidth or floating applies.
        if (!floatingWidth)
        {
            Bx = 7680;
        }
        floating = !stacked && !showEllipsisY;
        if (!fitWidth && !floating)
        {
            By = 7680;
        }
        // Infinite or oversized sizes are clamped to the same 7680 limit.
        if (float.IsInfinity(Bx) || Bx > 7680)
        {
            Bx = 7680;
        }
        if (float.IsInfinity(By) || By > 7680)
        {
            By = 7680;
        }
        var layoutRect = new RectangleF(x, y, Bx, By);
        // The geometry is registered in Geometries here, before the later early returns.
        var element = (PathGeometry)this.CreateGeometry(true);
        var path = element.Path;
        StringFormat tmp = stringFormat;
        StringAlignment aln = stringFormat.Alignment;
        // The glyph is measured with Near alignment and no wrapping, so its box offset comes from
        // the font and not from alignment.
        if (aln != StringAlignment.Near)
        {
            tmp = new StringFormat(StringFormatFlags.NoWrap);
            tmp.Alignment = StringAlignment.Near;
        }
        // Finds the first non-whitespace character; a string made only of whitespace returns here
        // without adding text.
        string leading = String.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            if (!Char.IsWhiteSpace(str[i]))
            {
                leading = str[i].ToString();
                break;
            }
        }
        if (string.IsNullOrEmpty(leading))
            return;
        // Measures the glyph, then resets the path so only the real text remains. Example: layout
        // x 10 and glyph box x 12.3 give adjustX = ceil(2.3) = 3; adjustY takes the floor of the
        // top offset.
        path.AddString(leading, fontFamily, (int)fontStyle, emSize, layoutRect, tmp);
        System.Drawing.RectangleF box = path.GetBounds();
        path.Reset();
        // A wrapping box must be at least one glyph wide, or the layout could not place even one
        // character per line.
        if (wrap && layoutRect.Width < box.Width)
        {
            layoutRect.Width = box.Width;
        }
        float adjustX = (float)System.Math.Ceiling(box.X - layoutRect.X);
        float adjustY = (float)System.Math.Floor(box.Y - layoutRect.Y);
        // tmp is disposed only when it is the new format; when it is stringFormat itself, it is
        // still needed below.
        if (tmp != stringFormat)
        {
            tmp.Dispose();
        }
        // Alignments not listed keep the format's Near default.
        switch (align)
        {
            case GrapeCity.Drawing.TextAlign.TopCenter:
            case GrapeCity.Drawing.TextAlign.MiddleCenter:
            case GrapeCity.Drawing.TextAlign.BottomCenter:
            case GrapeCity.Drawing.TextAlign.Center:
            case GrapeCity.Drawing.TextAlign.Distributed:
                stringFormat.Alignment = StringAlignment.Center;
                break;
            case GrapeCity.Drawing.TextAlign.Right:
                {
                    stringFormat.Alignment = StringAlignment.Far;
                    break;
                }
        }
        switch (valign)
        {
            case GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Middle:
                stringFormat.LineAlignment = StringAlignment.Center;
                break;
            case GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Bottom:
                stringFormat.LineAlignment = StringAlignment.Far;
                break;
        }

        // Widens the box by both side offsets and adds the top offset, capped at 7680. Example:
        // width 200 with adjustX 3 becomes 206. A box with no area left returns without text.
        layoutRect.Width = Math.Min(layoutRect.Width + adjustX * 2, 7680);
        layoutRect.Height = Math.Min(layoutRect.Height + adjustY, 7680);
        if (layoutRect.Width <= 0 || layoutRect.Height <= 0)
            return;
        // Stacked layout needs room for at least one line.
        if ((int)orientation == int.MinValue)
        {
            layoutRect.Height = Math.Max(layoutRect.Height, fontHeight);
            this.AddStackedString(path, str, isChartFrame, fontFamily, (int)fontStyle, emSize, layoutRect, stringFormat, fontHeight);
        }
        else
        {
            path.AddString(str, fontFamily, (int)fontStyle, emSize, layoutRect, stringFormat);
        }
        // TextHeightRatio is the ascent part of the font height in pixels: height × ascent / line
        // spacing, both in design units. TextY starts at the top of the layout box.
        var lineSpacingPx = fontFamily.GetLineSpacing(fontStyle);
        var asacent = fontFamily.GetCellAscent(fontStyle);
        this.TextHeightRatio = font.GetHeight() * asacent / lineSpacingPx;
        this.TextY = layoutRect.Y;
        box = path.GetBounds();
        var appliedMatrix = new Matrix();
        // Rotates about the text box centre and swaps the box's width and height. Alignment and
        // anchor trade roles because the text axis has turned. Example: Right alignment at -90
        // becomes a Top anchor, and a Bottom anchor at -90 becomes Right.
        if (vertical)
        {
            var pw = box.Width;
            var ph = box.Height;
            var w2 = pw / 2;
            var h2 = ph / 2;
            var cx = box.X + w2;
            var cy = box.Y + h2;
            appliedMatrix.RotateAt(angle, new PointF(cx, cy), MatrixOrder.Append);
            box = new RectangleF(cx - h2, cy - w2, ph, pw);
            var oldAnchor = valign;
            switch (align)
            {
                case GrapeCity.Drawing.TextAlign.TopCenter:
                case GrapeCity.Drawing.TextAlign.MiddleCenter:
                case GrapeCity.Drawing.TextAlign.BottomCenter:
                case GrapeCity.Drawing.TextAlign.Center:
                case GrapeCity.Drawing.TextAlign.Distributed:
                    valign = GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Middle;
                    break;
                case GrapeCity.Drawing.TextAlign.Right:
                    valign = (int)orientation == -90 ? GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Top : GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Bottom;
                    break;
                default:
                    valign = (int)orientation == -90 ? GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Bottom : GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Top;
                    break;
            }
            switch (oldAnchor)
            {
                case GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Middle:
                    align = GrapeCity.Drawing.TextAlign.Center;
                    break;
                case GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Bottom:
                    align = (int)orientation == -90 ? GrapeCity.Drawing.TextAlign.Right : GrapeCity.Drawing.TextAlign.Left;
                    break;
                default:
                    align = (int)orientation == -90 ? GrapeCity.Drawing.TextAlign.Left : GrapeCity.Drawing.TextAlign.Right;
                    break;
            }
        }
        // The glyph offsets follow the axis swap as well.
        if (vertical)
        {
            float z = adjustY;
            adjustY = adjustX;
            adjustX = z;
        }
        // Moves the outline back by half the measured offsets; TextY follows the same vertical
        // shift.
        appliedMatrix.Translate(-adjustX / 2, -adjustY / 2, MatrixOrder.Append);
        this.TextY += -adjustY / 2;
        var pathvalue = new GrapeCity.Drawing.Rectangle(box.X - adjustX, box.Y - adjustY, box.Right, box.Bottom);
        //Translate X
        double tx;
        // Aligns the text box inside bounds. Centre: tx = mid(bounds) − mid(text); Right matches
        // the right edges; everything else matches the left edges. Example: bounds 0–100 and text
        // 10–50 give tx = 50 − 30 = 20.
        switch (align)
        {
            case GrapeCity.Drawing.TextAlign.TopCenter:
            case GrapeCity.Drawing.TextAlign.MiddleCenter:
            case GrapeCity.Drawing.TextAlign.BottomCenter:
            case GrapeCity.Drawing.TextAlign.Center:
            case GrapeCity.Drawing.TextAlign.Distributed:
                tx = (bounds.X + bounds.Right) / 2 - (pathvalue.X + pathvalue.Right) / 2;
                break;
            case GrapeCity.Drawing.TextAlign.Right:
                tx = bounds.Right - pathvalue.Right;
                break;
            default:
                tx = bounds.X - pathvalue.X;
                break;
        }
        appliedMatrix.Translate((float)tx, 0, MatrixOrder.Append);
        pathvalue.X += tx;
        //Translate Y
        double ty;
        // Aligns vertically in the same way; Middle and Bottom also move TextY down by half or all
        // of the free height.
        switch (valign)
        {
            case GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Middle:
                ty = (bounds.Y + bounds.Bottom) / 2 - (pathvalue.Y + pathvalue.Bottom) / 2;
                this.TextY += (bounds.Height - pathvalue.Height) / 2;
                break;
            case GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Bottom:
                ty = bounds.Bottom - pathvalue.Bottom;
                this.TextY += (bounds.Height - pathvalue.Height);
                break;
            default:
                ty = bounds.Y - pathvalue.Y;
                break;
        }
        appliedMatrix.Translate(0, (float)ty, MatrixOrder.Append);
        pathvalue.Y += ty;
        // Bounds becomes the aligned text box, not the box passed in.
        this.Bounds = pathvalue;
        path.Transform(appliedMatrix);
        appliedMatrix.Dispose();
        fontFamily.Dispose();
        font.Dispose();
    }

    /// <summary>
    /// Only the space character counts as blank, and a length of 0 returns true; the caller must
    /// keep start and length within the pinned text.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute]
    unsafe private bool IsWhiteSpace(char* source, int start, int length)
    {
        char* p = source + start;
        for (int i = 0; i < length; i++)
        {
            if (*p != ' ')
                return false;
            p++;
        }
        return true;
    }

    /// <summary>
    /// Lays text out in columns given by TextStackedLayout. Each column's characters are joined
    /// with newlines so they stack top to bottom, and a blank column keeps an empty slot. Columns
    /// stop once they would fill rect.Width. Each column is then centred in a slot as wide as the
    /// widest column, and slots advance by twice that width. The caller's StringFormat is left with
    /// Center alignment.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute]
    private unsafe void AddStackedString(System.Drawing.Drawing2D.GraphicsPath target, string text, bool isChartFrame, System.Drawing.FontFamily fontFamily, int fontStyle, float emSize,
        RectangleF rect, StringFormat format, int lineHeight)
    {

        fixed (char* str = text)
        {

            int columnWidth = 0;
            List<System.Drawing.Drawing2D.GraphicsPath> columnPaths = new List<System.Drawing.Drawing2D.GraphicsPath>();
            List<RectangleF> columnBounds = new List<RectangleF>();
            StringAlignment alignment = format.Alignment;
            if (alignment != StringAlignment.Center)
                format.Alignment = StringAlignment.Center;
            StringBuilder builder = StringBuilderCache.Acquire(16);
            int arraylocation = 0;
            // Integer division: a height of 100 with lineHeight 15 allows 6 characters per column.
            int textLengthLimit = (int)rect.Height / lineHeight;
            {

                var stkl = new WindowsGraphics.TextStackedLayout(str, text.Length, isChartFrame, textLengthLimit);
                for (; ; )
                {
                    int start, length;
                    if (!stkl.MoveToNextColumn(out start, out length))
                        break;
                    if (length == 0 || IsWhiteSpace(str, start, length))
                    {
                        columnPaths.Add(null);
                        columnBounds.Add(new RectangleF());
                    }
                    else
                    {
                        builder.Append(str[start]);
                        var end = start + length;
                        ++start;
                        for (; start < end; ++start)
                        {
                            builder.Append('\n');
                            builder.Append(str[start]);
                        }
                        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                        path.AddString(builder.ToString(), fontFamily, fontStyle, emSize, rect, format);
                        builder.Clear();
                        var bounds = path.GetBounds();

                        // Columns are as wide as the widest character.
                        columnWidth = Math.Max(columnWidth, (int)Math.Round(bounds.Width, MidpointRounding.AwayFromZero));
                        columnPaths.Add(path);
                        columnBounds.Add(bounds);
                    }
                    arraylocation++;
                    // The stop test uses the widest column seen so far; while every column is
                    // blank the width is 0, and this test never ends the loop.
                    if (arraylocation * columnWidth >= rect.Width)
                        break;
                }
            }
            // Example: a column width of 12 puts columns at offsetX, +24, +48 and so on.
            int columnStep = columnWidth * 2;
            float offsetX = rect.X;
            for (int index = 0, count = columnPaths.Count; index < count; index++)
            {
                System.Drawing.Drawing2D.GraphicsPath path = columnPaths[index];
                if (path != null)
                {
                    RectangleF columnRect = columnBounds[index];
                    // Moves the column to the slot start and centres it. Example: offsetX 10,
                    // glyph box x 4, slot width 12 and glyph width 8 give dx = 10 − 4 + 2 = 8.
                    float dx = offsetX - columnRect.X + (columnWidth - columnRect.Width) / 2;
                    System.Drawing.Drawing2D.Matrix shift = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, dx, 0);
                    path.Transform(shift);
                    shift.Dispose();
                    target.AddPath(path, false);
                    path.Dispose();
                }
                offsetX += columnStep;
            }
        }
    }

    /// <summary>
    /// Resets this visual; for a chart frame whose chart object is tied to a SpreadChart, it also
    /// invalidates that chart.
    /// </summary>
    public virtual void ResetAndRefreshChart(bool deep)
    {
        Reset();
        if (SourceShape != null && SourceShape.Type == ShapeType.ChartFrame)
        {
            var chart = ((GraphicFrame)SourceShape).GraphicObject as ChartObject;
            if (chart.AssociatedObject is FarPoint.Win.Spread.Chart.SpreadChart sc)
            {
                sc.InvalidateChart(false);
            }
        }
    }

    /// <summary>
    /// Stores the shape's flips and rotation. The stored matrix is replaced only when
    /// BuildFlipMatrix returns one, so an unflipped and unrotated shape keeps its previous
    /// Transform. The text visual is rotated about the local centre and gets an extra 180 degrees
    /// for a vertical flip. During crop editing, the source image and the target picture get no 3D
    /// rotation.
    /// </summary>
    public void ApplyTransform(GrapeCity.Spreadsheet.Drawing.IShape shape, GrapeCity.Drawing.Rectangle bounds)
    {
        bool horizontalFlip = this.FlipHorizontal = shape.HorizontalFlip;
        bool verticalFlip = this.FlipVertical = shape.VerticalFlip;
        double angle = this.RotationAngle = shape.Rotation;
        var mtx = BuildFlipMatrix(horizontalFlip, verticalFlip, angle, bounds);
        if (mtx != null)
        {
            this.Transform?.Dispose();
            this.Transform = mtx;
        }
        if (this.textVisual != null)
        {
            if (verticalFlip)
                angle += 180;
            var origin = new GrapeCity.Drawing.Point(bounds.Width / 2, bounds.Height / 2);
            ((ShapeVisual)this.textVisual).ApplyTextRotation(angle, origin);
        }

        var wsd = ((GrapeCity.Spreadsheet.Drawing.Shape)shape).WorksheetDrawing;
        var ed = wsd?.ShapeEditingData;
        bool placeholder = ed != null && ed.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop;
        if (placeholder)
        {
            if (shape == ed.SourceImage || shape == ed.TargetPicture)
            {
                this.ThreeDRotation = default(GrapeCity.Spreadsheet.Drawing.Rotation);
                return;
            }
        }
        // The Rotation is built from the shape's RotationY, RotationX and RotationZ, in that
        // order.
        this.ThreeDRotation = new GrapeCity.Spreadsheet.Drawing.Rotation(shape.ThreeD.RotationY, shape.ThreeD.RotationX, shape.ThreeD.RotationZ);
    }
    /// <summary>
    /// Moves the box centre to the origin, flips, rotates, and moves back; returns null when there
    /// is no flip and no rotation. Example: bounds (0,0)-(100,50) with a horizontal flip map x to
    /// 100 − x.
    /// </summary>
    internal static System.Drawing.Drawing2D.Matrix BuildFlipMatrix(bool horizontalFlip, bool verticalFlip, double angle, GrapeCity.Drawing.Rectangle bounds)
    {
        if (horizontalFlip | verticalFlip || angle != 0)
        {
            var mx = (bounds.X + bounds.Right) * 0.5;
            var my = (bounds.Y + bounds.Bottom) * 0.5;
            System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, (float)-mx, (float)-my);
            if (horizontalFlip | verticalFlip)
            {
                mtx.Scale(horizontalFlip ? -1 : 1, verticalFlip ? -1 : 1, MatrixOrder.Append);
            }
            if (angle != 0)
            {
                mtx.Rotate((float)angle, MatrixOrder.Append);
            }
            mtx.Translate((float)mx, (float)my, MatrixOrder.Append);
            return mtx;
        }
        return null;
    }

    /// <summary>
    /// A zero angle leaves Transform and RotationAngle as they were; otherwise the text is rotated
    /// about the given point.
    /// </summary>
    private void ApplyTextRotation(double angle, GrapeCity.Drawing.Point rotation)
    {
        if (angle != 0)
        {
            var mtx = new System.Drawing.Drawing2D.Matrix();
            mtx.RotateAt((float)angle, new System.Drawing.PointF((float)rotation.X, (float)rotation.Y));
            this.Transform = mtx;
            this.RotationAngle = angle;
        }
    }

    /// <summary>
    /// The first path replaces the clip when mainBorder is true and is added to it otherwise; every
    /// later path is added to the clip.
    /// </summary>
    internal void ApplyClip(System.Drawing.Graphics g, bool mainBorder)
    {
        var list = this.Geometries;
        if (list != null)
        {
            g.SetClip(list[0].Path, mainBorder ? CombineMode.Replace : CombineMode.Union);
            {
                for (int i = 1, c = list.Count; i < c; i++)
                {
                    g.SetClip(list[i].Path, CombineMode.Union);
                }
            }
        }
    }

    #region IDisposable Members

    /// <summary>
    /// Disposal goes through ResetAndRefreshChart, so a chart tied to this visual is also
    /// invalidated.
    /// </summary>
    public void Dispose()
    {
        ResetAndRefreshChart(true);
    }

    /// <summary>
    /// Children are reset one by one before the list is cleared, so the whole tree below is
    /// released. The shape is unlinked only while its VisualElement still points here, so a newer
    /// visual already attached to the shape is left in place.
    /// </summary>
    public void Reset()
    {
        var count = ChildCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                this.children[i].Reset();
            }
            this.children.Clear();
        }
        var list = this.Geometries;
        if (list != null)
        {
            count = list.Count;
            for (int i = 0; i < count; i++)
            {
                list[i].Dispose();
            }
            this.Geometries = null;
        }
        if (this.Transform != null)
        {
            this.Transform.Dispose();
            this.Transform = null;
        }
        if (this.Snapshot != null)
        {
            this.Snapshot.Dispose();
            this.Snapshot = null;
        }
        if (this.SourceShape != null)
        {
            if (object.ReferenceEquals(this.SourceShape.VisualElement, this))
            {
                this.SourceShape.VisualElement = null;
            }
        }
    }
    #endregion

    /// <summary>
    /// Never reused for printing. On screen it needs a GraphicsDrawingContext whose DpiX equals
    /// Dpi; a text child is accepted at any DPI.
    /// </summary>
    public bool IsCompatible(IDrawingContext dc)
    {
        if (dc.IsPrinting)
        {
            return false;
        }
        var wvtdc = dc as GraphicsDrawingContext;
        return wvtdc != null && (wvtdc.DpiX == this.Dpi || IsTextOfParent());
    }

    /// <summary>
    /// Always returns false, so this visual draws no text through this method.
    /// </summary>
    public bool DrawText(IDrawingContext dc, TextDocument txt, GrapeCity.Drawing.Rectangle textboxRect)
    {
        return false;
    }

    /// <summary>
    /// Copies the list into a new array; Geometries must not be null when this is called.
    /// </summary>
    public GrapeCity.Spreadsheet.Drawing.IGeometry[] GetGeometries()
    {
        return this.Geometries.ToArray();
    }
}
