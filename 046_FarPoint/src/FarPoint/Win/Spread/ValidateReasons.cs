/*
 * Bit flags that the property grid edits with ValidateReasonsEditor; CellValidating | EndEdit
 * equals 3.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread
{
    [Flags]
    [EditorAttribute(typeof(ValidateReasonsEditor), typeof(UITypeEditor))]
    public enum ValidateReasons
    {
        CellValidating = 0x0001,
        EndEdit = 0x0002,
        CancelEdit = 0x0004
    }
}
