namespace FarPoint.Web.Spread.Design4
{
    using System.ComponentModel;

    /// <summary>
    /// The browser that shows the designer's pages, knowing the designer it serves.
    /// </summary>
    internal class FpWebBrowser : InternetExplorer.BrowserControl
    {
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WebBasedDesigner Designer { get; set; }
    }
}
