using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4
{
    [ComVisible(true)]
    public class XmlHttpRequest : MarshalByRefObject
    {
        /// <summary>
        /// Stored as a plain object and invoked through Util.InvokeMethod after each send; it can
        /// be set but not read.
        /// </summary>
        private object _onreadystatechanged;

        private readonly System.Net.WebHeaderCollection _requestHeaders = new System.Net.WebHeaderCollection();

        private readonly Node _root;
        private readonly FpWebBrowser _browser;
        /// <summary>
        /// Set by open from the browser's current URL; send needs it, so open must be called first.
        /// </summary>
        private Uri _url;
        private string _verb;
        private byte[] _body;
        private System.Net.WebResponse _response;
        private StringBuilder _lastScript;

        internal XmlHttpRequest(Node root)
        {
            _root = root;
            _browser = ((IWebBasedDesigner)root.Value).Browser;
        }

        /// <summary>
        /// Responses that do not implement IStatusSupport are reported as 200 "OK".
        /// </summary>
        public int status
        {
            get
            {
                if (_response is IStatusSupport)
                {
                    return ((IStatusSupport)_response).StatusCode;
                }
                return 200;
            }
        }

        public string statusText
        {
            get
            {
                if (_response is IStatusSupport)
                {
                    return ((IStatusSupport)_response).StatusDescription;
                }
                return "OK";
            }
        }

        public object responseXML
        {
            get { return null; }
        }

        public string responseText
        {
            get
            {
                var s = _response.GetResponseStream();
                // The stream is rewound before reading, so the text is read from its start.
                s.Position = 0;
                var sr = new StreamReader(s);
                var result = sr.ReadToEnd();
                sr.Close();
                var factory = Util.GetValue<IPageFactory>(_root, "PageFactory");
                string value;
                // When the page factory's additional headers hold "only_postdata" set to true, the
                // literal "__only_postdata__" is returned instead of the body.
                if (factory != null && factory.AddtionalHeaders.TryGetValue("only_postdata", out value) && Convert.ToBoolean(value))
                {
                    return "__only_postdata__";
                }

                // If the response carries changed scripts, the spread is refreshed by a full
                // update and the caller gets an empty string.
                if (EnsureScript(result))
                {
                    return "";
                }

                return result;
            }
        }

        public object responseBody
        {
            get { return null; }
        }

        public object responseStream
        {
            get { return null; }
        }

        /// <summary>
        /// Always 4, because send completes before the callback runs.
        /// </summary>
        public int readyState
        {
            get { return 4; }
        }

        public object onreadystatechange
        {
            set
            {
                _onreadystatechanged = value;
            }
        }

        /// <summary>
        /// The supplied URL and async flag are ignored; requests always target the designer
        /// browser's current URL.
        /// </summary>
        public void open(string bstrMethod, string bstrUrl, object varAsync)
        {
            var browser = ((IWebBasedDesigner)_root.Value).Browser;
            _url = browser.Url;
            _verb = bstrMethod;
        }

        public void setRequestHeader(string bstrHeader, string bstrValue)
        {
            _requestHeaders.Add(bstrHeader, bstrValue);
        }

        public string getResponseHeader(string bstrHeader)
        {
            return _response.Headers[bstrHeader];
        }

        public string getAllResponseHeaders()
        {
            return _response.Headers.ToString();
        }

        public void send(object varBody)
        {
            _body = Encoding.Default.GetBytes((string)varBody);
            // The handler is chosen by the scheme inside the "fpdesign:" URL; only the path part
            // of the URL is passed on to CreateRequest.
            var handler = FpDesignProtocolHandler.GetCustomProtocolHandler(_url.AbsoluteUri);
            var request = handler.CreateRequest(new Uri(_url.AbsolutePath), _verb, _requestHeaders.ToString(), _body);

            _response = request.GetResponse();
            // The response is already set when the callback runs, so the client can read it at
            // once.
            Util.InvokeMethod(_onreadystatechanged, "");
        }

        public void abort()
        {
        }

        private bool EnsureScript(string html)
        {
            var code = GetScripts(html);
            // On the first call, the browser's current document provides the baseline scripts.
            if (_lastScript == null)
            {
                _lastScript = GetScripts(_browser.DocumentText);
            }

            // If the script is altered, we need to refresh components.
            if (!code.Equals(_lastScript) && code.Length != 0)
            {
                // Triggered only when non-empty script markup does not equal the last recorded
                // scripts. The new scripts become the baseline, so the same scripts do not trigger
                // a second refresh.
                Util.UpdateSpread(_root, UpdateFlag.NotAjax | UpdateFlag.DisablePostData);
                _lastScript = code;
                return true;
            }
            return false;
        }

        private static StringBuilder GetScripts(string html)
        {
            var sb = new StringBuilder();
            // Since '.' does not match newlines, only script elements written on one line are
            // captured; greedy matching joins several on one line into a single match.
            foreach (Match m in Regex.Matches(html, "<script.*>.*</script>"))
            {
                sb.Append(m.ToString());
            }
            return sb;
        }

        internal delegate void XmlHttpResponseHandler();
    }
}
