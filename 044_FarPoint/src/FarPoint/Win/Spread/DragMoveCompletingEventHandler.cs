/*
 * Event delegate passing the sender and a DragMoveCompletingEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DragMoveCompletingEventHandler(object sender, DragMoveCompletingEventArgs e);
}
