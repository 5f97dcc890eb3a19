/*
 * Wraps one SQLite connection and moves data between its tables and the public struct arrays
 * exposed as properties. The tables are the master tables (payment methods, categories, shops,
 * charges, tax, control) and three ledger tables (出納ヘッダ, 出納明細, 出納金額) keyed by 日付 and ヘッダ番号. Most
 * Get methods build a SQL string, run it and rebuild one array row by row, with NULL read as "" or
 * 0; callers then read the property. Set, Delete and Change methods go the other way: callers
 * stage the arrays first, and the method writes them in one transaction that is rolled back and
 * rethrown on any error. Values are spliced into SQL through SQLColumn, optional WhereSQL
 * fragments are appended verbatim, and SetParameter binds @ names for them.
 */
using System;
using AppLib;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Data;
using System.Linq;

namespace AccountManager
{
    /// <summary>
    /// Each instance keeps one connection open for its lifetime. The array properties serve both as
    /// query results and as input to the write methods, so a Get call made between staging an array
    /// and calling a Set method replaces the staged data.
    /// </summary>
    public class DatabaseAccess
    {
        // DB設定
        private SQLiteController db;

        #region "構造体宣言"

        /// <summary>
        /// 制御マスタレイアウト
        /// </summary>
        public struct 制御マスタレイアウト
        {
            /// <summary>
            /// Read back by GetMstControl but ignored by SetMstControl, which numbers new rows
            /// itself from MAX(SEQ).
            /// </summary>
            public int C01_SEQ;
            public string C02_バージョン;
        }

        /// <summary>
        /// 消費税マスタレイアウト
        /// </summary>
        public struct 消費税マスタレイアウト
        {
            public int C01_消費税コード;
            public string C02_消費税名;
            /// <summary>
            /// Single is the same type as float, so SQLColumn writes it as a number; a NULL rate
            /// loads as 0 through ConvNumber.
            /// </summary>
            public Single C03_税率;
        }

        /// <summary>
        /// 支払方法マスタレイアウト
        /// </summary>
        public struct 支払方法マスタレイアウト
        {
            public int C01_支払方法コード;
            public int C02_表示順;
            public string C03_支払方法名;
        }

        /// <summary>
        /// 支払方法詳細マスタレイアウト
        /// </summary>
        public struct 支払方法詳細マスタレイアウト
        {
            public int C01_支払方法コード;
            public int C02_支払方法詳細コード;
            public int C03_表示順;
            public string C04_支払方法詳細名;
            public byte[] C05_ロゴ画像;
            /// <summary>
            /// GetMstPaymentBalance keeps detail rows whose flag equals 1.
            /// </summary>
            public int C06_残高管理フラグ;
        }

        /// <summary>
        /// 支払方法マスタ残高管理レイアウト
        /// </summary>
        public struct 支払方法マスタ残高管理レイアウト
        {
            public int C01_支払方法コード;
            public string C02_支払方法名;
            /// <summary>
            /// 0 when method code 1 has no detail row, because the LEFT JOIN yields NULL and
            /// ConvNumber maps it to 0.
            /// </summary>
            public int C03_支払方法詳細コード;
            public string C04_支払方法詳細名;
            public byte[] C05_ロゴ画像;
        }

        /// <summary>
        /// 大分類マスタレイアウト
        /// </summary>
        public struct 大分類マスタレイアウト
        {
            public int C01_大分類コード;
            public int C02_表示順;
            public string C03_大分類名;
        }

        /// <summary>
        /// 中分類マスタレイアウト
        /// </summary>
        public struct 中分類マスタレイアウト
        {
            public int C01_大分類コード;
            public int C02_中分類コード;
            public int C03_表示順;
            /// <summary>
            /// Filled only from the join in GetMstChuBunrui; SetMstBunrui does not write it.
            /// </summary>
            public string C04_大分類名;
            public string C05_中分類名;
        }

        /// <summary>
        /// 小分類マスタレイアウト
        /// </summary>
        public struct 小分類マスタレイアウト
        {
            public int C01_大分類コード;
            public int C02_中分類コード;
            public int C03_小分類コード;
            /// <summary>
            /// GetAggregateBunrui reuses this struct and leaves this field at 0; there the display
            /// orders only drive the ORDER BY.
            /// </summary>
            public int C04_表示順;
            public string C05_大分類名;
            public string C06_中分類名;
            public string C07_小分類名;
        }

        /// <summary>
        /// 購入先マスタレイアウト
        /// </summary>
        public struct 購入先マスタレイアウト
        {
            public int C01_購入先コード;
            public int C02_表示順;
            public string C03_購入先名;
            public int C04_デフォルト消費税コード;
            /// <summary>
            /// Comes from the LEFT JOIN on the tax master, so it is "" when the default code has no
            /// tax row; SetMstShop does not store it.
            /// </summary>
            public string C05_デフォルト消費税名;
        }

        /// <summary>
        /// 購入先詳細マスタレイアウト
        /// </summary>
        public struct 購入先詳細マスタレイアウト
        {
            public int C01_購入先コード;
            public int C02_購入先詳細コード;
            public int C03_表示順;
            public string C04_購入先詳細名;
        }

        /// <summary>
        /// チャージマスタレイアウト
        /// </summary>
        public struct チャージマスタレイアウト
        {
            public int C01_チャージ番号;
            public int C02_表示順;
            public string C03_チャージ名;
            public int C04_入金支払方法コード;
            /// <summary>
            /// The name fields are filled only by the joins in GetMstCharge; SetMstCharge writes
            /// the four codes and drops the names.
            /// </summary>
            public string C05_入金支払方法名;
            public int C06_入金支払方法詳細コード;
            public string C07_入金支払方法詳細名;
            public int C08_出金支払方法コード;
            public string C09_出金支払方法名;
            public int C10_出金支払方法詳細コード;
            public string C11_出金支払方法詳細名;
        }

        /// <summary>
        /// 集計レイアウト
        /// </summary>
        public struct 集計レイアウト
        {
            /// <summary>
            /// In GetAggregateByBunrui the per-period total row holds 99999 in all three codes, and
            /// levels finer than the one requested hold 0.
            /// </summary>
            public int C01_大分類コード;
            public int C02_中分類コード;
            public int C03_小分類コード;
            /// <summary>
            /// Period key: the first 7 characters of 日付 for monthly totals or the first 4 for
            /// yearly ones; for a 日付 in yyyy/MM/dd form that is yyyy/MM or yyyy.
            /// </summary>
            public string C04_日付;
            public int C05_金額;
        }

        /// <summary>
        /// 出納ヘッダレイアウト
        /// </summary>
        public struct 出納ヘッダレイアウト
        {
            public string C01_日付;
            public int C02_ヘッダ番号;
            public int C03_種別;
            public string C04_ショップ名;
            public string C05_店舗名;
            public int C06_支払方法コード;
            public int C07_支払方法詳細コード;
            public int C08_明細合計;
            public int C09_金額合計;
            public string C10_備考;
            public string C99_登録日時;
        }

        /// <summary>
        /// 出納明細レイアウト
        /// </summary>
        public struct 出納明細レイアウト
        {
            public string C01_日付;
            public int C02_ヘッダ番号;
            public int C03_明細番号;
            public string C04_品名;
            public int C05_大分類コード;
            public string C06_大分類名;
            public int C07_中分類コード;
            public string C08_中分類名;
            public int C09_小分類コード;
            public string C10_小分類名;
            public int C11_単価;
            /// <summary>
            /// float, so SQLColumn writes it as a number; a fractional quantity keeps its decimals
            /// in the INSERT text.
            /// </summary>
            public float C12_数量;
            public int C13_金額;
            /// <summary>
            /// The tax name and rate below are stored on each detail row by SetAccount and read
            /// back from that row, not from the tax master.
            /// </summary>
            public int C14_消費税コード;
            public string C15_消費税名;
            public Single C16_税率;
            public int C17_税込金額;
            public string C18_備考;
            public string C99_登録日時;
        }

        /// <summary>
        /// 出納金額レイアウト
        /// </summary>
        public struct 出納金額レイアウト
        {
            public string C01_日付;
            public int C02_ヘッダ番号;
            public int C03_金額番号;
            public int C04_入出金区分;
            public int C05_支払方法コード;
            public string C06_支払方法名;
            public int C07_支払方法詳細コード;
            public string C08_支払方法詳細名;
            public int C09_金額;
            public string C10_備考;
            /// <summary>
            /// The only column SetAmmount updates.
            /// </summary>
            public int C11_確認フラグ;
            public string C99_登録日時;
        }

        /// <summary>
        /// 出納一覧レイアウト
        /// </summary>
        public struct 出納一覧レイアウト
        {
            /// <summary>
            /// GetAccountList fills every header field except C99_登録日時; the other list structs fill
            /// only the header fields they need.
            /// </summary>
            public 出納ヘッダレイアウト 出納ヘッダ;
            /// <summary>
            /// Comma-separated 品名 of every detail row of this header, built up by GetAccountList.
            /// </summary>
            public string C01_内容;
            /// <summary>
            /// Held as text via ConvNumber, so it reads "0" when the header has no amount row
            /// numbered 1.
            /// </summary>
            public string C02_支払方法コード;
            public string C03_支払方法名;
            public string C04_支払方法詳細コード;
            public string C05_支払方法詳細名;
        }

        /// <summary>
        /// 商品一覧レイアウト
        /// </summary>
        public struct 商品一覧レイアウト
        {
            /// <summary>
            /// Filled from the detail row and its category names by GetProductList; in 出納ヘッダ only
            /// the shop and store names are set.
            /// </summary>
            public 出納明細レイアウト 出納明細;
            public 出納ヘッダレイアウト 出納ヘッダ;
        }

        /// <summary>
        /// 支払一覧レイアウト
        /// </summary>
        public struct 支払一覧レイアウト
        {
            public 出納金額レイアウト 出納金額;
            public string C01_ショップ名;
            public string C02_店舗名;
            public int C03_種別;
            /// <summary>
            /// Comma-separated 品名 of the details under the same header, built by GetPaymentList.
            /// </summary>
            public string C04_内容;
            public string C05_備考;
        }

        #endregion

        #region "変数宣言"

        /// <summary>
        /// Each array is replaced wholesale by its Get method. The write methods walk it with
        /// Count(), so it must be assigned, possibly empty, before a Set call.
        /// </summary>
        private 制御マスタレイアウト[] _Data_MstControl;
        private 消費税マスタレイアウト[] _Data_MstTax;
        private 支払方法マスタレイアウト[] _Data_MstPaymentMethod;
        private 支払方法詳細マスタレイアウト[] _Data_MstPaymentDetail;
        private 支払方法マスタ残高管理レイアウト[] _Data_MstPaymentBalance;
        private 大分類マスタレイアウト[] _Data_MstDaiBunrui;
        private 中分類マスタレイアウト[] _Data_MstChuBunrui;
        /// <summary>
        /// GetAggregateBunrui also overwrites this array with category-tree rows, so it holds 小分類
        /// master data only right after GetMstShoBunrui.
        /// </summary>
        private 小分類マスタレイアウト[] _Data_MstShoBunrui;
        private 購入先マスタレイアウト[] _Data_MstShop;
        private 購入先詳細マスタレイアウト[] _Data_MstShopDetail;
        private チャージマスタレイアウト[] _Data_MstCharge;
        private 集計レイアウト[] _Data_Aggregate;
        /// <summary>
        /// Shared by GetAccountHeader, GetBalance, both suggest loaders for names and SetAccount;
        /// each of the loaders replaces it.
        /// </summary>
        private 出納ヘッダレイアウト[] _Data_AccountHeader;
        /// <summary>
        /// Replaced by GetAccountDetail and by GetSuggestHinmei, and read by SetAccount to find the
        /// rows to insert under each header.
        /// </summary>
        private 出納明細レイアウト[] _Data_AccountDetail;
        /// <summary>
        /// Input to SetAccount and SetAmmount, and replaced by GetAccountAmount.
        /// </summary>
        private 出納金額レイアウト[] _Data_AccountAmount;
        private 出納一覧レイアウト[] _Data_AccountList;
        private 商品一覧レイアウト[] _Data_ProductList;
        private 支払一覧レイアウト[] _Data_PaymentList;

        #endregion

        #region "制御"

        /// <summary>
        /// 制御マスタ
        /// </summary>
        public 制御マスタレイアウト[] Data_MstControl
        {
            get { return _Data_MstControl; }
            set { _Data_MstControl = value; }
        }

        /// <summary>
        /// 消費税マスタ
        /// </summary>
        public 消費税マスタレイアウト[] Data_MstTax
        {
            get { return _Data_MstTax; }
            set { _Data_MstTax = value; }
        }

        /// <summary>
        /// 支払方法マスタ
        /// </summary>
        public 支払方法マスタレイアウト[] Data_MstPaymentMethod
        {
            get { return _Data_MstPaymentMethod; }
            set { _Data_MstPaymentMethod = value; }
        }

        /// <summary>
        /// 支払方法詳細マスタ
        /// </summary>
        public 支払方法詳細マスタレイアウト[] Data_MstPaymentDetail
        {
            get { return _Data_MstPaymentDetail; }
            set { _Data_MstPaymentDetail = value; }
        }

        /// <summary>
        /// 支払方法マスタ残高管理
        /// </summary>
        public 支払方法マスタ残高管理レイアウト[] Data_MstPaymentBalance
        {
            get { return _Data_MstPaymentBalance; }
            set { _Data_MstPaymentBalance = value; }
        }

