using System;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a series of box and whisker series.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<ClusteredBoxWhiskerSeries>))]
	public class ClusteredBoxWhiskerSeries : YSeries, ICompositeSeries, ICloneable, System.Xml.Serialization.IXmlSerializable, IChartDataHost
	{
		#region Fields (5) 

		/// <summary>The default value for the <see cref="Overlap"/> property.</summary>
		private const float _ClusteredBoxWhiskerSeriesDefOverlap = (-10F / 100);
		/// <summary>The default value for the <see cref="GapWidth"/> property.</summary>
		private const float _ClusteredBoxWhiskerSeriesDefGapWidth = 100F / 100;
		/// <summary>The default value for the <see cref="AutoOrigin"/> property.</summary>
		private const bool _ClusteredBoxWhiskerSeriesDefAutoOrigin = true;
		/// <summary>The default value for the <see cref="Origin"/> property.</summary>
		private const double _ClusteredBoxWhiskerSeriesDefOrigin = 0.0;

		/// <summary>
		/// Owned by this group; replaced on copy and on XML load, and each replacement must be
		/// subscribed to both _Series_Changed and _Series_ItemChanged.
		/// </summary>
		private BoxWhiskerSeriesCollection _series;
		private float _overlap;
		private float _gapWidth;
		private bool _autoOrigin;
		private double _origin;

		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// Initializes a new instance of the <see cref="ClusteredBoxWhiskerSeries"/> class.
		/// </summary>
		public ClusteredBoxWhiskerSeries()
			: base()
		{
			this._series = new BoxWhiskerSeriesCollection();
			// The default overlap is -10/100, so -0.1, leaving a small space between boxes in a
			// cluster.
			this._overlap = _ClusteredBoxWhiskerSeriesDefOverlap;
			this._gapWidth = _ClusteredBoxWhiskerSeriesDefGapWidth;
			this._autoOrigin = _ClusteredBoxWhiskerSeriesDefAutoOrigin;
			this._origin = _ClusteredBoxWhiskerSeriesDefOrigin;

			this._series.Changed += _Series_Changed;
			// Changes inside a member series are reported as error-bar changes rather than as a
			// general Changed event.
			this._series.ItemChanged += _Series_ItemChanged;
		}

		private void _Series_ItemChanged(object sender, EventArgs e)
		{
			// Passes the original event arguments through unchanged.
			this.RaiseErrorBarsChanged(e);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClusteredBoxWhiskerSeries"/> class.
		/// </summary>
		/// <param name="group">The group.</param>
		public ClusteredBoxWhiskerSeries(ClusteredBoxWhiskerSeries group)
			: base(group)
		{
			// The copy gets its own collection built from the source's series, so list edits do
			// not reach the source.
			this._series = new BoxWhiskerSeriesCollection(group.Series);
			this._overlap = group._overlap;
			this._gapWidth = group._gapWidth;
			this._autoOrigin = group._autoOrigin;
			this._origin = group._origin;
			this._series.Changed += _Series_Changed;
			// Both handlers are attached, matching the parameterless constructor.
			this._series.ItemChanged += _Series_ItemChanged;
		}
		#endregion Constructors 

		#region Interfaces (1)

		#region ICloneable Members 

		/// <summary>
		/// Creates a new <see cref="ClusteredBoxWhiskerSeries"/> with the same
		/// settings as this one.
		/// </summary>
		/// <returns>A <see cref="ClusteredBoxWhiskerSeries"/>.</returns>
		public object Clone()
		{
			return new ClusteredBoxWhiskerSeries(this);
		}

		#endregion

		#endregion Interfaces 

        #region Properties (8) 

		/// <summary>
		/// Gets the number of values that series
		/// contains.
		/// </summary>
		/// <value>An <see cref="int"/>.</value>
		[Browsable(false)]
		[FpCategory("Category_Data")]
		[ResourceKey("Count")]
		public override int Count
		{
			get
			{
				int count = 0;
				foreach (BoxWhiskerSeries series in this._series)
				{
					// Reports the longest member's count, e.g. members of 4 and 9 values give 9;
					// with no members the result is 0.
					count = Math.Max(count, series.Count);
				}
				return count;
			}
		}

		/// <summary>
		/// Gets a list of series in the group.
		/// </summary>
		/// <value>
		/// A <see cref="BoxWhiskerSeriesCollection"/>.
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[FpCategory("Category_Data")]
		[ResourceKey("Series")]
		public BoxWhiskerSeriesCollection Series
		{
			get { return this._series; }
		}

		/// <summary>
		/// Implements <see cref="ICompositeSeries.Series"/>.
		/// </summary>
		System.Collections.Generic.IList<Series> ICompositeSeries.Series
		{
			get { return this._series; }
		}
		
		/// <summary>
		/// Gets or sets the degree of overlap.  Overlap
		/// controls the degree to which overlaps series appear
		/// next to eachother.  A value of 1 is equivalent to
		/// placing bars in the same columns directly
		/// on top of eachother.  A value of -1 would space series
		/// apart just as far as they are wide.
		/// </summary>
		/// <value>A <see cref="float"/>.</value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(_ClusteredBoxWhiskerSeriesDefOverlap)]
		[ResourceKey("Overlap")]
		public float Overlap
		{
			get { return this._overlap; }
			set 
			{
				if (this._overlap != value)
				{
					// Negated range test, so NaN is rejected along with values outside -1 to 1.
					if (((-1) <= value && value <= 1) == false)
					{
						throw new ArgumentOutOfRangeException("value");
					}

					this._overlap = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the gap width.  The gap width is the
		/// gap between clusters of series expressed as a percentage
		/// of the entire bar width.  For instance, a gap width of 0.5
		/// indicates that the gap between clusters will be half as wide
		/// as the other series.
		/// </summary>
		/// <value>A <see cref="float"/>.</value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(_ClusteredBoxWhiskerSeriesDefGapWidth)]
		[ResourceKey("GapWidth")]
		public float GapWidth
		{
			get { return this._gapWidth; }
			set
			{
				if (this._gapWidth != value)
				{
					// Accepts 0 through 5 inclusive; the default 100/100 is 1.
					if (((0 <= value) && (value <= (5))) == false)
					{
						throw new ArgumentOutOfRangeException("value");
					}

					this._gapWidth = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="Origin"/> property is used to determine the origin of the clustered box whisker series.
		/// When <code>true</code>, the origin is automatically determined as the highest possible value on the primary axis
		/// of the given chart area.
		/// When <code>false</code>, the origin is the value of the <see cref="Origin"/> property.
		/// </summary>
		/// <value>A <see cref="bool"/> indicating whether to automatically use the highest value of the primary axis as the Origin of the series.</value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(_ClusteredBoxWhiskerSeriesDefAutoOrigin)]
		[ResourceKey("ClusteredBar_AutoOrigin")]
		internal bool AutoOrigin
		{
			// Internal here, but still saved and loaded through XML.
			get { return this._autoOrigin; }
			set
			{
				if (this._autoOrigin != value) 
				{
					this._autoOrigin = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the origin value of the clustered box whisker series.
		/// The Origin is the value on which the clustered boxes sit.
		/// </summary>
		/// <value>A <see cref="double"/>.</value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(_ClusteredBoxWhiskerSeriesDefOrigin)]
		[ResourceKey("ClusteredBar_Origin")]
		internal double Origin
		{
			get { return this._origin; }
			set
			{
				if (this._origin != value)
				{
					// Accepts every finite value; NaN and infinities are rejected.
					if ((double.MinValue <= value && value <= double.MaxValue) == false)
					{
						throw new ArgumentOutOfRangeException("value");
					}

					this._origin = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the name of the category to associate with the series.
		/// </summary>
		/// <value>A <see cref="StringCollection"/>.</value>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new StringCollection CategoryNames
		{
			get { return base.CategoryNames; }
		}

        #endregion Properties 

		#region Methods (11) 

		private void _Series_Changed(object sender, EventArgs e)
		{
			this.OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Implemented in order to implement the IXmlSerializable interface.
		/// </summary>
		/// <returns>A <see cref="System.Xml.Schema.XmlSchema"/>.</returns>
		public override System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Converts an XML representation of the ClusteredBoxWhiskerSeries object to the ClusteredBoxWhiskerSeries object.
		/// </summary>
		/// <param name="reader">The XmlReader stream from which the ClusteredBoxWhiskerSeries is de-serialized.</param>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			var floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			var doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));
			// Fields are set directly, so loaded values bypass the range checks and raise no
			// event.
			this._overlap = (float) floatConverter.FromInvariantString(reader.GetAttribute("Overlap"));
			this._gapWidth = (float)floatConverter.FromInvariantString(reader.GetAttribute("GapWidth"));
			// Throws if AutoOrigin is missing, because Boolean.Parse rejects null.
			this._autoOrigin = Boolean.Parse(reader.GetAttribute("AutoOrigin"));
			this._origin = (double)doubleConverter.FromInvariantString(reader.GetAttribute("Origin"));

			// Must follow the attribute reads, since the base call advances into child elements.
			base.ReadXml(reader);
		}

		/// <summary>
		/// Reads one XML element from the reader.
		/// </summary>
		/// <param name="reader">
		/// An <see cref="System.Xml.XmlReader"/> from which to read the element.
		/// </param>
		/// <returns>
		/// True if the series recognized the element and was able to
		/// read it; otherwise, false.
		/// </returns>
		protected override bool ReadXmlElement(System.Xml.XmlReader reader)
		{
			// The base gets first claim on each element; only unclaimed ones reach the series
			// reader.
			if (base.ReadXmlElement(reader))
			{
				return true;
			}

			if (ReadSeriesElement(reader))
			{
				return true;
			}

			return false;
		}

		private bool ReadSeriesElement(System.Xml.XmlReader reader)
		{
			// The end tag of the collection is excluded so it cannot start a second load.
			if (reader.Name == "BoxWhiskerSeriesCollection" && 
				reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				// A fresh collection replaces the old one, which keeps no handlers from this
				// group.
				this._series = new BoxWhiskerSeriesCollection();
				((System.Xml.Serialization.IXmlSerializable)this._series).ReadXml(reader);
				this._series.Changed += new EventHandler(this._Series_Changed);
				// Without this, item changes in loaded series would no longer raise error-bar
				// updates.
				this._series.ItemChanged += this._Series_ItemChanged;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Converts an object to it's XML representation.
		/// </summary>
		/// <param name="writer">The XmlWriter stream to which the object is serialized.</param>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			// No GapDepth attribute is written for this type, and ReadXml does not expect one.
			writer.WriteStartElement("ClusteredBoxWhiskerSeries");

			var floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			var doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));
			writer.WriteAttributeString("Overlap", floatConverter.ToInvariantString(this._overlap));
			writer.WriteAttributeString("GapWidth", floatConverter.ToInvariantString(this._gapWidth));
			writer.WriteAttributeString("AutoOrigin", this._autoOrigin.ToString());
			writer.WriteAttributeString("Origin", doubleConverter.ToInvariantString(this._origin));

			// Base content precedes the collection, the order ReadXmlElement expects.
			base.WriteXml(writer);

			((System.Xml.Serialization.IXmlSerializable)this._series).WriteXml(writer);

			writer.WriteEndElement();
		}

		#endregion Methods 
    }
}
