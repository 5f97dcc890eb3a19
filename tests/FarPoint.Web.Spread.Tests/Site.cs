/*
 * Builds a runnable copy of a sample page folder and drives it like a browser. The constructor
 * copies the sample's pages and configuration, the test output's assemblies and the grid's client
 * files into a new temp folder, then starts a PageHost on it. Get and PostBack send requests
 * through one shared cookie container and keep the returned page in Html. PostBack and GridData
 * then read Html, so a page must be fetched before either is used. Dispose stops the host and
 * removes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace FarPoint.Web.Spread.Tests
{
    /// <summary>
    /// A page site made from a part's src/ folder in the temp folder and served on 127.0.0.1, with a browser-like client
    /// that keeps the page's hidden fields and posts them back.
    /// </summary>
    public sealed class Site : IDisposable
    {
        private const string UserAgent = "Mozilla/5.0 (X11; Linux x86_64; rv:115.0) Gecko/20100101 Firefox/115.0";
        private readonly PageHost _host;
        private readonly CookieContainer _cookies = new CookieContainer();

        public Site(string part, Func<string, string> webConfig = null)
        {
            // Sample folders such as 022_WebApplication15 and 009_FarPointWebSpread are looked for
            // two levels above the test output folder.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
            // A new GUID in N form, 32 hex digits, gives each Site its own folder.
            Folder = Path.Combine(Path.GetTempPath(), "FarPoint.Web.Spread.Tests." + Guid.NewGuid().ToString("N"));
            string source = Path.Combine(root, part, "src");
            Directory.CreateDirectory(Path.Combine(Folder, "bin"));
            foreach (string file in Directory.GetFiles(source))
            {
                string name = Path.GetFileName(file);
                // Only pages, Global.asax and web.config are copied, and other files in src are
                // left out.
                if (name.EndsWith(".aspx") || name == "Global.asax" || name == "web.config")
                {
                    File.Copy(file, Path.Combine(Folder, name));
                }
            }
            if (webConfig != null)
            {
                // The rewrite needs a web.config copied from src; without one, ReadAllText throws.
                string config = Path.Combine(Folder, "web.config");
                File.WriteAllText(config, webConfig(File.ReadAllText(config)));
            }
            // Every .dll and .pdb from the test output goes to bin, including the test assembly,
            // which PageHost then overwrites with its own copy.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.*"))
            {
                if (file.EndsWith(".dll") || file.EndsWith(".pdb"))
                {
                    File.Copy(file, Path.Combine(Folder, "bin", Path.GetFileName(file)));
                }
            }
            // The grid's client files, where the pages look for them: /fp_client/ralrano/<assembly version>/.
            string version = typeof(RalraNo).Assembly.GetName().Version.ToString();
            // The path carries the grid assembly's own version, so the folder follows whichever
            // build the tests load.
            string client = Path.Combine(Folder, "fp_client", "ralrano", version);
            foreach (string kind in new[] { "htc", "img" })
            {
                Directory.CreateDirectory(Path.Combine(client, kind));
                foreach (string file in Directory.GetFiles(Path.Combine(root, "009_FarPointWebSpread", "src", kind)))
                {
                    File.Copy(file, Path.Combine(client, kind, Path.GetFileName(file)));
                }
            }
            // The same script is also served under the name ralranomac.js.
            File.Copy(Path.Combine(client, "htc", "ralrano.js"), Path.Combine(client, "htc", "ralranomac.js"));
            _host = new PageHost(Folder);
        }

        public string Folder { get; }

        /// <summary>The last page's HTML.</summary>
        public string Html { get; private set; }

        public string Url(string page) => _host.Url(page);

        public string Get(string page)
        {
            // Each fetched page replaces Html, so later PostBack and GridData calls work on this
            // page.
            return Html = Send(WebRequest.CreateHttp(_host.Url(page)), null);
        }

        /// <summary>
        /// Unlike Get, this leaves Html and cookies alone, and an error status throws the plain
        /// WebException.
        /// </summary>
        public byte[] GetBytes(string page, out string contentType)
        {
            HttpWebRequest request = WebRequest.CreateHttp(_host.Url(page));
            request.UserAgent = UserAgent;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var buffer = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(buffer);
                contentType = response.ContentType;
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Posts the last page back: its hidden fields, the event target and argument, then the given fields.
        /// </summary>
        public string PostBack(string page, string target, string argument, IDictionary<string, string> fields = null)
        {
            var form = new Dictionary<string, string>();
            // Matches hidden input tags, allowing quoted attribute values to contain > characters.
            // The values are HTML-decoded back to what a browser would post.
            foreach (Match m in Regex.Matches(Html, "<input(?:[^>\"]|\"[^\"]*\")*type=\"hidden\"(?:[^>\"]|\"[^\"]*\")*>"))
            {
                string name = Attribute(m.Value, "name");
                if (name != null)
                {
                    form[name] = HttpUtility.HtmlDecode(Attribute(m.Value, "value") ?? "");
                }
            }
            // These are set after the hidden fields so they replace the page's own values, and the
            // given fields go last so they can replace anything.
            form["__EVENTTARGET"] = target;
            form["__EVENTARGUMENT"] = argument;
            if (fields != null)
            {
                foreach (var field in fields)
                {
                    form[field.Key] = field.Value;
                }
            }
            var body = new StringBuilder();
            foreach (var field in form)
            {
                if (body.Length > 0)
                {
                    body.Append('&');
                }
                // Fields go out in insertion order with keys and values URL-encoded. The grid
                // data, already encoded by GridData, therefore reaches the server still encoded
                // once.
                body.Append(HttpUtility.UrlEncode(field.Key)).Append('=').Append(HttpUtility.UrlEncode(field.Value));
            }
            HttpWebRequest request = WebRequest.CreateHttp(_host.Url(page));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            return Html = Send(request, Encoding.UTF8.GetBytes(body.ToString()));
        }

        /// <summary>
        /// The data field a grid's client script posts: the grid's state XML from the last page, with the given cell
        /// edits (row, column, text) and active cell put in as the script puts them (replacing the active cell the page
        /// sent), URL-encoded.
        /// </summary>
        public Dictionary<string, string> GridData(string grid, int activeRow, int activeColumn, params object[] edits)
        {
            // The state XML sits HTML-encoded in the data attribute of the input named grid$data.
            Match field = Regex.Match(Html, "<input name=\"" + Regex.Escape(grid + "$data") + "\"(?:[^>\"]|\"[^\"]*\")*>");
            string xml = HttpUtility.HtmlDecode(Attribute(field.Value, "data"));
            var cells = new StringBuilder();
            // Edits come as row, column, text triples, and an incomplete trailing triple is
            // ignored. For example, (0, 0, "03/05/2024") becomes <row key="0"><cell
            // key="0">03/05/2024</cell></row>.
            for (int i = 0; i + 2 < edits.Length; i += 3)
            {
                cells.Append("<row key=\"" + edits[i] + "\"><cell key=\"" + edits[i + 1] + "\">" + HttpUtility.HtmlEncode(edits[i + 2]) + "</cell></row>");
            }
            // The edits go in only where the state holds an empty data element.
            xml = xml.Replace("<data></data>", "<data>" + cells + "</data>");
            foreach (var (name, value) in new[] { ("activerow", activeRow), ("activecolumn", activeColumn) })
            {
                // An existing element keeps its name and gets the new number; when no lowercase
                // element is found, one is added before </state>.
                xml = Regex.Replace(xml, "<(" + name + ")>[^<]*</\\1>", "<$1>" + value + "</$1>", RegexOptions.IgnoreCase);
                if (!xml.Contains("<" + name + ">"))
                {
                    xml = xml.Replace("</state>", "<" + name + ">" + value + "</" + name + "></state>");
                }
            }
            return new Dictionary<string, string> { [grid + "$data"] = HttpUtility.UrlEncode(xml) };
        }

        /// <summary>
        /// Returns the double-quoted value of an attribute preceded by whitespace, or null when the
        /// tag lacks it.
        /// </summary>
        private static string Attribute(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        private string Send(HttpWebRequest request, byte[] body)
        {
            request.UserAgent = UserAgent;
            // The shared container carries the session cookie from one request to the next.
            request.CookieContainer = _cookies;
            if (body != null)
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                // An error page is stripped of tags and decoded, and from the stack trace marker
                // onward up to 3000 characters go into the thrown message. Failures with no
                // response propagate unchanged.
                using (var reader = new StreamReader(e.Response.GetResponseStream()))
                {
                    string text = HttpUtility.HtmlDecode(Regex.Replace(reader.ReadToEnd(), "<[^>]+>", ""));
                    int trace = text.IndexOf("Exception stack trace:", StringComparison.Ordinal);
                    throw new InvalidOperationException("The page failed: " + (trace >= 0 ? text.Substring(trace, Math.Min(3000, text.Length - trace)) : text));
                }
            }
        }

        public void Dispose()
        {
            // The host is shut down before the folder is deleted, and an IOException while
            // deleting is ignored.
            _host.Dispose();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
