// Part of the stand-in for the legacy file COM library: the line and number reading shared by its
// readers. Every stand-in file is plain text (ASCII or UTF-16 with a byte order mark), numbers are
// written with a dot as decimal mark, and blank lines are skipped.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace CoLegacyFileLib
{
    internal sealed class LegacyTextReader
    {
        private StreamReader reader;
        private readonly string strFile;

        public LegacyTextReader(string strFile)
        {
            if (!File.Exists(strFile)) throw new FileNotFoundException(string.Format("The file '{0}' does not exist.", strFile), strFile);
            this.strFile = strFile;
            reader = new StreamReader(strFile, Encoding.ASCII, true);
        }

        /// <summary>
        /// Returns the next non-blank line, trimmed, or null at the end of the file.
        /// </summary>
        public string NextLine()
        {
            string strLine;
            while ((strLine = reader.ReadLine()) != null)
            {
                strLine = strLine.Trim();
                if (strLine.Length > 0) return strLine;
            }
            return null;
        }

        /// <summary>
        /// Returns the whitespace-separated fields of the next non-blank line, or null at the end.
        /// </summary>
        public string[] NextFields()
        {
            string strLine = NextLine();
            return strLine == null ? null : Split(strLine);
        }

        public static string[] Split(string strLine)
        {
            return strLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public int ToInt(string strField)
        {
            int iValue;
            if (!int.TryParse(strField, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
                throw Malformed(strField);
            return iValue;
        }

        public double ToDouble(string strField)
        {
            double dValue;
            if (!double.TryParse(strField, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                throw Malformed(strField);
            return dValue;
        }

        public Exception Malformed(string strField)
        {
            return new FormatException(string.Format("The file '{0}' is not in the expected format near '{1}'.", strFile, strField));
        }

        public void Close()
        {
            if (reader != null) reader.Close();
            reader = null;
        }
    }
}
