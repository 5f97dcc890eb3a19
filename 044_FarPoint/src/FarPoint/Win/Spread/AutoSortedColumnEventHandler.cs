/*
 * Event delegate carrying AutoSortedColumnEventArgs, paired with the AutoSortingColumnEventHandler
 * delegate.
 */
namespace FarPoint.Win.Spread
{
	public delegate void AutoSortedColumnEventHandler(object sender, AutoSortedColumnEventArgs e);
}
