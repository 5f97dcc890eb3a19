// Stand-in for Microsoft.Web.WebView2.Core.CoreWebView2 (the WebView2 browser core): the control's
// CoreWebView2 is null until EnsureCoreWebView2Async has completed, as the desktop views test. It
// holds no members, since the text view has no browser behind it.
namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
    }
}
