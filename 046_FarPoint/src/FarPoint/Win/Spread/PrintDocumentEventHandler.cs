/*
 * Handler signature for print document events, taking PrintDocumentEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void PrintDocumentEventHandler(object sender, PrintDocumentEventArgs e);
}
