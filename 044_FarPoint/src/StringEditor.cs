/*
 * Edits a value as text in a modal RegularExpressionEditorForm, shown through the designer's
 * editor service.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;


internal class StringEditor : UITypeEditor
{

    public StringEditor()
        : base()
    {
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.Modal;
    }
   
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // Without a provider or an editor service, no dialog appears and the value comes back
        // untouched.
        if (provider != null && (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)) != null)
        {
            using (RegularExpressionEditorForm control = new RegularExpressionEditorForm(provider))
            {
                // Convert.ToString turns null into an empty string and other values into their
                // text form.
                control.Expression = Convert.ToString(value);

                IWindowsFormsEditorService ws = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                DialogResult result = DialogResult.Cancel;
                if (ws != null)
                {
                    result = ws.ShowDialog((System.Windows.Forms.Form)control);
                }
                else
                {
                    result = control.ShowDialog();
                }

                // Any result other than OK leaves value as passed in; on OK the form's Expression
                // replaces it.
                if (result == DialogResult.OK)
                {
                    value = control.Expression;
                }
            }
        }

        return value;
    }
}
