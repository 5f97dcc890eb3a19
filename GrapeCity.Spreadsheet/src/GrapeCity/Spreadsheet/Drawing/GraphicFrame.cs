using System.Collections.Generic;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The shape that holds a graphic object (a chart, a slicer) on a sheet.</summary>
    public class GraphicFrame : Shape, ICompositeShape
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

        /// <summary>The shapes drawn on the object (a chart's own shapes): those of the sheet whose parent is the frame.</summary>
        private List<Shape> Children()
        {
            var list = new List<Shape>();
            if (WorksheetDrawing == null) return list;
            for (int i = 0; i < WorksheetDrawing.Count; i++)
                if (WorksheetDrawing[i].Parent == this) list.Add(WorksheetDrawing[i]);
            return list;
        }

        public int Count => Children().Count;

        IShape ICompositeShape.this[int index] => Children()[index];

        public bool ContainsSelectedChild() => Children().Exists(s => s.Selected);

        public Shape[] GetSelectedChilds() => Children().FindAll(s => s.Selected).ToArray();

        /// <summary>Paints the object the frame holds (a chart, a slicer) and its border, then the shapes drawn on it.</summary>
        public override void Paint(Workbook workbook, IDrawingContext context, Rectangle bounds)
        {
            var associated = GraphicObject?.AssociatedObject;
            if (associated != null)
            {
                associated.PaintCore(workbook, context, bounds);
                associated.PaintBorder(workbook, context, bounds);
            }
            foreach (var s in Children())
                if (s.Visible) s.Paint(workbook, context, CalculateRect(context, s, bounds, context?.ZoomScale ?? 1));
        }
    }
}
