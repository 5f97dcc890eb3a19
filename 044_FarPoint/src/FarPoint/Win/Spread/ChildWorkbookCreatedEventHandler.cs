/*
 * Event delegate signature passing the sender and a ChildWorkbookCreatedEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ChildWorkbookCreatedEventHandler(object sender, ChildWorkbookCreatedEventArgs e);
}
