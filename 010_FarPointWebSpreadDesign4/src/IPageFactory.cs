using System;
using System.Collections.Generic;
using System.Web;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Create the http handler that used to render the page.
    /// </summary>
    internal interface IPageFactory
    {
        /// <summary>
        /// Create the page.
        /// </summary>
        /// <returns>An instance of IHttpHandler.</returns>
        IHttpHandler CreatePage();

        /// <summary>
        /// Gets additional HTTP headers can be provided by the factory.
        /// </summary>
        IDictionary<string, string> AddtionalHeaders { get; }

        /// <summary>
        /// Called when spread designer catch an unhandled error.
        /// </summary>
        bool OnError(Exception ex);
    }
}
