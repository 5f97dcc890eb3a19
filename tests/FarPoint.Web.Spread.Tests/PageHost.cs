/*
 * Serves a site folder's pages over HTTP on a loopback port by passing each request into an
 * ASP.NET application domain. PageHost copies the test assembly into the site, creates a
 * SiteBridge inside the site's domain, and runs a background thread that takes each HttpListener
 * request. The thread reads each request's body and headers into plain arrays and calls
 * SiteBridge.Process across the domain boundary. Process drives HttpRuntime with a Worker that
 * feeds those arrays in and collects the status, headers and body sent back, returning them as a
 * serializable SiteResponse for Handle to write out. Dispose closes the listener, which ends the
 * serving loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace FarPoint.Web.Spread.Tests
{
    /// <summary>
    /// Serves an ASP.NET site folder over HTTP on 127.0.0.1 through Mono's ASP.NET runtime (System.Web hosting): an
    /// HttpListener takes the requests and hands each to the site's application domain. Debian's xsp4 (4.2) does not
    /// start under Mono 6.8, whose Mono.Security lacks the TLS types it loads, so this small host stands in for it.
    /// The site's bin/ must hold this test assembly, which the application domain loads.
    /// </summary>
    public sealed class PageHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly SiteBridge _bridge;
        private readonly Thread _thread;

        public PageHost(string siteFolder)
        {
            // The copy comes before CreateApplicationHost because the new domain loads SiteBridge
            // from the site's bin. The overwrite flag lets it replace the copy that Site already
            // put there.
            File.Copy(typeof(PageHost).Assembly.Location, Path.Combine(siteFolder, "bin", Path.GetFileName(typeof(PageHost).Assembly.Location)), true);
            // The call returns a proxy to a SiteBridge living in the site's domain, and the cast
            // works because SiteBridge derives from MarshalByRefObject.
            _bridge = (SiteBridge)ApplicationHost.CreateApplicationHost(typeof(SiteBridge), "/", siteFolder);
            Port = FreePort();
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            // Being a background thread, it does not keep the test process alive when Dispose is
            // never reached.
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public int Port { get; }

        public string Url(string page) => "http://127.0.0.1:" + Port + "/" + page;

        /// <summary>
        /// Binding port 0 lets the operating system pick a free port, which is read back and
        /// released for the listener to take.
        /// </summary>
        private static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            // Close stops the listener, so either IsListening turns false or GetContext throws one
            // of the two caught exceptions, and in both cases the thread returns.
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    context.Response.StatusCode = 500;
                    byte[] text = Encoding.UTF8.GetBytes(e.ToString());
                    context.Response.OutputStream.Write(text, 0, text.Length);
                }
                // The response is closed on both paths, which sends it to the client.
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            byte[] body;
            // The whole request body is read here because Worker hands it to the runtime as a
            // preloaded body and reports nothing more to read.
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            var headers = new List<string>();
            // Headers travel as one flat array of name, value pairs, and the collection's indexer
            // joins repeated values of a name with commas.
            foreach (string name in request.Headers.AllKeys)
            {
                headers.Add(name);
                headers.Add(request.Headers[name]);
            }
            // For /fp_client/a.js?v=1, the path becomes fp_client/a.js and the query becomes v=1;
            // Worker puts the leading slash back.
            string path = request.Url.AbsolutePath.TrimStart('/');
            string query = request.Url.Query.TrimStart('?');
            SiteResponse response = _bridge.Process(request.HttpMethod, path, query, headers.ToArray(), body);
            context.Response.StatusCode = response.Status;
            // Pairs are read two at a time, and the i + 1 bound skips a lone trailing name.
            for (int i = 0; i + 1 < response.Headers.Length; i += 2)
            {
                string name = response.Headers[i];
                // These two headers are dropped because the listener sets its own length below
                // from the fully buffered body.
                if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.ContentType = response.Headers[i + 1];
                }
                else
                {
                    context.Response.AddHeader(name, response.Headers[i + 1]);
                }
            }
            // The length must be set before the first write to the output stream.
            context.Response.ContentLength64 = response.Body.Length;
            context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
        }

        public void Dispose()
        {
            // Closing the listener ends the serving loop, and errors from shutting the runtime
            // down are swallowed.
            _listener.Close();
            try
            {
                HttpRuntime.Close();
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>The status, headers (name, value pairs) and body of one page response.</summary>
    [Serializable]
    public sealed class SiteResponse
    {
        /// <summary>
        /// Serializable lets the response be copied by value out of the site's domain. Headers hold
        /// flat name, value pairs in the order the runtime sent them.
        /// </summary>
        public int Status;
        public string[] Headers;
        public byte[] Body;
    }

    /// <summary>The part of the host that lives in the site's application domain and runs each request there.</summary>
    public sealed class SiteBridge : MarshalByRefObject
    {
        /// <summary>
        /// Runs one request in this domain. HttpRuntime.ProcessRequest can return before the
        /// request ends, so the call waits up to two minutes for Worker's EndOfRequest and then
        /// returns whatever status, headers and body had been sent by then.
        /// </summary>
        public SiteResponse Process(string verb, string page, string query, string[] headers, byte[] body)
        {
            var output = new MemoryStream();
            var worker = new Worker(verb, page, query, headers, body, output);
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne(TimeSpan.FromMinutes(2));
            return new SiteResponse { Status = worker.Status, Headers = worker.ResponseHeaders.ToArray(), Body = output.ToArray() };
        }

        /// <summary>
        /// A null lease makes the remoting proxy never expire, so the bridge stays reachable for
        /// the life of the host, however long the gap between requests.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        /// <summary>
        /// Answers the runtime's questions about the request from the arrays passed in, and records
        /// what the runtime sends back.
        /// </summary>
        private sealed class Worker : SimpleWorkerRequest
        {
            private readonly string _verb;
            private readonly string _page;
            private readonly string[] _headers;
            private readonly byte[] _body;
            private readonly Stream _output;

            /// <summary>
            /// The base class's own writer gets a null stream because every response write is
            /// overridden to go to output instead.
            /// </summary>
            public Worker(string verb, string page, string query, string[] headers, byte[] body, Stream output)
                : base(page, query, new StreamWriter(Stream.Null))
            {
                _verb = verb;
                _page = page;
                _headers = headers;
                _body = body;
                _output = output;
            }

            /// <summary>
            /// Set by EndOfRequest, and waited on by Process.
            /// </summary>
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            /// <summary>
            /// Stays 200 if the runtime never calls SendStatus.
            /// </summary>
            public int Status = 200;
            public readonly List<string> ResponseHeaders = new List<string>();

            public override string GetHttpVerbName() => _verb;

            /// <summary>
            /// The page path gets its leading slash back, with no path info after the file.
            /// </summary>
            public override string GetUriPath() => "/" + _page;

            public override string GetFilePath() => "/" + _page;

            public override string GetPathInfo() => "";

            /// <summary>
            /// Maps the page onto the site folder using the platform's separator, so
            /// fp_client/htc/a.js becomes the folder's fp_client, htc, a.js path.
            /// </summary>
            public override string GetFilePathTranslated() => System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, _page.Replace('/', System.IO.Path.DirectorySeparatorChar));

            public override string GetRemoteAddress() => "127.0.0.1";

            public override string GetLocalAddress() => "127.0.0.1";

            /// <summary>
            /// A known header is looked up by the runtime's name for its index, then found by that
            /// name in the request pairs.
            /// </summary>
            public override string GetKnownRequestHeader(int index) => Header(GetKnownRequestHeaderName(index));

            public override string GetUnknownRequestHeader(string name) => Header(name);

            /// <summary>
            /// Lists only the headers the runtime does not know by index, each as a two-element
            /// name, value array.
            /// </summary>
            public override string[][] GetUnknownRequestHeaders()
            {
                var list = new List<string[]>();
                for (int i = 0; i + 1 < _headers.Length; i += 2)
                {
                    if (GetKnownRequestHeaderIndex(_headers[i]) < 0)
                    {
                        list.Add(new[] { _headers[i], _headers[i + 1] });
                    }
                }
                return list.ToArray();
            }

            /// <summary>
            /// Case-insensitive lookup that returns the first value for the name, or null when the
            /// request lacks it.
            /// </summary>
            private string Header(string name)
            {
                for (int i = 0; i + 1 < _headers.Length; i += 2)
                {
                    if (string.Equals(_headers[i], name, StringComparison.OrdinalIgnoreCase))
                    {
                        return _headers[i + 1];
                    }
                }
                return null;
            }

            public override byte[] GetPreloadedEntityBody() => _body;

            /// <summary>
            /// The whole body was preloaded, so ReadEntityBody has nothing left and returns 0.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() => true;

            public override int ReadEntityBody(byte[] buffer, int size) => 0;

            /// <summary>
            /// Only the code is kept, and the description is dropped.
            /// </summary>
            public override void SendStatus(int statusCode, string statusDescription) => Status = statusCode;

            public override void SendKnownResponseHeader(int index, string value)
            {
                // Known headers are stored by name so that all headers share the one flat pair
                // layout.
                ResponseHeaders.Add(GetKnownResponseHeaderName(index));
                ResponseHeaders.Add(value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                ResponseHeaders.Add(name);
                ResponseHeaders.Add(value);
            }

            public override void SendResponseFromMemory(byte[] data, int length) => _output.Write(data, 0, length);

            /// <summary>
            /// A negative length means the rest of the file: a 100-byte file at offset 10 gives a
            /// 90-byte buffer. One Read call fills it, and only the bytes actually read are
            /// written.
            /// </summary>
            public override void SendResponseFromFile(string filename, long offset, long length)
            {
                using (var file = File.OpenRead(filename))
                {
                    file.Seek(offset, SeekOrigin.Begin);
                    byte[] data = new byte[length < 0 ? file.Length - offset : length];
                    int read = file.Read(data, 0, data.Length);
                    _output.Write(data, 0, read);
                }
            }

            /// <summary>
            /// Sets Done, releasing Process from its wait.
            /// </summary>
            public override void EndOfRequest() => Done.Set();
        }
    }
}
