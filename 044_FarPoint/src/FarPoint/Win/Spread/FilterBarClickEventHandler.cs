/*
 * Event delegate passing the sender and a FilterBarEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void FilterBarClickEventHandler(object sender, FilterBarEventArgs e);
}
