/*
 * Event delegate signature passing the sender and a ChildControlEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ChildControlEventHandler(object sender, ChildControlEventArgs e);
}
