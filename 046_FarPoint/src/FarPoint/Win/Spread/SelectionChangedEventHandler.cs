/*
 * Handler signature for selection changed events, taking SelectionChangedEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}
