using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Describes a pie data series, logically or conceptually grouping individual data items to be plotted together.
    /// </summary>
    [Serializable]
    [PlotArea(typeof(PiePlotArea))]
    [TypeConverter(typeof(GenericTypeConverter<PieSeries>))]
    public class PieSeries : Series, ICloneable, IXmlSerializable
    {
        #region - Member Variable -

        /// <summary>
        /// Null defaults mean no series-wide border, fill or bevel is set and WriteXml leaves those
        /// attributes out.
        /// </summary>
        private const Line c_lnDefPieBorder = null;
        private const Fill c_flDefPieFill = null;
        private const Bevel c_bvDefBottomBevel = null;
        private const Bevel c_bvDefTopBevel = null;
        private const bool c_booDefVaryColors = true;
        private const bool c_booDefLabelContains_CategoryName = false;
        private const bool c_booDefLabelContains_Value = true;
        private const bool c_booDefLabelContains_Percentage = false;

        private DoubleCollection m_colValue;
        private StringCollection m_colCategoryName;
        private LineCollection m_colPieBorder;
        private FillCollection m_colPieFill;
        private DetachmentCollection m_colPieDetachment;
        private BevelCollection m_colBottomBevel;
        private BevelCollection m_colTopBevel;
        private Line m_lnPieBorder;
        private Fill m_flPieFill;
        private Bevel m_bvBottomBevel;
        private Bevel m_bvTopBevel;
        private bool m_booVaryColors;
        private bool m_booLabelContains_CategoryName;
        private bool m_booLabelContains_Value;
        private bool m_booLabelContains_Percentage;

        #endregion

        #region - Constructor -

        /// <summary>
        /// Initializes a new instance of the <see cref="PieSeries"/> class.
        /// </summary>
        public PieSeries() : base()
        {
            // Create the collections.
            m_colValue = new DoubleCollection();
            m_colCategoryName = new StringCollection();
            m_colPieBorder = new LineCollection();
            m_colPieFill = new FillCollection();
            m_colPieDetachment = new DetachmentCollection();
            m_colBottomBevel = new BevelCollection();
            m_colTopBevel = new BevelCollection();

            // The label flags below are assigned as literals, which must stay in step with the
            // c_booDefLabelContains constants used by DefaultValue.
            m_lnPieBorder = c_lnDefPieBorder;
            m_flPieFill = c_flDefPieFill;
            m_bvBottomBevel = c_bvDefBottomBevel;
            m_bvTopBevel = c_bvDefTopBevel;
            m_booVaryColors = c_booDefVaryColors;
            m_booLabelContains_CategoryName = false;
            m_booLabelContains_Value = true;
            m_booLabelContains_Percentage = false;

            // Handle the collection Changed events.
            m_colValue.Changed += new EventHandler(this.handleValueChanged);
            m_colCategoryName.Changed += new EventHandler(this.handleCategoryNameChanged);
            m_colPieBorder.Changed += new EventHandler(this.handlePieBorderChanged);
            m_colPieFill.Changed += new EventHandler(this.handlePieFillChanged);
            m_colPieDetachment.Changed += new EventHandler(this.handlePieDetachmentChanged);
            m_colBottomBevel.Changed += new EventHandler(this.handleBottomBevelChanged);
            m_colTopBevel.Changed += new EventHandler(this.handleTopBevelChanged);
        }

        /// <summary>
        /// Named copy constructor.
        /// </summary>
        /// <param name="series">A existing object to copy from.</param>
        public PieSeries(PieSeries series) : base(series)
        {
            // Copy the collections from the given series.
            m_colValue = new DoubleCollection(series.m_colValue);
            m_colCategoryName = new StringCollection(series.m_colCategoryName);
            m_colPieBorder = new LineCollection(series.m_colPieBorder);
            m_colPieFill = new FillCollection(series.m_colPieFill);
            m_colPieDetachment = new DetachmentCollection(series.m_colPieDetachment);
            m_colBottomBevel = new BevelCollection(series.m_colBottomBevel);
            m_colTopBevel = new BevelCollection(series.m_colTopBevel);

            m_lnPieBorder = series.m_lnPieBorder;
            m_flPieFill = series.m_flPieFill;
            m_bvBottomBevel = series.m_bvBottomBevel;
            m_bvTopBevel = series.m_bvTopBevel;
            m_booVaryColors = series.m_booVaryColors;
            m_booLabelContains_CategoryName = series.m_booLabelContains_CategoryName;
            m_booLabelContains_Value = series.m_booLabelContains_Value;
            m_booLabelContains_Percentage = series.m_booLabelContains_Percentage;

            // Handle the collection Changed events.
            m_colValue.Changed += new EventHandler(this.handleValueChanged);
            m_colCategoryName.Changed += new EventHandler(this.handleCategoryNameChanged);
            m_colPieBorder.Changed += new EventHandler(this.handlePieBorderChanged);
            m_colPieFill.Changed += new EventHandler(this.handlePieFillChanged);
            m_colPieDetachment.Changed += new EventHandler(this.handlePieDetachmentChanged);
            m_colBottomBevel.Changed += new EventHandler(this.handleBottomBevelChanged);
            m_colTopBevel.Changed += new EventHandler(this.handleTopBevelChanged);
        }

        #endregion

        #region - Clone -

        /// <summary>
        /// Creates a copy of this series.
        /// </summary>
        /// <returns>Cloned object</returns>
        public object Clone()
        {
            return new PieSeries(this);
        }

        #endregion

        #region - Public Property -

        /// <summary>
        /// Gets the actual number of data elements that are defined for the series.
        /// </summary>
        /// <value>The actual number of data elements that are defined for the series.</value>
        [Browsable(false)]
        [FpCategory("Category_Data")]
        [ResourceKey("Count")]
        public override int Count
        {
            // The count comes only from Values; the other per-slice collections may be shorter or
            // longer.
            get { return m_colValue.Count; }
        }

        /// <summary>
        /// Gets the collection of the data values for the pie series.
        /// </summary>
        /// <value>The collection of the data values for the pie series.</value>
        [FpCategory("Category_Data")]
        [ResourceKey("Series_Values")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection Values
        {
            get { return m_colValue; }
        }

        /// <summary>
        /// Gets the collection of the category names for the pie series.
        /// </summary>
        /// <value>The collection of the category names for the pie series.</value>
        [FpCategory("Category_Data")]
        [ResourceKey("Series_CategoryNames")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StringCollection CategoryNames
        {
            get { return m_colCategoryName; }
        }

        /// <summary>
        /// Gets the color of the pie slice border.
        /// </summary>
        /// <value>
        /// The collection of the colors of the pie slice border.
        /// </value>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_PieBorders")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection PieBorders
        {
            get { return m_colPieBorder; }
        }

        /// <summary>
        /// Gets the collection of the colors of the pie slice.
        /// </summary>
        /// <value>
        /// The collection of the colors of the pie slice.
        /// </value>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_PieFills")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillCollection PieFills
        {
            get { return m_colPieFill; }
        }
        /// <summary>
        /// Gets the collection of the detachments of the pie slice.
        /// </summary>
        /// <value>
        /// The collection of the detachments of the pie slice.
        /// </value>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_PieDetachments")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetachmentCollection PieDetachments
        {
            get { return m_colPieDetachment; }
        }

        /// <summary>
        /// Gets the collection of the botoom bevels of the pie slice.
        /// </summary>
        /// <value>
        /// The collection of the botoom bevels of the pie slice.
        /// </value>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_BottomBevels")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BevelCollection BottomBevels
        {
            get { return m_colBottomBevel; }
        }
        /// <summary>
        /// Gets the collection of the top bevels of the pie slice.
        /// </summary>
        /// <value>
        /// The collection of the top bevels of the pie slice.
        /// </value>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Series_TopBevels")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BevelCollection TopBevels
        {
            get { return m_colTopBevel; }
        }
        /// <summary>
        /// Gets or sets the color of the pie slice border.
        /// </summary>
        /// <value>
        /// The color of the pie slice border.
        /// </value>
        [FpCategory("Category_Appearance")]
        [DefaultValue(c_lnDefPieBorder)]
        [ResourceKey("PieBorder")]
        public Line PieBorder
        {
            get { return m_lnPieBorder; }
            
            set
            {
                // Reference comparison; assigning the same instance raises no Changed event.
                if (m_lnPieBorder != value)
                {
                    m_lnPieBorder = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets the color of the pie slice.
        /// </summary>
        /// <value>
        /// The color of the pie slice.
        /// </value>
        [FpCategory("Category_Appearance")]
        [DefaultValue(c_flDefPieFill)]
        [ResourceKey("PieFill")]
        public Fill PieFill
        {
            get { return m_flPieFill; }
            
            set
            {
                if (m_flPieFill != value)
                {
                    m_flPieFill = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets the botoom bevel of the pie slice.
        /// </summary>
        /// <value>
        /// The botoom bevels of the pie slice.
        /// </value>
        [FpCategory("Category_Appearance")]
        [DefaultValue(c_bvDefBottomBevel)]
        [ResourceKey("BottomBevel")]
        public Bevel BottomBevel
        {
            get { return m_bvBottomBevel; }
            
            set
            {
                if (m_bvBottomBevel != value)
                {
                    m_bvBottomBevel = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets the top bevel of the pie slice.
        /// </summary>
        /// <value>
        /// The top bevels of the pie slice.
        /// </value>
        [FpCategory("Category_Appearance")]
        [DefaultValue(c_bvDefTopBevel)]
        [ResourceKey("TopBevel")]
        public Bevel TopBevel
        {
            get { return m_bvTopBevel; }
            
            set
            {
                if (m_bvTopBevel != value)
                {
                    m_bvTopBevel = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets whether each pie slice is displayed with its own color.
        /// </summary>
        /// <value>
        /// <c>true</c> if each pie slice is displayed with its own color; otherwise, <c>false</c>.
        /// </value>
        [FpCategory("Category_Appearance")]
        [DefaultValue(c_booDefVaryColors)]
        [ResourceKey("VaryColors")]
        public bool VaryColors
        {
            get { return m_booVaryColors; }

            set
            {
                if (m_booVaryColors != value)
                {
                    m_booVaryColors = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the pie slice labels contain the category name.
        /// </summary>
        /// <value>
        /// <c>true</c> if the pie slice label contains the category name; otherwise, <c>false</c>.
        /// </value>
        [FpCategory("Category_Labels")]
        [DefaultValue(c_booDefLabelContains_CategoryName)]
        [ResourceKey("Series_LabelContainsCategoryName")]
        public bool LabelContainsCategoryName
        {
            get { return m_booLabelContains_CategoryName; }

            set
            {
                if (m_booLabelContains_CategoryName != value)
                {
                    m_booLabelContains_CategoryName = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pie slice labels contain the value.
        /// </summary>
        /// <value>
        /// <c>true</c> if the pie slice labels contain the value; otherwise, <c>false</c>.
        /// </value>
        [FpCategory("Category_Labels")]
        [DefaultValue(c_booDefLabelContains_Value)]
        [ResourceKey("Series_LabelContainsValue")]
        public bool LabelContainsValue
        {
            get { return m_booLabelContains_Value; }

            set
            {
                if (m_booLabelContains_Value != value)
                {
                    m_booLabelContains_Value = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pie slice labels contain the percentage title.
        /// </summary>
        /// <value>
        /// <c>true</c> if the pie slice labels contain the percentage title; otherwise, <c>false</c>.
        /// </value>
        [FpCategory("Category_Labels")]
        [DefaultValue(c_booDefLabelContains_Percentage)]
        [ResourceKey("Series_LabelContainsPercentage")]
        public bool LabelContainsPercentage
        {
            get { return m_booLabelContains_Percentage; }

            set
            {
                if (m_booLabelContains_Percentage != value)
                {
                    m_booLabelContains_Percentage = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region - Private Method -
        private void handleValueChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        private void handleCategoryNameChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        private void handlePieBorderChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        private void handlePieFillChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        private void handlePieDetachmentChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        private void handleBottomBevelChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        private void handleTopBevelChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        #endregion

        #region - Implementation Part of the IXmlSerializable -

        /// <summary>
        /// [Not supported]
        /// This method is reserved and should not be used.
        /// </summary>
        /// <returns>null</returns>
        public override System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }


        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">XML stream from which to deserialize the object.</param>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            ChartHelpers.IValueConverter lineT = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillT = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter bvlT = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));
            ChartHelpers.IValueConverter fltT = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            // Attributes are read before base.ReadXml, which advances the reader past this
            // element's start tag.
            m_lnPieBorder = (Line)lineT.FromInvariantString(reader.GetAttribute("PieBorder"));
            m_flPieFill = (Fill)fillT.FromInvariantString(reader.GetAttribute("PieFill"));
            m_bvBottomBevel = (Bevel)bvlT.FromInvariantString(reader.GetAttribute("BottomBevel"));
            m_bvTopBevel = (Bevel)bvlT.FromInvariantString(reader.GetAttribute("TopBevel"));
            // bool.Parse throws when these attributes are missing, so older XML must include
            // VaryColors and both label flags.
            m_booVaryColors = bool.Parse(reader.GetAttribute("VaryColors"));
            m_booLabelContains_CategoryName = bool.Parse(reader.GetAttribute("LabelContainsCategoryName"));
            m_booLabelContains_Value = bool.Parse(reader.GetAttribute("LabelContainsValue"));
            // TryParse leaves the flag false when the attribute is absent or unreadable, instead
            // of throwing.
            bool.TryParse(reader.GetAttribute("LabelContainsPercentage"), out m_booLabelContains_Percentage);

            base.ReadXml(reader);
        }

        /// <summary>
        /// The derived class implements this to read specific derived XML elements.
        /// </summary>
        /// <param name="reader">The XmlReader</param>
        /// <returns>true if read an element, false if not.</returns>
        protected override bool ReadXmlElement(System.Xml.XmlReader reader)
        {
            // Base elements are tried first, so a base element with the same name as a pie element
            // is never handled here.
            if (base.ReadXmlElement(reader))
            {
                return true;
            }
            if (this.readPieSeriesXmlElement(reader))
            {
                return true;
            }

            return false;
        }

        private bool readPieSeriesXmlElement(System.Xml.XmlReader r)
        {
            if (r.Name == "Values")
            {
                ChartHelpers.ReadDoubleCollectionXml(r, m_colValue);
                return true;
            }
            if (r.Name == "PieDetachments")
            {
                // Slice lists are stored as one attribute per item on an empty element; with no
                // attributes the existing list is kept unchanged rather than cleared.
                if (r.HasAttributes)
                {
                    ChartHelpers.IValueConverter flt = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
                    m_colPieDetachment.Clear();
                    // Items are added in attribute order and the attribute names are ignored, so
                    // index order depends on the order in which they were written.
                    while (r.MoveToNextAttribute()) 
                    {
                        m_colPieDetachment.Add((float)flt.FromInvariantString(r.ReadContentAsString()));
                    }
                }
                return true;
            }
            if (r.Name == "CategoryNames")
            {
                ChartHelpers.ReadStringCollectionXml(r, this.CategoryNames);
                return true;
            }
            if (r.Name == "PieBorders")
            {
                if (r.HasAttributes)
                {
                    ChartHelpers.IValueConverter lnt = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    m_colPieBorder.Clear();
                    while (r.MoveToNextAttribute())
                    {
                        m_colPieBorder.Add((Line)lnt.FromInvariantString(r.ReadContentAsString()));
                    }
                }
                return true;
            }
            if (r.Name == "PieFills")
            {
                if (r.HasAttributes)
                {
                    ChartHelpers.IValueConverter flt = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    m_colPieFill.Clear();
                    while (r.MoveToNextAttribute())
                    {
                        m_colPieFill.Add((Fill)flt.FromInvariantString(r.ReadContentAsString()));
                    }
                }
                return true;
            }
            if (r.Name == "BottomBevels")
            {
                if (r.HasAttributes)
                {
                    ChartHelpers.IValueConverter bvt = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));
                    m_colBottomBevel.Clear();
                    while (r.MoveToNextAttribute())
                    {
                        m_colBottomBevel.Add((Bevel)bvt.FromInvariantString(r.ReadContentAsString()));
                    }
                }
                return true;
            }
            if (r.Name == "TopBevels")
            {
                if (r.HasAttributes)
                {
                    ChartHelpers.IValueConverter bvt = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));
                    m_colTopBevel.Clear();
                    while (r.MoveToNextAttribute())
                    {
                        m_colTopBevel.Add((Bevel)bvt.FromInvariantString(r.ReadContentAsString()));
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">XML stream to which to serialize the object.</param>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("PieSeries");

            ChartHelpers.IValueConverter lineT = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter fillT = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter bvlT = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));
            ChartHelpers.IValueConverter fltT = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            if (m_lnPieBorder != null)
                writer.WriteAttributeString("PieBorder", lineT.ToInvariantString(m_lnPieBorder));
            if (m_flPieFill != null)
                writer.WriteAttributeString("PieFill", fillT.ToInvariantString(m_flPieFill));
            if (m_bvBottomBevel != null)
                writer.WriteAttributeString("BottomBevel", bvlT.ToInvariantString(m_bvBottomBevel));
            if (m_bvTopBevel != null)
                writer.WriteAttributeString("TopBevel", bvlT.ToInvariantString(m_bvTopBevel));
            writer.WriteAttributeString("VaryColors", m_booVaryColors.ToString());
            writer.WriteAttributeString("LabelContainsCategoryName", m_booLabelContains_CategoryName.ToString());
            writer.WriteAttributeString("LabelContainsValue", m_booLabelContains_Value.ToString());
            writer.WriteAttributeString("LabelContainsPercentage", m_booLabelContains_Percentage.ToString());

            base.WriteXml(writer);

            // The Values and CategoryNames elements are always written, even when empty, so
            // ReadXml always sees them.
            writer.WriteStartElement("Values");
            if (m_colValue != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, m_colValue, "value");
            }
            writer.WriteEndElement();

            // Each slice gets its own attribute, named with its index, for example pieFill0 and
            // pieFill1, matching the attribute-per-item form that ReadXml reads back.
            writer.WriteStartElement("PieFills");
            if ((m_colPieFill != null) && (m_colPieFill.Count > 0))
            {
                for (int i = 0; i < m_colPieFill.Count; i++)
                {
                    writer.WriteAttributeString("pieFill" + i.ToString(), fillT.ToInvariantString(m_colPieFill[i]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("PieBorders");
            if ((m_colPieBorder != null) && (m_colPieBorder.Count > 0))
            {
                for (int i = 0; i < m_colPieBorder.Count; i++)
                {
                    writer.WriteAttributeString("pieBorder" + i.ToString(), lineT.ToInvariantString(m_colPieBorder[i]));
                }
            }
            writer.WriteEndElement();

            // Detachments are written as invariant floats so they read back the same under any
            // culture.
            writer.WriteStartElement("PieDetachments");
            if ((m_colPieDetachment != null) && (m_colPieDetachment.Count > 0))
            {
                for (int i = 0; i < m_colPieDetachment.Count; i++)
                {
                    writer.WriteAttributeString("pieDetachment" + i.ToString(), fltT.ToInvariantString(m_colPieDetachment[i]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("CategoryNames");
            if (m_colCategoryName != null)
            {
                ChartHelpers.WriteStringCollectionXml(writer, this.CategoryNames, "categoryName");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("BottomBevels");
            if ((m_colBottomBevel != null) && (m_colBottomBevel.Count > 0))
            {
                for (int i = 0; i < m_colBottomBevel.Count; i++)
                {
                    writer.WriteAttributeString("bottomBevel" + i.ToString(), bvlT.ToInvariantString(m_colBottomBevel[i]));
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("TopBevels");
            if ((m_colTopBevel != null) && (m_colTopBevel.Count > 0))
            {
                for (int i = 0; i < m_colTopBevel.Count; i++)
                {
                    writer.WriteAttributeString("topBevel" + i.ToString(), bvlT.ToInvariantString(m_colTopBevel[i]));
                }
            }
            writer.WriteEndElement();

            // This closes the PieSeries element opened at the start, after the base content and
            // all the slice lists.
            writer.WriteEndElement();
        }

        #endregion
    }
}
