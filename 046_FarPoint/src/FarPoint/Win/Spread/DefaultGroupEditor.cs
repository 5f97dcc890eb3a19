/*
 * Edits a SheetView's default group footer from the property grid. It opens the footer dialog
 * modally and wraps the whole edit in one designer transaction. EditValue stores the change
 * service and the sheet in fields so the dialog's Applying and Applied handlers can raise changing
 * and changed notifications around each apply. The transaction commits unless the dialog is
 * cancelled with no apply. The handlers are detached afterwards, and inherited components get no
 * editor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Opens the default group footer editor for a SheetView as a modal dialog inside one designer
    /// transaction, so the whole edit undoes as a unit (as the cells editor does for the cells).
    /// </summary>
    internal class DefaultGroupEditor : UITypeEditor
    {
        /// <summary>
        /// EditValue overwrites all three fields on each call. The handlers read them, and
        /// OnApplied sets applied, which the finally block checks.
        /// </summary>
        private bool applied;
        private IComponentChangeService ccs;
        private SheetView sheet;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || !(context.Instance is SheetView) || provider == null)
                return value;
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null)
                return value;
            IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
            ccs = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
            sheet = (SheetView)context.Instance;
            applied = false;
            DefaultGroupFooterEditorForm form = new DefaultGroupFooterEditorForm(sheet);
            form.Applying += OnApplying;
            form.Applied += OnApplied;
            DesignerTransaction t = null;
            if (host != null)
            {
                t = host.CreateTransaction("EditDefaultGroupFooter_" + (sheet.Site != null ? sheet.Site.Name : sheet.SheetName));
                // This changing notification pairs with the OnComponentChanged call in the finally
                // block.
                if (ccs != null) ccs.OnComponentChanging(sheet, null);
            }
            DialogResult r = DialogResult.Cancel;
            try
            {
                r = edSvc.ShowDialog(form);
            }
            finally
            {
                // Rolled back only when the dialog was cancelled and Apply was never used.
                if (t != null)
                {
                    // For example, if the user clicks Apply and then Cancel, applied is true, so
                    // the commit keeps the applied footer as one undo step.
                    if (r == DialogResult.Cancel && !applied)
                        t.Cancel();
                    else
                        t.Commit();
                }
                if (ccs != null) ccs.OnComponentChanged(sheet, null, null, null);
                form.Applying -= OnApplying;
                form.Applied -= OnApplied;
            }
            // Returns the sheet's current footer rather than the incoming value, so the grid shows
            // whatever the dialog left in place.
            return sheet.DefaultGroupFooter;
        }

        private void OnApplying(object sender, EventArgs e)
        {
            if (ccs != null) ccs.OnComponentChanging(sheet, null);
        }

        private void OnApplied(object sender, EventArgs e)
        {
            if (ccs != null) ccs.OnComponentChanged(sheet, null, null, null);
            applied = true;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Inherited components get style None, so no edit button appears; the rest open
            // modally.
            if (context != null && context.Instance != null)
                return DesignTimeHelper.IsInherited(context.Instance) ? UITypeEditorEditStyle.None : UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }
    }
}
