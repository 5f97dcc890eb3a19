using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using FarPoint.Win;



namespace FarPoint.Win.Chart {
    /// <summary>
    /// Line series with X, Y and Z values. Besides the point appearance settings, it has a default
    /// line border and a per-segment line border list. Every change is reported through OnChanged,
    /// and the series saves and loads itself as XML.
    /// </summary>
    [Serializable]  [TypeConverter(typeof(GenericTypeConverter<XYZLineSeries>))] 

    public class XYZLineSeries : XYZSeries, ICloneable, IXmlSerializable {
        #region Fields

        /// <summary>
        /// A null default line border means no line is drawn until one is set.
        /// </summary>
        const Line DefaultLineBorder = null;
        const Line DefaultPointBorder = null;
        const Fill DefaultPointFill = null;
        const Marker DefaultPointMarker = null;
        const bool DefaultSmoothedLine = false;
        const bool DefaultVaryColors = false;
        const bool DefaultLabelContainsXValue = true;
        const bool DefaultLabelContainsYValue = true;
        const bool DefaultLabelContainsZValue = true;
        /// <summary>
        /// The three value lists are separate, and Count pairs them by index.
        /// </summary>
        DoubleCollection xValues;
        DoubleCollection yValues;
        DoubleCollection zValues;
        /// <summary>
        /// lineBorders holds one entry per line segment. The shown code does not enforce its
        /// length.
        /// </summary>
        LineCollection lineBorders;
        LineCollection pointBorders;
        FillCollection pointFills;
        MarkerCollection pointMarkers;
        Line lineBorder;
        Line pointBorder;
        Fill pointFill;
        Marker pointMarker;
        bool smoothedLine;
        bool varyColors;
        bool labelContainsXValue;
        bool labelContainsYValue;
        bool labelContainsZValue;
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

        private void OnZValuesChanged(object sender, System.EventArgs e) {
            OnChanged(System.EventArgs.Empty);
        }

