/*
 * Event delegate passing the sender and a ColumnViewportWidthChangedEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void ColumnViewportWidthChangedEventHandler(object sender, ColumnViewportWidthChangedEventArgs e);
}
