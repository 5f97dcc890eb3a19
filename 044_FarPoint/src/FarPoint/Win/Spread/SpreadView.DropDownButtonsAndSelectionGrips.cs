/*
 * Finds and paints two kinds of overlays beside the active cell, plus the touch selection grips.
 * FindButtonHit places a 24-pixel button next to a rich value or table header. PaintHitButton
 * caches that result in ActiveEditStateValue and draws it through DrawFilterIcon.
 * PaintDropDownButton builds focusOverlay for a table's total row and draws a combo-box button
 * there. PaintSelectionGrips clears the stored grip fields, picks a range through GetGripRange,
 * and calls PaintRangeBorders once per pane; PaintRangeBorders draws the grips and records their
 * bounds, range and pane in the topHighlight*, bottomHighlight* and lastDragRect fields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FarPoint.Win.Spread.Model;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using IRichValue = GrapeCity.CalcEngine.IRichValue;
using LayoutManager = GrapeCity.Spreadsheet.LayoutManager;
using Reference = GrapeCity.Spreadsheet.Reference;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using WorksheetView = GrapeCity.Spreadsheet.WorksheetView;

namespace FarPoint.Win.Spread {

	#region SpreadView
	public partial class SpreadView : ISerializable, System.IDisposable, IFormulaContext {

		#region Paint cell drop down button
		/// <summary>
		/// Finds the bounds of the button shown beside the table or rich value at the active cell.
		/// </summary>
		internal ActiveEditState FindButtonHit(SheetView sheetView, int row, int col, SegmentList rows, AxisBandList cols, SpanList2 drawInfo, float scaleDimensionX) {
			// Null or empty pane lists skip everything and fall through to the null return at the
			// end.
			if (rows != null && rows.Count > 0 && cols != null && cols.Count > 0) {
				Worksheet ws = sheetView.Worksheet;
				GrapeCity.Spreadsheet.Table table;
				int tableIndex;
				// GetRichValue also returns the owning table and field index through out
				// parameters. With no rich value, Blank is returned instead of null, so
				// PaintHitButton still stores the result and its HasFields check decides whether
				// anything is drawn.
				IRichValue richValue = ws.GetRichValue(out table, out tableIndex);
				if (richValue == null) {
					return ActiveEditState.Blank;
				}

				Reference tableRange = Reference.Empty;
				int left = -1;
				int top = -1;

				int curRow, curCol, firstRow, lastRow, firstCol, lastCol;
				// Without a table the button anchors to the active cell; with a table it anchors
				// to the table range's top row and last column (Row, Column2).
				if (table == null) {
					curRow = sheetView.ActiveRowIndex;
					curCol = sheetView.ActiveColumnIndex;
				}
				else {
					LayoutManager layout = ws.LayoutManager;

					tableRange = table.Range;
					curRow = tableRange.Row;
					// When the visibility flag at the corner is set, the row moves to
					// NextDifferenceVisibleRow, and the column below moves to
					// PreviousDifferenceVisibleColumn.
					if (layout.GetRowAxisVisibility().Get(curRow))
					{
						curRow = layout.NextDifferenceVisibleRow(curRow);
					}
					curCol = tableRange.Column2;
					if (layout.GetColumnAxisVisibility().Get(curCol))
					{
						curCol = layout.PreviousDifferenceVisibleColumn(curCol);
					}

					WorksheetView view = ws.View;
					// With frozen panes the caller's pane may not hold the table corner, so row
					// and col are replaced by the corner's pane position and the band lists are
					// fetched again for that pane.
					if (view.FreezePanes) {
						int headerRow = GetRowPosition(sheetView, curRow);
						if (row != headerRow) {
							row = headerRow;
							rows = GetRowPane(headerRow, true);
						}
						int headerCol = GetColumnPosition(sheetView, curCol);
						if (col != headerCol) {
							col = headerCol;
							cols = GetColumnPane(headerCol, true);
						}
						// If the corner lies left of the first column of pane 0, the search moves
						// to pane -1 and takes its last column as the anchor. That only works
						// while the column is still inside the table (at or after
						// tableRange.Column); otherwise there is no button.
						if (col == 0 && (cols == null || cols.Count == 0 || cols[0].Index > curCol)) {
							cols = GetColumnPane(-1, true);
							if (cols != null && cols.Count > 0 && (curCol = cols[cols.Count - 1].Index) >= tableRange.Column) {
								col = -1;
							}
							else {
								return null;
							}
						}
					}
				}

				// The first and last band indices give the pane's raw extent; boundaries keeps
				// that raw span while firstRow and firstCol are then moved to visible indices.
				firstCol = cols != null && cols.Count > 0 ? cols[0].Index : 0;
				lastCol = cols != null && cols.Count > 0 ? cols[cols.Count - 1].Index : 0;
				firstRow = rows != null && rows.Count > 0 ? rows[0].Index : 0;
				lastRow = rows != null && rows.Count > 0 ? rows[rows.Count - 1].Index : 0;
				Reference boundaries = new Reference(firstRow, firstCol, lastRow, lastCol);
				firstRow = FindVisibleRowForward(firstRow, false);
				firstCol = GetVisibleColumnIndex(firstCol, false, false);
				// An anchor outside the pane is still accepted when a span containing it, or the
				// table range itself, overlaps the pane.
				if (!(boundaries.Contains(curRow, curCol))) {
					CellRange cellRange = sheetView.GetSpanCell(curRow, curCol);
					if ((cellRange == null || !boundaries.IsIntersected(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2)) && (table == null || !boundaries.IsIntersected(tableRange.Row, tableRange.Column, tableRange.Row2, tableRange.Column2))) {
						return null;
					}
				}

				if (table != null) {
					tableRange = table.Range;
					// The table ends above the first visible row or starts right of the last
					// visible column, so it is not in this pane. Otherwise the anchor is pulled
					// into the pane so the button stays on screen. Example: header at row 2, pane
					// starting at row 10, table ending at row 30 gives curRow 10.
					if (firstRow > table.Range.Row2 || lastCol < table.Range.Column) {
						return null;
					}
					if (curRow < firstRow) {
						curRow = firstRow;
					}
					if (curCol > lastCol) {
						curCol = lastCol;
					}
				}

				GridLayout tr = GetRowHeaderPane(true);
				Rectangle r = Rectangle.Empty;
				// Span information is preferred so a merged anchor uses the whole merged
				// rectangle; otherwise the row segment and column band supply the cell bounds, and
				// a missing one means no button.
				CellSpan rangeInfo = drawInfo != null ? drawInfo.FindFirstSpan(curRow, curCol) : null;
				int x, y, width, height;
				if (rangeInfo != null) {
					x = rangeInfo.X;
					y = rangeInfo.Y;
					width = rangeInfo.Width;
					height = rangeInfo.Height;
				}
				else {
					SheetSegment rowInfo = rows.FindSegment(curRow);
					if (rowInfo == null) {
						return null;
					}
					AxisBand colInfo = cols.FindByIndex(curCol);
					if (colInfo == null) {
						return null;
					}
					x = colInfo.Start;
					y = rowInfo.Origin;
					width = colInfo.Size;
					height = rowInfo.Size;
				}
				r = new Rectangle(x, y, width, height);
				// GetRowStart(col) and GetRowSize(col) serve as the horizontal start and extent of
				// the column pane, and GetColumnStart(row) as the top of the row pane, as the
				// clamping below uses them.
				int viewport = GetColumnPaneCount();
				int start = tr.GetRowStart(col);
				int foreStart = tr.GetRowSize(col);
				int topStart = tr.GetColumnStart(row);
				if (r.Width > 1 && r.Height > 1) {
					// For the frozen leading pane the usable width covers panes -1 and 0. For the
					// last scrolling pane with trailing frozen columns it stretches to the end of
					// pane col + 1.
					if (col == -1 && sheetView.FrozenColumnCount > 0) {
						start = tr.GetRowStart(-1);
						foreStart = tr.GetRowSize(0) + tr.GetRowSize(-1);
					}
					else if (col == viewport - 1 && sheetView.FrozenTrailingColumnCount > 0) {
						foreStart = tr.GetRowStart(col + 1) + tr.GetRowSize(col + 1) - start;
					}

					int dropDownButtonW = EnhancedSortDescending;
					int dropDownButtonH = EnhancedSortDescending;
					// In right-to-left layout the button sits left of the cell; otherwise it sits
					// one pixel right of it. In both cases it is raised by its own height, and top
					// is held at 0 only in the left-to-right case.
					if (spreadControl.RightToLeft == RightToLeft.Yes)
					{
						left = r.X - dropDownButtonW - 1;
						top = r.Y - dropDownButtonH;
					}
					else
					{
						left = r.X + r.Width + 1;
						top = Math.Max(0, r.Y - dropDownButtonH);
					}
				}
				
				// left and top stay -1 when the anchor rectangle is 1 pixel or less wide or tall,
				// which yields null.
				if (left != -1 && top != -1) {
					if (top < topStart)
					{
						top = topStart;
					}

					// Keeps the 24-pixel button inside the pane horizontally. Example: start 100,
					// foreStart 200, left 290 gives 314 > 300, so left becomes 276. The left-edge
					// check runs last, so it wins when the pane is narrower than 24 pixels.
					if (left + 24 > start + foreStart)
					{
						left = start + foreStart - 24;
					}
					if (left < start)
					{
						left = start;
					}

					Rectangle dropDownButtonRect = new Rectangle(left, top, 24, 24);
					ActiveEditState dropDown = new ActiveEditState(dropDownButtonRect, curRow, curCol, richValue);
					// Table buttons also carry the table and the field index returned by
					// GetRichValue.
					if (table != null) {
						dropDown.table = table;
						dropDown.fieldIndex = tableIndex;
					}
					return dropDown;
				}
			}

			return null;
		}

		private void PaintHitButton(Graphics g, bool disabled, SheetView sheetView, int row, int col, SegmentList visibleRows, AxisBandList visibleCols, SpanList2 drawInfo, float scaleDimensionX, System.Drawing.Rectangle clip) {

			// Nothing is drawn or computed while CanPaintNote is false.
			if (!CanPaintNote(sheetView))
			{
				return;
			}
			// The cached state is reused across paints; FindButtonHit runs only when no state is
			// stored, and a null result is not cached.
			ActiveEditState dropDown = ActiveEditStateValue;

			if (dropDown == null)
			{
				if ((dropDown = FindButtonHit(sheetView, row, col, visibleRows, visibleCols, drawInfo, scaleDimensionX)) != null)
				{
					ActiveEditStateValue = dropDown;
				}
			}

			if (dropDown != null && dropDown.HasFields)
			{
				Rectangle cellRect = dropDown.bounds;
				if (spreadControl.RightToLeft == RightToLeft.Yes)
				{
					// The clip is grown by 2 pixels for the overlap test, so a button just outside
					// the invalidated area still paints, then shrunk back.
					clip.Inflate(2, 2);
					if (!clip.IntersectsWith(cellRect))
					{
						return;
					}
					clip.Inflate(-2, -2);
				}
				else
				{
					clip.Inflate(2, 2);
					if (!clip.IntersectsWith(cellRect))
					{
						return;
					}
					clip.Inflate(-2, -2);
				}
				// Saving the graphics state undoes both the clip and the translation that
				// DrawFilterIcon applies. MouseToolTipVisible selects the pressed colours.
				GraphicsState save = g.Save();
				g.SetClip(cellRect, CombineMode.Replace);
				DrawFilterIcon(g, cellRect, MouseToolTipVisible);
				g.Restore(save);
			}
		}

		/// <summary>
		/// Determines whether a pane position lies on or next to the given pane position.
		/// </summary>
		private bool IsAdjacentCell(int col, int row, int rangeCol, int rangeRow, int colCount, int rowCount)
		{
			// Positions match when equal, or when they are the pairs 0 and -1, or count - 1 and
			// count. Example: col -1 and rangeCol 0 are adjacent.
			if (col == rangeCol || rangeCol == 0 && col == -1 || rangeCol == -1 && col == 0 || rangeCol == colCount - 1 && col == colCount || rangeCol == colCount && col == colCount - 1)
			{
				if (row == rangeRow || rangeRow == 0 && row == -1 || rangeRow == -1 && row == 0 || rangeRow == rowCount - 1 && row == rowCount || rangeRow == rowCount && row == rowCount - 1)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Draws the button icon into the given bounds.
		/// </summary>
		private void DrawFilterIcon(Graphics g, Rectangle bounds, bool isPressed)
		{
			int width = bounds.Width;
			int height = bounds.Height;
			int x = bounds.X;
			int y = bounds.Y;
			// Drawing uses coordinates local to the button; the translation is left in place for
			// the caller to undo with its saved state.
			g.TranslateTransform((float)x, (float)y);
			// Only the pressed state creates a new brush and pen, and only those are disposed at
			// the end; the stock Brushes and Pens objects are shared and must not be disposed.
			Brush brush = isPressed ? new SolidBrush(Color.FromArgb(211, 240, 224)) : Brushes.White;
			g.FillRectangle(brush, new Rectangle(0, 0, width, height));
			g.FillRectangle(Brushes.Gray, new Rectangle(6, 4, 12, 4));
			Pen pen1 = Pens.Black;
			g.DrawLine(pen1, 6, 7, 18, 7);
			g.DrawLine(pen1, 6, 11, 18, 11);
			g.DrawLine(pen1, 6, RowSelectorImageDisabled, 18, RowSelectorImageDisabled);
			g.DrawRectangle(pen1, new Rectangle(6, 4, 12, RowSelectorImageDisabled));
			// These fills reuse the background brush to paint over parts of the lines and box
			// drawn just above.
			g.FillRectangle(brush, new Rectangle(6, 4, 3, 8));
			g.FillRectangle(brush, new Rectangle(3, 6, 9, 3));
			pen1 = Pens.Green;
			// Two green lines form a cross drawn over the cleared area.
			g.DrawLine(pen1, 7, 4, 7, 10);
			g.DrawLine(pen1, 4, 7, 10, 7);
			Pen pen2 = isPressed ? new Pen(Color.FromArgb(134, 191, 160)) : Pens.DarkGray;
			g.DrawRectangle(pen2, new Rectangle(0, 0, width - 1, height - 1));
			if (isPressed) {
				brush.Dispose();
				pen2.Dispose();
			}
		}

		/// <summary>
		/// Paints the drop down button of a table's total row at the active cell.
		/// </summary>
		private void PaintDropDownButton(Graphics g)
		{
			SheetView sheet = GetSheetView();

			// Only the active workbook view with at least one table, and no active windowless
			// object, gets a button.
			if (this != (object)GetActiveWorkbook() || sheet == null || sheet.TableViewManager == null || sheet.TableViewManager.Count == 0 || Owner.ActiveWindowlessObject != null)
			{
				return;
			}

			// focusOverlay is reset before the read-only and position checks, so a button from an
			// earlier paint is cleared whenever this one is not drawn.
			focusOverlay = new DropDownButtonInfo();

			if (sheet.EffectiveOperationMode == OperationMode.ReadOnly)
			{
				return;
			}

			int rIndex = sheet.ActiveRowIndex;
			int cIndex = sheet.ActiveColumnIndex;

			ITableRange tableModel = sheet.GetTable(rIndex, cIndex);
			// Only a cell on the table's total row gets the button.
			if (tableModel == null || rIndex < 0 || cIndex < 0 || tableModel.TotalRowIndex != rIndex)
			{
				return;
			}

			int viewportCI = GetActiveColumnPane();
			int viewportRI = GetActiveRowPane();

			// Pane indices are adjusted for trailing frozen panes before the band lists are
			// fetched.
			AdjustForFrozenTrailing(sheet, ref viewportRI, ref viewportCI);

			Reference activeCell = new Reference(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);

			SegmentList rowInfo = GetRowPane(viewportRI, true);
			AxisBandList colInfo = GetColumnPane(viewportCI, true);

			if (rowInfo.Count > 0 && colInfo.Count > 0)
			{

				int firstCol = colInfo != null && colInfo.Count > 0 ? colInfo[0].Index : 0;
				int lastCol = colInfo != null && colInfo.Count > 0 ? colInfo[colInfo.Count - 1].Index : 0;
				int firstRow = rowInfo != null && rowInfo.Count > 0 ? rowInfo[0].Index : 0;
				int lastRow = rowInfo != null && rowInfo.Count > 0 ? rowInfo[rowInfo.Count - 1].Index : 0;
				Reference visBoundaries = new Reference(firstRow, firstCol, lastRow, lastCol);
				// The active cell must fall within the first and last indices of its pane.
				if (visBoundaries.Contains(activeCell.Row, activeCell.Column))
				{
					// The button is 17 units scaled by ScaleDimensionX; at scale 1.5 that gives 25
					// pixels.
					int buttonWidth = (int)(17f * ScaleDimensionX);
					GridLayout tr = GetRowHeaderPane(true);
					Rectangle cellRect = new Rectangle(tr.GetRowStart(viewportCI), tr.GetColumnStart(viewportRI), tr.GetRowSize(viewportCI), tr.GetColumnSize(viewportRI));
					Rectangle buttonRect = GetReferenceRectangle(viewportRI, viewportCI, activeCell);

					// The outer corner of the active cell on the button side must lie within the
					// pane bounds grown by 2 pixels, or nothing is drawn.
					if (spreadControl.RightToLeft == RightToLeft.Yes)
					{
						cellRect.Inflate(2, 2);
						if (!cellRect.Contains(buttonRect.Left, buttonRect.Bottom))
						{
							return;
						}

						cellRect.Inflate(-2, -2);
					}
					else
					{
						cellRect.Inflate(2, 2);
						if (!cellRect.Contains(buttonRect.Right, buttonRect.Bottom))
						{
							return;
						}

						cellRect.Inflate(-2, -2);
					}

					int viewport = GetColumnPaneCount();
					if (buttonRect.Width > 1 && buttonRect.Height > 1)
					{
						// Height is the smaller of the cell height minus 2 and the scaled 17.
						// Example at scale 1: a 20-pixel cell gives 17, a 15-pixel cell gives 13.
						int height = Math.Min(buttonRect.Height - 2, (int)(17f * ScaleDimensionX));
						bool protect = sheet.IsCellLocked(rIndex, cIndex);
						bool frozenTrailingRowAvailable = IsPinnedColumnAvailable();

						// These cases cover the active cell being the last column of its pane:
						// pane -1, the last scrolling pane before trailing frozen columns, or the
						// trailing pane. There the button goes inside the cell's edge instead of
						// beyond it, and in edit mode it is not shown.
						if (viewportCI == -1 && cIndex == colInfo.FindPreviousVisible(lastCol).Index || viewportCI == viewport - 1 && cIndex == sheet.ColumnCount - sheet.FrozenTrailingColumnCount - 1 || viewportCI == viewport && cIndex == sheet.ColumnCount - 1)
						{
							if (EditMode)
							{
								return;
							}
							else
							{
								if (spreadControl.RightToLeft == RightToLeft.Yes)
								{
									// The button is bottom-aligned with a 2-pixel gap: its top is
									// the cell bottom minus height minus 2.
									focusOverlay = new DropDownButtonInfo(new Rectangle(buttonRect.X, buttonRect.Y + buttonRect.Height - height - 2, buttonWidth, height), protect && sheet.Protect);
								}
								else
								{
									focusOverlay = new DropDownButtonInfo(new Rectangle(buttonRect.X + buttonRect.Width - buttonWidth, buttonRect.Y + buttonRect.Height - height - 2, buttonWidth, height), protect && sheet.Protect);
								}
							}
						}
						else
						{
							// In every other case the button sits just outside the cell, on its
							// right or, in right-to-left layout, its left.
							if (spreadControl.RightToLeft == RightToLeft.Yes)
							{
								focusOverlay = new DropDownButtonInfo(new Rectangle(buttonRect.X - buttonWidth, buttonRect.Y + buttonRect.Height - height - 2, buttonWidth, height), protect && sheet.Protect);
							}
							else
							{
								focusOverlay = new DropDownButtonInfo(new Rectangle(buttonRect.X + buttonRect.Width, buttonRect.Y + buttonRect.Height - height - 2, buttonWidth, height), protect && sheet.Protect);
							}
						}

						GraphicsState state = g.Save();
						g.SetClip(cellRect, CombineMode.Replace);

						// Buttons of 2 pixels or less are skipped. Visual-style rendering is used
						// when available, with the classic ControlPaint button as the fallback.
						if (focusOverlay.Bounds2.Height > 2)
						{
							if (ComboBoxRenderer.IsSupported)
							{
								ComboBoxRenderer.DrawDropDownButton(g, focusOverlay.Bounds2, ComboBoxState.Normal);
							}
							else
							{
								ControlPaint.DrawComboButton(g, focusOverlay.Bounds2, ButtonState.Normal);
							}
						}
						g.Restore(state);
					}

				}
			}
		}

		/// <summary>
		/// Paints the touch selection grippers of the range within one pane.
		/// </summary>
		private bool PaintRangeBorders(Graphics g, int viewportRI, int viewportCI, CellRange cr)
		{
			SheetView sheet = GetSheetView();
			// The pane's first and last indices form visRange, used to test whether each grip's
			// cell lies in this pane.
			SegmentList rowInfo = GetRowPane(viewportRI, true);
			AxisBandList colInfo = GetColumnPane(viewportCI, true);
			if (rowInfo.Count > 0 && colInfo.Count > 0)
			{
				int firstCol = colInfo != null && colInfo.Count > 0 ? colInfo[0].Index : 0;
				int lastCol = colInfo != null && colInfo.Count > 0 ? colInfo[colInfo.Count - 1].Index : 0;
				int firstRow = rowInfo != null && rowInfo.Count > 0 ? rowInfo[0].Index : 0;
				int lastRow = rowInfo != null && rowInfo.Count > 0 ? rowInfo[rowInfo.Count - 1].Index : 0;
				CellRange visRange = new CellRange(firstRow, firstCol, lastRow - firstRow + 1, lastCol - firstCol + 1);
				int rowTop = cr.Row, colLeft = cr.Column;
				int rowBottom = cr.Row + cr.RowCount - 1, colRight = cr.Column + cr.ColumnCount - 1;
				// A range of several rows or columns has its ends moved to the nearest visible row
				// or column inside the range; -1 marks whole columns or rows and is left alone.
				if (cr.Row != -1 && cr.RowCount > 1)
				{
					rowTop = FindNextVisibleRow(rowTop, cr);
					rowBottom = FindPreviousVisibleRow(rowBottom, cr);
				}
				if (cr.Column != -1 && cr.ColumnCount > 1)
				{
					colLeft = FindNextVisibleColumn(colLeft, cr);
					colRight = FindPreviousVisibleColumn(colRight, cr);
				}
				bool paintRightGrip = false;
				bool paintLeftGrip = false;
				bool paintTopGrip = false;
				bool paintBottomGrip = false;
				GridLayout tr = GetRowHeaderPane(true);
				// The pane bounds, grown by 2 pixels, decide whether a grip corner is inside this
				// pane.
				Rectangle cellRect = new Rectangle(tr.GetRowStart(viewportCI), tr.GetColumnStart(viewportRI), tr.GetRowSize(viewportCI), tr.GetColumnSize(viewportRI));
				bool isRTL = IsRightToLeft(); 
				cellRect.Inflate(2, 2);
				int gripDiameter, gripHeightOffset;
				bool painted = false;

				// Grips are 17 pixels; the clip is widened by that much around the cell so grips
				// drawn past the cell edge are not cut off.
				gripDiameter = 17;
				gripHeightOffset = 17;

				// For a cell range, the start cell gets grips at its top-left corner (top-right in
				// right-to-left) and the end cell at its bottom-right (bottom-left in
				// right-to-left).
				if (cr.Row != -1 && cr.Column != -1)
				{
					CellRange startRange = new CellRange(rowTop, colLeft, 1, 1);
					// The end cell is clamped to the sheet's last row and column.
					CellRange endRange = new CellRange(Math.Min(rowBottom, sheet.RowCount - 1), Math.Min(colRight, sheet.ColumnCount - 1), 1, 1);
					if (startRange.Intersects(visRange))
					{
						Rectangle gripRect = GetRangeRectangle(viewportRI, viewportCI, startRange);
						if ((gripRect.Width > 1) && (gripRect.Height > 1))
						{
							if (isRTL)
							{
								if (cellRect.Contains(gripRect.Right, gripRect.Top))
								{
									paintTopGrip = true;
									paintLeftGrip = true;
								}
							}
							else if (cellRect.Contains(gripRect.Left, gripRect.Top))
							{
								paintTopGrip = true;
								paintLeftGrip = true;
							}

							if (paintTopGrip & paintLeftGrip)
							{
								gripRect.Inflate(gripDiameter, gripHeightOffset);
								g.SetClip(gripRect, System.Drawing.Drawing2D.CombineMode.Replace);
								gripRect.Inflate(-gripDiameter, -gripHeightOffset);
								g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
								PaintTouchSelectionGrippers(g, gripRect.X, gripRect.Y, gripRect.Width, gripRect.Height, startRange.Row, startRange.Column, paintLeftGrip, paintTopGrip, false, false);
								// The top grip's bounds, range and pane are stored in the fields
								// PaintSelectionGrips clears at the start of each pass.
								lastDragRect = gripRect;
								this.topHighlightRange = startRange;
								this.topHighlightRow = viewportRI;
								topHighlightColumn = viewportCI;
							}
							// painted becomes true once the start cell has a usable rectangle,
							// even when its corner is outside the pane.
							painted = true;
						}
					}
					if (endRange.Intersects(visRange))
					{
						paintRightGrip = false;
						paintLeftGrip = false;
						paintTopGrip = false;
						paintBottomGrip = false;
						Rectangle gripRect = GetRangeRectangle(viewportRI, viewportCI, endRange);
						if ((gripRect.Width > 1) && (gripRect.Height > 1))
						{
							if (isRTL)
							{
								if (cellRect.Contains(gripRect.Left, gripRect.Bottom))
								{
									paintRightGrip = true;
									paintBottomGrip = true;
								}
							}
							else if (cellRect.Contains(gripRect.Right, gripRect.Bottom))
							{
								paintRightGrip = true;
								paintBottomGrip = true;
							}
							if (paintRightGrip & paintBottomGrip)
							{
								gripRect.Inflate(gripDiameter, gripHeightOffset);
								g.SetClip(gripRect, System.Drawing.Drawing2D.CombineMode.Replace);
								gripRect.Inflate(-gripDiameter, -gripHeightOffset);
								g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
								PaintTouchSelectionGrippers(g, gripRect.X, gripRect.Y, gripRect.Width, gripRect.Height, startRange.Row, startRange.Column, false, false, paintRightGrip, paintBottomGrip);
								bottomHighlightBounds = gripRect;
								bottomHighlightRange = endRange;
								bottomHighlightRow = viewportRI;
								bottomHighlightColumn = viewportCI;
								painted = true;
							}
						}
					}
					return painted;
				}
				// Whole-column selection: grips go on the left and right columns, and the clip
				// widens only horizontally.
				if (cr.Row == -1)
				{
					CellRange gripCellRange = new CellRange(-1, colLeft, -1, 1);
					CellRange relGripCellRange = new CellRange(-1, colRight, -1, 1);
					if (gripCellRange.Intersects(visRange))
					{
						Rectangle relativeGripRect = Rectangle.Empty;
						Rectangle paintRectGrip = GetIntersectingBounds(gripCellRange, viewportRI, viewportCI, false, ref relativeGripRect);
						if (paintRectGrip != Rectangle.Empty)
						{
							if (isRTL)
							{
								// A 1-pixel-wide rectangle also qualifies, so a sliver of column
								// at the pane edge still gets a grip.
								if (cellRect.Right >= paintRectGrip.Right || paintRectGrip.Width == 1)
								{
									paintRightGrip = true;
								}
							}
							else if (cellRect.Left <= paintRectGrip.Left || paintRectGrip.Width == 1)
							{
								paintLeftGrip = true;
							}

							if (paintLeftGrip | paintRightGrip)
							{
								// GetIntersectingBounds may leave the relative rectangle empty;
								// the painted bounds are then used.
								if (relativeGripRect == Rectangle.Empty)
								{
									relativeGripRect = paintRectGrip;
								}
								relativeGripRect.Inflate(gripDiameter, 0);
								g.SetClip(relativeGripRect, System.Drawing.Drawing2D.CombineMode.Replace);
								relativeGripRect.Inflate(-gripDiameter, 0);
								g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
								PaintTouchSelectionGrippers(g, relativeGripRect.X, relativeGripRect.Y, relativeGripRect.Width, relativeGripRect.Height, relGripCellRange.Row, relGripCellRange.Column, paintLeftGrip, false, paintRightGrip, false);
								lastDragRect = relativeGripRect;
								this.topHighlightRange = gripCellRange;
								this.topHighlightRow = viewportRI;
								topHighlightColumn = viewportCI;
							}
							painted = true;
						}
					}
					if (relGripCellRange.Intersects(visRange))
					{
						paintLeftGrip = false;
						paintRightGrip = false;
						Rectangle relativeGripRect = Rectangle.Empty;
						Rectangle gripRect = GetIntersectingBounds(relGripCellRange, viewportRI, viewportCI, false, ref relativeGripRect);
						if (gripRect != Rectangle.Empty)
						{
							if (isRTL)
							{
								if (cellRect.Left <= gripRect.Left || gripRect.Width == 1)
								{
									paintLeftGrip = true;
								}

							}
							else if (cellRect.Right >= gripRect.Right || gripRect.Width == 1)
							{
								paintRightGrip = true;
							}
							if (paintLeftGrip | paintRightGrip)
							{
								if (relativeGripRect == Rectangle.Empty)
								{
									relativeGripRect = gripRect;
								}
								relativeGripRect.Inflate(gripDiameter, 0);
								g.SetClip(relativeGripRect, System.Drawing.Drawing2D.CombineMode.Replace);
								relativeGripRect.Inflate(-gripDiameter, 0);
								g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

								PaintTouchSelectionGrippers(g, relativeGripRect.X, relativeGripRect.Y, relativeGripRect.Width, relativeGripRect.Height, relGripCellRange.Row, relGripCellRange.Column, paintLeftGrip, false, paintRightGrip, false);
								bottomHighlightBounds = relativeGripRect;
								bottomHighlightRange = relGripCellRange;
								bottomHighlightRow = viewportRI;
								bottomHighlightColumn = viewportCI;
							}

							painted = true;
						}
					}
				}
				else if (cr.Column == -1)
				{
					CellRange gripCellRange = new CellRange(rowTop, -1, 1, -1);
					CellRange relGripCellRange = new CellRange(rowBottom, -1, 1, -1);
					if (gripCellRange.Intersects(visRange))
					{
						Rectangle relativeGripRect = Rectangle.Empty;
						Rectangle paintRectGrip = GetIntersectingBounds(gripCellRange, viewportRI, viewportCI, false, ref relativeGripRect);
						if (paintRectGrip != Rectangle.Empty)
						{
							if (paintRectGrip != Rectangle.Empty && cellRect.Top <= paintRectGrip.Top)
							{
								paintTopGrip = true;
							}
							if (paintTopGrip)
							{
								if (relativeGripRect == Rectangle.Empty)
								{
									relativeGripRect = paintRectGrip;
								}
								relativeGripRect.Inflate(0, gripHeightOffset);
								g.SetClip(relativeGripRect, System.Drawing.Drawing2D.CombineMode.Replace);
								relativeGripRect.Inflate(0, -gripHeightOffset);
								g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
								PaintTouchSelectionGrippers(g, relativeGripRect.X, relativeGripRect.Y, relativeGripRect.Width, relativeGripRect.Height, gripCellRange.Row, gripCellRange.Column, false, paintTopGrip, false, false);
								lastDragRect = relativeGripRect;
								this.topHighlightRange = gripCellRange;
								this.topHighlightRow = viewportRI;
								topHighlightColumn = viewportCI;
							}
							painted = true;
						}
					}
					if (relGripCellRange.Intersects(visRange))
					{
						paintTopGrip = false;
						paintRightGrip = false;
						Rectangle relativeGripRect = Rectangle.Empty;
						Rectangle gripRect = GetIntersectingBounds(relGripCellRange, viewportRI, viewportCI, false, ref relativeGripRect);
						if (gripRect != Rectangle.Empty)
						{
							if (cellRect.Bottom >= gripRect.Bottom)
							{
								paintBottomGrip = true;
							}
							if (paintBottomGrip)
							{
								if (relativeGripRect == Rectangle.Empty)
								{
									relativeGripRect = gripRect;
								}
								relativeGripRect.Inflate(0, gripHeightOffset);
								g.SetClip(relativeGripRect, System.Drawing.Drawing2D.CombineMode.Replace);
								relativeGripRect.Inflate(0, -gripHeightOffset);
								g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

								PaintTouchSelectionGrippers(g, relativeGripRect.X, relativeGripRect.Y, relativeGripRect.Width, relativeGripRect.Height, relGripCellRange.Row, relGripCellRange.Column, false, false, false, paintBottomGrip);
								bottomHighlightBounds = relativeGripRect;
								bottomHighlightRange = relGripCellRange;
								bottomHighlightRow = viewportRI;
								bottomHighlightColumn = viewportCI;
							}
							painted = true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the selection grippers can be shown for the active sheet.
		/// </summary>
		private bool CanShowSelectionGrip()
		{
			SheetView sheet = GetSheetView();
			// Grips require a sheet whose IsCalculationSuspended is true.
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return false;
			}
			// With a selection present, visibility follows the fill handle; otherwise it follows
			// select-mode focus or a visible selection block.
			if (sheet.SelectionModel.Count > 0)
			{
				return IsFillHandleVisible();
			}
			return IsSelectModeFocused() || HasVisibleSelectionBlock();
		}

		/// <summary>
		/// Gets the range on which the selection grippers are drawn.
		/// </summary>
		private CellRange GetGripRange(bool useDefaultSelection)
		{
			SheetView sheet = GetSheetView();
			CellRange range = null;
			ISheetSelectionModel selection;
			if (!useDefaultSelection)
			{
				selection = sheet.SelectionModel;
			}
			else
			{
				selection = defaultSelectionModel;
			}
			// Select modes and row mode grip the whole active row (column -1, count -1); other
			// modes grip only the active cell. With useDefaultSelection the anchor fields and
			// defaultSelectionModel replace the sheet's active cell and selection.
			if (sheet.EffectiveOperationMode == OperationMode.ExtendedSelect || sheet.EffectiveOperationMode == OperationMode.MultiSelect || sheet.EffectiveOperationMode == OperationMode.SingleSelect || sheet.EffectiveOperationMode == OperationMode.RowMode)
			{
				range = new CellRange(useDefaultSelection ? anchorRow2 : sheet.ActiveRowIndex, -1, 1, -1);
			}
			else
			{
				range = new CellRange(useDefaultSelection ? anchorRow2 : sheet.ActiveRowIndex, useDefaultSelection ? anchorColumn2 : sheet.ActiveColumnIndex, 1, 1);
			}
			if (selection.Count > 0)
			{
				CellRange last = selection[selection.Count - 1];
				// The last selection replaces the range when it contains it, or always on a sheet
				// with no rows or columns.
				if (last.Contains(range) || sheet.RowCount <= 0 || sheet.ColumnCount <= 0)
				{
					range = last;
				}
			}
			IGroupSupport groupSupport = (object)sheet.Models.Data as IGroupSupport;
			// If every row of the range is a group row, the range widens to those whole rows.
			// Example: rows 4 to 6 all groups gives CellRange(4, -1, 3, -1). A row-mode range has
			// ColumnCount -1, so it skips this check.
			if (range.RowCount > 0 && range.ColumnCount > 0 && groupSupport != null)
			{
				bool allGroups = true;
				for (int r = range.Row; r < range.Row + range.RowCount; r++)
				{
					if (!groupSupport.IsGroup(r))
					{
						allGroups = false;
						break;
					}
				}
				if (allGroups)
				{
					range = new CellRange(range.Row, -1, range.RowCount, -1);
				}
			}
			return range;
		}

		/// <summary>
		/// Paints the touch selection grippers of the current selection in all panes.
		/// </summary>
		private void PaintSelectionGrips(Graphics g)
		{
			// Stored grip state is cleared first, so nothing stale remains when an early return
			// leaves the grips unpainted.
			lastDragRect = Rectangle.Empty;
			bottomHighlightBounds = Rectangle.Empty;
			this.topHighlightRange = null;
			bottomHighlightRange = null;
			SheetView sheet = GetSheetView();
			if (this != (object)GetActiveWorkbook() || sheet == null)
			{
				return;
			}
			// Grips are hidden during modeless forms, classic style, dragging, editing, edit
			// overflow, a filter bar and forced overflow clipping.
			bool canPaint = !IsModelessFormShowing && !forceClassicStyle && !isDragging3 && editorControl == null && !EffectiveAllowEditOverflow && filterBarControl == null;
			canPaint &= !forceOverflowClip;
			canPaint &= touchSelectionGripperShouldBePainted && CanShowSelectionGrip() && UsesOptimizedTouchSelection();
			if (!canPaint)
			{
				return;
			}
			CellRange range = GetGripRange(false);
			if (range != null)
			{
				// A range with both row and column -1 gets no grips.
				if (range.Row == -1 && range.Column == -1)
				{
					return;
				}
				GridLayout layout = GetRowHeaderPane(true);
				CellRange rangeCopy = range.Clone2();
				int activeCol = GetActiveColumnPane();
				int activeRow = GetActiveRowPane();
				// layout.ColumnCount bounds the row-pane index and layout.RowCount the column-pane
				// index, as they are paired throughout this method.
				int firstRowPane = Math.Min(activeRow, layout.ColumnCount - 1);
				int lastRowPane = Math.Max(activeRow, 0);
				int firstColPane = Math.Min(activeCol, layout.RowCount - 1);
				int lastColPane = Math.Max(activeCol, 0);
				int frozenColumns = sheet.FrozenColumnCount;
				int frozenRows = sheet.FrozenRowCount;
				// Whole rows or columns span several panes. For whole columns the row panes
				// collapse to the active one, with the trailing pane mapped to the last; the
				// column panes widen to -1 when columns are frozen and to RowCount when trailing
				// columns are frozen. Whole rows work the same with the axes swapped.
				if (rangeCopy.Row == -1 || rangeCopy.Column == -1)
				{
					if (range.Row == -1)
					{
						if (activeRow == layout.ColumnCount)
						{
							firstRowPane = layout.ColumnCount - 1;
						}
						else
						{
							firstRowPane = activeRow;
						}
						lastRowPane = Math.Max(0, firstRowPane);
						if (activeCol == 0 && frozenColumns > 0)
						{
							firstColPane = -1;
						}
						if (Math.Max(activeCol, 0) == layout.RowCount - 1 && sheet.FrozenTrailingColumnCount > 0)
						{
							lastColPane = layout.RowCount;
						}
					}
					if (range.Column == -1)
					{
						if (activeCol == layout.RowCount)
						{
							firstColPane = layout.RowCount - 1;
						}
						else
						{
							firstColPane = activeCol;
						}
						lastColPane = Math.Max(0, firstColPane);
						if (activeRow == 0 && frozenRows > 0)
						{
							firstRowPane = -1;
						}
						if (Math.Max(activeRow, 0) == layout.ColumnCount - 1 && sheet.FrozenTrailingRowCount > 0)
						{
							lastRowPane = layout.ColumnCount;
						}
					}
					for (int rowPane = firstRowPane; rowPane <= lastRowPane; rowPane++)
					{
						for (int colPane = firstColPane; colPane <= lastColPane; colPane++)
						{
							PaintRangeBorders(g, rowPane, colPane, range);
						}
					}
					return;
				}
				range = sheet.ResolvePreviewRange(range);
				int paintedCount = 0;
				// The active pane is painted first; a single cell has nothing more to paint.
				if (PaintRangeBorders(g, activeRow, activeCol, range))
				{
					paintedCount++;
				}
				if (range.RowCount == 1 && range.ColumnCount == 1)
				{
					return;
				}
				// Example: active column pane 0 with frozen and trailing frozen columns and
				// RowCount 1 gives column panes -1 to 1.
				if (activeCol == 0 && frozenColumns > 0)
				{
					firstColPane = -1;
				}
				if (Math.Max(activeCol, 0) == layout.RowCount - 1 && sheet.FrozenTrailingColumnCount > 0)
				{
					lastColPane = layout.RowCount;
				}
				if (activeRow == 0 && frozenRows > 0)
				{
					firstRowPane = -1;
				}
				if (Math.Max(activeRow, 0) == layout.ColumnCount - 1 && sheet.FrozenTrailingRowCount > 0)
				{
					lastRowPane = layout.ColumnCount;
				}
				range = sheet.ResolvePreviewRange(range);
				// Other panes are visited until two panes have reported painting; the break exits
				// only the column loop.
				for (int rowPane = firstRowPane; rowPane <= lastRowPane; rowPane++)
				{
					for (int colPane = firstColPane; colPane <= lastColPane; colPane++)
					{
						if (colPane != activeCol || rowPane != activeRow)
						{
							if (PaintRangeBorders(g, rowPane, colPane, range))
							{
								paintedCount++;
							}
						}
						if (paintedCount == 2)
						{
							break;
						}
					}
				}
			}
		}
		#endregion
	}
	#endregion
}
