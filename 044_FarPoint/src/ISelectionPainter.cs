/*
 * Extends ISelectionRenderer with seven methods that paint selection in the header, footer and
 * filter bar areas. Each is given a Graphics and an x, y, width and height box.
 */
using FarPoint.Win.Spread;
using System.Drawing;

internal interface ISelectionPainter : ISelectionRenderer
{
    void PaintCornerHeaderSelection(Graphics g, int x, int y, int width, int height);

    void PaintCornerFooterSelection(Graphics g, int x, int y, int width, int height);

    void PaintColumnHeaderSelection(Graphics g, int x, int y, int width, int height);

    void PaintColumnFooterSelection(Graphics g, int x, int y, int width, int height);

    /// <summary>
    /// Row headers have no footer counterpart here, unlike the corner and column areas.
    /// </summary>
    void PaintRowHeaderSelection(Graphics g, int x, int y, int width, int height);

    void PaintFilterBarHeaderSelection(Graphics g, int x, int y, int width, int height);

    void PaintFilterBarSelection(Graphics g, int x, int y, int width, int height);
}
