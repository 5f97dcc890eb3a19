/*
 * Plugs a "fpdesign:" URL namespace into the URL moniker session so that requests for it are
 * created as FpDesignProtocolRequest objects. The class acts both as the COM class factory and as
 * the protocol-info object that resolves relative URLs against BaseUrl and reports a security URL.
 * A static table maps inner URL schemes to ICustomProtocolHandler instances. Register fills the
 * table and, on its first call, registers the namespace. GetCustomProtocolHandler strips the
 * prefix and uses the inner URL's scheme as the table key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FarPoint.Web.Spread.Design4;
using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread.Design4
{
    internal sealed class FpDesignProtocolHandler : NativeMethods.IClassFactory, NativeMethods.IInternetProtocolInfo
    {
        internal const string FpDesignProtocolPrefix = "fpdesign";
        private static readonly object s_registerLock = new object();
        /// <summary>
        /// Keyed by the scheme of the URL that follows the prefix; written under s_registerLock.
        /// </summary>
        private static readonly Dictionary<string, ICustomProtocolHandler> s_customHandlerTable = new Dictionary<string, ICustomProtocolHandler>();
        /// <summary>
        /// Once true, later Register calls only update the handler table.
        /// </summary>
        private static bool s_registered;
        private static string s_baseUrl;

        public static string BaseUrl
        {
            get
            {
                return FpDesignProtocolHandler.s_baseUrl;
            }
            set
            {
                // Null or empty clears the base so that CombineUrl falls back to its default
                // result. An absolute value is normalized and gets a trailing '/'; anything else
                // throws ArgumentException.
                if (string.IsNullOrEmpty(value))
                {
                    FpDesignProtocolHandler.s_baseUrl = "";
                }
                else
                {
                    Uri baseUri;
                    if (Uri.TryCreate(value, UriKind.Absolute, out baseUri))
                    {
                        string baseUrl = baseUri.AbsoluteUri;
                        // Without the trailing slash, relative resolution would replace the base's
                        // last path segment instead of appending to it.
                        if (!baseUrl.EndsWith("/"))
                        {
                            baseUrl = baseUrl + '/';
                        }
                        FpDesignProtocolHandler.s_baseUrl = baseUrl;
                    }
                    else
                    {
                        throw new ArgumentException("BaseUrl must be an absolute url.");
                    }
                }
            }
        }

        int NativeMethods.IClassFactory.CreateInstance(object punkOuter, ref Guid riid, out object obj)
        {
            // Only the IInternetProtocol and IUnknown interface IDs produce a new request object;
            // any other IID yields null and a failure HRESULT.
            if (riid == typeof(NativeMethods.IInternetProtocol).GUID || riid == NativeMethods.IID_IUnknown)
            {
                obj = new FpDesignProtocolRequest();
            }
            else
            {
                obj = null;
            }
            if (obj == null)
            {
                return unchecked((int)0x80004002);
            }
            return 0;
        }

        /// <summary>
        /// Server locking is not tracked; it always reports success.
        /// </summary>
        int NativeMethods.IClassFactory.LockServer(int fLock)
        {
            return 0;
        }

        int NativeMethods.IInternetProtocolInfo.CombineUrl(string pwzBaseUrl, string pwzRelativeUrl, int dwCombineFlags, IntPtr pwzResult, int cchResult, out int pcchResult, int dwReserved)
        {
            // Resolves only when a base is set and the relative part is non-empty and not already
            // a "fpdesign:" URL; every other case returns the failure code with pcchResult 0.
            if (!string.IsNullOrEmpty(FpDesignProtocolHandler.BaseUrl) && !string.IsNullOrEmpty(pwzRelativeUrl) && !pwzRelativeUrl.StartsWith(FpDesignProtocolPrefix + ':'))
            {
                // A leading "~" plus the following character are dropped, so "~/img/a.png"
                // resolves as "img/a.png". A string of two characters or fewer is left as is.
                if (pwzRelativeUrl.StartsWith("~") && pwzRelativeUrl.Length > 2)
                {
                    pwzRelativeUrl = pwzRelativeUrl.Substring(2);
                }
                Uri uri;
                if (Uri.TryCreate(new Uri(BaseUrl), pwzRelativeUrl, out uri))
                {
                    var result = uri.AbsoluteUri;
                    // cchResult counts UTF-16 characters including the terminator, so a
                    // 20-character result needs at least 21. When it is too small, the required
                    // size is reported and 1 is returned without writing anything.
                    if (result.Length + 1 > cchResult)
                    {
                        pcchResult = result.Length + 1;
                        return 1;
                    }
                    Marshal.Copy(result.ToCharArray(), 0, pwzResult, result.Length);
                    // The terminator sits at byte offset Length * 2, right after the copied UTF-16
                    // characters.
                    Marshal.WriteInt16(pwzResult, result.Length * 2, (short)0);
                    pcchResult = result.Length + 1;
                    return 0;
                }
            }
            pcchResult = 0;
            return unchecked((int)0x800C0011);
        }

        int NativeMethods.IInternetProtocolInfo.CompareUrl(string pwzUrl1, string pwzUrl2, int dwCompareFlags)
        {
            return unchecked((int)0x800C0011);
        }

        int NativeMethods.IInternetProtocolInfo.ParseUrl(string pwzUrl, NativeMethods.PARSEACTION parseAction, int dwParseFlags, IntPtr pwzResult, int cchResult, out int pcchResult, int dwReserved)
        {
            pcchResult = 0;
            // Only the security URL and security domain actions are answered; every other parse
            // action gets the fallback HRESULT.
            if (parseAction == NativeMethods.PARSEACTION.PARSE_SECURITY_URL || parseAction == NativeMethods.PARSEACTION.PARSE_SECURITY_DOMAIN)
            {
                var result = pwzUrl;
                if (parseAction == NativeMethods.PARSEACTION.PARSE_SECURITY_URL)
                {
                    // Every fpdesign URL reports the same security URL, "fpdesign:", while the
                    // domain request echoes the input URL.
                    result = "fpdesign:";
                }

                // Unlike CombineUrl, a buffer that is too small returns 1 with pcchResult left at
                // 0.
                if (result.Length + 1 > cchResult)
                {
                    return 1;
                }
                else
                {
                    Marshal.Copy(result.ToCharArray(), 0, pwzResult, result.Length);
                    Marshal.WriteInt16(pwzResult, result.Length * 2, (short)0);
                    pcchResult = result.Length + 1;
                    return 0;
                }
            }
            return unchecked((int)0x800C0011);
        }

        int NativeMethods.IInternetProtocolInfo.QueryInfo(string pwzUrl, int queryOption, int dwQueryFlags, IntPtr pBuffer, int cbBuffer, IntPtr pcbBuf, int dwReserved)
        {
            return unchecked((int)0x800C0011);
        }

        public static void Register(string protocol, ICustomProtocolHandler handler)
        {
            lock (s_registerLock)
            {
                // The indexer replaces any handler already stored for the same protocol.
                s_customHandlerTable[protocol] = handler;

                if (!s_registered)
                {
                    try
                    {
                        NativeMethods.IInternetSession session;
                        NativeMethods.CoInternetGetSession(0, out session, 0);
                        Guid classGuid = typeof(FpDesignProtocolRequest).GUID;
                        FpDesignProtocolHandler factory = new FpDesignProtocolHandler();
                        session.RegisterNameSpace(factory, ref classGuid, FpDesignProtocolPrefix, 0, null, 0);
                    }
                    finally
                    {
                        // Set in finally, so namespace registration with the session is attempted
                        // at most once per process, even if it throws.
                        s_registered = true;
                    }
                }
            }
        }

        public static void Unregister(string protocol)
        {
            lock (s_registerLock)
            {
                // Only the table entry goes away; the namespace stays registered with the session.
                if (s_customHandlerTable.ContainsKey(protocol))
                {
                    s_customHandlerTable.Remove(protocol);
                }
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when no handler is stored for the
        /// protocol.
        /// </summary>
        public static ICustomProtocolHandler GetHandler(string protocol)
        {
            return s_customHandlerTable[protocol];
        }

        public static Uri TrimToCustomProtocol(string url)
        {
            var protocolHeader = FpDesignProtocolHandler.FpDesignProtocolPrefix + ":";
            if (url.StartsWith(protocolHeader, StringComparison.InvariantCulture))
            {
                Uri uri;
                // The remainder after "fpdesign:" must parse as an absolute URI; otherwise, as for
                // an unprefixed URL, the result is null.
                if (Uri.TryCreate(url.Substring(protocolHeader.Length), UriKind.Absolute, out uri))
                {
                    return uri;
                }
                return null;

            }
            return null;
        }

        public static ICustomProtocolHandler GetCustomProtocolHandler(string url)
        {
            var uri = TrimToCustomProtocol(url);
            if (uri == null)
            {
                return null;
            }
            // A prefixed URL whose scheme has no registered handler throws from GetHandler instead
            // of returning null.
            return GetHandler(uri.Scheme);
        }
    }
}
