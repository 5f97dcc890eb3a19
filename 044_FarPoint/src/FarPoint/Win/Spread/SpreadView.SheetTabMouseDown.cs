/*
 * Routes mouse presses on the sheet tab strip of a spread view. A press may first start row
 * resizing. Otherwise it is hit-tested against the strip's buttons and items. Left presses push
 * buttons, start a resize drag past the last tab, or activate, multi-select, rename or arm
 * dragging of a tab. Other buttons open the activate-sheet dialog from the previous/next buttons
 * or activate the hit tab. CanActivateSheet gates activation when some sheets are hidden, and
 * SyncLinkedViews spreads note refreshes across parent and child views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Control wins over Shift. With Control, the clicked sheet's TabSelected flag is toggled
		/// only when switchSheetTab is true. With Shift, every visible sheet between the active and
		/// clicked index, inclusive, is selected in one call.
		/// </summary>
		private void SelectTabWithModifiers(Keys keyData, int sheetIndex, bool switchSheetTab)
		{
			if ((keyData & Keys.Control) == Keys.Control)
			{
				if (switchSheetTab)
				{
					this.IsTabMoveArmed = false;
					// The assignment toggles the flag and tests its new value, so the active
					// worksheet's selection is copied only onto a sheet that has just become
					// selected.
					if (((Workbook)this.spreadControl.Workbook).Sheets[sheetIndex].View.TabSelected = !((Workbook)this.spreadControl.Workbook).Sheets[sheetIndex].View.TabSelected)
					{
						SpreadWorksheetAdapter worksheet = this.Sheets[this.ActiveSheetIndex].Worksheet;
						if (((ISheet)worksheet).Type == WorksheetType.Worksheet)
						{
							WorksheetView wsView = ((Worksheet)worksheet).View;
							WorksheetView sheetView = (WorksheetView)((Workbook)this.spreadControl.Workbook).Sheets[sheetIndex].View;
							wsView.CopySelectionTo(sheetView);
						}
					}
					this.NotifyTabSelectionChanged();
				}
			}
			else if ((keyData & Keys.Shift) == Keys.Shift)
			{
				List<int> list = new List<int>();
				// Example: active 5, clicked 2 gives num 2 and num2 2+3=5, so indices 2..5 are
				// scanned, then reversed to 5,4,3,2 so the list runs outward from the active
				// sheet.
				int num = ((this.ActiveSheetIndex < sheetIndex) ? this.ActiveSheetIndex : sheetIndex);
				int num2 = num + Math.Abs(sheetIndex - this.ActiveSheetIndex);
				for (int i = num; i <= num2; i++)
				{
					if (((Workbook)this.spreadControl.Workbook).Sheets[i].Visible == SheetVisibility.Visible)
					{
						list.Add(i);
					}
				}
				if (this.ActiveSheetIndex > sheetIndex)
				{
					list.Reverse();
				}
				((Workbook)this.spreadControl.Workbook).Sheets[list.ToArray()].Select(true);
			}
		}

		/// <summary>
		/// flag records that a different tab was activated by a plain click, so RefreshUIState runs
		/// at the end. flag2 records a press on the item past the last tab, which triggers the
		/// tab-scrolling loop further down.
		/// </summary>
		internal void HandleTabMouseDown(MouseEventArgs mouseEventArgs)
		{
			bool flag = false;
			// While a TableResizeForm is open, a press only refocuses that form and nothing else
			// happens.
			if (this.IsModelessFormShowing)
			{
				if (this.FindModelessFormBase() is TableResizeForm tableResizeForm)
				{
					tableResizeForm.Focus();
					return;
				}
			}
			GridLayout gridLayout = this.GetRowHeaderPane(true);
			// The resize handle is searched only when X lies in (OriginX, OriginX+RowsScrolled].
			// With OriginX 0 and RowsScrolled 40, X 40 qualifies but X 0 does not.
			SheetSegment sheetSegment = ((gridLayout.OriginX < mouseEventArgs.X && mouseEventArgs.X <= gridLayout.OriginX + gridLayout.RowsScrolled) ? this.FindRowResizeHandleWithBias(mouseEventArgs.Y, true) : null);
			if (sheetSegment != null && mouseEventArgs.Button == MouseButtons.Left)
			{
				this.StartRowResizing(-3, sheetSegment.Index, mouseEventArgs.Y);
				return;
			}
			if (this.ActionButton.Visible)
			{
				this.HideTip();
			}
			if (this.spreadControl == null)
			{
				return;
			}
			bool flag2 = false;
			TabItemBounds tabItemBounds = this.GetColumnHeaderPane().HitTestItem(mouseEventArgs.X, mouseEventArgs.Y);
			if (mouseEventArgs.Button == MouseButtons.Left)
			{
				this.HideTooltipForMouse(null, 0);
				TabStripButtonLayout tabStripButtonLayout = this.GetColumnHeaderPane().HitTestButton(mouseEventArgs.X, mouseEventArgs.Y);
				if (tabStripButtonLayout != null)
				{
					if (tabStripButtonLayout.Visible)
					{
						this.HandleTabButtonPress(tabStripButtonLayout.Button);
					}
				}
				else if (tabItemBounds != null && tabItemBounds.Index == this.sheetViews.Count)
				{
					// An item index equal to sheetViews.Count lies past the last sheet tab. A
					// press there sets IsResizingColumn, unless cell or filter-bar editing is
					// active or the structure is protected.
					if (!this.EditMode && !this.FilterBarEditMode && !this.Owner.IsProtectedStructure)
					{
						this.IsResizingColumn = true;
						flag2 = true;
					}
				}
				else if (tabItemBounds != null)
				{
					this.IsResizingColumn = false;
					// flag3 means the clicked tab is not the active sheet. flag4 means Control or
					// Shift is held, and it suppresses plain activation below.
					bool flag3 = this.activeSheet != tabItemBounds.Index;
					bool flag4 = (Control.ModifierKeys & Keys.Control) == Keys.Control || (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
					if (!this.EditMode && flag4)
					{
						this.SelectTabWithModifiers(Control.ModifierKeys, tabItemBounds.Index, flag3);
					}
					// A double click starts renaming unless a shape or cell is being edited. A
					// single click notifies the owner instead.
					if (mouseEventArgs.Clicks > 1)
					{
						if (!this.spreadControl._shapeRenderer.IsEditing && !this.EditMode)
						{
							this.BeginTabRenameAt(new Point(mouseEventArgs.X, mouseEventArgs.Y));
						}
					}
					else
					{
						this.Owner.NotifySheetTabClicked(tabItemBounds.Index);
					}
					if (flag3)
					{
						if (!flag4)
						{
							// When all sheets are visible, the single sheet is selected through
							// the workbook. Otherwise activation must pass CanActivateSheet.
							if (this.spreadControl.Workbook.AllSheetsVisible)
							{
								((Workbook)this.spreadControl.Workbook).Sheets[new int[]
								{
									tabItemBounds.Index
								}].Select(true);
							}
							else if (this.CanActivateSheet(((Workbook)this.spreadControl.Workbook).Sheets[tabItemBounds.Index]))
							{
								this.ActiveSheetIndex = tabItemBounds.Index;
							}
							this.ScrollSheetTabsTo(this.ActiveSheetIndex);
							flag = true;
						}
					}
					else if (this.EditMode)
					{
						// Clicking the already active tab while editing stops editing only if the
						// editor text allows a formula start. Otherwise focus returns to the
						// editor.
						ICellEditor cellEditor = this.EditingControl as ICellEditor;
						if (cellEditor != null)
						{
							if (this.IsFormulaStartAllowed(cellEditor.Text))
							{
								this.StopCellEditing();
							}
							else
							{
								this.EditingControl.Focus();
							}
						}
					}
					this.rowHeaderLayout = null;
					// The pressed tab index and press coordinates are stored for the mouse
					// handling that follows the press.
					this.DragSourceSheetIndex = tabItemBounds.Index;
					this.DragStartX = mouseEventArgs.X;
					this.pendingIndex = mouseEventArgs.Y;
					if (flag3 && !this.EditMode && !this.FilterBarEditMode)
					{
						SheetView view = this.GetSheetView();
						if (this.formulaTextBox != null)
						{
							this.RefreshFormulaTextBox(true);
							this.formulaTextBox.RefreshAfterCellChange(false);
						}
					}
				}
				// Tab moving is armed only on an unprotected structure, without a resize press,
				// and when the hit tab is the active one after the steps above.
				this.IsTabMoveArmed = (!this.spreadControl.IsProtectedStructure && !flag2 && tabItemBounds != null && tabItemBounds.Index == this.ActiveSheetIndex);
			}
			else
			{
				TabStripButtonLayout tabStripButtonLayout2 = this.GetColumnHeaderPane().HitTestButton(mouseEventArgs.X, mouseEventArgs.Y);
				if (tabStripButtonLayout2 != null)
				{
					TabStripButton item = tabStripButtonLayout2.Button;
					// Pressing another mouse button on a previous/next button runs the
					// ShowActivateSheetDialog action if one is mapped, then stops.
					if (item == TabStripButton.Previous || item == TabStripButton.Next)
					{
						Action action = this.GetActionMap().Get(SpreadActions.ShowActivateSheetDialog);
						if (action != null)
						{
							action.PerformAction(this);
						}
						return;
					}
				}
				if (tabItemBounds != null)
				{
					if (tabItemBounds.Index < this.sheetViews.Count)
					{
						bool flag5 = (Control.ModifierKeys & Keys.Control) == Keys.Control || (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
						// Other buttons activate the hit sheet tab unless cell editing is on with
						// Control or Shift held. The owner is notified even for the item past the
						// last tab.
						if (!this.EditMode || !flag5)
						{
							RalraNoWorkbook model = this.spreadControl.Workbook;
							if (model.AllSheetsVisible)
							{
								this.ActiveSheetIndex = tabItemBounds.Index;
							}
							else if (this.CanActivateSheet(((Workbook)this.spreadControl.Workbook).Sheets[tabItemBounds.Index]))
							{
								((ISheet)this.Sheets[tabItemBounds.Index].Worksheet).Activate();
							}
						}
					}
					this.Owner.NotifySheetTabClicked(tabItemBounds.Index);
				}
			}
			if (flag2)
			{
				TabStripLayout tabStripLayout = this.GetColumnHeaderPane();
				GridLayout gridLayout2 = this.GetRowHeaderPane(true);
				// The probe point sits LargeFillSize inside the pane's right edge, or its left
				// edge in right-to-left layout. LeftTab is advanced while that point still hits a
				// sheet tab, stopping when ScrollOffset no longer changes or LeftTab reads 0.
				tabItemBounds = tabStripLayout.HitTestItem(gridLayout2.LeftEdge + (this.IsRightToLeft() ? LargeFillSize : (gridLayout2.RightEdge - LargeFillSize)), gridLayout2.TopEdge);
				while (tabItemBounds != null && tabItemBounds.Index > -1 && tabItemBounds.Index < this.sheetViews.Count)
				{
					int juncture = this.ScrollOffset;
					this.LeftTab++;
					if (this.ScrollOffset == juncture)
					{
						break;
					}
					this.rowHeaderLayout = null;
					tabStripLayout = this.GetColumnHeaderPane();
					if (this.LeftTab == 0)
					{
						break;
					}
					tabItemBounds = tabStripLayout.HitTestItem(gridLayout2.LeftEdge + (this.IsRightToLeft() ? LargeFillSize : (gridLayout2.RightEdge - LargeFillSize)), gridLayout2.TopEdge);
				}
			}
			// Any open modeless form is activated again after the press is handled.
			if (this.IsModelessFormShowing)
			{
				Form form = this.FindModelessForm(null);
				if (form != null)
				{
					form.Activate();
				}
			}
			if (flag)
			{
				this.RefreshUIState();
			}
		}

		/// <summary>
		/// Returns false only for a Gantt sheet while the active cell editor's caret is at its end.
		/// Every other case returns true.
		/// </summary>
		internal bool CanActivateSheet(ISheet sheet)
		{
			if (sheet.Type == WorksheetType.GanttSheet && this.ActiveCellEditor != null && this.ActiveCellEditor.IsCaretAtEnd)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Refreshes this view's active note renderer, then recurses into the parent view and the
		/// child views. Each call passes itself as source, so the view it came from is skipped and
		/// the walk does not bounce back and forth.
		/// </summary>
		private void SyncLinkedViews(SpreadView source)
		{
			if (this.ActiveNoteRenderer != null)
			{
				this.ActiveNoteRenderer.Refresh();
			}
			if (this.parentView != null && this.parentView != source)
			{
				this.parentView.SyncLinkedViews(this);
			}
			if (this.childViews.Count > 0)
			{
				ArrayList childWorkbooks = this.GetChildWorkbooks();
				foreach (object obj in childWorkbooks)
				{
					SpreadView spreadView = (SpreadView)obj;
					if (spreadView != source)
					{
						spreadView.SyncLinkedViews(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets a HitTest test record for the view at the specified X and Y coordinates.
		/// </summary>
		public HitTestInformation HitTest(int x, int y)
		{
			return this.HitTest2(x, y, false, HitTestType.Empty);
		}
	}
}
