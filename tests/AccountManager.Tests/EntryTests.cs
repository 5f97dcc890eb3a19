/*
 * Each test registers a Ui.WhenOpen action that fills an entry form and clicks its save button,
 * shows the form modally with a fixed BaseDate, then reads back, through the shared LedgerFixture,
 * the rows saved in 出納金額 for that date. The fixture is built once for the collection, but the
 * constructor runs before each test: it empties the entries so only that test's rows can match,
 * and it resets the message answers that the assertions on Ui.Messages read.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace AccountManager.Tests
{
    /// <summary>
    /// Entering balances and charges through their forms as the main window opens them (the entry, purchase and list
    /// forms hold the grid and stop at its licence refusal, StartupTests).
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

        [Fact]
        public void BalanceIsRecordedForItsPaymentMethod()
        {
            Ui.WhenOpen<frmInputBalance>(f =>
            {
                f.cboPaymentMethod.SelectedValue = 1;
                f.numAmount.Value = 10000;
                f.btnSave.PerformClick();
            });

            Assert.Equal(DialogResult.Yes, Ui.ShowDialog(new frmInputBalance { BaseDate = new DateTime(2024, 3, 1) }));

            Assert.Equal(10000L, _ledger.Scalar("SELECT 金額 FROM 出納金額 WHERE 日付 = '2024/03/01' AND 入出金区分 = @p0 AND 支払方法コード = 1", (int)Def.入出金区分.残高));
            Assert.Contains("保存しました。", Ui.Messages);
        }

        [Fact]
        public void ChargeMovesTheAmountFromCashToTheCard()
        {
            Ui.WhenOpen<frmInputCharge>(f =>
            {
                f.cboCharge.SelectedValue = 1;
                f.numAmount.Value = 3000;
                f.btnSave.PerformClick();
            });

            Ui.ShowDialog(new frmInputCharge { BaseDate = new DateTime(2024, 5, 1) });

            // Both rows written by the one save carry the full 3000, each under its own 入出金区分 and
            // 支払方法コード.
            Assert.Equal(3000L, _ledger.Scalar("SELECT 金額 FROM 出納金額 WHERE 日付 = '2024/05/01' AND 入出金区分 = 1 AND 支払方法コード = 3 AND 支払方法詳細コード = 1"));
            Assert.Equal(3000L, _ledger.Scalar("SELECT 金額 FROM 出納金額 WHERE 日付 = '2024/05/01' AND 入出金区分 = 2 AND 支払方法コード = 1"));
        }
    }
}
