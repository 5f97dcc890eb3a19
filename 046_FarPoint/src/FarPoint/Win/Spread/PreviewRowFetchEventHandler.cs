/*
 * Handler signature for preview row fetch events, taking PreviewRowFetchEventArgs.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
    public delegate void PreviewRowFetchEventHandler(object sender, PreviewRowFetchEventArgs e);
}
