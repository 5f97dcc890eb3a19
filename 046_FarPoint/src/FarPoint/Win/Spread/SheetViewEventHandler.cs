/*
 * Handler signature for sheet view events, taking the sender and SheetViewEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void SheetViewEventHandler(object sender, SheetViewEventArgs e);
}
