using System;
using System.IO;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

namespace AccountManager.Tests
{
    /// <summary>
    /// Starts the program once as a first start: the seed database beside the program (here the test host), a data
    /// folder without database or images, MainModule.Main run until its main window is shown, then closed. The jobs
    /// then use the database and image folder the program set up.
    /// </summary>
    public sealed class LedgerFixture
    {
        public LedgerFixture()
        {
            string exe = Application.ExecutablePath;
            File.Copy(SeedDatabase, Path.Combine(Path.GetDirectoryName(exe), Path.GetFileNameWithoutExtension(exe) + ".db"), true);
            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(exe), "Image"));
            foreach (string folder in new[] { "DB", "Image", "Temp" })
            {
                string path = Path.Combine(Common.CommonAppDataPath, folder);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            StartAndClose();
        }

        /// <summary>The seed database the build puts beside the program.</summary>
        public static string SeedDatabase => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "AccountManager", "AccountManager.db");

        /// <summary>Runs MainModule.Main and closes the main window once it is up.</summary>
        public static void StartAndClose()
        {
            Ui.AnswerMessages();
            Ui.WhenOpen<frmMain>(main => main.Close());
            MainModule.Main();
        }

        /// <summary>Removes every entry and image, so a test starts from the masters alone.</summary>
        public void ClearEntries()
        {
            Execute("DELETE FROM 出納ヘッダ");
            Execute("DELETE FROM 出納明細");
            Execute("DELETE FROM 出納金額");
            foreach (string file in Directory.GetFiles(Env.ImageDirectory))
            {
                File.Delete(file);
            }
        }

        public object Scalar(string sql, params object[] values)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, values))
            {
                object value = cmd.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }

        public long Count(string sql, params object[] values)
        {
            return Convert.ToInt64(Scalar(sql, values));
        }

        public void Execute(string sql, params object[] values)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, values))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private static SqliteConnection Open()
        {
            var con = new SqliteConnection("Data Source=" + Common.DBPathName + ";Version=3;Default Timeout=5");
            con.Open();
            return con;
        }

        /// <summary>A command whose values are @p0, @p1... in the order given.</summary>
        private static SqliteCommand Command(SqliteConnection con, string sql, object[] values)
        {
            var cmd = new SqliteCommand(sql, con);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return cmd;
        }
    }

    [CollectionDefinition("Ledger")]
    public class LedgerCollection : ICollectionFixture<LedgerFixture>
    {
    }
}
