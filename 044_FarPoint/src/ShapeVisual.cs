/*
 * Builds and holds the GDI+ drawing geometry for one spreadsheet shape or its text frame, and
 * answers mouse hit tests against it. TextOut turns a run of text into glyph paths stored as a
 * ShapeGeometry, aligned and possibly rotated inside the given bounds. ApplyTransform records
 * flip, rotation and 3-D tilt, which HitTest later uses to map a point into the shape's own frame.
 * Visuals form a tree in which AddChild and the TextVisualElement setter set Parent, and
 * IsTextElement depends on that link. The geometry list, transform matrix and hit bitmap belong to
 * each visual and are released by Reset, which ReleaseResources and Dispose call.
 */
using GrapeCity.Native;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.Text;
using FarPoint.Win.Spread.Chart;
using Brush = GrapeCity.Drawing.Brush;
using Pen = GrapeCity.Drawing.Pen;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Font = GrapeCity.Spreadsheet.Font;

/// <summary>
/// Implements IVisualShape over GraphicsPath geometries; children and the text element must be
/// ShapeVisual instances, because AddChild, TextVisualElement and HitTest cast them to ShapeVisual.
/// </summary>
internal class ShapeVisual : IVisualShape, IDisposable
{
    /// <summary>
    /// Starts with capacity 0; Reset resets every child first and then clears the list.
    /// </summary>
    private List<IVisualShape> _children;

    /// <summary>
    /// Distance in pixels by which a text element's path bounds are inflated in HitTest, so a click
    /// up to 8 units outside the glyphs still counts as a hit.
    /// </summary>
    internal const int HitMargin = 8;
    private IVisualShape _textVisualElement;

    private static readonly System.Drawing.Pen _platformPen = new System.Drawing.Pen(SystemBrushes.Control, (float)HitMargin - 1);

    internal IntPtr nativeHandle;
    /// <summary>
    /// Null until CreateGeometry or AddGeometry first runs; HitTest and ApplyClip treat null as
    /// nothing drawn, and Reset disposes each entry and sets the list back to null.
    /// </summary>
    internal List<ShapeGeometry> geometries;

    /// <summary>
    /// Set once in the constructor: false only when a non-null shape finds a chart through
    /// FindChartShape(false).
    /// </summary>
    private readonly bool isNotChartShape;

    /// <summary>
    /// Scale starts at 1 and Dpi defaults to 96, the usual screen DPI; a null shape counts as not a
    /// chart shape.
    /// </summary>
    public ShapeVisual(Shape shape, double dpi = 96d)
    {
        Scale = 1d;
        Dpi = dpi;
        Shape = shape;
        _children = new List<IVisualShape>(0);
        if (shape != null && shape.FindChartShape(false) != null)
        {
            isNotChartShape = false;
            return;
        }
        isNotChartShape = true;
    }

    #region Properties

    internal Shape Shape { get; private set; }

    internal bool IsNotChartShape => isNotChartShape;

    /// <summary>
    /// Top of the text layout after TextOut applies its bearing and vertical alignment shifts, in
    /// the same coordinates as Bounds.
    /// </summary>
    internal double TextY { get; set; }

    /// <summary>
    /// Set by TextOut to the font's pixel height scaled by ascent over line spacing, so it measures
    /// only the ascent part of one line.
    /// </summary>
    internal double LineHeight { get; set; }

    internal Matrix Transform { get; set; }

    internal double Rotation { get; set; }

    internal bool FlipHorizontal { get; set; }

    internal bool FlipVertical { get; set; }

    internal Bitmap HitBitmap { get; set; }

    internal Point BitmapOffset { get; set; }

    internal double Scale { get; set; }

    internal double Dpi { get; set; }

    public int FontHeight { get; set; }

    public double FontSize { get; set; }

    public double FontDescent { get; set; }

    /// <summary>
    /// True only when geometries exist and the shape's pen is visible and has a brush; a visual
    /// with no geometry never reports a stroke, even when its pen is visible.
    /// </summary>
    public bool HasVisibleStroke
    {
        get
        {
            if (geometries != null)
            {
                var pen = this.Shape?.Pen;
                return pen != null && pen.Visible && pen.Brush != null;
            }
            return false;
        }
    }

    public bool ClipX { get; set; }

    public bool ClipY { get; set; }

    public Effect[] Effects { get; set; }

    public bool IsHidden { get; set; }

    public GeometryFillMode FillMode { get; set; }

    public Rotation ThreeDRotation { get; set; }
    #endregion Properties
    public bool DpiAwareness { get; set; } = true;

