/*
 * Handler signature for range group model events, taking RangeGroupModelEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public delegate void RangeGroupModelEventHandler(object sender, RangeGroupModelEventArgs e);
}
