/*
 * Handles mouse input for form controls drawn on a spreadsheet view by keeping each control's
 * Pressed and Hot flags in its State and a per-control interaction state. A mouse down either is
 * passed on as a group-object hit or presses an enabled control. A later mouse up runs the
 * control's action if it was pressed, acts on click and the pointer is still inside its bounds. A
 * double click on a selected control starts text editing of its parent shape instead. CanSelect
 * and mouse up both clear the press and drop the shape's Data once the state reports empty.
 */
#nullable disable
using System;
using System.Windows.Forms;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using FarPoint.Win.Spread;
using Control = GrapeCity.Spreadsheet.FormControls.Control;

#nullable enable
namespace FarPoint.Win.Spread
{
  internal class ControlMouseBehavior<TControl> : DrawingObjectHitHandler<TControl> where TControl : Control
  {
    /// <summary>
    /// Returns false only when the press is passed on; a disabled control still returns true, but
    /// its hit is reported as Background so it is never marked pressed.
    /// </summary>
    private protected override bool OnMouseDown(SpreadView sender, TControl shape, Rectangle shapeBounds, ref HitTestInfo hitTestInfo, MouseEventArgs e)
    {
      ControlInteractionState obj = this.GetOrCreateState((Control) shape);
      if (ShouldPassMouseDown(sender, shape, shapeBounds, ref hitTestInfo, e))
      {
        hitTestInfo.HitTest = HitTestType.GroupObject;
        return false;
      }
      if (((GrapeCity.Spreadsheet.Drawing.DrawingObject) shape).Enabled)
      {
        shape.State |= ControlState.Pressed;
        obj.IsPressed = true;
      }
      else
      {
        hitTestInfo.HitTest = HitTestType.Background;
      }
      return true;
    }

    private protected virtual bool ShouldPassMouseDown(
      SpreadView sender,
      TControl shape,
      Rectangle shapeBounds,
      ref HitTestInfo hitTestInfo,
      MouseEventArgs e)
    {
      ControlInteractionState obj = this.GetOrCreateState((Control) shape);
      // Example: an unselected control with a ControlShape parent that has no assigned action,
      // clicked with the left button and no Ctrl, yields true and the press is passed on. With a
      // null parent or an assigned action it yields false and the control takes the press. A
      // selected control always passes.
      if (!shape.Selected && (obj.IsPressed || e.Button == MouseButtons.Left && (System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.None))
      {
        ControlShape parent = ((GrapeCity.Spreadsheet.Drawing.DrawingObject) shape).Parent as ControlShape;
        return parent != null && !parent.IsAssignedAction();
      }
      return true;
    }

    /// <summary>
    /// Virtual so a derived handler can use its own hit area; the default is a plain rectangle test
    /// on the event's X and Y.
    /// </summary>
    internal virtual bool IsPointInside(Control control, Rectangle shapeBounds, MouseEventArgs e)
    {
      return shapeBounds.Contains((double) e.X, (double) e.Y);
    }

    private protected override bool OnMouseUp(SpreadView sender, TControl shape, Rectangle shapeBounds, ref HitTestInfo hitTestInfo, MouseEventArgs e)
    {
      ControlInteractionState obj1 = this.GetOrCreateState((Control) shape);
      // More than one click on a selected control switches its parent ControlShape into text
      // editing when the view allows it, and no action runs.
      if (((Control) shape).Selected && e.Clicks > 1)
      {
        ControlShape parent = ((GrapeCity.Spreadsheet.Drawing.DrawingObject) shape).Parent as ControlShape;
        if (parent != null && sender.CanEditText(parent))
          ((GrapeCity.Spreadsheet.Drawing.IShape) parent).IsEditingText = true;
      }
      else if (obj1.IsPressed)
      {
        ControlShape parent = ((GrapeCity.Spreadsheet.Drawing.DrawingObject) shape).Parent as ControlShape;
        // A ControlShape parent without an assigned action ends handling here with false, before
        // the flags below are reset.
        if (parent != null && !parent.IsAssignedAction())
          return false;
        if (((Control) shape).PerformActionOnClick && this.IsPointInside((Control) shape, shapeBounds, e))
          ((Control) shape).PerformAction();
      }
      // Reached after a double click, a completed press or a release with no press, so the Pressed
      // flag is cleared in each of these cases.
      shape.State &= ~ControlState.Pressed;
      obj1.IsPressed = false;
      if (obj1.IsEmpty())
        ((GrapeCity.Spreadsheet.Drawing.DrawingObject) shape).Data = (object) null;
      return true;
    }

    private protected override bool UpdateHitTest(SpreadView sender, TControl shape, Rectangle shapeBounds, ref HitTestInfo hitTestInfo)
    {
      // Hot is only set here and only cleared by ContainsPoint.
      shape.State |= ControlState.Hot;
      return true;
    }

    private protected override bool ContainsPoint(SpreadView sender, TControl shape, Rectangle shapeBounds)
    {
      shape.State &= ~ControlState.Hot;
      return true;
    }

    private protected override bool OnMouseMove(SpreadView sender, TControl shape, Rectangle shapeBounds, ref HitTestInfo hitTestInfo, MouseEventArgs e)
    {
      ControlShape parent = ((GrapeCity.Spreadsheet.Drawing.DrawingObject) shape).Parent as ControlShape;
      // Uses the same parent check as mouse down and mouse up: a ControlShape without an assigned
      // action leaves the move unhandled.
      if (parent != null && !parent.IsAssignedAction())
        return false;
      ControlInteractionState obj = this.GetOrCreateState((Control) shape);
      // A pressed control moved back inside its bounds gets its hot state back if it was lost.
      if (obj.IsPressed && shapeBounds.Contains((double) e.X, (double) e.Y) && (shape.State & ControlState.Hot) == 0)
        this.UpdateHitTest(sender, shape, shapeBounds, ref hitTestInfo);
      return true;
    }

    private protected override bool CanSelect(SpreadView sender, TControl shape)
    {
      ControlInteractionState obj = this.GetOrCreateState((Control) shape);
      // Selection is allowed only for a pressed control, and allowing it consumes that press.
      if (!obj.IsPressed)
        return false;
      shape.State &= ~ControlState.Pressed;
      obj.IsPressed = false;
      if (obj.IsEmpty())
        ((GrapeCity.Spreadsheet.Drawing.DrawingObject) shape).Data = (object) null;
      return true;
    }
  }
}
