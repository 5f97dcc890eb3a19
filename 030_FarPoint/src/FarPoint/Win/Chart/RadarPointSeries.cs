/*
 * Keeps a radar series' data values along with optional per-point border, fill and marker lists
 * and series-wide point style settings, and adds these to what RadarSeries holds. Both
 * constructors hook each collection's Changed event to ItemChanged, so edits inside a collection
 * raise the series' own OnChanged just like the property setters do. Clone goes through the copy
 * constructor. WriteXml writes one RadarPointSeries element: first this class's attributes, then
 * the base attributes, then the child elements Values, CategoryNames, PointBorders, PointFills and
 * PointMarkers. ReadXml reads the attributes, and ReadXmlElement offers each child element to the
 * base before ReadElement matches the five names.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a collection of data values that are rendered as points connected by a radar 
	/// chart line segments.
	/// </summary>
	[
		Serializable(),
		TypeConverter(typeof(GenericTypeConverter<RadarPointSeries>))
	]
	public class RadarPointSeries : RadarSeries, System.ICloneable, IXmlSerializable
	{

		/// <summary>
		/// The data values; Count reports only this list's size, and changes to it are forwarded
		/// through ItemChanged.
		/// </summary>
		private DoubleCollection m_Values;
		/// <summary>
		/// Per-point style lists, written as numbered attributes (pointBorder0, pointBorder1, ...)
		/// and rebuilt in attribute order when read.
		/// </summary>
		private LineCollection m_PointBorders;
		private FillCollection m_PointFills;
		private MarkerCollection m_PointMarkers;
		/// <summary>
		/// Series-wide point styles; they start as null, and WriteXml leaves out the attribute
		/// while a value is null.
		/// </summary>
		private Line m_PointBorder;
		private Fill m_PointFill;
		private Marker m_PointMarker;
		/// <summary>
		/// Kept within 0 to 5 inclusive by the GapDepth setter; starts at 1.5.
		/// </summary>
		private float m_GapDepth;
		private bool m_VaryColors;
		private bool m_LabelContainsValue;

		/// <summary>
		/// A const of a reference type can only be null; these constants feed the DefaultValue
		/// attributes so the designer treats null as the default.
		/// </summary>
		private const Line DefaultPointBorder = null;
		private const Fill DefaultPointFill = null;
		private const Marker DefaultPointMarker = null;
		private const float DefaultGapDepth = 1.5f;
		private const bool DefaultVaryColors = false;
		private const bool DefaultLabelContainsValue = true;

		/// <summary>
		/// Creates a RadarPointSeries instance.
		/// </summary>
		public RadarPointSeries()
		{
			m_Values = new DoubleCollection();
			m_PointBorders = new LineCollection();
			m_PointFills = new FillCollection();
			m_PointMarkers = new MarkerCollection();

			m_PointBorder = DefaultPointBorder;
			m_PointFill = DefaultPointFill;
			m_PointMarker = DefaultPointMarker;
			m_GapDepth = DefaultGapDepth;
			m_VaryColors = DefaultVaryColors;
			m_LabelContainsValue = DefaultLabelContainsValue;

			// Without these subscriptions, adding or removing a value or style would not raise the
			// series' Changed event.
			m_Values.Changed += new System.EventHandler(this.ItemChanged);
			m_PointBorders.Changed += new EventHandler(this.ItemChanged);
			m_PointFills.Changed += new EventHandler(this.ItemChanged);
			m_PointMarkers.Changed += new EventHandler(this.ItemChanged);
		}

		/// <summary>
		/// Copy ctor.
		/// </summary>
		/// <param name="series"></param>
		public RadarPointSeries(RadarPointSeries series)
			: base(series)
		{
			// New collection instances are built from the source's so that the subscriptions below
			// attach to the clone's own collections.
			m_Values = new DoubleCollection(series.m_Values);
			m_PointBorders = new LineCollection(series.m_PointBorders);
			m_PointFills = new FillCollection(series.m_PointFills);
			m_PointMarkers = new MarkerCollection(series.m_PointMarkers);

			// The Line, Fill and Marker references are assigned as they are, so the clone and the
			// source refer to the same objects.
			m_PointBorder = series.m_PointBorder;
			m_PointFill = series.m_PointFill;
			m_PointMarker = series.m_PointMarker;
			m_GapDepth = series.m_GapDepth;
			m_VaryColors = series.m_VaryColors;
			m_LabelContainsValue = series.m_LabelContainsValue;

			// The copy constructor does not chain to the default constructor, so the handlers must
			// be attached again here.
			m_Values.Changed += new System.EventHandler(this.ItemChanged);
			m_PointBorders.Changed += new EventHandler(this.ItemChanged);
			m_PointFills.Changed += new EventHandler(this.ItemChanged);
			m_PointMarkers.Changed += new EventHandler(this.ItemChanged);
		}

		/// <summary>
		/// Creates a copy of the specified <see cref="T:FarPoint.Win.Chart.RadarPointSeries"/>.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Returns a new series built by the copy constructor, including the base state passed
			// through base(series).
			return new RadarPointSeries(this);
		}

		/// <summary>
		/// Gets number of data points assigned through the 
		/// <see cref="P:FarPoint.Win.Chart.RadarPointSeries.Values"/> property.
		/// </summary>
		[
			Browsable(false),
			FpCategory("Category_Data"),
			ResourceKey("Count")
		]
		public override int Count
		{
			get
			{
				// Per-point style lists are not counted; a series with 3 values and 5 borders
				// reports 3.
				return m_Values.Count;
			}
		}

		/// <summary>
		/// Gets the collection of series data values.
		/// </summary>
		[
			FpCategory("Category_Data"),
			ResourceKey("Series_Values"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DoubleCollection Values
		{
			get
			{
				// There is no setter, so the instance created in the constructor stays the one
				// whose Changed event is hooked.
				return m_Values;
			}
		}

		/// <summary>
		/// Gets the collection that specifies radar chart line properties for each data point.
		/// </summary>
		[
			FpCategory("Category_Appearance"),
			ResourceKey("Series_PointBorders"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public LineCollection PointBorders
		{
			get
			{
				return m_PointBorders;
			}
		}

		/// <summary>
		/// Gets the collection that specifies radar chart point properties for each data point.
		/// </summary>
		[
			FpCategory("Category_Appearance"),
			ResourceKey("Series_PointFills"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public FillCollection PointFills
		{
			get
			{
				return m_PointFills;
			}
		}

		/// <summary>
		/// Gets the collection that specifies marker properties for each data point.
		/// </summary>
		[
			FpCategory("Category_Appearance"),
			ResourceKey("Series_PointMarkers"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public MarkerCollection PointMarkers
		{
			get
			{
				return m_PointMarkers;
			}
		}

		/// <summary>
		/// Gets or sets the radar chart line properties.
		/// </summary>
		[
			FpCategory("Category_Appearance"),
			DefaultValue(DefaultPointBorder),
			ResourceKey("PointBorder")			
		]
		public Line PointBorder
		{
			get
			{
				return m_PointBorder;
			}
			set
			{
				// OnChanged runs only when the value differs, so assigning the current value again
				// raises no event.
				if (m_PointBorder != value)
				{
					m_PointBorder = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the background fill properties.
		/// </summary>
		[
			FpCategory("Category_Appearance"),
			DefaultValue(DefaultPointFill),
			ResourceKey("PointFill")			
		]
		public Fill PointFill
		{
			get
			{
				return m_PointFill;
			}
			set
			{
				if (m_PointFill != value)
				{
					m_PointFill = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the shape, size, and color attributes of a series marker.
		/// </summary>
		[
			FpCategory("Category_Appearance"),
			DefaultValue(DefaultPointMarker),
			ResourceKey("PointMarker")
		]
		public Marker PointMarker
		{
			get
			{
				return m_PointMarker;
			}
			set
			{
				if (m_PointMarker != value)
				{
					m_PointMarker = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets gap depth of a specified band of points.
		/// </summary>
		[
			FpCategory("Category_Appearance"),
			DefaultValue(DefaultGapDepth),
			ResourceKey("GapDepth")
		]
		public float GapDepth
		{
			get
			{
				return m_GapDepth;
			}
			set
			{
				if (m_GapDepth != value)
				{
					// For example, 0 and 5 are accepted, while -0.5 or 5.1 throws; NaN differs
					// from any current value, fails both comparisons and also throws.
					if (0 <= value && value <= 5)
					{
						m_GapDepth = value;
						this.OnChanged(EventArgs.Empty);
					}
					else
					{
						throw new System.ArgumentOutOfRangeException("value");
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies if a different color should be used for each data point.
		/// </summary>
		[
			FpCategory("Category_Appearance"),
			DefaultValue(DefaultVaryColors),
			ResourceKey("VaryColors")
		]
		public bool VaryColors
		{
			get
			{
				return m_VaryColors;
			}
			set
			{
				if (m_VaryColors != value)
				{
					m_VaryColors = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the data point value is included in the data series points labels.
		/// </summary>
		[
			FpCategory("Category_Labels"),
			DefaultValue(DefaultLabelContainsValue),
			ResourceKey("Series_LabelContainsValue")
		]
		public bool LabelContainsValue
		{
			get
			{
				return m_LabelContainsValue;
			}
			set
			{
				if (m_LabelContainsValue != value)
				{
					m_LabelContainsValue = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Forwards any collection change as a series change; which collection fired is not passed
		/// on.
		/// </summary>
		private void ItemChanged(object sender, EventArgs e)
		{
			this.OnChanged(EventArgs.Empty);
		}

		#region XML Serialization methods.

		/// <summary>
		/// Returning null is the usual IXmlSerializable answer when no schema is supplied.
		/// </summary>
		public override XmlSchema GetSchema()
		{
			return null;
		}

		public override void ReadXml(XmlReader reader)
		{
			// The converters turn Line, Fill, Marker and float values into invariant strings and
			// back, matching those used in WriteXml.
			ChartHelpers.IValueConverter ht = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter htFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter htMarker = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
			ChartHelpers.IValueConverter htInt = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
		
			// The fields are assigned directly rather than through the setters, so no Changed
			// event is raised for each attribute. WriteXml leaves out these three attributes when
			// the value is null, so GetAttribute returns null for them here.
			m_PointBorder = (Line)ht.FromInvariantString(reader.GetAttribute("PointBorder"));
			m_PointFill = (Fill)htFill.FromInvariantString(reader.GetAttribute("PointFill"));
			m_PointMarker = (Marker)htMarker.FromInvariantString(reader.GetAttribute("PointMarker"));
			m_GapDepth = (float)htInt.FromInvariantString(reader.GetAttribute("GapDepth"));
			// bool.Parse throws on a missing attribute, so VaryColors and LabelContainsValue must
			// be present; WriteXml always writes them as "True" or "False".
			m_VaryColors = bool.Parse(reader.GetAttribute("VaryColors"));
			m_LabelContainsValue = bool.Parse(reader.GetAttribute("LabelContainsValue"));
			// Called after this class's attributes are read, so RadarSeries then reads YAxisId and
			// LabelContainsCategoryName from the same element.
			base.ReadXml(reader);
		}

		protected override bool ReadXmlElement(XmlReader reader)
		{
			// The base class gets the first chance at each element; only names it does not claim
			// reach ReadElement.
			if (base.ReadXmlElement(reader))
			{
				return true;
			}
			if (ReadElement(reader))
			{
				return true;
			}
			return false;
		}

		private bool ReadElement(XmlReader reader)
		{
			// Dispatches on the current element name; returns false for any name it does not
			// handle.
			if (reader.Name == "Values")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, this.Values);
				return true;
			}
			else if (reader.Name == "CategoryNames")
			{
				// CategoryNames belongs to RadarSeries but is read and written by this class,
				// which matches WriteXml.
				ChartHelpers.ReadStringCollectionXml(reader, CategoryNames);
				return true;
			}
			else if (reader.Name == "PointBorders")
			{
				// An empty PointBorders element, which WriteXml writes when the list is empty,
				// leaves the current list untouched because Clear runs only when attributes exist.
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter htLine = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
					PointBorders.Clear();
					// Attribute names are ignored; items are added in document order, so
					// pointBorder0 and pointBorder1 become indexes 0 and 1.
					while (reader.MoveToNextAttribute())
					{
						// On an attribute node, ReadContentAsString returns that attribute's
						// value.
						PointBorders.Add((Line)htLine.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			else if (reader.Name == "PointFills")
			{
				// The fills are read the same way as PointBorders: cleared only when attributes
				// exist, then refilled in attribute order.
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter htFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
					PointFills.Clear();
					while (reader.MoveToNextAttribute())
					{
						PointFills.Add((Fill)htFill.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			else if (reader.Name == "PointMarkers")
			{
				// The markers follow the same pattern, each attribute value being converted with
				// the Marker converter.
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter htMarker = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
					PointMarkers.Clear();
					while (reader.MoveToNextAttribute())
					{
						PointMarkers.Add((Marker)htMarker.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			return false;
		}

		public override void WriteXml(XmlWriter writer)
		{
			// Everything, including the base attributes, goes inside this element, which the final
			// WriteEndElement closes.
			writer.WriteStartElement("RadarPointSeries");

			ChartHelpers.IValueConverter ht = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter htFill = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter htMarker = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Marker));
			ChartHelpers.IValueConverter htFloat = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
		
			// The null checks here pair with ReadXml, which receives null for the attributes that
			// are left out.
			if (m_PointBorder != null)
			{
				writer.WriteAttributeString("PointBorder", ht.ToInvariantString(m_PointBorder));
			}
			if (m_PointFill != null)
			{
				writer.WriteAttributeString("PointFill", htFill.ToInvariantString(m_PointFill));
			}
			if (m_PointMarker != null)
			{
				writer.WriteAttributeString("PointMarker", htMarker.ToInvariantString(m_PointMarker));
			}
			// These three are always written; GapDepth uses the invariant float form so it reads
			// back the same way under any culture.
			writer.WriteAttributeString("GapDepth", htFloat.ToInvariantString(m_GapDepth));
			writer.WriteAttributeString("VaryColors", m_VaryColors.ToString());
			writer.WriteAttributeString("LabelContainsValue", m_LabelContainsValue.ToString());

			// The base attributes must be written before the first child element, because an
			// XmlWriter cannot add attributes to an element once content has started.
			base.WriteXml(writer);

			// Values and CategoryNames are always written, even when empty, so a reader always
			// finds the element.
			writer.WriteStartElement("Values");
			if (m_Values != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, m_Values, "value");
			}
			writer.WriteEndElement();

			writer.WriteStartElement("CategoryNames");
			if (CategoryNames != null)
			{
				ChartHelpers.WriteStringCollectionXml(writer, CategoryNames, "categoryName");
			}
			writer.WriteEndElement();

			writer.WriteStartElement("PointBorders");
			if (m_PointBorders != null && m_PointBorders.Count > 0)
			{
				for (int i = 0; i < m_PointBorders.Count; i++)
				{
					// Each entry becomes an attribute named by its index; for example, three
					// borders give pointBorder0, pointBorder1 and pointBorder2.
					writer.WriteAttributeString("pointBorder" + i.ToString(), ht.ToInvariantString(m_PointBorders[i]));
				}
			}
			writer.WriteEndElement();

			writer.WriteStartElement("PointFills");
			if (m_PointFills != null && m_PointFills.Count > 0)
			{
				for (int i = 0; i < m_PointFills.Count; i++)
				{
					writer.WriteAttributeString("pointFill" + i.ToString(), htFill.ToInvariantString(m_PointFills[i]));
				}
			}
			writer.WriteEndElement();

			writer.WriteStartElement("PointMarkers");
			if (m_PointMarkers != null && m_PointMarkers.Count > 0)
			{
				for (int i = 0; i < m_PointMarkers.Count; i++)
				{
					writer.WriteAttributeString("pointMarker" + i.ToString(), htMarker.ToInvariantString(m_PointMarkers[i]));
				}
			}
			writer.WriteEndElement();

			// Closes the RadarPointSeries element opened at the start of WriteXml.
			writer.WriteEndElement();
		}

		#endregion
	}
}
