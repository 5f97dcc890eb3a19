// Stand-in for the URL moniker session of the Internet Explorer browser (urlmon's
// CoInternetGetSession / IInternetSession.RegisterNameSpace): it keeps the namespaces registered for
// URL schemes with the class factory of each. The browser stand-in loads no pages, so none is asked
// for a page.
namespace InternetExplorer
{
    using System;
    using System.Collections.Generic;

    public static class InternetSession
    {
        private static readonly Dictionary<string, object> s_namespaces =
            new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers the class factory of a scheme's namespace; a later one replaces it.
        /// </summary>
        public static void RegisterNameSpace(string scheme, object classFactory)
        {
            lock (s_namespaces)
            {
                s_namespaces[scheme] = classFactory;
            }
        }
    }
}
