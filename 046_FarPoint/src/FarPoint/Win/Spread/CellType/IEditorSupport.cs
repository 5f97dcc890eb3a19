using System;
using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor control that tells the sheet view about focus, input errors and its sub-editor.
    /// </summary>
    public interface IEditorSupport
    {
        /// <summary>Occurs when the editor received the focus.</summary>
        event EventHandler AfterFocus;
        /// <summary>Occurs when the user typed something the editor refuses.</summary>
        event FarPoint.Win.SuperEdit.UserErrorEventHandler UserError;
        /// <summary>Occurs when the sub-editor is about to open; a handler may cancel it.</summary>
        event GeneralEditor.SubEditorCancelEventHandler SubEditorOpening;
        /// <summary>Occurs when the sub-editor closed.</summary>
        event EventHandler SubEditorClosed;
        /// <summary>Gets the sub-editor of the editor, or null.</summary>
        ISubEditor SubEditor { get; }
        int SelectionStart { get; set; }
        int SelectionLength { get; set; }
        /// <summary>Gets whether a mouse click at the point (screen coordinates) is to be sent on to the editor.</summary>
        bool ShouldResentMouseEvent(Point ptMouseAbsoluteLocation);
    }
}
