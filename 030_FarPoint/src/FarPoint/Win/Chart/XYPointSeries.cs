using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using FarPoint.Win;



namespace FarPoint.Win.Chart {
    /// <summary>
    /// Point series plotted on an X and a Y axis. Every change to a value, a per-point collection
    /// or a default appearance setting is reported through OnChanged, and the series saves and
    /// loads itself as XML.
    /// </summary>
    [Serializable]  [TypeConverter(typeof(GenericTypeConverter<XYPointSeries>))] 

    public class XYPointSeries : XYSeries, ICloneable, IXmlSerializable {

        #region Fields

        /// <summary>
        /// A null default border, fill and marker means points are drawn without outline, fill or
        /// marker until these are set.
        /// </summary>
        const Line DefaultPointBorder = null;
        const Fill DefaultPointFill = null;
        const Marker DefaultPointMarker = null;
        /// <summary>
        /// Starting gap depth; the GapDepth setter accepts only values from 0 to 5.
        /// </summary>
        const float DefaultGapDepth = 1.5f;
        const bool DefaultVaryColors = false;
        const bool DefaultLabelContainsXValue = true;
        const bool DefaultLabelContainsYValue = true;
        /// <summary>
        /// The X and Y collections are separate lists, and Count pairs them by index.
        /// </summary>
        DoubleCollection xValues;
        DoubleCollection yValues;
        /// <summary>
        /// Per-point appearance lists. The shown code never ties their length to the number of
        /// points.
        /// </summary>
        LineCollection pointBorders;
        FillCollection pointFills;
        MarkerCollection pointMarkers;
        Line pointBorder;
        Fill pointFill;
        Marker pointMarker;
        float gapDepth;
        bool varyColors;
        bool labelContainsXValue;
        bool labelContainsYValue;
        #endregion

        #region Constructors

        /// <summary>
        /// Each collection handler turns a collection change into one series-level change
        /// notification.
        /// </summary>
        private void OnXValuesChanged(object sender, System.EventArgs e) {
            OnChanged(System.EventArgs.Empty);
        }

        private void OnYValuesChanged(object sender, System.EventArgs e) {
            OnChanged(System.EventArgs.Empty);
        }

        private void OnPointBordersChanged(object sender, System.EventArgs e) {
            OnChanged(System.EventArgs.Empty);
        }

        private void OnPointFillsChanged(object sender, System.EventArgs e) {
            OnChanged(System.EventArgs.Empty);
        }

