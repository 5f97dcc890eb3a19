using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A shape painted through a drawing context.</summary>
    public partial class Shape
    {
        /// <summary>Paints the shape's fill (its own or its group's) and outline over <paramref name="bounds"/>.</summary>
        public override void Paint(Workbook workbook, IDrawingContext context, Rectangle bounds)
        {
            if (context == null || !Visible) return;
            context.DrawRectangle(GetInheritedBrush(), Pen, bounds);
        }
    }
}
