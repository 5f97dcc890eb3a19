/*
 * Handler signature for row error text changes, taking RowErrorTextChangedEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public delegate void RowErrorTextEventHandler(object sender, RowErrorTextChangedEventArgs e);
}
