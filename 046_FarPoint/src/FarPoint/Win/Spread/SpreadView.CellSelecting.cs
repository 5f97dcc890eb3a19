/*
 * Drives pointer-based selection on a sheet view. A start call goes through ApplySelectionRange:
 * it records the anchor, picks how the click changes the selection for each OperationMode, and
 * stores the row and column pane indices. Each pointer move then goes through
 * ContinueCellSelecting, which maps x and y to a target cell in those panes and extends or
 * replaces the selection. The stop calls raise leave, enter and selection-changed events, and
 * StopCellSelecting also copies the selection to other tab-selected worksheets. All of these work
 * on the sheet's SelectionModel, or on ModelessFormSelections while a modeless form is showing.
 * They share cached fields such as the last target cell and cachedHeight, which marks ranges added
 * during pinned-band selection and is -1 when there are none.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using GrapeCity.Spreadsheet;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Ends a column-header drag. When FlushPendingSelections finds pending ranges, it has
		/// already raised their events and repainted their column headers, so nothing else happens.
		/// Otherwise, if the selection changed and is not empty, SelectionChanged is raised once
		/// for the last range and that range's column header is repainted.
		/// </summary>
		protected void StopColumnSelecting()
		{
			SheetView activeSheetViewInternal = this.GetSheetView();
			this.columnSelecting = false;
			if (activeSheetViewInternal == null)
			{
				return;
			}
			// Under a modeless form the drag must not touch the sheet's own selection, so the
			// form's separate selection model is used.
			FarPoint.Win.Spread.Model.ISheetSelectionModel zOrder = ((!this.IsModelessFormShowing) ? activeSheetViewInternal.SelectionModel : this.ModelessFormSelections);
			if (!this.FlushPendingSelections(zOrder, false, true) && zOrder != null && zOrder.Count > 0 && this.selectionChanged)
			{
				FarPoint.Win.Spread.Model.CellRange cellRangeItem = zOrder[zOrder.Count - 1];
				// The extra tidy-up runs only for Normal mode with cell blocks enabled, cell
				// selection unit and multi-range policy, on a DefaultSheetSelectionModel over data
				// without group support.
				if (this.OperationMode == FarPoint.Win.Spread.OperationMode.Normal && (this.SelectionBlockOptionsInternal & FarPoint.Win.Spread.SelectionBlockOptions.Cells) == FarPoint.Win.Spread.SelectionBlockOptions.Cells && activeSheetViewInternal.SelectionUnitInternal == FarPoint.Win.Spread.Model.SelectionUnit.Cell && activeSheetViewInternal.SelectionPolicyInternal == FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange)
				{
					FarPoint.Win.Spread.Model.DefaultSheetSelectionModel model = zOrder as FarPoint.Win.Spread.Model.DefaultSheetSelectionModel;
					if (model != null && !(activeSheetViewInternal.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport))
					{
						if (!this.IsModelessFormShowing)
						{
							if (this.cachedHeight <= 0)
							{
								this.ClearAnchorSelection(activeSheetViewInternal, this.anchorRow4, this.anchorColumn2);
							}
							else
							{
								this.RefreshSelectedRanges(activeSheetViewInternal);
							}
							// Remembers the active cell once the tidy-up has settled it.
							this.cachedActiveColumn = activeSheetViewInternal.ActiveColumnIndex;
							this.cachedActiveRow = activeSheetViewInternal.ActiveRowIndex;
						}
						this.SetActiveViewportInternal(0, this.columnSelectionStart, false);
						if (zOrder.Count > 0)
						{
							// The tidy-up calls can change the range list, so the last range is
							// read again before it is reported.
							cellRangeItem = zOrder[zOrder.Count - 1];
						}
					}
				}
				this.Owner.RaiseSelectionChanged(this, cellRangeItem);
				this.InvalidateColumnHeaderCells(-1, cellRangeItem.Column, -1, 1);
			}
		}

		/// <summary>
		/// Returns false for chart sheets. When the workbook's LegacyBehaviors does not include
		/// Protect, the worksheet locks apply: with SelectUnlockedCells locked nothing can be
		/// selected, and with SelectLockedCells locked any locked cell in the inclusive rectangle
		/// row..row2 by column..column2 blocks the selection. When Protect is set, the lock checks
		/// are skipped. Callers pass inclusive ends: row 3 with 2 rows gives row2 = 4.
		/// </summary>
		internal bool CanSelectRange(SheetView sheet, int row, int column, int row2, int column2)
		{
			if (((ISheet)sheet.Worksheet).Type == WorksheetType.ChartSheet)
			{
				return false;
			}
			if ((sheet.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0)
			{
				if (!IsSheetUnlockedFor(sheet.Worksheet, WorksheetLocks.SelectUnlockedCells))
				{
					return false;
				}
				if (!IsSheetUnlockedFor(sheet.Worksheet, WorksheetLocks.SelectLockedCells) && sheet.HasLockedCells(row, column, row2, column2))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Starts a selection at one cell. extendColumns is null, so later drag steps follow the
		/// pointer on both axes.
		/// </summary>
		protected void StartCellSelecting(int rowPane, int columnPane, int row, int column)
		{
			this.ApplySelectionRange(rowPane, columnPane, row, column, 1, 1, null);
		}

		/// <summary>
		/// Decides the drag axis before fixing the counts. In Normal or ReadOnly mode with cell
		/// blocks enabled, a positive columnCount gives true, and a positive rowCount with
		/// columnCount of zero or less gives false. Any other case stays null. Negative counts then
		/// become 1, but zero is kept. Example: rowCount 3 and columnCount -1 give false, then a 3
		/// by 1 range.
		/// </summary>
		private void SetSelectionRange(int rowPane, int columnPane, int row, int column, int rowCount, int columnCount)
		{
			bool? nullable = null;
			if (this.OperationMode == FarPoint.Win.Spread.OperationMode.Normal || this.OperationMode == FarPoint.Win.Spread.OperationMode.ReadOnly)
			{
				if ((this.SelectionBlockOptionsInternal & FarPoint.Win.Spread.SelectionBlockOptions.Cells) == FarPoint.Win.Spread.SelectionBlockOptions.Cells && (rowCount > 0 || columnCount > 0))
				{
					nullable = new bool?(columnCount > 0);
				}
			}
			if (rowCount < 0)
			{
				rowCount = 1;
			}
			if (columnCount < 0)
			{
				columnCount = 1;
			}
			this.ApplySelectionRange(rowPane, columnPane, row, column, rowCount, columnCount, nullable);
		}

		/// <summary>
		/// Applies one click to the selection. It checks that the sheet can take a selection, ends
		/// or begins editing depending on mouse capture, and then branches on OperationMode and the
		/// modifier keys to replace, add, toggle or extend ranges. It moves the active cell,
		/// records the pivot and the panes for the drag that follows, and repaints the previously
		/// active headers. When CanSelectRange rejects the range, the call leaves without changing
		/// the selection or the active cell.
		/// </summary>
		private void ApplySelectionRange(int rowPane, int columnPane, int row, int column, int rowCount, int columnCount, bool? extendColumns)
		{
			// These hold the active cell from before the click. They are used at the end to
			// repaint that cell's row header, column header and column footer.
			int previousRow;
			int previousColumn;
			SheetView activeSheetViewInternal = this.GetSheetView();
			// Returns when there is no sheet view or the worksheet Type is not the zero enum
			// value.
			if (activeSheetViewInternal == null || ((ISheet)activeSheetViewInternal.Worksheet).Type != 0)
			{
				return;
			}
			if (!this.CanSelectRange(activeSheetViewInternal, row, column, row + rowCount - 1, column + columnCount - 1))
			{
				return;
			}
			this.CancelShapeEditing();
			// -2 means no pivot. If the call returns before the pivot is set near the end,
			// StopCellSelecting skips the leave and enter events.
			this.pivotColumn = -2;
			this.pivotRow = -2;
			this.MarkInvalidated();
			// While a modeless form is showing, selection goes on only when parentView2 is null
			// and the data model supports INameSupport.
			if (this.IsModelessFormShowing && (this.parentView2 != null || !(activeSheetViewInternal.DataModel is FarPoint.Win.Spread.Model.INameSupport)))
			{
				return;
			}
			if (!this.IsModelessFormShowing)
			{
				// The anchor fields keep the pre-click active cell. StopCellSelecting and
				// StopColumnSelecting pass them to ClearAnchorSelection.
				previousRow = this.anchorRow4 = activeSheetViewInternal.ActiveRowIndex;
				previousColumn = this.anchorColumn2 = activeSheetViewInternal.ActiveColumnIndex;
			}
			else
			{
				previousRow = this.anchorRow4 = this.ModelessActiveRow;
				previousColumn = this.anchorColumn2 = this.ModelessActiveColumn;
			}
			// An open editor is closed unless the click lands on the anchor cell itself and the
			// editor overlay has fields.
			if (this.ActiveEditorOverlay != null && (row != this.anchorRow4 || column != this.anchorColumn2 || !this.ActiveEditorOverlay.HasFields))
			{
				this.EndCellEdit();
			}
			if (this.IsTouchStatus || this.PaintSelectionBorder)
			{
				this.GetActiveWorkbook().RefreshSelectionPaint();
				this.InvalidateHoveredHeader();
			}
			// A null Owner counts as not capturing. Capture decides between TryBeginEdit and
			// TryEndEdit in each mode.
			bool capture = (this.Owner == null ? false : this.Owner.Capture);
			FarPoint.Win.Spread.Model.ISheetSelectionModel iSheetSelectionModel = (!this.IsModelessFormShowing ? activeSheetViewInternal.SelectionModel : this.ModelessFormSelections);
			Keys modifierKeys = System.Windows.Forms.Control.ModifierKeys;
			// Cleared on every click. It gets a value again only while cellSelecting is set in
			// cell unit mode, and a null value lets the drag follow both axes.
			this.extendByColumns = null;
			if (this.IsModelessFormShowing)
			{
				this.InvalidateSelections(iSheetSelectionModel);
			}
			switch (this.OperationMode)
			{
				case FarPoint.Win.Spread.OperationMode.Normal:
				case FarPoint.Win.Spread.OperationMode.ReadOnly:
				{
					// Without cell blocks a click gives a single anchored active cell, and no
					// SelectionChanging event is raised.
					if ((this.SelectionBlockOptionsInternal & FarPoint.Win.Spread.SelectionBlockOptions.Cells) != FarPoint.Win.Spread.SelectionBlockOptions.Cells)
					{
						iSheetSelectionModel.ClearSelection();
						if (!this.IsModelessFormShowing)
						{
							activeSheetViewInternal.SetActiveCell(row, column, false);
						}
						else
						{
							this.ModelessActiveRow = row;
							this.ModelessActiveColumn = column;
						}
						iSheetSelectionModel.SetAnchor(row, column);
						break;
					}
					else
					{
						if (!capture)
						{
							this.Owner.TryEndEdit(Step2.Stage3);
						}
						else
						{
							this.Owner.TryBeginEdit(Step2.Stage3);
						}
						// These store the column pane and row pane for ContinueCellSelecting and
						// the viewport call in StopCellSelecting. The field names do not match the
						// values they hold, so use them exactly as assigned here.
						this.lastMouseRow = columnPane;
						this.lastColumnSelectionFlags = rowPane;
						if (this.cellSelecting && activeSheetViewInternal.SelectionUnitInternal == FarPoint.Win.Spread.Model.SelectionUnit.Cell)
						{
							this.extendByColumns = extendColumns;
						}
						// The keys are compared for equality, so Ctrl+Shift counts as neither key.
						// The old selection is cleared unless Ctrl or Shift is held alone, a
						// formula editor is open, or touch multi-range tap mode is on.
						if (modifierKeys != Keys.Control)
						{
							if (this.formulaEditor == null && modifierKeys != Keys.Shift && (!this.IsTouchStatus || !this.IsMultiRangeTapMode()))
							{
								iSheetSelectionModel.ClearSelection();
							}
						}
						bool mIsTouchStatus = (!this.IsTouchStatus ? false : this.IsMultiRangeTapMode());
						// Shift extends the selection, Ctrl or a multi-range tap adds a range, and
						// anything else replaces the selection.
						if (modifierKeys != Keys.Shift)
						{
							if (modifierKeys == Keys.Control || mIsTouchStatus)
							{
								// The flag is set only while the event runs. A true return from
								// RaiseSelectionChanging skips the addition. Otherwise the range
								// grows to cover any merged cell it overlaps before it is added.
								this.isProcessingSelection = true;
								if (!this.Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount), row, column))
								{
									GrapeCity.Spreadsheet.Reference mergedCell = activeSheetViewInternal.Worksheet.Layout.FindOverlapMergedCell(row, column, row + rowCount - 1, column + columnCount - 1);
									if (!mergedCell.IsEmpty())
									{
										row = mergedCell.Row;
										column = mergedCell.Column;
										rowCount = mergedCell.RowCount;
										columnCount = mergedCell.ColumnCount;
									}
									iSheetSelectionModel.AddSelection(row, column, rowCount, columnCount);
								}
								this.isProcessingSelection = false;
							}
							else
							{
								// Without touch the range is widened by GetPreviewRange, and with
								// touch by GetSpanAwareRange. In both cases the anchor moves to
								// the widened range's top-left cell.
								if (!this.IsTouchStatus || (this.OperationMode != FarPoint.Win.Spread.OperationMode.Normal && this.OperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly))
								{
									FarPoint.Win.Spread.Model.CellRange previewRange = activeSheetViewInternal.GetPreviewRange(new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount));
									iSheetSelectionModel.SetSelection(previewRange.Row, previewRange.Column, previewRange.RowCount, previewRange.ColumnCount);
									iSheetSelectionModel.SetAnchor(previewRange.Row, previewRange.Column);
								}
								else
								{
									FarPoint.Win.Spread.Model.CellRange spanRange = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
									spanRange = activeSheetViewInternal.GetSpanAwareRange(spanRange);
									iSheetSelectionModel.SetSelection(spanRange.Row, spanRange.Column, spanRange.RowCount, spanRange.ColumnCount);
									iSheetSelectionModel.SetAnchor(spanRange.Row, spanRange.Column);
								}
							}
						}
						else
						{
							// When pinned rows or columns exist, the selection restarts at the
							// active cell. TryBuildSelectionRanges may then split the
							// active-to-clicked rectangle across the pinned bands, and
							// ApplySelection applies the pieces after the previous last range.
							GridLayout2 layout = this.GetViewportLayout(true);
							bool isPinnedRowAvailable = this.IsPinnedRowAvailable();
							bool isPinnedColumnAvailable = this.IsPinnedColumnAvailable();
							bool flag = (isPinnedRowAvailable ? true : isPinnedColumnAvailable);
							if (flag)
							{
								iSheetSelectionModel.ClearSelection();
								iSheetSelectionModel.SetAnchor(activeSheetViewInternal.ActiveRowIndex, activeSheetViewInternal.ActiveColumnIndex);
							}
							List<FarPoint.Win.Spread.Model.CellRange> pinnedRanges = null;
							if (!flag || this.IsModelessFormShowing || !this.TryBuildSelectionRanges(activeSheetViewInternal, activeSheetViewInternal.ActiveRowIndex, activeSheetViewInternal.ActiveColumnIndex, row, column, out pinnedRanges, layout.ColumnBands, layout.RowBands))
							{
								// This is the plain Shift extend. It is skipped when the model's
								// preview of the extended range is null or includes cells that
								// CanSelectRange rejects.
								bool canExtend = true;
								FarPoint.Win.Spread.Model.IQuerySelection iQuerySelection = iSheetSelectionModel as FarPoint.Win.Spread.Model.IQuerySelection;
								if (iQuerySelection != null)
								{
									FarPoint.Win.Spread.Model.CellRange extendedRange = iQuerySelection.GetExtendedSelection(row, column);
									if (extendedRange == null || !this.CanSelectRange(activeSheetViewInternal, extendedRange.Row, extendedRange.Column, extendedRange.Row2, extendedRange.Column2))
									{
										canExtend = false;
									}
								}
								if (canExtend)
								{
									iSheetSelectionModel.ExtendSelection(row, column);
								}
							}
							else
							{
								FarPoint.Win.Spread.Model.CellRange lastRange = null;
								if (iSheetSelectionModel.Count > 0)
								{
									lastRange = iSheetSelectionModel[iSheetSelectionModel.Count - 1];
								}
								ApplySelection(this, activeSheetViewInternal, lastRange, iSheetSelectionModel, pinnedRanges);
							}
						}
						// Shift leaves the active cell where it is. While a formula editor is
						// open, the active cell moves only when no range is being moved and
						// isInitialized2 is false.
						if (modifierKeys != Keys.Shift)
						{
							if (!this.IsModelessFormShowing)
							{
								if (this.formulaEditor == null)
								{
									activeSheetViewInternal.SetActiveCell(row, column, false);
								}
								else if (!this.IsMovingRange && !this.isInitialized2)
								{
									activeSheetViewInternal.SetActiveCell(row, column, false);
								}
							}
							else
							{
								this.ModelessActiveRow = row;
								this.ModelessActiveColumn = column;
							}
						}
						break;
					}
				}
				// Column -1 with count -1 stands for whole rows. The event is raised only when the
				// clicked row is not yet selected, and a true return ends the whole call with no
				// repaint. The anchor keeps the clicked column.
				case FarPoint.Win.Spread.OperationMode.RowMode:
				{
					if (!iSheetSelectionModel.IsSelected(row, -1) && this.Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(row, -1, rowCount, -1), row, -1))
					{
						return;
					}
					if (!capture)
					{
						this.Owner.TryEndEdit(Step2.Stage3);
					}
					else
					{
						this.Owner.TryBeginEdit(Step2.Stage3);
					}
					this.lastMouseRow = columnPane;
					this.lastColumnSelectionFlags = rowPane;
					iSheetSelectionModel.SetSelection(row, -1, rowCount, -1);
					iSheetSelectionModel.SetAnchor(row, column);
					if (!this.IsModelessFormShowing)
					{
						activeSheetViewInternal.SetActiveCell(row, column, false);
					}
					else
					{
						this.ModelessActiveRow = row;
						this.ModelessActiveColumn = column;
					}
					break;
				}
				// Works like RowMode but does not set an anchor.
				case FarPoint.Win.Spread.OperationMode.SingleSelect:
				{
					if (!iSheetSelectionModel.IsSelected(row, -1) && this.Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(row, -1, rowCount, -1), row, -1))
					{
						return;
					}
					if (!capture)
					{
						this.Owner.TryEndEdit(Step2.Stage3);
					}
					else
					{
						this.Owner.TryBeginEdit(Step2.Stage3);
					}
					this.lastMouseRow = columnPane;
					this.lastColumnSelectionFlags = rowPane;
					iSheetSelectionModel.SetSelection(row, -1, rowCount, -1);
					if (!this.IsModelessFormShowing)
					{
						activeSheetViewInternal.SetActiveCell(row, column, false);
					}
					else
					{
						this.ModelessActiveRow = row;
						this.ModelessActiveColumn = column;
					}
					break;
				}
				// A click toggles a row. An unselected row is added after the event allows it. A
				// selected row is removed, but when it is the only range the whole selection is
				// cleared instead: through the worksheet view, or through DefaultSelectionModel
				// under a modeless form. The active cell moves whatever the event returns.
				case FarPoint.Win.Spread.OperationMode.MultiSelect:
				{
					if (!capture)
					{
						this.Owner.TryEndEdit(Step2.Stage3);
					}
					else
					{
						this.Owner.TryBeginEdit(Step2.Stage3);
					}
					this.lastMouseRow = columnPane;
					this.lastColumnSelectionFlags = rowPane;
					if (!iSheetSelectionModel.IsSelected(row, -1))
					{
						if (!this.Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(row, -1, rowCount, -1), row, -1))
						{
							iSheetSelectionModel.AddSelection(row, -1, rowCount, -1);
						}
					}
					else if (!this.Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(row, -1, rowCount, -1), row, -1))
					{
						bool flag1 = false;
						if (iSheetSelectionModel.Count == 1)
						{
							FarPoint.Win.Spread.Model.CellRange rangeItem = iSheetSelectionModel[0];
							if (rangeItem.Row == row && rangeItem.RowCount == rowCount && rangeItem.Column == -1)
							{
								flag1 = true;
							}
						}
						if (!flag1)
						{
							iSheetSelectionModel.RemoveSelection(row, -1, rowCount, -1);
						}
						else if (!this.IsModelessFormShowing)
						{
							activeSheetViewInternal.Worksheet.View.ClearSelections(true);
						}
						else
						{
							this.DefaultSelectionModel.ClearSelection();
						}
						iSheetSelectionModel.SetAnchor(row, column);
					}
					if (!this.IsModelessFormShowing)
					{
						activeSheetViewInternal.SetActiveCell(row, column, false);
					}
					else
					{
						this.ModelessActiveRow = row;
						this.ModelessActiveColumn = column;
					}
					break;
				}
				// These tests are bitwise, so Ctrl+Shift counts as Shift here. A plain click
				// replaces the selection with the row and raises no event. Ctrl toggles the row
				// the way MultiSelect does, and Shift extends the selection over whole rows from
				// the anchor.
				case FarPoint.Win.Spread.OperationMode.ExtendedSelect:
				{
					if (!capture)
					{
						this.Owner.TryEndEdit(Step2.Stage3);
					}
					else
					{
						this.Owner.TryBeginEdit(Step2.Stage3);
					}
					this.lastMouseRow = columnPane;
					this.lastColumnSelectionFlags = rowPane;
					if ((modifierKeys & Keys.Shift) != Keys.Shift)
					{
						if ((modifierKeys & Keys.Control) != Keys.Control)
						{
							iSheetSelectionModel.SetSelection(row, -1, rowCount, -1);
							iSheetSelectionModel.SetAnchor(row, column);
						}
						else
						{
							this.isProcessingSelection = true;
							if (!this.Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(row, -1, rowCount, -1), row, -1))
							{
								if (!iSheetSelectionModel.IsSelected(row, -1))
								{
									iSheetSelectionModel.AddSelection(row, -1, rowCount, -1);
								}
								else
								{
									bool flag2 = false;
									if (iSheetSelectionModel.Count == 1)
									{
										FarPoint.Win.Spread.Model.CellRange cellRangeItem = iSheetSelectionModel[0];
										if (cellRangeItem.Row == row && cellRangeItem.RowCount == rowCount && cellRangeItem.Column == -1)
										{
											flag2 = true;
										}
									}
									if (!flag2)
									{
										iSheetSelectionModel.RemoveSelection(row, -1, rowCount, -1);
									}
									else if (!this.IsModelessFormShowing)
									{
										activeSheetViewInternal.Worksheet.View.ClearSelections(true);
									}
									else
									{
										this.DefaultSelectionModel.ClearSelection();
									}
									iSheetSelectionModel.SetAnchor(row, column);
								}
							}
							this.isProcessingSelection = false;
						}
					}
					else
					{
						iSheetSelectionModel.ExtendSelection(row, -1);
					}
					if (!this.IsModelessFormShowing)
					{
						activeSheetViewInternal.SetActiveCell(row, column, false);
					}
					else
					{
						this.ModelessActiveRow = row;
						this.ModelessActiveColumn = column;
					}
					break;
				}
			}
			// Outside a modeless form these take the active cell that results from the click.
			// StopCellSelecting compares them with the later active cell to decide whether to
			// raise leave and enter events.
			this.pivotColumn = (!this.IsModelessFormShowing ? activeSheetViewInternal.ActiveColumnIndex : this.ModelessActiveColumn);
			this.pivotRow = (!this.IsModelessFormShowing ? activeSheetViewInternal.ActiveRowIndex : this.ModelessActiveColumn);
			// The hit panes become the active viewport, and the old active row and column get
			// their headers and footer repainted.
			this.SetActiveViewportInternal(rowPane, columnPane, true);
			this.InvalidateRowHeaderCells(previousRow, -1, 1, -1);
			this.InvalidateColumnHeaderCells(-1, previousColumn, -1, 1);
			this.InvalidateColumnFooterCells(-1, previousColumn, -1, 1);
			this.FlushPendingInvalidations(true);
			this.RefreshSheetLayout();
			// -1 clears the last-target cache, so the first drag step is not taken as a repeat of
			// an old target.
			this.lastSelectionRow = -1;
			this.cachedWidth = -1;
		}

		/// <summary>
		/// Handles one pointer move during a cell drag, using the panes stored at the start.
		/// Nothing happens when x or y misses a row or column pane. Each step computes a target
		/// cell, removes ranges left over from the previous pinned-band step, raises
		/// SelectionChanging, and then extends or moves the selection for the current
		/// OperationMode.
		/// </summary>
		protected void ContinueCellSelecting(int x, int y)
		{
			SheetView activeSheetViewInternal = this.GetSheetView();
			if (activeSheetViewInternal == null)
			{
				return;
			}
			BandRange rowHit = this.GetRowHitPane(this.lastColumnSelectionFlags, y, true);
			ColumnSegment columnHit = this.GetColumnHitPane(this.lastMouseRow, x, true);
			CellSpanInfo spanHit = this.GetSpanRange(this.lastColumnSelectionFlags, this.lastMouseRow, x, y);
			GridLayout2 layout = this.GetViewportLayout(true);
			bool isPinnedRowAvailable = this.IsPinnedRowAvailable();
			bool isPinnedColumnAvailable = this.IsPinnedColumnAvailable();
			bool hasPinned = (isPinnedRowAvailable ? true : isPinnedColumnAvailable);
			if (rowHit != null && columnHit != null)
			{
				FarPoint.Win.Spread.Model.CellRange lastRange = null;
				FarPoint.Win.Spread.Model.ISheetSelectionModel iSheetSelectionModel1 = (!this.IsModelessFormShowing ? activeSheetViewInternal.SelectionModel : this.ModelessFormSelections);
				if (iSheetSelectionModel1.Count > 0)
				{
					lastRange = iSheetSelectionModel1[iSheetSelectionModel1.Count - 1];
				}
				// With extendByColumns null both axes follow the pointer. With true, the row
				// follows the pointer and the column stays at the last range's right edge. With
				// false, the column follows and the row stays at the bottom edge. Example: the
				// last range starts at row 2 with 3 rows, so false gives targetRow 4.
				int targetRow = (!this.extendByColumns.HasValue || this.extendByColumns.Value || lastRange == null ? rowHit.Origin : lastRange.Row + lastRange.RowCount - 1);
				int targetColumn = (!this.extendByColumns.HasValue || !this.extendByColumns.Value || lastRange == null ? columnHit.Index : lastRange.Column + lastRange.ColumnCount - 1);
				if ((this.IsTouchStatus || this.spreadControl.PaintSelectionBorder) && (this.OperationMode == FarPoint.Win.Spread.OperationMode.Normal || this.OperationMode == FarPoint.Win.Spread.OperationMode.ReadOnly))
				{
					this.ExtendSelectionAnchor(ref targetRow, ref targetColumn, true);
				}
				if (!this.extendByColumns.HasValue)
				{
					// Only for a free drag. When the pointer lies before the hit column's start
					// and outside any span and pinned column, the target is clamped to at most the
					// viewport's leftmost column. Rows are clamped the same way.
					if (spanHit == null && x < columnHit.Start && (!isPinnedColumnAvailable || !ContainsPinnedIndex(targetColumn, layout.RowBands)))
					{
						targetColumn = Math.Min(targetColumn, this.GetViewportLeftColumn(this.columnSelectionStart));
					}
					if (spanHit == null && y < rowHit.Start && (!isPinnedRowAvailable || !ContainsPinnedIndex(targetRow, layout.ColumnBands)))
					{
						targetRow = Math.Min(targetRow, this.GetViewportTopRow(this.rowSelectionStart));
					}
				}
				// A pointer that stays over the same target cell causes no work and no events.
				if (this.cachedWidth == targetColumn && this.lastSelectionRow == targetRow)
				{
					return;
				}
				this.lastSelectionRow = targetRow;
				this.cachedWidth = targetColumn;
				this.RemoveTransientSelections(activeSheetViewInternal, iSheetSelectionModel1);
				int eventRow = targetRow;
				int eventColumn = targetColumn;
				List<FarPoint.Win.Spread.Model.CellRange> pinnedRanges = null;
				FarPoint.Win.Spread.Model.CellRange extendedRange = null;
				bool insideSpan = false;
				// insideSpan becomes true when the target cell's span contains a selected range.
				// Under touch with the mouse captured and no view index remapping, the loop does
				// not stop early, so the last range decides the result. When the preview row is
				// visible, that range must also start on the span's top row.
				FarPoint.Win.Spread.Model.CellRange spanRange = activeSheetViewInternal.SpanModel.Find(targetRow, targetColumn);
				if (spanRange != null)
				{
					int count = iSheetSelectionModel1.Count;
					for (int i = 0; i < count; i++)
					{
						FarPoint.Win.Spread.Model.CellRange cellRangeItem = iSheetSelectionModel1[i];
						if (!this.IsTouchStatus || !this.isMouseCaptured)
						{
							if (spanRange.Contains(cellRangeItem))
							{
								insideSpan = true;
								break;
							}
						}
						else if (!activeSheetViewInternal.Models.IsAnyColumnViewIndexSet() && !activeSheetViewInternal.Models.IsAnyRowViewIndexSet())
						{
							if (activeSheetViewInternal.PreviewRowInfo.Visible)
							{
								insideSpan = (spanRange.Row != cellRangeItem.Row ? false : spanRange.Contains(cellRangeItem));
							}
							else
							{
								insideSpan = spanRange.Contains(cellRangeItem);
							}
						}
					}
				}
				// Works out the range that SelectionChanging will report. A successful pinned
				// split leaves extendedRange null and fills pinnedRanges instead. The row modes
				// report one whole row, and ExtendedSelect reports the model's preview for whole
				// rows.
				switch (this.OperationMode)
				{
					case FarPoint.Win.Spread.OperationMode.Normal:
					case FarPoint.Win.Spread.OperationMode.ReadOnly:
					{
						if (!insideSpan)
						{
							FarPoint.Win.Spread.Model.IQuerySelection querySelection = iSheetSelectionModel1 as FarPoint.Win.Spread.Model.IQuerySelection;
							if (querySelection != null)
							{
								if (this.IsModelessFormShowing || !hasPinned || !this.TryBuildSelectionRanges(activeSheetViewInternal, activeSheetViewInternal.ActiveRowIndex, activeSheetViewInternal.ActiveColumnIndex, rowHit.Origin, columnHit.Index, out pinnedRanges, layout.ColumnBands, layout.RowBands))
								{
									extendedRange = querySelection.GetExtendedSelection(targetRow, targetColumn);
								}
							}
						}
						break;
					}
					case FarPoint.Win.Spread.OperationMode.RowMode:
					{
						extendedRange = new FarPoint.Win.Spread.Model.CellRange(targetRow, -1, 1, -1);
						break;
					}
					case FarPoint.Win.Spread.OperationMode.SingleSelect:
					{
						extendedRange = new FarPoint.Win.Spread.Model.CellRange(targetRow, -1, 1, -1);
						break;
					}
					case FarPoint.Win.Spread.OperationMode.MultiSelect:
					{
						extendedRange = new FarPoint.Win.Spread.Model.CellRange(targetRow, -1, 1, -1);
						break;
					}
					case FarPoint.Win.Spread.OperationMode.ExtendedSelect:
					{
						if (iSheetSelectionModel1 is FarPoint.Win.Spread.Model.IQuerySelection)
						{
							extendedRange = ((FarPoint.Win.Spread.Model.IQuerySelection)iSheetSelectionModel1).GetExtendedSelection(targetRow, -1);
						}
						break;
					}
				}
				// A touch drag that lands inside a span snaps to the span's top-left cell. The
				// reported range shrinks to 1 by 1 and the model is told through OnRangeChanged.
				if (this.IsTouchStatus && iSheetSelectionModel1 is IRangeChangeNotifier && !activeSheetViewInternal.Models.IsAnyColumnViewIndexSet() && !activeSheetViewInternal.Models.IsAnyRowViewIndexSet() && extendedRange != null && extendedRange.Row != -1 && extendedRange.Column != -1)
				{
					FarPoint.Win.Spread.Model.CellRange touchSpan = activeSheetViewInternal.SpanModel.Find(extendedRange.Row, extendedRange.Column);
					if (touchSpan != null && touchSpan.Contains(extendedRange))
					{
						eventRow = targetRow = touchSpan.Row;
						eventColumn = targetColumn = touchSpan.Column;
						extendedRange = new FarPoint.Win.Spread.Model.CellRange(targetRow, targetColumn, 1, 1);
						((IRangeChangeNotifier)iSheetSelectionModel1).OnRangeChanged(targetRow, targetColumn);
					}
				}
				// A locked range ends the step without any change. The target cache was already
				// updated, so moves within the same cell do not try again.
				if (extendedRange != null && !this.CanSelectRange(activeSheetViewInternal, extendedRange.Row, extendedRange.Column, extendedRange.Row2, extendedRange.Column2))
				{
					return;
				}
				// Each pinned piece raises its own SelectionChanging, and the first true return
				// stops the step. A single range raises the event only when it differs from the
				// current last range.
				if (pinnedRanges != null)
				{
					foreach (FarPoint.Win.Spread.Model.CellRange pinnedRange in pinnedRanges)
					{
						if (!this.Owner.RaiseSelectionChanging(this, pinnedRange, eventRow, eventColumn))
						{
							continue;
						}
						return;
					}
				}
				else if (extendedRange != null && !extendedRange.Equals(lastRange) && this.Owner.RaiseSelectionChanging(this, extendedRange, eventRow, eventColumn))
				{
					return;
				}
				switch (this.OperationMode)
				{
					case FarPoint.Win.Spread.OperationMode.Normal:
					case FarPoint.Win.Spread.OperationMode.ReadOnly:
					{
						if (!insideSpan)
						{
							// cachedHeight is set to the range count before ApplySelection adds
							// pieces. The next RemoveTransientSelections and
							// FlushPendingSelections then start at index cachedHeight - 1. The
							// cache takes the raw hit cell, not the adjusted target.
							if (pinnedRanges == null)
							{
								iSheetSelectionModel1.ExtendSelection(targetRow, targetColumn);
								this.cachedHeight = -1;
							}
							else
							{
								this.lastSelectionRow = rowHit.Origin;
								this.cachedWidth = columnHit.Index;
								this.cachedHeight = iSheetSelectionModel1.Count;
								extendedRange = ApplySelection(this, activeSheetViewInternal, lastRange, iSheetSelectionModel1, pinnedRanges);
							}
						}
						break;
					}
					// In every row mode eventColumn is reset to 0 before
					// CheckAfterSelectionChanging runs.
					case FarPoint.Win.Spread.OperationMode.RowMode:
					{
						iSheetSelectionModel1.SetAnchor(eventRow, eventColumn);
						iSheetSelectionModel1.SetSelection(eventRow, -1, 1, -1);
						if (!this.IsModelessFormShowing)
						{
							activeSheetViewInternal.SetActiveCell(eventRow, eventColumn, false);
						}
						else
						{
							this.ModelessActiveRow = eventRow;
							this.ModelessActiveColumn = eventColumn;
						}
						eventColumn = 0;
						break;
					}
					case FarPoint.Win.Spread.OperationMode.SingleSelect:
					{
						iSheetSelectionModel1.SetSelection(targetRow, -1, 1, -1);
						if (!this.IsModelessFormShowing)
						{
							activeSheetViewInternal.SetActiveCell(targetRow, activeSheetViewInternal.ActiveColumnIndex, false);
						}
						else
						{
							this.ModelessActiveRow = targetRow;
							this.ModelessActiveColumn = activeSheetViewInternal.ActiveColumnIndex;
						}
						eventColumn = 0;
						break;
					}
					case FarPoint.Win.Spread.OperationMode.MultiSelect:
					{
						if (!this.IsModelessFormShowing)
						{
							activeSheetViewInternal.SetActiveCell(targetRow, activeSheetViewInternal.ActiveColumnIndex, false);
						}
						else
						{
							this.ModelessActiveRow = targetRow;
							this.ModelessActiveColumn = activeSheetViewInternal.ActiveColumnIndex;
						}
						iSheetSelectionModel1.SetAnchor(targetRow, activeSheetViewInternal.ActiveColumnIndex);
						eventColumn = 0;
						break;
					}
					case FarPoint.Win.Spread.OperationMode.ExtendedSelect:
					{
						if (!this.IsModelessFormShowing)
						{
							activeSheetViewInternal.SetActiveCell(targetRow, activeSheetViewInternal.ActiveColumnIndex, false);
						}
						else
						{
							this.ModelessActiveRow = targetRow;
							this.ModelessActiveColumn = activeSheetViewInternal.ActiveColumnIndex;
						}
						iSheetSelectionModel1.ExtendSelection(targetRow, -1);
						eventColumn = 0;
						break;
					}
				}
				// extendedRange can be null here, or the result of ApplySelection after a pinned
				// split.
				this.spreadControl.CheckAfterSelectionChanging(this, extendedRange, eventRow, eventColumn);
			}
		}

		/// <summary>
		/// When pinned-band pieces are pending, walks the list from the end down to index
		/// max(cachedHeight - 1, 0). It removes, through the worksheet view, each range that does
		/// not contain the active cell and repaints it. Going backwards keeps lower indices valid
		/// while items are removed. Example: cachedHeight 3 and count 5 check indices 4, 3 and 2.
		/// The method does not reset cachedHeight.
		/// </summary>
		private void RemoveTransientSelections(SheetView sheet, FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel)
		{
			if (this.cachedHeight != -1)
			{
				int count = selectionModel.Count;
				int firstIndex = Math.Max(this.cachedHeight - 1, 0);
				int activeRowIndex = sheet.ActiveRowIndex;
				int activeColumnIndex = sheet.ActiveColumnIndex;
				for (int i = count - 1; i >= firstIndex; i--)
				{
					FarPoint.Win.Spread.Model.CellRange cellRangeItem = selectionModel[i];
					if (cellRangeItem != null && !cellRangeItem.Contains(activeRowIndex, activeColumnIndex))
					{
						sheet.Worksheet.View.RemoveAt(i);
						this.InvalidateRangeWithHeaders(cellRangeItem.Row, cellRangeItem.Column, cellRangeItem.RowCount, cellRangeItem.ColumnCount);
					}
				}
				// The anchor goes back to the active cell so that the next extend starts from it.
				selectionModel.SetAnchor(activeRowIndex, activeColumnIndex);
			}
		}

		/// <summary>
		/// Ends a cell drag. It raises leave and enter events when the active cell moved away from
		/// the pivot, tidies multi-range selections, and reports SelectionChanged. Outside a
		/// modeless form it then copies the result to the other tab-selected worksheets.
		/// </summary>
		protected void StopCellSelecting()
		{
			this.Owner.TryEndEdit(Step2.Stage3);
			this.IsSelectionStarted = this.IsSelectionChanged = this.IsSelectionFinalized = false;
			SheetView activeSheetViewInternal = this.GetSheetView();
			if (activeSheetViewInternal == null || activeSheetViewInternal.IsChartsheet)
			{
				return;
			}
			if (!this.IsModelessFormShowing)
			{
				bool isModified = true;
				int activeRowIndex = activeSheetViewInternal.ActiveRowIndex;
				int activeColumnIndex = activeSheetViewInternal.ActiveColumnIndex;
				// A true return from RaiseLeaveCell puts the active cell back at the pivot and
				// suppresses EnterCell. On a false return, the handler's ref row and column are
				// applied when they differ, and EnterCell reports the resulting cell. The row
				// modes also reselect the whole row, and RowMode re-anchors it as well.
				if (this.pivotRow != -2 && this.pivotColumn != -2 && (this.pivotRow != activeSheetViewInternal.ActiveRowIndex || this.pivotColumn != activeSheetViewInternal.ActiveColumnIndex))
				{
					switch (this.OperationMode)
					{
						case FarPoint.Win.Spread.OperationMode.RowMode:
						{
							isModified = this.spreadControl.RaiseLeaveCell(this, this.pivotRow, this.pivotColumn, ref activeRowIndex, ref activeColumnIndex);
							if (isModified)
							{
								activeRowIndex = this.pivotRow;
								activeColumnIndex = this.pivotColumn;
							}
							if (activeSheetViewInternal.ActiveRowIndex != activeRowIndex || activeSheetViewInternal.ActiveColumnIndex != activeColumnIndex)
							{
								activeSheetViewInternal.SelectionModel.SetAnchor(activeRowIndex, activeColumnIndex);
								activeSheetViewInternal.SelectionModel.SetSelection(activeRowIndex, -1, 1, -1);
								activeSheetViewInternal.SetActiveCell(activeRowIndex, activeColumnIndex, false);
								break;
							}
							break;
						}
						case FarPoint.Win.Spread.OperationMode.SingleSelect:
						{
							isModified = this.spreadControl.RaiseLeaveCell(this, this.pivotRow, this.pivotColumn, ref activeRowIndex, ref activeColumnIndex);
							if (isModified)
							{
								activeRowIndex = this.pivotRow;
								activeColumnIndex = this.pivotColumn;
							}
							if (activeSheetViewInternal.ActiveRowIndex != activeRowIndex || activeSheetViewInternal.ActiveColumnIndex != activeColumnIndex)
							{
								activeSheetViewInternal.SelectionModel.SetSelection(activeRowIndex, -1, 1, -1);
								activeSheetViewInternal.SetActiveCell(activeRowIndex, activeColumnIndex, false);
								break;
							}
							break;
						}
						case FarPoint.Win.Spread.OperationMode.MultiSelect:
						case FarPoint.Win.Spread.OperationMode.ExtendedSelect:
						{
							isModified = this.spreadControl.RaiseLeaveCell(this, this.pivotRow, this.pivotColumn, ref activeRowIndex, ref activeColumnIndex);
							if (isModified)
							{
								activeRowIndex = this.pivotRow;
								activeColumnIndex = this.pivotColumn;
							}
							if (activeSheetViewInternal.ActiveRowIndex != activeRowIndex || activeSheetViewInternal.ActiveColumnIndex != activeColumnIndex)
							{
								activeSheetViewInternal.SetActiveCell(activeRowIndex, activeColumnIndex, false);
								break;
							}
							break;
						}
						case FarPoint.Win.Spread.OperationMode.Normal:
						case FarPoint.Win.Spread.OperationMode.ReadOnly:
						{
							isModified = this.spreadControl.RaiseLeaveCell(this, this.pivotRow, this.pivotColumn, ref activeRowIndex, ref activeColumnIndex);
							if (isModified)
							{
								activeRowIndex = this.pivotRow;
								activeColumnIndex = this.pivotColumn;
							}
							if (activeSheetViewInternal.ActiveRowIndex != activeRowIndex || activeSheetViewInternal.ActiveColumnIndex != activeColumnIndex)
							{
								activeSheetViewInternal.SetActiveCell(activeRowIndex, activeColumnIndex, false);
								break;
							}
							break;
						}
					}
					if (!isModified)
					{
						this.spreadControl.RaiseEnterCell(this, activeSheetViewInternal.ActiveRowIndex, activeSheetViewInternal.ActiveColumnIndex);
					}
				}
			}
			this.extendByColumns = null;
			// This is the same multi-range tidy-up as in StopColumnSelecting. Here cachedHeight
			// has not been flushed yet, so pinned-band pieces lead to RefreshSelectedRanges and
			// anything else leads to ClearAnchorSelection with the click's anchor.
			if (this.OperationMode == FarPoint.Win.Spread.OperationMode.Normal
				&& (this.SelectionBlockOptionsInternal & FarPoint.Win.Spread.SelectionBlockOptions.Cells) == FarPoint.Win.Spread.SelectionBlockOptions.Cells
				&& activeSheetViewInternal.SelectionUnitInternal == FarPoint.Win.Spread.Model.SelectionUnit.Cell
				&& activeSheetViewInternal.SelectionPolicyInternal == FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange)
			{
				FarPoint.Win.Spread.Model.DefaultSheetSelectionModel model = activeSheetViewInternal.SelectionModel as FarPoint.Win.Spread.Model.DefaultSheetSelectionModel;
				if (model != null && !(activeSheetViewInternal.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport))
				{
					if (!this.IsModelessFormShowing)
					{
						if (this.cachedHeight <= 0)
						{
							this.ClearAnchorSelection(activeSheetViewInternal, this.anchorRow4, this.anchorColumn2);
						}
						else
						{
							this.RefreshSelectedRanges(activeSheetViewInternal);
						}
						this.cachedActiveColumn = activeSheetViewInternal.ActiveColumnIndex;
						this.cachedActiveRow = activeSheetViewInternal.ActiveRowIndex;
					}
					this.SetActiveViewportInternal(this.lastColumnSelectionFlags, this.lastMouseRow, false);
				}
			}
			// The stored panes are reset once the viewport has been set from them.
			this.lastMouseRow = 0;
			this.lastColumnSelectionFlags = 0;
			FarPoint.Win.Spread.Model.ISheetSelectionModel zOrder = (!this.IsModelessFormShowing ? activeSheetViewInternal.SelectionModel : this.ModelessFormSelections);
			// Pending pinned pieces each get their own SelectionChanged, without any header
			// repaint. Otherwise one event reports the last range, or the 1 by 1 active cell when
			// the selection is empty.
			if (!this.FlushPendingSelections(zOrder, false, false))
			{
				FarPoint.Win.Spread.Model.CellRange cellRangeItem;
				if (zOrder.Count == 0)
				{
					cellRangeItem = new FarPoint.Win.Spread.Model.CellRange((!this.IsModelessFormShowing ? activeSheetViewInternal.ActiveRowIndex : this.ModelessActiveRow), (!this.IsModelessFormShowing ? activeSheetViewInternal.ActiveColumnIndex : this.ModelessActiveColumn), 1, 1);
				}
				else
				{
					cellRangeItem = zOrder[zOrder.Count - 1];
				}
				this.Owner.RaiseSelectionChanged(this, cellRangeItem);
			}
			if (!this.IsModelessFormShowing)
			{
				this.SyncTabSelections();
			}
		}

		/// <summary>
		/// Returns false and does nothing while cachedHeight is -1. Otherwise it raises
		/// SelectionChanged for each range from index max(cachedHeight - 1, 0) to the end, repaints
		/// the row header or, only when row headers are not requested, the column header, and sets
		/// cachedHeight back to -1. Example: cachedHeight 0 starts at index 0, so every range is
		/// reported.
		/// </summary>
		private bool FlushPendingSelections(FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel, bool invalidateRowHeaders, bool invalidateColumnHeaders)
		{
			if (this.cachedHeight == -1)
			{
				return false;
			}
			int count = selectionModel.Count;
			int num = Math.Max(this.cachedHeight - 1, 0);
			while (num < count)
			{
				FarPoint.Win.Spread.Model.CellRange cellRangeItem = selectionModel[num];
				this.Owner.RaiseSelectionChanged(this, cellRangeItem);
				if (invalidateRowHeaders)
				{
					this.InvalidateRowHeaderCells(cellRangeItem.Row, -1, 1, -1);
				}
				else if (invalidateColumnHeaders)
				{
					this.InvalidateColumnHeaderCells(-1, cellRangeItem.Column, -1, 1);
				}
				num++;
			}
			this.cachedHeight = -1;
			return true;
		}

		/// <summary>
		/// Copies the active worksheet's selection to every other worksheet whose tab is selected,
		/// after clearing each target. A target with an exact DefaultSheetSelectionModel is written
		/// through its worksheet view: by CopySelectionTo when the source model is default too, or
		/// else range by range. Other target models get each range and the anchor through their own
		/// methods.
		/// </summary>
		private void SyncTabSelections()
		{
			FarPoint.Win.Spread.Model.CellRange cellRangeItem;
			SheetView activeSheetViewInternal = this.GetSheetView();
			if (!activeSheetViewInternal.IsWorksheet)
			{
				return;
			}
			FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel = activeSheetViewInternal.SelectionModel;
			for (int i = 0; i < this.Sheets.Count; i++)
			{
				SheetView item = this.Sheets[i];
				if (item != activeSheetViewInternal && item.Worksheet.View.TabSelected && item.IsWorksheet)
				{
					FarPoint.Win.Spread.Model.ISheetSelectionModel iSheetSelectionModel = item.SelectionModel;
					iSheetSelectionModel.ClearSelection();
					if (this.IsDefaultSelectionModel(iSheetSelectionModel))
					{
						GrapeCity.Spreadsheet.WorksheetView worksheetView = item.Worksheet.View;
						if (!this.IsDefaultSelectionModel(selectionModel))
						{
							for (int j = 0; j < selectionModel.Count; j++)
							{
								cellRangeItem = selectionModel[j];
								worksheetView.AddSelection(cellRangeItem.Row, cellRangeItem.Column, cellRangeItem.RowCount, cellRangeItem.ColumnCount, false, false);
							}
						}
						else
						{
							activeSheetViewInternal.Worksheet.View.CopySelectionTo(worksheetView);
						}
					}
					else
					{
						for (int k = 0; k < selectionModel.Count; k++)
						{
							cellRangeItem = selectionModel[k];
							iSheetSelectionModel.AddSelection(cellRangeItem.Row, cellRangeItem.Column, cellRangeItem.RowCount, cellRangeItem.ColumnCount);
						}
						iSheetSelectionModel.SetAnchor(selectionModel.AnchorRow, selectionModel.AnchorColumn);
					}
				}
			}
		}

		/// <summary>
		/// Checks for the exact type, so a subclass of DefaultSheetSelectionModel returns false. A
		/// null argument throws when GetType is called.
		/// </summary>
		internal bool IsDefaultSelectionModel(FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel)
		{
			return (selectionModel.GetType() != typeof(FarPoint.Win.Spread.Model.DefaultSheetSelectionModel) ? false : true);
		}
	}
}
