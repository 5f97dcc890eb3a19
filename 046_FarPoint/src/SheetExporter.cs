/*
 * Works out which part of a Spread SheetView has to be written to an Excel sheet and describes it
 * through the export interfaces: the row and column range, the per-row and per-column info
 * objects, and the borders of merged spans. A constructor fixes the area sizes, then collects span
 * borders, columns and rows in that order, widening the ExportFirst/Last Row/Column fields as
 * content turns up. Each row's first and last used columns come either from the nested
 * CellScanner, which walks sorted per-category column lists of the data and style models, or from
 * RowExportInfo's cell enumerator. Collecting borders switches flags on the sheet's models, and
 * Dispose puts them back, so every instance has to be disposed after the export.
 */
using System;
using System.Collections;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Collections.Generic;
using FarPoint.Win;
using FarPoint.Excel;

/// <summary>
/// Holds the export state for one sheet. The four areas are addressed everywhere by the pair
/// (rowHeader, columnHeader): both true is the corner, only columnHeader is the column header, only
/// rowHeader is the row header, and neither is the data area.
/// </summary>
internal class SheetExporter : IExportExcelSheetInfo1, IExportExcelSheetInfo, IDisposable
{
	#region Fields...

	/// <summary>
	/// Scanners built by each body pass of CollectRows for the data and row-header areas. They are
	/// null when CreateScanner declines, and rows then fall back to RowExportInfo cell enumeration.
	/// </summary>
	internal CellScanner DataScanner;
	internal CellScanner RowHeaderScanner;
	/// <summary>
	/// Static, so every instance shares it; CollectColumns starts its column loop at this index.
	/// </summary>
	private static int firstColumnIndex;
	private SpreadExcelExporter exporter;
	private int sheetIndex;
	private SheetView sheetView;
	/// <summary>
	/// Filled from the exporter only in the second constructor; StyleIndex is also reused as the
	/// default column style.
	/// </summary>
	private StyleInfo backgroundStyle;
	private int styleIndex;
	internal bool HasSpanModel;
	/// <summary>
	/// Area sizes in export cells, clipped so that headers plus data fit within MaxRows by
	/// MaxColumns. The column header takes export rows 0..ColumnHeaderRows-1 and the row header
	/// takes export columns 0..RowHeaderColumns-1, with the data following them.
	/// </summary>
	internal int ColumnHeaderRows;
	internal int RowHeaderColumns;
	internal int DataRows;
	internal int DataColumns;
	/// <summary>
	/// Inclusive export range. It starts out empty (first is one past the area end, last is -1) so
	/// the first content found sets both ends; if it is still empty at the end of construction,
	/// both ends collapse to 0.
	/// </summary>
	internal int ExportFirstRow;
	internal int ExportLastRow;
	internal int ExportFirstColumn;
	internal int ExportLastColumn;
	/// <summary>
	/// Sheet limits used for clipping: 1048576 rows by 16384 columns for the xlsx format, or 65536
	/// by 256 for the older xls format.
	/// </summary>
	internal int MaxRows;
	internal int MaxColumns;
	private bool exportRowHeader;
	private bool exportColumnHeader;
	private bool ignoreFormat;
	private bool useAlternatingRows;
	private bool useViewOrder;
	/// <summary>
	/// Bordered merged spans of each area in area-local coordinates; null when the area has no
	/// multi-cell span with a border, or when it was not collected.
	/// </summary>
	private RangeIndex<IBorder> dataBorders;
	private RangeIndex<IBorder> rowHeaderBorders;
	private RangeIndex<IBorder> columnHeaderBorders;
	private RangeIndex<IBorder> cornerBorders;
	/// <summary>
	/// Handed out by GetExportRows and GetExportColumns; left null when nothing was collected, and
	/// cleared by Dispose.
	/// </summary>
	private IExportExcelRowInfo[] exportRows;
	private IExportExcelColumnInfo[] exportColumns;
	/// <summary>
	/// Set when any column has a style override. It makes every body row count as used and the row
	/// range cover all data rows; only Initialize resets it.
	/// </summary>
	private bool hasColumnContent;
	internal bool SkipBody;
	internal ArrayList rowInfoList = new ArrayList();
	/// <summary>
	/// Original IgnoreFormula value of each area's DefaultSheetDataModel, which RestoreModels
	/// writes back; true when the model is of another type.
	/// </summary>
	private bool dataIgnoreFormula = true;
	private bool rowHeaderIgnoreFormula = true;
	private bool columnHeaderIgnoreFormula = true;
	private bool cornerIgnoreFormula = true;

	#endregion

	#region Ctor...

	/// <summary>
	/// Lighter setup with an explicit skipBody choice. Limits are always the xlsx ones, no
	/// background style is fetched, data-area span borders and data-area columns are not collected,
	/// and when body rows are collected the models are left out of the row check (skipModels true).
	/// </summary>
	public SheetExporter(SpreadExcelExporter exporter, SheetView sheetView, bool exportRowHeader, bool exportColumnHeader, bool ignoreFormat, bool useViewOrder, bool useAlternatingRows, bool skipBody)
	{
		this.SkipBody = skipBody;
		this.exporter = exporter;
		this.exporter.IsInitialized = true;
		this.sheetView = sheetView;
		this.exportRowHeader = exportRowHeader;
		this.exportColumnHeader = exportColumnHeader;
		this.ignoreFormat = ignoreFormat;
		this.useAlternatingRows = useAlternatingRows;
		this.useViewOrder = useViewOrder;
		MaxRows = 1048576;
		MaxColumns = 16384;
		ColumnHeaderRows = exportColumnHeader ? Math.Min(MaxRows, sheetView.ColumnHeader.RowCount) : 0;
		RowHeaderColumns = exportRowHeader ? Math.Min(MaxColumns, sheetView.RowHeader.ColumnCount) : 0;
		// Example: MaxRows 1048576, 2 column-header rows and a sheet of 2000000 rows give DataRows
		// = min(1048574, 2000000) = 1048574.
		DataRows = Math.Min(MaxRows - ColumnHeaderRows, sheetView.RowCount);
		DataColumns = Math.Min(MaxColumns - RowHeaderColumns, sheetView.ColumnCount);
		ExportFirstRow = ColumnHeaderRows + DataRows;
		ExportLastRow = -1;
		ExportFirstColumn = RowHeaderColumns + DataColumns;
		ExportLastColumn = -1;

		// The data model's flag is only read here. CollectSpanBorders never runs for the data area
		// in this constructor, so RestoreModels later writes back this same value. The
		// column-header flag read on the next line is replaced whenever CollectSpanBorders runs
		// for that area below.
		dataIgnoreFormula = (SelectDataModel(false, false) as DefaultSheetDataModel)?.IgnoreFormula ?? true;
		columnHeaderIgnoreFormula = (SelectDataModel(false, true) as DefaultSheetDataModel)?.IgnoreFormula ?? true;
		// Corner borders are collected only when both headers are exported, which matches the
		// corner restore in RestoreModels.
		if (exportColumnHeader && exportRowHeader)
			CollectSpanBorders(true, true, out cornerBorders, out cornerIgnoreFormula);

		List<IExportExcelColumnInfo> columns = new List<IExportExcelColumnInfo>();
		if (!skipBody && exportColumnHeader)
			CollectSpanBorders(false, true, out columnHeaderBorders, out columnHeaderIgnoreFormula);
		if (exportRowHeader)
			CollectSpanBorders(true, false, out rowHeaderBorders, out rowHeaderIgnoreFormula);
		// Only row-header columns are collected by this constructor.
		if (exportRowHeader)
			CollectColumns(true, columns);
		if (columns.Count > 0)
			exportColumns = columns.ToArray();

		List<IExportExcelRowInfo> rows = new List<IExportExcelRowInfo>();
		// The header pass runs before the body pass, so rows end up in export order.
		if (exportColumnHeader)
			CollectRows(true, rows, false);
		// With skipBody the list holds header rows only, and the row range below comes from them
		// alone.
		if (!skipBody)
			CollectRows(false, rows, true);
		if (rows.Count > 0)
		{
			exportRows = rows.ToArray();
			// The first and last collected rows supply the row range, replacing any row extent set
			// earlier by span borders.
			ExportFirstRow = rows[0].RowIndex;
			ExportLastRow = rows[rows.Count - 1].RowIndex;
		}
		// Nothing was found, so both ends collapse to 0 and the range still names one cell.
		if (ExportFirstRow > ExportLastRow)
		{
			ExportFirstRow = 0;
			ExportLastRow = 0;
		}
		if (ExportFirstColumn > ExportLastColumn)
		{
			ExportFirstColumn = 0;
			ExportLastColumn = 0;
		}
	}

