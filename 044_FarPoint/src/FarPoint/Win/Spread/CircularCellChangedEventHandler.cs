/*
 * Event delegate signature passing the sender and a CircularCellChangedEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void CircularCellChangedEventHandler(object sender, CircularCellChangedEventArgs e);
}
