/*
 * Paints a selection highlight into the given rectangle on a Graphics.
 */
using System.Drawing;

namespace FarPoint.Win.Spread
{
    public interface ISelectionRenderer
    {
        void PaintSelection(Graphics g, int x, int y, int width, int height);
    }
}
