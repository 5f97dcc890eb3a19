/*
 * Holds every setting of one chart value axis: title text or title binding, fonts, fills, lines,
 * visibility flags, scale limits and units, logarithmic base, offsets, tick lengths, label format,
 * rotations, location and stripes. Most public setters compare the new value with the stored one,
 * check its range, store it and then call the base class's OnChanged. Reverse, AutoMinimum,
 * AutoMaximum, Logarithmic, Location and Position pass a PropertyChangedEventArgs that names the
 * property instead of EventArgs.Empty. A bound title source is joined into text by the Title
 * getter, and list edits are forwarded through ListChanged. Clone goes through the copy
 * constructor, and WriteXml and ReadXml keep the state as attributes of a ValueAxis element, with
 * stripes and a label formatter as child elements.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Marked [Serializable] so its fields can go through binary serialization; the PositionChanged
    /// event is kept out by [field: NonSerialized], so subscribers are never captured.
    /// IXmlSerializable supplies the separate XML form, and Clone supplies copies through the copy
    /// constructor.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(global::ValueAxisTypeConverter))]
    public class ValueAxis: Axis, ICloneable, IXmlSerializable, global::ILabelNumberFormat
    {
        #region default value
        /// <summary>
        /// Each constant is used both by the default constructor and by the DefaultValue attribute
        /// of its property, so a fresh axis matches what a property grid or designer treats as the
        /// default. The Font, Fill and Line constants are null, which means those settings start
        /// unset.
        /// </summary>
        const int DefaultAxisId = 0;
        const string DefaultTitle = "";
        const object DefaultTitleDataSource = null;
        const string DefaultTitleDataField = "";
        const int DefaultTitleRotationAngle = 0;
        const TextDirection DefaultTitleTextDirection = TextDirection.Horizontal;
        const System.Drawing.Font DefaultTitleTextFont = null;
        const System.Drawing.Font DefaultLabelTextFont = null;
        const Fill DefaultTitleTextFill = null;
        const Fill DefaultLabelTextFill = null;
        const Line DefaultRulerLine = null;
        const Line DefaultMajorGridLine = null;
        const Line DefaultMinorGridLine = null;
        const bool DefaultTitleVisible = true;
        const bool DefaultLabelVisible = true;
        const bool DefaultLabelNegativeRed = false;
        const bool DefaultRulerVisible = true;
        const bool DefaultMajorGridVisible = true;
        const bool DefaultMinorGridVisible = false;
        const bool DefaultMajorTickVisible = true;
        const bool DefaultMinorTickVisible = false;
        const bool DefaultReverse = false;
        const bool DefaultAutoMinimum = true;
        const bool DefaultAutoMaximum = true;
        const bool DefaultAutoMajorUnit = true;
        const bool DefaultAutoMinorUnit = true;
        const bool DefaultAutoLabelUnit = true;
        /// <summary>
        /// Minimum and Maximum both start at 0.0, while AutoMinimum and AutoMaximum start true.
        /// </summary>
        const double DefaultMinimum = 0.0;
        const double DefaultMaximum = 0.0;
        const double DefaultMajorUnit = 1.0;
        const double DefaultMinorUnit = 1.0;
        const double DefaultLabelUnit = 1.0;
        const double DefaultDisplayUnits = 1.0;
        const bool DefaultLogarithmic = false;
        const double DefaultLogarithmicBase = 10.0;
        /// <summary>
        /// The offsets and tick lengths are floats; their setters accept offsets from 0 to 22 * 72
        /// = 1584 inclusive, and tick lengths above 0 up to 72.
        /// </summary>
        const float DefaultTitleOffset = 13.5F;
        const float DefaultLabelOffset = 4.5F;
        const float DefaultRulerOffset = 0F;
        const float DefaultMajorTickLength = 4.5F;
        const float DefaultMinorTickLength = 3F;
        const string DefaultLabelNumberFormat = "";
        const int DefaultLabelRotationAngle = 0;
        const TextDirection DefaultLabelTextDirection = TextDirection.Horizontal;
        private const AxisLocation DefaultLocation = AxisLocation.Near;
        #endregion default value

        #region member value
        /// <summary>
        /// Kept nonnegative by the AxisId setter; ReadXml assigns it straight from int.Parse
        /// without that check.
        /// </summary>
        int axisId;
        string title;
        /// <summary>
        /// While this is non-null, the Title getter builds its text from this list and the Title
        /// setter throws.
        /// </summary>
        object titleDataSource;
        /// <summary>
        /// Names the field read from each row of titleDataSource; it has no effect while no source
        /// is set.
        /// </summary>
        string titleDataField;
        System.Drawing.Font titleTextFont;
        System.Drawing.Font labelTextFont;
        Fill titleTextFill;
        Fill labelTextFill;
        Line rulerLine;
        Line majorGridLine;
        Line minorGridLine;
        bool titleVisible;
        bool labelVisible;
        bool labelNegativeRed;
        bool rulerVisible;
        bool majorGridVisible;
        bool minorGridVisible;
        bool majorTickVisible;
        bool minorTickVisible;
        bool reverse;
        bool autoMinimum;
        bool autoMaximum;
        bool autoMajorUnit;
        bool autoMinorUnit;
        bool autoLabelUnit;
        double minimum;
        double maximum;
        double majorUnit;
        double minorUnit;
        double labelUnit;
        double displayUnits;
        bool logarithmic;
        double logarithmicBase;
        float titleOffset;
        float labelOffset;
        float rulerOffset;
        float majorTickLength;
        float minorTickLength;
        /// <summary>
        /// Assigned directly or through LabelNumberFormat, which may hand the value on to
        /// SetLabelFormatter.
        /// </summary>
        string labelNumberFormat;
        AxisLocation location;
        /// <summary>
        /// Replaced by a new collection when ReadXml meets a Stripes element; every instance gets
        /// the Stripes_Changed subscription.
        /// </summary>
        StripeCollection stripes;
        /// <summary>
        /// Each TextRotation holds an angle and a direction and backs two public properties; the
        /// copy constructor builds new instances instead of sharing them.
        /// </summary>
        global::TextRotation titleRotation;
        global::TextRotation labelRotation;
        /// <summary>
        /// Internal only: it is neither written nor read by the XML methods, and the default
        /// constructor leaves it at the enum's default.
        /// </summary>
        AxisInfo.AxisType axisInfoType;
        /// <summary>
        /// Set back to 0 whenever Location moves to anything other than AxisLocation.Value; setting
        /// it to a new value moves Location to Value.
        /// </summary>
        double locationCustomValue;
        AxisPosition position;
        #endregion member value

        #region constructor
        /// <summary>
        /// labelNegativeRed is not assigned here; the C# default false already equals
        /// DefaultLabelNegativeRed.
        /// </summary>
        public ValueAxis(): base()
        {
            this.axisId = ValueAxis.DefaultAxisId;
            this.title = ValueAxis.DefaultTitle;
            this.titleDataSource = ValueAxis.DefaultTitleDataSource;
            this.titleDataField = ValueAxis.DefaultTitleDataField;
            this.titleTextFont = ValueAxis.DefaultTitleTextFont;
            this.labelTextFont = ValueAxis.DefaultLabelTextFont;
            this.titleTextFill = ValueAxis.DefaultTitleTextFill;
            this.labelTextFill = ValueAxis.DefaultLabelTextFill;
            this.rulerLine = ValueAxis.DefaultRulerLine;
            this.majorGridLine = ValueAxis.DefaultMajorGridLine;
            this.minorGridLine = ValueAxis.DefaultMinorGridLine;
            this.titleVisible = ValueAxis.DefaultTitleVisible;
            this.labelVisible = ValueAxis.DefaultLabelVisible;
            this.rulerVisible = ValueAxis.DefaultRulerVisible;
            this.majorGridVisible = ValueAxis.DefaultMajorGridVisible;
            this.minorGridVisible = ValueAxis.DefaultMinorGridVisible;
            this.majorTickVisible = ValueAxis.DefaultMajorTickVisible;
            this.minorTickVisible = ValueAxis.DefaultMinorTickVisible;
            this.reverse = ValueAxis.DefaultReverse;
            this.autoMinimum = ValueAxis.DefaultAutoMinimum;
            this.autoMaximum = ValueAxis.DefaultAutoMaximum;
            this.autoMajorUnit = ValueAxis.DefaultAutoMajorUnit;
            this.autoMinorUnit = ValueAxis.DefaultAutoMinorUnit;
            this.autoLabelUnit = ValueAxis.DefaultAutoLabelUnit;
            this.minimum = ValueAxis.DefaultMinimum;
            this.maximum = ValueAxis.DefaultMaximum;
            this.majorUnit = ValueAxis.DefaultMajorUnit;
            this.minorUnit = ValueAxis.DefaultMinorUnit;
            this.labelUnit = ValueAxis.DefaultLabelUnit;
            this.displayUnits = ValueAxis.DefaultDisplayUnits;
            this.logarithmic = ValueAxis.DefaultLogarithmic;
            this.logarithmicBase = ValueAxis.DefaultLogarithmicBase;
            this.titleOffset = ValueAxis.DefaultTitleOffset;
            this.labelOffset = ValueAxis.DefaultLabelOffset;
            this.rulerOffset = ValueAxis.DefaultRulerOffset;
            this.majorTickLength = ValueAxis.DefaultMajorTickLength;
            this.minorTickLength = ValueAxis.DefaultMinorTickLength;
            this.labelNumberFormat = ValueAxis.DefaultLabelNumberFormat;
            this.location = ValueAxis.DefaultLocation;

            //milestone 40
            this.locationCustomValue = 0;
            // BetweenTicks matches the DefaultValue attribute on Position.
            this.position = AxisPosition.BetweenTicks;
            //end milestone 40

            this.titleRotation = new global::TextRotation(ValueAxis.DefaultTitleRotationAngle, ValueAxis.DefaultTitleTextDirection);
            this.labelRotation = new global::TextRotation(ValueAxis.DefaultLabelRotationAngle, ValueAxis.DefaultLabelTextDirection);
            this.stripes = new StripeCollection();
            // With this subscription, adding, removing or editing stripes surfaces as this axis's
            // own Changed notification.
            this.stripes.Changed += new EventHandler(Stripes_Changed);
        }
        /// <summary>
        /// Font, Fill and Line are reference types, since their defaults are null constants, so the
        /// copy refers to the same instances as the source. The two TextRotation objects are
        /// rebuilt from the source's angle and direction, so rotating the copy leaves the source as
        /// it was.
        /// </summary>
        public ValueAxis(ValueAxis axis): base (axis)
        {
            this.axisId = axis.axisId;
            this.title = axis.title;
            this.titleDataSource = axis.titleDataSource;
            this.titleDataField = axis.titleDataField;
            this.titleTextFont = axis.titleTextFont;
            this.labelTextFont = axis.labelTextFont;
            this.titleTextFill = axis.titleTextFill;
            this.labelTextFill = axis.labelTextFill;
            this.labelNegativeRed = axis.labelNegativeRed;
            this.rulerLine = axis.rulerLine;
            this.majorGridLine = axis.majorGridLine;
            this.minorGridLine = axis.minorGridLine;
            this.titleVisible = axis.titleVisible;
            this.labelVisible = axis.labelVisible;

            // The base class's overlay and manual-layout flags are written to its fields directly,
            // not through its property setters.
            this._titleOverlay = axis.TitleOverlay; //milestone54
            this._titleManualLayout = axis.TitleManualLayout; //milestone54

            this.rulerVisible = axis.rulerVisible;
            this.majorGridVisible = axis.majorGridVisible;
            this.minorGridVisible = axis.minorGridVisible;
            this.majorTickVisible = axis.majorTickVisible;
            this.minorTickVisible = axis.minorTickVisible;
            this.reverse = axis.reverse;
            this.autoMinimum = axis.autoMinimum;
            this.autoMaximum = axis.autoMaximum;
            this.autoMajorUnit = axis.autoMajorUnit;
            this.autoMinorUnit = axis.autoMinorUnit;
            this.autoLabelUnit = axis.autoLabelUnit;
            this.minimum = axis.minimum;
            this.maximum = axis.maximum;
            this.majorUnit = axis.majorUnit;
            this.minorUnit = axis.minorUnit;
            this.labelUnit = axis.labelUnit;
            this.displayUnits = axis.displayUnits;
            this.logarithmic = axis.logarithmic;
            this.logarithmicBase = axis.logarithmicBase;
            this.titleOffset = axis.titleOffset;
            this.labelOffset = axis.labelOffset;
            this.rulerOffset = axis.rulerOffset;
            this.majorTickLength = axis.majorTickLength;
            this.minorTickLength = axis.minorTickLength;
            this.labelNumberFormat = axis.labelNumberFormat;

            this.location = axis.location;
            //milestone 40
            this.locationCustomValue = axis.locationCustomValue;
            this.position = axis.position;
            // Copied through the internal property, whose setter only stores the field.
            this.AxisInfoType = axis.AxisInfoType;
            //end milestone 40

            this.titleRotation = new global::TextRotation(axis.TitleRotationAngle, axis.TitleTextDirection);
            this.labelRotation = new global::TextRotation(axis.LabelRotationAngle, axis.LabelTextDirection);
            // The new collection is built from the source's collection and gets its own Changed
            // subscription, so stripe edits on the copy notify only the copy.
            this.stripes = new StripeCollection(axis.stripes);
            this.stripes.Changed += new EventHandler(Stripes_Changed);

            // The copy refers to the same title data source as the original, so it subscribes to
            // that list as well; after this, an edit to the list raises Changed on both axes.
            this.AttachTitleDataSource();
        }
        #endregion constructor

        /// <summary>
        /// Occurs before a change of the axis id takes effect; the event data names the property
        /// and carries the new value. The collection holding the axis passes it on so the plot
        /// area can refuse the change.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler PositionChanged;

        /// <summary>
        /// Raises PositionChanged with this axis as sender; in this class only the AxisId setter
        /// calls it.
        /// </summary>
        private void OnPositionChanged(EventArgs e)
        {
            if (this.PositionChanged != null)
            {
                this.PositionChanged(this, e);
            }
        }

        #region milestone 40
        /// <summary>
        /// Plain internal storage with no Changed notification.
        /// </summary>
        internal AxisInfo.AxisType AxisInfoType
        {
            get { return this.axisInfoType; }
            set { this.axisInfoType = value; }
        }
        #endregion milestone 40

        #region ICloneable インターフェイスの実装
        /// <summary>
        /// Returns a copy made by the copy constructor; see there for what is shared and what is
        /// rebuilt.
        /// </summary>
        public object Clone()
        {
            return new ValueAxis(this);
        }
        #endregion ICloneable インターフェイスの実装

        #region publics

        /// <summary>
        /// 軸IDを取得、または、設定します。
        /// </summary>
		[DefaultValue(DefaultAxisId)]
        [global::ResourceKey("AxisId")]
        public int AxisId
        {
            get
            {
                return this.axisId;
            }
            set
            {
                if (this.axisId != value)
                {
                    // The range check sits inside the inequality test, so re-assigning the current
                    // value never throws. OnPositionChanged runs before the field is stored, so if a
                    // handler throws, axisId keeps its old value.
                    if (value < 0) throw new ArgumentOutOfRangeException("value");
                    // Handlers that read AxisId while the event runs still get the old id; the new
                    // one travels only in the event data.
                    var change = new global::NamedPropertyEventArgs("AxisId", value);
                    this.OnPositionChanged(change);
                    this.axisId = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Title")]
		[DefaultValue(DefaultTitle)]
        [global::ResourceKey("Title")]
        public string Title
        {
            // Bound case: each row's field value is read as a string, empty or null values are
            // skipped, and a single space goes only between kept values. For rows "North", "" and
            // "South" the result is "North South"; for a list with no rows it is "". Unbound case:
            // the stored title is returned.
            get
            {
				if (this.titleDataSource != null)
				{
					int rowCount = global::ChartHelpers.GetListCount(this.titleDataSource);
					string ret="";
					for (int i = 0; i < rowCount; i++)
					{
						string v = global::ChartHelpers.GetStringFromListItem(this.titleDataSource, i, this.titleDataField);
						if (!string.IsNullOrEmpty(v))
						{
							if (!string.IsNullOrEmpty(ret))
							{
								ret += " ";
							}
							ret += v;
						}
					}
					return ret;
				}
				else
				{
					return this.title;
				}
            }
            set
            {
				// Throws whenever a source is bound, even if the value equals the current joined
				// text.
				if (this.titleDataSource != null)
				{
					throw new NotSupportedException();
				}
                if (this.title != value)
                {
                    // The stored title is never null (constructors, TitleDataSource and ReadXml
                    // all store a string), so a null value always gets past the inequality test
                    // and throws here.
                    if (value == null) throw new ArgumentNullException("value");
					this.title = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[Browsable(false)]
		[FpCategory("Category_Title")]
		[DefaultValue(DefaultTitleDataSource)]
        [global::ResourceKey("TitleDataSource")]
        public object TitleDataSource
        {
            get
            {
                return this.titleDataSource;
            }
            set
            {
                // Detach must run before the field is overwritten, because DetachTitleDataSource
                // reads the field to find the list to leave. The static title is cleared so that
                // unbinding later leaves Title empty instead of bringing back old text.
                if (this.titleDataSource != value)
                {
                    this.DetachTitleDataSource();
					this.titleDataSource = value;
                    this.title = ValueAxis.DefaultTitle;
                    this.AttachTitleDataSource();
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[Browsable(false)]
		[FpCategory("Category_Title")]
		[DefaultValue(DefaultTitleDataField)]
        [global::ResourceKey("TitleDataField")]
        public string TitleDataField
        {
            get
            {
                return this.titleDataField;
            }
            set
            {
                // Changing the field keeps the list subscription as it is; only the text the Title
                // getter builds changes.
                if (this.titleDataField != value)
                {
                    if (value == null) throw new ArgumentNullException("value");
					this.titleDataField = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Title")]
        [global::ResourceKey("TitleRotationAngle")]
        [DefaultValue(DefaultTitleRotationAngle)]
        public int TitleRotationAngle
        {
            get
            {
                return this.titleRotation.Angle;
            }
            set
            {
                // The angle stored by TextRotation after the assignment is compared with the one
                // stored before, so Changed follows whatever the rotation object actually keeps,
                // not the incoming value.
                int old = this.titleRotation.Angle;
                this.titleRotation.Angle = value;
                if (old != this.titleRotation.Angle)
                {
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Title")]
        [global::ResourceKey("TitleTextDirection")]
        [DefaultValue(DefaultTitleTextDirection)]
        public TextDirection TitleTextDirection
        {
            get
            {
                return this.titleRotation.Direction;
            }
            set
            {
                // Same before-and-after comparison as the angle, applied to the direction.
                TextDirection old = this.titleRotation.Direction;
                this.titleRotation.Direction = value;
                if (old != this.titleRotation.Direction)
                {
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }
		/// <summary>
		/// Only a source that AsBindingList returns as an IBindingList gets a ListChanged
		/// subscription; any other source still feeds the Title getter, but edits to it raise no
		/// Changed.
		/// </summary>
		private void AttachTitleDataSource()
		{
			System.ComponentModel.IBindingList bl=global::ChartHelpers.AsBindingList(this.titleDataSource);
			if (bl != null)
			{
				bl.ListChanged += TitleDataSource_ListChanged;
			}
		}
		/// <summary>
		/// Mirror of AttachTitleDataSource; it has to see the same source that was attached, which
		/// is why TitleDataSource calls it before replacing the field.
		/// </summary>
		private void DetachTitleDataSource()
		{
			System.ComponentModel.IBindingList bl = global::ChartHelpers.AsBindingList(this.titleDataSource);
			if (bl != null)
			{
				bl.ListChanged -= TitleDataSource_ListChanged;
			}
		}

		/// <summary>
		/// Every list change is forwarded, including ones that do not touch titleDataField.
		/// </summary>
		private void TitleDataSource_ListChanged(object sender, ListChangedEventArgs e)
		{
			this.OnChanged(System.EventArgs.Empty);
		}
		[FpCategory("Category_Title")]
		[DefaultValue(DefaultTitleTextFont)]
        [global::ResourceKey("TitleTextFont")]
        public System.Drawing.Font TitleTextFont
        {
            get
            {
                return this.titleTextFont;
            }
            // There is no null check, so null is accepted and returns the font to its unset
            // default; the same holds for the label font, the fills and the lines below.
            set
            {
                if (this.titleTextFont != value)
                {
                    this.titleTextFont = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultLabelTextFont)]
        [global::ResourceKey("LabelTextFont")]
        public System.Drawing.Font LabelTextFont
        {
            get
            {
                return this.labelTextFont;
            }
            set
            {
                if (this.labelTextFont != value)
                {
                    this.labelTextFont = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Title")]
		[DefaultValue(DefaultTitleTextFill)]
        [global::ResourceKey("TitleTextFill")]
        public Fill TitleTextFill
        {
            get
            {
                return this.titleTextFill;
            }
            set
            {
                if (this.titleTextFill != value)
                {
					this.titleTextFill = value;
					OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultLabelTextFill)]
        [global::ResourceKey("LabelTextFill")]
        public Fill LabelTextFill
        {
            get
            {
                return this.labelTextFill;
            }
            set
            {
                if (this.labelTextFill != value)
                {
                    this.labelTextFill = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Ruler")]
		[DefaultValue(DefaultRulerLine)]
        [global::ResourceKey("RulerLine")]
        public Line RulerLine
        {
            get
            {
                return this.rulerLine;
            }
            set
            {
                if (this.rulerLine != value)
                {
                    this.rulerLine = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Gridlines")]
		[DefaultValue(DefaultMajorGridLine)]
        [global::ResourceKey("MajorGridLine")]
        public Line MajorGridLine
        {
            get
            {
                return this.majorGridLine;
            }
            set
            {
                if (this.majorGridLine != value)
                {
                    this.majorGridLine = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Gridlines")]
		[DefaultValue(DefaultMinorGridLine)]
        [global::ResourceKey("MinorGridLine")]
        public Line MinorGridLine
        {
            get
            {
                return this.minorGridLine;
            }
            set
            {
                if (this.minorGridLine != value)
                {
                    this.minorGridLine = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Title")]
		[DefaultValue(DefaultTitleVisible)]
        [global::ResourceKey("TitleVisible")]
        public bool TitleVisible
        {
            get
            {
                return this.titleVisible;
            }
            set
            {
                if (this.titleVisible != value)
                {
                    this.titleVisible = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultLabelVisible)]
        [global::ResourceKey("LabelVisible")]
        public bool LabelVisible
        {
            get
            {
                return this.labelVisible;
            }
            set
            {
                if (this.labelVisible != value)
                {
                    this.labelVisible = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultLabelNegativeRed)]
        [global::ResourceKey("LabelNegativeRed")]
        public bool LabelNegativeRed
        {
            get
            {
                return this.labelNegativeRed;
            }
            set
            {
                // ReadXml treats a missing LabelNegativeRed attribute as false, so older data
                // without it loads with this flag off.
                if (this.labelNegativeRed != value)
                {
                    this.labelNegativeRed = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Ruler")]
		[DefaultValue(DefaultRulerVisible)]
        [global::ResourceKey("RulerVisible")]
        public bool RulerVisible
        {
            get
            {
                return this.rulerVisible;
            }
            set
            {
                if (this.rulerVisible != value)
                {
                    this.rulerVisible = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Gridlines")]
		[DefaultValue(DefaultMajorGridVisible)]
        [global::ResourceKey("MajorGridVisible")]
        public bool MajorGridVisible
        {
            get
            {
                return this.majorGridVisible;
            }
            set
            {
                if (this.majorGridVisible != value)
                {
                    this.majorGridVisible = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Gridlines")]
		[DefaultValue(DefaultMinorGridVisible)]
        [global::ResourceKey("MinorGridVisible")]
        public bool MinorGridVisible
        {
            get
            {
                return this.minorGridVisible;
            }
            set
            {
                if (this.minorGridVisible != value)
                {
                    this.minorGridVisible = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Ticks")]
		[DefaultValue(DefaultMajorTickVisible)]
        [global::ResourceKey("MajorTickVisible")]
        public bool MajorTickVisible
        {
            get
            {
                return this.majorTickVisible;
            }
            set
            {
                if (this.majorTickVisible != value)
                {
                    this.majorTickVisible = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Ticks")]
		[DefaultValue(DefaultMinorTickVisible)]
        [global::ResourceKey("MinorTickVisible")]
        public bool MinorTickVisible
        {
            get
            {
                return this.minorTickVisible;
            }
            set
            {
                if (this.minorTickVisible != value)
                {
                    this.minorTickVisible = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultReverse)]
        [global::ResourceKey("Reverse")]
        public bool Reverse
        {
            get
            {
                return this.reverse;
            }
            set
            {
                // The property name travels in the event data, so a listener that inspects the
                // argument can tell a direction flip apart from other edits.
                if (this.reverse != value)
                {
                    this.reverse = value;
					this.OnChanged(new PropertyChangedEventArgs("Reverse"));
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultAutoMinimum)]
        [global::ResourceKey("AutoMinimum")]
        public bool AutoMinimum
        {
            get
            {
                return this.autoMinimum;
            }
            set
            {
                // Named change, like Reverse; AutoMajorUnit, AutoMinorUnit and AutoLabelUnit below
                // pass EventArgs.Empty.
                if (this.autoMinimum != value)
                {
                    this.autoMinimum = value;
                    this.OnChanged(new PropertyChangedEventArgs("AutoMinimum"));
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultAutoMaximum)]
        [global::ResourceKey("AutoMaximum")]
        public bool AutoMaximum
        {
            get
            {
                return this.autoMaximum;
            }
            set
            {
                if (this.autoMaximum != value)
                {
                    this.autoMaximum = value;
                    this.OnChanged(new PropertyChangedEventArgs("AutoMaximum"));
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultAutoMajorUnit)]
        [global::ResourceKey("AutoMajorUnit")]
        public bool AutoMajorUnit
        {
            get
            {
                return this.autoMajorUnit;
            }
            set
            {
                if (this.autoMajorUnit != value)
                {
                    this.autoMajorUnit = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultAutoMinorUnit)]
        [global::ResourceKey("AutoMinorUnit")]
        public bool AutoMinorUnit
        {
            get
            {
                return this.autoMinorUnit;
            }
            set
            {
                if (this.autoMinorUnit != value)
                {
                    this.autoMinorUnit = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultAutoLabelUnit)]
        [global::ResourceKey("AutoLabelUnit")]
        public bool AutoLabelUnit
        {
            get
            {
                return this.autoLabelUnit;
            }
            set
            {
                if (this.autoLabelUnit != value)
                {
                    this.autoLabelUnit = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultMinimum)]
        [global::ResourceKey("Minimum")]
        public double Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                if (this.minimum != value)
                {
                    // Accepts any finite double and rejects NaN and both infinities: every
                    // comparison with NaN is false, and PositiveInfinity fails value <=
                    // double.MaxValue. Minimum and Maximum are checked separately, so nothing here
                    // compares them with each other.
                    if (!(double.MinValue <= value && value <= double.MaxValue)) throw new ArgumentOutOfRangeException("value");
					this.minimum = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultMaximum)]
        [global::ResourceKey("Maximum")]
        public double Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                if (this.maximum != value)
                {
                    // Same finite-only rule as Minimum; Maximum may be set below Minimum without
                    // an exception.
                    if (!(double.MinValue <= value && value <= double.MaxValue)) throw new ArgumentOutOfRangeException("value");
					this.maximum = value;
					OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultMajorUnit)]
        [global::ResourceKey("MajorUnit")]
        public double MajorUnit
        {
            get
            {
                return this.majorUnit;
            }
            set
            {
                if (this.majorUnit != value)
                {
                    // Strictly positive and finite: 0 and -1 throw, 0.5 passes, and NaN fails
                    // because its comparisons are false. The same rule guards MinorUnit, LabelUnit
                    // and DisplayUnits.
                    if (!(0.0 < value && value <= double.MaxValue)) throw new ArgumentOutOfRangeException("value");
                    this.majorUnit = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultMinorUnit)]
        [global::ResourceKey("MinorUnit")]
        public double MinorUnit
        {
            get
            {
                return this.minorUnit;
            }
            set
            {
                if (this.minorUnit != value)
                {
                    if (!(0.0 < value && value <= double.MaxValue)) throw new ArgumentOutOfRangeException("value");
                    this.minorUnit = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultLabelUnit)]
        [global::ResourceKey("LabelUnit")]
        public double LabelUnit
        {
            get
            {
                return this.labelUnit;
            }
            set
            {
                if (this.labelUnit != value)
                {
                    if (!(0.0 < value && value <= double.MaxValue)) throw new ArgumentOutOfRangeException("value");
                    this.labelUnit = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultDisplayUnits)]
        [global::ResourceKey("DisplayUnits")]
        public double DisplayUnits
        {
            get
            {
                return this.displayUnits;
            }
            set
            {
                if (this.displayUnits != value)
                {
                    // Same positive, finite rule as the units; the default of 1.0 passes it.
                    if (!(0.0 < value && value <= double.MaxValue)) throw new ArgumentOutOfRangeException("value");
                    this.displayUnits = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultLogarithmic)]
        [global::ResourceKey("Logarithmic")]
        public bool Logarithmic
        {
            get
            {
                return this.logarithmic;
            }
            set
            {
                if (this.logarithmic != value)
                {
                    this.logarithmic = value;
                    // Named change, so a listener can react to switching between linear and
                    // logarithmic scale.
                    this.OnChanged(new PropertyChangedEventArgs("Logarithmic"));
                }
            }
        }

		[FpCategory("Category_Scale")]
		[DefaultValue(DefaultLogarithmicBase)]
        [global::ResourceKey("LogarithmicBase")]
        public double LogarithmicBase
        {
            get
            {
                return this.logarithmicBase;
            }
            set
            {
                if (this.logarithmicBase != value)
                {
                    // Inclusive range from 2 to 1000: 1.5 throws, 2 and 10 pass, 1000.5 throws.
                    if (!(2.0 <= value && value <= 1000.0)) throw new ArgumentOutOfRangeException("value");
                    this.logarithmicBase = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Title")]
        [global::ResourceKey("TitleOffset")]
        public float TitleOffset
        {
            get
            {
                return this.titleOffset;
            }
            set
            {
                if (this.titleOffset != value)
                {
                    // Inclusive range from 0 to 1584; a negative offset or 1600 throws.
                    if (!(0F <= value && value <= 22 * 72)) throw new ArgumentOutOfRangeException("value");
					this.titleOffset = value;
					// The base field is set directly before OnChanged, so listeners already see
					// manual layout switched on when they are notified.
					this._titleManualLayout = true;
					this.OnChanged(System.EventArgs.Empty);
				}
				else
				{
					// Assigning the current offset still switches manual layout on, here through
					// the TitleManualLayout property because no value changed.
					this.TitleManualLayout = true;
				}
            }
        }

        /// <summary>
        /// Same range check as TitleOffset, but it raises no Changed and leaves the manual-layout
        /// flag alone, so code in this assembly can move the title without turning an automatic
        /// layout into a manual one.
        /// </summary>
        internal float TitleOffsetInternal
        {
            get
            {
                return this.titleOffset;
            }
            set
            {
                if (this.titleOffset != value)
                {
                    if (!(0F <= value && value <= 22 * 72)) throw new ArgumentOutOfRangeException("value");
                    this.titleOffset = value;
                }
            }
        }

		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultLabelOffset)]
        [global::ResourceKey("LabelOffset")]
        public float LabelOffset
        {
            get
            {
                return this.labelOffset;
            }
            set
            {
                if (this.labelOffset != value)
                {
                    // Same 0 to 1584 inclusive range as TitleOffset; LabelOffset and RulerOffset
                    // differ only in having DefaultValue attributes and no manual-layout side
                    // effect.
                    if (!(0F <= value && value <= 22 * 72)) throw new ArgumentOutOfRangeException("value");
                    this.labelOffset = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Ruler")]
		[DefaultValue(DefaultRulerOffset)]
        [global::ResourceKey("RulerOffset")]
        public float RulerOffset
        {
            get
            {
                return this.rulerOffset;
            }
            set
            {
                if (this.rulerOffset != value)
                {
                    if (!(0F <= value && value <= 22 * 72)) throw new ArgumentOutOfRangeException("value");
                    this.rulerOffset = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Ticks")]
		[DefaultValue(DefaultMajorTickLength)]
        [global::ResourceKey("MajorTickLength")]
        public float MajorTickLength
        {
            get
            {
                return this.majorTickLength;
            }
            set
            {
                if (this.majorTickLength != value)
                {
                    // Lengths must be above 0 and at most 72: 0 throws, 72 passes, 72.5 throws.
                    // MinorTickLength uses the same rule.
                    if (!(0F < value && value <= 1F * 72)) throw new ArgumentOutOfRangeException("value");
                    this.majorTickLength = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Ticks")]
		[DefaultValue(DefaultMinorTickLength)]
        [global::ResourceKey("MinorTickLength")]
        public float MinorTickLength
        {
            get
            {
                return this.minorTickLength;
            }
            set
            {
                if (this.minorTickLength != value)
                {
                    if (!(0F < value && value <= 1F * 72)) throw new ArgumentOutOfRangeException("value");
                    this.minorTickLength = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultLabelNumberFormat)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use of LabelNumberFormat is not recommended because it is being deprecated. Please use new LabelFormatter instead.")]
        [Browsable(false)]
		[global::ResourceKey("LabelNumberFormat")]
		[Editor(typeof(FarPoint.Win.Chart.Design.LabelNumberFormatEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string LabelNumberFormat
		{
			get
			{
				return this.labelNumberFormat;
			}
			set
			{
				// The null check runs only when the value differs; the stored format is never
				// null, so a null value always reaches it and throws.
				if (this.labelNumberFormat != value)
				{
					if (value == null) throw new ArgumentNullException("value");
					this.labelNumberFormat = value;

					// When a formatter is present and the format is non-empty, the change goes
					// through SetLabelFormatter instead of raising Changed here. Setting an empty format always
					// takes the plain Changed path.
					if (this.LabelFormatter != null && !string.IsNullOrEmpty(this.labelNumberFormat))
					{
						this.SetLabelFormatter(null, this.labelNumberFormat);
					}
					else
					{
						this.OnChanged(System.EventArgs.Empty);
					}
					
				}
			}
		}

		[FpCategory("Category_Labels")]
        [global::ResourceKey("LabelRotationAngle")]
        [DefaultValue(DefaultLabelRotationAngle)]
        public int LabelRotationAngle
        {
            get
            {
                return this.labelRotation.Angle;
            }
            set
            {
                // Same before-and-after comparison as TitleRotationAngle, applied to the label
                // rotation.
                int old = this.labelRotation.Angle;
                this.labelRotation.Angle = value;
                if (old != this.labelRotation.Angle)
                {
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[FpCategory("Category_Labels")]
		[global::ResourceKey("LabelTextDirection")]
        [DefaultValue(DefaultLabelTextDirection)]
        public TextDirection LabelTextDirection
        {
            get
            {
                return this.labelRotation.Direction;
            }
            set
            {
                TextDirection old = this.labelRotation.Direction;
                this.labelRotation.Direction = value;
                if (old != this.labelRotation.Direction)
                {
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

		[DefaultValue(DefaultLocation)]
		[global::ResourceKey("Axis_Location")]
		[TypeConverter(typeof(global::AxisLocationConverter))]
        public AxisLocation Location
        {
            get
            {
                return this.location;
            }
            set
            {
                if (this.location != value)
                {
                    this.location = value;
					// Leaving Value clears the custom value by writing the field directly; going
					// through LocationCustomValue would switch Location back to Value.
					if(value!=AxisLocation.Value)
					{
						this.locationCustomValue=0;
					}
					this.OnChanged(new PropertyChangedEventArgs("Location"));
                }
            }
        }
		/// <summary>
		/// Designers and property grids call a ShouldSerialize method of this form; TitleOffset has
		/// no DefaultValue attribute, so this method alone decides whether the offset counts as
		/// set, and it does so only after manual layout has been turned on.
		/// </summary>
		private bool ShouldSerializeTitleOffset()
		{
			return this.TitleManualLayout;
		}
        //milestone 40
		[DefaultValue(0.0)]
		[global::ResourceKey("Axis_LocationCustomValue")]
        public double LocationCustomValue
        {
            get
            {
                return this.locationCustomValue;
            }
			set
			{
				// Example: with Location at Near, setting 5 stores 5, moves Location to Value and
				// raises a change named "Location". Setting 0 while the stored value is already 0
				// does nothing, so Location stays Near.
				if (this.locationCustomValue != value)
				{
					this.locationCustomValue = value;
					if (this.location != AxisLocation.Value)
					{
						this.location = AxisLocation.Value;
						this.OnChanged(new PropertyChangedEventArgs("Location"));
					}
					else
					{
						this.OnChanged(System.EventArgs.Empty);
					}
				}
			}
        }
		[DefaultValue(AxisPosition.BetweenTicks)]
		[global::ResourceKey("ValueAxis.Position")]
        public AxisPosition Position
        {
            get
            {
                return this.position;
            }
			set
			{
				// Named change, like Location.
				if (this.position != value)
				{
					this.position = value;
					this.OnChanged(new PropertyChangedEventArgs("Position"));
				}
			}
        }
        //end milestone 40

		[FpCategory("Category_Stripes")]
		[global::ResourceKey("Stripes")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StripeCollection Stripes
        {
            // Read-only; ReadXml can swap in a new collection, so a reference taken from here
            // before a read no longer belongs to this axis afterwards.
            get { return this.stripes; }
        }
		/// <summary>
		/// Forwards any stripe collection change as this axis's Changed notification.
		/// </summary>
		private void Stripes_Changed(object sender, EventArgs e) { this.OnChanged(System.EventArgs.Empty); }
        #endregion publics

        #region IXmlSerializable members
        /// <summary>
        /// Null is the value IXmlSerializable expects when no schema is supplied.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Reads the attributes of the current ValueAxis element into the fields, mostly without
        /// the setters' range checks or Changed notifications, then walks the child nodes for
        /// stripes and a label formatter. AxisId, the visibility flags, Reverse, the auto flags and
        /// Logarithmic are required: int.Parse and bool.Parse throw when the attribute is missing.
        /// The rotations, title data source and formatter go through their properties and may raise
        /// Changed.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            global::ChartHelpers.IValueConverter lineConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            global::ChartHelpers.IValueConverter fillConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            global::ChartHelpers.IValueConverter fontConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(System.Drawing.Font));
			global::ChartHelpers.IValueConverter floatConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			global::ChartHelpers.IValueConverter doubleConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));

            // No nonnegative check here, unlike the AxisId setter, and PositionChanged is not
            // raised.
            this.axisId = int.Parse(reader.GetAttribute("AxisId"));
            this.titleDataField = reader.GetAttribute("TitleDataField") ?? "";
			// A missing font attribute means null; WriteXml omits null fonts, so a null font
			// survives a write and read unchanged.
			string fontText = reader.GetAttribute("TitleTextFont");
			if (fontText == null)
			{
				this.titleTextFont = null;
			}
			else
			{
				this.titleTextFont = (System.Drawing.Font)fontConverter.FromInvariantString(fontText);
			}

			fontText = reader.GetAttribute("LabelTextFont");
			if (fontText == null)
			{
				this.labelTextFont = null;
			}
			else
			{
				this.labelTextFont = (System.Drawing.Font)fontConverter.FromInvariantString(fontText);
			}
            // WriteXml omits null fills and lines, so these attributes can be missing, and the
            // resulting null string goes to FromInvariantString as it is.
            this.titleTextFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("TitleTextFill"));
            this.labelTextFill = (Fill)fillConverter.FromInvariantString(reader.GetAttribute("LabelTextFill"));
            this.rulerLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("RulerLine"));
            this.majorGridLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("MajorGridLine"));
            this.minorGridLine = (Line)lineConverter.FromInvariantString(reader.GetAttribute("MinorGridLine"));
            // bool.Parse accepts the "True" and "False" that bool.ToString writes, ignoring case.
            this.titleVisible = bool.Parse(reader.GetAttribute("TitleVisible"));
            this.labelVisible = bool.Parse(reader.GetAttribute("LabelVisible"));
			string negativeRedText = reader.GetAttribute("LabelNegativeRed");
			// Optional: a missing attribute gives false instead of an exception.
			this.labelNegativeRed = ((negativeRedText != null) && bool.Parse(negativeRedText));
            this.rulerVisible = bool.Parse(reader.GetAttribute("RulerVisible"));
            this.majorGridVisible = bool.Parse(reader.GetAttribute("MajorGridVisible"));
            this.minorGridVisible = bool.Parse(reader.GetAttribute("MinorGridVisible"));
            this.majorTickVisible = bool.Parse(reader.GetAttribute("MajorTickVisible"));
            this.minorTickVisible = bool.Parse(reader.GetAttribute("MinorTickVisible"));
            this.reverse = bool.Parse(reader.GetAttribute("Reverse"));
			// Optional: a missing or empty Overlay or ManualLayout attribute keeps the current
			// value of the base class's flag.
			string overlayText = reader.GetAttribute("Overlay");
			if (!string.IsNullOrEmpty(overlayText))
			{
				this._titleOverlay = bool.Parse(overlayText);
			}
			string manualLayoutText = reader.GetAttribute("ManualLayout");
			if (!string.IsNullOrEmpty(manualLayoutText))
			{
				this._titleManualLayout = bool.Parse(manualLayoutText);
			}
            this.autoMinimum = bool.Parse(reader.GetAttribute("AutoMinimum"));
            this.autoMaximum = bool.Parse(reader.GetAttribute("AutoMaximum"));
            this.autoMajorUnit = bool.Parse(reader.GetAttribute("AutoMajorUnit"));
            this.autoMinorUnit = bool.Parse(reader.GetAttribute("AutoMinorUnit"));
            this.autoLabelUnit = bool.Parse(reader.GetAttribute("AutoLabelUnit"));
            // Stored as read without the setters' checks, so a MajorUnit of 0 or a LogarithmicBase
            // of 1 in the XML is kept as it is.
            this.minimum = (double)doubleConverter.FromInvariantString(reader.GetAttribute("Minimum"));
            this.maximum = (double)doubleConverter.FromInvariantString(reader.GetAttribute("Maximum"));
            this.majorUnit = (double)doubleConverter.FromInvariantString(reader.GetAttribute("MajorUnit"));
            this.minorUnit = (double)doubleConverter.FromInvariantString(reader.GetAttribute("MinorUnit"));
            this.labelUnit = (double)doubleConverter.FromInvariantString(reader.GetAttribute("LabelUnit"));
            this.displayUnits = (double)doubleConverter.FromInvariantString(reader.GetAttribute("DisplayUnits"));
            this.logarithmic = bool.Parse(reader.GetAttribute("Logarithmic"));
            this.logarithmicBase = (double)doubleConverter.FromInvariantString(reader.GetAttribute("LogarithmicBase"));
            this.titleOffset = (float)floatConverter.FromInvariantString(reader.GetAttribute("TitleOffset"));
            this.labelOffset = (float)floatConverter.FromInvariantString(reader.GetAttribute("LabelOffset"));
            this.rulerOffset = (float)floatConverter.FromInvariantString(reader.GetAttribute("RulerOffset"));
            this.majorTickLength = (float)floatConverter.FromInvariantString(reader.GetAttribute("MajorTickLength"));
            this.minorTickLength = (float)floatConverter.FromInvariantString(reader.GetAttribute("MinorTickLength"));
            this.labelNumberFormat = reader.GetAttribute("LabelNumberFormat")??"";
            // A missing Location gives Near; Enum.Parse without ignoreCase matches names by case
            // and throws for an unknown name.
            this.location = (reader.GetAttribute("Location") == null ? AxisLocation.Near : (AxisLocation)Enum.Parse(typeof(AxisLocation), reader.GetAttribute("Location")));
			if (!string.IsNullOrEmpty(reader.GetAttribute("LocationCustomValue")))//milestone 40
			{
				// Parsed with the invariant culture to match WriteXml; a missing value keeps the
				// current one, and since the field is set directly, Location is not changed by it.
				this.locationCustomValue = double.Parse(reader.GetAttribute("LocationCustomValue"), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			}

			if (!string.IsNullOrEmpty(reader.GetAttribute("Position")))//milestone 40
			{
				// Optional: a missing or empty Position keeps the current value.
				this.position = (AxisPosition)System.Enum.Parse(typeof(AxisPosition), reader.GetAttribute("Position"));
			}

			System.Type tpd = typeof(TextDirection);

			// A missing direction falls back to Horizontal; it is assigned through the property,
			// so Changed is raised if it differs.
			string labelDirectionText = reader.GetAttribute("LabelTextDirection");
			if (labelDirectionText == null)
			{
				labelDirectionText = TextDirection.Horizontal.ToString();
			}

			this.LabelTextDirection = (TextDirection)Enum.Parse(tpd, labelDirectionText);
			// A missing angle is replaced by the current angle's text, so the assignment below
			// leaves the angle as it is.
			string labelAngleText = reader.GetAttribute("LabelRotationAngle");
			if (labelAngleText == null)
			{
				labelAngleText = this.LabelRotationAngle.ToString();
			}
			this.LabelRotationAngle = int.Parse(labelAngleText, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

			System.Type tpt = typeof(TextDirection);

			// Same fallback scheme as the label: Horizontal for a missing direction, the current
			// angle for a missing angle.
			string titleDirectionText = reader.GetAttribute("TitleTextDirection");
			if (titleDirectionText == null)
			{
				titleDirectionText = TextDirection.Horizontal.ToString();
			}

			this.TitleTextDirection = (TextDirection)Enum.Parse(tpt, titleDirectionText);


			string titleAngleText = reader.GetAttribute("TitleRotationAngle");
			if (titleAngleText == null)
			{
				titleAngleText = this.TitleRotationAngle.ToString();
			}
			this.TitleRotationAngle = int.Parse(titleAngleText, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);


			// Assigning through the property detaches from the previous list, attaches to the new
			// one, and clears the static title when the source changes. Only when no source was
			// read is the static title loaded from the Title attribute, with a missing one meaning
			// an empty title.
			this.TitleDataSource = global::ChartHelpers.ReadDataSourceXml(reader);
			if (this.titleDataSource == null)
			{
				this.title = reader.GetAttribute("Title") ?? "";
			}
			// A self-closing element has no children, so the reader is left on that element.
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					// The end-tag test keeps the closing Stripes tag from starting another read;
					// the new collection reads its own content and gets the Changed subscription.
					if (reader.Name == "Stripes" && reader.NodeType != XmlNodeType.EndElement)
					{
						this.stripes = new StripeCollection();
						((IXmlSerializable)this.stripes).ReadXml(reader);
						this.stripes.Changed += new EventHandler(Stripes_Changed);
					}
					else if (reader.Name == "LabelFormatter" && reader.NodeType == XmlNodeType.Element)
					{
						// The class and assembly attributes are joined into an assembly-qualified
						// name; Type.GetType with throwOnError false returns null for an unknown
						// type, and only types that implement ILabelFormatter are created.
						string typeName = reader.GetAttribute("class") + "," + reader.GetAttribute("assembly");
						System.Type formatterType = System.Type.GetType(typeName, false);
						if (formatterType != null && typeof(ILabelFormatter).IsAssignableFrom(formatterType))
						{
							object formatter = global::ChartHelpers.ReadObjectFromXml(reader, typeName);
							if (formatter != null)
							{
								this.LabelFormatter = (ILabelFormatter)formatter;
							}
						}
						// Reading the formatter can leave the reader on the closing ValueAxis tag,
						// so it is checked here; otherwise the next Read would move past the end
						// of this element.
						if (reader.Name == "ValueAxis" && reader.NodeType == XmlNodeType.EndElement)
						{
							return;
						}
					}
					else if (reader.Name == "ValueAxis" && reader.NodeType == XmlNodeType.EndElement)
					{
						// Returns with the reader on this element's end tag.
						return;
					}
				}
			}
        }
        /// <summary>
        /// Opens and closes its own ValueAxis element, the same element whose end tag ends
        /// ReadXml's child loop. Attributes come first, then the title source, the stripes and an
        /// optional formatter as content.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            global::ChartHelpers.IValueConverter lineConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            global::ChartHelpers.IValueConverter fillConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            global::ChartHelpers.IValueConverter fontConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(System.Drawing.Font));
			global::ChartHelpers.IValueConverter floatConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
			global::ChartHelpers.IValueConverter doubleConverter = global::ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));

            writer.WriteStartElement("ValueAxis");

            // Written with the current culture's ToString and read back with int.Parse.
            writer.WriteAttributeString("AxisId", this.axisId.ToString());
            writer.WriteAttributeString("TitleDataField", this.titleDataField);
            // Null fonts, fills and lines are left out entirely; ReadXml turns a missing font back
            // into null.
            if (this.titleTextFont != null)
            {
				writer.WriteAttributeString("TitleTextFont", fontConverter.ToInvariantString(this.titleTextFont));
			}
            if (this.labelTextFont != null)
            {
				writer.WriteAttributeString("LabelTextFont", fontConverter.ToInvariantString(this.labelTextFont));
			}
            if (this.titleTextFill != null)
            {
				writer.WriteAttributeString("TitleTextFill", fillConverter.ToInvariantString(this.titleTextFill));
			}
            if (this.labelTextFill != null)
            {
				writer.WriteAttributeString("LabelTextFill", fillConverter.ToInvariantString(this.labelTextFill));
			}
            if (this.rulerLine != null)
            {
				writer.WriteAttributeString("RulerLine", lineConverter.ToInvariantString(this.rulerLine));
			}
            if (this.majorGridLine != null)
            {
				writer.WriteAttributeString("MajorGridLine", lineConverter.ToInvariantString(this.majorGridLine));
			}
            if (this.minorGridLine != null)
            {
				writer.WriteAttributeString("MinorGridLine", lineConverter.ToInvariantString(this.minorGridLine));
			}
            // bool.ToString writes "True" or "False", which bool.Parse in ReadXml accepts.
            writer.WriteAttributeString("TitleVisible", this.titleVisible.ToString());
            writer.WriteAttributeString("LabelVisible", this.labelVisible.ToString());
            writer.WriteAttributeString("LabelNegativeRed", this.labelNegativeRed.ToString());
            writer.WriteAttributeString("RulerVisible", this.rulerVisible.ToString());
            writer.WriteAttributeString("MajorGridVisible", this.majorGridVisible.ToString());
            writer.WriteAttributeString("MinorGridVisible", this.minorGridVisible.ToString());
            writer.WriteAttributeString("MajorTickVisible", this.majorTickVisible.ToString());
            writer.WriteAttributeString("MinorTickVisible", this.minorTickVisible.ToString());
            writer.WriteAttributeString("Reverse", this.reverse.ToString());
			// Always written from the base class's properties; ReadXml treats both as optional.
			writer.WriteAttributeString("Overlay", this.TitleOverlay.ToString());
			writer.WriteAttributeString("ManualLayout", this.TitleManualLayout.ToString());
            writer.WriteAttributeString("AutoMinimum", this.autoMinimum.ToString());
            writer.WriteAttributeString("AutoMaximum", this.autoMaximum.ToString());
            writer.WriteAttributeString("AutoMajorUnit", this.autoMajorUnit.ToString());
            writer.WriteAttributeString("AutoMinorUnit", this.autoMinorUnit.ToString());
            writer.WriteAttributeString("AutoLabelUnit", this.autoLabelUnit.ToString());
            // The converters' invariant form lets a file written under one culture be read back
            // under another.
            writer.WriteAttributeString("Minimum", doubleConverter.ToInvariantString(this.minimum));
            writer.WriteAttributeString("Maximum", doubleConverter.ToInvariantString(this.maximum));
            writer.WriteAttributeString("MajorUnit", doubleConverter.ToInvariantString(this.majorUnit));
            writer.WriteAttributeString("MinorUnit", doubleConverter.ToInvariantString(this.minorUnit));
            writer.WriteAttributeString("LabelUnit", doubleConverter.ToInvariantString(this.labelUnit));
            writer.WriteAttributeString("DisplayUnits", doubleConverter.ToInvariantString(this.displayUnits));
            writer.WriteAttributeString("Logarithmic", this.logarithmic.ToString());
            writer.WriteAttributeString("LogarithmicBase", doubleConverter.ToInvariantString(this.logarithmicBase));
            writer.WriteAttributeString("TitleOffset", floatConverter.ToInvariantString(this.titleOffset));
            writer.WriteAttributeString("LabelOffset", floatConverter.ToInvariantString(this.labelOffset));
            writer.WriteAttributeString("RulerOffset", floatConverter.ToInvariantString(this.rulerOffset));
            writer.WriteAttributeString("MajorTickLength", floatConverter.ToInvariantString(this.majorTickLength));
            writer.WriteAttributeString("MinorTickLength", floatConverter.ToInvariantString(this.minorTickLength));
			// Always written, even when empty; ReadXml maps a missing value to "".
			writer.WriteAttributeString("LabelNumberFormat", this.labelNumberFormat);
            writer.WriteAttributeString("LabelTextDirection", this.LabelTextDirection.ToString());
            // Angles use the invariant culture, and ReadXml parses them the same way.
            writer.WriteAttributeString("LabelRotationAngle", this.LabelRotationAngle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteAttributeString("TitleTextDirection", this.TitleTextDirection.ToString());
            writer.WriteAttributeString("TitleRotationAngle", this.TitleRotationAngle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Location", this.location.ToString());
			// Invariant culture, matching the double.Parse call in ReadXml.
			writer.WriteAttributeString("LocationCustomValue", this.locationCustomValue.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
			writer.WriteAttributeString("Position", this.position.ToString());

			// ReadXml reads this back through ReadDataSourceXml, with the Title attribute as the
			// fallback when no source is found.
			global::ChartHelpers.WriteObjectXml(writer, this.TitleDataSource, this.title,"Title");

            ((IXmlSerializable)this.stripes).WriteXml(writer);

			// Written only when a formatter is set; the element name "LabelFormatter" is the one
			// ReadXml looks for.
			if (this.LabelFormatter != null)
			{
				Serializer.SerializeObjectInternal(this.LabelFormatter, "LabelFormatter", writer, false);
			}

            // Closes the ValueAxis element; ReadXml returns when it reaches this end tag.
            writer.WriteEndElement();
        }
        #endregion IXmlSerializable members
    }
}
