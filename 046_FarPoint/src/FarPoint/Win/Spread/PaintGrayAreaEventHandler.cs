/*
 * Handler signature for gray-area painting events, taking PaintGrayAreaEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public delegate void PaintGrayAreaEventHandler(object sender, PaintGrayAreaEventArgs e);
}
