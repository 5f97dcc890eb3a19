using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;
using Xunit;

namespace AccountManager.Tests
{
    /// <summary>The settings each form keeps in the user's configuration file (window places, folders).</summary>
    [Collection("Ledger")]
    public class SettingsTests
    {
        public SettingsTests(LedgerFixture ledger)
        {
            Ui.AnswerMessages();
        }

        [Fact]
        public void AWindowPlaceIsKeptEvenBeforeTheSettingsFileExists()
        {
            // the file the forms keep their settings in, deleted as the main window's menu does
            var config = (Configuration)typeof(BaseForm).GetProperty("Config", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            File.Delete(config.FilePath);
            Ui.WhenOpen<frmInputBalance>(f =>
            {
                f.Location = new Point(37, 41);
                f.Close();
            });
            Ui.ShowDialog(new frmInputBalance());

            using (var form = new frmInputBalance())
            {
                form.SetForm();
                Assert.Equal(new Point(37, 41), form.Location);
            }
            Assert.True(File.Exists(config.FilePath));
        }

        [Fact]
        public void ASettingsDeletionRightAfterTheSaveThatMadeTheFileIsNoticed()
        {
            // the program's settings file (the test host's own configuration is another)
            string file = ((Configuration)typeof(BaseForm).GetProperty("Config", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).FilePath;
            File.Delete(file);
            Ui.WhenOpen<frmInputBalance>(f =>
            {
                f.Location = new Point(37, 41);
                f.Close();
            });
            Ui.ShowDialog(new frmInputBalance());
            // the main window's menu deletes the file the closing form has just made
            File.Delete(file);

            using (var form = new frmInputBalance())
            {
                form.SetForm();
                Assert.NotEqual(new Point(37, 41), form.Location);
            }
        }
    }
}
