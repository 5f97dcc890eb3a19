using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Edits the value of a cell through a control.
    /// </summary>
    public interface IEditor
    {
        /// <summary>
        /// Occurs when the editor asks the sheet to cancel editing.
        /// </summary>
        event EventHandler EditingCanceled;
        /// <summary>
        /// Occurs when the editor asks the sheet to stop editing.
        /// </summary>
        event EventHandler EditingStopped;
        /// <summary>
        /// Gets the control that edits the cell.
        /// </summary>
        Control GetEditorControl(Appearance appearance, float zoomFactor);
        /// <summary>
        /// Gets the value held by the editor.
        /// </summary>
        object GetEditorValue();
        /// <summary>
        /// Sets the value shown by the editor.
        /// </summary>
        void SetEditorValue(object value);
        /// <summary>
        /// Shows the sub-editor of the cell.
        /// </summary>
        void ShowSubEditor();
        /// <summary>
        /// Starts editing.
        /// </summary>
        void StartEditing(EventArgs e, bool selectAll, bool autoClipboard);
        /// <summary>
        /// Cancels editing.
        /// </summary>
        void CancelEditing();
        /// <summary>
        /// Stops editing; returns whether the editor can be deactivated.
        /// </summary>
        bool StopEditing();
        /// <summary>
        /// Gets whether the editor handles the key itself.
        /// </summary>
        bool IsReservedKey(KeyEventArgs e);
        /// <summary>
        /// Gets the object the editor reserves at the location, or null.
        /// </summary>
        object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor);
        /// <summary>
        /// Gets whether the value is valid for the editor.
        /// </summary>
        bool IsValid(object value);
        /// <summary>
        /// Gets the cursor shown over a reserved location.
        /// </summary>
        Cursor GetReservedCursor(object o);
        /// <summary>
        /// Gets the size the editor control needs.
        /// </summary>
        Size GetPreferredSize(Control editor);
    }
}
