/*
 * Event delegate carrying AutoFilteredColumnEventArgs, the past-tense partner of
 * AutoFilteringColumnEventHandler.
 */
namespace FarPoint.Win.Spread
{
	public delegate void AutoFilteredColumnEventHandler(object sender, AutoFilteredColumnEventArgs e);
}
