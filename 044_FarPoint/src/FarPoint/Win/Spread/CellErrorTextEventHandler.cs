/*
 * Event delegate whose argument, after the sender, is a CellErrorTextChangedEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void CellErrorTextEventHandler(object sender, CellErrorTextChangedEventArgs e);
}
