/*
 * Event delegate passing the sender and a DragFillBlockCompletedEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DragFillBlockCompletedEventHandler(object sender, DragFillBlockCompletedEventArgs e);
}
