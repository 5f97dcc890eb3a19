using System.IO;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using FarPoint.Excel;

    internal class PositionInfo
    {
        /// <summary>
        /// Groups all layout values. Every member starts at zero or empty until it is set.
        /// </summary>
        private struct PositionValues
        {
            public bool Enabled;
            public short Left;
            public short Top;
            public short Column;
            public short Row;
            public PointF Location;
            public SizeF Size;
            public short Bottom;
            public short Right;
        }
        
		/// <summary>
		/// Properties write into this struct field in place. If it were exposed through a property,
		/// the setters would change a copy instead.
		/// </summary>
		private PositionValues _values;

        public bool IsEnabled
        {
            get { return _values.Enabled; }
            set { _values.Enabled = value; }
        }

        /// <summary>
        /// These modes live outside the struct and start at the enum's zero value.
        /// </summary>
        public PositionMode HorizontalMode
        {
            get;
            set;
        }

        public PositionMode VerticalMode
        {
            get;
            set;
        }

		/// <summary>
		///	Indicates the left edge to use for layout.
		/// </summary>
        public short Left
        {
            get { return _values.Left; }
            set { _values.Left = value; }
        }

		/// <summary>
		///	Indicates the top edge to use for layout.
		/// </summary>
        public short Top
        {
            get { return _values.Top; }
            set { _values.Top = value; }
        }

		/// <summary>
		///	Indicates the right edge to use for layout.
		/// </summary>
        public short Right
        {
            get { return _values.Right; }
            set { _values.Right = value; }
        }

		/// <summary>
		///	Indicates the bottom edge to use for layout.
		/// </summary>
        public short Bottom
        {
            get { return _values.Bottom; }
            set { _values.Bottom = value; }
        }

        public short Column
        {
            get { return _values.Column; }
            set { _values.Column = value; }
        }

        public short Row
        {
            get { return _values.Row; }
            set { _values.Row = value; }
        }

        public PointF Location
        {
            get { return _values.Location; }
            set { _values.Location = value; }
        }

        public SizeF Size
        {
            get { return _values.Size; }
            set { _values.Size = value; }
        }
    }

    internal class CellTextFormat : TextFormatBase
    {
#pragma warning disable
		/// <summary>
		/// Starts as an empty string, not null. FormulaText and Tag start as null.
		/// </summary>
		private string _caption = string.Empty;
		private bool _isLocked;
		private bool _isHidden;
		private bool _isShrinkToFit;
		private bool _isMerged;
		private bool _isItalic;
		private bool _isBold;
		private bool _isStrikethrough;
		private int _indentLevel;
		private string _formulaText;
		private string _tag;
		private System.IO.BinaryReader _reader;
		/// <summary>
		/// -1 is the initial value, distinct from any index that is set explicitly.
		/// </summary>
		private short _defaultIndex = -1;
		private TextVerticalType _verticalText;
		private bool _isReadOnly;

		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set { _isReadOnly = value; }
		}
		bool _isAutoSized;

		internal bool IsAutoSized
		{
			get { return _isAutoSized;}
			set { _isAutoSized = value;}
		}
		int _padding;

		internal int Padding
		{
			get { return _padding;}
			set { _padding = value;}
		}
		ushort _columnSpan;

		public ushort ColumnSpan
		{
			get { return _columnSpan;}
			set { _columnSpan = value;}
		}
		ushort _rowSpan;

		public ushort RowSpan
		{
			get { return _rowSpan;}
			set { _rowSpan = value;}
		}
		int _textRotation;

		public override int TextRotation
		{
			get { return _textRotation;}
			set { _textRotation = value;}
		}

		public bool IsLocked
		{
			get { return _isLocked; }
			set { _isLocked = value; }
		}

		public bool IsHidden
		{
			get { return _isHidden; }
			set { _isHidden = value; }
		}

		public bool IsShrinkToFit
		{
			get { return _isShrinkToFit; }
			set { _isShrinkToFit = value; }
		}

		public bool IsMerged
		{
			get { return _isMerged; }
			set { _isMerged = value; }
		}

		public bool IsItalic
		{
			get { return _isItalic; }
			set { _isItalic = value; }
		}

		public bool IsBold
		{
			get { return _isBold; }
			set { _isBold = value; }
		}

		public bool IsStrikethrough
		{
			get { return _isStrikethrough; }
			set { _isStrikethrough = value; }
		}

		public int IndentLevel
		{
			get { return _indentLevel; }
			set { _indentLevel = value; }
		}

		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		/// <summary>
		///	Specifies whether the text is horizontal, vertical or rotated. 
		/// </summary>
		public override TextVerticalType VerticalText
		{
			get { return _verticalText; }
			set { _verticalText = value; }
		}

		public string FormulaText
		{
			get { return _formulaText; }
			set { _formulaText = value; }
		}

		public string Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Only holds the reader reference; nothing in this class opens, advances or disposes it.
		/// </summary>
		public BinaryReader Reader
		{
			get { return _reader; }
			set { _reader = value; }
		}

		public short DefaultIndex
		{
			get { return _defaultIndex; }
			set { _defaultIndex = value; }
		}
		Font _font;

        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

		LinkObject _link;

		public LinkObject Link
		{
            get { return _link; }
			set { _link = value; }
		}
		Color _foreColor;

		public Color ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}

		public PositionInfo Position
		{
            get { return _position; }
            set { _position = value; }
		}
		Pattern _pattern;

		public Pattern Pattern
		{
			get { return _pattern; }
			set { _pattern = value; }
		}
		CellTextLayout _anchor;

		public CellTextLayout Anchor
		{
			get { return _anchor; }
			set { _anchor = value; }
		}
		/// <summary>
		/// Backing field for Position. It is not created on demand, so Position can be null.
		/// </summary>
		PositionInfo _position;
	}

    internal class ValueAxisSettings : AxisBase
    {
        bool _isVisible = true;

        public override bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }
        double _majorUnit;

        public override double MajorUnit
        {
            get { return _majorUnit; }
            set { _majorUnit = value; }
        }
        int _precision;

        public override int Precision
        {
            get { return _precision; }
            set { _precision = value; }
        }
        int _tickCount;

        public int TickCount
        {
            get { return _tickCount; }
            set { _tickCount = value; }
        }
        /// <summary>
        /// Both flags start true here, which differs from IsAutoMin, which starts false.
        /// </summary>
        bool _isLogarithmic = true;

        /// <summary>
        ///Specifies a logarithmic scale for the values.
        /// </summary>
        public override bool IsLogarithmic
        {
            get { return _isLogarithmic; }
            set { _isLogarithmic = value; }
        }
        bool _isReversed;

        public override bool IsReversed
        {
            get { return _isReversed; }
            set { _isReversed = value; }
        }
        bool _isAutoMin;

        public override bool IsAutoMin
        {
            get { return _isAutoMin; }
            set { _isAutoMin = value; }
        }
        bool _isAutoMax = true;

        public override bool IsAutoMax
        {
            get { return _isAutoMax; }
            set { _isAutoMax = value; }
        }
        bool _isAutoMajor = true;

        public override bool IsAutoMajor
        {
            get { return _isAutoMajor; }
            set { _isAutoMajor = value; }
        }
        double _maximum;

        public override double Maximum
        {
            get { return _maximum; }
            set { _maximum = value; }
        }
        bool _isGridLinesVisible = true;

        public override bool IsGridLinesVisible
        {
            get { return _isGridLinesVisible; }
            set { _isGridLinesVisible = value; }
        }
        double _minimum;

        public override double Minimum
        {
            get { return _minimum; }
            set { _minimum = value; }
        }
        bool _isAutoMinor = true;

        public override bool IsAutoMinor
        {
            get { return _isAutoMinor; }
            set { _isAutoMinor = value; }
        }
        /// <summary>
        /// Origin and LogBase both start at 1, not 0.
        /// </summary>
        double _origin = 1;

        public override double Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }
        bool _isCrossingAtMax = true;

        public override bool IsCrossingAtMax
        {
            get { return _isCrossingAtMax; }
            set { _isCrossingAtMax = value; }
        }
        double _logBase = 1;

        public override double LogBase
        {
            get { return _logBase; }
            set { _logBase = value; }
        }
        bool _isInverted;

        public override bool IsInverted
        {
            get { return _isInverted; }
            set { _isInverted = value; }
        }
        double _crossesAt;

        public override double CrossesAt
        {
            get { return _crossesAt; }
            set { _crossesAt = value; }
        }
        /// <summary>
        /// -1 is the initial marker for LabelSkip and TickLabelRotation, distinct from any value
        /// set later.
        /// </summary>
        int _labelSkip = -1;

        public int LabelSkip
        {
            get { return _labelSkip; }
            set { _labelSkip = value; }
        }
        string _title = null;

        public override string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        short _tickLabelRotation = -1;

        public short TickLabelRotation
        {
            get { return _tickLabelRotation; }
            set { _tickLabelRotation = value; }
        }
        AxisLocation _location;

        /// <summary>
        ///Specifies the position of axis.
        /// </summary>
        public override AxisLocation Location
        {
            get { return _location; }
            set { _location = value; }
        }
        CellStyle _format = null;

        /// <summary>
        ///Specifies the appearance of the specified text.
        /// </summary>
        public override CellStyle Format
        {
            // Unlike the category axis, this getter does not create a default, so it can return
            // null.
            get { return _format; }
            set { _format = value; }
        }
        bool _isOpposite;

        public bool IsOpposite
        {
            get { return _isOpposite; }
            set { _isOpposite = value; }
        }

        bool _isLabelsVisible;
        public override bool IsLabelsVisible
        {
            set { _isLabelsVisible = value; }
            get { return _isLabelsVisible; }
        }
        bool _isTickMarksVisible;
        public override bool IsTickMarksVisible
        {
            set { _isTickMarksVisible = value; }
            get { return _isTickMarksVisible; }
        }

        // The slots of AxisBase this axis keeps in its own properties. As the category axis record
        // holds them, IsLogarithmic is the visible flag, IsAutoMax between categories, IsAutoMajor and
        // Maximum the minimum, IsGridLinesVisible and Minimum the maximum, MajorUnit the crossing value.
        internal override bool p_g { get { return IsLogarithmic; } set { IsLogarithmic = value; } }
        internal override bool p_h { get { return IsReversed; } set { IsReversed = value; } }
        internal override bool p_i { get { return IsAutoMax; } set { IsAutoMax = value; } }
        internal override bool p_j { get { return IsAutoMin; } set { IsAutoMin = value; } }
        internal override bool fvz { get { return IsVisible; } set { IsVisible = value; } }
        internal override bool p_k { get { return IsAutoMajor; } set { IsAutoMajor = value; } }
        internal override double p_l { get { return Maximum; } set { Maximum = value; } }
        internal override bool p_m { get { return IsGridLinesVisible; } set { IsGridLinesVisible = value; } }
        internal override double p_n { get { return Minimum; } set { Minimum = value; } }
        internal override bool p_o { get { return IsAutoMinor; } set { IsAutoMinor = value; } }
        internal override double p_p { get { return Origin; } set { Origin = value; } }
        internal override bool p_q { get { return IsCrossingAtMax; } set { IsCrossingAtMax = value; } }
        internal override double p_r { get { return LogBase; } set { LogBase = value; } }
        internal override bool p_s { get { return IsInverted; } set { IsInverted = value; } }
        internal override double p_t { get { return CrossesAt; } set { CrossesAt = value; } }
        internal override int p_u { get { return LabelSkip; } set { LabelSkip = value; } }
        internal override string p_v { get { return Title; } set { Title = value; } }
        internal override AxisLocation p_w { get { return Location; } set { Location = value; } }
        internal override CellStyle p_x { get { return Format; } set { Format = value; } }
        internal override double kcc { get { return MajorUnit; } set { MajorUnit = value; } }
        internal override byte oiz { get { return (byte)Precision; } set { Precision = value; } }
    }

    internal class CategoryAxisSettings : AxisBase
    {
        int _index;
        bool _isVisible = true;

        public override bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }
        double _spacing;

        public override double Spacing
        {
            get { return _spacing; }
            set { _spacing = value; }
        }
        int _count;

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
        bool _isAutoSpacing;

        public bool IsAutoSpacing
        {
            get { return _isAutoSpacing; }
            set { _isAutoSpacing = value; }
        }
        double _offset;

        public double Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public override int Index
        {
            get { return _index; }
            set { _index = value; }
        }
        /// <summary>
        /// Unlike the value and series axes, the category axis starts reversed.
        /// </summary>
        bool _isReversed = true;

        public override bool IsReversed
        {
            get { return _isReversed; }
            set { _isReversed = value; }
        }
        AxisLocation _location;

        /// <summary>
        ///Specifies the position of axis.
        /// </summary>
        public override AxisLocation Location
        {
            get { return _location; }
            set { _location = value; }
        }
        bool _isLabelsVisible;

        public override bool IsLabelsVisible
        {
            get { return _isLabelsVisible; }
            set { _isLabelsVisible = value; }
        }
        bool _isAutoMin;

        public override bool IsAutoMin
        {
            get { return _isAutoMin; }
            set { _isAutoMin = value; }
        }
        bool _isTickMarksVisible = true;

        public override bool IsTickMarksVisible
        {
            get { return _isTickMarksVisible; }
            set { _isTickMarksVisible = value; }
        }
        bool _isAutoMax = true;

        public override bool IsAutoMax
        {
            get { return _isAutoMax; }
            set { _isAutoMax = value; }
        }
        bool _isAutoMinor = true;

        public override bool IsAutoMinor
        {
            get { return _isAutoMinor; }
            set { _isAutoMinor = value; }
        }
        bool _isAutoMajor = true;

        public override bool IsAutoMajor
        {
            get { return _isAutoMajor; }
            set { _isAutoMajor = value; }
        }
        bool _isLogarithmic = true;

        public override bool IsLogarithmic
        {
            get { return _isLogarithmic; }
            set { _isLogarithmic = value; }
        }
        double _maximum;

        public override double Maximum
        {
            get { return _maximum; }
            set { _maximum = value; }
        }
        double _minimum;

        public override double Minimum
        {
            get { return _minimum; }
            set { _minimum = value; }
        }
        bool _isInverted;

        public override bool IsInverted
        {
            get { return _isInverted; }
            set { _isInverted = value; }
        }
        double _minorUnit;

        public override double MinorUnit
        {
            get { return _minorUnit; }
            set { _minorUnit = value; }
        }
        double _origin = 1;

        public override double Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }
        /// <summary>
        /// Width and MajorUnit default to 1; Spacing and Offset default to 0.
        /// </summary>
        double _width = 1;

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }
        double _majorUnit = 1;

		public override double MajorUnit
		{
			get { return _majorUnit;}
			set { _majorUnit = value;}
		}
        int _labelSkip = -1;

        public int LabelSkip
        {
            get { return _labelSkip; }
            set { _labelSkip = value; }
        }
        string _title = null;

        public override string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        CellStyle _format = null;

        /// <summary>
        ///Specifies the appearance of the specified text.
        /// </summary>
        public override CellStyle Format
        {
            get
            {
                // Creates the style on first read, so this getter never returns null unless null
                // is assigned and then read back before the next read creates a new one.
                if (_format == null) _format = new CellStyle();

                return _format;
            }
            set { _format = value; }
        }
		bool _isOpposite;

		public bool IsOpposite
		{
			get { return _isOpposite;}
			set { _isOpposite = value;}
		}	
		
        bool _isCrossingAtMax;
        public override bool IsCrossingAtMax
        {
            set { _isCrossingAtMax = value; }
            get { return _isCrossingAtMax; }
        }

        // The slots of AxisBase this axis keeps in its own properties. As the value axis record holds
        // them, IsReversed is the visible flag, IsLabelsVisible the reverse order, IsTickMarksVisible
        // between categories, IsAutoMax and Maximum the minimum, IsAutoMinor and Minimum the maximum.
        internal override bool p_g { get { return IsReversed; } set { IsReversed = value; } }
        internal override bool p_h { get { return IsLabelsVisible; } set { IsLabelsVisible = value; } }
        internal override bool p_i { get { return IsTickMarksVisible; } set { IsTickMarksVisible = value; } }
        internal override bool p_j { get { return IsAutoMin; } set { IsAutoMin = value; } }
        internal override bool fvz { get { return IsVisible; } set { IsVisible = value; } }
        internal override bool p_k { get { return IsAutoMax; } set { IsAutoMax = value; } }
        internal override double p_l { get { return Maximum; } set { Maximum = value; } }
        internal override bool p_m { get { return IsAutoMinor; } set { IsAutoMinor = value; } }
        internal override double p_n { get { return Minimum; } set { Minimum = value; } }
        internal override bool p_o { get { return IsAutoMajor; } set { IsAutoMajor = value; } }
        internal override double p_p { get { return MajorUnit; } set { MajorUnit = value; } }
        internal override bool p_q { get { return IsLogarithmic; } set { IsLogarithmic = value; } }
        internal override double p_r { get { return MinorUnit; } set { MinorUnit = value; } }
        internal override bool p_s { get { return IsInverted; } set { IsInverted = value; } }
        internal override double p_t { get { return Origin; } set { Origin = value; } }
        internal override int p_u { get { return LabelSkip; } set { LabelSkip = value; } }
        internal override string p_v { get { return Title; } set { Title = value; } }
        internal override AxisLocation p_w { get { return Location; } set { Location = value; } }
        internal override CellStyle p_x { get { return Format; } set { Format = value; } }
        internal override double kcc { get { return Spacing; } set { Spacing = value; } }
        internal override byte oiz { get { return (byte)Index; } set { Index = value; } }
	}

    internal class SeriesAxisSettings : AxisBase
    {                
        int _index;

        public override int Index
        {
            get { return _index; }
            set { _index = value; }
        }
        bool _isVisible = true;

        public override bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }
        double _gap;

        public double Gap
        {
            get { return _gap; }
            set { _gap = value; }
        }
        AxisLocation _location;

        /// <summary>
        ///Specifies the position of axis.
        /// </summary>
        public override AxisLocation Location
        {
			get	{ return _location;}
			set	{ _location = value;}
        }
        bool _isReversed;

        public override bool IsReversed
        {
			get	{ return _isReversed;}
			set	{ _isReversed = value;}
        }
        bool _isLabelsVisible = true;

        public override bool IsLabelsVisible
        {
			get	{ return _isLabelsVisible;}
			set	{ _isLabelsVisible = value;}
        }
        bool _isTickMarksVisible;

        public override bool IsTickMarksVisible
        {
			get	{ return _isTickMarksVisible;}
			set	{ _isTickMarksVisible = value;}
        }
        bool _isAutoMin = true;

        public override bool IsAutoMin
        {
			get	{ return _isAutoMin;}
			set	{ _isAutoMin = value;}
        }
        bool _isAutoMax = true;

        public override bool IsAutoMax
        {
			get	{ return _isAutoMax;}
			set	{ _isAutoMax = value;}
        }
        bool _isAutoMajor = true;

        public override bool IsAutoMajor
        {
			get	{ return _isAutoMajor;}
			set	{ _isAutoMajor = value;}
        }
        bool _isLogarithmic = true;

        public override bool IsLogarithmic
        {
			get	{ return _isLogarithmic;}
			set	{ _isLogarithmic = value;}
        }

		bool _isInverted;

		public override bool IsInverted
		{
			get { return _isInverted;}
			set { _isInverted = value;}
		}
        double _minorUnit = 1;

        public override double MinorUnit
        {
			get	{ return _minorUnit;}
			set	{ _minorUnit = value;}
        }
        double _majorUnit = 1;

        public override double MajorUnit
        {
			get	{ return _majorUnit;}
			set	{ _majorUnit = value;}
        }
        double _maximum;

        public override double Maximum
        {
			get	{ return _maximum;}
			set	{ _maximum = value;}
        }
        double _minimum;

        public override double Minimum
        {
			get	{ return _minimum;}
			set	{ _minimum = value;}
        }
        double _origin = 1;

        public override double Origin
        {
			get	{ return _origin;}
			set	{ _origin = value;}
        }

		int _labelSkip = -1;

		public int LabelSkip
		{
			get { return _labelSkip;}
			set { _labelSkip = value;}
		}
        string _title = null;

        public override string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// New series axes start stacked.
        /// </summary>
        bool _isStacked = true;

        public bool IsStacked
        {
			get	{ return _isStacked;}
			set	{ _isStacked = value;}
        }

        CellStyle _format;

        /// <summary>
        ///Specifies the appearance of the specified text.
        /// </summary>
        public override CellStyle Format
        {
            // This getter can return null; it has no lazy creation.
            get { return _format; }
            set { _format = value; }
        }
        bool _isOpposite;
        public bool IsOpposite
        {
            set { _isOpposite = value; }
            get { return _isOpposite; }
        }

        // The slots of AxisBase this axis keeps in its own properties (IsStacked is the visible flag,
        // IsLabelsVisible between categories, as the series axis record holds them).
        internal override bool p_g { get { return IsStacked; } set { IsStacked = value; } }
        internal override bool p_h { get { return IsReversed; } set { IsReversed = value; } }
        internal override bool p_i { get { return IsLabelsVisible; } set { IsLabelsVisible = value; } }
        internal override bool p_j { get; set; }
        internal override bool fvz { get; set; }
        internal override bool p_k { get { return IsAutoMin; } set { IsAutoMin = value; } }
        internal override double p_l { get { return Maximum; } set { Maximum = value; } }
        internal override bool p_m { get { return IsAutoMax; } set { IsAutoMax = value; } }
        internal override double p_n { get { return Minimum; } set { Minimum = value; } }
        internal override bool p_o { get { return IsAutoMajor; } set { IsAutoMajor = value; } }
        internal override double p_p { get { return MajorUnit; } set { MajorUnit = value; } }
        internal override bool p_q { get { return IsLogarithmic; } set { IsLogarithmic = value; } }
        internal override double p_r { get { return MinorUnit; } set { MinorUnit = value; } }
        internal override bool p_s { get { return IsInverted; } set { IsInverted = value; } }
        internal override double p_t { get { return Origin; } set { Origin = value; } }
        internal override int p_u { get { return LabelSkip; } set { LabelSkip = value; } }
        internal override string p_v { get { return Title; } set { Title = value; } }
        internal override AxisLocation p_w { get { return Location; } set { Location = value; } }
        internal override CellStyle p_x { get { return Format; } set { Format = value; } }
        internal override double kcc { get; set; }
        internal override byte oiz { get { return (byte)Index; } set { Index = value; } }
    }

	internal class CellStyle : TextFormatBase
	{
		bool _isLocked;

		public bool IsLocked
		{
            get { return _isLocked; }
            set { _isLocked = value; }
		}
		Font _font;

		public Font Font
		{
            get { return _font; }
            set { _font = value; }
		}
		Color _foreColor;

		public Color ForeColor
		{
            get { return _foreColor; }
            set { _foreColor = value; }
		}
		CellBorder _topBorder;

		public CellBorder TopBorder
		{
            get { return _topBorder; }
            set { _topBorder = value; }
		}
		CellBorder _bottomBorder;

		public CellBorder BottomBorder
		{
            get { return _bottomBorder; }
            set { _bottomBorder = value; }
		}
		CellBorder _leftBorder;

		public CellBorder LeftBorder
		{
            get { return _leftBorder; }
            set { _leftBorder = value; }
		}
		CellBorder _rightBorder;

		public CellBorder RightBorder
		{
            get { return _rightBorder; }
            set { _rightBorder = value; }
		}
		/// <summary>
		/// -1 is the initial alignment before any value is assigned.
		/// </summary>
		short _alignment = -1;

		public short Alignment
		{
			get { return _alignment; }
			set { _alignment = value; }
		}
		FillInfo _fill;

		public FillInfo Fill
		{
            get { return _fill; }
            set { _fill = value; }
		}
		/// <summary>
		/// Tracked on its own, independent of whether Fill is null.
		/// </summary>
		bool _hasFill;

		internal bool HasFill
		{
			get { return _hasFill; }
            set { _hasFill = value; }
		}
		int _textRotation;

		public override int TextRotation
		{
            get { return _textRotation; }
            set { _textRotation = value; }
		}
		/// <summary>
		/// Both flags default to true for a new style, unlike CellTextFormat, where they default to
		/// false.
		/// </summary>
		bool _isHidden = true;

		public bool IsHidden
		{
            get { return _isHidden; }
            set { _isHidden = value; }
		}
		bool _isMerged = true;

		public bool IsMerged
		{
            get { return _isMerged; }
            set { _isMerged = value; }
		}
		TextVerticalType _verticalText;

		public override TextVerticalType VerticalText
		{
            get { return _verticalText; }
            set { _verticalText = value; }
		}
	}

