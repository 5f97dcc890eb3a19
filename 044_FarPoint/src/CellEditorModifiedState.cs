/*
 * Reads and sets the modified flag of a cell editor control by testing which editor interface or
 * control type it has, and loads an assembly icon as a bitmap. In each method the first matching
 * check wins, so the order of the type tests decides which flag a multi-interface editor uses.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

internal static class CellEditorModifiedState {
    public static bool IsControlModified(Control editor, SpreadView spreadView) {
        var cellEditor = editor as ICellEditor;
        if (cellEditor != null)
            return cellEditor.Modified;

        // An editor reporting no changes still counts as modified while the spread view's formula
        // text box has focus.
        if (editor is IEditorModifiedStatusSupport) {
            if (((IEditorModifiedStatusSupport)editor).Modified)
                return true;
            FormulaTextBox formulaTextBox = spreadView.FormulaTextBox;
            return formulaTextBox != null && formulaTextBox.Focused;
        }
        if (editor is IModifiedSupport)
            return ((IModifiedSupport)editor).IsModified(editor);
        if (editor is TextBoxBase)
            return ((TextBoxBase)editor).Modified;
        if (editor is GeneralEditor) {
            return ((GeneralEditor)editor).HasPendingChanges();
        }
        // Any unrecognized control is treated as modified.
        return true;
    }

    /// <summary>
    /// Controls matching none of these checks are left unchanged.
    /// </summary>
    public static void SetControlModified(Control editor, bool isModified) {
        var cellEditor = editor as ICellEditor;
        if (cellEditor != null)
            cellEditor.Modified = isModified;
        else if (editor is TextBoxBase)
            ((TextBoxBase)editor).Modified = isModified;
        else if (editor is GeneralEditor)
            ((GeneralEditor)editor).SetDirty(isModified);
        else if (editor is IEditorModifiedStatusSupport2) {
            ((IEditorModifiedStatusSupport2)editor).SetModified(isModified);
        }
    }

    public static System.Drawing.Bitmap LoadIconBitmap(Type type, string imageFileName, int iconSize)
    {
        System.Drawing.Icon icon = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(type.Assembly, imageFileName, iconSize);
        // ToBitmap returns a separate bitmap, so the icon can be disposed and the caller owns the
        // result.
        System.Drawing.Bitmap bitmap = icon.ToBitmap();
        icon.Dispose();

        return bitmap;
    }
}
