/*
 * Handler signature for range group state changed events, taking RangeGroupStateChangedEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void RangeGroupStateChangedEventHandler(object sender, RangeGroupStateChangedEventArgs e);
}
