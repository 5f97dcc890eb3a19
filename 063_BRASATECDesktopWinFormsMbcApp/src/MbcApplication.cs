using BRASATEC.Desktop.Data.Mbc.Project;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Desktop.WinForms.Application.Csv;

namespace BRASATEC.Desktop.WinForms.Mbc.App
{
	/// <summary>
	/// The choice-study program: a single-document application whose projects (.mbc) are made
	/// from a CSV choice data file and an optional demographics file, shown in the project view.
	/// </summary>
	public class MbcApplication : SdiApplication<MbcApplication, IMbcApplicationSettings, ApplicationSettings, ApplicationSettingsView, ProjectView>
	{
		public override string ApplicationName => "MBC";

		public override string ProjectFileFilter => MBCProject.ProjectFilter;

		protected override IWinFormsProjectWizard CreateProjectWizard()
		{
			return new CsvProjectWizard { Text = "New MBC Project", DefaultFolder = AppSettings.ProjectFolder };
		}
	}
}
