namespace BRASATEC.Files.Writers.Csv
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    using CsvHelper;
    using CsvHelper.Configuration;

    /// <summary>
    /// Writes a CSV file in UTF-8, one record a line, fields separated by the list separator of
    /// the given culture and quoted where they hold it.
    /// </summary>
    public class CsvFileWriter : IDisposable
    {
        private StreamWriter _stream;
        private CsvWriter _writer;

        /// <summary>
        /// A file in the invariant culture (comma-separated, '.' as decimal point).
        /// </summary>
        public CsvFileWriter(string fileName)
            : this(fileName, CultureInfo.InvariantCulture)
        {
        }

        public CsvFileWriter(string fileName, CultureInfo locale)
        {
            locale = locale ?? CultureInfo.CurrentCulture;
            _stream = new StreamWriter(fileName, false, new UTF8Encoding(true));
            _writer = new CsvWriter(_stream, new CsvConfiguration(locale) { Delimiter = locale.TextInfo.ListSeparator });
        }

        public void WriteRecord(IEnumerable<string> fields)
        {
            foreach (var field in fields)
            {
                _writer.WriteField(field);
            }

            _writer.NextRecord();
        }

        public void Close()
        {
            _writer?.Dispose();
            _writer = null;
            _stream?.Dispose();
            _stream = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
