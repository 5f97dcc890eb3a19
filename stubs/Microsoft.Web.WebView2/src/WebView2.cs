// Stand-in for Microsoft.Web.WebView2.WinForms.WebView2 (the WebView2 browser control, whose Edge
// runtime does not run under Mono): only the members the desktop views use. NavigateToString shows
// the page as plain text - the tags dropped, line and cell breaks kept, entities decoded - in a
// read-only text box.
namespace Microsoft.Web.WebView2.WinForms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    public class WebView2 : Control, ISupportInitialize
    {
        private readonly TextBox _text = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
            WordWrap = true,
            Dock = DockStyle.Fill,
            BorderStyle = BorderStyle.None
        };

        public WebView2()
        {
            Controls.Add(_text);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CoreWebView2CreationProperties CreationProperties { get; set; }

        public Color DefaultBackgroundColor
        {
            get { return _text.BackColor; }
            set { _text.BackColor = value; }
        }

        /// <summary>
        /// Only stored in this stub, where the text does not change with it, unlike WebView2, which
        /// zooms the page.
        /// </summary>
        public double ZoomFactor { get; set; } = 1.0;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Microsoft.Web.WebView2.Core.CoreWebView2 CoreWebView2 { get; private set; }

        /// <summary>
        /// In this stub the task is already complete and no browser runtime starts, unlike
        /// WebView2, which initializes asynchronously.
        /// </summary>
        public Task EnsureCoreWebView2Async()
        {
            if (CoreWebView2 == null)
                CoreWebView2 = new Microsoft.Web.WebView2.Core.CoreWebView2();
            return Task.FromResult(0);
        }

        public void NavigateToString(string htmlContent)
        {
            string text = htmlContent ?? string.Empty;
            text = Regex.Replace(text, @"<(style|script)[^>]*>.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*br\s*/?>\r?\n?", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*/t[dh]\s*>", "\t", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]+>", string.Empty);
            _text.Text = WebUtility.HtmlDecode(text).Trim();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
