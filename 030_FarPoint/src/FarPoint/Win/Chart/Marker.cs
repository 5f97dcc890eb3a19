using System;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Abstract base class for the symbols drawn at the data points of a series.
	/// </summary>
	/// <remarks>
	/// The available markers are:
	/// <list type="bullet">
	/// <item><see cref="FarPoint.Win.Chart.NoMarker" />: no symbol is drawn</item>
	/// <item><see cref="FarPoint.Win.Chart.BuiltinMarker" />: a shape of a given size</item>
	/// </list>
	/// </remarks>
	[Serializable]
	[Editor("FarPoint.Win.Chart.Design.MarkerEditor, FarPoint.Win.Chart.Design", typeof(System.Drawing.Design.UITypeEditor))]
	[TypeConverter(typeof(FarPoint.Win.Chart.Design.MarkerConverter))]
	public abstract class Marker
	{
		/// <summary>
		/// Creates an instance of the <see cref="Marker"/> class.
		/// </summary>
		protected Marker()
		{
		}
	}
}