namespace FarPoint.Excel
{
///<summary>
/// This class specifies the border information .
///</summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public class BorderLine
{
    #region private variables
     private System.Drawing.Color _lineColor = Color.Empty;
		
    private float _width;
    private LineStyle _style;
    private LineStartEndType _startArrowType;
    private LineStartEndType _endArrowType;
    private LineCompoundType _compoundType;
    private LineDashType _dashType;
	/// <summary>
	/// The default of 4 applies to both arrow sizes and is kept until it is set.
	/// </summary>
	private int _startArrowSize = 4; // Start arrow size, default 'Medium Size'
	private int _endArrowSize = 4;	// End arrow size, default 'Medium Size'
	private LineCapType _capType;
	private LineJoinType _joinType;
	#endregion
	
	#region Accessor functions

	/// <summary>
	/// Gets or sets the style of the border line.
	/// </summary>
	public LineStyle Style
	{
		get { return _style; }
		set { _style = value; }
	}

	///<summary>
	/// Gets and sets value of the width to be assigned to the line drawn to represent the border.
	/// </summary>
	public float Width
	{
		get { return _width; }
		set { _width = value; }
	}

	private bool _isLineColorSet;
	/// <summary>
	/// Specifies if line color is set for this border.
	/// </summary>
	public bool IsLineColorSet
	{
		get { return _isLineColorSet; }
        internal set { _isLineColorSet = value; }
	}

	/// <summary>
	///  Gets and sets value of the color of the line that represents the border.
	/// </summary>
	public Color LineColor
	{
		get { return _lineColor; }
		set 
        { 
            _lineColor = value;
	        // Only this setter raises the flag; the constructors assign the field directly, so a
	        // color passed to them leaves IsLineColorSet false.
	        _isLineColorSet = true;
        }
	}
    #endregion

	internal BorderLine Clone()
	{
		// This is a member-wise copy. Every field here is a value type, so the clone shares no
		// state with the source.
		return (BorderLine) base.MemberwiseClone();
	}


	#region Constructors
	
	/// <summary>
	/// Initializes a new instance of the BorderLine class with default values.
	/// </summary>
	public BorderLine()
	{
	}
	
	/// <summary>
	///  Initializes a new instance of the BorderLine class from a Color.
	/// </summary>
	/// <param name="color">The provided color of the border line.</param>
	public BorderLine(Color color)
	{
		_lineColor = color;
	}

	/// <summary>
	/// Initializes a new instance of the BorderLine class from a Color and Width.
	/// </summary>
	/// <param name="color">The provided color of the border line.</param>
	/// <param name="width">The provided width of the border line.</param>
	public BorderLine(Color color, float width)
	{
		_lineColor = color;
		_width = width;
	}
	#endregion
	#region Arrow
	
	/// <summary>
	/// Gets or sets the image placement used for rendering the start of a graphics path.
	/// </summary>
	public LineStartEndType StartArrowType
	{
		get { return _startArrowType;}
		set 
		{ _startArrowType = value;}
	}
	
	/// <summary>
	/// Gets or sets the image placed used for rendering the end of a graphics path
	/// </summary>
	public LineStartEndType EndArrowType
	{
		get { return _endArrowType; }
		set
		{ _endArrowType = value; }
	}
	
	/// <summary>
	/// Gets or sets the compound type for a line.
	/// </summary>
	public LineCompoundType CompoundType
	{
		get { return _compoundType; }
		set
		{ _compoundType = value; }
	}
	#endregion Arrow
	
	#region Dash
	
	/// <summary>
	/// Gets or sets the dash type of the line.
	/// </summary>
	public LineDashType DashType
	{
		get { return _dashType; }
		set
		{ _dashType = value; }
	}
	#endregion Dash

	#region Arrow Size
		/// <summary>
		/// Gets or sets the arrow size used for rendering the start of a graphics path.
		/// </summary>
		public int StartArrowSize
		{
			get { return _startArrowSize; }
			set { _startArrowSize = value; }
		}

		/// <summary>
		/// Gets or sets the arrow size used for rendering the end of a graphics path.
		/// </summary>
		public int EndArrowSize
		{
			get { return _endArrowSize; }
			set { _endArrowSize = value; }
		}
		#endregion
	#region Cap & Join

	/// <summary>
	/// Gets or sets the cap style Pen objects used to end a graphics path.
	/// </summary>
	public LineCapType CapType
	{
		get { return _capType; }
		set { _capType = value; }
	}
	/// <summary>
	/// Gets or sets how joints between line segments are drawn by Pen objects .
	/// </summary>
	public LineJoinType JoinType
	{
		get { return _joinType; }
		set { _joinType = value; }
	}
	#endregion Cap & Join
}

