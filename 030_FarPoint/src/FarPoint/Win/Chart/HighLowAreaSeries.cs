/*
 * Defines an area series in which each point has a high and a low value, plus appearance settings
 * for the area, the drop lines and the labels. Every setter and every owned collection feeds its
 * changes into the inherited OnChanged, so listeners get one change event whatever was edited. The
 * copy constructor, which Clone uses, builds new collections from the source's and shares the
 * source's Line and Fill objects. For XML, scalar settings go into attributes of a
 * HighLowAreaSeries element, and the value lists, category names, fills and borders go into child
 * elements that ReadXmlElement recognises by name.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// <para class="mynormal">
    /// HighLowAreaSeries 클래스는 2차원 정보의 HighLow Area Series 이다.
    /// </para>
    /// </summary>
    [TypeConverter(typeof(GenericTypeConverter<HighLowAreaSeries>))]
    [Serializable]
    public class HighLowAreaSeries : YSeries, ICloneable, IXmlSerializable
    {
        /// <summary>
        /// Line and Fill defaults are null, meaning no area border, area fill or drop line is set;
        /// WriteXml leaves out the matching attributes while they stay null.
        /// </summary>
        const Line DefaultAreaBorder = null;
        const Fill DefaultAreaFill = null;
        const Line DefaultDropLinesLine = null;
        const float DefaultGapDepth = 1.5f;
        const bool DefaultDropLinesVisible = false;
        const bool DefaultLabelContainsHighValue = true;
        const bool DefaultLabelContainsLowValue = true;

        /// <summary>
        /// Point data is kept in two separate lists; Count counts only as many points as both lists
        /// can supply.
        /// </summary>
        private DoubleCollection _highValues;
        private DoubleCollection _lowValues;
        /// <summary>
        /// Collections of borders and fills, kept apart from the single AreaBorder and AreaFill
        /// values and serialised under their own elements.
        /// </summary>
        private LineCollection _areaBorders;
        private FillCollection _areaFills;
        private Line _areaBorder;
        private Fill _areaFill;
        private Line _dropLinesLine;
        private float _gapDepth;
        private bool _dropLinesVisible;
        private bool _labelContainsHighValue;
        private bool _labelContainsLowValue;

        /// <summary>
        /// HighLowAreaSeries의 새로운 인스턴스를 초기화 한다.
        /// </summary>
        public HighLowAreaSeries()
            : base()
        {
            this._highValues = new DoubleCollection();
            this._lowValues = new DoubleCollection();
            this._areaBorders = new LineCollection();
            this._areaFills = new FillCollection();
            this._areaBorder = DefaultAreaBorder;
            this._areaFill = DefaultAreaFill;
            this._dropLinesLine = DefaultDropLinesLine;
            this._gapDepth = DefaultGapDepth;
            this._dropLinesVisible = DefaultDropLinesVisible;
            this._labelContainsHighValue = DefaultLabelContainsHighValue;
            this._labelContainsLowValue = DefaultLabelContainsLowValue;
            // Subscribing to Changed makes edits inside the collections, and not just property
            // assignments, raise the series' own change notification.
            _highValues.Changed += new EventHandler(OnHighValuesChanged);
            _lowValues.Changed += new EventHandler(OnLowValuesChanged);
            this._areaBorders.Changed += new EventHandler(OnAreaBordersChanged);
            this._areaFills.Changed += new EventHandler(OnAreaFillsChanged);
        }
        
        /// <summary>
        /// Clone 시리지 객체의 인스턴스를 초기화 한다.
        /// </summary>
        /// <param name="series">복사될 대상</param>
        public HighLowAreaSeries(HighLowAreaSeries series)
            : base(series)
        {
            // New collection objects are built from the source's, so adding to or removing from
            // the clone's lists leaves the original's list objects alone. The Line and Fill fields
            // below are plain reference assignments, so both series share those instances.
            this._highValues = new DoubleCollection(series._highValues);
            this._lowValues = new DoubleCollection(series._lowValues);
            this._areaBorders = new LineCollection(series._areaBorders);
            this._areaFills = new FillCollection(series._areaFills);
            this._areaBorder = series._areaBorder;
            this._areaFill = series._areaFill;
            this._dropLinesLine = series._dropLinesLine;
            this._gapDepth = series._gapDepth;
            this._dropLinesVisible = series._dropLinesVisible;
            this._labelContainsHighValue = series._labelContainsHighValue;
            this._labelContainsLowValue = series._labelContainsLowValue;
            // The handlers must be attached again because these are new collections; without this,
            // changes to the clone's data would not reach OnChanged.
            _highValues.Changed += new EventHandler(OnHighValuesChanged);
            _lowValues.Changed += new EventHandler(OnLowValuesChanged);
            this._areaBorders.Changed += new EventHandler(OnAreaBordersChanged);
            this._areaFills.Changed += new EventHandler(OnAreaFillsChanged);
        }

        // ICloneable 멤버

        /// <summary>
        /// <see cref="HighLowAreaSeries"/>의 복제본을 복사한다.
        /// </summary>
        /// <returns><see cref="HighLowAreaSeries"/>의 복제본.</returns>
        public object Clone()
        {
            return new HighLowAreaSeries(this);
        }

        // HighLowAreaSeries 멤버

        /// <summary>
        /// <para class="mynormal">
        /// HighLow Area Series의 자료수
        /// </para>
        /// </summary>
        /// <value >
        /// <para class="mynormal">
        /// HighLow Area Series의 자료수를 읽어온다.
        /// </para>
        /// </value>
        [Browsable(false)]
        [global::ResourceKey("Count")]
        [FpCategory("Category_Data")]
        public override int Count
        {
            get
            {
                // Example: 5 high values and 3 low values give a Count of 3, so the two extra high
                // values are not counted.
                return Math.Min(_highValues.Count, _lowValues.Count);
            }
        }
        /// <summary>
        /// <para class="mynormal">
        /// Series의 High 값들
        /// </para>
        /// </summary>
        /// <value>
        /// <para class="mynormal">
        /// Series의 Value 값 배열을 반환 한다.
        /// </para>
        /// </value>
        [global::ResourceKey("Series_HighValues")]
        [FpCategory("Category_Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection HighValues
        {
            get { return _highValues; }
        }

        /// <summary>
        /// Series의 Low 값들
        /// </summary>
        [global::ResourceKey("Series_LowValues")]
        [FpCategory("Category_Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DoubleCollection LowValues
        {
            get { return _lowValues; }
        }
        /// <summary>
        /// Area 영역의 Line들
        /// </summary>
        [global::ResourceKey("Series_AreaBorders")]
        [FpCategory("Category_Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LineCollection AreaBorders
        {
            get
            {
                return this._areaBorders;
            }
        }

        /// <summary>
        /// Area 영역의 Fill들
        /// </summary>
        [global::ResourceKey("Series_AreaFills")]
        [FpCategory("Category_Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FillCollection AreaFills
        {
            get
            {
                return this._areaFills;
            }
        }

        /// <summary>
        /// Area Line의 기본값
        /// </summary>
        /// <value>
        /// 영역의 라인의 속성
        /// </value>
        [global::ResourceKey("AreaBorder")]
        [FpCategory("Category_Appearance")]
        [DefaultValue((Fill)null)]
        public Line AreaBorder
        {
            get { return this._areaBorder; }
            set
            {
                // Compared with !=; assigning the current value again raises no change event. The
                // other reference-typed setters below follow the same rule.
                if (this._areaBorder != value)
                {
                    this._areaBorder = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Area Fill의 기본값
        /// </summary>
        /// <value>
        /// Fill Area Fill의 기본값
        /// </value>
        [global::ResourceKey("AreaFill")]
        [FpCategory("Category_Appearance")]
        [DefaultValue((Fill)null)]
        public Fill AreaFill
        {
            get { return this._areaFill; }
            set
            {
                if (this._areaFill != value)
                {
                    this._areaFill = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// 드롭 라인의 Line
        /// </summary>
        /// <value>
        /// 드롭 라인의 Line
        /// </value>
        [global::ResourceKey("DropLinesLine")]
        [FpCategory("Category_Appearance")]
        [DefaultValue((Fill)null)]
        public Line DropLinesLine
        {
            get { return this._dropLinesLine; }
            set
            {
                if (this._dropLinesLine != value)
                {
                    this._dropLinesLine = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 영역 사이의 Gap
        /// </summary>
        /// <value>영역사이의 Gap의 수치</value>
        /// <remarks>
        /// 값의 범위 : 0에서 5사이에 float형
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">value는 범위를 벗어난 값</exception>
        [global::ResourceKey("GapDepth")]
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultGapDepth)]
        public float GapDepth
        {
            get
            {
                return this._gapDepth;
            }
            set
            {
                // The equality test runs before the range check, so assigning the current value
                // returns at once. Any other value must lie between 0 and 5 inclusive: 5 is stored
                // and raises OnChanged, while 5.1, -0.5 or NaN throw ArgumentOutOfRangeException
                // and leave the stored value as it was.
                if (this._gapDepth != value)
                {
                    // 0과 5 사이의 범위를 가짐
                    if (0 <= value && value <= 5)
                    {
                        this._gapDepth = value;
                        this.OnChanged(EventArgs.Empty);
                    }
                    else
                        throw new
                            ArgumentOutOfRangeException("value");
                }
            }
        }

        /// <summary>
        /// 드롭 라인의 보여짐의 여부
        /// </summary>
        /// <value>드롭 라인의 보여짐의 여부</value>
        [global::ResourceKey("DropLinesVisible")]
        [FpCategory("Category_Appearance")]
        [DefaultValue(DefaultDropLinesVisible)]
        public bool DropLinesVisible
        {
            get
            {
                return this._dropLinesVisible;
            }
            set
            {
                if (this._dropLinesVisible != value)
                {
                    this._dropLinesVisible = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// LabelContainsHighValue 
        /// </summary>
        /// <value>LabelContainsHighValue</value>
        [global::ResourceKey("Series_LabelContainsHighValue")]
        [FpCategory("Category_Labels")]
        [DefaultValue(DefaultLabelContainsHighValue)]
        public bool LabelContainsHighValue
        {
            get
            {
                return this._labelContainsHighValue;
            }
            set
            {
                if (this._labelContainsHighValue != value)
                {
                    this._labelContainsHighValue = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// LabelContainsLowValue 
        /// </summary>
        /// <value>LabelContainsLowValue</value>
        [global::ResourceKey("Series_LabelContainsLowValue")]
        [FpCategory("Category_Labels")]
        [DefaultValue(DefaultLabelContainsLowValue)]
        public bool LabelContainsLowValue
        {
            get
            {
                return this._labelContainsLowValue;
            }
            set
            {
                if (this._labelContainsLowValue != value)
                {
                    this._labelContainsLowValue = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// All four collection handlers forward to OnChanged with empty arguments, so the original
        /// sender and event data are not passed on.
        /// </summary>
        private void OnHighValuesChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        private void OnLowValuesChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        private void OnAreaBordersChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }
        private void OnAreaFillsChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Implements WriteSchema.  
        /// </summary>
        /// <returns>객체의 XmlSchema</returns>
        public override XmlSchema GetSchema()
        {
            // No schema is provided; the XML layout is defined only by ReadXml and WriteXml.
            return null;
        }

        /// <summary>
        /// 스키마를 읽어 들이는 메소드
        /// </summary>
        /// <param name="reader">읽는 XmlReader</param>
        public override void ReadXml(XmlReader reader)
        {
            // Reads the attributes that WriteXml puts on the series element. Fields are assigned
            // directly, so loading skips both the GapDepth range check and OnChanged.
            global::ChartHelpers.IValueConverter lineConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            global::ChartHelpers.IValueConverter fillConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            global::ChartHelpers.IValueConverter floatConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            this._areaBorder = (Line)lineConverter.FromInvariantString(reader.GetAttribute("AreaBorder"));
            this._areaFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("AreaFill"));
            this._dropLinesLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("DropLinesLine"));
            this._gapDepth = (float)floatConverter.FromInvariantString(reader.GetAttribute("GapDepth"));
            // bool.Parse accepts the True/False text written by bool.ToString, but it throws when
            // the attribute is absent, because GetAttribute then returns null.
            this._dropLinesVisible = bool.Parse(reader.GetAttribute("DropLinesVisible"));
            this._labelContainsHighValue = bool.Parse(reader.GetAttribute("LabelContainsHighValue"));
            this._labelContainsLowValue = bool.Parse(reader.GetAttribute("LabelContainsLowValue"));
            // The attributes are taken while the reader is still on the series element, and
            // base.ReadXml is called only afterwards, so this order must be kept.
            base.ReadXml(reader);
        }

        /// <summary>
        /// The base class gets the first chance at each element. Only names it does not claim are
        /// tried as series elements, and false tells the caller the element was not recognised.
        /// </summary>
        protected override bool ReadXmlElement(XmlReader reader)
        {
            if (base.ReadXmlElement(reader))
            {
                return true;
            }
            if (this.ReadSeriesElement(reader))
            {
                return true;
            }
            return false;
        }

        private bool ReadSeriesElement(XmlReader reader)
        {
            if (reader.Name == "HighValues")
            {
                // Values go into the existing collection object rather than a new one, so the
                // Changed subscription made in the constructor stays in place.
                global::ChartHelpers.ReadDoubleCollectionXml(reader, this._highValues);
                return true;
            }
            else if (reader.Name == "LowValues")
            {
                global::ChartHelpers.ReadDoubleCollectionXml(reader, this._lowValues);
                return true;
            }
            else if (reader.Name == "CategoryNames")
            {
                global::ChartHelpers.ReadStringCollectionXml(reader, this.CategoryNames);
                return true;
            }
            else if (reader.Name == "AreaBorders")
            {
                // Borders are stored as attributes of this element, one per item. The list is
                // cleared only when at least one attribute exists, so an empty AreaBorders element
                // leaves the current borders in place. Every attribute is read in document order
                // whatever its name, so the AreaBorder0, AreaBorder1 naming from WriteXml is not
                // checked.
                if (reader.HasAttributes)
                {
                    global::ChartHelpers.IValueConverter lineConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
                    this._areaBorders.Clear();
                    while (reader.MoveToNextAttribute())
                    {
                        this._areaBorders.Add((Line)lineConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }
            else if (reader.Name == "AreaFills")
            {
                // Fills use the same attribute scheme as borders: the list is cleared only when
                // attributes are present, then filled in attribute order.
                if (reader.HasAttributes)
                {
                    global::ChartHelpers.IValueConverter fillConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    this._areaFills.Clear();
                    while (reader.MoveToNextAttribute())
                    {
                        this._areaFills.Add((Fill)fillConverter.FromInvariantString(reader.ReadContentAsString()));
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 스키마를 작성하는 메소드
        /// </summary>
        /// <param name="writer">쓰는 XmlWriter</param>
        public override void WriteXml(XmlWriter writer)
        {
            // Everything is written inside one HighLowAreaSeries element, which this method opens
            // and closes itself.
            writer.WriteStartElement("HighLowAreaSeries");
            global::ChartHelpers.IValueConverter lineConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            global::ChartHelpers.IValueConverter fillConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            global::ChartHelpers.IValueConverter floatConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            // Null Line and Fill settings produce no attribute, while GapDepth and the three flags
            // are always written.
            if (this._areaBorder != null)
            {
                writer.WriteAttributeString("AreaBorder", lineConverter.ToInvariantString(this._areaBorder));
            }
            if (this._areaFill != null)
            {
                writer.WriteAttributeString("AreaFill", fillConverter.ToInvariantString(this._areaFill));
            }
            if (this._dropLinesLine != null)
            {
                writer.WriteAttributeString("DropLinesLine", lineConverter.ToInvariantString(this._dropLinesLine));
            }
            // Uses the converter's invariant form, which matches FromInvariantString in ReadXml.
            writer.WriteAttributeString("GapDepth", floatConverter.ToInvariantString(this._gapDepth));
            writer.WriteAttributeString("DropLinesVisible", this._dropLinesVisible.ToString());
            writer.WriteAttributeString("LabelContainsHighValue", this._labelContainsHighValue.ToString());
            writer.WriteAttributeString("LabelContainsLowValue", this._labelContainsLowValue.ToString());
            // The series' own attributes come before base.WriteXml and the child elements because
            // XmlWriter accepts attributes only while the start tag is still open.
            base.WriteXml(writer);
            // HighValues, LowValues and CategoryNames are always written, and are empty when the
            // collection is null, so the reader always meets the same element names.
            writer.WriteStartElement("HighValues");
            if (this._highValues != null)
            {
                global::ChartHelpers.WriteDoubleCollectionXml(writer, this._highValues, "HighValue");
            }
            writer.WriteEndElement();
            writer.WriteStartElement("LowValues");
            if (this._lowValues != null)
            {
                global::ChartHelpers.WriteDoubleCollectionXml(writer, this._lowValues, "LowValue");
            }
            writer.WriteEndElement();
            writer.WriteStartElement("CategoryNames");
            if (this.CategoryNames != null)
            {
                global::ChartHelpers.WriteStringCollectionXml(writer, this.CategoryNames, "CategoryName");
            }
            writer.WriteEndElement();
            // Each fill becomes an attribute named AreaFill plus its index, for example AreaFill0
            // and AreaFill1 for two fills. An empty list gives a bare AreaFills element, which
            // ReadSeriesElement treats as leaving the current fills unchanged.
            writer.WriteStartElement("AreaFills");
            if (this._areaFills != null
                && this._areaFills.Count > 0)
            {
                for (int i = 0; i < this._areaFills.Count; i++)
                {
                    writer.WriteAttributeString("AreaFill" + i.ToString(), fillConverter.ToInvariantString(this._areaFills[i]));
                }
            }
            writer.WriteEndElement();
            // Borders use the same indexed-attribute scheme, from AreaBorder0 upward.
            writer.WriteStartElement("AreaBorders");
            if (this._areaBorders != null
                && this._areaBorders.Count > 0)
            {
                for (int i = 0; i < this._areaBorders.Count; i++)
                {
                    writer.WriteAttributeString("AreaBorder" + i.ToString(), lineConverter.ToInvariantString(this._areaBorders[i]));
                }
            }
            writer.WriteEndElement();
            // Closes the HighLowAreaSeries element opened at the start.
            writer.WriteEndElement();
        }
    }
}
