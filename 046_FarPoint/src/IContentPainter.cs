using System.Drawing;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// Paints a shape (for example an edge line) as the content of a cell.
/// </summary>
internal interface IContentPainter
{
    void PaintCellContent(IPaintingContext context, Rectangle r, Shape2 shape);
}