	/// <summary>
	/// Full setup from the exporter's settings. It picks the limits by export mode, fetches the
	/// background style, and then runs Initialize, which collects borders, columns and rows for all
	/// exported areas.
	/// </summary>
	public SheetExporter(SpreadExcelExporter exporter, int sheetIndex, SheetView sheetView)
	{
		this.exporter = exporter;
		this.sheetIndex = sheetIndex;
		this.sheetView = sheetView;
		exportRowHeader = exporter.HasRowHeader;
		exportColumnHeader = exporter.HasColumnHeader;
		ignoreFormat = exporter.IsBackwardCompatible;
		useAlternatingRows = exporter.SaveData;
		useViewOrder = exporter.HasRowHeaders;
		// Optimized mode uses the xlsx limits; every other mode uses the xls limits.
		if (Context.ExportMode == SpreadExcelExporter.ExportMode2.Optimized)
		{
			MaxRows = 1048576;
			MaxColumns = 16384;
		}
		else
		{
			MaxRows = 65536;
			MaxColumns = 256;
		}
		ColumnHeaderRows = exportColumnHeader ? Math.Min(MaxRows, sheetView.ColumnHeader.RowCount) : 0;
		RowHeaderColumns = exportRowHeader ? Math.Min(MaxColumns, sheetView.RowHeader.ColumnCount) : 0;
		DataRows = Math.Min(MaxRows - ColumnHeaderRows, sheetView.RowCount);
		DataColumns = Math.Min(MaxColumns - RowHeaderColumns, sheetView.ColumnCount);
		exporter.GetBackgroundInfo(sheetView, out styleIndex, out backgroundStyle);
		HasSpanModel = exporter.IsPlainSheetStyle(sheetView);
		Initialize();
	}

	#endregion

	#region Properties...

	internal SpreadExcelExporter Context
	{
		get { return exporter; }
	}

	internal SheetView View
	{
		get { return sheetView; }
	}

	public int SheetIndex
	{
		get { return sheetIndex; }
	}

	public int StyleIndex
	{
		get { return styleIndex; }
	}

	#endregion

	#region IExportExcelSheetInfo...

	/// <summary>
	/// Uses the axis model's default size (index -1), turning a negative size into -1, together
	/// with the sheet background style. The third argument is true only when a background style
	/// index exists.
	/// </summary>
	public IExportExcelColumnInfo GetDefaultColumnInfo()
	{
		int width = sheetView.ColumnAxisModel.GetSize(-1);
		return new ColumnExportInfo(StyleIndex, width >= 0 ? width : -1, StyleIndex >= 0);
	}

	/// <summary>
	/// The range is inclusive and is meaningful only after construction; at its smallest it is
	/// 0..0.
	/// </summary>
	public void GetExportRange(out int firstRow, out int lastRow, out int firstColumn, out int lastColumn)
	{
		firstRow = ExportFirstRow;
		lastRow = ExportLastRow;
		firstColumn = ExportFirstColumn;
		lastColumn = ExportLastColumn;
	}

	public IExportExcelColumnInfo[] GetExportColumns()
	{
		return exportColumns;
	}

	public IExportExcelRowInfo[] GetExportRows()
	{
		return exportRows;
	}

	/// <summary>
	/// Puts back the model flags changed while collecting borders and drops the collected row and
	/// column arrays, so those are no longer available afterwards.
	/// </summary>
	public void Dispose()
	{
		RestoreModels();
	}

	#endregion

	#region Model selection...

	/// <summary>
	/// Picks an area's style model. A mapper wrapper is replaced by its Target so later type tests
	/// see the underlying model; a Target that is not an ISheetStyleModel yields null from the
	/// as-cast.
	/// </summary>
	internal ISheetStyleModel SelectStyleModel(bool rowHeader, bool columnHeader)
	{
		ISheetStyleModel model;
		if (rowHeader & columnHeader)
			model = sheetView.SheetCornerStyleModel;
		else if (columnHeader)
			model = sheetView.ColumnHeaderStyleModel;
		else if (rowHeader)
			model = sheetView.RowHeaderStyleModel;
		else
			model = sheetView.StyleModel;

		if (model is IMapperSupport)
			model = ((IMapperSupport)model).Target as ISheetStyleModel;
		return model;
	}

	/// <summary>
	/// Same choice for data models. A grouping wrapper is replaced by its TargetModel so tests for
	/// DefaultSheetDataModel or WorksheetDataModel see the real model.
	/// </summary>
	internal ISheetDataModel SelectDataModel(bool rowHeader, bool columnHeader)
	{
		ISheetDataModel model;
		if (rowHeader & columnHeader)
			model = sheetView.SheetCornerDataModel;
		else if (columnHeader)
			model = sheetView.ColumnHeaderDataModel;
		else if (rowHeader)
			model = sheetView.RowHeaderDataModel;
		else
			model = sheetView.DataModel;

		if (model is IGroupSupport)
			model = ((IGroupSupport)model).TargetModel;
		return model;
	}

	/// <summary>
	/// Returns null, which turns span borders off for the area, when header spans meet view indexes
	/// set on that header's axis, or when data spans meet view order with view indexes on either
	/// axis. CollectSpanBorders uses span coordinates as they stand.
	/// </summary>
	internal ISheetSpanModel SelectSpanModel(bool rowHeader, bool columnHeader)
	{
		ISheetSpanModel model = null;
		if (rowHeader & columnHeader)
		{
			model = sheetView.SheetCornerSpanModel;
		}
		else if (columnHeader)
		{
			if (!sheetView.Models.IsAnyColumnViewIndexSet())
				model = sheetView.ColumnHeaderSpanModel;
		}
		else if (rowHeader)
		{
			if (!sheetView.Models.IsAnyRowViewIndexSet())
				model = sheetView.RowHeaderSpanModel;
		}
		else if (!useViewOrder || !sheetView.Models.IsAnyColumnViewIndexSet() && !sheetView.Models.IsAnyRowViewIndexSet())
		{
			model = sheetView.SpanModel;
		}
		return model;
	}

	/// <summary>
	/// Mirrors CreateScanner: the column header never gets a scanner.
	/// </summary>
	internal CellScanner SelectScanner(bool rowHeader, bool columnHeader)
	{
		if (columnHeader)
			return null;
		if (rowHeader)
			return RowHeaderScanner;
		return DataScanner;
	}

	#endregion

	#region Borders...

	/// <summary>
	/// Maps the area pair to its border index the same way SelectStyleModel maps it to a model.
	/// </summary>
	private RangeIndex<IBorder> GetBorderIndex(bool rowHeader, bool columnHeader)
	{
		if (rowHeader & columnHeader)
			return cornerBorders;
		if (columnHeader)
			return columnHeaderBorders;
		if (rowHeader)
			return rowHeaderBorders;
		return dataBorders;
	}

	/// <summary>
	/// True when a bordered span of the area covers the given area-local row. This keeps a row that
	/// has no cell content but lies inside a bordered span.
	/// </summary>
	private bool HasBorderInRow(bool rowHeader, bool columnHeader, int row)
	{
		RangeIndex<IBorder> borders = GetBorderIndex(rowHeader, columnHeader);
		if (borders == null)
			return false;
		// Uses the column-first argument order of the Add call in CollectSpanBorders, with -1 in
		// both column slots and a height of one row.
		List<IBorder> found = borders.FindValues(-1, row, -1, 1);
		return found != null && found.Count > 0;
	}

	/// <summary>
	/// Returns the bordered spans touching a row, sorted by left column, as parallel arrays of
	/// CellRange (row, column, rowCount, columnCount) and border. Both stay null when the area has
	/// no index or FindEntries returns null.
	/// </summary>
	internal void GetBorderRanges(bool rowHeader, bool columnHeader, int row, out CellRange[] ranges, out IBorder[] values)
	{
		ranges = null;
		values = null;
		RangeIndex<IBorder> borders = GetBorderIndex(rowHeader, columnHeader);
		if (borders == null)
			return;

		List<RangeIndex<IBorder>.IndexEntry> entries = borders.FindEntries(-1, row, -1, 1);
		if (entries != null)
		{
			entries.Sort(new Comparison<RangeIndex<IBorder>.IndexEntry>(CompareByLeft));
			ranges = new CellRange[entries.Count];
			values = new IBorder[entries.Count];
			int index = 0;
			foreach (RangeIndex<IBorder>.IndexEntry entry in entries)
			{
				RangeIndex<IBorder>.RangeBounds bounds = entry.Bounds;
				// The index bounds are turned back into an origin plus counts by subtracting top
				// from bottom and left from right.
				ranges[index] = new CellRange(bounds.Top, bounds.Left, bounds.Bottom - bounds.Top, bounds.Right - bounds.Left);
				values[index] = entry.Value;
				index++;
			}
		}
	}

	private int CompareByLeft(RangeIndex<IBorder>.IndexEntry x, RangeIndex<IBorder>.IndexEntry y)
	{
		return x.Bounds.Left.CompareTo(y.Bounds.Left);
	}

	#endregion

	#region Scanning...

