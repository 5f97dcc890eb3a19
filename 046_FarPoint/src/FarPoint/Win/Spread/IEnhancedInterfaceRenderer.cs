using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An interface renderer that paints the special (new sheet) tab with an image.
    /// </summary>
    public interface IEnhancedInterfaceRenderer
    {
        void PaintSpecialSheetTab(Graphics g, int x, int y, int width, int height, bool mouseOver, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont, Image newSheetImage);
    }
}
