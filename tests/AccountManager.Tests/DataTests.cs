using System;
using System.Drawing;
using System.IO;
using System.Linq;
using AppLib;
using Xunit;

namespace AccountManager.Tests
{
    /// <summary>
    /// The ledger's data as a whole: backup and restore, exporting the receipt images and the list to Excel,
    /// resetting all entries.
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
            var main = Ui.OpenMain();
            EntryTests.AddInOut(main, new DateTime(2024, 8, 1), "家賃", false, 4, 60000, new Bitmap(20, 20));
            string folder = NewFolder();
            Ui.WhenOpen<frmBackup>(f =>
            {
                f.txtFolder.Text = folder;
                f.btnBackup.PerformClick();
                f.Close();
            });
            main.tsMenuItemBackup.PerformClick();
            _ledger.ClearEntries();

            Ui.WhenOpen<frmBackup>(f =>
            {
                f.txtFolder.Text = folder;
                f.btnRestore.PerformClick();
                f.Close();
            });
            main.tsMenuItemBackup.PerformClick();

            Assert.Equal(60000L, _ledger.Scalar("SELECT 金額合計 FROM 出納ヘッダ WHERE ショップ名 = '家賃'"));
            Assert.True(File.Exists(Common.ImageFileName("2024/08/01", 1, 0, 1)));
            Assert.Contains("バックアップの復元が完了しました。", Ui.Messages);
            main.Close();
        }

        [Fact]
        public void ImagesOfTheListedEntriesAreExportedUnderTheirSummary()
        {
            var main = Ui.OpenMain();
            EntryTests.AddInOut(main, new DateTime(2024, 8, 2), "薬局", false, 1, 800, new Bitmap(20, 20));
            main.btnDateAllPeriod.PerformClick();
            main.btnSearch.PerformClick();
            string folder = NewFolder();
            Ui.WhenOpen<frmOutputImage>(f =>
            {
                f.txtFolder.Text = folder;
                f.btnOutput.PerformClick();
                f.Close();
            });

            main.tsMenuItemOutputImage.PerformClick();

            Assert.Equal(new[] { "20240802_0001_0000_001_薬局 .jpg" }, Directory.GetFiles(folder).Select(Path.GetFileName).ToArray());
            main.Close();
        }

        [Fact]
        public void ListIsExportedToAWorkbookWithItsHeaders()
        {
            var main = Ui.OpenMain();
            EntryTests.AddInOut(main, new DateTime(2024, 8, 3), "電気代", false, 4, 7000);
            main.btnDateAllPeriod.PerformClick();
            main.btnSearch.PerformClick();

            main.tsMenuItemExcel.PerformClick();

            var sheet = (Microsoft.Office.Interop.Excel.Worksheet)ExcelLibrary.xlWorkBook.ActiveSheet;
            Assert.True(ExcelLibrary.xlApplication.Visible);
            Assert.Equal("日付", sheet.GetValue(1, 1));
            Assert.Contains(Enumerable.Range(1, 10).Select(c => Convert.ToString(sheet.GetValue(2, c))), v => v.StartsWith("電気代"));
            main.Close();
        }

        [Fact]
        public void ResetRemovesEveryEntryAndImage()
        {
            var main = Ui.OpenMain();
            EntryTests.AddInOut(main, new DateTime(2024, 8, 4), "水道代", false, 4, 3000, new Bitmap(20, 20));

            main.tsMenuItemAllDelete.PerformClick();

            Assert.Equal(0L, _ledger.Count("SELECT COUNT(*) FROM 出納ヘッダ"));
            Assert.Empty(Directory.GetFiles(Env.ImageDirectory));
            Assert.Contains("データをリセットしました。", Ui.Messages);
            main.Close();
        }
    }
}
