using System;
using Xunit;

namespace AccountManager.Tests
{
    /// <summary>
    /// Finding entries: the search of the main window, the product and payment lists (the payment list saves the
    /// checked tick) and the totals by category and period.
    /// </summary>
    [Collection("Ledger")]
    public class ListTests
    {
        private readonly LedgerFixture _ledger;

        public ListTests(LedgerFixture ledger)
        {
            _ledger = ledger;
            _ledger.ClearEntries();
            Ui.AnswerMessages();
        }

        [Fact]
        public void SearchByTextKeepsOnlyTheMatchingEntries()
        {
            var main = Ui.OpenMain();
            EntryTests.AddPurchase(main, new DateTime(2024, 3, 2), "スーパー", "りんご", 100, 1, 1);
            EntryTests.AddInOut(main, new DateTime(2024, 3, 3), "給与", true, 1, 1000);
            main.btnDateAllPeriod.PerformClick();
            main.txtAll.Text = "りんご";

            main.btnSearch.PerformClick();

            Assert.Equal(1, main.sprMain.ActiveSheet.Rows.Count);
            Assert.Equal(0, Ui.FindRow(main.sprMain, "摘要", "スーパー"));
            main.Close();
        }

        [Fact]
        public void ProductListShowsTheItemsOfThePeriod()
        {
            var main = Ui.OpenMain();
            EntryTests.AddPurchase(main, new DateTime(2024, 3, 2), "スーパー", "りんご", 100, 3, 1);
            int rows = -1;
            Ui.WhenOpen<frmListProduct>(f =>
            {
                f.btnDateAllPeriod.PerformClick();
                f.btnSearch.PerformClick();
                rows = f.sprMain.ActiveSheet.Rows.Count;
                f.Close();
            });

            main.tsButtonProduct.PerformClick();

            Assert.Equal(1, rows);
            main.Close();
        }

        [Fact]
        public void PaymentListSavesTheCheckedTick()
        {
            var main = Ui.OpenMain();
            // the payment list starts on payment method 2 (credit card)
            EntryTests.AddPurchase(main, new DateTime(2024, 3, 2), "スーパー", "りんご", 100, 3, 2);
            Ui.WhenOpen<frmListPayment>(f =>
            {
                f.btnDateAllPeriod.PerformClick();
                f.btnSearch.PerformClick();
                var sheet = f.sprMain.ActiveSheet;
                sheet.Cells[0, sheet.Columns["確認フラグ"].Index].Value = true;
                f.tsMenuItemSave.PerformClick();
                f.Close();
            });

            main.tsButtonPayment.PerformClick();

            Assert.Equal(1L, _ledger.Scalar("SELECT 確認フラグ FROM 出納金額 WHERE 日付 = '2024/03/02'"));
            main.Close();
        }

        [Fact]
        public void TotalsByCategoryAddUpThePurchasesOfTheMonth()
        {
            var main = Ui.OpenMain();
            EntryTests.AddPurchase(main, new DateTime(2024, 3, 2), "スーパー", "りんご", 100, 3, 1);
            EntryTests.AddPurchase(main, new DateTime(2024, 3, 9), "スーパー", "みかん", 200, 1, 1);
            object food = null;
            Ui.WhenOpen<frmAggregate>(f =>
            {
                f.numYearFrom.Value = 2024;
                f.numYearTo.Value = 2024;
                f.cboAggregateUnit.SelectedValue = (int)Def.集計単位.月別;
                f.cboBunruiLevel.SelectedValue = (int)Def.集計分類レベル.大分類;
                f.btnSearch.PerformClick();
                var sheet = f.sprDaiBunrui.ActiveSheet;
                food = sheet.Cells[Ui.FindRow(f.sprDaiBunrui, "大分類名", "食費"), sheet.Columns["2024/03"].Index].Value;
                f.Close();
            });

            main.tsButtonAggregate.PerformClick();

            // 324 + 216
            Assert.Equal(540, Convert.ToInt32(food));
            main.Close();
        }
    }
}
