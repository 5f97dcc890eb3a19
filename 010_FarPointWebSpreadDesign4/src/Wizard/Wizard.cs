/*
 * Builds a six-step quick start wizard over a spread and its designer, then runs it from the given
 * step. Before running, the spread is saved to a memory stream, and its data source, data source
 * ID and data member are captured. When Run returns false, the saved copy is reopened, the
 * wizard's properties are applied, and each captured binding value that is not null is set back.
 * AttachSpread and RunQuickStartWizard follow the same path, and only the static one returns Run's
 * result.
 */
using System;
using System.IO;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread.Design4.Wizard
{
	internal class Wizard
	{
		public void AttachSpread(SpreadDesigner designer, RalraNo spread, int step)
		{
			WizardData data = new WizardData();
			data.Name = "Quick start wizard";
			data.ActiveStepIndex = -1;
			// The order of these Add calls sets each step's position in Steps.
			data.Steps.Add( new FpDataSourceConfig() );

			data.Steps.Add( new FpColumnConfig() );

			data.Steps.Add( new FpOperationModeConfig() );

			data.Steps.Add( new FpBarsConfig() );

			data.Steps.Add( new FpAjaxConfig() );
			
			data.Steps.Add( new FpSkinConfig() );


			data.Spread = spread;
			data.SpreadDesigner = designer;

			QuickStartWizard wizard = new QuickStartWizard();
			wizard.View = new WizardView();
			wizard.Data = data;
			Object dataSource = spread.DataSource;
			string dataSourceID = spread.DataSourceID;
			string dataMember = spread.DataMember;
			MemoryStream ms = new MemoryStream();
			spread.Save(ms, false);
			bool retValue = wizard.Run(step);
			if (retValue == false)
			{
				// Save leaves the stream positioned at its end, so it is rewound before Open reads
				// the snapshot.
				ms.Seek(0, SeekOrigin.Begin);
				spread.Open(ms);
				// Called after Open, so the wizard's properties are set on the reloaded spread.
				wizard.ApplyPropstoSpread();
				ms.Close();
				ms.Dispose();
				if (dataSource != null)
					spread.DataSource = dataSource;
				if (dataSourceID != null)
				{
					spread.DataSourceID = dataSourceID;
				}
				if (dataMember != null)
				{
					spread.DataMember = dataMember;
				}
			}

		}

		/// <summary>
		/// Runs the wizard
		/// </summary>
		public static bool RunQuickStartWizard(SpreadDesigner designer, RalraNo spread, int step)
		{

			#region Setup Wizard Data
			WizardData data = new WizardData();
			data.Name = "Quick start wizard";
			data.ActiveStepIndex = -1;
			data.Steps.Add( new FpDataSourceConfig() );



			data.Steps.Add( new FpColumnConfig() );



			data.Steps.Add( new FpOperationModeConfig() );



			data.Steps.Add( new FpBarsConfig() );


			data.Steps.Add( new FpAjaxConfig() );


			data.Steps.Add( new FpSkinConfig() );


			data.Spread = spread;
			data.SpreadDesigner = designer;
			#endregion



			QuickStartWizard wizard = new QuickStartWizard();
			wizard.View = new WizardView();
			wizard.Data = data;
			Object dataSource = spread.DataSource;
			string dataSourceID = spread.DataSourceID;
			string dataMember = spread.DataMember;


			//save the spread to ms
			MemoryStream ms = new MemoryStream();
			spread.Save(ms, false);
			//run the wizard
			bool retValue = wizard.Run(step);
			if (retValue == false)
			{
				ms.Seek(0, SeekOrigin.Begin);
				spread.Open(ms);
				wizard.ApplyPropstoSpread();
				ms.Close();
				ms.Dispose();
				// These values were captured before Run, and a null one is not reassigned.
				if (dataSource != null)
					spread.DataSource = dataSource;
				if (dataSourceID != null)
				{
					spread.DataSourceID = dataSourceID;
				}
				if (dataMember != null)
				{
					spread.DataMember = dataMember;
				}
			}

			return retValue;
		}
}
}
