/*
 * Deactivates the spread control's active child control, if there is one, through the control
 * container of the given sheet.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        internal void DetachActiveChildControl(SheetView sheetView)
        {
            Control control = spreadControl.ActiveChildControl;
            // With no active child control, the method does nothing.
            if (control != null)
            {
                // The control is deactivated in its container.
                sheetView.ControlContainer.DeactivateChildControl(control);
            }
        }
    }
}
