namespace FarPoint.Win.Chart
{
	using System;
	using System.ComponentModel;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using System.Drawing;

	/// <summary>
	/// RadarLineSeries含有LineSeries的值, 顯示在一個環形的x-y 軸(RadarYAxis, RadarXAxis)。
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GenericTypeConverter<RadarLineSeries>))]
	public class RadarLineSeries : RadarSeries, ICloneable, IXmlSerializable
	{
		/// <summary>
		/// Starts with empty per-point collections and every single-style property at its default;
		/// the Changed handlers are attached last, so filling the collections here raises no change
		/// notification.
		/// </summary>
		public RadarLineSeries()
		{
			m_values = new DoubleCollection();
			m_lineBorders = new LineCollection();
			m_lineFills = new FillCollection();
			m_pointBorders = new LineCollection();
			m_pointFills = new FillCollection();
			m_pointMarkers = new MarkerCollection();
			m_lineBorder = DefaultLineBorder;
			m_lineFill = DefaultLineFill;
			m_pointBorder = DefaultPointBorder;
			m_pointFill = DefaultPointFill;
			m_pointMarker = DefaultPointMarker;
			m_gapDepth = DefaultGapDepth;
			m_closeContour = DefaultCloseContour;
			m_varyColors = DefaultVaryColors;
			m_labelContainsValue = DefaultLabelContainsValue;

			m_values.Changed += new EventHandler(m_ValuesChanged);
			m_lineBorders.Changed += new EventHandler(m_LineBordersChanged);
			m_lineFills.Changed += new EventHandler(m_LineFillsChanged);
			m_pointBorders.Changed += new EventHandler(m_PointBordersChanged);
			m_pointFills.Changed += new EventHandler(m_PointFillsChanged);
			m_pointMarkers.Changed += new EventHandler(m_PointMarkersChanged);
		}

		/// <summary>
		/// Copy constructor used by Clone. Each collection is rebuilt from the source's collection,
		/// so adding or removing items on the copy leaves the source's lists alone; the single
		/// Line, Fill and Marker properties are assigned by reference and are shared with the
		/// source.
		/// </summary>
		public RadarLineSeries(RadarLineSeries series)
			: base(series)
		{
			m_values = new DoubleCollection(series.m_values);
			m_lineBorders = new LineCollection(series.m_lineBorders);
			m_lineFills = new FillCollection(series.m_lineFills);
			m_pointBorders = new LineCollection(series.m_pointBorders);
			m_pointFills = new FillCollection(series.m_pointFills);
			m_pointMarkers = new MarkerCollection(series.m_pointMarkers);
			m_lineBorder = series.m_lineBorder;
			m_lineFill = series.m_lineFill;
			m_pointBorder = series.m_pointBorder;
			m_pointFill = series.m_pointFill;
			m_pointMarker = series.m_pointMarker;
			m_gapDepth = series.m_gapDepth;
			m_closeContour = series.m_closeContour;
			m_varyColors = series.m_varyColors;
			m_labelContainsValue = series.m_labelContainsValue;

			// Handlers must be attached to the new collections, not the source's, or edits to the
			// copy would raise Changed on the wrong series.
			m_values.Changed += new EventHandler(m_ValuesChanged);
			m_lineBorders.Changed += new EventHandler(m_LineBordersChanged);
			m_lineFills.Changed += new EventHandler(m_LineFillsChanged);
			m_pointBorders.Changed += new EventHandler(m_PointBordersChanged);
			m_pointFills.Changed += new EventHandler(m_PointFillsChanged);
			m_pointMarkers.Changed += new EventHandler(m_PointMarkersChanged);
		}

		#region ICloneable

		/// <summary>
		/// 拷貝目前的RadarLineSeries物件。
		/// </summary>
		public object Clone()
		{
			return new RadarLineSeries(this);
		}

		#endregion

		/// <summary>
		/// Returns the number of values in the series.
		/// </summary>
		/// <value>The number of values in the <see cref="RadarLineSeries"/></value>
		[Browsable(false)]
		[FpCategory("Category_Data")]
		[ResourceKey("Count")]

		public override int Count
		{
			// Count follows Values only; the border, fill and marker collections can hold more or
			// fewer entries than there are values.
			get { return m_values.Count; }
		}

		/// <summary>
		/// DoubleCollection object that contains the numerical values for the series。
		/// </summary>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_Values")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection Values
		{
			get { return m_values; }
		}

		/// <summary>
		/// Sets the Line object used to display the border of the line path.
		/// </summary>
		/// <remarks>
		/// <para>You can use the Line object to modify the border around the shape. 
		/// The Line object will affect the foreground color (<see cref="Line.Color"/>),
		/// and also the pattern shown around the broder (<see cref="Line.Pattern"/>).</para>
		/// <para>You may set <b>LineBorders</b> to null.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_LineBorders")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineCollection LineBorders
		{
			get { return m_lineBorders; }
		}

		/// <summary>
		/// Sets the Fill object used to fill the line path. 
		/// </summary>
		/// <remarks>
		/// <para>You can use the Fill object to override the background fill (<see cref="Chart.LineSeries.LineFill"/>)      
		/// color of the shape and thus tailor it more closely to your needs.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_LineFills")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FillCollection LineFills
		{
			get { return m_lineFills; }
		}

		/// <summary>
		/// Sets the Line object used to display the border of the point.
		/// </summary>
		/// <remarks>
		/// <para>You can use the Line object to modify the border around the shape. 
		/// The Line object will affect the foreground color (<see cref="Line.Color"/>),
		/// and also the pattern shown around the broder (<see cref="Line.Pattern"/>).</para>
		/// <para>You may set <b>PointBorders</b> to null.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_PointBorders")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineCollection PointBorders
		{
			get { return m_pointBorders; }
		}

		/// <summary>
		/// Sets the Fill object used to fill the point shape. 
		/// </summary>
		/// <remarks>
		/// <para>You can use the Fill object to override the background fill color (<see cref="Chart.LineSeries.PointFill"/>)      
		/// of the shape and thus tailor it more closely to your needs.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_PointFills")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FillCollection PointFills
		{
			get { return m_pointFills; }
		}

		/// <summary>
		/// Sets a marker that shows in every position of the points.
		/// </summary>
		/// <remarks>
		/// <para>You can use the Marker to tailor your series to provide any marker symbol desired.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_PointMarkers")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MarkerCollection PointMarkers
		{
			get
			{
				return m_pointMarkers;
			}
		}


		/// <summary>
		/// Sets the Line object used to display the border of the line path.
		/// </summary>
		/// <remarks>
		/// <para>You can use the Line object to modify the border around the shape. 
		/// The Line object will affect the foreground color (<see cref="Line.Color"/>),
		/// and also the pattern shown around the broder (<see cref="Line.Pattern"/>).</para>
		/// <para>You may set <b>LineBorder</b> to null to use <b>LineBorders</b> to set multiple border colors for multiple line series.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DefaultLineBorder)]
		[ResourceKey("LineBorder")]
		public Line LineBorder
		{
			get { return m_lineBorder; }
			set
			{
				// Assigning the same reference is a no-op and raises no Changed event; a different
				// object that compares equal is still stored and still raises Changed.
				if (m_lineBorder != value)
				{
					m_lineBorder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets the Fill object used to fill the line path. 
		/// </summary>
		/// <remarks>
		/// <para>You can use the Fill object to override the background fill (<see cref="Chart.LineSeries.BackFill"/>)      
		/// color of the shape and thus tailor it more closely to your needs.</para>
		/// <para>You may set <b>LineFill</b> to null to use <b>LineFills</b> to set multiple fill colors for multiple line series.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DefaultLineFill)]
		[ResourceKey("LineFill")]
		public Fill LineFill
		{
			get { return m_lineFill; }
			set
			{
				if (m_lineFill != value)
				{
					m_lineFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///  Sets the Line object used to display the border of the point.
		/// </summary>
		/// <remarks>
		/// <para>You can use the Line object to modify the border around the shape. 
		/// The Line object will affect the foreground color (<see cref="Line.Color"/>),
		/// and also the pattern shown around the broder (<see cref="Line.Pattern"/>).</para>
		/// <para>You may set <b>PointBorder</b> to null.Use <b>PointBorders</b> to set multiple border colors for multiple line series.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DefaultPointBorder)]
		[ResourceKey("PointBorder")]
		public Line PointBorder
		{
			get { return m_pointBorder; }
			set
			{
				if (m_pointBorder != value)
				{
					m_pointBorder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets the Fill object used to fill the point shape. 
		/// </summary>
		/// <remarks>
		/// <para>You can use the Fill object to override the background fill color (<see cref="Chart.LineSeries.PointFill"/>)      
		/// of the shape and thus tailor it more closely to your needs.</para>
		/// <para>You may set <b>PointFill</b> to null.Use <b>PointFills</b> to set multiple fill colors for multiple line series.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DefaultPointFill)]
		[ResourceKey("PointFill")]
		public Fill PointFill
		{
			get { return m_pointFill; }
			set
			{
				if (m_pointFill != value)
				{
					m_pointFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets a marker that shows in every position of the points.
		/// </summary>
		/// <remarks>
		/// <para>You can use the Marker to tailor your series to provide any marker symbol desired.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DefaultPointMarker)]
		[ResourceKey("PointMarker")]
		public Marker PointMarker
		{
			get
			{
				return m_pointMarker;
			}
			set
			{
				if (m_pointMarker != value)
				{
					m_pointMarker = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets the depth factor of inner octagon in the RadarChart.
		/// </summary>
		/// <remarks>
		/// You can use these options to typeface the appearance of the enclosed octagon in the RadarChart.
		/// The GapDepth must be in the range 0 to 5. By default, the depth factor is 1.5f. 
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[DefaultValue(1.5f)]
		[ResourceKey("GapDepth")]
		public float GapDepth
		{
			get
			{
				return m_gapDepth;
			}
			set
			{
				// The range check runs only when the value differs, so re-assigning the current
				// value never throws. Both ends are inclusive: 0 and 5 are accepted, 5.01 throws
				// ArgumentOutOfRangeException.
				if (m_gapDepth != value)
				{
					if (!(0.0f <= value && value <= 5.0f))
					{
						throw new ArgumentOutOfRangeException("value");
					}
					m_gapDepth = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets whether the contours of the line series are closed.
		/// </summary>
		/// <remarks>
		/// <para>Line style.  Gets or sets a value that determines whether the contours of the line series are closed.
		/// True if the line series are closed; otherwise, false.</para>
		/// <para>By default, the <b>CloseContour</b> property is set to true.</para>
		/// </remarks>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DefaultCloseContour)]
		[ResourceKey("CloseContour")]
		public bool CloseContour
		{
			get { return m_closeContour; }
			set
			{
				if (m_closeContour != value)
				{
					m_closeContour = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets whether varying colors by data point.
		/// </summary>
		/// <value>
		/// True if a different color is applied to each data point; otherwise, false. 
		/// The default value is false.
		/// </value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DefaultVaryColors)]
		[ResourceKey("VaryColors")]
		public bool VaryColors
		{
			get { return m_varyColors; }
			set
			{
				if (m_varyColors != value)
				{
					m_varyColors = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets whether the point labels include the specified value of the points added a CategoryName string that is located in the same array position as the point..
		/// </summary>
		/// <remarks>
		/// <para>By default, the point labels only contain the specified value of the points.</para>
		/// </remarks>
		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultLabelContainsValue)]
		[ResourceKey("Series_LabelContainsValue")]
		public bool LabelContainsValue
		{
			get
			{
				return m_labelContainsValue;
			}
			set
			{
				if (m_labelContainsValue != value)
				{
					m_labelContainsValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// All six collection handlers forward to OnChanged, so any add, remove or edit in a
		/// collection surfaces as a single Changed event on the series.
		/// </summary>
		private void m_ValuesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void m_PointBordersChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void m_LineBordersChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);

		}

		private void m_LineFillsChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void m_PointFillsChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void m_PointMarkersChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}


		/// <summary>
		/// The Default constants feed both the constructor and the DefaultValue attributes, so a
		/// change here also changes which values the designer treats as default.
		/// </summary>
		const Line DefaultLineBorder = null;
		const Fill DefaultLineFill = null;
		const Line DefaultPointBorder = null;
		const Fill DefaultPointFill = null;
		const Marker DefaultPointMarker = null;
		const float DefaultGapDepth = 1.5f;
		const bool DefaultCloseContour = true;
		const bool DefaultVaryColors = false;
		const bool DefaultLabelContainsValue = true;
		DoubleCollection m_values;
		LineCollection m_lineBorders;
		FillCollection m_lineFills;
		LineCollection m_pointBorders;
		FillCollection m_pointFills;
		MarkerCollection m_pointMarkers;
		Line m_lineBorder;
		Fill m_lineFill;
		Line m_pointBorder;
		Fill m_pointFill;
		Marker m_pointMarker;
		float m_gapDepth;
		bool m_closeContour;
		bool m_varyColors;
		bool m_labelContainsValue;


		#region IXmlSerializable

		/// <summary>
		/// いつも null を返します。
		/// </summary>
		/// <returns>常に null。</returns>
		public override XmlSchema GetSchema()
		{
			return null;
		}
		public override void ReadXml(XmlReader reader)
		{
			// Attributes are read straight into the fields rather than through the property
			// setters, so no Changed event fires during load and GapDepth is not range-checked.
			ChartHelpers.IValueConverter typeConverter1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter typeConverter2 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter typeConverter3 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
			ChartHelpers.IValueConverter typeConverter4 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

			// WriteXml leaves out the five style attributes when they are null; GetAttribute then
			// returns null here, and the converter must map that back to null for a round trip to
			// work.
			m_lineBorder = (Line)typeConverter1.FromInvariantString(reader.GetAttribute("LineBorder"));

			m_lineFill = (Fill)typeConverter2.FromInvariantString(reader.GetAttribute("LineFill"));

			m_pointBorder = (Line)typeConverter1.FromInvariantString(reader.GetAttribute("PointBorder"));

			m_pointFill = (Fill)typeConverter2.FromInvariantString(reader.GetAttribute("PointFill"));

			m_pointMarker = (Marker)typeConverter3.FromInvariantString(reader.GetAttribute("PointMarker"));

			// GapDepth, CloseContour, VaryColors and LabelContainsValue are always written, so a
			// missing attribute here means the XML did not come from WriteXml; bool.Parse throws
			// ArgumentNullException on a missing value.
			m_gapDepth = (float)typeConverter4.FromInvariantString(reader.GetAttribute("GapDepth"));

			m_closeContour = bool.Parse(reader.GetAttribute("CloseContour"));

			m_varyColors = bool.Parse(reader.GetAttribute("VaryColors"));

			m_labelContainsValue = bool.Parse(reader.GetAttribute("LabelContainsValue"));

			// The series attributes must be read before base.ReadXml, because the base call moves
			// the reader past the start element and its attributes.
			base.ReadXml(reader);
		}
		/// <summary>
		/// The base class gets the first chance at every child element; only names it does not
		/// claim reach ReadMyXmlElement.
		/// </summary>
		protected override bool ReadXmlElement(XmlReader reader)
		{
			if (base.ReadXmlElement(reader))
			{
				return true;
			}

			return ReadMyXmlElement(reader);
		}

		/// <summary>
		/// Returns true when the element was consumed, false so the caller can handle an unknown
		/// name.
		/// </summary>
		bool ReadMyXmlElement(XmlReader reader)
		{
			ChartHelpers.IValueConverter cnv1;

			if (reader.Name == "Values")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, m_values);

				return true;
			}

			if (reader.Name == "CategoryNames")
			{
				ChartHelpers.ReadStringCollectionXml(reader, CategoryNames);
				return true;

			}

			if (reader.Name == "LineBorders")
			{
				// An element with no attributes leaves the current collection untouched instead of
				// clearing it; WriteXml writes an empty element for an empty list, so on load an
				// empty list keeps whatever entries the series already had.
				if (reader.HasAttributes)
				{
					cnv1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
					m_lineBorders.Clear();
					// Items are added in attribute order and the attribute names are never
					// checked; the order WriteXml writes them (index 0 upward) is what restores
					// each item's position.
					while (reader.MoveToNextAttribute())
					{
						m_lineBorders.Add((Line)cnv1.FromInvariantString(reader.ReadContentAsString()));
					}

				}
				return true;
			}

			if (reader.Name == "PointBorders")
			{
				if (reader.HasAttributes)
				{
					cnv1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
					m_pointBorders.Clear();
					while (reader.MoveToNextAttribute())
					{
						m_pointBorders.Add((Line)cnv1.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;

			}
			if (reader.Name == "LineFills")
			{
				if (reader.HasAttributes)
				{
					cnv1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
					m_lineFills.Clear();
					while (reader.MoveToNextAttribute())
					{
						m_lineFills.Add((Fill)cnv1.FromInvariantString(reader.ReadContentAsString()));
					}

				}
				return true;
			}

			if (reader.Name == "PointFills")
			{
				if (reader.HasAttributes)
				{
					cnv1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
					m_pointFills.Clear();
					while (reader.MoveToNextAttribute())
					{
						m_pointFills.Add((Fill)cnv1.FromInvariantString(reader.ReadContentAsString()));
					}

				}
				return true;
			}

			if (reader.Name == "PointMarkers")
			{
				if (reader.HasAttributes)
				{
					cnv1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
					m_pointMarkers.Clear();
					while (reader.MoveToNextAttribute())
					{
						m_pointMarkers.Add((Marker)cnv1.FromInvariantString(reader.ReadContentAsString()));
					}

				}
				return true;
			}

			return false;
		}


		// code in this method needs to be kept in synch with the ReadXml method
		public override void WriteXml(XmlWriter writer)
		{
			// WriteXml opens its own element but ReadXml is called already positioned on it.
			// Attributes must be written before base.WriteXml and before any child element, since
			// an XmlWriter cannot add attributes once content has started.
			writer.WriteStartElement("RadarLineSeries");

			ChartHelpers.IValueConverter typeConverter1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter typeConverter2 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter typeConverter3 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
			ChartHelpers.IValueConverter typeConverter4 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));

			if (m_lineBorder != null)
			{
				writer.WriteAttributeString("LineBorder", typeConverter1.ToInvariantString(m_lineBorder));
			}

			if (m_lineFill != null)
			{
				writer.WriteAttributeString("LineFill", typeConverter2.ToInvariantString(m_lineFill));
			}

			if (m_pointBorder != null)
			{
				writer.WriteAttributeString("PointBorder", typeConverter1.ToInvariantString(m_pointBorder));
			}

			if (m_pointFill != null)
			{
				writer.WriteAttributeString("PointFill", typeConverter2.ToInvariantString(m_pointFill));
			}

			if (m_pointMarker != null)
			{
				writer.WriteAttributeString("PointMarker", typeConverter3.ToInvariantString(m_pointMarker));
			}

			writer.WriteAttributeString("GapDepth", typeConverter4.ToInvariantString(m_gapDepth));

			// bool.ToString writes "True"/"False", which bool.Parse accepts when reading.
			writer.WriteAttributeString("CloseContour", m_closeContour.ToString());

			writer.WriteAttributeString("VaryColors", m_varyColors.ToString());

			writer.WriteAttributeString("LabelContainsValue", m_labelContainsValue.ToString());

			base.WriteXml(writer);

			// Values and CategoryNames are always written as elements, even when empty, so the
			// reader always finds them.
			writer.WriteStartElement("Values");
			if (m_values != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, m_values, "value");
			}
			writer.WriteEndElement();

			writer.WriteStartElement("CategoryNames");
			if (CategoryNames != null)
			{
				ChartHelpers.WriteStringCollectionXml(writer, CategoryNames, "categoryName");
			}
			writer.WriteEndElement();

			// Each list is stored as attributes on a single element, named with the item index
			// ("lineFill0", "lineFill1", ...), and not as child elements.
			writer.WriteStartElement("LineFills");
			if (m_lineFills != null && m_lineFills.Count > 0)
			{
				for (int i = 0; i < m_lineFills.Count; i++)
				{
					writer.WriteAttributeString("lineFill" + i.ToString(), typeConverter2.ToInvariantString(m_lineFills[i]));
				}

			}
			writer.WriteEndElement();

			writer.WriteStartElement("LineBorders");
			if (m_lineBorders != null && m_lineBorders.Count > 0)
			{

				for (int i = 0; i < m_lineBorders.Count; i++)
				{
					writer.WriteAttributeString("lineBorder" + i.ToString(), typeConverter1.ToInvariantString(m_lineBorders[i]));
				}

			}
			writer.WriteEndElement();

			writer.WriteStartElement("PointBorders");
			if (m_pointBorders != null && m_pointBorders.Count > 0)
			{
				for (int i = 0; i < m_pointBorders.Count; i++)
				{
					writer.WriteAttributeString("pointBorder" + i.ToString(), typeConverter1.ToInvariantString(m_pointBorders[i]));
				}

			}
			writer.WriteEndElement();

			writer.WriteStartElement("PointFills");
			if (m_pointFills != null && m_pointFills.Count > 0)
			{
				for (int i = 0; i < m_pointFills.Count; i++)
				{
					writer.WriteAttributeString("pointFill" + i.ToString(), typeConverter2.ToInvariantString(m_pointFills[i]));
				}

			}
			writer.WriteEndElement();

			writer.WriteStartElement("PointMarkers");
			if (m_pointMarkers != null && m_pointMarkers.Count > 0)
			{
				for (int i = 0; i < m_pointMarkers.Count; i++)
				{
					writer.WriteAttributeString("pointMarker" + i.ToString(), typeConverter3.ToInvariantString(m_pointMarkers[i]));
				}

			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}
		#endregion
	}
}
