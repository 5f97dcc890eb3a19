/*
 * Event delegate passing the sender and a DragMoveCompletedEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DragMoveCompletedEventHandler(object sender, DragMoveCompletedEventArgs e);
}
