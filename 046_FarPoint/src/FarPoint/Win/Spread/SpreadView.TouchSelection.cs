/*
 * Handles touch selection for the spread view. It hit-tests six 16-pixel gripper squares around
 * the focus range and turns a gripper press into a pending drag. It then places the active cell
 * and the selection anchor so that ApplyBlockSelection keeps the anchor on the edge opposite the
 * gripper. Gripper codes 0–5 start in ComputeGripperBounds and pass through HitTestGripperRect,
 * GetGripperHit and FindHitGripper up to HitTestGripper, while code 7 marks a press inside a range
 * body. Several flags live on the owning control and are read through private properties, and
 * painting helpers invalidate selection areas with wider margins in touch status so the grippers
 * redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Returns a visible modeless form owned by the control's containing form, or failing that
		/// one owned by that form's MDI parent. Returns null when no modeless form is flagged as
		/// showing or none qualifies.
		/// </summary>
		internal Form FindModelessOwnerForm()
		{
			if (!this.IsModelessFormShowing)
			{
				return null;
			}
			Form form1 = this.spreadControl.FindForm();
			if (form1 != null)
			{
				Form form2 = SpreadView.FindVisibleOwnedModelessForm(form1);
				if (form2 != null)
				{
					return form2;
				}
				if (form1.MdiParent != null)
				{
					return SpreadView.FindVisibleOwnedModelessForm(form1.MdiParent);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first owned form that is a ModelessFormBase, is visible and has Top above
		/// -16000, so forms placed far off-screen are passed over. Returns null for a null owner.
		/// </summary>
		private static Form FindVisibleOwnedModelessForm(Form a)
		{
			if (a != null)
			{
				foreach (Form form1 in a.OwnedForms)
				{
					if (((form1 is ModelessFormBase) && form1.Visible) && (form1.Top > -16000))
					{
						return form1;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Stored in the owning control's NativeFeatureFlags rather than in this view.
		/// </summary>
		private bool touchResizeGripperShouldBePainted
		{
			get
			{
				return this.spreadControl.NativeFeatureFlags;
			}
			set
			{
				this.spreadControl.NativeFeatureFlags = value;
			}
		}

		/// <summary>
		/// Stored in the control's editFlagTertiary. EndSelectionDrag sets it from IsTouchStatus,
		/// and ApplyBlockSelection clears it when a block drag starts.
		/// </summary>
		private bool touchSelectionGripperShouldBePainted
		{
			get
			{
				return this.spreadControl.editFlagTertiary;
			}
			set
			{
				this.spreadControl.editFlagTertiary = value;
			}
		}

		/// <summary>
		/// This and the settings below read through to the control and fall back to a RalraNo
		/// default, or false, when no control is attached.
		/// </summary>
		internal bool UseOptimizedSelectionForTouch
		{
			get
			{
				if (this.spreadControl == null)
				{
					return RalraNo.DefaultSelectionEnabled;
				}
				return this.spreadControl.UseOptimizedSelectionForTouch;
			}
		}

		internal int TouchSelectionGripperThickness
		{
			get
			{
				if (this.spreadControl == null)
				{
					return RalraNo.DefaultCellPadding;
				}
				return this.spreadControl.TouchSelectionGripperThickness;
			}
		}

		internal Color TouchSelectionGripperLineColor
		{
			get
			{
				if (this.spreadControl == null)
				{
					return RalraNo.DefaultGridColor;
				}
				return this.spreadControl.TouchSelectionGripperLineColor;
			}
		}

		internal Color TouchSelectionGripperBackColor
		{
			get
			{
				if (this.spreadControl == null)
				{
					return RalraNo.DefaultSelectionColor;
				}
				return this.spreadControl.TouchSelectionGripperBackColor;
			}
		}

		internal bool TapToAddSelection
		{
			get
			{
				if (this.spreadControl == null)
				{
					return false;
				}
				return this.spreadControl.TapToAddSelection;
			}
		}

		internal bool AutoScrollWhenKeyboardShowing
		{
			get
			{
				if (this.spreadControl == null)
				{
					return RalraNo.DefaultAllowZoom;
				}
				return this.spreadControl.AutoScrollWhenKeyboardShowing;
			}
		}

		/// <summary>
		/// True only for a cell span with Mode 0 when selection borders or touch painting are on
		/// and the last selection is neither null nor the whole sheet (row and column both -1). In
		/// that case it holds in RowMode and MultiSelect, or for any whole-row or whole-column
		/// range.
		/// </summary>
		private bool ShouldDrawSelectionBorder(CellSpanInfo a)
		{
			SheetView view2 = this.GetSheetView();
			if ((this.spreadControl.PaintSelectionBorder || this.paintTouchSelection) && (a.Mode == 0 && (view2 != null && view2.SelectionModel.Count > 0)))
			{
				CellRange range1 = view2.GetSelection(view2.SelectionCount - 1);
				if (range1 == null || (range1.Row == -1 && range1.Column == -1))
				{
					return false;
				}
				return ((((view2.OperationModeInternal == OperationMode.RowMode) || (view2.OperationModeInternal == OperationMode.MultiSelect)) || ((range1.Row == -1) || (range1.Column == -1))));
			}
			return false;
		}

		/// <summary>
		/// Moves a drag target (a, b) and the anchor apart so the selected rectangle covers whole
		/// spans. The anchor is the model's anchor, or the active cell when c is set and no
		/// modeless form is showing. Example: with anchor (5,5), target (2,3) and a span stretching
		/// the rows to 1..6, a becomes 1 and the anchor row becomes 6. SetAnchor is called only if
		/// the anchor actually moved.
		/// </summary>
		private void ExtendSelectionAnchor(ref int a, ref int b, bool c)
		{
			SheetView view1 = this.GetSheetView();
			if (view1 != null)
			{
				int num5;
				int num6;
				int num7;
				int num8;
				int num9;
				int num10;
				int num11;
				int num12;
				// While a modeless form is showing, its own selection model is used and the active
				// cell is never taken as the anchor.
				ISheetSelectionModel model1 = (!this.IsModelessFormShowing) ? view1.SelectionModel : this.ModelessFormSelections;
				if (this.IsModelessFormShowing)
				{
					num5 = model1.AnchorRow;
					num6 = model1.AnchorColumn;
				}
				else
				{
					num5 = c ? view1.ActiveRowIndex : model1.AnchorRow;
					num6 = c ? view1.ActiveColumnIndex : model1.AnchorColumn;
				}
				num7 = Math.Min(a, num5);
				num8 = Math.Min(b, num6);
				num9 = Math.Max(a, num5);
				num10 = Math.Max(b, num6);
				CellRange range2 = new CellRange(num7, num8, (num9 - num7) + 1, (num10 - num8) + 1);
				// Span-aware expansion is skipped when any row or column view index is set.
				if ((!view1.Models.IsAnyColumnViewIndexSet() && !view1.Models.IsAnyRowViewIndexSet()))
				{
					range2 = view1.GetSpanAwareRange(range2);
				}
				// When the target lies above the anchor, the target takes the expanded top edge
				// and the anchor is pushed to at least the expanded bottom; otherwise the roles
				// swap. Columns follow the same rule below.
				if (a < num5)
				{
					a = range2.Row;
					num5 = Math.Max(num5, range2.Row + range2.RowCount - 1);
				}
				else
				{
					a = (range2.Row + range2.RowCount) - 1;
					num5 = Math.Min(num5, range2.Row);
				}
				if (b < num6)
				{
					b = range2.Column;
					num6 = Math.Max(num6, range2.Column + range2.ColumnCount - 1);
				}
				else
				{
					b = (range2.Column + range2.ColumnCount) - 1;
					num6 = Math.Min(num6, range2.Column);
				}
				// The target is clamped to the last visible row and column, the anchor only to the
				// last existing index.
				num11 = this.FindPreviousVisibleRow(view1.RowCount - 1, false);
				num12 = this.FindPreviousVisibleColumn(view1.ColumnCount - 1, false, false);
				num5 = Math.Min((int)(view1.RowCount - 1), num5);
				num6 = Math.Min((int)(view1.ColumnCount - 1), num6);
				a = Math.Min(num11, a);
				b = Math.Min(num12, b);
				if (((num5 != model1.AnchorRow) || (num6 != model1.AnchorColumn)))
				{
					model1.SetAnchor(num5, num6);
				}
			}
		}

		/// <summary>
		/// Clears the capture flag first, so it is cleared even when there is no sheet or no
		/// selection. Otherwise, outside ExtendedSelect, it moves the active cell to the focus
		/// range's top-left, restores gripper painting only in touch status, and repaints the
		/// active workbook's selection.
		/// </summary>
		private void EndSelectionDrag()
		{
			this.isMouseCaptured = false;
			SheetView view1 = this.GetSheetView();
			if (view1 == null || view1.SelectionModel.Count == 0)
			{
				return;
			}
			if ((view1.OperationModeInternal != OperationMode.ExtendedSelect))
			{
				CellRange range1 = this.GetFocusCellRange(false);
				this.MoveActiveCell(view1, range1.Row, range1.Column);
			}
			this.touchSelectionGripperShouldBePainted = this.IsTouchStatus;
			this.GetActiveWorkbook().RefreshSelectionPaint();
		}

		/// <summary>
		/// Moves the active cell to (b, c), with each index clamped to at least 0. Nothing is
		/// raised when the target equals the current active cell. Leave-cell handlers get the
		/// target by reference and may change it. The cell is set and EnterCell raised only when
		/// RaiseLeaveCell returns false.
		/// </summary>
		private void MoveActiveCell(SheetView a, int b, int c)
		{
			int num1 = a.ActiveRowIndex;
			int num2 = a.ActiveColumnIndex;
			b = Math.Max(0, b);
			c = Math.Max(0, c);
			int num3 = b;
			int num4 = c;
			if (((num3 != num1) || (num4 != num2)))
			{
				if (!this.spreadControl.RaiseLeaveCell(this, num1, num2, ref num3, ref num4))
				{
					a.SetActiveCell(num3, num4, false);
					// EnterCell reports the indices read back from the sheet after SetActiveCell,
					// not num3 and num4.
					this.spreadControl.RaiseEnterCell(this, a.ActiveRowIndex, a.ActiveColumnIndex);
				}
			}
		}

		/// <summary>
		/// Records a pending drag and returns true when (a, b) hits gripper code 0–5; body hits (7)
		/// and misses return false. Right-to-left layout swaps 4 and 5 first, so for a whole-column
		/// range the first gripper yields 4 and the second yields 5 in either direction. The
		/// pending click also records whether the owner control currently has mouse capture.
		/// </summary>
		internal bool BeginPendingDrag(int a, int b)
		{
			SheetView view1 = this.GetSheetView();
			if (view1 == null)
			{
				return false;
			}
			int num1 = 0;
			int num2 = 0;
			int num3 = this.HitTestGripper(a, b, ref num1, ref num2);
			bool flag1 = this.IsRightToLeftLayout();
			if (flag1)
			{
				switch (num3)
				{
					case 5:
					{
						num3 = 4;
						break;
					}

					case 4:
					{
						num3 = 5;
						break;
					}
				}
			}
			if ((num3 >= 0) && (num3 < 6))
			{
				this.pendingClick = new SpreadView.PendingClick(view1, num1, num2, num3, (((this.Owner != null) && this.Owner.Capture) ? true : false));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Starts a block drag from gripper code d. It hides the gripper and places the active cell
		/// and anchor so the anchor sits on the edge opposite the gripper: code 4 anchors the focus
		/// range's last column, code 5 its first. Codes 0/1 need Cells in SelectionBlockOptions,
		/// and codes 2/3 join those branches in ExtendedSelect. Otherwise 2/3 need Rows and 4/5
		/// need Columns. In the cell branches e begins or ends editing; in the row and column
		/// branches it becomes the range-selecting flag.
		/// </summary>
		private void ApplyBlockSelection(SheetView a, int b, int c, int d, bool e)
		{
			this.touchSelectionGripperShouldBePainted = false;
			this.GetActiveWorkbook().RefreshSelectionPaint();
			CellRange range1 = this.GetFocusCellRange(false);
			if ((((d == 0) && ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)) || ((d == 2) && (this.OperationMode == OperationMode.ExtendedSelect))))
			{
				if (((d == 2) && (this.OperationMode == OperationMode.ExtendedSelect)))
				{
					this.ResetSelectionState(true);
				}
				if (e)
				{
					this.Owner.TryBeginEdit(Step2.Stage3);
				}
				else
				{
					this.Owner.TryEndEdit(Step2.Stage3);
				}
				this.lastMouseRow = c;
				this.lastColumnSelectionFlags = b;
				// Both the active cell and the anchor use the focus range's bottom-right corner.
				// Example: a focus at row 2, column 3 with 4 rows and 2 columns gives row 5,
				// column 4. If the row or column index and count are both -1 (so num1 = -3), the
				// anchor uses the sheet's last row or column and the active index becomes 0.
				int num1 = range1.Row + (range1.RowCount - 1);
				int num2 = range1.Column + (range1.ColumnCount - 1);
				int num3 = (num1 < 0) ? (a.RowCount - 1) : ((range1.Row + range1.RowCount) - 1);
				int num4 = (num2 < 0) ? (a.ColumnCount - 1) : ((range1.Column + range1.ColumnCount) - 1);
				num2 = Math.Max(num2, 0);
				num1 = Math.Max(num1, 0);
				// If that corner lies in a span, the active cell moves to the span's top-left
				// cell, while the anchor keeps the unadjusted corner.
				CellRange range2 = a.SpanModel.Find(num1, num2);
				if (range2 != null)
				{
					num1 = range2.Row;
					num2 = range2.Column;
				}
				if ((this.OperationMode != OperationMode.ExtendedSelect))
				{
					this.MoveActiveCell(a, num1, num2);
				}
				if ((this.OperationMode == OperationMode.ExtendedSelect))
				{
					// ExtendedSelect replaces the selection with one whole-row entry at that row
					// (column and column count -1) instead of moving the active cell.
					a.SelectionModel.SetSelection(num1, -1, 1, -1);
				}
				a.SelectionModel.SetAnchor(num3, num4);
			}
			else if ((((d == 1) && ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)) || ((d == 3) && (this.OperationMode == OperationMode.ExtendedSelect))))
			{
				if (((d == 3) && (this.OperationMode == OperationMode.ExtendedSelect)))
				{
					this.ResetSelectionState(true);
				}
				if (e)
				{
					this.Owner.TryBeginEdit(Step2.Stage3);
				}
				else
				{
					this.Owner.TryEndEdit(Step2.Stage3);
				}
				this.lastMouseRow = c;
				this.lastColumnSelectionFlags = b;
				// Code 1, or 3 in ExtendedSelect, anchors at the focus range's top-left, clamped
				// to 0.
				int num5 = Math.Max(range1.Row, 0);
				int num6 = Math.Max(range1.Column, 0);
				if ((this.OperationMode == OperationMode.ExtendedSelect))
				{
					a.SelectionModel.SetSelection(num5, -1, 1, -1);
				}
				else
				{
					this.MoveActiveCell(a, num5, num6);
				}
				a.SelectionModel.SetAnchor(num5, num6);
			}
			else if ((((d == 2) && ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows))))
			{
				// Row grippers reset the selection state first. Code 2 anchors the focus range's
				// last row and code 3 its first row, both at the range's first column.
				this.ResetSelectionState(true);
				this.MoveActiveCell(a, (range1.Row + range1.RowCount) - 1, range1.Column);
				this.isMouseRangeSelecting = e;
				this.rowSelectionStart = b;
				a.SelectionModel.SetAnchor((range1.Row + range1.RowCount) - 1, range1.Column);
			}
			else if ((((d == 3) && ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows))))
			{
				this.ResetSelectionState(true);
				this.MoveActiveCell(a, range1.Row, range1.Column);
				this.isMouseRangeSelecting = e;
				this.rowSelectionStart = b;
				a.SelectionModel.SetAnchor(range1.Row, range1.Column);
			}
			else if ((((d == 4) && ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns))))
			{
				// Column grippers mirror the row case: code 4 anchors the last column, code 5 the
				// first.
				this.ResetSelectionState(true);
				this.columnSelecting = e;
				this.columnSelectionStart = c;
				this.MoveActiveCell(a, range1.Row, (range1.Column + range1.ColumnCount) - 1);
				a.SelectionModel.SetAnchor(range1.Row, (range1.Column + range1.ColumnCount) - 1);
			}
			else if ((((d == 5) && ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns))))
			{
				this.ResetSelectionState(true);
				this.columnSelecting = e;
				this.columnSelectionStart = c;
				this.MoveActiveCell(a, range1.Row, range1.Column);
				a.SelectionModel.SetAnchor(range1.Row, range1.Column);
			}
			// Set even when no branch matched.
			this.isMouseCaptured = true;
		}

		/// <summary>
		/// True only when this view is the active workbook and the sheet is in Normal, MultiSelect,
		/// SingleSelect, RowMode or ExtendedSelect. In addition, either touch painting must be on
		/// in touch status or selection borders must be painted.
		/// </summary>
		private bool ShouldPaintTouchSelection()
		{
			SheetView view1 = this.GetSheetView();
			if (((this.GetActiveWorkbook() == this) && (view1 != null)))
			{
				if (((view1.OperationModeInternal == OperationMode.Normal) || (view1.OperationModeInternal == OperationMode.MultiSelect) || (view1.OperationModeInternal == OperationMode.SingleSelect) || (view1.OperationModeInternal == OperationMode.RowMode) || (view1.OperationModeInternal == OperationMode.ExtendedSelect)))
				{
					return (((this.IsTouchStatus && this.paintTouchSelection) || this.PaintSelectionBorder) ? true : false);
				}
			}
			return false;
		}

		/// <summary>
		/// Refused during edit mode and while a touch-status focus restore is pending with drag
		/// fill allowed. Also refused on non-worksheets, under single-selection policy, or when
		/// optimized touch selection is off. Otherwise only Normal, ReadOnly and ExtendedSelect
		/// allow it.
		/// </summary>
		private bool IsTouchSelectionAllowed()
		{
			if ((this.allowDragFillInternal && (this.IsTouchStatus && this.spreadControl.restoreFocusPending)))
			{
				return false;
			}
			if (this.EditMode)
			{
				return false;
			}
			SheetView view1 = this.GetSheetView();
			if (((view1 != null) && (view1.IsWorksheet && (this.UseOptimizedSelectionForTouch && ((view1.SelectionPolicyInternal != SelectionPolicy.Single))))))
			{
				if (((view1.OperationModeInternal == OperationMode.Normal) || (view1.OperationModeInternal == OperationMode.ReadOnly) || (view1.OperationModeInternal == OperationMode.ExtendedSelect)))
				{
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Grows one selection range b so that no span is cut, going through the selection model so
		/// SelectionChanging handlers can veto each step. Whole-row or whole-column ranges and
		/// sheets with view indexes are left alone. The first step anchors b's top-left and extends
		/// toward the span-aware bottom-right. The second anchors that far corner and extends
		/// toward the span-aware top-left. Nothing is extended unless the model is an
		/// IQuerySelection.
		/// </summary>
		private void ExtendSelectionToSpans(SheetView a, CellRange b)
		{
			if (((b.Row == -1) || (b.Column == -1) || (a.Models.IsAnyColumnViewIndexSet() || a.Models.IsAnyRowViewIndexSet())))
			{
				return;
			}
			CellRange range1 = new CellRange(b.Row, b.Column, b.RowCount, b.ColumnCount);
			// Only the span-aware result is used, and its row or column parts are taken only when
			// non-negative.
			range1 = a.GetSpanAwareRange(b);
			int num1 = b.Row;
			int num2 = b.Column;
			int num3 = b.RowCount;
			int num4 = b.ColumnCount;
			if (range1.Row > -1)
			{
				if (range1.Row != b.Row)
				{
					num1 = range1.Row;
				}
				if (range1.RowCount != b.RowCount)
				{
					num3 = range1.RowCount;
				}
			}
			if (range1.Column > -1)
			{
				if (range1.Column != b.Column)
				{
					num2 = range1.Column;
				}
				if (range1.ColumnCount != b.ColumnCount)
				{
					num4 = range1.ColumnCount;
				}
			}
			CellRange range2 = null;
			int num5 = (b.Column + b.ColumnCount) - 1;
			int num6 = (b.Row + b.RowCount) - 1;
			// Example: if b covers rows 2..3 but a span reaches row 5, num6 becomes 5 and the
			// selection extends from anchor (2, b's column) down to row 5.
			if (((((num1 + num3) - 1) > num6) || (((num2 + num4) - 1) > num5)))
			{
				num5 = Math.Max((num2 + num4) - 1, num5);
				num6 = Math.Max((num1 + num3) - 1, num6);
				a.SelectionModel.SetAnchor(b.Row, b.Column);
				if (a.SelectionModel is IQuerySelection)
				{
					range2 = ((IQuerySelection)a.SelectionModel).GetExtendedSelection(num6, num5);
				}
				if (range2 != null)
				{
					if ((this.CanSelectRange(a, b.Row, b.Column, b.Row2, b.Column2) && !this.spreadControl.RaiseSelectionChanging(this, range2, num6, num5)))
					{
						a.SelectionModel.ExtendSelection(num6, num5);
					}
					else
					{
						// On a disallowed range or a vetoed change, the far corner reverts to b's
						// bottom-right, which the second step then uses as its anchor.
						num5 = b.Column + b.ColumnCount - 1;
						num6 = b.Row + b.RowCount - 1;
					}
				}
			}
			// Runs after the first step, so its anchor (num6, num5) is whichever far corner that
			// step settled on.
			if (((num1 < b.Row) || (num2 < b.Column)))
			{
				range2 = null;
				int num7 = b.Row;
				int num8 = b.Column;
				num7 = Math.Min(num7, range1.Row);
				num8 = Math.Min(num8, range1.Column);
				a.SelectionModel.SetAnchor(num6, num5);
				if (a.SelectionModel is IQuerySelection)
				{
					range2 = ((IQuerySelection)a.SelectionModel).GetExtendedSelection(num7, num8);
				}
				if (((range2 != null) && (this.CanSelectRange(a, b.Row, b.Column, b.Row2, b.Column2) && !this.spreadControl.RaiseSelectionChanging(this, range2, num7, num8))))
				{
					a.SelectionModel.ExtendSelection(num7, num8);
				}
			}
		}

		/// <summary>
		/// Applies ExtendSelectionToSpans to every current selection. Does nothing when there is no
		/// sheet, the sheet is not a worksheet, or nothing is selected.
		/// </summary>
		internal void ExtendAllSelections()
		{
			SheetView view1 = this.GetSheetView();
			if (((view1 == null) || (!view1.IsWorksheet || (view1.SelectionModel.Count == 0))))
			{
				return;
			}
			// Clones are taken first because extending changes the selection model, which would
			// otherwise be enumerated while being modified.
			List<CellRange> list1 = new List<CellRange>();
			foreach (CellRange range1 in view1.SelectionModel)
			{
				list1.Add(range1.Clone2());
			}
			foreach (CellRange range2 in list1)
			{
				this.ExtendSelectionToSpans(view1, range2);
			}
		}

		/// <summary>
		/// Stored in the control's editFlagSecondary. Reads return false and writes are dropped
		/// when there is no control.
		/// </summary>
		private bool paintTouchSelection
		{
			get
			{
				if (this.spreadControl == null)
				{
					return false;
				}
				return this.spreadControl.editFlagSecondary;
			}
			set
			{
				if (this.spreadControl != null)
				{
					this.spreadControl.editFlagSecondary = value;
				}
			}
		}

		/// <summary>
		/// Invalidates a range with extra margins so borders and grippers repaint; the base margin
		/// is 0x11 in touch status and 3 otherwise. Cell ranges are first mapped through
		/// GetPreviewRange. A whole-column range (row -1) gets base+2 for the first margin and 3
		/// for the second, a whole-row range the reverse, and a cell range the base for both. Each
		/// non-empty active or hover button area adds 1 to both, so a whole-column range in touch
		/// status with a hover button gives 20 and 4.
		/// </summary>
		private void InvalidateSelectionRange(CellRange a)
		{
			SheetView view1 = this.GetSheetView();
			int num1 = (this.IsTouchStatus ? 0x11 : 0x3);
			if (((a.Row != -1) && (a.Column != -1)))
			{
				a = view1.GetPreviewRange(a);
			}
			int num2 = 0x3;
			int num3 = 0x3;
			if (a.Row == -1)
			{
				num2 = num1 + 0x2;
			}
			else if (a.Column == -1)
			{
				num3 = num1 + 0x2;
			}
			else
			{
				num2 = num1;
				num3 = num1;
			}
			if (!this.ActiveButton.Area2.IsEmpty)
			{
				num2++;
				num3++;
			}
			if (!this.HoverButton.Area2.IsEmpty)
			{
				num2++;
				num3++;
			}
			// An editor overlay with fields is invalidated separately through its own bounds.
			if (((this.ActiveEditorOverlay != null) && this.ActiveEditorOverlay.HasFields))
			{
				this.Invalidate(this.ActiveEditorOverlay.Bounds2);
			}
			this.InvalidateCellRange(a.Row, a.Column, a.RowCount, a.ColumnCount, true, true, num2, num3);
		}

		/// <summary>
		/// Repaints the current sheet's selection and then updates the editor overlay. It returns
		/// early when the sheet is lastSheetView or has no rows or columns. With selections, each
		/// range is invalidated, plus the focus range if it differs from the last selection. With
		/// no selection, the active cell (its whole row in row-style modes) and the anchor cell are
		/// invalidated.
		/// </summary>
		internal void RefreshSelectionPaint()
		{
			SheetView view1 = this.GetSheetView();
			if (((view1 == this.lastSheetView) || ((view1.RowCount == 0) || (view1.ColumnCount == 0))))
			{
				return;
			}
			if (view1.SelectionModel.Count > 0)
			{
				foreach (CellRange range1 in view1.SelectionModel)
				{
					CellRange range2 = new CellRange(range1.Row, range1.Column, range1.RowCount, range1.ColumnCount);
					this.InvalidateSelectionRange(range2);
				}
				CellRange range3 = this.GetFocusCellRange(false);
				if (!range3.Equals(view1.SelectionModel[view1.SelectionModel.Count - 1]))
				{
					this.InvalidateSelectionRange(range3);
				}
			}
			else
			{
				// The margin here is 0x11 in touch status and 2 otherwise. RowMode with selection
				// borders adds 1 for the active range.
				int num1 = this.IsTouchStatus ? 0x11 : 0x2;
				CellRange range4 = ((view1.OperationModeInternal == OperationMode.RowMode) || (view1.OperationModeInternal == OperationMode.ExtendedSelect) || (view1.OperationModeInternal == OperationMode.MultiSelect) || (view1.OperationModeInternal == OperationMode.SingleSelect)) ? new CellRange(view1.ActiveRowIndex, -1, 1, -1) : new CellRange(view1.ActiveRowIndex, view1.ActiveColumnIndex, 1, 1);
				CellRange range5 = new CellRange(view1.SelectionModel.AnchorRow, view1.SelectionModel.AnchorColumn, 1, 1);
				// The anchor cell is invalidated, using unmapped coordinates, only when it differs
				// from the active range.
				if (!range4.Equals((object)range5))
				{
					this.InvalidateCellRange(range5.Row, range5.Column, range5.RowCount, range5.ColumnCount, true, true, num1, num1);
					range5 = view1.GetPreviewRange(range5);
				}
				range4 = view1.GetPreviewRange(range4);
				if (((view1.OperationModeInternal == OperationMode.RowMode) && this.PaintSelectionBorder))
				{
					num1++;
				}
				this.InvalidateCellRange(range4.Row, range4.Column, range4.RowCount, range4.ColumnCount, true, true, num1, num1);
			}
			this.UpdateEditorOverlay(view1, false, false);
		}

		/// <summary>
		/// Tests point (b, c) against grippers or a range body, with -1 meaning no hit. With g
		/// false it uses the cached gripBounds/horizontalFocusRange and
		/// dropBounds/secondaryGripperRange. It returns 0/1 for cell ranges, 2/3 for whole-row
		/// ranges and 4/5 for whole-column ranges (4 and 5 swapped in right-to-left layout), and
		/// sets (d, e) from the stored row and column. With g true, (d, e) name a pane, and 7 means
		/// the point lies in the range rectangle clipped to that pane.
		/// </summary>
		private int GetGripperHit(SheetView a, int b, int c, ref int d, ref int e, CellRange f, bool g)
		{
			Rectangle rectangle1 = Rectangle.Empty;
			int num1 = -1;
			CellRange range1 = new CellRange(f.Row, f.Column, f.RowCount, f.ColumnCount);
			if (!g)
			{
				bool flag1 = this.IsRightToLeftLayout();
				if (((range1.Row != -1) && (range1.Column != -1)))
				{
					if (((this.gripBounds != Rectangle.Empty) && (this.horizontalFocusRange != null)))
					{
						int num2 = this.HitTestGripperRect(b, c, this.gripBounds, this.horizontalFocusRange);
						if ((num2 == 0))
						{
							d = this.horizontalFocusRow;
							e = this.horizontalFocusColumn;
							return 0;
						}
					}
					if (((this.dropBounds != Rectangle.Empty) && (this.secondaryGripperRange != null)))
					{
						int num3 = this.HitTestGripperRect(b, c, this.dropBounds, this.secondaryGripperRange);
						if ((num3 == 1))
						{
							d = this.secondaryGripperRow;
							e = this.secondaryGripperColumn;
							return 1;
						}
					}
				}
				else if ((range1.Row == -1))
				{
					if (((this.gripBounds != Rectangle.Empty) && (this.horizontalFocusRange != null)))
					{
						int num4 = this.HitTestGripperRect(b, c, this.gripBounds, this.horizontalFocusRange);
						if (((!flag1 && (num4 == 4)) || (flag1 && (num4 == 5))))
						{
							d = this.horizontalFocusRow;
							e = this.horizontalFocusColumn;
							return num4;
						}
					}
					if (((this.dropBounds != Rectangle.Empty) && (this.secondaryGripperRange != null)))
					{
						int num5 = this.HitTestGripperRect(b, c, this.dropBounds, this.secondaryGripperRange);
						if (((!flag1 && (num5 == 5)) || (flag1 && (num5 == 4))))
						{
							d = this.secondaryGripperRow;
							e = this.secondaryGripperColumn;
							return num5;
						}
					}
				}
				else if ((range1.Column == -1))
				{
					if (((this.gripBounds != Rectangle.Empty) && (this.horizontalFocusRange != null)))
					{
						int num6 = this.HitTestGripperRect(b, c, this.gripBounds, this.horizontalFocusRange);
						if ((num6 == 2))
						{
							d = this.horizontalFocusRow;
							e = this.horizontalFocusColumn;
							return 2;
						}
					}
					if (((this.dropBounds != Rectangle.Empty) && (this.secondaryGripperRange != null)))
					{
						int num7 = this.HitTestGripperRect(b, c, this.dropBounds, this.secondaryGripperRange);
						if ((num7 == 3))
						{
							d = this.secondaryGripperRow;
							e = this.secondaryGripperColumn;
							return 3;
						}
					}
				}
			}
			else
			{
				if (range1.Row != -1 && range1.Column != -1)
				{
					range1 = a.GetPreviewRange(range1);
				}
				GridLayout2 wo1 = this.GetViewportLayout(true);
				// The pane rectangle comes from the layout's column and row start and size, and is
				// grown 2 pixels per side before clipping.
				Rectangle rectangle2 = new Rectangle(wo1.GetColumnStart(e), wo1.GetRowStart(d), wo1.GetColumnSize(e), wo1.GetRowSize(d));
				rectangle2.Inflate(2, 2);
				rectangle1 = this.GetRangeRectangle(d, e, range1);
				rectangle1.Intersect(rectangle2);
				if (rectangle1.Contains(b, c))
				{
					num1 = 7;
				}
			}
			return num1;
		}

		/// <summary>
		/// With g false, (d, e) take the active pane's row and column indexes and only the gripper
		/// test runs. With g true, every pane row and column from -1 through the layout counts
		/// inclusive is tried until the first body hit, leaving (d, e) on that pane. On a miss, d
		/// ends one past the row count.
		/// </summary>
		private int FindHitGripper(SheetView a, int b, int c, ref int d, ref int e, CellRange f, bool g)
		{
			GridLayout2 wo1 = this.GetViewportLayout(true);
			int num1 = -1;
			if (!g)
			{
				int num2 = this.GetActiveColumnPaneIndex();
				int num3 = this.GetActiveRowPaneIndex();
				d = num3;
				e = num2;
				return this.GetGripperHit(a, b, c, ref d, ref e, f, false);
			}
			for (d = -1; d <= wo1.RowCount; d++)
			{
				for (e = -1; e <= wo1.ColumnCount; e++)
				{
					num1 = this.GetGripperHit(a, b, c, ref d, ref e, f, g);
					if (num1 >= 0)
					{
						return num1;
					}
				}
			}
			return num1;
		}

		/// <summary>
		/// Reports whether header index a lies in the touch focus range, as a row when b is true
		/// and a column otherwise. It needs touch status and a selection, and MultiSelect row
		/// checks use IsSelected(a, -1). The focus range must span whole rows for b, or whole
		/// columns otherwise. An index and count of -1 mean all; otherwise, for example, row 3 with
		/// count 2 covers rows 3 and 4.
		/// </summary>
		private bool IsEdgeSelectedTouch(int a, bool b)
		{
			SheetView view1 = this.GetSheetView();
			if ((!this.IsTouchStatus || (view1 == null || (view1.SelectionModel.Count == 0))))
			{
				return false;
			}
			if ((b && (this.OperationMode == OperationMode.MultiSelect)))
			{
				return view1.IsSelected(a, -1);
			}
			CellRange range1 = this.GetFocusCellRange(false);
			if (((range1 == null) || ((b ? range1.Column : range1.Row) != -1)))
			{
				return false;
			}
			if (b)
			{
				if ((range1.Row == -1) && (range1.RowCount == -1))
				{
					return true;
				}
			}
			else if ((range1.Column == -1) && (range1.ColumnCount == -1))
			{
				return true;
			}
			int num1 = b ? range1.Row : range1.Column;
			int num2 = (b ? range1.Row : range1.Column) + ((b ? range1.RowCount : range1.ColumnCount) - 1);
			return ((num1 <= a) && (num2 >= a));
		}

		/// <summary>
		/// True when (a, b) hits any gripper or range body and is not on a column-resize zone, so
		/// resizing takes precedence over dragging.
		/// </summary>
		private bool CanStartTouchDrag(int a, int b)
		{
			int num1 = 0;
			int num2 = 0;
			BandRange wm1;
			ColumnSegment vy1;
			Rectangle rectangle1;
			return ((this.HitTestGripper(a, b, ref num1, ref num2) < 0) || this.TryHitTestColumnResize(a, b, out wm1, out vy1, out rectangle1)) ? false : true;
		}

		/// <summary>
		/// Returns the hit code and, through (c, d), the row and column or pane it belongs to. It
		/// returns -1 while a windowless object is active, a modeless form shows, there is no
		/// sheet, or an editor or filter-bar editor is open. The order is focus-range grippers,
		/// then the focus-range body, then each selection body, and the first hit wins. The focus
		/// range is fetched only when touch selection is allowed, so otherwise only selection
		/// bodies are tested.
		/// </summary>
		private int HitTestGripper(int a, int b, ref int c, ref int d)
		{
			SheetView view1 = this.GetSheetView();
			if ((this.spreadControl.ActiveWindowlessObject != null || this.IsModelessFormShowing || view1 == null || this.EditModePermanentInternal || this.editorControl != null || this.FilterBarEditingControl != null))
			{
				return -1;
			}
			c = 0;
			d = 0;
			int num1 = -1;
			CellRange range1 = null;
			if (this.IsTouchSelectionAllowed())
			{
				range1 = this.GetFocusCellRange(false);
				if (range1 != null)
				{
					range1 = range1.Clone2();
					num1 = this.FindHitGripper(view1, a, b, ref c, ref d, range1, false);
					if (num1 >= 0)
					{
						return num1;
					}
				}
			}
			if (range1 != null)
			{
				num1 = this.FindHitGripper(view1, a, b, ref c, ref d, range1, true);
				if (num1 >= 0)
				{
					return num1;
				}
			}
			foreach (CellRange range2 in view1.SelectionModel)
			{
				num1 = this.FindHitGripper(view1, a, b, ref c, ref d, range2, true);
				if (num1 >= 0)
				{
					return num1;
				}
			}
			return num1;
		}

		/// <summary>
		/// True only when TapToAddSelection is on, the sheet uses MultiRange policy, and
		/// ShouldFireTouchStripOpening is false.
		/// </summary>
		private bool IsMultiRangeTapMode()
		{
			if (this.TapToAddSelection)
			{
				SheetView view2 = this.GetSheetView();
				if ((view2 == null || view2.SelectionPolicyInternal != SelectionPolicy.MultiRange || this.ShouldFireTouchStripOpening))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Tests only the focus range's grippers, not any range body, and only in touch status
		/// under the same blocking conditions as HitTestGripper.
		/// </summary>
		private bool IsTouchHitSelection(int a, int b)
		{
			SheetView view1 = this.GetSheetView();
			if (view1 == null || !this.IsTouchStatus || !this.IsTouchSelectionAllowed() || this.IsModelessFormShowing || this.EditModePermanentInternal || this.editorControl != null || this.FilterBarEditingControl != null || this.spreadControl.ActiveWindowlessObject != null)
			{
				return false;
			}
			int num1 = -1;
			int num2 = 0;
			int num3 = 0;
			CellRange range1 = null;
			range1 = this.GetFocusCellRange(false);
			num1 = this.FindHitGripper(view1, a, b, ref num2, ref num3, range1, false);
			return num1 >= 0;
		}

		/// <summary>
		/// Fills b[0..5] with 16×16 squares around rectangle a: 0 near the top-left corner, 1 near
		/// the bottom-right, 2 above and 3 below the horizontal middle, 4 left of and 5 right of
		/// the vertical middle. Example: a = (100, 50, 80, 20) gives 0 at (91,41), 1 at (171,61), 2
		/// at (132,33), 3 at (132,70), 4 at (83,52) and 5 at (180,52). Right-to-left layout shifts
		/// 0 and 1 by the width so they trade x positions, 171 and 91.
		/// </summary>
		private void ComputeGripperBounds(Rectangle a, ref Rectangle[] b)
		{
			b[0] = new Rectangle((a.Left - 8 - 1), (a.Top - 8 - 1), 16, 16);
			b[1] = new Rectangle((a.Right - 8 - 1), (a.Bottom - 8 - 1), 16, 16);
			b[2] = new Rectangle((a.Left + a.Width / 2 - 8), (a.Top - 1 - 16), 16, 16);
			b[3] = new Rectangle((a.Left + a.Width / 2 - 8), a.Bottom, 16, 16);
			b[4] = new Rectangle((a.Left - 1 - 16), (a.Top + a.Height / 2 - 8), 16, 16);
			b[5] = new Rectangle(a.Right, (a.Top + a.Height / 2 - 8), 16, 16);
			if (IsRightToLeftLayout())
			{
				b[0].X += a.Width;
				b[1].X -= a.Width;
			}
		}

		/// <summary>
		/// Tests only the gripper pair that matches range d's shape: 0/1 for cells, 2/3 for whole
		/// rows (column -1), and 4/5 for whole columns (row -1). A range with both indices -1 tests
		/// none and returns -1. Where squares overlap, the lower index wins.
		/// </summary>
		private int HitTestGripperRect(int a, int b, Rectangle c, CellRange d)
		{
			Rectangle[] rectangle1 = new Rectangle[6];
			int num3 = -1;
			this.ComputeGripperBounds(c, ref rectangle1);
			int num1 = 0;
			int num2 = 0;
			if (((d.Row != -1) && (d.Column != -1)))
			{
				num1 = 0;
				num2 = 1;
			}
			else if (((d.Column == -1) && (d.Row != -1)))
			{
				num1 = 2;
				num2 = 3;
			}
			else if (((d.Row == -1) && (d.Column != -1)))
			{
				num1 = 4;
				num2 = 5;
			}
			if ((num1 < num2))
			{
				for (int num4 = num1; num4 <= num2; num4++)
				{
					Rectangle rectangle3 = rectangle1[num4];
					if (rectangle3.Contains(new Point(a, b)))
					{
						num3 = num4;
						break;
					}
				}
			}
			return num3;
		}
	}
}
