/*
 * Event delegate passing the sender and a ColumnWidthChangedEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ColumnWidthChangedEventHandler(object sender, ColumnWidthChangedEventArgs e);
}
