/*
 * Handler signature for painting one tab strip button, given its event arguments.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void PaintTabStripButtonEventHandler(object sender, PaintTabStripButtonEventArgs e);
}
