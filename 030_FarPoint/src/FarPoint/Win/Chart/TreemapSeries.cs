using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Provides the chart data and the optional DataPoint object specified by the x-coordinate value.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(global::FarPoint.Win.Chart.GenericTypeConverter<TreemapSeries>))]
	public class TreemapSeries : global::FarPoint.Win.Chart.Series, ICloneable, IXmlSerializable, ICategorySeriesData, IChartDataHost, ISerializable
	{
		#region Defaults

		/// <summary>
		/// Null border and fill are the defaults, so WriteXml omits those attributes and the
		/// DefaultValue attributes match a series that has never been styled.
		/// </summary>
		const global::FarPoint.Win.Chart.Line defautlBorder = null;
		const global::FarPoint.Win.Chart.Fill defautlFill = null;

		/// <summary>
		/// By default labels show the category name but not the value.
		/// </summary>
		const bool defaultLabelContainsCategoryName = true;
		const bool defaultLabelContainsValue = false;

		const bool defaultLabelVisible = true;

		#endregion

		#region Private Members

		/// <summary>
		/// Category names and values are the raw input, and treeData is built over these two
		/// collections, so replacing either instance would leave the tree reading the old one.
		/// </summary>
		private global::FarPoint.Win.Chart.StringCollectionCollection categoryNamesCollection;
		private global::FarPoint.Win.Chart.DoubleCollection valuesCollection;

		private ChartTreeData treeData;
		private FillCollection fillCollection;
		private LineCollection borderCollection;

		private global::FarPoint.Win.Chart.Line border;
		private global::FarPoint.Win.Chart.Fill fill;

		private bool labelContainsCategoryName;
		private bool labelContainsValue;

		/// <summary>
		/// Overlapping is the starting label option, matching the DefaultValue on LabelOption;
		/// ReadXml keeps the current option when the attribute is missing or unrecognised.
		/// </summary>
		private LabelOption labelOption = LabelOption.Overlapping;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="TreemapSeries"/> class.
		/// </summary>
		public TreemapSeries()
		{
			valuesCollection = new DoubleCollection();
			categoryNamesCollection = new StringCollectionCollection();
			// The tree is built unsorted over the same collection instances, so edits to
			// CategoryNames or Values reach it without copying.
			treeData = new ChartTreeData(categoryNamesCollection, valuesCollection, SortOrder.Unsorted, false, true);

			borderCollection = new LineCollection();
			fillCollection = new FillCollection();

			border = defautlBorder;
			fill = defautlFill;

			this.LabelVisible = defaultLabelVisible;

			this.labelContainsCategoryName = defaultLabelContainsCategoryName;
			this.labelContainsValue = defaultLabelContainsValue;

			// Category changes are forwarded directly, in addition to the tree's own change event,
			// so both raise OnChanged.
			categoryNamesCollection.Changed += TreemapSeries_CategoriesChanged;
			treeData.TreeChanged += TreemapSeries_TreeChanged;
			borderCollection.Changed += TreemapSeries_BordersChanged;
			fillCollection.Changed += BarSeries_FillsChanged;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TreemapSeries"/> class by using the specified <see cref="TreemapSeries"/> <paramref name="series"/>.
		/// </summary>
		/// <param name="series">The <see cref="TreemapSeries"/> series.</param>
		public TreemapSeries(TreemapSeries series)
			:
			base(series)
		{
			// The value and category collections are copied, so the clone and the source can be
			// edited separately; the tree is then rebuilt over the copies instead of being shared.
			valuesCollection = new DoubleCollection(series.valuesCollection);
			categoryNamesCollection = new StringCollectionCollection(series.categoryNamesCollection);
			treeData = new ChartTreeData(categoryNamesCollection, valuesCollection, SortOrder.Unsorted, false, true);

			borderCollection = new LineCollection(series.borderCollection);
			fillCollection = new FillCollection(series.fillCollection);

			// The single Border and Fill are assigned by reference, so the clone shares those
			// objects with the source.
			border = series.border;
			fill = series.fill;

			this.labelContainsCategoryName = series.labelContainsCategoryName;
			this.labelContainsValue = series.labelContainsValue;
			this.labelOption = series.labelOption;

			// Handlers are attached again because event subscriptions are not carried over to the
			// copied collections.
			categoryNamesCollection.Changed += TreemapSeries_CategoriesChanged;
			treeData.TreeChanged += TreemapSeries_TreeChanged;
			borderCollection.Changed += TreemapSeries_BordersChanged;
			fillCollection.Changed += BarSeries_FillsChanged;
		}
		#endregion

		#region ICloneable Members
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public object Clone()
		{
			return new global::FarPoint.Win.Chart.TreemapSeries(this);
		}
		#endregion

		#region Series Data
		/// <summary>
		/// Gets the y-coordinate values of the data points in the ChartDataSeries.
		/// </summary>
		/// <value>A <see cref="DoubleCollection"/> of y-coordinate values of the data points in the <see cref="Series"/>.</value>
		/// <remarks>When you add y-coordinates and their categorie names in the Values and CategoryNamesCollection, the data points are automatically created.</remarks>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_Values")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection Values
		{
			get { return valuesCollection; }
		}

		/// <summary>
		/// Gets the x-coordinate values of the data points in the ChartDataSeries.
		/// </summary>
		/// <value>A <see cref="StringCollectionCollection"/> of x-coordinate values of the data points in the <see cref="Series"/>.</value>
		/// <remarks>When you add x-coordinates and their value in the CategoryNames and ValuesCollection, the data points are automatically created.</remarks>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_CategoryNames")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StringCollectionCollection CategoryNames
		{
			get { return categoryNamesCollection; }
		}

		/// <summary>
		/// Gets the tree built from the category names and values of the series.
		/// </summary>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_Values")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		internal ChartTreeData TreeData
		{
			get { return treeData; }
		}

		/// <summary>
		/// Gets the number of the data points in the ChartDataSeries.
		/// </summary>
		/// <value>An <see cref="Int32"/> value specifying the number of the data points in the ChartDataSeries.</value>
		[Browsable(false)]
		[FpCategory("Category_Data")]
		[ResourceKey("Count")]
		public override int Count
		{
			// Count is the number of tree nodes, not the number of raw values, so it can differ
			// from Values.Count once grouping nodes exist.
			get { return treeData.Nodes.Count; }
		}

		/// <summary>
		/// TreeLevel is the depth reported by the tree built from the category names.
		/// </summary>
		internal int TreeLevel
		{
			get
			{
				return treeData.Depth;
			}
		}


		#endregion

		#region Series Appearance

		/// <summary>
		/// Gets the collection of <see cref="Line"/> objects that are used to draw the borders of the treemap rectangles.
		/// </summary>
		/// <value>A <see cref="LineCollection"/> object that contains the line collection that are used to draw the borders of the treemap rectangle.</value>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_BarBorders")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineCollection Borders
		{
			get { return borderCollection; }
		}

		/// <summary>
		/// Gets the collection of <see cref="Fill"/> objects that are used to fill the interior of the treemap rectangle.
		/// </summary>
		/// <value>A <see cref="FillCollection"/> object that contains the fill collection that are used to fill the interior of the treemap rectangle.</value>
		[FpCategory("Category_Appearance")]
		[ResourceKey("Series_BarFills")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FillCollection Fills
		{
			get { return fillCollection; }
		}

		/// <summary>
		/// Gets or sets the <see cref="Line"/> object that is used to draw the treemap rectangle border.
		/// </summary>
		/// <value>A <see cref="Line"/> that is used to draw the treemap rectangle border.</value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(defautlBorder)]
		[ResourceKey("Series_Border")]
		public Line Border
		{
			get { return border; }
			set
			{
				if (border != value)
				{
					border = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="Fill"/> object that is used to fill the interior of the treemap rectangle.
		/// </summary>
		/// <value>A <see cref="Fill"/> object used to fill the interior of the treemap rectangle.</value>
		[FpCategory("Category_Appearance")]
		[DefaultValue(defautlFill)]
		[ResourceKey("Series_Fill")]
		public Fill Fill
		{
			get { return fill; }
			set
			{
				if (fill != value)
				{
					fill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region Labels
		/// <summary>
		/// Gets or sets the value indicating the data point label positioning option for this <see cref="Series"/>.
		/// </summary>
		/// <value>A <see cref="LabelOption"/> value specifying the data point label positioning option for this <see cref="Series"/>.</value>
		[DefaultValue(LabelOption.Overlapping)]
		[ResourceKey("Series_LabelOption")]
		public LabelOption LabelOption
		{
			get { return labelOption; }
			set
			{
				if (labelOption != value)
				{
					labelOption = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the value indicating the labels visibility status for this <see cref="Series"/>.
		/// </summary>
		/// <value>A <see cref="Boolean"/> value specifying whether the data point labels of this <see cref="Series"/> are visible.</value>
		[FpCategory("Category_Labels")]
		[DefaultValue(defaultLabelVisible)]
		[ResourceKey("Series_LabelVisible")]
		public override bool LabelVisible
		{
			get { return base.LabelVisible; }
			set { base.LabelVisible = value; }
		}

		internal override void ValidateLabelTextDirection(TextDirection direction)
		{
			base.CheckLabelTextDirection(direction);
		}

		internal override void ValidateLabelRotationAngle(int angle)
		{
			base.CheckLabelRotationAngle(angle);
		}

		/// <summary>
		/// Gets or sets the value indicating the category name status in the labels for this <see cref="Series"/>.
		/// </summary>
		/// <value>A <see cref="Boolean"/> value specifying the category name status in the labels for this <see cref="Series"/>.</value>
		[FpCategory("Category_Labels")]
		[DefaultValue(defaultLabelContainsCategoryName)]
		[ResourceKey("Series_LabelContainsCategoryName")]
		public bool LabelContainsCategoryName
		{
			get { return labelContainsCategoryName; }
			set
			{
				if (labelContainsCategoryName != value)
				{
					labelContainsCategoryName = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the value indicating the value status in the labels for this <see cref="Series"/>.
		/// </summary>
		/// <value>A <see cref="Boolean"/> value specifying the y-coordinate value status in the labels for this <see cref="Series"/>.</value>
		[FpCategory("Category_Labels")]
		[DefaultValue(defaultLabelContainsValue)]
		[ResourceKey("Series_LabelContainsValue")]
		public bool LabelContainsValue
		{
			get { return labelContainsValue; }
			set
			{
				if (labelContainsValue != value)
				{
					labelContainsValue = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region ICategorySeriesData

		IDataSourceHolder ICategorySeriesData.CategoryNames
		{
			get { return CategoryNames; }
		}

		IDataSourceHolder ICategorySeriesData.Values
		{
			get { return this.valuesCollection; }
		}

		BorderStyleKind ICategorySeriesData.ChartType
		{
			// The value for the chart type is fixed and does not depend on any setting of the
			// series.
			get { return BorderStyleKind.Dashed; }
		}
		#endregion

		#region Me
		/// <summary>
		/// Gets the x-coordinate name of the series at the given point index.
		/// </summary>
		/// <param name="pointIndex">The point index.</param>
		/// <returns>The name of the x-coordinate at the specified point index.</returns>
		public string GetCategoryNames(int pointIndex)
		{
			// The point index addresses tree nodes, so an index valid for Values may fail or
			// return a grouping node here.
			return treeData.Nodes[pointIndex].Category;
		}


		/// <summary>
		/// Gets the y-coordinate value of the data points within an ChartDataSeries.
		/// </summary>
		/// <param name="pointIndex">The point index.</param>
		/// <returns>A y-coordinate  of the data points at the given point index.</returns>
		public double GetValue(int pointIndex)
		{
			return treeData.Nodes[pointIndex].Value;
		}
		#endregion

		#region Data events handlers



		void TreemapSeries_TreeChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		void TreemapSeries_CategoriesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		void TreemapSeries_BordersChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		void BarSeries_FillsChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		#region Tree Node Members

		/// <summary>
		/// Sets the border entry to null for every descendant of the node, recursing through each
		/// level. Borders is indexed by each child's PointIndex, so it must have an entry for every
		/// such index.
		/// </summary>
		internal void ClearChildBorders(int nodeIndex)
		{
			ChartTreeNode node = TreeData.Nodes[nodeIndex];
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				this.Borders[node.ChildNodes[i].PointIndex] = null;
				ClearChildBorders(node.ChildNodes[i].PointIndex);
			}

		}

		/// <summary>
		/// In spite of its name, this clears the Fills entries of every descendant of the node,
		/// recursing like ClearChildBorders.
		/// </summary>
		internal void CheckLabelRotationAngle(int nodeIndex)
		{
			ChartTreeNode node = TreeData.Nodes[nodeIndex];
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				this.Fills[node.ChildNodes[i].PointIndex] = null;
				CheckLabelRotationAngle(node.ChildNodes[i].PointIndex);
			}
		}
		#endregion

		#endregion

		#region Xml Serialization


		/// <summary>
		/// Gets an instance of an XmlSchema.
		/// </summary>
		/// <returns>Returns null.</returns>
		public override XmlSchema GetSchema()
		{
			return null;
		}
		/// <summary>
		/// Sets the instance of the System.Xml.XmlReader and deserializes the object.
		/// </summary>
		/// <param name="reader">An System.Xml.XmlReader stream from which the object is deserialized.</param>
		/// <remarks>It shouldn't be called directly, but can be used to preserve polymorphism when overriding in derived class.</remarks>
		public override void ReadXml(XmlReader reader)
		{
			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));

			// The converters are handed null when the Border or Fill attribute is absent, because
			// WriteXml omits them when they are null.
			this.border = (Line)lineConverter.FromInvariantString(reader.GetAttribute("Border"));
			this.fill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("Fill"));

			// bool.Parse throws if either attribute is missing, so these two attributes are
			// required, unlike Border and Fill.
			this.labelContainsCategoryName = bool.Parse(reader.GetAttribute("LabelContainsCategoryName"));
			this.labelContainsValue = bool.Parse(reader.GetAttribute("LabelContainsValue"));

			// An unknown or missing LabelOption leaves the current option unchanged instead of
			// throwing.
			switch (reader.GetAttribute("LabelOption"))
			{
				case "None":
					this.labelOption = LabelOption.None;
					break;
				case "Overlapping":
					this.labelOption = LabelOption.Overlapping;
					break;
				case "Banner":
					this.labelOption = LabelOption.Banner;
					break;
			}

			// The base class is read after this class's attributes, while the reader is still on
			// the element's attributes; its child elements arrive through ReadXmlElement.
			base.ReadXml(reader);
		}

		/// <summary>
		/// Sets the instance of the System.Xml.XmlReader and deserializes the object's inner xml element.
		/// </summary>
		/// <param name="reader">An System.Xml.XmlReader stream from which the object is deserialized.</param>
		/// <returns>If the element is supported by this object, it returns true; otherwise false.</returns>
		/// <remarks>It will be called whenever undefined element occurs while deserializing the object.</remarks>
		protected override bool ReadXmlElement(XmlReader reader)
		{
			// Base elements are tried first, so an element name the base class handles is never
			// read as series data.
			if (base.ReadXmlElement(reader)) { return true; }
			if (ReadDataSeriesXmlElement(reader)) { return true; }
			return false;
		}

		private bool ReadDataSeriesXmlElement(XmlReader reader)
		{
			if (reader.Name == "Values")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader, valuesCollection);
				// The tree is marked dirty after a bulk load so it rebuilds from the new data.
				treeData.MarkDirty();
				return true;
			}
			if (reader.Name == "CategoryNames")
			{
				ChartHelpers.ReadStringCollectionCollectionXml(reader, categoryNamesCollection);
				treeData.MarkDirty();
				return true;
			}
			if (reader.Name == "Borders")
			{
				// An element without attributes leaves the existing Borders as they are; it does
				// not clear them.
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
					Borders.Clear();
					// Lines are added in attribute order, matching the border0, border1 and so on
					// written by WriteXml; the attribute names themselves are ignored.
					while (reader.MoveToNextAttribute())
					{
						Borders.Add((Line)lineConverter.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			if (reader.Name == "Fills")
			{
				if (reader.HasAttributes)
				{
					ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
					Fills.Clear();
					while (reader.MoveToNextAttribute())
					{
						Fills.Add((Fill)fillConverter.FromInvariantString(reader.ReadContentAsString()));
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts the value of this instance to its equivalent XML representation using the specified surrogate and vice versa.
		/// </summary>
		/// <param name="writer">An System.Xml.XmlWriter stream to which the object is serialized.</param>
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("TreemapSeries");

			ChartHelpers.IValueConverter lineConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
			ChartHelpers.IValueConverter fillConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));

			// A null Border or Fill is written as a missing attribute, and ReadXml hands that null
			// on to the converter.
			if (this.border != null)
				writer.WriteAttributeString("Border", lineConverter.ToInvariantString(this.border));

			if (this.fill != null)
				writer.WriteAttributeString("Fill", fillConverter.ToInvariantString(this.fill));

			writer.WriteAttributeString("LabelContainsCategoryName", this.labelContainsCategoryName.ToString());
			writer.WriteAttributeString("LabelContainsValue", this.labelContainsValue.ToString());
			writer.WriteAttributeString("LabelOption", this.labelOption.ToString());

			// The base class writes after this class's attributes and before the child elements,
			// because attributes must be written before any child element is opened.
			base.WriteXml(writer);

			writer.WriteStartElement("Values");
			if (this.valuesCollection != null)
				ChartHelpers.WriteDoubleCollectionXml(writer, this.valuesCollection, "value");
			writer.WriteEndElement();

			writer.WriteStartElement("CategoryNames");
			if (this.categoryNamesCollection != null)
				ChartHelpers.WriteStringCollectionCollectionXml(writer, this.categoryNamesCollection, "category");
			writer.WriteEndElement();

			// Each fill is stored as an attribute named by its index, for example fill0, fill1,
			// fill2 for three entries. An empty collection writes an empty element, which ReadXml
			// skips without clearing.
			writer.WriteStartElement("Fills");
			if (this.fillCollection != null && this.fillCollection.Count > 0)
			{
				for (int i = 0; i < this.fillCollection.Count; i++)
				{
					writer.WriteAttributeString("fill" + i, fillConverter.ToInvariantString(this.fillCollection[i]));
				}
			}
			writer.WriteEndElement();

			writer.WriteStartElement("Borders");
			if (this.borderCollection != null && this.borderCollection.Count > 0)
			{
				for (int i = 0; i < this.borderCollection.Count; i++)
				{
					writer.WriteAttributeString("border" + i, lineConverter.ToInvariantString(this.borderCollection[i]));
				}
			}
			writer.WriteEndElement();

			writer.WriteEndElement();

		}
		#endregion

		#region Serialization

		/// <summary>
		/// Initializes a new instance of the <see cref="TreemapSeries"/> class
		/// with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		/// <remarks>It shouldn't be called directly, but can be used to preserve polymorphism when overriding in derived class.</remarks>
		protected TreemapSeries(SerializationInfo info, StreamingContext context)
			:
			base(info, context)
		{
			// The keys must match GetObjectData exactly, including the lower-case
			// labelContainsCategoryName.
			this.categoryNamesCollection = (StringCollectionCollection)info.GetValue("CategoryNames", typeof(StringCollectionCollection));
			this.valuesCollection = (DoubleCollection)info.GetValue("Values", typeof(DoubleCollection));
			treeData = new ChartTreeData(categoryNamesCollection, valuesCollection, SortOrder.Unsorted, false, true);

			this.border = (Line)info.GetValue("Border", typeof(Line));
			this.borderCollection = (LineCollection)info.GetValue("Borders", typeof(LineCollection));

			this.fill = (Fill)info.GetValue("Fill", typeof(Fill));
			this.fillCollection = (FillCollection)info.GetValue("Fills", typeof(FillCollection));

			// This goes through the property setter, unlike its neighbours, so it may raise
			// OnChanged during construction.
			this.LabelContainsValue = (bool)info.GetValue("LabelContainsValue", typeof(bool));
			this.labelContainsCategoryName = (bool)info.GetValue("labelContainsCategoryName", typeof(bool));

			this.labelOption = (LabelOption)info.GetValue("LabelOption", typeof(LabelOption));

			// No handler is attached to categoryNamesCollection here, unlike the other
			// constructors, so category changes reach OnChanged only through the tree's own event.
			treeData.TreeChanged += TreemapSeries_TreeChanged;
			borderCollection.Changed += TreemapSeries_BordersChanged;
			fillCollection.Changed += BarSeries_FillsChanged;
		}

		/// <summary>
		/// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the object.
		/// </summary>
		/// <param name="info">A System.Runtime.Serialization.SerializationInfo to populate with data.</param>
		/// <param name="context">The destination.</param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			// Each key written here is read back by name in the serialization constructor.
			info.AddValue("CategoryNames", this.categoryNamesCollection);
			info.AddValue("Values", this.valuesCollection);

			info.AddValue("Border", this.border);
			info.AddValue("Borders", this.borderCollection);

			info.AddValue("Fill", this.fill);
			info.AddValue("Fills", this.fillCollection);

			info.AddValue("LabelContainsValue", this.labelContainsValue);
			info.AddValue("labelContainsCategoryName", this.labelContainsCategoryName);

			info.AddValue("LabelOption", this.labelOption);
		}
		#endregion
	}
}
