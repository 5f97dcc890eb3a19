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

        public double Left => Bounds.Left;

        public double Top => Bounds.Top;

        public double Width => Bounds.Width;

        public double Height => Bounds.Height;

        public void Unselect() => WorksheetDrawing?.Deselect(this);
    }
}
