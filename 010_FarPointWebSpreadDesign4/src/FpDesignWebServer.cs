/*
 * Handles the "res" and "page" URI schemes inside the process and keeps a table of page factories
 * looked up by name. Start sets AppDomain data for HttpContext hosting, then registers this server
 * with FpDesignProtocolHandler for both schemes. It also routes WebRequest.Create for those
 * schemes to FpDesignWebRequestFactory. A static flag turns repeated Start or Stop calls into
 * no-ops. CreateRequest builds an FpDesignWebRequest that points back to this server and carries
 * the verb, the header lines and the body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;

namespace FarPoint.Web.Spread.Design4 {
    internal sealed class FpDesignWebServer : IServer, ICustomProtocolHandler {
        internal const string xhtml10DocType = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">";
        internal const string DEFAULT_CONTENT_TYPE = "application/x-www-form-urlencoded";
        internal const string PAGE_PROTOCOL = "page";
        internal const string RES_PROTOCOL = "res";
        private static FpDesignWebServer s_instance;
        private static bool s_started;
        public static FpDesignWebServer Instance
        {
            get {
                if (s_instance == null) {
                    s_instance = new FpDesignWebServer();
                }
                return s_instance;
            }
        }
        readonly Dictionary<string, IPageFactory> _pageTable = new Dictionary<string, IPageFactory>();
        FpDesignWebServer() {
            _pageTable = new Dictionary<string, IPageFactory>();
        }
        public void Start() {
            if (s_started) {
                return;
            }
            // HttpContext hosting support. Must do it before registering any protocol handler.
            Thread.GetDomain().SetData(".appDomain", "");
            Thread.GetDomain().SetData(".appId", "SpreadDesigner 4.0");
            Thread.GetDomain().SetData(".appPath", "/.");
            Thread.GetDomain().SetData(".appVPath", "/.");
            Thread.GetDomain().SetData(".domainId", "SpreadDesigner 4.0");
            FpDesignProtocolHandler.Register(RES_PROTOCOL, this);
            FpDesignProtocolHandler.Register(PAGE_PROTOCOL, this);
            // These prefixes make WebRequest.Create in CreateRequest return an FpDesignWebRequest,
            // which the cast there depends on.
            WebRequest.RegisterPrefix(RES_PROTOCOL, FpDesignWebRequestFactory.Instance);
            WebRequest.RegisterPrefix(PAGE_PROTOCOL, FpDesignWebRequestFactory.Instance);

            // The flag is set last, so a Start that throws part way leaves the server marked as
            // not started.
            s_started = true;
        }
        public void Stop() {
            if (!s_started) {
                return;
            }
            FpDesignProtocolHandler.Unregister(PAGE_PROTOCOL);
            FpDesignProtocolHandler.Unregister(RES_PROTOCOL);
            HttpContext.Current = null;
            s_started = false;
        }

        #region ICustomProtocolHandler Members

        WebRequest ICustomProtocolHandler.CreateRequest(Uri url, string verb, string header, byte[] data) {
            FpDesignWebRequest request = (FpDesignWebRequest)WebRequest.Create(url);
            request.Server = this;
            request.Method = verb;
            // Each header line must be in "Name: value" form for Headers.Add. Reading stops at the
            // first empty line or at the end of the text, so for "A: 1\r\n\r\nB: 2" only A is
            // added.
            if (header != null) {
                using (StringReader reader = new StringReader(header)) {
                    while (true) {
                        string headerLine = reader.ReadLine();
                        if (string.IsNullOrEmpty(headerLine)) {
                            break;
                        } else {
                            request.Headers.Add(headerLine);
                        }
                    }
                }
            }
            // ContentLength is set before the request stream is opened. The stream is disposed
            // right after the write, so the body is complete when the request is returned. Null
            // data sends no body.
            if (data != null) {
                request.ContentLength = data.Length;
                using (Stream requestStream = request.GetRequestStream()) {
                    requestStream.Write(data, 0, data.Length);
                }
            }
            return request;
        }

        #endregion

        #region IServer Members

        /// <summary>
        /// Registering a name that already exists replaces its factory instead of throwing.
        /// </summary>
        public void RegisterPageFactory(string name, IPageFactory factory) {
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentException("name cannot be null or empty", "name");
            }
            if (factory == null) {
                throw new ArgumentNullException("factory");
            }
            _pageTable[name] = factory;
        }

        /// <summary>
        /// Removing a name that was never registered does nothing.
        /// </summary>
        public void UnRegisterPageFactory(string name) {
            if (_pageTable.ContainsKey(name)) {
                _pageTable.Remove(name);
            }
        }

        /// <summary>
        /// Returns null when no factory is registered under the name.
        /// </summary>
        public IPageFactory GetPageFactory(string name) {
            IPageFactory pf;
            _pageTable.TryGetValue(name, out pf);
            return pf;
        }

        #endregion
    }
}
