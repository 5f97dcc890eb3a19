/*
 * Event delegate signature passing the sender and a ClipboardPastingEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ClipboardPastingEventHandler(object sender, ClipboardPastingEventArgs e);
}
