using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Draws a stacked area chart in which the areas are drawn in the order of Depth.
	/// </summary>
	[TypeConverter(typeof(GenericTypeConverter<StackedAreaSeries>))]
	[Serializable]
	public class StackedAreaSeries : YSeries, ICompositeSeries, ICloneable, IXmlSerializable
	{
		/// <summary>
		/// Default gap depth, which must match the DefaultValue attribute so the designer treats
		/// 1.5 as unchanged.
		/// </summary>
		private const float DEF_GAPDEPTH = 1.5F;
		private const bool DEF_PERCENT = false;

		private AreaSeriesCollection _areaSeriesCollection;
		private float _gapDepth;
		private bool _percent;

		#region Constructor

		/// <summary>
		/// Create a new instance of StackedAreaSeries.
		/// </summary>
		public StackedAreaSeries()
		{
			_areaSeriesCollection = new AreaSeriesCollection();
			_gapDepth = DEF_GAPDEPTH;
			_percent = DEF_PERCENT;

			// Edits to any contained area series come out as this series' Changed event.
			_areaSeriesCollection.Changed += new EventHandler(Series_Changed);
		}


		/// <summary>
		/// Create a new instance of StackedAreaSeries and copies the specified instance.
		/// </summary>
		public StackedAreaSeries(StackedAreaSeries group)
			: base(group)
		{
			// Copies the area series through AreaSeriesCollection's copy constructor, then hooks
			// the copy to this instance and never to the source.
			_areaSeriesCollection = new AreaSeriesCollection(group._areaSeriesCollection);
			_gapDepth = group._gapDepth;
			_percent = group._percent;

			_areaSeriesCollection.Changed += new EventHandler(Series_Changed);
		}
		#endregion

		#region ICloneable members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public object Clone()
		{
			return (new StackedAreaSeries(this));
		}


		#endregion

		#region Properties

		/// <summary>
		/// <b>[Readonly] Gets the number of elements contained in the series.</b>
		/// </summary>
		[Browsable(false)]
		[FpCategory("Category_Data"), ResourceKey("Count")]
		public override int Count
		{
			// Length of the longest area series, so a shorter series does not cut off the category
			// count. An empty collection gives 0.
			get
			{
				int max = 0;
				foreach (AreaSeries series in _areaSeriesCollection)
				{
					max = Math.Max(max, series.Count);
				}
				return max;
			}
		}


		/// <summary>
		/// Gets the collection of AreaSeries objects.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[FpCategory("Category_Data"), ResourceKey("StackedArea_Series")]
		public AreaSeriesCollection Series
		{
			get
			{
				return _areaSeriesCollection;
			}
		}


		System.Collections.Generic.IList<Series> ICompositeSeries.Series
		{
			get
			{
				return _areaSeriesCollection;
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
				// Assigning the current value raises no event, and that includes a current value
				// outside 0..5 that was restored from XML.
				if (_gapDepth != value)
				{
					// Allowed range is 0 to 5 inclusive. NaN fails both comparisons and is
					// rejected.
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
			// Attributes go through the invariant converter so the files read back the same under
			// any culture. The range check in the GapDepth setter is bypassed here.
			ChartHelpers.IValueConverter helper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

			_gapDepth = (float)helper.FromInvariantString(reader.GetAttribute("GapDepth"));
			// bool.Parse throws if the Percent attribute is missing, so every saved element must
			// carry it.
			_percent = bool.Parse(reader.GetAttribute("Percent"));

			// Base reading comes after the attributes because it moves the reader past the
			// element's start tag.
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

			// Tried only after the base elements have been handled.
			if (ReadXmlSeriesCollection(reader))
			{
				return true;
			}

			return false;
		}


        private bool ReadXmlSeriesCollection(XmlReader reader)
        {
            // The end-tag test keeps the closing AreaSeriesCollection tag from being read as a new
            // collection.
            if (reader.Name == "AreaSeriesCollection" && reader.NodeType != XmlNodeType.EndElement)
            {
                // The loaded collection replaces the old one, and the old one stays subscribed to
                // Series_Changed.
                _areaSeriesCollection = new AreaSeriesCollection();
                ((IXmlSerializable)_areaSeriesCollection).ReadXml(reader);
                _areaSeriesCollection.Changed += new EventHandler(Series_Changed);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("StackedAreaSeries");
			ChartHelpers.IValueConverter helper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

			// Attributes have to be written before base.WriteXml writes any child content.
			writer.WriteAttributeString("GapDepth", helper.ToInvariantString(_gapDepth));
			writer.WriteAttributeString("Percent", _percent.ToString());
			base.WriteXml(writer);

			// Series
			((IXmlSerializable)_areaSeriesCollection).WriteXml(writer);

			writer.WriteEndElement();
		}


		#endregion
	}
}
