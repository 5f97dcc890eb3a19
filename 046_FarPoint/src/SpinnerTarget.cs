using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

/// <summary>
/// The mouse on a spinner form control: besides the common control handling, a press on the
/// enabled spinner steps its value by its small change, up on the upper half (the right half of a
/// spinner wider than high) and down on the other half. The value stays within the spinner's
/// minimum and maximum and goes to its linked cell.
/// </summary>
internal sealed class SpinnerTarget : ControlInteraction<Spinner>
{
    private SpinnerTarget()
    {
    }

    /// <summary>The one handler the shape editor hands every spinner to.</summary>
    internal static readonly SpinnerTarget Instance = new SpinnerTarget();

    protected override bool HandleMouseDown(SpreadView view, Spinner drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        bool handled = base.HandleMouseDown(view, drawingObject, hitRect, ref hitResult, e);
        if (handled && (drawingObject.State & ControlState.Pressed) == ControlState.Pressed)
        {
            bool up = hitRect.Width > hitRect.Height
                ? e.X >= hitRect.X + hitRect.Width / 2
                : e.Y < hitRect.Y + hitRect.Height / 2;
            if (up)
            {
                drawingObject.Increment();
            }
            else
            {
                drawingObject.Decrement();
            }
            InvalidateObjectPanes(view, hitRect, false);
        }
        return handled;
    }
}
