/*
 * Handler signature for scroll tip fetch events, taking ScrollTipFetchEventArgs.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
    public delegate void ScrollTipFetchEventHandler(object sender, ScrollTipFetchEventArgs e);
}
