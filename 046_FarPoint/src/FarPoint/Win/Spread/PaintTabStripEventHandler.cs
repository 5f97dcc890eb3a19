/*
 * Handler signature for painting the tab strip, given PaintTabStripEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void PaintTabStripEventHandler(object sender, PaintTabStripEventArgs e);
}
