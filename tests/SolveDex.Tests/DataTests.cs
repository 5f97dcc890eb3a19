/*
 * Drives the company database modules and the MOD_DB query helpers against the server that
 * StandInFixture starts, which is shared by every test in the SolveDex collection. Each record
 * test adds a row through a module's insert, reads it back with a raw select through Rows, changes
 * it and deletes it, checking columns after each step. The MOD_TYPE connection fields are static,
 * and one test rewrites some of them, so every test begins by setting the company fields again.
 */
using System.Data;
using Xunit;

namespace SolveDex.Tests
{
    /// <summary>
    /// Invoices, invoice lines, goods, materials and payment collections through the company database's stored
    /// procedures, and the generic query helpers, all on the SQL Server stand-in.
    /// </summary>
    [Collection("SolveDex")]
    public class DataTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this reset runs before every test.
        /// </summary>
        public DataTests(StandInFixture fixture)
        {
            fixture.PointAtCompanyDatabase();
        }

        /// <summary>
        /// Goes through the same MOD_DB helper the modules use. A query with no matching rows gives
        /// an empty array, and indexing [0] into it throws.
        /// </summary>
        private static DataRow[] Rows(string sql)
        {
            DataTable table = MOD_DB.CustomSelectQuery(sql);
            return table.Select();
        }

        [Fact]
        public void InvoiceIsAddedChangedAndDeleted()
        {
            // The row is read back as an object, so the expected value must be a decimal (11000m)
            // to compare equal; a float or double would not.
            Assert.True(MOD_T_BILL.T_BILLInsert("B-001", 10, "본사", 20, "대한상사", "2024-03-05", 1000f, 10000f, 11000f, "3월분", "과세", "매출"));
            Assert.Equal(11000m, Rows("select * from T_BILL where TKEY = 'B-001'")[0]["AMTVAT"]);

            Assert.True(MOD_T_BILL.T_BILLUpdate("B-001", 10, "본사", 20, "대한상사", "2024-03-06", 2000f, 20000f, 22000f, "3월분", "과세", "매출"));
            DataRow changed = Rows("select * from T_BILL where TKEY = 'B-001'")[0];
            // MDATE comes back as the same text that was passed in, so the column is compared as a
            // string.
            Assert.Equal("2024-03-06", changed["MDATE"]);
            Assert.Equal(22000m, changed["AMTVAT"]);

            Assert.True(MOD_T_BILL.T_BILLDelete("B-001"));
            Assert.Empty(Rows("select * from T_BILL where TKEY = 'B-001'"));
        }

        [Fact]
        public void InvoiceLineIsAddedChangedAndDeleted()
        {
            Assert.True(MOD_T_BILL_DETAIL.T_BILL_DETAILInsert("B-002", 1, 10, "본사", 100, "볼트", "EA", 3f, 1500f, 4500f, 450f, "4,950"));
            // Two lines under key B-002, with SEQ 1 and 2.
            Assert.True(MOD_T_BILL_DETAIL.T_BILL_DETAILInsert("B-002", 2, 10, "본사", 101, "너트", "EA", 5f, 200f, 1000f, 100f, "1,100"));

            Assert.True(MOD_T_BILL_DETAIL.T_BILL_DETAILUpdate("B-002", 1, 10, "본사", 100, "볼트", "BOX", 4f, 1500f, 6000f, 600f, "6,600"));
            DataRow changed = Rows("select * from T_BILL_DETAIL where TKEY = 'B-002' and SEQ = 1")[0];
            Assert.Equal(4m, changed["QTY"]);
            // AMTTOT holds the formatted text as passed, thousands separator included.
            Assert.Equal("6,600", changed["AMTTOT"]);

            // Only SEQ 1 goes, so the delete matches on the key and SEQ together; the second line
            // (SEQ 2) remains.
            Assert.True(MOD_T_BILL_DETAIL.T_BILL_DETAILDelete("B-002", 1));
            DataRow[] left = Rows("select * from T_BILL_DETAIL where TKEY = 'B-002'");
            Assert.Single(left);
            Assert.Equal("너트", left[0]["GOODS"]);
        }

        [Fact]
        public void GoodsAreAddedChangedAndDeleted()
        {
            Assert.True(MOD_T_BS_GOODS.T_BS_GOODSInsert(10, "본사", 200, "와셔", 50f, "Y"));

            Assert.True(MOD_T_BS_GOODS.T_BS_GOODSUpdate(10, "본사", 200, "와셔(대)", 75.5f, "N"));
            DataRow changed = Rows("select * from T_BS_GOODS where SCODE = 10 and GCODE = 200")[0];
            Assert.Equal("와셔(대)", changed["GOODS"]);
            // 75.5 is exact in binary, so the float 75.5f arrives as exactly 75.5m.
            Assert.Equal(75.5m, changed["PRICE"]);

            Assert.True(MOD_T_BS_GOODS.T_BS_GOODSDelete(10, 200));
            Assert.Empty(Rows("select * from T_BS_GOODS where SCODE = 10 and GCODE = 200"));
        }