	/// <summary>
	/// Builds a scanner only when the data model supports the fast value queries, and never for
	/// column headers. When formatting is kept, both query interfaces must be present; when it is
	/// ignored, styleQuery stays null and the scanner looks at values only.
	/// </summary>
	private CellScanner CreateScanner(bool rowHeader, bool columnHeader)
	{
		if (columnHeader)
			return null;

		CellScanner scanner = null;
		Size size = GetAreaSize(rowHeader, columnHeader);
		ISheetStyleModel styleModel = SelectStyleModel(rowHeader, columnHeader);
		ISheetDataModel dataModel = SelectDataModel(rowHeader, columnHeader);
		ICellValueQuery valueQuery = dataModel as ICellValueQuery;
		ICellStyleQuery styleQuery = null;
		bool supported = valueQuery != null && valueQuery.IsSupportedFindingValueDataUsed();
		bool hasValueQuery = false;
		bool hasStyleQuery = false;
		if (!ignoreFormat)
		{
			hasValueQuery = valueQuery != null;
			styleQuery = styleModel as ICellStyleQuery;
			hasStyleQuery = styleQuery != null;
		}
		if (supported)
		{
			// When formatting is not ignored, a scanner is only built if both queries are available.
			if (ignoreFormat || hasValueQuery & hasStyleQuery)
			{
				// View-order scanning applies only to the data area, and only when columns really
				// are reordered.
				bool useViewColumns = !rowHeader && useViewOrder && sheetView.Models.IsAnyColumnViewIndexSet();
				scanner = new CellScanner(valueQuery, styleQuery, sheetView, size.Width, rowHeader, useViewColumns, ignoreFormat);
			}
		}
		return scanner;
	}

	/// <summary>
	/// Width is the area's column count and height its row count; for the corner, both header sizes
	/// apply.
	/// </summary>
	private Size GetAreaSize(bool rowHeader, bool columnHeader)
	{
		return new Size(rowHeader ? RowHeaderColumns : DataColumns, columnHeader ? ColumnHeaderRows : DataRows);
	}

	/// <summary>
	/// Runs in a fixed order. Span borders come first because they can only raise the last row and
	/// column. Columns come next because they may set hasColumnContent, which CollectRows reads.
	/// Rows come last.
	/// </summary>
	private void Initialize()
	{
		ExportFirstRow = ColumnHeaderRows + DataRows;
		ExportLastRow = -1;
		ExportFirstColumn = RowHeaderColumns + DataColumns;
		ExportLastColumn = -1;

		if (exportColumnHeader && exportRowHeader)
			CollectSpanBorders(true, true, out cornerBorders, out cornerIgnoreFormula);
		if (exportColumnHeader)
			CollectSpanBorders(false, true, out columnHeaderBorders, out columnHeaderIgnoreFormula);
		if (exportRowHeader)
			CollectSpanBorders(true, false, out rowHeaderBorders, out rowHeaderIgnoreFormula);
		// Data span borders are always collected here, which also sets the data model's
		// IgnoreFormula to false until Dispose.
		CollectSpanBorders(false, false, out dataBorders, out dataIgnoreFormula);

		hasColumnContent = false;
		List<IExportExcelColumnInfo> columns = new List<IExportExcelColumnInfo>();
		if (exportRowHeader)
			CollectColumns(true, columns);
		// Row-header columns go in before data columns so the list is in export order.
		CollectColumns(false, columns);
		if (columns.Count > 0)
			exportColumns = columns.ToArray();

		List<IExportExcelRowInfo> rows = new List<IExportExcelRowInfo>();
		if (exportColumnHeader)
			CollectRows(true, rows, false);
		// The body pass here uses the data-area models (skipModels false) and builds both
		// scanners.
		CollectRows(false, rows, false);
		if (rows.Count > 0)
		{
			exportRows = rows.ToArray();
			ExportFirstRow = rows[0].RowIndex;
			ExportLastRow = rows[rows.Count - 1].RowIndex;
		}
		if (ExportFirstRow > ExportLastRow)
		{
			ExportFirstRow = 0;
			ExportLastRow = 0;
		}
		if (ExportFirstColumn > ExportLastColumn)
		{
			ExportFirstColumn = 0;
			ExportLastColumn = 0;
		}
	}

	/// <summary>
	/// Adds a ColumnExportInfo for each visible column of one area and widens the column range for
	/// columns with a style override. Nothing is collected when formatting is ignored.
	/// </summary>
	private void CollectColumns(bool rowHeader, List<IExportExcelColumnInfo> columns)
	{
		if (ignoreFormat)
			return;

		int columnOffset = rowHeader ? 0 : RowHeaderColumns;
		int columnCount = rowHeader ? RowHeaderColumns : DataColumns;
		for (int viewColumn = firstColumnIndex; viewColumn < columnCount; viewColumn++)
		{
			int modelColumn;
			// Data columns follow view order when requested; row-header columns are never
			// remapped. The export column is always the view position plus the row-header offset.
			if (useViewOrder && !rowHeader)
				modelColumn = sheetView.GetModelColumnFromViewColumn(viewColumn);
			else
				modelColumn = viewColumn;
			int exportColumn = viewColumn + columnOffset;

			ColumnExportInfo info = new ColumnExportInfo(this, modelColumn, exportColumn, rowHeader);
			if (info.HasStyleOverride)
			{
				if (ExportFirstColumn > exportColumn)
					ExportFirstColumn = exportColumn;
				if (ExportLastColumn < exportColumn)
					ExportLastColumn = exportColumn;
				hasColumnContent = true;
			}
			if (info.Visible)
				columns.Add(info);
		}

		// Example: with 2 header rows and 10 data rows, one column override makes export rows
		// 2..11 part of the range. hasColumnContent is not reset between the two calls, so an
		// override in the row header also triggers this during the data-column pass.
		if (hasColumnContent)
		{
			if (ExportFirstRow > ColumnHeaderRows)
				ExportFirstRow = ColumnHeaderRows;
			if (ExportLastRow < ColumnHeaderRows + DataRows - 1)
				ExportLastRow = ColumnHeaderRows + DataRows - 1;
		}
	}