	///<summary>
	///Summary description for FillInfo.  
	///</summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public class FillInfo
{
	/// <summary>
	/// The default shading style is None, and both colors start as Color.Empty.
	/// </summary>
	ShadingStyle _shadingStyle = FarPoint.Excel.ShadingStyle.None;
	Image _image;
	Color _backColor = Color.Empty;
	Color _foreColor = Color.Empty;

    public Color BackColor
    {
        get { return _backColor; }
        set { _backColor = value; }
    }

    public Color ForeColor
    {
        get { return _foreColor; }
        set { _foreColor = value; }
    }

	/// <summary>
	/// Returns true if both BackColor and ForeColor are set to Color.Empty.
	/// </summary>
	public bool EmptyColors
    {
        get {                           
            // Returns true only when both colors are Color.Empty. A fill with just an image or a
            // shading style still reports true.
            return _foreColor.IsEmpty & _backColor.IsEmpty;
        }
    }

    /// <summary>
	/// A ShadingStyle value.The default is None.	
    /// </summary>
	[CLSCompliant(false)]
    public ShadingStyle ShadingStyle
    {
        get { return _shadingStyle; }
        set { _shadingStyle = value; }
    }

	/// <summary>
	/// The image to place in the background.
	/// </summary>
	/// <remarks>When this image is set all other properties are ignored. The default is null.</remarks>
	public Image Image
    {
        get { return _image; }
        set { _image = value; }
    }

	#region Constructor

	/// <summary>
	/// Constructs a new instance of the FillInfo class with default values.
	/// </summary>
	public FillInfo()
	{
    }

	/// <summary>
	/// Constructs a new instance of the FillInfo class using the specified foreground color.
	/// </summary>
	/// <param name="foreColor">The ForeColor, the color of the Fill Pattern.</param>
	public FillInfo(Color foreColor)
    {
		_foreColor = foreColor;
    }

	/// <summary>
	/// Constructs a new instance of the FillInfo class using the specified foreground and background colors.
	/// </summary>
	/// <param name="foreColor">The ForeColor of the Fill Pattern.</param>
	/// <param name="backColor">The BackColor for the FillInfo object.</param>
	public FillInfo(Color foreColor, Color backColor)
    {
		_foreColor = foreColor;
        _backColor = backColor;
    }

	/// <summary>
	/// Constructs a new instance of the FillInfo class using the specified foreground color, background color and shading style.
	/// </summary>
	/// <remarks>
	/// This constructer is defined CLSCompliant(false) because we have Shadingstyle enum that cannot be CLS complaint.
	/// </remarks>
	/// <param name="foreColor">The ForeColor of the Fill Pattern.</param>
	/// <param name="backColor">The BackColor of the Fill Pattern.</param>
	/// <param name="shadingStyle">The shading style.</param>
	[CLSCompliant(false)]
	public FillInfo(Color foreColor, Color backColor, ShadingStyle shadingStyle)
	{
		_foreColor = foreColor;
		_backColor = backColor;
		_shadingStyle = shadingStyle;
	}


    internal FillInfo Clone()
    {
        // This is a member-wise copy, so the clone shares the same Image instance as the source.
        return (FillInfo)MemberwiseClone();
    }

	#endregion
}
}
internal class CellBorder
{
    public bool IsVisible
    {
        get { return _isVisible; }
        set { _isVisible = value; }
    }
    /// <summary>
    /// A border built with the parameterless constructor is visible.
    /// </summary>
    bool _isVisible = true;

