/*
 * Handles mouse-driven whole-row selection and interactive column resizing for a spread view.
 * ProcessCellSelection starts a selection when a row is clicked, UpdateDragSelection extends it as
 * the pointer moves, and CommitSelectionChange finishes it by raising leave-cell, enter-cell and
 * selection-changed events. These three methods share fields in that order: pivotRow and
 * pivotColumn, set to -2 at the click and filled at its end; selectionChanged; rowSelectionStart,
 * the row pane the drag started in; and cachedHeight. Every step works on the sheet's
 * SelectionModel, or on ModelessFormSelections while a modeless form is showing. Column resizing
 * works in two steps: StartColumnResizing shows a RangeDragOutline guide, and
 * ContinueColumnResizing moves it after asking ColumnWidthChanging handlers, which can cancel the
 * resize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Starts a row selection at row, where rowPane is the row viewport index; spanColumn and
		/// spanRow are passed to GetPaintedRowRange to find the cell span under the click. Every
		/// range built here has column -1, so whole rows are selected. Any early return leaves
		/// pivotRow and pivotColumn at -2, and CommitSelectionChange then skips its leave-cell
		/// handling.
		/// </summary>
		private void ProcessCellSelection(int rowPane, int row, int column, int spanColumn, int spanRow)
		{
			// CommitSelectionChange calls RefreshSelectedRanges only when cachedHeight is
			// positive, and UpdateDragSelection sets it only when it applies banded ranges, so -1
			// here means that no banded ranges have been applied yet.
			cachedHeight = -1;
			pivotColumn = -2;
			pivotRow = -2;
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			// The clicked row must be selectable from the clicked column through the last column,
			// or nothing changes.
			if (!CanSelectRange(sheet, row, column, row, sheet.ColumnCount - 1))
			{
				return;
			}
			CancelShapeEditing();
			if (IsModelessFormShowing)
			{
				// While a modeless form is showing, selection goes on only when parentView2 is
				// null and the data model implements INameSupport.
				if (parentView2 != null || !(sheet.DataModel is INameSupport))
				{
					return;
				}
			}
			selectionChanged = false;
			int activeRow;
			int activeColumn;
			if (IsModelessFormShowing)
			{
				// anchorRow4 and anchorColumn2 keep the active cell as it was before the click,
				// and CommitSelectionChange later passes them to ClearAnchorSelection.
				activeRow = anchorRow4 = ModelessActiveRow;
				activeColumn = anchorColumn2 = ModelessActiveColumn;
			}
			else
			{
				activeRow = anchorRow4 = sheet.ActiveRowIndex;
				activeColumn = anchorColumn2 = sheet.ActiveColumnIndex;
			}
			int startRow = row;
			int extendRow = row;
			int spanEndRow = row;
			// Mouse capture on the owner control decides isMouseRangeSelecting, so later pointer
			// moves are treated as a drag.
			bool capturing = Owner != null && Owner.Capture;
			ISheetSelectionModel selectionModel;
			Keys modifiers;
			CellRange range;
			ISheetSelectionModel model;
			if (!IsModelessFormShowing)
			{
				model = sheet.SelectionModel;
			}
			else
			{
				ISheetSelectionModel modelessSelections = ModelessFormSelections;
				model = modelessSelections;
			}
			selectionModel = model;
			modifiers = Control.ModifierKeys;
			range = null;
			// The old selection and focus areas are invalidated before anything changes, so the
			// previous highlight gets repainted.
			InvalidateSelections(selectionModel);
			InvalidateFocusCellRange(spreadControl.FocusCellMode);
			switch (OperationMode)
			{
			case OperationMode.Normal:
			case OperationMode.ReadOnly:
				// In Normal and ReadOnly modes a header click does nothing unless row block
				// selection is enabled.
				if ((SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
				{
					isMouseRangeSelecting = capturing;
					rowSelectionStart = rowPane;
					// The comparison is exact equality, so Control together with Shift still
					// counts as "not Control" here and moves the active cell.
					if (modifiers != Keys.Control)
					{
						if (IsModelessFormShowing)
						{
							ModelessActiveRow = row;
							ModelessActiveColumn = column;
						}
						else
						{
							sheet.SetActiveCell(row, column, false);
						}
					}
					// Control replaces the selection with one block running from the anchor row to
					// the clicked row. The cell span policy can widen that block so that it covers
					// the whole span.
					if (modifiers == Keys.Control)
					{
						if (selectionModel is INotifySelectionChanged)
						{
							int rowCount = 1;
							int firstRow = row;
							extendRow = row;
							spanEndRow = row;
							GridLayout2 layout = GetViewportLayout(true);
							// When pinned rows or columns exist, the selection is cleared and the
							// anchor is reset to the active row, because TryBuildSelectionRanges
							// may split the block across layout bands.
							bool hasPinned = IsPinnedRowAvailable() || IsPinnedColumnAvailable();
							if (hasPinned)
							{
								selectionModel.ClearSelection();
								selectionModel.SetAnchor(sheet.ActiveRowIndex, column);
							}
							List<CellRange> ranges;
							bool anchorInside = false;
							int savedAnchorRow = -1;
							if (PaintSelectionBorder && cellSpanPolicy == CellSpanSelectionPolicy.Contained)
							{
								// Contained policy: spanEndRow becomes the last row of the painted
								// range. For example, a click on row 4 whose span covers 3 rows
								// gives spanEndRow 6; with the anchor at 2, extendRow becomes 6
								// and an anchor at 5 would count as inside.
								CellRange containedRange = GetPaintedRowRange(sheet, row, spanColumn, spanRow);
								if (containedRange != null)
								{
									spanEndRow = row + containedRange.RowCount - 1;
									anchorInside = selectionModel.AnchorRow > row && selectionModel.AnchorRow < spanEndRow;
									if (selectionModel.AnchorRow < spanEndRow)
									{
										extendRow = spanEndRow;
									}
									rowCount = containedRange.RowCount;
								}
							}
							else if (PaintSelectionBorder && cellSpanPolicy == CellSpanSelectionPolicy.Intersected)
							{
								// Intersected policy: the block starts at the top of the painted
								// range rather than at the clicked row, and spanEndRow is the last
								// row of that range.
								CellRange intersectedRange = GetPaintedRowRange(sheet, row, spanColumn, spanRow);
								firstRow = intersectedRange.Row;
								spanEndRow = firstRow + intersectedRange.RowCount - 1;
								anchorInside = selectionModel.AnchorRow > firstRow && selectionModel.AnchorRow < spanEndRow;
								if (selectionModel.AnchorRow < spanEndRow)
								{
									extendRow = spanEndRow;
								}
								rowCount = intersectedRange.RowCount;
							}
							else if (PaintSelectionBorder && cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan)
							{
								// IgnoreSpan policy: rowCount covers anchor to span end inclusive.
								// For example, with span row 4 alone and the anchor at 9,
								// anchorInside is true, extendRow is 9 and rowCount is |4 - 9| + 1
								// = 6.
								CellRange ignoredRange = GetPaintedRowRange(sheet, row, spanColumn, spanRow);
								firstRow = ignoredRange.Row;
								spanEndRow = firstRow + ignoredRange.RowCount - 1;
								anchorInside = selectionModel.AnchorRow > spanEndRow;
								if (selectionModel.AnchorRow > spanEndRow)
								{
									extendRow = selectionModel.AnchorRow;
								}
								rowCount = Math.Abs(spanEndRow - selectionModel.AnchorRow) + 1;
							}
							// When the anchor falls inside the computed block, it is moved for a
							// while to firstRow so that SetSelection starts at the block top. The
							// saved row is put back after the SetSelection/ExtendSelection path.
							if (anchorInside)
							{
								savedAnchorRow = selectionModel.AnchorRow;
								selectionModel.SetAnchor(firstRow, column);
							}
							// Banded ranges are used only when pinned areas exist, no modeless
							// form is showing and TryBuildSelectionRanges succeeds; in every other
							// case the block is set and extended directly.
							if (!hasPinned || IsModelessFormShowing || !TryBuildSelectionRanges(sheet, selectionModel.AnchorRow, -1, extendRow, -1, out ranges, layout.ColumnBands, layout.RowBands))
							{
								selectionChanged = ((INotifySelectionChanged) selectionModel).SetSelection(selectionModel.AnchorRow, -1, rowCount, -1);
								selectionChanged |= ((INotifySelectionChanged) selectionModel).ExtendSelection(extendRow, 0);
								if (anchorInside)
								{
									selectionModel.SetAnchor(savedAnchorRow, column);
								}
							}
							else
							{
								CellRange lastRange = null;
								if (selectionModel.Count > 0)
								{
									lastRange = selectionModel[selectionModel.Count - 1];
								}
								// ApplySelection replaces the selection, starting from the current
								// last range, with the per-band ranges.
								ApplySelection(this, sheet, lastRange, selectionModel, ranges);
								selectionChanged = true;
							}
						}
						else
						{
							// Models that do not report changes are assumed to have changed.
							selectionModel.SetSelection(selectionModel.AnchorRow, -1, 1, -1);
							selectionModel.ExtendSelection(row, 0);
							selectionChanged = true;
						}
					}
					else if (modifiers == Keys.Shift || IsTouchStatus && IsMultiRangeTapMode())
					{
						isProcessingSelection = true;
						if (!Owner.RaiseSelectionChanging(this, new CellRange(row, -1, 1, -1), row, -1))
						{
							if (selectionModel is INotifySelectionChanged)
							{
								int addRow = row;
								int addCount = 1;
								Reference merged;
								DefaultSheetSelectionModel defaultModel;
								if (PaintSelectionBorder && cellSpanPolicy == CellSpanSelectionPolicy.Contained)
								{
									CellRange containedSpan = GetPaintedRowRange(sheet, row, spanColumn, spanRow);
									if (containedSpan != null)
									{
										addCount = containedSpan.RowCount;
									}
								}
								else if (PaintSelectionBorder && cellSpanPolicy == CellSpanSelectionPolicy.Intersected)
								{
									CellRange intersectedSpan = GetPaintedRowRange(sheet, row, spanColumn, spanRow);
									if (intersectedSpan != null)
									{
										addRow = intersectedSpan.Row;
										addCount = intersectedSpan.RowCount;
									}
								}
								// A merged cell that starts at column 0 of the row and reaches the
								// last column widens the added rows. For example, addRow 5 with
								// count 1 and a merge over rows 3 to 7 gives addRow 3, mergedEnd
								// max(5, 7) = 7 and addCount 5.
								if (((LayoutManager)sheet.Worksheet.Layout).FindMergedCell(row, 0, out merged) && merged.Column2 == sheet.ColumnCount - 1)
								{
									addRow = Math.Min(addRow, merged.Row);
									int mergedEnd = Math.Max(addRow + addCount - 1, merged.Row2);
									addCount = mergedEnd - addRow + 1;
								}
								bool added = false;
								// This is the same Normal, cell-unit, multi-range condition that
								// CommitSelectionChange tests before it refreshes or clears the
								// anchor selection. Here it sends the add through AddSelectionCore
								// with false instead of AddSelection.
								if (OperationMode == OperationMode.Normal && (SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells && sheet.SelectionUnitInternal == SelectionUnit.Cell && sheet.SelectionPolicyInternal == SelectionPolicy.MultiRange)
								{
									defaultModel = selectionModel as DefaultSheetSelectionModel;
									if (defaultModel != null && !(sheet.Models.Data is IGroupSupport))
									{
										selectionChanged = defaultModel.AddSelectionCore(addRow, -1, addCount, -1, false);
										added = true;
									}
								}
								if (!added)
								{
									selectionChanged = ((INotifySelectionChanged) selectionModel).AddSelection(addRow, -1, addCount, -1);
								}
							}
							else
							{
								selectionModel.AddSelection(row, -1, 1, -1);
							}
						}
						isProcessingSelection = false;
					}
					else
					{
						// A plain click hands over to SetRowSelection, using the anchorRow field
						// and the span arguments.
						SetRowSelection(sheet, spanColumn, anchorRow, row, spanRow);
					}
				}
				break;
			case OperationMode.RowMode:
				// In RowMode a row that is not yet selected first goes through SelectionChanging,
				// and a true result aborts. Clicking an already selected row skips the event.
				if (!selectionModel.IsSelected(row, -1) && Owner.RaiseSelectionChanging(this, new CellRange(row, -1, 1, -1), row, -1))
				{
					return;
				}
				isMouseRangeSelecting = capturing;
				rowSelectionStart = rowPane;
				if (IsModelessFormShowing)
				{
					ModelessActiveRow = row;
					ModelessActiveColumn = column;
				}
				else
				{
					sheet.SetActiveCell(row, column, false);
				}
				// The anchor is set to the clicked cell so that a following drag extends from it.
				selectionModel.SetAnchor(row, column);
				if (selectionModel is INotifySelectionChanged)
				{
					selectionChanged |= ((INotifySelectionChanged) selectionModel).SetSelection(row, -1, 1, -1);
				}
				else
				{
					selectionModel.SetSelection(row, -1, 1, -1);
					selectionChanged = true;
				}
				break;
			case OperationMode.SingleSelect:
				if (!selectionModel.IsSelected(row, -1) && Owner.RaiseSelectionChanging(this, new CellRange(row, -1, 1, -1), row, -1))
				{
					return;
				}
				isMouseRangeSelecting = capturing;
				rowSelectionStart = rowPane;
				sheet.SetActiveCell(row, column, false);
				if (selectionModel is INotifySelectionChanged)
				{
					selectionChanged = ((INotifySelectionChanged) selectionModel).SetSelection(row, -1, 1, -1);
				}
				else
				{
					selectionModel.SetSelection(row, -1, 1, -1);
					selectionChanged = true;
				}
				break;
			// MultiSelect toggles the clicked row: a selected row is removed and an unselected row
			// is added, each only if SelectionChanging does not return true.
			case OperationMode.MultiSelect:
				isMouseRangeSelecting = capturing;
				rowSelectionStart = rowPane;
				if (IsModelessFormShowing)
				{
					ModelessActiveRow = row;
					ModelessActiveColumn = column;
				}
				else
				{
					sheet.SetActiveCell(row, column, false);
				}
				if (selectionModel.IsSelected(row, -1))
				{
					if (!Owner.RaiseSelectionChanging(this, new CellRange(row, -1, 1, -1), row, -1))
					{
						bool onlyThisRow = false;
						// When the only selection is exactly this one whole row, everything is
						// cleared instead of removing a single range. The worksheet view clears
						// it, except while a modeless form is showing.
						if (selectionModel.Count == 1)
						{
							CellRange single = selectionModel[0];
							if (single.Row == row && single.RowCount == 1 && single.Column == -1)
							{
								onlyThisRow = true;
							}
						}
						if (onlyThisRow)
						{
							if (IsModelessFormShowing)
							{
								selectionModel.ClearSelection();
							}
							else
							{
								((Worksheet) sheet.Worksheet).View.ClearSelections(true);
							}
							selectionChanged = true;
						}
						else
						{
							selectionChanged = ((INotifySelectionChanged) selectionModel).RemoveSelection(row, -1, 1, -1);
						}
						// After a toggle-off the anchor goes to the clicked row at column 0.
						selectionModel.SetAnchor(row, 0);
					}
				}
				else if (!Owner.RaiseSelectionChanging(this, new CellRange(row, -1, 1, -1), row, -1))
				{
					if (selectionModel is INotifySelectionChanged)
					{
						selectionChanged = ((INotifySelectionChanged) selectionModel).AddSelection(row, -1, 1, -1);
					}
					else
					{
						selectionModel.AddSelection(row, -1, 1, -1);
						selectionChanged = true;
					}
				}
				break;
			case OperationMode.ExtendedSelect:
				isMouseRangeSelecting = capturing;
				rowSelectionStart = rowPane;
				extendRow = row;
				spanEndRow = row;
				// Under IgnoreSpan the active cell moves to the clicked row at once. Under the
				// other policies the Control and Shift branches move it to the top row of the
				// painted range.
				if (CellSpanSelectionPolicy == CellSpanSelectionPolicy.IgnoreSpan)
				{
					if (IsModelessFormShowing)
					{
						ModelessActiveRow = row;
						ModelessActiveColumn = column;
					}
					else
					{
						sheet.SetActiveCell(row, column, false);
					}
				}
				// This is a bitwise test, so Control with Shift takes this branch. With spans,
				// extendRow is the span end when the click is at or below the anchor, and the
				// clicked row otherwise. For example, anchor 2 and a click on row 5 in span 4 to 6
				// gives extendRow 6.
				if ((modifiers & Keys.Control) == Keys.Control)
				{
					range = new CellRange(row, -1, 1, -1);
					if (CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan)
					{
						range = GetPaintedRowRange(sheet, row, spanColumn, spanRow);
						if (IsModelessFormShowing)
						{
							ModelessActiveRow = range.Row;
							ModelessActiveColumn = column;
						}
						else
						{
							sheet.SetActiveCell(range.Row, column, false);
						}
						spanEndRow = range.Row + range.RowCount - 1;
						extendRow = row >= selectionModel.AnchorRow ? spanEndRow : row;
					}
					if (selectionModel is INotifySelectionChanged)
					{
						selectionChanged = ((INotifySelectionChanged) selectionModel).ExtendSelection(extendRow, -1);
					}
					else
					{
						selectionModel.ExtendSelection(extendRow, -1);
						selectionChanged = true;
					}
				}
				else if ((modifiers & Keys.Shift) == Keys.Shift)
				{
					// Shift toggles the clicked row or span. If the clicked row is already
					// selected, the anchor moves to startRow and the range is removed; otherwise
					// the range is added.
					range = new CellRange(row, -1, 1, -1);
					startRow = row;
					if (CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan)
					{
						range = GetPaintedRowRange(sheet, row, spanColumn, spanRow);
						startRow = range.Row;
						if (IsModelessFormShowing)
						{
							ModelessActiveRow = range.Row;
							ModelessActiveColumn = column;
						}
						else
						{
							sheet.SetActiveCell(range.Row, column, false);
						}
					}
					if (!Owner.RaiseSelectionChanging(this, range, row, -1))
					{
						if (selectionModel.IsSelected(row, -1))
						{
							selectionModel.SetAnchor(startRow, 0);
							if (selectionModel is INotifySelectionChanged)
							{
								selectionChanged = ((INotifySelectionChanged) selectionModel).RemoveSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
							}
							else
							{
								selectionModel.RemoveSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
								selectionChanged = true;
							}
						}
						else if (selectionModel is INotifySelectionChanged)
						{
							selectionChanged = ((INotifySelectionChanged) selectionModel).AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
						}
						else
						{
							selectionModel.AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
							selectionChanged = true;
						}
					}
				}
				else
				{
					// With no modifier this works like a plain click in Normal mode.
					SetRowSelection(sheet, spanColumn, anchorRow, row, spanRow);
				}
				break;
			}
			// The pivot records the active cell after the click. CommitSelectionChange compares it
			// with the active cell at release to tell whether a drag moved the active cell.
			pivotColumn = IsModelessFormShowing ? ModelessActiveColumn : sheet.ActiveColumnIndex;
			pivotRow = IsModelessFormShowing ? ModelessActiveRow : sheet.ActiveRowIndex;
			// The clicked row pane becomes the active viewport. All row and column headers are
			// then repainted, but only the footer of the previously active column.
			SetActiveViewportInternal(rowPane, GetActiveColumnPaneIndexForSheet(sheet), true);
			InvalidateRowHeaderCells(-1, -1, -1, -1);
			InvalidateColumnHeaderCells(-1, -1, -1, -1);
			InvalidateColumnFooterCells(-1, activeColumn, -1, 1);
		}
		/// <summary>
		/// Extends the row selection while the pointer is dragged to (x, y), hit-testing inside the
		/// row pane where the drag began. It returns early if the pointer is over no row band or
		/// maps to the same row as the previous call. It also returns early if any candidate range
		/// fails CanSelectRange or is cancelled by SelectionChanging.
		/// </summary>
		private void UpdateDragSelection(int x, int y)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			BandRange rowBand = HitTestRowPane(rowSelectionStart, y, true, IsTouchStatus && ResizeZeroIndicator == ResizeZeroIndicator.Default);
			CellSpanInfo spanInfo = GetRowSpanRange(rowSelectionStart, x, y);
			if (rowBand != null)
			{
				int row;
				GridLayout2 layout = GetViewportLayout(true);
				bool hasPinnedRow = IsPinnedRowAvailable();
				bool overColumn = false;
				// cachedRowIndex starts at the band under the pointer and is replaced at the end
				// by the last row of the final whole-row range.
				cachedRowIndex = rowBand.Origin;
				ColumnSegment columnSegment = FindColumnPane(x);
				if (columnSegment != null)
				{
					// anchorIndex records the column under the pointer. overColumn allows span
					// widening on touch input.
					anchorIndex = columnSegment.Index;
					overColumn = true;
				}
				if (spanInfo != null && CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan)
				{
					row = spanInfo.Level;
				}
				else
				{
					// If the pointer is above the band's start and not in a pinned area, the row
					// is clamped to the lower index of the band origin and the viewport's top row.
					// Otherwise the band origin is used.
					row = y < rowBand.Start && (!hasPinnedRow || !ContainsPinnedIndex(rowBand.Origin, layout.ColumnBands)) ? Math.Min(rowBand.Origin, GetViewportTopRow(rowSelectionStart)) : rowBand.Origin;
				}
				// lastSelectionRow makes repeated moves within one row cheap, and it stops
				// SelectionChanging from being raised again for the same row.
				if (lastSelectionRow == row)
				{
					return;
				}
				lastSelectionRow = row;
				CellRange lastRange = null;
				ISheetSelectionModel selectionModel;
				List<CellRange> ranges;
				CellRange range;
				int activeColumn;
				ISheetSelectionModel modelessSelections;
				ISheetSelectionModel model;
				if (!IsModelessFormShowing)
				{
					model = sheet.SelectionModel;
				}
				else
				{
					modelessSelections = ModelessFormSelections;
					model = modelessSelections;
				}
				selectionModel = model;
				// Transient ranges are removed before lastRange is read, so lastRange is the last
				// real range. It is compared later to detect a drag that changed nothing.
				RemoveTransientSelections(sheet, selectionModel);
				if (selectionModel.Count > 0)
				{
					lastRange = selectionModel[selectionModel.Count - 1];
				}
				ranges = null;
				range = null;
				OperationMode mode = OperationMode;
				switch (mode)
				{
				case OperationMode.Normal:
				case OperationMode.ReadOnly:
					if (selectionModel is IQuerySelection)
					{
						if (overColumn || !IsTouchStatus)
						{
							// With spans, row moves to the end row of the painted range under the
							// pointer, so a drag covers whole spans. On touch input this happens
							// only over a column.
							if (PaintSelectionBorder && CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan)
							{
								range = GetPaintedRowRange(sheet, row, anchorIndex, rowBand.Origin);
								row = GetRangeEndRow(range, sheet);
							}
						}
						// With pinned rows, per-band ranges are built from the active row to row.
						// Without pinned rows, or when that build fails, the model computes the
						// extended range through IQuerySelection.
						if (IsModelessFormShowing || !hasPinnedRow || !TryBuildSelectionRanges(sheet, sheet.ActiveRowIndex, -1, row, -1, out ranges, layout.ColumnBands, layout.RowBands))
						{
							range = ((IQuerySelection) selectionModel).GetExtendedSelection(row, 0);
						}
						if (range != null)
						{
							// If the range overlaps a merged cell, the range becomes that merged
							// area and row becomes its bottom row.
							Reference merged = ((LayoutManager)sheet.Worksheet.Layout).FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
							if (!merged.IsEmpty())
							{
								range = new CellRange(merged);
								row = range.Row2;
							}
						}
					}
					break;
				case OperationMode.RowMode:
					range = new CellRange(row, -1, 1, -1);
					break;
				case OperationMode.SingleSelect:
					range = new CellRange(row, -1, 1, -1);
					break;
				case OperationMode.MultiSelect:
					range = new CellRange(row, -1, 1, -1);
					break;
				case OperationMode.ExtendedSelect:
					if (selectionModel is IQuerySelection)
					{
						if (overColumn || !IsTouchStatus)
						{
							if (PaintSelectionBorder && CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan)
							{
								range = GetPaintedRowRange(sheet, row, anchorIndex, rowBand.Origin);
								row = GetRangeEndRow(range, sheet);
							}
						}
						range = ((IQuerySelection) selectionModel).GetExtendedSelection(row, -1);
					}
					break;
				}
				activeColumn = IsModelessFormShowing ? ModelessActiveColumn : sheet.ActiveColumnIndex;
				// Each candidate range is validated before any change is made, so one refusal
				// leaves the selection untouched. A single range equal to lastRange skips
				// validation.
				if (ranges != null)
				{
					foreach (CellRange item in ranges)
					{
						if (!CanSelectRange(sheet, item.Row, item.Column, item.Row2, item.Column2) || Owner.RaiseSelectionChanging(this, item, row, activeColumn))
						{
							return;
						}
					}
				}
				else if (range != null && !range.Equals(lastRange))
				{
					if (!CanSelectRange(sheet, range.Row, range.Column, range.Row2, range.Column2) || Owner.RaiseSelectionChanging(this, range, row, activeColumn))
					{
						return;
					}
				}
				switch (OperationMode)
				{
				case OperationMode.Normal:
				case OperationMode.ReadOnly:
					// The selection changes only when anchorRow is -1 or row lies outside
					// anchorRow to anchorRow + columnViewportCount - 1. For example, with
					// anchorRow 10 and a count of 3, rows 10 to 12 leave it as it is.
					if (anchorRow == -1 || row < anchorRow || row >= anchorRow + columnViewportCount)
					{
						if (ranges != null)
						{
							// The count before ApplySelection is stored in cachedHeight, and a
							// positive value later makes CommitSelectionChange call
							// RefreshSelectedRanges.
							cachedHeight = selectionModel.Count;
							range = ApplySelection(this, sheet, lastRange, selectionModel, ranges);
							selectionChanged = true;
						}
						else if (range == null || cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan || (cellSpanPolicy != CellSpanSelectionPolicy.IgnoreSpan && range != null && !lastRange.Equals(range)))
						{
							if (selectionModel is INotifySelectionChanged)
							{
								selectionChanged |= ((INotifySelectionChanged) selectionModel).ExtendSelection(row, 0);
							}
							else
							{
								selectionModel.ExtendSelection(row, 0);
							}
						}
					}
					break;
				case OperationMode.RowMode:
					// RowMode dragging moves the active row and replaces the selection with that
					// single row.
					if (IsModelessFormShowing)
					{
						ModelessActiveColumn = activeColumn;
						ModelessActiveRow = row;
					}
					else
					{
						sheet.SetActiveCell(row, activeColumn, false);
					}
					selectionModel.SetAnchor(row, activeColumn);
					if (selectionModel is INotifySelectionChanged)
					{
						selectionChanged |= ((INotifySelectionChanged) selectionModel).SetSelection(row, -1, 1, -1);
					}
					else
					{
						selectionModel.SetSelection(row, -1, 1, -1);
						selectionChanged = true;
					}
					break;
				case OperationMode.SingleSelect:
					if (IsModelessFormShowing)
					{
						ModelessActiveColumn = activeColumn;
						ModelessActiveRow = row;
					}
					else
					{
						sheet.SetActiveCell(row, activeColumn, false);
					}
					if (selectionModel is INotifySelectionChanged)
					{
						selectionChanged |= ((INotifySelectionChanged) selectionModel).SetSelection(row, -1, 1, -1);
					}
					else
					{
						selectionModel.SetSelection(row, -1, 1, -1);
					}
					break;
				case OperationMode.MultiSelect:
					// MultiSelect dragging only moves the active cell and the anchor; it never
					// changes which rows are selected.
					if (IsModelessFormShowing)
					{
						ModelessActiveRow = row;
						ModelessActiveColumn = activeColumn;
					}
					else
					{
						sheet.SetActiveCell(row, activeColumn, false);
					}
					selectionModel.SetAnchor(row, activeColumn);
					break;
				case OperationMode.ExtendedSelect:
					if (IsModelessFormShowing)
					{
						ModelessActiveRow = row;
						ModelessActiveColumn = activeColumn;
					}
					else
					{
						sheet.SetActiveCell(row, activeColumn, false);
					}
					if (anchorRow == -1 || row < anchorRow || row >= anchorRow + columnViewportCount)
					{
						if (selectionModel is INotifySelectionChanged)
						{
							selectionChanged |= ((INotifySelectionChanged) selectionModel).ExtendSelection(row, -1);
						}
						else
						{
							selectionModel.ExtendSelection(row, -1);
						}
					}
					break;
				}
				// The final last range is read again, and if it is a whole-row range its bottom
				// row is cached.
				if (selectionModel.Count > 0)
				{
					lastRange = selectionModel[selectionModel.Count - 1];
				}
				if (lastRange != null && lastRange.Column == -1)
				{
					cachedRowIndex = lastRange.Row + lastRange.RowCount - 1;
				}
			}
		}
		/// <summary>
		/// Ends a mouse selection and clears isMouseRangeSelecting. Outside modeless forms it then
		/// deals with leave-cell events for a moved active cell. It raises SelectionChanged only
		/// when ProcessCellSelection or UpdateDragSelection set selectionChanged and
		/// FlushPendingSelections returns false.
		/// </summary>
		private void CommitSelectionChange()
		{
			isMouseRangeSelecting = false;
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			ISheetSelectionModel selectionModel;
			if (!IsModelessFormShowing)
			{
				bool accepted = true;
				int newRow = sheet.ActiveRowIndex;
				int newColumn = sheet.ActiveColumnIndex;
				// Leave-cell handling runs only when the click recorded a pivot and the active
				// cell has since moved away from it. Normal, ReadOnly and ExtendedSelect modes
				// have no case here, so accepted stays true for them.
				if (pivotRow != -2 && pivotColumn != -2)
				{
					if (pivotRow != sheet.ActiveRowIndex || pivotColumn != sheet.ActiveColumnIndex)
					{
						switch (OperationMode)
						{
						case OperationMode.RowMode:
							// When RaiseLeaveCell returns true, the active cell is put back at the
							// pivot. When it returns false, the values the handler left in newRow
							// and newColumn are applied, and EnterCell is raised below. RowMode
							// also resets the anchor and selects the single row.
							accepted = spreadControl.RaiseLeaveCell(this, pivotRow, pivotColumn, ref newRow, ref newColumn);
							if (accepted)
							{
								newRow = pivotRow;
								newColumn = pivotColumn;
							}
							if (sheet.ActiveRowIndex != newRow || sheet.ActiveColumnIndex != newColumn)
							{
								sheet.SetActiveCell(newRow, newColumn, false);
								sheet.SelectionModel.SetAnchor(newRow, newColumn);
								sheet.SelectionModel.SetSelection(newRow, -1, 1, -1);
							}
							break;
						case OperationMode.SingleSelect:
							// SingleSelect behaves like RowMode but leaves the anchor alone.
							accepted = spreadControl.RaiseLeaveCell(this, pivotRow, pivotColumn, ref newRow, ref newColumn);
							if (accepted)
							{
								newRow = pivotRow;
								newColumn = pivotColumn;
							}
							if (sheet.ActiveRowIndex != newRow || sheet.ActiveColumnIndex != newColumn)
							{
								sheet.SetActiveCell(newRow, newColumn, false);
								sheet.SelectionModel.SetSelection(newRow, -1, 1, -1);
							}
							break;
						case OperationMode.MultiSelect:
							// MultiSelect moves only the active cell and never touches the
							// selection.
							accepted = spreadControl.RaiseLeaveCell(this, pivotRow, pivotColumn, ref newRow, ref newColumn);
							if (accepted)
							{
								newRow = pivotRow;
								newColumn = pivotColumn;
							}
							if (sheet.ActiveRowIndex != newRow || sheet.ActiveColumnIndex != newColumn)
							{
								sheet.SetActiveCell(newRow, newColumn, false);
							}
							break;
						}
					}
				}
				if (!accepted)
				{
					spreadControl.RaiseEnterCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
				}
			}
			// Without a selection change nothing else is raised.
			if (!selectionChanged)
			{
				return;
			}
			ISheetSelectionModel model;
			if (!IsModelessFormShowing)
			{
				model = sheet.SelectionModel;
			}
			else
			{
				ISheetSelectionModel modelessSelections = ModelessFormSelections;
				model = modelessSelections;
			}
			selectionModel = model;
			if (selectionModel != null)
			{
				CellRange range;
				// This condition matches the AddSelectionCore path in ProcessCellSelection. A
				// positive cachedHeight means the drag applied banded ranges, so they are
				// refreshed; otherwise the selection around the pre-click active cell is cleared.
				if (OperationMode == OperationMode.Normal && (SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells && sheet.SelectionUnitInternal == SelectionUnit.Cell && sheet.SelectionPolicyInternal == SelectionPolicy.MultiRange)
				{
					DefaultSheetSelectionModel defaultModel = sheet.SelectionModel as DefaultSheetSelectionModel;
					if (defaultModel != null && !(sheet.Models.Data is IGroupSupport))
					{
						if (!IsModelessFormShowing)
						{
							if (cachedHeight > 0)
							{
								RefreshSelectedRanges(sheet);
							}
							else
							{
								ClearAnchorSelection(sheet, anchorRow4, anchorColumn2);
							}
							// The active cell is cached after the refresh or clear.
							cachedActiveColumn = sheet.ActiveColumnIndex;
							cachedActiveRow = sheet.ActiveRowIndex;
						}
						SetActiveViewportInternal(rowSelectionStart, 0, false);
					}
				}
				// When FlushPendingSelections returns false, SelectionChanged reports the last
				// range. If the selection is empty it reports the 1-by-1 active cell instead, and
				// that range's row header is then repainted.
				if (!FlushPendingSelections(selectionModel, true, false))
				{
					if (selectionModel.Count == 0)
					{
						range = new CellRange(IsModelessFormShowing ? ModelessActiveRow : sheet.ActiveRowIndex, IsModelessFormShowing ? ModelessActiveColumn : sheet.ActiveColumnIndex, 1, 1);
					}
					else
					{
						range = selectionModel[selectionModel.Count - 1];
					}
					Owner.RaiseSelectionChanged(this, range);
					InvalidateRowHeaderCells(range.Row, -1, 1, -1);
				}
			}
		}
		/// <summary>
		/// Begins a column resize by showing a one-pixel vertical guide at the column edge. A
		/// columnPane of -2 finds the segment by column index, and pane -2 or -1 measures layout
		/// limits from pane 0. The resize is abandoned if cell editing or filter-bar editing cannot
		/// be stopped.
		/// </summary>
		protected void StartColumnResizing(int columnPane, int column, int mousePosX)
		{
			GridLayout2 layout = GetViewportLayout(true);
			ColumnSegment segment = columnPane == -2 ? GetColumnPaneByIndex(column) : GetColumnPaneSegment(columnPane, column);
			int paneIndex = columnPane == -2 || columnPane == -1 ? 0 : columnPane;
			if (columnPane != -2 && segment == null)
			{
				// For a real pane with no visible segment, a zero-width segment at the mouse
				// position stands in so that the guide can still be placed.
				segment = new ColumnSegment(column, mousePosX, 0);
			}
			if (segment != null)
			{
				ReleaseWorkbookLinks(this);
				if (EditMode && !StopCellEditing())
				{
					return;
				}
				if (FilterBarEditMode && !StopFilterBarEditing())
				{
					return;
				}
				if (spreadControl != null && spreadControl.AnnotationHandler != null)
				{
					// Pending shape text edits, formula edits or shape updates are ended or
					// cleared, in that order of checks, so they do not stay open during the
					// resize.
					ShapeEditor shapeEditor = spreadControl.AnnotationHandler;
					if (shapeEditor.IsPendingUpdate)
					{
						shapeEditor.EndTextEdit(spreadControl.ActiveView, false);
					}
					else if (shapeEditor.IsFormulaEditing)
					{
						shapeEditor.EndFormulaEdit(this, false);
					}
					else if (shapeEditor.HasPendingUpdate)
					{
						shapeEditor.ClearEditingShape();
					}
				}
				SkipFooterInvalidation = true;
				if (ActiveEditorOverlay != null && ActiveEditorOverlay.HasFields)
				{
					Invalidate(ActiveEditorOverlay.Bounds2);
				}
				// activeBlockRow keeps the pane value, and ContinueColumnResizing passes
				// activeBlockRow == -2 to ColumnWidthChanging.
				activeBlockRow = columnPane;
				resizingColumn = column;
				if (IsLeftToRight())
				{
					// In left-to-right layout the guide starts at the column's right edge. In
					// right-to-left layout it starts at the column's left edge. In both, it spans
					// from layout.TopEdge down to the lower of the viewport bottom and RowHeaderY,
					// and mousePosX is passed last.
					columnResizeGuide = new RangeDragOutline(spreadControl, segment.Start + segment.Width - 1, layout.TopEdge, 1, Math.Min(layout.ViewportY + layout.ViewportHeight, layout.RowHeaderY) - layout.TopEdge, segment.Start - 1, layout.TopEdge, layout.GetColumnStart(paneIndex) + layout.GetColumnSize(paneIndex) - 1, layout.TopEdge, mousePosX);
				}
				else
				{
					columnResizeGuide = new RangeDragOutline(spreadControl, segment.Start - 1, layout.TopEdge, 1, Math.Min(layout.ViewportY + layout.ViewportHeight, layout.RowHeaderY) - layout.TopEdge, layout.GetColumnStart(paneIndex), layout.TopEdge, segment.Start + segment.Width - 1, layout.TopEdge, mousePosX);
				}
				columnResizeGuide.Show();
			}
		}
		/// <summary>
		/// Moves the resize guide to x after asking ColumnWidthChanging handlers, and cancels the
		/// resize if a handler returns true. The width is the guide's distance from MinLeft
		/// (left-to-right) or from MaxLeft (right-to-left) divided by ScaleDimensionX, rounded up;
		/// for example, 75 pixels at scale 1.5 gives 50.
		/// </summary>
		protected void ContinueColumnResizing(int x)
		{
			int osMajorVersion = Environment.OSVersion.Version.Major;
			isInitialized = true;
			invalidateVertical = true;
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				ArrayList extents = new ArrayList();
				// If the resizing column belongs to a column selection, every whole-column range
				// (Row -1) adds its columns to extents. Column -1 stands for all columns, 0 to
				// ColumnCount - 1. Extents builds up, so each event lists all ranges so far, and
				// the method returns after the loop.
				if (sheet.IsSelected(-1, resizingColumn))
				{
					foreach (CellRange range in sheet.GetSelections())
					{
						if (range.Row == -1)
						{
							int firstColumn = range.Column == -1 ? 0 : range.Column;
							int columnCount = range.Column == -1 ? sheet.ColumnCount : range.ColumnCount;
							extents.Add(new ColumnWidthChangeExtents(firstColumn, firstColumn + columnCount - 1));
							int newWidth = (int)Math.Ceiling((IsLeftToRight() ? columnResizeGuide.Left - columnResizeGuide.MinLeft : columnResizeGuide.MaxLeft - columnResizeGuide.Left) / ScaleDimensionX);
							// The move is skipped when the guide's Tag already equals x.
							if (columnResizeGuide.Tag != x)
							{
								if (!spreadControl.RaiseColumnWidthChanging(this, extents, newWidth, activeBlockRow == -2))
								{
									if (columnResizeGuide != null)
									{
										// The old gripper area and the guide's new bounds are
										// invalidated, along with any chart shapes under the
										// guide.
										InvalidateHorizontalGripper();
										columnResizeGuide.SetLeft(x);
										Rectangle bounds = new Rectangle(columnResizeGuide.Left, columnResizeGuide.Top, columnResizeGuide.Width, columnResizeGuide.Height);
										spreadControl.Invalidate(bounds);
										InvalidateChartShapes(sheet, bounds);
										// When the OS major version is 6 or higher, footer, header
										// and filter-bar cells of the affected columns are
										// repainted as well.
										if (osMajorVersion >= 6)
										{
											InvalidateColumnFooterCells(-1, firstColumn, -1, columnCount);
											InvalidateColumnHeaderCells(-1, firstColumn, -1, columnCount);
											InvalidateFilterBar(firstColumn, columnCount);
										}
									}
								}
								else
								{
									// A true result from the handler cancels the whole resize.
									CancelColumnResizing();
									return;
								}
							}
						}
					}
					return;
				}
				// If the column is not in a column selection, only the resizing column is
				// reported.
				extents.Add(new ColumnWidthChangeExtents(resizingColumn, resizingColumn));
				{
					int singleWidth = (int)Math.Ceiling((IsLeftToRight() ? columnResizeGuide.Left - columnResizeGuide.MinLeft : columnResizeGuide.MaxLeft - columnResizeGuide.Left) / ScaleDimensionX);
					if (columnResizeGuide.Tag != x)
					{
						if (!spreadControl.RaiseColumnWidthChanging(this, extents, singleWidth, activeBlockRow == -2))
						{
							if (columnResizeGuide != null)
							{
								InvalidateHorizontalGripper();
								columnResizeGuide.SetLeft(x);
								Rectangle guideBounds = new Rectangle(columnResizeGuide.Left, columnResizeGuide.Top, columnResizeGuide.Width, columnResizeGuide.Height);
								spreadControl.Invalidate(guideBounds);
								InvalidateChartShapes(sheet, guideBounds);
								if (osMajorVersion >= 6)
								{
									// Two columns are repainted, the resizing column and the next
									// one, since moving the shared edge changes both.
									InvalidateColumnFooterCells(-1, resizingColumn, -1, 2);
									InvalidateColumnHeaderCells(-1, resizingColumn, -1, 2);
									InvalidateFilterBar(resizingColumn, 2);
									return;
								}
							}
						}
						else
						{
							CancelColumnResizing();
						}
					}
				}
			}
		}
	}
}
