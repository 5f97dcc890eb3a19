/*
 * Handles mouse presses and drags on a spreadsheet list-box form control, turning them into item
 * selection according to its MultiSelect mode. TryMouseDown records the press point, the pressed
 * item and, in Multi mode, a snapshot of the current selection. TryMouseMove passes drags to
 * UpdateDragSelection, which relies on those fields. TryMouseUp stores the released item in the
 * control's state for the next Shift-click. The fields live on the shared Instance and hold only
 * the gesture in progress, while the per-control value goes through GetOrCreateState.
 */
using System;
using System.Windows.Forms;

using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

internal sealed class ListBoxMouseHandler : ControlInteraction<GrapeCity.Spreadsheet.FormControls.ListBox>
{
  /// <summary>
  /// Mouse position at the press, which the drag threshold is measured from.
  /// </summary>
  private GrapeCity.Drawing.Point _dragStart;
  /// <summary>
  /// Item under the press, where an Extended-mode drag range starts.
  /// </summary>
  private int _anchorIndex;
  private bool _isDragging;
  /// <summary>
  /// Minimum movement in pixels on either axis before a move counts as a drag.
  /// </summary>
  private const int DragThreshold = 5;
  internal static ListBoxMouseHandler Instance = new ListBoxMouseHandler();
  /// <summary>
  /// Selection captured at a Multi-mode press, so a drag can rebuild it before toggling the hovered
  /// item.
  /// </summary>
  private int[] _initialSelection;

  private protected override bool TryMouseDown(FarPoint.Win.Spread.SpreadView spread, GrapeCity.Spreadsheet.FormControls.ListBox obj, GrapeCity.Drawing.Rectangle objRect, ref HitTestInfo hitTestInfo, MouseEventArgs e)
  {
    if (!base.TryMouseDown(spread, obj, objRect, ref hitTestInfo, e))
      return false;
    // A disabled control changes nothing, but the event is still reported as handled.
    if (((DrawingObject) obj).Enabled)
    {
      HitState state = this.GetOrCreateState(obj);
      GrapeCity.Spreadsheet.Drawing.SelectionMode multiSelect = ((IListBox) obj).MultiSelect;
      bool rangeSelected = false;
      if (multiSelect == GrapeCity.Spreadsheet.Drawing.SelectionMode.Extended)
      {
        // ModifierKeys is compared for exact equality, so Ctrl+Shift falls through to Single. Ctrl
        // alone toggles one item as in Multi mode. Shift alone selects from the item stored at the
        // last mouse-up to the clicked item.
        if (System.Windows.Forms.Control.ModifierKeys == Keys.Control)
          multiSelect = GrapeCity.Spreadsheet.Drawing.SelectionMode.Multi;
        else if (System.Windows.Forms.Control.ModifierKeys == Keys.Shift)
        {
          obj.SelectRange(state.p_a, hitTestInfo.Value);
          rangeSelected = true;
        }
        else
          multiSelect = GrapeCity.Spreadsheet.Drawing.SelectionMode.Single;
      }
      else if (multiSelect == GrapeCity.Spreadsheet.Drawing.SelectionMode.Multi)
        this._initialSelection = ((IListBox) obj).SelectedItems;
      // Shift has already selected a range. Other presses select the item only for this particular
      // hit-test code, using the effective mode worked out above.
      if (!rangeSelected && hitTestInfo.HitTest == 196609)
        obj.SelectItem(hitTestInfo.Value, multiSelect);
      ShapeInteraction.m_a(spread, objRect, false, false);
      this._dragStart = new GrapeCity.Drawing.Point((double) e.X, (double) e.Y);
      this._anchorIndex = hitTestInfo.Value;
    }
    return true;
  }

