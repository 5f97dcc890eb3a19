/*
 * Builds and restores the settings of a SpreadView. The serialization constructor reads named
 * values that GetObjectData writes, always under version 4. Keys added in later versions are read
 * only when the stored version is high enough, so both methods must keep the same key names and
 * value types. InitializeDefaults gives a freshly built view its default settings, builds the
 * input and action maps, and creates the sheet collection with its change handlers. The rest of
 * the file holds thin property wrappers, type-checked helpers that forward work to a chart
 * element, cursor loading from embedded resources, and handlers that end mouse operations still in
 * progress and keep the active row in step with a bound data source.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{    
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {

        #region region_ISerializable
        //      **************
        //      ISerializable
        //      **************
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadView(SerializationInfo info, StreamingContext context)
            : this((RalraNo)null)
        {
            // Any failure while reading is rethrown as an ArgumentException and then swallowed by
            // the outer catch. Reading therefore stops at the first missing or mistyped key, and
            // every field after it keeps the value it already had. The instance count and cursor
            // loading after the try still run.
            try
            {
                try
                {
                    // Each gate below compares against this number. For example, a stream of
                    // version 2 reads the drag-fill group (needs > 0) and autoImeMode (needs > 1),
                    // but skips the scroll modes (needs > 2) and the auto-advance group (needs >
                    // 3).
                    int i = info.GetInt32("SpreadView_saveVersion");
                    //
                    // restore view port infos
                    //
                    SpreadViewportInfo[] viewportInfo;
                    viewportInfo = (SpreadViewportInfo[])info.GetValue("viewportInfo", typeof(SpreadViewportInfo[]));
                    //
                    // restore sheet views
                    //
                    SheetView[] savedSheets;
                    savedSheets = (SheetView[])info.GetValue("sheetViews", typeof(SheetView[]));
                    // The collection is built anew and then filled with the saved sheets. Its
                    // change handlers are attached only near the end of the try, so this AddRange
                    // does not reach them.
                    sheetViews = new SheetViewCollection(spreadControl, this);
                    sheetViews.AddRange(savedSheets);

                    sharedState = new Hashtable();
                    // activeSheet is the property at the end of this file. For a top-level view
                    // that has a control and a workbook, the restored index goes into the workbook
                    // rather than the field.
                    activeSheet = info.GetInt32("activeSheet");
                    leftTab = info.GetInt32("leftTab");
                    horizontalScrollBarPolicy = (ScrollBarPolicy)info.GetValue("horizontalScrollBarPolicy", typeof(ScrollBarPolicy));
                    scrollBarPolicy = (ScrollBarPolicy)info.GetValue("verticalScrollBarPolicy", typeof(ScrollBarPolicy));
                    trackPolicy = (ScrollBarTrackPolicy)info.GetValue("scrollBarTrackPolicy", typeof(ScrollBarTrackPolicy));

                    // restore scrollbars
                    HorizontalScrollBar = (SpreadHScrollBar)info.GetValue("horizontalScrollBar", typeof(SpreadHScrollBar));
                    VerticalScrollBar = (SpreadVScrollBar)info.GetValue("verticalScrollBar", typeof(SpreadVScrollBar));
                    // Scroll modes exist only from version 3 on; older streams leave both fields
                    // unchanged.
                    if (i > 2)
                    {
                        verticalScrollMode = (VerticalScrollMode)info.GetValue("VerticalScrollbarMode", typeof(VerticalScrollMode));
                        horizontalScrollMode = (HorizontalScrollMode)info.GetValue("HorizontalScrollbarMode", typeof(HorizontalScrollMode));
                    }
                    scrollTip = (ScrollTipPolicy)info.GetValue("scrollTipPolicy", typeof(ScrollTipPolicy));
                    scrollBarMaxAlign = (bool)info.GetValue("scrollBarMaxAlign", typeof(bool));
                    clampToColumnCount = (bool)info.GetValue("scrollBarShowMax", typeof(bool));
                    tabPlacement = (TabStripPlacement)info.GetValue("tabStripPlacement", typeof(TabStripPlacement));
                    tabStripPolicy = (TabStripPolicy)info.GetValue("tabStripPolicy", typeof(TabStripPolicy));
                    // Values above 1 are taken as percentages: a stored 50 becomes 0.5, and a
                    // stored 0.5 stays 0.5. The result lands in printScale, which GetObjectData
                    // writes back under this key when there is no control.
                    double ratio = info.GetDouble("tabStripRatio");
                    printScale = ratio <= 1 ? ratio : (ratio / 100);

                    columnSplitBoxPolicy = (SplitBoxPolicy)info.GetValue("columnSplitBoxPolicy", typeof(SplitBoxPolicy));
                    columnSplitBoxAlignment = (SplitBoxAlignment)info.GetValue("columnSplitBoxAlignment", typeof(SplitBoxAlignment));
                    splitBoxPolicy = (SplitBoxPolicy)info.GetValue("rowSplitBoxPolicy", typeof(SplitBoxPolicy));
                    splitBoxAlignment = (SplitBoxAlignment)info.GetValue("rowSplitBoxAlignment", typeof(SplitBoxAlignment));
                    NormalInputMap = (InputMap)info.GetValue("inputMapWhenFocusNormal", typeof(InputMap));
                    NormalAncestorInputMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusNormal", typeof(InputMap));
                    ReadOnlyInputMap = (InputMap)info.GetValue("inputMapWhenFocusReadOnly", typeof(InputMap));
                    ReadOnlyAncestorInputMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusReadOnly", typeof(InputMap));
                    RowModeInputMap = (InputMap)info.GetValue("inputMapWhenFocusRowMode", typeof(InputMap));
                    RowModeAncestorInputMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusRowMode", typeof(InputMap));
                    FooterKeyMap = (InputMap)info.GetValue("inputMapWhenFocusSingleSelect", typeof(InputMap));
                    CornerKeyMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusSingleSelect", typeof(InputMap));
                    MultiSelectInputMap = (InputMap)info.GetValue("inputMapWhenFocusMultiSelect", typeof(InputMap));
                    MultiSelectAncestorInputMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusMultiSelect", typeof(InputMap));
                    ExtendedSelectInputMap = (InputMap)info.GetValue("inputMapWhenFocusExtendedSelect", typeof(InputMap));
                    ExtendedSelectAncestorInputMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusExtendedSelect", typeof(InputMap));
                    ShapeFocusInputMap = (InputMap)info.GetValue("inputMapWhenShapeHasFocus", typeof(InputMap));

                    ChildFocusInputMap = (InputMap)info.GetValue("inputMapWhenChildHasFocus", typeof(InputMap));
                    // The overflow setting goes through SetCellOverflow, while GetObjectData
                    // writes the allowCellOverflow field under the same key.
                    SetCellOverflow(info.GetBoolean("allowCellOverflow"));
                    allowEditOverflow = info.GetBoolean("allowEditOverflow");

                    // This is the version 1 group. Some keys feed fields with other names, the
                    // same pairing GetObjectData uses: "DragFillDataOnly" fills dragFillIsReverse,
                    // and "ShowCellErrors" fills suppressNoteText.
                    if (i > 0)
                    {
                        dragFillMode = (DragFillMode)info.GetValue("RangeDragFillMode", typeof(DragFillMode));
                        customFillSeries = (CustomFillSeriesList)info.GetValue("CustomFillSeriesList", typeof(CustomFillSeriesList));
                        dragFillIsReverse = info.GetBoolean("DragFillDataOnly");
                        cellSpanPolicy = (CellSpanSelectionPolicy)info.GetValue("CellSpanSelectionPolicy", typeof(CellSpanSelectionPolicy));
                        showRowErrors = info.GetBoolean("ShowRowErrors");
                        suppressNoteText = info.GetBoolean("ShowCellErrors");
                        scaleMode = (ScaleMode)info.GetValue("SpreadScaleMode", typeof(ScaleMode));
                    }

                    // Streams before version 2 have no IME key, so the setting falls back to true.
                    if (i > 1)
                        autoImeEnabled = info.GetBoolean("autoImeMode");
                    else autoImeEnabled = true;

                    allowDragDrop = info.GetBoolean("allowDragDrop");
                    allowDragFill = info.GetBoolean("allowDragFill");
                    dragFillArmed = info.GetBoolean("enableDragFillMenu");
                    allowUserFormulas = info.GetBoolean("allowUserFormulas");
                    autoClipboard = info.GetBoolean("autoClipboard");
                    borderCollapseMode = (BorderCollapse)info.GetValue("borderCollapse", typeof(BorderCollapse));
                    drawModes = (ButtonDrawModes)info.GetValue("buttonDrawMode", typeof(ButtonDrawModes));
                    showNoteIndicators = info.GetBoolean("cellNoteIndicatorVisible");
                    clipboardOptions = (ClipboardOptions)info.GetValue("clipboardOptions", typeof(ClipboardOptions));
                    editModePermanent = info.GetBoolean("editModePermanent");
                    isSelectAllOnEdit = info.GetBoolean("editModeReplace");
                    // The keys moveActiveOnFocus and retainSelBlock pair with allowRowResize and
                    // allowColumnResize here and in GetObjectData. Renaming either side breaks
                    // round-tripping.
                    allowRowResize = info.GetBoolean("moveActiveOnFocus");
                    allowColumnResize = info.GetBoolean("retainSelBlock");
                    blockOptions = (SelectionBlockOptions)info.GetValue("selectBlockOptions", typeof(SelectionBlockOptions));
                    // This is the version 4 group, the newest one GetObjectData writes.
                    if (i > 3)
                    {
                        autoAdvanceFlag = info.GetBoolean("_autoAdvance");
                        this.isVirtualRowMode = info.GetBoolean("allowCellContentFloat");
                        autoFitColumnOptions = (PreferredSizeColumnOptions)info.GetValue("_autofitColumnOptions", typeof(PreferredSizeColumnOptions));
                        autoFitRowOptions = (PreferredSizeRowOptions)info.GetValue("_autofitRowOptions", typeof(PreferredSizeRowOptions));
                    }

                    // These keys have no version gate, so an inner catch absorbs their absence.
                    // All of them share one try, so a missing visualStyles key also skips the rest
                    // of this block, including allowUndo, allowSheetMove, TabStripInsertTab and
                    // ClipboardPasteToFill.
                    try
                    {
                        defaultVisualStyles = (VisualStyles)info.GetValue("visualStyles", typeof(VisualStyles));
                        suspendAnimations = false;
                        allowUndo = info.GetBoolean("allowUndo");
                        allowSheetMove = info.GetBoolean("allowSheetMove");
                        allowColumnDrag = info.GetBoolean("TabStripInsertTab");
                        clipboardPasteToFill = info.GetBoolean("ClipboardPasteToFill");
                    }
                    catch (System.Exception) // not in old version
                    {
                    }

                    // The text tip keys are not gated and sit outside the inner try. A stream
                    // without them ends reading here through the outer catch.
                    textTipPolicy = (TextTipPolicy)info.GetValue("textTip", typeof(TextTipPolicy));
                    tipDelayMs = info.GetInt32("textTipDelay");
                    tipAppearance.Font = (Font)info.GetValue("textTipFont", typeof(Font));
                    tipAppearance.BackColor = (Color)info.GetValue("textTipBackColor", typeof(Color));
                    tipAppearance.ForeColor = (Color)info.GetValue("textTipForeColor", typeof(Color));

                    // attach event handler
                    this.sheetViews.Changing += new CollectionChangeEventHandler(HandleSheetViewsRemovedOrCleared);
                    // Handlers are attached only once every saved sheet is in the collection. This
                    // mirrors InitializeDefaults when events are not suppressed.
                    this.sheetViews.Changed += new CollectionChangeEventHandler(HandleSheetViewCollectionChanged);        

                    // These sizes and step counts are not stored in the stream. They take the same
                    // values InitializeDefaults gives them.
                    horizontalScrollBarHeightSetting = verticalScrollBarWidthSetting = -1;
                    verticalScrollSteps = 1;
                    horizontalScrollSteps = 1;

                    // This key is read last, so it is the first value lost when any earlier key
                    // fails.
                    allowRowMoveDataAllowAddNew = (bool)info.GetValue(
                        "allowRowMoveDataAllowAddNew", typeof(bool));
                }
                catch (Exception ex)
                {
                    throw new ArgumentException(ex.Message);
                }
            }
            catch (ArgumentException)
            {
            }

            // The shared instance counter is updated under a lock on SelectedDrawingObject. Only
            // the call that raises it to 1 loads cursors, and LoadCursors also skips any cursor
            // already present.
            lock (SelectedDrawingObject)
            {
                instanceCount++;
                if (instanceCount == 1)
                {
                    LoadCursors();
                }
            }
        }

        /// <summary>
        /// The reader looks keys up by name, so the order of these AddValue calls does not matter.
        /// Only the names and value types must match what the serialization constructor reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Because the version is always 4, a stream written here passes every version gate in
            // the constructor.
            info.AddValue("SpreadView_saveVersion", 4);
            //
            // save viewport information 
            //
            SpreadViewportInfo[] viewportInfo = new SpreadViewportInfo[sharedState.Count];
            // The array is sized from the sharedState count and filled with its values. A
            // Hashtable gives no fixed order for them.
            sharedState.Values.CopyTo(viewportInfo, 0);
            info.AddValue("viewportInfo", viewportInfo);
            //
            // save sheet views
            //
            SheetView[] savedSheets = new SheetView[this.sheetViews.Count];
            this.sheetViews.CopyTo(savedSheets, 0);
            info.AddValue("sheetViews", savedSheets);

            info.AddValue("activeSheet", activeSheet);
            info.AddValue("leftTab", leftTab);
            info.AddValue("horizontalScrollBarPolicy", this.horizontalScrollBarPolicy);
            info.AddValue("verticalScrollBarPolicy", this.scrollBarPolicy);
            info.AddValue("scrollBarTrackPolicy", this.trackPolicy);
            info.AddValue("VerticalScrollbarMode", this.verticalScrollMode);
            info.AddValue("HorizontalScrollbarMode", this.horizontalScrollMode);

            info.AddValue("scrollTipPolicy", this.scrollTip);
            info.AddValue("scrollBarMaxAlign", scrollBarMaxAlign);
            info.AddValue("scrollBarShowMax", this.clampToColumnCount);
            info.AddValue("tabStripPlacement", this.tabPlacement);
            info.AddValue("tabStripPolicy", this.tabStripPolicy);
            // With a control, the ratio comes from the workbook's SheetTabRatio, which
            // InitializeDefaults sets to 0.5. Without one, printScale is written, which the
            // constructor fills from this key.
            info.AddValue("tabStripRatio", spreadControl == null ? printScale : ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).SheetTabRatio);

            info.AddValue("columnSplitBoxPolicy", this.columnSplitBoxPolicy);
            info.AddValue("columnSplitBoxAlignment", this.columnSplitBoxAlignment);
            info.AddValue("rowSplitBoxPolicy", this.splitBoxPolicy);
            info.AddValue("rowSplitBoxAlignment", this.splitBoxAlignment);
            info.AddValue("inputMapWhenFocusNormal", this.NormalInputMap);
            info.AddValue("inputMapWhenAncestorOfFocusNormal", this.NormalAncestorInputMap);
            info.AddValue("inputMapWhenFocusReadOnly", this.ReadOnlyInputMap);
            info.AddValue("inputMapWhenAncestorOfFocusReadOnly", this.ReadOnlyAncestorInputMap);
            info.AddValue("inputMapWhenFocusRowMode", this.RowModeInputMap);
            info.AddValue("inputMapWhenAncestorOfFocusRowMode", this.RowModeAncestorInputMap);
            info.AddValue("inputMapWhenFocusSingleSelect", this.FooterKeyMap);
            info.AddValue("inputMapWhenAncestorOfFocusSingleSelect", this.CornerKeyMap);
            info.AddValue("inputMapWhenFocusMultiSelect", this.MultiSelectInputMap);
            info.AddValue("inputMapWhenAncestorOfFocusMultiSelect", this.MultiSelectAncestorInputMap);
            info.AddValue("inputMapWhenFocusExtendedSelect", this.ExtendedSelectInputMap);
            info.AddValue("inputMapWhenAncestorOfFocusExtendedSelect", this.ExtendedSelectAncestorInputMap);
            info.AddValue("inputMapWhenShapeHasFocus", this.ShapeFocusInputMap);
            info.AddValue("inputMapWhenChildHasFocus", this.ChildFocusInputMap);
            info.AddValue("allowCellOverflow", this.allowCellOverflow);
            info.AddValue("allowEditOverflow", this.allowEditOverflow);
            info.AddValue("RangeDragFillMode", this.dragFillMode);
            info.AddValue("CustomFillSeriesList", this.customFillSeries);
            info.AddValue("DragFillDataOnly", this.dragFillIsReverse);
            info.AddValue("CellSpanSelectionPolicy", this.cellSpanPolicy);
            info.AddValue("SpreadScaleMode", this.SpreadScaleMode);
            info.AddValue("ShowCellErrors", this.ShowCellErrors);
            info.AddValue("ShowOutline", this.ShowOutline);
            info.AddValue("ShowRowErrors", this.ShowRowErrors);

            info.AddValue("allowDragDrop", this.allowDragDrop);
            info.AddValue("allowDragFill", this.allowDragFill);
            info.AddValue("enableDragFillMenu", this.dragFillArmed);
            info.AddValue("allowUserFormulas", this.allowUserFormulas);
            info.AddValue("autoClipboard", this.autoClipboard);
            info.AddValue("borderCollapse", this.borderCollapseMode);
            info.AddValue("buttonDrawMode", this.drawModes);
            info.AddValue("cellNoteIndicatorVisible", this.showNoteIndicators);
            info.AddValue("clipboardOptions", this.clipboardOptions);
            info.AddValue("editModePermanent", this.editModePermanent);
            info.AddValue("editModeReplace", this.isSelectAllOnEdit);
            info.AddValue("moveActiveOnFocus", this.allowRowResize);
            info.AddValue("retainSelBlock", this.allowColumnResize);
            info.AddValue("selectBlockOptions", this.blockOptions);
            info.AddValue("visualStyles", defaultVisualStyles);
            info.AddValue("autoImeMode", autoImeEnabled);

            info.AddValue("textTip", textTipPolicy);
            info.AddValue("textTipDelay", tipDelayMs);
            info.AddValue("textTipFont", tipAppearance.Font);
            info.AddValue("textTipBackColor", tipAppearance.BackColor);
            info.AddValue("textTipForeColor", tipAppearance.ForeColor);

            info.AddValue("suspendAnimations", false);
            info.AddValue("allowUndo", this.allowUndo);
            info.AddValue("allowSheetMove", this.allowSheetMove);
            info.AddValue("TabStripInsertTab", allowColumnDrag);
            info.AddValue("ClipboardPasteToFill", clipboardPasteToFill);

            // Scroll bars are written from the backing fields horizontalScrollBars and
            // verticalScrollBars. The constructor reads them back through the HorizontalScrollBar
            // and VerticalScrollBar properties.
            info.AddValue("horizontalScrollBar", this.horizontalScrollBars);
            info.AddValue("verticalScrollBar", verticalScrollBars);

            info.AddValue("allowRowMoveDataAllowAddNew", allowRowMoveDataAllowAddNew);
            info.AddValue("_autoAdvance", autoAdvanceFlag);
            info.AddValue("allowCellContentFloat", this.isVirtualRowMode);
            info.AddValue("_autofitColumnOptions", this.autoFitColumnOptions);
            info.AddValue("_autofitRowOptions", this.autoFitRowOptions);
        }
        #endregion
        
        #region region_sythesize_constructor

        /// <summary>
        /// Builds all fourteen input maps that GetObjectData saves. The Excel-shortcut flag is
        /// false when there is no control. includeAll reaches only the first two builders, and the
        /// child-focus map is built without the flag.
        /// </summary>
        internal void InitializeInputMaps(bool includeAll = true)
        {
            bool excelShortcuts = spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts;
            NormalInputMap = CreateBaseInputMap(excelShortcuts, includeAll);
            NormalAncestorInputMap = CreateSheetInputMap(excelShortcuts, includeAll);
            ReadOnlyInputMap = CreateCellInputMap(excelShortcuts);
            ReadOnlyAncestorInputMap = CreateCellRangeInputMap(excelShortcuts);
            RowModeInputMap = CreateRowInputMap(excelShortcuts);
            RowModeAncestorInputMap = CreateRowRangeInputMap(excelShortcuts);
            FooterKeyMap = CreateColumnInputMap(excelShortcuts);
            CornerKeyMap = CreateColumnRangeInputMap(excelShortcuts);
            MultiSelectInputMap = CreatePageInputMap(excelShortcuts);
            MultiSelectAncestorInputMap = CreatePageRangeInputMap(excelShortcuts);
            ExtendedSelectInputMap = CreateItemInputMap(excelShortcuts);
            ExtendedSelectAncestorInputMap = CreateItemRangeInputMap(excelShortcuts);
            ShapeFocusInputMap = CreateShapeInputMap(excelShortcuts);
            ChildFocusInputMap = CreateChildFocusInputMap();
        }

        /// <summary>
        /// Gives a new view its defaults. Order matters: the input maps exist before the action
        /// map, and the sheet collection is created before its handlers, the AutoFilterPopup and
        /// the registry check.
        /// </summary>
        private void InitializeDefaults(bool suppressEvents)
        {
            this.defaultNoteRenderer = new DefaultNoteIndicatorRenderer();
            this.errorIconRenderer = new DefaultErrorIconRenderer();

            // Scroll bars are left null and are not created here.
            this.horizontalScrollBars = null;
            this.verticalScrollBars = null;
            this.verticalScrollMode = default(VerticalScrollMode);
            this.horizontalScrollMode = default(HorizontalScrollMode);

            this.focusIndicatorRenderer = defaultFocusIndicatorRenderer;
            // The fallback and spare focus renderers are two separate instances, both built with
            // the argument 2.
            this.fallbackFocusIndicatorRenderer = new DefaultFocusIndicatorRenderer(2);
            this.spareFocusIndicatorRenderer = new DefaultFocusIndicatorRenderer(2);

            sharedState = new Hashtable();
            horizontalScrollBarPolicy = ScrollBarPolicy.Always;
            scrollBarPolicy = ScrollBarPolicy.Always;
            trackPolicy = ScrollBarTrackPolicy.Off;
            scrollTip = ScrollTipPolicy.Off;
            scrollBarMaxAlign = true;
            clampToColumnCount = true;
            anchorCell = RowCol.Both;
            tabPlacement = TabStripPlacement.WithHorizontalScrollBar;
            tabStripPolicy = TabStripPolicy.AsNeeded;
            // The tab ratio lives on the workbook only when a control exists. Without one, nothing
            // is set here, and GetObjectData then writes printScale instead.
            if ((object)spreadControl != null)
            {
                ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).SheetTabRatio = 0.5;
            }
            columnSplitBoxPolicy = SplitBoxPolicy.Always;
            columnSplitBoxAlignment = SplitBoxAlignment.Leading;
            splitBoxPolicy = SplitBoxPolicy.Always;
            splitBoxAlignment = SplitBoxAlignment.Leading;
            InitializeInputMaps(true);

            // richClipboard is true when there is no control or the control's RichClipboard
            // feature is off. It goes into the action map together with the Excel-shortcut flag.
            bool richClipboard = (spreadControl == null || !spreadControl.Features.RichClipboard);
            bool excelShortcuts = (spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts);
            actionMap = CreateDefaultActionMap(excelShortcuts, richClipboard);

            SetCellOverflow(false);
            allowEditOverflow = false;
            dragFillMode = DragFillMode.ControlCopy;
            cellSpanPolicy = CellSpanSelectionPolicy.Default;
            customFillSeries = new CustomFillSeriesList(this);
            dragFillIsReverse = false;
            allowDragDrop = false;
            allowDragFill = false;
            dragFillArmed = true;
            activeDragFill = null;
            allowUserFormulas = false;
            autoClipboard = true;
            borderCollapseMode = BorderCollapse.Separate;
            drawModes = ButtonDrawModes.Always;
            showNoteIndicators = true;
            clipboardOptions = ClipboardOptions.AllHeaders;
            editModePermanent = false;
            isSelectAllOnEdit = false;
            allowRowResize = true;
            allowColumnResize = true;
            // All four selection block kinds are enabled by default.
            blockOptions = SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;
            defaultVisualStyles = VisualStyles.Auto;
            suspendAnimations = false;
            allowColumnDrag = true;
            clipboardPasteToFill = false;
            textTipPolicy = TextTipPolicy.Off;
            // The text tip waits 500 before showing, and uses the platform default font and the
            // system info colors.
            tipDelayMs = 500;
            tipAppearance.Font = Control.DefaultFont;
            tipAppearance.BackColor = SystemColors.Info;
            tipAppearance.ForeColor = SystemColors.InfoText;

            // These counters, zoom and span values all start at 1 rather than 0.
            dragLimitRow = 1;
            activeFocusIndex = 1;
            horizontalZoom = 1;
            selectionColumnCount = 1;
            columnSelectionRowSpan = 1;
            columnSelectionColumnSpan = 1;
            selectionRowSpan = 1;
            selectionColumnSpan = 1;

            pressedButton = TabStripButton.None;

            // initialize sheets
            this.sheetViews = new SheetViewCollection(spreadControl, this);
            // With suppressEvents true, the collection exists but has no change handlers, and
            // AttachSheetViewModels is not called.
            if (!suppressEvents)
            {
                if( this.TitleInfo != null )
                    titleInfo.Changed += new PropertyChangedHandler(OnViewPropertyChanged);
                this.sheetViews.Changing += new CollectionChangeEventHandler(HandleSheetViewsRemovedOrCleared);
                this.sheetViews.Changed += new CollectionChangeEventHandler(HandleSheetViewCollectionChanged);
                AttachSheetViewModels();
            }
            InputState = new AutoFilterPopup(this);

            // The first view to reach here becomes the root workbook's cell type registry. A
            // registry that is already set is kept.
            if (GetRootWorkbook().CellTypeRegistry == null)
                GetRootWorkbook().CellTypeRegistry = this;

            // These values match those the serialization constructor sets after reading its
            // stream.
            horizontalScrollBarHeightSetting = verticalScrollBarWidthSetting = -1;
            verticalScrollSteps = 1;
            horizontalScrollSteps = 1;
            autoClipboard = true;
            ResetLayoutSuspension();

            this.allowColumnMove = this.columnGroupBar = false;
            this.allowRowMove = this.columnIndicatorActive = false;
            this.drawMoveMarkers = true;
            this.clickedViewColumn = this.anchorRow = -1;
            this.columnSpanSelectionEnabled = this.isExtendingSelection = false;
            this.columnViewportCount = this.columnPaneWidth = 1;

            this.allowUndo = true;
            IsMouseTracking = false;
            allowSheetMove = false;
            fillRenderer = new ScrollingContentRenderer(this);

            Skin = null;

            // Version 4 settings start off, with both autofit options excluding spans.
            autoAdvanceFlag = false;
            autoFitColumnOptions = PreferredSizeColumnOptions.ExcludeSpans;
            autoFitRowOptions = PreferredSizeRowOptions.ExcludeSpans;
        }
        #endregion

        #region Moving related

        /// <summary>
        /// The property is backed by dragFillIsReverse and saved under the key "DragFillDataOnly".
        /// </summary>
        [DefaultValue(false)]
        public bool DragFillDataOnly
        {
            get
            {
                return this.dragFillIsReverse;
            }
            set
            {
                this.dragFillIsReverse = value;
            }
        }

        /// <summary>
        /// Column and row move flags are plain field wrappers and are not written by GetObjectData.
        /// InitializeDefaults sets both to false.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowColumnMove
        {
            get
            {
                return this.allowColumnMove;
            }
            set
            {
                this.allowColumnMove = value;
            }
        }

        [DefaultValue(false)]
        public bool AllowRowMove
        {
            get
            {
                return this.allowRowMove;
            }
            set
            {
                this.allowRowMove = value;
            }
        }

        /// <summary>
        /// The property is backed by drawMoveMarkers, which InitializeDefaults sets to true. It is
        /// not serialized.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowDragBandOnMoving
        {
            get
            {
                return this.drawMoveMarkers;
            }
            set
            {
                this.drawMoveMarkers = value;
            }
        }

        /// <summary>
        /// The setter writes only when the value differs and raises nothing either way. The value
        /// is saved under its own key and read last by the serialization constructor.
        /// </summary>
        public bool AllowRowMoveDataAllowAddNew
        {
            get
            {
                return this.allowRowMoveDataAllowAddNew;
            }
            set
            {
                if (value != this.allowRowMoveDataAllowAddNew)
                {
                    this.allowRowMoveDataAllowAddNew = value;
                }
            }
        }

        /// <summary>
        /// The property is backed by columnSpanSelectionEnabled, false by default, and it is not
        /// serialized.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowColumnMoveMultiple
        {
            get
            {
                return this.columnSpanSelectionEnabled;
            }
            set
            {
                this.columnSpanSelectionEnabled = value;
            }
        }

        /// <summary>
        /// The property is backed by isExtendingSelection, false by default, and it is not
        /// serialized.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowRowMoveMultiple
        {
            get
            {
                return this.isExtendingSelection;
            }
            set
            {
                this.isExtendingSelection = value;
            }
        }

        #endregion

        #region chart Support
        /// <summary>
        /// This is the type test the chart helpers share. The is test already yields false for
        /// null.
        /// </summary>
        static bool IsSpreadChart(object obj)
        {
            return (obj != null && obj is FarPoint.Win.Spread.Chart.SpreadChart);
        }

        /// <summary>
        /// The chart's context menu is closed only when the object is a SpreadChart and the menu is
        /// showing. For any other object the call does nothing.
        /// </summary>
        void CloseChartContextMenu(object obj)
        {
            if (IsSpreadChart(obj))
            {
                FarPoint.Win.Spread.Chart.SpreadChart tmpChart = (FarPoint.Win.Spread.Chart.SpreadChart)obj;
                if (tmpChart.ContextMenuStrip != null && tmpChart.ContextMenuStrip.Visible)
                    tmpChart.ContextMenuStrip.Close();
            }
        }

        /// <summary>
        /// The parameter's static type is ElementWindowless, so the cast goes through object. The
        /// helper clears the chart's selected object and then asks the chart to update its
        /// selection display.
        /// </summary>
        void ClearChartSelection(ElementWindowless obj)
        {
            if (IsSpreadChart(obj))
            {
                FarPoint.Win.Spread.Chart.SpreadChart tmpChart = (FarPoint.Win.Spread.Chart.SpreadChart)(object)obj;
                tmpChart.SelectedObject = null;
                tmpChart.UpdateSelection();
            }
        }

        /// <summary>
        /// The call does nothing unless the object is a SpreadChart; for a chart it calls
        /// ChartGotFocus.
        /// </summary>
        void RefreshChartShape(object obj)
        {
            if (IsSpreadChart(obj))
            {
                FarPoint.Win.Spread.Chart.SpreadChart tmpChart = (FarPoint.Win.Spread.Chart.SpreadChart)obj;
                tmpChart.ChartGotFocus();
            }
        }

        /// <summary>
        /// Key down goes to the chart's own handler only for a SpreadChart. Other objects get no
        /// forwarding.
        /// </summary>
        void ForwardChartKeyDown(object obj, KeyEventArgs evArg)
        {
            if (IsSpreadChart(obj))
            {
                FarPoint.Win.Spread.Chart.SpreadChart tmpChart = (FarPoint.Win.Spread.Chart.SpreadChart)obj;
                tmpChart.OnKeyDown(evArg);
            } 
        }

        /// <summary>
        /// Key up goes to the chart's own handler only for a SpreadChart. Other objects get no
        /// forwarding.
        /// </summary>
        void ForwardChartKeyUp(object obj, KeyEventArgs evArg)
        {
            if (IsSpreadChart(obj))
            {
                FarPoint.Win.Spread.Chart.SpreadChart tmpChart = (FarPoint.Win.Spread.Chart.SpreadChart)obj;
                tmpChart.OnKeyUp(evArg);
            } 
        }

        /// <summary>
        /// This tests ChartShape rather than SpreadChart, and returns null for anything that is not
        /// a ChartShape.
        /// </summary>
        object GetChartSelectedObject(object obj)
        {
            if (obj != null && obj is FarPoint.Win.Spread.Chart.ChartShape)
            {
                FarPoint.Win.Spread.Chart.ChartShape tmpChart = (FarPoint.Win.Spread.Chart.ChartShape)obj;
                return tmpChart.SelectedObject;
            }
            return null;
        }

        /// <summary>
        /// For a non-chart the result is false, meaning the key is not handled here.
        /// </summary>
        bool ProcessChartDialogKey(object obj, System.Windows.Forms.Keys keyData)
        {
            if (IsSpreadChart(obj))
            {
                FarPoint.Win.Spread.Chart.SpreadChart tmpChart = (FarPoint.Win.Spread.Chart.SpreadChart)obj;
                return tmpChart.ProcessDialogKey(keyData);
            }
            return false;
        }

        /// <summary>
        /// The result is true only for a SpreadChart whose IsExportComplete flag is set.
        /// </summary>
        bool IsChartActive(object obj)
        {
            return (IsSpreadChart(obj) && ((FarPoint.Win.Spread.Chart.SpreadChart)obj).IsExportComplete);
        }

        /// <summary>
        /// Mouse down is forwarded, with Owner, only when one of the four selection flags is set. A
        /// true result tells the caller the event was taken by the chart.
        /// </summary>
        bool TryHandleChartMouse(object obj, System.Windows.Forms.MouseEventArgs evArg)
        {
            if (IsSpreadChart(obj))
            {
                FarPoint.Win.Spread.Chart.SpreadChart tmpChart = (FarPoint.Win.Spread.Chart.SpreadChart)obj;
                if (tmpChart.ClearSelection || tmpChart.ModifySelection || tmpChart.ToggleSelection || tmpChart.ReplaceSelection)
                {    
                    tmpChart.DoMouseDown(Owner, evArg);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The result is true only for a ChartShape that reports the mouse has entered it. A null
        /// element yields false.
        /// </summary>
        bool IsChartShapeHit(ElementWindowless element)
        {
            bool result = (element != null && (object)element is FarPoint.Win.Spread.Chart.ChartShape);
            if (result)
                result = ((FarPoint.Win.Spread.Chart.ChartShape)(object)element).IsMouseEntered();
            return result;
        }

        bool IsChartCaptured(object obj)
        {
            return (IsSpreadChart(obj) && ((FarPoint.Win.Spread.Chart.SpreadChart)obj).ChartCaptured);
        }

        /// <summary>
        /// The chart counts as busy when any of the four selection flags is set, or when it is
        /// captured. This is the TryHandleChartMouse test plus ChartCaptured.
        /// </summary>
        bool IsChartBusy(object obj)
        {
            if (IsSpreadChart(obj))
            {
                SpreadChart tmpChart = (SpreadChart)obj;
                return (tmpChart.ClearSelection || tmpChart.ModifySelection || tmpChart.ToggleSelection || tmpChart.ReplaceSelection || 
                    tmpChart.ChartCaptured);
            }
            return false;
        }

        /// <summary>
        /// The call does nothing unless the object is a SpreadChart; for a chart it schedules the
        /// tooltip to hide.
        /// </summary>
        void FinishChartAction(object obj)
        {
            if (IsSpreadChart(obj))
            {
                FarPoint.Win.Spread.Chart.SpreadChart tmpChart = (FarPoint.Win.Spread.Chart.SpreadChart)obj;
                tmpChart.ScheduleTooltipHide();
            }
        }

        #endregion

        #region cursor related
        #region CursorStore
        /// <summary>
        /// Static cursors are filled in lazily, one resource each. A cursor stays null when its
        /// load returns null, so a later call tries that cursor again.
        /// </summary>
        private static void LoadCursors()
        {
            if (spreadCursorDefault == null)
                spreadCursorDefault = LoadCursor("FarPoint.Win.Spread.SpreadResources.default.cur");
            if (DefaultCursorHolder == null)
                DefaultCursorHolder = LoadCursor("FarPoint.Win.Spread.SpreadResources.DragFill.cur");
            if (DragFillCursorHolder == null)
                DragFillCursorHolder = LoadCursor("FarPoint.Win.Spread.SpreadResources.DragFillSeries.cur");
            if (dragCursorProvider == null)
                dragCursorProvider = LoadCursor("FarPoint.Win.Spread.SpreadResources.DRAGMOVE.cur");
            if (spreadCursorColumn == null)
                spreadCursorColumn = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectColumn.cur");
            if (spreadCursorColumnFooter == null)
                spreadCursorColumnFooter = LoadCursor("FarPoint.Win.Spread.SpreadResources.Cursors.SelectColumnFooter.cur");
            if (spreadCursorRow == null)
                spreadCursorRow = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectRow.cur");
            if (spreadCursorRowRTL == null)
                spreadCursorRowRTL = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectRowRTL.cur");
            if (spreadCursorSelectAll == null)
                spreadCursorSelectAll = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectAll.cur");
            if (spreadCursorSelectAllRTL == null)
                spreadCursorSelectAllRTL = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectAllRTL.cur");
        }

        /// <summary>
        /// The cursor is read from an embedded resource by its full manifest name and converted by
        /// CursorLoader. The stream is then closed and disposed. The result wraps the cursor with
        /// its handle, or is null when the loader gives null.
        /// </summary>
        private static NativeCursor LoadCursor(string name)
        {
            System.Windows.Forms.Cursor rv;
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            rv = NativeMethods2.CursorLoader.LoadFromStream(stream);
            stream.Close(); stream.Dispose();
            return rv==null? null: new NativeCursor(rv, rv.Handle);
        }

        #endregion
        #endregion

        #region Event Handler
        private void OnSpreadSizeChanged(object sender, System.EventArgs e)
        {
            // The drag-fill origin is cleared before the sheet check, so it resets even when there
            // is no sheet.
            this.dragFillOrigin = System.Drawing.Point.Empty;
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
                return;
            // Note and drawing containers are sized to the whole client rectangle of the control,
            // each only if it exists.
            if ( sheetView.NotesContainer != null)
                sheetView.NotesContainer.SetBounds(spreadControl.ClientRectangle);
            if ( sheetView.DrawingContainer != null)
                sheetView.DrawingContainer.SetBounds(spreadControl.ClientRectangle);
            InvalidateDragFillMenu();
        }

        private void OnSpreadLayout(object sender, System.EventArgs e)
        {
            HideTextTip();
        }

        /// <summary>
        /// The first steps run on every call. After them, the else-if chain finishes at most one
        /// operation still in progress, in the order listed. For example, if IsResizing and
        /// columnSelecting are both set, only CommitRowResize runs.
        /// </summary>
        private void OnApplicationIdle(object sender, System.EventArgs e)
        {
            pendingClick = null;
            if (dragFillArmed && DragFillContextMenu != null)
            {
                DragFillContextMenu.Close();
                dragFillMenuOpen = false;
            }
            // Active row data is committed only when neither editor field holds a control.
            if (editorControl == null && activeEditorControl == null)
            {
                CommitActiveRowData(GetSheetView());
            }
            if (isMouseCaptured)
                EndSelectionDrag();
            // UpdateSplitBoxes(true) runs when a comment popup is visible and the active form is
            // neither the control's top-level form nor either popup.
            if ((commentPopup != null && commentPopup.Visible) || (secondaryCommentPopup != null && secondaryCommentPopup.Visible))
            {
                System.Windows.Forms.Form form = System.Windows.Forms.Form.ActiveForm;
                if (form != null && form != this.spreadControl.TopLevelControl && 
                    form != commentPopup && form != secondaryCommentPopup)  
                    UpdateSplitBoxes(true);
            }
            ClearAutoFillIndicator();
            if (IsResizing)
            {
                CommitRowResize();
            }
            else if (isMouseRangeSelecting)
            {
                InvalidateHoveredHeader();
                CommitSelectionChange();
            }
            else if (SkipFooterInvalidation)
            {
                StopColumnResizing();
            }
            else if (columnSelecting)
            {
                InvalidateHoveredHeader();
                StopColumnSelecting();
            }
            else if (cellSelecting)
            {
                StopCellSelecting();                    
            }
            else if (isDragDropActive)
            {
                StopDragDropping();
            }
            else if (isCellEditLocked)
            {
                StopDragFilling();
            }
            else if (isClipboardBusy)
            {
                StopTableResizing();
            }
            else if (isDraggingViewport)
            {
                EndResizeDrag();
            }
            else if (isDragging)
            {
                EndSplitDrag();
            }
            else if (isResizingRow)
            {
                EndTabSplitDrag();
            }
            else if (buttonPressed)
            {
                EndTabButtonPress();
            }
            else if (isInitialized2)
            {
                StopFormulaCellRangeResizing();
            }
            else if (IsMovingRange)
            {
                StopFormulaCellRangeMoving();
            }
            else if (IsFormulaInputActive)
            {
                FinishFormulaSelection();
            }
            else if (IsChartUpdating && this.chart != null)
            {
                ApplyChartIndicatorChanges();
            }
            else if (IsChartDragging && this.chart != null)
            {
                FinishChartIndicatorEdit();
            }
        }

        /// <summary>
        /// Layout is reset before invalidating, so the repaint it requests uses the fresh layout.
        /// </summary>
        private void OnRefreshTick(object sender, System.EventArgs e)
        {
            ResetLayout();
            Invalidate();
        }

        /// <summary>
        /// This exposes suppressPositionSync, the flag that SyncDataSourcePosition checks before
        /// doing anything.
        /// </summary>
        internal bool IgnorePosChange
        {
            get
            {
                return suppressPositionSync;
            }
        }

        /// <summary>
        /// The check compares exact types, so a subclass of DefaultSheetSelectionModel returns
        /// false and takes the partial-removal path.
        /// </summary>
        private bool IsDefaultSelectionModel2(ISheetSelectionModel selection)
        {
            return selection.GetType() == typeof(DefaultSheetSelectionModel);
        }
        /// <summary>
        /// Moves the active row to match the binding manager's position when the sheet's data model
        /// supports a data source and syncing is not suppressed.
        /// </summary>
        private void SyncDataSourcePosition(object sender, System.EventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet != null && sheet.DataModel is IDataSourceSupport && !suppressPositionSync)
            {
                IDataSourceSupport ds = (IDataSourceSupport)sheet.DataModel;
                // A model that also implements IDataSourceSupport1 can opt out through
                // IgnorePositionChange.
                if (!(sheet.DataModel is IDataSourceSupport1) || !((IDataSourceSupport1)sheet.DataModel).IgnorePositionChange)
                {
                    // A default selection model is cleared entirely. Any other model loses only
                    // the one-by-one block at the active cell.
                    if (IsDefaultSelectionModel2(sheet.SelectionModel))
                    {
                        sheet.SelectionModel.ClearSelection();
                    }
                    else
                    {
                        sheet.SelectionModel.RemoveSelection(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
                    }
                    ds = (IDataSourceSupport)sheet.DataModel;
                    // The position is mapped in two steps: data row to model row, then model row
                    // to view row. The result differs from the position whenever the view orders
                    // rows differently from the model.
                    int row = ds.GetModelRowFromDataRow(bindingManager.Position);
                    row = sheet.GetViewRowFromModelRow(row);

                    // positionSyncing is true only while the active row is set and the viewport is
                    // adjusted.
                    this.positionSyncing = true;
                    sheet.ActiveRowIndex = row;
                    int activePanel = GetActiveRowPaneIndex();
                    RowSegmentList panel = GetRowPane(activePanel, true);
                    if (panel != null)
                    {
                        // The viewport scrolls only when the row has no segment in the active row
                        // pane, so a row already in that pane does not move the view.
                        if (panel.GetSegment(row) == null)
                            SetViewportTopRow(activePanel, row, false);
                    }
                    this.positionSyncing = false;
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// A top-level view, one with no Parent, keeps its active sheet in the workbook. A nested
        /// view keeps it in its own field, as does a top-level view with no control or workbook.
        /// </summary>
        internal int activeSheet
        {
            get
            {
                // The serialization constructor and GetObjectData both go through this property,
                // so they use the workbook or the field, whichever applies at the time.
                if ((object)this.Parent == null && (object)this.spreadControl != null && (object)this.spreadControl.Workbook != null)
                    return ((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).ActiveSheetIndex;
                else return this.activeSheetIndex2;
            }
            set
            {
                if ((object)this.Parent == null && (object)this.spreadControl != null && (object)this.spreadControl.Workbook != null)
                {
                    ((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).ActiveSheetIndex = value;
                }
                else this.activeSheetIndex2 = value;
            }
        }

        /// <summary>
        /// Reset calls ResetState(true), which in turn calls ResetView with true for all three
        /// arguments.
        /// </summary>
        public void Reset()
        {
            ResetState(true);
        }

        internal void ResetState(bool canFireEvent)
        {
            ResetView(canFireEvent, true, true);
        }
        #endregion
    }
}
