/*
 * Holds the per-view state of a spreadsheet view, and its methods turn cell edits into undo/redo
 * actions and work out keyboard steps across frozen and pinned rows and columns.
 * CreateCellEditAction picks a single-cell or a range undo action and passes it to the owning
 * control's ApplyResolveAction, which returns the Action that results. The previous-row,
 * previous-column and next-unpinned helpers each start from GetSheetView and read the sheet's
 * frozen counts and pinned index arrays, which the binary searches treat as sorted. They then
 * either jump within the frozen and pinned block or hand off to the view's visible-index searches
 * or the worksheet navigator. One owner slot, filled by TryAttachOwner and cleared by DetachOwner,
 * lets only one key interceptor hold the view at a time.
 */
using System;
using System.Security.Permissions;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the spreadsheet displayed in the tab page as a view. This class cannot be inherited.
	/// </summary>
	/// <seealso cref="T:System.Runtime.Serialization.ISerializable" />
	[System.ComponentModel.ToolboxItem(false)]
	[FpDescriptionAttribute("SpreadView")]
	[Serializable]
	public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, global::IFormulaContext
	{
        #region Private and Internal Members

        /// <summary>
        /// Owner slot holding at most one key interceptor. TryAttachOwner fills it only while it is
        /// null, and DetachOwner clears it only when given the same reference, so a second
        /// interceptor can neither replace nor release the first.
        /// </summary>
        private global::IKeyInterceptor _owner;
        /// <summary>
        /// Constant sizes and counts. C# copies a const value into every place that reads it, so
        /// code reading these, including the internal one, sees a new value only after it is
        /// recompiled.
        /// </summary>
        internal const int Metric32 = 2;
        private const int Metric26 = 14;
        private const int Metric27 = 12;
        private const int Metric28 = 11;
        private const int Metric29 = 14;
        private const int Metric30 = 12;
        private const int Metric31 = 11;
        private const int DefaultPadding2 = 6;
        private const int DefaultPadding3 = 6;
        /// <summary>
        /// Default scroll bar, tab strip and split box settings. They are constants rather than
        /// fields, so they use no storage per instance and cannot be changed at run time.
        /// </summary>
        private const ScrollBarPolicy HorizontalScrollBarPolicy2 = ScrollBarPolicy.Always;
        private const ScrollBarPolicy VerticalScrollBarPolicy2 = ScrollBarPolicy.Always;
        private const TabStripPlacement DefaultTabStripPlacement = FarPoint.Win.Spread.TabStripPlacement.WithHorizontalScrollBar;
        private const TabStripPolicy TabStripVisibility2 = FarPoint.Win.Spread.TabStripPolicy.AsNeeded;
        private const double DefaultSplitRatio = 0.5;
        private const SplitBoxPolicy DefaultSplitBoxPolicy = SplitBoxPolicy.Always;
        private const SplitBoxAlignment DefaultSplitBoxAlignment = SplitBoxAlignment.Leading;
        private const SplitBoxPolicy VerticalSplitBoxPolicy = SplitBoxPolicy.Always;
        private const SplitBoxAlignment VerticalSplitBoxAlignment = SplitBoxAlignment.Leading;
        /// <summary>
        /// Boolean defaults. Each is a const, so the compiler can fold away any condition that
        /// tests one of them directly.
        /// </summary>
        private const bool AllowCellFillOverwrite = false;
        private const bool AllowColumnDrag2 = false;
        private const bool AllowRowMove2 = false;
        private const bool DefaultEnabled = true;
        private const bool AllowDoubleClickEdit = false;
        private const bool EnableLayoutBatching = true;
        private const bool DefaultOption1 = false;
        private const bool DefaultOption2 = true;
        private const bool DefaultOption3 = false;
        /// <summary>
        /// Enum-typed defaults for border collapse, button drawing, clipboard copying and preferred
        /// sizing, fixed at compile time like the other constants.
        /// </summary>
        private const BorderCollapse DefaultBorderCollapse = FarPoint.Win.Spread.BorderCollapse.Separate;
        private const ButtonDrawModes DefaultButtonDrawMode = ButtonDrawModes.Always;
        private const bool AllowDragging = true;
        private const ClipboardOptions ClipboardCopyOptions = FarPoint.Win.Spread.ClipboardOptions.AllHeaders;
        private const PreferredSizeColumnOptions DefaultPreferredSizeColumnOptions = PreferredSizeColumnOptions.ExcludeSpans;
        private const PreferredSizeRowOptions DefaultPreferredSizeRowOptions = PreferredSizeRowOptions.ExcludeSpans;
        private const bool AllowFilterEdit = false;
        private const bool AllowGroupCollapse = false;
        private const bool AutoScrollEnabled = true;
        private const bool EnableSpanSelection = true;
        private const bool DefaultOption4 = false;
        private const bool DefaultOption5 = false;
        private const bool DefaultOption6 = false;
        private const bool DefaultOption7 = false;
        /// <summary>
        /// Joins the Cells, Rows, Columns and Sheet flags with bitwise OR. A test such as (options
        /// &amp; AllSelectionBlockOptions) != 0 is true when any one of the four bits is set.
        /// </summary>
        private const SelectionBlockOptions AllSelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Rows | FarPoint.Win.Spread.SelectionBlockOptions.Columns | FarPoint.Win.Spread.SelectionBlockOptions.Sheet;
        /// <summary>
        /// Static cursor handles. One set is shared by every SpreadView instance, so assigning a
        /// new one changes it for all views, not just this one.
        /// </summary>
        private static NativeCursor sharedNativeCursor;
        private static NativeCursor ArrowCursorSource;
        private static NativeCursor FillNativeCursor;
        private static NativeCursor DefaultDragCursor;
        private static NativeCursor nativeCursor1;
        private static NativeCursor nativeCursor2;
        private static NativeCursor nativeCursor3;
        private static NativeCursor nativeCursor4;
        private static NativeCursor nativeCursor5;
        private static NativeCursor nativeCursor6;
        /// <summary>
        /// Static and internal: any type in the assembly can read or assign it, and every instance
        /// sees the same object.
        /// </summary>
        internal static object SelectedShapePlaceholder;
        /// <summary>
        /// A single static value shared by all instances, not a count kept per view.
        /// </summary>
        private static int InstanceCount;
        private const float DefaultOffset = 0f;
        /// <summary>
        /// Visual style elements stored in static fields and shared by every view.
        /// </summary>
        private static System.Windows.Forms.VisualStyles.VisualStyleElement LeftArrowElementVista;
        private static System.Windows.Forms.VisualStyles.VisualStyleElement LeftArrowNormalSmallStyle;
        private const int Metric33 = 6;
        internal bool stateFlag1;
        /// <summary>
        /// Owning control. CreateCellEditAction sends each undo action through its
        /// ApplyResolveAction, and RefreshUIState reaches the workbook's UI manager through its
        /// Workbook property.
        /// </summary>
        private RalraNo spreadControl;
        internal SpreadSkin Skin3;
        internal SpreadHScrollBar[] horizontalScrollBars;
        internal SpreadVScrollBar[] VerticalScrollBars;
        private SheetView cachedSheetView;
        /// <summary>
        /// The header, footer, corner and cell areas each keep their own data, style, axis and span
        /// model references. Because these are separate fields, replacing the model of one area
        /// leaves the models held for the others unchanged.
        /// </summary>
        private FarPoint.Win.Spread.Model.ISheetDataModel rowHeaderDataModel;
        private FarPoint.Win.Spread.Model.ISheetStyleModel sheetStyleModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel axisModel;
        private FarPoint.Win.Spread.Model.ISheetSpanModel spanModel2;
        private FarPoint.Win.Spread.Model.ISheetDataModel columnHeaderDataModel;
        private FarPoint.Win.Spread.Model.ISheetStyleModel styleModel2;
        private FarPoint.Win.Spread.Model.ISheetStyleModel filterBarStyleModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel columnHeaderRowAxisModel;
        private FarPoint.Win.Spread.Model.ISheetSpanModel columnHeaderSpanModel;
        private FarPoint.Win.Spread.Model.ISheetDataModel columnFooterDataModel;
        private FarPoint.Win.Spread.Model.ISheetStyleModel columnFooterStyleModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel columnFooterRowAxisModel;
        private FarPoint.Win.Spread.Model.ISheetSpanModel columnFooterSpanModel;
        private FarPoint.Win.Spread.Model.ISheetSpanModel sheetCornerSpanModel;
        private FarPoint.Win.Spread.Model.ISheetDataModel sheetCornerDataModel;
        private FarPoint.Win.Spread.Model.ISheetStyleModel sheetCornerStyleModel;
        private FarPoint.Win.Spread.Model.ISheetDataModel dataModel;
        private FarPoint.Win.Spread.Model.ISheetStyleModel styleModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel rowAxisModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel columnAxisModel;
        private FarPoint.Win.Spread.Model.ISheetSpanModel spanModel;
        /// <summary>
        /// Typed only as the selection interface. The internal defaultSelectionModel field below is
        /// typed as the concrete DefaultSheetSelectionModel.
        /// </summary>
        private FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel;
        private global::GridLayout RootContainer;
        private global::TabStripLayout rowHeaderLayout;
        private global::SegmentList rowSegments;
        private global::SegmentList columnSegments;
        private global::SpanList2[] rowHeaderCellCache;
        private global::SegmentList[] paneBlocks;
        private global::AxisBandList columnSegmentList;
        private global::AxisBandList[] columnBandsByPane;
        private global::SpanList2[] rowCellCache;
        private global::SpanList2[] cellRenderers;
        /// <summary>
        /// A two-dimensional array, indexed by two positions at once, unlike the one-dimensional
        /// SpanList2 arrays around it.
        /// </summary>
        private global::SpanList2[,] cellCache;
        private global::SegmentList[] childRowBands;
        private RowCol LastHitCell;
        /// <summary>
        /// Frozen and trailing-frozen counts held by the view. The navigation helpers below read
        /// FrozenRowCount and FrozenColumnCount from the SheetView, not these fields.
        /// </summary>
        private int frozenRowCount;
        private int frozenColumnCount;
        private int frozenTrailingRowCount;
        private int frozenTrailingColumnCount;
        private int cachedRowIndex;
        private int cachedColumnIndex;
        internal ISelectionRenderer selectionRenderer;
        private static IFocusIndicatorRenderer DefaultFocusRenderer;
        internal IInterfaceRenderer InterfaceRenderer2;
        internal global::CellEditor ActiveNoteRenderer;
        internal global::FilterDropDown ModelessForm;
        private SheetViewCollection sheetViews;
        private int PaintGeneration;
        private CellSpanSelectionPolicy cellSpanPolicy;
        internal FarPoint.Win.Spread.Model.DefaultSheetSelectionModel defaultSelectionModel;
        private int anchorRow2;
        private int anchorColumn2;
        private ScrollBarTrackPolicy ScrollTrackPolicy;
        private ScrollTipPolicy ScrollTipMode;
        private TabStripPlacement tabStripPlacement;
        private double splitRatio;
        private SplitBoxPolicy LeftSplitBoxPolicy;
        private SplitBoxAlignment LeftSplitBoxAlignment;
        private SplitBoxPolicy RightSplitBoxPolicy;
        private SplitBoxAlignment RightSplitBoxAlignment;
        private ActionMap ActionBindings;
        private bool IsInitialized;
        private bool IsCellEditing;
        private bool IsFormulaEditing;
        private bool IsSelectingCells;
        /// <summary>
        /// IsResizing here and isResizing further down are two different fields, because C# names
        /// are case-sensitive. The same holds for IsClipboardBusy and isClipboardBusy,
        /// IsCellSelecting and isCellSelecting, and IsPainting and isPainting.
        /// </summary>
        private bool IsResizing;
        private ButtonDrawModes ButtonDrawMode2;
        private VisualStyles defaultVisualStyles;
        private VisualStyleTheme buttonTheme;
        private bool IsRowHeaderSelecting;
        private bool IsColumnHeaderSelecting;
        private bool IsCellSelecting;
        private bool IsColumnHeaderActive;
        private bool IsColumnFooterActive;
        private bool IsFilterBarSelecting;
        private bool IsCornerActive;
        private TabStripButton HoveredTabButton2;
        private bool IsDragFillActive;
        /// <summary>
        /// Static themes, shared by every instance of the view.
        /// </summary>
        protected static VisualStyleTheme tabTheme;
        protected static VisualStyleTheme tabButtonTheme;
        private SpreadView linkedView;
        private bool IsScrolling;
        private bool IsTabNavigating;
        private bool IsClipboardBusy;
        private bool IsOverlayVisible;
        private bool isEditingCell;
        private int pointerRow;
        private int pointerColumn;
        private bool isDragging;
        private int dragRow;
        private int dragColumn;
        private bool isFiltering;
        private bool isResizing;
        private int ResizeTargetType;
        private int ResizeTargetIndex;
        private bool isRowSelecting2;
        private bool isDragging3;
        private int selectingRowPane;
        private bool isClipboardBusy;
        private int dragTarget;
        private int dragColumnIndex;
        private bool isColumnSelecting;
        private int selectingColumnPane;
        private FarPoint.Win.Spread.CellType.IEditor activeEditor;
        private GrapeCity.Spreadsheet.NumberFormat cellNumberFormat;
        private string defaultParseFormat;
        private System.IFormatProvider defaultFormatProvider;
        private System.Windows.Forms.Control editorControl;
        /// <summary>
        /// Internal, so any type in the assembly can read or write the active position directly,
        /// without going through a property.
        /// </summary>
        internal int ActiveRow;
        internal int ActiveColumn;
        private bool SkipListSync;
        private bool editSuspended;
        private bool isCellSelecting;
        private bool isRowSelecting;
        private bool columnScrollLocked;
        /// <summary>
        /// Nullable&lt;bool&gt; has three states, and null is not the same as false. Code reading
        /// these must check HasValue first, because reading Value throws when the field is null.
        /// </summary>
        private System.Nullable<bool> selectionDirection;
        private System.Nullable<bool> formulaChangeState;
        private int cellSelectingColumnPane;
        private int cellSelectingRowPane;
        internal bool isModifyingSelection;
        private bool isDragDropping;
        private int dragDroppingRowPane;
        private int cachedRowOffset;
        private int anchorRow3;
        private int anchorColumn3;
        private int dragEndRow;
        private int dragEndColumn;
        private bool isRowFocusPending;
        private bool isColumnFocusPending;
        private int dragOffsetRow;
        private int dragOffsetColumn;
        internal bool isCopyDrag;
        /// <summary>
        /// IsDragFilling and IsDragFilling2 are separate fields, and HoveredTabButton and
        /// HoveredTabButton2 are separate as well. Setting one of a pair does not change the other.
        /// </summary>
        internal bool IsDragFilling;
        private int DragAnchorRow;
        private int DragAnchorColumn;
        private int FillRangeRow;
        private int FillRangeColumn;
        private int LastFillRow;
        private int LastFillColumn;
        private bool isButtonActive;
        private TabStripButton HoveredTabButton;
        private bool isButtonHot;
        private int pressedTabIndex;
        /// <summary>
        /// Windows Forms timers raise Tick on the UI thread through the message loop. Their
        /// handlers therefore run between other UI messages, never alongside them; this also
        /// applies to tipTimer, paintTimer2 and tooltipTimer.
        /// </summary>
        private System.Windows.Forms.Timer scrollTimer;
        private System.Windows.Forms.Timer paintTimer;
        /// <summary>
        /// Static, so one counter is shared by all views.
        /// </summary>
        private static int _tipCounter;
        private bool allowFrozenRowResize;
        private bool allowFrozenColumnResize;
        private bool allowTrailingRowResize;
        private bool allowTrailingColumnResize;
        private global::ResizeFrame horizontalGripper;
        private global::ResizeFrame ResizeTracker;
        private global::ResizeFrame verticalGripper;
        private System.Windows.Forms.BindingContext bindingContext;
        private System.Windows.Forms.BindingManagerBase bindingManager;
        /// <summary>
        /// Image objects implement IDisposable and hold GDI+ resources. Each of these fields keeps
        /// its own reference.
        /// </summary>
        private System.Drawing.Image cachedSelectionBitmap;
        private System.Drawing.Image cachedCollapseBitmap;
        private System.Drawing.Image cachedHeaderBitmap;
        private System.Drawing.Image cachedSortBitmap;
        private System.Drawing.Image cachedFilterBitmap;
        private System.Drawing.Image cachedFilterSortBitmap;
        /// <summary>
        /// backgroundImage, backgroundImage2 and BackgroundImage are three separate fields. Only
        /// the exact spelling and casing selects among them.
        /// </summary>
        private System.Drawing.Image backgroundImage;
        private System.Drawing.Image cachedSortOrderBitmap;
        /// <summary>
        /// Static bitmap managers shared by every instance. minusBitmaps and plusBitmaps are
        /// internal, and the others are private.
        /// </summary>
        internal static FarPoint.Win.DPISupporting.MultiScalingBitmapManager minusBitmaps;
        private static FarPoint.Win.DPISupporting.MultiScalingBitmapManager minusDisabledBitmaps;
        internal static FarPoint.Win.DPISupporting.MultiScalingBitmapManager plusBitmaps;
        private static FarPoint.Win.DPISupporting.MultiScalingBitmapManager plusDisabledBitmaps;
        private static FarPoint.Win.DPISupporting.MultiScalingBitmapManager upArrowBitmaps;
        private static FarPoint.Win.DPISupporting.MultiScalingBitmapManager upArrowDisabledBitmaps;
        private static FarPoint.Win.DPISupporting.MultiScalingBitmapManager downArrowBitmaps;
        private static FarPoint.Win.DPISupporting.MultiScalingBitmapManager downArrowDisabledBitmaps;
        private System.Windows.Forms.Cursor cursor1;
        private System.Windows.Forms.Cursor expandCursor;
        private System.Windows.Forms.Cursor SplitCursor;
        private static NativeCursor CachedCursor;
        private static NativeCursor DragNativeCursor;
        private System.Windows.Forms.Cursor cursor2;
        private System.Windows.Forms.Cursor cursor3;
        private System.Windows.Forms.Cursor cursor4;
        private System.Windows.Forms.Cursor originalCursor;
        private System.Windows.Forms.Cursor arrowCursor;
        private System.Windows.Forms.Cursor cursor5;
        private System.Windows.Forms.Cursor PreviousCursor;
        /// <summary>
        /// defaultCursor, DefaultCursor and defaultCursor2 are three separate fields. Only the case
        /// of the first letter tells the first two apart.
        /// </summary>
        private System.Windows.Forms.Cursor defaultCursor;
        private System.Windows.Forms.Cursor cursor6;
        private System.Windows.Forms.Cursor customDragCursor;
        private System.Windows.Forms.Cursor cursor7;
        private System.Windows.Forms.Cursor BaseCursor;
        private System.Windows.Forms.Cursor DefaultCursor;
        private System.Windows.Forms.Cursor AlternateCursor;
        private System.Windows.Forms.Cursor cursor8;
        private System.Windows.Forms.Cursor cursor9;
        private System.Windows.Forms.Cursor cursor10;
        private System.Windows.Forms.Cursor cursor11;
        private System.Windows.Forms.Cursor cursor12;
        private System.Windows.Forms.Cursor cursor13;
        private System.Windows.Forms.Cursor cursor14;
        private System.Windows.Forms.Cursor cursor15;
        private System.Windows.Forms.Cursor cursor16;
        private System.Windows.Forms.Cursor cursor17;
        private System.Windows.Forms.Cursor cursor18;
        private System.Windows.Forms.Cursor cursor19;
        private System.Windows.Forms.Cursor cursor20;
        private System.Windows.Forms.Cursor cursor21;
        private System.Windows.Forms.Cursor cursor22;
        private System.Windows.Forms.Cursor cursor23;
        private System.Windows.Forms.Cursor cursor24;
        private System.Windows.Forms.Cursor cursor25;
        private System.Windows.Forms.Cursor cursor26;
        private System.Windows.Forms.Cursor cursor27;
        private System.Windows.Forms.Cursor cursor28;
        private System.Windows.Forms.Cursor cursor29;
        private System.Windows.Forms.Cursor resizeCursor;
        private System.Windows.Forms.Cursor cursor30;
        private System.Windows.Forms.Cursor cursor31;
        private System.Windows.Forms.Cursor cursor32;
        private System.Windows.Forms.Cursor cursor33;
        private System.Windows.Forms.Cursor fillCursor;
        private System.Windows.Forms.Cursor BorderFlags;
        private System.Windows.Forms.Cursor fillDisabledCursor;
        private int ScrollOffsetX;
        private int ScrollOffsetY;
        private int ViewportWidth;
        private int ViewportHeight;
        private System.Drawing.Image backgroundImage2;
        internal bool IsStoppingEdit;
        private bool isKeyConsumed;
        private TextTipPolicy TextTipMode;
        private System.Windows.Forms.Timer tipTimer;
        private DragFillPanel FilterBarBox;
        private bool IsPainting;
        private bool IsLayoutPending;
        private bool IsSkinApplied;
        private bool IsNoteVisible;
        private bool IsDragFilling2;
        private int MouseDownViewport;
        private int pressedRegion;
        internal int RowSplitIndex;
        private bool IsShiftAnchored;
        private bool IsBoxDragging;
        internal int ColumnSplitIndex;
        private int MouseDownX;
        private int MouseDownOffsetX;
        private int MouseDownY;
        private int pressOffsetY;
        private bool forceClassicStyle;
        private System.Drawing.Image BackgroundImage;
        private bool stateFlag2;
        private bool IsHeaderHidden;
        private FarPoint.Win.Spread.UndoRedo.UndoManager undoManager;
        private int DragSourceSheetIndex;
        private int DragStartX;
        private int pendingIndex;
        private bool IsDirtyLayout;
        private int DragTargetIndex;
        private bool IsRecalculating;
        private bool IsTabMoveArmed;
        private bool IsDropBlocked;
        private System.Windows.Forms.Cursor CurrentCursor;
        private const int Metric1 = 9;
        private const int Metric2 = 18;
        private const int Metric3 = 1;
        private const int Metric4 = 2;
        private const int Metric5 = 5;
        /// <summary>
        /// NonSerialized leaves a field out of the runtime's default field-by-field serialization.
        /// It has no effect on what an ISerializable GetObjectData writes explicitly.
        /// </summary>
        [NonSerialized]
        private IAllowArrowKeysMoveActiveCell ArrowKeyHandler;
        [NonSerialized]
        internal ActiveEditState ActiveEditStateValue;
        [NonSerialized]
        internal bool SuppressNoteIndicator;
        [NonSerialized]
        internal System.Windows.Forms.ToolStripDropDown richValueDropDown;
        [NonSerialized]
        private bool insertDropDownOpen;
        private const int Metric6 = 24;
        private bool IsTouchEnabled;
        private System.Drawing.Font[] cachedFonts;
        internal bool IsInputSuspended;
        private System.Windows.Forms.Cursor defaultCursor2;
        internal global::ScrollingContentRenderer RenderContext;
        private bool NeedsRefresh;
        private string hyperLinkText;
        private string tooltipKey;
        private bool forceTipRefresh;
        /// <summary>
        /// Compile-time default of ZoomMode.Fit, kept next to the per-instance FillState field.
        /// </summary>
        private const global::ZoomMode DefaultFillState = global::ZoomMode.Fit;
        internal global::ZoomMode FillState;
        private bool IsSeriesFill;
        private System.Windows.Forms.ToolStripMenuItem copyCellMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fillSeriesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fillFormattingMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fillWithoutFormattingMenuItem;
        private bool dragFillPending;
        internal global::FillRegion SkinRenderer;
        private global::FillRegion dragFillSnapshot;
        private const int Metric7 = 20;
        private const int LargeFillSize = 34;
        private const int Metric8 = 23;
        private System.Windows.Forms.ContextMenuStrip dragFillMenu;
        private bool dragFillMenuOpen;
        private const int DefaultPadding = 4;
        internal int stateValue1;
        internal int stateValue2;
        private bool IsAutoFitEnabled;
        private bool stateFlag3;
        private bool suppressBindingEvents;
        private bool bindingUpdating;
        private int stateValue3;
        private bool keepEditingOnCancel;
        private NameBox nameBoxControl;
        /// <summary>
        /// Non-generic ArrayLists store every element as object. Values read from them need a cast,
        /// and value types are boxed on the way in.
        /// </summary>
        private System.Collections.ArrayList DeferredInvalidations;
        private System.Collections.ArrayList DeferredRefreshItems;
        private bool stateFlag4;
        private LayoutEngine rowLayoutEngine;
        private LayoutEngine columnLayoutEngine;
        private VerticalScrollMode verticalScrollMode;
        private HorizontalScrollMode horizontalScrollMode;
        private bool AllowRowDrag;
        private bool AllowColumnDrag;
        private DragFillMode DragFillMode;
        private bool IsAnimating;
        internal TitleInfo titleInfo;
        private static int HitTestHorizontalOffset;
        private static int sharedValue;
        private int currentSheetIndex;
        private int currentColumnIndex;
        private int tipX;
        private int tipY;
        private int tipAnchorWidth;
        private int tipAnchorHeight;
        private bool formClosing;
        private bool closeHandlersAttached;
        private bool hasPendingNoteUpdate;
        private bool collectDirtyRects;
        /// <summary>
        /// Three separate rectangle lists for the header, body and footer. Adding to one leaves the
        /// other two as they were.
        /// </summary>
        private System.Collections.Generic.List<System.Drawing.Rectangle> PendingHeaderRects;
        private System.Collections.Generic.List<System.Drawing.Rectangle> PendingBodyRects;
        private System.Collections.Generic.List<System.Drawing.Rectangle> PendingFooterRects;
        private global::ColumnRangeScope pane;
        private global::TextRotationCache[] DiagonalLines;
        private bool isLayoutLocked;
        private global::ClickableButton scrollTipWindow;
        private global::ClickableButton ActiveTipWindow;
        private object focusedItem;
        private object focusedElement;
        internal global::SpanList2[,] CellBlockGrid;
        internal global::SegmentList[] RowBands;
        internal global::AxisBandList[] ColumnBands;
        private global::TextRotationCache[] diagonalLineRows;
        /// <summary>
        /// This per-view DefaultCellType and the static defaultCellType further down are distinct
        /// fields that differ only in case. One belongs to each view, and the other is shared by
        /// all views.
        /// </summary>
        internal FarPoint.Win.Spread.CellType.GeneralCellType DefaultCellType;
        internal FarPoint.Win.Spread.CellType.ImageCellType imageCellType;
        private global::SpanList2 cachedLayout;
        private System.Collections.ArrayList cachedRanges;
        private System.Windows.Forms.Control filterBarControl;
        private FarPoint.Win.Spread.CellType.IEditor activeEditor2;
        private const int Metric9 = 5;
        private const int Metric10 = 6;
        [NonSerialized]
        private System.Drawing.Bitmap CommandFactory;
        [NonSerialized]
        private System.Drawing.Bitmap cachedBitmap;
        private bool stateFlag5;
        private global::SparseArray2 rowSparseArray;
        private global::SparseArray2 columnSparseArray;
        private CellCacheEntry[][] cellCache2;
        /// <summary>
        /// A reflection handle kept in a static field and shared by all instances.
        /// </summary>
        private static System.Reflection.MethodInfo _fillMethod;
        private bool isAutoCompleteStale;
        private System.Windows.Forms.AutoCompleteStringCollection autoCompleteCache;
        private bool isPointerSelecting;
        private bool modelessSelecting;
        private int modelessFormDepth;
        private const int Metric11 = 16;
        private const int Metric12 = 8;
        [NonSerialized]
        private SheetRangeSnapshot rangeSnapshot;
        private const int Metric13 = 3;
        private FarPoint.Win.Spread.Model.CellRange topHighlightRange;
        private FarPoint.Win.Spread.Model.CellRange bottomHighlightRange;
        private int topHighlightRow;
        private int bottomHighlightRow;
        private int topHighlightColumn;
        private int bottomHighlightColumn;
        private global::DashedFocusIndicatorRenderer borderPainter;
        private System.Array cachedArray;
        internal bool IsPointerBusy;
        internal FarPoint.Win.Spread.Chart.ChartShape.tb hoveredChartShape;
        /// <summary>
        /// Static colours shared by every view.
        /// </summary>
        private static System.Drawing.Color highlightColor;
        private static System.Drawing.Color secondaryHighlightColor;
        private static System.Drawing.Color tertiaryHighlightColor;
        internal int HoveredChartDataIndex;
        private ChartDataSource chartDataSource;
        internal ChartDataIndicatorHoveringType hoveringType;
        private ChartDataSource pressedChartDataSource;
        internal bool IsCornerDragging;
        internal bool IsCellDragging;
        private int anchorRow5;
        private int anchorColumn5;
        private int anchorRow6;
        private int anchorColumn6;
        private object chartObjectFallback;
        private global::IIndicatorProvider indicatorHost;
        internal FarPoint.Win.Spread.Chart.IIndicator chartIndicator;
        private ChartIndicatorState chartIndicatorState;
        private string ActiveFormula;
        private const int Metric14 = 5;
        private const int Metric15 = 10;
        private const int Metric16 = 30;
        private const int Metric17 = 6;
        private const int Metric18 = 8;
        private const int Metric19 = 5;
        private const int Metric20 = 2;
        private bool columnDragging;
        private CellHorizontalAlignment editorAlignment;
        private bool isFocusingEditor;
        private static FarPoint.Win.Spread.CellType.GeneralCellType defaultCellType;
        private bool skipEditorCleanup;
        private AutoScrollMessageFilter autoScrollFilter;
        internal bool IsMouseInFilterBar;
        private bool rowHeaderHighlight;
        private bool isAddingUnboundRow;
        private global::CellSpan mergedCellInfo;
        internal bool IsCancelled;
        private bool IsShowingValidationError;
        private bool isArrayFormula;
        private bool isMultipleCellEdit;
        private bool isEditorKeyPending;
        [NonSerialized]
        private char accessKey;
        private bool selectionChanged;
        private int lastActiveColumn2;
        private int lastActiveRow;
        private int startRow;
        private int startColumn;
        private int lastSelectedRow;
        private int lastSelectedColumn;
        private int selectionStartIndex;
        private CustomFillSeriesList CustomFillSeries;
        private bool isCommittingMove;
        private System.Collections.Generic.List<int> pendingRangeUpdates;
        internal bool isEnabledOverridden;
        private int formulaRowIndex;
        private int formulaColumnIndex;
        private object attachedObject;
        private bool isDragging2;
        private bool isFormulaActive;
        private FormulaTextBox formulaTextBox;
        internal FormulaTextBox DrawingHelper;
        private global::FormulaReference InputMapHelper;
        private global::FormulaReference lastFocusedRange;
        private bool formulaPointerDown;
        private GrapeCity.CalcEngine.RangeReference formulaRangeSnapshot;
        private ChartDataSource hitResult;
        private bool isCtrlHeldForRange;
        private bool hasActiveRangeSelection;
        private bool formulaEditStarted;
        [NonSerialized]
        private SheetView editingSheetView;
        private int tableResizeStartX;
        private int tableResizeStartY;
        private int tableResizeLastX;
        private int tableResizeLastY;
        private int TableResizeStartRow;
        private int TableResizeStartColumn;
        private int TableResizeRowDelta;
        private int TableResizeColumnDelta;
        private int SplitHorizontalPixels;
        private int SplitVerticalPixels;
        private TableView ResizingTable;
        private bool IsResizingTable;
        private int paintTimerDepth;
        private bool isPainting;
        /// <summary>
        /// ParentView and parentView are separate fields of the same type that differ only in case.
        /// Assigning one leaves the other unchanged.
        /// </summary>
        private SpreadView ParentView;
        private SpreadView parentView;
        private bool isTableResizing;
        [NonSerialized]
        private EditState pendingTouchStripState;
        [NonSerialized]
        private bool touchStripOpeningPending;
        private bool stateFlag6;
        private global::FormulaReference[] FormulaReferences;
        private bool IsFormulaEditing2;
        private bool validationCompleted;
        private ValidateActionContext validationContext;
        private bool IsResizingColumn;
        private bool isExtendedSelectionLocked;
        private bool hasFrozenSplit;
        private bool hasMultiSelectAnchor;
        private bool stateFlag7;
        private const int FillTipDuration = 120;
        private const int Metric21 = 3;
        private const int Metric22 = 3;
        private const int Metric23 = 4;
        private bool IsTipShowing;
        private bool stateFlag8;
        private bool IsTipPending;
        private bool stateFlag9;
        private bool IsFormActivated;
        private bool IsNoteHovered;
        internal bool IsMouseSynthesized;
        private bool stateFlag10;
        [NonSerialized]
        private AutoScrollState focusGuard;
        private bool IsHandlingEvent;
        /// <summary>
        /// Public image index constants numbered 0 to 31. In the ranges 0–15 and 20–31, each even
        /// value is an enabled image and the next odd value is its disabled form, for example
        /// SortAscendingImage 4 and SortAscendingImageDisabled 5, while 16–19 have no pairs.
        /// Because they are public const, their values are copied into every assembly compiled
        /// against them, so renumbering requires those assemblies to be rebuilt.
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
        public const int FilterBarFilterActive = 16;
        public const int FilterBarFilterInactive = 17;
        public const int FilterBarFilterDateTime = 18;
        public const int EditingRowSelector = 19;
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
        /// <summary>
        /// A non-generic Hashtable, so keys and values come back typed as object.
        /// </summary>
        private System.Collections.Hashtable imageCache;
        private bool invalidationDeferred;
        private bool inkActive;
        private ContextMenuState inkHost;
        private global::DragFillController dragFillController;
        private global::ViewportState zoomState;
        private int anchorRow7;
        private int activeRowPaneIndex;
        private FillState2 rowLayout;
        private ColumnIndexMap columnLayout;
        private SpreadView touchChildView;
        private bool forceOverflowClip;
        private bool isTouchLocked;
        private DragEdge frozenEdgeMode;
        private global::ManipulationController gripperRenderer;
        private global::ScaleManipulator manipulationTracker;
        private int paintTickCount;
        private int paintDelay;
        private System.Windows.Forms.Timer paintTimer2;
        private CellTouchStrip cellTouchStrip;
        private RowTouchStrip rowTouchStrip;
        private ColumnTouchStrip columnTouchStrip;
        private ShapeTouchStrip shapeTouchStrip;
        private ChartTouchStrip chartTouchStrip;
        internal const int Metric24 = 17;
        private FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager imageListResources;
        [NonSerialized]
        private bool isTotalsMenuOpen;
        [NonSerialized]
        internal bool isSuggestionMenuOpen;
        [NonSerialized]
        internal bool isSuggestionMenuShown;
        internal int stateValue4;
        /// <summary>
        /// Static readonly input maps. Each reference can be set only in a static initializer or
        /// the static constructor and is fixed after that, although readonly by itself does not
        /// stop the map object's contents from changing.
        /// </summary>
        private static readonly InputMap NormalInputMap;
        private static readonly InputMap ChildInputMap;
        /// <summary>
        /// defaultInputMap, DefaultInputMap and defaultInputMap2 are three distinct fields.
        /// </summary>
        private static readonly InputMap defaultInputMap;
        private static readonly InputMap DefaultInputMap;
        private static readonly InputMap EditInputMap;
        private static readonly InputMap ColumnInputMap;
        private static readonly InputMap defaultInputMap2;
        private static readonly InputMap ItemInputMap;
        private static readonly InputMap RowHeaderInputMap;
        private static readonly InputMap ClipboardInputMap;
        private static readonly InputMap ScrollInputMap;
        private static readonly InputMap ClipboardInputMap2;
        private static readonly InputMap baseInputMap;
        private static readonly InputMap childFocusBaseMap;
        private static readonly ActionMap actionMap;
        private static readonly InputMap SharedParentInputMap;
        /// <summary>
        /// Keys is a flags enum, so Shift | Control is the single value that has both modifier bits
        /// set.
        /// </summary>
        private const System.Windows.Forms.Keys ShiftControlKeys = System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control;
        /// <summary>
        /// Static but not readonly, unlike the maps above, so it can be reassigned after the type
        /// has been initialized.
        /// </summary>
        private static InputMap sheetInputMap;
        private const int TooltipDelay = 1000;
        private const int TooltipInterval = 200;
        private const int PopupDelay = 1000;
        private const int PopupInterval = 200;
        internal bool stateFlag11;
        private bool MouseToolTipVisible;
        private System.Windows.Forms.Timer tooltipTimer;
        private global::DescriptionPopup NoteWindow;
        private global::ThreadedCommentPopup commentPopup;
        private global::ThreadedCommentPopup bottomPanel;
        private GrapeCity.Spreadsheet.WorksheetReference worksheetReference;
        private GrapeCity.Spreadsheet.WorksheetReference activeCellReferenceField;
        private GrapeCity.Spreadsheet.WorksheetReference hoverCellReference;
        private int savedRow;
        private int savedColumn;
        private bool keepPopupOpen;
        internal const int Metric25 = 1;
        private const int DefaultRegionSize = 10000;
        private SheetView pendingSheet;
        private int AnchorRow;
        private int AnchorColumn;
        private int AnchorRow2;
        private int AnchorColumn2;
        private float ScaleFactor;
        private GrapeCity.Spreadsheet.WorksheetSubType PaintingArea;

        /// <summary>
        /// Imports user32 ScrollWindow, which moves the pixels in the window's client area by dx
        /// and dy. Both rectangles are passed by reference.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ScrollWindow", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern bool ScrollWindow(IntPtr hWnd, int dx, int dy, ref System.Drawing.Rectangle scrollRect, ref System.Drawing.Rectangle clipRect);

        /// <summary>
        /// ScrollWindowEx adds an update-region handle, an update rectangle written back through
        /// ref, and a flags word on top of what ScrollWindow takes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ScrollWindowEx", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern bool ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref System.Drawing.Rectangle scrollRect, ref System.Drawing.Rectangle clipRect, IntPtr updateRegion, ref System.Drawing.Rectangle updateRect, int flags);

        /// <summary>
        /// SendMessage blocks until the target window procedure has handled the message, then
        /// returns that procedure's result.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// SetFocus takes a HandleRef, which keeps the handle's managed owner reachable for the
        /// length of the call. It returns the handle of the window that had focus before.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetFocus", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr SetFocus(System.Runtime.InteropServices.HandleRef hWnd);

        /// <summary>
        /// PostMessage puts the message in the window's queue and returns at once, without waiting
        /// for it to be handled. It is internal, so other types in the assembly can post through
        /// it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        internal static extern bool PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        /// <summary>
        /// Claims the owner slot only when it is empty. For example, TryAttachOwner(a) returns
        /// true, a later TryAttachOwner(b) returns false and a stays the owner, and calling
        /// TryAttachOwner(a) again also returns false because the slot is no longer null.
        /// </summary>
        internal bool TryAttachOwner(global::IKeyInterceptor box)
        {
            if (_owner == null)
            {
                _owner = box;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Releases the slot only for the current owner. == between interface-typed operands
        /// compares references, so passing any other object leaves _owner unchanged, and passing
        /// null when the slot is empty just assigns null again.
        /// </summary>
        internal void DetachOwner(global::IKeyInterceptor box)
        {
            if (_owner == box)
                _owner = null;
        }

        /// <param name="sheet">The origin of these values can be either 
        /// the sheet passed here, or <see cref="SheetView.Worksheet"/>, depending 
        /// on how the method is called.</param>
        /// <param name="type">action type</param>
        /// <param name="row">row first index</param>
        /// <param name="column">column first index</param>
        /// <param name="row2">row last index</param>
        /// <param name="column2">column last index</param>
        /// <param name="isStyle">value type</param>
        /// <param name="alwaysMerge">Whether to force the modification to be merged into the current undoredo composite action.
        /// Setting to true can result in a more compact undo/redo stack, but also means the newest watch window updates are not immediately undoable.
        /// </param>
        internal Action CreateCellEditAction(SheetView sheet, int type, int wcount, int row, int column, int row2, int column2,
                                    object newValue,
                                    bool isStyle = true, bool alwaysMerge = true, bool isExtendedFill = false)
        {
            // The worksheet is read once here, but the undo actions still receive the SheetView
            // argument. The worksheet is used only in the style branch, for the workbook's flatten
            // setting and the cell's style format.
            GrapeCity.Spreadsheet.Worksheet tsheet = sheet.Worksheet;
            
            // Style branch. newValue is cast directly to string, so it must be a string or null;
            // any other type throws InvalidCastException at the cast.
            if (isStyle)
            {
                string value = (string)newValue;
                // Starts from the workbook-wide flatten-styles flag. When that flag is false, the
                // cell is not inspected and false is passed on.
                bool flatten = tsheet.Workbook.Styles.IsFlattenStyles;

                // Narrows the flag for this cell. It stays true only when the cell type taken from
                // the cell's style format is a UniversalCellType, or, when the style yields no
                // cell type, when the active skin's renderer is one. For example, with the flag on
                // and a style that gives a non-universal cell type, flatten becomes false.
                if (flatten)
                {
                    GrapeCity.Spreadsheet.StyleFormat style = tsheet.GetStyleFormat(row, column, false);
                    // The style is passed by ref, so GetCellType is able to assign a new value to
                    // the local style variable.
                    CellType.ICellType t = global::StyleBridge.GetCellType(ref style);
                    if (t != null)
                        flatten = t is FarPoint.Win.Spread.CellType.UniversalCellType;
                    else
                        flatten = sheet.RalraNo.ActiveSkin.Renderer is FarPoint.Win.Spread.CellType.UniversalCellType;
                }

                // A single cell is detected by equal corners. For example, (3,4) to (3,4) builds a
                // CellEditUndoAction, while (3,4) to (5,4) builds a RangeEditUndoAction that
                // covers three rows.
                if (row == row2 && column == column2)
                {
                    var act = new UndoRedo.CellEditUndoAction(sheet, row, column, value, true, null, null, null, null, false, flatten);
                   
                    // SuppressActiveCell is copied from isExtendedFill before the action is
                    // applied, so the setting is already in place during ApplyResolveAction.
                    act.SuppressActiveCell = isExtendedFill;
                    // The returned Action is whatever ApplyResolveAction produces for this action
                    // with the EditCell type.
                    return spreadControl.ApplyResolveAction(act, ActionType.EditCell);
                }
                else
                {
                    // The range action receives type and wcount unchanged, together with both
                    // corners, the string value, isStyle, alwaysMerge and the narrowed flatten
                    // flag.
                    global::RangeEditUndoAction actCommand = new global::RangeEditUndoAction(sheet, type, wcount, row, column, row2, column2, value, isStyle, alwaysMerge, flatten);
                    // The recorded type depends on alwaysMerge: true records PasteSpecial and
                    // false records EditMultipleCells. With the default arguments, where isStyle
                    // and alwaysMerge are both true, a style edit over several cells is recorded
                    // as PasteSpecial.
                    return spreadControl.ApplyResolveAction(actCommand, alwaysMerge ? ActionType.PasteSpecial : ActionType.EditMultipleCells);
                }
            }
            else
            {
                // Value branch. newValue is passed on as object without a cast, and neither the
                // worksheet nor the flatten setting is read.
                if (row == row2 && column == column2)
                {
                    // Uses the short constructor overload that takes only the sheet, row, column
                    // and value, not the longer one used in the style branch.
                    var act = new FarPoint.Win.Spread.UndoRedo.CellEditUndoAction(sheet, row, column, newValue);
                   
                    act.SuppressActiveCell = isExtendedFill;
                    return spreadControl.ApplyResolveAction(act, ActionType.EditCell);
                }
                else
                {
                    // Value ranges pass false for isStyle, alwaysMerge and flatten whatever
                    // alwaysMerge was set to, and are always recorded as EditMultipleCells.
                    global::RangeEditUndoAction actCommand = new global::RangeEditUndoAction(sheet, type, wcount, row, column, row2, column2, newValue, false, false, false);
                    return spreadControl.ApplyResolveAction(actCommand, ActionType.EditMultipleCells);
                }
            }
        }

        /// <summary>
        /// Asks the workbook set's UI manager for a full state refresh. The workbook is cast
        /// directly to WorkbookBase, but the UI manager is obtained with as, so when it is not a
        /// SpreadWinUIManager the null-conditional call skips raising the event.
        /// </summary>
        private void RefreshUIState()
        {
            SpreadWinUIManager manager = ((GrapeCity.Spreadsheet.WorkbookBase)spreadControl.Workbook).WorkbookSet.UIManager as SpreadWinUIManager;
            // The event arguments come from GetFullUpdateEventArgs with default(StateType), which
            // is the enum's zero value.
            manager?.RaiseStateChanged(GrapeCity.Spreadsheet.UI.StateEventArgs.GetFullUpdateEventArgs(default(GrapeCity.Spreadsheet.UI.StateType)));
        }

        /// <summary>
        /// Returns the row reached by moving up one step, taking frozen and pinned rows into
        /// account, or -1 when the top of the frozen or pinned block is reached.
        /// </summary>
        internal int GetPreviousRow(int row)
        {
            SheetView sheet = GetSheetView();
            SpreadView view = sheet.RalraNo?.ActiveView;
            // Passing true asks for rows; GetPreviousColumn passes false. The local is named
            // hidden but holds the pinned indexes, and the code treats its first and last entries
            // as the lowest and highest pinned rows.
            int[] hidden = sheet.GetPinnedAxisIndexes(true);
            bool flag = hidden != null && hidden.Length > 0;

            // The first row of the scrolling area, as FindVisibleRowForward reports it when
            // searching from FrozenRowCount, or from 0 when the count is not positive.
            int frozen = view.FindVisibleRowForward(sheet.FrozenRowCount>0?sheet.FrozenRowCount:0, true);

            // Moving up from the first scrolling row while pins exist jumps into the fixed block,
            // landing on the larger of the last frozen row and the last pinned row. For example,
            // FrozenRowCount 2 with pins [5, 8] gives Math.Max(1, 8) = 8; with no frozen rows,
            // FrozenRowCount - 1 is -1, so the last pin is chosen.
            if (row == frozen && flag)
            {
                return Math.Max(sheet.FrozenRowCount - 1, hidden[hidden.Length - 1]);
            }
            else if (sheet.FrozenRowCount>0 && row < sheet.FrozenRowCount || (flag && IsIndexPinned(row, hidden)))
            {
                // The enclosing else-if reads as (frozen rows exist and row is among them) or
                // (pins exist and row is pinned), because && binds tighter than ||. Inside it, -1
                // means there is no previous row: the row is the lowest pin, or it is row 0 while
                // frozen rows exist.
                if ((flag && row == hidden[0]) || (sheet.FrozenRowCount > 0 && row == 0))
                {
                    return -1;
                }

                // Any other row in the frozen or pinned block steps to the previous visible row
                // within that block.
                return view.GetPreviousVisibleRow(row, true);
            }
            else
            {
                // For scrolling rows the backward search starts at row - 1. The search, not this
                // method, decides what is returned when no visible row is found.
                return view.FindVisibleRowBackward(row - 1, true);
            }
        }

        /// <summary>
        /// Column version of GetPreviousRow. Pins come from GetPinnedAxisIndexes(false), the start
        /// of the scrolling area from GetVisibleColumnIndex, and the backward step from
        /// FindVisibleColumnBackward, and the last two each take an extra false argument.
        /// </summary>
        internal int GetPreviousColumn(int column)
        {
            SheetView sheet = GetSheetView();
            SpreadView view = sheet.RalraNo?.ActiveView;
            int[] hidden = sheet.GetPinnedAxisIndexes(false);
            bool flag = hidden != null && hidden.Length > 0;

            int frozen = view.GetVisibleColumnIndex(sheet.FrozenColumnCount > 0 ? sheet.FrozenColumnCount : 0,false, true);

            // For example, FrozenColumnCount 3 with pins [4, 6]: moving left from the first
            // scrolling column returns Math.Max(2, 6) = 6.
            if (column == frozen && flag)
            {
                return Math.Max(sheet.FrozenColumnCount - 1, hidden[hidden.Length - 1]);
            }
            else if (sheet.FrozenColumnCount>0 && column < sheet.FrozenColumnCount || (flag && IsIndexPinned(column, hidden)))
            {
                // Returns -1 at the lowest pinned column, or at column 0 while frozen columns
                // exist, so the caller knows there is no column further left.
                if ((flag && column == hidden[0]) || (sheet.FrozenColumnCount > 0 && column == 0))
                {
                    return -1;
                }

                return view.GetPreviousVisibleColumn(column, true);
            }
            else
            {
                // For scrolling columns the backward search starts at column - 1.
                return view.FindVisibleColumnBackward(column - 1,false, true);
            }
        }

        /// <returns>Forward column to traverse next, ignoring whether the column is hidden or not.</returns>
        internal int GetNextUnpinnedColumn(int column)
        {
            // Moves to the next column on the right. It goes through the frozen columns first,
            // then the pinned columns in ascending order, then the remaining columns while
            // skipping any that are pinned.
            SheetView sheet = GetSheetView();
            SpreadView view = sheet.RalraNo?.ActiveView;
            GrapeCity.Spreadsheet.IWorksheet worksheet = sheet.Worksheet;
            GrapeCity.Spreadsheet.LayoutManager layout = sheet.Worksheet.p_i;
            GrapeCity.Spreadsheet.Printing.IWorksheetNavigator navigator = sheet.Worksheet.p_i;
            // pinnedColumns is searched with Array.BinarySearch, which gives meaningful results
            // only on an array sorted in ascending order.
            int[] pinnedColumns = worksheet.GetPinnedColumns();
            bool hasPinned = pinnedColumns.Length > 0;
            // f is the index of the last frozen column, or -1 when there are no frozen columns.
            // The first block runs only for columns before f.
            int f = sheet.FrozenColumnCount - 1;

            // Within the frozen block but before its last column, the navigator gives the next
            // column. If pins exist and that step leaves the frozen block, column is set back to f
            // so that the boundary check below can jump to the first pin; otherwise the stepped
            // column is returned.
            if(column < f)
            {
                column = navigator.NextColumn(worksheet, column);

                if(hasPinned && column > f)
                {
                    column = f;
                }
                else
                {
                    return column;
                }
            }

            // From a pinned column, the step goes to the next pin. For example, with pins [4, 6,
            // 9] and column 6, BinarySearch returns 1, so 9 is returned. From the last pin, 9,
            // column is reset to f and the loop below carries on from the frozen boundary into the
            // scrolling columns.
            if (layout.IsPinnedColumn(column))
            {
                // jump to next pinned column, if the current one is a pinned column,
                // or to the next frozen column

                int lastpin = pinnedColumns[pinnedColumns.Length - 1];

                if (column < lastpin)
                {
                    // When column is an element of the array, BinarySearch returns its index.
                    // Because column < lastpin, index + 1 then stays inside the array.
                    int index = Array.BinarySearch(pinnedColumns, column);
                    return pinnedColumns[index + 1];
                }
                else
                {
                    column = f;
                }
            }
            else if(column == f)
            { 
                // we are on the frozen boundary. see whether we need to jump to a pinned column

                int index = Array.BinarySearch(pinnedColumns, column);
                // At the frozen boundary this looks for the first pin after f. An index that is
                // found moves up by one, and a negative result is complemented into the insertion
                // point, which is the first pin greater than f. For example, with f = 2 and pins
                // [5, 8], BinarySearch returns ~0, complementing gives 0, and 5 is returned.
                index = index < 0 ? ~index : index + 1;
                
                // When no pin lies after f, nothing is returned here and control falls through to
                // the forward scan.
                if(index<pinnedColumns.Length)
                {
                    return pinnedColumns[index];
                }
            }

            // Steps forward with the navigator past pinned columns, which were already visited
            // above. The loop stops at the first column that is not pinned, or at a negative
            // result, which is returned unchanged.
            do
            {
                column = navigator.NextColumn(worksheet, column);
            }
            while (column >= 0 && layout.IsPinnedColumn(column));
            
            return column;
        }

        /// <returns>Forward row to traverse next, ignoring whether the row is hidden or not.</returns>
        internal int GetNextUnpinnedRow(int row)
        {
            // Row version of GetNextUnpinnedColumn. It goes through the frozen rows, then the
            // pinned rows in ascending order, then the unpinned scrolling rows, and pinnedRows
            // must be sorted for the binary searches.
            SheetView sheet = GetSheetView();
            SpreadView view = sheet.RalraNo?.ActiveView;
            GrapeCity.Spreadsheet.IWorksheet worksheet = sheet.Worksheet;
            GrapeCity.Spreadsheet.LayoutManager layout = sheet.Worksheet.p_i;
            GrapeCity.Spreadsheet.Printing.IWorksheetNavigator navigator = sheet.Worksheet.p_i;
            int[] pinnedRows = worksheet.GetPinnedRows();
            bool hasPinned = pinnedRows.Length > 0;
            // f is the index of the last frozen row, or -1 without frozen rows. For example,
            // FrozenRowCount 3 gives f = 2.
            int f = sheet.FrozenRowCount - 1;

            // Within the frozen rows, the navigator gives the next row. If pins exist and that
            // step passes f, row is set back to f so that the pinned rows come next; otherwise the
            // stepped row is returned.
            if (row < f)
            {
                row = navigator.NextRow(worksheet, row);

                if (hasPinned && row>f)
                {
                    row = f;
                }
                else
                {
                    return row;
                }
            }

            // From a pinned row below the last pin, the step goes to the next pin. For example,
            // with pins [3, 7] and row 3, BinarySearch returns 0 and 7 is returned. From the last
            // pin, row becomes f and the scan continues past the frozen block.
            if (layout.IsPinnedRow(row))
            {
                // jump to next pinned row, if the current one is a pinned row,
                // or to the next frozen row

                int lastpin = pinnedRows[pinnedRows.Length -1];

                if(row<lastpin)
                {
                    int index = Array.BinarySearch(pinnedRows, row);
                    return pinnedRows[index + 1];
                }
                else
                {
                    row = f;
                }
            }
            else if (row == f)
            {
                // we are on the frozen boundary. see whether we need to jump to a pinned row

                int index = Array.BinarySearch(pinnedRows, row);
                // The same insertion-point rule as for columns. For example, with f = 1 and pins
                // [4, 6], BinarySearch gives ~0, which turns into index 0, so row 4 is returned;
                // if every pin is at or before f, control falls through to the scan.
                index = index < 0 ? ~index : index + 1;

                if (index < pinnedRows.Length)
                {
                    return pinnedRows[index];
                }
            }

            // Skips pinned rows while stepping forward. A negative navigator result ends the loop
            // and is returned to the caller.
            do
            {
                row = navigator.NextRow(worksheet, row);
            }
            while (row >= 0 && layout.IsPinnedRow(row));

            return row;
        }

        /// <summary>
        /// Forwards fixed arguments to ScrollToCellWithOptions; that method decides what the -1, 0
        /// and flag values do.
        /// </summary>
        private void ResetScrollPosition()
        { ScrollToCellWithOptions(-1, 0, false, true, false); }
		#endregion
    }
}
