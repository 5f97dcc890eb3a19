/*
 * Handler signature for range group state changing events, given RangeGroupStateChangingEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void RangeGroupStateChangingEventHandler(object sender, RangeGroupStateChangingEventArgs e);
}
