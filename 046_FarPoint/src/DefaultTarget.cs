using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using ScrollBar = GrapeCity.Spreadsheet.FormControls.ScrollBar;

/// <summary>
/// The mouse on a scroll bar form control: besides the common control handling, a press on the
/// enabled bar moves its value. The bar runs along its longer side; an arrow square at each end
/// steps by the small change, and a press on the track before or after the thumb pages by the
/// large change. The value stays within the bar's minimum and maximum and goes to its linked cell.
/// </summary>
internal sealed class DefaultTarget : ControlInteraction<ScrollBar>
{
    private DefaultTarget()
    {
    }

    /// <summary>The one handler the shape editor hands every scroll bar to.</summary>
    internal static readonly DefaultTarget Instance = new DefaultTarget();

    protected override bool HandleMouseDown(SpreadView view, ScrollBar drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        bool handled = base.HandleMouseDown(view, drawingObject, hitRect, ref hitResult, e);
        if (handled && (drawingObject.State & ControlState.Pressed) == ControlState.Pressed)
        {
            bool horizontal = hitRect.Width > hitRect.Height;
            double start = horizontal ? hitRect.X : hitRect.Y;
            double length = horizontal ? hitRect.Width : hitRect.Height;
            double arrow = Math.Min(horizontal ? hitRect.Height : hitRect.Width, length / 2);
            double position = (horizontal ? e.X : e.Y) - start;
            if (position < arrow)
            {
                drawingObject.Decrement();
            }
            else if (position >= length - arrow)
            {
                drawingObject.Increment();
            }
            else
            {
                // The thumb (an arrow square long) sits on the track in proportion to the value.
                int range = drawingObject.Max - drawingObject.Min;
                double track = length - 3 * arrow;
                double thumbStart = arrow + (range > 0 ? track * (drawingObject.Value - drawingObject.Min) / range : 0);
                if (position < thumbStart)
                {
                    drawingObject.Value -= drawingObject.LargeChange;
                }
                else if (position >= thumbStart + arrow)
                {
                    drawingObject.Value += drawingObject.LargeChange;
                }
            }
            InvalidateObjectPanes(view, hitRect, false);
        }
        return handled;
    }
}