    /// <summary>
    /// True only when there is a shape and it sets RequireTextSharpness.
    /// </summary>
    public bool IsSupportedText()
    {
        if (this.Shape != null && Shape.RequireTextSharpness)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when there is no shape, no text document, or no rich text; otherwise true only
    /// if the runs form one unbroken span with a single font. For example, runs (0,5,F) and (5,3,F)
    /// pass, while a second run starting at 6 or using another font fails.
    /// </summary>
    public bool IsSupportRotatedText(GrapeCity.Spreadsheet.IWorkbook workbook)
    {
        var shape = this.Shape;
        if (shape == null)
            return true;

        var content = shape.TextDocument;
        if (content == null)
            return true;

        // The workbook must be a Workbook instance, or this cast throws InvalidCastException.
        var doc = content.ToRichText((Workbook)workbook);

        if (doc == null)
            return true;
        int cnt = doc.RunCount;
        int index, length;
        Font gf;

        // A lone run must start at 0 and cover the whole text.
        if (cnt == 1)
        {
            doc.GetRun(0, out index, out length, out gf);
            if (index != 0 || length != doc.Text.Length)
                return false;
        }
        else
        {
            bool bCheck = true;
            doc.GetRun(0, out index, out length, out gf);
            for (int i = 1; i < cnt; i++)
            {
                int tmpIndex, tmpLength;
                Font tmpF;
                doc.GetRun(i, out tmpIndex, out tmpLength, out tmpF);
                // Each following run must start exactly where the span covered so far ends, and
                // its font must equal the first run's font.
                if (tmpIndex != (index + length) || !tmpF.Equals(gf))
                {
                    bCheck = false;
                    break;
                }

                // Growing length keeps index + length at the end of the span covered so far.
                length += tmpLength;
            }

            if (!bCheck)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Sets the owner in every case and creates the list on first use; with putIntoList false the
    /// geometry is returned detached, and the caller can add it later through AddGeometry.
    /// </summary>
    public IGeometry CreateGeometry(bool putIntoList)
    {
        var geometry = new ShapeGeometry();
        geometry.Owner = this;

        if (geometries == null)
            geometries = new List<ShapeGeometry>();
        if (putIntoList)
            geometries.Add(geometry);

        return geometry;
    }

    public void AddGeometry(IGeometry geometry)
    {
        if (geometries == null)
            geometries = new List<ShapeGeometry>();

        // The geometry must be a ShapeGeometry, or the cast throws.
        geometries.Add((ShapeGeometry)geometry);
    }

    /// <summary>
    /// The item must be a ShapeVisual. Scale and Dpi are copied when the child is added, so later
    /// changes to the parent's values do not reach it.
    /// </summary>
    public void AddChild(GrapeCity.Drawing.IVisualShape item)
    {
        _children.Add(item);
        ((ShapeVisual)item).Parent = this;

        // Set DPI info to child (textframe)
        ((ShapeVisual)item).Scale = Scale;
        ((ShapeVisual)item).Dpi = Dpi;
    }

    /// <summary>
    /// Text elements test against the inflated bounds of their glyph path in the caller's
    /// coordinates. Other shapes first map the point into the unrotated, unflipped shape frame.
    /// With no own geometry, the test recurses through the children; otherwise each geometry is
    /// tested for fill, for stroke, and then for shadow or reflection effects.
    /// </summary>
    public bool HitTest(double x, double y, Shape shape, Rectangle rect)
    {
        if (IsTextElement())
        {
            if (geometries == null)
                return false;

            // Only the first geometry is checked, because TextOut puts all glyphs into one path.
            var textPath = geometries[0].Path;
            RectangleF bounds = textPath.GetBounds();
            bounds.Inflate(HitMargin, HitMargin);
            return bounds.Contains((float)x, (float)y);
        }

        // Undoes the shape's rotation and flips around the centre of rect, so the later tests can
        // compare against untransformed paths.
        Normalize(ref x, ref y, shape, rect);
        if (geometries == null)
        {
            // If no shape geometry, auto shape is drawn with textelement
            // so check textelement
            if (ChildCount > 0)
            {
                for (int i = 0; i < this.ChildCount; i++)
                {
                    var child = this[i] as ShapeVisual;
                    var childShape = child.Shape;
                    if (childShape != null)
                    {
                        // Pictures and OLE objects are tested against their PictureBrush, which
                        // means a cast to Picture; other shapes use the inherited brush.
                        var brush = childShape.Type == ShapeType.Picture || childShape.Type == ShapeType.OleObject
                            ? ((Picture)childShape).PictureBrush : childShape.GetInheritedBrush();
                        // True when the child has a fill mode other than NoFill and a visible,
                        // non-empty brush; it is passed on below as the fill flag.
                        var stroke = child.FillMode != GeometryFillMode.NoFill && brush != null && brush != GrapeCity.Drawing.Brush.Empty && brush.Visible;

                        // rect is replaced by each child's own bounds, so nested tests and the
                        // geometry tests below use that child's rectangle.
                        rect = child.Bounds;

                        if (child.geometries == null)
                        {
                            if (child.ChildCount > 0)
                            {
                                // Recurses into grandchildren; a child with neither geometry nor
                                // children is skipped.
                                if (child.HitTest(x, y, child.Shape, rect))
                                    return true;
                            }
                        }
                        else
                        {
                            foreach (var g in child.geometries)
                            {
                                var path = g.Path;
                                RectangleF bounds = path.GetBounds();
                                // Paths larger than 7680 in either direction, the same cap TextOut
                                // uses, fall back to the pixel test on HitBitmap; this return ends
                                // the whole test, and any remaining geometries are not tested.
                                if (bounds.Width > 7680f || bounds.Height > 7680f)
                                    return HitTestShapeBitmap(x, y);

                                if (HitTestShapeGeometry(g.Path, stroke && g.FillMode != GeometryFillMode.NoFill, x, y, child.FlipVertical, child.FlipHorizontal, child.Rotation, child.ThreeDRotation, childShape, rect, rect, this.Effects, Bounds))
                                    return true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            bool flipV = FlipVertical, flipH = FlipHorizontal;
            double r = Rotation;
            Rotation rotation = ThreeDRotation;

            // shape must be non-null here, because its Type is read directly.
            var brush = shape.Type == ShapeType.Picture || shape.Type == ShapeType.OleObject
                            ? ((Picture)shape).PictureBrush
                            : shape.GetInheritedBrush();

            foreach (var geometry in geometries)
            {
                var path = geometry.Path;
                RectangleF bounds = path.GetBounds();
                if (bounds.Width > 7680f || bounds.Height > 7680f)
                    return HitTestShapeBitmap(x, y);

                bool hasFill = geometry.FillMode != GeometryFillMode.NoFill && brush != null && brush != GrapeCity.Drawing.Brush.Empty && brush.Visible;
                // Works on a clone so that ApplyTransform leaves the stored path unchanged; the
                // clone is disposed on both exits below.
                var clone = path.Clone() as GraphicsPath;
                SpreadDrawingContext.ApplyTransform(ref clone, flipV, flipH, r, rotation, rect, Bounds, false);
                // At least three points are needed before a path can enclose any area to fill.
                var path_visible = hasFill && clone.PointCount > 2 && clone.IsVisible((float)x, (float)y);
                // The outline is tested only for geometries that have Stroke set.
                if (path_visible
                || geometry.Stroke && HitTestWithPen(clone, x, y, shape, rect))
                {
                    clone.Dispose();
                    return true;
                }
                clone.Dispose();

                // Passes the untransformed path, because HitTestShapeGeometry applies its own
                // transform and offset; Rectangle.Empty makes the reflection axis come from the
                // shape's bottom edge.
                if (HitTestShapeGeometry(path, hasFill, x, y, flipV, flipH, r, rotation, shape, rect, Bounds, Effects, Rectangle.Empty))
                    return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Maps the point into the bitmap through BitmapOffset and reports a hit on any pixel whose
    /// alpha is not zero. With offset (10,20), the point (15.7,23.2) reads pixel (5,3), because the
    /// int cast truncates toward zero.
    /// </summary>
    private bool HitTestShapeBitmap(double x, double y)
    {
        var img = HitBitmap;
        if (img != null)
        {
            int imageX = (int)(x - BitmapOffset.X);
            int imageY = (int)(y - BitmapOffset.Y);
            int w = img.Width;
            int h = img.Height;

            if (imageX >= 0 && imageY >= 0 && imageX < w && imageY < h)
            {
                if (img.GetPixel(imageX, imageY).A != 0)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests only the drop shadow and reflection images of a path, while the caller tests the shape
    /// itself; it returns false when effects is null.
    /// </summary>
    private bool HitTestShapeGeometry(GraphicsPath path, bool fill, double x, double y, bool flipV, bool flipH, double r, Rotation rotation,
        Shape shape, Rectangle shape_rect, Rectangle alignment_rect, Effect[] effects, Rectangle textbounds)
    {
        bool hit = false;
        var clone = path.Clone() as GraphicsPath;
        // Flips and rotates about shape_rect and then moves the path by the rect's origin, which
        // places the clone in the same space as the reflection test.
        SpreadDrawingContext.ApplyTransform(ref clone, flipV, flipH, r, rotation, shape_rect, shape_rect, false);

        Matrix m = new Matrix();
        m.Translate((float)shape_rect.X, (float)shape_rect.Y);
        clone.Transform(m);
        m.Dispose();

        if (effects != null)
        {
            ReflectionEffect reflection = null;
            OuterShadowEffect shadow = null;
            int cnt2 = effects.Length;
            GraphicsPath shadowPath = null;
            for (int j = 0; j < cnt2; j++)
            {
                // If the array holds several reflection or shadow effects, the last of each kind
                // wins.
                if (effects[j] is ReflectionEffect)
                    reflection = effects[j] as ReflectionEffect;
                else if (effects[j] is OuterShadowEffect)
                    shadow = effects[j] as OuterShadowEffect;
            }

            if (shadow != null)
            {
                Rectangle childTextRect = shape_rect;
                // The shadow starts from the raw path points, which the code below transforms.
                PointF[] points = path.PathPoints;

                // For a rotated shape, the bounding box of the rotated rect is taken, and the
                // points are flipped and rotated about its centre.
                if (r != 0) // rotate Bound rect
                {
                    var bounds = GeometryHelper.Rotate(shape_rect, r * Math.PI / 180);
                    GeometryHelper.MinMax(bounds, out double minX, out double maxX, out double minY, out double maxY);
                    childTextRect = new Rectangle(minX, minY, maxX, maxY);
                    float cx = (float)(minX + maxX) / 2f;
                    float cy = (float)(minY + maxY) / 2f;

                    // rotate points
                    var t = new Matrix(1, 0, 0, 1, -cx, -cy);
                    t.Scale(flipH ? -1 : 1, flipV ? -1 : 1, MatrixOrder.Append);
                    t.Rotate((float)r, MatrixOrder.Append);
                    t.Translate(cx, cy, MatrixOrder.Append);
                    t.TransformPoints(points);
                    t.Dispose();
                }

                // A shadow that rotates with the shape is built from a path that TryTransformPath
                // makes without flip or rotation, with the revolution passed as 360 minus the
                // value. Otherwise, only the revolution is applied to the points built above.
                if (shadow.RotateWithShape)
                {
                    SpreadDrawingContext.TryTransformPath(this, false, false, 0, new Rotation(0, 0, 0), Bounds, Bounds, false, out GraphicsPath gPath, true);

                    points = SpreadDrawingContext.TransformShadowPoints(gPath.PathPoints, new Rotation(rotation.Latitude, rotation.Longitude, 360 - rotation.Revolution), Bounds, childTextRect, shadow, Scale, r, flipV, flipH);
                }
                else
                {
                    points = SpreadDrawingContext.TransformShadowPoints(points, new Rotation(0, 0, rotation.Revolution), Bounds, childTextRect, shadow, Scale, rotation.Revolution, flipV, flipH);
                }

                // Reuses the source path's point types, so the shadow keeps the same segment
                // structure; this requires the point counts to match.
                var types = path.PathTypes;
                shadowPath = new GraphicsPath(points, types);

                if ((fill && shadowPath.IsVisible((float)x, (float)y)) || HitTestWithPen(shadowPath, x, y, shape, shape_rect))
                {
                    hit = true;
                }
            }

            // The reflection is tested only when the shadow did not hit.
            if (!hit && reflection != null)
            {
                double yPos = shape_rect.Bottom;
                if (r != 0)
                {
                    var bounds = GeometryHelper.Rotate(shape_rect, r * Math.PI / 180);
                    GeometryHelper.MinMax(bounds, out double minX, out double maxX, out double minY, out double maxY);
                    yPos = maxY;
                }
                // The mirror axis is the text bounds height when that is positive, otherwise the
                // shape's bottom or rotated maximum Y, plus the reflection distance. With a bottom
                // of 100 and distance 4, the axis is y = 104, and a point at 110 is tested against
                // the source near 98.
                double sy = (textbounds.Height > 0 ? textbounds.Height : yPos) + reflection.Distance;

                // Translating by -sy, flipping Y and translating back mirrors the path about the
                // horizontal line y = sy.
                Matrix m2 = new Matrix();
                m2.Translate(0, (float)-sy);
                m2.Scale(1, -1, MatrixOrder.Append);
                m2.Translate(0, (float)sy, MatrixOrder.Append);
                GraphicsPath reflectionPath = (GraphicsPath)clone.Clone();
                reflectionPath.Transform(m2);

                if ((fill && reflectionPath.IsVisible((float)x, (float)y)) || HitTestWithPen(reflectionPath, x, y, shape, shape_rect))
                {
                    reflectionPath.Dispose();
                    hit = true;
                }
                else
                {
                    reflectionPath.Dispose();

                    // The shadow is mirrored as well, so the reflection of the shadow can also
                    // take the hit.
                    if (shadowPath != null) // reflection+shadow
                    {
                        shadowPath.Transform(m2);

                        if ((fill && shadowPath.IsVisible((float)x, (float)y)) || HitTestWithPen(shadowPath, x, y, shape, shape_rect))
                        {
                            hit = true;
                        }
                    }
                }
                m2.Dispose();
            }
        }

        clone.Dispose();

        return hit;
    }

    /// <summary>
    /// Tests the path outline when the pen is visible, when this visual has no fill, or when the
    /// shape's brush is missing or empty. The tolerance pen is the pen width, or 1 with no pen,
    /// plus 2 for chart elements and 16 otherwise; a 0.75 pen on an ordinary shape gives a width of
    /// 16.75. The cheap check against the inflated bounds runs before IsOutlineVisible.
    /// </summary>
    private bool HitTestWithPen(GraphicsPath path, double x, double y, Shape shape, Rectangle rect)
    {
        var pen = shape.Pen;
        bool isPenHittest = (pen != null && pen.Visible) || this.FillMode == GeometryFillMode.NoFill;

        if (!isPenHittest)
        {
            var brush = shape.Brush;
            if (brush == null || brush == GrapeCity.Drawing.Brush.Empty)
                isPenHittest = true;
        }
        if (isPenHittest)
        {
            // A non-null result marks a chart element, which gets the tighter tolerance.
            var chartHitTestResult = ChartHitTestResult.FromElement(shape);
            float exp = chartHitTestResult != null ? 2 : 16;
            float width = (pen == null ? 1 : (float)pen.Width) + exp;

            var bounds = path.GetBounds();
            bounds.Inflate(width, width);

            float flex_width = (float)x;
            float flex_height = (float)y;
            bool pres;
            if (bounds.Contains(flex_width, flex_height))
            {
                System.Drawing.Pen tempPen = new System.Drawing.Pen(System.Drawing.SystemBrushes.Control, width);
                pres = path.IsOutlineVisible(flex_width, flex_height, tempPen);
                tempPen.Dispose();
                return pres;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when the parent's TextVisualElement is this very instance; the TextVisualElement
    /// setter is what sets Parent.
    /// </summary>
    internal bool IsTextElement()
    {
        var parent = Parent;
        return parent != null && parent.TextVisualElement == this;
    }

    internal bool IsTextElementShape()
    {
        return IsTextElement();
    }

    public GrapeCity.Drawing.IVisualShape this[int index]
    {
        get
        {
            return _children[index];
        }
    }

    #region IVisualShape::Interface

    public int ChildCount
    {
        get { return _children.Count; }
    }

    public Rectangle Bounds { get; set; }

    public Brush Fill { get; set; }

    public Pen Stroke { get; set; }

    public GrapeCity.Drawing.IVisualShape Parent { get; private set; }

    public GrapeCity.Drawing.IVisualShape TextVisualElement
    {
        get
        {
            return this._textVisualElement;
        }
        // value must be a non-null ShapeVisual, because it is cast and its Parent is set.
        set
        {
            this._textVisualElement = value;
            ((ShapeVisual)(this._textVisualElement)).Parent = this;
        }
    }
    public bool ClipToBounds { get; set; }

    public bool AntiAlias { get; set; }

    /// <summary>
    /// Incompatible with printing and with any context that is not a SpreadDrawingContext;
    /// otherwise compatible when the context DPI equals Dpi exactly, or always for a text element.
    /// </summary>
    public bool IsCompatible(IDrawingContext context)
    {
        if (context.IsPrinting)
            return false;

        var drawingContext = context as SpreadDrawingContext;
        return drawingContext != null && (drawingContext.DpiX == Dpi || IsTextElementShape());
    }

    /// <summary>
    /// Always returns false, leaving text drawing to other code.
    /// </summary>
    public bool DrawText(IDrawingContext context, TextDocument document, Rectangle bounds)
    {
        return false;
    }

    /// <summary>
    /// Copies the list into a new array; geometries must already exist.
    /// </summary>
    public IGeometry[] GetGeometries()
    {
        IGeometry[] result = geometries.ToArray();
        return result;
    }
    #endregion

    /// <summary>
    /// Rotates the point about the centre of rect, measured from the rect's origin, so x and y are
    /// expected in local coordinates. The angle is negated when exactly one flip is set, and the
    /// point is then mirrored across the centre; with a width of 100, flipH maps x = 30 to 70. Text
    /// elements instead add 180° for a vertical flip and skip the mirroring. Nothing changes when
    /// the shape is not an IShape.
    /// </summary>
    private void Normalize(ref double x, ref double y, Shape shape, Rectangle rect, bool is_text_element = false)
    {
        var pivot = new Point(rect.Width / 2d, rect.Height / 2d);

        if (shape is IShape compatShape)
        {
            bool flipH = compatShape.HorizontalFlip;
            bool flipV = compatShape.VerticalFlip;

            double r;
            if (is_text_element)
            {
                r = compatShape.Rotation + (flipV ? 180 : 0);
            }
            else if (flipH ^ flipV)
            {
                r = -compatShape.Rotation;
            }
            else
            {
                r = compatShape.Rotation;
            }
            var p = GeometryHelper.Rotate(pivot, new Point(x, y), r * Math.PI / 180);

            x = p.X;
            y = p.Y;

            if (!is_text_element)
            {
                if (flipH)
                    x = x - ((x - pivot.X) * 2);
                if (flipV)
                    y = y - ((y - pivot.Y) * 2);
            }
        }
    }

    /// <summary>
    /// Lays text into bounds as a single glyph path in a new geometry added to the list. It also
    /// sets Bounds, TextY, LineHeight, FontHeight, FontSize, FontDescent, ClipX and ClipY. It
    /// returns with no geometry when the text is null or empty, or when a bounds dimension is zero
    /// or less on an axis that does not overflow.
    /// </summary>
    public void TextOut(IDrawingContext context, string text, bool wordWrap, Rectangle bounds, TextFormat font, bool includeTrailingSpace, TextAlign textAlign
        , VerticalAnchor verticalAlign, TextOrientation orientation, TextOverflowType overflowH, TextOverflowType overflowV, Workbook workbook)
    {
        double textSize = font.FontSize;
        bool vertical = false;
        float rotation;
        // Vertical and Rotate90Degree both turn the text 90°, Rotate270Degree turns it 270°, and
        // every other orientation, Stacked included, is laid out horizontally.
        switch (orientation)
        {
            case TextOrientation.Vertical:
            case TextOrientation.Rotate90Degree:
                {
                    vertical = true;
                    rotation = 90;
                    break;
                }
            case TextOrientation.Rotate270Degree:
                {
                    vertical = true;
                    rotation = 270;
                    break;
                }

            default:
                {
                    rotation = 0;
                    vertical = false;
                    break;
                }
        }
        if ((overflowH != TextOverflowType.Overflow && bounds.Width <= 0)
            || (overflowV != TextOverflowType.Overflow && bounds.Height <= 0)
            || string.IsNullOrEmpty(text))
            return;

        var fontStyle = font.Bold ? FontStyle.Bold : FontStyle.Regular;
        if (font.Italic) fontStyle |= FontStyle.Italic;
        if (font.Underline != TextUnderline.None) fontStyle |= FontStyle.Underline;

        FontSize = textSize;
        // Converts points to pixels: at 96 DPI an 11 pt font becomes 11 / 72 × 96 ≈ 14.67 px.
        float fontSize = (float)(textSize / 72 * Dpi);

        var renderFontName = font.GetRenderFontName(workbook, out var _);
        var wg = ((SpreadDrawingContext)context).NativeGraphics;
        // Falls back to the Fallback of the normal style's font when the render font is not
        // installed; the check is skipped when there is no NativeGraphics.
        if (wg != null && !wg.IsFontExisted(renderFontName))
        {
            var ns = workbook.Styles.NormalStyle;
            var renderFont = ns.Font;
            renderFont = renderFont.Fallback();
            renderFontName = renderFont.Name;
        }
        var gdiFont = new System.Drawing.Font(renderFontName, fontSize, fontStyle, GraphicsUnit.Pixel);
        var gdiFontFamily = gdiFont.FontFamily;
        var gdiLineHeight = gdiFont.Height;
        FontHeight = gdiLineHeight;

        // The em size in pixels times the ratio of descent to em height, both in font design
        // units.
        FontDescent = gdiFont.Size * gdiFontFamily.GetCellDescent(fontStyle) / gdiFontFamily.GetEmHeight(fontStyle);
        // When includeTrailingSpace is false the format gets NoWrap; when it is true the default
        // flags allow wrapping.
        var format = new StringFormat(includeTrailingSpace ? default(StringFormatFlags) : StringFormatFlags.NoWrap);

        var wrapFlag = false;
        var overflowflag = false;
        // Visible and Overflow set wrapFlag only when includeTrailingSpace is false. Flow adds
        // word ellipsis trimming along the line direction: horizontally for normal text, and
        // through the vertical switch below for rotated text.
        switch (overflowH)
        {
            case TextOverflowType.Visible:
            case TextOverflowType.Overflow:
                wrapFlag = !includeTrailingSpace;
                break;
            case TextOverflowType.Flow:
                if (!vertical)
                    format.Trimming = StringTrimming.EllipsisWord;
                break;
        }

        switch (overflowV)
        {
            case TextOverflowType.Visible:
            case TextOverflowType.Overflow:
                overflowflag = true;
                break;
            case TextOverflowType.Flow:
                if (vertical)
                    format.Trimming = StringTrimming.EllipsisWord;
                break;
        }

        float x = (float)bounds.X;
        float y = (float)bounds.Y;
        // The clip axes swap for vertical text, because its layout runs along the other axis
        // before rotation.
        ClipX = vertical ? !overflowflag : !wrapFlag;
        ClipY = vertical ? !wrapFlag : !overflowflag;
        float width, height;
        // Vertical text is laid out in a rect with width and height swapped and then rotated into
        // place.
        if (!vertical)
        {
            width = (float)bounds.Width;
            height = (float)bounds.Height;
        }
        else
        {
            width = (float)bounds.Height;
            height = (float)bounds.Width;
        }

        // Without includeTrailingSpace the line width is effectively unlimited, capped at 7680,
        // and overflowing text gets a 7680 height; the next two checks cap infinite or larger
        // values the same way.
        if (!includeTrailingSpace)
            width = 7680f;
        if (overflowflag)
            height = 7680f;

        if (float.IsInfinity(width) || width > 7680f)
            width = 7680f;
        if (float.IsInfinity(height) || height > 7680f)
            height = 7680f;

        var layoutRect = new RectangleF(x, y, width, height);

        // The geometry is added to the list here, so the returns below leave an empty geometry
        // behind.
        var vg = (ShapeGeometry)CreateGeometry(true);
        var path = vg.Path;

        // Measuring with Near alignment and no wrapping gives the glyph offset from the layout
        // origin without any centring shift.
        var testStringFormat = format;
        var alignment = format.Alignment;
        if (alignment != StringAlignment.Near)
        {
            testStringFormat = new StringFormat(StringFormatFlags.NoWrap);
            testStringFormat.Alignment = StringAlignment.Near;
        }
        // The first non-whitespace character is measured to find the gap between the layout origin
        // and the ink; text that is all whitespace returns here.
        var testString = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            if (!char.IsWhiteSpace(text[i]))
            {
                testString = char.ToString(text[i]);
                break;
            }
        }

        if (string.IsNullOrEmpty(testString)) return;
        path.AddString(testString, gdiFontFamily, (int)fontStyle, fontSize, layoutRect, testStringFormat);
        var boundsOfTesting = path.GetBounds();
        path.Reset();

        // When wrapping is allowed and the rect is narrower than one glyph, it is widened to fit
        // that glyph.
        if (includeTrailingSpace && layoutRect.Width < boundsOfTesting.Width)
            layoutRect.Width = boundsOfTesting.Width;

        // The left bearing is rounded up and the top gap rounded down; ink at x + 2.3 gives
        // baseLineX = 3.
        var baseLineX = (float)Math.Ceiling(boundsOfTesting.X - layoutRect.X);
        var baseLineY = (float)Math.Floor(boundsOfTesting.Y - layoutRect.Y);

        if ((object)testStringFormat != (object)format)
            testStringFormat.Dispose();

        // Justify, Distributed and the other centred modes are all laid out as centred.
        switch (textAlign)
        {
            case TextAlign.Center:
            case TextAlign.Justify:
            case TextAlign.Distributed:
            case TextAlign.CenterContinuousSelection:
            case TextAlign.JustifyLow:
                format.Alignment = StringAlignment.Center;
                break;
            case TextAlign.Right:
                format.Alignment = StringAlignment.Far;
                break;
        }

        switch (verticalAlign)
        {
            case VerticalAnchor.Middle:
                format.LineAlignment = StringAlignment.Center;
                break;
            case VerticalAnchor.Bottom:
                format.LineAlignment = StringAlignment.Far;
                break;
        }

        // Adds the bearing on both sides of the width and the top gap to the height, each capped
        // at 7680.
        layoutRect.Width = System.Math.Min(layoutRect.Width + baseLineX * 2f, 7680f);
        layoutRect.Height = System.Math.Min(layoutRect.Height + baseLineY, 7680f);
        if (layoutRect.Width <= 0 || layoutRect.Height <= 0)
            return;

        if (orientation == TextOrientation.Stacked)
        {
            // Stacked text gets at least one line of height, so DrawStackedText computes at least
            // one row.
            layoutRect.Height = System.Math.Max(layoutRect.Height, gdiLineHeight);
            DrawStackedText(path, text, wordWrap, gdiFontFamily, (int)fontStyle, fontSize, layoutRect, format, gdiLineHeight);
        }
        else
        {
            path.AddString(text, gdiFontFamily, (int)fontStyle, fontSize, layoutRect, format);
        }

        var lineSpacing = gdiFontFamily.GetLineSpacing(fontStyle);
        var ascent = gdiFontFamily.GetCellAscent(fontStyle);

        LineHeight = gdiFont.GetHeight() * ascent / lineSpacing;
        TextY = layoutRect.Y;
        boundsOfTesting = path.GetBounds();
        var t = new Matrix();
        // Rotates about the centre of the ink bounds and swaps their width and height around that
        // centre. Ink 40×10 centred at (50,20) becomes a rect at (45,0) sized 10×40.
        if (vertical)
        {
            float bw = boundsOfTesting.Width;
            float bh = boundsOfTesting.Height;
            var cx = bw / 2;
            var cy = bh / 2;
            var px = boundsOfTesting.X + cx;
            var py = boundsOfTesting.Y + cy;
            t.RotateAt(rotation, new PointF(px, py), MatrixOrder.Append);

            boundsOfTesting = new RectangleF(px - cy, py - cx, bh, bw);

            // After rotation, the horizontal alignment acts as the vertical anchor and the anchor
            // acts as the horizontal alignment, with the direction set by 90° or 270°.
            VerticalAnchor originVal = verticalAlign;
            switch (textAlign)
            {
                case TextAlign.Center:
                case TextAlign.Justify:
                case TextAlign.Distributed:
                case TextAlign.CenterContinuousSelection:
                case TextAlign.JustifyLow:
                    verticalAlign = VerticalAnchor.Middle;
                    break;
                case TextAlign.Right:
                    verticalAlign = (orientation == TextOrientation.Rotate270Degree) ? VerticalAnchor.Top : VerticalAnchor.Bottom;
                    break;
                default:
                    verticalAlign = (orientation == TextOrientation.Rotate270Degree) ? VerticalAnchor.Bottom : VerticalAnchor.Top;
                    break;
            }

            switch (originVal)
            {
                case VerticalAnchor.Middle:
                    textAlign = TextAlign.Center;
                    break;
                case VerticalAnchor.Bottom:
                    textAlign = (orientation == TextOrientation.Rotate270Degree) ? TextAlign.Right : TextAlign.Left;
                    break;
                default:
                    textAlign = (orientation == TextOrientation.Rotate270Degree) ? TextAlign.Left : TextAlign.Right;
                    break;
            }
        }

        // The bearings swap along with the axes for vertical text.
        if (vertical)
        {
            float temp = baseLineY;
            baseLineY = baseLineX;
            baseLineX = temp;
        }
        // Shifts the path back by half of each bearing, and shifts TextY by the same vertical
        // amount.
        t.Translate(-baseLineX / 2, -baseLineY / 2, MatrixOrder.Append);
        TextY += -baseLineY / 2;

        // The ink bounds widened by the bearings; alignment below is computed against this box.
        var bb = new Rectangle(boundsOfTesting.X - baseLineX, boundsOfTesting.Y - baseLineY, boundsOfTesting.Right, boundsOfTesting.Bottom);

        // Moves bb so its centre, right edge or left edge lines up with bounds, depending on the
        // alignment.
        double dx;
        switch (textAlign)
        {
            case TextAlign.Center:
            case TextAlign.Justify:
            case TextAlign.Distributed:
            case TextAlign.CenterContinuousSelection:
            case TextAlign.JustifyLow:
                dx = ((bounds.X + bounds.Right) / 2) - ((bb.X + bb.Right) / 2);
                break;
            case TextAlign.Right:
                dx = bounds.Right - bb.Right;
                break;
            default:
                dx = bounds.X - bb.X;
                break;
        }
        t.Translate((float)dx, 0, MatrixOrder.Append);
        bb.X += dx;

        // Moves bb vertically in the same way, and TextY follows, so it tracks the aligned text.
        double dy;
        switch (verticalAlign)
        {
            case VerticalAnchor.Middle:
                dy = ((bounds.Y + bounds.Bottom) / 2) - ((bb.Y + bb.Bottom) / 2);
                break;
            case VerticalAnchor.Bottom:
                dy = bounds.Bottom - bb.Bottom;
                break;
            default:
                dy = bounds.Y - bb.Y;
                break;
        }
        t.Translate(0, (float)dy, MatrixOrder.Append);
        bb.Y += dy;
        TextY += dy;

        // Bounds becomes the aligned box, and the path is transformed once by the accumulated
        // rotation and translations.
        this.Bounds = bb;
        path.Transform(t);
        t.Dispose();


        // Only the font objects are disposed; the path lives on inside the geometry.
        gdiFontFamily.Dispose();
        gdiFont.Dispose();
    }

    /// <summary>
    /// True when every character in [index, index + length) is a plain space, including when length
    /// is 0; tabs and other whitespace count as content.
    /// </summary>
    [SecuritySafeCritical]
    private unsafe bool is_empty_col(char* a, int index, int length)
    {
        for (int end = index + length; index < end; index++)
        {
            if (a[index] != ' ')
                return false;
        }
        return true;
    }

    /// <summary>
    /// Splits text into columns with TextStackedLayout, using as many rows as whole lines fit in
    /// the layout height. Each column's characters are joined with newlines, so AddString stacks
    /// one character per line, centred. Columns are placed left to right with a step of twice the
    /// widest column, and empty columns keep their slot. Columns stop when the layout runs out or
    /// their count times the widest width reaches the layout width.
    /// </summary>
    [SecuritySafeCritical]
    private unsafe void DrawStackedText(GraphicsPath graphicsPath, string text, bool includeTrailingSpace
        , FontFamily fontFamily, int fontStyle, float fontSize, RectangleF layoutRect, StringFormat format, int lineHeight)
    {
        int colMaxWidth = 0;
        List<GraphicsPath> paths = new List<GraphicsPath>();
        List<RectangleF> boundses = new List<RectangleF>();

        StringAlignment a = format.Alignment;
        // Centring keeps each stacked character in the middle of its column.
        if (a != StringAlignment.Center)
        {
            format.Alignment = StringAlignment.Center;
        }

        StringBuilder builder = GrapeCity.CalcEngine.StringBuilderCache.Acquire(16);

        int colCnt = 0;
        // Integer division drops partial rows: a height of 100 with an 18 px line gives 5 rows.
        int rowCnt = (int)layoutRect.Height / lineHeight;
        // Pins the string so the layout and is_empty_col can read characters through the pointer.
        fixed (char* a1 = text)
        {
            WindowsGraphics.TextStackedLayout layout = new WindowsGraphics.TextStackedLayout(a1, text.Length, includeTrailingSpace, rowCnt);
            do
            {
                if (!layout.MoveToNextColumn(out int beginIndex, out int length))
                    break;

                if (length == 0 || is_empty_col(a1, beginIndex, length))
                {
                    paths.Add(null);
                    boundses.Add(default);
                }
                else
                {
                    builder.Append(a1[beginIndex]);
                    int endIndex = beginIndex + length;
                    for (++beginIndex; beginIndex < endIndex; beginIndex++)
                    {
                        builder.Append('\n');
                        builder.Append(a1[beginIndex]);
                    }

                    var path = new GraphicsPath();
                    path.AddString(builder.ToString(), fontFamily, fontStyle, fontSize, layoutRect, format);
                    // The cached builder is cleared after each column, so the next column starts
                    // empty.
                    builder.Clear();

                    var bounds = path.GetBounds();
                    colMaxWidth = Math.Max(colMaxWidth, (int)Math.Round(bounds.Width, MidpointRounding.AwayFromZero));
                    paths.Add(path);
                    boundses.Add(bounds);
                }
                colCnt++;
            } while (colCnt * colMaxWidth < layoutRect.Width);
        }

        int colSpacing = colMaxWidth * 2;

        float layoutX = layoutRect.X;
        for (var i = 0; i < paths.Count; i++)
        {
            var path = paths[i];
            if (path != null)
            {
                var bounds = boundses[i];
                // Centres a column inside a slot of colMaxWidth at layoutX: with colMaxWidth 12, a
                // column 8 wide with ink at X = 3 and layoutX = 10, dx = 10 − 3 + 2 = 9, so the
                // ink starts at 12.
                float dx = layoutX - bounds.X + (colMaxWidth - bounds.Width) / 2;
                var m = new Matrix(1, 0, 0, 1, dx, 0);
                path.Transform(m);
                m.Dispose();
                graphicsPath.AddPath(path, false);
                path.Dispose();
            }
            layoutX += colSpacing;
        }
    }


    /// <summary>
    /// Calls Reset and then, for chart shapes, looks up the associated SpreadChart; the shape must
    /// be a GraphicFrame whose GraphicObject is a ChartObject.
    /// </summary>
    public virtual void ReleaseResources(bool removeStuff)
    {
        Reset();
        if (Shape != null && Shape.Type == ShapeType.Chart)
        {
            var chartObj = (Shape as GraphicFrame).GraphicObject as ChartObject;
            var c = (chartObj.AssociatedObject as SpreadChart);
            if (c != null)
            {
                c.m_z(false);
            }
        }
    }

    /// <summary>
    /// Copies the shape's flips and rotation into the properties and builds a matrix about the
    /// centre of customBounds; when there is no flip or rotation, the existing Transform is kept.
    /// The text element gets the rotation plus 180° for a vertical flip, about the centre of the
    /// bounds' size.
    /// </summary>
    public void ApplyTransform(IShape shape, Rectangle customBounds)
    {
        bool flipH = FlipHorizontal = shape.HorizontalFlip;
        bool flipV = FlipVertical = shape.VerticalFlip;
        double r = Rotation = shape.Rotation;
        Matrix transformMatrix = CreateFlipRotateMatrix(flipH, flipV, r, customBounds);
        if (transformMatrix != null)
        {
            this.Transform?.Dispose();
            this.Transform = transformMatrix;
        }

        if (_textVisualElement != null)
        {
            if (flipV)
                r += 180;
            var pivot = new Point(customBounds.Width / 2d, customBounds.Height / 2d);
            ((ShapeVisual)_textVisualElement).SetTextRotation(r, pivot);
        }

        // Add extra tilt info for 3Dscene rotation
        // But it should not be added if object is source or target image on changing picture
        // because extra tilt is already applied for the target image and was backuped into the source image.
        var ws = ((Shape)shape).WorksheetDrawing;
        // During picture editing, the source and target images keep no 3-D tilt.
        var data = ws?.ShapeEditingData;
        if (data != null && data.EditingType == ShapeEditingData.ShapeEditingType.Picture)
        {
            if (shape == data.SourceImage || shape == data.TargetPicture)
            {
                ThreeDRotation = default(Rotation); // no rotation
                return;
            }
        }
        // RotationY fills Latitude, RotationX fills Longitude and RotationZ fills Revolution,
        // matching the order HitTestShapeGeometry reads them.
        ThreeDRotation = new Rotation(shape.ThreeD.RotationY, shape.ThreeD.RotationX, shape.ThreeD.RotationZ);
    }

    /// <summary>
    /// Translates the centre to the origin, scales by −1 for each flip, rotates by r degrees and
    /// translates back; it returns null when there is nothing to apply. With bounds from (0,0) to
    /// (100,50), the centre is (50,25) and flipH maps x = 10 to 90.
    /// </summary>
    internal static Matrix CreateFlipRotateMatrix(bool flipH, bool flipV, double r, Rectangle bounds)
    {
        if (flipH || flipV || r != 0)
        {
            // should follow the anchor.center
            var cx = (bounds.X + bounds.Right) * .5;
            var cy = (bounds.Y + bounds.Bottom) * .5;
            var m = new Matrix(1, 0, 0, 1, (float)-cx, (float)-cy);
            if (flipH || flipV)
                m.Scale(flipH ? -1 : 1, flipV ? -1 : 1, MatrixOrder.Append);
            if (r != 0)
                m.Rotate((float)r, MatrixOrder.Append);
            m.Translate((float)cx, (float)cy, MatrixOrder.Append);
            return m;
        }
        return null;
    }

    /// <summary>
    /// A zero angle leaves the previous Transform and Rotation as they were.
    /// </summary>
    private void SetTextRotation(double r, Point pivot)
    {
        if (r != 0)
        {
            var m = new Matrix();
            m.RotateAt((float)r, new PointF((float)pivot.X, (float)pivot.Y));
            Transform = m;
            Rotation = r;
        }
    }

    /// <summary>
    /// The first geometry replaces or joins the current clip, depending on isReplace, and the rest
    /// are joined to it; the clip is unchanged when there is no geometry.
    /// </summary>
    internal void ApplyClip(System.Drawing.Graphics graphics, bool isReplace)
    {
        var childGeometries = geometries;
        if (childGeometries != null)
        {
            var path = childGeometries[0].Path;
            graphics.SetClip(path, isReplace ? CombineMode.Replace : CombineMode.Union);
            var childCountTemp = childGeometries.Count;
            for (int i = 1; i < childCountTemp; i++)
            {
                graphics.SetClip(childGeometries[i].Path, CombineMode.Union);
            }

        }
    }

    #region IDisposable overrides

    public void Dispose()
    {
        ReleaseResources(true);
    }
    #endregion

    #region overrides

    /// <summary>
    /// Resets children recursively and clears them, then disposes the geometries, transform and hit
    /// bitmap. Shape.VisualElement is cleared only while it still points here, so a newer visual
    /// registered on the shape is left in place.
    /// </summary>
    public void Reset()
    {
        var childCount = ChildCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                this._children[i].Reset();
            }
            this._children.Clear();
        }

        var childGeometries = geometries;
        if (childGeometries != null)
        {
            childCount = childGeometries.Count;
            for (int i = 0; i < childCount; i++)
            {
                childGeometries[i].Dispose();
            }

            geometries = null;
        }

        if (Transform != null)
        {
            Transform.Dispose();
            Transform = null;
        }

        if (HitBitmap != null)
        {
            HitBitmap.Dispose();
            HitBitmap = null;
        }

        if (Shape != null && Shape.VisualElement == this)
            Shape.VisualElement = null;
    }
    #endregion
}
