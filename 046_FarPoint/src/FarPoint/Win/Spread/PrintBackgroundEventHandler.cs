/*
 * Handler signature for print background events, taking PrintBackgroundEventArgs.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
    public delegate void PrintBackgroundEventHandler(object sender, PrintBackgroundEventArgs e);
}
