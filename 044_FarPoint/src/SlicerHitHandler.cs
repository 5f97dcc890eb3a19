/*
 * Handles mouse interaction on slicer shapes by matching hitInfo.HitTest against the private hit
 * codes and updating the slicer and its SlicerState. The state is stored in slicer.Data and is
 * created by GetState on mouse down; mouse move and mouse up read Data directly and allow it to be
 * null. Hover is kept in slicer.HoveredIndex as an item value, a button hit code, or int.MinValue
 * for none, and each change repaints the slicer's rectangle through ShapeInteraction.m_a. Mouse up
 * acts on a button only when it is released over the button that is hovered.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Native;

/// <summary>
/// One shared Instance serves all slicers; per-slicer state lives in slicer.Data.
/// </summary>
internal sealed class SlicerHitHandler : ShapeInteractionBase<GrapeCity.Spreadsheet.Slicers.Slicer>
{
    /// <summary>
    /// Hit codes compared with hitInfo.HitTest. The two button codes are also stored in
    /// HoveredIndex, which lets TryMouseUp compare the hovered button with the release hit.
    /// </summary>
    private const int NoHit = 1;
    private const int OtherHit = 8;
    private const int ItemHit = 131073;
    private const int MultiSelectButtonHit = 131074;
    private const int ClearFilterButtonHit = 131075;

    internal SlicerHitHandler()
    {
        mode = HitMode.aey;
    }

    /// <summary>
    /// Lazily attaches a SlicerState to the slicer so later mouse events can find it through Data.
    /// </summary>
    private SlicerState GetState(GrapeCity.Spreadsheet.Slicers.Slicer slicer)
    {
        SlicerState state = (SlicerState)slicer.Data;
        if (state == null)
        {
            slicer.Data = state = new SlicerState(slicer);
        }
        return state;
    }

    /// <summary>
    /// Returns true early on a sheet that is not in Sheet protection mode but has the Object lock
    /// set. Otherwise it stops shape editing and handles only left-button hits; other buttons mark
    /// the hit as NoHit and return false.
    /// </summary>
    private protected override bool TryMouseDown(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Slicers.Slicer slicer, GrapeCity.Drawing.Rectangle bounds, ref GrapeCity.Spreadsheet.Drawing.HitTestInfo hitInfo, MouseEventArgs e)
    {
        WorksheetDrawing drawing = slicer.Parent.WorksheetDrawing;
        // The mask test is true whenever the Object bit is set, whatever other lock bits are set.
        if (drawing.Worksheet.ProtectionMode != ProtectionMode.Sheet && ((drawing.Worksheet.Locks & WorksheetLocks.Object) == WorksheetLocks.Object))
        {
            return true;
        }
        drawing.StopEditingShape();
        SlicerState state = GetState(slicer);
        // Reset on every press, so only an item hit leaves it true.
        state._i = false;
        if ((e.Button & MouseButtons.Left) != 0)
        {
            switch (hitInfo.HitTest)
            {
                case OtherHit:
                    return true;
                case ItemHit:
                    state._i = true;
                    state.m_b(hitInfo.Value);
                    bool displayFormulas = drawing.Worksheet.View.DisplayFormulas;
                    Rectangle shapeBounds = drawing.GetRectangleFromAnchorPoints(null, slicer.Parent, displayFormulas, true, 1);
                    // Mirrors the left edge inside the group for right-to-left views. With root
                    // X=100, Width=400 and shape X=150, Width=50, the new X is 400-50-50+100=400,
                    // so the shape sits 50 from the root's right edge at 500 instead of 50 from
                    // its left.
                    if (view.IsRightToLeft() && slicer.Root is GroupShape)
                    {
                        Rectangle rootBounds = drawing.GetRectangleFromAnchorPoints(null, slicer.Root, displayFormulas, true, 1);
                        shapeBounds.X = rootBounds.Width - (shapeBounds.X - rootBounds.X) - shapeBounds.Width + rootBounds.X;
                    }
                    ShapeInteraction.m_a(view, shapeBounds, true, false);

                    // The state stays attached to the view until TryMouseUp detaches it.
                    view.TryAttachOwner(state);
                    return true;
                case MultiSelectButtonHit:
                case ClearFilterButtonHit:
                    return true;
            }
        }
        else
        {
            hitInfo.HitTest = NoHit;
        }

        return false;
    }
    /// <summary>
    /// Runs only with no button or the left button alone; a left press combined with another button
    /// falls through to false.
    /// </summary>
    private protected override bool TryMouseMove(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Slicers.Slicer slicer, GrapeCity.Drawing.Rectangle bounds, ref GrapeCity.Spreadsheet.Drawing.HitTestInfo hitInfo, MouseEventArgs e)
    {
        if (e.Button == 0 || e.Button == MouseButtons.Left)
        {
            WorksheetDrawing drawing = slicer.Parent.WorksheetDrawing;
            var worksheet = drawing.Worksheet;
            bool displayFormulas = worksheet.View.DisplayFormulas;
            Rectangle shapeBounds = drawing.GetRectangleFromAnchorPoints(null, slicer.Parent, displayFormulas, true, 1);
            if (view.IsRightToLeft() && slicer.Root is GroupShape)
            {
                Rectangle rootBounds = drawing.GetRectangleFromAnchorPoints(null, slicer.Root, displayFormulas, true, 1);
                shapeBounds.X = rootBounds.Width - (shapeBounds.X - rootBounds.X) - shapeBounds.Width + rootBounds.X;
            }
            double x = e.X;
            double y = e.Y;
            SlicerState state = (SlicerState)slicer.Data;
            // While the state flag _b is set, the hit is recomputed with a measuring-graphics
            // context and replaces the hitInfo passed in.
            if (state != null && state._b)
            {
                var graphics = GrapeCity.Native.WindowsGraphics.GetMeasuringGraphics(worksheet.Workbook);
                IDrawingContext context = new SpreadDrawingContext(graphics, worksheet.Workbook, 0d, true);
                hitInfo = slicer.HitTestOverride(context, x, y, bounds, view.ScaleDimensionX);
                context.Dispose();
            }
            switch (hitInfo.HitTest)
            {
                // With _b set, the slicer is repainted only when m_f returns true; otherwise the
                // hovered item is updated and repainted only when it changes.
                case ItemHit:
                    if (state != null && state._b)
                    {
                        if (state.m_f(hitInfo.Value))
                            ShapeInteraction.m_a(view, shapeBounds, true, false);
                    }
                    else
                    {
                        if (slicer.HoveredIndex != hitInfo.Value)
                        {
                            slicer.HoveredIndex = hitInfo.Value;
                            ShapeInteraction.m_a(view, shapeBounds, true, false);
                        }
                    }
                    return true;
                case MultiSelectButtonHit:
                    // The button's hit code itself becomes the hovered index.
                    slicer.HoveredIndex = hitInfo.HitTest;
                    ShapeInteraction.m_a(view, shapeBounds, true, false);
                    return true;
                case ClearFilterButtonHit:
                    // When the filter is already cleared the button is never marked hovered, so a
                    // release over it does nothing.
                    if (!slicer.SlicerCache.FilterCleared)
                    {
                        slicer.HoveredIndex = hitInfo.HitTest;
                        ShapeInteraction.m_a(view, shapeBounds, true, false);
                    }
                    return true;
                case NoHit:
                case OtherHit:
                    // int.MinValue means nothing is hovered; the repaint happens only when that
                    // changes.
                    if (slicer.HoveredIndex != int.MinValue)
                    {
                        slicer.HoveredIndex = int.MinValue;
                        ShapeInteraction.m_a(view, shapeBounds, true, false);
                    }
                    return true;
            }
        }
        // Hit codes outside the switch also reach this point and return false.
        return false;
    }
    /// <summary>
    /// If the release matches the hovered button, MultiSelect is toggled, or a clear-filter command
    /// runs through the undo manager when state exists, and true is returned without detaching the
    /// state. Otherwise an active state is detached, m_d is called and the slicer repainted; either
    /// way the result is true.
    /// </summary>
    private protected override bool TryMouseUp(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Slicers.Slicer slicer, GrapeCity.Drawing.Rectangle bounds, ref GrapeCity.Spreadsheet.Drawing.HitTestInfo hitInfo, MouseEventArgs e)
    {
        SlicerState state = (SlicerState)slicer.Data;
        if (slicer.HoveredIndex == hitInfo.HitTest)
        {
            if (slicer.HoveredIndex == MultiSelectButtonHit || slicer.HoveredIndex == ClearFilterButtonHit)
            {
                if (slicer.HoveredIndex == MultiSelectButtonHit)
                {
                    slicer.MultiSelect = !slicer.MultiSelect;
                }
                else if (state != null)
                {
                    SlicerActionsCommand command = new SlicerActionsCommand(slicer, SlicerActionsCommand.Actions.ClearFilter);
                    view.UndoManager.Execute(command);
                }
                return true;
            }
        }

        if (state != null && state._b)
        {
            view.DetachOwner(state);
            state.m_d();
            var drawing = slicer.Parent.WorksheetDrawing;
            bool displayFormulas = drawing.Worksheet.View.DisplayFormulas;
            Rectangle shapeBounds = drawing.GetRectangleFromAnchorPoints(null, slicer.Parent, displayFormulas, true, 1);
            if (view.IsRightToLeft() && slicer.Root is GroupShape)
            {
                Rectangle rootBounds = drawing.GetRectangleFromAnchorPoints(null, slicer.Root, displayFormulas, true, 1);
                shapeBounds.X = rootBounds.Width - (shapeBounds.X - rootBounds.X) - shapeBounds.Width + rootBounds.X;
            }
            ShapeInteraction.m_a(view, shapeBounds, true, false);
        }
        return true;
    }

    /// <summary>
    /// Hover is set in TryMouseMove; this only reports success.
    /// </summary>
    private protected override bool TrySetHover(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Slicers.Slicer slicer, GrapeCity.Drawing.Rectangle bounds, ref GrapeCity.Spreadsheet.Drawing.HitTestInfo hitInfo)
    {
        return true;
    }

    /// <summary>
    /// Clears the hover sentinel and repaints only when something was hovered; always returns true.
    /// </summary>
    private protected override bool TryClearHover(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Slicers.Slicer slicer, GrapeCity.Drawing.Rectangle bounds)
    {
        if (slicer.HoveredIndex != int.MinValue)
        {
            slicer.HoveredIndex = int.MinValue;
            var drawing = slicer.Parent.WorksheetDrawing;
            bool displayFormulas = drawing.Worksheet.View.DisplayFormulas;
            Rectangle shapeBounds = drawing.GetRectangleFromAnchorPoints(null, slicer.Parent, displayFormulas, true, 1);
            if (view.IsRightToLeft() && slicer.Root is GroupShape)
            {
                Rectangle rootBounds = drawing.GetRectangleFromAnchorPoints(null, slicer.Root, displayFormulas, true, 1);
                shapeBounds.X = rootBounds.Width - (shapeBounds.X - rootBounds.X) - shapeBounds.Width + rootBounds.X;
            }
            ShapeInteraction.m_a(view, shapeBounds, true, false);
        }
        return true;
    }

    /// <summary>
    /// Always returns false; no slicer or view state is changed here.
    /// </summary>
    private protected override bool TryRelease(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Slicers.Slicer slicer)
    {
        return false;
    }

    private HitMode mode;

    /// <summary>
    /// Built once with the internal constructor, which sets mode.
    /// </summary>
    internal static SlicerHitHandler Instance = new SlicerHitHandler();
}
