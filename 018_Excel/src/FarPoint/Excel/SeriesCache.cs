/*
 * Chart series data and formatting are held here in three mutable classes. CellTextLayout stores
 * the alignment, indent and rotation of a cell's text. SeriesCache holds one series: its values,
 * categories, bubble sizes, names, int-keyed stock-chart data, label options, and histogram and
 * box-and-whisker settings. CopyStyleFrom carries group-level style from one series to another.
 * Pattern holds fill, border and marker formatting. When its internal colorStyle, styleEntry and
 * officeStyleSheet fields are set, Pattern also builds a fill for each point by briefly rewriting
 * the shared style entry, asking ChartAxisBuilder for a fill, and then restoring the entry.
 */
#region Using

using FarPoint.Excel.EntityClassLibrary.DrawingEx;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Serialization;
using CT_ErrBars = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars;
using CT_OfficeStyleSheet = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet;
using CT_ColorStyle = FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_ColorStyle;
using CT_StyleEntry = FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_StyleEntry;
using ST_SchemeColorVal = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_SchemeColorVal;
using CT_Percentage = FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Percentage;
using CT_PositiveFixedPercentage = FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_PositiveFixedPercentage;

#endregion //Using

/// <summary>
/// Both alignments start as Center, while the indent and the rotation start at 0.
/// </summary>
internal class CellTextLayout
{
    #region Constructors

    public CellTextLayout() { }

    #endregion //Constructors

    #region Properties

    public FarPoint.Excel.HorizontalAlignment HorizontalCellAlign
    {
        get { return _horizontalAlign; }
        set { _horizontalAlign = value; }
    }

