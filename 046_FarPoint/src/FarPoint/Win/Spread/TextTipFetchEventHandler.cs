/*
 * Handler signature for text tip fetch events, taking TextTipFetchEventArgs.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
    public delegate void TextTipFetchEventHandler(object sender, TextTipFetchEventArgs e);
}
