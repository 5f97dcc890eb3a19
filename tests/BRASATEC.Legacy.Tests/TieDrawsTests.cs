using System.IO;
using System.Reflection;
using System.Windows.Forms;

using BRASATEC.Forms.CBC;
using BRASATEC.Forms.Controls;
using CbcToolsExample;
using Xunit;

namespace BRASATEC.Legacy.Tests
{
    public class TieDrawsTests
    {
        [Fact]
        public void TieDrawsTiesDrawsToTheProjectConstraintsAndReports()
        {
            using (StudyFiles files = new StudyFiles())
            {
                // Brand (3 part worths), Price (linear, 1), Speed (Slow, Fast). The example project
                // wants Fast over Slow and Price below zero.
                string strHbu = files.Write("study.hbu", "3 0 1 1", "3 1 2", "0 0 0", "0", "0",
                    "101 1 0.9 120 0", "6 0.4 0.15 -0.55 -0.1 -0.05 0.05",
                    "102 1 0.8 100 0", "6 0.1 0.1 -0.2 -0.5 -0.3 0.3");
                // 101 has two draws and 102 has one, of 6 values each: 3 × 6 = 18 values, the
                // total in the report.
                string strDra = files.Write("study.dra",
                    "101 2 6", "0.5 0.1 -0.6 -0.2 0.4 -0.4", "0.3 0.2 -0.5 0.2 -0.1 0.1",
                    "102 1 6", "0.1 0.1 -0.2 -0.5 -0.3 0.3");

                string strReport = null;
                using (TieDrawsForm form = (TieDrawsForm)ExampleForm.CreateDialog("TieDraws"))
                {
                    form.ReportToUser += r => strReport = r;
                    form.Show();
                    Dialogs.Find<FileBrowser>(form, "browserHbu").FileName = strHbu;
                    Dialogs.Find<FileBrowser>(form, "browserDra").FileName = strDra;
                    Dialogs.ClickBegin(form);
                }

                Assert.NotNull(strReport);
                // 3 of those 18 values are tied under the project's constraints.
                Assert.Contains("Values tied:      3 of 18", strReport);
                string[] means = File.ReadAllLines(Path.Combine(files.Folder, "study_tiedmeans.csv"));
                // The row for 101 matches its point estimates in the .hbu file, to five decimals.
                Assert.Equal("101,0.40000,0.15000,-0.55000,-0.10000,-0.05000,0.05000", means[1]);
                Assert.Contains(means[1], strReport);
            }
        }

        [Fact]
        public void F1ReleasedOnTheTieDrawsFormAsksForOnlineHelp()
        {
            using (TieDrawsForm form = (TieDrawsForm)ExampleForm.CreateDialog("TieDraws"))
            {
                bool asked = false;
                form.OnlineHelpRequested += (sender, e) => asked = true;
                var args = new KeyEventArgs(Keys.F1);
                // OnKeyUp is protected, so reflection raises the key-up without a real keystroke.
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { args });
                // The form must both raise the help request and mark the key handled.
                Assert.True(asked && args.Handled);
            }
        }
    }
}
