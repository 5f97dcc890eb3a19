/*
 * Event delegate signature that pairs the sender with an AdvanceEventArgs argument.
 */
namespace FarPoint.Win.Spread
{
	public delegate void AdvanceEventHandler(object sender, AdvanceEventArgs e);
}
