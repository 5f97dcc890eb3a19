using System;
using System.IO;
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
        public void ClosingTheMainWindowCompactsTheDatabase()
        {
            _ledger.Execute("CREATE TABLE 作業 (本文 TEXT)");
            for (int i = 0; i < 200; i++)
            {
                _ledger.Execute("INSERT INTO 作業 (本文) VALUES (@p0)", new string('x', 2000));
            }
            _ledger.Execute("DROP TABLE 作業");
            Assert.NotEqual(0L, _ledger.Count("PRAGMA freelist_count"));

            LedgerFixture.StartAndClose();

            Assert.Equal(0L, _ledger.Count("PRAGMA freelist_count"));
        }
    }
}
