/*
 * Event delegate passing the sender and a DragDropBlockCompletedEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DragDropBlockCompletedEventHandler(object sender, DragDropBlockCompletedEventArgs e);
}
