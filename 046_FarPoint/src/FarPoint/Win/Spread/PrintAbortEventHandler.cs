/*
 * Handler signature for print abort events, taking PrintAbortEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void PrintAbortEventHandler(object sender, PrintAbortEventArgs e);
}