        private void OnLineBordersChanged(object sender, System.EventArgs e) {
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
        /// Initializes a new instance of the <see cref="XYZLineSeries"/> class.
        /// </summary>
        public XYZLineSeries() {
            // Each collection is created here, and its Changed event is hooked only after every
            // field is set.
            xValues = new DoubleCollection();
            yValues = new DoubleCollection();
            zValues = new DoubleCollection();
            lineBorders = new LineCollection();
            pointBorders = new LineCollection();
            pointFills = new FillCollection();
            pointMarkers = new MarkerCollection();
            lineBorder = DefaultLineBorder;
            pointBorder = DefaultPointBorder;
            pointFill = DefaultPointFill;
            pointMarker = DefaultPointMarker;
            smoothedLine = DefaultSmoothedLine;
            varyColors = DefaultVaryColors;
            labelContainsXValue = DefaultLabelContainsXValue;
            labelContainsYValue = DefaultLabelContainsYValue;
            labelContainsZValue = DefaultLabelContainsZValue;

            // Without these subscriptions, editing a collection would not raise the series Changed
            // event.
            xValues.Changed += new EventHandler(OnXValuesChanged);
            yValues.Changed += new EventHandler(OnYValuesChanged);
            zValues.Changed += new EventHandler(OnZValuesChanged);
            lineBorders.Changed += new EventHandler(OnLineBordersChanged);
            pointBorders.Changed += new EventHandler(OnPointBordersChanged);
            pointFills.Changed += new EventHandler(OnPointFillsChanged);
            pointMarkers.Changed += new EventHandler(OnPointMarkersChanged);
        }

        /// <summary>
        /// Copy constructor used by Clone. Each collection is built anew from the source's, while
        /// the default Line, Fill and Marker objects are shared references.
        /// </summary>
        public XYZLineSeries(XYZLineSeries series)
            : base(series) {
            xValues = new DoubleCollection(series.xValues);
            yValues = new DoubleCollection(series.yValues);
            zValues = new DoubleCollection(series.zValues);
            lineBorders = new LineCollection(series.lineBorders);
            pointBorders = new LineCollection(series.pointBorders);
            pointFills = new FillCollection(series.pointFills);
            pointMarkers = new MarkerCollection(series.pointMarkers);
            lineBorder = series.lineBorder;
            pointBorder = series.pointBorder;
            pointFill = series.pointFill;
            pointMarker = series.pointMarker;
            smoothedLine = series.smoothedLine;
            varyColors = series.varyColors;
            labelContainsXValue = series.labelContainsXValue;
            labelContainsYValue = series.labelContainsYValue;
            labelContainsZValue = series.labelContainsZValue;

            // Handlers go on the copy's own collections, so changes in the copy notify only the
            // copy.
            xValues.Changed += new EventHandler(OnXValuesChanged);
            yValues.Changed += new EventHandler(OnYValuesChanged);
            zValues.Changed += new EventHandler(OnZValuesChanged);
            lineBorders.Changed += new EventHandler(OnLineBordersChanged);
            pointBorders.Changed += new EventHandler(OnPointBordersChanged);
            pointFills.Changed += new EventHandler(OnPointFillsChanged);
            pointMarkers.Changed += new EventHandler(OnPointMarkersChanged);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a copy made by the copy constructor.
        /// </summary>
        public object Clone() {
            return new XYZLineSeries(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of points contained in this series.
        /// </summary>
        [Browsable(false), FpCategory("Category_Data"), ResourceKey("Count")]
        public override int Count {
            get {
                // A point needs all three values, so the shortest list sets the count. For
                // example, 4, 6 and 5 values give 4 points. An empty X list gives 0 here, unlike
                // the XY point series.
                return System.Math.Min(System.Math.Min(xValues.Count, yValues.Count), zValues.Count);
            }
        }

        /// <summary>
        /// Gets the collection of X-values associated with this series.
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
        /// Gets the collection of Z-values associated with this series.
        /// </summary>
        [FpCategory("Category_Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResourceKey("Series_ZValues")
        ]
        public DoubleCollection ZValues {
            get {
                return zValues;
            }
        }

        /// <summary>
        /// Gets the collection of borders drawn over each line segment in this series.
        /// </summary>
        [FpCategory("Category_Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResourceKey("Series_LineBorders")
        ]
        public LineCollection LineBorders {
            get {
                return lineBorders;
            }
        }

        /// <summary>
        /// Gets the collection of borders drawn on each point in this series.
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
        /// Gets or sets the default border with which to draw the lines in this
        /// <see cref="XYZLineSeries"/>.
        /// </summary>
        /// <value>The line to draw, or null if no line should be drawn.</value>
        [FpCategory("Category_Appearance"), DefaultValue(DefaultLineBorder)
        , ResourceKey("LineBorder")]
        public Line LineBorder {
            get {
                return lineBorder;
            }
            set {
                // Compared by reference, so assigning an equal but distinct Line still raises
                // Changed.
                if (!object.ReferenceEquals(lineBorder, value)) {
                    lineBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default outline to apply to points in this <see cref="XYZLineSeries"/>.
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
                if (!object.ReferenceEquals(pointBorder, value)) {
                    pointBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default fill to apply to points in this <see cref="XYZLineSeries"/>.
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
        /// Gets or sets the default marker for points in this <see cref="XYZLineSeries"/>.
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
        /// Gets or sets a value indicating whether this <see cref="XYZLineSeries"/> is
        /// drawn using straight lines.
        /// </summary>
        /// <value>
        /// <see langword="true"/> to draw straight lines between points; 
        /// <see langword="false"/> to draw smoothed curves between points.
        /// </value>
        [FpCategory("Category_Appearance"), DefaultValue(DefaultSmoothedLine)
        , ResourceKey("SmoothedLine")]
        public bool SmoothedLine {
            get {
                return smoothedLine;
            }
            // True means curves are smoothed, despite the summary's wording. DefaultSmoothedLine
            // (false) gives straight lines.
            set {
                if (smoothedLine != value) {
                    smoothedLine = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether varied colors are to be used for points
        /// in this <see cref="XYZLineSeries"/>.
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
        /// <see cref="XYZLineSeries"/> are to include the X-value of points.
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
        /// <see cref="XYZLineSeries"/> are to include the Y-value of points.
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

        /// <summary>
        /// Gets or sets a value indicating whether data point labels for this
        /// <see cref="XYZLineSeries"/> are to include the Z-value of points.
        /// </summary>
        /// <value><see langword="true"/> to ensure that all point values display
        /// Z-values; <see langword="false"/> to ensure Z-values are never shown.</value>
        [FpCategory("Category_Labels"), DefaultValue(DefaultLabelContainsZValue)
        , ResourceKey("Series_LabelContainsZValue")]
        public bool LabelContainsZValue {
            get {
                return labelContainsZValue;
            }
            set {
                if (labelContainsZValue != value) {
                    labelContainsZValue = value;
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
            // Every attribute written by WriteXml must be read back here with the matching
            // converter.
            ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter markerConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));

            // LineBorder and the other defaults are omitted on save when null, so GetAttribute
            // returns null and that null is passed to the converter.
            lineBorder = (Line)lineConverter.FromInvariantString(reader.GetAttribute("LineBorder"));
            pointBorder = (Line)lineConverter.FromInvariantString(reader.GetAttribute("PointBorder"));
            pointFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("PointFill"));
            pointMarker = (Marker)markerConverter.FromInvariantString(reader.GetAttribute("PointMarker"));
            // bool.Parse throws on a missing attribute. WriteXml always writes these five flags.
            smoothedLine = bool.Parse(reader.GetAttribute("SmoothedLine"));
            varyColors = bool.Parse(reader.GetAttribute("VaryColors"));
            labelContainsXValue = bool.Parse(reader.GetAttribute("LabelContainsXValue"));
            labelContainsYValue = bool.Parse(reader.GetAttribute("LabelContainsYValue"));
            labelContainsZValue = bool.Parse(reader.GetAttribute("LabelContainsZValue"));

            // Attributes are read before the base call, because the base reader moves on to child
            // elements.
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
            // Base element names take priority over this class's own names.
            if (base.ReadXmlElement(reader)) {
                return true;
            }
            return (ReadLineSeriesElement(reader));
        }

        private bool ReadLineSeriesElement(XmlReader reader) {
            // The ZValues element must be handled here along with X and Y. Otherwise Count, the
            // minimum of the three lists, would be 0 after a load.
            if (reader.Name == "XValues") {
                ChartHelpers.ReadDoubleCollectionXml(reader, xValues);
                return true;
            }
            if (reader.Name == "YValues") {
                ChartHelpers.ReadDoubleCollectionXml(reader, yValues);
                return true;
            }
            if (reader.Name == "ZValues") {
                ChartHelpers.ReadDoubleCollectionXml(reader, zValues);
                return true;
            }
            if (reader.Name == "LineBorders") {
                // With no attributes the existing list is kept. An empty saved list therefore does
                // not clear it.
                if (reader.HasAttributes) {
                    ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    lineBorders.Clear();

                    // Attribute names are ignored and only their order counts. The lowercase names
                    // that WriteXml uses load correctly for that reason.
                    while (reader.MoveToNextAttribute()) {
                        lineBorders.Add((Line)lineConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }

                return true;
            }

            if (reader.Name == "PointBorders") {
                if (reader.HasAttributes) {
                    ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    pointBorders.Clear();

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
            // These names must match what ReadXml and ReadLineSeriesElement look for.
            writer.WriteStartElement("XYZLineSeries");

            ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter markerConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));

            // Null defaults are omitted, and ReadXml turns a missing attribute back into null.
            if (lineBorder != null) {
                writer.WriteAttributeString("LineBorder", lineConverter.ToInvariantString(lineBorder));
            }
            if (pointBorder != null) {
                writer.WriteAttributeString("PointBorder", lineConverter.ToInvariantString(pointBorder));
            }
            if (pointFill != null) {
                writer.WriteAttributeString("PointFill", fillConverter.ToInvariantString(pointFill));
            }
            if (pointMarker != null) {
                writer.WriteAttributeString("PointMarker", markerConverter.ToInvariantString(pointMarker));
            }
            writer.WriteAttributeString("SmoothedLine", smoothedLine.ToString());
            writer.WriteAttributeString("VaryColors", varyColors.ToString());
            writer.WriteAttributeString("LabelContainsXValue", labelContainsXValue.ToString());
            writer.WriteAttributeString("LabelContainsYValue", labelContainsYValue.ToString());
            writer.WriteAttributeString("LabelContainsZValue", labelContainsZValue.ToString());

            // Base attributes must be written before the first child element starts.
            base.WriteXml(writer);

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

            // The ZValues element is always written, even when empty.
            writer.WriteStartElement("ZValues");
            if (zValues != null) {
                ChartHelpers.WriteDoubleCollectionXml(writer, zValues, "ZValue");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("LineBorders");
            if ((lineBorders != null) && (lineBorders.Count > 0)) {
                for (int index = 0; index < lineBorders.Count; index++) {
                    // Numbered attribute names such as lineBorder0 and lineBorder1. The reader
                    // relies only on their ascending order.
                    writer.WriteAttributeString("lineBorder" + index.ToString()
                        , lineConverter.ToInvariantString(lineBorders[index]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("PointBorders");
            if ((pointBorders != null) && (pointBorders.Count > 0)) {
                for (int index = 0; index < pointBorders.Count; index++) {
                    writer.WriteAttributeString("pointBorder" + index.ToString()
                        , lineConverter.ToInvariantString(pointBorders[index]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("PointFills");
            if ((pointFills != null) && (pointFills.Count > 0)) {
                for (int index = 0; index < pointFills.Count; index++) {
                    writer.WriteAttributeString("pointFill" + index.ToString(),
                        fillConverter.ToInvariantString(pointFills[index]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("PointMarkers");
            if ((pointMarkers != null) && (pointMarkers.Count > 0)) {
                for (int index = 0; index < pointMarkers.Count; index++) {
                    writer.WriteAttributeString("pointMarker" + index.ToString(),
                        markerConverter.ToInvariantString(pointMarkers[index]));
                }
            }
            writer.WriteEndElement();

            // Closes the XYZLineSeries element opened at the start.
            writer.WriteEndElement();
        }

        #endregion
    }
}
