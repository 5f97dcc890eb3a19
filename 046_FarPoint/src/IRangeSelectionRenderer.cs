using System.Drawing;
using FarPoint.Win.Spread;

/// <summary>
/// A header renderer that paints the mark of the selected range in the header itself.
/// </summary>
public interface IRangeSelectionRenderer
{
    void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance);
    /// <summary>Gets the region of the header cell that the mark covers.</summary>
    Region GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance);
}
