/*
 * Style container event kinds, hidden from IntelliSense; ItemsUpdated is 0 and the default.
 */
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum StyleContainerEventType
	{
		ItemsUpdated,
		ItemsAdded,
		ItemsRemoved,
		ModelUpdated
	}
}
