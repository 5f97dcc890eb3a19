/*
 * Handler signature for row height changing events, taking RowHeightChangingEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void RowHeightChangingEventHandler(object sender, RowHeightChangingEventArgs e);
}
