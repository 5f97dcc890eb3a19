/*
 * Keeps one SQLite connection, an optional transaction and one reusable command for a database
 * file. OpenDatabase must run before Execute, ExecuteReader or BeginTran. Each execution attaches
 * the current transaction, if there is one, to the command and then clears the command's
 * parameters. BeginTran followed by CommitTran or RollbackTran groups statements. CloseDatabase
 * disposes an open transaction without committing it and then closes the connection.
 */
using Mono.Data.Sqlite;

namespace AppLib
{
    /// <summary>
    /// SQLite データベースへの接続。一つの接続と一つのコマンド（dbCmd）を使い回します。
    /// dbCmd.Parameters に追加したパラメータは、次の Execute／ExecuteReader で使われた後に消えます。
    /// </summary>
    public class SQLiteController
    {
        private readonly string _DBPath;
        private readonly int _TimeOut;

        private SqliteConnection dbCon;
        private SqliteTransaction dbTran;

        /// <summary>
        /// SQL を実行するコマンド。パラメータを渡す時は Execute の前に Parameters に追加します。
        /// </summary>
        public SqliteCommand dbCmd;

        /// <param name="DBPath">データベースファイル</param>
        /// <param name="TimeOut">ロック待ちの秒数</param>
        public SQLiteController(string DBPath, int TimeOut)
        {
            _DBPath = DBPath;
            _TimeOut = TimeOut;
            dbCmd = new SqliteCommand();
        }

        // 接続
        public void OpenDatabase()
        {
            // The same number of seconds is used as the connection's default timeout and as the
            // command timeout.
            dbCon = new SqliteConnection("Data Source=" + _DBPath + ";Version=3;Default Timeout=" + _TimeOut.ToString());
            dbCon.Open();
            dbCmd.Connection = dbCon;
            dbCmd.CommandTimeout = _TimeOut;
        }

        // 切断
        public void CloseDatabase()
        {
            if (dbTran != null)
            {
                dbTran.Dispose();
                dbTran = null;
            }
            if (dbCon != null)
            {
                dbCon.Close();
                dbCon.Dispose();
                dbCon = null;
            }
        }

        // 更新系 SQL の実行
        public int Execute(string SQL)
        {
            try
            {
                dbCmd.CommandText = SQL;
                // This assignment runs on every call, so the statement joins the open transaction,
                // or no transaction when dbTran was reset to null by a commit or rollback.
                dbCmd.Transaction = dbTran;
                return dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Parameters.Clear();
            }
        }

        // 参照系 SQL の実行
        public SqliteDataReader ExecuteReader(string SQL)
        {
            try
            {
                dbCmd.CommandText = SQL;
                dbCmd.Transaction = dbTran;
                return dbCmd.ExecuteReader();
            }
            finally
            {
                // The parameters are cleared as soon as the reader is returned, so a later call
                // starts with an empty parameter list.
                dbCmd.Parameters.Clear();
            }
        }

        // トランザクション開始
        public void BeginTran()
        {
            dbTran = dbCon.BeginTransaction();
        }

        // コミット
        public void CommitTran()
        {
            // This requires an open transaction from BeginTran; unlike RollbackTran, it does not
            // check for null.
            dbTran.Commit();
            dbTran.Dispose();
            dbTran = null;
        }

        // ロールバック（トランザクションがなければ何もしない）
        public void RollbackTran()
        {
            if (dbTran != null)
            {
                dbTran.Rollback();
                dbTran.Dispose();
                dbTran = null;
            }
        }
    }
}
