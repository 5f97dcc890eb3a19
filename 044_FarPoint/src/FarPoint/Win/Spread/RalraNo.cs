/*
 * Defines the instance state and part of the public surface of the RalraNo control, a WinForms
 * Control that also implements serialization, touch, windowless-child and type-descriptor
 * interfaces. When the type first loads, its static constructor sets type-wide defaults and builds
 * a shared, case-insensitive table of calc functions. The table is filled by reflecting over the
 * entry, executing and calling assemblies, plus an optional visualization assembly, for types
 * marked with an auto-load attribute. On the instance side it adds a lock-free BeforeRightClick
 * event with a raise helper that can force cancellation, a lazily created mouse tooltip, a caption
 * that falls back to a resource string, and one reusable timer whose single Tick handler is
 * swapped by StartTickTimer and detached by StopTickTimer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
namespace FarPoint.Win.Spread {
    /// <summary>
    /// Represents the Spread control.
    /// </summary>
    [LicenseProvider(typeof(GrapeCity.Common.SpreadLicenseProvider))]
    [ToolboxItem(typeof(global::FpToolboxItem))]
    [ToolboxBitmap(typeof(RalraNo), "RalraNoV7.bmp")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [DefaultEvent("CellClick")]
    [DefaultProperty("Sheets")]
    [Designer(typeof(FarPoint.Win.Spread.Design.SpreadDesigner))]
    [DesignerSerializer(typeof(FarPoint.Win.Spread.Design.SpreadCodeDomSerializer), typeof(CodeDomSerializer))]
    [FpDescription("RalraNo")]
    [TypeConverter(typeof(global::TelneVexer))]
    public partial class RalraNo : Control , ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport , DrawingSpace.IHostChildControls , FarPoint.Win.Touch.IManipulationEvents , FarPoint.Win.Touch.ITouchEvents , ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor {
        // Fields
        internal static Dictionary<string, GrapeCity.CalcEngine.Function> FunctionTable;
        /// <summary>
        /// Returned as-is by the read-only Features property; callers get this object itself and no
        /// copy is made here.
        /// </summary>
        internal Features FeatureSet;
        private EnhancedShapeBehaviors shapeBehaviors;
        /// <summary>
        /// Invocation list behind BeforeRightClick; the add and remove accessors update it only
        /// through compare-exchange loops.
        /// </summary>
        private EventHandler<BeforeRightClickEventArgs> beforeRightClick;
        /// <summary>
        /// Null means "use the resource caption"; the MessageBoxCaption setter never stores an
        /// empty string here.
        /// </summary>
        private string messageBoxCaption;
        internal GrapeCity.Spreadsheet.Color[] PaletteColors;
        internal GrapeCity.Spreadsheet.Color[] themeColors;
        /// <summary>
        /// Created on first demand by GetMouseToolTip, so it stays null until then and
        /// HideMouseToolTip must allow for that.
        /// </summary>
        private ToolTip mouseToolTip;
        private GrapeCity.Common.SA3.SA3License license;
        internal const byte ModeIdle = 0;
        internal const byte ModeBusy = 1;
        internal const byte ModeClosed = 2;
        /// <summary>
        /// Read by IsReady; note that this is a separate field from the private isInitialized
        /// further down, which differs only in letter case.
        /// </summary>
        internal bool IsInitialized;
        internal CellType.IReservedMouseSupport reservedMouseSupport;
        internal int PrintStartPage;
        internal int PrintEndPage;
        internal int ScrollOffsetX;
        internal int Generation;
        internal int LayoutVersion;
        private bool activatedByMouse;
        /// <summary>
        /// One timer per control, reused across StartTickTimer calls instead of being recreated.
        /// </summary>
        private Timer tickTimer;
        /// <summary>
        /// Remembers which handler is attached to tickTimer, because it is the only reference left
        /// for unsubscribing it when the timer is restarted or stopped.
        /// </summary>
        private EventHandler tickHandler;
        private FormulaTextBox.HighlightCollector formulaEditor;
        /// <summary>
        /// Backing store for IsDirty; only code inside this class can change it.
        /// </summary>
        private bool isDirty2;
        internal bool isLayoutPending;
        private global::RalraNoWorkbook workbook;
        internal GrapeCity.Spreadsheet.Win.FunctionResolver CustomFunctionResolver;
        /// <summary>
        /// NonSerialized keeps the fields it marks out of runtime binary serialization, so after
        /// such a round trip they hold default values.
        /// </summary>
        [NonSerialized] private SearchDialog searchDialog;
        private SpreadView spreadView;
        private global::ExcelIoHandler _viewportHost;
        [NonSerialized] internal bool IsInitializing;
        [NonSerialized] private bool isLoading;
        [NonSerialized] internal SpreadSkin Skin2;
        private FarPoint.Win.Touch.ITouchEventsProcessor touchProcessor;
        private FarPoint.Win.Touch.MouseTapStylusStatusTracker touchTracker;
        internal global::ExcelSheetContext OptionsCache;
        internal bool hasTouchFocus;
        private NamedStyleCollection namedStyles;
        private bool isInitialized;
        internal int currentPrintSheet;
        internal bool PrintSelectedSheetsOnly;
        private int[] printSheetOrder;
        /// <summary>
        /// Static readonly like the defaults below; it is assigned once in the static constructor
        /// and cannot change afterwards.
        /// </summary>
        private static readonly InputScopeNameValue defaultInputScope;
        private bool isRecalcPending;
        private global::PrintAbortDialog dataCache;
        private bool hasPendingNotes;
        private bool isFilterVisible;
        private int activeSheetIndex;
        private PrintPreviewDialog printPreviewDialog;
        private bool cancelPrint;
        private float printScale;
        private Dictionary<int, int[]> pageRowBreaks;
        private Dictionary<int, int[]> pageColumnBreaks;
        private TabStrip tabStrip;
        private string[] sheetNames;
        private System.Drawing.Printing.PrintDocument printDocument;
        internal global::SheetDrawingController _shapeRenderer;
        private bool isClipboardEnabled;
        private EventHandler clipboardChangedHandler;
        private ClipboardChangeNotifier clipboardNotifier;
        private const string StringTypeName = "System.String";
        private const string CellInfoRangeTypeName = "FarPoint.Win.Spread.CellInfoRange";
        private const string ShapeClipboardTypeName = "FarPoint.Win.Spread.ShapeClipboardObject";
        /// <summary>
        /// Typed uint to match the format ids returned by the RegisterClipboardFormat import and
        /// taken by IsClipboardFormatAvailable.
        /// </summary>
        private uint clipboardFormat1;
        private uint clipboardFormat2;
        private uint _headerBoundsCache;
        private uint _footerBoundsCache;
        private FpStatusBar statusBar;
        private EventHandler printRefreshHandler;
        internal bool bypassProtection;
        private bool isBusy;
        private object cachedSelection;
        private object cachedClipboardData;
        private bool isDragging;
        private EventHandler scrollHandler;
        private EventHandler layoutHandler;
        internal bool isHyperlinkEnabled;
        internal ElementWindowless windowlessElement;
        internal DrawingSpace.Internal.CellNote cellNote;
        internal bool isNoteVisible;
        private bool isCalcPending;
        internal bool isFocusLocked;
        private Control hostControl;
        private bool isHostAttached;
        private ChildControlEventHandler childAddedHandler;
        private ChildControlEventHandler childRemovedHandler;
        private HyperLinkTab hyperLinkTab;
        private FormatCells.FormatCellsTab formatCellsTab;
        private EditModeStartingEventHandler editModeStartingHandler;
        private EventHandler editModeEndingHandler;
        private EventHandler _pageSetupChanged;
        private DialogCharEventHandler dialogCharHandler;
        private DialogKeyEventHandler dialogKeyHandler;
        [NonSerialized]
        private CustomIconContainer iconContainer;
        private bool isIconLoaded;
        private const string DrawingSurfaceInternalName = "DrawingSpace.DrawingSurface.InternalUseOnly";
        internal Dictionary<int, List<float>> columnWidthsCache;
        internal Dictionary<int, List<float>> pageWidths;
        private int leftOffset;
        private int heightPageIndex;
        [NonSerialized]
        private System.Drawing.Printing.PrintAction printAction;
        [NonSerialized]
        private int printPageCount;
        private bool isNewSheetPage;
        internal bool IsPrinting;
        internal PrintArea printArea;
        private bool isRowHeaderVisible;
        internal global::PrintState LayoutCache;
        private bool _skipFirstPageStart;
        private bool isFocusRectVisible;
        private ClipboardPastingEventHandler clipboardPastingHandler;
        private ClipboardPastedEventHandler clipboardPastedHandler;
        private SheetTabClickEventHandler sheetTabClickHandler;
        private SheetDragMovingEventHandler sheetDragMovingHandler;
        private SheetDragMovedEventHandler sheetDragMovedHandler;
        private SheetTabDoubleClickEventHandler sheetTabDoubleClickHandler;
        private ActiveSheetChangingEventHandler activeSheetChangingHandler;
        private EventHandler activeSheetChangedHandler;
        private EventHandler _pageCountChanged;
        private EventHandler sheetRemovedHandler;
        /// <summary>
        /// This block of static readonly defaults is written only by the static constructor, before
        /// any instance exists.
        /// </summary>
        internal static readonly bool isTouchSupported;
        internal static readonly int defaultBorderWidth;
        internal static readonly System.Drawing.Color defaultBackColor;
        internal static readonly System.Drawing.Color defaultForeColor;
        internal static readonly bool isScrollBarsHidden;
        internal static readonly bool isAutoFitEnabled;
        internal static readonly bool isEditingAllowed;
        internal static readonly SpreadPanningMode panningMode;
        internal static readonly BoundaryFeedbackMode boundaryFeedback;
        internal static readonly bool isSelectionVisible;
        internal static readonly float zoomStep;
        internal static readonly int wheelScrollLines;
        internal static readonly ResizeZeroIndicator resizeZeroIndicator;
        internal static readonly float dpiScale;
        internal bool isResizing;
        internal bool isMouseCaptured;
        internal bool isKeyboardCaptured;
        private static readonly bool isDesignerLoaded;
        private bool isLayoutSuspended;
        private EventHandler scrollChangedHandler;
        private EventHandler scrollEndedHandler;
        private EventHandler cellChangedHandler;
        private EventHandler rowChangedHandler;
        private EventHandler columnChangedHandler;
        private EventHandler sheetLoadedHandler;
        private EventHandler sheetSavedHandler;
        private EventHandler filterChangedHandler;
        private EventHandler groupChangedHandler;
        private EventHandler gridLineChangedHandler;
        private EventHandler selectionFrozenHandler;
        private EventHandler focusChangedHandler;
        internal int pendingEventCount;
        private EventHandler lostFocusHandler;
        private bool isUserEditAllowed;
        private EventHandler enterHandler;
        private RowHeightChangedEventHandler rowHeightChangedHandler;
        private RangeGroupStateChangedEventHandler rangeGroupStateChangedHandler;
        private RangeGroupStateChangingEventHandler rangeGroupStateChangingHandler;
        private ColumnWidthChangingEventHandler columnWidthChangingHandler;
        private RowHeightChangingEventHandler rowHeightChangingHandler;
        private ColumnWidthChangedEventHandler columnWidthChangedHandler;
        private RowViewportHeightChangedEventHandler rowViewportHeightChangedHandler;
        private CellErrorTextEventHandler cellErrorTextChangedHandler;
        private RowErrorTextEventHandler rowErrorTextChangedHandler;
        private ColumnViewportWidthChangedEventHandler columnViewportWidthChangedHandler;
        private Model.TableChangedEventHandler tableChangedHandler;
        private CustomNameEventHandle customNameChangedHandler;
        private SelectionChangedEventHandler selectionChangedHandler;
        private SelectionChangingEventHandler selectionChangingHandler;
        private SelectionChangingEventHandler afterSelectionChangingHandler;
        private UserFormulaEnteredEventHandler userFormulaEnteredHandler;
        private ChangeEventHandler changeHandler;
        private DragDropBlockEventHandler dragDropBlockHandler;
        private DragFillBlockEventHandler dragFillBlockHandler;
        private DragDropBlockCompletedEventHandler dragDropBlockCompletedHandler;
        private DragFillBlockCompletedEventHandler dragFillBlockCompletedHandler;
        private DragMoveEventHandler columnDragMoveHandler;
        private DragMoveEventHandler rowDragMoveHandler;
        private DragMoveCompletingEventHandler columnDragMoveCompletingHandler;
        private DragMoveCompletingEventHandler rowDragMoveCompletingHandler;
        private DragMoveCompletedEventHandler columnDragMoveCompletedHandler;
        private DragMoveCompletedEventHandler rowDragMoveCompletedHandler;
        private AdvanceEventHandler advanceHandler;
        private PrintAbortEventHandler printAbortHandler;
        private PrintMessageBoxEventHandler printMessageBoxHandler;
        private PrintDocumentEventHandler printDocumentHandler;
        private PaintGrayAreaEventHandler paintGrayAreaHandler;
        private PaintTabStripTabEventHandler paintTabStripTabHandler;
        private PaintTabStripEventHandler paintTabStripHandler;
        private PaintTabStripButtonEventHandler paintTabStripButtonHandler;
        private PrintBackgroundEventHandler printBackgroundHandler;
        private PrintCancelledEventHandler printCancelledHandler;
        private HyperLinkClickedEventHandler hyperLinkClickedHandler;
        private PrintPreviewShowingEventHandler printPreviewShowingHandler;
        private PrintHeaderFooterAreaEventHandler printHeaderFooterAreaHandler;
        private LeaveCellEventHandler leaveCellHandler;
        private EnterCellEventHandler enterCellHandler;
        private TextTipFetchEventHandler textTipFetchHandler;
        private CellClickEventHandler cellClickHandler;
        private CellClickEventHandler cellDoubleClickHandler;
        private EditorNotifyEventHandler buttonClickedHandler;
        private EditorNotifyEventHandler comboCloseUpHandler;
        private EditorNotifyEventHandler comboDropDownHandler;
        private EditorNotifyEventHandler comboSelChangeHandler;
        private EditorNotifyEventHandler editChangeHandler;
        private EditErrorEventHandler editErrorHandler;
        private CellValueCommitErrorEventHandler cellValueCommitError;
        private EditorNotifyEventHandler editorFocused;
        private ErrorEventHandler error;
        private GroupingEventHandler groupingHandler;
        private EventHandler grouped;
        private EventHandler sheetMovedHandler;
        private PaintGroupBarBackgroundEventHandler paintGroupBarBackgroundHandler;
        private TopChangeEventHandler topChange;
        private LeftChangeEventHandler leftChange;
        private ExpandEventHandler expandHandler;
        private SubEditorClosedEventHandler subEditorClosedHandler;
        private SubEditorOpeningEventHandler subEditorOpeningHandler;
        private ChildWorkbookCreatedEventHandler childWorkbookCreated;
        private EventHandler<SheetAutoScrollingEventArg> sheetAutoScrolling;
        private EventHandler<BeforeShowContextMenuEventArgs> beforeShowContextMenu;
        private EventHandler clipboardChanging;
        private UserZoomingEventHandler userZooming;
        private EventHandler shapeActivated;
        private SheetNameChangedEventHandler inputState;
        private AnnotationModeStartingEventHandler annotationModeStarting;
        private AnnotationModeEndingEventHandler annotationModeEnding;
        private EventHandler shapeDeactivated;
        private ChildViewCreatedEventHandler childViewCreatedHandler;
        private ScrollTipFetchEventHandler scrollTipFetchHandler;
        private PreviewRowFetchEventHandler previewRowFetchHandler;
        private bool isAutoFilterEnabled;
        private FilterBarClickEventHandler filterBarClickHandler;
        private FilterBarClickEventHandler filterBarDoubleClickHandler;
        [NonSerialized]
        internal ImeMode? ImeModeOverride;
        [NonSerialized]
        private ImeSentenceMode imeModeSaved;
        [NonSerialized]
        private ImeSentenceMode imeModeValue;
        internal bool isImeEnabled;
        private CancelEventHandler closingHandler;
        private EventHandler<CellValidateInfoNeededEventArgs> cellValidateInfoHandler;
        private bool isSortingEnabled;
        private Font customFont;
        private SortedEventHandler sortedHandler;
        private SortingEventHandler sortingHandler;
        private AutoSortingColumnEventHandler autoSortingColumnHandler;
        private AutoSortedColumnEventHandler autoSortedColumnHandler;
        private AutoFilteringColumnEventHandler autoFilteringColumnHandler;
        private AutoFilteredColumnEventHandler autoFilteredColumnHandler;
        private DataColumnConfigureEventHandler dataColumnConfigureHandler;
        private bool isDataBound;
        private Hashtable propertyBag;
        private static bool isRegistered;
        [NonSerialized] internal bool isDeferredFocus;
        private ImeMode imeModeValue2;
        private bool isImeActive;
        [NonSerialized]
        private ImeSentenceMode imeSentenceState;
        [NonSerialized]
        private ImeMode? effectiveImeMode;
        internal bool isTouchEnabled;
        private CellType.FilterBarDropDownSelectionChangingEventHandler filterBarDropDownSelectionChangingHandler;
        private EventHandler<TouchStripOpeningEventArgs> touchStripOpening;
        private EventHandler<EventArgs> loadedHandler;
        internal bool isPrintPreviewOpen;
        internal bool isScrollingActive;
        internal SpreadTouchStrip touchStrip;
        internal bool isTouchStripVisible;
        private TableStyleCollection tableStyles;
        internal ToolStripDropDown toolStripDropDown;
        private int hitTestCode;
        internal SpreadSkin skin;
        private LegacyBehaviors legacyBehaviors;
        private bool serializingWorkbookData;
        private DesignerBehaviors designerBehaviors;
        private bool codeDomDeserializing;
        private CircularFormulaEventHandler circularFormulaHandler;
        [NonSerialized]
        private CircularCellChangedEventHandler circularCellChangedHandler;
        private bool combineCircularCellChanged;
        [NonSerialized]
        private RecentItemsEventHandler<string> queryRecentItemsHandler;
        [NonSerialized]
        private EventHandler<ResolveActionEventArgs> resolveActionHandler;
        [NonSerialized]
        private EventHandler<ResolveCustomControlEventArgs> resolveCustomControlHandler;
        [NonSerialized]
        private EventHandler<QueryAccessibleObjectValueEventArgs> queryAccessibleHandler;
        [NonSerialized]
        private EventHandler<DelegateResolveEventArgs> delegateResolveHandler;
        private PrintMargin printMargin;
        /// <summary>
        /// The weak reference does not keep the menu alive, so a reader must check TryGetTarget and
        /// handle a collected menu.
        /// </summary>
        internal WeakReference<ContextMenuStrip> contextMenuReference;
        private global::ViewMode hostWindow;
        private Dictionary<SpreadToolTip, object> toolTipMap;
        #region Dll imports
        /// <summary>
        /// Win32 call that returns a format id for the given name, the same id for the same name
        /// within a session, and zero on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterClipboardFormat")]
        private static extern uint RegisterClipboardFormat(string a);
        /// <summary>
        /// Win32 call that reports whether the clipboard currently holds data in the given format,
        /// without opening the clipboard.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsClipboardFormatAvailable")]
        private static extern bool IsClipboardFormatAvailable(uint a);
        #endregion Dll imports
        #region Constructor
        /// <summary>
        /// The values below are the type-wide defaults. LoadCalcFunctions runs last, and any
        /// exception it throws turns into a TypeInitializationException on first use of RalraNo.
        /// </summary>
        static RalraNo() {
            defaultInputScope = InputScopeNameValue.Default;
            isTouchSupported = true;
            defaultBorderWidth = 0;
            defaultBackColor = System.Drawing.Color.Empty;
            defaultForeColor = System.Drawing.Color.Empty;
            isScrollBarsHidden = false;
            isAutoFitEnabled = true;
            isEditingAllowed = true;
            panningMode = SpreadPanningMode.Both;
            boundaryFeedback = BoundaryFeedbackMode.Split;
            isSelectionVisible = true;
            zoomStep = 0.05f;
            wheelScrollLines = 0;
            resizeZeroIndicator = ResizeZeroIndicator.Default;
            dpiScale = 1.5f;
            isDesignerLoaded = false;
            isRegistered = false;
            LoadCalcFunctions();
        }


        /// <summary>
        /// Hidden from IntelliSense; it wraps the source control in a LockedSpread and passes false
        /// as that constructor's second argument.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static RalraNo CreatePreviewSpread(RalraNo source) {
            return new global::LockedSpread(source, false);
        }

        #endregion

        /// <summary>
        /// The designer serializes the object's contents rather than replacing the reference, shows
        /// it as an expandable node in the property grid, and refreshes all properties after an
        /// edit.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter)), Category("Behavior"), FpDescription("RalraNo.Features"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), RefreshProperties(RefreshProperties.All), NotifyParentProperty(true)]
        public IFeatures Features { get { return FeatureSet; } }
        /// <summary>
        /// The designer skips writing this property when it equals TextEditing; the setter stores
        /// any value without checking it.
        /// </summary>
        [Editor(typeof(FarPoint.Win.Spread.Design.EnhancedShapeBehaviorsEditor), typeof(UITypeEditor)), Category("Behavior"), FpDescription("RalraNo.EnhancedShapeBehaviors"), DefaultValue(EnhancedShapeBehaviors.TextEditing), NotifyParentProperty(true)]
        public EnhancedShapeBehaviors EnhancedShapeBehaviors { get { return shapeBehaviors; } set { shapeBehaviors = value; } }
        /// <summary>
        /// Custom accessors replace the compiler-generated field event, so subscriptions go through
        /// the explicit loops below.
        /// </summary>
        [Category("Action"), FpDescription("RalraNo.BeforeRightClick")]
        public event EventHandler<BeforeRightClickEventArgs> BeforeRightClick {
            // Lock-free subscribe: combine the new handler with the snapshot, then publish only if
            // the field still holds that snapshot. If two threads add A and B at once, one
            // CompareExchange returns a value different from its snapshot, so that thread loops,
            // recombines with the other handler, and both end up subscribed.
            add {
                EventHandler<BeforeRightClickEventArgs> current = beforeRightClick;
                EventHandler<BeforeRightClickEventArgs> previous;
                do {
                    previous = current;
                    var combined = (EventHandler<BeforeRightClickEventArgs>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref beforeRightClick, combined, previous);
                } while (current != previous);
            }
            // Same retry pattern for removal; Delegate.Remove returns null when the last handler
            // goes, and it leaves the list unchanged when the value was never added.
            remove {
                EventHandler<BeforeRightClickEventArgs> current = beforeRightClick;
                EventHandler<BeforeRightClickEventArgs> previous;
                do {
                    previous = current;
                    var reduced = (EventHandler<BeforeRightClickEventArgs>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref beforeRightClick, reduced, previous);
                } while (current != previous);
            }
        }

        /// <summary>
        /// Lets callers skip building event arguments when nobody is listening.
        /// </summary>
        internal bool HasBeforeRightClickHandlers() { return beforeRightClick != null; }
        /// <summary>
        /// Returns null when there are no subscribers, so callers must null-check before reading
        /// Cancel. Otherwise handlers run synchronously on the calling thread and the filled-in
        /// arguments are returned.
        /// </summary>
        internal BeforeRightClickEventArgs RaiseBeforeRightClick(object a, MouseEventArgs b, ContextMenuStrip c, ContextMenuType d) {
            if (beforeRightClick != null) {
                var e = new BeforeRightClickEventArgs(b, c, d);
                beforeRightClick(a, e);
                // If a menu was offered and a handler set ContextMenuStrip to null, the
                // right-click is treated as cancelled. For example, c is a menu and the handler
                // clears it, so Cancel becomes true; when c is null, Cancel stays whatever the
                // handlers left.
                if (c != null && e.ContextMenuStrip == null) {
                    e.Cancel = true;
                }
                return e;
            }
            return null;
        }

        /// <summary>
        /// Scan order decides which function wins a duplicate name: the entry assembly first, then
        /// the executing assembly, then the calling assembly, then the visualization assembly. Each
        /// one is scanned only if it differs from those before it.
        /// </summary>
        private static void LoadCalcFunctions() {
            var functions = new List<GrapeCity.CalcEngine.Function>();
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            LoadFunctionsFromAssembly(entryAssembly, functions);
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // Skipping an assembly that was already scanned avoids creating a second instance of
            // each of its functions, since those instances would only be discarded by the
            // duplicate check.
            if (entryAssembly != executingAssembly) {
                LoadFunctionsFromAssembly(executingAssembly, functions);
            }
            Assembly callingAssembly = Assembly.GetCallingAssembly();
            if (callingAssembly != entryAssembly && callingAssembly != executingAssembly) {
                LoadFunctionsFromAssembly(callingAssembly, functions);
            }
            // Type.GetType returns null when the visualization assembly cannot be found; any other
            // failure while resolving it is swallowed, so the functions gathered so far are still
            // used.
            try {
                Type sparklineType = Type.GetType("GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CascadeSparklineFunction, GrapeCity.Spreadsheet.DataVisualization");
                if (sparklineType != null) {
                    Assembly visualAssembly = sparklineType.Assembly;
                    if (visualAssembly != entryAssembly && visualAssembly != executingAssembly && visualAssembly != callingAssembly) {
                        LoadFunctionsFromAssembly(visualAssembly, functions);
                    }
                }
            } catch {
            }
            // Names match case-insensitively, so "sum" and "SUM" share one key. When two
            // auto-loaded functions share a name, the first one found in scan order is kept and
            // later ones are skipped.
            var table = new Dictionary<string, GrapeCity.CalcEngine.Function>(StringComparer.OrdinalIgnoreCase);
            foreach (GrapeCity.CalcEngine.Function function in functions) {
                if (table.ContainsKey(function.Name)) {
                    continue;
                }
                // Only the instance that wins its name is marked, so skipped duplicates are never
                // passed to MarkAttached.
                GrapeCity.Spreadsheet.Win.FunctionResolver.MarkAttached(function);
                table.Add(function.Name, function);
            }
            // Publishing happens after the loop, so the static field never points at a half-built
            // table.
            FunctionTable = table;
        }

        /// <summary>
        /// Adds to b one new instance of every qualifying type in a. A null assembly, which
        /// GetEntryAssembly can return, contributes nothing. An assembly without the assembly-level
        /// auto-load attribute is not scanned at all.
        /// </summary>
        private static void LoadFunctionsFromAssembly(Assembly a, List<GrapeCity.CalcEngine.Function> b) {
            if (a == null) {
                return;
            }
            if (a.GetCustomAttribute(typeof(GrapeCity.Core.AutoLoadAttribute)) == null) {
                return;
            }
            Type functionType = typeof(GrapeCity.CalcEngine.Function);
            // GetTypes order sets the order of functions from this assembly, and that order
            // decides duplicate winners within it.
            foreach (Type type in a.GetTypes()) {
                // The attribute is looked up with inherit true, so a subclass of a marked type
                // also qualifies unless it carries its own disabled attribute.
                var autoLoad = type.GetCustomAttribute(typeof(GrapeCity.Core.AutoLoadAttribute), true) as GrapeCity.Core.AutoLoadAttribute;
                if (autoLoad != null && autoLoad.Enabled && functionType.IsAssignableFrom(type)) {
                    // Types that cannot be built with a public parameterless constructor, such as
                    // abstract ones, throw here and are silently left out.
                    try {
                        b.Add((GrapeCity.CalcEngine.Function)Activator.CreateInstance(type));
                    } catch {
                    }
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid. The getter falls back to the resource string whenever
        /// nothing is stored, and the setter turns both null and "" into null. So after setting ""
        /// the getter returns the resource text, not an empty caption.
        /// </summary>
        [Browsable(false)]
        public string MessageBoxCaption {
            get { return messageBoxCaption ?? global::SpreadResources.HelpStrings.GetString("RalraNo.FarpointSpread"); }
            set { messageBoxCaption = string.IsNullOrEmpty(value) ? null : value; }
        }

        /// <summary>
        /// With create false this returns the current tooltip, possibly null, and never allocates
        /// one.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ToolTip GetMouseToolTip(bool create = true) {
            ToolTip toolTip = mouseToolTip;
            if (create && toolTip == null) {
                mouseToolTip = toolTip = new ToolTip();
                // Assignment runs right to left. AutomaticDelay = 250 first sets InitialDelay to
                // 250, AutoPopDelay to 2500 and ReshowDelay to 50 per WinForms rules, and
                // InitialDelay is then set to 250 again.
                toolTip.InitialDelay = toolTip.AutomaticDelay = 250;
            }
            return toolTip;
        }

        /// <summary>
        /// Does nothing if the tooltip was never created or is inactive; a null control hides the
        /// tip shown for this control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void HideMouseToolTip(Control control = null) {
            ToolTip toolTip = mouseToolTip;
            if (toolTip != null && toolTip.Active) {
                toolTip.Hide(control ?? this);
            }
        }

        /// <summary>
        /// Reports the IsInitialized field only; it does not check isInitialized or IsInitializing.
        /// </summary>
        internal bool IsReady() { return IsInitialized; }

        /// <summary>
        /// Readable inside the assembly but writable only by this class through the private setter.
        /// </summary>
        internal bool IsDirty {
            get { return isDirty2; }
            private set { isDirty2 = value; }
        }

        /// <summary>
        /// Restarts the shared timer with a new handler and interval in milliseconds. The WinForms
        /// Timer rejects an interval below 1 and raises Tick on the UI thread. For example,
        /// StartTickTimer(h1, 100) then StartTickTimer(h2, 500) leaves only h2 firing every 500 ms.
        /// </summary>
        internal void StartTickTimer(EventHandler a, int b) {
            if (tickTimer != null) {
                tickTimer.Stop();
                // The old handler must be detached before tickHandler is overwritten; otherwise
                // its only reference is lost and it keeps firing alongside the new one.
                tickTimer.Tick -= this.tickHandler;
            } else {
                tickTimer = new Timer();
            }
            tickHandler = a;
            tickTimer.Tick += a;
            tickTimer.Interval = b;
            tickTimer.Start();
        }

        /// <summary>
        /// Stops the timer and detaches the current handler but keeps both the timer instance and
        /// tickHandler. A later StartTickTimer reuses the timer, and a second call here is harmless
        /// because removing a handler that is not attached does nothing.
        /// </summary>
        internal void StopTickTimer() {
            if (tickTimer != null) {
                tickTimer.Stop();
                tickTimer.Tick -= this.tickHandler;
            }
        }
    }
}
