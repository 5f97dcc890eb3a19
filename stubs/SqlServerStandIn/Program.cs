// Stand-in for SQL Server (TDS server over SQLite): the start. Address, port, data folder and schema folder come
// from app.config (appSettings) and may be given as arguments: --address A --port N --data DIR --schemas DIR.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = ConfigurationManager.AppSettings["Address"] ?? "127.0.0.1";
            // The default port here is 14330, not the 1433 that a default SQL Server instance
            // listens on.
            string port = ConfigurationManager.AppSettings["Port"] ?? "14330";
            string data = ConfigurationManager.AppSettings["DataFolder"] ?? "data";
            string schemas = ConfigurationManager.AppSettings["SchemaFolder"] ?? "Databases";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--address": address = args[i + 1]; break;
                    case "--port": port = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--schemas": schemas = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: SqlServerStandIn [--address A] [--port N] [--data DIR] [--schemas DIR]");
                        return 2;
                }
            }
            string baseFolder = AppDomain.CurrentDomain.BaseDirectory;
            var catalog = new DatabaseCatalog(Path.Combine(baseFolder, data), Path.Combine(baseFolder, schemas));
            using (var server = new TdsServer(IPAddress.Parse(address), int.Parse(port), catalog))
            {
                server.Start();
                Console.WriteLine("SQL Server stand-in listening on " + address + "," + server.Port + " (data: " + catalog.DataFolder + ")");
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