    public CellBorder() { }

    public CellBorder(bool isVisible)
    {
        _isVisible = isVisible;
    }

	public BorderLine Line
	{
		get { return _line;}
		set { _line = value;}
	}
    BorderLine _line;

	internal bool IsOverridden
	{
		get { return _isOverridden;}
		set { _isOverridden = value;}
	}
	bool _isOverridden;
}
internal class FrameFormat
{
	bool _isVisible = true;
	
	public bool IsVisible
	{
		get { return _isVisible; }
		set { _isVisible= value; }
	} 

    PositionInfo _position = null;

    public PositionInfo Position
    {
        get
        {
            // Lazily created, so reading Position never yields null, even after null has been
            // assigned.
            if (_position == null)
                _position = new PositionInfo();
            return _position;
        }
        set { _position = value; }
    }
    Pattern _pattern;

    public Pattern Pattern
    {
        get { return _pattern; }
        set { _pattern = value; }
    }
}
internal class LegendSettings
{
    bool _isVisible = true;
    bool _isOverlay;
    CellTextFormat _textFormat;
    Pattern _pattern;
    PositionInfo _position;
    LegendPosition _placement;
    bool _isAutoPlaced;
    bool _isIncludedInLayout;
    bool _isFrameVisible;

	public bool IsIncludedInLayout
	{
		get { return _isIncludedInLayout; }
		set { _isIncludedInLayout = value; }
	}