        /// <summary>
        /// 大分類マスタ
        /// </summary>
        public 大分類マスタレイアウト[] Data_MstDaiBunrui
        {
            get { return _Data_MstDaiBunrui; }
            set { _Data_MstDaiBunrui = value; }
        }

        /// <summary>
        /// 中分類マスタ
        /// </summary>
        public 中分類マスタレイアウト[] Data_MstChuBunrui
        {
            get { return _Data_MstChuBunrui; }
            set { _Data_MstChuBunrui = value; }
        }

        /// <summary>
        /// 小分類マスタ
        /// </summary>
        public 小分類マスタレイアウト[] Data_MstShoBunrui
        {
            get { return _Data_MstShoBunrui; }
            set { _Data_MstShoBunrui = value; }
        }

        /// <summary>
        /// 購入先マスタ
        /// </summary>
        public 購入先マスタレイアウト[] Data_MstShop
        {
            get { return _Data_MstShop; }
            set { _Data_MstShop = value; }
        }

        /// <summary>
        /// 購入先詳細マスタ
        /// </summary>
        public 購入先詳細マスタレイアウト[] Data_MstShopDetail
        {
            get { return _Data_MstShopDetail; }
            set { _Data_MstShopDetail = value; }
        }

        /// <summary>
        /// チャージマスタ
        /// </summary>
        public チャージマスタレイアウト[] Data_MstCharge
        {
            get { return _Data_MstCharge; }
            set { _Data_MstCharge = value; }
        }

        /// <summary>
        /// 集計
        /// </summary>
        public 集計レイアウト[] Data_Aggregate
        {
            get { return _Data_Aggregate; }
            set { _Data_Aggregate = value; }
        }

        /// <summary>
        /// 出納ヘッダ
        /// </summary>
        public 出納ヘッダレイアウト[] Data_AccountHeader
        {
            get { return _Data_AccountHeader; }
            set { _Data_AccountHeader = value; }
        }

        /// <summary>
        /// 出納明細
        /// </summary>
        public 出納明細レイアウト[] Data_AccountDetail
        {
            get { return _Data_AccountDetail; }
            set { _Data_AccountDetail = value; }
        }

        /// <summary>
        /// 出納金額
        /// </summary>
        public 出納金額レイアウト[] Data_AccountAmount
        {
            get { return _Data_AccountAmount; }
            set { _Data_AccountAmount = value; }
        }

        /// <summary>
        /// 出納一覧
        /// </summary>
        public 出納一覧レイアウト[] Data_AccountList
        {
            get { return _Data_AccountList; }
            set { _Data_AccountList = value; }
        }

        /// <summary>
        /// 商品一覧
        /// </summary>
        public 商品一覧レイアウト[] Data_ProductList
        {
            get { return _Data_ProductList; }
            set { _Data_ProductList = value; }
        }

        /// <summary>
        /// 支払一覧
        /// </summary>
        public 支払一覧レイアウト[] Data_PaymentList
        {
            get { return _Data_PaymentList; }
            set { _Data_PaymentList = value; }
        }

        #endregion

        #region "コンバート処理"

        /// <summary>
        /// SQL用コンバート
        /// </summary>
        /// <param name="Column"></param>
        /// <param name="Df"></param>
        public string SQLColumn(object Column, bool Df = false)
        {
            // Turns a value into SQL literal text. A non-empty string has its quotes doubled and
            // is wrapped, so it's becomes 'it''s'. An int or a float (Single) uses ToString().
            // Anything else, including null, "" and types such as double, long or bool, gives
            // NULL, or DEFAULT when Df is true.
            string ret = "NULL";
            if (Df) ret = "DEFAULT";
            if (Column is string && (string)Column != "")
            {
                Column = Column.ToString().Replace("'", "''");
                ret = "'" + Column + "'";
            }
            if (Column is int || Column is float)
            {
                if (Column != null) ret = Column.ToString();
            }
            return ret;
        }

        /// <summary>
        /// 文字列取得
        /// </summary>
        /// <param name="f"></param>
        public string ConvString(object f)
        {
            string ret = "";
            // DBNull becomes ""; any other value goes through ToString(), so a numeric column
            // comes back as its text.
            if (!Information.IsDBNull(f)) ret = f.ToString();
            return ret;
        }

        /// <summary>
        /// 数値取得
        /// </summary>
        /// <param name="f"></param>
        public string ConvNumber(object f)
        {
            // DBNull becomes "0", so Conversions.ToInteger or ToSingle on the result gives 0
            // instead of failing; for example, MAX over no rows reads as 0.
            string ret = "0";
            if (!Information.IsDBNull(f)) ret = f.ToString();
            return ret;
        }

        #endregion

        #region "コンストラクタ"

        public DatabaseAccess()
        {
            // DB接続
            db = new SQLiteController(Common.DBPathName, 5);
            // The connection is opened once here and reused by every later query and transaction
            // on this instance.
            db.OpenDatabase();
        }

        /// <summary>
        /// 次に実行する SQL のパラメータ（WhereSQL の @名前）を設定
        /// </summary>
        public void SetParameter(string Name, object Value)
        {
            // Adds a named value to the shared command, so a WhereSQL passed to the next query can
            // refer to it as @Name instead of having the value spliced into the text.
            db.dbCmd.Parameters.AddWithValue(Name, Value);
        }

        #endregion

        #region "共通処理"

