/*
 * Applies the sheet-level records that a spreadsheet file reader reports (column and row info,
 * dimensions, default sizes, XF styles, panes, merges, external sheet links, shared formulas,
 * zoom) to Spread SheetView objects, and for the write direction reads pane, autofilter and
 * custom-name state back out. Each call finds its sheet through MapSheetIndex on spreadControl, or
 * uses activeSheet when there is no control. ExcelSetXF must run before the row and column
 * setters, because they turn a format index into a style by looking up NamedStyleNames at the
 * index minus DefaultStyleIndex. Data-cell column spans are queued in PendingColumnInfos by
 * ExcelSetColInfo and applied and cleared by ExcelSetDimensions, and ExternSheetRanges is filled
 * by position so later lookups line up with record order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>	
/// Aids in translation of the data set up by the parser to the RalraNo control.
/// </summary>
partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized,
    JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6,
    JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8,
    IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
	#region JalneFenRead Members

	/// <summary>
	/// Data-cell spans are only queued here, because ExcelSetDimensions applies them after it has
	/// sized the sheet. Other spans are applied at once, clamped to the current column count, while
	/// the outline groups still use the unclamped nLastCol.
	/// </summary>
	public bool ExcelSetColInfo(short nSheetId, short nColNum, short nLastCol, short nFormatIndex, int nWidth, bool fHidden, byte nOutlineLevel, bool fCollapsed, bool isDataCell)
	{
		SheetView fpSheet = GetSheetView(nSheetId);

		if (isDataCell)
		{
			ColumnSpan columnInfo = new ColumnSpan(nColNum, nLastCol, nFormatIndex, nWidth, fHidden, nOutlineLevel, fCollapsed);
			PendingColumnInfos.Add(columnInfo);
		}
		else
		{
			int lastCol;
			NamedStyle styles = null;

			lastCol = Math.Min(fpSheet.DataModel.ColumnCount - 1, nLastCol);

			// A named style is looked up only when nFormatIndex is at or past DefaultStyleIndex.
			// For any other index except -1, styles stays null but is still passed to
			// SetDirectInfo below.
			if (nFormatIndex != -1)
			{
				int newFormatIndex = nFormatIndex - DefaultStyleIndex;
				if (newFormatIndex > -1)
				{
					if (spreadControl != null)
					{
						styles = spreadControl.NamedStyles.Find(NamedStyleNames[newFormatIndex]);
					}
					else
					{
						styles = activeSheet.NamedStyles.Find(NamedStyleNames[newFormatIndex]);
					}
				}
			}

			for (short colId = nColNum; colId <= lastCol; colId++)
			{
				if ((nFormatIndex != DefaultStyleIndex) && (nFormatIndex != -1))
				{
					fpSheet.StyleModel.SetDirectInfo(-1, colId, styles);
				}

				// A hidden column with an outline level is collapsed through the range group
				// model, and any other hidden column is simply made invisible.
				if (fHidden)
				{
					if (nOutlineLevel > 0)
					{
						fpSheet.RangeGroupModel.Expands(colId, false, false);
					}
					else
					{
						fpSheet.ColumnAxisModel.SetVisible(colId, false);
					}
				}

				// Adds one to every positive width and maps zero or negative widths to 0, so
				// nWidth 64 becomes 65. A size is written only when it differs from the sheet
				// default at index -1.
				double tempWidth = (nWidth > 0) ? (nWidth + 1) : 0;

				int width = Convert.ToInt32(tempWidth);

				if (fpSheet.ColumnAxisModel.GetSize(-1) != width)
				{
                    ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)fpSheet.ColumnAxisModel).SetSizeInternal(colId, width, true);
				}
			}
			// Adds one range group per outline level over the same span, so columns 2 to 4 at
			// level 2 get two groups that each start at 2 with a count of 3.
			if (nOutlineLevel > 0)
			{
				for (int i = 0; i < nOutlineLevel; i++)
				{
					((IRangeGroupSupport)fpSheet).AddRangeGroup(nColNum, nLastCol - nColNum + 1, false);
				}
			}
			if (fCollapsed)
			{
				ExpandParentGroups(fpSheet, nOutlineLevel, nLastCol, false);
			}
			
		}

		return true;
	}

	/// <summary>
	/// Sets the default column size, index -1, to colWidth unchanged. No unit conversion is applied
	/// here, unlike the row height setter below.
	/// </summary>
	public bool ExcelSetDefColWidth(short nSheetId, short colWidth)
	{
		if (this.spreadControl != null)
		{
			this.spreadControl.Sheets[this.MapSheetIndex(nSheetId)].ColumnAxisModel.SetSize(-1, colWidth);
		}
		else
		{
			this.activeSheet.ColumnAxisModel.SetSize(-1, colWidth);
		}
		return true;
	}

	public bool ExcelSetDefaultRowHeight(short nSheetId, short nHeight)
	{
		SheetView fpSheet = null;

		if (this.spreadControl != null)
		{
			fpSheet = this.spreadControl.Sheets[this.MapSheetIndex(nSheetId)];
		}
		else
		{
			fpSheet = this.activeSheet;
		}
		// Treats nHeight as twips (1/1440 inch) and converts it to pixels. With PixelsPerInch at
		// 96, 300 becomes 20. Convert.ToInt32 rounds to the nearest integer and sends halves to
		// the even neighbour.
		double tempHeight = (Convert.ToDouble(nHeight, CultureInfo.InvariantCulture) * PixelsPerInch) / 1440d;

		int height = Convert.ToInt32(tempHeight, CultureInfo.InvariantCulture);
		fpSheet.RowAxisModel.SetSize(-1, height);

		return true;
	}

	public bool ExcelSetDelta(short nSheetId, double maximumChange)
	{
		if (this.spreadControl != null)
		{
			this.spreadControl.Sheets[this.MapSheetIndex(nSheetId)].MaximumChange = maximumChange;
		}
		else
		{
			this.activeSheet.MaximumChange = maximumChange;
		}
		return true;
	}

	/// <summary>
	/// Gives a sheet the fixed row and column limits of the workbook format being opened. For any
	/// other workbook type the counts stay as they are. deserializing is always left true on exit,
	/// whatever it was before the call.
	/// </summary>
	private void ApplyWorkbookDimensions(SheetView sheet)
    {			
        sheet.deserializing = false;

		if (FileHandler.OpeningWorkbookType == ExcelWorkbookType.OOXML)
		{
			sheet.DataModel.RowCount = Excel2007MaxRows;
			sheet.DataModel.ColumnCount = Excel2007ColumnCount;
		}
		else if (FileHandler.OpeningWorkbookType == ExcelWorkbookType.BIFF)
		{
			sheet.DataModel.RowCount = Excel2003MaxRows;
			sheet.DataModel.ColumnCount = ColumnLimit;
		}
        

        sheet.deserializing = true;

    }

	/// <summary>
	/// RowCount and ColumnCount take the larger of the reported end and the format limit, so the
	/// sheet never ends up smaller than that limit. All queued column spans are then applied
	/// against the new column count.
	/// </summary>
	public bool ExcelSetDimensions(short nSheetId, int RowStart, int RowEnd, short ColStart, short ColEnd)
	{
		bool applyStyle = false;
		SheetView sheet = GetSheetView(nSheetId);

		//Required for performance improvement (causing empty rows).
		//It will avoid continues refresh of rows.
		sheet.deserializing = false;

		if (FileHandler.OpeningWorkbookType == ExcelWorkbookType.OOXML)
		{
			sheet.DataModel.RowCount = Math.Max(RowEnd, Excel2007MaxRows);
			sheet.DataModel.ColumnCount = Math.Max((int)ColEnd, Excel2007ColumnCount);
		}
		else if (FileHandler.OpeningWorkbookType == ExcelWorkbookType.BIFF)
		{
			sheet.DataModel.RowCount = Math.Max(RowEnd, Excel2003MaxRows);
			sheet.DataModel.ColumnCount = Math.Max((int)ColEnd, ColumnLimit);
		}

		//Required for performance improvement (causing empty rows).
		//It will avoid continues refresh of rows.
		sheet.deserializing = true;

		System.Collections.Generic.Dictionary<int, int> styleCollection = sheet.ExcelData.ColumnStyleIndexes;

		WorksheetAxisModel axisModel = sheet.ColumnAxisModel as WorksheetAxisModel;

		foreach (ColumnSpan col in PendingColumnInfos)
		{


			NamedStyle style = null;
			int lastCol = 0;

			lastCol = Math.Min(sheet.DataModel.ColumnCount - 1, col._lastCol);

			// Only indexes at or past DefaultStyleIndex resolve to a named style. A span with a
			// lower index other than -1 still reaches the per-column branch, where style is null.
			if (col._styleIndex != -1 && col._styleIndex >= DefaultStyleIndex)
			{
				if (spreadControl != null)
				{
					style = spreadControl.NamedStyles.Find(NamedStyleNames[col._styleIndex - DefaultStyleIndex]);
				}
				else
				{
					style = activeSheet.NamedStyles.Find(NamedStyleNames[col._styleIndex - DefaultStyleIndex]);
				}
			}
			// A span from column 0 through 255 after clamping is treated as the whole sheet:
			// style, width and visibility go to the column default at -1, no per-column values are
			// set, and no outline groups are added.
			if (col._colNum == 0 && lastCol == 255)
			{
				//-1 is used to set format of all columns
				sheet.StyleModel.SetDirectInfo(-1, -1, style);
				sheet.Columns[-1].Width = col._colWidth;
				sheet.Columns[-1].Visible = !col._isHidden;
			}
			else
			{
				if (col._outlineLevel > 0)
				{
					for (int i = 0; i < col._outlineLevel; i++)
					{
						((IRangeGroupSupport)sheet).AddRangeGroup(col._colNum, col._lastCol - col._colNum + 1, false);
					}
				}
				
				for (short i = col._colNum; i <= lastCol; i++)
				{
					// The default style is applied to the sheet default at most once per call
					// (applyStyle), and only if the sheet default is not already the named style
					// called DefaultStyleName.
					if (col._styleIndex == DefaultStyleIndex)
					{
						if (!applyStyle)
						{

							NamedStyle currentNamedStyle = null;
							object obj = sheet.StyleModel.GetDirectInfo(-1, -1, null);
							if (obj is NamedStyle)
								currentNamedStyle = (NamedStyle)obj;

							if (currentNamedStyle == null || !currentNamedStyle.Name.Equals(DefaultStyleName))
							{
								sheet.StyleModel.SetDirectInfo(-1, -1, style);
							}
							applyStyle = true;
						}
					}
					else if (col._styleIndex != -1)
					{
						sheet.StyleModel.SetDirectInfo(-1, i, style);
						// Dictionary.Add throws if a column already has an entry, so each column
						// can be given a non-default style only once in ColumnStyleIndexes.
						styleCollection.Add(i, col._styleIndex);
					}
					// A zero width becomes 0 only for visible columns, so a hidden zero-width
					// column keeps its current width.
					if (col._colWidth != 0)
					{
						sheet.SetColumnWidth(i, col._colWidth);
					}
					else
					{
						if (!col._isHidden)
						{
							sheet.SetColumnWidth(i, 0);
						}
					}
					if (col._isHidden)
					{
						if (col._outlineLevel > 0)
						{
							// For outlined hidden columns, SetVisibleInternal is used when the
							// axis model is a WorksheetAxisModel, with plain SetVisible as the
							// fallback.
							if(axisModel != null)
							{
								axisModel.SetVisibleInternal(i, false);
							}
							else
								sheet.ColumnAxisModel.SetVisible(i, false);
						}
						else
						{
							sheet.ColumnAxisModel.SetVisible(i, false);
						}
					}

				}
				if (col._isCollapsed)
				{
					ExpandRangeGroup(sheet, col._outlineLevel, col._lastCol, false);
				}
			}
		}
		// Clearing the queue stops these spans from being applied again to a sheet handled by a
		// later ExcelSetDimensions call.
		PendingColumnInfos.Clear();
		return true;
	}

	public bool ExcelSetDisplayElements(short nSheetId, bool isDisplayFormulae, bool isDisplayHorizontalScrollbar, bool isDisplayVerticalScrollbar, bool isDisplayTabs, bool isPercentEnabled)
	{
		return WorkbookWriter.ApplyGridLinesAndHeaders(isDisplayFormulae, isDisplayVerticalScrollbar, isDisplayTabs, isPercentEnabled, GetSheetView(nSheetId));
	}
	public bool ExcelSetFilePass()
	{
		return true;
	}

	/// <summary>
	/// Adds a null entry for each external-file sheet, which keeps positions in ExternSheetRanges
	/// in step with record order.
	/// </summary>
	public bool ExcelSetExternSheet2(string fileName, string bookName, string sheetName)
	{
		ExternSheetRanges.Add(null);
		return true;
	}

	public bool ExcelSetExternSheet2(short ixti, short iSupBook)
	{
		// ixti goes to ExternSheetIndexes on every call. If both spreadControl and activeSheet are
		// null, nothing is added to ExternSheetRanges, and the two lists then differ in length.
		ExternSheetIndexes.Add(ixti);
		if (spreadControl != null)
		{
			// -2, -1, an iSupBook of -1 and an ixti at or beyond the sheet count all map to no
			// data model.
			if (ixti == -2)
			{
				ExternSheetRanges.Add(null);
			}
			else if (ixti == -1 || iSupBook == -1)//refErr
			{
				ExternSheetRanges.Add(null);
			}
			else if (ixti < spreadControl.Sheets.Count)
			{
				ExternSheetRanges.Add(spreadControl.Sheets[ixti].DataModel);
			}
			else
			{
				ExternSheetRanges.Add(null);
			}
		}
		else if (activeSheet != null)
		{
			// Without a control, only a reference to the active sheet's own index gets a data
			// model.
			if (this.ActiveSheetIndex == ixti)
			{
				ExternSheetRanges.Add(activeSheet.DataModel);
			}
			else
			{
				ExternSheetRanges.Add(null);
			}
		}
		return true;
	}


	public bool ExcelSetExternSheet(object obj)
	{
		return true;
	}

	/// <summary>
	/// Iteration is turned on only when fIteration equals 1, and any other value turns it off.
	/// </summary>
	public bool ExcelSetIteration(short nSheetId, short fIteration)
	{
		if (this.spreadControl != null)
		{
			this.spreadControl.Sheets[this.MapSheetIndex(nSheetId)].Iteration = (fIteration == 1);
		}
		else
		{
			this.activeSheet.Iteration = (fIteration == 1);
		}
		return true;
	}

	public bool ExcelSetMergeCells(short nSheetId, int RowStart, int ColStart, int RowEnd, int ColEnd)
	{
		// The IgnoreFrozenRows open flag is passed to the helper as spanIsInFrozenRows.
		bool spanIsInFrozenRows = ((openFlags & ExcelOpenFlags.IgnoreFrozenRows) == ExcelOpenFlags.IgnoreFrozenRows);

		if (this.ExcelLayoutHelper.RecordCellBorders(nSheetId, RowStart, ColStart, RowEnd, ColEnd, GetSheetView(nSheetId), this.spreadControl, spanIsInFrozenRows))
		{
			// After a span is recorded, the helper's per-sheet row and column maximums are copied
			// into MergeColumnData and MergeRowData.
			MergeColumnData = ExcelLayoutHelper.MaxColumnsBySheet;
			MergeRowData = ExcelLayoutHelper.MaxRowsBySheet;
			return true;
		}

		return false;
	}

	public bool ExcelSetPageLayout(int paperSize, int scale, int pageStart, int fitWidth, int fitHeight, bool leftToRight, bool portrait, bool noPrinterSettings, bool blackAndWhite, bool draftQuality, bool printNotes, bool noOrientation, bool usePageStart, int horizontalDpi, int verticalDpi, double headerMargin, double footerMargin, int copies)
	{
		return true;
	}

	public bool ExcelSetPane(short nSheetId, int left, int top, int topRow, int leftColumn, int activePane, bool isFrozen)
	{
		return ExcelLayoutHelper.ApplyPaneLayout(left, top, topRow, leftColumn, activePane, isFrozen, GetSheetView(nSheetId));
	}
	/// <summary>
	/// Dereferences spreadControl, so it is used only with a control. The ref outputs stay
	/// untouched when the sheet has no viewport info or has a single pane in each direction.
	/// </summary>
	public bool ExcelGetPane(short nSheetId, ref int columnWidth, ref int rowHeight, ref int topRow, ref int leftCol, ref int iActive)
	{
		SheetView sheet = spreadControl.Sheets[this.MapSheetIndex(nSheetId)];

		SpreadViewportInfo view = spreadControl.GetRootWorkbook().GetViewportInfo(sheet);

		double rowHeightInDouble = 0;
		double columnWidthInDouble = 0;

		if (view == null)
		{
			return true;
		}

		int rowPaneCount = view.RowPaneCount;
		int columnPaneCount = view.ColumnPaneCount;

		if (rowPaneCount == 2 || columnPaneCount == 2)
		{
			bool top = true;
			bool bottom = true;

			if (rowPaneCount == 2)
			{
				int activeRowPane = view.ActiveRowPane;
				if (activeRowPane == 1)
				{
					top = false;
				}
				// A preferred height of -1 means the actual viewport height is used. Adding 18 and
				// converting pixels to twips gives 82 + 18 = 100 pixels, which at 96 PixelsPerInch
				// becomes 1500.
				if (view.PreferredHeight[0] == -1)
				{
					rowHeight = spreadControl.GetRootWorkbook().GetViewportHeight(nSheetId, 0) + 18;
				}
				else
				{
					rowHeight = view.PreferredHeight[0] + 18;
				}

				rowHeightInDouble = Convert.ToDouble(rowHeight, CultureInfo.InvariantCulture);
				rowHeightInDouble = rowHeightInDouble * 1440d / PixelsPerInch;

				rowHeight = Convert.ToInt32(rowHeightInDouble, CultureInfo.InvariantCulture);

				topRow = view.TopRow[1];
			}
			else
				rowHeight = 0;

			if (columnPaneCount == 2)
			{
				int activeColumnPane = view.ActiveColumnPane;
				if (activeColumnPane == 1)
				{
					bottom = false;
				}

				// The column split adds 34 pixels and is scaled by ColumnWidthScale rather than
				// PixelsPerInch.
				if (view.PreferredWidth[0] == -1)
					columnWidth = spreadControl.GetRootWorkbook().GetViewportWidth(nSheetId, 0) + 34;
				else
					columnWidth = view.PreferredWidth[0] + 34;


				columnWidthInDouble = Convert.ToDouble(columnWidth, CultureInfo.InvariantCulture);
				columnWidthInDouble = columnWidthInDouble * 1440d / ColumnWidthScale;

				columnWidth = Convert.ToInt32(columnWidthInDouble, CultureInfo.InvariantCulture);

				leftCol = view.LeftColumn[1];
			}
			else
				columnWidth = 0;

			// top is false when the active row pane is 1, and bottom is false when the active
			// column pane is 1. Row pane 0 with column pane 0 gives 3, 0 with 1 gives 1, 1 with 0
			// gives 2, and 1 with 1 gives 0. A direction without a split leaves its flag true.
			if (top)
			{
				if (bottom)
				{
					iActive = 3;
				}
				else
				{
					iActive = 1;
				}
			}
			else
			{
				if (bottom)
				{
					iActive = 2;
				}
				else
				{
					iActive = 0;
				}
			}
		}
		return true;
	}

	public bool ExcelSetPassword(bool fStrong, int wPasswdVerifier)
	{
		return true;
	}

	/// <summary>
	/// ref_mode 1 selects A1 references with lettered column headers, and any other value selects
	/// R1C1 with numbered headers.
	/// </summary>
	public bool ExcelSetRefMode(short nSheetId, int ref_mode)
	{
		SheetView sheet = GetSheetView(nSheetId);
		sheet.ReferenceStyle = ((ReferenceStyle)((ref_mode == 1) ? ReferenceStyle.A1 : ReferenceStyle.R1C1));
		sheet.ColumnHeaderAutoText = ((HeaderAutoText)((ref_mode == 1) ? HeaderAutoText.Letters : HeaderAutoText.Numbers));
		return true;
	}

	public bool ExcelSetRowColGridColor(short nSheetId, Color cGridColor)
	{
		SheetView mySheetView = GetSheetView(nSheetId);
		// An empty color falls back to the default skin's grid line color. Both grid lines keep
		// their existing type and change only their color.
		if (cGridColor.IsEmpty)
		{
			cGridColor = DefaultSkins.Default.GridLineColor;
		}

		mySheetView.HorizontalGridLine = new GridLine(mySheetView.HorizontalGridLine.Type, cGridColor);
		mySheetView.VerticalGridLine = new GridLine(mySheetView.VerticalGridLine.Type, cGridColor);
		return true;
	}

	public bool ExcelSetRowColumnHeaders(short nSheetId, bool fShowRow, bool fShowColumn)
	{
        // ExportContext and SheetShapes are assigned to the helper before the conversion call, so
        // it runs with this exporter's current values.
        ExcelLayoutHelper.FrozenPanes = this.ExportContext;
        ExcelLayoutHelper.ShapesBySheet = this.SheetShapes;
		return ExcelLayoutHelper.ConvertFrozenToHeaders(nSheetId, fShowRow, fShowColumn, GetSheetView(nSheetId));
	}

	public bool ExcelSetRowInfo(short nSheetId, int Row, int ColMic, int ColMac, short FormatIndex, int Height, byte OutlineLevel, bool fxAttr, bool fHidden, bool fCollapsed, bool isDataCell)
	{
		StyleInfo styleInfo = null;
		SheetView fpSheet = GetSheetView(nSheetId);

		// Grows the row count so that it holds Row, with refresh suppressed during the change.
		if (fpSheet.RowCount <= Row)
		{
			fpSheet.deserializing = false;
			fpSheet.RowCount = Row + 1;
			fpSheet.deserializing = true;
		}

		// For data cells, the default format index makes sure the sheet default is the style named
		// DefaultStyleName. Any other index except -1 becomes a row-level style and is recorded in
		// RowStyleIndexes, where Add throws if the row already has an entry.
		if (isDataCell)
		{
			object obj;
			if (FormatIndex == DefaultStyleIndex)
			{
				obj = fpSheet.StyleModel.GetDirectInfo(-1, -1, null);
				NamedStyle style = null;
				if (obj is NamedStyle)
				{
					style = (NamedStyle)obj;
					styleInfo = style;
				}
				if (style == null || !style.Name.Equals(this.DefaultStyleName))
				{
					styleInfo = fpSheet.NamedStyles.Find(this.DefaultStyleName);
					fpSheet.StyleModel.SetDirectInfo(-1, -1, styleInfo);
				}
			}
			else if (FormatIndex != -1)
			{
				if (FormatIndex >= DefaultStyleIndex)
				{
					styleInfo = fpSheet.NamedStyles.Find(this.NamedStyleNames[FormatIndex - DefaultStyleIndex]);
				}
				fpSheet.StyleModel.SetDirectInfo(Row, -1, styleInfo);
				fpSheet.ExcelData.RowStyleIndexes.Add(Row, FormatIndex);
			}
		}


		// Converts twips to pixels as in ExcelSetDefaultRowHeight. A height equal to the default
		// is skipped, a positive height is set directly, and a zero height is written only for
		// rows that are not hidden.
		double tempHeight = (Convert.ToDouble(Height, CultureInfo.InvariantCulture) * PixelsPerInch) / 1440d;

		int height = Convert.ToInt32(tempHeight, CultureInfo.InvariantCulture);
		if (height != fpSheet.RowAxisModel.GetSize(-1))
		{
			if (height > 0)
			{
                ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)fpSheet.RowAxisModel).SetSizeInternal(Row, height, true);
			}
			else if(!fHidden)
			{
				fpSheet.RowAxisModel.SetSize(Row, 0);
			}
		}


		// Adds one single-row group per outline level, so level 3 stacks three groups on Row.
		if (OutlineLevel > 0)
		{
			for (int i = 0; i < OutlineLevel; i++)
			{
				((IRangeGroupSupport)fpSheet).AddRangeGroup(Row, 1, true);
			}
		}

		if (fHidden)
		{
			if (OutlineLevel > 0)
			{
				WorksheetAxisModel axisModel = fpSheet.RowAxisModel as WorksheetAxisModel;

				if (axisModel != null)
				{
					axisModel.SetVisibleInternal(Row, false);
				}
				else
					fpSheet.RowAxisModel.SetVisible(Row, false);
			}
			else
			{
				fpSheet.RowAxisModel.SetVisible(Row, false);
			}
		}
		// fxAttr makes ExpandRangeGroup run on the row axis (true) for this row's outline level.
		if (fxAttr)
		{
			ExpandRangeGroup(fpSheet, OutlineLevel, Row, true);
		}

		return true;
	}

	public bool ExcelSetSelection(short nSheetId, byte pane, int row, int col, int CellSel, ArrayList rwList, ArrayList colList, ArrayList refList, ArrayList rangeList)
	{
		return WorkbookWriter.RestoreSelectionState(pane, row, col, CellSel, rwList, colList, refList, rangeList, GetSheetView(nSheetId));
	}
	/// <summary>
	/// rgce and rgcb are not parsed here. When the data model supports expressions, each cell of
	/// the inclusive block gets a Value error expression, so rows 1 to 2 by columns 0 to 1 give
	/// four cells.
	/// </summary>
	public bool ExcelSetArrayFormula(int nSheetId, int Row1, int Row2, short Col1, short Col2, byte[] rgce, byte[] rgcb)
	{
		SheetView sheet = GetSheetView((short)nSheetId);
		if (sheet.DataModel is IExpressionSupport)
		{
			for (int i = Row1; i <= Row2; i++)
			{
				for (int j = Col1; j <= Col2; j++)
				{
					((IExpressionSupport)sheet.DataModel).SetExpression(i, j, new ErrorExpression(CalcError.Value));
				}
			}
		}
		return true;
	}

	public bool ExcelSetSharedFormula(int nSheetId, int rwFirst, int rwLast, short colFirst, short colLast, byte[] rgce, byte[] rgcb)
	{
		// Passes -1 for both dependent row and dependent column, and SharedFormulas receives them
		// unchanged.
		return ExcelSetSharedFormula(nSheetId, rwFirst, rwLast, -1, colFirst, colLast, (short)(-1), rgce, rgcb);
	}

	public bool ExcelSetSharedFormula(int nSheetId,int rwFirst, int rwLast, int wDepRw, short colFirst, short colLast, short wDepCol, byte[] rgce, byte[] rgcb)
	{
		SheetView mySheetView = GetSheetView((short)nSheetId);
		return SharedFormulas.SetSharedFormula(nSheetId, rwFirst, rwLast, wDepRw, colFirst, colLast, wDepCol, rgce, rgcb, SharedFormulaRecords, SharedFormulaIndexes, ExternSheetRanges, warnings, FormulaObjects);
	}

	/// <summary>
	/// Returns a two-element list with the formula bytes first and rgcb second. Each stays null
	/// unless GetSync assigns it.
	/// </summary>
	public ArrayList ExcelGetSharedFormula(int nSheetId, int wDepRw, int wDepCol, int index)
	{
		byte[] fmla = null, rgcb = null;
		ArrayList al = new ArrayList();
		SharedFormulas.GetSync(nSheetId, wDepRw, wDepCol, index, ref fmla, ref rgcb);
		al.Add(fmla);
		al.Add(rgcb);
		return al;
	}

	public ArrayList ExcelGetSharedFormula(int nSheetId, int wDepRw)
	{
		byte[] fmla = null, rgcb = null;
		ArrayList al = new ArrayList();
		SharedFormulas.Get(nSheetId, wDepRw, ref fmla, ref rgcb);
		al.Add(fmla);
		al.Add(rgcb);
		return al;
	}

	/// <summary>
	/// Replaces SupbookNames and appends ccrt null placeholders, creating the list when needed.
	/// Later calls keep appending, and a ccrt of zero or less adds nothing.
	/// </summary>
	public bool ExcelSetSupbook2(short ccrt, ArrayList supbook)
	{
		this.SupbookNames = supbook;

		if (this.SupbookPlaceholders == null)
		{
			this.SupbookPlaceholders = new ArrayList();
		}
		for (int i = 0; i < ccrt; i++)
		{
			this.SupbookPlaceholders.Add(null);
		}
		return true;
	}

	public bool ExcelSetSupbook(short iSupBook, byte[] b)
	{
		return true;
	}

	public bool ExcelSetTopLeft(short nSheetId, int row, int col)
	{

		SheetView fpSheet = null;
		if (this.spreadControl != null)
		{
			fpSheet = spreadControl.Sheets[MapSheetIndex(nSheetId)];
		}
		else
		{
			fpSheet = activeSheet;
		}
		// A sheet with no views returns before anything changes, including the row hiding below.
		if (fpSheet.SpreadViews.Count == 0)
			return true;

		// A row of -1 hides every row and scrolls to row 0.
		if (row == -1)
		{
			row = 0;
			for(int i = 0; i < fpSheet.RowCount; i++)
			{
				fpSheet.Rows[i].Visible = false;
			}
		}
		// Each view gets a single-pane viewport at the given top-left with zero offsets. A view
		// without viewport info gets a fresh one.
		foreach (SpreadView view in fpSheet.SpreadViews)
		{
			SpreadViewportInfo info1 = view.GetViewportInfo(fpSheet);
			if (info1 == null)
			{
				info1 = new SpreadViewportInfo();
			}
			info1.TopRow = new int[] { row };
			info1.LeftColumn = new int[] { col };
			info1.TopOffset = new int[1];
			info1.LeftOffset = new int[1];
			view.SetViewportInfo(fpSheet, info1, false);
		}

		return true;
	}
	public bool ApplyTopLeft(short nSheetId, bool fFrozenNoSplit, int row, int col)
	{
		// For frozen panes without a split, the top-left is stored as the frozen row and column in
		// ExcelData, and only when at least one of them is positive. Nothing is scrolled in that
		// case.
		if (fFrozenNoSplit == true)
		{
			if (row > 0 || col > 0)
			{
				SheetView sheetView = this.GetSheetView(nSheetId);
				if (sheetView.ExcelData != null)
				{
					sheetView.ExcelData.FrozenLeftColumn = col;
					sheetView.ExcelData.FrozenTopRow = row;
				}
			}
			return true;
		}
		return ExcelSetTopLeft(nSheetId, row, col);
	}

	public bool ExcelSetWindow(Rectangle rect, bool fDspHScroll, bool fDspVScroll)
	{
		return true;
	}

	public bool ExcelSetXF(JalneFenXF xf)
	{
		// Only XFs at or past DefaultStyleIndex become named styles. Each one appends one name, so
		// position k in NamedStyleNames matches XF index DefaultStyleIndex + k, provided the list
		// started empty. XfIndex advances on every call.
		if (XfIndex >= DefaultStyleIndex)
		{
			bool isDefaultStyle = XfIndex == DefaultStyleIndex;
			if (isDefaultStyle)
			{
				// IsLockedOrHiddenSet is set on the default XF before CreateStyleInfo reads it.
				// That style's font becomes DefaultFont and, when there is a control, the
				// control's font.
				xf.IsLockedOrHiddenSet = true;
				this.DefaultStyleName = BuildSheetName(XfIndex);
			}
			string styleName = string.Empty;
			styleName = BuildSheetName(XfIndex);
			this.NamedStyleNames.Add(styleName);
			NamedStyle namedStyle = new NamedStyle(styleName, (string)null, CreateStyleInfo(xf));
			if (isDefaultStyle)
			{
				this.DefaultFont = namedStyle.Font;
				if (spreadControl != null)
				{
					spreadControl.Font = this.DefaultFont;
				}
			}
			if (spreadControl != null)
			{
				spreadControl.NamedStyles.Add(namedStyle);
			}
			else
			{
				// When there is no control, the collection is created the first time it is needed,
				// so Add always has a target.
				if (activeSheet.NamedStyles == null)
				{
					activeSheet.NamedStyles = new NamedStyleCollection();
				}
				activeSheet.NamedStyles.Add(namedStyle);
			}
		}
		XfIndex++;
		return true;
	}
	public bool ExcelSetZoom(short nSheetId, float zoom)
	{
		if (this.spreadControl != null)
		{
			this.spreadControl.Sheets[this.MapSheetIndex(nSheetId)].ZoomFactor = zoom;
		}
		else
		{
			this.activeSheet.ZoomFactor = zoom;
		}
		return true;
	}
	public bool ExcelSetAutoFilter(short sheetId, int colFirst, int colLast, int rwFirst, int rwLast, ArrayList crt)
	{
		return true;
	}
	/// <summary>
	/// rwFirst and rwLast are set before the filter check, so they change even when the call
	/// returns false. The cast to INonEmptyCells throws if the data model does not implement it.
	/// </summary>
	public bool ExcelGetAutoFilter(short nSheetId, ref int colFirst, ref int colLast, ref int rwFirst, ref int rwLast, ref ArrayList crt, ref Hashtable hidden)
	{
		SheetView sheet = null;
		if (spreadControl != null)
		{
			sheet = spreadControl.Sheets[nSheetId];
		}
		else
		{
			sheet = activeSheet;
		}
		rwFirst = 0;
		rwLast = ((INonEmptyCells)sheet.DataModel).NonEmptyRowCount - 1;
		HideRowFilter rowFilter = sheet.RowFilter as HideRowFilter;
		if (rowFilter == null)
		{
			return false;
		}
		colFirst = -1;
		colLast = -1;
		// The filter range is the first contiguous run of columns that allow autofiltering. A run
		// that reaches the last column ends at the last column.
		for (int column = 0; column < sheet.Columns.Count; column++)
		{
			if (sheet.Columns[column].AllowAutoFilter && colFirst < 0)
			{
				colFirst = column;
			}
			if ((colFirst >= 0) && (!sheet.Columns[column].AllowAutoFilter))
			{
				colLast = column - 1;
				break;
			}
		}
		if (colFirst >= 0 && colLast < 0)
		{
			colLast = sheet.Columns.Count - 1;
		}
		if (colFirst < 0 || colLast < 0)
		{
			return false;
		}
		// One criterion string per filtered column, empty unless that column's first filter is a
		// DefaultFilterItem, whose FilterByString is then used.
		crt = new ArrayList();
		for (int i = colFirst; i <= colLast; i++)
		{
			crt.Add(string.Empty);
		}
		foreach (FilterColumnDefinition filterDef in rowFilter.ColumnDefinitions)
		{
			if (filterDef != null)
			{
				int index = filterDef.ColumnIndex - colFirst;
				if (index >= 0 && index < crt.Count && filterDef.Filters.Count > 0)
				{
					DefaultFilterItem filter = filterDef.Filters[0] as DefaultFilterItem;
					if (filter != null)
					{
						crt[index] = filter.FilterByString;
					}
				}
			}
		}
		hidden = new Hashtable();
		// Row 0 is never added. Each filtered-out row is stored with its index as both key and
		// value.
		for (int j = rwFirst; j <= rwLast; j++)
		{
			if (j != 0 && rowFilter.IsRowFilteredOut(j))
			{
				hidden.Add(j, j);
			}
		}
		return true;
	}

	public bool ExcelSetConditionalFormat(short nSheetId, ArrayList arrConRule, ArrayList arrDxF, ArrayList arrOper1, ArrayList arrOper2, byte conditionType, JalneFenXF xf, bool fNoCfvo1But2, FontStyle FontEff, int FontColor, string top10Formula, string averageFormaula)
	{
		// styleInfo1 is built from the XF when one is given and is otherwise null. The
		// macro-reading and hidden-row autofilter open flags are passed on as booleans.
		StyleInfo styleInfo1 = null, styleInfo2 = new StyleInfo();
		if (xf != null)
		{
			styleInfo1 = CreateStyleInfo(xf);
			styleInfo2.BackColor = styleInfo1.BackColor;
			styleInfo2.ForeColor = styleInfo1.ForeColor;
			styleInfo2.Border = styleInfo1.Border;
			styleInfo2.Font = styleInfo1.Font;
		}

        bool readingXLSM = ((openFlags & ExcelOpenFlags.ReadMacroCodeOnOpen) == ExcelOpenFlags.ReadMacroCodeOnOpen);
        bool ignoreHiddenRows = ((openFlags & ExcelOpenFlags.IgnoreHiddenRowsForAutofilter) == ExcelOpenFlags.IgnoreHiddenRowsForAutofilter);

        return ExcelLayoutHelper.ApplyConditionalFormats(GetSheetView(nSheetId), arrConRule, arrDxF, arrOper1, arrOper2, conditionType, styleInfo1, fNoCfvo1But2, FontEff, FontColor, top10Formula, averageFormaula, readingXLSM, ignoreHiddenRows);
	}
	#endregion

	/// <summary>
	/// Creates the ExcelHelper lazily with double-checked locking on this, so concurrent first
	/// calls build only one instance.
	/// </summary>
	private ExcelHelper Helper
	{
		get
		{
			if (HelperCache == null)
			{
				lock (this)
				{
					if (HelperCache == null)
					{
						HelperCache = new ExcelHelper();
					}
				}
			}
			return HelperCache;
		}
	}

	/// <summary>
	/// Custom names are collected (and sanitized) for both file formats unless the save keeps only
	/// the data (DataOnly, which leaves out the print areas too) or has the horizontal page breaks flag.
	/// </summary>
	private bool NeedsNameSanitizing()
	{
		return ((((this.saveFlags & ExcelSaveFlags.DataOnly) != ExcelSaveFlags.DataOnly)) && (!((saveFlags & ExcelSaveFlags.UseHorizontalPageBreaks) == ExcelSaveFlags.UseHorizontalPageBreaks)));
	}

	public bool ExcelGetCustomNames(Hashtable _nameTable)
	{

		if (_nameTable == null)
			_nameTable = new Hashtable();


		// Dereferences spreadControl and reads every sheet, so it needs a control.
		int sheets = this.spreadControl.Sheets.Count;

		FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser(); //Parser object to parse the references

		if (NeedsNameSanitizing())
		{
			// Names from all sheets are merged case-insensitively, so "Sales" and "SALES" count as
			// one entry.
			Dictionary<string, string> tempModelScopeNames = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

			//Create dictionary of all names of all modelScope in the book.
			for (short i = 0; i < sheets; i++)
			{
				SheetView sheetView = spreadControl.Sheets[i];

				// AddModelScopeNamesToList 
				if (sheetView.DataModel is IEnhancedCustomNameSupport)
				{
					IEnhancedCustomNameSupport customNameSupport = (IEnhancedCustomNameSupport)sheetView.DataModel;

					System.Collections.IEnumerator enumerator = customNameSupport.GetModelScopeNameEnumerator();

					if (enumerator != null)
					{
						while (enumerator.MoveNext())
						{
							string name = (string)enumerator.Current;
							tempModelScopeNames[name] = name;
						}
					}
					// AddCustomNamesToList 
					enumerator = customNameSupport.GetCustomNameEnumerator();
					if (enumerator != null)
					{
						while (enumerator.MoveNext())
						{
							string name = (string)enumerator.Current;
							tempModelScopeNames[name] = name;
						}
					}
                }
			}

			foreach (KeyValuePair<string, string> kvp in tempModelScopeNames)
			{
				string seedValue = (kvp.Key);

				// Not valid name in Excel.
				// And if column name, is invalid Excel name and R1C1 reference is not allowed.
				// So no need to build list for scope default name.

				if (2 <= seedValue.Length)
				{
					// A name such as "R1" gets an underscore in front, giving "_R1". If "_R1"
					// already exists it becomes "__R1", and so on. The result is stored in
					// CustomNameAliases under the original name.
					if (('R' == seedValue[0] || 'r' == seedValue[0] || 'C' == seedValue[0] || 'c' == seedValue[0]))
					{
						if (Char.IsDigit(seedValue, 1))
						{
							//'seedValue' should be different from sheetScope names to avoid log"Name append numerals: IX".
							do
							{
								seedValue = ("_" + seedValue);
							} while (tempModelScopeNames.ContainsKey(seedValue));

							CustomNameAliases[kvp.Key] = seedValue;//Duplicate SheetScopeName are overridden.
						}
					}
				}
			}
		}
		// The second pass runs whether or not names were sanitized, and only sheets whose data
		// model supports enhanced custom names add anything to _nameTable.
		for (short nSheetId = 0; nSheetId < sheets; nSheetId++)
		{
			SheetView sheetView = spreadControl.Sheets[(int)nSheetId];

			if (sheetView.DataModel is IEnhancedCustomNameSupport)
			{
				IEnhancedCustomNameSupport customNameSupport = (IEnhancedCustomNameSupport)sheetView.DataModel;

				System.Collections.IEnumerator scopeEnumerator = customNameSupport.GetModelScopeNameEnumerator();
				// Sheet-scope names are written first and custom names second for each sheet. The
				// final flag tells CollectNameDefinitions which kind it receives.
				CollectNameDefinitions(scopeEnumerator, parser, sheetView.DataModel, _nameTable, sheetView, nSheetId, true);
				scopeEnumerator = customNameSupport.GetCustomNameEnumerator();
				CollectNameDefinitions(scopeEnumerator, parser, sheetView.DataModel, _nameTable, sheetView, nSheetId, false);
			}
		}
		return true;
	}




}
