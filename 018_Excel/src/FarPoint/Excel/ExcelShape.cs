/*
 * Models drawing shapes for a workbook. ExcelShape holds geometry, fill, line, shadow, text and
 * position settings, and it keeps position in three forms: point edges, pixel edges, and cell
 * indices with fractional offsets. It stores each form as given and converts none into another.
 * Its public line properties map GDI+ LineCap and DashStyle values to and from internal
 * ArrowheadType and LineCapStyle codes, and its id helpers match shape ids against object ids with
 * ROOT_SPGR_ID removed. ExcelPictShape, ExcelNoteShape and ExcelChartShape add picture anchoring,
 * note cell and chart ordering data, and the picture shape can derive its box from a VML anchor
 * string through JalneFenXml2. Each shape owns ShapeColor objects that pair a plain Color with a
 * raw encoded value; the internal *Source properties hand them out so callers can call SetRawValue
 * and then ResolveColor or ResolveShadedColor against a palette table.
 */
using FarPoint.Excel;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ExcelShape
    {
        /// <summary>
        /// Base that ids carry on top of object numbers: GetObjectId subtracts it, so an _id of
        /// 0x401 gives object 1, and MatchesObjectId subtracts it from the low 12 bits of the id.
        /// </summary>
        public const int ROOT_SPGR_ID = 0x400;
        public const int EMU_PT_RATIO = 12700;
        /// <summary>
        /// Measured against EMU_PT_RATIO this is 9525 / 12700 = 0.75, and DEFAULT_SHADOW_OFFSET is
        /// exactly 2 × EMU_PT_RATIO.
        /// </summary>
        public const int DEFAULT_LINE_WIDTH = 9525;
        public const int DEFAULT_SHADOW_OFFSET = 25400;
        public const int DEFAULT_SHADOW_OPACITY = 65535;
        public const int DEFAULT_FILL_OPACITY = 65535;

        /// <summary>
        /// The four angles step by 45 degrees in the negative direction, from 0 for horizontal down
        /// to -135 for diagonal down.
        /// </summary>
        public const float HORIZONTAL_ANGLE = 0.0f;
        public const float DIAGONAL_UP_ANGLE = -45.0f;
        public const float VERTICAL_ANGLE = -90.0f;
        public const float DIAGONAL_DOWN_ANGLE = -135.0f;

        public const int HEXAGON_SIDES = 6;
        public const int OCTAGON_SIDES = 8;
        public const int PENTAGON_SIDES = 5;

        /// <summary>
        /// Evaluates to 2,359,296 and is the starting value of GeoTextSize.
        /// </summary>
        public const int DEFAULT_GEO_TEXT_SIZE = 9 * 65536 * 4;
        /// <summary>
        /// NO_FILL and FILL differ only in the NO_FILL_MASK bit 0x10, which is set in FILL and
        /// clear in NO_FILL.
        /// </summary>
        public const int NO_FILL = 0x100000;
        public const int FILL = 0x100010;
        public const int NO_FILL_MASK = 0x10;

        /// <summary>
        /// NO_LINE_MASK, FUSEFLINE and NO_LINE are all the single bit 0x80000. LINE_MASK is
        /// FUSEFLINE | FLINE = 0x80008, so it differs from NO_LINE only in the FLINE bit 0x8.
        /// </summary>
        public const int NO_LINE_MASK = 0x080000;
        public const int FLINE = 0x8;
        public const int FUSEFLINE = 0x080000;
        public const int NO_LINE = 0x80000;
        public const int LINE_MASK = 0x80008;

        /// <summary>
        /// The four font values share their upper bits and differ only in bits 0x10 and 0x20.
        /// Regular has neither bit, italic has 0x10, bold has 0x20, and bold-italic has both
        /// (0x30). They are static fields rather than constants, so they can be reassigned at run
        /// time.
        /// </summary>
        public static int G_FONT_BOLD_ITALIC = unchecked((int)0xFFFF5730);
        public static int G_FONT_ITALIC = unchecked((int)0xFFFF5710);
        public static int G_FONT_BOLD = unchecked((int)0xFFFF5720);
        public static int G_FONT_REGULAR = unchecked((int)0xFFFF5700);

        /// <summary>
        /// Default geometry box from 0 to 21600 on both axes; these are the starting values of
        /// GeoLeft, GeoTop, GeoRight and GeoBottom.
        /// </summary>
        public const int DEFAULT_GEO_LEFT = 0;
        public const int DEFAULT_GEO_TOP = 0;
        public const int DEFAULT_GEO_RIGHT = 21600;
        public const int DEFAULT_GEO_BOTTOM = 21600;
        public const MsoShapePath DEFAULT_SHAPE_PATH = MsoShapePath.MSO_SHAPE_LINES_CLOSED;

        public static Color DEFAULT_SHADOW_COLOR = Color.FromArgb(128, 128, 128);
        /// <summary>
        /// SHADOW_ON and SHADOW_OFF differ only in bit 0x2.
        /// </summary>
        public static int SHADOW_ON = 0x20002;
        public static int SHADOW_OFF = 0x20000;
        public static Color DEFAULT_LINE_COLOR = Color.Black;
        public static Color DEFAULT_FILL_COLOR = Color.White;
        public static Color DEFAULT_FILL_BACK_COLOR = Color.White;

        ExcelShape _parent;
        bool _isGroup = false;
        /// <summary>
        /// Shape id, 0 by default; GetObjectId and MatchesObjectId read it with ROOT_SPGR_ID taken
        /// off.
        /// </summary>
        int _id = 0;
        ShapeType _type;

        AnchorProperties _anchor;
        /// <summary>
        /// Every shape creates its own ShapeColor objects, so setting a color on one shape through
        /// FillColor or FillColorSource leaves other shapes alone. Each starts with kind
        /// ColorKind._a and raw value 0.
        /// </summary>
        ShapeColor _fillColor = new ShapeColor(System.Drawing.Color.White);
        int _fillOpacity = DEFAULT_FILL_OPACITY;
        ShapeColor _fillBackColor = new ShapeColor(DEFAULT_FILL_BACK_COLOR);
        int _fillBackOpacity = DEFAULT_FILL_OPACITY;

        int _fillAngle = 0;
        int _fillFocus = 0;
        MsoFillType _fillType;

        int _rotateAngle = 0;
        bool _isPixelState = false;

        /// <summary>
        /// Cell-based position. In the Win path of ExcelPictShape these hold row and column
        /// indices, and the matching *Offset fields hold the fraction past each index, which
        /// Width_New and Height_New add back.
        /// </summary>
        int _left_New = 0;
        int _top_New = 0;
        int _right_New = 0;
        int _bottom_New = 0;

        /// <summary>
        /// Point edges returned by Left, Top, Right and Bottom; Width and Height are their
        /// differences.
        /// </summary>
        double _left = 0.0;
        double _top = 0.0;
        double _right = 0.0;
        double _bottom = 0.0;

        byte[] _imageData = null;
        /// <summary>
        /// Stays -1 until a blip id is assigned.
        /// </summary>
        int _blipId = -1;
        Image _image = null;
        String _text = String.Empty;

        /// <summary>
        /// Read and written through LineWidthEMU and starts at DEFAULT_LINE_WIDTH.
        /// </summary>
        int _lineWidth = DEFAULT_LINE_WIDTH;

        ShapeColor _lineColor = new ShapeColor(DEFAULT_LINE_COLOR);
        ShapeColor _shadowColor = new ShapeColor(DEFAULT_SHADOW_COLOR);

        int _shadowOpacity = DEFAULT_SHADOW_OPACITY;
        int _shadowOffsetX = DEFAULT_SHADOW_OFFSET;
        int _shadowOffsetY = DEFAULT_SHADOW_OFFSET;
        MsoShadowType _shadowType;
        bool _isShadowOn = false;

        Boolean _flippedVertical = false;
        Boolean _flippedHorizontal = false;
        Font _font = null;

        ShapeColor _fontColor = new ShapeColor(System.Drawing.Color.Black);
        string _geoText = String.Empty;
        string _geoTextFont = String.Empty;
        int _geoTextSize = DEFAULT_GEO_TEXT_SIZE;
        bool _geoTextFItalic = false;
        bool _geoTextFBold = false;

        int _geoleft = DEFAULT_GEO_LEFT;
        int _geoRight = DEFAULT_GEO_RIGHT;
        int _geoTop = DEFAULT_GEO_TOP;
        int _geoBottom = DEFAULT_GEO_BOTTOM;
        MsoShapePath _path = DEFAULT_SHAPE_PATH;
        Point[] _GPoints;
        MsoPathEscapeInfo[] m_EscapeInfo;

        DrawingTextHorizontalAlignment _ForeHAlignment = DrawingTextHorizontalAlignment.Center;
        DrawingTextVerticalAlignment _ForeVAlignment = DrawingTextVerticalAlignment.Middle;
        DrawingTextRotation _ForeRotation;

        /// <summary>
        /// Only code in this assembly can set this flag, through the internal setter of
        /// IsLinePropertiesSet.
        /// </summary>
        bool _lineSet = false;
        private bool _printObject = true;

        bool _isAutoPict;
        string _name = null;
        string _spid = null;

        ArrowheadType _spreadStartCap;
        ArrowheadType _spreadEndCap;

        LineCapStyle _spreadLineDashing;
        float _spreadLineWeight;

        int _fillToLeft;
        int _fillToRight;
        int _fillToTop;
        int _fillToBottom;

        private bool _locked = true;

        private bool _visibility = true;

        private bool _rowHidden = false;
        private bool _columnHidden = false;

        double _leftOffset = 0.0;
        double _rightOffset = 0.0;
        double _topOffset = 0.0;
        double _bottomOffset = 0.0;

        /// <summary>
        /// Pixel edges; WidthInPixel and HeightInPixel are differences of these, so left 10 and
        /// right 85.5 give a width of 75.5.
        /// </summary>
        float _top_pix;
        float _right_pix;
        float _left_pix;
        float _bottom_pix;

        bool _isChartShape = false;

        bool _belongInChartSheet = false;

        byte[] _formulaData;

        public bool GeoTextFItalic
        {
            get
            {
                return _geoTextFItalic;
            }
            set
            {
                _geoTextFItalic = value;
            }
        }

        public bool GeoTextFBold
        {
            get
            {
                return _geoTextFBold;
            }
            set
            {
                _geoTextFBold = value;
            }
        }

        public MsoPathEscapeInfo[] GraphicsSegmentInfo
        {
            get { return m_EscapeInfo; }
            set { m_EscapeInfo = value; }
        }

        public int GeoLeft
        {
            get
            {
                return _geoleft;
            }
            set
            {
                _geoleft = value;
            }
        }

        public int GeoTop
        {
            get
            {
                return _geoTop;
            }
            set
            {
                _geoTop = value;
            }
        }

        public int GeoRight
        {
            get { return _geoRight; }
            set { _geoRight = value; }
        }

        public int GeoBottom
        {
            get { return _geoBottom; }
            set { _geoBottom = value; }
        }

        public MsoShapePath Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public Point[] GPoints
        {
            get { return _GPoints; }
            set { _GPoints = value; }
        }

        public string GeoText
        {
            get
            {
                return _geoText;
            }
            set
            {
                _geoText = value;
            }
        }

        public string GeoTextFont
        {
            get
            {
                return _geoTextFont;
            }
            set
            {
                _geoTextFont = value;
            }
        }

        public int GeoTextSize
        {
            get
            {
                return _geoTextSize;
            }
            set
            {
                _geoTextSize = value;
            }
        }

        public bool IsGroup
        {
            get
            {
                return _isGroup;
            }
            set
            {
                _isGroup = value;
            }
        }

        public ExcelShape Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// Raw arrowhead code, read and written without the mapping that SpreadStartCap applies, so
        /// codes such as _c and _f keep their value.
        /// </summary>
        internal ArrowheadType StartCapValue
        {
            get { return _spreadStartCap; }
            set { _spreadStartCap = value; }
        }

        /// <summary>
        /// Converts through ToLineCap and ToArrowhead, which do not round-trip. A stored _c or _f
        /// reads as ArrowAnchor, and writing that back stores _b. Writing LineCap.Round reads back
        /// as RoundAnchor.
        /// </summary>
        public LineCap SpreadStartCap
        {
            get { return this.ToLineCap(this._spreadStartCap); }
            set { this._spreadStartCap = this.ToArrowhead(value); }
        }

        internal ArrowheadType EndCapValue
        {
            get { return _spreadEndCap; }
            set { _spreadEndCap = value; }
        }

        public LineCap SpreadEndCap
        {
            get { return this.ToLineCap(this._spreadEndCap); }
            set { this._spreadEndCap = this.ToArrowhead(value); }
        }

        public bool FlippedHorizontal
        {
            get
            {
                return this._flippedHorizontal;
            }
            set
            {
                this._flippedHorizontal = value;
            }
        }

        public bool FlippedVertical
        {
            get
            {
                return this._flippedVertical;
            }
            set
            {
                this._flippedVertical = value;
            }
        }

        public Font Font
        {
            get
            {
                return this._font;
            }
            set
            {
                this._font = value;
            }
        }

        /// <summary>
        /// Exposes the ShapeColor object itself so assembly code can call SetRawValue and
        /// ResolveColor on it; ForeColor only reads and writes its plain Color.
        /// </summary>
        internal ShapeColor ForeColorSource { get { return this._fontColor; } }

        public Color ForeColor
        {
            get
            {
                return this._fontColor.GetColor();
            }
            set
            {
                this._fontColor.SetColor(value);
            }
        }

        internal ShapeColor FillColorSource { get { return this._fillColor; } }

        public Color FillColor
        {
            get
            {
                return this._fillColor.GetColor();
            }
            set
            {
                this._fillColor.SetColor(value);
            }
        }

        internal ShapeColor FillBackColorSource { get { return this._fillBackColor; } }

        public Color FillBackColor
        {
            get
            {
                return this._fillBackColor.GetColor();
            }
            set
            {
                this._fillBackColor.SetColor(value);
            }
        }

        internal ShapeColor LineColorSource { get { return this._lineColor; } }

        public Color LineColor
        {
            get
            {
                return this._lineColor.GetColor();
            }
            set
            {
                this._lineColor.SetColor(value);
            }
        }

        internal ShapeColor ShadowColorSource { get { return this._shadowColor; } }

        public Color ShadowColor
        {
            get
            {
                return this._shadowColor.GetColor();
            }
            set
            {
                this._shadowColor.SetColor(value);
            }
        }

        public MsoFillType FillType
        {
            get { return _fillType; }
            set { _fillType = value; }
        }

        public int FillAngle
        {
            get
            {
                return _fillAngle;
            }
            set
            {
                _fillAngle = value;
            }
        }

        public int FillFocus
        {
            get { return _fillFocus; }
            set { _fillFocus = value; }
        }

        public int FillBackOpacity
        {
            get { return this._fillBackOpacity; }
            set { this._fillBackOpacity = value; }
        }

        public int FillOpacity
        {
            get { return this._fillOpacity; }
            set { this._fillOpacity = value; }
        }

        public int ShadowOpacity
        {
            get { return this._shadowOpacity; }
            set { this._shadowOpacity = value; }
        }

        public int ShadowOffSetX
        {
            get { return this._shadowOffsetX; }
            set { this._shadowOffsetX = value; }
        }

        public int ShadowOffSetY
        {
            get { return this._shadowOffsetY; }
            set { this._shadowOffsetY = value; }
        }

        public string SpId
        {
            get { return this._spid; }
            set { this._spid = value; }
        }

        public MsoShadowType ShadowType
        {
            get { return this._shadowType; }
            set { this._shadowType = value; }
        }

        public bool ShadowOn
        {
            get { return this._isShadowOn; }
            set { this._isShadowOn = value; }
        }

        public int LineWidthEMU
        {
            get
            {
                return _lineWidth;
            }
            set
            {
                _lineWidth = value;
            }
        }

        /// <summary>
        /// Raw dash code, stored and returned without the mapping that SpreadLineDashing applies.
        /// </summary>
        internal LineCapStyle LineDashValue { get { return this._spreadLineDashing; } set { _spreadLineDashing = value; } }

        /// <summary>
        /// The mapping is many-to-one and does not round-trip. _b, _g and _h all read as Dash, but
        /// setting Dash stores _g. Custom is stored as _a, so it reads back as Solid. Any stored
        /// code the getter does not list also reads as Solid.
        /// </summary>
        public DashStyle SpreadLineDashing
        {
            get
            {
                DashStyle returnValue = DashStyle.Solid;

                switch (this._spreadLineDashing)
                {
                    case LineCapStyle._a: returnValue = DashStyle.Solid; break;
                    case LineCapStyle._b:
                    case LineCapStyle._g:
                    case LineCapStyle._h: returnValue = DashStyle.Dash; break;
                    case LineCapStyle._c:
                    case LineCapStyle._f: returnValue = DashStyle.Dot; break;
                    case LineCapStyle._d:
                    case LineCapStyle._i:
                    case LineCapStyle._j: returnValue = DashStyle.DashDot; break;
                    case LineCapStyle._e:
                    case LineCapStyle._k: returnValue = DashStyle.DashDotDot; break;
                }

                return returnValue;
            }
            set
            {
                switch (value)
                {
                    case DashStyle.Dash: this._spreadLineDashing = LineCapStyle._g; break;
                    case DashStyle.DashDot: this._spreadLineDashing = LineCapStyle._i; break;
                    case DashStyle.DashDotDot: this._spreadLineDashing = LineCapStyle._k; break;
                    case DashStyle.Dot: this._spreadLineDashing = LineCapStyle._c; break;
                    case DashStyle.Solid:
                    case DashStyle.Custom: this._spreadLineDashing = LineCapStyle._a; break;
                }
            }
        }

        public float SpreadLineWeight
        {
            get
            {
                return this._spreadLineWeight;
            }
            set
            {
                this._spreadLineWeight = value;
            }
        }

        public bool AutoPict
        {
            get { return this._isAutoPict; }
            set { this._isAutoPict = value; }
        }

        public AnchorProperties Anchor
        {
            get
            {
                return _anchor;
            }
            set
            {
                this._anchor = value;
            }
        }

        public String Text
        {
            get { return this._text; }
            set { this._text = value; }
        }

        public Image Image
        {
            get { return this._image; }
            set { this._image = value; }
        }

        public int BlipId
        {
            get { return this._blipId; }
            set { this._blipId = value; }
        }

        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        public bool IsPixelState
        {
            get { return _isPixelState; }
            set { _isPixelState = value; }
        }

        public float WidthInPixel
        {
            get
            {
                return _right_pix - _left_pix;
            }
        }

        public float HeightInPixel
        {
            get
            {
                return _bottom_pix - _top_pix;
            }
        }

        public float BottomInPixel
        {
            get
            {
                return _bottom_pix;
            }
            set
            {
                _bottom_pix = value;
            }
        }

        public float RightInPixel
        {
            get
            {
                return _right_pix;
            }
            set
            {
                _right_pix = value;
            }
        }

        public float LeftInPixel
        {
            get
            {
                return _left_pix;
            }
            set
            {
                _left_pix = value;
            }
        }

        public float TopInPixel
        {
            get
            {
                return _top_pix;
            }
            set
            {
                _top_pix = value;
            }
        }

        public double LeftOffset
        {
            get
            {
                return _leftOffset;
            }
            set
            {
                _leftOffset = value;
            }
        }

        public double RightOffset
        {
            get
            {
                return _rightOffset;
            }
            set
            {
                _rightOffset = value;
            }
        }

        public double TopOffset
        {
            get
            {
                return _topOffset;
            }
            set
            {
                _topOffset = value;
            }
        }

        public double BottomOffset
        {
            get
            {
                return _bottomOffset;
            }
            set
            {
                _bottomOffset = value;
            }
        }

        public int Left_New
        {
            get
            {
                return _left_New;
            }
            set
            {
                _left_New = value;
            }
        }

        public int Top_New
        {
            get
            {
                return _top_New;
            }
            set
            {
                _top_New = value;
            }
        }

        public int Right_New
        {
            get
            {
                return _right_New;
            }
            set
            {
                _right_New = value;
            }
        }

        public int Bottom_New
        {
            get
            {
                return _bottom_New;
            }
            set
            {
                _bottom_New = value;
            }
        }

        /// <summary>
        /// Adds each fraction back to its index before subtracting: left 2 with offset 0.5 and
        /// right 5 with offset 0.25 give 5.25 - 2.5 = 2.75.
        /// </summary>
        public double Width_New
        {
            get
            {
                return _right_New + _rightOffset - (_left_New + _leftOffset);
            }
        }

        /// <summary>
        /// Same sum as Width_New on the row side: (Bottom_New + BottomOffset) - (Top_New +
        /// TopOffset).
        /// </summary>
        public double Height_New
        {
            get
            {
                return _bottom_New + _bottomOffset - (_top_New + _topOffset);
            }
        }

        /// <summary>
        /// Left position of the shape in excel. Left value measured in points.
        /// </summary>
        public double Left
        {
            get { return this._left; }
            set { this._left = value; }
        }

        /// <summary>
        /// Top position of the shape in excel. Top value measured in points.
        /// </summary>
        public double Top
        {
            get { return this._top; }
            set { this._top = value; }
        }

        /// <summary>
        /// Right position of the shape in excel. Right value measured in points.
        /// </summary>
        public double Right
        {
            get { return this._right; }
            set { this._right = value; }
        }

        /// <summary>
        /// Bottom position of the shape in excel. Bottom value measured in points.
        /// </summary>
        public double Bottom
        {
            get { return this._bottom; }
            set { this._bottom = value; }
        }

        /// <summary>
        /// Width of the shape in Excel. Width value measured in points.
        /// </summary>
        public double Width
        {
            // Derived on each read, not stored; a Right below Left gives a negative width.
            get { return this._right - this._left; }
        }

        public bool Visibility
        {
            get { return _visibility; }
            set { _visibility = value; }
        }

        public bool ColumnHidden
        {
            get { return _columnHidden; }
            set { _columnHidden = value; }
        }

        public bool RowHidden
        {
            get { return _rowHidden; }
            set { _rowHidden = value; }
        }

        /// <summary>
        /// Height of the shape in Excel. Height value measured in points.
        /// </summary>
        public double Height
        {
            get { return this._bottom - this._top; }
        }

        public byte[] ImageData
        {
            get { return this._imageData; }
            set { this._imageData = value; }
        }

        public int RotateAngle
        {
            get { return _rotateAngle; }
            set { _rotateAngle = value; }
        }

        public ShapeType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public DrawingTextHorizontalAlignment TextHorizontalAlignment
        {
            get { return _ForeHAlignment; }
            set { _ForeHAlignment = value; }
        }

        public DrawingTextVerticalAlignment TextVerticalAlignment
        {
            get { return _ForeVAlignment; }
            set { _ForeVAlignment = value; }
        }

        public DrawingTextRotation TextRotation
        {
            get { return _ForeRotation; }
            set { _ForeRotation = value; }
        }

        public bool IsLinePropertiesSet
        {
            get { return _lineSet; }
            internal set { _lineSet = value; }
        }

        /// <summary>
        /// object will be printed or not
        /// </summary>
        public bool PrintObject
        {
            get { return _printObject; }
            set { _printObject = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int FillToTop
        {
            get { return _fillToTop; }
            set { _fillToTop = value; }
        }

        public int FillToLeft
        {
            get { return _fillToLeft; }
            set { _fillToLeft = value; }
        }

        public int FillToBottom
        {
            get { return _fillToBottom; }
            set { _fillToBottom = value; }
        }

        public int FillToRight
        {
            get { return _fillToRight; }
            set { _fillToRight = value; }
        }

        public bool Locked
        {
            get { return this._locked; }
            set { this._locked = value; }
        }

        /// <summary>
        /// To make sure that chart object ids will be compared with chart object's displayed shape ids while loading and save
        /// </summary>
        public bool EqualsChartObjectId(int objId)
        {
            return this.MatchesObjectId(objId);
        }

        /// <summary>
        /// Tries two forms of the id. First it compares the low 8 bits, so _id 0x405 matches 5.
        /// Then it takes the low 12 bits and removes ROOT_SPGR_ID only when they are strictly above
        /// it, so _id 0x50A gives 0x50A - 0x400 = 266, while _id 0x400 stays 1024. Bits above the
        /// low 12 are ignored in both tests.
        /// </summary>
        private bool MatchesObjectId(int id)
        {
            int num = this._id & 0xFF;

            if (num == id)
            {
                return true;
            }

            num = this._id & 0xFFF;

            // The test is strictly greater, so an id whose low 12 bits are exactly 0x400 is
            // compared unreduced.
            if (num > ROOT_SPGR_ID)
            {
                num -= ROOT_SPGR_ID;
            }

            if (num == id)
            {
                return true;
            }

            return false;
        }

        public bool IsChartShape
        {
            get { return _isChartShape; }
            set { _isChartShape = value; }
        }

        public bool BelongInChartSheet
        {
            get { return _belongInChartSheet; }
            set { _belongInChartSheet = value; }
        }

        /// <summary>
        /// To make sure that camera object ids will be compared with graphic object's displayed shape ids while loading and save
        /// Internal usage only
        /// </summary>
		public bool EqualsCameraObjectId(int objId)
        {
            // Same test as EqualsChartObjectId, through MatchesObjectId.
            return this.MatchesObjectId(objId);
        }
        /// <summary>
        /// Camera Data
        /// </summary>
        public byte[] FormulaData
        {
            get { return _formulaData; }
            set { _formulaData = value; }
        }

        public bool ConvertedFromImageCellType { get; set; } = false;
        public int ImageCellTypeRow { get; set; } = 0;
        public int ImageCellTypeColumn { get; set; } = 0;
        public int ImageCellTypeSheetIndex { get; set; } = 0;

        public ExcelShape()
        {
        }

        /// <summary>
        /// Sets only the point edges; the _New fields, offsets and pixel edges stay at 0.
        /// </summary>
        public ExcelShape(double left, double top, double right, double bottom)
        {
            this._left = left;
            this._top = top;
            this._right = right;
            this._bottom = bottom;
        }

        public int GetObjectId()
        {
            // No masking is applied: _id 0x403 gives 3, and the default _id of 0 gives -1024.
            return this._id - ROOT_SPGR_ID;
        }

        /// <summary>
        /// Sets the base byte array; on an ExcelPictShape this is not the ImageData property that
        /// the subclass declares.
        /// </summary>
        public void SetImageData(byte[] imageData)
        {
            this._imageData = imageData;
        }

        /// <summary>
        /// Arrowhead codes _b, _c and _f become ArrowAnchor, _d becomes DiamondAnchor and _e
        /// becomes RoundAnchor; every other code, including _a, becomes Flat.
        /// </summary>
        private LineCap ToLineCap(ArrowheadType arrowhead)
        {
            LineCap lineCap = LineCap.Flat;

            switch (arrowhead)
            {
                case ArrowheadType._b:
                case ArrowheadType._c:
                case ArrowheadType._f: lineCap = LineCap.ArrowAnchor; break;
                case ArrowheadType._d: lineCap = LineCap.DiamondAnchor; break;
                case ArrowheadType._e: lineCap = LineCap.RoundAnchor; break;
            }

            return lineCap;
        }

        /// <summary>
        /// Reverse of ToLineCap. Round and RoundAnchor give _e, DiamondAnchor gives _d and
        /// ArrowAnchor gives _b. Every other cap, such as Flat, Square or Triangle, gives _a.
        /// </summary>
        private ArrowheadType ToArrowhead(LineCap lineCap)
        {
            ArrowheadType arrowhead = ArrowheadType._a;

            switch (lineCap)
            {
                case LineCap.Round:
                case LineCap.RoundAnchor: arrowhead = ArrowheadType._e; break;
                case LineCap.DiamondAnchor: arrowhead = ArrowheadType._d; break;
                case LineCap.ArrowAnchor: arrowhead = ArrowheadType._b; break;
            }

            return arrowhead;
        }
    }

    /// <summary>
    /// Picture shape that adds a cell-anchored box (column and row indices with separate offsets),
    /// move-with-cells and size-with-cells flags, a formula, a Blip and a VML image data object.
    /// Locked, PrintObject and ImageData here declare new members with their own fields that hide
    /// the ExcelShape ones of the same name. A reference typed as ExcelShape therefore reads the
    /// base values, and those change independently.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class ExcelPictShape : ExcelShape
    {
        string _formula = null;
        FarPoint.Excel.EntityClassLibrary.DrawingVML.CT_ImageData _imageData = null;

        Blip _blip;
        
        double _rightOffSet = 0.0;
        double _leftOffSet = 0.0;
        double _botomOffSet = 0.0;
        double _topOffSet = 0.0;

        int _leftColumn = 0;
        int _rightColumn = 0;
        int _topRow = 0;
        int _bottomRow = 0;

        /// <summary>
        /// Both flags start as true.
        /// </summary>
        bool _moveWithCell = true;
        //Define whether the shape should be sized with cells
        bool _sizeWithCell = true;
        bool _printObject = true;
        bool _locked = true;

        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        public bool MoveWithCells
        {
            get { return _moveWithCell; }
            set { _moveWithCell = value; }
        }

        public bool SizeWithCells
        {
            get { return _sizeWithCell; }
            set { _sizeWithCell = value; }
        }

        public bool PrintObject
        {
            get { return _printObject; }
            set { _printObject = value; }
        }

        /// <summary>
        /// right offset in pt
        /// </summary>
        public double RightOffSet
        {
            get { return _rightOffSet; }
            set { _rightOffSet = value; }
        }

        /// <summary>
        /// left in pt
        /// </summary>
        public double LeftOffSet
        {
            get { return _leftOffSet; }
            set { _leftOffSet = value; }
        }

        /// <summary>
        /// botoom in pt
        /// </summary>
        public double BotomOffSet
        {
            get { return _botomOffSet; }
            set { _botomOffSet = value; }
        }

        /// <summary>
        /// Topoffset in pt
        /// </summary>
        public double TopOffSet
        {
            get { return _topOffSet; }
            set { _topOffSet = value; }
        }

        public int LeftColumn
        {
            get { return _leftColumn; }
            set { _leftColumn = value; }
        }

        public int RightColumn
        {
            get { return _rightColumn; }
            set { _rightColumn = value; }
        }

        public int TopRow
        {
            get { return _topRow; }
            set { _topRow = value; }
        }

        public int BottomRow
        {
            get { return _bottomRow; }
            set { _bottomRow = value; }
        }

        [CLSCompliant(false)]
        public Blip Blip
        {
            get { return _blip; }
            set { _blip = value; }
        }

        [CLSCompliant(false)]
        public FarPoint.Excel.EntityClassLibrary.DrawingVML.CT_ImageData ImageData
        {
            get { return _imageData; }
            set { _imageData = value; }
        }

        public string Formula
        {
            get { return this._formula; }
            set { this._formula = value; }
        }

        public ExcelPictShape()
        {
        }

        /// <summary>
        /// Builds the VML image data from the blip: a blip with Id 3 gives relid "rId3" and an
        /// empty title. With a null blip, ImageData and Blip stay null and only the formula is
        /// stored.
        /// </summary>
        [CLSCompliant(false)]
        public ExcelPictShape(string formula, Blip blip)
        {
            this._formula = formula;

            if (blip != null)
            {
                _imageData = new FarPoint.Excel.EntityClassLibrary.DrawingVML.CT_ImageData();
                _imageData.relid = "rId" + blip.Id;
                _imageData.title = "";
                if (blip != null) _blip = blip;
            }
        }

        /// <summary>
        /// Creates a picture shape positioned from the anchor of the VML client data.
        /// </summary>
        [CLSCompliant(false)]
        public ExcelPictShape(string formula, JalneFenRead spread, short sheetIndex,FarPoint.Excel.EntityClassLibrary.DrawingVML.CT_ClientData ct_clientData)
        {
            this._formula = formula;

            // ItemsElementName and Items are parallel arrays, so the position of the Anchor name
            // gives the index of its string in Items. A null name array, no Anchor entry, or fewer
            // than eight comma-separated values leave every position at its default of 0.
            if (ct_clientData.ItemsElementName != null)
            {
                System.Collections.ArrayList al = new System.Collections.ArrayList(ct_clientData.ItemsElementName);
                int index = al.IndexOf(FarPoint.Excel.EntityClassLibrary.DrawingVML.ItemsChoiceType8.Anchor);

                if (index != -1)
                {
                    // The item is cast straight to string and split on commas without trimming;
                    // int.TryParse with its default style still accepts spaces around each number.
                    string anchorString = (string)ct_clientData.Items[index];
                    string[] anchorValues = anchorString.Split(',');

                    if (anchorValues != null && anchorValues.Length >= 8)
                    {
                        // Anchor fields come in this order: left column, left offset, top row, top
                        // offset, right column, right offset, bottom row, bottom offset. A field
                        // that does not parse becomes 0 rather than throwing.
                        int.TryParse(anchorValues[0], out int leftColumn);
                        int.TryParse(anchorValues[1], out int leftOffset);
                        int.TryParse(anchorValues[2], out int topRow);
                        int.TryParse(anchorValues[3], out int topOffset);
                        int.TryParse(anchorValues[4], out int rightColumn);
                        int.TryParse(anchorValues[5], out int rightOffset);
                        int.TryParse(anchorValues[6], out int bottomRow);
                        int.TryParse(anchorValues[7], out int bottomOffset);

                        double win_left = 0;
                        double win_right = 0;
                        double win_top = 0;
                        double win_bottom = 0;

                        double cmp_left = 0;
                        double cmp_right = 0;
                        double cmp_top = 0;
                        double cmp_bottom = 0;

                        // Both casts use as. A spread that does not implement ISupportedProduct is
                        // treated as not Win, and one that is not a JalneFenXml2 gets no computed
                        // positions.
                        ISupportedProduct sp = spread as ISupportedProduct;

                        bool isWin = sp != null && sp.Product == SupportedProduct.SpreadWin;
                        JalneFenXml2 spread_x = spread as JalneFenXml2;

                        // Without JalneFenXml2 no positions can be computed, so the non-Win path
                        // assigns zero to all four edges.
                        if (spread_x != null)
                        {
                            if (isWin)
                            {
                                // The last argument is false for column values and true for row
                                // values; each call takes an index together with its offset.
                                win_left = spread_x.ExcelGetBasedIndexPosition(sheetIndex, leftColumn, leftOffset, false);
                                win_top = spread_x.ExcelGetBasedIndexPosition(sheetIndex, topRow, topOffset, true);
                                win_right = spread_x.ExcelGetBasedIndexPosition(sheetIndex, rightColumn, rightOffset, false);
                                win_bottom = spread_x.ExcelGetBasedIndexPosition(sheetIndex, bottomRow, bottomOffset, true);
                            }
                            else
                            {
                                cmp_left = spread_x.ExcelGetBasedIndexPosition(sheetIndex, leftColumn, leftOffset, false);
                                cmp_top = spread_x.ExcelGetBasedIndexPosition(sheetIndex, topRow, topOffset, true);
                                cmp_right = spread_x.ExcelGetBasedIndexPosition(sheetIndex, rightColumn, rightOffset, false);
                                cmp_bottom = spread_x.ExcelGetBasedIndexPosition(sheetIndex, bottomRow, bottomOffset, true);
                            }
                        }

                        if (isWin)
                        {
                            // The cell indices are kept here, each offset as the computed position
                            // minus its index: a position of 3.25 at index 3 gives 0.25.
                            Top_New = topRow;
                            Left_New = leftColumn;
                            Bottom_New = bottomRow;
                            Right_New = rightColumn;
                            TopOffset = win_top - topRow;
                            LeftOffset = win_left - leftColumn;
                            BottomOffset = win_bottom - bottomRow;
                            RightOffset = win_right - rightColumn;
                        }
                        else
                        {
                            // Non-Win products store the computed positions directly as the point
                            // edges and leave the _New fields and offsets at 0.
                            this.Top = cmp_top;
                            this.Left = cmp_left;
                            this.Bottom = cmp_bottom;
                            this.Right = cmp_right;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Note shape that adds the cell it belongs to and whether it is shown; Row, Column and Show
    /// start at 0, 0 and false.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class ExcelNoteShape : ExcelShape
    {
        int _row = 0;
        int _column = 0;
        bool _show = false;

        public bool Show
        {
            get { return _show; }
            set { _show = value; }
        }

        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }

        public int Column
        {
            get { return _column; }
            set { _column = value; }
        }

        public ExcelNoteShape()
        {
        }
    }

    /// <summary>
    /// Chart shape. ChartName is another name for the inherited Name, so setting either one changes
    /// both. ZIndex is stored separately and starts at 0.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class ExcelChartShape : ExcelShape
    {
        int zindex;

        public string ChartName
        {
            get { return Name; }
            set { Name = value; }
        }

        public int ZIndex
        {
            get { return this.zindex; }
            set { this.zindex = value; }
        }

        public ExcelChartShape()
        {
        }
    }
}

/// <summary>
/// Pairs a resolved Color with a raw encoded value. SetRawValue stores the value and takes its kind
/// from the top byte, and ResolveColor then turns the value into a Color according to that kind.
/// The raw value must therefore be set before resolving, or the kind and zero value from the
/// constructor are used. SetColor replaces the color at any time without touching the raw value or
/// kind.
/// </summary>
class ShapeColor
{
    /// <summary>
    /// DARKEN_FLAG and LIGHTEN_FLAG are bits 8 and 9, which lie inside INDEX_MASK, so an index read
    /// with INDEX_MASK includes them when they are set.
    /// </summary>
    private const uint KIND_MASK = 0xff000000;
    private const int KIND_SHIFT = 0x18;
    private const int DARKEN_FLAG = 0x100;
    private const int LIGHTEN_FLAG = 0x200;
    private const int THIRD_BYTE_MASK = 0xff0000;
    private const int THIRD_BYTE_SHIFT = 0x10;
    private const int INDEX_MASK = 0xffffff;

    private int _rawValue;
    private Color _color;
    private ColorKind _kind;

    public ShapeColor(Color color)
    {
        this._color = color;

        // The kind starts as ColorKind._a and the raw value as 0 until SetRawValue runs;
        // ResolveColor reads only these two and never the color passed here.
        this._kind = ColorKind._a;

        this._rawValue = 0;
    }

    /// <summary>
    /// Packs red into the low byte, green into the next and blue into the third, so (0x12, 0x34,
    /// 0x56) gives 0x563412. Alpha is left out, and a color equal to Color.Empty gives -1.
    /// </summary>
    internal int ToRgb()
    {
        if (Color.Empty != this._color)
        {
            int num = 0;

            num += this._color.R;
            num += this._color.G << 8;
            num += this._color.B << ShapeColor.THIRD_BYTE_SHIFT;
            return num;
        }
        return -1;
    }

    internal void SetRawValue(int i)
    {
        this._rawValue = i;

        // KIND_MASK is unsigned, so the & runs in 64-bit arithmetic and the shift yields the top
        // byte as 0 to 255 even when i is negative; 0x08000005 gives kind 8. A top byte that
        // matches no ColorKind member is still stored, and ResolveColor then leaves the color
        // unchanged.
        int num = (int)((KIND_MASK & i) >> KIND_SHIFT);

        this._kind = (ColorKind)num;
    }

    public Color GetColor()
    {
        return this._color;
    }

    /// <summary>
    /// Does not update the raw value or kind, so a later ResolveColor can overwrite a color set
    /// here.
    /// </summary>
    public void SetColor(Color color)
    {
        this._color = color;
    }

    /// <summary>
    /// Non-grayscale form; only kind _e resolves differently between the two overloads.
    /// </summary>
    internal void ResolveColor(byte[,] pic)
    {
        this.ResolveColor(pic, false);
    }

    internal void ResolveColor(byte[,] pic, bool isGrayScale)
    {
        // Kind value 0 means the low three bytes are red, green and blue, the reverse of ToRgb:
        // 0x563412 resolves to (0x12, 0x34, 0x56) with full alpha.
        if (this._kind == 0)
        {
            int rp = this._rawValue & 0xff;
            int gp = (this._rawValue & 0xff00) >> 8;
            int bp = (this._rawValue & THIRD_BYTE_MASK) >> ShapeColor.THIRD_BYTE_SHIFT;

            SetColor(Color.FromArgb(rp, gp, bp));
        }
        else if (ColorKind._b == this._kind)
        {
            // The low 24 bits are an index that Utilities.ColorFromIndex looks up in the pic table.
            int np = ShapeColor.INDEX_MASK & this._rawValue;

            SetColor(Utilities.ColorFromIndex(np, 0xff, pic));
        }
        else if (ColorKind._e == this._kind)
        {
            // Same lookup as kind _b, but an empty result is replaced by white in grayscale mode
            // and by black otherwise.
            int np = ShapeColor.INDEX_MASK & this._rawValue;
            Color c = Utilities.ColorFromIndex(np, 0xff, pic);

            if (isGrayScale)
            {
                SetColor(c.IsEmpty ? Color.White : c);
            }
            else
            {
                SetColor(c.IsEmpty ? Color.Black : c);
            }
        }
        else if (ColorKind._f == this._kind)
        {
            // Only index 1 (black) and index 0x11 (white) are resolved here. Any other index,
            // including one carrying the DARKEN_FLAG or LIGHTEN_FLAG bits, leaves the color as it
            // was.
            int np = ShapeColor.INDEX_MASK & this._rawValue;

            if (np == 1)
            {
                SetColor(Color.Black);
            }
            else if (np == 0x11)
            {
                SetColor(Color.White);
            }
        }
    }

    /// <summary>
    /// Resolves first. Then, for kind _f alone, it replaces the result with a shade of orgnColor
    /// rather than of the resolved color, with the third byte (0 to 255) setting the amount.
    /// </summary>
    internal void ResolveShadedColor(byte[,] pic, Color orgnColor, bool isGrayScale)
    {
        if (isGrayScale)
        {
            ResolveColor(pic, true);
        }
        else
        {
            ResolveColor(pic);
        }

        if (ColorKind._f == this._kind)
        {
            int num = (THIRD_BYTE_MASK & this._rawValue) >> ShapeColor.THIRD_BYTE_SHIFT;

            // DARKEN_FLAG is tested first, so when both flags are set the color is darkened. Dark
            // gets 1 - num/255: num 0 gives 1 and num 255 gives 0.
            if (ShapeColor.DARKEN_FLAG == (ShapeColor.DARKEN_FLAG & this._rawValue))
            {
                SetColor(System.Windows.Forms.ControlPaint.Dark(orgnColor, (1.0f - num / 255.0f)));
            }
            else if (ShapeColor.LIGHTEN_FLAG == (ShapeColor.LIGHTEN_FLAG & this._rawValue))
            {
                // Light gets 2 - 2*num/255: num 0 gives 2, num 128 about 0.996 and num 255 gives
                // 0. With neither flag set, the color from ResolveColor stays.
                SetColor(System.Windows.Forms.ControlPaint.Light(orgnColor, (2.0f - 2.0f * (num / 255.0f))));
            }
        }
    }
}
