/*
 * Event delegate passing the sender and an EditErrorEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void EditErrorEventHandler(object sender, EditErrorEventArgs e);
}
