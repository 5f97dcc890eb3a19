/*
 * Cuts and copies sheet ranges through the clipboard. The public ClipboardCut overloads go to
 * ProcessClipboardRange, which works in a fixed order. It resolves a target range from the last
 * selection or the active cell, and checks whether the cut may proceed on the data sheet and on
 * any header or footer sheets. It copies the range to the clipboard, then clears it and repairs
 * the range groups, tables, styles, filters and validation marks that clearing touches. The
 * ClipboardCopy overloads and CopyClipboardRange all go to CopyRangeWithCharts.
 * ClearClipboardRange is a simpler cut path, and SetClipboardSelection marks the copied or cut
 * ranges on the active view. Every one of these methods reads the shared selectionModel,
 * spreadViews and worksheet fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using sc = GrapeCity.Spreadsheet;

#pragma warning disable 1591

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a spreadsheet, including cells, columns, rows, column headers and row headers.
	/// </summary>
	[DesignerSerializer(typeof(FarPoint.Win.Spread.Design.SheetViewCodeDomSerializer), typeof(CodeDomSerializer)),
	Designer(typeof(FarPoint.Win.Spread.Design.SheetViewDesigner)),
	Serializable, ToolboxBitmap(typeof(SheetView), "SheetView.bmp"), ToolboxItem(false)]
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles,
		ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
	{
		private Model.CellRange[] cellRanges;
		/// <summary>
		/// NonSerialized, so binary serialization of the sheet skips this flag and it reads back as
		/// false afterwards.
		/// </summary>
		[NonSerialized]
		internal bool IsSerializationPending;
		private const int FirstModeValue = 1;
		private const int SecondModeValue = 2;
		private const bool DefaultFlag = false;
		private const string DefaultSheetName = "Sheet";
		internal const string DataAreaDefaultName = "DataAreaDefault";
		internal bool hasPendingLayout;
		internal bool isLayoutDirty;
		private Model.ISheetDataModel dataModel;
		private Model.ISheetDataModel rowHeaderModel;
		private Model.ISheetDataModel columnHeaderModel;
		private Model.ISheetDataModel columnFooterDataModel;
		private Model.ISheetStyleModel rowHeaderStyleModel;
		private Model.ISheetStyleModel columnHeaderStyleModel;
		private Model.ISheetStyleModel columnFooterStyleModel;
		private Model.ISheetAxisModel rowAxisModel;
		private Model.ISheetAxisModel rowAxisModel2;
		private Model.ISheetAxisModel rowHeaderAxisModel;
		private Model.ISheetAxisModel columnAxisModel;
		private Model.ISheetAxisModel columnFooterAxisModel;
		private Model.ISheetStyleModel styleModel;
		/// <summary>
		/// Selection ranges of the sheet; the clipboard code treats the last entry as the current
		/// selection and falls back to the active cell when it is empty.
		/// </summary>
		private Model.ISheetSelectionModel selectionModel;
		/// <summary>
		/// Merged-cell spans; a 1x1 cut target is widened to the span found here, and an exact-span
		/// cut removes the span afterwards.
		/// </summary>
		private Model.ISheetSpanModel spanModel;
		private Model.ISheetSpanModel rowHeaderSpanModel;
		private Model.ISheetSpanModel columnHeaderSpanModel;
		private ISparklineContainer sparklineContainer;
		private Model.ISheetSpanModel columnFooterSpanModel;
		internal PreviewRowInfo previewRowInfo;
		internal bool isPreviewing;
		private bool allowTableCorner;
		private SheetCorner sheetCorner;
		private Model.ISheetDataModel cornerModel;
		private Model.ISheetSpanModel extraSpanModelD;
		private Model.ISheetStyleModel FilterStyleModel;
		private bool isRowHeaderVisible;
		private bool columnHeaderSuspended;
		private bool isGridVisible;
		private bool isScrollable;
		private bool IsSettingColumnCount;
		private bool IsSettingRowCount;
		private bool columnHeaderRemoving;
		private bool isFiltered;
		private int cachedRowCount;
		private int cachedColumnIndex;
		private bool hasChanges;
		internal DataValidationNote validationNote;
		private bool enableDiagonalLine;
		internal bool isAddingTable;
		internal bool isClipboardBusy;
		internal bool isScrollSyncing;
		private int frozenTrailingRowCount;
		private int frozenTrailingColumnCount;
		private VisualStyles visualStyle;
		private Color nullBackColor;
		private Color nullForeColor;
		private Font nullFont;
		private Font lockFont;
		private Font selectionFont;
		private bool isFontChanged;
		private bool isColorChanged;
		private Color backColor;
		private Color selectionBackColor;
		private Color selectionForeColor;
		private SelectionStyles selectionStyle;
		private Color lockBackColor;
		private Color lockForeColor;
		private GridLine horizontalGridLine;
		private GridLine cornerVerticalGridLine;
		private GridLine columnFooterCornerHorizontalLine;
		private GridLine columnFooterCornerVerticalLine;
		private GridLine frozenHorizontalGridLine;
		private GridLine frozenVerticalGridLine;
		private GridLine columnHeaderHorizontalGridLine;
		private GridLine columnHeaderVerticalGridLine;
		private GridLine columnFooterHorizontalGridLine;
		private GridLine columnFooterVerticalGridLine;
		private GridLine columnGridLine;
		private GridLine gridLine;
		private bool hasPendingConditionalFormats;
		private bool isSelectionLocked;
		private object tag;
		private PrintInfo printInfo;
		internal global::SparseArray2 rowLayout;
		internal global::SparseArray2 columnLayout;
		internal global::SparseArray2 rowAxisState;
		internal global::SparseArray2 columnAxisState;
		private bool dataAutoCellTypes;
		private bool dataAutoHeadings;
		private bool dataAutoSizeColumns;
		internal NamedStyleCollection namedStyles;
		private SheetView parentSheet;
		private OperationMode operationMode;
		private global::SheetNamedStyle primaryPainter;
		private global::SheetNamedStyle columnHeaderDefaultStyle;
		private global::SheetNamedStyle columnFooterDefaultStyle;
		private global::SheetNamedStyle painterCache;
		internal SheetSkin sheetSkin;
		internal Font[] fontCache;
		internal int[] heightCache;
		private string[] columnNames;
		private string[] rowNames;
		private Color headerBackColor;
		private Color headerForeColor;
		private Color footerBackColor;
		private Color footerForeColor;
		private short zoomPercent;
		private global::ExcelIoHandler sheetHost;
		internal ArrayList cachedRows;
		internal ArrayList cachedColumns;
		internal bool SkipDrawingUpdates;
		private RowCol anchorCell;
		[NonSerialized]
		private bool filterResetSuppressed;
		private IRowFilter rowFilterCore;
		private static StyleInfo defaultStyleInfo;
		private SpreadShapesContainer shapesContainer;
		/// <summary>
		/// Notes of the sheet; ProcessClipboardRange calls Update on it after cells are cleared.
		/// </summary>
		private SpreadNotesContainer notesContainer;
		private SpreadChildControlContainer childControlContainer;
		private IRangeGroupModel rangeGroupModel;
		internal bool isGroupingEnabled;
		internal global::ExcelSheetData excelData;
		[NonSerialized]
		private EventHandler deserializedHandler;
		private TitleInfo titleInfo;
		internal bool IsUpdateSuspended;
		internal bool isRedrawing;
		internal bool isHeaderRedraw;
		internal bool isFooterRedraw;
		private bool bestFitSpansReady;
		private PrintInfo printInfoCopy;
		[NonSerialized]
		private global::ActionHandler removedFromSpreadHandler;
		internal bool isSheetVisible;
		[NonSerialized]
		internal bool isHeaderVisibilityChanged;
		internal const int DefaultRowHeaderWidth = 20;
		/// <summary>
		/// Worksheet adapter that supplies the header, footer and row-header sheets and the
		/// merged-cell layout used by the cut checks.
		/// </summary>
		private global::SpreadWorksheetAdapter worksheet;
		internal CollectionBase chartList;
		private Model.ISheetStyleModel styleModelCore;
		private Model.ISheetDataModel dataModelCore;
		private Model.ISheetAxisModel rowAxis;
		private Model.ISheetAxisModel columnAxis;
		private IConditionalFormattingModel conditionalFormattingModel;
		private IRangeGroupModel rangeGroupModelCore;
		private string sheetName;
		internal int zoomLevel;
		private bool isCellTypeDirty;
		private bool batchingValidations;
		private bool formulaDirty;
		private sc.ReferenceStyle referenceStyle;
		private Model.ITableRange[] tableRanges2;
		private Dictionary<Model.CellRange[], BaseDataValidator[]> validatorsByRange;
		private List<int> collapsedGroupIndexes;
		[NonSerialized]
		private EventHandler onTableChanged;
		internal string dataSourceName;
		private bool isExporting;
		internal global::SheetNamedStyle cachedCellStyle;
		internal global::SheetNamedStyle footerCellStyle;
		internal bool isFreezing;
		internal bool isSettingDataModel;
		[NonSerialized]
		private Model.TableChangedEventHandler tableChangedHandler;
		[NonSerialized]
		private CustomNameEventHandle customNameHandler;
		[NonSerialized]
		private Model.ReferenceStyleEventHandle referenceStyleHandler;
		[NonSerialized]
		private Model.PropertyChangingEventHandler nameChangingHandler;
		private bool isCustomNameChanged;
		private bool isAutoScroll;
		private SheetViewEventHandler onPaintHandler;
		private SheetViewEventHandler onPrintHandler;
		private SheetViewEventHandler onSelectHandler;
		private SheetViewEventHandler onSortHandler;
		[NonSerialized]
		internal bool isLoadingFormulas;
		[NonSerialized]
		private bool isStateLoaded;
		private bool isInvalidated;
		private bool isSpanValid;
		internal bool isUpdateNeeded;
		private bool isRecalcPending;
		private Model.SheetSpanModelEventHandler cellSpanChangedHandler;
		private SheetViewEventHandler appearanceItemsUpdatedHandler;
		private CellType.ImageCellType imageCell;
		private CellType.GeneralCellType generalCell;
		private global::LinearRangeAxisCache rowHeaderCache;
		private global::LinearRangeAxisCache columnHeaderCache;
		private bool autoUpdateNotes;
		internal bool isBusy;
		private bool isMoveInProgress;
		private NoteEventHandler noteAddedHandler;
		private NoteEventHandler noteMovedHandler;
		private NoteEventHandler noteChangedHandler;
		private StickyNoteEventHandler stickyNoteAddedHandler;
		private StickyNoteEventHandler stickyNoteMovedHandler;
		private StickyNoteEventHandler stickyNoteChangedHandler;
		private SheetViewPropertyChangeEventHandler propertyChangeHandler;
		private Model.PropertyChangingEventHandler propertyChangingHandler;
		internal bool isAutoRowHeight;
		private global::ChangeHandler backgroundCache;
		private SheetViewEventHandler changedHandler;
		private SheetViewEventHandler onRowRemovedHandler;
		private SheetViewEventHandler columnChangedHandler;
		[NonSerialized]
		private bool ignoreApplySkin;
		private SheetViewEventHandler cellChangedHandler;
		[NonSerialized]
		internal bool isSavingState;
		internal bool isStateChanged;
		[NonSerialized]
		private Cells cellsCollection;
		[NonSerialized]
		private Columns columnsCollection;
		[NonSerialized]
		private Rows rowCache;
		[NonSerialized]
		private AlternatingRows alternatingRowsCollection;
		[NonSerialized]
		private ColumnHeader columnHeader;
		[NonSerialized]
		private ColumnFooter columnFooterCollection;
		[NonSerialized]
		private RowHeader rowHeaderCollection;
		private DefaultGroupFooterCollection groupFooters;
		[NonSerialized]
		private SheetView.PropertyEntry[] bufferSlots;
		internal bool isCellBusy;
		internal bool isDeserializing;
		internal bool isColumnBusy;
		private SheetView.DocumentModels documentModels;
		private bool isModelsChanged;
		/// <summary>
		/// Views showing this sheet; clipboard options are read from the first entry only, and
		/// RefreshSpreadViews walks all of them.
		/// </summary>
		private ArrayList spreadViews;
		private int autoSortIndex;
		internal int activeSpreadViewIndex;
		internal bool isActivationPending;
		internal global::SparseArray2 allowAutoSort;
		internal global::SparseArray2 columnIndexBackup;
		private int autoFilterIndex;
		private bool allowGroup;
		internal const int DefaultMinColumnWidth = 40;
		internal const int DefaultMinRowHeight = 10;
		private bool MoveOptions;
		private bool isSaved;
		private bool groupFooterVisible;
		internal bool isPrinting;
		internal string cultureName;
		private object dataTag;
		private string dataKey;
		internal ArrayList customRenderers;
		private int selectedCount;
		private bool isColumnSortingOn;
		internal bool isRowDirty;
		private GetCustomIconHandler customIconHandler;
		internal ImageFormat exportImageFormat;
		[NonSerialized]
		private Image cachedImage;
		[NonSerialized]
		private int cachedImageIndex;
		[NonSerialized]
		private bool isImageCached;
		internal IConditionalFormattingModel conditionalFormatting;
		private bool isFilterChanged;
		private EventHandler changedHandler2;
		private AutoFilteredColumnEventHandler autoFilteredColumnHandler;
		private bool isAutoFilterEnabled;
		internal bool isRangeChanging;
		internal bool isFilterBarVisible;
		private EventHandler layoutChangedHandler;
		public bool IsDisposing;
		private bool filterLocked;
		internal global::SheetNamedStyle defaultCellStyle;
		private GridLine filterBarHorizontalGridLine;
		private GridLine filterBarVerticalGridLine;
		private GridLine filterBarHeaderHorizontalGridLine;
		private GridLine filterBarHeaderVerticalGridLine;
		[NonSerialized]
		internal FilterBar filterBar;
		private AutoFilterMode autoFilterMode;
		private EnhancedFilterSortingMode enhancedFilterSortingMode;
		private GroupBarInfo groupBarInfo;
		private Model.GroupingPolicy groupingPolicy;
		internal bool isGroupBarVisible;
		private ScrollingContentInfo scrollingContent;
		private bool isScrollPending;
		private bool isHeaderShown;
		internal bool isSortingDirty;
		private global::WorkbookEventHandler sortingState;
		private TableStyleCollection tableStyles;
		/// <summary>
		/// Table manager; a TableCount of 0 lets the clipboard code skip all table capture and
		/// restore work.
		/// </summary>
		private global::SheetTableManager tableRanges3;
		internal bool isColumnSorting;
		private SortingMode autoSortMode;
		private bool autoSortContextMenu;
		internal Model.CellRange activeCellRange;
		private global::EnhancedSortInfo headerTypeManager;
		internal bool isColumnDirty;
		internal bool isDataDirty;
		private bool isHeaderDirty;
		[NonSerialized]
		private int activeTableIndex;
		private int pendingWidth;
		private global::SparseArray2 columnFlags;
		internal Stack<global::ChartMode> actionScopes;
		[NonSerialized]
		internal bool isUndoing;
		[NonSerialized]
		private int undoDepth;
		[NonSerialized]
		private RangeGroupModelEventHandler rangeGroupChangedHandler;

		/// <summary>
		/// Cuts with ClipboardCopyOptions.All, so every aspect of the selected cells is moved.
		/// </summary>
		public void ClipboardCut()
		{
			ClipboardCut(ClipboardCopyOptions.All);
		}

		/// <summary>
		/// Cuts the current selection to the clipboard.
		/// </summary>
		/// <param name="copyOptions">The aspects of cells that can be copied or cut.</param>
		public void ClipboardCut(ClipboardCopyOptions copyOptions)
		{
			// The chart list starts null and is filled by reference during the copy step; this
			// public entry point drops whatever it collects.
			List<FarPoint.Win.Spread.Chart.SpreadChart> charts = null;
			ProcessClipboardRange(copyOptions, ref charts);
		}

		/// <summary>
		/// Cut pipeline: resolve the range, check the worksheet and protection rules (all before
		/// any change, so a refusal leaves the sheet untouched), copy to the clipboard, then clear
		/// and repair. Chart objects copied along the way are handed back through charts.
		/// </summary>
		internal void ProcessClipboardRange(ClipboardCopyOptions copyOptions, ref List<FarPoint.Win.Spread.Chart.SpreadChart> charts)
		{
			// With no first owner the cut goes on; with one whose active view shows a modeless
			// form, nothing happens.
			RalraNo ralraNo = this.GetFirstOwner();
			if (ralraNo != null && ralraNo.ActiveView.IsModelessFormShowing)
			{
				return;
			}
			int row;
			int column;
			int rowCount;
			int columnCount;
			Model.CellRange selection = null;
			ClipboardOptions clipboardOptions = ClipboardOptions.AllHeadersAndFilterBar;
			// A data model that implements IGroupSupport ends the cut at once, before the
			// clipboard is touched.
			IGroupSupport groupSupport = this.Models.Data as IGroupSupport;
			if (groupSupport != null)
			{
				return;
			}
			bool resetCornerStyle = false;
			// A Row or Column of -1 in a selection stands for every row or every column, as the
			// expansion to 0 and RowCount/ColumnCount below shows.
			if (selectionModel.Count > 0)
			{
				selection = selectionModel[selectionModel.Count - 1];
				row = selection.Row;
				column = selection.Column;
				rowCount = selection.RowCount;
				columnCount = selection.ColumnCount;
				// Without any view the options stay AllHeadersAndFilterBar, which includes both
				// kinds of header.
				if (this.spreadViews.Count > 0)
				{
					clipboardOptions = ((SpreadView)this.spreadViews[0]).ClipboardOptions;
				}
				// The corner style is reset only when both header kinds are included, the whole
				// sheet (row and column -1) is selected and the corner style is unlocked.
				if ((clipboardOptions & ClipboardOptions.AllHeaders) == ClipboardOptions.AllHeaders && row == -1 && column == -1 && !this.SheetCornerStyle.Locked)
				{
					resetCornerStyle = true;
				}
				// When row headers are excluded from the clipboard (NoHeaders or RowHeaders only),
				// a whole-column selection becomes an explicit row span; with 100 rows, a
				// selection at row -1 becomes row 0 with rowCount 100.
				if (clipboardOptions == ClipboardOptions.NoHeaders || clipboardOptions == ClipboardOptions.RowHeaders)
				{
					if (row == -1)
					{
						row = 0;
						rowCount = this.RowCount;
					}
				}
				// Same expansion for columns when column headers are excluded: column -1 becomes
				// column 0 with columnCount equal to ColumnCount.
				if ((clipboardOptions == ClipboardOptions.NoHeaders || clipboardOptions == ClipboardOptions.ColumnHeaders) && column == -1)
				{
					column = 0;
					columnCount = this.ColumnCount;
				}
			}
			else
			{
				// No selection: the active cell alone is cut as a 1x1 range.
				row = this.ActiveRowIndex;
				column = this.ActiveColumnIndex;
				rowCount = 1;
				columnCount = 1;
				selection = null;
			}
			// A single-cell target inside a span grows to the whole span; active cell (2,3) in a
			// span at (2,2) of 2 rows by 3 columns gives row 2, column 2, 2x3.
			if (rowCount == 1 && columnCount == 1 && !spanModel.IsEmpty())
			{
				Model.CellRange span;
				if ((span = spanModel.Find(row, column)) != null)
				{
					row = span.Row;
					column = span.Column;
					rowCount = span.RowCount;
					columnCount = span.ColumnCount;
				}
			}
			Model.CellRange cutRange = new Model.CellRange(row, column, rowCount, columnCount);
			// Maps the copy options to worksheet manipulation options: Formatting keeps formats,
			// validations, conditional formats and CF tables; Values and both AsString forms use
			// Data; Formulas uses Formulas; anything else keeps All.
			sc.ManipulationOptions manipulationOptions = sc.ManipulationOptions.All;
			if (copyOptions == ClipboardCopyOptions.Formatting)
			{
				manipulationOptions = (sc.ManipulationOptions.Formatting | sc.ManipulationOptions.DataValidations | sc.ManipulationOptions.ConditionalFormats | sc.ManipulationOptions.CFTables);
			}
			else
			{
				switch (copyOptions)
				{
					case ClipboardCopyOptions.Values:
					case ClipboardCopyOptions.AsString:
					case ClipboardCopyOptions.AsStringSkipHidden:
						manipulationOptions = sc.ManipulationOptions.Data;
						break;
					default:
						if (copyOptions == ClipboardCopyOptions.Formulas)
						{
							manipulationOptions = sc.ManipulationOptions.Formulas;
						}
						break;
				}
			}
			Type stopType;
			string stopMessage;
			// End indexes are inclusive, so rows 4..6 are passed for row 4 with rowCount 3;
			// stopType and stopMessage are not used here.
			if (sc.Win.WorksheetExtension.ShouldStopClipboardCutting(this.worksheet, row, column, row + rowCount - 1, column + columnCount - 1, manipulationOptions, this.worksheet, out stopType, out stopMessage))
			{
				return;
			}
			// On a protected sheet, any locked cell in the range cancels the whole cut.
			if (this.Protect && this.IsCellRangeLocked(row, column, row + rowCount - 1, column + columnCount - 1))
			{
				return;
			}
			bool headerLocked = false;
			bool footerLocked = false;
			// For a whole-column selection that includes column headers, the header and footer
			// sheets are checked over all their rows for the same columns, and their lock state is
			// collected.
			if (row == -1 && selection != null && (clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders)
			{
				sc.Worksheet headerSheet = this.worksheet.ColumnHeaderSheet as sc.Worksheet;
				if (sc.Win.WorksheetExtension.ShouldStopClipboardCutting(headerSheet, 0, column, headerSheet.RowCount - 1, column + columnCount - 1, manipulationOptions, headerSheet, out stopType, out stopMessage))
				{
					return;
				}
				headerSheet = (this.worksheet.ColumnFooterSheet as sc.Worksheet);
				if (sc.Win.WorksheetExtension.ShouldStopClipboardCutting(headerSheet, 0, column, headerSheet.RowCount - 1, column + columnCount - 1, manipulationOptions, headerSheet, out stopType, out stopMessage))
				{
					return;
				}
				headerLocked = this.IsColumnHeaderRangeLocked(selection);
				footerLocked = this.IsColumnFooterRangeLocked(selection);
			}
			// For a whole-row selection that includes row headers, the row-header sheet is checked
			// over all its columns, and its lock state is merged into headerLocked.
			if (column == -1 && selection != null && (clipboardOptions & ClipboardOptions.RowHeaders) == ClipboardOptions.RowHeaders)
			{
				sc.Worksheet rowHeaderSheet = this.worksheet.RowHeaderSheet as sc.Worksheet;
				if (sc.Win.WorksheetExtension.ShouldStopClipboardCutting(rowHeaderSheet, row, 0, row + rowCount - 1, rowHeaderSheet.ColumnCount - 1, manipulationOptions, rowHeaderSheet, out stopType, out stopMessage))
				{
					return;
				}
				headerLocked |= this.IsRowHeaderRangeLocked(selection);
			}
			// Locked header or footer cells stop the cut only while the sheet is protected.
			if (this.Protect && (headerLocked || footerLocked))
			{
				return;
			}
			bool isSingleSpan = false;
			Model.CellRange copyRange = cutRange;
			// A range that exactly equals one span is copied as its 1x1 anchor only. rowCount and
			// columnCount drop to 1, so ClearCells later clears only the anchor. For a span (4,1)
			// of 3x2, the copy and clear both use (4,1,1,1).
			if (copyRange.Row != -1 && copyRange.Column != -1)
			{
				Model.CellRange spanCell;
				if ((spanCell = this.GetSpanCell(cutRange.Row, cutRange.Column)) != null && spanCell.Equals(cutRange))
				{
					copyRange = new Model.CellRange(cutRange.Row, cutRange.Column, 1, 1);
					rowCount = 1;
					columnCount = 1;
					isSingleSpan = true;
				}
			}
			// Copying happens before any clearing so the clipboard holds the original content;
			// true marks the copy as part of a cut.
			this.CopySelectionToClipboard(true, copyRange, copyOptions, ref charts);
			// These flags stay false when the option handling above already replaced -1 with
			// explicit indexes.
			bool allRows = row == -1 && rowCount == -1;
			bool allColumns = column == -1 && columnCount == -1;
			bool wholeSheet = allColumns && allRows;
			// Range groups are removed only when formatting is part of the cut, and only for whole
			// rows, whole columns or the whole sheet.
			if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
			{
				int groupRow = -1;
				int groupRowCount = -1;
				int groupColumn = -1;
				int groupColumnCount = -1;
				// Whole sheet: groups are removed over 0..RowCount and 0..ColumnCount. Whole rows
				// selected (allColumns): row groups over the cut rows. Whole columns (allRows):
				// column groups over the cut columns.
				if (wholeSheet)
				{
					groupRow = 0;
					groupRowCount = this.RowCount;
					groupColumn = 0;
					groupColumnCount = this.ColumnCount;
				}
				else
				{
					if (allColumns)
					{
						groupRow = row;
						groupRowCount = rowCount;
					}
					else
					{
						if (allRows)
						{
							groupColumn = column;
							groupColumnCount = columnCount;
						}
					}
				}
				if (wholeSheet || allColumns)
				{
					// The level count is read once, and RemoveRangeGroup is then called that many
					// times on the same range.
					int rowGroupLevels = ((IRangeGroupSupport)this).GetRangeGroupLevels(true);
					for (int i = 0; i < rowGroupLevels; i++)
					{
						((IRangeGroupSupport)this).RemoveRangeGroup(groupRow, groupRowCount, true);
					}
				}
				if (wholeSheet || allRows)
				{
					int columnGroupLevels = ((IRangeGroupSupport)this).GetRangeGroupLevels(false);
					for (int j = 0; j < columnGroupLevels; j++)
					{
						((IRangeGroupSupport)this).RemoveRangeGroup(groupColumn, groupColumnCount, false);
					}
				}
				// Views are refreshed once after group removal, and only when whole rows or
				// columns were affected.
				if (wholeSheet || allColumns || allRows)
				{
					this.RefreshOwningViews();
				}
			}
			List<Model.ITableRange> tables = null;
			Dictionary<string, string> totalRowTexts = null;
			// Only AsString, Formulas and Values count as content-only here, and only they trigger
			// the table preservation below.
			bool contentOnly = copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.Formulas || copyOptions == ClipboardCopyOptions.Values;
			if (this.RowCount > 0 && this.ColumnCount > 0)
			{
				// Tables in the area are captured before clearing so they can be restored. For
				// Formulas cuts, each table's last row is saved as tab- and CRLF-delimited text
				// keyed by table name, then pasted back afterwards.
				if (contentOnly && this.tableRanges3.TableCount > 0)
				{
					tables = this.TableViewManager.GetTableRangesInArea(row, column, rowCount, columnCount);
					if (copyOptions == ClipboardCopyOptions.Formulas && tables != null)
					{
						totalRowTexts = new Dictionary<string, string>();
						foreach (Model.ITableRange current in tables)
						{
							int firstColumn = current.FirstColumnIndex;
							int tableColumnCount = current.LastColumnIndex - firstColumn + 1;
							totalRowTexts[current.Name] = SpreadSerializer.GetRangeTextWithFlags(this, current.LastRowIndex, firstColumn, 1, tableColumnCount, false, false, false, false, "\r\n", "\t", "\"", false, false, false, false);
						}
					}
				}
			}
			// Direct style of the sheet-level entry (-1,-1), read before clearing.
			StyleInfo directInfo = this.StyleModel.GetDirectInfo(-1, -1, null);
			bool? savedLocked;
			// Its Locked value is kept only under legacy style behavior, for a whole-sheet cut,
			// and only when Locked was set explicitly; it is written back after ClearCells.
			if (ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None && wholeSheet && directInfo != null && directInfo.IsLockedSet())
			{
				savedLocked = new bool?(directInfo.Locked);
			}
			else
			{
				savedLocked = null;
			}
			bool? locked = savedLocked;

			// An exact-span cut with All, or any Formatting cut, removes the span at its anchor;
			// -1 indexes are passed as 0.
			if ((isSingleSpan && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
			{
				this.RemoveSpanCell((row == -1) ? 0 : row, (column == -1) ? 0 : column);
			}
			this.ClearCells(row, column, rowCount, columnCount, false, copyOptions, true, true);
			// Tables that clearing removed (no longer found by name) are added back. Their
			// generated column ids are cleared first, and for Formulas cuts the saved last-row
			// text is pasted back before the table is re-added.
			if (contentOnly && tables != null)
			{
				foreach (Model.ITableRange current2 in tables)
				{
					if (this.TableViewManager.FindTableByName(current2.Name) == null)
					{
						TableView tableView = current2 as TableView;
						if (tableView != null)
						{
							tableView.ClearGeneratedColumnIds();
						}
						if (copyOptions == ClipboardCopyOptions.Formulas)
						{
							int firstColumn = current2.FirstColumnIndex;
							int tableColumnCount = current2.LastColumnIndex - firstColumn + 1;
							SpreadSerializer.PasteTextToCells(this, current2.LastRowIndex, firstColumn, 1, tableColumnCount, true, false, false, false, totalRowTexts[current2.Name], "\r\n", "\t", "\"", false, false, false, false, false, false);
						}
						this.TableViewManager.AddTable(current2, false, true);
					}
				}
				totalRowTexts = null;
			}
			// After a whole-sheet cut with an unlocked corner, style models are rebound when there
			// is no owner or legacy style behavior is on. With an owner, locked styles are then
			// reapplied from its Style and Protect legacy flags.
			if (resetCornerStyle)
			{
				if (ralraNo == null || (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None)
				{
					this.RebindStyleModels();
					if (ralraNo != null)
					{
						LegacyBehaviors legacyBehaviors = ralraNo.LegacyBehaviors;
						this.SetLockedStyles((legacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None, (legacyBehaviors & LegacyBehaviors.Protect) != LegacyBehaviors.None, true);
					}
				}
			}
			this.notesContainer.Update();
			// A whole-column cut with All or Formatting passes false for the cut columns to
			// SetColumnRangeFilterAllowed.
			if (this.ColumnCount > 0 && row == -1 && (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting))
			{
				this.SetColumnRangeFilterAllowed(column, columnCount, false, true);
			}
			// Restores the sheet-level Locked value saved above, creating a direct style if
			// clearing removed it.
			if (locked.HasValue)
			{
				directInfo = this.StyleModel.GetDirectInfo(-1, -1, null);
				if (directInfo == null)
				{
					directInfo = new StyleInfo();
				}
				directInfo.Locked = locked.Value;
				this.StyleModel.SetDirectInfo(-1, -1, directInfo);
			}
			this.RefreshSpreadViews();
			// A row filter is re-evaluated after the cut unless it reports itself as manual.
			if (this.rowFilter != null && (!(this.rowFilter is IManualRowFilterSupport) || !((IManualRowFilterSupport)this.rowFilter).IsManual))
			{
				this.InvalidateRowFilter(true, true);
			}
			// Pending validation references are merged into one bounding range, and the pending
			// list is emptied before that range is redrawn.
			if (this.ValidationsInternal != null && this.ValidationsInternal.PendingReferences != null && this.ValidationsInternal.PendingCount != 0)
			{
				Model.CellRange[] invalidRanges;
				Model.CellRange bounds = this.MergeCellReferences(this.ValidationsInternal.PendingReferences, out invalidRanges);
				this.ValidationsInternal.PendingReferences = new sc.CellReference[0];
				this.ValidationsInternal.PendingCount = 0;
				if (bounds != null)
				{
					// The padding is 5 and 4 scaled by ScaleDimensionX and rounded; at 1.5 that is
					// 7.5, which Math.Round turns into 8, and 6.
					int imageWidth = (int)Math.Round((double)(5f * this.ScaleDimensionX));
					int imageHeight = (int)Math.Round((double)(4f * this.ScaleDimensionX));
					this.InvalidateViewRegion(bounds.Row, bounds.Column, bounds.RowCount, bounds.ColumnCount, imageWidth, imageHeight);
				}
			}
			// The owner raises a ClipboardChange state change only when it has handlers for it.
			if (ralraNo != null && ralraNo.HasStateChangedHandlers())
			{
				ralraNo.RaiseStateChanged(sc.UI.StateType.ClipboardChange);
			}
		}

		/// <summary>
		/// Returns the bounding range of the references, widened by ExpandRangeForBorder, or null
		/// with null ranges when the input is null or empty. The first reference seeds the result
		/// as a 1x1 range; each later one adds its whole span if it lies in one. For (2,3) and
		/// (5,1) the union covers rows 2..5 and columns 1..3.
		/// </summary>
		internal Model.CellRange MergeCellReferences(sc.CellReference[] references, out Model.CellRange[] ranges)
		{
			Model.CellRange result = null;
			ranges = null;
			if (references != null && references.Length != 0)
			{
				ranges = new Model.CellRange[references.Length];
				result = new Model.CellRange(references[0].Row, references[0].Column, 1, 1);
				for (int i = 1; i < references.Length; i++)
				{
					Model.CellRange spanCell = this.GetSpanCell(references[i].Row, references[i].Column);
					Model.CellRange cellRange = new Model.CellRange(references[i].Row, references[i].Column, 1, 1);
					if (spanCell != null)
					{
						result.UnionWith(spanCell);
					}
					else
					{
						result.UnionWith(cellRange);
					}
					ranges[i] = cellRange;
				}
				result = global::CellRangeListOps.ExpandRangeForBorder(result);
			}
			return result;
		}

		/// <summary>
		/// Makes each view's owner recompute volatile cells, so results that depend on the changed
		/// cells are updated.
		/// </summary>
		internal void RefreshSpreadViews()
		{
			foreach (SpreadView spreadView in this.spreadViews)
			{
				spreadView.Owner.RefreshVolatileCells();
			}
		}

		/// <summary>
		/// Simpler cut path: it resolves the range the same way but ignores spans, range groups,
		/// styles and filters. It copies with CopyToClipboard, then clears the range with
		/// ClearRange and restores tables.
		/// </summary>
		internal void ClearClipboardRange()
		{
			int row;
			int column;
			int rowCount;
			int columnCount;
			if (selectionModel.Count > 0)
			{
				Model.CellRange cellRange = selectionModel[selectionModel.Count - 1];
				row = cellRange.Row;
				column = cellRange.Column;
				rowCount = cellRange.RowCount;
				columnCount = cellRange.ColumnCount;
				ClipboardOptions clipboardOptions = ClipboardOptions.AllHeadersAndFilterBar;
				if (this.spreadViews.Count > 0)
				{
					clipboardOptions = ((SpreadView)this.spreadViews[0]).ClipboardOptions;
				}
				// Same header-driven expansion of -1 indexes as in ProcessClipboardRange.
				if (clipboardOptions == ClipboardOptions.NoHeaders || clipboardOptions == ClipboardOptions.RowHeaders)
				{
					if (row == -1)
					{
						row = 0;
						rowCount = this.RowCount;
					}
				}
				if ((clipboardOptions == ClipboardOptions.NoHeaders || clipboardOptions == ClipboardOptions.ColumnHeaders) && column == -1)
				{
					column = 0;
					columnCount = this.ColumnCount;
				}
			}
			else
			{
				row = this.ActiveRowIndex;
				column = this.ActiveColumnIndex;
				rowCount = 1;
				columnCount = 1;
			}
			// Copies before clearing, so the clipboard content is unaffected by the clear that
			// follows.
			this.CopyToClipboard();
			// Tables in the area are captured before clearing so any the clear removes can be
			// added back.
			List<Model.ITableRange> tables = (this.tableRanges3.TableCount > 0) ? this.TableViewManager.GetTableRangesInArea(row, column, rowCount, columnCount) : null;
			// Clears when the range has no locked cells or the sheet is not protected; only locked
			// cells on a protected sheet block the clear.
			if (!this.IsCellRangeLocked(row, column, row + rowCount - 1, column + columnCount - 1) || !this.Protect)
			{
				this.ClearRange(row, column, rowCount, columnCount, true);
				if (tables != null)
				{
					foreach (Model.ITableRange current in tables)
					{
						if (this.TableViewManager.FindTableByName(current.Name) == null)
						{
							TableView tableView = current as TableView;
							if (tableView != null)
							{
								tableView.ClearGeneratedColumnIds();
							}
							this.TableViewManager.AddTable(current, false, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Marks ranges on the owner's active view as the pending copy or cut region. Passed ranges
		/// are used as given; otherwise the selection is copied. Nothing happens without an owner,
		/// or with no ranges and an empty selection.
		/// </summary>
		internal void SetClipboardSelection(bool isCut, Model.CellRange[] ranges = null)
		{
			RalraNo ralraNo = this.RalraNo;
			if (ralraNo != null)
			{
				int count = selectionModel.Count;
				Model.CellRange[] array;
				if (ranges != null)
				{
					array = ranges;
				}
				else
				{
					if (count <= 0)
					{
						return;
					}
					array = new Model.CellRange[count];
					for (int i = 0; i < count; i++)
					{
						Model.CellRange cellRange = selectionModel[i];
						// For a cut, each selection is normalized (-1 becomes the full extent). If
						// a merged cell found in that extent does not match it exactly, the method
						// returns before any change. Rows 2..4 of column 1 meeting a merge at
						// (3,1) of 2x2 therefore stop it.
						if (isCut)
						{
							global::SpreadWorksheetAdapter sheet = this.worksheet;
							int startRow = cellRange.Row;
							int endRow;
							if (startRow < 0)
							{
								startRow = 0;
								endRow = sheet.RowCount - 1;
							}
							else
							{
								endRow = cellRange.Row2;
							}
							int startColumn = cellRange.Column;
							int endColumn;
							if (startColumn < 0)
							{
								startColumn = 0;
								endColumn = sheet.ColumnCount - 1;
							}
							else
							{
								endColumn = cellRange.Column2;
							}
							sc.Reference reference;
							if (sheet.SpreadLayout.FindMergedCell(startRow, startColumn, endRow, endColumn, out reference))
							{
								if (reference.RowCount != endRow - startRow + 1 || reference.ColumnCount != endColumn - startColumn + 1 || reference.Row != startRow || reference.Column != startColumn)
								{
									return;
								}
							}
						}
						// Stored copies keep the original -1 indexes; the normalization above is
						// only used for the merge check.
						array[i] = new Model.CellRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
					}
				}
				// The previous copy marking is reset before the new ranges become the selection
				// and are redrawn.
				SpreadView activeView = ralraNo.ActiveView2;
				activeView.ResetCopySelecting();
				this.SelectedRanges = array;
				for (int j = 0; j < array.Length; j++)
				{
					Model.CellRange cellRange2 = array[j];
					activeView.InvalidateCells(cellRange2.Row, cellRange2.Column, cellRange2.RowCount, cellRange2.ColumnCount);
				}
				// The sheet being marked becomes the owner's active sheet if it is not already.
				if (ralraNo.ActiveSheet != this)
				{
					ralraNo.ActiveSheet = this;
				}
				// Cut is recorded as 2 and copy as 1 on the view.
				activeView.IsUICopySelecting = isCut ? (byte)2 : (byte)1;
			}
		}

		/// <summary>
		/// Copies the current selection with all aspects and no cut marking.
		/// </summary>
		public void ClipboardCopy()
		{
			this.CopyClipboard(false);
		}

		internal void CopyClipboard(bool isCut)
		{
			// A null range lets CopyRangeWithCharts use the current selection, with all copy
			// options.
			this.CopyClipboardRange(isCut, null);
		}

		/// <summary>
		/// Copies the selected cells to the clipboard.
		/// </summary>
		/// <param name="copyOptions">The aspects of cells that can be copied.</param>
		public void ClipboardCopy(ClipboardCopyOptions copyOptions)
		{
			// Copies the current selection (null range) with the given options, not as a cut.
			this.CopyRangeWithCharts(false, null, copyOptions);
		}

		public void ClipboardCopy(Model.CellRange cellRange)
		{
			// Copies an explicit range with all aspects, independent of the selection.
			this.CopyRangeWithCharts(false, cellRange, ClipboardCopyOptions.All);
		}

		public void ClipboardCopy(Model.CellRange cellRange, ClipboardCopyOptions copyOptions)
		{
			// Copies an explicit range with the given options, not as a cut.
			this.CopyRangeWithCharts(false, cellRange, copyOptions);
		}

		internal void CopyClipboardRange(bool isCut, Model.CellRange range)
		{
			// All aspects are copied; isCut is passed through so a cut is marked as such.
			this.CopyRangeWithCharts(isCut, range, ClipboardCopyOptions.All);
		}
	}
}
