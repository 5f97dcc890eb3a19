/*
 * Holds the data and styling of a waterfall chart series: a list of double values, category names,
 * a set of point indexes marked as totals, and border and fill styles for the whole series, for
 * each point, and for increase, decrease and total bars. Each style or flag setter that stores a
 * field here, and the Changed event of each owned collection, ends in OnChanged, so any edit
 * raises one change notice. Totals are kept twice, as a list of indexes and as comma-separated
 * text, and SetTotals and SetTotal keep both in step. The series is saved and loaded through XML
 * and through ISerializable, and each load path attaches the change handlers to the collections it
 * creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
namespace FarPoint.Win.Chart
{
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<WaterfallSeries>))]
	[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.LabelAreaWaterfallSeriesCodeDomSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class WaterfallSeries : YSeries, ICloneable, IXmlSerializable, ICategorySeriesData, IChartDataHost, ISerializable
	{
		/// <summary>
		/// These defaults match what the parameterless constructor assigns and what the
		/// DefaultValue attributes on the matching properties declare.
		/// </summary>
		private const Line DefaultBorder = null;
		private const Fill DefaultFill = null;
		private const float DefaultGapWidth = 0.5f;
		private const bool DefaultLabelContainsValue = true;
		private const bool DefaultShowConnector = true;
		private const bool DefaultLabelVisible = true;
		private DoubleCollection values;
		/// <summary>
		/// Indexes of the points drawn as totals; _totals holds the same set as comma-separated
		/// text, which WriteXml writes as the SubTotal attribute.
		/// </summary>
		private List<int> totals;
		private string _totals;
		private bool showConnector;
		private Line border;
		private Fill fill;
		private LineCollection borders;
		private FillCollection fills;
		private float gapWidth;
		private bool labelContainsValue;
		/// <summary>
		/// Styles for increase, decrease and total bars; they stay null until set through a
		/// property, ReadXml or deserialization, and WriteXml writes each one only when it is
		/// non-null.
		/// </summary>
		private Line incborder;
		private Fill incfill;
		private Line decborder;
		private Fill decfill;
		private Line totalborder;
		private Fill totalfill;

		/// <summary>
		/// Creates empty collections and subscribes to their Changed events before any data
		/// arrives, so later edits to values, category names, borders or fills all raise OnChanged.
		/// </summary>
		public WaterfallSeries()
		{
			categoryData = new EnhanceStringCollection();
			values = new PaddedDoubleCollection();
			border = null;
			fill = null;
			borders = new LineCollection();
			fills = new FillCollection();
			showConnector = true;
			totals = new List<int>();
			gapWidth = 0.5f;
			CategoryNames.Changed += OnValueChanged;
			labelContainsValue = true;
			values.Changed += OnValueChanged;
			borders.Changed += delegate(object a, EventArgs b)
			{
				this.OnChanged(EventArgs.Empty);
			};
			fills.Changed += delegate(object a, EventArgs b)
			{
				this.OnChanged(EventArgs.Empty);
			};
			LabelVisible = true;
		}

		/// <summary>
		/// Values, borders, fills, category names and the totals list are built as new collections,
		/// so adding or removing items on the copy leaves the source unchanged, while the single
		/// Line and Fill styles are assigned by reference and shared.
		/// </summary>
		public WaterfallSeries(WaterfallSeries series)
			: base(series)
		{
			values = new PaddedDoubleCollection(series.values);
			border = series.Border;
			fill = series.Fill;
			borders = new LineCollection(series.Borders);
			fills = new FillCollection(series.Fills);
			showConnector = series.ShowConnectorLine;
			totals = new List<int>();
			for (int i = 0; i < series.totals.Count; i++)
			{
				totals.Add(series.totals[i]);
			}
			_totals = series._totals;
			incborder = series.incborder;
			decborder = series.decborder;
			incfill = series.incfill;
			decfill = series.decfill;
			totalborder = series.totalborder;
			totalfill = series.totalfill;
			gapWidth = series.gapWidth;
			labelContainsValue = series.labelContainsValue;
			categoryData = new EnhanceStringCollection(series.categoryData);
			// The new collections get their own handlers here; without them, edits on the copy
			// would not raise OnChanged.
			CategoryNames.Changed += OnValueChanged;
			values.Changed += OnValueChanged;
			borders.Changed += delegate(object sender, EventArgs a)
			{
				this.OnChanged(EventArgs.Empty);
			};
			fills.Changed += delegate(object sender, EventArgs a)
			{
				this.OnChanged(EventArgs.Empty);
			};
			LabelVisible = series.LabelVisible;
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(true)]
		[ResourceKey("Series_LabelVisible")]
		public override bool LabelVisible
		{
			get
			{
				return base.LabelVisible;
			}
			set
			{
				base.LabelVisible = value;
			}
		}

		/// <summary>
		/// Delegates to the copy constructor, so the clone has its own collections and its own
		/// change wiring.
		/// </summary>
		public object Clone()
		{
			return new WaterfallSeries(this);
		}

		[FpCategory("Category_Data")]
		[ResourceKey("Count")]
		[Browsable(false)]
		public override int Count
		{
			get
			{
				// Values and category names can differ in length; for example 5 values and 7 names
				// give a count of 7.
				return Math.Max(values.Count, CategoryNames.Count);
			}
		}

		[ResourceKey("Series_Values")]
		[FpCategory("Category_Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection Values
		{
			get
			{
				return values;
			}
		}

		/// <summary>
		/// A null or empty string returns at once and leaves both the list and the text unchanged.
		/// Otherwise the text is stored as given and the list is rebuilt from the parts that parse
		/// as integers. For example "1, 3,x,5" yields 1, 3 and 5, because int.TryParse accepts the
		/// padded " 3" and skips "x", while the stored text still holds "x". Duplicate indexes are
		/// kept.
		/// </summary>
		public void SetTotals(string totals)
		{
			if (string.IsNullOrEmpty((totals)))
			{
				return;
			}
			this._totals = totals;
			string[] tots = totals.Split(',');
			this.totals.Clear();
			for (int i = 0; i < tots.Length; i++)
			{
				int index = 0;
				if (int.TryParse(tots[i], out index))
				{
					this.totals.Add(index);
				}
			}
			OnChanged(EventArgs.Empty);
		}

		internal string GetTotalsText()
		{
			return _totals;
		}

		public bool IsTotal(int index)
		{
			// A linear search over the index list, so its cost grows with the number of totals.
			return totals.Contains(index);
		}

		/// <summary>
		/// Adding an index already present leaves the list as it is, and removing deletes only its
		/// first occurrence. The text is then rebuilt from the list, so after SetTotals("2,x") a
		/// call to SetTotal(4, true) sets the text to "2,4". OnChanged is raised even when the list
		/// did not change.
		/// </summary>
		public void SetTotal(int index, bool isTotal)
		{
			if (isTotal && !totals.Contains(index))
			{
				totals.Add(index);
			}
			else if (!isTotal)
			{
				totals.Remove(index);
			}
			_totals = string.Join(",", totals);
			OnChanged(EventArgs.Empty);
		}

		[FpCategory("Category_Appearance")]
		[DefaultValue(null)]
		[ResourceKey("BarBorder")]
		public Line Border
		{
			get
			{
				return border;
			}
			set
			{
				// OnChanged is raised only when the new value differs from the current one by the
				// != operator; the other style setters below follow the same pattern.
				if (border != value)
				{
					border = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The style for bars at indexes marked as totals; it is hidden from the property grid and
		/// shown only in advanced editor views.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public FarPoint.Win.Chart.Line TotalBorder
		{
			get
			{
				return totalborder;
			}
			set
			{
				if (totalborder != value)
				{
					totalborder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public Line IncreaseBorder
		{
			get
			{
				return incborder;
			}
			set
			{
				if (incborder != value)
				{
					incborder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public Line DecreaseBorder
		{
			get
			{
				return decborder;
			}
			set
			{
				if (decborder != value)
				{
					decborder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Appearance")]
		[DefaultValue(null)]
		[ResourceKey("BarFill")]
		public Fill Fill
		{
			get
			{
				return fill;
			}
			set
			{
				if (fill != value)
				{
					fill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public Fill TotalFill
		{
			get
			{
				return totalfill;
			}
			set
			{
				if (totalfill != value)
				{
					totalfill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public Fill IncreaseFill
		{
			get
			{
				return incfill;
			}
			set
			{
				if (incfill != value)
				{
					incfill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public Fill DecreaseFill
		{
			get
			{
				return decfill;
			}
			set
			{
				if (decfill != value)
				{
					decfill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Per-point border styles. The collection itself is never replaced except during load, and
		/// edits to it raise OnChanged through the handler attached in each constructor.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(null)]
		[ResourceKey("Series_BarBorders")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineCollection Borders
		{
			get
			{
				return borders;
			}
		}

		[FpCategory("Category_Appearance")]
		[DefaultValue(null)]
		[ResourceKey("Series_BarFills")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FillCollection Fills
		{
			get
			{
				return fills;
			}
		}

		[FpCategory("Category_Appearance")]
		[DefaultValue(true)]
		[ResourceKey("ShowConnector")]
		public bool ShowConnectorLine
		{
			get
			{
				return showConnector;
			}
			set
			{
				if (showConnector != value)
				{
					showConnector = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Appearance")]
		[DefaultValue(0.5f)]
		[ResourceKey("GapWidth")]
		public float GapWidth
		{
			get
			{
				return gapWidth;
			}
			set
			{
				// Assigning the current value skips the range check. Any other value must lie
				// between 0 and 5 inclusive: 0 and 5 are accepted, while 5.5 or -0.1 throw
				// ArgumentOutOfRangeException and leave the field unchanged.
				if (gapWidth != value)
				{
					if (!(0.0f <= value && value <= 5.0f))
					{
						throw new ArgumentOutOfRangeException("value");
					}
					gapWidth = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		[FpCategory("Category_Labels")]
		[DefaultValue(true)]
		[ResourceKey("Series_LabelContainsValue")]
		public bool LabelContainsValue
		{
			get
			{
				return labelContainsValue;
			}
			set
			{
				if (labelContainsValue != value)
				{
					labelContainsValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Lets collection Changed events, whose arguments are ignored, forward into OnChanged with
		/// empty arguments.
		/// </summary>
		private void OnValueChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// The explicit interface members expose category names and values as IDataSourceHolder for
		/// code that handles category series in general.
		/// </summary>
		IDataSourceHolder ICategorySeriesData.CategoryNames
		{
			get { return this.CategoryNames; }
		}

		IDataSourceHolder ICategorySeriesData.Values
		{
			get { return this.values; }
		}

		BorderStyleKind ICategorySeriesData.ChartType
		{
			get
			{
				return BorderStyleKind.Raised;
			}
		}

		public override XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Attributes are read while the reader is still on the element's start tag, before
		/// base.ReadXml is called. Border and Fill go through their properties and may raise
		/// OnChanged. The other styles, GapWidth and both flags are written straight to fields, so
		/// the 0 to 5 range check is bypassed. bool.Parse throws if LabelContainsValue or
		/// ShowConnector is missing. An absent or empty SubTotal leaves the totals unchanged,
		/// because SetTotals returns early.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			ChartHelpers.IValueConverter doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));
			Border = (Line)lineConverter.FromInvariantString(reader.GetAttribute("Border"));
			Fill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("Fill"));
			incfill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("incFill"));
			decfill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("decFill"));
			totalfill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("totalFill"));
			incborder = (Line)lineConverter.FromInvariantString(reader.GetAttribute("incBorder"));
			decborder = (Line)lineConverter.FromInvariantString(reader.GetAttribute("decBorder"));
			totalborder = (Line)lineConverter.FromInvariantString(reader.GetAttribute("totalBorder"));
			gapWidth = (float)floatConverter.FromInvariantString(reader.GetAttribute("GapWidth"));
			labelContainsValue = bool.Parse(reader.GetAttribute("LabelContainsValue"));
			showConnector = bool.Parse(reader.GetAttribute("ShowConnector"));
			string totals = reader.GetAttribute("SubTotal");
			SetTotals(totals);
			base.ReadXml(reader);
		}

		protected override bool ReadXmlElement(XmlReader reader)
		{
			// The base class handles an element first, and this class handles only what the base
			// does not; false tells the caller the element is unknown.
			if (base.ReadXmlElement(reader))
			{
				return true;
			}
			if (ReadElementInternal(reader))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Values and CategoryNames are filled in place by ChartHelpers, so their change handlers
		/// stay attached. For Borders and Fills, each attribute holds one style and is added in
		/// attribute order, whatever its name. The list is cleared only when the element has
		/// attributes, so an empty element keeps any existing entries.
		/// </summary>
		private bool ReadElementInternal(XmlReader reader)
		{
			if (reader.Name == "Values")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, values);
				return true;
			}
			else if (reader.Name == "CategoryNames")
			{
				ChartHelpers.ReadStringCollectionXml(reader, CategoryNames);
				return true;
			}
			else if (reader.Name == "Borders")
			{
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
					borders.Clear();
					while (reader.MoveToNextAttribute())
					{
						borders.Add((Line)lineConverter.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			else if (reader.Name == "Fills")
			{
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
					fills.Clear();
					while (reader.MoveToNextAttribute())
					{
						fills.Add((Fill)fillConverter.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			return false;
		}

		public override void WriteXml(XmlWriter writer)
		{
			// Writes its own wrapping element. All attributes must come before base.WriteXml and
			// the child elements, because XmlWriter cannot add attributes once content has been
			// written.
			writer.WriteStartElement("WaterfallSeries");
			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			ChartHelpers.IValueConverter doubleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));
			if (Border != null)
			{
				writer.WriteAttributeString("Border", lineConverter.ToInvariantString(Border));
			}
			if (Fill != null)
			{
				writer.WriteAttributeString("Fill", fillConverter.ToInvariantString(Fill));
			}
			if (totalfill != null)
			{
				writer.WriteAttributeString("totalFill", fillConverter.ToInvariantString(totalfill));
			}
			if (incfill != null)
			{
				writer.WriteAttributeString("incFill", fillConverter.ToInvariantString(incfill));
			}
			if (decfill != null)
			{
				writer.WriteAttributeString("decFill", fillConverter.ToInvariantString(decfill));
			}
			if (totalborder != null)
			{
				writer.WriteAttributeString("totalBorder", lineConverter.ToInvariantString(totalborder));
			}
			if (incborder != null)
			{
				writer.WriteAttributeString("incBorder", lineConverter.ToInvariantString(incborder));
			}
			if (decborder != null)
			{
				writer.WriteAttributeString("decBorder", lineConverter.ToInvariantString(decborder));
			}
			writer.WriteAttributeString("GapWidth", floatConverter.ToInvariantString(gapWidth));
			// bool.ToString writes "True" or "False", which bool.Parse in ReadXml accepts back.
			writer.WriteAttributeString("LabelContainsValue", labelContainsValue.ToString());
			writer.WriteAttributeString("ShowConnector", showConnector.ToString());
			// When no totals text was ever set this is null, which writes an empty attribute, and
			// SetTotals ignores an empty attribute on read.
			writer.WriteAttributeString("SubTotal", GetTotalsText());
			base.WriteXml(writer);
			// Values, CategoryNames, Fills and Borders are always written as elements, even when
			// empty, in the order that ReadElementInternal recognizes by name.
			writer.WriteStartElement("Values");
			if (values != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, values, "value");
			}
			writer.WriteEndElement();
			writer.WriteStartElement("CategoryNames");
			if (CategoryNames != null)
			{
				ChartHelpers.WriteStringCollectionXml(writer, CategoryNames, "categoryName");
			}
			writer.WriteEndElement();
			writer.WriteStartElement("Fills");
			if (fills != null && fills.Count > 0)
			{
				for (int i = 0; i < fills.Count; i++)
				{
					// Fill0, Fill1 and so on only keep the attribute names distinct; the reader
					// uses attribute order, not these names.
					writer.WriteAttributeString("Fill" + i.ToString(), fillConverter.ToInvariantString(fills[i]));
				}
			}
			writer.WriteEndElement();
			writer.WriteStartElement("Borders");
			if (borders != null && borders.Count > 0)
			{
				for (int i = 0; i < borders.Count; i++)
				{
					writer.WriteAttributeString("Border" + i.ToString(), lineConverter.ToInvariantString(borders[i]));
				}
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <exclude/>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Borders and fills are copied into arrays and totals are stored as int[], and the
			// deserializing constructor rebuilds the collections from these.
			base.GetObjectData(info, context);
			info.AddValue("showConnector", showConnector);
			info.AddValue("Values", values);
			info.AddValue("Border", border);
			Line[] lines = new Line[borders.Count];
			borders.CopyTo(lines, 0);
			info.AddValue("Borders", lines);
			info.AddValue("Fill", fill);
			info.AddValue("totalFill", totalfill);
			info.AddValue("incFill", incfill);
			info.AddValue("decFill", decfill);
			info.AddValue("totalBorder", totalborder);
			info.AddValue("incBorder", incborder);
			info.AddValue("decBorder", decborder);
			Fill[] fillarray = new Fill[fills.Count];
			fills.CopyTo(fillarray, 0);
			info.AddValue("gapWidth", gapWidth);
			info.AddValue("Fills", fillarray);
			info.AddValue("LabelContainsValue", labelContainsValue);
			info.AddValue("totals", totals.ToArray());
		}
		/// <summary>
		/// Events are rewired to the deserialized collections here, so changes to Values,
		/// CategoryNames, Borders or Fills on such an instance raise OnChanged.
		/// </summary>
		internal WaterfallSeries(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			showConnector = (bool)info.GetValue("showConnector", typeof(bool));
			categoryData = (StringCollection)info.GetValue("CategoryNames", typeof(StringCollection));
			values = (DoubleCollection)info.GetValue("Values", typeof(DoubleCollection));
			border = (Line)info.GetValue("Border", typeof(Line));
			Line[] lines = (Line[])info.GetValue("Borders", typeof(Line[]));
			// New collections are built from the stored arrays rather than kept as the arrays
			// themselves, so that change events can be attached below.
			borders = new LineCollection();
			borders.AddRange(lines);
			fill = (Fill)info.GetValue("Fill", typeof(Fill));
			incfill = (Fill)info.GetValue("incFill", typeof(Fill));
			decfill = (Fill)info.GetValue("decFill", typeof(Fill));
			totalfill = (Fill)info.GetValue("totalFill", typeof(Fill));
			incborder = (Line)info.GetValue("incBorder", typeof(Line));
			decborder = (Line)info.GetValue("decBorder", typeof(Line));
			totalborder = (Line)info.GetValue("totalBorder", typeof(Line));
			Fill[] fillarray = (Fill[])info.GetValue("Fills", typeof(Fill[]));
			gapWidth = (float)info.GetValue("gapWidth", typeof(float));
			fills = new FillCollection();
			fills.AddRange(fillarray);
			CategoryNames.Changed += OnValueChanged;
			values.Changed += OnValueChanged;
			borders.Changed += delegate(object sender, EventArgs a)
			{
				this.OnChanged(EventArgs.Empty);
			};
			fills.Changed += delegate(object sender, EventArgs a)
			{
				this.OnChanged(EventArgs.Empty);
			};
			// This goes through the property while the field still holds false, so a stored true
			// value raises OnChanged during construction.
			LabelContainsValue = (bool)info.GetValue("LabelContainsValue", typeof(bool));
			int[] tots = (int[])info.GetValue("totals", typeof(int[]));
			this.totals = new List<int>();
			// A missing totals array leaves the list empty instead of throwing.
			if (tots != null)
			{
				for (int i = 0; i < tots.Length; i++)
				{
					this.totals.Add(tots[i]);
				}
			}
		}

		/// <summary>
		/// The text direction check is passed on to the base class helper.
		/// </summary>
		internal override void ValidateLabelTextDirection(TextDirection direction)
		{
			base.CheckLabelTextDirection(direction);
		}

		/// <summary>
		/// The rotation angle check at the given index is passed on to CheckLabelRotationAngle.
		/// </summary>
		internal override void ValidateLabelRotationAngle(int index)
		{
			CheckLabelRotationAngle(index);
		}
	}
}
