/*
 * Handler signature for sheet tab click events, taking SheetTabClickEventArgs.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
    public delegate void SheetTabClickEventHandler(object sender, SheetTabClickEventArgs e);
}
