using System;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Raised by a NamedStyleCollection when a style is added, removed or changed.
	/// </summary>
	public class NamedStyleCollectionEventArgs : EventArgs
	{
	}
}
