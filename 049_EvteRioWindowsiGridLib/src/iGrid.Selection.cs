#region EvteRio.Windows.iGridLib namespace

namespace EvteRio.Windows.iGridLib
{
using System;
using System.Collections;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.CompilerServices;

#endregion

/// <summary>
/// Represents the iGrid control.
/// </summary>
public partial class iGrid : Control, ISupportInitialize
{
	/// <summary>
	/// The first color of the focus rectangle.
	/// </summary>
	[Category("Appearance")]
	[Description("The first color of the focus rectangle.")]
	public Color FocusRectColor1 {
		// Setting the same colour returns early, so no repaint is queued. Unlike most colour
		// setters here, this one repaints even when fRedraw is false.
		get { return fFocusRectColor1; }
		set {
			if (value == fFocusRectColor1)
				return;
			fFocusRectColor1 = value;
			InvalidateCurrentCellOrRowIfNecessary();
		}
	}

	/// <summary>
	/// The second color of the focus rectangle.
	/// </summary>
	[Category("Appearance")]
	[Description("The second color of the focus rectangle.")]
	public Color FocusRectColor2 {
		// Same as FocusRectColor1: an unchanged value is ignored, and the repaint does not check
		// fRedraw.
		get { return fFocusRectColor2; }
		set {
			if (value == fFocusRectColor2)
				return;
			fFocusRectColor2 = value;
			InvalidateCurrentCellOrRowIfNecessary();
		}
	}
	
	/// <summary>
	/// The color of the text in the current cell.
	/// </summary>
	[Category("Appearance")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]
	[Description("The color of the text in the current cell.")]
	public Color CurCellForeColor {
		// The type converter lets Color.Empty show in the designer as "not set" rather than as a
		// colour value.
		get { return fCurCellForeColor; }
		set {
			if (fCurCellForeColor == value)
				return;
			fCurCellForeColor = value;
			// This setter repaints the whole control, while CurCellBackColor repaints only the
			// current cell or row.
			if (fRedraw)
				Invalidate();
		}
	}

	/// <summary>
	/// The background color of the current cell.
	/// </summary>
	[Category("Appearance")]
	[Description("The background color of the current cell.")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]

	public Color CurCellBackColor {
		get { return fCurCellBackColor; }
		set {
			// The repaint is limited to the current cell or row, and is skipped entirely while
			// fRedraw is false.
			if (value == fCurCellBackColor)
				return;
			fCurCellBackColor = value;
			if (fRedraw)
				InvalidateCurrentCellOrRowIfNecessary();
		}
	}

	/// <summary>
	/// The color of the text in the current cell when the grid does not have focus.
	/// </summary>
	[Category("Appearance")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]

	[Description("The color of the text in the current cell when the grid does not have focus.")]
	public Color CurCellForeColorNoFocus {
		get { return fCurCellForeColorNoFocus; }
		set {
			// The no-focus colours apply only while the grid lacks focus, but the whole control is
			// still repainted here whenever fRedraw is true.
			if (fCurCellForeColorNoFocus == value)
				return;
			fCurCellForeColorNoFocus = value;
			if (fRedraw)
				Invalidate();
		}
	}

	/// <summary>
	/// The background color of the current cell when the grid does not have focus.
	/// </summary>
	[Category("Appearance")]
	[Description("The background color of the current cell when the grid does not have focus.")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]

	public Color CurCellBackColorNoFocus {
		get { return fCurCellBackColorNoFocus; }
		set {
			if (value == fCurCellBackColorNoFocus)
				return;
			fCurCellBackColorNoFocus = value;
			if (fRedraw)
				InvalidateCurrentCellOrRowIfNecessary();
		}
	}
	