  /// <summary>
  /// Returns false only in Extended mode while Ctrl is held on a control that is not Selected; in
  /// every other case the base class decides.
  /// </summary>
  private protected override bool ShouldSelectOnDown(FarPoint.Win.Spread.SpreadView spread, GrapeCity.Spreadsheet.FormControls.ListBox obj, GrapeCity.Drawing.Rectangle objRect, ref HitTestInfo hitTestInfo, MouseEventArgs e)
  {
    GrapeCity.Spreadsheet.Drawing.SelectionMode multiSelect = ((IListBox) obj).MultiSelect;
    return (((GrapeCity.Spreadsheet.FormControls.Control) obj).Selected || (System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.None || multiSelect != GrapeCity.Spreadsheet.Drawing.SelectionMode.Extended) && base.ShouldSelectOnDown(spread, obj, objRect, ref hitTestInfo, e);
  }

  private protected override bool TryMouseMove(FarPoint.Win.Spread.SpreadView spread, GrapeCity.Spreadsheet.FormControls.ListBox obj, GrapeCity.Drawing.Rectangle objRect, ref HitTestInfo hitTestInfo, MouseEventArgs e)
  {
    // With hit code -1 and the owner's p_f flag set, a pointer above or below the list goes to
    // m_ci with North or South and is consumed. Otherwise m_cl is called and the drag selection is
    // updated.
    if (hitTestInfo.HitTest == -1)
    {
      if (spread.Owner._br.p_f)
      {
        if (e.Y > objRect.Bottom || e.Y < objRect.Y)
        {
          spread.Owner._br.m_ci(e.Y > objRect.Bottom ? ResizeAnchor.South : ResizeAnchor.North);
          return true;
        }
        spread.Owner._br.m_cl();
        if (this.UpdateDragSelection(obj, ref hitTestInfo, e))
        {
          ShapeInteraction.m_a(spread, objRect, false, false);
          this._isDragging = true;
          return true;
        }
      }
    }
    else if (!((GrapeCity.Spreadsheet.FormControls.Control) obj).Selected && ((DrawingObject) obj).Enabled && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right))
    {
      if (this.UpdateDragSelection(obj, ref hitTestInfo, e))
      {
        ShapeInteraction.m_a(spread, objRect, false, false);
        this._isDragging = true;
        return true;
      }
    }
    return false;
  }

  private bool UpdateDragSelection(GrapeCity.Spreadsheet.FormControls.ListBox listbox, ref HitTestInfo hitTestInfo, MouseEventArgs e)
  {
    // Needs a valid item and at least 5 pixels of movement on one axis. From a press at (10,10), a
    // move to (13,14) is ignored, while a move to (15,10) counts.
    if (hitTestInfo.Value >= 0 && (Math.Abs(e.X - this._dragStart.X) >= (double) DragThreshold || Math.Abs(e.Y - this._dragStart.Y) >= (double) DragThreshold))
    {
      switch (((IListBox) listbox).MultiSelect)
      {
        case GrapeCity.Spreadsheet.Drawing.SelectionMode.Single:
          listbox.SelectItem(hitTestInfo.Value, GrapeCity.Spreadsheet.Drawing.SelectionMode.Single);
          break;
        case GrapeCity.Spreadsheet.Drawing.SelectionMode.Multi:
          IListBox listBox = (IListBox) listbox;
          // The selection is rebuilt from the snapshot on each move, so items passed over earlier
          // in the drag do not stay toggled.
          listbox.ClearSelection();
          int length = this._initialSelection != null ? this._initialSelection.Length : 0;
          if (length > 0)
          {
            for (int index = 0; index < this._initialSelection.Length; ++index)
              listBox.SetSelected(this._initialSelection[index], true);
          }
          // Toggles relative to the snapshot: an item missing from it becomes selected and one in
          // it is cleared. With no snapshot, the item is selected.
          listBox.SetSelected(hitTestInfo.Value, this._initialSelection == null || Array.IndexOf<int>(this._initialSelection, hitTestInfo.Value) < 0);
          break;
        case GrapeCity.Spreadsheet.Drawing.SelectionMode.Extended:
          listbox.SelectRange(this._anchorIndex, hitTestInfo.Value);
          break;
      }
      return true;
    }
    return false;
  }

  private protected override bool TryMouseUp(FarPoint.Win.Spread.SpreadView spread, GrapeCity.Spreadsheet.FormControls.ListBox obj, GrapeCity.Drawing.Rectangle objRect, ref HitTestInfo hitTestInfo, MouseEventArgs e)
  {
    if (!((GrapeCity.Spreadsheet.FormControls.Control) obj).Selected && ((DrawingObject) obj).Enabled)
    {
      spread.Owner._br.m_cl();
      this._isDragging = false;
      // Stores the released item in p_a, which TryMouseDown uses as the start of a Shift-click
      // range.
      this.GetOrCreateState(obj).p_a = hitTestInfo.Value;
    }
    return base.TryMouseUp(spread, obj, objRect, ref hitTestInfo, e);
  }
}
