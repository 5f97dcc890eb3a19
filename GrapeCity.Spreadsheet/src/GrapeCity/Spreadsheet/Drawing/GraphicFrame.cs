using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The shape that holds a graphic object (a chart, a slicer) on a sheet.</summary>
    public class GraphicFrame : Shape
    {
        public GraphicFrame(WorksheetDrawing drawing, GraphicObject graphic)
            : base(drawing, ShapeType.GraphicFrame)
        {
            GraphicObject = graphic;
            if (graphic != null) graphic.Parent = this;
        }

        public GraphicObject GraphicObject { get; }

        /// <summary>The frame's place and size in sheet pixels (zoom 1); setting one moves the anchors, the other three stay.</summary>
        public double Left
        {
            get => Bounds.Left;
            set { var r = Bounds; r.X = value; SetBounds(r); }
        }

        public double Top
        {
            get => Bounds.Top;
            set { var r = Bounds; r.Y = value; SetBounds(r); }
        }

        public double Width
        {
            get => Bounds.Width;
            set { var r = Bounds; r.Width = value; SetBounds(r); }
        }

        public double Height
        {
            get => Bounds.Height;
            set { var r = Bounds; r.Height = value; SetBounds(r); }
        }

        private void SetBounds(Rectangle rectangle) => WorksheetDrawing?.UpdateDrawingObjectAnchorPoints(this, ref rectangle);

        public void Unselect() => WorksheetDrawing?.Deselect(this);
    }
}
