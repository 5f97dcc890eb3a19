/*
 * Painting contract that receives a context, cell bounds, and a PaintPhase of Background, Content
 * or Overlay.
 */
using FarPoint.Win.Spread.CellType;
using System.Drawing;

internal interface ICellPainter
{
    void PaintPhase(IPaintingContext context, Rectangle bounds, PaintPhase phase);
}
