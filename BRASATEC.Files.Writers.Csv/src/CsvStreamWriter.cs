namespace BRASATEC.Files.Writers.Csv
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    using CsvHelper;
    using CsvHelper.Configuration;

    /// <summary>
    /// Writes CSV records to a text writer, one record a line, fields separated by the list
    /// separator of the given culture and quoted where they hold it. Closing leaves the text
    /// writer open, so its text can still be read.
    /// </summary>
    public class CsvStreamWriter : IDisposable
    {
        private CsvWriter _writer;

        public CsvStreamWriter(TextWriter writer, CultureInfo locale)
        {
            locale = locale ?? CultureInfo.CurrentCulture;
            _writer = new CsvWriter(writer, new CsvConfiguration(locale) { Delimiter = locale.TextInfo.ListSeparator }, true);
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
            _writer?.Flush();
            _writer?.Dispose();
            _writer = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
