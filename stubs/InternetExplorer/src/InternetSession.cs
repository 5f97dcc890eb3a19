// Stand-in for the URL moniker session of the Internet Explorer browser (urlmon's
// CoInternetGetSession / IInternetSession.RegisterNameSpace): a namespace registered for a scheme
// serves the pages the browser stand-in opens under that scheme.
namespace InternetExplorer
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public static class InternetSession
    {
        private static readonly Dictionary<string, Func<string, Stream>> s_namespaces =
            new Dictionary<string, Func<string, Stream>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers the handler that opens the URLs of a scheme; a later one replaces it.
        /// </summary>
        public static void RegisterNameSpace(string scheme, Func<string, Stream> open)
        {
            lock (s_namespaces)
            {
                s_namespaces[scheme] = open;
            }
        }

        /// <summary>
        /// The content of a URL of a registered scheme, or null for any other URL.
        /// </summary>
        public static Stream Open(string url)
        {
            int colon = url.IndexOf(':');
            Func<string, Stream> open = null;
            lock (s_namespaces)
            {
                if (colon > 0)
                {
                    s_namespaces.TryGetValue(url.Substring(0, colon), out open);
                }
            }
            return open == null ? null : open(url);
        }
    }
}
