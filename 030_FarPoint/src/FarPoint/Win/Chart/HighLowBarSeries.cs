/*
 * HighLowBarSeries is a chart series that pairs a list of high values with a list of low values
 * and carries the bar appearance and label settings used to draw them. Every property setter and
 * every owned collection routes its changes into OnChanged, so one event reports any edit to data
 * or appearance. The copy constructor, which Clone uses, builds new collections from the source's
 * collections and re-subscribes to them, but it shares the single Line, Fill and Bevel references.
 * WriteXml emits the scalar settings as attributes and then child elements for values, category
 * names and per-point appearance lists. ReadXml reads those attributes back and passes control to
 * the base class, and the child elements are matched in ReadXmlElement.
 */
namespace FarPoint.Win.Chart
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents a high-low-bar series.
    /// </summary>
    [ Serializable]
    [TypeConverter(typeof(GenericTypeConverter<HighLowBarSeries>))]
    public class HighLowBarSeries : YSeries, ICloneable, IXmlSerializable 
    {
		/// <summary>
		/// These constants feed both the constructor and the DefaultValue attributes below, so
		/// changing one here changes the initial value and the designer default together;
		/// reference-type constants can only be null.
		/// </summary>
		private const Line _defaultBarBorder = null;
		private const Fill _defaultBarFill = null;
		private const BarShape _defaultBarShape = BarShape.Box;
        private const Bevel _defaultBottomBevel = null;
        private const Bevel _defaultTopBevel = null;
		/// <summary>
		/// Both gap defaults of 1.5 lie inside the 0 to 5 range that the GapWidth and GapDepth
		/// setters enforce.
		/// </summary>
		private const float _defaultGapWidth = 1.5f;
        private const float _defaultGapDepth = 1.5f;
        private const bool _defaultVaryColors = false;
        private const bool _defaultLabelContainsHighValue = true;
        private const bool _defaultLabelContainsLowValue = true;

        /// <summary>
        /// High and low values are paired by index; Count reports only as many points as the
        /// shorter of the two lists holds.
        /// </summary>
        private DoubleCollection _highValues;
        private DoubleCollection _lowValues;
		/// <summary>
		/// These per-point appearance lists sit alongside the single BarBorder, BarFill,
		/// BottomBevel and TopBevel values, and they are serialized separately from them as
		/// numbered attributes.
		/// </summary>
		private LineCollection _barBorders;
		private FillCollection _barFills;
        private BevelCollection _bottomBevels;
        private BevelCollection _topBevels;
        private Line _barBorder;
        private Fill _barFill;
        private BarShape _barShape;
        private Bevel _bottomBevel;
        private Bevel _topBevel;
        private float _gapWidth;
        private float _gapDepth; 
        private bool _varyColors;
        /// <summary>
        /// These flags only hold label settings; they are raised through OnChanged like the
        /// appearance properties.
        /// </summary>
        private bool _lcLabelContainsHighValue;
        private bool _lcLabelContainsLowValue;

        /// <summary>
        /// Creates a <see cref="HighLowBarSeries"/> object.
        /// </summary>
        public HighLowBarSeries()
        {
            // The collections are created before the handlers are attached below, so each one
            // exists when its Changed event is subscribed.
            this._highValues = new DoubleCollection();
            this._lowValues = new DoubleCollection();
			this._barBorders = new LineCollection();
			this._barFills = new FillCollection();
            this._bottomBevels = new BevelCollection();
            this._topBevels = new BevelCollection();
			this._barBorder = _defaultBarBorder;
			this._barFill = _defaultBarFill;
			this._barShape = _defaultBarShape;
            this._bottomBevel = _defaultBottomBevel;
            this._topBevel = _defaultTopBevel;
			this._gapWidth = _defaultGapWidth;
            this._gapDepth = _defaultGapDepth;
            this._varyColors = _defaultVaryColors;
            this._lcLabelContainsHighValue = _defaultLabelContainsHighValue;
            this._lcLabelContainsLowValue = _defaultLabelContainsLowValue;

            // Subscribing here makes edits to the contents of a collection, such as adding a high
            // value, raise the series' own OnChanged; the collection getters have no setters, so
            // these subscriptions stay bound to the same instances for the object's life.
            this._highValues.Changed += this.HandleHighValuesChanged;
            this._lowValues.Changed += this.HandleLowValuesChanged;
			this._barBorders.Changed += this.HandleBarBordersChanged;
			this._barFills.Changed += this.HandleBarFillsChanged;
            this._bottomBevels.Changed += this.HandleBottomBevelsChanged;
            this._topBevels.Changed += this.HandleTopBevelsChanged;
        }

        /// <summary>
        /// Creates a <see cref="HighLowBarSeries"/> object that is a copy of the given object.
        /// </summary>
        /// <param name="series">The object to copy.</param>
        public HighLowBarSeries(HighLowBarSeries series) : base(series)
        {
            // New collection instances are built from the source's collections, so adding or
            // removing items on the copy does not alter the original's lists.
            this._highValues = new DoubleCollection(series._highValues);
            this._lowValues = new DoubleCollection(series._lowValues);
			this._barBorders = new LineCollection(series._barBorders);
			this._barFills = new FillCollection(series._barFills);
            this._bottomBevels = new BevelCollection(series._bottomBevels);
            this._topBevels = new BevelCollection(series._topBevels);
			// These fields are assigned by reference, so the copy and the original share the same
			// Line, Fill and Bevel objects.
			this._barBorder = series._barBorder;
            this._barFill = series._barFill;
            this._barShape = series._barShape;
            this._bottomBevel = series._bottomBevel;
            this._topBevel = series._topBevel;
            this._gapWidth = series._gapWidth;
            this._gapDepth = series._gapDepth;
            this._varyColors = series._varyColors;
            this._lcLabelContainsHighValue = series._lcLabelContainsHighValue;
            this._lcLabelContainsLowValue = series._lcLabelContainsLowValue;

            // The handlers must be attached to the new collections; the source's subscriptions are
            // bound to the source object and do not carry over.
            this._highValues.Changed += this.HandleHighValuesChanged;
            this._lowValues.Changed += this.HandleLowValuesChanged;
			this._barBorders.Changed += this.HandleBarBordersChanged;
			this._barFills.Changed += this.HandleBarFillsChanged;
            this._bottomBevels.Changed += this.HandleBottomBevelsChanged;
            this._topBevels.Changed += this.HandleTopBevelsChanged;
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A copy of this object</returns>
        public object Clone()
        {
            // Clone delegates entirely to the copy constructor, so any field added to the class
            // must also be copied there.
            return new HighLowBarSeries(this);
        }

        #region YSeries Members

        /// <summary>
        /// Gets the number of data points in this series.
        /// </summary>
        [Browsable(false)]
        [FpCategory("Category_Data")]
        [ResourceKey("Count")]
        public override int Count
        {
            get
            {
                // The point count is the shorter list's length; for example, 5 high values and 3
                // low values give a Count of 3, and the two extra high values are not counted.
                return Math.Min(this._highValues.Count, this._lowValues.Count);
            }
        }

        #endregion

        #region Category Data

        /// <summary>
        /// Gets a <see cref="DoubleCollection">collection</see> of high values.
        /// </summary>
        [FpCategory("Category_Data")]
        [ResourceKey( "Series_HighValues")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection HighValues
        {
            // Returns the live collection that the constructor subscribed to, so callers edit it
            // in place rather than replacing it.
            get { return this._highValues; }
        }

        /// <summary>
        /// Gets a <see cref="DoubleCollection">collection</see> of low values.
        /// </summary>
        [FpCategory("Category_Data")]
        [ResourceKey( "Series_LowValues")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection LowValues
        {
            get { return this._lowValues; }
        }
		#endregion
		#region Category Appearance

        /// <summary>
        /// Gets a <see cref="LineCollection">collection</see> of border lines of the bars.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_BarBorders")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineCollection BarBorders
		{
			get { return this._barBorders; }
		}

        /// <summary>
        /// Gets a <see cref="FillCollection">collection</see> of fills of the bars.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_BarFills")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FillCollection BarFills
		{
			get { return this._barFills; }
		}

        /// <summary>
        /// Gets a <see cref="BevelCollection">collection</see> of bottom bevels.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_BottomBevels")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BevelCollection BottomBevels
        {
            get { return this._bottomBevels; }
        }

        /// <summary>
        /// Gets a <see cref="BevelCollection">collection</see> of top bevels.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_TopBevels")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BevelCollection TopBevels
        {
            get { return this._topBevels; }
        }

		/// <summary>
		/// Gets or sets the border line of the bars.
		/// </summary>
		/// <value>A line defining the appearance of the borders.</value>
        [FpCategory("Category_Appearance")]
        [ResourceKey("BarBorder")]
		[DefaultValue(_defaultBarBorder)]
		public Line BarBorder
		{
			get { return this._barBorder; }
			set
			{
				// Only a value that differs under != is stored and announced; assigning the
				// current value raises no event.
				if ( this._barBorder != value)
				{
					this._barBorder = value;
					this.OnChanged( EventArgs.Empty);
				}
			}
		}

        /// <summary>
        /// Gets or sets the fill of the bars.
        /// </summary>
        /// <value>A fill defining the appearance of the fill.</value>
        [FpCategory("Category_Appearance")]
        [ResourceKey("BarFill")]
        [DefaultValue(_defaultBarFill)]
		public Fill BarFill
		{
			get { return this._barFill; }
			set
			{
				if ( this._barFill != value)
				{
					this._barFill = value;
					this.OnChanged( EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the shape of the bars.
		/// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("BarShape")]
		[DefaultValue(_defaultBarShape)]
		public BarShape BarShape
		{
			get { return this._barShape; }
			set
			{
				if ( this._barShape != value)
				{
					this._barShape = value;
					this.OnChanged( EventArgs.Empty);
				}
			}
		}

        /// <summary>
        /// Gets or sets the bevel to use on the bottom of the bars.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("BottomBevel")]
        [DefaultValue(_defaultBottomBevel)]
        public Bevel BottomBevel
        {
            get { return this._bottomBevel; }
            set
            {
                if (this._bottomBevel != value)
                {
                    this._bottomBevel = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the bevel to use on the top of the bars.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("TopBevel")]
        [DefaultValue(_defaultTopBevel)]
        public Bevel TopBevel
        {
            get { return this._topBevel; }
            set
            {
                if (this._topBevel != value)
                {
                    this._topBevel = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of gaps between bars.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("GapWidth")]
        [DefaultValue(_defaultGapWidth)]
        public float GapWidth
        {
            get { return this._gapWidth; }
            set
            {
                if (this._gapWidth != value)
                {
                    // The comparisons are written negated so that NaN fails both and is rejected;
                    // 0 and 5 are accepted, while -0.1 or 5.1 throw before the field changes.
                    if (!(0.0f <= value) || !(value <= 5.0f))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this._gapWidth = value; 
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the depth of gaps between bars.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("GapDepth")]
        [DefaultValue(_defaultGapDepth)]
        public float GapDepth
        {
            get { return this._gapDepth; }
            set
            {
                if (this._gapDepth != value)
                {
                    // This is the same 0 to 5 check as GapWidth; for example, 2.5 is stored and
                    // raises OnChanged, while 6 throws and leaves the old depth in place.
                    if (!(0.0f <= value) || !(value <= 5.0f))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this._gapDepth = value; 
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the if the colors should be varied for points in the series.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("VaryColors")]
        [DefaultValue(_defaultVaryColors)]
        public bool VaryColors
        {
            get { return this._varyColors; }
            set
            {
                // Only a real change of the flag raises OnChanged, as with the other setters.
                if (this._varyColors != value)
                {
                    this._varyColors = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

		#endregion
		#region Category Labels

        /// <summary>
        /// Gets or sets whether the series labels contain high values.
        /// </summary>
        [FpCategory("Category_Labels")]
        [ResourceKey( "Series_LabelContainsHighValue")]
        [DefaultValue(_defaultLabelContainsHighValue)]
        public bool LabelContainsHighValue
        {
            get
            {
                return this._lcLabelContainsHighValue;
            }
            set
            {
                if (this._lcLabelContainsHighValue != value)
                {
                    this._lcLabelContainsHighValue = value;
                    this.OnChanged( EventArgs.Empty);
                }
            }
        }
      
        /// <summary>
        /// Gets or sets whether the series labels contain low values.
        /// </summary>
        [FpCategory("Category_Labels")]
        [ResourceKey( "Series_LabelContainsLowValue")]
        [DefaultValue(_defaultLabelContainsLowValue)]
        public bool LabelContainsLowValue
        {
            get
            {
                return this._lcLabelContainsLowValue;
            }
            set
            {
                if (this._lcLabelContainsLowValue != value)
                {
                    this._lcLabelContainsLowValue = value;
                    this.OnChanged( EventArgs.Empty);
                }
            }
        }

        #endregion
		#region Event handler methods
		/// <summary>
		/// Called when the high values collection has changed.
		/// </summary>
		private void HandleHighValuesChanged( Object sender, EventArgs e)
        {
            // Each collection handler ignores its sender and arguments and forwards a plain change
            // notification, so listeners cannot tell which collection changed.
            this.OnChanged( EventArgs.Empty);
        }
		/// <summary>
		/// Called when the low values collection has changed.
		/// </summary>
		private void HandleLowValuesChanged(object sender, EventArgs e)
        {
            this.OnChanged( EventArgs.Empty);
        }

		/// <summary>
		/// Called when the BarBorders collection has changed.
		/// </summary>
		private void HandleBarBordersChanged(object sender, EventArgs e)
		{
			this.OnChanged( EventArgs.Empty);
		}
		/// <summary>
		/// Called when the BarFills collection has changed.
		/// </summary>
		private void HandleBarFillsChanged(object sender, EventArgs e)
        {
            this.OnChanged( EventArgs.Empty);
        }

        /// <summary>
        /// Called when the bottom bevels collection has changed.
        /// </summary>
        private void HandleBottomBevelsChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Called when the top bevels collection has changed.
        /// </summary>
        private void HandleTopBevelsChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        #endregion
        #region IXmlSerializable
        /// <summary>
        /// Gets the schema of the XML documentation
        /// </summary>
        /// <returns>null</returns>
        /// <remarks>This method is required by <see cref="IXmlSerializable"/> but no longer used</remarks>
        public override XmlSchema GetSchema()
        {
            // No schema is supplied; serialization depends only on ReadXml and WriteXml.
            return null;
        }

        /// <summary>
        /// Reads a HighLowBarSeries from an XMl document
        /// </summary>
        /// <param name="reader">The XMLTextReader</param>
        /// <remarks>This method is required by <see cref="IXmlSerializable"/></remarks>
        public override void ReadXml(System.Xml.XmlReader reader)
        { 
            // The converters are created once and reused for every attribute read below.
            ChartHelpers.IValueConverter typeConverterHelperLine = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
            ChartHelpers.IValueConverter typeConverterHelperFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
            ChartHelpers.IValueConverter typeConverterHelperBevel = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Bevel));
            ChartHelpers.IValueConverter typeConverterHelperFloat = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            // WriteXml omits BarBorder, BarFill, BottomBevel and TopBevel when they are null, so
            // GetAttribute can return null here for a missing attribute; the converter decides
            // what that yields.
            _barBorder = (Line)typeConverterHelperLine.FromInvariantString(reader.GetAttribute("BarBorder"));
            _barFill = (Fill)typeConverterHelperFill.FromInvariantString(reader.GetAttribute("BarFill"));
            // The ignoreCase argument is false, so the text must match a BarShape name exactly as
            // written by ToString in WriteXml; Enum.Parse throws if the attribute is absent or
            // unknown.
            _barShape = (BarShape)Enum.Parse(typeof(BarShape), reader.GetAttribute("BarShape"), false);
            // Both bevel attributes use the same Bevel converter, which WriteXml also uses, so the
            // strings round-trip through one format.
            _bottomBevel = (Bevel)typeConverterHelperBevel.FromInvariantString(reader.GetAttribute("BottomBevel"));
            _topBevel = (Bevel)typeConverterHelperBevel.FromInvariantString(reader.GetAttribute("TopBevel"));
            // Values read here are assigned straight to the fields, bypassing the 0 to 5 range
            // check and the OnChanged notification of the property setters.
            _gapWidth = (float)typeConverterHelperFloat.FromInvariantString(reader.GetAttribute("GapWidth"));
            _gapDepth = (float)typeConverterHelperFloat.FromInvariantString(reader.GetAttribute("GapDepth"));
            // bool.Parse accepts the "True" and "False" text produced by bool.ToString in
            // WriteXml, and it throws if the attribute is missing.
            _varyColors = bool.Parse(reader.GetAttribute("VaryColors"));
            _lcLabelContainsHighValue = bool.Parse(reader.GetAttribute("LabelContainsHighValue"));
            _lcLabelContainsLowValue = bool.Parse(reader.GetAttribute("LabelContainsLowValue"));

            // The attributes are read while the reader is still on the series element, before
            // base.ReadXml takes over the reader.
            base.ReadXml(reader);
        }

        /// <summary>
        /// Reads a xml element 
        /// </summary>
        /// <param name="reader">The XmlTextReader</param>
        /// <returns>True if the reader contains other nodes</returns>
        /// <remarks>This method is required by the class</remarks>
        protected override bool ReadXmlElement(System.Xml.XmlReader reader)
        {
            // The base class gets the first chance at each element; only names it does not claim
            // fall through to this series' names.
            if (base.ReadXmlElement(reader))
            {
                return true;
            }
            // A false result from both handlers tells the caller that the element was not
            // recognized here.
            if (this.ReadXmlElementHighLowSeries(reader))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches the child element names written by WriteXml; the order of the tests does not
        /// matter because each name is handled independently.
        /// </summary>
        private bool ReadXmlElementHighLowSeries(System.Xml.XmlReader reader)
        {
            if (reader.Name == "HighValues")
            {
                // The element name alone chooses the target collection, so HighValues and
                // LowValues may appear in either order in the XML.
                ChartHelpers.ReadDoubleCollectionXml(reader, this._highValues);
                return true;
            }
            if (reader.Name == "LowValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(reader, this._lowValues);
                return true;
            }
            if (reader.Name == "CategoryNames")
            {
                // Category names come from the base class's CategoryNames collection, but this
                // series both writes and reads them itself.
                ChartHelpers.ReadStringCollectionXml(reader, this.CategoryNames);
                return true;
            }
			if (reader.Name == "BarBorders")
			{
				// Only an element that has attributes clears and refills the list; an empty
				// BarBorders element leaves the existing borders unchanged.
				if (reader.HasAttributes == true)
				{
					ChartHelpers.IValueConverter typeConverterHelper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
					
					this._barBorders.Clear();  
					// Attribute names such as BarBorder0 are not inspected; the list order comes
					// from the order of the attributes in the element.
					while (reader.MoveToNextAttribute())
					{  
						this._barBorders.Add((FarPoint.Win.Chart.Line)typeConverterHelper.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}

			if (reader.Name == "BarFills")
			{
				if (reader.HasAttributes == true)
				{
					// Fills use their own converter, which matches the one WriteXml uses for the
					// BarFill attributes.
					ChartHelpers.IValueConverter typeConverterHelper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
					 
					this._barFills.Clear();  
					while (reader.MoveToNextAttribute())
					{  
						// Each attribute value is converted and appended, so three attributes
						// produce a list of three fills in document order.
						this._barFills.Add((FarPoint.Win.Chart.Fill)typeConverterHelper.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
            // Bottom and top bevels share the Bevel converter but fill separate collections,
            // chosen by the element name.
            if (reader.Name == "BottomBevels")
            {
                if (reader.HasAttributes == true)
                {
                    ChartHelpers.IValueConverter typeConverterHelper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Bevel));

                    // Clearing first replaces the old contents instead of appending to them; the
                    // Clear and Add calls raise Changed through the subscribed handler.
                    this._bottomBevels.Clear();
                    while (reader.MoveToNextAttribute())
                    {
                        this._bottomBevels.Add((FarPoint.Win.Chart.Bevel)typeConverterHelper.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }

            if (reader.Name == "TopBevels")
            {
                if (reader.HasAttributes == true)
                {
                    ChartHelpers.IValueConverter typeConverterHelper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Bevel));

                    // This follows the same clear-and-refill rule as BottomBevels, applied to the
                    // top bevel list.
                    this._topBevels.Clear();
                    while (reader.MoveToNextAttribute())
                    {
                        this._topBevels.Add((FarPoint.Win.Chart.Bevel)typeConverterHelper.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }

            // Returning false passes an unrecognized element back to ReadXmlElement.
            return false;
        }
        /// <summary>
        /// Writes HighLowBarSeries to an XMl document
        /// </summary>
        /// <param name="writer">The XMLTextWriter</param>
        /// <remarks>This method is required by <see cref="IXmlSerializable"/></remarks>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // The series writes its own wrapping element, so the caller gets one self-contained
            // HighLowBarSeries element.
            const string ValueName = "HighLowBarSeries";
            writer.WriteStartElement(ValueName);

            // One converter per type is reused for both the single values and the per-point lists,
            // which keeps their string forms identical.
            ChartHelpers.IValueConverter typeConverterHelperLine = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
            ChartHelpers.IValueConverter typeConverterHelperFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
            ChartHelpers.IValueConverter typeConverterHelperBevel = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Bevel));
            ChartHelpers.IValueConverter typeConverterHelperFloat = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            // An XmlWriter accepts attributes only before any child content, so every scalar
            // attribute is written here, ahead of base.WriteXml and the child elements.
            if (this._barBorder != null)
            {
                writer.WriteAttributeString("BarBorder", typeConverterHelperLine.ToInvariantString(this._barBorder));
            }
            if (this._barFill != null)
            {
                writer.WriteAttributeString("BarFill", typeConverterHelperFill.ToInvariantString(this._barFill));
            }
            // The enum is written by name, which Enum.Parse in ReadXml reads back.
            writer.WriteAttributeString("BarShape", this._barShape.ToString());
            if (this._bottomBevel != null)
            {
                writer.WriteAttributeString("BottomBevel", typeConverterHelperBevel.ToInvariantString(this._bottomBevel));
            }
            if (this._topBevel != null)
            {
                writer.WriteAttributeString("TopBevel", typeConverterHelperBevel.ToInvariantString(this._topBevel));
            }
            // The gap values always go out, even at their defaults, because ReadXml expects both
            // attributes.
            writer.WriteAttributeString("GapWidth", typeConverterHelperFloat.ToInvariantString(this._gapWidth));
            writer.WriteAttributeString("GapDepth", typeConverterHelperFloat.ToInvariantString(this._gapDepth));
            // bool.ToString writes "True" or "False", which bool.Parse accepts on read.
            writer.WriteAttributeString("VaryColors", this._varyColors.ToString());
            writer.WriteAttributeString("LabelContainsHighValue", this._lcLabelContainsHighValue.ToString());
            writer.WriteAttributeString("LabelContainsLowValue", this._lcLabelContainsLowValue.ToString());

            // The base class content comes after this element's attributes and before the series'
            // own child elements.
            base.WriteXml(writer);

            // The element is always written, even when empty, so the XML keeps a fixed set of
            // child elements.
            writer.WriteStartElement("HighValues");
            if (this._highValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this._highValues, "HighValue");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("LowValues");
            if (this._lowValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this._lowValues, "LowValue");
            }
            writer.WriteEndElement();

            // CategoryNames is read by ReadXmlElementHighLowSeries, which matches this element
            // name.
            writer.WriteStartElement("CategoryNames");
            if (this.CategoryNames != null)
            {
                ChartHelpers.WriteStringCollectionXml(writer, this.CategoryNames, "CategoryName");
            }
            writer.WriteEndElement();

			// Fills are written as numbered attributes on one element; for example, three fills
			// give BarFill0, BarFill1 and BarFill2, and ReadXml rebuilds the list from their
			// order.
			writer.WriteStartElement("BarFills");
			if (this._barFills != null && this._barFills.Count > 0)
			{
				for(int i=0; i<this._barFills.Count;i++) 
				{
					writer.WriteAttributeString("BarFill" + i.ToString(), typeConverterHelperFill.ToInvariantString(this._barFills[i]));
				}
			}
			writer.WriteEndElement();

			// BarBorders follows BarFills here, while the reader matches each element by name, so
			// the order of the two is not significant.
			writer.WriteStartElement("BarBorders");
			if (this._barBorders != null && this._barBorders.Count > 0)
			{
				for(int i=0; i<this._barBorders.Count;i++) 
				{
					writer.WriteAttributeString("BarBorder" + i.ToString(), typeConverterHelperLine.ToInvariantString(this._barBorders[i]));
				}
			}
			writer.WriteEndElement();

            // Bottom bevels are written as BottomBevel0, BottomBevel1 and so on, using the same
            // converter as the single BottomBevel attribute.
            writer.WriteStartElement("BottomBevels");
            if (this._bottomBevels != null && this._bottomBevels.Count > 0)
            {
                for (int i = 0; i < this._bottomBevels.Count; i++)
                {
                    writer.WriteAttributeString("BottomBevel" + i.ToString(), typeConverterHelperBevel.ToInvariantString(this._bottomBevels[i]));
                }
            }
            writer.WriteEndElement();

            // Top bevels use the same numbered-attribute layout, read back in attribute order.
            writer.WriteStartElement("TopBevels");
            if (this._topBevels != null && this._topBevels.Count > 0)
            {
                for (int i = 0; i < this._topBevels.Count; i++)
                {
                    writer.WriteAttributeString("TopBevel" + i.ToString(), typeConverterHelperBevel.ToInvariantString(this._topBevels[i]));
                }
            }
            writer.WriteEndElement();

            // This closes the HighLowBarSeries element opened at the start, after all child
            // elements are written.
            writer.WriteEndElement();
        }
        #endregion
    }
}
