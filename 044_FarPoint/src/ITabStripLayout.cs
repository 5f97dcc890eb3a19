/*
 * Measures a tab's text into a RectangleF. It takes a Graphics, the tab index and text, bounds,
 * placement, four flags and two fonts, and also holds settable Padding.
 */
using FarPoint.Win.Spread;
using System.Drawing;
using System.Windows.Forms;

internal interface ITabStripLayout
{
    RectangleF MeasureTabText(Graphics g, int tabIndex, string text, int x, int y, int width, int height, bool option1, bool option2, TabStripPlacement placement, bool option3, bool option4, Font font1, Font font2);

    Padding TabPadding { get; set; }
}
