namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Indicates the content can transfer a HTTP status code and description.
    /// </summary>
    internal interface IStatusSupport
    {
        /// <summary>
        /// Gets the status code.
        /// </summary>
        int StatusCode { get;  }

        /// <summary>
        /// Gets the status description.
        /// </summary>
        string StatusDescription { get; }
    }
}
