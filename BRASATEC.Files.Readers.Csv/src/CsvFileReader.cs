namespace BRASATEC.Files.Readers.Csv
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    using CsvHelper;
    using CsvHelper.Configuration;

    /// <summary>
    /// Reads a CSV file record by record. Fields are split at the list separator of the given
    /// culture (a comma in English, a semicolon in German). With a header, the first row is read
    /// as the column labels and is not returned as a record.
    /// </summary>
    public class CsvFileReader : IDisposable
    {
        private readonly string _fileName;
        private readonly CultureInfo _locale;
        private StreamReader _stream;
        private CsvParser _parser;

        public CsvFileReader(string fileName, bool hasHeader, CultureInfo locale)
        {
            _fileName = fileName;
            _locale = locale ?? CultureInfo.CurrentCulture;
            HasHeader = hasHeader;
            SeekToBegin();
        }

        public bool HasHeader { get; protected set; }

        /// <summary>
        /// The labels of the header row; empty without a header.
        /// </summary>
        public string[] ColumnLabels { get; private set; } = new string[0];

        /// <summary>
        /// The text encoding of the file (from its byte order mark; UTF-8 without one).
        /// </summary>
        public System.Text.Encoding Encoding => _stream?.CurrentEncoding ?? System.Text.Encoding.UTF8;

        /// <summary>
        /// The 1-based file row of the record last read.
        /// </summary>
        public int Line { get; private set; }

        /// <summary>
        /// The next record, or null at the end of the file.
        /// </summary>
        public string[] ReadRecord()
        {
            if (!_parser.Read())
            {
                return null;
            }

            Line = _parser.Row;
            return _parser.Record;
        }

        /// <summary>
        /// Starts again at the first record (past the header, if any).
        /// </summary>
        public void SeekToBegin()
        {
            Close();
            _stream = new StreamReader(_fileName, true);
            var configuration = new CsvConfiguration(_locale)
            {
                HasHeaderRecord = false,
                Delimiter = _locale.TextInfo.ListSeparator,
                BadDataFound = null,
                MissingFieldFound = null,
            };
            _parser = new CsvParser(_stream, configuration);
            Line = 0;
            if (HasHeader)
            {
                ColumnLabels = ReadRecord() ?? new string[0];
            }
        }

        public void Close()
        {
            _parser?.Dispose();
            _parser = null;
            _stream?.Dispose();
            _stream = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
