/*
 * Event delegate passing the sender and a DragFillBlockEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DragFillBlockEventHandler(object sender, DragFillBlockEventArgs e);
}
