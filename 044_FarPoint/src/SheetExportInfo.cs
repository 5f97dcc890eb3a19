/*
 * Works out, for one sheet view, which export rows, columns and bordered cell ranges a spreadsheet
 * writer has to visit, and hands them out through the export sheet-info interfaces. A constructor
 * caps the header and data sizes at the target row and column limits. It then collects multi-cell
 * spans that carry a border into one R-tree per section (corner, column header, row header, data),
 * builds column infos and row infos, and widens the ExportFirst/Last row and column range as it
 * finds content. While collecting, it turns the data models' IgnoreFormula off and suspends style
 * filtering; Dispose puts the saved flags back, so it must run after the export. Rows are scanned
 * with ExportCellCursor, which merges sorted per-column lists of values, formulas and styles to
 * find a row's first and last used cell, and CellIndexBounds holds the list positions it finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

#region "SheetExportInfo"

/// <summary>
/// Each instance changes flags on the sheet's data and style models while it is built, and restores
/// them on Dispose, so it must be disposed once its export finishes.
/// </summary>
internal class SheetExportInfo : FarPoint.Excel.IExportExcelSheetInfo1, FarPoint.Excel.IExportExcelSheetInfo, IDisposable
{
	#region "Fields"

	/// <summary>
	/// Set by AddRowInfos each time data rows are scanned; null when CreateCellCursor cannot build
	/// a cursor for that section.
	/// </summary>
	internal SheetExportInfo.ExportCellCursor DataCells;
	internal SheetExportInfo.ExportCellCursor RowHeaderCells;

	/// <summary>
	/// Static, so it is shared by all instances; AddColumnInfos starts each section's column loop
	/// at this index.
	/// </summary>
	static int columnStartIndex = 0;

	private SpreadExcelBridge _parent;

	/// <summary>
	/// Only the second constructor sets this; the first leaves it at 0.
	/// </summary>
	private int _sheetIndex;
	private FarPoint.Win.Spread.SheetView _sheetView;

	/// <summary>
	/// Background style from the bridge; a negative index means no sheet style, which
	/// GetDefaultColumnInfo reports as no style applied.
	/// </summary>
	private FarPoint.Win.Spread.StyleInfo _sheetStyle;
	private int _sheetStyleIndex;

	internal bool HasSpans;

	/// <summary>
	/// Sizes after clamping to MaxRowCount/MaxColumnCount; header counts are 0 when that header is
	/// not included.
	/// </summary>
	internal int HeaderRowCount;
	internal int HeaderColumnCount;
	internal int DataRowCount;
	internal int DataColumnCount;

	/// <summary>
	/// Export coordinates put header rows and columns before the data; each range starts inverted
	/// (first past the end, last -1) so that any min/max update narrows it, and is collapsed to
	/// 0..0 if nothing was found.
	/// </summary>
	internal int ExportFirstRow;
	internal int ExportLastRow;
	internal int ExportFirstColumn;
	internal int ExportLastColumn;

	/// <summary>
	/// Upper bounds shared by headers and data: the data count gets whatever the header leaves
	/// over.
	/// </summary>
	internal int MaxRowCount;
	internal int MaxColumnCount;

	private bool _isRowHeaderIncluded;
	private bool _isColumnHeaderIncluded;
	private bool _isDataOnly;
	private bool _isExportAlternateRows;
	/// <summary>
	/// When true, data rows and columns are walked in view order and mapped back to model indices
	/// before their models are read.
	/// </summary>
	private bool _isViewOrder;

	/// <summary>
	/// Keyed by column, row, column count and row count in section-local coordinates; null when the
	/// section has no bordered span.
	/// </summary>
	private RTree<FarPoint.Win.IBorder> _spreadBorders;
	private RTree<FarPoint.Win.IBorder> _rowHeaderBorders;
	private RTree<FarPoint.Win.IBorder> _columnHeaderBorders;
	private RTree<FarPoint.Win.IBorder> _spreadCornerBorders;

	/// <summary>
	/// Null when no row or column qualified, or after Dispose.
	/// </summary>
	private FarPoint.Excel.IExportExcelRowInfo[] _exportRows;
	private FarPoint.Excel.IExportExcelColumnInfo[] _exportColumns;

	/// <summary>
	/// Set once any column has a style applied; from then on every row is taken to have body
	/// content.
	/// </summary>
	private bool _hasContent;

	internal bool OmitDataArea;

	internal ArrayList ExtraColumnInfos = new ArrayList();

	/// <summary>
	/// Defaults match GetIgnoreFormula's fallback for models that are not DefaultSheetDataModel.
	/// </summary>
	private bool _savedSpreadIgnoreFormula = true;
	private bool _savedRowHeaderIgnoreFormula = true;
	private bool _savedColumnHeaderIgnoreFormula = true;
	private bool _savedCornerIgnoreFormula = true;

	#endregion

	#region "Instance creation"

	/// <summary>
	/// Builds the export info from explicit options rather than from the bridge's settings, always
	/// with the larger row and column limits, and marks the bridge as exporting.
	/// </summary>
	public SheetExportInfo(SpreadExcelBridge context, FarPoint.Win.Spread.SheetView sheetView, bool includeRowHeader, bool includeColumnHeader, bool dataOnly, bool useViewOrder, bool exportAlternateRows, bool omitDataArea)
	{
		this.OmitDataArea = omitDataArea;
		this._parent = context;
		this._parent.IsExporting = true;
		this._sheetView = sheetView;
		this._isRowHeaderIncluded = includeRowHeader;
		this._isColumnHeaderIncluded = includeColumnHeader;
		this._isDataOnly = dataOnly;
		this._isExportAlternateRows = exportAlternateRows;
		this._isViewOrder = useViewOrder;
		// Example: 3 column-header rows and a 2,000,000-row sheet give HeaderRowCount 3 and
		// DataRowCount min(1048573, 2000000) = 1048573.
		this.MaxRowCount = 1048576;
		this.MaxColumnCount = 16384;
		this.HeaderRowCount = this._isColumnHeaderIncluded ? Math.Min(this.MaxRowCount, sheetView.ColumnHeader.RowCount) : 0;
		this.HeaderColumnCount = this._isRowHeaderIncluded ? Math.Min(this.MaxColumnCount, sheetView.RowHeader.ColumnCount) : 0;
		this.DataRowCount = Math.Min(this.MaxRowCount - this.HeaderRowCount, sheetView.RowCount);
		this.DataColumnCount = Math.Min(this.MaxColumnCount - this.HeaderColumnCount, sheetView.ColumnCount);
		this.ExportFirstRow = this.HeaderRowCount + this.DataRowCount;
		this.ExportLastRow = -1;
		this.ExportFirstColumn = this.HeaderColumnCount + this.DataColumnCount;
		this.ExportLastColumn = -1;

		// Reads the data-area and column-header flags up front so RestoreModels has a value for
		// them even when CollectSpanBorders does not run for that section; the column-header value
		// is overwritten at the next step if it does.
		this._savedSpreadIgnoreFormula = GetIgnoreFormula(false, false);
		this._savedColumnHeaderIgnoreFormula = GetIgnoreFormula(false, true);
		if (this._isColumnHeaderIncluded && this._isRowHeaderIncluded)
		{
			// The corner only exists when both headers are exported.
			CollectSpanBorders(true, true, out this._spreadCornerBorders, out this._savedCornerIgnoreFormula);
		}

		List<FarPoint.Excel.IExportExcelColumnInfo> columns = new List<FarPoint.Excel.IExportExcelColumnInfo>();

		if (!omitDataArea && this._isColumnHeaderIncluded)
		{
			CollectSpanBorders(false, true, out this._columnHeaderBorders, out this._savedColumnHeaderIgnoreFormula);
		}
		if (this._isRowHeaderIncluded)
		{
			CollectSpanBorders(true, false, out this._rowHeaderBorders, out this._savedRowHeaderIgnoreFormula);
		}
		// Only row-header column infos are built here, so data columns enter the column range
		// through spans and the row scan.
		if (this._isRowHeaderIncluded)
		{
			AddColumnInfos(true, columns);
		}
		if (columns.Count > 0)
		{
			this._exportColumns = columns.ToArray();
		}

		List<FarPoint.Excel.IExportExcelRowInfo> rows = new List<FarPoint.Excel.IExportExcelRowInfo>();
		if (this._isColumnHeaderIncluded)
		{
			// Header rows do not fetch the data-area models; every header row ends up counted as
			// having body content.
			AddRowInfos(true, rows, false);
		}
		if (!omitDataArea)
		{
			// With isexportall set, AddRowInfos leaves the data and style models null, so rows
			// without a cursor fall back to being counted as used.
			AddRowInfos(false, rows, true);
		}
		if (rows.Count > 0)
		{
			this._exportRows = rows.ToArray();
			// Rows are appended in ascending export-row order (header first, then data), so the
			// first and last entries bound the row range.
			this.ExportFirstRow = rows[0].RowIndex;
			this.ExportLastRow = rows[rows.Count - 1].RowIndex;
		}

		// Collapses an empty range to 0..0 so GetExportRange never returns first greater than
		// last.
		if (this.ExportFirstRow > this.ExportLastRow)
		{
			this.ExportFirstRow = 0;
			this.ExportLastRow = 0;
		}

		if (this.ExportFirstColumn > this.ExportLastColumn)
		{
			this.ExportFirstColumn = 0;
			this.ExportLastColumn = 0;
		}
	}

	/// <summary>
	/// Builds the export info from the bridge's settings, with the row and column limits chosen by
	/// its export mode, and runs BuildExportInfo.
	/// </summary>
	public SheetExportInfo(SpreadExcelBridge context, int sheetIndex, FarPoint.Win.Spread.SheetView sheetView)
	{
		this._parent = context;
		this._sheetIndex = sheetIndex;
		this._sheetView = sheetView;
		this._isRowHeaderIncluded = context.HasRowHeader;
		this._isColumnHeaderIncluded = context.HasColumnHeader;
		this._isDataOnly = context.IsOptimized2;
		this._isExportAlternateRows = context.ExportValues;
		this._isViewOrder = context.ExportAllStyles;
		// Context returns the _parent assigned above, so this reads the same bridge.
		if (Context.ExportMode == SpreadExcelBridge.ExcelFormatVersion.Custom)
		{
			this.MaxRowCount = 1048576;
			this.MaxColumnCount = 16384;
		}
		else
		{
			// Limits used for every export mode other than Custom.
			this.MaxRowCount = 65536;
			this.MaxColumnCount = 256;
		}
		this.HeaderRowCount = this._isColumnHeaderIncluded ? Math.Min(this.MaxRowCount, sheetView.ColumnHeader.RowCount) : 0;
		this.HeaderColumnCount = this._isRowHeaderIncluded ? Math.Min(this.MaxColumnCount, sheetView.RowHeader.ColumnCount) : 0;
		this.DataRowCount = Math.Min(this.MaxRowCount - this.HeaderRowCount, sheetView.RowCount);
		this.DataColumnCount = Math.Min(this.MaxColumnCount - this.HeaderColumnCount, sheetView.ColumnCount);
		// Fills the sheet style index and style that StyleIndex and GetDefaultColumnInfo report.
		context.GetBackgroundStyle(sheetView, out this._sheetStyleIndex, out this._sheetStyle);
		this.HasSpans = context.HasPlainDefaultStyle(sheetView);
		BuildExportInfo();
	}

	#endregion

	#region "Public interface"

	internal SpreadExcelBridge Context
	{
		get { return this._parent; }
	}

	internal FarPoint.Win.Spread.SheetView View
	{
		get { return this._sheetView; }
	}

	/// <summary>
	/// Gets the sheet index.
	/// </summary>
	/// <value>The sheet index.</value>
	public int SheetIndex
	{
		get { return this._sheetIndex; }
	}

	/// <summary>
	/// Gets the range of rows and columns to export.
	/// </summary>
	public void GetExportRange(out int firstRow, out int lastRow, out int firstColumn, out int lastColumn)
	{
		firstRow = this.ExportFirstRow;
		lastRow = this.ExportLastRow;
		firstColumn = this.ExportFirstColumn;
		lastColumn = this.ExportLastColumn;
	}

	/// <summary>
	/// Gets the column info to use when information for a column is not available at a specific index.
	/// </summary>
	/// <returns>The default column info.</returns>
	public FarPoint.Excel.IExportExcelColumnInfo GetDefaultColumnInfo()
	{
		// Size -1 asks the column axis for its default width; a negative result is passed on as
		// -1.
		int defaultWidth = this._sheetView.ColumnAxisModel.GetSize(-1);
		// The style counts as applied only when the sheet has a background style index of 0 or
		// more.
		return new ExportColumnInfo(StyleIndex, defaultWidth >= 0 ? defaultWidth : -1, (StyleIndex >= 0));
	}

	/// <summary>
	/// Gets the export columns.
	/// </summary>
	/// <returns>The array of column data including style.</returns>
	public FarPoint.Excel.IExportExcelColumnInfo[] GetExportColumns()
	{
		return this._exportColumns;
	}

	/// <summary>
	/// Gets the export rows.
	/// </summary>
	/// <returns>The array of row data including style.</returns>
	public FarPoint.Excel.IExportExcelRowInfo[] GetExportRows()
	{
		return this._exportRows;
	}

	/// <summary>
	/// Gets the style index.
	/// </summary>
	/// <value>The style index.</value>
	public int StyleIndex
	{
		get { return this._sheetStyleIndex; }
	}

	/// <summary>
	/// Tidy Up.
	/// </summary>
	public void Dispose()
	{
		// Puts back the IgnoreFormula and SuspendFilter values saved while collecting, then drops
		// the row and column arrays.
		RestoreModels();
	}

	#endregion

	#region "Models"

	/// <summary>
	/// Both flags true selects the sheet corner; a mapper-wrapped model is unwrapped so that flag
	/// changes reach the underlying model, and the result is null if the target is not an
	/// ISheetStyleModel.
	/// </summary>
	internal ISheetStyleModel GetStyleModel(bool isRowHeader, bool isColumnHeader)
	{
		ISheetStyleModel model;
		if (isRowHeader && isColumnHeader)
		{
			model = this._sheetView.SheetCornerStyleModel;
		}
		else if (isColumnHeader)
		{
			model = this._sheetView.ColumnHeaderStyleModel;
		}
		else if (isRowHeader)
		{
			model = this._sheetView.RowHeaderStyleModel;
		}
		else
		{
			model = this._sheetView.StyleModel;
		}
		if (model is IMapperSupport)
		{
			model = ((IMapperSupport)model).Target as ISheetStyleModel;
		}
		return model;
	}

	/// <summary>
	/// Selects the data model for a section the same way as GetStyleModel, unwrapping a grouping
	/// wrapper to its target model.
	/// </summary>
	internal ISheetDataModel GetDataModel(bool isRowHeader, bool isColumnHeader)
	{
		ISheetDataModel model;
		if (isRowHeader && isColumnHeader)
		{
			model = this._sheetView.SheetCornerDataModel;
		}
		else if (isColumnHeader)
		{
			model = this._sheetView.ColumnHeaderDataModel;
		}
		else if (isRowHeader)
		{
			model = this._sheetView.RowHeaderDataModel;
		}
		else
		{
			model = this._sheetView.DataModel;
		}
		if (model is IGroupSupport)
		{
			model = ((IGroupSupport)model).TargetModel;
		}
		return model;
	}

	/// <summary>
	/// Returns null, so no span borders are collected, for a header whose axis has view indices
	/// set, and for the data area when exporting in view order with either axis reordered.
	/// </summary>
	internal ISheetSpanModel GetSpanModel(bool isRowHeader, bool isColumnHeader)
	{
		ISheetSpanModel model = null;
		if (isRowHeader && isColumnHeader)
		{
			model = this._sheetView.SheetCornerSpanModel;
		}
		else if (isColumnHeader)
		{
			if (!this._sheetView.Models.IsAnyColumnViewIndexSet())
			{
				model = this._sheetView.ColumnHeaderSpanModel;
			}
		}
		else if (isRowHeader)
		{
			if (!this._sheetView.Models.IsAnyRowViewIndexSet())
			{
				model = this._sheetView.RowHeaderSpanModel;
			}
		}
		else if (!this._isViewOrder || (!this._sheetView.Models.IsAnyColumnViewIndexSet() && !this._sheetView.Models.IsAnyRowViewIndexSet()))
		{
			model = this._sheetView.SpanModel;
		}
		return model;
	}

	/// <summary>
	/// The column header never gets a cursor; the other sections return the cursor AddRowInfos last
	/// created, which may be null.
	/// </summary>
	internal SheetExportInfo.ExportCellCursor GetCellCursor(bool isRowHeader, bool isColumnHeader)
	{
		if (isColumnHeader)
		{
			return null;
		}
		if (isRowHeader)
		{
			return RowHeaderCells;
		}
		return DataCells;
	}

	#endregion

	#region "Borders"

	/// <summary>
	/// Same flag mapping as GetStyleModel: both flags give the corner tree.
	/// </summary>
	private RTree<FarPoint.Win.IBorder> GetBorderTree(bool isRowHeader, bool isColumnHeader)
	{
		if (isRowHeader && isColumnHeader)
		{
			return this._spreadCornerBorders;
		}
		if (isColumnHeader)
		{
			return this._columnHeaderBorders;
		}
		if (isRowHeader)
		{
			return this._rowHeaderBorders;
		}
		return this._spreadBorders;
	}

	/// <summary>
	/// Looks for any bordered span overlapping the row by searching with the row and a height of
	/// one, leaving the column arguments at -1; lets a row with no cells still be exported when a
	/// span border crosses it.
	/// </summary>
	private bool HasBorderInRow(bool isRowHeader, bool isColumnHeader, int row)
	{
		RTree<FarPoint.Win.IBorder> tree = GetBorderTree(isRowHeader, isColumnHeader);
		if (tree == null)
		{
			return false;
		}
		List<FarPoint.Win.IBorder> borders = tree.SearchItems(-1, row, -1, 1);
		if (borders != null && borders.Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both outputs stay null when the section has no tree; otherwise they are parallel arrays, one
	/// per span touching the row.
	/// </summary>
	internal void GetBorderRanges(bool isRowHeader, bool isColumnHeader, int row, out FarPoint.Win.Spread.Model.CellRange[] ranges, out FarPoint.Win.IBorder[] borders)
	{
		ranges = null;
		borders = null;
		RTree<FarPoint.Win.IBorder> tree = GetBorderTree(isRowHeader, isColumnHeader);
		if (tree == null)
		{
			return;
		}
		List<RTree<FarPoint.Win.IBorder>.DataEntry> entries = tree.SearchEntries(-1, row, -1, 1);
		if (entries != null)
		{
			// Sorting by left edge hands the ranges to the caller in column order.
			entries.Sort(new Comparison<RTree<FarPoint.Win.IBorder>.DataEntry>(CompareByLeft));
			ranges = new FarPoint.Win.Spread.Model.CellRange[entries.Count];
			borders = new FarPoint.Win.IBorder[entries.Count];
			int index = 0;
			foreach (RTree<FarPoint.Win.IBorder>.DataEntry entry in entries)
			{
				RTree<FarPoint.Win.IBorder>.Rect2 bounds = ((RTree<FarPoint.Win.IBorder>.Entry2)entry).Bounds;
				// CellRange takes row, column, row count and column count, so the counts come from
				// the bounds' extents.
				ranges[index] = new FarPoint.Win.Spread.Model.CellRange(bounds.Top, bounds.Left, bounds.Bottom - bounds.Top, bounds.Right - bounds.Left);
				borders[index] = entry.Item;
				index++;
			}
		}
	}

	private int CompareByLeft(RTree<FarPoint.Win.IBorder>.DataEntry x, RTree<FarPoint.Win.IBorder>.DataEntry y)
	{
		return ((RTree<FarPoint.Win.IBorder>.Entry2)x).Bounds.Left.CompareTo(((RTree<FarPoint.Win.IBorder>.Entry2)y).Bounds.Left);
	}

	/// <summary>
	/// Both side effects (IgnoreFormula turned off, style filter suspended) happen before the
	/// data-only early return, so RestoreModel must undo them for every section this is called on.
	/// </summary>
	private void CollectSpanBorders(bool isRowHeader, bool isColumnHeader, out RTree<FarPoint.Win.IBorder> borders, out bool ignoreFormula)
	{
		ISheetDataModel dataModel = GetDataModel(isRowHeader, isColumnHeader);
		ISheetStyleModel styleModel = GetStyleModel(isRowHeader, isColumnHeader);
		// Offsets turn section-local span positions into export coordinates: data rows follow the
		// header rows and data columns follow the header columns.
		int rowOffset = isColumnHeader ? 0 : this.HeaderRowCount;
		int columnOffset = isRowHeader ? 0 : this.HeaderColumnCount;
		borders = null;
		DefaultSheetDataModel defaultDataModel = dataModel as DefaultSheetDataModel;
		ignoreFormula = true;
		if (defaultDataModel != null)
		{
			ignoreFormula = defaultDataModel.IgnoreFormula;
			defaultDataModel.IgnoreFormula = false;
		}
		if (styleModel is DefaultSheetStyleModel)
		{
			((DefaultSheetStyleModel)styleModel).SuspendFilter = true;
		}
		if (this._isDataOnly)
		{
			return;
		}
		// Only spans larger than one cell that resolve to a border are stored; spans are clipped
		// to the section first.
		ISheetSpanModel spanModel = GetSpanModel(isRowHeader, isColumnHeader);
		if (spanModel != null && !spanModel.IsEmpty())
		{
			Size size = GetSectionSize(isRowHeader, isColumnHeader);
			FarPoint.Win.Spread.Model.CellRange section = new FarPoint.Win.Spread.Model.CellRange(0, 0, size.Height, size.Width);
			IEnumerator spans = spanModel.GetEnumerator(0, 0, size.Height, size.Width);
			spans.Reset();
			while (spans.MoveNext())
			{
				FarPoint.Win.Spread.Model.CellRange span = (FarPoint.Win.Spread.Model.CellRange)spans.Current;
				span = span.IntersectWith(section);
				if (span != null)
				{
					if (span.RowCount > 1 || span.ColumnCount > 1)
					{
						FarPoint.Win.Spread.StyleInfo style;
						if (this._isExportAlternateRows)
						{
							// With alternate rows exported, the span's top row modulo AltRowCount
							// selects the alternating style.
							style = styleModel.GetCompositeInfo(span.Row, span.Column, span.Row % styleModel.AltRowCount, null);
						}
						else
						{
							style = styleModel.GetCompositeInfo(span.Row, span.Column, -1, null);
						}
						if (style.Border != null)
						{
							if (borders == null)
							{
								borders = new RTree<FarPoint.Win.IBorder>();
							}
							// The tree stores section-local positions; only the export range's
							// last row and column are widened here, never its first.
							borders.Insert(span.Column, span.Row, span.ColumnCount, span.RowCount, style.Border);
							// Example: HeaderRowCount 2 and a data span at row 4 covering 3 rows
							// give lastRow 2 + 4 + 3 - 1 = 8.
							int lastColumn = columnOffset + span.Column + span.ColumnCount - 1;
							int lastRow = rowOffset + span.Row + span.RowCount - 1;
							if (this.ExportLastColumn < lastColumn)
							{
								this.ExportLastColumn = lastColumn;
							}
							if (this.ExportLastRow < lastRow)
							{
								this.ExportLastRow = lastRow;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Restores exactly the sections the constructors collected; the data area is always restored
	/// because both constructors record its flag.
	/// </summary>
	private void RestoreModels()
	{
		if (this._isColumnHeaderIncluded && this._isRowHeaderIncluded)
		{
			RestoreModel(true, true, this._savedCornerIgnoreFormula);
		}
		if (this._isColumnHeaderIncluded)
		{
			RestoreModel(false, true, this._savedColumnHeaderIgnoreFormula);
		}
		if (this._isRowHeaderIncluded)
		{
			RestoreModel(true, false, this._savedRowHeaderIgnoreFormula);
		}
		RestoreModel(false, false, this._savedSpreadIgnoreFormula);
		// After this, GetExportRows and GetExportColumns return null.
		this._exportRows = null;
		this._exportColumns = null;
	}

	/// <summary>
	/// Models that are not DefaultSheetDataModel have no flag to save, so true is reported for
	/// them.
	/// </summary>
	private bool GetIgnoreFormula(bool isRowHeader, bool isColumnHeader)
	{
		DefaultSheetDataModel defaultDataModel = GetDataModel(isRowHeader, isColumnHeader) as DefaultSheetDataModel;
		return defaultDataModel != null ? defaultDataModel.IgnoreFormula : true;
	}

	/// <summary>
	/// Ends style-filter suspension and writes back the saved IgnoreFormula for one section.
	/// </summary>
	private void RestoreModel(bool isRowHeader, bool isColumnHeader, bool ignoreFormula)
	{
		ISheetDataModel dataModel = GetDataModel(isRowHeader, isColumnHeader);
		ISheetStyleModel styleModel = GetStyleModel(isRowHeader, isColumnHeader);
		DefaultSheetStyleModel defaultStyleModel = styleModel as DefaultSheetStyleModel;
		if (defaultStyleModel != null)
		{
			defaultStyleModel.SuspendFilter = false;
		}
		DefaultSheetDataModel defaultDataModel = dataModel as DefaultSheetDataModel;
		if (defaultDataModel != null)
		{
			defaultDataModel.IgnoreFormula = ignoreFormula;
		}
	}

	#endregion

	#region "Export implementation"

	/// <summary>
	/// Returns null for the column header, or when the data model cannot list its used cells.
	/// Outside data-only mode it also needs both a value query and a style query.
	/// </summary>
	private SheetExportInfo.ExportCellCursor CreateCellCursor(bool isRowHeader, bool isColumnHeader)
	{
		if (isColumnHeader)
		{
			return null;
		}
		SheetExportInfo.ExportCellCursor cursor = null;
		// The cursor spans the section's width: header columns for the row header, data columns
		// otherwise.
		Size size = GetSectionSize(isRowHeader, isColumnHeader);
		ISheetStyleModel styleModel = GetStyleModel(isRowHeader, isColumnHeader);
		ISheetDataModel dataModel = GetDataModel(isRowHeader, isColumnHeader);
		ICellStyleQuery styleQuery = null;
		ICellValueQuery valueQuery = dataModel as ICellValueQuery;
		// The cursor needs a value query that can find used data; outside data-only mode the style
		// query is also required.
		bool isSupported = valueQuery != null && valueQuery.IsSupportedFindingValueDataUsed();
		bool hasValueQuery = false;
		bool hasStyleQuery = false;
		if (!this._isDataOnly)
		{
			hasValueQuery = valueQuery != null;
			hasStyleQuery = (styleQuery = styleModel as ICellStyleQuery) != null;
		}
		if (isSupported)
		{
			if (this._isDataOnly || (hasValueQuery && hasStyleQuery))
			{
				// View order only applies to the data area, and only when some column has a view
				// index set.
				bool useViewOrder = !isRowHeader && this._isViewOrder && this._sheetView.Models.IsAnyColumnViewIndexSet();
				cursor = new SheetExportInfo.ExportCellCursor(valueQuery, styleQuery, this._sheetView, size.Width, isRowHeader, useViewOrder, this._isDataOnly);
			}
		}
		return cursor;
	}

	/// <summary>
	/// Width is the section's column count and Height its row count.
	/// </summary>
	private Size GetSectionSize(bool isRowHeader, bool isColumnHeader)
	{
		return new Size(isRowHeader ? this.HeaderColumnCount : this.DataColumnCount, isColumnHeader ? this.HeaderRowCount : this.DataRowCount);
	}

	/// <summary>
	/// Resets the range to inverted before collecting, so this method sets the export range on its
	/// own.
	/// </summary>
	private void BuildExportInfo()
	{
		this.ExportFirstRow = this.HeaderRowCount + this.DataRowCount;
		this.ExportLastRow = -1;
		this.ExportFirstColumn = this.HeaderColumnCount + this.DataColumnCount;
		this.ExportLastColumn = -1;

		// All border trees are collected before rows and columns, so spans have already widened
		// the range when rows are scanned.
		if (this._isColumnHeaderIncluded && this._isRowHeaderIncluded)
		{
			CollectSpanBorders(true, true, out this._spreadCornerBorders, out this._savedCornerIgnoreFormula);
		}
		if (this._isColumnHeaderIncluded)
		{
			CollectSpanBorders(false, true, out this._columnHeaderBorders, out this._savedColumnHeaderIgnoreFormula);
		}
		if (this._isRowHeaderIncluded)
		{
			CollectSpanBorders(true, false, out this._rowHeaderBorders, out this._savedRowHeaderIgnoreFormula);
		}
		CollectSpanBorders(false, false, out this._spreadBorders, out this._savedSpreadIgnoreFormula);
		// Cleared before column infos are built; any styled column then forces every data row into
		// the row range.
		this._hasContent = false;

		List<FarPoint.Excel.IExportExcelColumnInfo> columns = new List<FarPoint.Excel.IExportExcelColumnInfo>();
		if (this._isRowHeaderIncluded)
		{
			AddColumnInfos(true, columns);
		}
		AddColumnInfos(false, columns);
		if (columns.Count > 0)
		{
			this._exportColumns = columns.ToArray();
		}

		List<FarPoint.Excel.IExportExcelRowInfo> rows = new List<FarPoint.Excel.IExportExcelRowInfo>();
		if (this._isColumnHeaderIncluded)
		{
			AddRowInfos(true, rows, false);
		}
		// Data rows are scanned with isexportall false, so the data model's row count and the
		// used-row range apply.
		AddRowInfos(false, rows, false);
		if (rows.Count > 0)
		{
			this._exportRows = rows.ToArray();
			this.ExportFirstRow = rows[0].RowIndex;
			this.ExportLastRow = rows[rows.Count - 1].RowIndex;
		}

		if (this.ExportFirstRow > this.ExportLastRow)
		{
			this.ExportFirstRow = 0;
			this.ExportLastRow = 0;
		}

		if (this.ExportFirstColumn > this.ExportLastColumn)
		{
			this.ExportFirstColumn = 0;
			this.ExportLastColumn = 0;
		}
	}

	/// <summary>
	/// Gets the export column infos for the row header or the spreadsheet columns.
	/// </summary>
	/// <param name="isRowHeader"><c>true</c> for the columns of the row header; otherwise <c>false</c>.</param>
	/// <param name="list">The list to store result.</param>
	private void AddColumnInfos(bool isRowHeader, List<FarPoint.Excel.IExportExcelColumnInfo> list)
	{
		// Data-only exports build no column infos, leaving _exportColumns null.
		if (!this._isDataOnly)
		{
			int columnOffset = isRowHeader ? 0 : this.HeaderColumnCount;
			int columnCount = isRowHeader ? this.HeaderColumnCount : this.DataColumnCount;
			for (int column = columnStartIndex; column < columnCount; column++)
			{
				int modelColumn;
				if (this._isViewOrder && !isRowHeader)
				{
					modelColumn = this._sheetView.GetModelColumnFromViewColumn(column);
				}
				else
				{
					modelColumn = column;
				}
				// Example: with HeaderColumnCount 1, data column 3 is export column 4.
				int exportColumn = column + columnOffset;
				ExportColumnInfo columnInfo = new ExportColumnInfo(this, modelColumn, exportColumn, isRowHeader);
				// A styled column widens the range even when hidden; only visible columns go into
				// the list.
				if (columnInfo.StyleApplied)
				{
					if (this.ExportFirstColumn > exportColumn)
					{
						this.ExportFirstColumn = exportColumn;
					}
					if (this.ExportLastColumn < exportColumn)
					{
						this.ExportLastColumn = exportColumn;
					}
					this._hasContent = true;
				}
				if (columnInfo.isVisible)
				{
					list.Add((FarPoint.Excel.IExportExcelColumnInfo)columnInfo);
				}
			}
			// _hasContent persists across the row-header and data calls, so a styled column in
			// either covers every data row: 2 header rows and 10 data rows give rows 2 through 11.
			if (this._hasContent)
			{
				if (this.ExportFirstRow > this.HeaderRowCount)
				{
					this.ExportFirstRow = this.HeaderRowCount;
				}
				if (this.ExportLastRow < this.HeaderRowCount + this.DataRowCount - 1)
				{
					this.ExportLastRow = this.HeaderRowCount + this.DataRowCount - 1;
				}
			}
		}
	}

	/// <summary>
	/// Gets the export row infos for the specified header or rows.
	/// </summary>
	/// <param name="isHeader"><c>true</c> to get the row infos for rows in the header; otherwise <c>false</c> to get the row infos for rows in the spreadsheet.</param>
	/// <param name="list">The list to store result.</param>
	private void AddRowInfos(bool isHeader, List<FarPoint.Excel.IExportExcelRowInfo> list, bool isexportall = false)
	{
		if (isHeader && !this._isColumnHeaderIncluded)
		{
			return;
		}
		// Header rows are numbered from 0 in export coordinates; data rows follow them.
		int rowOffset = isHeader ? 0 : this.HeaderRowCount;
		int rowCount = isHeader ? this.HeaderRowCount : this.DataRowCount;
		ISheetStyleModel styleModel = null;
		ISheetDataModel dataModel = null;
		int modelRowCount = rowCount;

		// Only a regular data scan reads the models; header and isexportall scans keep the section
		// row count as the model row bound.
		if (!isHeader && !isexportall)
		{
			styleModel = GetStyleModel(false, false);
			dataModel = GetDataModel(false, false);
			modelRowCount = dataModel.RowCount;
		}

		bool hasRowHeaderCursor = false;
		bool hasDataCursor = false;

		// Cursors are rebuilt on every data scan and stored in the fields GetCellCursor returns.
		if (!isHeader)
		{
			if (this._isRowHeaderIncluded)
			{
				RowHeaderCells = CreateCellCursor(true, false);
				if (RowHeaderCells != null)
				{
					hasRowHeaderCursor = true;
				}
			}
			DataCells = CreateCellCursor(false, false);
			if (DataCells != null)
			{
				hasDataCursor = true;
			}
		}

		int bodySpanIndex = -1;
		int firstUsedRow = 0;
		// Without worksheet models the used range stays 0..rowCount-1, so every data row below
		// modelRowCount takes the shortcut at the row-range check.
		int lastUsedRow = rowCount - 1;

		// Worksheet models can report their used-row span directly; a row inside it is taken to
		// have content without asking the cursor.
		if (hasDataCursor && styleModel is WorksheetStyleModel && dataModel is WorksheetDataModel)
		{
			WorksheetStyleModel wsStyleModel = (WorksheetStyleModel)styleModel;
			WorksheetDataModel wsDataModel = (WorksheetDataModel)dataModel;

			int firstStyleRow = wsStyleModel.FirstNonEmptyStyleRow();
			int firstDataRow = wsDataModel.FirstNonEmptyDataRow();

			// An empty side (-1) becomes int.MaxValue so the minimum ignores it. Example: style
			// rows 5..20 and data rows 3..8 give a used range of 3..20.
			firstStyleRow = (firstStyleRow == -1 ? int.MaxValue : firstStyleRow);
			firstDataRow = (firstDataRow == -1 ? int.MaxValue : firstDataRow);

			firstUsedRow = Math.Min(firstStyleRow, firstDataRow);
			lastUsedRow = Math.Max(wsStyleModel.LastNonEmptyStyleRow(), wsDataModel.LastNonEmptyDataRow());
		}

		for (int r = 0; r < rowCount; r++)
		{
			// Once a styled column has been seen, the body needs no further check for any row.
			bool bodyChecked = this._hasContent;
			bool bodyHasContent = this._hasContent;
			// With no row header there is nothing to check for the header part.
			bool headerChecked = !this._isRowHeaderIncluded;
			bool headerHasContent = false;
			int firstColumn;
			int lastColumn;

			int modelRow;
			if (this._isViewOrder && !isHeader)
			{
				modelRow = this._sheetView.GetModelRowFromViewRow(r);
			}
			else
			{
				modelRow = r;
			}
			int exportRow = r + rowOffset;

			ExportRowInfo rowInfo = new ExportRowInfo(this, modelRow, exportRow, isHeader);
			// A row style index of -1 means the row has no style of its own; the cursor then
			// ignores column styles for this row.
			bool rowHasStyle = !(rowInfo.StyleIndex == -1);

			// A row whose header cells are all used spans the whole header width.
			if (rowInfo.hasHeaderCells)
			{
				ExtendColumnRange(0, this.HeaderColumnCount - 1);
				headerChecked = true;
				headerHasContent = true;
			}

			if (!headerChecked && hasRowHeaderCursor)
			{
				headerChecked = true;
				if (RowHasContent(true, modelRow, false, RowHeaderCells, ref rowInfo.hasHeaderCells))
				{
					headerHasContent = true;
				}
			}

			// Without a cursor the header part is assumed used so the cell-by-cell search below
			// decides.
			if (!headerChecked)
			{
				headerHasContent = true;
			}

			if (rowInfo.hasBodyCells)
			{
				ExtendColumnRange(this.HeaderColumnCount, this.HeaderColumnCount + this.DataColumnCount - 1);
				bodyChecked = true;
				bodyHasContent = true;
			}

			if (!bodyChecked && hasDataCursor)
			{
				bodyChecked = true;
				if (modelRow < modelRowCount)
				{
					if (modelRow >= firstUsedRow && modelRow <= lastUsedRow)
					{
						ICellValueQuery valueQuery = DataCells.DataModel;
						// A row formula marks every body cell of the row as used, which the range
						// step after it relies on.
						if (!this._isDataOnly && valueQuery.HasRowGotRowFormula(modelRow))
						{
							rowInfo.hasBodyCells = true;
						}
						bodyHasContent = true;
						if (rowInfo.hasBodyCells)
						{
							ExtendColumnRange(this.HeaderColumnCount, this.HeaderColumnCount + this.DataColumnCount - 1);
						}
					}
					else if (RowHasContent(false, modelRow, rowHasStyle, DataCells, ref rowInfo.hasBodyCells))
					{
						bodyHasContent = true;
						if (rowInfo.hasBodyCells)
						{
							ExtendColumnRange(this.HeaderColumnCount, this.HeaderColumnCount + this.DataColumnCount - 1);
						}
					}
				}
			}

			// Fallback when no cursor was checked: header rows always count; data rows count
			// unless a model with optimized enumeration says the row is unused.
			if (!bodyChecked)
			{
				if (isHeader)
				{
					bodyHasContent = true;
				}
				else if (r < modelRowCount)
				{
					if (dataModel is IOptimizedEnumerationSupport)
					{
						if (dataModel.IsRowUsed(modelRow))
						{
							bodyHasContent = true;
						}
					}
					else
					{
						bodyHasContent = true;
					}

					if (!bodyHasContent)
					{
						if (styleModel is IOptimizedEnumerationSupport)
						{
							if (styleModel.IsRowUsed(modelRow))
							{
								bodyHasContent = true;
							}
						}
						else
						{
							bodyHasContent = true;
						}
					}
				}
			}

			if (rowInfo.hasHeaderCells)
			{
				rowInfo.SetColumnRange(true, 0, this.HeaderColumnCount - 1, true);
			}
			else if (headerHasContent)
			{
				if (hasRowHeaderCursor)
				{
					// Records the list positions of the first and last cell found; the row info
					// receives them through SetSpan, and Reset accepts such bounds to limit a
					// cursor to that slice.
					SheetExportInfo.CellIndexBounds bounds = new SheetExportInfo.CellIndexBounds();
					if ((firstColumn = FindFirstCell(true, modelRow, false, RowHeaderCells, bounds)) != -1)
					{
						lastColumn = FindLastCell(true, modelRow, false, RowHeaderCells, bounds);
						ExtendColumnRange(firstColumn, lastColumn);
						rowInfo.SetColumnRange(true, firstColumn, lastColumn, true);
						rowInfo.SetSpan(true, bounds);
						headerHasContent = true;
					}
					else
					{
						// No used cell: the row still counts if a bordered span crosses it.
						rowInfo.SetColumnRange(true, -1, -1, false);
						headerHasContent = HasBorderInRow(true, isHeader, modelRow);
					}
				}
				else if ((firstColumn = FindFirstCellInRow(true, rowInfo)) != -1)
				{
					int headerSpanIndex = -1;
					// The header span index is fresh for each row, unlike the body's, which
					// carries over between rows.
					lastColumn = FindLastCellInRow(true, rowInfo, ref headerSpanIndex);
					ExtendColumnRange(firstColumn, lastColumn);
					rowInfo.SetColumnRange(true, firstColumn, lastColumn, true);
					headerHasContent = true;
				}
				else
				{
					rowInfo.SetColumnRange(true, -1, -1, false);
					headerHasContent = HasBorderInRow(true, isHeader, modelRow);
				}
			}
			else
			{
				rowInfo.SetColumnRange(true, -1, -1, false);
				headerHasContent = HasBorderInRow(true, isHeader, modelRow);
			}

			if (rowInfo.hasBodyCells)
			{
				// Body column ranges passed to the row info are local to the data section.
				rowInfo.SetColumnRange(false, 0, this.DataColumnCount - 1, true);
			}
			else if (bodyHasContent)
			{
				if (hasDataCursor)
				{
					SheetExportInfo.CellIndexBounds bounds = new SheetExportInfo.CellIndexBounds();
					if ((firstColumn = FindFirstCell(false, modelRow, rowHasStyle, DataCells, bounds)) != -1)
					{
						lastColumn = FindLastCell(false, modelRow, rowHasStyle, DataCells, bounds);
						// The cursor returns data-local columns. Example: HeaderColumnCount 2 and
						// cells at 3..7 widen the export range to 5..9, while the row info gets
						// 3..7.
						ExtendColumnRange(firstColumn + this.HeaderColumnCount, lastColumn + this.HeaderColumnCount);
						rowInfo.SetColumnRange(false, firstColumn, lastColumn, true);
						rowInfo.SetSpan(false, bounds);
						bodyHasContent = true;
					}
					else
					{
						rowInfo.SetColumnRange(false, -1, -1, false);
						bodyHasContent = HasBorderInRow(false, isHeader, modelRow);
					}
				}
				else if ((firstColumn = FindFirstCellInRow(false, rowInfo)) != -1)
				{
					// The enumerator path works in export columns, so the header offset is removed
					// before SetColumnRange.
					lastColumn = FindLastCellInRow(false, rowInfo, ref bodySpanIndex);
					ExtendColumnRange(firstColumn, lastColumn);
					rowInfo.SetColumnRange(false, firstColumn - this.HeaderColumnCount, lastColumn - this.HeaderColumnCount, true);
					bodyHasContent = true;
				}
				else
				{
					rowInfo.SetColumnRange(false, -1, -1, false);
					bodyHasContent = HasBorderInRow(false, isHeader, modelRow);
				}
			}
			else
			{
				rowInfo.SetColumnRange(false, -1, -1, false);
				bodyHasContent = HasBorderInRow(false, isHeader, modelRow);
			}

			// A row with no content is still kept when it has a custom height.
			if (headerHasContent || bodyHasContent || rowInfo.hasCustomHeight)
			{
				list.Add((FarPoint.Excel.IExportExcelRowInfo)rowInfo);
			}
		}
	}

	/// <summary>
	/// Only ever widens the export column range.
	/// </summary>
	private void ExtendColumnRange(int startColumn, int endColumn)
	{
		if (this.ExportFirstColumn > startColumn)
		{
			this.ExportFirstColumn = startColumn;
		}
		if (this.ExportLastColumn < endColumn)
		{
			this.ExportLastColumn = endColumn;
		}
	}

	/// <summary>
	/// Checks run from cheapest to broadest; in data-only mode only cell values count, and a row
	/// formula is reported back through the ref flag.
	/// </summary>
	private bool RowHasContent(bool isRowHeader, int row, bool rowHasStyle, SheetExportInfo.ExportCellCursor cursor, ref bool hasRowFormula)
	{
		ICellValueQuery valueQuery = cursor.DataModel;
		ICellStyleQuery styleQuery = cursor.StyleModel;
		if (!this._isDataOnly)
		{
			if (!isRowHeader)
			{
				if (valueQuery.HasRowGotRowFormula(row))
				{
					hasRowFormula = true;
					return true;
				}
				if (valueQuery.HasAnyCellInRowGotDirectFormula(row))
				{
					return true;
				}
			}
			// A column formula puts content in every row of the section.
			if (cursor.HasColumnFormulas)
			{
				return true;
			}
			// Column styles count only for rows that have their own style.
			if (rowHasStyle && cursor.HasColumnStyles)
			{
				return true;
			}
			if (styleQuery.HasAnyCellInRowGotDirectStyle(row))
			{
				return true;
			}
		}
		if (valueQuery.HasAnyCellInRowGotValue(row))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scans the row forward from its start; in view order it returns a view column and records the
	/// entry index, otherwise it returns a model column and records each list's position.
	/// </summary>
	private int FindFirstCell(bool isRowHeader, int row, bool rowHasStyle, SheetExportInfo.ExportCellCursor cursor, SheetExportInfo.CellIndexBounds bounds)
	{
		bool useViewOrder = !isRowHeader && this._isViewOrder && this._sheetView.Models.IsAnyColumnViewIndexSet();
		cursor.Reset(row, null, rowHasStyle, true);
		int column = cursor.NextCellIndex();
		if (column != -1)
		{
			if (useViewOrder)
			{
				bounds.ViewStart = cursor.CurrentViewIndex();
				return this._sheetView.GetViewColumnFromModelColumn(column);
			}
			bounds.ValueStart = cursor.CurrentValueListIndex();
			bounds.FormulaStart = cursor.CurrentDirectFormulaListIndex();
			bounds.ColumnFormulaStart = cursor.CurrentColumnFormulaListIndex();
			bounds.StyleStart = cursor.CurrentDirectStyleListIndex();
			bounds.ColumnStyleStart = cursor.CurrentColumnStyleListIndex();
			return column;
		}
		return -1;
	}

	/// <summary>
	/// Mirror of FindFirstCell, scanning backward from the row's end.
	/// </summary>
	private int FindLastCell(bool isRowHeader, int row, bool rowHasStyle, SheetExportInfo.ExportCellCursor cursor, SheetExportInfo.CellIndexBounds bounds)
	{
		bool useViewOrder = !isRowHeader && this._isViewOrder && this._sheetView.Models.IsAnyColumnViewIndexSet();
		cursor.Reset(row, null, rowHasStyle, false);
		int column = cursor.PreviousCellIndex();
		if (column != -1)
		{
			if (useViewOrder)
			{
				bounds.ViewEnd = cursor.CurrentViewIndex();
				return this._sheetView.GetViewColumnFromModelColumn(column);
			}
			bounds.ValueEnd = cursor.CurrentValueListIndex();
			bounds.FormulaEnd = cursor.CurrentDirectFormulaListIndex();
			bounds.ColumnFormulaEnd = cursor.CurrentColumnFormulaListIndex();
			bounds.StyleEnd = cursor.CurrentDirectStyleListIndex();
			bounds.ColumnStyleEnd = cursor.CurrentColumnStyleListIndex();
			return column;
		}
		return -1;
	}

	/// <summary>
	/// Returns the index of the first visible cell, disposing the enumerator on both paths.
	/// </summary>
	private int FindFirstCellInRow(bool isRowHeader, ExportRowInfo rowInfo)
	{
		ExportRowInfo.CellEnumerator cells = rowInfo.CreateCellEnumerator(isRowHeader, false);
		while (cells.MoveNext())
		{
			if (cells.IsCellVisible())
			{
				cells.Dispose();
				return cells.CellIndex;
			}
		}
		cells.Dispose();
		return -1;
	}

	/// <summary>
	/// Only looks for cells past the current last column: when the range already reaches the
	/// section's end, ExportLastColumn is returned without a scan.
	/// </summary>
	private int FindLastCellInRow(bool isRowHeader, ExportRowInfo rowInfo, ref int spanIndex)
	{
		int columnOffset = isRowHeader ? 0 : this.HeaderColumnCount;
		int columnCount = isRowHeader ? this.HeaderColumnCount : this.DataColumnCount;
		int lastColumn = this.ExportLastColumn;
		if (this.ExportLastColumn < columnOffset + columnCount - 1)
		{
			ExportRowInfo.CellEnumerator cells = rowInfo.CreateCellEnumerator(isRowHeader, false);
			// The start is local to the section; -1 when the range has not reached this section
			// yet. The span index carries over between rows.
			cells.SetPosition(this.ExportLastColumn < columnOffset ? -1 : this.ExportLastColumn - columnOffset, spanIndex);
			while (cells.MoveNext())
			{
				spanIndex = cells.SpanIndex;
				if (cells.IsCellVisible())
				{
					// The last visible cell met wins; if none is met, ExportLastColumn is returned
					// unchanged.
					lastColumn = cells.CellIndex;
				}
			}
			cells.Dispose();
		}
		return lastColumn;
	}

	#endregion

	#region "ExportCellCursor"

	/// <summary>
	/// Finds used cells of one row in column order. In view order it walks a list of CellEntry per
	/// view column and checks each cell; otherwise it merges sorted column lists for values, direct
	/// formulas, column formulas, direct styles and column styles, each with its own position and
	/// start/end slice.
	/// </summary>
	internal class ExportCellCursor
	{
		internal ICellValueQuery DataModel;
		internal ICellStyleQuery StyleModel;
		private FarPoint.Win.Spread.SheetView _sheetView;
		private bool _isRowHeader;
		private bool _dataOnly;
		private bool _useViewOrder;
		private List<SheetExportInfo.CellEntry> _entries;
		private List<int> _valueColumns;
		private List<int> _directFormulaColumns;
		private List<int> _columnFormulaColumns;
		private List<int> _directStyleColumns;
		private List<int> _columnStyleColumns;
		private List<bool> _columnStyleIsHyperlink;
		/// <summary>
		/// Set by the constructor when any column has a column-level style or formula.
		/// </summary>
		public bool HasColumnStyles;
		public bool HasColumnFormulas;
		private bool _rowHasStyle;
		private bool _isForward = true;
		private int _row = -1;
		private int _entryIndex = -1;
		private int _valueIndex = -1;
		private int _directFormulaIndex = -1;
		private int _columnFormulaIndex = -1;
		private int _directStyleIndex = -1;
		private int _columnStyleIndex = -1;
		private int _entryStart = -1;
		private int _valueStart = -1;
		private int _directFormulaStart = -1;
		private int _columnFormulaStart = -1;
		private int _directStyleStart = -1;
		private int _columnStyleStart = -1;
		private int _entryEnd = -1;
		private int _valueEnd = -1;
		private int _directFormulaEnd = -1;
		private int _columnFormulaEnd = -1;
		private int _directStyleEnd = -1;
		private int _columnStyleEnd = -1;
		/// <summary>
		/// Last column returned; -1 after Reset or when the scan is exhausted.
		/// </summary>
		private int _current = -1;

		public ExportCellCursor(ICellValueQuery valueQuery, ICellStyleQuery styleQuery, FarPoint.Win.Spread.SheetView sheetView, int columnCount, bool isRowHeader, bool useViewOrder, bool dataOnly)
		{
			DataModel = valueQuery;
			this.StyleModel = styleQuery;
			this._sheetView = sheetView;
			this._isRowHeader = isRowHeader;
			this._dataOnly = dataOnly;
			this._useViewOrder = useViewOrder;

			if (useViewOrder)
			{
				List<SheetExportInfo.CellEntry> entries = new List<SheetExportInfo.CellEntry>();
				for (int viewColumn = 0; viewColumn < columnCount; viewColumn++)
				{
					bool isHyperlink = false;
					int modelColumn = sheetView.GetModelColumnFromViewColumn(viewColumn);
					// Column formulas only apply to data-area sections outside data-only mode.
					bool hasColumnFormula = !dataOnly && !isRowHeader && valueQuery.HasColumnGotColumnFormula(modelColumn);
					if (hasColumnFormula)
					{
						HasColumnFormulas = true;
					}
					bool hasColumnStyle = !dataOnly && styleQuery.HasColumnGotColumnStyle(modelColumn);
					if (hasColumnStyle)
					{
						HasColumnStyles = true;
						FarPoint.Win.Spread.StyleInfo columnStyle = ((ISheetStyleModel)styleQuery).GetDirectInfo(-1, modelColumn, null);
						isHyperlink = columnStyle != null && columnStyle.CellType is HyperLinkCellType;
					}
					// A column is listed if it has column-level formula or style, or any cell in
					// it has a value, direct style or direct formula.
					if (hasColumnFormula || hasColumnStyle)
					{
						entries.Add(new SheetExportInfo.CellEntry(modelColumn, hasColumnFormula, hasColumnStyle, isHyperlink));
					}
					else if (valueQuery.HasAnyCellInColumnGotValue(modelColumn) || (!dataOnly && (styleQuery.HasAnyCellInColumnGotDirectStyle(modelColumn) || (!isRowHeader && valueQuery.HasAnyCellInColumnGotDirectFormula(modelColumn)))))
					{
						entries.Add(new SheetExportInfo.CellEntry(modelColumn, false, false, isHyperlink));
					}
				}
				this._entries = entries;
				return;
			}

			// Defaults cover every column; worksheet models narrow them to their used column
			// spans.
			int firstDataColumn = 0;
			int lastStyleColumn = columnCount - 1;
			int firstStyleColumn = 0;
			int lastDataColumn = columnCount;

			if (valueQuery is WorksheetDataModel && styleQuery is WorksheetStyleModel)
			{
				WorksheetDataModel wsDataModel = (WorksheetDataModel)valueQuery;
				WorksheetStyleModel wsStyleModel = (WorksheetStyleModel)styleQuery;
				firstDataColumn = wsDataModel.FirstNonEmptyDataColumn();
				// An empty data side becomes int.MaxValue, so no column passes the range test and
				// no value or direct-formula columns are listed.
				firstDataColumn = firstDataColumn == -1 ? int.MaxValue : firstDataColumn;
				lastDataColumn = wsDataModel.LastNonEmptyDataColumn();
				firstStyleColumn = wsStyleModel.FirstNonEmptyStyleColumn();
				firstStyleColumn = firstStyleColumn == -1 ? int.MaxValue : firstStyleColumn;
				lastStyleColumn = wsStyleModel.LastNonEmptyStyleColumn();
			}

			this._valueColumns = new List<int>();
			this._directFormulaColumns = new List<int>();
			this._columnFormulaColumns = new List<int>();
			this._directStyleColumns = new List<int>();
			this._columnStyleColumns = new List<int>();
			this._columnStyleIsHyperlink = new List<bool>();

			for (int column = 0; column < columnCount; column++)
			{
				bool isHyperlink = false;
				if (column >= firstDataColumn && column <= lastDataColumn)
				{
					if (valueQuery.HasAnyCellInColumnGotValue(column))
					{
						this._valueColumns.Add(column);
					}
				}
				if (!dataOnly)
				{
					if (!isRowHeader)
					{
						if (valueQuery.HasColumnGotColumnFormula(column))
						{
							this._columnFormulaColumns.Add(column);
							HasColumnFormulas = true;
						}
						if (column >= firstDataColumn && column <= lastDataColumn)
						{
							if (valueQuery.HasAnyCellInColumnGotDirectFormula(column))
							{
								this._directFormulaColumns.Add(column);
								// Direct-formula columns also go into the value list, so the value
								// scan covers them too.
								this._valueColumns.Add(column);
							}
						}
					}
					if (styleQuery.HasColumnGotColumnStyle(column))
					{
						this._columnStyleColumns.Add(column);
						FarPoint.Win.Spread.StyleInfo columnStyle = ((ISheetStyleModel)styleQuery).GetDirectInfo(-1, column, null);
						if (columnStyle != null)
						{
							isHyperlink = columnStyle.CellType is HyperLinkCellType;
						}
						// Parallel to _columnStyleColumns: the same index gives that column's
						// hyperlink flag.
						this._columnStyleIsHyperlink.Add(isHyperlink);
					}
					if (column >= firstStyleColumn && column <= lastStyleColumn)
					{
						if (styleQuery.HasAnyCellInColumnGotDirectStyle(column))
						{
							this._directStyleColumns.Add(column);
						}
					}
				}
			}
			if (this._columnStyleColumns.Count > 0)
			{
				HasColumnStyles = true;
			}
		}

		/// <summary>
		/// Returns the smallest next column over all lists. Each list whose column is at or before
		/// _current is moved on: value and style lists ask the model for the next non-empty cell in
		/// the row, column-level lists step by one. Example: value columns [2, 7], column formula
		/// [4], _current 2 gives 4, then 7.
		/// </summary>
		public int NextCellIndex()
		{
			if (this._useViewOrder)
			{
				this._entryIndex++;
				while (this._entryIndex <= this._entryEnd)
				{
					SheetExportInfo.CellEntry entry = this._entries[this._entryIndex];
					if (IsEntryUsed(entry))
					{
						return entry.ColumnIndex;
					}
					this._entryIndex++;
				}
				return -1;
			}
			int next = int.MaxValue;
			if (this._valueIndex != -1)
			{
				int column = this._valueColumns[this._valueIndex];
				if (this._current >= column)
				{
					column = DataModel.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(this._row, this._valueColumns, ref this._valueIndex);
					// Passing the slice end retires the list by setting its position to -1.
					if (this._valueIndex > this._valueEnd)
					{
						this._valueIndex = -1;
						column = -1;
					}
				}
				if (column != -1 && next > column)
				{
					next = column;
				}
			}
			if (!this._dataOnly)
			{
				if (!this._isRowHeader)
				{
					if (this._directFormulaIndex != -1)
					{
						int column = this._directFormulaColumns[this._directFormulaIndex];
						if (this._current >= column)
						{
							column = DataModel.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(this._row, this._directFormulaColumns, ref this._directFormulaIndex);
							if (this._directFormulaIndex > this._directFormulaEnd)
							{
								this._directFormulaIndex = -1;
								column = -1;
							}
						}
						if (column != -1 && next > column)
						{
							next = column;
						}
					}
					if (this._columnFormulaIndex != -1)
					{
						int column = this._columnFormulaColumns[this._columnFormulaIndex];
						if (this._current >= column)
						{
							this._columnFormulaIndex++;
							if (this._columnFormulaIndex > this._columnFormulaEnd)
							{
								this._columnFormulaIndex = -1;
								column = -1;
							}
							else
							{
								column = this._columnFormulaColumns[this._columnFormulaIndex];
							}
						}
						if (column != -1 && next > column)
						{
							next = column;
						}
					}
				}
				if (this._directStyleIndex != -1)
				{
					int column = this._directStyleColumns[this._directStyleIndex];
					if (this._current >= column)
					{
						column = this.StyleModel.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(this._row, this._directStyleColumns, ref this._directStyleIndex);
						if (this._directStyleIndex > this._directStyleEnd)
						{
							this._directStyleIndex = -1;
							column = -1;
						}
					}
					if (column != -1 && next > column)
					{
						next = column;
					}
				}
				if (this._columnStyleIndex != -1)
				{
					int column = this._columnStyleColumns[this._columnStyleIndex];
					if (this._current >= column)
					{
						this._columnStyleIndex++;
						if (this._columnStyleIndex > this._columnStyleEnd)
						{
							this._columnStyleIndex = -1;
							column = -1;
						}
						else
						{
							column = this._columnStyleColumns[this._columnStyleIndex];
						}
					}
					if (column != -1 && next > column)
					{
						// Column styles only produce a cell when the row has a style or the
						// column's style is a hyperlink cell type.
						if (this._rowHasStyle || this._columnStyleIsHyperlink[this._columnStyleIndex])
						{
							next = column;
						}
					}
				}
			}
			if (next == int.MaxValue)
			{
				this._current = -1;
			}
			else
			{
				this._current = next;
			}
			return this._current;
		}

		/// <summary>
		/// Mirror of NextCellIndex: returns the largest earlier column over all lists, moving back
		/// any list whose column is at or after _current.
		/// </summary>
		public int PreviousCellIndex()
		{
			if (this._useViewOrder)
			{
				this._entryIndex--;
				while (this._entryIndex >= 0)
				{
					SheetExportInfo.CellEntry entry = this._entries[this._entryIndex];
					if (IsEntryUsed(entry))
					{
						return entry.ColumnIndex;
					}
					this._entryIndex--;
				}
				return -1;
			}
			int previous = -1;
			if (this._valueIndex != -1)
			{
				int column = this._valueColumns[this._valueIndex];
				if (this._current > -1 && this._current <= column)
				{
					column = DataModel.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(this._row, this._valueColumns, ref this._valueIndex);
					if (this._valueIndex < this._valueStart)
					{
						this._valueIndex = -1;
						column = -1;
					}
				}
				if (column != -1 && previous < column)
				{
					previous = column;
				}
			}
			if (!this._dataOnly)
			{
				if (!this._isRowHeader)
				{
					if (this._directFormulaIndex != -1)
					{
						int column = this._directFormulaColumns[this._directFormulaIndex];
						if (this._current > -1 && this._current <= column)
						{
							column = DataModel.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(this._row, this._directFormulaColumns, ref this._directFormulaIndex);
							if (this._directFormulaIndex < this._directFormulaStart)
							{
								this._directFormulaIndex = -1;
								column = -1;
							}
						}
						if (column != -1 && previous < column)
						{
							previous = column;
						}
					}
					if (this._columnFormulaIndex != -1)
					{
						int column = this._columnFormulaColumns[this._columnFormulaIndex];
						if (this._current > -1 && this._current <= column)
						{
							this._columnFormulaIndex--;
							if (this._columnFormulaIndex < this._columnFormulaStart)
							{
								this._columnFormulaIndex = -1;
								column = -1;
							}
							else
							{
								column = this._columnFormulaColumns[this._columnFormulaIndex];
							}
						}
						if (column != -1 && previous < column)
						{
							previous = column;
						}
					}
				}
				if (this._directStyleIndex != -1)
				{
					int column = this._directStyleColumns[this._directStyleIndex];
					if (this._current > -1 && this._current <= column)
					{
						column = this.StyleModel.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(this._row, this._directStyleColumns, ref this._directStyleIndex);
						if (this._directStyleIndex < this._directStyleStart)
						{
							this._directStyleIndex = -1;
							column = -1;
						}
					}
					if (column != -1 && previous < column)
					{
						previous = column;
					}
				}
				if (this._columnStyleIndex != -1)
				{
					int column = this._columnStyleColumns[this._columnStyleIndex];
					if (this._current > -1 && this._current >= column)
					{
						this._columnStyleIndex--;
						if (this._columnStyleIndex < this._columnStyleStart)
						{
							this._columnStyleStart = -1;
							this._columnStyleIndex = -1;
						}
						else
						{
							column = this._columnStyleColumns[this._columnStyleIndex];
						}
					}
					if (column != -1 && previous < column)
					{
						if (this._rowHasStyle || this._columnStyleIsHyperlink[this._columnStyleIndex])
						{
							previous = column;
						}
					}
				}
			}
			this._current = previous;
			return this._current;
		}

		/// <summary>
		/// Per-cell test for view-order entries. An entry's HasValue is its column-formula flag, so
		/// a column formula marks the cell used in every row.
		/// </summary>
		private bool IsEntryUsed(SheetExportInfo.CellEntry entry)
		{
			int column = entry.ColumnIndex;
			if (DataModel.HasCellGotValue(this._row, column))
			{
				return true;
			}
			if (!this._dataOnly)
			{
				if (!this._isRowHeader)
				{
					if (entry.HasValue)
					{
						return true;
					}
					if (DataModel.HasCellGotDirectFormula(this._row, column))
					{
						return true;
					}
				}
				if (this.StyleModel.HasCellGotDirectStyle(this._row, column))
				{
					return true;
				}
				if (entry.HasStyle)
				{
					if (this._rowHasStyle || entry.IsHyperlink)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only valid in view order; returns the entry position, or -1 when outside the current
		/// slice.
		/// </summary>
		public int CurrentViewIndex()
		{
			if (this._useViewOrder)
			{
				if (this._entryIndex >= this._entryStart && this._entryIndex <= this._entryEnd)
				{
					return this._entryIndex;
				}
				return -1;
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// The list-position accessors are only valid outside view order; they return -1 when no
		/// cell is current or the category is not tracked for this cursor.
		/// </summary>
		public int CurrentValueListIndex()
		{
			if (this._useViewOrder)
			{
				throw new InvalidOperationException();
			}
			if (this._current == -1)
			{
				return -1;
			}
			return this._valueIndex;
		}

		public int CurrentDirectFormulaListIndex()
		{
			if (this._useViewOrder)
			{
				throw new InvalidOperationException();
			}
			if (this._current == -1 || this._dataOnly || this._isRowHeader)
			{
				return -1;
			}
			return this._directFormulaIndex;
		}

		public int CurrentColumnFormulaListIndex()
		{
			if (this._useViewOrder)
			{
				throw new InvalidOperationException();
			}
			if (this._current == -1 || this._dataOnly || this._isRowHeader)
			{
				return -1;
			}
			return this._columnFormulaIndex;
		}

		public int CurrentDirectStyleListIndex()
		{
			if (this._useViewOrder)
			{
				throw new InvalidOperationException();
			}
			if (this._current == -1 || this._dataOnly)
			{
				return -1;
			}
			return this._directStyleIndex;
		}

		public int CurrentColumnStyleListIndex()
		{
			if (this._useViewOrder)
			{
				throw new InvalidOperationException();
			}
			if (this._current == -1 || this._dataOnly)
			{
				return -1;
			}
			return this._columnStyleIndex;
		}

		/// <summary>
		/// Must be called before scanning a row. Null bounds cover each whole list and place every
		/// position on the row's first (or last) non-empty cell; given bounds restore a slice
		/// recorded by FindFirstCell and FindLastCell.
		/// </summary>
		public void Reset(int row, SheetExportInfo.CellIndexBounds bounds, bool rowHasStyle, bool forward)
		{
			this._isForward = forward;
			this._row = row;
			this._rowHasStyle = rowHasStyle;

			if (this._useViewOrder)
			{
				if (bounds == null)
				{
					this._entryStart = 0;
					this._entryEnd = this._entries.Count - 1;
				}
				else
				{
					this._entryStart = bounds.ViewStart;
					this._entryEnd = bounds.ViewEnd;
				}
				this._entryIndex = forward ? this._entryStart - 1 : this._entryEnd + 1;
				return;
			}

			if (bounds == null)
			{
				this._valueStart = 0;
				this._valueEnd = this._valueColumns.Count - 1;
				this._directFormulaStart = 0;
				this._directFormulaEnd = this._directFormulaColumns.Count - 1;
				this._columnFormulaStart = 0;
				this._columnFormulaEnd = this._columnFormulaColumns.Count - 1;
				this._directStyleStart = 0;
				this._directStyleEnd = this._directStyleColumns.Count - 1;
				this._columnStyleStart = 0;
				this._columnStyleEnd = this._columnStyleColumns.Count - 1;

				if (forward)
				{
					this._valueIndex = this._valueStart - 1;
					DataModel.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(this._row, this._valueColumns, ref this._valueIndex);
					if (this._valueIndex > this._valueEnd)
					{
						this._valueIndex = -1;
					}
					if (!this._dataOnly)
					{
						if (!this._isRowHeader)
						{
							this._directFormulaIndex = this._directFormulaStart - 1;
							// An empty direct-formula list is retired without asking the model.
							if (this._directFormulaColumns.Count > 0)
							{
								DataModel.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(this._row, this._directFormulaColumns, ref this._directFormulaIndex);
								if (this._directFormulaIndex > this._directFormulaEnd)
								{
									this._directFormulaIndex = -1;
								}
							}
							else
							{
								this._directFormulaIndex = -1;
							}
							// Column-level lists start at their first entry, since they apply to
							// every row.
							this._columnFormulaIndex = this._columnFormulaStart > this._columnFormulaEnd ? -1 : this._columnFormulaStart;
						}
						this._directStyleIndex = this._directStyleStart - 1;
						this.StyleModel.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(this._row, this._directStyleColumns, ref this._directStyleIndex);
						if (this._directStyleIndex > this._directStyleEnd)
						{
							this._directStyleIndex = -1;
						}
						this._columnStyleIndex = this._columnStyleStart > this._columnStyleEnd ? -1 : this._columnStyleStart;
					}
				}
				else
				{
					this._valueIndex = this._valueEnd + 1;
					DataModel.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(this._row, this._valueColumns, ref this._valueIndex);
					if (this._valueIndex < this._valueStart)
					{
						this._valueIndex = -1;
					}
					if (!this._dataOnly)
					{
						if (!this._isRowHeader)
						{
							this._directFormulaIndex = this._directFormulaEnd + 1;
							DataModel.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(this._row, this._directFormulaColumns, ref this._directFormulaIndex);
							if (this._directFormulaIndex < this._directFormulaStart)
							{
								this._directFormulaIndex = -1;
							}
							this._columnFormulaIndex = this._columnFormulaEnd < this._columnFormulaStart ? -1 : this._columnFormulaEnd;
						}
						this._directStyleIndex = this._directStyleEnd + 1;
						this.StyleModel.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(this._row, this._directStyleColumns, ref this._directStyleIndex);
						if (this._directStyleIndex < this._directStyleStart)
						{
							this._directStyleIndex = -1;
						}
						this._columnStyleIndex = this._columnStyleEnd < this._columnStyleStart ? -1 : this._columnStyleEnd;
					}
				}
			}
			else
			{
				this._valueStart = bounds.ValueStart;
				this._valueEnd = bounds.ValueEnd;
				this._directFormulaStart = bounds.FormulaStart;
				this._directFormulaEnd = bounds.FormulaEnd;
				this._columnFormulaStart = bounds.ColumnFormulaStart;
				this._columnFormulaEnd = bounds.ColumnFormulaEnd;
				this._directStyleStart = bounds.StyleStart;
				this._directStyleEnd = bounds.StyleEnd;
				this._columnStyleStart = bounds.ColumnStyleStart;
				this._columnStyleEnd = bounds.ColumnStyleEnd;

				if (forward)
				{
					this._valueIndex = this._valueStart > this._valueEnd ? -1 : this._valueStart;
					if (!this._dataOnly)
					{
						if (!this._isRowHeader)
						{
							this._directFormulaIndex = this._directFormulaStart > this._directFormulaEnd ? -1 : this._directFormulaStart;
							this._columnFormulaIndex = this._columnFormulaStart > this._columnFormulaEnd ? -1 : this._columnFormulaStart;
						}
						this._directStyleIndex = this._directStyleStart > this._directStyleEnd ? -1 : this._directStyleStart;
						this._columnStyleIndex = this._columnStyleStart > this._columnStyleEnd ? -1 : this._columnStyleStart;
					}
				}
				else
				{
					this._valueIndex = this._valueEnd < this._valueStart ? -1 : this._valueEnd;
					if (!this._dataOnly)
					{
						if (!this._isRowHeader)
						{
							this._directFormulaIndex = this._directFormulaEnd < this._directFormulaStart ? -1 : this._directFormulaEnd;
							this._columnFormulaIndex = this._columnFormulaEnd < this._columnFormulaStart ? -1 : this._columnFormulaEnd;
						}
						this._directStyleIndex = this._directStyleEnd < this._directStyleStart ? -1 : this._directStyleEnd;
						this._columnStyleIndex = this._columnStyleEnd < this._columnStyleStart ? -1 : this._columnStyleEnd;
					}
				}
			}
			// Clearing _current makes the first Next/Previous call use the pre-positioned list
			// entries without moving them on.
			this._current = -1;
		}
	}

	#endregion

	#region "CellEntry"

	/// <summary>
	/// HasValue is filled from the column-formula flag, not from cell values.
	/// </summary>
	internal class CellEntry
	{
		public int ColumnIndex;
		public bool HasValue;
		public bool HasStyle;
		public bool IsHyperlink;

		public CellEntry(int columnIndex, bool hasColumnFormula, bool hasColumnStyle, bool isHyperlink)
		{
			this.ColumnIndex = columnIndex;
			HasValue = hasColumnFormula;
			this.HasStyle = hasColumnStyle;
			this.IsHyperlink = isHyperlink;
		}
	}

	#endregion

	#region "CellIndexBounds"

	/// <summary>
	/// -1 in every field means no position recorded. ViewStart and ViewEnd share storage with
	/// ValueStart and ValueEnd, as a cursor uses either view positions or list positions, never
	/// both.
	/// </summary>
	internal class CellIndexBounds
	{
		public int ViewStart
		{
			get { return this.ValueStart; }
			set { this.ValueStart = value; }
		}

		public int ViewEnd
		{
			get { return this.ValueEnd; }
			set { this.ValueEnd = value; }
		}

		public int ValueStart = -1;
		public int ValueEnd = -1;
		public int FormulaStart = -1;
		public int FormulaEnd = -1;
		public int ColumnFormulaStart = -1;
		public int ColumnFormulaEnd = -1;
		public int StyleStart = -1;
		public int StyleEnd = -1;
		public int ColumnStyleStart = -1;
		public int ColumnStyleEnd = -1;

		public CellIndexBounds()
		{
		}
	}

	#endregion
}

#endregion
