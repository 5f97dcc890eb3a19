/*
 * Defines a radar area series that holds a list of double values and per-area border and fill
 * collections. It also holds a single area border and fill, a gap depth limited to 0 to 5, and two
 * flags. Both constructors subscribe to the three collections, and every change made through a
 * setter or a collection goes to OnChanged, so any edit is reported as a change of the series.
 * ReadXml takes the scalar settings from attributes of the series element and then hands over to
 * the base class. ReadXmlElement matches child elements named Values, CategoryNames, AreaBorders
 * and AreaFills, and WriteXml produces that same layout.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// RadarAreaSeries class.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<RadarAreaSeries>))]
	public class RadarAreaSeries : RadarSeries, ICloneable, IXmlSerializable
    {
        #region 
		/// <summary>
		/// Default value (null).
		/// </summary>
		private const Line _DefaultAreaBorder = null;

		/// <summary>
		/// Default value (null).
		/// </summary>
		private const Fill _DefaultAreaFill = null;

		/// <summary>
		/// Default value (1.5).
		/// </summary>
		private const float _DefaultGapDepth = 1.5f;

		/// <summary>
		/// Default value (true).
		/// </summary>
		private const bool _DefaultCloseContour = true;

		/// <summary>
		/// Default value (true)
		/// </summary>
		private const bool _DefaultLabelContainsValue = true;

		/// <summary>
		/// Values.
		/// </summary>
		private DoubleCollection _values;
		
		/// <summary>
		/// Area part outer side border.
		/// </summary>
		private LineCollection _areaBorders;

		/// <summary>
		/// Area part outer side fill.
		/// </summary>
		private FillCollection _areaFills;

		/// <summary>
		/// Line around the whole around.
		/// </summary>
		private Line _areaBorder;

		/// <summary>
		/// Fill around the whole around.
		/// </summary>
		private Fill _areaFill;

		/// <summary>
		/// GapDepth.
		/// </summary>
		private float _gapDepth;
		
		/// <summary>
		/// Closed line or not.
		/// </summary>
		private bool _closeContour;

		/// <summary>
		/// LabelContainsValue property.
		/// </summary>
		private bool _displaysValue;
        #endregion
		/// <summary>
		/// RadarAreaSeries constructor.
		/// </summary>
		public RadarAreaSeries() : base()
		{
			// A new series starts with empty values and collections and with no single area border
			// or fill (null).
			this._values = new DoubleCollection();
			this._areaBorders = new LineCollection();
			this._areaFills = new FillCollection();
			this._areaBorder = _DefaultAreaBorder;
			this._areaFill = _DefaultAreaFill;
			this._gapDepth = _DefaultGapDepth;
			this._closeContour = _DefaultCloseContour;
			this._displaysValue = _DefaultLabelContainsValue;
			// These subscriptions make edits to the collections, such as adding a value, raise the
			// series' Changed through OnChanged.
			_values.Changed += new EventHandler(_OnValueChanged);
			_areaBorders.Changed += new EventHandler(_OnAreaBorderChanged);
			_areaFills.Changed += new EventHandler(_OnAreaFillChanged);
		}
		/// <summary>
		/// RadarAreaSeries constructor.
		/// </summary>
		/// <param name="series"></param>
		public RadarAreaSeries(RadarAreaSeries series) : base(series)
		{
			// The three collections are rebuilt from the source's through their copy constructors.
			// AreaBorder and AreaFill are plain reference assignments, so the copy shares those
			// two objects with the source.
			this._values = new DoubleCollection(series._values);
			this._areaBorders = new LineCollection(series._areaBorders);
			this._areaFills = new FillCollection(series._areaFills);
			this._areaBorder = series._areaBorder;
			this._areaFill = series._areaFill;
			this._gapDepth = series._gapDepth;
			this._closeContour = series._closeContour;
			this._displaysValue = series._displaysValue;
			// The new collections need their own subscriptions; without them, edits to the copy's
			// values, borders or fills would not raise its Changed.
			_values.Changed += new EventHandler(_OnValueChanged);
			_areaBorders.Changed += new EventHandler(_OnAreaBorderChanged);
			_areaFills.Changed += new EventHandler(_OnAreaFillChanged);
		}

		/// <summary>
		/// Clone
		/// </summary>
		public object Clone()
		{
			// Cloning goes through the copy constructor, so the clone gets its own collections but
			// shares the single border and fill objects.
			return new RadarAreaSeries(this);
		}

        [FpCategory("Category_Data")]
        [ResourceKey("Count")]
        [Browsable(false)]
        public override int Count
        {
            get
            {
                // The point count is the number of entries in Values.
                return _values.Count;
            }
        }

		/// <summary>
		/// ValuesProperty.
		/// </summary>
        [FpCategory("Category_Data")]
		[ResourceKey("Series_Values")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection Values
		{
			get
			{
				// Values has no setter, so the collection instance and its subscription stay in
				// place for the series' lifetime; callers change its contents, not the instance.
				return _values;
			}
		}
        
		/// <summary>
		/// Area part outer side border property.
		/// </summary>
        [FpCategory("Category_Appearance")]        
		[ResourceKey("Series_AreaBorders")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineCollection AreaBorders
		{
			get
			{
				return _areaBorders;
			}
		}
		
		/// <summary>
		/// Area part outer side fill Property.
		/// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_AreaFills")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FillCollection AreaFills
		{
			get
			{
				return _areaFills;
			}
		}

		/// <summary>
		/// AreaBorderProperty.
		/// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("AreaBorder")]
		[DefaultValue(_DefaultAreaBorder)]
		public Line AreaBorder
		{
			get
			{
				return this._areaBorder;
			}
			set
			{
				// Only a different value updates the field and raises Changed; assigning null
				// removes the single area border.
				if(this._areaBorder != value)
				{
					this._areaBorder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// AreaFillProperty.
		/// </summary>
        [FpCategory("Category_Appearance")]
		[ResourceKey("AreaFill")]
		[DefaultValue(_DefaultAreaFill)]
		public Fill AreaFill
		{
			get
			{
				return this._areaFill;
			}
			set
			{
				if(this._areaFill != value)
				{
					this._areaFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// GapDepthProperty.
		/// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("GapDepth")]
		[DefaultValue(_DefaultGapDepth)]
		public float GapDepth
		{
			get
			{
				return this._gapDepth;
			}
			set
			{
				// Setting the current value returns before the range check, so it never throws. A
				// new value must lie in 0 to 5 inclusive: for example, 5.0 is accepted and 5.1
				// throws.
				if (this._gapDepth != value)
				{
					if (!(0.0f <= value && value <= 5.0f))
					{
						throw new ArgumentOutOfRangeException("value");
					}
					this._gapDepth = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// CloseContourProperty.
		/// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("CloseContour")]
		[DefaultValue(_DefaultCloseContour)]
		public bool CloseContour
		{
			get
			{
				return this._closeContour;
			}
			set
			{
				if(this._closeContour != value)
				{
					this._closeContour = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// DisplaysValueProperty.
		/// </summary>
        [FpCategory("Category_Labels")]
		[ResourceKey("Series_LabelContainsValue")]
		[DefaultValue(_DefaultLabelContainsValue)]
		public bool LabelContainsValue
		{
			get
			{
				return this._displaysValue;
			}
			set
			{
				if(this._displaysValue != value)
				{
					this._displaysValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// _onValueChanged notify by changed values to container.
		/// </summary>
		private void _OnValueChanged(
			object sender,
			EventArgs e
			)
		{
			// Each collection handler reports through OnChanged with empty arguments, so listeners
			// see a series change but not which collection changed.
			OnChanged(EventArgs.Empty);
		}
		/// <summary>
		/// _OnAreaBorderChanged notify by changed borders to container.
		/// </summary>
		private void _OnAreaBorderChanged(
			object sender,
			EventArgs e
			)
		{
			OnChanged(EventArgs.Empty);
		}
		/// <summary>
		/// _OnAreaFillChanged notify by changed fill to container.
		/// </summary>
		private void _OnAreaFillChanged(
			object sender,
			EventArgs e
			)
		{
			OnChanged(EventArgs.Empty);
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
			// One converter per type parses Line, Fill and float values from invariant strings,
			// matching the converters WriteXml uses to produce them.
			Type t = typeof(Line);
			ChartHelpers.IValueConverter ser1 = ChartHelpers.ValueConverters.CreateValueConverter(t);
			Type t2 = typeof(Fill);
			ChartHelpers.IValueConverter ser2 = ChartHelpers.ValueConverters.CreateValueConverter(t2);
			Type t3 = typeof(float);
			ChartHelpers.IValueConverter ser3 = ChartHelpers.ValueConverters.CreateValueConverter(t3);

			// The scalar settings come from attributes of the current element before base.ReadXml
			// runs. The fields are assigned directly, so reading raises no Changed.
			this._areaFill = (Fill)ser2.FromInvariantString(
				reader.GetAttribute("AreaFill"));
			this._areaBorder = (Line)ser1.FromInvariantString(
				reader.GetAttribute("AreaBorder"));
			this._gapDepth = (float)ser3.FromInvariantString(
				reader.GetAttribute("GapDepth"));
			// Boolean.Parse accepts the True and False text that WriteXml writes with
			// bool.ToString; a missing attribute yields null, and Parse throws.
			this._closeContour = Boolean.Parse(
				reader.GetAttribute("CloseContour"));
			this._displaysValue = Boolean.Parse(
				reader.GetAttribute("LabelContainsValue"));

			base.ReadXml(reader);
		}

		/// <summary>
		/// ReadXmlElement
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		protected override bool ReadXmlElement(XmlReader reader)
		{
            // The base class gets the first chance at each child element, and only names it does
            // not handle reach ReadRadarAreaElement. A false result means neither claimed the
            // element.
            if (base.ReadXmlElement(reader))
				return true;
			if (ReadRadarAreaElement(reader))
				return true;
            return false;
		}

		/// <summary>
		/// Reads the elements that belong to the radar area series.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		private bool ReadRadarAreaElement(XmlReader reader)
		{
			#region values
			if (reader.Name == "Values")
			{
				// Values are read into the existing collection, so its Changed subscription is
				// kept.
				ChartHelpers.ReadDoubleCollectionXml(reader, this._values);
				return true;
			}
			#endregion

            #region categoryName
            if (reader.Name == "CategoryNames")
            {
                ChartHelpers.ReadStringCollectionXml(reader, this.CategoryNames);
                return true;
            }
            #endregion

            #region areaborders
            if (reader.Name == "AreaBorders")
            {
                // Borders are stored as attributes named areaBorder0, areaBorder1 and so on. The
                // collection is cleared and refilled only when at least one attribute is present,
                // so an empty AreaBorders element leaves the current borders unchanged.
                if (reader.HasAttributes)
                {
                    Type t = typeof(Line);
                    ChartHelpers.IValueConverter ser = ChartHelpers.ValueConverters.CreateValueConverter(t);
                    this._areaBorders.Clear();
                    // MoveToNextAttribute walks each attribute of the element and
                    // ReadContentAsString takes its value. The attribute names are not used, so
                    // order in the document decides order in the collection.
                    while (reader.MoveToNextAttribute())
                    {
                        this._areaBorders.Add(
                            (Line)ser.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }
            #endregion

            #region areafills
            if (reader.Name == "AreaFills")
            {
                // Fills use the same attribute scheme as borders: two fills arrive as areaFill0
                // and areaFill1 and are added in that order.
                if (reader.HasAttributes)
                {
                    Type t = typeof(Fill);
                    ChartHelpers.IValueConverter ser = ChartHelpers.ValueConverters.CreateValueConverter(t);
                    this._areaFills.Clear();
                    while (reader.MoveToNextAttribute())
                    {
                        this._areaFills.Add(
                            (Fill)ser.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }
            #endregion

            return false;
		}

		/// <summary>
		/// WriteXml
		/// </summary>
		/// <param name="writer"></param>
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("RadarAreaSeries");

			#region radarareaseries property
			Type t = typeof(Line);
			ChartHelpers.IValueConverter ser1 = ChartHelpers.ValueConverters.CreateValueConverter(t);
			Type t2 = typeof(Fill);
			ChartHelpers.IValueConverter ser2 = ChartHelpers.ValueConverters.CreateValueConverter(t2);
			Type t3 = typeof(float);
			ChartHelpers.IValueConverter ser3 = ChartHelpers.ValueConverters.CreateValueConverter(t3);
			// All series attributes are written right after the start tag and before
			// base.WriteXml, since XmlWriter accepts attributes only before an element's content.
			// A null single border or fill is left out.
			if (this._areaBorder != null)
				writer.WriteAttributeString(
					"AreaBorder", ser1.ToInvariantString(this._areaBorder));
			if (this._areaFill != null)
				writer.WriteAttributeString(
					"AreaFill", ser2.ToInvariantString(this._areaFill));
			// GapDepth goes through the float converter so it round-trips with the converter
			// ReadXml uses.
			writer.WriteAttributeString(
				"GapDepth", ser3.ToInvariantString(this._gapDepth));
			writer.WriteAttributeString(
				"CloseContour", this._closeContour.ToString());
			writer.WriteAttributeString(
				"LabelContainsValue", this._displaysValue.ToString());
			#endregion

			base.WriteXml(writer);

			// Values
			writer.WriteStartElement("Values");
			// Values and CategoryNames are always written as elements, empty when there is nothing
			// to write.
			if (this._values != null)
				ChartHelpers.WriteDoubleCollectionXml(writer, this._values, "value");
			writer.WriteEndElement();

            // CategoryNames
            writer.WriteStartElement("CategoryNames");
            if (this.CategoryNames != null)
                ChartHelpers.WriteStringCollectionXml(writer, this.CategoryNames, "categoryName");
            writer.WriteEndElement();

            // AreaFills
            writer.WriteStartElement("AreaFills");
            // Each fill becomes an attribute named areaFill plus its index, for example areaFill0
            // and areaFill1 for two fills. With no fills the element is written empty, and reading
            // it leaves the fills alone.
            if ((this._areaFills != null) && (this._areaFills.Count > 0))
            {
                for (
                    int i = 0;
                    i < this._areaFills.Count;
                    ++i
                    )
                    writer.WriteAttributeString(
                        "areaFill" + i, ser2.ToInvariantString(this._areaFills[i]));
            }
            writer.WriteEndElement();

            // AreaBorders
            writer.WriteStartElement("AreaBorders");
            // Borders follow the same index-suffixed attribute scheme, as areaBorder0, areaBorder1
            // and so on.
            if ((this._areaBorders != null) && (this._areaBorders.Count > 0))
            {
                for (
                    int i = 0;
                    i < this._areaBorders.Count;
                    ++i
                    )
                    writer.WriteAttributeString(
                        "areaBorder" + i, ser1.ToInvariantString(this._areaBorders[i]));
            }
            writer.WriteEndElement();

			// Closes the RadarAreaSeries element opened at the start, after the base content and
			// the four child elements.
			writer.WriteEndElement();
		}
		#endregion
	}
}