        /// <summary>
        /// 制御取得
        /// </summary>
        public void GetMstControl()
        {
            // Rows come back with the newest SEQ first, so element 0 holds the latest バージョン.
            try
            {
                // SQLを作成
                string db_sql = "SELECT * FROM 制御マスタ ORDER BY SEQ DESC";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                // Starts empty, so a query with no rows leaves an empty array rather than the
                // previous contents.
                Data_MstControl = new 制御マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    // CopyArray copies the old elements into a new array one element longer, like
                    // ReDim Preserve, so the struct at idx exists before its fields are set. The
                    // other loaders grow their arrays the same way.
                    Data_MstControl = (制御マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstControl, new 制御マスタレイアウト[idx + 1]);

                    Data_MstControl[idx].C01_SEQ = Conversions.ToInteger(ConvNumber(db_reader["SEQ"]));
                    Data_MstControl[idx].C02_バージョン = ConvString(db_reader["バージョン"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                // Logs the message and rethrows, so callers still see the failure.
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 制御設定
        /// </summary>
        public void SetMstControl()
        {
            // Appends each element of Data_MstControl as a new row, continuing SEQ from the
            // table's maximum; existing rows are kept.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "SELECT MAX(SEQ) AS MAXSEQ FROM 制御マスタ";
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);
                int idx = 0;
                // MAX over an empty table returns NULL, which ConvNumber maps to 0, so the first
                // SEQ written is 1. With a maximum of 4 and two elements, the new rows get SEQ 5
                // and 6.
                if (db_reader.Read()) idx = Conversions.ToInteger(ConvNumber(db_reader["MAXSEQ"]));
                // The reader is closed before the INSERTs run on the same controller.
                db_reader.Close();

                for (int i = 0; i <= Data_MstControl.Count() - 1; i++)
                {
                    int j = i;

                    idx += 1;

                    // SQLを作成
                    db_sql = "INSERT INTO 制御マスタ (";
                    db_sql += "SEQ, バージョン";
                    db_sql += ") VALUES (";
                    // The element's own C01_SEQ is not used; the running counter supplies the key.
                    db_sql += SQLColumn(idx);
                    db_sql += "," + SQLColumn(Data_MstControl[j].C02_バージョン);
                    db_sql += ")";

                    // SQLを実行
                    db.Execute(db_sql);
                }

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        /// <summary>
        /// 消費税取得
        /// </summary>
        public void GetMstTax()
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT * FROM 消費税マスタ ORDER BY 消費税コード";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                // Replaced on each call; a missing rate or code reads as 0 and a missing name as
                // "".
                Data_MstTax = new 消費税マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstTax = (消費税マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstTax, new 消費税マスタレイアウト[idx + 1]);

                    Data_MstTax[idx].C01_消費税コード = Conversions.ToInteger(ConvNumber(db_reader["消費税コード"]));
                    Data_MstTax[idx].C02_消費税名 = ConvString(db_reader["消費税名"]);
                    Data_MstTax[idx].C03_税率 = Conversions.ToSingle(ConvNumber(db_reader["税率"]));
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 支払方法取得
        /// </summary>
        public void GetMstPaymentMethod(string WhereSQL = "")
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT * FROM 支払方法マスタ";
                // WhereSQL is inserted verbatim between the table and ORDER BY, so it must carry
                // its own WHERE keyword; an empty string loads every row.
                if (WhereSQL != "") db_sql += " " + WhereSQL;
                db_sql += " ORDER BY 表示順";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_MstPaymentMethod = new 支払方法マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstPaymentMethod = (支払方法マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstPaymentMethod, new 支払方法マスタレイアウト[idx + 1]);

                    Data_MstPaymentMethod[idx].C01_支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法コード"]));
                    Data_MstPaymentMethod[idx].C02_表示順 = Conversions.ToInteger(ConvNumber(db_reader["表示順"]));
                    Data_MstPaymentMethod[idx].C03_支払方法名 = ConvString(db_reader["支払方法名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 支払方法詳細取得
        /// </summary>
        public void GetMstPaymentDetail(string WhereSQL = "")
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT 支払方法詳細マスタ.* FROM 支払方法詳細マスタ";
                // The join is only there to sort details by their parent method's 表示順; only detail
                // columns are selected.
                db_sql += " LEFT JOIN 支払方法マスタ ON 支払方法マスタ.支払方法コード = 支払方法詳細マスタ.支払方法コード";
                // WhereSQL lands after the JOIN, so its conditions may name columns of either
                // table.
                if (WhereSQL != "") db_sql += " " + WhereSQL;
                db_sql += " ORDER BY 支払方法マスタ.表示順, 支払方法詳細マスタ.表示順";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_MstPaymentDetail = new 支払方法詳細マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstPaymentDetail = (支払方法詳細マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstPaymentDetail, new 支払方法詳細マスタレイアウト[idx + 1]);

                    Data_MstPaymentDetail[idx].C01_支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法コード"]));
                    Data_MstPaymentDetail[idx].C02_支払方法詳細コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法詳細コード"]));
                    Data_MstPaymentDetail[idx].C03_表示順 = Conversions.ToInteger(ConvNumber(db_reader["表示順"]));
                    Data_MstPaymentDetail[idx].C04_支払方法詳細名 = ConvString(db_reader["支払方法詳細名"]);
                    // The BLOB is cast straight to byte[]; a NULL column yields null rather than
                    // an empty array.
                    if (!Information.IsDBNull(db_reader["ロゴ画像"])) Data_MstPaymentDetail[idx].C05_ロゴ画像 = (byte[])db_reader["ロゴ画像"];
                    else Data_MstPaymentDetail[idx].C05_ロゴ画像 = null;
                    Data_MstPaymentDetail[idx].C06_残高管理フラグ = Conversions.ToInteger(ConvNumber(db_reader["残高管理フラグ"]));
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 支払方法設定
        /// </summary>
        public void SetMstPaymentMethod()
        {
            // Replaces both payment tables with the contents of Data_MstPaymentMethod and
            // Data_MstPaymentDetail, then resets ledger amount rows whose codes no longer exist.
            // Everything runs in one transaction, so a failure restores the old masters and
            // amounts.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";
                // Both tables are emptied first, so any method or detail not present in the arrays
                // is dropped; both arrays must hold the full desired set.
                db_sql = "DELETE FROM 支払方法マスタ";
                db.Execute(db_sql);
                db_sql = "DELETE FROM 支払方法詳細マスタ";
                db.Execute(db_sql);

                for (int i = 0; i <= Data_MstPaymentMethod.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_MstPaymentMethod[i];

                    // SQLを作成
                    db_sql = "INSERT INTO 支払方法マスタ (";
                    db_sql += "支払方法コード, 表示順, 支払方法名";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_支払方法コード);
                    db_sql += "," + SQLColumn(dm_mst.C02_表示順);
                    db_sql += "," + SQLColumn(dm_mst.C03_支払方法名);
                    db_sql += ")";

                    // SQLを実行
                    db.Execute(db_sql);
                }

                for (int i = 0; i <= Data_MstPaymentDetail.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_MstPaymentDetail[i];

                    // SQLを作成
                    db_sql = "INSERT INTO 支払方法詳細マスタ (";
                    db_sql += "支払方法コード, 支払方法詳細コード, 表示順, 支払方法詳細名, ロゴ画像, 残高管理フラグ";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_支払方法コード);
                    db_sql += "," + SQLColumn(dm_mst.C02_支払方法詳細コード);
                    db_sql += "," + SQLColumn(dm_mst.C03_表示順);
                    db_sql += "," + SQLColumn(dm_mst.C04_支払方法詳細名);
                    // The logo is bound as a binary parameter instead of being spliced as text,
                    // because SQLColumn would turn a byte[] into NULL.
                    db_sql += ", @Image";
                    db_sql += "," + SQLColumn(dm_mst.C06_残高管理フラグ);
                    db_sql += ")";

                    // SQLを実行
                    db.dbCmd.Parameters.Add("@Image", DbType.Binary).Value = dm_mst.C05_ロゴ画像;
                    db.Execute(db_sql);
                }

                // 存在しない支払方法コード及び詳細コードを修正
                db_sql = "UPDATE 出納金額 SET";
                db_sql += " 支払方法コード = 0";
                db_sql += ", 支払方法詳細コード = 0";
                db_sql += " WHERE NOT EXISTS (SELECT * FROM 支払方法マスタ";
                db_sql += " WHERE 支払方法マスタ.支払方法コード = 出納金額.支払方法コード)";
                db_sql += " AND 出納金額.支払方法コード <> 0";
                db.Execute(db_sql);

                // Second pass: rows whose (method, detail) pair is absent from the detail master
                // are reset. For example, a row on 3/2 is reset when method 3 survives but detail
                // 2 was removed. Rows zeroed by the first pass, and rows with detail code 0, are
                // skipped by the <> 0 tests.
                db_sql = "UPDATE 出納金額 SET";
                db_sql += " 支払方法コード = 0";
                db_sql += ", 支払方法詳細コード = 0";
                db_sql += " WHERE NOT EXISTS (SELECT * FROM 支払方法詳細マスタ";
                db_sql += " WHERE 支払方法詳細マスタ.支払方法コード = 出納金額.支払方法コード";
                db_sql += " AND 支払方法詳細マスタ.支払方法詳細コード = 出納金額.支払方法詳細コード)";
                db_sql += " AND 出納金額.支払方法コード <> 0";
                db_sql += " AND 出納金額.支払方法詳細コード <> 0";
                db.Execute(db_sql);

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        /// <summary>
        /// 支払方法残高管理取得
        /// </summary>
        public void GetMstPaymentBalance()
        {
            // Lists method and detail pairs whose detail has 残高管理フラグ = 1, plus each row for method
            // code 1, ordered like the masters.
            try
            {
                // SQLを作成
                string db_sql = "SELECT 支払方法マスタ.*, 支払方法詳細マスタ.支払方法詳細コード, 支払方法詳細マスタ.支払方法詳細名, 支払方法詳細マスタ.ロゴ画像";
                db_sql += " FROM 支払方法マスタ";
                db_sql += " LEFT JOIN 支払方法詳細マスタ ON 支払方法マスタ.支払方法コード = 支払方法詳細マスタ.支払方法コード";
                db_sql += " WHERE (支払方法詳細マスタ.残高管理フラグ = " + 1.ToString();
                // The filter sits in WHERE after the LEFT JOIN, so a method without a flagged
                // detail drops out unless its code is 1. Method 1 with no detail rows still
                // appears once, with detail code 0 and an empty name.
                db_sql += " OR 支払方法マスタ.支払方法コード = 1)";
                db_sql += " ORDER BY 支払方法マスタ.表示順, 支払方法詳細マスタ.表示順";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_MstPaymentBalance = new 支払方法マスタ残高管理レイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstPaymentBalance = (支払方法マスタ残高管理レイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstPaymentBalance, new 支払方法マスタ残高管理レイアウト[idx + 1]);

                    Data_MstPaymentBalance[idx].C01_支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法コード"]));
                    Data_MstPaymentBalance[idx].C02_支払方法名 = ConvString(db_reader["支払方法名"]);
                    Data_MstPaymentBalance[idx].C03_支払方法詳細コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法詳細コード"]));
                    Data_MstPaymentBalance[idx].C04_支払方法詳細名 = ConvString(db_reader["支払方法詳細名"]);
                    // A NULL logo, including one from a missing detail row, is stored as null.
                    if (!Information.IsDBNull(db_reader["ロゴ画像"])) Data_MstPaymentBalance[idx].C05_ロゴ画像 = (byte[])db_reader["ロゴ画像"];
                    else Data_MstPaymentBalance[idx].C05_ロゴ画像 = null;
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 大分類マスタ取得
        /// </summary>
        public void GetMstDaiBunrui(string WhereSQL = "")
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT * FROM 大分類マスタ";
                // As in the other master loaders, WhereSQL must start with WHERE because it is
                // placed before ORDER BY.
                if (WhereSQL != "") db_sql += " " + WhereSQL;
                db_sql += " ORDER BY 表示順";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_MstDaiBunrui = new 大分類マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstDaiBunrui = (大分類マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstDaiBunrui, new 大分類マスタレイアウト[idx + 1]);

                    Data_MstDaiBunrui[idx].C01_大分類コード = Conversions.ToInteger(ConvNumber(db_reader["大分類コード"]));
                    Data_MstDaiBunrui[idx].C02_表示順 = Conversions.ToInteger(ConvNumber(db_reader["表示順"]));
                    Data_MstDaiBunrui[idx].C03_大分類名 = ConvString(db_reader["大分類名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 分類設定
        /// </summary>
        public void SetMstBunrui()
        {
            // Rewrites the three category tiers from Data_MstDaiBunrui, Data_MstChuBunrui and
            // Data_MstShoBunrui, then clears the category codes on ledger detail rows that point
            // at removed entries, all in one transaction.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";
                // All three tables are emptied before the inserts, so entries missing from the
                // arrays disappear.
                db_sql = "DELETE FROM 大分類マスタ";
                db.Execute(db_sql);
                db_sql = "DELETE FROM 中分類マスタ";
                db.Execute(db_sql);
                db_sql = "DELETE FROM 小分類マスタ";
                db.Execute(db_sql);

                for (int i = 0; i <= Data_MstDaiBunrui.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_MstDaiBunrui[i];

                    // SQLを作成
                    db_sql = "INSERT INTO 大分類マスタ (";
                    db_sql += "大分類コード, 表示順, 大分類名";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_大分類コード);
                    db_sql += "," + SQLColumn(dm_mst.C02_表示順);
                    db_sql += "," + SQLColumn(dm_mst.C03_大分類名);
                    db_sql += ")";

                    // SQLを実行
                    db.Execute(db_sql);
                }

                for (int i = 0; i <= Data_MstChuBunrui.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_MstChuBunrui[i];

                    // SQLを作成
                    db_sql = "INSERT INTO 中分類マスタ (";
                    db_sql += "大分類コード, 中分類コード, 表示順, 中分類名";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_大分類コード);
                    db_sql += "," + SQLColumn(dm_mst.C02_中分類コード);
                    db_sql += "," + SQLColumn(dm_mst.C03_表示順);
                    // Only C05_中分類名 is stored; C04_大分類名 is a display value filled by the join on
                    // load.
                    db_sql += "," + SQLColumn(dm_mst.C05_中分類名);
                    db_sql += ")";

                    // SQLを実行
                    db.Execute(db_sql);
                }

                for (int i = 0; i <= Data_MstShoBunrui.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_MstShoBunrui[i];

                    // SQLを作成
                    db_sql = "INSERT INTO 小分類マスタ (";
                    db_sql += "大分類コード, 中分類コード, 小分類コード, 表示順, 小分類名";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_大分類コード);
                    db_sql += "," + SQLColumn(dm_mst.C02_中分類コード);
                    db_sql += "," + SQLColumn(dm_mst.C03_小分類コード);
                    db_sql += "," + SQLColumn(dm_mst.C04_表示順);
                    // Only C07_小分類名 is stored; the parent names are filled by joins on load.
                    db_sql += "," + SQLColumn(dm_mst.C07_小分類名);
                    db_sql += ")";

                    // SQLを実行
                    db.Execute(db_sql);
                }

                // 存在しない大分類コード、中分類コード、小分類コードを修正
                db_sql = "UPDATE 出納明細 SET";
                db_sql += " 大分類コード = 0";
                db_sql += ", 中分類コード = 0";
                db_sql += ", 小分類コード = 0";
                db_sql += " WHERE NOT EXISTS (SELECT * FROM 大分類マスタ";
                db_sql += " WHERE 大分類マスタ.大分類コード = 出納明細.大分類コード)";
                db_sql += " AND 出納明細.大分類コード <> 0";
                db.Execute(db_sql);
                db_sql = "UPDATE 出納明細 SET";
                db_sql += " 大分類コード = 0";
                db_sql += ", 中分類コード = 0";
                db_sql += ", 小分類コード = 0";
                db_sql += " WHERE NOT EXISTS (SELECT * FROM 中分類マスタ";
                db_sql += " WHERE 中分類マスタ.大分類コード = 出納明細.大分類コード";
                db_sql += " AND 中分類マスタ.中分類コード = 出納明細.中分類コード)";
                db_sql += " AND 出納明細.大分類コード <> 0";
                db_sql += " AND 出納明細.中分類コード <> 0";
                db.Execute(db_sql);
                // A row such as (2,3,0) survives while 中 (2,3) exists, because this pass requires
                // 小分類コード <> 0.
                db_sql = "UPDATE 出納明細 SET";
                db_sql += " 大分類コード = 0";
                db_sql += ", 中分類コード = 0";
                db_sql += ", 小分類コード = 0";
                db_sql += " WHERE NOT EXISTS (SELECT * FROM 小分類マスタ";
                db_sql += " WHERE 小分類マスタ.大分類コード = 出納明細.大分類コード";
                db_sql += " AND 小分類マスタ.中分類コード = 出納明細.中分類コード";
                db_sql += " AND 小分類マスタ.小分類コード = 出納明細.小分類コード)";
                db_sql += " AND 出納明細.大分類コード <> 0";
                db_sql += " AND 出納明細.中分類コード <> 0";
                db_sql += " AND 出納明細.小分類コード <> 0";
                db.Execute(db_sql);

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        /// <summary>
        /// 中分類マスタ取得
        /// </summary>
        public void GetMstChuBunrui(string WhereSQL = "")
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT 中分類マスタ.*, 大分類マスタ.大分類名";
                db_sql += " FROM 中分類マスタ";
                db_sql += " LEFT JOIN 大分類マスタ ON 大分類マスタ.大分類コード = 中分類マスタ.大分類コード";
                if (WhereSQL != "") db_sql += " " + WhereSQL;
                db_sql += " ORDER BY 大分類マスタ.表示順, 中分類マスタ.表示順";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_MstChuBunrui = new 中分類マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstChuBunrui = (中分類マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstChuBunrui, new 中分類マスタレイアウト[idx + 1]);

                    Data_MstChuBunrui[idx].C01_大分類コード = Conversions.ToInteger(ConvNumber(db_reader["大分類コード"]));
                    Data_MstChuBunrui[idx].C02_中分類コード = Conversions.ToInteger(ConvNumber(db_reader["中分類コード"]));
                    Data_MstChuBunrui[idx].C03_表示順 = Conversions.ToInteger(ConvNumber(db_reader["表示順"]));
                    Data_MstChuBunrui[idx].C04_大分類名 = ConvString(db_reader["大分類名"]);
                    Data_MstChuBunrui[idx].C05_中分類名 = ConvString(db_reader["中分類名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 小分類マスタ取得
        /// </summary>
        public void GetMstShoBunrui(string WhereSQL = "")
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT 小分類マスタ.*, 大分類マスタ.大分類名, 中分類マスタ.中分類名";
                db_sql += " FROM 小分類マスタ";
                // 大分類 is joined through the 中分類 row's 大分類コード, so when the 中分類 row is missing both
                // parent names come back "".
                db_sql += " LEFT JOIN 中分類マスタ ON 中分類マスタ.大分類コード = 小分類マスタ.大分類コード";
                db_sql += " AND 中分類マスタ.中分類コード = 小分類マスタ.中分類コード";
                db_sql += " LEFT JOIN 大分類マスタ ON 大分類マスタ.大分類コード = 中分類マスタ.大分類コード";
                if (WhereSQL != "") db_sql += " " + WhereSQL;
                db_sql += " ORDER BY 大分類マスタ.表示順, 中分類マスタ.表示順, 小分類マスタ.表示順";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_MstShoBunrui = new 小分類マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstShoBunrui = (小分類マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstShoBunrui, new 小分類マスタレイアウト[idx + 1]);

                    Data_MstShoBunrui[idx].C01_大分類コード = Conversions.ToInteger(ConvNumber(db_reader["大分類コード"]));
                    Data_MstShoBunrui[idx].C02_中分類コード = Conversions.ToInteger(ConvNumber(db_reader["中分類コード"]));
                    Data_MstShoBunrui[idx].C03_小分類コード = Conversions.ToInteger(ConvNumber(db_reader["小分類コード"]));
                    Data_MstShoBunrui[idx].C04_表示順 = Conversions.ToInteger(ConvNumber(db_reader["表示順"]));
                    Data_MstShoBunrui[idx].C05_大分類名 = ConvString(db_reader["大分類名"]);
                    Data_MstShoBunrui[idx].C06_中分類名 = ConvString(db_reader["中分類名"]);
                    Data_MstShoBunrui[idx].C07_小分類名 = ConvString(db_reader["小分類名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 分類集計取得
        /// </summary>
        public void GetAggregateBunrui(int BunruiLevel, int DaiBunrui = 0, int ChuBunrui = 0)
        {
            // Builds the list of category rows to aggregate at the given level and stores it in
            // Data_MstShoBunrui, replacing any loaded 小分類 master. Codes and names are filled;
            // C04_表示順 stays 0.
            try
            {
                string db_sql = "";

                switch (BunruiLevel)
                {
                    // Level 3 is a UNION of every 小分類, every 中分類 with no 小分類 children and every
                    // 大分類 with no children, so each leaf appears once. For example, 大 5 with 中 1
                    // (小 1, 2) and childless 中 2, plus childless 大 6, gives (5,1,1), (5,1,2),
                    // (5,2,0) and (6,0,0).
                    case 3: // 小分類
                        db_sql += "SELECT 小分類マスタ.大分類コード, 小分類マスタ.中分類コード, 小分類マスタ.小分類コード";
                        db_sql += ", 大分類マスタ.大分類名, 中分類マスタ.中分類名, 小分類マスタ.小分類名";
                        db_sql += ", 大分類マスタ.表示順 AS 大分類表示順, 中分類マスタ.表示順 AS 中分類表示順, 小分類マスタ.表示順 AS 小分類表示順";
                        db_sql += " FROM 小分類マスタ";
                        db_sql += " LEFT JOIN 中分類マスタ ON 中分類マスタ.大分類コード = 小分類マスタ.大分類コード";
                        db_sql += " AND 中分類マスタ.中分類コード = 小分類マスタ.中分類コード";
                        db_sql += " LEFT JOIN 大分類マスタ ON 大分類マスタ.大分類コード = 小分類マスタ.大分類コード";
                        // A non-zero DaiBunrui narrows each branch of the UNION to that 大分類.
                        if (DaiBunrui != 0)
                        {
                            db_sql += " WHERE 小分類マスタ.大分類コード = " + DaiBunrui.ToString();
                        }
                        // The 中分類 condition is appended with AND, following the 大分類 WHERE clause.
                        if (ChuBunrui != 0)
                        {
                            db_sql += " AND 小分類マスタ.中分類コード = " + ChuBunrui.ToString();
                        }
                        // Childless 中分類 rows are coded with 小分類コード 0 and an empty name; the NOT
                        // EXISTS matches on both parent codes.
                        db_sql += " UNION SELECT 中分類マスタ.大分類コード, 中分類マスタ.中分類コード, 0 AS 小分類コード";
                        db_sql += ", 大分類マスタ.大分類名, 中分類マスタ.中分類名, '' AS 小分類名";
                        db_sql += ", 大分類マスタ.表示順 AS 大分類表示順, 中分類マスタ.表示順 AS 中分類表示順, 0 AS 小分類表示順";
                        db_sql += " FROM 中分類マスタ";
                        db_sql += " LEFT JOIN 大分類マスタ ON 大分類マスタ.大分類コード = 中分類マスタ.大分類コード";
                        db_sql += " WHERE NOT EXISTS (SELECT * FROM 小分類マスタ";
                        db_sql += " WHERE 小分類マスタ.中分類コード = 中分類マスタ.中分類コード";
                        db_sql += " AND 小分類マスタ.大分類コード = 中分類マスタ.大分類コード)";
                        if (DaiBunrui != 0)
                        {
                            db_sql += " AND 中分類マスタ.大分類コード = " + DaiBunrui.ToString();
                        }
                        if (ChuBunrui != 0)
                        {
                            db_sql += " AND 中分類マスタ.中分類コード = " + ChuBunrui.ToString();
                        }
                        // 大分類 rows qualify only when neither 小分類 nor 中分類 rows reference them, and
                        // are coded (大,0,0).
                        db_sql += " UNION SELECT 大分類マスタ.大分類コード, 0 AS 中分類コード, 0 AS 小分類コード";
                        db_sql += ", 大分類マスタ.大分類名, '' AS 中分類名, '' AS 小分類名";
                        db_sql += ", 大分類マスタ.表示順 AS 大分類表示順, 0 AS 中分類表示順, 0 AS 小分類表示順";
                        db_sql += " FROM 大分類マスタ";
                        db_sql += " WHERE NOT EXISTS (SELECT * FROM 小分類マスタ";
                        db_sql += " WHERE 小分類マスタ.大分類コード = 大分類マスタ.大分類コード)";
                        db_sql += " AND NOT EXISTS (SELECT * FROM 中分類マスタ";
                        db_sql += " WHERE 中分類マスタ.大分類コード = 大分類マスタ.大分類コード)";
                        if (DaiBunrui != 0)
                        {
                            db_sql += " AND 大分類マスタ.大分類コード = " + DaiBunrui.ToString();
                        }
                        // In SQLite this ORDER BY applies to the whole UNION, using the aliased
                        // display orders; UNION also drops identical rows.
                        db_sql += " ORDER BY 大分類表示順, 中分類表示順, 小分類表示順";
                        break;
                    // Level 2 uses the same scheme one tier up: every 中分類 plus each 大分類 without
                    // 中分類 rows.
                    case 2: // 中分類
                        db_sql += "SELECT 中分類マスタ.大分類コード, 中分類マスタ.中分類コード, 0 AS 小分類コード";
                        db_sql += ", 大分類マスタ.大分類名, 中分類マスタ.中分類名, '' AS 小分類名";
                        db_sql += ", 大分類マスタ.表示順 AS 大分類表示順, 中分類マスタ.表示順 AS 中分類表示順, 0 AS 小分類表示順";
                        db_sql += " FROM 中分類マスタ";
                        db_sql += " LEFT JOIN 大分類マスタ ON 大分類マスタ.大分類コード = 中分類マスタ.大分類コード";
                        if (DaiBunrui != 0)
                        {
                            db_sql += " WHERE 中分類マスタ.大分類コード = " + DaiBunrui.ToString();
                        }
                        db_sql += " UNION SELECT 大分類マスタ.大分類コード, 0 AS 中分類コード, 0 AS 小分類コード";
                        db_sql += ", 大分類マスタ.大分類名, '' AS 中分類名, '' AS 小分類名";
                        db_sql += ", 大分類マスタ.表示順 AS 大分類表示順, 0 AS 中分類表示順, 0 AS 小分類表示順";
                        db_sql += " FROM 大分類マスタ";
                        db_sql += " WHERE NOT EXISTS (SELECT * FROM 中分類マスタ";
                        db_sql += " WHERE 中分類マスタ.大分類コード = 大分類マスタ.大分類コード)";
                        if (DaiBunrui != 0)
                        {
                            db_sql += " AND 大分類マスタ.大分類コード = " + DaiBunrui.ToString();
                        }
                        db_sql += " ORDER BY 大分類表示順, 中分類表示順, 小分類表示順";
                        break;
                    // Level 1 lists every 大分類; DaiBunrui and ChuBunrui are not applied.
                    case 1: // 大分類
                        db_sql += "SELECT 大分類マスタ.大分類コード, 0 AS 中分類コード, 0 AS 小分類コード";
                        db_sql += ", 大分類マスタ.大分類名, '' AS 中分類名, '' AS 小分類名";
                        db_sql += ", 大分類マスタ.表示順 AS 大分類表示順, 0 AS 中分類表示順, 0 AS 小分類表示順";
                        db_sql += " FROM 大分類マスタ";
                        db_sql += " ORDER BY 大分類表示順, 中分類表示順, 小分類表示順";
                        break;
                }

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                // The display-order columns are selected only for the ORDER BY and are not read
                // into the array.
                Data_MstShoBunrui = new 小分類マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstShoBunrui = (小分類マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstShoBunrui, new 小分類マスタレイアウト[idx + 1]);

                    Data_MstShoBunrui[idx].C01_大分類コード = Conversions.ToInteger(ConvNumber(db_reader["大分類コード"]));
                    Data_MstShoBunrui[idx].C02_中分類コード = Conversions.ToInteger(ConvNumber(db_reader["中分類コード"]));
                    Data_MstShoBunrui[idx].C03_小分類コード = Conversions.ToInteger(ConvNumber(db_reader["小分類コード"]));
                    Data_MstShoBunrui[idx].C05_大分類名 = ConvString(db_reader["大分類名"]);
                    Data_MstShoBunrui[idx].C06_中分類名 = ConvString(db_reader["中分類名"]);
                    Data_MstShoBunrui[idx].C07_小分類名 = ConvString(db_reader["小分類名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 購入先マスタ取得
        /// </summary>
        public void GetMstShop(string WhereSQL = "")
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT 購入先マスタ.*, 消費税マスタ.消費税名";
                db_sql += " FROM 購入先マスタ";
                db_sql += " LEFT JOIN 消費税マスタ";
                db_sql += " ON デフォルト消費税コード = 消費税マスタ.消費税コード";
                if (WhereSQL != "") db_sql += " " + WhereSQL;
                db_sql += " ORDER BY 表示順";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_MstShop = new 購入先マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstShop = (購入先マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstShop, new 購入先マスタレイアウト[idx + 1]);

                    Data_MstShop[idx].C01_購入先コード = Conversions.ToInteger(ConvNumber(db_reader["購入先コード"]));
                    Data_MstShop[idx].C02_表示順 = Conversions.ToInteger(ConvNumber(db_reader["表示順"]));
                    Data_MstShop[idx].C03_購入先名 = ConvString(db_reader["購入先名"]);
                    Data_MstShop[idx].C04_デフォルト消費税コード = Conversions.ToInteger(ConvNumber(db_reader["デフォルト消費税コード"]));
                    Data_MstShop[idx].C05_デフォルト消費税名 = ConvString(db_reader["消費税名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 購入先設定
        /// </summary>
        public void SetMstShop()
        {
            // Fully replaces shops and shop details from Data_MstShop and Data_MstShopDetail;
            // unlike the payment and category setters, it does not update ledger rows.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";
                // Both tables are emptied first, so Data_MstShopDetail must hold the details of
                // every shop, not just one.
                db_sql = "DELETE FROM 購入先マスタ";
                db.Execute(db_sql);
                db_sql = "DELETE FROM 購入先詳細マスタ";
                db.Execute(db_sql);

                for (int i = 0; i <= Data_MstShop.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_MstShop[i];

                    // SQLを作成
                    db_sql = "INSERT INTO 購入先マスタ (";
                    db_sql += "購入先コード, 表示順, 購入先名, デフォルト消費税コード";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_購入先コード);
                    db_sql += "," + SQLColumn(dm_mst.C02_表示順);
                    db_sql += "," + SQLColumn(dm_mst.C03_購入先名);
                    // The default tax name from the join is not stored; only the code is.
                    db_sql += "," + SQLColumn(dm_mst.C04_デフォルト消費税コード);
                    db_sql += ")";

                    // SQLを実行
                    db.Execute(db_sql);
                }

                for (int i = 0; i <= Data_MstShopDetail.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_MstShopDetail[i];

                    // SQLを作成
                    db_sql = "INSERT INTO 購入先詳細マスタ (";
                    db_sql += "購入先コード, 購入先詳細コード, 表示順, 購入先詳細名";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_購入先コード);
                    db_sql += "," + SQLColumn(dm_mst.C02_購入先詳細コード);
                    db_sql += "," + SQLColumn(dm_mst.C03_表示順);
                    db_sql += "," + SQLColumn(dm_mst.C04_購入先詳細名);
                    db_sql += ")";

                    // SQLを実行
                    db.Execute(db_sql);
                }

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        /// <summary>
        /// 購入先詳細マスタ取得
        /// </summary>
        public void GetMstShopDetail(string WhereSQL = "")
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT 購入先詳細マスタ.* FROM 購入先詳細マスタ";
                db_sql += " LEFT JOIN 購入先マスタ ON 購入先マスタ.購入先コード = 購入先詳細マスタ.購入先コード";
                if (WhereSQL != "") db_sql += " " + WhereSQL;
                db_sql += " ORDER BY 購入先マスタ.表示順, 購入先詳細マスタ.表示順";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_MstShopDetail = new 購入先詳細マスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstShopDetail = (購入先詳細マスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstShopDetail, new 購入先詳細マスタレイアウト[idx + 1]);

                    Data_MstShopDetail[idx].C01_購入先コード = Conversions.ToInteger(ConvNumber(db_reader["購入先コード"]));
                    Data_MstShopDetail[idx].C02_購入先詳細コード = Conversions.ToInteger(ConvNumber(db_reader["購入先詳細コード"]));
                    Data_MstShopDetail[idx].C03_表示順 = Conversions.ToInteger(ConvNumber(db_reader["表示順"]));
                    Data_MstShopDetail[idx].C04_購入先詳細名 = ConvString(db_reader["購入先詳細名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 購入先詳細設定
        /// </summary>
        public void SetMstShopDetail(int ShopCode)
        {
            // Replaces the detail rows of one shop inside a transaction, leaving the other shops'
            // details in place.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";
                db_sql = "DELETE FROM 購入先詳細マスタ";
                db_sql += " WHERE 購入先コード = " + SQLColumn(ShopCode);
                db.Execute(db_sql);

                // Each element is inserted with its own C01_購入先コード rather than ShopCode, so the
                // array is expected to hold only that shop's rows.
                for (int i = 0; i <= Data_MstShopDetail.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_MstShopDetail[i];

                    // SQLを作成
                    db_sql = "INSERT INTO 購入先詳細マスタ (";
                    db_sql += "購入先コード, 購入先詳細コード, 表示順, 購入先詳細名";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_購入先コード);
                    db_sql += "," + SQLColumn(dm_mst.C02_購入先詳細コード);
                    db_sql += "," + SQLColumn(dm_mst.C03_表示順);
                    db_sql += "," + SQLColumn(dm_mst.C04_購入先詳細名);
                    db_sql += ")";

                    // SQLを実行
                    db.Execute(db_sql);
                }

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        /// <summary>
        /// チャージマスタ取得
        /// </summary>
        public void GetMstCharge(string WhereSQL = "")
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT チャージマスタ.*";
                db_sql += ", 入金支払方法マスタ.支払方法名 AS 入金支払方法名, 入金支払方法詳細マスタ.支払方法詳細名 AS 入金支払方法詳細名";
                db_sql += ", 出金支払方法マスタ.支払方法名 AS 出金支払方法名, 出金支払方法詳細マスタ.支払方法詳細名 AS 出金支払方法詳細名";
                db_sql += " FROM チャージマスタ";
                db_sql += " LEFT JOIN 支払方法マスタ AS 入金支払方法マスタ";
                db_sql += " ON チャージマスタ.入金支払方法コード = 入金支払方法マスタ.支払方法コード";
                db_sql += " LEFT JOIN 支払方法詳細マスタ AS 入金支払方法詳細マスタ";
                db_sql += " ON チャージマスタ.入金支払方法コード = 入金支払方法詳細マスタ.支払方法コード";
                db_sql += " AND チャージマスタ.入金支払方法詳細コード = 入金支払方法詳細マスタ.支払方法詳細コード";
                db_sql += " LEFT JOIN 支払方法マスタ AS 出金支払方法マスタ";
                db_sql += " ON チャージマスタ.出金支払方法コード = 出金支払方法マスタ.支払方法コード";
                db_sql += " LEFT JOIN 支払方法詳細マスタ AS 出金支払方法詳細マスタ";
                db_sql += " ON チャージマスタ.出金支払方法コード = 出金支払方法詳細マスタ.支払方法コード";
                db_sql += " AND チャージマスタ.出金支払方法詳細コード = 出金支払方法詳細マスタ.支払方法詳細コード";
                // WhereSQL may refer to チャージマスタ or to the four aliases defined above.
                if (WhereSQL != "") db_sql += " " + WhereSQL;
                db_sql += " ORDER BY チャージマスタ.表示順";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_MstCharge = new チャージマスタレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_MstCharge = (チャージマスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_MstCharge, new チャージマスタレイアウト[idx + 1]);

                    Data_MstCharge[idx].C01_チャージ番号 = Conversions.ToInteger(ConvNumber(db_reader["チャージ番号"]));
                    Data_MstCharge[idx].C02_表示順 = Conversions.ToInteger(ConvNumber(db_reader["表示順"]));
                    Data_MstCharge[idx].C03_チャージ名 = ConvString(db_reader["チャージ名"]);
                    Data_MstCharge[idx].C04_入金支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["入金支払方法コード"]));
                    Data_MstCharge[idx].C05_入金支払方法名 = ConvString(db_reader["入金支払方法名"]);
                    Data_MstCharge[idx].C06_入金支払方法詳細コード = Conversions.ToInteger(ConvNumber(db_reader["入金支払方法詳細コード"]));
                    Data_MstCharge[idx].C07_入金支払方法詳細名 = ConvString(db_reader["入金支払方法詳細名"]);
                    Data_MstCharge[idx].C08_出金支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["出金支払方法コード"]));
                    Data_MstCharge[idx].C09_出金支払方法名 = ConvString(db_reader["出金支払方法名"]);
                    Data_MstCharge[idx].C10_出金支払方法詳細コード = Conversions.ToInteger(ConvNumber(db_reader["出金支払方法詳細コード"]));
                    Data_MstCharge[idx].C11_出金支払方法詳細名 = ConvString(db_reader["出金支払方法詳細名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// チャージ設定
        /// </summary>
        public void SetMstCharge()
        {
            // Fully replaces the charge master from Data_MstCharge; only the number, order, name
            // and the four codes are stored.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";
                db_sql = "DELETE FROM チャージマスタ";
                db.Execute(db_sql);

                for (int i = 0; i <= Data_MstCharge.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_MstCharge[i];

                    // SQLを作成
                    db_sql = "INSERT INTO チャージマスタ (";
                    db_sql += "チャージ番号, 表示順, チャージ名, 入金支払方法コード, 入金支払方法詳細コード, 出金支払方法コード, 出金支払方法詳細コード";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_チャージ番号);
                    db_sql += "," + SQLColumn(dm_mst.C02_表示順);
                    db_sql += "," + SQLColumn(dm_mst.C03_チャージ名);
                    db_sql += "," + SQLColumn(dm_mst.C04_入金支払方法コード);
                    db_sql += "," + SQLColumn(dm_mst.C06_入金支払方法詳細コード);
                    db_sql += "," + SQLColumn(dm_mst.C08_出金支払方法コード);
                    db_sql += "," + SQLColumn(dm_mst.C10_出金支払方法詳細コード);
                    db_sql += ")";

                    // SQLを実行
                    db.Execute(db_sql);
                }

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        /// <summary>
        /// 集計取得
        /// </summary>
        /// <param name="AggregateUnit">1:月別 / 2:年別</param>
        /// <param name="BunruiLevel">1:大分類 / 2:中分類 / 3:小分類</param>
        public void GetAggregateByBunrui(int AggregateUnit, int BunruiLevel, string WhereSQL = "")
        {
            // Sums 税込金額 per period and category, joining each detail row to its header. A second
            // query adds one total row per period, and the combined rows are loaded into
            // Data_Aggregate.
            try
            {
                // SQLを作成
                string db_sql = "";
                string db_group = "";
                // The level picks the grouping columns; codes below the level are returned as
                // constant 0.
                switch (BunruiLevel)
                {
                    case 3: // 小分類
                        db_sql += "SELECT SUM(税込金額) AS 金額, 大分類コード, 中分類コード, 小分類コード";
                        db_group = " GROUP BY 集計日付, 大分類コード, 中分類コード, 小分類コード";
                        break;
                    case 2: // 中分類
                        db_sql += "SELECT SUM(税込金額) AS 金額, 大分類コード, 中分類コード, 0 AS 小分類コード";
                        db_group = " GROUP BY 集計日付, 大分類コード, 中分類コード";
                        break;
                    case 1: // 大分類
                        db_sql += "SELECT SUM(税込金額) AS 金額, 大分類コード, 0 AS 中分類コード, 0 AS 小分類コード";
                        db_group = " GROUP BY 集計日付, 大分類コード";
                        break;
                }
                // 集計日付 is the first 7 characters of 日付 for monthly totals or the first 4 for
                // yearly totals.
                switch (AggregateUnit)
                {
                    case 1: // 月別
                        db_sql += ", SUBSTR(DTL.日付, 1, 7) AS 集計日付";
                        break;
                    case 2: // 年別
                        db_sql += ", SUBSTR(DTL.日付, 1, 4) AS 集計日付";
                        break;
                }
                db_sql += " FROM 出納明細 DTL";
                db_sql += " INNER JOIN 出納ヘッダ HDR";
                db_sql += " ON DTL.日付 = HDR.日付";
                db_sql += " AND DTL.ヘッダ番号 = HDR.ヘッダ番号";
                // WhereSQL must begin with WHERE, and the 種別 = 1 condition is added only together
                // with it, so with no WhereSQL details under every header type are summed.
                if (!string.IsNullOrEmpty(WhereSQL))
                {
                    db_sql += " " + WhereSQL;
                    db_sql += " AND HDR.種別 = " + 1.ToString();
                }
                db_sql += db_group;

                // Sums every detail per period and tags the row with 99999 in each code column, so
                // in the final ORDER BY the total comes after that period's category rows whose
                // codes are below 99999.
                db_sql += " UNION SELECT SUM(税込金額) AS 金額, 99999 AS 大分類コード, 99999 AS 中分類コード, 99999 AS 小分類コード ";
                switch (AggregateUnit)
                {
                    case 1: // 月別
                        db_sql += ", SUBSTR(DTL.日付, 1, 7) AS 集計日付";
                        break;
                    case 2: // 年別
                        db_sql += ", SUBSTR(DTL.日付, 1, 4) AS 集計日付";
                        break;
                }
                db_sql += " FROM 出納明細 DTL";
                db_sql += " INNER JOIN 出納ヘッダ HDR";
                db_sql += " ON DTL.日付 = HDR.日付";
                db_sql += " AND DTL.ヘッダ番号 = HDR.ヘッダ番号";
                if (!string.IsNullOrEmpty(WhereSQL))
                {
                    db_sql += " " + WhereSQL;
                    db_sql += " AND HDR.種別 = " + 1.ToString();
                }
                // The total is grouped by period only, using the same filter as the category rows.
                db_sql += " GROUP BY 集計日付";

                db_sql += " ORDER BY 集計日付, 大分類コード, 中分類コード, 小分類コード";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_Aggregate = new 集計レイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_Aggregate = (集計レイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_Aggregate, new 集計レイアウト[idx + 1]);

                    Data_Aggregate[idx].C01_大分類コード = Conversions.ToInteger(ConvNumber(db_reader["大分類コード"]));
                    Data_Aggregate[idx].C02_中分類コード = Conversions.ToInteger(ConvNumber(db_reader["中分類コード"]));
                    Data_Aggregate[idx].C03_小分類コード = Conversions.ToInteger(ConvNumber(db_reader["小分類コード"]));
                    Data_Aggregate[idx].C04_日付 = ConvString(db_reader["集計日付"]);
                    // Example, monthly at level 1: 大 1 = 800 and 大 2 = 1200 in one month give
                    // (1,0,0,800), (2,0,0,1200) and (99999,99999,99999,2000).
                    Data_Aggregate[idx].C05_金額 = Conversions.ToInteger(ConvNumber(db_reader["金額"]));
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 出納一覧取得
        /// </summary>
        /// <param name="WhereSQL"></param>
        public void GetAccountList(string WhereSQL)
        {
            // Builds one list entry per header, with its detail names joined into C01_内容 and the
            // payment method of amount row 1.
            try
            {
                // SQLを作成
                string db_sql = "SELECT HDR.*, DTL.品名, AMR.支払方法コード AS 明細支払方法コード, PAYM.支払方法名, AMR.支払方法詳細コード AS 明細支払方法詳細コード, PAYDTL.支払方法詳細名";
                db_sql += " FROM 出納ヘッダ HDR";
                db_sql += " LEFT JOIN 出納明細 DTL";
                db_sql += " ON HDR.日付 = DTL.日付";
                db_sql += " AND HDR.ヘッダ番号 = DTL.ヘッダ番号";
                db_sql += " LEFT JOIN 出納金額 AMR";
                db_sql += " ON HDR.日付 = AMR.日付";
                db_sql += " AND HDR.ヘッダ番号 = AMR.ヘッダ番号";
                // Only amount row 1 is joined, so each detail row appears once; the entry's
                // payment fields show that first amount's method.
                db_sql += " AND AMR.金額番号 = 1";
                db_sql += " LEFT JOIN 支払方法マスタ PAYM";
                db_sql += " ON AMR.支払方法コード = PAYM.支払方法コード";
                db_sql += " LEFT JOIN 支払方法詳細マスタ PAYDTL";
                db_sql += " ON AMR.支払方法コード = PAYDTL.支払方法コード";
                db_sql += " AND AMR.支払方法詳細コード = PAYDTL.支払方法詳細コード";
                // WhereSQL supplies any WHERE and ORDER BY; the loop below expects the rows of one
                // header to arrive one after another.
                db_sql += " " + WhereSQL;

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_AccountList = new 出納一覧レイアウト[0];
                string idx_db_w01 = "";
                int idx_db_w02 = 0;
                int idx = 0;
                while (db_reader.Read())
                {
                    // A new entry starts when (日付, ヘッダ番号) changes; later rows for the same header
                    // only add their 品名.
                    if (idx_db_w01 != ConvString(db_reader["日付"]) || idx_db_w02 != Conversions.ToDouble(ConvNumber(db_reader["ヘッダ番号"])))
                    {
                        idx_db_w01 = ConvString(db_reader["日付"]);
                        idx_db_w02 = Conversions.ToInteger(ConvNumber(db_reader["ヘッダ番号"]));

                        Data_AccountList = (出納一覧レイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_AccountList, new 出納一覧レイアウト[idx + 1]);

                        Data_AccountList[idx].出納ヘッダ.C01_日付 = ConvString(db_reader["日付"]);
                        Data_AccountList[idx].出納ヘッダ.C02_ヘッダ番号 = Conversions.ToInteger(ConvNumber(db_reader["ヘッダ番号"]));
                        Data_AccountList[idx].出納ヘッダ.C03_種別 = Conversions.ToInteger(ConvNumber(db_reader["種別"]));
                        Data_AccountList[idx].出納ヘッダ.C04_ショップ名 = ConvString(db_reader["ショップ名"]);
                        Data_AccountList[idx].出納ヘッダ.C05_店舗名 = ConvString(db_reader["店舗名"]);
                        Data_AccountList[idx].出納ヘッダ.C06_支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法コード"]));
                        Data_AccountList[idx].出納ヘッダ.C07_支払方法詳細コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法詳細コード"]));
                        Data_AccountList[idx].出納ヘッダ.C08_明細合計 = Conversions.ToInteger(ConvNumber(db_reader["明細合計"]));
                        Data_AccountList[idx].出納ヘッダ.C09_金額合計 = Conversions.ToInteger(ConvNumber(db_reader["金額合計"]));
                        Data_AccountList[idx].出納ヘッダ.C10_備考 = ConvString(db_reader["備考"]);
                        // Stored as text via ConvNumber, so it reads "0" when amount row 1 does
                        // not exist.
                        Data_AccountList[idx].C02_支払方法コード = ConvNumber(db_reader["明細支払方法コード"]);
                        Data_AccountList[idx].C03_支払方法名 = ConvString(db_reader["支払方法名"]);
                        Data_AccountList[idx].C04_支払方法詳細コード = ConvNumber(db_reader["明細支払方法詳細コード"]);
                        Data_AccountList[idx].C05_支払方法詳細名 = ConvString(db_reader["支払方法詳細名"]);

                        idx += 1;
                    }

                    // A header without details gets one row with NULL 品名 from the LEFT JOIN and
                    // keeps an empty 内容; otherwise names join with ", ", so two details give
                    // "Milk, Bread".
                    if (ConvString(db_reader["品名"]) != "")
                    {
                        if (!string.IsNullOrEmpty(Data_AccountList[idx - 1].C01_内容)) Data_AccountList[idx - 1].C01_内容 += ", ";
                        Data_AccountList[idx - 1].C01_内容 += ConvString(db_reader["品名"]);
                    }
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 支払一覧取得
        /// </summary>
        /// <param name="WhereSQL"></param>
        public void GetPaymentList(string WhereSQL)
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT AMR.*, HDR.ショップ名, HDR.店舗名, HDR.種別, HDR.備考 AS ヘッダ備考, DTL.品名";
                db_sql += ", PAYM.支払方法名, PAYDTL.支払方法詳細名";
                db_sql += " FROM 出納金額 AMR";
                db_sql += " LEFT JOIN 出納ヘッダ HDR";
                db_sql += " ON AMR.日付 = HDR.日付";
                db_sql += " AND AMR.ヘッダ番号 = HDR.ヘッダ番号";
                db_sql += " LEFT JOIN 出納明細 DTL";
                db_sql += " ON AMR.日付 = DTL.日付";
                // Joining all detail rows repeats each amount row once per detail; the loop folds
                // these repeats back into one entry.
                db_sql += " AND AMR.ヘッダ番号 = DTL.ヘッダ番号";
                db_sql += " LEFT JOIN 支払方法マスタ PAYM";
                db_sql += " ON AMR.支払方法コード = PAYM.支払方法コード";
                db_sql += " LEFT JOIN 支払方法詳細マスタ PAYDTL";
                db_sql += " ON AMR.支払方法コード = PAYDTL.支払方法コード";
                db_sql += " AND AMR.支払方法詳細コード = PAYDTL.支払方法詳細コード";
                db_sql += " " + WhereSQL;

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_PaymentList = new 支払一覧レイアウト[0];
                string idx_db_w01 = "";
                int idx_db_w02 = 0;
                int idx_db_w03 = 0;
                int idx = 0;
                while (db_reader.Read())
                {
                    // The entry key is (日付, ヘッダ番号, 金額番号), so a header with two amount rows yields
                    // two entries, each with the full list of detail names.
                    if (idx_db_w01 != ConvString(db_reader["日付"])
                        || idx_db_w02 != Conversions.ToDouble(ConvNumber(db_reader["ヘッダ番号"]))
                        || idx_db_w03 != Conversions.ToDouble(ConvNumber(db_reader["金額番号"])))
                    {
                        idx_db_w01 = ConvString(db_reader["日付"]);
                        idx_db_w02 = Conversions.ToInteger(ConvNumber(db_reader["ヘッダ番号"]));
                        idx_db_w03 = Conversions.ToInteger(ConvNumber(db_reader["金額番号"]));

                        Data_PaymentList = (支払一覧レイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_PaymentList, new 支払一覧レイアウト[idx + 1]);

                        Data_PaymentList[idx].出納金額.C01_日付 = ConvString(db_reader["日付"]);
                        Data_PaymentList[idx].出納金額.C02_ヘッダ番号 = Conversions.ToInteger(ConvNumber(db_reader["ヘッダ番号"]));
                        Data_PaymentList[idx].出納金額.C03_金額番号 = Conversions.ToInteger(ConvNumber(db_reader["金額番号"]));
                        Data_PaymentList[idx].出納金額.C05_支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法コード"]));
                        Data_PaymentList[idx].出納金額.C06_支払方法名 = ConvString(db_reader["支払方法名"]);
                        Data_PaymentList[idx].出納金額.C07_支払方法詳細コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法詳細コード"]));
                        Data_PaymentList[idx].出納金額.C08_支払方法詳細名 = ConvString(db_reader["支払方法詳細名"]);
                        Data_PaymentList[idx].出納金額.C09_金額 = Conversions.ToInteger(ConvNumber(db_reader["金額"]));
                        Data_PaymentList[idx].出納金額.C10_備考 = ConvString(db_reader["備考"]);
                        // C04_入出金区分 is not read here and stays 0.
                        Data_PaymentList[idx].出納金額.C11_確認フラグ = Conversions.ToInteger(ConvNumber(db_reader["確認フラグ"]));
                        Data_PaymentList[idx].C01_ショップ名 = ConvString(db_reader["ショップ名"]);
                        Data_PaymentList[idx].C02_店舗名 = ConvString(db_reader["店舗名"]);
                        Data_PaymentList[idx].C03_種別 = Conversions.ToInteger(ConvNumber(db_reader["種別"]));
                        Data_PaymentList[idx].C05_備考 = ConvString(db_reader["ヘッダ備考"]);

                        idx += 1;
                    }

                    if (ConvString(db_reader["品名"]) != "")
                    {
                        if (!string.IsNullOrEmpty(Data_PaymentList[idx - 1].C04_内容)) Data_PaymentList[idx - 1].C04_内容 += ", ";
                        Data_PaymentList[idx - 1].C04_内容 += ConvString(db_reader["品名"]);
                    }
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 商品一覧取得
        /// </summary>
        /// <param name="WhereSQL"></param>
        public void GetProductList(string WhereSQL)
        {
            // Produces one entry per detail row, without grouping, with its header's shop and
            // store names and its category names attached.
            try
            {
                // SQLを作成
                string db_sql = "SELECT DTL.*, HDR.ショップ名, HDR.店舗名, 大分類マスタ.大分類名, 中分類マスタ.中分類名, 小分類マスタ.小分類名 FROM 出納明細 DTL";
                db_sql += " LEFT JOIN 出納ヘッダ HDR";
                db_sql += " ON HDR.日付 = DTL.日付";
                db_sql += " AND HDR.ヘッダ番号 = DTL.ヘッダ番号";
                db_sql += " LEFT JOIN 大分類マスタ";
                db_sql += " ON DTL.大分類コード = 大分類マスタ.大分類コード";
                db_sql += " LEFT JOIN 中分類マスタ";
                db_sql += " ON DTL.大分類コード = 中分類マスタ.大分類コード";
                db_sql += " AND DTL.中分類コード = 中分類マスタ.中分類コード";
                db_sql += " LEFT JOIN 小分類マスタ";
                db_sql += " ON DTL.大分類コード = 小分類マスタ.大分類コード";
                db_sql += " AND DTL.中分類コード = 小分類マスタ.中分類コード";
                db_sql += " AND DTL.小分類コード = 小分類マスタ.小分類コード";
                // WhereSQL may refer to DTL, HDR or the category tables and supplies any ordering.
                db_sql += " " + WhereSQL;

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_ProductList = new 商品一覧レイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_ProductList = (商品一覧レイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_ProductList, new 商品一覧レイアウト[idx + 1]);

                    Data_ProductList[idx].出納明細.C01_日付 = ConvString(db_reader["日付"]);
                    Data_ProductList[idx].出納明細.C02_ヘッダ番号 = Conversions.ToInteger(ConvNumber(db_reader["ヘッダ番号"]));
                    Data_ProductList[idx].出納明細.C03_明細番号 = Conversions.ToInteger(ConvNumber(db_reader["明細番号"]));
                    Data_ProductList[idx].出納明細.C04_品名 = ConvString(db_reader["品名"]);
                    Data_ProductList[idx].出納明細.C05_大分類コード = Conversions.ToInteger(ConvNumber(db_reader["大分類コード"]));
                    Data_ProductList[idx].出納明細.C06_大分類名 = ConvString(db_reader["大分類名"]);
                    Data_ProductList[idx].出納明細.C07_中分類コード = Conversions.ToInteger(ConvNumber(db_reader["中分類コード"]));
                    Data_ProductList[idx].出納明細.C08_中分類名 = ConvString(db_reader["中分類名"]);
                    Data_ProductList[idx].出納明細.C09_小分類コード = Conversions.ToInteger(ConvNumber(db_reader["小分類コード"]));
                    Data_ProductList[idx].出納明細.C10_小分類名 = ConvString(db_reader["小分類名"]);
                    Data_ProductList[idx].出納明細.C11_単価 = Conversions.ToInteger(ConvNumber(db_reader["単価"]));
                    Data_ProductList[idx].出納明細.C12_数量 = Conversions.ToSingle(ConvNumber(db_reader["数量"]));
                    Data_ProductList[idx].出納明細.C13_金額 = Conversions.ToInteger(ConvNumber(db_reader["金額"]));
                    Data_ProductList[idx].出納明細.C14_消費税コード = Conversions.ToInteger(ConvNumber(db_reader["消費税コード"]));
                    Data_ProductList[idx].出納明細.C15_消費税名 = ConvString(db_reader["消費税名"]);
                    Data_ProductList[idx].出納明細.C16_税率 = Conversions.ToSingle(ConvNumber(db_reader["税率"]));
                    Data_ProductList[idx].出納明細.C17_税込金額 = Conversions.ToInteger(ConvNumber(db_reader["税込金額"]));
                    Data_ProductList[idx].出納明細.C18_備考 = ConvString(db_reader["備考"]);
                    Data_ProductList[idx].出納ヘッダ.C04_ショップ名 = ConvString(db_reader["ショップ名"]);
                    Data_ProductList[idx].出納ヘッダ.C05_店舗名 = ConvString(db_reader["店舗名"]);

                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        #endregion

        #region "入力"

        /// <summary>
        /// 残高取得
        /// </summary>
        /// <param name="Hiduke"></param>
        /// <param name="HeaderNo"></param>
        /// <param name="PaymentMethod"></param>
        /// <param name="PaymentDetail"></param>
        /// <param name="ExistBalance"></param>
        /// <returns></returns>
        public int GetBalance(string Hiduke, int HeaderNo, int PaymentMethod, int PaymentDetail, ref bool ExistBalance)
        {
            // Returns the balance of one payment method and detail at a point in the ledger. The
            // 金額 of the most recent 種別 3 header on that method before the point is the starting
            // value; later 入金 (区分 1) is added and later 出金 (区分 2) subtracted. ExistBalance reports
            // whether such a header was found, and Data_AccountHeader is replaced by it or left
            // empty.
            int ret;
            try
            {
                ExistBalance = false;

                // SQLを作成
                string db_sql = "SELECT HDR.*, AMT.金額";
                db_sql += " FROM 出納ヘッダ HDR";
                db_sql += " INNER JOIN 出納金額 AMT";
                db_sql += " ON HDR.日付 = AMT.日付";
                db_sql += " AND HDR.ヘッダ番号 = AMT.ヘッダ番号";
                // The method and detail filters sit in the INNER JOIN, so only headers holding an
                // amount row on that method qualify.
                db_sql += " AND AMT.支払方法コード = " + PaymentMethod.ToString();
                db_sql += " AND AMT.支払方法詳細コード = " + PaymentDetail.ToString();
                db_sql += " AND HDR.種別 = " + 3.ToString();
                // HeaderNo 0 counts the whole of Hiduke; otherwise the range is earlier dates plus
                // lower-numbered headers on the same date. 日付 values are compared as text.
                if (HeaderNo == 0)
                {
                    db_sql += " WHERE HDR.日付 <= " + SQLColumn(Hiduke);
                }
                else
                {
                    db_sql += " WHERE HDR.日付 < " + SQLColumn(Hiduke);
                    db_sql += " OR (HDR.日付 = " + SQLColumn(Hiduke);
                    db_sql += " AND HDR.ヘッダ番号 < " + SQLColumn(HeaderNo) + ")";
                }
                // Newest first, so the first row read is the anchor; if it has several matching
                // amount rows, the highest 金額番号 is used.
                db_sql += " ORDER BY HDR.日付 DESC, HDR.ヘッダ番号 DESC, AMT.金額番号 DESC";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_AccountHeader = new 出納ヘッダレイアウト[0];
                int balance = 0;
                if (db_reader.Read())
                {
                    Data_AccountHeader = (出納ヘッダレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_AccountHeader, new 出納ヘッダレイアウト[1]);

                    Data_AccountHeader[0].C01_日付 = ConvString(db_reader["日付"]);
                    Data_AccountHeader[0].C02_ヘッダ番号 = Conversions.ToInteger(ConvNumber(db_reader["ヘッダ番号"]));
                    Data_AccountHeader[0].C03_種別 = Conversions.ToInteger(ConvNumber(db_reader["種別"]));
                    Data_AccountHeader[0].C04_ショップ名 = ConvString(db_reader["ショップ名"]);
                    Data_AccountHeader[0].C05_店舗名 = ConvString(db_reader["店舗名"]);
                    Data_AccountHeader[0].C06_支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法コード"]));
                    Data_AccountHeader[0].C07_支払方法詳細コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法詳細コード"]));
                    Data_AccountHeader[0].C08_明細合計 = Conversions.ToInteger(ConvNumber(db_reader["明細合計"]));
                    Data_AccountHeader[0].C09_金額合計 = Conversions.ToInteger(ConvNumber(db_reader["金額合計"]));
                    Data_AccountHeader[0].C10_備考 = ConvString(db_reader["備考"]);
                    balance = Conversions.ToInteger(ConvNumber(db_reader["金額"]));
                    ExistBalance = true;
                }

                db_reader.Close();

                // SQLを作成
                db_sql = "SELECT SUM(CASE WHEN 入出金区分 = " + 2.ToString() + " THEN 金額 ELSE 0 END) AS 出金合計";
                db_sql += ", SUM(CASE WHEN 入出金区分 = " + 1.ToString() + " THEN 金額 ELSE 0 END) AS 入金合計";
                db_sql += " FROM 出納金額";
                // This second query does not filter on 種別, so amounts under every header type
                // count toward the movement.
                db_sql += " WHERE 支払方法コード = " + PaymentMethod.ToString();
                db_sql += " AND 支払方法詳細コード = " + PaymentDetail.ToString();
                if (HeaderNo == 0)
                {
                    db_sql += " AND 日付 <= " + SQLColumn(Hiduke);
                }
                else
                {
                    db_sql += " AND (日付 < " + SQLColumn(Hiduke);
                    db_sql += " OR (日付 = " + SQLColumn(Hiduke);
                    db_sql += " AND ヘッダ番号 < " + SQLColumn(HeaderNo) + "))";
                }
                // With an anchor, only amounts strictly after it count, which leaves out the
                // anchor header's own rows.
                if (Data_AccountHeader.Count() > 0)
                {
                    db_sql += " AND (日付 > " + SQLColumn(Data_AccountHeader[0].C01_日付);
                    db_sql += " OR (日付 = " + SQLColumn(Data_AccountHeader[0].C01_日付);
                    db_sql += " AND ヘッダ番号 > " + SQLColumn(Data_AccountHeader[0].C02_ヘッダ番号);
                    db_sql += "))";
                }

                // SQLを実行
                db_reader = db.ExecuteReader(db_sql);

                int out_total = 0;
                int in_total = 0;
                if (db_reader.Read())
                {
                    out_total = Conversions.ToInteger(ConvNumber(db_reader["出金合計"]));
                    in_total = Conversions.ToInteger(ConvNumber(db_reader["入金合計"]));
                }

                db_reader.Close();

                // Example: an anchor of 10000 followed by 出金 3000 and 入金 500 gives 7500. With no
                // anchor, balance is 0 and the sums run from the start of the ledger.
                ret = balance - out_total + in_total;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// 出納ヘッダ取得
        /// </summary>
        /// <param name="WhereSQL"></param>
        public void GetAccountHeader(string WhereSQL)
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT * FROM 出納ヘッダ";
                // WhereSQL is appended directly after the table name and supplies any WHERE and
                // ORDER BY.
                db_sql += " " + WhereSQL;

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_AccountHeader = new 出納ヘッダレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_AccountHeader = (出納ヘッダレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_AccountHeader, new 出納ヘッダレイアウト[idx + 1]);

                    Data_AccountHeader[idx].C01_日付 = ConvString(db_reader["日付"]);
                    Data_AccountHeader[idx].C02_ヘッダ番号 = Conversions.ToInteger(ConvNumber(db_reader["ヘッダ番号"]));
                    Data_AccountHeader[idx].C03_種別 = Conversions.ToInteger(ConvNumber(db_reader["種別"]));
                    Data_AccountHeader[idx].C04_ショップ名 = ConvString(db_reader["ショップ名"]);
                    Data_AccountHeader[idx].C05_店舗名 = ConvString(db_reader["店舗名"]);
                    Data_AccountHeader[idx].C06_支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法コード"]));
                    Data_AccountHeader[idx].C07_支払方法詳細コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法詳細コード"]));
                    Data_AccountHeader[idx].C08_明細合計 = Conversions.ToInteger(ConvNumber(db_reader["明細合計"]));
                    Data_AccountHeader[idx].C09_金額合計 = Conversions.ToInteger(ConvNumber(db_reader["金額合計"]));
                    Data_AccountHeader[idx].C10_備考 = ConvString(db_reader["備考"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// サジェスト用ショップ名取得
        /// </summary>
        public void GetSuggestShop()
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT DISTINCT ショップ名 FROM 出納ヘッダ";
                db_sql += " ORDER BY ショップ名";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_AccountHeader = new 出納ヘッダレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_AccountHeader = (出納ヘッダレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_AccountHeader, new 出納ヘッダレイアウト[idx + 1]);
                    Data_AccountHeader[idx].C04_ショップ名 = ConvString(db_reader["ショップ名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// サジェスト用店舗名取得
        /// </summary>
        /// <param name="WhereSQL"></param>
        public void GetSuggestShopDetail(string WhereSQL)
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT DISTINCT 店舗名 FROM 出納ヘッダ";
                db_sql += " " + WhereSQL;
                db_sql += " ORDER BY 店舗名";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_AccountHeader = new 出納ヘッダレイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_AccountHeader = (出納ヘッダレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_AccountHeader, new 出納ヘッダレイアウト[idx + 1]);
                    Data_AccountHeader[idx].C05_店舗名 = ConvString(db_reader["店舗名"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 出納明細取得
        /// </summary>
        /// <param name="WhereSQL"></param>
        public void GetAccountDetail(string WhereSQL)
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT 出納明細.*, 大分類マスタ.大分類名, 中分類マスタ.中分類名, 小分類マスタ.小分類名 FROM 出納明細";
                db_sql += " LEFT JOIN 大分類マスタ";
                db_sql += " ON 出納明細.大分類コード = 大分類マスタ.大分類コード";
                db_sql += " LEFT JOIN 中分類マスタ";
                db_sql += " ON 出納明細.大分類コード = 中分類マスタ.大分類コード";
                db_sql += " AND 出納明細.中分類コード = 中分類マスタ.中分類コード";
                db_sql += " LEFT JOIN 小分類マスタ";
                db_sql += " ON 出納明細.大分類コード = 小分類マスタ.大分類コード";
                db_sql += " AND 出納明細.中分類コード = 小分類マスタ.中分類コード";
                db_sql += " AND 出納明細.小分類コード = 小分類マスタ.小分類コード";
                db_sql += " " + WhereSQL;

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_AccountDetail = new 出納明細レイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_AccountDetail = (出納明細レイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_AccountDetail, new 出納明細レイアウト[idx + 1]);

                    Data_AccountDetail[idx].C01_日付 = ConvString(db_reader["日付"]);
                    Data_AccountDetail[idx].C02_ヘッダ番号 = Conversions.ToInteger(ConvNumber(db_reader["ヘッダ番号"]));
                    Data_AccountDetail[idx].C03_明細番号 = Conversions.ToInteger(ConvNumber(db_reader["明細番号"]));
                    Data_AccountDetail[idx].C04_品名 = ConvString(db_reader["品名"]);
                    Data_AccountDetail[idx].C05_大分類コード = Conversions.ToInteger(ConvNumber(db_reader["大分類コード"]));
                    Data_AccountDetail[idx].C06_大分類名 = ConvString(db_reader["大分類名"]);
                    Data_AccountDetail[idx].C07_中分類コード = Conversions.ToInteger(ConvNumber(db_reader["中分類コード"]));
                    Data_AccountDetail[idx].C08_中分類名 = ConvString(db_reader["中分類名"]);
                    Data_AccountDetail[idx].C09_小分類コード = Conversions.ToInteger(ConvNumber(db_reader["小分類コード"]));
                    Data_AccountDetail[idx].C10_小分類名 = ConvString(db_reader["小分類名"]);
                    Data_AccountDetail[idx].C11_単価 = Conversions.ToInteger(ConvNumber(db_reader["単価"]));
                    Data_AccountDetail[idx].C12_数量 = Conversions.ToSingle(ConvNumber(db_reader["数量"]));
                    Data_AccountDetail[idx].C13_金額 = Conversions.ToInteger(ConvNumber(db_reader["金額"]));
                    Data_AccountDetail[idx].C14_消費税コード = Conversions.ToInteger(ConvNumber(db_reader["消費税コード"]));
                    // 消費税名 and 税率 are the values SetAccount stored on the row, not lookups in the
                    // tax master.
                    Data_AccountDetail[idx].C15_消費税名 = ConvString(db_reader["消費税名"]);
                    Data_AccountDetail[idx].C16_税率 = Conversions.ToSingle(ConvNumber(db_reader["税率"]));
                    Data_AccountDetail[idx].C17_税込金額 = Conversions.ToInteger(ConvNumber(db_reader["税込金額"]));
                    Data_AccountDetail[idx].C18_備考 = ConvString(db_reader["備考"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// サジェスト用品名取得
        /// </summary>
        public void GetSuggestHinmei()
        {
            // Keeps one entry per distinct 品名, taking its first row in sort order, which is the
            // row with the smallest code triple.
            try
            {
                // SQLを作成
                string db_sql = "SELECT 品名, 大分類コード, 中分類コード, 小分類コード FROM 出納明細";
                db_sql += " ORDER BY 品名, 大分類コード, 中分類コード, 小分類コード";

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_AccountDetail = new 出納明細レイアウト[0];
                string w01 = "";
                int idx = 0;
                while (db_reader.Read())
                {
                    // Example: rows for "Tea" coded (2,1,0) and (1,4,2) keep (1,4,2). Because w01
                    // starts as "", rows whose 品名 is empty or NULL never start an entry.
                    if (w01 != ConvString(db_reader["品名"]))
                    {
                        w01 = ConvString(db_reader["品名"]);
                        Data_AccountDetail = (出納明細レイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_AccountDetail, new 出納明細レイアウト[idx + 1]);
                        Data_AccountDetail[idx].C04_品名 = ConvString(db_reader["品名"]);
                        Data_AccountDetail[idx].C05_大分類コード = Conversions.ToInteger(ConvNumber(db_reader["大分類コード"]));
                        Data_AccountDetail[idx].C07_中分類コード = Conversions.ToInteger(ConvNumber(db_reader["中分類コード"]));
                        Data_AccountDetail[idx].C09_小分類コード = Conversions.ToInteger(ConvNumber(db_reader["小分類コード"]));
                        idx += 1;
                    }
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 出納金額取得
        /// </summary>
        /// <param name="WhereSQL"></param>
        public void GetAccountAmount(string WhereSQL)
        {
            try
            {
                // SQLを作成
                string db_sql = "SELECT 出納金額.*, 支払方法マスタ.支払方法名, 支払方法詳細マスタ.支払方法詳細名";
                db_sql += " FROM 出納金額";
                db_sql += " LEFT JOIN 支払方法マスタ";
                db_sql += " ON 出納金額.支払方法コード = 支払方法マスタ.支払方法コード";
                db_sql += " LEFT JOIN 支払方法詳細マスタ";
                db_sql += " ON 出納金額.支払方法コード = 支払方法詳細マスタ.支払方法コード";
                db_sql += " AND 出納金額.支払方法詳細コード = 支払方法詳細マスタ.支払方法詳細コード";
                db_sql += " " + WhereSQL;

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                Data_AccountAmount = new 出納金額レイアウト[0];
                int idx = 0;
                while (db_reader.Read())
                {
                    Data_AccountAmount = (出納金額レイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(Data_AccountAmount, new 出納金額レイアウト[idx + 1]);

                    Data_AccountAmount[idx].C01_日付 = ConvString(db_reader["日付"]);
                    Data_AccountAmount[idx].C02_ヘッダ番号 = Conversions.ToInteger(ConvNumber(db_reader["ヘッダ番号"]));
                    Data_AccountAmount[idx].C03_金額番号 = Conversions.ToInteger(ConvNumber(db_reader["金額番号"]));
                    Data_AccountAmount[idx].C04_入出金区分 = Conversions.ToInteger(ConvNumber(db_reader["入出金区分"]));
                    Data_AccountAmount[idx].C05_支払方法コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法コード"]));
                    Data_AccountAmount[idx].C06_支払方法名 = ConvString(db_reader["支払方法名"]);
                    Data_AccountAmount[idx].C07_支払方法詳細コード = Conversions.ToInteger(ConvNumber(db_reader["支払方法詳細コード"]));
                    Data_AccountAmount[idx].C08_支払方法詳細名 = ConvString(db_reader["支払方法詳細名"]);
                    Data_AccountAmount[idx].C09_金額 = Conversions.ToInteger(ConvNumber(db_reader["金額"]));
                    // 入出金区分 and 確認フラグ are loaded here so SetAccount and SetAmmount can write them
                    // back unchanged.
                    Data_AccountAmount[idx].C11_確認フラグ = Conversions.ToInteger(ConvNumber(db_reader["確認フラグ"]));
                    Data_AccountAmount[idx].C10_備考 = ConvString(db_reader["備考"]);
                    idx += 1;
                }

                db_reader.Close();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 指定日の出納ヘッダ最大番号取得
        /// </summary>
        /// <returns></returns>
        public int GetAccountHeaderMaxNo(string dt)
        {
            // Returns the highest ヘッダ番号 stored for date dt. No header on that date gives NULL,
            // read as 0, so callers adding 1 start at 1.
            int ret;
            try
            {
                int index = 0;

                // An empty dt becomes NULL through SQLColumn, matches nothing and returns 0.
                string db_sql = "SELECT MAX(ヘッダ番号) AS 最大番号 FROM 出納ヘッダ WHERE 日付 = " + SQLColumn(dt);

                // SQLを実行
                Mono.Data.Sqlite.SqliteDataReader db_reader = db.ExecuteReader(db_sql);

                // データ判定
                if (db_reader.Read())
                {
                    index = Conversions.ToInteger(ConvNumber(db_reader["最大番号"]));
                }

                db_reader.Close();

                // 結果を設定
                ret = index;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// 出納設定
        /// </summary>
        public void SetAccount(string HeaderDate = "")
        {
            // Writes each staged header, with its matching details and amounts, in one
            // transaction. Existing rows for a header are deleted and reinserted, new headers get
            // the next number on their date, and the number used is written back into
            // Data_AccountHeader.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";
                int hdrNo;

                for (int i = 0; i <= Data_AccountHeader.Count() - 1; i++)
                {
                    // Taken by ref so the number assigned at the end of the loop lands in the
                    // array element and the caller sees it.
                    ref var dm_mst = ref Data_AccountHeader[i];

                    hdrNo = dm_mst.C02_ヘッダ番号;

                    // Three cases. Number 0 is a new header numbered max+1 on its date. A non-zero
                    // number whose date differs from HeaderDate has its rows under (HeaderDate,
                    // number) deleted and is renumbered on its own date. Otherwise its rows are
                    // deleted and reinserted under the same number. GetAccountHeaderMaxNo runs on
                    // the same connection inside the transaction, so headers inserted earlier in
                    // this loop are counted.
                    if (dm_mst.C02_ヘッダ番号 == 0)
                    {
                        // ヘッダ番号を取得
                        hdrNo = GetAccountHeaderMaxNo(dm_mst.C01_日付) + 1;
                    }
                    else if (HeaderDate != dm_mst.C01_日付)
                    {
                        // 出納ヘッダを削除
                        db_sql = "DELETE FROM 出納ヘッダ WHERE 日付 = " + SQLColumn(HeaderDate);
                        db_sql += " AND ヘッダ番号 = " + SQLColumn(hdrNo);
                        db.Execute(db_sql);

                        // 出納明細を削除
                        db_sql = "DELETE FROM 出納明細 WHERE 日付 = " + SQLColumn(HeaderDate);
                        db_sql += " AND ヘッダ番号 = " + SQLColumn(hdrNo);
                        db.Execute(db_sql);

                        // 出納金額を削除
                        db_sql = "DELETE FROM 出納金額 WHERE 日付 = " + SQLColumn(HeaderDate);
                        db_sql += " AND ヘッダ番号 = " + SQLColumn(hdrNo);
                        db.Execute(db_sql);

                        // ヘッダ番号を取得
                        hdrNo = GetAccountHeaderMaxNo(dm_mst.C01_日付) + 1;
                    }
                    else
                    {
                        // 出納ヘッダを削除
                        db_sql = "DELETE FROM 出納ヘッダ WHERE 日付 = " + SQLColumn(dm_mst.C01_日付);
                        // Deleting from all three tables before reinserting lets details or
                        // amounts removed during editing disappear.
                        db_sql += " AND ヘッダ番号 = " + SQLColumn(hdrNo);
                        db.Execute(db_sql);

                        // 出納明細を削除
                        db_sql = "DELETE FROM 出納明細 WHERE 日付 = " + SQLColumn(dm_mst.C01_日付);
                        db_sql += " AND ヘッダ番号 = " + SQLColumn(hdrNo);
                        db.Execute(db_sql);

                        // 出納金額を削除
                        db_sql = "DELETE FROM 出納金額 WHERE 日付 = " + SQLColumn(dm_mst.C01_日付);
                        db_sql += " AND ヘッダ番号 = " + SQLColumn(hdrNo);
                        db.Execute(db_sql);
                    }

                    // 出納ヘッダ登録
                    db_sql = "INSERT INTO 出納ヘッダ (";
                    db_sql += "日付, ヘッダ番号, 種別, ショップ名, 店舗名, 支払方法コード, 支払方法詳細コード, 明細合計, 金額合計";
                    db_sql += ", 備考, 登録日時";
                    db_sql += ") VALUES (";
                    db_sql += SQLColumn(dm_mst.C01_日付);
                    db_sql += "," + SQLColumn(hdrNo);
                    db_sql += "," + SQLColumn(dm_mst.C03_種別);
                    db_sql += "," + SQLColumn(dm_mst.C04_ショップ名);
                    db_sql += "," + SQLColumn(dm_mst.C05_店舗名);
                    db_sql += "," + SQLColumn(dm_mst.C06_支払方法コード);
                    db_sql += "," + SQLColumn(dm_mst.C07_支払方法詳細コード);
                    db_sql += "," + SQLColumn(dm_mst.C08_明細合計);
                    db_sql += "," + SQLColumn(dm_mst.C09_金額合計);
                    db_sql += "," + SQLColumn(dm_mst.C10_備考);
                    // The registration timestamp is taken at insert time; any C99_登録日時 in the
                    // array is not used.
                    db_sql += "," + SQLColumn(DateAndTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                    db_sql += ")";
                    db.Execute(db_sql);

                    // 出納明細登録
                    for (int j = 0; j <= Data_AccountDetail.Count() - 1; j++)
                    {
                        // Children are matched on the header's date and its original number (0 for
                        // a new header) and written under hdrNo; their own C02_ヘッダ番号 in the arrays
                        // is not updated.
                        if (dm_mst.C01_日付 == Data_AccountDetail[j].C01_日付 && dm_mst.C02_ヘッダ番号 == Data_AccountDetail[j].C02_ヘッダ番号)
                        {
                            ref var dm_mt1 = ref Data_AccountDetail[j];
                            db_sql = "INSERT INTO 出納明細 (";
                            db_sql += "日付, ヘッダ番号, 明細番号, 品名, 大分類コード, 中分類コード, 小分類コード, 単価, 数量, 金額, 消費税コード, 消費税名, 税率, 税込金額, 備考, 登録日時";
                            db_sql += ") VALUES (";
                            db_sql += SQLColumn(dm_mt1.C01_日付);
                            db_sql += "," + SQLColumn(hdrNo);
                            db_sql += "," + SQLColumn(dm_mt1.C03_明細番号);
                            db_sql += "," + SQLColumn(dm_mt1.C04_品名);
                            db_sql += "," + SQLColumn(dm_mt1.C05_大分類コード);
                            db_sql += "," + SQLColumn(dm_mt1.C07_中分類コード);
                            db_sql += "," + SQLColumn(dm_mt1.C09_小分類コード);
                            db_sql += "," + SQLColumn(dm_mt1.C11_単価);
                            db_sql += "," + SQLColumn(dm_mt1.C12_数量);
                            db_sql += "," + SQLColumn(dm_mt1.C13_金額);
                            db_sql += "," + SQLColumn(dm_mt1.C14_消費税コード);
                            db_sql += "," + SQLColumn(dm_mt1.C15_消費税名);
                            db_sql += "," + SQLColumn(dm_mt1.C16_税率);
                            db_sql += "," + SQLColumn(dm_mt1.C17_税込金額);
                            db_sql += "," + SQLColumn(dm_mt1.C18_備考);
                            db_sql += "," + SQLColumn(DateAndTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                            db_sql += ")";
                            db.Execute(db_sql);
                        }
                    }

                    // 出納金額登録
                    for (int j = 0; j <= Data_AccountAmount.Count() - 1; j++)
                    {
                        // Amount rows are matched the same way. 確認フラグ is copied from the array, so
                        // reloading amounts with GetAccountAmount before saving keeps existing
                        // flags.
                        if (dm_mst.C01_日付 == Data_AccountAmount[j].C01_日付 && dm_mst.C02_ヘッダ番号 == Data_AccountAmount[j].C02_ヘッダ番号)
                        {
                            ref var dm_mt1 = ref Data_AccountAmount[j];
                            db_sql = "INSERT INTO 出納金額 (";
                            db_sql += "日付, ヘッダ番号, 金額番号, 入出金区分, 支払方法コード, 支払方法詳細コード, 金額, 備考, 登録日時, 確認フラグ";
                            db_sql += ") VALUES (";
                            db_sql += SQLColumn(dm_mt1.C01_日付);
                            db_sql += "," + SQLColumn(hdrNo);
                            db_sql += "," + SQLColumn(dm_mt1.C03_金額番号);
                            db_sql += "," + SQLColumn(dm_mt1.C04_入出金区分);
                            db_sql += "," + SQLColumn(dm_mt1.C05_支払方法コード);
                            db_sql += "," + SQLColumn(dm_mt1.C07_支払方法詳細コード);
                            db_sql += "," + SQLColumn(dm_mt1.C09_金額);
                            db_sql += "," + SQLColumn(dm_mt1.C10_備考);
                            db_sql += "," + SQLColumn(DateAndTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                            db_sql += "," + SQLColumn(dm_mt1.C11_確認フラグ);
                            db_sql += ")";
                            db.Execute(db_sql);
                        }
                    }

                    // 最終登録データ保持
                    dm_mst.C02_ヘッダ番号 = hdrNo;
                }

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                // The rollback also undoes the deletes, so an edited header is not lost when its
                // reinsert fails.
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        /// <summary>
        /// 出納削除
        /// </summary>
        /// <param name="Hiduke"></param>
        /// <param name="HeaderNo"></param>
        public void DeleteAccount(string Hiduke, int HeaderNo)
        {
            // Removes one header with its details and amounts in one transaction; a key that
            // matches nothing changes nothing and raises no error.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";

                // 出納ヘッダを削除
                db_sql = "DELETE FROM 出納ヘッダ WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(HeaderNo);
                db.Execute(db_sql);

                // 出納明細を削除
                db_sql = "DELETE FROM 出納明細 WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(HeaderNo);
                db.Execute(db_sql);

                // 出納金額を削除
                db_sql = "DELETE FROM 出納金額 WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(HeaderNo);
                db.Execute(db_sql);

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        /// <summary>
        /// 出納全削除
        /// </summary>
        public void DeleteAllAccount()
        {
            // Empties the three ledger tables in one transaction; master tables and 制御マスタ are
            // untouched.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";

                // 出納ヘッダを削除
                db_sql = "DELETE FROM 出納ヘッダ";
                db.Execute(db_sql);

                // 出納明細を削除
                db_sql = "DELETE FROM 出納明細";
                db.Execute(db_sql);

                // 出納金額を削除
                db_sql = "DELETE FROM 出納金額";
                db.Execute(db_sql);

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        /// <summary>
        /// 出納ヘッダ番号変更
        /// </summary>
        /// <param name="Hiduke"></param>
        /// <param name="HeaderNo1"></param>
        /// <param name="HeaderNo2"></param>
        public void ChangeAccountHeaderNo(string Hiduke, int HeaderNo1, int HeaderNo2)
        {
            // Swaps two header numbers on one date in all three tables, parking rows at -1. For
            // HeaderNo1 = 1 and HeaderNo2 = 2, the steps are 1→-1, 2→1, then -1→2. Without the
            // parking step, the second update would also catch the rows just moved. Rows already
            // numbered -1 on that date would end up as HeaderNo2.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";

                // 出納ヘッダを入替
                db_sql = "UPDATE 出納ヘッダ";
                db_sql += " SET ヘッダ番号 = " + SQLColumn(-1);
                db_sql += " WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(HeaderNo1);
                db.Execute(db_sql);
                db_sql = "UPDATE 出納ヘッダ";
                db_sql += " SET ヘッダ番号 = " + SQLColumn(HeaderNo1);
                db_sql += " WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(HeaderNo2);
                db.Execute(db_sql);
                db_sql = "UPDATE 出納ヘッダ";
                db_sql += " SET ヘッダ番号 = " + SQLColumn(HeaderNo2);
                db_sql += " WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(-1);
                db.Execute(db_sql);

                // 出納明細を入替
                db_sql = "UPDATE 出納明細";
                db_sql += " SET ヘッダ番号 = " + SQLColumn(-1);
                db_sql += " WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(HeaderNo1);
                db.Execute(db_sql);
                db_sql = "UPDATE 出納明細";
                db_sql += " SET ヘッダ番号 = " + SQLColumn(HeaderNo1);
                db_sql += " WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(HeaderNo2);
                db.Execute(db_sql);
                db_sql = "UPDATE 出納明細";
                db_sql += " SET ヘッダ番号 = " + SQLColumn(HeaderNo2);
                db_sql += " WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(-1);
                db.Execute(db_sql);

                // 出納金額を入替
                db_sql = "UPDATE 出納金額";
                db_sql += " SET ヘッダ番号 = " + SQLColumn(-1);
                db_sql += " WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(HeaderNo1);
                db.Execute(db_sql);
                db_sql = "UPDATE 出納金額";
                db_sql += " SET ヘッダ番号 = " + SQLColumn(HeaderNo1);
                db_sql += " WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(HeaderNo2);
                db.Execute(db_sql);
                db_sql = "UPDATE 出納金額";
                db_sql += " SET ヘッダ番号 = " + SQLColumn(HeaderNo2);
                db_sql += " WHERE 日付 = " + SQLColumn(Hiduke);
                db_sql += " AND ヘッダ番号 = " + SQLColumn(-1);
                db.Execute(db_sql);

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        #endregion

        #region "確認"

        /// <summary>
        /// 出納金額設定
        /// </summary>
        public void SetAmmount()
        {
            // Writes only 確認フラグ for each element of Data_AccountAmount, keyed by (日付, ヘッダ番号,
            // 金額番号). Other fields in the array are ignored, and a key with no matching row changes
            // nothing.
            try
            {
                // トランザクション開始
                db.BeginTran();

                // SQLを作成
                string db_sql = "";

                for (int i = 0; i <= Data_AccountAmount.Count() - 1; i++)
                {
                    ref var dm_mst = ref Data_AccountAmount[i];

                    // SQLを作成
                    db_sql = "UPDATE 出納金額";
                    db_sql += " SET 確認フラグ = " + SQLColumn(dm_mst.C11_確認フラグ);
                    db_sql += " WHERE 日付 = " + SQLColumn(dm_mst.C01_日付);
                    db_sql += " AND ヘッダ番号 = " + SQLColumn(dm_mst.C02_ヘッダ番号);
                    db_sql += " AND 金額番号 = " + SQLColumn(dm_mst.C03_金額番号);

                    // SQLを実行
                    db.Execute(db_sql);
                }

                // トランザクションをコミット
                db.CommitTran();
            }
            catch (Exception ex)
            {
                // Rolling back restores every flag written before the failure.
                Logger.WriteLog(ex.Message);

                // トランザクションをロールバック
                db.RollbackTran();

                throw ex;
            }
        }

        #endregion
    }
}
