using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread.CellType
{
    // Taken from 044_FarPoint/src/FarPoint/Win/Spread/Enumerations.cs (which holds more types that 046 has in files of its own).
    /// <summary>
    /// Defines behavior when the cell get focused. It describes how cell editor
    /// get focused.
    /// </summary>
    public enum EditorFocusCursorPosition
    {
        /// <summary>
        /// Indicates let the parent to decide how the editor get focus.
        /// </summary>
        Inherit,
        /// <summary>
        /// Indicates focus to the location where mouse event occurred.
        /// </summary>
        MouseLocation,
        /// <summary>
        /// Indicates focus to the first input position.
        /// </summary>
        FirstInputPosition,
        /// <summary>
        /// Indicates focus at the end of the editor.
        /// </summary>
        End,
        /// <summary>
        /// Indicates focus to the whole editor content, just like call Editor.SelectAll the
        /// <see cref="SubEditorOpeningEventHandler"/>
        /// </summary>
        SelectAll
    }
}
