/*
 * Turns mouse input on a spreadsheet form control into pressed and hover state and into the
 * control's action. A press either marks the control pressed or, when it should be selected
 * instead, reports a Client hit and returns false. A later mouse up, or TryRelease, clears the
 * pressed flag. Per-control HitState kept in ctrl.Data records the press between these calls, and
 * that state is dropped once it reports it can be purged.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using Control = GrapeCity.Spreadsheet.FormControls.Control;

internal class ControlInteraction<TControl> : ShapeInteractionBase<TControl> where TControl : Control
{
    private protected override bool TryMouseDown(SpreadView view, TControl ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo, MouseEventArgs e)
    {
        // Fetched first so that ShouldSelectOnDown, which reads IsPressed through the same Data
        // slot, sees the state object this call goes on to update.
        HitState state = GetOrCreateState(ctrl);
        // When the press should select the shape, it is reported as a Client hit and not handled
        // as a control press.
        if (ShouldSelectOnDown(view, ctrl, drawBounds, ref hitInfo, e))
        {
            hitInfo.HitTest = HitTestType.Client;
            return false;
        }

        if (ctrl.Enabled)
        {
            ctrl.State |= ControlState.Pressed;
            state.IsPressed = true;
        }
        else
        {
            // A disabled control is neither pressed nor hit, yet true is still returned so the
            // press counts as handled.
            hitInfo.HitTest = HitTestType.None;
        }

        return true;
    }

    private protected virtual bool ShouldSelectOnDown(SpreadView view, TControl ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo, MouseEventArgs e)
    {
        HitState state = GetOrCreateState(ctrl);
        if (!ctrl.Selected)
        {
            // Only an unselected control pressed with the left button and no Ctrl key, or one
            // already pressed, can avoid the default of true. It then selects only if its parent
            // is a ControlShape with no assigned action. A right click or Ctrl+click always
            // selects.
            if (state.IsPressed || (e.Button == MouseButtons.Left && (System.Windows.Forms.Control.ModifierKeys & Keys.Control) == 0))
            {
                ControlShape cs = ctrl.Parent as ControlShape;
                return cs != null && !cs.IsAssignedAction();
            }
        }

        return true;
    }

    internal virtual bool IsPointerInside(Control ctrl, Rectangle drawBounds, MouseEventArgs e)
    {
        // Plain rectangle test in drawing coordinates. Subclasses may override it for a smaller
        // clickable area.
        return drawBounds.Contains(e.X, e.Y);
    }

    private protected override bool TryMouseUp(SpreadView view, TControl ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo, MouseEventArgs e)
    {
        HitState state = GetOrCreateState(ctrl);
        // A multi-click on an already selected control starts text editing of its shape, if the
        // view allows it, and does not run the action.
        if (ctrl.Selected && e.Clicks > 1)
        {
            ControlShape cs = ctrl.Parent as ControlShape;
            if (cs != null && view.CanEditShapeText(cs))
            {
                ((IShape)cs).IsEditingText = true;
            }
        }
        else if (state.IsPressed)
        {
            ControlShape cs = ctrl.Parent as ControlShape;
            // A shape with no assigned action returns here before the pressed flags below are
            // cleared.
            if (cs != null && !cs.IsAssignedAction())
            {
                return false;
            }

            // The action runs only if the button is released over the control, so dragging off
            // before release cancels the click.
            if (ctrl.PerformActionOnClick && IsPointerInside(ctrl, drawBounds, e))
            {
                ctrl.PerformAction();
            }
        }

        ctrl.State &= ~ControlState.Pressed;
        state.IsPressed = false;
        // Clearing Data makes the next GetOrCreateState build a fresh HitState.
        if (state.ShouldPurge())
        {
            ctrl.Data = null;
        }

        return true;
    }

    private protected override bool TrySetHover(SpreadView view, TControl ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo)
    {
        ctrl.State |= ControlState.MouseOver;
        return true;
    }

    private protected override bool TryClearHover(SpreadView view, TControl ctrl, Rectangle drawBounds)
    {
        ctrl.State &= ~ControlState.MouseOver;
        return true;
    }

    private protected override bool TryMouseMove(SpreadView view, TControl ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo, MouseEventArgs e)
    {
        ControlShape cs = ctrl.Parent as ControlShape;
        if (cs != null && !cs.IsAssignedAction())
        {
            return false;
        }

        HitState state = GetOrCreateState(ctrl);
        // Hover is set again when a pressed pointer moves back over the control. This method never
        // clears hover.
        if (state.IsPressed && drawBounds.Contains(e.X, e.Y) && (ctrl.State & ControlState.MouseOver) == 0)
        {
            TrySetHover(view, ctrl, drawBounds, ref hitInfo);
        }

        return true;
    }

    private protected override bool TryRelease(SpreadView view, TControl ctrl)
    {
        HitState state = GetOrCreateState(ctrl);
        // Returns true only when a press was actually cancelled.
        if (state.IsPressed)
        {
            ctrl.State &= ~ControlState.Pressed;
            state.IsPressed = false;
            if (state.ShouldPurge())
            {
                ctrl.Data = null;
            }

            return true;
        }

        return false;
    }
}
