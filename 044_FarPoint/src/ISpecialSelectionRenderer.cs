/*
 * Renderer that paints an active selection in a given color and returns a Region for the same
 * rectangle and appearance.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Drawing;

internal interface ISpecialSelectionRenderer : IRenderer
{
    void PaintSpecialActiveSelection(Graphics g, Rectangle rect, Color color, Appearance appearance);

    Region GetPaintSpecialActiveSelectionRegion(Rectangle rect, Appearance appearance);
}
