/*
 * Event delegate signature passing the sender and a ChildViewCreatedEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ChildViewCreatedEventHandler(object sender, ChildViewCreatedEventArgs e);
}