	/// <summary>
	/// Builds a RowExportInfo for each row of one area (column header or body) and keeps the used
	/// ones. For each row it first decides whether the row-header part and the data part are used,
	/// then finds each part's first and last used columns, widening the export column range as it
	/// goes. With skipModels the style and data models stay null, so only the scanners and the cell
	/// enumerator judge body rows.
	/// </summary>
	private void CollectRows(bool columnHeader, List<IExportExcelRowInfo> rows, bool skipModels = false)
	{
		// Guard for a header pass requested while the column header is not exported.
		if (columnHeader && !exportColumnHeader)
			return;

		int rowOffset = columnHeader ? 0 : ColumnHeaderRows;
		int rowCount = columnHeader ? ColumnHeaderRows : DataRows;
		ISheetStyleModel styleModel = null;
		ISheetDataModel dataModel = null;
		int modelRowCount = rowCount;
		// Only the body pass uses the data-area models. modelRowCount then becomes the model's own
		// row count, which can differ from the clipped DataRows.
		if (!columnHeader && !skipModels)
		{
			styleModel = SelectStyleModel(false, false);
			dataModel = SelectDataModel(false, false);
			modelRowCount = dataModel.RowCount;
		}

		// Scanners are rebuilt on each body pass and stored in the fields, so SelectScanner
		// returns the ones from the latest pass.
		bool hasRowHeaderScanner = false;
		bool hasDataScanner = false;
		if (!columnHeader)
		{
			if (exportRowHeader)
			{
				RowHeaderScanner = CreateScanner(true, false);
				if (RowHeaderScanner != null)
					hasRowHeaderScanner = true;
			}
			DataScanner = CreateScanner(false, false);
			if (DataScanner != null)
				hasDataScanner = true;
		}

		// One breakIndex serves all body rows, so FindLastCellColumn resumes from the enumerator
		// break reached on the previous row.
		int breakIndex = -1;
		int firstColumn, lastColumn;
		int firstUsedRow = 0;
		int lastUsedRow = rowCount - 1;
		// With worksheet models and a data scanner, the used row span narrows to the first..last
		// non-empty style or data row. A -1 (none) from a first-row query becomes int.MaxValue so
		// Math.Min picks the other value; for example, a first style row of -1 and a first data
		// row of 7 give firstUsedRow 7.
		if (hasDataScanner && styleModel is WorksheetStyleModel && dataModel is WorksheetDataModel)
		{
			WorksheetStyleModel worksheetStyles = (WorksheetStyleModel)styleModel;
			WorksheetDataModel worksheetData = (WorksheetDataModel)dataModel;
			int firstStyleRow = worksheetStyles.FirstNonEmptyStyleRow();
			int firstDataRow = worksheetData.FirstNonEmptyDataRow();
			firstStyleRow = firstStyleRow == -1 ? int.MaxValue : firstStyleRow;
			firstDataRow = firstDataRow == -1 ? int.MaxValue : firstDataRow;
			firstUsedRow = Math.Min(firstStyleRow, firstDataRow);
			lastUsedRow = Math.Max(worksheetStyles.LastNonEmptyStyleRow(), worksheetData.LastNonEmptyDataRow());
		}

		for (int viewRow = 0; viewRow < rowCount; viewRow++)
		{
			// A column override marks every body part as used without a per-row check. When the
			// row header is not exported, its part starts out checked but unused.
			bool bodyChecked = hasColumnContent;
			bool bodyUsed = hasColumnContent;
			bool headerChecked = !exportRowHeader;
			bool headerUsed = false;

			int modelRow;
			if (useViewOrder && !columnHeader)
				modelRow = sheetView.GetModelRowFromViewRow(viewRow);
			else
				modelRow = viewRow;
			int exportRow = viewRow + rowOffset;

			RowExportInfo rowInfo = new RowExportInfo(this, modelRow, exportRow, columnHeader);
			// rowHasStyle is passed to the data scanner so that column styles can count in this
			// row.
			bool rowHasStyle = rowInfo.StyleIndex != -1;

			// row header part of the row
			if (rowInfo.HasLeftCells)
			{
				ExtendColumnRange(0, RowHeaderColumns - 1);
				headerChecked = true;
				headerUsed = true;
			}
			// The row-header part is scanned only when a scanner exists. RowHasContent gets
			// HasLeftCells by ref, but its row-formula branch is skipped for row headers.
			if (!headerChecked & hasRowHeaderScanner)
			{
				headerChecked = true;
				if (RowHasContent(true, modelRow, false, RowHeaderScanner, ref rowInfo.HasLeftCells))
					headerUsed = true;
			}
			// Without a scanner the part is assumed used, and the bounds search below makes the
			// final decision.
			if (!headerChecked)
				headerUsed = true;

			// data part of the row
			if (rowInfo.HasRightCells)
			{
				ExtendColumnRange(RowHeaderColumns, RowHeaderColumns + DataColumns - 1);
				bodyChecked = true;
				bodyUsed = true;
			}
			// Data part with a scanner. Rows at or past modelRowCount stay unused. Inside
			// firstUsedRow..lastUsedRow a row counts as used outright, and a row formula (when
			// formatting is kept) turns the whole data width on. Outside that span, RowHasContent
			// decides.
			if (!bodyChecked & hasDataScanner)
			{
				bodyChecked = true;
				if (modelRow < modelRowCount)
				{
					if (modelRow >= firstUsedRow && modelRow <= lastUsedRow)
					{
						ICellValueQuery valueQuery = DataScanner.DataModel;
						if (!ignoreFormat && valueQuery.HasRowGotRowFormula(modelRow))
							rowInfo.HasRightCells = true;
						bodyUsed = true;
						if (rowInfo.HasRightCells)
							ExtendColumnRange(RowHeaderColumns, RowHeaderColumns + DataColumns - 1);
					}
					else if (RowHasContent(false, modelRow, rowHasStyle, DataScanner, ref rowInfo.HasRightCells))
					{
						bodyUsed = true;
						if (rowInfo.HasRightCells)
							ExtendColumnRange(RowHeaderColumns, RowHeaderColumns + DataColumns - 1);
					}
				}
			}
			// No scanner. Column-header rows are always used. Body rows below modelRowCount are
			// used unless a model that supports optimized enumeration reports the row as unused in
			// both the data model and the style model; a model without that support is assumed
			// used.
			if (!bodyChecked)
			{
				if (columnHeader)
				{
					bodyUsed = true;
				}
				else if (viewRow < modelRowCount)
				{
					if (dataModel is IOptimizedEnumerationSupport)
					{
						if (dataModel.IsRowUsed(modelRow))
							bodyUsed = true;
					}
					else
					{
						bodyUsed = true;
					}
					if (!bodyUsed)
					{
						if (styleModel is IOptimizedEnumerationSupport)
						{
							if (styleModel.IsRowUsed(modelRow))
								bodyUsed = true;
						}
						else
						{
							bodyUsed = true;
						}
					}
				}
			}

			// bounds of the row header part
			if (rowInfo.HasLeftCells)
			{
				// HasLeftCells covers the full row-header width.
				rowInfo.SetBounds(true, 0, RowHeaderColumns - 1, true);
			}
			else if (headerUsed)
			{
				// Scanner path: a forward scan and a backward scan give the first and last used
				// columns, and the scan positions are handed to the row through SetBoundary. When
				// nothing is found, the part still counts as used if a span border crosses the
				// row.
				if (hasRowHeaderScanner)
				{
					ScanBounds bounds = new ScanBounds();
					if ((firstColumn = FindFirstColumn(true, modelRow, false, RowHeaderScanner, bounds)) != -1)
					{
						lastColumn = FindLastColumn(true, modelRow, false, RowHeaderScanner, bounds);
						ExtendColumnRange(firstColumn, lastColumn);
						rowInfo.SetBounds(true, firstColumn, lastColumn, true);
						rowInfo.SetBoundary(true, bounds);
						headerUsed = true;
					}
					else
					{
						rowInfo.SetBounds(true, -1, -1, false);
						headerUsed = HasBorderInRow(true, columnHeader, modelRow);
					}
				}
				else if ((firstColumn = FindFirstCellColumn(true, rowInfo)) != -1)
				{
					// Enumerator path for the row header, with a fresh break index for each row,
					// unlike the data part.
					int headerBreakIndex = -1;
					lastColumn = FindLastCellColumn(true, rowInfo, ref headerBreakIndex);
					ExtendColumnRange(firstColumn, lastColumn);
					rowInfo.SetBounds(true, firstColumn, lastColumn, true);
					headerUsed = true;
				}
				else
				{
					rowInfo.SetBounds(true, -1, -1, false);
					headerUsed = HasBorderInRow(true, columnHeader, modelRow);
				}
			}
			else
			{
				rowInfo.SetBounds(true, -1, -1, false);
				headerUsed = HasBorderInRow(true, columnHeader, modelRow);
			}

			// bounds of the data part
			if (rowInfo.HasRightCells)
			{
				// A row formula or HasRightCells covers the whole data width, stored in area-local
				// columns 0..DataColumns-1.
				rowInfo.SetBounds(false, 0, DataColumns - 1, true);
			}
			else if (bodyUsed)
			{
				if (hasDataScanner)
				{
					ScanBounds bounds = new ScanBounds();
					if ((firstColumn = FindFirstColumn(false, modelRow, rowHasStyle, DataScanner, bounds)) != -1)
					{
						lastColumn = FindLastColumn(false, modelRow, rowHasStyle, DataScanner, bounds);
						// Scanner columns are area-local, so the row-header width is added to get
						// export columns, while the row keeps the local values.
						ExtendColumnRange(firstColumn + RowHeaderColumns, lastColumn + RowHeaderColumns);
						rowInfo.SetBounds(false, firstColumn, lastColumn, true);
						rowInfo.SetBoundary(false, bounds);
						bodyUsed = true;
					}
					else
					{
						rowInfo.SetBounds(false, -1, -1, false);
						bodyUsed = HasBorderInRow(false, columnHeader, modelRow);
					}
				}
				else if ((firstColumn = FindFirstCellColumn(false, rowInfo)) != -1)
				{
					lastColumn = FindLastCellColumn(false, rowInfo, ref breakIndex);
					ExtendColumnRange(firstColumn, lastColumn);
					// On this path the enumerator's columns go to ExtendColumnRange as they are,
					// so the row-header width is subtracted to get the row's local bounds.
					rowInfo.SetBounds(false, firstColumn - RowHeaderColumns, lastColumn - RowHeaderColumns, true);
					bodyUsed = true;
				}
				else
				{
					rowInfo.SetBounds(false, -1, -1, false);
					bodyUsed = HasBorderInRow(false, columnHeader, modelRow);
				}
			}
			else
			{
				rowInfo.SetBounds(false, -1, -1, false);
				bodyUsed = HasBorderInRow(false, columnHeader, modelRow);
			}

			// A row with no used part is still exported when it has a custom height.
			if (headerUsed | bodyUsed || rowInfo.HasCustomHeight)
				rows.Add(rowInfo);
		}
	}

	/// <summary>
	/// Only ever widens the range; both arguments are inclusive export columns.
	/// </summary>
	private void ExtendColumnRange(int firstColumn, int lastColumn)
	{
		if (ExportFirstColumn > firstColumn)
			ExportFirstColumn = firstColumn;
		if (ExportLastColumn < lastColumn)
			ExportLastColumn = lastColumn;
	}

	/// <summary>
	/// Quick row-level test on the scanner's models, run before any column search. With formatting
	/// kept, a data row counts when it has a row formula (reported back through hasRowFormula) or
	/// any direct formula. A row in either area counts when some column has a column formula, when
	/// the row has a style and some column has a column style, or when a cell has a direct style.
	/// Values are checked in every case.
	/// </summary>
	private bool RowHasContent(bool rowHeader, int row, bool rowHasStyle, CellScanner scanner, ref bool hasRowFormula)
	{
		ICellValueQuery valueQuery = scanner.DataModel;
		ICellStyleQuery styleQuery = scanner.StyleModel;
		if (!ignoreFormat)
		{
			if (!rowHeader)
			{
				if (valueQuery.HasRowGotRowFormula(row))
				{
					hasRowFormula = true;
					return true;
				}
				if (valueQuery.HasAnyCellInRowGotDirectFormula(row))
					return true;
			}
			if (scanner.HasColumnFormulas)
				return true;
			if (rowHasStyle && scanner.HasColumnStyles)
				return true;
			if (styleQuery.HasAnyCellInRowGotDirectStyle(row))
				return true;
		}
		if (valueQuery.HasAnyCellInRowGotValue(row))
			return true;
		return false;
	}

