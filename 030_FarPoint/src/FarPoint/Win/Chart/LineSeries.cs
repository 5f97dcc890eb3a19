using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;

#pragma warning disable SA1025 // Code must not contain multiple whitespace in a row
#pragma warning disable SA1024 // Colons must be spaced correctly
#pragma warning disable SA1010 // Opening square brackets must be spaced correctly
#pragma warning disable SA1009 // Closing parenthesis must be spaced correctly
#pragma warning disable SA1008 // Opening parenthesis must be spaced correctly
#pragma warning disable SA1311
namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Contains the line series data and appearance information: the values are joined by lines,
    /// with a marker at each point.
    /// </summary>
    [Serializable, TypeConverter(typeof(GenericTypeConverter<LineSeries>))]
    public class LineSeries : YSeries, ICloneable, IXmlSerializable
    {
        private const Line DEF_LINEBORDER = null;
        private const Fill DEF_LINEFILL = null;
        private const bool DEF_SMOOTHEDLINE = false;
        private const Line DEF_POINTBORDER = null;
        private const Fill DEF_POINTFILL = null;
        private const Marker DEF_POINTMARKER = null;
        private const Line DEF_DROPLINESLINE = null;
        private const float DEF_GAPDEPTH = 1.5f;
        private const bool DEF_DROPLINESVISIBLE = false;
        private const bool DEF_VARYCOLORS = false;
        private const bool DEF_LABELCONTAINSVALUES = true;

        private DoubleCollection values;
        private LineCollection lineBorders;
        private FillCollection lineFills;
        private Line lineBorder = DEF_LINEBORDER;
        private Fill lineFill = DEF_LINEFILL;
        private bool smoothedLine = DEF_SMOOTHEDLINE;
        private LineCollection pointBorders;
        private FillCollection pointFills;
        private MarkerCollection pointMarkers;
        private Line pointBorder = DEF_POINTBORDER;
        private Fill pointFill = DEF_POINTFILL;
        private Marker pointMarker = DEF_POINTMARKER;
        private Line dropLinesLine = DEF_DROPLINESLINE;
        private float gapDepth = DEF_GAPDEPTH;
        private bool dropLinesVisible = DEF_DROPLINESVISIBLE;
        private bool varyColors = DEF_VARYCOLORS;
        private bool labelContainsValues = DEF_LABELCONTAINSVALUES;

        /// <summary>
        /// Constructs new <see cref="LineSeries" /> object.
        /// </summary>
        public LineSeries()
        {
            // The four per-point collections are created before any handler is attached, so each
            // subscription below always has a target; a series built here starts with zero values
            // and no per-point styles.
            this.values = new DoubleCollection();
            this.lineBorders = new LineCollection();
            this.lineFills = new FillCollection();
            this.pointBorders = new LineCollection();
            this.pointFills = new FillCollection();
            this.pointMarkers = new MarkerCollection();

            this.lineBorder = DEF_LINEBORDER;
            this.lineFill = DEF_LINEFILL;
            this.smoothedLine = DEF_SMOOTHEDLINE;
            this.pointBorder = DEF_POINTBORDER;
            this.pointFill = DEF_POINTFILL;
            this.pointMarker = DEF_POINTMARKER;
            this.dropLinesLine = DEF_DROPLINESLINE;
            this.gapDepth = DEF_GAPDEPTH;
            this.dropLinesVisible = DEF_DROPLINESVISIBLE;
            this.varyColors = DEF_VARYCOLORS;
            this.labelContainsValues = DEF_LABELCONTAINSVALUES;

            // Each collection change is relayed as this series' own Changed notice, so adding a
            // value or a per-point style reaches whoever listens to the series.
            this.values.Changed += new EventHandler(Values_Changed);
            this.lineBorders.Changed += new EventHandler(PointBorders_Changed);
            this.lineFills.Changed += new EventHandler(PointFills_Changed);
            this.pointBorders.Changed += new EventHandler(PointBorders_Changed);
            this.pointFills.Changed += new EventHandler(PointFills_Changed);
            this.pointMarkers.Changed += new EventHandler(PointMarkers_Changed);
        }

        /// <summary>
        /// Constructs new <see cref="LineSeries" /> object from an existing one.
        /// </summary>
        /// <param name="series">The <see cref="LineSeries" /> object to copy from.</param>
        public LineSeries(LineSeries series)
            : base(series)
        {
            // The per-point collections are rebuilt from the source rather than shared, so later
            // adds or removes on one series do not appear in the other; the single Line, Fill and
            // Marker objects below are assigned by reference.
            this.values = new DoubleCollection(series.values);
            this.lineBorders = new LineCollection(series.lineBorders);
            this.lineFills = new FillCollection(series.lineFills);
            this.pointBorders = new LineCollection(series.pointBorders);
            this.pointFills = new FillCollection(series.pointFills);
            this.pointMarkers = new MarkerCollection(series.pointMarkers);

            this.lineBorder = series.lineBorder;
            this.lineFill = series.lineFill;
            this.smoothedLine = series.smoothedLine;
            this.pointBorder = series.pointBorder;
            this.pointFill = series.pointFill;
            this.pointMarker = series.pointMarker;
            this.dropLinesLine = series.dropLinesLine;
            this.gapDepth = series.gapDepth;
            this.dropLinesVisible = series.dropLinesVisible;
            this.varyColors = series.varyColors;
            this.labelContainsValues = series.labelContainsValues;

            // Handlers are attached only to the new collections, so changes to the source series'
            // collections never raise this copy's Changed event.
            this.values.Changed += new EventHandler(Values_Changed);
            this.lineBorders.Changed += new EventHandler(PointBorders_Changed);
            this.lineFills.Changed += new EventHandler(PointFills_Changed);
            this.pointBorders.Changed += new EventHandler(PointBorders_Changed);
            this.pointFills.Changed += new EventHandler(PointFills_Changed);
            this.pointMarkers.Changed += new EventHandler(PointMarkers_Changed);
        }

        #region ICloneable Members
        /// <summary>
        /// Creates a new <see cref="LineSeries" /> object that is a copy of itself.
        /// </summary>
        /// <returns>
        /// A copy of itself.
        /// </returns>
        public virtual object Clone()
        {
            // Goes through the copy constructor, so a clone has its own collections and its own
            // change wiring.
            return new LineSeries(this);
        }

        internal override int ErrorBarCapacity
        {
            get
            {
                // Each point carries one double from Values.
                return 1;
            }
        }
        #endregion

        // public properties
        #region Count
        /// <summary>
        /// Count of the data the series contains.
        /// </summary>
        /// <value>The count of data.</value>
        /// <remarks>
        /// This is internally used by the chart and should not be used.
        /// </remarks>
        [Browsable(false), FpCategory("Category_Data"), ResourceKey("Count")]
        public override int Count
        {
            get
            {
                // Count is the number of values only; the per-point border, fill and marker
                // collections may hold more or fewer entries.
                return this.values.Count;
            }
        }
        #endregion

        #region Values
        /// <summary>
        /// Gets the values this series has.
        /// </summary>
        /// <value>The <see cref="DoubleCollection" /> of the series which is the y-axis values.</value>
        [FpCategory("Category_Data"), ResourceKey("Series_Values"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection Values
        {
            get
            {
                return this.values;
            }
        }
        #endregion

        #region LineBorders
        /// <summary>
        /// Gets the borders of the line segments leading to each point.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("Series_LineBorders"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection LineBorders
        {
            get
            {
                return this.lineBorders;
            }
        }
        #endregion

        #region LineFills
        /// <summary>
        /// Gets the fills of the line segments leading to each point (drawn in 3D views).
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("Series_LineFills"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillCollection LineFills
        {
            get
            {
                return this.lineFills;
            }
        }
        #endregion

        #region LineBorder
        /// <summary>
        /// Gets or sets the border of the whole line; null uses the theme colours.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("LineBorder"), DefaultValue(DEF_LINEBORDER)]
        public Line LineBorder
        {
            get
            {
                return this.lineBorder;
            }
            set
            {
                if (!object.ReferenceEquals(this.lineBorder, value))
                {
                    this.lineBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region LineFill
        /// <summary>
        /// Gets or sets the fill of the whole line; null uses the theme colours.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("LineFill"), DefaultValue(DEF_LINEFILL)]
        public Fill LineFill
        {
            get
            {
                return this.lineFill;
            }
            set
            {
                if (!object.ReferenceEquals(this.lineFill, value))
                {
                    this.lineFill = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region SmoothedLine
        /// <summary>
        /// Gets or sets whether the points are joined by a smooth curve instead of straight segments.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("SmoothedLine"), DefaultValue(DEF_SMOOTHEDLINE)]
        public bool SmoothedLine
        {
            get
            {
                return this.smoothedLine;
            }
            set
            {
                if (this.smoothedLine != value)
                {
                    this.smoothedLine = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region PointBorders
        /// <summary>
        /// Gets the borders of each points this series contains.
        /// </summary>
        /// <value>The <see cref="LineCollection" /> contains the <see cref="Line" /> that is used to draw <see cref="LineSeries" /> with a predefined color.</value>
        [FpCategory("Category_Appearance"), ResourceKey("Series_PointBorders")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection PointBorders
        {
            get
            {
                return this.pointBorders;
            }
        }
        #endregion

        #region PointFills
        /// <summary>
        /// Gets the fills of each points this series contains.
        /// </summary>
        /// <value>The <see cref="FillCollection" /> contains the <see cref="Fill" /> that is used to draw <see cref="LineSeries" /> with a predefined color.</value>
        [FpCategory("Category_Appearance"), ResourceKey("Series_PointFills"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillCollection PointFills
        {
            get
            {
                return this.pointFills;
            }
        }
        #endregion

        #region PointMarkers
        /// <summary>
        /// Gets the markers of each points this series contains.
        /// </summary>
        /// <value>The <see cref="MarkerCollection" /> contains the <see cref="Marker" /> that is used to draw <see cref="LineSeries" /> with a predefined color.</value>
        [FpCategory("Category_Appearance"), ResourceKey("Series_PointMarkers"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MarkerCollection PointMarkers
        {
            get
            {
                return this.pointMarkers;
            }
        }
        #endregion

        #region PointBorder
        /// <summary>
        /// Gets or sets the border of all points.
        /// </summary>
        /// <value>The the <see cref="Line" /> object.</value>
        [FpCategory("Category_Appearance"), ResourceKey("PointBorder"), DefaultValue(DEF_POINTBORDER)]
        public Line PointBorder
        {
            get
            {
                return this.pointBorder;
            }
            set
            {
                // Reference comparison: assigning a different Line object, even one with equal
                // settings, still raises Changed, while assigning the same object again does
                // nothing. Null is accepted and is the default.
                if (!object.ReferenceEquals(this.pointBorder, value))
                {
                    this.pointBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region PointFill
        /// <summary>
        /// Gets or sets the fill of all points.
        /// </summary>
        /// <value>The the <see cref="Fill" /> object.</value>
        [FpCategory("Category_Appearance"), ResourceKey("PointFill"), DefaultValue(DEF_POINTFILL)]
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
        #endregion

        #region PointMarker
        /// <summary>
        /// Gets or sets the marker of all points.
        /// </summary>
        /// <value>The the <see cref="Marker" /> object.</value>
        [FpCategory("Category_Appearance"), ResourceKey("PointMarker"), DefaultValue(DEF_POINTMARKER)]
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
        #endregion

        #region DropLinesLine
        /// <summary>
        /// Gets or sets the border of DropLines.
        /// </summary>
        /// <value>The the <see cref="Line" /> object.</value>
        [FpCategory("Category_Appearance"), ResourceKey("DropLinesLine"), DefaultValue(DEF_DROPLINESLINE)]
        public Line DropLinesLine
        {
            get
            {
                return this.dropLinesLine;
            }
            set
            {
                if (!object.ReferenceEquals(this.dropLinesLine, value))
                {
                    this.dropLinesLine = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region GapDepth
        /// <summary>
        /// Gets or sets the position of points of this series in respect to position calculated from the height of the cylinder.
        /// </summary>
        /// <value>The position of points of this series in respect to position calculated from the height of the cylinder.</value>
        /// <remarks>
        /// When this value is 0, the points are on the bottom of the cylinder. When this value is 1, the point is on the top of the cylinder. You can set this from 0 to 5. The default value is 1.5.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="value" /></b> exceeds the range.
        /// </exception>
        [FpCategory("Category_Appearance"), ResourceKey("GapDepth"), DefaultValue(DEF_GAPDEPTH)]
        public float GapDepth
        {
            get
            {
                return this.gapDepth;
            }
            set
            {
                // An unchanged value returns before the range check, so resetting the current
                // value never throws or notifies.
                if (this.gapDepth != value)
                {
                    // Accepts 0 through 5 inclusive; for example 5.0 is stored and 5.01 or -0.1
                    // throws, and NaN also throws because both comparisons are false.
                    if (0.0f <= value && value <= 5.0f)
                    {
                        this.gapDepth = value;

                        OnChanged(EventArgs.Empty);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                }
            }
        }
        #endregion

        #region DropLinesVisible
        /// <summary>
        /// Gets or sets the boolean value indicating whether the drop lines are visible.
        /// </summary>
        /// <value>The boolean value indicating whether the drop lines are visible.</value>
        [FpCategory("Category_Appearance"), ResourceKey("DropLinesVisible"), DefaultValue(DEF_DROPLINESVISIBLE)]
        public bool DropLinesVisible
        {
            get
            {
                return this.dropLinesVisible;
            }
            set
            {
                if (this.dropLinesVisible != value)
                {
                    this.dropLinesVisible = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region VaryColors
        /// <summary>
        /// Gets or sets the boolean value indicating whether all points of the series are displayed with different colors.
        /// </summary>
        /// <value>The boolean value indicating whether all points of the series are displayed with different colors.</value>
        [FpCategory("Category_Appearance"), ResourceKey("VaryColors"), DefaultValue(DEF_VARYCOLORS)]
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
        #endregion

        #region LabelContainsValue
        /// <summary>
        /// Gets or sets the boolean value indicating whether the label contains the value.
        /// </summary>
        /// <value>The boolean value indicating whether the label contains the value.</value>
        [FpCategory("Category_Labels"), ResourceKey("Series_LabelContainsValue"), DefaultValue(DEF_LABELCONTAINSVALUES)]
        public bool LabelContainsValue
        {
            get
            {
                return this.labelContainsValues;
            }
            set
            {
                if (this.labelContainsValues != value)
                {
                    this.labelContainsValues = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region methods for relaying the changed event
        /// <summary>
        /// WARNING: For internal use only. Represents the event for executing.
        /// </summary>
        private void Values_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// WARNING: For internal use only. Represents the event for executing.
        /// </summary>
        private void PointBorders_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// WARNING: For internal use only. Represents the event for executing.
        /// </summary>
        private void PointFills_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// WARNING: For internal use only. Represents the event for executing.
        /// </summary>
        private void PointMarkers_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }
        #endregion
        #region IXmlSerializable Members
        /// <summary>
        /// No schema is supplied; the layout is defined by WriteXml and ReadXml.
        /// </summary>
        public override XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Attributes must be read while the reader is still on the LineSeries start element,
        /// before base.ReadXml moves it into the child elements.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            ChartHelpers.IValueConverter Linetype = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter FillType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter MarkerType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
            ChartHelpers.IValueConverter FloatType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            // Fields are set directly, so no Changed notices are raised while loading and GapDepth
            // is not range checked here.
            this.lineBorder = (Line)Linetype.FromInvariantString(reader.GetAttribute("LineBorder"));
            this.lineFill = (Fill)FillType.FromInvariantString(reader.GetAttribute("LineFill"));
            string smoothedText = reader.GetAttribute("SmoothedLine");
            this.smoothedLine = smoothedText != null && bool.Parse(smoothedText);
            this.pointBorder = (Line)Linetype.FromInvariantString(reader.GetAttribute("PointBorder"));
            this.pointFill = (Fill)FillType.FromInvariantString(reader.GetAttribute("PointFill"));
            this.pointMarker = (Marker)MarkerType.FromInvariantString(reader.GetAttribute("PointMarker"));
            this.dropLinesLine = (Line)Linetype.FromInvariantString(reader.GetAttribute("DropLinesLine"));
            this.gapDepth = (float)FloatType.FromInvariantString(reader.GetAttribute("GapDepth"));
            // DropLinesVisible, VaryColors and LabelContainsValue must be present: a missing
            // attribute turns into an empty string, which bool.Parse rejects. WriteXml always
            // writes all three.
            this.dropLinesVisible = bool.Parse(Convert.ToString(reader.GetAttribute("DropLinesVisible")));
            this.varyColors = bool.Parse(Convert.ToString(reader.GetAttribute("VaryColors")));
            this.labelContainsValues = bool.Parse(Convert.ToString(reader.GetAttribute("LabelContainsValue")));
            base.ReadXml(reader);
        }

        /// <summary>
        /// The base class gets the first chance at each child element; only names it does not
        /// handle fall through to the LineSeries elements.
        /// </summary>
        protected override bool ReadXmlElement(XmlReader reader)
        {
            if (base.ReadXmlElement(reader))
                return true;
            if (DeserializeLineSeries(reader))
                return true;
            return false;
        }
        private bool DeserializeLineSeries(XmlReader reader)
        {
            // Values is filled through the existing collection, so its Changed handler stays
            // attached while the values load.
            if (reader.Name == "Values")
            {
                ChartHelpers.ReadDoubleCollectionXml(reader, this.values);
                return true;
            }
            if (reader.Name == "CategoryNames")
            {
                ChartHelpers.ReadStringCollectionXml(reader, this.CategoryNames);
                return true;
            }
            // A PointBorders element with no attributes leaves the current per-point borders as
            // they are; with attributes the list is cleared and refilled in attribute order, which
            // is the pointBorder0, pointBorder1 … order WriteXml writes.
            if (reader.Name == "LineBorders")
            {
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter Linetype = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    this.lineBorders.Clear();
                    while (reader.MoveToNextAttribute())
                        this.lineBorders.Add((Line)Linetype.FromInvariantString(reader.ReadContentAsString()));
                }
                return true;
            }
            if (reader.Name == "LineFills")
            {
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter FillType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    this.lineFills.Clear();
                    while (reader.MoveToNextAttribute())
                        this.lineFills.Add((Fill)FillType.FromInvariantString(reader.ReadContentAsString()));
                }
                return true;
            }
            if (reader.Name == "PointBorders")
            {
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter Linetype = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    this.pointBorders.Clear();
                    // Attribute names are not checked, so every attribute on this element is read
                    // as a Line, whatever its name.
                    while (reader.MoveToNextAttribute())
                        this.pointBorders.Add((Line)Linetype.FromInvariantString(reader.ReadContentAsString()));
                }
                return true;
            }
            // Follows the same rule as PointBorders: no attributes keeps the current fills, any
            // attributes replace them in document order.
            if (reader.Name == "PointFills")
            {
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter FillType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    this.pointFills.Clear();
                    while (reader.MoveToNextAttribute())
                        this.pointFills.Add((Fill)FillType.FromInvariantString(reader.ReadContentAsString()));
                }
                return true;
            }
            // Follows the same rule as PointBorders: no attributes keeps the current markers, any
            // attributes replace them in document order.
            if (reader.Name == "PointMarkers")
            {
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter MarkerType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
                    this.pointMarkers.Clear();
                    while (reader.MoveToNextAttribute())
                        this.pointMarkers.Add((Marker)MarkerType.FromInvariantString(reader.ReadContentAsString()));
                }
                return true;
            }
            return false;
        }

        public override void WriteXml(XmlWriter writer)
        {
            // All attributes must be written before base.WriteXml and the child elements, because
            // XmlWriter rejects attributes once element content has begun.
            writer.WriteStartElement(this.GetType().Name);
            ChartHelpers.IValueConverter Linetype = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter FillType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter MarkerType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
            ChartHelpers.IValueConverter FloatType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            // Null styles are left out, and on reading a missing attribute goes through the
            // converter with a null string.
            if (this.lineBorder != null)
                writer.WriteAttributeString("LineBorder", Linetype.ToInvariantString(this.lineBorder));
            if (this.lineFill != null)
                writer.WriteAttributeString("LineFill", FillType.ToInvariantString(this.lineFill));
            writer.WriteAttributeString("SmoothedLine", this.smoothedLine.ToString());
            if (this.pointBorder != null)
                writer.WriteAttributeString("PointBorder", Linetype.ToInvariantString(this.pointBorder));
            if (this.pointFill != null)
                writer.WriteAttributeString("PointFill", FillType.ToInvariantString(this.pointFill));
            if (this.pointMarker != null)
                writer.WriteAttributeString("PointMarker", MarkerType.ToInvariantString(this.pointMarker));
            if (this.dropLinesLine != null)
                writer.WriteAttributeString("DropLinesLine", Linetype.ToInvariantString(this.dropLinesLine));
            // GapDepth and the three booleans are always written, which keeps the bool.Parse calls
            // in ReadXml supplied.
            writer.WriteAttributeString("GapDepth", FloatType.ToInvariantString(this.gapDepth));
            writer.WriteAttributeString("DropLinesVisible", this.dropLinesVisible.ToString());
            writer.WriteAttributeString("VaryColors", this.varyColors.ToString());
            writer.WriteAttributeString("LabelContainsValue", this.labelContainsValues.ToString());
            base.WriteXml(writer);
            // Values and CategoryNames are always written as elements, even when empty, so ReadXml
            // always finds both.
            writer.WriteStartElement("Values");
            if (this.values != null)
                ChartHelpers.WriteDoubleCollectionXml(writer, this.values, "value");
            writer.WriteEndElement();
            writer.WriteStartElement("CategoryNames");
            if (this.CategoryNames != null)
                ChartHelpers.WriteStringCollectionXml(writer, this.CategoryNames, "categoryName");
            writer.WriteEndElement();
            // Per-point styles are attributes numbered by index, for example three borders become
            // pointBorder0, pointBorder1 and pointBorder2 on one element; an empty list gives an
            // element with no attributes.
            writer.WriteStartElement("LineBorders");
            for (int i = 0; i < this.lineBorders.Count; i++)
            {
                writer.WriteAttributeString("lineBorder" + i.ToString(), Linetype.ToInvariantString(this.lineBorders[i]));
            }
            writer.WriteEndElement();
            writer.WriteStartElement("LineFills");
            for (int i = 0; i < this.lineFills.Count; i++)
            {
                writer.WriteAttributeString("lineFill" + i.ToString(), FillType.ToInvariantString(this.lineFills[i]));
            }
            writer.WriteEndElement();
            writer.WriteStartElement("PointBorders");
            if (this.pointBorders != null && this.pointBorders.Count > 0)
                for (int i=0; i<this.pointBorders.Count; i++)
                {
                    writer.WriteAttributeString("pointBorder" + i.ToString(), Linetype.ToInvariantString(this.pointBorders[i]));
                }
            writer.WriteEndElement();
            writer.WriteStartElement("PointFills");
            if (this.pointFills != null && this.pointFills.Count > 0)
                for (int i = 0; i < this.pointFills.Count; i++)
                {
                    writer.WriteAttributeString("pointFill" + i.ToString(), FillType.ToInvariantString(this.pointFills[i]));
                }
            writer.WriteEndElement();
            writer.WriteStartElement("PointMarkers");
            if (this.pointMarkers != null && this.pointMarkers.Count > 0)
                for (int i = 0; i < this.pointMarkers.Count; i++)
                {
                    writer.WriteAttributeString("pointMarker" + i.ToString(), MarkerType.ToInvariantString(this.pointMarkers[i]));
                }
            writer.WriteEndElement();
            // Closes the element opened at the start of this method.
            writer.WriteEndElement();
        }
        #endregion
    }
}
