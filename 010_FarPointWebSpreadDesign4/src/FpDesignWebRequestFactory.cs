/*
 * Hands out the web requests that WebRequest.Create returns for the schemes this factory is
 * registered under. Each call checks the URI and wraps it in an FpDesignWebRequest. A lazily
 * created shared instance is the object used for registration.
 */
using System;
using System.Net;

namespace FarPoint.Web.Spread.Design4 {
    internal sealed class FpDesignWebRequestFactory : IWebRequestCreate {
        private static FpDesignWebRequestFactory s_instance;

        public static FpDesignWebRequestFactory Instance
        {
            get {
                if (s_instance == null) {
                    s_instance = new FpDesignWebRequestFactory();
                }
                return s_instance;
            }
        }

        #region IWebRequestCreate Members

        /// <summary>
        /// A null URI fails before the absolute-URI check, and a relative URI is rejected.
        /// </summary>
        WebRequest IWebRequestCreate.Create(Uri url) {
            if (url == null) {
                throw new ArgumentNullException("url");
            }
            if (url.IsAbsoluteUri == false) {
                throw new ArgumentException("url must be absolute.", "url");
            }
            return new FpDesignWebRequest(url);
        }

        #endregion
    }
}
