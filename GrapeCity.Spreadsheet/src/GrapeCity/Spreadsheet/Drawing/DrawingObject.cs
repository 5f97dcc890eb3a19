using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// An object drawn on a sheet: anchored at two cell corners, named, shown or hidden, locked, selected, and
    /// part of a group or not.
    /// </summary>
    public abstract class DrawingObject : IDrawingObject
    {
        protected DrawingObject(WorksheetDrawing drawing)
        {
            WorksheetDrawing = drawing;
            Visible = true;
            Locked = true;
            PrintObject = true;
            Placement = Placement.MoveAndSize;
        }

        public WorksheetDrawing WorksheetDrawing { get; internal set; }

        public string Name { get; set; }

        public bool Visible { get; set; }

        public bool Locked { get; set; }

        public bool LockedText { get; set; } = true;

        public bool PrintObject { get; set; }

        public bool Enabled { get; set; } = true;

        public Placement Placement { get; set; }

        public AnchorPoint StartAnchorPoint { get; set; }

        public AnchorPoint EndAnchorPoint { get; set; }

        /// <summary>The group the object is in, or null.</summary>
        public DrawingObject Parent { get; internal set; }

        public DrawingObject Root => Parent == null ? this : Parent.Root;

        public DrawingObject LogicalParent => Parent;

        public DrawingObject LogicalRoot => Root;

        /// <summary>True while the object is on its sheet.</summary>
        public bool IsAlive => WorksheetDrawing != null;

        /// <summary>True for an object of the earlier grid (a note box, a form control of the legacy kind).</summary>
        public bool IsLegacy { get; set; }

        public double Rotation { get; set; }

        public bool ShowRotation => Rotation != 0;

        public bool HorizontalFlip { get; set; }

        public bool VerticalFlip { get; set; }

        public bool Selected { get; private set; }

        /// <summary>Data a host keeps with the object.</summary>
        public object Data { get; set; }

        /// <summary>What paints the object, kept by the host.</summary>
        public object VisualElement { get; set; }

        /// <summary>Selects the object (adding it to the selection when <paramref name="add"/>).</summary>
        public void Select(bool add)
        {
            WorksheetDrawing?.Select(this, add);
        }

        internal void SetSelected(bool value) => Selected = value;

        public virtual void Delete() => WorksheetDrawing?.Remove(this);

        /// <summary>
        /// The chart frame the object is or is in (the object itself counts with <paramref name="includeSelf"/>), or null.
        /// </summary>
        public Shape FindChartShape(bool includeSelf)
        {
            for (var o = includeSelf ? this : Parent; o != null; o = o.Parent)
                if (o is GraphicFrame g && g.GraphicObject is Charts.ChartObject) return g;
            return null;
        }

        /// <summary>
        /// The rectangle of <paramref name="child"/> (an object inside this one: a group's shape, a chart's shape) when
        /// this object is laid out in <paramref name="bounds"/>: the child keeps its place and share of this object's anchors.
        /// </summary>
        public virtual Rectangle CalculateRect(IDrawingContext context, DrawingObject child, Rectangle bounds, double zoom)
        {
            if (child == null || WorksheetDrawing == null) return bounds;
            var own = Bounds;
            var c = WorksheetDrawing.GetRectangle(child.StartAnchorPoint, child.EndAnchorPoint);
            double sx = own.Width > 0 ? bounds.Width / own.Width : zoom, sy = own.Height > 0 ? bounds.Height / own.Height : zoom;
            double x = bounds.X + (c.X - own.X) * sx, y = bounds.Y + (c.Y - own.Y) * sy;
            return new Rectangle(x, y, x + c.Width * sx, y + c.Height * sy);
        }

        /// <summary>Paints the object laid out in <paramref name="bounds"/> through <paramref name="context"/>; a plain object paints nothing.</summary>
        public virtual void Paint(Workbook workbook, IDrawingContext context, Rectangle bounds)
        {
        }

        /// <summary>What the point (x, y) hits of the object laid out in <paramref name="bounds"/>: the object (within its rectangle), or nothing.</summary>
        public virtual HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle bounds, double scale)
        {
            if (!Visible) return HitTestInfo.Transparent;
            return bounds.Contains(x, y) ? new HitTestInfo((int)GrapeCity.Native.HitTestNative.Inside, this) : HitTestInfo.Transparent;
        }

        /// <summary>The scrolling form control (list box, scroll bar, spinner) the object is, or null.</summary>
        public FormControls.ScrollableControl GetScrollableControl() => (this as FormControls.ControlShape)?.Control as FormControls.ScrollableControl;

        /// <summary>The bounds of the object on the sheet, from its anchors.</summary>
        public Rectangle Bounds => WorksheetDrawing?.GetRectangle(StartAnchorPoint, EndAnchorPoint) ?? Rectangle.Empty;
    }
}
