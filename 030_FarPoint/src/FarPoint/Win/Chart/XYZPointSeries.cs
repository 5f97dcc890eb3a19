/*
 * Holds the data of a 3D point series: parallel X, Y and Z value lists, per-point border, fill and
 * marker lists, and series-wide point styles and label flags. Each collection change and each
 * effective property change is passed on through OnChanged. XML reading takes this class's
 * settings from attributes of the current element, then hands over to the base ReadXml. Child
 * elements come back through ReadXmlElement, which tries the base class first and then this
 * class's data elements. WriteXml writes the attributes before any child element, and the data
 * lists and per-point style lists after the base content.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
namespace FarPoint.Win.Chart
{
    [Serializable, TypeConverter(typeof(GenericTypeConverter<XYZPointSeries>))]
	public class XYZPointSeries : XYZSeries, ICloneable, IXmlSerializable
	{
		private DoubleCollection xValues;
		private DoubleCollection yValues;
		private DoubleCollection zValues;
		/// <summary>
		/// These per-point lists are filled from the data elements and written as attributes named
		/// by index.
		/// </summary>
		private LineCollection pointBorders;
		private FillCollection pointFills;
		private MarkerCollection pointMarkers;
		/// <summary>
		/// These series-wide styles are null by default. WriteXml omits each one while it is null.
		/// </summary>
		private Line pointBorder;
		private Fill pointFill;
		private Marker pointMarker;
		private bool varyColors;
		private bool labelContainsXValue;
		private bool labelContainsYValue;
		private bool labelContainsZValue;
		/// <summary>
		/// These constants repeat the values that the constructor assigns and that the DefaultValue
		/// attributes declare.
		/// </summary>
		private const Line DefaultPointBorder = null;
		private const Fill DefaultPointFill = null;
		private const Marker DefaultPointMarker = null;
		private const bool DefaultVaryColors = false;
		private const bool DefaultLabelContainsXValue = true;
		private const bool DefaultLabelContainsYValue = true;
		private const bool DefaultLabelContainsZValue = true;
		public XYZPointSeries()
		{
			xValues = new DoubleCollection();
			yValues = new DoubleCollection();
			zValues = new DoubleCollection();
			pointBorders = new LineCollection();
			pointFills = new FillCollection();
			pointMarkers = new MarkerCollection();
			pointBorder = null;
			pointFill = null;
			pointMarker = null;
			varyColors = false;
			labelContainsXValue = true;
			labelContainsYValue = true;
			labelContainsZValue = true;
			// Every owned collection reports its changes back through a handler that raises this
			// series' Changed.
			xValues.Changed += new EventHandler(OnXValuesChanged);
			yValues.Changed += new EventHandler(OnYValuesChanged);
			zValues.Changed += new EventHandler(OnZValuesChanged);
			pointBorders.Changed += new EventHandler(OnPointBordersChanged);
			pointFills.Changed += new EventHandler(OnPointFillsChanged);
			pointMarkers.Changed += new EventHandler(OnPointMarkersChanged);
		}
		/// <summary>
		/// The value lists and per-point lists are built anew from the source's. Handlers are
		/// attached to these new lists, so the copy notifies only itself.
		/// </summary>
		public XYZPointSeries(XYZPointSeries series) : base(series)
		{
			xValues = new DoubleCollection(series.xValues);
			yValues = new DoubleCollection(series.yValues);
			zValues = new DoubleCollection(series.zValues);
			pointBorders = new LineCollection(series.pointBorders);
			pointFills = new FillCollection(series.pointFills);
			pointMarkers = new MarkerCollection(series.pointMarkers);
			// The single PointBorder, PointFill and PointMarker objects are assigned by reference,
			// so the clone and the source hold the same instances.
			pointBorder = series.pointBorder;
			pointFill = series.pointFill;
			pointMarker = series.pointMarker;
			varyColors = series.varyColors;
			labelContainsXValue = series.labelContainsXValue;
			labelContainsYValue = series.labelContainsYValue;
			labelContainsZValue = series.labelContainsZValue;
			xValues.Changed += new EventHandler(OnXValuesChanged);
			yValues.Changed += new EventHandler(OnYValuesChanged);
			zValues.Changed += new EventHandler(OnZValuesChanged);
			pointBorders.Changed += new EventHandler(OnPointBordersChanged);
			pointFills.Changed += new EventHandler(OnPointFillsChanged);
			pointMarkers.Changed += new EventHandler(OnPointMarkersChanged);
		}
		public object Clone()
		{
			return new XYZPointSeries(this);
		}
		/// <summary>
		/// The point count is the shortest of the three value lists, so unmatched extra values are
		/// ignored. Example: 5 X values, 3 Y values and 4 Z values give a count of 3.
		/// </summary>
		[Browsable(false), ResourceKey("Count"), FpCategory("Category_Data")]
		public override int Count
		{
			get
			{
				return Math.Min(Math.Min(xValues.Count, yValues.Count), zValues.Count);
			}
		}
		[ResourceKey("Series_XValues"), FpCategory("Category_Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection XValues
		{
			get
			{
				return xValues;
			}
		}
		[ResourceKey("Series_YValues"), FpCategory("Category_Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection YValues
		{
			get
			{
				return yValues;
			}
		}
		[ResourceKey("Series_ZValues"), FpCategory("Category_Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection ZValues
		{
			get
			{
				return zValues;
			}
		}
		[ResourceKey("Series_PointBorders"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), FpCategory("Category_Appearance")]
		public LineCollection PointBorders
		{
			get
			{
				return pointBorders;
			}
		}
		[ResourceKey("Series_PointFills"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), FpCategory("Category_Appearance")]
		public FillCollection PointFills
		{
			get
			{
				return pointFills;
			}
		}
		[ResourceKey("Series_PointMarkers"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), FpCategory("Category_Appearance")]
		public MarkerCollection PointMarkers
		{
			get
			{
				return pointMarkers;
			}
		}
		[DefaultValue(null), ResourceKey("PointBorder"), FpCategory("Category_Appearance")]
		public Line PointBorder
		{
			get
			{
				return pointBorder;
			}
			set
			{
				// Only a real change raises Changed, so assigning the current value, including
				// null to null, does nothing.
				if (pointBorder != value)
				{
					pointBorder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[ResourceKey("PointFill"), DefaultValue(null), FpCategory("Category_Appearance")]
		public Fill PointFill
		{
			get
			{
				return pointFill;
			}
			set
			{
				if (pointFill != value)
				{
					pointFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[DefaultValue(null), FpCategory("Category_Appearance"), ResourceKey("PointMarker")]
		public Marker PointMarker
		{
			get
			{
				return pointMarker;
			}
			set
			{
				if (pointMarker != value)
				{
					pointMarker = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[DefaultValue(false), FpCategory("Category_Appearance"), ResourceKey("VaryColors")]
		public bool VaryColors
		{
			get
			{
				return varyColors;
			}
			set
			{
				if (varyColors != value)
				{
					varyColors = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[DefaultValue(true), FpCategory("Category_Labels"), ResourceKey("Series_LabelContainsXValue")]
		public bool LabelContainsXValue
		{
			get
			{
				return labelContainsXValue;
			}
			set
			{
				if (labelContainsXValue != value)
				{
					labelContainsXValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[DefaultValue(true), FpCategory("Category_Labels"), ResourceKey("Series_LabelContainsYValue")]
		public bool LabelContainsYValue
		{
			get
			{
				return labelContainsYValue;
			}
			set
			{
				if (labelContainsYValue != value)
				{
					labelContainsYValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[ResourceKey("Series_LabelContainsZValue"), DefaultValue(true), FpCategory("Category_Labels")]
		public bool LabelContainsZValue
		{
			get
			{
				return labelContainsZValue;
			}
			set
			{
				if (labelContainsZValue != value)
				{
					labelContainsZValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		private void OnXValuesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
		private void OnYValuesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
		private void OnZValuesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
		private void OnPointBordersChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
		private void OnPointFillsChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
		private void OnPointMarkersChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
		public override XmlSchema GetSchema()
		{
			return null;
		}
		/// <summary>
		/// Reads this class's settings from attributes of the element the reader is on, before the
		/// base class reads its own. The fields are set directly, so no Changed event is raised
		/// during loading.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			ChartHelpers.IValueConverter instance = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter instance2 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter instance3 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
			pointBorder = (Line)instance.FromInvariantString(reader.GetAttribute("PointBorder"));
			pointFill = (Fill)instance2.FromInvariantString(reader.GetAttribute("PointFill"));
			pointMarker = (Marker)instance3.FromInvariantString(reader.GetAttribute("PointMarker"));
			// The boolean attributes are required. A missing one makes GetAttribute return null,
			// and bool.Parse then throws. The "True" and "False" text from WriteXml parses back
			// correctly.
			varyColors = bool.Parse(reader.GetAttribute("VaryColors"));
			labelContainsXValue = bool.Parse(reader.GetAttribute("LabelContainsXValue"));
			labelContainsYValue = bool.Parse(reader.GetAttribute("LabelContainsYValue"));
			labelContainsZValue = bool.Parse(reader.GetAttribute("LabelContainsZValue"));
			base.ReadXml(reader);
		}
		/// <summary>
		/// Returns true when the current child element was taken by the base class or by this
		/// series' data reader. False leaves the element unclaimed.
		/// </summary>
		protected override bool ReadXmlElement(XmlReader reader)
		{
			if (base.ReadXmlElement(reader))
			{
				return true;
			}
			if (ReadDataElement(reader))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Matches one child element by name and loads it into the matching field. Value lists are
		/// read by the chart helper.
		/// </summary>
		private bool ReadDataElement(XmlReader reader)
		{
			if (reader.Name == "XValues")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, xValues);
				return true;
			}
			if (reader.Name == "YValues")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, yValues);
				return true;
			}
			if (reader.Name == "ZValues")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, zValues);
				return true;
			}
			if (reader.Name == "PointBorders")
			{
				// Each attribute adds one entry, in attribute order. The attribute names
				// themselves are not checked, so PointBorder0, PointBorder1 and so on map to
				// positions by their order only.
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter instance = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
					// The list is cleared only when attributes are present. An element with no
					// attributes, as WriteXml produces for an empty list, leaves the current
					// entries in place.
					pointBorders.Clear();
					while (reader.MoveToNextAttribute())
					{
						pointBorders.Add((Line)instance.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			if (reader.Name == "PointFills")
			{
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter instance2 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
					pointFills.Clear();
					while (reader.MoveToNextAttribute())
					{
						pointFills.Add((Fill)instance2.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			if (reader.Name == "PointMarkers")
			{
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter instance3 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
					pointMarkers.Clear();
					while (reader.MoveToNextAttribute())
					{
						pointMarkers.Add((Marker)instance3.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Opens this series' own element. The attributes must be written before any child element
		/// is started, which is why every attribute, this class's and the base class's, comes
		/// before XValues.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("XYZPointSeries");
			ChartHelpers.IValueConverter instance = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter instance2 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter instance3 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
			// Null styles are left out, so that ReadXml finds no attribute for them.
			if (pointBorder != null)
			{
				writer.WriteAttributeString("PointBorder", instance.ToInvariantString(pointBorder));
			}
			if (pointFill != null)
			{
				writer.WriteAttributeString("PointFill", instance2.ToInvariantString(pointFill));
			}
			if (pointMarker != null)
			{
				writer.WriteAttributeString("PointMarker", instance3.ToInvariantString(pointMarker));
			}
			// bool.ToString writes "True" or "False". ReadXml parses these back.
			writer.WriteAttributeString("VaryColors", varyColors.ToString());
			writer.WriteAttributeString("LabelContainsXValue", labelContainsXValue.ToString());
			writer.WriteAttributeString("LabelContainsYValue", labelContainsYValue.ToString());
			writer.WriteAttributeString("LabelContainsZValue", labelContainsZValue.ToString());
			base.WriteXml(writer);
			// Each value list gets its own element, and the items are written under the given
			// child name. An empty list still produces an empty element.
			writer.WriteStartElement("XValues");
			if (xValues != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, xValues, "XValue");
			}
			writer.WriteEndElement();
			writer.WriteStartElement("YValues");
			if (yValues != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, yValues, "YValue");
			}
			writer.WriteEndElement();
			writer.WriteStartElement("ZValues");
			if (zValues != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, zValues, "ZValue");
			}
			writer.WriteEndElement();
			writer.WriteStartElement("PointBorders");
			if (pointBorders != null && pointBorders.Count > 0)
			{
				for (int i = 0; i < pointBorders.Count; i++)
				{
					// The attribute name carries the index. Example: three borders give
					// PointBorder0, PointBorder1 and PointBorder2, read back in that order.
					writer.WriteAttributeString("PointBorder" + i.ToString(), instance.ToInvariantString(pointBorders[i]));
				}
			}
			writer.WriteEndElement();
			writer.WriteStartElement("PointFills");
			if (pointFills != null && pointFills.Count > 0)
			{
				for (int i = 0; i < pointFills.Count; i++)
				{
					writer.WriteAttributeString("PointFill" + i.ToString(), instance2.ToInvariantString(pointFills[i]));
				}
			}
			writer.WriteEndElement();
			writer.WriteStartElement("PointMarkers");
			if (pointMarkers != null && pointMarkers.Count > 0)
			{
				for (int i = 0; i < pointMarkers.Count; i++)
				{
					writer.WriteAttributeString("PointMarker" + i.ToString(), instance3.ToInvariantString(pointMarkers[i]));
				}
			}
			writer.WriteEndElement();
			// Closes the XYZPointSeries element opened at the start.
			writer.WriteEndElement();
		}
	}
}