	public bool IsFrameVisible
	{
		get { return _isFrameVisible; }
		set { _isFrameVisible = value; }
	}

	public bool IsVisible
	{
		get { return _isVisible; }
		set { _isVisible = value; }
	}
	
	public bool IsOverlay
	{
		get { return _isOverlay; }
		set { _isOverlay = value; }
	}
	
	public CellTextFormat TextFormat
	{
        get
        {
            // Lazily created, so reading TextFormat never yields null. Position, by contrast, is
            // not created and may be null.
            if (_textFormat == null)
                _textFormat = new CellTextFormat();
            return _textFormat;
        }
        set { _textFormat = value; }
	}

	public Pattern Pattern
	{
		get { return _pattern;}
		set { _pattern = value;}
	}

	public PositionInfo Position
	{
		// No default is created here, so callers must handle null.
		get { return _position;}
		set { _position = value;}
	}

	public LegendPosition Placement
	{
		get { return _placement;}
		set { _placement = value;}
	}

	public bool IsAutoPlaced
	{
		get { return _isAutoPlaced;}
		set { _isAutoPlaced = value;}
	}
}

namespace FarPoint.Excel
{
[EditorBrowsable(EditorBrowsableState.Never)]
public class View3DInfo
{	
	short _anRot;
	short _anElev;
	short _pcDist;

