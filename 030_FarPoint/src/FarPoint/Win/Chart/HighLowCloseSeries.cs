namespace FarPoint.Win.Chart
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents a high-low-close series.
    /// </summary>
    [ Serializable]
    [TypeConverter(typeof(GenericTypeConverter<HighLowCloseSeries>))]
    public class HighLowCloseSeries : YSeries, ICloneable, IXmlSerializable 
    {
        private const Line _defaultLine = null;
        private const float _defaultGapWidth = 1.5f;
        private const bool _defaultLabelContainsHighValue = true;
        private const bool _defaultLabelContainsLowValue = true;
        private const bool _defaultLabelContainsCloseValue = true;

        private DoubleCollection _highValues;
        private DoubleCollection _lowValues;
		/// <summary>
		/// The close values form a third parallel list alongside the high and low values.
		/// </summary>
		private DoubleCollection _closeValues;
        private LineCollection _lines;
        private Line _line;
        private float _gapWidth;
		private bool _lcLabelContainsHighValue;
        private bool _lcLabelContainsLowValue;
        private bool _lcLabelContainsCloseValue;
        /// <summary>
        /// Creates a <see cref="HighLowCloseSeries"/> object.
        /// </summary>
        public HighLowCloseSeries()
        {
            this._highValues = new DoubleCollection();
            this._lowValues = new DoubleCollection();
            this._closeValues = new DoubleCollection();
            this._lines = new LineCollection();
            this._line = _defaultLine;
            this._gapWidth = _defaultGapWidth;
            this._lcLabelContainsHighValue = _defaultLabelContainsHighValue;
			this._lcLabelContainsLowValue = _defaultLabelContainsLowValue;
            this._lcLabelContainsCloseValue = _defaultLabelContainsCloseValue;

            // Hook these only after all fields are set, so the handlers never see a half-built
            // series.
            this._highValues.Changed += this.HandleHighValuesChanged;
            this._lowValues.Changed += this.HandleLowValuesChanged;
            this._closeValues.Changed += this.HandleCloseValuesChanged;
            this._lines.Changed += this.HandleLinesChanged;
        }

        /// <summary>
        /// Creates a <see cref="HighLowCloseSeries"/> object that is a copy of the given object.
        /// </summary>
        /// <param name="series">The object to copy.</param>
        public HighLowCloseSeries(HighLowCloseSeries series) : base(series)
        {
            // The collections are copied so the clone's lists are independent of the source. The
            // Line value shares its reference.
            this._highValues = new DoubleCollection(series._highValues);
            this._lowValues = new DoubleCollection(series._lowValues);
            this._closeValues = new DoubleCollection(series._closeValues);
            this._lines = new LineCollection(series._lines);
            this._line = series._line;
            this._gapWidth = series._gapWidth;
            this._lcLabelContainsHighValue = series._lcLabelContainsHighValue;
            this._lcLabelContainsLowValue = series._lcLabelContainsLowValue;
            this._lcLabelContainsCloseValue = series._lcLabelContainsCloseValue;
            // Subscribe to the clone's own collections so their edits raise the clone's Changed
            // event.
            this._highValues.Changed += this.HandleHighValuesChanged;
            this._lowValues.Changed += this.HandleLowValuesChanged;
            this._closeValues.Changed += this.HandleCloseValuesChanged;
            this._lines.Changed += this.HandleLinesChanged;
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public object Clone()
        {
            return new HighLowCloseSeries(this);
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
                // A point needs all three values. For example, 4 high, 6 low and 3 close values
                // give a Count of 3.
                return Math.Min(Math.Min(this._highValues.Count, this._lowValues.Count), this._closeValues.Count);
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
            get { return this._highValues; }
        }

        /// <summary>
        /// Three values per point. The error-bar members below use the indices 0, 1 and 2 for high,
        /// low and close.
        /// </summary>
        internal override int ErrorBarCapacity
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Sets whether the high error bars are seen.
        /// </summary>
        /// <param name="visible">
        /// True if the error bars are seen; otherwise, false.
        /// </param>
        public ErrorBars SetHighErrorBarsVisible(bool visible)
        {
            // Index 0 is high. This must stay consistent with HighErrorBars and ErrorBarCapacity.
            return SetErrorBars( 0, visible, ErrorBarDirection.Y);
        }

        /// <summary>
        /// Sets whether the low error bars are seen.
        /// </summary>
        /// <param name="visible">
        /// True if the error bars are seen; otherwise, false.
        /// </param>
        public ErrorBars SetLowErrorBarsVisible(bool visible)
        {
            // Index 1 is low, matching LowErrorBars.
            return SetErrorBars(1, visible, ErrorBarDirection.Y);
        }

        /// <summary>
        /// Sets whether the close error bars are seen.
        /// </summary>
        /// <param name="visible">
        /// True if the error bars are seen; otherwise, false.
        /// </param>
        public ErrorBars SetCloseErrorBarsVisible(bool visible)
        {
            // Index 2 is close, matching CloseErrorBars.
            return SetErrorBars(2, visible, ErrorBarDirection.Y);
        }

        /// <summary>
        /// Returns the ErrorBars object for the high values.
        /// </summary>
        public ErrorBars HighErrorBars
        {
            get
            {
                return GetErrorBars2(0);
            }
        }
        /// <summary>
        /// Returns the ErrorBars object for the low values.
        /// </summary>
        public ErrorBars LowErrorBars
        {
            get
            {
                return GetErrorBars2(1);
            }
        }
        /// <summary>
        /// Returns the ErrorBars object for the close values.
        /// </summary>
        public ErrorBars CloseErrorBars
        {
            get
            {
                return GetErrorBars2(2);
            }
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

        /// <summary>
        /// Gets a <see cref="DoubleCollection">collection</see> of close values.
        /// </summary>
        [FpCategory("Category_Data")]
        [ResourceKey( "Series_CloseValues")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection CloseValues
        {
            get { return this._closeValues; }
        }
        #endregion
        #region Category Appearance

        /// <summary>
        /// Gets a <see cref="LineCollection">collection</see> of lines joining the close values.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey( "Series_Lines")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection Lines
        {
            get { return this._lines; }
        }

        /// <summary>
        /// Gets or sets the <see cref="Line"/> used to draw lines that connect the data points.
        /// </summary>
        [FpCategory("Category_Appearance")]
        [ResourceKey("Line")]
        [DefaultValue(_defaultLine)]
        public Line Line
        {
            get { return this._line; }
            set
            {
                if ( this._line != value)
                {
                    this._line = value;
                    this.OnChanged( EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of gaps, as a percentage of the bar width,.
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
                    // The negated comparison also rejects NaN. The width stays unchanged and no
                    // event fires when the value is rejected.
                    if (!(0.0f <= value) || !(value <= 5.0f))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    this._gapWidth = value;
                    this.OnChanged( EventArgs.Empty);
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

        /// <summary>
        /// Gets or sets whether the series labels contain close values.
        /// </summary>
        [FpCategory("Category_Labels")]
        [ResourceKey( "Series_LabelContainsCloseValue")]
        [DefaultValue(_defaultLabelContainsCloseValue)]
        public bool LabelContainsCloseValue
        {
            get
            {
                return this._lcLabelContainsCloseValue;
            }
            set
            {
                if (this._lcLabelContainsCloseValue != value)
                {
                    this._lcLabelContainsCloseValue = value;
                    this.OnChanged( EventArgs.Empty);
                }
            }
        }

        #endregion
		#region Event handler methods
		private void HandleHighValuesChanged( Object sender, EventArgs e)
        {
            // Collection edits are reported as a Changed event on the series itself.
            this.OnChanged( EventArgs.Empty);
        }
		private void HandleLowValuesChanged(object sender, EventArgs e)
        {
            this.OnChanged( EventArgs.Empty);
        }

		private void HandleCloseValuesChanged(object sender, EventArgs e)
		{
			this.OnChanged( EventArgs.Empty);
		}

		private void HandleLinesChanged( object sender, EventArgs e)
        {
            this.OnChanged( EventArgs.Empty);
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
            return null;
        }
        /// <summary>
        /// Reads a HighLowCloseSeries from an XMl document
        /// </summary>
        /// <param name="reader">The XMLTextReader</param>
        /// <remarks>This method is required by <see cref="IXmlSerializable"/></remarks>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            // Attributes are read before the reader goes to the base. The direct field writes
            // raise no events and skip the GapWidth range check.
            ChartHelpers.IValueConverter typeConverterHelperLine = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
            ChartHelpers.IValueConverter typeConverterHelperFloat = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            _line = (Line)typeConverterHelperLine.FromInvariantString(reader.GetAttribute("Line"));
            _gapWidth = (float)typeConverterHelperFloat.FromInvariantString(reader.GetAttribute("GapWidth"));
            // bool.Parse throws if the attribute is missing. It matches the "True"/"False" text
            // that WriteXml produces.
            _lcLabelContainsHighValue = bool.Parse(reader.GetAttribute("LabelContainsHighValue"));
            _lcLabelContainsLowValue = bool.Parse(reader.GetAttribute("LabelContainsLowValue"));
            _lcLabelContainsCloseValue = bool.Parse(reader.GetAttribute("LabelContainsCloseValue"));
            base.ReadXml(reader);
        }
        /// <summary>
        /// Reads an xml
        /// </summary>
        /// <param name="reader">The XmlTextReader</param>
        /// <returns>True if the reader contains other nodes</returns>
        /// <remarks>This method is required by the class</remarks>
        protected override bool ReadXmlElement(System.Xml.XmlReader reader)
        {
            if (base.ReadXmlElement(reader))
            {
                return true;
            }
            if (this.ReadXmlElementCloseSeries(reader))
            {
                return true;
            }
            return false;
        }

        private bool ReadXmlElementCloseSeries(System.Xml.XmlReader reader)
        {
            // This dispatches by name, so it accepts the child elements in any order.
            if (reader.Name == "LowValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(reader, this._lowValues);
                return true;
            }
            if (reader.Name == "CloseValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(reader, this._closeValues);
                return true;
            }
            if (reader.Name == "HighValues")
            {
                ChartHelpers.ReadDoubleCollectionXml(reader, this._highValues);
                return true;
            }
            if (reader.Name == "CategoryNames")
            {
                ChartHelpers.ReadStringCollectionXml(reader, this.CategoryNames);
                return true;
            }
            if (reader.Name == "Lines")
            {
                // An empty Lines element keeps the current entries. Only a non-empty one clears
                // and refills them.
                if (reader.HasAttributes == true)
                {
                    ChartHelpers.IValueConverter typeConverterHelper = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));

                    this._lines.Clear();
                    // Entries are taken in attribute order. The line0, line1 names are not read.
                    while (reader.MoveToNextAttribute())
                    {
                        this._lines.Add((FarPoint.Win.Chart.Line)typeConverterHelper.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes HighLowCloseSeries to an XMl document
        /// </summary>
        /// <param name="writer">The XMLTextWriter</param>
        /// <remarks>This method is required by <see cref="IXmlSerializable"/></remarks>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            const string ValueName = "HighLowCloseSeries";
            writer.WriteStartElement(ValueName);

            ChartHelpers.IValueConverter typeConverterHelperLine = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
            ChartHelpers.IValueConverter typeConverterHelperFloat = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

            // When Line is null the attribute is omitted entirely.
            if (this._line != null)
            {
                writer.WriteAttributeString("Line", typeConverterHelperLine.ToInvariantString(this._line));
            }
            writer.WriteAttributeString("GapWidth", typeConverterHelperFloat.ToInvariantString(this._gapWidth));
            writer.WriteAttributeString("LabelContainsHighValue", this._lcLabelContainsHighValue.ToString());
            writer.WriteAttributeString("LabelContainsLowValue", this._lcLabelContainsLowValue.ToString());
            writer.WriteAttributeString("LabelContainsCloseValue", this._lcLabelContainsCloseValue.ToString());

            // All attributes must be written before the base emits child content, or XmlWriter
            // rejects them.
            base.WriteXml(writer);
            writer.WriteStartElement("LowValues");
            if (this._lowValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this._lowValues, "LowValue");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("CloseValues");
            if (this._closeValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this._closeValues, "CloseValue");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("HighValues");
            if (this._highValues != null)
            {
                ChartHelpers.WriteDoubleCollectionXml(writer, this._highValues, "HighValue");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("CategoryNames");
            if (this.CategoryNames != null)
            {
                ChartHelpers.WriteStringCollectionXml(writer, this.CategoryNames, "CategoryName");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("Lines");
            if (this._lines != null && this._lines.Count > 0)
            {
                for (int i = 0; i < this._lines.Count; i++)
                {
                    // The lowercase "line" prefix differs from the other names. The reader ignores
                    // attribute names, so only their order matters.
                    writer.WriteAttributeString("line" + i.ToString(), typeConverterHelperLine.ToInvariantString(this._lines[i]));
                }
            }
            writer.WriteEndElement();
            // Closes the HighLowCloseSeries element.
            writer.WriteEndElement();
        }

        #endregion
    }
}
