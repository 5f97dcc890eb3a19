/*
 * Event delegate signature that passes the sender and an ApplyEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ApplyEventHandler(object sender, ApplyEventArgs e);
}
