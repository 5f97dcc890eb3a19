/*
 * Sets up a wizard over a RalraNo spread, takes a snapshot of the spread, shows the wizard and
 * rolls the spread back unless the wizard ends with OK. AttachSpread fills a WizardData with pages
 * and gives it, with a SpreadWizardContext, to a WizardController. It then records each sheet's
 * DataSource, DataMember and RowCount, the chart context menus, and a serialized copy of the
 * spread. Both display paths restore the same way: reopen the copy, reapply the per-sheet values,
 * restore the menus and notify the designer.
 */
using System;
using System.ComponentModel.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design.Wizard;
using System.Windows.Forms;
using System.IO;
using System.Windows.Forms.Design;
using System.Collections;

namespace FarPoint.Win.Spread.Design.Wizard
{
	/// <summary>
	/// Runs the configuration wizard for a spread and restores the spread when the wizard is cancelled.
	/// </summary>
	public class Wizard
	{
		#region Member
		/// <summary>
		/// Filled by SaveChartContextMenus through ref and read back on restore; kept as fields so
		/// the dialog callback can still reach them.
		/// </summary>
		System.Collections.Generic.Dictionary<string, System.Windows.Forms.ContextMenuStrip> _ctMenusCol;
		System.Collections.Generic.Dictionary<string, string> _tags;
		#endregion
		#region methods
		/// <summary>
		/// Attach current spread to the wizard object.
		/// </summary>
		/// <param name="spread">Spread to attach</param>
		/// <param name="stepIndex">Number of step that will be used as 1'st one (begin with 0). If unknown use -1.</param>
		public void AttachSpread(RalraNo spread,int stepIndex, ICustomUIService uIUtility = null)
		{
			RalraNo currentSpreadForWizard = spread;
			MemoryStream stm=null;
			ArrayList lst=null;
			ArrayList lstCols=null;
			SheetView st=null;
			int[] lstRows=null;

			WizardData isd = new WizardData();
			if (common.rm == null)
				common.LoadResourceManagerForStrings();
			isd.Name = common.rm.GetString("Wizard_Name");
			// -1 means no page is shown yet, so the first GoToStep has nothing to hide and simply
			// shows the requested page.
			isd.ActiveStepIndex = -1;
			// A non-worksheet gets only the scroll bar/tab strip and skin pages, while a worksheet
			// gets seven pages; the order added fixes what each stepIndex value selects.
			bool isWorksheet = currentSpreadForWizard.ActiveSheet.AsWorksheet() != null;
			if (isWorksheet)
			{
				isd.Steps.Add(new DataSourceConfig());
				isd.Steps.Add(new ColumnConfig());
				isd.Steps.Add(new HeaderFooterConfig());
				isd.Steps.Add(new GroupBarTitleBarConfig());
			}
			isd.Steps.Add(new ScrollBarTabStripPage());
			if (isWorksheet)
			{
				isd.Steps.Add(new OperationModePage());
			}
			isd.Steps.Add(new SpreadSkinPage());
			isd.AttachedSpread = currentSpreadForWizard;
			WizardController spreadCtrl = new WizardController();
			SpreadWizardContext swc = new SpreadWizardContext(currentSpreadForWizard);
			spreadCtrl.Dialog = swc;
			spreadCtrl.Data = isd;
			
			// i counts sheets so the three snapshot lists line up by sheet position; restore walks
			// Sheets in the same order and reads the same index.
			int i=0;
			lst=new ArrayList();
			lstCols=new ArrayList();
			lstRows=new int[currentSpreadForWizard.Sheets.Count + 1];
			st=null;
			foreach (SheetView s in currentSpreadForWizard.Sheets)
			{
				st = s;
				lst.Add(st.DataSource);
				lstCols.Add(st.DataMember);
				lstRows[i++] = st.RowCount;
			}

			common.SaveChartContextMenus(currentSpreadForWizard, ref _ctMenusCol, ref _tags);

			stm = new MemoryStream();
		   
			// Rollback copy; the stream is rewound and read by Open only when the result is not
			// OK.
			currentSpreadForWizard.Save(stm, false);

			if (uIUtility != null)
			{
				// The custom UI service only displays the dialog, so the pages must be added and
				// the first step shown here; ShowWizard does this itself in the other branch.
				spreadCtrl.PrepareSteps(stepIndex);
				uIUtility.ShowDialog(swc, currentSpreadForWizard,(Form form) => {
					// Cancel or any other non-OK result rolls back; OK keeps what the pages
					// changed.
					if (form.DialogResult != System.Windows.Forms.DialogResult.OK)
					{
						stm.Seek(0, SeekOrigin.Begin);
						common.ResetChartContextMenus(currentSpreadForWizard);
						DesignerTransaction transaction = null;
						IDesignerHost host = null;
						if (currentSpreadForWizard.Site != null)
						{
							host = (IDesignerHost)currentSpreadForWizard.Site.GetService(typeof(IDesignerHost));
						}

						// With a designer host, the reopen runs inside a transaction. If Open
						// throws, the transaction is cancelled, the exception is not rethrown, and
						// the per-sheet values below are still reapplied.
						try
						{
							if (host != null)
							{
								transaction = host.CreateTransaction("wizardRestorSpread");
							}

							currentSpreadForWizard.Open(stm);
							if (transaction != null)
							{
								transaction.Commit();
							}
						}
						catch (Exception)
						{
							if (transaction != null)
							{
								transaction.Cancel();
							}
						}
						stm.Close();
						stm.Dispose();
						// Values are reapplied after Open by position, so sheet i gets back what
						// sheet i had before the wizard.
						if (lst.Count > 0)
						{
							i = 0;
							foreach (SheetView s in currentSpreadForWizard.Sheets)
							{
								st = s;
								st.DataSource = lst[i];
								++i;
							}
						}
						if (lstCols.Count > 0)
						{
							i = 0;
							foreach (SheetView s in currentSpreadForWizard.Sheets)
							{
								st = s;
								string dat = Convert.ToString(lstCols[i]);
								// DataMember is written only when the saved or the current value
								// is non-empty. For example, a saved null (converted to "") with a
								// current "Orders" sets it to "", while two empty values leave it
								// untouched.
								if ((!string.IsNullOrEmpty(dat))
									|| (!string.IsNullOrEmpty(st.DataMember)))
								{
									st.DataMember = Convert.ToString(dat);
								}
								++i;
							}
						}
						i = 0;
						foreach (SheetView s in currentSpreadForWizard.Sheets)
						{
							st = s;
							st.RowCount = lstRows[i];
							++i;
						}
						common.RestoreChartContextMenus(currentSpreadForWizard, _ctMenusCol, _tags);
						// Tells the change service and the designer action UI about the rollback.
						spreadCtrl.NotifyComponentChanged();
						spreadCtrl.RefreshDesignerActions();
					}
				});
			}
			else
			{
				// ShowWizard returns false on cancel and also when no dialog is set; the rollback
				// here repeats the callback's steps.
				if (!spreadCtrl.ShowWizard(stepIndex))
				{
					stm.Seek(0, SeekOrigin.Begin);
					common.ResetChartContextMenus(currentSpreadForWizard);
					DesignerTransaction transaction = null;
					IDesignerHost host = null;
					if (currentSpreadForWizard.Site != null)
					{
						host = (IDesignerHost)currentSpreadForWizard.Site.GetService(typeof(IDesignerHost));
					}

					try
					{
						if (host != null)
						{
							transaction = host.CreateTransaction("wizardRestorSpread");
						}

						currentSpreadForWizard.Open(stm);
						if (transaction != null)
						{
							transaction.Commit();
						}
					}
					catch (Exception)
					{
						if (transaction != null)
						{
							transaction.Cancel();
						}
					}
					stm.Close();
					stm.Dispose();
					if (lst.Count > 0)
					{
						i = 0;
						foreach (SheetView s in currentSpreadForWizard.Sheets)
						{
							st = s;
							st.DataSource = lst[i];
							++i;
						}
					}
					if (lstCols.Count > 0)
					{
						i = 0;
						foreach (SheetView s in currentSpreadForWizard.Sheets)
						{
							st = s;
							string dat = Convert.ToString(lstCols[i]);
							if ((!string.IsNullOrEmpty(dat))
								|| (!string.IsNullOrEmpty(st.DataMember)))
							{
								st.DataMember = Convert.ToString(dat);
							}
							++i;
						}
					}
					i = 0;
					foreach (SheetView s in currentSpreadForWizard.Sheets)
					{
						st = s;
						st.RowCount = lstRows[i];
						++i;
					}

					common.RestoreChartContextMenus(currentSpreadForWizard, _ctMenusCol, _tags);
					spreadCtrl.NotifyComponentChanged();
					spreadCtrl.RefreshDesignerActions();
				}
			}
		}
		#endregion
	}
}
