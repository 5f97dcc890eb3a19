using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;

/// <summary>
/// A polar axis scale whose logarithm base starts at 10.
/// </summary>
internal class DefaultPolarStyle : AxisScale2
{
	public DefaultPolarStyle()
	{
		LogBase = 10d;
	}
}

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// PolarSeries class.
	/// </summary>
	[Serializable]
	public abstract class PolarSeries : Series
	{
		
		/// <summary>
		/// Default value (0).
		/// </summary>
		private const int _DefaultYAxisId = 0;
		
		/// <summary>
		/// Y Axis's PolarRadiusAxisCollection.Index.
		/// </summary>
		private int _yAxisId;

		/// <summary>
		/// PolarSeries constructor.
		/// </summary>
		protected PolarSeries() : base()
		{
			// Index 0 refers to the first axis in the chart's PolarRadiusAxisCollection.
			this._yAxisId = _DefaultYAxisId;
		}
		/// <summary>
		/// PolarSeries constructor.
		/// </summary>
		/// <param name="series"></param>
		protected PolarSeries(PolarSeries series)
			: base(series)
		{
			this._yAxisId = series._yAxisId;
		}
		
		/// <summary>
		/// YAxisProperty.
		/// </summary>
		[DefaultValue(_DefaultYAxisId)]
        [ResourceKey("YAxisId")]
		public int YAxisId
		{
			get
			{
				return _yAxisId;
			}
			set
			{
				// Only negative values are rejected; an index beyond the number of axes is
				// accepted here.
				if (_yAxisId != value)
				{
					if (value < 0)
						throw new ArgumentOutOfRangeException("value");
					this._yAxisId = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		#region IXmlSerializable メンバ

		/// <summary>
		/// GetSchema
		/// </summary>
		/// <returns></returns>
		public override XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// ReadXml
		/// </summary>
		/// <param name="reader"></param>
		public override void ReadXml(XmlReader reader)
		{
			// The attribute must be present and numeric; a missing attribute makes Int32.Parse
			// throw, and the value bypasses the non-negative check in YAxisId.
			_yAxisId = Int32.Parse(reader.GetAttribute("YAxisId"));

			base.ReadXml(reader);
		}

		/// <summary>
		/// WriteXml
		/// </summary>
		/// <param name="writer"></param>
		public override void WriteXml(XmlWriter writer)
		{
			// Attributes must be written before base.WriteXml emits any child element.
			writer.WriteAttributeString("YAxisId", _yAxisId.ToString());

			base.WriteXml(writer);
		}
		#endregion
	}
}
