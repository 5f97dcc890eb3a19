using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Tests.Support;
using BRASATEC.Desktop.WinForms.Application.Csv;
using BRASATEC.Desktop.WinForms.Mbc.App;
using Xunit;

namespace BRASATEC.Desktop.Tests
{
    /// <summary>
    /// The jobs of the program's windows: the main window with its project view, the data editor
    /// and the settings. Windows are made, so these run under xvfb-run -a.
    /// </summary>
    public class AppJobTests
    {
        [Fact]
        public void NewProjectFromTheWizardOpensInTheMainWindowAndClosesUnsaved()
        {
            using (var study = new Study())
            {
                var app = new MbcApplication();
                app.MainForm.Show();
                var wizard = new CsvProjectWizard { DataFile = study.DataFile, DemographicsFile = study.DemographicsFile };

                Assert.True(app.CreateProject(wizard));
                System.Windows.Forms.Application.DoEvents();

                Assert.Equal(Path.Combine(study.Folder, "choices.mbc"), app.ProjectView.ProjectFileName);
                Assert.StartsWith("choices.mbc *", app.MainForm.Text);
                Assert.True(app.ProjectView.Enabled);
                Assert.Equal(DialogResult.OK, app.ProjectView.Close(new NoToEverything()));
                Assert.False(File.Exists(app.ProjectView.ProjectFileName ?? Path.Combine(study.Folder, "choices.mbc")));
                app.MainForm.Dispose();
            }
        }

        [Fact]
        public void DataEditorLoadsTheChoiceFileUnderItsHeader()
        {
            using (var study = new Study())
            using (var editor = new CsvEditor())
            {
                Assert.True(editor.LoadFile(study.DataFile, CultureInfo.InvariantCulture, CancellationToken.None));

                var grid = editor.Controls.OfType<DataGridView>().Single();
                Assert.Equal(new[] { "ID", "Price", "Brand", "Buy" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
                Assert.Equal(6, grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            }
        }

        /// <summary>
        /// Answers No to every question (so nothing is saved).
        /// </summary>
        private class NoToEverything : IUserInteraction
        {
            public UserInteractionResult Present(string message, string caption, UserInteractionOption options, UserInteractionIcon icon, string helpTopic = null)
            {
                return options == UserInteractionOption.Ok ? UserInteractionResult.Ok : UserInteractionResult.No;
            }
        }
    }
}
