/*
 * Event delegate passing the sender and a ColumnWidthChangingEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ColumnWidthChangingEventHandler(object sender, ColumnWidthChangingEventArgs e);
}
