/*
 * Event delegate signature passing the sender and a CircularFormulaEventArgs.
 */
namespace FarPoint.Win.Spread
{
	public delegate void CircularFormulaEventHandler(object sender, CircularFormulaEventArgs e);
}
