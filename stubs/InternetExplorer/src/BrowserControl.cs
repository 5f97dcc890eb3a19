// Stand-in for the Internet Explorer browser control (the WebBrowser ActiveX as
// System.Windows.Forms.WebBrowser wraps it; its engine does not run under Mono): only the members
// the designer's browser uses. It loads no pages: a navigation shows the address it went to, and
// DocumentText shows the HTML it is given as text - tags dropped, line and cell breaks kept,
// entities decoded - in a read-only box. There is no document object model: Document stays null
// and DocumentCompleted is never raised.
namespace InternetExplorer
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class BrowserControl : Control
    {
        private readonly TextBox _text = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
            WordWrap = false,
            Dock = DockStyle.Fill,
            BorderStyle = BorderStyle.None
        };

        public BrowserControl()
        {
            Controls.Add(_text);
        }

        public event WebBrowserNavigatingEventHandler Navigating;

        /// <summary>
        /// Never raised: no document is built.
        /// </summary>
        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted
        {
            add { }
            remove { }
        }

        /// <summary>
        /// The version of the browser this stands in for.
        /// </summary>
        [Browsable(false)]
        public Version Version
        {
            get { return new Version(11, 0); }
        }

        [Browsable(false)]
        public Uri Url { get; private set; }

        [Browsable(false)]
        public HtmlDocument Document
        {
            get { return null; }
        }

        [Browsable(false)]
        public object ActiveXInstance
        {
            get { return null; }
        }

        [Browsable(false)]
        public object ObjectForScripting { get; set; }

        [DefaultValue(true)]
        public bool ScrollBarsEnabled
        {
            get { return _text.ScrollBars != ScrollBars.None; }
            set { _text.ScrollBars = value ? ScrollBars.Both : ScrollBars.None; }
        }

        [DefaultValue(true)]
        public bool WebBrowserShortcutsEnabled
        {
            get { return _text.ShortcutsEnabled; }
            set { _text.ShortcutsEnabled = value; }
        }

        /// <summary>
        /// The page shown, as text.
        /// </summary>
        [Browsable(false)]
        public string DocumentText
        {
            get { return _text.Text; }
            set
            {
                Url = new Uri("about:blank");
                _text.Text = ToText(value);
            }
        }

        public void Navigate(string urlString)
        {
            Uri url = new Uri(urlString);
            if (Navigating != null)
            {
                WebBrowserNavigatingEventArgs e = new WebBrowserNavigatingEventArgs(url, string.Empty);
                Navigating(this, e);
                if (e.Cancel)
                {
                    return;
                }
            }
            Url = url;
            _text.Text = urlString;
        }

        /// <summary>
        /// Previews the page text as it would print.
        /// </summary>
        public void ShowPrintPreviewDialog()
        {
            string[] lines = _text.Lines;
            int next = 0;
            using (PrintDocument document = new PrintDocument())
            using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = document })
            {
                document.BeginPrint += (s, e) => next = 0;
                document.PrintPage += (s, e) =>
                {
                    float y = e.MarginBounds.Top;
                    float height = Font.GetHeight(e.Graphics);
                    while (next < lines.Length && y + height <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], Font, Brushes.Black, e.MarginBounds.Left, y);
                        y += height;
                    }
                    e.HasMorePages = next < lines.Length;
                };
                dialog.ShowDialog(FindForm());
            }
        }

        private static string ToText(string html)
        {
            string text = html ?? string.Empty;
            text = Regex.Replace(text, @"<(style|script)[^>]*>.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*br\s*/?>\r?\n?", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*/tr\s*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*/t[dh]\s*>", "\t", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]+>", string.Empty);
            text = Regex.Replace(text, @"(\r?\n\s*){2,}", "\r\n");
            return WebUtility.HtmlDecode(text).Trim();
        }
    }
}
