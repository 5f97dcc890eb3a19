/*
 * A text cell type that tells formula handling whether the text now in its editor starts with an
 * equals sign.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread.CellType;

internal class FormulaTextCellType : TextCellType, IFormulaEditor
{
    #region IFormulaEditor
    bool IFormulaEditor.IsFormulaValue
    {
        get
        {
            if (this.editor != null)
            {
                object vOldValue = null;
                // An exception while reading the editor value is swallowed, so the answer is then
                // false, as it is when no editor exists.
                try
                {
                    vOldValue = GetEditorValue();
                }
                catch { }

                if (vOldValue is string && ((string)vOldValue).StartsWith("="))
                    return true;
            }

            return false;
        }
    }
    #endregion IFormulaEditor
}
