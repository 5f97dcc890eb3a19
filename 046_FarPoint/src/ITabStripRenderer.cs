using System.Drawing;
using FarPoint.Win.Spread;

/// <summary>
/// An interface renderer that also paints the parts of a tab strip that shares its row with the
/// horizontal scroll bar: the resize box between the tabs and the scroll bar, and the strip of tab
/// strip background the skin adds beside it.
/// </summary>
internal interface ITabStripRenderer
{
    /// <summary>Paints the box the user drags to share the row between the tabs and the scroll bar.</summary>
    void PaintTabstripResizeBox(Graphics g, int x, int y, int width, int height);

    /// <summary>Paints tab strip background over the given rectangle.</summary>
    void PaintTabStripBackground(Graphics g, int x, int y, int width, int height, TabStripPlacement placement);
}
