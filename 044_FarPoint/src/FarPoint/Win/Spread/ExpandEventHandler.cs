/*
 * Event delegate passing the sender and an ExpandEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ExpandEventHandler(object sender, ExpandEventArgs e);
}
