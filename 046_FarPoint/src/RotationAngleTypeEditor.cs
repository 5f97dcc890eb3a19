/*
 * Edits a rotation angle in a property grid drop-down. EditValue shows a TextRotationEditor built
 * from the current value and returns its Angle. The editor is kept in _editor so the next
 * GetEditStyle call can write the negated dial value to an EditBaseCellType and then drop it.
 */
using System.Drawing.Design;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread.CellType;

internal class RotationAngleTypeEditor : UITypeEditor
{
    private TextRotationEditor _editor;
    public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
    {
        // Runs only when an earlier EditValue left an editor behind, and _editor is cleared
        // afterwards, so the value is written back once.
        if (this._editor != null && context != null && context.Instance != null)
        {
            EditBaseCellType _temp = context.Instance as EditBaseCellType;
            if (_temp != null)
            {
                _temp.TextRotationAngle = -this._editor.RotationAngle.Value;
            }
            this._editor = null;
        }
        if (context != null && context.Instance != null)
        {
            return UITypeEditorEditStyle.DropDown;
        }
        return base.GetEditStyle(context);
    }
    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
    {
        IWindowsFormsEditorService _edSvc = null;

        // Check if we got a context parameter and if there is an Instance value.
        if (context != null && context.Instance != null && provider != null)
        {
            _edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        }

        // Verify we got a Windows Forms editor service.
        if (_edSvc != null)
        {
            this._editor = new TextRotationEditor(value, _edSvc);
            // DropDownControl blocks until the drop-down closes, so Angle is read after the user
            // finishes.
            _edSvc.DropDownControl(this._editor);
            value = this._editor.Angle;
        }

        return value;
    }
}
