/*
 * Decides per cell whether secondary and edit buttons may be drawn, and turns the OperationMode
 * and focus into flags for the selection block, select mode and fill handle. It also paints one
 * pane of the sheet and its overlays. PaintSheetRegion collects the pane's row, column, span and
 * rotation caches, stores them on the CellPaintingContext and passes them to PaintSheet.
 * PaintClippedSection later reads those stored caches back, saves the GDI+ or PDF state, clips to
 * the pane's area and calls PaintCells with the BorderPainter chosen by PaintSheetSection. When
 * printing, that area comes from PrintInfo layout data; on screen, it comes from viewport
 * geometry. PaintTableBordersAndFilters and PaintDragFillButton draw on top of the cells: table
 * resize handles, table and auto-filter dropdown buttons, and the drag-fill button image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Security;
using System.Windows.Forms;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet;
using System.Security.Permissions;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// A component that is used with the RalraNo control to display information stored in a SheetView object.
	/// </summary>
	public partial class SpreadView : global::IFormulaContext, ISerializable, IDisposable
	{
		/// <summary>
		/// Resolves the current sheet view and defers to CanDrawSecondaryButton, so a missing view
		/// yields false.
		/// </summary>
		internal bool IsSecondaryButtonCell(int row, int column)
		{
			SheetView view = this.GetSheetView();
			return this.CanDrawSecondaryButton(view, row, column);
		}

		internal bool CanDrawSecondaryButton(SheetView sheet, int row, int column)
		{
			if (sheet == null)
			{
				return false;
			}
			// Hides the button only when ButtonDrawMode2 is set, lacks AlwaysSecondaryButton, and
			// each of CurrentCell, CurrentColumn and CurrentRow is either unset or not matched by
			// this cell. A mode of None shows buttons everywhere. Example: with only CurrentRow
			// set and active row 5, cell (5,3) makes the row clause fail and returns true, while
			// cell (6,3) satisfies every clause and returns false.
			if (this.ButtonDrawMode2 != ButtonDrawModes.None && (this.ButtonDrawMode2 & ButtonDrawModes.AlwaysSecondaryButton) == ButtonDrawModes.None && ((this.ButtonDrawMode2 & ButtonDrawModes.CurrentCell) == ButtonDrawModes.None || row != sheet.ActiveRowIndex || column != sheet.ActiveColumnIndex) && ((this.ButtonDrawMode2 & ButtonDrawModes.CurrentColumn) == ButtonDrawModes.None || column != sheet.ActiveColumnIndex) && ((this.ButtonDrawMode2 & ButtonDrawModes.CurrentRow) == ButtonDrawModes.None || row != sheet.ActiveRowIndex))
			{
				return false;
			}
			return true;
		}

		internal bool IsEditButtonCell(int row, int column)
		{
			SheetView view = this.GetSheetView();
			return this.CanDrawEditButton(view, row, column);
		}

		internal bool CanDrawEditButton(SheetView sheet, int row, int column)
		{
			if (sheet == null)
			{
				return false;
			}
			// Same test as CanDrawSecondaryButton, except that the flag forcing buttons on every
			// cell is AlwaysEditButtons.
			if (this.ButtonDrawMode2 != ButtonDrawModes.None && (this.ButtonDrawMode2 & ButtonDrawModes.AlwaysEditButtons) == ButtonDrawModes.None && ((this.ButtonDrawMode2 & ButtonDrawModes.CurrentCell) == ButtonDrawModes.None || row != sheet.ActiveRowIndex || column != sheet.ActiveColumnIndex) && ((this.ButtonDrawMode2 & ButtonDrawModes.CurrentColumn) == ButtonDrawModes.None || column != sheet.ActiveColumnIndex) && ((this.ButtonDrawMode2 & ButtonDrawModes.CurrentRow) == ButtonDrawModes.None || row != sheet.ActiveRowIndex))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// True only for SingleSelect, MultiSelect and ExtendedSelect, and false when there is no
		/// sheet view or the view is in DesignMode.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		protected bool IsListSelection()
		{
			SheetView view = this.GetSheetView();
			if (view == null)
			{
				return false;
			}
			OperationMode operationMode = this.OperationMode;
			if (view.DesignMode)
			{
				return false;
			}
			return (((operationMode == OperationMode.SingleSelect) || (operationMode == OperationMode.MultiSelect)) || (operationMode == OperationMode.ExtendedSelect));
		}

		/// <summary>
		/// Decides whether the selection block is shown. With no active windowless object and
		/// IsSheetViewMissing() true, Normal and RowMode show it when RetainSelectionBlock is set
		/// or the owner contains focus, and every other mode hides it. An active DataValidationNote
		/// always counts as showing it; any other windowless object hides it.
		/// </summary>
		private bool HasVisibleSelectionBlock()
		{
			if (this.Owner.ActiveWindowlessObject == null && this.IsSheetViewMissing())
			{
				switch (this.OperationMode)
				{
					case OperationMode.Normal:
						return (this.RetainSelectionBlock || this.Owner.ContainsFocus);

					case OperationMode.ReadOnly:
						return false;

					case OperationMode.RowMode:
						return (this.RetainSelectionBlock || this.Owner.ContainsFocus);

					case OperationMode.SingleSelect:
						return false;

					case OperationMode.MultiSelect:
						return false;

					case OperationMode.ExtendedSelect:
						return false;
				}
			}
			else if (this.Owner.ActiveWindowlessObject is DataValidationNote)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for the three list-selection modes whenever no windowless object is active. Unlike
		/// IsSelectModeFocused, it ignores focus and IsSheetViewMissing.
		/// </summary>
		private bool IsSelectModeActive()
		{
			if (this.Owner.ActiveWindowlessObject == null)
			{
				switch (this.OperationMode)
				{
					case OperationMode.Normal:
						return false;

					case OperationMode.ReadOnly:
						return false;

					case OperationMode.RowMode:
						return false;

					case OperationMode.SingleSelect:
						return true;

					case OperationMode.MultiSelect:
						return true;

					case OperationMode.ExtendedSelect:
						return true;

				}
			}
			return false;
		}

		/// <summary>
		/// Like IsSelectModeActive, but the list-selection modes report true only while the owner
		/// contains focus, and only when IsSheetViewMissing() also holds.
		/// </summary>
		private bool IsSelectModeFocused()
		{
			if (this.Owner.ActiveWindowlessObject == null && this.IsSheetViewMissing())
			{
				switch (this.OperationMode)
				{
					case OperationMode.Normal:
						return false;

					case OperationMode.ReadOnly:
						return false;

					case OperationMode.RowMode:
						return false;

					case OperationMode.SingleSelect:
						return this.Owner.ContainsFocus;

					case OperationMode.MultiSelect:
						return this.Owner.ContainsFocus;

					case OperationMode.ExtendedSelect:
						return this.Owner.ContainsFocus;
				}
			}
			return false;
		}

		/// <summary>
		/// A showing modeless form blocks drag fill first. Otherwise drag fill follows owner focus,
		/// and an active DataValidationNote allows it regardless of focus.
		/// </summary>
		private bool IsDragFillAllowed()
		{
			if (this.IsModelessFormShowing)
			{
				return false;
			}
			if (this.Owner.ActiveWindowlessObject == null)
			{
				return this.Owner.ContainsFocus;
			}
			else if (this.Owner.ActiveWindowlessObject is DataValidationNote)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The fill handle is hidden when HasSheetView() is true, when the workbook has no active
		/// sheet, or when drawing objects are selected on that sheet. After that it uses the same
		/// focus and RetainSelectionBlock rule as the selection block.
		/// </summary>
		private bool IsFillHandleVisible()
		{
			if (this.HasSheetView())
			{
				return false;
			}
			Worksheet worksheet = ((Workbook)this.Owner.Workbook).ActiveSheet;
			if (worksheet == null || worksheet.Drawing.ContainsSelectedDrawingObjects)
			{
				return false;
			}
			if (this.Owner.ActiveWindowlessObject == null)
			{
				return (this.RetainSelectionBlock || this.Owner.ContainsFocus);
			}
			else if (this.Owner.ActiveWindowlessObject is DataValidationNote)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Paints the drag-fill button for the active fill region into the pane named by
		/// paintArgs.firstRowOffset and firstColumnOffset. First it records in
		/// dragFillButtonIntersects whether the button's bounds touch this pane's widened clip.
		/// Then it draws the image only if every paint condition holds.
		/// </summary>
		private void PaintDragFillButton(CellPaintingContext paintArgs)
		{
			Graphics graphics = paintArgs.Graphics;
			FillRegion curCell = this.GetActiveDragFillState();
			RalraNo owner = this.Owner;
			int row = paintArgs.firstRowOffset;
			int column = paintArgs.firstColumnOffset;
			SheetView sheetView = paintArgs.sheetView;
			GridLine verticalGridLine = sheetView.VerticalGridLine;
			GridLine horizontalGridLine = sheetView.HorizontalGridLine;
			GridLayout cell = this.GetRowHeaderPane(true);
			int gridTop = 0;
			int gridRight = 0;
			int gridLeft = 0;
			int gridBottom = 0;
			this.GetGridLineSizes(sheetView, verticalGridLine, horizontalGridLine, out gridLeft, out gridTop, out gridRight, out gridBottom);
			int extraRight = 0;
			int extraLeft = 0;
			int extraBottom = 0;
			this.GetCollapsedBorderSizes(gridTop, gridRight, gridBottom, out extraRight, out extraLeft, out extraBottom);
			Rectangle cellRect = new Rectangle(cell.GetRowStart(column), cell.GetColumnStart(row), cell.GetRowSize(column), cell.GetColumnSize(row));
			Rectangle rectangle = Rectangle.Truncate(graphics.ClipBounds);
			// Widens the clip by the collapsed border sizes so a button straddling the pane edge
			// still counts. Example: clip X=100, W=200 with extraLeft=1 and extraRight=2 gives
			// X=99, W=203.
			Rectangle rectangle3 = new Rectangle(rectangle.X - extraLeft, rectangle.Y, (rectangle.Width + extraRight) + extraLeft, rectangle.Height + extraBottom);
			if ((this.IsFillDragActive && this.UndoEnabled) && ((!this.skipEditorCleanup && (curCell != null)) && object.ReferenceEquals(curCell.Sheet, this.GetSheetView())))
			{
				// Tests the pane whose row matches the region's Sequence and whose column matches
				// its Group. A Sequence or Group of -1 instead selects the first row or first
				// column pane.
				if (((row == curCell.Sequence) && (column == curCell.Group)) || (((curCell.Sequence == -1) && (row == 0)) || ((curCell.Group == -1) && (column == 0))))
				{
					Rectangle rectangle4 = this.GetDragFillBounds(curCell, true);
					if (rectangle3.IntersectsWith(rectangle4))
					{
						this.dragFillButtonIntersects = true;
					}
				}
			}
			// Drawing also needs drag fill to be allowed, skipEditorCleanup to be clear, and no
			// filter applied on the region's sheet; curCell is null-checked before its Sheet is
			// read.
			if(this.IsDragFillAllowed() && !this.skipEditorCleanup && ((curCell != null) && this.dragFillButtonIntersects) && !curCell.Sheet.IsAnyFilterApplied)
			{
				Bitmap image = null;
				// A dirty region uses the active image and a clean one uses the normal image. Each
				// is loaded at OwnerScaleDimension on first use and kept in CommandFactory or
				// normalDragFillButtonImage for later paints.
				if (curCell.IsDirty)
				{
					if (this.CommandFactory == null)
					{
						CommandFactory = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.DragFillButton_Active.png", OwnerScaleDimension);
					}
					image = this.CommandFactory;
				}
				else
				{
					if (normalDragFillButtonImage == null)
					{
						normalDragFillButtonImage = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.DragFillButton_Normal.png", OwnerScaleDimension);
					}
					image = normalDragFillButtonImage;
				}
				// Bounds are requested with the same IsDirty value that picked the image, so the
				// position matches the image drawn.
				Rectangle dragFillRect = this.GetDragFillBounds(curCell, curCell.IsDirty);
				graphics.DrawImage(image, dragFillRect.X, dragFillRect.Y);
			}
			// Cleared on every call so the intersection result of one pane never carries over to
			// the next.
			this.dragFillButtonIntersects = false;
		}

		/// <summary>
		/// Paints a sheet into the caller's bounds using caller-supplied caches. It passes false
		/// for the first flag, zero pane indices, no header layout or row cells, no selection,
		/// focus or fill-handle flags, zero pane counts and the control's own VisualStyles. Note
		/// that paintOption and the constant true sit in the opposite order from the PaintSheet
		/// call in PaintSheetRegion.
		/// </summary>
		internal void PaintSheetContent(CellPaintingContext paintArgs, Rectangle bounds, TextRotationCache rotationCache, SegmentList rowSegments, AxisBandList columnBands, SpanList2 spans, RalraNo spread, SheetView sheet, bool isRightToLeft, float zoomFactor, float scale, bool paintOption)
		{
            this.PaintSheet(false, paintArgs, 0, 0, rotationCache, null, null, rowSegments, columnBands, spans, bounds, sheet, isRightToLeft, spread, false, false, false, 0, 0, 0, 0, null, 0, spread.VisualStyles, zoomFactor, scale, paintOption, true);
		}

		/// <summary>
		/// Paints pane (row, column) of the current view and returns at once when there is no view.
		/// It gathers every cache PaintSheet needs and also leaves them on paintArgs.
		/// </summary>
		private void PaintSheetRegion(CellPaintingContext paintArgs, int row, int column, float zoomFactor, float scale, bool paintOption)
		{
			SheetView view = this.GetSheetView();
			if (view == null)
			{
				return;
			}
			GrapeCity.Native.WindowsGraphics windowsGraphics = paintArgs.nativeGraphics;
			Graphics graphics = paintArgs.Graphics;
			GridLayout cell = this.GetRowHeaderPane(true);
			SegmentList dataCol = this.GetRowPane(row, true);
			// Row cells are fetched only for a non-negative pane row; otherwise null is passed.
			SegmentList dataRow = (0 <= row) ? this.GetRowCell(row) : null;
			AxisBandList columnData = this.GetColumnPane(column, true);
			SpanList2 cellLayout = this.GetCellCache(row, column, true);
			// The diagonal-line cache is built only when the view enables diagonal lines and its
			// data model is not an IGroupSupport.
			TextRotationCache diagonalLine = (!view.EnableDiagonalLine || (view.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)) ? null : this.GetDiagonalLine(row);
			bool isActiveRow = this.IsRightToLeft();
			bool flag2 = this.HasVisibleSelectionBlock();
			bool flag3 = this.IsSelectModeFocused();
			bool flag4 = this.IsFillHandleVisible();
			int visualStyles = this.GetActiveRowPane();
			int visualStylesFlat = this.GetActiveColumnPane();
			int rowHeadLineColor = this.GetRowPaneCount();
			int flatRowHeaderGridlineColor = this.GetColumnPaneCount();
			AxisBandList cornerColumnData = null;
			// The first column pane also supplies the column pane at index -1, passed to
			// PaintSheet alongside the normal column data.
			if (column == 0)
			{
				cornerColumnData = this.GetColumnPane(-1, true);
			}
			int designModeFlags = this.GetFirstVisibleColumn();
			// These fields must be set before PaintSheet runs. PaintClippedSection and
			// PaintDragFillButton read the pane indices, row cache, column cache and merge state
			// back from paintArgs instead of recomputing them. Unknown marks the cell area rather
			// than a header.
			paintArgs.subType = WorksheetSubType.Unknown;
			paintArgs.firstRowOffset = row;
			paintArgs.firstColumnOffset = column;
            paintArgs.EnableDiagonalLine = view.EnableDiagonalLine;
            paintArgs.ZoomFactorIncludeDpi = zoomFactor;
			paintArgs.rowLayout = cell;
			paintArgs.rowCache = dataCol;
			paintArgs.columnCache = columnData;
			paintArgs.mergeState = cellLayout;
            
            this.PaintSheet(true, paintArgs, row, column, diagonalLine, cell, dataRow, dataCol, columnData, cellLayout,
                Rectangle.Empty, view, isActiveRow, this.spreadControl, flag2, flag3, flag4, visualStyles,
                visualStylesFlat, rowHeadLineColor, flatRowHeaderGridlineColor, cornerColumnData, designModeFlags, this.defaultVisualStyles, zoomFactor, scale, true, paintOption);
		}

		/// <summary>
		/// Draws table resize handles, table header dropdowns and sheet auto-filter buttons inside
		/// pane (row, column). The visible index box runs from the first to the last entry of the
		/// row pane and column pane lists, and nothing is drawn when either list is empty.
		/// </summary>
		private void PaintTableBordersAndFilters(Graphics graphics, int row, int column)
		{
			SheetView sheetView = this.GetSheetView();
			global::SpreadWorksheetAdapter worksheet = sheetView.Worksheet;
			Workbook workbook = worksheet.SpreadBook;
			SegmentList dataRow = this.GetRowPane(row, true);
			SegmentList dataCol = (0 <= row) ? this.GetRowCell(row) : null;
			AxisBandList columnData = this.GetColumnPane(column, true);
			SpanList2 cellLayout = this.GetCellCache(row, column, true);
			int minimumSize = Math.Max(2, (int)(this.spreadControl.ActiveSkin.hsb * this.ScaleDimensionX));
			if ((dataRow.Count > 0) && (columnData.Count > 0))
			{
				int firstRow = dataRow[0].Index;
				int firstColumn = columnData[0].Index;
				int lastRow = dataRow[dataRow.Count - 1].Index;
				int lastColumn = columnData[columnData.Count - 1].Index;
				// Only tables overlapping the visible index box are returned.
				GrapeCity.Spreadsheet.Table[] tArray = ((Worksheet)worksheet).Tables.Query(firstRow, firstColumn, lastRow, lastColumn, true);
				// flag is true when the Style legacy behavior is off and is handed to
				// StyleBridge.IsLocked. flag2 reflects the workbook's Protect legacy bit and
				// selects which rule decides dropdown editability below.
				bool flag = (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None;
				bool flag2 = (worksheet.SpreadBook.p_f & LegacyBehaviors.Protect) != 0;
				if (tArray.Length != 0)
				{
					IBorder border;
					CellSpan cell;
					for (int tableIndex = 0; tableIndex < tArray.Length; tableIndex++)
					{
						ViewBoundTable table = (ViewBoundTable)tArray[tableIndex];
                        GrapeCity.Spreadsheet.Reference reference = table.Range;
						int column2 = reference.Column2;
						int row2 = reference.Row2;
						int cellHeight = 0;
						int cellColumn = 0;
						int cellRow = 0;
						int cellWidth = 0;
						int cellY = 0;
						int cellX = 0;
						// The table's last visible row and column are found by stepping backward
						// from Row2 and Column2. A handle is drawn only when that corner lies both
						// inside the table and inside this pane.
						int lastVisibleRow = this.FindVisibleRowBackward(row2, false);
						int lastVisibleColumn = this.FindVisibleColumnBackward(column2, false, false);
						if ((((lastVisibleRow >= Math.Max(reference.Row, firstRow)) && (lastVisibleRow <= lastRow)) && (lastVisibleColumn >= Math.Max(reference.Column, firstColumn))) && (lastVisibleColumn <= lastColumn))
						{
                            // If the corner cell sits in a merged span, the span supplies the
                            // bounds; otherwise the row segment and column band do, and if either
                            // is missing the bounds stay zero.
                            cell = cellLayout.FindFirstSpan(row2, column2);
                            GrapeCity.Spreadsheet.LayoutManager layoutManager = worksheet.SpreadLayout;
							if (!layoutManager.GetRowAxisVisibility().IsFilled(reference.Row, row2) && !layoutManager.GetColumnAxisVisibility().IsFilled(reference.Column, column2))
							{
								if (cell != null)
								{
									this.ReadSpanBounds(ref cellRow, ref cellColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, cell);
								}
								else
								{
									SheetSegment dataRowDef = dataRow.FindSegment(lastVisibleRow);
									AxisBand dataColDef = columnData.FindByIndex(lastVisibleColumn);
									if ((dataRowDef != null) && (dataColDef != null))
									{
										this.ReadCellBounds(ref cellRow, ref cellColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, dataColDef, dataRowDef);
									}
								}
								// The border chosen here insets the cell rectangle: without
								// enhanced border collapse it comes from the cell's style format,
								// otherwise from the workbook's flat render border.
								if (!this.spreadControl.UsesEnhancedBorderCollapse())
								{
									StyleFormat format = sheetView.GetStyleFormat(cellRow, cellColumn);
									border = StyleBridge.GetBorderFromStyle(ref format, this.spreadControl.Workbook, false);
								}
								else
								{
									BorderSides side;
									BorderSides side2;
									GrapeCity.Spreadsheet.Border flatRenderBorder = workbook.Styles.GetFlatRenderBorder((Worksheet)worksheet, cellRow, cellColumn, out side2, out side, true);
									border = StyleBridge.GetBorder(ref flatRenderBorder, workbook, false, false);
								}
								Rectangle rect = this.GetCellBounds(sheetView, border, sheetView.VerticalGridLine, sheetView.HorizontalGridLine, cellX, cellY, cellWidth, cellHeight);
								// The resize handle requires ProtectionMode.Allow and a rectangle
								// with non-zero width and height.
								if ((((Worksheet)worksheet).ProtectionMode == ProtectionMode.Allow) && ((rect.Width != 0) && (rect.Height != 0)))
								{
									this.DrawResizeHandle(rect, graphics, row2, column2, row, column);
								}
							}
						}
						// Dropdowns go on the table's first row, and only when that row is not
						// above the pane's first row. Columns are clamped to the overlap: table
						// columns 2..8 in a pane showing 5..20 gives buttons for 5..8.
						if (table.ShowHeaders && table.ShowAutoFilterDropDown)
						{
							int headerRow = reference.Row;
							if (headerRow >= firstRow)
							{
								int startColumn = Math.Max(firstColumn, reference.Column);
								int endColumn = Math.Min(lastColumn, reference.Column2);
								for (int i = startColumn; i <= endColumn; i++)
								{
									cell = cellLayout.FindFirstSpan(headerRow, i);
									if (cell != null)
									{
										this.ReadSpanBounds(ref cellRow, ref cellColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, cell);
									}
									else
									{
										SheetSegment dataRowDef2 = dataRow.FindSegment(headerRow);
										AxisBand dataColDef2 = columnData.FindByIndex(i);
										if ((dataRowDef2 == null) || (dataColDef2 == null))
										{
											// Columns with no segment or band in the pane's caches
											// get no button.
											continue;
										}
										this.ReadCellBounds(ref cellRow, ref cellColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, dataColDef2, dataRowDef2);
									}
									if (!this.spreadControl.UsesEnhancedBorderCollapse())
									{
										StyleFormat format2 = sheetView.GetStyleFormat(cellRow, cellColumn);
										border = StyleBridge.GetBorderFromStyle(ref format2, this.spreadControl.Workbook, false);
									}
									else
									{
										BorderSides side3;
										BorderSides side4;
										GrapeCity.Spreadsheet.Border border4 = workbook.Styles.GetFlatRenderBorder((Worksheet)worksheet, cellRow, cellColumn, out side4, out side3, true);
										border = StyleBridge.GetBorder(ref border4, workbook, false, false);
									}
									Rectangle rectangle = this.GetCellBounds(sheetView, border, sheetView.VerticalGridLine, sheetView.HorizontalGridLine, cellX, cellY, cellWidth, cellHeight);
									CfExecutedResult renderStyle;
									workbook.Styles.GetRenderStyle((Worksheet)worksheet, cellRow, cellColumn, CellRenderOptions.None, out renderStyle);
									// With the Protect legacy bit, this value is the inverse of
									// sheetView.Protect; otherwise it is true when either
									// auto-filtering or sorting edits are allowed. The last
									// PaintFilterButton argument is true only when this value is
									// false and the cell's render style is locked.
									bool hideAutoFilterDropdown = flag2 ? !sheetView.Protect : (this.IsEditAllowed(worksheet, WorksheetLocks.AutoFiltering) || this.IsEditAllowed(worksheet, WorksheetLocks.Sorting));
									// Table dropdowns always pass FilterState.None and
									// SortState.None, plus the table's View.
									this.PaintFilterButton(graphics, row, column, FilterState.None, SortState.None, table.View, rectangle, cellRow, cellColumn, !hideAutoFilterDropdown && StyleBridge.IsLocked(ref renderStyle.Format, flag));
								}
							}
						}
					}
				}
				// The sheet-level auto-filter gets buttons on the first row of its range, only
				// when that row falls inside the pane's row range and has a segment in the cache.
				if (((Worksheet)sheetView.Worksheet).AutoFilter != null)
				{
					global::RangeAutoFilter autoFilter = (global::RangeAutoFilter)((Worksheet)sheetView.Worksheet).AutoFilter;
					bool hasMappedColumn = sheetView.HasMappedColumn;
					var range2 = autoFilter.Range;
					int filterRow = autoFilter.Range.Row;
					if ((filterRow >= firstRow) && (filterRow <= lastRow))
					{
						int filterStartColumn = Math.Max(firstColumn, range2.Column);
						int filterEndColumn = Math.Min(lastColumn, range2.Column2);
						SheetSegment cell2 = dataRow.FindSegment(filterRow);
						if (cell2 != null)
						{
							for (int j = filterStartColumn; j <= filterEndColumn; j++)
							{
								AxisBand columnDef = columnData.FindByIndex(j);
								if (columnDef != null)
								{
									int filterCellRow = cell2.Index;
									int filterCellColumn = columnDef.Index;
									int filterX = columnDef.Start;
									int filterY = cell2.Origin;
									int filterWidth = columnDef.Size;
									int filterHeight = cell2.Size;
									StyleFormat format3 = sheetView.GetStyleFormat(filterCellRow, filterCellColumn);
                                    // This path always takes the border from the style format,
                                    // whatever the border-collapse mode.
                                    IBorder border5 = StyleBridge.GetBorderFromStyle(ref format3, this.spreadControl.Workbook, false);
									Rectangle rect2 = this.GetCellBounds(sheetView, border5, sheetView.VerticalGridLine, sheetView.HorizontalGridLine, filterX, filterY, filterWidth, filterHeight);
									CfExecutedResult ew2;
									workbook.Styles.GetRenderStyle((Worksheet)worksheet, filterCellRow, filterCellColumn, CellRenderOptions.None, out ew2);
									FilterState none = FilterState.None;
									// Filter columns are indexed by offset from the range's first
									// column: a range starting at column 3 and a cell at column 5
									// read entry 2. The active and inactive states each switch to
									// their Disabled variant when the control is not enabled.
									if (autoFilter[filterCellColumn - autoFilter.Range.Column].ActiveFilter != null)
									{
										if (this.spreadControl.Enabled)
										{
											none = FilterState.FilterActive;
										}
										else
										{
											none = FilterState.FilterActiveDisabled;
										}
									}
									else if (this.spreadControl.Enabled)
									{
										none = FilterState.FilterInactive;
									}
									else
									{
										none = FilterState.FilterInactiveDisabled;
									}
									SortState none2 = SortState.None;
									GrapeCity.Spreadsheet.Sort expression = autoFilter.Sort;
									// Each sort field's column is the filter range's first column
									// when the sort range is empty. Otherwise it is the key
									// column, translated to a view column when the view has mapped
									// columns. When several fields hit this column, the last one
									// decides ascending or descending.
									if (expression.Count != 0)
									{
										int column3 = expression.Range.Column;
										bool flag4 = expression.Range.IsEmpty();
										for (int i = 0; i < expression.Count; i++)
										{
											ISortField descriptor = ((ISort)expression).SortFields[i];
											int sortColumn = flag4 ? autoFilter.Range.Column : (hasMappedColumn ? sheetView.GetViewColumnFromModelColumn(descriptor.Key.Column) : descriptor.Key.Column);
											if (sortColumn == filterCellColumn)
											{
												none2 = (descriptor.Order == GrapeCity.Spreadsheet.SortOrder.Ascending) ? SortState.Ascending : SortState.Descending;
											}
										}
									}
									bool flag5 = flag2 ? !sheetView.Protect : (this.IsEditAllowed(worksheet, WorksheetLocks.AutoFiltering) || this.IsEditAllowed(worksheet, WorksheetLocks.Sorting));
									this.PaintFilterButton(graphics, row, column, none, none2, null, rect2, filterCellRow, filterCellColumn, !flag5 && StyleBridge.IsLocked(ref ew2.Format, flag));
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Paints the column header using only the first column band. The shared column cache is
		/// swapped for a one-band list and restored afterwards so later painting with the same
		/// paintArgs sees the full list. It throws if the cache is empty.
		/// </summary>
		private void PaintSingleColumnHeader(CellPaintingContext paintArgs)
		{
			AxisBandList savedColumns = paintArgs.columnCache;
			AxisBandList columnData = new AxisBandList();
			columnData.Add(paintArgs.columnCache[0]);
			paintArgs.columnCache = columnData;
			this.PaintClippedSection(paintArgs, false, this.ColumnHeaderRenderer, false);
			paintArgs.columnCache = savedColumns;
		}

		/// <summary>
		/// Picks the painter from the pane subtype, with d choosing the alternate painter for each
		/// subtype. It forwards b as the printing flag and c as paintOption.
		/// </summary>
		private void PaintSheetSection(CellPaintingContext paintArgs, bool b, bool c, bool d = false)
		{
			global::BorderPainter painter;
			WorksheetSubType type = paintArgs.subType;
			if (type == WorksheetSubType.Unknown)
			{
				painter = d ? this.CalcHost : this.BaseImeSentenceMode;
			}
			else if (type == WorksheetSubType.RowHeader)
			{
				painter = d ? this.ColumnIndicator : this.CornerHeaderRenderer;
			}
			else if (type == WorksheetSubType.ColumnHeader)
			{
				painter = d ? this.ActiveFocusState : this.GridBorderPainter;
			}
			else
			{
				painter = d ? this.CurrentSheetIsEditing : this.AllowsCrossSheetReferences;
			}
			this.PaintClippedSection(paintArgs, b, painter, c);
		}

		/// <summary>
		/// Clips to the area of the pane described by paintArgs, paints its cells with the given
		/// painter, then restores the graphics state. The caches must already be stored on
		/// paintArgs, as PaintSheetRegion does.
		/// </summary>
		private void PaintClippedSection(CellPaintingContext paintArgs, bool printing, global::BorderPainter painter, bool paintOption)
		{
			SheetView sheetView = this.GetSheetView();
			if (sheetView == null)
			{
				return;
			}
			WorksheetSubType type = paintArgs.subType;
			Worksheet worksheet = (Worksheet)paintArgs.Worksheet;
			GrapeCity.Native.WindowsGraphics windowsGraphics = paintArgs.nativeGraphics;
			SegmentList dataRow = paintArgs.rowCache;
			AxisBandList columnData = paintArgs.columnCache;
			SpanList2 cellLayout = paintArgs.mergeState;
			// The GDI+ Graphics is taken from the native graphics' device context through an
			// as-cast.
			Graphics graphics = (((GrapeCity.Spreadsheet.Win.SpreadWindowGraphics)windowsGraphics).DeviceContext as Graphics);
			FarPoint.PDF.PdfGraphics pdfGraphics = paintArgs.PdfTarget;
			GridLayout cell = this.GetRowHeaderPane(true);
			int row = paintArgs.firstRowOffset;
			int column = paintArgs.firstColumnOffset;
			RectangleF systemClipBounds = RectangleF.Empty;
			// On screen, the current clip is grown by one pixel per side before it reaches
			// PaintCells: (10,10,100,50) becomes (9,9,102,52).
			if (!printing)
			{
				systemClipBounds = graphics.ClipBounds;
				systemClipBounds.Inflate(1f, 1f);
			}
			// Screen painting needs the header pane layout; printing proceeds without it.
			if (!((printing || (cell != null))))
			{
				return;
			}
			int count = dataRow.Count;
			int columnCount = columnData.Count;
			// An empty row or column cache returns before any state is saved, so no restore is
			// needed on that path.
			if ((count <= 0) || (columnCount <= 0))
			{
				return;
			}
			// Exactly one of the PDF or GDI+ states is saved. It is restored after PaintCells, so
			// clip changes made here never leak into later drawing.
			GraphicsState state = null;
			object pdfState = null;
			if (pdfGraphics != null)
			{
				pdfState = pdfGraphics.Save();
			}
			else
			{
				state = graphics.Save();
			}
            Rectangle rect = Rectangle.Empty;
			Rectangle clipRectangle = Rectangle.Empty;
			if (printing)
			{
                SheetView printSheet = paintArgs.sheetView;
				Rectangle empty = Rectangle.Empty;
				bool showBorder = sheetView.PrintInfo.ShowBorder;
				int headerOffset;
				Rectangle rectangle2 = Rectangle.Truncate(this.MeasureHeaderBounds(paintArgs, showBorder, out headerOffset));
				bool isPdfExport = this.spreadControl.IsPdfExport;
				switch (type)
				{
					// The printed cell area's clip comes from PrintInfo fields, with pane index -1
					// selecting the header-offset fields. Without ShowBorder the box grows by 2 at
					// left and top and by 4 in width and height; a left of 50 becomes 48.
					case WorksheetSubType.Unknown:
						int left;
						int width;
						if (this.IsLeftToRight())
						{
							left = ((column == -1) ? (printSheet.PrintInfo.ak + (int)printSheet.PrintInfo.bg) : ((int)printSheet.PrintInfo.ae.X + (int)printSheet.PrintInfo.bg)) - (showBorder ? 0 : 2);
							width = ((column == -1) ? printSheet.PrintInfo.am : ((rectangle2.Width - printSheet.PrintInfo.am) - this.ToPixels(printSheet.PrintInfo.ai.Width))) + (sheetView.PrintInfo.ShowBorder ? 0 : 4);
						}
						else
						{
							left = ((column == -1) ? printSheet.PrintInfo.ak : rectangle2.X) - (sheetView.PrintInfo.ShowBorder ? 0 : 2);
							width = ((column == -1) ? (printSheet.PrintInfo.am + (sheetView.PrintInfo.ShowBorder ? 0 : 4)) : (((rectangle2.Right + (printSheet.PrintInfo.ShowRowHeaders ? -1 : 1)) - printSheet.PrintInfo.am) - this.ToPixels(printSheet.PrintInfo.ai.Width))) - left;
						}
						int top = (row == -1) ? (printSheet.PrintInfo.al + (int)printSheet.PrintInfo.bh) : ((int)this.spreadControl.GetHeaderTextY(printSheet, printSheet.PrintInfo.at, row));
						top -= showBorder ? 0 : 2;
						int height;
						// Height has five cases: the header row; PDF export; the first page when a
						// different first-page header or footer is set; odd pages when odd/even
						// headers are set; and a default. Each non-header case subtracts a
						// different pair of PrintInfo heights.
						if (row == -1)
						{
							height = printSheet.PrintInfo.an + (sheetView.PrintInfo.ShowBorder ? 0 : 4);
						}
						else if (isPdfExport)
						{
							height = ((rectangle2.Height - printSheet.PrintInfo.an) - this.ToPixels(printSheet.PrintInfo.ah.Height)) - this.ToPixels(printSheet.PrintInfo.bo.Height) + (sheetView.PrintInfo.ShowBorder ? 0 : 4);
						}
						else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && (printSheet.PrintInfo.at == 0))
						{
							height = ((rectangle2.Height - printSheet.PrintInfo.an) - this.ToPixels(printSheet.PrintInfo._bv.Height)) - this.ToPixels(printSheet.PrintInfo._ad.Height) + (sheetView.PrintInfo.ShowBorder ? 0 : 4);
						}
						else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && ((printSheet.PrintInfo.at % 2) == 1))
						{
							height = ((rectangle2.Height - printSheet.PrintInfo.an) - this.ToPixels(printSheet.PrintInfo._bw.Height)) - this.ToPixels(printSheet.PrintInfo._ae.Height) + (sheetView.PrintInfo.ShowBorder ? 0 : 4);
						}
						else
						{
							height = ((rectangle2.Height - printSheet.PrintInfo.an) - this.ToPixels(printSheet.PrintInfo.ah.Height)) - this.ToPixels(printSheet.PrintInfo.bo.Height) + (sheetView.PrintInfo.ShowBorder ? 0 : 4);
						}
						clipRectangle = new Rectangle(left, top, width, height);
						// The clip is applied here for PDF, or for GDI+ only when
						// IsSheetViewMissing() holds.
						if (pdfGraphics != null)
						{
							pdfGraphics.SetClip(clipRectangle);
						}
						else if (this.IsSheetViewMissing())
						{
							graphics.SetClip(clipRectangle);
						}
						break;

					// Printed row header: with ShowBorder the height runs to the bottom of the
					// measured header bounds, otherwise it uses the header rectangle's own height.
					// Right-to-left layout subtracts bg instead of adding it.
					case WorksheetSubType.RowHeader:
						{
							RectangleF headerBounds = this.spreadControl.m_df(printSheet, printSheet.PrintInfo.at, true);
							int headerTop = (int)headerBounds.Y;
							int headerHeight = this.ToPixels(headerBounds.Height);
							if (sheetView.PrintInfo.ShowBorder)
							{
								if (this.IsLeftToRight())
								{
									clipRectangle = new Rectangle((int)printSheet.PrintInfo.ai.X + (int)printSheet.PrintInfo.bg, headerTop, this.ToPixels(printSheet.PrintInfo.ai.Width), rectangle2.Bottom - headerTop);
								}
								else
								{
									clipRectangle = new Rectangle((int)printSheet.PrintInfo.ai.X - (int)printSheet.PrintInfo.bg, headerTop, this.ToPixels(printSheet.PrintInfo.ai.Width), rectangle2.Bottom - headerTop);
								}
							}
							else if (this.IsLeftToRight())
							{
								clipRectangle = new Rectangle((int)printSheet.PrintInfo.ai.X + (int)printSheet.PrintInfo.bg, headerTop, this.ToPixels(printSheet.PrintInfo.ai.Width), headerHeight);
							}
							else
							{
								clipRectangle = new Rectangle((int)printSheet.PrintInfo.ai.X - (int)printSheet.PrintInfo.bg, headerTop, this.ToPixels(printSheet.PrintInfo.ai.Width), headerHeight);
							}
							break;
						}

					// Printed column header: with ShowBorder the width reaches the right edge of
					// the measured bounds, otherwise it is the PrintInfo header width.
					case WorksheetSubType.ColumnHeader:
						{
							RectangleF columnHeaderBounds = this.spreadControl.GetHeaderRectangle(printSheet, printSheet.PrintInfo.at, true);
							int columnHeaderTop = (int)columnHeaderBounds.Y;
							int columnHeaderHeight = this.ToPixels(columnHeaderBounds.Height);
							if (sheetView.PrintInfo.ShowBorder)
							{
								if (this.IsLeftToRight())
								{
									clipRectangle = new Rectangle((int)printSheet.PrintInfo.ah.X + (int)printSheet.PrintInfo.bg, columnHeaderTop, rectangle2.Right - ((int)printSheet.PrintInfo.ah.X + (int)printSheet.PrintInfo.bg), columnHeaderHeight);
								}
								else
								{
									clipRectangle = new Rectangle(rectangle2.X, columnHeaderTop, rectangle2.Width - this.ToPixels(printSheet.PrintInfo.ai.Width) - 1, columnHeaderHeight);
								}
							}
							else if (this.IsLeftToRight())
							{
								clipRectangle = new Rectangle((int)printSheet.PrintInfo.ah.X + (int)printSheet.PrintInfo.bg, columnHeaderTop, this.ToPixels(printSheet.PrintInfo.ah.Width), columnHeaderHeight);
							}
							else
							{
								clipRectangle = new Rectangle((int)printSheet.PrintInfo.ah.X - (int)printSheet.PrintInfo.bg, columnHeaderTop, this.ToPixels(printSheet.PrintInfo.ah.Width), columnHeaderHeight);
							}
							break;
						}

					// Printed corner header: built the same way as the column header, but from the
					// corner rectangle and the PrintInfo bo fields.
					case WorksheetSubType.CornerHeader:
						{
							RectangleF cornerBounds = this.spreadControl.m_dc(printSheet, printSheet.PrintInfo.at, true);
							int cornerTop = (int)cornerBounds.Y;
							int cornerHeight = this.ToPixels(cornerBounds.Height);
							if (sheetView.PrintInfo.ShowBorder)
							{
								if (this.IsLeftToRight())
								{
									clipRectangle = new Rectangle((int)printSheet.PrintInfo.bo.X + (int)printSheet.PrintInfo.bg, cornerTop, rectangle2.Right - ((int)printSheet.PrintInfo.bo.X + (int)printSheet.PrintInfo.bg), cornerHeight);
								}
								else
								{
									clipRectangle = new Rectangle(rectangle2.X, cornerTop, rectangle2.Width - ((int)printSheet.PrintInfo.bo.X - (int)printSheet.PrintInfo.bg), cornerHeight);
								}
							}
							else if (this.IsLeftToRight())
							{
								clipRectangle = new Rectangle((int)printSheet.PrintInfo.bo.X + (int)printSheet.PrintInfo.bg, cornerTop, this.ToPixels(printSheet.PrintInfo.bo.Width), cornerHeight);
							}
							else
							{
								clipRectangle = new Rectangle((int)printSheet.PrintInfo.bo.X - (int)printSheet.PrintInfo.bg, cornerTop, this.ToPixels(printSheet.PrintInfo.bo.Width), cornerHeight);
							}
							break;
						}
				}
			}
			else
			{
				// On screen the clip comes from viewport geometry for the pane's subtype.
				switch (type)
				{
					case WorksheetSubType.Unknown:
						clipRectangle = this.GetViewportRectangle(row, column, false);
						break;

					case WorksheetSubType.ColumnHeader:
						clipRectangle = new Rectangle(this.GetColumnViewportX(column), this.GetColumnHeaderBottom(), this.GetColumnViewportWidth(column), this.GetColumnHeaderHeight());
						break;

					case WorksheetSubType.RowHeader:
						clipRectangle = new Rectangle(this.GetRowHeaderRight(), this.GetRowViewportTop(row), this.GetRowHeaderWidth(), this.GetColumnViewportLeft(row));
						break;

					case WorksheetSubType.CornerHeader:
						clipRectangle = new Rectangle(this.GetRowViewportX(column), this.GetColumnHeaderRight(), this.GetRowViewportHeight(column), this.GetRowHeaderBottom());
						break;
				}
			}
			int gridTop = 0;
			int paintRow = row;
			int paintColumn = column;
			int gridBottom = 0;
			int gridLeft = 0;
			int gridRight = 0;
            var horizontalGridLine = sheetView.HorizontalGridLine;
            var verticalGridLine = sheetView.VerticalGridLine;
			this.GetGridLineSizes(sheetView, verticalGridLine, horizontalGridLine, out gridLeft, 
                out gridTop, out gridRight, out gridBottom);
			int horizontalClipWidth = 0;
			int extraLeft = 0;
			int extraBottom = 0;
			this.GetCollapsedBorderSizes(gridTop, gridRight, gridBottom, out horizontalClipWidth, out extraLeft, out extraBottom);
			// The clip is reapplied unless the cell area is being printed without a border; in
			// that case the clip set in the print switch above stays in force.
			bool flag6 = (((type != WorksheetSubType.Unknown) || !printing)
				|| sheetView.PrintInfo.ShowBorder);
			if (flag6)
			{
				if (pdfGraphics != null)
				{
					// Only the PDF path widens the clip by the collapsed border sizes, for example
					// (0,0,100,40) with left 1, right 2 and bottom 1 becomes (-1,0,103,41). The
					// GDI+ path uses the unwidened rectangle.
					clipRectangle = new Rectangle(clipRectangle.X - extraLeft, clipRectangle.Y, (clipRectangle.Width + horizontalClipWidth) + extraLeft, clipRectangle.Height + extraBottom);
					pdfGraphics.SetClip(clipRectangle);
				}
				else if (this.IsSheetViewMissing())
				{
					graphics.SetClip(clipRectangle);
				}
			}
			// Brushes are released right after the cells are painted and before the saved state is
			// restored.
			this.PaintCells(paintArgs, painter, systemClipBounds, paintRow, paintColumn, paintOption);
			painter.ReleaseBrushes();
			if (pdfGraphics != null)
			{
				pdfGraphics.Restore(pdfState);
			}
			else
			{
				graphics.Restore(state);
			}
		}
	}
}
