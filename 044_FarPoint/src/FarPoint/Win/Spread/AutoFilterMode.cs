/*
 * Auto-filter styles. EditorBrowsable Never hides RangeFilter (3) from editor IntelliSense.
 */
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
	public enum AutoFilterMode
	{
		FilterGadget = 0,
		EnhancedContextMenu = 1,
		FilterBar = 2,
		[EditorBrowsable(EditorBrowsableState.Never)]
		RangeFilter = 3
	}
}
