using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;

/// <summary>
/// The mouse on a slicer of the sheet: the shape editor hands the slicer's frame here. The
/// multi-select toggle and the clear-filter button of the header act on release over the button
/// they were pressed on; hovering an item or a button marks it (Slicer.HoveredIndex) and repaints
/// the slicer. 044 SlicerHitHandler is its older form (same hit codes).
/// </summary>
internal sealed class SlicerTarget : ViewInteractionBase
{
    private const int NoHit = 1;
    private const int OtherHit = 8;
    private const int ItemHit = 131073;
    private const int MultiSelectButtonHit = 131074;
    private const int ClearFilterButtonHit = 131075;

    private SlicerTarget()
    {
    }

    /// <summary>The one handler the shape editor hands every slicer to.</summary>
    internal static readonly SlicerTarget Instance = new SlicerTarget();

    /// <summary>The slicer a frame holds, with the frame; null for anything else.</summary>
    private static Slicer GetSlicer(DrawingObject hitDrawingObject, out GraphicFrame frame)
    {
        frame = hitDrawingObject as GraphicFrame;
        return frame != null ? frame.GraphicObject as Slicer : null;
    }

    /// <summary>Repaints the frame of the slicer in every pane showing it.</summary>
    private static void Repaint(SpreadView view, GraphicFrame frame)
    {
        WorksheetDrawing drawing = frame.WorksheetDrawing;
        Rectangle bounds = drawing.GetRectangleFromAnchorPoints(null, frame, drawing.Worksheet.View.DisplayFormulas, true, 1);
        InvalidateObjectPanes(view, bounds, true, false);
    }

    internal override bool HandleMouseDown(SpreadView view, SpreadCellPainter painter, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        GraphicFrame frame;
        Slicer slicer = GetSlicer(hitDrawingObject, out frame);
        if (slicer == null)
        {
            return false;
        }
        // A slicer locked by the sheet protection swallows the press.
        if (frame.Locked && !SpreadView.IsSheetUnlockedFor(frame.WorksheetDrawing.Worksheet, WorksheetLocks.Objects))
        {
            return true;
        }
        if ((e.Button & MouseButtons.Left) == 0)
        {
            // Other buttons are no slicer hit.
            hitResult.HitTest = NoHit;
            return false;
        }
        switch (hitResult.HitTest)
        {
            case OtherHit:
            case ItemHit:
            // Buttons act on release; the press is taken so the release can be matched.
            case MultiSelectButtonHit:
            case ClearFilterButtonHit:
                return true;
        }
        return false;
    }

    internal override bool HandleMouseUp(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        GraphicFrame frame;
        Slicer slicer = GetSlicer(hitDrawingObject, out frame);
        if (slicer == null || (e.Button & MouseButtons.Left) == 0)
        {
            return false;
        }
        // A button acts only when released over the button the pointer hovers.
        if (hitResult.HitTest == MultiSelectButtonHit && slicer.HoveredIndex == MultiSelectButtonHit)
        {
            slicer.MultiSelect = !slicer.MultiSelect;
        }
        else if (hitResult.HitTest == ClearFilterButtonHit && slicer.HoveredIndex == ClearFilterButtonHit)
        {
            slicer.SlicerCache.ClearAllFilters();
        }
        else
        {
            return hitResult.HitTest == ItemHit || hitResult.HitTest == OtherHit;
        }
        Repaint(view, frame);
        return true;
    }

    internal override bool HandleMouseMove(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.None && e.Button != MouseButtons.Left)
        {
            return false;
        }
        return this.SetHoverState(view, hitDrawingObject, hitRect, ref hitResult);
    }

    internal override bool SetHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult)
    {
        GraphicFrame frame;
        Slicer slicer = GetSlicer(hitDrawingObject, out frame);
        if (slicer == null)
        {
            return false;
        }
        int hovered;
        switch (hitResult.HitTest)
        {
            case ItemHit:
                hovered = hitResult.Value;
                break;
            // A button hover is kept as its hit code, which the release compares.
            case MultiSelectButtonHit:
            case ClearFilterButtonHit:
                hovered = hitResult.HitTest;
                break;
            default:
                return this.ClearHoverState(view, hitDrawingObject, hitRect);
        }
        // Repainted only when the hovered part changes.
        if (slicer.HoveredIndex != hovered)
        {
            slicer.HoveredIndex = hovered;
            Repaint(view, frame);
        }
        return true;
    }

    internal override bool ClearHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect)
    {
        GraphicFrame frame;
        Slicer slicer = GetSlicer(hitDrawingObject, out frame);
        if (slicer == null || slicer.HoveredIndex == -1)
        {
            return false;
        }
        slicer.HoveredIndex = -1;
        Repaint(view, frame);
        return true;
    }

    internal override bool ResetPressedState(SpreadView view, DrawingObject hitDrawingObject)
    {
        GraphicFrame frame;
        return GetSlicer(hitDrawingObject, out frame) != null;
    }
}
