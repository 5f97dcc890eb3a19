using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents the line of a histogram or pareto chart; its values are worked out by the series
	/// that holds it, not set by hand.
	/// </summary>
	[Serializable, TypeConverter(typeof(GenericTypeConverter<HistogramLine>))]
	public class HistogramLine : LineSeries
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HistogramLine"/> class.
		/// </summary>
		public HistogramLine()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HistogramLine"/> class with a specified
		/// <see cref="HistogramLine"/>.
		/// </summary>
		public HistogramLine(HistogramLine series)
			: base(series)
		{
		}

		/// <summary>
		/// Clone this object.
		/// </summary>
		public override object Clone()
		{
			return new HistogramLine(this);
		}

		internal override int ErrorBarCapacity
		{
			// The line of a histogram takes no error bars.
			get { return 0; }
		}
	}
}
