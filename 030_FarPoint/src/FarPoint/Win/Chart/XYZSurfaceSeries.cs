/*
 * Stores surface chart data as a list of rows, each a DoubleCollection of Z values, plus an
 * optional surface line and fill. The count properties derive the grid size from those rows, and
 * rows may differ in length. Any edit to the row collection, to SurfaceLine or to SurfaceFill ends
 * in OnChanged, so listeners of the series see it. WriteXml writes the line and fill as
 * attributes, then the base series content, then a ValueLists element with one List per row.
 * ReadXml reads the two attributes and then defers to the base reader, and ReadXmlElement turns
 * each List under ValueLists into a new row.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Provides data for the X, Y and Z axes for an XYZSurfaceSeries object.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<XYZSurfaceSeries>))]
    public class XYZSurfaceSeries : XYZSeries, ICloneable, System.Xml.Serialization.IXmlSerializable
    {
		/// <summary>
		/// Both defaults are null, so a new series has no surface line or fill until one is
		/// assigned; the DefaultValue attributes below reuse these constants.
		/// </summary>
		private const Line DEFAULT_SURFACELINE = null;
		private const Fill DEFAULT_SURFACEFILL = null;

        /// <summary>
        /// Initializes a new instance of the XYZSurfaceSeries class.
        /// </summary>
        public XYZSurfaceSeries()
            : base()
        {
            // The row collection is created once here and never replaced, because Values has no
            // setter.
            _zValues = new DoubleCollectionCollection();
			_surfaceLine = DEFAULT_SURFACELINE;
			_surfaceFill = DEFAULT_SURFACEFILL;
			// Subscribing here means rows added, removed or edited through Values raise this
			// series' OnChanged.
			_zValues.Changed += new EventHandler(this._zValuesChanged);
        }

        /// <summary>
        /// Initializes a new instance of the XYZSurfaceSeries class.
        /// by extend XYZSeries
        /// </summary>
        /// <param name="series">a source XYZSurfaceSeries.</param>
        public XYZSurfaceSeries(XYZSurfaceSeries series)
            : base(series)
        {
            // Rows go into a new collection, but the Line and Fill references are taken as they
            // are, so source and copy share them.
            _zValues = new DoubleCollectionCollection(series._zValues);
			_surfaceLine = series._surfaceLine;
			_surfaceFill = series._surfaceFill;
			_zValues.Changed += new EventHandler(this._zValuesChanged);
        }

        /// <summary>
        /// Creates a new XYZSurfaceSeries instance that is a copy of the current instance.
        /// </summary>
        /// <returns>A new XYZSurfaceSeries instance that is a copy of the current instance.</returns>
        public object Clone()
        {
            return new XYZSurfaceSeries(this);
        }
        
        /// <summary>
        /// Gets the total count in data (= number of DoubleCollections * X count in DoubleCollection.
        /// </summary>
        [Browsable(false)]
        [FpCategory("Category_Data")]
		[ResourceKey("Count")]
        public override int Count
        {
            // Sums the lengths of all rows, so ragged rows are counted as they are: rows of 3, 5
            // and 4 values give 12; with no rows the result is 0.
            get
            {
				int count = 0;
				for (int i = 0; i < _zValues.Count; i++)
				{
					count +=  _zValues[i].Count;
				}
                return count;
            }
        }

        /// <summary>
        /// Gets the count in data along the X axis (= max X count in each DoubleCollection.
        /// </summary>
        [Browsable(false)]
        [FpCategory("Category_Data")]
		[ResourceKey("CountX")]
        public int CountX
        {
            // Takes the longest row rather than the first, so rows of 3, 5 and 4 values give 5;
            // with no rows the result is 0.
            get
            {
				int count = 0;
				for (int i = 0; i < _zValues.Count; i++)
				{
					count = Math.Max(count, _zValues[i].Count);
				}
				return count;
            }
        }

		/// <summary>
		/// Gets the count in data along the Z axis (= count of DoubleCollections).
		/// </summary>
		[Browsable(false)]
		[FpCategory("Category_Data")]
		[ResourceKey("CountZ")]
		public int CountZ
		{
			get
			{
				return _zValues.Count;
			}
		}

        /// <summary>
        /// Gets or sets a data collection for an XYZSurfaceSeries object.
        /// </summary>
        [FpCategory("Category_Data")]
		[ResourceKey("Series_Values")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollectionCollection Values
        {
            get
            {
                // Returns the live collection, so callers add and edit rows in place, and the
                // Changed handler reports those edits.
                return _zValues;
            }
        }

		/// <summary>
		/// Gets or sets the line information used to draw a chart.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DEFAULT_SURFACELINE)]
		[ResourceKey("SurfaceLine")]
		public Line SurfaceLine
		{

			get
			{
				return _surfaceLine;
			}
			set
			{
				// Assigning the value already held raises no change event.
				if (_surfaceLine != value)
				{
					_surfaceLine = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the fill information of the surface.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DEFAULT_SURFACEFILL)]
		[ResourceKey("SurfaceFill")]
		public Fill SurfaceFill
		{

			get
			{
				return _surfaceFill;
			}
			set
			{
				if (_surfaceFill != value)
				{
					_surfaceFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
        #region private members
        #region fields
        /// <summary>
        /// One DoubleCollection per row; the number of rows is CountZ.
        /// </summary>
        private DoubleCollectionCollection _zValues;
		private Line _surfaceLine;
		private Fill _surfaceFill;
        #endregion
        /// <summary>
        /// Forwards any change in the row collection as a change of the series itself.
        /// </summary>
        private void _zValuesChanged(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }
        #endregion


        #region IXmlSerializable 

        #region ISerializableX メンバ
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        public override XmlSchema GetSchema()
        {
            // Returning null is the usual IXmlSerializable answer when no schema is supplied.
            return null;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily"
            , Justification = "[Sync with MOTS for VSTS #44960] Cast here is NOT unnecessary.")]
        public override void ReadXml(XmlReader reader)
        {
			ChartHelpers.IValueConverter converter_Line = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter converter_Fill = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));

			// The attributes are read while the reader is still on the series element, before
			// base.ReadXml moves it on.
			_surfaceLine = (Line)converter_Line.FromInvariantString(reader.GetAttribute("SurfaceLine"));
			_surfaceFill = (Fill)converter_Fill.FromInvariantString(reader.GetAttribute("SurfaceFill"));

            base.ReadXml(reader);
			
        }   

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override bool ReadXmlElement(XmlReader reader)
        {
            // Elements known to the base class are tried first; ValueLists is handled only if the
            // base does not claim the element.
            if(base.ReadXmlElement(reader))
            {
                return true;
            }
            if (this.ReadXmlValueLists(reader))
            {
                 return true;
            }
            return false;
        }
        private bool ReadXmlValueLists(XmlReader reader)
        {
            // Returns true for a ValueLists element even when it is empty, so the caller treats it
            // as consumed.
            if (reader.Name == "ValueLists")
            {
                if (!reader.IsEmptyElement)
                {
                    int counter = 0;
                    while (reader.Read())
                    {
						// Only List start elements that carry attributes become rows; each is
						// appended after any rows already present.
						if (reader.Name == "List" && reader.HasAttributes
							&& reader.NodeType != XmlNodeType.EndElement)
                        {
                            DoubleCollection values = new DoubleCollection();
                            ChartHelpers.ReadDoubleCollectionXml(reader, values);
                            this._zValues.Add(values);
                            ++counter;
                        }
                        else if (reader.Name == "ValueLists"
                            && reader.NodeType == XmlNodeType.EndElement)
                        {
                            // Reading stops at the closing ValueLists tag, leaving the reader
                            // there for the caller.
                            break;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("XYZSurfaceSeries");

			ChartHelpers.IValueConverter converter_Line = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter converter_Fill = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));

			// A null line or fill writes no attribute at all, so the XML holds only values that
			// were set.
			if (_surfaceLine != null)
			{
				writer.WriteAttributeString("SurfaceLine", converter_Line.ToInvariantString(_surfaceLine));
			}

			if (_surfaceFill != null)
			{
				writer.WriteAttributeString("SurfaceFill", converter_Fill.ToInvariantString(_surfaceFill));
			}
			
            // Attributes must come before any child content, so the line and fill are written
            // before the base series content.
            base.WriteXml(writer);

            // ValueLists is always written, as an empty element when there are no rows, and each
            // row becomes one List element in collection order.
            writer.WriteStartElement("ValueLists");
            if (this._zValues.Count > 0)
            {
				for (int i = 0; i < _zValues.Count; i++)
				{
                    writer.WriteStartElement("List");                                      
                    ChartHelpers.WriteDoubleCollectionXml(writer, this._zValues[i], "value"); 
                    writer.WriteEndElement();
				}
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        #endregion
        #endregion
    }
}
