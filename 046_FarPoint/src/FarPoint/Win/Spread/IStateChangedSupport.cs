/*
 * Hidden from IntelliSense; reports whether an object's data has changed.
 */
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IStateChangedSupport
	{
		bool DataChanged { get; }
	}
}
