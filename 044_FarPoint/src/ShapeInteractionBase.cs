/*
 * Abstract base for per-control interaction handlers. It declares the press, move, release and
 * hover hooks, and keeps each control's HitState in its Data property, created on first use
 * through the overridable CreateState.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.ViewModel;
using Control = GrapeCity.Spreadsheet.FormControls.Control;

internal abstract class ShapeInteractionBase<TControl> : ShapeInteraction where TControl : DrawingObject
{
    /// <summary>
    /// Override point so subclasses can store a richer state type in Data.
    /// </summary>
    private protected virtual HitState CreateState()
    {
        return new HitState();
    }

    private protected HitState GetOrCreateState(Control ctrl)
    {
        // Data must be null or a HitState, or this cast throws InvalidCastException. When Data is
        // null, a new state is created and stored, so later calls share the same object until Data
        // is cleared.
        HitState result = (HitState)ctrl.Data;
        if (result == null)
        {
            ctrl.Data = result = CreateState();
        }

        return result;
    }

    private protected abstract bool TryRelease(SpreadView view, TControl ctrl);

    private protected abstract bool TryMouseDown(SpreadView view, TControl ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo, MouseEventArgs e);

    private protected abstract bool TryMouseUp(SpreadView view, TControl ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo, MouseEventArgs e);

    private protected abstract bool TryMouseMove(SpreadView view, TControl ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo, MouseEventArgs e);

    private protected abstract bool TrySetHover(SpreadView view, TControl ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo);

    private protected abstract bool TryClearHover(SpreadView view, TControl ctrl, Rectangle drawBounds);
}
