/*
 * Answers web requests in process instead of over the network. A "page" URI is run through an
 * ASP.NET page from the server's page factory, and a "res" URI is served from resources embedded
 * in this assembly or in the assembly that holds RalraNo. GetResponse builds the answer once and
 * caches it. Page requests go through FpHttpWorkerRequest, which reads this request's method,
 * headers and body and writes status, headers and output into an FpDesignWebResponse. Bodies live
 * in memory streams that each GetRequestStream call snapshots and reissues, and Server must be set
 * before a page request because the factory is looked up through it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using Microsoft.Win32.SafeHandles;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Each instance serves one URI and holds one cached response; the method defaults to POST and
    /// the body starts empty.
    /// </summary>
    internal class FpDesignWebRequest : WebRequest
    {
        /// <summary>
        /// Static, so page and resource responses are built one at a time across all instances;
        /// page building also sets HttpContext.Current.
        /// </summary>
        private static readonly object s_requestLock = new object();
        private readonly Uri _url;
        private byte[] _bodyBuffer = new byte[0];
        private string _method = "POST";
        private WebHeaderCollection _headers;
        private MemoryStream _requestStream;
        private WebResponse _response;
        private FpDesignWebServer _server;
        /// <summary>
        /// Resource responses of this instance, keyed by the absolute path with its leading slash
        /// kept.
        /// </summary>
        private readonly Dictionary<string, FpDesignWebResponse> _resCache = new Dictionary<string, FpDesignWebResponse>();

        internal FpDesignWebRequest(Uri url)
        {
            _url = url;
        }

        internal FpDesignWebServer Server
        {
            get
            {
                return _server;
            }
            set
            {
                _server = value;
            }
        }

        public override string Method
        {
            get
            {
                return _method;
            }
            set
            {
                _method = value;
            }
        }

        public override Uri RequestUri
        {
            get
            {
                return _url;
            }
        }

        public override WebHeaderCollection Headers
        {
            get
            {
                // Built on first access, so any header a caller sets is added on top of the
                // defaults from CreateRequestHeaders.
                if (_headers == null)
                {
                    _headers = CreateRequestHeaders();
                }
                return _headers;
            }
        }

        public override long ContentLength
        {
            get
            {
                string val = Headers[HttpRequestHeader.ContentLength];
                // Without a Content-Length header the body length is used instead; this call also
                // reissues the request stream, so a stream obtained earlier stops being the
                // current one.
                if (val == null)
                    return GetRequestStream().Length;

                return Convert.ToInt64(val, CultureInfo.InvariantCulture);
            }
            set
            {
                Headers[HttpRequestHeader.ContentLength] =
                    Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public override string ContentType
        {
            get
            {
                string val = Headers[HttpRequestHeader.ContentType];
                // An unset content type reads as form-urlencoded, the type for which ASP.NET
                // parses a posted body into form fields.
                return val ?? "application/x-www-form-urlencoded";
            }
            set
            {
                Headers[HttpRequestHeader.ContentType] = value;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply other defaults; the user agent set here is what
        /// GetPageResponse feeds to browser detection.
        /// </summary>
        protected virtual WebHeaderCollection CreateRequestHeaders()
        {
            return new WebHeaderCollection
                       {
                           {HttpRequestHeader.Accept, "*/*"},
                           {HttpRequestHeader.AcceptLanguage, "en-us"},
                           {HttpRequestHeader.Connection, "Keep-Alive"},
                           {HttpRequestHeader.ContentEncoding, "gzip, deflate"},
                           {
                               HttpRequestHeader.UserAgent,
                               @"Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.0.3705; .NET CLR 1.1.4322; .NET CLR 2.0.50727; SpreadDesigner 4.0)"
                               }
                       };
        }

        /// <summary>
        /// Each call copies whatever the previous stream holds into _bodyBuffer and returns a new
        /// stream preloaded with it, positioned at the end so that writes append. ToArray works on
        /// a closed MemoryStream, so a caller may dispose the old stream first. For example,
        /// writing 5 bytes, calling again and writing 3 more leaves 8 bytes in the new stream.
        /// </summary>
        public override Stream GetRequestStream()
        {
            if (_requestStream != null)
            {
                _bodyBuffer = _requestStream.ToArray();
            }
            _requestStream = new MemoryStream();
            _requestStream.Write(_bodyBuffer, 0, _bodyBuffer.Length);
            return _requestStream;
        }

        /// <summary>
        /// The response is built only once; later calls return the same object even if the headers
        /// or the body have changed since.
        /// </summary>
        public override WebResponse GetResponse()
        {
            if (_response == null)
            {
                string path;

                if (RequestUri.Scheme == "page")
                {
                    lock (s_requestLock)
                    {
                        // A null from GetPageResponse, meaning there is no factory for the path,
                        // becomes a 404; the HTML content type is set in both cases.
                        _response = GetPageResponse() ?? CreateNotFoundResponse();
                        _response.ContentType = @"text/html; charset=utf-8";
                    }
                }
                else
                {
                    if (RequestUri.Scheme == "res")
                    {
                        lock (s_requestLock)
                        {
                            _response = GetResourceResponse() ?? CreateNotFoundResponse();
                            path = RequestUri.AbsolutePath;

                            // Extensions are compared case-sensitively, and any other extension
                            // keeps the default form-urlencoded content type; a 404 still gets a
                            // type from its extension.
                            if (path.EndsWith(".htc"))
                            {
                                _response.ContentType = "text/x-component";
                            }
                            else if (path.EndsWith(".css"))
                            {
                                _response.ContentType = "text/css";
                            }
                            else if (path.EndsWith(".gif"))
                            {
                                _response.ContentType = "image/gif";
                            }
                            else if (path.EndsWith(".png"))
                            {
                                _response.ContentType = "image/png";
                            }
                        }
                    }
                    else
                    {
                        // Any other scheme throws before anything is cached, so every later call
                        // throws again.
                        throw new InvalidOperationException();
                    }
                }
                // Sets Content-Length from the body; a 404 has an empty body and so gets 0.
                _response.ContentLength = _response.GetResponseStream().Length;
            }
            return _response;
        }

        /// <summary>
        /// Only the status and description are set; the body stays empty.
        /// </summary>
        private WebResponse CreateNotFoundResponse()
        {
            var notFound = new FpDesignWebResponse(RequestUri);
            notFound.StatusCode = 404;
            notFound.StatusDescription = "Not Found";
            return notFound;
        }

        /// <summary>
        /// Returns null when no resource matches, so that GetResponse can answer with a 404.
        /// </summary>
        private WebResponse GetResourceResponse()
        {
            Stream response = null;
            string requestedPath = RequestUri.AbsolutePath;

            FpDesignWebResponse webResponse;

            // A cache hit is checked before the slash is stripped, because entries are stored
            // under the unstripped path.
            if (_resCache.TryGetValue(requestedPath, out webResponse))
            {
                return webResponse;
            }

            if (requestedPath.StartsWith("/"))
            {
                // For example, "/css/a.css" is looked up as "css/a.css".
                requestedPath = requestedPath.Substring(1);
            }

            webResponse = new FpDesignWebResponse(RequestUri);
            Assembly self = Assembly.GetExecutingAssembly();

            try
            {
                // Lookup order: first this assembly, by the path without its leading slash, then
                // the RalraNo assembly.
                response = self.GetManifestResourceStream(requestedPath);

                // Fall back to the resources of the spread control's assembly
                if (response == null)
                {
                    if (requestedPath.StartsWith("ralrano",StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the last two segments are used: "ralrano/img/x.gif" maps to
                        // "FarPoint.Web.Spread.img.x.gif". A path with no slash has fewer than two
                        // segments and finds nothing.
                        string[] arr = requestedPath.Split('/');

                        if (arr.Length >= 2)
                        {
                            string assRes = "FarPoint.Web.Spread." + arr[arr.Length - 2] + "." + arr[arr.Length - 1];
                            response = typeof(RalraNo).Assembly.GetManifestResourceStream(assRes);
                        }
                    }
                    else
                    {
                        // Any other path is tried under the same name in that assembly.
                        response = typeof(RalraNo).Assembly.GetManifestResourceStream(requestedPath);
                    }
                }

                if (response != null)
                {
                    Stream webResponseStream = webResponse.GetResponseStream();
                    try
                    {
                        Util.StreamCopy(response, webResponseStream);
                    }
                    finally
                    {
                        // Disposing keeps the bytes, because the next GetResponseStream call reads
                        // them back through ToArray.
                        webResponseStream.Dispose();
                    }
                    // Only found resources are cached, so a missing one is looked up again on the
                    // next call.
                    _resCache.Add(RequestUri.AbsolutePath, webResponse);
                    return webResponse;
                }
            }
            finally
            {
                // Closes the source both after success and when copying throws.
                if (response != null)
                    response.Close();
            }
            return null;
        }

        /// <summary>
        /// Runs the factory's page handler against an ASP.NET context built from this request and
        /// captures its output in a new response; returns null when no factory matches the path.
        /// </summary>
        private WebResponse GetPageResponse()
        {
            string pagePath = RequestUri.AbsolutePath;
            IPageFactory factory = _server.GetPageFactory(pagePath);
            if (factory == null)
            {
                return null;
            }

            // Factory headers join this request before the worker request reads the headers, so
            // the page sees them as request headers; Add keeps any existing value of the same name
            // alongside the new one.
            IDictionary<string, string> h = factory.AddtionalHeaders;
            if (h != null)
            {
                foreach (KeyValuePair<string, string> pair in h)
                {
                    Headers.Add(pair.Key, pair.Value);
                }
            }

            var response = new FpDesignWebResponse(RequestUri);
            // The constructor reads the whole body now, through GetRequestStream.
            var workerRequest = new FpHttpWorkerRequest(this, response);
            try
            {
                HttpContext ctx = new HttpContext(workerRequest);
                // Set as the current context so that page code reading HttpContext.Current sees
                // this request.
                HttpContext.Current = ctx;

                var ua = new HttpBrowserCapabilities();
                ua.Capabilities = new Dictionary<string, string>();
                // With the empty string key we are trying to set the actual user agent string
                ua.Capabilities[String.Empty] = Headers[HttpRequestHeader.UserAgent];
                BrowserCapabilitiesFactory factory2 = new BrowserCapabilitiesFactory();
                // Detection uses these request headers, including the default user agent unless a
                // caller replaced it.
                factory2.ConfigureBrowserCapabilities(Headers, ua);
                HttpContext.Current.Request.Browser = ua;

                IHttpHandler targetFrameHandler = factory.CreatePage();
                targetFrameHandler.ProcessRequest(HttpContext.Current);
                // Flush sends the buffered status, headers and output through the worker request's
                // Send methods into the response.
                HttpContext.Current.Response.Flush();
            }
            catch (Exception ex)
            {
                // Errors go to the factory, and the response is still returned with whatever
                // status and body were sent before the failure.
                factory.OnError(ex);
            }

            return response;
        }

        /// <summary>
        /// The adapter the ASP.NET runtime calls to read the request and write the response; it
        /// reports every request path as "/".
        /// </summary>
        internal class FpHttpWorkerRequest : HttpWorkerRequest
        {
            private readonly string _appVirtPath;
            private readonly string _page;
            private readonly string _pathInfo;
            private readonly byte[] _postData;
            private readonly string _queryString;
            private readonly FpDesignWebRequest _request;
            private readonly FpDesignWebResponse _response;

            public FpHttpWorkerRequest(FpDesignWebRequest request, FpDesignWebResponse response)
            {
                _request = request;
                _response = response;

                _queryString = "";
                _appVirtPath = "";
                _pathInfo = "";
                _page = "";

                // GetRequestStream leaves its stream positioned at the end, so Position is reset
                // before reading; disposing the stream keeps the body, because the next call
                // refreshes _bodyBuffer from it.
                using (Stream postData = request.GetRequestStream())
                {
                    postData.Position = 0;
                    _postData = Util.StreamReadAll(postData);
                }
            }

            public override void EndOfRequest()
            {
            }


            /// <summary>
            /// No-op, because every Send method writes straight into the response body.
            /// </summary>
            public override void FlushResponse(bool finalFlush)
            {
            }

            public override string GetHttpVerbName()
            {
                return _request.Method;
            }

            public override string GetHttpVersion()
            {
                return "HTTP/1.0";
            }

            public override string GetKnownRequestHeader(int index)
            {
                // Maps the runtime's known-header index to its name; a header missing from the
                // request yields null.
                string headerName = GetKnownRequestHeaderName(index);
                return _request.Headers[headerName];
            }

            public override string GetUnknownRequestHeader(string name)
            {
                return _request.Headers[name];
            }

            /// <summary>
            /// Collects name/value pairs for every header with no known-header index, and returns
            /// an empty array when there are none.
            /// </summary>
            public override string[][] GetUnknownRequestHeaders()
            {
                var list = new Dictionary<string, string>();
                foreach (string key in _request.Headers.AllKeys)
                {
                    if (GetKnownRequestHeaderIndex(key) == -1)
                    {
                        list.Add(key, _request.Headers[key]);
                    }
                }

                var headers = new string[list.Count][];

                int i = 0;
                foreach (KeyValuePair<string, string> item in list)
                {
                    headers[i] = new string[2];
                    headers[i][0] = item.Key;
                    headers[i][1] = item.Value;
                    i++;
                }

                return headers;
            }

            /// <summary>
            /// Fixed loopback values, so the page sees a local request on port 80 coming from port
            /// 0.
            /// </summary>
            public override string GetLocalAddress()
            {
                return "127.0.0.1";
            }

            public override int GetLocalPort()
            {
                return 80;
            }

            /// <summary>
            /// The whole body is handed over as preloaded, so form fields are parsed from this
            /// array.
            /// </summary>
            public override byte[] GetPreloadedEntityBody()
            {
                return _postData;
            }

            public override string GetQueryString()
            {
                return _queryString;
            }

            /// <summary>
            /// The query string is always empty, so this returns GetPathInternal(true), which is
            /// "/".
            /// </summary>
            public override string GetRawUrl()
            {
                string queryString = GetQueryString();
                if (queryString != null && queryString.Length > 0)
                    return GetPathInternal(true) + "?" + queryString;
                return GetPathInternal(true);
            }

            public override string GetRemoteAddress()
            {
                return "127.0.0.1";
            }

            public override int GetRemotePort()
            {
                return 0;
            }

            public override string GetUriPath()
            {
                return GetPathInternal(true);
            }


            /// <summary>
            /// Sets rather than appends, so a header sent twice keeps only its last value.
            /// </summary>
            public override void SendKnownResponseHeader(int index, string value)
            {
                string header = GetKnownResponseHeaderName(index);
                _response.Headers[header] = value;
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                _response.Headers[name] = value;
            }

            /// <summary>
            /// Appends length bytes, read from offset in the file behind the handle, to the
            /// response body.
            /// </summary>
            public override void SendResponseFromFile(IntPtr handle, long offset, long length)
            {
                // The handle stays owned by the caller; disposing the FileStream does not close it.
                using (var file = new FileStream(new SafeFileHandle(handle, false), FileAccess.Read))
                {
                    using (Stream responseStream = _response.GetResponseStream())
                    {
                        var bytes = new byte[length];
                        file.Seek(offset, SeekOrigin.Begin);
                        file.Read(bytes, 0, (int) length);
                        responseStream.Write(bytes, 0, bytes.Length);
                    }
                }
            }

            /// <summary>
            /// Works like the handle overload but opens the file by name; a missing file throws
            /// FileNotFoundException.
            /// </summary>
            public override void SendResponseFromFile(string filename, long offset, long length)
            {
                using (var file = new FileStream(filename, FileMode.Open))
                {
                    using (Stream responseStream = _response.GetResponseStream())
                    {
                        var bytes = new byte[length];
                        file.Seek(offset, SeekOrigin.Begin);
                        file.Read(bytes, 0, (int) length);
                        responseStream.Write(bytes, 0, bytes.Length);
                    }
                }
            }

            /// <summary>
            /// Appends the first length bytes of data; the stream returned is positioned at the
            /// end, so earlier output is kept.
            /// </summary>
            public override void SendResponseFromMemory(byte[] data, int length)
            {
                using (Stream responseStream = _response.GetResponseStream())
                {
                    responseStream.Write(data, 0, length);
                }
            }

            /// <summary>
            /// Copies the status straight onto the response; a later call overwrites it.
            /// </summary>
            public override void SendStatus(int statusCode, string statusDescription)
            {
                _response.StatusCode = statusCode;
                _response.StatusDescription = statusDescription;
            }

            private string GetPathInternal(bool includePathInfo)
            {
                // _appVirtPath is empty rather than "/", so path becomes "" + "/" + "" = "/", and
                // the empty path info leaves it as "/".
                string path = _appVirtPath.Equals("/") ? "/" + _page : _appVirtPath + "/" + _page;

                if (includePathInfo && _pathInfo != null)
                {
                    return path + _pathInfo;
                }

                return path;
            }
        }
    }
}
