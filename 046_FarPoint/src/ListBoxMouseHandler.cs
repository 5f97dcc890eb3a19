/*
 * Handles mouse presses, drags and releases on a spreadsheet list box form control, turning them
 * into item selection according to its MultiSelect mode. HandleMouseDown chooses the selection
 * behaviour, applies the first selection and records the press point and pressed item; in
 * MultiSimple mode it also records the current selection. HandleMouseMove then calls
 * UpdateDragSelection, which reads those fields to redo the selection as the pointer moves.
 * HandleMouseUp stores the released item as the anchor in the control's interaction state, and the
 * next Shift press starts its range there.
 */
using System;
using GrapeCity.Spreadsheet;
using FormControls = GrapeCity.Spreadsheet.FormControls;
using ListSelectionMode = GrapeCity.Spreadsheet.Drawing.SelectionMode;
using GrapeCity.Spreadsheet.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591
internal sealed class ListBoxMouseHandler : ControlInteraction<FormControls.ListBox>
{
	private const int DragThreshold = 5;

	internal static ListBoxMouseHandler Instance = new ListBoxMouseHandler();

	/// <summary>
	/// State of the current press, written by HandleMouseDown and read by UpdateDragSelection. As
	/// instance fields on the shared Instance, they are shared by every list box that object
	/// handles.
	/// </summary>
	private GrapeCity.Drawing.Point pressPoint;

	private int anchorIndex;

	private bool dragging;

	private int[] initialSelection;

	protected override bool HandleMouseDown(FarPoint.Win.Spread.SpreadView view, FormControls.ListBox listbox, GrapeCity.Drawing.Rectangle rect, ref HitTestInfo hi, MouseEventArgs e)
	{
		if (base.HandleMouseDown(view, listbox, rect, ref hi, e))
		{
			if (listbox.Enabled)
			{
				InteractionState hostInfo = this.GetInteractionState(listbox);
				ListSelectionMode multiSelect = ((FormControls.IListBox)listbox).MultiSelect;
				bool rangeSelected = false;
				// In MultiExtended mode the modifiers must match exactly. Control alone toggles as
				// in MultiSimple, and Shift alone selects from the stored anchor to the pressed
				// item. Any other combination, Control+Shift included, selects only the pressed
				// item.
				if (multiSelect == ListSelectionMode.MultiExtended)
				{
					if (System.Windows.Forms.Control.ModifierKeys == Keys.Control)
					{
						multiSelect = ListSelectionMode.MultiSimple;
					}
					else if (System.Windows.Forms.Control.ModifierKeys == Keys.Shift)
					{
						listbox.SelectRange(hostInfo.AnchorIndex, hi.Value);
						rangeSelected = true;
					}
					else
					{
						multiSelect = ListSelectionMode.One;
					}
				}
				else if (multiSelect == ListSelectionMode.MultiSimple)
				{
					// Snapshot of the selection, so that a later drag can restore it and toggle
					// only the item under the pointer.
					this.initialSelection = ((FormControls.IListBox)listbox).SelectedItems;
				}
				// A Shift range has already set the selection, so the single-item select is
				// skipped; otherwise the select runs only for the HitTest code compared here.
				if (!rangeSelected && hi.HitTest == 196609)
				{
					listbox.SelectItem(hi.Value, multiSelect);
				}
				ViewInteractionBase.InvalidateObjectPanes(view, rect, false, false);
				this.pressPoint = new GrapeCity.Drawing.Point(e.X, e.Y);
				this.anchorIndex = hi.Value;
			}
			// Returns true whenever the base handled the press, even for a disabled list box,
			// which then changes nothing.
			return true;
		}
		return false;
	}

	/// <summary>
	/// A Control press, alone or with other keys, on a MultiExtended list box that is not Selected
	/// is never blocked. Every other case defers to the base.
	/// </summary>
	protected override bool IsPressBlocked(FarPoint.Win.Spread.SpreadView view, FormControls.ListBox listbox, GrapeCity.Drawing.Rectangle rect, ref HitTestInfo hi, MouseEventArgs e)
	{
		ListSelectionMode multiSelect = ((FormControls.IListBox)listbox).MultiSelect;
		if (!listbox.Selected && (System.Windows.Forms.Control.ModifierKeys & Keys.Control) != Keys.None && multiSelect == ListSelectionMode.MultiExtended)
			return false;
		return base.IsPressBlocked(view, listbox, rect, ref hi, e);
	}

