/*
 * Contract for painting one cell rectangle in a chosen layer through a painting context.
 */
using System.Drawing;
using FarPoint.Win.Spread.CellType;

internal interface ICellPainter
{
    void Paint(IPaintingContext context, Rectangle bounds, CellPaintLayer layer);
}
