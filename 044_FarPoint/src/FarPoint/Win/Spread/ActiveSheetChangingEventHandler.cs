/*
 * Event delegate signature taking the sender and an ActiveSheetChangingEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ActiveSheetChangingEventHandler(object sender, ActiveSheetChangingEventArgs e);
}