        private void OnPointMarkersChanged(object sender, System.EventArgs e) {
            OnChanged(System.EventArgs.Empty);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XYPointSeries"/> class.
        /// </summary>
        public XYPointSeries() {
            // Each collection is created here, and its Changed event is hooked only after every
            // field is set.
            xValues = new DoubleCollection();
            yValues = new DoubleCollection();
            pointBorders = new LineCollection();
            pointFills = new FillCollection();
            pointMarkers = new MarkerCollection();
            pointBorder = DefaultPointBorder;
            pointFill = DefaultPointFill;
            pointMarker = DefaultPointMarker;
            gapDepth = DefaultGapDepth;
            varyColors = DefaultVaryColors;
            labelContainsXValue = DefaultLabelContainsXValue;
            labelContainsYValue = DefaultLabelContainsYValue;

            // Without these subscriptions, edits made through XValues, PointFills and the others
            // would not raise the series Changed event.
            xValues.Changed += new EventHandler(OnXValuesChanged);
            yValues.Changed += new EventHandler(OnYValuesChanged);
            pointBorders.Changed += new EventHandler(OnPointBordersChanged);
            pointFills.Changed += new EventHandler(OnPointFillsChanged);
            pointMarkers.Changed += new EventHandler(OnPointMarkersChanged);
        }

        /// <summary>
        /// Copy constructor used by Clone. Each collection is built anew from the source's
        /// collection, so adding or removing items in the copy does not change the source list. The
        /// default border, fill and marker are shared references.
        /// </summary>
        public XYPointSeries(XYPointSeries series)
            : base(series) {
            xValues = new DoubleCollection(series.xValues);
            yValues = new DoubleCollection(series.yValues);
            pointBorders = new LineCollection(series.pointBorders);
            pointFills = new FillCollection(series.pointFills);
            pointMarkers = new MarkerCollection(series.pointMarkers);
            pointBorder = series.pointBorder;
            pointFill = series.pointFill;
            pointMarker = series.pointMarker;
            gapDepth = series.gapDepth;
            varyColors = series.varyColors;
            labelContainsXValue = series.labelContainsXValue;
            labelContainsYValue = series.labelContainsYValue;

            // The new collections get their own handlers, so changes in the copy notify only the
            // copy.
            xValues.Changed += new EventHandler(OnXValuesChanged);
            yValues.Changed += new EventHandler(OnYValuesChanged);
            pointBorders.Changed += new EventHandler(OnPointBordersChanged);
            pointFills.Changed += new EventHandler(OnPointFillsChanged);
            pointMarkers.Changed += new EventHandler(OnPointMarkersChanged);
        }
        #endregion

        #region Properties

        /// <summary>
        /// This series reports room for two error bars.
        /// </summary>
        internal override int ErrorBarCapacity {
            get {
                return 2;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a copy made by the copy constructor, with the same sharing rules.
        /// </summary>
        public object Clone() {
            return new XYPointSeries(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of points contained in this series.
        /// </summary>
        [Browsable(false), FpCategory("Category_Data"), ResourceKey("Count")]
        public override int Count {
            get {
                // With no X-values, the point count comes from the Y-values alone.
                if (xValues.Count > 0) {
                    // Extra values in the longer list are ignored. For example, 5 X-values and 3
                    // Y-values give 3 points.
                    return System.Math.Min(xValues.Count, yValues.Count);
                }
                else {
                    return yValues.Count;
                }
            }
        }

        /// <summary>
        /// Gets the collection of X-values associated with this <see cref="XYSeries"/>.
        /// </summary>
        [FpCategory("Category_Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResourceKey("Series_XValues")
        ]
        public DoubleCollection XValues {
            get {
                return xValues;
            }
        }

        /// <summary>
        /// Gets the collection of Y-values associated with this series.
        /// </summary>
        [FpCategory("Category_Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResourceKey("Series_YValues")
        ]
        public DoubleCollection YValues {
            get {
                return yValues;
            }
        }

        /// <summary>
        /// Gets the collection of borders drawn around each point in this series.
        /// </summary>
        [FpCategory("Category_Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
            ResourceKey("Series_PointBorders")]
        public LineCollection PointBorders {
            get {
                return pointBorders;
            }
        }

        /// <summary>
        /// Gets the collection of fills applied to each point in this series.
        /// </summary>
        [FpCategory("Category_Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResourceKey("Series_PointFills")
        ]
        public FillCollection PointFills {
            get {
                return pointFills;
            }
        }

        /// <summary>
        /// Gets the collection of markers applied to each point in this series.
        /// </summary>
        [FpCategory("Category_Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResourceKey("Series_PointMarkers")
        ]
        public MarkerCollection PointMarkers {
            get {
                return pointMarkers;
            }
        }

        /// <summary>
        /// Gets or sets the default outline to apply to points in this <see cref="XYPointSeries"/>.
        /// </summary>
        /// <value>The border to draw around points in this series, or null if points
        /// should not be outlined.</value>
        [FpCategory("Category_Appearance"), DefaultValue(DefaultPointBorder)
        , ResourceKey("PointBorder")]
        public Line PointBorder {
            get {
                return pointBorder;
            }
            set {
                // Compared by reference, so assigning a different but equal Line still raises
                // Changed. Null is allowed and means no outline.
                if (!object.ReferenceEquals(pointBorder, value)) {
                    pointBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default fill to apply to points in this <see cref="XYPointSeries"/>.
        /// </summary>
        /// <value>The fill to apply to points in this series, or null if points
        /// should not be filled.</value>
        [FpCategory("Category_Appearance"), DefaultValue(DefaultPointFill)
        , ResourceKey("PointFill")]
        public Fill PointFill {
            get {
                return pointFill;
            }
            set {
                if (!object.ReferenceEquals(pointFill, value)) {
                    pointFill = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default marker for points in this <see cref="XYPointSeries"/>.
        /// </summary>
        /// <value>The marker with which to draw points in this series, or null if points
        /// should not be marked.</value>
        [FpCategory("Category_Appearance"), DefaultValue(DefaultPointMarker)
        , ResourceKey("PointMarker")]
        public Marker PointMarker {
            get {
                return pointMarker;
            }
            set {
                if (!object.ReferenceEquals(pointMarker, value)) {
                    pointMarker = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the apparent depth of the space between points in this
        /// <see cref="XYPointSeries"/>.
        /// </summary>
        /// <value>A value between 0 and 5 representing the relative depth of the space
        /// between points.</value>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is
        /// less than 0 or greater than 5.</exception>
        [FpCategory("Category_Appearance"), DefaultValue(DefaultGapDepth)
        , ResourceKey("GapDepth")]
        public float GapDepth {
            get {
                return gapDepth;
            }
            set {
                // An unchanged value returns before the range check, so no exception or
                // notification occurs.
                if (gapDepth != value) {
                    // Written with negated comparisons so that NaN fails both tests and is
                    // rejected. The range 0 to 5 is inclusive.
                    if (!(value >= 0) || !(value <= 5)) {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    gapDepth = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether varied colors are to be used for points
        /// in this <see cref="XYPointSeries"/>.
        /// </summary>
        [FpCategory("Category_Appearance"), DefaultValue(DefaultVaryColors)
        , ResourceKey("VaryColors")]
        public bool VaryColors {
            get {
                return varyColors;
            }
            set {
                if (varyColors != value) {
                    varyColors = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether data point labels for this
        /// <see cref="XYPointSeries"/> are to include the X-value of points.
        /// </summary>
        /// <value><see langword="true"/> to ensure that all point values display
        /// X-values; <see langword="false"/> to ensure X-values are never shown.</value>
        [FpCategory("Category_Labels"), DefaultValue(DefaultLabelContainsXValue)
        , ResourceKey("Series_LabelContainsXValue")]
        public bool LabelContainsXValue {
            get {
                return labelContainsXValue;
            }
            set {
                if (labelContainsXValue != value) {
                    labelContainsXValue = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether data point labels for this
        /// <see cref="XYPointSeries"/> are to include the Y-value of points.
        /// </summary>
        /// <value><see langword="true"/> to ensure that all point values display
        /// Y-values; <see langword="false"/> to ensure Y-values are never shown.</value>
        [FpCategory("Category_Labels"), DefaultValue(DefaultLabelContainsYValue)
        , ResourceKey("Series_LabelContainsYValue")]
        public bool LabelContainsYValue {
            get {
                return labelContainsYValue;
            }
            set {
                if (labelContainsYValue != value) {
                    labelContainsYValue = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>Returns the XML Serialization schema.</summary>
        /// <returns>Always returns null.</returns>
        public override XmlSchema GetSchema() {
            return null;
        }
        /// <summary>
        /// Converts an XML serialized series into the corresponding object.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
        public override void ReadXml(XmlReader reader) {
            // Any attribute written by WriteXml must be read back here with the same converter, or
            // a save and load cycle will lose the value.
            ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter markerConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
            ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            // When a null default was saved, WriteXml omitted the attribute, so GetAttribute
            // returns null here and the converter is handed null.
            pointBorder = (Line)lineConverter.FromInvariantString(reader.GetAttribute("PointBorder"));
            pointFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("PointFill"));
            pointMarker = (Marker)markerConverter.FromInvariantString(reader.GetAttribute("PointMarker"));
            // GapDepth is assigned directly, so a stored value outside 0 to 5 bypasses the
            // setter's range check and raises no Changed event.
            gapDepth = (float)floatConverter.FromInvariantString(reader.GetAttribute("GapDepth"));
            // bool.Parse throws if the attribute is missing. WriteXml always writes these flags.
            varyColors = bool.Parse(reader.GetAttribute("VaryColors"));
            labelContainsXValue = bool.Parse(reader.GetAttribute("LabelContainsXValue"));
            labelContainsYValue = bool.Parse(reader.GetAttribute("LabelContainsYValue"));

            // Attributes are read before the base call, because the base reader is what moves on
            // to child elements.
            base.ReadXml(reader);
        }

        /// <summary>
        /// Reads an element, if possible, from the XML input.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
        /// <returns>
        /// <see langword="true"/> if the element was read; <see langword="false"/> if not.
        /// </returns>
        protected override bool ReadXmlElement(XmlReader reader) {
            // Elements the base class recognizes take priority over this class's own element
            // names.
            if (base.ReadXmlElement(reader)) {
                return true;
            }
            return (ReadPointSeriesElement(reader));
        }

        private bool ReadPointSeriesElement(XmlReader reader) {
            if (reader.Name == "XValues") {
                ChartHelpers.ReadDoubleCollectionXml(reader, xValues);
                return true;
            }
            if (reader.Name == "YValues") {
                ChartHelpers.ReadDoubleCollectionXml(reader, yValues);
                return true;
            }
            if (reader.Name == "PointBorders") {
                // An element with no attributes leaves the existing list unchanged rather than
                // clearing it. WriteXml writes no attributes for an empty list.
                if (reader.HasAttributes) {
                    ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    pointBorders.Clear();

                    // Items are added in attribute order, and the attribute names are ignored.
                    // Order therefore depends on WriteXml writing them by ascending index.
                    while (reader.MoveToNextAttribute()) {
                        pointBorders.Add((Line)lineConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }

                return true;
            }

            if (reader.Name == "PointFills") {
                if (reader.HasAttributes) {
                    ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    pointFills.Clear();

                    while (reader.MoveToNextAttribute()) {
                        pointFills.Add((Fill)fillConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }

                return true;
            }

            if (reader.Name == "PointMarkers") {
                if (reader.HasAttributes) {
                    ChartHelpers.IValueConverter markerConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
                    pointMarkers.Clear();

                    while (reader.MoveToNextAttribute()) {
                        pointMarkers.Add((Marker)markerConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts a <see cref="Series"/> object that implements <see cref="IXmlSerializable"/>
        /// into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to write to.</param>
        public override void WriteXml(XmlWriter writer) {
            // The attributes written below are read back by ReadXml, and the child elements are
            // read back by ReadPointSeriesElement. Names must stay in step on both sides.
            writer.WriteStartElement("XYPointSeries");

            ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter markerConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
            ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            // A null default is left out rather than written, and ReadXml treats a missing
            // attribute as null.
            if (pointBorder != null) {
                writer.WriteAttributeString("PointBorder", lineConverter.ToInvariantString(pointBorder));
            }
            if (pointFill != null) {
                writer.WriteAttributeString("PointFill", fillConverter.ToInvariantString(pointFill));
            }
            if (pointMarker != null) {
                writer.WriteAttributeString("PointMarker", markerConverter.ToInvariantString(pointMarker));
            }
            // GapDepth goes through the invariant float converter so the saved text does not
            // depend on the current culture.
            writer.WriteAttributeString("GapDepth", floatConverter.ToInvariantString(gapDepth));
            writer.WriteAttributeString("VaryColors", varyColors.ToString());
            writer.WriteAttributeString("LabelContainsXValue", labelContainsXValue.ToString());
            writer.WriteAttributeString("LabelContainsYValue", labelContainsYValue.ToString());

            // The base attributes must be written here, before any child element opens, because
            // attributes cannot follow child content.
            base.WriteXml(writer);

            // The XValues and YValues elements are written even when empty, so a loaded series
            // always sees both.
            writer.WriteStartElement("XValues");
            if (xValues != null) {
                ChartHelpers.WriteDoubleCollectionXml(writer, xValues, "XValue");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("YValues");
            if (yValues != null) {
                ChartHelpers.WriteDoubleCollectionXml(writer, yValues, "YValue");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("PointBorders");
            if ((pointBorders != null) && (pointBorders.Count > 0)) {
                for (int index = 0; index < pointBorders.Count; index++) {
                    // Attribute names are numbered, for example PointBorder0 and PointBorder1. The
                    // reader keeps only their order.
                    writer.WriteAttributeString("PointBorder" + index.ToString()
                        , lineConverter.ToInvariantString(pointBorders[index]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("PointFills");
            if ((pointFills != null) && (pointFills.Count > 0)) {
                for (int index = 0; index < pointFills.Count; index++) {
                    writer.WriteAttributeString("PointFill" + index.ToString(),
                        fillConverter.ToInvariantString(pointFills[index]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("PointMarkers");
            if ((pointMarkers != null) && (pointMarkers.Count > 0)) {
                for (int index = 0; index < pointMarkers.Count; index++) {
                    writer.WriteAttributeString("PointMarker" + index.ToString(),
                        markerConverter.ToInvariantString(pointMarkers[index]));
                }
            }
            writer.WriteEndElement();

            // Closes the XYPointSeries element opened at the start.
            writer.WriteEndElement();
        }

        #endregion
    }
}
