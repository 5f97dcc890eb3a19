/*
 * Handler signature for row viewport height changes, taking RowViewportHeightChangedEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void RowViewportHeightChangedEventHandler(object sender, RowViewportHeightChangedEventArgs e);
}
