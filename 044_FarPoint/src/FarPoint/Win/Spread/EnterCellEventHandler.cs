/*
 * Event delegate passing the sender and an EnterCellEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void EnterCellEventHandler(object sender, EnterCellEventArgs e);
}