	/// <summary>
	/// Resets the scanner forward over all its columns for this row and returns the first used
	/// column, or -1. In view-order mode it stores the list position in bounds.Start and converts
	/// the model column to a view column; otherwise it records the five cursor positions as the
	/// first side of bounds, in the form Reset accepts as colRange.
	/// </summary>
	private int FindFirstColumn(bool rowHeader, int row, bool rowHasStyle, CellScanner scanner, ScanBounds bounds)
	{
		bool useViewColumns = !rowHeader && useViewOrder && sheetView.Models.IsAnyColumnViewIndexSet();
		scanner.Reset(row, null, rowHasStyle, true);
		int column = scanner.NextColumn();
		if (column == -1)
			return -1;

		if (useViewColumns)
		{
			bounds.Start = scanner.GetListIndex();
			return sheetView.GetViewColumnFromModelColumn(column);
		}
		bounds.ValueFirst = scanner.GetValueCursor();
		bounds.FormulaFirst = scanner.GetFormulaCursor();
		bounds.ColumnFormulaFirst = scanner.GetColumnFormulaCursor();
		bounds.StyleFirst = scanner.GetStyleCursor();
		bounds.ColumnStyleFirst = scanner.GetColumnStyleCursor();
		return column;
	}

	/// <summary>
	/// Backward counterpart of FindFirstColumn: it resets to the end, takes PreviousColumn, and
	/// stores End or the five last positions. Its Reset is passed no bounds, so the earlier forward
	/// result does not limit it.
	/// </summary>
	private int FindLastColumn(bool rowHeader, int row, bool rowHasStyle, CellScanner scanner, ScanBounds bounds)
	{
		bool useViewColumns = !rowHeader && useViewOrder && sheetView.Models.IsAnyColumnViewIndexSet();
		scanner.Reset(row, null, rowHasStyle, false);
		int column = scanner.PreviousColumn();
		if (column == -1)
			return -1;

		if (useViewColumns)
		{
			bounds.End = scanner.GetListIndex();
			return sheetView.GetViewColumnFromModelColumn(column);
		}
		bounds.ValueLast = scanner.GetValueCursor();
		bounds.FormulaLast = scanner.GetFormulaCursor();
		bounds.ColumnFormulaLast = scanner.GetColumnFormulaCursor();
		bounds.StyleLast = scanner.GetStyleCursor();
		bounds.ColumnStyleLast = scanner.GetColumnStyleCursor();
		return column;
	}

	/// <summary>
	/// Returns the column index of the first cell with content reported by the row's cell
	/// enumerator, or -1.
	/// </summary>
	private int FindFirstCellColumn(bool rowHeader, RowExportInfo row)
	{
		RowExportInfo.CellEnumerator cells = row.CreateCellEnumerator(rowHeader, false);
		while (cells.MoveNext())
		{
			if (cells.HasCellContent())
			{
				cells.Dispose();
				return cells.CellColumnIndex;
			}
		}
		cells.Dispose();
		return -1;
	}

	/// <summary>
	/// Starts from ExportLastColumn and searches only past it, moving the result when the resumed
	/// enumerator finds content. Example: row-header width 1, 10 data columns and ExportLastColumn
	/// 4 give a scan positioned at local index 3 and resumed from breakIndex. If ExportLastColumn
	/// already reaches the area's last column (1 + 10 - 1 = 10), no scan is made and 10 is
	/// returned.
	/// </summary>
	private int FindLastCellColumn(bool rowHeader, RowExportInfo row, ref int breakIndex)
	{
		int columnOffset = rowHeader ? 0 : RowHeaderColumns;
		int columnCount = rowHeader ? RowHeaderColumns : DataColumns;
		int lastColumn = ExportLastColumn;
		if (ExportLastColumn < columnOffset + columnCount - 1)
		{
			RowExportInfo.CellEnumerator cells = row.CreateCellEnumerator(rowHeader, false);
			// If ExportLastColumn lies left of this area (for example still -1), the enumerator is
			// positioned at -1, before the area's first column.
			cells.SetPosition(ExportLastColumn < columnOffset ? -1 : ExportLastColumn - columnOffset, breakIndex);
			while (cells.MoveNext())
			{
				breakIndex = cells.BreakIndex;
				if (cells.HasCellContent())
					lastColumn = cells.CellColumnIndex;
			}
			cells.Dispose();
		}
		return lastColumn;
	}

	/// <summary>
	/// Indexes one area's bordered merged spans in area-local coordinates and raises
	/// ExportLastRow/ExportLastColumn to their export-space ends. Before anything else it makes the
	/// area's DefaultSheetDataModel evaluate formulas, saving the old IgnoreFormula in
	/// ignoreFormula, and suspends the DefaultSheetStyleModel filter; RestoreModel undoes both.
	/// These switches happen even when formatting is ignored or the area has no spans.
	/// </summary>
	private void CollectSpanBorders(bool rowHeader, bool columnHeader, out RangeIndex<IBorder> borders, out bool ignoreFormula)
	{
		ISheetDataModel dataModel = SelectDataModel(rowHeader, columnHeader);
		ISheetStyleModel styleModel = SelectStyleModel(rowHeader, columnHeader);
		int rowOffset = columnHeader ? 0 : ColumnHeaderRows;
		int columnOffset = rowHeader ? 0 : RowHeaderColumns;
		borders = null;

		DefaultSheetDataModel defaultDataModel = dataModel as DefaultSheetDataModel;
		ignoreFormula = true;
		if (defaultDataModel != null)
		{
			ignoreFormula = defaultDataModel.IgnoreFormula;
			defaultDataModel.IgnoreFormula = false;
		}
		if (styleModel is DefaultSheetStyleModel)
			((DefaultSheetStyleModel)styleModel).SuspendFilter = true;

		if (ignoreFormat)
			return;

		ISheetSpanModel spanModel = SelectSpanModel(rowHeader, columnHeader);
		if (spanModel == null || spanModel.IsEmpty())
			return;

		Size size = GetAreaSize(rowHeader, columnHeader);
		CellRange area = new CellRange(0, 0, size.Height, size.Width);
		IEnumerator spans = spanModel.GetEnumerator(0, 0, size.Height, size.Width);
		spans.Reset();
		while (spans.MoveNext())
		{
			// Spans are clipped to the area, which drops parts beyond MaxRows/MaxColumns. A span
			// that ends up as a single cell, or that does not intersect the area, gives no border.
			CellRange span = ((CellRange)spans.Current).IntersectWith(area);
			if (span == null || (span.RowCount <= 1 && span.ColumnCount <= 1))
				continue;

			StyleInfo style;
			// With alternating rows, the style lookup passes the span's top row modulo
			// AltRowCount; for example, row 5 with 2 alternating styles uses alternate 1.
			// Otherwise it passes -1.
			if (useAlternatingRows)
				style = styleModel.GetCompositeInfo(span.Row, span.Column, span.Row % styleModel.AltRowCount, null);
			else
				style = styleModel.GetCompositeInfo(span.Row, span.Column, -1, null);

			if (style.Border != null)
			{
				if (borders == null)
					borders = new RangeIndex<IBorder>();
				borders.Add(span.Column, span.Row, span.ColumnCount, span.RowCount, style.Border);

				// Example: with a row header 1 column wide, a span starting at data column 3 with
				// 4 columns ends at export column 1 + 3 + 4 - 1 = 7. Only the last ends are
				// raised; rows and columns set the first ends.
				int lastColumn = columnOffset + span.Column + span.ColumnCount - 1;
				int lastRow = rowOffset + span.Row + span.RowCount - 1;
				if (ExportLastColumn < lastColumn)
					ExportLastColumn = lastColumn;
				if (ExportLastRow < lastRow)
					ExportLastRow = lastRow;
			}
		}
	}

	/// <summary>
	/// Undoes CollectSpanBorders with the saved flags for each header area that is exported; the
	/// data area is restored in every case.
	/// </summary>
	private void RestoreModels()
	{
		if (exportColumnHeader && exportRowHeader)
			RestoreModel(true, true, cornerIgnoreFormula);
		if (exportColumnHeader)
			RestoreModel(false, true, columnHeaderIgnoreFormula);
		if (exportRowHeader)
			RestoreModel(true, false, rowHeaderIgnoreFormula);
		RestoreModel(false, false, dataIgnoreFormula);
		exportRows = null;
		exportColumns = null;
	}

	/// <summary>
	/// Re-enables the style filter and writes back the saved IgnoreFormula; models of other types
	/// are left untouched.
	/// </summary>
	private void RestoreModel(bool rowHeader, bool columnHeader, bool ignoreFormula)
	{
		ISheetDataModel dataModel = SelectDataModel(rowHeader, columnHeader);
		ISheetStyleModel styleModel = SelectStyleModel(rowHeader, columnHeader);
		DefaultSheetStyleModel defaultStyleModel = styleModel as DefaultSheetStyleModel;
		if (defaultStyleModel != null)
			defaultStyleModel.SuspendFilter = false;
		DefaultSheetDataModel defaultDataModel = dataModel as DefaultSheetDataModel;
		if (defaultDataModel != null)
			defaultDataModel.IgnoreFormula = ignoreFormula;
	}

