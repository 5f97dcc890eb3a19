/*
 * Tab strip buttons; None is 0 and NextHiddenSheet, at 6, is the last.
 */
namespace FarPoint.Win.Spread
{
	public enum TabStripButton
	{
		None,
		Home,
		Previous,
		Next,
		End,
        PrevHiddenSheet,
        NextHiddenSheet
	}

}
