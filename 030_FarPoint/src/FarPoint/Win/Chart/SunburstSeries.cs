namespace FarPoint.Win.Chart
{
	using System;
	using System.Drawing.Design;
	using System.Drawing;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;

	/// <summary>
	/// Represents a series of data points rendered as a sunburst diagram.
	/// </summary>
	[Serializable()]
	[PlotArea(typeof(SunburstPlotArea)), TypeConverter(typeof(GenericTypeConverter<SunburstSeries>))]
	public class SunburstSeries : Series, ICloneable, IXmlSerializable, ICategorySeriesData, IChartDataHost, ISerializable
	{

		// private member value const
		private const bool _defaultLabelVisible = true;
		/// <summary>
		/// A null default keeps the DefaultValue attribute consistent with a series that has no
		/// series-wide border, so designers treat null as unchanged.
		/// </summary>
		private const Line _defaultPointBorder = null;
		private const Fill _defaultPointFill = null;

		private const bool _defaultLabelContainsCategoryName = true;
		private const bool _defaultLabelContainsValue = false;

		private DoubleCollection _values;
		private StringCollectionCollection _categoryNames;
		private ChartTreeData _treeData;
		private LineCollection _pointBorders;
		private FillCollection _pointFills;
		private Line _pointBorder;
		private Fill _pointFill; // private member data
		private bool _labelContainsCategoryName;
		private bool _labelContainsValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="SunburstSeries"/> class.
		/// </summary>
		public SunburstSeries()
			: base()
		{
            _values = new DoubleCollection();
			_categoryNames = new StringCollectionCollection();
			// The tree is built over the same collection instances exposed by Values and
			// CategoryNames, so edits to those collections are what the tree reflects; replacing
			// either field without rebuilding the tree would leave it reading the old data.
			_treeData = new ChartTreeData(_categoryNames, _values, SortOrder.Descending, true);

			_pointBorders = new LineCollection();
			_pointFills = new FillCollection();
			_pointBorder = _defaultPointBorder;
			_pointFill = _defaultPointFill;
			_labelContainsCategoryName = _defaultLabelContainsCategoryName;
			_labelContainsValue = _defaultLabelContainsValue;

			this.LabelVisible = _defaultLabelVisible;
			// Tree, border and fill changes are all forwarded as this series' Changed event so a
			// redraw follows any edit to the data or per-point appearance.
			_treeData.TreeChanged += new EventHandler(bd_Changed);
			_pointBorders.Changed += new EventHandler(cBorderCollectionChanged);
			_pointFills.Changed += new EventHandler(cFillCollectionChanged);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the data point labels
		/// are to be drawn in the chart.
		/// </summary>
		[
		FpCategory("Category_Labels"),
		DefaultValue(_defaultLabelVisible),
		ResourceKey("Series_LabelVisible")
		]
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
		/// Initializes a new instance of the <see cref="SunburstSeries"/> class.
		/// </summary>
		///<param name="series">The source <see cref="SunburstSeries"/>.</param>
		public SunburstSeries(SunburstSeries series)
			: base(series)
		{
            // Values and category names are copied into new collections, so edits to the clone's
            // data never reach the source series.
            _values = new DoubleCollection(series._values);
			_categoryNames = new StringCollectionCollection(series._categoryNames);
			// A fresh tree is built over the copied collections instead of sharing the source
			// tree, which would keep pointing at the source's data.
			_treeData = new ChartTreeData(_categoryNames, _values, SortOrder.Descending, true);
			_pointBorders = new LineCollection(series._pointBorders);
			_pointFills = new FillCollection(series._pointFills);
			// The series-wide Border and Fill objects are assigned by reference, so the clone and
			// the source hold the same Line and Fill instances.
			_pointBorder = series._pointBorder;
			_pointFill = series._pointFill;
			_labelContainsCategoryName = series._labelContainsCategoryName;
			_labelContainsValue = series._labelContainsValue;
			// Handlers are attached only to the new collections; the copied ones carry no
			// subscription back to the source series.
			_treeData.TreeChanged += new EventHandler(bd_Changed);
			_pointBorders.Changed += new EventHandler(cBorderCollectionChanged);
			_pointFills.Changed += new EventHandler(cFillCollectionChanged);
		}

		/// <summary>
		/// Creates a new <see cref="SunburstSeries"/> object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new <see cref="SunburstSeries"/> object that is a copy of this instance.</returns>
		public object Clone()
		{
			return new SunburstSeries(this);
		}

		/// <summary>
		/// Gets the collection of numeric or relative values.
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
				return _values;
			}
		}

		/// <summary>
		/// Gets the collection of category name paths.
		/// </summary>
		[
		FpCategory("Category_Data"),
		ResourceKey("Series_CategoryNames"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public StringCollectionCollection CategoryNames
		{
			get
			{
				return _categoryNames;
			}
		}

		/// <summary>
		/// Gets the tree built from the category names and values.
		/// </summary>
		[
		FpCategory("Category_Data"),
		ResourceKey("Series_Values"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		internal ChartTreeData TreeData
		{
			get
			{
				return _treeData;
			}
		}

		/// <summary>
		/// Gets the number of points in a series.
		/// </summary>
		[
		Browsable(false),
		FpCategory("Category_Data"),
		ResourceKey("Count")
		]
		public override Int32 Count
		{
			get
			{
				// Count is the number of tree nodes, not the number of entries in Values, because
				// the tree also holds nodes built from the category paths.
				return _treeData.Nodes.Count;
			}
		}

		/// <summary>
		/// Gets the level of node in the tree.
		/// </summary>
		/// <value>The level of node in the tree.</value>
		internal int TreeLevel
		{
			get
			{
				return _treeData.Depth;
			}
		}

		/// <summary>
		/// Gets the collection of border lines for each individual data <b>Point</b>.
		/// </summary>
		[
		FpCategory("Category_Appearance"),
		ResourceKey("Series_PointBorders"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public LineCollection Borders
		{
			get
			{
				return _pointBorders;
			}
		}

		/// <summary>
		/// Gets the collection of <see cref="Fills"/> for each individual data <b>Point</b>
		/// </summary>
		[
		FpCategory("Category_Appearance"),
		ResourceKey("Series_PointFills"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public FillCollection Fills
		{
			get
			{
				return _pointFills;
			}
		}

		/// <summary>
		/// Gets or sets Border color and style as a <see cref="Line"/> object.
		/// </summary>
		[
		FpCategory("Category_Appearance"),
		DefaultValue(_defaultPointBorder),
		ResourceKey("Border")
		]
		public Line Border
		{
			get
			{
				return _pointBorder;
			}
			set
			{
				if (_pointBorder != value)
				{
					_pointBorder = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets data point Fill as a <see cref="FarPoint.Win.Chart.Fill"/>.
		/// </summary>
		[
		FpCategory("Category_Appearance"),
		DefaultValue(_defaultPointFill),
		ResourceKey("Fill")
		]
		public Fill Fill
		{
			get
			{
				return _pointFill;
			}
			set
			{
				if (_pointFill != value)
				{
					_pointFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating where or not the labels should contain category name
		/// </summary>
		[
		FpCategory("Category_Labels"),
		DefaultValue(_defaultLabelContainsCategoryName),
		ResourceKey("Series_LabelContainsCategoryName")
		]
		public bool LabelContainsCategoryName
		{
			get
			{
				return _labelContainsCategoryName;
			}
			set
			{
				if (_labelContainsCategoryName != value)
				{
					_labelContainsCategoryName = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether where or not the labels should contain value
		/// </summary>
		[
		FpCategory("Category_Labels"),
		DefaultValue(_defaultLabelContainsValue),
		ResourceKey("Series_LabelContainsValue")
		]
		public bool LabelContainsValue
		{
			get
			{
				return _labelContainsValue;
			}
			set
			{
				if (_labelContainsValue != value)
				{
					_labelContainsValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the category name of the data point from the tree.
		/// </summary>
		/// <param name="pointIndex">Index of the point.</param>
		public string GetCateGoryNames(int pointIndex)
		{
			// pointIndex indexes the tree's node list, not Values or CategoryNames directly.
			return _treeData.Nodes[pointIndex].Category;
		}

		/// <summary>
		/// Gets the value of the data point from the tree.
		/// </summary>
		/// <param name="pointIndex">Index of the point.</param>
		public double GetValue(int pointIndex)
		{
			return _treeData.Nodes[pointIndex].Value;
		}

		void bd_Changed(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		void cBorderCollectionChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		void cFillCollectionChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Walks the subtree below rootPointIndex depth first and sets each descendant's per-point
		/// border to null; the root's own entry is left as is. Each child's PointIndex must be a
		/// valid index into Borders.
		/// </summary>
		internal void ClearBorderBranch(int rootPointIndex)
		{
			ChartTreeNode drawNode = TreeData.Nodes[rootPointIndex];
			for (int i = 0; i < drawNode.ChildNodes.Count; i++)
			{
				Borders[drawNode.ChildNodes[i].PointIndex] = null;
				ClearBorderBranch(drawNode.ChildNodes[i].PointIndex);
			}
		}

		/// <summary>
		/// Same walk as ClearBorderBranch, clearing per-point fills of every descendant while
		/// keeping the root's fill.
		/// </summary>
		internal void ClearFillBranch(int rootPointIndex)
		{
			ChartTreeNode drawNode = TreeData.Nodes[rootPointIndex];
			for (int i = 0; i < drawNode.ChildNodes.Count; i++)
			{
				Fills[drawNode.ChildNodes[i].PointIndex] = null;
				ClearFillBranch(drawNode.ChildNodes[i].PointIndex);
			}
		}

		#region IXmlSerializable Members

		/// <summary>
		/// This method is reserved and should not be used. 
		/// When implementing the <see cref="T:System.Xml.Serialization.IXmlSerializable" /> interface, you should return null (Nothing in Visual Basic) from this method
		///  and instead, if specifying a custom schema is required, apply the <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute" /> to the class.
		/// </summary>
		/// <returns>An <see cref="T:System.Xml.Schema.XmlSchema" /> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)" />
		///  method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)" /> method.</returns>
		public override XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Generates an object from its XML representation.
		/// </summary>
		/// <param name="reader"><see cref="T:System.Xml.XmlReader" /> stream from which the object is deserialized. </param>
		public override void ReadXml(XmlReader reader)
		{
			ChartHelpers.IValueConverter borderConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter labelBackgroundConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));
			ChartHelpers.IValueConverter lableStyleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Single));

			// Border and Fill attributes are written only when non-null, so on read a missing
			// attribute is handed to the converter as null.
			_pointBorder = (Line)borderConverter.FromInvariantString(reader.GetAttribute("Border"));
			_pointFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("Fill"));
			// bool.Parse throws when either label attribute is absent; WriteXml always emits both.
			_labelContainsCategoryName = bool.Parse(reader.GetAttribute("LabelContainsCategoryName"));
			_labelContainsValue = bool.Parse(reader.GetAttribute("LabelContainsValue"));

			// The attributes must be read before the base call, which moves the reader into the
			// child elements.
			base.ReadXml(reader);
		}

		/// <summary>
		/// Override this method to properly handle nested XML elements for this object type.
		/// </summary>
		/// <param name="reader">The <see cref="T:System.Xml.XmlReader" /> stream from which to the object will be deserialized.</param>
		/// <returns>true if the element has been handled; false if not.</returns>
		protected override bool ReadXmlElement(XmlReader reader)
		{
			if (base.ReadXmlElement(reader))
				return true;

			if (ReadXmlElementSelf(reader))
				return true;

			return false;
		}

		private bool ReadXmlElementSelf(XmlReader reader)
		{
			if (reader.Name == "Values")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, _values);
				// The tree is only marked dirty, not rebuilt, after the collections are refilled
				// from XML.
				_treeData.MarkDirty();
				return true;
			}
			if (reader.Name == "CategoryNames")
			{
				ChartHelpers.ReadStringCollectionCollectionXml(reader, _categoryNames);
				_treeData.MarkDirty();
				return true;
			}
			if (reader.Name == "Borders")
			{
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter borderLineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
					// Existing per-point borders are cleared only when the element has attributes,
					// so an empty Borders element leaves the current list untouched.
					_pointBorders.Clear();
					while (reader.MoveToNextAttribute())
					{
						// Attributes are added in document order, so index i comes from the
						// attribute WriteXml wrote as "border" + i.
						_pointBorders.Add((Line)borderLineConverter.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			if (reader.Name == "Fills")
			{
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter gradientFillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
					_pointFills.Clear();
					while (reader.MoveToNextAttribute())
					{
						// Fills follow the same rule: attribute order gives the point index.
						_pointFills.Add((Fill)gradientFillConverter.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer"><see cref="T:System.Xml.XmlWriter" /> stream to which the object is serialized. </param>
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("SunburstSeries");
			ChartHelpers.IValueConverter borderConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
			ChartHelpers.IValueConverter labelBackgroundConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Bevel));
			ChartHelpers.IValueConverter lableStyleConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Single));

			// Omitting null Border or Fill keeps the attribute absent rather than writing an empty
			// converter string.
			if (Border != null)
				writer.WriteAttributeString("Border", borderConverter.ToInvariantString(Border));
			if (Fill != null)
				writer.WriteAttributeString("Fill", fillConverter.ToInvariantString(Fill));

			writer.WriteAttributeString("LabelContainsCategoryName", LabelContainsCategoryName.ToString());
			writer.WriteAttributeString("LabelContainsValue", LabelContainsValue.ToString());

			// Attributes have to precede the base call, since once the base writes child content
			// no more attributes can go on the start element.
			base.WriteXml(writer);

			writer.WriteStartElement("Values");
			if (_values != null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer, _values, "value");
			}
			writer.WriteEndElement();

			writer.WriteStartElement("CategoryNames");
			if (_categoryNames != null)
			{
				ChartHelpers.WriteStringCollectionCollectionXml(writer, _categoryNames, "category");
			}
			writer.WriteEndElement();

			writer.WriteStartElement("Fills");
			if (_pointFills != null && _pointFills.Count > 0)
			{
				for (int i = 0; i < _pointFills.Count; i++)
				{
					// Each per-point fill becomes an attribute named "fill" plus its index on a
					// single Fills element; ReadXmlElementSelf rebuilds the list in attribute
					// order.
					writer.WriteAttributeString("fill" + i.ToString(), fillConverter.ToInvariantString(_pointFills[i]));
				}
			}
			writer.WriteEndElement();

			writer.WriteStartElement("Borders");
			if (_pointBorders != null && _pointBorders.Count > 0)
			{
				for (int j = 0; j < _pointBorders.Count; j++)
				{
					writer.WriteAttributeString("border" + j.ToString(), borderConverter.ToInvariantString(_pointBorders[j]));
				}
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		#endregion

		#region ISerializable

		/// <summary> 
		/// Initializes a new instance of the <see cref="SunburstSeries"/> class. 
		/// </summary> 

		protected SunburstSeries(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			_categoryNames = (StringCollectionCollection)info.GetValue("CategoryNames", typeof(StringCollectionCollection));
			_values = (DoubleCollection)info.GetValue("Values", typeof(DoubleCollection));
			// The tree is rebuilt over the deserialized collections; it is not itself stored in
			// the binary form.
			_treeData = new ChartTreeData(_categoryNames, _values, SortOrder.Descending, true);

			_pointBorder = (Line)info.GetValue("Border", typeof(Line));
			_pointBorders = (LineCollection)info.GetValue("Borders", typeof(LineCollection));
			_pointFill = (Fill)info.GetValue("Fill", typeof(Fill));
			_pointFills = (FillCollection)info.GetValue("Fills", typeof(FillCollection));
			// This goes through the property setter and so may raise Changed during construction,
			// unlike the other fields, which are assigned directly.
			this.LabelContainsValue = (bool)info.GetValue("LabelContainsValue", typeof(bool));
			// The key's lowercase spelling must match GetObjectData exactly or deserialization
			// fails.
			_labelContainsCategoryName = (bool)info.GetValue("labelContainsCategoryName", typeof(bool));

            // Handlers are attached only after all collections are restored, because the
            // deserialized instances are new objects.
            _treeData.TreeChanged += new EventHandler(bd_Changed);
            _pointBorders.Changed += new EventHandler(cBorderCollectionChanged);
            _pointFills.Changed += new EventHandler(cFillCollectionChanged);
		}

        /// <summary> 
        /// Implement this method to serialize data. 
        /// </summary> 
        /// <param name="info">Data to populate with object data.</param> 
        /// <param name="context">Description of the source and destination of the specified serialized stream.</param> 

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("CategoryNames", _categoryNames);
			info.AddValue("Values", _values);
			info.AddValue("Border", _pointBorder); 
			info.AddValue("Borders", _pointBorders);
			info.AddValue("Fill", _pointFill);
			info.AddValue("Fills", _pointFills);
			info.AddValue("LabelContainsValue", _labelContainsValue);
			// Keys here must stay in step with the serialization constructor, including the
			// lowercase "labelContainsCategoryName".
			info.AddValue("labelContainsCategoryName", _labelContainsCategoryName);
		}
		#endregion

		#region ICategorySeriesData

		IDataSourceHolder ICategorySeriesData.CategoryNames
		{
			get { return this.CategoryNames; }
		}

		IDataSourceHolder ICategorySeriesData.Values
		{
			get { return this._values; }
		}

		BorderStyleKind ICategorySeriesData.ChartType
		{
			get { return BorderStyleKind.Dotted; }
		}

		internal override void ValidateLabelTextDirection(TextDirection value)
		{
			base.CheckLabelTextDirection(value);
		}

		internal override void ValidateLabelRotationAngle(int value)
		{
			base.CheckLabelRotationAngle(value);
		}
        #endregion
    }
}
