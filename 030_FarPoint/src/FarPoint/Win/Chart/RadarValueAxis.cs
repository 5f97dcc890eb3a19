/*
 * Holds the settings of a radar chart's value axis: title text with an optional data-bound source,
 * fonts, fills and lines, visibility flags, scale limits and units, offsets, tick lengths,
 * rotations and a stripe collection. Most setters compare the new value with the stored one, check
 * its range only when they differ, store it and raise OnChanged, so repeating an assignment is
 * silent. Changes also reach OnChanged from the stripe collection and, when the title source is a
 * binding list, from its ListChanged event. Copies come from the copy constructor, which Clone
 * uses, and ReadXml and WriteXml persist the same set of attribute names.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Drawing.Design;


namespace FarPoint.Win.Chart
{
	/// <include file='doc\RadarValueAxis.uex' path='docs/doc[@for="RadarValueAxis"]/*'/>
	[TypeConverter(typeof(GenericTypeConverter<RadarValueAxis>))]
	[Serializable]
	public class RadarValueAxis : Axis, ICloneable, IXmlSerializable, ILabelNumberFormat
	{
		#region Internal

		#region Constants

		/// <summary>
		/// Defaults used by the parameterless constructor and named in DefaultValue attributes, so
		/// the designer writes a property only when its value differs from these.
		/// </summary>
		private const int _fpDefaultAxisId = 0;

		private const string _fpDefaultTitle = "";
		/// <summary>
		/// A null data source means a new axis shows the literal Title text rather than text
		/// gathered from a list.
		/// </summary>
		private const object _fpDefaultTitleDataSource = null;
		private const string _fpDefaultTitleDataField = "";
        private const int _fpDefaultTitleRotationAngle = 0;
        private const TextDirection _fpDefaultTitleTextDirection = TextDirection.Horizontal;
        private const  Boolean _fpDefaultLabelNegativeRed = false;
		/// <summary>
		/// Null font, fill and line defaults mean the axis holds no style object of its own until
		/// one is assigned; WriteXml leaves null ones out.
		/// </summary>
		private const  Font _fpDefaultTitleTextFont = null;
		private const Font _fpDefaultLabelTextFont = null;
		private const Fill _fpDefaultTitleTextFill = null;
		private const Fill _fpDefaultLabelTextFill = null;
		private const  Line _fpDefaultRulerLine = null;
		private const Line  _fpDefaultMajorGridLine = null;
		private const Line _fpDefaultMinorGridLine = null;
		private const bool _fpDefaultTitleVisible = true;
		private const bool _fpDefaultLabelVisible = true;
		private const bool _fpDefaultRulerVisible = true;
		private const bool _fpDefaultMajorGridVisible = true;
		private const bool _fpDefaultMinorGridVisible = false;
		private const bool _fpDefaultMajorTickVisible = true;
		private const bool _fpDefaultMinorTickVisible = false;
		private const bool _fpDefaultReverse = false;
		private const bool _fpDefaultAutoMinimum = true;
		private const bool _fpDefaultAutoMaximum = true;
		private const bool _fpDefaultAutoMajorUnit = true;
		private const bool _fpDefaultAutoMinorUnit = true;
		private const bool _fpDefaultAutoLabelUnit = true;
		/// <summary>
		/// Minimum and Maximum both start at 0, while AutoMinimum and AutoMaximum start true.
		/// </summary>
		private const double _fpDefaultMinimum = 0;
		private const double _fpDefaultMaximum = 0;
		/// <summary>
		/// Units start at 1, which passes the strictly positive check that their setters apply.
		/// </summary>
		private const double _fpDefaultMajorUnit = 1;
		private const double _fpDefaultMinorUnit = 1;
		private const double _fpDefaultLabelUnit = 1;
		private const double _fpDefaultDisplayUnits = 1;
		private const bool _fpDefaultLogarithmic = false;
		/// <summary>
		/// The default base of 10 lies inside the 2 to 1000 range that the LogarithmicBase setter
		/// enforces.
		/// </summary>
		private const double _fpDefaultLogarithmicBase = 10;
		private const float _fpDefaultRulerOffset = 0.0f;
		/// <summary>
		/// Float division keeps the fraction: 270 / 20.0f is 13.5, whereas integer 270 / 20 would
		/// give 13.
		/// </summary>
		private const float _fpDefaultTitleOffset = 270 / 20.0f;
		/// <summary>
		/// 90 / 20.0f is 4.5, used for both the label offset and the major tick length; the minor
		/// tick length below is 60 / 20.0f, or 3.
		/// </summary>
		private const float _fpDefaultLabelOffset = 90 / 20.0f;
		private const float _fpDefaultMajorTickLength = 90 / 20.0f;
		private const float _fpDefaultMinorTickLength = 60 / 20.0f;
		/// <summary>
		/// An empty format is the default; the LabelNumberFormat setter does not pass an empty
		/// format to SetLabelFormatter.
		/// </summary>
		private const string _fpDefaultLabelNumberFormat = "";
        private const int _fpDefaultLabelRotationAngle = 0;
        private const TextDirection _fpDefaultLabelTextDirection = TextDirection.Horizontal;

		#endregion

		#region Instance Members

		/// <summary>
		/// Backing fields for the public properties; ReadXml writes most of them directly, so
		/// setter range checks and change notifications do not apply there.
		/// </summary>
		private int _myAxisId;
		private string _title;
		/// <summary>
		/// When non-null, the Title getter builds its text from this list instead of returning
		/// _title.
		/// </summary>
		private Object _titleDataSource;
		private string _titleDataField;
		private Font _titleTextFont;
		private Font _labelTextFont;
		private Fill _titleTextFill;
		private Fill _labelTextFill;
		private Line _rulerLine;
		private Line _majorGridLine;
		private Line _minorGridLine;
		private bool _titleShown;
		private bool _labelShown;
        private bool _labelNegativeRed;
		private bool _rulerShown;
		private bool _majorGridShown;
		private bool _minorGridShown;
		private bool _majorTickShown;
		private bool _minorTickShown;
		private bool _reverse;
		private bool _autoMinimum;
		private bool _autoMaximum;
		private bool _autoMajorUnit;
		private bool _autoMinorUnit;
		private bool _autoLabelUnit;
		private double _minimum;
		private double _maximum;
		private double _majorUnit;
		private double _minorUnit;
		private double _labelUnit;
		private double _displayUnits;
		private bool _logarithmic;
		private double _logarithmicBase;
		private float _rulerOffset;
		private float _titleOffset;
		private float _labelOffset;
		private float _majorTickLength;
		private float _minorTickLength;
		private string _labelNumberFormat;
		/// <summary>
		/// Created by both constructors and replaced by ReadXml; whichever collection is current
		/// has stripes_Changed attached, so its changes surface as OnChanged.
		/// </summary>
		private StripeCollection _stripes;
        /// <summary>
        /// Each TextRotation pairs an angle with a text direction; the four rotation properties
        /// read and write through these two objects.
        /// </summary>
        private TextRotation _titleRotation;
        private TextRotation _labelRotation;

		#endregion

		#region Construction

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/Construction/ctor/*'/>
		/// <seealso cref="RadarValueAxis(RadarValueAxis)"/>
		public RadarValueAxis()
		{
			// text stuff
			_myAxisId = _fpDefaultAxisId;
			_title = _fpDefaultTitle;
            _titleDataSource = _fpDefaultTitleDataSource;
            _titleDataField = _fpDefaultTitleDataField;
            _titleTextFont = _fpDefaultTitleTextFont;
			_labelTextFont = _fpDefaultLabelTextFont;
			_titleTextFill = _fpDefaultTitleTextFill;
			_labelTextFill = _fpDefaultLabelTextFill;
			_rulerLine = _fpDefaultRulerLine;
			_majorGridLine = _fpDefaultMajorGridLine;
			_minorGridLine = _fpDefaultMinorGridLine;
			_titleShown = _fpDefaultTitleVisible;
			_labelShown = _fpDefaultLabelVisible;
			_rulerShown = _fpDefaultRulerVisible;
			_majorGridShown = _fpDefaultMajorGridVisible;
			_minorGridShown = _fpDefaultMinorGridVisible;
			_majorTickShown = _fpDefaultMajorTickVisible;
			_minorTickShown = _fpDefaultMinorTickVisible;
			_reverse = _fpDefaultReverse;
			_autoMinimum = _fpDefaultAutoMinimum;
			_autoMaximum = _fpDefaultAutoMaximum;
			_autoMajorUnit = _fpDefaultAutoMajorUnit;
			_autoMinorUnit = _fpDefaultAutoMinorUnit;
			_autoLabelUnit = _fpDefaultAutoLabelUnit;
			_minimum = _fpDefaultMinimum;
			_maximum = _fpDefaultMaximum;
			_majorUnit = _fpDefaultMajorUnit;
			_minorUnit = _fpDefaultMinorUnit;
			_labelUnit = _fpDefaultLabelUnit;
			_displayUnits = _fpDefaultDisplayUnits;
			_logarithmic = _fpDefaultLogarithmic;
			_logarithmicBase = _fpDefaultLogarithmicBase;
			_rulerOffset = _fpDefaultRulerOffset;
			_titleOffset = _fpDefaultTitleOffset;
			_labelOffset = _fpDefaultLabelOffset;
			_majorTickLength = _fpDefaultMajorTickLength;
			_minorTickLength = _fpDefaultMinorTickLength;
			_labelNumberFormat = _fpDefaultLabelNumberFormat;
            // Each axis gets its own rotation objects, so changing one axis's angle or direction
            // never touches another axis.
            _titleRotation = new TextRotation(_fpDefaultTitleRotationAngle, _fpDefaultTitleTextDirection);
            _labelRotation = new TextRotation(_fpDefaultLabelRotationAngle, _fpDefaultLabelTextDirection);
			// Subscribing right after creation makes adding or removing stripes raise this axis's
			// Changed event.
			_stripes = new StripeCollection();
			_stripes.Changed += new EventHandler(stripes_Changed);
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/Construction/ctor2/*'/>
		/// <seealso cref="RadarValueAxis()"/>
		public RadarValueAxis(RadarValueAxis axis)
			: base(axis)
		{
			// Font, Fill, Line and data-source values are copied by reference, so the copy and the
			// source share those objects; only the rotations and the stripe collection get new
			// instances below.
			_myAxisId = axis._myAxisId;
			_title = axis._title;
			_titleDataSource = axis._titleDataSource;
			_titleDataField = axis._titleDataField;
			_titleTextFont = axis._titleTextFont;
			_labelTextFont = axis._labelTextFont;
			_titleTextFill = axis._titleTextFill;
			_labelTextFill = axis._labelTextFill;
			_labelNegativeRed = axis._labelNegativeRed;
			_rulerLine = axis._rulerLine;
			_majorGridLine = axis._majorGridLine;
			_minorGridLine = axis._minorGridLine;
			_titleShown = axis._titleShown;
			_labelShown = axis._labelShown;
			_rulerShown = axis._rulerShown;
			_majorGridShown = axis._majorGridShown;
			_minorGridShown = axis._minorGridShown;
			_majorTickShown = axis._majorTickShown;
			_minorTickShown = axis._minorTickShown;
			_reverse = axis._reverse;
			_autoMinimum = axis._autoMinimum;
			_autoMaximum = axis._autoMaximum;
			_autoMajorUnit = axis._autoMajorUnit;
			_autoMinorUnit = axis._autoMinorUnit;
			_autoLabelUnit = axis._autoLabelUnit;
			_minimum = axis._minimum;
			_maximum = axis._maximum;
			_majorUnit = axis._majorUnit;
			_minorUnit = axis._minorUnit;
			_labelUnit = axis._labelUnit;
			_displayUnits = axis._displayUnits;
			_logarithmic = axis._logarithmic;
			_logarithmicBase = axis._logarithmicBase;
			_rulerOffset = axis._rulerOffset;
			_titleOffset = axis._titleOffset;
			_labelOffset = axis._labelOffset;
			_majorTickLength = axis._majorTickLength;
			_minorTickLength = axis._minorTickLength;
			_labelNumberFormat = axis._labelNumberFormat;
            // Built from the source's property values so the copy owns separate TextRotation
            // objects.
            _titleRotation = new TextRotation(axis.TitleRotationAngle, axis.TitleTextDirection);
            _labelRotation = new TextRotation(axis.LabelRotationAngle, axis.LabelTextDirection);
			// The stripe collection is copied through its own copy constructor and then hooked to
			// this instance's handler, not the source's.
			_stripes = new StripeCollection(axis._stripes);
            _stripes.Changed += new EventHandler(stripes_Changed);

            // Subscribes the copy to the shared title source's ListChanged, so a list change
            // notifies both the original and the copy.
            InitTitleSourceEvents();

        }

		#endregion

        #region ICloneable

        /// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/ICloneable/Clone/*'/>
        public object Clone()
		{
			// Clone relies entirely on the copy constructor, so it has the same mix of shared
			// references and new rotation and stripe objects.
			return new RadarValueAxis(this);
		}

		#endregion

		#endregion

		#region Properties

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/AxisId/*'/>
		[DefaultValue(_fpDefaultAxisId)]
        [ResourceKey("AxisId")]
		public int AxisId
		{
			get
			{
				return _myAxisId;
			}

			set
			{
				// The range check runs only when the value differs; an unchanged assignment
				// returns without raising Changed.
				if (_myAxisId != value)
				{
					// Axis ids must be zero or greater; 0 is the default.
					if (value < 0)
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_myAxisId = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/Title/*'/>
		[FpCategory("Category_Title")]
		[DefaultValue(_fpDefaultTitle)]
        [ResourceKey("Title")]
		public string Title
		{
			get
			{
                // With a data source the title is derived from the list, and the stored _title is
                // ignored.
                if (_titleDataSource != null)
                {
                    // Joins each item's text from the field named by TitleDataField, skipping null
                    // or empty entries and putting one space between the rest. Example: items
                    // "North", "", "Q1" give "North Q1".
                    int count = ChartHelpers.GetListCount(_titleDataSource);
                    string concat = string.Empty;
                    for (int i = 0; i < count; i++)
                    {
                        string str = ChartHelpers.GetStringFromListItem(_titleDataSource, i, _titleDataField);
                        if (!string.IsNullOrEmpty(str))
                        {
                            if (!string.IsNullOrEmpty(concat))
                            {
                                concat += " ";
                            }
                            concat += str;
                        }
                    }
                    // An empty list, or one whose items all yield empty text, gives an empty
                    // string.
                    return concat;
                }
                return _title;
			}

			set
			{
				// A bound title cannot be overwritten: any assignment throws while a data source
				// is set, even one that repeats the current text.
				if(this._titleDataSource != null)
				{
					throw new System.NotSupportedException();
				}

				// The setters and ReadXml never store null in _title, so a null assignment always
				// differs from it and reaches the ArgumentNullException.
				if(_title != value)
				{
					if(value == null)
					{
						throw new ArgumentNullException("value");
					}

					_title = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

        /// <include file='doc\ChartBase.uex' path='docs/ChartBase/TitleDataSource/*'/>
        [DefaultValue(_fpDefaultTitleDataSource)]
        [Browsable(false), FpCategory("Category_Title"), ResourceKey("TitleDataSource")]
        public object TitleDataSource
        {
            get{ return _titleDataSource; }
            set
            {
                // The old list is unsubscribed before the field is overwritten because
                // RemoveTitleSourceEvents finds the list through _titleDataSource; doing it after
                // the assignment would leave the old list holding this axis's handler.
                if (_titleDataSource != value)
                {
                    RemoveTitleSourceEvents();
                    _titleDataSource = value; 
                   // Clearing the stored text means that removing the data source later yields an
                   // empty title rather than earlier text.
                   _title = "";
                    InitTitleSourceEvents();
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <include file='doc\ChartBase.uex' path='docs/ChartBase/TitleDataField/*'/>
        [DefaultValue(_fpDefaultTitleDataField)]
        [Browsable(false), FpCategory("Category_Title"), ResourceKey("TitleDataField")]
        public string TitleDataField
        {
            get { return _titleDataField; }
            set
            {
                if (_titleDataField != value)
                {
                    // Null is rejected; an empty field name is allowed and is the default.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    _titleDataField = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/TitleRotationAngle/*'/>
        [FpCategory("Category_Title")]
        [ResourceKey("TitleRotationAngle")]
        [DefaultValue(_fpDefaultTitleRotationAngle)]
        public int TitleRotationAngle
        {
            get { return _titleRotation.Angle; }
            set
            {
                // The change test compares what TextRotation holds before and after the
                // assignment, not the incoming value, so Changed fires only when the stored angle
                // actually changes.
                int middle = _titleRotation.Angle;
                _titleRotation.Angle = value;
                if (middle != _titleRotation.Angle)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/TitleTextDirection/*'/>
        [FpCategory("Category_Title")]
        [ResourceKey("TitleTextDirection")]
        [DefaultValue(_fpDefaultTitleTextDirection)]
        public TextDirection TitleTextDirection
        {
            get { return _titleRotation.Direction; }
            set
            {
                // Same before-and-after comparison as TitleRotationAngle, applied to the
                // direction.
                TextDirection middle = _titleRotation.Direction;
                _titleRotation.Direction = value;
                if (middle != _titleRotation.Direction)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Only sources that ChartHelpers.AsBindingList turns into an IBindingList get a
        /// subscription; other sources raise no Changed when their contents change.
        /// </summary>
        void InitTitleSourceEvents()
        {
            IBindingList listSource = ChartHelpers.AsBindingList(_titleDataSource);
            if (listSource != null)
            {
                listSource.ListChanged += new ListChangedEventHandler(ListSource_Changed);
            }
        }

        /// <summary>
        /// Removing a new delegate instance detaches the earlier one, because delegates with the
        /// same target and method compare equal.
        /// </summary>
        void RemoveTitleSourceEvents()
        {
            IBindingList listSource = ChartHelpers.AsBindingList(_titleDataSource);
            if (listSource != null)
            {
                listSource.ListChanged -= new ListChangedEventHandler(ListSource_Changed);
            }
        }

        /// <summary>
        /// Any list change, including edits to items, raises Changed because the Title getter
        /// recomputes its text from the list on every read.
        /// </summary>
        void ListSource_Changed(object sender, ListChangedEventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/TitleTextFont/*'/>
		[DefaultValue(_fpDefaultTitleTextFont)]
		[FpCategory("Category_Title")]
        [ResourceKey("TitleTextFont")]
		public Font TitleTextFont
		{
			get
			{
				return _titleTextFont;
			}

			set
			{
				if (_titleTextFont != value)
				{
					_titleTextFont = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/LabelTextFont/*'/>
		[DefaultValue(_fpDefaultLabelTextFont)]
		[FpCategory("Category_Labels")]
        [ResourceKey("LabelTextFont")]
		public Font LabelTextFont
		{
			get
			{
				return _labelTextFont;
			}

			set
			{
				if (_labelTextFont != value)
				{
					_labelTextFont = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/TitleTextFill/*'/>
		[DefaultValue(_fpDefaultTitleTextFill)]
		[FpCategory("Category_Title")]
        [ResourceKey("TitleTextFill")]
		public Fill TitleTextFill
		{
			get
			{
				return _titleTextFill;
			}

			set
			{
				if (_titleTextFill != value)
				{
					_titleTextFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/LabelTextFill/*'/>
		[DefaultValue(_fpDefaultLabelTextFill)]
		[FpCategory("Category_Labels")]
        [ResourceKey("LabelTextFill")]
		public Fill LabelTextFill
		{
			get
			{
				return _labelTextFill;
			}

			set
			{
				if (_labelTextFill != value)
				{
					_labelTextFill = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/RulerLine/*'/>
		[DefaultValue(_fpDefaultRulerLine)]
		[FpCategory("Category_Ruler")]
        [ResourceKey("RulerLine")]
		public Line RulerLine
		{
			get
			{
				return _rulerLine;
			}

			set
			{
				if (_rulerLine != value)
				{
					_rulerLine = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MajorGridLine/*'/>
		[DefaultValue(_fpDefaultMajorGridLine)]
		[FpCategory("Category_Gridlines")]
        [ResourceKey("MajorGridLine")]
		public Line MajorGridLine
		{
			get
			{
				return _majorGridLine;
			}

			set
			{
				if (_majorGridLine != value)
				{
					_majorGridLine = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MinorGridLine/*'/>
		[DefaultValue(_fpDefaultMinorGridLine)]
		[FpCategory("Category_Gridlines")]
        [ResourceKey("MinorGridLine")]
		public Line MinorGridLine
		{
			get
			{
				return _minorGridLine;
			}

			set
			{
				if (_minorGridLine != value)
				{
					_minorGridLine = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/TitleVisible/*'/>
		[DefaultValue(_fpDefaultTitleVisible)]
		[FpCategory("Category_Title")]
        [ResourceKey("TitleVisible")]
		public Boolean TitleVisible
		{
			get
			{
				return _titleShown;
			}

			set
			{
				if (_titleShown != value)
				{
					_titleShown = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/LabelVisible/*'/>
		[DefaultValue(_fpDefaultLabelVisible)]
		[FpCategory("Category_Labels")]
        [ResourceKey("LabelVisible")]
		public Boolean LabelVisible
		{
			get
			{
				return _labelShown;
			}

			set
			{
				if (_labelShown != value)
				{
					_labelShown = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/RulerVisible/*'/>
		[DefaultValue(_fpDefaultRulerVisible)]
		[FpCategory("Category_Ruler")]
        [ResourceKey("RulerVisible")]
		public Boolean RulerVisible
		{
			get
			{
				return _rulerShown;
			}

			set
			{
				if (_rulerShown != value)
				{
					_rulerShown = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MajorGridVisible/*'/>
		[DefaultValue(_fpDefaultMajorGridVisible)]
		[FpCategory("Category_Gridlines")]
        [ResourceKey("MajorGridVisible")]
		public Boolean MajorGridVisible
		{
			get
			{
				return _majorGridShown;
			}

			set
			{
				if (_majorGridShown != value)
				{
					_majorGridShown = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MinorGridVisible/*'/>
		[DefaultValue(_fpDefaultMinorGridVisible)]
		[FpCategory("Category_Gridlines")]
        [ResourceKey("MinorGridVisible")]
		public Boolean MinorGridVisible
		{
			get
			{
				return _minorGridShown;
			}

			set
			{
				if (_minorGridShown != value)
				{
					_minorGridShown = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MajorTickVisible/*'/>
		[DefaultValue(_fpDefaultMajorTickVisible)]
		[FpCategory("Category_Ticks")]
        [ResourceKey("MajorTickVisible")]
		public Boolean MajorTickVisible
		{
			get
			{
				return _majorTickShown;
			}

			set
			{
				if (_majorTickShown != value)
				{
					_majorTickShown = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MinorTickVisible/*'/>
		[DefaultValue(_fpDefaultMinorTickVisible)]
		[FpCategory("Category_Ticks")]
        [ResourceKey("MinorTickVisible")]
		public Boolean MinorTickVisible
		{
			get
			{
				return _minorTickShown;
			}

			set
			{
				if (_minorTickShown != value)
				{
					_minorTickShown = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/Reverse/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultReverse)]
        [ResourceKey("Reverse")]
		public Boolean Reverse
		{
			get
			{
				return _reverse;
			}

			set
			{
				if (_reverse != value)
				{
					_reverse = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/AutoMinimum/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultAutoMinimum)]
        [ResourceKey("AutoMinimum")]
		public Boolean AutoMinimum
		{
			get
			{
				return this._autoMinimum;
			}

			set
			{
				if (_autoMinimum != value)
				{
					_autoMinimum = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/AutoMaximum/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultAutoMaximum)]
        [ResourceKey("AutoMaximum")]
		public Boolean AutoMaximum
		{
			get
			{
				return _autoMaximum;
			}

			set
			{
				if (_autoMaximum != value)
				{
					_autoMaximum = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/AutoMajorUnit/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultAutoMajorUnit)]
        [ResourceKey("AutoMajorUnit")]
		public Boolean AutoMajorUnit
		{
			get
			{
				return _autoMajorUnit;
			}

			set
			{
				if (_autoMajorUnit != value)
				{
					_autoMajorUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/AutoMinorUnit/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultAutoMinorUnit)]
        [ResourceKey("AutoMinorUnit")]
		public Boolean AutoMinorUnit
		{
			get
			{
				return _autoMinorUnit;
			}

			set
			{
				if (_autoMinorUnit != value)
				{
					_autoMinorUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/AutoLabelUnit/*'/>
		[FpCategory("Category_Labels")]
		[DefaultValue(_fpDefaultAutoLabelUnit)]
        [ResourceKey("AutoLabelUnit")]
		public Boolean AutoLabelUnit
		{
			get
			{
				return _autoLabelUnit;
			}

			set
			{
				if (_autoLabelUnit != value)
				{
					_autoLabelUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/Minimum/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultMinimum)]
        [ResourceKey("Minimum")]
		public double Minimum
		{
			get
			{
				return _minimum;
			}

			set
			{
				if (_minimum != value)
				{
					// The test fails for NaN and for both infinities, since any comparison with
					// NaN is false and infinities lie beyond double.MinValue and double.MaxValue;
					// any finite value, negatives included, is accepted. No ordering against
					// Maximum is checked.
					if (!(double.MinValue <= value && value <= double.MaxValue))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_minimum = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/Maximum/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultMinimum)]
        [ResourceKey("Maximum")]
		public double Maximum
		{
			get
			{
				return _maximum;
			}

			set
			{
				if (_maximum != value)
				{
					// Same finite-value test as Minimum; this setter does not compare the value
					// with Minimum.
					if (!(double.MinValue <= value && value <= double.MaxValue))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_maximum = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MajorUnit/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultMajorUnit)]
        [ResourceKey("MajorUnit")]
		public double MajorUnit
		{
			get
			{
				return _majorUnit;
			}

			set
			{
				if (_majorUnit != value)
				{
					// The unit must be strictly positive and finite: 0, negatives, NaN and
					// infinity all throw. Example: 0.5 is accepted, 0 throws.
					if (!(0 < value && value <= double.MaxValue))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_majorUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MinorUnit/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultMinorUnit)]
        [ResourceKey("MinorUnit")]
		public double MinorUnit
		{
			get
			{
				return _minorUnit;
			}

			set
			{
				if (_minorUnit != value)
				{
					// Same strictly positive, finite rule as MajorUnit; nothing here ties
					// MinorUnit to MajorUnit.
					if (!(0 < value && value <= double.MaxValue))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_minorUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/LabelUnit/*'/>
		[FpCategory("Category_Labels")]
		[DefaultValue(_fpDefaultLabelUnit)]
        [ResourceKey("LabelUnit")]
		public double LabelUnit
		{
			get
			{
				return _labelUnit;
			}

			set
			{
				if (_labelUnit != value)
				{
					// Label units follow the same strictly positive, finite rule.
					if (!(0 < value && value <= double.MaxValue))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_labelUnit = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/DisplayUnits/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultDisplayUnits)]
        [ResourceKey("DisplayUnits")]
		public double DisplayUnits
		{
			get
			{
				return _displayUnits;
			}

			set
			{
				if (_displayUnits != value)
				{
					// DisplayUnits must also be strictly positive and finite; the default is 1.
					if (!(0 < value && value <= double.MaxValue))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_displayUnits = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/Logarithmic/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultLogarithmic)]
        [ResourceKey("Logarithmic")]
		public Boolean Logarithmic
		{
			get
			{
				return _logarithmic;
			}

			set
			{
				if (_logarithmic != value)
				{
					_logarithmic = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/LogarithmicBase/*'/>
		[FpCategory("Category_Scale")]
		[DefaultValue(_fpDefaultLogarithmicBase)]
        [ResourceKey("LogarithmicBase")]
		public double LogarithmicBase
		{
			get
			{
				return _logarithmicBase;
			}

			set
			{
				if (_logarithmicBase != value)
				{
					// Bases from 2 to 1000 inclusive are accepted; 1.5 or 1001 throw, and NaN
					// throws because both comparisons are false. The base is stored whether or not
					// Logarithmic is on.
					if (!(2 <= value && value <= 1000))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_logarithmicBase = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/RulerOffset/*'/>
		[FpCategory("Category_Ruler")]
		[DefaultValue(_fpDefaultRulerOffset)]
        [ResourceKey("RulerOffset")]
		public float RulerOffset
		{
			get
			{
				return _rulerOffset;
			}

			set
			{
				if (_rulerOffset != value)
				{
					// Offsets may run from 0 up to 88 * 18, which is 1584; negative values and NaN
					// throw.
					if (!(0 <= value && value <= 88 * 18))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_rulerOffset = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/TitleOffset/*'/>
		[FpCategory("Category_Title")]
        [ResourceKey("TitleOffset")]
		public float TitleOffset
		{
			get
			{
				return _titleOffset;
			}

			set
			{
				// Uses the same 0 to 1584 range as RulerOffset. Assigning the current offset does
				// not return quietly: the else branch still sets TitleManualLayout to true.
				if (_titleOffset != value)
				{
					if (!(0 <= value && value <= 88 * 18))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_titleOffset = value;
					// A stored change also switches on manual title layout, which
					// ShouldSerializeTitleOffset reads to decide whether the offset is written.
					_titleManualLayout = true;
					OnChanged(EventArgs.Empty);
				}
				else
				{
					// when this and TitleManualLayout are serialized independently as true,
					// trick TitleManualLayout to being serialized.
					TitleManualLayout = true;

				}
			}
		}

		/// <summary>
		/// Serialization helper
		/// </summary>
		private bool ShouldSerializeTitleOffset()
		{
			// Designer serialization finds this method by name and uses it instead of a
			// DefaultValue attribute, which TitleOffset lacks; the offset is written only while
			// TitleManualLayout is true.
			return this.TitleManualLayout;
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/LabelOffset/*'/>
		[FpCategory("Category_Labels")]
		[DefaultValue(_fpDefaultLabelOffset)]
        [ResourceKey("LabelOffset")]
		public float LabelOffset
		{
			get
			{
				return _labelOffset;
			}

			set
			{
				if (_labelOffset != value)
				{
					// Label offsets share the 0 to 1584 range.
					if (!(0 <= value && value <= 88 * 18))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_labelOffset = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MajorTickLength/*'/>
		[FpCategory("Category_Ticks")]
		[DefaultValue(_fpDefaultMajorTickLength)]
        [ResourceKey("MajorTickLength")]
		public float MajorTickLength
		{
			get
			{
				return _majorTickLength;
			}

			set
			{
				if (_majorTickLength != value)
				{
					// Tick lengths must be greater than 0 and at most 18 * 4, which is 72; unlike
					// the offsets, 0 throws here.
					if (!(0 < value && value <= 18 * 4))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_majorTickLength = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/MinorTickLength/*'/>
		[FpCategory("Category_Ticks")]
		[DefaultValue(_fpDefaultMinorTickLength)]
        [ResourceKey("MinorTickLength")]
		public float MinorTickLength
		{
			get
			{
				return _minorTickLength;
			}

			set
			{
				if (_minorTickLength != value)
				{
					// Same range as MajorTickLength: above 0 and at most 72.
					if (!(0 < value && value <= 18 * 4))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_minorTickLength = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/LabelNumberFormatOB/*'/>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[FpCategory("Category_Labels")]
		[DefaultValue(_fpDefaultLabelNumberFormat)]
		[Editor(typeof(FarPoint.Win.Chart.Design.LabelNumberFormatEditor), typeof(System.Drawing.Design.UITypeEditor))]		
		[System.ObsoleteAttribute("Use of LabelNumberFormat is not recommended because it is being deprecated. Please use new LabelFormatter instead.")]
        [ResourceKey("LabelNumberFormat")]
		public string LabelNumberFormat
		{
			get
			{
				return _labelNumberFormat;
			}

			set
			{
				if (_labelNumberFormat != value)
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}

					_labelNumberFormat = value;

					// With a formatter present and a non-empty format, the format goes to
					// SetLabelFormatter with null as its first argument, and this setter raises no
					// Changed of its own on that path; otherwise, including when the format is
					// cleared to empty, it raises Changed directly.
					if (this.LabelFormatter != null && !string.IsNullOrEmpty(_labelNumberFormat))
					{
						this.SetLabelFormatter(null, _labelNumberFormat);
					}
					else
					{
						OnChanged(EventArgs.Empty);
					}
				}
			}
		}

        /// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/LabelRotationAngle/*'/>
        [FpCategory("Category_Labels")]
        [ResourceKey("LabelRotationAngle")]
        [DefaultValue(_fpDefaultLabelRotationAngle)]
        public int LabelRotationAngle
        {
            get { return _labelRotation.Angle; }
            set
            {
                // Compared through the TextRotation object as for the title, so Changed fires only
                // when the stored angle changes.
                int middle = _labelRotation.Angle;
                _labelRotation.Angle = value;
                if (middle != _labelRotation.Angle)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/LabelTextDirection/*'/>
        [FpCategory("Category_Labels")]
        [ResourceKey("LabelTextDirection")]
        [DefaultValue(_fpDefaultLabelTextDirection)]
        public TextDirection LabelTextDirection
        {
            get { return _labelRotation.Direction; }
            set
            {
                TextDirection middle = _labelRotation.Direction;
                _labelRotation.Direction = value;
                if (middle != _labelRotation.Direction)
                {
                    OnChanged(EventArgs.Empty);
                }
            }
        }

		/// <include file='doc\RadarValueAxis.uex' path='docs/RadarValueAxis/Stripes/*'/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[FpCategory("Category_Stripes")]
        [ResourceKey("Stripes")]
		public StripeCollection Stripes
		{
			// Read-only: callers edit the collection in place, and its Changed event reaches
			// stripes_Changed. ReadXml can swap in a new collection, so callers should read this
			// property again after loading rather than keep an earlier reference.
			get
			{
				return _stripes;
			}
		}

        /// <include file='doc\RadarValueAxis.uex' path='docs/ValueAxisBase/LabelDisableNegativeRed/*'/>
        [DefaultValue(_fpDefaultLabelNegativeRed)]
        [FpCategory("Category_Labels")]
        [ResourceKey("LabelNegativeRed")]
        public Boolean LabelNegativeRed
        {
            get
            {
                return _labelNegativeRed;
            }

            set
            {
                if (_labelNegativeRed != value)
                {
                    _labelNegativeRed = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
		/// <summary>
		/// Add / remove stripes event
		/// </summary>
		private void stripes_Changed(object sender, EventArgs e)
		{
			// Forwards any stripe collection change as this axis's own change.
			OnChanged(EventArgs.Empty);
		}

		#endregion

        #region IXmlSerializable

        /// <summary>
        /// For IXmlSerializable
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // Returning null follows the IXmlSerializable convention; ReadXml and WriteXml alone
            // define the XML shape.
            return null;
        }
        /// <summary>
        /// For IXmlSerializable
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // One converter per value type, matching those in WriteXml, so each attribute is
            // parsed back from the invariant text it was written as.
            ChartHelpers.IValueConverter converter1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter converter2 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter converter3 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font));
            ChartHelpers.IValueConverter converter4 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Single));
            ChartHelpers.IValueConverter converter5 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Double));

            // The reader must be positioned on the RadarValueAxis element, since attributes are
            // read from it directly. AxisId and the attributes parsed with Boolean.Parse are
            // required: a missing one passes null to Parse, which throws ArgumentNullException.
            _myAxisId = int.Parse(reader.GetAttribute("AxisId"));
            // Attributes that may be absent fall back to defaults: TitleDataField and
            // LabelNumberFormat become empty, and fonts become null.
            _titleDataField = reader.GetAttribute("TitleDataField") ?? "";
            string sTemp = reader.GetAttribute("TitleTextFont");
            if (null == sTemp)
            {
                _titleTextFont = null;
            }
            else
            {
                _titleTextFont = (Font)converter3.FromInvariantString(sTemp);
            }
            sTemp = reader.GetAttribute("LabelTextFont");
            if (null == sTemp)
            {
                _labelTextFont = null;
            }
            else
            {
                _labelTextFont = (Font)converter3.FromInvariantString(sTemp);
            }
            _titleTextFill = (Fill)converter2.FromInvariantString(reader.GetAttribute("TitleTextFill"));
            _labelTextFill = (Fill)converter2.FromInvariantString(reader.GetAttribute("LabelTextFill"));
            _rulerLine = (Line)converter1.FromInvariantString(reader.GetAttribute("RulerLine"));
            _majorGridLine = (Line)converter1.FromInvariantString(reader.GetAttribute("MajorGridLine"));
            _minorGridLine = (Line)converter1.FromInvariantString(reader.GetAttribute("MinorGridLine"));
            // Boolean.Parse accepts, case-insensitively, the "True" and "False" text that
            // bool.ToString writes.
            _titleShown = Boolean.Parse(reader.GetAttribute("TitleVisible"));
            _labelShown = Boolean.Parse(reader.GetAttribute("LabelVisible"));
            string LabelNegativeRedElement = reader.GetAttribute("LabelNegativeRed");
            // LabelNegativeRed is optional and reads as false when absent.
            _labelNegativeRed = LabelNegativeRedElement != null ? Boolean.Parse(LabelNegativeRedElement) : false;
            _rulerShown = Boolean.Parse(reader.GetAttribute("RulerVisible"));
            _majorGridShown = Boolean.Parse(reader.GetAttribute("MajorGridVisible"));
            _minorGridShown = Boolean.Parse(reader.GetAttribute("MinorGridVisible"));
            _majorTickShown = Boolean.Parse(reader.GetAttribute("MajorTickVisible"));
            _minorTickShown = Boolean.Parse(reader.GetAttribute("MinorTickVisible"));
            _reverse = Boolean.Parse(reader.GetAttribute("Reverse"));
            _autoMinimum = Boolean.Parse(reader.GetAttribute("AutoMinimum"));
            _autoMaximum = Boolean.Parse(reader.GetAttribute("AutoMaximum"));
            _autoMajorUnit = Boolean.Parse(reader.GetAttribute("AutoMajorUnit"));
            _autoMinorUnit = Boolean.Parse(reader.GetAttribute("AutoMinorUnit"));
            _autoLabelUnit = Boolean.Parse(reader.GetAttribute("AutoLabelUnit"));
            // Scale values go straight into the fields, so setter checks such as the strictly
            // positive units and the 2 to 1000 logarithmic base are not applied while loading.
            _minimum = (double)converter5.FromInvariantString(reader.GetAttribute("Minimum"));
            _maximum = (double)converter5.FromInvariantString(reader.GetAttribute("Maximum"));
            _majorUnit = (double)converter5.FromInvariantString(reader.GetAttribute("MajorUnit"));
            _minorUnit = (double)converter5.FromInvariantString(reader.GetAttribute("MinorUnit"));
            _labelUnit = (double)converter5.FromInvariantString(reader.GetAttribute("LabelUnit"));
            _displayUnits = (double)converter5.FromInvariantString(reader.GetAttribute("DisplayUnits"));
            _logarithmic = Boolean.Parse(reader.GetAttribute("Logarithmic"));
            _logarithmicBase = (double)converter5.FromInvariantString(reader.GetAttribute("LogarithmicBase"));
            _rulerOffset = (float)converter4.FromInvariantString(reader.GetAttribute("RulerOffset"));
            _titleOffset = (float)converter4.FromInvariantString(reader.GetAttribute("TitleOffset"));
            _labelOffset = (float)converter4.FromInvariantString(reader.GetAttribute("LabelOffset"));
            _majorTickLength = (float)converter4.FromInvariantString(reader.GetAttribute("MajorTickLength"));
            _minorTickLength = (float)converter4.FromInvariantString(reader.GetAttribute("MinorTickLength"));
            _labelNumberFormat = reader.GetAttribute("LabelNumberFormat") ?? "";
            Type type_of_labelTextDirection = typeof(TextDirection);
            string LabelTextDirectionStart = reader.GetAttribute("LabelTextDirection");
            if (LabelTextDirectionStart == null)
            {
                // A missing direction falls back to Horizontal. The value then goes through the
                // LabelTextDirection property, so unlike the field assignments above it can raise
                // Changed.
                LabelTextDirectionStart = TextDirection.Horizontal.ToString();
            }
            LabelTextDirection = (TextDirection)Enum.Parse(type_of_labelTextDirection, LabelTextDirectionStart);
            string LabelRotationAngleStart = reader.GetAttribute("LabelRotationAngle");
            if (null == LabelRotationAngleStart)
            {
                // A missing angle keeps the current one: the angle is turned into text and parsed
                // back, leaving it unchanged.
                LabelRotationAngleStart = this.LabelRotationAngle.ToString();
            }
            // Parsed with the invariant number format to match WriteXml, which writes angles with
            // the invariant culture.
            LabelRotationAngle = int.Parse(LabelRotationAngleStart, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            Type type_of_titleTextDirection = typeof(TextDirection);
            string TitleTextDirectionStart = reader.GetAttribute("TitleTextDirection");
            if (TitleTextDirectionStart == null)
            {
                TitleTextDirectionStart = TextDirection.Horizontal.ToString();
            }
            // The title direction and angle use the same fallbacks as the label ones.
            TitleTextDirection = (TextDirection)Enum.Parse(type_of_titleTextDirection, TitleTextDirectionStart);
            string TitleRotationAngleStart = reader.GetAttribute("TitleRotationAngle");
            if (null == TitleRotationAngleStart)
            {
                TitleRotationAngleStart = this.TitleRotationAngle.ToString();
            }
            TitleRotationAngle = int.Parse(TitleRotationAngleStart, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

            // The data source must be set before the title text: the TitleDataSource setter clears
            // _title and re-hooks list events, so reading Title first would have it wiped. The
            // literal Title attribute is read only when no data source comes back.
            TitleDataSource = ChartHelpers.ReadDataSourceXml(reader);
            if (TitleDataSource == null)
            {
                _title = reader.GetAttribute("Title") ?? "";
            }

            // A self-closing element has no children, so the loop is skipped; otherwise the loop
            // reads until the closing RadarValueAxis tag.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())//subelement
                {
                    // At the start of a Stripes child, a fresh collection is loaded from it,
                    // replacing the one the constructor built.
                    if (reader.Name == "Stripes" && reader.NodeType != XmlNodeType.EndElement) //Stripes is not EmptyElement 
                    {
                        _stripes = new StripeCollection();
                        ((IXmlSerializable)_stripes).ReadXml(reader);
                        // The handler is attached only after loading, so stripe events raised
                        // during the read do not reach OnChanged.
                        _stripes.Changed += new EventHandler(stripes_Changed);
                    }
                    else if (reader.Name == "LabelFormatter" && reader.NodeType == XmlNodeType.Element)//LabelFormatter is not EmptyElement
                    {
                        // Builds an assembly-qualified type name from the class and assembly
                        // attributes. Type.GetType with throwOnError false returns null for an
                        // unknown type, and only types that implement ILabelFormatter are
                        // instantiated; anything else leaves LabelFormatter as it was.
                        string str = reader.GetAttribute("class") + "," + reader.GetAttribute("assembly");
                        Type formatterType = Type.GetType(str, false);
                        object obj = null;
                        if (formatterType != null && typeof(ILabelFormatter).IsAssignableFrom(formatterType))
                        {
                            obj = ChartHelpers.ReadObjectFromXml(reader, str);
                        }
                        if (null != obj)
                        {
                            LabelFormatter = (ILabelFormatter)obj;
                        }
                        // Reading the formatter may advance the reader to the axis's closing tag,
                        // so that tag is also checked here to end the loop.
                        if (reader.Name == "RadarValueAxis" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }
                    }
                    else if (reader.Name == "RadarValueAxis" && reader.NodeType == XmlNodeType.EndElement)
                    {
                        // The closing tag of this axis ends the loop and leaves the reader on it.
                        break; //for  Axis node is empty
                    }
                }
            }
        }
        /// <summary>
        /// For IXmlSerializable
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // ReadXml expects to already sit on the element, but WriteXml writes the
            // RadarValueAxis element itself, both start and end.
            writer.WriteStartElement("RadarValueAxis");
            ChartHelpers.IValueConverter converter1 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter converter2 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter converter3 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font));
            ChartHelpers.IValueConverter converter4 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Single));
            ChartHelpers.IValueConverter converter5 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Double));

            // Every attribute is written before any child content, as XmlWriter requires; the
            // title, stripes and formatter writes come at the end.
            writer.WriteAttributeString("AxisId", _myAxisId.ToString());
            writer.WriteAttributeString("TitleDataField", _titleDataField);

            // Null fonts, fills and lines are left out rather than written empty; ReadXml turns a
            // missing font back into null.
            if (null != _titleTextFont)
            {
                writer.WriteAttributeString("TitleTextFont", converter3.ToInvariantString(_titleTextFont));
            }
            if (null != _labelTextFont)
            {
                writer.WriteAttributeString("LabelTextFont", converter3.ToInvariantString(_labelTextFont));
            }
            if (null != _titleTextFill)
            {
                writer.WriteAttributeString("TitleTextFill", converter2.ToInvariantString(_titleTextFill));
            }
            if (null != _labelTextFill)
            {
                writer.WriteAttributeString("LabelTextFill", converter2.ToInvariantString(_labelTextFill));
            }
            if (null != _rulerLine)
            {
                writer.WriteAttributeString("RulerLine", converter1.ToInvariantString(_rulerLine));
            }
            if (null != _majorGridLine)
            {
                writer.WriteAttributeString("MajorGridLine", converter1.ToInvariantString(_majorGridLine));
            }
            if (null != _minorGridLine)
            {
                writer.WriteAttributeString("MinorGridLine", converter1.ToInvariantString(_minorGridLine));
            }
            // bool.ToString writes "True" or "False", which Boolean.Parse in ReadXml reads back.
            writer.WriteAttributeString("TitleVisible", _titleShown.ToString());
            writer.WriteAttributeString("LabelVisible", _labelShown.ToString());
            writer.WriteAttributeString("LabelNegativeRed", _labelNegativeRed.ToString());
            writer.WriteAttributeString("RulerVisible", _rulerShown.ToString());
            writer.WriteAttributeString("MajorGridVisible", _majorGridShown.ToString());
            writer.WriteAttributeString("MinorGridVisible", _minorGridShown.ToString());
            writer.WriteAttributeString("MajorTickVisible", _majorTickShown.ToString());
            writer.WriteAttributeString("MinorTickVisible", _minorTickShown.ToString());
            writer.WriteAttributeString("Reverse", _reverse.ToString());
            writer.WriteAttributeString("AutoMinimum", _autoMinimum.ToString());
            writer.WriteAttributeString("AutoMaximum", _autoMaximum.ToString());
            writer.WriteAttributeString("AutoMajorUnit", _autoMajorUnit.ToString());
            writer.WriteAttributeString("AutoMinorUnit", _autoMinorUnit.ToString());
            writer.WriteAttributeString("AutoLabelUnit", _autoLabelUnit.ToString());
            // Numbers go through the invariant converters so the text parses the same way in any
            // culture.
            writer.WriteAttributeString("Minimum", converter5.ToInvariantString(_minimum));
            writer.WriteAttributeString("Maximum", converter5.ToInvariantString(_maximum));
            writer.WriteAttributeString("MajorUnit", converter5.ToInvariantString(_majorUnit));
            writer.WriteAttributeString("MinorUnit", converter5.ToInvariantString(_minorUnit));
            writer.WriteAttributeString("LabelUnit", converter5.ToInvariantString(_labelUnit));
            writer.WriteAttributeString("DisplayUnits", converter5.ToInvariantString(_displayUnits));
            writer.WriteAttributeString("Logarithmic", _logarithmic.ToString());
            writer.WriteAttributeString("LogarithmicBase", converter5.ToInvariantString(_logarithmicBase));
            writer.WriteAttributeString("RulerOffset", converter4.ToInvariantString(_rulerOffset));
            writer.WriteAttributeString("TitleOffset", converter4.ToInvariantString(_titleOffset));
            writer.WriteAttributeString("LabelOffset", converter4.ToInvariantString(_labelOffset));
            writer.WriteAttributeString("MajorTickLength", converter4.ToInvariantString(_majorTickLength));
            writer.WriteAttributeString("MinorTickLength", converter4.ToInvariantString(_minorTickLength));
            // The format string is always written, even when empty.
            writer.WriteAttributeString("LabelNumberFormat", _labelNumberFormat);
            writer.WriteAttributeString("LabelTextDirection", this.LabelTextDirection.ToString());
            // Angles use the invariant culture to match the invariant parse in ReadXml.
            writer.WriteAttributeString("LabelRotationAngle", this.LabelRotationAngle.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("TitleTextDirection", this.TitleTextDirection.ToString());
            writer.WriteAttributeString("TitleRotationAngle", this.TitleRotationAngle.ToString(CultureInfo.InvariantCulture));
           
            // Title text and its data source are written together by ChartHelpers.WriteObjectXml;
            // ReadXml restores them through ChartHelpers.ReadDataSourceXml and, when no source
            // comes back, the Title attribute.
            ChartHelpers.WriteObjectXml(writer, TitleDataSource, _title, "Title");
            
            ((IXmlSerializable)_stripes).WriteXml(writer);
            // The formatter is written only when set, under the LabelFormatter name that ReadXml
            // looks for.
            if (null != LabelFormatter)
            {
                Serializer.SerializeObjectInternal(LabelFormatter, "LabelFormatter", writer, false);
            }

            writer.WriteEndElement();
        }

        #endregion    
	}
}
