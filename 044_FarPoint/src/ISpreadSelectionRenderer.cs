/*
 * Selection renderer extended with methods that paint the selection over corner, header, footer
 * and filter-bar areas. Each method takes a Graphics target and a rectangle given as x, y, width
 * and height.
 */
using System.Drawing;
using FarPoint.Win.Spread;

internal interface ISpreadSelectionRenderer : ISelectionRenderer
{
    void PaintCornerHeaderSelection(Graphics g, int x, int y, int width, int height);

    void PaintCornerFooterSelection(Graphics g, int x, int y, int width, int height);

    void PaintColumnHeaderSelection(Graphics g, int x, int y, int width, int height);

    void PaintColumnFooterSelection(Graphics g, int x, int y, int width, int height);

    void PaintRowHeaderSelection(Graphics g, int x, int y, int width, int height);

    void PaintFilterBarHeaderSelection(Graphics g, int x, int y, int width, int height);

    void PaintFilterBarSelection(Graphics g, int x, int y, int width, int height);
}
