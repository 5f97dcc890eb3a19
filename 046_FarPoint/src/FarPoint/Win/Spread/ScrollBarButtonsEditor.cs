/*
 * Gives the scroll bar button collection property a modal designer editor. EditValue reads the
 * current collection, shows it in ScrollBarButtonsEditorForm and returns the edited buttons on OK,
 * or the incoming value otherwise.
 */
using System;
using System.ComponentModel;   
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread
{
    internal class ScrollBarButtonsEditor : UITypeEditor
    {
        /// <summary>
        /// Reassigned from the provider on each EditValue call.
        /// </summary>
        IWindowsFormsEditorService wfes;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Check for a valid context and check for an Instance.
            if(context != null && context.Instance != null && provider != null)
            {
                wfes =
                    (IWindowsFormsEditorService)
                    provider.GetService(typeof(IWindowsFormsEditorService));

                if(wfes != null)
                {
                    // Reads the live collection from the instance through the property descriptor
                    // rather than from the value argument.
                    FpScrollBarButtonCollection sbbc = (FpScrollBarButtonCollection)context.PropertyDescriptor.GetValue(context.Instance);
                    ScrollBarButtonsEditorForm bb = new ScrollBarButtonsEditorForm(sbbc);
                    if(wfes.ShowDialog(bb) == DialogResult.OK)
                    {
                        if( bb.EditedButtons != null )
                        {
                            return bb.EditedButtons;
                        }
                    }
                }
            }

            // A missing context, instance, provider or editor service, a non-OK result or null
            // EditedButtons all return the value unchanged.
            return value;
        }

        /// <summary>
        /// Modal when an instance is present; otherwise it defers to the base style.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Check for an Instance, and return the correct value.
            if(context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
 
            return base.GetEditStyle(context);
        }
    }
}
