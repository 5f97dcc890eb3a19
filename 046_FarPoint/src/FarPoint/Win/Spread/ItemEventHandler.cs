/*
 * Handler signature for events that pass the sender and an ItemEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void ItemEventHandler(object sender, ItemEventArgs e);
}
