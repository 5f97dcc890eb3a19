/*
 * Cuts or deletes the sheet's current selection through the clipboard. The cut path takes the
 * newest selection range, or the active cell when nothing is selected. It adjusts header
 * selections to the first view's clipboard options and grows a single cell to its span. It stops
 * early on any veto or protection lock. Otherwise it copies the range (with charts) before
 * clearing it. Around the clear it removes outline groups and keeps tables and the default Locked
 * flag, then refreshes filters, validation marks and views. The delete path resolves the range the
 * same way, copies it as text and clears it when protection allows. Both paths share
 * selectionModel, spreadViews and TableModel.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Chart;
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.Serialization;

    [ToolboxBitmap(typeof(SheetView), "SheetView.bmp"), DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.SheetViewCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), Serializable, Designer("GrapeCity.Win.Spread.Design.Surface.Core.SheetViewDesigner, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457"), ToolboxItem(false)]
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// These masks are static and writable, so a value assigned to any of them applies to every
        /// SheetView in the process.
        /// </summary>
        internal static GrapeCity.Spreadsheet.ManipulationOptions CellManipulationOptions = (GrapeCity.Spreadsheet.ManipulationOptions)8;
        internal static GrapeCity.Spreadsheet.ManipulationOptions CopyManipulationOptions = (GrapeCity.Spreadsheet.ManipulationOptions)256;
        internal static GrapeCity.Spreadsheet.ManipulationOptions SupportedManipulationOptions = (GrapeCity.Spreadsheet.ManipulationOptions)0x40000000;
        internal static GrapeCity.Spreadsheet.ManipulationOptions RowColumnManipulationOptions = (GrapeCity.Spreadsheet.ManipulationOptions)0x2000000;
        internal static GrapeCity.Spreadsheet.ManipulationOptions BaseManipulationOptions = (GrapeCity.Spreadsheet.ManipulationOptions)0x10000000;
        [NonSerialized]
        internal bool IsLoading;
        private const int RowFlag = 1;
        private const int ColumnFlag = 2;
        private const bool DefaultVisible = true;
        private const string DefaultSheetName = "Sheet";
        internal const string DataAreaDefaultName = "DataAreaDefault";
        internal bool skipStyleUpdate;
        internal bool SkipGridLineUpdate;
        private FarPoint.Win.Spread.Model.ISheetDataModel dataModel;
        private FarPoint.Win.Spread.Model.ISheetDataModel rowHeaderDataModel;
        private FarPoint.Win.Spread.Model.ISheetDataModel columnHeaderDataModel;
        private FarPoint.Win.Spread.Model.ISheetDataModel ColumnFooterDataModel2;
        private FarPoint.Win.Spread.Model.ISheetStyleModel rowHeaderStyleModel;
        private FarPoint.Win.Spread.Model.ISheetStyleModel columnHeaderStyleModel;
        private FarPoint.Win.Spread.Model.ISheetStyleModel columnFooterStyleModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel rowAxisModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel columnAxisModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel rowHeaderAxisModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel columnHeaderAxisModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel columnFooterAxisModel;
        private FarPoint.Win.Spread.Model.ISheetStyleModel styleModel;
        /// <summary>
        /// Holds the selection ranges; the cut and delete paths treat the range at the highest
        /// index as the current selection.
        /// </summary>
        private FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel;
        /// <summary>
        /// Lets a lone selected cell be widened to the merged block that covers it before a cut.
        /// </summary>
        private FarPoint.Win.Spread.Model.ISheetSpanModel spanModel;
        private FarPoint.Win.Spread.Model.ISheetSpanModel rowHeaderSpanModel;
        private FarPoint.Win.Spread.Model.ISheetSpanModel columnHeaderSpanModel;
        private ISparklineContainer sparklineContainer;
        private FarPoint.Win.Spread.Model.ISheetSpanModel columnFooterSpanModel;
        internal PreviewRowInfo PreviewRowData;
        internal bool isSyncingHeaders;
        private bool AllowTableCorner2;
        private SheetCorner sheetCorner;
        private FarPoint.Win.Spread.Model.ISheetDataModel SheetCornerDataModel2;
        private FarPoint.Win.Spread.Model.ISheetSpanModel SheetCornerSpanModel2;
        private FarPoint.Win.Spread.Model.ISheetStyleModel styleModel2;
        private bool suppressRowHeaderUpdates;
        private bool isLoading2;
        private bool isAxisSuspended;
        private bool isDataSuspended;
        private bool isRowHeaderColumnUpdating;
        private bool isColumnHeaderRowUpdating;
        private bool isRemovingHeaderColumns;
        private bool isRemovingHeaderRows;
        private int lastRowCount;
        private int lastColumnCount;
        private bool pendingRefresh;
        internal DataValidationNote dataValidationNote;
        private bool EnableDiagonalLine2;
        internal bool isUpdatingAxes;
        internal bool protectPending;
        internal bool defaultsLockPending;
        private int FrozenTrailingRowCount2;
        private int FrozenTrailingColumnCount2;
        private VisualStyles VisualStyleSetting;
        private Color NullBackColor2;
        private Color NullForeColor2;
        private Font NullFont2;
        private Font LockFont2;
        private Font SelectionFont2;
        private bool isFinalColumnMoveStep;
        private bool invalidateOnMove;
        private Color GrayAreaBackColor2;
        private Color SelectionBackColor2;
        private Color SelectionForeColor2;
        private SelectionStyles SelectionStyle2;
        private Color LockBackColor2;
        private Color LockForeColor2;
        private GridLine gridLine;
        private GridLine CornerVerticalGridLine;
        private GridLine FooterCornerHorizontalGridLine;
        private GridLine FooterCornerVerticalGridLine;
        private GridLine RowHeaderHorizontalGridLine2;
        private GridLine RowHeaderVerticalGridLine2;
        private GridLine ColumnHeaderHorizontalGridLine2;
        private GridLine ColumnHeaderVerticalGridLine2;
        private GridLine ColumnFooterHorizontalGridLine2;
        private GridLine ColumnFooterVerticalGridLine2;
        private GridLine HorizontalGridLine2;
        private GridLine VerticalGridLine2;
        private bool RestrictCols;
        private bool RestrictRows2;
        private object Tag2;
        private PrintInfo printInfo;
        internal global::SparseArray2 RowIndexes;
        internal global::SparseArray2 ColumnIndexes;
        internal global::SparseArray2 RowViewIndexes;
        internal global::SparseArray2 ColumnViewIndexes;
        private bool DataAutoCellTypes2;
        private bool DataAutoHeadings2;
        private bool DataAutoSizeColumns2;
        internal NamedStyleCollection namedStyles;
        private SheetView parentSheet;
        private OperationMode CurrentOperationMode;
        private global::SheetNamedStyle RowHeaderDirectStyle;
        private global::SheetNamedStyle ColumnHeaderDirectStyle;
        private global::SheetNamedStyle ColumnFooterDirectStyle;
        private global::SheetNamedStyle StyleDirectStyle;
        internal SheetSkin activeSkin;
        internal Font[] cachedFonts;
        internal int[] cachedFontHeights;
        private string[] nameTable;
        private string[] functionNames;
        private Color horizontalGridLineColor;
        private Color verticalGridLineColor;
        private Color headerHorizontalGridLineColor;
        private Color headerVerticalGridLineColor;
        private short saveVersion;
        private global::ExcelFileOperations excelImporter;
        internal ArrayList cachedSpans;
        internal ArrayList cachedSpanOwners;
        internal bool isMovingColumns;
        private RowCol frozenTrailingStickToEdge;
        [NonSerialized]
        private bool isRebindingDataSource;
        private IRowFilter rowFilterValue;
        /// <summary>
        /// Static, so one cached corner style is shared by every SheetView instance.
        /// </summary>
        private static StyleInfo cornerStyleCache;
        private SpreadShapesContainer drawingShapes;
        private SpreadNotesContainer notesContainer;
        private SpreadChildControlContainer ChildControlContainer;
        private IRangeGroupModel rangeGroupModel;
        internal bool isDrawingDirty;
        internal global::ExcelDataHelper excelDataHelper;
        [NonSerialized]
        private EventHandler deserializedHandler;
        private TitleInfo TitleData;
        internal bool sameRowSpan;
        internal bool sameColumnSpan;
        internal bool isPrinting;
        internal bool isPrintPreview;
        private bool hasRowCache;
        private PrintInfo savedPrintInfo;
        [NonSerialized]
        private global::StatusHandler printingStatusHandler;
        internal bool isDataBinding;
        [NonSerialized]
        internal bool isClearing;
        internal const int DefaultChartCapacity = 20;
        /// <summary>
        /// Backs the cut veto checks; its ColumnHeader, ColumnFooter and RowHeader members are cast
        /// to separate worksheets so the header areas can be vetoed on their own.
        /// </summary>
        private global::SpreadWorksheet2 worksheet;
        internal CollectionBase ChartList;
        private FarPoint.Win.Spread.Model.ISheetStyleModel savedStyleModel;
        private FarPoint.Win.Spread.Model.ISheetDataModel savedDataModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel savedRowAxisModel;
        private FarPoint.Win.Spread.Model.ISheetAxisModel savedColumnAxisModel;
        private IConditionalFormattingModel savedConditionalFormattingModel;
        private IRangeGroupModel savedRangeGroupModel;
        private string savedSheetName;
        internal int serializedVersion;
        private bool isValidating;
        private bool expressionEcfPending;
        private GrapeCity.Spreadsheet.ReferenceStyle referenceStyle;
        private FarPoint.Win.Spread.Model.ITableRange[] savedTables;
        private Dictionary<FarPoint.Win.Spread.Model.CellRange[], BaseDataValidator[]> savedValidators;
        private List<int> CollapsedIndexes;
        [NonSerialized]
        private EventHandler deserializationCompleteHandler;
        internal string dataSourceName;
        private bool hasProtectOverride;
        internal global::SheetNamedStyle ColumnFooterSheetCornerStyle2;
        internal global::SheetNamedStyle SheetCornerStyle2;
        internal bool deserializing = false;
        internal bool assigningDataModel = false;
        [NonSerialized]
        private FarPoint.Win.Spread.Model.TableChangedEventHandler tableChangedHandler;
        [NonSerialized]
        private CustomNameEventHandle customNameHandler;
        [NonSerialized]
        private FarPoint.Win.Spread.Model.ReferenceStyleEventHandle referenceStyleHandler;
        [NonSerialized]
        private FarPoint.Win.Spread.Model.PropertyChangingEventHandler propertyChangingHandler;
        private bool suppressRowAxisEvents;
        private bool isRemovingColumns = false;
        private SheetViewEventHandler viewportChangedHandler;
        private SheetViewEventHandler activeCellChangedHandler;
        private SheetViewEventHandler selectionChangedHandler;
        private SheetViewEventHandler zoomChangedHandler;
        [NonSerialized]
        internal bool isLoadingFormulas = false;
        [NonSerialized]
        private bool isRecalculating;
        /// <summary>
        /// Static, so all sheets share one clipboard format name.
        /// </summary>
        internal static string clipboardFormatName;
        private bool notesSuspended = true;
        private bool notesDirty = false;
        internal bool isFillInProgress = false;
        private bool deferShapeRefresh;
        private FarPoint.Win.Spread.Model.SheetSpanModelEventHandler cellSpanChangedHandler;
        private SheetViewEventHandler appearanceItemsUpdatedHandler;
        private ImageCellType imageCellType;
        private GeneralCellType generalCellType;
        private global::LinearRangeAxisCache axisManager;
        private global::LinearRangeAxisCache scaledAxisManager;
        private bool AutoUpdateNotes2 = false;
        internal bool isMovingRange;
        private bool isAddingNote;
        private NoteEventHandler noteCreatedHandler;
        private NoteEventHandler noteMovedHandler;
        private NoteEventHandler noteSizedHandler;
        private StickyNoteEventHandler stickyNoteCreatedHandler;
        private StickyNoteEventHandler stickyNoteMovedHandler;
        private StickyNoteEventHandler stickyNoteSizedHandler;
        private SheetViewPropertyChangeEventHandler propertyChangedHandler;
        private FarPoint.Win.Spread.Model.PropertyChangingEventHandler propertyChangingHandler2;
        internal bool PropertyEventsSuspended;
        private global::StateChangedHandler shapeChangedHandler;
        private SheetViewEventHandler changedHandler;
        private SheetViewEventHandler rowChangedHandler;
        private SheetViewEventHandler columnChangedHandler;
        [NonSerialized]
        private bool ignoreSpreadSkinFlag = false;
        private SheetViewEventHandler cellChangedHandler;
        [NonSerialized]
        internal bool SuppressTableRangeCheck = false;
        internal bool hasCustomRowOrder = false;
        [NonSerialized]
        private Cells cellsCache;
        [NonSerialized]
        private Columns columnCollection;
        [NonSerialized]
        private Rows rowCollection;
        [NonSerialized]
        private AlternatingRows alternatingRows;
        [NonSerialized]
        private ColumnHeader columnHeader;
        [NonSerialized]
        private ColumnFooter columnFooter;
        [NonSerialized]
        private RowHeader rowHeader;
        private DefaultGroupFooterCollection groupFooters;
        [NonSerialized]
        private SheetView.PropertyEntry[] propertySlots;
        internal bool isCloning = false;
        internal bool isDeserializing;
        internal bool isDeserializingSection;
        private SheetView.DocumentModels documentModels;
        private bool columnsReady;
        /// <summary>
        /// Views attached to this sheet; the first one's ClipboardOptions decides header handling
        /// for cut and delete, and every one is refreshed after a cut.
        /// </summary>
        private ArrayList spreadViews;
        private int autoSortColumnIndex;
        internal int autoSortedColumn;
        internal bool autoSortAscending;
        internal global::SparseArray2 AllowAutoSort2;
        internal global::SparseArray2 ShowIndicator2;
        private int autoFilterColumnIndex;
        private bool AllowGroup2;
        internal const int DefaultGroupBarHeight = 40;
        internal const int DefaultGroupIndent = 10;
        private bool groupBarVisibleFlag;
        private bool groupFooterEnabled;
        private bool GroupFooterVisible2;
        internal bool renameEnabled;
        internal string sheetName;
        private object designDataSource;
        private string designDataMember;
        internal ArrayList groupInfos;
        private int initNestCount;
        private bool isLoadingDocument = false;
        internal bool filterBarStyleLocked;
        private GetCustomIconHandler customIconHandler;
        internal ImageFormat imageFormat;
        [NonSerialized]
        private Image cachedImage;
        [NonSerialized]
        private int activeMoveCount;
        [NonSerialized]
        private bool isCachedImageValid;
        internal IConditionalFormattingModel conditionalFormattingModel;
        private bool isNotifying;
        private EventHandler rowFilterChangedHandler;
        private AutoFilteredColumnEventHandler autoFilteredColumnHandler;
        private bool isAddingNewRow;
        internal bool chartDataSourceUpdateStopped;
        internal bool isAddingUnboundRow = false;
        private EventHandler disposingHandlers;
        public bool IsDisposing;
        private bool isMoveInProgress;
        internal global::SheetNamedStyle FilterBarHeaderStyle2;
        private GridLine FilterBarHorizontalGridLine2;
        private GridLine FilterBarVerticalGridLine2;
        private GridLine FilterBarHeaderHorizontalGridLine2;
        private GridLine FilterBarHeaderVerticalGridLine2;
        [NonSerialized]
        internal FilterBar filterBar;
        private AutoFilterMode AutoFilterState;
        private EnhancedFilterSortingMode EnhancedFilterSorting;
        private GroupBarInfo GroupBar;
        private FarPoint.Win.Spread.Model.GroupingPolicy groupingPolicy;
        internal bool rethrowClipboardErrors = true;
        private ScrollingContentInfo ScrollingContent;
        private bool ShowEditingRowSelector2;
        private bool ShowRowSelector2;
        private static string defaultTitleText;
        private static string defaultSubtitleText;
        internal bool isApplyingSkin;
        private global::RecordHandler recordHandler;
        private TableStyleCollection tableStyles;
        /// <summary>
        /// Its Count is checked before asking the table view manager for tables in a range, which
        /// skips that query on sheets with no tables.
        /// </summary>
        private global::TableManager TableModel;
        internal bool isTableOperation = false;
        private SortingMode sortingMode;
        private bool allowEnhancedSort;
        internal FarPoint.Win.Spread.Model.CellRange autoSortRange;
        private global::EnhancedSortSettings enhancedSortSettings;
        internal bool isSorting;
        internal bool isFiltering;
        private bool codeDomDeserializing;
        [NonSerialized]
        internal int codeDomSetInt;
        private int accumulatedSize;
        private global::SparseArray2 sizeCache;
        internal Stack<global::Quality> moveContextStack;
        [NonSerialized]
        internal bool isRestoring;
        [NonSerialized]
        private int restoreNestCount;
        [NonSerialized]
        private RangeGroupModelEventHandler rangeGroupModelChangedHandler;

        #region Clipboard
        /// <summary>
        /// Cuts with every part of the cell (values, formulas, formatting) through the copy option
        /// All.
        /// </summary>
        public void ClipboardCut()
        {
            ClipboardCut(ClipboardCopyOptions.All);
        }

        /// <summary>
        /// Calls CutRange with a throwaway chart list, so the charts changed by the copy are not
        /// passed back to this caller.
        /// </summary>
        public void ClipboardCut(ClipboardCopyOptions copyOptions)
        {
            List<SpreadChart> modifiedSpreadCharts = null;
            CutRange(copyOptions, ref modifiedSpreadCharts);
        }

        /// <summary>
        /// Fills modifiedSpreadCharts (by ref) through CopyCellsWithCharts, so internal callers can
        /// act on the charts the copy touched. Every early return comes before the copy, so a cut
        /// that is refused leaves both the clipboard and the sheet unchanged.
        /// </summary>
        internal void CutRange(ClipboardCopyOptions copyOptions, ref List<SpreadChart> modifiedSpreadCharts)
        {
            // While the owner's active view shows a modeless form, the cut is dropped without
            // notice.
            RalraNo spread = GetFirstOwnerSpread();
            if (spread != null && spread.ActiveView.IsModelessFormShowing)
            {
                return;
            }
            int row, column, rowCount, columnCount;
            CellRange selection = null;
            ClipboardOptions clipboardOptions = ClipboardOptions.AllHeadersAndFilterBar;
            // A data model that supports grouping refuses the cut outright; nothing is copied or
            // cleared.
            IGroupSupport groupSupport = Models.Data as IGroupSupport;
            if (groupSupport != null)
            {
                return;
            }
            bool clearCornerStyle = false;
            // A row or column of -1 in the selection stands for all rows or all columns, which
            // pulls the header areas into play.
            if (selectionModel.Count > 0)
            {
                selection = selectionModel[selectionModel.Count - 1];
                row = selection.Row;
                column = selection.Column;
                rowCount = selection.RowCount;
                columnCount = selection.ColumnCount;
                if (spreadViews.Count > 0)
                {
                    clipboardOptions = ((SpreadView)spreadViews[0]).ClipboardOptions;
                }
                // The corner style is cleared later only when the whole sheet is selected (row and
                // column both -1), all headers are included and the corner style is not locked.
                if ((clipboardOptions & ClipboardOptions.AllHeaders) == ClipboardOptions.AllHeaders && row == -1 && column == -1 && !SheetCornerStyle.Locked)
                {
                    clearCornerStyle = true;
                }
                // With no column headers allowed, an all-rows selection is narrowed to the data
                // rows. Example: NoHeaders with row -1, rowCount -1 becomes row 0, rowCount =
                // RowCount, so the later whole-column test no longer matches.
                if (clipboardOptions == ClipboardOptions.NoHeaders || clipboardOptions == ClipboardOptions.RowHeaders)
                {
                    if (row == -1)
                    {
                        row = 0;
                        rowCount = RowCount;
                    }
                }
                // The same narrowing for columns when row headers are excluded: column -1 becomes
                // 0 and columnCount becomes ColumnCount.
                if ((clipboardOptions == ClipboardOptions.NoHeaders || clipboardOptions == ClipboardOptions.ColumnHeaders) && column == -1)
                {
                    column = 0;
                    columnCount = ColumnCount;
                }
            }
            else
            {
                // With no selection the cut acts on the active cell alone.
                row = ActiveRowIndex;
                column = ActiveColumnIndex;
                rowCount = 1;
                columnCount = 1;
                selection = null;
            }
            CellRange span;
            // A single cell inside a span grows to the whole span. Example: active cell (3,4)
            // inside span (2,4, 3 rows, 2 cols) gives row 2, column 4, rowCount 3, columnCount 2.
            if (rowCount == 1 && columnCount == 1 && !spanModel.IsEmpty())
            {
                if ((span = spanModel.Find(row, column)) != null)
                {
                    row = span.Row;
                    column = span.Column;
                    rowCount = span.RowCount;
                    columnCount = span.ColumnCount;
                }
            }
            CellRange range = new CellRange(row, column, rowCount, columnCount);
            // Chooses the manipulation mask passed to the veto checks from the copy option; All
            // and any option not named below keep the first mask.
            GrapeCity.Spreadsheet.ManipulationOptions options = (GrapeCity.Spreadsheet.ManipulationOptions)2047;
            if (copyOptions == ClipboardCopyOptions.Formatting)
            {
                options = (GrapeCity.Spreadsheet.ManipulationOptions)240;
            }
            else if (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
            {
                options = (GrapeCity.Spreadsheet.ManipulationOptions)1;
            }
            else if (copyOptions == ClipboardCopyOptions.Formulas)
            {
                options = (GrapeCity.Spreadsheet.ManipulationOptions)2;
            }
            Type stopType;
            string stopMessage;
            // The worksheet may veto the cut; the end indices are inclusive (row + rowCount - 1),
            // and the stop type and message are not used here.
            if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardCutting((GrapeCity.Spreadsheet.Worksheet)worksheet, row, column, row + rowCount - 1, column + columnCount - 1, options, (GrapeCity.Spreadsheet.Worksheet)worksheet, out stopType, out stopMessage))
            {
                return;
            }
            // On a protected sheet, any locked cell in the bounds cancels the whole cut.
            if (Protect && IsBoundsLocked(row, column, row + rowCount - 1, column + columnCount - 1))
            {
                return;
            }
            GrapeCity.Spreadsheet.Worksheet headerSheet;
            bool headerLocked = false;
            bool footerLocked = false;
            // When whole columns are cut and column headers take part, the column header and
            // column footer worksheets are each checked over all their rows for the chosen
            // columns. Either one can veto.
            if (row == -1 && selection != null && (clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders)
            {
                headerSheet = worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
                if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardCutting(headerSheet, 0, column, ((GrapeCity.Spreadsheet.WorksheetBase)headerSheet).RowCount - 1, column + columnCount - 1, options, headerSheet, out stopType, out stopMessage))
                {
                    return;
                }
                headerSheet = worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
                if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardCutting(headerSheet, 0, column, ((GrapeCity.Spreadsheet.WorksheetBase)headerSheet).RowCount - 1, column + columnCount - 1, options, headerSheet, out stopType, out stopMessage))
                {
                    return;
                }
                // Header and footer lock results are only gathered here; they cancel the cut
                // further down, and only when the sheet is protected.
                headerLocked = IsHeaderRangeLocked(selection);
                footerLocked = IsFooterRangeLocked(selection);
            }
            // The row header worksheet gets the same check for whole-row cuts, and its lock result
            // is OR-ed into headerLocked.
            if (column == -1 && selection != null && (clipboardOptions & ClipboardOptions.RowHeaders) == ClipboardOptions.RowHeaders)
            {
                headerSheet = worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet;
                if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardCutting(headerSheet, row, 0, row + rowCount - 1, ((GrapeCity.Spreadsheet.WorksheetBase)headerSheet).ColumnCount - 1, options, headerSheet, out stopType, out stopMessage))
                {
                    return;
                }
                headerLocked |= IsRowHeaderRangeLocked(selection);
            }
            if (Protect && (headerLocked | footerLocked))
            {
                return;
            }
            // If the range is exactly one span, only the span's anchor cell is copied and later
            // cleared (counts reset to 1), and isSpanSelected makes the span itself be removed.
            bool isSpanSelected = false;
            CellRange copyRange = range;
            if (copyRange.Row != -1 && copyRange.Column != -1)
            {
                CellRange spanCell = GetSpanCell(range.Row, range.Column);
                span = spanCell;
                if (spanCell != null && span.Equals(range))
                {
                    copyRange = new CellRange(range.Row, range.Column, 1, 1);
                    rowCount = 1;
                    columnCount = 1;
                    isSpanSelected = true;
                }
            }
            // The copy must run before ClearRangeCore below, or the clipboard would receive
            // already-cleared cells.
            CopyCellsWithCharts(true, copyRange, copyOptions, ref modifiedSpreadCharts);
            // Counts of -1 mark unbounded selections: wholeColumns means every row of some
            // columns, wholeRows means every column of some rows, and wholeSheet needs both.
            bool wholeColumns = row == -1 && rowCount == -1;
            bool wholeRows = column == -1 && columnCount == -1;
            bool wholeSheet = wholeRows & wholeColumns;
            // Outline groups are removed only when formatting is cut. Row groups go for whole-row
            // or whole-sheet cuts and column groups for whole-column or whole-sheet cuts; a
            // whole-sheet cut spans 0..RowCount and 0..ColumnCount.
            if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
            {
                int groupRow = -1;
                int groupRowCount = -1;
                int groupColumn = -1;
                int groupColumnCount = -1;
                if (wholeSheet)
                {
                    groupRow = 0;
                    groupRowCount = RowCount;
                    groupColumn = 0;
                    groupColumnCount = ColumnCount;
                }
                else if (wholeRows)
                {
                    groupRow = row;
                    groupRowCount = rowCount;
                }
                else if (wholeColumns)
                {
                    groupColumn = column;
                    groupColumnCount = columnCount;
                }
                if (wholeSheet | wholeRows)
                {
                    // The level count is read once before the loop, and RemoveRangeGroup is called
                    // that many times over the same range.
                    int levels = ((IRangeGroupSupport)this).GetRangeGroupLevels(true);
                    for (int i = 0; i < levels; i++)
                    {
                        ((IRangeGroupSupport)this).RemoveRangeGroup(groupRow, groupRowCount, true);
                    }
                }
                if (wholeSheet | wholeColumns)
                {
                    int levels = ((IRangeGroupSupport)this).GetRangeGroupLevels(false);
                    for (int i = 0; i < levels; i++)
                    {
                        ((IRangeGroupSupport)this).RemoveRangeGroup(groupColumn, groupColumnCount, false);
                    }
                }
                if (wholeSheet | wholeRows | wholeColumns)
                {
                    // Views are refreshed right after outlines change, ahead of the clear.
                    RefreshSpreadViews();
                }
            }
            List<ITableRange> tables = null;
            Dictionary<string, string> tableLastRowTexts = null;
            // Cuts that keep formatting (AsString, Formulas, Values) must keep tables, so the
            // tables in the range are captured before the clear can drop them. AsStringSkipHidden
            // is not in this set.
            bool keepTables = copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.Formulas || copyOptions == ClipboardCopyOptions.Values;
            if (RowCount > 0 && ColumnCount > 0)
            {
                if (keepTables && TableModel.Count > 0)
                {
                    tables = TableViewManager.GetTablesInRange(row, column, rowCount, columnCount);
                    // For a formulas cut, each table's last row is exported as tab and CRLF text
                    // keyed by table name, so it can be pasted back after the clear.
                    if (copyOptions == ClipboardCopyOptions.Formulas && tables != null)
                    {
                        tableLastRowTexts = new Dictionary<string, string>();
                        foreach (ITableRange table in tables)
                        {
                            int firstColumn = table.FirstColumnIndex;
                            int tableColumnCount = table.LastColumnIndex - firstColumn + 1;
                            tableLastRowTexts[table.Name] = SpreadSerializer.ExportRangeTextFull(this, table.LastRowIndex, firstColumn, 1, tableColumnCount, false, false, false, false, "\r\n", "\t", "\"", false, false, false, false);
                        }
                    }
                }
            }
            // The default style at (-1,-1) keeps its Locked value across the clear only when there
            // is an owner spread with the Style legacy flag, the cut covers the whole sheet and
            // that style has Locked set explicitly. Otherwise savedLocked stays null and nothing
            // is restored.
            StyleInfo defaultStyle = StyleModel.GetDirectInfo(-1, -1, null);
            bool? savedLocked;
            if (spread == null || !(((spread.LegacyBehaviors & LegacyBehaviors.Style) != 0) & wholeSheet) || defaultStyle == null || !defaultStyle.IsLockedSet())
            {
                savedLocked = null;
            }
            else
            {
                savedLocked = defaultStyle.Locked;
            }
            // && binds tighter than ||, so a Formatting cut always removes the span anchored at
            // the range start, while an All cut does so only when a span was selected; -1 indices
            // map to 0 for this lookup.
            if (isSpanSelected && copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
            {
                RemoveSpanCell(row == -1 ? 0 : row, column == -1 ? 0 : column);
            }
            ClearRangeCore(row, column, rowCount, columnCount, false, copyOptions, true, true);
            // Tables that the clear removed (no longer found by name) are detached and added back.
            // For a formulas cut, the saved last-row text is pasted into the table's bounds first.
            if (keepTables && tables != null)
            {
                foreach (ITableRange table in tables)
                {
                    if (TableViewManager.FindTableByName(table.Name) == null)
                    {
                        (table as TableView)?.Detach();
                        if (copyOptions == ClipboardCopyOptions.Formulas)
                        {
                            int firstColumn = table.FirstColumnIndex;
                            int tableColumnCount = table.LastColumnIndex - firstColumn + 1;
                            SpreadSerializer.PasteTextToModels(this, table.LastRowIndex, firstColumn, 1, tableColumnCount, true, false, false, false, tableLastRowTexts[table.Name], "\r\n", "\t", "\"", false, false, false, false, false, false);
                        }
                        TableViewManager.AddTable(table, false, true);
                    }
                }
            }
            // After a whole-sheet cut with headers, style models are reset only when there is no
            // owner or it keeps the legacy Style behaviour. Locked defaults are then set again
            // from the owner's Style and Protect flags.
            if (clearCornerStyle)
            {
                if (spread == null || (spread.LegacyBehaviors & LegacyBehaviors.Style) != 0)
                {
                    ResetStyleModels();
                    if (spread != null)
                    {
                        LegacyBehaviors behaviors = spread.LegacyBehaviors;
                        SetStylesLocked((behaviors & LegacyBehaviors.Style) == 0, (behaviors & LegacyBehaviors.Protect) != 0, true);
                    }
                }
            }
            notesContainer.Update();
            // A cut of whole columns that removes formatting also turns off AllowFilter on those
            // columns.
            if (ColumnCount > 0 && row == -1)
            {
                if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
                {
                    SetColumnsAllowFilter(column, columnCount, false, true);
                }
            }
            // Puts back the default Locked value saved before the clear, creating the default
            // style if the clear left none.
            if (savedLocked.HasValue)
            {
                defaultStyle = StyleModel.GetDirectInfo(-1, -1, null);
                if (defaultStyle == null)
                {
                    defaultStyle = new StyleInfo();
                }
                defaultStyle.Locked = savedLocked.Value;
                StyleModel.SetDirectInfo(-1, -1, defaultStyle);
            }
            // Each attached view's owner recomputes volatile cells, since the cleared cells may
            // have fed them.
            UpdateSpreadViews();
            // Row filters are re-evaluated after the cut unless they are manual filters.
            if (rowFilter != null)
            {
                if (!(rowFilter is IManualRowFilterSupport) || !((IManualRowFilterSupport)rowFilter).IsManual)
                {
                    InvalidateRowFilter(true, true);
                }
            }
            // Pending validation marks are invalidated once as one bounding area, and the
            // reference list is emptied first so they are not drawn again. Both margins use the X
            // scale: at ScaleDimensionX 1.5 they become Math.Round(7.5) = 8 and 6 pixels.
            if (ValidationsInternal != null && ValidationsInternal.cellReferences != null && ValidationsInternal.cellReferenceCount != 0)
            {
                CellRange[] validationRanges;
                CellRange bounds = GetBoundingRange(ValidationsInternal.cellReferences, out validationRanges);
                ValidationsInternal.cellReferences = new GrapeCity.CalcEngine.CellReference[0];
                ValidationsInternal.cellReferenceCount = 0;
                if (bounds != null)
                {
                    int marginX = (int)Math.Round(5f * ScaleDimensionX);
                    int marginY = (int)Math.Round(4f * ScaleDimensionX);
                    InvalidateRange(bounds.Row, bounds.Column, bounds.RowCount, bounds.ColumnCount, marginX, marginY);
                }
            }
            // Owners that have a UI manager get a state refresh so command states follow the
            // changed sheet.
            if (spread != null && spread.HasUIManager())
            {
                spread.RefreshState((GrapeCity.Spreadsheet.UI.StateType)1);
            }
        }

        /// <summary>
        /// Returns null bounds and null ranges for a null or empty reference array. The first
        /// reference seeds the bounds as a single cell. Each later reference adds its covering span
        /// when it has one, or else its own cell, and is stored in ranges at its index. The result
        /// is then widened by ExpandRangeForBorder so that cell borders are covered.
        /// </summary>
        internal CellRange GetBoundingRange(GrapeCity.CalcEngine.CellReference[] references, out CellRange[] ranges)
        {
            CellRange bounds = null;
            ranges = null;
            if (references != null && references.Length != 0)
            {
                ranges = new CellRange[references.Length];
                bounds = new CellRange(references[0].Row, references[0].Column, 1, 1);
                for (int i = 1; i < references.Length; i++)
                {
                    CellRange spanCell = GetSpanCell(references[i].Row, references[i].Column);
                    CellRange cell = new CellRange(references[i].Row, references[i].Column, 1, 1);
                    if (spanCell != null)
                    {
                        bounds.Union(spanCell);
                    }
                    else
                    {
                        bounds.Union(cell);
                    }
                    ranges[i] = cell;
                }
                bounds = global::CellRangeConverter2.ExpandRangeForBorder(bounds);
            }
            return bounds;
        }

        /// <summary>
        /// Asks the owner of each attached view to recompute its volatile cells.
        /// </summary>
        internal void UpdateSpreadViews()
        {
            foreach (SpreadView view in spreadViews)
            {
                view.Owner.RefreshVolatileCells();
            }
        }

        /// <summary>
        /// Resolves the target range like CutRange does, with the same header narrowing, but it
        /// does not grow spans, check headers or ask the worksheet for a veto. The text copy
        /// happens before the protection test, so the clipboard is filled even when the clear is
        /// refused.
        /// </summary>
        internal void DeleteSelectionContents()
        {
            int row, column, rowCount, columnCount;
            List<ITableRange> tables;
            if (selectionModel.Count > 0)
            {
                CellRange selection = selectionModel[selectionModel.Count - 1];
                row = selection.Row;
                column = selection.Column;
                rowCount = selection.RowCount;
                columnCount = selection.ColumnCount;
                ClipboardOptions clipboardOptions = ClipboardOptions.AllHeadersAndFilterBar;
                if (spreadViews.Count > 0)
                {
                    clipboardOptions = ((SpreadView)spreadViews[0]).ClipboardOptions;
                }
                if (clipboardOptions == ClipboardOptions.NoHeaders || clipboardOptions == ClipboardOptions.RowHeaders)
                {
                    if (row == -1)
                    {
                        row = 0;
                        rowCount = RowCount;
                    }
                }
                if ((clipboardOptions == ClipboardOptions.NoHeaders || clipboardOptions == ClipboardOptions.ColumnHeaders) && column == -1)
                {
                    column = 0;
                    columnCount = ColumnCount;
                }
            }
            else
            {
                row = ActiveRowIndex;
                column = ActiveColumnIndex;
                rowCount = 1;
                columnCount = 1;
            }
            CopyCellsAsText();
            // Tables are captured before the clear so any it removes can be reattached afterwards.
            tables = TableModel.Count > 0 ? TableViewManager.GetTablesInRange(row, column, rowCount, columnCount) : null;
            // The clear is skipped only when the sheet is protected and the bounds contain a
            // locked cell.
            if (!IsBoundsLocked(row, column, row + rowCount - 1, column + columnCount - 1) || !Protect)
            {
                ClearRange(row, column, rowCount, columnCount, true);
                if (tables != null)
                {
                    // A table that the clear removed (no longer found by name) is detached and
                    // added back.
                    foreach (ITableRange table in tables)
                    {
                        if (TableViewManager.FindTableByName(table.Name) == null)
                        {
                            (table as TableView)?.Detach();
                            TableViewManager.AddTable(table, false, true);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
