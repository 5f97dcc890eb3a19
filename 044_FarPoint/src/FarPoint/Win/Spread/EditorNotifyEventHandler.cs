/*
 * Event delegate passing the sender and an EditorNotifyEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void EditorNotifyEventHandler(object sender, EditorNotifyEventArgs e);
}
