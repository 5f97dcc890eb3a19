using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Shapes grouped into one.</summary>
    public class GroupShape : Shape, IGroupShape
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

        public bool ContainsSelectedChild() => items.Exists(s => s.Selected);

        /// <summary>The shapes of the group that are selected.</summary>
        public Shape[] GetSelectedChilds() => items.FindAll(s => s.Selected).ToArray();

        public IShapes GroupItems => new ShapeList(items);

        IShapes IGroupShape.GroupItems => GroupItems;

        IShapes IShapeBase.GroupItems => GroupItems;
    }
}
