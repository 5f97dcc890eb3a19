using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace FarPoint.Excel
{
    internal static partial class ExcelXMLHelpers
    {
        private static readonly Regex XmlCharEscape = new Regex("_x([0-9A-Fa-f]{4})_", RegexOptions.CultureInvariant);

        /// <summary>
        /// Text as an Open XML part stores it: the characters XML cannot hold (the control characters,
        /// the tab among them; line breaks stay) written as _xHHHH_, and an underscore that would start
        /// such an escape written as _x005F_ so that it reads back as itself.
        /// </summary>
        public static string EscapeXmlCharWithTab(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            StringBuilder builder = null;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                bool escape = (ch < ' ' && ch != '\n' && ch != '\r') || ch == '\uFFFE' || ch == '\uFFFF';
                if (!escape && ch == '_')
                {
                    Match match = XmlCharEscape.Match(text, i);
                    escape = match.Success && match.Index == i;
                }
                if (escape)
                {
                    if (builder == null)
                        builder = new StringBuilder(text, 0, i, text.Length + 16);
                    builder.Append("_x").Append(((int)ch).ToString("X4", CultureInfo.InvariantCulture)).Append('_');
                }
                else if (builder != null)
                {
                    builder.Append(ch);
                }
            }
            return builder == null ? text : builder.ToString();
        }

        /// <summary>Text read from an Open XML part with its _xHHHH_ escapes turned back into the characters.</summary>
        public static string UnescapeXmlChar(string text)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf("_x", StringComparison.Ordinal) < 0)
                return text;
            return XmlCharEscape.Replace(text, m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToString());
        }
    }
}
