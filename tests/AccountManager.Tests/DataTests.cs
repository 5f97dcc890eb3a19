using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace AccountManager.Tests
{
    /// <summary>
    /// The ledger's data as a whole: backup and restore through the backup form as the main window opens it (exporting
    /// images or the list and resetting are done from the main window, which stops at the grid's licence refusal).
    /// </summary>
    [Collection("Ledger")]
    public class DataTests
    {
        private readonly LedgerFixture _ledger;

        public DataTests(LedgerFixture ledger)
        {
            _ledger = ledger;
            _ledger.ClearEntries();
            Ui.AnswerMessages();
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ledger-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void RestoreBringsBackTheBackedUpEntriesAndImages()
        {
            Ui.WhenOpen<frmInputCharge>(f =>
            {
                f.cboCharge.SelectedValue = 1;
                f.numAmount.Value = 3000;
                f.btnSave.PerformClick();
            });
            Ui.ShowDialog(new frmInputCharge { BaseDate = new DateTime(2024, 8, 1) });
            string receipt = Path.Combine(Env.ImageDirectory, "20240801_0001_0000_001.jpg");
            new Bitmap(20, 20).Save(receipt);
            string folder = NewFolder();
            Ui.WhenOpen<frmBackup>(f =>
            {
                f.txtFolder.Text = folder;
                f.btnBackup.PerformClick();
                f.Close();
            });
            Ui.ShowDialog(new frmBackup());
            _ledger.ClearEntries();

            Ui.WhenOpen<frmBackup>(f =>
            {
                f.txtFolder.Text = folder;
                f.btnRestore.PerformClick();
                f.Close();
            });
            Ui.ShowDialog(new frmBackup());

            Assert.Equal(2L, _ledger.Count("SELECT COUNT(*) FROM 出納金額 WHERE 日付 = '2024/08/01'"));
            Assert.True(File.Exists(receipt));
            Assert.Contains("バックアップの復元が完了しました。", Ui.Messages);
        }
    }
}
