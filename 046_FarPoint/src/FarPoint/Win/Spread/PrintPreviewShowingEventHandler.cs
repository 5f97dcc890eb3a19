/*
 * Handler signature for print preview showing events, taking PrintPreviewShowingEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void PrintPreviewShowingEventHandler(object sender, PrintPreviewShowingEventArgs e);
}
