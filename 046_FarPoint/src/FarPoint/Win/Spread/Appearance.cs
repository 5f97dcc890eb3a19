using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Text;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents how a cell looks.
    /// </summary>
    public class Appearance
    {
        internal int HitPart = 0;
        internal QualityMode RenderQuality;
        bool _isGrayscale;
        internal bool IsLocked;
        internal bool IsReadOnly;
        internal bool IsHovered;
        internal bool IsSelected;
        internal bool IsFocused;
        internal bool IsPressed;
        internal bool IsEnabled;
        internal bool IsActive;
        internal bool IsDropped;
        internal bool IsMarked;
        Color _backColor;
        Color _foreColor;
        Font _font;
        CellHorizontalAlignment _horizontalAlignment;
        CellVerticalAlignment _verticalAlignment;
        bool _drawPrimaryButton;
        bool _drawSecondaryButton;
        Color _selectionBackColor;
        Color _selectionForeColor;
        Color _lockBackColor;
        Color _lockForeColor;
        VisualStyles _visualStyles;
        SortState _sortState;
        FilterState _filterState;
        bool _mouseOver;
        bool _showActive;
        bool _displayZero;
        bool _rightToLeft;
        int _textIndent;
        bool _containsSelection;
        internal Color BorderColor;
        internal Color BorderHighlightColor;
        internal Color BorderShadowColor;
        internal Color FocusColor;
        internal Color HoverColor;
        internal Color PressedColor;
        internal bool IsDirty;
        /// <summary>
        /// Fields marked NonSerialized are skipped by formatter-based serialization and come back
        /// as defaults.
        /// </summary>
        [NonSerialized]
        PreferredSizeDirection _autoSizeDirection;
        [NonSerialized]
        bool _needsRefresh;
        [NonSerialized]
        Image _backgroundImage;
        int _dropDownWidth;
        [NonSerialized]
        internal bool IsInitialized;
        CellPadding _cellPadding;
        bool _drawEditButton;
        bool _isMerged;
        /// <summary>
        /// Unspecified until a caller assigns a level.
        /// </summary>
        LevelKind _style = LevelKind.Unspecified;
        Color _nullBackColor;
        Color _nullForeColor;
        Font _nullFont;
        Font _lockFont;
        Font _selectionFont;
        /// <summary>
        /// Starts at 1, which BackupFonts treats as unscaled.
        /// </summary>
        float _scaleDimensionX = 1.0f;
        RowSelectorState _rowSelector;
        internal bool IsRowSelectorVisible;
        SpreadView _ownerView;
        GrapeCity.Spreadsheet.Font _spreadFont;
        internal GrapeCity.Spreadsheet.Workbook SpreadWorkbook;
        /// <summary>
        /// Font conversion state: 0 means _font is used as assigned, 1 means a workbook font is
        /// waiting to be converted, 2 means it has been converted.
        /// </summary>
        int _fontState;
        [NonSerialized]
        SpreadFontStyle _fontStyleOverride;
        [NonSerialized]
        bool _useGdiFont;
        [NonSerialized]
        private Font[] _originalFonts;
        [NonSerialized]
        private bool[] _scaledFonts;

        /// <summary>
        /// Drop-down size ratio used for touch input. The default 1.5 makes the drop-down half
        /// again as large.
        /// </summary>
        float _touchDropDownScale = 1.5f;

        bool _displayFormulas;


        /// <summary>
        /// Initializes a new instance of the <see cref="Appearance"/> class.
        /// </summary>
        public Appearance()
        {
        }

        internal PreferredSizeDirection AutoSizeDirection
        {
            get
            {
                return this._autoSizeDirection;
            }
            set
            {
                this._autoSizeDirection = value;
            }
        }

        internal bool NeedsRefresh
        {
            get
            {
                return this._needsRefresh;
            }
            set
            {
                this._needsRefresh = value;
            }
        }

        internal Image BackgroundImage
        {
            get
            {
                return this._backgroundImage;
            }
            set
            {
                this._backgroundImage = value;
            }
        }

        internal int DropDownWidth
        {
            get
            {
                return this._dropDownWidth;
            }
            set
            {
                this._dropDownWidth = value;
            }
        }

        internal LevelKind Style
        {
            get
            {
                return this._style;
            }
            set
            {
                this._style = value;
            }
        }

        /// <summary>
        /// Indicating whether the component is grayscale.
        /// </summary>
        public bool IsGrayscale
        {
            get
            {
                return this._isGrayscale;
            }
            set
            {
                this._isGrayscale = value;
            }
        }


        /// <summary>
        /// Indicates whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            Appearance appearance = obj as Appearance;
            if (appearance == null)
            {
                return false;
            }
            else
            {
                // Equality covers almost every field, including transient ones such as the font
                // backup arrays, hover and pressed flags, and NeedsRefresh. Two appearances with
                // the same look can compare unequal while a zoom backup is in place.
                return (appearance._showActive == this._showActive) &&
                    (appearance.IsRowSelectorVisible == this.IsRowSelectorVisible) &&
                    (appearance.IsMarked == this.IsMarked) &&
                    (appearance._backColor.Equals(this._backColor)) &&
                    (object.Equals(appearance._backgroundImage, this._backgroundImage)) &&
                    (object.Equals(appearance._cellPadding, this._cellPadding)) &&
                    (appearance._containsSelection == this._containsSelection) &&
                    (appearance._style == this._style) &&
                    (appearance._displayZero == this._displayZero) &&
                    (appearance._drawEditButton == this._drawEditButton) &&
                    (appearance._drawPrimaryButton == this._drawPrimaryButton) &&
                    (appearance._drawSecondaryButton == this._drawSecondaryButton) &&
                    (object.Equals(appearance._fontStyleOverride, this._fontStyleOverride)) &&
                    (appearance._useGdiFont == this._useGdiFont) &&
                    (appearance._filterState == this._filterState) &&
                    (object.Equals(appearance._font, this._font)) &&
                    (appearance._foreColor.Equals(this._foreColor)) &&
                    (appearance._horizontalAlignment == this._horizontalAlignment) &&
                    (appearance._scaledFonts == this._scaledFonts) &&
                    (appearance.IsPressed == this.IsPressed) &&
                    (appearance.IsHovered == this.IsHovered) &&
                    (appearance.IsLocked == this.IsLocked) &&
                    (appearance._isGrayscale == this._isGrayscale) &&
                    (appearance.IsSelected == this.IsSelected) &&
                    (appearance.IsDropped == this.IsDropped) &&
                    (appearance.IsReadOnly == this.IsReadOnly) &&
                    (appearance.IsActive == this.IsActive) &&
                    (appearance.IsEnabled == this.IsEnabled) &&
                    (appearance._lockBackColor.Equals(this._lockBackColor)) &&
                    (object.Equals(appearance._lockFont, this._lockFont)) &&
                    (appearance._lockForeColor.Equals(this._lockForeColor)) &&
                    (appearance._mouseOver == this._mouseOver) &&
                    (appearance._nullBackColor.Equals(this._nullBackColor)) &&
                    (object.Equals(appearance._nullFont, this._nullFont)) &&
                    (appearance._nullForeColor.Equals(this._nullForeColor)) &&
                    (object.Equals(appearance._originalFonts, this._originalFonts)) &&
                    (appearance.IsInitialized == this.IsInitialized) &&
                    (appearance._rightToLeft == this._rightToLeft) &&
                    (appearance._rowSelector == this._rowSelector) &&
                    (appearance._scaleDimensionX == this._scaleDimensionX) &&
                    (appearance._selectionBackColor.Equals(this._selectionBackColor)) &&
                    (object.Equals(appearance._selectionFont, this._selectionFont)) &&
                    (appearance._selectionForeColor.Equals(this._selectionForeColor)) &&
                    (appearance._sortState == this._sortState) &&
                    (appearance._textIndent == this._textIndent) &&
                    (appearance._touchDropDownScale == this._touchDropDownScale) &&
                    (appearance._verticalAlignment == this._verticalAlignment) &&
                    (appearance._visualStyles == this._visualStyles) &&
                    (appearance._needsRefresh == this._needsRefresh) &&
                    (appearance._dropDownWidth == this._dropDownWidth) &&
                    (appearance._autoSizeDirection == this._autoSizeDirection);
            }
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="Appearance"/> class with the specified appearances.
        /// </summary>
        /// <param name="backColor">The default background color.</param>
        /// <param name="foreColor">The default text color.</param>
        /// <param name="font">The default text font.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="drawPrimaryButton">Indicates whether to draw the primary button inside the cell.</param>
        /// <param name="drawSecondaryButton">Indicates whether to draw the secondary button inside the cell.</param>
        /// <param name="selectionBackColor">The selection background color.</param>
        /// <param name="selectionForeColor">The selection text color.</param>
        /// <param name="lockBackColor">The locked cell background color.</param>
        /// <param name="lockForeColor">The locked cell text color.</param>
        /// <param name="visualStyle">The <see cref="T:FarPoint.Win.Spread.VisualStyles" /> enumerated value.</param>
        /// <param name="sortState">The <see cref="T:FarPoint.Win.Spread.SortState" /> enumerated value.</param>
        /// <param name="filterState">The <see cref="T:FarPoint.Win.Spread.FilterState" /> enumerated value.</param>
        /// <param name="mouseOver">Indicates whether the mouse is over the cell or column.</param>
        /// <param name="showActive">Indicates whether the cell has a selection.</param>
        /// <param name="displayZero">Indicates whether a cell shows zero (0).</param>
        /// <param name="rightToLeft">Indicates that the cell text is from right to left.</param>
        /// <param name="containsSelection">Indicates that a cell contains the selection during editing.</param>
        /// <param name="textIndent">Text indent</param>
        /// <param name="cellPadding">Padding of cell area</param>
        /// <param name="drawEditButtons">Indicates whether to draw the edit buttons.</param>
        /// <param name="nullBackColor">If a cell value is null, the cell background color.</param>
        /// <param name="nullForeColor">If a cell value is null, the cell text color.</param>
        /// <param name="nullFont">If a cell value is null, the cell text font.</param>
        /// <param name="lockFont">If the cell is locked, the cell text font.</param>
        /// <param name="selectionFont">If the cell is selected, the cell text font.</param>
        public Appearance(Color backColor, Color foreColor, Font font, CellHorizontalAlignment horizontalAlignment, CellVerticalAlignment verticalAlignment, bool drawPrimaryButton, bool drawSecondaryButton, Color selectionBackColor, Color selectionForeColor, Color lockBackColor, Color lockForeColor, VisualStyles visualStyle, SortState sortState, FilterState filterState, bool mouseOver, bool showActive, bool displayZero, bool rightToLeft, bool containsSelection, int textIndent, CellPadding cellPadding, bool drawEditButtons, Color nullBackColor, Color nullForeColor, Font nullFont, Font lockFont, Font selectionFont)
        {
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._font = font;
            this._horizontalAlignment = horizontalAlignment;
            this._verticalAlignment = verticalAlignment;
            this._drawPrimaryButton = drawPrimaryButton;
            this._drawSecondaryButton = drawSecondaryButton;
            this._selectionForeColor = selectionForeColor;
            this._selectionBackColor = selectionBackColor;
            this._lockBackColor = lockBackColor;
            this._lockForeColor = lockForeColor;
            this._visualStyles = visualStyle;
            this._sortState = sortState;
            this._filterState = filterState;
            this._mouseOver = mouseOver;
            this._showActive = showActive;
            this._displayZero = displayZero;
            this._rightToLeft = rightToLeft;
            this._textIndent = textIndent;
            this._containsSelection = containsSelection;
            this._cellPadding = cellPadding;
            this._drawEditButton = drawEditButtons;
            this._nullBackColor = nullBackColor;
            this._nullForeColor = nullForeColor;
            this._nullFont = nullFont;
            this._lockFont = lockFont;
            this._selectionFont = selectionFont;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Appearance"/> class with the specified appearances.
        /// </summary>
        /// <param name="backColor">The default background color.</param>
        /// <param name="foreColor">The default text color.</param>
        /// <param name="font">The default text font.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="drawPrimaryButton">Indicates whether to draw the primary button inside the cell.</param>
        /// <param name="drawSecondaryButton">Indicates whether to draw the secondary button inside the cell.</param>
        /// <param name="selectionBackColor">The selection background color.</param>
        /// <param name="selectionForeColor">The selection text color.</param>
        /// <param name="lockBackColor">The locked cell background color.</param>
        /// <param name="lockForeColor">The locked cell text color.</param>
        /// <param name="visualStyle">The <see cref="T:FarPoint.Win.Spread.VisualStyles" /> enumerated value.</param>
        /// <param name="sortState">The <see cref="T:FarPoint.Win.Spread.SortState" /> enumerated value.</param>
        /// <param name="filterState">The <see cref="T:FarPoint.Win.Spread.FilterState" /> enumerated value.</param>
        /// <param name="mouseOver">Indicates whether the mouse is over the cell or column.</param>
        /// <param name="showActive">Indicates whether the cell has a selection.</param>
        /// <param name="displayZero">Indicates whether a cell shows zero (0).</param>
        /// <param name="rightToLeft">Indicates that the cell text is from right to left.</param>
        /// <param name="containsSelection">Indicates that a cell contains the selection during editing.</param>
        /// <param name="textIndent">Text indent</param>
        /// <param name="cellPadding">Padding of cell area</param>
        /// <param name="drawEditButtons">Indicates whether to draw the edit buttons.</param>
        public Appearance(Color backColor, Color foreColor, Font font, CellHorizontalAlignment horizontalAlignment, CellVerticalAlignment verticalAlignment, bool drawPrimaryButton, bool drawSecondaryButton, Color selectionBackColor, Color selectionForeColor, Color lockBackColor, Color lockForeColor, VisualStyles visualStyle, SortState sortState, FilterState filterState, bool mouseOver, bool showActive, bool displayZero, bool rightToLeft, bool containsSelection, int textIndent, CellPadding cellPadding, bool drawEditButtons)
        {
            // Null, lock and selection fonts and colours are not set here and stay null or empty.
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._font = font;
            this._horizontalAlignment = horizontalAlignment;
            this._verticalAlignment = verticalAlignment;
            this._drawPrimaryButton = drawPrimaryButton;
            this._drawSecondaryButton = drawSecondaryButton;
            this._selectionForeColor = selectionForeColor;
            this._selectionBackColor = selectionBackColor;
            this._lockBackColor = lockBackColor;
            this._lockForeColor = lockForeColor;
            this._visualStyles = visualStyle;
            this._sortState = sortState;
            this._filterState = filterState;
            this._mouseOver = mouseOver;
            this._showActive = showActive;
            this._displayZero = displayZero;
            this._rightToLeft = rightToLeft;
            this._textIndent = textIndent;
            this._containsSelection = containsSelection;
            this._cellPadding = cellPadding;
            this._drawEditButton = drawEditButtons;

        }

        /// <overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="Appearance"/> class
        /// with the specified appearances.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="Appearance"/> class
        /// with the specified appearances.
        /// </summary>
        /// <param name="backColor">The default background color.</param>
        /// <param name="foreColor">The default text color.</param>
        /// <param name="font">The default text font.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="drawPrimaryButton">Indicates whether to draw the 
        /// primary button inside the cell.</param>
        /// <param name="drawSecondaryButton">Indicates whether to draw the 
        /// secondary button inside the cell.</param>
        /// <param name="selectionBackColor">The selection background color.</param>
        /// <param name="selectionForeColor">The selection text color.</param>
        /// <param name="lockBackColor">The locked cell background color.</param>
        /// <param name="lockForeColor">The locked cell text color.</param>
        /// <param name="visualStyle">The <see cref="T:FarPoint.Win.Spread.VisualStyles" /> enumerated value.</param>
        /// <param name="sortState">The <see cref="T:FarPoint.Win.Spread.SortState" /> enumerated value.</param>
        /// <param name="filterState">The <see cref="T:FarPoint.Win.Spread.FilterState" /> enumerated value.</param>
        /// <param name="mouseOver">Indicates whether the mouse is over 
        /// the cell or column.</param>
        /// <param name="showActive">Indicates whether the cell has a 
        /// selection.</param>
        /// <param name="displayZero">Indicates whether a cell shows zero (0).</param>
        /// <param name="rightToLeft">Indicates that the cell text is from 
        /// right to left.</param>
        /// <param name="containsSelection">Indicates that a cell contains 
        /// the selection during editing.</param>
        /// <param name="textIndent">Text indent</param>
        public Appearance(Color backColor, Color foreColor, Font font, CellHorizontalAlignment horizontalAlignment, CellVerticalAlignment verticalAlignment, bool drawPrimaryButton, bool drawSecondaryButton, Color selectionBackColor, Color selectionForeColor, Color lockBackColor, Color lockForeColor, VisualStyles visualStyle, SortState sortState, FilterState filterState, bool mouseOver, bool showActive, bool displayZero, bool rightToLeft, bool containsSelection, int textIndent)
        {
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._font = font;
            this._horizontalAlignment = horizontalAlignment;
            this._verticalAlignment = verticalAlignment;
            this._drawPrimaryButton = drawPrimaryButton;
            this._drawSecondaryButton = drawSecondaryButton;
            this._selectionForeColor = selectionForeColor;
            this._selectionBackColor = selectionBackColor;
            this._lockBackColor = lockBackColor;
            this._lockForeColor = lockForeColor;
            this._visualStyles = visualStyle;
            this._sortState = sortState;
            this._filterState = filterState;
            this._mouseOver = mouseOver;
            this._showActive = showActive;
            this._displayZero = displayZero;
            this._rightToLeft = rightToLeft;
            this._textIndent = textIndent;
            this._containsSelection = containsSelection;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Appearance"/> class
        /// with the specified appearances.
        /// </summary>
        /// <param name="backColor">The default background color.</param>
        /// <param name="foreColor">The default text color.</param>
        /// <param name="font">The default text font.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="drawPrimaryButton">Indicates whether to draw the 
        /// primary button inside the cell.</param>
        /// <param name="drawSecondaryButton">Indicates whether to draw the 
        /// secondary button inside the cell.</param>
        /// <param name="selectionBackColor">The selection background color.</param>
        /// <param name="selectionForeColor">The selection text color.</param>
        /// <param name="lockBackColor">The locked cell background color.</param>
        /// <param name="lockForeColor">The locked cell text color.</param>
        /// <param name="visualStyle">The <see cref="T:FarPoint.Win.Spread.VisualStyles" /> enumerated value.</param>
        /// <param name="sortState">The <see cref="T:FarPoint.Win.Spread.SortState" /> enumerated value.</param>
        /// <param name="filterState">The <see cref="T:FarPoint.Win.Spread.FilterState" /> enumerated value.</param>
        /// <param name="mouseOver">Indicates whether the mouse is over 
        /// the cell or column.</param>
        /// <param name="showActive">Indicates whether the cell has a 
        /// selection.</param>
        /// <param name="displayZero">Indicates whether a cell shows zero (0).</param>
        /// <param name="rightToLeft">Indicates that the cell text is from 
        /// right to left.</param>
        public Appearance(Color backColor, Color foreColor, Font font, CellHorizontalAlignment horizontalAlignment, CellVerticalAlignment verticalAlignment, bool drawPrimaryButton, bool drawSecondaryButton, Color selectionBackColor, Color selectionForeColor, Color lockBackColor, Color lockForeColor, VisualStyles visualStyle, SortState sortState, FilterState filterState, bool mouseOver, bool showActive, bool displayZero, bool rightToLeft)
        {
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._font = font;
            this._horizontalAlignment = horizontalAlignment;
            this._verticalAlignment = verticalAlignment;
            this._drawPrimaryButton = drawPrimaryButton;
            this._drawSecondaryButton = drawSecondaryButton;
            this._selectionForeColor = selectionForeColor;
            this._selectionBackColor = selectionBackColor;
            this._lockBackColor = lockBackColor;
            this._lockForeColor = lockForeColor;
            this._visualStyles = visualStyle;
            this._sortState = sortState;
            this._filterState = filterState;
            this._mouseOver = mouseOver;
            this._showActive = showActive;
            this._displayZero = displayZero;
            this._rightToLeft = rightToLeft;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Appearance"/> class
        /// with the specified appearances.
        /// </summary>
        /// <param name="backColor">The default background color.</param>
        /// <param name="foreColor">The default text color.</param>
        /// <param name="font">The default text font.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="drawPrimaryButton">Indicates whether to draw the 
        /// primary button inside the cell.</param>
        /// <param name="drawSecondaryButton">Indicates whether to draw the 
        /// secondary button inside the cell.</param>
        /// <param name="selectionBackColor">The selection background color.</param>
        /// <param name="selectionForeColor">The selection text color.</param>
        /// <param name="lockBackColor">The locked cell background color.</param>
        /// <param name="lockForeColor">The locked cell text color.</param>
        /// <param name="visualStyle">The <see cref="T:FarPoint.Win.Spread.VisualStyles" /> enumerated value.</param>
        /// <param name="sortState">The <see cref="T:FarPoint.Win.Spread.SortState" /> enumerated value.</param>
        /// <param name="filterState">The <see cref="T:FarPoint.Win.Spread.FilterState" /> enumerated value.</param>
        public Appearance(Color backColor, Color foreColor, Font font, CellHorizontalAlignment horizontalAlignment, CellVerticalAlignment verticalAlignment, bool drawPrimaryButton, bool drawSecondaryButton, Color selectionBackColor, Color selectionForeColor, Color lockBackColor, Color lockForeColor, VisualStyles visualStyle, SortState sortState, FilterState filterState)
        {
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._font = font;
            this._horizontalAlignment = horizontalAlignment;
            this._verticalAlignment = verticalAlignment;
            this._drawPrimaryButton = drawPrimaryButton;
            this._drawSecondaryButton = drawSecondaryButton;
            this._selectionForeColor = selectionForeColor;
            this._selectionBackColor = selectionBackColor;
            this._lockBackColor = lockBackColor;
            this._lockForeColor = lockForeColor;
            this._visualStyles = visualStyle;
            this._sortState = sortState;
            this._filterState = filterState;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Appearance"/> class
        /// with the specified appearances.
        /// </summary>
        /// <param name="backColor">The default background color.</param>
        /// <param name="foreColor">The default text color.</param>
        /// <param name="font">The default text font.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="drawPrimaryButton">Indicates whether to draw the primary button inside the cell.</param>
        /// <param name="drawSecondaryButton">Indicates whether to draw the secondary button inside the cell.</param>
        /// <param name="selectionBackColor">The selection background color.</param>
        /// <param name="selectionForeColor">The selection text color.</param>
        /// <param name="lockBackColor">The locked cell background color.</param>
        /// <param name="lockForeColor">The locked cell text color.</param>
        /// <param name="visualStyle">The <see cref="T:FarPoint.Win.Spread.VisualStyles" /> enumerated value.</param>
        public Appearance(Color backColor, Color foreColor, Font font, CellHorizontalAlignment horizontalAlignment, CellVerticalAlignment verticalAlignment, bool drawPrimaryButton, bool drawSecondaryButton, Color selectionBackColor, Color selectionForeColor, Color lockBackColor, Color lockForeColor, VisualStyles visualStyle)
        {
            // Fields not passed in keep their type defaults, so sort and filter state, DisplayZero
            // and all the flags start as zero or false.
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._font = font;
            this._horizontalAlignment = horizontalAlignment;
            this._verticalAlignment = verticalAlignment;
            this._drawPrimaryButton = drawPrimaryButton;
            this._drawSecondaryButton = drawSecondaryButton;
            this._selectionForeColor = selectionForeColor;
            this._selectionBackColor = selectionBackColor;
            this._lockBackColor = lockBackColor;
            this._lockForeColor = lockForeColor;
            this._visualStyles = visualStyle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Appearance"/> class with the specified appearances.
        /// </summary>
        /// <param name="backColor">The default background color.</param>
        /// <param name="foreColor">The default text color.</param>
        /// <param name="font">The default text font.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="drawPrimaryButton">Indicates whether to draw the primary button inside the cell.</param>
        /// <param name="drawSecondaryButton">Indicates whether to draw the secondary button inside the cell.</param>
        /// <param name="selectionBackColor">The selection background color.</param>
        /// <param name="selectionForeColor">The selection text color.</param>
        /// <param name="lockBackColor">The locked cell background color.</param>
        /// <param name="lockForeColor">The locked cell text color.</param>
        public Appearance(Color backColor, Color foreColor, Font font, CellHorizontalAlignment horizontalAlignment, CellVerticalAlignment verticalAlignment, bool drawPrimaryButton, bool drawSecondaryButton, Color selectionBackColor, Color selectionForeColor, Color lockBackColor, Color lockForeColor)
        {
            // This overload, unlike the longer ones, sets the state fields explicitly. DisplayZero
            // becomes true here, while the longer overloads that do not take displayZero leave it
            // false.
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._font = font;
            this._horizontalAlignment = horizontalAlignment;
            this._verticalAlignment = verticalAlignment;
            this._drawPrimaryButton = drawPrimaryButton;
            this._drawSecondaryButton = drawSecondaryButton;
            this._selectionForeColor = selectionForeColor;
            this._selectionBackColor = selectionBackColor;
            this._lockBackColor = lockBackColor;
            this._lockForeColor = lockForeColor;
            this._visualStyles = VisualStyles.Auto;
            this._sortState = SortState.None;
            this._filterState = FilterState.None;
            this._mouseOver = false;
            this._showActive = false;
            this._displayZero = true;
            this._rightToLeft = false;
        }

        internal SpreadView OwnerView
        {
            get
            {
                return _ownerView;
            }
            set
            {
                _ownerView = value;
            }
        }

        /// <summary>
        /// Gets or sets a cell value is null, the cell background color.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Color" /> structure that represents a cell value is null, the cell background color.
        /// </value>
        /// <remarks>
        /// The NullBackColor is the background for the cell when the 
        /// value of the cell is empty in a bound data source. The base 
        /// class default is <b>Color.Transparent</b>.
        /// </remarks>
        public Color NullBackColor
        {
            get
            {
                // Grayscale is applied on read only. The stored colour keeps its full value and
                // comes back once IsGrayscale is turned off.
                if (!IsGrayscale)
                {
                    return _nullBackColor;
                }
                else
                {
                    return ElementWindowless.ToGrayscale(_nullBackColor);
                }
            }
            set
            {
                _nullBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a cell value is null, the cell text color.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Color" /> structure that represents a cell value is null, the cell text color.
        /// </value>
        /// <remarks>
        /// The NullForeColor is the cell's text color when the 
        /// value of the cell is empty in a bound data source. The base 
        /// class default is <b>Color.Transparent</b>.
        /// </remarks>
        public Color NullForeColor
        {
            get
            {
                if (!IsGrayscale)
                {
                    return this._nullForeColor;
                }
                else
                {
                    return ElementWindowless.ToGrayscale(this._nullForeColor);
                }
            }
            set
            {
                this._nullForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a cell value is null, the cell text font.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Font" /> structure that represents a cell value is null, the cell text font.
        /// </value>
        /// <remarks>
        /// The NullFont is the font used to display text in the cell when 
        /// the value of the cell is empty in a bound data source. 
        /// The base class default is <b>Arial, 8.25, Regular, Point</b>.
        /// </remarks>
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
        /// Gets or sets a cell lock, the cell text font.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Font" /> structure that represents a cell lock, the cell text font.
        /// </value>
        /// <remarks>
        /// The LockFont is the font used to display text in the cell when 
        /// the cell is locked. 
        /// The base class default is <b>Arial, 8.25, Regular, Point</b>.
        /// </remarks>
        public Font LockFont
        {
            get
            {
                return this._lockFont;
            }
            set
            {
                this._lockFont = value;
            }
        }

        /// <summary>
        /// Gets or sets a cell selection, the cell text font.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Font" /> structure that represents a cell selection, the cell text font.
        /// </value>
        /// <remarks>
        /// The SelectionFont is the font used to display text in the cell when 
        /// the cell is selected. 
        /// The base class default is <b>Arial, 8.25, Regular, Point</b>.
        /// </remarks>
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
        /// Gets or sets a cell background color.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Color" /> structure that represents a cell background color.
        /// </value>
        /// <remarks>
        /// The BackColor is the cell's background color. The base class default is <b>Color.White</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Columns(0).BackColor = System.Drawing.SystemColors.Menu
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Columns[0].BackColor = System.Drawing.SystemColors.Menu;
        /// </code>
        /// </example>
        public Color BackColor
        {
            get
            {
                if (!IsGrayscale)
                {
                    return this._backColor;
                }
                else
                {
                    return ElementWindowless.ToGrayscale(this._backColor);
                }
            }
            set
            {
                this._backColor = value;
            }
        }

        /// <summary>
        /// Gets magnification ratio of horizontal direction.
        /// </summary>
        /// <value>Magnification ratio of horizontal direction.</value>
        public float ScaleDimensionX
        {
            get
            {
                return this._scaleDimensionX;
            }

            // Zero and negative values are ignored without an error, so the scale stays positive.
            // InitScaleFont can therefore divide by it.
            internal set
            {
                if (value > 0)
                {
                    this._scaleDimensionX = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a cell text color.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Color" /> structure that represents a cell text color.
        /// </value>
        /// <remarks>
        /// The ForeColor is the cell's text color.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Columns(0).ForeColor = System.Drawing.Color.Red
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Columns[0].ForeColor = System.Drawing.Color.Red;
        /// </code>
        /// </example>
        public Color ForeColor
        {
            get
            {
                if (!IsGrayscale)
                {
                    return this._foreColor;
                }
                else
                {
                    return ElementWindowless.ToGrayscale(this._foreColor);
                }
            }
            set
            {
                this._foreColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a cell selection background color.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Color" /> structure that represents a cell selection background color.
        /// </value>
        /// <remarks>
        /// The SelectionBackColor is the background color for the selection. The base class default is <b>Color.Empty</b> which means the theme color is used.
        /// Note that this color is only used with Classic and Color visual styles. Other visual styles will use their own highlight colors for selection background.
        /// </remarks>
        public Color SelectionBackColor
        {
            // Unlike the other colour getters, the selection colours are returned without
            // grayscale conversion.
            get
            {
                return this._selectionBackColor;
            }
            set
            {
                this._selectionBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a cell selection text color.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Color" /> structure that represents a cell selection text color.
        /// </value>
        /// <remarks>
        /// The SelectionForeColor is the text color for the selection. The base class default is <b>Color.White</b>.
        /// Note that this color is only used with Classic and Color visual styles. Other visual styles will use their own highlight colors for selection text.
        /// </remarks>
        public Color SelectionForeColor
        {
            get
            {
                return this._selectionForeColor;
            }
            set
            {
                this._selectionForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a locked cell background color.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Color" /> structure that represents a locked cell background color.
        /// </value>
        /// <remarks>
        /// The LockBackColor is the background color for the locked cells. The base class default is <b>Color.White</b>.
        /// </remarks>
        public Color LockBackColor
        {
            get
            {
                if (!IsGrayscale)
                {
                    return this._lockBackColor;
                }
                else
                {
                    return ElementWindowless.ToGrayscale(this._lockBackColor);
                }
            }
            set
            {
                this._lockBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a locked cell text color.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.Drawing.Color" /> structure that represents a locked cell text color.
        /// </value>
        /// <remarks>
        /// The LockForeColor is the text color for the locked cells. The base class default is <b>Color.Black</b>.
        /// </remarks>
        public Color LockForeColor
        {
            get
            {
                if (!IsGrayscale)
                {
                    return this._lockForeColor;
                }
                else
                {
                    return ElementWindowless.ToGrayscale(this._lockForeColor);
                }
            }
            set
            {
                this._lockForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.CellHorizontalAlignment" /> enumerated value that specifies the horizontal alignment.
        /// </value>
        /// <remarks>
        /// The HorizontalAlignment property specifies how to align the cells. 
        /// The base class default is <b>CellHorizontalAlignment.Left</b>.
        /// </remarks>
        public CellHorizontalAlignment HorizontalAlignment
        {
            get
            {
                return this._horizontalAlignment;
            }
            set
            {
                this._horizontalAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.CellVerticalAlignment" /> enumerated value that specifies the vertical alignment.
        /// </value>
        /// <remarks>
        /// The VerticalAlignment property specifies how you want to align the cells. 
        /// The base class default is <b>CellVerticalAlignment.Top</b>.
        /// </remarks>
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
        /// Attaching clears the stored GDI font and moves to state 1. The next Font read then
        /// builds a fresh font from the workbook font instead of returning a stale one.
        /// </summary>
        internal void AttachWorkbook(GrapeCity.Spreadsheet.Workbook workbook, GrapeCity.Spreadsheet.Font font)
        {
            this.SpreadWorkbook = workbook;
            this._spreadFont = font;
            this._fontState = 1;
            this._font = null;
        }

        /// <summary>
        /// Gets or sets the font applied to the text.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Font" /> structure that represents the font to apply to the text.
        /// </value>
        /// <remarks>
        /// The Font property specifies the <see cref="T:System.Drawing.Font" /> to apply to the text.
        /// The base class default is <b>Arial, 8.25, Regular, Point</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Columns(0).Font = New Font("Arial", 8, FontStyle.Regular)
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Columns[0].Font = new Font("Arial", 8, FontStyle.Regular);
        /// </code>
        /// </example>
        public Font Font
        {
            get
            {
                // The font is resolved lazily. State 1 means a spreadsheet font is attached but
                // not yet converted. The first read builds the GDI font at scale 1 and moves to
                // state 2, so later reads reuse it.
                if (_fontState == 1)
                {
                    // The cast with as yields null if the conversion does not return a
                    // System.Drawing.Font. The state still moves to 2, so this Font stays null
                    // until it is set.
                    _font = _spreadFont.ToGdiFont(SpreadWorkbook, FontExtension.FontCreator, 1f, 0) as Font;
                    _fontState = 2;
                }
                return this._font;
            }
            set
            {
                // Any explicit set moves the state to 0, so a pending workbook font is never
                // converted over the assigned value. This includes the font swaps done when
                // scaling and restoring.
                this._font = value;
                _fontState = 0;
            }
        }

        internal bool HasFontStyle()
        {
            // A null override, or one with nothing set, counts as no override.
            return (_fontStyleOverride != null && _fontStyleOverride.IsFontStyleSet());
        }
        internal SpreadFontStyle FontStyleOverride
        {
            get
            {
                return _fontStyleOverride;
            }
            set
            {
                _fontStyleOverride = value;
            }
        }

        /// <summary>
        /// Leaves the style as given unless an override has something set. Otherwise it merges the
        /// override onto the current style and converts back to a System.Drawing FontStyle.
        /// </summary>
        internal FontStyle ApplyFontStyle(FontStyle currentFontStyle)
        {
            if (HasFontStyle())
            {
                SpreadFontStyle style = SpreadFontStyle.FromDrawingFontStyle(currentFontStyle);
                style = SpreadFontStyle.Merge(_fontStyleOverride, style);
                return style.GetWindowFontSyle();
            }
            return currentFontStyle;
        }
        internal bool UseGdiFont
        {
            get
            {
                return _useGdiFont;
            }
            set
            {
                _useGdiFont = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the primary button 
        /// is displayed in the cell.
        /// </summary>
        /// <value>
        /// true if a button is displayed; otherwise, false.
        /// </value>
        /// <remarks>
        /// The DrawPrimaryButton property specifies whether to draw the primary button 
        /// inside the cell. The base class default is <b>false</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.DrawPrimaryButton = True
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.DrawPrimaryButton = true;
        /// </code>
        /// </example>
        public bool DrawPrimaryButton
        {
            get
            {
                return this._drawPrimaryButton;
            }
            set
            {
                this._drawPrimaryButton = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a secondary button 
        /// is displayed in the cell.
        /// </summary>
        /// <value>
        /// true if a button is displayed; otherwise, false.
        /// </value>
        /// <remarks>
        /// The DrawSecondaryButton property specifies whether to draw the secondary button 
        /// inside the cell. The base class default is <b>false</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.DrawSecondaryButton = True
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.DrawSecondaryButton = true;
        /// </code>
        /// </example>
        public bool DrawSecondaryButton
        {
            get
            {
                return this._drawSecondaryButton;
            }
            set
            {
                this._drawSecondaryButton = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to paint with VisualStyles.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.VisualStyles" /> enumerated value 
        /// that indicates whether to paint with VisualStyles.
        /// </value>
        /// <remarks>
        /// The VisualStyle property specifies whether to paint with VisualStyles. 
        /// The base class default is <b>VisualStyles.Auto</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.VisualStyles = VisualStyles.On
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.VisualStyles = VisualStyles.On;
        /// </code>
        /// </example>
        public VisualStyles VisualStyles
        {
            get
            {
                return this._visualStyles;
            }
            set
            {
                this._visualStyles = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the sorting order of the sort indicator.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.SortState" /> enumerated value that indicates the sorting 
        /// order of the sort indicator.
        /// </value>
        /// <remarks>
        /// The SortState property specifies whether the sort is sorted ascending or 
        /// if the sort is sorted descending. 
        /// The base class default is <b>NONE</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.SortState = SortState.None
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.SortState = SortState.None;
        /// </code>
        /// </example>
        public SortState SortState
        {
            get
            {
                return this._sortState;
            }
            set
            {
                this._sortState = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the type of filter indicator.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.FilterState" /> enumerated value that indicates the type 
        /// of filter indicator.
        /// </value>
        /// <remarks>
        /// The FilterState property specifies whether a cell value matches a filter
        /// or if the cell value does not match a filter.  
        /// The base class default is <b>NONE</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.FilterState = FilterState.None
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.FilterState = FilterState.None;
        /// </code>
        /// </example>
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
        /// Gets or sets the value indicating whether the mouse is over the cell.
        /// </summary>
        /// <value>
        /// true if the mouse is over the column or cell; otherwise, false.
        /// </value>
        /// <remarks>
        /// The MouseOver property specifies whether the mouse is over the current cell.
        /// The base class default is <b>false</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.MouseOver = True
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.MouseOver = true;
        /// </code>
        /// </example>
        public bool MouseOver
        {
            get
            {
                return this._mouseOver;
            }
            set
            {
                this._mouseOver = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the active cell is shown.
        /// </summary>
        /// <value>
        /// true if selected cell is shown; otherwise, false.
        /// </value>
        /// <remarks>
        /// The ShowActive property specifies whether the selected cell, 
        /// or the cell with the focus, is shown. 
        /// The base class default is <b>false</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.ShowActive = True
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.ShowActive = true;
        /// </code>
        /// </example>
        public bool ShowActive
        {
            get
            {
                return this._showActive;
            }
            set
            {
                this._showActive = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether empty cells show zeros and other 
        /// values that are considered zero.
        /// </summary>
        /// <value>
        /// true to display zeros; otherwise, false.
        /// </value>
        /// <remarks>
        /// The DisplayZero property specifies whether an empty cell has a value
        /// or whether the empty cell shows a value of zero. 
        /// The base class default is <b>true</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.DisplayZero = True
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.DisplayZero = true;
        /// </code>
        /// </example>
        public bool DisplayZero
        {
            get
            {
                return this._displayZero;
            }
            set
            {
                this._displayZero = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether cells are read from right to left.
        /// </summary>
        /// <value>
        /// true if cells are written from right to left; otherwise, false.
        /// </value>
        /// <remarks>
        /// The RightToLeft property specifies <b>false</b> to read the cells from
        /// left to right and <b>true</b> to read the cells from right to left. 
        /// The base class default is <b>false</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.RightToLeft = True
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.RightToLeft = true;
        /// </code>
        /// </example>
        public bool RightToLeft
        {
            get
            {
                return this._rightToLeft;
            }
            set
            {
                this._rightToLeft = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether selected cell is in the selection border.
        /// </summary>
        /// <value>
        /// true if the cell is contained in the selection border; otherwise, false.
        /// </value>
        /// <remarks>
        /// The ContainsSelection property specifies whether the cell has a 
        /// selection border around it. 
        /// The base class default is <b>false</b>.
        /// </remarks>
        /// <example>[Visual Basic]
        /// <code>
        /// RalraNo1.ActiveSheet.Cells(1,0).Appearance.ContainsSelection = True
        /// </code>
        /// </example>
        /// <example>[C#]
        /// <code>
        /// ralraNo1.ActiveSheet.Cells[1,0].Appearance.ContainsSelection = true;
        /// </code>
        /// </example>
        public bool ContainsSelection
        {
            get
            {
                return this._containsSelection;
            }
            set
            {
                this._containsSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets the amount of text indent.
        /// </summary>
        /// <value>
        /// Text indent amount
        /// </value>
        [FpDescription("Appearance.TextIndent")]
        public int TextIndent
        {
            get
            {
                return _textIndent;
            }
            // Negative indents throw ArgumentOutOfRangeException, and the stored value is left
            // unchanged.
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _textIndent = value;
            }
        }

        /// <summary>
        /// Gets or sets the padding that is inserted into a cell area.
        /// </summary>
        /// <value>
        /// Padding that is inserted into a cell area
        /// </value>
        public CellPadding CellPadding
        {
            // The padding is created on first read, so this getter never returns null. Assigning
            // null only defers that until the next read.
            get
            {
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
        /// Indicates whether to draw the edit buttons.
        /// </summary>
        /// <value>
        /// Whether to draw the edit buttons.
        /// </value>
        /// <remarks>
        /// If this property is true, the edit buttons are drawn on a target cell.
        /// </remarks>
        public bool DrawEditButton
        {
            get
            {
                return this._drawEditButton;
            }
            set
            {
                this._drawEditButton = value;
            }
        }

        internal bool IsMerged
        {
            get
            {
                return this._isMerged;
            }
            set
            {
                this._isMerged = value;
            }
        }

        internal RowSelectorState RowSelector
        {
            get
            {
                return this._rowSelector;
            }
            set
            {
                this._rowSelector = value;
            }
        }

        /// <summary>
        /// True once any of the four slots has been replaced by BackupFonts and not yet restored.
        /// </summary>
        private bool FontInitialScale()
        {
            if (_scaledFonts == null)
            {
                return false;
            }

            for (int i = 0; i < _scaledFonts.Length; i++)
            {
                if (_scaledFonts[i])
                {
                    return true;
                }
            }

            return false;
        }

        internal Font[] BackupFonts()
        {
            // No backup happens at scale 1, when the scale is 0, or while any font is still marked
            // scaled. That stops a second call from dividing fonts that are already divided and
            // losing the originals.
            if (_scaleDimensionX == 0 || _scaleDimensionX == 1f || FontInitialScale() == true)
            {
                return null;
            }

            // Both arrays use the same four slots: 0 Font, 1 NullFont, 2 LockFont, 3
            // SelectionFont. RestoreCachedFonts and SetFonts rely on this order.
            if (_originalFonts == null)
            {
                _originalFonts = new Font[4];
            }

            if (_scaledFonts == null)
            {
                _scaledFonts = new bool[4];
            }

            // Despite its name, this array receives the newly built reduced fonts, not the
            // previous ones. Slots stay null for fonts that were null.
            Font[] prevFonts = new Font[4];

            // Reading Font here may first convert an attached workbook font (state 1). The
            // original saved below is then that converted font.
            if (Font != null)
            {
                prevFonts[0] = InitScaleFont(Font);
                if (prevFonts[0] != null)
                {
                    // The original is saved before the property is replaced, and the slot is
                    // flagged. RestoreCachedFonts acts only on flagged slots.
                    _originalFonts[0] = Font;
                    Font = prevFonts[0];
                    _scaledFonts[0] = true;
                }
            }

            if (NullFont != null)
            {
                prevFonts[1] = InitScaleFont(NullFont);
                if (prevFonts[1] != null)
                {
                    _originalFonts[1] = NullFont;
                    NullFont = prevFonts[1];
                    _scaledFonts[1] = true;
                }
            }

            if (LockFont != null)
            {
                prevFonts[2] = InitScaleFont(LockFont);
                if (prevFonts[2] != null)
                {
                    _originalFonts[2] = LockFont;
                    LockFont = prevFonts[2];
                    _scaledFonts[2] = true;
                }
            }

            if (SelectionFont != null)
            {
                prevFonts[3] = InitScaleFont(SelectionFont);
                if (prevFonts[3] != null)
                {
                    _originalFonts[3] = SelectionFont;
                    SelectionFont = prevFonts[3];
                    _scaledFonts[3] = true;
                }

            }
            return prevFonts;
        }

        /// <summary>
        /// Divides the size by the horizontal scale to undo it ahead of time. With ScaleDimensionX
        /// 1.5, a 12pt font becomes 8pt. Family, style, unit, charset and vertical flag are kept.
        /// </summary>
        private Font InitScaleFont(Font font)
        {
            return new Font(font.FontFamily, font.Size / this.ScaleDimensionX, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
        }

        /// <summary>
        /// Always disposes the reduced fonts while restoring.
        /// </summary>
        internal void RestoreFonts()
        {
            RestoreCachedFonts(true);
        }

        /// <summary>
        /// Does nothing until BackupFonts has flagged a slot. For each flagged, non-null font, the
        /// reduced font is disposed when allowUserFonts is true, then the saved original is put
        /// back.
        /// </summary>
        internal void RestoreCachedFonts(bool allowUserFonts)
        {
            if (_scaledFonts == null)
            {
                return;
            }

            if (Font != null && _scaledFonts[0])
            {
                if (allowUserFonts)
                {
                    Font.Dispose();
                }
                Font = _originalFonts[0];
            }
            if (NullFont != null && _scaledFonts[1])
            {
                if (allowUserFonts)
                {
                    NullFont.Dispose();
                }
                if (_scaledFonts[1] == true)
                {
                    NullFont = _originalFonts[1];
                }
            }
            if (LockFont != null && _scaledFonts[2])
            {
                if (allowUserFonts)
                {
                    LockFont.Dispose();
                }
                LockFont = _originalFonts[2];
            }
            if (SelectionFont != null && _scaledFonts[3])
            {
                if (allowUserFonts)
                {
                    SelectionFont.Dispose();
                }
                SelectionFont = _originalFonts[3];
            }

            // Clearing both arrays resets the guard in BackupFonts, so the next call can scale
            // again from the restored originals.
            _originalFonts = null;
            _scaledFonts = null;
        }

        /// <summary>
        /// Builds enlarged copies and returns the fonts they replace, in slot order 0 Font, 1
        /// NullFont, 2 LockFont, 3 SelectionFont. The caller owns the returned fonts and can hand
        /// them to SetFonts to undo. Example: 10pt at zoom 1.25 becomes 12.5pt.
        /// </summary>
        internal Font[] ScaleFonts(float zoomFactor)
        {
            Font[] fonts = new Font[4];
            if (Font != null)
            {
                fonts[0] = Font;
                // The old fonts are not disposed here, because the returned array still refers to
                // them.
                Font = new Font(Font.FontFamily, Font.Size * zoomFactor, Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
            }
            if (NullFont != null)
            {
                fonts[1] = NullFont;
                NullFont = new Font(NullFont.FontFamily, NullFont.Size * zoomFactor, NullFont.Style, NullFont.Unit, NullFont.GdiCharSet, NullFont.GdiVerticalFont);
            }
            if (LockFont != null)
            {
                fonts[2] = LockFont;
                LockFont = new Font(LockFont.FontFamily, LockFont.Size * zoomFactor, LockFont.Style, LockFont.Unit, LockFont.GdiCharSet, LockFont.GdiVerticalFont);
            }
            if (SelectionFont != null)
            {
                fonts[3] = SelectionFont;
                SelectionFont = new Font(SelectionFont.FontFamily, SelectionFont.Size * zoomFactor, SelectionFont.Style, SelectionFont.Unit, SelectionFont.GdiCharSet, SelectionFont.GdiVerticalFont);
            }
            return fonts;
        }

        /// <summary>
        /// appFonts needs at least four entries in slot order. A null entry leaves that font null.
        /// </summary>
        internal void SetFonts(Font[] appFonts, bool disposeCurrentFonts)
        {
            // With disposeCurrentFonts true, the fonts being replaced are disposed first. appFonts
            // must then not hold any of those same instances, or a disposed font would be
            // assigned.
            if (disposeCurrentFonts == true)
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
            Font = appFonts[0];
            NullFont = appFonts[1];
            LockFont = appFonts[2];
            SelectionFont = appFonts[3];
        }

        /// <summary>
        /// Gets or sets a scale ratio used when showing a dropdown list or button for touch devices
        /// </summary>
        /// <value>
        /// A scale ratio that determines the size of the drop down list or button in comparison to the default SystemInformation.DragSize value.
        /// </value>
        public float TouchDropDownScale
        {
            get
            {
                return this._touchDropDownScale;
            }
            set
            {
                this._touchDropDownScale = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the formula is displayed in the current cell or the cell value.
        /// </summary>
        /// <value>
        /// true if the cell value is displayed; otherwise, false.
        /// </value>
        public bool DisplayFormulas
        {
            get
            {
                return this._displayFormulas;
            }
            internal set
            {
                this._displayFormulas = value;
            }
        }

    }
}
