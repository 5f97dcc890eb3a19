/*
 * Handler signature for sorting events, taking the sender and SortingEventArgs arguments.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public delegate void SortingEventHandler(object sender, SortingEventArgs e);
}
