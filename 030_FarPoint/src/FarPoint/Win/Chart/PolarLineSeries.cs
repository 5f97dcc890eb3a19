namespace FarPoint.Win.Chart
{
	using System;
	using System.ComponentModel;
	using global::FarPoint.Win;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Xml.Schema;

	/// <summary>
	/// Represents a polar line series displayed in a plot area of polar type.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<PolarLineSeries>))]
	public class PolarLineSeries : PolarSeries, ICloneable, IXmlSerializable
	{
		/// <summary>
		/// These null constants feed both the constructor and [DefaultValue], so a null border,
		/// fill or marker counts as "not set" for the designer.
		/// </summary>
		private const Line lineBorderValue = null;
		private const Fill lineFillValue = null;
		private const Line pointBorderValue = null;
		private const Fill pointFillValue = null;
		private const Marker pointMarkerValue = null;
		private const float gapDepthValue = 1.5f;
		private const bool closeContourValue = true;
		private const bool varyColorsValue = false;
		private const bool showXValueValue = true;
		private const bool showYValueValue = true;

		/// <summary>
		/// Each per-item collection pairs with a single override property below: LineBorders with
		/// LineBorder, PointMarkers with PointMarker, and so on.
		/// </summary>
		private DoubleCollection _xValues;
		private DoubleCollection _yValues;
		private LineCollection _lineBorders;
		private FillCollection _lineFills;
		private LineCollection _pointBorders;
		private FillCollection _pointFills;
		private MarkerCollection _pointMarkers;
		private Line _lineBorder;
		private Fill _lineFill;
		private Line _pointBorder;
		private Fill _pointFill;
		private Marker _pointMarker;
		private float _gapDepth;
		private bool _closeContour;
		private bool _varyColors;
		private bool _showXValue;
		private bool _showYValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="PolarLineSeries"/> class.
		/// </summary>
		public PolarLineSeries()
		{
			// The collections are created once and exposed only through getters, so the Changed
			// subscriptions below stay valid for the life of the series.
			this._xValues = new DoubleCollection();
			this._yValues = new DoubleCollection();
			this._lineBorders = new LineCollection();
			this._lineFills = new FillCollection();
			this._pointBorders = new LineCollection();
			this._pointFills = new FillCollection();
			this._pointMarkers = new MarkerCollection();
			this._lineBorder = lineBorderValue;
			this._lineFill = lineFillValue;
			this._pointBorder = pointBorderValue;
			this._pointFill = pointFillValue;
			this._pointMarker = pointMarkerValue;
			this._gapDepth = gapDepthValue;
			this._closeContour = closeContourValue;
			this._varyColors = varyColorsValue;
			this._showXValue = showXValueValue;
			this._showYValue = showYValueValue;
			// X and Y share one handler because a change to either can alter Count and the plotted
			// points.
			this._xValues.Changed += new EventHandler(this.ValuesEventHandler);
			this._yValues.Changed += new EventHandler(this.ValuesEventHandler);
			this._lineBorders.Changed += new EventHandler(this.LineBordersEventHandler);
			this._lineFills.Changed += new EventHandler(this.LineFillsEventHandler);
			this._pointBorders.Changed += new EventHandler(this.PointBordersEventHandler);
			this._pointFills.Changed += new EventHandler(this.PointFillsEventHandler);
			this._pointMarkers.Changed += new EventHandler(this.PointMarkersEventHandler);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PolarLineSeries"/> class.
		/// </summary>
		public PolarLineSeries(PolarLineSeries series)
			: base(series)
		{
			// New collection wrappers are built from the source, so the copy's lists are not the
			// source's lists.
			this._xValues = new DoubleCollection(series._xValues);
			this._yValues = new DoubleCollection(series._yValues);
			this._lineBorders = new LineCollection(series._lineBorders);
			this._lineFills = new FillCollection(series._lineFills);
			this._pointBorders = new LineCollection(series._pointBorders);
			this._pointFills = new FillCollection(series._pointFills);
			this._pointMarkers = new MarkerCollection(series._pointMarkers);
			// The single Line, Fill and Marker values are assigned by reference, so the copy
			// shares those instances with the source.
			this._lineBorder = series._lineBorder;
			this._lineFill = series._lineFill;
			this._pointBorder = series._pointBorder;
			this._pointFill = series._pointFill;
			this._pointMarker = series._pointMarker;
			this._gapDepth = series._gapDepth;
			this._closeContour = series._closeContour;
			this._varyColors = series._varyColors;
			this._showXValue = series._showXValue;
			this._showYValue = series._showYValue;
			// The handlers are attached to this instance's new collections, so edits to the copy
			// raise Changed only on the copy.
			this._xValues.Changed += new EventHandler(this.ValuesEventHandler);
			this._yValues.Changed += new EventHandler(this.ValuesEventHandler);
			this._lineBorders.Changed += new EventHandler(this.LineBordersEventHandler);
			this._lineFills.Changed += new EventHandler(this.LineFillsEventHandler);
			this._pointBorders.Changed += new EventHandler(this.PointBordersEventHandler);
			this._pointFills.Changed += new EventHandler(this.PointFillsEventHandler);
			this._pointMarkers.Changed += new EventHandler(this.PointMarkersEventHandler);
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public object Clone()
		{
			return new PolarLineSeries(this);
		}

		/// <summary>
		/// Gets number of points for this series.
		/// </summary>
		[Browsable(false)]
		[FpCategory("Category_Data")]
		[ResourceKey("Count")]
		public override int Count
		{
			// Only complete (x, y) pairs count. For example, 4 x-values and 6 y-values give a
			// Count of 4.
			get { return Math.Min(_xValues.Count, _yValues.Count); }
		}

		/// <summary>
		/// Gets a value collection contained in x direction to be plotted.
		/// </summary>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_XValues")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection XValues
		{
			get { return _xValues; }
		}

		/// <summary>
		/// Gets a value collection contained in y direction to be plotted.
		/// </summary>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_YValues")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection YValues
		{
			get { return _yValues; }
		}

		/// <summary>
		/// Gets a line collection which specifies each line border of this series.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_LineBorders")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineCollection LineBorders
		{
			get { return _lineBorders; }
		}

		/// <summary>
		/// Gets a fill collection which specifies a line fill for each line of this series.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_LineFills")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FillCollection LineFills
		{
			get { return _lineFills; }
		}

		/// <summary>
		/// Gets a line collection which specifies each point border of this series.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_PointBorders")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineCollection PointBorders
		{
			get { return _pointBorders; }
		}

		/// <summary>
		/// Gets a fill collection which specifies a point fill for each point of this series.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_PointFills")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FillCollection PointFills
		{
			get { return _pointFills; }
		}

		/// <summary>
		/// Gets a marker collection specifying a marker in each point.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_PointMarkers")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MarkerCollection PointMarkers
		{
			get { return _pointMarkers; }
		}

		/// <summary>
		/// Gets or sets a line which specifies the border of a line series border.
		/// Individual settings in <see cref="LineBorders"/> property are ignored.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) means that individual settings are tried.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) moreover means that the default value is used.
		/// The dafault value is a null reference （<b>Nothing</b> in Visual Basic).
		/// A 1 pixel long solid line is normally used.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(lineBorderValue)]
		[ResourceKey("LineBorder")]
		public Line LineBorder
		{
			get { return _lineBorder; }
			set
			{
				// Identity comparison: only a different instance, or null versus non-null, raises
				// Changed. Equal settings in a new instance still count as a change.
				if (!object.ReferenceEquals(_lineBorder, value))
				{
					_lineBorder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a fill which specifies the fill of a line series fill.
		/// Individual settings in <see cref="LineFills"/> property are ignored.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) means that individual settings are tried.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) moreover means that the default value is used.
		/// The dafault value is a null reference （<b>Nothing</b> in Visual Basic).
		/// The application puts to a white plane, but it depends on the plot area.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(lineFillValue)]
		[ResourceKey("LineFill")]
		public Fill LineFill
		{
			get { return _lineFill; }
			set
			{
				if (!object.ReferenceEquals(_lineFill, value))
				{
					_lineFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a line which specifies the border of each point.
		/// Individual settings in <see cref="PointBorders"/> property are ignored.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) means that individual settings are tried.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) moreover means that the default value is used.
		/// The dafault value is a null reference （<b>Nothing</b> in Visual Basic).
		/// A 1 pixel long solid line is normally used.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(pointBorderValue)]
		[ResourceKey("PointBorder")]
		public Line PointBorder
		{
			get { return _pointBorder; }
			set
			{
				if (!object.ReferenceEquals(_pointBorder, value))
				{
					_pointBorder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a fill which specifies the fill of each point.
		/// Individual settings in <see cref="PointFills"/> property are ignored.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) means that individual settings are tried.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) moreover means that the default value is used.
		/// The dafault value is a null reference （<b>Nothing</b> in Visual Basic).
		/// The application puts to a white plane, but it depends on the plot area.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(pointFillValue)]
		[ResourceKey("PointFill")]
		public Fill PointFill
		{
			get { return _pointFill; }
			set
			{
				if (!object.ReferenceEquals(_pointFill, value))
				{
					_pointFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a default marker in this point.
		/// Individual settings in <see cref="PointMarkers" /> property are ignored.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) means that individual settings are tried.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) moreover means that the default value is used.
		/// The dafault value is a null reference （<b>Nothing</b> in Visual Basic).
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(pointMarkerValue)]
		[ResourceKey("PointMarker")]
		public Marker PointMarker
		{
			get { return _pointMarker; }
			set
			{
				if (!object.ReferenceEquals(_pointMarker, value))
				{
					_pointMarker = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a distance between lines graduated to radius direction, expressed by factor of width.
		/// The default value is 1.5.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(gapDepthValue)]
		[ResourceKey("GapDepth")]
		public float GapDepth
		{
			get { return this._gapDepth; }
			set
			{
				// The range check runs only when the value differs, so reassigning the current
				// value never throws. NaN always differs and always fails.
				if (this._gapDepth != value)
				{
					// Inclusive bounds: 0 and 5 are accepted, and anything outside them throws.
					if (!(0f <= value && value <= 5f)) { throw new ArgumentOutOfRangeException("value"); }
					this._gapDepth = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether each line of polar series is closed from last to first value.
		/// The default value is <b>true</b>.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(closeContourValue)]
		[ResourceKey("CloseContour")]
		public bool CloseContour
		{
			get { return this._closeContour; }
			set
			{
				if (this._closeContour != value)
				{
					this._closeContour = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether each point and line of a series vary color or not.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(varyColorsValue)]
		[ResourceKey("VaryColors")]
		public bool VaryColors
		{
			get { return this._varyColors; }
			set
			{
				if (this._varyColors != value)
				{
					this._varyColors = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether point labels contains x-value. Default is true.
		/// </summary>
		[FpCategory("Category_Labels")]
		[DefaultValue(showXValueValue)]
		[ResourceKey("Series_LabelContainsXValue")]
		public bool LabelContainsXValue
		{
			get { return this._showXValue; }
			set
			{
				if (this._showXValue != value)
				{
					this._showXValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether point labels contains y-value. Default is true.
		/// </summary>
		[FpCategory("Category_Labels")]
		[DefaultValue(showYValueValue)]
		[ResourceKey("Series_LabelContainsYValue")]
		public bool LabelContainsYValue
		{
			get { return this._showYValue; }
			set
			{
				if (this._showYValue != value)
				{
					this._showYValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Performs processing that should be performed when a Changed event is occurred.
		/// </summary>
		/// <param name="sender">An event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void LineBordersEventHandler(Object sender, EventArgs e)
		{
			// Every collection handler just forwards the change, so any edit inside an item
			// collection surfaces as a Changed event of the series.
			OnChanged(EventArgs.Empty);
		}
		/// <summary>
		/// Performs processing that should be performed when a Changed event is occurred.
		/// </summary>
		/// <param name="sender">An event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void LineFillsEventHandler(Object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs processing that should be performed when a Changed event is occurred.
		/// </summary>
		/// <param name="sender">An event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void PointBordersEventHandler(Object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs processing that should be performed when a Changed event is occurred.
		/// </summary>
		/// <param name="sender">An event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void PointFillsEventHandler(Object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs processing that should be performed when a Changed event is occurred.
		/// </summary>
		/// <param name="sender">An event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void PointMarkersEventHandler(Object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs processing that should be performed when Changed events of the x and y values are occurred.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void ValuesEventHandler(Object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
		/// <summary>
		/// This method is reserved.
		/// </summary>
		public override System.Xml.Schema.XmlSchema GetSchema() { return null; }


		/// <summary>
		/// Reads an object from a specified XML for serialization/desirialization process.
		/// </summary>
		/// <param name="reader">a XmlReader.</param>
		public override void ReadXml(System.Xml.XmlReader reader)
		{

			// read variable.
			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
			ChartHelpers.IValueConverter markerConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Marker));
			ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(System.Single));
			// Fields are written directly instead of through the setters, so loading raises no
			// Changed events.
			_lineBorder = (FarPoint.Win.Chart.Line)lineConverter.FromInvariantString(reader.GetAttribute("LineBorder"));
			_lineFill = (FarPoint.Win.Chart.Fill)fillConverter.FromInvariantString(reader.GetAttribute("LineFill"));
			_pointBorder = (FarPoint.Win.Chart.Line)lineConverter.FromInvariantString(reader.GetAttribute("PointBorder"));
			_pointFill = (FarPoint.Win.Chart.Fill)fillConverter.FromInvariantString(reader.GetAttribute("PointFill"));
			_pointMarker = (FarPoint.Win.Chart.Marker)markerConverter.FromInvariantString(reader.GetAttribute("PointMarker"));
			_gapDepth = (float)floatConverter.FromInvariantString(reader.GetAttribute("GapDepth"));
			// bool.Parse throws when an attribute is missing. WriteXml always emits CloseContour,
			// VaryColors and both label flags.
			_closeContour = bool.Parse(reader.GetAttribute("CloseContour"));
			_varyColors = bool.Parse(reader.GetAttribute("VaryColors"));
			_showXValue = bool.Parse(reader.GetAttribute("LabelContainsXValue"));
			_showYValue = bool.Parse(reader.GetAttribute("LabelContainsYValue"));

			// read Series
			base.ReadXml(reader);
		}

		/// <summary>
		/// Reads an element of a specific series.
		/// </summary>
		/// <param name="reader">a XmlReader.</param>
		/// <returns><b>true</b> if an element of a specific series could be read. Otherwise <b>false</b>.</returns>
		protected override bool ReadXmlElement(System.Xml.XmlReader reader)
		{
			// The base class is tried first, so an element name it handles never reaches
			// ReadXmlElementCore.
			if (base.ReadXmlElement(reader) == true) { return true; }
			if (ReadXmlElementCore(reader) == true) { return true; }
			return false;
		}
		/// <summary>
		/// Reads an element of a specific series.
		/// </summary>
		/// <param name="reader">a XmlReader.</param>
		/// <returns><b>true</b> if an element of a specific series could be read. Otherwise <b>false</b>.</returns>
		private Boolean ReadXmlElementCore(System.Xml.XmlReader reader)
		{
			if (reader.Name == "XValues")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, this._xValues);
				return true;
			}
			else if (reader.Name == "YValues")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, this._yValues);
				return true;
			}
			else if (reader.Name == "LineBorders")
			{
				// The list is cleared only when attributes are present, so an element with no
				// attributes keeps the existing items.
				if (reader.HasAttributes == true)
				{
					ChartHelpers.IValueConverter aTypeConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
					this._lineBorders.Clear();
					// Items are appended in attribute order, and the attribute names are ignored.
					// The position in the document decides each item's index.
					while (reader.MoveToNextAttribute() == true)
					{
						this._lineBorders.Add(
							(FarPoint.Win.Chart.Line)aTypeConvert.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			else if (reader.Name == "PointBorders")
			{
				if (reader.HasAttributes == true)
				{
					ChartHelpers.IValueConverter aTypeConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
					this._pointBorders.Clear();
					while (reader.MoveToNextAttribute() == true)
					{
						this._pointBorders.Add(
							(FarPoint.Win.Chart.Line)aTypeConvert.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			else if (reader.Name == "LineFills")
			{
				if (reader.HasAttributes == true)
				{
					ChartHelpers.IValueConverter aTypeConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
					this._lineFills.Clear();
					while (reader.MoveToNextAttribute() == true)
					{
						this._lineFills.Add(
							(FarPoint.Win.Chart.Fill)aTypeConvert.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			else if (reader.Name == "PointFills")
			{
				if (reader.HasAttributes == true)
				{
					ChartHelpers.IValueConverter aTypeConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
					this._pointFills.Clear();
					while (reader.MoveToNextAttribute() == true)
					{
						this._pointFills.Add(
							(FarPoint.Win.Chart.Fill)aTypeConvert.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			else if (reader.Name == "PointMarkers")
			{
				if (reader.HasAttributes == true)
				{
					ChartHelpers.IValueConverter aTypeConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Marker));
					this._pointMarkers.Clear();
					while (reader.MoveToNextAttribute() == true)
					{
						this._pointMarkers.Add(
							(FarPoint.Win.Chart.Marker)aTypeConvert.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Writes <see cref="PolarLineSeries"/>.
		/// </summary>
		/// <param name="writer">An <see cref="XmlWriter"/> that writes the object.</param>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			// Own attributes come before base.WriteXml and the collection elements, because
			// XmlWriter allows no attributes after content has been written.
			writer.WriteStartElement("PolarLineSeries");

			// private variables
			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
			ChartHelpers.IValueConverter markerConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Marker));
			ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(System.Single));
			// Null single values are omitted, so an absent attribute on reading means null.
			if (_lineBorder != null)
				writer.WriteAttributeString("LineBorder",
					lineConverter.ToInvariantString(_lineBorder));
			if (_lineFill != null)
				writer.WriteAttributeString("LineFill",
					fillConverter.ToInvariantString(_lineFill));
			if (_pointBorder != null)
				writer.WriteAttributeString("PointBorder",
					lineConverter.ToInvariantString(_pointBorder));
			if (_pointFill != null)
				writer.WriteAttributeString("PointFill",
					fillConverter.ToInvariantString(_pointFill));
			if (_pointMarker != null)
				writer.WriteAttributeString("PointMarker",
					markerConverter.ToInvariantString(_pointMarker));
			// GapDepth and the four flags are always written, which matches ReadXml parsing them
			// unconditionally.
			writer.WriteAttributeString("GapDepth",
				floatConverter.ToInvariantString(_gapDepth));
			writer.WriteAttributeString("CloseContour", _closeContour.ToString());
			writer.WriteAttributeString("VaryColors", _varyColors.ToString());
			writer.WriteAttributeString("LabelContainsXValue", this._showXValue.ToString());
			writer.WriteAttributeString("LabelContainsYValue", this._showYValue.ToString());

			// base class
			base.WriteXml(writer);

			// collection
			writer.WriteStartElement("XValues");
			if (this._xValues != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, this._xValues, "XValue");
			}
			writer.WriteEndElement();

			writer.WriteStartElement("YValues");
			if (this._yValues != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, this._yValues, "YValue");
			}
			writer.WriteEndElement();

			// Each item is written as an attribute named by prefix plus index, for example
			// LineFill0 and LineFill1. Reading relies only on their order.
			writer.WriteStartElement("LineFills");
			if (this._lineFills != null && this._lineFills.Count > 0)
			{
				for (int i = 0; i < this._lineFills.Count; i++)
				{
					writer.WriteAttributeString(
					"LineFill" + i.ToString(),
						fillConverter.ToInvariantString(_lineFills[i]));
				}
			}
			writer.WriteEndElement();

			// Empty collections still produce an element with no attributes, which leaves the
			// target list untouched when read back.
			writer.WriteStartElement("LineBorders");
			if (this._lineBorders != null && this._lineBorders.Count > 0)
			{
				for (int i = 0; i < this._lineBorders.Count; i++)
				{
					writer.WriteAttributeString(
					"LineBorder" + i.ToString(),
						lineConverter.ToInvariantString(_lineBorders[i]));

				}
			}
			writer.WriteEndElement();


			writer.WriteStartElement("PointBorders");
			if (this._pointBorders != null && this._pointBorders.Count > 0)
			{
				for (int i = 0; i < this._pointBorders.Count; i++)
				{
					writer.WriteAttributeString(
					"PointBorder" + i.ToString(),
						lineConverter.ToInvariantString(_pointBorders[i]));
				}
			}
			writer.WriteEndElement();

			writer.WriteStartElement("PointFills");
			if (this._pointFills != null && this._pointFills.Count > 0)
			{
				for (int i = 0; i < this._pointFills.Count; i++)
				{
					writer.WriteAttributeString(
					"PointFill" + i.ToString(),
						fillConverter.ToInvariantString(_pointFills[i]));
				}
			}
			writer.WriteEndElement();

			writer.WriteStartElement("PointMarkers");
			if (this._pointMarkers != null && this._pointMarkers.Count > 0)
			{
				for (int i = 0; i < this._pointMarkers.Count; i++)
				{
					writer.WriteAttributeString(
					"PointMarker" + i.ToString(),
						markerConverter.ToInvariantString(_pointMarkers[i]));
				}
			}
			writer.WriteEndElement();

			// Closes the PolarLineSeries element opened at the start of this method.
			writer.WriteEndElement();
		}

	}
}
