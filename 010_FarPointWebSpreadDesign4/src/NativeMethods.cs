namespace FarPoint.Web.Spread.Design4
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The browser's COM declarations the designer uses: the URL moniker session where the
    /// "fpdesign" namespace is registered, the class factory and protocol interfaces of that
    /// namespace (the browser starts a protocol object on a URL and reads it until S_FALSE), and
    /// the browser command ids. The session is the one of the browser stand-in.
    /// </summary>
    internal static class NativeMethods
    {
        internal static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

        internal enum PARSEACTION
        {
            PARSE_SECURITY_URL = 3,
            PARSE_SECURITY_DOMAIN = 17
        }

        internal enum OLECMDID
        {
            OLECMDID_FIND = 32
        }

        internal enum OLECMDEXECOPT
        {
            OLECMDEXECOPT_PROMPTUSER = 1
        }

        [Guid("00000001-0000-0000-C000-000000000046")]
        internal interface IClassFactory
        {
            int CreateInstance(object punkOuter, ref Guid riid, out object obj);
            int LockServer(int fLock);
        }

        [Guid("79eac9ec-baf9-11ce-8c82-00aa004ba90b")]
        internal interface IInternetProtocolInfo
        {
            int CombineUrl(string pwzBaseUrl, string pwzRelativeUrl, int dwCombineFlags, IntPtr pwzResult, int cchResult, out int pcchResult, int dwReserved);
            int CompareUrl(string pwzUrl1, string pwzUrl2, int dwCompareFlags);
            int ParseUrl(string pwzUrl, PARSEACTION parseAction, int dwParseFlags, IntPtr pwzResult, int cchResult, out int pcchResult, int dwReserved);
            int QueryInfo(string pwzUrl, int queryOption, int dwQueryFlags, IntPtr pBuffer, int cbBuffer, IntPtr pcbBuf, int dwReserved);
        }

        /// <summary>
        /// A request of a namespace: started on a URL, then read until it returns S_FALSE.
        /// </summary>
        [Guid("79eac9e4-baf9-11ce-8c82-00aa004ba90b")]
        internal interface IInternetProtocol
        {
            int Start(string szUrl, object pOIProtSink, object pOIBindInfo, int grfPI, IntPtr dwReserved);
            int Read(byte[] pv, int cb, out int pcbRead);
            int Terminate(int dwOptions);
        }

        [Guid("79eac9e7-baf9-11ce-8c82-00aa004ba90b")]
        internal interface IInternetSession
        {
            int RegisterNameSpace(IClassFactory classFactory, ref Guid rclsid, string pwzProtocol, int cPatterns, string[] ppwzPatterns, int dwReserved);
        }

        internal static int CoInternetGetSession(int dwSessionMode, out IInternetSession ppIInternetSession, int dwReserved)
        {
            ppIInternetSession = new BrowserSession();
            return 0;
        }

        /// <summary>
        /// The browser's session: the browser stand-in (stubs/InternetExplorer) loads no page by its address, so a
        /// namespace registered for a scheme is never asked for one and is taken as registered.
        /// </summary>
        private sealed class BrowserSession : IInternetSession
        {
            public int RegisterNameSpace(IClassFactory classFactory, ref Guid rclsid, string pwzProtocol, int cPatterns, string[] ppwzPatterns, int dwReserved)
            {
                return 0;
            }
        }
    }
}
