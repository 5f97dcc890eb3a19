using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Draws a stacked bar chart in which the bars are drawn in the order of Depth.
	/// </summary>
	[TypeConverter(typeof(GenericTypeConverter<StackedBarSeries>))]
	[Serializable]
	public class StackedBarSeries : YSeries, ICompositeSeries, ICloneable, IXmlSerializable
	{
		private const float DEF_GAPWIDTH = 1.5F;
		private const float DEF_GAPDEPTH = 1.5F;
		private const bool DEF_PERCENT = false;

		/// <summary>
		/// Same layout as StackedAreaSeries, with a gap width added and BarSeries members.
		/// </summary>
		private BarSeriesCollection _barSeriesCollection;
		private float _gapWidth;
		private float _gapDepth;
		private bool _percent;

		#region Constructor

		/// <summary>
		/// Create a new instance of StackedBarSeries.
		/// </summary>
		public StackedBarSeries()
		{
			_barSeriesCollection = new BarSeriesCollection();
			_gapWidth = DEF_GAPWIDTH;
			_gapDepth = DEF_GAPDEPTH;
			_percent = DEF_PERCENT;

			_barSeriesCollection.Changed += new EventHandler(Series_Changed);
		}


		/// <summary>
		/// Create a new instance of StackedBarSeries and copies the specified instance.
		/// </summary>
		public StackedBarSeries(StackedBarSeries group)
			: base(group)
		{
			// Copies the bar series through BarSeriesCollection's copy constructor and hooks only
			// the copy.
			_barSeriesCollection = new BarSeriesCollection(group._barSeriesCollection);
			_gapWidth = group._gapWidth;
			_gapDepth = group._gapDepth;
			_percent = group._percent;

			_barSeriesCollection.Changed += new EventHandler(Series_Changed);
		}
		#endregion

		#region ICloneable members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public object Clone()
		{
			return (new StackedBarSeries(this));
		}


		#endregion

		#region Properties

		/// <summary>
		///  <b>[Readonly]Gets the number of elements contained in the series.</b>
		/// </summary>
		[Browsable(false)]
		[FpCategory("Category_Data"), ResourceKey("Count")]
		public override int Count
		{
			get
			{
				// Longest member series; 0 when there are no bar series.
				int max = 0;
				foreach (BarSeries series in _barSeriesCollection)
				{
					max = Math.Max(max, series.Count);
				}
				return max;
			}
		}


		/// <summary>
		/// Gets the collection of BarSeries objects.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[FpCategory("Category_Data"), ResourceKey("StackedBar_Series")]
		public BarSeriesCollection Series
		{
			get
			{
				return _barSeriesCollection;
			}
		}


		System.Collections.Generic.IList<Series> ICompositeSeries.Series
		{
			get
			{
				return _barSeriesCollection;
			}
		}


		/// <summary>
		///  <b>[writable] [bindable]</b> Gets or sets the gap width(depth between ticks / bar width) for the chart.
		/// </summary>
		[FpCategory("Category_Appearance"), DefaultValue(DEF_GAPWIDTH)]
		[ResourceKey("GapWidth")]
		public float GapWidth
		{
			get
			{
				return _gapWidth;
			}
			set
			{
				if (_gapWidth != value)
				{
					// Same inclusive 0 to 5 limit as GapDepth; NaN is rejected.
					if (!(0 <= value && value <= 5))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_gapWidth = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}


		/// <summary>
		///  <b>[writable] [bindable]</b> Gets or sets the gap depth(depth between series / bar width) for the chart.
		/// </summary>
		[FpCategory("Category_Appearance"), DefaultValue(DEF_GAPDEPTH)]
		[ResourceKey("GapDepth")]
		public float GapDepth
		{
			get
			{
				return _gapDepth;
			}
			set
			{
				if (_gapDepth != value)
				{
					if (!(0 <= value && value <= 5))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_gapDepth = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}


		/// <summary>
		///  <b>[writable] [bindable]</b> Gets or sets whether the bars are to be drawn in a 100% stacker manner.
		/// </summary>
		[FpCategory("Category_Appearance"), DefaultValue(DEF_PERCENT)]
		[ResourceKey("Percent")]
		public bool Percent
		{
			get
			{
				return _percent;
			}
			set
			{
				if (_percent != value)
				{
					_percent = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}


        /// <summary>
		/// Gets the collection of category names.
		/// </summary>
		[Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public new StringCollection CategoryNames
        {
            get
            {
                return base.CategoryNames;
            }
        }

		#endregion

		#region Methods

		private void Series_Changed(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}


		#endregion

		#region XmlSerializable members

		/// <summary>
		/// Returns an XmlSchema that describes the XML representation of the
		/// class as produced by the WriteXml method and consumed by the ReadXml method.
		/// </summary>
		public override XmlSchema GetSchema()
		{
			return (null);
		}


		/// <summary>
		/// Generates a definition of an object from its XML representation.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			ChartHelpers.IValueConverter helper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

			// All three attributes must be present. The range checks in the setters are bypassed
			// here.
			_gapWidth = (float)helper.FromInvariantString(reader.GetAttribute("GapWidth"));
			_gapDepth = (float)helper.FromInvariantString(reader.GetAttribute("GapDepth"));
			_percent = bool.Parse(reader.GetAttribute("Percent"));

			base.ReadXml(reader);
		}


		/// <summary>
		/// Reads xml.
		/// </summary>
		protected override bool ReadXmlElement(XmlReader reader)
		{
			if (base.ReadXmlElement(reader))
			{
				return true;
			}

			if (ReadXmlSeriesCollection(reader))
			{
				return true;
			}

			return false;
		}


        private bool ReadXmlSeriesCollection(XmlReader reader)
        {
            // Unlike the area version there is no EndElement test, so reaching the closing
            // BarSeriesCollection tag would also replace the collection.
            if (reader.Name == "BarSeriesCollection")
            {
                _barSeriesCollection = new BarSeriesCollection();
                ((IXmlSerializable)_barSeriesCollection).ReadXml(reader);
                _barSeriesCollection.Changed += new EventHandler(Series_Changed);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("StackedBarSeries");
			ChartHelpers.IValueConverter helper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

			// Attribute order does not matter to ReadXml, but all three must be written before
			// base.WriteXml.
			writer.WriteAttributeString("GapWidth", helper.ToInvariantString(_gapWidth));
			writer.WriteAttributeString("GapDepth", helper.ToInvariantString(_gapDepth));
			writer.WriteAttributeString("Percent", _percent.ToString());
			base.WriteXml(writer);

			// Series
			((IXmlSerializable)_barSeriesCollection).WriteXml(writer);

			writer.WriteEndElement();
		}
		#endregion
	}
}
