/*
 * Handler signature for sorted events, taking the sender and SortedEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public delegate void SortedEventHandler(object sender, SortedEventArgs e);
}
