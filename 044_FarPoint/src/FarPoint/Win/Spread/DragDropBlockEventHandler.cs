/*
 * Event delegate passing the sender and a DragDropBlockEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DragDropBlockEventHandler(object sender, DragDropBlockEventArgs e);
}
