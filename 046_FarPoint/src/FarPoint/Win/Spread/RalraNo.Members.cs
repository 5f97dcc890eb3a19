using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>The shortcut menu the cell editors of this control share (made by the first editor that needs one).</summary>
        internal WeakReference<ContextMenuStrip> EditorContextMenu;

        /// <summary>Set while a paste already keeps the accessible objects up to date; they are not notified again meanwhile.</summary>
        internal bool skipAccessibilityEventsDueToAlreadyBeingUpdated;

        /// <summary>Set while the sheets are taken out and put back; the tab strip keeps its tabs meanwhile.</summary>
        internal bool isSuspendReAddSheet;

        /// <summary>Set while the designer's code reads the control back (the CodeDomDeserializing property).</summary>
        private bool codeDomDeserializing;

        /// <summary>Set while the designer asks for the workbook data to be saved with the control's resources.</summary>
        private bool serializingWorkbookData;

        /// <summary>True when the control shows the sheet among its sheet tabs (the sheet is one of its sheets and visible).</summary>
        internal bool ContainsSheet(SheetView sheet)
        {
            return sheet != null && Sheets.Contains(sheet) && sheet.Visible;
        }

        /// <summary>The order of the rows changed (rows grouped or sorted by the model): the layouts are laid out again and repainted.</summary>
        internal void OnSortChanged()
        {
            ResetSpreadView();
            Invalidate();
        }

        /// <summary>The sheets of the control changed (moved, added, removed): the tab strip and the layouts are laid out again and repainted.</summary>
        internal void OnModelChanged()
        {
            ResetSpreadView();
            Invalidate();
        }

        /// <summary>Repaints the selection after the cells or the selection changed outside the view.</summary>
        internal void RefreshSelection()
        {
            if (spreadView != null)
                spreadView.Invalidate();
        }

        /// <summary>Tells accessibility clients that the cells of the control changed.</summary>
        internal void InvalidateAccessibilityObject()
        {
            if (!skipAccessibilityEventsDueToAlreadyBeingUpdated)
                AccessibilityNotifyClients(AccessibleEvents.Reorder, -1);
        }

        /// <summary>The control takes the default font of a workbook read from a file.</summary>
        internal void SetDefaultFont(Font font)
        {
            if (font != null)
                Font = font;
        }
    }
}
