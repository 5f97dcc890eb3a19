using System;
using System.ComponentModel;
using System.Xml;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Describes the pie plot area.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<PiePlotArea>))]
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.PiePlotAreaPointFSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class PiePlotArea : PlotArea, ICloneable
    {
        #region - Membar variable -

        private const float c_fltDefStartAngle = 0f;
        private const float c_fltDefSweepAngle = 360f;
        private const float c_fltDefHoleSize = 0f;
        private const bool c_booDefClockwise = false;
        private const float c_fltDefDepth = 0.125f;

        private float m_fltStartAngle;
        private float m_fltSweepAngle;
        private float m_fltHoleSize;
        private bool m_booClockwise;

        #endregion

        #region - Constructor -

        /// <summary>
        /// Initializes a new instance of the <see cref="PiePlotArea"/> class.
        /// </summary>
        public PiePlotArea()
        {
            // The defaults must match the DefaultValue attributes, or the designer will treat real
            // defaults as changed values.
            m_fltStartAngle = c_fltDefStartAngle;
            m_fltSweepAngle = c_fltDefSweepAngle;
            m_fltHoleSize = c_fltDefHoleSize;
            m_booClockwise = c_booDefClockwise;
            // Depth is set through the base property rather than a field, so the pie area starts
            // with a depth of 0.125.
            this.Depth = c_fltDefDepth;
        }

        /// <summary>
        /// Named copy constructor.
        /// </summary>
        /// <param name="plotArea">A existing object to copy from.</param>
        /// <exception cref="ArgumentNullException">plotArea is null.</exception>
        public PiePlotArea(PiePlotArea plotArea)
            : base(plotArea)
        {
            // This check runs after the base copy constructor has already received the argument,
            // so a null may fail there first.
            if (plotArea == null)
                throw new ArgumentNullException("plotArea");

            m_fltStartAngle = plotArea.m_fltStartAngle;
            m_fltSweepAngle = plotArea.m_fltSweepAngle;
            m_fltHoleSize = plotArea.m_fltHoleSize;
            m_booClockwise = plotArea.m_booClockwise;
        }

        #endregion

        #region - Clone -
        /// <summary>
        /// Creates a new instance of the PiePlotArea class 
        /// .NET Framework clone.
        /// </summary>
        /// <returns>Cloned object</returns>
        public object Clone()
        {
            return new PiePlotArea(this);
        }

        #endregion

        #region - Public Property -
        /// <summary>
        /// Gets or sets the starting angle in degrees at which the pie is divided.
        /// </summary>
        /// <value>
        /// The starting angle in degrees at which the pie is divided.
        /// The default value for this property is 0.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">value &lt; 0 or 360 &lt; value.</exception>
        [FpCategory("Category_Appearance")]
        [DefaultValue(c_fltDefStartAngle)]
        [ResourceKey("StartAngle")]
        public float StartAngle
        {
            get { return m_fltStartAngle; }
            
            set
            {
                // The range check runs only when the value differs, so assigning the current value
                // never throws and never raises Changed.
                if (m_fltStartAngle != value)
                {
                    // Written as negated comparisons so that NaN fails both tests and is rejected;
                    // 0 and 360 are both accepted.
                    if (!(0f <= value) || !(value <= 360f))
                        throw new ArgumentOutOfRangeException("value");
                    m_fltStartAngle = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets the size in degrees of the pie.
        /// </summary>
        /// <value>
        /// The size in degrees of the pie, measured from the position of the starting angle.
        /// The default value for this property is 360.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">value &lt; 0 or 360 &lt; value.</exception>
        [FpCategory("Category_Appearance")]
        [DefaultValue(c_fltDefSweepAngle)]
        [ResourceKey("SweepAngle")]
        public float SweepAngle
        {
            get { return m_fltSweepAngle; }
            
            set
            {
                // Same rule as StartAngle: an equal value is ignored, NaN is rejected, and 0
                // through 360 inclusive are valid.
                if (m_fltSweepAngle != value)
                {
                    if (!(0f <= value) || !(value <= 360f))
                        throw new ArgumentOutOfRangeException("value");
                    m_fltSweepAngle = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets the inner relative dimension of the pie in proportion to the pie's overall diameter.
        /// </summary>
        /// <value>
        /// The inner relative dimension of the pie in proportion to the pie's overall diameter.
        /// The default value for this property is 0.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">value &lt; 0 or 1 &lt;= value.</exception>
        [FpCategory("Category_Appearance")]
        [DefaultValue(c_fltDefHoleSize)]
        [ResourceKey("HoleSize")]
        public float HoleSize
        {
            get { return m_fltHoleSize; }
            
            set
            {
                if (m_fltHoleSize != value)
                {
                    // Unlike the angles, 1 is excluded, so the hole is always smaller than the
                    // full diameter; 0.99 is accepted, 1.0 throws.
                    if (!(0f <= value) || !(value < 1f))
                        throw new ArgumentOutOfRangeException("value");
                    m_fltHoleSize = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the pie slices are ordered clockwise.
        /// </summary>
        /// <value>
        /// <c>true</c> if the pie slices are ordered clockwise; otherwise, <c>false</c>.
        /// The default value for this property is <c>false</c>.
        /// </value>
        [FpCategory("Category_Appearance")]
        [DefaultValue(c_booDefClockwise)]
        [ResourceKey("Clockwise")]
        public bool Clockwise
        {
            get { return m_booClockwise; }
                
            set
            {
                if (m_booClockwise != value)
                {
                    m_booClockwise = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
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
            // Attributes are read before the loop advances the reader, because GetAttribute only
            // sees the attributes of the current PiePlotArea start element.
            ChartHelpers.IValueConverter tint = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            m_fltStartAngle = (float)tint.FromInvariantString(reader.GetAttribute("StartAngle"));
            m_fltSweepAngle = (float)tint.FromInvariantString(reader.GetAttribute("SweepAngle"));
            m_fltHoleSize = (float)tint.FromInvariantString(reader.GetAttribute("HoleSize"));
            // Convert.ToBoolean returns false for a missing attribute, so an absent Clockwise
            // falls back to counterclockwise.
            m_booClockwise = Convert.ToBoolean(reader.GetAttribute("Clockwise"));

            // Skips child nodes until the closing PiePlotArea tag; the nested PlotArea element
            // written by WriteXml is passed to the base reader.
            while (reader.Read())
            {
                if ((reader.Name == "PlotArea") && (reader.NodeType != XmlNodeType.EndElement))
                {
                    base.ReadXml(reader);
                }
                else if ((reader.Name == "PiePlotArea") && (reader.NodeType == XmlNodeType.EndElement))
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">XML stream to which to serialize the object.</param>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("PiePlotArea");

            ChartHelpers.IValueConverter tint = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            writer.WriteAttributeString("StartAngle", tint.ToInvariantString(m_fltStartAngle));
            writer.WriteAttributeString("SweepAngle", tint.ToInvariantString(m_fltSweepAngle));
            writer.WriteAttributeString("HoleSize", tint.ToInvariantString(m_fltHoleSize));
            // bool.ToString writes "True" or "False", which Convert.ToBoolean reads back.
            writer.WriteAttributeString("Clockwise", m_booClockwise.ToString());

            // The base PlotArea content must be written inside the PiePlotArea element, after its
            // attributes, because ReadXml looks for it there.
            base.WriteXml(writer);

            writer.WriteEndElement();
        }

        #endregion
    }
}
