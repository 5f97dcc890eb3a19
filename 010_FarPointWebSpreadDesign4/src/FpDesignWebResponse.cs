/*
 * Holds a response entirely in memory: a status code and description, a header collection created
 * on first use, and a body kept in a MemoryStream. FpDesignWebRequest and its worker request fill
 * it, and readers get the body back through GetResponseStream.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;

namespace FarPoint.Web.Spread.Design4
{
    internal class FpDesignWebResponse : WebResponse, IStatusSupport
    {
        private readonly Uri _url;
        private int _statusCode;
        private string _statusDescription;
        private WebHeaderCollection _headers;
        private MemoryStream _responseStream;
        private byte[] _bodyBuffer = new byte[0];

        public FpDesignWebResponse(Uri url)
        {
            _url = url;
        }

        /// <summary>
        /// Starts at 0; only CreateNotFoundResponse and SendStatus set it.
        /// </summary>
        public int StatusCode
        {
            get
            {
                return _statusCode;
            }
            set
            {
                _statusCode = value;
            }
        }

        public string StatusDescription
        {
            get
            {
                return _statusDescription;
            }
            set
            {
                _statusDescription = value;
            }
        }

        public override Uri ResponseUri
        {
            get
            {
                return _url;
            }
        }

        public override long ContentLength
        {
            get
            {
                string val = Headers[HttpRequestHeader.ContentLength];
                // Without a Content-Length header the body length is used, which also reissues the
                // body stream.
                if (val == null)
                    return GetResponseStream().Length;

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
                // Falls back to form-urlencoded when no content type was set, the same default the
                // request uses.
                return val ?? "application/x-www-form-urlencoded";
            }
            set
            {
                Headers[HttpRequestHeader.ContentType] = value;
            }
        }

        public override WebHeaderCollection Headers
        {
            get
            {
                if (_headers == null)
                {
                    _headers = CreateResponseHeaders();
                }
                return _headers;
            }
        }

        /// <summary>
        /// Works like the request stream: each call snapshots the previous stream with ToArray,
        /// which works even after disposal, and returns a new stream holding every byte written so
        /// far. That stream is positioned at the end, so a reader must set Position to 0 first.
        /// </summary>
        public override Stream GetResponseStream()
        {
            if (_responseStream != null)
            {
                _bodyBuffer = _responseStream.ToArray();
            }
            _responseStream = new MemoryStream();
            _responseStream.Write(_bodyBuffer, 0, _bodyBuffer.Length);
            return _responseStream;
        }

        /// <summary>
        /// Starts empty; virtual so a subclass can add default response headers.
        /// </summary>
        protected virtual WebHeaderCollection CreateResponseHeaders()
        {
            return new WebHeaderCollection();
        }
    }
}
