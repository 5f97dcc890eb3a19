/*
 * Base for series drawn in an XYZPlotArea. It keeps three non-negative axis ids, which start at 0,
 * and raises Changed when one actually changes. It reads and writes these ids as attributes on the
 * element that the derived class is handling, then passes on to Series.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
namespace FarPoint.Win.Chart
{
    [Serializable, PlotArea(typeof(XYZPlotArea))]
	public abstract class XYZSeries : Series
	{
		private const int DefaultXAxisId = 0;
		private const int DefaultYAxisId = 0;
		private const int DefaultZAxisId = 0;
		private int xAxisId;
		private int yAxisId;
		private int zAxisId;
		protected XYZSeries()
		{
			xAxisId = 0;
			yAxisId = 0;
			zAxisId = 0;
		}
		protected XYZSeries(XYZSeries series) : base(series)
		{
			xAxisId = series.xAxisId;
			yAxisId = series.yAxisId;
			zAxisId = series.zAxisId;
		}
		[DefaultValue(0), ResourceKey("XAxisId")]
		public int XAxisId
		{
			get
			{
				return xAxisId;
			}
			set
			{
				// The range check runs only for a new value, so a negative value is rejected,
				// while setting the current value again does nothing.
				if (xAxisId != value)
				{
					if (value < 0)
					{
						throw new ArgumentOutOfRangeException("value");
					}
					xAxisId = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[DefaultValue(0), ResourceKey("YAxisId")]
		public int YAxisId
		{
			get
			{
				return yAxisId;
			}
			set
			{
				if (yAxisId != value)
				{
					if (value < 0)
					{
						throw new ArgumentOutOfRangeException("value");
					}
					yAxisId = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[DefaultValue(0), ResourceKey("ZAxisId")]
		public int ZAxisId
		{
			get
			{
				return zAxisId;
			}
			set
			{
				if (zAxisId != value)
				{
					if (value < 0)
					{
						throw new ArgumentOutOfRangeException("value");
					}
					zAxisId = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		public override XmlSchema GetSchema()
		{
			return null;
		}
		/// <summary>
		/// All three id attributes are required. A missing one gives int.Parse null, and that
		/// throws.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			xAxisId = int.Parse(reader.GetAttribute("XAxisId"));
			yAxisId = int.Parse(reader.GetAttribute("YAxisId"));
			zAxisId = int.Parse(reader.GetAttribute("ZAxisId"));
			base.ReadXml(reader);
		}
		/// <summary>
		/// Writes attributes only. The derived class must have opened its element, and must not
		/// have started any child element yet.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("XAxisId", xAxisId.ToString());
			writer.WriteAttributeString("YAxisId", yAxisId.ToString());
			writer.WriteAttributeString("ZAxisId", zAxisId.ToString());
			base.WriteXml(writer);
		}
	}
}
