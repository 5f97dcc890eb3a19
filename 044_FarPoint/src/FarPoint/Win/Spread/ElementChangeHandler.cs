/*
 * Event delegate passing the sender and a StatusBarElementChangeArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ElementChangeHandler(object sender, StatusBarElementChangeArgs e);
}
