/*
 * Carries settings read from an Excel file onto spread sheets: panes and freezing, zoom,
 * selections, gridlines, tab strip, scroll bars, filter drop-downs, spans with merged borders,
 * conditional formats and shapes. It also trims sheets to their used area. One instance keeps
 * import state across calls: per-sheet extents, span ranges queued per sheet, filter work queued
 * for lists that point at another sheet, and shapes per sheet. ApplyViewportLayout stores the pane
 * type that RestoreSelections later compares against, so it must run first for a sheet.
 * ConvertFrozenToHeaders turns frozen rows and columns into headers and shifts shapes, tables and
 * selections to match, and ResetState drops the queues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Resources;

using FarPoint.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;

internal class ExcelSheetImporter
{
	/// <summary>
	/// The format version drives pane-size conversion in ApplyViewportLayout and the row/column
	/// limits in ApplyFilter; the workbook type decides in ApplyFilter whether the optimized reader
	/// is stopped.
	/// </summary>
	internal ExcelSheetImporter(SpreadExcelBridge.ExcelFormatVersion wmode, ExcelWorkbookType workbookType)
	{
		this.measureUnit = wmode;
		this.workbookType = workbookType;
	}

	/// <summary>
	/// Gets each sheet's frozen column and row counts, keyed by sheet name, when
	/// ConvertFrozenToHeaders moves them into headers; while set, it also marks the sheet as having
	/// a pending layout during the row and column removal.
	/// </summary>
	internal ExcelChartAdapter freezeTracker;
	/// <summary>
	/// Shapes waiting to be placed on each sheet. ConvertFrozenToHeaders shifts, clips or drops
	/// them, adds the rest to the sheet and then removes the sheet's entry.
	/// </summary>
	internal Dictionary<SheetView, List<PSShape>> shapesBySheet;
	/// <summary>
	/// Sheet used by ExpandRangeAndBorders when no RalraNo is passed; ResetState clears its Excel
	/// data.
	/// </summary>
	internal SheetView defaultSheet;
	/// <summary>
	/// While this stays -1, GetSheetIndex passes sheet numbers through unchanged; any other value
	/// makes every lookup return m_activeUserFilterSheetIndex.
	/// </summary>
	private int m_activeSheetIndex = -1;
	private int m_activeUserFilterSheetIndex = -1;
	/// <summary>
	/// Filter work whose source list lives on another sheet, stored by DeferFilter as object[] {
	/// sheetNo, nSheetId, compositionarray, xfarray, autoFilter }.
	/// </summary>
	internal ArrayList deferredOperations = new ArrayList();

	/// <summary>
	/// Highest column index touched per sheet, indexed by sheet number (0 when there is no
	/// RalraNo); ExpandRangeAndBorders raises it and TrimSheetToUsedArea keeps at least that many
	/// columns. The list must already hold an entry for each sheet number used.
	/// </summary>
	internal List<int> maxColumnsPerSheet = new List<int>();
	/// <summary>
	/// Row counterpart of maxColumnsPerSheet, filled and read the same way.
	/// </summary>
	internal List<int> maxRowsPerSheet = new List<int>();
	/// <summary>
	/// Span ranges queued by QueueOrApplyRange, keyed by the boxed short sheet number with
	/// List&lt;CellRange&gt; values. Keys must stay short, because a boxed int with the same value
	/// is a different Hashtable key.
	/// </summary>
	internal Hashtable cellRangesBySheet = new Hashtable();

	/// <summary>
	/// Per sheet, whether the frozen layout from ApplyViewportLayout has a nonzero split column;
	/// rowFreezeBySheet holds the same for the split row.
	/// </summary>
	internal Dictionary<SheetView, bool> columnFreezeBySheet = new Dictionary<SheetView, bool>();
	internal Dictionary<SheetView, bool> rowFreezeBySheet = new Dictionary<SheetView, bool>();
	/// <summary>
	/// With Custom, split positions are taken as already being in pixels; other values scale them
	/// by the EMU factors. In ApplyFilter a numeric value of 0 selects the smaller row and column
	/// limits.
	/// </summary>
	internal SpreadExcelBridge.ExcelFormatVersion measureUnit = SpreadExcelBridge.ExcelFormatVersion.Custom;
	internal ExcelWorkbookType workbookType = ExcelWorkbookType.Excel2007;

	/// <summary>
	/// Sets either frozen panes or split panes from the sheet's window settings. It always stores
	/// frozentype first, because RestoreSelections later restores selections only for the pane
	/// matching it. A sheet with no views keeps just that value. It returns true on every path.
	/// </summary>
	internal bool ApplyViewportLayout(int splitcolumn, int splitrow, int toprow, int leftcolumn, int frozentype, bool isFrozen, SheetView sheet)
	{
		sheet.ExcelData.cur_frozentype = frozentype;

		if (sheet.SpreadViews.Count == 0)
		{
			return true;
		}

		// Frozen layout: the worksheet view gets the freeze and the split indexes. Each view that
		// still has one pane is scrolled so its first visible row and column are no earlier than
		// the split.
		if (isFrozen)
		{
			((Worksheet)sheet.Worksheet).View.FreezePanes = true;
			((Worksheet)sheet.Worksheet).View.SplitColumn = splitcolumn;
			((Worksheet)sheet.Worksheet).View.SplitRow = splitrow;

			// These flags record whether any columns or rows are frozen at all. A split column of
			// 0 with split row 3, for example, stores false for columns and true for rows.
			this.columnFreezeBySheet[sheet] = (splitcolumn != 0);
			this.rowFreezeBySheet[sheet] = (splitrow != 0);

			if (splitcolumn != 0 || splitrow != 0)
			{
				foreach (SpreadView sp in sheet.SpreadViews)
				{
					SpreadViewportInfo vinfo = sp.GetViewportInfo(sheet);

					if (vinfo == null)
					{
						vinfo = new SpreadViewportInfo();
					}

					// Only views that still have a single pane are touched; views already split
					// are left as they are.
					if (vinfo.ColumnPaneCount == 1 && vinfo.RowPaneCount == 1)
					{
						// Example: splitrow 4 and toprow 2 give a top row of 4, so scrolling never
						// starts inside the frozen rows.
						vinfo.TopRow = new int[] { Math.Max(splitrow, toprow) };
						vinfo.LeftColumn = new int[] { Math.Max(splitcolumn, leftcolumn) };

						vinfo.TopOffset = new int[1];
						vinfo.LeftOffset = new int[1];

						// The frozen state is cached only on the view currently showing this
						// sheet, but every single-pane view gets the new viewport info.
						if (sheet == sp.GetSheetView())
						{
							sp.CacheFrozenState(sheet);
						}
						sp.SetViewportInfo(sheet, vinfo, false);
					}
				}
			}
		}
		else
		{
			// Split (non-frozen) layout: the split positions become pixel sizes for a leading
			// pane, and one extra pane is added in each split direction.
			int leftSize = 0;
			int topSize = 0;
			if (splitcolumn > 0)
			{
				double dob = 0.0f;
				// Example with Custom units: splitcolumn 100 gives 100 - 34 = 66, so leftSize is
				// 66. Other units first multiply by ColumnEmuFactor and divide by 1440, then
				// subtract the same 34.
				if (measureUnit == SpreadExcelBridge.ExcelFormatVersion.Custom)
					dob = splitcolumn;
				else
					dob = Convert.ToDouble(splitcolumn, System.Globalization.CultureInfo.InvariantCulture) * SpreadExcelBridge.ColumnEmuFactor / 1440;

				dob -= 34.0f;

				// Convert.ToInt32 on a double rounds to the nearest integer, with halves going to
				// the even neighbour, rather than truncating.
				leftSize = Convert.ToInt32(dob, System.Globalization.CultureInfo.InvariantCulture);
			}

			if (splitrow > 0)
			{
				// Same conversion as for columns, but with RowEmuFactor and a constant of 18.
				double doT = 0.0f;
				if (measureUnit == SpreadExcelBridge.ExcelFormatVersion.Custom)
					doT = splitrow;
				else
					doT = Convert.ToDouble(splitrow, System.Globalization.CultureInfo.InvariantCulture) * SpreadExcelBridge.RowEmuFactor / 1440;

				doT -= 18.0f;

				topSize = Convert.ToInt32(doT, System.Globalization.CultureInfo.InvariantCulture);
			}

			foreach (SpreadView sp in sheet.SpreadViews)
			{
				SpreadViewportInfo vinfo = sp.GetViewportInfo(sheet);

				if (vinfo == null)
				{
					vinfo = new SpreadViewportInfo();
				}


				//spread does not support intitial Vertical/Horizontal split in multiple wiev mode
				if (vinfo.ColumnPaneCount == 1 && vinfo.RowPaneCount == 1)
				{
					// frozentype picks the active pane: 0 makes the second column and row panes
					// active, 1 the second column pane and first row pane, 2 the reverse, 3 the
					// first of both. Any other value leaves the active panes unchanged.
					switch (frozentype)
					{
						case 0:
							vinfo.ActiveColumnPane = 1;
							vinfo.ActiveRowPane = 1;
							break;

						case 1:
							vinfo.ActiveColumnPane = 1;
							vinfo.ActiveRowPane = 0;
							break;

						case 2:
							vinfo.ActiveColumnPane = 0;
							vinfo.ActiveRowPane = 1;
							break;

						case 3:
							vinfo.ActiveColumnPane = 0;
							vinfo.ActiveRowPane = 0;
							break;
					}

					var ralraNo = sheet.RalraNo;
					// Normal mode means either no RalraNo, or the PropertyDefaults legacy flag is
					// set. Outside normal mode, a direction with no split still gets its first
					// visible row or column applied.
					bool isNormalMode = ralraNo == null || (ralraNo.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) == LegacyBehaviors.PropertyDefaults;

					// A column split adds a second column pane. The left pane starts at column 0
					// with width leftSize, and the right pane starts at leftcolumn with no
					// preferred width (-1). All the per-pane arrays are given two entries, so they
					// match the new pane count.
					if (splitcolumn > 0)
					{
						vinfo.ColumnPaneCount += 1;
						vinfo.LeftColumn = new int[] { 0, Math.Max(leftcolumn, 0) };
						vinfo.PreferredWidth = new int[] { leftSize, -1 };
						vinfo.LeftOffset = new int[2];
						vinfo.VirtualX = new double[] { -1, -1 };
					}
					else if (!isNormalMode)
					{
						vinfo.LeftColumn = new int[] { Math.Max(leftcolumn, 0) };
					}

					// Same for rows: the top pane gets height topSize, and the lower pane starts
					// at toprow.
					if (splitrow > 0)
					{
						vinfo.RowPaneCount += 1;
						vinfo.TopRow = new int[] { 0, Math.Max(toprow, 0) };
						vinfo.PreferredHeight = new int[] { topSize, -1 };
						vinfo.TopOffset = new int[2];
						vinfo.VirtualY = new double[] { -1, -1 };
					}
					else if (!isNormalMode)
					{
						vinfo.TopRow = new int[] { Math.Max(toprow, 0) };
					}

					// apply to active sheet
					if (sp.Owner.ActiveSheet == sheet)
					{
						// Unlike the frozen branch, the viewport info is stored only on views
						// whose owner's active sheet is this sheet.
						sp.CacheFrozenState(sheet);
						sp.SetViewportInfo(sheet, vinfo, false);
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The zoom percentage applies only in normal view and only when it is positive; otherwise the
	/// factor is reset to 1. For example, zoomVal 150 gives 1.5 and zoomVal 0 gives 1.
	/// </summary>
	internal static void ApplyZoom(SheetView sheet, bool notNormalView, int zoomVal)
	{
		if (!notNormalView && zoomVal > 0)
			sheet.ZoomFactor = zoomVal / 100.0f;
		else
			sheet.ZoomFactor = 1;
	}

	/// <summary>
	/// Rebuilds the sheet's selections from four parallel lists of range bounds and sets the active
	/// cell. Nothing happens unless activePane equals the pane type stored earlier by
	/// ApplyViewportLayout, so only the selection recorded for the active pane is applied.
	/// </summary>
	internal static bool RestoreSelections(byte activePane, int activeRow, int activeCol, int activeCellIndex, ArrayList startingRows, ArrayList endingRows, ArrayList startingColumns, ArrayList endingColumns, SheetView sheet)
	{
		int selectionLength = startingRows.Count;

		if (activePane != sheet.ExcelData.cur_frozentype)
			return true;

		for (int i = 0; i < selectionLength; i++)
		{
			int startRow = (int)startingRows[i];
			int startCol = (int)startingColumns[i];
			int endingRow = (int)endingRows[i];
			int endingCol = (int)endingColumns[i];

			int rowcount = sheet.RowCount;
			int colcount = sheet.ColumnCount;

			// Ranges that start outside the sheet or have reversed bounds are skipped. Ranges that
			// only end outside it are clipped. Example: with 10 rows, rows 8..20 become 8..9 and
			// are added with a row count of 2.
			if (startRow >= rowcount || startCol >= colcount || endingCol < startCol || startRow > endingRow)
				continue;

			if (endingCol >= colcount)
				endingCol = colcount - 1;

			if (endingRow >= rowcount)
				endingRow = rowcount - 1;

			// A negative start (a whole-row or whole-column marker) passes the earlier checks but
			// is never added as a selection.
			if (startRow >= 0 && startCol >= 0) // if the selected cell is not at 0,0 column row header is showing cell border. 
				sheet.SelectionModel.AddSelection(startRow, startCol, endingRow - startRow + 1, endingCol - startCol + 1);
		}

		bool doUpdates = false;
		// The active cell is set whether or not any selection was added.
		sheet.ApplyActiveCell(activeRow, activeCol, false, false, ref doUpdates, false);

		if (sheet.SpreadViews.Count > 0)
		{
			// Top row and left column of the first view are read and written back unchanged; the
			// write triggers the refresh the comment below refers to.
			var topRow = ((SpreadView)sheet.SpreadViews[0]).GetViewportTopRow(0);
			var leftCol = ((SpreadView)sheet.SpreadViews[0]).GetViewportLeftColumn(0);

			// Blink view issue. This is to refresh the view after settings arrive.
			((SpreadView)sheet.SpreadViews[0]).SetViewportTopRowInternal(0, topRow, false, false, false);
			((SpreadView)sheet.SpreadViews[0]).SetLeftColumnInternal(0, leftCol, false, false, false);

		}

		return true;
	}

	/// <summary>
	/// Both settings are nullable: null leaves the sheet unchanged. Hidden gridlines keep the Flat
	/// type but get Color.Empty, while shown gridlines keep their current colour. The headings flag
	/// shows or hides both headers together.
	/// </summary>
	internal static bool ApplyGridAndHeaders(bool excelfile2007, bool? gridline, bool? headings, bool pane, SheetView sheet)
	{
		if (gridline != null)
		{
			if (gridline.Value)
			{
				sheet.HorizontalGridLine = new GridLine(GridLineType.Flat, sheet.HorizontalGridLine.Color);
				sheet.VerticalGridLine = new GridLine(GridLineType.Flat, sheet.VerticalGridLine.Color);
			}
			else
			{
				sheet.HorizontalGridLine = new GridLine(GridLineType.Flat, Color.Empty);
				sheet.VerticalGridLine = new GridLine(GridLineType.Flat, Color.Empty);
			}
		}
		if (headings != null)
		{
			if (headings.Value)
			{
				sheet.ColumnHeaderVisible = true;
				sheet.RowHeaderVisible = true;
			}
			else
			{
				sheet.ColumnHeaderVisible = false;
				sheet.RowHeaderVisible = false;
			}
		}
		return true;
	}

	/// <summary>
	/// Applies tab strip settings to the RalraNo argument and returns false when it is null. A null
	/// showTabs leaves the policy alone. TabStripRatio is in thousandths, so 600 becomes 0.6, and a
	/// negative value leaves the ratio unchanged. firstSheetIndex is always stored.
	/// </summary>
	internal static bool ApplyTabStripSettings(bool? showTabs, int firstSheetIndex, int visibleTabWidth, int TabStripRatio, RalraNo spread)
	{
		if (spread != null)
		{
			if (showTabs != null)
			{
				spread.TabStripPolicy = showTabs.Value ? FarPoint.Win.Spread.TabStripPolicy.Visible : FarPoint.Win.Spread.TabStripPolicy.Hidden;
			}
			if (TabStripRatio >= 0)
			{
				spread.TabStripRatio = (double)TabStripRatio / 1000.0;
			}

			spread.Core.firstSheetIndex = firstSheetIndex;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each flag maps to AsNeeded when true and Never when false. Returns false, changing nothing,
	/// when there is no RalraNo.
	/// </summary>
	internal static bool ApplyScrollBarPolicies(bool hScroll, bool vScroll, RalraNo spread)
	{
		if(spread != null) // for spread workbook
		{
			spread.VerticalScrollBarPolicy = (vScroll ? FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded : FarPoint.Win.Spread.ScrollBarPolicy.Never);
			spread.HorizontalScrollBarPolicy = (hScroll ? FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded : FarPoint.Win.Spread.ScrollBarPolicy.Never);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds combo-box drop-downs for a data-validation list. xfarray holds object[] { startRow,
	/// endRow, startCol, endCol } target ranges. condition is either a quoted literal list or a
	/// formula that points at source cells. Returns false for an empty target list or a parse error
	/// (a warning is added for the latter). Returns true once work is applied or queued, and also
	/// when the formula resolves to no usable reference.
	/// </summary>
	internal bool ApplyFormula(short sheetNo, ArrayList xfarray, string condition, bool autoFilter, SheetView sheet, RalraNo spread, ExcelWarningList warnings, IOptimizedExcel optimizedExcel)
	{
		if (xfarray.Count == 0)
		{
			return false;
		}

		// Literal list: the first and last characters (the quotes) are cut off, and the rest is
		// split on commas. For example, "a,b,c" in quotes becomes a, b and c. The sheet number is
		// passed as both sheet ids, so DeferFilter always applies it at once.
		if (condition.IndexOf("\"") >= 0)
		{
			condition = condition.Substring(1, condition.Length - 2);

			string[] filterValues = condition.Split(new char[] { ',' }, StringSplitOptions.None);

			DeferFilter(sheetNo, sheetNo, null, filterValues, xfarray, autoFilter, spread, sheet, optimizedExcel);
			return true;
		}

		// Row and column limits of the two file formats. A target whose columns run from 0 to the
		// last column counts as whole rows; one whose rows run from 0 to the last row counts as
		// whole columns.
		int MaxRow97 = 65536;
		int MaxCol97 = 256;
		int MaxRow2007 = 1048576;
		int MaxCol2007 = 16384;


		Parser parser = new Parser();
		DefaultSheetDataModel dataModel = sheet.DataModel as DefaultSheetDataModel;
		// The parser gets every sheet's data model, so references to other sheets can be resolved;
		// without a RalraNo only this sheet's model is given.
		ArrayList modelsList = new ArrayList();
		RalraNo ownerSpread = sheet.RalraNo;
		if (ownerSpread != null)
		{
			foreach (SheetView currentSheet in ownerSpread.Sheets)
			{
				modelsList.Add(currentSheet.Models.Data);
			}
		}
		else
		{
			modelsList.Add(dataModel);
		}

		object[] filterRange = (object[])xfarray[0];

		int startRefRow = (int)filterRange[0];
		int startRefColumn = (int)filterRange[2];

		Expression e = null;

		try
		{
			// The formula is parsed relative to the first target range's top-left cell, so
			// relative references are measured from that cell.
			e = parser.Parse(condition, startRefRow, startRefColumn, false, dataModel.GetCustomFunctions(), dataModel.GetCustomNames(), modelsList, ((ITableModelSupport)dataModel).GetAllTableData());
		}
		catch (ParseException)
		{
			warnings.AddWarning(_resources.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.ParseException, condition);
			return false;
		}

		int nSheetId = -1;

		//should initialize  with zero
		int RowIndex = 0;
		int ColumnIndex = 0;
		int RowCount = 0;
		int ColumnCount = 0;
		bool RowRelative = false;
		bool ColumnRelative = false;

		// Reads the source range and its relative flags from the parsed expression. If the
		// expression is not a resolvable reference, nothing is applied and true is returned.
		if (!GetExtendedReference(sheetNo, e, ref nSheetId, ref RowIndex, ref RowCount, ref ColumnIndex, ref ColumnCount, ref RowRelative, ref ColumnRelative, sheet, spread))
			return true;

		foreach (object[] filterRanges in xfarray)
		{
			int srow = (int)filterRanges[0];
			int erow = (int)filterRanges[1];
			int scol = (int)filterRanges[2];
			int ecol = (int)filterRanges[3];

			//whole rows
			bool b1 = (scol == 0 && (ecol == MaxCol97 - 1 || ecol == MaxCol2007 - 1));
			//whole columns
			bool b2 = (srow == 0 && (erow == MaxRow97 - 1 || erow == MaxRow2007 - 1));
			// A whole row or whole column target gets one source range, worked out from its start
			// cell. A relative reference is offset by the start: srow 5, RowIndex 2 and RowCount 3
			// give rows 7..9. An absolute one is used as it is.
			if (b2 || b1)
			{
				ArrayList compositionarray = new ArrayList();

				int compsrow = RowRelative ? srow + RowIndex : RowIndex;
				int comperow = RowRelative ? srow + RowIndex + RowCount - 1 : RowIndex + RowCount - 1;

				// An absolute row index of -1 (a reference to whole columns) is widened to every
				// row of the sheet. The column block below does the same for -1 columns.
				if (compsrow == -1 && !RowRelative)
				{
					compsrow = 0;
					comperow = sheet.RowCount - 1;
				}

				int compscol = ColumnRelative ? scol + ColumnIndex : ColumnIndex;
				int compecol = ColumnRelative ? scol + ColumnIndex + ColumnCount - 1 : ColumnIndex + ColumnCount - 1;

				if (compscol == -1 && !ColumnRelative)
				{
					compscol = 0;
					compecol = sheet.ColumnCount - 1;
				}

				// Source ranges with any negative bound are dropped silently.
				bool b3 = (compsrow >= 0 && comperow >= 0 && compscol >= 0 && compecol >= 0);

				if (b3)
				{
					compositionarray.Add(compsrow);
					compositionarray.Add(comperow);
					compositionarray.Add(compscol);
					compositionarray.Add(compecol);

					ArrayList xfarray1 = new ArrayList();
					xfarray1.Add(new object[] { srow, erow, scol, ecol });

					DeferFilter(sheetNo, nSheetId, compositionarray, null, xfarray1, autoFilter, spread, sheet, optimizedExcel);
				}
			}
			else
			{
				//that is if we have no contineous set of cells
				for (int r = srow; r <= erow; r++)
				{
					for (int c = scol; c <= ecol; c++)
					{
						ArrayList compositionarray = new ArrayList();

						int compsrow = RowRelative ? r + RowIndex : RowIndex;
						int comperow = RowRelative ? r + RowIndex + RowCount - 1 : RowIndex + RowCount - 1;
						if (compsrow == -1 && !RowRelative)
						{
							compsrow = 0;
							comperow = sheet.RowCount - 1;
						}
						int compscol = ColumnRelative ? c + ColumnIndex : ColumnIndex;
						int compecol = ColumnRelative ? c + ColumnIndex + ColumnCount - 1 : ColumnIndex + ColumnCount - 1;
						if (compscol == -1 && !ColumnRelative)
						{
							compscol = 0;
							compecol = sheet.ColumnCount - 1;
						}

						bool b3 = (compsrow >= 0 && comperow >= 0 && compscol >= 0 && compecol >= 0);
						if (b3)
						{
							compositionarray.Add(compsrow);
							compositionarray.Add(comperow);
							compositionarray.Add(compscol);
							compositionarray.Add(compecol);

							ArrayList xfarray1 = new ArrayList();
							xfarray1.Add(new object[] { r, r, c, c });

							DeferFilter(sheetNo, nSheetId, compositionarray, null, xfarray1, autoFilter, spread, sheet, optimizedExcel);
						}
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Applies the filter at once, unless the source list is on a different known sheet. In that
	/// case the work is queued in deferredOperations instead. Literal value lists never reach the
	/// queue, so the queued entry carries no value list.
	/// </summary>
	private void DeferFilter(int sheetNo, int nSheetId, ArrayList compositionarray, string[] filterValues, ArrayList xfarray, bool autoFilter, RalraNo spread, SheetView sheet, IOptimizedExcel optimizedExcel)
	{
		if (sheetNo != nSheetId && nSheetId != -1)
		{
			deferredOperations.Add(new object[] { sheetNo, nSheetId, compositionarray, xfarray, autoFilter });
			return;
		}

		ApplyFilter(sheetNo, nSheetId, compositionarray, filterValues, xfarray, autoFilter, spread, sheet, optimizedExcel);
	}

	/// <summary>
	/// Resolves the target and source sheets, builds the item list, grows the target sheet to cover
	/// every range, and installs a combo-box cell type on each range. Sheet numbers go through
	/// GetSheetIndex. Without a RalraNo, the passed sheet is both target and source. The method
	/// returns early when the target's style model is not a WorksheetStyleModel.
	/// </summary>
	internal void ApplyFilter(int sheetNo, int nSheetId, ArrayList compositionarray, string[] filterValues, ArrayList xfarray, bool autoFilter, RalraNo spread, SheetView sheet, IOptimizedExcel optimizedExcel)
	{
		SheetView currentSheet;
		SheetView refSheet = null;
		if (spread != null)
		{
			if (sheetNo != -1)
			{
				currentSheet = spread.Sheets[GetSheetIndex(sheetNo)];
			}
			else
			{
				currentSheet = null;
			}

			if (nSheetId != -1)
			{
				refSheet = spread.Sheets[GetSheetIndex(nSheetId)];
			}
			else
			{
				refSheet = null;
			}
		}
		else
		{
			currentSheet = sheet;
			refSheet = sheet;
		}

		WorksheetStyleModel styleModel = currentSheet.StyleModel as WorksheetStyleModel;
		if (styleModel == null)
			return;

		bool isExcel2007 = (workbookType == ExcelWorkbookType.Excel2007);

		// Only for the older binary format: when an optimized reader is supplied, it is stopped
		// for this sheet before cell types are changed.
		if (!isExcel2007 && optimizedExcel != null)
		{
			optimizedExcel.Stop((short)sheetNo);
		}

		string[] filterRange = filterValues;

		// Literal values lose leading whitespace, and entries left empty are dropped. For example,
		// "a", " b" and " " become a and b.
		if (filterRange != null)
		{
			var valueAL = new ArrayList();

			for (int i = 0; i < filterRange.Length; i++)
			{
				filterRange[i] = filterRange[i].TrimStart();
				if (filterRange[i].Length != 0)
				{
					valueAL.Add(filterRange[i]);
				}
			}

			filterRange = (string[])valueAL.ToArray(typeof(string));
		}
		else
		{
			// The item list is read from the source sheet only when all four bounds are set. A
			// single source column is read downward and cut at that column's last used row.
			// Otherwise the start row is read across, cut at its last used column.
			if ((int)compositionarray[0] != -1 && (int)compositionarray[1] != -1 && (int)compositionarray[2] != -1 && (int)compositionarray[3] != -1)
			{
				int startRow = (int)compositionarray[0];
				int endRow = (int)compositionarray[1];
				int startCol = (int)compositionarray[2];
				int endCol = (int)compositionarray[3];

				var rangeText = new ArrayList();

				if (refSheet != null)
				{
					if (startCol == endCol)
					{
						int endRowIdx = WorksheetExtension.GetEndRowIndexInColumn((Worksheet)refSheet.Worksheet, startCol, true);
						endRow = Math.Min(endRowIdx, endRow);

						for (int i = startRow; i <= endRow; i++)
						{
							rangeText.Add(refSheet.ExcelData.GetText(i, startCol));
						}
					}
					else
					{
						int endColIdx = WorksheetExtension.GetEndColumnIndexInRow((Worksheet)refSheet.Worksheet, startRow);
						endCol = Math.Min(endColIdx, endCol);

						for (int i = startCol; i <= endCol; i++)
						{
							if (i < refSheet.DataModel.ColumnCount && startRow < refSheet.DataModel.RowCount)
							{
								rangeText.Add(refSheet.ExcelData.GetText(startRow, i));
							}
						}
					}
				}

				// Trailing empty or null texts are removed, so a column reading x, y, "", ""
				// yields the items x and y. If nothing was read, filterRange stays null and the
				// combo box gets no items.
				if (rangeText.Count > 0)
				{
					for (int i = rangeText.Count - 1; i >= 0 && string.IsNullOrEmpty(rangeText[i] as string); i--)
					{
						rangeText.RemoveAt(i);
					}

					filterRange = new string[rangeText.Count];
					rangeText.CopyTo(filterRange);
				}
			}
		}

		//Added code for size issue
		int rows = currentSheet.RowCount;
		int cols = currentSheet.ColumnCount;
		// The sheet is grown so that every target range's end row and end column exist. Example:
		// end row 120 on a 100-row sheet sets RowCount to 121. isFreezing is cleared around the
		// resize and then set again.
		for (int i = 0; i < xfarray.Count; i++)
		{
			int erow = (int)((object[])xfarray[i])[1];
			int ecol = (int)((object[])xfarray[i])[3];
			if (erow >= rows)
			{
				rows = erow + 1;
			}
			if (ecol >= cols)
			{
				cols = ecol + 1;
			}
		}
		//Added code for size issue

		currentSheet.isFreezing = false;
		currentSheet.RowCount = rows;
		currentSheet.ColumnCount = cols;
		currentSheet.isFreezing = true;

		for (int i = 0; i < xfarray.Count; i++)
		{
			int startRow = (int)((object[])xfarray[i])[0];
			int endRow = (int)((object[])xfarray[i])[1];
			int startCol = (int)((object[])xfarray[i])[2];
			int endCol = (int)((object[])xfarray[i])[3];

			// Each target range gets its own combo-box instance, shared by all its cells. It is
			// editable only when autoFilter is true.
			ComboBoxCellType comboBoxCellType = new ComboBoxCellType();
			comboBoxCellType.Editable = autoFilter;

			if (filterRange != null)
			{
				comboBoxCellType.Items = filterRange;
			}

			int MaxRow = (int)measureUnit == 0 ? 65536 : 1048576;
			int MaxCol = (int)measureUnit == 0 ? 256 : 16384;

			// A range covering all columns is treated as whole rows, and its cell type is set on
			// each row. A range covering all rows is set on each column. Anything else is set on
			// each cell.
			bool isRowSpanish = (0 >= startCol && (MaxCol - 1) <= endCol);
			bool isColumnSpanish = (0 >= startRow && (MaxRow - 1) <= endRow);

			if (isRowSpanish)
			{
				for (int r = startRow; r <= endRow; r++)
				{
					currentSheet.Rows[r].CellType = comboBoxCellType;
				}
			}
			else if (isColumnSpanish)
			{
				for (int c = startCol; c <= endCol; c++)
				{
					currentSheet.Columns[c].CellType = comboBoxCellType;
				}
			}
			else
			{
				SetCellTypeToAllCells(currentSheet, comboBoxCellType, startRow, startCol, endRow, endCol);
			}

			// Row- or column-level cell types do not replace types stored on individual cells. The
			// enumerators below find cells in the range that carry their own style and give them
			// the combo box too.
			if (isColumnSpanish || isRowSpanish)
			{
				var spanModel = currentSheet.StyleModel as INonEmptyCells;

				int spanedEndRow = endRow;
				int spanedEndColumn = endCol;

				if (spanModel != null)
				{
					spanedEndRow = spanModel.NonEmptyRowCount;
					spanedEndColumn = spanModel.NonEmptyColumnCount;
				}

				// The enumeration stops at the smaller of the used extent reported by the style
				// model and one past the range end. A negative start becomes -1 for the
				// enumerator.
				int spanedEndRowPlusOne = Math.Min(spanedEndRow, endRow + 1);
				int spanedEndColumnPlusOne = Math.Min(spanedEndColumn, endCol + 1);

				int s0 = startRow < 0 ? -1 : startRow;
				int s1 = startCol < 0 ? -1 : startCol;

				var styleEnumerator = ((Worksheet)currentSheet.Worksheet).CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Data);
				styleEnumerator.SetRange(s0, s1, spanedEndRowPlusOne, spanedEndColumnPlusOne);

				int row = -1;
				int col;
				while (styleEnumerator.MoveNext())
				{
					row = styleEnumerator.RowIndex;
					col = styleEnumerator.ColumnIndex;

					var sf = styleEnumerator.CurrentStyleFormat;

					ICellType orgctype = StyleBridge.GetCellType(ref sf);

					// Only cells that already have a different cell type are rewritten; cells
					// without a cell type of their own are left alone.
					if (orgctype != null && orgctype != comboBoxCellType)
					{
						StyleBridge.SetCellType(ref sf, comboBoxCellType);
						styleModel.SetDirectStyleformat(row, col, sf, false, false, -1);
					}
				}

				// For whole-column targets, style-only cells are also checked. Each row found with
				// a different cell type gets the combo box on every column from startCol to the
				// used extent, unless its style data already defines an editor.
				if (isColumnSpanish && !isRowSpanish)
				{
					styleEnumerator = ((Worksheet)currentSheet.Worksheet).CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Style);
					styleEnumerator.SetRange(s0, s1, spanedEndRowPlusOne, spanedEndColumnPlusOne);

					while (styleEnumerator.MoveNext())
					{
						row = styleEnumerator.RowIndex;
						var csf = styleEnumerator.CurrentStyleFormat;

						ICellType orgctype = StyleBridge.GetCellType(ref csf);

						if (orgctype != null && orgctype != comboBoxCellType)
						{
							col = startCol;

							for (; col < spanedEndColumnPlusOne; col++)
							{
								var newStyleFormat = styleModel.GetStyleFormat(row, col);

								CellStyleInfo extendData = StyleUtils.GetExtendData(ref csf) as CellStyleInfo;

								if (extendData == null || extendData.Editor == null)
								{
									StyleBridge.SetCellType(ref csf, comboBoxCellType);
									StyleBridge.SetCellType(ref newStyleFormat, comboBoxCellType);

									styleModel.SetDirectStyleformat(row, col, newStyleFormat, false, false, -1);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets one cell type over a rectangle. The worksheet's bulk setter is used when the
	/// style-model flags report full and not large; otherwise each cell is set one at a time.
	/// </summary>
	void SetCellTypeToAllCells(SheetView currentSheet, ICellType comboBoxCellType, int startRow, int startCol, int endRow, int endCol)
	{
		bool bFull;
		bool bLarge;
		Cell.GetStyleModelFlags(currentSheet.StyleModel, out bFull, out bLarge);

		if (bFull && !bLarge)
		{
			currentSheet.Worksheet.Import_SetDirectCellType(comboBoxCellType, startRow, startCol, endRow, endCol);
			return;
		}

		for (int j = startRow; j <= endRow; j++)
		{
			for (int k = startCol; k <= endCol; k++)
			{
				currentSheet.Cells[j, k].CellType = comboBoxCellType;
			}
		}

		return;
	}

	/// <summary>
	/// Reads the source range from a parsed list formula into the ref arguments and reports whether
	/// that worked. A plain reference belongs to the current sheet. A name is looked up among sheet
	/// custom names. An external range is matched to a sheet by name. sheetIndex is left at its
	/// caller value (-1 in ApplyFormula) when no sheet is found.
	/// </summary>
	private bool GetExtendedReference(short sheetno, Expression e, ref int sheetIndex, ref int rowIndex, ref int rowCount, ref int colIndex, ref int colCount, ref bool rowRelative, ref bool colRelative, SheetView sheet, RalraNo spread)
	{
		if (e is ReferenceExpression)
		{
			ReferenceExpression r = (ReferenceExpression)e;
			rowIndex = r.Row;
			rowCount = r.RowCount;
			colIndex = r.Column;
			colCount = r.ColumnCount;
			sheetIndex = sheetno;
			rowRelative = r.RowRelative;
			colRelative = r.ColumnRelative;
			return true;
		}
		else if (e is NameExpression)
		{
			NameExpression nameExpression = (NameExpression)e;
			Expression customName = null;
			if (spread != null)
			{
				// Each sheet is asked for the name, first with true and then with false as the
				// second argument. The first non-null result stops further lookups. An external
				// reference is accepted only if its source name equals this sheet's name, ignoring
				// case; otherwise the search goes on.
				for (int sheetIndex1 = 0; sheetIndex1 < spread.Sheets.Count; ++sheetIndex1)
				{
					SheetView currentSheet = spread.Sheets[GetSheetIndex(sheetIndex1)];
					if (customName == null)
					{
						customName = currentSheet.GetCustomName(nameExpression.Name, true);

						if (customName == null)
						{
							customName = currentSheet.GetCustomName(nameExpression.Name, false);
						}

						if (customName is ExternalReferenceExpression)
						{
							ExternalReferenceExpression customRef = (ExternalReferenceExpression)customName;
							if (customRef.Source is INameSupport)
							{
								INameSupport iNameSupport = (INameSupport)customRef.Source;
								string modelName = iNameSupport.Name;
								if (modelName != null)
								{
									if (modelName.Equals(currentSheet.SheetName, StringComparison.InvariantCultureIgnoreCase))
									{
										sheetIndex = sheetIndex1;
									}
									else
									{
										customName = null;
									}
								}
							}
						}
					}
				}
			}
			else
			{
				SheetView currentSheet = sheet;
				customName = currentSheet.GetCustomName(nameExpression.Name);
				sheetIndex = sheetno;
			}
			// Only a name that resolves to an external reference yields a range. Any other
			// resolved expression falls through and the method returns false.
			if (customName != null)
			{
				ExternalReferenceExpression customRef = customName as ExternalReferenceExpression;
				if (customRef != null)
				{
					rowIndex = customRef.Row;
					rowCount = customRef.RowCount;
					colIndex = customRef.Column;
					colCount = customRef.ColumnCount;
					rowRelative = customRef.RowRelative;
					colRelative = customRef.ColumnRelative;
					return true;
				}
			}
		}
		else if (e is ExternalRangeExpression)
		{
			// The range values are written to the ref arguments before the sheet match. So even
			// when no sheet name matches and false is returned, the caller's variables have
			// already changed.
			rowIndex = ((ExternalReferenceExpression)e).Row;
			rowCount = ((ExternalReferenceExpression)e).RowCount;
			colIndex = ((ExternalReferenceExpression)e).Column;
			colCount = ((ExternalReferenceExpression)e).ColumnCount;
			rowRelative = ((ExternalReferenceExpression)e).RowRelative;
			colRelative = ((ExternalReferenceExpression)e).ColumnRelative;

			if (spread != null)
			{
				for (int sheetIndex1 = 0; sheetIndex1 < spread.Sheets.Count; ++sheetIndex1)
				{
					SheetView currentSheet = spread.Sheets[GetSheetIndex(sheetIndex1)];
					INameSupport source = ((ExternalReferenceExpression)e).Source as INameSupport;
					// string.Compare here is case-sensitive, unlike the ignore-case comparison
					// used for names above.
					if (source != null && string.Compare(source.Name, currentSheet.SheetName) == 0)
					{
						sheetIndex = sheetIndex1;
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Passes the index through when m_activeSheetIndex is -1; otherwise every index maps to
	/// m_activeUserFilterSheetIndex.
	/// </summary>
	private int GetSheetIndex(int currCount)
	{
		if (m_activeSheetIndex == -1)
		{
			return currCount;
		}

		return m_activeUserFilterSheetIndex;
	}

	/// <summary>
	/// While the sheet's Excel data is marked as holding spans, the range is queued in
	/// cellRangesBySheet instead of being applied. Example: rows 2..4 and columns 1..3 are stored
	/// as CellRange(2, 1, 3, 3). Ranges without a RalraNo go under key (short)0. Otherwise the
	/// range goes straight to ExpandRangeAndBorders, whose result is returned.
	/// </summary>
	internal bool QueueOrApplyRange(short sheetno, int startrow, int endrow, int startcol, int endcol, SheetView sheet, RalraNo spread, bool goToNextLine)
	{
		if (sheet.ExcelData != null && sheet.ExcelData.isSpan)
		{
			List<CellRange> rangeAL;
			if (spread != null)
			{
				// The key is the short sheetno. The no-RalraNo branch casts 0 to short so that it
				// hits the same kind of key.
				rangeAL = this.cellRangesBySheet[sheetno] as List<CellRange>;

				if (rangeAL == null)
				{
					rangeAL = new List<CellRange>();
					this.cellRangesBySheet.Add(sheetno, rangeAL);
				}
			}
			else
			{
				rangeAL = this.cellRangesBySheet[(short)0] as List<CellRange>;
				if (rangeAL == null)
				{
					rangeAL = new List<CellRange>();
					this.cellRangesBySheet.Add((short)0, rangeAL);
				}
			}

			rangeAL.Add(new CellRange(startrow, startcol, endrow - (startrow) + 1, endcol - (startcol) + 1));
		}
		else
		{
			return ExpandRangeAndBorders(sheetno, startrow, endrow, startcol, endcol, spread, goToNextLine);
		}
		return true;
	}

	/// <summary>
	/// Makes sure the sheet covers the range, records the range end in the per-sheet maxima when
	/// goToNextLine is set, and merges the border of the range's two corner cells onto the start
	/// cell. The span itself is added to the span model only when setSpan is false. Always returns
	/// true.
	/// </summary>
	internal bool ExpandRangeAndBorders(short sheetno, int startrow, int endrow, int startcol, int endcol, RalraNo spread, bool goToNextLine, bool setSpan = true)
	{
		SheetView currentSheet;
		if (spread != null)
		{
			currentSheet = spread.Sheets[sheetno];
		}
		else
		{
			currentSheet = this.defaultSheet;
		}

		// Grows the sheet only when needed: endrow 49 on a 40-row sheet sets RowCount to 50.
		if (currentSheet.RowCount <= endrow)
		{
			currentSheet.RowCount = endrow + 1;
		}

		if (currentSheet.ColumnCount <= endcol)
		{
			currentSheet.ColumnCount = endcol + 1;
		}

		if (!setSpan)
		{
			currentSheet.SpanModel.Add(startrow, startcol, endrow - startrow + 1, endcol - startcol + 1);
		}

		if (goToNextLine)
		{
			if (spread != null)
			{
				// These lists must already have an entry at sheetno (or 0), or the indexer throws.
				maxRowsPerSheet[sheetno] = Math.Max(maxRowsPerSheet[sheetno], endrow);
				maxColumnsPerSheet[sheetno] = Math.Max(maxColumnsPerSheet[sheetno], endcol);
			}
			else if (currentSheet != null)
			{
				maxRowsPerSheet[0] = Math.Max(maxRowsPerSheet[0], endrow);
				maxColumnsPerSheet[0] = Math.Max(maxColumnsPerSheet[0], endcol);
			}
		}

		// The border merge runs when there is no RalraNo, or when the RalraNo does not use
		// enhanced border collapse.
		bool checkZeroSpanned = spread == null || !spread.UsesEnhancedBorderCollapse();

		if (checkZeroSpanned)
		{
			// The left and top sides come from the start cell; the right and bottom sides come
			// from the end cell. sides holds left, top, right, bottom and diagonal at indexes 0 to
			// 4. Each cell's border is read only when its style actually sets one.
			StyleFormat styleinfo = currentSheet.GetCellStyleFormat(startrow, startcol, false);
			StyleFormat styleinfo1 = currentSheet.GetCellStyleFormat(endrow, endcol, false);

			IBorder tempborder = StyleUtils.IsBorderSet(ref styleinfo) ? StyleBridge.GetBorderFromStyle(ref styleinfo, currentSheet.Worksheet.sw, false) : null;
			IBorder tempborder1 = StyleUtils.IsBorderSet(ref styleinfo1) ? StyleBridge.GetBorderFromStyle(ref styleinfo1, currentSheet.Worksheet.sw, false) : null;
			if (tempborder != null || tempborder1 != null)
			{
				ComplexBorderSide[] sides = new ComplexBorderSide[5];
				bool diagonalUp = false;
				bool diagonalDown = false;
				if (tempborder != null)
				{

					if(tempborder is LineBorder)
					{
						LineBorder border1 = tempborder as LineBorder;

						// A line border gives one side style for all its enabled edges: double
						// style for DoubleLineBorder, otherwise its colour and thickness.
						ComplexBorderSide sideItem = (border1 is DoubleLineBorder) ? new ComplexBorderSide(ComplexBorderSideStyle.Double, border1.Color) : new ComplexBorderSide(border1.Color, border1.Thickness);

						if (((LineBorder)border1).Left)
						{
							sides[0] = sideItem;
						}

						if (((LineBorder)border1).Top)
						{
							sides[1] = sideItem;
						}
					}
					else if(tempborder is ComplexBorder)
					{
						ComplexBorder border1 = tempborder as ComplexBorder;
						// Custom-dash sides are copied with their full dash data; other sides keep
						// only style and colour.
						if (border1.Left.Style == ComplexBorderSideStyle.CustomDash)
						{
							sides[0] = new ComplexBorderSide(border1.Left.Draw, border1.Left.Color, border1.Left.Width, border1.Left.DashStyle, border1.Left.DashPattern, border1.Left.CompoundArray);
						}
						else
						{
							sides[0] = new ComplexBorderSide(border1.Left.Style, border1.Left.Color);
						}

						if (border1.Top.Style == ComplexBorderSideStyle.CustomDash)
						{
							sides[1] = new ComplexBorderSide(border1.Top.Draw, border1.Top.Color, border1.Top.Width, border1.Top.DashStyle, border1.Top.DashPattern, border1.Top.CompoundArray);
						}
						else
						{
							sides[1] = new ComplexBorderSide(border1.Top.Style, border1.Top.Color);
						}

						// Diagonal settings come from the start cell here. If the end cell also
						// has a complex border, its diagonal settings overwrite these.
						sides[4] = border1.Diagonal;
						diagonalUp = border1.DiagonalUp;
						diagonalDown = border1.DiagonalDown;
					}
				}

				if (tempborder1 != null)
				{
					if(tempborder1 is LineBorder)
					{
						LineBorder border1 = tempborder1 as LineBorder;

						ComplexBorderSide sideItem = (border1 is DoubleLineBorder) ? new ComplexBorderSide(ComplexBorderSideStyle.Double, border1.Color) : new ComplexBorderSide(border1.Color, border1.Thickness);

						if (((LineBorder)border1).Right)
						{
							sides[2] = sideItem;
						}

						if (((LineBorder)border1).Bottom)
						{
							sides[3] = sideItem;
						}
					}
					else if(tempborder1 is ComplexBorder)
					{
						ComplexBorder border1 = tempborder1 as ComplexBorder;

						if (border1.Right.Style == ComplexBorderSideStyle.CustomDash)
						{
							sides[2] = new ComplexBorderSide(border1.Right.Draw, border1.Right.Color, border1.Right.Width, border1.Right.DashStyle, border1.Right.DashPattern, border1.Right.CompoundArray);
						}
						else
						{
							sides[2] = new ComplexBorderSide(border1.Right.Style, border1.Right.Color);
						}

						if (border1.Bottom.Style == ComplexBorderSideStyle.CustomDash)
						{
							sides[3] = new ComplexBorderSide(border1.Bottom.Draw, border1.Bottom.Color, border1.Bottom.Width, border1.Bottom.DashStyle, border1.Bottom.DashPattern, border1.Bottom.CompoundArray);
						}
						else
						{
							sides[3] = new ComplexBorderSide(border1.Bottom.Style, border1.Bottom.Color);
						}

						sides[4] = border1.Diagonal;
						diagonalUp = border1.DiagonalUp;
						diagonalDown = border1.DiagonalDown;
					}
				}

				// Sides that stay null are passed as null to the combined border.
				var temp = new ComplexBorder(sides[0], sides[1], sides[2], sides[3], sides[4], diagonalUp, diagonalDown);

				WorksheetStyleModel styleModel = currentSheet.Models.Style as WorksheetStyleModel;
				if (styleModel != null)
				{
					// With a worksheet style model, the border goes in through the cell's style
					// id, so the rest of the cell style is kept. Otherwise the Border property of
					// the cell is set directly.
					int styleId = styleModel.GetStyleId(startrow, startcol);
					var sw = currentSheet.Worksheet.sw;

					currentSheet.Worksheet.SetCellStyleId(startrow, startcol, styleId, sw.SetBorder(styleId, DifferentialFormatExtensions.ToBorder(temp), false), styleModel, false, 32, false, false, true);
				}
				else
				{
					currentSheet.Cells[startrow, startcol].Border = temp;
				}

			}
		}

		return true;
	}

	/// <summary>
	/// Turns the sheet's frozen columns into row-header columns and its frozen rows into
	/// column-header rows, moving their contents, styles, sizes, tables, shapes and selections
	/// along. The order matters: shapes are shifted while frozen sizes can still be read, clip data
	/// is copied before rows or columns are removed, and it is pasted into the headers after the
	/// header counts change. isFreezing is off for the whole operation. Returns true.
	/// </summary>
	internal bool ConvertFrozenToHeaders(short eachsheet, bool isFrozenColumnsUsed, bool isFrozenRowsUsed, SheetView sheet)
	{
		int frozenColumnCount = 0;
		int frozenRowCount = 0;

		sheet.isFreezing = false;

		if (isFrozenColumnsUsed)
		{
			frozenColumnCount = sheet.FrozenColumnCount;
		}

		if (isFrozenRowsUsed)
		{
			frozenRowCount = sheet.FrozenRowCount;
		}

		// The frozen counts are registered with freezeTracker by sheet name. This uses
		// freezeTracker without a null check, unlike the checks further down.
		if (frozenColumnCount > 0)
		{
			freezeTracker.AddNamedFormulaIndex(sheet.SheetName, frozenColumnCount);
		}

		if (frozenRowCount > 0)
		{
			freezeTracker.AddNamedRangeIndex(sheet.SheetName, frozenRowCount);
		}

		// Tables that overlap the frozen columns or frozen rows are removed, since those cells
		// leave the body of the sheet.
		if (isFrozenColumnsUsed && frozenColumnCount > 0 && sheet.TableViewManager.Count > 0)
		{
			List<ITableRange> tables = sheet.TableViewManager.Find(0, 0, sheet.RowCount, frozenColumnCount);
			if (tables != null)
			{
				foreach (ITableRange table in tables)
				{
					sheet.RemoveTable(table.Name, false);
				}
			}
		}

		if (isFrozenRowsUsed && frozenRowCount > 0 && sheet.TableViewManager.Count > 0)
		{
			List<ITableRange> tables = sheet.TableViewManager.Find(0, 0, frozenRowCount, sheet.ColumnCount);
			if (tables != null)
			{
				foreach (ITableRange table in tables)
				{
					sheet.RemoveTable(table.Name, false);
				}
			}
		}

		//This code is to remove frozen columns and rows from shapes
		List<PSShape> shapes = null;
		int shapecount = this.shapesBySheet.Count;
		bool hasContainsKey = false;

		if (shapecount > 0 && (isFrozenColumnsUsed | isFrozenRowsUsed) && this.shapesBySheet.ContainsKey(sheet))
		{
			hasContainsKey = true;
			shapes = this.shapesBySheet[sheet];

			// The loop runs backward because shapes that end up empty are removed from the list
			// during it.
			for (int shapeindex = shapes.Count - 1; shapeindex >= 0; shapeindex--)
			{
				PSShape shape = shapes[shapeindex];

				Rectangle rect = shape.Rectangle;
				// Moves the shape up by the total frozen row height and left by the frozen column
				// width. Parts pushed to negative coordinates are clipped. Example: X -10 with
				// width 50 becomes X 0 with width 40. A shape left with no width or height is
				// dropped.
				rect = RemovedFrozenHeaders(sheet, rect, frozenRowCount, frozenColumnCount);
				if (rect.X < 0)
				{
					rect.Width += rect.X;
					rect.X = 0;
				}

				if (rect.Y < 0)
				{
					rect.Height += rect.Y;
					rect.Y = 0;
				}

				if (rect.Width <= 0 || rect.Height <= 0)
				{
					shapes.Remove(shape);
				}
				else
				{
					shape.SetShapeBounds(rect.X, rect.Y, rect.Width, rect.Height);

					// The anchor cells shift by the frozen counts. Row and Col are clamped at 0,
					// but Row1 and Col1 are not.
					ShapeAnchor blk = shape.Anchor;
					if (blk != null)
					{
						blk.Row -= frozenRowCount;
						if (blk.Row < 0)
						{
							blk.Row = 0;
						}

						blk.Row1 -= frozenRowCount;
						blk.Col -= frozenColumnCount;
						if (blk.Col < 0)
						{
							blk.Col = 0;
						}

						blk.Col1 -= frozenColumnCount;
					}
				}
			}
		}

		CellInfoRange columnHeaders = null;
		CellInfoRange rowHeaders = null;
		CellRange cellRange = null;

		IDataObject data = null;

		int rowCount = 0;

		cellRange = new CellRange(0, 0, frozenRowCount, frozenColumnCount);

		var tempWrkStyleModel = sheet.StyleModel as WorksheetStyleModel;

		// The frozen columns become row-header columns. Body rows below the frozen rows, up to the
		// last used row, are copied as clip data before the columns are removed. Example: 2 frozen
		// rows, last used row 9 and 100 rows copy 8 rows starting at row 2.
		if (isFrozenColumnsUsed && frozenColumnCount > 0)
		{
			sheet.FrozenColumnCount = 0;

			sheet.RowHeaderColumnCount = frozenColumnCount;

			rowCount = sheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);

			cellRange = new CellRange(frozenRowCount, 0, Math.Max(0, Math.Min(rowCount + 1, sheet.RowCount) - frozenRowCount), frozenColumnCount);
			data = sheet.GetAllClipData(false, cellRange);

			rowHeaders = (CellInfoRange)data.GetData(typeof(CellInfoRange));
			rowHeaders.RowHeader = rowHeaders;

			// For each frozen column that has a direct style, the row header gets a column-level
			// style that keeps the header's renderer. Each header column also takes the width of
			// its source column.
			for (int i = 0; i < frozenColumnCount; i++)
			{
				StyleInfo style = new StyleInfo();
				StyleInfo directStyle = sheet.StyleModel.GetDirectInfo(-1, i, style);

				if (directStyle != null)
				{

					StyleInfo compositeStyle = sheet.RowHeaderStyleModel.GetCompositeInfo(-1, i, -1, null);
					style.Renderer = compositeStyle.Renderer;
					style.ResetParent();
					sheet.RowHeaderStyleModel.SetDirectInfo(-1, i, style);
				}

				sheet.RowHeader.Columns[i].Width = sheet.Columns[i].Width;
			}

			if (freezeTracker != null)
			{
				sheet.hasPendingLayout = true;
			}

			// hasPendingLayout is reset in finally, so it clears even if the removal throws.
			try
			{
				sheet.Columns.Remove(0, frozenColumnCount);
			}
			finally
			{
				sheet.hasPendingLayout = false;
			}
		}

		// The same move for frozen rows into column-header rows. When columns were moved as well,
		// this runs after they were removed, so only the remaining columns are copied.
		if (isFrozenRowsUsed && frozenRowCount > 0)
		{
			sheet.FrozenRowCount = 0;
			sheet.ColumnHeaderRowCount = frozenRowCount;

			cellRange = new CellRange(0, 0, frozenRowCount, sheet.ColumnCount);

			data = sheet.GetAllClipData(false, cellRange);

			columnHeaders = (CellInfoRange)data.GetData(typeof(CellInfoRange));

			columnHeaders.ColumnHeader = columnHeaders;

			for (int i = 0; i < frozenRowCount; i++)
			{
				StyleInfo style = new StyleInfo();
				StyleInfo directStyle = sheet.StyleModel.GetDirectInfo(i, -1, style);

				if (directStyle != null)
				{
					StyleInfo compositeStyle = sheet.ColumnHeaderStyleModel.GetCompositeInfo(i, -1, -1, null);
					style.Renderer = compositeStyle.Renderer;
					sheet.ColumnHeaderStyleModel.SetDirectInfo(i, -1, style);
				}

				sheet.ColumnHeader.Rows[i].Height = sheet.Rows[i].Height;
			}

			if (freezeTracker != null)
			{
				sheet.hasPendingLayout = true;
			}

			try
			{
				sheet.Rows.Remove(0, frozenRowCount);
			}
			finally
			{
				sheet.hasPendingLayout = false;
			}
		}

		// The copied data is pasted into the row-header and column-header areas. The row count
		// matches the one used when copying.
		if (isFrozenColumnsUsed)
		{
			sheet.SetClipSpecialNoFilterBar(0, 0, Math.Max(0, Math.Min((rowCount + 1), sheet.RowCount) - frozenRowCount),
				frozenColumnCount, rowHeaders, ClipboardPasteOptions.All, true, false, true, false);
		}

		if (isFrozenRowsUsed)
		{
			sheet.SetClipSpecialNoFilterBar(0, 0, frozenRowCount, Math.Max(0, sheet.ColumnCount - frozenColumnCount), columnHeaders,
				ClipboardPasteOptions.All, false, true, false, true);

			// Every pasted column-header cell gets the header's own renderer, so it is drawn like
			// a header and not like a body cell.
			StyleInfo headerStyle = sheet.ColumnHeaderStyleModel.GetCompositeInfo(-1, 0, -1, null);

			if (columnHeaders != null)
			{
				for (int row = 0; row < columnHeaders.RowCount; row++)
				{
					for (int col = 0; col < columnHeaders.ColumnCount; col++)
					{
						sheet.ColumnHeader.Cells[row, col].Renderer = headerStyle.Renderer;
					}
				}
			}
		}

		// Surviving shapes are added under unique names. A shape that was visible and was added
		// but is not in the drawing container is hidden. The list and the sheet's entry are
		// cleared afterwards, so the shapes are not placed twice.
		if (shapes != null && shapes.Count > 0)
		{
			foreach (PSShape shape in shapes)
			{
				bool bReturn = AddShapeUniquely(sheet, shape);
				if (shape != null && bReturn && shape.Visible && !sheet.DrawingContainer.ContainsShape(shape))
				{
					shape.SetVisibleCore(false);
				}
			}

			shapes.Clear();
		}

		if (hasContainsKey)
		{
			this.shapesBySheet.Remove(sheet);
		}


		// Selections are copied out and cleared, then added back in the new coordinates. Example
		// with 1 frozen row and 2 frozen columns: (5, 4, 2, 2) becomes (3, 2, 2, 2)... more
		// exactly (4, 2, 2, 2). A range that starts inside the frozen area is dropped. Whole-row
		// or whole-column ranges (-1) shift only along their other axis, and (-1, -1) is kept as
		// it is.
		CellRange[] selectioncellranges = new CellRange[sheet.SelectionModel.Count];
		for (int i = 0; i < sheet.SelectionModel.Count; ++i)
		{
			selectioncellranges[i] = sheet.SelectionModel[i];
		}
		sheet.SelectionModel.ClearSelection();

		// remove FrozenRows and Columns from ActiveCell
		sheet.ActiveColumnIndex -= frozenColumnCount;
		sheet.ActiveRowIndex -= frozenRowCount;

		// remove FrozenRows and Columns from SelectionRanges
		foreach (CellRange selectionRange in selectioncellranges)
		{
			if (selectionRange.Row == -1 && selectionRange.Column == -1)
			{
				sheet.SelectionModel.AddSelection(selectionRange.Row, selectionRange.Column, selectionRange.RowCount, selectionRange.ColumnCount);
			}
			else if (selectionRange.Row == -1)
			{
				if (selectionRange.Column >= frozenColumnCount)
				{
					sheet.SelectionModel.AddSelection(selectionRange.Row, selectionRange.Column - frozenColumnCount, selectionRange.RowCount, selectionRange.ColumnCount);
				}
			}
			else if (selectionRange.Column == -1)
			{
				if (selectionRange.Row >= frozenRowCount)
				{
					sheet.SelectionModel.AddSelection(selectionRange.Row - frozenRowCount, selectionRange.Column, selectionRange.RowCount, selectionRange.ColumnCount);
				}
			}
			else
			{
				if (selectionRange.Row >= frozenRowCount
				&& selectionRange.Column >= frozenColumnCount)
				{
					sheet.SelectionModel.AddSelection(selectionRange.Row - frozenRowCount, selectionRange.Column - frozenColumnCount, selectionRange.RowCount, selectionRange.ColumnCount);
				}
			}
		}
		sheet.isFreezing = true;

		return true;
	}

	/// <summary>
	/// Moves a rectangle up by the sum of the frozen row heights and left by the sum of the frozen
	/// column widths. It must run before those rows and columns are removed. Example: two frozen
	/// rows 20 high turn Y = 100 into Y = 60. A null sheet or zero counts return the rectangle
	/// unchanged.
	/// </summary>
	private Rectangle RemovedFrozenHeaders(SheetView currSheet, Rectangle rec, int frozenRowCount, int frozenColCount)
	{
		if (currSheet == null || (frozenRowCount == 0 && frozenColCount == 0))
		{
			return rec;
		}

		Rectangle rectangle = rec;

		for (int rowIndex = 0; rowIndex < frozenRowCount; rowIndex++)
		{
			rectangle.Y -= currSheet.GetRowHeight(rowIndex);
		}

		for (int columnIndex = 0; columnIndex < frozenColCount; columnIndex++)
		{
			rectangle.X -= currSheet.GetColumnWidth(columnIndex);
		}

		return rectangle;
	}

	//To ensure every shape is added to the sheet with unique name
	internal static bool AddShapeUniquely(SheetView sheet, PSShape psShape)
	{
		if (psShape == null) //Check to ensure psShape is not null
		{
			return false;
		}

		// A free name is used as it is. Otherwise the digits 1 to 255 are appended in turn until a
		// free name is found, so "Chart" becomes "Chart1", then "Chart2" and so on. If every
		// candidate is taken, the last one tried is still used. Any exception from AddShape yields
		// false.
		if (sheet.GetShape(psShape.Name) == null)
		{
			sheet.AddShape(psShape);
			return true;
		}
		string newName = null;
		for (int i = 1; i <= 255; i++)
		{
			newName = psShape.Name + i.ToString(CultureInfo.InvariantCulture);

			if (sheet.GetShape(newName) == null)
			{
				break;
			}
		}

		if (!String.IsNullOrEmpty(newName))
		{
			psShape.Name = newName;
			try
			{
				sheet.AddShape(psShape);
				return true;
			}
			catch
			{
			}
		}
		return false;
	}

	/// <summary>
	/// Shrinks the sheet to what it uses: the larger of the recorded extents, the non-empty area
	/// and the cells with notes. Example: a used area ending at row 9, no recorded rows and no
	/// notes give 10 rows, so on a 100-row sheet 90 rows are removed from row 10. Protection is
	/// turned off during the removal and restored afterwards, and the active cell is pulled back
	/// inside.
	/// </summary>
	internal void TrimSheetToUsedArea(SheetView sheet, int fittingPage)
	{
		bool bProtect = sheet.Protect;
		sheet.Protect = false;

		int nmaxrow = -1;
		int nmaxcol = -1;

		// An empty area leaves both maxima at -1, so they add nothing to the counts below.
		GrapeCity.Spreadsheet.Reference nonempyrange = ((Worksheet)sheet.Worksheet).GetNonEmptyArea();

		if (!nonempyrange.IsEmpty())
		{
			nmaxrow = nonempyrange.Row2;
			nmaxcol = nonempyrange.Column2;
		}

		int catchrow = maxRowsPerSheet[fittingPage];
		int catchcol = maxColumnsPerSheet[fittingPage];

		ISheetSpanModel spanModel = sheet.SpanModel;

		// With no recorded extent, span ends count too, so trimming never cuts through a span.
		if (catchcol == -1 && catchcol == -1 && !spanModel.IsEmpty())
		{
			IEnumerator iterator = spanModel.GetEnumerator(-1, -1, -1, -1);

			while (iterator.MoveNext())
			{
				CellRange range = iterator.Current as CellRange;

				if (catchrow < range.Row2)
				{
					catchrow = range.Row2;
				}

				if (catchcol < range.Column2)
				{
					catchcol = range.Column2;
				}
			}
		}

		// The +1 turns last indexes into counts; a row count of 0 is possible when every source is
		// empty.
		int rowcount = Math.Max(catchrow + 1, Math.Max(sheet.GetNonEmptyNotesRowCount2(), nmaxrow + 1));
		if (sheet.RowCount != rowcount)
		{
			((Worksheet)sheet.Worksheet).RemoveRows(rowcount, sheet.RowCount - rowcount, false);
		}

		if (sheet.ActiveRowIndex >= sheet.RowCount)
		{
			sheet.ActiveRowIndex = sheet.RowCount - 1;
		}

		int colcount = Math.Max(catchcol + 1, Math.Max(sheet.GetNonEmptyNotesColumnCount2(), nmaxcol + 1));

		if (sheet.ColumnCount != colcount)
		{
			((Worksheet)sheet.Worksheet).RemoveColumns(colcount, sheet.ColumnCount - colcount, false);
		}

		if (sheet.ActiveColumnIndex >= sheet.ColumnCount)
		{
			sheet.ActiveColumnIndex = sheet.ColumnCount - 1;
		}
		sheet.Protect = bProtect;
	}

	/// <summary>
	/// Turns one Excel conditional format into spread conditional formats on each of several
	/// ranges, given as four parallel lists. Returns false for an unknown operator code, a sheet
	/// without a DefaultSheetDataModel, or a parse error. On a parse error, ranges already
	/// processed keep their formats. A style model without conditional-format support returns true
	/// and does nothing.
	/// </summary>
	internal bool ApplyConditionalFormats(SheetView sheet, ArrayList startrow, ArrayList endrow, ArrayList startcol, ArrayList endcol, byte formatDiffentialStyle, StyleInfo sInfo, bool fontAsString, FontStyle fStyle, int fSize, string condValue1, string condValue2, bool headerColumnRange, bool headerRowRange)
	{
		ISheetStyleModel modelStyle = sheet.Models.Style;

		if (modelStyle is IConditionalFormatSupport)
		{
			NamedStyle condStyle = null;

			IConditionalFormatSupport conformat = (IConditionalFormatSupport)sheet.StyleModel;

			int arraycount = startrow.Count;

			ComparisonOperator condtype;

			// Maps the file's operator byte to a comparison: 0 to 7 cover less-than through
			// not-between, and 0xFF means the formula is true.
			switch (formatDiffentialStyle)
			{
				case 0x00: condtype = ComparisonOperator.LessThan; break;
				case 0x01: condtype = ComparisonOperator.LessThanOrEqualTo; break;
				case 0x02: condtype = ComparisonOperator.EqualTo; break;
				case 0x03: condtype = ComparisonOperator.NotEqualTo; break;
				case 0x04: condtype = ComparisonOperator.GreaterThanOrEqualTo; break;
				case 0x05: condtype = ComparisonOperator.GreaterThan; break;
				case 0x06: condtype = ComparisonOperator.Between; break;
				case 0x07: condtype = ComparisonOperator.NotBetween; break;
				case 0xFF: condtype = ComparisonOperator.IsTrue; break;
				default: return false;
			}

			Expression valuesrc1 = null;
			Expression valuesrc2 = null;

			DefaultSheetDataModel dataModel = sheet.DataModel as DefaultSheetDataModel;
			if (dataModel == null)
			{
				return false;
			}
			Parser parser = new Parser();
			ArrayList modelsList = new ArrayList();
			RalraNo spread = sheet.RalraNo;
			if (spread != null)
			{
				foreach (SheetView currentSheet in spread.Sheets)
				{
					modelsList.Add(currentSheet.Models.Data);
				}
			}
			else
			{
				modelsList.Add(dataModel);
			}
			for (int i = 0; i < arraycount; i++)
			{

				try
				{
					// The first value is parsed relative to each range's start cell, and the
					// second relative to its end cell.
					valuesrc1 = parser.Parse(condValue1, (int)startrow[i], (int)startcol[i], false, dataModel.GetCustomFunctions(), dataModel.GetCustomNames(), modelsList, ((ITableModelSupport)dataModel).GetAllTableData());
					valuesrc2 = parser.Parse(condValue2, (int)endrow[i], (int)endcol[i], false, dataModel.GetCustomFunctions(), dataModel.GetCustomNames(), modelsList, ((ITableModelSupport)dataModel).GetAllTableData());
				}
				catch (ParseException)
				{
					return false;
				}

				// A single formula value is narrowed. ISBLANK(...) becomes an is-empty test, and
				// an equality whose left side is a boolean becomes equal-to for TRUE and
				// not-equal-to for FALSE. condtype is not reset per range, so the new operator
				// also applies to later ranges.
				if (valuesrc2 == null && valuesrc1 != null)
				{
					FunctionExpression fexception = valuesrc1 as FunctionExpression;
					if (fexception != null && fexception.FunctionName == "ISBLANK")
					{
						condtype = ComparisonOperator.IsEmpty;
					}
					else
					{
						BinaryOperatorExpression operatorException = valuesrc1 as BinaryOperatorExpression;

						if (operatorException != null && operatorException.Operator == BinaryOperatorInfo.EqualOperator
							&& operatorException.Arg1 is BooleanExpression)
						{
							condtype = (bool)((BooleanExpression)operatorException.Arg1).Value ? ComparisonOperator.EqualTo : ComparisonOperator.NotEqualTo;
						}
					}
				}

				// The sheet is grown to hold the range end, with isFreezing cleared around each
				// resize.
				if ((int)endrow[i] >= sheet.RowCount)
				{
					sheet.isFreezing = false;
					sheet.RowCount = ((int)endrow[i]) + 1;
					sheet.isFreezing = true;
				}

				if ((int)endcol[i] >= sheet.ColumnCount)
				{
					sheet.isFreezing = false;
					sheet.ColumnCount = ((int)endcol[i]) + 1;
					sheet.isFreezing = true;
				}

				int columnHeaderEndRow = headerColumnRange ? sheet.ColumnHeader.RowCount : 0;
				int rowHeaderEndColumn = headerRowRange ? sheet.RowHeader.ColumnCount : 0;

				// A range starting at row 0 (or at the header end row) and ending at the last row
				// of the newer format counts as whole columns, and each column gets a column-level
				// format. The check below does the same for whole rows.
				if ((int)startrow[i] == 0
					|| (int)startrow[i] == columnHeaderEndRow)
				{
					if ((int)endrow[i] == 1048575) // whole column or non-continuous columns
					{
						for (int c = (int)startcol[i]; c <= (int)endcol[i]; c++)
						{
							// Each target gets its own NamedStyle copy of sInfo. When fontAsString
							// is set, the font keeps the family and charset of the target's
							// current font, but uses fStyle and the size fSize (or the current
							// size when fSize is -1). Example: a current 11-point font with fSize
							// 14 becomes 14 points.
							condStyle = new NamedStyle(string.Empty, string.Empty, sInfo);
							if (fontAsString)
							{
								StyleInfo Cstyle = modelStyle.GetCompositeInfo(-1, c, -1, null);
								Font tempfont = Cstyle.Font;
								if (tempfont != null)
								{
									//there are sevaral kind of font size int/double/single. 						
									float font_size = tempfont.SizeInPoints;
									if (fSize != -1)
									{
										font_size = fSize;
									}
									condStyle.Font = new Font(tempfont.FontFamily.GetName(CultureInfo.CurrentCulture.LCID),
										font_size, fStyle, GraphicsUnit.Point, Cstyle.Font.GdiCharSet);
								}

								if (sInfo.ForeColor != Color.Empty)
								{
									condStyle.ForeColor = sInfo.ForeColor;
								}
							}
							conformat.SetConditionalFormat(-1, c, condStyle, condtype, valuesrc1, valuesrc2);
						}
						continue;
					}
				}

				if ((int)startcol[i] == 0
					|| (int)startcol[i] == rowHeaderEndColumn)
				{
					if ((int)endcol[i] == 16383) // Whole Row
					{
						for (int r = (int)startrow[i]; r <= (int)endrow[i]; r++)
						{
							condStyle = new NamedStyle(string.Empty, string.Empty, sInfo);
							if (fontAsString)
							{
								StyleInfo Rstyle = modelStyle.GetCompositeInfo(r, -1, -1, null);
								Font tempfont = Rstyle.Font;
								if (tempfont != null)
								{
									float font_size = tempfont.SizeInPoints;//there are sevaral kind of font size int/double/single. 
									if (fSize != -1)
									{
										font_size = fSize;
									}
									condStyle.Font = new Font(tempfont.FontFamily.GetName(CultureInfo.CurrentCulture.LCID),
										font_size, fStyle, GraphicsUnit.Point, Rstyle.Font.GdiCharSet);
								}

								if (sInfo.ForeColor != Color.Empty)
								{
									condStyle.ForeColor = sInfo.ForeColor;
								}
							}
							conformat.SetConditionalFormat(r, -1, condStyle, condtype, valuesrc1, valuesrc2);
						}
						continue;
					}
				}

				// Any other range gets a format on each cell, so very large ranges create one
				// style per cell.
				for (int r = (int)startrow[i]; r <= (int)endrow[i]; r++)
				{
					for (int c = (int)startcol[i]; c <= (int)endcol[i]; c++)
					{
						condStyle = new NamedStyle(string.Empty, string.Empty, sInfo);
						if (fontAsString)
						{
							StyleInfo Cstyle = modelStyle.GetCompositeInfo(r, c, -1, null);
							Font tempfont = Cstyle.Font;
							if (tempfont != null)
							{
								float font_size = tempfont.SizeInPoints;//there are sevaral kind of font size int/double/single. 
								if (fSize != -1)
								{
									font_size = fSize;
								}
								condStyle.Font = new Font(tempfont.FontFamily.GetName(CultureInfo.CurrentCulture.LCID),
									font_size, fStyle, GraphicsUnit.Point, Cstyle.Font.GdiCharSet);
							}

							//when not set font,but just color, the above code can not work.
							if (sInfo.ForeColor != Color.Empty)
							{
								condStyle.ForeColor = sInfo.ForeColor;
							}

						}
						conformat.SetConditionalFormat(r, c, condStyle, condtype, valuesrc1, valuesrc2);
					}
				}
			}// end of for
		}
		return true;
	}

	/// <summary>
	/// Reports the frozen leading and trailing counts. The leading counts can include the header
	/// rows and columns; for example, 2 frozen rows plus 1 column-header row give 3.
	/// </summary>
	internal static bool GetFrozenCounts(SheetView sheet, ref int RowCount, ref int ColCount, ref int FrozenTrailingRowCount, ref int FrozenTrailingColCount, bool withColumnHeader = false, bool withRowHeader = false)
	{
		RowCount = sheet.FrozenRowCount + (withColumnHeader ? sheet.ColumnHeader.RowCount : 0);
		ColCount = sheet.FrozenColumnCount + (withRowHeader ? sheet.RowHeader.ColumnCount : 0);
		FrozenTrailingRowCount = sheet.FrozenTrailingRowCount;
		FrozenTrailingColCount = sheet.FrozenTrailingColumnCount;
		return true;
	}

	/// <summary>
	/// Drops the deferred filter queue and the queued span ranges, and clears the default sheet's
	/// Excel data. Methods that use these queues must not be called afterwards on this instance.
	/// </summary>
	internal void ResetState(RalraNo spread)
	{
		this.deferredOperations = null;
		this.cellRangesBySheet = null;
		if (defaultSheet != null)
		{
			defaultSheet.isFreezing = false;
			defaultSheet.ExcelData = null;
		}
	}

	/// <summary>
	/// Gives the colour to export for gridlines. The default skin's gridline colour maps to
	/// Color.Empty, and Transparent maps to the skin's back colour (or the default style's if there
	/// is no skin). Any other colour is returned as it is.
	/// </summary>
	internal static Color GetGridBackColor(SheetView sheet)
	{
		Color result = sheet.HorizontalGridLine.Color;

		if (result.Equals(DefaultSkins.Default.GridLineColor))
		{
			return Color.Empty;
		}
		else if (result.Name.Equals("Transparent"))
		{
			if (sheet.ActiveSkin != null)
			{
				return sheet.ActiveSkin.BackColor;
			}
			else
			{
				return sheet.DefaultStyle.BackColor;
			}
		}

		return result;
	}

	/// <summary>
	/// Converts a cell value into the form to export for its cell type. It returns true with a
	/// WrappedValue holding both values only when the result is non-null and not the same object as
	/// the input. Rich text and images return early with their own results.
	/// </summary>
	internal static bool TryGetCellValue(int row, int col, ICellType celltype, bool isExcel2007, object oldobj, out WrappedValue value)
	{
		value = null;

		object newobj = oldobj;
		bool isNumberPreferred = false;

		// Formatters that ask for formatted export, and password text cells, export their
		// formatted text instead of the raw value.
		if ((celltype is IFormatter2 && ((IFormatter2)celltype).ShouldExportFormattedValue) || (celltype is TextCellType && ((TextCellType)celltype).PasswordChar != '\0')) //TextBox.PaswordChar
		{
			newobj = celltype.Format(oldobj);

		}
		else if (celltype != null)
		{
			if (celltype is CurrencyCellType || celltype is NumberCellType ||
			celltype is PercentCellType || celltype is IDateTimeCellType)
			{
				isNumberPreferred = true;
			}

			if (celltype is HyperLinkCellType)
			{
				newobj = ((HyperLinkCellType)celltype).Link;
			}
			else if (celltype is CheckBoxCellType)
			{
				// Check boxes turn non-bool values into bools: null becomes false, 0 and 1 (as
				// integers, or as doubles if the integer conversion throws) become false and true.
				// Other values stay unchanged.
				if (!(oldobj is bool))
				{
					if (oldobj == null)
					{
						newobj = false;
					}
					else
					{
						try
						{
							int n = System.Convert.ToInt16(oldobj);
							if (n == 0)
							{
								newobj = false;
							}
							else if (n == 1)
							{
								newobj = true;
							}
						}
						catch
						{
							try
							{
								double n1 = System.Convert.ToDouble(oldobj);
								if (n1 == 0)
								{
									newobj = false;
								}
								else if (n1 == 1)
								{
									newobj = true;
								}
							}
							catch
							{

							}
						}
					}
				}
			}
			else if (celltype is ComboBoxCellType)
			{
				if (oldobj != null)
				{
					ComboBoxCellType comboxCellType = (ComboBoxCellType)celltype;
					if (comboxCellType.EditorValue == EditorValue.Index)
					{
						// In index mode, a numeric string becomes its number; otherwise the item
						// text's position is used, so "b" with items a, b, c gives 1. Unknown text
						// becomes null.
						if (oldobj is String)
						{
							try
							{
								newobj = System.Convert.ToInt32((string)oldobj, 10);
							}
							catch
							{
								bool isFound = false;
								for (int i = 0; i < comboxCellType.Items.Length; i++)
								{
									if (((String)oldobj).Equals(comboxCellType.Items[i]))
									{
										newobj = i;
										isFound = true;
										break;
									}
								}
								if (!isFound)
								{
									newobj = null;
								}
							}
						}
					}
					else if (comboxCellType.EditorValue == EditorValue.String)
					{
						if (oldobj is String)
						{
							bool isFound = false;
							int j;
							for (j = 0; j < comboxCellType.Items.Length; j++)
							{
								if (((String)oldobj).Equals(comboxCellType.Items[j]))
								{
									isFound = true;
									break;
								}
							}
							int index;
							// A string that is not an item but parses as an index within range is
							// replaced by that item's text. For example, "2" with items {a,b,c}
							// becomes "c". Negative numbers are rejected here.
							if (!isFound && int.TryParse((string)oldobj, out index) && index >= 0 && comboxCellType.Items != null && comboxCellType.Items.Length > index)
							{
								newobj = comboxCellType.Items[index];
							}
						}
						else
						{
							// A non-string value is looked up in ItemData and replaced by the item
							// text at the same position.
							string s = oldobj.ToString();
							for (int i = 0; i < comboxCellType.ItemData.Length; i++)
							{
								if (s != null && s.Equals(comboxCellType.ItemData[i]))
								{
									newobj = comboxCellType.Items[i];
									break;
								}
							}
						}
					}
				}
			}
			else if (celltype is ListBoxCellType)
			{
				if (oldobj != null)
				{
					ListBoxCellType listboxCellType = (ListBoxCellType)celltype;
					// List boxes in index mode follow the same rules as combo boxes: numeric text
					// becomes the number, item text becomes its position, and unknown text becomes
					// null.
					if (listboxCellType.EditorValue == EditorValue.Index)
					{
						if (oldobj is String)
						{
							int val;
							if (int.TryParse((string)oldobj, out val))
							{
								newobj = val;
							}
							else
							{
								bool found = false;
								for (int i = 0; i < listboxCellType.Items.Length; i++)
								{
									if (listboxCellType.Items[i].Equals((string)oldobj))
									{
										newobj = i;
										found = true;
										break;
									}
								}
								if (!found)
								{
									newobj = null;
								}
							}
						}
					}
					else if (listboxCellType.EditorValue == EditorValue.String)
					{
						if (oldobj is String)
						{
							bool found = false;
							for (int i = 0; i < listboxCellType.Items.Length; i++)
							{
								if (listboxCellType.Items[i].Equals((string)oldobj))
								{
									found = true;
									break;
								}
							}
							// In string mode, text that is not an item but converts to an integer
							// is replaced by the item at that index; an out-of-range index throws
							// and is ignored. A non-string value is cast to int and used as the
							// index in the same way.
							if (!found)
							{
								int index = -1;
								try
								{
									index = System.Convert.ToInt32((string)oldobj, 10);
									newobj = listboxCellType.Items[index];
								}
								catch
								{
									// Do nothing
								}
							}
						}
						else
						{
							try
							{
								newobj = listboxCellType.Items[(int)oldobj];
							}
							catch
							{
								// Do nothing
							}
						}
					}
				}
			}
			else if (celltype is RichTextCellType)
			{
				if (oldobj != null)
				{
					try
					{
						// The RTF string is loaded into a temporary RichTextBox to get its plain
						// text. An empty result keeps the RTF with null as the new value. A value
						// that cannot be loaded falls through to the general rules below.
						RichTextBox richText = new RichTextBox();
						richText.Rtf = (string)oldobj;
						richText.Multiline = ((RichTextCellType)celltype).Multiline;
						if (richText.Text != null && richText.Text.Length > 0)
						{
							value = new WrappedValue(row, col, oldobj, richText.Text);
						}
						else
						{
							value = new WrappedValue(row, col, oldobj, null);
						}
						richText.Dispose();
						return true;
					}
					catch
					{
					}
				}
			}
			else if (celltype is ImageCellType)
			{
				newobj = ImageCellType.GetImage(oldobj);

				// GetImage returning the same object marks a failure; a null image also returns
				// false, though value is already set.
				if (newobj == oldobj) // same means error
				{
					return false;
				}

				value = new WrappedValue(row, col, oldobj, newobj);

				if (newobj == null)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			else if (celltype is IOOXmlSupport)
			{
				IOOXmlSupport modelsupport = celltype as IOOXmlSupport;
				if (modelsupport != null && modelsupport.ExcelGetValue != null)
				{
					newobj = modelsupport.ExcelGetValue;
				}
			}
		}

		// Number, currency, percent and date cell types turn strings that parse as numbers in the
		// current culture into doubles. Strings that do not parse are left as they are.
		if (isNumberPreferred && newobj is string)
		{
			double dValue = 0.0;
			bool isNumberParseSuccess = double.TryParse((string)newobj, NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out dValue);

			if (isNumberParseSuccess)
			{
				newobj = dValue;
			}
		}
		else if (!(newobj is float) && !(newobj is Double) && !(newobj is Decimal)
			&& !(newobj is SByte) && !(newobj is Int16) && !(newobj is Int32) && !(newobj is Int64)
			&& !(newobj is Byte) && !(newobj is UInt16) && !(newobj is UInt32) && !(newobj is UInt64)
			&& !(newobj is DateTime) && !(newobj is TimeSpan)
			&& !(newobj is FarPoint.CalcEngine.CalcError)
			&& !(newobj is Boolean) && !(newobj is GrapeCity.CalcEngine.CalcError))
		{
			// Any other value that is not a number, date, time span, bool or calc error becomes
			// text. In the newer format it goes through the cell type's Format, unless the type
			// implements IPreventExportCustomizable, in which case ToString is used. The older
			// format always uses ToString.
			if (isExcel2007)
			{
				if (celltype is IPreventExportCustomizable)
				{
					if (newobj != null)
					{
						newobj = newobj.ToString();
					}
				}
				else
				{
					if (newobj != null)
					{
						newobj = celltype.Format(oldobj);
					}
				}
			}
			else //excel 97
			{
				if (newobj != null)
				{
					newobj = newobj.ToString();
				}
			}
		}

		// Reference equality: an unchanged object means there is nothing to export, so false is
		// returned.
		if (newobj == oldobj)
		{
			newobj = null;
			return false;
		}

		if (newobj != null)
		{
			value = new WrappedValue(row, col, oldobj, newobj);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Resource strings for the warning texts, such as the parse error added by ApplyFormula.
	/// </summary>
	static ResourceManager _resources = ExcelFileHandler.GetResources();
}