	/// <summary>
	/// This is 'pcHeigh' in Excel.
	/// </summary>
	ushort _pcHeigh = 100;                                //2byte default 100%
	short  _pcDepth;
	ushort _pcGap;
	bool _rightAngle;
	/// <summary>
	/// The bit lengths noted on these properties are not enforced here; the full byte is stored as
	/// given.
	/// </summary>
	byte _fPerspective;                                        //4bit
	byte _cluster;
	byte _f3DScaling;
	byte _fNotPieChart;
	byte _fWalls2D;

	public short anRot
	{
        get { return _anRot; }
        set { _anRot = value; }
	}

	public short anElev
	{
        get { return _anElev; }
        set { _anElev = value; }
	}

	public short pcDist
	{
        get { return _pcDist; }
        set { _pcDist = value; }
	}

	/// <summary>
	/// Specifies the height of the 3D view as a percentage of the chart size.
	/// This is 'pcHeigh' in Excel.
	/// </summary>
	[CLSCompliant(false)]
	public ushort pcHeigh
	{
		get { return _pcHeigh; }
		set { _pcHeigh = value; }
	}

	/// <summary>
	/// Specifies the depth of the 3D view as a percentage of chart size.
	/// </summary>
	public short pcDepth
	{
		get { return _pcDepth; }
		set { _pcDepth = value; }
	}
	
