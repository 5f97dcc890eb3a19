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

        /// <summary>The bounds of the object on the sheet, from its anchors.</summary>
        public Rectangle Bounds => WorksheetDrawing?.GetRectangle(StartAnchorPoint, EndAnchorPoint) ?? Rectangle.Empty;
    }
}
