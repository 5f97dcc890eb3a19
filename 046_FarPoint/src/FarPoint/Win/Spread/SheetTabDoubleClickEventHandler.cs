/*
 * Handler signature for sheet tab double-click events, taking SheetTabDoubleClickEventArgs.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
    public delegate void SheetTabDoubleClickEventHandler(object sender, SheetTabDoubleClickEventArgs e);
}
