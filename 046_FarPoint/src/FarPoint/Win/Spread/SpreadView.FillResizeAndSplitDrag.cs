/*
 * Ends table-resize and drag-fill gestures and runs the begin, move and end steps of
 * viewport-resize, viewport-split and tab-strip splitter drags. A drag fill compares the dragged
 * rectangle with the source block to pick a direction and a count. It then either goes through the
 * undo manager or fills the sheet directly, raising cancelable events around the fill, and finally
 * zeroes the shared selection fields and rebuilds the drag-fill context menu. Each splitter drag
 * creates a RangeDragOutline bounded by MinLeft/MaxLeft or MinTop/MaxTop and captures the mouse;
 * the matching End method turns the guide's final position into viewport changes and releases
 * capture. Resize and split drags share columnResizeGuide and ResizeTracker, so a Begin must be
 * paired with the End of the same kind.
 */
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.UndoRedo;
using System;
using System.Drawing;
using System.Windows.Forms;
namespace FarPoint.Win.Spread
{
	public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, IPageLayoutMetrics
	{
		#region Protected Methods
		/// <summary>
		/// Stops resizing the table.
		/// </summary>
		protected void StopTableResizing()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			// The finally block releases mouse capture and clears the resize state even if the
			// resize or the undo action throws, so a failed resize never leaves the control
			// captured.
			try
			{
				TableView table = this.resizingTable;
				if (table != null)
				{
					// With the total row shown, the tracked row span is raised by one before the
					// size is compared, but only while it is still below the table's current row
					// count.
					if (table.TotalRowVisible && selectionRowSpan < table.DataRange.RowCount)
					{
						selectionRowSpan++;
					}
					// A drag that ends on the table's existing size changes nothing and records no
					// undo entry.
					if (selectionRowSpan != table.DataRange.RowCount || selectionColumnSpan != table.DataRange.ColumnCount)
					{
						// With undo enabled, the undo action carries out the resize and records
						// it; otherwise the table is resized directly and volatile cells are
						// refreshed here.
						if (AllowUndoInternal)
						{
							UndoManager.PerformUndoAction(new TableResizeUndoAction(this.spreadControl, sheet, table, selectionRowSpan, selectionColumnSpan, -1));
						}
						else
						{
							table.Resize(selectionRowSpan, selectionColumnSpan, -1);
							Owner.RefreshVolatileCells();
						}
					}
				}
			}
			finally
			{
				this.spreadControl.Capture = false;
				this.resizingTable = null;
				hasActiveSelection = false;
				isClipboardBusy = false;
				// The feedback is drawn while the spans still hold the values from the last drag;
				// the resets below must come after this call.
				DrawDefaultDragFeedback(tableResizeStartRow, tableResizeStartColumn, selectionStartRow2, selectionStartColumn2, selectionRowSpan, selectionColumnSpan);
				selectionStartRow2 = 0;
				selectionStartColumn2 = 0;
				selectionRowSpan = 0;
				selectionColumnSpan = 0;
				// In permanent edit mode, editing restarts on the active cell once the resize has
				// ended.
				if (EditModePermanentInternal)
				{
					StartCellEditing(null, CanEditFormulaAtActiveCell());
				}
			}
		}

