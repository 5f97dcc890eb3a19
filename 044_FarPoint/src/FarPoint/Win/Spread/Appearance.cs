using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// 	Instances of this class are used to control the layout characteristics of spreadsheet cells.
	/// </summary>
	public class Appearance
	{
    internal int defaultUnits;

    internal QualityMode renderQuality;

    internal bool isBackColorSet;

    internal bool isForeColorSet;

    internal bool isFontSet;

    internal bool isContainsSelectionSet;

    internal bool isAlignmentSet;

    internal bool isVerticalSet;

    internal bool isBorderSet;

    internal bool isSelectionSet;

    internal bool isLockSet;

    internal bool isNullSet;

    private Color _backColor;

    private Color _foreColor;

    private Font _font;

    private CellHorizontalAlignment _horizontalAlignment;

    private CellVerticalAlignment _verticalAlignment;

    private Color _selectionBackColor;

    private Color _selectionForeColor;

    private Color _lockBackColor;

    private Color _lockForeColor;

    private VisualStyles _visualStyles;

    private SortState _sortState;

    private FilterState _filterState;

    private bool _mouseOverSPR;

    private bool _showActive;

    private bool _displayZero;

    private bool _rightToLeft;

    private int _textIndent;

    private bool _containsSelection;

    internal Color gridBackColor;

    internal Color gridForeColor;

    internal Color headerBackColor;

    internal Color headerForeColor;

    internal Color rowBackColor;

    internal Color rowForeColor;

    internal bool hasCustomAppearance;

    /// <summary>

    /// allow to set PreferredSizeDirection

    /// </summary>

    [NonSerialized]
    private FarPoint.Win.Text.PreferredSizeDirection _preferredSizeDirection;

    [NonSerialized]
    private bool _cacheGrid;

    [NonSerialized]
    private Image _customImage;

    private int _imageKind;

    [NonSerialized]
    internal bool skipSerialize;

    private CellPadding _cellPadding;

    private bool _drawEditButtons = false;

    private bool _showSelectionState;

    private bool _drawPrimaryButton;

    private bool _drawSecondaryButton;

    private Color _nullBackColor;

    private Color _nullForeColor;

    private Font _nullFont;

    private Font _lockFont;

    private Font _selectionFont;

    private RowSelectorState _rowSelectorState;

    internal bool isWorkbookBound;

    private SpreadView _spreadView;

    private GrapeCity.Spreadsheet.Font _gFont;

    internal GrapeCity.Spreadsheet.Workbook workbook;

    private int _makeFontFlag;

    [NonSerialized]
    private SpreadFontStyle _saveFontStyle;

    [NonSerialized]
    private bool _resetKeepFontStyle;

    [NonSerialized]
    private Font[] _orginalScaleFont;

    [NonSerialized]
    private bool[] _scaledFontFlag;

    private bool _displayFormulas;
    /// <summary>
    /// 	Gets or sets whether the appearance displays in grayscale.
    /// </summary>
    public bool IsGrayscale
    {
      get { return _grayscale; }
      set { _grayscale = value; }
    }
    private bool _grayscale;
    /// <summary>
    /// Two appearances are equal only when every drawing setting and every set flag match, along
    /// with the transient scaling and font-style state. Two appearances that draw the same can
    /// still compare unequal if one of them is currently scaled.
    /// </summary>
    public override bool Equals(object obj)
		{
			// Reference check first, so comparing an instance with itself skips the long
			// field-by-field comparison.
			if (this == obj)
			{
				return true;
			}
			// A null or a non-Appearance argument becomes null here and makes the comparison
			// false.
			Appearance cmp = obj as Appearance;
			if (null == cmp)
			{
				return false;
			}

			// Reference-type fields are compared with object.Equals, so two nulls count as equal
			// and a null never equals a non-null value.
			return
				cmp._showActive == this._showActive &&
				cmp.isWorkbookBound == this.isWorkbookBound &&
				cmp.isNullSet == this.isNullSet &&
				cmp._backColor.Equals(_backColor) &&
				object.Equals(cmp._customImage, this._customImage) &&
				object.Equals(cmp._cellPadding, this._cellPadding) &&
				cmp._containsSelection == this._containsSelection &&
				cmp._span == this._span && 
				cmp._displayZero == this._displayZero &&
				cmp._drawEditButtons == this._drawEditButtons &&
				cmp._drawPrimaryButton == this._drawPrimaryButton && 
				cmp._drawSecondaryButton == this._drawSecondaryButton &&
				object.Equals(cmp._saveFontStyle, this._saveFontStyle) && 
				cmp._resetKeepFontStyle == this._resetKeepFontStyle && 
				cmp._filterState == this._filterState && 
				object.Equals(cmp._font, _font) &&
				cmp._foreColor.Equals(_foreColor) && 
				cmp._horizontalAlignment == this._horizontalAlignment && 
				cmp._scaledFontFlag == this._scaledFontFlag && 
				cmp.isVerticalSet == isVerticalSet && 
				cmp.isFontSet == this.isFontSet && 
				cmp.isBackColorSet == this.isBackColorSet && 
				cmp._grayscale == this._grayscale && 
				cmp.isContainsSelectionSet == this.isContainsSelectionSet && 
				cmp.isLockSet == this.isLockSet && 
				cmp.isForeColorSet == this.isForeColorSet && 
				cmp.isSelectionSet == this.isSelectionSet && 
				cmp.isBorderSet == this.isBorderSet && 
				cmp._lockBackColor.Equals(this._lockBackColor) && 
				object.Equals(cmp._lockFont, _lockFont) && 
				cmp._lockForeColor.Equals(this._lockForeColor) && 
				cmp._mouseOverSPR == this._mouseOverSPR && 
				cmp._nullBackColor.Equals(this._nullBackColor) && 
				object.Equals(cmp._nullFont, this._nullFont) && 
				cmp._nullForeColor.Equals(this._nullForeColor) && 
				object.Equals(cmp._orginalScaleFont, this._orginalScaleFont) && 
				cmp.skipSerialize == this.skipSerialize && 
				cmp._rightToLeft == this._rightToLeft && 
				cmp._rowSelectorState == this._rowSelectorState && 
				cmp._vScaleRatio == this._vScaleRatio &&
				cmp._selectionBackColor.Equals(this._selectionBackColor) && 
				object.Equals(cmp._selectionFont, this._selectionFont) && 
				cmp._selectionForeColor.Equals(_selectionForeColor) && 
				cmp._sortState == _sortState && 
				cmp._textIndent == this._textIndent && 
				cmp._touchDropDownScale == this._touchDropDownScale &&
				cmp._verticalAlignment == this._verticalAlignment &&
				cmp._visualStyles == _visualStyles &&
				cmp._cacheGrid == this._cacheGrid &&
				cmp._imageKind == this._imageKind &&
				cmp._preferredSizeDirection == this._preferredSizeDirection;
		}
		/// <summary>
		/// 	Sets the direction for calculating the preferred size for the appearance.
		/// </summary>
		internal FarPoint.Win.Text.PreferredSizeDirection SizeDirection
		{
			get
			{
				return _preferredSizeDirection;
			}
			set
			{
				_preferredSizeDirection = value;
			}
		}
		/// <summary>
		/// 	Gets or sets whether the preferred size is cached.
		/// </summary>
		internal bool IsPreferredSizeCached
		{
			get
			{
				return _cacheGrid;
			}
			set
			{
				_cacheGrid = value;
			}
		}
		/// <summary>
		/// 	Gets or sets the image to use.
		/// </summary>
		internal Image CellImage
		{
			get
			{
				return _customImage;
			}
			set
			{
				_customImage = value;
			}
		}
		/// <summary>
		/// 	Gets or sets the index of the image to use.
		/// </summary>
		internal int ImageIndex
		{
			get
			{
				return _imageKind;
			}
			set
			{
				_imageKind = value;
			}
		}
		/// <summary>
		/// 	Gets or sets the span kind.
		/// </summary>
		internal SpanKind State
		{
			get
			{
				return _span;
			}
			set
			{
				_span = value;
			}
		}
		/// <summary>
		/// Spans start unbounded until State is assigned.
		/// </summary>
		private SpanKind _span = SpanKind.Unbounded;

		/// <summary>
		/// 1 means no scaling. ApplyDpiScaling does nothing while the ratio is 1 (or 0).
		/// </summary>
		private float _vScaleRatio = 1f;

		/// <summary>
		/// Default dropdown height for touch input is one and a half times the normal height.
		/// </summary>
		private float _touchDropDownScale = 1.5f;

		/// <summary>
		/// 	Initializes a new instance of the <see cref="Appearance"/> class.
		/// </summary>
		public Appearance()
		{
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="Appearance"/> class with the specified background color, foreground color,
		/// 	font, horizontal alignment, and vertical alignment.
		/// </summary>
		/// <param name="backColor">The background color.</param>
		/// <param name="foreColor">The foreground color.</param>
		/// <param name="font">The font.</param>
		/// <param name="horizontalAlignment">The type of horizontal alignment.</param>
		/// <param name="verticalAlignment">The type of vertical alignment.</param>
		/// <param name="drawPrimaryButton">If true, draws a primary button in the cell; otherwise, false.</param>
		/// <param name="drawSecondaryButton">If true, draws a secondary button in the cell; otherwise, false.</param>
		/// <param name="selectionBackColor">The background color to use when the cell is selected.</param>
		/// <param name="selectionForeColor">The foreground color to use when the cell is selected.</param>
		/// <param name="lockBackColor">The background color to use when the sheet is locked.</param>
		/// <param name="lockForeColor">The foreground color to use when the sheet is locked.</param>
		/// <param name="visualStyle">One of the <see cref="VisualStyles"/> values.</param>
		/// <param name="sortState">One of the <see cref="SortState"/> values.</param>
		/// <param name="filterState">One of the <see cref="FilterState"/> values.</param>
		/// <param name="mouseOver">If true, the mouse is over this cell; otherwise, false.</param>
		/// <param name="showActive">If true, the cell is the active cell.</param>
		/// <param name="displayZero">If true, zero values are displayed as zeros.</param>
		/// <param name="rightToLeft">If true, the cell is in Right-to-Left mode.</param>
		/// <param name="containsSelection">If true, the cell contains selected items.</param>
		/// <param name="textIndent">The indent amount.</param>
		/// <param name="cellPadding">The specified cell padding.</param>
		/// <param name="drawEditButtons">If true, draws a note indictor in the cell.</param>
		/// <param name="nullBackColor">The background color to use when the cell contains no value.</param>
		/// <param name="nullForeColor">The foreground color to use when the cell contains no value.</param>
		/// <param name="nullFont">The font to use when the cell contains no value.</param>
		/// <param name="lockFont">The font to use when the sheet is locked.</param>
		/// <param name="selectionFont">The font to use when the cell is selected.</param>
		public Appearance(
			Color backColor,
			Color foreColor,
			Font font,
			CellHorizontalAlignment horizontalAlignment,
			CellVerticalAlignment verticalAlignment,
			bool drawPrimaryButton,
			bool drawSecondaryButton,
			Color selectionBackColor,
			Color selectionForeColor,
			Color lockBackColor,
			Color lockForeColor,
			VisualStyles visualStyle,
			SortState sortState,
			FilterState filterState,
			bool mouseOver,
			bool showActive,
			bool displayZero,
			bool rightToLeft,
			bool containsSelection,
			int textIndent,
			CellPadding cellPadding,
			bool drawEditButtons,
			Color nullBackColor,
			Color nullForeColor,
			Font nullFont,
			Font lockFont,
			Font selectionFont
			)
		{
			_backColor = backColor;
			_foreColor = foreColor;
			_font = font;
			this._horizontalAlignment = horizontalAlignment;
			this._verticalAlignment = verticalAlignment;
			this._drawPrimaryButton = drawPrimaryButton;
			this._drawSecondaryButton = drawSecondaryButton;
			_selectionForeColor = selectionForeColor;
			this._selectionBackColor = selectionBackColor;
			this._lockBackColor = lockBackColor;
			this._lockForeColor = lockForeColor;
			_visualStyles = visualStyle;
			_sortState = sortState;
			this._filterState = filterState;
			this._mouseOverSPR = mouseOver;
			this._showActive = showActive;
			this._displayZero = displayZero;
			this._rightToLeft = rightToLeft;
			this._containsSelection = containsSelection;
			this._textIndent = textIndent;
			this._cellPadding = cellPadding;
			this._drawEditButtons = drawEditButtons;
			this._nullBackColor = nullBackColor;
			this._nullForeColor = nullForeColor;
			this._nullFont = nullFont;
			_lockFont = lockFont;
			_selectionFont = selectionFont;
    }

    public Appearance(
      Color backColor,
      Color foreColor,
      Font font,
      CellHorizontalAlignment horizontalAlignment,
      CellVerticalAlignment verticalAlignment,
      bool drawPrimaryButton,
      bool drawSecondaryButton,
      Color selectionBackColor,
      Color selectionForeColor,
      Color lockBackColor,
      Color lockForeColor,
      VisualStyles visualStyle,
      SortState sortState,
      FilterState filterState,
      bool mouseOver,
      bool showActive,
      bool displayZero,
      bool rightToLeft,
      bool containsSelection,
      int textIndent,
      CellPadding cellPadding,
      bool drawEditButtons
      )
    {
      _backColor = backColor;
      _foreColor = foreColor;
      _font = font;
      this._horizontalAlignment = horizontalAlignment;
      this._verticalAlignment = verticalAlignment;
      this._drawPrimaryButton = drawPrimaryButton;
      this._drawSecondaryButton = drawSecondaryButton;
      _selectionForeColor = selectionForeColor;
      this._selectionBackColor = selectionBackColor;
      this._lockBackColor = lockBackColor;
      this._lockForeColor = lockForeColor;
      _visualStyles = visualStyle;
      _sortState = sortState;
      this._filterState = filterState;
      this._mouseOverSPR = mouseOver;
      this._showActive = showActive;
      this._displayZero = displayZero;
      this._rightToLeft = rightToLeft;
      this._containsSelection = containsSelection;
      this._textIndent = textIndent;
      this._cellPadding = cellPadding;
      this._drawEditButtons = drawEditButtons;
    }

    public Appearance(
      Color backColor,
      Color foreColor,
      Font font,
      CellHorizontalAlignment horizontalAlignment,
      CellVerticalAlignment verticalAlignment,
      bool drawPrimaryButton,
      bool drawSecondaryButton,
      Color selectionBackColor,
      Color selectionForeColor,
      Color lockBackColor,
      Color lockForeColor,
      VisualStyles visualStyle,
      SortState sortState,
      FilterState filterState,
      bool mouseOver,
      bool showActive,
      bool displayZero,
      bool rightToLeft,
      bool containsSelection,
      int textIndent
      )
    {
      _backColor = backColor;
      _foreColor = foreColor;
      _font = font;
      this._horizontalAlignment = horizontalAlignment;
      this._verticalAlignment = verticalAlignment;
      this._drawPrimaryButton = drawPrimaryButton;
      this._drawSecondaryButton = drawSecondaryButton;
      _selectionForeColor = selectionForeColor;
      this._selectionBackColor = selectionBackColor;
      this._lockBackColor = lockBackColor;
      this._lockForeColor = lockForeColor;
      _visualStyles = visualStyle;
      _sortState = sortState;
      this._filterState = filterState;
      this._mouseOverSPR = mouseOver;
      this._showActive = showActive;
      this._displayZero = displayZero;
      this._rightToLeft = rightToLeft;
      this._containsSelection = containsSelection;
      this._textIndent = textIndent;
    }
    public Appearance(
			Color backColor,
			Color foreColor,
			Font font,
			CellHorizontalAlignment horizontalAlignment,
			CellVerticalAlignment verticalAlignment,
			bool drawPrimaryButton,
			bool drawSecondaryButton,
			Color selectionBackColor,
			Color selectionForeColor,
			Color lockBackColor,
			Color lockForeColor,
			VisualStyles visualStyle,
			SortState sortState,
			FilterState filterState,
			bool mouseOver,
			bool showActive,
			bool displayZero,
			bool rightToLeft
			)
		{
			_backColor = backColor;
			_foreColor = foreColor;
			_font = font;
			this._horizontalAlignment = horizontalAlignment;
			this._verticalAlignment = verticalAlignment;
			this._drawPrimaryButton = drawPrimaryButton;
			this._drawSecondaryButton = drawSecondaryButton;
			_selectionForeColor = selectionForeColor;
			this._selectionBackColor = selectionBackColor;
			this._lockBackColor = lockBackColor;
			this._lockForeColor = lockForeColor;
			_visualStyles = visualStyle;
			_sortState = sortState;
			this._filterState = filterState;
			this._mouseOverSPR = mouseOver;
			this._showActive = showActive;
			this._displayZero = displayZero;
			this._rightToLeft = rightToLeft;
    }
    public Appearance(
      Color backColor,
      Color foreColor,
      Font font,
      CellHorizontalAlignment horizontalAlignment,
      CellVerticalAlignment verticalAlignment,
      bool drawPrimaryButton,
      bool drawSecondaryButton,
      Color selectionBackColor,
      Color selectionForeColor,
      Color lockBackColor,
      Color lockForeColor,
      VisualStyles visualStyle,
      SortState sortState,
      FilterState filterState
      )
    {
      _backColor = backColor;
      _foreColor = foreColor;
      _font = font;
      this._horizontalAlignment = horizontalAlignment;
      this._verticalAlignment = verticalAlignment;
      this._drawPrimaryButton = drawPrimaryButton;
      this._drawSecondaryButton = drawSecondaryButton;
      _selectionForeColor = selectionForeColor;
      this._selectionBackColor = selectionBackColor;
      this._lockBackColor = lockBackColor;
      this._lockForeColor = lockForeColor;
      _visualStyles = visualStyle;
      _sortState = sortState;
      this._filterState = filterState;
    }

    public Appearance(
      Color backColor,
      Color foreColor,
      Font font,
      CellHorizontalAlignment horizontalAlignment,
      CellVerticalAlignment verticalAlignment,
      bool drawPrimaryButton,
      bool drawSecondaryButton,
      Color selectionBackColor,
      Color selectionForeColor,
      Color lockBackColor,
      Color lockForeColor,
      VisualStyles visualStyle
      )
    {
      _backColor = backColor;
      _foreColor = foreColor;
      _font = font;
      this._horizontalAlignment = horizontalAlignment;
      this._verticalAlignment = verticalAlignment;
      this._drawPrimaryButton = drawPrimaryButton;
      this._drawSecondaryButton = drawSecondaryButton;
      _selectionForeColor = selectionForeColor;
      this._selectionBackColor = selectionBackColor;
      this._lockBackColor = lockBackColor;
      this._lockForeColor = lockForeColor;
      _visualStyles = visualStyle;
    }

    public Appearance(
      Color backColor,
      Color foreColor,
      Font font,
      CellHorizontalAlignment horizontalAlignment,
      CellVerticalAlignment verticalAlignment,
      bool drawPrimaryButton,
      bool drawSecondaryButton,
      Color selectionBackColor,
      Color selectionForeColor,
      Color lockBackColor,
      Color lockForeColor
      )
    {
      _backColor = backColor;
      _foreColor = foreColor;
      _font = font;
      this._horizontalAlignment = horizontalAlignment;
      this._verticalAlignment = verticalAlignment;
      this._drawPrimaryButton = drawPrimaryButton;
      this._drawSecondaryButton = drawSecondaryButton;
      _selectionForeColor = selectionForeColor;
      this._selectionBackColor = selectionBackColor;
      this._lockBackColor = lockBackColor;
      this._lockForeColor = lockForeColor;
      // This overload also resets the style, sort, filter, mouse and active state to fixed
      // defaults. DisplayZero is true here, while the longer overloads take it from a parameter.
      _visualStyles = default(VisualStyles);

      _sortState = SortState.None;

      this._filterState = FilterState.None;

      this._mouseOverSPR = false;

      this._showActive = false;

      // Zero values are shown by default when this overload is used.
      this._displayZero = true;

      this._rightToLeft = false;
    }
    internal SpreadView OwnerView
    {
      get
      {
        return this._spreadView;
      }
      set
      {
        this._spreadView = value;
      }
    }
    #region Properties
    /// <summary>
    /// 	Gets or sets the background color to use when the cell contains no value.
    /// </summary>
    /// <value>
    /// 	A <see cref="Color"/> object. The default is the background color of the parent.
    /// </value>
    public Color NullBackColor
    {
      get
      {
        // The stored color is kept unchanged; grayscale conversion happens on every read. Turning
        // IsGrayscale off again therefore restores the original colors.
        return (IsGrayscale) ? ElementWindowless.ToGrayscale(_nullBackColor) : _nullBackColor; 
      }
      set
      {
        _nullBackColor = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the foreground color to use when the cell contains no value.
    /// </summary>
    /// <value>
    /// 	A <see cref="Color"/> object. The default is the foreground color of the parent.
    /// </value>
    public Color NullForeColor
    {
      get 
      { 
        return IsGrayscale ? ElementWindowless.ToGrayscale(this._nullForeColor) : this._nullForeColor; 
      }
      set
      {
        this._nullForeColor = value;
      }
    }
    /// <summary>
    /// 	Gets or sets the font to use when the cell contains no value.
    /// </summary>
    public Font NullFont
    {
      get
      {
        return this._nullFont;
      }
      set
      {
        this._nullFont = value;
      }
    }
    /// <summary>
    /// 	Gets or sets the font to use when the spreadsheet is locked.
    /// </summary>
    public Font LockFont
    {
      get
      {
        return _lockFont;
      }
      set
      {
        _lockFont = value;
      }
    }
    /// <summary>
    /// 	Gets or sets the font to use when the cell is selected.
    /// </summary>
    public Font SelectionFont
    {
      get
      {
        return this._selectionFont;
      }
      set
      {
        this._selectionFont = value;
      }
    }
    /// <summary>
    /// 	Gets or sets the background color to use for the cell.
    /// </summary>
    /// <value>
    /// 	A <see cref="Color"/> object. The default is the background color
    /// 	of the parent.
    /// </value>
    public Color BackColor
    {
      get
      {
			  // Reads come back in grayscale while IsGrayscale is set, but the setter stores the
			  // value as given.
			  return (IsGrayscale) ? ElementWindowless.ToGrayscale(_backColor) : _backColor; 
      }
      set
      {
        _backColor = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the amount to scale the horizontal dimension.
    /// </summary>
    public float ScaleDimensionX
    {
      get
      {
        return this._vScaleRatio;
      }
      internal set
      {
        // Zero and negative ratios are ignored, which keeps the old value. This guards the
        // division in Font_Scale against a zero divisor.
        if (value > 0f)
        {
          this._vScaleRatio = value;

        }
      }
    }
    /// <summary>
    /// 	Gets or sets the foreground color to use for the cell.
    /// </summary>
    /// <value>
    /// 	A <see cref="Color"/> object. The default is the foreground color
    /// 	of the parent.
    /// </value>
    public Color ForeColor
    {
      get
      {
			return (IsGrayscale) ? ElementWindowless.ToGrayscale(_foreColor) : _foreColor; 
      }
      set
      {
        _foreColor = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the background color to use when the cell is selected.
    /// </summary>
    /// <value>
    /// 	A <see cref="Color"/> object. The default is the background color
    /// 	of the parent.
    /// </value>
    public Color SelectionBackColor
    {
      get
      {
			  // Selection colors are returned as stored, even while IsGrayscale is set.
			  return _selectionBackColor; 
      }
      set
      {
        _selectionBackColor = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the foreground color to use when the cell is selected.
    /// </summary>
    /// <value>
    /// 	A <see cref="Color"/> object. The default is the foreground color
    /// 	of the parent.
    /// </value>
    public Color SelectionForeColor
    {
      get
      {
			  return _selectionForeColor; 
      }
      set
      {
        _selectionForeColor = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the background color to use when the cell is locked.
    /// </summary>
    /// <value>
    /// 	A <see cref="Color"/> object. The default is the background color
    /// 	of the parent.
    /// </value>
    public Color LockBackColor
    {
			get
      { 
        return (IsGrayscale) ? ElementWindowless.ToGrayscale(this._lockBackColor) : this._lockBackColor; }
      set
      {
        this._lockBackColor = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the foreground color to use when the cell is locked.
    /// </summary>
    /// <value>
    /// 	A <see cref="Color"/> object. The default is the foreground color
    /// 	of the parent.
    /// </value>
    public Color LockForeColor
    {
			get
      { 
        return IsGrayscale ? ElementWindowless.ToGrayscale(this._lockForeColor) : this._lockForeColor; 
      }
      set
      {
        this._lockForeColor = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the horizontal alignment for the cell.
    /// </summary>
    /// <value>
    /// 	One of the <see cref="CellHorizontalAlignment"/> values. 
    /// </value>
    public CellHorizontalAlignment HorizontalAlignment
    {
      get
      { return this._horizontalAlignment; }
      set
      {
        this._horizontalAlignment = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the vertical alignment for the cell.
    /// </summary>
    /// <value>
    /// 	One of the <see cref="CellVerticalAlignment"/> values.
    /// </value>
    public CellVerticalAlignment VerticalAlignment
    {
      get
      {
			  return this._verticalAlignment; 
      }
      set
      {
        this._verticalAlignment = value;
      }
    }
    /// <summary>
    /// Binds the cell font to a workbook font. The GDI font is not built here: the flag is set to 1
    /// so the first read of Font builds it.
    /// </summary>
    internal void BindSpreadFont(GrapeCity.Spreadsheet.Workbook workbook, GrapeCity.Spreadsheet.Font gfont)
    {
      this.workbook = workbook;
      _gFont = gfont;

      _makeFontFlag = 1;

      // Clears any earlier font so a stale GDI font is never returned before the rebuild.
      _font = null;
    }

    /// <summary>
    /// 	Gets or sets the font to use for the cell.
    /// </summary>
    /// <value>
    /// 	A <see cref="Font"/> object. The default is the font of the parent.
    /// </value>
    public Font Font
    {
      get
      {
        // Flag 1 means a workbook font is bound but not yet converted. After one conversion the
        // flag becomes 2, so later reads return the cached font.
        if (_makeFontFlag == 1)
        {
          // The "as Font" cast yields null if the conversion returns something other than a Font.
          _font = _gFont.ToGdiFont(workbook, GrapeCity.Spreadsheet.Win.FontExtension.FontCreator, 1f) as Font;
          this._makeFontFlag = 2;
        }
        return _font;
      }
      set
      {
        _font = value;
        // Assigning a font directly drops the workbook binding. Later reads then return this value
        // and never rebuild from the workbook font.
        _makeFontFlag = 0;
      }
    }

		internal bool HasFontStyle()
		{
      // False when no style is stored, or when the stored style has nothing set. In that case
      // ApplyFontStyle returns its input unchanged.
      return this._saveFontStyle != null && this._saveFontStyle.IsFontStyleSet();
    }

    internal SpreadFontStyle FontStyleSettings
    {
      get
      {
        return this._saveFontStyle;
      }
      set
      {
        this._saveFontStyle = value;
      }
    }

    /// <summary>
    /// Combines the stored font-style settings with the given style.
    /// </summary>
    internal System.Drawing.FontStyle ApplyFontStyle(System.Drawing.FontStyle originStyle)
		{
			if (HasFontStyle())
			{
				SpreadFontStyle curStyle = SpreadFontStyle.FromDrawingFontStyle(originStyle);
				// The stored settings are the first argument, so the merge can override the style
				// taken from the font.
				curStyle = SpreadFontStyle.Merge(this._saveFontStyle, curStyle);
				return curStyle.GetWindowFontSyle();
			}
			else
			{
				return originStyle;
			}
		}

    internal bool IsFontDirty
    {
      get
      {
        return this._resetKeepFontStyle;
      }
      set
      {
        this._resetKeepFontStyle = value;
      }
    }

    /// <summary>
    /// 	Gets or sets whether to display the primary button.
    /// </summary>
    /// <value>
    /// 	true if the primary button is enabled (visible); otherwise, false.
    /// </value>
    public bool DrawPrimaryButton
    {
      get { return _drawPrimaryButton; }
      set
      {
        _drawPrimaryButton = value;
      }
    }

    /// <summary>
    /// 	Gets or sets whether to display the secondary button.
    /// </summary>
    /// <value>
    /// 	true if the secondary button is enabled (visible); otherwise, false.
    /// </value>
    public bool DrawSecondaryButton
    {
      get { return _drawSecondaryButton; }
      set
      {
        _drawSecondaryButton = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the visual style to use for this appearance and operational state.
    /// </summary>
    /// <value>
    /// 	One of the <see cref="VisualStyles"/> values.
    /// </value>
    public VisualStyles VisualStyles
    {
      get { return _visualStyles; }
      set
      {
        _visualStyles = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the current sort state.
    /// </summary>
    /// <value>
    /// 	One of the <see cref="SortState"/> values.
    /// </value>
    public SortState SortState
    {
      get { return _sortState; }
      set
      {
        _sortState = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the current filtering state of the cell.
    /// </summary>
    public FilterState FilterState
    {
      get
      {
        return this._filterState;
      }
      set
      {
        this._filterState = value;
      }
    }

    /// <summary>
    /// 	Gets or sets whether the cell with this appearance has the mouse currently over it.
    /// </summary>
    /// <value>
    /// 	true if the cell has the mouse currently over it; otherwise, false. The default is false.
    /// </value>
    public bool MouseOver
    {
      get { return this._mouseOverSPR; }
      set
      {
        this._mouseOverSPR = value;
      }
    }

    /// <summary>
    /// 	Gets or sets whether to highlight this cell as the active cell.
    /// </summary>
    /// <value>
    /// 	true if the cell with this appearance is the active cell; otherwise, false. The default is false.
    /// </value>
    public bool ShowActive
    {
      get { return this._showActive; }
      set
      {
        this._showActive = value;
      }
    }

    /// <summary>
    /// 	Gets or sets whether to display zero values as zeros.
    /// </summary>
    /// <value>
    /// 	true if this cell is to display zero values as zeros; otherwise, false.
    /// </value>
    public bool DisplayZero
    {
      get { return this._displayZero; }
      set
      {
        this._displayZero = value;
      }
    }

    /// <summary>
    /// 	Gets or sets whether the contents are displayed in a right-to-left direction.
    /// </summary>
    /// <value>
    /// 	true if the cell displays its contents in a right-to-left direction; otherwise, false. The default is false.
    /// </value>
    public bool RightToLeft
    {
      get { return this._rightToLeft; }
      set
      {
        this._rightToLeft = value;
      }
    }

    /// <summary>
    /// 	Gets or sets whether the selection range intersects with this cell.
    /// </summary>
    /// <value>
    /// 	true if selection or fill extension range intersects with this cell; otherwise, false. The default is false.
    /// </value>
    public bool ContainsSelection
    {
      get { return this._containsSelection; }
      set
      {
        this._containsSelection = value;
      }
    }

    /// <summary>
    /// 	Gets or sets the distance between the border of the cell and the actual text in the cell.
    /// </summary>
    /// <value>
    /// 	An indent value given in pixels. The default is 0.
    /// </value>
    [FpDescriptionAttribute("Appearance.TextIndent")]
    public int TextIndent
    {
      get
      {
        return this._textIndent;
      }
      set
      {
        // Negative indents are rejected. Zero is allowed and is the default.
        if (value < 0)
        {
          throw new ArgumentOutOfRangeException();
        }

        this._textIndent = value;

      }
    }

    /// <summary>
    /// 	Gets or sets the additional space around the edges of the cell that will be ignored.
    /// </summary>
    /// <value>
    /// 	A <see cref="CellPadding"/> object. The default is an undefined cell padding.
    /// </value>
    public CellPadding CellPadding
    {
      get
      {
        // Created lazily, so the getter never returns null, even after null has been assigned.
        if (this._cellPadding == null)
        {
          this._cellPadding = new CellPadding();
        }
        return this._cellPadding;
      }
      set
      {
        this._cellPadding = value;
      }
    }

    /// <summary>
    /// 	Gets or sets whether a notification is displayed in the cell when it contains a note.
    /// </summary>
    /// <value>
    /// 	true if an notification is displayed in the cell ; otherwise, false. The default is false.
    /// </value>
    public bool DrawEditButton
    {
      get
      {
        return this._drawEditButtons;
      }
      set
      {
        this._drawEditButtons = value;
      }
    }

    /// <summary>
    /// 	Gets or sets whether the selection state is shown.
    /// </summary>
    internal bool ShowSelectionState
    {
      get
      {
        return this._showSelectionState;
      }
      set
      {
        this._showSelectionState = value;
      }
    }

    /// <summary>
    /// 	Gets or sets how the application assesses the row selectors after initialization.
    /// </summary>
    /// <value>
    /// 	A <see cref="RowSelectorState"/> value.
    /// </value>
    internal RowSelectorState RowSelector
    {
      get { return this._rowSelectorState; }
      set
      {
        this._rowSelectorState = value;
      }
    }
    #endregion
    #region use by paint and backcolor
    /// <summary>
    /// True once any of the four fonts has been replaced by ApplyDpiScaling and not yet restored by
    /// ResetFonts.
    /// </summary>
    private bool ScaleFontChanged()
    {
      if (this._scaledFontFlag == null)
        return false;
      for (int i = 0; i < this._scaledFontFlag.Length; i++)
      {
        if (this._scaledFontFlag[i])
          return true;
      }
      return false;
    }
    /// <summary>
    /// Divides the cell, null, lock and selection fonts by ScaleDimensionX and keeps the originals
    /// so ResetFonts can restore them. Array slots are 0 = Font, 1 = NullFont, 2 = LockFont, 3 =
    /// SelectionFont.
    /// </summary>
    internal Font[] ApplyDpiScaling()
    {
      // Returns null when there is no ratio to apply, or when scaling is already in effect.
      // Without the second check, a repeated call would scale the scaled fonts again and lose the
      // originals.
      if (this._vScaleRatio == 0 || this._vScaleRatio == 1 || ScaleFontChanged())
        return null;
      if (this._orginalScaleFont == null)
        this._orginalScaleFont = new Font[4];
      if (this._scaledFontFlag == null)
        this._scaledFontFlag = new bool[4];
      // Slots for null fonts stay null in the returned array.
      Font[] fo = new Font[4];
      if (Font != null)
      {
        fo[0] = Font_Scale(Font);
        if (fo[0] != null)
        {
          // The original is saved before it is replaced, so ResetFonts can put it back.
          this._orginalScaleFont[0] = Font;
          // Assigning through the Font property also drops any workbook font binding.
          Font = fo[0];
          this._scaledFontFlag[0] = true;
        }
      }
      if (NullFont != null)
      {
        fo[1] = Font_Scale(this.NullFont);
        if (fo[1] != null)
        {
          this._orginalScaleFont[1] = this.NullFont;
          this.NullFont = fo[1];
          this._scaledFontFlag[1] = true;
        }
      }
      if (LockFont != null)
      {
        fo[2] = Font_Scale(LockFont);
        if (fo[2] != null)
        {
          this._orginalScaleFont[2] = LockFont;
          LockFont = fo[2];
          this._scaledFontFlag[2] = true;
        }
      }
      if (SelectionFont != null)
      {
        fo[3] = Font_Scale(SelectionFont);
        if (fo[3] != null)
        {
          this._orginalScaleFont[3] = SelectionFont;
          this.SelectionFont = fo[3];
          this._scaledFontFlag[3] = true;
        }
      }
      return fo;
    }
    /// <summary>
    /// Builds a copy with the size divided by the ratio; for example, size 12 with ratio 1.5
    /// becomes 8. Family, style, unit and GDI settings are kept.
    /// </summary>
    private Font Font_Scale(Font f)
    {
      return new Font(f.FontFamily, (float)(f.Size / ScaleDimensionX), f.Style, f.Unit, f.GdiCharSet, f.GdiVerticalFont);
    }
    internal void ResetFonts()
    {
      ResetFonts(true);
    }
    /// <summary>
    /// Undoes ApplyDpiScaling. When disposable is true, the scaled fonts are disposed before the
    /// originals are restored; pass false if the scaled fonts are still in use elsewhere.
    /// </summary>
    internal void ResetFonts(bool disposable)
    {
      // Nothing was scaled, so there is nothing to restore.
      if (this._scaledFontFlag == null)
        return;
      // Only slots that were actually scaled are restored. A slot whose font is now null is
      // skipped, and its original is not put back.
      if (Font != null && this._scaledFontFlag[0])
      {
        if (disposable)
          Font.Dispose();
        this.Font = this._orginalScaleFont[0];
      }
      if (NullFont != null && this._scaledFontFlag[1])
      {
        if (disposable)
          NullFont.Dispose();
        if (this._scaledFontFlag[1])
          NullFont = this._orginalScaleFont[1];
      }
      if (LockFont != null && this._scaledFontFlag[2])
      {
        if (disposable)
          LockFont.Dispose();
        LockFont = this._orginalScaleFont[2];
      }
      if (SelectionFont != null && this._scaledFontFlag[3])
      {
        if (disposable)
          SelectionFont.Dispose();
        SelectionFont = this._orginalScaleFont[3];
      }
      // Clearing both arrays lets ApplyDpiScaling run again later.
      this._orginalScaleFont = null;
      this._scaledFontFlag = null;

    }
    /// <summary>
    /// Multiplies the four fonts by the ratio; for example, size 10 with ratio 1.25 becomes 12.5.
    /// Returns the previous fonts in slot order 0 = Font, 1 = NullFont, 2 = LockFont, 3 =
    /// SelectionFont, so they can be handed back to SetFonts later.
    /// </summary>
    internal Font[] ScaleFontsBy(float ratio)
    {
      Font[] f = new Font[4];
      // A null font is left null and its slot in the returned array stays null.
      if (Font != null)
      {
        f[0] = Font;
        // The new font is built from the current Font before the assignment, so every property is
        // read from the unscaled original.
        Font = new Font(Font.FontFamily, Font.Size * ratio, Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
      }
      if (NullFont != null)
      {
        f[1] = this.NullFont;
        NullFont = new Font(NullFont.FontFamily, NullFont.Size * ratio, NullFont.Style, NullFont.Unit, NullFont.GdiCharSet, NullFont.GdiVerticalFont);
      }
      if (LockFont != null)
      {
        f[2] = LockFont;
        LockFont = new Font(LockFont.FontFamily, LockFont.Size * ratio, LockFont.Style, LockFont.Unit, LockFont.GdiCharSet, LockFont.GdiVerticalFont);
      }
      if (SelectionFont != null)
      {
        f[3] = SelectionFont;
        SelectionFont = new Font(SelectionFont.FontFamily, SelectionFont.Size * ratio, SelectionFont.Style, SelectionFont.Unit, SelectionFont.GdiCharSet, SelectionFont.GdiVerticalFont);
      }
      return f;
    }
    /// <summary>
    /// Replaces all four fonts from the array, in the same slot order that ScaleFontsBy returns.
    /// When disposable is true, the current fonts are disposed first. The array must hold at least
    /// four entries, and null entries clear the matching font.
    /// </summary>
    internal void SetFonts(Font[] f, bool disposable)
    {
      if (disposable)
      {
        if (Font != null)
        {
          Font.Dispose();
        }
        if (NullFont != null)
        {
          NullFont.Dispose();
        }
        if (LockFont != null)
        {
          LockFont.Dispose();
        }
        if (SelectionFont != null)
        {
          SelectionFont.Dispose();
        }
      }
      // Assigning Font also drops any workbook font binding.
      Font = f[0];
      NullFont = f[1];
      LockFont = f[2];
      SelectionFont = f[3];
    }
    #endregion

    /// <summary>
    /// Gets or sets the Touch DropDown height scale
    /// </summary>
    public float TouchDropDownScale
    {
      get
      {
        return _touchDropDownScale;
      }
      set
      {
        _touchDropDownScale = value;
      }
    }

    /// <summary>
    /// Gets whether formulas are displayed.
    /// </summary>
    /// <value>
    /// true if formulas are displayed; otherwise, false. The default is false.
    /// </value>
    public bool DisplayFormulas
    {
      get
      {
        return _displayFormulas;
      }
      internal set
      {
        _displayFormulas = value;
      }
    }
	}
}
