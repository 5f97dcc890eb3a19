/*
 * Reports and sets whether a cell editor control holds unsaved edits, and loads an icon from an
 * assembly as a bitmap. Each method tests the editor against a chain of interfaces and control
 * types, and the first match decides the result. The get and set chains check those types in
 * different orders.
 */
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

internal static class EditorState
{
    public static bool IsEditorModified(Control editor, SpreadView view)
    {
        if (editor is IEditorHost host)
            return host.Modified;
        if (editor is IEditorModifiedStatusSupport statusSupport)
        {
            if (statusSupport.Modified)
                return true;
            // A status-support editor that reports no change still counts as modified while the
            // view's formula text box has focus.
            FormulaTextBox formulaTextBox = view.FormulaTextBox;
            if (formulaTextBox != null)
                return formulaTextBox.Focused;
            return false;
        }
        if (editor is IModifiedSupport modifiedSupport)
            return modifiedSupport.IsModified(editor);
        if (editor is TextBoxBase textBox)
            return textBox.Modified;
        if (editor is GeneralEditor generalEditor)
            return generalEditor.HasUnsavedChanges();
        // An editor that matches none of the checks above is treated as modified.
        return true;
    }
    public static void SetEditorModified(Control editor, bool modified)
    {
        if (editor is IEditorHost host)
            host.Modified = modified;
        else if (editor is TextBoxBase textBox)
            textBox.Modified = modified;
        else if (editor is GeneralEditor generalEditor)
            generalEditor.SetDirtyState(modified);
        else if (editor is IEditorModifiedStatusSupport2 statusSupport)
            statusSupport.SetModified(modified);
    }
    public static Bitmap LoadBitmapFromAssembly(System.Type type, string name, int size)
    {
        Icon icon = DPIUtils.GetIcon(type.Assembly, name, size);
        // ToBitmap creates a separate Bitmap, so the icon can be disposed once the conversion is
        // done.
        Bitmap result = icon.ToBitmap();
        icon.Dispose();
        return result;
    }
}
