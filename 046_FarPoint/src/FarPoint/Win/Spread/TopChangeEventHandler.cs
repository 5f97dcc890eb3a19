/*
 * Handler signature for top change events, taking the sender and TopChangeEventArgs.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
    public delegate void TopChangeEventHandler(object sender, TopChangeEventArgs e);
}
