/*
 * Handler signature for row height changed events, taking RowHeightChangedEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void RowHeightChangedEventHandler(object sender, RowHeightChangedEventArgs e);
}
