/*
 * Event delegate carrying AutoSortingColumnEventArgs, paired with the AutoSortedColumnEventHandler
 * delegate.
 */
namespace FarPoint.Win.Spread
{
	public delegate void AutoSortingColumnEventHandler(object sender, AutoSortingColumnEventArgs e);
}
