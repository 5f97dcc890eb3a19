using System;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// The class that implemeted this interface can index the content in in the http context.
    /// </summary>
    internal interface IIndexSupport
    {
        /// <summary>
        /// Gets the index.
        /// </summary>
        int Index { get;  }
    }
}
