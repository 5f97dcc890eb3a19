/*
 * Serves fixed byte arrays over HTTP on the loopback address for download tests. The constructor
 * finds a free port, registers it as the listener's prefix, and starts one background thread that
 * answers requests one at a time. An exact URL path match returns its bytes, and any other path
 * gets 404.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SolveDex.Tests
{
    /// <summary>A HttpListener on 127.0.0.1 serving fixed files by path (404 for others).</summary>
    internal sealed class HttpFileServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>(StringComparer.Ordinal);

        public HttpFileServer()
        {
            // HttpListener takes a prefix rather than port 0, so a TcpListener borrows a free port
            // from the operating system and releases it before the prefix is registered.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        public void Add(string path, byte[] content)
        {
            _files[path] = content;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Close in Dispose makes GetContext throw, which ends this thread.
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Lookup uses the URL's path only, compared ordinally, so case matters and any
                // query string is ignored.
                if (_files.TryGetValue(context.Request.Url.AbsolutePath, out byte[] content))
                {
                    // The length is set before the body is written.
                    context.Response.ContentLength64 = content.Length;
                    context.Response.OutputStream.Write(content, 0, content.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }
    }
}
