using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace AccountManager.Tests
{
    /// <summary>
    /// Entering the ledger from the main window: income/expense entries, purchases, balances and charges; the day's
    /// list with the balances per payment method; editing, deleting and reordering entries.
    /// </summary>
    [Collection("Ledger")]
    public class EntryTests
    {
        private readonly LedgerFixture _ledger;

        public EntryTests(LedgerFixture ledger)
        {
            _ledger = ledger;
            _ledger.ClearEntries();
            Ui.AnswerMessages();
        }

        /// <summary>Enters an income/expense entry of one amount through the main window.</summary>
        internal static void AddInOut(frmMain main, DateTime date, string summary, bool income, int method, int amount, Image receipt = null)
        {
            main.dtBase.Value = date;
            Ui.WhenOpen<frmInputInOut>(f =>
            {
                f.cboShop.Text = summary;
                f.rbKubunIn.Checked = income;
                f.rbKubunOut.Checked = !income;
                f.cboPaymentMethod.SelectedValue = method;
                f.numAmount.Value = amount;
                f.btnAddAmount.PerformClick();
                if (receipt != null)
                {
                    var pb = f.pbImage01;
                    Common.SetPictureBoxImage(ref pb, receipt);
                }
                f.tsMenuItemSave.PerformClick();
            });
            main.btnInOut.PerformClick();
        }

        /// <summary>Enters a purchase of one item (category 食費, 8% tax) paid in full by one payment method.</summary>
        internal static void AddPurchase(frmMain main, DateTime date, string shop, string item, int price, int quantity, int method)
        {
            main.dtBase.Value = date;
            Ui.WhenOpen<frmInputPurchase>(f =>
            {
                f.cboShop.Text = shop;
                f.txtHinmei.Text = item;
                f.cboDaiBunrui.SelectedValue = 1;
                f.numUnitPrice.Value = price;
                f.numQuantity.Value = quantity;
                f.numAmount.Value = price * quantity;
                f.cboTax.SelectedValue = 2;
                f.btnAddDetail.PerformClick();
                f.cboPaymentMethod.SelectedValue = method;
                f.btnAddPayment.PerformClick();
                f.tsMenuItemSave.PerformClick();
            });
            main.btnPurchase.PerformClick();
        }

        [Fact]
        public void IncomeEntryIsSavedWithItsAmount()
        {
            var main = Ui.OpenMain();

            AddInOut(main, new DateTime(2024, 4, 25), "給与", true, 1, 200000);

            Assert.Equal(200000L, _ledger.Scalar("SELECT 金額合計 FROM 出納ヘッダ WHERE ショップ名 = '給与' AND 種別 = 2"));
            Assert.Equal(1L, _ledger.Scalar("SELECT 入出金区分 FROM 出納金額 WHERE 日付 = '2024/04/25'"));
            Assert.Contains("保存しました。", Ui.Messages);
            main.Close();
        }

        [Fact]
        public void PurchaseIsSavedWithTaxIncludedDetailAndPayment()
        {
            var main = Ui.OpenMain();

            AddPurchase(main, new DateTime(2024, 3, 2), "スーパー", "りんご", 100, 3, 1);

            Assert.Equal(324L, _ledger.Scalar("SELECT 税込金額 FROM 出納明細 WHERE 品名 = 'りんご'"));
            Assert.Equal(324L, _ledger.Scalar("SELECT 金額 FROM 出納金額 WHERE 日付 = '2024/03/02' AND 入出金区分 = 2"));
            Assert.Equal(324L, _ledger.Scalar("SELECT 金額合計 FROM 出納ヘッダ WHERE ショップ名 = 'スーパー' AND 種別 = 1"));
            main.Close();
        }

        [Fact]
        public void DayListAndCashBalanceFollowTheRecordedBalance()
        {
            var main = Ui.OpenMain();
            main.dtBase.Value = new DateTime(2024, 3, 1);
            Ui.WhenOpen<frmInputBalance>(f =>
            {
                f.cboPaymentMethod.SelectedValue = 1;
                f.numAmount.Value = 10000;
                f.btnSave.PerformClick();
            });
            main.btnBalance.PerformClick();
            AddPurchase(main, new DateTime(2024, 3, 2), "スーパー", "りんご", 100, 3, 1);

            main.btnDateAllPeriod.PerformClick();
            main.btnSearch.PerformClick();
            main.dtBase.Value = new DateTime(2024, 3, 2);

            Assert.Equal(2, main.sprMain.ActiveSheet.Rows.Count);
            // the first balance column after the fixed one is cash (payment method 1)
            Assert.Equal(9676, Convert.ToInt32(main.sprBalance.ActiveSheet.Cells[0, 1].Value));
            main.Close();
        }

        [Fact]
        public void ChargeMovesTheAmountFromCashToTheCard()
        {
            var main = Ui.OpenMain();
            main.dtBase.Value = new DateTime(2024, 5, 1);
            Ui.WhenOpen<frmInputCharge>(f =>
            {
                f.cboCharge.SelectedValue = 1;
                f.numAmount.Value = 3000;
                f.btnSave.PerformClick();
            });

            main.btnCharge.PerformClick();

            Assert.Equal(3000L, _ledger.Scalar("SELECT 金額 FROM 出納金額 WHERE 日付 = '2024/05/01' AND 入出金区分 = 1 AND 支払方法コード = 3 AND 支払方法詳細コード = 1"));
            Assert.Equal(3000L, _ledger.Scalar("SELECT 金額 FROM 出納金額 WHERE 日付 = '2024/05/01' AND 入出金区分 = 2 AND 支払方法コード = 1"));
            main.Close();
        }

        [Fact]
        public void EditedEntryKeepsItsReceiptAndDeletingRemovesBoth()
        {
            var main = Ui.OpenMain();
            AddInOut(main, new DateTime(2024, 6, 3), "病院", false, 1, 1500, new Bitmap(40, 30));
            string receipt = Common.ImageFileName("2024/06/03", 1, 0, 1);
            Assert.True(File.Exists(receipt));
            main.btnDateAllPeriod.PerformClick();
            main.btnSearch.PerformClick();
            Ui.SelectRow(main.sprMain, Ui.FindRow(main.sprMain, "摘要", "病院"));
            Ui.WhenOpen<frmInputInOut>(f =>
            {
                f.txtRemarks.Text = "再診";
                f.tsMenuItemSave.PerformClick();
            });

            main.tsButtonEdit.PerformClick();

            Assert.Equal("再診", _ledger.Scalar("SELECT 備考 FROM 出納ヘッダ WHERE 日付 = '2024/06/03'"));
            Assert.True(File.Exists(receipt));

            Ui.SelectRow(main.sprMain, Ui.FindRow(main.sprMain, "摘要", "病院"));
            main.tsButtonDelete.PerformClick();

            Assert.Equal(0L, _ledger.Count("SELECT COUNT(*) FROM 出納ヘッダ WHERE 日付 = '2024/06/03'"));
            Assert.False(File.Exists(receipt));
            main.Close();
        }

        [Fact]
        public void MovingAnEntryUpSwapsItsNumberWithinTheDay()
        {
            var main = Ui.OpenMain();
            AddInOut(main, new DateTime(2024, 7, 1), "朝", false, 1, 100);
            AddInOut(main, new DateTime(2024, 7, 1), "夜", false, 1, 200);
            main.btnDateAllPeriod.PerformClick();
            main.btnSearch.PerformClick();
            Ui.SelectRow(main.sprMain, Ui.FindRow(main.sprMain, "摘要", "夜"));

            main.btnUp.PerformClick();

            Assert.Equal(1L, _ledger.Scalar("SELECT ヘッダ番号 FROM 出納ヘッダ WHERE ショップ名 = '夜'"));
            Assert.Equal(2L, _ledger.Scalar("SELECT ヘッダ番号 FROM 出納ヘッダ WHERE ショップ名 = '朝'"));
            main.Close();
        }
    }
}
