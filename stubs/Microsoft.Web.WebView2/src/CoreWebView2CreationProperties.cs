// Stand-in for Microsoft.Web.WebView2.WinForms.CoreWebView2CreationProperties (WebView2 browser
// control): only the members the desktop views set. The text view keeps no user data, so the
// folder is only remembered.
namespace Microsoft.Web.WebView2.WinForms
{
    public class CoreWebView2CreationProperties
    {
        public string UserDataFolder { get; set; }
    }
}
