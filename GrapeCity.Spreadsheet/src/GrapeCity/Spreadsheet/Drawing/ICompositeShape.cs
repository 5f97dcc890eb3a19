using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A shape made of child shapes (a group).</summary>
    public interface ICompositeShape
    {
        int Count { get; }

        IShape this[int index] { get; }

        bool ContainsSelectedChild();

        /// <summary>The child shapes that are selected.</summary>
        Shape[] GetSelectedChilds();

        /// <summary>The bounds of a child, in the coordinates of <paramref name="bounds"/> (the composite's bounds) at <paramref name="zoom"/>.</summary>
        Rectangle CalculateRect(IDrawingContext context, DrawingObject child, Rectangle bounds, double zoom);

        void Paint(Workbook workbook, IDrawingContext context, Rectangle bounds);
    }
}
