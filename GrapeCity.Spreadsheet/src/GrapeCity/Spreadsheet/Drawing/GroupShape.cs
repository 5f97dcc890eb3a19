using System.Collections.Generic;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Shapes grouped into one.</summary>
    public class GroupShape : Shape, IGroupShape, ICompositeShape
    {
        private readonly List<Shape> items = new List<Shape>();

        public GroupShape(WorksheetDrawing drawing)
            : base(drawing, ShapeType.AutoShape)
        {
        }

        public IList<Shape> Items => items;

        public void Add(Shape shape)
        {
            shape.Parent = this;
            items.Add(shape);
        }

        public int Count => items.Count;

        IShape ICompositeShape.this[int index] => items[index];

        public bool ContainsSelectedChild() => items.Exists(s => s.Selected);

        /// <summary>Paints the visible shapes of the group, each where it lies in the group laid out in <paramref name="bounds"/>.</summary>
        public override void Paint(Workbook workbook, IDrawingContext context, Rectangle bounds)
        {
            foreach (var s in items)
                if (s.Visible) s.Paint(workbook, context, CalculateRect(context, s, bounds, context?.ZoomScale ?? 1));
        }

        /// <summary>The shapes of the group that are selected.</summary>
        public Shape[] GetSelectedChilds() => items.FindAll(s => s.Selected).ToArray();

        public IShapes GroupItems => new ShapeList(items);

        IShapes IGroupShape.GroupItems => GroupItems;

        IShapes IShapeBase.GroupItems => GroupItems;
    }
}
