/*
 * Event delegate passing the sender and a ChangeEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ChangeEventHandler(object sender, ChangeEventArgs e);
}
