/*
 * Holds the data and appearance settings of an XY line series: paired X and Y value lists,
 * per-point and per-line style collections, single fallback styles, and options such as gap depth,
 * smoothing and label content. Every collection's Changed event and every property setter funnel
 * into the inherited OnChanged, so any edit reaches the series' listeners as one change
 * notification. Cloning goes through the copy constructor, which builds fresh collections and
 * re-attaches the handlers. XML round trips write scalar settings as attributes of an XYLineSeries
 * element and each collection as a child element; ReadXml takes the attributes, and the base
 * reader hands child elements back through ReadXmlElement.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace FarPoint.Win.Chart
{
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<XYLineSeries>))]
	public class XYLineSeries : XYSeries, System.ICloneable, IXmlSerializable
	{
    /// <summary>
    /// Constants of a reference type can only be null. They give the DefaultValue attributes below
    /// a compile-time value, so the designer treats an unset border, fill or marker as the default
    /// and skips serializing it.
    /// </summary>
    private const Line DefaultLineBorder = null;
    private const Fill DefaultLineFill = null;
    private const Line DefaultPointBorder = null;
    private const Fill DefaultPointFill = null;
    private const Marker DefaultPointMarker = null;
    /// <summary>
    /// The default sits inside the 0 to 5 range that the GapDepth setter enforces.
    /// </summary>
    private const float DefaultGapDepth = 1.5f;
    private const bool DefaultSmoothedLine = false;
    private const bool DefaultVaryColors = false;
    private const bool DefaultLabelContainsXValue = true;
    private const bool DefaultLabelContainsYValue = true;
    /// <summary>
    /// Both constructors replace the null collections before anything else can touch them, and the
    /// collection instances are never swapped afterwards, so their Changed handlers stay attached.
    /// The single style fields stay null until assigned.
    /// </summary>
    private DoubleCollection xValues = null;
    private DoubleCollection yValues = null;
    private LineCollection lineBorders = null;
    private FillCollection lineFills = null;
    private LineCollection pointBorders = null;
    private FillCollection pointFills = null;
    private MarkerCollection pointMarkers = null;
    private Line lineBorder = null;
    private Fill lineFill = null;
    private Line pointBorder = null;
    private Fill pointFill = null;
    private Marker pointMarker = null;
    private float gapDepth = DefaultGapDepth;
    private bool smoothedLine = DefaultSmoothedLine;
    private bool varyColors = DefaultVaryColors;
    private bool labelContainsXValue = DefaultLabelContainsXValue;
    private bool labelContainsYValue = DefaultLabelContainsYValue;

    /// <summary>
    /// Creates empty collections and subscribes to each one, so adding, removing or editing a value
    /// or style raises Changed on the series itself.
    /// </summary>
    public XYLineSeries()
		{
			this.xValues = new DoubleCollection();
      this.yValues = new DoubleCollection();
      this.lineBorders = new LineCollection();
      this.lineFills = new FillCollection();
      this.pointBorders = new LineCollection();
      this.pointFills = new FillCollection();
      this.pointMarkers = new MarkerCollection();
      this.xValues.Changed += new EventHandler(this.OnXValuesChanged);
      this.yValues.Changed += new EventHandler(this.OnYValuesChanged);
      this.lineBorders.Changed += new EventHandler(this.OnLineBordersChanged);
      this.lineFills.Changed += new EventHandler(this.OnLineFillsChanged);
      this.pointBorders.Changed += new EventHandler(this.OnPointBordersChanged);
      this.pointFills.Changed += new EventHandler(this.OnPointFillsChanged);
      this.pointMarkers.Changed += new EventHandler(this.OnPointMarkersChanged);
    }

    /// <summary>
    /// Each collection is rebuilt as a new instance from the source's collection, so later adds or
    /// removes on the copy do not alter the source's lists.
    /// </summary>
    public XYLineSeries(XYLineSeries series)
      : base(series)
    {
      this.xValues = new DoubleCollection(series.xValues);
      this.yValues = new DoubleCollection(series.yValues);
      this.lineBorders = new LineCollection(series.lineBorders);
      this.lineFills = new FillCollection(series.lineFills);
      this.pointBorders = new LineCollection(series.pointBorders);
      this.pointFills = new FillCollection(series.pointFills);
      this.pointMarkers = new MarkerCollection(series.pointMarkers);
      // Line, Fill and Marker are reference types, so these assignments make the copy and the
      // source hold the very same style objects.
      this.lineBorder = series.lineBorder;
      this.lineFill = series.lineFill;
      this.pointBorder = series.pointBorder;
      this.pointFill = series.pointFill;
      this.pointMarker = series.pointMarker;
      this.gapDepth = series.gapDepth;
      this.smoothedLine = series.smoothedLine;
      this.varyColors = series.varyColors;
      this.labelContainsXValue = series.labelContainsXValue;
      this.labelContainsYValue = series.labelContainsYValue;
      // Handlers go on the new collections only, so edits to the copy's lists notify the copy and
      // never the source series.
      this.xValues.Changed += new EventHandler(this.OnXValuesChanged);
      this.yValues.Changed += new EventHandler(this.OnYValuesChanged);
      this.lineBorders.Changed += new EventHandler(this.OnLineBordersChanged);
      this.lineFills.Changed += new EventHandler(this.OnLineFillsChanged);
      this.pointBorders.Changed += new EventHandler(this.OnPointBordersChanged);
      this.pointFills.Changed += new EventHandler(this.OnPointFillsChanged);
      this.pointMarkers.Changed += new EventHandler(this.OnPointMarkersChanged);
    }

    /// <summary>
    /// Delegates to the copy constructor, so a clone gets its own collections and the same shared
    /// single style objects.
    /// </summary>
    public object Clone() => new XYLineSeries(this);

    internal override int ErrorBarCapacity => 2;

    [Browsable(false)]
    [FpCategoryAttribute("Category_Data")]
    [ResourceKey("Count")]
    public override int Count => this.xValues.Count <= 0 ? this.yValues.Count : Math.Min(this.xValues.Count, this.yValues.Count);

    /// <summary>
    /// The collection is exposed without a setter; callers edit it in place, and Content visibility
    /// makes the designer serialize its items rather than the property.
    /// </summary>
    [FpCategoryAttribute("Category_Data")]
    [ResourceKey("Series_XValues")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public DoubleCollection XValues => this.xValues;

    [FpCategoryAttribute("Category_Data")]
    [ResourceKey("Series_YValues")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public DoubleCollection YValues => this.yValues;

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("Series_LineBorders")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public LineCollection LineBorders => this.lineBorders;

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("Series_LineFills")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public FillCollection LineFills => this.lineFills;

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("Series_PointBorders")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public LineCollection PointBorders => this.pointBorders;

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("Series_PointFills")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public FillCollection PointFills => this.pointFills;

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("Series_PointMarkers")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public MarkerCollection PointMarkers => this.pointMarkers;

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("LineBorder")]
    [DefaultValue(DefaultLineBorder)]
    public Line LineBorder
    {
      get => this.lineBorder;
      set
      {
        // Only a different instance counts as a change. Assigning an equal but distinct object
        // still stores it and raises Changed, while re-assigning the same object does nothing. The
        // same rule holds for the other style setters.
        if (ReferenceEquals(this.lineBorder, value))
          return;
        this.lineBorder = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("LineFill")]
    [DefaultValue(DefaultLineFill)]
    public Fill LineFill
    {
      get => this.lineFill;
      set
      {
        if (ReferenceEquals(this.lineFill, value))
          return;
        this.lineFill = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("PointBorder")]
    [DefaultValue(DefaultPointBorder)]
    public Line PointBorder
    {
      get => this.pointBorder;
      set
      {
        if (ReferenceEquals(this.pointBorder, value))
          return;
        this.pointBorder = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("PointFill")]
    [DefaultValue(DefaultPointFill)]
    public Fill PointFill
    {
      get => this.pointFill;
      set
      {
        if (ReferenceEquals(this.pointFill, value))
          return;
        this.pointFill = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("PointMarker")]
    [DefaultValue(DefaultPointMarker)]
    public Marker PointMarker
    {
      get => this.pointMarker;
      set
      {
        if (ReferenceEquals(this.pointMarker, value))
          return;
        this.pointMarker = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("GapDepth")]
    [DefaultValue(DefaultGapDepth)]
    public float GapDepth
    {
      get => this.gapDepth;
      set
      {
        // The equality test runs before the range test, so re-assigning the current value never
        // throws.
        if (this.gapDepth == (double) value)
          return;
        // The negated comparisons also reject NaN, because both comparisons are false for it. Any
        // value outside 0 to 5, such as 5.5 or -0.1, throws.
        if (!((double) value >= 0.0) || !((double) value <= 5.0))
          throw new ArgumentOutOfRangeException(nameof (value));
        this.gapDepth = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("SmoothedLine")]
    [DefaultValue(DefaultSmoothedLine)]
    public bool SmoothedLine
    {
      get => this.smoothedLine;
      set
      {
        if (this.smoothedLine == value)
          return;
        this.smoothedLine = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    [FpCategoryAttribute("Category_Appearance")]
    [ResourceKey("VaryColors")]
    [DefaultValue(DefaultVaryColors)]
    public bool VaryColors
    {
      get => this.varyColors;
      set
      {
        if (this.varyColors == value)
          return;
        this.varyColors = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    [FpCategoryAttribute("Category_Labels")]
    [ResourceKey("Series_LabelContainsXValue")]
    [DefaultValue(DefaultLabelContainsXValue)]
    public bool LabelContainsXValue
    {
      get => this.labelContainsXValue;
      set
      {
        if (this.labelContainsXValue == value)
          return;
        this.labelContainsXValue = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    [FpCategoryAttribute("Category_Labels")]
    [ResourceKey("Series_LabelContainsYValue")]
    [DefaultValue(DefaultLabelContainsYValue)]
    public bool LabelContainsYValue
    {
      get => this.labelContainsYValue;
      set
      {
        if (this.labelContainsYValue == value)
          return;
        this.labelContainsYValue = value;
        this.OnChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Each collection handler drops the collection's own event args and raises a plain change on
    /// the series.
    /// </summary>
    private void OnXValuesChanged(object sender, EventArgs e) => this.OnChanged(EventArgs.Empty);

    private void OnYValuesChanged(object sender, EventArgs e) => this.OnChanged(EventArgs.Empty);

    private void OnLineBordersChanged(object sender, EventArgs e) => this.OnChanged(EventArgs.Empty);

    private void OnLineFillsChanged(object sender, EventArgs e) => this.OnChanged(EventArgs.Empty);

    private void OnPointBordersChanged(object sender, EventArgs e) => this.OnChanged(EventArgs.Empty);

    private void OnPointFillsChanged(object sender, EventArgs e) => this.OnChanged(EventArgs.Empty);

    private void OnPointMarkersChanged(object sender, EventArgs e) => this.OnChanged(EventArgs.Empty);

    public override XmlSchema GetSchema() => null;

    /// <summary>
    /// Reads the scalar settings from attributes of the current element. GetAttribute does not move
    /// the reader, so all of them are taken before base.ReadXml consumes the element. Assignments
    /// go straight to the fields, so no Changed events fire while loading.
    /// </summary>
    public override void ReadXml(XmlReader reader)
    {
      ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Line));
      ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Fill));
      ChartHelpers.IValueConverter markerConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Marker));
      ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (float));
      // WriteXml leaves out the attribute when the style is null, so GetAttribute returns null
      // here and the converter receives null.
      this.lineBorder = (Line) lineConverter.FromInvariantString(reader.GetAttribute("LineBorder"));
      this.lineFill = (Fill) fillConverter.FromInvariantString(reader.GetAttribute("LineFill"));
      this.pointBorder = (Line) lineConverter.FromInvariantString(reader.GetAttribute("PointBorder"));
      this.pointFill = (Fill) fillConverter.FromInvariantString(reader.GetAttribute("PointFill"));
      this.pointMarker = (Marker) markerConverter.FromInvariantString(reader.GetAttribute("PointMarker"));
      this.gapDepth = (float) floatConverter.FromInvariantString(reader.GetAttribute("GapDepth"));
      // WriteXml writes these flags with bool.ToString, producing "True" or "False", which
      // bool.Parse accepts.
      this.smoothedLine = bool.Parse(reader.GetAttribute("SmoothedLine"));
      this.varyColors = bool.Parse(reader.GetAttribute("VaryColors"));
      this.labelContainsXValue = bool.Parse(reader.GetAttribute("LabelContainsXValue"));
      this.labelContainsYValue = bool.Parse(reader.GetAttribute("LabelContainsYValue"));
      // Called last; the base reader walks the child elements and passes each to ReadXmlElement.
      base.ReadXml(reader);
    }

    /// <summary>
    /// Base elements get first chance; only names the base does not claim are tried as this series'
    /// collections. Returns true when either side consumed the element.
    /// </summary>
    protected override bool ReadXmlElement(XmlReader reader) => base.ReadXmlElement(reader) || this.ReadCollectionElement(reader);

    /// <summary>
    /// Matches the element by name. XValues and YValues go to the shared helper. The style
    /// collections are rebuilt from the element's attributes.
    /// </summary>
    private bool ReadCollectionElement(XmlReader reader)
    {
      if (reader.Name == "XValues")
      {
        ChartHelpers.ReadDoubleCollectionXml(reader, this.xValues);
        return true;
      }
      if (reader.Name == "YValues")
      {
        ChartHelpers.ReadDoubleCollectionXml(reader, this.yValues);
        return true;
      }
      if (reader.Name == "LineBorders")
      {
        // An element without attributes is still reported as handled, but the collection is left
        // as it was rather than cleared. This includes the empty element that WriteXml emits for
        // an empty collection.
        if (reader.HasAttributes)
        {
          ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Line));
          // Attribute names are ignored. Every attribute value is converted and appended in
          // document order, so the order written is the order restored.
          this.lineBorders.Clear();
          while (reader.MoveToNextAttribute())
            this.lineBorders.Add((Line) converter.FromInvariantString(reader.ReadContentAsString()));
        }
        return true;
      }
      if (reader.Name == "PointBorders")
      {
        if (reader.HasAttributes)
        {
          ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Line));
          this.pointBorders.Clear();
          while (reader.MoveToNextAttribute())
            this.pointBorders.Add((Line) converter.FromInvariantString(reader.ReadContentAsString()));
        }
        return true;
      }
      if (reader.Name == "LineFills")
      {
        if (reader.HasAttributes)
        {
          ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Fill));
          this.lineFills.Clear();
          while (reader.MoveToNextAttribute())
            this.lineFills.Add((Fill) converter.FromInvariantString(reader.ReadContentAsString()));
        }
        return true;
      }
      if (reader.Name == "PointFills")
      {
        if (reader.HasAttributes)
        {
          ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Fill));
          this.pointFills.Clear();
          while (reader.MoveToNextAttribute())
            this.pointFills.Add((Fill) converter.FromInvariantString(reader.ReadContentAsString()));
        }
        return true;
      }
      // Any element name not matched above returns false, so the caller can treat it as unknown.
      if (!(reader.Name == "PointMarkers"))
        return false;
      if (reader.HasAttributes)
      {
        ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Marker));
        this.pointMarkers.Clear();
        while (reader.MoveToNextAttribute())
          this.pointMarkers.Add((Marker) converter.FromInvariantString(reader.ReadContentAsString()));
      }
      return true;
    }

    /// <summary>
    /// Writes everything inside one XYLineSeries element: scalar attributes first, then base
    /// content, then one child element per collection.
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
      writer.WriteStartElement("XYLineSeries");
      ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Line));
      ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Fill));
      ChartHelpers.IValueConverter markerConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (Marker));
      ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof (float));
      // Null styles are omitted rather than written as empty attributes.
      if (this.lineBorder != null)
        writer.WriteAttributeString("LineBorder", lineConverter.ToInvariantString(this.lineBorder));
      if (this.lineFill != null)
        writer.WriteAttributeString("LineFill", fillConverter.ToInvariantString(this.lineFill));
      if (this.pointBorder != null)
        writer.WriteAttributeString("PointBorder", lineConverter.ToInvariantString(this.pointBorder));
      if (this.pointFill != null)
        writer.WriteAttributeString("PointFill", fillConverter.ToInvariantString(this.pointFill));
      if (this.pointMarker != null)
        writer.WriteAttributeString("PointMarker", markerConverter.ToInvariantString(this.pointMarker));
      // Gap depth and the four flags are always written, because ReadXml parses them
      // unconditionally.
      writer.WriteAttributeString("GapDepth", floatConverter.ToInvariantString(this.gapDepth));
      writer.WriteAttributeString("SmoothedLine", this.smoothedLine.ToString());
      writer.WriteAttributeString("VaryColors", this.varyColors.ToString());
      writer.WriteAttributeString("LabelContainsXValue", this.labelContainsXValue.ToString());
      writer.WriteAttributeString("LabelContainsYValue", this.labelContainsYValue.ToString());
      // XmlWriter needs attributes before any child content, so the base's output must follow the
      // attributes written above.
      base.WriteXml(writer);
      // The X and Y elements are always emitted, even when empty; the helper writes one XValue or
      // YValue entry per number.
      writer.WriteStartElement("XValues");
      if (this.xValues != null)
        ChartHelpers.WriteDoubleCollectionXml(writer, this.xValues, "XValue");
      writer.WriteEndElement();
      writer.WriteStartElement("YValues");
      if (this.yValues != null)
        ChartHelpers.WriteDoubleCollectionXml(writer, this.yValues, "YValue");
      writer.WriteEndElement();
      // Each entry becomes an attribute named with its index, for example LineFill0 and LineFill1.
      // The reader relies only on attribute order, not on these names, and matches elements by
      // name, so the element order here is free.
      writer.WriteStartElement("LineFills");
      if (this.lineFills != null && this.lineFills.Count > 0)
      {
        for (int index = 0; index < this.lineFills.Count; ++index)
          writer.WriteAttributeString("LineFill" + index.ToString(), fillConverter.ToInvariantString(this.lineFills[index]));
      }
      writer.WriteEndElement();
      writer.WriteStartElement("LineBorders");
      if (this.lineBorders != null && this.lineBorders.Count > 0)
      {
        for (int index = 0; index < this.lineBorders.Count; ++index)
          writer.WriteAttributeString("LineBorder" + index.ToString(), lineConverter.ToInvariantString(this.lineBorders[index]));
      }
      writer.WriteEndElement();
      writer.WriteStartElement("PointBorders");
      if (this.pointBorders != null && this.pointBorders.Count > 0)
      {
        for (int index = 0; index < this.pointBorders.Count; ++index)
          writer.WriteAttributeString("PointBorder" + index.ToString(), lineConverter.ToInvariantString(this.pointBorders[index]));
      }
      writer.WriteEndElement();
      writer.WriteStartElement("PointFills");
      if (this.pointFills != null && this.pointFills.Count > 0)
      {
        for (int index = 0; index < this.pointFills.Count; ++index)
          writer.WriteAttributeString("PointFill" + index.ToString(), fillConverter.ToInvariantString(this.pointFills[index]));
      }
      writer.WriteEndElement();
      writer.WriteStartElement("PointMarkers");
      if (this.pointMarkers != null && this.pointMarkers.Count > 0)
      {
        for (int index = 0; index < this.pointMarkers.Count; ++index)
          writer.WriteAttributeString("pointMarker" + index.ToString(), markerConverter.ToInvariantString(this.pointMarkers[index]));
      }
      writer.WriteEndElement();
      // Closes the XYLineSeries element opened at the start.
      writer.WriteEndElement();
    }
  }
}