		/// <summary>
		/// Places a box of 34 by 23 scaled pixels near the bottom-right corner of rangeBounds and
		/// pulls it back inside the viewport. Example at scale 1 with viewport (0,0,500,300) and
		/// range (400,100,120,50): the start point is (522,152). The right edge overflows (522+34
		/// &gt;= 500) and the bottom does not (152+23 &lt; 300), so X becomes 500-34-2 = 464 and
		/// the result is (464,152).
		/// </summary>
		private Point ComputeAnchorPointBesideRange(Rectangle rangeBounds, int rowViewportIndex, int columnViewportIndex)
		{
			Rectangle viewport = this.GetViewportRectangle(rowViewportIndex, columnViewportIndex, false);
			int gap = 2;
			Point location = new Point(rangeBounds.Right + gap, rangeBounds.Bottom + gap);
			int viewportRight = viewport.X + viewport.Width;
			int viewportBottom = viewport.Y + viewport.Height;
			int buttonWidth = (int)(34.0f * OwnerScaleDimension);
			int buttonHeight = (int)(23.0f * OwnerScaleDimension);
			bool fitsBeside = true;
			bool overflowsRight = location.X + buttonWidth >= viewportRight;
			bool overflowsBottom = location.Y + buttonHeight >= viewportBottom;
			if (overflowsRight)
			{
				// When both edges overflow, the box moves to the left of the range's left edge;
				// when only the right edge overflows, it is pinned against the viewport's right
				// edge.
				location.X = (overflowsBottom ? rangeBounds.X : viewportRight) - buttonWidth - gap;
				// If even that lands left of the viewport, placement beside the range is dropped
				// and the box aligns with the range's left edge instead.
				if (location.X < viewport.X)
				{
					fitsBeside = false;
					location.X = rangeBounds.X;
				}
			}
			if (overflowsBottom)
			{
				// Beside the range, the box's bottom lines up with whichever is higher, the range
				// bottom or the viewport bottom.
				if (fitsBeside)
				{
					int bottom = Math.Min(rangeBounds.Y + rangeBounds.Height, viewportBottom);
					location.Y = bottom - buttonHeight;
				}
				else
				{
					// When the box cannot sit beside the range, it is tried above the range; if
					// that would cross the viewport top, it goes into the viewport's bottom-right
					// corner.
					int top = rangeBounds.Y - buttonHeight - gap;
					if (top < viewport.Y)
					{
						location.X = viewportRight - buttonWidth - gap;
						location.Y = viewportBottom - buttonHeight - gap;
					}
					else
					{
						location.Y = top;
					}
				}
			}
			return location;
		}
		/// <summary>
		/// Maps the drag-fill kind and the reverse flag to the AutoFillType given to the auto-fill
		/// command. Action0 and Action1 depend on reverse, Action22 ignores it, and every other
		/// kind returns the same value as reversed Action0.
		/// </summary>
		internal GrapeCity.Spreadsheet.AutoFillType ToAutoFillType(Action2 kind, bool reverse)
		{
			switch (kind)
			{
				case Action2.Action0:
					if (reverse)
					{
						return (GrapeCity.Spreadsheet.AutoFillType)4;
					}
					else
					{
						return (GrapeCity.Spreadsheet.AutoFillType)1;
					}
				case Action2.Action1:
					if (reverse)
					{
						return (GrapeCity.Spreadsheet.AutoFillType)12;
					}
					else
					{
						return (GrapeCity.Spreadsheet.AutoFillType)2;
					}
				case Action2.Action22:
					return (GrapeCity.Spreadsheet.AutoFillType)3;
				default:
					return (GrapeCity.Spreadsheet.AutoFillType)4;
			}
		}
		/// <summary>
		/// Fills in the flags for a fill chosen from the drag-fill menu. fillFlag mirrors reverse,
		/// and modifiers get a default that depends on reverse before the kind may replace it. For
		/// a kind not handled here, and for Action3 when dragFillMode is none of the four modes
		/// tested, fillSeries keeps the value the caller passed in.
		/// </summary>
		internal void GetDragFillFlags(Action2 kind, bool reverse, ref bool fillFlag, ref bool fillSeries, ref ModifierFlags modifiers)
		{
			modifiers = (ModifierFlags)(reverse ? 1 : 255);
			fillFlag = reverse;
			if (kind == Action2.Action0)
			{
				fillSeries = false;
				return;
			}
			else if (kind == Action2.Action1)
			{
				fillSeries = true;
				return;
			}
			else if (kind == Action2.Action22)
			{
				fillSeries = false;
				modifiers = ModifierFlags.Control | ModifierFlags.Alt;
				return;
			}
			else if (kind == Action2.Action3)
			{
				// For Action3 a series is used only when fillSeriesAllowed is set; in the Control
				// modes the Control key held at this moment decides between copy and series.
				modifiers = ModifierFlags.Shift;
				if (dragFillMode == DragFillMode.Copy)
				{
					fillSeries = false;
				}
				else if (dragFillMode == DragFillMode.Series)
				{
					fillSeries = fillSeriesAllowed;
				}
				else if (dragFillMode == DragFillMode.ControlCopy)
				{
					fillSeries = fillSeriesAllowed && (Control.ModifierKeys & Keys.Control) == 0;
				}
				else if (dragFillMode == DragFillMode.ControlSeries)
				{
					fillSeries = fillSeriesAllowed && (Control.ModifierKeys & Keys.Control) != 0;
				}
			}
		}
		/// <summary>
		/// Completes a drag fill operation and applies the fill.
		/// </summary>
		protected void StopDragFilling()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			// reverse can later be changed by DragFillBlock event handlers, and the changed value
			// is what reaches the fill calls and the completed event.
			bool reverse = dragFillIsReverse;
			bool fillFlag = false;
			bool fillSeries = false;
			// These defaults stay in force unless the drag-fill menu is armed and undo is allowed;
			// only then does GetDragFillFlags overwrite them from the chosen kind.
			ModifierFlags modifiers = (ModifierFlags)(reverse ? 1 : 63);
			if (dragFillArmed && AllowUndoInternal)
			{
				CreateDragFillMenu();
				GetDragFillFlags(this.dragFillKind, reverse, ref fillFlag, ref fillSeries, ref modifiers);
			}
			FillDirection direction;
			GrapeCity.Spreadsheet.Reference mergedRange;
			// Snapping applies only to forward fills when the source block meets a merged cell.
			// The source block starts at selectionStartRow/selectionStartColumn and is
			// horizontalZoom rows by selectionColumnCount columns. Once snapping applies, the fill
			// counts below are rounded up to whole multiples of the source size.
			bool snapToMerge = !reverse && ((GrapeCity.Spreadsheet.LayoutManager)sheet.Worksheet.Layout).IsMergedCellAvailable() && ((GrapeCity.Spreadsheet.LayoutManager)sheet.Worksheet.Layout).FindMergedCell(this.selectionStartRow, this.selectionStartColumn, this.selectionStartRow + horizontalZoom - 1, this.selectionStartColumn + selectionColumnCount - 1, out mergedRange);
			if (AllowUndoInternal)
			{
				int fillCount;
				// The direction comes from how the dragged rectangle (columnSelectionRow/Column
				// and their spans) relates to the source. Up and Left are chosen when the
				// rectangle starts before the source; Down when its row span is larger. Right is
				// the fallback, and a fallback with no extra columns gives a count of zero or
				// less, so nothing is filled.
				if (this.columnSelectionRow < this.selectionStartRow)
				{
					direction = FillDirection.Up;
					fillCount = columnSelectionRowSpan - horizontalZoom;
					if (snapToMerge)
					{
						// Example with the source at row 10, 3 rows high, dragged 4 rows up: 4
						// rounds up to 6 (4/3*3 = 3, plus 3 for the remainder), then the result is
						// capped at selectionStartRow + 1 = 11, giving 6.
						fillCount = Math.Min(this.selectionStartRow + 1, fillCount / horizontalZoom * horizontalZoom + (fillCount % horizontalZoom > 0 ? horizontalZoom : 0));
					}
				}
				else if (horizontalZoom < columnSelectionRowSpan)
				{
					direction = FillDirection.Down;
					fillCount = columnSelectionRowSpan - horizontalZoom;
					if (snapToMerge)
					{
						// The cap is the number of rows left below the source, rounded down to
						// whole blocks. With RowCount 20, a start at row 10 and 3 source rows, 7
						// rows remain, so the cap is 6.
						fillCount = Math.Min((sheet.RowCount - (this.selectionStartRow + horizontalZoom)) / horizontalZoom * horizontalZoom, fillCount / horizontalZoom * horizontalZoom + (fillCount % horizontalZoom > 0 ? horizontalZoom : 0));
					}
				}
				else if (columnSelectionColumn < this.selectionStartColumn)
				{
					direction = FillDirection.Left;
					fillCount = columnSelectionColumnSpan - selectionColumnCount;
					if (snapToMerge)
					{
						fillCount = Math.Min(this.selectionStartColumn + 1, fillCount / selectionColumnCount * selectionColumnCount + (fillCount % selectionColumnCount > 0 ? selectionColumnCount : 0));
					}
				}
				else
				{
					direction = FillDirection.Right;
					fillCount = columnSelectionColumnSpan - selectionColumnCount;
					if (snapToMerge)
					{
						fillCount = Math.Min((sheet.ColumnCount - (this.selectionStartColumn + selectionColumnCount)) / selectionColumnCount * selectionColumnCount, fillCount / selectionColumnCount * selectionColumnCount + (fillCount % selectionColumnCount > 0 ? selectionColumnCount : 0));
					}
				}
				if (fillCount > 0)
				{
					// Without the Style legacy behavior, and with parentView2 null, the fill runs
					// as an auto-fill command; otherwise it runs as a CellDragFillUndoAction that
					// keeps the menu kind and the reverse flag.
					if ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0 && parentView2 == null)
					{
						PerformAutoFill(sheet, this.selectionStartRow, this.selectionStartColumn, horizontalZoom, selectionColumnCount, fillCount, direction);
					}
					else
					{
						UndoManager.PerformUndoAction(new CellDragFillUndoAction(sheet, this.selectionStartRow, this.selectionStartColumn, horizontalZoom, selectionColumnCount, fillCount, direction, reverse, this.dragFillKind));
					}
				}
			}
			else
			{
				try
				{
					// Without undo, series versus copy comes only from RangeDragFillMode and the
					// current Control key: Series always uses a series, ControlSeries only when
					// Control is held, and ControlCopy only when it is not.
					fillSeries = (RangeDragFillMode == DragFillMode.Series || (RangeDragFillMode == DragFillMode.ControlSeries && (Control.ModifierKeys & Keys.Control) == Keys.Control) || (RangeDragFillMode == DragFillMode.ControlCopy && !((Control.ModifierKeys & Keys.Control) == Keys.Control)));
					if (this.columnSelectionRow < this.selectionStartRow)
					{
						int fillCount = columnSelectionRowSpan - horizontalZoom;
						int startRow = this.selectionStartRow;
						int startColumn = this.selectionStartColumn;
						// A column count of -1 is widened to sheet.ColumnCount + 1 for the lock
						// test; a start of -1 makes the test cover the whole sheet.
						int columnSpan = selectionColumnCount == -1 ? sheet.ColumnCount + 1 : selectionColumnCount;
						if (snapToMerge)
						{
							fillCount = Math.Min(this.selectionStartRow + 1, fillCount / horizontalZoom * horizontalZoom + (fillCount % horizontalZoom > 0 ? horizontalZoom : 0));
						}
						// Only the new cells above the source are tested, and a locked result
						// cancels the fill only when the sheet is protected; handlers of the event
						// below may still change cancel and reverse.
						bool cancel = sheet.IsBoundsLocked(startRow == -1 ? 0 : startRow - fillCount, startColumn == -1 ? 0 : startColumn, startRow == -1 ? sheet.RowCount - 1 : startRow - 1, startColumn == -1 ? sheet.ColumnCount - 1 : startColumn + columnSpan - 1) && sheet.Protect;
						direction = FillDirection.Up;
						this.spreadControl.RaiseDragFillBlock(this, startRow, startColumn, horizontalZoom == -1 ? -1 : startRow + horizontalZoom - 1, selectionColumnCount == -1 ? -1 : startColumn + selectionColumnCount - 1, fillCount, FillDirection.Up, ref reverse, ref cancel);
						if (!cancel)
						{
							// An upward fill on a sheet with a row filter goes through
							// FillWithSeries with the menu kind and modifiers; without a filter it
							// goes through FillRange, which is passed false for fillFlag.
							if (sheet.RowFilter != null)
							{
								this.Owner.SuspendLayout();
								sheet.FillWithSeries(this.selectionStartRow, this.selectionStartColumn, horizontalZoom, selectionColumnCount, fillCount, direction, reverse, fillFlag, fillSeries, this.CustomFillSeriesList, this.dragFillKind, modifiers);
								this.Owner.ResumeLayout();
							}
							else
							{
								this.Owner.SuspendLayout();
								sheet.FillRange(this.selectionStartRow, this.selectionStartColumn, horizontalZoom, selectionColumnCount, fillCount, direction, reverse, false, fillSeries, this.CustomFillSeriesList);
								this.Owner.ResumeLayout();
							}
							if (OperationMode == OperationMode.Normal)
							{
								// The new selection starts fillCount rows above the source, using
								// the count from before snapping, and spans the whole dragged
								// height. Example: source at row 10, 3 rows, dragged span 7 gives
								// a selection of 7 rows starting at row 6.
								sheet.SelectionModel.SetSelection(startRow - columnSelectionRowSpan + horizontalZoom, startColumn, columnSelectionRowSpan, selectionColumnCount);
								sheet.SetActiveCell(startRow, startColumn);
							}
							this.spreadControl.RaiseDragFillBlockCompleted(this, startRow, startColumn, horizontalZoom == -1 ? -1 : startRow + horizontalZoom - 1, selectionColumnCount == -1 ? -1 : startColumn + selectionColumnCount - 1, fillCount, FillDirection.Up, reverse);
						}
					}
					else if (horizontalZoom < columnSelectionRowSpan)
					{
						int fillCount = columnSelectionRowSpan - horizontalZoom;
						int startRow = this.selectionStartRow;
						int startColumn = this.selectionStartColumn;
						int columnSpan = selectionColumnCount == -1 ? sheet.ColumnCount + 1 : selectionColumnCount;
						if (snapToMerge)
						{
							// Here the cap is the number of rows left after the source start plus
							// the full dragged span.
							fillCount = Math.Min(sheet.RowCount - (this.selectionStartRow + columnSelectionRowSpan), fillCount / horizontalZoom * horizontalZoom + (fillCount % horizontalZoom > 0 ? horizontalZoom : 0));
						}
						bool cancel = sheet.IsBoundsLocked(startRow == -1 ? 0 : startRow + horizontalZoom, startColumn == -1 ? 0 : startColumn, startRow == -1 ? sheet.RowCount - 1 : startRow + horizontalZoom + fillCount - 1, startColumn == -1 ? sheet.ColumnCount - 1 : startColumn + columnSpan - 1) && sheet.Protect;
						direction = FillDirection.Down;
						this.spreadControl.RaiseDragFillBlock(this, startRow, startColumn, horizontalZoom == -1 ? -1 : startRow + horizontalZoom - 1, selectionColumnCount == -1 ? -1 : startColumn + selectionColumnCount - 1, fillCount, FillDirection.Down, ref reverse, ref cancel);
						if (!cancel)
						{
							this.Owner.SuspendLayout();
							// The downward, left and right fills share FillRangeCore, which
							// receives the fillFlag, the kind and the modifiers worked out above.
							sheet.FillRangeCore(this.selectionStartRow, this.selectionStartColumn, horizontalZoom, selectionColumnCount, fillCount, direction, reverse, fillFlag, fillSeries, this.CustomFillSeriesList, this.dragFillKind, modifiers, false);
							this.Owner.ResumeLayout();
							if (OperationMode == OperationMode.Normal)
							{
								sheet.SetActiveCell(startRow, startColumn);
								sheet.SelectionModel.SetSelection(startRow, startColumn, columnSelectionRowSpan, selectionColumnCount);
							}
							this.spreadControl.RaiseDragFillBlockCompleted(this, startRow, startColumn, horizontalZoom == -1 ? -1 : startRow + horizontalZoom - 1, selectionColumnCount == -1 ? -1 : startColumn + selectionColumnCount - 1, fillCount, FillDirection.Down, reverse);
						}
					}
					else if (columnSelectionColumn < this.selectionStartColumn)
					{
						int fillCount = columnSelectionColumnSpan - selectionColumnCount;
						int startRow = this.selectionStartRow;
						int startColumn = this.selectionStartColumn;
						int rowSpan = horizontalZoom == -1 ? sheet.RowCount + 1 : horizontalZoom;
						if (snapToMerge)
						{
							fillCount = Math.Min(this.selectionStartColumn + 1, fillCount / selectionColumnCount * selectionColumnCount + (fillCount % selectionColumnCount > 0 ? selectionColumnCount : 0));
						}
						bool cancel = sheet.IsBoundsLocked(startRow == -1 ? 0 : startRow, startColumn == -1 ? 0 : startColumn - fillCount, startRow == -1 ? sheet.RowCount - 1 : startRow + rowSpan - 1, startColumn == -1 ? sheet.ColumnCount - 1 : startColumn - 1) && sheet.Protect;
						direction = FillDirection.Left;
						this.spreadControl.RaiseDragFillBlock(this, startRow, startColumn, horizontalZoom == -1 ? -1 : startRow + horizontalZoom - 1, selectionColumnCount == -1 ? -1 : startColumn + selectionColumnCount - 1, fillCount, FillDirection.Left, ref reverse, ref cancel);
						if (!cancel)
						{
							this.Owner.SuspendLayout();
							sheet.FillRangeCore(this.selectionStartRow, this.selectionStartColumn, horizontalZoom, selectionColumnCount, fillCount, direction, reverse, fillFlag, fillSeries, this.CustomFillSeriesList, this.dragFillKind, modifiers, false);
							this.Owner.ResumeLayout();
							if (OperationMode == OperationMode.Normal)
							{
								sheet.SetActiveCell(startRow, startColumn);
								// The selection is moved left so that it starts at the leftmost
								// dragged column and covers the full dragged width.
								sheet.SelectionModel.SetSelection(startRow, startColumn - columnSelectionColumnSpan + selectionColumnCount, horizontalZoom, columnSelectionColumnSpan);
							}
							this.spreadControl.RaiseDragFillBlockCompleted(this, startRow, startColumn, horizontalZoom == -1 ? -1 : startRow + horizontalZoom - 1, selectionColumnCount == -1 ? -1 : startColumn + selectionColumnCount - 1, fillCount, FillDirection.Left, reverse);
						}
					}
					else if (selectionColumnCount < columnSelectionColumnSpan)
					{
						int fillCount = columnSelectionColumnSpan - selectionColumnCount;
						int startRow = this.selectionStartRow;
						int startColumn = this.selectionStartColumn;
						int rowSpan = horizontalZoom == -1 ? sheet.RowCount + 1 : horizontalZoom;
						if (snapToMerge)
						{
							fillCount = Math.Min(sheet.ColumnCount - (this.selectionStartColumn + columnSelectionColumnSpan), fillCount / selectionColumnCount * selectionColumnCount + (fillCount % selectionColumnCount > 0 ? selectionColumnCount : 0));
						}
						bool cancel = sheet.IsBoundsLocked(startRow == -1 ? 0 : startRow, startColumn == -1 ? 0 : startColumn + selectionColumnCount, startRow == -1 ? sheet.RowCount - 1 : startRow + rowSpan - 1, startColumn == -1 ? sheet.ColumnCount - 1 : startColumn + selectionColumnCount + fillCount - 1) && sheet.Protect;
						direction = FillDirection.Right;
						this.spreadControl.RaiseDragFillBlock(this, startRow, startColumn, horizontalZoom == -1 ? -1 : startRow + horizontalZoom - 1, selectionColumnCount == -1 ? -1 : startColumn + selectionColumnCount - 1, fillCount, FillDirection.Right, ref reverse, ref cancel);
						if (!cancel)
						{
							this.Owner.SuspendLayout();
							sheet.FillRangeCore(this.selectionStartRow, this.selectionStartColumn, horizontalZoom, selectionColumnCount, fillCount, direction, reverse, fillFlag, fillSeries, this.CustomFillSeriesList, this.dragFillKind, modifiers, false);
							this.Owner.ResumeLayout();
							if (OperationMode == OperationMode.Normal)
							{
								sheet.SetActiveCell(startRow, startColumn);
								sheet.SelectionModel.SetSelection(startRow, startColumn, horizontalZoom, columnSelectionColumnSpan);
							}
							this.spreadControl.RaiseDragFillBlockCompleted(this, startRow, startColumn, horizontalZoom == -1 ? -1 : startRow + horizontalZoom - 1, selectionColumnCount == -1 ? -1 : startColumn + selectionColumnCount - 1, fillCount, FillDirection.Right, reverse);
						}
					}
				}
				catch (InvalidOperationException error)
				{
					// The InvalidOperationException is wrapped in an exception with a resource
					// message and reported; when RaiseErrorWithDefaults returns false, the wrapped
					// exception is thrown to the caller.
					System.Exception failure = new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.DragFillFailed"), error);
					if (!this.spreadControl.RaiseErrorWithDefaults(this, false, default(EditError), this.selectionStartRow, this.selectionStartColumn, error.Message, failure, false))
					{
						throw failure;
					}
				}
				catch (System.Exception exception)
				{
					// Any other failure resets the edit lock and redraws the drag feedback before
					// it is reported, so the feedback is cleared even if the wrapped exception is
					// thrown.
					isCellEditLocked = false;
					DrawCopyDragFeedback(dragFillAnchorRow, this.dragFillAnchorColumn, this.columnSelectionRow, columnSelectionColumn, columnSelectionRowSpan, columnSelectionColumnSpan);
					System.Exception failure = new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.DragFillFailed"), exception);
					if (!this.spreadControl.RaiseErrorWithDefaults(this, false, default(EditError), this.selectionStartRow, this.selectionStartColumn, exception.Message, failure, false))
					{
						throw failure;
					}
				}
			}
			// This cleanup runs after both branches. The feedback is redrawn while the dragged
			// rectangle is still set, and every source and target field is then zeroed, so the
			// next drag has to set them all again.
			isCellEditLocked = false;
			DrawCopyDragFeedback(dragFillAnchorRow, this.dragFillAnchorColumn, this.columnSelectionRow, columnSelectionColumn, columnSelectionRowSpan, columnSelectionColumnSpan);
			this.selectionStartRow = 0;
			this.selectionStartColumn = 0;
			horizontalZoom = 0;
			selectionColumnCount = 0;
			this.columnSelectionRow = 0;
			columnSelectionColumn = 0;
			columnSelectionRowSpan = 0;
			columnSelectionColumnSpan = 0;
			// On touch, the auto-fill indicator is cleared only while the control has a focus
			// restore pending.
			if (IsTouchStatus && this.spreadControl.restoreFocusPending)
			{
				ClearAutoFillIndicator();
			}
			if (EditModePermanentInternal)
			{
				this.StartCellEditing(null, CanEditFormulaAtActiveCell());
			}
			// The drag-fill menu is rebuilt for the fill that has just finished. Copy cells always
			// comes first. Fill formats is left out when the last fill overlaps a span, and the
			// two formatting entries appear only when DragFillDataOnly is off. If there is no last
			// fill, no overlap is assumed.
			if (dragFillArmed && AllowUndoInternal)
			{
				bool overlapsSpan = false;
				global::FillRange lastFill = GetActiveDragFill();
				if (lastFill != null)
				{
					overlapsSpan = HasSpanOverlap(new FarPoint.Win.Spread.Model.CellRange(lastFill.Top, lastFill.Left, lastFill.TopSpan, lastFill.LeftSpan));
				}
				DragFillContextMenu.Items.Clear();
				if (DragFillDataOnly)
				{
					DragFillContextMenu.Items.Add(copyCellMenuItem);
					if (!overlapsSpan)
					{
						DragFillContextMenu.Items.Add(fillFormatsMenuItem);
					}
				}
				else
				{
					DragFillContextMenu.Items.Add(copyCellMenuItem);
					if (!overlapsSpan)
					{
						DragFillContextMenu.Items.Add(fillFormatsMenuItem);
					}
					DragFillContextMenu.Items.Add(fillFormattingMenuItem);
					DragFillContextMenu.Items.Add(fillWithoutFormatsMenuItem);
				}
			}
			// Volatile cells are refreshed only after the fill and the selection changes, and the
			// pending edit is ended last.
			Owner.RefreshVolatileCells();
			Owner.TryEndEdit(Step2.Stage4);
		}
		/// <summary>
		/// Runs a drag fill as an undoable auto-fill command, only while the Style legacy behavior
		/// is off. cancel starts true only when the sheet is protected and the target range is
		/// locked. The DragFillBlock handlers may flip cancel or change reverse, and the possibly
		/// changed reverse selects the AutoFillType.
		/// </summary>
		private void PerformAutoFill(SheetView sheet, int row, int column, int rowCount, int columnCount, int fillCount, FillDirection direction)
		{
			if ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0)
			{
				bool cancel = sheet.Protect && sheet.IsRangeLocked(CellDragFillUndoAction.CalculateFillRange(direction, row, column, rowCount, columnCount, fillCount));
				bool reverse = dragFillIsReverse;
				Owner.RaiseDragFillBlock(this, row, column, row + rowCount - 1, column + columnCount - 1, fillCount, direction, ref reverse, ref cancel);
				if (!cancel)
				{
					GrapeCity.Spreadsheet.Reference target = GetAutoFillTargetReference(row, column, rowCount, columnCount, fillCount, direction);
					// The command gets the source block as its first reference and the combined
					// source-plus-fill area from GetAutoFillTargetReference as its target.
					GrapeCity.Spreadsheet.Commands.AutoFillCommand command = new GrapeCity.Spreadsheet.Commands.AutoFillCommand((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet, new GrapeCity.Spreadsheet.Reference(row, column, row + rowCount - 1, column + columnCount - 1), target.Row, target.Column, target.Row2, target.Column2, ToAutoFillType(this.dragFillKind, reverse));
					CommandAction action = new CommandAction(command);
					action.SuspendLayout = true;
					// activeDragFill is recorded and the completed event is raised only when the
					// undo manager reports that the command ran.
					if (UndoManager.Perform(action))
					{
						activeDragFill = new global::FillRange(sheet, GetActiveRowPaneIndex(), GetActiveColumnPaneIndex(), row, column, rowCount, columnCount, fillCount, direction, false);
						Owner.RaiseDragFillBlockCompleted(this, row, column, row + rowCount - 1, column + columnCount - 1, fillCount, direction, reverse);
					}
				}
			}
		}
		/// <summary>
		/// Returns the source block joined with the cells to be filled. Example with row 5, column
		/// 2, 3 rows, 2 columns and a fillCount of 4: Down gives (5,2)-(11,3) and Up gives
		/// (1,2)-(7,3). Any direction other than Down, Up or Left is treated as Right.
		/// </summary>
		private GrapeCity.Spreadsheet.Reference GetAutoFillTargetReference(int row, int column, int rowCount, int columnCount, int fillCount, FillDirection direction)
		{
			switch (direction)
			{
				case FillDirection.Down:
					return new GrapeCity.Spreadsheet.Reference(row, column, row + rowCount + fillCount - 1, column + columnCount - 1);
				case FillDirection.Up:
					return new GrapeCity.Spreadsheet.Reference(row - fillCount, column, row + rowCount - 1, column + columnCount - 1);
				case FillDirection.Left:
					return new GrapeCity.Spreadsheet.Reference(row, column - fillCount, row + rowCount - 1, column + columnCount - 1);
				default:
					return new GrapeCity.Spreadsheet.Reference(row, column, rowCount + row - 1, column + columnCount + fillCount - 1);
			}
		}
		/// <summary>
		/// Merges a viewport with the one after it, on the row axis, the column axis or both. The
		/// kept viewport's new size is its own size plus the splitter length plus the next
		/// viewport's size; for example 200 + 6 + 150 = 356. The next viewport is then removed.
		/// Cell editing on the active view is stopped first and restarted afterwards in permanent
		/// edit mode.
		/// </summary>
		private void ApplyResizeViewports(int rowViewport, int columnViewport)
		{
			bool changed = false;
			if (activeSpreadView.EditMode)
			{
				activeSpreadView.StopCellEditing();
			}
			GridLayout2 layout = GetViewportLayout(true);
			if (rowViewport >= 0)
			{
				int height = layout.GetRowSize(rowViewport) + layout.GetRowSpanLength(rowViewport) + layout.GetRowSize(rowViewport + 1);
				RemoveViewport(rowViewport + 1, -1);
				SetViewportPreferredHeight(rowViewport, height);
				if (Owner != null)
				{
					Owner.RaiseRowViewportHeightChanged(this, rowViewport, height);
				}
				changed = true;
			}
			if (columnViewport >= 0)
			{
				int width = layout.GetColumnSize(columnViewport) + layout.GetColumnSpanLength(columnViewport) + layout.GetColumnSize(columnViewport + 1);
				RemoveViewport(-1, columnViewport + 1);
				SetViewportPreferredWidth(columnViewport, width);
				if (Owner != null)
				{
					Owner.RaiseColumnViewportWidthChanged(this, columnViewport, width);
				}
				changed = true;
			}
			if (activeSpreadView.EditModePermanentInternal)
			{
				activeSpreadView.StartCellEditing(EventArgs.Empty, false);
			}
			// The UI manager is notified once per call, and only when at least one axis changed.
			if (changed && this.spreadControl.HasUIManager())
			{
				GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs stateArgs = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
				stateArgs.Viewport = true;
				this.spreadControl.NotifyUIState(stateArgs);
			}
		}

		/// <summary>
		/// Starts dragging the splitter after a viewport; the drag is refused if cell or filter-bar
		/// editing cannot be stopped. The guide sits over the splitter and may move from the start
		/// of this viewport to the end of the next one, less the splitter length, so neither
		/// viewport can grow past the pair's combined extent.
		/// </summary>
		private void BeginResizeDrag(int rowViewport, int columnViewport)
		{
			GridLayout2 layout = GetViewportLayout(true);
			if (EditMode && !StopCellEditing())
			{
				return;
			}
			if (FilterBarEditMode && !StopFilterBarEditing())
			{
				return;
			}
			isDraggingViewport = true;
			this.spreadControl.Capture = true;
			if (rowViewport >= 0)
			{
				dragRowIndex = rowViewport;
				ResizeTracker = new RangeDragOutline(this.spreadControl, layout.ViewportX, layout.GetRowSpanStart(rowViewport), layout.ViewportWidth, layout.GetRowSpanLength(rowViewport), layout.ViewportX, layout.GetRowStart(rowViewport), layout.ViewportX, layout.GetRowStart(rowViewport + 1) + layout.GetRowSize(rowViewport + 1) - layout.GetRowSpanLength(rowViewport));
				ResizeTracker.Show();
			}
			if (columnViewport >= 0)
			{
				this.dragColumnIndex = columnViewport;
				if (IsLeftToRight())
				{
					columnResizeGuide = new RangeDragOutline(this.spreadControl, layout.GetColumnSpanStart(columnViewport), layout.ViewportY, layout.GetColumnSpanLength(columnViewport), layout.ViewportHeight, layout.GetColumnStart(columnViewport), layout.ViewportY, layout.GetColumnStart(columnViewport + 1) + layout.GetColumnSize(columnViewport + 1) - layout.GetColumnSpanLength(columnViewport), layout.ViewportY);
				}
				else
				{
					columnResizeGuide = new RangeDragOutline(this.spreadControl, layout.GetColumnSpanStart(columnViewport), layout.ViewportY, layout.GetColumnSpanLength(columnViewport), layout.ViewportHeight, layout.GetColumnStart(columnViewport + 1), layout.ViewportY, layout.GetColumnStart(columnViewport) + layout.GetColumnSize(columnViewport) - layout.GetColumnSpanLength(columnViewport), layout.ViewportY);
				}
				columnResizeGuide.Show();
			}
		}
		/// <summary>
		/// Subtracting half the scaled gutter width centers the guides on the pointer; the integer
		/// division rounds down, so a gutter of 7 shifts the guides by 3.
		/// </summary>
		private void MoveResizeGuides(int x, int y)
		{
			int gutter = GetScaledGutterWidth();
			if (columnResizeGuide != null)
			{
				columnResizeGuide.SetLeft(x - gutter / 2);
			}
			if (ResizeTracker != null)
			{
				ResizeTracker.SetTop(y - gutter / 2);
			}
		}
		/// <summary>
		/// Repaints the column headers before a column resize guide moves, so the touch resize
		/// gripper drawn there follows the guide.
		/// </summary>
		private void InvalidateHorizontalGripper()
		{
			if (IsTouchStatus)
			{
				InvalidateColumnHeaderCells(-1, -1, -1, -1);
			}
		}
		/// <summary>
		/// Repaints the row headers before a row resize guide moves, so the touch resize gripper
		/// drawn there follows the guide.
		/// </summary>
		private void InvalidateVerticalGripper()
		{
			if (IsTouchStatus)
			{
				InvalidateRowHeaderCells(-1, -1, -1, -1);
			}
		}
		/// <summary>
		/// Turns the final guide positions into viewport changes. A guide left at either bound
		/// removes one viewport and gives the index the full extent, MaxLeft - MinLeft plus the
		/// guide width. Anywhere in between, the two viewports split the range at the guide.
		/// Example: MinLeft 100, MaxLeft 500 and Left 300 give 200 to each side.
		/// </summary>
		private void EndResizeDrag()
		{
			if (columnResizeGuide != null)
			{
				columnResizeGuide.Hide();
				bool moved;
				if (IsLeftToRight())
				{
					if (columnResizeGuide.Left == columnResizeGuide.MinLeft)
					{
						RemoveViewport(-1, dragColumnIndex);
						SetViewportPreferredWidth(dragColumnIndex, columnResizeGuide.MaxLeft - columnResizeGuide.MinLeft + columnResizeGuide.Width);
					}
					else if (columnResizeGuide.Left == columnResizeGuide.MaxLeft)
					{
						RemoveViewport(-1, dragColumnIndex + 1);
						SetViewportPreferredWidth(dragColumnIndex, columnResizeGuide.MaxLeft - columnResizeGuide.MinLeft + columnResizeGuide.Width);
					}
					else
					{
						// For the first column viewport, layout.Revision is added to the measured
						// width before it is stored.
						if (dragColumnIndex == 0)
						{
							GridLayout2 layout = GetViewportLayout(true);
							SetColumnPreferredWidthInternal(dragColumnIndex, columnResizeGuide.Left - columnResizeGuide.MinLeft + layout.Revision);
						}
						else
						{
							SetColumnPreferredWidthInternal(dragColumnIndex, columnResizeGuide.Left - columnResizeGuide.MinLeft);
						}
						SetViewportPreferredWidth(dragColumnIndex + 1, columnResizeGuide.MaxLeft - columnResizeGuide.Left);
					}
				}
				else
				{
					// In right-to-left layout the roles of the two bounds are swapped, and the
					// widths are measured from MaxLeft.
					if (columnResizeGuide.Left == columnResizeGuide.MinLeft)
					{
						RemoveViewport(-1, dragColumnIndex + 1);
						SetViewportPreferredWidth(dragColumnIndex, columnResizeGuide.MaxLeft - columnResizeGuide.MinLeft + columnResizeGuide.Width);
					}
					else if (columnResizeGuide.Left == columnResizeGuide.MaxLeft)
					{
						RemoveViewport(-1, dragColumnIndex);
						SetViewportPreferredWidth(dragColumnIndex, columnResizeGuide.MaxLeft - columnResizeGuide.MinLeft + columnResizeGuide.Width);
					}
					else
					{
						if (dragColumnIndex == 0)
						{
							GridLayout2 layout = GetViewportLayout(true);
							SetColumnPreferredWidthInternal(dragColumnIndex, columnResizeGuide.MaxLeft - columnResizeGuide.Left + layout.Revision);
						}
						else
						{
							SetColumnPreferredWidthInternal(dragColumnIndex, columnResizeGuide.MaxLeft - columnResizeGuide.Left);
						}
						SetViewportPreferredWidth(dragColumnIndex + 1, columnResizeGuide.Left - columnResizeGuide.MinLeft);
					}
				}
				// IsMoved is read before the guide is dropped, and the width event is raised only
				// if the guide actually moved.
				moved = columnResizeGuide.IsMoved;
				columnResizeGuide = null;
				if (Owner != null & moved)
				{
					Owner.RaiseColumnViewportWidthChanged(this, dragColumnIndex, GetViewportPreferredWidth(dragColumnIndex));
				}
			}
			if (ResizeTracker != null)
			{
				ResizeTracker.Hide();
				if (ResizeTracker.Top == ResizeTracker.MinTop)
				{
					this.RemoveViewport(dragRowIndex, -1);
					SetViewportPreferredHeight(dragRowIndex, ResizeTracker.MaxTop - ResizeTracker.MinTop + ResizeTracker.Height);
				}
				else if (ResizeTracker.Top == ResizeTracker.MaxTop)
				{
					RemoveViewport(dragRowIndex + 1, -1);
					SetViewportPreferredHeight(dragRowIndex, ResizeTracker.MaxTop - ResizeTracker.MinTop + ResizeTracker.Height);
				}
				else
				{
					SetRowPreferredHeightInternal(dragRowIndex, ResizeTracker.Top - ResizeTracker.MinTop);
					SetViewportPreferredHeight(dragRowIndex + 1, ResizeTracker.MaxTop - ResizeTracker.Top);
				}
				bool rowMoved = ResizeTracker.IsMoved;
				ResizeTracker = null;
				if (Owner != null & rowMoved)
				{
					Owner.RaiseRowViewportHeightChanged(this, dragRowIndex, GetViewportPreferredHeight(dragRowIndex));
				}
			}
			// Both drag flags and mouse capture are cleared on every path, and the viewport change
			// is announced once after both axes have been handled.
			isDraggingViewport = false;
			this.spreadControl.Capture = false;
			this.spreadControl.NotifyViewportChanged();
		}
		/// <summary>
		/// Starts dragging a split box to create a new viewport. Unlike a resize, the guide is
		/// bounded by the single viewport it splits: from that viewport's start to its end, less
		/// the split box length. The drag is refused if cell or filter-bar editing cannot be
		/// stopped.
		/// </summary>
		private void BeginSplitDrag(int rowViewport, int columnViewport)
		{
			GridLayout2 layout = GetViewportLayout(true);
			if (EditMode && !StopCellEditing())
			{
				return;
			}
			if (FilterBarEditMode && !StopFilterBarEditing())
			{
				return;
			}
			isDragging = true;
			this.spreadControl.Capture = true;
			if (rowViewport >= 0)
			{
				splitRowIndex = rowViewport;
				ResizeTracker = new RangeDragOutline(this.spreadControl, layout.ViewportX, layout.GetRowGroupStart(rowViewport), layout.ViewportWidth, layout.GetRowGroupLength(rowViewport), layout.ViewportX, layout.GetRowStart(rowViewport), layout.ViewportX, layout.GetRowStart(rowViewport) + layout.GetRowSize(rowViewport) - layout.GetRowGroupLength(rowViewport));
				ResizeTracker.Show();
			}
			if (columnViewport >= 0)
			{
				splitColumnIndex = columnViewport;
				columnResizeGuide = new RangeDragOutline(this.spreadControl, layout.GetColumnGroupStart(columnViewport), layout.ViewportY, layout.GetColumnGroupLength(columnViewport), layout.ViewportHeight, layout.GetColumnStart(columnViewport), layout.ViewportY, layout.GetColumnStart(columnViewport) + layout.GetColumnSize(columnViewport) - layout.GetColumnGroupLength(columnViewport), layout.ViewportY);
				columnResizeGuide.Show();
			}
		}
		/// <summary>
		/// Centers the guides on the pointer by half the scaled base padding, rounded down.
		/// </summary>
		private void MoveSplitGuides(int x, int y)
		{
			int padding = GetScaledBasePadding();
			if (columnResizeGuide != null)
			{
				columnResizeGuide.SetLeft(x - padding / 2);
			}
			if (ResizeTracker != null)
			{
				ResizeTracker.SetTop(y - padding / 2);
			}
		}
		/// <summary>
		/// Pane states of shapes and child controls are cleared first because the pane layout is
		/// about to change. On a chartsheet the guides are only hidden: no viewport is added and no
		/// event is raised. Elsewhere, a new viewport is added only when a guide ends strictly
		/// between its bounds. The size-changed event fires whenever the guide moved, even if it
		/// stopped at a bound and nothing was split.
		/// </summary>
		private void EndSplitDrag()
		{
			SheetView sheet = GetSheetView();
			bool isChartsheet;
			if (sheet != null)
			{
				SpreadShapesContainer shapes = sheet.DrawingContainer;
				if (shapes != null)
				{
					shapes.ClearPaneStates();
				}
			}
			if (sheet != null)
			{
				SpreadChildControlContainer controls = sheet.ControlContainer;
				if (controls != null)
				{
					controls.ClearViewStates();
				}
			}
			isChartsheet = sheet != null && sheet.IsChartsheet;
			if (columnResizeGuide != null)
			{
				columnResizeGuide.Hide();
				bool columnMoved = columnResizeGuide.IsMoved;
				if (!isChartsheet)
				{
					if (IsLeftToRight())
					{
						if (columnResizeGuide.Left != columnResizeGuide.MinLeft && columnResizeGuide.Left != columnResizeGuide.MaxLeft)
						{
							// After AddViewport, the new viewport takes its left column from the
							// viewport that now follows it, so the visible columns stay where they
							// were, and the guide position divides the width between the two.
							AddViewport(-1, splitColumnIndex);
							SetViewportLeftColumn(splitColumnIndex, GetViewportLeftColumn(splitColumnIndex + 1), false);
							SetColumnPreferredWidthInternal(splitColumnIndex, columnResizeGuide.Left - columnResizeGuide.MinLeft);
							SetViewportPreferredWidth(splitColumnIndex + 1, columnResizeGuide.MaxLeft - columnResizeGuide.Left);
						}
					}
					else if (columnResizeGuide.Left != columnResizeGuide.MinLeft && columnResizeGuide.Left != columnResizeGuide.MaxLeft)
					{
						AddViewport(-1, splitColumnIndex);
						SetViewportLeftColumn(splitColumnIndex, GetViewportLeftColumn(splitColumnIndex + 1), false);
						SetColumnPreferredWidthInternal(splitColumnIndex, columnResizeGuide.MaxLeft - columnResizeGuide.Left);
						SetViewportPreferredWidth(splitColumnIndex + 1, columnResizeGuide.Left - columnResizeGuide.MinLeft);
					}

					if (Owner != null & columnMoved)
					{
						Owner.RaiseColumnViewportWidthChanged(this, splitColumnIndex, GetViewportPreferredWidth(splitColumnIndex));
					}
				}
				columnResizeGuide = null;
			}
			if (ResizeTracker != null)
			{
				ResizeTracker.Hide();
				bool rowMoved = ResizeTracker.IsMoved;
				if (!isChartsheet)
				{
					if (ResizeTracker.Top != ResizeTracker.MinTop && ResizeTracker.Top != ResizeTracker.MaxTop)
					{
						// Rows follow the same rule: the new viewport copies the following
						// viewport's top row, and the heights are measured from MinTop.
						AddViewport(splitRowIndex, -1);
						SetViewportTopRow(splitRowIndex, GetViewportTopRow(splitRowIndex + 1), false);
						SetRowPreferredHeightInternal(splitRowIndex, ResizeTracker.Top - ResizeTracker.MinTop);
						SetViewportPreferredHeight(splitRowIndex + 1, ResizeTracker.MaxTop - ResizeTracker.Top);
					}

					if (Owner != null & rowMoved)
					{
						Owner.RaiseRowViewportHeightChanged(this, splitRowIndex, GetViewportPreferredHeight(splitRowIndex));
					}
				}
				ResizeTracker = null;
			}
			// The split flag and mouse capture are released, and the viewport change is announced
			// even when no split was made.
			isDragging = false;
			this.spreadControl.Capture = false;
			this.spreadControl.NotifyViewportChanged();
		}
		/// <summary>
		/// Starts a tab-strip splitter drag with a 6-pixel guide on the row-header band. Its left
		/// bound is the smaller of BodyX and the first column's minimum. Its right bound is the
		/// larger of the body's right edge and that column's minimum plus maximum, less
		/// FrozenWidth.
		/// </summary>
		private void BeginTabSplitDrag()
		{
			GridLayout2 layout = GetViewportLayout(true);
			isResizingRow = true;
			tabSplitGuide = new RangeDragOutline(this.spreadControl, layout.FrozenX, layout.RowHeaderY, 6, layout.RowHeaderHeight, Math.Min(layout.BodyX, layout.GetColumnMinimum(0)), layout.RowHeaderY, Math.Max(layout.BodyX + layout.BodyWidth, layout.GetColumnMinimum(0) + layout.GetColumnMaximum(0)) - layout.FrozenWidth, layout.RowHeaderY);
			tabSplitGuide.Show();
		}
		private void MoveTabSplitGuide(int x, int y)
		{
			if (tabSplitGuide != null)
			{
				// Subtracting 3 centers the 6-pixel guide on the pointer.
				tabSplitGuide.SetLeft(x - 3);
			}
			if (this.spreadControl != null && this.spreadControl.Visible)
			{
				GridLayout2 layout = GetViewportLayout(true);
				// The body area is repainted during the drag only when the row-header band is
				// taller than the horizontal scroll bar.
				if (layout.RowHeaderHeight > GetHorizontalScrollBarHeight())
				{
					this.spreadControl.Invalidate(new Rectangle(layout.BodyX, layout.BodyY, layout.ViewportWidth, layout.BodyHeight));
				}
			}
		}
		/// <summary>
		/// Stores the guide position as a fraction of its range, measured from the right in
		/// right-to-left layout. Example: MinLeft 0, MaxLeft 400 and Left 100 give 0.25
		/// left-to-right and 0.75 right-to-left. A range of zero width leaves TabStripRatio
		/// unchanged instead of dividing by zero.
		/// </summary>
		private void EndTabSplitDrag()
		{
			if (tabSplitGuide != null)
			{
				tabSplitGuide.Hide();
				if (tabSplitGuide.MinLeft != tabSplitGuide.MaxLeft)
				{
					if (IsLeftToRight())
					{
						TabStripRatio = (tabSplitGuide.Left - tabSplitGuide.MinLeft) / (double)(tabSplitGuide.MaxLeft - tabSplitGuide.MinLeft);
					}
					else
					{
						TabStripRatio = (tabSplitGuide.MaxLeft - tabSplitGuide.Left) / (double)(tabSplitGuide.MaxLeft - tabSplitGuide.MinLeft);
					}
				}
				tabSplitGuide = null;
			}
			isResizingRow = false;
		}
		#endregion
	}
}