        [Fact]
        public void MaterialIsAddedFoundChangedAndDeleted()
        {
            Assert.True(MOD_T_BS_JAJE.T_BS_JAJEInsert("원자재", 1, "철판", "Y"));
            // Gives true only when a row with this JSEL and JCODE pair exists.
            Assert.True(MOD_T_BS_JAJE.T_BS_JAJEGetByJSELAndJCODE("원자재", 1));

            Assert.True(MOD_T_BS_JAJE.T_BS_JAJEUpdate("원자재", 1, "강판", "N"));
            Assert.Equal("강판", Rows("select * from T_BS_JAJE where JSEL = '원자재' and JCODE = 1")[0]["JNAME"]);

            Assert.True(MOD_T_BS_JAJE.T_BS_JAJEDelete("원자재", 1));
            Assert.Empty(Rows("select * from T_BS_JAJE where JSEL = '원자재' and JCODE = 1"));
        }

        [Fact]
        public void MaterialLookupOfAnAbsentPairGivesFalse()
        {
            Assert.False(MOD_T_BS_JAJE.T_BS_JAJEGetByJSELAndJCODE("원자재", 99));
        }

        [Fact]
        public void PaymentCollectionIsAddedChangedAndDeleted()
        {
            Assert.True(MOD_T_SUGUM.T_SUGUMInsert("S-001", "2024-03-05", 20, "대한상사", "입금", "3월 수금", 5000f, 0f, "202403", "현금"));

            Assert.True(MOD_T_SUGUM.T_SUGUMUpdate("S-001", "2024-03-07", 20, "대한상사", "입금", "3월 수금", 5500f, 500f, "202403", "어음"));
            DataRow changed = Rows("select * from T_SUGUM where SKEY = 'S-001'")[0];
            Assert.Equal(5500m, changed["AMT1"]);
            Assert.Equal("어음", changed["REMARK"]);

            Assert.True(MOD_T_SUGUM.T_SUGUMDelete("S-001"));
            Assert.Empty(Rows("select * from T_SUGUM where SKEY = 'S-001'"));
        }

        [Fact]
        public void QueryHelpersRunStatementsAndFilterAndSortRows()
        {
            // Three goods under SCODE 77, with GCODE 5, 9 and 7; only 7 has SHOWTAX 'N'.
            Assert.True(MOD_DB.CustomNonQuery("insert into T_BS_GOODS (SCODE, SITE, GCODE, GOODS, PRICE, SHOWTAX) values (77, '지점', 5, '가', 1, 'Y')"));
            Assert.True(MOD_DB.CustomNonQuery("insert into T_BS_GOODS (SCODE, SITE, GCODE, GOODS, PRICE, SHOWTAX) values (77, '지점', 9, '나', 1, 'Y')"));
            Assert.True(MOD_DB.CustomNonQuery("insert into T_BS_GOODS (SCODE, SITE, GCODE, GOODS, PRICE, SHOWTAX) values (77, '지점', 7, '다', 1, 'N')"));

            // The largest GCODE is 9, and the helper gives 10, one more than the maximum.
            Assert.Equal(10, MOD_TABLES.TableMaxCodeCount("select max(GCODE) as xMAX from T_BS_GOODS where SCODE = 77"));
            DataTable all = MOD_DB.CustomSelectQuery("select * from T_BS_GOODS where SCODE = 77");
            DataTable shown = null;
            // The filter keeps GCODE 5 and 9, and sorting descending puts 9 first.
            MOD_DB.Select2NewTable(ref all, ref shown, "SHOWTAX = 'Y'");
            MOD_DB.dataTableRecordSort(ref shown, "GCODE DESC");

            // Boxed ints are expected, so GCODE reads back as int.
            Assert.Equal(new object[] { 9, 5 }, new object[] { shown.Rows[0]["GCODE"], shown.Rows[1]["GCODE"] });
        }

        [Fact]
        public void SiteQueryHelpersUseTheSiteDatabase()
        {
            // The site fields get the company server and port and the TradeNet database, so the *2
            // helpers reach the same data.
            MOD_TYPE.x1stCONTYPE = "내부연결";
            MOD_TYPE.xSiteServer = MOD_TYPE.x1stServer;
            MOD_TYPE.xSiteDBPORT = MOD_TYPE.x1stDBPORT;
            MOD_TYPE.xSiteDB = "TradeNet";
            MOD_TYPE.xSiteID = "tradenet";
            MOD_TYPE.xSitePW = "YOUR_DB_PASSWORD";

            Assert.True(MOD_DB.CustomNonQuery2("insert into T_BS_JAJE (JSEL, JCODE, JNAME, SHOWHELP) values ('부자재', 3, '포장재', 'Y')"));

            Assert.Equal("포장재", MOD_DB.CustomSelectQuery2("select * from T_BS_JAJE where JSEL = '부자재'").Rows[0]["JNAME"]);
        }

        [Fact]
        public void NonQueryOnAFailingStatementGivesFalse()
        {
            // A failing statement is reported as false rather than thrown.
            Assert.False(MOD_DB.CustomNonQuery("insert into NO_SUCH_TABLE (GCODE) values (1)"));
        }

        [Fact]
        public void SelectQueryOnAFailingStatementGivesAnEmptyTable()
        {
            // A failing select gives an empty table, not null.
            DataTable table = MOD_DB.CustomSelectQuery("select * from NO_SUCH_TABLE");

            Assert.Equal(0, table.Rows.Count);
        }
    }
}
