// Part of the stand-in for the legacy file COM library: the text writing shared by its writers
// (encoding and line end as chosen when the file is created, numbers with a dot as decimal mark).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace CoLegacyFileLib
{
    internal sealed class LegacyTextWriter
    {
        private StreamWriter writer;

        public LegacyTextWriter(string strFile, ENUM_LEGACY_FILE_ENCODING enumEncoding, ENUM_LEGACY_FILE_LINEFEED enumLinefeed)
        {
            Encoding encoding = enumEncoding == ENUM_LEGACY_FILE_ENCODING.Unicode ? Encoding.Unicode : Encoding.ASCII;
            writer = new StreamWriter(strFile, false, encoding);
            writer.NewLine = enumLinefeed == ENUM_LEGACY_FILE_LINEFEED.Windows ? "\r\n" : Environment.NewLine;
        }

        public void WriteLine(string strLine)
        {
            writer.WriteLine(strLine);
        }

        public void WriteFields(IEnumerable<object> fields)
        {
            writer.WriteLine(string.Join(" ", fields.Select(Format)));
        }

        public static string Format(object value)
        {
            if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? "1" : "0";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void Close()
        {
            if (writer != null) writer.Close();
            writer = null;
        }
    }
}
