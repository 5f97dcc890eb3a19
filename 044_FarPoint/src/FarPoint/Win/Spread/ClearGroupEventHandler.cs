/*
 * Event delegate typed to ItemEventArgs, which is passed alongside the sender.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ClearGroupEventHandler(object sender, ItemEventArgs e);
}
