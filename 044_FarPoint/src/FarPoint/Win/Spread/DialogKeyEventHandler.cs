/*
 * Event delegate passing the sender and a DialogKeyEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DialogKeyEventHandler(object sender, DialogKeyEventArgs e);
}
