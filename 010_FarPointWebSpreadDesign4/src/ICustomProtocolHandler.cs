using System;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Used to handle a custom protocol.
    /// </summary>
    internal interface ICustomProtocolHandler
    {
        /// <summary>
        /// Creates the request.
        /// </summary>
        /// <param name="uri">Uri of the request.</param>
        /// <param name="verb">HTTP method.</param>
        /// <param name="header">HTTP header can be specified by user follows the original request.</param>
        /// <param name="data">Data send back to the serve.</param>
        /// <returns>HTTP request follows the specified protocol.</returns>
        System.Net.WebRequest CreateRequest(Uri uri, string verb, string header, byte[] data);
    }
}