	protected override bool HandleMouseMove(FarPoint.Win.Spread.SpreadView view, FormControls.ListBox listbox, GrapeCity.Drawing.Rectangle rect, ref HitTestInfo hi, MouseEventArgs e)
	{
		// HitTest -1 is handled only while the annotation handler reports Control pressed. Above
		// or below rect, the pointer sets a Top or Bottom resize anchor; inside rect, any resize
		// ends and a drag selection is tried.
		if (hi.HitTest == -1)
		{
			if (view.Owner.AnnotationHandler.IsControlPressed)
			{
				if (e.Y > rect.Bottom || e.Y < rect.Y)
				{
					view.Owner.AnnotationHandler.SetResizeAnchor(e.Y > rect.Bottom ? ResizeAnchor.Bottom : ResizeAnchor.Top);
					return true;
				}
				view.Owner.AnnotationHandler.EndResize();
				if (this.UpdateDragSelection(listbox, ref hi, e))
				{
					ViewInteractionBase.InvalidateObjectPanes(view, rect, false, false);
					this.dragging = true;
					return true;
				}
			}
			return false;
		}
		if (!listbox.Selected && listbox.Enabled && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) && this.UpdateDragSelection(listbox, ref hi, e))
		{
			ViewInteractionBase.InvalidateObjectPanes(view, rect, false, false);
			this.dragging = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Acts only when the pointer is over an item (Value 0 or more) and has moved at least 5 pixels
	/// on either axis from the press point. For example, a press at (10,10) followed by a move to
	/// (13,14) does nothing, while a move to (10,15) does. One selects the hovered item, and
	/// MultiSimple restores the snapshot and flips the hovered item against it. MultiExtended
	/// selects from the pressed item to the hovered one. Any other mode changes nothing but still
	/// returns true.
	/// </summary>
	private bool UpdateDragSelection(FormControls.ListBox listbox, ref HitTestInfo hi, MouseEventArgs e)
	{
		if (hi.Value >= 0 && (Math.Abs(e.X - this.pressPoint.X) >= 5.0 || Math.Abs(e.Y - this.pressPoint.Y) >= 5.0))
		{
			switch (((FormControls.IListBox)listbox).MultiSelect)
			{
				case ListSelectionMode.One:
					listbox.SelectItem(hi.Value, ListSelectionMode.One);
					break;
				case ListSelectionMode.MultiSimple:
					FormControls.IListBox listInterface = listbox;
					listbox.ClearSelection();
					int num = this.initialSelection != null ? this.initialSelection.Length : 0;
					if (num > 0)
					{
						for (int index = 0; index < this.initialSelection.Length; ++index)
							listInterface.SetSelected(this.initialSelection[index], true);
					}
					bool selected = Array.IndexOf<int>(this.initialSelection, hi.Value) >= 0;
					listInterface.SetSelected(hi.Value, !selected);
					break;
				case ListSelectionMode.MultiExtended:
					listbox.SelectRange(this.anchorIndex, hi.Value);
					break;
			}
			return true;
		}
		return false;
	}

	protected override bool HandleMouseUp(FarPoint.Win.Spread.SpreadView view, FormControls.ListBox listbox, GrapeCity.Drawing.Rectangle rect, ref HitTestInfo hi, MouseEventArgs e)
	{
		if (!listbox.Selected && listbox.Enabled)
		{
			view.Owner.AnnotationHandler.EndResize();
			this.dragging = false;
			InteractionState hostInfo = this.GetInteractionState(listbox);
			// Stored as the anchor for a later Shift press in MultiExtended mode.
			hostInfo.AnchorIndex = hi.Value;
		}
		return base.HandleMouseUp(view, listbox, rect, ref hi, e);
	}
}
