using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using SqlServerStandIn;

namespace FarPoint.Web.Spread.Tests
{
    /// <summary>
    /// The SQL Server stand-in on a free port of 127.0.0.1 with a fresh CRUDSample database made from 071's db/CRUDSample.sql,
    /// and the pages' web.config pointed at it.
    /// </summary>
    public sealed class CrudDatabase : IDisposable
    {
        private readonly TdsServer _server;
        private readonly string _folder;

        public CrudDatabase()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
            _folder = Path.Combine(Path.GetTempPath(), "FarPoint.Web.Spread.Tests.db." + Guid.NewGuid().ToString("N"));
            var catalog = new DatabaseCatalog(_folder, Path.Combine(root, "071_SpreadASPCRUD", "db"));
            _server = new TdsServer(IPAddress.Loopback, 0, catalog);
            _server.Start();
        }

        public string ConnectionString => "Data Source=127.0.0.1," + _server.Port + ";Initial Catalog=CRUDSample;User ID=sa;Password=sa";

        /// <summary>The pages' web.config with the CRUDSample connection string on this server.</summary>
        public string WebConfig(string config) => config.Replace("127.0.0.1,14330", "127.0.0.1," + _server.Port);

        public object Scalar(string sql, params SqlParameter[] parameters)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            _server.Dispose();
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
