/*
 * Holds the data and settings for a box-and-whisker chart series, built from a flat list of values
 * paired by position with a list of category names. A nested builder groups the values by category
 * name and redoes the grouping lazily after either source collection raises Changed. The series
 * turns each group into a statistics object holding quartiles, median, mean, whisker extents and
 * keyed outlier and inner points. Those statistics are cached, and the cache is rebuilt while a
 * dirty flag is set by value, category and quartile-method changes. Settings raise OnChanged only
 * when they actually change, and they persist through XML attribute and element names and
 * ISerializable keys, so each reader and its writer must be edited together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Values and category names are kept as two parallel collections paired by index, and the
    /// groups and statistics are derived from them on demand.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<BoxWhiskerSeries>))]
    public class BoxWhiskerSeries : YSeries, ICategorySeriesData, IChartDataHost, ICloneable, IStringArrayProvider, ISerializable
    {
        private float gapWidthValue;
        private bool showInnerPointsValue;
        private bool showOutlierPointsValue;
        private bool showMeanMarkersValue;
        private bool showMeanLineValue;
        private QuartileMethodType quartileMethodValue;
        /// <summary>
        /// Flat list of raw values: entry i belongs to category name i, and values past the last
        /// name fall into the empty-name group.
        /// </summary>
        private DoubleCollection valueCollection;
        private Line borderValue;
        private Fill fillValue;
        /// <summary>
        /// These defaults mirror the DefaultValue attributes on the properties and the
        /// constructor's assignments, so all three must be kept in step.
        /// </summary>
        private const Line DefaultBorder = null;
        private const Fill DefaultFill = null;
        private const float DefaultGapWidth = 1f;
        private const bool DefaultLabelContainsValue = true;
        private bool labelContainsValue;
        /// <summary>
        /// Not serialized, so every constructor rebuilds it over the current category and value
        /// collections and subscribes to it again.
        /// </summary>
        [NonSerialized]
        private SeriesDataBuilder seriesData;
        /// <summary>
        /// Starts true so the first read of the statistics builds them, and is set again by value,
        /// category, grouping and quartile-method changes.
        /// </summary>
        [NonSerialized]
        private bool isDirty = true;
        /// <summary>
        /// One entry per value group, in ValueGroups order; an entry is null when its group has no
        /// non-NaN value.
        /// </summary>
        private List<BoxStatistics> calculatedValues;
        private const bool DefaultShowInnerPoints = false;
        private const bool DefaultShowOutlierPoints = true;
        private const bool DefaultShowMeanMarkers = true;
        private const bool DefaultShowMeanLine = false;
        private const QuartileMethodType DefaultQuartileMethod = QuartileMethodType.Exclusive;

        /// <summary>
        /// The collections must exist before the builder is created, because the builder subscribes
        /// to their Changed events. The series subscribes as well, so one edit marks both the
        /// builder's groups and this series' statistics stale, then raises OnChanged.
        /// </summary>
        public BoxWhiskerSeries()
        {
            categoryData = new EnhanceStringCollection();
            borderValue = null;
            fillValue = null;
            valueCollection = new DoubleCollection();
            valueCollection.Changed += OnValuesChanged;
            gapWidthValue = 1f;
            quartileMethodValue = QuartileMethodType.Exclusive;
            showInnerPointsValue = false;
            showOutlierPointsValue = true;
            showMeanMarkersValue = true;
            showMeanLineValue = false;
            labelContainsValue = true;
            seriesData = new SeriesDataBuilder(this.CategoryNames, valueCollection);
            categoryData.Changed += OnCategoriesChanged;
            seriesData.SeriesDataChanged += new EventHandler(this.OnSeriesDataModified);
        }

        /// <summary>
        /// Marks the statistics stale when the builder reports that its grouped data changed.
        /// </summary>
        private void OnSeriesDataModified(object sender, EventArgs e)
        {
            this.isDirty = true;
        }

        /// <summary>
        /// Values and category names are copied into new collections with fresh handlers, so
        /// editing the copy leaves the source alone. Fill and Border are assigned by reference and
        /// stay shared. isDirty starts true from its initializer, so the copy computes its own
        /// statistics.
        /// </summary>
        public BoxWhiskerSeries(BoxWhiskerSeries series)
          : base(series)
        {
            quartileMethodValue = series.quartileMethodValue;
            showInnerPointsValue = series.showInnerPointsValue;
            showOutlierPointsValue = series.showOutlierPointsValue;
            showMeanMarkersValue = series.ShowMeanMarkers;
            showMeanLineValue = series.showMeanLineValue;
            labelContainsValue = series.labelContainsValue;
            gapWidthValue = series.gapWidthValue;
            fillValue = series.fillValue;
            borderValue = series.borderValue;
            categoryData = new EnhanceStringCollection(series.categoryData);
            categoryData.Changed += OnCategoriesChanged;
            valueCollection = new DoubleCollection(series.valueCollection);
            valueCollection.Changed += OnValuesChanged;
            seriesData = new SeriesDataBuilder(CategoryNames, valueCollection);
            seriesData.SeriesDataChanged += new EventHandler(this.OnSeriesDataModified);
        }

        /// <summary>
        /// Category edits change the grouping, so the statistics are marked stale before listeners
        /// are told.
        /// </summary>
        private void OnCategoriesChanged(object sender, EventArgs e)
        {
            isDirty = true;
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Delegates to the copy constructor, so the same copying and sharing rules apply.
        /// </summary>
        public object Clone()
        {
            return new BoxWhiskerSeries(this);
        }

        /// <summary>
        /// Counts distinct category groups, not raw values: names A, B, A over three values give 2.
        /// Reading it may trigger regrouping.
        /// </summary>
        [Browsable(false)]
        [FpCategory("Category_Data")]
        [ResourceKey("Count")]
        public override int Count
        {
            get
            {
                return SeriesData.CategoryNames.Length;
            }
        }

        /// <summary>
        /// The collection is returned live. Edits raise its Changed event, which marks the groups
        /// and statistics stale and raises OnChanged.
        /// </summary>
        [FpCategory("Category_Data")]
        [ResourceKey("Series_Values")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection Values
        {
            get
            {
                return valueCollection;
            }
        }

        [FpCategory("Category_Appearance")]
        [ResourceKey("BarBorder")]
        [DefaultValue((object)null)]
        public Line Border
        {
            get
            {
                return borderValue;
            }
            // Compared by reference, so assigning an equal but distinct Line still raises
            // OnChanged.
            set
            {
                if (object.ReferenceEquals(borderValue, value))
                    return;
                borderValue = value;
                OnChanged(EventArgs.Empty);
            }
        }

        [FpCategory("Category_Appearance")]
        [ResourceKey("BarFill")]
        [DefaultValue((object)null)]
        public Fill Fill
        {
            get
            {
                return fillValue;
            }
            set
            {
                if (object.ReferenceEquals(fillValue, value))
                    return;
                fillValue = value;
                OnChanged(EventArgs.Empty);
            }
        }

        [FpCategory("Category_Appearance")]
        [ResourceKey("GapWidth")]
        [DefaultValue(1f)]
        public float GapWidth
        {
            get
            {
                return gapWidthValue;
            }
            set
            {
                if (gapWidthValue == value)
                    return;
                gapWidthValue = value;
                OnChanged(EventArgs.Empty);
            }
        }

        [FpCategory("Category_Appearance")]
        [ResourceKey("ShowInnerPoints")]
        [DefaultValue(false)]
        public bool ShowInnerPoints
        {
            get
            {
                return showInnerPointsValue;
            }
            set
            {
                if (showInnerPointsValue == value)
                    return;
                showInnerPointsValue = value;
                OnChanged(EventArgs.Empty);
            }
        }

        [FpCategory("Category_Appearance")]
        [ResourceKey("ShowOutlierPoints")]
        [DefaultValue(true)]
        public bool ShowOutlierPoints
        {
            get
            {
                return showOutlierPointsValue;
            }
            set
            {
                if (ShowOutlierPoints == value)
                    return;
                showOutlierPointsValue = value;
                OnChanged(EventArgs.Empty);
            }
        }

        [FpCategory("Category_Appearance")]
        [ResourceKey("ShowMeanMarkers")]
        [DefaultValue(true)]
        public bool ShowMeanMarkers
        {
            get
            {
                return showMeanMarkersValue;
            }
            set
            {
                if (showMeanMarkersValue == value)
                    return;
                showMeanMarkersValue = value;
                OnChanged(EventArgs.Empty);
            }
        }

        [FpCategory("Category_Appearance")]
        [ResourceKey("ShowMeanLine")]
        [DefaultValue(false)]
        public bool ShowMeanLine
        {
            get
            {
                return showMeanLineValue;
            }
            set
            {
                if (showMeanLineValue == value)
                    return;
                showMeanLineValue = value;
                OnChanged(EventArgs.Empty);
            }
        }

        [FpCategory("Category_Labels")]
        [ResourceKey("Series_LabelContainsValue")]
        [DefaultValue(true)]
        public bool LabelContainsValue
        {
            get
            {
                return labelContainsValue;
            }
            set
            {
                if (labelContainsValue == value)
                    return;
                labelContainsValue = value;
                OnChanged(EventArgs.Empty);
            }
        }

        [FpCategory("Category_Behavior")]
        [ResourceKey("QuartileMethod")]
        [DefaultValue(QuartileMethodType.Exclusive)]
        public QuartileMethodType QuartileMethod
        {
            get
            {
                return quartileMethodValue;
            }
            // Quartiles depend on the method, so unlike the appearance setters this one also marks
            // the statistics stale.
            set
            {
                if (quartileMethodValue == value)
                    return;
                quartileMethodValue = value;
                isDirty = true;
                OnChanged(EventArgs.Empty);
            }
        }

        BorderStyleKind ICategorySeriesData.ChartType
        {
            get
            {
                return BorderStyleKind.None;
            }
        }

        /// <summary>
        /// These expose the raw, ungrouped collections, not the grouped names and value groups of
        /// SeriesData.
        /// </summary>
        IDataSourceHolder ICategorySeriesData.CategoryNames
        {
            get
            {
                return CategoryNames;
            }
        }

        IDataSourceHolder ICategorySeriesData.Values
        {
            get
            {
                return valueCollection;
            }
        }

        internal SeriesDataBuilder SeriesData
        {
            get
            {
                return this.seriesData;
            }
        }

        public override XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Attributes are read first, and then the reader is handed to base.ReadXml. An absent or
        /// empty boolean attribute leaves its field at its current value, while a present one must
        /// parse as a bool or bool.Parse throws.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            ChartHelpers.IValueConverter stringConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter stringConverter1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            borderValue = (Line)stringConverter.FromInvariantString(reader.GetAttribute("Border"));
            fillValue = (Fill)stringConverter1.FromInvariantString(reader.GetAttribute("Fill"));
            string attribute = reader.GetAttribute("LabelContainsValue");
            if (!string.IsNullOrEmpty(attribute))
                labelContainsValue = bool.Parse(attribute);
            // The text matched here is the enum name that WriteXml writes. "Excluseve" is also
            // accepted as Exclusive, and a missing or unmatched value keeps the current method.
            string s = reader.GetAttribute("QuartileMethod");
            switch (s)
            {
                case "Excluseve":
                case "Exclusive":
                    quartileMethodValue = QuartileMethodType.Exclusive;
                    break;
                case "Inclusive":
                    quartileMethodValue = QuartileMethodType.Inclusive;
                    break;
            }
            string attribute1 = reader.GetAttribute("ShowMeanLine");
            if (!string.IsNullOrEmpty(attribute1))
                showMeanLineValue = bool.Parse(attribute1);
            // The attribute name ShowInerPoints must stay identical to the one WriteXml writes, or
            // the inner-points setting stops round-tripping.
            string attribute2 = reader.GetAttribute("ShowInerPoints");
            if (!string.IsNullOrEmpty(attribute2))
                showInnerPointsValue = bool.Parse(attribute2);
            string attribute3 = reader.GetAttribute("ShowMeanMarkers");
            if (!string.IsNullOrEmpty(attribute3))
                showMeanMarkersValue = bool.Parse(attribute3);
            string attribute4 = reader.GetAttribute("ShowOutlierPoints");
            if (!string.IsNullOrEmpty(attribute4))
                showOutlierPointsValue = bool.Parse(attribute4);
            base.ReadXml(reader);
        }

        /// <summary>
        /// Offers each child element to the base class first, then to this series; false tells the
        /// caller the element was not recognized.
        /// </summary>
        protected override bool ReadXmlElement(XmlReader reader)
        {
            if (base.ReadXmlElement(reader))
                return true;
            if (this.ReadSeriesElement(reader))
                return true;
            return false;
        }

        /// <summary>
        /// Reads into the existing collections rather than replacing them, so the handlers wired in
        /// the constructor stay attached. The element names must match those WriteXml emits.
        /// </summary>
        private bool ReadSeriesElement(XmlReader r)
        {
            if (r.Name == "Values")
            {
                ChartHelpers.ReadDoubleCollectionXml(r, valueCollection);
                return true;
            }
            if (!(r.Name == "CategoryNames"))
                return false;
            ChartHelpers.ReadStringCollectionXml(r, CategoryNames);
            return true;
        }

        /// <summary>
        /// Border and Fill are omitted when null, and ReadXml then finds them absent. Booleans are
        /// written with ToString as True or False, which bool.Parse accepts, and the quartile
        /// method is written as its enum name, which ReadXml's switch matches. The Values and
        /// CategoryNames elements are always written, left empty when their collection is null, and
        /// the outer element also wraps the base content.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("BoxWhiskerSeries");
            ChartHelpers.IValueConverter stringConverter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter stringConverter1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            if (borderValue != null)
                writer.WriteAttributeString("Border", stringConverter.ToInvariantString(borderValue));
            if (fillValue != null)
                writer.WriteAttributeString("Fill", stringConverter1.ToInvariantString(fillValue));
            writer.WriteAttributeString("LabelContainsValue", labelContainsValue.ToString());
            writer.WriteAttributeString("QuartileMethod", quartileMethodValue.ToString());
            writer.WriteAttributeString("ShowMeanLine", showMeanLineValue.ToString());
            writer.WriteAttributeString("ShowInerPoints", showInnerPointsValue.ToString());
            writer.WriteAttributeString("ShowMeanMarkers", showMeanMarkersValue.ToString());
            writer.WriteAttributeString("ShowOutlierPoints", showOutlierPointsValue.ToString());
            base.WriteXml(writer);
            writer.WriteStartElement("Values");
            if (valueCollection != null)
                ChartHelpers.WriteDoubleCollectionXml(writer, valueCollection, "value");
            writer.WriteEndElement();
            writer.WriteStartElement("CategoryNames");
            if (CategoryNames != null)
                ChartHelpers.WriteStringCollectionXml(writer, CategoryNames, "categoryName");
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Value edits change the grouped data, so the statistics are marked stale before
        /// OnChanged.
        /// </summary>
        private void OnValuesChanged(object sender, EventArgs e)
        {
            this.isDirty = true;
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns (Q1, median, Q3) for a sorted array. The quartile numbers 1, 2 and 3 become the
        /// fractions 0.25, 0.5 and 0.75 inside QuartileAux.
        /// </summary>
        private Tuple<double, double, double> ComputeQuartiles(double[] values, bool exclusive)
        {
            return new Tuple<double, double, double>(QuartileAux(values, 1.0, exclusive), QuartileAux(values, 2.0, exclusive), QuartileAux(values, 3.0, exclusive));
        }

        /// <summary>
        /// Truncates toward zero. When the cast doesn't reproduce the value and the value lies at
        /// or past an int limit, 0 is returned instead of the cast result. For example, 2.7 gives 2
        /// and 3e10 gives 0.
        /// </summary>
        private int ToInt32Truncated(double value)
        {
            int num = (int)value;
            if (num != value)
            {
                if (value <= -2147483648.0)
                    return 0;
                if (value >= 2147483647.0)
                    return 0;
            }
            return num;
        }

        /// <summary>
        /// Fast path: compares the top 31 bits of each double's IEEE 754 pattern (sign, exponent
        /// and leading mantissa bits) as sign-extended ints, whose difference cannot overflow. When
        /// those differ by more than 1, the sign of the difference decides the order. Otherwise the
        /// method falls back to == and CompareTo.
        /// </summary>
        private static int CompareDoubles(ref double a, ref double b)
        {
            int num1 = (int)(BitConverter.DoubleToInt64Bits(a) >> 33);
            int num2 = (int)(BitConverter.DoubleToInt64Bits(b) >> 33);
            int difference = num1 - num2;
            int num3 = difference >> 31;
            // (2s + 1) is -1 or +1 from the sign s of the difference, so this tests |difference| >
            // 1.
            if ((num3 + num3 + 1) * difference > 1)
            {
                // & binds tighter than ^, so the sign of num1 & num2 is set only when both doubles
                // are negative. XOR with it flips the direction, because a negative double of
                // larger magnitude has a larger signed bit pattern.
                int num4 = (difference ^ num1 & num2) >> 31;
                return num4 + num4 + 1;
            }
            if (a == b)
                return 0;
            return a.CompareTo(b);
        }

        /// <summary>
        /// percent arrives as a quartile number from 0 to 4 and is truncated, then scaled by 0.25.
        /// The exclusive position is p(n+1)-1 and the inclusive position is p(n-1), both zero-based
        /// into the sorted array, and a fractional position interpolates between its neighbours.
        /// Example for 1, 2, 3, 4, 5: exclusive Q1 is 0.25·6-1 = 0.5, giving 1.5; inclusive Q1 is
        /// 0.25·4 = 1, giving 2.
        /// </summary>
        private double QuartileAux(double[] values, double percent, bool exclusive)
        {
            int length = values.Length;
            // The untruncated quartile number is kept for the two-value fallback at the end.
            double num1 = percent;
            if (length != 0)
            {
                // A single value is every quartile under the exclusive method. The inclusive
                // method reaches the same answer through the last-index check below.
                if (exclusive && length == 1)
                    return values[0];
                if (percent >= 0.0 && percent <= 4.0)
                    percent = this.ToInt32Truncated(percent) * 0.25;
                if (percent >= 0.0 && percent <= 1.0)
                {
                    int num2 = length - 1;
                    if (exclusive)
                    {
                        percent *= length + 1;
                        --percent;
                    }
                    else
                        percent *= num2;
                    double num3 = Math.Floor(percent);
                    int index = (int)num3;
                    // index + 1 is in range here because the floor is below the last index.
                    if (num3 >= 0.0 && num3 < num2)
                    {
                        double num4 = percent - num3;
                        // A fractional part within machine epsilon of the position counts as zero,
                        // so exact positions return the element without interpolation drift.
                        if (num4 <= percent * 2.220446049250313E-16)
                            return values[index];
                        return values[index] + (values[index + 1] - values[index]) * num4;
                    }
                    // Covers a position landing exactly on the last element, such as any inclusive
                    // quartile of a single value (position 0, last index 0).
                    if (index == num2 && CompareDoubles(ref percent, ref num3) == 0)
                        return values[index];
                }
            }
            // With two values, the exclusive positions fall outside the array for Q1 (0.25·3-1 =
            // -0.25) and Q3 (1.25), so those take the lower and the upper value. Any other
            // unresolved case, including an empty array, yields 0.
            if (values.Length == 2)
            {
                if (num1 == 1.0)
                    return values[0];
                if (num1 == 3.0)
                    return values[1];
            }
            return 0.0;
        }

        /// <summary>
        /// Scans every group, skips NaN, and returns false at the first non-NaN value that differs
        /// from the last non-NaN value seen. No groups, empty groups or only NaN values return
        /// true. For example, 2, NaN, 2 returns true and 2, 3 returns false.
        /// </summary>
        internal bool AllValuesIdentical()
        {
            DoubleCollection[] series = this.SeriesData.ValueGroups;
            double num1 = double.NaN;
            int length = series.Length;
            if (length > 0)
            {
                for (int index = 0; index < length; ++index)
                {
                    if (series[index].Count > 0)
                    {
                        int count = series[index].Count;
                        for (int index1 = 0; index1 < count; ++index1)
                        {
                            double num2 = series[index][index1];
                            if (!double.IsNaN(num1) && !double.IsNaN(num2) && num1 != num2)
                                return false;
                            if (!double.IsNaN(num2))
                                num1 = num2;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The statistics are rebuilt when data, categoryData or the quartile method have changed, or
        /// when nothing has been built yet.
        /// </summary>
        internal List<BoxStatistics> CalucualtedValues
        {
            get
            {
                if (this.isDirty || this.calculatedValues == null)
                    this.calculatedValues = this.BuildStatistics();
                return this.calculatedValues;
            }
        }

        /// <summary>
        /// Reads the cached list directly rather than through CalucualtedValues, so it relies on
        /// that property having built the list. valueIndex is a BoxStatistics key: 1 to 8 for the
        /// fixed statistics, then from 9 for outliers followed by inner points. A group with no
        /// numeric values has a null entry.
        /// </summary>
        internal double GetCalculatedValue(int seriesIndex, int valueIndex)
        {
            return this.calculatedValues[seriesIndex].GetStatistic(valueIndex);
        }

        /// <summary>
        /// NaN values are dropped and the rest sorted ascending, because QuartileAux indexes
        /// positions in sorted order. A group with nothing left gets a null entry, which keeps the
        /// list aligned with ValueGroups and the grouped names. The outlier and mean-marker flags
        /// are taken as they stand at build time.
        /// </summary>
        private List<BoxStatistics> BuildStatistics()
        {
            this.calculatedValues = new List<BoxStatistics>();
            foreach (DoubleCollection doubleCollection in SeriesData.ValueGroups)
            {
                int count = doubleCollection.Count;
                ArrayList arrayList = new ArrayList();
                for (int index = 0; index < count; ++index)
                {
                    if (!double.IsNaN(doubleCollection[index]))
                        arrayList.Add(doubleCollection[index]);
                }
                BoxStatistics boxplot = null;
                if (arrayList.Count > 0)
                {
                    arrayList.Sort();
                    double[] items = arrayList.ToArray(typeof(double)) as double[];
                    Tuple<double, double, double> tuple = this.ComputeQuartiles(items, this.quartileMethodValue == QuartileMethodType.Exclusive);
                    boxplot = new BoxStatistics(tuple.Item1, tuple.Item2, tuple.Item3, items, this.showOutlierPointsValue, this.showMeanMarkersValue);
                }
                this.calculatedValues.Add(boxplot);
            }
            return this.calculatedValues;
        }

        /// <summary>
        /// Returns the grouped distinct names, so they line up with the statistics list rather than
        /// with the raw CategoryNames collection.
        /// </summary>
        string[] IStringArrayProvider.GetNames()
        {
            return this.seriesData.CategoryNames;
        }

        /// <summary>
        /// Keys must match those read in the deserialization constructor. Category names aren't
        /// added here, and the groups and statistics aren't written; they are derived again after
        /// loading.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("quartileMethod", this.quartileMethodValue);
            info.AddValue("labelContainsValue", this.labelContainsValue);
            info.AddValue("showMeanLine", this.showMeanLineValue);
            info.AddValue("showMeanMarkers", this.showMeanMarkersValue);
            info.AddValue("showOutlierPoints", this.showOutlierPointsValue);
            info.AddValue("showInnerPoints", this.showInnerPointsValue);
            info.AddValue("gapWidth", this.gapWidthValue);
            info.AddValue("fill", this.fillValue);
            info.AddValue("border", this.borderValue);
            info.AddValue("values", this.valueCollection);
        }

        /// <summary>
        /// Deserialization does not restore event subscriptions or the NonSerialized builder, so
        /// handlers are attached and the builder is recreated over the loaded collections. isDirty
        /// starts true from its initializer, so statistics are recomputed on first use.
        /// </summary>
        internal BoxWhiskerSeries(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
            this.quartileMethodValue = (QuartileMethodType)info.GetValue("quartileMethod", typeof(QuartileMethodType));
            this.labelContainsValue = (bool)info.GetValue("labelContainsValue", typeof(bool));
            this.showMeanLineValue = (bool)info.GetValue("showMeanLine", typeof(bool));
            this.showMeanMarkersValue = (bool)info.GetValue("showMeanMarkers", typeof(bool));
            this.showOutlierPointsValue = (bool)info.GetValue("showOutlierPoints", typeof(bool));
            this.showInnerPointsValue = (bool)info.GetValue("showInnerPoints", typeof(bool));
            this.gapWidthValue = (float)info.GetValue("gapWidth", typeof(float));
            this.fillValue = (Fill)info.GetValue("fill", typeof(Fill));
            this.borderValue = (Line)info.GetValue("border", typeof(Line));
            this.valueCollection = (DoubleCollection)info.GetValue("values", typeof(DoubleCollection));
            this.valueCollection.Changed += OnValuesChanged;
            this.categoryData.Changed += OnCategoriesChanged;
            this.seriesData = new SeriesDataBuilder(CategoryNames, valueCollection);
            this.seriesData.SeriesDataChanged += new EventHandler(this.OnSeriesDataModified);
        }

        internal override void ValidateLabelTextDirection(TextDirection _direct)
        {
            base.CheckLabelTextDirection(_direct);
        }

        internal override void ValidateLabelRotationAngle(int _locale)
        {
            this.CheckLabelRotationAngle(_locale);
        }

        /// <summary>
        /// Groups the parallel name and value collections by name and caches the result until
        /// either collection raises Changed.
        /// </summary>
        internal class SeriesDataBuilder
        {
            private DoubleCollection values;
            private StringCollection categoryNames;
            /// <summary>
            /// Set by either source collection's Changed event and cleared once the groups are
            /// current.
            /// </summary>
            private bool isDirty;
            private string[] names;
            private DoubleCollection[] valueGroups;

            [field: NonSerialized]
            public event EventHandler SeriesDataChanged;

            /// <summary>
            /// Each read regroups first if the data is stale; names[i] is the category of
            /// valueGroups[i].
            /// </summary>
            public string[] CategoryNames
            {
                get
                {
                    this.EnsureGroups();
                    return this.names;
                }
            }

            public DoubleCollection[] ValueGroups
            {
                get
                {
                    this.EnsureGroups();
                    return this.valueGroups;
                }
            }

            /// <summary>
            /// Subscribes to both collections, so neither may be null; it starts dirty so the first
            /// read groups.
            /// </summary>
            public SeriesDataBuilder(StringCollection c, DoubleCollection v)
            {
                this.isDirty = true;
                this.categoryNames = c;
                this.values = v;
                this.values.Changed += new EventHandler(this.OnSourceChanged);
                this.categoryNames.Changed += new EventHandler(this.OnSourceChanged);
            }

            private void OnSourceChanged(object sender, EventArgs arg)
            {
                this.isDirty = true;
            }

            protected virtual void OnSeriesDataChanged(EventArgs a)
            {
                if (this.SeriesDataChanged == null)
                    return;
                this.SeriesDataChanged(this, a);
            }

            /// <summary>
            /// Pairs name i with value i, merges duplicate names into one group and maps null or
            /// empty names to the empty-string key. Leftover names get an empty group if they are
            /// new, and leftover values join the empty-name group. Example: names A, B, A with
            /// values 1, 2, 3, 4 give A: 1, 3; B: 2; empty name: 4. The Keys and Values of one
            /// Dictionary enumerate in matching order, which keeps names and groups aligned.
            /// </summary>
            private void EnsureGroups()
            {
                if (this.isDirty)
                {
                    int nameCount = this.categoryNames.Count;
                    int valueCount = this.values.Count;
                    int pairedCount = Math.Min(nameCount, valueCount);
                    Dictionary<string, DoubleCollection> groups = new Dictionary<string, DoubleCollection>();
                    DoubleCollection group;
                    for (int index = 0; index < pairedCount; ++index)
                    {
                        string key = string.IsNullOrEmpty(this.categoryNames[index]) ? string.Empty : this.categoryNames[index];
                        if (!groups.TryGetValue(key, out group))
                        {
                            group = new DoubleCollection();
                            groups.Add(key, group);
                        }
                        group.Add(this.values[index]);
                    }
                    // A name with no value still becomes a category, just with an empty group.
                    if (pairedCount < nameCount)
                    {
                        for (int index = pairedCount; index < nameCount; ++index)
                        {
                            string key = string.IsNullOrEmpty(this.categoryNames[index]) ? string.Empty : this.categoryNames[index];
                            if (!groups.ContainsKey(key))
                                groups.Add(key, new DoubleCollection());
                        }
                    }
                    else if (pairedCount < valueCount)
                    {
                        if (!groups.TryGetValue(string.Empty, out group))
                        {
                            group = new DoubleCollection();
                            groups.Add(string.Empty, group);
                        }
                        for (int index = pairedCount; index < valueCount; ++index)
                            group.Add(this.values[index]);
                    }
                    this.names = groups.Keys.ToArray();
                    this.valueGroups = groups.Values.ToArray();
                }
                // Until the next Changed, later reads return the same array instances.
                this.isDirty = false;
            }
        }

        /// <summary>
        /// Computes one group's box statistics and stores them in a dictionary under fixed keys 1
        /// to 8. Outlier values follow from key 9, and inner points come after them, so every
        /// stored value is reachable through GetStatistic.
        /// </summary>
        internal class BoxStatistics
        {
            private double iqr;
            private double maxInlier;
            private double minInlier;
            private double lowerQuartile;
            private double median;
            private double upperQuartile;
            private double mean;
            private double upperWhisker;
            private double lowerWhisker;
            private Dictionary<int, double> valueDics;
            private List<int> innerPoints;
            private List<int> outliers;
            public static int MaxInlierKey = 1;
            public static int MinInlierKey = 2;
            public static int LowerQuartileKey = 3;
            public static int UpperQuartileKey = 4;
            public static int MedianKey = 5;
            public static int UpperWhiskerKey = 6;
            public static int LowerWhiskerKey = 7;
            public static int MeanKey = 8;
            internal static int FirstSpareKey = 9;
            internal static int SecondSpareKey = 10;
            private const int OutlierKeyOffset = 9;

            /// <summary>
            /// Equals OutlierKeyOffset. Outlier keys run from 9, and inner-point keys start right
            /// after the last outlier.
            /// </summary>
            public int OutlierStart
            {
                get
                {
                    return 9;
                }
            }

            public int InnerStart
            {
                get
                {
                    return this.OutlierStart + this.outliers.Count;
                }
            }

            public double MaxInlier
            {
                get
                {
                    return this.valueDics[MaxInlierKey];
                }
            }

            public double MinInlier
            {
                get
                {
                    return this.valueDics[MinInlierKey];
                }
            }

            public double LowerQuartile
            {
                get
                {
                    return this.valueDics[LowerQuartileKey];
                }
            }

            public double Median
            {
                get
                {
                    return this.valueDics[MedianKey];
                }
            }

            public double UpperQuartile
            {
                get
                {
                    return this.valueDics[UpperQuartileKey];
                }
            }

            public List<int> OutlierIndexes
            {
                get
                {
                    return this.outliers;
                }
            }

            public List<int> InnerPointIndexes
            {
                get
                {
                    return this.innerPoints;
                }
            }

            public double UpperWhisker
            {
                get
                {
                    return this.valueDics[UpperWhiskerKey];
                }
            }

            public double LowerWhisker
            {
                get
                {
                    return this.valueDics[LowerWhiskerKey];
                }
            }

            public double Mean
            {
                get
                {
                    return this.valueDics[MeanKey];
                }
            }

            public double GetStatistic(int index)
            {
                return this.valueDics[index];
            }

            /// <summary>
            /// dataPoints must be non-empty, since the mean divides by its length. Values more than
            /// 1.5·IQR beyond the quartiles are outliers. Example: 1, 2, 3, 4, 5, 6, 7, 50 with
            /// exclusive quartiles 2.25, 4.5 and 6.75 gives IQR 4.5 and fences -4.5 and 13.5, so 50
            /// is the only outlier; MinInlier is 1, MaxInlier 7 and the mean 9.75.
            /// </summary>
            public BoxStatistics(double q1, double median, double q3, double[] dataPoints, bool hasOutlierPoints, bool showMeanMarkers)
            {
                this.outliers = new List<int>();
                this.innerPoints = new List<int>();
                this.valueDics = new Dictionary<int, double>();
                DoubleCollection inlierValues = new DoubleCollection();
                DoubleCollection outlierValues = new DoubleCollection();
                int length = dataPoints.Length;
                this.iqr = q3 - q1;
                // The stored statistics are rounded to 9 decimals, while the IQR and fences use
                // the unrounded quartiles.
                this.lowerQuartile = Math.Round(q1, 9);
                this.median = Math.Round(median, 9);
                this.upperQuartile = Math.Round(q3, 9);
                // Starting the inlier range at the quartiles keeps the whisker ends outside the
                // box: if no inlier lies above Q3, MaxInlier stays Q3.
                this.minInlier = Math.Round(q1, 9);
                this.maxInlier = Math.Round(q3, 9);
                double lowerFence = q1 - 1.5 * this.iqr;
                double upperFence = q3 + 1.5 * this.iqr;
                double sum = 0.0;
                this.upperWhisker = this.maxInlier;
                this.lowerWhisker = this.minInlier;
                for (int index = 0; index < length; ++index)
                {
                    double dataPoint = dataPoints[index];
                    sum += dataPoint;
                    if (dataPoint < lowerFence || dataPoint > upperFence)
                        outlierValues.Add(dataPoint);
                    else
                        inlierValues.Add(dataPoint);
                }
                // An overflowing sum makes the mean NaN, which then stays out of the whisker
                // extent.
                if (double.IsInfinity(sum))
                    this.mean = double.NaN;
                else
                    this.mean = Math.Round(sum / length, 9);
                foreach (double value in inlierValues)
                {
                    this.minInlier = Math.Min(this.minInlier, value);
                    this.maxInlier = Math.Max(this.maxInlier, value);
                }
                if (outlierValues.Contains(this.maxInlier))
                    outlierValues.Remove(this.maxInlier);
                // The whisker values become the overall extent: first the inlier range, then the
                // mean when mean markers are shown, then the outliers when outlier points are
                // shown. In the example, UpperWhisker grows from 7 to 9.75 to 50.
                this.upperWhisker = Math.Max(this.upperWhisker, this.maxInlier);
                this.lowerWhisker = Math.Min(this.lowerWhisker, this.minInlier);
                if (showMeanMarkers && !double.IsNaN(this.mean))
                {
                    this.upperWhisker = Math.Max(this.mean, this.upperWhisker);
                    this.lowerWhisker = Math.Min(this.mean, this.lowerWhisker);
                }
                if (hasOutlierPoints)
                {
                    foreach (double value in outlierValues)
                    {
                        this.upperWhisker = Math.Max(value, this.upperWhisker);
                        this.lowerWhisker = Math.Min(value, this.lowerWhisker);
                    }
                }
                // The extreme inliers are already stored as MinInlier and MaxInlier, so they are
                // removed from the inner points; in the example, 2 through 6 remain.
                if (inlierValues.Contains(this.minInlier))
                    inlierValues.Remove(this.minInlier);
                if (inlierValues.Contains(this.maxInlier))
                    inlierValues.Remove(this.maxInlier);
                this.valueDics.Add(LowerQuartileKey, this.lowerQuartile);
                this.valueDics.Add(UpperQuartileKey, this.upperQuartile);
                this.valueDics.Add(MinInlierKey, this.minInlier);
                this.valueDics.Add(MaxInlierKey, this.maxInlier);
                this.valueDics.Add(MedianKey, this.median);
                this.valueDics.Add(MeanKey, this.mean);
                this.valueDics.Add(UpperWhiskerKey, this.upperWhisker);
                this.valueDics.Add(LowerWhiskerKey, this.lowerWhisker);
                // Outlier keys count up from 9, and InnerStart reads the outlier count after this
                // loop finishes. In the example, 50 gets key 9 and the five inner points take keys
                // 10 to 14.
                for (int index = 0; index < outlierValues.Count; ++index)
                {
                    int key = this.OutlierStart + index;
                    this.valueDics.Add(key, outlierValues[index]);
                    this.outliers.Add(key);
                }
                for (int index = 0; index < inlierValues.Count; ++index)
                {
                    int key = this.InnerStart + index;
                    this.valueDics.Add(key, inlierValues[index]);
                    this.innerPoints.Add(key);
                }
            }
        }
    }
}
