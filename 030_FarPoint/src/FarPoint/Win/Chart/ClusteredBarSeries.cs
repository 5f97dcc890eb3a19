using System;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a series of bar series.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<ClusteredBarSeries>))]
	public class ClusteredBarSeries : YSeries, ICompositeSeries, ICloneable, System.Xml.Serialization.IXmlSerializable
	{
		#region Fields (5) 

		/// <summary>The default value for the <see cref="Overlap"/> property.</summary>
		private const float _ClusteredBarSeriesDefOverlap = 0;
		/// <summary>The default value for the <see cref="GapWidth"/> property.</summary>
		private const float _ClusteredBarSeriesDefGapWidth = 150F / 100;
		/// <summary>The default value for the <see cref="GapDepth"/> property.</summary>
		private const float _ClusteredBarSeriesDefGapDepth = 150F / 100;
		/// <summary>The default value for the <see cref="AutoOrigin"/> property.</summary>
		private const bool _ClusteredBarSeriesDefAutoOrigin = true;
		/// <summary>The default value for the <see cref="Origin"/> property.</summary>
		private const double _ClusteredBarSeriesDefOrigin = 0.0;

		/// <summary>
		/// The collection is owned by this group; it is replaced on copy and on XML load, and every
		/// replacement must be re-subscribed to _Series_Changed.
		/// </summary>
		private BarSeriesCollection _series;
		private float _overlap;
		private float _gapWidth;
		private float _gapDepth;
		private bool _autoOrigin;
		private double _origin;

		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// Starts with an empty collection, so Count is 0 until bar series are added.
		/// </summary>
		public ClusteredBarSeries()
			: base()
		{
			this._series = new BarSeriesCollection();
			this._overlap = _ClusteredBarSeriesDefOverlap;
			this._gapWidth = _ClusteredBarSeriesDefGapWidth;
			this._gapDepth = _ClusteredBarSeriesDefGapDepth;
			this._autoOrigin = _ClusteredBarSeriesDefAutoOrigin;
			this._origin = _ClusteredBarSeriesDefOrigin;

			// Forwards collection changes as this group's own Changed event so a redraw follows
			// edits to the member series.
			this._series.Changed += new EventHandler(_Series_Changed);
		}

		/// <summary>
		/// Copies settings field by field, bypassing the property setters, so no Changed event
		/// fires and no range check runs.
		/// </summary>
		public ClusteredBarSeries(ClusteredBarSeries group)
			: base(group)
		{
			// A new collection is built from the source's series, so adding or removing series in
			// the copy does not touch the source's list.
			this._series = new BarSeriesCollection(group.Series);
			this._overlap = group._overlap;
			this._gapWidth = group._gapWidth;
			this._gapDepth = group._gapDepth;
			this._autoOrigin = group._autoOrigin;
			this._origin = group._origin;
			// Subscribes only to the new collection; the source's collection keeps its own
			// handler.
			this._series.Changed += new EventHandler(_Series_Changed);
		}
		#endregion Constructors 

		#region Interfaces (1)

		#region ICloneable Members 

		public object Clone()
		{
			return new ClusteredBarSeries(this);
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
			// The group is as long as its longest member series, e.g. members holding 3, 7 and 5
			// values give 7; an empty group gives 0.
			get
			{
				int count = 0;
				foreach (BarSeries series in this._series)
				{
					count = Math.Max(count, series.Count);
				}
				return count;
			}
		}

		/// <summary>
		/// Gets a list of series in the group.
		/// </summary>
		/// <value>
		/// A <see cref="BarSeriesCollection"/>.
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[FpCategory("Category_Data")]
		[ResourceKey("Series")]
		public BarSeriesCollection Series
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
		[DefaultValue(_ClusteredBarSeriesDefOverlap)]
		[ResourceKey("Overlap")]
		public float Overlap
		{
			get { return this._overlap; }
			set 
			{
				// Setting the current value again neither validates nor raises Changed.
				if (this._overlap != value)
				{
					// Written as a negated range test so that NaN, which fails every comparison,
					// is also rejected.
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
		[DefaultValue(_ClusteredBarSeriesDefGapWidth)]
		[ResourceKey("GapWidth")]
		public float GapWidth
		{
			get { return this._gapWidth; }
			set
			{
				if (this._gapWidth != value)
				{
					// Accepts 0 through 5 inclusive; the default 150/100 is 1.5. NaN is rejected
					// by the negated test.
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
		/// Gets or sets the gap depth.  The gap depth is the gap
		/// between series.  For instance, a gap depth of 0.5
		/// indicates that the gap between series will be half as wide.
		/// </summary>
		/// <value>A <see cref="float"/>.</value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(_ClusteredBarSeriesDefGapDepth)]
		[ResourceKey("GapDepth")]
		public float GapDepth
		{
			get { return this._gapDepth; }
			set
			{
				if (this._gapDepth != value)
				{
					// Same 0 through 5 range as GapWidth; the default is 1.5.
					if (((0 <= value) && (value <= (5))) == false)
					{
						throw new ArgumentOutOfRangeException("value");
					}

					this._gapDepth = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="Origin"/> property is used to determine the origin of the clustered bar series.
		/// When <code>true</code>, the origin is automatically determined as the highest possible value on the primary axis
		/// of the given chart area.
		/// When <code>false</code>, the origin is the value of the <see cref="Origin"/> property.
		/// </summary>
		/// <value>A <see cref="bool"/> indicating whether to automatically use the highest value of the primary axis as the Origin of the series.</value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(_ClusteredBarSeriesDefAutoOrigin)]
		[ResourceKey("ClusteredBar_AutoOrigin")]
		public bool AutoOrigin
		{
			get { return this._autoOrigin; }
			set
			{
				// AutoOrigin has no range to check; only a real change raises Changed.
				if (this._autoOrigin != value) 
				{
					this._autoOrigin = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the origin value of the clustered bar series.
		/// The Origin is the value on which the clustered bars sit.
		/// </summary>
		/// <value>A <see cref="double"/>.</value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(_ClusteredBarSeriesDefOrigin)]
		[ResourceKey("ClusteredBar_Origin")]
		public double Origin
		{
			get { return this._origin; }
			set
			{
				if (this._origin != value)
				{
					// This test passes every finite value and rejects NaN and both infinities.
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
			// Hidden from the designer and editor; it only re-exposes the base list.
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
		/// Converts an XML representation of the ClusteredBarSeries object to the ClusteredBarSeries object.
		/// </summary>
		/// <param name="reader">The XmlReader stream from which the ClusteredBarSeries is de-serialized.</param>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			// Attributes are read directly into fields, so loaded values skip the setter range
			// checks and raise no Changed event.
			var floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			var doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));
			this._overlap = (float)floatConverter.FromInvariantString(reader.GetAttribute("Overlap"));
			this._gapWidth = (float)floatConverter.FromInvariantString(reader.GetAttribute("GapWidth"));
			this._gapDepth = (float)floatConverter.FromInvariantString(reader.GetAttribute("GapDepth"));
			// Boolean.Parse throws if the AutoOrigin attribute is absent, since GetAttribute then
			// returns null.
			this._autoOrigin = Boolean.Parse(reader.GetAttribute("AutoOrigin"));
			this._origin = (double)doubleConverter.FromInvariantString(reader.GetAttribute("Origin"));

			// Attributes must be read before the base call, which moves the reader into the child
			// elements.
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
			// Base elements are tried first; anything the base does not claim falls through to the
			// series collection.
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
			// Matches only the start tag so the closing tag of the collection is not treated as a
			// new collection.
			if (reader.Name == "BarSeriesCollection" &&
				reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				// The loaded collection replaces the old one instead of merging into it, so it
				// must be hooked up again below.
				this._series = new BarSeriesCollection();
				((System.Xml.Serialization.IXmlSerializable)this._series).ReadXml(reader);
				this._series.Changed += new EventHandler(this._Series_Changed);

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
			// The attribute names written here must match those ReadXml looks up.
			writer.WriteStartElement("ClusteredBarSeries");

			var floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			var doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));
			writer.WriteAttributeString("Overlap", floatConverter.ToInvariantString(this._overlap));
			writer.WriteAttributeString("GapWidth", floatConverter.ToInvariantString(this._gapWidth));
			writer.WriteAttributeString("GapDepth", floatConverter.ToInvariantString(this._gapDepth));
			writer.WriteAttributeString("AutoOrigin", this._autoOrigin.ToString());
			writer.WriteAttributeString("Origin", doubleConverter.ToInvariantString(this._origin));

			// Base content is written before the collection, the same order ReadXmlElement expects
			// to meet it.
			base.WriteXml(writer);

			((System.Xml.Serialization.IXmlSerializable)this._series).WriteXml(writer);

			writer.WriteEndElement();
		}

		#endregion Methods 
    }
}
