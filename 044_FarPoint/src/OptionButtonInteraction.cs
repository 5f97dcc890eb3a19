/*
 * Checks a radio-style form control on a completed click, then hands over to the base mouse-up
 * handling.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

internal class OptionButtonInteraction : ControlInteraction<OptionButton>
{
    internal static OptionButtonInteraction Instance = new OptionButtonInteraction();

    private OptionButtonInteraction()
    {
    }

    private protected override bool TryMouseUp(SpreadView view, OptionButton ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo, MouseEventArgs e)
    {
        // This must run before base.TryMouseUp, which clears IsPressed. A disabled control is
        // never checked.
        if (ctrl.Enabled)
        {
            HitState state = GetOrCreateState(ctrl);
            if (state.IsPressed)
            {
                ((IOptionButton)ctrl).Checked = true;
            }
        }

        return base.TryMouseUp(view, ctrl, drawBounds, ref hitInfo, e);
    }
}