	/// <summary>
	/// Specifies the gap between series as a percentage of a chart's size
	/// </summary>
	/// <remarks>
	/// Specifies the gap between series as a percentage of a chart's size
	/// </remarks>
	[CLSCompliant(false)]
	public ushort pcGap
	{
		get { return _pcGap; }
		set { _pcGap = value; }
	}
	
	/// <summary>
	/// Specifies whether the non-orthogonal axes are drawn at right angles.
	/// </summary>
	/// <remarks>
	/// Specifies whether the non-orthogonal axes are drawn at right angles.(a length of 1 bit)
	/// </remarks>
    public bool RightAngle
	{
		get { return _rightAngle; }
		set { _rightAngle = value; }
	}
	
	/// <summary>
	/// Specifies whether the perspective is applied to 3D views.
	/// </summary>
	/// <remarks>
	/// Specifies whether the perspective is applied to 3D views.(the length is 4 bits).
	/// </remarks>
    public byte FPerspective
	{
		get { return _fPerspective; }
		set { _fPerspective = value; }
	}
	
	/// <summary>
	/// Specifies whether all chart groups or individual chart groups will be overlapped in a 3D chart.
	/// </summary>
	/// <remarks>
	/// Specifies whether all chart groups or individual chart groups will be overlapped in a 3D chart.(the length is 4 bits)
	/// </remarks>
	public byte Cluster
	{
		get { return _cluster; }
		set { _cluster = value; }
	}
	
	/// <summary>
	/// Specifies whether the plot area is automatically scaled.
	/// </summary>
	/// <remarks>
	/// Specifies whether the plot area is automatically scaled. (the length is 4 bits).
	/// </remarks>
	public byte F3DScaling
	{
		get { return _f3DScaling; }
		set { _f3DScaling = value; }
	}
	
	public byte FNotPieChart
	{
		get { return _fNotPieChart; }
		set { _fNotPieChart = value; }
		}
	