	#endregion

	#region CellScanner class

	/// <summary>
	/// Finds the first and last columns of one row that hold a value, a formula, a direct style, or
	/// a column formula or column style that applies. It is built once per area with per-column
	/// facts, then used per row by calling Reset followed by NextColumn or PreviousColumn. With
	/// reordered view columns it walks a ColumnEntry list and tests each cell; otherwise it keeps
	/// one cursor per sorted category list and returns the nearest candidate among them.
	/// </summary>
	internal class CellScanner
	{
		#region Fields...

		internal ICellValueQuery DataModel;
		internal ICellStyleQuery StyleModel;
		private SheetView sheetView;
		private bool isRowHeader;
		private bool ignoreFormat;
		private bool useViewColumns;
		/// <summary>
		/// View-order mode only: the candidate columns in view order, holding model column indexes.
		/// </summary>
		private List<ColumnEntry> columns;
		/// <summary>
		/// Non-view mode only: per-category model column lists filled in ascending column order;
		/// valueColumns also receives each column with a direct formula.
		/// </summary>
		private List<int> valueColumns;
		private List<int> formulaColumns;
		private List<int> columnFormulaColumns;
		private List<int> styleColumns;
		private List<int> columnStyleColumns;
		/// <summary>
		/// Parallel to columnStyleColumns and read with the same cursor: true when that column's
		/// own style has a hyperlink cell type.
		/// </summary>
		private List<bool> columnStyleIsHyperlink;
		/// <summary>
		/// Set when some column has a column style or a column formula; RowHasContent uses them as
		/// a shortcut for the whole row.
		/// </summary>
		public bool HasColumnStyles;
		public bool HasColumnFormulas;
		/// <summary>
		/// A column style counts for a cell only when the row has a style or the column style is a
		/// hyperlink.
		/// </summary>
		private bool rowHasStyle;

		private bool isForward = true;

		/// <summary>
		/// Per-row scan state set by Reset: the row, one cursor per list (-1 once that list is
		/// exhausted or not scanned), and the first/last list positions each cursor may move
		/// between.
		/// </summary>
		private int row = -1;
		private int listIndex = -1;
		private int valueCursor = -1;
		private int formulaCursor = -1;
		private int columnFormulaCursor = -1;
		private int styleCursor = -1;
		private int columnStyleCursor = -1;
		private int listFirst = -1;
		private int valueFirst = -1;
		private int formulaFirst = -1;
		private int columnFormulaFirst = -1;
		private int styleFirst = -1;
		private int columnStyleFirst = -1;
		private int listLast = -1;
		private int valueLast = -1;
		private int formulaLast = -1;
		private int columnFormulaLast = -1;
		private int styleLast = -1;
		private int columnStyleLast = -1;
		/// <summary>
		/// The last column returned, or -1 before the first step. A cursor advances past its
		/// candidate only once currentColumn has reached that candidate.
		/// </summary>
		private int currentColumn = -1;

		#endregion

		#region Ctor...

		public CellScanner(ICellValueQuery dataModel, ICellStyleQuery styleModel, SheetView sheetView, int colCount, bool isRowHeader, bool useViewColumns, bool ignoreFormat)
		{
			DataModel = dataModel;
			this.StyleModel = styleModel;
			this.sheetView = sheetView;
			this.isRowHeader = isRowHeader;
			this.ignoreFormat = ignoreFormat;
			this.useViewColumns = useViewColumns;

			// when the columns are reordered in the view, they are scanned in view order.
			if (useViewColumns)
			{
				// A column is listed when it has a column formula or column style, when any of its
				// cells has a value, or, with formatting kept, a direct style or (outside row
				// headers) a direct formula. Any other column can never contribute, so it is
				// skipped for every row.
				List<ColumnEntry> list = new List<ColumnEntry>();
				for (int viewColumnIndex = 0; viewColumnIndex < colCount; viewColumnIndex++)
				{
					bool gotFormat = false;
					int modelColumnIndex = sheetView.GetModelColumnFromViewColumn(viewColumnIndex);
					bool hasColumnFormula = !ignoreFormat && !isRowHeader && dataModel.HasColumnGotColumnFormula(modelColumnIndex);
					if (hasColumnFormula)
						HasColumnFormulas = true;
					bool hasColumnStyle = !ignoreFormat && styleModel.HasColumnGotColumnStyle(modelColumnIndex);
					if (hasColumnStyle)
					{
						HasColumnStyles = true;
						// Row -1 asks for the column's own style; a hyperlink cell type makes the
						// column style count even in rows without a style.
						StyleInfo si = ((ISheetStyleModel)styleModel).GetDirectInfo(-1, modelColumnIndex, null);
						gotFormat = si != null && si.CellType is HyperLinkCellType;
					}
					if (hasColumnFormula | hasColumnStyle)
						list.Add(new ColumnEntry(modelColumnIndex, hasColumnFormula, hasColumnStyle, gotFormat));
					else if (dataModel.HasAnyCellInColumnGotValue(modelColumnIndex) || !ignoreFormat && (styleModel.HasAnyCellInColumnGotDirectStyle(modelColumnIndex) || (!isRowHeader && dataModel.HasAnyCellInColumnGotDirectFormula(modelColumnIndex))))
						list.Add(new ColumnEntry(modelColumnIndex, false, false, gotFormat));
				}
				this.columns = list;
			}
			else
			{
				// for worksheet models, only the columns between the first and last non-empty ones are checked.
				int firstNonEmptyDataColumn = 0;
				int lastNonEmptyStyleColumn = colCount - 1;
				int firstNonEmptyStyleColumn = 0;
				int lastNonEmptyDataColumn = colCount;

				// For worksheet models, per-cell checks are limited to the span between the first
				// and last non-empty data or style columns. A -1 first column becomes int.MaxValue
				// so that no column qualifies. Column formulas and column styles are still checked
				// for every column.
				if (dataModel is WorksheetDataModel && styleModel is WorksheetStyleModel)
				{
					WorksheetDataModel dm = (WorksheetDataModel)dataModel;
					WorksheetStyleModel sm = (WorksheetStyleModel)styleModel;
					firstNonEmptyDataColumn = dm.FirstNonEmptyDataColumn();
					firstNonEmptyDataColumn = firstNonEmptyDataColumn == -1 ? int.MaxValue : firstNonEmptyDataColumn;
					lastNonEmptyDataColumn = dm.LastNonEmptyDataColumn();
					firstNonEmptyStyleColumn = sm.FirstNonEmptyStyleColumn();
					firstNonEmptyStyleColumn = firstNonEmptyStyleColumn == -1 ? int.MaxValue : firstNonEmptyStyleColumn;
					lastNonEmptyStyleColumn = sm.LastNonEmptyStyleColumn();
				}


				this.valueColumns = new List<int>();
				this.formulaColumns = new List<int>();
				this.columnFormulaColumns = new List<int>();
				styleColumns = new List<int>();
				columnStyleColumns = new List<int>();
				columnStyleIsHyperlink = new List<bool>();

				for (int colIdx = 0; colIdx < colCount; colIdx++)
				{
					bool hasValue = false, hasColumnStyle = false, gotFormat = false;
					if (colIdx >= firstNonEmptyDataColumn && colIdx <= lastNonEmptyDataColumn)
					{
						hasValue = dataModel.HasAnyCellInColumnGotValue(colIdx);
						if (hasValue)
							valueColumns.Add(colIdx);
					}

					if (!ignoreFormat)
					{
						if (!isRowHeader)
						{
							hasColumnStyle = dataModel.HasColumnGotColumnFormula(colIdx);
							if (hasColumnStyle)
							{
								columnFormulaColumns.Add(colIdx);
								HasColumnFormulas = true;
							}
							// Direct formulas are looked for only inside the non-empty data-column
							// span.
							if (colIdx >= firstNonEmptyDataColumn && colIdx <= lastNonEmptyDataColumn)
							{
								hasColumnStyle = dataModel.HasAnyCellInColumnGotDirectFormula(colIdx);
								if (hasColumnStyle)
								{
									formulaColumns.Add(colIdx);
									valueColumns.Add(colIdx);
								}
							}
						}

						hasColumnStyle = styleModel.HasColumnGotColumnStyle(colIdx);
						if (hasColumnStyle)
						{
							columnStyleColumns.Add(colIdx);
							StyleInfo si = ((ISheetStyleModel)styleModel).GetDirectInfo(-1, colIdx, null);
							if (si != null)
							{
								gotFormat = si.CellType is HyperLinkCellType;
							}
							columnStyleIsHyperlink.Add(gotFormat);
						}
						// Direct styles are checked only inside the non-empty style-column span.
						if (colIdx >= firstNonEmptyStyleColumn && colIdx <= lastNonEmptyStyleColumn)
						{
							hasColumnStyle = styleModel.HasAnyCellInColumnGotDirectStyle(colIdx);
							if (hasColumnStyle)
								styleColumns.Add(colIdx);
						}
					}
				}

				if (columnStyleColumns.Count > 0)
					HasColumnStyles = true;
			}
		}
		#endregion

