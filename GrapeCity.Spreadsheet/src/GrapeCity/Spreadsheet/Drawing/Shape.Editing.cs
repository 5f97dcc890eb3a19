using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>What the shape editor asks of a shape: how it may be moved, sized, rotated, selected and edited, its fill and outline.</summary>
    public partial class Shape : IShapeConnectionSites
    {
        /// <summary>The fill the shape paints with; <see cref="Brush.Group"/> takes the fill of its group; null = none set.</summary>
        public Brush Brush { get; set; }

        /// <summary>The outline the shape paints with; <see cref="Pen.GroupPen"/> takes the outline of its group; null = none set.</summary>
        public Pen Pen { get; set; }

        /// <summary>The paths of a free-form shape (its points, relative to the sheet), or null for a preset shape.</summary>
        public FreeFormBuilder Geometry { get; set; }

        /// <summary>The fill that paints: the shape's own, or the nearest group's for a shape that takes its group's fill.</summary>
        public Brush GetInheritedBrush()
        {
            var brush = Brush;
            for (var parent = Parent as Shape; brush == Brush.Group && parent != null; parent = parent.Parent as Shape)
                brush = parent.Brush;
            return brush == Brush.Group ? null : brush;
        }

        /// <summary>The directions the shape may be sized in (a note box and a connector only as a whole, a form control too).</summary>
        public virtual SizeAdjustmentDirection CanSize { get; set; } = SizeAdjustmentDirection.Horizontal | SizeAdjustmentDirection.Vertical;

        /// <summary>How the shape may be moved (freely; a shape in a chart sheet's chart only inside the chart).</summary>
        public virtual Moving CanMove { get; set; } = Moving.Free;

        /// <summary>True for shapes that turn: not note boxes, charts or form controls.</summary>
        public virtual bool CanRotate => !(this is CellNote) && !(this is GraphicFrame) && !(this is FormControls.ControlShape);

        /// <summary>True when the shape may be selected with others (a note box is selected alone).</summary>
        public bool CanMultipleSelect => !(this is CellNote);

        /// <summary>True when the shape's text can be edited, false when it is locked; null when the shape has no text.</summary>
        public bool? CanEditText => IsSupportedText() && !(this is GroupShape) ? !(LockedText && WorksheetDrawing?.Worksheet.ProtectionMode == ProtectionMode.Sheet) : (bool?)null;

        /// <summary>True for shapes whose points can be edited (preset and free-form shapes, not pictures, groups, charts, notes or controls).</summary>
        public bool CanEditPoints => !(this is Picture || this is GroupShape || this is GraphicFrame || this is CellNote || this is ConnectionShape || this is FormControls.ControlShape);

        /// <summary>True when the shape can be cut or copied to the clipboard (a note box cannot).</summary>
        public bool IsClipboardSupport() => !(this is CellNote);

        /// <summary>True when a click runs something (the shape's hyperlink) instead of selecting the shape.</summary>
        public bool IsAssignedAction() => Hyperlink != null;

        /// <summary>True when the user interacts with the shape while it is selected (a form control is edited as a shape then).</summary>
        public bool IsSelectedInteractionSupported => !(this is FormControls.ControlShape);

        /// <summary>True while the shape is edited (text, points, crop...).</summary>
        public bool IsEditing => IsEditingText || (WorksheetDrawing?.ShapeEditingData?.Shape == this);

        /// <summary>Starts editing the points of the shape: its geometry goes to the editing state as a builder.</summary>
        public void EditPoints()
        {
            var drawing = Root.WorksheetDrawing;
            if (drawing == null || !CanEditPoints) return;
            drawing.StartAction(new[] { this }, ShapeEditingData.ShapeEditingType.EditPoints);
            drawing.ShapeEditingData.Builder = FreeFormBuilder.FromShape(this, Bounds, false, false);
        }

        /// <summary>Turns the shape to <paramref name="rotation"/> degrees (kept in [0, 360)); with <paramref name="notify"/> the sheet repaints it.</summary>
        public void SetRotation(double rotation, bool notify, bool displayFormulas, bool rightToLeft, bool keepChildren)
        {
            Rotation = GeometryHelper.ToPositiveDegree(rotation);
            if (notify) WorksheetDrawing?.Worksheet.WorkbookSet?.UIManager?.NotifyShapeChanged(WorksheetDrawing.Worksheet, new ShapeEventArgs(this, ShapeChangeType.ShapeUpdated));
        }

        private double[] adjustValues;

        /// <summary>The value of one of the shape's geometry adjustments (a rounded rectangle's corner: a share of its shorter side).</summary>
        public double GetAdjustValue(int index)
        {
            if (adjustValues != null && index < adjustValues.Length) return adjustValues[index];
            return AutoShapeType == AutoShapeType.RoundedRectangle && index == 0 ? 1.0 / 6 : 0;
        }

        public void SetAdjustValue(int index, double value)
        {
            if (adjustValues == null || adjustValues.Length <= index) System.Array.Resize(ref adjustValues, index + 1);
            adjustValues[index] = value;
        }

        /// <summary>The handles that change the shape's geometry (a rounded rectangle has one: its corner).</summary>
        public IShapeAdjustHandles AdjustHandles
        {
            get
            {
                var list = new List<ShapeAdjustHandle>();
                if (AutoShapeType == AutoShapeType.RoundedRectangle)
                    list.Add(new ShapeAdjustHandle(this, ShapeAdjustHandleType.Vertex, 0, 0, 0.5, -1, 0, 0));
                return new AdjustHandleList(list);
            }
        }

        private sealed class AdjustHandleList : IShapeAdjustHandles
        {
            private readonly List<ShapeAdjustHandle> items;

            internal AdjustHandleList(List<ShapeAdjustHandle> items) { this.items = items; }

            public int Count => items.Count;

            public ShapeAdjustHandle this[int index] => items[index];
        }

        /// <summary>The connectors joined to the shape at either end.</summary>
        public IReadonlyArray<ConnectionShape> Connectors
        {
            get
            {
                var drawing = Root.WorksheetDrawing;
                var list = drawing == null ? new List<ConnectionShape>()
                    : drawing.OfType<ConnectionShape>().Where(c => c.BeginConnectedShape == this || c.EndConnectedShape == this).ToList();
                return new ConnectorArray(list);
            }
        }

        /// <summary>The number of connection sites: the middles of the four sides (see <see cref="GetConnectionSiteLocation"/>).</summary>
        int IShapeConnectionSites.Count => 4;

        /// <summary>
        /// Where a connection site of the shape lies in <paramref name="bounds"/>: 0 top, 1 left, 2 bottom, 3 right
        /// (the middles of the sides), turned with the shape when <paramref name="applyRotation"/>.
        /// </summary>
        public Point GetConnectionSiteLocation(int site, Rectangle bounds, bool applyRotation)
        {
            double cx = bounds.X + bounds.Width / 2, cy = bounds.Y + bounds.Height / 2;
            Point p;
            switch (((site % 4) + 4) % 4)
            {
                case 0: p = new Point(cx, bounds.Top); break;
                case 1: p = new Point(bounds.Left, cy); break;
                case 2: p = new Point(cx, bounds.Bottom); break;
                default: p = new Point(bounds.Right, cy); break;
            }
            if (HorizontalFlip) p = new Point(2 * cx - p.X, p.Y);
            if (VerticalFlip) p = new Point(p.X, 2 * cy - p.Y);
            return applyRotation && Rotation != 0 ? GeometryHelper.Rotate(new Point(cx, cy), p, GeometryHelper.ToRadians(Rotation)) : p;
        }

        /// <summary>The shapes that show a selection frame for this one: the selected shapes of a group, or the shape itself.</summary>
        public Shape[] GetSelectionShapes()
        {
            if (this is GroupShape g)
            {
                var children = g.Items.Where(s => s.Selected).ToArray();
                if (children.Length > 0) return children;
            }
            return new[] { this };
        }

        /// <summary>The shape's text with how it sits in the shape (margins in pixels, anchoring, wrapping), or null without text.</summary>
        public TextDocument TextDocument
        {
            get
            {
                if (!IsSupportedText() || string.IsNullOrEmpty(Text)) return null;
                var f = (ShapeTextFrame)TextFrame;
                const double pixelsPerPoint = 96.0 / 72.0;
                var body = new TextBodyProperties
                {
                    InsetLeft = f.MarginLeft * pixelsPerPoint,
                    InsetTop = f.MarginTop * pixelsPerPoint,
                    InsetRight = f.MarginRight * pixelsPerPoint,
                    InsetBottom = f.MarginBottom * pixelsPerPoint,
                    VerticalAnchor = f.VerticalAlignment == VerticalAlignment.Center ? VerticalAnchor.Center
                        : f.VerticalAlignment == VerticalAlignment.Bottom ? VerticalAnchor.Bottom : VerticalAnchor.Top,
                    HorizontalCenter = f.HorizontalAlignment == HorizontalAlignment.Center,
                    WrapText = !f.AutoSize,
                    HorizontalOverflow = f.HorizontalOverflow ? TextOverflowType.Overflow : TextOverflowType.Clip,
                    VerticalOverflow = f.VerticalOverflow ? TextOverflowType.Overflow : TextOverflowType.Clip,
                    VerticalText = f.Orientation,
                };
                return new TextDocument(Text, body, TextFont);
            }
        }

        /// <summary>The pixels (at zoom 1) a point may miss a line or connector by and still hit it.</summary>
        private const double HitTolerance = 3;

        /// <summary>
        /// What the point (x, y) hits of the shape laid out in <paramref name="bounds"/> at <paramref name="scale"/>: the
        /// shape (its turned rectangle; for a connector or line, near its line), or nothing (transparent).
        /// </summary>
        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle bounds, double scale)
        {
            if (!Visible) return HitTestInfo.Transparent;
            var center = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            var p = Rotation != 0 ? GeometryHelper.Rotate(center, new Point(x, y), -GeometryHelper.ToRadians(Rotation)) : new Point(x, y);
            double tolerance = HitTolerance * (scale > 0 ? scale : 1);
            bool hit;
            if (this is ConnectionShape || AutoShapeType == AutoShapeType.Line)
            {
                double x1 = HorizontalFlip ? bounds.Right : bounds.Left, y1 = VerticalFlip ? bounds.Bottom : bounds.Top;
                double x2 = HorizontalFlip ? bounds.Left : bounds.Right, y2 = VerticalFlip ? bounds.Top : bounds.Bottom;
                hit = DistanceToSegment(p.X, p.Y, x1, y1, x2, y2) <= tolerance;
            }
            else
            {
                var r = bounds;
                r.Inflate(tolerance, tolerance);
                hit = r.Contains(p.X, p.Y);
            }
            return hit ? new HitTestInfo((int)GrapeCity.Native.HitTestNative.Inside, this) : HitTestInfo.Transparent;
        }

        private static double DistanceToSegment(double px, double py, double x1, double y1, double x2, double y2)
        {
            double dx = x2 - x1, dy = y2 - y1, len = dx * dx + dy * dy;
            double t = len == 0 ? 0 : System.Math.Max(0, System.Math.Min(1, ((px - x1) * dx + (py - y1) * dy) / len));
            double cx = x1 + t * dx - px, cy = y1 + t * dy - py;
            return System.Math.Sqrt(cx * cx + cy * cy);
        }

        /// <summary>The rectangle the shape's text goes in: <paramref name="bounds"/> less the text frame's margins (points) at <paramref name="scale"/>.</summary>
        public Rectangle GetTextRectangle(Rectangle bounds, double scale)
        {
            var f = (ShapeTextFrame)TextFrame;
            double k = 96.0 / 72.0 * (scale > 0 ? scale : 1);
            double left = bounds.Left + f.MarginLeft * k, top = bounds.Top + f.MarginTop * k;
            double right = System.Math.Max(left, bounds.Right - f.MarginRight * k), bottom = System.Math.Max(top, bounds.Bottom - f.MarginBottom * k);
            return new Rectangle(left, top, right, bottom);
        }

        /// <summary>The tip shown over a part of a chart: the part's kind and, for a series or its labels, the series.</summary>
        public string GetToolTip(Charts.ChartHitTestResult hitTestResult)
        {
            if (hitTestResult == null) return GetHyperlink()?.ScreenTip;
            string text = hitTestResult.Type.ToString();
            if (hitTestResult.Series != null) text += " \"" + hitTestResult.Series + "\"";
            if (hitTestResult.Index >= 0) text += " " + (hitTestResult.Index + 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
            return text;
        }

        /// <summary>The radius (pixels at the context's zoom) of the marks of a shape's points.</summary>
        private const double PointRadius = 4;

        /// <summary>
        /// The outlines a selection frame follows for the shape in <paramref name="bounds"/>: a free-form's paths (with their
        /// points), else the shape's rectangle; <paramref name="pointRadius"/> is the size of the point marks.
        /// </summary>
        public IGeometry[] GetSelectionGeometries(IDrawingContext context, Rectangle bounds, out double pointRadius)
        {
            pointRadius = PointRadius * (context?.ZoomScale ?? 1.0);
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            var points = new List<System.Drawing.PointF>();
            var builder = Geometry != null ? FreeFormBuilder.FromShape(this, bounds, false, false) : null;
            if (builder != null && builder.PathCount > 0)
            {
                for (int p = 0; p < builder.PathCount; p++)
                {
                    var nodes = builder.GetNodes(p, out int count, false);
                    path.StartFigure();
                    for (int i = 1; i < count; i++)
                    {
                        var a = nodes[i - 1].Location;
                        var b = nodes[i].Location;
                        if (nodes[i].SegmentType == SegmentType.Curve && nodes[i].Control1.HasValue && nodes[i].Control2.HasValue)
                            path.AddBezier((float)a.X, (float)a.Y, (float)nodes[i].Control1.Value.X, (float)nodes[i].Control1.Value.Y,
                                (float)nodes[i].Control2.Value.X, (float)nodes[i].Control2.Value.Y, (float)b.X, (float)b.Y);
                        else
                            path.AddLine((float)a.X, (float)a.Y, (float)b.X, (float)b.Y);
                    }
                    if (builder.GetNodes(p, out int all, true).Length > count) path.CloseFigure();
                    foreach (var n in nodes) points.Add(new System.Drawing.PointF((float)n.Location.X, (float)n.Location.Y));
                }
            }
            else
            {
                path.AddRectangle(new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
            }
            return new IGeometry[] { new ShapeGeometry(Type, path, points.Count > 0 ? points.ToArray() : null) };
        }

        private sealed class ConnectorArray : IReadonlyArray<ConnectionShape>
        {
            private readonly List<ConnectionShape> items;

            internal ConnectorArray(List<ConnectionShape> items) { this.items = items; }

            public int Length => items.Count;

            public ConnectionShape this[int index] => items[index];

            public IEnumerator<ConnectionShape> GetEnumerator() => items.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
