using System;
using System.ComponentModel;
using System.Xml;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Represents a series with open, high, low, and close values.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FarPoint.Win.Chart.GenericTypeConverter<FarPoint.Win.Chart.CandlestickSeries>))]
    public class CandlestickSeries : FarPoint.Win.Chart.YSeries, ICloneable, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Labels include all four values by default. These constants also feed the DefaultValue
        /// attributes below, so a change here changes both the initial state and what the designer
        /// treats as default.
        /// </summary>
        private const bool defaultLabelCloseValueBool = true;
        private const bool defaultLabelHighValueBool = true;
        private const bool defaultLabelLowValueBool = true;
        private const bool defaultLabelOpenValueBool = true;
        /// <summary>
        /// Borders for upward open close region by default.
        /// </summary>
        /// <remarks><b>null</b></remarks>
        private const FarPoint.Win.Chart.Line DefaultUpBorderLine = null;
        /// <summary>
        /// Borders for falling region by default.
        /// </summary>
        /// <remarks><b>null</b></remarks>
        private const FarPoint.Win.Chart.Line DefaultDownBorderLine = null;
        /// <summary>
        /// Upward fills up by default.
        /// </summary>
        /// <remarks><b>null</b></remarks>
        private const FarPoint.Win.Chart.Fill DefaultUpFill = null;
        /// <summary>
        /// Falling fill by default.
        /// </summary>
        /// <remarks><b>null</b></remarks>
        private const FarPoint.Win.Chart.Fill DefaultDownFill = null;
        /// <summary>
        /// Default gap width.
        /// </summary>
        private const float DefaultGapWidth = 1.5f;
        /// <summary>
        /// Default gap depth. 
        /// </summary>
        private const float DefaultGapDepth = 1.5f;
        /// <summary>
        /// The four value lists are separate and may differ in length. Count uses the shortest.
        /// </summary>
        private FarPoint.Win.Chart.DoubleCollection openYValues;
        private FarPoint.Win.Chart.DoubleCollection highYValues;
        private FarPoint.Win.Chart.DoubleCollection lowYValues;
        private FarPoint.Win.Chart.DoubleCollection closeYValues;

        /// <summary>
        /// Per-point styles for rising and falling regions, alongside the single UpBorder,
        /// DownBorder, UpFill and DownFill values below.
        /// </summary>
        private LineCollection upBorderCollection;
        private LineCollection downBorderCollection;
        private FillCollection upFillCollection;
        private FillCollection downFillCollection;
        private FarPoint.Win.Chart.Line upBorder;
        private FarPoint.Win.Chart.Line downBorder;
        private FarPoint.Win.Chart.Fill upFill;
        private FarPoint.Win.Chart.Fill downFill;
        /// <summary>
        /// Allowed range 0 to 5, enforced by the GapWidth and GapDepth setters but not by ReadXml.
        /// </summary>
        private float gapWidth;
        private float gapDepth;
        private bool labelOpenValueBool;
        private bool labelHighValueBool;
        private bool labelLowValueBool;
        private bool labelCloseValueBool;

        /// <summary>
        /// Initializes a new instance of the FarPoint.Win.Chart.CandlestickSeries class.
        /// </summary>
        public CandlestickSeries()
        {
            openYValues = new FarPoint.Win.Chart.DoubleCollection();
            highYValues = new FarPoint.Win.Chart.DoubleCollection();
            lowYValues = new FarPoint.Win.Chart.DoubleCollection();
            closeYValues = new FarPoint.Win.Chart.DoubleCollection();
            upBorderCollection = new LineCollection();
            downBorderCollection = new LineCollection();
            upFillCollection = new FillCollection();
            downFillCollection = new FillCollection();
            upBorder = DefaultUpBorderLine;
            downBorder = DefaultDownBorderLine;
            upFill = DefaultUpFill;
            downFill = DefaultDownFill;
            // Set to the same values as DefaultGapWidth and DefaultGapDepth, which the
            // DefaultValue attributes declare. If one changes the other must change too.
            gapWidth = 1.5f;
            gapDepth = 1.5f;
            labelOpenValueBool = CandlestickSeries.defaultLabelOpenValueBool;
            labelHighValueBool = CandlestickSeries.defaultLabelHighValueBool;
            labelLowValueBool = CandlestickSeries.defaultLabelLowValueBool;
            labelCloseValueBool = CandlestickSeries.defaultLabelCloseValueBool;
            // Any edit to a value list or style list is passed on as this series' Changed event.
            this.openYValues.Changed += new System.EventHandler(this.changed);
            this.highYValues.Changed += new System.EventHandler(this.changed);
            this.lowYValues.Changed += new System.EventHandler(this.changed);
            this.closeYValues.Changed += new System.EventHandler(this.changed);
            upBorderCollection.Changed += new EventHandler(modelUpChanged);
            downBorderCollection.Changed += new EventHandler(modelDownChanged);
            upFillCollection.Changed += new EventHandler(upFillChanged);
            downFillCollection.Changed += new EventHandler(downFillChanged);
        }


        /// <summary>
        /// Initializes a new instance with an existing series.
        /// </summary>
        /// <param name="series">The series to copy.</param>
        public CandlestickSeries(CandlestickSeries series)
            : base(series)
        {
            // The value and style lists are copied into new collections, but the single UpBorder,
            // DownBorder, UpFill and DownFill objects are shared by reference with the source
            // series.
            openYValues = new FarPoint.Win.Chart.DoubleCollection(series.openYValues);
            highYValues = new FarPoint.Win.Chart.DoubleCollection(series.highYValues);
            lowYValues = new FarPoint.Win.Chart.DoubleCollection(series.lowYValues);
            closeYValues = new FarPoint.Win.Chart.DoubleCollection(series.closeYValues);
            upBorderCollection = new LineCollection(series.upBorderCollection);
            downBorderCollection = new LineCollection(series.downBorderCollection);
            upFillCollection = new FillCollection(series.upFillCollection);
            downFillCollection = new FillCollection(series.downFillCollection);
            upBorder = series.upBorder;
            downBorder = series.downBorder;
            upFill = series.upFill;
            downFill = series.downFill;
            gapWidth = series.gapWidth;
            gapDepth = series.gapDepth;
            labelOpenValueBool = series.labelOpenValueBool;
            labelHighValueBool = series.labelHighValueBool;
            labelLowValueBool = series.labelLowValueBool;
            labelCloseValueBool = series.labelCloseValueBool;
            // Handlers are attached to the new lists only. The source series' lists stay wired to
            // the source series.
            this.openYValues.Changed += new System.EventHandler(this.changed);
            this.highYValues.Changed += new System.EventHandler(this.changed);
            this.lowYValues.Changed += new System.EventHandler(this.changed);
            this.closeYValues.Changed += new System.EventHandler(this.changed);
            upBorderCollection.Changed += new EventHandler(modelUpChanged);
            downBorderCollection.Changed += new EventHandler(modelDownChanged);
            upFillCollection.Changed += new EventHandler(upFillChanged);
            downFillCollection.Changed += new EventHandler(downFillChanged);
        }

        /// <summary>
        /// Four values per point: open, high, low, close. The error bar index used below follows
        /// this order (0 open, 1 high, 2 low, 3 close).
        /// </summary>
        internal override int ErrorBarCapacity
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Set the high error bar visible or not.
        /// </summary>
        /// <param name="visible">true to show the bar,false to hide it.</param>
        /// <returns>The bar has been set.</returns>
        public FarPoint.Win.Chart.ErrorBars SetHighErrorBarsVisible(bool visible)
        {
            // Index 1 is the high value in the open, high, low, close order.
            return
                SetErrorBars(1, visible, ErrorBarDirection.Y);
        }

        /// <summary>
        /// Gets an object to specific the high error bar style. This property is read-only. To change the value of this property, operate the object returned. 
        /// </summary>
        public FarPoint.Win.Chart.ErrorBars HighErrorBars
        {
            get
            {
                return
                    GetErrorBars2(1);
            }
        }

        /// <summary>
        /// Set the low error bar visible or not.
        /// </summary>
        /// <param name="visible">true to show the bar,false to hide it.</param>
        /// <returns>The bar has been set.</returns>
        public FarPoint.Win.Chart.ErrorBars SetLowErrorBarsVisible(bool visible)
        {
            // Index 2 is the low value.
            return
                SetErrorBars(2, visible, ErrorBarDirection.Y);
        }

        /// <summary>
        /// Gets an object to specific the low error bar style. This property is read-only. To change the value of this property, operate the object returned. 
        /// </summary>
        public FarPoint.Win.Chart.ErrorBars LowErrorBars
        {
            get
            {
                return
                    GetErrorBars2(2);
            }
        }

        /// <summary>
        /// Set the close error bar visible or not.
        /// </summary>
        /// <param name="visible">true to show the bar,false to hide it.</param>
        /// <returns>The bar has been set.</returns>
        public FarPoint.Win.Chart.ErrorBars SetCloseErrorBarsVisible(bool visible)
        {
            // Index 3 is the close value.
            return
                SetErrorBars(3, visible, ErrorBarDirection.Y);
        }
        /// <summary>
        /// Gets an object to specific the close error bar style. This property is read-only. To change the value of this property, operate the object returned. 
        /// </summary>
        public FarPoint.Win.Chart.ErrorBars CloseErrorBars
        {
            get
            {
                return
                    GetErrorBars2(3);
            }
        }
        /// <summary>
        /// Set the open error bar visible or not.
        /// </summary>
        /// <param name="visible">true to show the bar,false to hide it.</param>
        /// <returns>The bar has been set.</returns>
        public FarPoint.Win.Chart.ErrorBars SetOpenErrorBarsVisible(bool visible)
        {
            // Index 0 is the open value.
            return
                SetErrorBars(0, visible, ErrorBarDirection.Y);
        }
        /// <summary>
        /// Gets an object to specific the open error bar style. This property is read-only. To change the value of this property, operate the object returned. 
        /// </summary>
        public FarPoint.Win.Chart.ErrorBars OpenErrorBars
        {
            get
            {
                return
                    GetErrorBars2(0);
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns> A new object that is a copy of the current instance.</returns>
        public object Clone()
        {
            // Goes through the copy constructor, so the clone shares the single border and fill
            // objects by reference.
            return new CandlestickSeries(this);
        }

        /// <summary>
        /// The number of each collection's count.
        /// </summary>
        [Browsable(false)]
        [FpCategory("Category_Data")]
        [ResourceKey("Count")]
        public override int Count
        {
            get
            {
                // Only points that have all four values count. For example, 5 open, 5 high, 4 low
                // and 5 close values give a Count of 4.
                return Math.Min(Math.Min(Math.Min(this.openYValues.Count, this.highYValues.Count), this.lowYValues.Count), this.closeYValues.Count);
            }
        }

        /// <summary>
        /// Gets the collection of candlestick series open values.
        /// </summary>
        [FpCategory("Category_Data"), 
            ResourceKey("Series_OpenValues"), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FarPoint.Win.Chart.DoubleCollection OpenValues
        {
            get
            {
                return this.openYValues;
            }
        }

        /// <summary>
        /// Gets the collection of candlestick series high values.
        /// </summary>
        [FpCategory("Category_Data"), 
            ResourceKey("Series_HighValues"), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FarPoint.Win.Chart.DoubleCollection HighValues
        {
            get
            {
                return this.highYValues;
            }
        }

        /// <summary>
        /// Gets the collection of candlestick series low values.
        /// </summary>
        [FpCategory("Category_Data"), 
            ResourceKey("Series_LowValues"), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FarPoint.Win.Chart.DoubleCollection LowValues
        {
            get
            {
                return this.lowYValues;
            }
        }

        /// <summary>
        /// Gets the collection of candlestick series close values.
        /// </summary>
        [FpCategory("Category_Data"), 
            ResourceKey("Series_CloseValues"), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FarPoint.Win.Chart.DoubleCollection CloseValues
        {
            get
            {
                return this.closeYValues;
            }
        }

        /// <summary>
        /// Gets the collection of upward borders for each open close region.
        /// </summary>
        [FpCategory("Category_Appearance"), 
            ResourceKey("Series_Upborders"), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection UpBorders
        {
            get
            {
                return upBorderCollection;
            }
        }

        /// <summary>
        /// Gets the collection of falling border for each open close region.
        /// </summary>
        [FpCategory("Category_Appearance"), 
            ResourceKey("Series_DownBorders"), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection DownBorders
        {
            get
            {
                return downBorderCollection;
            }
        }

        /// <summary>
        /// Gets the collection of upward fill for each open close region.
        /// </summary>
        [FpCategory("Category_Appearance"), 
            ResourceKey("Series_UpFills"), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillCollection UpFills
        {
            get
            {
                return upFillCollection;
            }
        }

        /// <summary>
        /// Gets the collectoin of falling fill for each open close region.
        /// </summary>
        [FpCategory("Category_Appearance"), 
            ResourceKey("Series_DownFills"), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillCollection DownFills
        {
            get
            {
                return downFillCollection;
            }
        }

        /// <summary>
        /// Get an object to specific borders for upward open close region.
        /// </summary>
        [FpCategory("Category_Appearance"), 
            DefaultValue(null), 
            ResourceKey("UpBorder")]
        public FarPoint.Win.Chart.Line UpBorder
        {
            get
            {
                return this.upBorder;
            }
            set
            {
                // Compares references. Assigning the same object again raises nothing, so edits
                // made inside that object are not reported here.
                if (this.upBorder != value)
                {
                    this.upBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets an object to specific borders for falling region.
        /// </summary>
        [FpCategory("Category_Appearance"), 
            DefaultValue(null), 
            ResourceKey("DownBorder")]
        public FarPoint.Win.Chart.Line DownBorder
        {
            get
            {
                return this.downBorder;
            }
            set
            {
                if (this.downBorder != value)
                {
                    this.downBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets an object to specific upward fill region.
        /// </summary>
        [FpCategory("Category_Appearance"), 
            DefaultValue(null), 
            ResourceKey("UpFill")]
        public FarPoint.Win.Chart.Fill UpFill
        {
            get
            {
                return this.upFill;
            }
            set
            {
                if (this.upFill != value)
                {
                    this.upFill = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets an object to specific falling fill region.
        /// </summary>
        [FpCategory("Category_Appearance"), 
            DefaultValue(null), 
            ResourceKey("DownFill")]
        public FarPoint.Win.Chart.Fill DownFill
        {
            get
            {
                return this.downFill;
            }
            set
            {
                if (this.downFill != value)
                {
                    this.downFill = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the gap width between open and close bars for each candlestick series. The range is between 0 and 5.
        /// </summary>
        [FpCategory("Category_Appearance"),
            DefaultValue(CandlestickSeries.DefaultGapWidth), 
            ResourceKey("Candlestick_GapWidth")]
        public float GapWidth
        {
            get
            {
                return this.gapWidth;
            }
            set
            {
                // The range check runs only when the value changes, so assigning the current value
                // never throws.
                if (this.gapWidth != value)
                {
                    // Written as a negated in-range test so NaN fails too and throws. A test for
                    // value < 0 || value > 5 would let NaN through.
                    if (!((0 <= value) && (value <= 5)))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this.gapWidth = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets the gap depth between multiple candlestick series. The range is between 0 and 5.
        /// </summary>
        [FpCategory("Category_Appearance"),
            DefaultValue(CandlestickSeries.DefaultGapDepth), 
            ResourceKey("GapDepth")]
        public float GapDepth
        {
            get
            {
                return this.gapDepth;
            }
            set
            {
                if (this.gapDepth != value)
                {
                    // Same 0 to 5 check as GapWidth, and NaN is rejected the same way.
                    if (!((0 <= value) && (value <= 5)))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this.gapDepth = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to label open value.
        /// </summary>
        [FpCategory("Category_Labels"),
            DefaultValue(CandlestickSeries.defaultLabelOpenValueBool), 
            ResourceKey("Series_LabelContainsOpenValue")]
        public bool LabelContainsOpenValue
        {
            get
            {
                return this.labelOpenValueBool;
            }
            set
            {
                if (this.labelOpenValueBool != value)
                {
                    this.labelOpenValueBool = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets whether to label high value.
        /// </summary>
        [FpCategory("Category_Labels"),
            DefaultValue(CandlestickSeries.defaultLabelHighValueBool), 
            ResourceKey("Series_LabelContainsHighValue")]
        public bool LabelContainsHighValue
        {
            get
            {
                return this.labelHighValueBool;
            }
            set
            {
                if (this.labelHighValueBool != value)
                {
                    this.labelHighValueBool = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets whether to label low value.
        /// </summary>
        [FpCategory("Category_Labels"),
            DefaultValue(CandlestickSeries.defaultLabelLowValueBool), 
            ResourceKey("Series_LabelContainsLowValue")]
        public bool LabelContainsLowValue
        {
            get
            {
                return this.labelLowValueBool;
            }
            set
            {
                if (this.labelLowValueBool != value)
                {
                    this.labelLowValueBool = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets whether to label close value.
        /// </summary>
        [FpCategory("Category_Labels"),
            DefaultValue(CandlestickSeries.defaultLabelCloseValueBool), 
            ResourceKey("Series_LabelContainsCloseValue")]
        public bool LabelContainsCloseValue
        {
            get
            {
                return this.labelCloseValueBool;
            }
            set
            {
                if (this.labelCloseValueBool != value)
                {
                    this.labelCloseValueBool = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// All data and style list edits come through these handlers and become a single Changed
        /// event with empty args.
        /// </summary>
        private void changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void modelUpChanged(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void modelDownChanged(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }
        private void upFillChanged(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }
        private void downFillChanged(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Gets null value.
        /// </summary>
        /// <returns>Nothing.</returns>
        public override System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the series from XML.
        /// </summary>
        /// <param name="reader">The System.Xml.XmlReader stream from which the series is deserialized.</param>
        public override void ReadXml(XmlReader reader)
        {
            // Attributes are read straight into the fields, skipping the setters. No Changed
            // events are raised here and the gap range is not checked.
            ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            string temp = reader.GetAttribute("UpBorder");
            // A missing attribute gives GetAttribute null, which goes straight to the converter.
            // WriteXml leaves out null borders and fills, so their result depends on how the
            // converter handles null.
            this.upBorder = (Line)lineConverter.FromInvariantString(temp);
            temp = reader.GetAttribute("DownBorder");
            this.downBorder = (Line)lineConverter.FromInvariantString(temp);
            temp = reader.GetAttribute("UpFill");
            this.upFill = (Fill)fillConverter.FromInvariantString(temp);
            temp = reader.GetAttribute("DownFill");
            this.downFill = (Fill)fillConverter.FromInvariantString(temp);
            temp = reader.GetAttribute("GapWidth");
            this.gapWidth = (float)floatConverter.FromInvariantString(temp);
            temp = reader.GetAttribute("GapDepth");
            this.gapDepth = (float)floatConverter.FromInvariantString(temp);

            // Boolean.Parse throws when the attribute is missing. These four are always written by
            // WriteXml, so XML it produced round-trips.
            this.labelOpenValueBool = Boolean.Parse(reader.GetAttribute("LabelContainsOpenValue"));
            this.labelHighValueBool = Boolean.Parse(reader.GetAttribute("LabelContainsHighValue"));
            this.labelLowValueBool = Boolean.Parse(reader.GetAttribute("LabelContainsLowValue"));
            this.labelCloseValueBool = Boolean.Parse(reader.GetAttribute("LabelContainsCloseValue"));
            // The base reads its own attributes and then the child elements, which are handed to
            // ReadXmlElement.
            base.ReadXml(reader);
        }


        /// <summary>
        /// Reads the series from XML.
        /// </summary>
        /// <param name="reader">The System.Xml.XmlReader stream from which the series is deserialized.</param>
        /// <returns>True indicates the name of the reader is the series property, false indicates it is not.</returns>
        protected override bool ReadXmlElement(XmlReader reader)
        {
            // Base elements are checked first, so a base element with the same name as one here is
            // handled by the base.
            if (base.ReadXmlElement(reader))
            {
                return true;
            }
            if (this.xmlHighLow(reader))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles the child elements WriteXml writes after the base content. Element names must
        /// match WriteXml exactly.
        /// </summary>
        private bool xmlHighLow(System.Xml.XmlReader xmlrd)
        {
            if (xmlrd.Name == "OpenValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(xmlrd, this.openYValues);
                return true;
            }
            if (xmlrd.Name == "LowValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(xmlrd, this.lowYValues);
                return true;
            }
            if (xmlrd.Name == "CloseValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(xmlrd, this.closeYValues);
                return true;
            }
            if (xmlrd.Name == "HighValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(xmlrd, this.highYValues);
                return true;
            }
            if (xmlrd.Name == "CategoryNames")
            {
                ChartHelpers.ReadStringCollectionXml(xmlrd, this.CategoryNames);
                return true;
            }
            if (xmlrd.Name == "UpBorders")
            {
                // An element with no attributes leaves the list as it was instead of clearing it.
                // An empty UpBorders element from WriteXml therefore keeps any items already
                // present.
                if (xmlrd.HasAttributes)
                {
                    ChartHelpers.IValueConverter lineNeverNullHelper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    this.upBorderCollection.Clear();
                    // Items are added in attribute order, so the attribute names written by
                    // WriteXml (upBorder0, upBorder1, and so on) do not matter, only their order.
                    while (xmlrd.MoveToNextAttribute())
                    {
                        this.upBorderCollection.Add((Line)lineNeverNullHelper.FromInvariantString(xmlrd.ReadContentAsString()));
                    }
                }
                return true;
            }
            if (xmlrd.Name == "DownBorders")
            {
                if (xmlrd.HasAttributes)
                {
                    ChartHelpers.IValueConverter lineNeverNullHelper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    this.downBorderCollection.Clear();
                    while (xmlrd.MoveToNextAttribute())
                    {
                        this.downBorderCollection.Add((Line)lineNeverNullHelper.FromInvariantString(xmlrd.ReadContentAsString()));
                    }
                }
                return true;
            }
            if (xmlrd.Name == "UpFills")
            {
                if (xmlrd.HasAttributes)
                {
                    ChartHelpers.IValueConverter fillNeverNullHelper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    this.upFillCollection.Clear();
                    while (xmlrd.MoveToNextAttribute())
                    {
                        this.upFillCollection.Add((Fill)fillNeverNullHelper.FromInvariantString(xmlrd.ReadContentAsString()));
                    }
                }
                return true;
            }
            if (xmlrd.Name == "DownFills")
            {
                if (xmlrd.HasAttributes)
                {
                    ChartHelpers.IValueConverter fillNeverNullHelper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    this.downFillCollection.Clear();
                    while (xmlrd.MoveToNextAttribute())
                    {
                        this.downFillCollection.Add((Fill)fillNeverNullHelper.FromInvariantString(xmlrd.ReadContentAsString()));
                    }
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Writes the series to XML.
        /// </summary>
        /// <param name="writer">The System.Xml.XmlWriter stream to which the object is serialized.</param>
        public override void WriteXml(XmlWriter writer)
        {
            // Attributes have to be written before base.WriteXml, because the base may start child
            // elements after which no attribute can be added.
            writer.WriteStartElement("CandlestickSeries");
            ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            // Null styles are left out. When read back, GetAttribute returns null for them.
            if (this.upBorder != null)
            {
                writer.WriteAttributeString("UpBorder", lineConverter.ToInvariantString(this.upBorder));
            }
            if (this.downBorder != null)
            {
                writer.WriteAttributeString("DownBorder", lineConverter.ToInvariantString(this.downBorder));
            }
            if (this.upFill != null)
            {
                writer.WriteAttributeString("UpFill", fillConverter.ToInvariantString(this.upFill));
            }

            if (this.downFill != null)
            {
                writer.WriteAttributeString("DownFill", fillConverter.ToInvariantString(this.downFill));
            }

            writer.WriteAttributeString("GapWidth", floatConverter.ToInvariantString(gapWidth));
            writer.WriteAttributeString("GapDepth", floatConverter.ToInvariantString(gapDepth));
            // bool.ToString gives "True" or "False", which Boolean.Parse in ReadXml accepts.
            writer.WriteAttributeString("LabelContainsOpenValue", this.labelOpenValueBool.ToString());
            writer.WriteAttributeString("LabelContainsHighValue", this.labelHighValueBool.ToString());
            writer.WriteAttributeString("LabelContainsLowValue", this.labelLowValueBool.ToString());
            writer.WriteAttributeString("LabelContainsCloseValue", this.labelCloseValueBool.ToString());
            base.WriteXml(writer);
            // Each value list is written as its own element, even when empty, so the reader always
            // finds all four.
            writer.WriteStartElement("OpenValues");
            if (openYValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this.openYValues, "OpenValue");
            }
            writer.WriteEndElement();
            writer.WriteStartElement("LowValues");
            if (lowYValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this.lowYValues, "LowValue");
            }
            writer.WriteEndElement();
            writer.WriteStartElement("CloseValues");
            if (closeYValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this.closeYValues, "CloseValue");
            }
            writer.WriteEndElement();
            writer.WriteStartElement("HighValues");
            if (highYValues != null)
            {
                // Items are named "valueHigh" rather than following the "HighValue" pattern of the
                // other lists.
                ChartHelpers.WriteDoubleCollectionXml(writer, this.highYValues, "valueHigh");
            }
            writer.WriteEndElement();
            writer.WriteStartElement("CategoryNames");
            if (this.CategoryNames != null)
            {
                ChartHelpers.WriteStringCollectionXml(writer, this.CategoryNames, "CategoryName");
            }
            writer.WriteEndElement();
            // Per-point styles go out as attributes named upBorder0, upBorder1 and so on, on one
            // element. ReadXml reads them back by position.
            writer.WriteStartElement("UpBorders");
            if (this.upBorderCollection != null && this.upBorderCollection.Count > 0)
            {
                for (int i = 0; i < upBorderCollection.Count; i++)
                {
                    writer.WriteAttributeString("upBorder" + i.ToString(), lineConverter.ToInvariantString(upBorderCollection[i]));
                }
            }
            writer.WriteEndElement();
            writer.WriteStartElement("DownBorders");
            if (this.downBorderCollection != null && this.downBorderCollection.Count > 0)
            {
                for (int i = 0; i < downBorderCollection.Count; i++)
                {
                    writer.WriteAttributeString("downBorder" + i.ToString(), lineConverter.ToInvariantString(downBorderCollection[i]));
                }
            }
            writer.WriteEndElement();
            writer.WriteStartElement("UpFills");
            if (this.upFillCollection != null && this.upFillCollection.Count > 0)
            {
                for (int i = 0; i < upFillCollection.Count; i++)
                {
                    writer.WriteAttributeString("upFill" + i.ToString(), fillConverter.ToInvariantString(upFillCollection[i]));
                }
            }
            writer.WriteEndElement();
            writer.WriteStartElement("DownFills");
            if (this.downFillCollection != null && this.downFillCollection.Count > 0)
            {
                for (int i = 0; i < downFillCollection.Count; i++)
                {
                    writer.WriteAttributeString("downFill" + i.ToString(), fillConverter.ToInvariantString(downFillCollection[i]));
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
