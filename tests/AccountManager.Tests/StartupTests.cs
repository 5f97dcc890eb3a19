using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Xunit;

namespace AccountManager.Tests
{
    /// <summary>
    /// What the program does around its main window: the database copied and upgraded at the first start, and
    /// compacted when the main window closes.
    /// </summary>
    [Collection("Ledger")]
    public class StartupTests
    {
        private readonly LedgerFixture _ledger;

        public StartupTests(LedgerFixture ledger)
        {
            _ledger = ledger;
        }

        [Fact]
        public void FirstStartUpgradesTheSeedDatabaseToTheRunningVersion()
        {
            Assert.Equal(Path.Combine(Common.CommonAppDataPath, "DB", Common.DBFileName), Common.DBPathName);
            Assert.Equal(typeof(MainModule).Assembly.GetName().Version.ToString(), _ledger.Scalar("SELECT バージョン FROM 制御マスタ ORDER BY SEQ DESC LIMIT 1"));
            Assert.Equal(1L, _ledger.Scalar("SELECT 残高管理フラグ FROM 支払方法詳細マスタ WHERE 支払方法詳細名 = 'PayPay'"));
            Assert.Equal(0L, _ledger.Scalar("SELECT 残高管理フラグ FROM 支払方法詳細マスタ WHERE 支払方法詳細名 = 'トライアルカード'"));
            Assert.NotNull(_ledger.Scalar("SELECT ロゴ画像 FROM 支払方法詳細マスタ WHERE 支払方法詳細名 = 'WAON'"));
        }

        [Fact]
        public void StartStopsAtTheGridLicenceRefusalWithoutCompacting()
        {
            _ledger.Execute("CREATE TABLE 作業 (本文 TEXT)");
            for (int i = 0; i < 200; i++)
            {
                _ledger.Execute("INSERT INTO 作業 (本文) VALUES (@p0)", new string('x', 2000));
            }
            _ledger.Execute("DROP TABLE 作業");

            LedgerFixture.StartAndClose();

            // the main window's grid refuses without a licence: the start ends with its fatal message, before the compaction
            Assert.Contains(Message.Fatal001, Ui.Messages);
            Assert.NotEqual(0L, _ledger.Count("PRAGMA freelist_count"));
        }

        /// <summary>The jobs done on a form holding the grid (lists, entries, totals, masters) stop at its licence refusal.</summary>
        [Theory]
        [InlineData(typeof(frmMain))]
        [InlineData(typeof(frmInputInOut))]
        [InlineData(typeof(frmInputPurchase))]
        [InlineData(typeof(frmListProduct))]
        [InlineData(typeof(frmListPayment))]
        [InlineData(typeof(frmAggregate))]
        [InlineData(typeof(frmMstListShop))]
        [InlineData(typeof(frmMstListPayment))]
        [InlineData(typeof(frmMstListCharge))]
        [InlineData(typeof(frmMstListBunrui))]
        public void FormsHoldingTheGridAreRefusedWithoutALicence(Type form)
        {
            var e = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(form));
            Assert.IsType<LicenseException>(e.InnerException);
        }
    }
}
