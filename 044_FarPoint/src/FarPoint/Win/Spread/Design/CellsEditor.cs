/*
 * For a SheetView, shows CellsEditorForm modally inside a designer transaction, bracketed by
 * change notifications on the sheet. The form's Applying and Applied events send further change
 * notifications, aimed at the owning spread when one was found and otherwise at the sheet. Applied
 * also sets a flag so that the transaction is committed even if the dialog is later cancelled.
 * After the dialog closes, the sheet reloads expressions and refreshes charts. The value passed in
 * is always returned unchanged.
 */
using System;
using System.ComponentModel;       
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Opens the cells editor dialog for a sheet in the Windows Forms Designer.
    /// </summary>
    internal class CellsEditor : UITypeEditor
    {
        IWindowsFormsEditorService edSvc;
        IComponentChangeService ccs = null;
		SheetView sheet;
		RalraNo spread;
		/// <summary>
		/// Set only by OnApplied; nothing here sets it back to false, so it stays true for later
		/// edits through the same editor instance.
		/// </summary>
		bool applied = false;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
			if (context != null && context.Instance != null && provider != null)
			{
				IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
				ccs = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
				sheet = (SheetView)context.Instance;
				// With no containing views, spread keeps whatever it held before (null on first
				// use).
				if (sheet.ContainingViews.Length > 0)
				{
					spread = sheet.ContainingViews[0].Owner;
				}
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				DesignerTransaction trans = null;
				DialogResult result = DialogResult.Cancel;

				if (edSvc != null && context.Instance is SheetView ) {
					CellsEditorForm form = new CellsEditorForm(sheet);
                    form.Applying += OnApplying;
                    form.Applied += OnApplied;

					if (host != null)
					{
						trans = host.CreateTransaction("EditCells_" + sheet.Site.Name);
						if (ccs != null)
						{
							ccs.OnComponentChanging(sheet, null);
						}
					}

                    try {
					result = edSvc.ShowDialog(form);
                    } finally
                    {
						if (trans != null)
						{
							// The edit is rolled back only when the dialog was cancelled and Apply
							// never ran; OK, or Apply at any point, commits it.
							if (result.Equals(DialogResult.Cancel) && !applied)
							{
								trans.Cancel();
							}
							else
							{
								trans.Commit();
							}
						}
						if (ccs != null)
						{
							ccs.OnComponentChanged(sheet, null, null, null);
						}
						// These run even if ShowDialog throws, because they sit in the finally
						// block.
						sheet.LoadExpressionECF();
						sheet.UpdateChartOnLayoutChanged(-1, -1, -1, -1);
						// Detaching the handlers stops the form's events from calling back into
						// this editor.
						form.Applying -= this.OnApplying;
						form.Applied -= this.OnApplied;
                    }
				}
			}
            return value;
        }

        private void OnApplying(object sender, EventArgs e)
        {
			if (ccs != null)
			{
				if (spread != null)
				{
					ccs.OnComponentChanging(spread, null);
				}
				else
				{
					ccs.OnComponentChanging(sheet, null);
				}
			}
        }

        private void OnApplied(object sender, EventArgs e)
        {
			sheet.UpdateChartOnLayoutChanged(-1, -1, -1, -1);
            if (ccs != null)
            {            
				if (spread != null)
				{
					ccs.OnComponentChanged(spread, null, null, null);
				}
				else
				{
					ccs.OnComponentChanged(sheet, null, null, null);
				}
            }
			applied = true;
        }

        /// <summary>
        /// Inherited sheets get None, so no edit button is offered for them.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			if (context != null && context.Instance != null) {
				if (DesignUtilities.IsInherited(context.Instance)) {
					return UITypeEditorEditStyle.None;
				}
				else {
					return UITypeEditorEditStyle.Modal;
				}
			}
			return base.GetEditStyle(context);
        }
    }
}
