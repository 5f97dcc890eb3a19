/*
 * Handler signature for print header and footer area events, given PrintHeaderFooterAreaEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public delegate void PrintHeaderFooterAreaEventHandler(object sender, PrintHeaderFooterAreaEventArgs e);
}
