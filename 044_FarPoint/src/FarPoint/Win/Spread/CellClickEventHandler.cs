/*
 * Event delegate signature passing the sender and a CellClickEventArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);
}
