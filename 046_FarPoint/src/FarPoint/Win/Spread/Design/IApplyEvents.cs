using System;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// A designer tool that applies its changes to the control in steps raises Applying before and
    /// Applied after each apply, so the design surface can wrap the changes in one undoable
    /// transaction.
    /// </summary>
    public interface IApplyEvents
    {
        event EventHandler Applying;

        event EventHandler Applied;
    }
}
