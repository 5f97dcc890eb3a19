/*
 * Serves one browser request of the custom namespace. Start turns the URL into a handler's GET
 * response and keeps its stream, Read hands that stream to the browser in chunks, and Terminate
 * closes the response. Start must run before Read, since Read uses the stream that Start sets.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System;
    using System.IO;
    using System.Net;

    /// <summary>
    /// One request of the "fpdesign" namespace: the URL's inner scheme ("page" or "res") picks the
    /// registered handler, whose web request gives the content that is then read.
    /// </summary>
    internal sealed class FpDesignProtocolRequest : NativeMethods.IInternetProtocol
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;
        private const int INET_E_INVALID_URL = unchecked((int)0x800C0002);

        private WebResponse _response;
        private Stream _stream;

        public int Start(string szUrl, object pOIProtSink, object pOIBindInfo, int grfPI, IntPtr dwReserved)
        {
            Uri uri = FpDesignProtocolHandler.TrimToCustomProtocol(szUrl);
            if (uri == null)
            {
                // A URL that does not trim to the custom protocol fails here, before any handler
                // is looked up.
                return INET_E_INVALID_URL;
            }
            ICustomProtocolHandler handler = FpDesignProtocolHandler.GetHandler(uri.Scheme);
            WebRequest request = handler.CreateRequest(uri, "GET", null, null);
            _response = request.GetResponse();
            _stream = _response.GetResponseStream();
            return S_OK;
        }

        public int Read(byte[] pv, int cb, out int pcbRead)
        {
            pcbRead = _stream.Read(pv, 0, cb);
            // Zero bytes read means the stream is used up, so S_FALSE tells the browser to stop
            // reading.
            return pcbRead == 0 ? S_FALSE : S_OK;
        }

        public int Terminate(int dwOptions)
        {
            if (_response != null)
            {
                _response.Close();
                _response = null;
            }
            return S_OK;
        }
    }
}
