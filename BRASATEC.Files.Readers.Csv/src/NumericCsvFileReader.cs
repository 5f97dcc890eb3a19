namespace BRASATEC.Files.Readers.Csv
{
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// A reader for files of numbers. A first row with any non-empty field that is not a number in
    /// the given culture is taken as the header.
    /// </summary>
    public class NumericCsvFileReader : CsvFileReader
    {
        public NumericCsvFileReader(string fileName, CultureInfo locale)
            : base(fileName, false, locale)
        {
            var first = ReadRecord();
            bool header = first != null && first.Any(field => !string.IsNullOrWhiteSpace(field) && !double.TryParse(field, NumberStyles.Float | NumberStyles.AllowThousands, locale, out _));
            HasHeader = header;
            SeekToBegin();
        }
    }
}
