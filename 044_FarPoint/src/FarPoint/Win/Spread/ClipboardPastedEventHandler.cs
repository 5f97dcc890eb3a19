/*
 * Event delegate signature passing the sender and a ClipboardPastedEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ClipboardPastedEventHandler(object sender, ClipboardPastedEventArgs e);
}
