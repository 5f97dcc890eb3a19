/*
 * Event delegate carrying AutoFilteringColumnEventArgs, paired with the
 * AutoFilteredColumnEventHandler delegate.
 */
namespace FarPoint.Win.Spread
{
	public delegate void AutoFilteringColumnEventHandler(object sender, AutoFilteringColumnEventArgs e);
}
