/*
 * Event delegate passing the sender and a DataColumnConfigureEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void DataColumnConfigureEventHandler(object sender, DataColumnConfigureEventArgs e);
}
