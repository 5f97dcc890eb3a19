/*
 * Event delegate passing the sender and a DragMoveEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DragMoveEventHandler(object sender, DragMoveEventArgs e);
}
