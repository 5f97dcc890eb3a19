/*
 * Handler signature for painting a single tab, given PaintTabStripTabEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void PaintTabStripTabEventHandler(object sender, PaintTabStripTabEventArgs e);
}
