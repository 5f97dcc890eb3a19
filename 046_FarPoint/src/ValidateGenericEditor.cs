/*
 * Holds several design-time editors. ConditionalStyleItemEditor plugs a ConditionalStyleEditorForm
 * into the collection editor base. DelegatingTypeEditor forwards edit style, editing and painting
 * to the editor registered for the RequiredType of an IRequiredTypeHolder instance, and uses base
 * behavior when none is found. RequiredTypeEditor changes only that lookup. TextInputEditor shows
 * a regular-expression form and returns its text.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;

/// <summary>
/// Represents an editor for conditional style item collections.
/// </summary>
internal class ConditionalStyleItemEditor
    : CollectionEditorBase<ConditionalStyleItem>
{
    /// <summary>
    /// Create the ConditionalStyleEditorForm form
    /// </summary>
    /// <param name="context">ITypeDesriptorContext</param>
    /// <param name="provider">IServiceProvider</param>
    /// <param name="value">ConditionalStyleItem value</param>
    /// <returns>Created ConditionalStyleEditorForm</returns>
    protected override ICollectionHost<ConditionalStyleItem> CreateEditorContainer(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // Wrapping the provider lets the form resolve the designer's services through the
        // container.
        ServiceContainer container = new ServiceContainer(provider);
        return new ConditionalStyleEditorForm(container);
    }
}

internal class DelegatingTypeEditor
    : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        var uiEditor = ResolveEditor(context);
        if (uiEditor != null)
        {
            return uiEditor.GetEditStyle(context);
        }        
        return base.GetEditStyle(context);
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // Each member calls ResolveEditor on its own, so the lookup is repeated per call.
        var uiEditor = ResolveEditor(context);
        object editedValue;
        if (uiEditor != null)
        {
            try
            {
                // If the resolved editor throws on the current value, for example one of another
                // type, the edit is retried from null. A second exception propagates.
                editedValue = uiEditor.EditValue(context, provider, value);
            }
            catch
            {
                value = null;
                editedValue = uiEditor.EditValue(context, provider, value);
            }                               
        }
        else
        {
            return base.EditValue(context, provider, value);
        }
        return editedValue;
    }

    protected virtual UITypeEditor ResolveEditor(ITypeDescriptorContext context)
    {
        if (context == null)
        {
            return null;
        }                        
        var obj = context.Instance as IRequiredTypeHolder;            
        if (obj == null || obj.RequiredType == null)
        {
            return null;
        }
        // TypeDescriptor.GetEditor returns null when no editor is registered, and callers then
        // fall back to the base behavior.
        return TypeDescriptor.GetEditor(obj.RequiredType, typeof(System.Drawing.Design.UITypeEditor)) as System.Drawing.Design.UITypeEditor;
    }

    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
        var uiEditor = ResolveEditor(context);
        if (uiEditor != null)
        {
            return uiEditor.GetPaintValueSupported(context);
        } 
        return base.GetPaintValueSupported(context);
    }

    public override void PaintValue(PaintValueEventArgs e)
    {
        var uiEditor = ResolveEditor(e.Context);
        if (uiEditor != null)
        {
            // The base call runs after the delegated paint whether or not an editor was found.
            uiEditor.PaintValue(e);
        }         
        base.PaintValue(e);
    }
}

internal class RequiredTypeEditor
    : DelegatingTypeEditor
{
    protected override UITypeEditor ResolveEditor(ITypeDescriptorContext context)
    {
        if (context == null)
        {
            return null;
        }
        var obj = context.Instance as IRequiredTypeHolder;
        if (obj == null || obj.RequiredType == null)
        {
            // With no holder or no type, the string editor is used instead of falling back to the
            // base editor.
            return TypeDescriptor.GetEditor(typeof(string), typeof(System.Drawing.Design.UITypeEditor)) as System.Drawing.Design.UITypeEditor;
        }
        if (obj.RequiredType == typeof(DateTime))
        {
            // A required type of DateTime is edited with the editor registered for TimeSpan.
            return TypeDescriptor.GetEditor(typeof(TimeSpan), typeof(System.Drawing.Design.UITypeEditor)) as System.Drawing.Design.UITypeEditor;
        }
        return TypeDescriptor.GetEditor(obj.RequiredType, typeof(System.Drawing.Design.UITypeEditor)) as System.Drawing.Design.UITypeEditor;
    }
}

internal class TextInputEditor
    : UITypeEditor
{
    /// <summary>
    /// Edit style. 
    /// </summary>
    /// <param name="context">ITypeDesriptorContext</param>
    /// <returns>Mode type</returns>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    /// <summary>
    /// Edit value.
    /// </summary>
    /// <param name="context">ITypeDesriptorContext</param>
    /// <param name="provider">IServiceProvider</param>
    /// <param name="value">Current expression value</param>
    /// <returns>User editing value.</returns>
    public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
    {
        // With a null provider or no editor service, the value comes back unchanged.
        if (provider != null)
        {
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (editorService != null)
            {
                using (RegularExpressionEditorForm objectWebEditor = new RegularExpressionEditorForm(provider))
                {
                    // A null value starts as an empty expression, and other values start as their
                    // ToString text.
                    objectWebEditor.Expression = value == null ? string.Empty : value.ToString();
                    IWindowsFormsEditorService rui = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                    DialogResult rip = DialogResult.Cancel;

                    if (rui != null) rip = rui.ShowDialog(objectWebEditor);
                    else rip = objectWebEditor.ShowDialog();

                    // On OK the result is always the string from the form, whatever type came in;
                    // on any other result the original object is returned.
                    if (rip == System.Windows.Forms.DialogResult.OK)
                    {
                        value = objectWebEditor.Expression;
                    }
                }
            }
        }
        return (value);
    }
}
