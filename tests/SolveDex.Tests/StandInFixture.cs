using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using SqlServerStandIn;
using Xunit;

namespace SolveDex.Tests
{
    /// <summary>
    /// The SQL Server stand-in on 127.0.0.1 (a free port, fresh databases from its schema scripts), with the
    /// login server setting and the company database fields (MOD_TYPE.x1st*) pointed at it.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        private readonly TdsServer _server;

        public StandInFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "SolveDex.Tests." + Guid.NewGuid().ToString("N"));
            var catalog = new DatabaseCatalog(Path.Combine(Folder, "data"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases"));
            _server = new TdsServer(IPAddress.Loopback, 0, catalog);
            _server.Start();
            Server = "127.0.0.1," + _server.Port;
            My.MySettings.Default["JoinServer"] = Server;
            PointAtCompanyDatabase();
        }

        public string Folder { get; }

        /// <summary>"127.0.0.1,port", as a connection string's Server.</summary>
        public string Server { get; }

        public int Port => _server.Port;

        /// <summary>The 1stinfo.xml settings of an installation of company C001 on its TradeNet database.</summary>
        public void PointAtCompanyDatabase()
        {
            MOD_TYPE.x1stCONTYPE = "내부연결";
            MOD_TYPE.x1stCompanyID = "C001";
            MOD_TYPE.x1stSEL = "TRADENET";
            MOD_TYPE.x1stServer = "127.0.0.1";
            MOD_TYPE.x1stDBPORT = _server.Port.ToString();
            MOD_TYPE.x1stDB = "TradeNet";
            MOD_TYPE.x1stID = "tradenet";
            MOD_TYPE.x1stPW = "YOUR_DB_PASSWORD";
        }

        /// <summary>Runs one statement on a database of the stand-in, for setting up what a test needs.</summary>
        public void Execute(string database, string sql, params SqlParameter[] parameters)
        {
            using (var connection = new SqlConnection("Server=" + Server + ";Database=" + database + ";UID=sa;PWD=x;"))
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            _server.Dispose();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("SolveDex")]
    public sealed class SolveDexCollection : ICollectionFixture<StandInFixture>
    {
    }
}