	/// <summary>
	/// The background color of the selected cells when the grid has focus.
	/// </summary>
	[Category("Appearance")]
	[Description("The background color of the selected cells when the grid has focus.")]
	public Color SelCellsBackColor {
		// Every selection colour setter follows the same pattern: ignore an unchanged value, then
		// repaint the whole control if fRedraw allows it.
		get { return fSelCellsBackColor; }
		set {
			if (value == fSelCellsBackColor)
				return;
			fSelCellsBackColor = value;
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// The color of the text in the selected cells when the grid has focus.
	/// </summary>
	[Category("Appearance")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]

	[Description("The color of the text in the selected cells when the grid has focus.")]
	public Color SelCellsForeColor {
		get { return fSelCellsForeColor; }
		set {
			if (value == fSelCellsForeColor)
				return;
			fSelCellsForeColor = value;
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// The color of the text in the selected cells when the grid does not have focus.
	/// </summary>
	[Category("Appearance")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]

	[Description("The color of the text in the selected cells when the grid does not have focus.")]
	public Color SelCellsForeColorNoFocus {
		get { return fSelCellsForeColorNoFocus; }
		set {
			if (value == fSelCellsForeColorNoFocus)
				return;
			fSelCellsForeColorNoFocus = value;
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// The background color of the selected cells when the grid does not have focus.
	/// </summary>
	[Category("Appearance")]
	[Description("The background color of the selected cells when the grid does not have focus.")]
	public Color SelCellsBackColorNoFocus {
		get { return fSelCellsBackColorNoFocus; }
		set {
			if (value == fSelCellsBackColorNoFocus)
				return;
			fSelCellsBackColorNoFocus = value;
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// The background color of the selected rows when the grid has focus.
	/// </summary>
	[Category("Appearance")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]

	[Description("The background color of the selected rows when the grid has focus.")]
	public Color SelRowsBackColor {
		get { return fSelRowsBackColor; }
		set {
			if (value == fSelRowsBackColor)
				return;
			fSelRowsBackColor = value;
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// The color of the text in the selected rows when the grid has focus.
	/// </summary>
	[Category("Appearance")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]

	[Description("The color of the text in the selected rows when the grid has focus.")]
	public Color SelRowsForeColor {
		get { return fSelRowsForeColor; }
		set {
			if (value == fSelRowsForeColor)
				return;
			fSelRowsForeColor = value;
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// The color of the text in the selected rows when the grid does not have focus.
	/// </summary>
	[Category("Appearance")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]

	[Description("The color of the text in the selected rows when the grid does not have focus.")]
	public Color SelRowsForeColorNoFocus {
		get { return fSelRowsForeColorNoFocus; }
		set {
			if (value == fSelRowsForeColorNoFocus)
				return;
			fSelRowsForeColorNoFocus = value;
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// The background color of the selected rows when the grid does not have focus.
	/// </summary>
	[Category("Appearance")]

    [TypeConverter("EvteRio.Windows.iGridLib.Design.iGColorEmptyAsNotSetConverter, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]

	[Description("The background color of the selected rows when the grid does not have focus.")]
	public Color SelRowsBackColorNoFocus {
		get { return fSelRowsBackColorNoFocus; }
		set {
			if (value == fSelRowsBackColorNoFocus)
				return;
			fSelRowsBackColorNoFocus = value;
			if (fRedraw)
				Invalidate();
		}
	}

	/// <summary>
	/// The column header of the current cell. Returns <c>null</c> if there is no current column.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public iGColHdr CurColHdr {
		get {
			// This builds a new iGColHdr wrapper on each call from fColHdrDrawnHot, not from
			// fCurCell. It returns null while that navigator is empty.
			return fColHdrDrawnHot.IsEmpty ? null : new iGColHdr(this, fColHdrDrawnHot.RowIndex, fColHdrDrawnHot.ColIndex);
		}
	}

	/// <summary>
	/// The current cell. Returns <c>null</c> if there is no current cell.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public iGCell CurCell {
		get {
			// A new wrapper is created on every get, so two reads return different objects for the
			// same cell. Compare them by row and column index, not by reference.
			return fCurCell.IsEmpty ? null : new iGCell(this, fCurCell.RowIndex, fCurCell.ColIndex);
		}
		set {
			// Assigning null clears the current cell. Any other value is applied through its row
			// and column indices.
			if (value == null)
				SetCurCellToNone();
			else
				SetCurCell(value.RowIndex, value.ColIndex);
		}
	}
	
	/// <summary>
	/// The current row. Returns <c>null</c> if there is no current row.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public iGRow CurRow {
		get {
			// The current row is derived from fCurCell, so it is null exactly when there is no
			// current cell.
			return fCurCell.IsEmpty ? null : new iGRow(this, fCurCell.RowIndex);
		}
		set {
			// Assigning null clears the whole current cell, not just the row.
			if (value == null)
				SetCurCellToNone();
			else
				SetCurRow(value.Index);
		}
	}
	
	/// <summary>
	/// The current column. Returns <c>null</c> if there is no current column.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public iGCol CurCol {
		get {
			// The current column is also derived from fCurCell. Setting it to null clears the
			// current cell.
			return fCurCell.IsEmpty ? null : new iGCol(this, fCurCell.ColIndex);
		}
		set {
			if (value == null)
				SetCurCellToNone();
			else
				SetCurCol(value.Index);
		}
	}
	
	/// <summary>
	/// Determines whether to select by row or by cell.
	/// </summary>
	[Category("Behavior")]
	[DefaultValue(false)]
	[Description("Determines whether to select by row or by cell.")]
	public bool RowMode {
		get { return fRowMode; }
		set {
			if (value == fRowMode)
				return;

            // Both checks use the new mode value and run before fRowMode is assigned. If either
            // throws, the grid stays in its old mode.
            if (IsRowTextEnabled(value, fRowTextVisible) && fRowTextStartColNear < fFrozenColCount)
                throw new ArgumentException("Frozen area columns edge cannot break row text cells");

            // The rule is that row text cells may not overlap merged cells, so a mode change that
            // would display row text across a merged range is rejected.
            if (IsRowTextDisplayed(value, fRowTextVisible, fRowTextStartColNear, fRowTextEndColFar, fColCount) &&
                WillMergedCellsIntersectRowTexts(fRowTextStartColNear, fRowTextEndColFar, fColIdxFromOrd, int.MaxValue, 0))
                throw new ArgumentException("Row text cells and merged cells cannot overlap");

			// The mode is stored first, and only then is the selection adjusted, because the
			// adjustment reads the new mode.
			fRowMode = value;
			AdjustSelectionOnModeChanged();
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// The method in which cells are selected in the grid.
	/// </summary>
	[Category("Behavior")]
	[DefaultValue(iGSelectionMode.One)]
	[Description("The method in which cells are selected in the grid.")]
	public iGSelectionMode SelectionMode {
		get { return fSelectionMode; }
		set {
			if (fSelectionMode == value)
				return;
			// The selection is adjusted after the mode is stored. For example, an existing
			// multi-cell selection may need reducing when the mode becomes One.
			fSelectionMode = value;
			AdjustSelectionOnModeChanged();
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// Determines whether the selected cells should be highlighted.
	/// </summary>
	[Category("Appearance")]
	[DefaultValue(true)]
	[Description("Determines whether the selected cells should be highlighted.")]
	public bool HighlightSelCells {
		get { return fHighlightSelCells; }
		set {
			if (value == fHighlightSelCells)
				return;
			fHighlightSelCells = value;
			// Only the selected cells are repainted, because the flag changes nothing else.
			if (fRedraw)
				InvalidateSelected();
		}
	}
	
	/// <summary>
	/// Determines whether the images and controls in the selected cells should be highlighted.
	/// </summary>
	[Category("Appearance")]
	[DefaultValue(iGHighlightSelCellItems.None)]
	[Description("Determines whether the images and controls in the selected cells should be highlighted.")]
	public iGHighlightSelCellItems HighlightSelCellItems {
		get { return fHighlightSelCellItems; }
		set {
			if (value == fHighlightSelCellItems)
				return;
			fHighlightSelCellItems = value;
			if (fRedraw)
				InvalidateSelected();
		}
	}
	
	/// <summary>
	/// Determines whether and how rows can be selected in cell mode.
	/// </summary>
	[Category("Behavior")]
	[DefaultValue(iGRowSelectionInCellModeTypes.None)]
	[Description("Determines whether and how rows can be selected in cell mode.")]
	public iGRowSelectionInCellModeTypes RowSelectionInCellMode {
		get { return fRowSelectionInCellMode; }
		set {
			if (value == fRowSelectionInCellMode)
				return;
            // A change in how rows can be selected in cell mode can invalidate the current
            // selection, so it is adjusted the same way as for RowMode.
            fRowSelectionInCellMode = value;
            AdjustSelectionOnModeChanged();
			if (fRedraw)
				Invalidate();
		}
	}
	
	/// <summary>
	/// Occurs when selection with mouse pressed move is started.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs when selection with mouse pressed move is started.")]
	public event iGSelectionStartEndChangeEventHandler SelectionStartChange;
	
	/// <summary>
	/// Occurs while the selection is changing with mouse pressed move.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs while the selection is changing with mouse pressed move.")]
	public event iGSelectionChangingEventHandler SelectionChanging;
	
	/// <summary>
	/// Occurs when the selection has been changed with mouse pressed move.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs when the selection has been changed with mouse pressed move.")]
	public event iGSelectionStartEndChangeEventHandler SelectionEndChange;
	
	/// <summary>
	/// Occurs when the selection is changed.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs when the selection is changed.")]
	public event EventHandler SelectionChanged;
	
	/// <summary>
	/// Occurs when the user is about to change the current row. Allows to prohibit this action if required.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs when the user is about to change the current row. Allows to prohibit this action if required.")]
	public event iGCurRowChangeRequestEventHandler CurRowChangeRequest;
	
	/// <summary>
	/// Occurs after the current row has changed.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs after the current row has changed.")]
	public event iGCurRowChangedEventHandler CurRowChanged;
	
	/// <summary>
	/// Occurs when the user is about to change the current column. Allows to prohibit this action if required.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs when the user is about to change the current column. Allows to prohibit this action if required.")]
	public event iGCurColChangeRequestEventHandler CurColChangeRequest;
	
	/// <summary>
	/// Occurs after the current column has changed.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs after the current column has changed.")]
	public event iGCurColChangedEventHandler CurColChanged;
	
	/// <summary>
	/// Occurs when the user is about to change the current cell. Allows to prohibit this action if required.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs when the user is about to change the current cell. Allows to prohibit this action if required.")]
	public event iGCurCellChangeRequestEventHandler CurCellChangeRequest;
	
	/// <summary>
	/// Occurs after the current cell has changed.
	/// </summary>
	[Category("Selection")]
	[Description("Occurs after the current cell has changed.")]
	public event iGCurCellChangedEventHandler CurCellChanged;

    /// <summary>
    /// Pages, column data and the order-to-index map start with room for 5 entries.
    /// </summary>
    internal iGPage[] fPages = new iGPage[5];
    internal iGColData[] fColDatas = new iGColData[5];
    internal int[] fColIdxFromOrd = new int[5];
 	
	/// <summary>
	/// Each page holds 100 rows, which matches the initial sizes of fRowKeys and fRowsMap below.
	/// </summary>
	internal int fPageCapacity = 100;

    private bool fDefaultRowHeightAutoSet = true;
    private iGKeyManager fColKeys = new iGKeyManager(5);
    private iGKeyManager fRowKeys = new iGKeyManager(100);
    internal iGRowNavigator[] fRowsMap = new iGRowNavigator[100];
    /// <summary>
    /// Deleted rows are kept on a stack, so they come back in reverse order of removal (last in,
    /// first out).
    /// </summary>
    internal Stack fDeletedRows = new Stack();

    private int fDefaultAutoGroupRowHeight = 17;
    private bool fDefaultAutoGroupRowExpanded = true;
    private iGTreeButtonState fDefaultAutoGroupRowTreeButton = iGTreeButtonState.Visible;
    internal bool fCreateRowCellStyleDynamically = true;

    internal int fFooterRowCount = 1;
    internal Color fFooterBackColor = iGFooter.cDefaultBackColor;
    internal Color fFooterForeColor = iGFooter.cDefaultForeColor;
    /// <summary>
    /// The default pen styles are cloned so that changing one grid's lines never alters the shared
    /// default or another grid.
    /// </summary>
    internal iGPenStyle fFooterSeparatingLine = iGFooter.cDefaultSeparatingLine.Clone();
    internal iGAutoHeightEvents fFooterAutoHeightEvents = iGAutoHeightEvents.OnAddCol | iGAutoHeightEvents.OnContentsChange | iGAutoHeightEvents.OnThemeChange | iGAutoHeightEvents.OnRemoveRow;
    private bool fCalculateTotals = true;

    internal bool fGroupBoxColHdrXButtons = true;
    internal bool fGroupBoxConnectorLines = true;
    internal int fGroupBoxColHdrSpace = 6;
    internal Color fGroupBoxHintForeColor = iGGroupBox.cDefaultHintForeColor;
    internal Color fGroupBoxHintBackColor = iGGroupBox.cDefaultHintBackColor;
    internal Color fGroupBoxBackColor = iGGroupBox.cDefaultBackColor;
    internal Color fGroupBoxColHdrBorderColor = iGGroupBox.cDefaultColHdrBorderColor;
    private int fGroupBoxDrawPadding = 6;
    private int fGroupBoxDrawColHdrDX = 6;
    private int fGroupBoxDrawColHdrDY = 10;
    private int fGroupBoxDrawHLineWidth = 14;

    internal int fHeaderRowCount = 1;
    /// <summary>
    /// int.MinValue marks the cached value as not yet computed.
    /// </summary>
    internal int fHighlightIconDegreeCached = int.MinValue;
    internal Color fHeaderForeColor = iGHeader.cDefaultForeColor;
    internal Color fHeaderSortInfoColor = iGHeader.cDefaultSortInfoColor;
    private bool fHeaderVisible = true;
    internal ImageList fHeaderImageList = iGHeader.cDefaultImageList;
    internal bool fHeaderHotTracking = true;
    internal iGHdrHotTrackFlags fHeaderHotTrackFlagsStyle3D = iGHdrHotTrackFlags.Text;
    internal iGHdrHotTrackFlags fHeaderHotTrackFlagsStyleFlat = iGHdrHotTrackFlags.Background;
    internal iGHdrHotTrackFlags fHeaderHotTrackFlagsXPStyles = iGHdrHotTrackFlags.Background;
    internal Color fHeaderHotTrackForeColor = iGHeader.cDefaultHotTrackForeColor;
    internal Color fHeaderHotTrackBackColor = iGHeader.cDefaultHotTrackBackColor;
    internal Color fHeaderPressedItemBackColor = iGHeader.cDefaultPressedItemBackColor;
    internal int fHeaderHotTrackIconDegree = -5;
    private iGPenStyle fHeaderVGridLinesStyle = iGHeader.cDefaultGridLinesStyle.Clone();
    private iGPenStyle fHeaderHGridLinesStyle = iGHeader.cDefaultGridLinesStyle.Clone();
    internal iGPenStyle fHeaderSeparatingLine = iGHeader.cDefaultSeparatingLine.Clone();
    internal Font fHeaderFont = iGHeader.cDefaultFont;
    internal bool fHeaderAllowPress = true;
    internal iGAutoHeightEvents fHeaderAutoHeightEvents = iGAutoHeightEvents.OnAddCol | iGAutoHeightEvents.OnContentsChange | iGAutoHeightEvents.OnThemeChange | iGAutoHeightEvents.OnRemoveRow;

    private readonly IiGControlPaintInternal cControlPaintPlain = new iGControlPaintFlat();
    /// <summary>
    /// This maps caller fonts to fonts created for printing. Only the mapped values are owned and
    /// disposed by the grid.
    /// </summary>
    private Dictionary<Font, Font> fPixelFontsForPrinting = new Dictionary<Font, Font>();

    private bool fColorizeRowLevelIndent = true;
    private int fTreeButtonIndent = 3;
    private bool fTreeLinesShowRootLines = true;

    /// <summary>
    /// Empty navigators mean there is no edited cell, hot header or current cell until one is set.
    /// </summary>
    private iGCellNavigator fEditCell = iGCellNavigator.Empty;
    private iGColHdrNavigator fColHdrDrawnHot = iGColHdrNavigator.Empty;
    private bool fHideDropDownOnDeactivate = true;
    private bool fProcessTab = true;
    private bool fProcessEnter = true;
    internal StringComparison fSearchAsTypeStringComparison = StringComparison.CurrentCultureIgnoreCase;
    internal iGMouseEventsData fMouseData = iGMouseEventsData.Empty;
    private int fStartDragCellDelta = 4;

        int fColResizeAreaExtentToDivider = 8;
        int fColResizeAreaProtectedSpace = 12;

        bool fImmediateColResizing = true;

        int fRowResizeAreaExtentToDivider = 4;
        int fRowResizeAreaProtectedSpace = 8;

        internal bool fImmediateRowResizing = true;

        // The row resize mode.
        private iGRowResizeMode fRowResizeMode = iGRowResizeMode.RowHdr;

        internal iGCellNavigator fCurCell = iGCellNavigator.Empty;

        // Row and column order of a cell previously entered inside a merged cell
        int fEnterMergedCellRowIndex = -1;
        /// <summary>
        /// A value of -1 means no cell inside a merged cell has been entered yet.
        /// </summary>
        int fEnterMergedCellColOrder = -1;

        // The selection mode.
        private iGSelectionMode fSelectionMode = iGSelectionMode.One;
        internal iGCellNavigator fBeginSelectWithShiftCell = iGCellNavigator.Empty;
        // The focus rectangle flag.
        private bool fFocusRect = true;
        // The focus rectangle colors.
        private Color fFocusRectColor1 = cDefaultFocusRectColor1,
                fFocusRectColor2 = cDefaultFocusRectColor2;

        // The selected cell default backcolor.
        private Color fSelCellsBackColor = cDefaultSelCellsBackColor;

        // The selected cell default forecolor.
        private Color fSelCellsForeColor = cDefaultSelCellsForeColor;

        // The nonfocused selected cell default backcolor.
        private Color fSelCellsBackColorNoFocus = cDefaultSelCellsBackColorNoFocus;

        // The nonfocused selected cell default forecolor.
        private Color fSelCellsForeColorNoFocus = cDefaultSelCellsForeColorNoFocus;

        // The selected row default backcolor.
        private Color fSelRowsBackColor = cDefaultSelRowsBackColor;

        // The selected row default forecolor.
        private Color fSelRowsForeColor = cDefaultSelRowsForeColor;

        // The nonfocused selected row default backcolor.
        private Color fSelRowsBackColorNoFocus = cDefaultSelRowsBackColorNoFocus;

        // The nonfocused selected row default forecolor.
        private Color fSelRowsForeColorNoFocus = cDefaultSelRowsForeColorNoFocus;

        // The current cell default backcolor.
        private Color fCurCellBackColor = cDefaultCurCellBackColor;

        // The current cell default forecolor.
        private Color fCurCellForeColor = cDefaultCurCellForeColor;

        // The nonfocused current cell default backcolor.
        private Color fCurCellBackColorNoFocus = cDefaultCurCellBackColorNoFocus;

        // The nonfocused current cell default forecolor.
        private Color fCurCellForeColorNoFocus = cDefaultCurCellForeColorNoFocus;

        // Specifies whether to highlight or not the selected cells.
        private bool fHighlightSelCells = true;

        /// <summary>
        /// A value of -1 means no row has been selected in cell mode yet.
        /// </summary>
        int fLastSelectedInCellModeRowIndex = -1;

        // The way to treat pressed mouse mode.
        private iGPressedMouseMoveMode fPressedMouseMoveMode = iGPressedMouseMoveMode.Selection;

        // The border style.
        private iGBorderStyle fBorderStyle = iGBorderStyle.System;
        private int fBorderWidth = 1;

        // The border color.
        private Color fBorderColor = cDefaultBorderColor;

        // The color of disabled text.
        private Color fForeColorDisabled = cDefaultForeColorDisabled;

        // The default color of even rows.
        private Color fBackColorEvenRows = cDefaultBackColorEvenRows;

        // The default color of odd rows.
        private Color fBackColorOddRows = cDefaultBackColorOddRows;

        // The redraw flag.
        internal bool fRedraw = true;

        // Specifies whether to show the controls in all cells.
        private bool fShowControlsInAllCells = true;

        // The start column edge of row text.
        private int fRowTextStartColNear = 1;

        // Determine whether to enable the autoscroll when the EnsureVisible method is called.
        private bool fEnsureVisibleAutoHScroll = true;
        private bool fEnsureVisibleAutoVScroll = true;
        private bool fAdjustScrollBarValuesRedrawOff = true;

        // The hot tracking flag.
        private bool fHotTracking = true;

        // The row and column grid lines style.
        internal iGPenStyle fVGridLinesStyle = iGGridLines.cDefaultGridLineStyle.Clone();
        internal iGPenStyle fHGridLinesStyle = iGGridLines.cDefaultGridLineStyle.Clone();

        // The lines separating frozen and scrollable areas.
        internal iGPenStyle fFrozenRowsSeparatingLineStyle = iGGridLines.cDefaultFrozenAreaGridLineStyle.Clone();
        internal iGPenStyle fFrozenColsSeparatingLineStyle = iGGridLines.cDefaultFrozenAreaGridLineStyle.Clone();

        // The separator from the preceding row in auto group rows.
        internal iGPenStyle fGroupRowsGridLinesStyle = iGGridLines.cDefaultGridLineStyle.Clone();

        // Separator after the last column.
        internal iGPenStyle fVLastColGridLineStyle = iGGridLines.cDefaultGridLineStyle.Clone();

        // Separator after the last row.
        internal iGPenStyle fHLastRowGridLineStyle = iGGridLines.cDefaultGridLineStyle.Clone();

        // Separator between the last column and an empty space to the right of the grid.
        internal iGPenStyle fVExtendedGridLineStyle = iGGridLines.cDefaultGridLineStyle.Clone();

        // Separator between the last row and an empty space at the bottom of the grid.
        internal iGPenStyle fHExtendedGridLineStyle = iGGridLines.cDefaultGridLineStyle.Clone();
        internal iGGridLinesMode fGridLinesMode = iGGridLinesMode.Both;

        bool fVScrollBarVisible = true;
        bool fHScrollBarVisible = true;
        double fScrollBarOpacity = 1;

        /// <summary>
        /// A value of -1 means the last visible row or column has not been determined.
        /// </summary>
        int fLastVisibleRowIndex = -1;
        int fLastVisibleColIndex = -1;

        // Specifies the number of frozen columns
        private int fFrozenColCount = 1;

        private bool fPrefixGroupValues = true;

        // Specifies the way an auto width column width will be calculated
        iGAutoWidthColMode fAutoWidthColMode = iGAutoWidthColMode.HeaderAndCells;
        // Specifies the way an auto height row height will be calculated
        iGAutoHeightRowMode fAutoHeightRowMode = iGAutoHeightRowMode.RowHdrAndCells;

        /// <summary>
        /// A value of -1 means no tree column is set.
        /// </summary>
        int fTreeColIndex = -1;
    
#region Public constructors...

	/// <summary>
	/// Class default constructor.
	/// </summary>
	public iGrid()
	{
        // This runs first so that later setup, such as the size calculations at the end, can read
        // the visual-styles state.
        SetIsAppRenderedWithVisualStylesVars();

        // Create and set up the data structures.
        fHeader = new iGHeader(this);
        fRowHeader = new iGRowHeader(this);
        InitializeScrollBars();
        // The headers and scroll bars exist before the data is created, because InitializeData
        // adds the first column through AddColRange.
        InitializeData();
        fUIStrings = new iGUIStrings(this);
        fLayout = new iGLayout(this);

        // Sets the default grid style.
        SetStyle(ControlStyles.ResizeRedraw, true);
        SetStyle(ControlStyles.DoubleBuffer, true);
        // BackColor and ForeColor go through the Control setters, so any change handlers in the
        // grid run during construction.
        BackColor = cDefaultBackColor;
        ForeColor = cDefaultForeColor;
        fCellControlPaintStyle = new iGControlPaintStyle();
        fHeaderControlPaintStyle = new iGControlPaintStyle();
        // Headers use their own paint style with a separate default back colour, so cell and
        // header controls can differ.
        fHeaderControlPaintStyle.ControlsBackColor = iGControlPaintStyle.cDefaultHeadersBackColor;

        // Add this control to the operating system's event notification delegate.
        Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(this.SystemEvents_UserPreferenceChanged);

        fGridToolTip = new ToolTip();
        // The tooltip's own delay is captured straight after creation, before any setting can
        // change it, so it can serve as the default.
        fToolTipAutoPopDelayDefault = fGridToolTip.AutoPopDelay;

        SetPasswordCharEffective();
        // These calculations come after the styles and fonts are set, because they depend on them.
        CalcElemControlBaseSize();
        CalcLevelIndent();

        // Only the width of the system 3D border is kept and reused as a single size.
        fBorder3DSize = SystemInformation.Border3DSize.Width;
	}

    /// <summary>
    /// Initializes the grid's container objects.
    /// </summary>
    private void InitializeData()
    {
        // Merged cells and selected cells use separate ordered collections, so merging never
        // changes the selection.
        fMergedCells = new iGInternalOrderedCellCollection(this);

        fSelectedCells = new iGInternalOrderedCellCollection(this);

        fSelectedRows = new iGInternalOrderedRowCollection(this);

        fColCollection = new iGColCollection(this);

        fRowCollection = new iGRowCollection(this);

        fCellCollection = new iGCellCollection(this);

        fCellValues = new iGCellValues(this);

        // The default column and row patterns must exist before AddColRange creates the first
        // column.
        fDefaultCol = new iGColPattern(this);
        fDefaultRow = new iGRowPattern();

        // The header data is created before the first column is added, so that column can get its
        // header.
        CreateHeaderData();

        // The grid always starts with one column at index 0, using the default pattern because
        // null is passed.
        AddColRange(0, (iGColPattern[])null, 1, true);

        // The row text column object refers to column 0, which exists only after the AddColRange
        // call above.
        fRowTextColObject = new iGCol(this, 0);

        fAutoGroupRowLevelStyles = new iGCellStyle[1];
        // The default group row style is cloned so that editing level 0 never changes the shared
        // default. The array starts with a single level.
        fAutoGroupRowLevelStyles[0] = iGInternalInfrastructure.GetDefaultGroupRowStyle().Clone();

        fHeaderRowCollection = new iGHdrRowCollection(this);

        fColHdrCollection = new iGColHdrCollection(this);

        fFooterRowCollection = new iGFooterRowCollection(this);

        fFooterCellCollection = new iGFooterCellCollection(this);

        // Footer data is created last, after its row and cell collections exist.
        CreateFooterData();
    }

    /// <summary>
    /// Retrieves a stream for the embedded resource.
    /// </summary>
    /// <param name="resourceName">The name of the resource.</param>
    /// <returns>A stream for the requested resource or null if it couldn't be found.</returns>
    internal static Stream GetResourceStream(string resourceName)
    {
        // The name is appended to the resources namespace prefix. The result is null if no such
        // resource exists, and the caller owns and must dispose the stream.
        return Assembly.GetExecutingAssembly().GetManifestResourceStream("EvteRio.Windows.iGridLib.Resources." + resourceName);
    }

    #endregion

    #region Dispose...

    /// <summary>
    /// Releases all resources used by this control.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // fDisposed stops the managed cleanup from running twice when Dispose is called
        // repeatedly.
        if (!fDisposed)
        {
            // Managed objects are released only on an explicit Dispose, not when disposing is
            // false.
            if (disposing)
            {
                // Remove us from the operating system's event notification delegate.
                Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler(this.SystemEvents_UserPreferenceChanged);

                // Detach event handlers from scrollbars.
                DetachHScrollBarEventHandlers();
                DetachVScrollBarEventHandlers();

                // Cleanup any graphics resources not bound to a device context.
                if (fWatermarkFont != null)
                {
                    // Each field is set to null after disposal, so a later null check skips it.
                    fWatermarkFont.Dispose();
                    fWatermarkFont = null;
                }
                if (fWatermarkStringFormat != null)
                {
                    fWatermarkStringFormat.Dispose();
                    fWatermarkStringFormat = null;
                }
                if (fDropDownManager != null)
                {
                    fDropDownManager.Dispose();
                    fDropDownManager = null;
                }
                if (fTreeBranchPen != null)
                {
                    fTreeBranchPen.Dispose();
                    fTreeBranchPen = null;
                }
                if (fSearchAsTypeObject != null)
                {
                    fSearchAsTypeObject.Dispose();
                    fSearchAsTypeObject = null;
                }
                if (fCellControlPaintStyle != null)
                {
                    fCellControlPaintStyle.Dispose();
                    fCellControlPaintStyle = null;
                }
                if (fHeaderControlPaintStyle != null)
                {
                    fHeaderControlPaintStyle.Dispose();
                    fHeaderControlPaintStyle = null;
                }
                if (fRowHeader != null)
                {
                    fRowHeader.Dispose();
                    fRowHeader = null;
                }
                if (fRefreshMouseDataTimer != null)
                {
                    // The timer is stopped before it is disposed, so no tick runs during teardown.
                    fRefreshMouseDataTimer.Stop();
                    fRefreshMouseDataTimer.Dispose();
                    fRefreshMouseDataTimer = null;
                }
                if (fGridToolTip != null)
                {
                    fGridToolTip.Dispose();
                    fGridToolTip = null;
                }
                DisposeGroupBoxHintStringFormat();
                DisposePixelsFontsForPrinting();
                DisposeScrollBarOpacityImageAttributes();
                DisposeHighlightIconImageAttributes();
            }
        }
        // The flag is set and base.Dispose is called on every path, including when disposing is
        // false.
        fDisposed = true;
        base.Dispose(disposing);
    }

    /// <summary>
    /// Disposes the group box hint string format.
    /// </summary>
    private void DisposeGroupBoxHintStringFormat()
    {
        if (fGroupBoxHintStringFormat != null)
        {
            fGroupBoxHintStringFormat.Dispose();
            fGroupBoxHintStringFormat = null;
        }
    }

    /// <summary>
    /// Disposes the fonts for printing.
    /// </summary>
    private void DisposePixelsFontsForPrinting()
    {
        // Only the printing fonts created by the grid (the values) are disposed. The keys belong
        // to callers. Clearing the map afterwards prevents a second disposal.
        foreach (var fontPair in fPixelFontsForPrinting)
        {
            fontPair.Value.Dispose();
        }
        fPixelFontsForPrinting.Clear();
    }

    #endregion
}
}
