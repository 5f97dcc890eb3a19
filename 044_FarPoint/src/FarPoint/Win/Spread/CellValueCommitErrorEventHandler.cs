/*
 * Event delegate passing the sender and a CellValueCommitErrorArgs instance.
 */
namespace FarPoint.Win.Spread
{
	public delegate void CellValueCommitErrorEventHandler(object sender, CellValueCommitErrorArgs e);
}
