namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Suggests the designer is fully implemented.
    /// </summary>
    internal interface IWebBasedDesigner
    {
        /// <summary>
        /// Gets the server instance.
        /// </summary>
        IServer Server { get; }

        /// <summary>
        /// Gets the browser.
        /// </summary>
        FpWebBrowser Browser { get; }

        /// <summary>
        /// Gets command manager instance.
        /// </summary>
        ICommandManager CommandManager { get; }

    }
}
