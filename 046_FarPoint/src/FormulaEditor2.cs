/*
 * Provides a modal property-grid editor for formula strings on cells, rows or columns. EditValue
 * finds the owning SheetView from the edited instance, reads the current formula through the
 * property descriptor and shows a FormulaEditorForm. Each Apply on that form reaches OnApplied,
 * which writes the formula back at once, refreshes the grid and marks the edit as modified.
 * EditValue returns the last applied text only when the dialog then closes with OK. The fields
 * carry this state from EditValue into OnApplied.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Design = System.Windows.Forms.Design;
using FarPoint.Win.Spread;

#pragma warning disable
internal class FormulaEditor2 : UITypeEditor
{
    /// <summary>
    /// Set by OnApplied; together with an OK result, it decides whether EditValue returns the
    /// applied text.
    /// </summary>
    private bool isModified;
    private Design.IWindowsFormsEditorService editorService;
    private string modifiedValue;
    private ITypeDescriptorContext editContext;

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // Without a context, an instance or a provider, the value comes back unchanged.
        if ((object)context != null && context.Instance != null && (object)provider != null)
        {
            editContext = context;

            // The sheet comes from the instance itself or, for arrays, from element 0 only. An
            // unrecognised type leaves sheet null and skips the dialog.
            SheetView sheet;
            if (context.Instance is Cell)
            {
                sheet = ((Cell)context.Instance).OwningSheetView;
            }
            else if (context.Instance is Cell[])
            {
                sheet = ((Cell[])context.Instance)[0].OwningSheetView;
            }
            else if (context.Instance is Row)
            {
                sheet = ((Row)context.Instance).OwnerSheet;
            }
            else if (context.Instance is Column)
            {
                sheet = ((Column)context.Instance).OwnerSheet;
            }
            else if (context.Instance is Array)
            {
                object o = ((Array)context.Instance).GetValue(0);
                if (o is Cell)
                {
                    sheet = ((Cell)o).OwningSheetView;
                }
                else if (o is Row)
                {
                    sheet = ((Row)o).OwnerSheet;
                }
                else if (o is Column)
                {
                    sheet = ((Column)o).OwnerSheet;
                }
                else
                {
                    sheet = null;
                }
            }
            else
            {
                sheet = null;
            }

            // A string value seeds the text, but the descriptor read below replaces it before the
            // form opens.
            if (value is string)
            {
                modifiedValue = (string)value;
            }

            editorService = (Design.IWindowsFormsEditorService)provider.GetService(typeof(Design.IWindowsFormsEditorService));
            if ((object)editorService != null && (object)sheet != null)
            {
                // Any failure reading the property is turned into an ArgumentException and caught,
                // so the original value is returned without opening the dialog.
                try
                {
                    try
                    {
                        modifiedValue = (string)context.PropertyDescriptor.GetValue(context.Instance);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    return value;
                }
                var frm = new FormulaEditorForm(sheet, modifiedValue);
                frm.skipSheetWrite = true;
                frm.Applied += new ApplyEventHandler(OnApplied);
                frm.SetFormulaText(modifiedValue);
                // When sheet.RalraNo's top-level control is a type from the
                // FarPoint.Win.Spread.Design namespace named "Designer", the dialog takes that
                // form's icon.
                if ((object)sheet.RalraNo != null && (object)sheet.RalraNo.TopLevelControl != null && sheet.RalraNo.TopLevelControl.GetType().FullName.StartsWith("FarPoint.Win.Spread.Design") && sheet.RalraNo.TopLevelControl.Name.Equals("Designer"))
                {
                    frm.Icon = ((System.Windows.Forms.Form)sheet.RalraNo.TopLevelControl).Icon;
                }
                // Only an OK that follows at least one Apply replaces the returned value.
                if (editorService.ShowDialog(frm) == System.Windows.Forms.DialogResult.OK && isModified)
                {
                    value = modifiedValue;
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Writes each applied formula to the property at once, then finds the grid through a reflected
    /// "OwnerGrid" property on the editor service. If that property is absent, nothing is
    /// refreshed, and any exception is swallowed so an Apply never breaks the dialog.
    /// </summary>
    private void OnApplied(object sender, ApplyEventArgs e)
    {
        isModified = true;
        modifiedValue = e.Formula;

        if ((object)editContext != null)
        {
            try
            {
                editContext.PropertyDescriptor.SetValue(editContext.Instance, modifiedValue);
                if ((object)editorService != null)
                {
                    var pi = editorService.GetType().GetProperty("OwnerGrid");
                    if (pi != null)
                    {
                        var pg = pi.GetValue(editorService, null) as System.Windows.Forms.PropertyGrid;
                        if ((object)pg != null)
                        {
                            pg.Refresh();
                        }
                    }
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Modal only when an instance is being edited; otherwise the base style applies.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        if ((object)context != null && context.Instance != null)
        {
            return UITypeEditorEditStyle.Modal;
        }

        return base.GetEditStyle(context);
    }
}
