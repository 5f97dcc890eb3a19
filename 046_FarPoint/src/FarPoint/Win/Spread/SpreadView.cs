/*
 * Holds part of the spreadsheet view's state: a one-slot claim on who owns editing, default
 * constants, the view's large set of fields, Win32 imports for scrolling, messaging and focus, and
 * helpers that move through and edit cells. BeginCellEdit wraps a text or value entry for one cell
 * or a rectangle into an undo action and passes it to the spreadControl field's
 * ApplyResolveAction, returning the Action it gets back. The navigation helpers read the sheet
 * from GetSheetView. The next-helpers walk frozen indexes, then pinned ones, then the scrollable
 * rest with pinned indexes left out. The previous-helpers jump from the first scrollable index
 * back into the pinned or frozen band. The Move helpers forward one-cell steps to MoveActiveCell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
namespace FarPoint.Win.Spread
{
	[Serializable,ToolboxItem(false),FpDescription("SpreadView")]
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Holds the one key handler that currently owns editing, and null means the slot is free.
		/// TryClaimEditOwner fills it and ReleaseEditOwner clears it, so an owner keeps the slot
		/// until it releases it itself.
		/// </summary>
		private IViewKeyHandler editOwner;
		/// <summary>
		/// The first claimer wins: the handler is recorded, and true is returned, only when the
		/// slot is empty. A second claim returns false even when it comes from the handler that
		/// already holds the slot. Callers must therefore not claim twice and must release what
		/// they claimed, or no other handler can ever claim.
		/// </summary>
		internal bool TryClaimEditOwner(IViewKeyHandler handler)
		{
			if (this.editOwner == null)
			{
				this.editOwner = handler;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Frees the slot only if the given handler is the current owner. A release from any other
		/// handler, or while the slot is empty, changes nothing, so one handler cannot drop
		/// another's claim.
		/// </summary>
		internal void ReleaseEditOwner(IViewKeyHandler handler)
		{
			// Both sides are cast to object so the test is plain reference identity between the
			// stored handler and the caller's.
			if ((object)this.editOwner == (object)handler)
			{
				this.editOwner = null;
			}
		}
		internal const int DefaultTrackerWidth = 2;
		/// <summary>
		/// The A and B sets carry the same numbers, 14, 12 and 11, for large, medium and small.
		/// </summary>
		private const int LargeSizeA = 14;
		private const int MediumSizeA = 12;
		private const int SmallSizeA = 11;
		private const int LargeSizeB = 14;
		private const int MediumSizeB = 12;
		private const int SmallSizeB = 11;
		private const int DefaultPadding = 6;
		private const int DefaultMargin = 6;
		private const ScrollBarPolicy HorizontalScrollBarPolicy2 = ScrollBarPolicy.Always;
		private const ScrollBarPolicy DefaultScrollBarPolicy = ScrollBarPolicy.Always;
		private const TabStripPlacement DefaultTabStripPlacement = TabStripPlacement.WithHorizontalScrollBar;
		private const TabStripPolicy DefaultTabStripPolicy = TabStripPolicy.AsNeeded;
		private const double DefaultSplitRatio = 0.5;
		private const SplitBoxPolicy DefaultSplitBoxPolicy = SplitBoxPolicy.Always;
		private const SplitBoxAlignment DefaultSplitBoxAlignment = SplitBoxAlignment.Leading;
		private const SplitBoxPolicy DefaultSplitBoxPolicy2 = SplitBoxPolicy.Always;
		private const SplitBoxAlignment ColumnSplitBoxAlignment2 = SplitBoxAlignment.Leading;
		/// <summary>
		/// These are private bool constants for default settings. The compiler puts their values in
		/// at each use inside this class, so changing one here changes that default wherever the
		/// class reads it.
		/// </summary>
		private const bool AllowColumnDragging = false;
		private const bool AllowGrayscaleGridLines = false;
		private const bool AllowCellDragging = false;
		private const bool DefaultEnabled = true;
		private const bool AllowSelectionBlock = false;
		private const bool AutoScrollDragDefault = true;
		private const bool AllowCopyDragDefault = false;
		private const bool ShowScrollTips = true;
		private const bool AllowAutoFill = false;
		private const BorderCollapse DefaultBorderCollapse = BorderCollapse.Separate;
		private const ButtonDrawModes ButtonDrawMode2 = ButtonDrawModes.Always;
		private const bool AllowUserSort = true;
		private const ClipboardOptions DefaultClipboardOptions = ClipboardOptions.AllHeaders;
		private const PreferredSizeColumnOptions DefaultColumnSizeOptions = PreferredSizeColumnOptions.ExcludeSpans;
		private const PreferredSizeRowOptions DefaultRowSizeOptions = PreferredSizeRowOptions.ExcludeSpans;
		private const bool ShowPrintPreview = false;
		private const bool AllowNoteEditing = false;
		private const bool DefaultShowGridLines = true;
		private const bool DefaultAllowSelection = true;
		private const bool DefaultAutoSelect = false;
		private const bool PrintBorders = true;
		private const bool DefaultRestrictColumns = false;
		private const bool DefaultRestrictRows = false;
		/// <summary>
		/// Combines the four SelectionBlockOptions flags Cells, Rows, Columns and Sheet into one
		/// value, so it can stand for every block kind at once.
		/// </summary>
		private const SelectionBlockOptions AllSelectionBlocks = SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;
		/// <summary>
		/// These NativeCursor fields are static, so one set of cursors is shared by every
		/// SpreadView in the AppDomain rather than made per view.
		/// </summary>
		private static NativeCursor spreadCursorDefault;
		private static NativeCursor DefaultCursorHolder;
		private static NativeCursor DragFillCursorHolder;
		private static NativeCursor dragCursorProvider;
		private static NativeCursor spreadCursorColumn;
		private static NativeCursor spreadCursorColumnFooter;
		private static NativeCursor spreadCursorRow;
		private static NativeCursor spreadCursorRowRTL;
		private static NativeCursor spreadCursorSelectAll;
		private static NativeCursor spreadCursorSelectAllRTL;
		/// <summary>
		/// Static, so there is one selected drawing object for the whole AppDomain, shared by every
		/// view, not one per view.
		/// </summary>
		internal static object SelectedDrawingObject;
		private static int instanceCount;
		private const float DefaultFloatOffset = 0f;
		private static System.Windows.Forms.VisualStyles.VisualStyleElement scrollArrowElement;
		private static System.Windows.Forms.VisualStyles.VisualStyleElement scrollArrowElementLarge;
		private const int DefaultSpacing = 6;
		internal bool pendingLayout;
		/// <summary>
		/// BeginCellEdit hands its undo actions to this control's ApplyResolveAction, and
		/// RefreshUiState reaches the workbook and its UI manager through it.
		/// </summary>
		private RalraNo spreadControl;
		internal SpreadSkin skin;
		internal SpreadHScrollBar[] horizontalScrollBars;
		internal SpreadVScrollBar[] verticalScrollBars;
		private SheetView activeSheetView;
		private ISheetDataModel sheetDataModel;
		private ISheetStyleModel sheetStyleModel;
		private ISheetAxisModel sheetAxisModel;
		private ISheetSpanModel sheetSpanModel;
		private ISheetDataModel dataModel;
		private ISheetStyleModel styleModel;
		private ISheetStyleModel filterBarStyleModel;
		private ISheetAxisModel columnHeaderRowAxisModel;
		private ISheetSpanModel rowSpanModel;
		private ISheetDataModel columnFooterDataModel;
		private ISheetStyleModel columnFooterStyleModel;
		private ISheetAxisModel columnFooterRowAxisModel;
		private ISheetSpanModel columnFooterSpanModel;
		private ISheetSpanModel columnSpanModel;
		private ISheetDataModel sheetCornerDataModel;
		private ISheetStyleModel sheetCornerStyleModel;
		private ISheetDataModel viewDataModel;
		private ISheetStyleModel viewStyleModel;
		private ISheetAxisModel rowAxisModel;
		private ISheetAxisModel columnAxisModel;
		private ISheetSpanModel spanModel;
		private ISheetSelectionModel selectionModel;
		private GridLayout2 viewportLayout;
		private TabLayoutMap activeWindowless;
		private RowSegmentList rowPanes;
		private RowSegmentList rowResizePanes;
		private CellLayout[] columnSpanCachesByRow;
		private RowSegmentList[] rowBandLists;
		private ColumnSegmentList columnBands;
		private ColumnSegmentList[] bandRanges;
		private CellLayout[] headerPanes;
		private CellLayout[] cellLayoutGrids;
		private CellLayout[,] spanCacheGrid;
		private RowSegmentList[] bands;
		private RowCol anchorCell;
		private int frozenRowCount;
		private int frozenColumnCount;
		private int frozenTrailingRowCount;
		private int frozenTrailingColumnCount;
		private int activeRowCache;
		private int activeColumnCache;
		internal ISelectionRenderer selectionRenderer;
		private static IFocusIndicatorRenderer defaultFocusIndicatorRenderer;
		internal IInterfaceRenderer interfaceRenderer;
		internal AutoFilterPopup InputState;
		internal AutoFilterMenu DropDown;
		private SheetViewCollection sheetViews;
		private int activeSheetIndex;
		private CellSpanSelectionPolicy cellSpanPolicy;
		internal FarPoint.Win.Spread.Model.DefaultSheetSelectionModel DefaultSelectionModel;
		private int ModelessActiveRow;
		private int ModelessActiveColumn;
		private ScrollBarTrackPolicy trackPolicy;
		private ScrollTipPolicy scrollTip;
		private TabStripPlacement tabPlacement;
		private double printScale;
		private SplitBoxPolicy columnSplitBoxPolicy;
		private SplitBoxAlignment columnSplitBoxAlignment;
		private SplitBoxPolicy splitBoxPolicy;
		private SplitBoxAlignment splitBoxAlignment;
		private ActionMap actionMap;
		private bool allowCellOverflow;
		private bool allowEditOverflow;
		private bool allowDragDrop;
		private bool allowDragFill;
		private bool allowUserFormulas;
		private ButtonDrawModes drawModes;
		private FarPoint.Win.VisualStyles defaultVisualStyles;
		private VisualStyleTheme visualStyleTheme;
		private bool isFilterBarActive;
		private bool isDragPending;
		private bool IsRowResizing;
		private bool isInitialized;
		private bool invalidateVertical;
		private bool isFilterHovered;
		private bool editPending;
		private TabStripButton activeTabButton;
		private bool suspendAnimations;
		/// <summary>
		/// Protected static, so these themes are shared by every view and can be reached from
		/// derived classes.
		/// </summary>
		protected static VisualStyleTheme tabTheme;
		protected static VisualStyleTheme tabButtonTheme;
		private SpreadView parentView;
		private bool clipboardPasteToFill;
		private bool editModePermanent;
		private bool isSelectAllOnEdit;
		private bool isDraggingViewport;
		private int dragRowIndex;
		private int dragColumnIndex;
		private bool isDragging;
		private int splitRowIndex;
		private int splitColumnIndex;
		private bool isResizingRow;
		private bool IsResizing;
		private int ResizeRegion;
		private int ResizeRowIndex;
		private bool isMouseRangeSelecting;
		private bool isMouseCaptured;
		private int rowSelectionStart;
		private bool SkipFooterInvalidation;
		private int activeBlockRow;
		private int resizingColumn;
		private bool columnSelecting;
		private int columnSelectionStart;
		private FarPoint.Win.Spread.CellType.IEditor activeEditor;
		private GrapeCity.Spreadsheet.NumberFormat editNumberFormat;
		private string editFormat;
		private IFormatProvider editFormatProvider;
		private Control editorControl;
		internal int editRow;
		internal int editColumn;
		private bool editIsFormula;
		private bool editingStopped;
		private bool IsSelectionFinalized;
		private bool IsSelectionStarted;
		private bool IsSelectionChanged;
		/// <summary>
		/// These flags are nullable, so besides true and false they can hold null as a third state,
		/// testable with HasValue.
		/// </summary>
		private bool? extendByColumns;
		private bool? DirectionLock;
		private int lastMouseRow;
		private int lastColumnSelectionFlags;
		internal bool isProcessingSelection;
		private bool isDragDropActive;
		private int dragRowPane;
		private int dragColumnPane;
		private int dragSourceRow;
		private int dragSourceColumn;
		private int dragEndRow;
		private int dragEndColumn;
		private bool isMovingTableRows;
		private bool isColumnSelectionActive;
		private int dragRowOffset;
		private int dragColumnOffset;
		internal bool isCopyDrag;
		internal bool isCellEditLocked;
		private int dragFillAnchorRow;
		private int dragFillAnchorColumn;
		private int selectionStartRow;
		private int selectionStartColumn;
		private int columnSelectionRow;
		private int columnSelectionColumn;
		private bool buttonPressed;
		private TabStripButton pressedButton;
		private bool buttonArmed;
		private int buttonState;
		private Timer horizontalScrollTimer;
		private Timer verticalScrollTimer;
		/// <summary>
		/// Static, so one value is kept for every view in the AppDomain.
		/// </summary>
		private static int dpiScaleCache;
		private bool leadingRowsFrozen;
		private bool leadingColumnsFrozen;
		private bool trailingRowsFrozen;
		private bool trailingColumnsFrozen;
		private RangeDragOutline columnResizeGuide;
		private RangeDragOutline ResizeTracker;
		private RangeDragOutline tabSplitGuide;
		private BindingContext bindingContext;
		private BindingManagerBase bindingManager;
		private Image backgroundImage;
		private Image backgroundImage2;
		private Image minusDisabledImage;
		private Image plusDisabledImage;
		private Image upArrowImage;
		private Image dragFillImage;
		private Image upArrowDisabledImage;
		private Image downArrowDisabledImage;
		/// <summary>
		/// The bitmap managers are static and shared across views, while the Image fields above
		/// them belong to each view.
		/// </summary>
		internal static MultiScalingBitmapManager minusBitmaps;
		private static MultiScalingBitmapManager minusDisabledBitmaps;
		internal static MultiScalingBitmapManager plusBitmaps;
		private static MultiScalingBitmapManager bitmapManager;
		private static MultiScalingBitmapManager upArrowBitmaps;
		private static MultiScalingBitmapManager upArrowDisabledBitmaps;
		private static MultiScalingBitmapManager downArrowBitmaps;
		private static MultiScalingBitmapManager downArrowDisabledBitmaps;
		private Cursor spreadCursor;
		private Cursor ResizeCursor;
		private Cursor horizontalSplitCursor;
		private static NativeCursor nativeDefaultCursor;
		private static NativeCursor nativeIBeamCursor;
		private Cursor EnhancedResizeCursor;
		private Cursor lockedCellCursor;
		private Cursor colHeaderCursor;
		private Cursor colFooterCursor;
		private Cursor defaultCursor3;
		private Cursor rowHeaderCursor;
		private Cursor cornerCursor;
		private Cursor defaultCursor2;
		private Cursor rowhSplitBarCursor;
		private Cursor dragOverrideCursor;
		private Cursor rowSplitBarCursor;
		private Cursor defaultCursor;
		private Cursor NormalCursor;
		private Cursor FillCursor;
		private Cursor columnSplitBarCursor;
		private Cursor rowSplitBoxCursor;
		private Cursor columnSplitBoxCursor;
		private Cursor tabSplitBoxCursor;
		private Cursor rangeGroupCursor;
		private Cursor titleBarCursor;
		private Cursor rowOutResizeCursor;
		private Cursor duplicateCursor;
		private Cursor moveCursor;
		private Cursor movingCursor;
		private Cursor rotateCursor;
		private Cursor rotatingCursor;
		private Cursor adjustmentArrowCursor;
		private Cursor unavailableCursor;
		private Cursor nodeMoveCursor;
		private Cursor nodeAddCursor;
		private Cursor nodeDeleteCursor;
		private Cursor startAddingCursor;
		private Cursor freeformCursor;
		private Cursor scribbleCursor;
		private Cursor cpTopCursor;
		private Cursor cpTopRightCursor;
		private Cursor cpRightCursor;
		private Cursor cpBottomRightCursor;
		private Cursor cpBottomCursor;
		private Cursor cpBottomLeftCursor;
		private Cursor cpLeftCursor;
		private Cursor cpTopLeftCursor;
		private Cursor colorPickerCursor;
		private Cursor extraCursor31;
		private int horizontalScrollBarHeightSetting;
		private int verticalScrollBarWidthSetting;
		private int verticalScrollSteps;
		private int horizontalScrollSteps;
		private Image specialTabImage;
		internal bool focusLocked;
		private bool isEditingStartedByKey;
		private TextTipPolicy textTipPolicy;
		private Timer tipTimer;
		private SpreadView.DialogKeyTextBox FocusTarget;
		private bool allowColumnMove;
		private bool allowRowMove;
		private bool drawMoveMarkers;
		private bool columnGroupBar;
		private bool columnIndicatorActive;
		private int columnGroupAnchor;
		private int anchorViewIndex;
		internal int clickedViewColumn;
		private bool columnSpanSelectionEnabled;
		private bool isExtendingSelection;
		internal int anchorRow;
		private int anchorX;
		private int dragOffsetX;
		private int anchorY;
		private int anchorYOffset;
		private bool headerPaintingDisabled;
		private Image snapshot;
		private bool snapshotValid;
		private bool allowUndo;
		private FarPoint.Win.Spread.UndoRedo.UndoManager undoManager;
		private int dragSourceTab;
		private int dragStartX;
		private int dragStartY;
		private bool IsMouseTracking;
		private int dropTabIndex;
		private bool allowSheetMove;
		private bool isEditingTab;
		private bool isDropBlocked;
		private Cursor CurrentCursor;
		private const int BorderWidth = 9;
		/// <summary>
		/// AltKeyCode, PageDownKeyCode and F9KeyCode hold the Win32 virtual-key values 18, 34 and
		/// 120, the same numbers as Keys.Menu, Keys.PageDown and Keys.F9.
		/// </summary>
		private const int AltKeyCode = 18;
		private const int MinimumSpan = 1;
		private const int FocusBorderWidth = 2;
		private const int ScrollStepSize = 5;
		/// <summary>
		/// Fields marked NonSerialized are skipped by formatter-based field serialization. Because
		/// the class also implements ISerializable, its GetObjectData decides what a serialized
		/// view actually carries.
		/// </summary>
		[NonSerialized]
		private IAllowArrowKeysMoveActiveCell ArrowKeyMoveHandler;
		[NonSerialized]
		internal SpreadView.ButtonHitInfo ActiveEditorOverlay;
		[NonSerialized]
		internal bool IsDragging;
		[NonSerialized]
		internal ToolStripDropDown RichValueDropDown;
		[NonSerialized]
		private bool insertPopupOpen;
		private const int DefaultIconSize = 24;
		private bool autoAdvanceFlag;
		private Font[] cachedFonts;
		internal bool IsSuppressingKeys;
		private Cursor DefaultCellCursor;
		internal ScrollingContentRenderer fillRenderer;
		private bool hyperlinkMode;
		private string ToolTipText;
		private string ToolTipKey;
		private bool forceRefresh;
		private const Action2 DefaultDragFillKind = Action2.Action0;
		internal Action2 dragFillKind;
		private bool fillSeriesAllowed;
		private ToolStripMenuItem copyCellMenuItem;
		private ToolStripMenuItem fillFormatsMenuItem;
		private ToolStripMenuItem fillFormattingMenuItem;
		private ToolStripMenuItem fillWithoutFormatsMenuItem;
		private bool dragFillPending;
		internal FillRange activeDragFill;
		private FillRange activeEditState;
		// Where the last shape pasted into the drawing container was put (each paste moves 5 pixels
		// on, wrapping at the container's margins).
		internal int ShapePastedX;
		internal int ShapePastedY;
		private const int DragFillIconSize = 20;
		private const int PageDownKeyCode = 34;
		private const int DragFillButtonSize = 23;
		private ContextMenuStrip dragFillContextMenuStrip;
		private bool dragFillMenuOpen;
		private const int ScrollStep = 4;
		internal int dragFillRow;
		internal int dragFillColumn;
		private bool dragFillIsReverse;
		private bool allowRowMoveDataAllowAddNew;
		private bool suppressPositionSync;
		private bool positionSyncing;
		private int activeSheetIndex2;
		private bool isScrollingSuppressed;
		private NameBox nameBox;
		private ArrayList hiddenRows;
		private ArrayList columnFilterList;
		private bool filterListDirty;
		private SpreadView.LayoutEngine rowLayoutEngine;
		private SpreadView.LayoutEngine columnLayoutEngine;
		private VerticalScrollMode verticalScrollMode;
		private HorizontalScrollMode horizontalScrollMode;
		private bool suppressNoteText;
		private bool showRowErrors;
		private DragFillMode dragFillMode;
		private bool isVirtualRowMode;
		internal TitleInfo titleInfo;
		private static int HeaderRegionMarker;
		private static int FooterRegionMarker;
		private int hoverRowIndex;
		private int hoverColumnIndex;
		private int tipX;
		private int tipY;
		private int anchorX2;
		private int anchorY2;
		private bool isFilterBarSuppressed;
		private bool ownerHooked;
		private bool invalidatePending;
		private bool deferInvalidate;
		private List<Rectangle> deferredRectangles;
		private List<Rectangle> deferredFooterRectangles;
		private List<Rectangle> invalidFilterRegions;
		private CachedAxisScope sheetMetrics;
		private CellRenderContext[] diagonalLines;
		private bool renderContextValid;
		private SpreadToolTip2 toolTipInstance;
		private SpreadToolTip2 CurrentTextTip;
		private object lastHorizontalSheet;
		private object lastVerticalSheet;
		internal CellLayout[,] RenderCells;
		internal RowSegmentList[] RowPrintInfos;
		internal ColumnSegmentList[] ColumnPrintInfos;
		private CellRenderContext[] diagonalRowLines;
		internal FarPoint.Win.Spread.CellType.GeneralCellType DefaultCellType;
		internal FarPoint.Win.Spread.CellType.ImageCellType ImageCellType;
		private CellLayout cachedSpanMap;
		private ArrayList pendingSelections;
		private Control activeEditorControl;
		private FarPoint.Win.Spread.CellType.IEditor activeEditor2;
		private const int HitTestMargin = 5;
		private const int HitTestMargin2 = 6;
		[NonSerialized]
		private Bitmap dragFillActiveImage;
		[NonSerialized]
		private Bitmap dragFillNormalImage;
		private bool showDragFillButton;
		private SparseArray2 rowLayoutCache;
		private SparseArray2 columnLayoutCache;
		private SpreadView.ConditionalFormatCache[][] conditionalFormatCaches;
		private static MethodInfo drawBackgroundImageMethod;
		private bool isQuickCompleteCacheStale;
		private AutoCompleteStringCollection quickCompleteCache;
		private bool isInsertingFunction;
		private bool isFormFocusAllowed;
		private int modelessFormDepth;
		private const int GripperSize = 16;
		private const int GripperHalfSize = 8;
		[NonSerialized]
		private SpreadView.PendingClick pendingClick;
		private const int ClickTolerance = 3;
		private FarPoint.Win.Spread.Model.CellRange horizontalFocusRange;
		private FarPoint.Win.Spread.Model.CellRange secondaryGripperRange;
		private int horizontalFocusRow;
		private int secondaryGripperRow;
		private int horizontalFocusColumn;
		private int secondaryGripperColumn;
		private MarqueeFocusRenderer clipboardOverlay;
		private Array overlayData;
		internal bool isChartLocked;
		internal object chartShapeInfo; // its type (ChartShape.ChartShapeInfo) is declared nowhere and nothing reads the field
		private static Color LegendHighlightColor;
		private static Color TitleHighlightColor;
		private static Color highlightBlue;
		internal int ActiveSeriesIndex;
		private SpreadView.ChartHitKind hoverChartHit;
		internal SpreadView.ChartDataIndicatorHoveringType ChartDataIndicatorType;
		private SpreadView.ChartHitKind pressedChartHit;
		internal bool IsChartUpdating;
		internal bool IsChartDragging;
		private int anchorRow3;
		private int anchorColumn;
		private int ChartAnchorRow;
		private int ChartAnchorColumn;
		private object chartHost;
		private IIndicatorProvider chartContext;
		internal FarPoint.Win.Spread.Chart.IIndicator ActiveIndicator;
		private SpreadView.SeriesHolder indicatorSource;
		private string customGroupBarText;
		private const int SmallStep = 5;
		private const int MediumStep = 10;
		private const int LargeStep = 30;
		private const int DefaultStep = 6;
		private const int GripOffset = 8;
		private const int GripMargin = 5;
		private const int GripInset = 2;
		private bool InputMapHelper;
		private CellHorizontalAlignment cellAlignment;
		private bool alignmentSet;
		private static FarPoint.Win.Spread.CellType.GeneralCellType generalCellType;
		private bool dragFillSuppressed;
		private SpreadView.ArrowKeyMessageFilter arrowKeyFilter;
		internal bool isHandledByWorksheet;
		private bool editingRowSelector;
		private bool isCommittingNewRow;
		private CellSpanInfo span;
		internal bool cancelRequested;
		private bool keepEditing;
		private bool isCommittingByEnter;
		private bool isCommittingByTab;
		private bool isTypingIntoCell;
		[NonSerialized]
		private char lastKeyChar;
		private bool selectionChanged;
		private int pivotColumn;
		private int pivotRow;
		private int anchorRow4;
		private int anchorColumn2;
		private int lastSelectionRow;
		private int cachedWidth;
		private int cachedHeight;
		private CustomFillSeriesList customFillSeries;
		private bool isMoveInProgress;
		private List<int> pendingRangeAdjustments;
		internal bool IsFormulaLocked;
		private int editRowIndex;
		private int editColumnIndex;
		private object formulaSource;
		private bool isInitialized2;
		private bool IsMovingRange;
		private FormulaTextBox formulaEditor;
		internal FormulaTextBox activeFormulaBox;
		private FormulaReference ActiveRangeReference;
		private FormulaReference secondaryHighlight;
		private bool IsLastReferenceReplaced;
		private GrapeCity.CalcEngine.RangeReference OriginalRange;
		private SpreadView.ChartHitKind ActiveResizeDirection;
		private bool IsReplaceCommit;
		private bool IsFormulaInputActive;
		private bool IsAwaitingRichValue;
		[NonSerialized]
		private SheetView cachedSheetView;
		private int tableStartRow;
		private int tableStartColumn;
		private int tableEndRow;
		private int tableEndColumn;
		private int tableResizeStartRow;
		private int tableResizeStartColumn;
		private int selectionStartRow2;
		private int selectionStartColumn2;
		private int selectionRowSpan;
		private int selectionColumnSpan;
		private TableView resizingTable;
		private bool hasActiveSelection;
		private int clickCount;
		private bool hasFocusCue;
		private SpreadView CellTypeRegistry;
		private SpreadView parentView2;
		private bool isClipboardBusy;
		[NonSerialized]
		private SpreadView.TouchStripOpenState touchStripOpenState;
		[NonSerialized]
		private bool shouldFireOpening;
		private bool wasEditModeOnPress;
		private FormulaReference[] PendingFormulaRanges;
		private bool formulaEditorDisabled;
		private bool validationCompleted;
		private ValidateActionContext validationContext;
		private bool canAddSheet;
		private bool isMouseDownHandled;
		private bool isDragging2;
		private bool hasMultiSelectRange;
		private bool isFocusLost;
		private const int F9KeyCode = 120;
		private const int TouchSlopX = 3;
		private const int TouchSlopY = 3;
		private const int AnchorDistanceCalculator = 4;
		private bool IsTipShown;
		private bool tipSuppressed;
		private bool IsTipLocked;
		private bool tipRequested;
		private bool IsToolTipActivated;
		private bool isOverSplitter;
		internal bool IsMouseSimulating;
		private bool isHoverTracking;
		[NonSerialized]
		private SpreadView.EditorStateSnapshot editorState;
		private bool hasEditorSnapshot;
		private bool allowUserZoom;
		private bool isCornerHovered;
		private bool isFocusingSpread;
		private bool isAdjustingRowHeaderWidth;
		private bool dragFillTipShown;
		private bool validationTipShown;
		private bool dragMoveStarted;
		private bool hasCrossingSpans;
		private int m_nTResizeX;
		private int m_nTResizeY;
		private int m_nTResizeStartX;
		private int m_nTResizeStartY;
		private int fj;
		private int l1;
		private bool ha;
		private bool s9;
		private bool l3;
		private bool g7;
		internal bool o7;
		internal bool jo;
		internal int uc;
		internal System.Action lg;
		/// <summary>
		/// These are public image index constants. Up to 15 they come in pairs, where the disabled
		/// form is the enabled index plus one (ExpandImage 0, ExpandImageDisabled 1). Being public
		/// const, their values are compiled into any assembly that uses them, so renumbering needs
		/// those assemblies rebuilt.
		/// </summary>
		public const int ExpandImage = 0;
		public const int ExpandImageDisabled = 1;
		public const int CollapseImage = 2;
		public const int CollapseImageDisabled = 3;
		public const int SortAscendingImage = 4;
		public const int SortAscendingImageDisabled = 5;
		public const int SortDescendingImage = 6;
		public const int SortDescendingImageDisabled = 7;
		public const int FilterInactive = 8;
		public const int FilterInactiveDisabled = 9;
		public const int FilterActive = 10;
		public const int FilterActiveDisabled = 11;
		public const int SortUnsortedImage = 12;
		public const int SortUnsortedImageDisabled = 13;
		public const int RowSelectorImage = 14;
		public const int RowSelectorImageDisabled = 15;
		/// <summary>
		/// Indexes 16 to 19 break the pairing: these four have no disabled twin at the next index.
		/// </summary>
		public const int FilterBarFilterActive = 16;
		public const int FilterBarFilterInactive = 17;
		public const int FilterBarFilterDateTime = 18;
		public const int EditingRowSelector = 19;
		/// <summary>
		/// From 20 to 31 the pairing resumes, with each disabled index again one above its enabled
		/// one.
		/// </summary>
		public const int EnhancedFilterSortAscending = 20;
		public const int EnhancedFilterSortAscendingDisabled = 21;
		public const int EnhancedSortAscending = 22;
		public const int EnhancedSortAscendingDisabled = 23;
		public const int EnhancedFilterSortDescending = 24;
		public const int EnhancedFilterSortDescendingDisabled = 25;
		public const int EnhancedSortDescending = 26;
		public const int EnhancedSortDescendingDisabled = 27;
		public const int EnhancedFilterActive = 28;
		public const int EnhancedFilterActiveDisabled = 29;
		public const int EnhancedFilterInactive = 30;
		public const int EnhancedFilterInactiveDisabled = 31;
		private Hashtable imageCache;
		private bool isDisposing;
		private bool isCustomLayoutEnabled;
		private SpreadView.InkProxyLoader inkNotationHost;
		private DragFillMenuController clipboardHandler;
		private ViewState dragFillHandler;
		private int frozenRowPane;
		private int frozenColumnPane;
		private SpreadView.RowDimensions rowLayout;
		private SpreadView.ColumnDimensions columnLayout;
		private SpreadView touchTargetView;
		private bool isInitializing;
		private bool isPendingGesture;
		private SpreadView.Alignment2 overflowMode;
		private ManipulationController autoScroller;
		private ZoomController dragAutoScroller;
		private int paintTimerTicks;
		private int timerStep;
		private Timer autoScrollTimer;
		private CellTouchStrip cellTouchStrip;
		private RowTouchStrip rowTouchStrip;
		private ColumnTouchStrip columnTouchStrip;
		private ShapeTouchStrip shapeTouchStrip;
		private ChartTouchStrip chartTouchStrip;
		internal const int DefaultHitTestCode = 17;
		private MultiScalingImageListResourcesManager imageListResources;
		[NonSerialized]
		private bool dropDownClosing;
		[NonSerialized]
		internal bool DropDownCommitPending;
		[NonSerialized]
		internal bool dropDownCancelPending;
		internal int dropDownIndex;
		/// <summary>
		/// Static readonly: the maps are created once for the type and shared by every view.
		/// readonly fixes only the references, not what the maps contain.
		/// </summary>
		private static readonly InputMap DefaultInputMap;
		private static readonly InputMap DefaultKeyMap;
		private static readonly InputMap DefaultTabInputMap;
		private static readonly InputMap cellRangeInputMap;
		private static readonly InputMap focusedRowInputMap;
		private static readonly InputMap ancestorFocusedRowInputMap;
		private static readonly InputMap defaultInputMap;
		private static readonly InputMap defaultInputMap2;
		private static readonly InputMap focusedMultiSelectInputMap;
		private static readonly InputMap ancestorFocusedMultiSelectInputMap;
		private static readonly InputMap focusedExtendedSelectInputMap;
		private static readonly InputMap ancestorFocusedExtendedSelectInputMap;
		private static readonly InputMap defaultInputMap3;
		private static readonly InputMap childFocusBaseMap;
		private static readonly ActionMap defaultActionMap;
		private static readonly InputMap clipboardInputMap;
		private const Keys ControlModifier = Keys.Control;
		/// <summary>
		/// Unlike the maps above, this one is not readonly, so the static reference itself can be
		/// replaced after type initialization.
		/// </summary>
		private static InputMap commandInputMap;
		private const int ToolTipInitialDelay = 1000;
		private const int ToolTipReshowDelay = 200;
		private const int CommentInitialDelay = 1000;
		private const int CommentReshowDelay = 200;
		internal bool isMouseHandled;
		private bool mouseToolTipShown;
		private Timer hoverTimer;
		private LeaveDismissWindow activeTipPopup;
		private ThreadedCommentContainer commentPopup;
		private ThreadedCommentContainer secondaryCommentPopup;
		private GrapeCity.Spreadsheet.WorksheetReference temporaryCommentCell;
		private GrapeCity.Spreadsheet.WorksheetReference commentingCellRef;
		private GrapeCity.Spreadsheet.WorksheetReference showingCommentCellRef;
		private int commentOffsetX;
		private int commentOffsetY;
		private bool keepPopupOpen;
		internal const int DefaultCommentFlag = 1;
		private const int MaxBitmapDimension = 10000;
		private SheetView lastSheetView;
		private int lastTopRowIndex;
		private int lastLeftColumnIndex;
		private int lastRowIndex;
		private int currentColumnIndex;
		private float lastZoomFactor;
		private GrapeCity.Spreadsheet.WorksheetSubType worksheetSubType;
		/// <summary>
		/// The first declaration binds the user32 entry point ScrollWindow, and the second binds
		/// ScrollWindowEx, which adds the update-region parameters to the call signature.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "ScrollWindow", CharSet = CharSet.Unicode)]
		private static extern bool ScrollWindow(IntPtr hWnd, int xAmount, int yAmount, ref Rectangle scrollRect, ref Rectangle clipRect);
		[DllImport("user32.dll", EntryPoint = "ScrollWindowEx", CharSet = CharSet.Unicode)]
		private static extern bool ScrollWindowWithClip(IntPtr hWnd, int xAmount, int yAmount, ref Rectangle scrollRect, ref Rectangle clipRect, IntPtr updateRegion, ref Rectangle updateRect, int flags);
		/// <summary>
		/// SendMessage runs the target window's procedure and returns its result before the call
		/// returns. CharSet.Auto selects the Unicode entry point on current Windows.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// ExactSpelling stops the runtime from searching for SetFocusA or SetFocusW. The HandleRef
		/// keeps its wrapper object from being collected while the native call runs. The returned
		/// handle is the window that had focus before.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetFocus", ExactSpelling = true, CharSet = CharSet.Auto)]
		private static extern IntPtr SetFocus(HandleRef hWnd);
		/// <summary>
		/// PostMessage only queues the message and returns at once, true if it was queued. It is
		/// internal, so code elsewhere in the assembly can call it too.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Unicode)]
		internal static extern bool PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);
		/// <summary>
		/// Turns an entry into one undoable edit and returns the Action that
		/// spreadControl.ApplyResolveAction hands back. The target is the rectangle row..row2 by
		/// column..column2, and row == row2 with column == column2 means a single cell. activeRow
		/// and activeColumn go only to range actions. With isText true the value is cast to string.
		/// fill affects only text ranges, and suppressActiveCellMove affects only single cells.
		/// </summary>
		internal Action BeginCellEdit(SheetView sheet, int activeRow, int activeColumn, int row, int column, int row2, int column2, object value, bool isText = true, bool fill = true, bool suppressActiveCellMove = false)
		{
			GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
			// Text entries: the cast throws InvalidCastException for any value that is not a
			// string or null.
			if (isText)
			{
				string text = (string)value;
				// isUniversal starts from the workbook's flattened-styles switch; when that is
				// off, no cell type is looked up and the flag stays false.
				bool isUniversal = worksheet.Workbook.Styles.IsFlattenStyles;
				if (isUniversal)
				{
					// With flattened styles the cell's own style format decides, and an explicit
					// cell type counts only if it is a UniversalCellType.
					GrapeCity.Spreadsheet.StyleFormat styleFormat = worksheet.GetStyleFormat(row, column, false);
					FarPoint.Win.Spread.CellType.ICellType cellType = CellPainter.GetCellType(ref styleFormat);
					if (cellType != null)
					{
						isUniversal = cellType is FarPoint.Win.Spread.CellType.UniversalCellType;
					}
					else
					{
						// With no cell type on the cell, the active skin's renderer is tested for
						// the same type instead.
						isUniversal = (object)sheet.RalraNo.ActiveSkin.Renderer is FarPoint.Win.Spread.CellType.UniversalCellType;
					}
				}
				// A one-cell rectangle, for example row 3..3 by column 2..2, becomes a
				// CellEditUndoAction recorded as EditCell.
				if (row == row2 && column == column2)
				{
					FarPoint.Win.Spread.UndoRedo.CellEditUndoAction cellAction = new FarPoint.Win.Spread.UndoRedo.CellEditUndoAction(sheet, row, column, (object)text, true, (string)null, (IFormatProvider)null, (string)null, (IFormatProvider)null, false, isUniversal, default(GrapeCity.Spreadsheet.Direction));
					// The flag is set on the action after it is built, because the constructor
					// call takes no argument for it.
					cellAction.suppressActiveCellMove = suppressActiveCellMove;
					return this.spreadControl.ApplyResolveAction(cellAction, ActionType.EditCell);
				}
				// A larger rectangle becomes a RangeEditUndoAction that also receives the active
				// cell and fill. With fill true it is recorded as Fill, otherwise as
				// EditMultipleCells, so a multi-cell text entry with default arguments is a Fill.
				RangeEditUndoAction rangeAction = new RangeEditUndoAction(sheet, activeRow, activeColumn, row, column, row2, column2, (object)text, true, fill, isUniversal);
				return this.spreadControl.ApplyResolveAction(rangeAction, fill ? ActionType.Fill : ActionType.EditMultipleCells);
			}
			// Non-text values follow the same single-cell test, but pass false for both the text
			// flag and isUniversal, and the value goes through uncast.
			if (row == row2 && column == column2)
			{
				FarPoint.Win.Spread.UndoRedo.CellEditUndoAction valueAction = new FarPoint.Win.Spread.UndoRedo.CellEditUndoAction(sheet, row, column, value, false, (string)null, (IFormatProvider)null, (string)null, (IFormatProvider)null, false, false, default(GrapeCity.Spreadsheet.Direction));
				valueAction.suppressActiveCellMove = suppressActiveCellMove;
				return this.spreadControl.ApplyResolveAction(valueAction, ActionType.EditCell);
			}
			// Here fill is ignored: the range action always gets false and the type
			// EditMultipleCells, and suppressActiveCellMove is never applied to range actions.
			RangeEditUndoAction valueRangeAction = new RangeEditUndoAction(sheet, activeRow, activeColumn, row, column, row2, column2, value, false, false, false);
			return this.spreadControl.ApplyResolveAction(valueRangeAction, ActionType.EditMultipleCells);
		}
		/// <summary>
		/// Asks the workbook set's UI manager to raise a full-update state change, so listeners
		/// refresh every state kind at once.
		/// </summary>
		private void RefreshUiState()
		{
			SpreadWinUIManager uiManager = ((GrapeCity.Spreadsheet.WorkbookBase)this.spreadControl.Workbook).WorkbookSet.UIManager as SpreadWinUIManager;
			// The as-cast yields null for any other UI manager type, and the null-conditional call
			// then does nothing.
			uiManager?.RaiseStateChanged(GrapeCity.Spreadsheet.UI.StateEventArgs.GetFullUpdateEventArgs(default(GrapeCity.Spreadsheet.UI.StateType)));
		}
		/// <summary>
		/// Returns the row before the given one, mirroring GetNextVisibleRow2 across the frozen,
		/// pinned and scrollable parts. -1 means there is no earlier row to move to. It reads
		/// ActiveView from the sheet's RalraNo, so the sheet is expected to be attached to a
		/// control.
		/// </summary>
		internal int GetPreviousVisibleRow2(int row)
		{
			SheetView sheet;
			sheet = GetSheetView();
			SpreadView view;
			view = (sheet.RalraNo == null) ? null : sheet.RalraNo.ActiveView;
			int[] pinned;
			pinned = sheet.GetPinnedIndexesAfterFrozen(true);
			// hasMergedRowsArray is true only for a non-null, non-empty pinned list, which guards
			// the pinned[0] and last-element reads below.
			var hasMergedRowsArray = (pinned != null) && (pinned.Length != 0);
			int firstRow;
			// firstRow is the first row at or past the frozen rows that FindVisibleRow returns,
			// where the scrollable part starts.
			firstRow = view.FindVisibleRow((sheet.FrozenRowCount > 0) ? sheet.FrozenRowCount : 0, true);
			// Stepping back from the first scrollable row jumps into the pinned band. With
			// FrozenRowCount 2 and pinned {5, 8} the result is Max(1, 8) = 8. The Max keeps the
			// last frozen row whenever it is the higher index.
			if (row == firstRow && hasMergedRowsArray)
			{
				return System.Math.Max(sheet.FrozenRowCount - 1, pinned[pinned.Length - 1]);
			}
			else if ((sheet.FrozenRowCount > 0 && row < sheet.FrozenRowCount) || (hasMergedRowsArray && ContainsPinnedIndex(row, pinned)))
			{
				// Row 0 of a frozen sheet, or the first pinned row, is where this order begins, so
				// -1 is returned there.
				if ((hasMergedRowsArray && row == pinned[0]) || ((sheet.FrozenRowCount > 0) && (row == 0)))
				{
					return -1;
				}
				return view.GetPreviousVisibleRow(row, true);
			}
			else
			{
				// A scrollable row searches backward starting from the row above it, so the row
				// itself is never returned.
				return view.FindPreviousVisibleRow(row - 1, true);
			}
		}
		/// <summary>
		/// Column counterpart of GetPreviousVisibleRow2. The first scrollable column steps back to
		/// Max(FrozenColumnCount - 1, last pinned column). Frozen and pinned columns step back
		/// through GetPreviousVisibleColumn, and column 0 of a frozen sheet or the first pinned
		/// column gives -1. A scrollable column searches from column - 1. It too reaches ActiveView
		/// through the sheet's RalraNo.
		/// </summary>
		internal int GetPreviousVisibleColumn2(int column)
		{
			SheetView sheet;
			sheet = GetSheetView();
			SpreadView view;
			view = (sheet.RalraNo == null) ? null : sheet.RalraNo.ActiveView;
			int[] pinned;
			pinned = sheet.GetPinnedIndexesAfterFrozen(false);
			var hasMergedColumnsArray = (pinned != null) && (pinned.Length != 0);
			int firstColumn;
			firstColumn = view.GetVisibleColumn((sheet.FrozenColumnCount > 0) ? sheet.FrozenColumnCount : 0, false, true);
			if (column == firstColumn && hasMergedColumnsArray)
			{
				return System.Math.Max(sheet.FrozenColumnCount - 1, pinned[pinned.Length - 1]);
			}
			else if ((sheet.FrozenColumnCount > 0 && column < sheet.FrozenColumnCount) || (hasMergedColumnsArray && ContainsPinnedIndex(column, pinned)))
			{
				if ((hasMergedColumnsArray && column == pinned[0]) || ((sheet.FrozenColumnCount > 0) && (column == 0)))
				{
					return -1;
				}
				return view.GetPreviousVisibleColumn(column, true);
			}
			else
			{
				return view.FindPreviousVisibleColumn(column - 1, false, true);
			}
		}
		/// <summary>
		/// Returns the column after the given one in the order frozen columns, pinned columns, then
		/// scrollable columns with the pinned ones left out; a negative result means there is none.
		/// Example with FrozenColumnCount 2, pinned {4, 7} and nothing hidden: from 0 the sequence
		/// is 1, 4, 7, 2, 3, 5, 6, 8. The last frozen column leads to the first pinned one, and the
		/// last pinned one leads back to column 2.
		/// </summary>
		internal int GetNextVisibleColumn(int column)
		{
			SheetView sheet;
			sheet = this.GetSheetView();
			GrapeCity.Spreadsheet.IWorksheet worksheet;
			worksheet = sheet.Worksheet;
			GrapeCity.Spreadsheet.LayoutManager layout;
			layout = sheet.Worksheet.Layout;
			GrapeCity.Spreadsheet.Printing.IWorksheetNavigator navigator;
			navigator = sheet.Worksheet.Layout;
			int[] pinned;
			// Array.BinarySearch below needs this array sorted ascending, and the pinned branch
			// expects the column to appear in it.
			pinned = worksheet.GetPinnedColumns();
			bool hasPinned;
			hasPinned = pinned.Length > 0;
			int lastFrozen;
			// lastFrozen is -1 when nothing is frozen, so the first test below is then false for
			// any column of 0 or more.
			lastFrozen = sheet.FrozenColumnCount - 1;
			// Inside the frozen block the navigator's next column is returned as is. The exception
			// is when pinned columns exist and the step ran past the block, for example because
			// the remaining frozen columns are hidden. The walk then restarts from lastFrozen, so
			// it enters the pinned band first.
			if (column < lastFrozen)
			{
				column = navigator.NextColumn(worksheet, column);
				if (hasPinned && column > lastFrozen)
				{
					column = lastFrozen;
				}
				else
				{
					return column;
				}
			}
			// On a pinned column, move to the next pinned one. From the last pinned column, reset
			// to lastFrozen so the loop below starts just after the frozen block.
			if (layout.IsPinnedColumn(column))
			{
				int lastPinned;
				lastPinned = pinned[pinned.Length - 1];
				if (column < lastPinned)
				{
					int index;
					// The column is pinned, so BinarySearch finds it, and index + 1 stays in range
					// because the column is below the last pinned value.
					index = Array.BinarySearch<int>(pinned, column);
					return pinned[index + 1];
				}
				else
				{
					column = lastFrozen;
				}
			}
			else if (column == lastFrozen)
			{
				// A negative search result is the complement of the insertion point, so ~index is
				// the first pinned column after lastFrozen; a hit means the next one. With pinned
				// {4, 7} and lastFrozen 1, BinarySearch gives ~0 and pinned[0] = 4 is returned.
				int index;
				index = Array.BinarySearch<int>(pinned, column);
				index = (index < 0) ? ~index : index + 1;
				if (index < pinned.Length)
				{
					return pinned[index];
				}
			}
			// Scrollable part: advance until a non-pinned column is reached, so pinned columns are
			// not visited a second time.
			do
			{
				column = navigator.NextColumn(worksheet, column);
			}
			while (column >= 0 && layout.IsPinnedColumn(column));
			return column;
		}
		/// <summary>
		/// Row counterpart of GetNextVisibleColumn, using GetPinnedRows, IsPinnedRow and NextRow:
		/// frozen rows, then pinned rows, then scrollable rows without the pinned ones. With
		/// FrozenRowCount 1 (lastFrozen 0) and pinned {3}, row 0 gives 3. From 3, the last pinned
		/// row, the walk resets to 0 and returns 1, then 2, then 4.
		/// </summary>
		internal int GetNextVisibleRow2(int row)
		{
			SheetView sheet;
			sheet = this.GetSheetView();
			GrapeCity.Spreadsheet.IWorksheet worksheet;
			worksheet = sheet.Worksheet;
			GrapeCity.Spreadsheet.LayoutManager layout;
			layout = sheet.Worksheet.Layout;
			GrapeCity.Spreadsheet.Printing.IWorksheetNavigator navigator;
			navigator = sheet.Worksheet.Layout;
			int[] pinned;
			pinned = worksheet.GetPinnedRows();
			bool hasPinned;
			hasPinned = pinned.Length > 0;
			int lastFrozen;
			lastFrozen = sheet.FrozenRowCount - 1;
			// As for columns, a step that leaves the frozen block while pinned rows exist is
			// redirected to lastFrozen.
			if (row < lastFrozen)
			{
				row = navigator.NextRow(worksheet, row);
				if (hasPinned && row > lastFrozen)
				{
					row = lastFrozen;
				}
				else
				{
					return row;
				}
			}
			if (layout.IsPinnedRow(row))
			{
				int lastPinned;
				lastPinned = pinned[pinned.Length - 1];
				if (row < lastPinned)
				{
					int index;
					index = Array.BinarySearch<int>(pinned, row);
					return pinned[index + 1];
				}
				else
				{
					row = lastFrozen;
				}
			}
			else if (row == lastFrozen)
			{
				// Same insertion-point lookup as for columns: ~index picks the first pinned row
				// after the frozen block.
				int index;
				index = Array.BinarySearch<int>(pinned, row);
				index = (index < 0) ? ~index : index + 1;
				if (index < pinned.Length)
				{
					return pinned[index];
				}
			}
			do
			{
				row = navigator.NextRow(worksheet, row);
			} while (row >= 0 && layout.IsPinnedRow(row));
			return row;
		}
		/// <summary>
		/// The four Move helpers step the active cell by one row or column through MoveActiveCell.
		/// The last argument is true for down and right and false for up and left, while the other
		/// flags are the same in all four.
		/// </summary>
		private void MoveUp()
		{
			this.MoveActiveCell(-1, 0, false, true, false);
		}
		private void MoveDown()
		{
			this.MoveActiveCell(1, 0, false, true, true);
		}
		private void MoveLeft()
		{
			this.MoveActiveCell(0, -1, false, true, false);
		}
		private void MoveRight()
		{
			this.MoveActiveCell(0, 1, false, true, true);
		}
	}
}
