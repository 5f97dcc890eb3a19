/*
 * Holds a polar point series: parallel X and Y value lists, per-point border, fill and marker
 * lists, series-wide border, fill and marker settings, and gap depth, vary-colors and label flags.
 * Every property setter and every collection's Changed event ends in OnChanged, so listeners get
 * one series-level notification whether a setter is used or a returned collection reports a
 * change. Both constructors must attach the five collection handlers, because each instance builds
 * its own collection objects. XML persistence writes the scalar settings as attributes of a
 * PolarPointSeries element, then the base series data, then one child element per collection. On
 * reading, ReadXml takes the scalars and ReadXmlElement recognises the collection elements by
 * name.
 */
namespace FarPoint.Win.Chart
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<PolarPointSeries>))]
    public class PolarPointSeries : PolarSeries, ICloneable, IXmlSerializable
    {
        #region Constructors
        /// <summary>
        /// Starts with empty value and style collections and the constant defaults: no series-wide
        /// border, fill or marker, gap depth 1.5, colors not varied, and both X and Y shown in
        /// labels.
        /// </summary>
        public PolarPointSeries()
        {
            this.xValues = new DoubleCollection();
            this.yValues = new DoubleCollection();
            this.pointBorders = new LineCollection();
            this.pointFills = new FillCollection();
            this.pointMarkers = new MarkerCollection();
            this.pointBorder = defaultPointBorder;
            this.pointFill = defaultPointFill;
            this.pointMarker = defaultPointMarker;
            this.gapDepth = defaultGapDepth;
            this.varyColors = defaultVaryColors;
            this.labelContainsXValue = defaultLabelContainsXValue;
            this.labelContainsYValue = defaultLabelContainsYValue;
            // These subscriptions tie the collections' Changed events to OnChanged; without them,
            // changes reported by XValues, PointFills and the others would not reach this series'
            // listeners.
            this.xValues.Changed += new EventHandler(XValues_Changed);
            this.yValues.Changed += new EventHandler(YValues_Changed);
            this.pointBorders.Changed += new EventHandler(PointBorders_Changed);
            this.pointFills.Changed += new EventHandler(PointFills_Changed);
            this.pointMarkers.Changed += new EventHandler(PointMarkers_Changed);
        }

        /// <summary>
        /// Copy constructor behind Clone. The five collections are new objects built from the
        /// source's collections rather than the source's own instances. PointBorder, PointFill and
        /// PointMarker are reference types assigned as they are, so both series share those same
        /// objects.
        /// </summary>
        public PolarPointSeries(PolarPointSeries series)
            : base(series)
        {
            this.xValues = new DoubleCollection(series.xValues);
            this.yValues = new DoubleCollection(series.yValues);
            this.pointBorders = new LineCollection(series.pointBorders);
            this.pointFills = new FillCollection(series.pointFills);
            this.pointMarkers = new MarkerCollection(series.pointMarkers);
            this.pointBorder = series.pointBorder;
            this.pointFill = series.pointFill;
            this.pointMarker = series.pointMarker;
            this.gapDepth = series.gapDepth;
            this.varyColors = series.varyColors;
            this.labelContainsXValue = series.labelContainsXValue;
            this.labelContainsYValue = series.labelContainsYValue;
            // The handlers belong to the new collections and are not carried over from the source,
            // so they must be attached again here or the copy's collection changes would never
            // raise OnChanged.
            this.xValues.Changed += new EventHandler(XValues_Changed);
            this.yValues.Changed += new EventHandler(YValues_Changed);
            this.pointBorders.Changed += new EventHandler(PointBorders_Changed);
            this.pointFills.Changed += new EventHandler(PointFills_Changed);
            this.pointMarkers.Changed += new EventHandler(PointMarkers_Changed);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The clone gets its own collection objects but shares the series-wide Line, Fill and
        /// Marker instances with this series.
        /// </summary>
        public object Clone()
        {
            return new PolarPointSeries(this);
        }

        #endregion

        #region Series Members

        [FpCategory("Category_Data")]
        [ResourceKey("Count")]
        [Browsable(false)]
        public override int Count
        {
            get
            {
                // Only complete pairs count: with 5 X values and 3 Y values, Count is 3, and the
                // two unmatched X values lie beyond Count.
                return Math.Min(this.xValues.Count, this.yValues.Count);
            }
        }

        /// <summary>
        /// Reference-type constants can only be null; the DefaultValue(null) attributes on
        /// PointBorder, PointFill and PointMarker match these values.
        /// </summary>
        private const Line defaultPointBorder = null;
        private const Fill defaultPointFill = null;
        private const Marker defaultPointMarker = null;
        private DoubleCollection xValues;
        private DoubleCollection yValues;
        private LineCollection pointBorders;
        private FillCollection pointFills;
        private MarkerCollection pointMarkers;
        private Line pointBorder;
        private Fill pointFill;
        private Marker pointMarker;
        /// <summary>
        /// The default of 1.5 lies inside the 0 to 5 range that the GapDepth setter enforces.
        /// </summary>
        private const float defaultGapDepth = 1.5f;
        private float gapDepth;
        private const bool defaultVaryColors = false;
        private bool varyColors;
        private const bool defaultLabelContainsXValue = true;
        private bool labelContainsXValue;
        private const bool defaultLabelContainsYValue = true;
        private bool labelContainsYValue;

        /// <summary>
        /// Read-only: callers edit the returned collection in place, and its Changed event reaches
        /// OnChanged through XValues_Changed. DesignerSerializationVisibility.Content tells the
        /// designer to serialize the collection's items instead of assigning a new collection.
        /// </summary>
        [FpCategory("Category_Data")]
        [ResourceKey("Series_XValues")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection XValues
        {
            get
            {
                return this.xValues;
            }
        }

        [FpCategory("Category_Data")]
        [ResourceKey("Series_YValues")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection YValues
        {
            get
            {
                return this.yValues;
            }
        }

        /// <summary>
        /// Per-point styles are kept separately from the X/Y values; nothing in this class ties
        /// their length to Count.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_PointBorders")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection PointBorders
        {
            get
            {
                return this.pointBorders;
            }
        }
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_PointFills")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillCollection PointFills
        {
            get
            {
                return this.pointFills;
            }
        }
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_PointMarkers")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MarkerCollection PointMarkers
        {
            get
            {
                return this.pointMarkers;
            }
        }
        [FpCategory("Category_Appearance")]
        [DefaultValue(null)]
        [ResourceKey("PointBorder")]
        public Line PointBorder
        {
            get
            {
                return this.pointBorder;
            }
            set
            {
                // The comparison is by reference: assigning the current object again raises
                // nothing, while assigning a different object with identical settings still raises
                // OnChanged.
                if (!object.ReferenceEquals(this.pointBorder, value))
                {
                    this.pointBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        [FpCategory("Category_Appearance")]
        [DefaultValue(null)]
        [ResourceKey("PointFill")]
        public Fill PointFill
        {
            get
            {
                return this.pointFill;
            }
            set
            {
                if (!object.ReferenceEquals(this.pointFill, value))
                {
                    this.pointFill = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        [FpCategory("Category_Appearance")]
        [DefaultValue(null)]
        [ResourceKey("PointMarker")]
        public Marker PointMarker
        {
            get
            {
                return this.pointMarker;
            }
            set
            {
                if (!object.ReferenceEquals(this.pointMarker, value))
                {
                    this.pointMarker = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        [FpCategory("Category_Appearance")]
        [DefaultValue(defaultGapDepth)]
        [ResourceKey("GapDepth")]
        public float GapDepth
        {
            get
            {
                return this.gapDepth;
            }
            set
            {
                // The range check runs only for a new value, so assigning the current value again
                // never throws.
                if (this.gapDepth != value)
                {
                    // Accepts 0 through 5 inclusive: 5.0 is stored, while 5.01 or -0.1 throws and
                    // leaves the old value. NaN fails both comparisons, so it throws as well.
                    if (!(0.0f <= value && value <= 5.0f))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this.gapDepth = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        [FpCategory("Category_Appearance")]
        [DefaultValue(defaultVaryColors)]
        [ResourceKey("VaryColors")]
        public bool VaryColors
        {
            get
            {
                return this.varyColors;
            }
            set
            {
                if (this.varyColors != value)
                {
                    this.varyColors = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        [FpCategory("Category_Labels")]
        [DefaultValue(defaultLabelContainsXValue)]
        [ResourceKey("Series_LabelContainsXValue")]
        public bool LabelContainsXValue
        {
            get
            {
                return this.labelContainsXValue;
            }
            set
            {
                if (this.labelContainsXValue != value)
                {
                    this.labelContainsXValue = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        [FpCategory("Category_Labels")]
        [DefaultValue(defaultLabelContainsYValue)]
        [ResourceKey("Series_LabelContainsYValue")]
        public bool LabelContainsYValue
        {
            get
            {
                return this.labelContainsYValue;
            }
            set
            {
                if (this.labelContainsYValue != value)
                {
                    this.labelContainsYValue = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Each collection handler ignores the sender and raises a plain change for the whole
        /// series, so listeners cannot tell which collection changed.
        /// </summary>
        private void XValues_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void YValues_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void PointBorders_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void PointFills_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        private void PointMarkers_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Follows the IXmlSerializable convention of returning null, so no inline schema is
        /// supplied.
        /// </summary>
        public override XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the scalar settings from attributes of the current element, then passes the reader
        /// to the base class. The fields are assigned directly instead of through the setters, so
        /// the 0 to 5 GapDepth check does not run and no OnChanged is raised for these values.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            ChartHelpers.IValueConverter stringConvert_PointBorder = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter stringConvert_PointFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter stringConvert_PointMarker = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
            ChartHelpers.IValueConverter stringConvert_GapDepth = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            pointBorder = (Line)(stringConvert_PointBorder.FromInvariantString(reader.GetAttribute("PointBorder")));
            pointFill = (Fill)stringConvert_PointFill.FromInvariantString(reader.GetAttribute("PointFill"));
            pointMarker = (Marker)stringConvert_PointMarker.FromInvariantString(reader.GetAttribute("PointMarker"));
            gapDepth = (float)stringConvert_GapDepth.FromInvariantString(reader.GetAttribute("GapDepth"));
            // bool.Parse throws when an attribute is missing or is not a boolean literal, so
            // VaryColors and both label flags must be present; WriteXml always writes all three.
            varyColors = bool.Parse(reader.GetAttribute("VaryColors"));
            labelContainsXValue = bool.Parse(reader.GetAttribute("LabelContainsXValue"));
            labelContainsYValue = bool.Parse(reader.GetAttribute("LabelContainsYValue"));
            // GetAttribute does not move the reader, so all of the attributes above come from the
            // same element before the base class takes over.
            base.ReadXml(reader);
        }

        protected override bool ReadXmlElement(XmlReader reader)
        {
            // The base class gets the first claim on each element. Only names it rejects are tried
            // against the collection names below, so an element the base handles never reaches
            // ReadXml_.
            if (base.ReadXmlElement(reader))
            {
                return true;
            }
            else if (ReadXml_(reader))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true for any of the five collection element names, even when nothing is read
        /// from the element, and false for any other name.
        /// </summary>
        private bool ReadXml_(XmlReader reader)
        {
            if (reader.Name == "XValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(reader, this.xValues);
                return true;
            }
            else if (reader.Name == "YValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(reader, this.yValues);
                return true;
            }
            else if (reader.Name == "PointBorders")
            {
                // An element with no attributes, which is what WriteXml produces for an empty
                // collection, leaves the existing items in place instead of clearing them.
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter stringConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    this.pointBorders.Clear();
                    // Items are rebuilt in attribute document order. The numeric suffix in names
                    // such as PointBorder0 and PointBorder1 is not parsed, so only the order
                    // decides each item's index.
                    while (reader.MoveToNextAttribute())
                    {
                        this.pointBorders.Add((Line)(stringConvert.FromInvariantString(reader.ReadContentAsString())));
                    }
                }
                return true;
            }
            else if (reader.Name == "PointFills")
            {
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter stringConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    this.pointFills.Clear();
                    while (reader.MoveToNextAttribute())
                    {
                        this.pointFills.Add((Fill)stringConvert.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }
            else if (reader.Name == "PointMarkers")
            {
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter stringConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
                    this.pointMarkers.Clear();
                    while (reader.MoveToNextAttribute())
                    {
                        this.pointMarkers.Add((Marker)stringConvert.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// All output goes inside a PolarPointSeries element that this method both opens and
        /// closes.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("PolarPointSeries");
            ChartHelpers.IValueConverter stringConvert_PointBorder = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter stringConvert_PointFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter stringConvert_PointMarker = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
            ChartHelpers.IValueConverter stringConvert_GapDepth = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            // A null series-wide border, fill or marker is left out, so that attribute is absent
            // when the XML is read back.
            if (this.pointBorder != null)
            {
                writer.WriteAttributeString("PointBorder", stringConvert_PointBorder.ToInvariantString(this.pointBorder));
            }
            if (PointFill != null)
            {
                writer.WriteAttributeString("PointFill", stringConvert_PointFill.ToInvariantString(this.pointFill));
            }
            if (PointMarker != null)
            {
                writer.WriteAttributeString("PointMarker", stringConvert_PointMarker.ToInvariantString(this.pointMarker));
            }
            // The scalar attributes must be written before base.WriteXml and the child elements,
            // because XmlWriter accepts attributes only before an element's content.
            writer.WriteAttributeString("GapDepth", stringConvert_GapDepth.ToInvariantString(this.gapDepth));
            // bool.ToString produces True or False, which bool.Parse in ReadXml accepts.
            writer.WriteAttributeString("VaryColors", this.varyColors.ToString());
            writer.WriteAttributeString("LabelContainsXValue", this.labelContainsXValue.ToString());
            writer.WriteAttributeString("LabelContainsYValue", this.labelContainsYValue.ToString());
            base.WriteXml(writer);
            // The XValues and YValues elements are written even for empty collections, and XValue
            // and YValue are passed to ChartHelpers as the item names.
            writer.WriteStartElement("XValues");
            if (this.xValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this.xValues, "XValue");
            }
            writer.WriteEndElement();
            writer.WriteStartElement("YValues");
            if (this.yValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this.yValues, "YValue");
            }
            writer.WriteEndElement();
            // Items are written as attributes on a single element, named by index: three borders
            // become PointBorder0, PointBorder1 and PointBorder2. An empty collection still
            // produces an empty PointBorders element.
            writer.WriteStartElement("PointBorders");
            if (this.pointBorders != null && this.pointBorders.Count > 0)
            {
                for (int i = 0; i < this.pointBorders.Count; i++)
                {
                    writer.WriteAttributeString("PointBorder" + i.ToString(), stringConvert_PointBorder.ToInvariantString(this.pointBorders[i]));
                }
            }
            writer.WriteEndElement();
            writer.WriteStartElement("PointFills");
            if (this.pointFills != null && this.pointFills.Count > 0)
            {
                for (int i = 0; i < this.pointFills.Count; i++)
                {
                    writer.WriteAttributeString("PointFill" + i.ToString(), stringConvert_PointFill.ToInvariantString(this.pointFills[i]));
                }
            }
            writer.WriteEndElement();
            writer.WriteStartElement("PointMarkers");
            if (this.pointMarkers != null && this.pointMarkers.Count > 0)
            {
                for (int i = 0; i < this.pointMarkers.Count; i++)
                {
                    writer.WriteAttributeString("PointMarker" + i.ToString(), stringConvert_PointMarker.ToInvariantString(this.pointMarkers[i]));
                }
            }
            writer.WriteEndElement();
            // Closes the PolarPointSeries element opened at the start of the method.
            writer.WriteEndElement();
        }

        #endregion
    }
}
