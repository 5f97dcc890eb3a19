using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel.Design;
using System.Drawing.Text;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DesignTime;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Opens CellsEditorForm for a SheetView as a modal dialog inside one designer transaction, so
    /// the whole edit undoes as a unit.
    /// </summary>
    internal class CellsEditor : UITypeEditor
	{
		//This method displays the cells editor dialog.
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if(context != null && context.Instance != null && provider !=null)
			{									
				//Get the current instance of the designer host
				IDesignerHost host = (IDesignerHost) provider.GetService(typeof(IDesignerHost));
				ccs = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));

				sheet = (SheetView)context.Instance;
				if(sheet.ContainingViews.Length > 0)
				{
					spread = sheet.ContainingViews[0].Owner;
				}				

				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)); 
				DesignerTransaction t = null;
				DialogResult r = DialogResult.Cancel;
				if(edSvc != null && context.Instance is SheetView)
				{
					CellsEditorForm ceForm = new CellsEditorForm(sheet);
					ceForm.Applying += new EventHandler(OnApplying);
					ceForm.Applied += new EventHandler(OnApplied);
					if(host != null)
					{
						// The transaction name includes the sheet's site name, so the sheet must
						// be sited.
						t = host.CreateTransaction("EditCells_"+((SheetView)context.Instance).Site.Name);
						if(ccs != null) ccs.OnComponentChanging((SheetView)context.Instance, null);
					}
					try
					{
						r = edSvc.ShowDialog(ceForm);
					}
					finally
					{
						// Rolled back only when the dialog was cancelled and Apply was never used;
						// after an Apply, the changes made so far are committed.
						if(t != null)
						{
							if(r.Equals(DialogResult.Cancel) && !applied)
								t.Cancel();
							else
								t.Commit();
						}
						// Pairs with the OnComponentChanging raised above, and is raised whether
						// or not the dialog was accepted.
						if(ccs != null) ccs.OnComponentChanged((SheetView)context.Instance, null, null, null);
						sheet.LoadExpressionECF();//didn't flush the ECF with original case
						sheet.UpdateChartOnLayoutChanged(-1, -1, -1, -1);
						ceForm.Applying -= new EventHandler(OnApplying);
						ceForm.Applied -= new EventHandler(OnApplied);
					}
				} 
			}		
			return value;
		}

		/// <summary>
		/// Changes made through Apply are reported against the owning RalraNo when the sheet
		/// belongs to a view, and otherwise against the sheet. OnApplied uses the same target, so
		/// the changing and changed calls match.
		/// </summary>
		private void OnApplying(object sender, EventArgs e)
		{
			if(ccs != null)
			{
				if(spread != null) 
					ccs.OnComponentChanging(spread, null);
				else
                {
					ccs.OnComponentChanging(sheet, null);
                }

			}
		}

		private void OnApplied(object sender, EventArgs e)
		{
			sheet.UpdateChartOnLayoutChanged(-1, -1, -1, -1);
			if(ccs != null)
			{
				if(spread != null)
					ccs.OnComponentChanged(spread, null,null,null);
				else
					ccs.OnComponentChanged(sheet, null,null,null);
			}
			// Marks that changes were applied, so a later Cancel still commits the transaction.
			applied = true;
		}

		// This method return the style of this editor that should be called.
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if ( context != null && context.Instance != null )
			{
				// Inherited instances get no editor, so their cells cannot be edited here.
				if(DesignTimeHelper.IsInherited(context.Instance))
					return UITypeEditorEditStyle.None;
				else
					return UITypeEditorEditStyle.Modal;
			}
				return base.GetEditStyle(context);
		}
		private bool applied;
		private IWindowsFormsEditorService edSvc = null;
		private IComponentChangeService ccs;
		private SheetView sheet;
		private RalraNo spread;
	}
}