	/// <summary>
	/// Specifies whether the walls of a chart are drawn in 2D.
	/// </summary>
	/// <remarks>
	/// Specifies whether the walls of a chart are drawn in 2D. (the length is 4 bits) 
	/// </remarks>
	public byte FWalls2D
	{
		get { return _fWalls2D; }
		set { _fWalls2D = value; }
	}
}
[EditorBrowsable(EditorBrowsableState.Never)]
public class DropBarInfo
{
	/// <summary>
	/// Signed and unchecked, unlike the unsigned pcGap in View3DInfo.
	/// </summary>
	short _pcGap;
	bool _isNoBorder;
	bool _isNoFill;
	Pattern _dropBarFormat;

	public short PcGap
	{
        get { return _pcGap; }
        set { _pcGap = value; }
	}

	public bool IsNoBorder
	{
        get { return _isNoBorder; }
        set { _isNoBorder = value; }
	}

	public bool IsNoFill
	{
        get { return _isNoFill; }
        set { _isNoFill = value; }
	}

	public Pattern DropBarFormat
	{
	   get { return _dropBarFormat; }
	   set { _dropBarFormat = value; }
	}
}
}
internal class FixedPointConverter
{
	/// <summary>
	/// Reads a 16.16 fixed-point number, with the high 16 bits as the signed whole part and the low
	/// 16 bits as the fraction over 65536.
	/// </summary>
	public static float FromFixedPoint(int value)
	{
		short integerPart = 0;
		// The arithmetic right shift keeps the sign, so the high 16 bits read as a signed whole
		// part. Example: 0x00018000 gives 1 + 0x8000/65536 = 1.5, and 0xFFFE8000 gives -2 + 0.5 =
		// -1.5.
		integerPart = (short)(value >> 16);
		// add remain part
		float remainNumber = (value & 65535) / 65536f;

        // The fraction is always in 0..1 and is added to the signed whole part, which yields a
        // floor-style split for negative values.
        return integerPart + remainNumber;
	} 
	
	/// <summary>
	/// Writes a float as 16.16 fixed-point, with the whole part in the high 16 bits and the scaled
	/// fraction added below it.
	/// </summary>
	public static int ToFixedPoint(float value)
	{
		int intPart = (int)value;
		// convert to float
		float afterPointPart = value - intPart;        
		// Integer part is taken by truncation toward zero, so for a negative input the fraction
		// keeps the sign of the value. Example: 2.0 gives 2 << 16 = 131072. No range check is
		// made; integer parts outside the short range do not survive the shift.
		return (intPart << 16) + (int)(afterPointPart * 65535);
	}
}
internal class ByteConverter
{
    private ByteConverter() { }

	/// <summary>
	/// Makes two bytes and returns to integer value.
	/// </summary>
	/// <remarks>
	/// Makes two bytes and returns to integer value.
	/// </remarks>
	public static int CombineBytes(byte low, byte high)
	{
		int i1 = (low & 255);
        // Both bytes are masked to 0..255 first, so the result is always 0..65535 and never
        // negative. Example: low 0x34 and high 0x12 give 0x1234 = 4660.
		return ((high & 255) << 8) | i1;
	}

	/// <summary>
	/// Makes 4 bytes and returns to integer value.
	/// </summary>
	/// <remarks>
	/// Makes 4 bytes and returns to integer value.
	/// </remarks>
	public static int CombineInt32(byte byte0, byte byte1, byte byte2, byte byte3)
	{
		// Byte order is little-endian, with byte0 as the least significant byte.
		int w1 = CombineBytes(byte0, byte1);
		int w2 = CombineBytes(byte2, byte3);

		// Shifting the upper word into bits 16..31 makes the result negative whenever the high bit
		// of byte3 is set. Example: bytes 0x78, 0x56, 0x34, 0x12 give 0x12345678.
		return (w2 << 16) | w1;
	}
	
	/// <summary>
	/// Gets two bytes in int
	/// </summary>
	/// <remarks>
	/// Gets two bytes in int
	/// </remarks>
	public static byte[] SplitInt16(int value)
	{
		// Only the low 16 bits of the value are kept; higher bits are dropped without error.
		// Example: 0x1234 gives [0x34, 0x12].
		byte[] i1 = new byte[2];
		i1[0] = (byte)(value & 255);
		i1[1] = (byte)((value & 65280) >> 8);
		return i1; 
	}
	
	/// <summary>
	/// Gets 4 bytes in int value.
	/// </summary>
	/// <remarks>
	/// Gets 4 bytes in int value.
	/// </remarks>
	public static byte[] SplitInt32(int value)
	{
		byte[] result = new byte[4];
		// such as : 1 1111 1111
		int ii1 = value & 65535;
		// such as : 1 1111 ... 1111 0...0
		int ii2 = (int)((value & 4294901760L) >> 16);
		// change to byte
		// lower
		WriteInt16(ii1, result, 0);
		WriteInt16(ii2, result, 2);

		return result;
	} 

    /// <summary>
    /// Writes the low 16 bits little-endian. The buffer must have room at offset and offset + 1, or
    /// an IndexOutOfRangeException is thrown.
    /// </summary>
    public static void WriteInt16(int value, byte[] buffer, int offset)
    {
		// Lower
        buffer[offset] = (byte)(value & 255);
        // Upper
        buffer[offset + 1] = (byte)((value & 65280) >> 8);
	}

	public static void WriteInt32(int value, byte[] buffer, int offset)
	{
		// A temporary 4-byte array is built on every call. The buffer must hold offset through
		// offset + 3.
		byte[] n = SplitInt32(value);
		buffer[offset] = n[0];
		buffer[offset + 1] = n[1];
		buffer[offset + 2] = n[2];
		buffer[offset + 3] = n[3];
	}
}