		#region Enumeration...
		// Move to Next Cell
		public int NextColumn()
		{
			// View mode: moves to the next list entry whose cell has content, stopping after
			// listLast.
			if (useViewColumns)
			{
				listIndex++;
				while (listIndex <= listLast)
				{
					ColumnEntry ai = columns[listIndex];
					if (_CellHasContent(ai))
					{
						return ai.Column;
					}
					listIndex++;
				}
				return -1;
			}
			else
			{
				// Non-view mode: each category proposes its next column and the smallest wins.
				// Example with only columnFormulaColumns [1, 4]: after Reset the cursor is 0. The
				// first call returns 1. The second call sees 1 >= 1, moves to 4 and returns 4. The
				// third call moves past the last entry, so the cursor becomes -1, column stays
				// int.MaxValue, and -1 is returned.
				int column = int.MaxValue;

				if (valueCursor != -1)
				{
					// we get the column from the list.
					int column4Value = valueColumns[valueCursor];
					// once the current column has reached this candidate, we move to the next.
					if (currentColumn >= column4Value)
					{
						// it returns -1 if there is no value.
						column4Value = DataModel.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(row, valueColumns, ref valueCursor);
						// we got after column end, so we are done with the value.
						if (valueCursor > valueLast)
						{
							valueCursor = -1;
							column4Value = -1;
						}
					}
					if (column4Value != -1 && column > column4Value)
						column = column4Value;
				}

				if (!ignoreFormat)
				{
					if (!isRowHeader)
					{
						if (formulaCursor != -1)
						{
							// we get the column from the list.
							int column4Formula = formulaColumns[formulaCursor];
							// once the current column has reached this candidate, we move to the next.
							if (currentColumn >= column4Formula)
							{
								// it returns -1 if there is no value.
								column4Formula = DataModel.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(row, formulaColumns, ref formulaCursor);
								// we got after column end, so we are done with the value.
								if (formulaCursor > formulaLast)
								{
									formulaCursor = -1;
									column4Formula = -1;
								}
							}
							if (column4Formula != -1 && column > column4Formula)
								column = column4Formula;
						}

						if (columnFormulaCursor != -1)
						{
							// we get the column from the list.
							int column4ColumnFormula = columnFormulaColumns[columnFormulaCursor];
							// once the current column has reached this candidate, we move to the next.
							if (currentColumn >= column4ColumnFormula)
							{
								// our list is sorted, so we just need to increase the index to go to the next.
								columnFormulaCursor++;
								// if there is no more, we are done.
								if (columnFormulaCursor > columnFormulaLast)
								{
									columnFormulaCursor = -1;
									column4ColumnFormula = -1;
								}
								else
								{
									// we believe that the result for the next is greater than current.
									column4ColumnFormula = columnFormulaColumns[columnFormulaCursor];
								}
							}
							if (column4ColumnFormula != -1 && column > column4ColumnFormula)
								column = column4ColumnFormula;
						}
					}

					if (styleCursor != -1)
					{
						int column4Style = styleColumns[styleCursor];
						// once the current column has reached this candidate, we move to the next.
						if (currentColumn >= column4Style)
						{
							// it returns -1 if there is no value.
							column4Style = StyleModel.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(row, styleColumns, ref styleCursor);
							// we got after column end, so we are done with the value.
							if (styleCursor > styleLast)
							{
								styleCursor = -1;
								column4Style = -1;
							}
						}
						if (column4Style != -1 && column > column4Style)
							column = column4Style;
					}

					if (columnStyleCursor != -1)
					{
						// we get the column from the list.
						int column4ColumnStyle = columnStyleColumns[columnStyleCursor];
						// once the current column has reached this candidate, we move to the next.
						if (currentColumn >= column4ColumnStyle)
						{
							// our list is sorted, so we just need to increase the index to go to the next.
							columnStyleCursor++;
							// if there is no more, we are done.
							if (columnStyleCursor > columnStyleLast)
							{
								columnStyleCursor = -1;
								column4ColumnStyle = -1;
							}
							else
							{
								// we believe that the result for the next is greater than current.
								column4ColumnStyle = columnStyleColumns[columnStyleCursor];
							}
						}
						if (column4ColumnStyle != -1 && column > column4ColumnStyle)
						{
							// Column styles become candidates only under the
							// rowHasStyle-or-hyperlink rule.
							if (rowHasStyle || columnStyleIsHyperlink[columnStyleCursor])
								column = column4ColumnStyle;
						}
					}
				}

				// No category has a candidate left, so the scan is over.
				if (column == int.MaxValue)
				{
					currentColumn = -1;
				}
				else
				{
					currentColumn = column;
				}
				return currentColumn;
			}

		}

		// Move to Previous Cell
		public int PreviousColumn()
		{
			// View mode: steps back through the list to the previous entry with content, stopping
			// before index 0.
			if (useViewColumns)
			{
				listIndex--;
				while (listIndex >= 0)
				{
					ColumnEntry ai = columns[listIndex];
					if (_CellHasContent(ai))
					{
						return ai.Column;
					}
					listIndex--;
				}
				return -1;
			}
			else
			{
				// Mirrors NextColumn but takes the largest candidate. A category moves back only
				// once currentColumn has reached it, which never happens on the first call because
				// currentColumn is still -1.
				int column4Value = -1;

				if (valueCursor != -1)
				{
					// we get the column from the list.
					int column = valueColumns[valueCursor];
					// once the current column has reached this candidate, we move to the previous.
					if (currentColumn > -1 && currentColumn <= column)
					{
						// it returns -1 if there is no value.
						column = DataModel.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(row, valueColumns, ref valueCursor);
						// we got before column start, so we are done with the value.
						if (valueCursor < valueFirst)
						{
							valueCursor = -1;
							column = -1;
						}
					}
					if (column != -1 && column4Value < column)
						column4Value = column;
				}

				if (!ignoreFormat)
				{
					if (!isRowHeader)
					{
						if (formulaCursor != -1)
						{
							// we get the column from the list.
							int column = formulaColumns[formulaCursor];
							// once the current column has reached this candidate, we move to the previous.
							if (currentColumn > -1 && currentColumn <= column)
							{
								// it returns -1 if there is no value.
								column = DataModel.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(row, formulaColumns, ref formulaCursor);
								// we got before column start, so we are done with the value.
								if (formulaCursor < formulaFirst)
								{
									formulaCursor = -1;
									column = -1;
								}
							}
							if (column != -1 && column4Value < column)
								column4Value = column;
						}

						if (columnFormulaCursor != -1)
						{
							// we get the column from the list.
							int column = columnFormulaColumns[columnFormulaCursor];
							// once the current column has reached this candidate, we move to the previous.
							if (currentColumn > -1 && currentColumn <= column)
							{
								// our list is sorted, so we just need to decrease the index to go to the previous.
								columnFormulaCursor--;
								// if there is no more, we are done.
								if (columnFormulaCursor < columnFormulaFirst)
								{
									columnFormulaCursor = -1;
									column = -1;
								}
								else
								{
									// we believe that the result for the previous is less than current.
									column = columnFormulaColumns[columnFormulaCursor];
								}
							}
							if (column != -1 && column4Value < column)
								column4Value = column;
						}
					}

					if (styleCursor != -1)
					{
						// we get the column from the list.
						int column = styleColumns[styleCursor];
						// once the current column has reached this candidate, we move to the previous.
						if (currentColumn > -1 && currentColumn <= column)
						{
							// it returns -1 if there is no value.
							column = StyleModel.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(row, styleColumns, ref styleCursor);
							// we got before column start, so we are done with the value.
							if (styleCursor < styleFirst)
							{
								styleCursor = -1;
								column = -1;
							}
						}
						if (column != -1 && column4Value < column)
							column4Value = column;
					}

					if (columnStyleCursor != -1)
					{
						// we get the column from the list.
						int column = columnStyleColumns[columnStyleCursor];
						if (currentColumn > -1 && currentColumn >= column)
						{
							// our list is sorted, so we just need to decrease the index to go to the previous.
							columnStyleCursor--;
							// if there is no more, we are done.
							if (columnStyleCursor < columnStyleFirst)
							{
								columnStyleFirst = -1;
								columnStyleCursor = -1;
							}
							else
							{
								// we believe that the result for the previous is less than current.
								column = columnStyleColumns[columnStyleCursor];
							}
						}
						if (column != -1 && column4Value < column)
						{
							if (rowHasStyle || columnStyleIsHyperlink[columnStyleCursor])
								column4Value = column;
						}
					}
				}

				// Stays -1 when no category had a candidate.
				currentColumn = column4Value;
				return currentColumn;
			}

		}
		#endregion

		#region Helpers...

