/*
 * Adds painting of the tab strip resize box at a given rectangle.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UI;
using System.Drawing;

internal interface ITabstripRenderer : IInterfaceRenderer
{
    void PaintTabstripResizeBox(Graphics g, int x, int y, int width, int height);
}
