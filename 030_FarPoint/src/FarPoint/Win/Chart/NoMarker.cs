using System;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a <see cref="Marker"/> which is not rendered.
	/// </summary>
	[Serializable]
	public class NoMarker : Marker
	{
		public NoMarker()
		{
		}
	}
}
