namespace FarPoint.Win.Chart
{
	using System;
	using System.ComponentModel;
	using global::FarPoint.Win;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Xml.Schema;

	/// <summary>
	/// Represents an series that is drawed to a polar plot area in a 2D chart.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<PolarAreaSeries>))]
	public class PolarAreaSeries : PolarSeries, ICloneable, IXmlSerializable
	{
		/// <summary>
		/// The null constants serve both as constructor defaults and as [DefaultValue] arguments,
		/// so the designer treats a null border or fill as "not set".
		/// </summary>
		private const Line areaBorderValue = null;
		private const Fill areaFillValue = null;
		/// <summary>
		/// Default gap depth. It lies inside the 0 to 5 range that the GapDepth setter enforces.
		/// </summary>
		private const float gapDepthValue = 1.5f;
		private const bool closeContourValue = true;
		private const bool showXValueValue = true;
		private const bool showYValueValue = true;
		private DoubleCollection _xValues;
		private DoubleCollection _yValues;
		private LineCollection _areaBorders;
		private FillCollection _areaFills;
		private Line _areaBorder;
		private Fill _areaFill;
		private float _gapDepth;
		private bool _closeContour;
		private bool _showXValue;
		private bool _showYValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="PolarAreaSeries"/> class.
		/// </summary>
		public PolarAreaSeries()
		{
			// The collections are created once here and exposed read-only, so the Changed
			// subscriptions below stay attached for the life of the series.
			this._xValues = new DoubleCollection();
			this._yValues = new DoubleCollection();
			this._areaBorders = new LineCollection();
			this._areaFills = new FillCollection();
			this._areaBorder = areaBorderValue;
			this._areaFill = areaFillValue;
			this._gapDepth = gapDepthValue;
			this._closeContour = closeContourValue;
			this._showXValue = showXValueValue;
			this._showYValue = showYValueValue;
			// X and Y share one handler because a change to either collection can alter Count and
			// the plotted points.
			this._xValues.Changed += new EventHandler(this.ValuesEventHandler);
			this._yValues.Changed += new EventHandler(this.ValuesEventHandler);
			this._areaBorders.Changed += new EventHandler(this.AreaBordersEventHandler);
			this._areaFills.Changed += new EventHandler(this.AreaFillsEventHandler);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PolarAreaSeries"/> class.
		/// </summary>
		public PolarAreaSeries(PolarAreaSeries series)
			: base(series)
		{
			// The collections get new wrappers built from the source, so adding to or removing
			// from one series' lists does not touch the other's.
			this._xValues = new DoubleCollection(series._xValues);
			this._yValues = new DoubleCollection(series._yValues);
			this._areaBorders = new LineCollection(series._areaBorders);
			this._areaFills = new FillCollection(series._areaFills);
			// The single Line and Fill are assigned by reference, so the copy and the source share
			// the same border and fill instances.
			this._areaBorder = series._areaBorder;
			this._areaFill = series._areaFill;
			this._gapDepth = series._gapDepth;
			this._closeContour = series._closeContour;
			this._showXValue = series._showXValue;
			this._showYValue = series._showYValue;
			// The handlers are wired to the new collections, not the source's, so edits to the
			// copy raise Changed only on the copy.
			this._xValues.Changed += new EventHandler(this.ValuesEventHandler);
			this._yValues.Changed += new EventHandler(this.ValuesEventHandler);
			this._areaBorders.Changed += new EventHandler(this.AreaBordersEventHandler);
			this._areaFills.Changed += new EventHandler(this.AreaFillsEventHandler);
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public object Clone()
		{
			return new PolarAreaSeries(this);
		}

		/// <summary>
		/// Gets number of points for this series.
		/// </summary>
		[Browsable(false)]
		[FpCategory("Category_Data")]
		[ResourceKey("Count")]
		public override int Count
		{
			// Only complete (x, y) pairs count. For example, 5 x-values and 3 y-values give a
			// Count of 3, and the extra x-values are not plotted as points.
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
		/// Gets a line collection which specifies each border of this area series.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_AreaBorders")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineCollection AreaBorders
		{
			get { return _areaBorders; }
		}

		/// <summary>
		/// Gets a fill collection which specifies a fill for each area of this series.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_AreaFills")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FillCollection AreaFills
		{
			get { return _areaFills; }
		}

		/// <summary>
		/// Gets or sets a line which specifies the border of each point.
		/// Individual settings in <see cref="AreaBorders"/> property are ignored.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) means that individual settings are tried.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) moreover means that the default value is used.
		/// The dafault value is a null reference （<b>Nothing</b> in Visual Basic).
		/// A 1 pixel long solid line is normally used.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(areaBorderValue)]
		[ResourceKey("AreaBorder")]
		public Line AreaBorder
		{
			get { return _areaBorder; }
			set
			{
				// Identity comparison: assigning a different instance with equal settings still
				// raises Changed, while assigning the same instance again does nothing.
				if (!object.ReferenceEquals(_areaBorder, value))
				{
					_areaBorder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a fill which specifies the fill of each point.
		/// Individual settings in <see cref="AreaFills"/> property are ignored.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) means that individual settings are tried.
		/// Setting a null reference （<b>Nothing</b> in Visual Basic) moreover means that the default value is used.
		/// The dafault value is a null reference （<b>Nothing</b> in Visual Basic).
		/// The application puts to a white plane, but it depends on the plot area.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(areaFillValue)]
		[ResourceKey("AreaFill")]
		public Fill AreaFill
		{
			get { return _areaFill; }
			set
			{
				if (!object.ReferenceEquals(_areaFill, value))
				{
					_areaFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a distance between areas graduated to radius direction, expressed by factor of width.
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
				// The range is only checked when the value differs, so setting the current value
				// never throws. A NaN always differs and always fails the check.
				if (this._gapDepth != value)
				{
					// Both bounds are inclusive: 0 and 5 are accepted, and 5.01 or -0.01 throw.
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
		/// Performs processing that should be performed when a <see cref="E:AreaFills.Changed"/> event is occurred.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void AreaFillsEventHandler(Object sender, EventArgs e)
		{
			// A change inside any item collection is forwarded as a Changed event of the series
			// itself.
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs processing that should be performed when a <see cref="E:AreaBorders.Changed"/> event is occurred.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void AreaBordersEventHandler(Object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
		/// <summary>
		/// Performs processing that should be performed when a Changed event of the x or y values is occurred.
		/// </summary>
		/// <param name="sender">An event source.</param>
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
			// read the private variables.
			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
			ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(System.Single));
			// Fields are assigned directly rather than through the setters, so loading raises no
			// Changed events.
			_areaBorder = (FarPoint.Win.Chart.Line)lineConverter.FromInvariantString(reader.GetAttribute("AreaBorder"));
			_areaFill = (FarPoint.Win.Chart.Fill)fillConverter.FromInvariantString(reader.GetAttribute("AreaFill"));
			_gapDepth = (float)floatConverter.FromInvariantString(reader.GetAttribute("GapDepth"));
			// bool.Parse throws on a missing attribute. WriteXml always emits CloseContour and the
			// two label flags, so XML it produced carries them.
			_closeContour = bool.Parse(reader.GetAttribute("CloseContour"));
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
			// The base class gets the first chance, so an element name it recognises is never
			// handled by ReadXmlElementCore.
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
			else if (reader.Name == "AreaBorders")
			{
				// The list is cleared only when the element has attributes. An element with no
				// attributes leaves the current items in place.
				if (reader.HasAttributes == true)
				{
					ChartHelpers.IValueConverter aTypeConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
					this._areaBorders.Clear();
					// Items are added in attribute order, and the attribute names themselves are
					// ignored, so the position in the document sets each item's index.
					while (reader.MoveToNextAttribute() == true)
					{
						this._areaBorders.Add(
							(FarPoint.Win.Chart.Line)aTypeConvert.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			else if (reader.Name == "AreaFills")
			{
				if (reader.HasAttributes == true)
				{
					ChartHelpers.IValueConverter aTypeConvert = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
					this._areaFills.Clear();
					while (reader.MoveToNextAttribute() == true)
					{
						this._areaFills.Add(
							(FarPoint.Win.Chart.Fill)aTypeConvert.FromInvariantString(reader.ReadContentAsString()));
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
		/// Writes <see cref="PolarAreaSeries"/>.
		/// </summary>
		/// <param name="writer">An <see cref="XmlWriter"/> that writes the object.</param>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			// All attributes of this element must be written before base.WriteXml or any child
			// element, because XmlWriter rejects attributes after element content.
			writer.WriteStartElement("PolarAreaSeries");

			// private variables
			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(FarPoint.Win.Chart.Fill));
			ChartHelpers.IValueConverter floatConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(System.Single));
			// Null border and fill are omitted rather than written, so on reading back an absent
			// attribute stands for null.
			if (_areaBorder != null)
				writer.WriteAttributeString("AreaBorder",
					lineConverter.ToInvariantString(_areaBorder));
			if (this.AreaFill != null)
				writer.WriteAttributeString("AreaFill",
					fillConverter.ToInvariantString(_areaFill));
			// GapDepth and the flags are always written, which matches ReadXml parsing them
			// unconditionally.
			writer.WriteAttributeString("GapDepth",
				floatConverter.ToInvariantString(_gapDepth));
			writer.WriteAttributeString("CloseContour", _closeContour.ToString());
			writer.WriteAttributeString("LabelContainsXValue", this._showXValue.ToString());
			writer.WriteAttributeString("LabelContainsYValue", this._showYValue.ToString());

			// base class
			base.WriteXml(writer);

			// collection
			writer.WriteStartElement("XValues");
			if (this._xValues != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, this._xValues, "valueX");
			}
			writer.WriteEndElement();

			writer.WriteStartElement("YValues");
			if (this._yValues != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, this._yValues, "valueY");
			}
			writer.WriteEndElement();

			// Each fill goes out as an attribute named "areaFill" plus its index. The reader
			// depends only on attribute order, not on these names.
			writer.WriteStartElement("AreaFills");
			if (this._areaFills != null && this._areaFills.Count > 0)
			{
				for (int i = 0; i < this._areaFills.Count; i++)
				{
					writer.WriteAttributeString(
					"areaFill" + i.ToString(),
						fillConverter.ToInvariantString(_areaFills[i]));
				}
			}
			writer.WriteEndElement();

			// The collection elements are always written, even when empty. An empty element has no
			// attributes, so reading it back leaves the target list untouched.
			writer.WriteStartElement("AreaBorders");
			if (this._areaBorders != null && this._areaBorders.Count > 0)
			{
				for (int i = 0; i < this._areaBorders.Count; i++)
				{
					writer.WriteAttributeString(
					"areaBorder" + i.ToString(),
						lineConverter.ToInvariantString(_areaBorders[i]));
				}
			}
			writer.WriteEndElement();

			// Closes the PolarAreaSeries element opened at the start of this method.
			writer.WriteEndElement();
		}

	}
}
