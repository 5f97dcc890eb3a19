/*
 * Stores the data and appearance of a bar series: one value per bar, per-bar collections of
 * borders, fills and bevels, and single series-wide settings such as shape, gaps and origin. Every
 * setter and every collection's Changed event leads to OnChanged, so any edit surfaces as a change
 * notification from the series. The series round-trips through two formats. In XML
 * (IXmlSerializable), scalar settings are attributes of a start element named after the runtime
 * type, and collections are child elements. In binary serialization, GetObjectData writes the
 * state and the protected serialization constructor reads it back, so their keys must match. Clone
 * works through the copy constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Represents a bar series of values and assigns
    /// them to the <see cref="ValueAxis"/> and the <see cref="NormalAxis"/>.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GenericTypeConverter<BarSeries>))]
    public class BarSeries : YSeries, ICloneable, IXmlSerializable
    {

        /// <summary>
        /// A const of a reference type can only be null in C#, so these defaults are null. The same
        /// constants feed the DefaultValue attributes, so a null Line, Fill or Bevel counts as the
        /// default value.
        /// </summary>
        private const Line DefaultBarBorder = null;
        private const Fill DefaultBarFill = null;
        private const BarShape DefaultBarShape = BarShape.Box;
        private const Bevel DefaultBottomBevel = null;
        private const Bevel DefaultTopBevel = null;
        /// <summary>
        /// Both gap defaults of 1.5 lie inside the 0-to-5 range that the GapWidth and GapDepth
        /// setters enforce.
        /// </summary>
        private const float DefaultGapWidth = 1.5f;
        private const float DefaultGapDepth = 1.5f;
        private const bool DefaultVaryColors = false;
        private const bool DefaultAutoOrigin = true;
        /// <summary>
        /// The default origin is 0. AutoOrigin and Origin are separate fields, and changing one
        /// never alters the other.
        /// </summary>
        private const double DefaultOrigin = 0;
        private const bool DefaultLabelContainsValue = true;

        //variables
        internal DoubleCollection valuesCollection;
        /// <summary>
        /// The per-bar collections have lengths independent of Values; only Values determines
        /// Count.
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
        private bool _autoOrigin;
        private double _origin;
        private bool _labelContainsValue;
        /// <summary>
        /// The data source objects are kept exactly as set. Binary serialization stores them, but
        /// WriteXml does not.
        /// </summary>
        private object _orgValueSource;
        private object _orgCategorySource;
        /// <summary>
        /// The copy constructor copies this flag and binary serialization keeps it, but it is not
        /// part of the XML output.
        /// </summary>
        private bool _isHistogramBar = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarSeries"/> class.
        /// </summary>
        public BarSeries()
        {
            // The collections are created before the handlers below are attached. Each handler
            // only calls OnChanged, so editing any collection raises Changed on the series.
            valuesCollection = new DoubleCollection();
            _barBorders = new LineCollection();
            _barFills = new FillCollection();
            _bottomBevels = new BevelCollection();
            _topBevels = new BevelCollection();
            _barBorder = DefaultBarBorder;
            _barFill = DefaultBarFill;
            _barShape = DefaultBarShape;
            _bottomBevel = DefaultBottomBevel;
            _topBevel = DefaultTopBevel;
            _gapWidth = DefaultGapWidth;
            _gapDepth = DefaultGapDepth;
            _varyColors = DefaultVaryColors;
            _autoOrigin = DefaultAutoOrigin;
            _origin = DefaultOrigin;
            _labelContainsValue = DefaultLabelContainsValue;

            // Without these subscriptions, adding or removing values or per-bar styles would
            // change the series without notifying its listeners.
            valuesCollection.Changed += new EventHandler(values_Changed);
            _barBorders.Changed += new EventHandler(barBorders_Changed);
            _barFills.Changed += new EventHandler(barFills_Changed);
            _bottomBevels.Changed += new EventHandler(bottomBevels_Changed);
            _topBevels.Changed += new EventHandler(topBevels_Changed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarSeries"/> class by copying another one.
        /// </summary>
        /// <param name="series">source specified to copy</param>
        public BarSeries(BarSeries series)
            : base(series)
        {
            // Each collection is rebuilt into a new instance through its copy constructor. Adding
            // or removing items in the copy's collections therefore leaves the source's
            // collections unchanged.
            valuesCollection = new DoubleCollection(series.valuesCollection);
            _barBorders = new LineCollection(series._barBorders);
            _barFills = new FillCollection(series._barFills);
            _bottomBevels = new BevelCollection(series._bottomBevels);
            _topBevels = new BevelCollection(series._topBevels);
            // Line, Fill and Bevel are reference types, so these single settings share the same
            // objects with the source series.
            _barBorder = series._barBorder;
            _barFill = series._barFill;
            _barShape = series._barShape;
            _bottomBevel = series._bottomBevel;
            _topBevel = series._topBevel;
            _gapWidth = series._gapWidth;
            _gapDepth = series._gapDepth;
            _varyColors = series._varyColors;
            _autoOrigin = series._autoOrigin;
            _origin = series._origin;
            _labelContainsValue = series._labelContainsValue;
            _isHistogramBar = series._isHistogramBar;
            // Handlers must be attached to the new collections. The source's subscriptions remain
            // on the source's own collections.
            valuesCollection.Changed += new EventHandler(values_Changed);
            _barBorders.Changed += new EventHandler(barBorders_Changed);
            _barFills.Changed += new EventHandler(barFills_Changed);
            _bottomBevels.Changed += new EventHandler(bottomBevels_Changed);
            _topBevels.Changed += new EventHandler(topBevels_Changed);
        }

        /// <summary>
        /// Creates a new <see cref="BarSeries"/>
        /// that is a copy of the current instance.
        /// </summary>
        /// <returns>clone instance of BarSeries</returns>
        public virtual object Clone()
        {
            // The method is virtual, but this implementation always builds a BarSeries through the
            // copy constructor.
            return new BarSeries(this);
        }

        internal override int ErrorBarCapacity
        {
            get
            {
                // A bar series reports an error bar capacity of 1.
                return 1;
            }
        }

        /// <summary>
        /// Gets the number of bars to be plotted.
        /// </summary>
        [Browsable(false)]
        [FpCategory("Category_Data")]
        [ResourceKey("Count")]
        public override int Count
        {
            get
            {
                // Count is the number of entries in Values. Empty Values gives 0 regardless of how
                // many fills or borders are set.
                return this.valuesCollection.Count;
            }
        }

        /// <summary>
        /// Gets the collection of values for the bar series.
        /// </summary>
        [FpCategory("Category_Data")]
        [ResourceKey("Series_Values")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual DoubleCollection Values
        {
            get
            {
                // Returns the live collection. There is no setter, so callers edit the items in
                // place and the series is notified through values_Changed.
                return this.valuesCollection;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="Line"/> to use to
        /// draw the borders of each bar.
        /// </summary>
        /// <seealso cref="BarBorder"/>
        /// <seealso cref="Line"/>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_BarBorders")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection BarBorders
        {
            get
            {
                // The per-bar collections follow the same rule as Values: they are edited in place
                // and never replaced, so the handler attached in the constructor stays valid.
                return this._barBorders;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="Fill"/> to use to
        /// draw the bars.
        /// </summary>
        /// <seealso cref="BarFill"/>
        /// <seealso cref="Fill"/>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_BarFills")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillCollection BarFills
        {
            get
            {
                return this._barFills;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="Bevel"/> to use to
        /// apply a bottom bevel to each bar.
        /// </summary>
        /// <seealso cref="BottomBevel"/>
        /// <seealso cref="Bevel"/>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_BottomBevels")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BevelCollection BottomBevels
        {
            get
            {
                return this._bottomBevels;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="Bevel"/> to use to
        /// apply a top bevel to each bar.
        /// </summary>
        /// <seealso cref="TopBevel"/>
        /// <seealso cref="Bevel"/>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_TopBevels")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BevelCollection TopBevels
        {
            get
            {
                return this._topBevels;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Line"/>
        /// to use to draw the bar borders.
        /// </summary>
        /// <seealso cref="Line"/>
        /// <seealso cref="BarBorders"/>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultBarBorder)]
        [ResourceKey("BarBorder")]
        public Line BarBorder
        {
            get
            {
                return this._barBorder;
            }
            set
            {
                // This is a reference comparison. Assigning the same instance raises nothing, and
                // this setter does not subscribe to changes inside the Line.
                if (this._barBorder != value)
                {
                    this._barBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Fill"/>
        /// to use to draw the bars.
        /// </summary>
        /// <seealso cref="Fill"/>
        /// <seealso cref="BarFills"/>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultBarFill)]
        [ResourceKey("BarFill")]
        public Fill BarFill
        {
            get
            {
                return this._barFill;
            }
            set
            {
                if (this._barFill != value)
                {
                    this._barFill = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the shape of shape drawn for each bar.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultBarShape)]
        [ResourceKey("BarShape")]
        public BarShape BarShape
        {
            get
            {
                return this._barShape;
            }
            set
            {
                // BarShape is an enum, so the comparison is by value; Box is both the initial
                // value and the DefaultValue.
                if (this._barShape != value)
                {
                    this._barShape = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Bevel"/>
        /// to use to apply a bottom bevel to each bar.
        /// </summary>
        /// <seealso cref="Bevel"/>
        /// <seealso cref="BottomBevels"/>
        /// <seealso cref="TopBevel"/>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultBottomBevel)]
        [ResourceKey("BottomBevel")]
        public Bevel BottomBevel
        {
            get
            {
                return this._bottomBevel;
            }
            set
            {
                if (this._bottomBevel != value)
                {
                    this._bottomBevel = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Bevel"/>
        /// to use to apply a top bevel to each bar.
        /// </summary>
        /// <seealso cref="Bevel"/>
        /// <seealso cref="TopBevels"/>
        /// <seealso cref="BottomBevel"/>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultTopBevel)]
        [ResourceKey("TopBevel")]
        public Bevel TopBevel
        {
            get
            {
                return this._topBevel;
            }
            set
            {
                if (this._topBevel != value)
                {
                    this._topBevel = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the amount of space between the bars in a
        /// category as a percentage of the category length.
        /// </summary>
        /// <remarks>This property must be a value between 0 and 5.</remarks>
        /// <seealso cref="GapDepth"/>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultGapWidth)]
        [ResourceKey("GapWidth")]
        public virtual float GapWidth
        {
            get
            {
                return this._gapWidth;
            }
            set
            {
                // The range check runs only when the value differs, so assigning the current value
                // never throws. The range is inclusive: 0 and 5 pass, 5.1 throws, and NaN fails
                // both comparisons and throws.
                if (this._gapWidth != value)
                {
                    if (!(0 <= value && value <= 5))
                        throw new ArgumentOutOfRangeException("value");

                    this._gapWidth = value;
                    OnChanged(EventArgs.Empty);
                }
            }

        }

        /// <summary>
        /// Gets or sets amount of depth space between the bars in a
        /// category as a percentage of the category length.
        /// </summary>
        /// <remarks>This property must be a value between 0 and 5.</remarks>
        /// <seealso cref="GapWidth"/>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultGapDepth)]
        [ResourceKey("GapDepth")]
        public float GapDepth
        {
            get
            {
                return this._gapDepth;
            }
            set
            {
                if (this._gapDepth != value)
                {
                    // GapDepth follows the same inclusive 0-to-5 rule as GapWidth. For example, 2
                    // is stored and raises Changed, while -0.5 throws before the field changes.
                    if (!(0 <= value && value <= 5))
                        throw new ArgumentOutOfRangeException("value");

                    this._gapDepth = value;
                    OnChanged(EventArgs.Empty);
                }
            }

        }

        /// <summary>
        /// Indicates if each bar is to be drawn in a different color.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultVaryColors)]
        [ResourceKey("VaryColors")]
        public virtual bool VaryColors
        {
            get
            {
                return this._varyColors;
            }
            set
            {
                if (this._varyColors != value)
                {
                    this._varyColors = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Indicates whether <see cref="MultidimensionalChart.ValueAxis"/> automatically uses the bar series <see cref="Origin"/> value for the axis origin.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultAutoOrigin)]
        [ResourceKey("BarSeries_AutoOrigin")]
        public virtual bool AutoOrigin
        {
            get
            {
                return this._autoOrigin;
            }
            set
            {
                if (this._autoOrigin != value)
                {
                    this._autoOrigin = value;
                    OnChanged(EventArgs.Empty);
                }
            }

        }

        /// <summary>
        /// Gets or sets the value of the zero value of <see cref="MultidimensionalChart.ValueAxis"/>.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultOrigin)]
        [ResourceKey("BarSeries_Origin")]
        public virtual double Origin
        {
            get
            {
                return _origin;
            }
            set
            {
                if (this._origin != value)
                {
                    // Every finite double passes this check. NaN fails both comparisons, and
                    // positive or negative infinity lies beyond MaxValue or MinValue, so those
                    // three values throw.
                    if (!(Double.MinValue <= value && value <= Double.MaxValue))
                        throw new ArgumentOutOfRangeException("value");
                    _origin = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Indicates whether <see cref="BarSeries">BarSeries</see> 
        /// displays the associated value along with the label on a bar.
        /// </summary>
        [FpCategory("Category_Labels")]
        [DefaultValue(DefaultLabelContainsValue)]
        [ResourceKey("Series_LabelContainsValue")]
        public bool LabelContainsValue
        {
            get
            {
                return this._labelContainsValue;
            }
            set
            {
                if (this._labelContainsValue != value)
                {
                    this._labelContainsValue = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Plain storage: setting OrgValueSource or OrgCategorySource raises no Changed event.
        /// </summary>
        internal object OrgValueSource
        {
            get
            {
                return _orgValueSource;
            }
            set
            {
                _orgValueSource = value;
            }
        }

        internal object OrgCategorySource
        {
            get
            {
                return _orgCategorySource;
            }
            set
            {
                _orgCategorySource = value;
            }
        }

        /// <summary>
        /// All five collection handlers share this body. The collection's sender and event data are
        /// dropped, and OnChanged reports the series itself.
        /// </summary>
        private void values_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void barBorders_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void barFills_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void bottomBevels_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void topBevels_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// This method is reserved and should not be used. When implementing the ReadXml(XmlReader) of IXmlSerializable, you should return a null reference (Nothing in Visual Basic) from this method, and instead, if specifying a custom schema is required, apply the XmlSchemaProviderAttribute to the class.
        /// </summary>
        public override XmlSchema GetSchema()
        {
            // Returning null follows the IXmlSerializable convention for GetSchema.
            return null;
        }

        /// <summary>
        /// Generates a object from its XML representation.
        /// </summary>
        /// <param name="reader"> stream from which the object is deserialized</param>
        public override void ReadXml(XmlReader reader)
        {
            // Each converter is created once and reused for the attributes below.
            // FromInvariantString parses the invariant-culture strings that WriteXml produced.
            ChartHelpers.IValueConverter borderTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter bevelTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));
            ChartHelpers.IValueConverter floatTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            ChartHelpers.IValueConverter doubleTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));

            // Fields are assigned directly, so the setters' range checks and Changed notifications
            // do not run while reading.
            this._barBorder = (Line)borderTypeConverter.FromInvariantString(reader.GetAttribute("BarBorder"));
            this._barFill = (Fill)fillTypeConverter.FromInvariantString(reader.GetAttribute("BarFill"));
            // Parsing ignores case and accepts the enum name that WriteXml writes through
            // ToString.
            this._barShape = (BarShape)Enum.Parse(typeof(BarShape), reader.GetAttribute("BarShape"), true);
            this._bottomBevel = (Bevel)bevelTypeConverter.FromInvariantString(reader.GetAttribute("BottomBevel"));
            this._topBevel = (Bevel)bevelTypeConverter.FromInvariantString(reader.GetAttribute("TopBevel"));
            this._gapWidth = (float)floatTypeConverter.FromInvariantString(reader.GetAttribute("GapWidth"));
            this._gapDepth = (float)floatTypeConverter.FromInvariantString(reader.GetAttribute("GapDepth"));
            // Boolean.Parse ignores case, so the "True" or "False" that WriteXml writes through
            // bool.ToString reads back correctly.
            this._varyColors = Boolean.Parse(reader.GetAttribute("VaryColors"));
            this._autoOrigin = Boolean.Parse(reader.GetAttribute("AutoOrigin"));
            this._origin = (double)doubleTypeConverter.FromInvariantString(reader.GetAttribute("Origin"));
            this._labelContainsValue = Boolean.Parse(reader.GetAttribute("LabelContainsValue"));

            // The series-level attributes are read first, while the reader is still on the start
            // element; base.ReadXml runs afterwards.
            base.ReadXml(reader);
        }

        /// <summary>
        /// Reads an object belongs to this instance from an XML.
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <returns>
        /// a value indicating whether a object belongs to this instance is readed from an XML
        /// </returns>
        protected override bool ReadXmlElement(XmlReader reader)
        {
            // Base handlers get the first chance, so an element name the base accepts never
            // reaches ReadXmlElement_BarSeries.
            if (base.ReadXmlElement(reader))
                return true;

            if (ReadXmlElement_BarSeries(reader))
                return true;

            // Returning false tells the caller that neither this class nor its base recognized the
            // element.
            return false;
        }
        private bool ReadXmlElement_BarSeries(XmlReader reader)
        {
            if (reader.Name == "Values")
            {
                // The helper receives the existing collection. The field keeps pointing at the
                // same object, so the Changed handler attached in the constructor stays attached.
                ChartHelpers.ReadDoubleCollectionXml(reader, this.valuesCollection);
                return true;
            }
            else if (reader.Name == "CategoryNames")
            {
                // CategoryNames is the base-class collection and is filled in place, like Values.
                ChartHelpers.ReadStringCollectionXml(reader, this.CategoryNames);
                return true;
            }
            else if (reader.Name == "BarBorders")
            {
                // Items are stored as attributes named barBorder0, barBorder1 and so on. They are
                // read back in attribute order, and the names themselves are not checked. With no
                // attributes, the existing collection is left as it is rather than cleared.
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter borderTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));

                    // Clearing first makes reading replace the contents instead of appending to
                    // them. The collection object stays the same, so its handler stays attached.
                    this._barBorders.Clear();

                    while (reader.MoveToNextAttribute())
                    {
                        // On an attribute node, ReadContentAsString returns that attribute's
                        // value.
                        this._barBorders.Add((Line)borderTypeConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                // Returns true even when there are no attributes, because the element name was
                // recognized.
                return true;
            }
            else if (reader.Name == "BarFills")
            {
                // Uses the same attribute-list layout as BarBorders, with attributes named
                // barFill0, barFill1 and so on.
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter fillTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));

                    this._barFills.Clear();

                    while (reader.MoveToNextAttribute())
                    {
                        this._barFills.Add((Fill)fillTypeConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }
            else if (reader.Name == "BottomBevels")
            {
                // Uses the same layout, with attributes named bottomBevel0, bottomBevel1 and so
                // on.
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter bevelTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));

                    this._bottomBevels.Clear();

                    while (reader.MoveToNextAttribute())
                    {
                        this._bottomBevels.Add((Bevel)bevelTypeConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }
            else if (reader.Name == "TopBevels")
            {
                // Uses the same layout, with attributes named topBevel0, topBevel1 and so on.
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter bevelTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));

                    this._topBevels.Clear();

                    while (reader.MoveToNextAttribute())
                    {
                        this._topBevels.Add((Bevel)bevelTypeConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }

            // Any other element name returns false.
            return false;
        }

        /// <summary>
        /// Converts a object into its XML representation.
        /// </summary>
        /// <param name="writer"> stream into which the object is serialized</param>
        public override void WriteXml(XmlWriter writer)
        {
            // The element is named after the runtime type, so a derived series writes its own type
            // name here.
            writer.WriteStartElement(this.GetType().Name);

            ChartHelpers.IValueConverter borderTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter bevelTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));
            ChartHelpers.IValueConverter floatTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            ChartHelpers.IValueConverter doubleTypeConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));

            // Null single settings are left out rather than written, so GetAttribute returns null
            // for them when the XML is read back.
            if (this._barBorder != null)
                writer.WriteAttributeString("BarBorder", borderTypeConverter.ToInvariantString(this._barBorder));

            if (this._barFill != null)
                writer.WriteAttributeString("BarFill", fillTypeConverter.ToInvariantString(this._barFill));

            // The enum is written as its name through ToString, which ReadXml parses back while
            // ignoring case.
            writer.WriteAttributeString("BarShape", this._barShape.ToString());

            if (this._bottomBevel != null)
                writer.WriteAttributeString("BottomBevel", bevelTypeConverter.ToInvariantString(this._bottomBevel));

            if (this._topBevel != null)
                writer.WriteAttributeString("TopBevel", bevelTypeConverter.ToInvariantString(this._topBevel));

            // The floats and the double origin go through the invariant-culture converter, so the
            // decimal separator does not depend on the current culture; for example, 1.5 is
            // written as "1.5".
            writer.WriteAttributeString("GapWidth", floatTypeConverter.ToInvariantString(this._gapWidth));

            writer.WriteAttributeString("GapDepth", floatTypeConverter.ToInvariantString(this._gapDepth));

            // bool.ToString writes "True" or "False".
            writer.WriteAttributeString("VaryColors", this._varyColors.ToString());

            writer.WriteAttributeString("AutoOrigin", this._autoOrigin.ToString());

            // Origin is written unconditionally, even when AutoOrigin is true.
            writer.WriteAttributeString("Origin", doubleTypeConverter.ToInvariantString(this._origin));

            writer.WriteAttributeString("LabelContainsValue", this._labelContainsValue.ToString());

            // Every attribute of this element must be written before any child content. So the
            // series attributes come first, then base.WriteXml, then the child collection
            // elements.
            base.WriteXml(writer);

            // Values and CategoryNames are always written as elements, even when empty, with items
            // named value and categoryName.
            writer.WriteStartElement("Values");
            if (this.valuesCollection != null)
                ChartHelpers.WriteDoubleCollectionXml(writer, this.valuesCollection, "value");
            writer.WriteEndElement();

            writer.WriteStartElement("CategoryNames");
            if (this.CategoryNames != null)
                ChartHelpers.WriteStringCollectionXml(writer, this.CategoryNames, "categoryName");
            writer.WriteEndElement();

            writer.WriteStartElement("BarFills");
            // The null and count checks only guard the loop. The BarFills element itself is always
            // written, and it is empty when there are no items.
            if (this._barFills != null && this._barFills.Count > 0)
            {
                // Example: two fills produce attributes barFill0 and barFill1 on a single BarFills
                // element, and ReadXmlElement_BarSeries reads them back in that order.
                for (int i = 0; i < this._barFills.Count; i++)
                {
                    writer.WriteAttributeString("barFill" + i.ToString(), fillTypeConverter.ToInvariantString(this._barFills[i]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("BarBorders");
            if (this._barBorders != null && this._barBorders.Count > 0)
            {
                for (int i = 0; i < this._barBorders.Count; i++)
                {
                    writer.WriteAttributeString("barBorder" + i.ToString(), borderTypeConverter.ToInvariantString(this._barBorders[i]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("BottomBevels");
            if (this._bottomBevels != null && this._bottomBevels.Count > 0)
            {
                for (int i = 0; i < this._bottomBevels.Count; i++)
                {
                    writer.WriteAttributeString("bottomBevel" + i.ToString(), bevelTypeConverter.ToInvariantString(this._bottomBevels[i]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("TopBevels");
            if (this._topBevels != null && this._topBevels.Count > 0)
            {
                for (int i = 0; i < this._topBevels.Count; i++)
                {
                    writer.WriteAttributeString("topBevel" + i.ToString(), bevelTypeConverter.ToInvariantString(this._topBevels[i]));
                }
            }
            writer.WriteEndElement();

            // Closes the element that was opened with the runtime type name.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Binary deserialization. Each key must match the one GetObjectData writes, including its
        /// casing; for example, "Border" maps to _barBorder and "gapWidth" maps to _gapWidth.
        /// </summary>
        protected BarSeries(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            valuesCollection = (DoubleCollection)info.GetValue("Values", typeof(DoubleCollection));
            _barBorder = (Line)info.GetValue("Border", typeof(Line));
            _barBorders = (LineCollection)info.GetValue("Borders", typeof(LineCollection));
            _barFill = (Fill)info.GetValue("Fill", typeof(Fill));
            _barFills = (FillCollection)info.GetValue("Fills", typeof(FillCollection));
            // This line assigns through the LabelContainsValue property rather than the field, so
            // the setter's comparison and OnChanged call run here.
            LabelContainsValue = (bool)info.GetValue("LabelContainsValue", typeof(bool));
            _autoOrigin = (bool)info.GetValue("autoOrigin", typeof(bool));
            _barShape = (BarShape)info.GetValue("barShape", typeof(BarShape));
            _bottomBevel = (Bevel)info.GetValue("bottomBevel", typeof(Bevel));
            _bottomBevels = (BevelCollection)info.GetValue("bottomBevels", typeof(BevelCollection));
            _topBevel = (Bevel)info.GetValue("topBevel", typeof(Bevel));
            _topBevels = (BevelCollection)info.GetValue("topBevels", typeof(BevelCollection));
            _gapDepth = (float)info.GetValue("gapDepth", typeof(float));
            _gapWidth = (float)info.GetValue("gapWidth", typeof(float));
            _isHistogramBar = (bool)info.GetValue("isHistogramBar", typeof(bool));
            _origin = (double)info.GetValue("origin", typeof(double));
            // The data sources come back as whatever objects were serialized, typed only as
            // object.
            _orgCategorySource = info.GetValue("originalCategorySource", typeof(object));
            _orgValueSource = info.GetValue("originalValueSource", typeof(object));
            _varyColors = (bool)info.GetValue("varyColors", typeof(bool));
        }

        /// <summary>
        /// Writes the base state first, then one entry per field. Any new field needs a matching
        /// key both here and in the serialization constructor.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Collections are stored as whole objects, so their items are serialized with them.
            info.AddValue("Values", valuesCollection);
            info.AddValue("Border", this._barBorder);
            info.AddValue("Borders", this._barBorders);
            info.AddValue("Fill", this._barFill);
            info.AddValue("Fills", this._barFills);
            info.AddValue("LabelContainsValue", this._labelContainsValue);
            info.AddValue("autoOrigin", this._autoOrigin);
            info.AddValue("barShape", this._barShape);
            info.AddValue("bottomBevel", this._bottomBevel);
            info.AddValue("bottomBevels", this._bottomBevels);
            info.AddValue("topBevel", this._topBevel);
            info.AddValue("topBevels", this._topBevels);
            info.AddValue("gapDepth", this._gapDepth);
            info.AddValue("gapWidth", this._gapWidth);
            info.AddValue("isHistogramBar", this._isHistogramBar);
            info.AddValue("origin", this._origin);
            info.AddValue("originalCategorySource", this._orgCategorySource);
            info.AddValue("originalValueSource", this._orgValueSource);
            info.AddValue("varyColors", this._varyColors);
        }

    }
}
