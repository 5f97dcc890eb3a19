using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;


namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Moves the active cell up by the number of rows that fit in the active row pane.
		/// </summary>
		private void PageUpRows2()
		{
			SheetView sheetView1 = GetSheetView();
			// The move is bracketed by MarkPendingRepaint and FlushPendingRepaint. The flush also
			// runs when there is no sheet view.
			MarkPendingRepaint();
			if (sheetView1 != null)
			{
				// The negated row count becomes a relative offset. For example, if 20 rows fit
				// above active row 50, the offset is -20 and the target is row 30 before
				// MoveActiveRowSkippingHidden applies its own adjustments.
				MoveActiveRowSkippingHidden(-CountRowsBackwardInViewport(GetActiveRowPane(), sheetView1.ActiveRowIndex), false, false);
			}
			FlushPendingRepaint(false);
		}

		/// <summary>
		/// Moves the active cell down by the number of rows that fit in the active row pane.
		/// </summary>
		private void PageDownRows2()
		{
			SheetView sheetView1 = GetSheetView();
			MarkPendingRepaint();
			if (sheetView1 != null)
			{
				// Same bracketing as PageUpRows2, but the offset is positive. For example, with 20
				// visible rows from active row 50, the offset is +20.
				MoveActiveRowSkippingHidden(GetVisibleRowCount(GetActiveRowPane(), sheetView1.ActiveRowIndex), false, false);
			}
			FlushPendingRepaint(false);
		}

		/// <summary>
		/// Moves the active cell to the first row.
		/// </summary>
		private void MoveToFirstRow()
		{
			SheetView sheetView1 = GetSheetView();
			if (sheetView1 != null)
			{
				// Subtracting the active index lands on row 0. For example, active row 7 gives
				// offset -7.
				MoveActiveRowSkippingHidden(-sheetView1.ActiveRowIndex, false, false);
			}
		}

		/// <summary>
		/// Moves the active cell to the last row.
		/// </summary>
		private void MoveToLastRow()
		{
			SheetView sheetView1 = GetSheetView();
			if (sheetView1 != null)
			{
				// The offset reaches the last index. For example, with RowCount 100 and active row
				// 7, the offset is 92 and the target is row 99.
				MoveActiveRowSkippingHidden((sheetView1.RowCount - 1) - sheetView1.ActiveRowIndex, false, false);
			}
		}

		/// <summary>
		/// Moves the active cell to the last non-empty row.
		/// </summary>
		private void MoveToLastNonEmptyRow2()
		{
			SheetView sheetView1 = GetSheetView();
			if (sheetView1 != null)
			{
				// The offset targets the last row counted by NonEmptyRowCount. For example, with
				// 30 non-empty rows and active row 5, the offset is 24 and the target is row 29.
				MoveActiveRowSkippingHidden((sheetView1.NonEmptyRowCount - 1) - sheetView1.ActiveRowIndex, false, false);
			}
		}

		/// <summary>
		/// Moves the active row by no rows while extending the selection.
		/// </summary>
		private void ExtendToFirstRow2()
		{
			// This is the only mover here that passes true as the second flag. It applies a zero
			// offset, so only the selection handling of MoveActiveRowSkippingHidden takes effect.
			MoveActiveRowSkippingHidden(0, true, false);
		}

		/// <summary>
		/// Selects the row of the active cell.
		/// </summary>
		private void SelectCurrentRow()
		{
			SheetView sheetView1 = GetSheetView();
			if (sheetView1 != null)
			{
				// Whole-row selection is refused outright while EffectiveAllowEditOverflow is set.
				if (EffectiveAllowEditOverflow)
				{
					return;
				}
				// This gate rejects only Normal or ReadOnly mode without the Rows block option.
				// Every other operation mode passes it, unlike SelectCurrentColumn and
				// SelectAllCells, which return for any mode other than Normal or ReadOnly.
				if ((((sheetView1.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.Normal) ||
					(sheetView1.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.ReadOnly)) &&
					((SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Rows) !=
					FarPoint.Win.Spread.SelectionBlockOptions.Rows)))
				{
					return;
				}
				// If StopCellEditing fails, the editor stays open and nothing about the selection
				// changes.
				if (EditMode && (!StopCellEditing()))
				{
					return;
				}
				// The -1 column index stands for "every column", so this skips the work when the
				// active row is already selected as a whole row.
				if (!sheetView1.SelectionModel.IsSelected(sheetView1.ActiveRowIndex, -1))
				{
					int num1;
					int num2;
					int num3;
					int num5;
					int num6;
					// num2 is the row height reported to SelectionChanging, and it defaults to 1.
					// The last selection range containing the active cell wins. For example, if
					// the active cell sits in a range covering rows 4 to 6, num2 is 3 and the
					// reported range is rows 4 to 6 across all columns.
					num2 = 1;

					foreach (FarPoint.Win.Spread.Model.CellRange cellRange1 in sheetView1.GetSelections())
					{
						if (cellRange1.Contains(sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex))
						{
							num2 = cellRange1.RowCount;
						}
					}
					// A true return from the changing event cancels the whole action before any
					// state is touched.
					bool overPrintDraw1 = Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(sheetView1.ActiveRowIndex, -1, num2, -1), sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex);
					if (overPrintDraw1)
					{
						return;
					}
					// The proposed new active cell is column 0 of the active row. LeaveCell can
					// rewrite num3 and num1 by ref, and SetActiveCell below uses the rewritten
					// values.
					num3 = sheetView1.ActiveRowIndex;
					num1 = 0;
					// LeaveCell (and later EnterCell) is raised only when the active column
					// actually changes. If the active cell is already in column 0, both events are
					// skipped.
					bool overPrintDraw2 = num1 != sheetView1.ActiveColumnIndex;
					bool overPrintDraw3 = (overPrintDraw2 &&
						spreadControl.RaiseLeaveCell(this, sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex,
						ref num3, ref num1));
					if (overPrintDraw3)
					{
						return;
					}
					// Outside MultiSelect mode the selection is replaced with SetSelection. In
					// MultiSelect mode the new row range is appended with AddSelection, so earlier
					// blocks stay selected.
					bool overPrintDraw4 = (sheetView1.EffectiveOperationMode !=
						FarPoint.Win.Spread.OperationMode.MultiSelect);
					bool overPrintDraw5 = false;
					// Only the most recent selection range is inspected. If it contains the active
					// cell, it is widened to whole rows instead of selecting a single row.
					num5 = sheetView1.SelectionModel.Count;
					if (num5 > 0)
					{
						num5 += -1;
						FarPoint.Win.Spread.Model.CellRange cellRange2 = sheetView1.SelectionModel[num5];
						if (cellRange2.Contains(sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex))
						{
							num6 = cellRange2.Row;
							// A range whose Row is -1 already spans every row. Without the Sheet
							// block option it becomes the explicit row range 0 through RowCount-1.
							// With the option, the else branch keeps Row -1 and its RowCount.
							if ((num6 == -1) &&
 !((SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Sheet) ==
								FarPoint.Win.Spread.SelectionBlockOptions.Sheet))
							{
								sheetView1.SetActiveCell(num3, num1, false);
								if (!overPrintDraw4)
								{
									sheetView1.SelectionModel.AddSelection(0, -1,
										sheetView1.RowCount, -1);
								}
								else
								{
									sheetView1.SelectionModel.SetSelection(0, -1,
										sheetView1.RowCount, -1);
								}
								overPrintDraw5 = true;
							}
							else
							{
								// The range keeps its rows and loses its column limits. For
								// example, a block over rows 4 to 6 and columns 2 to 3 becomes
								// rows 4 to 6 across all columns.
								sheetView1.SetActiveCell(num3, num1, false);
								if (!overPrintDraw4)
								{
									sheetView1.SelectionModel.AddSelection(cellRange2.Row, -1,
										cellRange2.RowCount, -1);
								}
								else
								{
									sheetView1.SelectionModel.SetSelection(cellRange2.Row,
										-1, cellRange2.RowCount, -1);
								}
								overPrintDraw5 = true;
							}
						}
					}
					// This fallback is reached when there is no selection or the last range does
					// not contain the active cell. It selects just the active row.
					bool overPrintDraw6 = !overPrintDraw5;
					if (overPrintDraw6)
					{
						sheetView1.SetActiveCell(num3, num1, false);
						if (!overPrintDraw4)
						{
							sheetView1.SelectionModel.AddSelection(
								sheetView1.ActiveRowIndex, -1, 1, -1);
						}
						else
						{
							sheetView1.SelectionModel.SetSelection(
								sheetView1.ActiveRowIndex, -1, 1, -1);
						}
					}
					// The changed event reports the last range in the model, which is the one just
					// set or appended.
					Owner.RaiseSelectionChanged(this,
						sheetView1.SelectionModel[sheetView1.SelectionModel.Count - 1]);
					bool overPrintDraw7 = overPrintDraw2;
					// EnterCell is paired with LeaveCell. It fires only when the column changed,
					// and it reads the active cell after any redirect that LeaveCell made.
					if (overPrintDraw7)
					{
						spreadControl.RaiseEnterCell(this, sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex);
					}
				}
			}
		}

		/// <summary>
		/// Selects the column and moves the selection to the column header (for the column with the active cell).
		/// </summary>
		private void SelectCurrentColumn()
		{
			SheetView sheetView1 = GetSheetView();
			if (sheetView1 != null)
			{
				// Column selection is allowed only in Normal or ReadOnly operation mode.
				if ((sheetView1.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.Normal) &&
					(sheetView1.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly))
				{
					return;
				}
				// This requires the Columns block option and no edit overflow. Each failure leaves
				// everything unchanged.
				if (((SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Columns) !=
					FarPoint.Win.Spread.SelectionBlockOptions.Columns) || EffectiveAllowEditOverflow)
				{
					return;
				}
				if (EditMode && !StopCellEditing())
				{
					return;
				}
				// A -1 row index stands for "every row". The work is skipped when the active
				// column is already selected as a whole column.
				if (!sheetView1.SelectionModel.IsSelected(-1,
						sheetView1.ActiveColumnIndex))
				{
					// num2 is the column width reported to SelectionChanging, taken from the last
					// selection range that contains the active cell (default 1).
					int num2 = 1;

					foreach (FarPoint.Win.Spread.Model.CellRange cellRange1 in
						sheetView1.GetSelections())
					{
						if (cellRange1.Contains(sheetView1.ActiveRowIndex,
								sheetView1.ActiveColumnIndex))
						{
							num2 = cellRange1.ColumnCount;
						}
					}
					bool overPrintDraw1 = Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(-1, sheetView1.ActiveColumnIndex, -1, num2), sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex);
					if (overPrintDraw1)
					{
						return;
					}
					// The proposed active cell is row 0 of the active column. LeaveCell fires only
					// when the row changes, and it can redirect num1 and num3.
					int num1 = 0;
					int num3;
					num3 = sheetView1.ActiveColumnIndex;
					int num6;
					bool overPrintDraw2 = num1 != sheetView1.ActiveRowIndex;
					bool overPrintDraw3 = (overPrintDraw2 &&
						spreadControl.RaiseLeaveCell(this, sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex,
							ref num1, ref num3));
					if (overPrintDraw3)
					{
						return;
					}
					int num7;
					// Unlike SelectCurrentRow, every branch here replaces the selection with
					// SetSelection, whatever the operation mode.
					bool overPrintDraw4 = false;
					num6 = sheetView1.SelectionModel.Count;
					if (num6 > 0)
					{
						num6 += -1;
						FarPoint.Win.Spread.Model.CellRange cellRange2 = sheetView1.SelectionModel[num6];
						if (cellRange2.Contains(sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex))
						{
							num7 = cellRange2.Column;
							// A range whose Column is -1 spans every column. Without the Sheet
							// option it becomes columns 0 through ColumnCount-1; otherwise the
							// existing column span is kept.
							if ((num7 == -1) &&
								!((SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Sheet) ==
								FarPoint.Win.Spread.SelectionBlockOptions.Sheet))
							{
								sheetView1.SetActiveCell(num1, num3, false);
								sheetView1.SelectionModel.SetSelection(-1, 0, -1,
									sheetView1.ColumnCount);
								overPrintDraw4 = true;
							}
							else
							{
								// This widens the last range to whole columns. For example, a
								// block over rows 3 to 8 and columns 5 to 6 becomes columns 5 to 6
								// across all rows.
								sheetView1.SetActiveCell(num1, num3, false);
								sheetView1.SelectionModel.SetSelection(-1, cellRange2.Column, -1,
									cellRange2.ColumnCount);
								overPrintDraw4 = true;
							}
						}
					}
					bool overPrintDraw5 = !overPrintDraw4;
					if (overPrintDraw5)
					{
						sheetView1.SetActiveCell(num1, num3, false);
						// No containing range was found, so only the active column is selected.
						sheetView1.SelectionModel.SetSelection(-1, sheetView1.ActiveColumnIndex, -1, 1);
					}
					Owner.RaiseSelectionChanged(this, sheetView1.SelectionModel[sheetView1.SelectionModel.Count - 1]);
					bool overPrintDraw6 = overPrintDraw2;
					if (overPrintDraw6)
					{
						spreadControl.RaiseEnterCell(this, sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex);
					}
				}
			}
		}

		/// <summary>
		/// Selects the entire sheet.
		/// </summary>
		private void SelectAllCells()
		{
			SheetView sheetView1 = GetSheetView();
			if (sheetView1 != null)
			{
				if ((sheetView1.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.Normal) &&
					(sheetView1.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly))
				{
					return;
				}
				// Selecting all needs both the Sheet block option and no edit overflow.
				if (((SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Sheet) !=
					FarPoint.Win.Spread.SelectionBlockOptions.Sheet) || EffectiveAllowEditOverflow)
				{
					return;
				}
				if (EditMode && !StopCellEditing())
				{
					return;
				}
				// An all -1 range means the whole sheet. If it is already selected, nothing is
				// raised.
				if (!sheetView1.SelectionModel.IsSelected(-1, -1))
				{
					// The changing event is given cell (0,0) as the active position the selection
					// will use.
					bool overPrintDraw1 = Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(-1, -1, -1, -1), 0, 0);
					if (overPrintDraw1)
					{
						return;
					}
					int num1 = 0;
					int num2 = 0;
					int num3;
					int num4;
					num3 = num1;
					num4 = num2;
					// The target is (0,0). LeaveCell fires when either the row or the column
					// differs, and its ref arguments may redirect the target.
					bool overPrintDraw2 = (num1 != sheetView1.ActiveRowIndex) || (num2 != sheetView1.ActiveColumnIndex);
					bool overPrintDraw3 = (overPrintDraw2 &&
						spreadControl.RaiseLeaveCell(this, sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex,
							ref num3, ref num4));
					if (overPrintDraw3)
					{
						return;
					}
					// Setting the active cell before the selection means SelectionChanged and
					// EnterCell see the final active cell.
					sheetView1.SetActiveCell(num3, num4, false);
					sheetView1.SelectionModel.SetSelection(-1, -1, -1, -1);
					Owner.RaiseSelectionChanged(this, sheetView1.SelectionModel[sheetView1.SelectionModel.Count - 1]);
					bool overPrintDraw4 = overPrintDraw2;
					if (overPrintDraw4)
					{
						spreadControl.RaiseEnterCell(this, sheetView1.ActiveRowIndex, sheetView1.ActiveColumnIndex);
					}
				}
			}
		}

		/// <summary>
		/// Cuts the selection of the active sheet view.
		/// </summary>
		internal void CutSelection()
		{
			// Every clipboard action here acts on Sheets[ActiveSheetIndex] only when
			// ShowRowHeaders is true. RefreshVolatileCells runs even when that gate skips the cut.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardCut();
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Copies processor to be executed when the Ctrl-C/Ctrl-X key is entered.
		/// </summary>
		/// <param name="a">a.</param>
		internal void CopySelection(ClipboardCopyOptions a)
		{
			// The chart list starts as null and is passed by ref. CopySelection discards whatever
			// ProcessClipboardRange puts in it.
			List<FarPoint.Win.Spread.Chart.SpreadChart> b = null;
			CopySelectionToList(a, ref b);
		}

		/// <summary>
		/// Copies the clipboard.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		internal void CopySelectionToList(ClipboardCopyOptions a,
			ref List<FarPoint.Win.Spread.Chart.SpreadChart> b)
		{
			// The caller's list reference may be replaced or filled by ProcessClipboardRange.
			// Volatile cells are refreshed whether or not the copy ran.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ProcessClipboardRange(a, ref b);
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Clears the clipboard range of the active sheet.
		/// </summary>
		internal void DeleteSelection()
		{
			// The clear is gated on ShowRowHeaders like the other clipboard actions, and volatile
			// cells are refreshed afterward.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClearClipboardRange();
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Sets the clipboard selection of the active sheet.
		/// </summary>
		/// <param name="multiSheets">if switched to <c>true</c> [multi sheets].</param>
		/// <param name="ranges">The ranges.</param>
		internal void UpdateSelectedRanges(bool multiSheets, CellRange[] ranges)
		{
			// Unlike the other clipboard helpers, this call is not gated on ShowRowHeaders and
			// does not refresh volatile cells.
			Sheets[ActiveSheetIndex].SetClipboardSelection(multiSheets, ranges);
		}

		/// <summary>
		/// Copies processor to be executed when the Ctrl-C/Ctrl-X key is entered.
		/// </summary>
		private void CopyToClipboard()
		{
			// This copy neither refreshes volatile cells nor resets scroll bars.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardCopy();
			}
		}

		/// <summary>
		/// Copies the clipboard.
		/// </summary>
		/// <param name="a">a.</param>
		private void CopyWithOptions(ClipboardCopyOptions a)
		{
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardCopy(a);
			}
		}

		/// <summary>
		/// Pastes the clipboard values.
		/// </summary>
		private void PasteValues()
		{
			// Each paste follows the same three steps: paste under the ShowRowHeaders gate, reset
			// both scroll bars when the view is not vertically split, then refresh volatile cells.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.Values);
			}
			if (!IsVerticalSplit)
			{
				ResetHorizontalScrollBars();
				ResetVerticalScrollBars();
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Pastes the clipboard.
		/// </summary>
		private void PasteAll()
		{
			// Same sequence as PasteValues, with ClipboardPasteOptions.All.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.All);
			}
			if (!IsVerticalSplit)
			{
				ResetHorizontalScrollBars();
				ResetVerticalScrollBars();
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Pastes the clipboard.
		/// </summary>
		private void PasteValuesOnly()
		{
			// Same sequence as PasteValues, with the same Values option.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.Values);
			}
			if (!IsVerticalSplit)
			{
				ResetHorizontalScrollBars();
				ResetVerticalScrollBars();
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Copies processor to be executed when the Ctrl-V key is entered.
		/// </summary>
		private void PasteFormatting()
		{
			// This paste variant does not reset the scroll bars. It only pastes formatting and
			// refreshes volatile cells.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.Formatting);
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Copies processor to be executed when the Ctrl-V key is entered.
		/// </summary>
		private void PasteFormulas()
		{
			// Same sequence as PasteValues, with ClipboardPasteOptions.Formulas.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.Formulas);
			}
			if (!IsVerticalSplit)
			{
				ResetHorizontalScrollBars();
				ResetVerticalScrollBars();
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Pastes the clipboard.
		/// </summary>
		private void PasteAsLink()
		{
			// Same sequence as PasteValues, with ClipboardPasteOptions.AsLink.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.AsLink);
			}
			if (!IsVerticalSplit)
			{
				ResetHorizontalScrollBars();
				ResetVerticalScrollBars();
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Pastes the clipboard.
		/// </summary>
		private void PasteAsText()
		{
			// Same sequence as PasteValues, with ClipboardPasteOptions.AsString.
			if (ShowRowHeaders)
			{
				Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.AsString);
			}
			if (!IsVerticalSplit)
			{
				ResetHorizontalScrollBars();
				ResetVerticalScrollBars();
			}
			Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Starts editing the active cell if needed and clears the editor value.
		/// </summary>
		private void ClearCellContent()
		{
			// With no editor control open, editing starts on the active cell with an empty message
			// and an empty initial string, so activeEditor can be cleared below.
			if (editorControl == null)
			{
				System.Windows.Forms.Message message = default(System.Windows.Forms.Message);
				BeginCellEdit(null, false, ref message, "", false, false);
			}
			if (activeEditor != null)
			{
				// Read-only and static editors keep their value. The method returns before
				// EditFormulaBlockVertical in these cases.
				if ((activeEditor is FarPoint.Win.Spread.CellType.IReadOnlySupport) &&
					((FarPoint.Win.Spread.CellType.IReadOnlySupport)activeEditor).ReadOnly)
				{
					return;
				}
				if ((activeEditor is FarPoint.Win.Spread.CellType.IStaticSupport) &&
					((FarPoint.Win.Spread.CellType.IStaticSupport)activeEditor).Static)
				{
					return;
				}
				// A UniversalCellType editor is not given a null value, but the method still
				// reaches EditFormulaBlockVertical.
				if (!(activeEditor is FarPoint.Win.Spread.CellType.UniversalCellType))
				{
					activeEditor.SetEditorValue(null);
				}
			}
			EditFormulaBlockVertical();
		}

		/// <summary>
		/// Finds the previous row with data above the given row in the active column.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <returns></returns>
		private int FindPreviousRow(SheetView a, int b)
		{
			// Row 0 has nothing above it. A -1 result tells callers that no target exists.
			if (b == 0)
			{
				return -1;
			}
			// The search runs in the sheet's active column, whatever row b is. A negative active
			// column means no column is active.
			int overPrintDraw1 = a.ActiveColumnIndex;
			if (overPrintDraw1 < 0)
			{
				return -1;
			}
			// The topmost visible row is the lower bound of the search and the fallback target.
			int intersection1 = a.GetMinVisibleRow();
			// overPrintDraw2 is true when the start cell and the nearest visible cell above both
			// hold navigable data, meaning the start sits inside a run. In that case the search
			// looks for the top of the run instead of the next data cell.
			int num = a.FindNextVisibleCell(b, overPrintDraw1, true, false);
			bool overPrintDraw2 = (
				IsNavigableCell(b, overPrintDraw1, a, true, false, true, true) &&
				((num != -1) && IsNavigableCell(num, overPrintDraw1, a, true, false, true, true)));
			// The fast path needs the optimized enumeration interface, no hidden rows or columns,
			// and a start outside a run of data.
			bool overPrintDraw3 = (!overPrintDraw2 &&
				(a.DataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6) &&
				(((FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)a.DataModel) != null) &&
				((a.rowLayout.HiddenCount == 0) && (a.columnLayout.HiddenCount == 0)));
			if (overPrintDraw3)
			{
				int num1;
				FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6 i1 =
					(FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)a.DataModel;

				num1 = b;
				// IgnoreFormula is forced to false for the search and restored in finally, so the
				// model's setting survives every return and exception.
				bool overPrintDraw4 = i1.IgnoreFormula;
				try
				{
					i1.IgnoreFormula = false;
					// Tag and Note are excluded from what counts as content for
					// PreviousNonEmptyRow.
					FarPoint.Win.Spread.Model.ExcludeContents exc =
						FarPoint.Win.Spread.Model.ExcludeContents.Tag | FarPoint.Win.Spread.Model.ExcludeContents.Note;

					num1 = i1.PreviousNonEmptyRow(num1, exc);
					// Each candidate above the top visible row is tested. A candidate that fails
					// is continued from by a recursive FindPreviousRow call, which searches above
					// it again.
					for (; ((num1 != -1) && (num1 > intersection1));
						num1 = FindPreviousRow(a, num1))
					{
						num1 += (overPrintDraw2 ? 1 : 0);
						bool overPrintDraw5 = IsNavigableCell(num1, overPrintDraw1, a, true, true, true, (num1 != intersection1));
						if (overPrintDraw5 && (num1 >= intersection1))
						{
							return num1;
						}
					}
					// When nothing qualifies, the top visible row is returned if it can take focus
					// (checkType false, so it may be empty). Otherwise the result is -1.
					bool overPrintDraw6 = IsNavigableCell(intersection1, overPrintDraw1, a, false, true, true, false);
					if (overPrintDraw6)
					{
						return intersection1;
					}
					return -1;
				}
				finally
				{
					i1.IgnoreFormula = overPrintDraw4;
				}
			}
			else
			{
				int num3;
				int caret1;
				FarPoint.Win.Spread.Model.DefaultSheetDataModel i2;

				// The scan's upper bound is the last row with data, raised to the formula data
				// length when the model is a DefaultSheetDataModel. At -1 (no data), the scan is
				// skipped and only the fallback applies.
				num3 = a.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
				i2 = (a.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel);
				if (i2 != null)
				{
					num3 = Math.Max(i2.GetRowFormulaDataLength(), num3);
				}
				if (num3 > -1)
				{
					for (caret1 = b - 1; caret1 >= 0; caret1 = caret1 + -1)
					{
						// This clamp jumps the scan down to the last data row. For example, with b
						// 1000 and num3 40, the first probe is row 40 instead of 999.
						if (num3 < caret1)
						{
							caret1 = num3;
						}
						// Hidden cells are stepped over without ending a run or counting as data.
						if (a.IsCellVisible(caret1, overPrintDraw1))
						{
							// Outside a run, the first visible data cell is the target. If it
							// cannot take focus, the search recurses from it to keep going up.
							bool overPrintDraw7 = (!overPrintDraw2 && IsNavigableCell(caret1, overPrintDraw1, a, true, false, true, (caret1 != intersection1)));
							if (overPrintDraw7 && (caret1 >= intersection1))
							{
								bool overPrintDraw8 = CanFocusCell(caret1, overPrintDraw1, a);
								if (overPrintDraw8)
								{
									return caret1;
								}
								return FindPreviousRow(a, caret1);
							}
							else
							{
								// Inside a run, the first cell without data ends the run. The
								// visible cell below it is the run's top. For example, with data
								// in rows 3 to 8 and b 8, the probe at row 2 fails and row 3 is
								// returned.
								bool overPrintDraw9 =
									(overPrintDraw2 &&
									!IsNavigableCell(caret1, overPrintDraw1, a, true, false, false, true));
								if (overPrintDraw9)
								{
									int num2 = a.FindNextVisibleCell(caret1, overPrintDraw1, true, true);
									bool overPrintDraw10 = (num2 >= intersection1);
									if (overPrintDraw10)
									{
										bool overPrintDraw11 =
											CanFocusCell(num2, overPrintDraw1, a);
										if (overPrintDraw11)
										{
											return num2;
										}
										return FindPreviousRow(a, num2);
									}
								}
							}
						}
					}
				}
				// Nothing was found in the scan, so the top visible row is returned only if it can
				// take focus.
				bool overPrintDraw12 = IsNavigableCell(intersection1, overPrintDraw1, a, false, true, true, false);
				if (!overPrintDraw12)
				{
					return -1;
				}
				return intersection1;
			}
		}

		/// <summary>
		/// Finds the next non-empty column in the row, up to the given last column.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <param name="c">The c.</param>
		/// <param name="d">The d.</param>
		/// <param name="e">The e.</param>
		/// <returns></returns>
		private int FindNextColumnInRow(SheetView a, FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6 b,
			int c, int d, int e)
		{
			// IgnoreFormula is saved, forced to false for the search and restored in finally on
			// every exit.
			bool overPrintDraw1 = b.IgnoreFormula;
			try
			{
				b.IgnoreFormula = false;
				FarPoint.Win.Spread.Model.ExcludeContents overPrintDraw2 =
					FarPoint.Win.Spread.Model.ExcludeContents.Tag | FarPoint.Win.Spread.Model.ExcludeContents.Note;

				int num1;

				// The first non-empty column after d is found. Columns that are hidden or lack
				// data are skipped, and so are columns covered by a span, except e, which is
				// exempt from the span test.
				num1 = b.NextNonEmptyColumnInRow(c, d, overPrintDraw2);
				for (; ((num1 != -1) && !IsNavigableCell(c, num1, a, true, false, true, (e != num1)));
					num1 = b.NextNonEmptyColumnInRow(c, num1, overPrintDraw2))
				{
				}
				// A hit past e is rejected. For example, with d 2, data at column 9 only and e 7,
				// column 9 fails and column 7 is returned if it can take focus.
				if ((num1 != -1) && (num1 <= e))
				{
					return num1;
				}
				bool overPrintDraw3 = IsNavigableCell(c, e, a, false, true, true, false);
				if (overPrintDraw3)
				{
					return e;
				}
				return -1;
			}
			finally
			{
				b.IgnoreFormula = overPrintDraw1;
			}
		}

		/// <summary>
		/// Finds the previous non-empty column in the row, down to the given first column.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <param name="c">The c.</param>
		/// <param name="d">The d.</param>
		/// <param name="e">The e.</param>
		/// <returns></returns>
		private int FindPreviousColumnInRow(SheetView a, FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6 b,
			int c, int d, int e)
		{
			// Mirror of FindNextColumnInRow in the leftward direction. IgnoreFormula is forced to
			// false for the search and restored in finally.
			bool overPrintDraw1 = b.IgnoreFormula;
			try
			{
				b.IgnoreFormula = false;
				FarPoint.Win.Spread.Model.ExcludeContents num1 =
				FarPoint.Win.Spread.Model.ExcludeContents.Tag | FarPoint.Win.Spread.Model.ExcludeContents.Note;
				int num2;

				// Columns without navigable data are skipped by calling
				// PreviousNonEmptyColumnInRow again from the rejected column.
				num2 = b.PreviousNonEmptyColumnInRow(c, d, num1);
				for (; ((num2 != -1) && !IsNavigableCell(c, num2, a, true, false, true, (e != num2)));
					num2 = b.PreviousNonEmptyColumnInRow(c, num2, num1))
				{
				}
				// A hit left of e is rejected. The fallback is e itself when it can take focus,
				// otherwise -1.
				if ((num2 != -1) && (num2 >= e))
				{
					return num2;
				}
				bool overPrintDraw2 = IsNavigableCell(c, e, a, false, true, true, false);
				if (overPrintDraw2)
				{
					return e;
				}
				return -1;
			}
			finally
			{
				b.IgnoreFormula = overPrintDraw1;
			}
		}

		/// <summary>
		/// Finds the previous column with data left of the given column in the active row.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <returns></returns>
		private int FindPreviousColumn(SheetView a, int b)
		{
			// Column 0 has nothing to its left, and a negative active row means there is no row to
			// search.
			if (b == 0)
			{
				return -1;
			}
			int overPrintDraw1 = a.ActiveRowIndex;
			if (overPrintDraw1 < 0)
			{
				return -1;
			}
			// overPrintDraw2 marks a start inside a run of data: the start cell and the nearest
			// visible cell to its left both hold navigable data.
			int num1 = a.FindNextVisibleCell(overPrintDraw1, b, false, false);
			bool overPrintDraw2 = (
				IsNavigableCell(overPrintDraw1, b, a, true, false, true, true) &&
				((num1 != -1) && IsNavigableCell(overPrintDraw1, num1, a, true, false, true, true)));
			int intersection1 = a.GetMinVisibleColumn();
			// The fast path has the same conditions as in FindPreviousRow: a start outside a run,
			// the optimized enumeration interface, and nothing hidden.
			if (((!overPrintDraw2 && (a.DataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)) && ((FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)a.DataModel != null)) && ((a.rowLayout.HiddenCount == 0) && (a.columnLayout.HiddenCount == 0)))
			{
				FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6 i1;
				int num2;

				i1 = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)a.DataModel;
				num2 = FindPreviousColumnInRow(a, i1, overPrintDraw1, b, intersection1);
				// A found column that cannot take focus is passed back into FindPreviousColumn, so
				// the search continues left of it.
				if ((num2 != -1) && !CanFocusCell(overPrintDraw1, num2, a))
				{
					num2 = FindPreviousColumn(a, num2);
				}
				return num2;
			}
			else
			{
				int num3;
				int left1;
				FarPoint.Win.Spread.Model.DefaultSheetDataModel i2;

				// The column bound is the last data column, raised to the formula data length for
				// a DefaultSheetDataModel.
				num3 = a.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
				i2 = (a.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel);
				if (i2 != null)
				{
					num3 = Math.Max(i2.GetColumnFormulaDataLength(), num3);
				}
				if (num3 > -1)
				{
					for (left1 = b - 1; left1 >= 0; left1 = left1 + -1)
					{
						// The scan jumps straight to the last data column when it starts to the
						// right of it.
						if (num3 < left1)
						{
							left1 = num3;
						}
						if (a.IsCellVisible(overPrintDraw1, left1))
						{
							// Outside a run, the first visible column with data at or right of the
							// left bound is the target, or the recursion continues if it cannot
							// take focus.
							bool overPrintDraw3 = (!overPrintDraw2 && IsNavigableCell(overPrintDraw1, left1, a, true, false, true, (left1 != intersection1)));
							if (overPrintDraw3 && (left1 >= intersection1))
							{
								bool overPrintDraw4 = CanFocusCell(overPrintDraw1, left1, a);
								if (overPrintDraw4)
								{
									return left1;
								}
								return FindPreviousColumn(a, left1);
							}
							else
							{
								// Inside a run, the first column without data ends it. The visible
								// column to its right is the left edge of the run.
								bool overPrintDraw5 =
									(overPrintDraw2 &&
									!IsNavigableCell(overPrintDraw1, left1, a, true, false, false, true));
								if (overPrintDraw5)
								{
									int num4 = a.FindNextVisibleCell(overPrintDraw1, left1, false, true);
									bool overPrintDraw6 = (num4 >= intersection1);
									if (overPrintDraw6)
									{
										bool overPrintDraw7 =
											CanFocusCell(overPrintDraw1, num4, a);
										if (overPrintDraw7)
										{
											return num4;
										}
										return FindPreviousColumn(a, num4);
									}
								}
							}
						}
					}
				}
				// The fallback is the leftmost visible column if it can take focus, otherwise -1.
				bool overPrintDraw8 = IsNavigableCell(overPrintDraw1, intersection1, a, false, true, true, false);
				if (!overPrintDraw8)
				{
					return -1;
				}
				return intersection1;
			}
		}

		/// <summary>
		/// Moves the active cell up to the next row with data, or focuses the previous control if there is none.
		/// </summary>
		private void MoveUpToDataRow()
		{
			// This works on activeSpreadView's sheet, not necessarily this view's.
			SheetView sheetView1 = activeSpreadView.GetSheetView();
			if (sheetView1 != null)
			{
				int overPrintDraw1 = sheetView1.ActiveRowIndex;
				// An active row outside 0..RowCount-1 moves focus to the previous control instead
				// of searching.
				if ((overPrintDraw1 > -1) && (overPrintDraw1 < sheetView1.RowCount))
				{
					int num1 = FindPreviousRow(sheetView1, overPrintDraw1);
					if (num1 != -1)
					{
						// The result is turned into a relative move. For example, active row 20
						// and target row 12 give -8 rows.
						activeSpreadView.MoveActiveCell(num1 - overPrintDraw1, 0, false, true, false, true, false);
						return;
					}
					// With no row to jump to, focus leaves the sheet backward.
					activeSpreadView.FocusNextControl(false, true);
					return;
				}
				activeSpreadView.FocusNextControl(false, true);
			}
		}

		/// <summary>
		/// Moves the active cell down to the next row with data, or focuses the next control if there is none.
		/// </summary>
		private void MoveDownToDataRow()
		{
			SheetView sheetView1 = activeSpreadView.GetSheetView();
			if (sheetView1 != null)
			{
				int overPrintDraw1 = sheetView1.ActiveRowIndex;
				if ((overPrintDraw1 > -1) && (overPrintDraw1 < sheetView1.RowCount))
				{
					// Mirror of MoveUpToDataRow. The target comes from FindNextRow, and the
					// fallback focuses the next control.
					int num1 = FindNextRow(sheetView1, overPrintDraw1);
					if (num1 != -1)
					{
						// For example, active row 12 and target row 30 give an offset of +18.
						activeSpreadView.MoveActiveCell(num1 - overPrintDraw1, 0, false, true, true, true, false);
						return;
					}
					activeSpreadView.FocusNextControl(true, true);
					return;
				}
				activeSpreadView.FocusNextControl(true, true);
			}
		}

		/// <summary>
		/// Focuses the next or previous control.
		/// </summary>
		/// <param name="a">if set to <c>true</c> [a].</param>
		/// <param name="b">if set to <c>true</c> [b].</param>
		private void FocusNextControl(bool a, bool b)
		{
			// Without an owning control there is no event to raise and no form to search.
			bool overPrintDraw1 = (spreadControl == null);
			if (overPrintDraw1)
			{
				return;
			}
			// AdvanceWithCancel lets a handler cancel the focus change. A control with no parent
			// also stops here.
			bool overPrintDraw2 = spreadControl.RaiseAdvanceWithCancel(this, a, b);
			if (overPrintDraw2 || (spreadControl.Parent == null))
			{
				return;
			}
			System.Windows.Forms.Control control = spreadControl.FindForm();
			if (control != null)
			{
				// a picks the direction. Only tab stops are considered, nested controls are not
				// searched, and the search wraps around the form.
				control.SelectNextControl(spreadControl, a, true, false, true);
			}
		}

		/// <summary>
		/// Checks whether cell is covered by another cell.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <param name="c">The c.</param>
		/// <returns></returns>
		private bool IsSpanOrigin(SheetView a, int b, int c)
		{
			// True when the cell is in no span, or is the top-left anchor of its span. For
			// example, in a 2x2 span anchored at (2,3), cell (2,3) is true and cell (3,4) is
			// false.
			return ((a.SpanModel.Find(b, c) == null) || ((a.SpanModel.Find(b, c).Row == b) && (a.SpanModel.Find(b, c).Column == c)));
		}

		/// <summary>
		/// Finds the next row with data below the given row in the active column.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <returns></returns>
		private int FindNextRow(SheetView a, int b)
		{
			// The last row has nothing below it.
			if (b == (a.RowCount - 1))
			{
				return -1;
			}
			int overPrintDraw1 = a.ActiveColumnIndex;
			if (overPrintDraw1 < 0)
			{
				return -1;
			}
			// overPrintDraw2 marks a start inside a run of data, comparing the start cell with the
			// nearest visible cell below it.
			int num1 = a.FindNextVisibleCell(b, overPrintDraw1, true, true);
			bool overPrintDraw2 = (
				IsNavigableCell(b, overPrintDraw1, a, true, false, true, true) &&
				((num1 != -1) && IsNavigableCell(num1, overPrintDraw1, a, true, false, true, true)));
			// The bottom visible row is both the search bound and the fallback target.
			int intersection1 = a.GetMaxVisibleRow();
			bool overPrintDraw3 = (!overPrintDraw2 &&
				(a.DataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6) &&
				(((FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)a.DataModel) != null) &&
				((a.rowLayout.HiddenCount == 0) && (a.columnLayout.HiddenCount == 0)));
			if (overPrintDraw3)
			{
				int num2;
				FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6 i1;
				bool overPrintDraw4;
				FarPoint.Win.Spread.Model.ExcludeContents exc1;
				int count1;

				num2 = b;
				i1 = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)a.DataModel;
				// IgnoreFormula is saved and restored in finally around the enumeration.
				overPrintDraw4 = i1.IgnoreFormula;
				try
				{
					i1.IgnoreFormula = false;
					exc1 =
						FarPoint.Win.Spread.Model.ExcludeContents.Tag | FarPoint.Win.Spread.Model.ExcludeContents.Note;
					num2 = i1.NextNonEmptyRow(num2, exc1);
					count1 = (overPrintDraw2 ? -1 : 0);
					num2 += count1;
					// Candidates must lie above the bottom visible row. A failing candidate is
					// continued from by a recursive FindNextRow call.
					for (; (num2 > -1) && (num2 < intersection1); num2 = FindNextRow(a, num2))
					{
						bool overPrintDraw5 = IsNavigableCell(num2, overPrintDraw1, a, true, true, true, (num2 != intersection1));
						if (overPrintDraw5 && (num2 <= intersection1))
						{
							return num2;
						}
					}
					// The bottom visible row is returned when it can take focus, even if it is
					// empty.
					bool overPrintDraw6 = IsNavigableCell(intersection1, overPrintDraw1, a, false, true, true, false);
					if (overPrintDraw6)
					{
						return intersection1;
					}
					return -1;
				}
				finally
				{
					i1.IgnoreFormula = overPrintDraw4;
				}
			}
			else
			{
				int num3;
				int right1;
				FarPoint.Win.Spread.Model.DefaultSheetDataModel i2;

				// The scan limit is the last row with data, raised to the formula data length for
				// a DefaultSheetDataModel. -1 skips the scan.
				num3 = a.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
				i2 = (a.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel);
				if (i2 != null)
				{
					num3 = Math.Max(i2.GetRowFormulaDataLength(), num3);
				}
				if (num3 > -1)
				{
					for (right1 = b + 1; right1 < a.RowCount; right1 = right1 + 1)
					{
						// The scan stops one row past the last data row, so the empty row that
						// ends a final run is still probed. For example, with data in rows 10 to
						// 15 and b 12, row 16 ends the run and row 15 is returned, while row 17
						// breaks the loop.
						if ((num3 + 1) < right1)
						{
							break;
						}
						// Only visible cells count as data or as the end of a run.
						if (a.IsCellVisible(right1, overPrintDraw1))
						{
							// Outside a run, the first visible data cell no lower than the bottom
							// visible row is the target. A cell that cannot take focus continues
							// the search below it.
							bool overPrintDraw7 = (!overPrintDraw2 &&
								IsNavigableCell(right1, overPrintDraw1, a, true, false, true, (right1 != intersection1)));
							if (overPrintDraw7 && (right1 <= intersection1))
							{
								bool overPrintDraw8 = CanFocusCell(right1, overPrintDraw1, a);
								if (overPrintDraw8)
								{
									return right1;
								}
								return FindNextRow(a, right1);
							}
							else
							{
								// Inside a run, the first cell without data ends it. The visible
								// cell above it is the bottom of the run.
								bool overPrintDraw9 = (overPrintDraw2 && !IsNavigableCell(right1, overPrintDraw1, a, true, false, false, true));
								if (overPrintDraw9)
								{
									int num4 = a.FindNextVisibleCell(right1, overPrintDraw1, true, false);
									// The step back must exist and not lie past the bottom visible
									// row.
									bool overPrintDraw10 =
										((num4 <= intersection1) && (num4 != -1));
									if (overPrintDraw10)
									{
										bool overPrintDraw11 =
											CanFocusCell(num4, overPrintDraw1, a);
										if (overPrintDraw11)
										{
											return num4;
										}
										return FindNextRow(a, num4);
									}
								}
							}
						}
					}
				}
				// The fallback is the bottom visible row if it can take focus, otherwise -1.
				bool overPrintDraw12 = IsNavigableCell(intersection1, overPrintDraw1, a, false, true, true, false);
				if (!overPrintDraw12)
				{
					return -1;
				}
				return intersection1;
			}
		}

		/// <summary>
		/// Finds the next column with data right of the given column in the active row.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <returns></returns>
		private int FindNextColumn(SheetView a, int b)
		{
			// The last column has nothing to its right, and a negative active row means there is
			// no row to scan.
			if (b == (a.ColumnCount - 1))
			{
				return -1;
			}
			int overPrintDraw1 = a.ActiveRowIndex;
			if (overPrintDraw1 < 0)
			{
				return -1;
			}
			// The rightmost visible column is the bound and the fallback.
			int intersection1 = a.GetMaxVisibleColumn();
			int num1 = a.FindNextVisibleCell(overPrintDraw1, b, false, true);
			bool overPrintDraw2 = (
				IsNavigableCell(overPrintDraw1, b, a, true, false, true, true) &&
				((num1 != -1) && IsNavigableCell(overPrintDraw1, num1, a, true, false, true, true)));
			// The fast path hands the search to FindNextColumnInRow, bounded by the rightmost
			// visible column.
			if (((!overPrintDraw2 && (a.DataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)) && ((FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)a.DataModel != null)) && ((a.rowLayout.HiddenCount == 0) && (a.columnLayout.HiddenCount == 0)))
			{
				FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6 i1;
				int num2;

				i1 = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport6)a.DataModel;
				num2 = FindNextColumnInRow(a, i1, overPrintDraw1, b, intersection1);
				if ((num2 != -1) && !CanFocusCell(overPrintDraw1, num2, a))
				{
					// A found column that cannot take focus is passed back into FindNextColumn, so
					// the search resumes to its right.
					num2 = FindNextColumn(a, num2);
				}
				return num2;
			}
			else
			{
				int num3;
				int right1;
				FarPoint.Win.Spread.Model.DefaultSheetDataModel i2;

				// The scan bound is the last data column, raised to the formula data length for a
				// DefaultSheetDataModel.
				num3 = a.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
				i2 = (a.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel);
				if (i2 != null)
				{
					num3 = Math.Max(i2.GetColumnFormulaDataLength(), num3);
				}
				if (num3 > -1)
				{
					for (right1 = b + 1; right1 < a.ColumnCount; right1 = right1 + 1)
					{
						// Scanning ends one column past the last data column, so the empty column
						// that ends a final run is still probed.
						if ((num3 + 1) < right1)
						{
							break;
						}
						if (a.IsCellVisible(overPrintDraw1, right1))
						{
							bool overPrintDraw3 = (!overPrintDraw2 &&
								IsNavigableCell(overPrintDraw1, right1, a, true, false, true, (right1 != intersection1)));
							if (overPrintDraw3 && (right1 <= intersection1))
							{
								bool overPrintDraw4 = CanFocusCell(overPrintDraw1, right1, a);
								if (overPrintDraw4)
								{
									return right1;
								}
								return FindNextColumn(a, right1);
							}
							else
							{
								// Inside a run, the first column without data ends it. The visible
								// column to its left is the right edge of the run.
								bool overPrintDraw5 = (overPrintDraw2 &&
									!IsNavigableCell(overPrintDraw1, right1, a, true, false, false, true));
								if (overPrintDraw5)
								{
									int num4 = a.FindNextVisibleCell(overPrintDraw1, right1, false, false);
									bool overPrintDraw6 =
										((num4 <= intersection1) && (num4 != -1));
									if (overPrintDraw6)
									{
										bool overPrintDraw7 =
											CanFocusCell(overPrintDraw1, num4, a);
										if (overPrintDraw7)
										{
											return num4;
										}
										return FindNextColumn(a, num4);
									}
								}
							}
						}
					}
				}
				// The fallback is the rightmost visible column when it can take focus.
				bool overPrintDraw8 = IsNavigableCell(overPrintDraw1, intersection1, a, false, true, true, false);
				if (!overPrintDraw8)
				{
					return -1;
				}
				return intersection1;
			}
		}

		/// <summary>
		/// Determines whether the cell can be navigated to, optionally requiring it to be visible, focusable,
		/// the origin of its span and holding a value or formula.
		/// </summary>
		/// <param name="row">row.</param>
		/// <param name="col">The col.</param>
		/// <param name="sheetView">The sheet view.</param>
		/// <param name="checkType">if set to <c>true</c>, the cell must hold a value or a formula.</param>
		/// <param name="checkStatic">if set to <c>true</c>, the cell must be able to receive focus.</param>
		/// <param name="checkLocked">if set to <c>true</c>, the cell must be visible.</param>
		/// <param name="checkInSpan">if set to <c>true</c>, the cell must not be covered by another cell's span.</param>
		/// <returns></returns>
		private bool IsNavigableCell(int row, int col, SheetView sheetView, bool checkType,
			bool checkStatic, bool checkLocked, bool checkInSpan)
		{
			// The tests run in order: visibility, then focusability, then span origin, then
			// content. The first one that fails returns false.
			if (checkLocked && !sheetView.IsCellVisible(row, col))
			{
				return false;
			}
			if (checkStatic && !CanFocusCell(row, col, sheetView))
			{
				return false;
			}
			if (checkInSpan && !IsSpanOrigin(sheetView, row, col))
			{
				return false;
			}
			if (checkType)
			{
				// For grouping or mapping models, the row is mapped through IMapper. When the
				// model supports grouping, the value is read from the group's target model at the
				// mapped index.
				FarPoint.Win.Spread.Model.IGroupSupport i1 = sheetView.DataModel as FarPoint.Win.Spread.Model.IGroupSupport;
				FarPoint.Win.Spread.Model.IMapper i2 = sheetView.DataModel as FarPoint.Win.Spread.Model.IMapper;
				int num1 = (i2 != null) ? i2.GetIndex(row) : -1;
				object obj2 = ((i1 != null) && (num1 != -1)) ? i1.TargetModel.GetValue(num1, col) : sheetView.GetValue(row, col);
				// A value counts only when the row maps to a real index (not -1) or the model is
				// neither IGroupSupport nor IMapper. A row that does not map can still qualify
				// through a formula.
				if ((obj2 != null) && ((num1 != -1) || ((i1 == null) && (i2 == null))))
				{
					return true;
				}
				// A formula on the cell, on its column (row -1) or on its row (column -1) also
				// counts as content.
				return (((sheetView.GetExpression(row, col) != null) || (sheetView.GetExpression(-1, col) != null)) || (sheetView.GetExpression(row, -1) != null));
			}
			return true;
		}

		/// <summary>
		/// Determines whether the cell can receive focus.
		/// </summary>
		private bool CanFocusCell(int a, int b, SheetView c)
		{
			// The alternating-row index is the row modulo AltRowCount. For example, with
			// AltRowCount 2, row 5 uses alternate index 1. CanFocus is read from the resulting
			// composite style.
			StyleInfo overPrintDraw1 = c.StyleModel.GetCompositeInfo(a, b, a % c.StyleModel.AltRowCount, null);
			return overPrintDraw1.CanFocus;
		}

		/// <summary>
		/// Moves the active cell left to the next cell with data, or focuses the previous control if there is none.
		/// </summary>
		private void MoveLeft()
		{
			SheetView sheetView1 = activeSpreadView.GetSheetView();
			if (sheetView1 != null)
			{
				// An active column outside 0..ColumnCount-1 sends focus to the previous control.
				int overPrintDraw1 = sheetView1.ActiveColumnIndex;
				if ((overPrintDraw1 > -1) && (overPrintDraw1 < sheetView1.ColumnCount))
				{
					// In right-to-left layout, moving left means moving to higher column indexes,
					// so the next and previous searches are swapped.
					int num1 = (activeSpreadView.IsRightToLeft() ? FindNextColumn(sheetView1, overPrintDraw1) : FindPreviousColumn(sheetView1, overPrintDraw1));
					if (num1 != -1)
					{
						// For example, active column 9 and target column 4 give a column offset of
						// -5.
						activeSpreadView.MoveActiveCell(0, (num1 - overPrintDraw1), false, true, false, true, false);
						return;
					}
					activeSpreadView.FocusNextControl(false, true);
					return;
				}
				activeSpreadView.FocusNextControl(false, true);
			}
		}

		/// <summary>
		/// Moves the active cell right to the next cell with data, or focuses the next control if there is none.
		/// </summary>
		private void MoveRight()
		{
			SheetView sheetView1 = activeSpreadView.GetSheetView();
			if (sheetView1 != null)
			{
				int overPrintDraw1 = sheetView1.ActiveColumnIndex;
				if ((overPrintDraw1 > -1) && (overPrintDraw1 < sheetView1.ColumnCount))
				{
					// Right-to-left layout swaps the searches, as in MoveLeft.
					int num1 = (activeSpreadView.IsRightToLeft() ? FindPreviousColumn(sheetView1, overPrintDraw1) : FindNextColumn(sheetView1, overPrintDraw1));
					if (num1 != -1)
					{
						activeSpreadView.MoveActiveCell(0, (num1 - overPrintDraw1), false, true, true, true, false);
						return;
					}
					// With nothing to the right, focus advances to the next control. An
					// out-of-range active column instead focuses the previous control.
					activeSpreadView.FocusNextControl(true, true);
					return;
				}
				activeSpreadView.FocusNextControl(false, true);
			}
		}

		/// <summary>
		/// Called to get the row for multi block select using shift - up arrow.
		/// </summary>
		/// <param name="a">a.</param>
		/// <returns></returns>
		private int GetLastSelectedRow(SheetView a)
		{
			// The moving edge of the last selection range is found. If the range starts at the
			// active row, the edge is its bottom row; otherwise it is its top row. For example,
			// with rows 4 to 9, active row 4 gives 9 and active row 9 gives 4. With no selection,
			// the active row is returned.
			int num = a.ActiveRowIndex;
			if (a.SelectionModel.Count > 0)
			{
				int num2;
				FarPoint.Win.Spread.Model.CellRange range1;

				num2 = a.SelectionModel.Count;
				num2 += -1;
				range1 = a.SelectionModel[num2];
				if (range1 != null)
				{
					num = (range1.Row == a.ActiveRowIndex) ? (range1.Row + (range1.RowCount - 1)) : range1.Row;
				}
			}
			return num;
		}

		/// <summary>
		/// Called to get the column for multi block select using shift -ctrl right arrow.
		/// </summary>
		/// <param name="a">a.</param>
		/// <returns></returns>
		private int GetLastSelectedColumn(SheetView a)
		{
			// Same rule applied to columns. For example, with columns 2 to 6, active column 2
			// gives 6 and active column 6 gives 2.
			int num = a.ActiveColumnIndex;
			if (a.SelectionModel.Count > 0)
			{
				int num2;
				FarPoint.Win.Spread.Model.CellRange range1;

				num2 = a.SelectionModel.Count;
				num2 += -1;
				range1 = a.SelectionModel[num2];
				if (range1 != null)
				{
					num = (range1.Column == a.ActiveColumnIndex) ? (range1.Column + (range1.ColumnCount - 1)) : range1.Column;
				}
			}
			return num;
		}

		/// <summary>
		/// Moves up to the next non-empty cell for multiblock selection.
		/// </summary>
		private void ExtendSelectionUp()
		{
			int num;
			int caret1;
			SheetView sheetView1 = activeSpreadView.GetSheetView();
			if (sheetView1 != null)
			{
				// Extending is not possible in SingleSelect mode.
				if (sheetView1.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.SingleSelect)
				{
					return;
				}
				// The search starts from the moving edge of the selection, not from the active
				// row. A whole-column range reports Row -1, which fails the range check, so
				// nothing happens.
				num = GetLastSelectedRow(sheetView1);
				if ((num > -1) && (num < sheetView1.RowCount))
				{
					caret1 = FindPreviousRow(sheetView1, num);
					if (caret1 != -1)
					{
						// The offset is measured from that edge, and the extend flag is true. For
						// example, edge row 9 and target row 3 give -6.
						activeSpreadView.MoveActiveCell(caret1 - num, 0, true, true, false, true, false);
					}
				}
			}
		}

		/// <summary>
		/// Moves down to the next non-empty cell for multiblock selection.
		/// </summary>
		private void ExtendSelectionDown()
		{
			int num;
			int caret1;
			SheetView sheetView1 = activeSpreadView.GetSheetView();
			if (sheetView1 != null)
			{
				if (sheetView1.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.SingleSelect)
				{
					return;
				}
				// Same as ExtendSelectionUp, but searching downward from the moving edge with
				// FindNextRow.
				num = GetLastSelectedRow(sheetView1);
				if ((num > -1) && (num < sheetView1.RowCount))
				{
					caret1 = FindNextRow(sheetView1, num);
					if (caret1 != -1)
					{
						activeSpreadView.MoveActiveCell(caret1 - num, 0, true, true, true, true, false);
					}
				}
			}
		}

		/// <summary>
		/// Extends the selection left to the next non-empty cell.
		/// </summary>
		private void ExtendSelectionLeft()
		{
			SheetView sheetView1 = activeSpreadView.GetSheetView();
			int caret1;
			int num;
			if (sheetView1 != null)
			{
				if (sheetView1.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.SingleSelect)
				{
					return;
				}
				// The column edge comes from GetLastSelectedColumn. Right-to-left layout swaps the
				// next and previous searches.
				num = GetLastSelectedColumn(sheetView1);
				if ((num > -1) && (num < sheetView1.ColumnCount))
				{
					caret1 = (activeSpreadView.IsRightToLeft()) ? FindNextColumn(sheetView1, num) : FindPreviousColumn(sheetView1, num);
					if (caret1 != -1)
					{
						// For example, edge column 8 and target column 3 give a column offset of
						// -5, with the selection extended.
						activeSpreadView.MoveActiveCell(0, (caret1 - num), true, true, false, true, false);
					}
				}
			}
		}

		/// <summary>
		/// Extends the selection right to the next non-empty cell.
		/// </summary>
		private void ExtendSelectionRight()
		{
			int num;
			int caret1;
			SheetView sheetView1 = activeSpreadView.GetSheetView();
			if (sheetView1 != null)
			{
				if (sheetView1.EffectiveOperationMode == FarPoint.Win.Spread.OperationMode.SingleSelect)
				{
					return;
				}
				// Mirror of ExtendSelectionLeft, with the searches swapped for the rightward
				// direction.
				num = GetLastSelectedColumn(sheetView1);
				if ((num > -1) && (num < sheetView1.ColumnCount))
				{
					caret1 = (activeSpreadView.IsRightToLeft()) ? FindPreviousColumn(sheetView1, num) : FindNextColumn(sheetView1, num);
					if (caret1 != -1)
					{
						// For example, edge column 3 and target column 10 give +7, with the
						// selection extended.
						activeSpreadView.MoveActiveCell(0, (caret1 - num), true, true, true, true, false);
					}
				}
			}
		}
	}
}
