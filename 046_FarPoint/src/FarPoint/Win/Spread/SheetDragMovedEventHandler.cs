/*
 * Handler signature for sheet drag moved events, taking SheetDragMovedEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void SheetDragMovedEventHandler(object sender, SheetDragMovedEventArgs e);
}
