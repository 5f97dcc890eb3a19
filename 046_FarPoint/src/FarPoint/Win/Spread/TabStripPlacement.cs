/*
 * Tab strip placement; WithHorizontalScrollBar is 0 and so is the default.
 */
namespace FarPoint.Win.Spread
{
	public enum TabStripPlacement
	{
        WithHorizontalScrollBar,
        Top,
        Bottom
	}
}
