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
    /// Contains the area series data and appearance information: the area between the values and
    /// the origin is filled.
    /// </summary>
    [Serializable, TypeConverter(typeof(GenericTypeConverter<AreaSeries>))]
    public class AreaSeries : YSeries, ICloneable, IXmlSerializable
    {
        private const Line DEF_AREABORDER = null;
        private const Fill DEF_AREAFILL = null;
        private const bool DEF_SMOOTHEDLINE = false;
        private const Line DEF_DROPLINESLINE = null;
        private const float DEF_GAPDEPTH = 1.5f;
        private const bool DEF_DROPLINESVISIBLE = false;
        private const bool DEF_LABELCONTAINSVALUES = true;
        private const bool DEF_AUTOORIGIN = true;
        private const double DEF_ORIGIN = 0;

        private DoubleCollection values;
        private LineCollection areaBorders;
        private FillCollection areaFills;
        private Line areaBorder = DEF_AREABORDER;
        private Fill areaFill = DEF_AREAFILL;
        private bool smoothedLine = DEF_SMOOTHEDLINE;
        private Line dropLinesLine = DEF_DROPLINESLINE;
        private float gapDepth = DEF_GAPDEPTH;
        private bool dropLinesVisible = DEF_DROPLINESVISIBLE;
        private bool labelContainsValues = DEF_LABELCONTAINSVALUES;
        private bool autoOrigin = DEF_AUTOORIGIN;
        private double origin = DEF_ORIGIN;

        /// <summary>
        /// Constructs new <see cref="AreaSeries" /> object.
        /// </summary>
        public AreaSeries()
        {
            // The per-point collections are created before any handler is attached, so each
            // subscription below always has a target; a series built here starts with zero values
            // and no per-point styles.
            this.values = new DoubleCollection();
            this.areaBorders = new LineCollection();
            this.areaFills = new FillCollection();

            this.areaBorder = DEF_AREABORDER;
            this.areaFill = DEF_AREAFILL;
            this.smoothedLine = DEF_SMOOTHEDLINE;
            this.dropLinesLine = DEF_DROPLINESLINE;
            this.gapDepth = DEF_GAPDEPTH;
            this.dropLinesVisible = DEF_DROPLINESVISIBLE;
            this.labelContainsValues = DEF_LABELCONTAINSVALUES;

            // Each collection change is relayed as this series' own Changed notice, so adding a
            // value or a per-point style reaches whoever listens to the series.
            this.values.Changed += new EventHandler(Values_Changed);
            this.areaBorders.Changed += new EventHandler(AreaBorders_Changed);
            this.areaFills.Changed += new EventHandler(AreaFills_Changed);
        }

        /// <summary>
        /// Constructs new <see cref="AreaSeries" /> object from an existing one.
        /// </summary>
        /// <param name="series">The <see cref="AreaSeries" /> object to copy from.</param>
        public AreaSeries(AreaSeries series)
            : base(series)
        {
            // The per-point collections are rebuilt from the source rather than shared, so later
            // adds or removes on one series do not appear in the other; the single Line and Fill
            // objects below are assigned by reference.
            this.values = new DoubleCollection(series.values);
            this.areaBorders = new LineCollection(series.areaBorders);
            this.areaFills = new FillCollection(series.areaFills);

            this.areaBorder = series.areaBorder;
            this.areaFill = series.areaFill;
            this.smoothedLine = series.smoothedLine;
            this.dropLinesLine = series.dropLinesLine;
            this.gapDepth = series.gapDepth;
            this.dropLinesVisible = series.dropLinesVisible;
            this.labelContainsValues = series.labelContainsValues;
            this.autoOrigin = series.autoOrigin;
            this.origin = series.origin;

            // Handlers are attached only to the new collections, so changes to the source series'
            // collections never raise this copy's Changed event.
            this.values.Changed += new EventHandler(Values_Changed);
            this.areaBorders.Changed += new EventHandler(AreaBorders_Changed);
            this.areaFills.Changed += new EventHandler(AreaFills_Changed);
        }

        #region ICloneable Members
        /// <summary>
        /// Creates a new <see cref="AreaSeries" /> object that is a copy of itself.
        /// </summary>
        /// <returns>
        /// A copy of itself.
        /// </returns>
        public virtual object Clone()
        {
            // Goes through the copy constructor, so a clone has its own collections and its own
            // change wiring.
            return new AreaSeries(this);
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
                // Count is the number of values only; the per-point border and fill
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

        #region AreaBorders
        /// <summary>
        /// Gets the borders of the area at each point.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("Series_AreaBorders"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection AreaBorders
        {
            get
            {
                return this.areaBorders;
            }
        }
        #endregion

        #region AreaFills
        /// <summary>
        /// Gets the fills of the area at each point.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("Series_AreaFills"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillCollection AreaFills
        {
            get
            {
                return this.areaFills;
            }
        }
        #endregion

        #region AreaBorder
        /// <summary>
        /// Gets or sets the border of the whole area; null uses the theme colours.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("AreaBorder"), DefaultValue(DEF_AREABORDER)]
        public Line AreaBorder
        {
            get
            {
                return this.areaBorder;
            }
            set
            {
                if (!object.ReferenceEquals(this.areaBorder, value))
                {
                    this.areaBorder = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region AreaFill
        /// <summary>
        /// Gets or sets the fill of the whole area; null uses the theme colours.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("AreaFill"), DefaultValue(DEF_AREAFILL)]
        public Fill AreaFill
        {
            get
            {
                return this.areaFill;
            }
            set
            {
                if (!object.ReferenceEquals(this.areaFill, value))
                {
                    this.areaFill = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region SmoothedLine
        /// <summary>
        /// Gets or sets whether the top of the area is a smooth curve instead of straight segments.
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


        #region AutoOrigin
        /// <summary>
        /// Gets or sets whether the area is filled down to the value axis origin rather than to <see cref="Origin"/>.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("AreaSeries_AutoOrigin"), DefaultValue(DEF_AUTOORIGIN)]
        public bool AutoOrigin
        {
            get
            {
                return this.autoOrigin;
            }
            set
            {
                if (this.autoOrigin != value)
                {
                    this.autoOrigin = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Origin
        /// <summary>
        /// Gets or sets the value the area is filled down to when <see cref="AutoOrigin"/> is false.
        /// </summary>
        [FpCategory("Category_Appearance"), ResourceKey("AreaSeries_Origin"), DefaultValue(DEF_ORIGIN)]
        public double Origin
        {
            get
            {
                return this.origin;
            }
            set
            {
                if (this.origin != value)
                {
                    // Only NaN and the infinities are rejected.
                    if (!(double.MinValue <= value && value <= double.MaxValue))
                        throw new ArgumentOutOfRangeException("value");
                    this.origin = value;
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
        private void AreaBorders_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// WARNING: For internal use only. Represents the event for executing.
        /// </summary>
        private void AreaFills_Changed(object sender, EventArgs e)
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
        /// Attributes must be read while the reader is still on the AreaSeries start element,
        /// before base.ReadXml moves it into the child elements.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            ChartHelpers.IValueConverter Linetype = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter FillType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter FloatType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            // Fields are set directly, so no Changed notices are raised while loading and GapDepth
            // is not range checked here.
            this.areaBorder = (Line)Linetype.FromInvariantString(reader.GetAttribute("AreaBorder"));
            this.areaFill = (Fill)FillType.FromInvariantString(reader.GetAttribute("AreaFill"));
            string smoothedText = reader.GetAttribute("SmoothedLine");
            this.smoothedLine = smoothedText != null && bool.Parse(smoothedText);
            this.dropLinesLine = (Line)Linetype.FromInvariantString(reader.GetAttribute("DropLinesLine"));
            this.gapDepth = (float)FloatType.FromInvariantString(reader.GetAttribute("GapDepth"));
            // DropLinesVisible and LabelContainsValue must be present: a missing
            // attribute turns into an empty string, which bool.Parse rejects. WriteXml always
            // writes all three.
            this.dropLinesVisible = bool.Parse(Convert.ToString(reader.GetAttribute("DropLinesVisible")));
            this.labelContainsValues = bool.Parse(Convert.ToString(reader.GetAttribute("LabelContainsValue")));
            string autoOriginText = reader.GetAttribute("AutoOrigin");
            this.autoOrigin = autoOriginText == null ? DEF_AUTOORIGIN : bool.Parse(autoOriginText);
            string originText = reader.GetAttribute("Origin");
            this.origin = originText == null ? DEF_ORIGIN : double.Parse(originText, System.Globalization.CultureInfo.InvariantCulture);
            base.ReadXml(reader);
        }

        /// <summary>
        /// The base class gets the first chance at each child element; only names it does not
        /// handle fall through to the AreaSeries elements.
        /// </summary>
        protected override bool ReadXmlElement(XmlReader reader)
        {
            if (base.ReadXmlElement(reader))
                return true;
            if (DeserializeAreaSeries(reader))
                return true;
            return false;
        }
        private bool DeserializeAreaSeries(XmlReader reader)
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
            // An element with no attributes keeps the current per-point styles; with attributes
            // the list is replaced in attribute order.
            if (reader.Name == "AreaBorders")
            {
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter Linetype = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    this.areaBorders.Clear();
                    while (reader.MoveToNextAttribute())
                        this.areaBorders.Add((Line)Linetype.FromInvariantString(reader.ReadContentAsString()));
                }
                return true;
            }
            if (reader.Name == "AreaFills")
            {
                if (reader.HasAttributes)
                {
                    ChartHelpers.IValueConverter FillType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    this.areaFills.Clear();
                    while (reader.MoveToNextAttribute())
                        this.areaFills.Add((Fill)FillType.FromInvariantString(reader.ReadContentAsString()));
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
            ChartHelpers.IValueConverter FloatType = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            // Null styles are left out, and on reading a missing attribute goes through the
            // converter with a null string.
            if (this.areaBorder != null)
                writer.WriteAttributeString("AreaBorder", Linetype.ToInvariantString(this.areaBorder));
            if (this.areaFill != null)
                writer.WriteAttributeString("AreaFill", FillType.ToInvariantString(this.areaFill));
            writer.WriteAttributeString("SmoothedLine", this.smoothedLine.ToString());
            if (this.dropLinesLine != null)
                writer.WriteAttributeString("DropLinesLine", Linetype.ToInvariantString(this.dropLinesLine));
            // GapDepth and the booleans are always written, which keeps the bool.Parse calls
            // in ReadXml supplied.
            writer.WriteAttributeString("GapDepth", FloatType.ToInvariantString(this.gapDepth));
            writer.WriteAttributeString("DropLinesVisible", this.dropLinesVisible.ToString());
            writer.WriteAttributeString("LabelContainsValue", this.labelContainsValues.ToString());
            writer.WriteAttributeString("AutoOrigin", this.autoOrigin.ToString());
            writer.WriteAttributeString("Origin", this.origin.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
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
            // areaBorder0, areaBorder1 and areaBorder2 on one element; an empty list gives an
            // element with no attributes.
            writer.WriteStartElement("AreaBorders");
            for (int i = 0; i < this.areaBorders.Count; i++)
            {
                writer.WriteAttributeString("areaBorder" + i.ToString(), Linetype.ToInvariantString(this.areaBorders[i]));
            }
            writer.WriteEndElement();
            writer.WriteStartElement("AreaFills");
            for (int i = 0; i < this.areaFills.Count; i++)
            {
                writer.WriteAttributeString("areaFill" + i.ToString(), FillType.ToInvariantString(this.areaFills[i]));
            }
            writer.WriteEndElement();
            // Closes the element opened at the start of this method.
            writer.WriteEndElement();
        }
        #endregion
    }
}
