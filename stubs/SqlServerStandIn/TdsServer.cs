// Stand-in for SQL Server (TDS server over SQLite): listens on one address and port and serves each client
// connection on its own thread. Programs start it (see Program) and tests start it in-process.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public sealed class TdsServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly DatabaseCatalog _catalog;
        private int _nextSpid = 51;

        public TdsServer(IPAddress address, int port, DatabaseCatalog catalog)
        {
            _listener = new TcpListener(address, port);
            _catalog = catalog;
        }

        /// <summary>The port listened on; with port 0 the system picks a free one.</summary>
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Start()
        {
            _listener.Start();
            var accepting = new Thread(Accept) { IsBackground = true, Name = "TDS accept" };
            accepting.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                client.NoDelay = true;
                var session = new TdsSession(client, _catalog, (ushort)Interlocked.Increment(ref _nextSpid));
                new Thread(session.Run) { IsBackground = true, Name = "TDS session" }.Start();
            }
        }
    }
}
