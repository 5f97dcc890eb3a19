/*
 * Holds SpreadView's per-instance field defaults, the static setup of shared bitmaps, input maps
 * and cursors, the constructors, and the drag-fill options menu. After a drag fill, the small
 * options button is placed next to the filled range. The view that holds the active fill or its
 * origin may be any view of this sheet, its child sheets or its ancestor sheets, so the lookup and
 * clear helpers walk that same family of sheets. A left click on the button opens the menu or
 * closes it. Choosing a different fill kind undoes the last fill and applies the same range again
 * with the new kind. Save-time checks compare each per-view input map's parent with the shared
 * default map built once in the static constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Xml.Serialization;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        private string[] rangeSeparators = new string[] { ".:.", ".:", ":." };
        private INoteIndicatorRenderer defaultNoteRenderer = new DefaultNoteIndicatorRenderer();
        private IErrorIconRenderer errorIconRenderer = new DefaultErrorIconRenderer();
        private FilterBarHeaderIcon filterBarGlyphPainter = new FilterBarHeaderIcon();
        /// <summary>
        /// Takes whatever the shared static default holds when the view is created; the static
        /// constructor sets that shared value to null.
        /// </summary>
        private IFocusIndicatorRenderer focusIndicatorRenderer = defaultFocusIndicatorRenderer;
        private IFocusIndicatorRenderer fallbackFocusIndicatorRenderer = new DefaultFocusIndicatorRenderer(2);
        private IFocusIndicatorRenderer spareFocusIndicatorRenderer = new DefaultFocusIndicatorRenderer(2);
        private Rectangle clipBounds = Rectangle.Empty;
        private Hashtable sharedState = new Hashtable();
        private ScrollBarPolicy horizontalScrollBarPolicy = ScrollBarPolicy.Always;
        private ScrollBarPolicy scrollBarPolicy = ScrollBarPolicy.Always;
        private bool scrollBarMaxAlign = true;
        private bool clampToColumnCount = true;
        private TabStripPolicy tabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.AsNeeded;
        /// <summary>
        /// Per-view input maps. Several ShouldSerialize methods below compare the Parent of these
        /// maps with the static maps built in the static constructor, so they are persisted only
        /// when that parent differs from the shared default.
        /// </summary>
        internal InputMap NormalInputMap = CreateBaseInputMap(false, true);
        internal InputMap NormalAncestorInputMap = CreateSheetInputMap(false, true);
        internal InputMap ReadOnlyInputMap = CreateCellInputMap(false);
        internal InputMap ReadOnlyAncestorInputMap = CreateCellRangeInputMap(false);
        internal InputMap RowModeInputMap = CreateRowInputMap(false);
        internal InputMap RowModeAncestorInputMap = CreateRowRangeInputMap(false);
        internal InputMap FooterKeyMap = CreateColumnInputMap(false);
        internal InputMap CornerKeyMap = CreateColumnRangeInputMap(false);
        internal InputMap MultiSelectInputMap = CreatePageInputMap(false);
        internal InputMap MultiSelectAncestorInputMap = CreatePageRangeInputMap(false);
        internal InputMap ExtendedSelectInputMap = CreateItemInputMap(false);
        internal InputMap ExtendedSelectAncestorInputMap = CreateItemRangeInputMap(false);
        internal InputMap ShapeFocusInputMap = CreateShapeInputMap(false);
        internal InputMap ChildFocusInputMap = CreateChildFocusInputMap();
        private bool autoClipboard = true;
        private BorderCollapse borderCollapseMode = FarPoint.Win.Spread.BorderCollapse.Separate;
        /// <summary>
        /// Row, column and index fields that start at -1 hold no position until the view records
        /// one; code that reads them has to handle -1.
        /// </summary>
        private int hoverRowHeaderRow = -1;
        private int ActiveHeaderIndex = -1;
        private int hoverFilterBarRow = -1;
        private int LastFooterColumn = -1;
        private int anchorRow2 = -1;
        private int LastFooterRow = -1;
        private int dragStartRow = -1;
        private int activeCommentColumn = -1;
        private int activeCommentRow = -1;
        private int ScrollStepCount = -1;
        private CursorType defaultCursorType = CursorType.DragDropArea;
        private bool allowColumnDrag = true;
        private bool showNoteIndicators = true;
        private ClipboardOptions clipboardOptions = FarPoint.Win.Spread.ClipboardOptions.AllHeaders;
        private PreferredSizeColumnOptions autoFitColumnOptions = PreferredSizeColumnOptions.ExcludeSpans;
        private PreferredSizeRowOptions autoFitRowOptions = PreferredSizeRowOptions.ExcludeSpans;
        private bool allowRowResize = true;
        private bool allowColumnResize = true;
        private SelectionBlockOptions blockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Rows | FarPoint.Win.Spread.SelectionBlockOptions.Columns | FarPoint.Win.Spread.SelectionBlockOptions.Sheet;
        private bool isCopyKeyDown = true;
        private int lastFocusIndex2 = -1;
        private int dragLimitRow = 1;
        private int activeFocusIndex = 1;
        private int dragOffsetRow = 1;
        private int columnScale = 1;
        private int horizontalZoom = 1;
        private int selectionColumnCount = 1;
        private int columnSelectionRowSpan = 1;
        private int columnSelectionColumnSpan = 1;
        private int tipDelayMs = 500;
        private TipAppearance tipAppearance = new TipAppearance(SystemColors.Info, SystemColors.InfoText, Control.DefaultFont);
        internal int columnPaneWidth = 1;
        internal int columnViewportCount = 1;
        private Hashtable rowSpanTable = new Hashtable();
        private Hashtable autoSortColumns = new Hashtable();
        private int cachedTop = -1;
        private int cachedLeft = -1;
        private int cachedBottom = -1;
        [NonSerialized]
        internal BoundsInfo HoverButton = new BoundsInfo();
        private Control editorOverlay = new Control();
        private Region VisibleRegion = new Region();
        private int lastSelectedIndex = -1;
        private string ConditionKind = string.Empty;
        /// <summary>
        /// Point.Empty means no drag-fill button origin has been found yet. GetDragFillOrigin fills
        /// it on demand, and ResetDragFillForView sets it back to empty.
        /// </summary>
        internal Point dragFillOrigin = Point.Empty;
        /// <summary>
        /// Origin saved by BeginDragFill(keepCurrent: true) and put back by RestoreDragFill,
        /// together with the fill kept in activeEditState.
        /// </summary>
        private Point savedDragFillOrigin = Point.Empty;
        /// <summary>
        /// Backs EnableDragFillMenu. Every drag-fill entry point checks it, usually together with
        /// AllowUndoInternal.
        /// </summary>
        private bool dragFillArmed = true;
        private ScaleMode scaleMode = ScaleMode.None;
        private int LastTipRow = -1;
        private int LastTipColumn = -1;
        private int LastTipFooterIndex = -1;
        private int maxWidthHint = 1200;
        private int activeScrollBarIndex = -1;
        private int activeScrollBarIndex2 = -1;
        internal int activeColumn = -1;
        private int cachedSheetIndex = -1;
        private int FilterBarActiveRow = -1;
        private int activeEditorRow = -2;
        private HighlightFocusIndicatorRenderer defaultRangeBorderStyle = new DefaultIndicatorStyle();
        private HitTestState hitTestState = new HitTestState();
        private DashedBorderPen dashedFocusPen = new DashedBorderPen(1f, Color.Black, new float[] { 3f, 3f });
        private int pendingIndex = -1;
        private int cachedLastRow = -1;
        private int cachedColumn = -1;
        private Rectangle gripBounds = Rectangle.Empty;
        private Rectangle dropBounds = Rectangle.Empty;
        private DefaultIndicatorStyle defaultIndicatorStyle = new DefaultIndicatorStyle();
        private GroupInfo defaultGroupInfo = new GroupInfo();
        private ColumnHeaderRenderer columnHeaderRenderer = new ColumnHeaderRenderer();
        private int dropTargetColumn = -2;
        private int columnSelectionIndex = -1;
        private int groupSortColumn = -1;
        /// <summary>
        /// Each entry is an object array, and the AutoAdvance setter scans its elements for nested
        /// SpreadView instances.
        /// </summary>
        private ArrayList childViews = new ArrayList();
        private bool hasChildViews = true;
        private List<ValidationPopup> validationPopups = new List<ValidationPopup>();
        private bool isAutoCompleteActive = true;
        private bool autoCompleteMatched = true;
        private string lastEditorText = string.Empty;
        private bool isFocusable = true;
        private ArrayList pendingKeyChars = new ArrayList();
        internal int MoveStartRow = -1;
        internal int MoveStartColumn = -1;
        private Point MoveOffset = Point.Empty;
        private Point AnchorCell = Point.Empty;
        private int editingSheetIndex = -1;
        [NonSerialized]
        private int anchorIndex = -1;
        [NonSerialized]
        private int cachedColumnIndex = -1;
        [NonSerialized]
        private int cachedRowIndex = -1;
        [NonSerialized]
        private int cachedRowBoundary = -2;
        [NonSerialized]
        private int cachedColumnBoundary = -2;
        [NonSerialized]
        private bool cachedValid = true;
        [NonSerialized]
        private int cachedHitRow = -1;
        [NonSerialized]
        private int cachedHitColumn = -1;
        [NonSerialized]
        private Rectangle cachedBounds = Rectangle.Empty;
        private int lastFocusIndex = -1;
        private bool NeedsHandleRecreate = true;
        private Point mouseDownLocation = new Point(0, 0);
        /// <summary>
        /// Maps an integer key to a MultiScalingBitmapManager, so each key keeps its own bitmap
        /// manager.
        /// </summary>
        private Dictionary<int, MultiScalingBitmapManager> bitmapsByScale = new Dictionary<int, MultiScalingBitmapManager>();
        private bool allowReservedLocations = true;
        private bool autoImeEnabled = true;
        private Dictionary<CellBounds, BoundsInfo> stateByCellKey = new Dictionary<CellBounds, BoundsInfo>();
        internal Dictionary<CellBounds, BoundsInfo> publicStateByCellKey = new Dictionary<CellBounds, BoundsInfo>();
        private Dictionary<Rectangle, CellBounds> cachedRegions = new Dictionary<Rectangle, CellBounds>();
        private Dictionary<ITableRange, ReorderedBounds> rangeInfoByTableRange = new Dictionary<ITableRange, ReorderedBounds>();
        [NonSerialized]
        internal BoundsInfo ActiveButton = new BoundsInfo();

        /// <summary>
        /// Runs once, before the first instance is created, and builds state that all views share:
        /// multi-scale bitmap managers read from embedded resources, visual-style elements, the
        /// default input and action maps, and a reflected handle to a non-public ControlPaint
        /// method.
        /// </summary>
        static SpreadView()
        {
            SelectedDrawingObject = new object();
            // Both elements use the left scroll-arrow class and part, and differ only in the state
            // argument passed to CreateElement.
            scrollArrowElement = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement(System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal.ClassName, System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal.Part, 19);
            scrollArrowElementLarge = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement(System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal.ClassName, System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal.Part, 20);
            defaultFocusIndicatorRenderer = null;
            dpiScaleCache = 0;
            minusBitmaps = new MultiScalingBitmapManager(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.SpreadView.minus.gif");
            minusDisabledBitmaps = new MultiScalingBitmapManager(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.SpreadView.minusdisabled.gif");
            plusBitmaps = new MultiScalingBitmapManager(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.SpreadView.plus.gif");
            bitmapManager = new MultiScalingBitmapManager(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.SpreadView.plusdisabled.gif");
            upArrowBitmaps = new MultiScalingBitmapManager(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ColumnHeaderRenderer.uparrow.gif");
            upArrowDisabledBitmaps = new MultiScalingBitmapManager(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ColumnHeaderRenderer.uparrowdisabled.gif");
            downArrowBitmaps = new MultiScalingBitmapManager(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ColumnHeaderRenderer.downarrow.gif");
            downArrowDisabledBitmaps = new MultiScalingBitmapManager(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ColumnHeaderRenderer.downarrowdisabled.gif");
            HeaderRegionMarker = -10;
            FooterRegionMarker = -11;
            // Reflection lookup of a non-public static overload matched by its exact parameter
            // types. GetMethod returns null when no such method exists, so callers of
            // drawBackgroundImageMethod must allow for null.
            drawBackgroundImageMethod = typeof(ControlPaint).GetMethod(
                "DrawBackgroundImage",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic,
                null,
                new Type[] { typeof(Graphics), typeof(Image), typeof(Color), typeof(ImageLayout), typeof(Rectangle), typeof(Rectangle), typeof(Point), typeof(RightToLeft) },
                null);
            LegendHighlightColor = Color.Green;
            TitleHighlightColor = Color.DarkOrchid;
            highlightBlue = Color.Blue;
            generalCellType = null;
            // Shared default maps that the ShouldSerialize methods compare against. Replacing any
            // of these changes which per-view maps count as customized.
            DefaultInputMap = CreateDefaultKeyMap(true);
            DefaultKeyMap = CreateNavigationKeyMap(true);
            DefaultTabInputMap = CreateClipboardKeyMap();
            cellRangeInputMap = CreateScrollKeyMap();
            focusedRowInputMap = CreateComboEditorKeyMap();
            ancestorFocusedRowInputMap = CreateFullEditKeyMap();
            defaultInputMap = CreateCopyUndoKeyMap();
            defaultInputMap2 = CreateListNavigationKeyMap();
            focusedMultiSelectInputMap = CreateClipboardHistoryKeyMap();
            ancestorFocusedMultiSelectInputMap = CreateItemNavigationKeyMap();
            focusedExtendedSelectInputMap = CreateUndoClipboardKeyMap();
            ancestorFocusedExtendedSelectInputMap = CreateNavigationInputMap();
            defaultInputMap3 = CreateShapeInputMap();
            childFocusBaseMap = CreateChildInputMap();
            defaultActionMap = CreateDefaultActionMap(true);
            clipboardInputMap = CreateHyperlinkInputMap();
            commandInputMap = CreateNormalInputMap();
            // The counter is guarded by the same lock object the instance constructor uses when it
            // increments it.
            lock (SelectedDrawingObject)
            {
                instanceCount = 0;
            }
        }

        /// <summary>
        /// Public parameterless constructor that chains to the owner constructor with no owner.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadView() : this((RalraNo)null)
        {
        }

        /// <summary>
        /// Chains to the internal constructor with defaults enabled and no initial sheet view.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadView(RalraNo owner) : this(owner, false, (SheetView)null)
        {
        }

        /// <summary>
        /// With skipDefaults true, InitializeDefaults and the drag-fill menu controller are both
        /// skipped, so such a view has no clipboardHandler. A null owner leaves clipBounds empty.
        /// </summary>
        internal SpreadView(RalraNo owner, bool skipDefaults, SheetView sheetView = null)
        {
            this.lastSheetView = sheetView;
            this._commentingCell = GrapeCity.Spreadsheet.WorksheetReference.Empty;
            this.spreadControl = owner;
            if (owner != null)
            {
                // Copies the owner's client area at construction time. Later resizes of the owner
                // do not change this value here.
                this.clipBounds = new Rectangle(owner.ClientRectangle.X, owner.ClientRectangle.Y, owner.ClientRectangle.Width, owner.ClientRectangle.Height);
            }

            if (!skipDefaults)
            {
                this.InitializeDefaults(skipDefaults);
            }

            this.visualStyleTheme = new VisualStyleTheme("Button");
            tabTheme = new VisualStyleTheme("Tab");
            tabButtonTheme = new VisualStyleTheme("Scrollbar");
            // Only the first instance, the one that raises the shared count from 0 to 1, loads the
            // cursors, so they are loaded once per process. The lock keeps two views constructed
            // at the same moment from both seeing the count as 1.
            lock (SelectedDrawingObject)
            {
                instanceCount++;
                if (instanceCount == 1)
                {
                    LoadCursors();
                }
            }

            this.dragFillIsReverse = false;
            if (!skipDefaults)
            {
                this.clipboardHandler = new DragFillMenuController();
                this.clipboardHandler.Attach(owner, this);
                this.ConditionKind = SpreadResources.ResourceStrings2.GetString("RalraNo.DragFillContextMenu.AutoFillOption");
            }
        }

        /// <summary>
        /// Builds the drag-fill menu lazily, once. If the feature is disabled or undo is not
        /// allowed, nothing is built, and DragFillContextMenu then returns null.
        /// </summary>
        internal void CreateDragFillMenu()
        {
            if (this.dragFillContextMenuStrip == null && this.dragFillArmed && this.AllowUndoInternal)
            {
                this.dragFillContextMenuStrip = new ContextMenuStrip();
                // Each item's Click is wired to a handler that undoes the previous fill and
                // reapplies it with that item's kind.
                this.dragFillContextMenuStrip.Renderer = new CheckImageRenderer();
                this.copyCellMenuItem = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.DragFillContextMenu.CopyCell"));
                this.fillFormatsMenuItem = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.DragFillContextMenu.FillSeries"));
                this.fillFormattingMenuItem = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.DragFillContextMenu.FillFormattingOnly"));
                this.fillWithoutFormatsMenuItem = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.DragFillContextMenu.FillWithoutFormatting"));
                this.copyCellMenuItem.Click += new EventHandler(this.OnCopyCellClick);
                this.fillFormatsMenuItem.Click += new EventHandler(this.OnFillSeriesClick);
                this.fillFormattingMenuItem.Click += new EventHandler(this.OnFillFormattingClick);
                this.fillWithoutFormatsMenuItem.Click += new EventHandler(this.OnFillWithoutFormattingClick);
                // Sets the check marks and visibility before the items are added.
                // UpdateDragFillMenuState treats the fill-series item as missing from the menu at
                // this point.
                this.UpdateDragFillMenuState();
                this.DragFillContextMenu.Items.AddRange(new ToolStripItem[] { this.copyCellMenuItem, this.fillFormatsMenuItem, this.fillFormattingMenuItem, this.fillWithoutFormatsMenuItem });
            }
        }

        /// <summary>
        /// Turning this off later does not remove a menu that already exists. Callers check the
        /// flag themselves before they show or use the menu.
        /// </summary>
        [DefaultValue(true)]
        [CategoryAttribute("Behavior")]
        [FpDescription("RalraNo.DragFillEnhanced")]
        public bool EnableDragFillMenu
        {
            get
            {
                return this.dragFillArmed;
            }

            set
            {
                this.dragFillArmed = value;
            }
        }

        /// <summary>
        /// Clears every check mark, shows or hides the copy and series items according to
        /// dragFillMode, and then checks the single item that matches dragFillKind. For example,
        /// when the kind is Action1, series filling is not allowed and the mode is not Series, the
        /// copy item is checked instead of the series item.
        /// </summary>
        private void UpdateDragFillMenuState()
        {
            this.copyCellMenuItem.Checked = false;
            this.fillFormatsMenuItem.Checked = false;
            this.fillFormattingMenuItem.Checked = false;
            this.fillWithoutFormatsMenuItem.Checked = false;
            switch (this.dragFillMode)
            {
                case DragFillMode.Copy:
                    this.copyCellMenuItem.Visible = true;
                    this.fillFormatsMenuItem.Visible = false;
                    break;
                case DragFillMode.Series:
                    this.copyCellMenuItem.Visible = false;
                    this.fillFormatsMenuItem.Visible = true;
                    break;
                default:
                    // For any mode other than Copy or Series, the series item is shown only when
                    // series filling is allowed for the current fill.
                    this.copyCellMenuItem.Visible = true;
                    this.fillFormatsMenuItem.Visible = this.fillSeriesAllowed;
                    break;
            }

            // Action0 always checks the copy item. Action1 also falls back to the copy item while
            // the series item has not yet been added to the menu.
            if (this.dragFillKind == Action2.Action0 || (!this.DragFillContextMenu.Items.Contains(this.fillFormatsMenuItem) && this.dragFillKind == Action2.Action1))
            {
                this.copyCellMenuItem.Checked = true;
                return;
            }

            if (this.dragFillKind == Action2.Action1)
            {
                if (this.fillSeriesAllowed || this.dragFillMode == DragFillMode.Series)
                {
                    this.fillFormatsMenuItem.Checked = true;
                }
                else
                {
                    this.copyCellMenuItem.Checked = true;
                }

                return;
            }

            if (this.dragFillKind == Action2.Action22)
            {
                this.fillFormattingMenuItem.Checked = true;
            }
            else if (this.dragFillKind == Action2.Action3)
            {
                this.fillWithoutFormatsMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// The four menu handlers share one pattern. Each marks the menu closed and reads the
        /// active fill. It then returns at once if the chosen kind is already applied; otherwise it
        /// undoes the last fill and reapplies the same range with the new kind.
        /// </summary>
        private void OnCopyCellClick(object sender, EventArgs e)
        {
            this.dragFillMenuOpen = false;
            // The fill range is read before the undo, so the same range can be reapplied
            // afterwards.
            FillRange fill = this.GetActiveDragFill();
            if (this.dragFillKind == Action2.Action0)
            {
                return;
            }

            // The undo has to run before the reapply. Otherwise the new fill would be layered on
            // top of the previous fill's result.
            this.UndoManager.Undo();
            this.dragFillKind = Action2.Action0;
            this.ApplyDragFillUndo(fill);
        }

        /// <summary>
        /// Applies the fill directly when the Style legacy flag is clear. When the flag is set, it
        /// wraps the fill in an undo action that also carries the reverse flag and the current fill
        /// kind.
        /// </summary>
        private void ApplyDragFillUndo(FillRange fill)
        {
            if ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                this.PerformAutoFill(fill.Sheet, fill.Top, fill.Left, fill.TopSpan, fill.LeftSpan, fill.Extent, fill.Direction);
                return;
            }

            this.UndoManager.PerformUndoAction(new CellDragFillUndoAction(fill.Sheet, fill.Top, fill.Left, fill.TopSpan, fill.LeftSpan, fill.Extent, fill.Direction, this.dragFillIsReverse, this.dragFillKind));
        }

        private void OnFillSeriesClick(object sender, EventArgs e)
        {
            this.dragFillMenuOpen = false;
            FillRange fill = this.GetActiveDragFill();
            if (this.dragFillKind == Action2.Action1)
            {
                return;
            }

            this.UndoManager.Undo();
            this.dragFillKind = Action2.Action1;
            this.ApplyDragFillUndo(fill);
        }

        private void OnFillFormattingClick(object sender, EventArgs e)
        {
            this.dragFillMenuOpen = false;
            FillRange fill = this.GetActiveDragFill();
            if (this.dragFillKind == Action2.Action22)
            {
                return;
            }

            this.UndoManager.Undo();
            this.dragFillKind = Action2.Action22;
            this.ApplyDragFillUndo(fill);
        }

        private void OnFillWithoutFormattingClick(object sender, EventArgs e)
        {
            this.dragFillMenuOpen = false;
            FillRange fill = this.GetActiveDragFill();
            if (this.dragFillKind == Action2.Action3)
            {
                return;
            }

            this.UndoManager.Undo();
            this.dragFillKind = Action2.Action3;
            this.ApplyDragFillUndo(fill);
        }

        /// <summary>
        /// Returns true only when a left click lands on the drag-fill button. The click then opens
        /// or closes the menu, and the caller treats the mouse-down as consumed. The button is
        /// ignored while any filter is applied to the fill's sheet or when the fill belongs to
        /// another sheet.
        /// </summary>
        private bool HandleDragFillMouseDown(MouseEventArgs e)
        {
            if (this.DragFillContextMenu == null)
            {
                return false;
            }

            FillRange fill = this.GetActiveDragFill();
            if (this.dragFillArmed && this.AllowUndoInternal && fill != null && this.GetSheetView() == fill.Sheet && !fill.Sheet.IsAnyFilterApplied)
            {
                Rectangle bounds = this.GetDragFillBounds(fill, fill.IsActive);
                // UpdateDragFillHover also updates the button's hover state and the cursor as a
                // side effect, so this call runs on every qualifying mouse-down, not only on hits.
                if (this.dragFillArmed && this.AllowUndoInternal && this.UpdateDragFillHover(fill, e.X, e.Y) && e.Button == MouseButtons.Left)
                {
                    if (!this.dragFillMenuOpen)
                    {
                        this.InvalidateDragFillMenu();
                        this.UpdateDragFillMenuState();
                        // The menu opens at the button's bottom-right corner, converted from
                        // control coordinates to screen coordinates.
                        this.DragFillContextMenu.Show(this.spreadControl.PointToScreen(new Point(bounds.Right, bounds.Bottom)));
                        this.dragFillMenuOpen = true;
                    }
                    else
                    {
                        this.DragFillContextMenu.Close();
                        this.dragFillMenuOpen = false;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first non-empty drag-fill origin among the views showing this sheet, or
        /// Point.Empty when none of them has one.
        /// </summary>
        private Point FindViewPoint(SheetView sheet)
        {
            ArrayList views = sheet.SpreadViews;
            if (views != null)
            {
                for (int i = 0; i < views.Count; i++)
                {
                    SpreadView view = (SpreadView)views[i];
                    if (view.dragFillOrigin != Point.Empty)
                    {
                        return view.dragFillOrigin;
                    }
                }
            }

            return Point.Empty;
        }

        /// <summary>
        /// Resolves the button origin in order: this view's cached origin, then origins held by
        /// views of child sheets (only for a top-level sheet), then views of this sheet and each
        /// ancestor. As a last step, it computes the origin from the fill's range when the fill is
        /// on this view's sheet.
        /// </summary>
        private Point GetDragFillOrigin(FillRange fill)
        {
            if (!this.dragFillOrigin.IsEmpty)
            {
                return this.dragFillOrigin;
            }

            SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return Point.Empty;
            }

            Point origin = Point.Empty;
            if (string.IsNullOrEmpty(sheet.ParentRelationName))
            {
                ArrayList children = sheet.GetChildSheets();
                for (int i = 0; i < children.Count; i++)
                {
                    origin = this.FindViewPoint((SheetView)children[i]);
                    if (!origin.IsEmpty)
                    {
                        return origin;
                    }
                }
            }

            for (; sheet != null; sheet = sheet.Parent)
            {
                origin = this.FindViewPoint(sheet);
                if (!origin.IsEmpty)
                {
                    return origin;
                }
            }

            if (fill != null && fill.Sheet == this.GetSheetView())
            {
                int row = fill.StartRow;
                int column = fill.StartColumn;
                SheetView activeSheet = this.GetSheetView();
                // Height and Width are treated here as end positions. For example, Top 2 and
                // Height 5 give a row count of 3.
                CellRange range = activeSheet.GetSpanAwareRange(new CellRange(fill.Top, fill.Left, fill.Height - fill.Top, fill.Width - fill.Left));
                this.TrimFrozenTrailingCells(activeSheet, ref row, ref column);
                Rectangle rangeBounds = this.GetCellRangeRectangle(range, row, column, true, false);
                if (rangeBounds != Rectangle.Empty)
                {
                    // The computed anchor is cached in dragFillOrigin, so later calls return it
                    // from the first check without measuring again.
                    Point anchor = this.ComputeAnchorPointBesideRange(rangeBounds, row, column);
                    if (this.dragFillOrigin != anchor)
                    {
                        this.dragFillOrigin = anchor;
                    }
                }
            }

            return this.dragFillOrigin;
        }

        /// <summary>
        /// Returns an empty rectangle when the feature is off, undo is not allowed, there is no
        /// fill or there is no origin. The size is 20 by 20 while the button is inactive and not
        /// expanded. In the active or expanded state, the width comes from a constant and the
        /// height is 23. In touch mode the button moves 16 pixels right and down, and the size is
        /// scaled by the control's zoom. For example, at zoom 1.5 the inactive button is 30 by 30.
        /// </summary>
        internal Rectangle GetDragFillBounds(FillRange fill, bool expanded = false)
        {
            if (!this.dragFillArmed || !this.AllowUndoInternal || fill == null)
            {
                return Rectangle.Empty;
            }

            Point origin = this.GetDragFillOrigin(fill);
            if (!origin.IsEmpty)
            {
                int width = fill.IsActive | expanded ? PageDownKeyCode : 20;
                int height = fill.IsActive | expanded ? 23 : 20;
                int x = this.IsTouchStatus ? origin.X + 16 : origin.X;
                int y = this.IsTouchStatus ? origin.Y + 16 : origin.Y;
                float zoom = this.spreadControl.EffectiveZoomFactor;
                // Casting to int truncates the scaled size, so fractional pixels are dropped.
                return new Rectangle(new Point(x, y), new Size((int)(width * zoom), (int)(height * zoom)));
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Repaints the expanded button area, grown by one pixel on each side so the button's edges
        /// are repainted too.
        /// </summary>
        internal void InvalidateDragFillMenu()
        {
            if (this.dragFillArmed && this.spreadControl != null && !this.HasSheetView())
            {
                FillRange fill = this.GetActiveDragFill();
                if (fill != null)
                {
                    Rectangle bounds = this.GetDragFillBounds(fill, true);
                    if (!bounds.Equals(Rectangle.Empty))
                    {
                        bounds = Rectangle.Inflate(bounds, 1, 1);
                        this.spreadControl.Invalidate(bounds);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the drag-fill state of every view showing the given sheet. ResetDragFillForView
        /// skips views that belong to a different root sheet.
        /// </summary>
        private void ClearDragFillForViews(SheetView sheet)
        {
            ArrayList views = sheet.SpreadViews;
            if (views != null)
            {
                for (int i = 0; i < views.Count; i++)
                {
                    this.ResetDragFillForView((SpreadView)views[i]);
                }
            }
        }

        /// <summary>
        /// Returns the first non-null active fill among the views of the given sheet, or null.
        /// </summary>
        private FillRange FindDragFillInViews(SheetView sheet)
        {
            ArrayList views = sheet.SpreadViews;
            if (views != null)
            {
                for (int i = 0; i < views.Count; i++)
                {
                    SpreadView view = (SpreadView)views[i];
                    if (view.activeDragFill != null)
                    {
                        return view.activeDragFill;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when neither the menu feature nor undo is enabled, or when there is no
        /// sheet. Otherwise it uses this view's own fill, or searches the views of child sheets and
        /// ancestor sheets. A fill is returned only if its sheet has the same root sheet as this
        /// view.
        /// </summary>
        internal FillRange GetActiveDragFill()
        {
            if (!this.dragFillArmed && !this.AllowUndoInternal)
            {
                return null;
            }

            SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return null;
            }

            FillRange fill = this.activeDragFill;
            if (fill == null)
            {
                if (string.IsNullOrEmpty(sheet.ParentRelationName))
                {
                    ArrayList children = sheet.GetChildSheets();
                    for (int i = 0; i < children.Count; i++)
                    {
                        fill = this.FindDragFillInViews((SheetView)children[i]);
                        if (fill != null)
                        {
                            break;
                        }
                    }
                }

                while (sheet != null)
                {
                    fill = this.FindDragFillInViews(sheet);
                    if (fill != null)
                    {
                        break;
                    }

                    sheet = sheet.Parent;
                }
            }

            if (fill != null && fill.Sheet.GetRootSheet() == this.GetSheetView().GetRootSheet())
            {
                return fill;
            }

            return null;
        }

        /// <summary>
        /// Clears the other view's origin and fill only when that view's root workbook sheet is
        /// this view's root sheet.
        /// </summary>
        private void ResetDragFillForView(SpreadView view)
        {
            if (view.GetRootWorkbook().GetSheetView() == this.GetSheetView().GetRootSheet())
            {
                view.dragFillOrigin = Point.Empty;
                view.activeDragFill = null;
            }
        }

        /// <summary>
        /// Walks the same family of sheets that GetActiveDragFill searches: child sheets (only from
        /// a top-level sheet), then this sheet and every ancestor. This way no related view keeps a
        /// stale button.
        /// </summary>
        private void ClearDragFillAcrossSheets()
        {
            SheetView sheet = this.GetSheetView();
            if (sheet != null && string.IsNullOrEmpty(sheet.ParentRelationName))
            {
                ArrayList children = sheet.GetChildSheets();
                for (int i = 0; i < children.Count; i++)
                {
                    this.ClearDragFillForViews((SheetView)children[i]);
                }
            }

            while (sheet != null)
            {
                this.ClearDragFillForViews(sheet);
                sheet = sheet.Parent;
            }
        }

        /// <summary>
        /// Undoes the effect of BeginDragFill(keepCurrent: true). It puts back the saved fill and
        /// origin and repaints the button area, and it does nothing unless such a save is pending.
        /// </summary>
        internal void RestoreDragFill()
        {
            if (!this.dragFillArmed || !this.AllowUndoInternal)
            {
                return;
            }

            if (this.dragFillPending)
            {
                this.activeDragFill = this.activeEditState;
                this.dragFillOrigin = this.savedDragFillOrigin;
                this.InvalidateDragFillMenu();
                this.dragFillPending = false;
                this.activeEditState = null;
                this.InvalidateDragFillMenu();
            }
        }

        /// <summary>
        /// Clears the drag-fill state across all related sheets. With keepCurrent true and no save
        /// already pending, the current fill and its origin are first saved so that RestoreDragFill
        /// can bring them back. When a save is already pending, the saved state is dropped instead.
        /// </summary>
        internal void BeginDragFill(bool keepCurrent = false, bool unused = false)
        {
            FillRange fill = null;
            if (!this.dragFillArmed || !this.AllowUndoInternal || (fill = this.GetActiveDragFill()) == null)
            {
                this.activeEditState = null;
                this.savedDragFillOrigin = Point.Empty;
                this.dragFillPending = false;
                return;
            }

            // The bounds are measured before the clear, so the old button's area can still be
            // invalidated after the origin has been reset.
            Rectangle bounds = this.GetDragFillBounds(fill, true);
            if (keepCurrent && !this.dragFillPending)
            {
                this.activeEditState = fill;
                this.savedDragFillOrigin = this.GetDragFillOrigin(fill);
                this.dragFillPending = keepCurrent;
            }
            else
            {
                this.activeEditState = null;
                this.savedDragFillOrigin = Point.Empty;
                this.dragFillPending = false;
            }

            if (fill != null)
            {
                this.ClearDragFillAcrossSheets();
                if (!bounds.IsEmpty)
                {
                    this.spreadControl.Invalidate(bounds);
                }
            }
        }

        /// <summary>
        /// Marks the fill active when the point is inside the collapsed button bounds, repaints
        /// only when that state changes, and shows the arrow cursor while the pointer hovers over
        /// the button.
        /// </summary>
        private bool UpdateDragFillHover(FillRange fill, int x, int y)
        {
            Rectangle bounds = this.GetDragFillBounds(fill, false);
            if (!bounds.IsEmpty)
            {
                bool wasActive = fill.IsActive;
                fill.IsActive = bounds.Contains(x, y);
                if (wasActive != fill.IsActive)
                {
                    this.InvalidateDragFillMenu();
                }

                if (fill.IsActive)
                {
                    this.spreadControl.Cursor = Cursors.Arrow;
                }

                return fill.IsActive;
            }

            return false;
        }

        /// <summary>
        /// Lazily created. This can still be null when CreateDragFillMenu declines to build the
        /// menu, which is why HandleDragFillMouseDown checks for null.
        /// </summary>
        private ContextMenuStrip DragFillContextMenu
        {
            get
            {
                if (this.dragFillContextMenuStrip == null)
                {
                    this.CreateDragFillMenu();
                }

                return this.dragFillContextMenuStrip;
            }
        }

        /// <summary>
        /// Returns true when any cell of the range, apart from its top-left cell, lies in a span
        /// that is not exactly the range itself. For example, for range (row 2, column 3, 2 by 2),
        /// a span at (0, 4) of 3 by 1 that covers cell (2, 4) gives true. A range with zero rows or
        /// columns gives false.
        /// </summary>
        private bool HasSpanOverlap(CellRange range)
        {
            SheetView sheet = this.GetSheetView();
            for (int row = range.Row; row < range.Row + range.RowCount; row++)
            {
                for (int column = range.Column; column < range.Column + range.ColumnCount; column++)
                {
                    CellRange span = sheet.SpanModel.Find(row, column);
                    if (span != null && (row != range.Row || column != range.Column))
                    {
                        if (span.Row != range.Row || span.Column != range.Column || span.RowCount != range.RowCount || span.ColumnCount != range.ColumnCount)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The finalizer stops the paint timer before Dispose(false), which is the disposal path
        /// that runs without managed cleanup.
        /// </summary>
        ~SpreadView()
        {
            this.StopPaintTimer();
            this.Dispose(false);
        }

        /// <summary>
        /// True only while the owner's edit state is Step2.Stage3.
        /// </summary>
        private bool cellSelecting
        {
            get
            {
                return this.Owner.EditState == Step2.Stage3;
            }
        }

#region Serialization
        /// <summary>
        /// Each check below returns true, meaning the map is saved, only when the per-view map's
        /// parent no longer equals the matching shared default map built in the static constructor.
        /// </summary>
        internal bool ShouldSerializeInputMapWhenFocusedRowMode()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.RowModeInputMap.Parent, focusedRowInputMap));
        }

        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedRowMode()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.RowModeAncestorInputMap.Parent, ancestorFocusedRowInputMap));
        }

        internal bool ShouldSerializeInputMapWhenFocusedSingleSelect()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.FooterKeyMap.Parent, defaultInputMap));
        }

        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedSingleSelect()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.CornerKeyMap.Parent, defaultInputMap2));
        }

        internal bool ShouldSerializeInputMapWhenFocusedMultiSelect()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.MultiSelectInputMap.Parent, focusedMultiSelectInputMap));
        }

        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedMultiSelect()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.MultiSelectAncestorInputMap.Parent, ancestorFocusedMultiSelectInputMap));
        }

        internal bool ShouldSerializeInputMapWhenFocusedExtendedSelect()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.ExtendedSelectInputMap.Parent, focusedExtendedSelectInputMap));
        }

        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedExtendedSelect()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.ExtendedSelectAncestorInputMap.Parent, ancestorFocusedExtendedSelectInputMap));
        }

        internal bool ShouldSerializeInputMapWhenShapeHasFocus()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.ShapeFocusInputMap.Parent, defaultInputMap3));
        }

        internal bool ShouldSerializeInputMapWhenChildHasFocus()
        {
            return (!InputMapPersistence.AreInputMapsEqual(this.ChildFocusInputMap.Parent, childFocusBaseMap));
        }

        #endregion //Serialization


        /// <summary>
        /// Setting the value also pushes it down recursively to every SpreadView found inside the
        /// object arrays in childViews, so nested views stay in step with their parent.
        /// </summary>
        internal bool AutoAdvance
        {
            get
            {
                return this.autoAdvanceFlag;
            }

            set
            {
                this.autoAdvanceFlag = value;
                for (int i = 0; i < this.childViews.Count; i++)
                {
                    object[] spreadView = (object[])this.childViews[i];
                    for (int j = 0; j < spreadView.Length; j++)
                    {
                        object obj = spreadView[j];
                        if ((obj is SpreadView))
                        {
                            ((SpreadView)obj).AutoAdvance = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when there is a focus target and that target, treated as a Control, is
        /// visible.
        /// </summary>
        internal bool IsEditorVisible()
        {
            return this.FocusTarget != null && ((Control)this.FocusTarget).Visible;
        }

        /// <summary>
        /// Disposes each non-null cached font and then drops the array. A second call finds null
        /// and does nothing.
        /// </summary>
        private void DisposeCachedFonts()
        {
            if (this.cachedFonts != null)
            {
                Font[] fontArray = this.cachedFonts;
                for (int i = 0; i < fontArray.Length; i++)
                {
                    Font font = fontArray[i];
                    if (font != null)
                    {
                        font.Dispose();
                    }
                }
            }

            this.cachedFonts = null;
        }

        /// <summary>
        /// Copies the editor's IME mode to the spread control only when automatic IME handling is
        /// on, an editor and a sheet exist, and the control's effective mode is not NoControl. The
        /// editor's mode also must not be Disable, NoControl or -1, which is Inherit in the ImeMode
        /// enumeration.
        /// </summary>
        private void SyncImeMode()
        {
            SheetView sheetView = null;
            if (this.autoImeEnabled && this.editorControl != null)
            {
                sheetView = this.GetSheetView();
                if (sheetView != null)
                {
                    if (this.editorControl.ImeMode != ImeMode.Disable && this.editorControl.ImeMode != ImeMode.NoControl && (int)this.editorControl.ImeMode != -1 && this.spreadControl.GetEffectiveImeMode() != ImeMode.NoControl)
                    {
                        this.spreadControl.ApplyImeMode(this.editorControl.ImeMode);
                    }
                }
            }
        }

        /// <summary>
        /// Reads and writes go straight to the owner, so every view of the same owner shares one
        /// active cell note.
        /// </summary>
        private DrawingSpace.Internal.CellNote activeCellNote
        {
            get { return this.Owner.ActiveCellNote; }
            set { this.Owner.ActiveCellNote = value; }
        }

        /// <summary>
        /// Returns the view's own region object itself, so callers that change it change the view's
        /// region.
        /// </summary>
        internal Region GrayRegion
        {
            get { return this.VisibleRegion; }
        }
    }
}
