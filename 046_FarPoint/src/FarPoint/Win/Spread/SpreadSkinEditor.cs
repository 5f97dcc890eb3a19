/*
 * Shows the skin dialog as a modal property editor for properties whose owner is a SheetView or
 * RalraNo, and passes the edit through the designer's change notifications. The dialog is built
 * for the owning object. If the user confirms, the current property value is pushed back through
 * its property descriptor.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Modal editor that opens the skin dialog for an RalraNo or SheetView. It always returns the
	/// incoming value; a confirmed choice is committed through the property descriptor instead.
	/// </summary>
	internal class SpreadSkinEditor : UITypeEditor
	{
		/// <summary>
		/// Fetched from the provider on each EditValue call, and used to host the dialog.
		/// </summary>
		private IWindowsFormsEditorService editorService;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			object parent = null;
			if (context != null)
			{
				if (context.Instance is SheetView || context.Instance is RalraNo)
                {
                    parent = context.Instance;                    
                }
            }
            
            IComponentChangeService service = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
            if (service != null)
            {
                service.OnComponentChanging(parent, null);
            }
            
            if (parent != null && provider != null)
			{
                this.editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (this.editorService != null)
				{
                    SpreadSkinsForm form = (parent is RalraNo) ? new SpreadSkinsForm((RalraNo)parent) : new SpreadSkinsForm((SheetView)parent);
                    // The dialog opens only if context.OnComponentChanging() returns true.
                    // OnComponentChanged runs only when the dialog ends with OK.
                    if (context.OnComponentChanging() && (DialogResult.OK == this.editorService.ShowDialog(form)))
                    {
                        context.OnComponentChanged();
                        // The value is read before ResetValue so that the same object can be
                        // handed back to the descriptor's SetValue afterwards.
                        object valueobj = context.PropertyDescriptor.GetValue(context.Instance);
                        context.PropertyDescriptor.ResetValue(context.Instance);
                        context.PropertyDescriptor.SetValue(context.Instance, valueobj);
                    }
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Without a context instance, the base style applies, which for UITypeEditor is None,
			// so no editor button is shown.
			if (context != null && (context.Instance != null))
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}
}
