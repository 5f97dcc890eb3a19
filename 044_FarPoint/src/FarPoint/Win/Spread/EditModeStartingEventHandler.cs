/*
 * Event delegate passing the sender and an EditModeStartingEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void EditModeStartingEventHandler(object sender, EditModeStartingEventArgs e);
}
