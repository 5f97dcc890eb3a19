/*
 * Event delegate passing the sender and a DialogCharEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DialogCharEventHandler(object sender, DialogCharEventArgs e);
}
