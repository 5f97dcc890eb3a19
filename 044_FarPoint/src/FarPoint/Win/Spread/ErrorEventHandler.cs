/*
 * Event delegate passing the sender and an ErrorEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
}