    public FarPoint.Excel.VerticalAlignment VerticalCellAlign
    {
        get { return _verticalAlign; }
        set { _verticalAlign = value; }
    }
    public int TextIndent
    {
        get { return this._textIndent; }
        set { this._textIndent = value; }
    }
    /// <summary>
    /// The setter accepts 0 through 180 inclusive. Any other value, such as -1 or 181, throws
    /// ArgumentOutOfRangeException with a resource message, and the stored angle stays unchanged.
    /// </summary>
    public int TextRotationAngle
    {
     get { return this._textRotationAngle; }
     set
        {
            if (value < 0 || value > 180)
                throw new ArgumentOutOfRangeException("value", FarPoint.Excel.PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfRangeFrom0To180"));
            this._textRotationAngle = value;
        }
 }

    #endregion Properties

    #region Fields
    // Declare member.
    FarPoint.Excel.HorizontalAlignment _horizontalAlign = FarPoint.Excel.HorizontalAlignment.Center;
    FarPoint.Excel.VerticalAlignment _verticalAlign = FarPoint.Excel.VerticalAlignment.Center;
    private int _textIndent;
    private int _textRotationAngle;
    #endregion  Field
}
namespace FarPoint.Excel
{
    /// <summary>
    /// SeriesCache is a plain property bag for one chart series. Apart from CopyStyleFrom and the
    /// lazily created collections, each property simply reads or writes its field. Counts,
    /// formulas, readers and lists are stored separately, and nothing here keeps them consistent
    /// with each other.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SeriesCache
    {
          #region Constructors

        public SeriesCache() { }


        #endregion //Constructors

        #region Methods
        /// <summary>
        /// This copies axis ids, series type and chart-group settings (percent, gaps, overlap, vary
        /// colors, drop and high lines, up/down bars) from sc. Data, names, labels and histogram
        /// settings are left alone. Object-typed values are assigned as they are, not cloned here.
        /// The series pattern is handled differently depending on whether this series already has
        /// one.
        /// </summary>
        internal void CopyStyleFrom(SeriesCache sc)
        {
            _xAxisId = sc.XAxisID;
            _yAxisId = sc.YAxisID;
            _seriesType = sc.SeriesType;
            _percent = sc.Percent;
            _gapDepth = sc.GapDepth;
            _gapWidth = sc.GapWidth;
            _pcOverlap = sc.PcOverlap;
            _varyColors = sc.VaryColors;
            _dropLine = sc.DropLine;
            _dropLineBorder = sc.DropLineBorder;
            _upBarInfo = sc.UpBarInfo;
            _downBarInfo = sc.DownBarInfo;
            _highLine = sc.HighLine;
            _highBorderLine = sc.HighBorderLine;
            // The check reads the field, not the lazy getter, so null here means this series has
            // no pattern of its own. In that case it adopts sc's Pattern instance itself, and
            // later edits through either series show on both. Reading sc.SeriesPattern creates an
            // empty Pattern on sc if sc had none.
            if (_seriesPattern == null)
                _seriesPattern = sc.SeriesPattern;
            else
            {
                // These scalar pattern settings always overwrite this series' values.
                _seriesPattern.IsLinePattern = sc.SeriesPattern.IsLinePattern;
                _seriesPattern.PieHoleSize = sc.SeriesPattern.PieHoleSize;
                _seriesPattern.StartAngle = sc.SeriesPattern.StartAngle;
                _seriesPattern.BubbleSize = sc.SeriesPattern.BubbleSize;
                _seriesPattern.FInvertNeg = sc.SeriesPattern.FInvertNeg;
                _seriesPattern.SizeRepresentArea = sc.SeriesPattern.SizeRepresentArea;

                // Border and fill keep this series' own objects and take sc's only to fill a gap.
                if (_seriesPattern.Border == null)
                    _seriesPattern.Border = sc.SeriesPattern.Border;
                if (_seriesPattern.Fill == null)
                    _seriesPattern.Fill = sc.SeriesPattern.Fill;

                // This runs after the border gap is filled, so a border inherited from sc also
                // counts. For example, ScatterLine with a border whose Style is LineStyle.None
                // becomes Scatter. When the pattern was adopted whole in the branch above, this
                // check does not run.
                if (_seriesType == SeriesType.ScatterLine && _seriesPattern.Border != null && _seriesPattern.Border.Style == LineStyle.None)
                    _seriesType = SeriesType.Scatter;

                // Marker size and type are copied only when this pattern's marker format is
                // automatic. Marker fill and border, as above, only fill nulls.
                if (_seriesPattern.AutoMarkerFormat)
                {
                    _seriesPattern.MarkSize = sc.SeriesPattern.MarkSize;
                    _seriesPattern.LineMarker = sc.SeriesPattern.LineMarker;
                    if (_seriesPattern.MarkerFill == null)
                        _seriesPattern.MarkerFill = sc.SeriesPattern.MarkerFill;
                    if (_seriesPattern.MarkerBorder == null)
                        _seriesPattern.MarkerBorder = sc.SeriesPattern.MarkerBorder;
                }
            }

        }
        #endregion Method

        #region Member Properties

        public LabelOption LabelOption
        {
            get { return _labelOption; }
            set { _labelOption = value; }
        }

        public TextVerticalType LabelTextDirection
        {
            get { return _labelTextDirection; }
            set { _labelTextDirection = value; }
        }

        public int LabelTextRotationAngle
        {
            get { return _labelTextRotationAngle; }
            set { _labelTextRotationAngle = value; }
        }

        public int LabelNumberFormatID
        {
            get { return _labelNumberFormatId; }
            set { _labelNumberFormatId = value; }
        }

        public string LabelNumberFormat
        {
            get { return _labelNumberFormat; }
            set { _labelNumberFormat = value; }
        }

        /// <summary>
        /// The array is kept as it is given; nothing here copies it or checks it for null.
        /// </summary>
        public CT_ErrBars[] ErrorBars
        {
            get { return _errorBars; }
            set { _errorBars = value;}
        }

        public bool IsAutoSeries
        {
            get { return _isAutoSeries; }
            set { _isAutoSeries = value; }
        }

        public bool ChartSeries
        {
            get { return _chartSeries; }
            set { _chartSeries = value; }
        }

        public bool CustomSeries
        {
            get { return _customSeries; }
            set { _customSeries = value; }
        }

        public bool Show3D
        {
            get { return _show3D; }
            set { _show3D = value; }
        }

        public bool Vertical
        {
            get { return _vertical; }
            set { _vertical = value; } // true:vertical, false:hortical
        }

        public bool VaryColors
        {
            get { return _varyColors; }
            set { _varyColors = value; }
        }

        public bool IsFirstSeries
        {
            get { return _isFirstSeries; }
            set { _isFirstSeries = value; }
        }

        public bool Percent
        {
            get { return _percent; }
            set { _percent = value; }
        }

        public bool ShowValuesOnLabels
        {
            get { return _showValuesOnLabels; }
            set { _showValuesOnLabels = value; }
        }

        public bool ShowPercentageOnLabels
        {
            get { return _showPercentageOnLabels; }
            set { _showPercentageOnLabels = value; }
        }

        public bool ShowCatogryNameOnLabels
        {
            get { return _showCategoryNameOnLabels; }
            set { _showCategoryNameOnLabels = value; }
        }

        public bool ShowSeriesNameOnLabels
        {
            get { return _showSeriesNameOnLabels; }
            set { _showSeriesNameOnLabels = value; }
        }

        public bool ShowBubbleSize
        {
            get { return _showBubbleSize; }
            set { _showBubbleSize = value; }
        }

        public string LabelSeparator
        {
            get { return _labelSeparator; }
            set { _labelSeparator = value; }
        }
        /// <summary>
        /// Series Overlap, used for bar series done due to user specified PcOverlap.
        /// </summary>
        public float PcOverlap
        {
            get { return _pcOverlap; }
            set { _pcOverlap = value; }
        }
        //ST_GapAmount  
        public float GapWidth
        {
            get { return _gapWidth; }
            set { _gapWidth = value; }
        }

        public float GapDepth
        {
            get { return _gapDepth; }
            set { _gapDepth = value; }
        }

        public bool DropLine
        {
            get { return _dropLine; }
            set { _dropLine = value; }
        }

        public BorderLine DropLineBorder
        {
            get { return _dropLineBorder; }
            set { _dropLineBorder = value; }
        }

        public bool HighLine
        {
            get { return _highLine; }
            set { _highLine = value; }
        }

        public BorderLine HighBorderLine
        {
            get { return _highBorderLine; }
            set { _highBorderLine = value; }
        }

        /// <summary>
        /// CopyStyleFrom copies both axis ids, so series styled from another series share its axes.
        /// </summary>
        public int YAxisID
        {
            get { return _yAxisId; }
            set { _yAxisId = value; }
        }

        public int XAxisID
        {
            get { return _xAxisId; }
            set { _xAxisId = value; }
        }

        /// <summary>
        /// Starts at -1 (see the field) rather than 0.
        /// </summary>
        public int SeriesIndex
        {
            get { return _seriesIndex; }
            set { _seriesIndex = value; }
        }

        public short SeriesTypeIndex
        {
            get { return _seriesTypeIndex; }
            set { _seriesTypeIndex = value; }
        }

        public BarShape BarShape
        {
            get { return _barShape; }
            set { _barShape=value; }
        }

        public SeriesType SeriesType
        {
            get { return _seriesType; }
            set { _seriesType = value; }
        }

        // Series name
        public bool SeriesNameSpecified
        {
            get { return _seriesNameSpecified; }
            set { _seriesNameSpecified = value; }
        }

        public string SeriesName
        {
            get { return _seriesName; }
            set { _seriesName = value; }
        }

        public string SeriesNameFormula
        {
            get { return _seriesNameFormula; }
            set { _seriesNameFormula = value; }
        }

        /// <summary>
        /// The reader is only stored. This class never reads from it, rewinds it or disposes it, so
        /// whoever supplied it still owns its lifetime.
        /// </summary>
        public BinaryReader SeiresNameReader
        {
            get { return _seriesNameReader; }
            set { _seriesNameReader = value; }
        }
        
        public string NumberFormat
        {
            get { return _numberFormat; }
            set { _numberFormat = value; }
        }

        // Value
        public int ValueCount
        {
            get { return _valueCount; }
            set { _valueCount = value; }
        }

        public BinaryReader ValueReader
        {
            get { return _valueReader; }
            set { _valueReader = value; }
        }

        public string ValueFormula
        {
            get { return _valueFormula; }
            set { _valueFormula = value; }
        }

        /// <summary>
        /// On first read this creates an empty list, so callers can Add without a null check.
        /// Setting null only makes the next read create a fresh empty list.
        /// </summary>
        public List<double> ValueList
        {
            get
            {
                if (_valueList == null)
                    _valueList = new List<double>();
                return _valueList;
            }
            set { _valueList = value; }
        }

        // Series name ~ stock chart
        public Dictionary<int, string> StockSeriesName
        {
            // Each stock-chart dictionary is created lazily on its own first read, so reading one
            // does not create the others. The int keys are not checked against each other or
            // against any count here.
            get{
                if (_stockSeriesName == null)
                    _stockSeriesName = new Dictionary<int, string>();
                return _stockSeriesName; 
            }
            set{ _stockSeriesName = value; }
        }

        public Dictionary<int, BinaryReader> StockSeriesNameReader
        {
            get{
                if (_stockSeriesNameReader == null)
                    _stockSeriesNameReader = new Dictionary<int, BinaryReader>();
                return _stockSeriesNameReader; 
            }
            set{ _stockSeriesNameReader = value;}
        }

        public Dictionary<int, string> StockSeriesNameFormula
        {
            get {
                if (_stockSeriesNameFormula == null)
                    _stockSeriesNameFormula = new Dictionary<int, string>();
                return _stockSeriesNameFormula; 
            }
            set { _stockSeriesNameFormula = value; }
        }

        // Value ~ Stock chart
        public Dictionary<int, BinaryReader> StockValueReader
        {
            get{
                if (_stockValueReader == null)
                    _stockValueReader = new Dictionary<int, BinaryReader>();
                return _stockValueReader; 
            }
            set{ _stockValueReader = value; }
        }

        /// <summary>
        /// Counts stored per key here are independent of the list lengths kept in StockValueList.
        /// </summary>
        public Dictionary<int, int> StockValueCountList
        {
            get{
                if (_stockValueCountList == null)
                    _stockValueCountList = new Dictionary<int, int>();
                return _stockValueCountList; 
            }
            set{ _stockValueCountList = value; }
        }

        public Dictionary<int, List<double>> StockValueList
        {
            get{
                if (_stockValueList == null)
                    _stockValueList = new Dictionary<int, List<double>>();
                return _stockValueList; 
            }
            set{ _stockValueList = value; }
        }

        public Dictionary<int, CT_ErrBars> StockErrorBars
        {
            get{
                if (_stockErrorBars == null)
                    _stockErrorBars = new Dictionary<int, CT_ErrBars>();
                return _stockErrorBars; 
            }
            set{ _stockErrorBars = value; }
        }


        public Dictionary<int, string> StockValueFormula
        {
            get{
                if (_stockValueFormula == null)
                    _stockValueFormula = new Dictionary<int, string>();
                return _stockValueFormula; 
            }
            set{ _stockValueFormula = value; }
        }

        // Categories
        public int CategoryCount
        {
            get { return _categoryCount; }
            set { _categoryCount = value; }
        }

        public string CategotyFormula
        {
            get { return _categoryFormula; }
            set { _categoryFormula = value; }
        }

        public BinaryReader CategoryReader
        {
            get { return _categoryReader; }
            set { _categoryReader = value; }
        }

        /// <summary>
        /// The string, nested and double category stores are three independent lazy lists, and
        /// CategoryCount is not derived from any of them.
        /// </summary>
        public List<String> CategoryValueList
        {
            get
            {
                if (_categoryValueList == null)
                    _categoryValueList = new List<string>();
                return _categoryValueList;
            }
            set { _categoryValueList = value; }
        }
        //
        public List<IList<String>> CategoryCollectionValueList
        {
            // Every inner IList is stored as given; only the outer list is created lazily.
            get
            {
                if (_categoryCollectionValueList == null)
                    _categoryCollectionValueList = new List<IList<string>>();
                return _categoryCollectionValueList;
            }
            set { _categoryCollectionValueList = value; }
        }

        public List<double> CategoryDoubleList
        {
            get
            {
                if (_categoryDoubleList == null)
                    _categoryDoubleList = new List<double>();
                return _categoryDoubleList;
            }
            set { _categoryDoubleList = value; }
        }

        // Bubble
        public int BubbleCount
        {
            get { return _bubbleCount; }
            set { _bubbleCount = value; }
        }

        /// <summary>
        /// BubbleList behaves like ValueList, and BubbleCount is likewise not tied to its length.
        /// </summary>
        public List<double> BubbleList
        {
            get
            {
                if (_bubbleList == null)
                    _bubbleList = new List<double>();
                return _bubbleList;
            }
            set { _bubbleList = value; }
        }

        public string BubbleFormula
        {
            get { return _bubbleFormula; }
            set { _bubbleFormula = value; }
        }

        public BinaryReader BubbleReader
        {
            get { return _bubbleReader; }
            set { _bubbleReader = value; }
        }

        // Series Pattern 
        public Pattern SeriesPattern
        {
            // Outside callers always get a Pattern here, creating an empty one on first read.
            // CopyStyleFrom reads the field directly, so it can tell when no pattern has been set
            // yet.
            get
            {
                if (_seriesPattern == null)
                    _seriesPattern = new Pattern();
                return _seriesPattern;
            }
            set { _seriesPattern = value; }
        }

        // Data point patterns
        public Dictionary<int, Pattern> DataPointPattern
        {
            // Per-point patterns are keyed by an int, and nothing here checks keys against
            // ValueCount or the list sizes.
            get
            {
                if (_dataPointPattern == null)
                    _dataPointPattern = new Dictionary<int, Pattern>();
                return _dataPointPattern;
            }
            set { _dataPointPattern = value; }
        }

        // Up/DownBar formatting
        public DropBarInfo UpBarInfo
        {
            get { return _upBarInfo; }
            set { _upBarInfo = value; }
        }

        public DropBarInfo DownBarInfo
        {
            get { return _downBarInfo; }
            set { _downBarInfo = value; }
        }
       // ST_BinningType
        public HistogramBinType BinType
        {
            get { return _binType; }
            set { _binType = value; }
        }

        public double BinSize
        {
            get { return _binSize; }
            set { _binSize = value; }
        }

        public uint BinCount
        {
            get { return _binCount; }
            set { _binCount = value; }
        }

        public bool OverFlow
        {
            get { return _overFlow; }
            set { _overFlow = value; }
        }

        public bool UnderFlow
        {
            get { return _underFlow; }
            set { _underFlow = value; }
        }

        public bool AutoOverFlow
        {
            get { return _autoOverFlow; }
            set { _autoOverFlow = value; }
        }

        public bool AutoUnderFlow
        {
            get { return _autoUnderFlow; }
            set { _autoUnderFlow = value; }
        }

        public double UnderFlowValue
        {
            get { return _underFlowValue; }
            set { _underFlowValue = value; }
        }

        public double OverFlowValue
        {
            get { return _overFlowValue; }
            set { _overFlowValue = value; }
        }

        public bool IsUsedBinOption
        {
            get { return _isUsedBinOption; }
            set { _isUsedBinOption = value; }
        }
        /// <summary>
        /// Arrays of uint are not CLS-compliant, so the attribute marks this property as such.
        /// </summary>
        [CLSCompliant(false)]
        public uint[] Totals
        {
            get { return _totals; }
            set { _totals = value; }
        }

        public bool ShowConnectorLine
        {
            get { return _showConnectorLine; }
            set { _showConnectorLine = value; }
        }

        public string DataOrientation
        {
            get { return _dataOrientation; }
            set { _dataOrientation = value; }
        }

         public string CategoryOrientation
        {
            get { return _categoryOrientation; }
            set { _categoryOrientation = value; }
        }

        public bool IsHidden
        {
            get { return _isHidden; }
            set { _isHidden = value; }
        }

        public int OwnerIndex
        {
            get { return _ownerIndex; }
            set { _ownerIndex = value; }
        }

        #region Box&Whisker Properties
        public bool MeanLine
        {
            get { return _meanLine; }
            set { _meanLine = value; }
        }

        public bool MeanMarker
        {
            get { return _meanMarker; }
            set { _meanMarker = value; }
        }

        public bool Nonoutliers
        {
            get { return _nonoutliers; }
            set { _nonoutliers = value; }
        }

        public bool Outliers
        {
            get { return _outliers; }
            set { _outliers = value; }
        }

        public BoxWhiskerQuartileMethodType QuartileMethod
        {
            get { return _quartileMethod; }
            set { _quartileMethod = value; }
        }
        #endregion bw.

        

        public Font SeriesLabelFont
        {
            get { return _seriesLabelFont; }
            set { _seriesLabelFont = value; }
        }

        public BorderLine SeriesLabelBorder
        {
            get { return _seriesLabelBorder; }
            set { _seriesLabelBorder = value; }
        }

        public FillInfo SeriesLabelFillInfor
        {
            get { return _seriesLabelFillInfo; }
            set { _seriesLabelFillInfo = value; }
        }

        public System.Drawing.Color SeriesLabelForeColor
        {
            get { return _seriesLabelForeColor; }
            set { _seriesLabelForeColor = value; }
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Labels start as LabelOption.Overlapping and the number format id starts at -1 with an
        /// empty format string, so a label id of 0 is a distinct, explicit value.
        /// </summary>
        LabelOption _labelOption = LabelOption.Overlapping;
        TextVerticalType _labelTextDirection;
        int _labelTextRotationAngle;
        int _labelNumberFormatId = -1;
        string _labelNumberFormat = string.Empty;
        private bool _chartSeries;
        private bool _customSeries;
        private bool _show3D;
        private bool _vertical;
        private bool _varyColors;
        private bool _isFirstSeries;
        private bool _percent;
        private bool _showValuesOnLabels;
        private bool _showPercentageOnLabels;
        private bool _showCategoryNameOnLabels;
        private bool _showSeriesNameOnLabels;
        private bool _showBubbleSize;
        /// <summary>
        /// This has no initializer, so it stays null until it is set.
        /// </summary>
        private string _labelSeparator;
        //
        //  Private Members 2
        //  Shared For All
        //
        float _pcOverlap;
        bool _dropLine;
        BorderLine _dropLineBorder;
        bool _highLine;
        BorderLine _highBorderLine;
        float _gapWidth;
        float _gapDepth;
        //
        //  Private Members 3
        // Bar Properties
        private BarShape _barShape;
        //  Axis Properties
        int _xAxisId;
        int _yAxisId;
        // 
        // Private Members 4
        // Series Properties 
        SeriesType _seriesType = SeriesType.None;
        bool _seriesNameSpecified;
        string _seriesName;
        string _seriesNameFormula;
        System.IO.BinaryReader _seriesNameReader;
        /// <summary>
        /// Series index and series type index both start at -1, which differs from any index
        /// counted from 0.
        /// </summary>
        int _seriesIndex = -1;
        short _seriesTypeIndex = -1;
        /// <summary>
        /// Unlike _labelNumberFormat, this is a separate format string, and it also starts empty
        /// rather than null.
        /// </summary>
        string _numberFormat = string.Empty;
        // 
        // Private Members 5
        //
        int _valueCount;
        /// <summary>
        /// Null until first read through ValueList, which then creates it.
        /// </summary>
        List<double> _valueList;
        string _valueFormula;
        System.IO.BinaryReader _valueReader;
        //
        // Private Members 6
        Dictionary<int, string> _stockSeriesName;
        Dictionary<int, System.IO.BinaryReader> _stockSeriesNameReader;
        Dictionary<int, string> _stockSeriesNameFormula;
        //
        // Private Members 7
        Dictionary<int, List<double>> _stockValueList;
        /// <summary>
        /// Stock-chart data is kept per int key across these dictionaries, each created on demand
        /// by its property.
        /// </summary>
        Dictionary<int, int> _stockValueCountList;
        Dictionary<int, System.IO.BinaryReader> _stockValueReader;
        Dictionary<int, string> _stockValueFormula;
        Dictionary<int, CT_ErrBars> _stockErrorBars;
        //
        // Categories Properties
        int _categoryCount;
        List<string> _categoryValueList;
        List<IList<string>> _categoryCollectionValueList;
        List<double> _categoryDoubleList;
        string _categoryFormula;
        System.IO.BinaryReader _categoryReader;
        //
        Color _seriesLabelForeColor = Color.Empty;
        //
        // Bubble 
        int _bubbleCount;
        List<double> _bubbleList;
        string _bubbleFormula;
        System.IO.BinaryReader _bubbleReader;
        //
        // Series Pattern  
        Pattern _seriesPattern;
        /// <summary>
        /// This stays null until DataPointPattern is read or set.
        /// </summary>
        Dictionary<int, Pattern> _dataPointPattern;
        //
        // LABEL FORMAT
        private Font _seriesLabelFont;
        private BorderLine _seriesLabelBorder;
        private FillInfo _seriesLabelFillInfo;
        //
        // UP/DOWN
        DropBarInfo _upBarInfo;
        DropBarInfo _downBarInfo;
        //
        // Data Label Setting
        bool _isAutoSeries;
        //
        //CT_ErrBars
        CT_ErrBars[] _errorBars;

        // Member for Histogram
        HistogramBinType _binType;
        double _binSize;
        uint _binCount;
        bool _overFlow;
        bool _underFlow;
        bool _autoOverFlow;
        bool _autoUnderFlow;
        double _underFlowValue;
        double _overFlowValue;
        bool _isUsedBinOption;
        /// <summary>
        /// The histogram fields are only stored here; no binning is computed in this class.
        /// </summary>
        uint[] _totals;
        /// <summary>
        /// The connector line is shown by default, while every other bool in this class starts
        /// false.
        /// </summary>
        bool _showConnectorLine = true;
        string _dataOrientation;
        bool _isHidden;
        /// <summary>
        /// Owner index starts at -1, like the series indexes above.
        /// </summary>
        int _ownerIndex = -1;
        string _categoryOrientation;

        // Member for Box&Whisker.
        bool _meanLine;
        /// <summary>
        /// Mean marker, non-outliers and outliers start shown, and the mean line starts hidden.
        /// </summary>
        bool _meanMarker = true;
        bool _nonoutliers = true;
        bool _outliers = true;
        BoxWhiskerQuartileMethodType _quartileMethod;

        #endregion  Field
    }
}
//=============================================================
namespace FarPoint.Excel
{
    /// <summary>
    /// Pattern holds the look of a series or data point: fill, border, marker, pie and bubble
    /// settings. It can also derive a fill for each point from a chart color style. Plain
    /// properties map one-to-one to fields, and only the fill methods and Clone have logic.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Pattern
    {
        #region Constructors

        public Pattern() { }

        #endregion  Constructors

        #region Method
		/// <summary>
		/// Gets the fore color of the fill for a data point.
		/// </summary>
		/// <param name="itemCount"></param>
		/// <param name="index"></param>
		/// <returns>Drawing.Color.Empty if No color set in 'Fill'. then it must be exist in fill</returns>
		public Color GetColor(int itemCount,int index)
		{
			// Empty is returned whenever GetPointFill gives null, which happens with no color
			// style or an unhandled method.
			Color res = Color.Empty;
			FillInfo FI = GetPointFill(itemCount,index);
			if(FI!=null)
				res = FI.ForeColor;
			return res;
		      
		}

		/// <summary>
		/// This dispatches on the color style's meth string. "cycle" uses only the index, while
		/// both linear methods also use itemCount as the divisor. A null colorStyle, or any other
		/// meth value, returns null.
		/// </summary>
		public FillInfo GetPointFill(int itemCount,int index)
		{
			FillInfo FI = null;
			if (colorStyle != null)
				switch (colorStyle.meth)
				{
					case "cycle": FI = GetCycleFill(index);
						break;
					case "withinLinear": FI = GetWithinLinearFill(itemCount, index);
						break;
					case "withinLinearReversed": FI = GetWithinLinearReversedFill(itemCount, index);
						break;
          }
			return FI;
		}
		/// <summary>
		/// Here percent = index / series, so with series 4 and index 1 it is 0.25. Without a
		/// gradient the result is the first scheme color shaded by 1 - 0.25 = 0.75. With a
		/// gradient, the style entry's fill is shaded by -0.25 instead, so the two branches pass
		/// different arguments to Shade.
		/// </summary>
		private FillInfo GetWithinLinearReversedFill(int series, int index)
		{
			FillInfo fi = null;
			// Only the first scheme color of the style is ever used here, whatever the index.
			ColorShade baseColor =new ColorShade(ExcelXMLHelpers.ChartEx_GetColorByDrawingColor(colorStyle.schemeClr[0], this.officeStyleSheet));
			float percent = (float)index / series;
			Color curColor = baseColor.Shade(1f - percent);
			// styleEntry and its spPr are dereferenced without a check, so callers must set them
			// before this method runs.
			if (styleEntry.spPr.gradFill != null)
			{
				// Each stop's scheme color is saved, and then every stop is pointed at the first
				// scheme color, so the fill built next is a gradient in that one color. Only val
				// is swapped; lumMod, lumOff and tint stay as they are.
				List<ST_SchemeColorVal> lstCSWC = new List<ST_SchemeColorVal>();
				for (int i = 0; i < styleEntry.spPr.gradFill.gsLst.Length; i++)
				{
					lstCSWC.Add(styleEntry.spPr.gradFill.gsLst[i].schemeClr.val);
					styleEntry.spPr.gradFill.gsLst[i].schemeClr.val = colorStyle.schemeClr[0].val;
				}
				ChartAxisBuilder.GetStyleEntryFill(officeStyleSheet, styleEntry, colorStyle, out fi);
				// Fore color is shaded only when the fill has colors, and back color only when it
				// uses a shading style.
				if (!fi.EmptyColors)
				{
					baseColor = new ColorShade(fi.ForeColor);
					fi.ForeColor = baseColor.Shade(-percent);
				}
				if (fi.ShadingStyle != ShadingStyle.None)
				{
					baseColor = new ColorShade(fi.BackColor);
					fi.BackColor = baseColor.Shade(-percent);
				}
				// The restore loop pairs stop i with saved entry i, so gsLst must keep the same
				// length between the two loops.
				for (int i = 0; i < styleEntry.spPr.gradFill.gsLst.Length; i++)
				{
					styleEntry.spPr.gradFill.gsLst[i].schemeClr.val = lstCSWC[i];
				}
			}
			else
			{
				fi = new FillInfo(curColor);
			}
			return fi;
		}
		/// <summary>
		/// This uses the same steps as the reversed version, but shades by +percent in both
		/// branches. For example, series 5 and index 2 give Shade(0.4) whether or not a gradient
		/// exists.
		/// </summary>
		private FillInfo GetWithinLinearFill(int series, int index)
		{
			FillInfo fi = null;
			Color baseColor = ExcelXMLHelpers.ChartEx_GetColorByDrawingColor(colorStyle.schemeClr[0], this.officeStyleSheet);
			ColorShade newColor =new ColorShade(baseColor);
			float percent = (float)index / series;
			if (styleEntry.spPr.gradFill != null)
			{
				List<ST_SchemeColorVal> lstCSWC = new List<ST_SchemeColorVal>();
				for (int i = 0; i < styleEntry.spPr.gradFill.gsLst.Length; i++)
				{
					lstCSWC.Add(styleEntry.spPr.gradFill.gsLst[i].schemeClr.val);
					styleEntry.spPr.gradFill.gsLst[i].schemeClr.val = colorStyle.schemeClr[0].val;
				}
				// The fill is built while the stops point at the first scheme color, and the
				// original values are restored afterward.
				ChartAxisBuilder.GetStyleEntryFill(officeStyleSheet, styleEntry, colorStyle, out fi);
				if (!fi.EmptyColors)
				{
					newColor = new ColorShade(fi.ForeColor);
					fi.ForeColor = newColor.Shade(percent);
				}
				if (fi.ShadingStyle != ShadingStyle.None)
				{
					newColor = new ColorShade(fi.BackColor);
					fi.BackColor = newColor.Shade(percent);
				}
				for (int i = 0; i < styleEntry.spPr.gradFill.gsLst.Length; i++)
				{
					styleEntry.spPr.gradFill.gsLst[i].schemeClr.val = lstCSWC[i];
				}
			}
			else
			{
				fi = new FillInfo(newColor.Shade(percent));
			}
			return fi;
		}

		/// <summary>
		/// Points cycle through the scheme colors first, then move to the next variation once every
		/// color has been used.
		/// </summary>
		private FillInfo GetCycleFill(int index)
		{
			FillInfo fi = null;
			if (colorStyle != null)
			{
				// With 6 scheme colors and 4 variations, index 14 gives color 2 and variation 2.
				// Index 30 gives color 0 and variation 5, which wraps to 5 % 4 = 1.
				int mainColor = index % colorStyle.schemeClr.Length;
				int variationIndex = index/ colorStyle.schemeClr.Length;
				// Wrapping happens only once the variation index runs past the end, so variations
				// repeat after colors times variations points.
				if(variationIndex>=colorStyle.variation.Length)
				{
					variationIndex %= colorStyle.variation.Length;
				}
				// 先记录下来原始信息
				if (styleEntry!=null&&styleEntry.spPr!=null&& styleEntry.spPr.solidFill!=null)
				{
					ST_SchemeColorVal tempVal = styleEntry.spPr.solidFill.schemeClr.val;
					CT_Percentage[] lumMod = styleEntry.spPr.solidFill.schemeClr.lumMod;
					CT_Percentage[] lumOff = styleEntry.spPr.solidFill.schemeClr.lumOff;
					CT_PositiveFixedPercentage[] tint = styleEntry.spPr.solidFill.schemeClr.tint;
					//下面做修改
					styleEntry.spPr.solidFill.schemeClr.val = colorStyle.schemeClr[mainColor].val;
					// A variation replaces a modifier only when it defines one; a null leaves the
					// entry's own modifier in effect for this point.
					if (colorStyle.variation[variationIndex].lumMod != null)
					{
						styleEntry.spPr.solidFill.schemeClr.lumMod = colorStyle.variation[variationIndex].lumMod;
					}
					if (colorStyle.variation[variationIndex].lumOff != null)
					{
						styleEntry.spPr.solidFill.schemeClr.lumOff = colorStyle.variation[variationIndex].lumOff;
					}
					if (colorStyle.variation[variationIndex].tint != null)
					{
						styleEntry.spPr.solidFill.schemeClr.tint = colorStyle.variation[variationIndex].tint;
					}
					// 生成填充
					ChartAxisBuilder.GetStyleEntryFill(officeStyleSheet, styleEntry, colorStyle, out fi);
					//还原原始信息
					styleEntry.spPr.solidFill.schemeClr.val = tempVal;
					styleEntry.spPr.solidFill.schemeClr.lumMod = lumMod;
					styleEntry.spPr.solidFill.schemeClr.lumOff = lumOff;
					styleEntry.spPr.solidFill.schemeClr.tint = tint;
				}
				 else	if (styleEntry != null && styleEntry.spPr != null && styleEntry.spPr.gradFill != null && styleEntry.spPr.gradFill.gsLst != null)
					{
						List<ST_SchemeColorVal> lstCSWC = new List<ST_SchemeColorVal>();
						List<CT_Percentage[]> luModLst = new List<CT_Percentage[]>();
						List<CT_Percentage[]> luOffLst = new List<CT_Percentage[]>();
						List<CT_PositiveFixedPercentage[]> tintLst = new List<CT_PositiveFixedPercentage[]>();
						for (int i = 0; i < styleEntry.spPr.gradFill.gsLst.Length; i++)
						{
							lstCSWC.Add(styleEntry.spPr.gradFill.gsLst[i].schemeClr.val);
							luModLst.Add(styleEntry.spPr.gradFill.gsLst[i].schemeClr.lumMod);
							luOffLst.Add(styleEntry.spPr.gradFill.gsLst[i].schemeClr.lumOff);
							tintLst.Add(styleEntry.spPr.gradFill.gsLst[i].schemeClr.tint);
							styleEntry.spPr.gradFill.gsLst[i].schemeClr.val = colorStyle.schemeClr[mainColor].val;
							if (colorStyle.variation[variationIndex].lumMod != null)
							{
								styleEntry.spPr.gradFill.gsLst[i].schemeClr.lumMod = colorStyle.variation[variationIndex].lumMod;
							}
							if (colorStyle.variation[variationIndex].lumOff != null)
							{
								styleEntry.spPr.gradFill.gsLst[i].schemeClr.lumOff = colorStyle.variation[variationIndex].lumOff;
							}
							if (colorStyle.variation[variationIndex].tint != null)
							{
								styleEntry.spPr.gradFill.gsLst[i].schemeClr.tint = colorStyle.variation[variationIndex].tint;
							}
						}
						ChartAxisBuilder.GetStyleEntryFill(officeStyleSheet, styleEntry, colorStyle, out fi);
						for (int i = 0; i < styleEntry.spPr.gradFill.gsLst.Length; i++)
						{
							styleEntry.spPr.gradFill.gsLst[i].schemeClr.val = lstCSWC[i];
							styleEntry.spPr.gradFill.gsLst[i].schemeClr.lumMod = luModLst[i];
							styleEntry.spPr.gradFill.gsLst[i].schemeClr.lumOff = luOffLst[i];
							styleEntry.spPr.gradFill.gsLst[i].schemeClr.tint = tintLst[i];
						}
					}
					else
					{
						// With no usable style entry, the fill is a plain color from the cycled
						// scheme color, and no variation is applied.
						fi = new FillInfo(ExcelXMLHelpers.ChartEx_GetColorByDrawingColor(colorStyle.schemeClr[mainColor], this.officeStyleSheet));
					}
			}
			return fi;
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy. Fill, marker fill, border and marker border are
		/// then replaced with their own clones when present. Default fill and border, and the three
		/// style fields, remain shared with the original.
		/// </summary>
		public Pattern Clone()
		{
			Pattern copy = (Pattern)base.MemberwiseClone();
			if (_fill != null)
				copy.Fill = _fill.Clone();
			if (_markerFill != null)
				copy._markerFill = _markerFill.Clone();
			if (_border != null)
				copy.Border = _border.Clone();
			if (_markerBorder != null)
				copy.MarkerBorder = MarkerBorder.Clone();
			return copy;
		}
		#endregion Methods

		#region Properties

		public bool ShowShadow
		{
			get { return this._showShadow; }
			set { this._showShadow = value; }
		}

		public bool ShowCornerRound
		{
			get { return _showCornerRound; }
			set { _showCornerRound = value; }
		}

		public bool AutoSize
		{
			get { return _autoSize; }
			set { _autoSize = value; }
		}

		public bool AutoPosition
		{
			get { return _autoPosition; }
			set { _autoPosition = value; }
		}

		public bool IsLinePattern
		{
			get { return _isLinePattern; }
			set { _isLinePattern = value; }
		}

		public BorderLine Border
		{
			get { return _border; }
			set { _border = value; }
		}

		public FillInfo Fill
		{
			get { return _fill; }
			set { _fill = value; }
		}

		public bool FInvertNeg
		{
			get { return _invertNegative; }
			set { _invertNegative = value; }
		}
				/// <summary>
		/// Size to represent area.
		/// </summary>
		public bool SizeRepresentArea
		{
			get { return _sizeRepresentArea; }
			set { _sizeRepresentArea = value; }
		}

		public float PieExplode
		{
			get { return _pieExplode; }
			set { _pieExplode = value; }
		}

		public float PieHoleSize
		{
			get { return _pieHoleSize; }
			set { _pieHoleSize = value; }
		}

		public float StartAngle
		{
			get { return _startAngle; }
			set { _startAngle = value; }
		}

		public bool SmoothLine
		{
			get { return _smoothLine; }
			set { _smoothLine = value; }
		}

		public bool Bubbles3D
		{
			get { return _bubbles3D; }
			set { _bubbles3D = value; }
		}

		public float BubbleSize
		{
			get { return _bubbleSize; }
			set { _bubbleSize = value; }
		}

		public bool ArShadow
		{
			get { return _arShadow; }
			set { _arShadow = value; }
		}

		public bool AutoMarkerFormat
		{
			get { return _autoMarkerFormat; }
			set { _autoMarkerFormat = value; }
		}

		public MarkerType LineMarker
		{
			get { return _lineMarker; }
			set { _lineMarker = value; }
		}

		public int MarkSize
		{
			get { return _markSize; }
			set { _markSize = value; }
		}

		public BorderLine MarkerBorder
		{
			get { return _markerBorder; }
			set { _markerBorder = value; }
		}

		public FillInfo MarkerFill
		{
			get { return _markerFill; }
			set { _markerFill = value; }
		}

		public bool ShowBorder
		{
			get { return _showBorder; }
			set { _showBorder = value; }
		}

		public FillInfo DefaultFill
		{
			get { return _defaultFill; }
			set { _defaultFill = value; }
		}

		public BorderLine DefaultBorder
		{
			get { return _defaultBorder; }
			set { _defaultBorder = value; }
		}

		#endregion Properties

	    #region Fields

		/// <summary>
		/// Every flag below starts false unless it has an initializer.
		/// </summary>
		private bool _showShadow;
		private bool _showCornerRound;
		private bool _autoSize;
		private bool _autoPosition;
		private bool _isLinePattern;
		private bool _invertNegative;
		private bool _sizeRepresentArea;
		private BorderLine _border;
		private FillInfo _fill;
		//
		private BorderLine _defaultBorder;
		private FillInfo _defaultFill;
		//
		// 
		// Private Members 2
		// Others, PieHole Size...
		// 
		float _pieExplode = -1;
		float _pieHoleSize, _startAngle;
		bool _smoothLine;
		bool _bubbles3D;
		/// <summary>
		/// Pie explode and bubble size start at -1, a value that is not a valid size or distance.
		/// </summary>
		float _bubbleSize = -1;
		bool _arShadow;
		bool _autoMarkerFormat;
		/// <summary>
		/// Markers start as MarkerType.AutoMarker, and the marker size starts at 0.
		/// </summary>
		MarkerType _lineMarker = MarkerType.AutoMarker;
		int _markSize;
		BorderLine _markerBorder;
		FillInfo _markerFill;
		bool _showBorder;
		string _text = string.Empty;
		/// <summary>
		/// These are assigned by code in the assembly and read by the fill methods. While
		/// colorStyle is null, GetPointFill returns null. The linear methods also need
		/// styleEntry.spPr and officeStyleSheet, and every method temporarily writes into
		/// styleEntry.
		/// </summary>
		internal CT_ColorStyle colorStyle;
		internal CT_OfficeStyleSheet officeStyleSheet;
		internal CT_StyleEntry styleEntry;
		#endregion  Field
	}
}
