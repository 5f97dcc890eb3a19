/*
 * Handler signature for sheet drag moving events, taking SheetDragMovingEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void SheetDragMovingEventHandler(object sender, SheetDragMovingEventArgs e);
}
