/*
 * Part of the RalraNo control, a Windows Forms Control subclass, declaring the state it keeps for
 * printing, clipboard formats, touch, IME input, editing and its many event delegates, plus a
 * static, case-insensitive table of calculation functions. When LoadCalcFunctions runs, it scans
 * up to four assemblies and hands each to RegisterAutoLoadFunctions, which creates every opted-in
 * Function type, then keeps the first function found for each name in FunctionTable. The rest is a
 * small public surface: a message box caption that falls back to a resource string, a factory for
 * preview copies, the Features and EnhancedShapeBehaviors properties, and the BeforeRightClick
 * event. That event adds and removes handlers without a lock, and its raise helper turns a cleared
 * context menu into a cancel.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Resources;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using System.Threading;
using System.Runtime.Serialization;
using System.Reflection;
using static FarPoint.Win.Serializer;
using System.Xml.Serialization;
using System.Security;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread.DrawingSpace;
using System.Windows.Automation.Provider;
using System.Security.Cryptography;
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Common.SA3;

using System.Diagnostics.Contracts;

namespace FarPoint.Win.Spread
{
    /// <include file='Controls_s_doc.xml' path='docs/doc[@for="RalraNo"]/*' />
    [LicenseProvider(typeof(GrapeCity.Common.SpreadLicenseProvider))]
    [ToolboxBitmap(typeof(RalraNo), "RalraNoV7.bmp")]
    [DefaultEvent("CellClick")]
    [DefaultProperty("LegacyBehaviors")]
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.SpreadCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture = neutral, PublicKeyToken = 327c3516b1b18457", "Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer, Microsoft.DotNet.DesignTools.Server, version=1.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35")]
    [Designer("GrapeCity.Win.Spread.Design.Surface.Core.SpreadDesigner, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0,Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [FpDescription("RalraNo")]
    [TypeConverter(typeof(global::SpreadTypeConverter))]
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        /// <summary>
        /// Filled by LoadCalcFunctions, which replaces it with a new dictionary keyed by function
        /// name, case-insensitive; it stays null until that method has run.
        /// </summary>
        internal static Dictionary<string, Function> FunctionTable;

        internal Features FeatureSet;
        internal GrapeCity.Spreadsheet.Color[] ColorPalette;
        internal GrapeCity.Spreadsheet.Color[] AlternateColorPalette;
        private System.Windows.Forms.ToolTip mouseToolTip;
        private SA3License license;
        /// <summary>
        /// Three format version markers, ordered 0, 1 and 2. Being internal const, each use inside
        /// this assembly embeds the number directly rather than reading a field.
        /// </summary>
        internal const byte FormatVersionInitial = 0;
        internal const byte FormatVersionPrevious = 1;
        internal const byte FormatVersion = 2;
        internal const int ChecksumSeed = -2134380840;
        internal bool IsPrintingPending;
        internal FarPoint.Win.Spread.CellType.IReservedMouseSupport ReservedMouseSupport;
        internal int CurrentRowIndex;
        internal int printPageIndex;
        internal int CurrentColumnIndex;
        internal int RowCount;
        internal int ColumnCount;
        private bool mouseActivated;
        private System.Windows.Forms.Timer refreshTimer;
        private EventHandler timerTickHandler;
        private FormulaTextBox.HighlightCollector highlightCollector;
        internal GrapeCity.Core.SchemeColor DefaultSchemeColor;
        internal FocusCellMode CellFocusMode;
        private bool allowScrollChaining;
        private bool isRendering;
        internal bool internalFlag;
        private global::SpreadWorkbookImpl workbook;
        internal FunctionResolver CalcFunctionResolver;
        /// <summary>
        /// NonSerialized only affects runtime serialization formatters: these fields are skipped
        /// when the object graph is written and come back with their default values when it is
        /// read.
        /// </summary>
        [NonSerialized]
        private SearchDialog searchDialog;
        private SpreadView spreadView;
        private global::ExcelFileOperations cachedState;
        [NonSerialized]
        internal bool initializing;
        [NonSerialized]
        private bool isDeserializing;
        [NonSerialized]
        internal SpreadSkin SkinOverride;
        private FarPoint.Win.Touch.ITouchEventsProcessor touchProcessor;
        private FarPoint.Win.Touch.MouseTapStylusStatusTracker mouseTapStylusTracker;
        internal global::ExcelContext options;
        internal bool LayoutDeferred;
        private NamedStyleCollection namedStyles;
        private bool KeepPrintDocument;
        internal int PrintSheetCount;
        internal bool PrintSelectionOnly;
        private int[] PageSheetIndexes;
        private static readonly InputScopeNameValue DefaultInputScope;
        private bool printFlag;
        private global::PrintAbortDialog abortDialog;
        private bool HasPdfSplitPages;
        private bool pdfFlag;
        private int suspendCount;
        private System.Windows.Forms.PrintPreviewDialog printPreviewDialog;
        private bool IsPrintCancelled;
        private float printZoomOverride;
        private Dictionary<int, int[]> PageSheetCache;
        private Dictionary<int, int[]> PageRangeCache;
        private TabStrip tabStrip;
        private string[] sheetNames;
        private System.Drawing.Printing.PrintDocument printDocument;
        internal global::ShapeEditor AnnotationHandler;
        private bool IsWritingPdf;
        private EventHandler SpreadWorkbookFactory;
        private ClipboardChangeNotifier clipboardNotifier;
        /// <summary>
        /// The next three strings are clipboard format names; the Win32 RegisterClipboardFormat
        /// call declared below maps such a name to a numeric format id, which the uint format
        /// fields are typed to hold.
        /// </summary>
        private const string StringTypeName = "System.String";
        private const string CellInfoFormatName = "FarPoint.Win.Spread.CellInfoRange";
        private const string ShapeFormatName = "FarPoint.Win.Spread.ShapeClipboardObject";
        /// <summary>
        /// Clipboard format ids as returned by RegisterClipboardFormat; zero is the value that call
        /// returns on failure and is also the field default before any assignment.
        /// </summary>
        private uint richClipboardFormat;
        private uint cellInfoFormatId;
        private uint biffClipboardFormat;
        private uint oemTextFormatId;
        private FpStatusBar statusBar;
        private EventHandler contentChanged;
        internal bool BypassProtection;
        private bool isResetting;
        private bool _isWorkbookResetInProgress;
        private object customDataValue;
        private object customStateValue;
        private bool searchPending;
        private EventHandler chartIndicatorActivated;
        private EventHandler chartIndicatorDeactivated;
        internal bool SuppressChartEvents;
        internal ElementWindowless windowlessElement;
        internal FarPoint.Win.Spread.DrawingSpace.Internal.CellNote ActiveCellNote;
        internal bool MouseProcessingSkipped;
        private bool layoutRefreshPending;
        internal bool childControlFlag;
        private System.Windows.Forms.Control ChildControl;
        private bool childDesignAllowed;
        private ChildControlEventHandler childControlActivated;
        private ChildControlEventHandler childControlHandler;
        private HyperLinkTab hyperLinkTab;
        private FormatCells.FormatCellsTab formatCellsTab;
        private EditModeStartingEventHandler editModeStartingHandler;
        private EventHandler SheetChangedHandler;
        private EventHandler HeaderFooterPainter;
        private DialogCharEventHandler dialogCharHandler;
        private DialogKeyEventHandler dialogKeyHandler;
        [NonSerialized]
        private CustomIconContainer customIconContainer;
        private bool IsSelecting;
        private const string AnnotationSurfaceName = "DrawingSpace.DrawingSurface.InternalUseOnly";
        internal Dictionary<int, List<float>> RowPageEnds;
        internal Dictionary<int, List<float>> ColumnPageEnds;
        private int columnPageIndex;
        private int rowPageIndex;
        [NonSerialized]
        private System.Drawing.Printing.PrintAction currentPrintAction;
        [NonSerialized]
        private int currentPrintPass;
        private bool isPrinting;
        internal bool IsPrinting;
        internal PrintArea printArea;
        private bool printAreaFlag;
        internal global::PrintState PageState;
        private bool skipAbortMessage;
        private bool refreshAllSheets;
        private bool showPrintDialogSetting;
        private bool abortMessageFlag;
        private bool previewModal;
        private bool discardPreviewDialog;
        private bool suppressPrintDialog;
        private ClipboardPastingEventHandler clipboardPastingHandlers;
        private ClipboardPastedEventHandler clipboardPastedHandlers;
        private SheetTabClickEventHandler sheetTabClickHandlers;
        private SheetDragMovingEventHandler sheetDragMovingHandlers;
        private SheetDragMovedEventHandler sheetDragMovedHandlers;
        private SheetTabDoubleClickEventHandler sheetTabDoubleClickHandlers;
        private ActiveSheetChangingEventHandler activeSheetChangingHandlers;
        private EventHandler activeSheetChangedHandlers;
        private EventHandler activeSpreadViewChangingHandlers;
        private EventHandler activeSpreadViewChangedHandlers;
        /// <summary>
        /// Static readonly rather than const, so these defaults are fixed when the type is
        /// initialized. Types such as Color can't be const at all.
        /// </summary>
        internal static readonly bool DefaultSelectionEnabled;
        internal static readonly int DefaultCellPadding;
        internal static readonly System.Drawing.Color DefaultGridColor;
        internal static readonly System.Drawing.Color DefaultSelectionColor;
        internal static readonly bool DefaultShowHorizontalGrid;
        internal static readonly bool DefaultShowVerticalGrid;
        internal static readonly bool DefaultAllowZoom;
        internal static readonly SpreadPanningMode DefaultPanningMode;
        internal static readonly BoundaryFeedbackMode DefaultBoundaryFeedback;
        internal static readonly bool DefaultTouchFeedback;
        internal static readonly float DefaultZoomFactor;
        internal static readonly int DefaultRowHeaderWidth;
        internal static readonly ResizeZeroIndicator DefaultResizeZeroMode;
        internal static readonly float DefaultScaleFactor;
        internal bool NativeFeatureFlags;
        internal bool editFlagSecondary;
        internal bool editFlagTertiary;
        private static readonly bool DefaultStatusBarVisible;
        private bool isEditing;
        private EventHandler optimizedTouchSelectionHandler;
        private EventHandler gripperThicknessHandler;
        private EventHandler gripperLineColorHandler;
        private EventHandler gripperBackColorHandler;
        private EventHandler tapToAddSelectionHandler;
        private EventHandler showGrippersHandler;
        private EventHandler autoScrollHandler;
        private EventHandler inputScopeHandler;
        private EventHandler panningModeHandler;
        private EventHandler resizeZeroIndicatorHandler;
        private EventHandler boundaryFeedbackHandler;
        private EventHandler allowTouchZoomHandler;
        internal int ScrollOffset;
        private EventHandler touchZoomSnapDistanceHandler;
        private bool activeCellPaintFlag;
        private EventHandler headerIndicatorAdjustHandler;
        private RowHeightChangedEventHandler rowHeightChangedHandler;
        private RangeGroupStateChangedEventHandler rangeGroupStateChangedHandler;
        private RangeGroupStateChangingEventHandler rangeGroupStateChangingHandler;
        private ColumnWidthChangingEventHandler columnWidthChangingHandler;
        private RowHeightChangingEventHandler rowHeightChangingHandler;
        private ColumnWidthChangedEventHandler columnWidthChangedHandler;
        private RowViewportHeightChangedEventHandler rowViewportHeightChangedHandler;
        private CellErrorTextEventHandler cellErrorTextHandler;
        private RowErrorTextEventHandler rowErrorTextHandler;
        private ColumnViewportWidthChangedEventHandler columnViewportWidthChangedHandler;
        private FarPoint.Win.Spread.Model.TableChangedEventHandler tableChangedHandler;
        private CustomNameEventHandle customNameHandler;
        private SelectionChangedEventHandler selectionChangedHandler;
        private SelectionChangingEventHandler selectionChangingHandler;
        private SelectionChangingEventHandler afterSelectionChangingHandler;
        private UserFormulaEnteredEventHandler userFormulaEnteredHandler;
        private ChangeEventHandler changeHandler;
        private DragDropBlockEventHandler dragDropBlockHandler;
        private DragFillBlockEventHandler dragFillBlockHandler;
        private CellClickEventHandler cellClickHandler;
        private CellClickEventHandler cellDoubleClickHandler;
        private EditorNotifyEventHandler buttonClickedHandler;
        private EditorNotifyEventHandler comboCloseUpHandler;
        private EditorNotifyEventHandler comboDropDownHandler;
        private EditorNotifyEventHandler comboSelChangeHandler;
        private EditorNotifyEventHandler editChangeHandler;
        private EditErrorEventHandler editErrorHandler;
        private CellValueCommitErrorEventHandler cellValueCommitErrorHandler;
        private EditorNotifyEventHandler editorFocusedHandler;
        private ErrorEventHandler errorHandler;
        private GroupingEventHandler groupingHandler;
        private EventHandler groupedHandler;
        private EventHandler ungroupedHandler;
        private PaintGroupBarBackgroundEventHandler paintGroupBarBackgroundHandler;
        private TopChangeEventHandler topChangeHandler;
        private LeftChangeEventHandler leftChangeHandler;
        private ExpandEventHandler expandHandler;
        private SubEditorClosedEventHandler subEditorClosedHandler;
        private SubEditorOpeningEventHandler subEditorOpeningHandler;
        private ChildWorkbookCreatedEventHandler childWorkbookCreatedHandler;
        private EventHandler<SheetAutoScrollingEventArg> sheetAutoScrollingHandler;
        private EventHandler<BeforeShowContextMenuEventArgs> beforeShowContextMenuHandler;
        private EventHandler clipboardChangingHandler;
        private UserZoomingEventHandler userZoomingHandler;
        private EventHandler shapeActivatedHandler;
        private RalraNo.SheetNameChangedEventHandler sheetNameChangedHandler;
        private AnnotationModeStartingEventHandler annotationModeStartingHandler;
        private AnnotationModeEndingEventHandler annotationModeEndingHandler;
        private EventHandler shapeDeactivatedHandler;
        private ChildViewCreatedEventHandler childViewCreatedHandler;
        private ScrollTipFetchEventHandler scrollTipFetchHandler;
        private PreviewRowFetchEventHandler previewRowFetchHandler;
        private bool isGrouping;
        private FilterBarClickEventHandler filterBarClickHandler;
        private FilterBarClickEventHandler filterBarDoubleClickHandler;
        [NonSerialized]
        internal Nullable<System.Windows.Forms.ImeMode> PreviousImeMode;
        [NonSerialized]
        private ImeSentenceMode activeImeSentenceMode;
        [NonSerialized]
        private ImeSentenceMode pendingImeSentenceMode;
        internal bool subEditorActive;
        private System.ComponentModel.CancelEventHandler searchDialogClosingHandler;
        private EventHandler<CellValidateInfoNeededEventArgs> cellValidateInfoNeededHandler;
        private bool isEmptyDocument;
        private System.Drawing.Font spreadFont;
        private SortedEventHandler sortedHandler;
        private SortingEventHandler sortingHandler;
        private AutoSortingColumnEventHandler autoSortingColumnHandler;
        private AutoSortedColumnEventHandler autoSortedColumnHandler;
        private AutoFilteringColumnEventHandler autoFilteringHandler;
        private AutoFilteredColumnEventHandler autoFilteredHandler;
        private DataColumnConfigureEventHandler dataColumnConfigureHandler;
        private bool resumingLayout;
        private Hashtable childControls;
        private static bool allowContextFallback;
        [NonSerialized]
        internal bool contextMenuKeyPressed;
        private System.Windows.Forms.ImeMode imeModeBase;
        private bool isSettingImeMode;
        [NonSerialized]
        private ImeSentenceMode imeSentenceSaved;
        [NonSerialized]
        private Nullable<System.Windows.Forms.ImeMode> focusedImeOverride;
        internal bool imeFlag;
        private FarPoint.Win.Spread.CellType.FilterBarDropDownSelectionChangingEventHandler filterBarSelectionChangingHandlers;
        private EventHandler<TouchStripOpeningEventArgs> touchStripOpeningHandlers;
        private EventHandler<EventArgs> touchDropDownScaleChangedHandlers;
        internal bool restoreFocusPending;
        internal bool touchFlag;
        internal SpreadTouchStrip touchStrip;
        internal bool touchStripPending;
        private TableStyleCollection tableStyles;
        internal System.Windows.Forms.ToolStripDropDown toolStripDropDown;
        private int protectedStructureDepth;
        internal SpreadSkin defaultSkin;
        private LegacyBehaviors legacyBehaviors;
        private bool legacyBehaviorsFlag;
        private DesignerBehaviors designerBehaviors;
        private bool designerBehaviorsFlag;
        private CircularFormulaEventHandler circularFormulaHandler;
        [NonSerialized]
        private CircularCellChangedEventHandler circularCellChangedHandler;
        private bool combineCircularEvents;
        [NonSerialized]
        private RecentItemsEventHandler<string> recentItemsHandler;
        [NonSerialized]
        private EventHandler<ResolveActionEventArgs> resolveActionHandler;
        [NonSerialized]
        private EventHandler<ResolveCustomControlEventArgs> resolveCustomControlHandler;
        [NonSerialized]
        private EventHandler<QueryAccessibleObjectValueEventArgs> queryAccessibilityHandler;
        [NonSerialized]
        private EventHandler<DelegateResolveEventArgs> macroResolveHandler;
        private PrintMargin lastPrintMarginSetting;
        /// <summary>
        /// Held through a WeakReference, so this field alone doesn't keep the menu strip alive;
        /// readers must call TryGetTarget and cope with a collected target.
        /// </summary>
        internal WeakReference<System.Windows.Forms.ContextMenuStrip> contextMenuStripReference;
        private global::Step2 editMode;
        private Dictionary<SpreadToolTip, object> toolTips;

        /// <summary>
        /// Win32 API: returns the same nonzero id for the same name in every process of the
        /// session, registering the name on first use, and returns 0 if registration fails.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterClipboardFormat")]
        private static extern uint RegisterClipboardFormat(string format);

        static void LoadCalcFunctions()
        {
            // Collects functions in scan order: entry assembly, then this assembly, then the
            // calling assembly, then the optional data visualization assembly. That order decides
            // which function wins a name clash below.
            List<GrapeCity.CalcEngine.Function> xlsFunctions = new List<GrapeCity.CalcEngine.Function>();
            // GetEntryAssembly can return null, for instance when managed code is hosted from
            // unmanaged code; RegisterAutoLoadFunctions returns early on null, so no guard is
            // needed here.
            var entryAssembly = Assembly.GetEntryAssembly();
            RegisterAutoLoadFunctions(entryAssembly, xlsFunctions);
            var thisAssembly = Assembly.GetExecutingAssembly();
            // Skipped when this assembly is itself the entry assembly, so its types aren't created
            // and added twice.
            if (entryAssembly != thisAssembly)
            {
                RegisterAutoLoadFunctions(thisAssembly, xlsFunctions);
            }
            // Compared against both assemblies already handled, so each distinct assembly is
            // scanned at most once.
            var callingAssembly = Assembly.GetCallingAssembly();
            if (callingAssembly != entryAssembly && callingAssembly != thisAssembly)
            {
                RegisterAutoLoadFunctions(callingAssembly, xlsFunctions);
            }
            try
            {
                // Looked up by assembly-qualified name, so this assembly stays optional: if it
                // can't be found, tp is null and nothing is added. Any exception raised while
                // loading it is swallowed by the empty catch, so a missing or broken assembly
                // never stops the table from being built.
                var tp = Type.GetType("GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CascadeSparklineFunction, GrapeCity.Spreadsheet.DataVisualization");
                if (tp != null)
                {
                    var asm = tp.Assembly;
                    // Skips an assembly already scanned above; scanning it again would add the
                    // same functions twice.
                    if (asm != entryAssembly && asm != thisAssembly && asm != callingAssembly)
                    {
                        RegisterAutoLoadFunctions(asm, xlsFunctions);
                    }
                }
            }
            catch
            {

            }
            // Names are matched ignoring case, so "SUM" and "sum" are one key. When two loaded
            // functions share a name, the first one found in scan order is kept.
            var dic = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);
            // Example: with functions A (entry assembly) and a, then B (this assembly), the
            // dictionary ends with keys A and B. The second entry, a, matches A ignoring case, so
            // it is skipped.
            var len = xlsFunctions.Count;
            if (len != 0)
            {
                for (int i = 0; i < len; i++)
                {
                    Function f = xlsFunctions[i];
                    if (dic.ContainsKey(f.Name))
                        continue;
                    // Called only for the function that is kept, so a duplicate skipped by the
                    // check above is never marked as attached.
                    FunctionResolver.MarkAttached(f);
                    dic.Add(f.Name, f);
                }
            }
            // Replaces any previous table wholesale rather than merging into it, so functions from
            // an earlier run that are not found again disappear.
            FunctionTable = dic;
        }

        /// <summary>
        /// Gated at two levels. The assembly must carry AutoLoadAttribute, though its Enabled value
        /// is not checked at that level. Then each type must carry an enabled AutoLoadAttribute and
        /// derive from or be Function. Every created instance is appended to functions, so the
        /// caller controls duplicate handling.
        /// </summary>
        static void RegisterAutoLoadFunctions(Assembly asm, List<Function> functions)
        {
            if (asm == null)
            {
                return;
            }
            var att = Attribute.GetCustomAttribute(asm, typeof(AutoLoadAttribute));
            if (att == null)
            {
                return;
            }
            var ft = typeof(GrapeCity.CalcEngine.Function);
            foreach (var item in asm.GetTypes())
            {
                // The inherit argument is true, so a type with no attribute of its own still
                // qualifies when a base class carries an enabled AutoLoadAttribute.
                var ft2 = Attribute.GetCustomAttribute(item, typeof(AutoLoadAttribute), true);
                if (ft2 != null && ((AutoLoadAttribute)ft2).Enabled && ft.IsAssignableFrom(item))
                {
                    // Activator.CreateInstance needs a public parameterless constructor and a
                    // concrete type. Abstract types, types without such a constructor and
                    // constructors that throw all end in the empty catch, so that type is silently
                    // left out and the scan goes on.
                    try
                    {
                        var f = (GrapeCity.CalcEngine.Function)Activator.CreateInstance(item);
                        functions.Add(f);
                    }
                    catch
                    {
                    }
                }
            }
        }

        string messageBoxCaption;

        /// <include file='Controls_s_doc.xml' path='docs/doc[@for="RalraNo.MessageBoxCaption"]/*' />
        [Browsable(false)]
        public string MessageBoxCaption
        {
            get
            {
                // The getter never returns a null caption of its own: when no custom caption is
                // stored, the localized resource string is looked up on every read.
                return this.messageBoxCaption ?? global::SpreadResources.ResourceStrings2.GetString("RalraNo.FarpointSpread");
            }
            set
            {

                // Normalizes both null and "" to null, so assigning either one restores the
                // resource caption on the next read.
                this.messageBoxCaption = string.IsNullOrEmpty(value) ? null : value;
            }
        }

        /// <summary>
        /// Create preview spread. During print, multiple spread replace it's view with this created spread.
        /// Custom printing can use this to print if custom printing does not understand the caller is Ralrano.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static RalraNo CreatePreviewSpread(RalraNo source)
        {
            // Builds a PreviewSpread from the given control and returns it typed as RalraNo, so
            // callers that only know the base type can print with it.
            return new global::PreviewSpread(source, false);
        }

        /// <include file='Controls_s_doc.xml' path='docs/doc[@for="RalraNo.Features"]/*' />
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Category("Behavior")]
        [FpDescription("RalraNo.Features")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public IFeatures Features
        {
            get
            {
                // Returns the internal FeatureSet field through the IFeatures interface. There is
                // no setter; the Content serialization attribute makes the designer write the
                // object's properties rather than replace the object.
                return FeatureSet;
            }
        }

        /// <include file='Controls_s_doc.xml' path='docs/doc[@for="RalraNo.EnhancedShapeBehaviors"]/*' />
        [Editor(typeof(Design.EnhancedShapeBehaviorsEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Behavior")]
        [FpDescription("RalraNo.EnhancedShapeBehaviors")]
        [DefaultValue(EnhancedShapeBehaviors.TextEditing)]
        [NotifyParentProperty(true)]
        public EnhancedShapeBehaviors EnhancedShapeBehaviors
        {
            get
            {
                return shapeBehaviors;
            }
            set
            {
                shapeBehaviors = value;
            }
        }
        private EnhancedShapeBehaviors shapeBehaviors;

        /// <summary>
        /// Backing delegate for BeforeRightClick. It holds the combined invocation list and is null
        /// when no handler is attached, which is what HasBeforeRightClickHandlers and
        /// RaiseBeforeRightClick test.
        /// </summary>
        EventHandler<BeforeRightClickEventArgs> beforeRightClickHandler;
        /// <summary>
        /// Occurs before a context menu is displayed due to a right-click.
        /// </summary>
        [Category("Action"), FpDescription("RalraNo.BeforeRightClick")]
        public event EventHandler<BeforeRightClickEventArgs> BeforeRightClick
        {
            add
            {
                // Lock-free update: read the current list, build a combined copy, then
                // CompareExchange it in only if the field still holds the value read. If another
                // thread changed the field meanwhile, the exchange returns that newer value, the
                // loop retries with it, and neither subscription is lost.
                EventHandler<BeforeRightClickEventArgs> oldHandler = beforeRightClickHandler;
                EventHandler<BeforeRightClickEventArgs> assumed;
                do
                {
                    assumed = oldHandler;
                    // Delegates are immutable, so Combine returns a new list and leaves assumed
                    // untouched; combining with a null value returns assumed itself, making a null
                    // subscription a no-op.
                    var newHandler = (EventHandler<BeforeRightClickEventArgs>)Delegate.Combine(assumed, value);
                    oldHandler = Interlocked.CompareExchange(ref beforeRightClickHandler, newHandler, assumed);
                }
                while (oldHandler != assumed);
            }
            remove
            {
                EventHandler<BeforeRightClickEventArgs> oldHandler = beforeRightClickHandler;
                EventHandler<BeforeRightClickEventArgs> assumed;
                do
                {
                    assumed = oldHandler;
                    // Delegate.Remove drops the last occurrence of value's invocation list. It
                    // returns the list unchanged if value is not subscribed, and null when the
                    // last handler goes, which puts the field back into its "no handlers" state.
                    var newHandler = (EventHandler<BeforeRightClickEventArgs>)Delegate.Remove(assumed, value);
                    oldHandler = Interlocked.CompareExchange(ref beforeRightClickHandler, newHandler, assumed);
                }
                while (oldHandler != assumed);
            }
        }
        /// <summary>
        /// Lets callers skip building the menu and event args when nobody is listening.
        /// </summary>
        internal bool HasBeforeRightClickHandlers()
        {
            return beforeRightClickHandler != null;
        }
        /// <summary>
        /// Returns null when no handler is attached, so callers must treat a null result as "no
        /// handler ran" rather than as not cancelled. Otherwise all handlers run in order on the
        /// same args object, which is then returned so the caller can read the handlers' changes.
        /// </summary>
        internal BeforeRightClickEventArgs RaiseBeforeRightClick(object sender, MouseEventArgs e, System.Windows.Forms.ContextMenuStrip menu, ContextMenuType type)
        {
            if (this.beforeRightClickHandler != null)
            {
                var ea = new BeforeRightClickEventArgs(e, menu, type);
                this.beforeRightClickHandler(sender, ea);
                // A handler that leaves the args' ContextMenuStrip null when a menu was passed in
                // forces Cancel to true. For example, a menu plus a handler that sets
                // ContextMenuStrip to null gives Cancel true. When the incoming menu is already
                // null, Cancel is left as the handlers set it.
                if (menu != null && ea.ContextMenuStrip == null)
                {
                    ea.Cancel = true;
                }
                return ea;
            }
            return null;
        }

    }
}
