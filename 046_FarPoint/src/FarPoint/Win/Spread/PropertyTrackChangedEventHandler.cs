/*
 * Handler signature for property track changes, taking PropertyTrackChangedEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void PropertyTrackChangedEventHandler(object sender, PropertyTrackChangedEventArgs e);
}
