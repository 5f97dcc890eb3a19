/*
 * Handler signature for selection changing events, taking SelectionChangingEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void SelectionChangingEventHandler(object sender, SelectionChangingEventArgs e);
}
