/*
 * Hands the spread control's active child control, if there is one, to the given sheet's control
 * container through its m_k call with false.
 */
using System;
using Drawing = System.Drawing;
using System.Drawing.Design;
using WinForms = System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;

using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, System.IDisposable, global::IFormulaContext
    {
        internal void DetachActiveChildControl(SheetView sheet)
        {
            System.Windows.Forms.Control control = this.spreadControl.ActiveChildControl;
            // With no active child control, the method returns without touching the sheet.
            if (control != null)
            {
                sheet.ControlContainer.m_k(control, false);
            }
        }
    }
}
