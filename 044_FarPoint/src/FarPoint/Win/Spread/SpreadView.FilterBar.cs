/*
 * Paints the row-header highlight for selected rows and runs the editor that edits one column's
 * filter-bar item. The painter clips drawing to the row-header area of one row pane. It then draws
 * an overlay band for each highlighted row in preview-row mode, or for each selection range
 * otherwise. Filter-bar editing is tracked in shared fields: filterBarControl, activeEditor2,
 * FilterBarEditColumn, editSuspended and IsStoppingEdit. The Attach methods wire the editor's
 * events, and StopFilterBarEditing or CancelFilterBarEditing move focus and ask the editor to stop
 * or cancel. The editor's stop and cancel events then reach handlers that apply the value, detach
 * the handlers, release the control and reset the column to -1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView
	{
		/// <summary>
		/// Draws one overlay rectangle per highlighted row span in the row-header area of the given
		/// row pane, restoring the caller's clip region before returning.
		/// </summary>
		private void PaintSelectionHeaders(CellPaintingContext dc, int viewportIndex)
		{
			SheetView activeSheetView = GetSheetView();
			bool enabled = IsFillHandleVisible();
			// Nothing is drawn when there is no sheet, painting is off or has no painter, or the
			// sheet is read-only. The same holds when the fill handle is hidden or another sheet
			// is being edited. It also holds when the sheet lacks the legacy Protect behavior and
			// the edit-lock check with the given flag fails.
			if (activeSheetView == null || !spreadControl.PaintSelectionHeader || spreadControl.Painter == null || activeSheetView.EffectiveOperationMode == OperationMode.ReadOnly || !enabled
				|| this.EditingSheetViewIndex != -1 && this.EditingSheetViewIndex != this.ActiveSheetIndex
				|| ((activeSheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && !IsEditAllowed(activeSheetView.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)16384))
				) {
				return;
			}
			Graphics graphics = dc.Graphics;
			SegmentList headerInfoCollection = GetRowPane(viewportIndex, true);
			AxisBandList viewportList = GetColumnPanes();
			int visibleViewportCount = headerInfoCollection.Count;
			int colViewportCount = viewportList.Count;

			// With no visible row segments or no column bands there is no area to highlight.
			if (visibleViewportCount <= 0 || colViewportCount <= 0) {
				return;
			}
			// Graphics.Clip hands back a region object, so it is kept here, put back at the end
			// and disposed after that.
			Region saveClip = graphics.Clip;
			Rectangle newClip = new Rectangle(GetRowHeaderRight(), GetRowViewportTop(viewportIndex), GetRowHeaderWidth(), GetColumnViewportLeft(viewportIndex));
			graphics.IntersectClip(newClip);
			ICellPainter painter = spreadControl.Painter;
			// The last column band supplies the x-position and width used for every highlight
			// rectangle below.
			AxisBand viewportInfo = viewportList[colViewportCount-1];
			int hitTestHeight = HitTestHeight;

			// In preview-row mode each visible row segment is judged on its own: it is highlighted
			// if any of its cells is selected or it is the active row.
			if (activeSheetView.PreviewRowInfo.Visible) {
				ISheetSelectionModel selectionModel = activeSheetView.SelectionModel;
				int newRow = activeSheetView.ActiveRowIndex;

				int selWidth = viewportInfo.Start;
				int selHeight = viewportInfo.Size;
				for (int i = 0; i < visibleViewportCount; i++) {
					SheetSegment info = headerInfoCollection[i];
					int row = info.Index;
					bool partialSelected = selectionModel.IsAnyCellInRowSelected(row) || newRow == row;
					if (partialSelected) {
						int selTop = info.Origin;
						int selBottom = info.Size;
						// With the Enhanced indicator, a zero-size neighbour segment is drawn as a
						// resize marker, so the highlight is shrunk to leave it visible. Example:
						// origin 100, size 20, hitTestHeight 3 and a zero-size previous segment
						// give top 103 and height 17. If the next segment is also zero-size, the
						// height drops to 14.
						if (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced) {
							if (i > 0 && headerInfoCollection[i - 1].Size == 0) {
								selTop += hitTestHeight;
								selBottom -= hitTestHeight;
							}
							if (i < visibleViewportCount - 1 && headerInfoCollection[i + 1].Size == 0) {
								selBottom -= hitTestHeight;
							}
						}
						Rectangle selRect = new Rectangle(selWidth, selTop, selHeight, selBottom);
						painter.PaintPhase(dc, selRect, PaintPhase.Overlay);
					}
				}
			} else {
				GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager slm = activeSheetView.Worksheet.LayoutManager;
				// With no selections, the active cell stands in as a 1x1 range so the active row
				// still gets a highlight.
				CellRange[] selections = activeSheetView.GetSelections();
				int i1 = selections.Length;
				if (i1 == 0) {
					selections = new FarPoint.Win.Spread.Model.CellRange[] { new CellRange(activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex, 1, 1) };
				}

				// forceInvalidate is set only when there are no frozen columns and the first
				// column pane starts at column 0. Whole-row selections (Column == -1) are drawn
				// only in that case.
				bool forceInvalidate = false;
				SheetSegment topViewportInfo, bottomViewportInfo;
				if (activeSheetView.FrozenColumnCount == 0) {
					int firstCol = GetViewportLeftColumn(0);
					if (firstCol == 0) {
						AxisBandList cols = GetColumnPane(0, true);
						if (cols.Count > 0) {
							AxisBand firstVp = cols[0];
							if (firstVp.Index == firstCol) {
								forceInvalidate = true;
							}
						}
					}
				}

				for (int selIndex = 0; selIndex < selections.Length; selIndex++) {
					topViewportInfo = headerInfoCollection[0];
					bottomViewportInfo = headerInfoCollection[visibleViewportCount - 1];
					FarPoint.Win.Spread.Model.CellRange range = selections[selIndex];

					// A selection that overlaps a merged cell is widened to the merged area, so
					// the highlight covers every row of the merge.
					GrapeCity.Spreadsheet.Reference rangeMerge = ((GrapeCity.Spreadsheet.LayoutManager)slm).FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
					if (!rangeMerge.IsEmpty()) {
						range = new CellRange(rangeMerge);
					}
					int row1 = range.Row;
					int row2 = range.Row2;

					// Row -1 marks whole-column selections, which span every row of the sheet.
					if (row1 == -1) {
						row1 = 0;
						row2 = activeSheetView.RowCount - 1;
					}

					// The range is trimmed to visible rows; if none are visible, row1 ends up past
					// row2 and the range is skipped.
					row1 = FindVisibleRowForward(row1, false);
					row2 = FindVisibleRowBackward(row2, false);

					// RowOutOfRegion
					if (row1 > row2) {
						continue;
					}

					if (range.Column != -1 || forceInvalidate) {
						// RowOutOfRegion
						if (row1 > bottomViewportInfo.Index || row2 < topViewportInfo.Index || row1 > row2) {
							continue;
						}
						// For a whole-column selection the band keeps the pane's full top and
						// bottom instead of being narrowed to the range.
						bool colSel = range.Row == -1;

						int tv = topViewportInfo.Index;
						int top = topViewportInfo.Origin;
						int topIndex = 0;

						int bv = bottomViewportInfo.Index;
						int bottomIndex = visibleViewportCount - 1;

						// When the range starts below the pane's first row, the top moves to the
						// first visible segment at or after row1. A missing segment, or one past
						// row2, means the range has no visible rows here.
						if (!colSel && tv < row1) {
							topViewportInfo = headerInfoCollection.FindNextVisibleSegment(row1, out topIndex);
							if (topViewportInfo == null || topViewportInfo.Index > row2) continue;
							top = topViewportInfo.Origin;
						}

						// bottom is a height measured from top, not a coordinate. Example: top 40
						// and a last segment at origin 200 with size 20 give 180.
						int bottom = bottomViewportInfo.Origin + bottomViewportInfo.Size - top;

						// Mirrors the top search: the band ends at the last visible segment at or
						// before row2.
						if (!colSel && row2 < bv) {
							bottomViewportInfo = headerInfoCollection.FindPreviousVisibleSegment(row2, out bottomIndex);
							if (bottomViewportInfo == null || bottomViewportInfo.Index < row1) continue;
							bottom = bottomViewportInfo.Origin + bottomViewportInfo.Size - top;
						}

						// Same Enhanced shrink as in preview mode, but only when the band's own
						// end segment has a nonzero size.
						if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced) {
							if (topViewportInfo.Size > 0 && topIndex > 0 && headerInfoCollection[topIndex - 1].Size == 0) {
								top += hitTestHeight;
								bottom -= hitTestHeight;
							}
							if (bottomViewportInfo.Size > 0 && bottomIndex < visibleViewportCount - 1 && headerInfoCollection[bottomIndex + 1].Size == 0) {
								bottom -= hitTestHeight;
							}
						}
						Rectangle selRect = new Rectangle(viewportInfo.Start, top, viewportInfo.Size, bottom);
						painter.PaintPhase(dc, selRect, PaintPhase.Overlay);
					}
				}
			}
			graphics.SetClip(saveClip, System.Drawing.Drawing2D.CombineMode.Replace);
			saveClip.Dispose();
		}

		/// <summary>
		/// Rectangle of the filter bar for one pane index of the row-header layout. x and width
		/// come from the layout's start and size for that index, the y from RowCountPerPage plus
		/// ColumnsScrolled, and the height from ExtraHeight.
		/// </summary>
		public Rectangle GetFilterBarRectangle(int columnViewportIndex) 
		{
			GridLayout subSheetPosition = GetRowHeaderPane(true);
			return new Rectangle(subSheetPosition.GetRowStart(columnViewportIndex), subSheetPosition.RowCountPerPage + subSheetPosition.ColumnsScrolled, 
																	subSheetPosition.GetRowSize(columnViewportIndex), subSheetPosition.ExtraHeight);
		}

		/// <summary>
		/// Uses the same vertical band as GetFilterBarRectangle, so the header piece lines up with
		/// the per-pane bars; it starts at OriginX with width RowsScrolled.
		/// </summary>
		public Rectangle GetFilterBarHeaderRectangle() 
		{
			GridLayout subSheetPosition = GetRowHeaderPane(true);
		    return new Rectangle(subSheetPosition.OriginX, subSheetPosition.RowCountPerPage + subSheetPosition.ColumnsScrolled,
																	subSheetPosition.RowsScrolled, subSheetPosition.ExtraHeight);
		}

		#region FilterBar Editing

		/// <summary>
		/// Null whenever no filter-bar editor control is active.
		/// </summary>
		internal Control FilterBarEditingControl { get { return filterBarControl; } }

		/// <summary>
		/// Requires activeEditor2 to be non-null; callers check this before calling.
		/// </summary>
		void DetachEditorEvents2()
		{
			activeEditor2.EditingCanceled -= HandleEditingCanceled;
			activeEditor2.EditingStopped -= HandleEditingStopped;
		}

		/// <summary>
		/// Undoes AttachFilterBarHandlers. Calling it again has no further effect, because removing
		/// a delegate that is not subscribed does nothing.
		/// </summary>
		void DetachFilterBarHandlers()
		{
			if (filterBarControl == null || activeEditor2 == null)
			{
				return;
			}
			filterBarControl.LostFocus -= HandleEditorLostFocus;
			if (activeEditor2 is IFilterItemEditor)
			{
				(activeEditor2 as IFilterItemEditor).FilterItemValueChanged -= HandleFilterItemValueChanged;
			}
            if (filterBarControl is FilterBarEditor) // FilterBarEditor has more Event
			{
				(filterBarControl as FilterBarEditor).EndEditing -= HandleBarEndEditing;
				(filterBarControl as FilterBarEditor).CancelEditing -= HandleBarCancelEditing;
			}
			filterBarControl.Validating -= EditingControl_Validating;
			filterBarControl.Validated -= OnEditorIdle;
			if (activeEditor2 is FilterBarCellType)
			{
				(activeEditor2 as FilterBarCellType).DropDownSelectionChanging -= OnDropDownSelectionChanging;
			}
		}

		/// <summary>
		/// Forwards the editor's drop-down selection event to the control's own event; it is
		/// dropped when there is no control.
		/// </summary>
		void OnDropDownSelectionChanging(object sender, FilterBarDropDownSelectionChangingEventArgs e)
		{
			if (spreadControl != null)
			{
				spreadControl.RaiseFilterBarDropDownSelectionChanging(sender, e);
			}
		}

		/// <summary>
		/// The FilterBarEditor's own cancel and end signals are routed to the public cancel and
		/// stop methods.
		/// </summary>
		void HandleBarCancelEditing(object sender, EventArgs e)
		{
			CancelFilterBarEditing();
		}

		void HandleBarEndEditing(object sender, EventArgs e)
		{
			StopFilterBarEditing();
		}

		/// <summary>
		/// Applies the filter live each time the editor's item changes, without ending the edit. If
		/// reading the value throws, nothing is applied.
		/// </summary>
		void HandleFilterItemValueChanged(object sender, EventArgs e)
		{
			SheetView sheetView = GetSheetView();
			if (sheetView == null)
				return;

			bool ok = true;
			IFilterItem value = null;
			try
			{
				value = activeEditor2.GetEditorValue() as IFilterItem;
			}
			catch { ok = false; }

			bool valid = false;

			if (ok)
			{
				valid = activeEditor2.IsValid(value);
				try
				{
					if (valid)
					{
						IFilterItemEditor editor = activeEditor2 as IFilterItemEditor;
						if (editor == null || editor.IsValidFilterItem(value))
						{
							// The third argument is true only when the new item is the same object
							// as the column's current filter item, because the comparison is by
							// reference.
							sheetView.ApplyFilterItem(FilterBarEditColumn, value, (object)value == (object)sheetView.GetRowFilterItem(FilterBarEditColumn), true, -1, -1);
						}
						else
						{
							// When the editor rejects the item as a filter, the column's filter is
							// cleared but the typed text is kept in the filter bar.
							sheetView.ApplyFilterItem(FilterBarEditColumn, null, false, true, -1, -1);
							sheetView.FilterBar.SetValueText(value, FilterBarEditColumn);
						}
					}
				}
				catch (Exception ex)
				{
					// The error is offered to OnShowError first, and the default error display
					// runs only if that call returns false.
					if (!spreadControl.OnShowError(this, true, EditError.InvalidCellValue, this.editingRowIndex, FilterBarEditColumn, ResourceHolder.Resources.GetString("EditError.InvalidCellValue"), ex, false))
						spreadControl.ShowError(this, EditError.InvalidCellValue, this.editingRowIndex, FilterBarEditColumn);
				}
			}
		}

		/// <summary>
		/// Ends editing when focus leaves the editor, unless the focus moved to one of its children
		/// or its drop-down is open.
		/// </summary>
		void HandleEditorLostFocus(object sender, EventArgs e)
		{
			if (!((Control)sender).ContainsFocus)
			{
				if (filterBarControl is FilterBarEditor && (filterBarControl as FilterBarEditor).isShowDropdown)
					return;
				GridLayout subSheetPosition = GetRowHeaderPane(true);
				Point mousePoint = Control.MousePosition;
				mousePoint = spreadControl.PointToClient(mousePoint);

				int subSheetIndex = -2;
				if (Control.MouseButtons != MouseButtons.None)
				{
					// With a mouse button down, the pointer is hit-tested against the row-header
					// layout; -2 means it hit nothing.
					subSheetIndex = subSheetPosition.FindRowInViewport(mousePoint.X, mousePoint.Y);
					if (subSheetIndex != -2)
					{
						IsMouseInFilterBar = true;
					}
				}
				// Editing stops when the pointer is not over the filter bar or the owner has lost
				// focus entirely. If the control is still unfocused after a successful stop, its
				// lost-focus event is raised.
				if (!IsMouseInFilterBar || ((Owner.Focused == false) && (Owner.ContainsFocus == false)))
				{
					RalraNo spread = spreadControl;
					if (spread != null && StopFilterBarEditing())
					{
						if (!spread.Focused)
						{
							spread.RaiseLostFocus();
						}
						
					}
				}
			}
		}

		/// <summary>
		/// editSuspended blocks re-entry while focus moves and the control is released, since those
		/// steps can raise editor events again. While it is set, FilterBarEditMode reads false.
		/// </summary>
		void HandleEditingCanceled(object sender, EventArgs e)
		{
			if (FilterBarEditColumn < 0) return;
			if (activeEditor2 != null && !editSuspended)
			{
				editSuspended = true;
				DetachFilterBarHandlers();
				// Focus goes back to the filter-bar box if it is shown; otherwise it goes to the
				// control only if the control holds focus and no stop is in progress.
				if (this.FilterBarBox != null && this.FilterBarBox.Visible)
					this.FilterBarBox.Focus();
				else if (!IsStoppingEdit && spreadControl.ContainsFocus)
					spreadControl.Focus();
				DetachEditorEvents2();
				SetAutoImeMode();
				ReleaseFilterBarEditor();
				activeEditor2 = null;
				editSuspended = false;
				FilterBarEditColumn = -1;
			}
		}

		/// <summary>
		/// Commits the edited item through AddFilterItem. An unreadable value commits nothing, and
		/// neither does one that IsValid rejects. Handlers are detached before the value is read,
		/// so later editor events cannot re-enter.
		/// </summary>
		void HandleEditingStopped(object sender, EventArgs e)
		{
			if (FilterBarEditColumn < 0) return;
			SheetView sheetView = GetSheetView();
			if (sheetView == null || spreadControl == null)
				return;

			bool ok = true;
			if (activeEditor2 != null && !editSuspended)
			{
				editSuspended = true;
				DetachEditorEvents2();
				DetachFilterBarHandlers();
				// validate the incoming data
				bool valid = true;
				IFilterItem value = null;
				try
				{
					value = activeEditor2.GetEditorValue() as IFilterItem;
				}
				catch { ok = false; }
				if (ok)
				{
					valid = activeEditor2.IsValid(value);
					try
					{
						if (valid)
						{
							IFilterItemEditor editor = activeEditor2 as IFilterItemEditor;
							if (editor == null || editor.IsValidFilterItem(value))
							{
								sheetView.AddFilterItem(FilterBarEditColumn, value, false, -1, -1);
							}
							else
							{
								// A value the editor does not accept as a filter item clears the
								// column's filter and keeps only its text in the filter bar.
								sheetView.AddFilterItem(FilterBarEditColumn, null, false, -1, -1);
								sheetView.FilterBar.SetValueText(value, FilterBarEditColumn);
							}
						}
					}
					catch (Exception ex)
					{
						if (!spreadControl.OnShowError(this, true, EditError.InvalidCellValue, this.editingRowIndex, FilterBarEditColumn, ResourceHolder.Resources.GetString("EditError.InvalidCellValue"), ex, false))
							spreadControl.ShowError(this, EditError.InvalidCellValue, this.editingRowIndex, FilterBarEditColumn);
					}
				}

				if (this.FilterBarBox != null && this.FilterBarBox.Visible)
					this.FilterBarBox.Focus();
				else
				{
					if ((IsStoppingEdit == false) && (spreadControl.ContainsFocus))
						spreadControl.Focus();
				}

				if (filterBarControl != null)
				{
					SetAutoImeMode();
					ReleaseFilterBarEditor();
				}

				// Resetting these fields ends edit mode: FilterBarEditMode becomes false once the
				// control is released, and the column -1 makes later stop and cancel calls return
				// early.
				activeEditor2 = null;
				editSuspended = false;
				FilterBarEditColumn = -1;
			}
		}

		/// <summary>
		/// Removing before adding keeps each handler subscribed exactly once, even when this is
		/// called repeatedly for the same editor.
		/// </summary>
		void AttachEditorEvents()
		{
			activeEditor2.EditingCanceled -= HandleEditingCanceled;
			activeEditor2.EditingStopped -= HandleEditingStopped;
			activeEditor2.EditingCanceled += HandleEditingCanceled;
			activeEditor2.EditingStopped += HandleEditingStopped;
		}

		void AttachFilterBarHandlers()
		{
			if (filterBarControl == null || activeEditor2 == null)
			{
				return;
			}
			// Starts from a clean state for the same reason, so repeated attaches do not stack
			// handlers.
			DetachFilterBarHandlers();
			filterBarControl.LostFocus += HandleEditorLostFocus;
			if (activeEditor2 is IFilterItemEditor)
			{
				(activeEditor2 as IFilterItemEditor).FilterItemValueChanged += HandleFilterItemValueChanged;
			}
			if (filterBarControl is FilterBarEditor)
			{
				(filterBarControl as FilterBarEditor).EndEditing += HandleBarEndEditing;
				(filterBarControl as FilterBarEditor).CancelEditing += HandleBarCancelEditing;
			}
			// Validation events are wired only for controls that take part in validation.
			if (filterBarControl.CausesValidation)
			{
				filterBarControl.Validating += EditingControl_Validating;
				filterBarControl.Validated += OnEditorIdle;
			}
			if (activeEditor2 is FilterBarCellType)
			{
				(activeEditor2 as FilterBarCellType).DropDownSelectionChanging += OnDropDownSelectionChanging;
			}
		}

		/// <summary>
		/// Removes the overlay and then lets go of the editor control. Reusable editor controls are
		/// hidden and left in the control's collection, while others are removed from it.
		/// </summary>
		internal void ReleaseFilterBarEditor()
		{

			try
			{
				if (spreadControl != null && spreadControl.Controls.Contains(overlayControl))
					spreadControl.Controls.Remove(overlayControl);
			}
			catch { ;}

			if (activeEditor2 is IReuseEditorControl && filterBarControl != null)
			{
				DetachFilterBarHandlers();
				// Focus is moved to the control first so it is not left on a control that is being
				// hidden or removed.
				if (spreadControl != null && spreadControl.Controls.Contains(filterBarControl) && filterBarControl.Focused)
				{
					spreadControl.Focus();
				}
				filterBarControl.Visible = false;
				// Clearing filterBarControl is what makes FilterBarEditMode report false.
				filterBarControl = null;
			}
			else
			{
				if (filterBarControl != null)
				{
					try
					{
						if (spreadControl != null && spreadControl.Controls.Contains(filterBarControl))
						{
							if (filterBarControl.Focused)
								spreadControl.Focus();
							spreadControl.Controls.Remove(filterBarControl);
						}
					}
					catch { ;}

					if (filterBarControl != null)
					{
						DetachFilterBarHandlers();
						filterBarControl = null;
					}
				}
			}
		}

		/// <summary>Invalidates the area that the filter bar header is drawn into. Only for internal use.
		///  Use <see cref="InvalidateFilterBar()" /> when external invalidation is needed.
		/// </summary>
		protected void InvalidateFilterBarHeader()
		{
			// Invalidation is skipped while layout is suspended, invalidation is deferred or there
			// is no root container.
			if (this.LayoutSuspended || invalidationDeferred || RootContainer == null)
			{
				return;
			}
			if (spreadControl != null)
			{
				spreadControl.Invalidate(GetFilterBarHeaderRectangle());
			}
		}

		/// <summary>Invalidates the area that the filter bar is drawn into</summary>
		protected void InvalidateFilterBar()
		{
			if (this.LayoutSuspended || invalidationDeferred || RootContainer == null)
			{
				return;
			}
			if (spreadControl != null)
			{
				GridLayout subSheetPosition = GetRowHeaderPane(true);
				// Covers every pane index from -1 through RowCount, one before and one past the
				// layout's own rows.
				for (int i = -1; i < subSheetPosition.RowCount + 1; i++)
					InvalidateFilterBar(i);
			}
		}

		/// <summary>Invalidates the area that the filter bar for the specified viewpor is drawn into</summary>
		protected void InvalidateFilterBar(int columnViewPortIndex)
		{
			if (this.LayoutSuspended || invalidationDeferred || RootContainer == null)
			{
				return;
			}
			if (spreadControl != null)
			{
				spreadControl.Invalidate(GetFilterBarRectangle(columnViewPortIndex));
			}
		}

        /// <summary>In Flat Mode, Invalidates the area that the filter bar for the specified column</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		protected void InvalidateFilterBar(int column, int columnCount)
		{
			// Always uses the column-header span path of InvalidateFilterBarColumns.
			InvalidateFilterBarColumns(column, columnCount, true);
		}

		/// <summary>
		/// Invalidates the filter-bar strip over the given columns in every column pane, or the
		/// whole control when columnHeaderSpan is false. A filter bar of zero height invalidates
		/// nothing.
		/// </summary>
		internal void InvalidateFilterBarColumns(int column, int columnCount, bool columnHeaderSpan)
		{
			if (this.LayoutSuspended || invalidationDeferred || this.pendingSheet != null || RootContainer == null)
			{
				return;
			}
			if (columnHeaderSpan)
			{
				SheetView sheetView = GetSheetView();
				if (sheetView == null || spreadControl == null)
					return;

				GridLayout subSheetPosition = GetRowHeaderPane(true);
				int height = subSheetPosition.ExtraHeight;
				if (height > 0)
				{
					// Column -1 means all columns.
					if (column == -1)
					{
						column = 0;
						columnCount = sheetView.ColumnCount;
					}

					// The strip sits directly below the column header.
					int top = GetColumnHeaderBottom() + GetColumnHeaderHeight();
					for (int subSheetIndex = -1; subSheetIndex < subSheetPosition.RowCount + 1; subSheetIndex++)
					{
						AxisBandList viewportInfoCollection = GetColumnPane(subSheetIndex, true);
						for (int viportInfoIndex = 0; viportInfoIndex < viewportInfoCollection.Count; viportInfoIndex++)
						{
							AxisBand firstInfo = viewportInfoCollection[viportInfoIndex];
							// Consecutive bands inside [column, column + columnCount) are merged
							// into one rectangle. Example: column 2, count 3, bands 2..4 at starts
							// 50, 100, 150 with size 50 give x 50 and width 150.
							if ((column <= firstInfo.Index) && (firstInfo.Index < (column + columnCount)))
							{
								AxisBand lastInfo = firstInfo;

								// area of the next header may have to be included, too
								for (; viportInfoIndex + 1 < viewportInfoCollection.Count; viportInfoIndex++)
								{
									AxisBand info = viewportInfoCollection[viportInfoIndex + 1];
									if ((column <= info.Index) && (info.Index < (column + columnCount)))
									{
										lastInfo = info;
									}
									else
									{
										break;
									}
								}

								if (this.IsLeftToRight())
								{
									spreadControl.Invalidate(new Rectangle(firstInfo.Start, top,
																				 lastInfo.Start + lastInfo.Size - firstInfo.Start,
																				 height));
								}
								else
								{
									// In right-to-left layout the last band lies leftmost, so it
									// supplies x.
									spreadControl.Invalidate(new Rectangle(lastInfo.Start, top,
																				 firstInfo.Start + firstInfo.Size - lastInfo.Start,
																				 height));
								}
							}
						}
					}
					return;
				}
			}
			else
			{
				spreadControl.Invalidate();
			}
		}

		/// <summary>Exits the editing mode and saves the data in the editing buffer, when an edit was started with <see cref="FilterBarEditMode" />.</summary>
		/// <returns>True, when the editing was succesfully stopped. When false is returned the editing is unchanged</returns>
		public bool StopFilterBarEditing()
		{
			// Returns true at once when nothing is being edited or a stop is already running,
			// which keeps re-entrant calls harmless.
			if (!FilterBarEditMode || IsStoppingEdit || FilterBarEditColumn < 0) return true;

			// When the user clicks on a different sheet the active sheet is changed: 
			// Correct the active sheet index, now
			if (this.EditingSheetViewIndex != -1)
			{
				bool tmp = IsStoppingEdit;
				IsStoppingEdit = true;
				this.ActiveSheetIndex = this.EditingSheetViewIndex;
				this.EditingSheetViewIndex = -1;
				IsStoppingEdit = tmp;
			}
			SheetView sheetView = GetSheetView();
			if (sheetView == null)
				return false;

			// suspend propagation of lostfocus events, when the focus is moved by 
			// this very method from the Filetrbar to the underlying RalraNo
			this.IsStoppingEdit = true;
			ContainerControl container = this.spreadControl.FindForm();
			Control ctl;

			// Find out, in which control the focus is:
			if (container != null)
			{
				ctl = container;
				// Walks down from the form to the control that holds focus, stopping early at the
				// editor. If the chain breaks, the stop is abandoned and false is returned.
				while (ctl.ContainsFocus && !ctl.Focused)
				{
					bool searching = false;
					foreach (Control Owner in ctl.Controls)
					{
						if (Owner.ContainsFocus)
						{
							ctl = Owner;
							searching = true;
							break;
						}
					}
					if (searching == false)
					{
						this.IsStoppingEdit = false;
						return false;
					}

					if (ctl == filterBarControl)
					{
						break;
					}
				}
				Control old = container.ActiveControl; // memorize the control with active Focus

				IsCancelled = false;
				try
				{
					// Focus held by another control is confirmed by making it the form's active
					// control. Focus held by the editor, or absent from the form, goes to the
					// control instead.
					if (ctl != container &&
						ctl != filterBarControl &&
						ctl.IsDisposed == false &&
						container.IsDisposed == false)
					{
						container.ActiveControl = ctl;
					}
					else
						if (container.ContainsFocus == false || ctl == filterBarControl)
						{
							if ((spreadControl.IsDisposed == false && container.IsDisposed == false))
								container.ActiveControl = ctl = spreadControl;
						}
				}
				catch
				{
					container.ActiveControl = ctl = spreadControl;
				}

				// If IsCancelled is set while focus moves, the previous active control is restored
				// and editing continues.
				if (IsCancelled)
				{
					// focus could not be set to the requested control. Restore status.
					IsCancelled = IsStoppingEdit = false;
					container.ActiveControl = old;
					return false;
				}
			}
			else // no container. Now give the inner Control the focus
			{
				ctl = spreadControl;
			}

			if (activeEditor2 != null && filterBarControl != null && !filterBarControl.IsDisposed)
			{
				bool needStopEditing = false; // should the editor do stopEditing or cancel
				IFilterItem otherValue = sheetView.GetRowFilterItem(FilterBarEditColumn); // test old value
				IFilterItem value = null;
				bool ok = true;

				if (ok)
				{
					// validate the new value
					try
					{
						value = activeEditor2.GetEditorValue() as IFilterItem;
					}
					catch
					{
						if (!spreadControl.OnShowError(this, true, EditError.InvalidCellData, this.editingRowIndex, FilterBarEditColumn, ResourceHolder.Resources.GetString("EditError.InvalidCellData"), null, false))
							spreadControl.ShowError(this, EditError.InvalidCellData, this.editingRowIndex, FilterBarEditColumn);
					}

					// Stop is chosen only if the value differs from the current filter item.
					// Example: both null cancels; null versus an existing item stops.
					if ((value == null && otherValue != null) || (value != null && !value.Equals(otherValue)))
						needStopEditing = true;
				}

				if (needStopEditing)
				{
					// An invalid value is reported but the editor is still told to stop.
					if (activeEditor2.IsValid(value) == false)
						spreadControl.ShowError(this, EditError.InvalidCellValue, this.editingRowIndex, FilterBarEditColumn);
					activeEditor2.StopEditing();
				}
				else
				{
					activeEditor2.CancelEditing();
				}
			}
			FilterBarEditColumn = -1;
			IsStoppingEdit = false;
			// invalidate to remove focus line
			this.InvalidateFilterBarHeader();
			// Selection borders are refreshed once the editor is gone.
			if (IsTouchStatus)
			{
				touchSelectionGripperShouldBePainted = true;
				this.GetActiveWorkbook().UpdateSelectionBorders();
			}
			else if (PaintSelectionBorder)
				GetActiveWorkbook().UpdateSelectionBorders();

			return true;
		}

		/// <summary>Exits the editing mode and discards the data in the editing buffer</summary>
		/// <remarks>If the edit was canceled, no <see cref="SheetView.EditChanged" /> event is fired.</remarks>
		public void CancelFilterBarEditing()
		{
			// Returns at once when no column is being edited.
			if (FilterBarEditColumn < 0) return;

			// When the user clicks on a different sheet the active sheet is changed: 
			// Correct the active sheet index, now
			SheetView sheetView = GetSheetView();
			if (this.EditingSheetViewIndex != -1)
			{
				bool tmp = IsStoppingEdit;
				IsStoppingEdit = true;
				this.ActiveSheetIndex = this.EditingSheetViewIndex;
				this.EditingSheetViewIndex = -1;
				IsStoppingEdit = tmp;
			}

			if (sheetView != null)
			{
				// painting needs to be reset:
				if (!this.FilterBarEditMode || EffectiveAllowEditOverflow)
					this.InvalidateFilterBar(FilterBarEditColumn, 1);
			}
			if (filterBarControl != null && activeEditor2 != null)
			{
				// When edits may overflow and keepEditingOnCancel is false, cancel reverts the
				// editor to the stored filter item and restarts editing rather than leaving edit
				// mode.
				if (this.EffectiveAllowEditOverflow && keepEditingOnCancel == false)
				{
					SheetView sv = GetSheetView();
					if (sv != null)
					{
						activeEditor2.SetEditorValue(sv.GetRowFilterItem(FilterBarEditColumn));
						// Guards the case where SetEditorValue leads to the edit ending and
						// activeEditor2 being cleared.
						if (activeEditor2 == null)
							return;
						activeEditor2.StartEditing(null, this.EditModeReplace, this.ShowRowHeaders);
					}
				}
				else
				{
					activeEditor2.CancelEditing();
					FilterBarEditColumn = -1;
				}

				this.InvalidateFilterBarHeader();

				if (IsTouchStatus)
				{
					touchSelectionGripperShouldBePainted = true;
					GetActiveWorkbook().UpdateSelectionBorders();
				}
				else if (PaintSelectionBorder)
					GetActiveWorkbook().UpdateSelectionBorders();
			}
		}

		[
		DefaultValue(false),
		]
		internal bool FilterBarEditMode
		{
			// True only while an editor control exists and no stop or cancel handler is running.
			get
			{
				return !editSuspended && filterBarControl != null;
			}
			set
			{
				// Setting true opens the editor at FilterBarEditColumn in the active column pane.
				// Setting false, or setting true while suspended, stops editing instead.
				if (value && !editSuspended)
				{
					// Start edit filter bar
					this.ActivateFilterBarEditor(null, FilterBarEditColumn, GetActiveColumnPane(), false);
				}
				else
				{
					StopFilterBarEditing();
				}
			}
		}
		#endregion
	}
}