		// Helper for Move methods - returns true when the cell of the current row in the given column has content.
		private bool _CellHasContent(ColumnEntry ci)
		{
			// Applies the same rules as the list-based scan to one cell: value, then column
			// formula, then direct formula, then direct style, then column style under the
			// rowHasStyle-or-hyperlink rule.
			int column = ci.Column;
			if (DataModel.HasCellGotValue(row, column))
				return true;

			if (!ignoreFormat)
			{
				if (!isRowHeader)
				{
					if (ci.HasColumnFormula)
						return true;

					if (DataModel.HasCellGotDirectFormula(row, column))
						return true;
				}

				if (StyleModel.HasCellGotDirectStyle(row, column))
					return true;

				if (ci.HasColumnStyle)
				{
					if (rowHasStyle || ci.IsHyperlink)
						return true;
				}
			}
			return false;
		}


		/// <summary>
		/// View mode only: the current list position, or -1 once it has left listFirst..listLast.
		/// </summary>
		public int GetListIndex()
		{
			if (useViewColumns)
			{
				if (listIndex >= listFirst && listIndex <= listLast)
					return listIndex;
				else
					return -1;
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Non-view mode only. Each cursor getter returns -1 when no column is current or when the
		/// category is not scanned (formatting ignored, or formulas in a row header).
		/// </summary>
		public int GetValueCursor()
		{
			if (useViewColumns)
				throw new InvalidOperationException();
			if (currentColumn == -1)
				return -1;
			return valueCursor;
		}

		public int GetFormulaCursor()
		{
			if (useViewColumns)
				throw new InvalidOperationException();
			if (currentColumn == -1 || ignoreFormat || isRowHeader)
				return -1;
			return formulaCursor;
		}

		public int GetColumnFormulaCursor()
		{
			if (useViewColumns)
				throw new InvalidOperationException();
			if (currentColumn == -1 || ignoreFormat || isRowHeader)
				return -1;
			return columnFormulaCursor;
		}

		public int GetStyleCursor()
		{
			if (useViewColumns)
				throw new InvalidOperationException();
			if (currentColumn == -1 || ignoreFormat)
				return -1;
			return styleCursor;
		}

		public int GetColumnStyleCursor()
		{
			if (useViewColumns)
				throw new InvalidOperationException();
			if (currentColumn == -1 || ignoreFormat)
				return -1;
			return columnStyleCursor;
		}

		/// <summary>
		/// Prepares a scan of one row in one direction. A null colRange means all list entries;
		/// otherwise the scan is limited to positions saved earlier in a ScanBounds. start chooses
		/// forward (cursors at the first positions) or backward (cursors at the last).
		/// </summary>
		public void Reset(int row, ScanBounds colRange, bool rowHasStyle, bool start)
		{
			isForward = start;
			this.row = row;
			this.rowHasStyle = rowHasStyle;

			if (useViewColumns)
			{
				if (colRange == null)
				{
					listFirst = 0;
					listLast = columns.Count - 1;
				}
				else
				{
					listFirst = colRange.Start;
					listLast = colRange.End;
				}

				// The index starts one step outside the range because NextColumn and
				// PreviousColumn step before they test.
				listIndex = start ? (listFirst - 1) : (listLast + 1);

			}
			else
			{
				if (colRange == null)
				{
					valueFirst = 0;

					valueLast = valueColumns.Count - 1;

					formulaFirst = 0;

					formulaLast = formulaColumns.Count - 1;

					columnFormulaFirst = 0;

					columnFormulaLast = columnFormulaColumns.Count - 1;

					styleFirst = 0;

					styleLast = styleColumns.Count - 1;

					columnStyleFirst = 0;

					columnStyleLast = columnStyleColumns.Count - 1;

					// For the value, formula and style lists, the model moves each cursor to its
					// first usable entry for this row, and a cursor that ends past the last entry
					// becomes -1. Column formula and column style lists apply to every row, so
					// they simply start at their first entry.
					if (start)
					{
						valueCursor = valueFirst - 1;
						DataModel.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(row, valueColumns, ref valueCursor);
						if (valueCursor > valueLast)
							valueCursor = -1;

						if (!ignoreFormat)
						{
							if (!isRowHeader)
							{
								formulaCursor = formulaFirst - 1;
								// An empty formula list is not passed to the model; its cursor is
								// set to -1 instead.
								if (formulaColumns.Count > 0)
								{
									DataModel.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(row, formulaColumns, ref formulaCursor);
									if (formulaCursor > formulaLast)
										formulaCursor = -1;
								}
								else
								{
									formulaCursor = -1;
								}
								columnFormulaCursor = columnFormulaFirst > columnFormulaLast ? -1 : columnFormulaFirst;
							}
							styleCursor = styleFirst - 1;
							StyleModel.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(row, styleColumns, ref styleCursor);
							if (styleCursor > styleLast)
								styleCursor = -1;
							columnStyleCursor = columnStyleFirst > columnStyleLast ? -1 : columnStyleFirst;
						}
					}
					else
					{
						valueCursor = valueLast + 1;
						DataModel.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(row, valueColumns, ref valueCursor);
						if (valueCursor < valueFirst)
							valueCursor = -1;

						if (!ignoreFormat)
						{
							if (!isRowHeader)
							{
								formulaCursor = formulaLast + 1;
								DataModel.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(row, formulaColumns, ref formulaCursor);
								if (formulaCursor < formulaFirst)
									formulaCursor = -1;
								columnFormulaCursor = columnFormulaLast < columnFormulaFirst ? -1 : columnFormulaLast;
							}
							styleCursor = styleLast + 1;
							StyleModel.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(row, styleColumns, ref styleCursor);
							if (styleCursor < styleFirst)
								styleCursor = -1;
							columnStyleCursor = columnStyleLast < columnStyleFirst ? -1 : columnStyleLast;
						}
					}
				}
				else
				{
					// Saved bounds are used directly as cursor positions; a first position greater
					// than the last empties that category.
					valueFirst = colRange.ValueFirst;

					valueLast = colRange.ValueLast;

					formulaFirst = colRange.FormulaFirst;

					formulaLast = colRange.FormulaLast;

					columnFormulaFirst = colRange.ColumnFormulaFirst;

					columnFormulaLast = colRange.ColumnFormulaLast;

					styleFirst = colRange.StyleFirst;

					styleLast = colRange.StyleLast;

					columnStyleFirst = colRange.ColumnStyleFirst;

					columnStyleLast = colRange.ColumnStyleLast;

					if (start)
					{
						// if the start col is > than the end col, the col has no value or col-specific style,
						// in such case, we void that col.
						valueCursor = valueFirst > valueLast ? -1 : valueFirst;

						if (!ignoreFormat)
						{
							if (!isRowHeader)
							{
								formulaCursor = formulaFirst > formulaLast ? -1 : formulaFirst;
								columnFormulaCursor = columnFormulaFirst > columnFormulaLast ? -1 : columnFormulaFirst;
							}
							styleCursor = styleFirst > styleLast ? -1 : styleFirst;
							columnStyleCursor = columnStyleFirst > columnStyleLast ? -1 : columnStyleFirst;
						}
					}
					else
					{
						valueCursor = valueLast < valueFirst ? -1 : valueLast;

						if (!ignoreFormat)
						{
							if (!isRowHeader)
							{
								formulaCursor = formulaLast < formulaFirst ? -1 : formulaLast;
								columnFormulaCursor = columnFormulaLast < columnFormulaFirst ? -1 : columnFormulaLast;
							}
							styleCursor = styleLast < styleFirst ? -1 : styleLast;
							columnStyleCursor = columnStyleLast < columnStyleFirst ? -1 : columnStyleLast;
						}
					}
				}
				// Clears the current column so that the first step in either direction starts
				// fresh.
				currentColumn = -1;
			}
		}

		#endregion
	}


	#endregion

	#region ColumnEntry class

	/// <summary>
	/// One candidate column for view-order scanning, with its column-level facts computed once in
	/// the CellScanner constructor.
	/// </summary>
	internal class ColumnEntry
	{
		public int Column;
		public bool HasColumnFormula;
		public bool HasColumnStyle;
		public bool IsHyperlink;

		public ColumnEntry(int modelColumnIndex,
			bool hasColumnFormula,
			bool hasColumnStyle, bool gotFormat)
		{
			this.Column = modelColumnIndex;
			HasColumnFormula = hasColumnFormula;
			this.HasColumnStyle = hasColumnStyle;
			this.IsHyperlink = gotFormat;
		}
	}

	#endregion

	#region ScanBounds Class

	/// <summary>
	/// Scan positions saved by FindFirstColumn and FindLastColumn for one row, in the form Reset
	/// takes as colRange. -1 means no position; view mode uses only Start and End.
	/// </summary>
	internal class ScanBounds
	{
		/// <summary>
		/// Start and End share storage with ValueFirst and ValueLast, since view mode has no value
		/// cursor.
		/// </summary>
		public int Start
		{
			get { return ValueFirst; }
			set { ValueFirst = value; }
		}

		public int End
		{
			get { return ValueLast; }
			set { ValueLast = value; }
		}

		public int ValueFirst = -1;
		public int ValueLast = -1;

		public int FormulaFirst = -1;
		public int FormulaLast = -1;

		public int ColumnFormulaFirst = -1;
		public int ColumnFormulaLast = -1;

		public int StyleFirst = -1;
		public int StyleLast = -1;

		public int ColumnStyleFirst = -1;
		public int ColumnStyleLast = -1;

	}
	#endregion
}
