/*
 * Records a clipboard paste onto a sheet and can undo it by pasting the target's earlier contents
 * back. GetData reads the clipboard into the clip* fields and works out the target cellRange.
 * SaveUndoState then captures, once, what the paste will overwrite: cells, row and column info,
 * range groups, table column names, header counts, row heights, and any legacy or shape command
 * state. PerformPaste calls GetData and then SaveUndoState, so the order matters because the range
 * is sized first; it then places a shape, runs a shape command, or rebuilds a DataObject from the
 * cached clipboard data. RevertPaste undoes the paste, and because GetData runs only before state
 * is saved, a repeated PerformPaste replays the same cached data even if the clipboard has since
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.UndoRedo {
	public class ClipboardPasteUndoAction : UndoAction {
		/// <summary>
		/// Raw flag values cast to ManipulationOptions. GetLegacyPasteCommand uses the first for
		/// Formatting pastes and the second for every other paste option.
		/// </summary>
		const GrapeCity.Spreadsheet.ManipulationOptions FormattingManipulationOptions = (GrapeCity.Spreadsheet.ManipulationOptions)0xF0;
		const GrapeCity.Spreadsheet.ManipulationOptions AllManipulationOptions = (GrapeCity.Spreadsheet.ManipulationOptions)0x7FF;

		/// <summary>
		/// Filled by SheetView.CaptureDataValidations just before the paste and handed to
		/// RestoreDataValidations when RevertPaste pastes the old contents back.
		/// </summary>
		SheetDataSnapshot wholeRangeLayout;
		protected SheetView sheetView;
		protected CellRange cellRange;
		protected ClipboardPasteOptions pasteOption;
		/// <summary>
		/// Snapshot of the target cells taken in SaveUndoState. RevertPaste restores cell contents
		/// only when this is non-null and cellRange is still valid.
		/// </summary>
		protected CellInfoRange cellInfo;
		protected ColumnClipInfoRange columnInfo;
		protected RowClipInfoRange rowInfo;
		protected StyleInfo sheetCornerStyle;
		/// <summary>
		/// Clipboard contents read by GetData; PerformPaste copies the non-null ones into a fresh
		/// DataObject on every run instead of rereading the clipboard.
		/// </summary>
		protected CellInfoRange clipCellInfo;
		protected ColumnClipInfoRange clipColumnInfo;
		protected RowClipInfoRange clipRowInfo;
		protected StyleInfo clipSheetCornerStyle;
		/// <summary>
		/// Set once SaveUndoState has captured something restorable. Afterwards SaveUndoState
		/// returns at once and PerformPaste no longer calls GetData.
		/// </summary>
		protected bool undoStateSaved;
		protected RangeGroupInfo rowRangeGroupInfo;
		protected RangeGroupInfo columnRangeGroupInfo;
		protected RangeGroupInfo[] clipRangeGroupInfos;
		protected bool pasteToFill;
		SpreadChartClipboardInfo spreadChartClipboardInfo;
		/// <summary>
		/// Maps each table name in the target range to the column names captured before the paste;
		/// RevertPaste restores them by name.
		/// </summary>
		Dictionary<string, object> tableCache;
		TableViewClipboardInfo tableViewClipboardInfo;
		TableViewClipboardInfo originalTableClipboardInfo;
		/// <summary>
		/// Formula snapshots of cells that depend on the target range, taken only for an All paste
		/// over tables and reapplied by RevertPaste.
		/// </summary>
		Dictionary<string, FormulaSnapshot> placedOnTable;

		protected PreviewRowInfo previewRowInfo;
		protected string clipText;
		protected string text;
		protected ElementWindowless shape;
		/// <summary>
		/// The windowless object that was active when a shape was read from the clipboard;
		/// RevertPaste makes it active again if it still exists.
		/// </summary>
		[NonSerialized]
		ElementWindowless activeShape;

		/// <summary>
		/// The header and footer counts use -1 to mean not captured; RevertPaste only resets a
		/// count that is zero or more and differs from the current one.
		/// </summary>
		private int columnHeaderRowCount = -1;

		private int rowHeaderColumnCount = -1;

		private int columnFooterRowCount = -1;

		ColumnSortClipInfo legacyAction;
		ColumnSortClipInfo clipLegacyAction;
		MemoryStream cellStylePreset;

		/// <summary>
		/// Auto row heights over the target rows from before the paste, written back by
		/// RevertPaste; null when the AutoRowHeight legacy behavior is on.
		/// </summary>
		int[] autoHeights;
		/// <summary>
		/// Once the PasteToFill setter has run, PerformPaste stops copying the view's
		/// ClipboardPasteToFill into pasteToFill.
		/// </summary>
		bool isSetPasteToFill;

		ClipboardPasteShapeCommand pasteShapeCommand;
		LegacyClipboardPasteCommand legacyClipboardPasteCommand;
		/// <summary>
		/// Set by GetLegacyPasteCommand when the clipboard held a MemoryStream preset. PerformPaste
		/// passes the legacy command to the paste only in that case and only when PasteToFill is
		/// false.
		/// </summary>
		bool isLegacyActionCommand;

		/// <summary>
		/// Defaults to an All paste; sheet and range are resolved later from the sender view and
		/// its selection.
		/// </summary>
		public ClipboardPasteUndoAction() : this(ClipboardPasteOptions.All) {
		}
		/// <summary>
		/// Leaves sheetView and cellRange null. PerformPaste takes the sheet from the sender view,
		/// and GetData takes the range from the selection or the active cell.
		/// </summary>
		public ClipboardPasteUndoAction(ClipboardPasteOptions pasteOption) {
			this.pasteOption = pasteOption;
			sheetView = null;
			cellRange = null;
			cellInfo = null;
			columnInfo = null;
			rowInfo = null;
			clipCellInfo = null;
			clipRowInfo = null;
			clipColumnInfo = null;
			clipText = null;
			shape = null;
			rowRangeGroupInfo = null;
			columnRangeGroupInfo = null;
			clipRangeGroupInfos = null;
			originalTableClipboardInfo = null;
			tableViewClipboardInfo = null;
			clipLegacyAction = null;
			legacyAction = null;
			legacyClipboardPasteCommand = null;
			cellStylePreset = null;
		}

		/// <summary>
		/// Records a shape paste for a known sheet. cellRange stays null, so RevertPaste removes
		/// the shape instead of restoring cells.
		/// </summary>
		public ClipboardPasteUndoAction(SheetView sheetView, ElementWindowless shape)
		{
			this.sheetView = sheetView;
			this.shape = shape;
			cellRange = null;
			cellInfo = null;
			columnInfo = null;
			rowInfo = null;
			clipCellInfo = null;
			clipRowInfo = null;
			clipColumnInfo = null;
			clipText = null;
			rowRangeGroupInfo = null;
			columnRangeGroupInfo = null;
			clipRangeGroupInfos = null;
			originalTableClipboardInfo = null;
			tableViewClipboardInfo = null;
			clipLegacyAction = null;
			legacyAction = null;
			legacyClipboardPasteCommand = null;
			cellStylePreset = null;
		}

		/// <summary>
		/// The range given here may be cut back to the sheet bounds by SaveUndoState.
		/// </summary>
		public ClipboardPasteUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, ClipboardPasteOptions pasteOption) {
			this.sheetView = sheetView;
			cellRange = new CellRange(row, column, rowCount, columnCount);
			this.pasteOption = pasteOption;
			cellInfo = null;
			columnInfo = null;
			rowInfo = null;
			clipCellInfo = null;
			clipRowInfo = null;
			clipColumnInfo = null;
			clipText = null;
			shape = null;
			rowRangeGroupInfo = null;
			columnRangeGroupInfo = null;
			clipRangeGroupInfos = null;
			clipLegacyAction = null;
			legacyAction = null;
			legacyClipboardPasteCommand = null;
			cellStylePreset = null;
		}

		public bool PasteToFill {
			get {
				// Filling applies only to a single clipboard cell, or to text where no cell data
				// exists. For example, with pasteToFill set and a 2x1 clipboard block this returns
				// false.
				return pasteToFill && (clipCellInfo == null || (clipCellInfo.ColumnCount == 1 && clipCellInfo.RowCount == 1));
			}
			set {
				pasteToFill = value;
				isSetPasteToFill = true;
			}
		}

		/// <summary>
		/// Captures the state the paste will overwrite and returns whether anything restorable was
		/// captured. After the first success it returns true without capturing again.
		/// </summary>
		protected override bool SaveUndoState() {
			if (undoStateSaved)
				return true;

			if (sheetView != null) {
				RalraNo spread = sheetView.GetFirstOwnerSpread();
				bool isChart = ((GrapeCity.Spreadsheet.ISheet)sheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;

				// Cell snapshots are skipped while a windowless object is active and on chart
				// sheets.
				if (spread != null && (spread.ActiveWindowlessObject==null) && !isChart)
				{
					if (cellRange != null)
					{
						// Example: Row 95 with RowCount 10 on a 100-row sheet gives 105 > 100.
						// Unless the workbook is set to cancel, RowCount becomes Math.Min(10, 100
						// - 95) = 5.
						if (cellRange.Row + cellRange.RowCount > sheetView.RowCount || cellRange.Column + cellRange.ColumnCount > sheetView.ColumnCount)
						{
							// Cancel the paste operation if the option PastingExceededValues is set to Cancel 
							if (((GrapeCity.Spreadsheet.ISheet)sheetView.AsWorksheet()).Workbook.Features.PastingExceededValues == GrapeCity.Spreadsheet.PastingExceededValues.Cancel)
							{
								return false;
							}
							cellRange = new CellRange(cellRange.Row, cellRange.Column, Math.Min(cellRange.RowCount, sheetView.RowCount - cellRange.Row), Math.Min(cellRange.ColumnCount, sheetView.ColumnCount - cellRange.Column));
						}

						if (cellRange.IsValidRange(sheetView, false)) {
							// FromCellRange also fills rowInfo, columnInfo and
							// originalTableClipboardInfo through the ref arguments. If the range
							// is invalid, all of them keep their earlier values.
							cellInfo = CellInfoRange.FromCellRange(sheetView, cellRange, ref rowInfo, ref columnInfo, ref originalTableClipboardInfo);
						}

						// Dependent formulas are snapshotted only when the captured range contains
						// tables and the paste replaces everything.
						if(originalTableClipboardInfo != null && originalTableClipboardInfo.tables != null && originalTableClipboardInfo.tables.Count > 0)
						{
							placedOnTable = null;
							if(pasteOption == ClipboardPasteOptions.All)
							{
								placedOnTable = sheetView.GetDependentCells(cellRange);
							}
						}

						// Captures column names for every table overlapping the range so that
						// RevertPaste can put back names the paste renames.
						if (sheetView.TableViewManager.Count > 0) {
							List<ITableRange> itemList = sheetView.TableViewManager.Find(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
							if (itemList != null && itemList.Count > 0) {
								tableCache = new Dictionary<string, object>();
								foreach (TableView tv in itemList) {
									tableCache.Add(tv.Name, tv.CaptureColumnNames());
								}
							}
						}

						if (cellInfo != null)
						{
							for (int r = 0; r < cellInfo.RowCount; r++)
							{
								for (int c = 0; c < cellInfo.ColumnCount; c++)
								{
									CellInfo info = cellInfo[r, c];
									if (info != null && info.SparklineInfo != null)
									{
										info.SparklineInfo.CopyMode = false;
									}
								}
							}
						}

						// The sort state is kept only when the target range contains the whole
						// autofilter sort range and the paste includes formatting; RevertPaste
						// passes it back as ColumnSortClipInfo.
						if (this.pasteOption == ClipboardPasteOptions.All || this.pasteOption == ClipboardPasteOptions.Formatting)
						{
							if (sheetView.HasAutoFilterSort())
							{
								CellRange range = new CellRange(((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).AutoFilter.Sort.Range);
								if (range != null && cellRange.Contains(range))
								{
									legacyAction = new ColumnSortClipInfo(sheetView.EnhancedSortInfo, cellRange);
								}
							}
						}
					}
				}

				if (cellRange != null) {
					// A Column and ColumnCount of -1 marks whole rows, a Row and RowCount of -1
					// marks whole columns, and both together mark the whole sheet. Range group
					// copies are taken for the rows, the columns, or for both across the full
					// sheet.
					bool rowIsNegative = cellRange.Column == -1 && cellRange.ColumnCount == -1;
					bool columnIsNegative = cellRange.Row == -1 && cellRange.RowCount == -1;
					bool isChooseRowAndColumn = rowIsNegative && columnIsNegative;

					if (isChooseRowAndColumn) {
						rowRangeGroupInfo = sheetView.RangeGroupModel.GetCopy(0, sheetView.RowCount, true);
						columnRangeGroupInfo = sheetView.RangeGroupModel.GetCopy(0, sheetView.ColumnCount, false);
					} else if (rowIsNegative) {
						if (cellRange.Row != -1 && cellRange.RowCount != -1) {
							rowRangeGroupInfo = sheetView.RangeGroupModel.GetCopy(cellRange.Row, cellRange.RowCount, true);
						}
					} else if (columnIsNegative) {
						if (cellRange.Column != -1 && cellRange.ColumnCount != -1) {
							columnRangeGroupInfo = sheetView.RangeGroupModel.GetCopy(cellRange.Column, cellRange.ColumnCount, false);
						}
					}
				}

				// Recorded unconditionally so that RevertPaste can reset the counts if the paste
				// changed them.
				columnHeaderRowCount = sheetView.ColumnHeader.RowCount;
				rowHeaderColumnCount = sheetView.RowHeader.ColumnCount;
				columnFooterRowCount = sheetView.ColumnFooter.RowCount;

				if (spread != null) {
					// cell style presets are kept by a legacy paste command, which records its own undo state
					if (cellRange != null)
					{
						// Used only when the Style legacy behavior is off and no row or column
						// view index is set. GetLegacyPasteCommand caches the command, so
						// PerformPaste and RevertPaste later work with the same instance and its
						// saved state.
						if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 && !sheetView.Models.IsAnyColumnViewIndexSet() && !sheetView.Models.IsAnyRowViewIndexSet())
						{
							if (this.pasteOption == ClipboardPasteOptions.All || this.pasteOption == ClipboardPasteOptions.Formatting)
							{
								LegacyClipboardPasteCommand legacyClipboardPasteCommand = GetLegacyPasteCommand();
								legacyClipboardPasteCommand.SaveUndoState();
							}
						}

						if ((spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
						{
							// Heights cover rows Row through Row2 and are restored by
							// SetAutoHeights starting at cellRange.Row.
							autoHeights = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).GetAutoHeights(cellRange.Row, cellRange.Row2, true);
						}
						else
						{
							autoHeights = null;
						}
					}
					else
					{
						// With no cell range, a paste through the enhanced shape engine is
						// prepared when the clipboard holds either of two shape formats. The
						// command saves its own undo state.
						if (spread.Features.EnhancedShapeEngine)
						{
							if (GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable("Office Drawing Shape Format") ||
								GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable("Excel 2007 Internal Shape"))
							{
								pasteShapeCommand = new GrapeCity.Spreadsheet.Commands.ClipboardPasteShapeCommand(((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet));
								pasteShapeCommand.SaveUndoState();
							}
						}
					}
				}

				// The header counts, autoHeights and tableCache do not count on their own; at
				// least one of these fields must be set for the paste to go ahead.
				undoStateSaved = shape != null || cellInfo != null || pasteShapeCommand != null;
				undoStateSaved |= spreadChartClipboardInfo != null;
				undoStateSaved |= originalTableClipboardInfo != null;
				undoStateSaved |= previewRowInfo != null;
			}
			return undoStateSaved;
		}

		/// <summary>
		/// Reads the clipboard into the clip* fields and fixes cellRange. Shape data ends the read
		/// early, and an invalid cast clears the cached clipboard data instead of throwing.
		/// </summary>
		void GetData() {
			RalraNo spread = null;

			IDataObject obj = Clipboard.GetDataObject();

			bool isChart = ((GrapeCity.Spreadsheet.ISheet)sheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
			bool cellInfoError = false;

			try {
				// A shape object on the clipboard takes priority over everything else unless
				// pasting as string. cellRange is cleared, so no cell data is read.
				if (obj.GetDataPresent(typeof(ShapeClipboardObject).FullName) && pasteOption != ClipboardPasteOptions.AsString)
				{
					ShapeClipboardObject o = (ShapeClipboardObject)obj.GetData(typeof(ShapeClipboardObject).FullName);
					shape = o.Shape;
					spread = sheetView.GetFirstOwnerSpread();
					activeShape = spread == null ? null : spread.ActiveWindowlessObject;
					// set cellRange to null and the paste will paste to the origin of the shape always
					cellRange = null;

					return;
				}

				// Each of these reads is guarded by a null check, so a later call keeps the value
				// read first.
				if (spreadChartClipboardInfo == null && obj.GetDataPresent(SpreadChartClipboardInfo.ClipboardFormat.Name))
					spreadChartClipboardInfo = SpreadChartClipboardInfo.GetFromClipboard();

				if (tableViewClipboardInfo == null && obj.GetDataPresent(typeof(TableViewClipboardInfo).FullName))
					tableViewClipboardInfo = (TableViewClipboardInfo)obj.GetData(typeof(TableViewClipboardInfo).FullName);

				// RowGroup
				if (clipRangeGroupInfos == null && obj.GetDataPresent(typeof(RangeGroupInfo[]).FullName) && pasteOption != ClipboardPasteOptions.AsString)
				{
					clipRangeGroupInfos = (RangeGroupInfo[])obj.GetData(typeof(RangeGroupInfo[]));
				}
			}
			catch (InvalidCastException) {
				// Marks the clipboard data as unreadable so that the cell-data read below is
				// skipped; the text path can still run.
				cellInfoError = true;
				clipCellInfo = null;
				clipColumnInfo = null;
				clipRowInfo = null;
				clipSheetCornerStyle = null;
				clipRangeGroupInfos = null;
				tableViewClipboardInfo = null;
				clipLegacyAction = null;
				legacyClipboardPasteCommand = null;
				cellStylePreset = null;
			}

			// The spread is taken from the owner of the first SpreadView, regardless of the one
			// set in the shape branch.
			spread = ((SpreadView)sheetView.SpreadViews[0]).Owner;

			if (spread != null && spread.ActiveWindowlessObject == null && !isChart)
			{
				// Goes on when cell data is present and no snapshot exists yet, or when plain text
				// is present.
				if ((obj.GetDataPresent(typeof(CellInfoRange).FullName) && cellInfo == null) || obj.GetDataPresent(DataFormats.Text)) {
					if (cellRange == null) {
						cellRange = sheetView.GetSelection(0);

						// Guard against cell range being empty
						if (cellRange == null) {
							cellRange = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
						}
					}

					if (!cellInfoError)
					{
						try {
							// All four values at -1 denote a whole-sheet selection; only then is
							// preview row information read.
							if (cellRange != null && cellRange.Row == -1 && cellRange.Column == -1 && cellRange.RowCount == -1 && cellRange.ColumnCount == -1) {
								if (this.pasteOption == ClipboardPasteOptions.All || this.pasteOption == ClipboardPasteOptions.Formatting) {
									if (previewRowInfo == null && obj.GetDataPresent(typeof(PreviewRowInfo)))
										previewRowInfo = (PreviewRowInfo)obj.GetData(typeof(PreviewRowInfo));

								}
							}

							if (obj.GetDataPresent(typeof(CellInfoRange).FullName) && pasteOption != ClipboardPasteOptions.AsString) {
								clipCellInfo = (CellInfoRange)obj.GetData(typeof(CellInfoRange).FullName);
								if (obj.GetDataPresent(typeof(ColumnClipInfoRange).FullName)) {
									clipColumnInfo = (ColumnClipInfoRange)obj.GetData(typeof(ColumnClipInfoRange).FullName);
								}
								if (obj.GetDataPresent(typeof(RowClipInfoRange).FullName)) {
									clipRowInfo = (RowClipInfoRange)obj.GetData(typeof(RowClipInfoRange).FullName);
								}
								if (obj.GetDataPresent(typeof(ColumnSortClipInfo).FullName))
								{
									clipLegacyAction = (ColumnSortClipInfo)obj.GetData(typeof(ColumnSortClipInfo).FullName);
								}

								// When not filling, the range keeps its origin but takes the
								// clipboard's size. For example, a 5x5 selection at (3,2) with a
								// 2x3 clipboard block becomes (3,2,2,3).
								if (clipCellInfo != null && (!pasteToFill || clipCellInfo.RowCount > 1 || clipCellInfo.ColumnCount > 1)) {
									cellRange = new CellRange(cellRange.Row, cellRange.Column, clipCellInfo.RowCount, clipCellInfo.ColumnCount);
								}
								else if (pasteToFill && clipCellInfo != null && clipCellInfo.RowCount == 1 && clipCellInfo.ColumnCount == 1)
								{
									// When filling, a multi-cell selection is rounded up to whole
									// multiples of the clipboard cell's span. For example, 5
									// selected rows with RowSpan 2 gives (5/2 + 1) * 2 = 6 rows; a
									// single-cell selection is left as it is.
									int cRow = cellRange.Row;
									int cColumn = cellRange.Column;
									int cRowCount = cellRange.RowCount;
									int cColumnCount = cellRange.ColumnCount;
									if (cRowCount != 1 || cColumnCount != 1)
									{
										int paddingRow = clipCellInfo[0, 0].RowSpan;
										int paddingColumn = clipCellInfo[0, 0].ColumnSpan;
										cRowCount = (cRowCount / paddingRow + (((cRowCount % paddingRow) != 0) ? 1 : 0)) * paddingRow;
										cColumnCount = (cColumnCount / paddingColumn + (((cColumnCount % paddingColumn) != 0) ? 1 : 0)) * paddingColumn;
									}
									cellRange = new CellRange(cRow, cColumn, cRowCount, cColumnCount);
								}
							}
								
							if (pasteOption != ClipboardPasteOptions.AsString && obj.GetDataPresent(typeof(StyleInfo).FullName)) {
								clipSheetCornerStyle = (StyleInfo)obj.GetData(typeof(StyleInfo).FullName);
							}
						}
						catch (InvalidCastException)
						{
							clipCellInfo = null;
							clipColumnInfo = null;
							clipRowInfo = null;
							clipSheetCornerStyle = null;
							clipRangeGroupInfos = null;
							clipLegacyAction = null;
							legacyClipboardPasteCommand = null;
							cellStylePreset = null;
						}
					}

					// Falls back to text when no cell data was read or the option asks for a
					// string paste.
					if (clipCellInfo == null || this.pasteOption == ClipboardPasteOptions.AsString || this.pasteOption == ClipboardPasteOptions.AsStringSkipHidden)
					{
						int rCount = 1, colCount = 1;

						// Takes the first text format present, in this order: StringFormat,
						// UnicodeText, OemText, Text.
						if (obj.GetDataPresent(DataFormats.StringFormat))
							clipText = (String)obj.GetData(DataFormats.StringFormat);

						else if (obj.GetDataPresent(DataFormats.UnicodeText))
							clipText = (String)obj.GetData(DataFormats.UnicodeText);

						else if (obj.GetDataPresent(DataFormats.OemText))
							clipText = (String)obj.GetData(DataFormats.OemText);

						else if (obj.GetDataPresent(DataFormats.Text))
							clipText = (String)obj.GetData(DataFormats.Text);

						if (clipText != null)
						{
							// rCount and colCount start at 1 and are updated by reference from the
							// clipboard text.
							sheetView.PrepareClipboardText(this.pasteOption, clipText, ref rCount, ref colCount);

							// The range is resized to the text block unless a single text value is
							// being filled across the selection.
							bool hasFullyPaste = !pasteToFill || rCount > 1 || colCount > 1;
							if (hasFullyPaste) {
								int skipRow = 0;
								int skipCol = 0;
								// When skipping hidden rows and columns, the span grows by one for
								// each hidden or zero-size line inside it. Example: start row 10,
								// 3 text rows, row 11 hidden: the loop bound grows from 13 to 14,
								// rows 10 to 13 are scanned, and rCount becomes 4.
								if (this.pasteOption == ClipboardPasteOptions.AsStringSkipHidden) {
									int count = sheetView.RowCount;
									int count2 = sheetView.ColumnCount;
									if (cellRange.Row > -1) {
										for (int r = cellRange.Row; r < cellRange.Row + rCount + skipRow && r < count; r++) {
											if ((!sheetView.GetRowVisible(r)) || sheetView.GetRowHeight(r) == 0) {
												skipRow++;
											}
										}
									}
									if (cellRange.Column > -1) {
										for (int c = cellRange.Column; c < cellRange.Column + colCount + skipCol && c < count2; c++) {
											if ((!sheetView.GetColumnVisible(c)) || sheetView.GetColumnWidth(c) == 0) {
												skipCol++;
											}
										}
									}
								}
								rCount += skipRow;
								colCount += skipCol;
								cellRange = new CellRange(cellRange.Row, cellRange.Column, rCount, colCount);
							}
							// Captures the current contents of the resized range as text before
							// the paste; RevertPaste puts this text back into its DataObject.
							DataObject dataObj2 = sheetView.GetClipDataObject(false, cellRange, this.pasteOption == ClipboardPasteOptions.AsStringSkipHidden ? ClipboardCopyOptions.AsStringSkipHidden : ClipboardCopyOptions.AsString);
							if (dataObj2.GetDataPresent(DataFormats.StringFormat))
								this.text = (string)dataObj2.GetData(DataFormats.StringFormat);
							else if (dataObj2.GetDataPresent(DataFormats.UnicodeText))
								this.text = (string)dataObj2.GetData(DataFormats.UnicodeText);
							else if (dataObj2.GetDataPresent(DataFormats.OemText))
								this.text = (string)dataObj2.GetData(DataFormats.OemText);
							else if (dataObj2.GetDataPresent(DataFormats.Text))
								this.text = (string)dataObj2.GetData(DataFormats.Text);
							sheetView.PrepareClipboardText(this.pasteOption, this.text, ref rCount, ref colCount);

						}
					}
				}
			}

			// A cell style preset is read only for fill pastes with formatting, and only under the
			// same conditions that allow the legacy paste command.
			if (spread != null && cellRange != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 && !sheetView.Models.IsAnyColumnViewIndexSet() && !sheetView.Models.IsAnyRowViewIndexSet()) {
				if (this.pasteOption == ClipboardPasteOptions.All || this.pasteOption == ClipboardPasteOptions.Formatting) {
					if (PasteToFill && obj.GetDataPresent(typeof(MemoryStream).FullName)) {
						this.cellStylePreset = (MemoryStream)obj.GetData(typeof(MemoryStream).FullName);
					}
				}
			}
		}

		/// <summary>
		/// Runs the paste for the first time or again on redo and returns whether it succeeded.
		/// sender is expected to be a SpreadView; a failed cell paste is rolled back through
		/// RevertPaste.
		/// </summary>
		internal bool PerformPaste(object sender, bool isFirstTime, bool commandIsKeepUndo)
		{
			// A wait cursor is shown during the paste, and the earlier cursor is restored in the
			// outer finally.
			Cursor saveCursor = Cursor.Current;
			if (saveCursor != Cursors.WaitCursor)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
			try
			{
				SpreadView spreadViewb = sender as SpreadView;
				if (spreadViewb != null)
				{
					if (sheetView == null)
					{
						// With no recorded sheet, nothing happens unless the view handles the
						// clipboard automatically.
						if (!spreadViewb.AutoClipboardInternal)
						{
							return false;
						}
					}

					// The active workbook view is used in place of the sender.
					SpreadView activeView = spreadViewb.GetActiveWorkbook();
					if (spreadViewb != activeView)
						spreadViewb = activeView;

					if (sheetView == null)
						sheetView = spreadViewb.GetSheetView();

					if (sheetView == null || sheetView.IsChartsheet)
						return false;

					if (!isSetPasteToFill)
					{
						pasteToFill = spreadViewb.ClipboardPasteToFill;
					}

					// The clipboard is read only before undo state exists; later runs replay the
					// cached data.
					if (!undoStateSaved)
					{
						GetData();
					}

					RalraNo owner = spreadViewb.Owner;
					// The behavior value depends on whether the undo manager is replaying an
					// action. A true result from PasteClipboardWithBehavior cancels the paste, and
					// the method then reports failure.
					int state = spreadViewb.Owner.UndoManager.IsCommingFromUndoRedoAction ? 2 : 1;
					object target = shape == null ? (object)sheetView : sheetView.DrawingContainer;
					if (owner.PasteClipboardWithBehavior((ClipboardBehavior)state, target, cellRange))
					{
						return false;
					}
				}

				// Nothing is pasted unless SaveUndoState captured something to restore.
				if (this.SaveUndoState())
				{

					int row;
					int column;
					if (this.pasteOption == ClipboardPasteOptions.All || this.pasteOption == ClipboardPasteOptions.Shape)
					{
						if (shape != null)
						{
							// The shape is pasted when a windowless object is active or no cell
							// data was read.
							if ((spreadViewb.Owner != null && spreadViewb.Owner.ActiveWindowlessObject != null) || clipCellInfo == null)
							{
								SpreadWorksheet2 worksheet = sheetView.Worksheet;
								// Pasting is refused when the sheet is protected with objects
								// locked, unless the Protect legacy behavior is on.
								if ((worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && worksheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None && (worksheet.Locks & GrapeCity.Spreadsheet.WorksheetLocks.Objects) != 0)
								{
									return false;
								}

								Elements elements = sheetView.DrawingContainer.ContainedObjects;
								// If this exact instance is already on the sheet, for example on
								// redo, a clone is added instead; shape then refers to the clone,
								// so RevertPaste removes that element.
								if (elements.Contains(shape))
								{
									shape = (ElementWindowless)shape.Clone();
								}

								PSShape pastedShape = (PSShape)shape;
								pastedShape.ShapeLocator = null;

								// Each pasted shape is offset 5 units from the last one and wraps
								// to 0 when it would pass the container edge minus its margin. For
								// example, X 95 becomes 100; with width 30 in a 120-wide container
								// with no margin, 130 > 120 gives X 0.
								spreadViewb.ShapePastedX += 5;
								spreadViewb.ShapePastedY += 5;
								if (spreadViewb.ShapePastedX + pastedShape.Width > sheetView.DrawingContainer.Width - sheetView.DrawingContainer.MarginRight)
								{
									spreadViewb.ShapePastedX = 0;
								}
								if (spreadViewb.ShapePastedY + pastedShape.Height > sheetView.DrawingContainer.Height - sheetView.DrawingContainer.MarginBottom)
								{
									spreadViewb.ShapePastedY = 0;
								}
								pastedShape.Left = spreadViewb.ShapePastedX;
								pastedShape.Top = spreadViewb.ShapePastedY;
								sheetView.DrawingContainer.ContainedObjects.Add(shape);
								if (spreadViewb != null)
								{
									spreadViewb.Owner.ActiveWindowlessObject = shape;

									DataObject obj = new DataObject();
									spreadViewb.Owner.RaiseClipboardPasted(sheetView, ClipboardPasteOptions.All, null, obj);
								}


								return true;
							}
						}
					}

					// Enhanced shape paste: refused on a worksheet with no rows or columns, or
					// when objects are locked. commandIsKeepUndo selects Redo over Execute.
					if (this.pasteShapeCommand != null) {
						if (sheetView.IsWorksheet) {
							if ((sheetView.ColumnCount == 0) || (sheetView.RowCount == 0)) {
								return false;
							}
						}
						SpreadWorksheet2 worksheet = sheetView.Worksheet;
						if ((worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && worksheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None && (worksheet.Locks & GrapeCity.Spreadsheet.WorksheetLocks.Objects) != 0) {
							return false;
						}
						// The earlier flag value is restored in finally, even if the command
						// throws.
						bool o = spreadViewb.Owner.skipAccessibilityEventsDueToAlreadyBeingUpdated;
						try {
							spreadViewb.Owner.skipAccessibilityEventsDueToAlreadyBeingUpdated = true;
							if (commandIsKeepUndo) {
								return this.pasteShapeCommand.Redo((GrapeCity.Spreadsheet.Workbook)null).Success;
							}
							return this.pasteShapeCommand.Execute((GrapeCity.Spreadsheet.Workbook)null).Success;
						}
						finally {
							spreadViewb.Owner.skipAccessibilityEventsDueToAlreadyBeingUpdated = o;
							spreadViewb.UpdateFormulaTextBox(false);
						}
					}

					// If the target range is exactly one spanned cell, it collapses to that span's
					// anchor cell. For example, a span (2,3,2,2) equal to the range becomes
					// (2,3,1,1).
					CellRange tempCellRange = this.cellRange;
					if (tempCellRange != null && !sheetView.SpanModel.IsEmpty()) {
						row = Math.Max(0, tempCellRange.Row);
						column = Math.Max(0, tempCellRange.Column);
						CellRange range = sheetView.GetSpanCell(row, column);
						CellRange range2 = range;
						if (range != null && range2.Equals(tempCellRange)) {
							tempCellRange = new CellRange(row, column, 1, 1);
						}
					}

					// cr is only a fallback for moving the active cell; tempCellRange can still be
					// null when the paste runs.
					CellRange cr = tempCellRange;
					if (cr == null) {
						cr = sheetView.GetSelection(0);
						if (cr == null) {
							cr = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
						}
					}

					row = -1;
					column = -1;
					bool needRestoreActiveCell = false;
					// When not filling, moving the active cell to the paste origin raises
					// LeaveCell, and a cancel stops the paste. In the three selection modes only a
					// row change counts; in other modes a column change counts too. EnterCell is
					// raised afterwards in finally.
					if (!spreadViewb.ClipboardPasteToFill && cr != null) {
						bool b =
						   spreadViewb.OperationMode == OperationMode.ExtendedSelect || spreadViewb.OperationMode == OperationMode.MultiSelect || spreadViewb.OperationMode == OperationMode.SingleSelect;
						row = Math.Max(cr.Row, 0);
						column = Math.Max(cr.Column, 0);
						if (((!b && (sheetView.ActiveColumnIndex != column)) || (sheetView.ActiveRowIndex != row))) {
							needRestoreActiveCell = true;
							if (spreadViewb.Owner.RaiseLeaveCell(spreadViewb, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row, ref column)) {
								return false;
							}
						}
					}

					// The paste data is rebuilt from the cached fields, not from the live
					// clipboard.
					DataObject dataObj = new DataObject();
					if (this.spreadChartClipboardInfo != null) {
						// Chart data is included only when the sheet's objects are not locked, or
						// when the Protect legacy behavior is on.
						SpreadWorksheet2 worksheet = sheetView.Worksheet;
						if ((worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 ||
							worksheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.None ||
							(worksheet.Locks & GrapeCity.Spreadsheet.WorksheetLocks.Objects) == 0) {
							dataObj.SetData(SpreadChartClipboardInfo.ClipboardFormat.Name, false, this.spreadChartClipboardInfo);
						}
					}

					// Table data is left out when a legacy paste command exists.
					if (this.tableViewClipboardInfo != null && legacyClipboardPasteCommand == null)
						dataObj.SetData(typeof(TableViewClipboardInfo).FullName, tableViewClipboardInfo);
					if (this.previewRowInfo != null)
						dataObj.SetData(previewRowInfo);
					if (this.clipRangeGroupInfos != null)
						dataObj.SetData(this.clipRangeGroupInfos);
					if (this.clipCellInfo != null)
						dataObj.SetData(this.clipCellInfo);
					if (this.clipRowInfo != null)
						dataObj.SetData(this.clipRowInfo);
					if (this.clipColumnInfo != null)
						dataObj.SetData(this.clipColumnInfo);
					if (this.clipSheetCornerStyle != null)
						dataObj.SetData(typeof(StyleInfo).FullName, this.clipSheetCornerStyle);
					if (this.clipText != null)
						dataObj.SetData(DataFormats.Text, this.clipText);

					if (clipLegacyAction != null)
						dataObj.SetData(typeof(ColumnSortClipInfo).FullName, clipLegacyAction);

					// The active cell and the selection are moved onto the target before pasting,
					// so the paste lands there.
					if (tempCellRange != null) {
						if (sheetView.ActiveRowIndex != Math.Max(tempCellRange.Row, 0) || sheetView.ActiveColumnIndex != Math.Max(tempCellRange.Column, 0)) {
							sheetView.SetActiveCell(Math.Max(tempCellRange.Row, 0), Math.Max(tempCellRange.Column, 0));
						}
						if (spreadViewb == null || (((spreadViewb.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells))) {
							sheetView.SelectionModel.SetSelection(tempCellRange.Row, tempCellRange.Column, tempCellRange.RowCount, tempCellRange.ColumnCount);
						}
					}
					sheetView.CanUpdateRowCount = true;

					bool optionChanged = false;
					// The view's fill setting is switched to this action's value for the paste and
					// switched back after it.
					if (spreadViewb != null && spreadViewb.ClipboardPasteToFill != pasteToFill) {
						optionChanged = true;
						spreadViewb.ClipboardPasteToFill = pasteToFill;
					}

					if (spreadViewb != null && spreadViewb.Sheets.Contains(sheetView) && spreadViewb.GetSheetView() != sheetView) {
						spreadViewb.ActiveSheetIndex = spreadViewb.Sheets.IndexOf(sheetView);
					}

					bool goodPaste = true;
					bool outOfSpace = false;
					Exception pasteex = null;
					try {
						// The clipboard-operation flag is set only for multi-column ranges and is
						// cleared in finally either way.
						if (tempCellRange != null && tempCellRange.ColumnCount > 1) {
							sheetView.Worksheet.performingClipboardOperation = true;
						}

						// Makes paste errors propagate to the catch blocks below; reset in
						// finally.
						sheetView.rethrowClipboardErrors = true;
						if (tempCellRange != null) {
							// Snapshots the data validations in the target range so that
							// RevertPaste can restore them.
							SheetView.CaptureDataValidations(sheetView, ref wholeRangeLayout, new List<CellRange>() { new CellRange(tempCellRange.Row, tempCellRange.Column, tempCellRange.RowCount, tempCellRange.ColumnCount) });
						}
						// The legacy command is passed only for a non-fill paste whose command was
						// built with a preset from the clipboard.
						sheetView.PasteClipboardData(this.pasteOption, dataObj, tempCellRange, row, column, true, PasteToFill || !isLegacyActionCommand ? null : this.legacyClipboardPasteCommand, this.cellStylePreset, out outOfSpace, false, false, 0);

						if (tempCellRange != null) {
							((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).UpdateFilter(tempCellRange.Row, tempCellRange.Column, tempCellRange.Row2, tempCellRange.Column2);
						}

						if (outOfSpace) {
							goodPaste = false;
						}
					}
					catch (SpreadException exp) {
						// A SpreadException is treated as running out of space, which makes
						// RevertPaste skip pasting the old cells back.
						outOfSpace = true;
						goodPaste = false;
						pasteex = exp;
					}
					catch (Exception exp1) {
						goodPaste = false;
						pasteex = exp1;
					}
					finally {
						// Rows are auto-fitted only after a good paste, on a sheet with rows, and
						// with the AutoRowHeight legacy behavior off.
						if (goodPaste && tempCellRange != null) {
							RalraNo owner = spreadViewb.Owner;
							bool hasAnyRowHeightOption = sheetView.RowCount > 0 && ((owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0);
							if (hasAnyRowHeightOption)
							{
								sheetView.Worksheet.AutoFitRow(tempCellRange.Row, tempCellRange.Column, tempCellRange.Row2, tempCellRange.Column2, false, false);
							}
						}
						// finish performingClipboardOperation:
						sheetView.Worksheet.performingClipboardOperation = false;

						// Pairs the EnterCell event with the LeaveCell event raised before the
						// paste.
						if (needRestoreActiveCell) {
							RalraNo owner = sheetView.GetFirstOwnerSpread();
							owner.RaiseEnterCell(owner.ActiveView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
						}
						sheetView.rethrowClipboardErrors = false;

						if (spreadViewb != null && !sheetView.SuppressPastedEvent) {
							spreadViewb.Owner.RaiseClipboardPasted(sheetView, pasteOption, tempCellRange, dataObj);
						}
					}

					if (optionChanged) {
						spreadViewb.ClipboardPasteToFill = !pasteToFill;
					}

					if (!spreadViewb.ScrollBarShowMax) {
						spreadViewb.UpdateHorizontalScrollBars(false);
						spreadViewb.UpdateVerticalScrollBars(false);
					}

					// For a data-bound sheet, each pasted row is committed; any exception marks
					// the whole paste as failed.
					if (sheetView.DataSource != null && spreadViewb != null && tempCellRange != null) {
						try {
							for (int i = tempCellRange.Row; i < tempCellRange.Row + tempCellRange.RowCount; i++) {
								spreadViewb.CommitRowData(sheetView, i, true);
							}
						}
						catch {
							goodPaste = false;
						}
					}

					if (!goodPaste) {
						// On failure the paste is rolled back. When out of space, RevertPaste
						// restores the header counts, selection and layout but not the cell
						// contents.
						RevertPaste(sender, outOfSpace);
						if (spreadViewb != null) {
							spreadViewb.Owner.RaiseErrorWithDefaults(spreadViewb, false, default(EditError), tempCellRange.Row, tempCellRange.Column, "Clipboard paste failed.", pasteex, false);
						}
					}
					return goodPaste;
				}
				return false;
			}
			finally
			{
				Cursor.Current = saveCursor;
			}
		}

		/// <summary>
		/// Runs the paste as a first-time run that is not a kept-undo replay.
		/// </summary>
		public override bool PerformUndoAction(object sender)
		{
			return PerformPaste(sender, true, false);
		}

		/// <summary>
		/// Maps the bool result of PerformPaste to CommandResult.Succeed or CommandResult.Failed.
		/// </summary>
		internal override GrapeCity.Spreadsheet.Commands.CommandResult ExecuteUndo(object sender, bool isFirstTime, bool commandIsKeepUndo)
		{
			bool result =  this.PerformPaste(sender, isFirstTime, commandIsKeepUndo);

			return result ? GrapeCity.Spreadsheet.Commands.CommandResult.Succeed : GrapeCity.Spreadsheet.Commands.CommandResult.Failed;
		}

		public override bool Undo(object sender) {
			// A full undo always pastes the saved cells back.
			return RevertPaste(sender, false);
		}

		/// <summary>
		/// Undoes the paste by the first branch that matches: pasted shape, shape command, charts
		/// with no cell range, then cell snapshot; otherwise returns false. commandIsKeep true
		/// skips re-pasting cell contents and the restores that follow it.
		/// </summary>
		internal bool RevertPaste(object sender, bool commandIsKeep) {
			SpreadView spreadv = sender as SpreadView;
			
			if (shape != null && sheetView != null) {
				Elements elements = sheetView.DrawingContainer.ContainedObjects;
				// After removal, the earlier active object is reselected if still present;
				// otherwise the element before the removed one is chosen, wrapping to the last.
				// For example, removing index 0 of 3 selects elements[1], the last of the two
				// left.
				int shapeIndex = elements.IndexOf(shape);
				bool containness = shapeIndex >= 0;
				if (containness) {
					RalraNo spread = (RalraNo)shape.Parent;
					elements.Remove(shape);
					if (activeShape != null && elements.IndexOf(activeShape) >= 0) {
						spread.ActiveWindowlessObject = activeShape;
					}
					else if (elements.Count != 0) {
						spread.ActiveWindowlessObject = (ElementWindowless)(shapeIndex == 0 ? elements[elements.Count - 1] : elements[shapeIndex - 1]);
					}
					else
						spread.ActiveWindowlessObject = null;
				}
				return containness;
			}
			else if (this.pasteShapeCommand != null) {
				return this.pasteShapeCommand.Undo(true).Success;
			}
			else if (cellRange == null && spreadChartClipboardInfo != null) {
				return spreadv.Owner.RemoveClipboardCharts(sheetView, spreadChartClipboardInfo);
			}
			else if (cellRange.IsValidRange(sheetView, false) && cellInfo != null) {
				DataObject dataObj = new DataObject();
				if (!commandIsKeep)
					cellInfo.ClipboardBehavior |= ClipboardBehavior.Undo;
				dataObj.SetData(cellInfo);
				if (this.columnHeaderRowCount >= 0 && sheetView.ColumnHeader.RowCount != this.columnHeaderRowCount)
					sheetView.ColumnHeader.RowCount = columnHeaderRowCount;
				if (this.rowHeaderColumnCount >= 0 && sheetView.RowHeader.ColumnCount != this.rowHeaderColumnCount)
					sheetView.RowHeader.ColumnCount = this.rowHeaderColumnCount;
				if (this.columnFooterRowCount >= 0 && sheetView.ColumnFooter.RowCount != this.columnFooterRowCount)
					sheetView.ColumnFooter.RowCount = this.columnFooterRowCount;
				if (text != null)
					dataObj.SetData(text);
				if (columnInfo != null)
					dataObj.SetData(this.columnInfo);
				if (rowInfo != null)
					dataObj.SetData(this.rowInfo);

				if (sheetCornerStyle != null)
					dataObj.SetData(typeof(StyleInfo).FullName, this.sheetCornerStyle);

				// gets the row/column group
				dataObj.SetData(new RangeGroupInfo[] { rowRangeGroupInfo, columnRangeGroupInfo });

				if (this.legacyAction != null)
					dataObj.SetData(typeof(ColumnSortClipInfo).FullName, legacyAction);
				
				if (this.spreadChartClipboardInfo != null) {
					spreadv.Owner.RemoveChartShapes(sheetView, spreadChartClipboardInfo);
				}

				// The active cell, the selection and the active sheet are moved back to the target
				// before restoring.
				if (sheetView.ActiveRowIndex != Math.Max(cellRange.Row, 0) || sheetView.ActiveColumnIndex != Math.Max(cellRange.Column, 0)) {
					sheetView.SetActiveCell(Math.Max(cellRange.Row, 0), Math.Max(cellRange.Column, 0));
				}
				if (spreadv == null || (((spreadv.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)))
					sheetView.SelectionModel.SetSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);

				if (spreadv != null && spreadv.Sheets.Contains(sheetView) && spreadv.GetSheetView() != sheetView) {
					spreadv.ActiveSheetIndex = spreadv.Sheets.IndexOf(sheetView);
				}
				if (this.originalTableClipboardInfo != null) {
					dataObj.SetData(typeof(TableViewClipboardInfo).FullName, this.originalTableClipboardInfo);
				}
				if (!commandIsKeep) {
					bool outOfSpace;
					// The same legacy command instance that saved state in SaveUndoState is handed
					// to the restore paste.
					sheetView.PasteClipboardData(this.pasteOption, dataObj, cellRange, -1, -1, true, this.legacyClipboardPasteCommand, null, out outOfSpace, true, false, 0);
					cellInfo.ClipboardBehavior &= ~ClipboardBehavior.Undo;

					// Validations, table column names, dependent formulas and row heights are
					// restored only after the cell contents.
					SheetView.RestoreDataValidations(this.wholeRangeLayout);

					if (tableCache != null) {
						foreach (KeyValuePair<string, object> item in tableCache) {
							TableView tv = sheetView.GetTable(item.Key);
							if (tv != null)
							{
								tv.RestoreColumnNames(item.Value);
							}
						}
					}
					FormulaSnapshot.ApplyToSpread(spreadv.Owner, this.placedOnTable, null);
					if (this.autoHeights != null)
						((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).SetAutoHeights(this.autoHeights, cellRange.Row);
				}

				// Layouts are reset on every path through this branch, including a kept-undo
				// revert.
				spreadv.ResetAllLayouts(false);
				
				return true;
			}
			return false;
		}

		public override string ToString() {
			// Returns the localized text for the paste action.
			return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Paste", null);
		}

		/// <summary>
		/// Builds the legacy paste command once and caches it. The preset read here goes only to
		/// the command and leaves the cellStylePreset field unchanged. Example: a whole-column
		/// selection with Row -1 adds the row and column manipulation options, and the base options
		/// are always added.
		/// </summary>
		internal LegacyClipboardPasteCommand GetLegacyPasteCommand() {
			if (legacyClipboardPasteCommand == null) {
				IDataObject obj = Clipboard.GetDataObject();
				MemoryStream cellStylePreset = null;
				if (obj.GetDataPresent(typeof(MemoryStream).FullName)) {
					isLegacyActionCommand = true;
					cellStylePreset = (MemoryStream)obj.GetData(typeof(MemoryStream).FullName);
				}

				GrapeCity.Spreadsheet.ManipulationOptions options = pasteOption == ClipboardPasteOptions.Formatting ? FormattingManipulationOptions : AllManipulationOptions;
				if (cellRange.Row == -1 || cellRange.Column == -1) { options |= SheetView.RowColumnManipulationOptions; }
				options |= SheetView.BaseManipulationOptions;
				legacyClipboardPasteCommand =
					new LegacyClipboardPasteCommand((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet, cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, options, cellStylePreset);
			}
			return legacyClipboardPasteCommand;
		}
	}
}
